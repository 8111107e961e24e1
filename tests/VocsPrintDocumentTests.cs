using System.Drawing.Printing;
using Xunit;

namespace VocaTest.Tests
{
    public class VocsPrintDocumentTests
    {
        private static int PrintedPages(int pairs)
        {
            Vocs vocs = new Vocs();
            for (int i = 0; i < pairs; i++)
                vocs.DataSet.Vocs.AddVocsRow("a" + i, "b" + i, false, 0, 0);
            PreviewPrintController preview = new PreviewPrintController();
            new VocsPrintDocument(vocs) { PrintController = preview }.Print();
            return preview.GetPreviewPageInfo().Length;
        }

        [Fact]
        public void PrintTakesAsManyPagesAsTheListNeeds()
        {
            // onePage is the most pairs one page takes; a header-only page after a page that the
            // list fills exactly would make it one short, and 2 * onePage + 1 would fit two pages.
            int onePage = 1;
            while (PrintedPages(onePage + 1) == 1)
                onePage++;
            Assert.Equal(3, PrintedPages(2 * onePage + 1));
        }
    }
}
