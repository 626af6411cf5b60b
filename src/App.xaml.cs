/*
 * Keeps the open project's file name, folder and stored password in static fields, and moves the
 * shared collections and settings of EBoxMainWindow to and from one indented JSON project file.
 * Loading refills the main window's existing observable collections in place through SetList and
 * replaces the single-object settings. It then rereads the custom protocol JSON files from a
 * subfolder of m_sFilePath, so m_sFileName and m_sFilePath must both be set first. Frame lists are
 * also exported to, and imported from, JSON files tagged with a data type and an Ethernet mode
 * that import checks. Failures are shown in a message box and turned into false, an empty string
 * or null instead of being thrown.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Windows;
using Newtonsoft.Json;

namespace EBOX
{
    /// <summary>
    /// App.xaml 的交互逻辑
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// 当前工程：全路径、所在目录(以\结尾)、文件名(名称.bin)、密码的MD5值
        /// </summary>
        public static string m_sFileName = "";
        /// <summary>
        /// GetProcotolInfo appends the folder name directly to this value, so without the trailing
        /// backslash the path points to a different folder.
        /// </summary>
        public static string m_sFilePath = "";
        public static string m_sFile = "";
        /// <summary>
        /// Copied into every saved project as is, and replaced by the file's value when
        /// GetAllFrameData loads a project; nothing here hashes it on save, so it is written
        /// exactly as stored.
        /// </summary>
        public static string m_sPasswd = "";

        //导出文件的数据类型，导入时据此区分串口与以太网数据
        private const string COM_FRAME_FILE = "串口帧数据";
        /// <summary>
        /// Import compares these tags with the file's sType by exact string equality, so changing
        /// either text stops files written with the old text from being accepted.
        /// </summary>
        private const string NET_FRAME_FILE = "以太网帧数据";

        /// <summary>
        /// 字符串的MD5值，32位小写十六进制
        /// </summary>
        public static string GetMD5(string s)
        {
            StringBuilder sb = new StringBuilder();
            using (MD5 md5 = MD5.Create())
            {
                // The UTF-8 bytes are hashed, so the same text gives the same hash whatever the
                // system code page.
                byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(s));
                for (int i = 0; i < hash.Length; i++)
                {
                    // Each of the 16 hash bytes becomes two lowercase digits, zero padded: byte
                    // 0x0A gives 0a, never a, which keeps the result at 32 characters.
                    sb.Append(hash[i].ToString("x2"));
                }
            }
            return sb.ToString();
        }

        #region 工程文件
        /// <summary>
        /// 新建工程文件 sPath + sFile，写入密码和当前数据
        /// </summary>
        public static bool CreateProjectFile(string sPath, string sFile)
        {
            try
            {
                // sPath and sFile are joined with no separator, so sPath must end with one. The
                // current in-memory data, not an empty project, is written, and an existing file
                // is overwritten.
                WriteProjectFile(sPath + sFile);
            }
            catch (Exception err)
            {
                // Any failure of the write, such as a missing folder or denied access, is shown
                // and reported as false; nothing is thrown to the caller.
                MessageBox.Show("工程文件创建失败：" + err.Message);
                return false;
            }
            return true;
        }

        /// <summary>
        /// 读取工程文件中保存的密码MD5值，文件不存在或不是工程文件时返回空
        /// </summary>
        public static string ReadNewProjectFile(string sFileName, string sFile)
        {
            //工程文件名为 名称.bin
            if (!File.Exists(sFileName) || !sFile.ToLower().EndsWith(".bin"))
            {
                // The extension test uses sFile while the existence test uses sFileName, and
                // ToLower makes the extension test case-insensitive, so a.BIN passes too.
                return "";
            }
            try
            {
                ProjectFile file = ReadProjectFile(sFileName);
                // DeserializeObject yields null when the file holds JSON null, which is treated
                // like a missing file; malformed JSON throws and ends in the catch below.
                if (file == null)
                {
                    return "";
                }
                // A project written without a password property gives null here rather than an
                // empty string.
                return file.sPasswd;
            }
            catch (Exception)
            {
                return "";
            }
        }

        /// <summary>
        /// 读取工程 m_sFileName 的所有数据
        /// </summary>
        public static bool GetAllFrameData()
        {
            ProjectFile file;
            try
            {
                // Reads the path in m_sFileName, which must be set before calling; nothing in
                // memory changes if reading or parsing fails.
                file = ReadProjectFile(m_sFileName);
            }
            catch (Exception err)
            {
                MessageBox.Show("工程文件读取失败：" + err.Message);
                return false;
            }
            if (file == null)
            {
                MessageBox.Show("工程不存在或者打开不是工程文件!");
                return false;
            }

            // Overwritten only after a successful read, so a failed open keeps the previous
            // project's password.
            m_sPasswd = file.sPasswd;

            //列表只清空再填入，其他地方引用的仍是同一列表
            SetList(EBoxMainWindow.m_ComFrameData, file.ComFrameData);
            // A collection absent from the file clears the matching list instead of leaving the
            // old project's entries behind.
            SetList(EBoxMainWindow.m_FreeComFrameData, file.FreeComFrameData);
            SetList(EBoxMainWindow.m_NetFrameData, file.NetFrameData);
            SetList(EBoxMainWindow.m_FreeNetFrameData, file.FreeNetFrameData);
            SetList(EBoxMainWindow.m_LocatFrameData, file.LocatFrameData);
            SetList(EBoxMainWindow.m_AllCOMItem, file.AllCOMItem);
            SetList(EBoxMainWindow.m_HandProtocols, file.HandProtocols);
            SetList(EBoxMainWindow.m_ReportCfgData, file.ReportCfgData);
            SetList(EBoxMainWindow.m_RmoteData, file.RmoteData);
            // The current port points at the first loaded port; with no ports loaded it keeps
            // whatever it referred to before.
            if (EBoxMainWindow.m_AllCOMItem.Count > 0)
            {
                EBoxMainWindow.m_CurCOMItem = EBoxMainWindow.m_AllCOMItem[0];
            }

            // These settings are assigned as whole objects rather than refilled, so anything still
            // holding the previous objects does not see the loaded values.
            EBoxMainWindow.m_CurNetItem = file.CurNetItem;
            EBoxMainWindow.m_AllCfgItem = file.AllCfgItem;
            EBoxMainWindow.m_httpNet = file.httpNet;
            EBoxMainWindow.m_mqttNet = file.mqttNet;
            // Both JSON configs are taken from the newly assigned m_mqttNet, so they must be read
            // after it is replaced.
            EBoxMainWindow.m_JsonSubCfg = EBoxMainWindow.m_mqttNet.subCfg;
            EBoxMainWindow.m_JsonCfgData = EBoxMainWindow.m_mqttNet.pubCfg;

            //该工程的自定义协议
            GetProcotolInfo();
            return true;
        }

        /// <summary>
        /// 保存当前数据到工程 m_sFileName
        /// </summary>
        public static bool SaveAllFrameData()
        {
            // An empty name means no project is open; saving then stops before any file is
            // touched.
            if (m_sFileName == "")
            {
                MessageBox.Show("未打开工程，请先新建或打开工程！");
                return false;
            }
            try
            {
                WriteProjectFile(m_sFileName);
            }
            catch (Exception err)
            {
                MessageBox.Show("工程保存失败：" + err.Message);
                return false;
            }
            // The completion message appears only after the write returned without an exception.
            MessageBox.Show("工程保存完成");
            return true;
        }

        /// <summary>
        /// 工程中保存的报表数据
        /// </summary>
        public static void ReadReportData()
        {
            // Only the report list is refreshed from disk. When the file parses to null the list
            // is left unchanged, and read errors have already been shown by ReadOpenProject.
            ProjectFile file = ReadOpenProject();
            if (file != null)
            {
                SetList(EBoxMainWindow.m_ReportCfgData, file.ReportCfgData);
            }
        }

        /// <summary>
        /// 工程中保存的远程模块数据
        /// </summary>
        public static void ReadRmoteData()
        {
            // Same as ReadReportData, but refreshes only the remote module list and leaves all
            // other in-memory data as edited.
            ProjectFile file = ReadOpenProject();
            if (file != null)
            {
                SetList(EBoxMainWindow.m_RmoteData, file.RmoteData);
            }
        }

        /// <summary>
        /// 读取工程目录 配置文件 下的自定义串口协议，每个JSON文件一个协议，按文件名排序
        /// </summary>
        public static void GetProcotolInfo()
        {
            string sPath = m_sFilePath + "配置文件\\";
            // Cleared before the folder check, so a project without the folder ends up with no
            // custom protocols rather than the previous project's.
            EBoxMainWindow.m_ComProInfo.Clear();
            if (!Directory.Exists(sPath))
            {
                return;
            }
            try
            {
                string[] sFiles = Directory.GetFiles(sPath, "*.json");
                // Ordinal sorting orders by character codes, independent of culture and of the
                // order the file system returns the names; for example B.json sorts before a.json,
                // and a.json before b.json.
                Array.Sort(sFiles, StringComparer.Ordinal);
                for (int i = 0; i < sFiles.Length; i++)
                {
                    // A file that fails to read or parse ends the loop: protocols already added
                    // stay, later files are skipped, and one message is shown.
                    ProInfo info = JsonConvert.DeserializeObject<ProInfo>(File.ReadAllText(sFiles[i]));
                    EBoxMainWindow.m_ComProInfo.Add(info);
                }
            }
            catch (Exception err)
            {
                MessageBox.Show("协议配置文件读取失败：" + err.Message);
            }
        }

        private static void WriteProjectFile(string sFileName)
        {
            // The live collections are placed in the wrapper by reference and serialized straight
            // away, so the file reflects their content at this moment; WriteAllText replaces an
            // existing file.
            ProjectFile file = new ProjectFile();
            file.sPasswd = m_sPasswd;
            file.ComFrameData = EBoxMainWindow.m_ComFrameData;
            file.FreeComFrameData = EBoxMainWindow.m_FreeComFrameData;
            file.NetFrameData = EBoxMainWindow.m_NetFrameData;
            file.FreeNetFrameData = EBoxMainWindow.m_FreeNetFrameData;
            file.LocatFrameData = EBoxMainWindow.m_LocatFrameData;
            file.AllCOMItem = EBoxMainWindow.m_AllCOMItem;
            file.CurNetItem = EBoxMainWindow.m_CurNetItem;
            file.mqttNet = EBoxMainWindow.m_mqttNet;
            file.httpNet = EBoxMainWindow.m_httpNet;
            file.AllCfgItem = EBoxMainWindow.m_AllCfgItem;
            file.HandProtocols = EBoxMainWindow.m_HandProtocols;
            file.ReportCfgData = EBoxMainWindow.m_ReportCfgData;
            file.RmoteData = EBoxMainWindow.m_RmoteData;
            File.WriteAllText(sFileName, JsonConvert.SerializeObject(file, Formatting.Indented));
        }

        private static ProjectFile ReadProjectFile(string sFileName)
        {
            // Exceptions from reading or parsing are not caught here; each caller decides how to
            // report them.
            return JsonConvert.DeserializeObject<ProjectFile>(File.ReadAllText(sFileName));
        }

        //读取当前打开的工程，失败时提示并返回null
        private static ProjectFile ReadOpenProject()
        {
            try
            {
                return ReadProjectFile(m_sFileName);
            }
            catch (Exception err)
            {
                MessageBox.Show("工程文件读取失败：" + err.Message);
                return null;
            }
        }

        private static void SetList<T>(ObservableCollection<T> list, ObservableCollection<T> items)
        {
            // The target instance is kept and only its content replaced, so bindings and other
            // holders of the list see the change; a null source leaves it empty.
            list.Clear();
            if (items == null)
            {
                return;
            }
            for (int i = 0; i < items.Count; i++)
            {
                list.Add(items[i]);
            }
        }
        #endregion

        #region 导入导出
        /// <summary>
        /// 选择文件，取消时返回""
        /// </summary>
        public static string SelectFileName()
        {
            // A Windows Forms dialog is used here; the full path of the picked file is returned.
            System.Windows.Forms.OpenFileDialog ofd = new System.Windows.Forms.OpenFileDialog();
            ofd.Title = "请选择文件";
            ofd.Filter = "所有文件(*.*)|*.*";
            if (ofd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                return ofd.FileName;
            }
            return "";
        }

        /// <summary>
        /// 导出串口帧数据，nNoteFlag 0-包含注释信息 1-去除注释信息
        /// </summary>
        public static void ExportComFrameData(ObservableCollection<FrameDataItem> lFrameData, ObservableCollection<DisplayAllItem> lDisplayData, string sFileName, int nNoteFlag)
        {
            // Serial exports always record mode 0, and ImportComFrameData does not check the mode.
            ExportFrameData(COM_FRAME_FILE, 0, lFrameData, lDisplayData, sFileName, nNoteFlag);
        }

        /// <summary>
        /// 导出以太网帧数据，nMode 为当前以太网模式，nNoteFlag 0-包含注释信息 1-去除注释信息
        /// </summary>
        public static void ExportNetFrameData(ObservableCollection<FrameDataItem> lFrameData, ObservableCollection<DisplayAllItem> lDisplayData, string sFileName, int nMode, int nNoteFlag)
        {
            ExportFrameData(NET_FRAME_FILE, nMode, lFrameData, lDisplayData, sFileName, nNoteFlag);
        }

        /// <summary>
        /// 导入串口帧数据，不是串口导出的数据时返回null
        /// </summary>
        public static ObservableCollection<FrameDataItem> ImportComFrameData(string sFileName)
        {
            // An empty name, as SelectFileName returns on cancel, ends quietly without a message.
            if (sFileName == "")
            {
                return null;
            }
            // ReadFrameFile maps every read or parse error to null, so a missing file, bad JSON
            // and a wrong type all give the same message.
            FrameFile file = ReadFrameFile(sFileName);
            if (file == null || file.sType != COM_FRAME_FILE || file.FrameData == null)
            {
                MessageBox.Show("非此协议数据!");
                return null;
            }
            return file.FrameData;
        }

        /// <summary>
        /// 导入以太网帧数据，不是同一以太网模式下导出的数据时返回null
        /// </summary>
        public static ObservableCollection<FrameDataItem> ImportNetFrameData(string sFileName, int nMode, int nListenMode)
        {
            if (sFileName == "")
            {
                return null;
            }
            FrameFile file = ReadFrameFile(sFileName);
            // The Ethernet mode stored at export must equal the current mode; for example, a file
            // exported in mode 1 is refused while mode 2 is active.
            if (file == null || file.sType != NET_FRAME_FILE || file.nMode != nMode || file.FrameData == null)
            {
                MessageBox.Show("非此协议数据!");
                return null;
            }
            //监听模式下与当前监听方式保持统一
            if (nMode == 2)
            {
                // Only mode 2 rewrites nListenMode, on every imported frame, to the value passed
                // in; other modes keep the values from the file.
                for (int i = 0; i < file.FrameData.Count; i++)
                {
                    file.FrameData[i].nListenMode = nListenMode;
                }
            }
            // The returned list holds newly deserialized objects, not connected to any list in the
            // window.
            return file.FrameData;
        }

        /// <summary>
        /// 帧数据和表格显示的内容写入文件，表格每行一个字符串
        /// </summary>
        private static void ExportFrameData(string sType, int nMode, ObservableCollection<FrameDataItem> lFrameData, ObservableCollection<DisplayAllItem> lDisplayData, string sFileName, int nNoteFlag)
        {
            try
            {
                FrameFile file = new FrameFile();
                file.sType = sType;
                file.nMode = nMode;
                //复制一份帧数据，去除注释时不改动界面中的数据
                file.FrameData = JsonConvert.DeserializeObject<ObservableCollection<FrameDataItem>>(JsonConvert.SerializeObject(lFrameData));

                //表格中带注释的显示为 数值(注释)，去除注释时换回数值
                Dictionary<string, string> notes = new Dictionary<string, string>();
                // Values other than 1 keep all notes, both in the frame copy and in the table
                // text.
                if (nNoteFlag == 1)
                {
                    for (int i = 0; i < file.FrameData.Count; i++)
                    {
                        FrameDataItem item = file.FrameData[i];
                        foreach (ObservableCollection<DataInfo> lAttr in new[] { item.lSendAttr, item.lAckAttr })
                        {
                            if (lAttr == null)
                            {
                                continue;
                            }
                            for (int j = 0; j < lAttr.Count; j++)
                            {
                                DataInfo info = lAttr[j];
                                if (info.sNote != null && info.sNote != "")
                                {
                                    // Maps the table's combined text back to the bare value.
                                    // Example: value 10 with note ab gives key 10(ab) and value
                                    // 10. A duplicate key can only overwrite with the same value,
                                    // since the key contains it.
                                    notes[info.sDataValue + "(" + info.sNote + ")"] = info.sDataValue;
                                }
                                // Notes are cleared on the copy only; the window's frames keep
                                // theirs because of the round-trip copy above.
                                info.sNote = null;
                                info.sDataNote = null;
                            }
                        }
                    }
                }

                // Each table row becomes one string: number, protocol, status, port type, function
                // and delay, then the frame cells, then the report text, joined by space, bar,
                // space. Null cells are written as empty text.
                file.DisplayData = new List<string>();
                for (int i = 0; i < lDisplayData.Count; i++)
                {
                    DisplayAllItem dis = lDisplayData[i];
                    List<string> sCols = new List<string>();
                    sCols.Add(dis.Number);
                    sCols.Add(dis.Protocol);
                    sCols.Add(dis.Status);
                    sCols.Add(dis.COMType);
                    sCols.Add(dis.Func);
                    sCols.Add(dis.DelayTime);
                    if (dis.FrameData != null)
                    {
                        for (int j = 0; j < dis.FrameData.Length; j++)
                        {
                            string sData = dis.FrameData[j];
                            // Only a cell equal to a whole key is replaced. With notes kept the
                            // dictionary is empty, so every cell is written as shown.
                            if (sData != null && notes.ContainsKey(sData))
                            {
                                sData = notes[sData];
                            }
                            sCols.Add(sData);
                        }
                    }
                    sCols.Add(dis.sReport);
                    file.DisplayData.Add(string.Join(" | ", sCols));
                }

                // Written only after every row is built, so an error while building rows leaves
                // any existing file unchanged.
                File.WriteAllText(sFileName, JsonConvert.SerializeObject(file, Formatting.Indented));
            }
            catch (Exception err)
            {
                // Errors are shown and the method returns without the completion message; the
                // caller gets no result either way.
                MessageBox.Show("导出失败：" + err.Message);
                return;
            }
            MessageBox.Show("导出完成");
        }

        private static FrameFile ReadFrameFile(string sFileName)
        {
            try
            {
                // Any exception, including a missing file, becomes null; the importers then show
                // one common message.
                return JsonConvert.DeserializeObject<FrameFile>(File.ReadAllText(sFileName));
            }
            catch (Exception)
            {
                return null;
            }
        }
        #endregion

        /// <summary>
        /// 工程文件内容。界面显示的内容(颜色、表格行)由这些数据重新生成，不保存
        /// </summary>
        private class ProjectFile
        {
            /// <summary>
            /// Property names are the JSON keys of the project file; renaming one makes existing
            /// files load that value as null.
            /// </summary>
            public string sPasswd { get; set; }
            public ObservableCollection<FrameDataItem> ComFrameData { get; set; }
            public ObservableCollection<FrameDataItem> FreeComFrameData { get; set; }
            public ObservableCollection<FrameDataItem> NetFrameData { get; set; }
            public ObservableCollection<FrameDataItem> FreeNetFrameData { get; set; }
            public ObservableCollection<FrameDataItem> LocatFrameData { get; set; }
            public ObservableCollection<COMItem> AllCOMItem { get; set; }
            public NetItem CurNetItem { get; set; }
            public MQTTInfo mqttNet { get; set; }
            public HTTPInfo httpNet { get; set; }
            public AllDataConfigItem AllCfgItem { get; set; }
            public ObservableCollection<HandProtocolInfo> HandProtocols { get; set; }
            public ObservableCollection<ReprotConfig> ReportCfgData { get; set; }
            public ObservableCollection<RmoteItem> RmoteData { get; set; }
        }

        /// <summary>
        /// 导出文件内容：数据类型、以太网模式、表格显示内容、帧数据
        /// </summary>
        private class FrameFile
        {
            /// <summary>
            /// Compared with COM_FRAME_FILE or NET_FRAME_FILE on import; nMode is always 0 for
            /// serial exports.
            /// </summary>
            public string sType { get; set; }
            public int nMode { get; set; }
            /// <summary>
            /// Written so the table can be read as text; import uses only sType, nMode and
            /// FrameData.
            /// </summary>
            public List<string> DisplayData { get; set; }
            public ObservableCollection<FrameDataItem> FrameData { get; set; }
        }
    }
}
