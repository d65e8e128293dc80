/*
 * Describes one coin inside a wallet: its type codes, names, keys, main address, contract settings
 * and the balance strings fetched for it. Display values are resolved against global state on each
 * read. CoinName prefers a contract alias from Globals.DynamicItems, and the USD and RMB strings
 * are computed from Amount or LockedAmount through Globals.Methods. CoinGroup is looked up once
 * from ApiCoinType and then cached.
 */
using System;
using System.Windows.Forms;

namespace Zallevan.BaseCores.Commons
{
    public class CoinData
    {
        string coinName = "";
        public CoinData()
        { }
        public CoinData(bool Used, bool Checked, string CoinName, string apiCoinType, string EnName, string ZhName = "")
        {
            this.Used = Used;
            this.Checked = Checked;
            this.CoinName = CoinName;
            this.ApiCoinType = apiCoinType;
            this.EnName = CoinName;
            this.ZhName = ZhName;
            // This compares the composed ApiCoinType, so only this exact string replaces all three
            // names with USDT.
            if (this.ApiCoinType == "0@31")
            {
                this.CoinName = "USDT";
                this.EnName = "USDT";
                this.ZhName = "USDT";
            }
        }

        public CoinData(bool Used, bool Checked, string CoinName, int CoinType, string EnName, string ZhName = "")
        {
            this.Used = Used;
            this.Checked = Checked;
            this.CoinName = CoinName;
            // Both halves get the same number, e.g. CoinType 5 gives ApiCoinType "5@5"; the USDT
            // branch below overwrites it.
            this.ApiCoinType = CoinType + "@" + CoinType;
            this.EnName = CoinName;
            this.ZhName = ZhName;
            if (CoinType == CoinBase.USDT)
            {
                this.ApiCoinType = "0@31";
                this.CoinName = "USDT";
                this.EnName = "USDT";
                this.ZhName = "USDT";
            }
        }
        public string CoinType { set; get; }

        public string MainCoinType { set; get; }

        public string ApiCoinType
        {
            get
            {
                // With neither part set this yields "@", because null concatenates as an empty
                // string.
                return MainCoinType + "@" + CoinType;
            }
            set
            {
                // Input must contain '@', or parts[1] throws IndexOutOfRangeException; null throws
                // too. Parts after a second '@' are dropped, e.g. "a@b@c" keeps "a" and "b".
                var parts = value.Split('@');
                MainCoinType = parts[0];
                CoinType = parts[1];
            }
        }

        public string CoinName
        {
            set
            {
                coinName = value;
            }
            get
            {
                // A contract alias registered under the current ApiCoinType wins over the stored
                // name, so the setter's value is only seen when no entry exists; the lookup runs
                // on every read.
                if (Globals.DynamicItems.ContractDataDictionary.ContainsKey(ApiCoinType))
                {
                    return Globals.DynamicItems.ContractDataDictionary[ApiCoinType].alias;
                }
                return coinName;
            }
        }
        public string EnName { set; get; }

        public string ZhName { set; get; }

        string _amount = "0.00000000";
        public string Amount
        {

            set
            {
                // Null or empty input is ignored and the previous value is kept, so the string
                // starts and stays at "0.00000000" until a non-empty value arrives; LockedAmount
                // behaves the same.
                if (!string.IsNullOrEmpty(value))
                    _amount = value;
            }
            get
            {
                return _amount;
            }
        }

        string _lockedAmount = "0.00000000";
        public string LockedAmount
        {
            set
            {
                if (!string.IsNullOrEmpty(value))
                    _lockedAmount = value;
            }
            get
            {
                return _lockedAmount;
            }
        }
        public bool Checked { set; get; }

        public bool Used { set; get; }

        public string MasterPubKey { set; get; }

        public string CoinPubKey { set; get; }
        int coinGroup = 0;
        public int CoinGroup
        {
            get
            {
                // Zero means not yet computed. The result is cached after the first non-zero
                // lookup, so a later change to ApiCoinType does not change CoinGroup, and a lookup
                // that returns 0 is repeated on every read.
                if (coinGroup == 0)
                {
                    coinGroup = CoinBase.GetCoinGroup(ApiCoinType);
                }
                return coinGroup;

            }
        }
        public string ContractAddress { set; get; }

        public int Decimals { set; get; }

        public long GasLimit { set; get; }

        string _mainAddress = "";
        public string MainAddress
        {
            set
            {
                _mainAddress = value;
            }
            get
            {
                return _mainAddress;
            }
        }

        public string USD
        {
            get
            {
                // USD passes 1 and RMB passes 0 as the last argument; apart from that, the four
                // currency properties differ only in which amount string they convert.
                return Globals.Methods.GetAmountCurrencyStr(Amount, ApiCoinType, EnName, 1);
            }
        }
        public string LockedUSD
        {
            get
            {
                return Globals.Methods.GetAmountCurrencyStr(LockedAmount, ApiCoinType, EnName, 1);
            }
        }
        public bool GetEnabled()
        {
            // A linear search by apiCoinType; with no matching contract the coin counts as
            // disabled, and only enable equal to 1 counts as enabled.
            var ret = Globals.DynamicItems.ContractDatas.ContractDataList.Find(p => p.apiCoinType == this.ApiCoinType);
            if (ret != null)
                return ret.enable == 1;
            return false;
        }
        public string RMB
        {
            get
            {
                return Globals.Methods.GetAmountCurrencyStr(Amount, ApiCoinType, EnName, 0);
            }
        }
        public string LockedRMB
        {
            get
            {
                return Globals.Methods.GetAmountCurrencyStr(LockedAmount, ApiCoinType, EnName, 0);
            }
        }
    }
}
