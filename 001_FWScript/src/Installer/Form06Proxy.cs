/*
 * Wizard page with two switches, the HTTP proxy and DNS over TLS. Weiter copies both checkbox
 * states into the shared FwAIOconfig of Form01InstallStart.FwInstaller and closes with Continue.
 * Zurück closes with Retry and leaves the config as it was.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace FW_Script.Installer
{
    /// <summary>
    /// Wizard page for the proxy and DNS over TLS; Continue moves forward, Retry goes back.
    /// </summary>
    public class Form06Proxy : Form
    {
        private IContainer components;
        private Panel panelTop;
        private Label labelSubline;
        private Label labelHeadline;
        private Panel panelBottom;
        private Button buttonNext;
        private Button buttonBack;
        private CheckBox checkBoxCreateProxy;
        private CheckBox checkBoxDnsOverTls;

        /// <summary>
        /// Both boxes start unchecked; earlier values in the shared config are not loaded back.
        /// </summary>
        public Form06Proxy()
        {
            InitializeComponent();
        }

        private void buttonNext_Click(object sender, EventArgs e)
        {
            FwAIOconfig config = Form01InstallStart.FwInstaller.FwAIOconfig;
            config.CreateProxy.SetValue(checkBoxCreateProxy.Checked);
            config.EnableDnsOverTLS.SetValue(checkBoxDnsOverTls.Checked);

            DialogResult = DialogResult.Continue;

            Close();
        }

        /// <summary>
        /// Retry marks going back, as on the other pages; nothing is written to the config.
        /// </summary>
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
            checkBoxCreateProxy = new CheckBox();
            checkBoxDnsOverTls = new CheckBox();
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
            labelSubline.Text = "Proxy";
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
            checkBoxCreateProxy.Location = new Point(32, 100);
            checkBoxCreateProxy.Size = new Size(600, 27);
            checkBoxCreateProxy.Text = "Erstelle HTTP-Proxy";
            checkBoxDnsOverTls.Location = new Point(32, 140);
            checkBoxDnsOverTls.Size = new Size(600, 27);
            checkBoxDnsOverTls.Text = "Aktiviere DNS over TLS";
            AutoScaleDimensions = new SizeF(8F, 20F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = SystemColors.ControlLightLight;
            ClientSize = new Size(674, 511);
            Controls.Add(checkBoxCreateProxy);
            Controls.Add(checkBoxDnsOverTls);
            Controls.Add(panelBottom);
            Controls.Add(panelTop);
            Font = new Font("Segoe UI", 11F, FontStyle.Regular, GraphicsUnit.Point);
            Name = "Form06Proxy";
            Text = "Form06Proxy";
            panelTop.ResumeLayout(false);
            panelBottom.ResumeLayout(false);
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
