/*
 * Runs the installer's start page and drives the wizard: on load it creates the local working
 * folder, shows the RTF intro, builds one shared FwInstaller and the ordered list of wizard pages,
 * then checks for an update in the background. Clicking next optionally validates online and runs
 * the config generator, then hides this form and shows each page modally in turn. The pages'
 * dialog results move the sequence forward, back or out, and decide whether the application exits
 * or this form reappears.
 */
using System.Diagnostics;
using System.Net;
using System.Reflection;

namespace FW_Script.Installer
{
    public partial class Form01InstallStart : Form
    {
        /// <summary>
        /// Assigned to this form, each wizard page and the config dialog, so it overrides the
        /// designer title.
        /// </summary>
        public static string VersionTitle = "FW-SCRPTS [v0.31]";

        internal static readonly string fwDestinationOnFirewall = "/tmp/fw-tool";

        /// <summary>
        /// Both paths build on fwDestinationOnFirewall, giving "/tmp/fw-tool/access.txt" here and
        /// "sh /tmp/fw-tool/fw-scrpt.sh" below.
        /// </summary>
        internal static readonly string accessFile = fwDestinationOnFirewall + "/access.txt";

        internal static readonly string scriptCommand = "sh " + fwDestinationOnFirewall + "/fw-scrpt.sh";

        /// <summary>
        /// Local working folder in the user's temp directory; Load creates it, and the next handler
        /// expects conf.cfg inside it.
        /// </summary>
        internal static readonly string scriptPath = Path.Combine(Path.GetTempPath(), "FW-SCRPTS");

        /// <summary>
        /// Static, so it can be reached without a reference to this form; replaced on each Load.
        /// </summary>
        public static FwInstaller FwInstaller;

        /// <summary>
        /// Wizard pages in display order; the instances persist, so stepping back reshows the same
        /// page object.
        /// </summary>
        private List<Form> forms = new();

        public Form01InstallStart()
        {
            InitializeComponent();
        }

        private async void FormInstallStart_Load(object sender, EventArgs e)
        {
            Text = VersionTitle;
            Directory.CreateDirectory(scriptPath);

            richTextBox1.Rtf = Properties.Resources.install01;

            FwInstaller = new FwInstaller();

            forms.Add(new Form02SshTest());
            forms.Add(new Form03General());
            forms.Add(new Form04Rules());
            forms.Add(new Form05VPN());
            forms.Add(new Form06Proxy());
            forms.Add(new Form90StartScript());
            forms.Add(new Form99Finish());

            // Runs on a worker thread; the beta notice appears only after the check returns.
            await Task.Run(() => CheckForUpdate());

            MessageBox.Show("Dies ist eine BETA bei der immer noch Fehler auftreten können.");
        }

        private async void buttonNext_Click(object sender, EventArgs e)
        {
            if (checkBoxUseOwnConfig.Checked)
            {
                // Awaited so the config dialog opens only after validation; a mismatch or network
                // failure requests application exit.
                await Task.Run(() => ValidatePermission());

                using (Form cfgGen = new Form70CfgGen())
                {
                    cfgGen.Text = VersionTitle;
                    cfgGen.StartPosition = FormStartPosition.CenterParent;
                    cfgGen.ShowDialog();

                    // Set once the dialog closes, however it closed; the conf.cfg check below
                    // decides whether to continue.
                    FwInstaller.UseOwnCfgFile = true;
                }

                if (!File.Exists(Path.Combine(scriptPath, "conf.cfg")))
                {
                    MessageBox.Show(Path.Combine(scriptPath, "conf.cfg") + " wurde nicht gefunden");
                    return;
                }
            }

            Hide();
            ShowInTaskbar = false;

            DialogResult dialogResult = DialogResult.Cancel;
            bool fatalError = false;

            for (int i = 0; i < forms.Count; i++)
            {
                // Pages cannot be shrunk below the start form's current size.
                forms[i].MinimumSize = Size;

                if (i == 0)
                {
                    forms[i].StartPosition = FormStartPosition.CenterScreen;
                }
                else
                {
                    forms[i].StartPosition = FormStartPosition.Manual;
                    // Each page opens where the previous one stood, so the window does not jump
                    // between steps.
                    forms[i].Location = forms[i - 1].Location;
                }

                forms[i].Text = VersionTitle;
                dialogResult = forms[i].ShowDialog();

                // Retry steps back: at i = 3, i becomes 1, and the loop's i++ shows page 2 again.
                if (dialogResult == DialogResult.Retry && i > 0)
                {
                    i -= 2;
                }
                else if (dialogResult == DialogResult.Retry && i == 0)
                {
                    break;
                }
                else if (dialogResult != DialogResult.Continue)
                {
                    fatalError = true;
                    break;
                }
            }

            if (fatalError)
            {
                MessageBox.Show("Mission aborted. Time to say goodbye");
                Application.Exit();
            }
            else if (dialogResult == DialogResult.OK)
            {
                Application.Exit();
            }
            else
            {
                Show();
                ShowInTaskbar = true;
            }
        }

        private void ValidatePermission()
        {
            try
            {
                const string uri = "https://fw-tool.example/validate";
                using (WebClient wc = new WebClient())
                {
                    string pwd = "VALIDATION_TOKEN_PLACEHOLDER";
                    // Plain string equality, so any extra whitespace or line break in the response
                    // counts as a mismatch.
                    string res = wc.DownloadString(uri);

                    if (pwd != res)
                    {
                        MessageBox.Show("Validation error. Program will exit");
                        Application.Exit();
                    }
                }
            }
            catch (Exception)
            {
                MessageBox.Show("Validation error. Please make sure you are online! Program will exit");
                Application.Exit();
            }
        }

        private void CheckForUpdate()
        {
            string uri = System.Configuration.ConfigurationManager.AppSettings["UpdateCheckUri"];
            try
            {
                using (WebClient wc = new WebClient())
                {
                    Version latestVersion = new Version(wc.DownloadString(uri));
                    Version currentVersion = Assembly.GetExecutingAssembly().GetName().Version;

                    if (latestVersion.CompareTo(currentVersion) > 0)
                    {
                        if (MessageBox.Show("Es wurde ein Update gefunden. Wollen Sie eine Aktualisierung durchführen?", "Update verfügbar", MessageBoxButtons.YesNo) == DialogResult.Yes)
                        {
                            const string updateExePath = @"UpdaterFwTool.exe";
                            if (File.Exists(updateExePath))
                            {
                                // Relative path, resolved against the process's current working
                                // directory.
                                Process.Start(updateExePath);
                                Application.Exit();
                            }
                            else
                            {
                                MessageBox.Show("Vorgang abgebrochen. Updater konnte nicht gefunden werden");
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Update failed\n" + ex.Message);
            }
        }

        private void buttonInfo_Click(object sender, EventArgs e)
        {
            using (Form infoForm = new Form80Info())
            {
                infoForm.StartPosition = FormStartPosition.CenterParent;
                infoForm.ShowDialog();
            }
        }

        private void richTextBox1_LinkClicked(object sender, LinkClickedEventArgs e)
        {
            // The link text is passed to explorer.exe, which opens it with the system's default
            // handler.
            Process.Start("explorer.exe", e.LinkText);
        }
    }
}
