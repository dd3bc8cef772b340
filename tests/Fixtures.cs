using System;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using SDecryptHT.Objects;
using SqlServerStub;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// The SQL Server stand-in, started in-process on a free loopback port.
    /// </summary>
    public class SqlServerFixture : IDisposable
    {
        public const string UserName = "decryptor";
        public const string Password = "Decrypt0r!";

        private TdsServer _server;

        public SqlServerFixture()
        {
            _server = new TdsServer(SeedFolder);
            // Port 0 lets the system pick a free port. Port then reads the one actually bound, so
            // parallel runs do not collide.
            _server.Start(IPAddress.Loopback, 0);
        }

        public static string SeedFolder
        {
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "seed"); }
        }

        public string InstanceName
        {
            // "host,port" is the form SQL Server clients take for a server on a given TCP port.
            get { return "127.0.0.1," + _server.Port; }
        }

        public ServerObject Connect()
        {
            ServerObject so = new ServerObject(InstanceName, UserName, Password);
            so.Connect();
            return so;
        }

        /// <summary>
        /// The CREATE statement of an object as its seed file holds it.
        /// </summary>
        public static string SeedText(string file, string objectName)
        {
            // A GO on a line of its own separates batches, as in the seed scripts. The Multiline
            // option makes ^ and $ match at each line.
            foreach (string batch in Regex.Split(File.ReadAllText(Path.Combine(SeedFolder, file)), @"^\s*GO\s*$", RegexOptions.Multiline))
            {
                if (batch.Trim().StartsWith("CREATE ") && batch.Contains("[" + objectName + "]"))
                    return batch.Trim();
            }
            throw new ArgumentException(objectName);
        }

        public void Dispose()
        {
            _server.Stop();
        }
    }

    public delegate bool Condition();

    public static class Ui
    {
        /// <summary>
        /// Pumps window messages until the condition holds or ten seconds pass.
        /// </summary>
        public static bool WaitFor(Condition condition)
        {
            DateTime end = DateTime.Now.AddSeconds(10);
            while (!condition() && DateTime.Now < end)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(20);
            }
            // The condition is checked once more after the loop, so a condition that becomes true
            // right at the deadline still counts.
            return condition();
        }
    }
}
