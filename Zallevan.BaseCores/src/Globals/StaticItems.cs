/*
 * Holds process-wide settings: folders built from the application base directory, fixed strings,
 * one shared ProgramInfo, and a CommonSetting loaded on first use. The host properties pick the
 * test or normal address from CommonSetting according to ProgramInfo.IsTest. They read both on
 * every call, so changing IsTest or replacing CommonSetting takes effect on the next read.
 * StrRegex adds an IPv4 format check.
 */
using System;
using System.IO;
using Zallevan.BaseCores.Commons;

namespace Zallevan.BaseCores.Globals
{
    /// <summary>
    /// 程序信息
    /// </summary>
    public class ProgramInfo
    {
        /// <summary>
        /// 测试版：使用测试地址，设备绑定失败时不强制退出
        /// </summary>
        public bool IsTest { get; set; }

        public string Version { get; set; } = "1.0.0";
    }

    /// <summary>
    /// 静态配置项。各服务地址取自CommonSetting（ProgramPath下的CommonSetting文件可改）
    /// </summary>
    public static class StaticItems
    {
        public static LanguageCmd LanguageCmd = new LanguageCmd();

        /// <summary>
        /// The Path.Combine fields below depend on this value being set first. Static field
        /// initializers run in declaration order, so this field must stay above them.
        /// </summary>
        public static string ProgramPath = AppDomain.CurrentDomain.BaseDirectory;

        public static string DataFactoryPath = Path.Combine(ProgramPath, "DataFactory");

        public static string WalletDataPath = Path.Combine(ProgramPath, "WalletData");

        public static string MerchantDataPath = Path.Combine(ProgramPath, "MerchantData");

        public static string LoginSolt = "Zallevan@Login#Solt";

        public static string BuSettingSolt = "Zallevan@BuSetting#Solt";

        public static string UpdateSolt = "Zallevan@Update#Solt";

        public static string AmountPreStr = "--";

        public static ProgramInfo ProgramInfo = new ProgramInfo();

        private static CommonSetting commonSetting;
        public static CommonSetting CommonSetting
        {
            get
            {
                // Loads through Methods.Get with an empty name from ProgramPath and falls back to
                // a default instance when that returns null. The result is cached, so the file is
                // read at most once until the setter clears it.
                if (commonSetting == null) commonSetting = Methods.Get<CommonSetting>("", ProgramPath) ?? new CommonSetting();
                return commonSetting;
            }
            // Assigning null makes the next read load from ProgramPath again.
            set { commonSetting = value; }
        }

        public static string CenterServiceHostUrl { get { return ProgramInfo.IsTest ? CommonSetting.centerTUrl : CommonSetting.centerUrl; } }

        public static string BaseServiceHost { get { return ProgramInfo.IsTest ? CommonSetting.baseTUrl : CommonSetting.baseUrl; } }

        public static string BackManagerHost { get { return ProgramInfo.IsTest ? CommonSetting.backManagerTHost : CommonSetting.backManagerHost; } }

        /// <summary>
        /// No test variant exists, so test mode uses the same core address.
        /// </summary>
        public static string CoreServiceHostUrl { get { return CommonSetting.coreUrl; } }
    }

    public static class StrRegex
    {
        /// <summary>
        /// 验证IPv4地址
        /// </summary>
        public static bool ValidateIPAddress(string ip)
        {
            return !string.IsNullOrEmpty(ip) && System.Text.RegularExpressions.Regex.IsMatch(ip.Trim(), @"^((25[0-5]|2[0-4]\d|1?\d?\d)\.){3}(25[0-5]|2[0-4]\d|1?\d?\d)$");
        }
    }
}
