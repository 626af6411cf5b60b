/*
 * Two WPF dialogs for editing settings. MQTTDetailSet loads an MQTTInfo into its fields. On OK it
 * checks each field's length against limits picked from EBoxMainWindow flags and offers to strip
 * spaces from one field at a time. Only when neither check stops it does it write the fields back
 * into m_mqttNetInfo and close. NetSetting reads EBoxMainWindow.m_CurNetItem when it loads and
 * shows its mode and its three packed addresses as dotted quads. On save it parses those addresses
 * back and stores them, and it clears two EBoxMainWindow frame lists when the mode has changed.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace EBOX
{
	public partial class MQTTDetailSet : Window
	{
		/// <summary>
		/// The prefilling constructor replaces this instance with its argument, and btOk_Click
		/// writes accepted edits into it.
		/// </summary>
		private MQTTInfo m_mqttNetInfo = new MQTTInfo();

		private DataInfo m_DataInfo = new DataInfo();

		public MQTTDetailSet()
		{
			base.WindowStartupLocation = WindowStartupLocation.CenterScreen;
			this.InitializeComponent();
		}

		/// <summary>Prefills the dialog.</summary>
		public MQTTDetailSet(MQTTInfo mqttInfo)
		{
			base.WindowStartupLocation = WindowStartupLocation.CenterScreen;
			this.InitializeComponent();
			this.m_mqttNetInfo = mqttInfo;
			// InitializeComponent has to run before this call, because UpdateDataGUI writes into
			// the text boxes it creates.
			this.UpdateDataGUI();
		}

		/// <summary>Fills the fields from m_mqttNetInfo.</summary>
		public void UpdateDataGUI()
		{
			try
			{
				// Null strings are replaced in the info object itself, not only in the display, so
				// the object holds empty strings from here on.
				if (this.m_mqttNetInfo.identity == null)
				{
					this.m_mqttNetInfo.identity = "";
				}
				if (this.m_mqttNetInfo.password == null)
				{
					this.m_mqttNetInfo.password = "";
				}
				if (this.m_mqttNetInfo.clientID == null)
				{
					this.m_mqttNetInfo.clientID = "";
				}
				if (this.m_mqttNetInfo.sSubjects == null)
				{
					this.m_mqttNetInfo.sSubjects = "";
				}
				if (this.m_mqttNetInfo.sMessages == null)
				{
					this.m_mqttNetInfo.sMessages = "";
				}
				this.txtIdentity.Text = this.m_mqttNetInfo.identity;
				this.txtPassword.Password = this.m_mqttNetInfo.password;
				this.txtClientID.Text = this.m_mqttNetInfo.clientID;
				// btOk_Click turns this text back into a number with Convert.ToInt32, so text that
				// is not a number throws and ends in that method's message box.
				this.txtHeartbeat.Text = this.m_mqttNetInfo.heartbeat.ToString();
				this.txtSubjects.Text = this.m_mqttNetInfo.sSubjects;
				this.txtMsgs.Text = this.m_mqttNetInfo.sMessages;
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message);
			}
		}

		/// <summary>长度校验 + 空格剔除，通过后保存并关闭。</summary>
		private void btOk_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				// Later flags override earlier ones. For example, with PAIBOX70BIT and
				// PAIBOX100BIT at 1 and the others at 0: nMaxLenPW goes 66 then 48, nMaxLenInfo
				// goes 66 then 200, and nMaxLen goes 48 then 100.
				int nMaxLen = 0;
				int nMaxLenPW = 0;
				int nMaxLenInfo = 0;
				if (EBoxMainWindow.PAIBOX70BIT == 1)
				{
					nMaxLenPW = 66;
					nMaxLenInfo = 66;
				}
				else
				{
					nMaxLenPW = 48;
					nMaxLenInfo = 48;
				}
				if (EBoxMainWindow.PAIBOX90BIT == 1)
				{
					nMaxLenInfo = 90;
				}
				if (EBoxMainWindow.PAIBOX66BIT == 1)
				{
					nMaxLen = 66;
				}
				else
				{
					nMaxLen = 48;
				}
				if (EBoxMainWindow.PAIBOX100BIT == 1)
				{
					nMaxLenPW = 48;
					nMaxLen = 100;
					nMaxLenInfo = 200;
				}
				// A limit is reached at equality, so with nMaxLen 48 an identity of 47 characters
				// passes and one of 48 is rejected. Messages are capped at 250 whatever the flags
				// are.
				if (!(this.txtIdentity.Text.Length >= nMaxLen || this.txtPassword.Password.Length >= nMaxLen || this.txtClientID.Text.Length >= nMaxLenInfo || this.txtSubjects.Text.Length >= nMaxLenPW || this.txtMsgs.Text.Length >= 250))
				{
					// Only the first field found with a space is handled. After it is stripped or
					// the user declines, the method returns without saving, so OK must be pressed
					// again. A single leading or trailing space is enough to trigger this.
					if (this.txtIdentity.Text.Length > 0 && this.txtIdentity.Text.Split(' ').Length > 1)
					{
						MessageBoxResult mbrYes = MessageBox.Show("账号填写错误！存有空格符，是否清除。。。", "警告", MessageBoxButton.YesNo);
						if (MessageBoxResult.Yes == mbrYes)
						{
							this.txtIdentity.Text = this.txtIdentity.Text.Replace(" ", "");
						}
					}
					else if (this.txtPassword.Password.Length > 0 && this.txtPassword.Password.Split(' ').Length > 1)
					{
						MessageBoxResult mbrYes = MessageBox.Show("密码填写错误！存有空格符，是否清除。。。", "警告", MessageBoxButton.YesNo);
						if (MessageBoxResult.Yes == mbrYes)
						{
							this.txtPassword.Password = this.txtPassword.Password.Replace(" ", "");
						}
					}
					else if (this.txtClientID.Text.Length > 0 && this.txtClientID.Text.Split(' ').Length > 1)
					{
						MessageBoxResult mbrYes = MessageBox.Show("客户端ID填写错误！存有空格符，是否清除。。。", "警告", MessageBoxButton.YesNo);
						if (MessageBoxResult.Yes == mbrYes)
						{
							this.txtClientID.Text = this.txtClientID.Text.Replace(" ", "");
						}
					}
					else
					{
						// The heartbeat is converted first, so bad heartbeat text throws before
						// any field of m_mqttNetInfo changes.
						this.m_mqttNetInfo.heartbeat = Convert.ToInt32(this.txtHeartbeat.Text);
						this.m_mqttNetInfo.identity = this.txtIdentity.Text;
						this.m_mqttNetInfo.password = this.txtPassword.Password;
						this.m_mqttNetInfo.clientID = this.txtClientID.Text;
						this.m_mqttNetInfo.sSubjects = this.txtSubjects.Text;
						this.m_mqttNetInfo.sMessages = this.txtMsgs.Text;
						this.Close();
					}
					// Returning here skips the length-error message below.
					return;
				}
				MessageBox.Show("账号、密码或者客户端ID填写长度超出范围！");
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message);
			}
		}

		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			base.ResizeMode = ResizeMode.NoResize;
		}

		private void btCancel_Click(object sender, RoutedEventArgs e)
		{
			this.Close();
		}
	}

	public partial class NetSetting : Window
	{
		/// <summary>
		/// Holds the mode as it was when the dialog loaded or was last saved. SaveNetItem compares
		/// against it to decide whether to clear the frame lists.
		/// </summary>
		private int m_nOldMode;

		private NetItem m_CurNetItem = new NetItem();

		public NetSetting()
		{
			base.WindowStartupLocation = WindowStartupLocation.CenterScreen;
			this.InitializeComponent();
		}

		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			base.ResizeMode = ResizeMode.NoResize;
			this.m_CurNetItem = EBoxMainWindow.m_CurNetItem;
			this.m_nOldMode = EBoxMainWindow.m_CurNetItem.nMode;
			// The item order must match nMode values 0, 1 and 2, because SelectedIndex is set from
			// nMode and read back as nMode.
			this.comboxMod.Items.Add("主");
			this.comboxMod.Items.Add("从");
			this.comboxMod.Items.Add("监听");
			this.comboxMod.SelectedIndex = this.m_CurNetItem.nMode;
			// The first octet sits in the high byte: nIPAddr 0xC0A80101 shows as 192.168.1.1.
			this.txtIPAddr.Text = (this.m_CurNetItem.nIPAddr >> 24 & 0xFF).ToString() + "." + (this.m_CurNetItem.nIPAddr >> 16 & 0xFF).ToString() + "." + (this.m_CurNetItem.nIPAddr >> 8 & 0xFF).ToString() + "." + (this.m_CurNetItem.nIPAddr & 0xFF).ToString();
			this.txtMask.Text = (this.m_CurNetItem.nMask >> 24 & 0xFF).ToString() + "." + (this.m_CurNetItem.nMask >> 16 & 0xFF).ToString() + "." + (this.m_CurNetItem.nMask >> 8 & 0xFF).ToString() + "." + (this.m_CurNetItem.nMask & 0xFF).ToString();
			this.txtGateway.Text = (this.m_CurNetItem.nGateway >> 24 & 0xFF).ToString() + "." + (this.m_CurNetItem.nGateway >> 16 & 0xFF).ToString() + "." + (this.m_CurNetItem.nGateway >> 8 & 0xFF).ToString() + "." + (this.m_CurNetItem.nGateway & 0xFF).ToString();
		}

		/// <summary>Parses a dotted-quad address; on error shows a MessageBox and returns 0.</summary>
		private uint GetNetValue(string sValue, int nType)
		{
			uint nValue = 0u;
			uint nSubValue = 0u;
			string[] strTemp = sValue.Split('.');
			if (strTemp.Length != 4)
			{
				MessageBox.Show("IP地址填写错误！");
				return 0u;
			}
			nValue = 0u;
			for (int i = 0; i < 4; i++)
			{
				// Text that is not a number, or a negative number, makes Convert.ToUInt32 throw,
				// and SaveNetItem's catch reports it.
				nSubValue = Convert.ToUInt32(strTemp[i]);
				if (nSubValue > 255 || nSubValue < 0)
				{
					MessageBox.Show("网关PLC以太网参数配置出错！");
					return 0u;
				}
				if (nType == 1 && i == 3 && nSubValue == 0)
				{
					MessageBox.Show("网关IP信息配置出错！");
					return 0u;
				}
				nValue += nSubValue << 24 - i * 8;
			}
			return nValue;
		}

		/// <summary>模式改变时清空缓冲。</summary>
		private bool SaveNetItem()
		{
			try
			{
				// All three addresses parse before any field is stored, so a failure leaves the
				// shared item as it was.
				uint nIPAddr = this.GetNetValue(this.txtIPAddr.Text, 1);
				if (nIPAddr == 0)
				{
					return false;
				}
				uint nMask = this.GetNetValue(this.txtMask.Text, 2);
				if (nMask == 0)
				{
					return false;
				}
				uint nGateway = this.GetNetValue(this.txtGateway.Text, 3);
				if (nGateway == 0)
				{
					return false;
				}
				// These stores are reached only after all three addresses have parsed.
				this.m_CurNetItem.nMode = this.comboxMod.SelectedIndex;
				this.m_CurNetItem.nIPAddr = nIPAddr;
				this.m_CurNetItem.nMask = nMask;
				this.m_CurNetItem.nGateway = nGateway;
				if (this.m_nOldMode != this.m_CurNetItem.nMode)
				{
					// The frame lists are cleared only on an actual mode change; saving with the
					// same mode keeps them.
					EBoxMainWindow.m_NetFrameData.Clear();
					EBoxMainWindow.m_FreeNetFrameData.Clear();
				}
				this.m_nOldMode = this.m_CurNetItem.nMode;
				return true;
			}
			catch (Exception e)
			{
				MessageBox.Show(e.Message);
				return false;
			}
		}

		private void btSave_Click(object sender, RoutedEventArgs e)
		{
			// On failure the dialog stays open, because SaveNetItem has already shown the error.
			if (this.SaveNetItem())
			{
				MessageBox.Show("网关以太网通讯参数配置保存成功。");
				this.Close();
			}
		}

		private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
		}

		private void btCancel_Click(object sender, RoutedEventArgs e)
		{
			this.Close();
		}
	}
}
