/*
 * Wizard page for the support VPN. It shows the host and port defaults of a fresh FwAIOconfig. On
 * Weiter it writes the checkbox and both texts into the shared config at
 * Form01InstallStart.FwInstaller, then closes with Continue. Zurück closes with Retry and stores
 * nothing.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace FW_Script.Installer
{
    /// <summary>
    /// Wizard page for the support VPN; Continue moves forward, Retry goes back.
    /// </summary>
    public class Form05VPN : Form
    {
        private IContainer components;
        private Panel panelTop;
        private Label labelSubline;
        private Label labelHeadline;
        private Panel panelBottom;
        private Button buttonNext;
        private Button buttonBack;
        private CheckBox checkBoxCreateVpn;
        private Label labelVpnHost;
        private TextBox tbVpnHost;
        private Label labelVpnPort;
        private TextBox tbVpnPort;

        /// <summary>
        /// Host and port start from the setup script's defaults.
        /// </summary>
        public Form05VPN()
        {
            InitializeComponent();
            // A new FwAIOconfig is built only to read its default values; the shared config is not
            // consulted for these fields.
            FwAIOconfig defaults = new FwAIOconfig();
            tbVpnHost.Text = defaults.VpnHost.Value;
            tbVpnPort.Text = defaults.VpnPort.Value;
        }

        private void buttonNext_Click(object sender, EventArgs e)
        {
            FwAIOconfig config = Form01InstallStart.FwInstaller.FwAIOconfig;
            config.CreateVpn.SetValue(checkBoxCreateVpn.Checked);
            config.VpnHost.SetValue(tbVpnHost.Text);
            // The port stays text with no numeric check here, and host and port are stored even
            // when the VPN box is unchecked.
            config.VpnPort.SetValue(tbVpnPort.Text);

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
            checkBoxCreateVpn = new CheckBox();
            labelVpnHost = new Label();
            tbVpnHost = new TextBox();
            labelVpnPort = new Label();
            tbVpnPort = new TextBox();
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
            labelSubline.Text = "VPN";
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
            checkBoxCreateVpn.Location = new Point(32, 100);
            checkBoxCreateVpn.Size = new Size(600, 27);
            checkBoxCreateVpn.Text = "Erstelle Support-VPN (OpenVPN)";
            labelVpnHost.Location = new Point(32, 146);
            labelVpnHost.Size = new Size(150, 27);
            labelVpnHost.Text = "VPN Host:";
            tbVpnHost.Location = new Point(190, 143);
            tbVpnHost.Name = "tbVpnHost";
            tbVpnHost.Size = new Size(300, 27);
            labelVpnPort.Location = new Point(32, 189);
            labelVpnPort.Size = new Size(150, 27);
            labelVpnPort.Text = "VPN Port:";
            tbVpnPort.Location = new Point(190, 186);
            tbVpnPort.Name = "tbVpnPort";
            tbVpnPort.Size = new Size(80, 27);
            AutoScaleDimensions = new SizeF(8F, 20F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = SystemColors.ControlLightLight;
            ClientSize = new Size(674, 511);
            Controls.Add(checkBoxCreateVpn);
            Controls.Add(labelVpnHost);
            Controls.Add(tbVpnHost);
            Controls.Add(labelVpnPort);
            Controls.Add(tbVpnPort);
            Controls.Add(panelBottom);
            Controls.Add(panelTop);
            Font = new Font("Segoe UI", 11F, FontStyle.Regular, GraphicsUnit.Point);
            Name = "Form05VPN";
            Text = "Form05VPN";
            panelTop.ResumeLayout(false);
            panelBottom.ResumeLayout(false);
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
