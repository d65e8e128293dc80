using System;
using System.Collections.Generic;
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
                // the language texts the programs ship beside them
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "LanguageInfo.json"), Path.Combine(root, "LanguageInfo.json"));
                DynamicItems.SqliteDbService.InitBaseTable();
                return root;
            }
        }

        /// <summary>Waits up to seconds for done, then asserts it (unless told not to); whether it came.</summary>
        public static bool Until(Func<bool> done, int seconds = 15, bool assert = true)
        {
            for (var end = DateTime.Now.AddSeconds(seconds); !done() && DateTime.Now < end;) System.Threading.Thread.Sleep(50);
            if (assert) Xunit.Assert.True(done());
            return done();
        }

        /// <summary>Waits for a message box text or log line containing part, then asserts it; the line.</summary>
        public static string Said(List<string> messages, string part, int seconds = 15, bool assert = true)
        {
            string found = null;
            Until(() => { lock (messages) return (found = messages.Find(m => m.Contains(part))) != null; }, seconds, assert);
            return found;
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
