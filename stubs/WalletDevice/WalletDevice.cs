// Stand-in for the hardware wallet device on a serial port: opens a pseudo-terminal, publishes its name under
// HKLM\Hardware\DeviceMap\SerialComm and answers the JSON requests of Commons/SerialBase with framed replies, keys and
// signatures from CoinBase (the zallevan.dll stand-in) as the software wallet makes them. Start: mono bin/Zallevan.WalletDevice.exe [value name]
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using Microsoft.Win32;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Zallevan.BaseCores.Commons;

namespace Zallevan.WalletDevice
{
    /// <summary>The device: what it was told before, and its answer to each request (cmd is the request class name).</summary>
    public class Device
    {
        string guid = "", masterKey, password, updatePassword, gateway, merchant;
        bool locked;
        Dictionary<string, string> limits = new Dictionary<string, string>();

        public HardWareBaseResponse Answer(string json)
        {
            var res = new HardWareBaseResponse();
            try
            {
                JObject o = JObject.Parse(json);
                res.request_id = (int?)o["request_id"] ?? 0;
                res.content = Handle((string)o["cmd"], o, json);
            }
            catch (Exception e) { res.status = 1; res.content = e.Message; }
            return res;
        }

        string Handle(string cmd, JObject o, string json)
        {
            switch (cmd)
            {
                case "GetWalletInfoRequest": return JsonConvert.SerializeObject(new { guid, imported = masterKey != null, locked });
                case "GetDeviceGuidRequest": return guid;
                case "SetDeviceGuidRequest": guid = (string)o["guid"]; return "";
                case "SetMemoricRequest": return Import(CoinBase.GetMasterKeyBySeed(CoinBase.GetSeedByMemoryCode((string)o["mnemonic"])), o);
                case "SetMasterKeyRequest": return Import((string)o["privkey"], o);
                case "GetMasterPubKeyRequest": return CoinBase.GetMasterPubKeyByMasterPrivk(Key());
                case "GetCoinPubKeyRequest": { string c = Coin((int)o["cointype"]); return CoinBase.GetExPublicKeyByPrivk(Hardened(c), c); }
                case "GetSupportCoinRequest": Key(); return JsonConvert.SerializeObject(CoinBase.GetSupportCoins());
                case "VerfiyPassWordRequest":
                case "UpdateWalletRequest": Pwd(o); return "";
                case "ReSetPassWordRequest":
                    Key();
                    if ((string)o["oldpassword"] != password) throw new Exception("wrong password");
                    password = (string)o["newpassword"]; return "";
                case "GetAddressPrivKey":
                    {
                        Unlocked(o); string c = Coin((int)o["cointype"]);
                        return CoinBase.GetExportedPrivKeyByMKey(CoinBase.GetSubPrivKeyByPPrivk(Hardened(c), Convert.ToUInt32((string)o["path"]), c), c);
                    }
                case "SignTransactionRequest":
                    {
                        // Keys as the software wallet takes them: "0@31" derives as "0@0", exported and signed as itself.
                        Unlocked(o); string coin = (string)o["coin"], d = coin == "0@31" ? "0@0" : coin, h = Hardened(d);
                        string keys = string.Join(" ", o["path"].Select(p => CoinBase.GetExportedPrivKeyByMKey(CoinBase.GetSubPrivKeyByPPrivk(h, Convert.ToUInt32((long)p), d), coin)));
                        string tx = CoinBase.SignatureByPrivkeys((string)o["signtx"], keys, coin, (string)o["reserved"] ?? "");
                        if (string.IsNullOrEmpty(tx)) throw new Exception("signing failed");
                        return tx;
                    }
                case "LockRequest": locked = true; return "";
                case "DeblockRequest": locked = false; return "";
                case "SetGateWayInfoRequest": Key(); gateway = json; return "";
                case "GetGateWayInfoRequest": return gateway ?? throw new Exception("no gateway info");
                case "SetApplyLimitRequest": Key(); limits[(string)o["coin"]] = json; return "";
                case "SetMerchantInfoRequest": merchant = json; return "";
                case "GetMerchantInfoRequest": return merchant ?? throw new Exception("no merchant info");
            }
            throw new Exception("unknown request " + cmd);
        }

        /// <summary>Stores the key with both passwords; the rule on a second wallet is the library's (no force flag is sent).</summary>
        string Import(string key, JObject o)
        {
            CoinBase.GetMasterPubKeyByMasterPrivk(key);
            masterKey = key; password = (string)o["password"]; updatePassword = (string)o["updatepassword"];
            return "";
        }

        string Key() { return masterKey ?? throw new Exception("no wallet imported"); }

        /// <summary>type 1 checks the update password, 0 the normal one.</summary>
        void Pwd(JObject o)
        {
            Key();
            if ((string)o["password"] != ((int?)o["type"] == 1 ? updatePassword : password)) throw new Exception("wrong password");
        }

        void Unlocked(JObject o)
        {
            if (locked) throw new Exception("device locked");
            Pwd(o);
        }

        /// <summary>The apiCoinType a cointype stands for (GetRealApiCoinType backwards).</summary>
        static string Coin(int t) { return t == CoinBase.USDT ? "0@31" : t + "@" + t; }

        /// <summary>The coin's hardened child 0' under the coin master key, parent of the address keys.</summary>
        string Hardened(string c) { return CoinBase.GetSubPrivKeyByPPrivk(CoinBase.GetCoinMasterKeyByPrivk(Key(), c), 0x80000000, c); }
    }

    public static class Program
    {
        [DllImport("libc", SetLastError = true)] static extern int posix_openpt(int flags);
        [DllImport("libc")] static extern int grantpt(int fd);
        [DllImport("libc")] static extern int unlockpt(int fd);
        [DllImport("libc")] static extern IntPtr ptsname(int fd);
        [DllImport("libc", SetLastError = true)] static extern int open(string path, int flags);
        [DllImport("libc", SetLastError = true)] static extern IntPtr read(int fd, byte[] buf, IntPtr n);
        [DllImport("libc", SetLastError = true)] static extern IntPtr write(int fd, byte[] buf, IntPtr n);
        [DllImport("libc")] static extern int tcgetattr(int fd, byte[] termios);
        [DllImport("libc")] static extern void cfmakeraw(byte[] termios);
        [DllImport("libc")] static extern int tcsetattr(int fd, int when, byte[] termios);

        const int O_RDWR = 2, O_NOCTTY = 0x100;

        public static int Main(string[] args)
        {
            int m = posix_openpt(O_RDWR | O_NOCTTY);
            if (m < 0 || grantpt(m) != 0 || unlockpt(m) != 0) { Console.Error.WriteLine("no pseudo-terminal"); return 1; }
            string port = Marshal.PtrToStringAnsi(ptsname(m));
            // Raw line: no echo, no CR/LF translation of the binary frames.
            byte[] t = new byte[256];
            tcgetattr(m, t); cfmakeraw(t); tcsetattr(m, 0, t);
            // Holding the slave open keeps the line up between programs that open and close the port.
            int slave = open(port, O_RDWR | O_NOCTTY);
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey("Hardware\\DeviceMap\\SerialComm"))
                key.SetValue(args.Length > 0 ? args[0] : "ZallevanWallet", port);
            Console.WriteLine(port);
            Console.Out.Flush();

            Device device = new Device();
            List<byte> line = new List<byte>();
            byte[] buf = new byte[4096];
            while (true)
            {
                int n = (int)read(m, buf, (IntPtr)buf.Length);
                if (n <= 0) { Thread.Sleep(10); continue; }
                for (int i = 0; i < n; i++)
                {
                    if (buf[i] != (byte)'\n') { line.Add(buf[i]); continue; }
                    string req = Encoding.UTF8.GetString(line.ToArray()).Trim();
                    line.Clear();
                    if (req.Length == 0) continue;
                    byte[] payload = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(device.Answer(req)));
                    // Frame: 0xFC 0xFD, length (4 bytes little-endian), payload, 0xFE 0xFF.
                    byte[] frame = new byte[payload.Length + 8];
                    frame[0] = 0xFC; frame[1] = 0xFD;
                    BitConverter.GetBytes(payload.Length).CopyTo(frame, 2);
                    payload.CopyTo(frame, 6);
                    frame[frame.Length - 2] = 0xFE; frame[frame.Length - 1] = 0xFF;
                    write(m, frame, (IntPtr)frame.Length);
                }
            }
        }
    }
}
