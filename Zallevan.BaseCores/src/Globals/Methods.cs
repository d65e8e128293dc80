/*
 * Gathers shared helpers: JSON files for local objects, reflection-based property copying, SQL
 * text built from public properties, request sending through a BaseService, language lookup,
 * BigDecimal amount formatting, and small utilities. The SQL helpers work as a pair:
 * ListToInsertSqlStr and ListToUpdateSqlStr render values with SqlValue, and TableToList maps
 * result rows back onto the same properties that GetColumns selects. Every localized text passes
 * through GetBaseMessageStr, which picks the string for the current language setting.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using Deveel.Math;
using Newtonsoft.Json;
using Zallevan.BaseCores.Commons;
using Zallevan.BaseCores.DataUtils;
using Zallevan.BaseCores.Services;

namespace Zallevan.BaseCores.Globals
{
    /// <summary>
    /// 公共方法
    /// </summary>
    public static partial class Methods
    {
        #region 本地存储
        /// <summary>
        /// 读取本地对象，name为空时取类名，path为空时取DataFactoryPath；文件不存在或无法读取时返回default
        /// </summary>
        public static T Get<T>(string name, string path)
        {
            try
            {
                string file = GetDataFile<T>(name, path);
                // A missing file and any read or parse exception both yield default(T), which is
                // null for classes, so callers cannot tell the two apart.
                if (!File.Exists(file)) return default(T);
                return JsonConvert.DeserializeObject<T>(File.ReadAllText(file, Encoding.UTF8));
            }
            catch
            {
                return default(T);
            }
        }

        /// <summary>
        /// 保存本地对象
        /// </summary>
        public static void Set<T>(T value, string name, string path)
        {
            string file = GetDataFile<T>(name, path);
            // The folder is created on first save and the file is overwritten each time. Write
            // errors are not caught here.
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, JsonConvert.SerializeObject(value), Encoding.UTF8);
        }

        private static string GetDataFile<T>(string name, string path)
        {
            // An empty name uses the type name and an empty path uses the default data folder;
            // e.g. Get<MacDevice>("", "") reads MacDevice.json there.
            return Path.Combine(string.IsNullOrEmpty(path) ? StaticItems.DataFactoryPath : path, (string.IsNullOrEmpty(name) ? typeof(T).Name : name) + ".json");
        }
        #endregion

        /// <summary>
        /// 同名属性赋值：把source中可读的属性复制到dest中同名可写、类型相容的属性
        /// </summary>
        public static TD CtoDParser<TS, TD>(TS source, TD dest)
        {
            if (source == null || dest == null) return dest;
            // Properties are matched by name on the runtime types of both objects. A null source
            // or dest returns dest untouched.
            foreach (PropertyInfo dp in dest.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public))
            {
                PropertyInfo sp = source.GetType().GetProperty(dp.Name, BindingFlags.Instance | BindingFlags.Public);
                if (sp == null || !sp.CanRead || !dp.CanWrite || sp.GetIndexParameters().Length > 0) continue;
                // No conversion is done, so a string source property for an int target is skipped
                // rather than converted.
                if (dp.PropertyType.IsAssignableFrom(sp.PropertyType)) dp.SetValue(dest, sp.GetValue(source, null), null);
            }
            return dest;
        }

        #region 发送
        /// <summary>
        /// 序列化请求并通过服务发送，requestId为-1时取下一个请求序号
        /// </summary>
        public static bool SendDataToService<T>(T data, short cmd, object service, string desc, string extra, int requestId)
        {
            BaseService baseService = (BaseService)service;
            // A requestId of -1 asks the service for its next id, and any other value is sent as
            // given. The service must be a BaseService, or the cast above throws.
            byte[] body = Parse.Req(cmd, 0, 1, requestId == -1 ? baseService.GetRequestId() : requestId, Serializer<T>.ToBytes(data), "wins");
            bool result = baseService.Send(body);
            // The outcome is logged rather than thrown, so callers must rely on the returned flag.
            baseService.logger.Info(desc + "请求" + (result ? "发送成功" : "发送失败") + extra);
            return result;
        }

        /// <summary>
        /// 发送并以多语言提示发送结果
        /// </summary>
        public static bool SendDataToService<T>(T data, short cmd, object service, BaseLanguage succeedMsg, BaseLanguage failedMsg, int requestId)
        {
            // The success message's baseName doubles as the log description. The status text
            // raised afterwards comes from whichever message matches the result.
            bool result = SendDataToService(data, cmd, service, succeedMsg.baseName, "", requestId);
            ((BaseService)service).BaseServiceStateStrChanged?.Invoke(GetBaseMessageStr(result ? succeedMsg : failedMsg));
            return result;
        }
        #endregion

        #region SQL
        private static List<PropertyInfo> GetColumns(Type type)
        {
            // Public properties that are readable, writable and not indexers form the column list,
            // and their order sets the column order in the generated SQL.
            return type.GetProperties().Where(p => p.CanWrite && p.CanRead && p.GetIndexParameters().Length == 0).ToList();
        }

        private static string SqlValue(object value)
        {
            if (value == null) return "null";
            if (value is bool) return (bool)value ? "1" : "0";
            // Everything else, numbers included, is quoted as text with inner single quotes
            // doubled; e.g. it's becomes 'it''s'. Booleans become 1 or 0, which TableToList reads
            // back through a nonzero test.
            return "'" + value.ToString().Replace("'", "''") + "'";
        }

        public static string ListToInsertSqlStr<T>(T data, string tableName)
        {
            var columns = GetColumns(typeof(T));
            // In SQLite, insert or replace deletes a row that conflicts on a unique key and then
            // inserts the new one.
            return $"insert or replace into {tableName}({string.Join(",", columns.Select(p => p.Name))}) values({string.Join(",", columns.Select(p => SqlValue(p.GetValue(data, null))))})";
        }

        public static string ListToUpdateSqlStr<T>(T data, string tableName, string key)
        {
            var columns = GetColumns(typeof(T));
            // The key column is left out of the set list and used in the where clause. key must
            // name a public property of T, or GetProperty returns null and reading it throws.
            return $"update {tableName} set {string.Join(",", columns.Where(p => p.Name != key).Select(p => p.Name + " = " + SqlValue(p.GetValue(data, null))))} where {key} = {SqlValue(typeof(T).GetProperty(key).GetValue(data, null))}";
        }

        public static string GetExistDataSqlStr<T>(T data, string tableName, string key)
        {
            // Yields one count of rows whose key equals the value, so a result above zero means
            // the row exists.
            return $"select count(*) from {tableName} where {key} = {SqlValue(typeof(T).GetProperty(key).GetValue(data, null))}";
        }

        /// <summary>
        /// DataTable转List，列名与属性名相同（ignoreCase为true时不区分大小写）的列赋值
        /// </summary>
        public static List<T> TableToList<T>(DataTable table, bool ignoreCase)
        {
            var list = new List<T>();
            var columns = GetColumns(typeof(T));
            foreach (DataRow row in table.Rows)
            {
                // T needs a public parameterless constructor.
                T item = Activator.CreateInstance<T>();
                foreach (DataColumn col in table.Columns)
                {
                    var prop = columns.Find(p => string.Compare(p.Name, col.ColumnName, ignoreCase) == 0);
                    // Columns without a matching property, and null cells, are skipped, which
                    // leaves the property at its default.
                    if (prop == null || row[col] == DBNull.Value) continue;
                    object value = row[col];
                    Type type = Nullable.GetUnderlyingType(prop.PropertyType) ?? prop.PropertyType;
                    // Conversion uses the underlying type of nullable properties. BigDecimal is
                    // parsed from text, bool is read as a nonzero integer, and enums come from an
                    // int. Anything else goes through Convert.ChangeType, which throws on values
                    // it cannot convert.
                    if (type == typeof(BigDecimal)) value = BigDecimal.Parse(value.ToString());
                    else if (type == typeof(bool)) value = Convert.ToInt64(value) != 0;
                    else if (type.IsEnum) value = Enum.ToObject(type, Convert.ToInt32(value));
                    else value = Convert.ChangeType(value, type);
                    prop.SetValue(item, value, null);
                }
                list.Add(item);
            }
            return list;
        }

        public static ClassTable GetClassTable<T>()
        {
            // Throws KeyNotFoundException when the type name was never registered in the
            // dictionary.
            return DynamicItems.ClassTableBase.ClassTableBaseDictionary[typeof(T).Name];
        }

        /// <summary>
        /// 交易流水表：全部流水存于tb_zallevan_transc_record，按钱包及币种取出
        /// </summary>
        public static string GetTransLogTableName(string walletPubKey, string apiCoinType)
        {
            // Returns a parenthesised subquery that can stand where a table name is expected,
            // filtered on both values as quoted by SqlValue.
            return $"(select * from tb_zallevan_transc_record where walletPubKey = {SqlValue(walletPubKey)} and apiCoinType = {SqlValue(apiCoinType)})";
        }
        #endregion

        #region 多语言
        /// <summary>
        /// 按当前语言取文字：先查语言字典，再按属性名查LanguageCmd；未知的key原样返回；有参数时格式化
        /// </summary>
        public static string GetLanguage(string key, params object[] args)
        {
            BaseLanguage lang;
            // Lookup order is the language dictionary, then a BaseLanguage property of LanguageCmd
            // with the same name, then the key itself, so unknown keys are shown verbatim.
            if (key != null && DynamicItems.LangeuageDictionary.TryGetValue(key, out lang))
                return GetBaseMessageStr(lang, args);
            PropertyInfo cmd = key == null ? null : typeof(LanguageCmd).GetProperty(key);
            if (cmd != null && cmd.PropertyType == typeof(BaseLanguage))
                return GetBaseMessageStr((BaseLanguage)cmd.GetValue(StaticItems.LanguageCmd, null), args);
            return args == null || args.Length == 0 ? key : string.Format(key, args);
        }

        /// <summary>
        /// 取消息的当前语言文字，语言字典中有同名项时以字典为准
        /// </summary>
        public static string GetBaseMessageStr(BaseLanguage lang, params object[] args)
        {
            BaseLanguage found;
            if (lang.baseName != null && DynamicItems.LangeuageDictionary.TryGetValue(lang.baseName, out found)) lang = found;
            string str;
            // A language of 0 selects Chinese, 1 English, and any other value the third text. An
            // empty pick falls back to the Chinese text and then to baseName.
            switch (DynamicItems.BaseSetting.language)
            {
                case 0: str = lang.chineseStr; break;
                case 1: str = lang.englishStr; break;
                default: str = lang.otherStr; break;
            }
            if (string.IsNullOrEmpty(str)) str = lang.chineseStr ?? lang.baseName;
            return args == null || args.Length == 0 ? str : string.Format(str, args);
        }
        #endregion

        #region 金额
        /// <summary>
        /// b的e次方
        /// </summary>
        public static BigDecimal GetPower(int b, int e)
        {
            // Uses repeated multiplication, so an e of zero or below returns 1; e.g. GetPower(10,
            // 3) gives 1000.
            BigDecimal result = 1;
            for (int i = 0; i < e; i++) result = result.Multiply(b);
            return result;
        }

        /// <summary>
        /// 数值比较
        /// </summary>
        public static int BigCompare(BigDecimal a, BigDecimal b)
        {
            // Negative when a is smaller, zero when equal, positive when larger.
            return a.CompareTo(b);
        }

        /// <summary>
        /// 保留length位小数（舍去），整数部分每3位加逗号
        /// </summary>
        public static string Get3AmountStr(string amount, int length)
        {
            if (string.IsNullOrEmpty(amount)) return amount;
            // Down rounds toward zero, so -1.239 with length 2 gives -1.23. A length of 0 leaves
            // no decimal point.
            amount = BigDecimal.Parse(amount).SetScale(length, RoundingMode.Down).ToPlainString();
            string sign = amount.StartsWith("-") ? "-" : "";
            string[] parts = amount.TrimStart('-').Split('.');
            string intPart = parts[0];
            // Commas are inserted from the right every three digits after the sign is removed. For
            // example, -1234567.891 with length 2 becomes -1234567.89, then 1234,567, then
            // 1,234,567, giving -1,234,567.89.
            for (int i = intPart.Length - 3; i > 0; i -= 3) intPart = intPart.Insert(i, ",");
            return sign + intPart + (parts.Length > 1 ? "." + parts[1] : "");
        }

        /// <summary>
        /// 金额保留length位小数（舍去）
        /// </summary>
        public static string GetAmountStrByLength(string amount, int length)
        {
            // Empty input returns the placeholder text instead of a number.
            if (string.IsNullOrEmpty(amount)) return StaticItems.AmountPreStr;
            return BigDecimal.Parse(amount).SetScale(length, RoundingMode.Down).ToPlainString();
        }

        /// <summary>
        /// 按实时行情折算金额，mode 1为美元，0为人民币
        /// </summary>
        public static string GetAmountCurrencyStr(string amount, string apiCoinType, string enName, int mode)
        {
            // The rate is found by English name, ignoring case. With no match or no amount, the
            // placeholder is returned.
            var market = DynamicItems.RealTimeMarket.data.Find(p => p != null && string.Equals(p.name, enName, StringComparison.OrdinalIgnoreCase));
            if (market == null || string.IsNullOrEmpty(amount)) return StaticItems.AmountPreStr;
            // For example, amount 2 with close 3.456 and mode 1 gives $6.91, truncated to two
            // decimals. Any mode other than 1 uses close_rmb.
            return (mode == 1 ? "$" : "¥") + BigDecimal.Parse(amount).Multiply(BigDecimal.Parse(mode == 1 ? market.close : market.close_rmb)).SetScale(2, RoundingMode.Down).ToPlainString();
        }

        /// <summary>
        /// 币种精度，合约数据中没有时为0
        /// </summary>
        public static int GetCoinDecimals(string apiCoinType)
        {
            ContractData data;
            if (DynamicItems.ContractDataDictionary.Count == 0) _ = DynamicItems.ContractDatas;
            // Missing contracts or an empty decimals value give 0, and a non-numeric value makes
            // Convert.ToInt32 throw.
            if (DynamicItems.ContractDataDictionary.TryGetValue(apiCoinType, out data) && !string.IsNullOrEmpty(data.decimals))
                return Convert.ToInt32(data.decimals);
            return 0;
        }
        #endregion

        #region 币种
        public static int GetCoinGroup(string apiCoinType)
        {
            return CoinBase.GetCoinGroup(apiCoinType);
        }

        /// <summary>
        /// apiCoinType第一段，即主链币种编码
        /// </summary>
        public static int GetRealApiCoinType(string apiCoinType)
        {
            // For example, "12@34" gives 12. A first segment that is not an integer throws
            // FormatException.
            return Convert.ToInt32(apiCoinType.Split('@')[0]);
        }
        #endregion

        #region 其他
        /// <summary>
        /// 毫秒时间戳
        /// </summary>
        public static long GetTimeStamp()
        {
            return GetTimeStamp(DateTime.Now);
        }

        public static long GetTimeStamp(DateTime time)
        {
            // Local or unspecified times are converted to UTC before subtracting the Unix epoch,
            // so the value does not depend on the time zone.
            return (long)(time.ToUniversalTime() - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds;
        }

        /// <summary>
        /// 读取非托管内存中以0结尾的UTF-8字符串，不释放内存
        /// </summary>
        public static string IntPtrToString(IntPtr ptr)
        {
            if (ptr == IntPtr.Zero) return null;
            int len = 0;
            while (Marshal.ReadByte(ptr, len) != 0) len++;
            byte[] bytes = new byte[len];
            Marshal.Copy(ptr, bytes, 0, len);
            return Encoding.UTF8.GetString(bytes);
        }

        /// <summary>
        /// 后台是否可达：api主机的"ip"接口应答code 200
        /// </summary>
        public static bool GetInternetConnectedState()
        {
            try
            {
                // Any failure, including no response or unparsable JSON, counts as not connected.
                return JsonConvert.DeserializeObject<CommonResultRespone>(Https.HttpProvider.HttpExcute(new Https.HttpRequestParameter { Url = StaticItems.CommonSetting.apiHostUrl + "ip" }).Body).code == 200;
            }
            catch
            {
                return false;
            }
        }

        public static string mskey = "Zallevan@Md5#Key";

        /// <summary>
        /// MD5签名：md5(str + key)，小写十六进制
        /// </summary>
        public static string Md5Sign(string str, string key)
        {
            using (var md5 = MD5.Create())
                return string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(str + key)).Select(b => b.ToString("x2")));
        }

        public static void ClearMemory()
        {
            GC.Collect();
            // Objects whose finalizers run here are reclaimed only by a later collection.
            GC.WaitForPendingFinalizers();
        }

        /// <summary>
        /// 交易备注的显示文字
        /// </summary>
        public static string GetNoteStr(string note)
        {
            // Notes pass through GetLanguage, so a note matching a language key is translated and
            // any other note is shown as stored.
            return string.IsNullOrEmpty(note) ? "" : GetLanguage(note);
        }

        /// <summary>
        /// EOS异常码字典
        /// </summary>
        public static Dictionary<int, EosException> GetEosExceptionDictionary()
        {
            var list = new List<EosException>
            {
                new EosException("expired_tx_exception", "transaction_exception", 3040005, "Transaction expired before it was included", "交易已过期，请重新发起"),
                new EosException("tx_exp_too_far_exception", "transaction_exception", 3040006, "Transaction expiration is too far in the future", "交易过期时间设置过长"),
                new EosException("invalid_ref_block_exception", "transaction_exception", 3040007, "Reference block is invalid, check the chain id and node", "引用区块无效，请检查链ID和节点"),
                new EosException("tx_duplicate", "transaction_exception", 3040008, "Duplicate transaction", "重复的交易"),
                new EosException("action_validate_exception", "chain_exception", 3050000, "Action validation failed", "合约动作校验失败"),
                new EosException("eosio_assert_message_exception", "action_validate_exception", 3050003, "Contract assertion failed, e.g. overdrawn balance", "合约断言失败，如余额不足"),
                new EosException("ram_usage_exceeded", "resource_exhausted_exception", 3080001, "Account RAM is not enough", "账户RAM不足"),
                new EosException("tx_net_usage_exceeded", "resource_exhausted_exception", 3080002, "Account NET is not enough", "账户NET带宽不足，请抵押EOS获取NET"),
                new EosException("tx_cpu_usage_exceeded", "resource_exhausted_exception", 3080004, "Account CPU is not enough", "账户CPU不足，请抵押EOS获取CPU"),
                new EosException("deadline_exception", "resource_exhausted_exception", 3080006, "Transaction took too long", "交易执行超时"),
                new EosException("unsatisfied_authorization", "authorization_exception", 3090003, "Keys or permissions do not satisfy the authorization", "签名密钥或权限不满足授权要求"),
                new EosException("missing_auth_exception", "authorization_exception", 3090004, "Missing required authority", "缺少所需的账户授权"),
            };
            // A new dictionary keyed by numeric code is built on each call. ToDictionary throws on
            // a repeated code, and every code listed is distinct.
            return list.ToDictionary(p => p.code);
        }
        #endregion
    }
}
