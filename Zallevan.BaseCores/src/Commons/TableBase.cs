/*
 * Maps class names to database table descriptions. Each ClassTable pairs a class name with a table
 * name and with the name of the member used as its key. ClassTableBase builds its dictionary on
 * first read with nine fixed entries, keyed by the same string as each entry's className, and
 * every later read on that instance returns the same dictionary.
 */
using System.Collections.Generic;
using Zallevan.BaseCores.Entitys.Response;

namespace Zallevan.BaseCores.Commons
{
    public class ClassTable
    {
        public string className { get; set; }

        public string tableName { get; set; }

        /// <summary>
        /// Holds the name of the identifying member, not an identifier value. For example, CoinData
        /// uses ApiCoinType and UtxoData uses txGuid.
        /// </summary>
        public string guid { get; set; }

        /// <summary>
        /// None of the nine built-in entries sets updateStr, so it stays null for them.
        /// </summary>
        public List<string> updateStr { get; set; }
    }

    public class ClassTableBase
    {
        private Dictionary<string, ClassTable> classTableBaseDictionary;

        public Dictionary<string, ClassTable> ClassTableBaseDictionary
        {
            get
            {
                // Entries that callers add later persist across reads on this instance, but a new
                // ClassTableBase starts again from the nine defaults. Dictionary.Add throws if a
                // key is repeated.
                if (classTableBaseDictionary == null)
                {
                    classTableBaseDictionary = new Dictionary<string, ClassTable>();
                    classTableBaseDictionary.Add("RspPathData", new ClassTable() { className = "RspPathData", guid = "id", tableName = "tb_zallevan_address_position" });
                    classTableBaseDictionary.Add("CoinData", new ClassTable() { className = "CoinData", guid = "ApiCoinType", tableName = "tb_zallevan_allsupport_coin" });
                    classTableBaseDictionary.Add("AddressAmount", new ClassTable() { className = "AddressAmount", guid = "guid", tableName = "tb_zallevan_address_amount" });
                    classTableBaseDictionary.Add("UtxoData", new ClassTable() { className = "UtxoData", guid = "txGuid", tableName = "tb_zallevan_address_utxo" });
                    classTableBaseDictionary.Add("ProxyAddrConfig", new ClassTable() { className = "ProxyAddrConfig", guid = "guid", tableName = "tb_zallevan_proxy_address" });
                    classTableBaseDictionary.Add("ProxyConfig", new ClassTable() { className = "ProxyConfig", guid = "apiCoinType", tableName = "tb_zallevan_proxy_coin" });
                    classTableBaseDictionary.Add("GeneralTransaction", new ClassTable() { className = "GeneralTransaction", guid = "guid", tableName = "tb_zallevan_transc_record" });
                    classTableBaseDictionary.Add("RspTsaApplicationFeild", new ClassTable() { className = "RspTsaApplicationFeild", guid = "tradeId", tableName = "tb_zallevan_applydata_position" });
                    classTableBaseDictionary.Add("CashFinanceBase", new ClassTable() { className = "CashFinanceBase", guid = "guid", tableName = "tb_zallevan_finance_address" });

                }
                return classTableBaseDictionary;
            }
        }
    }
}
