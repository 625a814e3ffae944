/*
 * Describes text to place in the PDF, with a headline flag, font and colour. Both constructors set
 * a black colour, ForceFont off and a 12-point ARIAL font from FontFactory; the parameterless one
 * leaves the text empty and not a headline.
 */
using iTextSharp.text;
using iTextSharp.text.pdf;

namespace SP_DOCU
{
    public class SpPdfText
    {
        public iTextSharp.text.Font PdfFont;
        public string Text = string.Empty;
        public bool IsHeadLine = false;
        public bool ForceFont = false;
        public iTextSharp.text.BaseColor Color = iTextSharp.text.BaseColor.BLACK;

        public SpPdfText()
        {
            Text = string.Empty;
            IsHeadLine = false;
            ForceFont = false;
            Color = iTextSharp.text.BaseColor.BLACK;
            PdfFont = iTextSharp.text.FontFactory.GetFont ("ARIAL", 12);
        }

        public SpPdfText (string text, bool isHeadline)
        {
            Text = text;
            IsHeadLine = isHeadline;
            ForceFont = false;
            Color = iTextSharp.text.BaseColor.BLACK;
            PdfFont = iTextSharp.text.FontFactory.GetFont ("ARIAL", 12);
        }

    }
}
