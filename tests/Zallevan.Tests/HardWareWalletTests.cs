using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Xunit;
using Zallevan.BaseCores.Commons;
using Zallevan.BaseCores.Globals;
using Zallevan.BaseCores.Interfaces;
using Zallevan.BaseCores.Services;

namespace Zallevan.Tests
{
    /// <summary>
    /// L14: the hardware wallet over a serial port, against the device stand-in (stubs/WalletDevice) on a pseudo-terminal.
    /// The runner runs with LD_PRELOAD=bin/libptyport.so (build.sh), so that Mono's SerialPort opens a pseudo-terminal.
    /// </summary>
    public class HardWareWalletTests : IDisposable
    {
        [DllImport("libc")] static extern int posix_openpt(int flags);
        [DllImport("libc")] static extern int grantpt(int fd);
        [DllImport("libc")] static extern int unlockpt(int fd);
        [DllImport("libc")] static extern IntPtr ptsname(int fd);

        static readonly List<long> Idx = new List<long> { 0, 3 };
        readonly Process device;
        readonly string port;

        public HardWareWalletTests()
        {
            // The device publishes its port in this run's registry files, which this process reads too.
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(TestEnv.Init(), "registry"));
            string exe = Path.Combine(Path.GetDirectoryName(typeof(TestEnv).Assembly.Location), "Zallevan.WalletDevice.exe");
            device = Process.Start(new ProcessStartInfo("mono", exe) { UseShellExecute = false, RedirectStandardOutput = true });
            port = device.StandardOutput.ReadLine();
        }

        public void Dispose()
        {
            device.Kill();
            DynamicItems.UseRealHardWare = false;
            DynamicItems.HardWareWalletService = null;
        }

        [Fact]
        public void LookupFindsDeviceThatImportsSignsAndKeepsGateway()
        {
            DynamicItems.UseRealHardWare = true;
            DynamicItems.HardWareWalletService = null;
            IHardWareWalletService w = DynamicItems.HardWareWalletService;
            Assert.IsType<HardWareWalletService>(w);
            Assert.NotEmpty(w.GetDeviceGuid());
            string m = CoinBase.GetMemoryCode(0);
            Assert.True(w.SetNewMemoric(m, "pw"));
            // The software wallet of the same mnemonic (in memory while UseRealHardWare is set) has the same keys.
            var soft = new VirtualHardWareWalletService("");
            soft.SetNewMemoric(m, "pw");
            Assert.Equal(soft.GetMasterPubKey(), w.GetMasterPubKey());
            Assert.Equal(soft.SignatureTransaction("0a0b", "pw", Idx, "0@0"), w.SignatureTransaction("0a0b", "pw", Idx, "0@0"));

            var hw = (HardWareWalletService)w;
            Assert.True(hw.SetHardWareGateWayUserInfo(7, "127.0.0.1", 9000, "spk", 8));
            SetGateWayInfoRequest g = hw.GetHardWareGateWayUserInfo();
            Assert.Equal(new object[] { 7L, "127.0.0.1", "9000", "spk", 8L }, new object[] { g.merchanId, g.ip, g.port, g.sign_pubkey, g.userId });
            // a port read with no time limit (-1) waits for the device's answer
            Assert.Contains("\"request_id\":99", new SerialBase(port, -1).ReadPort(JsonConvert.SerializeObject(new GetDeviceGuidRequest { request_id = 99 })));
        }

        [Fact]
        public void SilentPortNoWalletWrongPasswordRefusedSecondWalletOnlyForced()
        {
            int silent = posix_openpt(0x102);
            grantpt(silent); unlockpt(silent);
            string name = Marshal.PtrToStringAnsi(ptsname(silent));
            var bytes = Task.Run(() => new SerialBase(name, 1000).ReadPort(new byte[] { 1 }));
            Assert.True(bytes.Wait(5000));
            Assert.Empty(bytes.Result);
            Assert.False(new HardWareWalletService(name).VerfiyIsHardWareWallet());
            // The port of a stopped device, still named in the registry.
            Assert.False(new HardWareWalletService("/dev/pts/999999").VerfiyIsHardWareWallet());

            var w = new HardWareWalletService(port);
            string other = CoinBase.GetMemoryCode(0);
            Assert.True(w.SetNewMemoric(CoinBase.GetMemoryCode(0), "pw"));
            string pub = w.GetMasterPubKey();
            Assert.False(w.VerifyPassWord("bad", false));
            Assert.Equal("", w.SignatureTransaction("0a0b", "bad", Idx, "0@0"));
            Assert.Equal("", w.GetCoinPrivk("0@0", 0, "bad"));
            Assert.Throws<Exception>(() => w.SetNewMemoric(other, "pw"));
            Assert.Equal(pub, w.GetMasterPubKey());
            Assert.True(w.SetNewMemoric(other, "pw", true));
            Assert.NotEqual(pub, w.GetMasterPubKey());
        }
    }
}
