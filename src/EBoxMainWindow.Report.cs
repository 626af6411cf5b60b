/*
 * Fills the report rows in m_ReportCfgData with protocol, port, status, source range, destination
 * range and a per-entry address breakdown for each configured frame item. UpdateFrameDataReport
 * makes three passes over the five item groups returned by GetDataItem. It keeps only items whose
 * nSortFlag matches the argument and gives each one a fixed row, starting at dataSum or 0. Items
 * in the branch that sets the "上云" report take their source range from the data-side fields, and
 * their destination from remote module records in m_RmoteData or from local storage. All other
 * items use the des-side fields and the main-module areas configured in m_AllCfgItem. Source
 * entries are appended to each row's reportAddr first and then labelled by position with
 * destinations, so both steps must agree on the entry count before GetAllPlcAddr finishes the row.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;

namespace EBOX
{
    public partial class EBoxMainWindow : Window
    {
        //根据数据框架上的标志位信息，更新右边界面数据
        public static void UpdateFrameDataReport(int dataSum, int nSortFlag)
        {
            // Holds the formatted end address of the range being built. Each protocol branch
            // recomputes it before appending it after the "-" separator, and the per-entry loops
            // in the des-side branch reuse it for each entry's end, so a value left from a
            // previous item is never shown unless a branch skips recomputing it.
            string sNum = "";
            // Starts as an empty five-slot array but is repointed by each protocol branch to one
            // of the shared prefix tables such as m_s30DType, m_sPPISType or m_sFatekType. It is
            // then indexed by nDataType or nDesType, so the chosen table needs an entry for every
            // type value an item can carry, or the lookup throws IndexOutOfRangeException.
            string[] sAddress = new string[5];
            // Main-module area labels that the des-side branch indexes by nDataType when it writes
            // sDesAddr. Slots 0 to 2 are filled for groups 1 to 4, and slots 0 and 1 are
            // overwritten for group 5, so the same nDataType produces a different label in group 5
            // than in the other groups.
            string[] sRAddress = new string[6];

            // Row index into m_ReportCfgData. It is reset at the start of every pass over k and
            // advanced once per accepted item, so an item lands on the same row in all three
            // passes. The header fields written before the branch split are rewritten with the
            // same values on each pass.
            int j = 0;
            int k = 0;
            int m = 0;
            // Number of reportAddr entries already labelled in earlier remote modules while one
            // item's destination is spread across several modules. Labelling in the next module
            // resumes at this entry index, so entries are never labelled twice and none is skipped
            // between modules.
            int nMDONum = 0;
            // Point-count scratch value used in two phases. Each source branch first scales it to
            // the number of addresses the whole range spans, so it can compute the end address. It
            // is then reset from dataitem.nNumber to count per-entry rows. Code added between the
            // two phases has to know which meaning is current.
            int nNumber = 0;
            // Unscaled item count kept for the destination step. In the remote-module mapping it
            // is consumed module by module: after each full module it becomes the count still to
            // be placed, and a value of 0 ends the mapping.
            int nData = 0;
            // 1-based remote module number. m_RmoteData is indexed with nLocalIndex - 1, so a
            // module number of 0 taken from nModeOff would index -1 and throw.
            int nLocalIndex = 1;
            // Set to 20 for groups 1 to 4. It is compared with nProtocol to decide whether a
            // matching item with nCopyFlags 0 gets only placeholder addresses instead of a source
            // range.
            int nStation = 0;
            // Reused with several meanings depending on the branch: a numeric prefix digit for the
            // four-digit address formats, a stride between entries, the 0-based position inside a
            // remote module, or the data type that maps to MDO bits. Each use sets it before
            // reading it, except where a type switch has no case for the item's type.
            int nIndex = 0;
            int nCount = 0;
            // Reused first as the boundary between bit-type and word-type data types within the
            // chosen prefix table, and later in several branches as the number of addresses one
            // entry spans, 16 for bit rows or 1 for word rows.
            int nNum = 0;
            // Number of addresses each per-entry row advances by. It is 1 or 2 for most formats,
            // and 2 or 4 for the byte-addressed formats, where a row of 16 bits spans two bytes.
            int nStep = 0;
            int nItem = 0;
            // Port mode of the current group: taken from m_CurCOMItem for groups 1 and 2, from
            // m_CurNetItem for groups 3 and 4, and 0 for group 5. Mode 2 with nStatus 1 selects
            // the alternate prefix tables. In the des-side branch a non-zero mode also groups bit
            // items 16 to an entry instead of one entry per bit.
            int nMode = 0;
            // The m_RmoteData record of the remote module currently being filled. Its nStartOff
            // gives the first PLC word, and nDINum, nAINum or nAI32Num the size used for the end
            // of a full-module range.
            RmoteItem dataAddOffIItem = null;
            FrameDataItem dataitem;
            // The empty collection created here is replaced by GetDataItem's result for each group
            // before it is ever read.
            ObservableCollection<FrameDataItem> m_FrameDataItem = new ObservableCollection<FrameDataItem>();
            // Three passes over all items. In the branch that builds remote destinations, pass k
            // handles only items whose nDesType equals k, and k selects the DI (0), AI (1) or 32AI
            // (2) layout. The other branch does its work only in pass 0. Each item is therefore
            // completed in at most one pass, while every pass keeps the row numbering aligned.
            for (k = 0; k < 3; k++)
            {
                // Rows restart at the same base in every pass, so an item always maps to the same
                // row. With m_nAllSortFlag 1 the base is dataSum: with dataSum 10 the first
                // accepted item writes row index 10 and shows number 11. Otherwise numbering
                // starts at row 0.
                if (m_nAllSortFlag == 1)
                    j = dataSum;
                else
                    j = 0;

                // Group order 1 to 5 fixes the row order on screen. Groups 1 and 2 use the COM
                // port settings, groups 3 and 4 the Ethernet settings, and group 5 the local data,
                // as the header texts below show.
                for (m = 1; m <= 5; m++)
                {
                    // GetDataItem(m) supplies the items of group m. The loop below reads them and
                    // adds no item to the collection or removes any from it.
                    m_FrameDataItem = GetDataItem(m);
                    for (int jt = 0; jt < m_FrameDataItem.Count; jt++)
                    {
                        dataitem = m_FrameDataItem[jt];
                        // Items with nHandFlags set are dropped here before they take a row, so
                        // they do not advance j and leave no gap in the numbering.
                        if (dataitem.nHandFlags > 0) continue;
                        // Shift binds tighter than &, so this reads bits 8 to 15 of nFrameFlags.
                        // When that byte is above 1 and nCopyFlags is 0 the item is skipped
                        // without a row. For example nFrameFlags 0x0200 gives 2 and is skipped,
                        // while 0x0100 gives 1 and is kept.
                        if ((dataitem.nFrameFlags >> 8 & 0xFF) > 1 && dataitem.nCopyFlags == 0) continue;
                        // Only items of the requested sort class get rows; items of other classes
                        // are skipped here and take no row index.
                        if (dataitem.nSortFlag != nSortFlag) continue;
                        // Rows are fetched by index, so m_ReportCfgData must already hold a row
                        // for every accepted item, plus dataSum leading rows when m_nAllSortFlag
                        // is 1. An index past its end throws.
                        ReprotConfig newreportAllConfig = m_ReportCfgData[j];
                        switch (m)
                        {
                            case 1:
                            case 2:
                                // Serial groups: the protocol name comes from m_sProtocol indexed
                                // by nProtocol, and the port settings from m_AllCOMItem indexed by
                                // nCOMType. m_CurCOMItem is a shared field, so after the call it
                                // refers to the port of the last serial item processed.
                                newreportAllConfig.sProtocol = m_sProtocol[dataitem.nProtocol];
                                m_CurCOMItem = m_AllCOMItem[dataitem.nCOMType];

                                // The port number shown is 2 - nCOMType, so nCOMType 0 shows
                                // "COM2" and 1 shows "COM1". The mode text comes from m_sMode
                                // indexed by the port's nMode.
                                newreportAllConfig.sComType = "COM" + (2 - dataitem.nCOMType).ToString() + "," + m_sMode[m_CurCOMItem.nMode];
                                // 20 is the nProtocol value that, for items with nCopyFlags 0,
                                // makes the row show placeholder addresses instead of a source
                                // range in the check below.
                                nStation = 20;
                                nMode = m_CurCOMItem.nMode;
                                break;
                            case 3:
                            case 4:
                                // Ethernet groups read the mode from m_CurNetItem, which this
                                // method does not assign, so it must already refer to the active
                                // network settings when the method is called.
                                newreportAllConfig.sProtocol = m_sNetProtocol[dataitem.nProtocol];
                                newreportAllConfig.sComType = "以太网," + m_sMode[m_CurNetItem.nMode];
                                nStation = 20;
                                nMode = m_CurNetItem.nMode;
                                break;
                            case 5:
                                // Local items get fixed "本地" texts and mode 0, and mode 0 decides
                                // which branch they take at the status check below.
                                newreportAllConfig.sProtocol = "本地";
                                newreportAllConfig.sComType = "本地";
                                nMode = 0;
                                break;
                        }
                        // Displayed row numbers are 1-based: j is read here before the increment
                        // that follows.
                        newreportAllConfig.nNumber = (j + 1);
                        newreportAllConfig.sStatus = m_sStatus[dataitem.nStatus];
                        // j advances before any continue further down, so every accepted item uses
                        // one row per pass even when its addresses are not built in that pass.
                        j++;
                        // && binds tighter than ||, so this reads: (nStatus 0 and mode 0) or
                        // (nStatus 1 and mode 1) or mode 2 with any status. Matching items take
                        // the branch that builds remote or local-storage destinations. The rest go
                        // to the branch at the end, which maps them to main-module areas.
                        if (dataitem.nStatus == 0 && nMode == 0 || (dataitem.nStatus == 1 && nMode == 1 || nMode == 2))
                        {
                            if (dataitem.nHandFlags > 0)
                            {
                                newreportAllConfig.sReport = "握手协议";
                            }
                            // Items with nCopyFlags 0 whose nProtocol equals nStation (20 in
                            // groups 1 to 4), or items with nHandFlags set, get "无" for every
                            // address and skip all range building. This check runs in every pass,
                            // before the nDesType test.
                            if ((dataitem.nCopyFlags == 0 && nStation == dataitem.nProtocol) ||
                                dataitem.nHandFlags > 0)
                            {
                                // Clears the octal-display line so this row carries none into
                                // later use of sSourceAddlist.
                                newreportAllConfig.sSourceAddlist = null;
                                newreportAllConfig.sSourceAdd = "无";
                                newreportAllConfig.sDesAddr = "无";
                                newreportAllConfig.sPLCAddr = "无";
                                // An error flag replaces the report text with "错误帧" before the row
                                // is left.
                                if (dataitem.nErrorFlag >= 1)
                                {
                                    newreportAllConfig.sReport = "错误帧";
                                }
                                // continue skips GetAllPlcAddr and the remarks at the end of the
                                // loop, so those two fields keep whatever they already held.
                                continue;
                            }
                            else if (dataitem.nDesType == k)
                            {
                                if (m == 3 || m == 4)
                                {
                                    newreportAllConfig.sIPAndStation = "IP:" + ((dataitem.nSlaveIP >> 24) & 0xFF) +
                                                                       '.' +
                                                                       ((dataitem.nSlaveIP >> 16) & 0xFF) + '.' +
                                                                       ((dataitem.nSlaveIP >> 8) & 0xFF) + '.' +
                                                                       (dataitem.nSlaveIP & 0xFF) + ";  ";
                                }
                                // When nStationFlag is 1 the station number is appended after any
                                // IP text. Serial groups build no IP text here, so for them the
                                // station number is the only text this branch adds.
                                if (dataitem.nStationFlag == 1)
                                {
                                    newreportAllConfig.sIPAndStation = newreportAllConfig.sIPAndStation + "站号：" +
                                                                       dataitem.nStation + ";  ";
                                }
                                // Rows in this branch are labelled "上云", unless the local-storage
                                // case further down relabels them.
                                newreportAllConfig.sSourceAddlist = null;
                                newreportAllConfig.sReport = "上云";
                                // nData keeps the raw item count for the destination step, while
                                // nNumber is about to be scaled for the source range.
                                nData = dataitem.nNumber;
                                nNumber = dataitem.nNumber;
                                // Source formats depend on both the group (serial, Ethernet or
                                // local) and nProtocol. The same nProtocol number selects
                                // different formats in the serial switch and the Ethernet switch.
                                switch (m)
                                {
                                    case 1:
                                    case 2:
                                        // Serial protocols. Each case runs in two phases. First it
                                        // scales nNumber to the span of the whole range and
                                        // formats the start and end. Then it resets nNumber and
                                        // appends one ReprotAddr per row.
                                        switch (dataitem.nProtocol)
                                        {
                                            case 0:
                                            case 1:
                                                // Mode 2 with nStatus 1 switches to m_s30DType,
                                                // where only data type 0 is a bit type (nNum 1).
                                                // Otherwise m_s30SType is used with types 0 and 1 as
                                                // bit types (nNum 2). Types below nNum get octal
                                                // addresses.
                                                if (nMode == 2 && dataitem.nStatus == 1)
                                                {
                                                    nNum = 1;
                                                    sAddress = m_s30DType;
                                                }
                                                else
                                                {
                                                    nNum = 2;
                                                    sAddress = m_s30SType;
                                                }
                                                // Bit types: the count is converted into the number
                                                // of bits the whole range spans.
                                                if (dataitem.nDataType < nNum)
                                                {
                                                    if (dataitem.nDesType > 0 && dataitem.nCloudType == 0)
                                                    {
                                                        // With nDesType above 0 and nCloudType 0, each item
                                                        // spans nDesType words of 16 bits: 3 items with
                                                        // nDesType 2 span 96 bits.
                                                        nNumber = nNumber * dataitem.nDesType * 16;
                                                    }
                                                    else if (dataitem.nCloudType == 1)
                                                    {
                                                        // With nCloudType 1 each item spans one 16-bit word,
                                                        // whatever its nDesType.
                                                        nNumber = nNumber * 16;
                                                    }
                                                    // The decimal digits of nDataOff are read as octal,
                                                    // the span is added and the result is printed in
                                                    // octal. For example, nDataOff 20 (octal, value 16)
                                                    // with one item of nDesType 1 (16 bits) gives 16 +
                                                    // 15 = 31, printed "37". A digit 8 or 9 in nDataOff
                                                    // makes Convert.ToInt32 throw FormatException, which
                                                    // is not caught here.
                                                    sNum = Convert.ToString(
                                                        Convert.ToInt32(dataitem.nDataOff.ToString(), 8) +
                                                        nNumber - 1, 8);
                                                }
                                                else
                                                {
                                                    // The data type equal to nNum is scaled like a bit
                                                    // type but is printed in decimal further down.
                                                    if (dataitem.nDataType == nNum)
                                                    {
                                                        if (dataitem.nDesType > 0 && dataitem.nCloudType == 0)
                                                        {
                                                            nNumber = nNumber * dataitem.nDesType * 16;
                                                        }
                                                        else if (dataitem.nCloudType == 1)
                                                        {
                                                            nNumber = nNumber * 16;
                                                        }
                                                    }
                                                    else
                                                    {
                                                        // Word types with nDesType 0 and nCloudType 0 count
                                                        // bits, so they are divided by 16 with truncation:
                                                        // 40 bits give 2 words. With nDesType 2 each item
                                                        // spans two words, so the count doubles.
                                                        if (dataitem.nDesType == 0 && dataitem.nCloudType == 0)
                                                        {
                                                            nNumber = nNumber / 16;
                                                        }
                                                        else if (dataitem.nDesType == 2)
                                                        {
                                                            nNumber = nNumber * 2;
                                                        }
                                                    }
                                                    // Data type 6 addresses start 200 above nDataOff,
                                                    // and two items share one address, hence nNumber / 2
                                                    // in the end address.
                                                    if (dataitem.nDataType == 6)
                                                    {
                                                        // nDataOff 10 with nNumber 4 ends at 10 + 200 + 2 -
                                                        // 1 = 211.
                                                        sNum = (dataitem.nDataOff + 200 + nNumber / 2 - 1).ToString();
                                                    }
                                                    else
                                                    {
                                                        sNum = (dataitem.nDataOff + nNumber - 1).ToString();
                                                    }
                                                }
                                                // The start address follows the same offset rule as
                                                // the end, so type 6 starts at nDataOff + 200 and
                                                // the other types start at nDataOff itself.
                                                if (dataitem.nDataType == 6)
                                                {
                                                    newreportAllConfig.sSourceAdd = sAddress[dataitem.nDataType] +
                                                                                    (dataitem.nDataOff + 200);
                                                }
                                                else
                                                {
                                                    newreportAllConfig.sSourceAdd = sAddress[dataitem.nDataType] +
                                                                                    dataitem.nDataOff;
                                                }
                                                // The full range reads start, "-", prefix again,
                                                // then end, so both ends carry the area prefix.
                                                newreportAllConfig.sSourceAdd = newreportAllConfig.sSourceAdd + "-" +
                                                                                sAddress[dataitem.nDataType] + sNum;
                                                // From here on nNumber counts rows: it is restored
                                                // to the raw item count before the per-row loop.
                                                nNumber = dataitem.nNumber;
                                                if (dataitem.nDesType == 0 && dataitem.nCloudType == 0)
                                                {
                                                    // Bit items with nDesType 0 and nCloudType 0 are
                                                    // grouped 16 to a row, rounding up: 20 bits give 2
                                                    // rows and 16 give 1. Every other item gets one row
                                                    // of its own.
                                                    nNumber = (nNumber + 15) / 16;
                                                }
                                                nCount = 0;
                                                // Each row advances one unit, or two when nDesType
                                                // is 2 and every item spans two words.
                                                nStep = 1;
                                                if (dataitem.nDesType == 2)
                                                {
                                                    nStep = 2;
                                                }
                                                // One ReprotAddr per row is appended to reportAddr.
                                                // The destination step below labels these same
                                                // entries by position, so the count produced here
                                                // limits how many destination labels can be
                                                // attached.
                                                for (; nCount < nNumber; nCount++)
                                                {
                                                    ReprotAddr raddr = new ReprotAddr();
                                                    raddr.sSourceAdd = sAddress[dataitem.nDataType];
                                                    // Bit-type rows span 16 bits (32 with nStep 2) in
                                                    // octal. With nDataOff 20 (octal 16), row 1 starts
                                                    // at 16 + 16 = 32, printed "40", and ends at 16 + 31
                                                    // = 47, printed "57".
                                                    if (dataitem.nDataType < nNum)
                                                    {
                                                        raddr.sSourceAdd = raddr.sSourceAdd +
                                                                           Convert.ToString(
                                                                               Convert.ToInt32(
                                                                                   dataitem.nDataOff.ToString(), 8) +
                                                                               nCount * 16 * nStep, 8);
                                                        raddr.sSourceAdd = raddr.sSourceAdd + '-' +
                                                                           sAddress[dataitem.nDataType] +
                                                                           Convert.ToString(
                                                                               Convert.ToInt32(
                                                                                   dataitem.nDataOff.ToString(), 8) +
                                                                               (nCount + 1) * 16 * nStep - 1, 8);
                                                    }
                                                    else if (dataitem.nDataType == nNum)
                                                    {
                                                        // The decimal bit-type row spans the same 16 * nStep
                                                        // bits without octal conversion: with nDataOff 100
                                                        // and nStep 1, row 1 covers 116 to 131.
                                                        raddr.sSourceAdd = raddr.sSourceAdd +
                                                                           (dataitem.nDataOff + nCount * 16 * nStep);
                                                        raddr.sSourceAdd = raddr.sSourceAdd + '-' +
                                                                           sAddress[dataitem.nDataType] +
                                                                           (dataitem.nDataOff + (nCount + 1) * 16 *
                                                                            nStep - 1);
                                                    }
                                                    else if (dataitem.nDataType == 6)
                                                    {
                                                        // Type 6 rows map two items to one address, starting
                                                        // at nDataOff + 200. When nDesType is not 2, a
                                                        // suffix marks which half of that address a row
                                                        // uses.
                                                        if (dataitem.nDesType == 2)
                                                        {
                                                            raddr.sSourceAdd = raddr.sSourceAdd +
                                                                               (dataitem.nDataOff + 200 +
                                                                                nCount * nStep / 2);
                                                        }
                                                        else if (nCount * nStep % 2 == 0)
                                                        {
                                                            // With nStep 1, rows 0 and 1 both show nDataOff +
                                                            // 200, tagged "(H16)" and "(L16)", and row 2 moves
                                                            // on to nDataOff + 201. With nDesType 2 (nStep 2)
                                                            // the index works out to nCount, so each row gets
                                                            // its own address and no suffix.
                                                            raddr.sSourceAdd = raddr.sSourceAdd +
                                                                               (dataitem.nDataOff + 200 +
                                                                                nCount * nStep / 2) + "(H16)";
                                                        }
                                                        else
                                                        {
                                                            raddr.sSourceAdd = raddr.sSourceAdd +
                                                                               (dataitem.nDataOff + 200 +
                                                                                nCount * nStep / 2) + "(L16)";
                                                        }
                                                    }
                                                    else
                                                    {
                                                        // Other word types show one address per row. When
                                                        // nDesType is 2 they show a two-address span
                                                        // instead: nDataOff 100, row 3 and nStep 2 give 106
                                                        // to 107, with the prefix repeated before the end.
                                                        raddr.sSourceAdd = raddr.sSourceAdd +
                                                                           (dataitem.nDataOff + nCount * nStep);
                                                        if (dataitem.nDesType == 2)
                                                        {
                                                            raddr.sSourceAdd = raddr.sSourceAdd + '-' +
                                                                               sAddress[dataitem.nDataType] +
                                                                               (dataitem.nDataOff +
                                                                                (nCount + 1) * nStep - 1);
                                                        }
                                                    }
                                                    // The entry is appended even when a type matched
                                                    // none of the address rules, so the row count stays
                                                    // as computed above.
                                                    newreportAllConfig.reportAddr.Add(raddr);
                                                }
                                                break;
                                            // Protocol 6 follows the same two-phase scheme as
                                            // protocols 0 and 1. It prints bit-type addresses in
                                            // hexadecimal instead of octal, and it also scales the
                                            // three data types from nNum upward as bits.
                                            case 6:
                                                if (nMode == 2 && dataitem.nStatus == 1)
                                                {
                                                    nNum = 1;
                                                    sAddress = m_s30DType;
                                                }
                                                else
                                                {
                                                    nNum = 2;
                                                    // Outside mode 2 with nStatus 1, the prefixes come
                                                    // from m_sMCSType.
                                                    sAddress = m_sMCSType;
                                                }
                                                if (dataitem.nDataType < nNum)
                                                {
                                                    if (dataitem.nDesType > 0 && dataitem.nCloudType == 0)
                                                    {
                                                        nNumber = nNumber * dataitem.nDesType * 16;
                                                    }
                                                    else if (dataitem.nCloudType == 1)
                                                    {
                                                        nNumber = nNumber * 16;
                                                    }
                                                    // Hexadecimal end: nDataOff 0x20 with one item of
                                                    // nDesType 1 (16 bits) ends at 0x2F, printed "2F".
                                                    sNum = (dataitem.nDataOff + nNumber - 1).ToString("X");
                                                }
                                                else
                                                {
                                                    // The three data types nNum, nNum + 1 and nNum + 2
                                                    // are scaled like bit types but printed in decimal.
                                                    if (dataitem.nDataType == nNum ||
                                                        dataitem.nDataType == nNum + 1 ||
                                                        dataitem.nDataType == nNum + 2)
                                                    {
                                                        if (dataitem.nDesType > 0 && dataitem.nCloudType == 0)
                                                        {
                                                            nNumber = nNumber * dataitem.nDesType * 16;
                                                        }
                                                        else if (dataitem.nCloudType == 1)
                                                        {
                                                            nNumber = nNumber * 16;
                                                        }
                                                    }
                                                    else
                                                    {
                                                        if (dataitem.nDesType == 0 && dataitem.nCloudType == 0)
                                                        {
                                                            nNumber = nNumber / 16;
                                                        }
                                                        else if (dataitem.nDesType == 2)
                                                        {
                                                            nNumber = nNumber * 2;
                                                        }
                                                    }
                                                    // Type 9 here plays the role type 6 has in protocols
                                                    // 0 and 1: it starts 200 above nDataOff and packs
                                                    // two items per address.
                                                    if (dataitem.nDataType == 9)
                                                    {
                                                        sNum = (dataitem.nDataOff + 200 + nNumber / 2 - 1).ToString();
                                                    }
                                                    else
                                                    {
                                                        sNum = (dataitem.nDataOff + nNumber - 1).ToString();
                                                    }
                                                }
                                                newreportAllConfig.sSourceAdd = sAddress[dataitem.nDataType];
                                                // Start address: types 0 and 1 are printed in hex,
                                                // type 9 with its 200 offset, and every other type
                                                // as a plain decimal offset.
                                                if (dataitem.nDataType < 2)
                                                {
                                                    newreportAllConfig.sSourceAdd = newreportAllConfig.sSourceAdd +
                                                                                    dataitem.nDataOff.ToString("X");
                                                }
                                                else if (dataitem.nDataType == 9)
                                                {
                                                    newreportAllConfig.sSourceAdd = newreportAllConfig.sSourceAdd +
                                                                                    (dataitem.nDataOff + 200);
                                                }
                                                else
                                                {
                                                    newreportAllConfig.sSourceAdd = newreportAllConfig.sSourceAdd +
                                                                                    dataitem.nDataOff;
                                                }
                                                newreportAllConfig.sSourceAdd = newreportAllConfig.sSourceAdd + "-" +
                                                                                sAddress[dataitem.nDataType] + sNum;
                                                // For types 0 and 1 an extra line reinterprets the
                                                // hex range as octal; it ends up in the remarks
                                                // through sSourceAddlist. The line is only added
                                                // when isNumberic accepts the hex text of nDataOff
                                                // with the argument 5.
                                                if (dataitem.nDataType == 0 || dataitem.nDataType == 1)
                                                {
                                                    if (isNumberic(dataitem.nDataOff.ToString("X"), 5))
                                                    {
                                                        newreportAllConfig.sSourceAddlist =
                                                            "FX系列第三方地址八进制显示:";

                                                        // The hex text of nDataOff is read as octal and the
                                                        // scaled span added. For example, nDataOff 0x20
                                                        // prints "20", which read as octal is 16; with 16
                                                        // bits it ends at 31, printed "37". The nNumber used
                                                        // here is still the scaled span, because the reset
                                                        // follows below.
                                                        newreportAllConfig.sSourceAddlist =
                                                            newreportAllConfig.sSourceAddlist +
                                                            sAddress[dataitem.nDataType] +
                                                            dataitem.nDataOff.ToString("X") + "-" +
                                                            sAddress[dataitem.nDataType] +
                                                            Convert.ToString(
                                                                Convert.ToInt32(dataitem.nDataOff.ToString("X"), 8) +
                                                                nNumber - 1, 8);
                                                    }
                                                }
                                                nNumber = dataitem.nNumber;
                                                // Rows group 16 bits, rounded up, only for nDesType
                                                // 0 with nCloudType 0, as in protocols 0 and 1.
                                                if (dataitem.nDesType == 0 && dataitem.nCloudType == 0)
                                                {
                                                    nNumber = (nNumber + 15) / 16;
                                                }
                                                nCount = 0;
                                                // nStep is assigned on both paths here, so the row
                                                // stride depends only on this item's nDesType.
                                                if (dataitem.nDesType == 2)
                                                {
                                                    nStep = 2;
                                                }
                                                else
                                                {
                                                    nStep = 1;
                                                }
                                                for (; nCount < nNumber; nCount++)
                                                {
                                                    ReprotAddr raddr = new ReprotAddr();
                                                    raddr.sSourceAdd = sAddress[dataitem.nDataType];
                                                    // Bit-type rows in hex: nDataOff 0x20, row 1 with
                                                    // nStep 1 covers 0x30 to 0x3F.
                                                    if (dataitem.nDataType < nNum)
                                                    {
                                                        raddr.sSourceAdd = raddr.sSourceAdd +
                                                                           (dataitem.nDataOff + nCount * 16 * nStep)
                                                                           .ToString("X");
                                                        raddr.sSourceAdd = raddr.sSourceAdd + '-' +
                                                                           sAddress[dataitem.nDataType] +
                                                                           (dataitem.nDataOff + (nCount + 1) * 16 *
                                                                            nStep - 1).ToString("X");
                                                    }
                                                    else if (dataitem.nDataType == nNum ||
                                                             dataitem.nDataType == nNum + 1 ||
                                                             dataitem.nDataType == nNum + 2)
                                                    {
                                                        // The three bit-scaled decimal types get 16 * nStep
                                                        // addresses per row: nDataOff 0, row 2, nStep 1
                                                        // covers 32 to 47.
                                                        raddr.sSourceAdd = raddr.sSourceAdd +
                                                                           (dataitem.nDataOff + nCount * 16 * nStep);
                                                        raddr.sSourceAdd = raddr.sSourceAdd + '-' +
                                                                           sAddress[dataitem.nDataType] +
                                                                           (dataitem.nDataOff + (nCount + 1) * 16 *
                                                                            nStep - 1);
                                                    }
                                                    else if (dataitem.nDataType == 9)
                                                    {
                                                        // Type 9 rows use the same high/low pairing as type
                                                        // 6 in protocols 0 and 1, with nDataOff + 200 as the
                                                        // base.
                                                        if (dataitem.nDesType == 2)
                                                        {
                                                            raddr.sSourceAdd = raddr.sSourceAdd +
                                                                               (dataitem.nDataOff + 200 +
                                                                                nCount * nStep / 2);
                                                        }
                                                        else if (nCount * nStep % 2 == 0)
                                                        {
                                                            raddr.sSourceAdd = raddr.sSourceAdd +
                                                                               (dataitem.nDataOff + 200 +
                                                                                nCount * nStep / 2) + "(H16)";
                                                        }
                                                        else
                                                        {
                                                            raddr.sSourceAdd = raddr.sSourceAdd +
                                                                               (dataitem.nDataOff + 200 +
                                                                                nCount * nStep / 2) + "(L16)";
                                                        }
                                                    }
                                                    else
                                                    {
                                                        // Remaining word types: one address per row, or a
                                                        // two-address span with nDesType 2.
                                                        raddr.sSourceAdd = raddr.sSourceAdd +
                                                                           (dataitem.nDataOff + nCount * nStep);
                                                        if (dataitem.nDesType == 2)
                                                        {
                                                            raddr.sSourceAdd = raddr.sSourceAdd + '-' +
                                                                               sAddress[dataitem.nDataType] +
                                                                               (dataitem.nDataOff + (nCount + 1) *
                                                                                nStep - 1);
                                                        }
                                                    }
                                                    newreportAllConfig.reportAddr.Add(raddr);
                                                }
                                                break;
                                            // Protocols 2, 10 and 11 use byte addresses with a bit
                                            // number after a dot. nDataOff is the byte and
                                            // nDataOff2 a bit offset that may exceed 7; it is
                                            // folded into the byte with / 8 and % 8.
                                            case 2:
                                            case 10:
                                            case 11:
                                                // Mode 2 with nStatus 1 uses m_sPPIDType with nNum
                                                // 1, otherwise m_sPPISType with nNum 2. Here types
                                                // up to and including nNum are bit types, unlike the
                                                // strict < used by protocols 0 and 1.
                                                if (nMode == 2 && dataitem.nStatus == 1)
                                                {
                                                    nNum = 1;
                                                    sAddress = m_sPPIDType;
                                                }
                                                else
                                                {
                                                    nNum = 2;
                                                    sAddress = m_sPPISType;
                                                }
                                                if (dataitem.nDataType <= nNum)
                                                {
                                                    if (dataitem.nDesType > 0 && dataitem.nCloudType == 0)
                                                    {
                                                        nNumber = nNumber * dataitem.nDesType * 16;
                                                    }
                                                    else if (dataitem.nCloudType == 1)
                                                    {
                                                        nNumber = nNumber * 16;
                                                    }
                                                    // The end bit is nDataOff2 + nNumber - 1, counted
                                                    // from the start byte. nDataOff 10, nDataOff2 3 and
                                                    // 16 bits give 18, so the end is byte 10 + 2 = 12,
                                                    // bit 2, while the start is 10.3.
                                                    sNum = (dataitem.nDataOff +
                                                            (dataitem.nDataOff2 + nNumber - 1) / 8) + "." +
                                                           ((dataitem.nDataOff2 + nNumber - 1) % 8);

                                                    newreportAllConfig.sSourceAdd = sAddress[dataitem.nDataType] +
                                                                                    (dataitem.nDataOff +
                                                                                     dataitem.nDataOff2 / 8) +
                                                                                    "." +
                                                                                    (dataitem.nDataOff2 % 8) + "-" +
                                                                                    sAddress[dataitem.nDataType] +
                                                                                    sNum;
                                                }
                                                else
                                                {
                                                    // Word types: bit counts with nDesType 0 and
                                                    // nCloudType 0 become 16-bit words by truncating
                                                    // division, and nDesType 2 doubles the count.
                                                    if (dataitem.nDesType == 0 && dataitem.nCloudType == 0)
                                                    {
                                                        nNumber = nNumber / 16;
                                                    }
                                                    else if (dataitem.nDesType == 2)
                                                    {
                                                        nNumber = nNumber * 2;
                                                    }
                                                    // Each word spans two bytes: nDataOff 100 with 5
                                                    // words ends at byte 109.
                                                    sNum = (dataitem.nDataOff + nNumber * 2 - 1).ToString();

                                                    newreportAllConfig.sSourceAdd = sAddress[dataitem.nDataType];
                                                    // Data type nNum + 2 carries a block number, written
                                                    // as nDataDBNo followed by a dot before both the
                                                    // start offset and the end offset.
                                                    if (dataitem.nDataType == nNum + 2)
                                                    {
                                                        newreportAllConfig.sSourceAdd =
                                                            newreportAllConfig.sSourceAdd + dataitem.nDataDBNo + ".";
                                                    }
                                                    newreportAllConfig.sSourceAdd =
                                                        newreportAllConfig.sSourceAdd + dataitem.nDataOff + '-' +
                                                        sAddress[dataitem.nDataType];
                                                    if (dataitem.nDataType == nNum + 2)
                                                    {
                                                        newreportAllConfig.sSourceAdd =
                                                            newreportAllConfig.sSourceAdd + dataitem.nDataDBNo + ".";
                                                    }
                                                    newreportAllConfig.sSourceAdd =
                                                        newreportAllConfig.sSourceAdd + sNum;
                                                }
                                                nNumber = dataitem.nNumber;
                                                if (dataitem.nDesType == 0 && dataitem.nCloudType == 0)
                                                {
                                                    nNumber = (nNumber + 15) / 16;
                                                }
                                                nCount = 0;
                                                // Rows advance 2 bytes (16 bits), or 4 bytes when
                                                // nDesType 2 makes each item two words.
                                                nStep = 2;
                                                if (dataitem.nDesType == 2)
                                                {
                                                    nStep = 4;
                                                }
                                                for (; nCount < nNumber; nCount++)
                                                {
                                                    ReprotAddr raddr = new ReprotAddr();
                                                    raddr.sSourceAdd = sAddress[dataitem.nDataType];
                                                    if (dataitem.nDataType <= nNum)
                                                    {
                                                        // A bit row's start keeps the bit offset: nDataOff
                                                        // 10, nDataOff2 3, row 1 with nStep 2 starts at byte
                                                        // 12, bit 3.
                                                        raddr.sSourceAdd = raddr.sSourceAdd +
                                                                           (dataitem.nDataOff + nCount * nStep +
                                                                            dataitem.nDataOff2 / 8) + "." +
                                                                           (dataitem.nDataOff2 % 8);
                                                        // The row ends at its last byte with bit (nDataOff2
                                                        // + 7) % 8, the bit just before the start bit: start
                                                        // bit 3 ends at bit 2, and start bit 0 ends at bit
                                                        // 7.
                                                        raddr.sSourceAdd = raddr.sSourceAdd + '-' +
                                                                           sAddress[dataitem.nDataType] +
                                                                           (dataitem.nDataOff + (nCount + 1) * nStep - 1) +
                                                                           "." + ((dataitem.nDataOff2 + 7) % 8);
                                                    }
                                                    else
                                                    {
                                                        // Word rows show a byte span of nStep bytes, with
                                                        // the block prefix on both ends for type nNum + 2:
                                                        // nDataOff 100, row 2, nStep 2 gives 104 to 105.
                                                        if (dataitem.nDataType == nNum + 2)
                                                        {
                                                            raddr.sSourceAdd = raddr.sSourceAdd +
                                                                               dataitem.nDataDBNo + ".";
                                                        }
                                                        raddr.sSourceAdd = raddr.sSourceAdd +
                                                                           (dataitem.nDataOff + nCount * nStep) + '-' +
                                                                           sAddress[dataitem.nDataType];
                                                        if (dataitem.nDataType == nNum + 2)
                                                        {
                                                            raddr.sSourceAdd = raddr.sSourceAdd +
                                                                               dataitem.nDataDBNo + ".";
                                                        }
                                                        raddr.sSourceAdd = raddr.sSourceAdd +
                                                                           (dataitem.nDataOff + (nCount + 1) * nStep - 1);
                                                    }

                                                    newreportAllConfig.reportAddr.Add(raddr);
                                                }
                                                break;
                                            // Protocol 3 addresses are a single prefix digit
                                            // followed by a four-digit offset. The digit is chosen
                                            // from the data type, and in mode 2 with nStatus 1
                                            // from a reduced set of two types.
                                            case 3:
                                                if (nMode == 2 && dataitem.nStatus == 1)
                                                {
                                                    // In mode 2 with nStatus 1, type 0 is a bit type
                                                    // with prefix 0 and type 1 a word type with prefix
                                                    // 4. Any other type matches no case, so nIndex and
                                                    // nNumber keep their earlier values.
                                                    switch (dataitem.nDataType)
                                                    {
                                                        case 0:
                                                            nIndex = 0;
                                                            if (dataitem.nDesType > 0 && dataitem.nCloudType == 0)
                                                            {
                                                                nNumber = nNumber * dataitem.nDesType * 16;
                                                            }
                                                            else if (dataitem.nCloudType == 1)
                                                            {
                                                                nNumber = nNumber * 16;
                                                            }
                                                            break;
                                                        case 1:
                                                            nIndex = 4;
                                                            if (dataitem.nDesType == 0 && dataitem.nCloudType == 0)
                                                            {
                                                                nNumber = nNumber / 16;
                                                            }
                                                            else if (dataitem.nDesType == 2)
                                                            {
                                                                nNumber = nNumber * 2;
                                                            }
                                                            break;
                                                    }
                                                }
                                                else
                                                {
                                                    // Otherwise the prefix digit is 1 - type for types 0
                                                    // and 1 (giving 1 and 0), 1 + type for types 2 and 3
                                                    // (3 and 4), and type - 1 for types 4 and 5 (3 and
                                                    // 4). Types 0 and 1 are scaled as bits, the others
                                                    // as words.
                                                    switch (dataitem.nDataType)
                                                    {
                                                        case 0:
                                                        case 1:
                                                            nIndex = 1 - dataitem.nDataType;
                                                            if (dataitem.nDesType > 0 && dataitem.nCloudType == 0)
                                                            {
                                                                nNumber = nNumber * dataitem.nDesType * 16;
                                                            }
                                                            else if (dataitem.nCloudType == 1)
                                                            {
                                                                nNumber = nNumber * 16;
                                                            }
                                                            break;
                                                        case 2:
                                                        case 3:
                                                            nIndex = 1 + dataitem.nDataType;
                                                            if (dataitem.nDesType == 0 && dataitem.nCloudType == 0)
                                                            {
                                                                nNumber = nNumber / 16;
                                                            }
                                                            else if (dataitem.nDesType == 2)
                                                            {
                                                                nNumber = nNumber * 2;
                                                            }
                                                            break;
                                                        case 4:
                                                        case 5:
                                                            nIndex = dataitem.nDataType - 1;
                                                            if (dataitem.nDesType == 0 && dataitem.nCloudType == 0)
                                                            {
                                                                nNumber = nNumber / 16;
                                                            }
                                                            else if (dataitem.nDesType == 2)
                                                            {
                                                                nNumber = nNumber * 2;
                                                            }
                                                            break;
                                                    }
                                                }
                                                // nIndex is an int but the next operand is a string,
                                                // so + concatenates the digit instead of adding. For
                                                // example, nIndex 4 with nDataOff 12 and 3 words of
                                                // nDesType 1 gives "40012-40014".
                                                newreportAllConfig.sSourceAdd = nIndex + dataitem.nDataOff.ToString("D4") + "-" + nIndex + (dataitem.nDataOff + nNumber - 1).ToString("D4");
                                                nNumber = dataitem.nNumber;
                                                if (dataitem.nDesType == 0 && dataitem.nCloudType == 0)
                                                {
                                                    nNumber = (nNumber + 15) / 16;
                                                }
                                                nCount = 0;
                                                // The prefix digit is recomputed together with the
                                                // per-row stride: 16 addresses per row for bit
                                                // types, 1 for word types.
                                                if (nMode == 2 && dataitem.nStatus == 1)
                                                {
                                                    switch (dataitem.nDataType)
                                                    {
                                                        case 0:
                                                            nIndex = 0;
                                                            nNum = 16;
                                                            break;
                                                        case 1:
                                                            nIndex = 4;
                                                            nNum = 1;
                                                            break;
                                                    }
                                                }
                                                else
                                                {
                                                    switch (dataitem.nDataType)
                                                    {
                                                        case 0:
                                                        case 1:
                                                            nIndex = 1 - dataitem.nDataType;
                                                            nNum = 16;
                                                            break;
                                                        case 2:
                                                        case 3:
                                                            nIndex = 1 + dataitem.nDataType;
                                                            nNum = 1;
                                                            break;
                                                        case 4:
                                                        case 5:
                                                            nIndex = dataitem.nDataType - 1;
                                                            nNum = 1;
                                                            break;
                                                    }
                                                }
                                                for (; nCount < nNumber; nCount++)
                                                {
                                                    ReprotAddr raddr = new ReprotAddr();
                                                    if (dataitem.nDesType == 2)
                                                    {
                                                        // With nDesType 2 every row spans twice the stride:
                                                        // a word type at nDataOff 12, row 1, covers 0014 to
                                                        // 0015 after the prefix digit.
                                                        raddr.sSourceAdd = nIndex + (dataitem.nDataOff + nCount * nNum * 2).ToString("D4") + '-' + nIndex +
                                                                           (dataitem.nDataOff + (nCount + 1) * nNum * 2 - 1).ToString("D4");
                                                    }
                                                    else
                                                    {
                                                        // Otherwise a row is one address, widened to a
                                                        // 16-address span for bit types: prefix 1, nDataOff
                                                        // 0, row 2 gives "10032-10047".
                                                        raddr.sSourceAdd = nIndex + (dataitem.nDataOff + nCount * nNum).ToString("D4");
                                                        if (nNum == 16)
                                                        {
                                                            raddr.sSourceAdd = raddr.sSourceAdd + "-" + nIndex + (dataitem.nDataOff + (nCount + 1) * nNum - 1).ToString("D4");
                                                        }
                                                    }
                                                    newreportAllConfig.reportAddr.Add(raddr);
                                                }
                                                break;
                                            // Protocol 8 has no bit types: the count is always
                                            // scaled as words, and addresses are four hex digits
                                            // followed by H.
                                            case 8:
                                                if (dataitem.nDesType == 0 && dataitem.nCloudType == 0)
                                                {
                                                    nNumber = nNumber / 16;
                                                }
                                                else if (dataitem.nDesType == 2)
                                                {
                                                    nNumber = nNumber * 2;
                                                }
                                                // nDataOff 0x10 with 4 words of nDesType 1 gives
                                                // 0010H to 0013H after the register label.
                                                newreportAllConfig.sSourceAdd = "寄存器" + dataitem.nDataOff.ToString("X4") + 'H' +
                                                               "-" + (dataitem.nDataOff + nNumber - 1).ToString("X4") + 'H';
                                                nNumber = dataitem.nNumber;
                                                if (dataitem.nDesType == 0 && dataitem.nCloudType == 0)
                                                {
                                                    nNumber = (nNumber + 15) / 16;
                                                }
                                                nCount = 0;
                                                // A stride of 1 makes each row one register, or two
                                                // consecutive registers when nDesType is 2.
                                                nNum = 1;
                                                for (; nCount < nNumber; nCount++)
                                                {
                                                    ReprotAddr raddr = new ReprotAddr();
                                                    if (dataitem.nDesType == 2)
                                                    {
                                                        raddr.sSourceAdd = "寄存器" + (dataitem.nDataOff + nCount * nNum * 2).ToString("X4") + 'H' +
                                                                           "-" + (dataitem.nDataOff + (nCount + 1) * nNum * 2 - 1).ToString("X4") + 'H';
                                                    }
                                                    else
                                                    {
                                                        raddr.sSourceAdd = "寄存器" + (dataitem.nDataOff + nCount * nNum).ToString("X4") + 'H';
                                                    }
                                                    newreportAllConfig.reportAddr.Add(raddr);
                                                }
                                                break;
                                            // Protocol 4 formats word.bit addresses using
                                            // m_sFinsSType indexed by nDataType. The count is not
                                            // scaled before the range, so bit items are counted in
                                            // bits and word items in words.
                                            case 4:
                                                if (dataitem.nDesType == 0 && dataitem.nCloudType == 0)
                                                {
                                                    // Bit items start at bit 0 of nDataOff and end
                                                    // (nNumber - 1) bits later, in 16-bit words: 20 bits
                                                    // from word 100 end at 101.3.
                                                    newreportAllConfig.sSourceAdd = m_sFinsSType[dataitem.nDataType] +
                                                                                    dataitem.nDataOff +
                                                                                    ".0" + '-' +
                                                                                    m_sFinsSType[dataitem.nDataType] +
                                                                                    (dataitem.nDataOff+
                                                                                    (nNumber - 1) / 16) + "." +
                                                                                    ((nNumber - 1) % 16);
                                                }
                                                else if (dataitem.nDesType == 2)
                                                {
                                                    // With nDesType 2 each item spans two words: 4 items
                                                    // from word 100 end at word 107.
                                                    newreportAllConfig.sSourceAdd = m_sFinsSType[dataitem.nDataType] +
                                                                                    dataitem.nDataOff +
                                                                                    '-' +
                                                                                    m_sFinsSType[dataitem.nDataType] +
                                                                                    (dataitem.nDataOff +
                                                                                    (nNumber * 2 - 1));
                                                }
                                                else
                                                {
                                                    // Remaining items are one word each: 5 items from
                                                    // word 100 end at 104.
                                                    newreportAllConfig.sSourceAdd = m_sFinsSType[dataitem.nDataType] +
                                                                                    dataitem.nDataOff +
                                                                                    '-' +
                                                                                    m_sFinsSType[dataitem.nDataType] +
                                                                                    (dataitem.nDataOff + nNumber - 1);
                                                }
                                                nNumber = dataitem.nNumber;
                                                if (dataitem.nDesType == 0 && dataitem.nCloudType == 0)
                                                {
                                                    nNumber = (nNumber + 15) / 16;
                                                }
                                                nCount = 0;
                                                for (; nCount < nNumber; nCount++)
                                                {
                                                    ReprotAddr raddr = new ReprotAddr();
                                                    if (dataitem.nDesType == 0 && dataitem.nCloudType == 0)
                                                    {
                                                        // Each bit row is one word, running from bit
                                                        // nDataOff2 to the bit before it, wrapped with &
                                                        // 0xF: nDataOff2 0 ends at 15, and nDataOff2 5 ends
                                                        // at 4.
                                                        raddr.sSourceAdd = m_sFinsSType[dataitem.nDataType] +
                                                                                        (dataitem.nDataOff + nCount) +
                                                                                        "." +
                                                                                        (dataitem.nDataOff2) + '-' +
                                                                                        m_sFinsSType[dataitem.nDataType] +
                                                                                        (dataitem.nDataOff + nCount) +
                                                                                        "." +
                                                                                        ((dataitem.nDataOff2+ 15)&0xF);
                                                    }
                                                    else if (dataitem.nDesType == 2)
                                                    {
                                                        // nDesType 2 rows are two-word spans: row 1 from
                                                        // word 100 covers words 102 to 103.
                                                        raddr.sSourceAdd = m_sFinsSType[dataitem.nDataType] +
                                                                                        (dataitem.nDataOff + nCount * 2) +
                                                                                        '-' +
                                                                                        m_sFinsSType[dataitem.nDataType] +
                                                                                        (dataitem.nDataOff + (nCount + 1) * 2 - 1);
                                                    }
                                                    else
                                                    {
                                                        raddr.sSourceAdd = m_sFinsSType[dataitem.nDataType] + (dataitem.nDataOff + nCount);
                                                    }
                                                    newreportAllConfig.reportAddr.Add(raddr);
                                                }
                                                break;
                                            // Protocol 9 selects m_sCWFDType in mode 2 with
                                            // nStatus 1 and m_sCWFSType otherwise. The rounding
                                            // below puts 32 bits, or two items, at each address.
                                            case 9:
                                                if (nMode == 2 && dataitem.nStatus == 1)
                                                {
                                                    sAddress = m_sCWFDType;
                                                }
                                                else
                                                {
                                                    sAddress = m_sCWFSType;
                                                }
                                                // Bits are packed 32 to an address, rounding up (40
                                                // bits give 2). Other items pack two to an address
                                                // unless nDesType is 2 (5 items give 3). nDesType 2
                                                // keeps one item per address.
                                                if (dataitem.nDesType == 0 && dataitem.nCloudType == 0)
                                                {
                                                    nNumber = (nNumber + 31) / 32;
                                                }
                                                else if (dataitem.nDesType != 2)
                                                {
                                                    nNumber = (nNumber + 1) / 2;
                                                }
                                                newreportAllConfig.sSourceAdd = sAddress[dataitem.nDataType] +
                                                                                dataitem.nDataOff +
                                                                                '-' +
                                                                                sAddress[dataitem.nDataType] + (dataitem.nDataOff + nNumber - 1);
                                                // nNumber is not reset to the item count here, so
                                                // the row loop makes one row per packed address
                                                // rather than one per item.
                                                nCount = 0;
                                                nNum = 1;
                                                for (; nCount < nNumber; nCount++)
                                                {
                                                    ReprotAddr raddr = new ReprotAddr();
                                                    raddr.sSourceAdd = sAddress[dataitem.nDataType] + (dataitem.nDataOff + nCount * nNum);
                                                    newreportAllConfig.reportAddr.Add(raddr);
                                                }
                                                break;
                                            // Protocol 7 uses m_sFatekDType with nNum 1 in mode 2
                                            // with nStatus 1, and m_sFatekType with nNum 2
                                            // otherwise. Types up to nNum are bit types, and all
                                            // addresses are decimal.
                                            case 7:
                                                if (nMode == 2 && dataitem.nStatus == 1)
                                                {
                                                    nNum = 1;
                                                    sAddress = m_sFatekDType;
                                                }
                                                else
                                                {
                                                    nNum = 2;
                                                    sAddress = m_sFatekType;
                                                }
                                                if (dataitem.nDataType <= nNum)
                                                {
                                                    if (dataitem.nDesType > 0 && dataitem.nCloudType == 0)
                                                    {
                                                        nNumber = nNumber * dataitem.nDesType * 16;
                                                    }
                                                    else if (dataitem.nCloudType == 1)
                                                    {
                                                        nNumber = nNumber * 16;
                                                    }
                                                }
                                                else
                                                {
                                                    if (dataitem.nDesType == 0 && dataitem.nCloudType == 0)
                                                    {
                                                        nNumber = nNumber / 16;
                                                    }
                                                    else if (dataitem.nDesType == 2)
                                                    {
                                                        nNumber = nNumber * 2;
                                                    }
                                                }
                                                newreportAllConfig.sSourceAdd = sAddress[dataitem.nDataType] +
                                                                                dataitem.nDataOff +
                                                                                '-' +
                                                                                sAddress[dataitem.nDataType] + (dataitem.nDataOff + nNumber - 1);
                                                nNumber = dataitem.nNumber;
                                                if (dataitem.nDesType == 0 && dataitem.nCloudType == 0)
                                                {
                                                    nNumber = (nNumber + 15) / 16;
                                                }
                                                nCount = 0;
                                                // nNum is compared here while it still holds the
                                                // type boundary, and only then replaced by the row
                                                // stride. Swapping the two steps would change which
                                                // items count as bit types.
                                                if (dataitem.nDataType <= nNum)
                                                {
                                                    nNum = 16;
                                                }
                                                else
                                                {
                                                    nNum = 1;
                                                }
                                                for (; nCount < nNumber; nCount++)
                                                {
                                                    ReprotAddr raddr = new ReprotAddr();
                                                    // Rows follow the same stride rules as protocol 3,
                                                    // but with the table prefix instead of a digit: bit
                                                    // rows span 16 addresses, and nDesType 2 rows span
                                                    // twice the stride.
                                                    if (dataitem.nDesType == 2)
                                                    {
                                                        raddr.sSourceAdd = sAddress[dataitem.nDataType] + (dataitem.nDataOff + nCount * nNum * 2) +
                                                                           '-' + sAddress[dataitem.nDataType] +
                                                                           (dataitem.nDataOff + (nCount + 1) * nNum * 2 - 1);
                                                    }
                                                    else
                                                    {
                                                        raddr.sSourceAdd = sAddress[dataitem.nDataType] + (dataitem.nDataOff + nCount * nNum);
                                                        if (nNum == 16)
                                                        {
                                                            raddr.sSourceAdd = raddr.sSourceAdd + '-' + sAddress[dataitem.nDataType] + (dataitem.nDataOff + (nCount + 1) * nNum - 1);
                                                        }
                                                    }
                                                    newreportAllConfig.reportAddr.Add(raddr);
                                                }
                                                break;
                                            // Protocol 5 writes bit addresses as a decimal word
                                            // number followed by one hex digit for the bit. The
                                            // table is m_sMewtocolDType (nNum 2) in mode 2 with
                                            // nStatus 1, and m_sMewtocolType (nNum 3) otherwise.
                                            case 5:
                                                if (nMode == 2 && dataitem.nStatus == 1)
                                                {
                                                    nNum = 2;
                                                    sAddress = m_sMewtocolDType;
                                                }
                                                else
                                                {
                                                    nNum = 3;
                                                    sAddress = m_sMewtocolType;
                                                }
                                                if (dataitem.nDataType <= nNum)
                                                {
                                                    newreportAllConfig.sSourceAdd = sAddress[dataitem.nDataType];
                                                    if (dataitem.nDesType > 0 && dataitem.nCloudType == 0)
                                                    {
                                                        nNumber = nNumber * dataitem.nDesType * 16;
                                                    }
                                                    else if (dataitem.nCloudType == 1)
                                                    {
                                                        nNumber = nNumber * 16;
                                                    }
                                                    // The word number is left out when it is 0, so word
                                                    // 0 bit 0xA prints only "A" after the prefix, while
                                                    // word 12 bit 3 prints "123".
                                                    if (dataitem.nDataOff > 0)
                                                    {
                                                        newreportAllConfig.sSourceAdd = newreportAllConfig.sSourceAdd + dataitem.nDataOff;
                                                    }
                                                    newreportAllConfig.sSourceAdd = newreportAllConfig.sSourceAdd + dataitem.nDataOff2.ToString("X1");
                                                    sNum = "";
                                                    // The end address folds the bit offset into words:
                                                    // nDataOff 0, nDataOff2 0xA and 16 bits give 25,
                                                    // which is word 1 bit 9, printed "19". A zero word
                                                    // part is again left out.
                                                    if (dataitem.nDataOff + (dataitem.nDataOff2 + nNumber - 1) / 16 > 0)
                                                    {
                                                        sNum = sNum +
                                                               (dataitem.nDataOff + (dataitem.nDataOff2 + nNumber - 1) / 16);
                                                    }
                                                    sNum = sNum + ((dataitem.nDataOff2 + nNumber - 1) % 16).ToString("X1");

                                                    newreportAllConfig.sSourceAdd = newreportAllConfig.sSourceAdd + "-" + sAddress[dataitem.nDataType] + sNum;
                                                }
                                                else
                                                {
                                                    // Word types get the usual word scaling and are
                                                    // printed as plain decimal offsets.
                                                    if (dataitem.nDesType == 0 && dataitem.nCloudType == 0)
                                                    {
                                                        nNumber = nNumber / 16;
                                                    }
                                                    else if (dataitem.nDesType == 2)
                                                    {
                                                        nNumber = nNumber * 2;
                                                    }
                                                    sNum = (dataitem.nDataOff + nNumber - 1).ToString();

                                                    newreportAllConfig.sSourceAdd = sAddress[dataitem.nDataType] +
                                                                                    dataitem.nDataOff + "-" + sAddress[dataitem.nDataType] + sNum;
                                                }
                                                nNumber = dataitem.nNumber;
                                                if (dataitem.nDesType == 0 && dataitem.nCloudType == 0)
                                                {
                                                    nNumber = (nNumber + 15) / 16;
                                                }
                                                nCount = 0;
                                                nStep = 1;
                                                if (dataitem.nDesType == 2)
                                                {
                                                    nStep = 2;
                                                }
                                                for (; nCount < nNumber; nCount++)
                                                {
                                                    ReprotAddr raddr = new ReprotAddr();
                                                    raddr.sSourceAdd = sAddress[dataitem.nDataType];
                                                    if (dataitem.nDataType <= nNum)
                                                    {
                                                        // Bit rows keep the start bit and advance the word
                                                        // by nStep. The word part is omitted when it is 0,
                                                        // as in the overall range.
                                                        if (nCount * nStep + dataitem.nDataOff > 0)
                                                        {
                                                            raddr.sSourceAdd = raddr.sSourceAdd + (nCount * nStep + dataitem.nDataOff);
                                                        }
                                                        raddr.sSourceAdd = raddr.sSourceAdd + dataitem.nDataOff2.ToString("X1");
                                                        raddr.sSourceAdd = raddr.sSourceAdd + "-" + sAddress[dataitem.nDataType];
                                                        if ((nCount + 1) * nStep + dataitem.nDataOff - 1 > 0)
                                                        {
                                                            raddr.sSourceAdd = raddr.sSourceAdd + ((nCount + 1) * nStep + dataitem.nDataOff - 1);
                                                        }
                                                        // The row ends one bit before its start bit, wrapped
                                                        // to a single hex digit: start bit 0 ends at F, and
                                                        // start bit A ends at 9.
                                                        raddr.sSourceAdd = raddr.sSourceAdd + ((dataitem.nDataOff2 + 15) & 0xF).ToString("X1");
                                                    }
                                                    else
                                                    {
                                                        raddr.sSourceAdd = raddr.sSourceAdd + (dataitem.nDataOff + nCount * nStep);
                                                        if (dataitem.nDesType == 2)
                                                        {
                                                            raddr.sSourceAdd = raddr.sSourceAdd + '-' + sAddress[dataitem.nDataType] + (dataitem.nDataOff + (nCount + 1) * nStep - 1);
                                                        }
                                                    }
                                                    newreportAllConfig.reportAddr.Add(raddr);
                                                }
                                                break;
                                            // Protocol 12 only gets a summary address made of the
                                            // prefix, an underscore and a three-digit offset. No
                                            // ReprotAddr entries are added here, so the
                                            // destination step finds none from this item to label.
                                            case 12:
                                                newreportAllConfig.sSourceAdd = m_sES660Type[dataitem.nDataType] + "_" + dataitem.nDataOff.ToString("D3");
                                                break;
                                            // Unknown protocols still add one blank ReprotAddr per
                                            // row, so the destination step can label rows by
                                            // position, and the row shows "无" as its source.
                                            default:
                                                if (dataitem.nErrorFlag >= 1)
                                                {
                                                    newreportAllConfig.sReport = "错误帧";
                                                }
                                                newreportAllConfig.sSourceAdd = "无";
                                                nCount = 0;
                                                nNumber = dataitem.nNumber;
                                                if (dataitem.nDesType == 0 && dataitem.nCloudType == 0)
                                                {
                                                    nNumber = (nNumber + 15) / 16;
                                                }
                                                for (; nCount < nNumber; nCount++)
                                                {
                                                    ReprotAddr raddr = new ReprotAddr();
                                                    raddr.sSourceAdd = "";
                                                    newreportAllConfig.reportAddr.Add(raddr);
                                                }
                                                break;
                                        }
                                        break;
                                    case 3:
                                    case 4:
                                        // Ethernet protocols. Several reuse a serial format under
                                        // a different number, as noted per case.
                                        switch (dataitem.nProtocol)
                                        {
                                            // Ethernet protocol 0 repeats the prefix-digit format
                                            // of serial protocol 3, including the two-type set
                                            // used in mode 2 with nStatus 1.
                                            case 0:
                                                if (nMode == 2 && dataitem.nStatus == 1)
                                                {
                                                    switch (dataitem.nDataType)
                                                    {
                                                        case 0:
                                                            nIndex = 0;
                                                            if (dataitem.nDesType > 0 && dataitem.nCloudType == 0)
                                                            {
                                                                nNumber = nNumber * dataitem.nDesType * 16;
                                                            }
                                                            else if (dataitem.nCloudType == 1)
                                                            {
                                                                nNumber = nNumber * 16;
                                                            }
                                                            break;
                                                        case 1:
                                                            nIndex = 4;
                                                            if (dataitem.nDesType == 0 && dataitem.nCloudType == 0)
                                                            {
                                                                nNumber = nNumber / 16;
                                                            }
                                                            else if (dataitem.nDesType == 2)
                                                            {
                                                                nNumber = nNumber * 2;
                                                            }
                                                            break;
                                                    }
                                                }
                                                else
                                                {
                                                    switch (dataitem.nDataType)
                                                    {
                                                        case 0:
                                                        case 1:
                                                            nIndex = 1 - dataitem.nDataType;
                                                            if (dataitem.nDesType > 0 && dataitem.nCloudType == 0)
                                                            {
                                                                nNumber = nNumber * dataitem.nDesType * 16;
                                                            }
                                                            else if (dataitem.nCloudType == 1)
                                                            {
                                                                nNumber = nNumber * 16;
                                                            }
                                                            break;
                                                        case 2:
                                                        case 3:
                                                            nIndex = 1 + dataitem.nDataType;
                                                            if (dataitem.nDesType == 0 && dataitem.nCloudType == 0)
                                                            {
                                                                nNumber = nNumber / 16;
                                                            }
                                                            else if (dataitem.nDesType == 2)
                                                            {
                                                                nNumber = nNumber * 2;
                                                            }
                                                            break;
                                                        case 4:
                                                        case 5:
                                                            nIndex = dataitem.nDataType - 1;
                                                            if (dataitem.nDesType == 0 && dataitem.nCloudType == 0)
                                                            {
                                                                nNumber = nNumber / 16;
                                                            }
                                                            else if (dataitem.nDesType == 2)
                                                            {
                                                                nNumber = nNumber * 2;
                                                            }
                                                            break;
                                                    }
                                                }
                                                // Same concatenation as serial protocol 3: the
                                                // prefix digit is glued in front of the zero-padded
                                                // four-digit offset.
                                                newreportAllConfig.sSourceAdd = nIndex + dataitem.nDataOff.ToString("D4") + "-" + nIndex + (dataitem.nDataOff + nNumber - 1).ToString("D4");
                                                nNumber = dataitem.nNumber;
                                                if (dataitem.nDesType == 0 && dataitem.nCloudType == 0)
                                                {
                                                    nNumber = (nNumber + 15) / 16;
                                                }
                                                nCount = 0;
                                                if (nMode == 2 && dataitem.nStatus == 1)
                                                {
                                                    switch (dataitem.nDataType)
                                                    {
                                                        case 0:
                                                            nIndex = 0;
                                                            nNum = 16;
                                                            break;
                                                        case 1:
                                                            nIndex = 4;
                                                            nNum = 1;
                                                            break;
                                                    }
                                                }
                                                else
                                                {
                                                    switch (dataitem.nDataType)
                                                    {
                                                        case 0:
                                                        case 1:
                                                            nIndex = 1 - dataitem.nDataType;
                                                            nNum = 16;
                                                            break;
                                                        case 2:
                                                        case 3:
                                                            nIndex = 1 + dataitem.nDataType;
                                                            nNum = 1;
                                                            break;
                                                        case 4:
                                                        case 5:
                                                            nIndex = dataitem.nDataType - 1;
                                                            nNum = 1;
                                                            break;
                                                    }
                                                }
                                                // Rows span 16 addresses for bit types and one for
                                                // word types, doubled with nDesType 2, as in serial
                                                // protocol 3.
                                                for (; nCount < nNumber; nCount++)
                                                {
                                                    ReprotAddr raddr = new ReprotAddr();
                                                    if (dataitem.nDesType == 2)
                                                    {
                                                        raddr.sSourceAdd = nIndex + (dataitem.nDataOff + nCount * nNum * 2).ToString("D4") + '-' + nIndex +
                                                                           (dataitem.nDataOff + (nCount + 1) * nNum * 2 - 1).ToString("D4");
                                                    }
                                                    else
                                                    {
                                                        raddr.sSourceAdd = nIndex + (dataitem.nDataOff + nCount * nNum).ToString("D4");
                                                        if (nNum == 16)
                                                        {
                                                            raddr.sSourceAdd = raddr.sSourceAdd + '-' + nIndex + (dataitem.nDataOff + (nCount + 1) * nNum - 1).ToString("D4");
                                                        }
                                                    }
                                                    newreportAllConfig.reportAddr.Add(raddr);
                                                }
                                                break;
                                            // Ethernet protocols 1 and 13 repeat the word.bit
                                            // format of serial protocol 4.
                                            case 1:
                                            case 13:
                                                if (dataitem.nDesType == 0 && dataitem.nCloudType == 0)
                                                {
                                                    newreportAllConfig.sSourceAdd = m_sFinsSType[dataitem.nDataType] +
                                                                                    dataitem.nDataOff +
                                                                                    ".0" + '-' +
                                                                                    m_sFinsSType[dataitem.nDataType] +
                                                                                    (dataitem.nDataOff +
                                                                                    (nNumber - 1) / 16) + "." +
                                                                                    ((nNumber - 1) % 16);
                                                }
                                                else if (dataitem.nDesType == 2)
                                                {
                                                    newreportAllConfig.sSourceAdd = m_sFinsSType[dataitem.nDataType] +
                                                                                    dataitem.nDataOff +
                                                                                    '-' +
                                                                                    m_sFinsSType[dataitem.nDataType] +
                                                                                    (dataitem.nDataOff +
                                                                                    (nNumber * 2 - 1));
                                                }
                                                else
                                                {
                                                    newreportAllConfig.sSourceAdd = m_sFinsSType[dataitem.nDataType] +
                                                                                    dataitem.nDataOff +
                                                                                    '-' +
                                                                                    m_sFinsSType[dataitem.nDataType] +
                                                                                    (dataitem.nDataOff + nNumber - 1);
                                                }
                                                nNumber = dataitem.nNumber;
                                                if (dataitem.nDesType == 0 && dataitem.nCloudType == 0)
                                                {
                                                    nNumber = (nNumber + 15) / 16;
                                                }
                                                nCount = 0;
                                                // One row per word for word items, or per 16 bits
                                                // for bit items with nDesType 0 and nCloudType 0.
                                                for (; nCount < nNumber; nCount++)
                                                {
                                                    ReprotAddr raddr = new ReprotAddr();
                                                    if (dataitem.nDesType == 0 && dataitem.nCloudType == 0)
                                                    {
                                                        raddr.sSourceAdd = m_sFinsSType[dataitem.nDataType] +
                                                                                        (dataitem.nDataOff + nCount) +
                                                                                        "." +
                                                                                        (dataitem.nDataOff2) + '-' +
                                                                                        m_sFinsSType[dataitem.nDataType] +
                                                                                        (dataitem.nDataOff + nCount) +
                                                                                        "." +
                                                                                        ((dataitem.nDataOff2 + 15) & 0xF);
                                                    }
                                                    else if (dataitem.nDesType == 2)
                                                    {
                                                        raddr.sSourceAdd = m_sFinsSType[dataitem.nDataType] +
                                                                                        (dataitem.nDataOff + nCount * 2) +
                                                                                        '-' +
                                                                                        m_sFinsSType[dataitem.nDataType] +
                                                                                        (dataitem.nDataOff + (nCount + 1) * 2 - 1);
                                                    }
                                                    else
                                                    {
                                                        raddr.sSourceAdd = m_sFinsSType[dataitem.nDataType] + (dataitem.nDataOff + nCount);
                                                    }
                                                    newreportAllConfig.reportAddr.Add(raddr);
                                                }
                                                break;
                                            // Ethernet protocols 2 to 6 and 15 use the byte.bit
                                            // tables like serial protocols 2, 10 and 11. Here
                                            // nNum, 3 or 4, marks the one data type that carries a
                                            // block number. Bit formatting is chosen by nDesType
                                            // and nCloudType instead of by the data type.
                                            case 2:
                                            case 3:
                                            case 4:
                                            case 5:
                                            case 6:
                                            case 15:
                                                if (nMode == 2 && dataitem.nStatus == 1)
                                                {
                                                    nNum = 3;
                                                    sAddress = m_sPPIDType;
                                                }
                                                else
                                                {
                                                    nNum = 4;
                                                    sAddress = m_sPPISType;
                                                }
                                                // End address: bit items fold the bit offset into
                                                // bytes, items with nDesType above 0 span nDesType
                                                // words of two bytes each, and the remaining case
                                                // spans one word per item.
                                                if (dataitem.nDesType == 0 && dataitem.nCloudType == 0)
                                                {
                                                    sNum = (dataitem.nDataOff +
                                                            (dataitem.nDataOff2 + nNumber - 1) / 8) + "." +
                                                           ((dataitem.nDataOff2 + nNumber - 1) % 8);
                                                }
                                                else if (dataitem.nDesType > 0)
                                                {
                                                    // nDataOff 0 with 4 items of nDesType 2 ends at byte
                                                    // 0 + 16 - 1 = 15.
                                                    sNum = (dataitem.nDataOff + nNumber * dataitem.nDesType * 2 - 1)
                                                        .ToString();
                                                }
                                                else
                                                {
                                                    // This case is reached with nDesType 0 and
                                                    // nCloudType not 0, and spans two bytes per item.
                                                    sNum = (dataitem.nDataOff + nNumber * 2 - 1)
                                                        .ToString();
                                                }
                                                newreportAllConfig.sSourceAdd = sAddress[dataitem.nDataType];
                                                if (dataitem.nDataType == nNum)
                                                {
                                                    newreportAllConfig.sSourceAdd = newreportAllConfig.sSourceAdd + dataitem.nDataDBNo + ".";
                                                }
                                                // The start byte includes nDataOff2 / 8; the bit
                                                // part follows only for bit items.
                                                newreportAllConfig.sSourceAdd = newreportAllConfig.sSourceAdd +
                                                                                (dataitem.nDataOff + dataitem.nDataOff2 / 8);
                                                if (dataitem.nDesType == 0 && dataitem.nCloudType == 0)
                                                {
                                                    newreportAllConfig.sSourceAdd =
                                                        newreportAllConfig.sSourceAdd + "." +
                                                        (dataitem.nDataOff2 % 8);
                                                }
                                                newreportAllConfig.sSourceAdd = newreportAllConfig.sSourceAdd + '-' +
                                                                                sAddress[dataitem.nDataType];
                                                if (dataitem.nDataType == nNum)
                                                {
                                                    newreportAllConfig.sSourceAdd = newreportAllConfig.sSourceAdd + dataitem.nDataDBNo + ".";
                                                }
                                                newreportAllConfig.sSourceAdd = newreportAllConfig.sSourceAdd + sNum;
                                                nNumber = dataitem.nNumber;
                                                if (dataitem.nDesType == 0 && dataitem.nCloudType == 0)
                                                {
                                                    nNumber = (nNumber + 15) / 16;
                                                }
                                                nCount = 0;
                                                // Rows advance 2 bytes, or 4 when nDesType is 2.
                                                nStep = 2;
                                                if (dataitem.nDesType == 2)
                                                {
                                                    nStep = 4;
                                                }
                                                for (; nCount < nNumber; nCount++)
                                                {
                                                    ReprotAddr raddr = new ReprotAddr();
                                                    raddr.sSourceAdd = sAddress[dataitem.nDataType];
                                                    if (dataitem.nDataType == nNum)
                                                    {
                                                        raddr.sSourceAdd = raddr.sSourceAdd + dataitem.nDataDBNo + ".";
                                                    }
                                                    // Row start and end both add nDataOff2 / 8, so a bit
                                                    // offset of 8 or more shifts every row by whole
                                                    // bytes. nDataOff 10, nDataOff2 9, row 1 with nStep
                                                    // 2 covers 13.1 to 14.0.
                                                    raddr.sSourceAdd = raddr.sSourceAdd +
                                                                       (dataitem.nDataOff + nCount * nStep +
                                                                        dataitem.nDataOff2 / 8);
                                                    if (dataitem.nDesType == 0 && dataitem.nCloudType == 0)
                                                    {
                                                        raddr.sSourceAdd = raddr.sSourceAdd + "." +
                                                                           (dataitem.nDataOff2 % 8);
                                                    }

                                                    raddr.sSourceAdd = raddr.sSourceAdd + '-' +
                                                                       sAddress[dataitem.nDataType];
                                                    if (dataitem.nDataType == nNum)
                                                    {
                                                        raddr.sSourceAdd = raddr.sSourceAdd + dataitem.nDataDBNo + ".";
                                                    }
                                                    raddr.sSourceAdd = raddr.sSourceAdd +
                                                                       (dataitem.nDataOff + (nCount + 1) * nStep - 1 +
                                                                        dataitem.nDataOff2 / 8);
                                                    if (dataitem.nDesType == 0 && dataitem.nCloudType == 0)
                                                    {
                                                        raddr.sSourceAdd = raddr.sSourceAdd + "." + ((dataitem.nDataOff2 + 7) % 8);
                                                    }
                                                    newreportAllConfig.reportAddr.Add(raddr);
                                                }
                                                break;
                                            // Protocol 14 shows only a type number, nDataType + 1,
                                            // with no address entries.
                                            case 14:
                                                newreportAllConfig.sSourceAdd = "类型" + (dataitem.nDataType + 1);
                                                break;
                                            // Protocol 16 puts the text in sUADataID before both
                                            // offsets: nDataOff 5 with 3 items ends at offset 7.
                                            case 16:
                                                newreportAllConfig.sSourceAdd = dataitem.sUADataID + dataitem.nDataOff;
                                                newreportAllConfig.sSourceAdd = newreportAllConfig.sSourceAdd + '-' +
                                                                                dataitem.sUADataID +
                                                                                (dataitem.nDataOff + dataitem.nNumber - 1);
                                                break;
                                            // Ethernet protocol 11 repeats the format and stride
                                            // rules of serial protocol 7.
                                            case 11:
                                                if (nMode == 2 && dataitem.nStatus == 1)
                                                {
                                                    nNum = 1;
                                                    sAddress = m_sFatekDType;
                                                }
                                                else
                                                {
                                                    nNum = 2;
                                                    sAddress = m_sFatekType;
                                                }
                                                if (dataitem.nDataType <= nNum)
                                                {
                                                    if (dataitem.nDesType > 0 && dataitem.nCloudType == 0)
                                                    {
                                                        nNumber = nNumber * dataitem.nDesType * 16;
                                                    }
                                                    else if (dataitem.nCloudType == 1)
                                                    {
                                                        nNumber = nNumber * 16;
                                                    }
                                                }
                                                else
                                                {
                                                    if (dataitem.nDesType == 0 && dataitem.nCloudType == 0)
                                                    {
                                                        nNumber = nNumber / 16;
                                                    }
                                                    else if (dataitem.nDesType == 2)
                                                    {
                                                        nNumber = nNumber * 2;
                                                    }
                                                }
                                                newreportAllConfig.sSourceAdd = sAddress[dataitem.nDataType] +
                                                                                dataitem.nDataOff +
                                                                                '-' +
                                                                                sAddress[dataitem.nDataType] + (dataitem.nDataOff + nNumber - 1);
                                                nNumber = dataitem.nNumber;
                                                if (dataitem.nDesType == 0 && dataitem.nCloudType == 0)
                                                {
                                                    nNumber = (nNumber + 15) / 16;
                                                }
                                                nCount = 0;
                                                // As in serial protocol 7, the type comparison uses
                                                // nNum before it is overwritten with the row stride.
                                                if (dataitem.nDataType <= nNum)
                                                {
                                                    nNum = 16;
                                                }
                                                else
                                                {
                                                    nNum = 1;
                                                }
                                                for (; nCount < nNumber; nCount++)
                                                {
                                                    ReprotAddr raddr = new ReprotAddr();
                                                    if (dataitem.nDesType == 2)
                                                    {
                                                        raddr.sSourceAdd = sAddress[dataitem.nDataType] + (dataitem.nDataOff + nCount * nNum * 2) +
                                                                           '-' + sAddress[dataitem.nDataType] +
                                                                           (dataitem.nDataOff + (nCount + 1) * nNum * 2 - 1);
                                                    }
                                                    else
                                                    {
                                                        raddr.sSourceAdd = sAddress[dataitem.nDataType] + (dataitem.nDataOff + nCount * nNum);
                                                        if (nNum == 16)
                                                        {
                                                            raddr.sSourceAdd = raddr.sSourceAdd + '-' + sAddress[dataitem.nDataType] + (dataitem.nDataOff + (nCount + 1) * nNum - 1);
                                                        }
                                                    }
                                                    newreportAllConfig.reportAddr.Add(raddr);
                                                }
                                                break;
                                            // Ethernet protocols 7 and 10 repeat serial protocol 6
                                            // and add type 10, whose word addresses are printed in
                                            // hex.
                                            case 7:
                                            case 10:
                                                if (nMode == 2 && dataitem.nStatus == 1)
                                                {
                                                    nNum = 1;
                                                    sAddress = m_s30DType;
                                                }
                                                else
                                                {
                                                    nNum = 2;
                                                    sAddress = m_sMCSType;
                                                }
                                                if (dataitem.nDataType < nNum)
                                                {
                                                    if (dataitem.nDesType > 0 && dataitem.nCloudType == 0)
                                                    {
                                                        nNumber = nNumber * dataitem.nDesType * 16;
                                                    }
                                                    else if (dataitem.nCloudType == 1)
                                                    {
                                                        nNumber = nNumber * 16;
                                                    }
                                                    sNum = (dataitem.nDataOff + nNumber - 1).ToString("X");
                                                }
                                                else
                                                {
                                                    if (dataitem.nDataType == nNum ||
                                                        dataitem.nDataType == nNum + 1 ||
                                                        dataitem.nDataType == nNum + 2)
                                                    {
                                                        if (dataitem.nDesType > 0 && dataitem.nCloudType == 0)
                                                        {
                                                            nNumber = nNumber * dataitem.nDesType * 16;
                                                        }
                                                        else if (dataitem.nCloudType == 1)
                                                        {
                                                            nNumber = nNumber * 16;
                                                        }
                                                    }
                                                    else
                                                    {
                                                        if (dataitem.nDesType == 0 && dataitem.nCloudType == 0)
                                                        {
                                                            nNumber = nNumber / 16;
                                                        }
                                                        else if (dataitem.nDesType == 2)
                                                        {
                                                            nNumber = nNumber * 2;
                                                        }
                                                    }
                                                    // Type 9 ends at nDataOff + 200 + nNumber / 2 - 1
                                                    // because two items share one address. Type 10 ends
                                                    // in hex, and the other word types in decimal.
                                                    if (dataitem.nDataType == 9)
                                                    {
                                                        sNum = (dataitem.nDataOff + nNumber / 2 + 200 - 1).ToString();
                                                    }
                                                    else if (dataitem.nDataType == 10)
                                                    {
                                                        sNum = (dataitem.nDataOff + nNumber - 1).ToString("X");
                                                    }
                                                    else
                                                    {
                                                        sNum = (dataitem.nDataOff + nNumber - 1).ToString();
                                                    }
                                                }
                                                newreportAllConfig.sSourceAdd = sAddress[dataitem.nDataType];
                                                // The start address uses hex for bit types and type
                                                // 10, the 200 offset for type 9, and plain decimal
                                                // otherwise.
                                                if (dataitem.nDataType < nNum)
                                                {
                                                    newreportAllConfig.sSourceAdd = newreportAllConfig.sSourceAdd + dataitem.nDataOff.ToString("X");
                                                }
                                                else if (dataitem.nDataType == 9)
                                                {
                                                    newreportAllConfig.sSourceAdd = newreportAllConfig.sSourceAdd + (dataitem.nDataOff + 200);
                                                }
                                                else if (dataitem.nDataType == 10)
                                                {
                                                    newreportAllConfig.sSourceAdd = newreportAllConfig.sSourceAdd + dataitem.nDataOff.ToString("X");
                                                }
                                                else
                                                {
                                                    newreportAllConfig.sSourceAdd = newreportAllConfig.sSourceAdd + dataitem.nDataOff;
                                                }
                                                newreportAllConfig.sSourceAdd = newreportAllConfig.sSourceAdd + "-" + sAddress[dataitem.nDataType] + sNum;
                                                // Same octal reinterpretation line as serial
                                                // protocol 6, again gated by isNumberic on the hex
                                                // text of nDataOff.
                                                if (dataitem.nDataType == 0 || dataitem.nDataType == 1)
                                                {
                                                    if (isNumberic(dataitem.nDataOff.ToString("X"), 5))
                                                    {
                                                        newreportAllConfig.sSourceAddlist =
                                                            "FX系列第三方地址八进制显示:";

                                                        newreportAllConfig.sSourceAddlist =
                                                            newreportAllConfig.sSourceAddlist +
                                                            sAddress[dataitem.nDataType] +
                                                            dataitem.nDataOff.ToString("X") + "-" +
                                                            sAddress[dataitem.nDataType] +
                                                            Convert.ToString(
                                                                Convert.ToInt32(dataitem.nDataOff.ToString("X"), 8) +
                                                                nNumber - 1, 8);
                                                    }
                                                }
                                                nNumber = dataitem.nNumber;
                                                if (dataitem.nDesType == 0 && dataitem.nCloudType == 0)
                                                {
                                                    nNumber = (nNumber + 15) / 16;
                                                }
                                                nCount = 0;
                                                nStep = 1;
                                                if (dataitem.nDesType == 2)
                                                {
                                                    nStep = 2;
                                                }
                                                // Rows use the stride rules of serial protocol 6,
                                                // with the extra type 10 case.
                                                for (; nCount < nNumber; nCount++)
                                                {
                                                    ReprotAddr raddr = new ReprotAddr();
                                                    raddr.sSourceAdd = sAddress[dataitem.nDataType];
                                                    if (dataitem.nDataType < nNum)
                                                    {
                                                        raddr.sSourceAdd = raddr.sSourceAdd +
                                                                           (dataitem.nDataOff + nCount * 16 * nStep)
                                                                           .ToString("X");
                                                        raddr.sSourceAdd = raddr.sSourceAdd + '-' +
                                                                           sAddress[dataitem.nDataType] +
                                                                           (dataitem.nDataOff + (nCount + 1) * 16 *
                                                                            nStep - 1).ToString("X");
                                                    }
                                                    else if (dataitem.nDataType == nNum ||
                                                             dataitem.nDataType == nNum + 1 ||
                                                             dataitem.nDataType == nNum + 2)
                                                    {
                                                        raddr.sSourceAdd = raddr.sSourceAdd +
                                                                           (dataitem.nDataOff + nCount * 16 * nStep);
                                                        raddr.sSourceAdd = raddr.sSourceAdd + '-' +
                                                                           sAddress[dataitem.nDataType] +
                                                                           (dataitem.nDataOff + (nCount + 1) * 16 *
                                                                            nStep - 1);
                                                    }
                                                    else if (dataitem.nDataType == 9)
                                                    {
                                                        if (dataitem.nDesType == 2)
                                                        {
                                                            raddr.sSourceAdd = raddr.sSourceAdd +
                                                                               (dataitem.nDataOff + 200 +
                                                                                nCount * nStep / 2);
                                                        }
                                                        else if (nCount * nStep % 2 == 0)
                                                        {
                                                            raddr.sSourceAdd = raddr.sSourceAdd +
                                                                               (dataitem.nDataOff + 200 +
                                                                                nCount * nStep / 2) + "(H16)";
                                                        }
                                                        else
                                                        {
                                                            raddr.sSourceAdd = raddr.sSourceAdd +
                                                                               (dataitem.nDataOff + 200 +
                                                                                nCount * nStep / 2) + "(L16)";
                                                        }
                                                    }
                                                    else if (dataitem.nDataType == 10)
                                                    {
                                                        raddr.sSourceAdd = raddr.sSourceAdd +
                                                                           (dataitem.nDataOff + nCount * nStep).ToString("X");
                                                    }
                                                    else
                                                    {
                                                        raddr.sSourceAdd = raddr.sSourceAdd +
                                                                           (dataitem.nDataOff + nCount * nStep);
                                                        if (dataitem.nDesType == 2)
                                                        {
                                                            raddr.sSourceAdd = raddr.sSourceAdd + '-' +
                                                                               sAddress[dataitem.nDataType] +
                                                                               (dataitem.nDataOff + (nCount + 1) *
                                                                                nStep - 1);
                                                        }
                                                    }
                                                    newreportAllConfig.reportAddr.Add(raddr);
                                                }
                                                break;
                                            // Ethernet protocols 8 and 12 repeat the octal bit
                                            // addressing of serial protocols 0 and 1, and also
                                            // treat types nNum + 1 and nNum + 2 as bit-scaled
                                            // decimal ranges.
                                            case 8:
                                            case 12:
                                                if (nMode == 2 && dataitem.nStatus == 1)
                                                {
                                                    nNum = 1;
                                                    sAddress = m_s30DType;
                                                }
                                                else
                                                {
                                                    nNum = 2;
                                                    sAddress = m_sMCSType;
                                                }
                                                if (dataitem.nDataType < nNum)
                                                {
                                                    if (dataitem.nDesType > 0 && dataitem.nCloudType == 0)
                                                    {
                                                        nNumber = nNumber * dataitem.nDesType * 16;
                                                    }
                                                    else if (dataitem.nCloudType == 1)
                                                    {
                                                        nNumber = nNumber * 16;
                                                    }
                                                    // Octal end as in serial protocol 0: the decimal
                                                    // digits of nDataOff are read as base 8, so a digit
                                                    // 8 or 9 throws FormatException.
                                                    sNum = Convert.ToString(
                                                        Convert.ToInt32(dataitem.nDataOff.ToString(), 8) +
                                                        nNumber - 1, 8);
                                                }
                                                else
                                                {
                                                    if (dataitem.nDataType == nNum ||
                                                        dataitem.nDataType == nNum + 1 ||
                                                        dataitem.nDataType == nNum + 2)
                                                    {
                                                        if (dataitem.nDesType > 0 && dataitem.nCloudType == 0)
                                                        {
                                                            nNumber = nNumber * dataitem.nDesType * 16;
                                                        }
                                                        else if (dataitem.nCloudType == 1)
                                                        {
                                                            nNumber = nNumber * 16;
                                                        }
                                                    }
                                                    else
                                                    {
                                                        if (dataitem.nDesType == 0 && dataitem.nCloudType == 0)
                                                        {
                                                            nNumber = nNumber / 16;
                                                        }
                                                        else if (dataitem.nDesType == 2)
                                                        {
                                                            nNumber = nNumber * 2;
                                                        }
                                                    }
                                                    if (dataitem.nDataType == 9)
                                                    {
                                                        sNum = (dataitem.nDataOff + nNumber / 2 + 200 - 1).ToString();
                                                    }
                                                    else
                                                    {
                                                        sNum = (dataitem.nDataOff + nNumber - 1).ToString();
                                                    }
                                                }
                                                newreportAllConfig.sSourceAdd = sAddress[dataitem.nDataType];
                                                if (dataitem.nDataType == 9)
                                                {
                                                    newreportAllConfig.sSourceAdd = newreportAllConfig.sSourceAdd + (dataitem.nDataOff + 200);
                                                }
                                                else
                                                {
                                                    newreportAllConfig.sSourceAdd = newreportAllConfig.sSourceAdd + dataitem.nDataOff;
                                                }
                                                newreportAllConfig.sSourceAdd = newreportAllConfig.sSourceAdd + "-" + sAddress[dataitem.nDataType] + sNum;
                                                nNumber = dataitem.nNumber;
                                                if (dataitem.nDesType == 0 && dataitem.nCloudType == 0)
                                                {
                                                    nNumber = (nNumber + 15) / 16;
                                                }
                                                nCount = 0;
                                                nStep = 1;
                                                if (dataitem.nDesType == 2)
                                                {
                                                    nStep = 2;
                                                }
                                                // Octal rows for bit types, decimal 16-bit spans for
                                                // the three following types, and the high/low
                                                // pairing for type 9.
                                                for (; nCount < nNumber; nCount++)
                                                {
                                                    ReprotAddr raddr = new ReprotAddr();
                                                    raddr.sSourceAdd = sAddress[dataitem.nDataType];
                                                    if (dataitem.nDataType < nNum)
                                                    {
                                                        raddr.sSourceAdd = raddr.sSourceAdd +
                                                                           Convert.ToString(
                                                                               Convert.ToInt32(
                                                                                   dataitem.nDataOff.ToString(), 8) +
                                                                               nCount * 16 * nStep, 8);
                                                        raddr.sSourceAdd = raddr.sSourceAdd + '-' +
                                                                           sAddress[dataitem.nDataType] +
                                                                           Convert.ToString(
                                                                               Convert.ToInt32(
                                                                                   dataitem.nDataOff.ToString(), 8) +
                                                                               (nCount + 1) * 16 * nStep - 1, 8);
                                                    }
                                                    else if (dataitem.nDataType == nNum ||
                                                             dataitem.nDataType == nNum + 1 ||
                                                             dataitem.nDataType == nNum + 2)
                                                    {
                                                        raddr.sSourceAdd = raddr.sSourceAdd +
                                                                           (dataitem.nDataOff + nCount * 16 * nStep);
                                                        raddr.sSourceAdd = raddr.sSourceAdd + '-' +
                                                                           sAddress[dataitem.nDataType] +
                                                                           (dataitem.nDataOff + (nCount + 1) * 16 *
                                                                            nStep - 1);
                                                    }
                                                    else if (dataitem.nDataType == 9)
                                                    {
                                                        if (dataitem.nDesType == 2)
                                                        {
                                                            raddr.sSourceAdd = raddr.sSourceAdd +
                                                                               (dataitem.nDataOff + 200 +
                                                                                nCount * nStep / 2);
                                                        }
                                                        else if (nCount * nStep % 2 == 0)
                                                        {
                                                            raddr.sSourceAdd = raddr.sSourceAdd +
                                                                               (dataitem.nDataOff + 200 +
                                                                                nCount * nStep / 2) + "(H16)";
                                                        }
                                                        else
                                                        {
                                                            raddr.sSourceAdd = raddr.sSourceAdd +
                                                                               (dataitem.nDataOff + 200 +
                                                                                nCount * nStep / 2) + "(L16)";
                                                        }
                                                    }
                                                    else
                                                    {
                                                        raddr.sSourceAdd = raddr.sSourceAdd +
                                                                           (dataitem.nDataOff + nCount * nStep);
                                                        if (dataitem.nDesType == 2)
                                                        {
                                                            raddr.sSourceAdd = raddr.sSourceAdd + '-' +
                                                                               sAddress[dataitem.nDataType] +
                                                                               (dataitem.nDataOff + (nCount + 1) *
                                                                                nStep - 1);
                                                        }
                                                    }
                                                    newreportAllConfig.reportAddr.Add(raddr);
                                                }
                                                break;
                                            // Ethernet protocol 9 repeats the word-plus-hex-bit
                                            // format of serial protocol 5.
                                            case 9:
                                                if (nMode == 2 && dataitem.nStatus == 1)
                                                {
                                                    nNum = 2;
                                                    sAddress = m_sMewtocolDType;
                                                }
                                                else
                                                {
                                                    nNum = 3;
                                                    sAddress = m_sMewtocolType;
                                                }
                                                if (dataitem.nDataType <= nNum)
                                                {
                                                    newreportAllConfig.sSourceAdd = sAddress[dataitem.nDataType];
                                                    if (dataitem.nDesType > 0 && dataitem.nCloudType == 0)
                                                    {
                                                        nNumber = nNumber * dataitem.nDesType * 16;
                                                    }
                                                    else if (dataitem.nCloudType == 1)
                                                    {
                                                        nNumber = nNumber * 16;
                                                    }
                                                    if (dataitem.nDataOff > 0)
                                                    {
                                                        newreportAllConfig.sSourceAdd = newreportAllConfig.sSourceAdd + dataitem.nDataOff;
                                                    }
                                                    newreportAllConfig.sSourceAdd = newreportAllConfig.sSourceAdd + dataitem.nDataOff2.ToString("X1");

                                                    sNum = "";
                                                    if (dataitem.nDataOff + (dataitem.nDataOff2 + nNumber - 1) / 16 > 0)
                                                    {
                                                        sNum = sNum +
                                                               (dataitem.nDataOff + (dataitem.nDataOff2 + nNumber - 1) / 16);
                                                    }
                                                    sNum = sNum + ((dataitem.nDataOff2 + nNumber - 1) % 16).ToString("X1");

                                                    newreportAllConfig.sSourceAdd = newreportAllConfig.sSourceAdd + "-" + sAddress[dataitem.nDataType] + sNum;
                                                }
                                                else
                                                {
                                                    if (dataitem.nDesType == 0 && dataitem.nCloudType == 0)
                                                    {
                                                        nNumber = nNumber / 16;
                                                    }
                                                    else if (dataitem.nDesType == 2)
                                                    {
                                                        nNumber = nNumber * 2;
                                                    }
                                                    sNum = (dataitem.nDataOff + nNumber - 1).ToString();

                                                    newreportAllConfig.sSourceAdd = sAddress[dataitem.nDataType] +
                                                                                    dataitem.nDataOff + "-" + sAddress[dataitem.nDataType] + sNum;
                                                }
                                                nNumber = dataitem.nNumber;
                                                if (dataitem.nDesType == 0 && dataitem.nCloudType == 0)
                                                {
                                                    nNumber = (nNumber + 15) / 16;
                                                }
                                                nCount = 0;
                                                nStep = 1;
                                                if (dataitem.nDesType == 2)
                                                {
                                                    nStep = 2;
                                                }
                                                // Rows keep the start bit, omit a zero word part and
                                                // end one bit before the start bit, as in serial
                                                // protocol 5.
                                                for (; nCount < nNumber; nCount++)
                                                {
                                                    ReprotAddr raddr = new ReprotAddr();
                                                    raddr.sSourceAdd = sAddress[dataitem.nDataType];
                                                    if (dataitem.nDataType <= nNum)
                                                    {
                                                        if (nCount * nStep + dataitem.nDataOff > 0)
                                                        {
                                                            raddr.sSourceAdd = raddr.sSourceAdd + (nCount * nStep + dataitem.nDataOff);
                                                        }
                                                        raddr.sSourceAdd = raddr.sSourceAdd + dataitem.nDataOff2.ToString("X1");
                                                        raddr.sSourceAdd = raddr.sSourceAdd + "-" + sAddress[dataitem.nDataType];
                                                        if ((nCount + 1) * nStep + dataitem.nDataOff - 1 > 0)
                                                        {
                                                            raddr.sSourceAdd = raddr.sSourceAdd + ((nCount + 1) * nStep + dataitem.nDataOff - 1);
                                                        }
                                                        raddr.sSourceAdd = raddr.sSourceAdd + ((dataitem.nDataOff2 + 15) & 0xF).ToString("X1");
                                                    }
                                                    else
                                                    {
                                                        raddr.sSourceAdd = raddr.sSourceAdd + (dataitem.nDataOff + nCount * nStep);
                                                        if (dataitem.nDesType == 2)
                                                        {
                                                            raddr.sSourceAdd = raddr.sSourceAdd + '-' + sAddress[dataitem.nDataType] + (dataitem.nDataOff + (nCount + 1) * nStep - 1);
                                                        }
                                                    }
                                                    newreportAllConfig.reportAddr.Add(raddr);
                                                }
                                                break;
                                            // As in the serial default, blank entries keep the row
                                            // count the destination step expects.
                                            default:
                                                if (dataitem.nErrorFlag >= 1)
                                                {
                                                    newreportAllConfig.sReport = "错误帧";
                                                }
                                                newreportAllConfig.sSourceAdd = "无";
                                                nCount = 0;
                                                nNumber = dataitem.nNumber;
                                                if (dataitem.nDesType == 0 && dataitem.nCloudType == 0)
                                                {
                                                    nNumber = (nNumber + 15) / 16;
                                                }
                                                for (; nCount < nNumber; nCount++)
                                                {
                                                    ReprotAddr raddr = new ReprotAddr();
                                                    raddr.sSourceAdd = "";
                                                    newreportAllConfig.reportAddr.Add(raddr);
                                                }
                                                break;
                                        }
                                        break;
                                    // Local group: addresses are the data type times 4 as a prefix
                                    // digit, followed by a four-digit offset.
                                    case 5:
                                        switch (dataitem.nDataType)
                                        {
                                            case 0:
                                                // Type 0 is scaled to bits only when nDesType is
                                                // above 0, and type 1 is scaled as words. Unlike the
                                                // other groups, nCloudType plays no part in this
                                                // scaling.
                                                if (dataitem.nDesType > 0)
                                                {
                                                    nNumber = nNumber * dataitem.nDesType * 16;
                                                }
                                                break;
                                            case 1:
                                                if (dataitem.nDesType == 0)
                                                {
                                                    nNumber = nNumber / 16;
                                                }
                                                else if (dataitem.nDesType == 2)
                                                {
                                                    nNumber = nNumber * 2;
                                                }
                                                break;
                                        }
                                        // (nDataType * 4) is an int concatenated before a string:
                                        // type 1 at nDataOff 7 with 3 words of nDesType 1 gives
                                        // "40007-40009", and type 0 uses the prefix 0.
                                        newreportAllConfig.sSourceAdd = (dataitem.nDataType * 4) + dataitem.nDataOff.ToString("D4") + "-" + (dataitem.nDataType * 4) + (dataitem.nDataOff + nNumber - 1).ToString("D4");
                                        nNumber = dataitem.nNumber;
                                        // Rows group 16 bits when nDesType is 0, without the
                                        // nCloudType test used in the other groups.
                                        if (dataitem.nDesType == 0)
                                        {
                                            nNumber = (nNumber + 15) / 16;
                                        }
                                        nCount = 0;
                                        // Stride and prefix per type: type 0 rows span 16
                                        // addresses with prefix 0, and type 1 rows are one address
                                        // with prefix 4. Any other type keeps the values from
                                        // earlier.
                                        switch (dataitem.nDataType)
                                        {
                                            case 0:
                                                nIndex = 0;
                                                nNum = 16;
                                                break;
                                            case 1:
                                                nIndex = 4;
                                                nNum = 1;
                                                break;
                                        }
                                        for (; nCount < nNumber; nCount++)
                                        {
                                            ReprotAddr raddr = new ReprotAddr();
                                            if (dataitem.nDesType == 2)
                                            {
                                                raddr.sSourceAdd = nIndex + (dataitem.nDataOff + nCount * nNum * 2).ToString("D4") + '-' + nIndex +
                                                                   (dataitem.nDataOff + (nCount + 1) * nNum * 2 - 1).ToString("D4");
                                            }
                                            else
                                            {
                                                raddr.sSourceAdd = nIndex + (dataitem.nDataOff + nCount * nNum).ToString("D4");
                                                if (nNum == 16)
                                                {
                                                    raddr.sSourceAdd = raddr.sSourceAdd + '-' + nIndex + (dataitem.nDataOff + (nCount + 1) * nNum - 1).ToString("D4");
                                                }
                                            }
                                            newreportAllConfig.reportAddr.Add(raddr);
                                        }
                                        break;
                                }
                                // Local-storage items get their destination in the local data area
                                // at nDesOff, and skip the remote-module mapping by k.
                                if (dataitem.nCloudType == 1)
                                {
                                    // The range covers nData consecutive addresses after the digit
                                    // 4: nDesOff 100 with 8 items gives "40100-40107" for both the
                                    // destination and the PLC text.
                                    newreportAllConfig.sDesAddr = "本地存储:4" + dataitem.nDesOff.ToString("D4") + "-4" + (dataitem.nDesOff + nData - 1).ToString("D4");
                                    newreportAllConfig.sPLCAddr = "4" + dataitem.nDesOff.ToString("D4") + "-4" + (dataitem.nDesOff + nData - 1).ToString("D4");
                                    newreportAllConfig.sReport = "本地存储";
                                    nCount = 0;
                                    // Each existing entry gets the local address nDesOff + its
                                    // index.
                                    for (; nCount < newreportAllConfig.reportAddr.Count; nCount++)
                                    {
                                        ReprotAddr lraddr = newreportAllConfig.reportAddr[nCount];
                                        lraddr.sDesAddr = "本地数据,4" + (dataitem.nDesOff + nCount).ToString("D4");
                                        lraddr.sPLCAddr = "4" + (dataitem.nDesOff + nCount).ToString("D4");
                                        // For group 1 items with nProtocol 9 and more than one
                                        // entry, each entry is relabelled with two consecutive
                                        // local addresses starting at nDesOff + 2 * index.
                                        if (m == 1 && dataitem.nProtocol == 9 && newreportAllConfig.reportAddr.Count > 1)
                                        {
                                            lraddr.sDesAddr = "本地数据,4" + (dataitem.nDesOff + nCount * 2).ToString("D4") + "-4" + (dataitem.nDesOff + nCount * 2 + 1);
                                            lraddr.sPLCAddr = "4" + (dataitem.nDesOff + nCount * 2).ToString("D4") + "-4" + (dataitem.nDesOff + nCount * 2 + 1);
                                        }
                                    }
                                    // GetAllPlcAddr is called here because the continue below
                                    // skips the shared call at the end of the loop, and sRemarks
                                    // along with it.
                                    newreportAllConfig.sAllPLCAddr = GetAllPlcAddr(newreportAllConfig);
                                    continue;
                                }
                                // Remote destinations: k equals nDesType here. Each layout has a
                                // fixed module capacity (240 DI, 90 AI or 45 32AI), and a range
                                // that reaches the end of one module continues at the first
                                // position of the next.
                                switch (k)
                                {
                                    case 0:
                                        newreportAllConfig.sDesAddr = "";
                                        newreportAllConfig.sPLCAddr = "";
                                        nCount = 0;
                                        nMDONum = 0;
                                        // nModeOff holds the 1-based module number above the low
                                        // byte and a 1-based start position in the low byte:
                                        // 0x0305 gives module 3 and 0-based position 4, which is
                                        // DI5.
                                        nLocalIndex = dataitem.nModeOff >> 8;
                                        nIndex = (dataitem.nModeOff - 1) & 0xFF;
                                        // Modules are filled while the range reaches their end.
                                        // Start position 200 with 100 DI uses DI201-DI240 of this
                                        // module and leaves 60 for the next one.
                                        while (nIndex + nData >= 240)
                                        {
                                            // Module records are indexed from 0 while module
                                            // numbers start at 1. Each overflow moves on to the
                                            // next record, which must exist in m_RmoteData.
                                            dataAddOffIItem = m_RmoteData[nLocalIndex - 1];
                                            newreportAllConfig.sDesAddr = newreportAllConfig.sDesAddr + "其他模块" + nLocalIndex;
                                            newreportAllConfig.sDesAddr = newreportAllConfig.sDesAddr + ",DI" + (nIndex + 1) + "-DI240  ";

                                            // DI are packed 16 to a PLC word. nStartOff 1000,
                                            // position 200 and nDINum 240 give words 01012 to
                                            // 01014, with D5 padding each to five digits.
                                            newreportAllConfig.sPLCAddr = newreportAllConfig.sPLCAddr + (dataAddOffIItem.nStartOff + nIndex / 16).ToString("D5") + '-' +
                                                                          (dataAddOffIItem.nStartOff + (dataAddOffIItem.nDINum + 15) / 16 - 1).ToString("D5") + ' ';

                                            nCount = 0;
                                            // One entry for each whole group of 16 DI left in this
                                            // module: (240 - 200) / 16 gives 2 entries.
                                            for (; nCount < (240 - nIndex) / 16; nCount++)
                                            {
                                                // Stops when the source step produced fewer entries
                                                // than there are destination rows, so labelling
                                                // never indexes past the end of reportAddr.
                                                if (newreportAllConfig.reportAddr.Count <= nCount + nMDONum)
                                                {
                                                    break;
                                                }
                                                ReprotAddr raddr = newreportAllConfig.reportAddr[nCount + nMDONum];
                                                // Entry labels use 1-based DI numbers. At position
                                                // 200, entry 1 is DI217-DI232 and maps to PLC word
                                                // nStartOff + 13.
                                                raddr.sDesAddr = "其他模块" + nLocalIndex +
                                                                         ",DI" + (nIndex + 1 + nCount * 16) + "-DI" +
                                                                         (nIndex + (nCount + 1) * 16);
                                                raddr.sPLCAddr = (dataAddOffIItem.nStartOff + nIndex / 16 + nCount).ToString("D5");
                                                // For group 1 items with nProtocol 9 and a row
                                                // nNumber above 32, entries are relabelled with two
                                                // PLC words each, starting at nStartOff + position /
                                                // 16 + 2 * entry.
                                                if (m == 1 && dataitem.nProtocol == 9 && newreportAllConfig.nNumber > 32)
                                                {
                                                    raddr.sDesAddr = "其他模块" + nLocalIndex +
                                                                     ",DI" + (nIndex + 1 + nCount * 2) + "-DI" +
                                                                     (nIndex + 1 + (nCount + 1) * 32);
                                                    raddr.sPLCAddr = (dataAddOffIItem.nStartOff + nIndex / 16 + nCount * 2).ToString("D5") + "-" +
                                                                     (dataAddOffIItem.nStartOff + nIndex / 16 + nCount * 2 + 1);
                                                }
                                            }
                                            // nMDONum records how many entries this module
                                            // consumed, so the next module starts labelling after
                                            // them.
                                            nMDONum = nMDONum + nCount;
                                            // The remainder for the next module, which is filled
                                            // from its first position: 200 + 100 - 240 = 60.
                                            nData = nIndex + nData - 240;
                                            nIndex = 0;
                                            nLocalIndex++;
                                        }
                                        // A range that ends exactly on a module boundary leaves 0
                                        // here. Stopping avoids reading the next module record and
                                        // writing an empty range.
                                        if (nData == 0) break;
                                        dataAddOffIItem = m_RmoteData[nLocalIndex - 1];
                                        // Tail range in PLC words: position 0 with 60 DI uses
                                        // words nStartOff to nStartOff + 3.
                                        newreportAllConfig.sPLCAddr = newreportAllConfig.sPLCAddr + (dataAddOffIItem.nStartOff + nIndex / 16).ToString("D5") + '-' +
                                                                      (dataAddOffIItem.nStartOff + (nData + nIndex + 15) / 16 - 1).ToString("D5") + ' ';
                                        newreportAllConfig.sDesAddr = newreportAllConfig.sDesAddr + "其他模块" + nLocalIndex;
                                        newreportAllConfig.sDesAddr = newreportAllConfig.sDesAddr + ",DI" + (nIndex + 1) + "-DI" +
                                                                      (nData + nIndex);
                                        // Rows here cover 16 DI each. A trailing group of fewer
                                        // than 16 DI gets a row of its own, ending at the last DI
                                        // of the range.
                                        for (nItem = 0; nItem < (nData + 15) / 16; nItem++)
                                        {
                                            if (newreportAllConfig.reportAddr.Count <= nMDONum + nItem)
                                            {
                                                break;
                                            }
                                            ReprotAddr raddr = newreportAllConfig.reportAddr[nMDONum + nItem];
                                            raddr.sDesAddr = "其他模块" + nLocalIndex +
                                                                     ",DI" + (nIndex + 1 + nItem * 16) + "-DI" +
                                                                     Math.Min(nIndex + (nItem + 1) * 16, nIndex + nData);
                                            // Each tail entry maps to one PLC word counted from
                                            // the start word: position 0, entry 3 gives nStartOff
                                            // + 3.
                                            raddr.sPLCAddr = (dataAddOffIItem.nStartOff + nIndex / 16 + nItem).ToString("D5");
                                            // Same nProtocol 9 pairing as in the full-module loop,
                                            // but with a row nNumber threshold of 16.
                                            if (m == 1 && dataitem.nProtocol == 9 && newreportAllConfig.nNumber > 16)
                                            {
                                                raddr.sDesAddr = "其他模块" + nLocalIndex +
                                                                 ",DI" + (nIndex + 1 + nItem * 2) + "-DI" +
                                                                 (nIndex + 1 + (nItem + 1) * 32);
                                                raddr.sPLCAddr = (dataAddOffIItem.nStartOff + nIndex / 16 + nItem * 2).ToString("D5") + "-" + (dataAddOffIItem.nStartOff + nIndex / 16 + nItem * 2 + 1);
                                            }
                                        }
                                        nIndex = nIndex + nData;
                                        break;
                                    // AI layout: 90 analog inputs per module, with one entry and
                                    // one PLC word per input.
                                    case 1:
                                        newreportAllConfig.sDesAddr = "";
                                        newreportAllConfig.sPLCAddr = "";
                                        nCount = 0;
                                        nMDONum = 0;
                                        nLocalIndex = dataitem.nModeOff >> 8;
                                        nIndex = (dataitem.nModeOff - 1) & 0xFF;
                                        // Start position 80 with 20 AI fills AI81-AI90 here and
                                        // leaves 10 for the next module.
                                        while (nIndex + nData >= 90)
                                        {
                                            dataAddOffIItem = m_RmoteData[nLocalIndex - 1];
                                            // PLC words run from nStartOff + position to the
                                            // module's last AI word, nStartOff + nAINum - 1.
                                            newreportAllConfig.sPLCAddr = newreportAllConfig.sPLCAddr + (dataAddOffIItem.nStartOff + nIndex).ToString("D5") + '-' +
                                                                          (dataAddOffIItem.nStartOff + dataAddOffIItem.nAINum - 1).ToString("D5") + ' ';
                                            newreportAllConfig.sDesAddr = newreportAllConfig.sDesAddr + "其他模块" + nLocalIndex;
                                            newreportAllConfig.sDesAddr = newreportAllConfig.sDesAddr + ",AI" + (nIndex + 1) + "-AI90  ";
                                            nCount = 0;
                                            // One entry per AI left in this module; the count
                                            // check stops early when the entries run out.
                                            for (; nCount < 90 - nIndex; nCount++)
                                            {
                                                if (newreportAllConfig.reportAddr.Count <= nCount + nMDONum)
                                                {
                                                    break;
                                                }
                                                ReprotAddr raddr = newreportAllConfig.reportAddr[nCount + nMDONum];
                                                raddr.sDesAddr = "其他模块" + nLocalIndex +
                                                                         ",AI" + (nIndex + 1 + nCount);
                                                raddr.sPLCAddr = (dataAddOffIItem.nStartOff + nIndex + nCount).ToString("D5");
                                                // Group 1 with nProtocol 9 relabels each entry as
                                                // two AI and two PLC words, starting at 2 * entry.
                                                if (m == 1 && dataitem.nProtocol == 9 && newreportAllConfig.nNumber > 1)
                                                {
                                                    raddr.sDesAddr = "其他模块" + nLocalIndex +
                                                                     ",AI" + (nIndex + 1 + nCount * 2) + "-AI" + (nIndex + 1 + nCount * 2 + 1);
                                                    raddr.sPLCAddr = (dataAddOffIItem.nStartOff + nIndex + nCount * 2).ToString("D5") + "-" + (dataAddOffIItem.nStartOff + nIndex + nCount * 2 + 1);
                                                }
                                            }
                                            nMDONum = nMDONum + nCount;
                                            // Remainder: 80 + 20 - 90 = 10, placed from position 0
                                            // of the next module.
                                            nData = nIndex + nData - 90;
                                            nIndex = 0;
                                            nLocalIndex++;
                                        }
                                        // An exact fit leaves 0 and stops before another module
                                        // record is read.
                                        if (nData == 0) break;
                                        dataAddOffIItem = m_RmoteData[nLocalIndex - 1];
                                        // Tail PLC range: position 0 with 10 AI gives nStartOff to
                                        // nStartOff + 9.
                                        newreportAllConfig.sPLCAddr = newreportAllConfig.sPLCAddr + (dataAddOffIItem.nStartOff + nIndex).ToString("D5") + '-' +
                                                                      (dataAddOffIItem.nStartOff + nData + nIndex - 1).ToString("D5") + ' ';
                                        newreportAllConfig.sDesAddr = newreportAllConfig.sDesAddr + "其他模块" + nLocalIndex;
                                        newreportAllConfig.sDesAddr = newreportAllConfig.sDesAddr + ",AI" + (nIndex + 1) + "-AI" + (nData + nIndex);
                                        for (nItem = 0; nItem < nData; nItem++)
                                        {
                                            if (newreportAllConfig.reportAddr.Count <= nMDONum + nItem)
                                            {
                                                break;
                                            }
                                            ReprotAddr raddr = newreportAllConfig.reportAddr[nMDONum + nItem];
                                            raddr.sDesAddr = "其他模块" + nLocalIndex +
                                                                     ",AI" + (nIndex + 1 + nItem);
                                            raddr.sPLCAddr = (dataAddOffIItem.nStartOff + nIndex + nItem).ToString("D5");
                                            if (m == 1 && dataitem.nProtocol == 9 && newreportAllConfig.nNumber > 1)
                                            {
                                                raddr.sDesAddr = "其他模块" + nLocalIndex +
                                                                 ",AI" + (nIndex + 1 + nItem * 2) + "-AI" + (nIndex + 1 + nItem * 2 + 1);
                                                raddr.sPLCAddr = (dataAddOffIItem.nStartOff + nIndex + nItem * 2).ToString("D5") + "-" + (dataAddOffIItem.nStartOff + nIndex + nItem * 2 + 1);
                                            }
                                        }
                                        nIndex = nIndex + nData;
                                        break;
                                    // 32AI layout: 45 inputs per module, each taking two
                                    // consecutive PLC words, so positions are doubled to get word
                                    // offsets.
                                    case 2:
                                        newreportAllConfig.sDesAddr = "";
                                        newreportAllConfig.sPLCAddr = "";
                                        nCount = 0;
                                        nMDONum = 0;
                                        nLocalIndex = dataitem.nModeOff >> 8;
                                        nIndex = (dataitem.nModeOff - 1) & 0xFF;
                                        // Start position 40 with 10 inputs fills 32AI41-32AI45 and
                                        // carries 5 to the next module.
                                        while (nIndex + nData >= 45)
                                        {
                                            dataAddOffIItem = m_RmoteData[nLocalIndex - 1];
                                            // nStartOff 2000, position 40 and nAI32Num 45 give
                                            // words 02080 to 02089.
                                            newreportAllConfig.sPLCAddr = newreportAllConfig.sPLCAddr + (dataAddOffIItem.nStartOff + nIndex * 2).ToString("D5") + '-' +
                                                                          (dataAddOffIItem.nStartOff + dataAddOffIItem.nAI32Num * 2 - 1).ToString("D5") + ' ';
                                            newreportAllConfig.sDesAddr = newreportAllConfig.sDesAddr + "其他模块" + nLocalIndex;
                                            newreportAllConfig.sDesAddr = newreportAllConfig.sDesAddr + ",32AI" + (nIndex + 1) + "-32AI45  ";
                                            nCount = 0;
                                            for (; nCount < 45 - nIndex; nCount++)
                                            {
                                                if (newreportAllConfig.reportAddr.Count <= nCount + nMDONum)
                                                {
                                                    break;
                                                }
                                                ReprotAddr raddr = newreportAllConfig.reportAddr[nCount + nMDONum];
                                                raddr.sDesAddr = "其他模块" + nLocalIndex +
                                                                         ",32AI" + (nIndex + 1 + nCount);
                                                // Entry 0 at position 40 maps to words 02080-02081
                                                // for nStartOff 2000.
                                                raddr.sPLCAddr = (dataAddOffIItem.nStartOff + nIndex * 2 + nCount * 2).ToString("D5") + "-" + (dataAddOffIItem.nStartOff + nIndex * 2 + nCount * 2 + 1).ToString("D5");
                                            }
                                            nMDONum = nMDONum + nCount;
                                            // Remainder: 40 + 10 - 45 = 5 inputs carried over.
                                            nData = nIndex + nData - 45;
                                            nIndex = 0;
                                            nLocalIndex++;
                                        }
                                        if (nData == 0) break;
                                        dataAddOffIItem = m_RmoteData[nLocalIndex - 1];
                                        // Tail: position 0 with 5 inputs gives words nStartOff to
                                        // nStartOff + 9.
                                        newreportAllConfig.sPLCAddr = newreportAllConfig.sPLCAddr + (dataAddOffIItem.nStartOff + nIndex * 2).ToString("D5") + '-' +
                                                                      (dataAddOffIItem.nStartOff + (nData + nIndex) * 2 - 1).ToString("D5") + ' ';
                                        newreportAllConfig.sDesAddr = newreportAllConfig.sDesAddr + "其他模块" + nLocalIndex;
                                        newreportAllConfig.sDesAddr = newreportAllConfig.sDesAddr + ",32AI" + (nIndex + 1) + "-32AI" + (nData + nIndex);
                                        for (nItem = 0; nItem < nData; nItem++)
                                        {
                                            if (newreportAllConfig.reportAddr.Count <= nMDONum + nItem)
                                            {
                                                break;
                                            }
                                            ReprotAddr raddr = newreportAllConfig.reportAddr[nMDONum + nItem];
                                            raddr.sDesAddr = "其他模块" + nLocalIndex +
                                                                         ",32AI" + (nIndex + 1 + nItem);
                                            raddr.sPLCAddr = (dataAddOffIItem.nStartOff + nIndex * 2 + nItem * 2).ToString("D5") + "-" + (dataAddOffIItem.nStartOff + nIndex * 2 + nItem * 2 + 1).ToString("D5");
                                        }
                                        nIndex = nIndex + nData;
                                        break;
                                }
                            }
                            else
                            {
                                // Items whose nDesType differs from the current k are handled in
                                // their own pass. This continue also skips GetAllPlcAddr and
                                // sRemarks for this pass.
                                continue;
                            }
                        }
                        else
                        {
                            // Items outside the remote-destination branch are built only in pass
                            // 0. In passes 1 and 2 they fall through to GetAllPlcAddr and sRemarks
                            // with their row otherwise unchanged.
                            if (k == 0)
                            {
                                if (m == 3 || m == 4)
                                {
                                    // Same IP text as in the other branch, but ending in ";"
                                    // without trailing spaces.
                                    newreportAllConfig.sIPAndStation = "IP:" + ((dataitem.nSlaveIP >> 24) & 0xFF) + '.' +
                                                                       ((dataitem.nSlaveIP >> 16) & 0xFF) + '.' +
                                                                       ((dataitem.nSlaveIP >> 8) & 0xFF) + '.' +
                                                                       (dataitem.nSlaveIP & 0xFF) + ";";
                                }
                                if (dataitem.nStationFlag == 1)
                                {
                                    newreportAllConfig.sIPAndStation = newreportAllConfig.sIPAndStation + "站号：" +
                                                                       dataitem.nStation;
                                }
                                // Serial and Ethernet items with nCopyFlags 0 get "无" addresses
                                // plus a handshake or error label. Group 5 items and copy items
                                // get full ranges.
                                if (dataitem.nCopyFlags == 0 && m <= 4)
                                {
                                    newreportAllConfig.sSourceAdd = "无";
                                    newreportAllConfig.sDesAddr = "无";
                                    newreportAllConfig.sPLCAddr = "无";
                                    if (dataitem.nHandFlags > 0)
                                    {
                                        newreportAllConfig.sReport = "握手协议";
                                    }
                                    if (dataitem.nErrorFlag >= 1)
                                    {
                                        newreportAllConfig.sReport = "错误帧";
                                    }
                                }
                                else
                                {
                                    // nData starts as the raw count. Each protocol case scales it
                                    // to the range span and then resets it to count rows.
                                    nData = dataitem.nNumber;
                                    // Area labels for the main module, indexed by nDataType: 0
                                    // uses "4XXXX", 1 uses "MDO" and 2 uses "MAO".
                                    sRAddress[0] = "4XXXX";
                                    sRAddress[1] = "MDO";
                                    sRAddress[2] = "MAO";

                                    newreportAllConfig.sSourceAddlist = null;
                                    // This branch builds the source range from nDesType, nDesOff
                                    // and nDesOff2 instead of the data-side fields.
                                    switch (m)
                                    {
                                        case 1:
                                        case 2:
                                            switch (dataitem.nProtocol)
                                            {
                                                case 0:
                                                case 1:
                                                    // Protocols 0 and 1 here always use m_s30DType,
                                                    // indexed by nDesType.
                                                    newreportAllConfig.sSourceAdd = m_s30DType[dataitem.nDesType] + dataitem.nDesOff;
                                                    // nDesType 0 is printed in octal. The count is
                                                    // scaled by 16 unless nDataType is 1, whose count is
                                                    // used as it is.
                                                    if (dataitem.nDesType <= 0)
                                                    {
                                                        if (dataitem.nDataType != 1) nData *= 16;
                                                        // nDesOff 10 (octal, value 8) with 2 items scaled to
                                                        // 32 gives 8 + 31 = 39, printed "47".
                                                        sNum = Convert.ToString(
                                                           Convert.ToInt32(dataitem.nDesOff.ToString(), 8) +
                                                            nData - 1, 8);
                                                    }
                                                    else
                                                    {
                                                        // nDesType 1 is also scaled by 16 but printed in
                                                        // decimal. Higher nDesType values count single
                                                        // addresses.
                                                        if (dataitem.nDataType != 1 && dataitem.nDesType <= 1)
                                                        {
                                                            nData *= 16;
                                                        }
                                                        sNum = (dataitem.nDesOff + nData - 1).ToString();
                                                    }
                                                    newreportAllConfig.sSourceAdd = newreportAllConfig.sSourceAdd + '-' +
                                                                                    m_s30DType[dataitem.nDesType] +
                                                                                    sNum;
                                                    nCount = 0;
                                                    nData = dataitem.nNumber;
                                                    // Rows: nDataType 1 items are grouped 16 per row,
                                                    // rounded up, when nMode is not 0; otherwise there
                                                    // is one row per item.
                                                    if (dataitem.nDataType == 1 && nMode != 0)
                                                    {
                                                        nData = (dataitem.nNumber + 15) / 16;
                                                    }
                                                    // The row stride is 16 addresses for nDesType 0 and
                                                    // 1, and 1 address above that.
                                                    nIndex = 1;
                                                    if (dataitem.nDesType <= 1)
                                                    {
                                                        nIndex = 16;
                                                    }

                                                    for (; nCount < nData; nCount++)
                                                    {
                                                        ReprotAddr raddr = new ReprotAddr();

                                                        raddr.sSourceAdd = m_s30DType[dataitem.nDesType];
                                                        // Octal row start: with nDesOff 10 (octal 8), row 1
                                                        // starts at 8 + 16 = 24, printed "30", and sNum ends
                                                        // at 39, printed "47".
                                                        if (dataitem.nDesType <= 0)
                                                        {
                                                            raddr.sSourceAdd = raddr.sSourceAdd +
                                                                               Convert.ToString(
                                                                                   Convert.ToInt32(
                                                                                       dataitem.nDesOff.ToString(),
                                                                                       8) + nCount * nIndex, 8);
                                                            sNum = Convert.ToString(
                                                                Convert.ToInt32(dataitem.nDesOff.ToString(), 8) +
                                                                (nCount + 1) * nIndex - 1, 8);
                                                        }
                                                        else
                                                        {
                                                            raddr.sSourceAdd = raddr.sSourceAdd +
                                                                               (dataitem.nDesOff + nCount * nIndex);
                                                            sNum = (dataitem.nDesOff +
                                                                    (nCount + 1) * nIndex - 1).ToString();
                                                        }
                                                        // The end of the row is shown only for nDesType 0
                                                        // and 1. It is left off when nMode is 0 with
                                                        // nDataType 1, where each row is one point.
                                                        if (nMode > 0 || dataitem.nDataType != 1)
                                                        {
                                                            if (dataitem.nDesType <= 1)
                                                            {
                                                                raddr.sSourceAdd =
                                                                    raddr.sSourceAdd + '-' +
                                                                    m_s30DType[dataitem.nDesType] + sNum;
                                                            }
                                                        }
                                                        newreportAllConfig.reportAddr.Add(raddr);
                                                    }
                                                    break;
                                                // Protocol 6 prints nDesType 0 in hex instead of
                                                // octal; otherwise it follows protocols 0 and 1.
                                                case 6:
                                                    newreportAllConfig.sSourceAdd = m_s30DType[dataitem.nDesType];
                                                    if (dataitem.nDesType == 0)
                                                    {
                                                        newreportAllConfig.sSourceAdd =
                                                            newreportAllConfig.sSourceAdd +
                                                            dataitem.nDesOff.ToString("X");
                                                        if (dataitem.nDataType != 1) nData *= 16;
                                                        // nDesOff 32 prints "20", and one item scaled to 16
                                                        // ends at 47, printed "2F".
                                                        sNum = (dataitem.nDesOff + nData - 1).ToString("X");
                                                    }
                                                    else
                                                    {
                                                        newreportAllConfig.sSourceAdd =
                                                            newreportAllConfig.sSourceAdd + dataitem.nDesOff;
                                                        if (dataitem.nDataType != 1 && dataitem.nDesType <= 1)
                                                        {
                                                            nData *= 16;
                                                        }
                                                        sNum = (dataitem.nDesOff + nData - 1).ToString();
                                                    }
                                                    newreportAllConfig.sSourceAdd = newreportAllConfig.sSourceAdd + '-' + m_s30DType[dataitem.nDesType] +
                                                                                    sNum;
                                                    // The octal reinterpretation line is added only for
                                                    // nDesType 0 with a scaled span above 1, and only
                                                    // when isNumberic accepts the hex text of nDataOff.
                                                    if (dataitem.nDesType == 0 && nData > 1)
                                                    {
                                                        if (isNumberic(dataitem.nDataOff.ToString("X"), 5))
                                                        {
                                                            newreportAllConfig.sSourceAddlist =
                                                                "FX系列第三方地址八进制显示:";

                                                            newreportAllConfig.sSourceAddlist =
                                                                newreportAllConfig.sSourceAddlist +
                                                                sAddress[dataitem.nDataType] +
                                                                dataitem.nDataOff.ToString("X") + "-" +
                                                                sAddress[dataitem.nDataType] +
                                                                Convert.ToString(
                                                                    Convert.ToInt32(
                                                                        dataitem.nDataOff.ToString("X"), 8) +
                                                                    nData - 1, 8);
                                                        }
                                                    }
                                                    nCount = 0;
                                                    nData = dataitem.nNumber;
                                                    if (dataitem.nDataType == 1 && nMode != 0)
                                                    {
                                                        nData = (dataitem.nNumber + 15) / 16;
                                                    }
                                                    nIndex = 1;
                                                    if (dataitem.nDesType <= 1)
                                                    {
                                                        nIndex = 16;
                                                    }
                                                    for (; nCount < nData; nCount++)
                                                    {
                                                        ReprotAddr raddr = new ReprotAddr();
                                                        raddr.sSourceAdd = m_s30DType[dataitem.nDesType];
                                                        // Row starts and ends are hex for nDesType 0 and
                                                        // decimal otherwise, with the same 16-or-1 stride as
                                                        // protocols 0 and 1.
                                                        if (dataitem.nDesType == 0)
                                                        {
                                                            raddr.sSourceAdd = raddr.sSourceAdd +
                                                                               (dataitem.nDesOff + nCount * nIndex)
                                                                               .ToString("X");
                                                            sNum = (dataitem.nDesOff + (nCount + 1) * nIndex - 1)
                                                                .ToString("X");
                                                        }
                                                        else
                                                        {
                                                            raddr.sSourceAdd = raddr.sSourceAdd +
                                                                               (dataitem.nDesOff +
                                                                                nCount * nIndex);
                                                            sNum = (dataitem.nDesOff + (nCount + 1) * nIndex - 1)
                                                                .ToString();
                                                        }
                                                        if (nMode > 0 || dataitem.nDataType != 1)
                                                        {
                                                            if (dataitem.nDesType <= 1)
                                                            {
                                                                raddr.sSourceAdd =
                                                                    raddr.sSourceAdd + '-' +
                                                                    m_s30DType[dataitem.nDesType] + sNum;
                                                            }
                                                        }
                                                        newreportAllConfig.reportAddr.Add(raddr);
                                                    }
                                                    break;
                                                // Serial protocols 2, 10 and 11: nDesType 0 and 1
                                                // use byte.bit addresses from m_sPPIDType, while
                                                // higher types use byte offsets, with a block number
                                                // for nDesType 3.
                                                case 2:
                                                case 10:
                                                case 11:
                                                    if (dataitem.nDesType <= 1)
                                                    {
                                                        // The start folds nDesOff2 into bytes: nDesOff 10
                                                        // with nDesOff2 11 gives 11.3.
                                                        newreportAllConfig.sSourceAdd = m_sPPIDType[dataitem.nDesType] + (dataitem.nDesOff +
                                                                                        dataitem.nDesOff2 / 8) + "." +
                                                                                        (dataitem.nDesOff2 % 8);
                                                        if (dataitem.nDesType <= 1 && dataitem.nDataType != 1)
                                                        {
                                                            nData *= 16;
                                                        }
                                                        // The end counts nData bits from the start bit:
                                                        // nDesOff 10, nDesOff2 3 and 16 bits give bit 18, so
                                                        // 12.2.
                                                        sNum = (dataitem.nDesOff +
                                                                (dataitem.nDesOff2 + nData - 1) / 8) + "." +
                                                               ((dataitem.nDesOff2 + nData - 1) % 8);
                                                    }
                                                    else
                                                    {
                                                        newreportAllConfig.sSourceAdd = m_sPPIDType[dataitem.nDesType];
                                                        // nDesType 3 carries nDataDBNo followed by a dot
                                                        // before the byte offset, on both ends of the range.
                                                        if (dataitem.nDesType == 3)
                                                        {
                                                            newreportAllConfig.sSourceAdd = newreportAllConfig.sSourceAdd + dataitem.nDataDBNo + ".";
                                                        }
                                                        newreportAllConfig.sSourceAdd = newreportAllConfig.sSourceAdd + dataitem.nDesOff;
                                                        if (dataitem.nDataType != 1)
                                                        {
                                                            // Word items span two bytes each: nDesOff 100 with 5
                                                            // items ends at byte 109.
                                                            sNum = (dataitem.nDesOff + dataitem.nNumber * 2 - 1)
                                                                .ToString();
                                                        }
                                                        else
                                                        {
                                                            sNum = (dataitem.nDesOff +
                                                                    (dataitem.nNumber + dataitem.nDesOff2) / 8).ToString();
                                                        }
                                                    }
                                                    newreportAllConfig.sSourceAdd = newreportAllConfig.sSourceAdd + '-' + m_sPPIDType[dataitem.nDesType];
                                                    if (dataitem.nDesType == 3)
                                                    {
                                                        newreportAllConfig.sSourceAdd = newreportAllConfig.sSourceAdd + dataitem.nDataDBNo + ".";
                                                    }
                                                    newreportAllConfig.sSourceAdd = newreportAllConfig.sSourceAdd + sNum;

                                                    nCount = 0;
                                                    nData = dataitem.nNumber;
                                                    if (dataitem.nDataType == 1 && nMode != 0)
                                                    {
                                                        nData = (dataitem.nNumber + 15) / 16;
                                                    }
                                                    // Rows step 2 bytes. In mode 0 with nDataType 1 each
                                                    // row is a single byte.bit; otherwise it is a
                                                    // two-byte span.
                                                    for (; nCount < nData; nCount++)
                                                    {
                                                        ReprotAddr raddr = new ReprotAddr();
                                                        raddr.sSourceAdd = m_sPPIDType[dataitem.nDesType];
                                                        if (dataitem.nDesType == 3)
                                                        {
                                                            raddr.sSourceAdd = raddr.sSourceAdd + dataitem.nDataDBNo + ".";
                                                        }
                                                        if (dataitem.nDataType == 1 && nMode == 0)
                                                        {
                                                            raddr.sSourceAdd = raddr.sSourceAdd + (dataitem.nDesOff +
                                                                               nCount * 2 +
                                                                               dataitem.nDesOff2 / 8) + "." +
                                                                               (dataitem.nDesOff2 % 8);
                                                        }
                                                        else
                                                        {
                                                            raddr.sSourceAdd = raddr.sSourceAdd + (dataitem.nDesOff +
                                                                               nCount * 2 +
                                                                               dataitem.nDesOff2 / 8);
                                                            raddr.sSourceAdd = raddr.sSourceAdd + '-' + m_sPPIDType[dataitem.nDesType];
                                                            if (dataitem.nDesType == 3)
                                                            {
                                                                raddr.sSourceAdd = raddr.sSourceAdd + dataitem.nDataDBNo + ".";
                                                            }
                                                            raddr.sSourceAdd = raddr.sSourceAdd + (dataitem.nDesOff + (nCount + 1) * 2 - 1 +
                                                                               dataitem.nDesOff2 / 8);
                                                        }
                                                        newreportAllConfig.reportAddr.Add(raddr);
                                                    }
                                                    break;
                                                // Serial protocol 3 prints 4 * nDesType as the
                                                // prefix digit before a four-digit offset, so
                                                // nDesType 0 gives "0" and 1 gives "4". nDesType 0
                                                // is scaled by 16 unless nDataType is 1.
                                                case 3:
                                                    if (dataitem.nDesType <= 0 && dataitem.nDataType != 1)
                                                    {
                                                        nData *= 16;
                                                    }
                                                    // 4 * nDesType is an int concatenated before a
                                                    // string, so nDesType 1 at nDesOff 10 starts with
                                                    // "40010".
                                                    newreportAllConfig.sSourceAdd = (4 * dataitem.nDesType) + dataitem.nDesOff.ToString("D4");
                                                    newreportAllConfig.sSourceAdd = newreportAllConfig.sSourceAdd +
                                                                                    '-' + (4 * dataitem.nDesType) +
                                                                                    (dataitem.nDesOff + nData - 1).ToString("D4");
                                                    nCount = 0;
                                                    nData = dataitem.nNumber;
                                                    if (dataitem.nDataType == 1 && nMode > 0)
                                                    {
                                                        nData = (dataitem.nNumber + 15) / 16;
                                                    }
                                                    nIndex = 1;
                                                    // Only nDesType 0 rows span 16 addresses; other
                                                    // types are one address per row.
                                                    if (dataitem.nDesType == 0)
                                                    {
                                                        nIndex = 16;
                                                    }
                                                    for (; nCount < nData; nCount++)
                                                    {
                                                        ReprotAddr raddr = new ReprotAddr();
                                                        raddr.sSourceAdd = (4 * dataitem.nDesType) + (dataitem.nDesOff + nCount * nIndex).ToString("D4");
                                                        if (nMode > 0 || dataitem.nDataType != 1)
                                                        {
                                                            if (dataitem.nDesType == 0)
                                                            {
                                                                // The end of a 16-address row is added unless nMode
                                                                // is 0 with nDataType 1: nDesOff 0, row 1 covers
                                                                // 0016 to 0031 after the prefix.
                                                                raddr.sSourceAdd = raddr.sSourceAdd + '-' + (4 * dataitem.nDesType) + (dataitem.nDesOff + (nCount + 1) * nIndex - 1).ToString("D4");
                                                            }
                                                        }
                                                        newreportAllConfig.reportAddr.Add(raddr);
                                                    }
                                                    break;
                                                // Serial protocol 8 prints four hex digits followed
                                                // by H, using the count without scaling.
                                                case 8:
                                                    newreportAllConfig.sSourceAdd = "寄存器" +
                                                                                    dataitem.nDesOff.ToString("X4");
                                                    newreportAllConfig.sSourceAdd = newreportAllConfig.sSourceAdd +
                                                                                    "H-" +
                                                                                    (dataitem.nDesOff + nData - 1)
                                                                                    .ToString("X4") + 'H';
                                                    nCount = 0;
                                                    nData = dataitem.nNumber;
                                                    if (dataitem.nDataType == 1 && nMode > 0)
                                                    {
                                                        nData = (dataitem.nNumber + 15) / 16;
                                                    }
                                                    nIndex = 1;
                                                    // nIndex is 1, so the loop makes nData rows of one
                                                    // register each.
                                                    for (; nCount < (nData / nIndex); nCount++)
                                                    {
                                                        ReprotAddr raddr = new ReprotAddr();
                                                        raddr.sSourceAdd = "寄存器" + (dataitem.nDesOff + nCount * nIndex).ToString("X4") +
                                                                           "H";
                                                        newreportAllConfig.reportAddr.Add(raddr);
                                                    }
                                                    break;
                                                // Serial protocol 4: word numbers come from
                                                // m_sFinsSType by nDesType, with a .bit suffix
                                                // starting at nDesOff2 for nDataType 1.
                                                case 4:
                                                    newreportAllConfig.sSourceAdd =
                                                        m_sFinsSType[dataitem.nDesType] + dataitem.nDesOff;
                                                    if (dataitem.nDataType == 1)
                                                    {
                                                        newreportAllConfig.sSourceAdd =
                                                            newreportAllConfig.sSourceAdd + '.' + dataitem.nDesOff2;
                                                    }
                                                    if (dataitem.nDataType == 1)
                                                    {
                                                        // Bit ends fold the bits into 16-bit words: 20 bits
                                                        // from nDesOff2 4 end at word nDesOff + 1, bit 7.
                                                        sNum = (dataitem.nDesOff +
                                                                (nData - 1 + dataitem.nDesOff2) / 16) + "." +
                                                               ((nData - 1 + dataitem.nDesOff2) % 16);
                                                    }
                                                    else
                                                    {
                                                        sNum = (dataitem.nDesOff + (nData - 1)).ToString();
                                                    }
                                                    newreportAllConfig.sSourceAdd =
                                                        newreportAllConfig.sSourceAdd + '-' +
                                                        m_sFinsSType[dataitem.nDesType] + sNum;
                                                    nCount = 0;
                                                    nData = dataitem.nNumber;
                                                    if (dataitem.nDataType == 1 && nMode > 0)
                                                    {
                                                        nData = (dataitem.nNumber + 15) / 16;
                                                    }
                                                    for (; nCount < nData; nCount++)
                                                    {
                                                        ReprotAddr raddr = new ReprotAddr();
                                                        raddr.sSourceAdd = m_sFinsSType[dataitem.nDesType] + dataitem.nDesOff;
                                                        if (dataitem.nDataType == 1 && nMode == 0)
                                                        {
                                                            raddr.sSourceAdd = raddr.sSourceAdd + '.' + dataitem.nDesOff2;
                                                        }

                                                        newreportAllConfig.reportAddr.Add(raddr);
                                                    }
                                                    break;
                                                // Serial protocol 5 indexes m_sMewtocolType at
                                                // nDesType + 1. nDesType up to 2 uses a word number
                                                // plus a hex bit digit, and is scaled by 16 unless
                                                // nDataType is 1.
                                                case 5:
                                                    if (dataitem.nDataType != 1 && dataitem.nDesType <= 2)
                                                        nData *= 16;
                                                    if (dataitem.nDesType <= 2)
                                                    {
                                                        newreportAllConfig.sSourceAdd =
                                                            m_sMewtocolType[dataitem.nDesType + 1];
                                                        if (dataitem.nDesOff > 0)
                                                        {
                                                            newreportAllConfig.sSourceAdd =
                                                                newreportAllConfig.sSourceAdd + dataitem.nDesOff;
                                                        }
                                                        newreportAllConfig.sSourceAdd =
                                                            newreportAllConfig.sSourceAdd + dataitem.nDesOff2.ToString("X1");
                                                        sNum = "";
                                                        // The end's word part is left out when it is 0:
                                                        // nDesOff 0, nDesOff2 0 and 16 bits end at bit F of
                                                        // word 0, printed "F".
                                                        if (dataitem.nDesOff + (dataitem.nDesOff2 + nData - 1) / 16 >
                                                            0)
                                                        {
                                                            sNum = sNum +
                                                                   (dataitem.nDesOff +
                                                                    (dataitem.nDesOff2 + nData - 1) / 16);
                                                        }
                                                        sNum = sNum + ((dataitem.nDesOff2 + nData - 1) % 16).ToString("X1");
                                                    }
                                                    else
                                                    {
                                                        newreportAllConfig.sSourceAdd =
                                                            m_sMewtocolType[dataitem.nDesType + 1] + dataitem.nDesOff;
                                                        sNum = (dataitem.nDesOff + nData - 1).ToString();
                                                    }
                                                    newreportAllConfig.sSourceAdd = newreportAllConfig.sSourceAdd + '-' + m_sMewtocolType[dataitem.nDesType + 1] +
                                                                                    sNum;
                                                    nCount = 0;
                                                    nData = dataitem.nNumber;
                                                    if (dataitem.nDataType == 1 && nMode != 0)
                                                    {
                                                        nData = (dataitem.nNumber + 15) / 16;
                                                    }
                                                    for (; nCount < nData; nCount++)
                                                    {
                                                        ReprotAddr raddr = new ReprotAddr();
                                                        raddr.sSourceAdd = m_sMewtocolType[dataitem.nDesType + 1];
                                                        if (dataitem.nDesType <= 2)
                                                        {
                                                            // Rows advance the word number by one and keep the
                                                            // start bit nDesOff2. A zero word part is again left
                                                            // out.
                                                            if (dataitem.nDesOff + nCount > 0)
                                                            {
                                                                raddr.sSourceAdd = raddr.sSourceAdd + (dataitem.nDesOff + nCount);
                                                            }
                                                            raddr.sSourceAdd = raddr.sSourceAdd + dataitem.nDesOff2.ToString("X1");
                                                        }
                                                        else
                                                        {
                                                            raddr.sSourceAdd = raddr.sSourceAdd + (dataitem.nDesOff + nCount);
                                                        }
                                                        if (dataitem.nDesType <= 2)
                                                        {
                                                            if (nMode > 0 || dataitem.nDataType != 1)
                                                            {
                                                                raddr.sSourceAdd =
                                                                    raddr.sSourceAdd + '-' + m_sMewtocolType[dataitem.nDesType + 1];
                                                                if (dataitem.nDesOff + nCount > 0)
                                                                {
                                                                    raddr.sSourceAdd = raddr.sSourceAdd + (dataitem.nDesOff + nCount);
                                                                }
                                                                // + binds tighter than &, so this is (nDesOff2 + 15)
                                                                // & 0xF, the bit just before the start bit: start
                                                                // bit 0 ends at F.
                                                                raddr.sSourceAdd =
                                                                raddr.sSourceAdd + (dataitem.nDesOff2 + 15 & 0xF).ToString("X1");
                                                            }
                                                        }
                                                        newreportAllConfig.reportAddr.Add(raddr);
                                                    }
                                                    break;
                                                // Serial protocol 9 packs types 0 and 2 two items
                                                // per address, rounding up (5 give 3), and type 1 at
                                                // 32 points per address (40 give 2).
                                                case 9:
                                                    switch (dataitem.nDataType)
                                                    {
                                                        case 0:
                                                        case 2:
                                                            nData = (nData + 1) / 2;
                                                            break;
                                                        case 1:
                                                            nData = (nData + 31) / 32;
                                                            break;
                                                    }

                                                    // This branch always uses m_sCWFDType, whatever the
                                                    // mode.
                                                    sAddress = m_sCWFDType;
                                                    newreportAllConfig.sSourceAdd = sAddress[dataitem.nDesType] + dataitem.nDesOff + '-' +
                                                        sAddress[dataitem.nDesType] + (dataitem.nDesOff + nData - 1);
                                                    nCount = 0;
                                                    nIndex = 1;
                                                    for (; nCount < nData; nCount++)
                                                    {
                                                        ReprotAddr raddr = new ReprotAddr();
                                                        raddr.sSourceAdd = sAddress[dataitem.nDesType] +
                                                                           (dataitem.nDesOff + nCount * nIndex);
                                                        newreportAllConfig.reportAddr.Add(raddr);
                                                    }
                                                    break;
                                                // Serial protocol 7 always uses m_sFatekDType.
                                                // nDesType 0 and 1 are scaled to 16 addresses per
                                                // item unless nDataType is 1.
                                                case 7:
                                                    sAddress = m_sFatekDType;
                                                    if (dataitem.nDesType <= 1 && dataitem.nDataType != 1)
                                                        nData *= 16;
                                                    newreportAllConfig.sSourceAdd = sAddress[dataitem.nDesType] + dataitem.nDesOff +
                                                                                    '-' + sAddress[dataitem.nDesType] +
                                                                                    (dataitem.nDesOff + nData - 1);
                                                    nData = dataitem.nNumber;
                                                    if (dataitem.nDataType == 1 && nMode > 0)
                                                    {
                                                        nData = (nData + 15) / 16;
                                                    }
                                                    nCount = 0;
                                                    // The row stride matches the scaling: 16 for scaled
                                                    // items, 1 otherwise.
                                                    if (dataitem.nDesType <= 1 && dataitem.nDataType != 1)
                                                    {
                                                        nIndex = 16;
                                                    }
                                                    else
                                                    {
                                                        nIndex = 1;
                                                    }
                                                    for (; nCount < nData; nCount++)
                                                    {
                                                        ReprotAddr raddr = new ReprotAddr();
                                                        raddr.sSourceAdd = sAddress[dataitem.nDesType] +
                                                                           (dataitem.nDesOff + nCount * nIndex);
                                                        if (nMode > 0 || dataitem.nDataType != 1)
                                                        {
                                                            if (dataitem.nDesType <= 1)
                                                            {
                                                                raddr.sSourceAdd = raddr.sSourceAdd + '-' +
                                                                                   sAddress[dataitem.nDesType] +
                                                                                   (dataitem.nDesOff + (nCount + 1) *
                                                                                    nIndex - 1);
                                                            }
                                                        }
                                                        newreportAllConfig.reportAddr.Add(raddr);
                                                    }
                                                    break;
                                                // Blank entries keep rows available for the
                                                // main-module labels below.
                                                default:
                                                    if (dataitem.nErrorFlag >= 1)
                                                    {
                                                        newreportAllConfig.sReport = "错误帧";
                                                    }
                                                    newreportAllConfig.sSourceAdd = "无";
                                                    nCount = 0;
                                                    nData = dataitem.nNumber;
                                                    if (dataitem.nDataType == 1 && nMode > 0)
                                                    {
                                                        nData = (dataitem.nNumber + 15) / 16;
                                                    }
                                                    for (; nCount < nData; nCount++)
                                                    {
                                                        ReprotAddr raddr = new ReprotAddr();
                                                        raddr.sSourceAdd = "";
                                                        newreportAllConfig.reportAddr.Add(raddr);
                                                    }
                                                    break;
                                            }
                                            break;
                                        // Ethernet protocols in this branch reuse the serial
                                        // des-side formats under their own numbers.
                                        case 3:
                                        case 4:
                                            switch (dataitem.nProtocol)
                                            {
                                                // Ethernet protocols 1 and 13 repeat serial protocol
                                                // 4's word.bit format.
                                                case 1:
                                                case 13:
                                                    newreportAllConfig.sSourceAdd = m_sFinsSType[dataitem.nDesType] + dataitem.nDesOff;
                                                    if (dataitem.nDataType == 1)
                                                    {
                                                        newreportAllConfig.sSourceAdd = newreportAllConfig.sSourceAdd + '.' + dataitem.nDesOff2;
                                                    }
                                                    if (dataitem.nDataType == 1)
                                                    {
                                                        sNum = (dataitem.nDesOff +
                                                                (nData - 1 + dataitem.nDesOff2) / 16) + "." +
                                                               ((nData - 1 + dataitem.nDesOff2) % 16);
                                                    }
                                                    else
                                                    {
                                                        sNum = (dataitem.nDesOff + (nData - 1)).ToString();
                                                    }
                                                    newreportAllConfig.sSourceAdd = newreportAllConfig.sSourceAdd + '-' +
                                                                                    m_sFinsSType[dataitem.nDesType] + sNum;
                                                    nCount = 0;
                                                    nData = dataitem.nNumber;
                                                    if (dataitem.nDataType == 1 && nMode > 0)
                                                    {
                                                        nData = (dataitem.nNumber + 15) / 16;
                                                    }
                                                    for (; nCount < nData; nCount++)
                                                    {
                                                        ReprotAddr raddr = new ReprotAddr();
                                                        raddr.sSourceAdd = m_sFinsSType[dataitem.nDesType] + dataitem.nDesOff;
                                                        if (dataitem.nDataType == 1 && nMode == 0)
                                                        {
                                                            raddr.sSourceAdd = raddr.sSourceAdd + '.' + dataitem.nDesOff2;
                                                        }
                                                        newreportAllConfig.reportAddr.Add(raddr);
                                                    }
                                                    break;
                                                // Ethernet protocols 2 to 6 and 15 use m_sPPIDType,
                                                // with byte.bit addresses for nDesType 0 and 1 and
                                                // byte offsets otherwise.
                                                case 2:
                                                case 3:
                                                case 4:
                                                case 5:
                                                case 6:
                                                case 15:
                                                    if (dataitem.nDataType == 1)
                                                    {
                                                        newreportAllConfig.sSourceAdd = m_sPPIDType[dataitem.nDesType] +
                                                                                        dataitem.nDesOff + "." +
                                                                                        dataitem.nDesOff2;
                                                    }
                                                    if (dataitem.nDesType <= 1)
                                                    {
                                                        newreportAllConfig.sSourceAdd = m_sPPIDType[dataitem.nDesType] +
                                                                                        (dataitem.nDesOff +
                                                                                         dataitem.nDesOff2 / 8) + "." +
                                                                                        (dataitem.nDesOff2 % 8);
                                                        if (dataitem.nDataType != 1)
                                                        {
                                                            nData *= 16;
                                                        }
                                                        // End for bit items: nDesOff 10, nDesOff2 3 and 16
                                                        // bits give 12.2.
                                                        newreportAllConfig.sSourceAdd = newreportAllConfig.sSourceAdd + '-' +
                                                                                        m_sPPIDType[dataitem.nDesType] +
                                                                                        (dataitem.nDesOff + (nData + dataitem.nDesOff2 - 1) / 8) + "." +
                                                                                        ((nData + dataitem.nDesOff2 - 1) % 8);
                                                    }
                                                    else
                                                    {
                                                        newreportAllConfig.sSourceAdd = m_sPPIDType[dataitem.nDesType];
                                                        if (dataitem.nDesType == 3)
                                                        {
                                                            newreportAllConfig.sSourceAdd =
                                                                newreportAllConfig.sSourceAdd + dataitem.nDataDBNo + ".";
                                                        }
                                                        newreportAllConfig.sSourceAdd = newreportAllConfig.sSourceAdd +
                                                                                        (dataitem.nDesOff +
                                                                                         dataitem.nDesOff2 / 8);
                                                        if (dataitem.nDataType == 1)
                                                        {
                                                            newreportAllConfig.sSourceAdd =
                                                                newreportAllConfig.sSourceAdd +
                                                                "." +
                                                                (dataitem.nDesOff2 % 8);
                                                        }
                                                        newreportAllConfig.sSourceAdd = newreportAllConfig.sSourceAdd + '-' +
                                                                                        m_sPPIDType[dataitem.nDesType];
                                                        if (dataitem.nDesType == 3)
                                                        {
                                                            newreportAllConfig.sSourceAdd =
                                                                newreportAllConfig.sSourceAdd + dataitem.nDataDBNo + ".";
                                                        }
                                                        if (dataitem.nDataType != 1)
                                                        {
                                                            newreportAllConfig.sSourceAdd =
                                                                newreportAllConfig.sSourceAdd +
                                                                (dataitem.nDesOff + dataitem.nNumber * 2 - 1);
                                                        }
                                                        else
                                                        {
                                                            newreportAllConfig.sSourceAdd = newreportAllConfig.sSourceAdd + (dataitem.nDesOff + (dataitem.nNumber + dataitem.nDesOff2) / 8) + "." +
                                                                                            (dataitem.nDesOff2 + dataitem.nNumber - 1);
                                                        }
                                                    }
                                                    nCount = 0;
                                                    nData = dataitem.nNumber;
                                                    if (dataitem.nDataType == 1 && nMode > 0)
                                                    {
                                                        nData = (dataitem.nNumber + 15) / 16;
                                                    }
                                                    // Rows step 2 bytes. They show a single byte.bit in
                                                    // mode 0 with nDataType 1, and a two-byte span
                                                    // otherwise.
                                                    for (; nCount < nData; nCount++)
                                                    {
                                                        ReprotAddr raddr = new ReprotAddr();

                                                        raddr.sSourceAdd = m_sPPIDType[dataitem.nDesType];
                                                        if (dataitem.nDesType == 3)
                                                        {
                                                            raddr.sSourceAdd = raddr.sSourceAdd + dataitem.nDataDBNo + ".";
                                                        }
                                                        if (dataitem.nDataType == 1 && nMode == 0)
                                                        {
                                                            raddr.sSourceAdd =
                                                                raddr.sSourceAdd +
                                                                (dataitem.nDesOff + nCount * 2 + dataitem.nDesOff2 / 8) +
                                                                "." + (dataitem.nDesOff2 % 8);
                                                        }
                                                        else
                                                        {
                                                            raddr.sSourceAdd = raddr.sSourceAdd +
                                                                               (dataitem.nDesOff +
                                                                               nCount * 2 + dataitem.nDesOff2 / 8);

                                                            raddr.sSourceAdd = raddr.sSourceAdd + '-' +
                                                                               m_sPPIDType[dataitem.nDesType];
                                                            if (dataitem.nDesType == 3)
                                                            {
                                                                raddr.sSourceAdd =
                                                                    raddr.sSourceAdd + dataitem.nDataDBNo + ".";
                                                            }

                                                            raddr.sSourceAdd = raddr.sSourceAdd +
                                                                               (dataitem.nDesOff + (nCount + 1) * 2 - 1 +
                                                                                dataitem.nDesOff2 / 8);
                                                        }
                                                        newreportAllConfig.reportAddr.Add(raddr);
                                                    }
                                                    break;
                                                // Protocol 14 shows only a type number.
                                                case 14:
                                                    newreportAllConfig.sSourceAdd = "类型" + (dataitem.nDataType + 1);
                                                    break;
                                                // Protocol 16 uses sUADataID as the prefix, with
                                                // des-side offsets.
                                                case 16:
                                                    newreportAllConfig.sSourceAdd = dataitem.sUADataID + dataitem.nDesOff;
                                                    newreportAllConfig.sSourceAdd = newreportAllConfig.sSourceAdd + '-' +
                                                                                    dataitem.sUADataID +
                                                                                    (dataitem.nDesOff + dataitem.nNumber - 1);
                                                    break;
                                                // Ethernet protocol 0 repeats serial protocol 3's
                                                // prefix-digit format.
                                                case 0:
                                                    if (dataitem.nDesType <= 0 && dataitem.nDataType != 1)
                                                    {
                                                        nData *= 16;
                                                    }
                                                    newreportAllConfig.sSourceAdd = (4 * dataitem.nDesType) + dataitem.nDesOff.ToString("D4");
                                                    newreportAllConfig.sSourceAdd = newreportAllConfig.sSourceAdd + '-' + (4 * dataitem.nDesType) + (dataitem.nDesOff + nData - 1).ToString("D4");
                                                    nCount = 0;
                                                    nData = dataitem.nNumber;
                                                    if (dataitem.nDataType == 1 && nMode > 0)
                                                    {
                                                        nData = (dataitem.nNumber + 15) / 16;
                                                    }
                                                    nIndex = 1;
                                                    if (dataitem.nDesType == 0)
                                                    {
                                                        nIndex = 16;
                                                    }
                                                    for (; nCount < nData; nCount++)
                                                    {
                                                        ReprotAddr raddr = new ReprotAddr();
                                                        raddr.sSourceAdd = (4 * dataitem.nDesType) + (dataitem.nDesOff + nCount * nIndex).ToString("D4");

                                                        if (nMode > 0 || dataitem.nDataType != 1)
                                                        {
                                                            if (dataitem.nDesType == 0)
                                                            {
                                                                raddr.sSourceAdd = raddr.sSourceAdd + '-' + (4 * dataitem.nDesType) + (dataitem.nDesOff + (nCount + 1) * nIndex - 1).ToString("D4");
                                                            }
                                                        }
                                                        newreportAllConfig.reportAddr.Add(raddr);
                                                    }
                                                    break;
                                                // Ethernet protocol 11 repeats serial protocol 7.
                                                case 11:
                                                    sAddress = m_sFatekDType;
                                                    if (dataitem.nDesType <= 1 && dataitem.nDataType != 1)
                                                        nData *= 16;
                                                    newreportAllConfig.sSourceAdd = sAddress[dataitem.nDesType] + dataitem.nDesOff +
                                                                                    '-' + sAddress[dataitem.nDesType] +
                                                                                    (dataitem.nDesOff + nData - 1);
                                                    nData = dataitem.nNumber;
                                                    if (dataitem.nDataType == 1 && nMode > 0)
                                                    {
                                                        nData = (nData + 15) / 16;
                                                    }
                                                    nCount = 0;
                                                    if (dataitem.nDesType <= 1 && dataitem.nDataType != 1)
                                                    {
                                                        nIndex = 16;
                                                    }
                                                    else
                                                    {
                                                        nIndex = 1;
                                                    }
                                                    for (; nCount < nData; nCount++)
                                                    {
                                                        ReprotAddr raddr = new ReprotAddr();
                                                        raddr.sSourceAdd = sAddress[dataitem.nDesType] + (dataitem.nDesOff + nCount * nIndex);
                                                        if (nMode > 0 || dataitem.nDataType != 1)
                                                        {
                                                            if (dataitem.nDesType <= 1)
                                                            {
                                                                raddr.sSourceAdd = raddr.sSourceAdd + '-' + sAddress[dataitem.nDesType] + (dataitem.nDesOff + (nCount + 1) * nIndex - 1);
                                                            }
                                                        }
                                                        newreportAllConfig.reportAddr.Add(raddr);
                                                    }
                                                    break;
                                                // Ethernet protocols 7 and 10 repeat serial protocol
                                                // 6.
                                                case 7:
                                                case 10:
                                                    newreportAllConfig.sSourceAdd = m_s30DType[dataitem.nDesType];
                                                    if (dataitem.nDesType == 0)
                                                    {
                                                        newreportAllConfig.sSourceAdd =
                                                            newreportAllConfig.sSourceAdd +
                                                            dataitem.nDesOff.ToString("X");
                                                        if (dataitem.nDataType != 1) nData *= 16;
                                                        sNum = (dataitem.nDesOff + nData - 1).ToString("X");
                                                    }
                                                    else
                                                    {
                                                        newreportAllConfig.sSourceAdd =
                                                            newreportAllConfig.sSourceAdd + dataitem.nDesOff;
                                                        if (dataitem.nDataType != 1 && dataitem.nDesType <= 1)
                                                        {
                                                            nData *= 16;
                                                        }
                                                        sNum = (dataitem.nDesOff + nData - 1).ToString();
                                                    }
                                                    newreportAllConfig.sSourceAdd = newreportAllConfig.sSourceAdd + '-' + m_s30DType[dataitem.nDesType] +
                                                                                    sNum;
                                                    if (dataitem.nDesType == 0 && nData > 1)
                                                    {
                                                        if (isNumberic(dataitem.nDataOff.ToString("X"), 5))
                                                        {
                                                            newreportAllConfig.sSourceAddlist =
                                                                "FX系列第三方地址八进制显示:";

                                                            newreportAllConfig.sSourceAddlist =
                                                                newreportAllConfig.sSourceAddlist +
                                                                sAddress[dataitem.nDataType] +
                                                                dataitem.nDataOff.ToString("X") + "-" +
                                                                sAddress[dataitem.nDataType] +
                                                                Convert.ToString(
                                                                    Convert.ToInt32(
                                                                        dataitem.nDataOff.ToString("X"), 8) +
                                                                    nData - 1, 8);
                                                        }
                                                    }
                                                    nCount = 0;
                                                    nData = dataitem.nNumber;
                                                    if (dataitem.nDataType == 1 && nMode != 0)
                                                    {
                                                        nData = (dataitem.nNumber + 15) / 16;
                                                    }
                                                    nIndex = 1;
                                                    if (dataitem.nDesType <= 1)
                                                    {
                                                        nIndex = 16;
                                                    }
                                                    for (; nCount < nData; nCount++)
                                                    {
                                                        ReprotAddr raddr = new ReprotAddr();
                                                        raddr.sSourceAdd = m_s30DType[dataitem.nDesType];
                                                        if (dataitem.nDesType == 0)
                                                        {
                                                            raddr.sSourceAdd = raddr.sSourceAdd +
                                                                               (dataitem.nDesOff + nCount * nIndex)
                                                                               .ToString("X");
                                                            sNum = (dataitem.nDesOff + (nCount + 1) * nIndex - 1)
                                                                .ToString("X");
                                                        }
                                                        else
                                                        {
                                                            raddr.sSourceAdd = raddr.sSourceAdd +
                                                                               (dataitem.nDesOff +
                                                                                nCount * nIndex);
                                                            sNum = (dataitem.nDesOff + (nCount + 1) * nIndex - 1)
                                                                .ToString();
                                                        }
                                                        if (nMode > 0 || dataitem.nDataType != 1)
                                                        {
                                                            if (dataitem.nDesType <= 1)
                                                            {
                                                                raddr.sSourceAdd =
                                                                    raddr.sSourceAdd + '-' +
                                                                    m_s30DType[dataitem.nDesType] + sNum;
                                                            }
                                                        }
                                                        newreportAllConfig.reportAddr.Add(raddr);
                                                    }
                                                    break;
                                                // Ethernet protocols 8 and 12 repeat the octal
                                                // format of serial protocols 0 and 1.
                                                case 8:
                                                case 12:
                                                    newreportAllConfig.sSourceAdd = m_s30DType[dataitem.nDesType] +
                                                                                    dataitem.nDesOff;
                                                    if (dataitem.nDesType <= 0)
                                                    {
                                                        if (dataitem.nDataType != 1) nData *= 16;
                                                        sNum = Convert.ToString(
                                                           Convert.ToInt32(dataitem.nDesOff.ToString(), 8) +
                                                           nData - 1, 8);
                                                    }
                                                    else
                                                    {
                                                        if (dataitem.nDataType != 1 && dataitem.nDesType <= 1)
                                                        {
                                                            nData *= 16;
                                                        }
                                                        sNum = (dataitem.nDesOff + nData - 1).ToString();
                                                    }
                                                    newreportAllConfig.sSourceAdd = newreportAllConfig.sSourceAdd + '-' +
                                                                                    m_s30DType[dataitem.nDesType] +
                                                                                    sNum;
                                                    nCount = 0;
                                                    nData = dataitem.nNumber;
                                                    if (dataitem.nDataType == 1 && nMode > 0)
                                                    {
                                                        nData = (dataitem.nNumber + 15) / 16;
                                                    }
                                                    // The stride is 16 addresses, except for
                                                    // single-point rows: nDataType 1 with nMode 0 or
                                                    // below.
                                                    nIndex = 16;
                                                    if (dataitem.nDataType == 1 && nMode <= 0)
                                                    {
                                                        nIndex = 1;
                                                    }
                                                    for (; nCount < nData; nCount++)
                                                    {
                                                        ReprotAddr raddr = new ReprotAddr();
                                                        raddr.sSourceAdd = m_s30DType[dataitem.nDesType];
                                                        if (dataitem.nDesType <= 0)
                                                        {
                                                            raddr.sSourceAdd = raddr.sSourceAdd +
                                                                               Convert.ToString(
                                                                                   Convert.ToInt32(
                                                                                       dataitem.nDesOff.ToString(),
                                                                                       8) + nCount * nIndex, 8);
                                                            sNum = Convert.ToString(
                                                                Convert.ToInt32(dataitem.nDesOff.ToString(), 8) +
                                                                (nCount + 1) * nIndex - 1, 8);
                                                        }
                                                        else
                                                        {
                                                            raddr.sSourceAdd = raddr.sSourceAdd +
                                                                               (dataitem.nDesOff + nCount * nIndex);
                                                            sNum = (dataitem.nDesOff +
                                                                    (nCount + 1) * nIndex - 1).ToString();
                                                        }
                                                        if (dataitem.nDataType != 1 || nMode > 0)
                                                        {
                                                            if (dataitem.nDesType <= 1)
                                                            {
                                                                raddr.sSourceAdd =
                                                                    raddr.sSourceAdd + '-' +
                                                                    m_s30DType[dataitem.nDesType] + sNum;
                                                            }
                                                        }
                                                        newreportAllConfig.reportAddr.Add(raddr);
                                                    }
                                                    break;
                                                // Ethernet protocol 9 repeats serial protocol 5's
                                                // format, with the same nDesType + 1 table index.
                                                case 9:
                                                    if (dataitem.nDataType != 1 && dataitem.nDesType <= 2)
                                                        nData *= 16;
                                                    if (dataitem.nDesType <= 2)
                                                    {
                                                        newreportAllConfig.sSourceAdd =
                                                            m_sMewtocolType[dataitem.nDesType + 1];
                                                        if (dataitem.nDesOff > 0)
                                                        {
                                                            newreportAllConfig.sSourceAdd =
                                                                newreportAllConfig.sSourceAdd + dataitem.nDesOff;
                                                        }
                                                        newreportAllConfig.sSourceAdd =
                                                            newreportAllConfig.sSourceAdd + dataitem.nDesOff2.ToString("X1");
                                                        sNum = "";
                                                        if (dataitem.nDesOff + (dataitem.nDesOff2 + nData - 1) / 16 >
                                                            0)
                                                        {
                                                            sNum = sNum +
                                                                   (dataitem.nDesOff +
                                                                    (dataitem.nDesOff2 + nData - 1) / 16);
                                                        }
                                                        sNum = sNum + ((dataitem.nDesOff2 + nData - 1) % 16).ToString("X1");
                                                    }
                                                    else
                                                    {
                                                        newreportAllConfig.sSourceAdd =
                                                            m_sMewtocolType[dataitem.nDesType + 1] + dataitem.nDesOff;
                                                        sNum = (dataitem.nDesOff + nData - 1).ToString();
                                                    }
                                                    newreportAllConfig.sSourceAdd = newreportAllConfig.sSourceAdd + '-' + m_sMewtocolType[dataitem.nDesType + 1] +
                                                                                    sNum;
                                                    nCount = 0;
                                                    nData = dataitem.nNumber;
                                                    if (dataitem.nDataType == 1 && nMode != 0)
                                                    {
                                                        nData = (dataitem.nNumber + 15) / 16;
                                                    }
                                                    for (; nCount < nData; nCount++)
                                                    {
                                                        ReprotAddr raddr = new ReprotAddr();
                                                        raddr.sSourceAdd = m_sMewtocolType[dataitem.nDesType + 1];
                                                        if (dataitem.nDesType <= 2)
                                                        {
                                                            if (dataitem.nDesOff + nCount > 0)
                                                            {
                                                                raddr.sSourceAdd = raddr.sSourceAdd + (dataitem.nDesOff + nCount);
                                                            }
                                                            raddr.sSourceAdd = raddr.sSourceAdd + dataitem.nDesOff2.ToString("X1");
                                                        }
                                                        else
                                                        {
                                                            raddr.sSourceAdd = raddr.sSourceAdd + (dataitem.nDesOff + nCount);
                                                        }
                                                        if (dataitem.nDesType <= 2)
                                                        {
                                                            if (nMode > 0 || dataitem.nDataType != 1)
                                                            {
                                                                raddr.sSourceAdd =
                                                                    raddr.sSourceAdd + '-' + m_sMewtocolType[dataitem.nDesType + 1];
                                                                if (dataitem.nDesOff + nCount > 0)
                                                                {
                                                                    raddr.sSourceAdd = raddr.sSourceAdd + (dataitem.nDesOff + nCount);
                                                                }
                                                                raddr.sSourceAdd =
                                                                raddr.sSourceAdd + (dataitem.nDesOff2 + 15 & 0xF).ToString("X1");
                                                            }
                                                        }
                                                        newreportAllConfig.reportAddr.Add(raddr);
                                                    }
                                                    break;
                                                // Unknown Ethernet protocols get blank entries, as
                                                // in the serial default.
                                                default:
                                                    if (dataitem.nErrorFlag >= 1)
                                                    {
                                                        newreportAllConfig.sReport = "错误帧";
                                                    }
                                                    newreportAllConfig.sSourceAdd = "无";
                                                    nCount = 0;
                                                    nData = dataitem.nNumber;
                                                    if (dataitem.nDataType == 1 && nMode > 0)
                                                    {
                                                        nData = (dataitem.nNumber + 15) / 16;
                                                    }
                                                    for (; nCount < nData; nCount++)
                                                    {
                                                        ReprotAddr raddr = new ReprotAddr();
                                                        raddr.sSourceAdd = "";
                                                        newreportAllConfig.reportAddr.Add(raddr);
                                                    }
                                                    break;
                                            }
                                            break;
                                        // Group 5 labels nDataType 0 as MDO and 1 as MAO. The
                                        // source is shown as a 4 * nDesType digit plus a
                                        // four-digit offset, and nDesType 0 with nDataType 1 is
                                        // scaled by 16.
                                        case 5:
                                            sRAddress[0] = "MDO";
                                            sRAddress[1] = "MAO";
                                            if (dataitem.nDesType <= 0 && dataitem.nDataType == 1)
                                                nData *= 16;
                                            newreportAllConfig.sSourceAdd = (dataitem.nDesType * 4) + dataitem.nDesOff.ToString("D4");
                                            newreportAllConfig.sSourceAdd = newreportAllConfig.sSourceAdd + '-' +
                                                                            (dataitem.nDesType * 4) +
                                                                            (dataitem.nDesOff + nData - 1).ToString("D4");
                                            break;
                                    }

                                    // Main-module PLC range: points are MDO bits for type 0 in
                                    // group 5 and for type 1 in the other groups, counted in words
                                    // from m_AllCfgItem.nMDOStart. All other types are MAO words
                                    // from nMAOStart. nDataOff is 1-based.
                                    if ((m == 5))
                                    {
                                        if (dataitem.nDataType == 0)
                                        {
                                            // Bits map to words by / 16: nMDOStart 100, nDataOff
                                            // 20 and 40 points give 100 + 19 / 16 = 101 to 100 +
                                            // 58 / 16 = 103.
                                            newreportAllConfig.sPLCAddr =
                                                (m_AllCfgItem.nMDOStart + (dataitem.nDataOff - 1) / 16)
                                                .ToString();
                                            newreportAllConfig.sPLCAddr = newreportAllConfig.sPLCAddr + '-' +
                                                                          (m_AllCfgItem.nMDOStart +
                                                                           (dataitem.nDataOff - 1 + dataitem.nNumber - 1) / 16);
                                        }
                                        else
                                        {
                                            // MAO uses one word per point: nMAOStart 500, nDataOff
                                            // 1 and 4 points give 500-503.
                                            newreportAllConfig.sPLCAddr =
                                                (m_AllCfgItem.nMAOStart + (dataitem.nDataOff - 1)).ToString();
                                            newreportAllConfig.sPLCAddr = newreportAllConfig.sPLCAddr + '-' +
                                                                          (m_AllCfgItem.nMAOStart +
                                                                           (dataitem.nDataOff - 1 + dataitem.nNumber - 1));
                                        }
                                    }
                                    else if (dataitem.nDataType == 1)
                                    {
                                        newreportAllConfig.sPLCAddr = (m_AllCfgItem.nMDOStart + (dataitem.nDataOff - 1) / 16)
                                            .ToString();
                                        newreportAllConfig.sPLCAddr = newreportAllConfig.sPLCAddr + '-' +
                                                                      (m_AllCfgItem.nMDOStart + (dataitem.nDataOff - 1 + dataitem.nNumber - 1) / 16);
                                    }
                                    else
                                    {
                                        newreportAllConfig.sPLCAddr = (m_AllCfgItem.nMAOStart + (dataitem.nDataOff - 1)).ToString();
                                        newreportAllConfig.sPLCAddr = newreportAllConfig.sPLCAddr + '-' + (m_AllCfgItem.nMAOStart + (dataitem.nDataOff - 1 + dataitem.nNumber - 1));
                                    }
                                    // The destination names the main-module area through
                                    // sRAddress, from nDataOff to nDataOff + nNumber - 1.
                                    newreportAllConfig.sDesAddr = "主模块," +
                                                                  sRAddress[dataitem.nDataType] + dataitem.nDataOff;
                                    newreportAllConfig.sDesAddr = newreportAllConfig.sDesAddr + '-' +
                                                                  sRAddress[dataitem.nDataType] +
                                                                  (dataitem.nDataOff + dataitem.nNumber - 1);
                                    // For groups 1 to 4, nDataType 0 goes to the local data area
                                    // instead, and the PLC text becomes the same range with the
                                    // digit 4: nDataOff 10 with 3 points gives "40010-40012".
                                    if (dataitem.nDataType == 0 && m <= 4)
                                    {
                                        newreportAllConfig.sDesAddr = "本地数据,4" + dataitem.nDataOff.ToString("D4");
                                        newreportAllConfig.sDesAddr = newreportAllConfig.sDesAddr + "-4" + (dataitem.nDataOff + dataitem.nNumber - 1).ToString("D4");
                                        newreportAllConfig.sPLCAddr = "4" + dataitem.nDataOff.ToString("D4") + "-4" +
                                                                      (dataitem.nDataOff + dataitem.nNumber - 1).ToString("D4");
                                    }
                                    // Groups 2 and 4 replace the source range built above with
                                    // "无".
                                    if (m == 2 || m == 4)
                                    {
                                        newreportAllConfig.sSourceAdd = "无";
                                    }

                                    // nIndex is the data type whose points are MDO bits: 1 for
                                    // groups 1 to 4, 0 for group 5.
                                    nIndex = 1;
                                    if (m == 5)
                                    {
                                        nIndex = 0;
                                    }

                                    nCount = 0;
                                    for (; nCount < newreportAllConfig.reportAddr.Count; nCount++)
                                    {
                                        ReprotAddr lraddr = newreportAllConfig.reportAddr[nCount];
                                        if (dataitem.nDataType == nIndex)
                                        {
                                            // In mode 0 each entry is one bit, shown as word_bit:
                                            // nMDOStart 100, nDataOff 20 and entry 3 give (19 + 3)
                                            // / 16 = 1 and 22 & 0xF = 6, so "101_6".
                                            if (nMode == 0)
                                            {
                                                lraddr.sPLCAddr = (m_AllCfgItem.nMDOStart + (dataitem.nDataOff - 1 + nCount) / 16) +
                                                                  "_" +
                                                                  ((dataitem.nDataOff - 1 + nCount) & 0xF);
                                            }
                                            else
                                            {
                                                // Otherwise each entry is a whole MDO word, counted
                                                // from the word that holds nDataOff.
                                                lraddr.sPLCAddr = (m_AllCfgItem.nMDOStart +
                                                                  (dataitem.nDataOff - 1) / 16 + nCount).ToString();
                                            }
                                        }
                                        else
                                        {
                                            // MAO entries are one word each, starting at nMAOStart
                                            // + nDataOff - 1.
                                            lraddr.sPLCAddr = (m_AllCfgItem.nMAOStart +
                                                              (dataitem.nDataOff - 1) + nCount).ToString();
                                        }
                                        // Local data entries replace the PLC text with the local
                                        // address, one per entry.
                                        if (dataitem.nDataType == 0 && m <= 4)
                                        {
                                            lraddr.sDesAddr = "本地数据,4" + (dataitem.nDataOff + nCount).ToString("D4");
                                            lraddr.sPLCAddr = "4" + (dataitem.nDataOff + nCount).ToString("D4");

                                            // Group 1 with nProtocol 9 and more than one entry
                                            // labels each entry as two local addresses, starting
                                            // at nDataOff + 2 * index.
                                            if (m == 1 && dataitem.nProtocol == 9 && newreportAllConfig.reportAddr.Count > 1)
                                            {

                                                lraddr.sDesAddr = "本地数据,4" + (dataitem.nDataOff + nCount * 2).ToString("D4");
                                                lraddr.sDesAddr =
                                                    lraddr.sDesAddr + "-4" + (dataitem.nDataOff + nCount * 2 + 1).ToString("D4");
                                                lraddr.sPLCAddr = "4" + (dataitem.nDataOff + nCount * 2).ToString("D4");
                                                lraddr.sPLCAddr = lraddr.sPLCAddr + "-4" +
                                                                  (dataitem.nDataOff + nCount * 2 + 1).ToString("D4");
                                            }
                                        }
                                        else if (nMode > 0 && dataitem.nDataType == 1 && m <= 4)
                                        {
                                            // Packed MDO entries cover 16 points each: nDataOff 1,
                                            // entry 1 shows MDO17-MDO32.
                                            lraddr.sDesAddr = "主模块," +
                                                              sRAddress[dataitem.nDataType];
                                            lraddr.sDesAddr = lraddr.sDesAddr +
                                                              (dataitem.nDataOff + nCount * 16);
                                            lraddr.sDesAddr = lraddr.sDesAddr + '-' +
                                                              sRAddress[dataitem.nDataType] +
                                                              (dataitem.nDataOff +
                                                               (nCount + 1) * 16 - 1);
                                        }
                                        else
                                        {
                                            // Otherwise each entry names one point, nDataOff +
                                            // index.
                                            lraddr.sDesAddr = "主模块," +
                                                              sRAddress[dataitem.nDataType];
                                            lraddr.sDesAddr = lraddr.sDesAddr +
                                                              (dataitem.nDataOff + nCount);
                                        }
                                    }
                                }
                            }
                        }
                        // Runs after the ranges and entry labels are set, so GetAllPlcAddr sees
                        // the final row; rows that left through a continue miss this step.
                        newreportAllConfig.sAllPLCAddr = GetAllPlcAddr(newreportAllConfig);
                        // The remarks join the IP/station text and the octal-display line. A null
                        // sSourceAddlist adds nothing, because string concatenation treats null as
                        // empty.
                        newreportAllConfig.sRemarks = newreportAllConfig.sIPAndStation + newreportAllConfig.sSourceAddlist;
                    }
                }
            }
        }
    }
}
