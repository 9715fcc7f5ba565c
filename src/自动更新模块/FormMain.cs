/*
 * Reads the version and creation time of Client.exe in the startup folder. It then downloads
 * updateex.xml from the update server, whose URL update.ini can override, and on request replaces
 * each listed file in the program directory. BG_GetInfo_DoWork fills the shared string fields on a
 * worker thread, and BG_GetInfo_RunWorkerCompleted copies them into the text boxes and enables the
 * update button. BTN_Update_Click first offers to kill a running client process, then starts
 * BG_Update, which downloads each file beside its target and copies it over. sFileList and
 * sFileNames are paired by index, and bUpdateStopFlag lets the UI thread stop the worker between
 * files.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using System.Management;
using System.Data;

namespace 自动更新模块
{
    public partial class FormMain : Form
    {
        /// <summary>
        /// Signature used to marshal log text from worker threads onto the UI thread.
        /// </summary>
        private delegate void Set_Text(string s);

        /// <summary>
        /// Assigned in FormMain_Load before BG_GetInfo starts, so AddLog calls from worker threads
        /// have a target.
        /// </summary>
        Set_Text AddTestLog;    //添加显示信息显示
        
        /// <summary>
        /// Built-in base URL, replaced by a non-empty update.ini value; file names are appended
        /// directly, so the base must end with a slash.
        /// </summary>
        private string sUpdateUrl;      //更新服务器
        private string sCurrentDir;     //当前目录

        /// <summary>
        /// Server-relative paths, appended to sUpdateUrl; entry i pairs with sFileNames[i].
        /// </summary>
        private string[] sFileList;     //需要更新的文件
        /// <summary>
        /// Local paths relative to the program directory; the update loop indexes this with
        /// sFileList's count, so it needs at least as many entries.
        /// </summary>
        private string[] sFileNames;    //需要更新的文件名

        /// <summary>
        /// These five strings are written on the BG_GetInfo worker thread and read on the UI thread
        /// only after it completes.
        /// </summary>
        private string sCurVer;     //当前版本号
        private string sCurDate;    //当前文件日期
        private string sNewVer;     //发布版本号
        private string sNewDate;    //发布日期
        private string sInfo;       //更新内容

        /// <summary>
        /// Set by the UI thread and polled by the update worker before each file; the completion
        /// handler also reads it to choose its message.
        /// </summary>
        private bool bUpdateStopFlag;       //更新中断标志，true-中断

        public FormMain()
        {
            InitializeComponent();
            sUpdateUrl = @"http://update.example/client/";
            sCurrentDir = "";
            sFileList = new string[] {};
            sFileNames = new string[] {};
            sCurVer = "";
            sCurDate = "";
            sNewVer = "";
            sNewDate = "";
            sInfo = "";
        }

        private void FormMain_Load(object sender, EventArgs e)
        {
            AddTestLog = new Set_Text(AddLogInvok);
            BG_GetInfo.RunWorkerAsync();
            this.Focus();
        }

        //显示信息
        public void AddLogInvok(string sLog)
        {
            // Blank lines surround each entry; moving the caret to the end scrolls the box to the
            // newest text.
            TB_Info.AppendText("\r\n" + sLog + "\r\n");
            TB_Info.Select(TB_Info.Text.Length, 0);
        }
        //显示系统信息进度
        public void AddLog(string sLog)
        {
            try
            {
                // Invoke runs AddLogInvok on TB_Info's owning thread, so this is callable from
                // workers; exceptions, e.g. after the form has closed, are swallowed.
                TB_Info.Invoke(AddTestLog, sLog);
            }
            catch { }
        }
        /// <summary>
        /// 读取XML配置文件
        /// </summary>
        /// <param name="sFilePath"></param>
        public void LoadXML(string sFilePath)
        {
            try
            {
                string sName, sValue;

                DataSet ds = new DataSet();
                XmlReaderSettings settings = new XmlReaderSettings();
                settings.DtdProcessing = DtdProcessing.Prohibit;
                settings.XmlResolver = null;
                using (XmlReader reader = XmlReader.Create(sFilePath, settings))
                {
                    ds.ReadXml(reader, XmlReadMode.Auto);
                }
                // Only the first table is used; each row's first two columns are name and value,
                // e.g. ("File", "a.dll|b.exe") gives sFileList {"a.dll","b.exe"}. Unknown names
                // are ignored, and a repeated name overwrites the earlier value.
                for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                {
                    sName = "";
                    sValue = "";
                    sName = ds.Tables[0].Rows[i].ItemArray[0].ToString();
                    sValue = ds.Tables[0].Rows[i].ItemArray[1].ToString();

                    switch (sName.ToLower())
                    {
                        case "version":
                            sNewVer = sValue;
                            break;
                        case "date":
                            sNewDate = sValue;
                            break;
                        case "file":
                            sFileList = sValue.Split('|');
                            break;
                        case "filename":
                            sFileNames = sValue.Split('|');
                            break;
                        case "info":
                            sInfo = sValue;
                            break;
                    }
                }
                ds.Dispose();
            }
            catch (Exception ex)
            {
                // Fields keep whatever values the rows read before the failure set.
                MessageBox.Show("读取配置文件失败:\r\n" + ex.Message, "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
        }
        // 获取更新信息
        public void GetUpdateInfo()
        {
            string sErr = "";

            // 更新服务器地址可在程序目录下的 update.ini 中设置，空则用内置地址
            string sUrl = new Ini(sCurrentDir + "\\update.ini").ReadValue("update", "url");
            if (sUrl != "")
            {
                sUpdateUrl = sUrl;
            }

            ClassGetHtmlCode gd = new ClassGetHtmlCode();
            // An empty string from DownLoadFile is treated as success; any other value is error
            // text.
            sErr = gd.DownLoadFile(sUpdateUrl + "updateex.xml", sCurrentDir + "\\updatetemp.xml");
            if (sErr == "")
            {
                LoadXML(sCurrentDir + "\\updatetemp.xml");
            }
            else
            {
                // On failure the fields stay empty, so the form shows blanks and the update button
                // later reports no update.
                MessageBox.Show("没有发现更新配置文件!\r\n" + sErr, "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
        }

        private void BTN_Exit_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void BTN_Update_Click(object sender, EventArgs e)
        {
            // One button both starts and stops; the worker only checks the flag between files, so
            // the current download finishes before stopping.
            if (BG_Update.IsBusy)
            {
                BTN_Update.Text = "正在停止";
                BTN_Update.Enabled = false;
                bUpdateStopFlag = true;
                BG_Update.CancelAsync();
                return;
            }
            else
            {
                // 判断救护系统是否开启
                Process[] processes = Process.GetProcesses();
                foreach (Process processe in processes)
                {
                    // Process Id 0 is skipped; a name that cannot be read stays empty and never
                    // matches.
                    if (processe.Id != 0)
                    {
                        // 在提示框等待时已退出的进程，Mono 下读取其名称会抛出异常
                        string sName = "";
                        try
                        {
                            sName = processe.ProcessName;
                        }
                        catch { }
                        if (sName.IndexOf("救急指挥系统") > -1)
                        {
                            try
                            {
                                // OK kills the client and waits until it has exited before copying
                                // starts; Cancel aborts the whole update. A failed kill is logged
                                // and the update continues.
                                if (DialogResult.OK == MessageBox.Show("客户端程序正在运行\r\n请点击'确定'自动关闭再更新\r\n请点击'取消'关退出后再手动更新", "提示", MessageBoxButtons.OKCancel, MessageBoxIcon.Question))
                                {
                                    processe.Kill();
                                    processe.WaitForExit();
                                    AddLog("-- 客户端程序已成功关闭");
                                }
                                else
                                {
                                    AddLog("-- 程序已停止运行");
                                    return;
                                }
                            }
                            catch (Exception ex)
                            {
                                AddLog("-- 关闭客户端程序失败\r\n" + ex.Message);
                            }
                        }
                    }
                }
                // Empty when no "file" row was read or the XML download or parse failed.
                if (sFileList.Length == 0)
                {
                    TB_Info.Text += "无更新!\r\n";
                    return;
                }
                else
                {
                    BTN_Update.Text = "停止更新";
                    TB_Info.Text += "开始更新...\r\n";
                    bUpdateStopFlag = false;
                    BG_Update.RunWorkerAsync();
                }
            }
        }

        /// <summary>
        /// 获取更新信息
        /// </summary>
        private void BG_GetInfo_DoWork(object sender, DoWorkEventArgs e)
        {
            // Client.exe must exist and be an assembly; otherwise GetAssemblyName throws, and the
            // error reaches e.Error in the completion handler.
            string temp = Application.StartupPath + @"\Client.exe";
            FileInfo fi = new FileInfo(temp);
            AssemblyName an = AssemblyName.GetAssemblyName(temp);
            sCurVer = an.Version.ToString();
            sCurDate = fi.CreationTime.ToString();

            // Set here, before GetUpdateInfo builds paths from it.
            sCurrentDir = Application.StartupPath;

            GetUpdateInfo();
        }
        /// <summary>
        /// 获取更新信息结束
        /// </summary>
        private void BG_GetInfo_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Even after an error the fields are shown and the update button is enabled.
            if (e.Error != null)
            {
                MessageBox.Show("获取更新信息失败!\r\n" + e.Error.Message, "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            TB_CurVer.Text = sCurVer;
            TB_CurDate.Text = sCurDate;
            TB_NewVer.Text = sNewVer;
            TB_NewDate.Text = sNewDate;
            TB_Info.Text = sInfo;

            TB_Info.Text += "\r\n需要更新的文件:\r\n";
            for (int i = 0; i < sFileNames.Length; i++)
            {
                TB_Info.Text += sFileNames[i] + "\r\n";
            }
            // Enabled whatever the version comparison gives, so an update can run when the
            // versions are equal.
            BTN_Update.Enabled = true;

            try
            {
                if (new Version(sNewVer) > new Version(sCurVer))
                {
                    TB_NewVer.ForeColor = Color.Red;
                    TB_NewDate.ForeColor = Color.Red;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// 更新结束
        /// </summary>
        private void BG_Update_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The stop flag is checked first, so a stopped run always reports the stop.
            if (bUpdateStopFlag)
            {
                TB_Info.Text += "已停止更新！\r\n";
            }
            else if (e.Error != null)
            {
                TB_Info.Text += "更新失败!\r\n" + e.Error.Message + "\r\n";
            }
            else
            {
                TB_Info.Text += "已结束更新！\r\n";
            }
            BTN_Update.Text = "开始更新";
            BTN_Update.Enabled = true;
        }
        //更新工作线程
        private void BG_Update_DoWork(object sender, DoWorkEventArgs e)
        {
            ClassGetHtmlCode Gd = new ClassGetHtmlCode();
            string sErr = "";

            for (int i = 0; i < sFileList.Length; i++)
            {
                // Returning here ends the worker normally, and the completion handler reports the
                // stop from the flag.
                if (bUpdateStopFlag)
                {
                    return;
                }
                AddLog("-- 更新 " + sFileNames[i] + " 文件...");
                try
                {
                    // Throws for a name outside the program directory; the catch logs it and the
                    // loop moves to the next file.
                    string sTarget = GetTargetPath(sFileNames[i]);
                    // Downloading to a "_update" sibling first leaves the original file untouched
                    // when the download fails.
                    sErr = Gd.DownLoadFile(sUpdateUrl + sFileList[i], sTarget + "_update");
                    if (sErr == "")
                    {
                        // This message is logged before the copy; if the copy then throws, a
                        // failure message follows from the catch.
                        AddLog("更新 " + sFileNames[i] + " 文件成功!");
                        File.Copy(sTarget + "_update", sTarget, true);
                        File.Delete(sTarget + "_update");
                    }
                    else
                    {
                        AddLog("更新 " + sFileNames[i] + " 文件失败!\r\n" + sErr);
                    }
                }
                catch (Exception ex)
                {
                    AddLog("更新 " + sFileNames[i] + " 文件失败!\r\n" + ex.Message);
                    continue;
                }
            }
        }

        // 取得更新文件在程序目录下的完整路径
        private string GetTargetPath(string sName)
        {
            // The base gets exactly one trailing separator, so "C:\App" cannot prefix-match
            // "C:\AppX\…".
            string sBase = Path.GetFullPath(sCurrentDir).TrimEnd('\\', '/') + Path.DirectorySeparatorChar;
            // Backslashes become the platform separator before normalising, e.g. sCurrentDir
            // "C:\App" with "lib\a.dll" gives "C:\App\lib\a.dll", which passes. "..\x.dll" gives
            // "C:\x.dll", which is rejected.
            string sTarget = Path.GetFullPath(sCurrentDir + Path.DirectorySeparatorChar + sName.Replace('\\', Path.DirectorySeparatorChar));
            if (!sTarget.StartsWith(sBase, StringComparison.OrdinalIgnoreCase))
            {
                throw new IOException("文件路径不在程序目录内: " + sName);
            }
            return sTarget;
        }

        private void BtnStart_Click(object sender, EventArgs e)
        {
            try
            {
                // The updater closes only if the client starts; on failure the error is logged and
                // the form stays open.
                Process.Start(Path.Combine(sCurrentDir, "Client.exe"));
                Close();
            }
            catch (Exception ea)
            {
                AddLog(sCurrentDir + "\\Client.exe 运行失败!\r\n" + ea.Message);
            }
            
        }
    }
}
