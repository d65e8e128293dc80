/*
 * Holds a password, an integer transaction type and a creation and end time, with no logic.
 */
using System;

namespace Zallevan.BaseCores.Commons
{
    public class SecretFreeTrade
    {
        public string password { get; set; }
        public int transactionType { get; set; }
        public DateTime createTime { get; set; }
        public DateTime endTime { get; set; }
    }
}
