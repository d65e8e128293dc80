/*
 * Drives a wallet device over serial: importing a mnemonic or a master key, checking and changing
 * passwords, reading coin public and private keys, signing transactions, and setting spending
 * limits and gateway settings. Most operations first call GetMasterPubKey, which throws unless the
 * device answers the key query with status 0, so the operation's own request is never sent to an
 * empty or silent device. Each request then goes through SendAndResponse from BaseHardWareService,
 * and status 0 in the reply means success. Most failures come back as false or an empty string; an
 * import onto an empty device throws when it fails.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Zallevan.BaseCores.Commons;
using Zallevan.BaseCores.Entitys.Request;
using Zallevan.BaseCores.Globals;
using Zallevan.BaseCores.Interfaces;

namespace Zallevan.BaseCores.Services
{ 
    public class HardWareWalletService : BaseHardWareService, IHardWareWalletService
    {
        public HardWareWalletService (string serialName)
        {
            // Only opens the port through InitHardWareService; nothing is sent to the device until
            // a method is called.
            InitHardWareService(serialName);
        }
        public bool DblockHardWareWallet()
        {
            try
            {
                DeblockRequest deblockRequest = new DeblockRequest()
                {
                    request_id = GetRequestId()
                };
                HardWareBaseResponse hardWareBaseResponse = this.SendAndResponse(deblockRequest, false);
                // The request_id is not checked here, unlike in VerfiyIsHardWareWallet: any reply
                // that parses to an object gives true whatever its status, and only a null reply
                // or a thrown exception gives false.
                if (hardWareBaseResponse != null)
                    return true;
                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }
        public bool DropWallet()
        {
            // Sends nothing to the device and always reports success.
            return true;
        }
        public bool LockHardWareWallet()
        {
            try
            {
                LockRequest lockRequest = new LockRequest()
                {
                    request_id = GetRequestId()
                };
                HardWareBaseResponse hardWareBaseResponse = this.SendAndResponse(lockRequest, false);
                // Same rule as DblockHardWareWallet: success means any non-null parsed reply,
                // whatever its status.
                if (hardWareBaseResponse != null)
                    return true;
                return false;
            }
            catch (Exception)
            {
                return false;
            }
            
        }
        public bool SetHardWareGateWayUserInfo(long merchantId, string ip, long port, string sign_pubkey, long userId)
        {
            // Called for its side effect alone: it throws unless the device holds a key and
            // answers with status 0, so the gateway request is sent only to a device that has a
            // key.
            GetMasterPubKey();
            // No id is taken from GetRequestId for this request, so the counter does not move.
            SetGateWayInfoRequest setGateWayInfoRequest = new SetGateWayInfoRequest();
            setGateWayInfoRequest.merchanId = merchantId;
            setGateWayInfoRequest.ip = ip;
            // The port is sent as a decimal string; for example, 8080 becomes "8080".
            setGateWayInfoRequest.port = port.ToString();
            setGateWayInfoRequest.sign_pubkey = sign_pubkey;
            setGateWayInfoRequest.userId = userId;
            HardWareBaseResponse hardWareBaseResponse = this.SendAndResponse(setGateWayInfoRequest, false);
            if (hardWareBaseResponse.status == 0)
                return true;
            return false;
        }
        public SetGateWayInfoRequest GetHardWareGateWayUserInfo()
        {
            GetMasterPubKey();
            
            GetGateWayInfoRequest getGateWayInfoRequest = new GetGateWayInfoRequest();
            HardWareBaseResponse hardWareBaseResponse = this.SendAndResponse(getGateWayInfoRequest, false);
            if (hardWareBaseResponse.status == 0)
            {
                // The content is JSON in the shape of the set request, so the stored gateway
                // settings come back as a SetGateWayInfoRequest.
                SetGateWayInfoRequest gateWayInfoRequest = JsonConvert.DeserializeObject<SetGateWayInfoRequest>(hardWareBaseResponse.content);
                return gateWayInfoRequest;
            }
            return null;
        }

        public bool SetCoinLimitInfo(CoinLimit coinLimit)
        {
            GetMasterPubKey();
            SetApplyLimitRequest setApplyLimitRequest = new SetApplyLimitRequest();
            // The limits are sent only when coinLimit.status is 1. With any other status both
            // fields are "0"; for example, status 0 with singleLimit "5" still sends "0".
            setApplyLimitRequest.singlelimit = coinLimit.status == 1 ? coinLimit.singleLimit : "0";
            setApplyLimitRequest.daylimit = coinLimit.status == 1 ? coinLimit.dayLimit : "0";
            setApplyLimitRequest.coin = coinLimit.apiCoinType;
            HardWareBaseResponse hardWareBaseResponse = this.SendAndResponse(setApplyLimitRequest, false);
            if (hardWareBaseResponse.status == 0)
                return true;
            return false;
        }
        public string SignatureTransaction(string tx, string password, List<long> addressIndexs, string apiCoinType,string reserved="",int transtype = 0,string signapply = "")
        {
            GetMasterPubKey();
            // Turns the API coin name into a numeric coin type, which also picks the prefix sent
            // with the request.
            int cointype = CoinBase.GetRealApiCoinType(apiCoinType);
            SignTransactionRequest signTransactionRequest = new SignTransactionRequest()
            {
                request_id = GetRequestId()
            };
            signTransactionRequest.cointype = cointype;
            signTransactionRequest.coin = apiCoinType;
            signTransactionRequest.signtx = tx;
            signTransactionRequest.password = password;
            signTransactionRequest.path = addressIndexs;
            signTransactionRequest.tradetype = transtype;
            signTransactionRequest.reserved = reserved;
            signTransactionRequest.prefix = CoinBase.GetPrePrivk(cointype);
            HardWareBaseResponse hardWareBaseResponse = this.SendAndResponse(signTransactionRequest, false);
            // On status 0 the device's content is returned as is. Any other status gives an empty
            // string, not an exception.
            if (hardWareBaseResponse.status == 0)
                return hardWareBaseResponse.content;
            return "";
        }
        public string GetCoinPubKey(string apiCoinType)
        {
            GetMasterPubKey();
            int cointype = CoinBase.GetRealApiCoinType(apiCoinType);
            GetCoinPubKeyRequest getCoinPubKeyRequest = new GetCoinPubKeyRequest()
            {
                request_id = GetRequestId()
            };
            getCoinPubKeyRequest.cointype = cointype;
            HardWareBaseResponse hardWareBaseResponse = this.SendAndResponse(getCoinPubKeyRequest, false);
            if (hardWareBaseResponse.status == 0)
                return hardWareBaseResponse.content;
            return "";
        }
        public List<string> GetSupportCoins()
        {
            List<string> allCoin = new List<string>();
            GetMasterPubKey();
            GetSupportCoinRequest getSupportCoinRequest = new GetSupportCoinRequest()
            {
                request_id = GetRequestId()
            };
            HardWareBaseResponse hardWareBaseResponse = this.SendAndResponse(getSupportCoinRequest, false);
            // Status 0 with empty content is treated like a failure. Either way an empty list is
            // returned, never null; otherwise the content is parsed as a JSON array of strings.
            if(hardWareBaseResponse.status == 0 && !string.IsNullOrEmpty(hardWareBaseResponse.content))
                return JsonConvert.DeserializeObject<List<string>>(hardWareBaseResponse.content);
            return allCoin;
        }
        public bool SetNewMemoric(string memoric, string password, bool force = false)
        {
            string masterPub = "";
            // GetMasterPubKey throws on an empty device. That exception is swallowed, and the
            // empty key is read as "not imported yet"; a port that failed or gave no answer is
            // passed on, so a stored wallet is not taken for an empty one.
            try
            {
                masterPub = GetMasterPubKey();
            }
            catch (Exception ex)
            {
                if (ex.Message != "硬件钱包尚未导入！") throw;
            }
            // A key is already stored. It is replaced only with force, or when the given mnemonic
            // yields the very same master public key.
            if (!string.IsNullOrEmpty(masterPub))
            {
                if (force)
                {
                    // force skips the comparison; a non-zero status on this path gives false
                    // rather than an exception.
                    SetMemoricRequest setMemoricRequest = new SetMemoricRequest()
                    {
                        request_id = GetRequestId()
                    };
                    setMemoricRequest.password = password;
                    setMemoricRequest.mnemonic = memoric;
                    // Every import path sends StaticItems.UpdateSolt as updatepassword.
                    setMemoricRequest.updatepassword = StaticItems.UpdateSolt;
                    HardWareBaseResponse hardWareBaseResponse = this.SendAndResponse(setMemoricRequest, false);
                    if (hardWareBaseResponse.status == 0)
                        return true;
                    return false;

                }
                else
                {
                    // Goes from the mnemonic to a seed, from the seed to a master private key, and
                    // from that key to its public key, so the result can be compared with the key
                    // the device reported.
                    string seed = CoinBase.GetSeedByMemoryCode(memoric);
                    string mkey = CoinBase.GetMasterKeyBySeed(seed);
                    string mPub = CoinBase.GetMasterPubKeyByMasterPrivk(mkey);
                    if(masterPub == mPub)
                    {
                        SetMemoricRequest setMemoricRequest = new SetMemoricRequest()
                        {
                            request_id = GetRequestId()
                        };
                        setMemoricRequest.password = password;
                        setMemoricRequest.mnemonic = memoric;
                        setMemoricRequest.updatepassword = StaticItems.UpdateSolt;
                        HardWareBaseResponse hardWareBaseResponse = this.SendAndResponse(setMemoricRequest, false);
                        if (hardWareBaseResponse.status == 0)
                            return true;
                        return false;
                    }
                    else
                    {
                        // A different wallet on the device is never overwritten without force.
                        throw new Exception("硬件钱包已经导入，不允许新建钱包！");
                    }
                }
            }
            // Reached only when the device reported no key. The import is sent directly, and a
            // non-zero status here throws instead of returning false.
            SetMemoricRequest setMemoricRequestNew = new SetMemoricRequest()
            {
                request_id = GetRequestId()
            };
            setMemoricRequestNew.password = password;
            setMemoricRequestNew.mnemonic = memoric;
            setMemoricRequestNew.updatepassword = StaticItems.UpdateSolt;
            HardWareBaseResponse response = this.SendAndResponse(setMemoricRequestNew, false);
            if (response.status == 0)
                return true;
            throw new Exception("硬件钱包导入失败！");
        }
        /// <summary>
        /// Same flow as SetNewMemoric, except the caller supplies the master private key itself.
        /// The public key for the comparison is therefore derived from it in one step.
        /// </summary>
        public bool SetNewMasteKey(string masterKey, string password, bool force = false)
        {
            string masterPub = "";
            try
            {
                masterPub = GetMasterPubKey();
            }
            catch (Exception ex)
            {
                // Only the empty-device message is swallowed. The connection failure from
                // GetMasterPubKey, or any other exception, leaves the method.
                if (ex.Message != "硬件钱包尚未导入！") throw;
            }
            if (!string.IsNullOrEmpty(masterPub))
            {
                if (force)
                {
                    SetMasterKeyRequest setMasterKeyRequest = new SetMasterKeyRequest()
                    {
                        request_id = GetRequestId()
                    };
                    setMasterKeyRequest.password = password;
                    setMasterKeyRequest.privkey = masterKey;
                    setMasterKeyRequest.updatepassword = StaticItems.UpdateSolt;
                    HardWareBaseResponse hardWareBaseResponse = this.SendAndResponse(setMasterKeyRequest, false);
                    if (hardWareBaseResponse.status == 0)
                        return true;
                    return false;

                }
                else
                {
                    // The given private key yields the public key that is compared with the one on
                    // the device.
                    string mPub = CoinBase.GetMasterPubKeyByMasterPrivk(masterKey);
                    if (masterPub == mPub)
                    {
                        SetMasterKeyRequest setMasterKeyRequest = new SetMasterKeyRequest()
                        {
                            request_id = GetRequestId()
                        };
                        setMasterKeyRequest.password = password;
                        setMasterKeyRequest.privkey = masterKey;
                        setMasterKeyRequest.updatepassword = StaticItems.UpdateSolt;
                        HardWareBaseResponse hardWareBaseResponse = this.SendAndResponse(setMasterKeyRequest, false);
                        if (hardWareBaseResponse.status == 0)
                            return true;
                        return false;
                    }
                    else
                    {
                        throw new Exception("硬件钱包已经导入，不允许新建钱包！");
                    }
                }
            }
            SetMasterKeyRequest setMasterKeyRequestNew = new SetMasterKeyRequest()
            {
                request_id = GetRequestId()
            };
            setMasterKeyRequestNew.password = password;
            setMasterKeyRequestNew.privkey = masterKey;
            setMasterKeyRequestNew.updatepassword = StaticItems.UpdateSolt;
            HardWareBaseResponse response = this.SendAndResponse(setMasterKeyRequestNew, false);
            if (response.status == 0)
                return true;
            // As with mnemonics, a failed import onto an empty device throws, while the force and
            // same-key paths above return false.
            throw new Exception("硬件钱包导入失败！");
        }
        public bool ResetPassWord(string oldPwd, string newPwd, bool updatePwd)
        {
            GetMasterPubKey();
            ReSetPassWordRequest reSetPassWordRequest = new ReSetPassWordRequest()
            {
                request_id = GetRequestId()
            };
            reSetPassWordRequest.oldpassword = oldPwd;
            reSetPassWordRequest.newpassword = newPwd;
            HardWareBaseResponse hardWareBaseResponse = this.SendAndResponse(reSetPassWordRequest, false);
            if (hardWareBaseResponse.status == 0)
                return true;
            return false;
        }
        public bool VerifyPassWord(string passWord, bool updatePwd)
        {
            GetMasterPubKey();
            VerfiyPassWordRequest verfiyPassWordRequest = new VerfiyPassWordRequest()
            {
                request_id = GetRequestId()
            };
            verfiyPassWordRequest.password = passWord;
            // updatePwd is sent as type 1 when true and 0 when false.
            verfiyPassWordRequest.type = updatePwd ? 1 : 0;
            HardWareBaseResponse hardWareBaseResponse = this.SendAndResponse(verfiyPassWordRequest, false);
            if (hardWareBaseResponse.status == 0)
                return true;
            return false;
        }
        public string GetMasterPubKey()
        {
            GetMasterPubKeyRequest getMasterPubKeyRequest = new GetMasterPubKeyRequest()
            {
                request_id = GetRequestId()
            };
            HardWareBaseResponse hardWareBaseResponse = this.SendAndResponse(getMasterPubKeyRequest, false);
            // Status 0 returns the content even when it is empty. Callers that need a key, such as
            // VerifyHasKey and the import methods, test for an empty string themselves.
            if (hardWareBaseResponse.status == 0)
                return hardWareBaseResponse.content;
            // request_id -1 is SerialBase's reply for a port that failed: the device said nothing.
            if (hardWareBaseResponse.request_id == -1)
                throw new System.IO.IOException("硬件钱包连接失败！");
            // Any other non-zero status is read as a device with no key. SetNewMemoric and
            // SetNewMasteKey match this exact message text, so changing it changes how they treat
            // an empty device.
            throw new Exception("硬件钱包尚未导入！");
        }
        public bool UpdateWallet(string password, bool updatePwd)
        {
            GetMasterPubKey();
            UpdateWalletRequest updateWalletRequest = new UpdateWalletRequest()
            {
                request_id = GetRequestId()
            };
            updateWalletRequest.password = password;
            updateWalletRequest.type = updatePwd ? 1 : 0;
            HardWareBaseResponse hardWareBaseResponse = this.SendAndResponse(updateWalletRequest, false);
            if (hardWareBaseResponse.status == 0)
                return true;
            return false;
        }
        public bool VerifyHasKey()
        {
            // This first call throws when the device has no key or cannot be reached. The second
            // query then decides, and only status 0 with non-empty content gives true.
            GetMasterPubKey();
            GetMasterPubKeyRequest getMasterPubKeyRequest = new GetMasterPubKeyRequest()
            {
                request_id = GetRequestId()
            };
            HardWareBaseResponse hardWareBaseResponse = this.SendAndResponse(getMasterPubKeyRequest, false);
            if (hardWareBaseResponse.status == 0 && !string.IsNullOrEmpty(hardWareBaseResponse.content))
                return true;
            return false;
        }
        public string GetCoinPrivk(string apiCoinType, long addressIndex, string password)
        {
            GetMasterPubKey();
            int cointype = CoinBase.GetRealApiCoinType(apiCoinType);
            GetAddressPrivKey getAddressPrivKey = new GetAddressPrivKey()
            {
                request_id = GetRequestId()
            };
            getAddressPrivKey.cointype = cointype;
            getAddressPrivKey.password = password;
            // The single index is sent as its decimal string; for example, 7 becomes "7". Signing,
            // by contrast, sends a list.
            getAddressPrivKey.path = addressIndex + "";
            getAddressPrivKey.prefix = CoinBase.GetPrePrivk(cointype);
            HardWareBaseResponse hardWareBaseResponse = this.SendAndResponse(getAddressPrivKey, false);
            if (hardWareBaseResponse.status == 0)
                return hardWareBaseResponse.content;
            return "";
        }
        public CoinWallet GetCoinWallet()
        {
            // Returns null for the device service; only the virtual service builds a CoinWallet
            // here.
            return null;
        }
    }
}
