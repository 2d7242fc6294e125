// Stand-in: the iTextSharp 5 spellings that Form1.cs and PDFFooter.cs use, handed on to the
// served iTextSharp.LGPLv2.Core package, which spells them BaseColor.Black and Chunk.Newline.
using iTextSharp.text;

namespace Data_Collection
{
    static class ITextSharp5Names
    {
        extension(BaseColor)
        {
            public static BaseColor BLACK => BaseColor.Black;
        }

        extension(Chunk)
        {
            public static Chunk NEWLINE => Chunk.Newline;
        }
    }
}
