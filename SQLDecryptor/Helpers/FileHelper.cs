using System;
using System.IO;
using System.Text;

using SDecryptHT.Helpers;
using SDecryptHT.Objects;

namespace SQLDecryptor.Helpers
{
	/// <summary>
	/// Summary description for FileHelper.
	/// </summary>
	public class FileHelper
	{
		#region Types
		public enum FileType
		{
			SQL,
			RTF
		}
		#endregion

		#region Constructor
		/// <summary>
		/// Private so the class cannot be instantiated; all members are static.
		/// </summary>
		private FileHelper()
		{

		}
		#endregion

		#region Public Static Methods
		/// <summary>
		/// Builds the script from the object's decrypted text, then converts it to highlighted rich
		/// text.
		/// </summary>
		public static string CreateRtfFile(SDecryptHT.Objects.EncryptedObject encObj, bool includeDrop)
		{
			string sqlText = CreateSqlScript(encObj, includeDrop);

			SyntaxHighlighter sh = new SyntaxHighlighter();
			byte[] bytes = sh.HighlightText(sqlText);

			// The highlighter returns bytes; decoding with Encoding.Default matches the GetBytes
			// call in CreateFile, so the bytes written to disk are the same.
			return System.Text.Encoding.Default.GetString(bytes);
		}

		/// <summary>
		/// Same as above, but the script body comes from fileContents instead of the object's
		/// decrypted text.
		/// </summary>
		public static string CreateRtfFile(string fileContents, SDecryptHT.Objects.EncryptedObject encObj, bool includeDrop)
		{
			string sqlText = CreateSqlScript(fileContents, encObj, includeDrop);

			SyntaxHighlighter sh = null;
			byte[] bytes = null;
			
			try
			{
				sh = new SQLDecryptor.SyntaxHighlighter();
				bytes = sh.HighlightText(sqlText);
			}
			catch(Exception ex)
			{
				EventLogHelper.LogException(ex, System.Diagnostics.EventLogEntryType.Error);
				throw ex;
			}

			return System.Text.Encoding.Default.GetString(bytes);
		}
							   
		/// <summary>
		/// An unrecognised fileType leaves the content null, and nothing is written.
		/// </summary>
		public static void CreateFile(SDecryptHT.Objects.EncryptedObject encObj, FileType fileType, string path, string fileName, bool includeDrop)
		{
			string fileContent = null; 

			//create the file contents
			switch (fileType)
			{
				case FileHelper.FileType.SQL:
					fileContent = FileHelper.CreateSqlScript(encObj, includeDrop);
					break;
				case FileHelper.FileType.RTF:
					fileContent = CreateRtfFile(encObj, includeDrop);
					break;
			}

			// Empty or null content creates no directory and no file.
			if(!string.IsNullOrEmpty(fileContent))
			{
				//check to see if the path exists
				if(!Directory.Exists(path))
					Directory.CreateDirectory(path);

				FileStream fs = null;
				try
				{
					byte[] bytesOfFile = System.Text.Encoding.Default.GetBytes(fileContent);
					// FileMode.Create overwrites an existing file of the same name.
					fs = File.Open(path + "\\" + fileName, FileMode.Create, FileAccess.Write, FileShare.ReadWrite);
					fs.Write(bytesOfFile, 0, bytesOfFile.Length);
				}
				finally
				{
					if(fs != null)
					{
						fs.Close();
						fs.Dispose();
					}
				}
			}
		}

		#endregion
		
		#region Public Properties

		public static string ExecutablePath
		{
			get
			{
				string execDir = System.Windows.Forms.Application.ExecutablePath;

				string[] filePath = execDir.Split(Path.DirectorySeparatorChar);

				return execDir.Substring(0, execDir.Length - filePath[filePath.GetUpperBound(0)].Length - 1);
			}
		}
		#endregion

		#region Public Static Helper Methods
		
		/// <summary>
		/// Drops the last backslash-separated segment, e.g. "C:\a\b.sql" gives "C:\a".
		/// </summary>
		public static string GetPathFromFilePath(string filePath)
		{
			string[] fp = filePath.Split('\\');

			return fp.Length == 1 ? filePath : filePath.Substring(0, filePath.Length - fp[fp.GetUpperBound(0)].Length - 1);
		}

		/// <summary>
		/// Returns the whole string when it contains no backslash.
		/// </summary>
		public static string GetFileFromFilePath(string filePath)
		{
			string[] fp = filePath.Split('\\');

			return fp[fp.GetUpperBound(0)];
		}

		/// <summary>
		/// Strips a trailing ".rtf" first and then a trailing ".sql", so "x.sql.rtf" with "sql"
		/// gives "x.sql". The extension is passed without a dot.
		/// </summary>
		public static string AppendExtensionToFile(string fileName, string extension)
		{
			int rtfFileIndex = fileName.LastIndexOf(".rtf");

			if(rtfFileIndex > -1 && rtfFileIndex + 4 == fileName.Length)
				fileName = fileName.Remove(rtfFileIndex);

			int sqlFileIndex = fileName.LastIndexOf(".sql");

			if(sqlFileIndex > -1 && sqlFileIndex + 4 == fileName.Length)
				fileName = fileName.Remove(sqlFileIndex);

			return string.Format("{0}.{1}", fileName, extension);
		}

		public static string CreateSqlScript(EncryptedObject encObj, bool includeDrop) 
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder();

			if(includeDrop)
			{
				ServerObject serverObj = encObj.GetServerObject();
				sb.Append(serverObj.DataConnection.CreateDropObjectQuery(encObj));
				// A blank line separates the drop statement from the object body.
				sb.Append("\r\n\r\n");
			}

			sb.Append(encObj.DecryptedText);

			return sb.ToString();

		}

		/// <summary>
		/// encObj is used only for the drop statement, so it is not read when includeDrop is false.
		/// </summary>
		public static string CreateSqlScript(string fileContents, EncryptedObject encObj, bool includeDrop) 
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder();

			if(includeDrop)
			{
				ServerObject serverObj = encObj.GetServerObject();
				sb.Append(serverObj.DataConnection.CreateDropObjectQuery(encObj));
				sb.Append("\r\n\r\n");
			}

			sb.Append(fileContents);

			return sb.ToString();

		}
		#endregion
	}
}
