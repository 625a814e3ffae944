/*
 * Shows one group box per SpPdfBuilder, stacked down a scrolling main panel, and fills each with
 * checkboxes when the form loads. A builder's Filter picks the labels: in Row mode they are the
 * non-empty values of the column at Filter.Index, otherwise the names of all table columns.
 * CreateGroupBox places a 200 by 200 box below the previous one, docks a scrolling inner panel in
 * it and returns its index. CreateCheckBoxes then stacks each new checkbox inside that inner
 * panel. The constructor stores the table list, and only the Load handler reads it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace SP_DOCU
{
    public class FormFilter : Form
    {
        private List<GroupBox> groupBoxes = new List<GroupBox>();
        private List<CheckBox> checkBoxes = new List<CheckBox>();
        private List<SpPdfBuilder> listSpPdf;
        private Panel panelMain;
        private System.ComponentModel.IContainer components = null;
        public FormFilter(List<SpPdfBuilder> tables)
        {
            InitializeComponent();
            listSpPdf = tables;

        }

        private void FormFilter_Load(object sender, EventArgs e)
        {
            foreach (var table in listSpPdf)
            {
                int i = CreateGroupBox(table.Name);
                DataTable dt = table.DataTable;
                // The list is reset for each table, so checkbox stacking restarts at the top of
                // each new group box's inner panel.
                checkBoxes = new List<CheckBox>();
                if (table.Filter.FilterMode == SpFilterMode.Row)
                {
                    foreach (DataRow row in dt.Rows)
                    {
                        // Filter.Index must be a valid column of the table; each non-empty value
                        // gets its own checkbox, so repeated values appear repeatedly.
                        string value = row[table.Filter.Index].ToString();
                        if (!String.IsNullOrEmpty(value))
                            CreateCheckBoxes(i, value);
                    }
                }
                else
                {
                    foreach (DataColumn column in dt.Columns)
                    {
                        CreateCheckBoxes(i, column.ColumnName);
                    }
                }
            }
        }

        private void CreateCheckBoxes(int index, string name)
        {
            // This is the inner panel added by CreateGroupBox; if none is found, the label is
            // dropped.
            Panel panel = groupBoxes[index].Controls.OfType<Panel>().FirstOrDefault();
            if (panel != null)
            {
                CheckBox checkBox = new CheckBox();
                checkBox.AutoSize = true;
                checkBox.Text = name;
                // The first checkbox sits at (5,5); each later one keeps the previous X and moves
                // down by the new checkbox's Height plus 3 pixels.
                if (checkBoxes.Count == 0)
                {
                    checkBox.Location = new Point(5, 5);
                }
                else
                    checkBox.Location = new Point(checkBoxes[checkBoxes.Count - 1].Location.X, checkBoxes[checkBoxes.Count - 1].Location.Y+checkBox.Height+3);
                panel.Controls.Add(checkBox);
                checkBoxes.Add(checkBox);

            }
        }

        private int CreateGroupBox(string name)
        {
            GroupBox groupBox = new GroupBox();
            groupBox.Size = new Size(200, 200);
            // The returned index is read before the Add, so it equals the new box's position in
            // groupBoxes: with two boxes already added, the third gets index 2 and Y equal to the
            // previous Y plus 205.
            int i = 0;
            if (groupBoxes.Count == 0)
                groupBox.Location = new Point(5, 5);
            else
            {
                groupBox.Location = new Point(groupBoxes[groupBoxes.Count - 1].Location.X, groupBoxes[groupBoxes.Count - 1].Location.Y+groupBox.Size.Height+5);
                i = groupBoxes.Count;
            }
            panelMain.Controls.Add(groupBox);
            groupBoxes.Add(groupBox);
            groupBox.Text = name;
            Panel panel = new Panel();
            groupBox.Controls.Add(panel);
            panel.Dock = DockStyle.Fill;
            panel.AutoScroll = true;

            return i;
        }

        /// <summary>
        /// Clean up any resources being used.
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
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.panelMain = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // panelMain
            // 
            this.panelMain.AutoScroll = true;
            this.panelMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelMain.Location = new System.Drawing.Point(0, 0);
            this.panelMain.Name = "panelMain";
            this.panelMain.Size = new System.Drawing.Size(956, 560);
            this.panelMain.TabIndex = 0;
            // 
            // FormFilter
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(956, 560);
            this.Controls.Add(this.panelMain);
            this.Name = "FormFilter";
            this.Text = "FormFilter";
            this.Load += new System.EventHandler(this.FormFilter_Load);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
