/*-----------------------------------------------------------
 * 三菱PLC 30版水平标准的 Protocol打包数据格式
 * 数据格式都包括描述和数据区域
 * 多种Framedata数据拼接成真正的字符数据帧
-----------------------------------------------------------*/

using System;
using System.Windows;
using System.Windows.Controls;

using System.Text;

namespace EBOX
{
    /// <summary>
    /// NetStandard.xaml 的交互逻辑
    /// </summary>

    public partial class NetStandardPro : Window
    {
        //三菱PLC 30版水平标准的协议属性赋值方法

        //水平指令
        /*
        函数的功能:具体到Item节点的打包
         * 打包成发送和返回的 数据属性 显示在ListView中
         * 打包成发送和返回的 字符数据 显示在Equipment_p2p.cs中
        */
        public void Update30_2MCE71Protocol(FrameDataItem item)
        {
            // number is the count written into the frame's two-byte data-length field, and iByte
            // is how many data-area byte attributes are added after the fixed header. Each sizing
            // branch below sets both. If no case matches, both stay 0.
            int number = 0;
            int iByte = 0;
            // These are running attribute indices for the send list and the receive list. They
            // grow by one for each attribute added, so header, data, end and checksum attributes
            // of one item get consecutive nAttrNum values.
            int iAttrNum = 0;
            int iRcvAttrNum = 0;
            int iStartAttrNum = 0;
            int i;

            // These are the type and offset stamped on every data-area attribute. They are picked
            // after the frame is built, from either the data side or the destination side of the
            // item.
            int typeMem = 0;
            int offMem = 0;

            string sDataValue = "";
            string sData = "";

            string sRcvData = "";
            string sDataContent = "";
            string sRcvDataContent = "";
            string sInLine = "";

            string[] Adu30 = new string[50];
            string[] RcvAdu30 = new string[50];
            try
            {
                //-----------------------------------------------------
                // 完成发送字符的拼包
                //-----------------------------------------------------


                //三菱水平指令的打包格式		
                sDataContent = "副标题,副标题,网络编号,PLC编号,IO编号,IO编号,站编号,请求长度,请求长度,CPU定时器,CPU定时器,命令,命令,子命令,子命令,元件地址,元件地址,元件地址,元件类型,数据长度,数据长度,,,,,,,";
                // The split gives 21 labels followed by empty entries. Label i names byte i of the
                // send header, so the label order must stay in step with the order in which sData
                // is appended.
                Adu30 = sDataContent.Split(',');
                // The receive labels cover the eleven bytes of the response header: six leading
                // bytes, the station, two length bytes and two end-code bytes. Empty entries
                // follow.
                sRcvDataContent = "副标题,副标题,网络编号,PLC编号,IO编号,IO编号,站编号,请求长度,请求长度,结束代码,结束代码,,,,,,,";
                RcvAdu30 = sRcvDataContent.Split(',');


                // Both objects are replaced by a new DataInfo inside every loop, so these first
                // instances are never added to a list.
                DataInfo attr = new DataInfo();       //创建一个DataInfo类的对象,这个相当于对listView中的内容项赋值
                DataInfo Rcvattr = new DataInfo();

                // These six bytes fill header indices 0 to 5, labelled subheader, subheader,
                // network number, PLC number, IO number, IO number. The response starts with its
                // own six bytes under the same labels.
                sData = "500000FFFF03";
                sRcvData = "D00000FFFF03";

                // The station number goes into both frames as one byte of two uppercase hex
                // digits. For example, nStation 1 gives "01" and nStation 255 gives "FF".
                sData += item.nStation.ToString("X2");
                sRcvData += item.nStation.ToString("X2");

                item.nCopyFlags = 1;

                // This is the path commented as a new collection, taken when nStatus is 0. Its
                // request has no data area, and the values come back in the response.
                if (0 == item.nStatus)				//新采水平指令
                {
                    // Clearing both end strings makes nDataEndLen and nRcvDataEndLen come out 0
                    // further down, so the end-marker loops add no attributes for this item.
                    item.sRcvDataEnd = "";
                    item.sDataEnd = "";
                    // The length is written low byte first and counts the 12 bytes after it: timer
                    // 2, command 2, subcommand 2, address 3, device 1 and count 2. The other path
                    // writes iByte + 12 in the same form, so "0C00" is that value with no data
                    // bytes.
                    sData += "0C001000";
                    // These fill header indices 11 and 12, labelled command. The nonzero-status
                    // path writes different command bytes.
                    sData += "0104";
                    //重新计算指令长度
                    if (1 == m_NetItem.nMode)
                    {
                        // In mode 1, the count and subcommand come from nDataType, while the
                        // address and device byte below come from the destination fields nDesOff
                        // and nDesType.
                        switch (item.nDataType)          //数据类型
                        {
                            case 1:										//位类型
                                // Bit data whose count is not a multiple of 16 is sent in bit
                                // units, one data byte per point. For example, nNumber 20 gives
                                // number 20, iByte 20 and subcommand "0100".
                                if (0 != item.nNumber % 16)
                                {
                                    number = item.nNumber;
                                    iByte = number;
                                    sData += "0100";
                                }
                                else
                                {
                                    // When the count is a multiple of 16, it is sent as whole
                                    // words. nNumber 32 gives number (32+15)/16 = 2, iByte 4 and
                                    // subcommand "0000". In this branch the +15 never changes the
                                    // quotient.
                                    number = (item.nNumber + 15) / 16;
                                    iByte = number * 2;
                                    sData += "0000";
                                }
                                break;
                            // Types 0 and 2 fall into the word case, with two data bytes per
                            // counted unit. For example, nNumber 10 gives number 10 and iByte 20.
                            case 0:
                            case 2:					//字类型
                                sData += "0000";
                                number = item.nNumber;
                                iByte = number * 2;
                                break;
                        }
                        // The address takes three bytes, least significant first. For example,
                        // nDesOff 1000 (0x3E8) gives "E8", "03", "00". Bits above 24 are dropped
                        // by the masks.
                        sData += (item.nDesOff & 0xff).ToString("X2");
                        sData += ((item.nDesOff >> 8) & 0xff).ToString("X2");
                        sData += ((item.nDesOff >> 16) & 0xff).ToString("X2");
                        // This picks the single device byte for the destination. Any nDesType
                        // other than 0, 1 or 2 leaves sInLine empty, and then no device byte is
                        // appended.
                        switch (item.nDesType)
                        {
                            case 0:									//位类型
                                sInLine = "9D";
                                break;
                            case 1:									//位类型
                                sInLine = "90";
                                break;
                            case 2:
                                sInLine = "A8";
                                break;
                        }
                    }
                    else
                    {
                        // In other modes the sizing follows nDesType, and the address and device
                        // byte come from nDataOff and nDataType. This is the reverse of mode 1.
                        switch (item.nDesType)
                        {
                            case 0:									//位类型
                                // Only bit destinations with nCloudType 0 can use bit units. With
                                // any other nCloudType, the count is sent as words.
                                if (0 == item.nCloudType)	   //小循位
                                {
                                    if (0 != item.nNumber % 16)
                                    {
                                        sData += "0100";
                                        number = item.nNumber;
                                        iByte = number;
                                    }
                                    else
                                    {
                                        sData += "0000";
                                        number = (item.nNumber + 15) / 16;
                                        iByte = number * 2;
                                    }
                                }
                                else
                                {
                                    sData += "0000";
                                    number = item.nNumber;
                                    iByte = number * 2;
                                }
                                break;
                            case 1:									//位类型
                                sData += "0000";
                                number = item.nNumber;
                                iByte = number * 2;
                                break;
                            // For nDesType 2 the count is doubled before the byte size is taken.
                            // nNumber 3 gives number 6 and iByte 12.
                            case 2:
                                sData += "0000";
                                number = item.nNumber * 2;
                                iByte = number * 2;
                                break;
                        }
                        // Type 9 shifts the offset by 200 before it is split into three bytes. For
                        // example, nDataOff 5 becomes 205, written "CD", "00", "00". Type 8 uses
                        // the plain offset with the same device byte.
                        if (9 == item.nDataType)
                        {
                            sData += (item.nDataOff + 200 & 0xff).ToString("X2");
                            sData += ((item.nDataOff + 200 >> 8) & 0xff).ToString("X2");
                            sData += ((item.nDataOff + 200 >> 16) & 0xff).ToString("X2");
                        }
                        else
                        {
                            sData += (item.nDataOff & 0xff).ToString("X2");
                            sData += ((item.nDataOff >> 8) & 0xff).ToString("X2");
                            sData += ((item.nDataOff >> 16) & 0xff).ToString("X2");
                        }

                        // This maps nDataType 0 to 10 onto one device byte each. Types 8 and 9
                        // share a byte and differ only by the +200 offset above. An unmatched type
                        // leaves sInLine empty.
                        switch (item.nDataType)          //数据类型
                        {
                            case 0:										//位类型
                                sInLine = "9C";
                                break;
                            case 1:										//位类型
                                sInLine = "9D";
                                break;
                            case 2:
                                sInLine = "98";
                                break;
                            case 3:
                                sInLine = "92";
                                break;
                            case 4:										//位类型
                                sInLine = "90";
                                break;
                            case 5:										//位类型
                                sInLine = "AF";
                                break;
                            case 6:
                                sInLine = "A8";
                                break;
                            case 7:										//定时器触点线圈
                                sInLine = "C2";
                                break;
                            case 8:										//计数器触点线圈
                                sInLine = "C5";
                                break;
                            case 9:										//计数器线圈
                                sInLine = "C5";
                                break;
                            case 10:
                                sInLine = "B4";
                                break;
                        }
                    }
                    // The request ends with the device byte and the two-byte count, low byte
                    // first. For example, number 20 gives "14", "00", and number 300 gives "2C",
                    // "01".
                    sData += sInLine;
                    sData += (number & 0xff).ToString("X2");
                    sData += ((number >> 8) & 0xff).ToString("X2");
                    // The expected response length counts the two end-code bytes plus the returned
                    // data. With iByte 20 it is 22, written "16" then "00" under the two length
                    // labels.
                    sRcvData += ((iByte + 2) & 0xff).ToString("X2");
                    sRcvData += (((iByte + 2) >> 8)).ToString("X2");
                    // These fill the two end-code positions of the expected response.
                    sRcvData += "0000";
                }
                else
                {
                    // Any nonzero nStatus takes this path. Its request carries iByte data bytes
                    // after the header, and its response holds only the end code.
                    item.sRcvDataEnd = "";
                    item.sDataEnd = "";
                    // In mode 1 the size comes from nDesType, but the address and device byte come
                    // from nDataOff and nDataType, the same device table as the read path outside
                    // mode 1.
                    if (1 == m_NetItem.nMode)
                    {
                        switch (item.nDesType)           //数据类型
                        {
                            case 0:										//位类型
                                if (0 == item.nCloudType)	   //小循位
                                {
                                    if (0 != item.nNumber % 16)
                                    {
                                        number = item.nNumber;
                                        iByte = number;
                                    }
                                    else
                                    {
                                        number = (item.nNumber + 15) / 16;
                                        iByte = number * 2;
                                    }
                                }
                                else
                                {
                                    number = item.nNumber;
                                    iByte = number * 2;
                                }
                                break;
                            case 1:										//位类型
                                number = item.nNumber;
                                iByte = number * 2;
                                break;
                            case 2:
                                number = item.nNumber * 2;
                                iByte = number * 2;
                                break;
                        }
                        // The length is the 12 fixed bytes after the length field plus the data
                        // bytes, low byte first. With nDesType 2 and nNumber 3, iByte is 12, so
                        // the length is 24, written "18", "00".
                        sData += (iByte + 12 & 0xff).ToString("X2");
                        sData += ((iByte + 12 >> 8) & 0xff).ToString("X2");
                        // The timer bytes match the read path, while the command bytes differ from
                        // its "0104". Both pairs sit at the same label positions.
                        sData += "1000";
                        sData += "0114";
                        // The bit-unit subcommand is sent only when nDesType is 0 with nCloudType 0
                        // and nNumber is not a multiple of 16, the same test as the length above.
                        // Every other case sends word units.
                        if ((0 == item.nDesType) && (0 == item.nCloudType) && (0 != item.nNumber % 16))
                        {
                            sData += "0100";
                        }
                        else
                        {
                            sData += "0000";
                        }
                        // As in the read path, type 9 adds 200 to the offset before it is split
                        // into three low-first bytes.
                        if (9 == item.nDataType)
                        {
                            sData += (item.nDataOff + 200 & 0xff).ToString("X2");
                            sData += ((item.nDataOff + 200 >> 8) & 0xff).ToString("X2");
                            sData += ((item.nDataOff + 200 >> 16) & 0xff).ToString("X2");
                        }
                        else
                        {
                            sData += (item.nDataOff & 0xff).ToString("X2");
                            sData += ((item.nDataOff >> 8) & 0xff).ToString("X2");
                            sData += ((item.nDataOff >> 16) & 0xff).ToString("X2");
                        }
                        // This device table is the same eleven-entry mapping as in the read path
                        // outside mode 1, so types 8 and 9 again share one byte.
                        switch (item.nDataType)          //数据类型
                        {
                            case 0:										//位类型
                                sInLine = "9C";
                                break;
                            case 1:										//位类型
                                sInLine = "9D";
                                break;
                            case 2:
                                sInLine = "98";
                                break;
                            case 3:
                                sInLine = "92";
                                break;
                            case 4:										//位类型
                                sInLine = "90";
                                break;
                            case 5:										//位类型
                                sInLine = "AF";
                                break;
                            case 6:
                                sInLine = "A8";
                                break;
                            case 7:										//定时器触点线圈
                                sInLine = "C2";
                                break;
                            case 8:										//计数器触点线圈
                                sInLine = "C5";
                                break;
                            case 9:										//计数器线圈
                                sInLine = "C5";
                                break;
                            case 10:
                                sInLine = "B4";
                                break;
                        }
                    }
                    else if (2 == m_NetItem.nMode)
                    {
                        // Mode 2 sizes from nDesType exactly like mode 1. The two modes differ in
                        // the address and device steps that follow.
                        switch (item.nDesType)           //数据类型
                        {
                            case 0:										//位类型
                                if (0 == item.nCloudType)	   //小循位
                                {
                                    if (0 != item.nNumber % 16)
                                    {
                                        number = item.nNumber;
                                        iByte = number;
                                    }
                                    else
                                    {
                                        number = (item.nNumber + 15) / 16;
                                        iByte = number * 2;
                                    }
                                }
                                else
                                {
                                    number = item.nNumber;
                                    iByte = number * 2;
                                }
                                break;
                            case 1:										//位类型
                                number = item.nNumber;
                                iByte = number * 2;
                                break;
                            case 2:
                                number = item.nNumber * 2;
                                iByte = number * 2;
                                break;
                        }
                        sData += (iByte + 12 & 0xff).ToString("X2");
                        sData += ((iByte + 12 >> 8) & 0xff).ToString("X2");
                        sData += "1000";
                        sData += "0114";
                        // Bit units are chosen under exactly the conditions that made iByte equal
                        // the count above. Every other case sends word units.
                        if ((0 == item.nDesType) && (0 == item.nCloudType) && (0 != item.nNumber % 16))
                        {
                            sData += "0100";
                        }
                        else
                        {
                            sData += "0000";
                        }
                        // Mode 2 uses nDataOff as is, without the +200 shift for type 9 that the
                        // other data-side branches apply.
                        sData += (item.nDataOff & 0xff).ToString("X2");
                        sData += ((item.nDataOff >> 8) & 0xff).ToString("X2");
                        sData += ((item.nDataOff >> 16) & 0xff).ToString("X2");
                        // Mode 2 has its own five-entry device table keyed by nDataType. Values
                        // above 4 leave sInLine empty, and so do values the table does not list.
                        switch (item.nDataType)          //数据类型
                        {
                            case 0:										//位类型
                                sInLine = "9D";
                                break;
                            case 1:										//位类型
                                sInLine = "90";
                                break;
                            case 2:
                                sInLine = "A8";
                                break;
                            case 3:
                                sInLine = "C2";
                                break;
                            case 4:										//位类型
                                sInLine = "C5";
                                break;
                        }
                    }
                    else
                    {
                        // In the remaining modes, sizing follows nDataType as in the read path of
                        // mode 1. Bit type 1 uses bit units only when the count is not a multiple
                        // of 16.
                        switch (item.nDataType)          //数据类型
                        {
                            case 1:										//位类型
                                if (0 != item.nNumber % 16)
                                {
                                    number = item.nNumber;
                                    iByte = number;
                                }
                                else
                                {
                                    number = (item.nNumber + 15) / 16;
                                    iByte = number * 2;
                                }
                                break;
                            case 0:
                            case 2:					//字类型
                                number = item.nNumber;
                                iByte = number * 2;
                                break;
                        }
                        // With nDataType 1 and nNumber 20, iByte is 20, so the length is 32,
                        // written "20", "00". With nDataType 2 and nNumber 10, iByte is 20 as
                        // well.
                        sData += (iByte + 12 & 0xff).ToString("X2");
                        sData += ((iByte + 12 >> 8) & 0xff).ToString("X2");
                        sData += "1000";
                        sData += "0114";
                        // The subcommand test repeats the sizing test above, so the bit-unit
                        // marker and the one-byte-per-point size always agree.
                        if ((1 == item.nDataType) && (0 != item.nNumber % 16))
                        {
                            sData += "0100";
                        }
                        else
                        {
                            sData += "0000";
                        }
                        // Here the address and device byte come from the destination side: three
                        // low-first bytes of nDesOff and the three-entry table on nDesType.
                        sData += (item.nDesOff & 0xff).ToString("X2");
                        sData += ((item.nDesOff >> 8) & 0xff).ToString("X2");
                        sData += ((item.nDesOff >> 16) & 0xff).ToString("X2");
                        switch (item.nDesType)          //数据类型
                        {
                            case 0:										//位类型
                                sInLine = "9D";
                                break;
                            case 1:										//位类型
                                sInLine = "90";
                                break;
                            case 2:
                                sInLine = "A8";
                                break;
                        }
                    }

                    // Every nonzero-status branch shares this tail: device byte, then the count
                    // low byte first. The request header therefore always ends with these three
                    // bytes.
                    sData += sInLine;
                    sData += (number & 0xff).ToString("X2");
                    sData += ((number >> 8) & 0xff).ToString("X2");


                    // The expected response length of 2 covers only the two end-code bytes that
                    // follow, because no data is returned on this path.
                    sRcvData += "02000000";
                }
                // The data-area attributes describe the data side when nStatus is 1 in mode 0, or
                // nStatus is 0 in mode 1. Every other combination describes the destination side.
                if (((1 == item.nStatus) && (0 == m_NetItem.nMode)) ||
                    ((0 == item.nStatus) && (1 == m_NetItem.nMode)))
                {
                    typeMem = item.nDataType;
                    offMem = item.nDataOff;
                }
                else
                {
                    typeMem = item.nDesType;
                    offMem = item.nDesOff;
                }
                // Indices restart at 0 for each call, so nAttrNum numbers attributes within one
                // item only. nFrameNum tells items apart in the shared lists.
                iAttrNum = 0;
                iRcvAttrNum = 0;					//索引号 在View上要调用; 

                // The header string is stored on the item, and its length is counted in bytes, two
                // hex characters each. The read and write paths both give 21 when a device byte
                // was appended.
                item.sDataTop = sData;
                item.nDataTopLen = sData.Length / 2;
                // Each header byte becomes one send attribute that holds its two hex characters
                // and the label at the same index of Adu30.
                for (i = 0; i < item.nDataTopLen; i++)      //Treeview添加业务功能固定指令描述的结果集
                {
                    //添加发送 listview内容
                    attr = new DataInfo();							//声明一个属性变量
                    attr.nFrameSource = m_nType;					//为每一个属性实例化,对序列号赋值
                    attr.nFrameNum = item.nFrameNum;					//为每一个属性实例化,对序列号赋值
                    attr.nAttrNum = iAttrNum;						//为每一个属性实例化,对序列号赋值
                    attr.nFrameType = 0;							//固定区类型
                    attr.nFunc = 0;								//发送区域
                    attr.nCMPflag = 1;										//发送过程参与校验计算,计算和值等
                    // This takes the two characters of byte i. The loop bound nDataTopLen keeps
                    // Substring inside sData because it is the length halved.
                    sDataValue = sData.Substring(i * 2, 2).Trim();	//取出ItemString值的2个字符
                    attr.sDataValue = sDataValue;					//将值赋值给结果集
                    attr.sNote = Adu30[i];							//将结果集中各个属性值对应赋值
                    m_SendAttrList.Add(attr);						//增加到结果集
                    iAttrNum += 1;
                }
                // The response header is stored and split the same way: 11 bytes on both paths,
                // each paired with the label at its index in RcvAdu30.
                item.sRcvDataTop = sRcvData;
                item.nRcvDataTopLen = sRcvData.Length / 2;
                for (i = 0; i < item.nRcvDataTopLen; i++)      //Treeview添加业务功能固定指令描述的结果集
                {
                    //添加接受 listview内容
                    Rcvattr = new DataInfo();
                    Rcvattr.nFrameSource = m_nType;
                    Rcvattr.nFrameNum = item.nFrameNum;					//为每一个属性实例化,对序列号赋值
                    Rcvattr.nAttrNum = iRcvAttrNum;				//为每一个属性实例化,对序列号赋值
                    Rcvattr.nFrameType = 0;						//固定区类型
                    Rcvattr.nFunc = 1;							//接受区域
                    Rcvattr.nCMPflag = 1;										//发送过程参与校验计算,计算和值等
                    sDataValue = sRcvData.Substring(i * 2, 2).Trim();	//取出ItemString值的2个字符
                    Rcvattr.sDataValue = sDataValue;						//将值赋值给结果集
                    Rcvattr.sNote = RcvAdu30[i];								//将结果集中各个属性值对应赋值

                    m_RcvAttrList.Add(Rcvattr);							//增加到结果集
                    iRcvAttrNum = iRcvAttrNum + 1;
                }
                //添加变量数据内容
                if (1 == item.nStatus)
                {
                    // When nStatus is 1, the data area belongs to the request and is appended to
                    // the send list. Its attributes have no value yet, only type, offset, count
                    // and byte length. For any other status it belongs to the response.
                    iStartAttrNum = iAttrNum;
                    for (i = 0; i < iByte; i++)
                    {
                        attr = new DataInfo();							//声明一个属性变量
                        attr.nFrameSource = m_nType;					//为每一个属性实例化,对序列号赋值
                        attr.nFrameNum = item.nFrameNum;					//为每一个属性实例化,对序列号赋值
                        attr.nAttrNum = iAttrNum;					//为每一个属性实例化,对序列号赋值
                        // Every data attribute records the index of the first data byte. After a
                        // 21-byte header this is 21, so iByte 20 fills indices 21 to 40.
                        attr.nStartAttrNum = iStartAttrNum;					//为每一个属性实例化,对序列号赋值
                        attr.nFrameType = 1;							//数据区类型
                        attr.nFunc = 0;								//发送区域
                        attr.nDataType = typeMem;						//数据类型
                        attr.nDataOff = offMem;						//地址偏移
                        attr.nNumber = item.nNumber;					//个数
                        attr.nByteLen = iByte;						//字节长度
                        m_SendAttrList.Add(attr);						//增加到结果集
                        iAttrNum += 1;
                    }
                }
                else
                {
                    // Here the data area follows the 11 response header attributes, so
                    // nStartAttrNum starts at 11.
                    iStartAttrNum = iRcvAttrNum;
                    for (i = 0; i < iByte; i++)      //Treeview添加业务功能固定指令描述的结果集
                    {
                        //添加接受 listview内容
                        Rcvattr = new DataInfo();
                        Rcvattr.nFrameSource = m_nType;
                        Rcvattr.nFrameNum = item.nFrameNum;					//为每一个属性实例化,对序列号赋值
                        Rcvattr.nAttrNum = iRcvAttrNum;				//为每一个属性实例化,对序列号赋值
                        Rcvattr.nStartAttrNum = iStartAttrNum;			//为每一个属性实例化,对序列号赋值
                        Rcvattr.nFrameType = 1;						//数据区类型
                        Rcvattr.nFunc = 1;							//接受区域
                        Rcvattr.nDataType = typeMem;					//数据类型
                        Rcvattr.nDataOff = offMem;					//地址偏移
                        Rcvattr.nNumber = item.nNumber;				//个数
                        Rcvattr.nByteLen = iByte;					//字节长度
                        m_RcvAttrList.Add(Rcvattr);						//增加到结果集
                        iRcvAttrNum += 1;
                    }
                }

                // Only one end-marker label exists. It is safe with the cleared end strings above,
                // where the loops do not run, but an end string longer than one byte would index
                // past it.
                string[] Ade = new string[1];
                Ade[0] = "结束符";							 //先设置本协议没有结束符 
                // The end length is derived from the string cleared at the top of the path, giving
                // 0 for this item.
                item.nDataEndLen = item.sDataEnd.Length / 2;
                for (i = 0; i < item.nDataEndLen; i++)      //Treeview添加业务功能固定指令描述的结果集
                {
                    //添加发送 listview内容
                    attr = new DataInfo();							//声明一个属性变量
                    attr.nFrameSource = m_nType;					//为每一个属性实例化,对序列号赋值
                    attr.nFrameNum = item.nFrameNum;					//为每一个属性实例化,对序列号赋值
                    attr.nAttrNum = iAttrNum;						//为每一个属性实例化,对序列号赋值
                    attr.nFrameType = 0;							//固定区类型
                    attr.nFunc = 0;								//发送区域
                    sDataValue = item.sDataEnd.Substring(i * 2, 2).Trim();	//取出ItemString值的2个字符
                    attr.sDataValue = sDataValue;					//将值赋值给结果集
                    attr.sNote = Ade[i];					        //将结果集中各个属性值对应赋值
                    m_SendAttrList.Add(attr);						//增加到结果集
                    iAttrNum += 1;
                }
                item.nRcvDataEndLen = item.sRcvDataEnd.Length / 2;
                for (i = 0; i < item.nRcvDataEndLen; i++)      //Treeview添加业务功能固定指令描述的结果集
                {
                    //添加接受 listview内容
                    Rcvattr = new DataInfo();
                    Rcvattr.nFrameSource = m_nType;
                    Rcvattr.nFrameNum = item.nFrameNum;					//为每一个属性实例化,对序列号赋值
                    Rcvattr.nAttrNum = iRcvAttrNum;				//为每一个属性实例化,对序列号赋值
                    Rcvattr.nFrameType = 0;						//固定区类型
                    Rcvattr.nFunc = 1;							//接受区域
                    sDataValue = item.sRcvDataEnd.Substring(i * 2, 2).Trim();//取出ItemString值的2个字符
                    Rcvattr.sDataValue = sDataValue;				//将值赋值给结果集
                    Rcvattr.sNote = Ade[i];						//将结果集中各个属性值对应赋值

                    m_RcvAttrList.Add(Rcvattr);						//增加到结果集
                    iRcvAttrNum += 1;
                }
                //描述协议校验
                item.nECCType = 0;
                item.nECCStart = 0;
                item.nECCPos = 0;
                item.nECCEnd = 0;
                // When a checksum type is set, two checksum attributes are appended. nECCPos
                // points at the first of them, and nECCEnd at the last attribute before them.
                if (item.nECCType > 0)
                {
                    item.nECCPos = iAttrNum;
                    // nECCEnd is one less than the checksum position, so the covered range ends on
                    // the final data or end attribute.
                    item.nECCEnd = iAttrNum - 1;
                    iStartAttrNum = iAttrNum;
                    for (i = 0; i < 2; i++)
                    {
                        attr = new DataInfo();							//声明一个属性变量
                        attr.nFrameSource = m_nType;
                        attr.nFrameNum = item.nFrameNum;
                        attr.nAttrNum = iAttrNum;
                        attr.nStartAttrNum = iStartAttrNum;
                        attr.nFrameType = 2;							//校验区类型
                        attr.nFunc = 0;								//发送区域
                        attr.nECCType = item.nECCType;
                        attr.nECCStart = item.nECCStart;
                        attr.nECCEnd = item.nECCEnd;
                        attr.nByteLen = 2;
                        m_SendAttrList.Add(attr);						//增加到结果集
                        iAttrNum += 1;
                    }
                }
                // The response checksum fields are cleared the same way. The block below adds two
                // receive checksum attributes only for a nonzero nRcvECCType.
                item.nRcvECCType = 0;
                item.nRcvECCPos = 0;
                item.nRcvECCStart = 0;
                item.nRcvECCEnd = 0;
                if (0 != item.nRcvECCType)
                {
                    item.nRcvECCPos = iRcvAttrNum;
                    item.nRcvECCEnd = iRcvAttrNum - 1;
                    iStartAttrNum = iRcvAttrNum;
                    for (i = 0; i < 2; i++)
                    {
                        Rcvattr = new DataInfo();
                        Rcvattr.nFrameSource = m_nType;
                        Rcvattr.nFrameNum = item.nFrameNum;
                        Rcvattr.nAttrNum = iRcvAttrNum;
                        Rcvattr.nStartAttrNum = iStartAttrNum;
                        Rcvattr.nFrameType = 2;						//校验区类型
                        Rcvattr.nFunc = 1;							//接受区域
                        Rcvattr.nECCType = item.nRcvECCType;
                        Rcvattr.nECCStart = item.nRcvECCStart;
                        Rcvattr.nECCEnd = item.nRcvECCEnd;
                        Rcvattr.nByteLen = 2;
                        m_RcvAttrList.Add(Rcvattr);						//增加到结果集
                        iRcvAttrNum += 1;
                    }
                }

            }
            catch (Exception e1)
            {
                // Any exception, for example from an index outside a label array, is shown in a
                // message box. Attributes already appended before the throw stay in both lists.
                MessageBox.Show(e1.Message);
            }
        }
        //水平指令
        /*
        函数的功能:具体到Item节点的打包
         * 打包成发送和返回的 数据属性 显示在ListView中
         * 打包成发送和返回的 字符数据 显示在Equipment_p2p.cs中
        */
        public void Update30FXMCProtocol(FrameDataItem item)
        {
            // This buffer is replaced by each GetBytes call, so its initial length of 4 never
            // limits anything.
            byte[] txt=new byte[4];
            int number = 0;
            int iByte = 0;
            int iAttrNum = 0;
            int iRcvAttrNum = 0;
            int iStartAttrNum = 0;
            int i;

            int typeMem = 0;
            int offMem = 0;

            // hexMode holds the element address as eight uppercase hex digits. It goes into the
            // request as text and is later converted character by character.
            string hexMode = "";
            string sDataValue = "";

            string sData = "";
            string sRcvData = "";
            string sDataContent = "";
            // sExLine is always a two-character device name, padded with a space where the name is
            // one letter. sInLine and sData are the first two characters of the request and
            // response, set per path and unit.
            string sInLine = "";
            string sExLine = "";
            string sRcvDataContent = "";

            string[] Adu30 = new string[50];
            string[] RcvAdu30 = new string[50];
            try
            {
                //-----------------------------------------------------
                // 完成发送字符的拼包
                //-----------------------------------------------------

                //三菱FXMC指令的打包格式		
                sDataContent = "副标题,副标题,PLC编号,PLC编号,CPU定时器,CPU定时器,CPU定时器,CPU定时器,元件类型,元件类型,元件类型,元件类型,元件地址,元件地址,元件地址,元件地址,元件地址,元件地址,元件地址,元件地址,数据长度,数据长度,,,,,,";
                // There are 22 labels, one per ASCII character of the request: 2 leading, 2 PLC, 4
                // timer, 4 device, 8 address and 2 count. The two characters of the trailing "00"
                // take empty entries.
                Adu30 = sDataContent.Split(',');
                // The response header has four characters: two leading and two end-code. Its label
                // array has matching entries before the empty ones.
                sRcvDataContent = "副标题,副标题,结束代码,结束代码,,,,,,";
                RcvAdu30 = sRcvDataContent.Split(',');

                DataInfo attr = new DataInfo();       //创建一个DataInfo类的对象,这个相当于对listView中的内容项赋值
                DataInfo Rcvattr = new DataInfo();

                // Both end strings are cleared on every call, so the end-marker loops further down
                // add nothing.
                item.sRcvDataEnd = "";
                item.sDataEnd = "";
                // The flag is set to 1 on every call before the path split, as in the binary
                // method above.
                item.nCopyFlags = 1;

                if (0 == item.nStatus)				//新采水平指令
                {
                    //重新计算指令长度
                    sInLine = "01";
                    // On the nStatus 0 path, the request and response start with "01" and "81".
                    // The bit-unit cases below switch them to "00" and "80".
                    sData = "81";
                    // Mode 1 sizes from nDataType and takes the device and address from the
                    // destination fields, as in the binary method.
                    if (1 == m_NetItem.nMode)
                    {
                        switch (item.nDataType)          //数据类型
                        {
                            case 1:										//位类型
                                // Bit counts that are not a multiple of 16 switch to bit units
                                // with one character per point. nNumber 20 gives number 20 and
                                // iByte 20.
                                if (0 != item.nNumber % 16)
                                {
                                    number = item.nNumber;
                                    iByte = number;
                                    sInLine = "00";
                                    sData = "80";
                                }
                                else
                                {
                                    // Word counts double twice. nNumber 32 bits gives number 2,
                                    // iByte 4 and then 8. The second doubling matches the two
                                    // ASCII characters per binary byte.
                                    number = (item.nNumber + 15) / 16;
                                    iByte = number * 2;
                                    iByte = iByte * 2;
                                }
                                break;
                            case 0:
                            case 2:					//字类型
                                // For word types, nNumber 5 gives number 5, iByte 10 and then 20.
                                number = item.nNumber;
                                iByte = number * 2;
                                iByte = iByte * 2;
                                break;
                        }
                        // The destination picks the device name and the address format. For Y the
                        // decimal digits are read as octal, and for M and D the value is used
                        // directly.
                        switch (item.nDesType)
                        {
                            case 0:									//位类型
                                // The decimal form of the offset is parsed as base 8. nDesOff 17
                                // gives 15, written "0000000F". An offset containing the digit 8
                                // or 9 throws a FormatException, which ends up in the catch below.
                                hexMode = Convert.ToInt32(item.nDesOff.ToString(), 8).ToString("X8");
                                sExLine = "Y ";
                                break;
                            case 1:									//位类型
                                hexMode = item.nDesOff.ToString("X8");
                                sExLine = "M ";
                                break;
                            case 2:
                                hexMode = item.nDesOff.ToString("X8");
                                sExLine = "D ";
                                break;
                        }
                    }
                    else
                    {
                        // Outside mode 1 the sizing follows nDesType, and the address comes from
                        // the data fields, mirroring the binary method.
                        switch (item.nDesType)
                        {
                            case 0:									//位类型
                                if (0 == item.nCloudType)	   //小循位
                                {
                                    if (0 != item.nNumber % 16)
                                    {
                                        number = item.nNumber;
                                        iByte = number;
                                        sInLine = "00";
                                        sData = "80";
                                    }
                                    else
                                    {
                                        number = (item.nNumber + 15) / 16;
                                        iByte = number * 2;
                                        iByte = iByte * 2;
                                    }
                                }
                                else
                                {
                                    number = item.nNumber;
                                    iByte = number * 2;
                                    iByte = iByte * 2;
                                }
                                break;
                            case 1:									//位类型
                                number = item.nNumber;
                                iByte = number * 2;
                                iByte = iByte * 2;
                                break;
                            case 2:
                                // For nDesType 2 the count is doubled and then the byte size is
                                // doubled twice. nNumber 3 gives number 6, then 12, then 24.
                                number = item.nNumber * 2;
                                iByte = number * 2;
                                iByte = iByte * 2;
                                break;
                        }
                        // This maps nDataType 0 to 10 to a device name. X and Y parse the offset
                        // as octal, and the rest print it in hex. An unmatched type leaves both
                        // hexMode and sExLine empty.
                        switch (item.nDataType)          //数据类型
                        {
                            case 0:										//位类型
                                // X uses the same octal reading as Y. nDataOff 10 means octal 10,
                                // giving "00000008".
                                hexMode = Convert.ToInt32(item.nDataOff.ToString(), 8).ToString("X8");
                                sExLine = "X ";
                                break;
                            case 1:										//位类型
                                hexMode = Convert.ToInt32(item.nDataOff.ToString(), 8).ToString("X8");
                                sExLine = "Y ";
                                break;
                            case 2:
                                hexMode = item.nDataOff.ToString("X8");
                                sExLine = "S ";
                                break;
                            case 3:
                                hexMode = item.nDataOff.ToString("X8");
                                sExLine = "L ";
                                break;
                            case 4:										//位类型
                                hexMode = item.nDataOff.ToString("X8");
                                sExLine = "M ";
                                break;
                            case 5:										//位类型
                                hexMode =item.nDataOff.ToString("X8");
                                sExLine = "R ";
                                break;
                            case 6:
                                hexMode = item.nDataOff.ToString("X8");
                                sExLine = "D ";
                                break;
                            case 7:										//定时器触点线圈
                                hexMode = item.nDataOff.ToString("X8");
                                sExLine = "TN";
                                break;
                            case 8:										//计数器触点线圈
                                hexMode = item.nDataOff.ToString("X8");
                                sExLine = "CN";
                                break;
                            // Type 9 adds 200 before formatting, so nDataOff 5 gives "000000CD"
                            // under the same "CN" name as type 8.
                            case 9:										//计数器线圈
                                hexMode = (item.nDataOff + 200).ToString("X8");
                                sExLine = "CN";
                                break;
                            case 10:
                                hexMode = item.nDataOff.ToString("X8");
                                sExLine = "W ";
                                break;
                        }
                    }
                }
                else
                {
                    // Nonzero nStatus uses "03" and "83", and bit units switch them to "02" and
                    // "82".
                    sInLine = "03";
                    sData = "83";
                    if (1 == m_NetItem.nMode)
                    {
                        // Mode 1 on this path sizes from nDesType and addresses with the full
                        // eleven-entry data-side table.
                        switch (item.nDesType)           //数据类型
                        {
                            case 0:										//位类型
                                if (0 == item.nCloudType)	   //小循位
                                {
                                    if (0 != item.nNumber % 16)
                                    {
                                        number = item.nNumber;
                                        iByte = number;
                                        sInLine = "02";
                                        sData = "82";
                                    }
                                    else
                                    {
                                        number = (item.nNumber + 15) / 16;
                                        iByte = number * 2;
                                        iByte = iByte * 2;
                                    }
                                }
                                else
                                {
                                    number = item.nNumber;
                                    iByte = number * 2;
                                    iByte = iByte * 2;
                                }
                                break;
                            case 1:										//位类型
                                number = item.nNumber;
                                iByte = number * 2;
                                iByte = iByte * 2;
                                break;
                            case 2:
                                number = item.nNumber * 2;
                                iByte = number * 2;
                                iByte = iByte * 2;
                                break;
                        }
                        switch (item.nDataType)          //数据类型
                        {
                            case 0:										//位类型
                                // The octal reading applies to X and Y here as well. A decimal
                                // offset with digits 8 or 9 fails the same way.
                                hexMode = Convert.ToInt32(item.nDataOff.ToString(), 8).ToString("X8");
                                sExLine = "X ";
                                break;
                            case 1:										//位类型
                                hexMode = Convert.ToInt32(item.nDataOff.ToString(), 8).ToString("X8");
                                sExLine = "Y ";
                                break;
                            case 2:
                                hexMode = item.nDataOff.ToString("X8");
                                sExLine = "S ";
                                break;
                            case 3:
                                hexMode = item.nDataOff.ToString("X8");
                                sExLine = "L ";
                                break;
                            case 4:										//位类型
                                hexMode = item.nDataOff.ToString("X8");
                                sExLine = "M ";
                                break;
                            case 5:										//位类型
                                hexMode = item.nDataOff.ToString("X8");
                                sExLine = "R ";
                                break;
                            case 6:
                                hexMode = item.nDataOff.ToString("X8"); 
                                sExLine = "D ";
                                break;
                            case 7:										//定时器触点线圈
                                hexMode = item.nDataOff.ToString("X8"); 
                                sExLine = "TN";
                                break;
                            case 8:										//计数器触点线圈
                                hexMode = item.nDataOff.ToString("X8"); 
                                sExLine = "CN";
                                break;
                            case 9:										//计数器线圈
                                hexMode = (item.nDataOff + 200).ToString("X8");
                                sExLine = "CN";
                                break;
                            case 10:
                                hexMode = item.nDataOff.ToString("X8");
                                sExLine = "W ";
                                break;
                        }
                        
                    }
                    else if (2 == m_NetItem.nMode)
                    {
                        // Mode 2 sizes from nDesType like mode 1 but uses its own six-entry device
                        // table on nDataType.
                        switch (item.nDesType)           //数据类型
                        {
                            case 0:										//位类型
                                if (0 == item.nCloudType)	   //小循位
                                {
                                    if (0 != item.nNumber % 16)
                                    {
                                        number = item.nNumber;
                                        iByte = number;
                                        sInLine = "02";
                                        sData = "82";
                                    }
                                    else
                                    {
                                        number = (item.nNumber + 15) / 16;
                                        iByte = number * 2;
                                        iByte = iByte * 2;
                                    }
                                }
                                else
                                {
                                    number = item.nNumber;
                                    iByte = number * 2;
                                    iByte = iByte * 2;
                                }
                                break;
                            case 1:										//位类型
                                number = item.nNumber;
                                iByte = number * 2;
                                iByte = iByte * 2;
                                break;
                            case 2:
                                number = item.nNumber * 2;
                                iByte = number * 2;
                                iByte = iByte * 2;
                                break;
                        }
                        // In mode 2, type 0 maps to Y with octal parsing, and types 4 and 5 share
                        // "CN". Type 5 adds 200 to the offset.
                        switch (item.nDataType)          //数据类型
                        {
                            case 0:										//位类型
                                hexMode = Convert.ToInt32((item.nDataOff).ToString(), 8).ToString("X8");
                                sExLine = "Y ";
                                break;
                            case 1:										//位类型
                                hexMode = (item.nDataOff).ToString("X8");
                                sExLine = "M ";
                                break;
                            case 2:
                                hexMode = (item.nDataOff).ToString("X8");
                                sExLine = "D ";
                                break;
                            case 3:
                                hexMode = (item.nDataOff).ToString("X8");
                                sExLine = "TN";
                                break;
                            case 4:										//计数器触点线圈
                                hexMode = (item.nDataOff).ToString("X8");
                                sExLine = "CN";
                                break;
                            case 5:										//计数器线圈
                                hexMode = (item.nDataOff + 200).ToString("X8");
                                sExLine = "CN";
                                break;
                        }
                        
                    }
                    else
                    {
                        // In the remaining modes, sizing follows nDataType and the device and
                        // address follow the destination fields.
                        switch (item.nDataType)          //数据类型
                        {
                            case 1:										//位类型
                                // With a non-negative nNumber this test holds, so type 1 takes bit
                                // units with number = iByte = nNumber and the "02"/"82" prefixes.
                                // For example, 20 points give iByte 20.
                                if (0 <= item.nNumber % 16)
                                {
                                    number = item.nNumber;
                                    iByte = item.nNumber;
                                    sInLine = "02";
                                    sData = "82";
                                }
                                else
                                {
                                    number = (item.nNumber + 15) / 16;
                                    iByte = number * 2;
                                    iByte = iByte * 2;
                                }
                                break;
                            case 0:
                            case 2:					//字类型
                                number = item.nNumber;
                                iByte = number * 2;
                                iByte = iByte * 2;
                                break;
                        }

                        // Here the address comes from the destination offset: Y uses the octal
                        // reading, and M and D print it in hex.
                        switch (item.nDesType)          //数据类型
                        {
                            case 0:										//位类型
                                hexMode = Convert.ToInt32((item.nDesOff).ToString(), 8).ToString("X8");
                                sExLine = "Y ";
                                break;
                            case 1:										//位类型
                                hexMode =(item.nDesOff).ToString("X8");
                                sExLine = "M ";
                                break;
                            case 2:
                                hexMode = (item.nDesOff).ToString("X8");
                                sExLine = "D ";
                                break;
                        }
                    }
                }

                // Unlike the binary method, the request is assembled in sRcvData. It starts with
                // the path prefix followed by the fixed PLC and timer characters, for example
                // "01FF0010".
                sRcvData = sInLine + "FF0010";
                // The device name is written as the hex codes of its two ASCII characters. "D "
                // gives "4420" and "TN" gives "544E".
                txt=System.Text.Encoding.ASCII.GetBytes(sExLine);
                for (i = 0; i < txt.Length; i++)
                {
                	 sRcvData += (txt[i]).ToString("X2"); 
                }
               sRcvData +=  hexMode;
               // The count is written as at least two hex digits. 10 gives "0A", and a count above
               // 255 adds characters and shifts every later label.
               sRcvData +=  number.ToString("X2");
               sRcvData +=  "00";

                // The response header is the two-character prefix plus "00" under the end-code
                // labels.
                sData += "00";
                // The whole request text is converted to the hex codes of its characters. "01"
                // becomes "3031", so each character is one byte attribute below, and the device
                // name ends up encoded twice.
                txt = System.Text.Encoding.ASCII.GetBytes(sRcvData);
                sRcvData = "";
                for (i = 0; i < txt.Length; i++)
                {
                    sRcvData += (txt[i]).ToString("X2");
                }
                // The response text is converted the same way. "8100" becomes "38313030", which is
                // 4 bytes.
                txt = System.Text.Encoding.ASCII.GetBytes(sData);
                sData = "";
                for (i = 0; i < txt.Length; i++)
                {
                    sData += (txt[i]).ToString("X2");
                }



                // This uses the same data-side or destination-side choice as the binary method.
                if (((1 == item.nStatus) && (0 == m_NetItem.nMode)) ||
                    ((0 == item.nStatus) && (1 == m_NetItem.nMode)))
                {
                    typeMem = item.nDataType;
                    offMem = item.nDataOff;
                }
                else
                {
                    typeMem = item.nDesType;
                    offMem = item.nDesOff;
                }
                iRcvAttrNum = 0;					//索引号 在View上要调用; 
                iAttrNum = 0;

                // The send header comes from sRcvData, the request built above. A normal request
                // is 24 characters, so nDataTopLen is 24.
                item.sDataTop = sRcvData;
                item.nDataTopLen = sRcvData.Length / 2;
                for (i = 0; i < item.nDataTopLen; i++)      //Treeview添加业务功能固定指令描述的结果集
                {
                    //添加发送 listview内容
                    attr = new DataInfo();							//声明一个属性变量
                    attr.nFrameSource = m_nType;					//为每一个属性实例化,对序列号赋值
                    attr.nFrameNum = item.nFrameNum;					//为每一个属性实例化,对序列号赋值
                    attr.nAttrNum = iAttrNum;						//为每一个属性实例化,对序列号赋值
                    attr.nFrameType = 0;							//固定区类型
                    attr.nFunc = 0;								//发送区域
                    attr.nCMPflag = 1;										//发送过程参与校验计算,计算和值等
                    sDataValue = sRcvData.Substring(i * 2, 2).Trim();	//取出ItemString值的2个字符
                    attr.sDataValue = sDataValue;					//将值赋值给结果集
                    // Attribute i takes label i of Adu30, so the character order built above must
                    // match the label order.
                    attr.sNote = Adu30[i];							//将结果集中各个属性值对应赋值
                    m_SendAttrList.Add(attr);						//增加到结果集
                    iAttrNum += 1;
                }
                // The receive header is the 4-byte response prefix built in sData. Each byte is
                // paired with the label at its index.
                item.sRcvDataTop = sData;
                item.nRcvDataTopLen = sData.Length / 2;
                for (i = 0; i < item.nRcvDataTopLen; i++)      //Treeview添加业务功能固定指令描述的结果集
                {
                    //添加接受 listview内容
                    Rcvattr = new DataInfo();
                    Rcvattr.nFrameSource = m_nType;
                    Rcvattr.nFrameNum = item.nFrameNum;					//为每一个属性实例化,对序列号赋值
                    Rcvattr.nAttrNum = iRcvAttrNum;				//为每一个属性实例化,对序列号赋值
                    Rcvattr.nFrameType = 0;						//固定区类型
                    Rcvattr.nFunc = 1;							//接受区域
                    Rcvattr.nCMPflag = 1;										//发送过程参与校验计算,计算和值等
                    sDataValue = sData.Substring(i * 2, 2).Trim();	//取出ItemString值的2个字符
                    Rcvattr.sDataValue = sDataValue;						//将值赋值给结果集
                    Rcvattr.sNote = RcvAdu30[i];								//将结果集中各个属性值对应赋值

                    m_RcvAttrList.Add(Rcvattr);							//增加到结果集
                    iRcvAttrNum = iRcvAttrNum + 1;
                }
                //添加变量数据内容
                if (1 == item.nStatus)
                {
                    // When nStatus is 1, iByte data attributes follow the 24 header attributes in
                    // the send list, starting at index 24.
                    iStartAttrNum = iAttrNum;
                    for (i = 0; i < iByte; i++)
                    {
                        attr = new DataInfo();							//声明一个属性变量
                        attr.nFrameSource = m_nType;					//为每一个属性实例化,对序列号赋值
                        attr.nFrameNum = item.nFrameNum;					//为每一个属性实例化,对序列号赋值
                        attr.nAttrNum = iAttrNum;					//为每一个属性实例化,对序列号赋值
                        attr.nStartAttrNum = iStartAttrNum;					//为每一个属性实例化,对序列号赋值
                        attr.nFrameType = 1;							//数据区类型
                        attr.nFunc = 0;								//发送区域
                        attr.nDataType = typeMem;						//数据类型
                        attr.nDataOff = offMem;						//地址偏移
                        attr.nNumber = item.nNumber;					//个数
                        attr.nByteLen = iByte;						//字节长度
                        m_SendAttrList.Add(attr);						//增加到结果集
                        iAttrNum++;
                    }
                }
                else
                {
                    // Otherwise the data attributes follow the four response header attributes,
                    // starting at index 4.
                    iStartAttrNum = iRcvAttrNum;
                    for (i = 0; i < iByte; i++)      //Treeview添加业务功能固定指令描述的结果集
                    {
                        //添加接受 listview内容
                        Rcvattr = new DataInfo();
                        Rcvattr.nFrameSource = m_nType;
                        Rcvattr.nFrameNum = item.nFrameNum;					//为每一个属性实例化,对序列号赋值
                        Rcvattr.nAttrNum = iRcvAttrNum;				//为每一个属性实例化,对序列号赋值
                        Rcvattr.nStartAttrNum = iStartAttrNum;			//为每一个属性实例化,对序列号赋值
                        Rcvattr.nFrameType = 1;						//数据区类型
                        Rcvattr.nFunc = 1;							//接受区域
                        Rcvattr.nDataType = typeMem;					//数据类型
                        Rcvattr.nDataOff = offMem;					//地址偏移
                        Rcvattr.nNumber = item.nNumber;				//个数
                        Rcvattr.nByteLen = iByte;					//字节长度
                        m_RcvAttrList.Add(Rcvattr);						//增加到结果集
                        iRcvAttrNum++;
                    }
                }

                // A single end-marker label serves both end loops, which add nothing while the end
                // strings stay cleared.
                string[] Ade = new string[1];
                Ade[0] = "结束符";							 //先设置本协议没有结束符 
                // This is 0 here because sDataEnd was cleared at the top of the method.
                item.nDataEndLen = item.sDataEnd.Length / 2;
                for (i = 0; i < item.nDataEndLen; i++)      //Treeview添加业务功能固定指令描述的结果集
                {
                    //添加发送 listview内容
                    attr = new DataInfo();							//声明一个属性变量
                    attr.nFrameSource = m_nType;					//为每一个属性实例化,对序列号赋值
                    attr.nFrameNum = item.nFrameNum;					//为每一个属性实例化,对序列号赋值
                    attr.nAttrNum = iAttrNum;						//为每一个属性实例化,对序列号赋值
                    attr.nFrameType = 0;							//固定区类型
                    attr.nFunc = 0;								//发送区域
                    sDataValue = item.sDataEnd.Substring(i * 2, 2).Trim();	//取出ItemString值的2个字符
                    attr.sDataValue = sDataValue;					//将值赋值给结果集
                    attr.sNote = Ade[i];					        //将结果集中各个属性值对应赋值
                    m_SendAttrList.Add(attr);						//增加到结果集
                    iAttrNum += 1;
                }
                item.nRcvDataEndLen = item.sRcvDataEnd.Length / 2;
                for (i = 0; i < item.nRcvDataEndLen; i++)      //Treeview添加业务功能固定指令描述的结果集
                {
                    //添加接受 listview内容
                    Rcvattr = new DataInfo();
                    Rcvattr.nFrameSource = m_nType;
                    Rcvattr.nFrameNum = item.nFrameNum;					//为每一个属性实例化,对序列号赋值
                    Rcvattr.nAttrNum = iRcvAttrNum;				//为每一个属性实例化,对序列号赋值
                    Rcvattr.nFrameType = 0;						//固定区类型
                    Rcvattr.nFunc = 1;							//接受区域
                    sDataValue = item.sRcvDataEnd.Substring(i * 2, 2).Trim();//取出ItemString值的2个字符
                    Rcvattr.sDataValue = sDataValue;				//将值赋值给结果集
                    Rcvattr.sNote = Ade[i];						//将结果集中各个属性值对应赋值

                    m_RcvAttrList.Add(Rcvattr);						//增加到结果集
                    iRcvAttrNum += 1;
                }
                //描述协议校验
                item.nECCType =0;
                // All send and receive checksum fields are zeroed, and no checksum attributes are
                // added for this protocol.
                item.nECCStart =0;
                item.nECCPos = 0;
                item.nECCEnd = 0;
                item.nRcvECCType = 0;
                item.nRcvECCPos = 0;
                item.nRcvECCStart = 0;
                item.nRcvECCEnd = 0;
            }
            catch (Exception e1)
            {
                // A parse failure from the octal conversion or any other exception is shown in a
                // message box. Attributes added before it remain in the lists.
                MessageBox.Show(e1.Message);
            }
        }
    }
}
