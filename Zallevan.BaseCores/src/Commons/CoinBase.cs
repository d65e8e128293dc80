/*
 * Maps coin identifiers to numeric codes and wraps a native wallet library for key derivation,
 * addresses, transaction building and signing. Callers pass coin strings shaped "first@second".
 * GetRealApiCoinType reads the first part and GetApiCoinType mostly the second, and each wrapper
 * picks one of them and adds a prefix value from GetPrePrivk or GetPreAddr before calling into the
 * library. Every wrapper that gets a string back calls the native function, copies the pointer
 * into a managed string with Methods.IntPtrToString, then releases it with FreeAlloc, and most
 * throw when the copy is empty. Keys flow from mnemonic to seed to master key to per-coin keys and
 * addresses, each step taking the string the previous one returned. Fixed tables answer the UI
 * questions: address prefix checks, icons, group numbers, and the coin list that GetNewCoinDatas
 * filters against the names the library reports.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Zallevan.BaseCores.Globals;
using Zallevan.BaseCores.Properties;

namespace Zallevan.BaseCores.Commons
{
    /// <summary>
    /// The class holds only constants and extern declarations, with no mutable fields, so calls
    /// share no state. The only required order is in the data: each derivation step needs the
    /// string returned by the step before it, and inside each wrapper the native buffer must be
    /// copied before it is freed.
    /// </summary>
    public static class CoinBase
    {
        #region 新币之后章节从code=500开始，避免以前的编号会有影响

        /// <summary>
        /// These codes are passed to the native library and are compared as "code@code" strings in
        /// GetCoinGroup and SignatureByPrivkeys. Changing a value changes what those calls and
        /// comparisons select.
        /// </summary>
        public const int BTC = 0;
        /// <summary>
        /// Testnet has no entry in the prefix, address-check, image or group tables, so it takes
        /// every default. That means private-key prefix 128, address prefix 0, the BTC icon and
        /// group 20000, and CoinLawfulAddressPreStr returns false for any address because no rule
        /// is set.
        /// </summary>
        public const int Testnet = 1;
        /// <summary>
        /// LTC is one of the few coins covered by every table. "2@2" is in group 10000, addresses
        /// must begin with L or M, and derivation uses private-key prefix 176 with address prefix
        /// 48.
        /// </summary>
        public const int LTC = 2;

        /// <summary>
        /// DOGE has prefix values (176 and 30) and the "D" address rule, but "3@3" is not among the
        /// GetCoinGroup strings. It therefore lands in group 20000, and GetCoinImage shows it with
        /// the BTC icon.
        /// </summary>
        public const int DOGE = 3;

        public const int RDD = 4;

        /// <summary>
        /// DSH ("5@5") is in group 10000 and requires an "X" address prefix, as XNE does. It is the
        /// only coin given private-key prefix 204 and address prefix 76.
        /// </summary>
        public const int DSH = 5;


        /// <summary>
        /// None of the codes from 6 through 59 is named in the prefix, address-check, image or
        /// group methods, so each of them takes the defaults. They reach the native library only as
        /// the integer resolved from the coin string.
        /// </summary>
        public const int PPC = 6;

        public const int NMC = 7;

        public const int FTC = 8;

        public const int XCP = 9;

        public const int BLK = 10;

        public const int NSR = 11;

        public const int NBT = 12;

        public const int MZC = 13;

        public const int VIA = 14;

        public const int XCH = 15;

        public const int RBY = 16;

        public const int GRS = 17;

        public const int DGC = 18;

        public const int CCN = 19;

        public const int DGB = 20;

        public const int OA = 21;

        public const int MONA = 22;

        public const int CLAM = 23;

        public const int XPM = 24;

        public const int NEOS = 25;

        public const int JBS = 26;

        public const int ZRC = 27;

        public const int VTC = 28;

        public const int NXT = 29;

        public const int BURST = 30;

        public const int MUE = 31;

        public const int ZOOM = 32;

        public const int VPN = 33;

        public const int CDN = 34;

        public const int SDC = 35;

        public const int PKB = 36;

        public const int PND = 37;

        public const int START = 38;

        public const int MOIN = 39;

        public const int EXP = 40;

        public const int EMC2 = 41;

        public const int DCR = 42;

        public const int XEM = 43;

        public const int PART = 44;

        public const int ARG = 45;

        public const int Lib = 46;

        public const int PC = 47;

        public const int SHR = 48;

        public const int GCR = 49;

        public const int NVC = 50;

        public const int AC = 51;

        public const int BTCD = 52;

        public const int DOPE = 53;

        public const int TPC = 54;

        public const int AIB = 55;

        public const int EDRC = 56;

        public const int SYS = 57;

        public const int SLR = 58;

        public const int SMLY = 59;

        /// <summary>
        /// ETH doubles as the code for every "60@..." string, because both resolvers return it as
        /// soon as the first part equals "60". Ethereum-style tokens therefore share ETH's code for
        /// keys, addresses, transactions and signing.
        /// </summary>
        public const int ETH = 60;

        /// <summary>
        /// ETC ("61@61") goes to group 10001 and needs a "0x" address. It is absent from
        /// GetPrePrivk and GetPreAddr, so it is derived with the defaults 128 and 0.
        /// </summary>
        public const int ETC = 61;

        public const int PSB = 62;

        public const int LDCN = 63;

        public const int OC = 64;

        public const int XBC = 65;

        public const int IOP = 66;

        public const int NXS = 67;

        public const int INSN = 68;

        public const int OK = 69;

        public const int BRIT = 70;

        public const int CMP = 71;

        public const int CRW = 72;

        public const int BELA = 73;

        public const int VASH = 74;

        public const int FJC = 75;

        public const int MIX = 76;

        public const int XVG = 77;

        public const int EFL = 78;

        public const int CLUB = 79;

        public const int RICHX = 80;

        public const int POT = 81;

        public const int QRK = 82;

        public const int TRC = 83;

        public const int GRC = 84;

        public const int AUR = 85;

        public const int IXC = 86;

        public const int NLG = 87;

        public const int BITB = 88;

        public const int BTA = 89;

        public const int XMY = 90;

        public const int BSD = 91;

        public const int UNO = 92;

        public const int MTR = 93;

        public const int GB = 94;

        public const int SHM = 95;

        public const int CRX = 96;

        public const int BIQ = 97;

        public const int EVO = 98;

        /// <summary>
        /// STO is listed in every table. "99@99" is in group 10000, addresses need a leading "S",
        /// and the prefix values are 176 for private keys and 63 for addresses.
        /// </summary>
        public const int STO = 99;

        public const int BIGUP = 100;

        public const int GAME = 101;

        public const int DLC = 102;

        public const int ZYD = 103;

        public const int DBIC = 104;

        public const int STRAT = 105;

        /// <summary>
        /// SH (106) and SH_1 (255) are separate codes with a row each in GetNewCoinDatas, and
        /// neither is used anywhere else in this class.
        /// </summary>
        public const int SH = 106;

        public const int MARS = 107;

        public const int UBQ = 108;

        public const int PTC = 109;

        public const int NRO = 110;

        public const int ARK = 111;

        public const int USC = 112;

        public const int THC = 113;

        public const int LINX = 114;

        public const int ECN = 115;

        public const int DNR = 116;

        public const int PINK = 117;

        public const int PIGGY = 118;

        public const int PIVX = 119;

        public const int FLASH = 120;

        public const int ZEN = 121;

        public const int PUT = 122;

        public const int ZNY = 123;

        public const int UNIFY = 124;

        public const int XST = 125;

        public const int BRK = 126;

        public const int VC = 127;

        public const int XMR = 128;

        public const int VOX = 129;

        public const int NAV = 130;

        public const int FCT = 131;

        public const int EC = 132;

        /// <summary>
        /// ZEC's address rule is the two-character prefix "t1", which is checked whole with
        /// StartsWith. Its prefix values are 128 and 35, and "133@133" sits in group 10000.
        /// </summary>
        public const int ZEC = 133;

        public const int LSK = 134;

        public const int STEEM = 135;

        public const int XZC = 136;

        /// <summary>
        /// SBTC (137) and SBTC_1 (8888) are different codes with their own rows. Neither appears in
        /// the prefix, image or group tables.
        /// </summary>
        public const int SBTC = 137;

        public const int Gift = 138;

        public const int RPT = 139;

        public const int LBC = 140;

        public const int KMD = 141;

        public const int BSQ = 142;

        public const int RIC = 143;

        /// <summary>
        /// XRP ("144@144") is the only string in group 10003, and its address rule is a lowercase
        /// "r". It has no prefix entries, so derivation uses the defaults 128 and 0.
        /// </summary>
        public const int XRP = 144;

        /// <summary>
        /// BCH is one of the two coins signed through SignSignature with the reserved argument.
        /// "145@145" is in group 10000, its only accepted address prefix is "1", and its prefix
        /// values match BTC's.
        /// </summary>
        public const int BCH = 145;

        public const int NEBL = 146;

        public const int ZCL = 147;

        public const int XLM = 148;

        public const int NLC2 = 149;

        public const int WHL = 150;

        public const int ERC = 151;

        public const int DMD = 152;

        public const int BTM = 153;

        public const int BIO = 154;

        public const int XWC = 155;

        public const int BTG = 156;

        public const int BTC2X = 157;

        public const int SSN = 158;

        public const int TOA = 159;

        public const int BTX = 160;

        public const int ACC = 161;

        /// <summary>
        /// BCO (162) is distinct from BCO_1 (5249353), and both appear as separate rows in the coin
        /// list.
        /// </summary>
        public const int BCO = 162;

        public const int ELLA = 163;

        public const int PIRL = 164;

        public const int XRB = 165;

        public const int VIVO = 166;

        public const int FRST = 167;

        public const int HNC = 168;

        public const int BUZZ = 169;

        public const int MBRS = 170;

        public const int HSR = 171;

        public const int HTML = 172;

        public const int ODN = 173;

        public const int ONX = 174;

        public const int RVN = 175;

        public const int GBX = 176;

        public const int BTCZ = 177;

        public const int POA = 178;

        public const int NYC = 179;

        public const int MXT = 180;

        public const int WC = 181;

        public const int MNX = 182;

        public const int BTCP = 183;

        public const int MUSIC = 184;

        public const int BCA = 185;

        public const int CRAVE = 186;

        public const int STAK = 187;

        public const int WBTC = 188;

        public const int LCH = 189;

        public const int EXCL = 190;

        public const int Lynx = 191;

        public const int LCC = 192;

        public const int XFE = 193;

        /// <summary>
        /// EOS ("194@194") is in group 10004 and accepts any address through the "anyPreStr"
        /// marker. Like BCH, it is signed through SignSignature rather than Signature.
        /// </summary>
        public const int EOS = 194;

        /// <summary>
        /// TRX has no address rule, image case or prefix values. GetCoinGroup counts only strings
        /// "195@x" with x other than "195", as group 10006, so "195@195" itself drops to 20000 and
        /// every TRX address fails CoinLawfulAddressPreStr.
        /// </summary>
        public const int TRX = 195;

        public const int KOBO = 196;

        public const int HUSH = 197;

        public const int BANANO = 198;

        public const int ETF = 199;

        public const int OMNI = 200;

        public const int BIFI = 201;

        public const int UFO = 202;

        public const int CNMC = 203;

        public const int NRG = 204;

        public const int RIN = 205;

        /// <summary>
        /// TEC ("206@206") is in group 10000. It shares DOGE's "D" rule and its prefix values 176
        /// and 30, and its image is reused for TECO.
        /// </summary>
        public const int TEC = 206;

        /// <summary>
        /// USDT is usually reached from "0@31" rather than "207@207". GetRealApiCoinType always
        /// maps "0@31" here, while GetApiCoinType does so only when sign is true.
        /// </summary>
        public const int USDT = 207;

        /// <summary>
        /// XNE ("208@208") is in group 10000, shares DSH's "X" address rule, and uses 176 and 75 as
        /// its prefix values.
        /// </summary>
        public const int XNE = 208;

        public const int BIS = 209;

        public const int NEET = 210;

        public const int BOPO = 211;

        /// <summary>
        /// The values jump from 211 to 215, and no constant uses 212 to 214. The codes that follow
        /// are spaced irregularly, so a new code cannot be taken as the last one plus one.
        /// </summary>
        public const int BOXY = 215;

        public const int BITG = 222;

        public const int ASK = 223;

        public const int SMART = 224;

        public const int XUEZ = 225;

        public const int VAR = 233;

        public const int NIM = 242;

        public const int UC = 247;

        /// <summary>
        /// The "_1" suffix separates a second coin with the same ticker. Its code differs from SH
        /// (106).
        /// </summary>
        public const int SH_1 = 255;

        public const int NANO = 256;

        public const int ZP = 258;

        public const int ZEST = 259;

        public const int NUKO = 299;

        public const int ARA = 312;

        public const int RAP = 321;

        public const int BLOCK = 328;

        public const int MEM = 333;

        public const int PHR = 444;

        /// <summary>
        /// TECO (506) uses the "0x" address rule, group 10001 for "506@506" and the TEC icon. It
        /// has no prefix entries, so key and address derivation use 128 and 0.
        /// </summary>
        public const int TECO = 506;

        /// <summary>
        /// CNYT ("509@509") is in group 10000, needs addresses starting with "C", and uses 176 and
        /// 28 as prefix values.
        /// </summary>
        public const int CNYT = 509;

        public const int KOTO = 510;

        public const int XRD = 512;

        /// <summary>
        /// CNT ("520@520") is in group 10001 with CNY and CND. None of the three has an address
        /// rule, an icon case or prefix values.
        /// </summary>
        public const int CNT = 520;

        /// <summary>
        /// CNY and CND use 2501 and 2502, out of numeric order with their neighbours. GetCoinGroup
        /// lists both strings explicitly.
        /// </summary>
        public const int CNY = 2501;

        /// <summary>
        /// CND follows CNY at 2502. GetCoinGroup matches "2502@2502" as an exact string and puts it
        /// in group 10001.
        /// </summary>
        public const int CND = 2502;

        /// <summary>
        /// Declaration order returns to ascending values here, after the two 25xx codes. Order has
        /// no effect, because only the value is ever passed or compared.
        /// </summary>
        public const int YAP = 528;

        public const int BCS = 555;

        public const int EAST = 625;

        public const int ACT = 666;

        public const int SSC = 668;

        public const int BTW = 777;

        public const int BEET = 800;

        public const int QVT = 808;

        public const int VET = 818;

        public const int CLO = 820;

        public const int ADF = 886;

        /// <summary>
        /// NEO (888) has its own icon in GetCoinImage but no prefix or group entry, and both of its
        /// list rows pass false for both flags.
        /// </summary>
        public const int NEO = 888;

        public const int LBTC = 998;

        public const int BCD = 999;

        public const int BTN = 1000;

        public const int BBC = 1111;

        public const int ETSC = 1128;

        public const int CDY = 1145;

        public const int DFC = 1337;

        public const int Taler = 1524;

        public const int BCX = 1688;

        public const int XTZ = 1729;

        public const int ADA = 1815;

        public const int VIPS = 1919;

        public const int XMX = 1977;

        public const int EGEM = 1987;

        public const int HODL = 1989;

        public const int POLIS = 1997;

        /// <summary>
        /// "2301@2301" is in group 10000, QTUM addresses must start with "Q", and its prefix values
        /// are 128 and 58.
        /// </summary>
        public const int QTUM = 2301;

        public const int ETP = 2302;

        /// <summary>
        /// DEO (3552) is declared before NAS (2718), so this part of the list is not sorted by
        /// value.
        /// </summary>
        public const int DEO = 3552;

        public const int NAS = 2718;

        public const int AXE = 4242;

        public const int BPA = 6666;

        public const int SAFE = 6688;

        public const int BTV = 7777;

        public const int BTQ = 8339;

        /// <summary>
        /// SBTC_1 (8888) is separate from SBTC (137), and each has its own list entry.
        /// </summary>
        public const int SBTC_1 = 8888;

        public const int BTP = 8999;

        public const int BTF = 9888;

        public const int ESN = 31102;

        public const int BTCS = 33878;

        /// <summary>
        /// RSK (37310) is a separate code from SBTC (137), even though SBTC's row carries the text
        /// "RSK".
        /// </summary>
        public const int RSK = 37310;

        public const int ORT = 88888;

        public const int WICC = 99999;

        /// <summary>
        /// The codes from here on are large but still within int range. kUSD (91927009) is the
        /// largest.
        /// </summary>
        public const int LAX = 1712144;

        public const int BCO_1 = 5249353;

        public const int WAN = 5718350;

        public const int WAVES = 5741564;

        /// <summary>
        /// This identifier keeps a lowercase first letter, and its row uses the same spelling. That
        /// spelling matters wherever names are compared as case-sensitive strings.
        /// </summary>
        public const int kUSD = 91927009;

        /// <summary>
        /// GCA, GCB, GCC, BTS and GX use 500 to 502, 507 and 508, following the region note that
        /// new coins start at 500. No code here may collide with an earlier one.
        /// </summary>
        public const int GCA = 500;

        /// <summary>
        /// GX (508) is declared between GCA and GCB although its value is higher. It shares GCA's
        /// "G" rule and its 176 and 38 prefix values, and "508@508" is in group 10000.
        /// </summary>
        public const int GX = 508;

        /// <summary>
        /// GCB differs from the other three coins in its family. Its addresses start with "B" and
        /// its address prefix is 25, while its private-key prefix stays 176.
        /// </summary>
        public const int GCB = 501;

        /// <summary>
        /// GCC matches GCA and GX in every table: the "G" rule, 176, 38, group 10000 and its own
        /// icon.
        /// </summary>
        public const int GCC = 502;

        /// <summary>
        /// BTS (507) accepts any address through "anyPreStr". GetPreAddr gives it 0, the same as
        /// the default, and "507@507" falls to group 20000 with the BTC icon.
        /// </summary>
        public const int BTS = 507;

        #endregion 新币之后章节从code=500开始，避免以前的编号会有影响

        #region DLL导入

        /// <summary>
        /// The bare file name is resolved by the normal Windows DLL search, starting with the
        /// application directory.
        /// </summary>
        const string dll_path = "zallevan.dll";

        /// <summary>
        /// 生成助记词
        /// </summary>
        /// <returns></returns>
        [System.Runtime.InteropServices.DllImport(dll_path, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        static extern IntPtr GetMnemonic(int lang);

        /// <summary>
        /// 获取种子
        /// </summary>
        /// <param name="mnemonic"></param>
        /// <returns></returns>
        [System.Runtime.InteropServices.DllImport(dll_path, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        static extern IntPtr GetSeed(string mnemonic);

        /// <summary>
        /// 根据种子获取顶级私钥
        /// </summary>
        /// <param name="seed"></param>
        /// <returns></returns>
        [System.Runtime.InteropServices.DllImport(dll_path, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        static extern IntPtr GetMasterKey(string seed);

        /// <summary>
        /// 根据私钥计算出公钥
        /// </summary>
        /// <param name="privkey"></param>
        /// <returns></returns>
        [System.Runtime.InteropServices.DllImport(dll_path, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        static extern IntPtr Priv2PubKey(string privkey);

        /// <summary>
        /// 通过顶级私钥和币种ID获取扩展私钥
        /// </summary>
        /// <param name="masterKey"></param>
        /// <param name="coin_type"></param>
        /// <returns></returns>
        [System.Runtime.InteropServices.DllImport(dll_path, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        static extern IntPtr GetExportedPrivKey(string masterKey, int coin_type, int prefix);

        /// <summary>
        /// 通过私钥获取币种顶级私钥
        /// </summary>
        /// <param name="privkey"></param>
        /// <param name="coin_type"></param>
        /// <returns></returns>
        [System.Runtime.InteropServices.DllImport(dll_path, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        static extern IntPtr GetCoinMasterKey(string privkey, int coin_type);

        /// <summary>
        /// 通过私钥获取币种地址
        /// </summary>
        /// <param name="privkey"></param>
        /// <param name="coin_type"></param>
        /// <param name="prefix"></param>
        /// <returns></returns>
        [System.Runtime.InteropServices.DllImport(dll_path, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        static extern IntPtr GetAddressUsePrivkey(string privkey, int coin_type, int prefix);

        /// <summary>
        /// 通过私钥获取公钥
        /// </summary>
        /// <param name="privkey"></param>
        /// <param name="coin_type"></param>
        /// <returns></returns>
        [System.Runtime.InteropServices.DllImport(dll_path, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        static extern IntPtr GetPublicKey(string privkey, int coin_type);

        /// <summary>
        /// 通过公钥获取地址
        /// </summary>
        /// <param name="pubkey"></param>
        /// <param name="coin_type"></param>
        /// <param name="prefix"></param>
        /// <returns></returns>
        [System.Runtime.InteropServices.DllImport(dll_path, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        static extern IntPtr GetAddressUsePublicKey(string pubkey, int coin_type, int prefix);

        /// <summary>
        /// 获取扩展的公钥
        /// </summary>
        /// <param name="privkey"></param>
        /// <param name="coin_type"></param>
        /// <returns></returns>
        [System.Runtime.InteropServices.DllImport(dll_path, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        static extern IntPtr GetExPublicKey(string privkey, int coin_type);

        /// <summary>
        /// 根据父私钥推算出子私钥
        /// </summary>
        /// <param name="pprivkey"></param>
        /// <param name="index"></param>
        /// <param name="coin_type"></param>
        /// <returns></returns>
        [System.Runtime.InteropServices.DllImport(dll_path, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        static extern IntPtr GetSubPrivKey(string pprivkey, uint index, int coin_type);

        /// <summary>
        /// 根据父公钥推算出子公钥
        /// </summary>
        /// <param name="ppubkey"></param>
        /// <param name="index"></param>
        /// <param name="coin_type"></param>
        /// <returns></returns>
        [System.Runtime.InteropServices.DllImport(dll_path, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        static extern IntPtr GetPubSubPubKey(string ppubkey, long index, int coin_type);

        /// <summary>
        /// 根据顶级私钥推算出子公钥
        /// </summary>
        /// <param name="pprivkey"></param>
        /// <param name="index"></param>
        /// <param name="coin_type"></param>
        /// <returns></returns>
        [System.Runtime.InteropServices.DllImport(dll_path, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        static extern IntPtr GetPrivSubPubKey(string pprivkey, uint index, int coin_type);

        /// <summary>
        /// 离线签名
        /// </summary>
        /// <param name="tx"></param>
        /// <param name="privkeys"></param>
        /// <param name="coin_type"></param>
        /// <returns></returns>
        [System.Runtime.InteropServices.DllImport(dll_path, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        static extern IntPtr Signature(string tx, string privkeys, int coin_type);

        /// <summary>
        /// 部分币种特有离线签名
        /// </summary>
        /// <param name="tx"></param>
        /// <param name="privkeys"></param>
        /// <param name="coin_type"></param>
        /// <param name="reserved"></param>
        /// <returns></returns>
        [System.Runtime.InteropServices.DllImport(dll_path, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        static extern IntPtr SignSignature(string tx, string privkeys, int coin_type, string reserved);

        /// <summary>
        /// 离线KS签名
        /// </summary>
        /// <param name="tx"></param>
        /// <param name="ks_file"></param>
        /// <param name="pass"></param>
        /// <param name="coin_type"></param>
        /// <returns></returns>
        [System.Runtime.InteropServices.DllImport(dll_path, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        static extern IntPtr SignatureByKS(string tx, string ks_file, string pass, int coin_type);

        /// <summary>
        /// 创建待签交易
        /// </summary>
        /// <param name="tx_json_str"></param>
        /// <param name="coin_type"></param>
        /// <returns></returns>
        [System.Runtime.InteropServices.DllImport(dll_path, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        static extern IntPtr NewTransaction(string tx_json_str, int coin_type);

        /// <summary>
        /// 验证地址
        /// </summary>
        /// <param name="addr"></param>
        /// <param name="coin_type"></param>
        /// <returns></returns>
        [System.Runtime.InteropServices.DllImport(dll_path, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        static extern bool VerifyAddress(string addr, int coin_type);

        /// <summary>
        /// 释放内存
        /// </summary>
        /// <param name="ptr"></param>
        [System.Runtime.InteropServices.DllImport(dll_path, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        static extern void FreeAlloc(IntPtr ptr);

        /// <summary>
        /// 获取支持交易的币种列表
        /// </summary>
        /// <returns></returns>
        [System.Runtime.InteropServices.DllImport(dll_path, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        static extern IntPtr GetSupportedCoins();

        #endregion DLL导入

        #region 币种业务总方法

        /// <summary>
        /// 任意币种地址前缀查询
        /// </summary>
        /// <param name="apiCoinType"></param>
        /// <param name="address"></param>
        /// <returns></returns>
        public static bool CoinLawfulAddressPreStr(string apiCoinType, string address, out string rightPreStr)
        {
            // An unknown coin leaves this empty, and the method then returns false for any
            // address.
            rightPreStr = "";
            // The coin comes from the first part of the string, so "0@31" resolves to USDT and
            // "60@<token>" resolves to ETH.
            int coinType = GetRealApiCoinType(apiCoinType);
            // The result starts false and is only ever set to true. A coin with no rule, or an
            // address matching no alternative, therefore returns false.
            bool isright = false;
            // These ifs do not stop at the first match. If two lines tested the same code, the
            // later assignment would win.
            if (coinType == CoinBase.BTC) { rightPreStr = "1或3"; }
            // BCH accepts only "1". A "3..." address passes for BTC or USDT but fails here for
            // BCH.
            if (coinType == CoinBase.BCH) { rightPreStr = "1"; }
            // TEC and DOGE share the single-letter rule "D". Only the uppercase letter passes,
            // because the later StartsWith is case-sensitive.
            if (coinType == CoinBase.TEC) { rightPreStr = "D"; }
            if (coinType == CoinBase.DOGE) { rightPreStr = "D"; }
            // "L或M" is the only rule besides "1或3" with two alternatives, so both "L..." and
            // "M..." addresses pass for LTC.
            if (coinType == CoinBase.LTC) { rightPreStr = "L或M"; }

            // XNE and DSH both require "X", so this check alone cannot tell their addresses apart.
            if (coinType == CoinBase.XNE) { rightPreStr = "X"; }

            // GCA, GX and GCC all require "G", and GCB alone requires "B".
            if (coinType == CoinBase.GCA) { rightPreStr = "G"; }
            if (coinType == CoinBase.GX) { rightPreStr = "G"; }
            if (coinType == CoinBase.GCB) { rightPreStr = "B"; }

            // STO addresses must start with "S".
            if (coinType == CoinBase.STO) { rightPreStr = "S"; }//以S开头的币种，合法性地址输入
            // This rule is reached for "0@31", and for any other string whose second part is "31"
            // and first part is not "60". It takes the same "1或3" rule as BTC.
            if (coinType == CoinBase.USDT) { rightPreStr = "1或3"; }
            if (coinType == CoinBase.GCC) { rightPreStr = "G"; }

            // Every "60@..." token resolves to ETH and so to "0x". An address written with an
            // uppercase "0X" fails the case-sensitive test.
            if (coinType == CoinBase.ETH) { rightPreStr = "0x"; }
            if (coinType == CoinBase.DSH) { rightPreStr = "X"; }
            if (coinType == CoinBase.QTUM) { rightPreStr = "Q"; }
            if (coinType == CoinBase.ETC) { rightPreStr = "0x"; }
            // ZEC's rule is two characters long. "t1..." passes, while "t3..." or "zs..." fails.
            if (coinType == CoinBase.ZEC) { rightPreStr = "t1"; }
            // TECO shares the "0x" rule with ETH and ETC, while TEC, whose icon it reuses, uses
            // "D".
            if (coinType == CoinBase.TECO) { rightPreStr = "0x"; }

            // CNYT needs a leading uppercase "C". No other coin uses that letter here.
            if (coinType == CoinBase.CNYT) { rightPreStr = "C"; }

            // "anyPreStr" is a marker, not a prefix. It makes any address pass, including an empty
            // one.
            if (coinType == CoinBase.EOS) { rightPreStr = "anyPreStr"; }

            // XRP's rule is a lowercase "r", so an address starting with "R" fails.
            if (coinType == CoinBase.XRP) { rightPreStr = "r"; }
            // BTS shares the EOS marker rather than having a prefix of its own.
            if (coinType == CoinBase.BTS) { rightPreStr = "anyPreStr"; }

            //判断是否符合前缀
            if (rightPreStr != "")
            {
                // The marker is tested before splitting, so it is never treated as a literal
                // prefix.
                if (rightPreStr == "anyPreStr")
                {
                    // The address is never read on this path, so even a null address returns true.
                    isright = true;
                }
                else
                {
                    // Alternatives are separated by the full-width '或'. "1或3" gives ["1", "3"],
                    // and "L或M" gives ["L", "M"].
                    string[] preStrAry = rightPreStr.Split('或');
                    // ToList copies the split array, and the loop tests every alternative in
                    // order. For example, "0@31" with "3Abc" resolves to USDT and the rule "1或3",
                    // which splits into "1" and "3". The first test fails and the second passes.
                    foreach (string s in preStrAry.ToList())
                    {
                        // StartsWith here is culture-sensitive and case-sensitive. A null address
                        // throws NullReferenceException on this line whenever a prefix rule
                        // exists.
                        if (address.StartsWith(s))
                        {
                            // The loop does not break, so the result is true if any alternative
                            // matches.
                            isright = true;
                        }
                    }
                }
            }
            // TRX, NEO and any coin without a rule reach this point with isright still false,
            // whatever the address is.
            return isright;
        }

        /// <summary>
        /// 获取各种私钥的前缀
        /// </summary>
        /// <param name="mainCoinType"></param>
        /// <returns></returns>
        public static int GetPrePrivk(int mainCoinType)
        {
            // The returned value is passed to the native library as the prefix argument of
            // GetExportedPrivKey.
            if (mainCoinType == CoinBase.BTC) { return 128; }
            // Each test returns at once and the codes are distinct, so the order of these lines
            // does not change any result. BCH shares BTC's 128.
            if (mainCoinType == CoinBase.BCH) { return 128; }
            // The value 176 is shared by ten coins here: TEC, DOGE, LTC, XNE, GCB, GCA, GX, GCC,
            // STO and CNYT.
            if (mainCoinType == CoinBase.TEC) { return 176; }
            // DSH is the only coin with 204.
            if (mainCoinType == CoinBase.DSH) { return 204; }
            if (mainCoinType == CoinBase.DOGE) { return 176; }
            if (mainCoinType == CoinBase.LTC) { return 176; }

            // QTUM uses 128, the same value the default returns.
            if (mainCoinType == CoinBase.QTUM) { return 128; }

            // GetExportedPrivKeyByMKey resolves "0@31" without sign, so it asks for BTC's value,
            // not this one. Both are 128, so the exported key does not depend on which code is
            // used.
            if (mainCoinType == CoinBase.USDT) { return 128; }
            if (mainCoinType == CoinBase.XNE) { return 176; }
            // ZEC is listed with 128, the same as the default, so removing it would not change its
            // result.
            if (mainCoinType == CoinBase.ZEC) { return 128; }

            if (mainCoinType == CoinBase.GCB) { return 176; }
            if (mainCoinType == CoinBase.GCA) { return 176; }
            if (mainCoinType == CoinBase.GX) { return 176; }
            if (mainCoinType == CoinBase.GCC) { return 176; }

            if (mainCoinType == CoinBase.STO) { return 176; }

            // CNYT is the last explicit entry. ETH, ETC, TECO, XRP, EOS, TRX and BTS are not
            // listed and fall through to the default below.
            if (mainCoinType == CoinBase.CNYT) { return 176; }


            // Any coin not listed gets the same prefix value as BTC, BCH, QTUM, USDT and ZEC.
            return 128;
        }

        /// <summary>
        /// The returned value is passed as the prefix argument of the native address calls.
        /// </summary>
        public static int GetPreAddr(int mainCoinType)
        {
            // As in GetPrePrivk, each test returns immediately on distinct codes, so a new coin
            // needs one line anywhere in this list.
            if (mainCoinType == CoinBase.BTC) { return 0; }
            if (mainCoinType == CoinBase.BCH) { return 0; }
            // TEC and DOGE share 30, just as they share 176 for private keys and the "D" address
            // rule.
            if (mainCoinType == CoinBase.TEC) { return 30; }
            // DSH's 76 and XNE's 75 differ by one, even though both coins use the "X" address
            // rule.
            if (mainCoinType == CoinBase.DSH) { return 76; }
            if (mainCoinType == CoinBase.DOGE) { return 30; }
            // LTC uses 48 here and 176 in GetPrePrivk.
            if (mainCoinType == CoinBase.LTC) { return 48; }

            // QTUM uses 58 here and the BTC-equal 128 for private keys.
            if (mainCoinType == CoinBase.QTUM) { return 58; }

            // GetAddressByPrivk and GetAddressByPubKey resolve "0@31" without sign, so they ask
            // for BTC's 0. This entry gives the same value when a caller passes 207 directly.
            if (mainCoinType == CoinBase.USDT) { return 0; }
            if (mainCoinType == CoinBase.XNE) { return 75; }
            // ZEC's 35 is paired with the "t1" address rule checked in CoinLawfulAddressPreStr.
            if (mainCoinType == CoinBase.ZEC) { return 35; }

            // GCB's 25 is the only value in its family that differs from 38, which matches its
            // separate "B" address rule.
            if (mainCoinType == CoinBase.GCB) { return 25; }
            if (mainCoinType == CoinBase.GCA) { return 38; }
            if (mainCoinType == CoinBase.GX) { return 38; }
            if (mainCoinType == CoinBase.GCC) { return 38; }

            // STO uses 63 here and 176 for private keys.
            if (mainCoinType == CoinBase.STO) { return 63; }
            // BTS is listed here but not in GetPrePrivk, so its private-key prefix comes from that
            // method's default.
            if (mainCoinType == CoinBase.BTS) { return 0; }
            // CNYT uses 28 here and 176 for private keys.
            if (mainCoinType == CoinBase.CNYT) { return 28; }


            // Unlisted coins get 0, the same value as BTC.
            return 0;
        }

        /// <summary>
        /// 币种代码
        /// </summary>
        /// <param name="apiCoinType"></param>
        /// <returns></returns>
        public static int GetRealApiCoinType(string apiCoinType)
        {
            // The type string is "first@second". Index 0 is read first, and index 1 is only read
            // when index 0 is not "60". A string without '@' that does not start the check with
            // "60" therefore throws IndexOutOfRangeException here. The split keeps empty parts, so
            // "@" gives two empty strings.
            string[] coinAry = apiCoinType.Split('@');
            // Any string whose first part is "60" maps to ETH, whatever follows the '@'. That is
            // why token entries such as "60@<anything>" all share the ETH code.
            if (coinAry[0] == "60")
            {
                // Only the exact first part "60" matches. "600@600" or "6688@6688" goes on to the
                // other branches.
                return CoinBase.ETH;
            }
            else if (coinAry[1] == "31")
            {
                // Any second part "31" becomes USDT here, whatever the first part is, so "0@31"
                // and "5@31" both give 207.
                return CoinBase.USDT;
            }
            else
            {

                // The result is the first part parsed as an int, so "2@2" gives 2 and "145@145"
                // gives 145. A non-numeric first part throws FormatException, and a value beyond
                // int range throws OverflowException.
                return Convert.ToInt32(coinAry[0]);
            }
        }

        /// <summary>
        /// 币种头像
        /// </summary>
        /// <param name="apiCoinType"></param>
        /// <returns></returns>
        public static Image GetCoinImage(string apiCoinType)
        {
            // The switch uses the first part of the string, so "0@31" shows the USDT icon.
            switch (GetRealApiCoinType(apiCoinType))
            {
                // Case labels must be distinct constants, so adding a case whose code duplicates
                // another would stop this switch from compiling.
                case BTC: return Resources.BTC;
                case BCH: return Resources.BCH;
                case EOS: return Resources.eos;
                case ETC: return Resources.etc;
                // Every "60@..." string lands here. Only the exact "60@60" gets the ETH icon, and
                // anything else is shown as a token.
                case ETH:
                    {
                        // The comparison is exact and ordinal, so "60@060" or "60@60 " with a
                        // trailing space gets the token image.
                        if (apiCoinType == "60@60") return Resources.eth;
                        return Resources.TOKEN;
                    }
                // "2@2" resolves to LTC and gets its own icon.
                case LTC: return Resources.ltc;
                // NEO has an icon here, although both of its row flags in GetNewCoinDatas are
                // false.
                case NEO: return Resources.neo;
                case QTUM: return Resources.QTUM;
                case XRP: return Resources.xrp;
                // "133@133" resolves to ZEC here. ZEC is also one of the group 10000 strings.
                case ZEC: return Resources.ZEC;
                case DSH:
                    {
                        return Resources.dash;
                    }
                case TEC: return Resources.TEC;
                // "0@31" and "207@207" both resolve to USDT and get this image.
                case USDT: return Resources.usdt;
                case XNE: return Resources.XNE;
                // STO's icon pairs with its full table coverage elsewhere in the class.
                case STO: return Resources.sto;

                // GCA, GX, GCB and GCC each have their own image, unlike TECO, which borrows
                // TEC's.
                case GCA: return Resources.GCA;
                case GX: return Resources.GX;
                case GCB: return Resources.GCB;
                case GCC: return Resources.GCC;

                // TECO reuses the TEC image.
                case TECO: return Resources.TEC;
                // CNYT is the last explicit case. TRX, CNT, CNY, CND and BTS are not listed and
                // fall to the default.
                case CNYT: return Resources.CNYT;

                // Unknown coins, including Testnet, fall back to the BTC icon.
                default: return Resources.BTC;
            }
        }

        /// <summary>
        /// 取得币种分类
        /// </summary>
        /// <returns></returns>
        public static int GetCoinGroup(string apiCoinType)
        {
            // Matching is on the exact string, so "2@2" is grouped but "2@02" or " 2@2" falls to
            // 20000. The earlier branches win, which matters for any string that would match more
            // than one.
            int coinGroup;
            // These fourteen strings are BTC, TEC, LTC, BCH, XNE, STO, GCB, GCA, GCC, DSH, QTUM,
            // ZEC, GX and CNYT, each written as code@code.
            if (
                apiCoinType == "0@0"
                || apiCoinType == "206@206"
                || apiCoinType == "2@2"
                || apiCoinType == "145@145"
                || apiCoinType == "208@208"
                || apiCoinType == "99@99"
                || apiCoinType == "501@501"
                || apiCoinType == "500@500"
                || apiCoinType == "502@502"
                || apiCoinType == "5@5" || apiCoinType == "2301@2301" || apiCoinType == "133@133" || apiCoinType == "508@508" || apiCoinType == "509@509"
                )
            {
                // Group 10000 is set only when one of the fourteen exact strings above matches.
                coinGroup = 10000;
                //主流币
            }
            else if (
                apiCoinType == "61@61"
                || apiCoinType.StartsWith("60")
                || apiCoinType == "506@506"
                || apiCoinType == "520@520"
                || apiCoinType == "2501@2501" || apiCoinType == "2502@2502"
                )
            {
                // This branch uses StartsWith("60") rather than the '@' split of the resolvers.
                // Any string beginning with those two characters lands here, including "60@60",
                // "60@<token>", "6688@6688" and "600@600".
                coinGroup = 10001;
                //合约币
            }
            else if (
                apiCoinType == "0@31"
            )
            {
                // "0@31" matches only as this exact string. "5@31", which GetRealApiCoinType also
                // maps to USDT, falls to 20000.
                coinGroup = 10002;
                //比特币离地固定资产
            }
            else if (
                apiCoinType == "144@144"
                )
            {
                // Only the exact XRP string reaches 10003.
                coinGroup = 10003;
            }
            else if (
                apiCoinType == "194@194"
                )
            {
                // Only the exact EOS string reaches 10004.
                coinGroup = 10004;
            }
            else if (apiCoinType.StartsWith("195@") && apiCoinType != "195@195")
            {
                // "195@TXyz", and even "195@" with nothing after the '@', get 10006. A null input
                // has already thrown at the StartsWith in the second branch.
                coinGroup = 10006;
                //波场合约币(TRC20)
            }
            else
            {
                // Every string not matched above, including malformed ones, gets 20000. This
                // method never throws on a non-null input.
                coinGroup = 20000;
                //其他币
            }

            // No branch assigns 10005, so the possible results are 10000 to 10004, 10006 and
            // 20000.
            return coinGroup;
        }

        /// <summary>
        /// 取得全部已存在币种
        /// </summary>
        /// <returns></returns>
        public static List<CoinData> GetNewCoinDatas(bool InitChecked = false)
        {
            //按顺序显示
            List<CoinData> allCoins = new List<CoinData>();
            // The two branches list the same coins in the same order and differ only in the second
            // boolean. The display order of the result follows this order, so new coins must be
            // added to both branches at matching positions.
            if (InitChecked)
            {
                // Each row passes two flags, a name, the code constant, a longer name and an empty
                // string. BTC opens the list and is one of the 23 rows per branch whose first flag
                // is true.
                allCoins.Add(new CoinData(true, true, "BTC", CoinBase.BTC, "Bitcoin", ""));
                // Testnet passes false for both flags in both branches.
                allCoins.Add(new CoinData(false, false, "Testnet", CoinBase.Testnet, "Testnet (all coins)", ""));
                // LTC is the first row after BTC with its first flag true.
                allCoins.Add(new CoinData(true, true, "LTC", CoinBase.LTC, "Litecoin", ""));
                allCoins.Add(new CoinData(false, false, "DOGE", CoinBase.DOGE, "Dogecoin", ""));
                allCoins.Add(new CoinData(false, false, "RDD", CoinBase.RDD, "Reddcoin", ""));
                // DSH's longer name differs from its short name, while for several later coins the
                // two strings are identical.
                allCoins.Add(new CoinData(true, true, "DSH", CoinBase.DSH, "Dash (ex Darkcoin)", ""));
                allCoins.Add(new CoinData(false, false, "PPC", CoinBase.PPC, "Peercoin", ""));
                allCoins.Add(new CoinData(false, false, "NMC", CoinBase.NMC, "Namecoin", ""));
                allCoins.Add(new CoinData(false, false, "FTC", CoinBase.FTC, "Feathercoin", ""));
                allCoins.Add(new CoinData(false, false, "XCP", CoinBase.XCP, "Counterparty", ""));
                allCoins.Add(new CoinData(false, false, "BLK", CoinBase.BLK, "Blackcoin", ""));
                allCoins.Add(new CoinData(false, false, "NSR", CoinBase.NSR, "NuShares", ""));
                allCoins.Add(new CoinData(false, false, "NBT", CoinBase.NBT, "NuBits", ""));
                allCoins.Add(new CoinData(false, false, "MZC", CoinBase.MZC, "Mazacoin", ""));
                allCoins.Add(new CoinData(false, false, "VIA", CoinBase.VIA, "Viacoin", ""));
                allCoins.Add(new CoinData(false, false, "XCH", CoinBase.XCH, "ClearingHouse", ""));
                allCoins.Add(new CoinData(false, false, "RBY", CoinBase.RBY, "Rubycoin", ""));
                allCoins.Add(new CoinData(false, false, "GRS", CoinBase.GRS, "Groestlcoin", ""));
                allCoins.Add(new CoinData(false, false, "DGC", CoinBase.DGC, "Digitalcoin", ""));
                allCoins.Add(new CoinData(false, false, "CCN", CoinBase.CCN, "Cannacoin", ""));
                allCoins.Add(new CoinData(false, false, "DGB", CoinBase.DGB, "DigiByte", ""));
                allCoins.Add(new CoinData(false, false, "OA", CoinBase.OA, "Open Assets", ""));
                allCoins.Add(new CoinData(false, false, "MONA", CoinBase.MONA, "Monacoin", ""));
                allCoins.Add(new CoinData(false, false, "CLAM", CoinBase.CLAM, "Clams", ""));
                allCoins.Add(new CoinData(false, false, "XPM", CoinBase.XPM, "Primecoin", ""));
                allCoins.Add(new CoinData(false, false, "NEOS", CoinBase.NEOS, "Neoscoin", ""));
                allCoins.Add(new CoinData(false, false, "JBS", CoinBase.JBS, "Jumbucks", ""));
                allCoins.Add(new CoinData(false, false, "ZRC", CoinBase.ZRC, "ziftrCOIN", ""));
                allCoins.Add(new CoinData(false, false, "VTC", CoinBase.VTC, "Vertcoin", ""));
                allCoins.Add(new CoinData(false, false, "NXT", CoinBase.NXT, "NXT", ""));
                allCoins.Add(new CoinData(false, false, "BURST", CoinBase.BURST, "Burst", ""));
                allCoins.Add(new CoinData(false, false, "MUE", CoinBase.MUE, "MonetaryUnit", ""));
                allCoins.Add(new CoinData(false, false, "ZOOM", CoinBase.ZOOM, "Zoom", ""));
                allCoins.Add(new CoinData(false, false, "VPN", CoinBase.VPN, "Vpncoin", ""));
                allCoins.Add(new CoinData(false, false, "CDN", CoinBase.CDN, "Canada eCoin", ""));
                allCoins.Add(new CoinData(false, false, "SDC", CoinBase.SDC, "ShadowCash", ""));
                allCoins.Add(new CoinData(false, false, "PKB", CoinBase.PKB, "ParkByte", ""));
                allCoins.Add(new CoinData(false, false, "PND", CoinBase.PND, "Pandacoin", ""));
                allCoins.Add(new CoinData(false, false, "START", CoinBase.START, "StartCOIN", ""));
                allCoins.Add(new CoinData(false, false, "MOIN", CoinBase.MOIN, "MOIN", ""));
                allCoins.Add(new CoinData(false, false, "EXP", CoinBase.EXP, "Expanse", ""));
                allCoins.Add(new CoinData(false, false, "EMC2", CoinBase.EMC2, "Einsteinium", ""));
                allCoins.Add(new CoinData(false, false, "DCR", CoinBase.DCR, "Decred", ""));
                allCoins.Add(new CoinData(false, false, "XEM", CoinBase.XEM, "NEM", ""));
                allCoins.Add(new CoinData(false, false, "PART", CoinBase.PART, "Particl", ""));
                allCoins.Add(new CoinData(false, false, "ARG", CoinBase.ARG, "Argentum", ""));
                allCoins.Add(new CoinData(false, false, "Lib", CoinBase.Lib, "Libertas", ""));
                allCoins.Add(new CoinData(false, false, "PC", CoinBase.PC, "Posw coin", ""));
                allCoins.Add(new CoinData(false, false, "SHR", CoinBase.SHR, "Shreeji", ""));
                allCoins.Add(new CoinData(false, false, "GCR", CoinBase.GCR, "Global Currency Reserve (GCRcoin)", ""));
                allCoins.Add(new CoinData(false, false, "NVC", CoinBase.NVC, "Novacoin", ""));
                allCoins.Add(new CoinData(false, false, "AC", CoinBase.AC, "Asiacoin", ""));
                allCoins.Add(new CoinData(false, false, "BTCD", CoinBase.BTCD, "Bitcoindark", ""));
                allCoins.Add(new CoinData(false, false, "DOPE", CoinBase.DOPE, "Dopecoin", ""));
                allCoins.Add(new CoinData(false, false, "TPC", CoinBase.TPC, "Templecoin", ""));
                allCoins.Add(new CoinData(false, false, "AIB", CoinBase.AIB, "AIB", ""));
                allCoins.Add(new CoinData(false, false, "EDRC", CoinBase.EDRC, "EDRCoin", ""));
                allCoins.Add(new CoinData(false, false, "SYS", CoinBase.SYS, "Syscoin", ""));
                allCoins.Add(new CoinData(false, false, "SLR", CoinBase.SLR, "Solarcoin", ""));
                allCoins.Add(new CoinData(false, false, "SMLY", CoinBase.SMLY, "Smileycoin", ""));
                // ETH has a single row. "60@..." token strings have no rows here, although
                // GetApiCoinType, GetCoinImage and GetCoinGroup all handle them.
                allCoins.Add(new CoinData(true, true, "ETH", CoinBase.ETH, "Ether", ""));
                allCoins.Add(new CoinData(true, true, "ETC", CoinBase.ETC, "Ether Classic", ""));
                allCoins.Add(new CoinData(false, false, "PSB", CoinBase.PSB, "Pesobit", ""));
                allCoins.Add(new CoinData(false, false, "LDCN", CoinBase.LDCN, "Landcoin", ""));
                allCoins.Add(new CoinData(false, false, "OC", CoinBase.OC, "Open Chain", ""));
                allCoins.Add(new CoinData(false, false, "XBC", CoinBase.XBC, "Bitcoinplus", ""));
                allCoins.Add(new CoinData(false, false, "IOP", CoinBase.IOP, "Internet of People", ""));
                allCoins.Add(new CoinData(false, false, "NXS", CoinBase.NXS, "Nexus", ""));
                allCoins.Add(new CoinData(false, false, "INSN", CoinBase.INSN, "InsaneCoin", ""));
                allCoins.Add(new CoinData(false, false, "OK", CoinBase.OK, "OKCash", ""));
                allCoins.Add(new CoinData(false, false, "BRIT", CoinBase.BRIT, "BritCoin", ""));
                allCoins.Add(new CoinData(false, false, "CMP", CoinBase.CMP, "Compcoin", ""));
                allCoins.Add(new CoinData(false, false, "CRW", CoinBase.CRW, "Crown", ""));
                allCoins.Add(new CoinData(false, false, "BELA", CoinBase.BELA, "BelaCoin", ""));
                allCoins.Add(new CoinData(false, false, "VASH", CoinBase.VASH, "Virtual Cash the new version of Vpncoin", ""));
                allCoins.Add(new CoinData(false, false, "FJC", CoinBase.FJC, "FujiCoin", ""));
                allCoins.Add(new CoinData(false, false, "MIX", CoinBase.MIX, "MIX", ""));
                allCoins.Add(new CoinData(false, false, "XVG", CoinBase.XVG, "Verge", ""));
                allCoins.Add(new CoinData(false, false, "EFL", CoinBase.EFL, "Electronic Gulden", ""));
                allCoins.Add(new CoinData(false, false, "CLUB", CoinBase.CLUB, "ClubCoin", ""));
                allCoins.Add(new CoinData(false, false, "RICHX", CoinBase.RICHX, "RichCoin", ""));
                allCoins.Add(new CoinData(false, false, "POT", CoinBase.POT, "Potcoin", ""));
                allCoins.Add(new CoinData(false, false, "QRK", CoinBase.QRK, "Quarkcoin", ""));
                allCoins.Add(new CoinData(false, false, "TRC", CoinBase.TRC, "Terracoin", ""));
                allCoins.Add(new CoinData(false, false, "GRC", CoinBase.GRC, "Gridcoin", ""));
                allCoins.Add(new CoinData(false, false, "AUR", CoinBase.AUR, "Auroracoin", ""));
                allCoins.Add(new CoinData(false, false, "IXC", CoinBase.IXC, "IXCoin", ""));
                allCoins.Add(new CoinData(false, false, "NLG", CoinBase.NLG, "Gulden", ""));
                allCoins.Add(new CoinData(false, false, "BITB", CoinBase.BITB, "BitBean", ""));
                allCoins.Add(new CoinData(false, false, "BTA", CoinBase.BTA, "Bata", ""));
                allCoins.Add(new CoinData(false, false, "XMY", CoinBase.XMY, "Myriadcoin", ""));
                allCoins.Add(new CoinData(false, false, "BSD", CoinBase.BSD, "BitSend", ""));
                allCoins.Add(new CoinData(false, false, "UNO", CoinBase.UNO, "Unobtanium", ""));
                allCoins.Add(new CoinData(false, false, "MTR", CoinBase.MTR, "MasterTrader", ""));
                allCoins.Add(new CoinData(false, false, "GB", CoinBase.GB, "GoldBlocks", ""));
                allCoins.Add(new CoinData(false, false, "SHM", CoinBase.SHM, "Saham", ""));
                allCoins.Add(new CoinData(false, false, "CRX", CoinBase.CRX, "Chronos", ""));
                allCoins.Add(new CoinData(false, false, "BIQ", CoinBase.BIQ, "Ubiquoin", ""));
                allCoins.Add(new CoinData(false, false, "EVO", CoinBase.EVO, "Evotion", ""));
                // Apart from ETH and ETC, STO is the only row between codes 60 and 133 whose first
                // flag is true.
                allCoins.Add(new CoinData(true, true, "STO", CoinBase.STO, "SaveTheOcean", ""));
                allCoins.Add(new CoinData(false, false, "BIGUP", CoinBase.BIGUP, "BigUp", ""));
                allCoins.Add(new CoinData(false, false, "GAME", CoinBase.GAME, "GameCredits", ""));
                allCoins.Add(new CoinData(false, false, "DLC", CoinBase.DLC, "Dollarcoins", ""));
                allCoins.Add(new CoinData(false, false, "ZYD", CoinBase.ZYD, "Zayedcoin", ""));
                allCoins.Add(new CoinData(false, false, "DBIC", CoinBase.DBIC, "Dubaicoin", ""));
                allCoins.Add(new CoinData(false, false, "STRAT", CoinBase.STRAT, "Stratis", ""));
                // SH here and SH_1 further down have separate codes (106 and 255) and separate
                // rows.
                allCoins.Add(new CoinData(false, false, "SH", CoinBase.SH, "Shilling", ""));
                allCoins.Add(new CoinData(false, false, "MARS", CoinBase.MARS, "MarsCoin", ""));
                allCoins.Add(new CoinData(false, false, "UBQ", CoinBase.UBQ, "Ubiq", ""));
                allCoins.Add(new CoinData(false, false, "PTC", CoinBase.PTC, "Pesetacoin", ""));
                allCoins.Add(new CoinData(false, false, "NRO", CoinBase.NRO, "Neurocoin", ""));
                allCoins.Add(new CoinData(false, false, "ARK", CoinBase.ARK, "ARK", ""));
                allCoins.Add(new CoinData(false, false, "USC", CoinBase.USC, "UltimateSecureCashMain", ""));
                allCoins.Add(new CoinData(false, false, "THC", CoinBase.THC, "Hempcoin", ""));
                allCoins.Add(new CoinData(false, false, "LINX", CoinBase.LINX, "Linx", ""));
                allCoins.Add(new CoinData(false, false, "ECN", CoinBase.ECN, "Ecoin", ""));
                allCoins.Add(new CoinData(false, false, "DNR", CoinBase.DNR, "Denarius", ""));
                allCoins.Add(new CoinData(false, false, "PINK", CoinBase.PINK, "Pinkcoin", ""));
                allCoins.Add(new CoinData(false, false, "PIGGY", CoinBase.PIGGY, "PiggyCoin", ""));
                allCoins.Add(new CoinData(false, false, "PIVX", CoinBase.PIVX, "Pivx", ""));
                allCoins.Add(new CoinData(false, false, "FLASH", CoinBase.FLASH, "Flashcoin", ""));
                allCoins.Add(new CoinData(false, false, "ZEN", CoinBase.ZEN, "Zencash", ""));
                allCoins.Add(new CoinData(false, false, "PUT", CoinBase.PUT, "Putincoin", ""));
                allCoins.Add(new CoinData(false, false, "ZNY", CoinBase.ZNY, "BitZeny", ""));
                allCoins.Add(new CoinData(false, false, "UNIFY", CoinBase.UNIFY, "Unify", ""));
                allCoins.Add(new CoinData(false, false, "XST", CoinBase.XST, "StealthCoin", ""));
                allCoins.Add(new CoinData(false, false, "BRK", CoinBase.BRK, "Breakout Coin", ""));
                allCoins.Add(new CoinData(false, false, "VC", CoinBase.VC, "Vcash", ""));
                allCoins.Add(new CoinData(false, false, "XMR", CoinBase.XMR, "Monero", ""));
                allCoins.Add(new CoinData(false, false, "VOX", CoinBase.VOX, "Voxels", ""));
                allCoins.Add(new CoinData(false, false, "NAV", CoinBase.NAV, "NavCoin", ""));
                allCoins.Add(new CoinData(false, false, "FCT", CoinBase.FCT, "Factom Factoids", ""));
                allCoins.Add(new CoinData(false, false, "EC", CoinBase.EC, "Factom Entry Credits", ""));
                // ZEC is flagged true and sits among rows that are otherwise all false.
                allCoins.Add(new CoinData(true, true, "ZEC", CoinBase.ZEC, "Zcash", ""));
                allCoins.Add(new CoinData(false, false, "LSK", CoinBase.LSK, "Lisk", ""));
                allCoins.Add(new CoinData(false, false, "STEEM", CoinBase.STEEM, "Steem", ""));
                allCoins.Add(new CoinData(false, false, "XZC", CoinBase.XZC, "ZCoin", ""));
                // The longer name here is "RSK", while the row for the RSK constant (37310) says
                // "RSK Testnet". The two rows carry different codes.
                allCoins.Add(new CoinData(false, false, "SBTC", CoinBase.SBTC, "RSK", ""));
                allCoins.Add(new CoinData(false, false, "Gift", CoinBase.Gift, "Giftblock", ""));
                allCoins.Add(new CoinData(false, false, "RPT", CoinBase.RPT, "RealPointCoin", ""));
                allCoins.Add(new CoinData(false, false, "LBC", CoinBase.LBC, "LBRY Credits", ""));
                allCoins.Add(new CoinData(false, false, "KMD", CoinBase.KMD, "Komodo", ""));
                allCoins.Add(new CoinData(false, false, "BSQ", CoinBase.BSQ, "bisq Token", ""));
                allCoins.Add(new CoinData(false, false, "RIC", CoinBase.RIC, "Riecoin", ""));
                // XRP and the next row, BCH, both pass true for both flags in this branch.
                allCoins.Add(new CoinData(true, true, "XRP", CoinBase.XRP, "Ripple", ""));
                allCoins.Add(new CoinData(true, true, "BCH", CoinBase.BCH, "Bitcoin Cash", ""));
                allCoins.Add(new CoinData(false, false, "NEBL", CoinBase.NEBL, "Neblio", ""));
                allCoins.Add(new CoinData(false, false, "ZCL", CoinBase.ZCL, "ZClassic", ""));
                allCoins.Add(new CoinData(false, false, "XLM", CoinBase.XLM, "Stellar Lumens", ""));
                allCoins.Add(new CoinData(false, false, "NLC2", CoinBase.NLC2, "NoLimitCoin2", ""));
                allCoins.Add(new CoinData(false, false, "WHL", CoinBase.WHL, "WhaleCoin", ""));
                allCoins.Add(new CoinData(false, false, "ERC", CoinBase.ERC, "EuropeCoin", ""));
                allCoins.Add(new CoinData(false, false, "DMD", CoinBase.DMD, "Diamond", ""));
                allCoins.Add(new CoinData(false, false, "BTM", CoinBase.BTM, "Bytom", ""));
                allCoins.Add(new CoinData(false, false, "BIO", CoinBase.BIO, "Biocoin", ""));
                allCoins.Add(new CoinData(false, false, "XWC", CoinBase.XWC, "Whitecoin", ""));
                allCoins.Add(new CoinData(false, false, "BTG", CoinBase.BTG, "Bitcoin Gold", ""));
                allCoins.Add(new CoinData(false, false, "BTC2X", CoinBase.BTC2X, "Bitcoin 2x", ""));
                allCoins.Add(new CoinData(false, false, "SSN", CoinBase.SSN, "SuperSkynet", ""));
                allCoins.Add(new CoinData(false, false, "TOA", CoinBase.TOA, "TOACoin", ""));
                allCoins.Add(new CoinData(false, false, "BTX", CoinBase.BTX, "Bitcore", ""));
                allCoins.Add(new CoinData(false, false, "ACC", CoinBase.ACC, "Adcoin", ""));
                // BCO here and BCO_1 near the end of the list are separate codes.
                allCoins.Add(new CoinData(false, false, "BCO", CoinBase.BCO, "Bridgecoin", ""));
                allCoins.Add(new CoinData(false, false, "ELLA", CoinBase.ELLA, "Ellaism", ""));
                allCoins.Add(new CoinData(false, false, "PIRL", CoinBase.PIRL, "Pirl", ""));
                allCoins.Add(new CoinData(false, false, "XRB", CoinBase.XRB, "RaiBlocks", ""));
                allCoins.Add(new CoinData(false, false, "VIVO", CoinBase.VIVO, "Vivo", ""));
                allCoins.Add(new CoinData(false, false, "FRST", CoinBase.FRST, "Firstcoin", ""));
                allCoins.Add(new CoinData(false, false, "HNC", CoinBase.HNC, "Helleniccoin", ""));
                allCoins.Add(new CoinData(false, false, "BUZZ", CoinBase.BUZZ, "BUZZ", ""));
                allCoins.Add(new CoinData(false, false, "MBRS", CoinBase.MBRS, "Ember", ""));
                allCoins.Add(new CoinData(false, false, "HSR", CoinBase.HSR, "Hcash", ""));
                allCoins.Add(new CoinData(false, false, "HTML", CoinBase.HTML, "HTMLCOIN", ""));
                allCoins.Add(new CoinData(false, false, "ODN", CoinBase.ODN, "Obsidian", ""));
                allCoins.Add(new CoinData(false, false, "ONX", CoinBase.ONX, "OnixCoin", ""));
                allCoins.Add(new CoinData(false, false, "RVN", CoinBase.RVN, "Ravencoin", ""));
                allCoins.Add(new CoinData(false, false, "GBX", CoinBase.GBX, "GoByte", ""));
                allCoins.Add(new CoinData(false, false, "BTCZ", CoinBase.BTCZ, "BitcoinZ", ""));
                allCoins.Add(new CoinData(false, false, "POA", CoinBase.POA, "Poa", ""));
                allCoins.Add(new CoinData(false, false, "NYC", CoinBase.NYC, "NewYorkCoin", ""));
                allCoins.Add(new CoinData(false, false, "MXT", CoinBase.MXT, "MarteXcoin", ""));
                allCoins.Add(new CoinData(false, false, "WC", CoinBase.WC, "Wincoin", ""));
                allCoins.Add(new CoinData(false, false, "MNX", CoinBase.MNX, "Minexcoin", ""));
                allCoins.Add(new CoinData(false, false, "BTCP", CoinBase.BTCP, "Bitcoin Private", ""));
                allCoins.Add(new CoinData(false, false, "MUSIC", CoinBase.MUSIC, "Musicoin", ""));
                allCoins.Add(new CoinData(false, false, "BCA", CoinBase.BCA, "Bitcoin Atom", ""));
                allCoins.Add(new CoinData(false, false, "CRAVE", CoinBase.CRAVE, "Crave", ""));
                allCoins.Add(new CoinData(false, false, "STAK", CoinBase.STAK, "STRAKS", ""));
                allCoins.Add(new CoinData(false, false, "WBTC", CoinBase.WBTC, "World Bitcoin", ""));
                allCoins.Add(new CoinData(false, false, "LCH", CoinBase.LCH, "LiteCash", ""));
                allCoins.Add(new CoinData(false, false, "EXCL", CoinBase.EXCL, "ExclusiveCoin", ""));
                allCoins.Add(new CoinData(false, false, "Lynx", CoinBase.Lynx, "Lynx", ""));
                allCoins.Add(new CoinData(false, false, "LCC", CoinBase.LCC, "LitecoinCash", ""));
                allCoins.Add(new CoinData(false, false, "XFE", CoinBase.XFE, "Feirm", ""));
                // EOS and TRX are the only flagged rows between codes 145 and 206.
                allCoins.Add(new CoinData(true, true, "EOS", CoinBase.EOS, "EOS", ""));
                allCoins.Add(new CoinData(true, true, "TRX", CoinBase.TRX, "Tron", ""));
                allCoins.Add(new CoinData(false, false, "KOBO", CoinBase.KOBO, "Kobocoin", ""));
                allCoins.Add(new CoinData(false, false, "HUSH", CoinBase.HUSH, "HUSH", ""));
                allCoins.Add(new CoinData(false, false, "BANANO", CoinBase.BANANO, "Bananos", ""));
                allCoins.Add(new CoinData(false, false, "ETF", CoinBase.ETF, "ETF", ""));
                allCoins.Add(new CoinData(false, false, "OMNI", CoinBase.OMNI, "Omni", ""));
                allCoins.Add(new CoinData(false, false, "BIFI", CoinBase.BIFI, "BitcoinFile", ""));
                allCoins.Add(new CoinData(false, false, "UFO", CoinBase.UFO, "Uniform Fiscal Object", ""));
                allCoins.Add(new CoinData(false, false, "CNMC", CoinBase.CNMC, "Cryptonodes", ""));
                allCoins.Add(new CoinData(false, false, "NRG", CoinBase.NRG, "Energi", ""));
                allCoins.Add(new CoinData(false, false, "RIN", CoinBase.RIN, "Ringo", ""));
                // TEC's row passes "TEC" in both name positions in both branches.
                allCoins.Add(new CoinData(true, true, "TEC", CoinBase.TEC, "TEC", ""));
                allCoins.Add(new CoinData(true, true, "XNE", CoinBase.XNE, "XNE", ""));
                allCoins.Add(new CoinData(false, false, "BIS", CoinBase.BIS, "Bismuth", ""));
                allCoins.Add(new CoinData(false, false, "NEET", CoinBase.NEET, "NEETCOIN", ""));
                allCoins.Add(new CoinData(false, false, "BOPO", CoinBase.BOPO, "BopoChain", ""));
                allCoins.Add(new CoinData(false, false, "BOXY", CoinBase.BOXY, "BoxyCoin", ""));
                allCoins.Add(new CoinData(false, false, "BITG", CoinBase.BITG, "Bitcoin Green", ""));
                allCoins.Add(new CoinData(false, false, "ASK", CoinBase.ASK, "AskCoin", ""));
                allCoins.Add(new CoinData(false, false, "SMART", CoinBase.SMART, "Smartcash", ""));
                allCoins.Add(new CoinData(false, false, "XUEZ", CoinBase.XUEZ, "XUEZ", ""));
                allCoins.Add(new CoinData(false, false, "VAR", CoinBase.VAR, "Varda", ""));
                allCoins.Add(new CoinData(false, false, "NIM", CoinBase.NIM, "Nimiq", ""));
                allCoins.Add(new CoinData(false, false, "UC", CoinBase.UC, "Ulord", ""));
                allCoins.Add(new CoinData(false, false, "SH_1", CoinBase.SH_1, "SmartHoldem", ""));
                allCoins.Add(new CoinData(false, false, "NANO", CoinBase.NANO, "Bitcoin Nano", ""));
                allCoins.Add(new CoinData(false, false, "ZP", CoinBase.ZP, "Zen Protocol", ""));
                allCoins.Add(new CoinData(false, false, "ZEST", CoinBase.ZEST, "Zest", ""));
                allCoins.Add(new CoinData(false, false, "NUKO", CoinBase.NUKO, "Nekonium", ""));
                allCoins.Add(new CoinData(false, false, "ARA", CoinBase.ARA, "Aura", ""));
                allCoins.Add(new CoinData(false, false, "RAP", CoinBase.RAP, "Rapture", ""));
                allCoins.Add(new CoinData(false, false, "BLOCK", CoinBase.BLOCK, "Blocknet", ""));
                allCoins.Add(new CoinData(false, false, "MEM", CoinBase.MEM, "MemCoin", ""));
                allCoins.Add(new CoinData(false, false, "PHR", CoinBase.PHR, "Phore", ""));
                // TECO is placed by position between PHR and CNYT, not next to TEC.
                allCoins.Add(new CoinData(true, true, "TECO", CoinBase.TECO, "TECO", ""));
                allCoins.Add(new CoinData(true, true, "CNYT", CoinBase.CNYT, "CNYT", ""));
                allCoins.Add(new CoinData(false, false, "KOTO", CoinBase.KOTO, "Koto", ""));
                allCoins.Add(new CoinData(false, false, "XRD", CoinBase.XRD, "Radiant", ""));
                // CNY and CND follow CNT directly, although their codes 2501 and 2502 are far
                // larger than the neighbouring 520 and 528.
                allCoins.Add(new CoinData(true, true, "CNT", CoinBase.CNT, "CNT", ""));
                allCoins.Add(new CoinData(true, true, "CNY", CoinBase.CNY, "CNY", ""));
                allCoins.Add(new CoinData(true, true, "CND", CoinBase.CND, "CND", ""));
                allCoins.Add(new CoinData(false, false, "YAP", CoinBase.YAP, "Yapstone", ""));
                allCoins.Add(new CoinData(false, false, "BCS", CoinBase.BCS, "Bitcoin Smart", ""));
                allCoins.Add(new CoinData(false, false, "EAST", CoinBase.EAST, "Eastcoin", ""));
                allCoins.Add(new CoinData(false, false, "ACT", CoinBase.ACT, "Achain", ""));
                allCoins.Add(new CoinData(false, false, "SSC", CoinBase.SSC, "SelfSell", ""));
                allCoins.Add(new CoinData(false, false, "BTW", CoinBase.BTW, "Bitcoin World", ""));
                allCoins.Add(new CoinData(false, false, "BEET", CoinBase.BEET, "Beetle Coin", ""));
                allCoins.Add(new CoinData(false, false, "QVT", CoinBase.QVT, "Qvolta", ""));
                allCoins.Add(new CoinData(false, false, "VET", CoinBase.VET, "VeChain Token", ""));
                allCoins.Add(new CoinData(false, false, "CLO", CoinBase.CLO, "Callisto", ""));
                allCoins.Add(new CoinData(false, false, "ADF", CoinBase.ADF, "AD Token", ""));
                // NEO keeps both flags false even though GetCoinImage has a NEO icon.
                allCoins.Add(new CoinData(false, false, "NEO", CoinBase.NEO, "NEO", ""));
                allCoins.Add(new CoinData(false, false, "LBTC", CoinBase.LBTC, "Lightning Bitcoin", ""));
                allCoins.Add(new CoinData(false, false, "BCD", CoinBase.BCD, "Bitcoin Diamond", ""));
                allCoins.Add(new CoinData(false, false, "BTN", CoinBase.BTN, "Bitcoin New", ""));
                allCoins.Add(new CoinData(false, false, "BBC", CoinBase.BBC, "Big Bitcoin", ""));
                allCoins.Add(new CoinData(false, false, "ETSC", CoinBase.ETSC, "Ethereum Social", ""));
                allCoins.Add(new CoinData(false, false, "CDY", CoinBase.CDY, "Bitcoin Candy", ""));
                allCoins.Add(new CoinData(false, false, "DFC", CoinBase.DFC, "Defcoin", ""));
                allCoins.Add(new CoinData(false, false, "Taler", CoinBase.Taler, "Taler", ""));
                allCoins.Add(new CoinData(false, false, "BCX", CoinBase.BCX, "BitcoinX", ""));
                allCoins.Add(new CoinData(false, false, "XTZ", CoinBase.XTZ, "Tezos", ""));
                allCoins.Add(new CoinData(false, false, "ADA", CoinBase.ADA, "Cardano", ""));
                allCoins.Add(new CoinData(false, false, "VIPS", CoinBase.VIPS, "VIPSTARCOIN", ""));
                allCoins.Add(new CoinData(false, false, "XMX", CoinBase.XMX, "Xuma", ""));
                allCoins.Add(new CoinData(false, false, "EGEM", CoinBase.EGEM, "EtherGem", ""));
                allCoins.Add(new CoinData(false, false, "HODL", CoinBase.HODL, "HOdlcoin", ""));
                allCoins.Add(new CoinData(false, false, "POLIS", CoinBase.POLIS, "Polis", ""));
                // QTUM is the only flagged row among the codes from 555 to kUSD.
                allCoins.Add(new CoinData(true, true, "QTUM", CoinBase.QTUM, "QTUM", ""));
                allCoins.Add(new CoinData(false, false, "ETP", CoinBase.ETP, "Metaverse", ""));
                allCoins.Add(new CoinData(false, false, "DEO", CoinBase.DEO, "Destocoin", ""));
                allCoins.Add(new CoinData(false, false, "NAS", CoinBase.NAS, "Nebulas", ""));
                allCoins.Add(new CoinData(false, false, "AXE", CoinBase.AXE, "Axe", ""));
                allCoins.Add(new CoinData(false, false, "BPA", CoinBase.BPA, "Bitcoin Pizza", ""));
                allCoins.Add(new CoinData(false, false, "SAFE", CoinBase.SAFE, "SAFE", ""));
                allCoins.Add(new CoinData(false, false, "BTV", CoinBase.BTV, "Bitvote", ""));
                allCoins.Add(new CoinData(false, false, "BTQ", CoinBase.BTQ, "BitcoinQuark", ""));
                // SBTC_1 carries 8888, not SBTC's 137.
                allCoins.Add(new CoinData(false, false, "SBTC_1", CoinBase.SBTC_1, "Super Bitcoin", ""));
                allCoins.Add(new CoinData(false, false, "BTP", CoinBase.BTP, "Bitcoin Pay", ""));
                allCoins.Add(new CoinData(false, false, "BTF", CoinBase.BTF, "Bitcoin Faith", ""));
                allCoins.Add(new CoinData(false, false, "ESN", CoinBase.ESN, "EtherSocial Network", ""));
                allCoins.Add(new CoinData(false, false, "BTCS", CoinBase.BTCS, "Bitcoin Stake", ""));
                // RSK's row uses code 37310 and the longer name "RSK Testnet".
                allCoins.Add(new CoinData(false, false, "RSK", CoinBase.RSK, "RSK Testnet", ""));
                allCoins.Add(new CoinData(false, false, "ORT", CoinBase.ORT, "Orientum", ""));
                allCoins.Add(new CoinData(false, false, "WICC", CoinBase.WICC, "Waykichain", ""));
                allCoins.Add(new CoinData(false, false, "LAX", CoinBase.LAX, "LAPO", ""));
                allCoins.Add(new CoinData(false, false, "BCO_1", CoinBase.BCO_1, "BitcoinOre", ""));
                allCoins.Add(new CoinData(false, false, "WAN", CoinBase.WAN, "Wanchain", ""));
                allCoins.Add(new CoinData(false, false, "WAVES", CoinBase.WAVES, "Waves", ""));
                // kUSD has the largest code, but the four GC-family rows still follow it.
                allCoins.Add(new CoinData(false, false, "kUSD", CoinBase.kUSD, "kUSD", ""));
                // Codes 500 to 502 and 508 are listed last, after codes in the millions. The list
                // order is set by hand, not by code value.
                allCoins.Add(new CoinData(true, true, "GCA", CoinBase.GCA, "GCA", ""));
                // GX sits between GCA and GCB, matching the declaration order of the constants
                // rather than the value order.
                allCoins.Add(new CoinData(true, true, "GX", CoinBase.GX, "GX", ""));
                allCoins.Add(new CoinData(true, true, "GCB", CoinBase.GCB, "GCB", ""));
                // Each branch holds 290 rows. This branch ends with GCC, passing true for both
                // flags.
                allCoins.Add(new CoinData(true, true, "GCC", CoinBase.GCC, "GCC", ""));
            }
            else
            {
                // This mirrors the InitChecked list with the second flag false. Keep the first
                // flag, the short name and the code identical to the matching line above.
                allCoins.Add(new CoinData(true, false, "BTC", CoinBase.BTC, "Bitcoin", ""));
                // Testnet keeps false, false here too, so it differs from no other row in this
                // branch.
                allCoins.Add(new CoinData(false, false, "Testnet", CoinBase.Testnet, "Testnet (all coins)", ""));
                // LTC keeps its first flag true and its second false, the pattern shared by every
                // flagged row in this branch.
                allCoins.Add(new CoinData(true, false, "LTC", CoinBase.LTC, "Litecoin", ""));
                allCoins.Add(new CoinData(false, false, "DOGE", CoinBase.DOGE, "Dogecoin", ""));
                allCoins.Add(new CoinData(false, false, "RDD", CoinBase.RDD, "Reddcoin", ""));
                allCoins.Add(new CoinData(true, false, "DSH", CoinBase.DSH, "Dash (ex Darkcoin)", ""));
                allCoins.Add(new CoinData(false, false, "PPC", CoinBase.PPC, "Peercoin", ""));
                allCoins.Add(new CoinData(false, false, "NMC", CoinBase.NMC, "Namecoin", ""));
                allCoins.Add(new CoinData(false, false, "FTC", CoinBase.FTC, "Feathercoin", ""));
                allCoins.Add(new CoinData(false, false, "XCP", CoinBase.XCP, "Counterparty", ""));
                allCoins.Add(new CoinData(false, false, "BLK", CoinBase.BLK, "Blackcoin", ""));
                allCoins.Add(new CoinData(false, false, "NSR", CoinBase.NSR, "NuShares", ""));
                allCoins.Add(new CoinData(false, false, "NBT", CoinBase.NBT, "NuBits", ""));
                allCoins.Add(new CoinData(false, false, "MZC", CoinBase.MZC, "Mazacoin", ""));
                allCoins.Add(new CoinData(false, false, "VIA", CoinBase.VIA, "Viacoin", ""));
                allCoins.Add(new CoinData(false, false, "XCH", CoinBase.XCH, "ClearingHouse", ""));
                allCoins.Add(new CoinData(false, false, "RBY", CoinBase.RBY, "Rubycoin", ""));
                allCoins.Add(new CoinData(false, false, "GRS", CoinBase.GRS, "Groestlcoin", ""));
                allCoins.Add(new CoinData(false, false, "DGC", CoinBase.DGC, "Digitalcoin", ""));
                allCoins.Add(new CoinData(false, false, "CCN", CoinBase.CCN, "Cannacoin", ""));
                allCoins.Add(new CoinData(false, false, "DGB", CoinBase.DGB, "DigiByte", ""));
                allCoins.Add(new CoinData(false, false, "OA", CoinBase.OA, "Open Assets", ""));
                allCoins.Add(new CoinData(false, false, "MONA", CoinBase.MONA, "Monacoin", ""));
                allCoins.Add(new CoinData(false, false, "CLAM", CoinBase.CLAM, "Clams", ""));
                allCoins.Add(new CoinData(false, false, "XPM", CoinBase.XPM, "Primecoin", ""));
                allCoins.Add(new CoinData(false, false, "NEOS", CoinBase.NEOS, "Neoscoin", ""));
                allCoins.Add(new CoinData(false, false, "JBS", CoinBase.JBS, "Jumbucks", ""));
                allCoins.Add(new CoinData(false, false, "ZRC", CoinBase.ZRC, "ziftrCOIN", ""));
                allCoins.Add(new CoinData(false, false, "VTC", CoinBase.VTC, "Vertcoin", ""));
                allCoins.Add(new CoinData(false, false, "NXT", CoinBase.NXT, "NXT", ""));
                allCoins.Add(new CoinData(false, false, "BURST", CoinBase.BURST, "Burst", ""));
                allCoins.Add(new CoinData(false, false, "MUE", CoinBase.MUE, "MonetaryUnit", ""));
                allCoins.Add(new CoinData(false, false, "ZOOM", CoinBase.ZOOM, "Zoom", ""));
                allCoins.Add(new CoinData(false, false, "VPN", CoinBase.VPN, "Vpncoin", ""));
                allCoins.Add(new CoinData(false, false, "CDN", CoinBase.CDN, "Canada eCoin", ""));
                allCoins.Add(new CoinData(false, false, "SDC", CoinBase.SDC, "ShadowCash", ""));
                allCoins.Add(new CoinData(false, false, "PKB", CoinBase.PKB, "ParkByte", ""));
                allCoins.Add(new CoinData(false, false, "PND", CoinBase.PND, "Pandacoin", ""));
                allCoins.Add(new CoinData(false, false, "START", CoinBase.START, "StartCOIN", ""));
                allCoins.Add(new CoinData(false, false, "MOIN", CoinBase.MOIN, "MOIN", ""));
                allCoins.Add(new CoinData(false, false, "EXP", CoinBase.EXP, "Expanse", ""));
                allCoins.Add(new CoinData(false, false, "EMC2", CoinBase.EMC2, "Einsteinium", ""));
                allCoins.Add(new CoinData(false, false, "DCR", CoinBase.DCR, "Decred", ""));
                allCoins.Add(new CoinData(false, false, "XEM", CoinBase.XEM, "NEM", ""));
                allCoins.Add(new CoinData(false, false, "PART", CoinBase.PART, "Particl", ""));
                allCoins.Add(new CoinData(false, false, "ARG", CoinBase.ARG, "Argentum", ""));
                allCoins.Add(new CoinData(false, false, "Lib", CoinBase.Lib, "Libertas", ""));
                allCoins.Add(new CoinData(false, false, "PC", CoinBase.PC, "Posw coin", ""));
                allCoins.Add(new CoinData(false, false, "SHR", CoinBase.SHR, "Shreeji", ""));
                allCoins.Add(new CoinData(false, false, "GCR", CoinBase.GCR, "Global Currency Reserve (GCRcoin)", ""));
                allCoins.Add(new CoinData(false, false, "NVC", CoinBase.NVC, "Novacoin", ""));
                allCoins.Add(new CoinData(false, false, "AC", CoinBase.AC, "Asiacoin", ""));
                allCoins.Add(new CoinData(false, false, "BTCD", CoinBase.BTCD, "Bitcoindark", ""));
                allCoins.Add(new CoinData(false, false, "DOPE", CoinBase.DOPE, "Dopecoin", ""));
                allCoins.Add(new CoinData(false, false, "TPC", CoinBase.TPC, "Templecoin", ""));
                allCoins.Add(new CoinData(false, false, "AIB", CoinBase.AIB, "AIB", ""));
                allCoins.Add(new CoinData(false, false, "EDRC", CoinBase.EDRC, "EDRCoin", ""));
                allCoins.Add(new CoinData(false, false, "SYS", CoinBase.SYS, "Syscoin", ""));
                allCoins.Add(new CoinData(false, false, "SLR", CoinBase.SLR, "Solarcoin", ""));
                allCoins.Add(new CoinData(false, false, "SMLY", CoinBase.SMLY, "Smileycoin", ""));
                // ETH and ETC keep the same positions as in the other branch.
                allCoins.Add(new CoinData(true, false, "ETH", CoinBase.ETH, "Ether", ""));
                allCoins.Add(new CoinData(true, false, "ETC", CoinBase.ETC, "Ether Classic", ""));
                allCoins.Add(new CoinData(false, false, "PSB", CoinBase.PSB, "Pesobit", ""));
                allCoins.Add(new CoinData(false, false, "LDCN", CoinBase.LDCN, "Landcoin", ""));
                allCoins.Add(new CoinData(false, false, "OC", CoinBase.OC, "Open Chain", ""));
                allCoins.Add(new CoinData(false, false, "XBC", CoinBase.XBC, "Bitcoinplus", ""));
                allCoins.Add(new CoinData(false, false, "IOP", CoinBase.IOP, "Internet of People", ""));
                allCoins.Add(new CoinData(false, false, "NXS", CoinBase.NXS, "Nexus", ""));
                allCoins.Add(new CoinData(false, false, "INSN", CoinBase.INSN, "InsaneCoin", ""));
                allCoins.Add(new CoinData(false, false, "OK", CoinBase.OK, "OKCash", ""));
                allCoins.Add(new CoinData(false, false, "BRIT", CoinBase.BRIT, "BritCoin", ""));
                allCoins.Add(new CoinData(false, false, "CMP", CoinBase.CMP, "Compcoin", ""));
                allCoins.Add(new CoinData(false, false, "CRW", CoinBase.CRW, "Crown", ""));
                allCoins.Add(new CoinData(false, false, "BELA", CoinBase.BELA, "BelaCoin", ""));
                allCoins.Add(new CoinData(false, false, "VASH", CoinBase.VASH, "Virtual Cash the new version of Vpncoin", ""));
                allCoins.Add(new CoinData(false, false, "FJC", CoinBase.FJC, "FujiCoin", ""));
                allCoins.Add(new CoinData(false, false, "MIX", CoinBase.MIX, "MIX", ""));
                allCoins.Add(new CoinData(false, false, "XVG", CoinBase.XVG, "Verge", ""));
                allCoins.Add(new CoinData(false, false, "EFL", CoinBase.EFL, "Electronic Gulden", ""));
                allCoins.Add(new CoinData(false, false, "CLUB", CoinBase.CLUB, "ClubCoin", ""));
                allCoins.Add(new CoinData(false, false, "RICHX", CoinBase.RICHX, "RichCoin", ""));
                allCoins.Add(new CoinData(false, false, "POT", CoinBase.POT, "Potcoin", ""));
                allCoins.Add(new CoinData(false, false, "QRK", CoinBase.QRK, "Quarkcoin", ""));
                allCoins.Add(new CoinData(false, false, "TRC", CoinBase.TRC, "Terracoin", ""));
                allCoins.Add(new CoinData(false, false, "GRC", CoinBase.GRC, "Gridcoin", ""));
                allCoins.Add(new CoinData(false, false, "AUR", CoinBase.AUR, "Auroracoin", ""));
                allCoins.Add(new CoinData(false, false, "IXC", CoinBase.IXC, "IXCoin", ""));
                allCoins.Add(new CoinData(false, false, "NLG", CoinBase.NLG, "Gulden", ""));
                allCoins.Add(new CoinData(false, false, "BITB", CoinBase.BITB, "BitBean", ""));
                allCoins.Add(new CoinData(false, false, "BTA", CoinBase.BTA, "Bata", ""));
                allCoins.Add(new CoinData(false, false, "XMY", CoinBase.XMY, "Myriadcoin", ""));
                allCoins.Add(new CoinData(false, false, "BSD", CoinBase.BSD, "BitSend", ""));
                allCoins.Add(new CoinData(false, false, "UNO", CoinBase.UNO, "Unobtanium", ""));
                allCoins.Add(new CoinData(false, false, "MTR", CoinBase.MTR, "MasterTrader", ""));
                allCoins.Add(new CoinData(false, false, "GB", CoinBase.GB, "GoldBlocks", ""));
                allCoins.Add(new CoinData(false, false, "SHM", CoinBase.SHM, "Saham", ""));
                allCoins.Add(new CoinData(false, false, "CRX", CoinBase.CRX, "Chronos", ""));
                allCoins.Add(new CoinData(false, false, "BIQ", CoinBase.BIQ, "Ubiquoin", ""));
                allCoins.Add(new CoinData(false, false, "EVO", CoinBase.EVO, "Evotion", ""));
                // STO keeps its position between EVO and BIGUP, as in the other branch.
                allCoins.Add(new CoinData(true, false, "STO", CoinBase.STO, "SaveTheOcean", ""));
                allCoins.Add(new CoinData(false, false, "BIGUP", CoinBase.BIGUP, "BigUp", ""));
                allCoins.Add(new CoinData(false, false, "GAME", CoinBase.GAME, "GameCredits", ""));
                allCoins.Add(new CoinData(false, false, "DLC", CoinBase.DLC, "Dollarcoins", ""));
                allCoins.Add(new CoinData(false, false, "ZYD", CoinBase.ZYD, "Zayedcoin", ""));
                allCoins.Add(new CoinData(false, false, "DBIC", CoinBase.DBIC, "Dubaicoin", ""));
                allCoins.Add(new CoinData(false, false, "STRAT", CoinBase.STRAT, "Stratis", ""));
                allCoins.Add(new CoinData(false, false, "SH", CoinBase.SH, "Shilling", ""));
                allCoins.Add(new CoinData(false, false, "MARS", CoinBase.MARS, "MarsCoin", ""));
                allCoins.Add(new CoinData(false, false, "UBQ", CoinBase.UBQ, "Ubiq", ""));
                allCoins.Add(new CoinData(false, false, "PTC", CoinBase.PTC, "Pesetacoin", ""));
                allCoins.Add(new CoinData(false, false, "NRO", CoinBase.NRO, "Neurocoin", ""));
                allCoins.Add(new CoinData(false, false, "ARK", CoinBase.ARK, "ARK", ""));
                allCoins.Add(new CoinData(false, false, "USC", CoinBase.USC, "UltimateSecureCashMain", ""));
                allCoins.Add(new CoinData(false, false, "THC", CoinBase.THC, "Hempcoin", ""));
                allCoins.Add(new CoinData(false, false, "LINX", CoinBase.LINX, "Linx", ""));
                allCoins.Add(new CoinData(false, false, "ECN", CoinBase.ECN, "Ecoin", ""));
                allCoins.Add(new CoinData(false, false, "DNR", CoinBase.DNR, "Denarius", ""));
                allCoins.Add(new CoinData(false, false, "PINK", CoinBase.PINK, "Pinkcoin", ""));
                allCoins.Add(new CoinData(false, false, "PIGGY", CoinBase.PIGGY, "PiggyCoin", ""));
                allCoins.Add(new CoinData(false, false, "PIVX", CoinBase.PIVX, "Pivx", ""));
                allCoins.Add(new CoinData(false, false, "FLASH", CoinBase.FLASH, "Flashcoin", ""));
                allCoins.Add(new CoinData(false, false, "ZEN", CoinBase.ZEN, "Zencash", ""));
                allCoins.Add(new CoinData(false, false, "PUT", CoinBase.PUT, "Putincoin", ""));
                allCoins.Add(new CoinData(false, false, "ZNY", CoinBase.ZNY, "BitZeny", ""));
                allCoins.Add(new CoinData(false, false, "UNIFY", CoinBase.UNIFY, "Unify", ""));
                allCoins.Add(new CoinData(false, false, "XST", CoinBase.XST, "StealthCoin", ""));
                allCoins.Add(new CoinData(false, false, "BRK", CoinBase.BRK, "Breakout Coin", ""));
                allCoins.Add(new CoinData(false, false, "VC", CoinBase.VC, "Vcash", ""));
                allCoins.Add(new CoinData(false, false, "XMR", CoinBase.XMR, "Monero", ""));
                allCoins.Add(new CoinData(false, false, "VOX", CoinBase.VOX, "Voxels", ""));
                allCoins.Add(new CoinData(false, false, "NAV", CoinBase.NAV, "NavCoin", ""));
                allCoins.Add(new CoinData(false, false, "FCT", CoinBase.FCT, "Factom Factoids", ""));
                allCoins.Add(new CoinData(false, false, "EC", CoinBase.EC, "Factom Entry Credits", ""));
                // ZEC keeps its first flag true.
                allCoins.Add(new CoinData(true, false, "ZEC", CoinBase.ZEC, "Zcash", ""));
                allCoins.Add(new CoinData(false, false, "LSK", CoinBase.LSK, "Lisk", ""));
                allCoins.Add(new CoinData(false, false, "STEEM", CoinBase.STEEM, "Steem", ""));
                allCoins.Add(new CoinData(false, false, "XZC", CoinBase.XZC, "ZCoin", ""));
                allCoins.Add(new CoinData(false, false, "SBTC", CoinBase.SBTC, "RSK", ""));
                allCoins.Add(new CoinData(false, false, "Gift", CoinBase.Gift, "Giftblock", ""));
                allCoins.Add(new CoinData(false, false, "RPT", CoinBase.RPT, "RealPointCoin", ""));
                allCoins.Add(new CoinData(false, false, "LBC", CoinBase.LBC, "LBRY Credits", ""));
                allCoins.Add(new CoinData(false, false, "KMD", CoinBase.KMD, "Komodo", ""));
                allCoins.Add(new CoinData(false, false, "BSQ", CoinBase.BSQ, "bisq Token", ""));
                allCoins.Add(new CoinData(false, false, "RIC", CoinBase.RIC, "Riecoin", ""));
                // XRP and BCH stay adjacent, as in the other branch.
                allCoins.Add(new CoinData(true, false, "XRP", CoinBase.XRP, "Ripple", ""));
                allCoins.Add(new CoinData(true, false, "BCH", CoinBase.BCH, "Bitcoin Cash", ""));
                allCoins.Add(new CoinData(false, false, "NEBL", CoinBase.NEBL, "Neblio", ""));
                allCoins.Add(new CoinData(false, false, "ZCL", CoinBase.ZCL, "ZClassic", ""));
                allCoins.Add(new CoinData(false, false, "XLM", CoinBase.XLM, "Stellar Lumens", ""));
                allCoins.Add(new CoinData(false, false, "NLC2", CoinBase.NLC2, "NoLimitCoin2", ""));
                allCoins.Add(new CoinData(false, false, "WHL", CoinBase.WHL, "WhaleCoin", ""));
                allCoins.Add(new CoinData(false, false, "ERC", CoinBase.ERC, "EuropeCoin", ""));
                allCoins.Add(new CoinData(false, false, "DMD", CoinBase.DMD, "Diamond", ""));
                allCoins.Add(new CoinData(false, false, "BTM", CoinBase.BTM, "Bytom", ""));
                allCoins.Add(new CoinData(false, false, "BIO", CoinBase.BIO, "Biocoin", ""));
                allCoins.Add(new CoinData(false, false, "XWC", CoinBase.XWC, "Whitecoin", ""));
                allCoins.Add(new CoinData(false, false, "BTG", CoinBase.BTG, "Bitcoin Gold", ""));
                allCoins.Add(new CoinData(false, false, "BTC2X", CoinBase.BTC2X, "Bitcoin 2x", ""));
                allCoins.Add(new CoinData(false, false, "SSN", CoinBase.SSN, "SuperSkynet", ""));
                allCoins.Add(new CoinData(false, false, "TOA", CoinBase.TOA, "TOACoin", ""));
                allCoins.Add(new CoinData(false, false, "BTX", CoinBase.BTX, "Bitcore", ""));
                allCoins.Add(new CoinData(false, false, "ACC", CoinBase.ACC, "Adcoin", ""));
                allCoins.Add(new CoinData(false, false, "BCO", CoinBase.BCO, "Bridgecoin", ""));
                allCoins.Add(new CoinData(false, false, "ELLA", CoinBase.ELLA, "Ellaism", ""));
                allCoins.Add(new CoinData(false, false, "PIRL", CoinBase.PIRL, "Pirl", ""));
                allCoins.Add(new CoinData(false, false, "XRB", CoinBase.XRB, "RaiBlocks", ""));
                allCoins.Add(new CoinData(false, false, "VIVO", CoinBase.VIVO, "Vivo", ""));
                allCoins.Add(new CoinData(false, false, "FRST", CoinBase.FRST, "Firstcoin", ""));
                allCoins.Add(new CoinData(false, false, "HNC", CoinBase.HNC, "Helleniccoin", ""));
                allCoins.Add(new CoinData(false, false, "BUZZ", CoinBase.BUZZ, "BUZZ", ""));
                allCoins.Add(new CoinData(false, false, "MBRS", CoinBase.MBRS, "Ember", ""));
                allCoins.Add(new CoinData(false, false, "HSR", CoinBase.HSR, "Hcash", ""));
                allCoins.Add(new CoinData(false, false, "HTML", CoinBase.HTML, "HTMLCOIN", ""));
                allCoins.Add(new CoinData(false, false, "ODN", CoinBase.ODN, "Obsidian", ""));
                allCoins.Add(new CoinData(false, false, "ONX", CoinBase.ONX, "OnixCoin", ""));
                allCoins.Add(new CoinData(false, false, "RVN", CoinBase.RVN, "Ravencoin", ""));
                allCoins.Add(new CoinData(false, false, "GBX", CoinBase.GBX, "GoByte", ""));
                allCoins.Add(new CoinData(false, false, "BTCZ", CoinBase.BTCZ, "BitcoinZ", ""));
                allCoins.Add(new CoinData(false, false, "POA", CoinBase.POA, "Poa", ""));
                allCoins.Add(new CoinData(false, false, "NYC", CoinBase.NYC, "NewYorkCoin", ""));
                allCoins.Add(new CoinData(false, false, "MXT", CoinBase.MXT, "MarteXcoin", ""));
                allCoins.Add(new CoinData(false, false, "WC", CoinBase.WC, "Wincoin", ""));
                allCoins.Add(new CoinData(false, false, "MNX", CoinBase.MNX, "Minexcoin", ""));
                allCoins.Add(new CoinData(false, false, "BTCP", CoinBase.BTCP, "Bitcoin Private", ""));
                allCoins.Add(new CoinData(false, false, "MUSIC", CoinBase.MUSIC, "Musicoin", ""));
                allCoins.Add(new CoinData(false, false, "BCA", CoinBase.BCA, "Bitcoin Atom", ""));
                allCoins.Add(new CoinData(false, false, "CRAVE", CoinBase.CRAVE, "Crave", ""));
                allCoins.Add(new CoinData(false, false, "STAK", CoinBase.STAK, "STRAKS", ""));
                allCoins.Add(new CoinData(false, false, "WBTC", CoinBase.WBTC, "World Bitcoin", ""));
                allCoins.Add(new CoinData(false, false, "LCH", CoinBase.LCH, "LiteCash", ""));
                allCoins.Add(new CoinData(false, false, "EXCL", CoinBase.EXCL, "ExclusiveCoin", ""));
                allCoins.Add(new CoinData(false, false, "Lynx", CoinBase.Lynx, "Lynx", ""));
                allCoins.Add(new CoinData(false, false, "LCC", CoinBase.LCC, "LitecoinCash", ""));
                allCoins.Add(new CoinData(false, false, "XFE", CoinBase.XFE, "Feirm", ""));
                // EOS and TRX keep their first flag true.
                allCoins.Add(new CoinData(true, false, "EOS", CoinBase.EOS, "EOS", ""));
                allCoins.Add(new CoinData(true, false, "TRX", CoinBase.TRX, "Tron", ""));
                allCoins.Add(new CoinData(false, false, "KOBO", CoinBase.KOBO, "Kobocoin", ""));
                allCoins.Add(new CoinData(false, false, "HUSH", CoinBase.HUSH, "HUSH", ""));
                allCoins.Add(new CoinData(false, false, "BANANO", CoinBase.BANANO, "Bananos", ""));
                allCoins.Add(new CoinData(false, false, "ETF", CoinBase.ETF, "ETF", ""));
                allCoins.Add(new CoinData(false, false, "OMNI", CoinBase.OMNI, "Omni", ""));
                allCoins.Add(new CoinData(false, false, "BIFI", CoinBase.BIFI, "BitcoinFile", ""));
                allCoins.Add(new CoinData(false, false, "UFO", CoinBase.UFO, "Uniform Fiscal Object", ""));
                allCoins.Add(new CoinData(false, false, "CNMC", CoinBase.CNMC, "Cryptonodes", ""));
                allCoins.Add(new CoinData(false, false, "NRG", CoinBase.NRG, "Energi", ""));
                allCoins.Add(new CoinData(false, false, "RIN", CoinBase.RIN, "Ringo", ""));
                // TEC and XNE follow RIN, as in the other branch.
                allCoins.Add(new CoinData(true, false, "TEC", CoinBase.TEC, "TEC", ""));
                allCoins.Add(new CoinData(true, false, "XNE", CoinBase.XNE, "XNE", ""));
                allCoins.Add(new CoinData(false, false, "BIS", CoinBase.BIS, "Bismuth", ""));
                allCoins.Add(new CoinData(false, false, "NEET", CoinBase.NEET, "NEETCOIN", ""));
                allCoins.Add(new CoinData(false, false, "BOPO", CoinBase.BOPO, "BopoChain", ""));
                allCoins.Add(new CoinData(false, false, "BOXY", CoinBase.BOXY, "BoxyCoin", ""));
                allCoins.Add(new CoinData(false, false, "BITG", CoinBase.BITG, "Bitcoin Green", ""));
                allCoins.Add(new CoinData(false, false, "ASK", CoinBase.ASK, "AskCoin", ""));
                allCoins.Add(new CoinData(false, false, "SMART", CoinBase.SMART, "Smartcash", ""));
                allCoins.Add(new CoinData(false, false, "XUEZ", CoinBase.XUEZ, "XUEZ", ""));
                allCoins.Add(new CoinData(false, false, "VAR", CoinBase.VAR, "Varda", ""));
                allCoins.Add(new CoinData(false, false, "NIM", CoinBase.NIM, "Nimiq", ""));
                allCoins.Add(new CoinData(false, false, "UC", CoinBase.UC, "Ulord", ""));
                allCoins.Add(new CoinData(false, false, "SH_1", CoinBase.SH_1, "SmartHoldem", ""));
                allCoins.Add(new CoinData(false, false, "NANO", CoinBase.NANO, "Bitcoin Nano", ""));
                allCoins.Add(new CoinData(false, false, "ZP", CoinBase.ZP, "Zen Protocol", ""));
                allCoins.Add(new CoinData(false, false, "ZEST", CoinBase.ZEST, "Zest", ""));
                allCoins.Add(new CoinData(false, false, "NUKO", CoinBase.NUKO, "Nekonium", ""));
                allCoins.Add(new CoinData(false, false, "ARA", CoinBase.ARA, "Aura", ""));
                allCoins.Add(new CoinData(false, false, "RAP", CoinBase.RAP, "Rapture", ""));
                allCoins.Add(new CoinData(false, false, "BLOCK", CoinBase.BLOCK, "Blocknet", ""));
                allCoins.Add(new CoinData(false, false, "MEM", CoinBase.MEM, "MemCoin", ""));
                allCoins.Add(new CoinData(false, false, "PHR", CoinBase.PHR, "Phore", ""));
                // Here the display name is "TEC", while the matching InitChecked line says "TECO".
                // The Used filter below compares EnName, so whichever argument is EnName decides
                // whether the TEC/TECO override applies.
                allCoins.Add(new CoinData(true, false, "TECO", CoinBase.TECO, "TEC", ""));
                // CNYT keeps its first flag true.
                allCoins.Add(new CoinData(true, false, "CNYT", CoinBase.CNYT, "CNYT", ""));
                allCoins.Add(new CoinData(false, false, "KOTO", CoinBase.KOTO, "Koto", ""));
                allCoins.Add(new CoinData(false, false, "XRD", CoinBase.XRD, "Radiant", ""));
                // CNT, CNY and CND keep the same order as in the other branch.
                allCoins.Add(new CoinData(true, false, "CNT", CoinBase.CNT, "CNT", ""));
                allCoins.Add(new CoinData(true, false, "CNY", CoinBase.CNY, "CNY", ""));
                allCoins.Add(new CoinData(true, false, "CND", CoinBase.CND, "CND", ""));
                allCoins.Add(new CoinData(false, false, "YAP", CoinBase.YAP, "Yapstone", ""));
                allCoins.Add(new CoinData(false, false, "BCS", CoinBase.BCS, "Bitcoin Smart", ""));
                allCoins.Add(new CoinData(false, false, "EAST", CoinBase.EAST, "Eastcoin", ""));
                allCoins.Add(new CoinData(false, false, "ACT", CoinBase.ACT, "Achain", ""));
                allCoins.Add(new CoinData(false, false, "SSC", CoinBase.SSC, "SelfSell", ""));
                allCoins.Add(new CoinData(false, false, "BTW", CoinBase.BTW, "Bitcoin World", ""));
                allCoins.Add(new CoinData(false, false, "BEET", CoinBase.BEET, "Beetle Coin", ""));
                allCoins.Add(new CoinData(false, false, "QVT", CoinBase.QVT, "Qvolta", ""));
                allCoins.Add(new CoinData(false, false, "VET", CoinBase.VET, "VeChain Token", ""));
                allCoins.Add(new CoinData(false, false, "CLO", CoinBase.CLO, "Callisto", ""));
                allCoins.Add(new CoinData(false, false, "ADF", CoinBase.ADF, "AD Token", ""));
                allCoins.Add(new CoinData(false, false, "NEO", CoinBase.NEO, "NEO", ""));
                allCoins.Add(new CoinData(false, false, "LBTC", CoinBase.LBTC, "Lightning Bitcoin", ""));
                allCoins.Add(new CoinData(false, false, "BCD", CoinBase.BCD, "Bitcoin Diamond", ""));
                allCoins.Add(new CoinData(false, false, "BTN", CoinBase.BTN, "Bitcoin New", ""));
                allCoins.Add(new CoinData(false, false, "BBC", CoinBase.BBC, "Big Bitcoin", ""));
                allCoins.Add(new CoinData(false, false, "ETSC", CoinBase.ETSC, "Ethereum Social", ""));
                allCoins.Add(new CoinData(false, false, "CDY", CoinBase.CDY, "Bitcoin Candy", ""));
                allCoins.Add(new CoinData(false, false, "DFC", CoinBase.DFC, "Defcoin", ""));
                allCoins.Add(new CoinData(false, false, "Taler", CoinBase.Taler, "Taler", ""));
                allCoins.Add(new CoinData(false, false, "BCX", CoinBase.BCX, "BitcoinX", ""));
                allCoins.Add(new CoinData(false, false, "XTZ", CoinBase.XTZ, "Tezos", ""));
                allCoins.Add(new CoinData(false, false, "ADA", CoinBase.ADA, "Cardano", ""));
                allCoins.Add(new CoinData(false, false, "VIPS", CoinBase.VIPS, "VIPSTARCOIN", ""));
                allCoins.Add(new CoinData(false, false, "XMX", CoinBase.XMX, "Xuma", ""));
                allCoins.Add(new CoinData(false, false, "EGEM", CoinBase.EGEM, "EtherGem", ""));
                allCoins.Add(new CoinData(false, false, "HODL", CoinBase.HODL, "HOdlcoin", ""));
                allCoins.Add(new CoinData(false, false, "POLIS", CoinBase.POLIS, "Polis", ""));
                // QTUM keeps its first flag true.
                allCoins.Add(new CoinData(true, false, "QTUM", CoinBase.QTUM, "QTUM", ""));
                allCoins.Add(new CoinData(false, false, "ETP", CoinBase.ETP, "Metaverse", ""));
                allCoins.Add(new CoinData(false, false, "DEO", CoinBase.DEO, "Destocoin", ""));
                allCoins.Add(new CoinData(false, false, "NAS", CoinBase.NAS, "Nebulas", ""));
                allCoins.Add(new CoinData(false, false, "AXE", CoinBase.AXE, "Axe", ""));
                allCoins.Add(new CoinData(false, false, "BPA", CoinBase.BPA, "Bitcoin Pizza", ""));
                allCoins.Add(new CoinData(false, false, "SAFE", CoinBase.SAFE, "SAFE", ""));
                allCoins.Add(new CoinData(false, false, "BTV", CoinBase.BTV, "Bitvote", ""));
                allCoins.Add(new CoinData(false, false, "BTQ", CoinBase.BTQ, "BitcoinQuark", ""));
                allCoins.Add(new CoinData(false, false, "SBTC_1", CoinBase.SBTC_1, "Super Bitcoin", ""));
                allCoins.Add(new CoinData(false, false, "BTP", CoinBase.BTP, "Bitcoin Pay", ""));
                allCoins.Add(new CoinData(false, false, "BTF", CoinBase.BTF, "Bitcoin Faith", ""));
                allCoins.Add(new CoinData(false, false, "ESN", CoinBase.ESN, "EtherSocial Network", ""));
                allCoins.Add(new CoinData(false, false, "BTCS", CoinBase.BTCS, "Bitcoin Stake", ""));
                allCoins.Add(new CoinData(false, false, "RSK", CoinBase.RSK, "RSK Testnet", ""));
                allCoins.Add(new CoinData(false, false, "ORT", CoinBase.ORT, "Orientum", ""));
                allCoins.Add(new CoinData(false, false, "WICC", CoinBase.WICC, "Waykichain", ""));
                allCoins.Add(new CoinData(false, false, "LAX", CoinBase.LAX, "LAPO", ""));
                allCoins.Add(new CoinData(false, false, "BCO_1", CoinBase.BCO_1, "BitcoinOre", ""));
                allCoins.Add(new CoinData(false, false, "WAN", CoinBase.WAN, "Wanchain", ""));
                allCoins.Add(new CoinData(false, false, "WAVES", CoinBase.WAVES, "Waves", ""));
                allCoins.Add(new CoinData(false, false, "kUSD", CoinBase.kUSD, "kUSD", ""));
                // The four GC-family rows close this branch in the same order as the other branch.
                allCoins.Add(new CoinData(true, false, "GCA", CoinBase.GCA, "GCA", ""));
                allCoins.Add(new CoinData(true, false, "GX", CoinBase.GX, "GX", ""));
                allCoins.Add(new CoinData(true, false, "GCB", CoinBase.GCB, "GCB", ""));
                allCoins.Add(new CoinData(true, false, "GCC", CoinBase.GCC, "GCC", ""));
            }
            // The supported list is fetched once per call, and each call goes through the native
            // library and JSON parsing.
            List<string> supportList = GetSupportCoins();

            // This keeps only entries whose Used is true. The InitChecked flag changes a different
            // constructor argument, so both branches keep the same set of coins.
            allCoins = allCoins.FindAll(p => p.Used == true);

            // ForEach changes each entry in place and returns nothing. Since every entry left
            // after FindAll has Used true, this step can only turn entries off. For example, with
            // a support list of ["BTC", "ETH"], entries named BTC and ETH stay on, LTC is turned
            // off, and TEC and TECO stay on.
            allCoins.ForEach(p =>
            {
                // TEC and TECO stay enabled even when the native library does not list them. Every
                // other coin depends on an exact, case-sensitive name match.
                if (p.EnName == "TEC" || p.EnName == "TECO") { p.Used = true; }
                else
                {
                    // List<string>.Find returns null when no element matches, so null here means
                    // "not supported". An entry equal to null in the list would also read as not
                    // found.
                    if (supportList.Find(s => p.EnName == s) != null)
                    {
                        // Setting true again leaves entries that already passed the filter
                        // unchanged.
                        p.Used = true;
                    }
                    else
                    {
                        // Entries are left in the list with Used false, not removed. The returned
                        // list still holds every initially flagged coin, in declaration order.
                        p.Used = false;
                    }
                }
            }
            );

            // New CoinData objects are created on every call, so changing Used on a returned entry
            // does not affect later calls.
            return allCoins;
        }

        /// <summary>
        /// 生成助记词
        /// </summary>
        /// <param name="language">0:english 1:chinese</param>
        /// <returns></returns>
        public static string GetMemoryCode(int language)
        {
            // The language value goes straight to the native call. The summary documents 0 and 1,
            // and no range check is done here.
            var ptr = GetMnemonic(language);
            // The native string is copied into managed memory first. It must be freed only after
            // this copy, and exactly once.
            string mnemonic = Methods.IntPtrToString(ptr);
            // Freeing happens before the empty check, so the buffer is released on the failure
            // path too.
            FreeAlloc(ptr);//释放内存
            // Null and empty results are both treated as a failed generation.
            if (string.IsNullOrEmpty(mnemonic)) throw new Exception("获取助记词出错！");
            // The mnemonic is returned exactly as the native library produced it, with no trimming
            // or word-count check on this side.
            return mnemonic;
        }

        /// <summary>
        /// 根据助记词转换出种子
        /// </summary>
        /// <param name="memoryWord"></param>
        /// <returns></returns>
        public static string GetSeedByMemoryCode(string memoryWord)
        {
            // The import sets no CharSet, so the mnemonic is marshalled with the default ANSI
            // conversion. The string is otherwise passed as is, with no trimming or validation
            // here.
            var ptr = GetSeed(memoryWord);
            // The copy is taken before FreeAlloc, the order every string wrapper in this class
            // keeps.
            string seed = Methods.IntPtrToString(ptr);
            FreeAlloc(ptr);//释放内存
            // An empty seed is reported as an invalid mnemonic, the only error signal available
            // from the native call.
            if (string.IsNullOrEmpty(seed)) throw new Exception("非法的助记词！");
            // The seed string is the input for GetMasterKeyBySeed, the next derivation step.
            return seed;
        }

        /// <summary>
        /// 根据种子获取顶级私钥
        /// </summary>
        /// <param name="seed"></param>
        /// <returns></returns>
        public static string GetMasterKeyBySeed(string seed)
        {
            // The seed is passed as the string GetSeedByMemoryCode produced and is not decoded on
            // this side.
            var ptr = GetMasterKey(seed);
            string mkey = Methods.IntPtrToString(ptr);
            FreeAlloc(ptr);//释放内存
            // An empty result means the native library rejected the seed.
            if (string.IsNullOrEmpty(mkey)) throw new Exception("非法的种子！");
            // The master key is the input for GetMasterPubKeyByMasterPrivk and
            // GetExportedPrivKeyByMKey.
            return mkey;
        }

        /// <summary>
        /// 根据顶级私钥获取顶级公钥
        /// </summary>
        /// <param name="privk"></param>
        /// <returns></returns>
        public static string GetMasterPubKeyByMasterPrivk(string privk)
        {
            // Coin code 0 is passed for the master key. GetExPublicKeyByPrivk passes the resolved
            // coin code instead.
            var ptr = GetExPublicKey(privk, 0);
            // The extended public key is copied before the buffer is released, as in the other
            // wrappers.
            string pubk = Methods.IntPtrToString(ptr);
            FreeAlloc(ptr);//释放内存
            // The message refers only to the master private key, because that is the only input
            // the caller supplies.
            if (string.IsNullOrEmpty(pubk)) throw new Exception("非法的顶级私钥");
            return pubk;
        }

        /// <summary>
        /// 获取币种扩展私钥By顶级私钥
        /// </summary>
        /// <param name="m_key"></param>
        /// <param name="coin_type"></param>
        /// <returns></returns>
        public static string GetExportedPrivKeyByMKey(string m_key, string coin_type)
        {
            // Both the coin code and the prefix come from the same GetApiCoinType value. For
            // "0@31" the coin code is BTC, so the prefix is GetPrePrivk(BTC).
            var ptr = GetExportedPrivKey(m_key, CoinBase.GetApiCoinType(coin_type), CoinBase.GetPrePrivk(CoinBase.GetApiCoinType(coin_type)));
            // For "2@2", GetApiCoinType returns 2 and GetPrePrivk(2) is 176, so the call is
            // GetExportedPrivKey(m_key, 2, 176). GetApiCoinType runs twice on the same input and
            // gives the same result both times.
            string privkey = Methods.IntPtrToString(ptr);
            FreeAlloc(ptr);//释放内存
            // The raw coin string is put into the message, so the caller can see which coin
            // failed.
            if (string.IsNullOrEmpty(privkey)) throw new Exception("非法的私钥！(" + coin_type + "）");
            return privkey;
        }

        /// <summary>
        /// 根据私钥计算出顶级私钥
        /// </summary>
        /// <param name="privk"></param>
        /// <param name="coin_type"></param>
        /// <returns></returns>
        public static string GetCoinMasterKeyByPrivk(string privk, string coin_type)
        {
            // This uses GetApiCoinType without sign, so "0@31" is derived with BTC's code.
            var ptr = GetCoinMasterKey(privk, CoinBase.GetApiCoinType(coin_type));
            string coinMasterKey = Methods.IntPtrToString(ptr);
            FreeAlloc(ptr);//释放内存
            if (string.IsNullOrEmpty(coinMasterKey)) throw new Exception("非法的私钥！(" + coin_type + "）");
            // The coin master key is returned for the same coin string that produced it, and later
            // steps must use the same string.
            return coinMasterKey;
        }

        /// <summary>
        /// 根据公钥计算出顶级公钥
        /// </summary>
        /// <param name="pubkey"></param>
        /// <param name="coin_type"></param>
        /// <returns></returns>
        public static string GetCoinMasterKeyByPubk(string pubkey, string coin_type)
        {
            // 2147483692 is 2147483648 + 44 (2^31 + 44). It is above int.MaxValue, which is why
            // the index parameter of GetPubSubPubKey is long.
            var purposePubKey = GetPubSubPubKeyByPPubKey(pubkey, 2147483692, coin_type);
            // GetPubSubPubKeyByPPubKey already throws on an empty result. This check only matters
            // if that method changes.
            if (string.IsNullOrEmpty(purposePubKey)) throw new Exception("非法的公钥！(" + coin_type + "）");
            // The second step derives from the result of the first, using the coin code from
            // GetApiCoinType as the index. For "2@2" that index is 2. The order of the two steps
            // cannot be swapped.
            var coinMasterPubKey = GetPubSubPubKeyByPPubKey(purposePubKey, CoinBase.GetApiCoinType(coin_type), coin_type);

            if (string.IsNullOrEmpty(coinMasterPubKey)) throw new Exception("非法的公钥！(" + coin_type + "）");
            // The result lies two levels below the input public key: first index 2147483692, then
            // the coin code.
            return coinMasterPubKey;
        }

        /// <summary>
        /// 根据私钥计算出地址
        /// </summary>
        /// <param name="privk"></param>
        /// <param name="coin_type"></param>
        /// <returns></returns>
        public static string GetAddressByPrivk(string privk, string coin_type)
        {
            // The code is computed once here and reused for the prefix lookup. GetAddressByPubKey
            // must produce the same pair for the same coin string, or the two address paths would
            // disagree.
            int coinCode = CoinBase.GetApiCoinType(coin_type);
            // For "2@2", coinCode is 2 and preAddr is 48. For "0@31", coinCode and preAddr are
            // both 0, the same pair as "0@0".
            int preAddr = CoinBase.GetPreAddr(coinCode);
            // The private key goes to the native call as a string, and the address is computed
            // there.
            var ptr = GetAddressUsePrivkey(privk, coinCode, preAddr);
            string address = Methods.IntPtrToString(ptr);
            FreeAlloc(ptr);//释放内存
            if (string.IsNullOrEmpty(address)) throw new Exception("非法的私钥！(" + coin_type + "）");
            return address;
        }

        /// <summary>
        /// 根据私钥获取公钥
        /// </summary>
        /// <param name="privk"></param>
        /// <param name="coin_type"></param>
        /// <returns></returns>
        public static string GetPublicKeyByPrivk(string privk, string coin_type)
        {
            // This uses the unsigned mapping, like the address methods, so "0@31" gets BTC's
            // public key.
            var ptr = GetPublicKey(privk, CoinBase.GetApiCoinType(coin_type));
            string pubkey = Methods.IntPtrToString(ptr);
            FreeAlloc(ptr);//释放内存
            if (string.IsNullOrEmpty(pubkey)) throw new Exception("非法的私钥！(" + coin_type + "）");
            return pubkey;
        }

        /// <summary>
        /// 根据公钥获取币种地址
        /// </summary>
        /// <param name="pubkey"></param>
        /// <param name="coin_type"></param>
        /// <returns></returns>
        public static string GetAddressByPubKey(string pubkey, string coin_type)
        {
            // This uses the same code and prefix pair as GetAddressByPrivk, so a key pair yields
            // one address whichever path is used.
            var ptr = GetAddressUsePublicKey(pubkey, CoinBase.GetApiCoinType(coin_type), CoinBase.GetPreAddr(CoinBase.GetApiCoinType(coin_type)));
            string addr = Methods.IntPtrToString(ptr);
            // FreeAlloc runs right after the copy, the same order as in the other wrappers.
            FreeAlloc(ptr);
            if (string.IsNullOrEmpty(addr)) throw new Exception("非法的公钥！(" + coin_type + "）");
            return addr;
        }

        /// <summary>
        /// 根据私钥获取扩展的公钥
        /// </summary>
        /// <param name="privk"></param>
        /// <param name="coin_type"></param>
        /// <returns></returns>
        public static string GetExPublicKeyByPrivk(string privk, string coin_type)
        {
            // GetMasterPubKeyByMasterPrivk passes 0 here, while this method passes the code from
            // the coin string. That code is also 0 for "0@0" and "0@31".
            var ptr = GetExPublicKey(privk, CoinBase.GetApiCoinType(coin_type));
            string pubkey = Methods.IntPtrToString(ptr);
            FreeAlloc(ptr);//释放内存
            if (string.IsNullOrEmpty(pubkey)) throw new Exception("非法的私钥！(" + coin_type + "）");
            return pubkey;
        }

        /// <summary>
        /// 转换为实际的币种代码
        /// </summary>
        /// <param name="coin_type"></param>
        /// <param name="sign">是否是交易</param>
        /// <returns></returns>
        public static int GetApiCoinType(string coin_type, bool sign = false)
        {
            // This reads the second part, unlike GetRealApiCoinType, which reads the first. For
            // "a@b" with a not "60" and not the "0@31" pair, the result is b, or a when b is not a
            // number (a token contract such as TRON's "195@T..."). "Testnet"-style
            // strings without '@' throw IndexOutOfRangeException when read at index 1.
            string[] coinAry = coin_type.Split('@');
            // The first part is tested before index 1 is read, so "60" without any '@' still
            // returns ETH.
            if (coinAry[0] == "60")
            {
                return CoinBase.ETH;
            }
            else if (coinAry[0] == "0" && coinAry[1] == "31")
            {
                // Signing and transaction building pass sign=true, so "0@31" reaches the native
                // library as USDT (207). Key and address derivation use the default and get BTC
                // (0). Keys and addresses are then shared with the BTC path, while transactions
                // use the USDT code.
                if (sign) return CoinBase.USDT;
                return CoinBase.BTC;
            }
            else
            {
                // For "145@145" this returns 145, and for "60@60" the earlier branch already
                // returned 60. A non-numeric second part is a token contract (TRON's "195@T..."),
                // which takes the code of its chain, the first part.
                int code;
                // "145@145" gives 145, "0@5" gives 5, "195@TXyz" gives 195 through the fallback,
                // and "abc@def" throws FormatException from Convert.ToInt32. int.TryParse also
                // accepts a leading sign and surrounding white space, so "2@ 2" gives 2.
                return int.TryParse(coinAry[1], out code) ? code : Convert.ToInt32(coinAry[0]);
            }
        }

        /// <summary>
        /// 根据父私钥推算出子私钥
        /// </summary>
        /// <param name="pprivk"></param>
        /// <param name="index"></param>
        /// <param name="apiCoinType"></param>
        /// <returns></returns>
        public static string GetSubPrivKeyByPPrivk(string pprivk, uint index, string apiCoinType)
        {
            // Sub-key derivation resolves the coin through Methods.GetRealApiCoinType, not through
            // CoinBase.GetApiCoinType. The first and second parts of the string are read
            // differently, so callers must pass the same string shape as elsewhere.
            int reallyCoinType = Methods.GetRealApiCoinType(apiCoinType);
            // The index is a uint, so any value up to 4294967295 can be passed, including
            // 2147483692.
            var ptr = GetSubPrivKey(pprivk, index, reallyCoinType);
            string privkey = Methods.IntPtrToString(ptr);
            FreeAlloc(ptr);//释放内存
            // The numeric prefix in the message lets callers tell this failure from the public-key
            // ones (50011, 50012).
            if (string.IsNullOrEmpty(privkey)) throw new Exception("50010:非法的私钥！");
            // The child private key is returned unchanged, and failure is signalled only by the
            // exception carrying 50010.
            return privkey;
        }

        /// <summary>
        /// 根据父公钥推算出子公钥
        /// </summary>
        /// <param name="ppubkey"></param>
        /// <param name="index"></param>
        /// <param name="coin_type"></param>
        /// <returns></returns>
        public static string GetPubSubPubKeyByPPubKey(string ppubkey, long index, string apiCoinType)
        {
            // This uses the same resolver as GetSubPrivKeyByPPrivk. GetCoinMasterKeyByPubk calls
            // this twice and passes its own coin string through unchanged.
            int reallyCoinType = Methods.GetRealApiCoinType(apiCoinType);
            // The index arrives as a long, so values above int.MaxValue such as 2147483692 reach
            // the native import, which also takes a long.
            var ptr = GetPubSubPubKey(ppubkey, index, reallyCoinType);
            string pubkey = Methods.IntPtrToString(ptr);
            FreeAlloc(ptr);//释放内存
            // The 50011 failure is not caught here, so when GetCoinMasterKeyByPubk calls this
            // method it reaches that method's caller.
            if (string.IsNullOrEmpty(pubkey)) throw new Exception("50011:非法的公钥！");
            return pubkey;
        }

        /// <summary>
        /// 根据顶级私钥推算出子公钥
        /// </summary>
        /// <param name="pprivk"></param>
        /// <param name="index"></param>
        /// <param name="coin_type"></param>
        /// <returns></returns>
        public static string GetPrivSubPubKeyByPubKey(string pprivkey, uint index, string apiCoinType)
        {
            // Unlike the two methods above, this resolves the coin through
            // CoinBase.GetApiCoinType, which reads the second part of the string.
            var ptr = GetPrivSubPubKey(pprivkey, index, CoinBase.GetApiCoinType(apiCoinType));
            // This passes BTC's code for "0@31", because sign is left false.
            string pubkey = Methods.IntPtrToString(ptr);
            FreeAlloc(ptr);//释放内存
            // The 50012 prefix separates this failure from 50010 and 50011.
            if (string.IsNullOrEmpty(pubkey)) throw new Exception("50012:非法的私钥！");
            return pubkey;
        }

        /// <summary>
        /// 根据私钥离线签名
        /// </summary>
        /// <param name="tx"></param>
        /// <param name="privkeys"></param>
        /// <param name="coin_type"></param>
        /// <returns></returns>
        public static string SignatureByPrivkeys(string tx, string privkeys, string coin_type, string reserved = "")
        {
            // Only these two exact strings use the native call that takes the extra reserved
            // argument. Every other coin, including "60@..." tokens, goes through Signature.
            if (coin_type == "145@145" || coin_type == "194@194")
            {
                // sign=true is passed so that the signing code matches the one
                // NewTransactionByJson used to build the transaction.
                var ptr = SignSignature(tx, privkeys, CoinBase.GetApiCoinType(coin_type, true), reserved);
                // For "145@145" the code is 145 and for "194@194" it is 194. sign=true changes
                // only "0@31".
                string hex = Methods.IntPtrToString(ptr);
                FreeAlloc(ptr);
                // An empty result is returned as is, not thrown, so callers must treat "" as a
                // failed signature.
                return hex;
            }
            else
            {
                // This must use the same sign=true mapping as NewTransactionByJson. Otherwise a
                // "0@31" transaction built as USDT would be signed as BTC.
                var ptr = Signature(tx, privkeys, CoinBase.GetApiCoinType(coin_type, true));
                // For "0@31", GetApiCoinType with sign=true returns 207, so the USDT code reaches
                // Signature. For "60@token" it returns 60.
                string hex = Methods.IntPtrToString(ptr);
                FreeAlloc(ptr);
                // Like the branch above, an empty result is returned rather than thrown.
                return hex;
            }
        }

        /// <summary>
        /// 根据keystore文件离线签名
        /// </summary>
        /// <param name="tx"></param>
        /// <param name="ks_file"></param>
        /// <param name="pass"></param>
        /// <param name="coin_type"></param>
        /// <returns></returns>
        public static string SignatureByKSFile(string tx, string ks_file, string pass, string coin_type)
        {
            // sign=true as in the private-key path, so "0@31" is signed with the code
            // NewTransactionByJson built it with.
            var ptr = SignatureByKS(tx, ks_file, pass, CoinBase.GetApiCoinType(coin_type, true));
            // The keystore argument and password go to the native call as given, and nothing is
            // read from disk on this side.
            string hex = Methods.IntPtrToString(ptr);
            FreeAlloc(ptr);
            // No empty check is made, so a failed keystore signature reaches the caller as an
            // empty or null string.
            return hex;
        }

        /// <summary>
        /// 根据json准备未签名的交易
        /// </summary>
        /// <param name="tx_json_str"></param>
        /// <param name="coin_type"></param>
        /// <returns></returns>
        public static string NewTransactionByJson(string tx_json_str, string coin_type)
        {
            // sign=true makes "0@31" build a USDT transaction. SignatureByPrivkeys uses the same
            // flag, so the two steps agree on the code.
            var ptr = NewTransaction(tx_json_str, CoinBase.GetApiCoinType(coin_type, true));
            // The JSON text goes to the native call unparsed, so its format is checked only there.
            string json = Methods.IntPtrToString(ptr);
            FreeAlloc(ptr);
            // The result is returned unchecked. Callers must detect an empty or invalid JSON
            // result themselves.
            return json;
        }

        /// <summary>
        /// 验证地址
        /// </summary>
        /// <param name="tx"></param>
        /// <param name="coin_type"></param>
        /// <returns></returns>
        public static bool VerifyTransationAddress(string addr, string coin_type)
        {
            // Any exception returns false. That covers a malformed coin string (Format or
            // IndexOutOfRange), a missing native library and a marshalling failure, so false alone
            // does not mean the address is syntactically wrong.
            try
            {
                // VerifyAddress returns a bool directly, so there is no buffer to copy or free on
                // this path.
                bool ok = VerifyAddress(addr, CoinBase.GetApiCoinType(coin_type));
                return ok;
            }
            catch
            {
                // The caught exception is discarded, so callers cannot tell a failed verification
                // from an address rejected by the library.
                return false;
            }
        }

        /// <summary>
        /// 获取支持交易的币种列表
        /// </summary>
        /// <returns></returns>
        public static List<string> GetSupportCoins()
        {
            // The native buffer is copied into a managed string before FreeAlloc releases it.
            // Reading the pointer after the free would read released memory.
            var ptr = GetSupportedCoins();
            string jsonStr = Methods.IntPtrToString(ptr);
            // After this point only jsonStr is used, and the released pointer is not read again.
            FreeAlloc(ptr);
            // This is expected to be a JSON array of coin short names. If the native call returns
            // "null" or an empty string, the result is null, and GetNewCoinDatas then throws when
            // it calls Find on it.
            List<string> coins = JsonConvert.DeserializeObject<List<string>>(jsonStr);
            // The names in this list are later compared by exact string equality, so their case
            // and spelling must match the row names in GetNewCoinDatas.
            return coins;
        }

        /// <summary>
        /// 估算交易带宽
        /// </summary>
        /// <param name="tx_json_str"></param>
        /// <param name="apiCoinType"></param>
        /// <returns></returns>
        public static int EstimateBandwidth(string tx_json_str, string apiCoinType)
        {
            // The coin is read from the first part, so TRON tokens ("195@<contract>") resolve to 195.
            var ptr = NewTransaction(tx_json_str, GetRealApiCoinType(apiCoinType));
            // Unlike NewTransactionByJson, this uses GetRealApiCoinType. Both give 207 for "0@31",
            // but "5@31" gives 207 here and 31 there.
            string raw = Methods.IntPtrToString(ptr);
            // The length is halved as two hex characters per byte. A 400-character result gives
            // 400 / 2 + 65 = 265, and an odd length is truncated by integer division.
            FreeAlloc(ptr);
            // Bytes of the unsigned transaction plus one 65-byte signature; 0 when it cannot be built.
            return string.IsNullOrEmpty(raw) ? 0 : raw.Length / 2 + 65;
        }

        /// <summary>
        /// 合约转账参数(ABI编码)
        /// </summary>
        /// <param name="toAddress"></param>
        /// <param name="amount"></param>
        /// <param name="apiCoinType"></param>
        /// <returns></returns>
        public static string TransferParamsAbi(string toAddress, string amount, string apiCoinType)
        {
            // transfer(address,uint256): the 20 bytes after the version byte of the base58 address
            // (version, 20 bytes, 4 check bytes), then the amount, each as a 32-byte hex word.
            System.Numerics.BigInteger n = 0;
            // Digits are read left to right, most significant first. A leading '1' has value 0 and
            // adds nothing to n, but the fixed shift and mask below still pick the same bit
            // positions.
            foreach (char ch in toAddress)
            {
                int d = "123456789ABCDEFGHJKLMNPQRSTUVWXYZabcdefghijkmnopqrstuvwxyz".IndexOf(ch);
                // White space, or a hex address starting with '0', also throws, with the coin
                // string in the message. An empty address skips the loop and leaves n at 0.
                if (d < 0) throw new Exception("非法的地址！(" + apiCoinType + "）");
                // "2" gives d = 1 and n = 1, and "21" gives 1 × 58 + 0 = 58.
                n = n * 58 + d;
            }
            // Shifting right by 32 drops the four check bytes. The mask 2^160 − 1 then keeps 20
            // bytes and clears the version byte above them.
            var address = (n >> 32) & ((System.Numerics.BigInteger.One << 160) - 1);
            // "x64" writes lowercase hex padded to 64 digits, so in-range values give 128
            // characters with no "0x" and no function selector. BigInteger.Parse accepts only an
            // integer with optional sign and white space, so "1.5" throws FormatException. An
            // amount of "100" gives a word ending in "64".
            return address.ToString("x64") + System.Numerics.BigInteger.Parse(amount).ToString("x64");
        }

        #endregion 币种业务总方法
    }
}
