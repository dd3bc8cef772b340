using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using SDecryptHT.Enums;
using SDecryptHT.Objects;
using SQLDecryptor;
using SQLDecryptor.Helpers;
using Xunit;

namespace Tests
{
    public class HelperTests
    {
        /// <summary>
        /// The data of a server as the server file held it under the fixed all-zero key alone.
        /// </summary>
        private static string FixedKeyData(string data)
        {
            // Rijndael.Create defaults to a 128-bit block with CBC and PKCS7 padding. The result
            // is the padded UTF-16 record in Base64.
            Rijndael rijndael = Rijndael.Create();
            rijndael.Key = new byte[32];
            rijndael.IV = new byte[16];
            byte[] plain = Encoding.Unicode.GetBytes(data);
            return Convert.ToBase64String(rijndael.CreateEncryptor().TransformFinalBlock(plain, 0, plain.Length));
        }

        [Fact]
        public void SerializationHelperReadsBackTheSavedServers()
        {
            // A bar in the password checks that the record "instance|user|password" splits its
            // fields only at the first two bars.
            ServerObject first = new ServerObject("first,1433", "sa", "p|w");
            ServerObject second = new ServerObject("second", "", "");
            second.SqlVersionType = SqlVersionType.Enterprise;

            SerializationHelper.SerializeServers(new List<ServerObject>(new ServerObject[] { first, second }));
            List<ServerObject> servers = SerializationHelper.DeserializeServers();

            Assert.Equal(2, servers.Count);
            Assert.Equal("first,1433", servers[0].InstanceName);
            Assert.Equal("sa", servers[0].UserName);
            Assert.Equal("p|w", servers[0].Password);
            Assert.Equal("second", servers[1].ObjectName);
            Assert.Equal(SqlVersionType.Enterprise, servers[1].SqlVersionType);
            string serverFile = Path.Combine(FileHelper.ExecutablePath, "SqlDecryptor.sdf");
            // The saved file must not contain the record as the fixed key alone would encrypt it.
            Assert.DoesNotContain(FixedKeyData("first,1433|sa|p|w"), File.ReadAllText(serverFile));

            // A file saved under the fixed key alone is still read.
            Type serializedServer = typeof(SerializationHelper).GetNestedType("SerializedServer", BindingFlags.NonPublic);
            object saved = Activator.CreateInstance(serializedServer);
            serializedServer.GetField("InstanceName").SetValue(saved, "old");
            serializedServer.GetField("Data").SetValue(saved, FixedKeyData("old|sa|pw"));
            Array savedServers = Array.CreateInstance(serializedServer, 1);
            savedServers.SetValue(saved, 0);
            using (FileStream stream = File.Create(serverFile))
                new BinaryFormatter().Serialize(stream, savedServers);
            Assert.Equal("pw", SerializationHelper.DeserializeServers()[0].Password);
        }

        [Fact]
        public void EventLogHelperWritesToTheEventLogThenToTheFlatFile()
        {
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(folder);
            // The flat log file is written next to this path under the name checked below.
            EventLogHelper.FilePath = Path.Combine(folder, "SQLDecryptor.exe");
            string message = Guid.NewGuid().ToString();

            EventLogHelper.LogException(new Exception("event " + message), EventLogEntryType.Warning);
            // This is static configuration, so the finally block restores it for the tests that
            // follow.
            ConfigurationHelper.EventLogType = EventLogHelper.EventLogType.Flat_File;
            try
            {
                EventLogHelper.LogException(new Exception("flat " + message), EventLogEntryType.Error);
            }
            finally
            {
                ConfigurationHelper.EventLogType = EventLogHelper.EventLogType.Event_Log;
            }

            bool found = false;
            foreach (EventLogEntry entry in new EventLog(Constants.EventLogName).Entries)
                found |= entry.Message.Contains("Error: event " + message) && entry.EntryType == EventLogEntryType.Warning;
            Assert.True(found);
            Assert.Contains("Error: flat " + message, File.ReadAllText(Path.Combine(folder, "SQL_Decryptor_3.0.log")));
            Directory.Delete(folder, true);
        }

        [Fact]
        public void ConfigurationChangeReachesTheWordWrapItem()
        {
            StatusStrip statusStrip = new StatusStrip();
            foreach (string name in new string[] { "tsStatusText", "tsDecryptBar", "tsWordWrap", "tsPageCount" })
            {
                ToolStripStatusLabel item = new ToolStripStatusLabel();
                item.Name = name;
                statusStrip.Items.Add(item);
            }
            // Wrapping starts off, so setting it on later is a change the helper must pick up
            // after it was built.
            ConfigurationHelper.WrapDecryptorText = false;
            new StatusBarHelper(statusStrip);

            ConfigurationHelper.WrapDecryptorText = true;
            try
            {
                Assert.True(statusStrip.Items["tsWordWrap"].Enabled);
                Assert.Equal("Word wrap is on", statusStrip.Items["tsWordWrap"].ToolTipText);
            }
            finally
            {
                ConfigurationHelper.WrapDecryptorText = false;
            }
            Assert.Equal("Word wrap is off", statusStrip.Items["tsWordWrap"].ToolTipText);
        }

        [Fact]
        public void AddServerHelperReportsARefusedConnection()
        {
            // Binding and then stopping a listener yields a port nothing listens on, so the
            // connection is refused at once.
            TcpListener closed = new TcpListener(IPAddress.Loopback, 0);
            closed.Start();
            int port = ((IPEndPoint)closed.LocalEndpoint).Port;
            closed.Stop();
            AddServerHelper helper = new AddServerHelper();
            AddServerEventArgs received = null;
            ManualResetEvent done = new ManualResetEvent(false);
            helper.OnServerException += delegate(object sender, AddServerEventArgs args) { received = args; done.Set(); };

            // A 2-second timeout keeps the failure quick. The finally block puts back 15, as the
            // setting is static.
            ConfigurationHelper.DatabaseTimeout = 2;
            try
            {
                helper.ConnectServer(SqlVersionType.Express, "127.0.0.1," + port, "sa", "x");
                Assert.True(done.WaitOne(30000));
            }
            finally
            {
                ConfigurationHelper.DatabaseTimeout = 15;
            }
            Assert.IsType<System.Data.SqlClient.SqlException>(received.ConnectionError);
            Assert.Equal(InfoObjectType.Critical, received.ServerObject.InformationType);
            // IsWorking is polled while window messages are pumped, because it may clear only
            // after the exception event.
            Assert.True(Ui.WaitFor(delegate { return !helper.IsWorking; }));
        }

        [Fact]
        public void AddServerHelperAbortRaisesOnAbort()
        {
            // This listener accepts the TCP connection but never answers, so the connect attempt
            // hangs until it is aborted.
            TcpListener silent = new TcpListener(IPAddress.Loopback, 0);
            silent.Start();
            string instanceName = "127.0.0.1," + ((IPEndPoint)silent.LocalEndpoint).Port;
            AddServerHelper helper = new AddServerHelper();
            AddServerEventArgs aborted = null;
            bool failed = false;
            helper.OnAbort += delegate(object sender, AddServerEventArgs args) { aborted = args; };
            helper.OnServerException += delegate(object sender, AddServerEventArgs args) { failed = true; };

            helper.ConnectServer(SqlVersionType.Express, instanceName, "sa", "x");
            // The pause gives the connect attempt time to start before Abort is called.
            Thread.Sleep(300);
            helper.Abort();
            silent.Stop();

            // This is checked with no wait, so OnAbort must be raised before Abort returns.
            Assert.True(aborted.WasAborted);
            Assert.Equal(instanceName, aborted.ServerObject.InstanceName);
            Assert.False(helper.IsWorking);
            Assert.True(helper.IsAborted);
            Assert.False(failed);
        }

        [Fact]
        public void InfoTextHelperShowsInfoObjectsAndExceptions()
        {
            PictureBox pictureBox = new PictureBox();
            RichTextBox richTextBox = new RichTextBox();
            InfoTextHelper helper = new InfoTextHelper(pictureBox, richTextBox);
            RootObject database = new RootObject();
            database.InformationType = InfoObjectType.Warning;
            database.Message = "No access";
            database.Hyperlink = "http://localhost/help";

            helper.ShowInfoObject(database);
            Assert.NotNull(pictureBox.Image);
            Assert.StartsWith("No access", richTextBox.Text);
            // The hyperlink must appear in the text as an HTML anchor.
            Assert.Contains("<a href='http://localhost/help'>", richTextBox.Text);

            // An object with no message must show the default text in place of the previous one.
            helper.ShowInfoObject(new EncryptedObject());
            Assert.Equal("No additional information available.", richTextBox.Text);

            pictureBox.Image = null;
            helper.ShowGenericException(new InvalidOperationException("Broken"));
            Assert.NotNull(pictureBox.Image);
            Assert.Equal("Broken", richTextBox.Text);
        }

        [Fact]
        public void ListViewItemComparerOrdersBothWays()
        {
            ListViewItem alpha = new ListViewItem(new string[] { "", "alpha" });
            ListViewItem beta = new ListViewItem(new string[] { "", "beta" });
            beta.Checked = true;

            Assert.True(new ListViewItemComparer(1, SortOrder.Ascending).Compare(alpha, beta) < 0);
            Assert.True(new ListViewItemComparer(1, SortOrder.Descending).Compare(alpha, beta) > 0);
            // Both column 0 texts are empty, so this order can come only from the checked state:
            // unchecked sorts first when ascending.
            Assert.True(new ListViewItemComparer(0, SortOrder.Ascending).Compare(alpha, beta) < 0);
            Assert.True(new ListViewItemComparer(0, SortOrder.Descending).Compare(alpha, beta) > 0);
        }
    }
}
