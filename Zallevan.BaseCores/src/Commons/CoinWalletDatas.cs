/*
 * Builds a wallet from a mnemonic or a private key string and keeps a list of such wallets. The
 * constructor derives the master key, stores it only in the form returned by
 * DeEncrypt.BaseAes.Encrypt with the given password, and fills CoinDatas from
 * CoinBase.GetNewCoinDatas(true). For every used coin it derives a coin key, then the child at
 * index 2147483648, then the coin's extended public key. For non-EOS coins it also derives a main
 * address twice, once from the private path and once from the public path, and checks that the two
 * match.
 */
using System.Collections.Generic;

using Zallevan.BaseCores.Entitys.Request;
using Zallevan.BaseCores.Entitys.Response;

namespace Zallevan.BaseCores.Commons
{
    public class CoinWalletDatas
    {
        public CoinWalletDatas()
        {
            // Starts non-null so callers can add wallets without a null check.
            CoinWalletList = new List<CoinWallet>();
        }

        public List<CoinWallet> CoinWalletList { get; set; }
    }

    public class CoinWallet
    {
        public CoinWallet()
        {
        }

        public CoinWallet(string walletName, string password, string MnemonicWordOrPrivk, bool IsPrivateKey)
        {
            WalletId = System.Guid.NewGuid().ToString();
            WalletName = walletName;
            // The two branches differ only in where the master key string comes from: a seed
            // derived from the mnemonic, or the input itself used as the key. The per-coin loops
            // are identical and must be changed together.
            if (!IsPrivateKey)
            {
                var WalletSeedStr =CoinBase.GetSeedByMemoryCode(MnemonicWordOrPrivk);
                string WalletMasterKeyStr = CoinBase.GetMasterKeyBySeed(WalletSeedStr);

                WalletMasterKey = DeEncrypt.BaseAes.Encrypt(WalletMasterKeyStr, password);
                // Derived from the plain master key string, which is not kept in any property;
                // only the encrypted form is stored in WalletMasterKey.
                WalletMasterPubKey = CoinBase.GetExPublicKeyByPrivk(WalletMasterKeyStr, "0@0");

                CoinDatas = CoinBase.GetNewCoinDatas(true);
                CoinDatas.ForEach(p =>
                {
                    // Coins not marked Used keep null MasterPubKey and CoinPubKey and an empty
                    // MainAddress.
                    if (p.Used)
                    {
                        p.MasterPubKey = WalletMasterPubKey;
                        var ownerCoinPrivk = CoinBase.GetCoinMasterKeyByPrivk(WalletMasterKeyStr, p.ApiCoinType);

                        var hardenedPrivk = CoinBase.GetSubPrivKeyByPPrivk(ownerCoinPrivk, 2147483648, p.ApiCoinType);

                        p.CoinPubKey = CoinBase.GetExPublicKeyByPrivk(hardenedPrivk, p.ApiCoinType);
                        // EOS coins stop after CoinPubKey, so their MainAddress stays at the
                        // default empty string.
                        if (p.CoinGroup != CoinGroupBase.EOS)
                        {
                            // Index 10001 is derived once down the private path and once down the
                            // public path, and both must yield the same address.
                            var normalPrivk = CoinBase.GetSubPrivKeyByPPrivk(hardenedPrivk, 10001, p.ApiCoinType);

                            var pubSubpubKey = CoinBase.GetPubSubPubKeyByPPubKey(p.CoinPubKey, 10001, p.ApiCoinType);

                            var privkMainAddress = CoinBase.GetAddressByPrivk(normalPrivk, p.ApiCoinType);
                            var mainAddress = CoinBase.GetAddressByPubKey(pubSubpubKey, p.ApiCoinType);
                            // MainAddress is assigned before the comparison; on a mismatch the
                            // exception leaves ForEach and the constructor, so no wallet object is
                            // returned.
                            p.MainAddress = mainAddress;
                            if (privkMainAddress != mainAddress)
                                throw new System.Exception("公钥生成的地址与私钥生成的地址不一致！");
                        }
                    }
                });

            }
            else
            {
                WalletMasterKey = DeEncrypt.BaseAes.Encrypt(MnemonicWordOrPrivk, password);
                WalletMasterPubKey = CoinBase.GetExPublicKeyByPrivk(MnemonicWordOrPrivk, "0@0");

                CoinDatas = CoinBase.GetNewCoinDatas(true);
                CoinDatas.ForEach(p =>
                {
                    if (p.Used)
                    {
                        p.MasterPubKey = WalletMasterPubKey;
                        var ownerCoinPrivk = CoinBase.GetCoinMasterKeyByPrivk(MnemonicWordOrPrivk, p.ApiCoinType);

                        var hardenedPrivk = CoinBase.GetSubPrivKeyByPPrivk(ownerCoinPrivk, 2147483648, p.ApiCoinType);

                        p.CoinPubKey = CoinBase.GetExPublicKeyByPrivk(hardenedPrivk, p.ApiCoinType);
                        if (p.CoinGroup != CoinGroupBase.EOS)
                        {
                            var normalPrivk = CoinBase.GetSubPrivKeyByPPrivk(hardenedPrivk, 10001, p.ApiCoinType);

                            var pubSubpubKey = CoinBase.GetPubSubPubKeyByPPubKey(p.CoinPubKey, 10001, p.ApiCoinType);

                            var privkMainAddress = CoinBase.GetAddressByPrivk(normalPrivk, p.ApiCoinType);
                            var mainAddress = CoinBase.GetAddressByPubKey(pubSubpubKey, p.ApiCoinType);
                            p.MainAddress = mainAddress;
                            if (privkMainAddress != mainAddress)
                                throw new System.Exception("公钥生成的地址与私钥生成的地址不一致！");
                        }
                    }
                });

            }


        }

        public string WalletId { get; set; }

        public string WalletName { get; set; }

        public string WalletMasterKey { get; set; }

        public string WalletMasterPubKey { get; set; }

        public List<CoinData> CoinDatas { get; set; }

        /// <summary>
        /// Neither constructor sets this, so a new wallet starts at 0.
        /// </summary>
        public int WrongCount { get; set; }


    }
}
