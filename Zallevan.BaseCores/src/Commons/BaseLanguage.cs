namespace Zallevan.BaseCores.Commons
{
    /// <summary>
    /// 菜单语言
    /// </summary>
    public class BaseLanguage
    {
        /// <summary>
        /// 转换语言
        /// </summary>
        public BaseLanguage()
        {

        }
        public BaseLanguage(string _baseName, string _chineseStr)
        {
            this.baseName = _baseName;
            this.chineseStr = _chineseStr;
        }

        /// <summary>
        /// 注册 需要转换语言控件的 name字段
        /// </summary>
        public string baseName { get; set; }

        /// <summary>
        /// 中文
        /// </summary>
        public string chineseStr { get; set; }

        /// <summary>
        /// 英文
        /// </summary>
        public string englishStr { get; set; }

        /// <summary>
        /// 其他语言
        /// </summary>
        public string otherStr { get; set; }
    }
}
