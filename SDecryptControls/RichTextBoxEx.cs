using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Printing;

namespace SDecryptControls
{

/// <summary>
/// Read-only rich text viewer that splits its text into printer-sized pages, prints them and raises
/// OnPageScroll when the visible page may have changed.
/// </summary>
public class RichTextBoxEx : System.Windows.Forms.RichTextBox
{
    #region Win32 Constants

    private const int WM_USER = 0x400;
    /// <summary>
    /// EM_FORMATRANGE measures or renders one page and returns the index of the first character
    /// that did not fit; a zero lParam frees the control's cached format data.
    /// </summary>
    private const int EM_FORMATRANGE = WM_USER + 57;
    private const int EM_GETCHARFORMAT = WM_USER + 58;
    private const int EM_SETCHARFORMAT = WM_USER + 68;
    private const int SCF_SELECTION = 0x0001;
    private const int SCF_WORD = 0x0002;
    private const int SCF_ALL = 0x0004;

    private const UInt32 CFM_BOLD = 0x00000001;
    private const UInt32 CFM_ITALIC = 0x00000002;
    private const UInt32 CFM_UNDERLINE = 0x00000004;
    private const UInt32 CFM_STRIKEOUT = 0x00000008;
    private const UInt32 CFM_PROTECTED = 0x00000010;
    private const UInt32 CFM_LINK = 0x00000020;
    private const UInt32 CFM_SIZE = 0x80000000;
    private const UInt32 CFM_COLOR = 0x40000000;
    private const UInt32 CFM_FACE = 0x20000000;
    private const UInt32 CFM_OFFSET = 0x10000000;
    private const UInt32 CFM_CHARSET = 0x08000000;

    private const UInt32 CFE_BOLD = 0x0001;
    private const UInt32 CFE_ITALIC = 0x0002;
    private const UInt32 CFE_UNDERLINE = 0x0004;
    private const UInt32 CFE_STRIKEOUT = 0x0008;
    private const UInt32 CFE_PROTECTED = 0x0010;
    private const UInt32 CFE_LINK = 0x0020;
    private const UInt32 CFE_AUTOCOLOR = 0x40000000;

    #endregion

    #region Win32 Structs

    [StructLayout(LayoutKind.Sequential)]
    private struct STRUCT_CHARRANGE
    {
        public int cpMin;            // First character of range (0 for start of doc)
        public int cpMax;            // Last character of range (-1 for end of doc)
    }

    [StructLayout(LayoutKind.Sequential)]
    private struct STRUCT_FORMATRANGE
    {
        public IntPtr hdc;             // Actual DC to draw on
        public IntPtr hdcTarget;       // Target DC for determining text formatting
        public STRUCT_RECT rc;            // Region of the DC to draw to (in twips)
        public STRUCT_RECT rcPage;        // Region of the whole DC (page size) (in twips)
        public STRUCT_CHARRANGE chrg;         // Range of text to draw (see earlier declaration)
    }

    [StructLayout(LayoutKind.Sequential)]
    private struct STRUCT_RECT
    {
        public int left;
        public int top;
        public int right;
        public int bottom;
    }

    [StructLayout(LayoutKind.Sequential)]
    private struct STRUCT_SCROLLINFO
    {
        public int cbSize;
        public int fMask;
        public int nMin;
        public int nMax;
        public int nPage;
        public int nPos;
        public int nTrackPos;
    }

    /// <summary>
    /// One page of the preloaded layout, from start to end character index, numbered from 1.
    /// </summary>
    private struct PageRange
    {
        public int start;
        public int end;
        public int pageNum;
    }

    /// <summary>
    /// The face name is marshalled as 32 ANSI characters to match the narrow layout of the native
    /// CHARFORMAT.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet =CharSet.Ansi)]
    private struct STRUCT_CHARFORMAT
    {
        public int cbSize;
        public UInt32 dwMask;
        public UInt32 dwEffects;
        public int yHeight;
        public int yOffset;
        public int crTextColor;
        public byte bCharSet;
        public byte bPitchAndFamily;
        
        [MarshalAs(UnmanagedType.ByValArray, SizeConst=32)]
        public char[] szFaceName; 
    }

    #endregion

    #region Win32 Methods

    [DllImport("user32.dll", SetLastError = true)]
    private static extern int SendMessage(
        IntPtr hWnd,
        int msg,
        int wParam,
        IntPtr lparam
        );

    [DllImport("user32.dll", SetLastError = true)]
    private static extern bool GetScrollInfo(
        IntPtr hWnd,
        int nBar,
        ref STRUCT_SCROLLINFO lpsi
        );

    [DllImport("user32.dll", SetLastError = true)]
    private static extern int SetScrollInfo(
        IntPtr hWnd,
        int nBar,
        ref STRUCT_SCROLLINFO lpsi,
        bool redraw
        );

    [DllImport("user32.dll", SetLastError = true)]
    private static extern int GetCaretPos(
        ref System.Drawing.Point lpPoint
        );

    #endregion

    #region Events and Delegates

    public delegate void PageScrollEventHandler(int currentPage, int totalPages, int lastVisibleLine);

    // Private PageScroll-Eventhandler:
    private PageScrollEventHandler pageScrollHandler;
    /// <summary>
    /// The private and public events share the delegate field pageScrollHandler; WndProc checks it
    /// for null before raising it.
    /// </summary>
    private event PageScrollEventHandler onPageScroll
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        add {pageScrollHandler = (PageScrollEventHandler) Delegate.Combine(pageScrollHandler, value);}
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        remove {pageScrollHandler = (PageScrollEventHandler) Delegate.Remove(pageScrollHandler, value);}
    }

    // Public PageScroll-Eventhandler:
    public event PageScrollEventHandler OnPageScroll
    {
        add { pageScrollHandler += value; }
        remove { pageScrollHandler -= value; }
    }

    #endregion

    #region Properties and fields

    /// <summary>
    /// Fixed page layout used for on-screen page splitting, so page numbers do not depend on the
    /// installed printer.
    /// </summary>
    PrintPageEventArgs layoutPageArgs;
    private int m_nFirstCharOnPage = 0;
    private int m_CurrPage = 0;
    public bool PrintFooter = false;
    public bool PrintHeader = false;
    public string PageHeader;
    /// <summary>
    /// Filled by PreloadPageStruct and read by GetCurrentPage, which returns 0 for a position
    /// outside every stored range.
    /// </summary>
    private System.Collections.ArrayList pageRanges;
    private int totalPages = 0;
    private int currentPage = 0;
    private int currentScrollPos = 0;

    #endregion

    #region Constructor

    public RichTextBoxEx()
        : base()
    {
        InitializeMe();
        
        // Font is set after InitializeMe and before PreloadPageStruct, so the first page split
        // already uses this font.
        this.Font = new System.Drawing.Font("Courier New", 9.75F, System.Drawing.FontStyle.Regular,
                                                       System.Drawing.GraphicsUnit.Point, (Byte)(0));
        // layoutPageArgs must exist before PreloadPageStruct, which measures pages against it.
        SetNullPageEvents();
        PreloadPageStruct();
    }

    #endregion

    #region Methods

    /// <summary>
    /// Dropping totalPages makes GetPageCount measure again, and the page table is rebuilt for the
    /// new text before TextChanged handlers are raised.
    /// </summary>
    protected override void OnTextChanged(EventArgs e)
    {
        totalPages = 0;
        PreloadPageStruct();
        base.OnTextChanged(e);
    }

    /// <summary>
    /// Restores the vertical scroll position last saved while scrolling when focus returns.
    /// </summary>
    protected override void OnGotFocus(EventArgs e)
    {
        SetInternalScrollPos();
        base.OnGotFocus(e);
    } 

    public void SetInternalScrollPos()
    {
        STRUCT_SCROLLINFO sTmp = new STRUCT_SCROLLINFO();
        const int SIF_POS = 0x4;
        sTmp.fMask = SIF_POS;
        sTmp.cbSize = Marshal.SizeOf(sTmp);
        sTmp.nPos = currentScrollPos;

        // Bar 1 is the vertical scroll bar; only the position is set because the mask holds only
        // SIF_POS.
        SetScrollInfo(this.Handle, 1, ref sTmp, true);
    }

    public int InternalScrollPos
    {
        get { return currentScrollPos; }
        set { currentScrollPos = value; }
    }

    //----------------------
    // Initialize the control
    //---------------------
    private void InitializeMe()
    {
        this.ReadOnly = true;
        this.BackColor = System.Drawing.Color.White;
        this.ForeColor = System.Drawing.Color.Black;
    }

    public void SetNullPageEvents()
    {
        System.Drawing.Printing.PageSettings TempPageSettings =
            new System.Drawing.Printing.PageSettings();
        // Values are in hundredths of an inch: an 8.5 x 11 inch page with a one-inch margin on
        // each side.
        System.Drawing.Rectangle RectMarginBounds = new System.Drawing.Rectangle(100, 100, 750, 1000);
        System.Drawing.Rectangle RectPageBounds = new System.Drawing.Rectangle(0, 0, 850, 1100);
        layoutPageArgs = new PrintPageEventArgs(System.Drawing.Graphics.FromImage(
            new System.Drawing.Bitmap(750, 1000)), RectMarginBounds, RectPageBounds, TempPageSettings);
    }

    //-----------------
    // Convert hundredths of an inch to twips
    //-----------------
    private int HundredthInchToTwips(int n)
    {
        // One inch is 1440 twips, so one hundredth of an inch is 14.4 twips; for example 100
        // becomes 1440. The cast drops any fraction.
        return (int)(n * 14.4);
    }

    //-----------------
    // Release the RichEdit control from the cached memory
    //-----------------
    public void FormatRangeDone()
    {
        IntPtr lParam = new IntPtr(0);

        SendMessage(this.Handle, RichTextBoxEx.EM_FORMATRANGE, 0, lParam);
    }

    //----------------
    // Render contents of a RichEdit to the document a range at a time
    //----------------
    public void PrintRichTextContents(PrintDocument pDocument)
    {
        //--------------------
        // Print a document
        //--------------------
        // Handlers are added to the caller's document, and taken off again once it has printed.
        pDocument.BeginPrint += new PrintEventHandler(this.printDoc_BeginPrint);
        pDocument.PrintPage += new PrintPageEventHandler(this.printDoc_PrintPage);
        pDocument.EndPrint += new PrintEventHandler(this.printDoc_EndPrint);

        try
        {
            pDocument.Print();
        }
        finally
        {
            pDocument.BeginPrint -= new PrintEventHandler(this.printDoc_BeginPrint);
            pDocument.PrintPage -= new PrintPageEventHandler(this.printDoc_PrintPage);
            pDocument.EndPrint -= new PrintEventHandler(this.printDoc_EndPrint);
        }
    }

    //--------------------
    // Handler for the BeginPrint event
    //--------------------
    void printDoc_BeginPrint(object sender, PrintEventArgs e)
    {
        // Start at the beginning of the text
        m_CurrPage = 0;
        // Resetting here lets the same document be printed again from the first character.
        m_nFirstCharOnPage = 0;
    }

    //--------------------
    // Print the page header
    //--------------------
    private void PrintPageHeader(PrintPageEventArgs e)
    {
        // The header sits 5 units from the top-left corner, in a band 30 units tall; the font is
        // made for each page and released after it.
        using (System.Drawing.Font headerFont = new System.Drawing.Font("Arial", 9,
                   System.Drawing.FontStyle.Regular))
        {
            e.Graphics.DrawString(this.PageHeader, headerFont,
              System.Drawing.Brushes.Black, new System.Drawing.RectangleF(5, 5, e.PageBounds.Right - 5, 30));   
        }
    }

    //--------------------
    // Print the page footer
    //--------------------
    private void PrintPageFooter(PrintPageEventArgs e)
    {       
        System.Drawing.Font footerFont = new System.Drawing.Font("Arial", 9, System.Drawing.FontStyle.Regular);

        // Print the footer
        e.Graphics.DrawString("Printed on " + DateTime.Now.ToShortDateString(), footerFont,
            System.Drawing.Brushes.Black, new System.Drawing.RectangleF(5, e.PageBounds.Bottom - 70,
            e.PageBounds.Right, 20));

        // Print the page
        string pageStr = "";
        switch (e.PageSettings.PrinterSettings.PrintRange)
        {
            case PrintRange.AllPages:
                pageStr = "Page " + Convert.ToString(m_CurrPage + 1) +
                 " of " + GetPrintPageCount(e, false);
                break;

            case PrintRange.SomePages:
                // In a page range the shown page number begins at FromPage, so the third page
                // printed from page 5 reads "Page 7".
                pageStr = "Page " + Convert.ToString(e.PageSettings.PrinterSettings.FromPage + m_CurrPage) +
                    " of " + GetPrintPageCount(e, false);
                break;

            case PrintRange.Selection:
                pageStr = "Page " + Convert.ToString(m_CurrPage + 1) +
                    " of " + GetPrintPageCount(e, false);
                break;
        }

        // The page label is placed from the right edge by a rough width of 10 units per character
        // plus 70.
        e.Graphics.DrawString(pageStr, footerFont, System.Drawing.Brushes.Black,
            new System.Drawing.RectangleF(e.PageBounds.Right - (pageStr.Length * 10 + 70),
                e.PageBounds.Bottom - 70, e.PageBounds.Right,20));
        footerFont.Dispose();
    }

    //--------------------
    // Handler for the PrintPage event
    //--------------------
    void printDoc_PrintPage(object sender, PrintPageEventArgs e)
    {
        // Print header if option selected
        if (this.PrintHeader == true)
        {
            PrintPageHeader(e);            
        }

        // Check the print range
        // Print current page and return number of characters printed
        // so far.
        switch (e.PageSettings.PrinterSettings.PrintRange)
        {
            case PrintRange.AllPages:

                // FormatRange returns the first character not printed, which becomes the start of
                // the next page.
                m_nFirstCharOnPage = FormatRange(false, e, m_nFirstCharOnPage, this.TextLength);

                if (m_nFirstCharOnPage < this.TextLength)
                    e.HasMorePages = true;
                else
                    e.HasMorePages = false;
                break;

            case PrintRange.Selection:
                // A zero value marks the first page of this job, so printing starts at the
                // selection; a selection starting at index 0 restarts the same way.
                if (m_nFirstCharOnPage == 0)
                {
                    m_nFirstCharOnPage = this.SelectionStart;
                }

                m_nFirstCharOnPage = FormatRange(false, e, m_nFirstCharOnPage,
                    this.SelectionStart + this.SelectedText.Length);

                if (m_nFirstCharOnPage < (this.SelectionStart + this.SelectedText.Length))
                    e.HasMorePages = true;
                else
                    e.HasMorePages = false;
                break;

            case PrintRange.SomePages:
                int nStartCharIndex =
                    GetPageStartPosition(e, e.PageSettings.PrinterSettings.FromPage + m_CurrPage);
                // Page start positions are found by measuring every page before it, so each
                // printed page costs a full measuring pass.
                FormatRange(false, e, nStartCharIndex, this.TextLength);

                // More pages follow until the page number reaches the smaller of ToPage and the
                // total page count.
                if ((e.PageSettings.PrinterSettings.FromPage + m_CurrPage) <
                    (e.PageSettings.PrinterSettings.ToPage >
                    GetPrintPageCount(e, false) ? GetPrintPageCount(e, false) :
                    e.PageSettings.PrinterSettings.ToPage))
                {
                    e.HasMorePages = true;
                }
                else
                    e.HasMorePages = false;
                break;
        }

        // Print footer if option selected
        if (this.PrintFooter == true)
        {
            PrintPageFooter(e);
        }

        // Counted after printing, so the footer on the first page uses 0 and shows page 1.
        m_CurrPage += 1;
    }

    //-----------------
    // Handler for the EndPrint event
    //-----------------
    void printDoc_EndPrint(object sender, PrintEventArgs e)
    {
        // Frees the cached layout the control kept while formatting.
        FormatRangeDone();
    }

    //--------------
    // Insert a range of text into the RichEdit and return the index of the last character
    // that fits on a single page
    //--------------
    public int FormatRange(bool measureOnly, PrintPageEventArgs e, int charFrom, int charTo)
    {
        STRUCT_CHARRANGE cr;
        cr.cpMin = charFrom;
        // The end of the range is measured against the fixed on-screen layout, not the printer
        // page, so printed and shown page breaks match; the charTo limit passed in here is used
        // only for that measurement.
        cr.cpMax = FormatRangeInternal(true, layoutPageArgs, charFrom, charTo);

        STRUCT_RECT rc;
        // x=1.5 rule = 60 + 30 margin right
        // y=1.5 rule = 60
        rc.top = HundredthInchToTwips(e.MarginBounds.Top - 60);
        rc.bottom = HundredthInchToTwips(e.MarginBounds.Bottom);
        rc.left = HundredthInchToTwips(e.MarginBounds.Left - 70); // -70
        rc.right = HundredthInchToTwips(e.MarginBounds.Right + 30);

        STRUCT_RECT rcPage;
        rcPage.top = HundredthInchToTwips(e.PageBounds.Top);
        rcPage.bottom = HundredthInchToTwips(e.PageBounds.Bottom);
        rcPage.left = HundredthInchToTwips(e.PageBounds.Left);
        rcPage.right = HundredthInchToTwips(e.PageBounds.Right);

        // The same device context is used for drawing and for layout, and it must be released
        // before the method returns.
        IntPtr hdc = e.Graphics.GetHdc();

        STRUCT_FORMATRANGE fr;
        fr.chrg = cr;
        fr.hdc = hdc;
        fr.hdcTarget = hdc;
        fr.rc = rc;
        fr.rcPage = rcPage;

        int render;

        // wParam 0 measures only and wParam 1 draws; in both cases the result is the index of the
        // next character.
        if (measureOnly)
        {
            render = 0;
        }
        else
        {
            render = 1;
        }

        // The structure is copied to unmanaged memory for the message and freed as soon as the
        // call returns.
        IntPtr lParam = System.Runtime.InteropServices.Marshal.AllocCoTaskMem(Marshal.SizeOf(fr));
        System.Runtime.InteropServices.Marshal.StructureToPtr(fr, lParam, false);

        int res = SendMessage(this.Handle, RichTextBoxEx.EM_FORMATRANGE, render, lParam);
        Marshal.FreeCoTaskMem(lParam);

        e.Graphics.ReleaseHdc(hdc);
        return res;
    }

    //-------
    // Find the bounds of a page
    //-------
    private int GetPageStartPosition(PrintPageEventArgs e, int pageNumber)
    {
        int nTotalLen = 0;
        int nPageCnt = 1;

        // Pages 0 and 1 both start at character 0; for page n the loop measures n - 1 pages from
        // the start.
        switch (pageNumber)
        {
            case 0:
            case 1:
                return 0;

            default:
                do
                {
                    nPageCnt += 1;
                    nTotalLen = FormatRange(true, e, nTotalLen, this.TextLength);
                } while (nPageCnt < pageNumber);

                FormatRangeDone();

                return nTotalLen;
        }
    }

    //----------
    // Return the total number of pages in a document
    //The document is divided into pages and the character and
    //page counters are incremented.
    //----------
    public int GetPrintPageCount(PrintPageEventArgs e, bool GetFull)
    {
        int nTotalLen = 0;
        int nPageCount = 0;
        int endpoint = 0;

        if (GetFull == false)
        {
            switch (e.PageSettings.PrinterSettings.PrintRange)
            {
                case PrintRange.AllPages:
                case PrintRange.SomePages:
                    endpoint = this.TextLength;
                    break;

                case PrintRange.Selection:
                    // For a selection the count measures from its start to its end index.
                    nTotalLen = this.SelectionStart;
                    endpoint = this.SelectionStart + this.SelectionLength;
                    break;

                default:
                    endpoint = this.TextLength;
                    break;
            }
        }
        else
        {
            endpoint = this.TextLength;
        }

        // Runs at least once, so empty text still counts as one page.
        do
        {
            nTotalLen = FormatRange(true, e, nTotalLen, endpoint);
            nPageCount += 1;
        } while (nTotalLen < endpoint);

        FormatRangeDone();

        return nPageCount;
    }

    //-----
    // Preloads all information about pages in richEdit control.
    //-----
    public void PreloadPageStruct()
    {
        int nTotalLen = 0;
        int nOldLen = 0;
        // This local hides the field of the same name, so the field is not changed here.
        int totalPages = 0;

        pageRanges = new System.Collections.ArrayList();


        // Each pass records one page from the previous end to the new end, so neighbouring pages
        // share their edge index.
        do
        {
            nOldLen = nTotalLen;
            nTotalLen = FormatRangeInternal(true, layoutPageArgs, nTotalLen, this.TextLength);
            totalPages += 1;

            PageRange p = new PageRange();
            p.start = nOldLen;
            p.end = nTotalLen;
            p.pageNum = totalPages;
            
            pageRanges.Add(p);
        } while (nTotalLen < this.TextLength);

        FormatRangeDone();

        return;
    }

    //--------------
    // Insert a range of text into the RichEdit and return the index of the last character
    // that fits on a single page
    //--------------
    public int FormatRangeInternal(bool measureOnly, PrintPageEventArgs e, int charFrom, int charTo)
    {
        STRUCT_CHARRANGE cr;
        cr.cpMin = charFrom;
        cr.cpMax = charTo;

        STRUCT_RECT rc;
        // x=1.5 rule = 60 + 30 margin right
        // y=1.5 rule = 60
        rc.top = HundredthInchToTwips(e.MarginBounds.Top - 60);
        rc.bottom = HundredthInchToTwips(e.MarginBounds.Bottom);
        rc.left = HundredthInchToTwips(e.MarginBounds.Left - 70); // -70
        rc.right = HundredthInchToTwips(e.MarginBounds.Right + 30);

        STRUCT_RECT rcPage;
        rcPage.top = HundredthInchToTwips(e.PageBounds.Top);
        rcPage.bottom = HundredthInchToTwips(e.PageBounds.Bottom);
        rcPage.left = HundredthInchToTwips(e.PageBounds.Left);
        rcPage.right = HundredthInchToTwips(e.PageBounds.Right);

        // Always measures with wParam 0; the measureOnly argument is not used.
        IntPtr hdc = e.Graphics.GetHdc();

        STRUCT_FORMATRANGE fr;
        fr.chrg = cr;
        fr.hdc = hdc;
        fr.hdcTarget = hdc;
        fr.rc = rc;
        fr.rcPage = rcPage;

        IntPtr lParam = System.Runtime.InteropServices.Marshal.AllocCoTaskMem(Marshal.SizeOf(fr));
        System.Runtime.InteropServices.Marshal.StructureToPtr(fr, lParam, false);

        int res = SendMessage(this.Handle, RichTextBoxEx.EM_FORMATRANGE, 0, lParam); // render 0
        Marshal.FreeCoTaskMem(lParam);

        e.Graphics.ReleaseHdc(hdc);
        return res;
    }

    //----
    // Get the Caret position as page position.
    //----
    public int GetCaretPagePos()
    {
        // GetCaretPos gives client coordinates, which GetCharIndexFromPosition expects.
        Point caretCoord = new Point(0, 0);
        GetCaretPos(ref caretCoord);
        int charPos =this.GetCharIndexFromPosition(caretCoord);

        return GetCurrentPage(charPos);
    }

    //---
    // Return the page count in the richEdit control.
    //---
    public int GetPageCount()
    {
        int nTotalLen = 0;
        int totalPages = 0;
        
        // The count is measured once and kept until OnTextChanged clears it.
        if (this.totalPages <= 0)
        {
            do
            {
                nTotalLen = FormatRangeInternal(true, layoutPageArgs, nTotalLen, this.TextLength);
                totalPages += 1;
            } while (nTotalLen < this.TextLength);

            FormatRangeDone();

            this.totalPages = totalPages;
        }

        return this.totalPages;
    }

    
    //----
    // Return the current page
    //----
    public int CurrentPage
    {
        get
        {
            // Before any scroll event the page is 0, which is shown as page 1.
            if (this.currentPage == 0)
                return 1;
            return currentPage;
        }
    }
    
    //----
    // Get the current page based on CharPos
    //----
    public int GetCurrentPage(int charPos)
    {
        int ret = 0;
        for (int i = 0; i < this.pageRanges.Count; i++)
        {
            PageRange p;

            p = (PageRange)pageRanges[i];
            // Pages share an edge index, which is the first character of the later page; only the
            // last page also holds its end.
            if (charPos >= p.start && (charPos < p.end || i == this.pageRanges.Count - 1))
            {
                ret = p.pageNum;
                break;
            }
        }

        return ret;
    }
    #endregion

    #region Windows Control Message Processing Methods
    
    protected override void WndProc(ref System.Windows.Forms.Message m)
    {
        // Every message reaches the base control first, so the page reported below is the one
        // after the key press or scroll has moved the view.
        base.WndProc(ref m);

        bool caretMoved = false;

        switch (m.Msg)
        {
            // WM_KEYDOWN.
            case 0x100:  // System-message for DOWN pressed
                {
                    switch ((Keys)m.WParam.ToInt32())
                    {
                        case Keys.Down:
                        case Keys.Up:
                        case Keys.Right:
                        case Keys.Left:
                            // Cursorkeys are pressed. So we need to invoke OnPageScroll.
                            caretMoved = true;
                            break;

                        case Keys.PageDown:  // Pagedown was pressed.

                            // If there is a function installed for OnPageScroll, call it.
                            if (pageScrollHandler != null)
                            {
                                STRUCT_SCROLLINFO ScrollInfo = new STRUCT_SCROLLINFO();
                                const int SIF_POS = 0x4;
                                const int SIF_RANGE = 0x1;
                                ScrollInfo.fMask = SIF_POS | SIF_RANGE;
                                ScrollInfo.cbSize = System.Runtime.InteropServices.Marshal.SizeOf(ScrollInfo);
                                // Reads the range and position of the vertical bar, which decide
                                // whether the view is at the end.
                                GetScrollInfo(this.Handle, 1, ref ScrollInfo);

                                this.currentScrollPos = ScrollInfo.nPos;

                                this.currentPage = 1;
                                // At or past the maximum, the page is taken from the top-left
                                // character; otherwise from the character near the bottom of the
                                // view.
                                if (ScrollInfo.nPos >= ScrollInfo.nMax)
                                {
                                    this.currentPage =
                                        GetCurrentPage(this.GetCharIndexFromPosition(new Point(0, 0)));
                                }
                                else
                                {
                                    this.currentPage =
                                        GetCurrentPage(
                                        this.GetCharIndexFromPosition(new Point(0, this.Height - 2)));
                                }
                                // Invoke the event.
                                pageScrollHandler(currentPage, this.GetPageCount(),
                                    this.GetLineFromCharIndex(this.GetCharIndexFromPosition(new Point(0, this.Height - 2))));
                            }
                            break;
                        case Keys.PageUp:  // PageUp was pressed.

                            // If there is a function installed for OnPageScroll, call it.
                            if (pageScrollHandler != null)
                            {
                                STRUCT_SCROLLINFO ScrollInfo = new STRUCT_SCROLLINFO();
                                const int SIF_POS = 0x4;
                                const int SIF_RANGE = 0x1;
                                ScrollInfo.fMask = SIF_POS | SIF_RANGE;
                                ScrollInfo.cbSize = System.Runtime.InteropServices.Marshal.SizeOf(ScrollInfo);
                                GetScrollInfo(this.Handle, 1, ref ScrollInfo);

                                this.currentScrollPos = ScrollInfo.nPos;

                                this.currentPage = 1;
                                if (ScrollInfo.nPos >= ScrollInfo.nMax)
                                {
                                    this.currentPage =
                                        GetCurrentPage(this.GetCharIndexFromPosition(new Point(0, 0)));
                                }
                                else
                                {
                                    this.currentPage =
                                        GetCurrentPage(
                                            this.GetCharIndexFromPosition(new Point(0, this.Height - 2)));
                                }
                                // Invoke the event.
                                pageScrollHandler(currentPage, this.GetPageCount(),
                                    this.GetLineFromCharIndex(this.GetCharIndexFromPosition(new Point(0, this.Height - 2))));
                            }
                            break;
                    }

                }
                break;

            // WM_VSCROLL; the values are read after base.WndProc has applied this scroll.
            case 0x115:  // System-message for vertical scroll

                // If there is a function installed for OnPageScroll, call it.
                if (pageScrollHandler != null)
                {
                    STRUCT_SCROLLINFO ScrollInfo = new STRUCT_SCROLLINFO();
                    const int SIF_POS = 0x4;
                    const int SIF_RANGE = 0x1;
                    ScrollInfo.fMask = SIF_POS | SIF_RANGE;
                    ScrollInfo.cbSize = System.Runtime.InteropServices.Marshal.SizeOf(ScrollInfo);
                    GetScrollInfo(this.Handle, 1, ref ScrollInfo);

                    this.currentScrollPos = ScrollInfo.nPos;

                    this.currentPage = 1;
                    if (ScrollInfo.nPos >= ScrollInfo.nMax)
                    {
                        this.currentPage =
                            GetCurrentPage(this.GetCharIndexFromPosition(new Point(0, 10)));
                    }
                    else
                    {
                        this.currentPage =
                            GetCurrentPage(
                                this.GetCharIndexFromPosition(new Point(0, this.Height - 2)));
                    }
                    // Invoke the event.
                    pageScrollHandler(currentPage, this.GetPageCount(),
                      this.GetLineFromCharIndex(this.GetCharIndexFromPosition(new Point(0, this.Height - 2))));
                }
                break;

            // WM_MOUSEWHEEL.
            case 0x20A:  // System-message for ScrollWheel

                // If there is a function installed for OnPageScroll, call it.
                if (pageScrollHandler != null)
                {
                    STRUCT_SCROLLINFO ScrollInfo = new STRUCT_SCROLLINFO();
                    const int SIF_POS = 0x4;
                    const int SIF_RANGE = 0x1;
                    ScrollInfo.fMask = SIF_POS | SIF_RANGE;
                    ScrollInfo.cbSize = System.Runtime.InteropServices.Marshal.SizeOf(ScrollInfo);
                    GetScrollInfo(this.Handle, 1, ref ScrollInfo);


                    // Parse the moving value (necessary/nice):
                    // WM_MOUSEWHEEL, WPARAM
                    //    The high-order word indicates the distance the wheel is rotated, expressed in multiples or
                    // divisions of WHEEL_DELTA, which is 120. A positive value indicates that the wheel was rotated forward,
                    // away from the user; a negative value indicates that the wheel was rotated backward, toward the user.
                    // One positive or one negative WHEEL_DELTA - rotation often corresponds to a one detent (notch) rotation of
                    // the wheel, but this is not always the case.
                    //    The low-order word indicates whether various virtual keys are down; it can be one or more of the
                    //    following values.
                    // 0x0001 MK_LBUTTON Set when the left mouse button is down.
                    // 0x0002 MK_RBUTTON Set when the right mouse button is down.
                    // 0x0004 MK_SHIFT Set when the SHIFT key is down.
                    // 0x0008 MK_CONTROL Set when the CTRL key is down.
                    // 0x0010 MK_MBUTTON Set when the middle mouse button is down.

                    int fwd = (short)(m.WParam.ToInt64() >> 16);
                    
                    // The value stored and compared here comes from the line above, not from the
                    // scroll bar position.
                    this.currentScrollPos = fwd;

                    this.currentPage = 1;
                    if (fwd >= ScrollInfo.nMax)
                    {
                        this.currentPage =
                            GetCurrentPage(this.GetCharIndexFromPosition(new Point(0, 10)));
                    }
                    else
                    {
                        this.currentPage =
                            GetCurrentPage(
                                this.GetCharIndexFromPosition(new Point(0, this.Height - 2)));
                    }
                    // Invoke the event.
                    pageScrollHandler(currentPage, this.GetPageCount(),
                      this.GetLineFromCharIndex(this.GetCharIndexFromPosition(new Point(0, this.Height - 2))));
                }
                break;
        }

        if (caretMoved == true)
        {
            if (this.pageScrollHandler != null)
            {
                // If there is a function installed for OnPageScroll, call it.           
                System.Drawing.Point caretPos = new Point(0, 0);
                GetCaretPos(ref caretPos);

                this.currentPage = GetCaretPagePos();
                // Invoke the event.
                pageScrollHandler(currentPage, this.GetPageCount(), this.GetLineFromCharIndex(
                    this.GetCharIndexFromPosition(caretPos)));
            }
        }
    }

    #endregion

    protected override void OnLinkClicked(LinkClickedEventArgs e)
    {
        // Only links that resolve to an allowed URI scheme are opened; others are ignored, and
        // LinkClicked is raised in both cases.
        string target = GetLinkTarget(e.LinkText);
        if (target != null)
        {
            System.Diagnostics.Process.Start(target);
        }

        base.OnLinkClicked(e);
    }

    private static string GetLinkTarget(string linkText)
    {
        if (string.IsNullOrEmpty(linkText))
            return null;

        Uri uri;
        if (!Uri.TryCreate(linkText, UriKind.Absolute, out uri))
        {
            if (!linkText.StartsWith("www.", StringComparison.OrdinalIgnoreCase)
                || !Uri.TryCreate(Uri.UriSchemeHttp + Uri.SchemeDelimiter + linkText, UriKind.Absolute, out uri))
                return null;
        }

        string scheme = uri.Scheme;
        // Only http, https, ftp, mailto and news targets are returned, so file and other schemes
        // are never started.
        if (scheme == Uri.UriSchemeHttp || scheme == Uri.UriSchemeHttps || scheme == Uri.UriSchemeFtp
            || scheme == Uri.UriSchemeMailto || scheme == Uri.UriSchemeNews)
            return uri.AbsoluteUri;

        return null;
    }
}
}
