using System.Windows.Forms;


namespace SDecryptControls
{
    /// <summary>
    /// Used for tool tip handler
    /// </summary>
    class BalloonTool : NativeWindow
    {
        /// <summary>
        /// Construct new instance of balloon tool window
        /// </summary>
        public BalloonTool()
        {
        }
    }
}
