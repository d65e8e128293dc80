using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Zallevan.BaseCores.Globals;

namespace Zallevan.Tests
{
    /// <summary>
    /// One data folder for the whole test run: the library keeps its paths and its SQLite connection in statics,
    /// so every test class calls Init() first and shares this folder.
    /// </summary>
    public static class TestEnv
    {
        private static readonly object sync = new object();
        private static string root;

        public static string Init()
        {
            lock (sync)
            {
                if (root != null) return root;
                root = Path.Combine(Path.GetTempPath(), "zallevan-tests-" + Guid.NewGuid().ToString("N"));
                StaticItems.ProgramPath = root;
                StaticItems.DataFactoryPath = Path.Combine(root, "DataFactory");
                StaticItems.WalletDataPath = Path.Combine(root, "WalletData");
                StaticItems.MerchantDataPath = Path.Combine(root, "MerchantData");
                Directory.CreateDirectory(StaticItems.DataFactoryPath);
                Directory.CreateDirectory(StaticItems.WalletDataPath);
                Directory.CreateDirectory(StaticItems.MerchantDataPath);
                DynamicItems.SqliteDbService.InitBaseTable();
                return root;
            }
        }

        /// <summary>Waits up to 15 s for done, then asserts it.</summary>
        public static void Until(Func<bool> done)
        {
            for (var end = DateTime.Now.AddSeconds(15); !done() && DateTime.Now < end;) System.Threading.Thread.Sleep(50);
            Xunit.Assert.True(done());
        }

        /// <summary>A free TCP port on 127.0.0.1.</summary>
        public static int FreePort()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }
    }
}
