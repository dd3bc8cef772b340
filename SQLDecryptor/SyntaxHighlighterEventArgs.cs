/*
 * Carries syntax-highlighted text as a byte array in an event argument; the text starts null and
 * is set through HighlightedText.
 */
using System;

namespace SQLDecryptor
{
	/// <summary>
	/// Summary description for SyntaxHighlighterEventArgs.
	/// </summary>
	public class SyntaxHighlighterEventArgs : System.EventArgs
	{
		#region Local Variables
		private byte[] _highlightedText;
		#endregion
		#region Constructor
		public SyntaxHighlighterEventArgs()
		{
			_highlightedText = null;
		}
		#endregion
		#region Properties
		public byte[] HighlightedText
		{
			get
			{
				return _highlightedText;
			}
			set
			{
				_highlightedText = value;
			}
		}
		#endregion
		/// <summary>
		/// Empty is one shared instance, so anything assigned to its HighlightedText is seen
		/// wherever Empty is used.
		/// </summary>
		public static SyntaxHighlighterEventArgs Empty = new SyntaxHighlighterEventArgs();
	}
}
