/*
 * Stores and reads the program's records in a local SQLite database by building SQL text and
 * passing it to one shared SqliteDbFactory. Table names and key columns for mapped classes come
 * from ClassTableBase.ClassTableBaseDictionary, keyed by class name, and CreateTableByClass
 * derives columns from a class's writable properties. Schema upkeep works by probing: a select
 * that throws means a column is missing and an alter table adds it, while table creators first ask
 * sqlite_master whether the table exists. Write methods check first and then act, running a count
 * query from Methods.GetExistDataSqlStr through GetExistsOrNotData and then inserting or updating,
 * and report through out flags what happened. Query methods append optional filters and
 * limit/offset paging to a where string and map the first result table to lists with
 * Methods.TableToList.
 */
using Zallevan.BaseCores.Commons;
using Zallevan.BaseCores.DataUtils;
using Zallevan.BaseCores.Entitys.Response;
using Zallevan.BaseCores.Globals;
using static Zallevan.BaseCores.Globals.DynamicItems;
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;
using System.Reflection;

namespace Zallevan.BaseCores.Services
{
    /// <summary>
    /// Sqlite ORM层，免部署版
    /// 轻量级数据库建议以序列化方式实现
    /// </summary>
    public class SqliteDbService
    {
        /// <summary>
        /// Static, so every SqliteDbService instance sends its SQL through this same factory and
        /// its connection string.
        /// </summary>
        private static SqliteDbFactory sqliteDbFactory = new SqliteDbFactory();
        private static SqliteDbFactory SqliteDbFactory => sqliteDbFactory;
        /// <summary>
        /// Resolved through DynamicItems on each access; its dictionary is keyed by class name
        /// (typeof(T).Name) and supplies tableName and guid, the key column, for each registered
        /// class.
        /// </summary>
        private static ClassTableBase ClassTableBase => DynamicItems.ClassTableBase;

        /// <summary>
        /// 转义sql字符串中的单引号
        /// </summary>
        private static string EscapeSqlValue(object value)
        {
            // Doubles each single quote so the value can sit between quotes in a SQL literal, e.g.
            // it's becomes it''s. A null value stays null, and string interpolation or
            // concatenation then writes nothing, so a null argument ends up as ''.
            return value == null ? null : value.ToString().Replace("'", "''");
        }

        #region 初始化数据库
        /// <summary>
        /// 初始化数据库
        /// </summary>
        public void InitBaseTable()
        {
            // Each call creates its table only when it is missing, so running this on an existing
            // database leaves tables and data as they are; properties added to a class later do
            // not become columns through these calls.
            CreateTableByClass<RspPathData>();

            CreateTableByClass<CoinData>();

            CreateTableByClass<AddressAmount>();

            CreateTableByClass<UtxoData>();

            CreateTableByClass<ProxyAddrConfig>();

            CreateTableByClass<ProxyConfig>();

            CreateTableByClass<GeneralTransaction>();

            CreateTableByClass<RspTsaApplicationFeild>();

            CreateTableByClass<Entitys.Request.CashFinanceBase>();

            try
            {
                // Probe: selecting a missing column makes the query throw, and only then does the
                // catch add the column. Both probes need tb_zallevan_address_position to exist
                // already; otherwise the alter in the catch throws as well and the exception
                // leaves InitBaseTable.
                var queryCol = "select updateTime from tb_zallevan_address_position where updateTime = '' limit 1";
                sqliteDbFactory.QuerySql(queryCol);
            }
            catch (Exception ex)
            {
                var sqlstr = $"alter table tb_zallevan_address_position add column updateTime varchar(200)";
                sqliteDbFactory.ExecuteSql(sqlstr);
            }

            try
            {
                // Same probe for alias, which is added with a width of 2000.
                var queryCol = "select alias from tb_zallevan_address_position where alias = '' limit 1";
                sqliteDbFactory.QuerySql(queryCol);
            }
            catch (Exception ex)
            {
                var sqlstr = $"alter table tb_zallevan_address_position add column alias varchar(2000)";
                sqliteDbFactory.ExecuteSql(sqlstr);
            }

            try
            {
                // Removes proxy address rows whose subCoinType is the empty string, using the
                // table registered for ProxyAddrConfig. The delete goes through the shared
                // DynamicItems.SqliteDbService instance, and any failure, including a missing
                // registry entry, is ignored.
                var clsName = typeof(ProxyAddrConfig).Name;
                var classTable = ClassTableBase.ClassTableBaseDictionary[clsName];
                var sqlStr = $"Delete from {classTable.tableName} where subCoinType = ''";
                Globals.DynamicItems.SqliteDbService.OperateDataBase(sqlStr);
            }
            catch (Exception ex)
            {

            }
        }

        private void DropAmountTableByLockedColumn()
        {
            // Drops the AddressAmount table when it already has a Locked column: the select
            // succeeds only if that column exists, and if it throws, the empty catch skips the
            // drop and the table stays. The drop statement is sent through QuerySql.
            var classTable = ClassTableBase.ClassTableBaseDictionary[nameof(AddressAmount)];
            if (GetExistsOrNotTable(classTable.tableName))
            {
                try
                {
                    var sql = $"select Locked from {classTable.tableName} where 1 = 1 limit 1";
                    sqliteDbFactory.QuerySql(sql);

                    sqliteDbFactory.QuerySql("Drop table " + classTable.tableName);
                }
                catch (Exception ex)
                { }
            }

            // Same check and drop for the UtxoData table; classTable is reused for the second
            // lookup.
            classTable = ClassTableBase.ClassTableBaseDictionary[nameof(UtxoData)];
            if (GetExistsOrNotTable(classTable.tableName))
            {
                try
                {
                    var sql = $"select Locked from {classTable.tableName} where 1 = 1 limit 1";
                    sqliteDbFactory.QuerySql(sql);

                    sqliteDbFactory.QuerySql("Drop table " + classTable.tableName);
                }
                catch (Exception ex)
                { }
            }
        }
        #endregion

        #region CURD 常规方式

        #region 查询
        /// <summary>
        /// 数据库查询指定的数据T，传入sql条件
        /// </summary>
        public List<T> GetDataFormDb<T>(string tableName, string conditionsStr)
        {
            // The registry lookup runs even when tableName is given, so T must be registered under
            // its class name. An empty tableName picks the registered table; conditionsStr is
            // appended as raw SQL after the table name, so it carries its own where, order by and
            // limit, e.g. where apiCoinType = 'x' limit 0,10.
            var clsName = typeof(T).Name;
            var classTable = ClassTableBase.ClassTableBaseDictionary[clsName];
            var sql = $"select *  from {(tableName == "" ? classTable.tableName : tableName)} {conditionsStr}";
            var ds = SqliteDbFactory.QuerySql(sql);
            // Only the first result table is mapped; Methods.TableToList turns its rows into T
            // instances.
            var datalist = Methods.TableToList<T>(ds.Tables[0], true);
            return datalist;
        }
        /// <summary>
        /// 数据库查询指定的数据T，传入sql条件
        /// </summary>
        public List<T> GetDataFormDb<T>(string conditionsStr)
        {
            // Here conditionsStr is the whole SQL statement and T only decides how the first
            // result table is mapped, so the selected columns are what TableToList maps onto T.
            var sql = $"{conditionsStr}";
            var ds = SqliteDbFactory.QuerySql(sql);
            var datalist = Methods.TableToList<T>(ds.Tables[0], true);
            return datalist;
        }
        #endregion

        #region 插入
        /// <summary>
        /// 批量插入数据库，带事物机制
        /// </summary>
        public void InsertDataByTransaction<T>(List<T> dataList)
        {
            // Opens its own connection from the factory's connection string instead of the
            // factory's helpers, so all inserts of the list share one connection and one
            // transaction.
            var clsName = typeof(T).Name;
            var classTable = ClassTableBase.ClassTableBaseDictionary[clsName];
            using (var conn = new SQLiteConnection(SqliteDbFactory.connectionString))
            {
                using (var insertCmd = conn.CreateCommand())
                {
                    conn.Open();
                    var transaction = conn.BeginTransaction();
                    // One insert statement per item is built by Methods.ListToInsertSqlStr and run
                    // on the same command object. An item whose insert throws is skipped silently
                    // and the loop goes on with the next one.
                    dataList.ForEach(p =>
                    {
                        insertCmd.CommandText = Methods.ListToInsertSqlStr<T>(p, classTable.tableName);
                        try
                        {
                            insertCmd.ExecuteNonQuery();
                        }
                        catch (Exception ex) { }

                    });
                    // Commit runs once after the whole list, so the rows that did insert are
                    // written together; an empty list commits an empty transaction.
                    transaction.Commit();
                }
            }
        }
        #endregion
        #endregion

        #region 其他
        #region 创建表
        /// <summary>
        /// 创建表
        /// </summary>
        public void CreateTableByClass<T>()
        {
            // Only properties with a setter become columns, through the CanWrite check below.
            var properties = typeof(T).GetProperties();
            var clsName = typeof(T).Name;
            //创建物理表
            try
            {
                // A class without a registry entry throws here and ends in the logged catch below,
                // so no table is created for it.
                var classTable = ClassTableBase.ClassTableBaseDictionary[clsName];
                // An existing table is left alone, so new properties on T never become columns
                // through this method.
                if (!GetExistsOrNotTable(classTable.tableName))
                {
                    var sql = "create table " + classTable.tableName + "(";
                    var columns = "";
                    foreach (var item in properties)
                    {
                        if (!item.CanWrite) continue;

                        // The check uses the lower-cased full type name, and order matters: int64
                        // is tested before int because system.int64 also contains int, and
                        // bigdecimal before decimal for the same reason. Examples: System.Int64
                        // maps to long, System.Int32 and system.nullable`1[system.int32] to int,
                        // System.Decimal and System.Double to decimal(40,18), System.String to
                        // varchar(500).
                        var type = item.PropertyType.ToString().ToLower();
                        if (type.IndexOf("int64") > -1 || type.IndexOf("long") > -1)
                            columns += item.Name + " long,";
                        else if (type.IndexOf("int") > -1)
                            columns += item.Name + " int,";
                        else if (type.IndexOf("bigdecimal") > -1)
                            columns += item.Name + " varchar(500),";
                        else if (type.IndexOf("double") > -1 || type.IndexOf("decimal") > -1)
                            columns += item.Name + " decimal(40,18),";
                        else
                            columns += item.Name + " varchar(500),";
                    }

                    // Each property column above ends with a comma, and this clause follows it to
                    // close the statement with the registry's guid column as primary key.
                    columns += "PRIMARY KEY(" + classTable.guid + "))";

                    sql += columns;
                    SqliteDbFactory.ExecuteSql(sql);
                }
            }
            catch (Exception ex)
            {
                // Failures are logged with class name, exception source and message and are not
                // rethrown, so InitBaseTable carries on with the next class.
                Logger.ErrorFormat("创建表失败，类名：{0}，应用：{1},异常信息：{2}", clsName, ex.Source, ex.Message);
            }
        }
        /// <summary>
        /// Builds CREATE TABLE from a caller-supplied column list with no existence check, so
        /// SQLite rejects the statement when the table already exists.
        /// </summary>
        private static void CreateTable(string tableName, string columnsStr)
        {
            var sql = "CREATE TABLE " + tableName + "(" + columnsStr + ")";
            SqliteDbFactory.ExecuteSql(sql);
        }

        public void CreateTransactionRecordTable()
        {
            // Each hand-written creator below checks sqlite_master first and only creates a
            // missing table; an existing table keeps its old columns.
            if (!GetExistsOrNotTable("tb_zallevan_transc_record"))
            {
                // Keyed on guid alone; after UpdateTrancRecordGuid has run, stored guids carry
                // their type as a suffix, e.g. abc@2.
                var sql = @"create table tb_zallevan_transc_record(
        guid varchar(400),
        merchantId varchar(200),
        txId varchar(200),
        coinType varchar(200),
        fee varchar(200),
        address varchar(200),
        fromaddress varchar(200),
        amount varchar(200),
        status int,
        createTimestamp varchar(100),
        updateTimestamp varchar(100),
        type int,
        mainCoinType varchar(100),
        blockHigh varchar(100),
        apiCoinType varchar(100),
        isself int,
        PRIMARY KEY (guid))";
                SqliteDbFactory.ExecuteSql(sql);
            }
        }

        public void CreateWalletTable()
        {
            if (!GetExistsOrNotTable("tb_zallevan_walletInfo"))
            {
                // Keyed on WalletId, so there is at most one row per wallet.
                var sql = @"CREATE TABLE tb_zallevan_walletInfo(
                   WalletId varchar(500),
                     WalletName varchar(500),
                     WalletMasterKey varchar(500),
                   WrongCount int,
                   PRIMARY KEY(WalletId));";
                SqliteDbFactory.ExecuteSql(sql);
            }
        }

        public void CreateWalletCoinTable()
        {
            if (!GetExistsOrNotTable("tb_zallevan_wallet_coinInfo"))
            {
                // Composite key: one row per pair of WalletId and apiCoinType.
                var sql = @"CREATE  TABLE tb_zallevan_wallet_coinInfo (          
                   WalletId varchar(500),
	               apiCoinType varchar(500),
                   mainCoinType varchar(500),
                   coinType varchar(500),
                   CoinName varchar(500),
                   CoinBaseName varchar(500),
                   EnName varchar(500),
                   ZhName varchar(500),
                   Discription varchar(1000),
                   Used int,
                   Checked int,
                   IsChildKey int,
                   PublicKey varchar(500),
                   PrivateKey varchar(500),
                   ContractAddress varchar(500),
                   Decimals int,
                   gasLimit long,
                   PRIMARY KEY(WalletId,apiCoinType));";
                SqliteDbFactory.ExecuteSql(sql);

            }
        }

        public void CreateProxyAddressTable()
        {
            if (!GetExistsOrNotTable("tb_zallevan_proxy_address"))
            {
                // Keyed on guid; InsertDataToProxyAddress matches on the same column to decide
                // between insert and update.
                var sql = @"CREATE  TABLE tb_zallevan_proxy_address (          
                   id long,
                   merchantId varchar(500),
                   mainCoinType varchar(500),
                   subCoinType varchar(500),
                   address varchar(500),
                   contractAddress varchar(500),
                   balance varchar(500),
                   amountMin varchar(500),
                   amountMax varchar(500),
                   isActive int,
                   createTime long,
                   updateTime long,
                   note varchar(500),
                   privateKey varchar(500),
                   warnAmount varchar(500),
                   apiCoinType varchar(500),
                   guid varchar(500),
                   status varchar(50),
                   PRIMARY KEY(guid));";
                SqliteDbFactory.ExecuteSql(sql);
            }
        }

        public void CreateApplyColumnNote()
        {
            //审核表增加备注列
            try
            {
                // Probe for the note column: the select throws only when the column is missing,
                // and the catch then adds it. The test value only has to reference the column.
                var queryCol = "select note from tb_zallevan_applydata_position where note = 'testStr'";
                sqliteDbFactory.QuerySql(queryCol);
            }
            catch (Exception ex)
            {
                var sqlstr = $"alter table tb_zallevan_applydata_position add column note varchar(200)";
                sqliteDbFactory.ExecuteSql(sqlstr);
            }
        }

        public void CreateProxyCoinTable()
        {
            if (!GetExistsOrNotTable("tb_zallevan_proxy_coin"))
            {
                // Keyed on apiCoinType alone, so there is one row per apiCoinType whatever the
                // merchantId; InsertDataToProxyCoin matches rows on the same column.
                var sql = @"CREATE  TABLE tb_zallevan_proxy_coin (          
                   id long,
                   merchantId varchar(500),
	               apiCoinType varchar(500),
                   mainCoinType varchar(500),
                   subCoinType varchar(500),
                   thresholdMin varchar(500),
                   thresholdMax varchar(500),
                   createTime long,
                   updateTime long,
                   note varchar(500),
                   status varchar(50),
                   PRIMARY KEY(apiCoinType));";
                SqliteDbFactory.ExecuteSql(sql);
            }
        }

        public void CreateAddressAmountTable()
        {
            if (!GetExistsOrNotTable("tb_zallevan_address_amount"))
            {
                // Has a Locked column, the column DropAmountTableByLockedColumn probes for.
                var sql = @"create table tb_zallevan_address_amount(
                                  coinType varchar(200),
                                  mainCoinType varchar(200),
                                  apiCoinType varchar(200),
                                  addressnonce varchar(200),
                                  guid varchar(300),
                                  address varchar(200),
                                  totalAmount varchar(500),
                                  totalAmountStr varchar(500),
                                  totalLockedAmount varchar(500),
                                  nonce varchar(100),
                                  Locked int,
                                  hasAmount int,
                                  PRIMARY KEY (guid))";
                SqliteDbFactory.ExecuteSql(sql);
            }
        }

        public void CreateAddressTxidTable()
        {
            if (!GetExistsOrNotTable("tb_zallevan_address_txid"))
            {
                // Keyed on txGuid; amounts are kept both as text (amount, amountStr) and as
                // decimalAmount.
                var sql = @"create table tb_zallevan_address_txid(
                                  coinType varchar(200),
                                  mainCoinType varchar(200),
                                  apiCoinType varchar(200),
                                  addressGuid carchar(200),
                                  txGuid varchar(300),
                                  address varchar(200),
                                  amount varchar(500),
                                  decimalAmount decimal(40,18),
                                  amountStr varchar(500),
                                  txid varchar(100),
                                  indexNo long,
                                  blockHeight int,
                                  Locked int,
                                  PRIMARY KEY (txGuid))";
                SqliteDbFactory.ExecuteSql(sql);
            }
        }
        #endregion

        #region 判断表是否存在
        /// <summary>
        /// 判断表是否存在
        /// </summary>
        /// <returns>存在返回true,不存在返回fals</returns>
        public bool GetExistsOrNotTable(string tableName)
        {
            // sqlite_master holds one row per schema object, so the count is 1 when a table of
            // that name exists and 0 otherwise. The name is escaped before being quoted.
            var sql = $"select count(*)  from sqlite_master where type = 'table' and name = '{EscapeSqlValue(tableName)}'";
            var count = SqliteDbFactory.QueryObjectBySql(sql);
            var countStr = count.ToString();
            // The scalar is compared as a string, so any result other than exactly 1 counts as
            // absent.
            return countStr == "1";
        }
        #endregion

        #region 更新交易流水表GUID
        /// <summary>
        /// 根据type和guid更新数据表guid
        /// </summary>
        public void UpdateTrancRecordGuid()
        {
            // Looks for any guid ending in @1 or @2, with % as the LIKE wildcard and @ as a plain
            // character. The outer count over a limit-1 subquery yields 0 or 1.
            var queryCol = @"select count(*) from (select * from tb_zallevan_transc_record where guid like '%@1' or guid like '%@2' limit 1)";

            var exists = GetExistsOrNotData(queryCol);
            if (!exists)
            {
                // Appends @ and the row's type to every guid, e.g. abc with type 2 becomes abc@2.
                // The guard above recognises only the suffixes @1 and @2, so it holds back a
                // second run only when some row has type 1 or 2.
                var sql = @"update tb_zallevan_transc_record set guid = guid||'@'||type";
                SqliteDbFactory.ExecuteSql(sql);
            }
        }
        #endregion

        /// <summary>
        /// 插入交易流水表数据
        /// </summary>
        /// <param name="dataList"></param>
        /// <returns></returns>
        public void InsertDataToTransactionRecord(List<GeneralTransaction> dataList, out bool hasNewData)
        {
            // Flag collected across the loop and copied to the out parameter at the end, because
            // an out parameter cannot be assigned inside the lambda.
            var hasNew = false;
            dataList.ForEach(p =>
            {
                #region 判断数据是否存在，存在则不插入
                // Existence is decided by guid through a count query built by
                // Methods.GetExistDataSqlStr.
                var getExistDataSqlStr = Methods.GetExistDataSqlStr(p, "tb_zallevan_transc_record", "guid");
                var exists = GetExistsOrNotData(getExistDataSqlStr);
                if (!exists)
                {
                    hasNew = true;

                    var insertSqlStr = Methods.ListToInsertSqlStr(p, "tb_zallevan_transc_record");
                    SqliteDbFactory.ExecuteSql(insertSqlStr);
                }
                else
                {
                    // Narrows the same count query to rows with isself = 1, which needs the
                    // generated query to end in its where conditions. It reads the stored row
                    // before the update below, so it sees the old isself value.
                    getExistDataSqlStr += " and isself = 1";
                    var isSelf = GetExistsOrNotData(getExistDataSqlStr);
                    // An existing row counts as new data only when it was already marked isself =
                    // 1; either way the row is then overwritten with the incoming fields.
                    if (isSelf) hasNew = true;
                    //绑定提交数据
                    var updateSqlStr = Methods.ListToUpdateSqlStr(p, "tb_zallevan_transc_record", "guid");
                    SqliteDbFactory.ExecuteSql(updateSqlStr);
                }
                #endregion
            }
            );

            hasNewData = hasNew;
        }

        #region 页面直接输入操作
        /// <summary>
        /// 执行数据库操作
        /// </summary>
        public void OperateDataBase(string sqlStr)
        {
            // Runs the given statement unchanged.
            SqliteDbFactory.ExecuteSql(sqlStr);
        }

        /// <summary>
        /// 执行count查询，返回条数
        /// </summary>
        public int GetDataCount(string sqlStr)
        {
            // Takes the first column of the first row; a null result gives 0, and a non-numeric
            // value makes Convert.ToInt32 throw.
            var count = SqliteDbFactory.QueryObjectBySql(sqlStr);
            return count == null ? 0 : Convert.ToInt32(count.ToString());
        }
        #endregion

        /// <summary>
        /// 获取申请列表数据
        /// </summary>
        public List<RspTsaApplicationFeild> GetTradeApplyData(string apiCoinType, int page, int pageSize, string authStateStr, string merchantIdStr)
        {
            // authStateStr and merchantIdStr are raw SQL conditions joined with and; an empty
            // string skips them.
            var where = $"where apiCoinType = '{EscapeSqlValue(apiCoinType)}' ";
            if (authStateStr != "")
                where += " and "
                + authStateStr;

            if (merchantIdStr != "")
                where += " and "
                + merchantIdStr;

            // Page numbers start at 1: page 3 with pageSize 20 gives an offset of 40, so limit
            // 40,20 returns rows 41 to 60 of the authCreateTempstamp-descending order.
            int pageFrom = (page - 1) * pageSize;
            where += $" order by authCreateTempstamp desc limit {pageFrom},{pageSize}";
            var lists = GetDataFormDb<RspTsaApplicationFeild>("tb_zallevan_applydata_position", where);
            return lists;
        }

        /// <summary>
        /// 获取申请列表数据，所有的
        /// </summary>
        public List<RspTsaApplicationFeild> GetTradeApplyData(string authStateStr)
        {
            // With an empty authStateStr no where clause is added and every row of the table is
            // returned, unpaged.
            var where = "";
            if (authStateStr != "")
                where += " where "
                + authStateStr;

            var lists = GetDataFormDb<RspTsaApplicationFeild>("tb_zallevan_applydata_position", where);
            return lists;
        }

        /// <summary>
        /// 查询指定条件的流水
        /// </summary>
        public List<GeneralTransaction> GetGeneralTransaction(string apiCoinType,
            int page, int pageSize, string walletPubKey, int type = 0, string txid = "", string address = "",
            long startCreateTimestamp = 0, long endCreateTimestamp = 0)
        {
            // apiCoinType and walletPubKey are always required; the filters below are optional.
            var where = $"where apiCoinType = '{EscapeSqlValue(apiCoinType)}' and walletPubKey = '{EscapeSqlValue(walletPubKey)}' ";
            // type 0 means no filter on type; other values are compared as quoted text, e.g. type
            // = '2'.
            if (type != 0)
            {
                where += $" and type = '{type}' ";
            }

            if (!string.IsNullOrEmpty(txid))
            {
                where += $" and txId = '{EscapeSqlValue(txid)}' ";
            }

            if (!string.IsNullOrEmpty(address))
            {
                where += $" and address = '{EscapeSqlValue(address)}' ";
            }

            // The time range applies only when both ends are non-zero, so a single bound is
            // ignored; between includes both ends.
            if (startCreateTimestamp != 0 && endCreateTimestamp != 0)
            {
                where += $" and createTimestamp between {startCreateTimestamp} and {endCreateTimestamp} ";
            }

            // Same 1-based paging as GetTradeApplyData, newest updateTimestamp first.
            int pageFrom = (page - 1) * pageSize;
            where += $" order by updateTimestamp desc limit {pageFrom},{pageSize}";

            var lists = GetDataFormDb<GeneralTransaction>("tb_zallevan_transc_record", where);
            return lists;
        }

        /// <summary>
        /// 通过指定的钱包公钥来查询地址列表
        /// </summary>
        public List<RspPathData> GetPathData(string apiCoinType, string pubkey, int page, int pageSize, string stateStr = "")
        {
            // stateStr is a raw SQL condition added with and when non-empty.
            var where = $"where apiCoinType = '{EscapeSqlValue(apiCoinType)}' and parentPubkey = '{EscapeSqlValue(pubkey)}' ";
            if (stateStr != "")
                where += " and "
                + stateStr;

            // 1-based paging over addressIndex order, e.g. page 2 with pageSize 50 gives limit
            // 50,50.
            int pageFrom = (page - 1) * pageSize;

            where += $" order by addressIndex limit {pageFrom},{pageSize}";

            var lists = GetDataFormDb<RspPathData>("tb_zallevan_address_position", where);
            return lists;
        }

        /// <summary>
        /// 获取总的记录数，根据币种和pubkey查询总数
        /// </summary>
        public int GettGeneralTransactionCount(string apiCoinType, int type = 0, string txid = "", string address = "", long startCreateTimestamp = 0, long endCreateTimestamp = 0)
        {
            // Counts with the same optional filters as GetGeneralTransaction except walletPubKey,
            // for which this method takes no parameter.
            var sql = $"select count(*) from tb_zallevan_transc_record where apiCoinType = '{EscapeSqlValue(apiCoinType)}' ";
            if (type != 0)
            {
                sql += $" and type = '{type}' ";
            }

            if (!string.IsNullOrEmpty(txid))
            {
                sql += $" and txId = '{EscapeSqlValue(txid)}' ";
            }

            if (!string.IsNullOrEmpty(address))
            {
                sql += $" and address = '{EscapeSqlValue(address)}' ";
            }

            if (startCreateTimestamp != 0 && endCreateTimestamp != 0)
            {
                sql += $" and createTimestamp between {startCreateTimestamp} and {endCreateTimestamp} ";
            }
            var count = SqliteDbFactory.QueryObjectBySql(sql);
            // No result gives 0.
            if (count == null) return 0;
            return Convert.ToInt32(count.ToString());
        }

        /// <summary>
        /// 获取最近充值记录
        /// </summary>
        public List<GeneralTransaction> GetLastGeneralTransaction(string apiCoinType, long merchantId)
        {
            // merchantId is a long and is written unquoted; only rows with isself = 0 are
            // considered.
            var where = $"where apiCoinType = '{EscapeSqlValue(apiCoinType)}' and isself = 0 and merchantId = {merchantId} ";

            where += $" order by updateTimestamp desc limit 1";

            // Returns at most one element, the newest by updateTimestamp, or an empty list when
            // nothing matches.
            var lists = GetDataFormDb<GeneralTransaction>("tb_zallevan_transc_record", where);
            return lists;
        }

        /// <summary>
        /// 创建需要的数据库列
        /// </summary>
        public void CreateColumnMemo()
        {
            //交易流水表增加memo列
            try
            {
                // Each block probes one column with a select and adds it in the catch when the
                // probe throws, so calling this again after the columns exist changes nothing.
                var queryCol = "select memo from tb_zallevan_transc_record where memo = 'testStr'";
                sqliteDbFactory.QuerySql(queryCol);
            }
            catch (Exception ex)
            {
                var sqlstr = $"alter table tb_zallevan_transc_record add column memo varchar(2000)";
                sqliteDbFactory.ExecuteSql(sqlstr);
            }

            //审核表增加memo列
            try
            {
                var queryCol = "select memo from tb_zallevan_applydata_position where memo = 'testStr'";
                sqliteDbFactory.QuerySql(queryCol);
            }
            catch (Exception ex)
            {
                var sqlstr = $"alter table tb_zallevan_applydata_position add column memo varchar(2000)";
                sqliteDbFactory.ExecuteSql(sqlstr);
            }

            //交易流水表增加note列
            try
            {
                // This probe selects memo but filters on note, so it throws while note is missing;
                // memo was already ensured by the first block.
                var queryCol = "select memo from tb_zallevan_transc_record where note = 'testStr'";
                sqliteDbFactory.QuerySql(queryCol);
            }
            catch (Exception ex)
            {
                var sqlstr = $"alter table tb_zallevan_transc_record add column note varchar(2000)";
                sqliteDbFactory.ExecuteSql(sqlstr);
            }
        }

        /// <summary>
        /// 地址表增加notes和标记列
        /// </summary>
        public void CreateAddressColumnNote()
        {
            //地址表增加notes列
            try
            {
                // Same probe-then-alter pattern for notes and, below, noteStr on the address
                // table.
                var queryCol = "select notes from tb_zallevan_address_position where notes = 'testStr'";
                sqliteDbFactory.QuerySql(queryCol);
            }
            catch (Exception ex)
            {
                var sqlstr = $"alter table tb_zallevan_address_position add column notes varchar(200)";
                sqliteDbFactory.ExecuteSql(sqlstr);
            }

            //地址表增加noteStr列
            try
            {
                var queryCol = "select noteStr from tb_zallevan_address_position where noteStr = 'testStr'";
                sqliteDbFactory.QuerySql(queryCol);
            }
            catch (Exception ex)
            {
                var sqlstr = $"alter table tb_zallevan_address_position add column noteStr varchar(200)";
                sqliteDbFactory.ExecuteSql(sqlstr);
            }
        }

        /// <summary>
        /// 更新审核列表，接受调整
        /// </summary>
        public void updateApplyOperateData(ForceTsaApplicationFeild rspTsaApplicationData, int authStatus)
        {
            // Matches on tradeId. A missing record is inserted with its own field values; the
            // authStatus argument is used only when the row already exists.
            var getExistDataSqlStr = Methods.GetExistDataSqlStr(rspTsaApplicationData, "tb_zallevan_applydata_position", "tradeId");
            var exists = GetExistsOrNotData(getExistDataSqlStr);
            if (!exists)
            {
                var insertSqlStr = Methods.ListToInsertSqlStr(rspTsaApplicationData, "tb_zallevan_applydata_position");
                SqliteDbFactory.ExecuteSql(insertSqlStr);
            }
            else
            {
                // Only authStatus changes for an existing row; the argument is an int, so it is
                // written unquoted.
                var updateSqlStr = "update tb_zallevan_applydata_position set authStatus = " + authStatus + " where tradeId = '" + EscapeSqlValue(rspTsaApplicationData.tradeId) + "'";
                getExistDataSqlStr = Methods.GetExistDataSqlStr(rspTsaApplicationData, "tb_zallevan_applydata_position", "tradeId");
                exists = GetExistsOrNotData(getExistDataSqlStr);
                if (exists)
                    SqliteDbFactory.ExecuteSql(updateSqlStr);
            }
        }
        /// <summary>
        /// 更新审核列表，接受调整
        /// </summary>
        public void updateApplyOperateData(RspTsaApplicationFeild rspTsaApplicationData, int authStatus)
        {
            // Same flow as the ForceTsaApplicationFeild overload, for RspTsaApplicationFeild.
            var getExistDataSqlStr = Methods.GetExistDataSqlStr(rspTsaApplicationData, "tb_zallevan_applydata_position", "tradeId");
            var exists = GetExistsOrNotData(getExistDataSqlStr);
            if (!exists)
            {
                var insertSqlStr = Methods.ListToInsertSqlStr(rspTsaApplicationData, "tb_zallevan_applydata_position");
                SqliteDbFactory.ExecuteSql(insertSqlStr);
            }
            else
            {
                var updateSqlStr = "update tb_zallevan_applydata_position set authStatus = " + authStatus + " where tradeId = '" + EscapeSqlValue(rspTsaApplicationData.tradeId) + "'";
                getExistDataSqlStr = Methods.GetExistDataSqlStr(rspTsaApplicationData, "tb_zallevan_applydata_position", "tradeId");
                exists = GetExistsOrNotData(getExistDataSqlStr);
                if (exists)
                    SqliteDbFactory.ExecuteSql(updateSqlStr);
            }
        }

        /// <summary>
        /// 审核列表，更改txid
        /// </summary>
        public void updateApplyOperateDataTxid(RspTsaApplicationFeild rspTsaApplicationData, string txId)
        {
            // Only txId changes, and only when a row with the record's tradeId exists; nothing is
            // inserted otherwise.
            var updateSqlStr = "update tb_zallevan_applydata_position set txId = '" + EscapeSqlValue(txId) + "' where tradeId = '" + EscapeSqlValue(rspTsaApplicationData.tradeId) + "'";
            var getExistDataSqlStr = Methods.GetExistDataSqlStr(rspTsaApplicationData, "tb_zallevan_applydata_position", "tradeId");
            var exists = GetExistsOrNotData(getExistDataSqlStr);
            if (exists)
                SqliteDbFactory.ExecuteSql(updateSqlStr);
        }

        /// <summary>
        /// 更新审核列表审核状态
        /// </summary>
        public void updateApplyOperateStatus(RspTsaApplicationFeild rspTsaApplicationData)
        {
            // Writes the record's own authStatus, quoted, for an existing tradeId; a missing
            // record is not inserted.
            var updateSqlStr = "update tb_zallevan_applydata_position set authStatus = '" + rspTsaApplicationData.authStatus + "' where tradeId = '" + EscapeSqlValue(rspTsaApplicationData.tradeId) + "'";
            var getExistDataSqlStr = Methods.GetExistDataSqlStr(rspTsaApplicationData, "tb_zallevan_applydata_position", "tradeId");
            var exists = GetExistsOrNotData(getExistDataSqlStr);
            if (exists)
                SqliteDbFactory.ExecuteSql(updateSqlStr);
        }

        /// <summary>
        /// 直接操作表
        /// </summary>
        public void OperateTableByStr(string sqlStr)
        {
            // Same as OperateDataBase: the statement runs as given.
            SqliteDbFactory.ExecuteSql(sqlStr);
        }
        /// <summary>
        /// 通过sql判断存在不存在
        /// </summary>
        /// <returns>根据输入sql返回结果，true存在，false不存在</returns>
        public bool GetExistsOrNotData(string sqlStr)
        {
            // sqlStr must return a count-like scalar. A null result makes count.ToString() throw,
            // unlike GetDataCount, which turns null into 0; any value of 1 or more means present.
            var count = SqliteDbFactory.QueryObjectBySql(sqlStr);
            var rowCount = Convert.ToInt32(count.ToString());
            return rowCount >= 1;
        }

        /// <summary>
        /// 插入代付地址数据
        /// </summary>
        /// <param name="dataList"></param>
        /// <param name="hasExists">数据返回存在的数据true ，存在则更新，不存在也返回false 20180724修改</param>
        /// <returns></returns>
        public void InsertDataToProxyAddress(List<ProxyAddrConfig> dataList, out bool hasExists)
        {
            // A null list reports false and touches nothing.
            if (dataList == null)
            {
                hasExists = false;
            }
            else
            {
                var hasExistsData = false;
                // Upsert keyed on guid; hasExists ends true if at least one item matched an
                // existing row, even when others were inserted.
                dataList.ForEach(p =>
                {
                    #region 判断数据是否存在，更新
                    var getExistDataSqlStr = Methods.GetExistDataSqlStr(p, "tb_zallevan_proxy_address", "guid");
                    var exists = GetExistsOrNotData(getExistDataSqlStr);
                    if (!exists)
                    {
                        var insertSqlStr = Methods.ListToInsertSqlStr(p, "tb_zallevan_proxy_address");
                        SqliteDbFactory.ExecuteSql(insertSqlStr);
                    }
                    else
                    {
                        hasExistsData = true;
                        //绑定提交数据
                        var updateSqlStr = Methods.ListToUpdateSqlStr(p, "tb_zallevan_proxy_address", "guid");
                        SqliteDbFactory.ExecuteSql(updateSqlStr);
                    }
                    #endregion
                });
                hasExists = hasExistsData;
            }
        }

        /// <summary>
        /// 插入矿池配置数据
        /// </summary>
        /// <param name="dataList"></param>
        /// <param name="hasExists"></param>
        public void InsertDataToProxyCoin(List<ProxyConfig> dataList, out bool hasExists)
        {
            var hasExistsData = false;

            // Upsert keyed on apiCoinType: an existing row for that coin is overwritten with the
            // incoming fields.
            dataList.ForEach(p =>
            {
                #region 判断数据是否存在，更新
                var getExistDataSqlStr = Methods.GetExistDataSqlStr(p, "tb_zallevan_proxy_coin", "apiCoinType");
                var exists = GetExistsOrNotData(getExistDataSqlStr);
                if (!exists)
                {
                    var insertSqlStr = Methods.ListToInsertSqlStr(p, "tb_zallevan_proxy_coin");
                    SqliteDbFactory.ExecuteSql(insertSqlStr);
                }
                else
                {
                    hasExistsData = true;
                    //绑定提交数据
                    var updateSqlStr = Methods.ListToUpdateSqlStr(p, "tb_zallevan_proxy_coin", "apiCoinType");
                    SqliteDbFactory.ExecuteSql(updateSqlStr);
                }
                #endregion
            }
            );

            hasExists = hasExistsData;
        }

        /// <summary>
        /// 插入审核记录
        /// </summary>
        public void InsertDataToApplyOperatePosition(List<RspTsaApplicationFeild> dataList, out bool needRefreshData)
        {
            var needRefresh = false;
            // needRefreshData ends true when any item was inserted or updated.
            dataList.ForEach(data =>
            {
                #region 判断数据是否存在，存在则不插入
                var getExistDataSqlStr = Methods.GetExistDataSqlStr(data, "tb_zallevan_applydata_position", "tradeId");
                var exists = GetExistsOrNotData(getExistDataSqlStr);
                if (!exists)
                {
                    needRefresh = true;
                    var insertSqlStr = Methods.ListToInsertSqlStr(data, "tb_zallevan_applydata_position");
                    SqliteDbFactory.ExecuteSql(insertSqlStr);
                }
                else
                {
                    // Existing rows are overwritten only when the incoming authStatus is non-zero;
                    // an incoming status of 0 leaves the stored row untouched.
                    if (data.authStatus != 0)
                    {
                        needRefresh = true;
                        //绑定提交数据
                        var updateSqlStr = Methods.ListToUpdateSqlStr(data, "tb_zallevan_applydata_position", "tradeId");
                        SqliteDbFactory.ExecuteSql(updateSqlStr);
                    }
                }
                #endregion
            }
            );
            needRefreshData = needRefresh;
        }

        /// <summary>
        /// 通过字符获取数据<br/>其中colValue，colValue1为字符串类型
        /// </summary>
        public object GetDataTableByString(string tableName, string colName, string colValue, string colName1 = "", string colValue1 = "")
        {
            // Table and column names go into the SQL unescaped; only the values are escaped and
            // quoted. The second condition is used only when both colName1 and colValue1 are
            // non-empty.
            var sql = "select * from " + tableName + " where " + colName + " = '" + EscapeSqlValue(colValue) + "' limit 1";
            if (colName1 != "" && colValue1 != "")
            {
                sql = "select * from " + tableName + " where " + colName + " = '" + EscapeSqlValue(colValue) + "' and " + colName1 + " = '" + EscapeSqlValue(colValue1) + "'  limit 1";
            }

            var ds = SqliteDbFactory.QuerySql(sql);
            // Returns either the first DataTable or the string None Data, so callers must check
            // the runtime type of the result.
            if (ds == null) return "None Data";
            if (ds.Tables == null) return "None Data";
            return ds.Tables[0];
        }

        /// <summary>
        /// 通过字符获取数据<br/>其中colValue为字符串类型，colValue1为数值类型
        /// </summary>
        public object GetDataByString(string tableName, string selColName, string colName, object colValue, string colName1 = "", object colValue1 = null)
        {
            string sqlValue;
            var sqlValue1 = "";
            // Strings are escaped and quoted, other values written with ToString(): 5 stays 5,
            // while ab'c becomes 'ab''c'.
            if (colValue is string)
                sqlValue = "'" + EscapeSqlValue(colValue) + "'";
            else
                sqlValue = colValue.ToString();

            // The second condition is built only when colValue1 is given, quoted by the same rule
            // as colValue.
            if (colValue1 != null && colValue1 != "")
            {
                if (colValue1 is string)
                    sqlValue1 = "'" + EscapeSqlValue(colValue1) + "'";
                else
                    sqlValue1 = colValue1.ToString();
            }

            var sql = "select " + selColName + " from " + tableName + " where " + colName + " = " + sqlValue + " limit 1";
            if (colValue1 != null && colValue1 != "")
            {
                sql = "select " + selColName + " from " + tableName + " where " + colName + " = " + sqlValue + " and " + colName1 + " = " + sqlValue1 + "  limit 1";
            }
            var value = SqliteDbFactory.QueryObjectBySql(sql);
            // A missing row yields the string None Data instead of null.
            if (value == null) return "None Data";
            return value;
        }

        /// <summary>
        /// 通过字符获取数据<br/>其中colValue为数值类型
        /// </summary>
        public object GetDataByNoString(string tableName, string selColName, string colName, object colValue)
        {
            // colValue is written unquoted, so it has to be a number or other literal SQL value.
            var sql = "select " + selColName + " from " + tableName + " where " + colName + " = " + colValue.ToString() + "  limit 1";
            var value = SqliteDbFactory.QueryObjectBySql(sql);
            if (value == null) return "None Data";
            return value;
        }

        /// <summary>
        /// 获取用于生成地址的最大pathId
        /// </summary>
        public long GetLastPathId(long merchantId)
        {
            // Largest id for the merchant, or 1 when it has no rows, so a stored maximum of 1 and
            // an empty result look alike.
            var sql = $"select id from tb_zallevan_address_position where merchantId = {merchantId} order by id desc limit 1";
            var value = SqliteDbFactory.QueryObjectBySql(sql);
            if (value == null) return 1;
            return Convert.ToInt64(value.ToString());
        }

        /// <summary>
        /// 获取最大的updatetime
        /// </summary>
        public long GetLastPathUpdateTime(long merchantId)
        {
            // Newest updateTime for the merchant, or 1 when none; the stored value must parse as a
            // long or Convert.ToInt64 throws.
            var sql = $"select updateTime from tb_zallevan_address_position where merchantId = {merchantId} order by updateTime desc limit 1";
            var value = SqliteDbFactory.QueryObjectBySql(sql);
            if (value == null) return 1;
            return Convert.ToInt64(value.ToString());
        }

        /// <summary>
        /// 获取最大或最小的指定Id
        /// </summary>
        public long GetMaxOrMinIndexData(string tableName, string colName, bool isMax = true)
        {
            // Descending order with limit 1 gives the maximum, ascending the minimum; with no rows
            // the result is 1.
            var sql = $"select {colName} from {tableName} order by {colName} desc limit 1";
            if (!isMax)
                sql = $"select {colName} from {tableName} order by {colName} limit 1";

            var value = SqliteDbFactory.QueryObjectBySql(sql);
            if (value == null) return 1;
            return Convert.ToInt64(value.ToString());
        }

        /// <summary>
        /// 获取最大或最小的指定Id
        /// </summary>
        public string GetMaxOrMinData(string tableName, string colName, bool isMax = true)
        {
            // Same query as GetMaxOrMinIndexData, returned as text, with 0 when the table is
            // empty.
            var sql = $"select {colName} from {tableName} order by {colName} desc limit 1";
            if (!isMax)
                sql = $"select {colName} from {tableName} order by {colName} limit 1";

            var value = SqliteDbFactory.QueryObjectBySql(sql);
            if (value == null) return "0";
            return value.ToString();
        }

        /// <summary>
        /// 获取审核表的最大时间
        /// </summary>
        public string GetLastApplyUpdateDateTime()
        {
            // Latest authUpdateTempstamp by the column's sort order, or 0 when the table is empty.
            var sql = $"select authUpdateTempstamp from tb_zallevan_applydata_position order by authUpdateTempstamp desc limit 1";
            var value = SqliteDbFactory.QueryObjectBySql(sql);
            if (value == null) return "0";
            return value.ToString();
        }

        /// <summary>
        /// 获取审核记录
        /// </summary>
        public int GetApplyCount(string apiCoinType, string authStateStr = "")
        {
            // Counts rows for apiCoinType, narrowed by an optional raw condition joined with and;
            // null gives 0.
            var sql = $"select count(*) from tb_zallevan_applydata_position where apiCoinType = '{EscapeSqlValue(apiCoinType)}' ";
            if (authStateStr != "")
                sql += " and "
                + authStateStr;

            var count = SqliteDbFactory.QueryObjectBySql(sql);
            if (count == null) return 0;
            return Convert.ToInt32(count.ToString());
        }

        /// <summary>
        /// 获取地址列表总数
        /// </summary>
        public int GetPathDataCount(string mainCoinType, string pubkey, string stateStr = "")
        {
            var sql = $"select count(*) from tb_zallevan_address_position ";
            // Filters on mainCoinType, while GetPathData filters on apiCoinType; stateStr is
            // appended with and when non-empty.
            var where = $" where mainCoinType = '{EscapeSqlValue(mainCoinType)}' and parentPubkey = '{EscapeSqlValue(pubkey)}' ";
            if (stateStr != "")
                where += " and "
                + stateStr;

            var count = SqliteDbFactory.QueryObjectBySql(sql + where);
            if (count == null) return 0;
            return Convert.ToInt32(count.ToString());
        }
        #endregion
    }
}
