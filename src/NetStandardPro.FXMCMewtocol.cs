/*
 * Builds the send and receive frame layouts for one FrameDataItem under two protocols, and appends
 * them as DataInfo rows to the shared m_SendAttrList and m_RcvAttrList. Each method first picks a
 * command code, an element type code, an address and a payload size from item.nStatus,
 * m_NetItem.nMode, item.nDesType, item.nDataType and item.nCloudType. It then writes the header
 * and end bytes back onto item as hex strings with their lengths. Rows are appended in frame
 * order: header bytes, a block of payload placeholder rows sized from item.nNumber, then, in the
 * second method only, two rows tagged with the ECC range, then end bytes. nAttrNum counts from 0
 * in each list within one call, so row indices are local to the frame being added.
 */
using System;

namespace EBOX
{

	public partial class NetStandardPro : System.Windows.Window
	{
		/// <summary>
		/// Lays out a binary frame whose header is written as hex text, two characters per byte.
		/// num is the count that goes into the header and num2 is the number of payload rows. num7
		/// is the element address, text4 is a two-character element type code, and text2 and text3
		/// are the send and receive headers.
		/// </summary>
		public void Update30FX_2MCProtocol(FrameDataItem item)
		{
			byte[] array = new byte[4];
			int num = 0;
			int num2 = 0;
			int num3 = 0;
			int num4 = 0;
			int num5 = 0;
			int num6 = 0;
			int num7 = 0;
			int num8 = 0;
			string text = "";
			string text2 = "";
			string text3 = "";
			string text4 = "";
			string text5 = "";
			string[] array2 = new string[50];
			string[] array3 = new string[50];
			string[] array4 = new string[50];
			try
			{
				// Each comma-separated label becomes the sNote of the send header byte at the same
				// index. The trailing empty entries give the later header bytes blank notes rather
				// than an index error.
				text5 = "副标题,PLC编号,CPU定时器L,CPU定时器H,元件地址L,元件地址,元件地址,元件地址H,元件类型L,元件类型H,数据长度,,,,,,";
				array2 = text5.Split(new char[1]
				{
					','
				});
				// The receive header is only two bytes long, so only the first two labels are
				// used.
				text5 = "副标题,结束代码,,,,,,";
				array4 = text5.Split(new char[1]
				{
					','
				});
				DataInfo dataInfo = new DataInfo();
				DataInfo dataInfo2 = new DataInfo();
				// The end strings are cleared, so the end-byte loops below take their lengths from
				// empty strings.
				item.sRcvDataEnd = "";
				item.sDataEnd = "";
				item.nCopyFlags = 1;
				// Status 0 starts from the prefix pair "01"/"81", and any other status starts from
				// "03"/"83". A bit-sized request changes the pair to "00"/"80" or "02"/"82".
				if (item.nStatus == 0)
				{
					text2 = "01";
					text3 = "81";
					if (m_NetItem.nMode == 1)
					{
						switch (item.nDataType)
						{
						case 1:
							// When nNumber is not a multiple of 16, the count stays in bits and
							// one payload row is made per bit. For example, nNumber 20 gives num
							// 20 and num2 20. Otherwise it is converted to words: nNumber 32 gives
							// num 2 and num2 4.
							if (item.nNumber % 16 > 0)
							{
								num = item.nNumber;
								num2 = num;
								text2 = "00";
								text3 = "80";
							}
							else
							{
								num = (item.nNumber + 15) / 16;
								num2 = num * 2;
							}
							break;
						case 2:
						case 0:
							num = item.nNumber;
							num2 = num * 2;
							break;
						}
						switch (item.nDesType)
						{
						case 0:
							// The offset's decimal digits are reparsed as octal, so nDesOff 17
							// becomes address 15. A digit 8 or 9 throws FormatException, which the
							// catch below turns into a message box.
							num7 = Convert.ToInt32(item.nDesOff.ToString(), 8);
							text4 = "Y ";
							break;
						case 1:
							num7 = item.nDesOff;
							text4 = "M ";
							break;
						case 2:
							num7 = item.nDesOff;
							text4 = "D ";
							break;
						}
					}
					else
					{
						switch (item.nDesType)
						{
						case 0:
							if (item.nCloudType == 0)
							{
								if (item.nNumber % 16 > 0)
								{
									num = item.nNumber;
									num2 = num;
									text2 = "00";
									text3 = "80";
								}
								else
								{
									num = (item.nNumber + 15) / 16;
									num2 = num * 2;
								}
							}
							else
							{
								num = item.nNumber;
								num2 = num * 2;
							}
							break;
						case 1:
							num = item.nNumber;
							num2 = num * 2;
							break;
						case 2:
							// For this type each unit counts twice. nNumber 3 gives a header count
							// of 6 and 12 payload rows.
							num = item.nNumber * 2;
							num2 = num * 2;
							break;
						}
						switch (item.nDataType)
						{
						case 0:
							num7 = Convert.ToInt32(item.nDataOff.ToString(), 8);
							text4 = "X ";
							break;
						case 1:
							num7 = Convert.ToInt32(item.nDataOff.ToString(), 8);
							text4 = "Y ";
							break;
						case 2:
							num7 = item.nDataOff;
							text4 = "S ";
							break;
						case 3:
							num7 = item.nDataOff;
							text4 = "L ";
							break;
						case 4:
							num7 = item.nDataOff;
							text4 = "M ";
							break;
						case 5:
							num7 = item.nDataOff;
							text4 = "R ";
							break;
						case 6:
							num7 = item.nDataOff;
							text4 = "D ";
							break;
						case 7:
							num7 = item.nDataOff;
							text4 = "TN";
							break;
						case 8:
							num7 = item.nDataOff;
							text4 = "CN";
							break;
						case 9:
							// Case 9 reuses the "CN" type code with the offset moved up by 200.
							num7 = item.nDataOff + 200;
							text4 = "CN";
							break;
						case 10:
							num7 = item.nDataOff;
							text4 = "W ";
							break;
						}
					}
				}
				else
				{
					text2 = "03";
					text3 = "83";
					if (m_NetItem.nMode == 1)
					{
						switch (item.nDesType)
						{
						case 0:
							if (item.nCloudType == 0)
							{
								if (item.nNumber % 16 > 0)
								{
									num = item.nNumber;
									num2 = num;
									text2 = "02";
									text3 = "82";
								}
								else
								{
									num = (item.nNumber + 15) / 16;
									num2 = num * 2;
								}
							}
							else
							{
								num = item.nNumber;
								num2 = num * 2;
							}
							break;
						case 1:
							num = item.nNumber;
							num2 = num * 2;
							break;
						case 2:
							num = item.nNumber * 2;
							num2 = num * 2;
							break;
						}
						switch (item.nDataType)
						{
						case 0:
							num7 = Convert.ToInt32(item.nDataOff.ToString(), 8);
							text4 = "X ";
							break;
						case 1:
							num7 = Convert.ToInt32(item.nDataOff.ToString(), 8);
							text4 = "Y ";
							break;
						case 2:
							num7 = item.nDataOff;
							text4 = "S ";
							break;
						case 3:
							num7 = item.nDataOff;
							text4 = "L ";
							break;
						case 4:
							num7 = item.nDataOff;
							text4 = "M ";
							break;
						case 5:
							num7 = item.nDataOff;
							text4 = "R ";
							break;
						case 6:
							num7 = item.nDataOff;
							text4 = "D ";
							break;
						case 7:
							num7 = item.nDataOff;
							text4 = "TN";
							break;
						case 8:
							num7 = item.nDataOff;
							text4 = "CN";
							break;
						case 9:
							num7 = item.nDataOff + 200;
							text4 = "CN";
							break;
						case 10:
							num7 = item.nDataOff;
							text4 = "W ";
							break;
						}
					}
					else if (m_NetItem.nMode == 2)
					{
						switch (item.nDesType)
						{
						case 0:
							if (item.nCloudType == 0)
							{
								if (item.nNumber % 16 > 0)
								{
									num = item.nNumber;
									num2 = num;
									text2 = "02";
									text3 = "82";
								}
								else
								{
									num = (item.nNumber + 15) / 16;
									num2 = num * 2;
								}
							}
							else
							{
								num = item.nNumber;
								num2 = num * 2;
							}
							break;
						case 1:
							num = item.nNumber;
							num2 = num * 2;
							break;
						case 2:
							num = item.nNumber * 2;
							num2 = num * 2;
							break;
						}
						switch (item.nDataType)
						{
						case 0:
							num7 = Convert.ToInt32(item.nDataOff.ToString(), 8);
							text4 = "Y ";
							break;
						case 1:
							num7 = item.nDataOff;
							text4 = "M ";
							break;
						case 2:
							num7 = item.nDataOff;
							text4 = "D ";
							break;
						case 3:
							num7 = item.nDataOff;
							text4 = "TN";
							break;
						case 4:
							num7 = item.nDataOff;
							text4 = "CN";
							break;
						case 5:
							num7 = item.nDataOff + 200;
							text4 = "CN";
							break;
						}
					}
					else
					{
						switch (item.nDataType)
						{
						case 1:
							if (item.nNumber % 16 >= 0)
							{
								num = item.nNumber;
								num2 = item.nNumber;
								text2 = "02";
								text3 = "82";
							}
							else
							{
								num = (item.nNumber + 15) / 16;
								num2 = num * 2;
							}
							break;
						case 2:
						case 0:
							num = item.nNumber;
							num2 = num * 2;
							break;
						}
						switch (item.nDesType)
						{
						case 0:
							num7 = Convert.ToInt32(item.nDesOff.ToString(), 8);
							text4 = "Y ";
							break;
						case 1:
							num7 = item.nDesOff;
							text4 = "M ";
							break;
						case 2:
							num7 = item.nDesOff;
							text4 = "D ";
							break;
						}
					}
				}
				// The header is the two-character prefix, the fixed bytes FF0A00, four address
				// bytes, two type bytes, the count byte and 00, which makes 12 bytes. The address
				// is written low byte first: num7 0x1234 gives "34120000".
				text2 += "FF0A00";
				text2 += (num7 & 0xFF).ToString("X2");
				text2 += (num7 >> 8 & 0xFF).ToString("X2");
				text2 += (num7 >> 16 & 0xFF).ToString("X2");
				text2 += (num7 >> 24 & 0xFF).ToString("X2");
				// The type code's ASCII bytes are written in reverse order. "D " (0x44, 0x20)
				// becomes "2044".
				array = System.Text.Encoding.ASCII.GetBytes(text4);
				for (int num9 = array.Length - 1; num9 >= 0; num9--)
				{
					text2 += array[num9].ToString("X2");
				}
				// The count is written with format X2. It stays one byte only while num is at most
				// 255.
				text2 += num.ToString("X2");
				text2 += "00";
				text3 += "00";
				checked
				{
					// The payload rows record the data side's type and offset for status 1 in mode
					// 0 and for status 0 in mode 1. Every other combination records the
					// destination side.
					if ((item.nStatus == 1 && m_NetItem.nMode == 0) || (item.nStatus == 0 && m_NetItem.nMode == 1))
					{
						num6 = item.nDataType;
						num8 = item.nDataOff;
					}
					else
					{
						num6 = item.nDesType;
						num8 = item.nDesOff;
					}
					num3 = 0;
					num5 = 0;
					item.sDataTop = text2;
					// sDataTop holds the header as unseparated hex, so its length halved is the
					// byte count. For the usual 12-byte header that is 24 characters and 12 rows.
					item.nDataTopLen = text2.Length / 2;
					for (int i = 0; i < item.nDataTopLen; i++)
					{
						dataInfo = new DataInfo();
						dataInfo.nFrameSource = m_nType;
						dataInfo.nFrameNum = item.nFrameNum;
						dataInfo.nAttrNum = num3;
						dataInfo.nFrameType = 0;
						dataInfo.nFunc = 0;
						dataInfo.nCMPflag = 1;
						// Each header row holds one two-character hex byte and is marked with
						// nCMPflag 1. Its note comes from the label list at the same index.
						text = text2.Substring(i * 2, 2).Trim();
						dataInfo.sDataValue = text;
						dataInfo.sNote = array2[i];
						m_SendAttrList.Add(dataInfo);
						num3++;
					}
					item.sRcvDataTop = text3;
					item.nRcvDataTopLen = text3.Length / 2;
					for (int j = 0; j < item.nRcvDataTopLen; j++)
					{
						dataInfo2 = new DataInfo();
						dataInfo2.nFrameSource = m_nType;
						dataInfo2.nFrameNum = item.nFrameNum;
						dataInfo2.nAttrNum = num5;
						dataInfo2.nFrameType = 0;
						dataInfo2.nFunc = 1;
						dataInfo2.nCMPflag = 1;
						text = text3.Substring(j * 2, 2).Trim();
						dataInfo2.sDataValue = text;
						dataInfo2.sNote = array4[j];
						m_RcvAttrList.Add(dataInfo2);
						num5++;
					}
					// Status 1 puts the payload placeholders on the send side. Any other status
					// puts them on the receive side, right after that list's header rows. Every
					// placeholder carries the same nStartAttrNum (index of the first payload row),
					// type, offset, nNumber and nByteLen (total payload rows), so each row can
					// find its block.
					if (item.nStatus == 1)
					{
						num4 = num3;
						for (int k = 0; k < num2; k++)
						{
							dataInfo = new DataInfo();
							dataInfo.nFrameSource = m_nType;
							dataInfo.nFrameNum = item.nFrameNum;
							dataInfo.nAttrNum = num3;
							dataInfo.nStartAttrNum = num4;
							dataInfo.nFrameType = 1;
							dataInfo.nFunc = 0;
							dataInfo.nDataType = num6;
							dataInfo.nDataOff = num8;
							dataInfo.nNumber = item.nNumber;
							dataInfo.nByteLen = num2;
							m_SendAttrList.Add(dataInfo);
							num3++;
						}
					}
					else
					{
						num4 = num5;
						for (int l = 0; l < num2; l++)
						{
							dataInfo2 = new DataInfo();
							dataInfo2.nFrameSource = m_nType;
							dataInfo2.nFrameNum = item.nFrameNum;
							dataInfo2.nAttrNum = num5;
							dataInfo2.nStartAttrNum = num4;
							dataInfo2.nFrameType = 1;
							dataInfo2.nFunc = 1;
							dataInfo2.nDataType = num6;
							dataInfo2.nDataOff = num8;
							dataInfo2.nNumber = item.nNumber;
							dataInfo2.nByteLen = num2;
							m_RcvAttrList.Add(dataInfo2);
							num5++;
						}
					}
					// Only one end label is defined, so the loop notes cover a single end byte.
					array3[0] = "结束符";
					item.nDataEndLen = item.sDataEnd.Length / 2;
					for (int m = 0; m < item.nDataEndLen; m++)
					{
						dataInfo = new DataInfo();
						dataInfo.nFrameSource = m_nType;
						dataInfo.nFrameNum = item.nFrameNum;
						dataInfo.nAttrNum = num3;
						dataInfo.nFrameType = 0;
						dataInfo.nFunc = 0;
						text = item.sDataEnd.Substring(m * 2, 2).Trim();
						dataInfo.sDataValue = text;
						dataInfo.sNote = array3[m];
						m_SendAttrList.Add(dataInfo);
						num3++;
					}
					item.nRcvDataEndLen = item.sRcvDataEnd.Length / 2;
					for (int n = 0; n < item.nRcvDataEndLen; n++)
					{
						dataInfo2 = new DataInfo();
						dataInfo2.nFrameSource = m_nType;
						dataInfo2.nFrameNum = item.nFrameNum;
						dataInfo2.nAttrNum = num5;
						dataInfo2.nFrameType = 0;
						dataInfo2.nFunc = 1;
						text = item.sRcvDataEnd.Substring(n * 2, 2).Trim();
						dataInfo2.sDataValue = text;
						dataInfo2.sNote = array3[n];
						m_RcvAttrList.Add(dataInfo2);
						num5++;
					}
					// No ECC rows are added by this method, so all ECC fields on item are zeroed
					// for both directions.
					item.nECCType = 0;
					item.nECCStart = 0;
					item.nECCPos = 0;
					item.nECCEnd = 0;
					item.nRcvECCType = 0;
					item.nRcvECCPos = 0;
					item.nRcvECCStart = 0;
					item.nRcvECCEnd = 0;
				}
			}
			catch (Exception ex)
			{
				// Any exception in the layout, including a bad octal offset or overflow inside the
				// checked block, is only shown to the user. Rows already appended to the lists
				// stay there.
				System.Windows.MessageBox.Show(ex.Message);
			}
		}

		/// <summary>
		/// Lays out an ASCII text frame. Every character of the send and receive headers becomes
		/// one row, holding that character's byte as hex. The method has no try/catch, so an
		/// out-of-range index into sMewDataType or a label array, or an overflow inside the checked
		/// block, propagates to the caller.
		/// </summary>
		public void UpdateNetMeWtocolProtocol(FrameDataItem item)
		{
			int num = 0;
			int num2 = 0;
			int num3 = 0;
			int num4 = 0;
			int num5 = 0;
			int num6 = 0;
			int num7 = 0;
			string text = "";
			string text2 = "";
			string text3 = "";
			string text4 = "";
			byte[] array = new byte[50];
			byte[] array2 = new byte[50];
			byte[] array3 = new byte[50];
			string[] array4 = new string[50];
			string[] array5 = new string[50];
			string[] array6 = new string[50];
			DataInfo dataInfo = new DataInfo();
			DataInfo dataInfo2 = new DataInfo();
			// array5 labels the receive header. It names six bytes, which matches the six
			// characters of "%", two station digits, "$" and a two-letter command.
			text4 = "起始,站点号,站点号,帧标识,指令名称,指令名称,,,,,,,,,,,,,";
			array5 = text4.Split(',');
			text4 = "起始,站点号,站点号,帧标识,指令名称,指令名称,";
			// The station number is written as two hex digits: station 1 gives the send prefix
			// "%01#" and the receive prefix "%01$".
			text2 = "%";
			text2 += item.nStation.ToString("X2");
			text2 += "#";
			text3 = "%";
			text3 += item.nStation.ToString("X2");
			// Both directions end with a carriage return. It is converted to byte rows (0D) near
			// the end of the method.
			item.sDataEnd = "\r";
			item.sRcvDataEnd = "\r";
			text3 += "$";
			checked
			{
				if (item.nStatus == 0)
				{
					// The label set for the rest of the send header follows the same split as the
					// command choice below. The lower type codes use a four-digit address, and the
					// higher ones use a five-digit address with a different label sequence.
					if ((m_NetItem.nMode == 1 && item.nDesType <= 2) || (m_NetItem.nMode != 1 && item.nDataType <= 3))
					{
						text4 += "指令名称,数据类型,起始地址,起始地址,起始地址,起始地址,结束地址,结束地址,结束地址,结束地址,";
					}
					else
					{
						text4 += "数据类型,起始地址,起始地址,起始地址,起始地址,起始地址,结束地址,结束地址,结束地址,结束地址,结束地址,";
					}
					if (m_NetItem.nMode == 1)
					{
						switch (item.nDataType)
						{
						case 2:
						case 0:
							// For data types 0 and 2, num counts payload characters: nNumber 3
							// gives 3*2*2 = 12 rows. num2 counts units for the end address, here
							// 3.
							num = item.nNumber * 2;
							num *= 2;
							num2 = item.nNumber;
							break;
						case 1:
							// For data type 1, num is the bits rounded up to bytes and num2 is the
							// bits rounded up to 16-bit units. nNumber 20 gives num 3 and num2 2.
							num = (item.nNumber + 7) / 8;
							num2 = (item.nNumber + 15) / 16;
							break;
						}
						switch (item.nDesType)
						{
						case 0:
						case 1:
						case 2:
							text2 += "RCC";
							text3 += "RC";
							text2 += sMewDataType[item.nDataType];
							// The start and end addresses use fixed-width decimal. nDesOff 10 with
							// num2 3 gives "0010" then "0012", because the end is start + num2 -
							// 1.
							text2 += item.nDesOff.ToString("D4");
							text2 += (item.nDesOff + num2 - 1).ToString("D4");
							break;
						case 3:
						case 4:
						case 5:
							text2 += "RD";
							text3 += "RD";
							text2 += sMewDataType[item.nDataType];
							text2 += item.nDesOff.ToString("D5");
							text2 += (item.nDesOff + num2 - 1).ToString("D5");
							break;
						}
					}
					else
					{
						switch (item.nDesType)
						{
						case 0:
							if (item.nCloudType == 0)
							{
								num = (item.nNumber + 7) / 8;
								num2 = (item.nNumber + 15) / 16;
							}
							else
							{
								num = item.nNumber * 2;
								num2 = item.nNumber;
							}
							break;
						case 1:
							num = item.nNumber * 2;
							num2 = item.nNumber;
							break;
						case 2:
							num = item.nNumber * 4;
							num2 = item.nNumber * 2;
							break;
						}
						// Here every computed num is doubled, one way the row count can end up at
						// two rows per byte. For example, nDesType 1 with nNumber 3 gives 12 rows.
						num *= 2;
						switch (item.nDataType)
						{
						case 3:
						case 2:
						case 1:
						case 0:
							text2 += "RCC";
							text3 += "RC";
							text2 += sMewDataType[item.nDataType];
							text2 += item.nDataOff.ToString("D4");
							text2 += (item.nDataOff + num2 - 1).ToString("D4");
							break;
						case 6:
						case 5:
						case 4:
							text2 += "RD";
							text3 += "RD";
							text2 += sMewDataType[item.nDataType];
							text2 += item.nDataOff.ToString("D5");
							text2 += (item.nDataOff + num2 - 1).ToString("D5");
							break;
						}
					}
				}
				else
				{
					if ((m_NetItem.nMode == 0 && item.nDesType <= 2) || (m_NetItem.nMode == 1 && item.nDataType <= 3) || (m_NetItem.nMode == 2 && item.nDataType <= 2))
					{
						text4 += "指令名称,数据类型,起始地址,起始地址,起始地址,起始地址,结束地址,结束地址,结束地址,结束地址,";
					}
					else
					{
						text4 += "数据类型,起始地址,起始地址,起始地址,起始地址,起始地址,结束地址,结束地址,结束地址,结束地址,结束地址,";
					}
					if (m_NetItem.nMode == 1)
					{
						switch (item.nDesType)
						{
						case 0:
							if (item.nCloudType == 0)
							{
								num = (item.nNumber + 7) / 8;
								num2 = (item.nNumber + 15) / 16;
							}
							else
							{
								num = item.nNumber * 2;
								num2 = item.nNumber;
							}
							break;
						case 1:
							num = item.nNumber * 2;
							num2 = item.nNumber;
							break;
						case 2:
							num = item.nNumber * 4;
							num2 = item.nNumber * 2;
							break;
						}
						num *= 2;
						switch (item.nDataType)
						{
						case 3:
						case 2:
						case 1:
						case 0:
							// A single element of data type 1 uses a short form: a three-digit
							// decimal offset followed by nDataOff2 as one hex digit. nDataOff 12
							// with nDataOff2 10 gives "012A". The receive side expects "WC" in
							// both forms.
							if (item.nNumber == 1 && item.nDataType == 1)
							{
								text2 += "WCS";
								text2 += sMewDataType[item.nDataType];
								text2 += item.nDataOff.ToString("D3");
								text2 += item.nDataOff2.ToString("X1");
							}
							else
							{
								text2 += "WCC";
								text2 += sMewDataType[item.nDataType];
								text2 += item.nDataOff.ToString("D4");
								text2 += (item.nDataOff + num2 - 1).ToString("D4");
							}
							text3 += "WC";
							break;
						case 4:
						case 5:
						case 6:
							text2 += "WD";
							text3 += "WD";
							text2 += sMewDataType[item.nDataType];
							text2 += item.nDataOff.ToString("D5");
							text2 += (item.nDataOff + num2 - 1).ToString("D5");
							break;
						}
					}
					else if (m_NetItem.nMode == 2)
					{
						switch (item.nDesType)
						{
						case 0:
							if (item.nCloudType == 0)
							{
								num = (item.nNumber + 7) / 8;
								num2 = (item.nNumber + 15) / 16;
							}
							else
							{
								num = item.nNumber * 2;
								num2 = item.nNumber;
							}
							break;
						case 1:
							num = item.nNumber * 2;
							num2 = item.nNumber;
							break;
						case 2:
							num = item.nNumber * 4;
							num2 = item.nNumber * 2;
							break;
						}
						num *= 2;
						switch (item.nDataType)
						{
						case 2:
						case 1:
						case 0:
							if (item.nNumber == 1 && item.nDataType == 1)
							{
								text2 += "WCS";
								text2 += sMewDataType[item.nDataType];
								text2 += item.nDataOff.ToString("D3");
								text2 += item.nDataOff2.ToString("X1");
							}
							else
							{
								text2 += "WCC";
								text2 += sMewDataType[item.nDataType];
								text2 += item.nDataOff.ToString("D4");
								text2 += (item.nDataOff + num2 - 1).ToString("D4");
							}
							text3 += "WC";
							break;
						case 3:
						case 4:
						case 5:
							text2 += "WD";
							text3 += "WD";
							text2 += sMewDataType[item.nDataType];
							text2 += item.nDataOff.ToString("D5");
							text2 += (item.nDataOff + num2 - 1).ToString("D5");
							break;
						}
					}
					else
					{
						switch (item.nDataType)
						{
						case 2:
						case 0:
							num = item.nNumber * 2;
							num *= 2;
							num2 = item.nNumber;
							break;
						case 1:
							num = (item.nNumber + 7) / 8;
							num2 = (item.nNumber + 15) / 16;
							break;
						}
						switch (item.nDesType)
						{
						case 0:
						case 1:
						case 2:
							if (item.nNumber == 1 && item.nDataType == 1)
							{
								text2 += "WCS";
								// In this branch the type code is looked up at nDesType + 1, not
								// at the data type index used by the other branches.
								text2 += sMewDataType[item.nDesType + 1];
								text2 += item.nDesOff.ToString("D3");
								text2 += item.nDesOff2.ToString("X1");
							}
							else
							{
								text2 += "WCC";
								text2 += sMewDataType[item.nDesType + 1];
								text2 += item.nDesOff.ToString("D4");
								text2 += (item.nDesOff + num2 - 1).ToString("D4");
							}
							text3 += "WC";
							break;
						case 3:
						case 4:
						case 5:
							text2 += "WD";
							text3 += "WD";
							text2 += sMewDataType[item.nDesType + 1];
							text2 += item.nDesOff.ToString("D5");
							text2 += (item.nDesOff + num2 - 1).ToString("D5");
							break;
						}
					}
				}
				// The extra empty entries pad the send labels, so header bytes beyond the named
				// ones get blank notes instead of an index error.
				text4 += ",,,,,,,,,,,,,,";
				array4 = text4.Split(',');
				array = System.Text.Encoding.ASCII.GetBytes(text2);
				array2 = System.Text.Encoding.ASCII.GetBytes(text3);
				// As in the first method, this picks whether the payload rows record the data side
				// or the destination side.
				if ((item.nStatus == 1 && m_NetItem.nMode == 0) || (item.nStatus == 0 && m_NetItem.nMode == 1))
				{
					num5 = item.nDataType;
					num6 = item.nDataOff;
				}
				else
				{
					num5 = item.nDesType;
					num6 = item.nDesOff;
				}
				item.nCopyFlags = 1;
				num3 = 0;
				num4 = 0;
				item.sDataTop = "";
				// One row is made per ASCII byte of the send header, and sDataTop is rebuilt from
				// those bytes as unseparated hex.
				item.nDataTopLen = array.Length;
				for (int i = 0; i < item.nDataTopLen; i++)
				{
					dataInfo = new DataInfo();
					dataInfo.nFrameSource = m_nType;
					dataInfo.nFrameNum = item.nFrameNum;
					dataInfo.nFrameType = 0;
					dataInfo.nFunc = 0;
					dataInfo.nAttrNum = num3;
					dataInfo.nCMPflag = 1;
					dataInfo.sDataValue = array[i].ToString("X2");
					item.sDataTop += dataInfo.sDataValue;
					dataInfo.sNote = array4[i];
					m_SendAttrList.Add(dataInfo);
					num3++;
				}
				item.sRcvDataTop = "";
				item.nRcvDataTopLen = array2.Length;
				for (int j = 0; j < item.nRcvDataTopLen; j++)
				{
					dataInfo2 = new DataInfo();
					dataInfo2.nFrameSource = m_nType;
					dataInfo2.nFrameNum = item.nFrameNum;
					dataInfo2.nFunc = 1;
					dataInfo2.nFrameType = 0;
					dataInfo2.nAttrNum = num4;
					dataInfo2.nCMPflag = 1;
					text = array2[j].ToString("X2");
					// Unlike sDataTop, sRcvDataTop puts a space after each hex byte.
					item.sRcvDataTop = item.sRcvDataTop + text + " ";
					dataInfo2.sDataValue = array2[j].ToString("X2");
					dataInfo2.sNote = array5[j];
					m_RcvAttrList.Add(dataInfo2);
					num4++;
				}
				if (item.nCopyFlags == 1)
				{
					// Status 1 adds the payload rows to the send list. Any other status adds them
					// to the receive list. Each row shares the same start index, type, offset,
					// nNumber and byte length.
					if (item.nStatus == 1)
					{
						num7 = num3;
						for (int k = 0; k < num; k++)
						{
							dataInfo = new DataInfo();
							dataInfo.nFrameNum = item.nFrameNum;
							dataInfo.nFrameSource = m_nType;
							dataInfo.nAttrNum = num3;
							dataInfo.nStartAttrNum = num7;
							dataInfo.nFrameType = 1;
							dataInfo.nFunc = 0;
							dataInfo.nDataType = num5;
							dataInfo.nDataOff = num6;
							dataInfo.nNumber = item.nNumber;
							dataInfo.nByteLen = num;
							m_SendAttrList.Add(dataInfo);
							num3++;
						}
					}
					else
					{
						num7 = num4;
						for (int l = 0; l < num; l++)
						{
							dataInfo2 = new DataInfo();
							dataInfo2.nFrameNum = item.nFrameNum;
							dataInfo2.nFrameSource = m_nType;
							dataInfo2.nAttrNum = num4;
							dataInfo2.nStartAttrNum = num7;
							dataInfo2.nFrameType = 1;
							dataInfo2.nFunc = 1;
							dataInfo2.nDataType = num5;
							dataInfo2.nDataOff = num6;
							dataInfo2.nNumber = item.nNumber;
							dataInfo2.nByteLen = num;
							m_RcvAttrList.Add(dataInfo2);
							num4++;
						}
					}
				}
				// The send ECC covers rows 0 to num3 - 1, that is header plus payload, and sits at
				// index num3. For example, 16 header rows and 12 payload rows give nECCEnd 27 and
				// nECCPos 28. Two frame-type-2 rows are then appended there, each with nByteLen 2.
				item.nECCType = 4;
				item.nECCStart = 0;
				item.nECCEnd = num3 - 1;
				item.nECCPos = num3;
				num7 = num3;
				if (item.nECCType > 0)
				{
					for (int m = 0; m < 2; m++)
					{
						dataInfo = new DataInfo();
						dataInfo.nFrameSource = m_nType;
						dataInfo.nFrameNum = item.nFrameNum;
						dataInfo.nAttrNum = num3;
						dataInfo.nStartAttrNum = num7;
						dataInfo.nFrameType = 2;
						dataInfo.nFunc = 0;
						dataInfo.nECCType = item.nECCType;
						dataInfo.nECCStart = item.nECCStart;
						dataInfo.nECCEnd = item.nECCEnd;
						dataInfo.nByteLen = 2;
						m_SendAttrList.Add(dataInfo);
						num3++;
					}
				}
				// The receive side is given the same ECC span over its own header and payload
				// rows, with its own two rows at index num4.
				item.nRcvECCType = 4;
				item.nRcvECCStart = 0;
				item.nRcvECCEnd = num4 - 1;
				item.nRcvECCPos = num4;
				num7 = num4;
				for (int n = 0; n < 2; n++)
				{
					dataInfo2 = new DataInfo();
					dataInfo2.nFrameSource = m_nType;
					dataInfo2.nFrameNum = item.nFrameNum;
					dataInfo2.nAttrNum = num4;
					dataInfo2.nStartAttrNum = num7;
					dataInfo2.nFrameType = 2;
					dataInfo2.nFunc = 1;
					dataInfo2.nECCType = item.nRcvECCType;
					dataInfo2.nECCStart = item.nRcvECCStart;
					dataInfo2.nECCEnd = item.nRcvECCEnd;
					dataInfo2.nByteLen = 2;
					m_RcvAttrList.Add(dataInfo2);
					num4++;
				}
				// Only two end labels exist, which is enough for the one-byte carriage return.
				array6[0] = "终止符";
				array6[1] = "终止符";
				// The end string is replaced by its hex form, so "\r" is stored as "0D" with
				// nDataEndLen 1. The receive end below is handled the same way.
				array3 = System.Text.Encoding.ASCII.GetBytes(item.sDataEnd);
				item.sDataEnd = "";
				item.nDataEndLen = array3.Length;
				for (int num8 = 0; num8 < item.nDataEndLen; num8++)
				{
					dataInfo = new DataInfo();
					dataInfo.nFrameSource = m_nType;
					dataInfo.nFrameNum = item.nFrameNum;
					dataInfo.nAttrNum = num3;
					dataInfo.nFrameType = 0;
					dataInfo.nFunc = 0;
					text = array3[num8].ToString("X2");
					item.sDataEnd += text;
					dataInfo.sDataValue = text;
					dataInfo.sNote = array6[num8];
					m_SendAttrList.Add(dataInfo);
					num3++;
				}
				array3 = System.Text.Encoding.ASCII.GetBytes(item.sRcvDataEnd);
				item.sRcvDataEnd = "";
				item.nRcvDataEndLen = array3.Length;
				for (int num9 = 0; num9 < array3.Length; num9++)
				{
					dataInfo2 = new DataInfo();
					dataInfo2.nFrameSource = m_nType;
					dataInfo2.nFrameNum = item.nFrameNum;
					dataInfo2.nAttrNum = num4;
					dataInfo2.nFrameType = 0;
					dataInfo2.nFunc = 1;
					text = array3[num9].ToString("X2");
					item.sRcvDataEnd += text;
					dataInfo2.sDataValue = text;
					dataInfo2.sNote = array6[num9];
					m_RcvAttrList.Add(dataInfo2);
					num4++;
				}
			}
		}
	}
}
