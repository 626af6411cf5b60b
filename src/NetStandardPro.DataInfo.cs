/*
 * Handles the dialog's reactions when the user picks a PLC protocol, a frame direction or a cloud
 * storage type for the current data item. Picking a protocol first resets m_nCurDataItem to that
 * protocol's port, station, offset and count defaults. It then calls UpdateDataInfo, which
 * rebuilds the lDataType and lDesType choice lists, relabels and shows or hides controls, and
 * selects the first entry of each list. Changing the frame type clears the per-frame offsets and
 * types and also ends in UpdateDataInfo, while the cloud combo rebuilds only the destination list
 * and derives a destination type from the chosen source area. All handlers share m_nCurDataItem,
 * read m_NetItem.nMode, and branch on a write in client mode or a read in server mode versus every
 * other case; small helpers turn display or report indexes into item indexes.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;


using Newtonsoft.Json;


namespace EBOX
{
    /// <summary>
    /// NetStandardPro.xaml 的交互逻辑
    /// </summary>
    public partial class NetStandardPro : Window
    {
        /// <summary>
        /// Runs when the protocol combo changes. The combo's index is stored directly as nProtocol
        /// and compared with PlcProtocal values, so the item order in comboxProtocol has to follow
        /// that enum. A negative index, as when the selection is cleared, leaves the item
        /// untouched.
        /// </summary>
        private void comboxProtocol_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (comboxProtocol.SelectedIndex < 0)
                return;
            m_nCurDataItem.nProtocol = comboxProtocol.SelectedIndex;
            //默认每个报文默认为读写两帧
            m_nCurDataItem.nFrameFlags = 0x101;
            //默认为DB0
            m_nCurDataItem.nDataDBNo = 0;
            //默认数据偏移
            m_nCurDataItem.nDataOff2 = 0;
            // These fields are reset for every protocol before the switch, so choosing another
            // protocol never carries a DB number or second offsets over from the previous choice.
            m_nCurDataItem.nDesOff2 = 0;
            // Controls that some cases disable, hide or relabel are first put back into their
            // common state. Each case below then changes only what differs, which is why the locks
            // set for Toshiba are lifted again when another protocol is chosen.
            comboxFrameType.IsEnabled = true;
            txtDataPos.IsEnabled = true;
            txtDataNum.IsEnabled = true;
            this.btGETOPC.Visibility = System.Windows.Visibility.Hidden;
            label20.Visibility = System.Windows.Visibility.Hidden;
            txtDesStation.Visibility = System.Windows.Visibility.Hidden;
            this.label6.Content = "站地址";
            // Each case sets the port, station and start offsets for its protocol. UpdateDataInfo,
            // called at the end, reassigns nDataOff and nNumber in both of its branches, nDesOff
            // in its write-client/read-server branch, and nDataType and nDesType always. The
            // lasting effects of this switch are therefore mainly the station, destination station
            // and port values.
            switch (m_nCurDataItem.nProtocol)
            {
                case (int)PlcProtocal.NET_MODBUS:   //modbus
                    m_nCurDataItem.nDataOff = 1;
                    m_nCurDataItem.nDesOff = 1;
                    // This test covers a read in client mode, a write in server mode or any
                    // pass-mode item. It is the complement of the write-client/read-server test
                    // used elsewhere, and this case gets a default count of 16.
                    if ((m_nCurDataItem.nStatus == (int)FrameFlag.FLAG_READ && m_NetItem.nMode == (int)NetMode.ClientMode) ||
                        (m_nCurDataItem.nStatus == (int)FrameFlag.FLAG_WRITE && m_NetItem.nMode == (int)NetMode.ServerMode) || m_NetItem.nMode == (int)NetMode.PassMode)
                    {
                        m_nCurDataItem.nNumber = 16;
                        txtDataNum.Text = m_nCurDataItem.nNumber.ToString();
                    }
                    // Station 1 and port 502, the standard Modbus TCP port.
                    m_nCurDataItem.nStation = 1;
                    m_nCurDataItem.nDesPort = 502;
                    break;
                case (int)PlcProtocal.NET_OMRON:
                case (int)PlcProtocal.NET_OMRONCM:
                    // For Omron the two directions swap which offset starts at 1. In the
                    // read-client/write-server/pass case the data offset starts at 0 and the
                    // destination offset at 1, with a count of 1; the other case does the reverse.
                    if ((m_nCurDataItem.nStatus == (int)FrameFlag.FLAG_READ && m_NetItem.nMode == (int)NetMode.ClientMode) ||
                        (m_nCurDataItem.nStatus == (int)FrameFlag.FLAG_WRITE && m_NetItem.nMode == (int)NetMode.ServerMode) || m_NetItem.nMode == (int)NetMode.PassMode)
                    {
                        m_nCurDataItem.nDataOff = 0;
                        m_nCurDataItem.nDesOff = 1;
                        m_nCurDataItem.nNumber = 1;
                        txtDataNum.Text = m_nCurDataItem.nNumber.ToString();
                    }
                    else
                    {
                        m_nCurDataItem.nDataOff = 1;
                        m_nCurDataItem.nDesOff = 0;
                    }
                    // Omron also uses a destination station, so label20 and txtDesStation are
                    // shown and label6 is relabelled for the local network number. nStation starts
                    // at 192 and nDesStation at 0.
                    m_nCurDataItem.nStation = 192;
                    m_nCurDataItem.nDesStation = 0;
                    m_nCurDataItem.nDesPort = 9600;
                    label20.Visibility = System.Windows.Visibility.Visible;
                    txtDesStation.Visibility = System.Windows.Visibility.Visible;
                    this.label6.Content = "本地网络号";
                    this.label20.Content = "目标";
                    break;
                case (int)PlcProtocal.NET_SIEMENS:
                case (int)PlcProtocal.NET_SIEMENSXP:
                case (int)PlcProtocal.NET_SIEMENSLX:
                case (int)PlcProtocal.NET_UNGENIUS:
                case (int)PlcProtocal.NET_SIEMENSCN:
                case (int)PlcProtocal.NET_SIEMENSSW:
                    // For the Siemens-style protocols the test is the write-client/read-server
                    // case, where the data offset starts at 1 and the destination offset at 0.
                    // Every other combination, pass mode included, starts the data offset at 0
                    // with 16 items.
                    if ((m_nCurDataItem.nStatus == (int)FrameFlag.FLAG_WRITE && m_NetItem.nMode == (int)NetMode.ClientMode) ||
                        (m_nCurDataItem.nStatus == (int)FrameFlag.FLAG_READ && m_NetItem.nMode == (int)NetMode.ServerMode))
                    {
                        m_nCurDataItem.nDataOff = 1;
                        m_nCurDataItem.nDesOff = 0;
                    }
                    else
                    {
                        m_nCurDataItem.nDataOff = 0;
                        m_nCurDataItem.nNumber = 16;
                        txtDataNum.Text = m_nCurDataItem.nNumber.ToString();
                    }

                    // No station is assigned for this family, so nStation keeps its previous
                    // value. UpdateDataInfo clears and disables the station box for these
                    // protocols.
                    m_nCurDataItem.nDesPort = 102;

                    break;
                case (int)PlcProtocal.NET_MITSUBISHI:

                    if ((m_nCurDataItem.nStatus == (int)FrameFlag.FLAG_WRITE && m_NetItem.nMode == (int)NetMode.ClientMode) ||
                        (m_nCurDataItem.nStatus == (int)FrameFlag.FLAG_READ && m_NetItem.nMode == (int)NetMode.ServerMode))
                    {
                        m_nCurDataItem.nDataOff = 1;
                        m_nCurDataItem.nDesOff = 0;
                    }
                    else
                    {
                        m_nCurDataItem.nDataOff = 0;
                        m_nCurDataItem.nNumber = 16;
                        txtDataNum.Text = m_nCurDataItem.nNumber.ToString();
                    }
                    // Plain Mitsubishi sets station 1 but assigns no port, so txtDesPort below
                    // shows whatever nDesPort already held.
                    m_nCurDataItem.nStation = 1;
                    break;
                case (int)PlcProtocal.NET_MITSUBISHIQ:
                case (int)PlcProtocal.NET_MITSUBISHIQ4E:
                if ((m_nCurDataItem.nStatus == (int)FrameFlag.FLAG_WRITE && m_NetItem.nMode == (int)NetMode.ClientMode) ||
                    (m_nCurDataItem.nStatus == (int)FrameFlag.FLAG_READ && m_NetItem.nMode == (int)NetMode.ServerMode))
                {
                    m_nCurDataItem.nDataOff = 1;
                    m_nCurDataItem.nDesOff = 0;
                }
                else
                {
                    m_nCurDataItem.nDataOff = 0;
                    m_nCurDataItem.nNumber = 16;
                    txtDataNum.Text = m_nCurDataItem.nNumber.ToString();
                }
                // The Q-series variants use port 2000 and set both station numbers to 0.
                m_nCurDataItem.nDesPort = 2000;
                m_nCurDataItem.nStation = 0;
                m_nCurDataItem.nDesStation = 0;
                break;
                case (int)PlcProtocal.NET_MITSUBISHIFX:
                case (int)PlcProtocal.NET_MITSUBISHIFX4E:
                    if ((m_nCurDataItem.nStatus == (int)FrameFlag.FLAG_WRITE && m_NetItem.nMode == (int)NetMode.ClientMode) ||
                        (m_nCurDataItem.nStatus == (int)FrameFlag.FLAG_READ && m_NetItem.nMode == (int)NetMode.ServerMode))
                    {
                        m_nCurDataItem.nDataOff = 1;
                        m_nCurDataItem.nDesOff = 0;
                    }
                    else
                    {
                        m_nCurDataItem.nDataOff = 0;
                        m_nCurDataItem.nNumber = 16;
                        txtDataNum.Text = m_nCurDataItem.nNumber.ToString();
                    }
                    // The FX variants set only the port and offsets; station handling is decided
                    // later in UpdateDataInfo.
                    m_nCurDataItem.nDesPort = 1000;
                    break;
                case (int)PlcProtocal.NET_TOSHIBA:
                    // Toshiba fixes the frame direction from the mode instead of using the user's
                    // choice. Server mode gives a write frame; client and pass mode give a read
                    // frame.
                    if (m_NetItem.nMode == (int)NetMode.ServerMode)
                        m_nCurDataItem.nStatus = (int)FrameFlag.FLAG_WRITE;
                    else
                        m_nCurDataItem.nStatus = (int)FrameFlag.FLAG_READ;
                    m_nCurDataItem.nDesType = 1;
                    m_nCurDataItem.nDataType = 0;
                    m_nCurDataItem.nDesPort = 8193;
                    // Setting the frame combo to nStatus keeps the two in step, because
                    // UpdateDataInfo reads nStatus back from comboxFrameType. If the index
                    // actually changes, WPF also raises comboxFrameType_SelectionChanged, which
                    // runs UpdateDataInfo once before the call at the end of this handler.
                    this.comboxFrameType.SelectedIndex = m_nCurDataItem.nStatus;
                    this.txtDataPos.Text = "";
                    this.txtSourcePos.Text = "";
                    // Positions, count and frame type are locked for Toshiba. The reset near the
                    // top re-enables all of them except txtSourcePos, which UpdateDataInfo enables
                    // only in its write-client/read-server branch.
                    this.txtDataNum.IsEnabled = false;
                    this.txtDataPos.IsEnabled = false;
                    this.txtSourcePos.IsEnabled = false;
                    this.comboxFrameType.IsEnabled = false;
                    break;
                case (int)PlcProtocal.NET_PANASONIC:
                    if ((m_nCurDataItem.nStatus == (int)FrameFlag.FLAG_WRITE && m_NetItem.nMode == (int)NetMode.ClientMode) ||
                        (m_nCurDataItem.nStatus == (int)FrameFlag.FLAG_READ && m_NetItem.nMode == (int)NetMode.ServerMode))
                    {
                        m_nCurDataItem.nDataOff = 1;
                        m_nCurDataItem.nDesOff = 0;
                    }
                    else
                    {
                        m_nCurDataItem.nDataOff = 0;
                        m_nCurDataItem.nNumber = 16;
                        txtDataNum.Text = m_nCurDataItem.nNumber.ToString();
                    }
                    m_nCurDataItem.nStation = 1;
                    m_nCurDataItem.nDesPort = 1000;
                    break;
                case (int)PlcProtocal.NET_REX:
                    // REX gets a count of 1 in either direction, port 48020, and the btGETOPC
                    // button, which every other protocol keeps hidden.
                    m_nCurDataItem.nNumber = 1;
                    if ((m_nCurDataItem.nStatus == (int)FrameFlag.FLAG_WRITE && m_NetItem.nMode == (int)NetMode.ClientMode) ||
                        (m_nCurDataItem.nStatus == (int)FrameFlag.FLAG_READ && m_NetItem.nMode == (int)NetMode.ServerMode))
                    {
                        m_nCurDataItem.nDataOff = 1;
                        m_nCurDataItem.nDesOff = 0;
                    }
                    else
                    {
                        m_nCurDataItem.nDataOff = 0;
                    }
                    m_nCurDataItem.nDesPort = 48020;
                    txtDataNum.Text = m_nCurDataItem.nNumber.ToString();
                    this.btGETOPC.Visibility = System.Windows.Visibility.Visible;
                break;
            }
            // The port box is filled for every protocol, including cases that assigned no
            // nDesPort.
            txtDesPort.Text = m_nCurDataItem.nDesPort.ToString();
            // Toshiba is skipped because its position boxes were just cleared and locked. For the
            // others the destination offset is shown and editable only in the
            // write-client/read-server case; in the other case UpdateDataInfo clears and locks
            // that box.
            if (m_nCurDataItem.nProtocol != (int)PlcProtocal.NET_TOSHIBA)
            {
                this.txtDataPos.Text = m_nCurDataItem.nDataOff.ToString();
                if ((m_nCurDataItem.nStatus == (int)FrameFlag.FLAG_WRITE && m_NetItem.nMode == (int)NetMode.ClientMode) ||
                     (m_nCurDataItem.nStatus == (int)FrameFlag.FLAG_READ && m_NetItem.nMode == (int)NetMode.ServerMode))
                {
                    this.txtSourcePos.Text = m_nCurDataItem.nDesOff.ToString();
                    this.txtSourcePos.IsEnabled = true;
                }
            }
            // This must come last because UpdateDataInfo reads the protocol and frame-type combos
            // and rebuilds the type lists from them.
            UpdateDataInfo();
        }

        /// <summary>
        /// Converts the display row index into an item index, with two display rows per item; for
        /// example rows 4 and 5 both give item 2.
        /// </summary>
        public void SetCurItem()
        {
            m_nCurItem = m_nCurDisplay / 2;
            // The explicit check is needed for -1. C# integer division truncates toward zero, so
            // -1 / 2 would give 0, which is the first item.
            if (m_nCurDisplay < 0)
                m_nCurItem = -1;
        }

        /// <summary>
        /// Tells whether the current display row is the even (0) or odd (1) row of its item; for
        /// example row 5 gives 1. A negative m_nCurDisplay gives 0 or -1, since the C# remainder
        /// takes the sign of the dividend.
        /// </summary>
        public int GetCurFunc(int nStatus)
        {
            int nDisFunc = 0;
            nDisFunc = m_nCurDisplay % 2;
            return nDisFunc;
        }

        /// <summary>
        /// Turns the report index m_nCurReport into an index into m_FrameData by walking the frames
        /// from the start. Every frame with nCopyFlags 0 or nHandFlags above 1 pushes the result
        /// one place further. Example: report 1 with frames [match, no, match, no] becomes 2 at
        /// frame 0, stays 2, becomes 3 at frame 2, and stops at frame 3 with 3.
        /// </summary>
        public void SetReportCurItem()
        {
            this.m_nCurItem = m_nCurReport;
            for(int i=0;i<m_FrameData.Count;i++)
            {
                FrameDataItem tmp = m_FrameData[i];
                if (tmp.nCopyFlags == 0 || tmp.nHandFlags > 1)
                {
                    this.m_nCurItem++;
                }
                // The stop test runs after the increment, so a matching frame at the stopping
                // position still shifts the result. With an empty m_FrameData the result is
                // m_nCurReport unchanged.
                if(m_nCurItem <= i)
                    break;
            }
        }

        /// <summary>
        /// Rebuilds the choice lists and control states for the current protocol and frame
        /// direction, reading nProtocol and nStatus back from the combos. One branch is the
        /// write-client/read-server case, with a fixed source list and a protocol-specific
        /// destination list. The other branch, which every pass-mode item takes, has a
        /// protocol-specific source list and the fixed DI/AI/AI32 destination list. It ends by
        /// selecting the first entry of each list.
        /// </summary>
        private void UpdateDataInfo()
        {
            m_nCurDataItem.nProtocol = comboxProtocol.SelectedIndex;
            m_nCurDataItem.nStatus = comboxFrameType.SelectedIndex;
            // Both lists are cleared before every rebuild, so repeated calls never duplicate
            // entries.
            lDataType.Clear();
            lDesType.Clear();
            // Only some protocols override these defaults below. m_nSationFlag decides at the end
            // whether the station box is usable.
            m_nCurDataItem.nDataFormat = 0;
            m_nSationFlag = 0;

            // REX swaps a type combo for an ID text box in either branch. These lines restore the
            // combo form first, so another protocol does not inherit that swap.
            comboxDataType.Visibility = System.Windows.Visibility.Visible;
            this.txtDataID.Visibility = System.Windows.Visibility.Hidden;
            comboxSource.Visibility = System.Windows.Visibility.Visible;
            this.txtDesDataID.Visibility = System.Windows.Visibility.Hidden;
            // The cloud type is reset here and applied to comboBoxCloud at the end. If that
            // changes the combo's index, comboBoxCloud_SelectionChanged runs.
            m_nCurDataItem.nCloudType = 0;
            if ((m_nCurDataItem.nStatus == (int)FrameFlag.FLAG_WRITE && m_NetItem.nMode == (int)NetMode.ClientMode) ||
                (m_nCurDataItem.nStatus == (int)FrameFlag.FLAG_READ && m_NetItem.nMode == (int)NetMode.ServerMode))
            {
                // In this branch the cloud combo is hidden and counts are in words. txtSourcePos
                // is enabled here, but its text is not set.
                txtSourcePos.IsEnabled = true;
                //无云配置
                this.label13.Visibility = System.Windows.Visibility.Hidden;
                this.comboBoxCloud.Visibility = System.Windows.Visibility.Hidden;
                this.label9.Content = "数据来源个数";
                this.label21.Content = "Word";
                this.label7.Content = "目标数据";
                this.label4.Content = "云端数据";

                // The source list holds the same three entries for every protocol in this branch;
                // only the destination list below depends on the protocol.
                lDataType.Add(new City() { Name = "4XXXX", Value = 1 });
                lDataType.Add(new City() { Name = "MDO", Value = 2 });
                lDataType.Add(new City() { Name = "MAO", Value = 3 });

                // Defaults for this branch are data offset 1, destination offset 0 and one item;
                // Modbus raises the destination offset to 1.
                m_nCurDataItem.nDesType = 0;
                m_nCurDataItem.nDataOff = 1;
                m_nCurDataItem.nDesOff = 0;
                m_nCurDataItem.nNumber = 1;
                switch (m_nCurDataItem.nProtocol)
                {
                    case (int)PlcProtocal.NET_MODBUS:
                        lDesType.Add(new City() { Name = "0XXXX", Value = 1 });
                        lDesType.Add(new City() { Name = "4XXXX", Value = 2 });
                        // Protocols that set the flag to 1 get an editable station box filled from
                        // nStation; the others get an empty, disabled one.
                        m_nSationFlag = 1;

                        this.m_nCurDataItem.nDesOff = 1;
                        break;
                    case (int)PlcProtocal.NET_OMRON:
                    case (int)PlcProtocal.NET_OMRONCM:
                        lDesType.Add(new City() { Name = "CIO", Value = 1 });
                        lDesType.Add(new City() { Name = "H", Value = 2 });
                        lDesType.Add(new City() { Name = "W", Value = 3 });
                        lDesType.Add(new City() { Name = "D", Value = 4 });
                        lDesType.Add(new City() { Name = "EDS0", Value = 5 });
                        lDesType.Add(new City() { Name = "EDS1", Value = 6 });
                        lDesType.Add(new City() { Name = "EDS2", Value = 7 });
                        lDesType.Add(new City() { Name = "EDS3", Value = 8 });
                        lDesType.Add(new City() { Name = "EDS4", Value = 9 });
                        lDesType.Add(new City() { Name = "EDS5", Value = 10 });
                        lDesType.Add(new City() { Name = "EDS6", Value = 11 });
                        lDesType.Add(new City() { Name = "EDS7", Value = 12 });
                        lDesType.Add(new City() { Name = "EDC", Value = 13 });
                        m_nSationFlag = 1;
                        break;
                    case (int)PlcProtocal.NET_SIEMENS:
                    case (int)PlcProtocal.NET_SIEMENSXP:
                    case (int)PlcProtocal.NET_SIEMENSLX:
                    case (int)PlcProtocal.NET_UNGENIUS:
                    case (int)PlcProtocal.NET_SIEMENSCN:
                    case (int)PlcProtocal.NET_SIEMENSSW:
                        lDesType.Add(new City() { Name = "Q", Value = 1 });
                        lDesType.Add(new City() { Name = "M", Value = 2 });
                        lDesType.Add(new City() { Name = "VW", Value = 3 });
                        lDesType.Add(new City() { Name = "DB", Value = 4 });
                        m_nSationFlag = 0;
                        break;
                    case (int)PlcProtocal.NET_TOSHIBA:
                        m_nSationFlag = 0;
                        break;
                    case (int)PlcProtocal.NET_MITSUBISHIQ:
                    case (int)PlcProtocal.NET_MITSUBISHIQ4E:
                    case (int)PlcProtocal.NET_MITSUBISHIFX:
                    case (int)PlcProtocal.NET_MITSUBISHIFX4E:
                        lDesType.Add(new City() { Name = "Y", Value = 1 });
                        lDesType.Add(new City() { Name = "M", Value = 2 });
                        lDesType.Add(new City() { Name = "D", Value = 3 });
                        // Within the Q/FX family, Q gets format 1 with a station and Q4E format 0
                        // with a station. FX gets format 1 without a station, and FX4E format 0
                        // without one.
                        m_nCurDataItem.nDataFormat = 1;
                        m_nSationFlag = 1;
                        if (m_nCurDataItem.nProtocol == (int)PlcProtocal.NET_MITSUBISHIFX)
                        {
                            m_nSationFlag = 0;
                        }
                        else if(m_nCurDataItem.nProtocol == (int)PlcProtocal.NET_MITSUBISHIQ4E)
                        {
                            m_nCurDataItem.nDataFormat = 0;
                        }
                        else if (m_nCurDataItem.nProtocol == (int)PlcProtocal.NET_MITSUBISHIFX4E)
                        {
                            m_nSationFlag = 0;
                            m_nCurDataItem.nDataFormat = 0;
                        }
                        break;
                    case (int)PlcProtocal.NET_MITSUBISHI:
                        lDesType.Add(new City() { Name = "Y", Value = 1 });
                        lDesType.Add(new City() { Name = "M", Value = 2 });
                        lDesType.Add(new City() { Name = "R", Value = 3 });
                        lDesType.Add(new City() { Name = "D", Value = 4 });
                        m_nCurDataItem.nDataFormat = 1;
                        m_nSationFlag = 1;
                        break;
                    case (int)PlcProtocal.NET_PANASONIC:
                        lDesType.Add(new City() { Name = "Y", Value = 1 });
                        lDesType.Add(new City() { Name = "R", Value = 2 });
                        lDesType.Add(new City() { Name = "L", Value = 3 });
                        lDesType.Add(new City() { Name = "D", Value = 4 });
                        lDesType.Add(new City() { Name = "LD", Value = 5 });
                        m_nSationFlag = 1;
                        m_nCurDataItem.nDataFormat = 1;
                        break;
                    // REX has no destination list: label5 is relabelled and comboxSource is
                    // replaced by the txtDesDataID box, so lDesType stays empty.
                    case (int)PlcProtocal.NET_REX:
                        m_nSationFlag = 0;
                        this.label5.Content = "目标数据ID";
                        comboxSource.Visibility = System.Windows.Visibility.Hidden;
                        txtDesDataID.Visibility = System.Windows.Visibility.Visible;
                        break;
                    // Any other protocol index gets an empty destination list and no station.
                    default:
                        m_nSationFlag = 0;
                        break;
                }
            }
            else
            {
                // Here the source list follows the protocol and the destination is a cloud data
                // type. The cloud combo is shown, counts are in bits, and txtSourcePos stays
                // cleared and locked unless comboBoxCloud_SelectionChanged selects type 1.
                comboxDataType.IsEnabled = true;
                this.label4.Content = "目标数据";
                this.label7.Content = "云端数据";
                this.txtSourcePos.Text = "";
                this.txtSourcePos.IsEnabled = false;
                //默认不取消，在值变化处，判断是否需要取消
                this.label13.Visibility = System.Windows.Visibility.Visible;
                this.comboBoxCloud.Visibility = System.Windows.Visibility.Visible;
                this.label9.Content = "上云个数";
                this.label21.Content = "Bit";
                // Defaults for this branch are data offset 0 and 16 items; Modbus starts its
                // offset at 1.
                m_nCurDataItem.nDataOff = 0;
                m_nCurDataItem.nNumber = 16;
                switch (m_nCurDataItem.nProtocol)
                {
                    case (int)PlcProtocal.NET_MODBUS:
                        // A pass-mode write offers only the writable Modbus areas; every other
                        // case also offers the input areas and the 32-bit AI32/AO32 entries. The
                        // order matters, because comboBoxCloud_SelectionChanged maps these
                        // positions to destination types by halving them.
                        if (m_NetItem.nMode == (int)NetMode.PassMode && m_nCurDataItem.nStatus == (int)FrameFlag.FLAG_WRITE)
                        {
                            lDataType.Add(new City() { Name = "0XXXX", Value = 1 });
                            lDataType.Add(new City() { Name = "4XXXX", Value = 2 });
                        }
                        else
                        {
                            lDataType.Add(new City() { Name = "1XXXX", Value = 1 });
                            lDataType.Add(new City() { Name = "0XXXX", Value = 2 });
                            lDataType.Add(new City() { Name = "3XXXX", Value = 3 });
                            lDataType.Add(new City() { Name = "4XXXX", Value = 4 });
                            lDataType.Add(new City() { Name = "AI32", Value = 5 });
                            lDataType.Add(new City() { Name = "AO32", Value = 6 });
                        }
                        m_nSationFlag = 1;
                        m_nCurDataItem.nDataOff = 1;
                        break;
                    case (int)PlcProtocal.NET_OMRON:
                    case (int)PlcProtocal.NET_OMRONCM:
                        lDataType.Add(new City() { Name = "CIO", Value = 1 });
                        lDataType.Add(new City() { Name = "H", Value = 2 });
                        lDataType.Add(new City() { Name = "W", Value = 3 });
                        lDataType.Add(new City() { Name = "D", Value = 4 });
                        lDataType.Add(new City() { Name = "EDS0", Value = 5 });
                        lDataType.Add(new City() { Name = "EDS1", Value = 6 });
                        lDataType.Add(new City() { Name = "EDS2", Value = 7 });
                        lDataType.Add(new City() { Name = "EDS3", Value = 8 });
                        lDataType.Add(new City() { Name = "EDS4", Value = 9 });
                        lDataType.Add(new City() { Name = "EDS5", Value = 10 });
                        lDataType.Add(new City() { Name = "EDS6", Value = 11 });
                        lDataType.Add(new City() { Name = "EDS7", Value = 12 });
                        lDataType.Add(new City() { Name = "EDC", Value = 13 });
                        m_nSationFlag = 1;
                        break;
                    case (int)PlcProtocal.NET_SIEMENS:
                    case (int)PlcProtocal.NET_SIEMENSXP:
                    case (int)PlcProtocal.NET_SIEMENSLX:
                    case (int)PlcProtocal.NET_UNGENIUS:
                    case (int)PlcProtocal.NET_SIEMENSCN:
                    case (int)PlcProtocal.NET_SIEMENSSW:

                        // As with Modbus, a pass-mode write leaves out the input area I, which
                        // shifts every later position down by one. comboBoxCloud_SelectionChanged
                        // therefore uses a different threshold for each of the two lists.
                        if (m_NetItem.nMode == (int)NetMode.PassMode && m_nCurDataItem.nStatus == (int)FrameFlag.FLAG_WRITE)
                        {
                            lDataType.Add(new City() { Name = "Q", Value = 1 });
                            lDataType.Add(new City() { Name = "M", Value = 2 });
                            lDataType.Add(new City() { Name = "VW", Value = 3 });
                            lDataType.Add(new City() { Name = "DB", Value = 4 });
                        }
                        else
                        {
                            lDataType.Add(new City() { Name = "I", Value = 1 });
                            lDataType.Add(new City() { Name = "Q", Value = 2 });
                            lDataType.Add(new City() { Name = "M", Value = 3 });
                            lDataType.Add(new City() { Name = "VW", Value = 4 });
                            lDataType.Add(new City() { Name = "DB", Value = 5 });
                        }
                        m_nSationFlag = 0;
                        break;
                    case (int)PlcProtocal.NET_MITSUBISHI:
                        // The pass-mode write list drops the X input area and the T and C entries;
                        // the cloud mapping again uses separate thresholds for the two lists.
                        if (m_NetItem.nMode == (int)NetMode.PassMode && m_nCurDataItem.nStatus == (int)FrameFlag.FLAG_WRITE)
                        {
                            lDataType.Add(new City() { Name = "Y", Value = 1 });
                            lDataType.Add(new City() { Name = "M", Value = 2 });
                            lDataType.Add(new City() { Name = "R", Value = 3 });
                            lDataType.Add(new City() { Name = "D", Value = 4 });
                        }
                        else
                        {
                            lDataType.Add(new City() { Name = "X", Value = 1 });
                            lDataType.Add(new City() { Name = "Y", Value = 2 });
                            lDataType.Add(new City() { Name = "M", Value = 3 });
                            lDataType.Add(new City() { Name = "R", Value = 4 });
                            lDataType.Add(new City() { Name = "D", Value = 5 });
                            lDataType.Add(new City() { Name = "T", Value = 6 });
                            lDataType.Add(new City() { Name = "C", Value = 7 });
                        }

                        m_nCurDataItem.nDataFormat = 1;
                        m_nSationFlag = 1;
                        break;
                    case (int)PlcProtocal.NET_TOSHIBA:
                        // Toshiba offers 18 numbered types with no station. Its case in
                        // comboBoxCloud_SelectionChanged maps every one of them to destination
                        // index 1.
                        lDataType.Add(new City() { Name = "类型1", Value = 1 });
                        lDataType.Add(new City() { Name = "类型2", Value = 2 });
                        lDataType.Add(new City() { Name = "类型3", Value = 3 });
                        lDataType.Add(new City() { Name = "类型4", Value = 4 });
                        lDataType.Add(new City() { Name = "类型5", Value = 5 });
                        lDataType.Add(new City() { Name = "类型6", Value = 6 });
                        lDataType.Add(new City() { Name = "类型7", Value = 7 });
                        lDataType.Add(new City() { Name = "类型8", Value = 8 });
                        lDataType.Add(new City() { Name = "类型9", Value = 9 });
                        lDataType.Add(new City() { Name = "类型10", Value = 10 });
                        lDataType.Add(new City() { Name = "类型11", Value = 11 });
                        lDataType.Add(new City() { Name = "类型12", Value = 12 });
                        lDataType.Add(new City() { Name = "类型13", Value = 13 });
                        lDataType.Add(new City() { Name = "类型14", Value = 14 });
                        lDataType.Add(new City() { Name = "类型15", Value = 15 });
                        lDataType.Add(new City() { Name = "类型16", Value = 16 });
                        lDataType.Add(new City() { Name = "类型17", Value = 17 });
                        lDataType.Add(new City() { Name = "类型18", Value = 18 });
                        m_nSationFlag = 0;
                        break;
                    case (int)PlcProtocal.NET_MITSUBISHIQ:
                    case (int)PlcProtocal.NET_MITSUBISHIQ4E:
                    case (int)PlcProtocal.NET_MITSUBISHIFX:
                    case (int)PlcProtocal.NET_MITSUBISHIFX4E:
                        // For the Q and FX variants a pass-mode write has three writable areas;
                        // otherwise there are eleven areas including inputs. The cloud mapping
                        // sends the last two, C200 and W, to AI32.
                        if (m_NetItem.nMode == (int)NetMode.PassMode && m_nCurDataItem.nStatus == (int)FrameFlag.FLAG_WRITE)
                        {
                            lDataType.Add(new City() { Name = "Y", Value = 1 });
                            lDataType.Add(new City() { Name = "M", Value = 2 });
                            lDataType.Add(new City() { Name = "D", Value = 3 });
                        }
                        else
                        {
                            lDataType.Add(new City() { Name = "X", Value = 1 });
                            lDataType.Add(new City() { Name = "Y", Value = 2 });
                            lDataType.Add(new City() { Name = "S", Value = 3 });
                            lDataType.Add(new City() { Name = "L", Value = 4 });
                            lDataType.Add(new City() { Name = "M", Value = 5 });
                            lDataType.Add(new City() { Name = "R", Value = 6 });
                            lDataType.Add(new City() { Name = "D", Value = 7 });
                            lDataType.Add(new City() { Name = "T", Value = 8 });
                            lDataType.Add(new City() { Name = "C", Value = 9 });
                            lDataType.Add(new City() { Name = "C200", Value = 10 });
                            lDataType.Add(new City() { Name = "W", Value = 11 });
                        }

                        // This is the same format and station split as in the
                        // write-client/read-server branch.
                        m_nCurDataItem.nDataFormat = 1;
                        m_nSationFlag = 1;
                        if (m_nCurDataItem.nProtocol == (int)PlcProtocal.NET_MITSUBISHIFX)
                        {
                            m_nSationFlag = 0;
                        }
                        else if (m_nCurDataItem.nProtocol == (int)PlcProtocal.NET_MITSUBISHIQ4E)
                        {
                            m_nCurDataItem.nDataFormat = 0;
                        }
                        else if (m_nCurDataItem.nProtocol == (int)PlcProtocal.NET_MITSUBISHIFX4E)
                        {
                            m_nSationFlag = 0;
                            m_nCurDataItem.nDataFormat = 0;
                        }
                        break;
                    case (int)PlcProtocal.NET_PANASONIC:
                        if (m_NetItem.nMode == (int)NetMode.PassMode && m_nCurDataItem.nStatus == (int)FrameFlag.FLAG_WRITE)
                        {
                            lDataType.Add(new City() { Name = "Y", Value = 1 });
                            lDataType.Add(new City() { Name = "R", Value = 2 });
                            lDataType.Add(new City() { Name = "L", Value = 3 });
                            lDataType.Add(new City() { Name = "D", Value = 4 });
                            lDataType.Add(new City() { Name = "LD", Value = 5 });
                        }
                        else
                        {
                            lDataType.Add(new City() { Name = "X", Value = 1 });
                            lDataType.Add(new City() { Name = "Y", Value = 2 });
                            lDataType.Add(new City() { Name = "R", Value = 3 });
                            lDataType.Add(new City() { Name = "L", Value = 4 });
                            lDataType.Add(new City() { Name = "D", Value = 5 });
                            lDataType.Add(new City() { Name = "LD", Value = 6 });
                        }
                        m_nSationFlag = 1;
                        m_nCurDataItem.nDataFormat = 1;
                        break;
                    // REX replaces comboxDataType with the txtDataID text box and adds nothing to
                    // lDataType.
                    case (int)PlcProtocal.NET_REX:
                        m_nSationFlag = 0;
                        this.label4.Content = "目标数据ID";
                        this.comboxDataType.Visibility = System.Windows.Visibility.Hidden;
                        this.txtDataID.Visibility = System.Windows.Visibility.Visible;
                        break;
                    default:
                        m_nSationFlag = 0;
                        break;
                }
                // In this branch the destination list is always DI, AI, AI32, matching cloud type
                // 0; comboBoxCloud_SelectionChanged rebuilds it if type 1 is chosen.
                lDesType.Add(new City() { Name = "DI", Value = 1 });
                lDesType.Add(new City() { Name = "AI", Value = 2 });
                lDesType.Add(new City() { Name = "AI32", Value = 3 });
            }
            // A flag of 0 empties and disables the station box; otherwise the box shows nStation
            // as it currently stands.
            if (m_nSationFlag == 0)
            {
                txtStation.Text = "";
                txtStation.IsEnabled = false;
            }
            else
            {
                txtStation.Text = m_nCurDataItem.nStation.ToString();
                txtStation.IsEnabled = true;
            }
            // The count and data offset boxes now show the branch defaults set above, replacing
            // what the protocol handler had shown.
            this.txtDataNum.Text = m_nCurDataItem.nNumber.ToString();
            this.txtDataPos.Text = m_nCurDataItem.nDataOff.ToString();
            // The flag is copied onto the item as well as driving the text box.
            m_nCurDataItem.nStationFlag = m_nSationFlag;
            // The combos are refreshed after the lists are rebuilt, so they show the new entries
            // before their indexes are set.
            comboxDataType.Items.Refresh();
            comboxSource.Items.Refresh();
            // Both type indexes are reset so that each combo selects its first entry. nDataType
            // and nDesType hold list positions, not the City Value numbers, which start at 1.
            m_nCurDataItem.nDataType = 0;
            m_nCurDataItem.nDesType = 0;
            // comboBoxCloud is set before comboxSource. If the cloud index changes, its handler
            // rebuilds lDesType and selects an index, and the last line then selects entry 0 of
            // whatever list comboxSource now holds.
            this.comboBoxCloud.SelectedIndex = m_nCurDataItem.nCloudType;
            comboxDataType.SelectedIndex = m_nCurDataItem.nDataType;
            comboxSource.SelectedIndex = m_nCurDataItem.nDesType;
        }

        /// <summary>
        /// Runs when the user switches the frame direction. It stores the new status, clears the
        /// second offsets, DB number and both type indexes, and rebuilds everything through
        /// UpdateDataInfo. Unlike the protocol handler, it leaves port, station and nFrameFlags
        /// alone; a negative index is ignored.
        /// </summary>
        private void comboxFrameType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (comboxFrameType.SelectedIndex < 0)
                return;
            m_nCurDataItem.nStatus = comboxFrameType.SelectedIndex;
            m_nCurDataItem.nDesOff2 = 0;
            m_nCurDataItem.nDataOff2 = 0;
            m_nCurDataItem.nDataDBNo = 0;
            m_nCurDataItem.nDataType = 0;
            m_nCurDataItem.nDesType = 0;
            UpdateDataInfo();
        }

        /// <summary>
        /// Runs when the cloud type changes, but acts only in the read-client, write-server or
        /// pass-mode case, which is where UpdateDataInfo shows comboBoxCloud. In the
        /// write-client/read-server case it only records nCloudType.
        /// </summary>
        private void comboBoxCloud_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (comboBoxCloud.SelectedIndex < 0)
                return;
            m_nCurDataItem.nCloudType = comboBoxCloud.SelectedIndex;
            if ((m_nCurDataItem.nStatus == (int)FrameFlag.FLAG_READ && m_NetItem.nMode == (int)NetMode.ClientMode) ||
                (m_nCurDataItem.nStatus == (int)FrameFlag.FLAG_WRITE && m_NetItem.nMode == (int)NetMode.ServerMode) || m_NetItem.nMode == (int)NetMode.PassMode)
            {
                // Type 0 (cloud data) lists DI/AI/AI32 and derives the destination type from the
                // chosen source area. Type 1 (gateway data) offers a single 4XXXX entry with an
                // editable start offset of 1.
                lDesType.Clear();
                switch (m_nCurDataItem.nCloudType)
                {
                    case 0:
                        this.label7.Content = "云端数据";
                        this.label9.Content = "上云个数";
                        lDesType.Add(new City() { Name = "DI", Value = 1 });
                        lDesType.Add(new City() { Name = "AI", Value = 2 });
                        lDesType.Add(new City() { Name = "AI32", Value = 3 });
                        txtSourcePos.Text = "";
                        txtSourcePos.IsEnabled = false;
                        // nDataType is a position in lDataType, so each case's thresholds follow
                        // the list order UpdateDataInfo built for the same mode and status. Modbus
                        // example: outside a pass-mode write the list is 1XXXX, 0XXXX, 3XXXX,
                        // 4XXXX, AI32, AO32, and halving gives 0, 0, 1, 1, 2, 2, that is DI, DI,
                        // AI, AI, AI32, AI32. In a pass-mode write, 0XXXX and 4XXXX map straight
                        // to DI and AI.
                        switch (m_nCurDataItem.nProtocol)
                        {
                            case (int)PlcProtocal.NET_MODBUS:
                                if (m_NetItem.nMode == (int)NetMode.PassMode && m_nCurDataItem.nStatus == (int)FrameFlag.FLAG_WRITE)
                                    m_nCurDataItem.nDesType = m_nCurDataItem.nDataType;
                                else
                                    m_nCurDataItem.nDesType = m_nCurDataItem.nDataType / 2;
                                break;
                            case (int)PlcProtocal.NET_OMRON:
                            case (int)PlcProtocal.NET_OMRONCM:
                                // CIO, at position 0, goes to DI; every other Omron area goes to
                                // AI.
                                if (m_nCurDataItem.nDataType == 0)
                                    m_nCurDataItem.nDesType = 0;
                                else
                                    m_nCurDataItem.nDesType = 1;
                                break;
                            case (int)PlcProtocal.NET_SIEMENS:
                            case (int)PlcProtocal.NET_SIEMENSXP:
                            case (int)PlcProtocal.NET_SIEMENSLX:
                            case (int)PlcProtocal.NET_UNGENIUS:
                            case (int)PlcProtocal.NET_SIEMENSCN:
                            case (int)PlcProtocal.NET_SIEMENSSW:
                                // Pass-mode writes lack I, so Q and M sit at 0 and 1 instead of 1
                                // and 2. Both thresholds send I, Q and M to DI and VW and DB to
                                // AI.
                                if (m_NetItem.nMode == (int)NetMode.PassMode && m_nCurDataItem.nStatus == (int)FrameFlag.FLAG_WRITE)
                                {
                                    if (m_nCurDataItem.nDataType <= 1)
                                        m_nCurDataItem.nDesType = 0;
                                    else
                                        m_nCurDataItem.nDesType = 1;
                                }
                                else
                                {
                                    if (m_nCurDataItem.nDataType <= 2)
                                        m_nCurDataItem.nDesType = 0;
                                    else
                                        m_nCurDataItem.nDesType = 1;
                                }
                                break;
                            case (int)PlcProtocal.NET_MITSUBISHI:
                                // Pass-mode write: Y and M go to DI, R and D to AI. Otherwise X, Y
                                // and M (0 to 2) go to DI and R, D, T, C to AI.
                                if (m_NetItem.nMode == (int)NetMode.PassMode && m_nCurDataItem.nStatus == (int)FrameFlag.FLAG_WRITE)
                                {
                                    if (m_nCurDataItem.nDataType <= 1)
                                        m_nCurDataItem.nDesType = 0;
                                    else
                                        m_nCurDataItem.nDesType = 1;
                                }
                                else
                                {
                                    if (m_nCurDataItem.nDataType <= 2)
                                        m_nCurDataItem.nDesType = 0;
                                    else
                                        m_nCurDataItem.nDesType = 1;
                                }
                                break;
                            case (int)PlcProtocal.NET_TOSHIBA:
                                // Every Toshiba type maps to AI.
                                m_nCurDataItem.nDesType = 1;
                                break;
                            case (int)PlcProtocal.NET_MITSUBISHIQ:
                            case (int)PlcProtocal.NET_MITSUBISHIQ4E:
                            case (int)PlcProtocal.NET_MITSUBISHIFX:
                            case (int)PlcProtocal.NET_MITSUBISHIFX4E:
                                // Three destination types are possible here. In a pass-mode write,
                                // Y and M go to DI and D goes to AI. Otherwise X, Y, S, L, M (0 to
                                // 4) go to DI, R, D, T, C (5 to 8) to AI, and C200, W (9 and 10)
                                // to AI32.
                                if (m_NetItem.nMode == (int)NetMode.PassMode && m_nCurDataItem.nStatus == (int)FrameFlag.FLAG_WRITE)
                                {
                                    if (m_nCurDataItem.nDataType <= 1)
                                        m_nCurDataItem.nDesType = 0;
                                    else if (m_nCurDataItem.nDataType <= 4)
                                        m_nCurDataItem.nDesType = 1;
                                    else
                                        m_nCurDataItem.nDesType = 2;
                                }
                                else
                                {
                                    if (m_nCurDataItem.nDataType <= 4)
                                        m_nCurDataItem.nDesType = 0;
                                    else if (m_nCurDataItem.nDataType <= 8)
                                        m_nCurDataItem.nDesType = 1;
                                    else
                                        m_nCurDataItem.nDesType = 2;
                                }
                                break;
                            case (int)PlcProtocal.NET_PANASONIC:
                                // Pass-mode write: Y, R and L (0 to 2) go to DI, D and LD to AI.
                                // Otherwise X, Y, R and L (0 to 3) go to DI, D and LD to AI.
                                if (m_NetItem.nMode == (int)NetMode.PassMode && m_nCurDataItem.nStatus == (int)FrameFlag.FLAG_WRITE)
                                {
                                    if (m_nCurDataItem.nDataType <= 2)
                                        m_nCurDataItem.nDesType = 0;
                                    else
                                        m_nCurDataItem.nDesType = 1;
                                }
                                else
                                {
                                    if (m_nCurDataItem.nDataType <= 3)
                                        m_nCurDataItem.nDesType = 0;
                                    else
                                        m_nCurDataItem.nDesType = 1;
                                }
                                break;
                            // REX leaves nDesType as it was.
                            case (int)PlcProtocal.NET_REX:
                                break;
                        }
                        // The unit label follows the destination type: 0 is Bit, 1 Word, 2 DWord.
                        // Any other value leaves the label unchanged.
                        switch (m_nCurDataItem.nDesType)
                        {
                            case 0:
                                this.label21.Content = "Bit";
                                break;
                            case 1:
                                this.label21.Content = "Word";
                                break;
                            case 2:
                                this.label21.Content = "DWord";
                                break;
                        }
                        break;
                    case 1:
                        // Gateway storage selects the single 4XXXX entry, counts in words, and
                        // defaults the start offset to 1 in an editable box.
                        this.label7.Content = "网关数据";
                        this.label9.Content = "本地存储个数";
                        lDesType.Add(new City() { Name = "4XXXX", Value = 1 });
                        m_nCurDataItem.nDesOff = 1;
                        txtSourcePos.Text = m_nCurDataItem.nDesOff.ToString();
                        txtSourcePos.IsEnabled = true;
                        m_nCurDataItem.nDesType = 0;
                        this.label21.Content = "Word";
                        break;
                }
                // Refreshing first makes the index apply to the rebuilt list rather than the old
                // one.
                comboxSource.Items.Refresh();
                comboxSource.SelectedIndex = m_nCurDataItem.nDesType;
            }
        }
    }
}
