using System.Data;

namespace SP_DOCU
{
    /// <summary>
    /// One section of the PDF: a DataTable, the texts before it and the display settings that
    /// SpPdfCreator applies.
    /// </summary>
    public class SpPdfBuilder
    {
        public string Name = string.Empty;
        /// <summary>
        /// Stays null when the query failed; the section then shows only its texts.
        /// </summary>
        public DataTable DataTable;
        public bool CreateNewPage = true;
        public bool HideHeader = false;
        public bool NameAsHeadline = true;
        public bool RemoveEmptyColumns = false;
        public SpFilter Filter = new SpFilter(SpFilterMode.Column);
        public List<SpDataColumn> SpColumns = new List<SpDataColumn>();
        public List<SpDataCell> SpCells = new List<SpDataCell>();
        public List<SpPdfText> TextBefore = new List<SpPdfText>();

        /// <summary>
        /// A given font is used as it is (ForceFont), without the headline style.
        /// </summary>
        public void AddTextBefore(string text, bool isHeadline = false, iTextSharp.text.BaseColor color = null, iTextSharp.text.Font spPdfFont = null)
        {
            SpPdfText pdfText = new SpPdfText(text, isHeadline);
            if (color != null)
                pdfText.Color = color;
            if (spPdfFont != null)
            {
                pdfText.PdfFont = spPdfFont;
                pdfText.ForceFont = true;
            }
            TextBefore.Add(pdfText);
        }

        /// <summary>
        /// Leaves out the rows whose value in the column equals one of the strings.
        /// </summary>
        public void AddExclusionList(int column, StringComparison comparison, string[] values)
        {
            foreach (string value in values)
                HideRows(column, v => string.Equals(v, value, comparison));
        }

        /// <summary>
        /// Leaves out the rows whose value in the column contains one of the strings.
        /// </summary>
        public void AddExclusionListContains(int column, StringComparison comparison, string[] values)
        {
            foreach (string value in values)
                AddExclusionContains(value, column, comparison);
        }

        public void AddExclusionContains(string value, int column, StringComparison comparison)
        {
            HideRows(column, v => v.IndexOf(value, comparison) >= 0);
        }

        /// <summary>
        /// Shows the cells of the column that equal value as displayName.
        /// </summary>
        public void ChangeDisplayName(string value, string displayName, int column, StringComparison comparison)
        {
            for (int i = 0; i < DataTable.Rows.Count; i++)
            {
                if (string.Equals(DataTable.Rows[i][column].ToString(), value, comparison))
                    GetCell(i, column).DisplayName = displayName;
            }
        }

        public void HideColumn(int index)
        {
            GetColumn(index).Visible = false;
        }

        /// <summary>
        /// A name the table does not have is ignored.
        /// </summary>
        public void HideColumn(string name)
        {
            int index = DataTable.Columns.IndexOf(name);
            if (index >= 0)
                HideColumn(index);
        }

        /// <summary>
        /// Widths are relative to the other columns; a name the table does not have is ignored.
        /// </summary>
        public void SetColumnWidth(string name, int width)
        {
            int index = DataTable.Columns.IndexOf(name);
            if (index >= 0)
                GetColumn(index).Width = width;
        }

        /// <summary>
        /// Shows comma-separated values one per line, in every column the table has now.
        /// </summary>
        public void SetLineBreakToCommaAllColumns()
        {
            for (int i = 0; i < DataTable.Columns.Count; i++)
                GetColumn(i).LineBreakComma = true;
        }

        /// <summary>
        /// Changes every cell of the DataTable whose whole value is oldValue.
        /// </summary>
        public void ReplaceCellValue(string oldValue, string newValue)
        {
            foreach (DataRow row in DataTable.Rows)
            {
                for (int i = 0; i < DataTable.Columns.Count; i++)
                {
                    if (row[i].ToString() == oldValue)
                        row[i] = newValue;
                }
            }
        }

        void HideRows(int column, Func<string, bool> match)
        {
            for (int i = 0; i < DataTable.Rows.Count; i++)
            {
                if (match(DataTable.Rows[i][column].ToString()))
                    GetCell(i, column).RowVisible = false;
            }
        }

        SpDataColumn GetColumn(int index)
        {
            SpDataColumn column = SpColumns.Find(c => c.Index == index);
            if (column == null)
                SpColumns.Add(column = new SpDataColumn(index));
            return column;
        }

        SpDataCell GetCell(int row, int column)
        {
            SpDataCell cell = SpCells.Find(c => c.RowIndex == row && c.ColumnIndex == column);
            if (cell == null)
                SpCells.Add(cell = new SpDataCell(row, column));
            return cell;
        }
    }
}
