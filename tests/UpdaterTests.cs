/*
 * Drives the updater window FormMain through reflection against a short-lived local HTTP server.
 * UpdateServer finds a free loopback port, then answers a fixed path-to-text map on a background
 * thread, optionally after a delay. xUnit builds a new UpdaterTests for each test: it creates a
 * temp folder, points the form's sCurrentDir at it, fills the AddTestLog delegate and creates the
 * TB_Info window. Tests then set private fields, call handlers directly and check files and
 * control text. Dispose closes the form and deletes the folder.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Xunit;
using 自动更新模块;

namespace Tests
{
    /// <summary>An update server on 127.0.0.1 serving the given paths; others answer 404.</summary>
    sealed class UpdateServer : IDisposable
    {
        readonly HttpListener listener = new HttpListener();
        public readonly string Url;

        public UpdateServer(Dictionary<string, string> files, int delayMs = 0)
        {
            // Port 0 lets the system pick a free port. The probe is stopped so HttpListener can
            // take that port under the same address.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
            probe.Stop();
            listener.Prefixes.Add(Url);
            listener.Start();
            new Thread(() =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext ctx;
                    // Dispose closes the listener, which makes GetContext throw and ends this
                    // thread.
                    try { ctx = listener.GetContext(); } catch { return; }
                    // The delay applies before every response; the stop test uses it to keep the
                    // first download pending.
                    Thread.Sleep(delayMs);
                    string body;
                    // The leading slash is trimmed so request paths match keys such as
                    // "set/updateex.xml".
                    if (files.TryGetValue(ctx.Request.Url.AbsolutePath.TrimStart('/'), out body))
                    {
                        byte[] data = Encoding.UTF8.GetBytes(body);
                        ctx.Response.OutputStream.Write(data, 0, data.Length);
                    }
                    else
                    {
                        ctx.Response.StatusCode = 404;
                    }
                    // Closing the response sends it, with the default 200 status unless 404 was
                    // set.
                    ctx.Response.Close();
                }
            }) { IsBackground = true }.Start();
        }

        public void Dispose() { listener.Close(); }
    }

    public class UpdaterTests : IDisposable
    {
        readonly string dir = Path.Combine(Path.GetTempPath(), "updater-" + Guid.NewGuid().ToString("N"));
        readonly FormMain form = new FormMain();

        public UpdaterTests()
        {
            Directory.CreateDirectory(dir);
            Set("sCurrentDir", dir);
            // AddTestLog gets the form's AddLogInvok, bound to this form and created as the
            // field's own delegate type.
            Set("AddTestLog", Delegate.CreateDelegate(Field("AddTestLog").FieldType, form, "AddLogInvok"));
            // Reading Handle forces the text box's window to be created; the value itself is not
            // used.
            IntPtr handle = Control<TextBox>("TB_Info").Handle;
        }

        public void Dispose()
        {
            form.Dispose();
            Directory.Delete(dir, true);
        }

        static FieldInfo Field(string name)
        {
            // Only private instance fields are searched, so a misspelt name returns null and the
            // caller fails with NullReferenceException.
            return typeof(FormMain).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic);
        }

        void Set(string name, object value) { Field(name).SetValue(form, value); }

        T Control<T>(string name) { return (T)Field(name).GetValue(form); }

        void Call(string name, params object[] args)
        {
            // Reflection wraps any exception from the handler in TargetInvocationException, so
            // tests here expect none.
            typeof(FormMain).GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(form, args);
        }

        static string UpdateXml(string files, string names)
        {
            return "<?xml version=\"1.0\" encoding=\"utf-8\"?><update>"
                + "<item><name>version</name><value>1.0.0.2</value></item>"
                + "<item><name>date</name><value>2026-12-13</value></item>"
                + "<item><name>file</name><value>" + files + "</value></item>"
                + "<item><name>filename</name><value>" + names + "</value></item>"
                + "<item><name>info</name><value>修正了若干问题</value></item></update>";
        }

        void WriteIni(string url)
        {
            // An update.ini with a url key in an [update] section.
            File.WriteAllText(Path.Combine(dir, "update.ini"), "[update]\r\nurl=" + url + "\r\n");
        }

        [Fact]
        public void StartShowsTheServersVersionDateNewsAndFilesWithTheNewerVersionInRed()
        {
            using (UpdateServer server = new UpdateServer(new Dictionary<string, string> { { "set/updateex.xml", UpdateXml("f/a.txt|f/b.txt", "a.txt|b.txt") }, { "updateex.xml", "<update><item><name>version</name><value>0</value></item></update>" } }))
            {
                Set("sUpdateUrl", server.Url);
                WriteIni(server.Url + "set/");
                Set("sCurVer", "1.0.0.1");
                // Both steps run on the test thread: fetching directly, then the completed handler
                // with no error and no cancellation.
                Call("GetUpdateInfo");
                Call("BG_GetInfo_RunWorkerCompleted", null, new RunWorkerCompletedEventArgs(null, null, false));
            }
            // The fetched list is kept as updatetemp.xml in the program folder.
            Assert.True(File.Exists(Path.Combine(dir, "updatetemp.xml")));
            Assert.Equal("1.0.0.2", Control<TextBox>("TB_NewVer").Text);
            Assert.Equal("2026-12-13", Control<TextBox>("TB_NewDate").Text);
            Assert.Equal(Color.Red, Control<TextBox>("TB_NewVer").ForeColor);
            // The news text comes first, then a header line and one local name per line, each
            // ending in \r\n.
            Assert.Equal("修正了若干问题\r\n需要更新的文件:\r\na.txt\r\nb.txt\r\n", Control<TextBox>("TB_Info").Text);
        }

        [Fact]
        public void AnEmptyServerSettingKeepsTheAddressTheUpdaterHas()
        {
            using (UpdateServer server = new UpdateServer(new Dictionary<string, string> { { "updateex.xml", UpdateXml("a.txt", "a.txt") } }))
            {
                WriteIni("");
                Set("sUpdateUrl", server.Url);
                Set("sCurVer", "1.0.0.3");
                Call("GetUpdateInfo");
                Call("BG_GetInfo_RunWorkerCompleted", null, new RunWorkerCompletedEventArgs(null, null, false));
            }
            Assert.Equal("1.0.0.2", Control<TextBox>("TB_NewVer").Text);
            Assert.NotEqual(Color.Red, Control<TextBox>("TB_NewVer").ForeColor);
        }

        [Fact]
        public void UpdateReplacesEachListedFileInTheProgramFolderAndLogsIt()
        {
            // a.txt exists with old content and b.txt does not, so both the replace and create
            // cases are covered.
            File.WriteAllText(Path.Combine(dir, "a.txt"), "old");
            using (UpdateServer server = new UpdateServer(new Dictionary<string, string> { { "f/a.txt", "new a" }, { "f/b.txt", "new b" } }))
            {
                Set("sUpdateUrl", server.Url);
                Set("sFileList", new[] { "f/a.txt", "f/b.txt" });
                Set("sFileNames", new[] { "a.txt", "b.txt" });
                // The download work runs synchronously on the test thread, with null sender and
                // arguments.
                Call("BG_Update_DoWork", null, null);
            }
            Assert.Equal("new a", File.ReadAllText(Path.Combine(dir, "a.txt")));
            Assert.Equal("new b", File.ReadAllText(Path.Combine(dir, "b.txt")));
            // No a.txt_update file may be left behind after the replace.
            Assert.False(File.Exists(Path.Combine(dir, "a.txt_update")));
            string log = Control<TextBox>("TB_Info").Text;
            Assert.Contains("更新 a.txt 文件成功!", log);
            Assert.Contains("更新 b.txt 文件成功!", log);
        }

        [Fact]
        public void UpdateRefusesANameOutsideTheFolderAndReportsAFailedDownloadWhileTheOthersStillGo()
        {
            // A sibling of the temp folder, reached from inside it by the name "..\\" plus its
            // file name.
            string outside = Path.Combine(Path.GetDirectoryName(dir), Path.GetFileName(dir) + "-outside.txt");
            using (UpdateServer server = new UpdateServer(new Dictionary<string, string> { { "f/x.txt", "x" }, { "f/b.txt", "new b" } }))
            {
                Set("sUpdateUrl", server.Url);
                Set("sFileList", new[] { "f/x.txt", "f/missing.txt", "f/b.txt" });
                Set("sFileNames", new[] { "..\\" + Path.GetFileName(outside), "c.txt", "b.txt" });
                Call("BG_Update_DoWork", null, null);
            }
            // The escaping name is refused before anything is written outside. The missing file
            // logs its failure with a message on the next line, and b.txt is still updated
            // afterwards.
            Assert.False(File.Exists(outside));
            Assert.False(File.Exists(outside + "_update"));
            Assert.False(File.Exists(Path.Combine(dir, "c.txt")));
            Assert.Equal("new b", File.ReadAllText(Path.Combine(dir, "b.txt")));
            string log = Control<TextBox>("TB_Info").Text;
            Assert.Contains("文件失败!\r\n文件路径不在程序目录内: ..\\" + Path.GetFileName(outside), log);
            Assert.Matches("更新 c.txt 文件失败!\r\n.+", log);
        }

        [Fact]
        public void UpdatePressedAgainStopsBeforeTheNextFile()
        {
            // Each response waits 1000 ms, so the second click lands while the first download is
            // still running.
            using (UpdateServer server = new UpdateServer(new Dictionary<string, string> { { "a.txt", "a" }, { "b.txt", "b" } }, 1000))
            {
                Set("sUpdateUrl", server.Url);
                Set("sFileList", new[] { "a.txt", "b.txt" });
                Set("sFileNames", new[] { "a.txt", "b.txt" });
                Button update = Control<Button>("BTN_Update");
                Call("BTN_Update_Click", null, null);
                // While running the button reads 停止更新, and a second click asks it to stop. The
                // loop pumps messages for up to 100 × 50 ms, 5 seconds, until the text is back to
                // 开始更新.
                Assert.Equal("停止更新", update.Text);
                Call("BTN_Update_Click", null, null);
                for (int i = 0; i < 100 && update.Text != "开始更新"; i++)
                {
                    Application.DoEvents();
                    Thread.Sleep(50);
                }
            }
            Assert.Contains("已停止更新！", Control<TextBox>("TB_Info").Text);
            // b.txt must never be fetched once the stop has been asked for.
            Assert.False(File.Exists(Path.Combine(dir, "b.txt")));
        }

        [Fact]
        public void UpdateWithNoListedFilesSaysThereIsNone()
        {
            // sFileList was never set, so the update reports 无更新! as its last line.
            Call("BTN_Update_Click", null, null);
            Assert.EndsWith("无更新!\r\n", Control<TextBox>("TB_Info").Text);
        }

        [Fact]
        public void StartRunsTheClientAndCloses()
        {
            // The client copied from the test output folder writes client-started.txt in its own
            // folder when it runs. The test polls for that file for up to 100 × 100 ms, 10
            // seconds.
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Client.exe"), Path.Combine(dir, "Client.exe"));
            Call("BtnStart_Click", null, null);
            for (int i = 0; i < 100 && !File.Exists(Path.Combine(dir, "client-started.txt")); i++)
            {
                Thread.Sleep(100);
            }
            Assert.True(File.Exists(Path.Combine(dir, "client-started.txt")));
            // Starting the client also disposes the form.
            Assert.True(form.IsDisposed);
        }

        [Fact]
        public void ExitCloses()
        {
            Call("BTN_Exit_Click", null, null);
            Assert.True(form.IsDisposed);
        }
    }
}
