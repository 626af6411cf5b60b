/*
 * Builds the byte-by-byte layout of one request frame and its expected reply for a serial device
 * link, using a FrameDataItem's direction, station, types, offsets and element count. The request
 * header is built as a hex string with two hex digits per byte. The station, address and element
 * count are first written as text, and their ASCII codes become header bytes. nStatus picks read
 * or write, and the port's nMode picks which of the item's two type/offset pairs sets the element
 * count and which sets the command bytes, type code and address. Header, data, end and check bytes
 * are then appended as DataInfo entries to m_SendAttrList and m_RcvAttrList, numbered by running
 * position counters, and the item receives the matching strings, lengths and check ranges.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Microsoft.VisualBasic;
using System.Windows.Threading;

namespace EBOX
{
    /// <summary>
    /// ComStandardPro.xaml 的交互逻辑
    /// </summary>
    public partial class ComStandardPro : Window
    {
        // 组帧协议 链路层协议
        public void Update30LinkProtocol(FrameDataItem item)
        {

            // Receives the ASCII codes of the two-digit hex station number; the initial four-byte
            // array is replaced by that assignment.
            byte[] bByte = new byte[4];                          // 数据类型 元件关系
            // Value written into the header's two-byte count field: 16-bit words for packed bit
            // reads, elements or doubled elements otherwise, as the type switches decide.
            int nElementNum = 0;                                 // 计算元件数量	
            // Number of data-byte entries added after the header, to the send list on a write and
            // to the reply list on a read.
            int nByteLen = 0;                                // 计算长度
            int nStartPos = 0;                               // 起始参数编号
            // Decimal address text whose characters become header bytes; stays empty if no type
            // case matches, which leaves the header shorter.
            string sAddr = "";                                   // 当前元件首地址
            string sHead = "";                                   // 帧头
            string sRcvHead = "";                                // 帧头
            // Request header as a hex string, two hex digits per frame byte, so its length divided
            // by two is the header byte count.
            string sLP = "";                                     // LP域
            // Label for each header byte by position; entry i becomes the note of header byte i.
            string[] sHeadName = new string[50];				  //decutil帧头属性数组
            string[] sRcvHeadName = new string[50];           //Rcvdecutil帧头
            string[] sLPName = new string[50];                         //decutilLP域数组

            // Despite its name, this is the position of the next entry in the send list; every
            // send entry takes it as nAttrNum and then advances it.
            int nCheckLen = 0;                                 // 校验长度
            int nStart = 0;                                    // 起始参数编号
            // Despite its name, this is the position of the next entry in the reply list, used the
            // same way as the send counter.
            int nRcvBCC = 0;                                   // 接收数据累加和
            // The data type and offset stamped onto every data-byte entry, chosen after the frame
            // layout is built.
            int nFLen = 0;
            int nRLen = 0;

            try
            {
                // Splitting on commas yields 21 labels, trailing ones empty, which covers the
                // usual 15-byte request header with room to spare.
                sHead = "请求,站号,站号,PC号,PC号,指令,指令,报文等待,元件类型,元件地址,元件地址,元件地址,元件地址,数据长度,数据长度,,,,,,";
                sHeadName = sHead.Split(new char[] { ',' });
                // This variable first supplies the reply labels and is then overwritten with the
                // reply header bytes.
                sRcvHead = "起始,站号,站号,PC号,PC号,指令,指令,报文等待,,,,,,";
                sRcvHeadName = sRcvHead.Split(new char[] { ',' });
                DataInfo sendData = new DataInfo();
                DataInfo rcvData = new DataInfo();
                // m_ComItem is a shared field; its nMode is read by the branch choice below and by
                // the later choice of which type/offset pair goes onto data bytes. A bad nCOMType
                // index throws and lands in the catch.
                m_ComItem = EBoxMainWindow.m_AllCOMItem[item.nCOMType];
                sLP = "05";
                sRcvHead = "02";
                // Station is formatted as two hex digits and each character's ASCII code is
                // appended, e.g. nStation 10 gives "0A", codes 0x30 and 0x41, appended as "3041";
                // only the first two characters are used.
                bByte = Encoding.ASCII.GetBytes(item.nStation.ToString("X2"));
                for (int i = 0; i < 2; i++)
                {
                    sLP += bByte[i].ToString("X2");
                    sRcvHead += bByte[i].ToString("X2");
                }
                // Request and reply both get the same two fixed bytes after the station, so the
                // reply header always comes to five bytes.
                sLP += "4646";
                sRcvHead += "4646";
                // Every item built by this method is marked with nCopyFlags 1.
                item.nCopyFlags = 1;
                /*********************读********/
                if (item.nStatus == 0)
                {
                    //decutil接收帧
                    item.nRcvECCType = 3;
                    // On a read the reply is checked with type 3 starting at position 1 and ends
                    // with one end byte, while the request has no end bytes.
                    item.nRcvECCStart = 1;
                    item.sRcvDataEnd = "03";
                    item.sDataEnd = "";

                    // Mode 1 read: nDataType decides the count and byte length, and nDesType
                    // decides command, type code and the address taken from nDesOff.
                    if (m_ComItem.nMode == 1)
                    {
                        switch (item.nDataType)
                        {
                            // Bit type: a single bit is one element and one data byte; more bits
                            // are packed into 16-bit words rounded up, e.g. nNumber 20 gives
                            // (20+15)/16 = 2 words and nByteLen 4.
                            case 1:
                                if (item.nNumber == 1)//读取单个X
                                {
                                    nElementNum = 1;
                                    nByteLen = 1;
                                }
                                else
                                {
                                    nElementNum = (item.nNumber + 15) / 16;
                                    nByteLen = nElementNum * 2;
                                }
                                break;
                            // Word types count one element per item at four data bytes each, e.g.
                            // nNumber 3 gives nByteLen 12.
                            case 0:
                            case 2:
                                nElementNum = item.nNumber;
                                nByteLen = nElementNum * 2;
                                nByteLen *= 2;
                                break;
                        }
                        // Each known type appends two command bytes, a two-byte type code and a
                        // four-digit address; any other value leaves sAddr empty and adds no type
                        // code.
                        switch (item.nDesType)
                        {
                            //已知的数据类型
                            case 0:                                     // 0-X
                                // D4 pads to four digits, e.g. offset 12 becomes "0012"; an offset
                                // above 9999 yields five digits and a longer header.
                                sAddr = item.nDesOff.ToString("D4");
                                sLP += "5752";				//意思为格式4读写bit成批
                                sLP += "3059";			//意思为PLC型号
                                break;
                            case 1:                                     // 1-M
                                sAddr = item.nDesOff.ToString("D4");
                                sLP += "5752";				//意思为格式4读写bit成批
                                sLP += "304D";		 		//意思为PLC型号
                                break;
                            case 2:                                     // 2-D
                                sAddr = item.nDesOff.ToString("D4");
                                sLP += "5752";				//意思为格式4读写bit成批
                                sLP += "3044";			//意思为PLC型号
                                break;
                            //未知的数据类型		
                        }
                    }
                    /*************************************/
                    else
                    {
                        // Other read modes reverse the roles: nDesType sets the count, and
                        // nDataType picks command, type code and the address from nDataOff.
                        switch (item.nDesType)
                        {
                            //已知的数据类型
                            case 0:                                     // 0-KTS			
                                // With nCloudType 0 the items are packed 16 per word, e.g. 20
                                // items give 2 words and 8 data bytes; any other nCloudType counts
                                // each item as one word.
                                if (item.nCloudType == 0)
                                {
                                    nElementNum = (item.nNumber + 15) / 16;
                                    nByteLen = nElementNum * 2;
                                    nByteLen *= 2;
                                }
                                else
                                {
                                    nElementNum = item.nNumber;
                                    nByteLen = nElementNum * 2;
                                    nByteLen *= 2;
                                }
                                break;
                            case 1:                                     //1-KTS_LW
                                nElementNum = item.nNumber;
                                nByteLen = nElementNum * 2;
                                nByteLen *= 2;
                                break;
                            // Case 2 doubles the element count, e.g. nNumber 3 gives 6 elements
                            // and 24 data bytes.
                            case 2:                                     //2-KTC ZS
                                nElementNum = item.nNumber * 2;
                                nByteLen = nElementNum * 2;
                                nByteLen *= 2;
                                break;
                        }
                        switch (item.nDataType)	//写PLC，没有PLC数据类型，用网关的数据类型？
                        {
                            case 0:										// 0- KTS	
                                sAddr = item.nDataOff.ToString("D4");
                                sLP += "5752";				//意思为格式4读写bit成批
                                sLP += "3058";		 			//意思为PLC型号
                                break;
                            case 1:										// 1- KTS_LW	
                                sAddr = item.nDataOff.ToString("D4");
                                sLP += "5752";				//意思为格式4读写bit成批
                                sLP += "3059";			//意思为PLC型号
                                break;
                            case 2:										// 2- KTC ZS	
                                sAddr = item.nDataOff.ToString("D4");
                                sLP += "5752";				//意思为格式4读写bit成批
                                sLP += "304D";		 		//意思为PLC型号
                                break;
                            case 3:										// 3- KTC	
                                sAddr = item.nDataOff.ToString("D4");
                                sLP += "5752";				//意思为格式4读写bit成批
                                sLP += "3044";		 			//意思为PLC型号
                                break;
                            //三菱AQ系列 
                            case 4:										// 4- T	
                                // Types 4 to 6 use a three-byte type code with a three-digit
                                // address, so the header stays 15 bytes; byte 9 now holds the
                                // third type byte and is relabelled to match.
                                sAddr = item.nDataOff.ToString("D3");
                                sLP += "5752";				//意思为格式4读写bit成批
                                sHeadName[9] = "元件类型";
                                sLP += "30544E";		 		//意思为PLC型号
                                break;
                            case 5:										// 5- C	
                                sAddr = item.nDataOff.ToString("D3");
                                sLP += "5752";				//意思为格式4读写bit成批
                                sHeadName[9] = "元件类型";
                                sLP += "30434E";		 		//意思为PLC型号
                                break;
                            case 6:										// 6- SC	
                                // Case 6 shares case 5's type code but shifts the offset by 200,
                                // e.g. offset 5 becomes "205".
                                sAddr = (item.nDataOff + 200).ToString("D3");
                                sLP += "5752";				//意思为格式4读写bit成批
                                sHeadName[9] = "元件类型";
                                sLP += "30434E";		 		//意思为PLC型号
                                break;
                            case 7:										// 7- D	
                                sAddr = item.nDataOff.ToString("D4");
                                sLP += "5752";				//意思为格式4读写bit成批
                                sLP += "3052";		 			//意思为PLC型号
                                break;
                        }
                    }
                }
                /*************************************/
                /*********************写********/
                else
                {
                    /*********第一个帧结构***********/
                    item.nRcvECCType = 0;
                    // A write expects no reply check and has no end bytes in either direction; the
                    // request still gets its check bytes further down.
                    item.nRcvECCStart = 0;
                    item.sRcvDataEnd = "";
                    item.sDataEnd = "";
                    //网关为控制方，三菱为被控方，数据流为：网关=》三菱 网关=》三菱 三菱=》网关	
                    //控制方为网关，所以网关也发送M，
                    if (m_ComItem.nMode == 1)
                    {
                        // Mode 1 write sizes the block from nDesType like the non-mode-1 read, but
                        // uses write command bytes with nDataType's type code and nDataOff as
                        // address.
                        switch (item.nDesType)	// 目标是被控方	
                        {
                            //已知的数据类型
                            case 0:                                     // 0-KTS			
                                if (item.nCloudType == 0)
                                {
                                    nElementNum = (item.nNumber + 15) / 16;
                                    nByteLen = nElementNum * 2;
                                    nByteLen *= 2;
                                }
                                else
                                {
                                    nElementNum = item.nNumber;
                                    nByteLen = nElementNum * 2;
                                    nByteLen *= 2;
                                }
                                break;
                            case 1:                                     //1-KTS_LW
                                nElementNum = item.nNumber;
                                nByteLen = nElementNum * 2;
                                nByteLen *= 2;
                                break;
                            case 2:                                     //2-KTC ZS
                                nElementNum = item.nNumber * 2;
                                nByteLen = nElementNum * 2;
                                nByteLen *= 2;
                                break;
                        }
                        // Same type codes and address widths as the non-mode-1 read table; only
                        // the two command bytes differ.
                        switch (item.nDataType)
                        {
                            case 0:										// 0- KTS	
                                sAddr = item.nDataOff.ToString("D4");
                                sLP += "5757";				//意思为格式4读写bit成批
                                sLP += "3058";		 			//意思为PLC型号
                                break;
                            case 1:										// 1- KTS_LW	
                                sAddr = item.nDataOff.ToString("D4");
                                sLP += "5757";				//意思为格式4读写bit成批
                                sLP += "3059";		 			//意思为PLC型号
                                break;
                            case 2:										// 2- KTC ZS	
                                sAddr = item.nDataOff.ToString("D4");
                                sLP += "5757";				//意思为格式4读写bit成批
                                sLP += "304D";		 			//意思为PLC型号
                                break;
                            case 3:										// 3- KTC	
                                sAddr = item.nDataOff.ToString("D4");
                                sLP += "5757";				//意思为格式4读写bit成批
                                sLP += "3044";		 			//意思为PLC型号
                                break;
                            //三菱AQ系列 
                            case 4:										// 4- T	
                                sAddr = item.nDataOff.ToString("D3");
                                sLP += "5757";				//意思为格式4读写bit成批
                                sHeadName[9] = "元件类型";
                                sLP += "30544E";		 		//意思为PLC型号
                                break;
                            case 5:										// 5- C	
                                sAddr = item.nDataOff.ToString("D3");
                                sLP += "5757";				//意思为格式4读写bit成批
                                sHeadName[9] = "元件类型";
                                sLP += "30434E";		 		//意思为PLC型号
                                break;
                            case 6:										// 6- SC	
                                sAddr = (item.nDataOff + 200).ToString("D3");
                                sLP += "5757";				//意思为格式4读写bit成批
                                sHeadName[9] = "元件类型";
                                sLP += "30434E";		 		//意思为PLC型号
                                break;
                            case 7:										// 7- D	
                                sAddr = item.nDataOff.ToString("D4");
                                sLP += "5757";				//意思为格式4读写bit成批
                                sLP += "3052";		 			//意思为PLC型号
                                break;
                        }
                    }
                    /*****************第二个帧结构*************/
                    else if (m_ComItem.nMode == 2)
                    {
                        // Mode 2 sizes the block the same way, but its type code table is shifted
                        // by one against mode 1: nDataType 0 takes the code mode 1 gives to 1, the
                        // three-digit form starts at case 3, and the +200 shift sits on case 5.
                        switch (item.nDesType) // 目标是被控方
                        {
                            //已知的数据类型
                            case 0:                                     // 0-KTS			
                                if (item.nCloudType == 0)
                                {
                                    nElementNum = (item.nNumber + 15) / 16;
                                    nByteLen = nElementNum * 2;
                                    nByteLen *= 2;
                                }
                                else
                                {
                                    nElementNum = item.nNumber;
                                    nByteLen = nElementNum * 2;
                                    nByteLen *= 2;
                                }
                                break;
                            case 1:                                     //1-KTS_LW
                                nElementNum = item.nNumber;
                                nByteLen = nElementNum * 2;
                                nByteLen *= 2;
                                break;
                            case 2:                                     //2-KTC ZS
                                nElementNum = item.nNumber * 2;
                                nByteLen = nElementNum * 2;
                                nByteLen *= 2;
                                break;
                        }
                        switch (item.nDataType)
                        {
                            case 0:										// 0- KTS	
                                sAddr = item.nDataOff.ToString("D4");
                                sLP += "5757";				//意思为格式4读写bit成批
                                sLP += "3059";				//意思为PLC型号
                                break;
                            case 1:										// 1- KTS_LW	
                                sAddr = item.nDataOff.ToString("D4");
                                sLP += "5757";				//意思为格式4读写bit成批
                                sLP += "304D";				//意思为PLC型号
                                break;
                            case 2:										// 2- KTC ZS	
                                sAddr = item.nDataOff.ToString("D4");
                                sLP += "5757";				//意思为格式4读写bit成批
                                sLP += "3044";				//意思为PLC型号
                                break;
                            case 3:										// 3- KTC	
                                sAddr = item.nDataOff.ToString("D3");
                                sLP += "5757";				//意思为格式4读写bit成批
                                sHeadName[9] = "元件类型";
                                sLP += "30544E";			//意思为PLC型号
                                break;
                            //三菱AQ系列 
                            case 4:										// 4- T	
                                sAddr = item.nDataOff.ToString("D3");
                                sLP += "5757";				//意思为格式4读写bit成批
                                sHeadName[9] = "元件类型";
                                sLP += "30434E";			//意思为PLC型号
                                break;
                            case 5:										// 5- C	
                                sAddr = (item.nDataOff + 200).ToString("D3");
                                sLP += "5757";				//意思为格式4读写bit成批
                                sHeadName[9] = "元件类型";
                                sLP += "30434E";			//意思为PLC型号
                                break;
                            case 6:										// 6- D	
                                sAddr = item.nDataOff.ToString("D4");
                                sLP += "5757";				//意思为格式4读写bit成批
                                sLP += "3052";				//意思为PLC型号
                                break;
                        }
                    }
                    else
                    {
                        // Remaining modes size the block from nDataType as in the mode 1 read, and
                        // take command, type code and address from nDesType and nDesOff.
                        switch (item.nDataType)
                        {
                            //全部写D，TB下面全是D
                            case 1:
                                if (item.nNumber == 1)
                                {
                                    nElementNum = 1;
                                    nByteLen = 1;
                                }
                                else
                                {
                                    nElementNum = (item.nNumber + 15) / 16;
                                    nByteLen = nElementNum * 2;
                                }
                                break;
                            case 0:
                            case 2:
                                nElementNum = item.nNumber;
                                nByteLen = nElementNum * 2;
                                nByteLen *= 2;
                                break;
                        }
                        //控制方为网关，所以网关也发送
                        switch (item.nDesType)
                        {
                            //已知的数据类型	
                            case 0:										                // 0- KTS	
                                sAddr = item.nDesOff.ToString("D4");
                                // A single-bit write uses a different command pair than a block
                                // write; only destination types 0 and 1 make this split, type 2
                                // always uses the block command.
                                if (item.nDataType == 1 && item.nNumber == 1)
                                {
                                    sLP += "4257";				//意思为格式4读写bit成批
                                }
                                else
                                {
                                    sLP += "5757";			//意思为格式4读写bit成批
                                }
                                sLP += "3059";		 		    	//意思为PLC型号
                                break;
                            case 1:										// 1- KTS_LW
                                sAddr = item.nDesOff.ToString("D4");
                                if (item.nDataType == 1 && item.nNumber == 1)
                                {
                                    sLP += "4257";				//意思为格式4读写bit成批
                                }
                                else
                                {
                                    sLP += "5757";			//意思为格式4读写bit成批
                                }
                                sLP += "304D";		 		    	//意思为PLC型号
                                break;
                            case 2:										// 2- K
                                sAddr = item.nDesOff.ToString("D4");
                                sLP += "5757";				//意思为格式4读写bit成批
                                sLP += "3044";		 		    	//意思为PLC型号
                                break;
                                //未知的数据类型		
                        }
                    }
                }
                /*********************************************************/
                byte[] byte1 = Encoding.ASCII.GetBytes(sAddr);
                for (int i = 0; i < byte1.Length; i++)
                {
                    sLP += byte1[i].ToString("X2");
                }
                // The count is formatted as two hex digits and their ASCII codes appended, e.g. 2
                // gives "02" and "3032"; only the first two characters are taken, so the field is
                // always two bytes.
                byte1 = Encoding.ASCII.GetBytes(nElementNum.ToString("X2"));
                for (int i = 0; i < 2; i++)
                {
                    sLP += byte1[i].ToString("X2");
                }
                // Data bytes are stamped with nDataType and nDataOff for a write in mode 0 or a
                // read in mode 1, and with nDesType and nDesOff in every other case.
                if ((item.nStatus == 1 && m_ComItem.nMode == 0) ||
                  (item.nStatus == 0 && m_ComItem.nMode == 1))
                {
                    nFLen = item.nDataType;
                    nRLen = item.nDataOff;
                }
                else
                {
                    nFLen = item.nDesType;
                    nRLen = item.nDesOff;
                }
                // Both counters start at zero so entry positions count from this frame's first
                // header byte.
                nCheckLen = 0;
                nRcvBCC = 0;
                // 计算帧头数量	
                item.sDataTop = sLP;
                // Header byte count is half the hex length, e.g. 30 hex digits give 15 bytes.
                item.nDataTopLen = sLP.Length / 2;
                // One constant entry (frame type 0) per header byte, carrying its two-digit hex
                // value and the label at the same index.
                for (int iNum = 0; iNum < item.nDataTopLen; iNum++)
                {
                    sendData = new DataInfo();
                    sendData.nFrameSource = m_nType;
                    sendData.nFrameNum = item.nFrameNum;
                    sendData.nAttrNum = nCheckLen;
                    sendData.nFrameType = 0;
                    sendData.nFunc = 0;
                    sendData.nCMPflag = 1;
                    sendData.sDataValue = sLP.Substring(iNum * 2, 2).Trim();
                    sendData.sNote = sHeadName[iNum];
                    m_SendAttrList.Add(sendData);
                    nCheckLen += 1;
                }
                // Reply header is always five constant entries: the leading byte, two station
                // bytes and the two fixed bytes.
                item.sRcvDataTop = sRcvHead;
                item.nRcvDataTopLen = sRcvHead.Length / 2;
                for (int iNum = 0; iNum < item.nRcvDataTopLen; iNum++)
                {
                    rcvData = new DataInfo();
                    rcvData.nFrameSource = m_nType;
                    rcvData.nFrameNum = item.nFrameNum;
                    rcvData.nAttrNum = nRcvBCC;
                    rcvData.nFrameType = 0;
                    rcvData.nFunc = 1;
                    rcvData.nCMPflag = 1;
                    rcvData.sDataValue = sRcvHead.Substring(iNum * 2, 2).Trim();
                    rcvData.sNote = sRcvHeadName[iNum];
                    m_RcvAttrList.Add(rcvData);
                    nRcvBCC += 1;
                }
                // A write places the data block in the send list right after the header; a read
                // places it in the reply list after the reply header. Entries carry no value, only
                // their own position, the block's first position, the chosen type and offset, the
                // item count and the block length.
                if (item.nStatus == 1)
                {
                    // First data position equals the header length, e.g. 15 after a 15-byte
                    // header.
                    nStartPos = nCheckLen;
                    for (int i = 0; i < nByteLen; i++)
                    {
                        sendData = new DataInfo();
                        sendData.nFrameSource = m_nType;
                        sendData.nFrameNum = item.nFrameNum;
                        sendData.nAttrNum = nCheckLen;
                        sendData.nStartAttrNum = nStartPos;
                        sendData.nFrameType = 1;
                        sendData.nFunc = 0;
                        sendData.nDataType = nFLen;
                        sendData.nDataOff = nRLen;
                        sendData.nNumber = item.nNumber;
                        sendData.nByteLen = nByteLen;
                        m_SendAttrList.Add(sendData);
                        nCheckLen += 1;
                    }
                }
                else
                {
                    // Reply data starts right after the five reply header bytes, at position 5.
                    nStart = nRcvBCC;
                    for (int i = 0; i < nByteLen; i++)
                    {
                        rcvData = new DataInfo();
                        rcvData.nFrameSource = m_nType;
                        rcvData.nFrameNum = item.nFrameNum;
                        rcvData.nAttrNum = nRcvBCC;
                        rcvData.nStartAttrNum = nStart;
                        rcvData.nFrameType = 1;
                        rcvData.nFunc = 1;
                        rcvData.nDataType = nFLen;
                        rcvData.nDataOff = nRLen;
                        rcvData.nNumber = item.nNumber;
                        rcvData.nByteLen = nByteLen;
                        m_RcvAttrList.Add(rcvData);
                        nRcvBCC += 1;
                    }
                }

                // Only the first end-byte label is set; any further end bytes would get an empty
                // note.
                sLPName[0] = "结束符";
                // 计算校验数据量
                item.nDataEndLen = item.sDataEnd.Length / 2;
                for (int iSum = 0; iSum < item.nDataEndLen; iSum++)
                {
                    sendData = new DataInfo();
                    sendData.nFrameSource = m_nType;
                    sendData.nFrameNum = item.nFrameNum;
                    sendData.nAttrNum = nCheckLen;
                    sendData.nFrameType = 0;
                    sendData.nFunc = 0;
                    sendData.sDataValue = item.sDataEnd.Substring(iSum * 2, 2).Trim();
                    sendData.sNote = sLPName[iSum];
                    m_SendAttrList.Add(sendData);
                    nCheckLen += 1;
                }
                item.nRcvDataEndLen = item.sRcvDataEnd.Length / 2;
                for (int iSum = 0; iSum < item.nRcvDataEndLen; iSum++)
                {
                    rcvData = new DataInfo();
                    rcvData.nFrameSource = m_nType;
                    rcvData.nFrameNum = item.nFrameNum;
                    rcvData.nAttrNum = nRcvBCC;
                    rcvData.nFrameType = 0;
                    rcvData.nFunc = 1;
                    rcvData.sDataValue = item.sRcvDataEnd.Substring(iSum * 2, 2).Trim();
                    rcvData.sNote = sLPName[iSum];
                    m_RcvAttrList.Add(rcvData);
                    nRcvBCC += 1;
                }
                // Send check type and start are set here unconditionally, so the request always
                // receives two check entries and the test below always passes.
                item.nECCType = 3;
                item.nECCStart = 1;
                // 计算校验值
                if (item.nECCType > 0)
                {
                    // Check bytes take the next two positions and the checked range ends just
                    // before them; a read with a 15-byte header and no data gives nECCPos 15,
                    // nECCEnd 14 and check entries at 15 and 16.
                    item.nECCPos = nCheckLen;
                    item.nECCEnd = nCheckLen - 1;
                    nStart = nCheckLen;
                    // Each of the two check entries records the first check position as its block
                    // start and a length of 2.
                    for (int i = 0; i < 2; i++)
                    {
                        sendData = new DataInfo();
                        sendData.nFrameSource = m_nType;
                        sendData.nFrameNum = item.nFrameNum;
                        sendData.nAttrNum = nCheckLen;
                        sendData.nStartAttrNum = nStart;
                        sendData.nFrameType = 2;
                        sendData.nFunc = 0;
                        sendData.nECCType = item.nECCType;
                        sendData.nECCStart = item.nECCStart;
                        sendData.nECCEnd = item.nECCEnd;
                        sendData.nByteLen = 2;
                        m_SendAttrList.Add(sendData);
                        nCheckLen += 1;
                    }
                }
                // Only reads set a reply check type, so only they get reply check entries; with
                // nByteLen 8 the reply has header 0–4, data 5–12, end byte 13, so nRcvECCEnd is 13
                // and nRcvECCPos 14.
                if (item.nRcvECCType != 0)
                {
                    item.nRcvECCPos = nRcvBCC;
                    item.nRcvECCEnd = nRcvBCC - 1;
                    nStart = nRcvBCC;
                    for (int i = 0; i < 2; i++)
                    {
                        rcvData = new DataInfo();
                        rcvData.nFrameSource = m_nType;
                        rcvData.nFrameNum = item.nFrameNum;
                        rcvData.nAttrNum = nRcvBCC;
                        rcvData.nStartAttrNum = nStart;
                        rcvData.nFrameType = 2;
                        rcvData.nFunc = 1;
                        rcvData.nECCType = item.nRcvECCType;
                        rcvData.nECCStart = item.nRcvECCStart;
                        rcvData.nECCEnd = item.nRcvECCEnd;
                        rcvData.nByteLen = 2;
                        m_RcvAttrList.Add(rcvData);
                        nRcvBCC += 1;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception only shows its message; entries already appended stay in both
                // lists and the item keeps whatever fields were set before the failure.
                MessageBox.Show(ex.Message);
            }
        }
    }
}
