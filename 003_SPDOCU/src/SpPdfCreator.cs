/*
 * Turns SpPdfBuilder sections into an A4 PDF with iTextSharp. PrepareDocument opens the document
 * first, CreatePDF is then called for each section, appending to that one document, and the caller
 * closes it. CreatePDF reads the builder's SpColumns and SpCells through Column and CellText to
 * choose the rows and columns shown, the widths, the header names and the cell texts.
 */
using System.Data;
using System.Globalization;
using iTextSharp.text;
using iTextSharp.text.pdf;
using Font = iTextSharp.text.Font;

namespace SP_DOCU
{
    /// <summary>
    /// Writes SpPdfBuilder sections into an A4 PDF document.
    /// </summary>
    public class SpPdfCreator
    {
        /// <summary>
        /// Creates the folder and opens Dokumentation_[date].pdf in it; the caller closes the
        /// document.
        /// </summary>
        public static Document PrepareDocument(string folder)
        {
            Directory.CreateDirectory(folder);
            // The name is stamped to the second, so two calls in the same second give the same
            // path, and FileMode.Create replaces the earlier file.
            string file = Path.Combine(folder, "Dokumentation_" + DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss") + ".pdf");
            Document document = new Document(PageSize.A4, 30, 30, 30, 30);
            PdfWriter.GetInstance(document, new FileStream(file, FileMode.Create));
            document.Open();
            return document;
        }

        /// <summary>
        /// Writes the name as headline and the texts, then the table with the builder's hidden rows
        /// and columns, widths and display settings.
        /// </summary>
        public static void CreatePDF(SpPdfBuilder spPdf, Document document)
        {
            if (spPdf.CreateNewPage)
                document.NewPage();
            if (spPdf.NameAsHeadline && !string.IsNullOrEmpty(spPdf.Name))
                document.Add(new Paragraph(spPdf.Name, FontFactory.GetFont("ARIAL", 16, Font.BOLD)) { SpacingAfter = 6 });
            foreach (SpPdfText text in spPdf.TextBefore)
            {
                Font font = text.ForceFont ? text.PdfFont : FontFactory.GetFont("ARIAL", text.IsHeadLine ? 16 : 12, text.IsHeadLine ? Font.BOLD : Font.NORMAL, text.Color);
                document.Add(new Paragraph(text.Text, font) { SpacingAfter = 6 });
            }
            DataTable dt = spPdf.DataTable;
            if (dt == null)
                return;

            // A row is dropped when any SpCell of that row, in any column, has RowVisible false,
            // so an exclusion on one column removes the whole row.
            List<int> rows = Enumerable.Range(0, dt.Rows.Count).Where(r => !spPdf.SpCells.Any(c => c.RowIndex == r && !c.RowVisible)).ToList();
            // A column with no SpDataColumn counts as visible. With RemoveEmptyColumns set, a
            // column stays only if a kept row has non-empty CellText, so display names count as
            // content.
            List<int> columns = Enumerable.Range(0, dt.Columns.Count).Where(c => (Column(spPdf, c)?.Visible ?? true)
                && (!spPdf.RemoveEmptyColumns || rows.Any(r => CellText(spPdf, r, c) != string.Empty))).ToList();
            // When every column is hidden or empty, the section shows only its headline and texts.
            if (columns.Count == 0)
                return;

            PdfPTable table = new PdfPTable(columns.Count) { WidthPercentage = 100, SpacingAfter = 12 };
            // Widths are relative. For example, one column set to 200 and two left unset give 200,
            // 100 and 100, so the first column takes half the width.
            table.SetWidths(columns.Select(c => (float)(Column(spPdf, c)?.Width > 0 ? Column(spPdf, c).Width : 100)).ToArray());
            if (!spPdf.HideHeader)
            {
                foreach (int c in columns)
                {
                    string name = Column(spPdf, c)?.DisplayName;
                    table.AddCell(new PdfPCell(new Phrase(string.IsNullOrEmpty(name) ? dt.Columns[c].ColumnName : name, FontFactory.GetFont("ARIAL", 8, Font.BOLD))) { BackgroundColor = new BaseColor(220, 220, 220) });
                }
                // Marks the first row as the header, which iTextSharp repeats on each page the
                // table spans.
                table.HeaderRows = 1;
            }
            foreach (int r in rows)
            {
                foreach (int c in columns)
                    table.AddCell(new Phrase(CellText(spPdf, r, c), FontFactory.GetFont("ARIAL", 8)));
            }
            document.Add(table);
        }

        static SpDataColumn Column(SpPdfBuilder spPdf, int index)
        {
            return spPdf.SpColumns.Find(c => c.Index == index);
        }

        /// <summary>
        /// A cell's display name wins over its value and the column's title case and line breaks.
        /// </summary>
        static string CellText(SpPdfBuilder spPdf, int row, int column)
        {
            string displayName = spPdf.SpCells.Find(c => c.RowIndex == row && c.ColumnIndex == column)?.DisplayName;
            // Only null falls through, so an empty display name blanks the cell.
            if (displayName != null)
                return displayName;
            string value = spPdf.DataTable.Rows[row][column].ToString();
            SpDataColumn spColumn = Column(spPdf, column);
            if (spColumn != null && spColumn.UseTitleCase)
                value = CultureInfo.InvariantCulture.TextInfo.ToTitleCase(value);
            if (spColumn != null && spColumn.LineBreakComma)
                value = value.Replace(",", "\n");
            return value;
        }
    }

    /// <summary>
    /// The colour constant that the sections use and this iTextSharp port lacks.
    /// </summary>
    public static class SpBaseColor
    {
        extension(BaseColor)
        {
            // Each access creates a new instance.
            public static BaseColor BLACK => new BaseColor(0, 0, 0);
        }
    }
}
