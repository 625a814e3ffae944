/*
 * Wizard page that turns its rule checkboxes and two address fields into settings of the shared
 * FwAIOconfig held by Form01InstallStart.FwInstaller. Weiter writes every field in one pass and
 * closes with Continue. Zurück closes with Retry and writes nothing, so the config keeps whatever
 * was stored before.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace FW_Script.Installer
{
    /// <summary>
    /// Wizard page for the firewall rules; Continue moves forward, Retry goes back.
    /// </summary>
    public class Form04Rules : Form
    {
        private IContainer components;
        private Panel panelTop;
        private Label labelSubline;
        private Label labelHeadline;
        private Panel panelBottom;
        private Button buttonNext;
        private Button buttonBack;
        private CheckBox checkBoxCreateDefaultRules;
        private CheckBox checkBoxRemoveDefaultRules;
        private CheckBox checkBoxTerraCloud;
        private CheckBox checkBoxWhatsApp;
        private CheckBox checkBoxKonnektor;
        private Label labelKonnektorIp;
        private TextBox tbKonnektorIp;
        private CheckBox checkBoxTiRoute;
        private CheckBox checkBoxPbx;
        private Label labelPbxIp;
        private TextBox tbPbxIp;

        /// <summary>
        /// All checkboxes start unchecked and both address fields empty; nothing from the shared
        /// config is loaded into them.
        /// </summary>
        public Form04Rules()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The addresses are stored as typed, even when their option is off.
        /// </summary>
        private void buttonNext_Click(object sender, EventArgs e)
        {
            // Every SetValue below writes through FwInstaller's FwAIOconfig, and no value is
            // checked before it is stored.
            FwAIOconfig config = Form01InstallStart.FwInstaller.FwAIOconfig;
            config.CreateDefaultRules.SetValue(checkBoxCreateDefaultRules.Checked);
            config.RemoveDefaultRules.SetValue(checkBoxRemoveDefaultRules.Checked);
            config.CreateTerraCloudRules.SetValue(checkBoxTerraCloud.Checked);
            config.CreateWhatsAppRules.SetValue(checkBoxWhatsApp.Checked);
            config.CreateKonnektor.SetValue(checkBoxKonnektor.Checked);
            // The address text is not checked for format here; an empty box is passed on as an
            // empty string.
            config.KonnektorIpAddress.SetValue(tbKonnektorIp.Text);
            // The TI route option is stored on its own even though the layout indents it under the
            // Konnektor option; it is not tied to checkBoxKonnektor.
            config.AddTiRoute.SetValue(checkBoxTiRoute.Checked);
            config.CreatePbxRule.SetValue(checkBoxPbx.Checked);
            config.PbxIpAddress.SetValue(tbPbxIp.Text);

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
            checkBoxCreateDefaultRules = new CheckBox();
            checkBoxRemoveDefaultRules = new CheckBox();
            checkBoxTerraCloud = new CheckBox();
            checkBoxWhatsApp = new CheckBox();
            checkBoxKonnektor = new CheckBox();
            labelKonnektorIp = new Label();
            tbKonnektorIp = new TextBox();
            checkBoxTiRoute = new CheckBox();
            checkBoxPbx = new CheckBox();
            labelPbxIp = new Label();
            tbPbxIp = new TextBox();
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
            labelSubline.Text = "Firewall Regeln";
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
            checkBoxCreateDefaultRules.Location = new Point(32, 90);
            checkBoxCreateDefaultRules.Size = new Size(600, 27);
            checkBoxCreateDefaultRules.Text = "Erstelle Standard-Regeln";
            checkBoxRemoveDefaultRules.Location = new Point(32, 125);
            checkBoxRemoveDefaultRules.Size = new Size(600, 27);
            checkBoxRemoveDefaultRules.Text = "Entferne vorhandene Standard-Regeln";
            checkBoxTerraCloud.Location = new Point(32, 160);
            checkBoxTerraCloud.Size = new Size(600, 27);
            checkBoxTerraCloud.Text = "Erstelle Regeln für TerraCloud";
            checkBoxWhatsApp.Location = new Point(32, 195);
            checkBoxWhatsApp.Size = new Size(600, 27);
            checkBoxWhatsApp.Text = "Erstelle Regeln für WhatsApp";
            checkBoxKonnektor.Location = new Point(32, 240);
            checkBoxKonnektor.Size = new Size(600, 27);
            checkBoxKonnektor.Text = "Erstelle Regeln für den TI-Konnektor";
            labelKonnektorIp.Location = new Point(52, 275);
            labelKonnektorIp.Size = new Size(180, 27);
            labelKonnektorIp.Text = "Konnektor IP-Adresse:";
            tbKonnektorIp.Location = new Point(240, 272);
            tbKonnektorIp.Name = "tbKonnektorIp";
            tbKonnektorIp.Size = new Size(204, 27);
            checkBoxTiRoute.Location = new Point(52, 307);
            checkBoxTiRoute.Size = new Size(580, 27);
            checkBoxTiRoute.Text = "Route zur TI hinzufügen";
            checkBoxPbx.Location = new Point(32, 352);
            checkBoxPbx.Size = new Size(600, 27);
            checkBoxPbx.Text = "Erstelle Regel für die Telefonanlage";
            labelPbxIp.Location = new Point(52, 387);
            labelPbxIp.Size = new Size(180, 27);
            labelPbxIp.Text = "TK-Anlage IP-Adresse:";
            tbPbxIp.Location = new Point(240, 384);
            tbPbxIp.Name = "tbPbxIp";
            tbPbxIp.Size = new Size(204, 27);
            AutoScaleDimensions = new SizeF(8F, 20F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = SystemColors.ControlLightLight;
            ClientSize = new Size(674, 511);
            Controls.Add(checkBoxCreateDefaultRules);
            Controls.Add(checkBoxRemoveDefaultRules);
            Controls.Add(checkBoxTerraCloud);
            Controls.Add(checkBoxWhatsApp);
            Controls.Add(checkBoxKonnektor);
            Controls.Add(labelKonnektorIp);
            Controls.Add(tbKonnektorIp);
            Controls.Add(checkBoxTiRoute);
            Controls.Add(checkBoxPbx);
            Controls.Add(labelPbxIp);
            Controls.Add(tbPbxIp);
            Controls.Add(panelBottom);
            Controls.Add(panelTop);
            Font = new Font("Segoe UI", 11F, FontStyle.Regular, GraphicsUnit.Point);
            Name = "Form04Rules";
            Text = "Form04Rules";
            panelTop.ResumeLayout(false);
            panelBottom.ResumeLayout(false);
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
