using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Drawing;

namespace SDecryptControls
{
    #region enumerations

    /// <summary>
    /// HoverBalloon icon type next to title display
    /// </summary>
    public enum TooltipIcon
    {
        /// <summary>
        /// The enum order gives the icon value passed with TTM_SETTITLE: None 0, Info 1, Warning 2,
        /// Error 3.
        /// </summary>
        None,
        Info,
        Warning,
        Error
    }
    #endregion // enumerations

    #region class HoverBalloon
    /// <summary>
    /// Wrapper to make use of the standard Windows Tooltip Control implementation of a balloon tooltip
    /// </summary>
    public class HoverBalloon : IDisposable
    {
        #region Win32 Details

        // Window Class for tooltip control
        private const string TOOLTIPS_CLASS = "tooltips_class32";

        // Window style needed to define tooltip as popup window
        private const int WS_POPUP = unchecked((int)0x80000000);

        // Window position flags used for setting up HoverBalloon
        private const int SWP_NOSIZE = 0x0001;
        private const int SWP_NOMOVE = 0x0002;
        private const int SWP_NOACTIVATE = 0x0010;

        // HoverBalloon messages
        private const int WM_USER = 0x400;
        private const int TTM_ADDTOOL = WM_USER + 50;
        private const int TTM_SETMAXTIPWIDTH = WM_USER + 24;
        private const int TTM_SETTITLE = WM_USER + 33;

        // Tooltip Styles for balloon operations
        private const int TTS_ALWAYSTIP = 0x01;
        private const int TTS_NOPREFIX = 0x02;
        private const int TTS_BALLOON = 0x40;

        // Tooltip types
        private const int TTF_SUBCLASS = 0x0010;
        private const int TTF_TRANSPARENT = 0x0100;

        
        /// <summary>
        /// Structure for tool information used to create new tool
        /// </summary>
        [StructLayout( LayoutKind.Sequential, CharSet = CharSet.Auto )]
        private struct TOOLINFO
        {
            public int cbSize;
            public int uFlags;
            public IntPtr hwnd;
            public IntPtr uId;
            public Rectangle rect;
            public IntPtr hinst;
            [MarshalAs( UnmanagedType.LPTStr )]
            public string lpszText;
            public uint lParam;
        }

        /// <summary>
        /// A handle of -1 used with SetWindowPos places the window above all windows that are not
        /// topmost.
        /// </summary>
        static readonly IntPtr HWND_TOPMOST = new IntPtr( -1 );

        #endregion // Win32 Details

        #region PInvokes -----------------------------------------------------

        /// <summary>Sets the balloon as the top most window</summary>
        /// <remarks>This is to avoid being displayed behind its parent</remarks>
        [DllImport( "User32", SetLastError = true )]
        static extern bool SetWindowPos( IntPtr hWnd, IntPtr hWndInsertAfter,
                            int X, int Y, int cx, int cy, int uFlags );

        /// <summary>Retrieves the client area</summary>
        [DllImport( "User32", SetLastError = true )]
        static extern int GetClientRect( IntPtr hWnd, ref Rectangle lpRect );

        /// <summary>Message Sender</summary>
        [DllImport( "User32", SetLastError = true )]
        static extern int SendMessage( IntPtr hWnd, int Msg, int wParam, IntPtr lParam );
        
        #endregion // PInvokes -----------------------------------------------
        
        #region Constructor
        /// <summary>
        /// Creates an instance of balloon tooltip
        /// </summary>
        public HoverBalloon()
        {
            m_tool = new BalloonTool();
        }
        #endregion // Constructor

        #region IDisposable
        public void Dispose()
        {
            Dispose( true );
            GC.SuppressFinalize( this );
        }

        /// <summary>
        /// Dispose helper method
        /// </summary>
        /// <param name="disposing">indicates whether managed or unmanaged resources are being destroyed</param>
        protected virtual void Dispose( bool disposing )
        {
            // The tooltip window is destroyed once only; the finalizer runs this path too, so
            // handle destruction may happen on the finalizer thread.
            if(!disposed)
            {
                m_tool.DestroyHandle();
            }
            disposed = true;
        }

        ~HoverBalloon()
        {
            Dispose( false );           
        }
        #endregion // IDisposable
        
        #region public implementation
        
        /// <summary>
        /// Set up ToolTip information for balloon
        /// </summary>
        /// <param name="parent">Window attaching ToolTip to</param>
        /// <param name="tipText">Text to present in balloon</param>
        public void SetToolTip( Control parent, string tipText )
        {
            // Each call creates a new handle in the same native window; calling it twice without
            // disposing is not handled here.
            m_displayText = tipText;
            // create tool visible all the time
            CreateParams cp = new CreateParams();
            cp.ClassName = TOOLTIPS_CLASS;
            // TTS_BALLOON gives the balloon shape, TTS_ALWAYSTIP shows it even when the parent is
            // inactive, and TTS_NOPREFIX keeps ampersands as written.
            cp.Style = ( WS_POPUP | TTS_NOPREFIX | TTS_ALWAYSTIP | TTS_BALLOON );
            // Needs a parent whose handle already exists or can be created; the tooltip is owned
            // by that window.
            cp.Parent = parent.Handle;

            // Create Balloon Tooltip
            m_tool.CreateHandle( cp );

            // Set it as topmost window so no windows that might overlap
            // the tooltip window interfere
            SetWindowPos( m_tool.Handle, HWND_TOPMOST, 0, 0, 0, 0, SWP_NOMOVE | SWP_NOSIZE |
            SWP_NOACTIVATE );

            // fill structure for tooltip on control
            TOOLINFO info = new TOOLINFO();
            info.cbSize = Marshal.SizeOf( info );
            // TTF_SUBCLASS lets the tooltip see the parent's mouse messages without relaying;
            // TTF_TRANSPARENT passes mouse messages through to the parent.
            info.uFlags = TTF_SUBCLASS | TTF_TRANSPARENT;
            info.hwnd = parent.Handle;
            info.lpszText = m_displayText;
            // The tool covers the parent's client area as it is now, so a later resize is not
            // tracked.
            GetClientRect( parent.Handle, ref info.rect );


            // Send the message to associate ToolTip
            IntPtr pInfo = Marshal.AllocHGlobal( Marshal.SizeOf( info ) );
            // The block is fresh, so it holds no old structure to free. The string marshalled into
            // it is copied by the tooltip on TTM_ADDTOOL, then released with the block.
            Marshal.StructureToPtr( info, pInfo, false );
            SendMessage( m_tool.Handle, TTM_ADDTOOL, 0, pInfo );
            info = (TOOLINFO)Marshal.PtrToStructure( pInfo, typeof( TOOLINFO ) );
            Marshal.DestroyStructure( pInfo, typeof( TOOLINFO ) );
            Marshal.FreeHGlobal( pInfo );

            // Set maximum width so newline characters respected
            SendMessage( m_tool.Handle, TTM_SETMAXTIPWIDTH, 0, new IntPtr( m_maxWidth ) );

            // The title, and with it the icon, is sent only when the title is non-empty; changing
            // Title after SetToolTip has no effect until it is called again.
            if(( m_title != null ) && (m_title != string.Empty ))
            {
                // Add title
                IntPtr pTitle = Marshal.StringToHGlobalAuto( m_title );
                SendMessage( m_tool.Handle, TTM_SETTITLE, (int)m_titleIcon, pTitle );
                Marshal.FreeHGlobal( pTitle );
            }
        }

        /// <summary>
        ///  Gets and sets the maximum width for the tooltip balloon
        /// </summary>
        public int MaximumTextWidth
        {
            get { return m_maxWidth; }
            set { m_maxWidth = value; }
        }

        /// <summary>
        /// Gets and sets the title to be use in balloon
        /// </summary>
        public string Title
        {
            get { return m_title; }
            set { m_title = value; }
        }

        /// <summary>
        /// Gets and sets an icon to display to the left of Title text
        /// </summary>
        public TooltipIcon TitleIcon
        {
            get { return m_titleIcon; }
            set { m_titleIcon = value; }
        }
        #endregion // public implementation

        #region Private Details

        /// <summary>Native window to get ToolTip descriptor for displaying</summary>
        private BalloonTool m_tool;
        private string m_displayText = "Contoso HoverBalloon Tooltip Control Display text";
        private string m_title = "Contoso HoverBalloon";

        // Title icon type displayed at Title display position (if Title is set)
        private TooltipIcon m_titleIcon;
        // Maximum width of balloon
        private int m_maxWidth = 250;

        // track whether or not we're disposed of resources used
        private bool disposed = false;
        #endregion  // Private Details
    }
    #endregion
}
