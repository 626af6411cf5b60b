/*
 * Holds plain property containers for the program's grids and protocol settings. DisplayAllItem
 * and DisplayReportItem carry text columns for the data and report grids. DisplayItem is a single
 * frame row with colours. FrameDataItem holds one frame's full send, receive, checksum, station
 * and attribute configuration. None of them raises property-change notifications, so a bound grid
 * picks up edits only when its rows are reassigned or refreshed.
 */
using System;

namespace EBOX 
{  
    /// <summary>
    /// A row in the frame-data grid. Its nested itemdata collection holds sub-rows, and curGrid
    /// references the grid that shows them.
    /// </summary>
    public class DisplayAllItem
    {
        public int nSelectFlag { get; set; }
        public int nDetailFlag { get; set; }
        /// <summary>
        /// Every display column is a string, so numbers are formatted before a row is built.
        /// </summary>
        public string Number { get; set; }
        public string Protocol { get; set; }  
        public string Status { get; set; } 
        public string COMType { get; set; }  
        public string Func { get; set; }
        public string DelayTime { get; set; }
        public string[] FrameData { get; set; }
        public string sReport { get; set; }

        public string sThickness { get; set; }

        public System.Windows.Controls.DataGrid curGrid { get; set; }
        public System.Windows.Media.SolidColorBrush[] DataColor { get; set; }
        /// <summary>
        /// The backing field is public, so the colour can be set either directly or through AFColor
        /// with the same effect; the same holds for _BFColor.
        /// </summary>
        public System.Windows.Media.SolidColorBrush _AFColor;
        public System.Windows.Media.SolidColorBrush AFColor 
        { get {return _AFColor; } set { _AFColor = value; } }

        public System.Windows.Media.SolidColorBrush _BFColor;
        public System.Windows.Media.SolidColorBrush BFColor 
        { get {return _BFColor; } set { _BFColor = value; } }
        public System.Collections.ObjectModel.ObservableCollection<DisplayItem> itemdata { get; set; }
    }

    /// <summary>
    /// A row in the report grid: frame identity plus source, destination and PLC address text.
    /// </summary>
    public class DisplayReportItem
    {
        public int nSelectFlag { get; set; }
        public string Number { get; set; }
        public string Protocol { get; set; }  
        public string Status { get; set; } 
        public string COMType { get; set; }  
        public string Func { get; set; }
        public string DelayTime { get; set; }
        public string sSourceAdd { get; set; }
        public string sDesAddr { get; set; }
        public string sPLCAddr { get; set; }
        public string sSourceAddlist { get; set; }
        public string sAllPLCAddr { get; set; }
        public string sReport { get; set; }
    }
    public class DisplayItem
    {
        /// <summary>
        /// Frame bytes as display strings, with DataColor giving brushes for the cells.
        /// </summary>
        public string[] FrameData { get; set; }
        public string sNote { get; set; }
        public System.Windows.Media.SolidColorBrush[] DataColor { get; set; }

        /// <summary>
        /// Flags a row as an extension of a frame.
        /// </summary>
        public bool is_extend { get; set; }
        private System.Windows.Media.SolidColorBrush _BFColor;
        public System.Windows.Media.SolidColorBrush BFColor 
        { get {return _BFColor; } set { _BFColor = value; } }
    }
    //数据格式
    public class FrameDataItem
    {   
        /// <summary>
        /// Header and trailer text for sent and received frames; the separate length properties
        /// hold their sizes independently of these strings.
        /// </summary>
        public string sDataTop { get; set; }
        public string sDataEnd { get; set; }
        public string sRcvDataTop { get; set; }
        public string sRcvDataEnd { get; set; }
        public string sUADataID { get; set; }
        public int nDataFormat { get; set; }
        public int nDataMode { get; set; }
        public int nDataTopLen { get; set; }
        public int nDataEndLen { get; set; }
        public int nRcvDataTopLen { get; set; }
        public int nRcvDataEndLen { get; set; }
        public int nDataType { get; set; }
        public int nDataOff  { get; set; }
        public int nDataOff2 { get; set; }
        public int nDataDBNo { get; set; }
        public int nModeOff { get; set; }
        public int nNumber { get; set; }
        public int nStatus { get; set; }
        public int nDesType { get; set; }
        public int nDesOff { get; set; }
        public int nDesOff2 { get; set; }

        /// <summary>
        /// Checksum settings for sent frames: a type selector plus start, end and placement
        /// positions.
        /// </summary>
        public int nECCType { get; set; }
        public int nECCStart { get; set; }
        public int nECCEnd { get; set; }
        public int nECCPos { get; set; }

        /// <summary>
        /// The same checksum settings applied to received frames.
        /// </summary>
        public int nRcvECCType { get; set; }
        public int nRcvECCStart { get; set; }
        public int nRcvECCEnd { get; set; }
        public int nRcvECCPos { get; set; }

        /// <summary>
        /// Timeout and delay values per frame, followed by the COM item index used to pick an entry
        /// from EBoxMainWindow.m_AllCOMItem.
        /// </summary>
        public int nFrameTimeout { get; set; }
        public int nDelayTime { get; set; }
        public int nCOMType { get; set; }
        public int nFrameNum { get; set; }
        public int nDIDataFlag { get; set; }// 地址计算方式，0--偏移地址，1--D5000->DW5000 DW5001	D5001
        public int nDIOffFlag { get; set; }//  1-- 正序， 2--逆序
        public int nProtocol { get; set; }
        public int nStep { get; set; }
        public int nCurStep { get; set; }
        public int nStationFlag { get; set; }
        public int nStation { get; set; }
        public int nDesStation { get; set; }
        public int nPLCStation { get; set; }
        public int nIONum { get; set; }
        public int nFrameFlags { get; set; }
        public int nCopyFlags { get; set; }
        public int nHandFlags { get; set; }
        public int nHandNum { get; set; }
        public int nHandSrc { get; set; }
        public int nCloudType { get; set; }
     
        public int nHostPort { get; set; }
        public int nDesPort { get; set; }
        /// <summary>
        /// Success and failure counters kept alongside a success flag.
        /// </summary>
        public int nSucessTimes { get; set; }
        public int nFailTimes { get; set; }
        public int nSucessFlag { get; set; }
        public int nOpcUaId { get; set; }

        public int nTokenId { get; set; }

        public int nNodeIdLen { get; set; }

        public int nErrorFlag { get; set; }

        public int nListenMode { get; set; }
        public int nSelectFlag { get; set; }
        public int nSortFlag { get; set; }
        /// <summary>
        /// Unsigned, unlike the other numeric fields.
        /// </summary>
        public uint nSlaveIP { get; set; }
        public uint nSortKey { get; set; } 
       
        /// <summary>
        /// Attribute lists for the sent frame and the acknowledgement; as auto-properties they are
        /// null until assigned.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<DataInfo> lSendAttr { get; set; }
        public System.Collections.ObjectModel.ObservableCollection<DataInfo> lAckAttr { get; set; }
    }
}
