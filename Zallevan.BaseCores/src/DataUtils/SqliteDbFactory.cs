/*
 * Wraps file-based SQLite access for a single database file. Each query or command opens its own
 * connection and disposes it, so no connection is shared between calls. The file path is fixed at
 * construction, either a default under StaticItems.DataFactoryPath or a given path, and the file
 * is created if it is missing. Parameterised methods go through PrepareCommand, which opens the
 * connection and binds parameters. SQLite errors are logged through log4net; depending on the
 * method, they are then wrapped in a plain Exception, rethrown, or turned into a null result.
 */
using log4net;
using System;
using System.Data;
using System.Data.Common;
using System.Data.SQLite;
using System.IO;
using Zallevan.BaseCores.Globals;


namespace Zallevan.BaseCores.DataUtils
{
    public class SqliteDbFactory
    {

        private string dbFilePath = Path.Combine(StaticItems.DataFactoryPath, "Database.db");
        /// <summary>
        /// The getter builds a connection string from the file path, but the setter stores its
        /// value as the file path itself. Assign a plain file path here, not a full connection
        /// string.
        /// </summary>
        public string connectionString
        {
            get
            {
                return "Data Source=" + dbFilePath;
            }
            set
            {
                dbFilePath = value;
            }
        }

        protected ILog logger;

        public SqliteDbFactory()
        {
            this.logger = LogManager.GetLogger(this.GetType());

            // Only a missing file triggers creation; an existing file is used as it is, with no
            // schema check.
            if (!File.Exists(dbFilePath))
            {
                //创建数据库文件
                CreateDbFile();
            }
        }

        public SqliteDbFactory(string filePath)
        {
            this.logger = LogManager.GetLogger(this.GetType());

            // This goes through the connectionString setter, which stores filePath as the database
            // file path.
            connectionString = filePath;

            if (!File.Exists(dbFilePath))
            {
                //创建数据库文件
                CreateDbFile();
            }
        }

        public bool CreateDbFile()
        {
            try
            {
                // The parent directory is created first so the file can be placed in a folder that
                // does not exist yet.
                Directory.CreateDirectory(Path.GetDirectoryName(dbFilePath));
                SQLiteConnection.CreateFile(dbFilePath);
                return true;
            }
            catch (SQLiteException ex)
            {
                this.logger.ErrorFormat("新建数据库异常：{0}，应用：{1}，异常信息{2}", dbFilePath, ex.Source, ex.Message);
                // Only SQLiteException is caught, and it is rethrown as a plain Exception carrying
                // just the message, so callers cannot catch it by type. Other exceptions, such as
                // IO errors, pass through without being logged.
                throw new Exception(ex.Message);;
            }
        }

        //sql语句查询记录返回dataset
         public DataSet QuerySql(string sqlstring)
        {
            using (SQLiteConnection connection = new SQLiteConnection(connectionString))
            {
                DataSet ds = new DataSet();
                try
                {
                    connection.Open();
                    // The SQL text runs as given, with no parameters, and its rows fill a table
                    // named "ds".
                    SQLiteDataAdapter adapter = new SQLiteDataAdapter(sqlstring, connection);
                    adapter.Fill(ds, "ds");
                    return ds;
                }
                catch (SQLiteException ex)
                {
                    this.logger.ErrorFormat("数据库查询异常：{0}，应用：{1}，异常信息{2}", sqlstring, ex.Source, ex.Message);
                    throw new Exception(ex.Message);
                }
            }
        }

        //获取单条记录
        public Object QueryObjectBySql(string sqlstring)
        {
            using (SQLiteConnection connection = new SQLiteConnection(connectionString))
            {
                try
                {
                    connection.Open();
                    SQLiteCommand command = new SQLiteCommand(connection);
                    command.CommandText = sqlstring;
                    // ExecuteScalar yields the first column of the first row, or null when no row
                    // comes back.
                    object result = command.ExecuteScalar();
                    connection.Close();
                    return result;
                }
                catch (SQLiteException ex)
                {
                    this.logger.ErrorFormat("数据库查询异常：{0}，应用：{1}，异常信息{2}", sqlstring, ex.Source, ex.Message);
                    throw new Exception(ex.Message);
                }
            }
        }

        public DataSet QuerySql(string SQLString, params SQLiteParameter[] cmdParms)
        {
            using (SQLiteConnection connection = new SQLiteConnection(connectionString))
            {
                SQLiteCommand command = new SQLiteCommand();
                this.PrepareCommand(command, connection, null, SQLString, cmdParms);
                using (SQLiteDataAdapter adapter = new SQLiteDataAdapter(command))
                {
                    DataSet dataSet = new DataSet();
                    try
                    {
                        adapter.Fill(dataSet, "ds");
                        // Parameters are removed from the command after the fill so the command no
                        // longer holds the caller's parameter objects.
                        command.Parameters.Clear();
                    }
                    catch (SQLiteException ex)
                    {
                        this.logger.ErrorFormat("数据库查询异常：{0}，应用：{1}，异常信息{2}", SQLString, ex.Source, ex.Message);
                        throw new Exception(ex.Message);
                    }
                    return dataSet;
                }
            }
        }
        

        public int ExecuteSql(string SQLString, params SQLiteParameter[] cmdParms)
        {
            using (SQLiteConnection connection = new SQLiteConnection(connectionString))
            {
                using (SQLiteCommand cmd = new SQLiteCommand())
                {
                    try
                    {
                        PrepareCommand(cmd, connection, null, SQLString, cmdParms);
                        int rows = cmd.ExecuteNonQuery();
                        cmd.Parameters.Clear();
                        return rows;
                    }
                    catch (SQLiteException ex)
                    {
                        this.logger.ErrorFormat("数据库执行异常：{0}，应用：{1}，异常信息{2}", SQLString, ex.Source, ex.Message);
                        // Unlike the query methods, this rethrows the original SQLiteException
                        // instead of wrapping it.
                        throw ex;
                    }
                }
            }
        }

        private void PrepareCommand(SQLiteCommand cmd, SQLiteConnection conn, SQLiteTransaction trans, string cmdText, SQLiteParameter[] cmdParms)
        {
            // The connection is opened only when it is not already open, so callers can pass a
            // fresh closed one.
            if (conn.State != ConnectionState.Open)
                conn.Open() ;
            cmd.Connection = conn;
            cmd.CommandText = cmdText;
            // Every caller in this class passes null here, so commands run without a transaction.
            if (trans != null)
                cmd.Transaction = trans;
            cmd.CommandType = CommandType.Text;
            if (cmdParms != null)
            {
                foreach (SQLiteParameter parameter in cmdParms)
                {
                    // Input and InputOutput parameters with a null Value get DBNull.Value so they
                    // bind as SQL NULL. Output-only parameters are left untouched.
                    if ((parameter.Direction == ParameterDirection.InputOutput || parameter.Direction == ParameterDirection.Input) && (parameter.Value == null))
                    {
                        parameter.Value = DBNull.Value;
                    }
                    cmd.Parameters.Add(parameter);
                }
            }
        }

        public object GetSingle(string SQLString, params SQLiteParameter[] cmdParms)
        {
            using (SQLiteConnection connection = new SQLiteConnection(connectionString))
            {
                using (SQLiteCommand cmd = new SQLiteCommand())
                {
                    try
                    {
                        PrepareCommand(cmd, connection, null, SQLString, cmdParms);
                        object result = cmd.ExecuteScalar();
                        cmd.Parameters.Clear();
                        // Both a missing row (null) and a NULL column (DBNull) map to null.
                        if ((object.Equals(result, null)) || (object.Equals(result, DBNull.Value)))
                        {
                            return null;
                        }
                        else
                        {
                            return result;
                        }
                    }
                    catch (SQLiteException ex)
                    {
                        this.logger.ErrorFormat("数据库查询异常：{0}，应用：{1}，异常信息{2}", SQLString, ex.Source, ex.Message);
                        // The error is logged and swallowed, so a null return can also mean that
                        // the query failed.
                        return null;
                    }
                }
            }
        }
    }

}
