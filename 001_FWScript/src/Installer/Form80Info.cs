/*
 * Small fixed-size dialog listing the program's version title and the versions reported by the
 * SP_CMD and SP_DOCU libraries.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using SP_CMD;
using SP_DOCU;

namespace FW_Script.Installer
{
    /// <summary>
    /// Shows the program's version and those of its libraries.
    /// </summary>
    public class Form80Info : Form
    {
        private IContainer components;
        private Label labelVersion;
        private Label labelSpCmd;
        private Label labelSpDocu;
        private Button buttonOk;

        public Form80Info()
        {
            InitializeComponent();
            // The texts are filled once at construction and not refreshed afterwards.
            labelVersion.Text = Form01InstallStart.VersionTitle;
            labelSpCmd.Text = "SP_CMD: v" + SpCmd.Version;
            labelSpDocu.Text = "SP_DOCU: v" + SpDocuQuery.DllVersion;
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
        /// buttonOk carries DialogResult.OK and is the AcceptButton, so a click or Enter closes a
        /// modal showing with OK without any handler.
        /// </summary>
        private void InitializeComponent()
        {
            labelVersion = new Label();
            labelSpCmd = new Label();
            labelSpDocu = new Label();
            buttonOk = new Button();
            SuspendLayout();
            labelVersion.Font = new Font("Segoe UI", 11F, FontStyle.Bold, GraphicsUnit.Point);
            labelVersion.Location = new Point(20, 20);
            labelVersion.Name = "labelVersion";
            labelVersion.Size = new Size(300, 27);
            labelSpCmd.Location = new Point(20, 57);
            labelSpCmd.Name = "labelSpCmd";
            labelSpCmd.Size = new Size(300, 27);
            labelSpDocu.Location = new Point(20, 89);
            labelSpDocu.Name = "labelSpDocu";
            labelSpDocu.Size = new Size(300, 27);
            buttonOk.DialogResult = DialogResult.OK;
            buttonOk.Location = new Point(224, 130);
            buttonOk.Name = "buttonOk";
            buttonOk.Size = new Size(96, 40);
            buttonOk.Text = "OK";
            buttonOk.UseVisualStyleBackColor = true;
            AcceptButton = buttonOk;
            AutoScaleDimensions = new SizeF(8F, 20F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = SystemColors.ControlLightLight;
            ClientSize = new Size(340, 185);
            Controls.Add(labelVersion);
            Controls.Add(labelSpCmd);
            Controls.Add(labelSpDocu);
            Controls.Add(buttonOk);
            Font = new Font("Segoe UI", 11F, FontStyle.Regular, GraphicsUnit.Point);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "Form80Info";
            Text = "Info";
            ResumeLayout(false);
        }
    }
}
