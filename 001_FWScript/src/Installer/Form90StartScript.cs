/*
 * Runs the final wizard step: the start button writes the collected settings to aio.cfg, uploads
 * the local script folder over SFTP, runs the setup command over SSH and downloads the access file
 * and, with VPN chosen, the VPN profiles into the save folder. All settings come from the shared
 * FwInstaller held by Form01InstallStart. The blocking work runs on a pool thread and reports
 * lines to the output box. Its result decides whether Weiter is enabled, and Weiter and Zurück
 * close the page with Continue or Retry.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Renci.SshNet;
using SP_CMD;

namespace FW_Script.Installer
{
    /// <summary>
    /// Wizard page that runs the setup on the firewall; Weiter is enabled only after a run that
    /// succeeded.
    /// </summary>
    public class Form90StartScript : Form
    {
        private IContainer components;

        private Panel panelTop;

        private Label labelSubline;

        private Label labelHeadline;

        private Panel panelBottom;

        private Button buttonNext;

        private Button buttonBack;

        private Button buttonStart;

        /// <summary>
        /// Read-only log of the run; each progress report becomes one line, with embedded \n turned
        /// into Environment.NewLine so the multiline box breaks lines.
        /// </summary>
        private TextBox textBoxOutput;

        public Form90StartScript()
        {
            InitializeComponent();
        }

        private async void buttonStart_Click(object sender, EventArgs e)
        {
            // Start and Zurück stay disabled while the run is awaited, so a second run cannot
            // start and the page cannot be left mid-run.
            buttonStart.Enabled = buttonBack.Enabled = false;
            // Weiter takes the run's result, so a failed run disables it again even after an
            // earlier success.
            buttonNext.Enabled = await RunScript();
            buttonStart.Enabled = buttonBack.Enabled = true;

            if (!buttonNext.Enabled)
            {
                MessageBox.Show("Das Skript konnte nicht erfolgreich ausgeführt werden. Details stehen im Log.");
            }
        }

        /// <summary>
        /// Writes aio.cfg, uploads the script folder, runs the setup script and downloads the access
        /// file and, with VPN on, the VPN profiles into SavePath. The SSH work runs off the UI thread.
        /// </summary>
        internal async Task<bool> RunScript()
        {
            FwInstaller f = Form01InstallStart.FwInstaller;
            // Progress<T> captures the UI synchronization context here, before Task.Run, so
            // reports made on the pool thread are appended on the UI thread.
            IProgress<string> progress = new Progress<string>(s => textBoxOutput.AppendText(s.Replace("\n", Environment.NewLine) + Environment.NewLine));
            SpLog log = new SpLog(f.SavePath);
            // Set before WriteAioCfg below, so the written aio.cfg carries it.
            f.FwAIOconfig.StartScript.SetValue(true);
            // CsvPath is set even when no access file is downloaded later.
            f.CsvPath = Path.Combine(f.SavePath, "access.txt");
            // The same name SpLog gives the day's log under SavePath\logs.
            f.LogFileName = "log_" + DateTime.Now.ToString("dd_MM_yyyy") + ".txt";

            // The SFTP, SSH and file calls block, so they run on a pool thread to keep the form
            // responsive.
            return await Task.Run(() =>
            {
                try
                {
                    f.FwAIOconfig.WriteAioCfg(Form01InstallStart.scriptPath);
                    using (SftpClient sftp = new SftpClient(f.ConnectionInfo))
                    using (SshClient ssh = new SshClient(f.ConnectionInfo))
                    {
                        sftp.Connect();
                        // Only the files directly in the script folder are uploaded, each
                        // overwriting a file of the same name in the destination folder.
                        foreach (string file in Directory.GetFiles(Form01InstallStart.scriptPath))
                        {
                            using FileStream fs = File.OpenRead(file);
                            sftp.UploadFile(fs, Form01InstallStart.fwDestinationOnFirewall + "/" + Path.GetFileName(file), true);
                            progress.Report(Path.GetFileName(file) + " hochgeladen");
                        }

                        progress.Report("Skript wird ausgeführt...");
                        ssh.Connect();
                        SshCommand cmd = ssh.RunCommand(Form01InstallStart.scriptCommand);
                        // Standard output and error are shown together, output first.
                        progress.Report((cmd.Result + cmd.Error).TrimEnd());
                        log.Log(cmd, cmd.ExitStatus == 0 ? LogLevel.Info : LogLevel.Error, f.ConnectionInfo.Host);
                        if (cmd.ExitStatus != 0)
                        {
                            // A non-zero exit ends the run before any download; leaving the using
                            // blocks disconnects both clients.
                            return false;
                        }

                        // The script writes the access file only when it created accounts.
                        if (sftp.Exists(Form01InstallStart.accessFile))
                        {
                            using FileStream fs = File.Create(f.CsvPath);
                            sftp.DownloadFile(Form01InstallStart.accessFile, fs);
                            progress.Report("Zugänge gespeichert: " + f.CsvPath);
                        }
                    }

                    if (f.FwAIOconfig.CreateVpn.Value == "y")
                    {
                        // Runs after both clients are disposed, with SavePath passed as both path
                        // arguments.
                        FwQueryResult vpn = SpExecute.ExecuteAction(new SpTask(new SpQuery(FwQuery.GetAllVpnConfigs), f.ConnectionInfo, f.SavePath, f.SavePath));
                        progress.Report(vpn.Success ? "VPN-Profile gespeichert:\n" + vpn.Result : vpn.Result);
                        return vpn.Success;
                    }
                    return true;
                }
                catch (Exception ex)
                {
                    // Any exception, such as a refused connection or a failed upload, is logged
                    // with the host and shown, and the run counts as failed.
                    log.Log(f.ConnectionInfo.Host, ex.Message, LogLevel.Error);
                    progress.Report(ex.Message);
                    return false;
                }
            });
        }

        private void buttonNext_Click(object sender, EventArgs e)
        {
            // Continue closes the page as a forward step; Zurück closes it with Retry instead.
            DialogResult = DialogResult.Continue;

            Close();
        }

        private void buttonBack_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Retry;

            Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            panelTop = new Panel();
            labelSubline = new Label();
            labelHeadline = new Label();
            panelBottom = new Panel();
            buttonBack = new Button();
            buttonNext = new Button();
            buttonStart = new Button();
            textBoxOutput = new TextBox();
            panelTop.SuspendLayout();
            panelBottom.SuspendLayout();
            SuspendLayout();
            panelTop.Controls.Add(labelSubline);
            panelTop.Controls.Add(labelHeadline);
            panelTop.Dock = DockStyle.Top;
            panelTop.Location = new Point(0, 0);
            panelTop.Name = "panelTop";
            panelTop.Size = new Size(674, 72);
            panelTop.TabIndex = 15;
            labelSubline.Dock = DockStyle.Bottom;
            labelSubline.Font = new Font("Segoe UI", 13F, FontStyle.Regular, GraphicsUnit.Point);
            labelSubline.Location = new Point(0, 37);
            labelSubline.Name = "labelSubline";
            labelSubline.Size = new Size(674, 35);
            labelSubline.TabIndex = 6;
            labelSubline.Text = "Skript ausführen";
            labelSubline.TextAlign = ContentAlignment.MiddleCenter;
            labelHeadline.Dock = DockStyle.Top;
            labelHeadline.Font = new Font("Segoe UI", 14F, FontStyle.Bold, GraphicsUnit.Point);
            labelHeadline.Location = new Point(0, 0);
            labelHeadline.Name = "labelHeadline";
            labelHeadline.Size = new Size(674, 35);
            labelHeadline.TabIndex = 5;
            labelHeadline.Text = "Script-Assisstant für SecurePoint Firewalls";
            labelHeadline.TextAlign = ContentAlignment.MiddleCenter;
            panelBottom.Controls.Add(buttonBack);
            panelBottom.Controls.Add(buttonNext);
            panelBottom.Dock = DockStyle.Bottom;
            panelBottom.Location = new Point(0, 453);
            panelBottom.Name = "panelBottom";
            panelBottom.Size = new Size(674, 58);
            panelBottom.TabIndex = 17;
            buttonBack.Font = new Font("Segoe UI", 11F, FontStyle.Regular, GraphicsUnit.Point);
            buttonBack.Location = new Point(19, 6);
            buttonBack.Name = "buttonBack";
            buttonBack.Size = new Size(96, 45);
            buttonBack.TabIndex = 3;
            buttonBack.Text = "Zurück";
            buttonBack.UseVisualStyleBackColor = true;
            buttonBack.Click += new EventHandler(buttonBack_Click);
            buttonNext.Enabled = false;
            buttonNext.Font = new Font("Segoe UI", 11F, FontStyle.Regular, GraphicsUnit.Point);
            buttonNext.Location = new Point(566, 6);
            buttonNext.Name = "buttonNext";
            buttonNext.Size = new Size(96, 45);
            buttonNext.TabIndex = 2;
            buttonNext.Text = "Weiter";
            buttonNext.UseVisualStyleBackColor = true;
            buttonNext.Click += new EventHandler(buttonNext_Click);
            buttonStart.Location = new Point(12, 80);
            buttonStart.Name = "buttonStart";
            buttonStart.Size = new Size(150, 40);
            buttonStart.TabIndex = 0;
            buttonStart.Text = "Skript starten";
            buttonStart.UseVisualStyleBackColor = true;
            buttonStart.Click += new EventHandler(buttonStart_Click);
            textBoxOutput.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            textBoxOutput.Font = new Font("Consolas", 9F, FontStyle.Regular, GraphicsUnit.Point);
            textBoxOutput.Location = new Point(12, 128);
            textBoxOutput.Multiline = true;
            textBoxOutput.Name = "textBoxOutput";
            textBoxOutput.ReadOnly = true;
            textBoxOutput.ScrollBars = ScrollBars.Both;
            textBoxOutput.Size = new Size(650, 317);
            textBoxOutput.TabIndex = 1;
            textBoxOutput.WordWrap = false;
            AutoScaleDimensions = new SizeF(8F, 20F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = SystemColors.ControlLightLight;
            ClientSize = new Size(674, 511);
            Controls.Add(textBoxOutput);
            Controls.Add(buttonStart);
            Controls.Add(panelBottom);
            Controls.Add(panelTop);
            Font = new Font("Segoe UI", 11F, FontStyle.Regular, GraphicsUnit.Point);
            Margin = new Padding(3, 4, 3, 4);
            Name = "Form90StartScript";
            Text = "Form90StartScript";
            panelTop.ResumeLayout(false);
            panelBottom.ResumeLayout(false);
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
