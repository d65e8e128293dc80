/*
 * Keeps the current wallet's in-memory addresses and balances in step with the local database.
 * Coins are keyed "main@sub", and a chain's main coin is "M@M". Tokens share the main coin's
 * public key and addresses, so most steps look up both the coin and its main entry. Database rows
 * are attached to each address with locked UTXOs filtered out via LockedDictionary, then
 * SumCoinAmount totals each coin and AfterItemValueChanged announces the change. RemoveOrNewLocked
 * edits locks before rebuilding, so a lock applies at once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Deveel.Math;
using Zallevan.BaseCores.Commons;
using Zallevan.BaseCores.Entitys.Response;

namespace Zallevan.BaseCores.Globals
{
    /// <summary>
    /// 公共方法：钱包地址、余额、锁定
    /// </summary>
    public static partial class Methods
    {
        /// <summary>
        /// 把已存入数据库的子地址并入当前钱包各币种的内存地址（同主链的合约币共用主链地址），hasNewAddr表示有新地址；已有地址只更新别名
        /// </summary>
        public static void AddChildAddress(List<RspPathData> addresses, out bool hasNewAddr)
        {
            // Lambdas cannot capture an out parameter, so the flag is gathered in a local and
            // copied out at the end.
            bool hasNew = false;
            var wallet = DynamicItems.CurrentWallet;
            if (addresses != null && wallet != null && wallet.CoinDatas != null)
                wallet.CoinDatas.FindAll(c => !string.IsNullOrEmpty(c.CoinPubKey)).ForEach(coin =>
                {
                    // The main entry is "M@M" for the coin's chain. For the main coin itself, or
                    // when that entry is absent, the coin serves as its own main.
                    var main = wallet.CoinDatas.Find(c => c.ApiCoinType == coin.MainCoinType + "@" + coin.MainCoinType) ?? coin;
                    var addressDatas = DynamicItems.GetCoinAddressData(coin.ApiCoinType, coin.CoinPubKey);
                    // Paths under either the coin's key or its chain's key belong to it, so an
                    // address derived from main key K is added to the main coin and to every token
                    // sharing K.
                    addresses.FindAll(p => p.address != null && (p.parentPubkey == coin.CoinPubKey || p.parentPubkey == main.CoinPubKey)).ForEach(p =>
                    {
                        CoinChiAddressData info;
                        if (addressDatas.TryGetValue(p.address, out info))
                        {
                            // For a known address, only a non-empty alias replaces the stored one,
                            // and the address is not counted as new.
                            if (!string.IsNullOrEmpty(p.alias)) info.alias = p.alias;
                            return;
                        }
                        addressDatas.Add(p.address, new CoinChiAddressData
                        {
                            apiCoinType = coin.ApiCoinType,
                            address = p.address,
                            addressIndex = p.addressIndex,
                            addressOnner = p.notes,
                            coinName = coin.CoinName,
                            mainCoinName = main.CoinName,
                            alias = p.alias
                        });
                        hasNew = true;
                    });
                });
            hasNewAddr = hasNew;
        }

        /// <summary>
        /// 按数据库中的代付地址配置（启用的）标记内存地址：isProxy为本币种代付地址，mainProxy为主链币种代付地址
        /// </summary>
        public static void InitAddressProxy()
        {
            // Keys are "main@sub@address", compared ignoring case. Configs whose isActive is not 1
            // are excluded, so their addresses end up flagged 0.
            var active = new HashSet<string>(DynamicItems.SqliteDbService.GetDataFormDb<ProxyAddrConfig>("", "")
                .FindAll(p => p.isActive == 1).Select(p => p.mainCoinType + "@" + p.subCoinType + "@" + p.address), StringComparer.OrdinalIgnoreCase);
            foreach (var addressDatas in DynamicItems.AddressDataDictionary.Values)
                foreach (var info in addressDatas.Values)
                {
                    // apiCoinType already has the form "main@sub", giving the same three-part key.
                    // mainProxy instead checks "M@M@address", so a token at address A is flagged
                    // when its main coin has an active config for A.
                    info.isProxy = active.Contains(info.apiCoinType + "@" + info.address) ? 1 : 0;
                    info.mainProxy = active.Contains(info.mainCoinType + "@" + info.mainCoinType + "@" + info.address) ? 1 : 0;
                }
        }

        /// <summary>
        /// 从数据库读取地址余额及未花（排除锁定的未花）挂到内存地址上并汇总币种余额；apiCoinType为空时全部币种并清除needInitAmount，
        /// 为主链币种时含其合约币
        /// </summary>
        public static void InitAddressAmount(string apiCoinType)
        {
            // The empty string means a full reload, and it is the only case that clears the
            // pending-reload flag.
            if (apiCoinType == "") DynamicItems.WalletOperateBase.needInitAmount = false;
            var wallet = DynamicItems.CurrentWallet;
            if (wallet == null || wallet.CoinDatas == null) return;
            // A lookup returns an empty sequence for a missing key, so an address without UTXO
            // rows gets an empty list rather than an error.
            var utxos = DynamicItems.SqliteDbService.GetDataFormDb<UtxoData>("", "").ToLookup(s => s.apiCoinType + "@" + s.address, StringComparer.OrdinalIgnoreCase);
            var amounts = new Dictionary<string, UtxoAllData>(StringComparer.OrdinalIgnoreCase);
            DynamicItems.SqliteDbService.GetDataFormDb<AddressAmount>("", "").ForEach(a =>
            {
                // Copies same-named properties of the row into a new UtxoAllData. A later row with
                // the same key overwrites an earlier one.
                var data = CtoDParser(a, new UtxoAllData());
                data.utxo = utxos[a.apiCoinType + "@" + a.address].Where(s => !IsLockedUtxo(a.apiCoinType, s)).ToList();
                amounts[a.apiCoinType + "@" + a.address] = data;
            });
            // Passing "M@M" selects the main coin and all its tokens, because each of them has
            // main key "M@M".
            wallet.CoinDatas.FindAll(c => apiCoinType == "" || c.ApiCoinType == apiCoinType || c.MainCoinType + "@" + c.MainCoinType == apiCoinType).ForEach(coin =>
            {
                string mainApiCoinType = coin.MainCoinType + "@" + coin.MainCoinType;
                foreach (var info in DynamicItems.GetCoinAddressData(coin.ApiCoinType, coin.CoinPubKey).Values)
                {
                    UtxoAllData found;
                    // Addresses without a database row keep their previous amount objects, and
                    // only found rows replace them.
                    if (amounts.TryGetValue(coin.ApiCoinType + "@" + info.address, out found)) info.chiAddressAmount = found;
                    if (amounts.TryGetValue(mainApiCoinType + "@" + info.address, out found)) info.mainChiAddressAmount = found;
                }
                SumCoinAmount(coin);
            });
            DynamicItems.AfterItemValueChanged?.Invoke(null, PublicItemType.WalletAmountChanged);
        }

        /// <summary>
        /// 查询余额回执已挂到地址上后：去掉其中锁定的未花，重新汇总该币种余额
        /// </summary>
        public static void AddNewAmount(List<UtxoAllData> data, string apiCoinType)
        {
            if (data == null) return;
            // Filtering runs before totalling, so locked UTXOs drop out before the re-sum. Only
            // coins whose key equals apiCoinType exactly are re-summed.
            data.ForEach(p => { if (p.utxo != null) p.utxo = p.utxo.FindAll(s => !IsLockedUtxo(apiCoinType, s)); });
            var wallet = DynamicItems.CurrentWallet;
            if (wallet != null && wallet.CoinDatas != null)
                wallet.CoinDatas.FindAll(c => c.ApiCoinType == apiCoinType).ForEach(SumCoinAmount);
            DynamicItems.AfterItemValueChanged?.Invoke(data, PublicItemType.WalletAmountChanged);
        }

        /// <summary>
        /// 新增（remove为false）或解除（remove为true）主链币种下的锁定（"txid@indexNo"或"address@nonce"），
        /// 然后按库中余额重建该主链各币种的未花，锁定的未花不再可选
        /// </summary>
        public static void RemoveOrNewLocked(List<string> guids, string mainCoinType, bool remove)
        {
            if (guids == null || guids.Count == 0) return;
            Dictionary<string, CoinLockedDetail> locks;
            if (!DynamicItems.LockedDictionary.TryGetValue(mainCoinType, out locks))
                DynamicItems.LockedDictionary.Add(mainCoinType, locks = new Dictionary<string, CoinLockedDetail>());
            // One timestamp serves the whole batch. An existing lock keeps its original time
            // because duplicates are skipped.
            long now = GetTimeStamp();
            guids.ForEach(g =>
            {
                if (remove) locks.Remove(g);
                else if (!locks.ContainsKey(g)) locks.Add(g, new CoinLockedDetail { guid = g, createTimeStamp = now });
            });
            // Rebuilds the main coin and its tokens from the database so the new lock set takes
            // effect. IsLockedUtxo only matches keys of the form txid@indexNo.
            InitAddressAmount(mainCoinType + "@" + mainCoinType);
        }

        /// <summary>
        /// 合约数据变更后：当前钱包已启用的主链币种补上该链的合约币（共用主链公钥与主地址，带精度和gasLimit），有新增时保存钱包
        /// </summary>
        public static void InitWalletCoinContract()
        {
            var wallet = DynamicItems.CurrentWallet;
            if (wallet == null || wallet.CoinDatas == null) return;
            bool added = false;
            DynamicItems.ContractDatas.ContractDataList.FindAll(p => p.tokenStatus == 1 && p.apiCoinType != null && p.apiCoinType.Contains("@")).ForEach(p =>
            {
                string main = p.apiCoinType.Split('@')[0];
                var mainCoin = wallet.CoinDatas.Find(c => c.ApiCoinType == main + "@" + main);
                // A token is added only when its chain's main coin exists, is in use, has a public
                // key, and the token is not yet in the wallet, so repeated calls add nothing.
                if (mainCoin == null || !mainCoin.Used || string.IsNullOrEmpty(mainCoin.CoinPubKey) || wallet.CoinDatas.Exists(c => c.ApiCoinType == p.apiCoinType)) return;
                wallet.CoinDatas.Add(new CoinData(true, mainCoin.Checked, p.symbol, p.apiCoinType, p.symbol)
                {
                    MasterPubKey = mainCoin.MasterPubKey,
                    CoinPubKey = mainCoin.CoinPubKey,
                    MainAddress = mainCoin.MainAddress,
                    GasLimit = p.gasLimit,
                    Decimals = string.IsNullOrEmpty(p.decimals) ? 0 : Convert.ToInt32(p.decimals)
                });
                added = true;
            });
            // Saved to CoinWallet.json in the data folder, and only when something was added.
            if (added) Set<CoinWallet>(wallet, "", "");
        }

        /// <summary>
        /// 主链币种的矿工费配置（线上费率），没有时为null
        /// </summary>
        public static CoinCharge GetBtcTransSetting(string mainCoinType)
        {
            CoinCharge charge;
            DynamicItems.CoinChargeData.TryGetValue(mainCoinType + "@" + mainCoinType, out charge);
            return charge;
        }

        /// <summary>
        /// 未花是否被锁定（按apiCoinType的主链币种）
        /// </summary>
        private static bool IsLockedUtxo(string apiCoinType, UtxoData utxo)
        {
            Dictionary<string, CoinLockedDetail> locks;
            // The chain is the first segment of apiCoinType; e.g. "M@S" looks under "M". A null
            // apiCoinType looks under "".
            return DynamicItems.LockedDictionary.TryGetValue((apiCoinType ?? "").Split('@')[0], out locks) && locks.ContainsKey(utxo.txid + "@" + utxo.indexNo);
        }

        /// <summary>
        /// 币种余额与冻结金额为其各地址之和
        /// </summary>
        private static void SumCoinAmount(CoinData coin)
        {
            BigDecimal total = BigDecimal.Zero, locked = BigDecimal.Zero;
            foreach (var info in DynamicItems.GetCoinAddressData(coin.ApiCoinType, coin.CoinPubKey).Values)
            {
                if (info.chiAddressAmount == null) continue;
                // BigDecimal keeps the sums exact; e.g. "1.5" plus "2.25" gives "3.75". Addresses
                // never loaded add nothing, and with none loaded both totals are "0".
                // ToPlainString avoids exponent notation.
                if (!string.IsNullOrEmpty(info.totalAmount)) total = total.Add(BigDecimal.Parse(info.totalAmount));
                if (!string.IsNullOrEmpty(info.totalLockedAmount)) locked = locked.Add(BigDecimal.Parse(info.totalLockedAmount));
            }
            coin.Amount = total.ToPlainString();
            coin.LockedAmount = locked.ToPlainString();
        }
    }
}
