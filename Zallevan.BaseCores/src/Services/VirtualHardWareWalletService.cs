/*
 * Emulates the wallet device inside the process. The wallet lives in a CoinWallet held by
 * HardWareData, and its stored master key is decrypted with the caller's password whenever a key
 * is needed. Each replacement of HardWareData is saved to StaticItems.WalletDataPath when real
 * hardware is off. Key derivation and signing run locally through CoinBase. Most operations first
 * call GetMasterPubKey, which throws when no wallet is held, as the device service does.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Zallevan.BaseCores.Commons;
using Zallevan.BaseCores.Entitys.Request;
using Zallevan.BaseCores.Globals;
using Zallevan.BaseCores.Interfaces;
using Zallevan.BaseCores.DeEncrypt;
using System.Security.Cryptography;

namespace Zallevan.BaseCores.Services
{  
    /// <summary>
    /// Saved and loaded as a whole; its only content is the current wallet.
    /// </summary>
    public class HardWareData
    {
        public CoinWallet CoinWallet { get; set; }
    }

    public class VirtualHardWareWalletService : VirtualBaseHardWareService, IHardWareWalletService
    {
        /// <summary>
        /// Cache behind the HardWareData property; null means nothing has been loaded yet.
        /// </summary>
        HardWareData hardWareData;
        public VirtualHardWareWalletService(string serialName)
        {
            hardWareData = null;
        }
        public HardWareData HardWareData
        {
            get
            {
                // On first read the data is loaded from the wallet path unless real hardware is in
                // use. If that gives null, an empty HardWareData is used, so the getter never
                // returns null.
                if (hardWareData == null)
                {
                    if(!DynamicItems.UseRealHardWare)
                        hardWareData = Methods.Get<HardWareData>("", StaticItems.WalletDataPath);
                }
                if (hardWareData == null)
                    hardWareData = new HardWareData();
                return hardWareData;
            }
            set
            {
                // Assigning null resets the data to an empty HardWareData. Each assignment is
                // written back to the wallet path when real hardware is off.
                hardWareData = value;
                if(hardWareData == null)
                    hardWareData = new HardWareData();
                if (!DynamicItems.UseRealHardWare)
                    Methods.Set<HardWareData>(hardWareData, "", StaticItems.WalletDataPath);
            }
        }
        public bool DropWallet()
        {
            // Goes through the setter, so the saved data becomes an empty HardWareData and later
            // calls see no wallet.
            HardWareData = null;
            return true;
        }
        public CoinWallet CoinWallet
        {
            get
            {
                return HardWareData.CoinWallet;
            }
            set
            {
                // Assigning HardWareData to itself runs its setter, which saves the change;
                // setting only the inner property would leave the saved data as it was.
                HardWareData.CoinWallet = value; HardWareData = HardWareData;
            }
        }
        public CoinWallet GetCoinWallet()
        {
            CoinWallet walletCopy = Methods.CtoDParser(CoinWallet, new CoinWallet());
            walletCopy.WalletMasterKey = "";
            return walletCopy;
        }
        public bool DblockHardWareWallet()
        {
            return false;
        }
        public bool LockHardWareWallet()
        {
            return false;
        }
        public bool SetHardWareGateWayUserInfo(long merchantId, string ip, long port, string sign_pubkey, long userId)
        {
            GetMasterPubKey();
            SetGateWayInfoRequest setGateWayInfoRequest = new SetGateWayInfoRequest();
            setGateWayInfoRequest.merchanId = merchantId;
            setGateWayInfoRequest.ip = ip;
            setGateWayInfoRequest.port = port.ToString();
            setGateWayInfoRequest.sign_pubkey = sign_pubkey;
            setGateWayInfoRequest.userId = userId;
            return true;
        }
        public SetGateWayInfoRequest GetHardWareGateWayUserInfo()
        {
            GetMasterPubKey();
            return null;
        }
        public bool SetCoinLimitInfo(CoinLimit coinLimit)
        {
            GetMasterPubKey();
            return true;
        }
        public string SignatureTransaction(string tx, string password, List<long> addressIndexs, string apiCoinType, string reserved = "", int transtype = 0, string signapply = "")
        {
            GetMasterPubKey();
            // An empty result from decryption ends the call with an empty string.
            string masterKey = BaseAes.Decrypt(CoinWallet.WalletMasterKey, password);
            if (string.IsNullOrEmpty(masterKey))
                return "";
            // Keys for "0@31" are derived on the "0@0" branch, while the original name is still
            // used for exporting the keys and for signing.
            string coinPMPrivk = CoinBase.GetCoinMasterKeyByPrivk(masterKey, apiCoinType == "0@31" ? "0@0" : apiCoinType);
            // Derivation runs from the master key to the coin master key, then to its child
            // 0x80000000, then to one child per address index.
            string coinPrivk = CoinBase.GetSubPrivKeyByPPrivk(coinPMPrivk, 0x80000000, apiCoinType == "0@31" ? "0@0" : apiCoinType);

            string privKeys = "";

            // Caches exported keys by index, so a repeated index is derived once but appears once
            // per occurrence, separated by spaces. For example, indexes [3, 5, 3] give "k3 k5 k3".
            Dictionary<long, String> keyStore = new Dictionary<long,string>();
            addressIndexs.ForEach(p =>
            {
                if (keyStore.ContainsKey(p))
                    privKeys += " " +keyStore[p];
                else
                {
                    // Convert.ToUInt32 throws OverflowException for an index below 0 or above
                    // uint.MaxValue.
                    string privKey = CoinBase.GetSubPrivKeyByPPrivk(coinPrivk, Convert.ToUInt32(p), apiCoinType == "0@31" ? "0@0" : apiCoinType);
                    string exportedPrivKey = CoinBase.GetExportedPrivKeyByMKey(privKey, apiCoinType);
                    keyStore.Add(p, exportedPrivKey);
                    if (privKeys == "" )
                        privKeys += exportedPrivKey;
                    else
                        privKeys += " " + exportedPrivKey;
                }
                
            });
            
            string signTX = CoinBase.SignatureByPrivkeys(tx,
                privKeys, apiCoinType,reserved);
            return signTX;
        }
        public string GetCoinPubKey(string apiCoinType)
        {
            GetMasterPubKey();
            // Looks up the stored CoinData for this exact ApiCoinType. An unknown coin gives an
            // empty string, not an exception.
            CoinData coinData = CoinWallet.CoinDatas.Find(p => p.ApiCoinType == apiCoinType);
            if (coinData == null)
                return "";
            return coinData.CoinPubKey;
        }
        public List<string> GetSupportCoins()
        {
            List<string> allCoin;
            GetMasterPubKey();
            // The list comes from CoinBase, not from the stored wallet.
            allCoin = CoinBase.GetSupportCoins();
            return allCoin;
        }
        public bool SetNewMemoric(string memoric, string password, bool force = false)
        {
            string masterPub = "";
            try
            {
                masterPub = GetMasterPubKey();                
            }
            catch (Exception)
            {
            }
            if (!string.IsNullOrEmpty(masterPub))
            {
                if (force)
                {
                    // The last constructor argument is false when a mnemonic is passed and true
                    // where a master key is passed. The wallet name is always empty on import.
                    CoinWallet coinWallet = new CoinWallet("", password, memoric, false);
                    CoinWallet = coinWallet;
                    return true;
                }
                else
                {
                    string seed = CoinBase.GetSeedByMemoryCode(memoric);
                    string mkey = CoinBase.GetMasterKeyBySeed(seed);
                    string mPub = CoinBase.GetMasterPubKeyByMasterPrivk(mkey);
                    // The same mnemonic may be imported again over itself; a different one throws
                    // unless force is set.
                    if (masterPub == mPub)
                    {
                        CoinWallet coinWallet = new CoinWallet("", password, memoric, false);
                        CoinWallet = coinWallet;
                        return true;
                    }
                    else
                    {
                        throw new Exception("硬件钱包已经导入，不允许新建钱包！");
                    }
                }
            }
            // With no wallet held, the import is stored at once and always reports true.
            CoinWallet coinWalletNew = new CoinWallet("", password, memoric, false);
            CoinWallet = coinWalletNew;
            return true;
        }
        public bool SetNewMasteKey(string masterKey, string password, bool force = false)
        {
            string masterPub = "";
            try
            {
                masterPub = GetMasterPubKey();
            }
            catch (Exception)
            {
            }
            if (!string.IsNullOrEmpty(masterPub))
            {
                if (force)
                {
                    CoinWallet coinWallet = new CoinWallet("", password, masterKey, true);
                    CoinWallet = coinWallet;
                    return true;
                }
                else
                {
                    // The given private key yields the public key that is compared with the stored
                    // one.
                    string mPub = CoinBase.GetMasterPubKeyByMasterPrivk(masterKey);
                    if (masterPub == mPub)
                    {
                        CoinWallet coinWallet = new CoinWallet("", password, masterKey, true);
                        CoinWallet = coinWallet;
                        return true;
                    }
                    else
                    {
                        throw new Exception("硬件钱包已经导入，不允许新建钱包！");
                    }
                }
            }
            CoinWallet coinWalletNew = new CoinWallet("", password, masterKey, true);
            CoinWallet = coinWalletNew;
            return true;
        }
        public bool ResetPassWord(string oldPwd, string newPwd, bool updatePwd)
        {
            GetMasterPubKey();
            // The old password must decrypt the stored key. The wallet is then rebuilt from that
            // key under the new password, keeping its name.
            string masterKey = BaseAes.Decrypt(CoinWallet.WalletMasterKey, oldPwd);
            if (string.IsNullOrEmpty(masterKey))
            {
                return false;
            }
            else
            {
                CoinWallet coinWallet = new CoinWallet(CoinWallet.WalletName, newPwd, masterKey, true);
                CoinWallet = coinWallet;
                return true;
            }
        }
        public bool VerifyPassWord(string passWord, bool updatePwd)
        {
            GetMasterPubKey();
            string masterKey = BaseAes.Decrypt(CoinWallet.WalletMasterKey, passWord);
            if (string.IsNullOrEmpty(masterKey))
                return false;
            return true;
        }
        public string GetMasterPubKey()
        {
            // Reading CoinWallet may load the saved wallet on first use. A wallet with an empty
            // public key returns it as is rather than throwing.
            if (CoinWallet == null)
                throw new Exception("硬件钱包尚未导入！");
            return CoinWallet.WalletMasterPubKey;
        }
        public bool UpdateWallet(string password, bool updatePwd)
        {
            GetMasterPubKey();
            string masterKey = BaseAes.Decrypt(CoinWallet.WalletMasterKey, password);
            if (string.IsNullOrEmpty(masterKey))
            {
                return false;
            }
            else
            {
                // Rebuilds the wallet from its decrypted key under the same password, which
                // replaces and saves it.
                CoinWallet coinWallet = new CoinWallet(CoinWallet.WalletName, password, masterKey, true);
                CoinWallet = coinWallet;
                return true;
            }
        }
        public bool VerifyHasKey()
        {
            // Throws when no wallet is held; otherwise true only when the stored public key is
            // non-empty.
            string masterPub = GetMasterPubKey();
            if (!string.IsNullOrEmpty(masterPub))
                return true;
            return false;
        }
        public string GetCoinPrivk(string apiCoinType, long addressIndex, string password)
        {
            string masterPub = GetMasterPubKey();
            // An empty public key ends the call before any decryption.
            if (string.IsNullOrEmpty(masterPub))
                return "";
            string masterKey = BaseAes.Decrypt(CoinWallet.WalletMasterKey, password);
            if (string.IsNullOrEmpty(masterKey))
            {
                return "";
            }
            else
            {
                // Same chain as in SignatureTransaction, but without the "0@31" substitution. The
                // derived child key is returned without the export step that signing uses.
                string coinPMPrivk = CoinBase.GetCoinMasterKeyByPrivk(masterKey ,apiCoinType);
                string coinPrivk = CoinBase.GetSubPrivKeyByPPrivk(coinPMPrivk, 0x80000000,apiCoinType);
                return CoinBase.GetSubPrivKeyByPPrivk(coinPrivk, Convert.ToUInt32(addressIndex), apiCoinType);
            }
        }
    }
}
