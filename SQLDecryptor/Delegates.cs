using System.Windows.Forms;

using SQLDecryptor.Helpers;

namespace SQLDecryptor
{
	/// <summary>
	/// Occurs when user wishes to decrypt server object
	/// </summary>
	public delegate void DecryptionEventHandler(object sender, DecryptionEventArgs args);
	
	/// <summary>
	/// Occurs when user wishes to re-run a previously saved decryption.
	/// </summary>
	public delegate void ReRunEventHandler(object sender, ReRunEventArgs args);
    
	/// <summary>
	/// Used to syntax highlight the decrypted text.
	/// </summary>
	public delegate void SyntaxHighlighterEventHandler(object sender, SyntaxHighlighterEventArgs args);
    
	/// <summary>
	/// Modifies the system db properties of the program
	/// </summary>
	public delegate void ConfigurationChangedEventHandler(object sender, ConfigurationHelper.ConfigurationType configType);

	/// <summary>
	/// Adds a server to the server tree
	/// </summary>
	public delegate void AddServerEventHandler(object sender, AddServerEventArgs args);
}
