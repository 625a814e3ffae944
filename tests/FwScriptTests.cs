/*
 * Drives the FW-SCRPT installer in-process: wizard pages are created, their private controls set
 * and their private handlers invoked through reflection, and the files, SFTP contents, logs and
 * message boxes they produce are checked. Each test body runs through OnUi, which pumps WinForms
 * messages and a private post queue, so async handlers continue on the test's UI thread.
 * CloseMessageBoxes closes and records message boxes by polling, and Until polls a condition
 * against a deadline. Tests share the static Form01InstallStart.FwInstaller, which NewInstall
 * replaces, and write under fresh folders from StandIn.NewFolder.
 */
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Net;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using FW_Script;
using FW_Script.Installer;
using Newtonsoft.Json.Linq;
using Renci.SshNet;
using Xunit;

namespace Tests
{
    /// <summary>
    /// FW-SCRPT's wizard pages, its setup run and its finish page, against the stand-in firewall.
    /// Form code runs on its own STA thread with a WinForms message loop.
    /// </summary>
    public class FwScriptTests
    {
        [Fact]
        public void StartPageShowsIntroBetaNoticeAndInfo()
        {
            // The notice box appears some time after Show, so the test awaits it for up to 30
            // seconds.
            OnUi(async () =>
            {
                // Started before the form is shown, so the timer is already polling when the box
                // opens.
                List<string> boxes = CloseMessageBoxes();
                using Form start = new Form01InstallStart();
                start.Show();
                await Until(() => boxes.Count > 0, 30);
                // Assert.Single also proves that exactly one box was shown.
                Assert.StartsWith("Dies ist eine BETA", Assert.Single(boxes));
                Assert.Contains("Willkommen", Field<RichTextBox>(start, "richTextBox1").Text);

                using Form info = new Form80Info();
                info.Show();
                string labels = string.Join("\n", info.Controls.OfType<Label>().Select(l => l.Text));
                Assert.Contains("[v0.31]", labels);
                // The info page lists both library versions next to the program's own version.
                Assert.Contains("SP_CMD: v" + SP_CMD.SpCmd.Version, labels);
                Assert.Contains("SP_DOCU: v" + SP_DOCU.SpDocuQuery.DllVersion, labels);
            });
        }

        [Fact]
        public void UpdateCheckOffersOnlyANewerVersion()
        {
            string version = "9.0";
            using HttpListener listener = new HttpListener();
            // The listener serves the folder of the configured update URI, so a request for
            // version.txt there reaches it.
            listener.Prefixes.Add(System.Configuration.ConfigurationManager.AppSettings["UpdateCheckUri"].Replace("version.txt", ""));
            listener.Start();
            // serve handles one request, answers with the current version text and re-registers
            // itself for the next request.
            AsyncCallback serve = null;
            serve = ar =>
            {
                HttpListenerContext context = listener.EndGetContext(ar);
                // version is read per request, so changing it below changes the next answer.
                byte[] body = Encoding.ASCII.GetBytes(version);
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
                listener.BeginGetContext(serve, null);
            };
            listener.BeginGetContext(serve, null);
            OnUi(() =>
            {
                List<string> boxes = CloseMessageBoxes();
                using Form start = new Form01InstallStart();
                Handler(start, "CheckForUpdate");
                // Version 9.0 counts as newer and produces exactly one box.
                Assert.StartsWith("Es wurde ein Update gefunden", Assert.Single(boxes));
                version = "0.31";
                // 0.31 matches the [v0.31] shown on the info page, so no further box appears and
                // the count stays one.
                Handler(start, "CheckForUpdate");
                Assert.Single(boxes);
                return Task.CompletedTask;
            });
        }

        [Fact]
        public void OwnMasterDataIsRefusedWithoutTheLicenceServerAndEditsConfCfgBehindIt()
        {
            OnUi(() =>
            {
                List<string> boxes = CloseMessageBoxes();
                using Form start = new Form01InstallStart();
                // Without the licence server the permission check shows a single validation error.
                Handler(start, "ValidatePermission");
                Assert.StartsWith("Validation error", Assert.Single(boxes));

                string conf = Path.Combine(Form01InstallStart.scriptPath, "conf.cfg");
                Directory.CreateDirectory(Form01InstallStart.scriptPath);
                // The page must load existing conf.cfg content into its text box.
                File.WriteAllText(conf, "name=alt");
                try
                {
                    using Form cfg = new Form70CfgGen();
                    cfg.Show();
                    Assert.Equal("name=alt", Field<TextBox>(cfg, "tbConfig").Text);
                    Set(cfg, ("tbConfig", "name=neu"));
                    Handler(cfg, "buttonSave_Click");
                    Assert.Equal("name=neu", File.ReadAllText(conf));
                }
                finally
                {
                    // Deleted in finally so a failed assertion does not leave the file in the
                    // shared script folder for later tests.
                    File.Delete(conf);
                }
                return Task.CompletedTask;
            });
        }

        [Fact]
        public void WriteAioCfgWritesOneQuotedLfLinePerSettingAndOverwrites()
        {
            string folder = StandIn.NewFolder();
            FwAIOconfig config = new FwAIOconfig();
            config.CreateVpn.SetValue(true);
            config.VpnPort.SetValue("1195");
            // Written twice: the line count below would double if the second write appended.
            config.WriteAioCfg(folder);
            config.WriteAioCfg(folder);

            string text = File.ReadAllText(Path.Combine(folder, "aio.cfg"));
            // Lines end in LF only, never CRLF.
            Assert.DoesNotContain("\r", text);
            // TrimEnd drops the final newline so Split yields no empty last element.
            string[] lines = text.TrimEnd('\n').Split('\n');
            // One line per public property of FwAIOconfig.
            Assert.Equal(typeof(FwAIOconfig).GetProperties().Length, lines.Length);
            Assert.Contains("aio_inputVPN=\"y\"", lines);
            Assert.Contains("aio_VPN_Port=\"1195\"", lines);
            // Settings never set keep their defaults: n for a flag, an empty quoted value for a
            // text.
            Assert.Contains("aio_backup=\"n\"", lines);
            Assert.Contains("aio_konnektorIpAddress=\"\"", lines);
        }

        [Fact]
        public void PagesStoreTheirValuesOnWeiterAndGoBackOnZurueck()
        {
            OnUi(async () =>
            {
                // A fresh FwInstaller, so only the pages below set the config values.
                Form01InstallStart.FwInstaller = new FwInstaller();
                FwAIOconfig config = Form01InstallStart.FwInstaller.FwAIOconfig;

                // Page sets the controls and presses Weiter; these forms are never shown.
                Form general = Page(new Form03General(), ("rbBackupCurConfYes", true), ("rbUseDynDnsY", true), ("tbDynDnsHost", "fw.dyn.example"), ("tbDns1", "1.1.1.1"));
                Form rules = Page(new Form04Rules(), ("checkBoxKonnektor", true), ("tbKonnektorIp", "10.0.0.5"), ("checkBoxPbx", false), ("tbPbxIp", "10.0.0.9"));
                Form vpn = Page(new Form05VPN(), ("checkBoxCreateVpn", true), ("tbVpnPort", "1195"));
                Form proxy = Page(new Form06Proxy(), ("checkBoxDnsOverTls", true));
                foreach (Form page in new[] { general, rules, vpn, proxy })
                    Assert.Equal(DialogResult.Continue, page.DialogResult);

                // Values the test did not enter, such as the second DNS server and the data
                // protection flag, come from the pages themselves.
                Assert.Equal(new[] { "y", "n", "1.1.1.1", "149.112.112.112", "y", "fw.dyn.example" },
                    new[] { config.Backup, config.CreateDataProtection, config.DnsServer1, config.DnsServer2, config.CreateDdns, config.DdnsHost }.Select(a => a.Value));
                Assert.Equal(new[] { "y", "10.0.0.5", "n", "10.0.0.9", "n" },
                    new[] { config.CreateKonnektor, config.KonnektorIpAddress, config.CreatePbxRule, config.PbxIpAddress, config.CreateDefaultRules }.Select(a => a.Value));
                Assert.Equal(new[] { "y", "1195", "vpn-host.example" }, new[] { config.CreateVpn.Value, config.VpnPort.Value, config.VpnHost.Value });
                Assert.Equal(new[] { "n", "y" }, new[] { config.CreateProxy.Value, config.EnableDnsOverTLS.Value });

                // Zurück on a page that was never shown still sets Retry.
                Form back = new Form05VPN();
                Handler(back, "buttonBack_Click");
                Assert.Equal(DialogResult.Retry, back.DialogResult);

                // The login test: a wrong password shows a message and keeps the page, the right
                // one stores the login and creates the result folder.
                string savePath = Path.Combine(StandIn.NewFolder(), "results");
                using Form ssh = new Form02SshTest();
                ssh.Show();
                // A wrong password first.
                Set(ssh, ("tbHost", StandIn.Host), ("tbPort", StandIn.Port.ToString()), ("tbUser", StandIn.User), ("tbPassword", "wrong"), ("tbSavePath", savePath));
                List<string> boxes = CloseMessageBoxes();
                Handler(ssh, "buttonNext_Click");
                // The login runs asynchronously; the test waits for its error box.
                await Until(() => boxes.Count > 0, 30);
                Assert.StartsWith("Verbindung fehlgeschlagen", boxes[0]);
                // None means the page stays open.
                Assert.Equal(DialogResult.None, ssh.DialogResult);
                // A failed login stores no connection and creates no save folder.
                Assert.Null(Form01InstallStart.FwInstaller.ConnectionInfo);
                Assert.False(Directory.Exists(savePath));

                Set(ssh, ("tbPassword", StandIn.Password));
                Handler(ssh, "buttonNext_Click");
                // A successful login closes the page with Continue.
                await Until(() => ssh.DialogResult != DialogResult.None, 30);
                Assert.Equal(DialogResult.Continue, ssh.DialogResult);
                Assert.Equal(StandIn.User, Form01InstallStart.FwInstaller.ConnectionInfo.Username);
                Assert.Equal(StandIn.Password, Form01InstallStart.FwInstaller.SshPassword);
                Assert.True(Directory.Exists(savePath));
                // Still one box: a successful login shows no message.
                Assert.Single(boxes);
            });
        }

        [Fact]
        public void StartScriptRunsTheSetupOnTheFirewallAndFetchesItsResults()
        {
            OnUi(async () =>
            {
                // The page reads everything from the static installer that NewInstall replaces.
                FwInstaller f = NewInstall(StandIn.Connection());
                f.FwAIOconfig.CreateVpn.SetValue(true);
                f.FwAIOconfig.VpnPort.SetValue("1195");
                using Form page = new Form90StartScript();
                page.Show();
                // Invoking the async void handler returns at its first await; the loop below waits
                // for the start button to be enabled again, which happens only after RunScript
                // ends.
                Handler(page, "buttonStart_Click");
                Button start = Field<Button>(page, "buttonStart"), next = Field<Button>(page, "buttonNext");
                await Until(() => start.Enabled, 60);
                // On failure the output box text becomes the assertion message.
                Assert.True(next.Enabled, Field<TextBox>(page, "textBoxOutput").Text);

                using (SftpClient sftp = new SftpClient(StandIn.Connection()))
                {
                    sftp.Connect();
                    // The uploaded aio.cfg must carry the chosen settings with LF line ends.
                    string aio = sftp.ReadAllText(Form01InstallStart.fwDestinationOnFirewall + "/aio.cfg");
                    Assert.Contains("aio_interface=\"y\"\n", aio);
                    Assert.Contains("aio_inputVPN=\"y\"\n", aio);
                    Assert.Contains("aio_VPN_Port=\"1195\"\n", aio);
                }
                Assert.Equal(Path.Combine(f.SavePath, "access.txt"), f.CsvPath);
                Assert.StartsWith("support;", File.ReadAllText(f.CsvPath));
                Assert.Contains("1195", File.ReadAllText(Path.Combine(f.SavePath, "VPN_Configs", "VPN_Support.ovpn")));
                // The day's log under SavePath\logs, named by RunScript.
                string log = File.ReadAllText(Path.Combine(f.SavePath, "logs", f.LogFileName));
                Assert.Contains("ExitCode: 0", log);
                Assert.Contains("OpenVPN-Verbindung Support", log);
                Assert.Contains("1195", Field<TextBox>(page, "textBoxOutput").Text);
            });
        }

        [Fact]
        public void StartScriptFailsWithALoggedErrorWhenTheFirewallIsUnreachable()
        {
            OnUi(async () =>
            {
                // The connection uses port 1; the test expects it to fail, so RunScript takes its
                // catch path.
                FwInstaller f = NewInstall(SP_CMD.SpTask.CreateConnectionInfo(StandIn.Host, 1, StandIn.User, StandIn.Password));
                using Form90StartScript page = new Form90StartScript();
                // RunScript is awaited directly; the page is never shown.
                Assert.False(await page.RunScript());
                // Weiter stays disabled because only the click handler sets it.
                Assert.False(Field<Button>(page, "buttonNext").Enabled);
                // The error line carries the level and the host.
                Assert.Contains("[Error];[127.0.0.1]", File.ReadAllText(Path.Combine(f.SavePath, "logs", f.LogFileName)));
                // CsvPath is set before the failure, but no file is written.
                Assert.False(File.Exists(f.CsvPath));
            });
        }

        [Fact]
        public void FinishExportsEncryptedSecretsAndWritesTheDocumentation()
        {
            OnUi(async () =>
            {
                FwInstaller f = NewInstall(StandIn.Connection());
                f.SshPassword = StandIn.Password;
                f.CsvPath = Path.Combine(f.SavePath, "access.txt");
                string json = Path.Combine(f.SavePath, "sp_mgmt_export.json");
                using Form finish = new Form99Finish();

                // Without the support profile no VPN data is exported.
                Handler(finish, "ExportSpMgmt");
                // VpnUser is written as a JSON null.
                Assert.Equal(JTokenType.Null, JObject.Parse(File.ReadAllText(json))["VpnUser"].Type);

                Directory.CreateDirectory(Path.Combine(f.SavePath, "VPN_Configs"));
                // A support profile and an access file with a support line enable the VPN fields
                // of the export.
                File.WriteAllText(Path.Combine(f.SavePath, "VPN_Configs", "VPN_Support.ovpn"), "client\nremote vpn-host.example 1194\n");
                File.WriteAllText(f.CsvPath, "admin;x\nsupport;S3cret-Pw\n");
                Handler(finish, "ExportSpMgmt");
                string text = File.ReadAllText(json);
                JObject data = JObject.Parse(text);
                Assert.Equal(StandIn.Host, (string)data["Bezeichnung"]);
                Assert.Equal(StandIn.User, (string)data["SshUser"]);
                Assert.Equal("support", (string)data["VpnUser"]);
                Assert.True((bool)data["VpnConfigContainsCaInfo"]);
                // The plain secrets must not appear anywhere in the JSON.
                Assert.DoesNotContain(StandIn.Password, text);
                Assert.DoesNotContain("S3cret-Pw", text);
                Assert.DoesNotContain("remote vpn-host", text);
                // Decrypt reverses the encryption, proving the stored fields hold the secrets.
                Assert.Equal(StandIn.Password, Decrypt((string)data["SshPassword"]));
                Assert.Equal("S3cret-Pw", Decrypt((string)data["VpnPassword"]));

                // Handler returns the Task of the async method, which the test awaits.
                await (Task)Handler(finish, "RunDocuCreation");
                // Exactly one PDF matching the name pattern must exist.
                string pdf = Assert.Single(Directory.GetFiles(f.SavePath, "Dokumentation_*.pdf"));
                // A PDF file starts with the %PDF header.
                Assert.StartsWith("%PDF", File.ReadAllText(pdf));
            });
        }

        [Fact]
        public void FinishCanBeClosedAfterAFailedExport()
        {
            OnUi(async () =>
            {
                FwInstaller f = NewInstall(StandIn.Connection());
                f.LogFileName = "log.txt";
                // SavePath now names a folder that does not exist, so the work started by showing
                // the page fails.
                f.SavePath = Path.Combine(f.SavePath, "removed");
                // The cast holds because OnUi installed a UiContext on this thread.
                UiContext context = (UiContext)SynchronizationContext.Current;
                Form finish = new Form99Finish();
                finish.Show();
                // The exception from the async void handler is posted to the context and collected
                // in Errors.
                await Until(() => context.Errors.Count > 0, 30);
                Assert.IsType<DirectoryNotFoundException>(Assert.Single(context.Errors));
                // Cleared so OnUi does not fail the test with this expected error.
                context.Errors.Clear();

                // While the flag is set, closing asks the user to wait.
                Assert.False(Field<bool>(finish, "stillRunning"));
                // Close must not be held up by the wait prompt after a failed run.
                finish.Close();
                // Closing a non-modal form disposes it.
                Assert.True(finish.IsDisposed);
            });
        }

        /// <summary>
        /// Undoes SpExImpClass.Encrypt with the empty key that Form99Finish passes.
        /// </summary>
        private static string Decrypt(string base64)
        {
            // The first 16 bytes, one AES block, are the IV; the rest is the ciphertext.
            byte[] data = Convert.FromBase64String(base64);
            using Aes aes = Aes.Create();
            aes.Key = SHA256.Create().ComputeHash(new byte[0]);
            aes.IV = data.Take(16).ToArray();
            using ICryptoTransform decryptor = aes.CreateDecryptor();
            return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(data, 16, data.Length - 16));
        }

        private static FwInstaller NewInstall(ConnectionInfo connection)
        {
            // Each test gets its own save folder; the static is what the pages read.
            Form01InstallStart.FwInstaller = new FwInstaller { ConnectionInfo = connection, SavePath = StandIn.NewFolder() };
            return Form01InstallStart.FwInstaller;
        }

        /// <summary>
        /// Reads a private instance field by name; a wrong name leaves the lookup null and throws.
        /// </summary>
        private static T Field<T>(object form, string name) =>
            (T)form.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);

        private static object Handler(Form form, string name)
        {
            // Handlers with parameters get the form as sender and EventArgs.Empty, parameterless
            // methods get none; the method's return value, such as a Task, is passed back.
            MethodInfo m = form.GetType().GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance);
            return m.Invoke(form, m.GetParameters().Length == 0 ? null : new object[] { form, EventArgs.Empty });
        }

        private static void Set(Form form, params (string Name, object Value)[] values)
        {
            foreach ((string name, object value) in values)
            {
                // Check boxes and radio buttons take a bool; every other control gets its Text
                // from a string.
                object control = Field<Control>(form, name);
                if (control is CheckBox box)
                    box.Checked = (bool)value;
                else if (control is RadioButton radio)
                    radio.Checked = (bool)value;
                else
                    ((Control)control).Text = (string)value;
            }
        }

        private static Form Page(Form form, params (string Name, object Value)[] values)
        {
            Set(form, values);
            Handler(form, "buttonNext_Click");
            return form;
        }

        /// <summary>
        /// Closes every message box that opens on this thread and collects its text (Mono's own
        /// message box form).
        /// </summary>
        private static List<string> CloseMessageBoxes()
        {
            List<string> texts = new List<string>();
            // A Forms timer ticks on this thread only while messages are pumped, such as by OnUi's
            // DoEvents, and polls every 100 ms.
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 100, Enabled = true };
            timer.Tick += (s, e) =>
            {
                // ToList copies the matches first, as closing a box changes Application.OpenForms.
                foreach (Form box in Application.OpenForms.Cast<Form>().Where(o => o.GetType().Name.Contains("MessageBox")).ToList())
                {
                    // The box's text is read from its private msgbox_text field.
                    texts.Add(Field<string>(box, "msgbox_text"));
                    box.Close();
                }
            };
            return texts;
        }

        private static async Task Until(Func<bool> done, int seconds)
        {
            Stopwatch watch = Stopwatch.StartNew();
            // Awaiting Task.Delay lets OnUi's loop keep pumping between checks, every 50 ms.
            while (!done())
            {
                // Fails the test once the limit passes.
                Assert.True(watch.Elapsed.TotalSeconds < seconds, "timed out");
                await Task.Delay(50);
            }
        }

        /// <summary>
        /// Mono's WindowsFormsSynchronizationContext posts to the first thread that created a
        /// control, so each UI thread here runs its continuations from its own queue instead.
        /// </summary>
        private sealed class UiContext : SynchronizationContext
        {
            /// <summary>
            /// Filled by Post from any thread, hence a concurrent queue; drained only by OnUi's
            /// loop.
            /// </summary>
            public readonly ConcurrentQueue<(SendOrPostCallback, object)> Queue = new ConcurrentQueue<(SendOrPostCallback, object)>();
            // What an async void handler throws; OnUi fails the test with the first one left.
            public readonly List<Exception> Errors = new List<Exception>();

            /// <summary>
            /// Only Post is overridden; Send keeps the base behavior.
            /// </summary>
            public override void Post(SendOrPostCallback d, object state) => Queue.Enqueue((d, state));
        }

        /// <summary>
        /// Runs body on a new STA thread that pumps WinForms messages until it ends, at most two
        /// minutes.
        /// </summary>
        private static void OnUi(Func<Task> body)
        {
            Exception error = null;
            // AutoInstall is turned off so creating a control does not replace UiContext with the
            // WinForms context; the old value is restored after the thread ends.
            bool autoInstall = WindowsFormsSynchronizationContext.AutoInstall;
            WindowsFormsSynchronizationContext.AutoInstall = false;
            Thread thread = new Thread(() =>
            {
                UiContext context = new UiContext();
                // Installed before body starts, so its awaits capture this context.
                SynchronizationContext.SetSynchronizationContext(context);
                Task task = body();
                Stopwatch watch = Stopwatch.StartNew();
                // Each pass pumps window messages, then runs every queued continuation, then
                // sleeps 10 ms.
                while (!task.IsCompleted && watch.Elapsed.TotalMinutes < 2)
                {
                    Application.DoEvents();
                    while (context.Queue.TryDequeue(out (SendOrPostCallback Callback, object State) work))
                    {
                        // Exceptions are kept rather than ending the loop, so a test can inspect
                        // them.
                        try { work.Callback(work.State); }
                        catch (Exception e) { context.Errors.Add(e); }
                    }
                    Thread.Sleep(10);
                }
                // The task's own exception wins, then the first error left in the context; an
                // unfinished task gives a timeout.
                error = task.IsCompleted ? task.Exception?.InnerException ?? context.Errors.FirstOrDefault() : new TimeoutException("UI test timed out");
            });
            // WinForms needs a single-threaded apartment.
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            // Three minutes leaves room beyond the loop's two-minute cap.
            bool ended = thread.Join(TimeSpan.FromMinutes(3));
            WindowsFormsSynchronizationContext.AutoInstall = autoInstall;
            Assert.True(ended, "UI thread hangs");
            if (error != null)
                ExceptionDispatchInfo.Capture(error).Throw();
        }
    }
}
