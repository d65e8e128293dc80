/*
 * Holds an EOS error's code, name, type and memo plus an optional Chinese memo; it does not derive
 * from Exception, so it cannot be thrown.
 */
namespace Zallevan.BaseCores.Commons
{
    public class EosException
    {
        public EosException(string name, string type, int code, string memo, string chinesememo = "")
        {
            this.name = name;
            this.type = type;
            this.code = code;
            this.memo = memo;
            this.chinesememo = chinesememo;
        }
        public int code { set; get; }
        public string name { set; get; }
        public string type { set; get; }
        public string memo { set; get; }
        public string chinesememo { set; get; }
    }
}
