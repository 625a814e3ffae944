/*
 * Collects the firewall's SSH login and a local result folder, and proves the login by connecting
 * once before the wizard may go on. Weiter runs TestConnection, which builds the connection data,
 * connects and disconnects on a worker thread, and creates the folder. Only after that does it
 * write login, password and folder into the shared Form01InstallStart.FwInstaller. Only a passing
 * test closes the page with Continue; Zurück closes it with Retry and stores nothing.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Forms;
using Renci.SshNet;
using SP_CMD;

namespace FW_Script.Installer
{
    /// <summary>
    /// First wizard page: the SSH login of the firewall and the folder for the results. Weiter only
    /// continues after a successful login test.
    /// </summary>
    public class Form02SshTest : Form
    {
        private IContainer components;
        private Panel panelTop;
        private Label labelSubline;
        private Label labelHeadline;
        private Panel panelBottom;
        private Button buttonNext;
        private Button buttonBack;
        private Label labelHost;
        private TextBox tbHost;
        private Label labelPort;
        private TextBox tbPort;
        private Label labelUser;
        private TextBox tbUser;
        private Label labelPassword;
        private TextBox tbPassword;
        private Label labelSavePath;
        private TextBox tbSavePath;

        public Form02SshTest()
        {
            InitializeComponent();
            // The default result folder is FW-SCRPTS inside the user's documents folder; it is
            // created only once a login test succeeds.
            tbSavePath.Text = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "FW-SCRPTS");
        }

        /// <summary>
        /// Event handlers must be async void; when the test returns false the page stays open with
        /// all inputs as typed.
        /// </summary>
        private async void buttonNext_Click(object sender, EventArgs e)
        {
            if (await TestConnection())
            {
                DialogResult = DialogResult.Continue;
                Close();
            }
        }

        /// <summary>
        /// Logs in once off the UI thread. On success the login, password and result folder are
        /// stored and the folder is created; any failure is shown and returns false.
        /// </summary>
        private async Task<bool> TestConnection()
        {
            string password = tbPassword.Text;
            string savePath = tbSavePath.Text;
            try
            {
                // A non-numeric port makes int.Parse throw, which lands in the catch below and is
                // shown as a failed connection.
                ConnectionInfo connectionInfo = SpTask.CreateConnectionInfo(tbHost.Text, int.Parse(tbPort.Text), tbUser.Text, password);
                if (connectionInfo == null)
                {
                    MessageBox.Show("Bitte Host, Benutzer und Passwort angeben.");
                    return false;
                }

                // Connect blocks, so it runs on a thread-pool thread; an exception thrown there is
                // rethrown by the await into the catch.
                await Task.Run(() =>
                {
                    using SshClient client = new SshClient(connectionInfo);
                    client.Connect();
                    client.Disconnect();
                });

                // The folder is created before anything is stored, so if creation throws,
                // FwInstaller keeps its earlier values and the page stays open.
                Directory.CreateDirectory(savePath);
                Form01InstallStart.FwInstaller.ConnectionInfo = connectionInfo;
                Form01InstallStart.FwInstaller.SshPassword = password;
                Form01InstallStart.FwInstaller.SavePath = savePath;
                return true;
            }
            catch (Exception ex)
            {
                MessageBox.Show("Verbindung fehlgeschlagen: " + ex.Message);
                return false;
            }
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
            labelHost = new Label();
            tbHost = new TextBox();
            labelPort = new Label();
            tbPort = new TextBox();
            labelUser = new Label();
            tbUser = new TextBox();
            labelPassword = new Label();
            tbPassword = new TextBox();
            labelSavePath = new Label();
            tbSavePath = new TextBox();
            panelTop.SuspendLayout();
            panelBottom.SuspendLayout();
            SuspendLayout();
            panelTop.Controls.Add(labelSubline);
            panelTop.Controls.Add(labelHeadline);
            panelTop.Dock = DockStyle.Top;
            panelTop.Name = "panelTop";
            panelTop.Size = new Size(674, 72);
            labelSubline.Dock = DockStyle.Bottom;
            labelSubline.Font = new Font("Segoe UI", 13F, FontStyle.Regular, GraphicsUnit.Point);
            labelSubline.Name = "labelSubline";
            labelSubline.Size = new Size(674, 35);
            labelSubline.Text = "SSH Verbindung";
            labelSubline.TextAlign = ContentAlignment.MiddleCenter;
            labelHeadline.Dock = DockStyle.Top;
            labelHeadline.Font = new Font("Segoe UI", 14F, FontStyle.Bold, GraphicsUnit.Point);
            labelHeadline.Name = "labelHeadline";
            labelHeadline.Size = new Size(674, 35);
            labelHeadline.Text = "Script-Assisstant für SecurePoint Firewalls";
            labelHeadline.TextAlign = ContentAlignment.MiddleCenter;
            panelBottom.Controls.Add(buttonBack);
            panelBottom.Controls.Add(buttonNext);
            panelBottom.Dock = DockStyle.Bottom;
            panelBottom.Name = "panelBottom";
            panelBottom.Size = new Size(674, 58);
            buttonBack.Location = new Point(19, 6);
            buttonBack.Name = "buttonBack";
            buttonBack.Size = new Size(96, 45);
            buttonBack.Text = "Zurück";
            buttonBack.UseVisualStyleBackColor = true;
            buttonBack.Click += new EventHandler(buttonBack_Click);
            buttonNext.Location = new Point(566, 6);
            buttonNext.Name = "buttonNext";
            buttonNext.Size = new Size(96, 45);
            buttonNext.Text = "Weiter";
            buttonNext.UseVisualStyleBackColor = true;
            buttonNext.Click += new EventHandler(buttonNext_Click);
            labelHost.Location = new Point(32, 103);
            labelHost.Size = new Size(150, 27);
            labelHost.Text = "Host:";
            tbHost.Location = new Point(190, 100);
            tbHost.Name = "tbHost";
            tbHost.Size = new Size(300, 27);
            labelPort.Location = new Point(32, 146);
            labelPort.Size = new Size(150, 27);
            labelPort.Text = "Port:";
            tbPort.Location = new Point(190, 143);
            tbPort.Name = "tbPort";
            tbPort.Size = new Size(80, 27);
            tbPort.Text = "22";
            labelUser.Location = new Point(32, 189);
            labelUser.Size = new Size(150, 27);
            labelUser.Text = "Benutzer:";
            tbUser.Location = new Point(190, 186);
            tbUser.Name = "tbUser";
            tbUser.Size = new Size(300, 27);
            labelPassword.Location = new Point(32, 232);
            labelPassword.Size = new Size(150, 27);
            labelPassword.Text = "Passwort:";
            tbPassword.Location = new Point(190, 229);
            tbPassword.Name = "tbPassword";
            tbPassword.Size = new Size(300, 27);
            tbPassword.UseSystemPasswordChar = true;
            labelSavePath.Location = new Point(32, 275);
            labelSavePath.Size = new Size(150, 27);
            labelSavePath.Text = "Speicherort:";
            tbSavePath.Location = new Point(190, 272);
            tbSavePath.Name = "tbSavePath";
            tbSavePath.Size = new Size(450, 27);
            AutoScaleDimensions = new SizeF(8F, 20F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = SystemColors.ControlLightLight;
            ClientSize = new Size(674, 511);
            Controls.Add(labelHost);
            Controls.Add(tbHost);
            Controls.Add(labelPort);
            Controls.Add(tbPort);
            Controls.Add(labelUser);
            Controls.Add(tbUser);
            Controls.Add(labelPassword);
            Controls.Add(tbPassword);
            Controls.Add(labelSavePath);
            Controls.Add(tbSavePath);
            Controls.Add(panelBottom);
            Controls.Add(panelTop);
            Font = new Font("Segoe UI", 11F, FontStyle.Regular, GraphicsUnit.Point);
            Name = "Form02SshTest";
            Text = "Form02SshTest";
            panelTop.ResumeLayout(false);
            panelBottom.ResumeLayout(false);
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
