/*
 * BaseSetting holds the language and currency selections as integer codes. BasicMsg holds one
 * message with its creation time, code, ordinary and warning counts, and a read flag.
 */
namespace Zallevan.BaseCores.Commons
{
    public class BaseSetting
    {
        public int language { get; set; }

        public int currency { get; set; }
    }

    public class BasicMsg
    {
        public string createTime { get; set; }

        public string message { get; set; }

        public int messageCode { get; set; }

        /// <summary>
        /// 普通消息
        /// </summary>
        public int count { get; set; }

        /// <summary>
        /// 警告消息
        /// </summary>
        public int warningCount { get; set; }

        public bool hasRead { get; set; }
    }
}
