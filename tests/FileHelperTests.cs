using System;
using System.IO;
using SDecryptHT.Objects;
using SQLDecryptor.Helpers;
using Xunit;

namespace Tests
{
    public class FileHelperTests : IClassFixture<SqlServerFixture>
    {
        private SqlServerFixture _sqlServer;

        public FileHelperTests(SqlServerFixture sqlServer)
        {
            _sqlServer = sqlServer;
        }

        private EncryptedObject DecryptedView()
        {
            ServerObject so = _sqlServer.Connect();
            // Find gives null when the Sales or vw_MonthlyTotals child is missing from the seed,
            // so the next step throws.
            EncryptedObject view = (EncryptedObject)so.Children.Find(delegate(SDecryptHT.IDecryptObject d) { return d.ObjectName == "Sales"; })
                .Children.Find(delegate(SDecryptHT.IDecryptObject o) { return o.ObjectName == "vw_MonthlyTotals"; });
            so.DataConnection.DecryptObject(view);
            return view;
        }

        [Fact]
        public void CreateFileWritesSqlAndRtfWithAndWithoutTheDropStatement()
        {
            EncryptedObject view = DecryptedView();
            // The folder does not exist yet, so CreateFile must create it.
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());

            FileHelper.CreateFile(view, FileHelper.FileType.SQL, folder, "plain.sql", false);
            FileHelper.CreateFile(view, FileHelper.FileType.SQL, folder, "drop.sql", true);
            FileHelper.CreateFile(view, FileHelper.FileType.RTF, folder, "drop.rtf", true);

            Assert.Equal(view.DecryptedText, File.ReadAllText(Path.Combine(folder, "plain.sql")));
            // The drop header is an OBJECT_ID check, a tab-indented DROP, GO and a blank line, all
            // with CRLF endings.
            Assert.Equal("IF OBJECT_ID(N'[vw_MonthlyTotals]') IS NOT NULL\r\n\tDROP VIEW [vw_MonthlyTotals]\r\nGO\r\n\r\n" + view.DecryptedText,
                         File.ReadAllText(Path.Combine(folder, "drop.sql")));
            string rtf = File.ReadAllText(Path.Combine(folder, "drop.rtf"));
            Assert.StartsWith(@"{\rtf1", rtf);
            Assert.Contains(@"\cf2 DROP\cf3 ", rtf);
            Directory.Delete(folder, true);
        }

        [Fact]
        public void SplitsPathsAndReplacesExtensions()
        {
            Assert.Equal(@"C:\out\scripts", FileHelper.GetPathFromFilePath(@"C:\out\scripts\proc.sql"));
            Assert.Equal("proc.sql", FileHelper.GetFileFromFilePath(@"C:\out\scripts\proc.sql"));
            Assert.Equal("proc.sql", FileHelper.GetFileFromFilePath("proc.sql"));
            Assert.Equal("proc.rtf", FileHelper.AppendExtensionToFile("proc.sql", "rtf"));
            Assert.Equal("proc.sql", FileHelper.AppendExtensionToFile("proc.rtf", "sql"));
            // An ending other than .sql or .rtf is kept, and the new extension is appended after
            // it.
            Assert.Equal("proc.sql.x.sql", FileHelper.AppendExtensionToFile("proc.sql.x", "sql"));
        }

        [Fact]
        public void ExecutablePathIsTheProgramsFolder()
        {
            Assert.Equal(Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath), FileHelper.ExecutablePath);
        }
    }
}
