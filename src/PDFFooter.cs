/*
 * Page event handler that draws a three-column heading row near the top of every page after the
 * first, and a centered one-line contact footer on every page. OnStartPage and OnEndPage both draw
 * at fixed coordinates on the writer's direct content, outside the normal document flow. The open
 * and close overrides only call the base class.
 */
using iTextSharp.text;
using iTextSharp.text.pdf;

namespace Data_Collection
{
    public class PDFFooter : PdfPageEventHelper
    {
        public override void OnOpenDocument(PdfWriter writer, Document document)
        {
            base.OnOpenDocument(writer, document);
        }

        // Writes the column heading row at the top of every page after the first
        public override void OnStartPage(PdfWriter writer, Document document)
        {
            Font normal = FontFactory.GetFont("Arial", 16, Font.BOLD, BaseColor.BLACK);

            base.OnStartPage(writer, document);
            
            PdfPTable table2 = new PdfPTable(3);
            // WriteSelectedRows needs an absolute width. The relative widths below split these 822
            // points as about 627, 8 and 187.
            table2.TotalWidth = 822f;

            //Set to true if  u want to Lock the width.
            table2.LockedWidth = true;
            table2.SetWidths(new int[] { 151, 2, 45 });

            table2.HorizontalAlignment = Element.ALIGN_LEFT;

            // The first page gets no heading row.
            if (writer.PageNumber > 1)
            {
                PdfPCell HeadingCharge = new PdfPCell(new Phrase(new Chunk("CHARGE", normal)));
                HeadingCharge.HorizontalAlignment = PdfPCell.ALIGN_CENTER;
                table2.AddCell(HeadingCharge);

                //Spacer
                PdfPCell HeadingSpace = new PdfPCell(new Phrase(new Chunk("", normal)));
                HeadingSpace.HorizontalAlignment = PdfPCell.ALIGN_CENTER;
                // The borderless narrow middle cell leaves a gap between the two boxed headings.
                HeadingSpace.Border = PdfPCell.NO_BORDER;
                table2.AddCell(HeadingSpace);

                PdfPCell HeadingDischarge = new PdfPCell(new Phrase(new Chunk("DISCHARGE", normal)));
                HeadingDischarge.HorizontalAlignment = PdfPCell.ALIGN_CENTER;
                table2.AddCell(HeadingDischarge);    



    // Rows 0 to -1 draws every row. The row's top edge sits at x 10, y 580 from the page's
    // bottom-left, ignoring margins.
    table2.WriteSelectedRows(0, -1, 10, 580, writer.DirectContent);
            }
           
        }

        public override void OnEndPage(PdfWriter writer, Document document)
        {
            base.OnEndPage(writer, document);

            // A single full-width column is set to 800 points. Its top edge is placed at
            // document.Bottom, so the footer hangs into the bottom margin.
            PdfPTable footerTbl = new PdfPTable(new float[] { 1F });
            footerTbl.TotalWidth = 800;

            PdfPCell cell = new PdfPCell(new Phrase("Example Company Srl, Via Esempio, 1 - 00000 Sample Town (XX) - ITALY - Tel. +39 0000 00 00 00 - Fax +39 0000 00 00 01"));
            cell.Border = PdfPCell.NO_BORDER;
            cell.HorizontalAlignment = Element.ALIGN_CENTER;
            footerTbl.AddCell(cell);

            // I draw the text that will serve as footer
             footerTbl.WriteSelectedRows(0, -1, 30, document.Bottom, writer.DirectContent);
        }
        

        public override void OnCloseDocument(PdfWriter writer, Document document)
        {
            base.OnCloseDocument(writer, document);
        }
    }


}
