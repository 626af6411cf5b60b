/*
 * Collects a folder, a project name and a password entered twice, then builds the project folder
 * and .bin path. It creates the project through App.CreateProjectFile and passes the resulting
 * paths to App and EBoxMainWindow. Create runs in a fixed order: validate, build paths, confirm
 * and wipe an existing project's config subfolder, create the folder, reset shared data, create
 * the file, then switch the current project.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;


using System.IO;
using System.Windows.Forms;
using MessageBox = System.Windows.MessageBox;


namespace EBOX
{
    /// <summary>
    /// CreateProject.xaml 的交互逻辑
    /// </summary>
    public partial class CreateProject : Window
    {
        /// <summary>
        /// Static, so the paths and password value outlive the window and are shared by every
        /// instance.
        /// </summary>
        public static string m_sFileName = "";
        public static string m_sPasswd = "";
        public static string m_sPath = "";
        public static string m_sCurPath = "";
        public static string m_sFile = "";

        public CreateProject()
        {
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            InitializeComponent();
            txtFilePath.Text = AppDomain.CurrentDomain.BaseDirectory;
            m_sPath = txtFilePath.Text;
        }

        private void btSelect_Click(object sender, RoutedEventArgs e)
        {
            FolderBrowserDialog FbDlg = new FolderBrowserDialog();

            if (FbDlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // SelectedPath has no trailing separator, and btCreate_Click appends the project
                // name directly to this text.
                m_sPath = FbDlg.SelectedPath + "\\";
                m_sFileName = m_sPath + m_sFile;

                txtFilePath.Text = m_sPath;
            }
        }

        private void btCreate_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                //验证密码
                if (pbPasswd.Password != pbRePasswd.Password)
                {
                    MessageBox.Show("密码输入不一致！");
                    return;
                }

                if (txtFileName.Text.Length == 0)
                {
                    MessageBox.Show("未填写文件名称！");
                    return;
                }

                // Example: folder D:\proj\ and name demo give m_sPath D:\proj\demo\ and
                // m_sFileName D:\proj\demo\demo.bin.
                m_sFile = txtFileName.Text + ".bin";
                

                m_sPath = txtFilePath.Text;
                if (m_sPath == "")
                {
                    MessageBox.Show("未选择目录！");
                    return;
                }
                m_sPath = m_sPath + txtFileName.Text + "\\";

                m_sFileName = m_sPath + m_sFile;

                // Keeps what App.GetMD5 returns for the password, not the typed text.
                m_sPasswd = App.GetMD5(pbPasswd.Password);
                m_sCurPath = m_sPath;

                MessageBoxResult mr;
                // Only an existing .bin file triggers the prompt; Yes recursively deletes the 配置文件
                // subfolder, while other files in the folder stay.
                if (System.IO.File.Exists(m_sFileName))
                {
                    mr = MessageBox.Show("工程已存在，继续创建将清空当前工程文件夹下所有配置数据,是否继续？？此操作不可逆！", "提示", MessageBoxButton.YesNo);
                    if(mr == MessageBoxResult.Yes)
                    {
                        if (System.IO.Directory.Exists(m_sPath + "配置文件\\"))
                        {
                            System.IO.Directory.Delete(m_sPath + "配置文件\\",true);
                        }

                    }
                    else
                    {
                        MessageBox.Show("取消创建工程。。。");
                        return;
                    }
                }

                if (!System.IO.Directory.Exists(m_sPath))
                {
                    System.IO.Directory.CreateDirectory(m_sPath);
                }

                // Window_Loaded ticks this box, so shared project data is reset unless the user
                // unticks it.
                if (cbClear.IsChecked == true)
                {
                    EBoxMainWindow.InitProjectData();
                }
                // Runs whenever fewer than two COM entries exist, whatever the checkbox state.
                if (EBoxMainWindow.m_AllCOMItem.Count < 2)
                {
                    EBoxMainWindow.InitComData();
                }

                App.m_sPasswd = m_sPasswd;

                // On failure the window stays open and App keeps its previous project paths.
                if (!App.CreateProjectFile(m_sPath, m_sFile))
                {
                    return;
                }
                App.m_sFileName = m_sFileName;
                App.m_sFilePath = m_sPath;
                App.m_sFile = m_sFile;
                EBoxMainWindow.m_sFileName = m_sFileName;
                App.GetProcotolInfo();

                MessageBox.Show("工程创建完成");
                Close();
            }
            catch (Exception err)
            {
                // Any IO or other exception ends here; a subfolder already deleted above is not
                // restored.
                MessageBox.Show(err.Message);
            }


        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            cbClear.IsChecked = true;
            this.ResizeMode = ResizeMode.NoResize;
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {

        }

        private void btCancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
