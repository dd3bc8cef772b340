using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;
using SDecryptControls;
using Xunit;

namespace Tests
{
    public class ControlsTests
    {
        /// <summary>
        /// Hands each page a bitmap, so printing needs a printer queue but prints nothing.
        /// </summary>
        private class BitmapPrintController : PrintController
        {
            public Bitmap Page;

            /// <summary>
            /// Each page gets a fresh bitmap, so Page holds only the last page printed. 850 by 1100
            /// is a Letter page in hundredths of an inch, the unit print coordinates use.
            /// </summary>
            public override Graphics OnStartPage(PrintDocument document, PrintPageEventArgs e)
            {
                Page = new Bitmap(850, 1100);
                return Graphics.FromImage(Page);
            }
        }

        /// <summary>
        /// Passes the box a window message as Windows would.
        /// </summary>
        private class MessageTarget : RichTextBoxEx
        {
            public void Send(int msg, long wParam)
            {
                Message m = Message.Create(Handle, msg, new IntPtr(wParam), IntPtr.Zero);
                WndProc(ref m);
            }
        }

        /// <summary>
        /// A new bitmap is fully transparent, so any pixel with alpha in the header band means
        /// something was drawn there.
        /// </summary>
        private static bool HeaderIsBlank(Bitmap page)
        {
            for (int x = 5; x < 300; x++)
            {
                for (int y = 5; y < 35; y++)
                {
                    if (page.GetPixel(x, y).A != 0)
                        return false;
                }
            }
            return true;
        }

        [Fact]
        public void RichTextBoxExPrintsItsPagesAndThenLetsTheDocumentGo()
        {
            RichTextBoxEx box = new RichTextBoxEx();
            box.Text = "SELECT 1";
            box.PrintHeader = true;
            box.PageHeader = "Header";
            PrintDocument document = new PrintDocument();
            BitmapPrintController controller = new BitmapPrintController();
            document.PrintController = controller;

            box.PrintRichTextContents(document);
            Assert.False(HeaderIsBlank(controller.Page));

            // Printing the same document again must draw nothing from the box, which shows the box
            // dropped its handler after its own print.
            document.Print();
            Assert.True(HeaderIsBlank(controller.Page));
        }

        [Fact]
        public void RichTextBoxExRaisesTextChangedAndReadsTheWheelDistance()
        {
            MessageTarget box = new MessageTarget();
            int pages = 0;
            // The page count is read inside the handler, so it must already be up to date when
            // TextChanged fires.
            box.TextChanged += delegate { pages = box.GetPageCount(); };
            box.Text = "SELECT 1";
            Assert.Equal(1, pages);

            int scrolledPages = 0;
            box.OnPageScroll += delegate(int currentPage, int totalPages, int lastVisibleLine) { scrolledPages = totalPages; };
            // WM_MOUSEWHEEL, one notch towards the user: -120 in the high word of wParam.
            box.Send(0x20A, 0xFF880000L);
            Assert.Equal(1, scrolledPages);
            Assert.Equal(-120, box.InternalScrollPos);
        }
    }
}
