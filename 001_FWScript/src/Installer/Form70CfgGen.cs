/*
 * Plain text editor for conf.cfg in the folder named by Form01InstallStart.scriptPath. The file is
 * read into one multiline box when the form loads. Speichern writes the box's text back whole and
 * closes with OK.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace FW_Script.Installer
{
    /// <summary>
    /// Edits the own master data, conf.cfg in the local script folder.
    /// </summary>
    public class Form70CfgGen : Form
    {
        private IContainer components;
        private TextBox tbConfig;
        private Button buttonSave;

        /// <summary>
        /// Built anew on each access, so it follows any change to scriptPath.
        /// </summary>
        private string CfgPath => Path.Combine(Form01InstallStart.scriptPath, "conf.cfg");

        public Form70CfgGen()
        {
            InitializeComponent();
        }

        /// <summary>
        /// A missing conf.cfg starts as an empty text.
        /// </summary>
        private void Form70CfgGen_Load(object sender, EventArgs e)
        {
            tbConfig.Text = File.Exists(CfgPath) ? File.ReadAllText(CfgPath) : string.Empty;
        }

        private void buttonSave_Click(object sender, EventArgs e)
        {
            // WriteAllText replaces the whole file; OK is set only after the write returns.
            File.WriteAllText(CfgPath, tbConfig.Text);
            DialogResult = DialogResult.OK;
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
            tbConfig = new TextBox();
            buttonSave = new Button();
            SuspendLayout();
            tbConfig.Dock = DockStyle.Fill;
            tbConfig.Multiline = true;
            tbConfig.Name = "tbConfig";
            tbConfig.ScrollBars = ScrollBars.Both;
            tbConfig.WordWrap = false;
            buttonSave.Dock = DockStyle.Bottom;
            buttonSave.Name = "buttonSave";
            buttonSave.Size = new Size(674, 45);
            buttonSave.Text = "Speichern";
            buttonSave.UseVisualStyleBackColor = true;
            buttonSave.Click += new EventHandler(buttonSave_Click);
            AutoScaleDimensions = new SizeF(8F, 20F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = SystemColors.ControlLightLight;
            ClientSize = new Size(674, 511);
            Controls.Add(tbConfig);
            Controls.Add(buttonSave);
            Font = new Font("Segoe UI", 11F, FontStyle.Regular, GraphicsUnit.Point);
            Name = "Form70CfgGen";
            Text = "Eigene Stammdaten";
            Load += new EventHandler(Form70CfgGen_Load);
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
