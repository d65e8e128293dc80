/*
 * Data shapes for transactions on several chains. Input/output lists refer to previous transaction
 * hashes and positions, and the USDT variant adds a usdt list of longs. XRP uses account fields
 * with whole-number amount, fee and sequence. EOS and BTS pair a field object with a reference
 * block height and id. The count properties are stored apart from the lists and are not derived
 * from them. EosReserved picks a chain id from an apiCoinType code.
 */
using System.Collections.Generic;
using System.Linq;

namespace Zallevan.BaseCores.Commons
{
    public class Transaction
    {
        public Transaction()
        {
            inputs = new List<TransactionInput>();
            outputs = new List<TransactionOutput>();
        }

        public int inputs_count { get; set; }

        public List<TransactionInput> inputs { get; set; }

        public int outputs_count { get; set; }

        public List<TransactionOutput> outputs { get; set; }
    }


    public class UsdtTransaction
    {
        public UsdtTransaction()
        {
            inputs = new List<TransactionInput>();
            outputs = new List<TransactionOutput>();
        }

        public int inputs_count { get; set; }

        public List<TransactionInput> inputs { get; set; }

        public int outputs_count { get; set; }

        public List<TransactionOutput> outputs { get; set; }

        /// <summary>
        /// Unlike inputs and outputs, the constructor does not create this list, so it stays null
        /// until it is assigned.
        /// </summary>
        public List<long> usdt { get; set; }
    }

    public class TransactionInput
    {
        /// <summary>
        /// 输入地址索引
        /// </summary>
        public long prev_position { get; set; }
        /// <summary>
        /// 输入交易哈希
        /// </summary>
        public string prev_tx_hash { get; set; }
    }

    public class TransactionOutput
    {
        /// <summary>
        /// 输出地址
        /// </summary>
        public string address { get; set; }

        /// <summary>
        /// 输出地址金额
        /// </summary>
        public string value { get; set; }
    }

    public class XrpTransaction
    {
        public string Account { get; set; }
        public string Destination { get; set; }
        public string DestinationTag { get; set; }
        public long Amount { get; set; }
        public long Fee { get; set; }
        public long Sequence { get; set; }
        public List<string> Memos { get; set; }
    }

    public class EosTransaction
    {
        /// <summary>
        /// field is created up front, so its members can be set right away; BtsTransaction does the
        /// same with BtsField.
        /// </summary>
        public EosTransaction() { field = new EosField(); }

        public EosField field { get; set; }

        public long ref_block_height { get; set; }

        public string ref_block_id { get; set; }
    }

    public class BtsField
    {
        public int from { get; set; }
        public int to { get; set; }
        public string fee { get; set; }
        public int price_per_kbyte { get; set; }
        public long amount { get; set; }

        public string memo { get; set; }
    }

    public class BtsTransaction
    {
        public BtsTransaction() { field = new BtsField(); }

        public BtsField field { get; set; }

        public long ref_block_height { get; set; }

        public string ref_block_id { get; set; }
    }

    public class EosReserved
    {
        public EosReserved(string apiCoinType)
        {
            // Only the two listed codes set chain_id. With no default case, any other code, null
            // included, leaves chain_id null.
            switch (apiCoinType)
            {
                case "194@194":
                    chain_id = "aca376f206b8fc25a6ed44dbdc66547c36c6c33e3a119ffbeaef943642f0e906";
                    return;
                case "507@507":
                    chain_id = "0960ec42b6dc94c9db3888194d2fb0813c13d4a61bcbb68815ff5aeeaa81e49d";
                    return;
            }
        }
        public string chain_id { get; set; }
    }
}
