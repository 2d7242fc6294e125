using iTextSharp.text;
using iTextSharp.text.pdf;

namespace Data_Collection
{
    // Page event of the charge-only reports (NE284/286, NE244): PDFFooter's footer without its
    // CHARGE/DISCHARGE heading row.
    public class PDFFooter_1 : PDFFooter
    {
        public override void OnStartPage(PdfWriter writer, Document document)
        {
        }
    }
}
