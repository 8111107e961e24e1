using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;

namespace VocaTest
{
    public class VocsPrintDocument : PrintDocument
    {
        private Font printFont;
        private List<Vocs.Voc> vocList;
        private IEnumerator<Vocs.Voc> vocListEnumerator;
        
        public VocsPrintDocument()
        {
            
        }

        public VocsPrintDocument(Vocs vocs)
            : this()
        {
            vocList = vocs.GetVocs(false, false);
            DocumentName = vocs.FileName;            
        }
        
        public Font Font { get; set; }

        protected override void OnBeginPrint(PrintEventArgs e)
        {
            base.OnBeginPrint(e);
            // The enumerator is created fresh for each print job, so every job starts at the first
            // pair, and it is kept across pages so each page continues where the previous one
            // stopped.
            vocListEnumerator = vocList.GetEnumerator();
            // The job prints with a copy of the caller's Font, or Verdana 10 where none is set, so
            // disposing it in OnEndPrint leaves the caller's font alone.
            printFont = Font != null ? new Font(Font, Font.Style) : new Font("Verdana", 10);
        }
        
        protected override void OnEndPrint(PrintEventArgs e)
        {
            base.OnEndPrint(e);
            // The font is created in OnBeginPrint for each job and released here when that job
            // ends.
            printFont.Dispose();
        }

        protected override void OnPrintPage(PrintPageEventArgs e)
        {
            base.OnPrintPage(e);
            Graphics graphics = e.Graphics;
            int lineIndex = 0;
            int wordBorderLanguge1 = e.MarginBounds.Left;
            // The second column starts halfway across the margin area; Left 100 and Width 650 put
            // it at 425.
            int wordBorderLanguge2 = e.MarginBounds.Width / 2
                + wordBorderLanguge1;
            int wordBorderColumns = e.MarginBounds.Top;
            
            
            float heightLine = printFont.GetHeight(graphics);

            // A 900-unit margin height with 16-unit lines gives 56.25, so lines 0 to 56 are drawn.
            float linesPerPage = e.MarginBounds.Height / heightLine;
                        
            float yLine;

            /* Print Header (Column header) */
            yLine = wordBorderColumns + lineIndex * heightLine;
            Font headerFont = new Font(printFont, FontStyle.Bold);

            graphics.DrawString(
                "Language1", headerFont, Brushes.Black,  
                wordBorderLanguge1, yLine );

            graphics.DrawString(
                "Language2", headerFont, Brushes.Black, 
                wordBorderLanguge2, yLine );
            headerFont.Dispose();
            lineIndex++;
            /* end print header */

            while (lineIndex < linesPerPage && 
                (vocListEnumerator.MoveNext()))
            {
                yLine = wordBorderColumns + lineIndex * heightLine;
                
                /* Draw evryTime when it is the second row in two rows
                 * a line behind the row to make it easyer to distinguish between the lines */
                if (lineIndex % 2 == 0)
                {
                    // A pen as wide as one line, drawn through the line's vertical middle, shades
                    // that whole line band.
                    using (Pen pen = new Pen(Brushes.LightSkyBlue, heightLine))
                        graphics.DrawLine(
                            pen,
                            new Point(wordBorderLanguge1, (int)(yLine + heightLine / 2))
                            , new Point(wordBorderLanguge1 + e.MarginBounds.Width, (int)(yLine + heightLine / 2)));
                }


                graphics.DrawString(
                    vocListEnumerator.Current.Language1, printFont, Brushes.Black,
                    wordBorderLanguge1, yLine);

                graphics.DrawString(
                    vocListEnumerator.Current.Language2, printFont, Brushes.Black,
                    wordBorderLanguge2, yLine);

                lineIndex++;
            }

            // A page that ends on the last pair has none left for another page.
            if ( vocListEnumerator.Current != null && vocListEnumerator.Current != vocList[vocList.Count - 1] )
            {
                e.HasMorePages = true;
            }
            else
            {
                e.HasMorePages = false;
            }
        }
    }
}
