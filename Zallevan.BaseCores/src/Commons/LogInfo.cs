/*
 * BaseLog holds a list of SingleBaseLog records, each with a version, a creation time stored as
 * text, a message and a numeric code. The constructor starts the list empty rather than null.
 */
using System.Collections.Generic;

namespace Zallevan.BaseCores.Commons
{
    public class BaseLog
    {
        public BaseLog()
        {
            this.BaseLogData = new List<SingleBaseLog>();
        }
        public List<SingleBaseLog> BaseLogData { get; set; }
    }

    public class SingleBaseLog
    {
        public string version { get; set; }

        public string createTime { get; set; }

        public string message { get; set; }

        public int messageCode { get; set; }
    }
}
