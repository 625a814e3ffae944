/*
 * Shows one installer wizard page that collects general settings: configuration backup, log
 * anonymization, a reboot at the end, two DNS servers and optional DynDNS host and token. Next
 * copies every value into the shared Form01InstallStart.FwInstaller.FwAIOconfig object and closes
 * the page with DialogResult.Continue. Back closes it with DialogResult.Retry and copies nothing.
 * The DynDNS text boxes stay disabled until the DynDNS "Ja" button is checked.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace FW_Script.Installer
{
    public class Form03General : Form
    {
        private IContainer components;

        private Panel panel12;

        private RadioButton rbBackupCurConfNo;

        private Label label15;

        private RadioButton rbBackupCurConfYes;

        private Panel panel10;

        private RadioButton rbAnonymizeLogsNo;

        private Label label12;

        private RadioButton rbAnonymizeLogsYes;

        private Panel panel15;

        private Panel panelDynDns;

        private Label label22;

        private TextBox tbDynDnsToken;

        private Label label21;

        private TextBox tbDynDnsHost;

        private RadioButton rbUseDynDnsN;

        private Label label19;

        private RadioButton rbUseDynDnsY;

        private Panel panel14;

        private Label label20;

        private TextBox tbDns2;

        private Label label18;

        private TextBox tbDns1;

        private Panel panelTop;

        private Label labelSubline;

        private Label labelHeadline;

        private Panel panelBottom;

        private Button buttonNext;

        private Panel panel1;

        private Button buttonBack;

        private Panel panel9;

        private RadioButton radioButtonRebootNo;

        private Label label11;

        private RadioButton radioButtonRebootYes;

        public Form03General()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Reads each Yes button's Checked state, so an untouched pair yields false because its
        /// "Nein" button starts checked.
        /// </summary>
        private void buttonNext_Click(object sender, EventArgs e)
        {

            Form01InstallStart.FwInstaller.FwAIOconfig.Backup.SetValue(rbBackupCurConfYes.Checked);

            Form01InstallStart.FwInstaller.FwAIOconfig.CreateDataProtection.SetValue(rbAnonymizeLogsYes.Checked);

            Form01InstallStart.FwInstaller.FwAIOconfig.DnsServer1.SetValue(tbDns1.Text);

            Form01InstallStart.FwInstaller.FwAIOconfig.DnsServer2.SetValue(tbDns2.Text);

            Form01InstallStart.FwInstaller.FwAIOconfig.CreateDdns.SetValue(rbUseDynDnsY.Checked);

            // Host and token text go to SetValue even when DynDNS is off; CreateDdns carries that
            // choice.
            Form01InstallStart.FwInstaller.FwAIOconfig.DdnsHost.SetValue(tbDynDnsHost.Text);

            Form01InstallStart.FwInstaller.FwAIOconfig.DdnsToken.SetValue(tbDynDnsToken.Text);

            Form01InstallStart.FwInstaller.FwAIOconfig.RebootAtEnd.SetValue(radioButtonRebootYes.Checked);

            DialogResult = DialogResult.Continue;

            Close();
        }

        /// <summary>
        /// Edits made on this page are dropped because nothing is written before closing.
        /// </summary>
        private void buttonBack_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Retry;

            Close();
        }

        /// <summary>
        /// CheckedChanged fires on both checking and unchecking, so this one handler covers both
        /// directions.
        /// </summary>
        private void rbUseDynDnsY_CheckedChanged(object sender, EventArgs e)
        {
            panelDynDns.Enabled = rbUseDynDnsY.Checked;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Each Yes/No pair shares its own parent panel, which makes the two buttons mutually
        /// exclusive.
        /// </summary>
        private void InitializeComponent()
        {
            panel12 = new Panel();
            rbBackupCurConfNo = new RadioButton();
            label15 = new Label();
            rbBackupCurConfYes = new RadioButton();
            panel10 = new Panel();
            rbAnonymizeLogsNo = new RadioButton();
            label12 = new Label();
            rbAnonymizeLogsYes = new RadioButton();
            panel15 = new Panel();
            panelDynDns = new Panel();
            label22 = new Label();
            tbDynDnsToken = new TextBox();
            label21 = new Label();
            tbDynDnsHost = new TextBox();
            rbUseDynDnsN = new RadioButton();
            label19 = new Label();
            rbUseDynDnsY = new RadioButton();
            panel14 = new Panel();
            label20 = new Label();
            tbDns2 = new TextBox();
            label18 = new Label();
            tbDns1 = new TextBox();
            panelTop = new Panel();
            labelSubline = new Label();
            labelHeadline = new Label();
            panelBottom = new Panel();
            buttonBack = new Button();
            buttonNext = new Button();
            panel1 = new Panel();
            panel9 = new Panel();
            radioButtonRebootNo = new RadioButton();
            label11 = new Label();
            radioButtonRebootYes = new RadioButton();
            panel12.SuspendLayout();
            panel10.SuspendLayout();
            panel15.SuspendLayout();
            panelDynDns.SuspendLayout();
            panel14.SuspendLayout();
            panelTop.SuspendLayout();
            panelBottom.SuspendLayout();
            panel1.SuspendLayout();
            panel9.SuspendLayout();
            SuspendLayout();
            panel12.BorderStyle = BorderStyle.FixedSingle;
            panel12.Controls.Add(rbBackupCurConfNo);
            panel12.Controls.Add(label15);
            panel12.Controls.Add(rbBackupCurConfYes);
            panel12.Location = new Point(12, 7);
            panel12.Margin = new Padding(3, 4, 3, 4);
            panel12.Name = "panel12";
            panel12.Size = new Size(650, 50);
            panel12.TabIndex = 7;
            rbBackupCurConfNo.AutoSize = true;
            rbBackupCurConfNo.Checked = true;
            rbBackupCurConfNo.Location = new Point(557, 11);
            rbBackupCurConfNo.Margin = new Padding(3, 4, 3, 4);
            rbBackupCurConfNo.Name = "rbBackupCurConfNo";
            rbBackupCurConfNo.Size = new Size(58, 24);
            rbBackupCurConfNo.TabIndex = 2;
            rbBackupCurConfNo.TabStop = true;
            rbBackupCurConfNo.Text = "Nein";
            rbBackupCurConfNo.UseVisualStyleBackColor = true;
            label15.Location = new Point(-1, 11);
            label15.Name = "label15";
            label15.Size = new Size(338, 27);
            label15.TabIndex = 1;
            label15.Text = "Erstelle Backup von aktueller Konfiguration";
            label15.TextAlign = ContentAlignment.MiddleLeft;
            rbBackupCurConfYes.AutoSize = true;
            rbBackupCurConfYes.Location = new Point(475, 11);
            rbBackupCurConfYes.Margin = new Padding(3, 4, 3, 4);
            rbBackupCurConfYes.Name = "rbBackupCurConfYes";
            rbBackupCurConfYes.Size = new Size(40, 24);
            rbBackupCurConfYes.TabIndex = 0;
            rbBackupCurConfYes.Text = "Ja";
            rbBackupCurConfYes.UseVisualStyleBackColor = true;
            panel10.BorderStyle = BorderStyle.FixedSingle;
            panel10.Controls.Add(rbAnonymizeLogsNo);
            panel10.Controls.Add(label12);
            panel10.Controls.Add(rbAnonymizeLogsYes);
            panel10.Location = new Point(12, 65);
            panel10.Margin = new Padding(3, 4, 3, 4);
            panel10.Name = "panel10";
            panel10.Size = new Size(650, 47);
            panel10.TabIndex = 6;
            rbAnonymizeLogsNo.AutoSize = true;
            rbAnonymizeLogsNo.Checked = true;
            rbAnonymizeLogsNo.Location = new Point(557, 8);
            rbAnonymizeLogsNo.Margin = new Padding(3, 4, 3, 4);
            rbAnonymizeLogsNo.Name = "rbAnonymizeLogsNo";
            rbAnonymizeLogsNo.Size = new Size(58, 24);
            rbAnonymizeLogsNo.TabIndex = 2;
            rbAnonymizeLogsNo.TabStop = true;
            rbAnonymizeLogsNo.Text = "Nein";
            rbAnonymizeLogsNo.UseVisualStyleBackColor = true;
            label12.Location = new Point(5, 8);
            label12.Name = "label12";
            label12.Size = new Size(281, 27);
            label12.TabIndex = 1;
            label12.Text = "Aktiviere Anonymisierung der Logs";
            label12.TextAlign = ContentAlignment.MiddleLeft;
            rbAnonymizeLogsYes.AutoSize = true;
            rbAnonymizeLogsYes.Location = new Point(475, 8);
            rbAnonymizeLogsYes.Margin = new Padding(3, 4, 3, 4);
            rbAnonymizeLogsYes.Name = "rbAnonymizeLogsYes";
            rbAnonymizeLogsYes.Size = new Size(40, 24);
            rbAnonymizeLogsYes.TabIndex = 0;
            rbAnonymizeLogsYes.Text = "Ja";
            rbAnonymizeLogsYes.UseVisualStyleBackColor = true;
            panel15.BorderStyle = BorderStyle.FixedSingle;
            panel15.Controls.Add(panelDynDns);
            panel15.Controls.Add(rbUseDynDnsN);
            panel15.Controls.Add(label19);
            panel15.Controls.Add(rbUseDynDnsY);
            panel15.Location = new Point(12, 254);
            panel15.Name = "panel15";
            panel15.Size = new Size(650, 121);
            panel15.TabIndex = 14;
            panelDynDns.Controls.Add(label22);
            panelDynDns.Controls.Add(tbDynDnsToken);
            panelDynDns.Controls.Add(label21);
            panelDynDns.Controls.Add(tbDynDnsHost);
            panelDynDns.Enabled = false;
            panelDynDns.Location = new Point(2, 33);
            panelDynDns.Name = "panelDynDns";
            panelDynDns.Size = new Size(587, 83);
            panelDynDns.TabIndex = 3;
            label22.AutoSize = true;
            label22.Location = new Point(4, 45);
            label22.Name = "label22";
            label22.Size = new Size(111, 20);
            label22.TabIndex = 10;
            label22.Text = "DynDNS Token:";
            tbDynDnsToken.Location = new Point(180, 42);
            tbDynDnsToken.Name = "tbDynDnsToken";
            tbDynDnsToken.Size = new Size(204, 27);
            tbDynDnsToken.TabIndex = 9;
            label21.AutoSize = true;
            label21.Location = new Point(4, 12);
            label21.Name = "label21";
            label21.Size = new Size(140, 20);
            label21.TabIndex = 8;
            label21.Text = "DynDNS Hostname:";
            tbDynDnsHost.Location = new Point(180, 9);
            tbDynDnsHost.Name = "tbDynDnsHost";
            tbDynDnsHost.Size = new Size(204, 27);
            tbDynDnsHost.TabIndex = 7;
            rbUseDynDnsN.AutoSize = true;
            rbUseDynDnsN.Checked = true;
            rbUseDynDnsN.Location = new Point(253, 8);
            rbUseDynDnsN.Name = "rbUseDynDnsN";
            rbUseDynDnsN.Size = new Size(58, 24);
            rbUseDynDnsN.TabIndex = 2;
            rbUseDynDnsN.TabStop = true;
            rbUseDynDnsN.Text = "Nein";
            rbUseDynDnsN.UseVisualStyleBackColor = true;
            label19.AutoSize = true;
            label19.Location = new Point(6, 10);
            label19.Name = "label19";
            label19.Size = new Size(141, 20);
            label19.TabIndex = 1;
            label19.Text = "Verwende DynDNS?";
            label19.TextAlign = ContentAlignment.TopCenter;
            rbUseDynDnsY.AutoSize = true;
            rbUseDynDnsY.Location = new Point(182, 8);
            rbUseDynDnsY.Name = "rbUseDynDnsY";
            rbUseDynDnsY.Size = new Size(40, 24);
            rbUseDynDnsY.TabIndex = 0;
            rbUseDynDnsY.Text = "Ja";
            rbUseDynDnsY.UseVisualStyleBackColor = true;
            rbUseDynDnsY.CheckedChanged += new EventHandler(rbUseDynDnsY_CheckedChanged);
            panel14.BorderStyle = BorderStyle.FixedSingle;
            panel14.Controls.Add(label20);
            panel14.Controls.Add(tbDns2);
            panel14.Controls.Add(label18);
            panel14.Controls.Add(tbDns1);
            panel14.Location = new Point(12, 165);
            panel14.Name = "panel14";
            panel14.Size = new Size(650, 85);
            panel14.TabIndex = 13;
            label20.AutoSize = true;
            label20.Location = new Point(6, 49);
            label20.Name = "label20";
            label20.Size = new Size(95, 20);
            label20.TabIndex = 6;
            label20.Text = "DNS Server2:";
            tbDns2.Location = new Point(182, 49);
            tbDns2.Name = "tbDns2";
            tbDns2.Size = new Size(204, 27);
            tbDns2.TabIndex = 5;
            tbDns2.Text = "149.112.112.112";
            label18.AutoSize = true;
            label18.Location = new Point(6, 12);
            label18.Name = "label18";
            label18.Size = new Size(95, 20);
            label18.TabIndex = 4;
            label18.Text = "DNS Server1:";
            tbDns1.Location = new Point(182, 9);
            tbDns1.Name = "tbDns1";
            tbDns1.Size = new Size(204, 27);
            tbDns1.TabIndex = 3;
            tbDns1.Text = "9.9.9.9";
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
            labelSubline.Text = "Firewall Regeln";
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
            buttonNext.Font = new Font("Segoe UI", 11F, FontStyle.Regular, GraphicsUnit.Point);
            buttonNext.Location = new Point(566, 6);
            buttonNext.Name = "buttonNext";
            buttonNext.Size = new Size(96, 45);
            buttonNext.TabIndex = 2;
            buttonNext.Text = "Weiter";
            buttonNext.UseVisualStyleBackColor = true;
            buttonNext.Click += new EventHandler(buttonNext_Click);
            panel1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            panel1.Controls.Add(panel9);
            panel1.Controls.Add(panel15);
            panel1.Controls.Add(panel14);
            panel1.Controls.Add(panel12);
            panel1.Controls.Add(panel10);
            panel1.Location = new Point(0, 72);
            panel1.Name = "panel1";
            panel1.Size = new Size(674, 381);
            panel1.TabIndex = 18;
            panel9.BorderStyle = BorderStyle.FixedSingle;
            panel9.Controls.Add(radioButtonRebootNo);
            panel9.Controls.Add(label11);
            panel9.Controls.Add(radioButtonRebootYes);
            panel9.Location = new Point(12, 119);
            panel9.Name = "panel9";
            panel9.Size = new Size(650, 40);
            panel9.TabIndex = 20;
            radioButtonRebootNo.AutoSize = true;
            radioButtonRebootNo.Checked = true;
            radioButtonRebootNo.Location = new Point(557, 6);
            radioButtonRebootNo.Name = "radioButtonRebootNo";
            radioButtonRebootNo.Size = new Size(58, 24);
            radioButtonRebootNo.TabIndex = 2;
            radioButtonRebootNo.TabStop = true;
            radioButtonRebootNo.Text = "Nein";
            radioButtonRebootNo.UseVisualStyleBackColor = true;
            label11.Location = new Point(4, 6);
            label11.Name = "label11";
            label11.Size = new Size(246, 20);
            label11.TabIndex = 1;
            label11.Text = "Am Ende automatisch neustarten ";
            label11.TextAlign = ContentAlignment.MiddleLeft;
            radioButtonRebootYes.AutoSize = true;
            radioButtonRebootYes.Location = new Point(475, 2);
            radioButtonRebootYes.Name = "radioButtonRebootYes";
            radioButtonRebootYes.Size = new Size(40, 24);
            radioButtonRebootYes.TabIndex = 0;
            radioButtonRebootYes.Text = "Ja";
            radioButtonRebootYes.UseVisualStyleBackColor = true;
            AutoScaleDimensions = new SizeF(8F, 20F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = SystemColors.ControlLightLight;
            ClientSize = new Size(674, 511);
            Controls.Add(panel1);
            Controls.Add(panelBottom);
            Controls.Add(panelTop);
            Font = new Font("Segoe UI", 11F, FontStyle.Regular, GraphicsUnit.Point);
            Margin = new Padding(3, 4, 3, 4);
            Name = "Form03General";
            Text = "FormGeneral";
            panel12.ResumeLayout(false);
            panel12.PerformLayout();
            panel10.ResumeLayout(false);
            panel10.PerformLayout();
            panel15.ResumeLayout(false);
            panel15.PerformLayout();
            panelDynDns.ResumeLayout(false);
            panelDynDns.PerformLayout();
            panel14.ResumeLayout(false);
            panel14.PerformLayout();
            panelTop.ResumeLayout(false);
            panelBottom.ResumeLayout(false);
            panel1.ResumeLayout(false);
            panel9.ResumeLayout(false);
            panel9.PerformLayout();
            ResumeLayout(false);
        }
    }
}
