/*
 * A dialog that opens a project file. The user picks a path and types a password, and the code
 * compares App.GetMD5 of that password with the value App.ReadNewProjectFile returns for the file.
 * On a match it points App's current file fields at the new file and loads all frame data,
 * restoring the old fields if loading fails. It then refreshes EBoxMainWindow's static state: COM
 * list, file name, sort flag and read order. The static m_sFileName is shared by every instance of
 * this window.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

using System.ComponentModel;

namespace EBOX
{
    /// <summary>
    /// OpenProject.xaml 的交互逻辑
    /// </summary>
    public partial class OpenProject : Window
    {
        public OpenProject()
        {
            this.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
            InitializeComponent();
        }


        #region 定义变量
        public string m_sOldFileName = @"C:\Compass.mdb";
        public string m_sPath = "";
        public string m_sFile = "";
        private static string m_sFileName = @"C:\Compass.mdb";
        private static string m_sPasswd = "";
        #endregion


        #region 打开文件
        private void btSelect_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.OpenFileDialog ofd = new System.Windows.Forms.OpenFileDialog();
            // With several files selected, FileName holds only the first.
            ofd.Multiselect = true; 
            ofd.Title = "请选择文件夹";
            ofd.Filter = "所有文件(*.*)|*.*";

            if (ofd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                m_sFileName = ofd.FileName;
                txtFileName.Text = m_sFileName;
            }
            else
            {
                // Cancelling clears the stored name, but btOpen_Click reads the text box, so the
                // path shown there still decides what opens.
                m_sFileName = "";
            }
        }
        #endregion
        

        private void btOpen_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                string[] sSourceText = txtFileName.Text.Split('\\');
                // A bare name such as "a.mdb" splits into one part and is rejected. "C:\p\a.mdb"
                // ends in "a.mdb".
                if (sSourceText.Length <= 1)
                {
                    MessageBox.Show("未填写文件目录！");
                    return;
                }

                m_sFile = sSourceText[sSourceText.Length - 1];
                // The path keeps its trailing backslash: "C:\p\a.mdb" minus "a.mdb" gives "C:\p\".
                m_sPath = txtFileName.Text.Substring(0, txtFileName.Text.Length - m_sFile.Length);

                // Text that ends in a backslash leaves an empty last part.
                if (m_sFile == "")
                {
                    System.Windows.MessageBox.Show("未填写文件名称！");
                    return;
                }

                m_sFileName = txtFileName.Text;       //工程文件名  带路径

                //读取数据库中加密数据
                m_sPasswd = App.ReadNewProjectFile(m_sFileName, m_sFile);
                if ((m_sPasswd == null) || (m_sPasswd == ""))
                {
                    System.Windows.MessageBox.Show("工程不存在或者打开不是工程文件!");
                    return;
                }

                if (m_sPasswd != App.GetMD5(pbPasswd.Password))
                {
                    System.Windows.MessageBox.Show("密码输入错误!");
                    return;
                }

                //输入正确   开始打开工程
                string sOldFileName = App.m_sFileName;
                string sOldFilePath = App.m_sFilePath;
                string sOldFile = App.m_sFile;

                App.m_sFileName = m_sFileName;
                App.m_sFilePath = m_sPath;
                App.m_sFile = m_sFile;

                //获取该数据的所有相关数据
                if (App.GetAllFrameData() == false)
                {
                    App.m_sFileName = sOldFileName;
                    App.m_sFilePath = sOldFilePath;
                    App.m_sFile = sOldFile;
                    return;
                }


                // COM data is initialised only when fewer than two COM items exist.
                if (EBoxMainWindow.m_AllCOMItem.Count < 2)
                {
                    EBoxMainWindow.InitComData();
                }

                EBoxMainWindow.m_sFileName = m_sFileName;

                // The flag is 0 or 1 from cbSort, which Window_Loaded hides. It is pushed to all
                // data before UpdataReadDataOff rebuilds the order.
                EBoxMainWindow.m_nAllSortFlag = 0;
                if (cbSort.IsChecked == true)
                {
                    EBoxMainWindow.m_nAllSortFlag = 1;
                }
                EBoxMainWindow.UpdateAllDataSortFlag();

                EBoxMainWindow.UpdataReadDataOff();//重构次序  

                System.Windows.MessageBox.Show("工程打开完成");
                this.Close();
            }
            catch (System.Exception err)
            {
                // Any exception only shows its message, and the dialog stays open.
                System.Windows.MessageBox.Show(err.Message);
            }

        }



        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            this.ResizeMode = System.Windows.ResizeMode.NoResize;
            cbSort.Visibility = System.Windows.Visibility.Hidden;
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {

        }

        private void btCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
