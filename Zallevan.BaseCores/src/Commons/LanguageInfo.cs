/*
 * Holds a list of BaseLanguage translations. The parameterless constructor leaves the list empty.
 * Passing true fills it with four hardware-wallet entries, each keyed by the baseName of the
 * matching LanguageCmd entry and carrying Chinese, other and English text.
 */
using System.Collections.Generic;
using Zallevan.BaseCores.Globals;

namespace Zallevan.BaseCores.Commons
{
    public class LanguageInfo
    {
        private List<BaseLanguage> _languageData;
       
        public LanguageInfo()
        { 
        }

        /// <summary>
        /// With init true, StaticItems.LanguageCmd must already be set, because each entry reads
        /// its key from it. With false, this behaves like the parameterless constructor.
        /// </summary>
        public LanguageInfo(bool init)
        {
            if (init)
            {
                // chineseStr and otherStr are literal copies of the Chinese text given in
                // LanguageCmd, so editing one place leaves the other unchanged.
                this.languageData.Add(new BaseLanguage() {
                    baseName = StaticItems.LanguageCmd.CanNotLeadInRepeatStr.baseName,
                    chineseStr = "硬件钱包已经导入，不允许新建钱包！",
                    otherStr = "硬件钱包已经导入，不允许新建钱包！",
                    englishStr = "The hardWare wallet has allready been init, can not lead in repeat!"
                });

                this.languageData.Add(new BaseLanguage() {
                    baseName = StaticItems.LanguageCmd.MemoricLeadInFailed.baseName,
                    chineseStr = "助记词导入失败！",
                    otherStr = "助记词导入失败！",
                    englishStr = "Memoric Lead In Failed!"
                });
                this.languageData.Add(new BaseLanguage()
                {
                    baseName = StaticItems.LanguageCmd.MasterKeyLeadInFailed.baseName,
                    chineseStr = "主私钥导入失败！",
                    otherStr = "主私钥导入失败！",
                    englishStr = "MasterKey Lead In Failed!"
                });

                this.languageData.Add(new BaseLanguage()
                {
                    baseName = StaticItems.LanguageCmd.WalletHasNotInit.baseName,
                    chineseStr = "硬件钱包尚未导入！",
                    otherStr = "硬件钱包尚未导入！",
                    englishStr = "Please init wallet first!"
                });

            }
        }

        /// <summary>
        /// Creates the list on first read, so the Add calls above work and readers never get null.
        /// If null is assigned through the setter, the next read starts a new empty list.
        /// </summary>
        public List<BaseLanguage> languageData
        {
            get
            {
                if (_languageData == null)
                    _languageData = new List<BaseLanguage>();

                return _languageData;
            }
            set { _languageData = value; }
        }
    }
}
