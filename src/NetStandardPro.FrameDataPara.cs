/*
 * Copies the frame settings typed into the window's combo boxes and text boxes into m_nCurDataItem
 * and checks them, returning true only when every check passes. The shared indexes and the count
 * are read first. Offsets are then parsed in one of three branches: protocol 14, the direction
 * picked by frame type and m_NetItem.nMode, and every other case. Each branch applies its own
 * protocol rules for alignment and count limits. A common tail reads timing, IP, ports and station
 * numbers. A rejected value shows a MessageBox and returns false, and a parse failure thrown by
 * Convert lands in the catch, which shows the exception text.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace EBOX
{
    public partial class NetStandardPro : Window
    {
		/// <summary>
		/// Stops at the first failed check after showing its message. Fields written before that
		/// point stay in m_nCurDataItem, so a false result can leave the item partly updated; the
		/// item holds a complete frame only after true.
		/// </summary>
		public bool GetFrameDataPara()
        {
            // Reused for every dotted split: target offsets such as DB.word.bit, source offsets,
            // and later the four IP parts.
            string[] sAddrBytes = new string[4];
            uint nAddr;
            uint nIP = 0;
	        // Offset used by the 16-alignment checks; for protocols 8 and 12 it can hold the octal
	        // rereading of the typed number instead of the typed value.
	        int nWOff;
	        // Set to 1 only in the cloud branch when nDesType and nCloudType are both 0; it then
	        // forces item counts to multiples of 16.
	        int nDTBit = 0;
	        // Threshold index that splits bit-type from word-type nDataType values; each protocol
	        // case recomputes it from frame type and nMode before use.
	        int nStatus;
            try
            {
                m_nCurDataItem.nProtocol = comboxProtocol.SelectedIndex;
                m_nCurDataItem.nCOMType = comboxCOMType.SelectedIndex;
                m_nCurDataItem.nStatus = comboxFrameType.SelectedIndex;
                m_nCurDataItem.nDataType = comboxDataType.SelectedIndex;
                m_nCurDataItem.nDesType = comboxSource.SelectedIndex;
				m_nCurDataItem.nDataMode = comboBoxDFrame.SelectedIndex;
                m_nCurDataItem.nCloudType = comboBoxCloud.SelectedIndex;
                // Non-numeric text makes Convert.ToInt32 throw, which ends in the catch rather
                // than a specific message.
                m_nCurDataItem.nNumber = Convert.ToInt32(txtDataNum.Text);
				// Resets bit offsets and DB number so values from an earlier edit do not survive
				// paths that never assign them.
				m_nCurDataItem.nDataOff2 = 0;
				m_nCurDataItem.nDesOff2 = 0;
				m_nCurDataItem.nDataDBNo = 0;
				// Runs before any protocol branch, so every later branch sees a count of at least
				// 1.
				if(m_nCurDataItem.nNumber <= 0)
				{
						MessageBox.Show("数据个数必须为大于等于1的数字。");
                        return false;
				}
				if(m_nCurDataItem.nProtocol == 14)  //COM/MC
				{
					// For protocol 14 only cloud type 1 stores a local offset; offset 9995 with 10
					// items ends at 10004, past 9999, and is rejected.
					if(m_nCurDataItem.nCloudType == 1)
					{
					    m_nCurDataItem.nDesOff = Convert.ToInt32(txtSourcePos.Text);
						if((m_nCurDataItem.nDesOff <= 0) || ( m_nCurDataItem.nDesOff + m_nCurDataItem.nNumber - 1 > 9999))
						{
							MessageBox.Show("本地存储的网关数据偏移填写错误。");
							return false;
						}
					}
				}
				else if(((m_nCurDataItem.nStatus == 1)&& (m_NetItem.nMode == 0)) || (( m_nCurDataItem.nStatus == 0) && (m_NetItem.nMode == 1)))   //读
				{
					// Protocol 16 takes its node ID from txtDesDataID here, whereas the cloud
					// branch reads txtDataID.
					if(m_nCurDataItem.nProtocol == 16)
					    m_nCurDataItem.sUADataID = txtDesDataID.Text;
					if((m_nCurDataItem.nProtocol == 1) || (m_nCurDataItem.nProtocol == 13))     //OMR
					{
						// For data type 1 a bit may follow a dot: "100.7" gives nDesOff 100 and
						// nDesOff2 7. More than one dot or a bit above 15 returns false without
						// any message.
						if (m_nCurDataItem.nDataType == 1)
                        {
						    sAddrBytes = txtSourcePos.Text.Split(new Char[] { '.' });
				            if(sAddrBytes.Length > 2) 
				            {
					            return false;
				            }
				            if(sAddrBytes.Length == 2)
				            {
                                if(Convert.ToInt32(sAddrBytes[1]) > 15)
					              return false;
				            }
						    m_nCurDataItem.nDesOff = Convert.ToInt32(sAddrBytes[0]);
						    if (sAddrBytes.Length == 2)
							    m_nCurDataItem.nDesOff2 = Convert.ToInt32(sAddrBytes[1]);
						}
						else
						    m_nCurDataItem.nDesOff = Convert.ToInt32(txtSourcePos.Text);
					}
					else if(((m_nCurDataItem.nProtocol >= 2)&&(m_nCurDataItem.nProtocol <= 6)) || (m_nCurDataItem.nProtocol == 15))      //西门子
					{
						// Per the messages, protocol 2 has no DB target (nDesType 3) and protocols
						// 3 and up have no VW target (nDesType 2).
						if((m_nCurDataItem.nProtocol == 2)&&(m_nCurDataItem.nDesType == 3))
						{
							MessageBox.Show("S7 200协议没有DB变量。");
                            return false;
						}
						else if((m_nCurDataItem.nProtocol >= 3)&&(m_nCurDataItem.nDesType == 2))
						{
							MessageBox.Show("S7 300/400/1200/1500协议没有VW变量。");
                            return false;
						}
						sAddrBytes = txtSourcePos.Text.Split(new Char[] { '.' });
						// A DB target needs DB.offset with an optional bit: "5.20.3" gives
						// nDataDBNo 5, nDesOff 20 and nDesOff2 3. A single number is rejected.
						if(m_nCurDataItem.nDesType == 3)
						{
							if(sAddrBytes.Length < 2)
							{
								MessageBox.Show("目标数据偏移填写错误。");
                                return false;
							}
							m_nCurDataItem.nDataDBNo = Convert.ToInt32(sAddrBytes[0]);
							m_nCurDataItem.nDesOff = Convert.ToInt32(sAddrBytes[1]);
							if(sAddrBytes.Length == 3)
								m_nCurDataItem.nDesOff2 = Convert.ToInt32(sAddrBytes[2]);
						}
						else
						{
							// Non-DB targets take "offset" or "offset.bit", and the DB number is
							// forced to 0.
							m_nCurDataItem.nDesOff = Convert.ToInt32(sAddrBytes[0]);
							m_nCurDataItem.nDesOff2 = 0;
							m_nCurDataItem.nDataDBNo = 0;
				            if(sAddrBytes.Length == 2)
				            {
					            m_nCurDataItem.nDesOff2 = Convert.ToInt32(sAddrBytes[1]);
				            }
						}
						// Target types 0 and 1 allow at most one dot and a bit of 0 to 15.
						if((m_nCurDataItem.nDesType <= 1))
						{
							if((sAddrBytes.Length > 2) || ((sAddrBytes.Length == 2) && (m_nCurDataItem.nDesOff2 > 15)))
							{
							    MessageBox.Show("目标数据偏移填写错误。");
                                return false;
							}
						}
						// A non-zero bit is accepted only when nDataType is 1, so word data must
						// start on bit 0.
						if((m_nCurDataItem.nDesOff2 > 0) && (m_nCurDataItem.nDataType != 1))
						{
							MessageBox.Show("写入字数据时，目标寄存器的位偏移必须从0起始。");
                            return false;
						}
					}
					else if((m_nCurDataItem.nProtocol == 7)||(m_nCurDataItem.nProtocol == 10))
					{
						// Target type 0 is typed in hexadecimal for protocols 7 and 10, so "1A0"
						// gives 416. Other target types are decimal.
						if(m_nCurDataItem.nDesType == 0)
						    m_nCurDataItem.nDesOff = Convert.ToInt32(txtSourcePos.Text,16);
					    else
						    m_nCurDataItem.nDesOff = Convert.ToInt32(txtSourcePos.Text);
					}
					else if((m_nCurDataItem.nProtocol == 9) && (m_nCurDataItem.nDesType <= 2))  //增加位数据写入
					{
						m_nCurDataItem.nDesOff = 0;
						// The last character is a hex bit and the rest is a decimal word: "12F"
						// gives nDesOff 12 and nDesOff2 15, and "F" alone gives 0 and 15. Empty
						// text makes Substring throw into the catch.
						m_nCurDataItem.nDesOff2 = Convert.ToInt32(txtSourcePos.Text.Substring(txtSourcePos.Text.Length - 1 , 1), 16);
						if(txtSourcePos.Text.Length > 1)
						    m_nCurDataItem.nDesOff = Convert.ToInt32(txtSourcePos.Text.Substring(0,txtSourcePos.Text.Length - 1));
					}
					else
					    m_nCurDataItem.nDesOff = Convert.ToInt32(txtSourcePos.Text);
					// The gateway offset is always decimal in this branch, whatever the protocol.
					m_nCurDataItem.nDataOff = Convert.ToInt32(txtDataPos.Text);
                    nWOff = m_nCurDataItem.nDesOff;
					if((m_nCurDataItem.nProtocol == 8) || (m_nCurDataItem.nProtocol == 12))
					{
						// Target type 0 rereads the decimal value as octal: typed "20" becomes 16
						// for the alignment check, while nDesOff keeps 20. A digit 8 or 9 throws
						// and is caught.
						if(m_nCurDataItem.nDesType == 0)
						    nWOff = System.Convert.ToInt32(m_nCurDataItem.nDesOff.ToString(), 8);
					}
					// Word data (type 0) must fit the local range ending at 9999; offset 9990 with
					// 20 items ends at 10009 and fails. Being an else-if chain, only the first
					// matching check of the four runs.
					if ((m_nCurDataItem.nDataType == 0) && (m_nCurDataItem.nDataOff + m_nCurDataItem.nNumber - 1 > 9999))
					{
						MessageBox.Show("写入本地4XXXX，网关PLC数据长度最大为9999，当前超出范围。");
                        return false;
					}
					else if((m_nCurDataItem.nDataType != 1) && ( m_nCurDataItem.nDesOff2 > 0))
					{
						MessageBox.Show("写入字数据时，目标寄存器的位偏移必须从0起始。");
                        return false;
					}
					else if((m_nCurDataItem.nDesOff2 > 0) && (m_NetItem.nMode == 1))
					{
						MessageBox.Show("写入字数据时，目标寄存器的位偏移必须从0起始。");
                        return false;
					}
					else if((m_NetItem.nMode == 1) && (m_nCurDataItem.nDataType == 1))      //从模式读状态位
					{
						if((m_nCurDataItem.nNumber % 16) != 0)
						{
						    MessageBox.Show("从模式写时，读取MDO数据长度必须为16的倍数。");
                            return false;
						}
						if((m_nCurDataItem.nDataOff % 16) != 1)
						{
						    MessageBox.Show("从模式写时，读取MDO数据偏移必须为16的倍数加1。");
                            return false;				
						}
					}
					// Sits after the chain, so it applies to every protocol in this branch.
					if (m_nCurDataItem.nDataOff <= 0)
				    {
				        MessageBox.Show("网关数据偏移填写错误。");
                        return false;
				    }
                    // Modbus TCP target offsets must lie in 1 to 65535.
                    if(m_nCurDataItem.nProtocol == 0)
					{
						if((m_nCurDataItem.nDesOff <= 0)  || (m_nCurDataItem.nDesOff > 65535))
						{
				           MessageBox.Show("目标数据偏移填写错误。");
                           return false;
						}
					}
					if (m_nCurDataItem.nDesOff < 0)
					{
						MessageBox.Show("目标数据偏移填写错误。");
						return false;
					}
					// The per-protocol alignment switch is skipped for data type 1 outside slave
					// mode and runs in every other case.
					if((m_nCurDataItem.nDataType == 1) && (m_NetItem.nMode != 1)) 
					{
					}
					else
					{
					    switch(m_nCurDataItem.nProtocol)
				        {
					     // Protocols 9 and 11 have no target alignment rule at this point.
					     case 9:   //MITSI1
						     break;
					     case 11:   //MITSI3
						     break;
					     case 0:   //Modbus_TCP
						     // Modbus target type 0 must start at 16n+1: 1, 17 and 33 pass, while
						     // 16 fails.
						     if((m_nCurDataItem.nDesType < 1) && (m_nCurDataItem.nDesOff % 16 != 1))
						     {
					            MessageBox.Show("MODBUSTCP协议写入字数据时，目标位寄存器偏移必须为16倍数+1起始。");
                                return false;
						     }
						     break;
					     // The Mitsubishi cases test nWOff rather than nDesOff. For protocols 8
					     // and 12 that is the octal value, so typed "20" (16) passes and "10" (8)
					     // fails.
					     case 7:   //MITSI4
						     if((m_nCurDataItem.nDesType <= 1) && (nWOff % 16 > 0))   //字写入
						     {
					            MessageBox.Show("三菱协议写入字数据时，目标M寄存器偏移必须为16倍数起始。");
                                return false;
						     }
						     break;
					     case 8:   //MITSI5
						     if((m_nCurDataItem.nDesType <= 1) && (nWOff % 16 > 0))   //字写入
						     {
					            MessageBox.Show("三菱协议写入字数据时，目标M寄存器偏移必须为16倍数起始。");
                                return false;
						     }
						     break;
					     case 10:   //MITSI6
						     if((m_nCurDataItem.nDesType <= 1) && (nWOff % 16 > 0))   //字写入
						     {
					            MessageBox.Show("三菱协议写入字数据时，目标M寄存器偏移必须为16倍数起始。");
                                return false;
						     }
						     break;
					     case 12:   //MITSI7
						     if((m_nCurDataItem.nDesType <= 1) && (nWOff % 16 > 0))   //字写入
						     {
					            MessageBox.Show("三菱协议写入字数据时，目标M寄存器偏移必须为16倍数起始。");
                                return false;
				             }
						     break;
					     }
					 }
				}
                else  //从IIOT
                {
					// Cloud branch: the source offset is parsed from txtDataPos, and protocol 16
					// takes its ID from txtDataID.
					if(m_nCurDataItem.nProtocol == 16)
						m_nCurDataItem.sUADataID = txtDataID.Text;
                    // Starts as the frame type, but every protocol case that uses it first
                    // overwrites it with its own threshold.
                    nStatus = m_nCurDataItem.nStatus;
				    // Cloud type 1 also needs a local offset, with the same range up to 9999 as
				    // protocol 14.
				    if((m_nCurDataItem.nDesType == 0)&&(m_nCurDataItem.nCloudType == 0))
				    {
					    nDTBit = 1;
				    }
					else if(m_nCurDataItem.nCloudType == 1)
					{
					    m_nCurDataItem.nDesOff = Convert.ToInt32(txtSourcePos.Text);
						if((m_nCurDataItem.nDesOff <= 0) || ( m_nCurDataItem.nDesOff + m_nCurDataItem.nNumber - 1 > 9999))
						{
							MessageBox.Show("本地存储的网关数据偏移填写错误。");
							return false;
						}
					}
                    switch (m_nCurDataItem.nProtocol)
                    {
                        case 0: //Modbus_TCP
					        // Mode 2 with frame type 1 gives threshold 1, so only data type 0
					        // counts as bits. Otherwise the threshold is 2, so types 0 and 1 count
					        // as bits.
					        if((m_NetItem.nMode == 2)&&(m_nCurDataItem.nStatus == 1))
						        nStatus = 1;
					        else
						        nStatus = 2;
					        m_nCurDataItem.nDataOff = Convert.ToInt32(txtDataPos.Text);
					        // Count caps are 45 for target type 2 and 90 for target type 1 or
					        // cloud type 1.
					        if(m_nCurDataItem.nDesType == 2)
					        {
						        if(m_nCurDataItem.nNumber > 45)
						        {
					                MessageBox.Show("数据长度设置超出范围，Modbus TCP双字上云最大读取45个。");
                                    return false;
						        }
					        }
					        else if((m_nCurDataItem.nDesType == 1) || (m_nCurDataItem.nCloudType == 1))
					        {
						        if(m_nCurDataItem.nNumber > 90)
						        {
					                MessageBox.Show("数据长度设置超出范围，Modbus TCP字上云最大读取90个。");
                                    return false;
						        }
					        }
					        // Bit-type sources must start at 16n+1, for example 1 or 17.
					        if((m_nCurDataItem.nDataType < nStatus) && ((m_nCurDataItem.nDataOff % 16)!= 1))
					        {
					            MessageBox.Show("Modbus TCP位类型数据偏移只能填写16倍数加1，填写错误。");
                                return false;
					        }
							if((nDTBit == 1) && (m_nCurDataItem.nNumber % 16 != 0))
					        {
					            MessageBox.Show("位上云变量数据个数只能填写16倍数，填写错误。");
                                return false;
					        }
					        if (m_nCurDataItem.nNumber <= 0)
					        {
				                MessageBox.Show("数据个数只能填写大于0的数值。");
                                return false;
					        }
					        // The last register, offset plus count minus 1, may not pass 65535;
					        // 65530 with 10 items reaches 65539 and fails.
					        if ((m_nCurDataItem.nDataOff + m_nCurDataItem.nNumber - 1 > 65535))
					        {
					            MessageBox.Show("数据偏移设置超出范围，Modbus TCP软元件最大偏移为65535。");
                                return false;
					        }
                            break;
                        case 2: //S7 200
                        case 3: //S7 300
                        case 4: //S7 400
                        case 5: //S7 1200
                        case 6: //S7 1500
                        case 15: //Smart200
					        // Per the messages, nDataType equal to the threshold means VW and
					        // threshold+1 means DB, while lower values are bit types. The
					        // threshold is 2 for mode 2 with frame type 1, otherwise 3.
					        if((m_NetItem.nMode == 2)&&(m_nCurDataItem.nStatus == 1))
						        nStatus = 2;
					        else
						        nStatus = 3;
					        if((m_nCurDataItem.nProtocol == 2)&&(m_nCurDataItem.nDataType == nStatus+1))
					        {
					            MessageBox.Show("S7 200协议没有DB变量。");
                                return false;
					        }
					        else if((m_nCurDataItem.nProtocol >= 3)&&(m_nCurDataItem.nDataType == nStatus))
					        {
					            MessageBox.Show("S7 300/400/1200/1500协议没有VW变量。");
                                return false;
					        }
					        sAddrBytes = txtDataPos.Text.Split(new Char[] { '.' });
					        // DB sources parse like DB targets: "5.20.8" gives DB 5, offset 20 and
					        // bit 8.
					        if(m_nCurDataItem.nDataType == nStatus + 1)
					        {
						        if(sAddrBytes.Length < 2)
						        {
						            MessageBox.Show("目标数据偏移填写错误。");
                                    return false;
						        }
						        m_nCurDataItem.nDataDBNo = Convert.ToInt32(sAddrBytes[0]);
						        m_nCurDataItem.nDataOff = Convert.ToInt32(sAddrBytes[1]);
						        m_nCurDataItem.nDataOff2 = 0;
						        if(sAddrBytes.Length == 3)
							        m_nCurDataItem.nDataOff2 = Convert.ToInt32(sAddrBytes[2]);
					        }
					        else
					        {
						        m_nCurDataItem.nDataOff = Convert.ToInt32(sAddrBytes[0]);
						        m_nCurDataItem.nDataOff2 = 0;
						        m_nCurDataItem.nDataDBNo = 0;
				                if(sAddrBytes.Length == 2)
				                {
					                m_nCurDataItem.nDataOff2 = Convert.ToInt32(sAddrBytes[1]);
				                }
					        }
					        // Bit types allow one dot and a bit of 0 to 15, while other types must
					        // have bit 0.
					        if(m_nCurDataItem.nDataType < nStatus)
					        {
						        if((sAddrBytes.Length > 2) || ((sAddrBytes.Length == 2)&&(m_nCurDataItem.nDataOff2 > 15)))
						        {
							        MessageBox.Show("目标数据偏移填写错误。");
                                    return false;
						        }
					        }
					        else
					        {
						        if(m_nCurDataItem.nDataOff2 > 0)
						        {
                                    MessageBox.Show("目标数据偏移填写错误。");
                                    return false;
						        }
					        }
					        // After the range checks the bit part must be 0 or 8: "100.8" passes
					        // and "100.3" fails.
					        if((m_nCurDataItem.nDataOff2 % 8) != 0)
					        {
					            MessageBox.Show("S7协议位变量源数据偏移小数部分只能填写8倍数，填写错误。");
                                return false;
					        }
							if((nDTBit == 1) && (m_nCurDataItem.nNumber % 16 != 0))
					        {
					            MessageBox.Show("位上云变量数据个数只能填写16倍数，填写错误。");
                                return false;
					        }
					        if (m_nCurDataItem.nNumber <= 0)
					        {
				                MessageBox.Show("数据个数只能填写大于0的数值。");
                                return false;
					        }
                            break;
                        case 1: //OMR C200
                        case 13://OMR C200HS
                            // Omron sources accept "word" or "word.0"; any non-zero bit or a
                            // second dot is rejected.
                            sAddrBytes = txtDataPos.Text.Split(new Char[] { '.' });
						    m_nCurDataItem.nDataOff = Convert.ToInt32(sAddrBytes[0]);
				            if ( sAddrBytes.Length == 2 )
				            {
					            m_nCurDataItem.nDataOff2 = Convert.ToInt32(sAddrBytes[1]);
				            }
				            if ( sAddrBytes.Length > 2 || (sAddrBytes.Length == 2 && m_nCurDataItem.nDataOff2 !=0))
				            {
                                MessageBox.Show("目标数据偏移填写错误。");
                                return false;
				            }
					        if((m_nCurDataItem.nNumber > 90) && (m_nCurDataItem.nDesType == 1))
					        {
					            MessageBox.Show("数据长度设置超出范围，欧姆龙Fins字软元件最大读取90个。");
                                return false;
					        }
							if((nDTBit == 1) && (m_nCurDataItem.nNumber % 16 != 0))
					        {
					            MessageBox.Show("位上云变量数据个数只能填写16倍数，填写错误。");
                                return false;
					        }
					        if (m_nCurDataItem.nNumber <= 0)
					        {
				                MessageBox.Show("数据个数只能填写大于0的数值。");
                                return false;
					        }
                            break;
					    case 16:	//opcua
			                m_nCurDataItem.nDataOff = Convert.ToInt32(txtDataPos.Text);
							// With a 10-character ID and 5 items the left side is
							// opcuaRDMsg.Length + 110, so it fails once opcuaRDMsg reaches 190
							// characters. Each extra item adds the ID length plus 21.
							if(m_nCurDataItem.sUADataID.Length + opcuaRDMsg.Length  - 24 + (m_nCurDataItem.nNumber - 1) * (m_nCurDataItem.sUADataID.Length + 21) >= 300)
					        {
					            MessageBox.Show("数据帧头长度超出范围。");
                                return false;
					        }
					        break;
					    case 11:	//MITSI3
			                m_nCurDataItem.nDataOff = Convert.ToInt32(txtDataPos.Text);
						    // The threshold is 1 for mode 2 with frame type 1, otherwise 2; data
						    // types at or below it take the bit caps.
						    if((m_nCurDataItem.nStatus == 1)&&(m_NetItem.nMode == 2))
							    nStatus = 1;
						    else
							    nStatus = 2;
						    // Target type 0 with cloud type 1 and target type 1 both reject bit
						    // counts over 16 and any count over 64. Target type 0 without cloud
						    // caps at 256, and target type 2 caps bits at 8 and words at 32.
						    if(m_nCurDataItem.nDesType == 0)
					        {
						        if(m_nCurDataItem.nCloudType == 1)
					            {
						            if((m_nCurDataItem.nDataType <= nStatus) && (m_nCurDataItem.nNumber > 16))
						            {
						                MessageBox.Show("数据长度设置超出范围，位寄存器单次设置范围为1~256点。");
                                        return false;
						            }
						            else if(m_nCurDataItem.nNumber > 64)
						            {
						                MessageBox.Show("数据长度设置超出范围，字寄存器单次设置范围为1~64Word。");
                                        return false;
						            }
					            }
						        else if(m_nCurDataItem.nNumber > 256)
					            {
					                MessageBox.Show("数据长度设置超出范围，位寄存器单次设置范围为1~256点。");
                                    return false;
							    }
					        }
					        else if(m_nCurDataItem.nDesType == 1)
					        {
						        if((m_nCurDataItem.nDataType <= nStatus) && (m_nCurDataItem.nNumber > 16))
						        {
					                MessageBox.Show("数据长度设置超出范围，位寄存器单次设置范围为1~256点。");
                                    return false;
						        }
						        else if(m_nCurDataItem.nNumber > 64)
						        {
					                MessageBox.Show("数据长度设置超出范围，字寄存器单次设置范围为1~64Word。");
                                    return false;
						        }
					        }
					        else if(m_nCurDataItem.nDesType == 2)
					        {
						        if((m_nCurDataItem.nDataType <= nStatus) && (m_nCurDataItem.nNumber > 8))
						        {
					                MessageBox.Show("数据长度设置超出范围，位寄存器单次设置范围为1~256点。");
                                    return false;
						        }
						        else if(m_nCurDataItem.nNumber > 32)
						        {
					                MessageBox.Show("数据长度设置超出范围，字寄存器单次设置范围为1~64Word。");
                                    return false;
						        }
					        }
						    break;
					    case 7://MITSI4
					    case 8://MITSI5
					    case 10://MITSI6
					    case 12://MITSI7
					        // This first threshold only decides hex parsing and is replaced at the
					        // recomputation below.
					        if((m_nCurDataItem.nStatus == 1)&&(m_NetItem.nMode == 2))
						        nStatus = 0;
					        else
						        nStatus = 1;
					        // For data type 9 with target type 0 and cloud type 0 the count must
					        // be a multiple of 32, and for any target type other than 2 it must be
					        // even.
					        if (m_nCurDataItem.nDataType == 9)
					        {
						        if((m_nCurDataItem.nCloudType == 0) && (m_nCurDataItem.nDesType == 0) && (m_nCurDataItem.nNumber %32  != 0)
							        || ((m_nCurDataItem.nDesType != 2) && ( m_nCurDataItem.nNumber %2 != 0)))
						        {
							        MessageBox.Show("三菱协议C200类型变量不支持16位操作。");
                                    return false;
						        }
					        }
						    // Protocols 7 and 10 parse bit-type and data-type-10 offsets in hex.
						    // Protocols 8 and 12, and all other data types, use decimal.
						    if((m_nCurDataItem.nDataType <= nStatus) && ((m_nCurDataItem.nProtocol == 7)||(m_nCurDataItem.nProtocol == 10)))
						    {
						        m_nCurDataItem.nDataOff = Convert.ToInt32(txtDataPos.Text, 16);
						    }
						    else if(m_nCurDataItem.nDataType == 10)
						    {
						        if((m_nCurDataItem.nProtocol == 7)||(m_nCurDataItem.nProtocol == 10))
						            m_nCurDataItem.nDataOff = Convert.ToInt32(txtDataPos.Text, 16);
						        else
						            m_nCurDataItem.nDataOff = Convert.ToInt32(txtDataPos.Text);
					        }
						    else
						        m_nCurDataItem.nDataOff = Convert.ToInt32(txtDataPos.Text);
						    // The second threshold, 1 or 4, drives the count caps and the
						    // alignment check below.
						    if((m_nCurDataItem.nStatus == 1)&&(m_NetItem.nMode == 2))
							    nStatus = 1;
						    else
							    nStatus = 4;
						    // Target type 2 caps types above the threshold at 32 and bit types at
						    // 16. Target type 1 caps them at 64 and 32, and other targets cap any
						    // type at 512.
						    if(m_nCurDataItem.nDesType == 2)
						    {
							    if((m_nCurDataItem.nDataType > nStatus)&& (m_nCurDataItem.nNumber > 32))
						        {
							        MessageBox.Show("数据长度设置超出范围，三菱PLC双字软元件最大读取32个。");
                                    return false;
						        }
							    else if ((m_nCurDataItem.nDataType <= nStatus) && (m_nCurDataItem.nNumber > 16))
							    {
							        MessageBox.Show("数据长度设置超出范围，三菱PLC位软元件最大读取512个。");
                                    return false;
							    }
						    }
						    else if(m_nCurDataItem.nDesType == 1)
						    {
							    if((m_nCurDataItem.nDataType > nStatus)&& (m_nCurDataItem.nNumber > 64))
						        {
							        MessageBox.Show("数据长度设置超出范围，三菱PLC字软元件最大读取64个。");
                                    return false;
						        }
							    else if ((m_nCurDataItem.nDataType <= nStatus)&& (m_nCurDataItem.nNumber > 32))
							    {
							        MessageBox.Show("数据长度设置超出范围，三菱PLC位软元件最大读取512个。");
                                    return false;
							    }
						    }
						    else
						    {
							    if(m_nCurDataItem.nNumber > 512)
							    {
							        MessageBox.Show("数据长度设置超出范围，三菱PLC位软元件最大读取512个。");
                                    return false;
							    }
					        }
							// For data types 0 and 1, protocols 8 and 12 reread the offset as
							// octal. Bit-type alignment to 16 is then measured on that value, so
							// "20" passes and "10" fails.
							nWOff = m_nCurDataItem.nDataOff;
							if(m_nCurDataItem.nDataType <= 1)
							{
								if( (m_nCurDataItem.nProtocol == 8)||(m_nCurDataItem.nProtocol == 12))
								{
									nWOff = System.Convert.ToInt32(m_nCurDataItem.nDataOff.ToString(), 8);
								}
							}
						    if((m_nCurDataItem.nDataType < nStatus) && (nWOff %16 != 0))
					        {
					            MessageBox.Show("位变量源数据偏移只能填写16倍数，填写错误。");
                                    return false;
					        }
							if((nDTBit == 1) && (m_nCurDataItem.nNumber % 16 != 0))
					        {
					            MessageBox.Show("位上云变量数据个数只能填写16倍数，填写错误。");
                                    return false;
					        }
						    break;
					    case 9://MITSI1
						    // The threshold is 2 for mode 2 with frame type 1, otherwise 3; data
						    // types at or below it parse a trailing hex bit.
						    if((m_nCurDataItem.nStatus == 1)&&(m_NetItem.nMode == 2))
							    nStatus = 2;
						    else
							    nStatus = 3;
						    if(m_nCurDataItem.nDataType <= nStatus)
						    {
							    m_nCurDataItem.nDataOff = 0;
							    // Splits like the target: the last hex digit is the bit and must
							    // be 0, so "1230" gives offset 123 and passes, while "123F" fails.
							    m_nCurDataItem.nDataOff2 = Convert.ToInt32(txtDataPos.Text.Substring(txtDataPos.Text.Length - 1, 1), 16);
							    if(txtDataPos.Text.Length > 1)
								    m_nCurDataItem.nDataOff = Convert.ToInt32(txtDataPos.Text.Substring(0,txtDataPos.Text.Length - 1));
							    if(m_nCurDataItem.nDataOff2 > 0)
								{
                                    MessageBox.Show("位变量偏移不是从0开始，填写错误。");
                                    return false;
								}
						    }
						    else
						        m_nCurDataItem.nDataOff = Convert.ToInt32(txtDataPos.Text);
						    if(m_nCurDataItem.nDataOff2 %16 != 0)
					        {
					            MessageBox.Show("位变量源数据偏移只能填写16倍数，填写错误。");
                                return false;
					        }
							if((nDTBit == 1) && (m_nCurDataItem.nNumber % 16 != 0))
					        {
					            MessageBox.Show("位上云变量数据个数只能填写16倍数，填写错误。");
                                return false;
					        }
						    break;
                    }
                }
				// The common tail runs for all three branches once their checks pass.
				m_nCurDataItem.nDelayTime = Convert.ToInt32(txtDelayTime.Text);
				m_nCurDataItem.nFrameTimeout = Convert.ToInt32(txtFrameTimeout.Text);
                // The IP text must split into exactly four dotted parts.
                sAddrBytes = txtIPAddr.Text.Split(new Char[] { '.' });
                if (sAddrBytes.Length != 4)
                {
                    MessageBox.Show("IP地址填写错误！");
                    return false;
                }
                for (int i = 0; i < 4; i++)
                {
                    // Negative or non-numeric parts make Convert.ToUInt32 throw into the catch,
                    // and values above 255 are rejected here.
                    nAddr = Convert.ToUInt32(sAddrBytes[i]);
                    if ((nAddr < 0) || (nAddr > 255))
                    {
                        MessageBox.Show("IP地址填写错误！");
                        return false;
                    }
                    // The first part lands in the high byte, so parts 1, 2, 3 and 4 pack to
                    // 0x01020304.
                    nIP += nAddr << (24 - i * 8);
                }
                m_nCurDataItem.nSlaveIP = nIP;

                m_nCurDataItem.nDesPort = Convert.ToInt32(txtDesPort.Text);
                m_nCurDataItem.nHostPort = Convert.ToInt32(txtHostPort.Text);

                // Station numbers are read only when m_nSationFlag is 1; otherwise the item keeps
                // its earlier values. Only nStation has its range checked, 0 to 255.
                if (m_nSationFlag == 1)
                {
                    m_nCurDataItem.nStation = Convert.ToInt32(txtStation.Text);
                    m_nCurDataItem.nDesStation = Convert.ToInt32(txtDesStation.Text);
                    if ((m_nCurDataItem.nStation < 0) || (m_nCurDataItem.nStation > 255))
                    {
                        MessageBox.Show("站地址填写错误");
                        return false;
                    }
                }
				// Protocol 14 skips these checks. Modbus (protocol 0) needs a positive source
				// offset, and other protocols need one that is not negative.
				if(m_nCurDataItem.nProtocol != 14)
				{
				  if ((m_nCurDataItem.nDataOff <= 0)&&(m_nCurDataItem.nProtocol == 0))
				  {
				      MessageBox.Show("源数据偏移填写错误。");
                      return false;
				  }
				  if (m_nCurDataItem.nDataOff < 0)
				  {
				      MessageBox.Show("源数据偏移填写错误。");
                      return false;
				  }
				}
            }
            catch (Exception exp)
            {
                // Catches the FormatException and OverflowException from Convert and the
                // ArgumentOutOfRangeException from Substring, and shows the exception's own
                // message.
                MessageBox.Show(exp.Message);
                return false;
            }
            return true;
        }
	}
}
