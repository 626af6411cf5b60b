/*
 * Dialog that edits two register ranges of a selective-subscription configuration, one for
 * subjects and one for content. Values are stored zero-based in MQTT_SUBCONFIG and shown offset by
 * 40001, so a stored 0 displays as 40001 and a typed 40010 saves as 9. The constructor that takes
 * a config copies its fields into the text boxes. OK validates all four boxes, writes them back
 * and closes, while Cancel closes without writing.
 */
using System;
using System.Windows.Markup;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;

namespace EBOX
{
    /// <summary>
    /// 自定义json文件的窗口
    /// </summary>
    public partial class SelfJsonSetWin : Window
    {
        /// <summary>
        /// 选择性订阅文件中的结构体
        /// </summary>
        MQTT_SUBCONFIG m_JsonCfg = new MQTT_SUBCONFIG();

        /// <summary>
        /// 构造函数
        /// </summary>
        public SelfJsonSetWin()
        {
            this.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
            InitializeComponent();
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="JsonCfg">选择性订阅文件中的结构体</param>
        public SelfJsonSetWin(MQTT_SUBCONFIG JsonCfg)
        {
            this.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
            InitializeComponent();
            // Must follow InitializeComponent, because UpdateDataGUI writes to the text boxes that
            // it creates.
            m_JsonCfg = JsonCfg;

            //更新GUI
            UpdateDataGUI();
        }

        /// <summary>
        /// 用来更新GUI，包括选择性订阅主题范围
        /// </summary>
        public void UpdateDataGUI()
        {
            // Display adds 40001 and btOk_Click subtracts it, so the two stay inverses; change
            // both together.
            txtSubjectStart.Text = (m_JsonCfg.u16_subtpoicstart + 40001).ToString();
            txtSubjectEnd.Text = (m_JsonCfg.u16_subtpoicend + 40001).ToString();

            txtContentStart.Text = (m_JsonCfg.u16_subtpoicstart2 + 40001).ToString();
            txtContentEnd.Text = (m_JsonCfg.u16_subtpoicend2 + 40001).ToString();
        }

        /// <summary>
        /// “确定”按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btOk_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // If any box fails MQTTNet.IsDataValue, the click returns with no message and the
                // window stays open for correction.
                if (MQTTNet.IsDataValue(txtSubjectStart.Text) == false ||
                    MQTTNet.IsDataValue(txtSubjectEnd.Text) == false ||
                    MQTTNet.IsDataValue(txtContentStart.Text) == false ||
                    MQTTNet.IsDataValue(txtContentEnd.Text) == false)
                    return;
                // Start and end are not compared, so a start above its end is saved as typed.
                m_JsonCfg.u16_subtpoicstart = Convert.ToInt32(txtSubjectStart.Text) - 40001;
                m_JsonCfg.u16_subtpoicend = Convert.ToInt32(txtSubjectEnd.Text) - 40001;
                m_JsonCfg.u16_subtpoicstart2 = Convert.ToInt32(txtContentStart.Text) - 40001;
                m_JsonCfg.u16_subtpoicend2 = Convert.ToInt32(txtContentEnd.Text) - 40001;
                this.Close();
            }
            catch (Exception ex)
            {
                // A conversion failure, for example a value outside int range, lands here; the
                // window stays open, and fields assigned before the failing line keep their new
                // values.
                MessageBox.Show(ex.Message);
            }
         }
        /// <summary>
        /// 窗口加载时触发
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Fixes the dialog size once it is shown.
            this.ResizeMode = System.Windows.ResizeMode.NoResize;
        }

        /// <summary>
        /// 取消按钮
        /// </summary>
        private void btCancel_Click(object sender, RoutedEventArgs e)
        {
            // Closes without touching m_JsonCfg, so its fields keep whatever they had on entry.
            this.Close();
        }
    }
}
