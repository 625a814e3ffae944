namespace FW_Script.Installer
{
    partial class Form01InstallStart
    {
        /// <summary>
        ///  Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        ///  Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        ///  Required method for Designer support - do not modify
        ///  the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            panelTop = new Panel();
            labelHeadline = new Label();
            panelBottom = new Panel();
            buttonInfo = new Button();
            buttonNext = new Button();
            checkBoxUseOwnConfig = new CheckBox();
            richTextBox1 = new RichTextBox();
            labelSubline = new Label();
            panelTop.SuspendLayout();
            panelBottom.SuspendLayout();
            SuspendLayout();
            // 
            // panelTop
            // 
            panelTop.Controls.Add(labelSubline);
            panelTop.Controls.Add(labelHeadline);
            panelTop.Dock = DockStyle.Top;
            panelTop.Location = new Point(0, 0);
            panelTop.Name = "panelTop";
            panelTop.Size = new Size(674, 72);
            panelTop.TabIndex = 7;
            // 
            // labelHeadline
            // 
            labelHeadline.Dock = DockStyle.Top;
            labelHeadline.Font = new Font("Segoe UI", 14F, FontStyle.Bold, GraphicsUnit.Point);
            labelHeadline.Location = new Point(0, 0);
            labelHeadline.Name = "labelHeadline";
            labelHeadline.Size = new Size(674, 35);
            labelHeadline.TabIndex = 5;
            labelHeadline.Text = "Script-Assisstant für SecurePoint Firewalls";
            labelHeadline.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // panelBottom
            // 
            panelBottom.Controls.Add(buttonInfo);
            panelBottom.Controls.Add(buttonNext);
            panelBottom.Dock = DockStyle.Bottom;
            panelBottom.Location = new Point(0, 453);
            panelBottom.Name = "panelBottom";
            panelBottom.Size = new Size(674, 58);
            panelBottom.TabIndex = 8;
            // 
            // buttonInfo
            // 
            buttonInfo.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            buttonInfo.Font = new Font("Segoe UI", 11F, FontStyle.Regular, GraphicsUnit.Point);
            buttonInfo.Location = new Point(12, 6);
            buttonInfo.Name = "buttonInfo";
            buttonInfo.Size = new Size(58, 45);
            buttonInfo.TabIndex = 3;
            buttonInfo.Text = "Info";
            buttonInfo.UseVisualStyleBackColor = true;
            buttonInfo.Click += buttonInfo_Click;
            // 
            // buttonNext
            // 
            buttonNext.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            buttonNext.Font = new Font("Segoe UI", 11F, FontStyle.Regular, GraphicsUnit.Point);
            buttonNext.Location = new Point(566, 6);
            buttonNext.Name = "buttonNext";
            buttonNext.Size = new Size(96, 45);
            buttonNext.TabIndex = 2;
            buttonNext.Text = "Weiter";
            buttonNext.UseVisualStyleBackColor = true;
            buttonNext.Click += buttonNext_Click;
            // 
            // checkBoxUseOwnConfig
            // 
            checkBoxUseOwnConfig.AutoSize = true;
            checkBoxUseOwnConfig.Font = new Font("Segoe UI", 11F, FontStyle.Regular, GraphicsUnit.Point);
            checkBoxUseOwnConfig.Location = new Point(12, 414);
            checkBoxUseOwnConfig.Name = "checkBoxUseOwnConfig";
            checkBoxUseOwnConfig.Size = new Size(219, 24);
            checkBoxUseOwnConfig.TabIndex = 10;
            checkBoxUseOwnConfig.Text = "Benutze eigene Stammdaten";
            checkBoxUseOwnConfig.UseVisualStyleBackColor = true;
            // 
            // richTextBox1
            // 
            richTextBox1.BorderStyle = BorderStyle.None;
            richTextBox1.Location = new Point(35, 92);
            richTextBox1.Name = "richTextBox1";
            richTextBox1.Size = new Size(608, 316);
            richTextBox1.TabIndex = 11;
            richTextBox1.Text = "OK";
            richTextBox1.LinkClicked += richTextBox1_LinkClicked;
            // 
            // labelSubline
            // 
            labelSubline.Dock = DockStyle.Bottom;
            labelSubline.Font = new Font("Segoe UI", 13F, FontStyle.Regular, GraphicsUnit.Point);
            labelSubline.Location = new Point(0, 37);
            labelSubline.Name = "labelSubline";
            labelSubline.Size = new Size(674, 35);
            labelSubline.TabIndex = 6;
            labelSubline.Text = "Firewall Regeln";
            labelSubline.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // Form01InstallStart
            // 
            AutoScaleDimensions = new SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = SystemColors.ControlLightLight;
            ClientSize = new Size(674, 511);
            Controls.Add(richTextBox1);
            Controls.Add(checkBoxUseOwnConfig);
            Controls.Add(panelBottom);
            Controls.Add(panelTop);
            Name = "Form01InstallStart";
            StartPosition = FormStartPosition.CenterScreen;
            Text = "FW-SCRPT v0.3";
            Load += FormInstallStart_Load;
            panelTop.ResumeLayout(false);
            panelBottom.ResumeLayout(false);
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion
        private Panel panelTop;
        private Label labelSubline;
        private Label labelHeadline;
        private Panel panelBottom;
        private Button buttonNext;
        private CheckBox checkBoxUseOwnConfig;
        private Button buttonInfo;
        private RichTextBox richTextBox1;
    }
}
