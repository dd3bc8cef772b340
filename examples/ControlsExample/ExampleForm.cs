using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;
using SDecryptControls;

namespace ControlsExample
{
    /// <summary>
    /// Shows the controls library: a bordered panel, a coloured tab control, a browser, a balloon
    /// tooltip, and the first page of a RichTextBoxEx printed into a print preview.
    /// </summary>
    public class ExampleForm : Form
    {
        private CustomPanel _panel = new CustomPanel();
        private CustomTabControl _tabControl = new CustomTabControl();
        private CustomBrowser _browser = new CustomBrowser();
        private RichTextBoxEx _richTextBox = new RichTextBoxEx();
        private PictureBox _preview = new PictureBox();
        private HoverBalloon _balloon = new HoverBalloon();

        [STAThread]
        static void Main()
        {
            Application.Run(new ExampleForm());
        }

        public ExampleForm()
        {
            this.Text = "SDecryptControls";
            this.ClientSize = new Size(820, 460);

            _panel.BorderColor = Color.Red;
            _panel.SetBounds(10, 10, 250, 130);
            Label label = new Label();
            label.Text = "CustomPanel with a red border";
            label.SetBounds(10, 10, 220, 20);
            _panel.Controls.Add(label);

            _tabControl.BackColor = Color.LightSteelBlue;
            _tabControl.SetBounds(10, 150, 250, 130);
            _tabControl.TabPages.Add("CustomTabControl");

            _browser.BorderColor = Color.Blue;
            _browser.SetBounds(10, 290, 250, 160);

            _richTextBox.SetBounds(270, 10, 250, 440);
            _richTextBox.Text = "SELECT name FROM sysobjects WHERE xtype = 'P'\n";
            _richTextBox.PrintHeader = true;
            _richTextBox.PrintFooter = true;
            _richTextBox.PageHeader = "RichTextBoxEx print preview";

            _preview.SetBounds(530, 10, 280, 440);
            _preview.SizeMode = PictureBoxSizeMode.Zoom;
            _preview.BorderStyle = BorderStyle.FixedSingle;

            this.Controls.AddRange(new Control[] { _panel, _tabControl, _browser, _richTextBox, _preview });
            this.Load += new EventHandler(ExampleForm_Load);
        }

        private void ExampleForm_Load(object sender, EventArgs e)
        {
            _balloon.Title = "HoverBalloon";
            _balloon.TitleIcon = TooltipIcon.Info;
            try
            {
                _balloon.SetToolTip(_panel, "A balloon tooltip set on the panel.");
            }
            catch (ArgumentNullException ex)
            {
                // Mono's X11 driver cannot create a window without a caption, which the balloon's
                // tooltip window has; Windows can.
                Console.Error.WriteLine("HoverBalloon: " + ex.Message);
            }

            PrintDocument document = new PrintDocument();
            PreviewPrintController controller = new PreviewPrintController();
            document.PrintController = controller;
            _richTextBox.PrintRichTextContents(document);
            _preview.Image = controller.GetPreviewPageInfo()[0].Image;
        }
    }
}
