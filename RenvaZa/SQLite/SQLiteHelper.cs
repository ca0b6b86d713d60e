/*
 * Stores ADO.NET DataTables in SQLite database files and reads them back, with an optional
 * AES-encrypted form. Plain writes make every column TEXT and every cell a string. SaveDBTable
 * replaces a table, InsertDTDataInTableAlreadyExist appends to one, and InsertDTData picks between
 * them. Plain reads also return strings. Encrypted writes build the table in memory, copy it to a
 * temporary file with VACUUM INTO and encrypt that file. Encrypted reads decrypt into memory,
 * write a temporary file and fill a DataTable from it. GenerateKeyFromPassword yields the same key
 * and IV on every call, so all encrypt and decrypt paths match, and most methods log failures and
 * return defaults instead of throwing.
 */
using RenvaZa.Log;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SQLite;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;

namespace RenvaZa.SQLite
{
    /// <summary>
    /// Holds no state: every method is static and opens its own connection from the given path.
    /// Calls therefore share nothing but the database files, the temporary folder and the
    /// process-wide connection pools that some methods clear.
    /// </summary>
    public class SQLiteHelper
    {
        /// <summary>
        /// 创建数据库
        /// </summary>
        /// <param name="dbPath">数据库路径</param>
        public static void CreateDB(string dbPath)
        {
            // Leaves an empty file at dbPath, replacing any file already there. SQLite fills in
            // the database structure the first time the file is opened and a table is created;
            // until then it holds no tables.
            SQLiteConnection.CreateFile(dbPath);
        }

        /// <summary>
        /// 删除数据库中所有的表
        /// </summary>
        /// <param name="dbPath">数据库路径</param>
        public static void DropDbTables(string dbPath)
        {
            // This connection is not in a using block; the finally below closes it instead.
            SQLiteConnection connection = new SQLiteConnection("data source = " + dbPath);
            try
            {
                connection.Open();
                SQLiteCommand sliteCommand = connection.CreateCommand();
                // sqlite_master holds one row per schema object. Filtering on type='table' skips
                // indexes, views and triggers; indexes and triggers are removed along with the
                // table they belong to.
                sliteCommand.CommandText = "SELECT name FROM sqlite_master where type='table';";
                SQLiteDataReader sReader = sliteCommand.ExecuteReader();
                // The names are read first: a table cannot be dropped while the reader is open.
                List<string> tableNames = new List<string>();
                while (sReader.Read())
                {
                    tableNames.Add(Convert.ToString(sReader[0]));
                }
                sReader.Close();
                foreach (string table_name in tableNames)
                {
                    // Each name is quoted, so a table named Order Items gives Drop Table "Order
                    // Items".
                    string queryString = "Drop Table " + QuoteName(table_name);
                    // Reset ends the previous statement on the shared command before new text is
                    // set.
                    sliteCommand.Reset();
                    sliteCommand.CommandText = queryString;
                    // No transaction wraps the loop. If one drop throws, the loop ends and the
                    // tables dropped before it stay dropped.
                    sliteCommand.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                // The error is logged and not rethrown, so the caller cannot tell from the call
                // alone whether any table remains.
                LogHelper.WirteLog(Config.MyLog_Path, "SQLiteHelper-DropDbTables 方法失败，出错信息：" + ex.Message, "");
            }
            finally
            {
                try
                {
                    // Close errors are swallowed so the finally cannot replace the logged outcome
                    // with a new exception.
                    if (connection.State != ConnectionState.Closed)
                    {
                        connection.Close();
                    }
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// 判断数据库是否存在
        /// </summary>
        /// <param name="dbPath"></param>
        /// <returns></returns>
        public static bool HasDb(string dbPath)
        {
            // A null or empty path gives false without touching the file system.
            if (string.IsNullOrEmpty(dbPath))
            {
                return false;
            }
            
            // Only checks that a file exists and never opens it. A zero-byte file from CreateDB,
            // or a file that is not SQLite at all, also counts as a database here.
            if (File.Exists(dbPath)) 
            { 
                return true;
            }

            return false;
        }

        /// <summary>
        /// 判断数据库表是否存在
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="dbPath"></param>
        /// <returns></returns>
        public static bool HasTable(string tableName, string dbPath)
        {
            // Stays false when the query throws, so false means either no such table or a failure,
            // and only the failure is written to the log.
            bool b = false;
            try
            {
                //直接从数据库中查询该表是否存在
                using (SQLiteConnection connection = new SQLiteConnection("data source = " + dbPath))
                {
                    connection.Open();
                    using (SQLiteCommand sliteCommand = connection.CreateCommand())
                    {
                        // The name is bound as a parameter and compared with =, which matches the
                        // stored text exactly. A name that differs only in letter case therefore
                        // counts as missing.
                        sliteCommand.CommandText = "SELECT COUNT(*) FROM sqlite_master where type='table' and name=@tableName;"; //查询
                        sliteCommand.Parameters.AddWithValue("@tableName", tableName);
                        // Table names are unique within a database, so COUNT(*) here is 0 or 1.
                        if (1 == Convert.ToInt32(sliteCommand.ExecuteScalar()))
                        {
                            b = true;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                LogHelper.WirteLog(Config.MyLog_Path, "SQLiteHelper-HasTable 方法失败，出错信息：" + e.Message, "");
            }

            return b;
        }

        /// <summary>
        /// 读取.db数据库中所有的表
        /// </summary>
        /// <param name="dbPath">数据库路径</param>
        public static Dictionary<string, System.Data.DataTable> ReadALLDBTable(string dbPath)
        {
            // Keyed by table name. A failure part way through returns the tables already read; a
            // failure on open returns the dictionary empty.
            Dictionary<string, System.Data.DataTable> dic = new Dictionary<string, System.Data.DataTable>();
            SQLiteConnection connection = new SQLiteConnection("data source = " + dbPath);
            try
            {
                connection.Open();
                SQLiteCommand sliteCommand = connection.CreateCommand();
                List<string> tableNames = new List<string>();
                sliteCommand.CommandText = "SELECT name FROM sqlite_master where type='table';";
                SQLiteDataReader sReader = sliteCommand.ExecuteReader();
                while (sReader.Read())
                {
                    string name = Convert.ToString(sReader[0]);
                    tableNames.Add(name);
                }

                foreach (string tb in tableNames)
                {
                    // Each table is read in full with its own SELECT *, reusing the same command
                    // after Reset.
                    string queryString = "SELECT * FROM " + QuoteName(tb);
                    sliteCommand.Reset();
                    sliteCommand.CommandText = queryString;
                    SQLiteDataReader sReader1 = sliteCommand.ExecuteReader();
                    System.Data.DataTable dt = new System.Data.DataTable();
                    // Columns are added by name only. Each DataColumn therefore has the default
                    // string type and none of SQLite's declared column types.
                    for (int i = 0; i < sReader1.FieldCount; i++)
                    {
                        dt.Columns.Add(sReader1.GetName(i));
                    }
                    while (sReader1.Read())
                    {
                        DataRow dr = dt.NewRow();
                        for (int i = 0; i < sReader1.FieldCount; i++)
                        {
                            // Each cell becomes its ToString form: NULL gives "", numbers use the
                            // current culture's format, and a blob gives the type name
                            // System.Byte[] instead of its bytes. The ReadDBTable overload that
                            // takes binaryColumn keeps blobs as Base64.
                            dr[i] = sReader1[i].ToString();
                        }
                        dt.Rows.Add(dr);
                    }

                    // Only results with at least one column are put into the dictionary.
                    if (dt.Columns.Count > 0)
                    {
                        // A name already present is replaced, not added twice, so Add never throws
                        // for a duplicate key.
                        if (!dic.ContainsKey(tb))
                        {
                            dic.Add(tb, dt);
                        }
                        else
                        {
                            dic[tb] = dt;
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                LogHelper.WirteLog(Config.MyLog_Path, "SQLiteHelper-ReadALLDBTable 方法失败，出错信息：" + ex.Message, "");
            }
            finally
            {
                try
                {
                    if (connection.State != ConnectionState.Closed)
                    {
                        connection.Close();
                    }
                }
                catch
                {
                }
            }

            // Whatever was read before a logged failure is returned; nothing is thrown.
            return dic;
        }

        /// <summary>
        /// 读取.db数据库中指定的表
        /// </summary>
        public static System.Data.DataTable ReadDBTable(string tableName, string dbPath)
        {
            // Null is returned both when the table is missing and when an error was logged. A
            // table that exists but has no rows gives a DataTable with columns and zero rows.
            System.Data.DataTable dt = null;
            using (SQLiteConnection connection = new SQLiteConnection("data source = " + dbPath))
            {
                try
                {
                    connection.Open();
                    using (SQLiteCommand sliteCommand = connection.CreateCommand())
                    {
                        sliteCommand.CommandText = "SELECT COUNT(*) FROM sqlite_master where type='table' and name=@tableName;";//查询
                        sliteCommand.Parameters.AddWithValue("@tableName", tableName);
                        // Existence is checked first, so a missing table gives null without an
                        // error entry in the log.
                        if (1 == Convert.ToInt32(sliteCommand.ExecuteScalar()))
                        {
                            // The SELECT * statement has no parameters, so the @tableName binding
                            // is removed before the command is reused.
                            sliteCommand.Parameters.Clear();
                            string queryString = "SELECT * FROM " + QuoteName(tableName);
                            sliteCommand.CommandText = queryString;
                            using (SQLiteDataReader sReader = sliteCommand.ExecuteReader())
                            {
                                dt = new System.Data.DataTable();
                                for (int i = 0; i < sReader.FieldCount; i++)
                                {
                                    dt.Columns.Add(sReader.GetName(i));
                                }
                                while (sReader.Read())
                                {
                                    DataRow dr = dt.NewRow();
                                    for (int i = 0; i < sReader.FieldCount; i++)
                                    {
                                        // Same string conversion as ReadALLDBTable: NULL becomes
                                        // "" and a blob becomes its type name, not its content.
                                        dr[i] = sReader[i].ToString();
                                    }
                                    dt.Rows.Add(dr);
                                }
                            }
                        }
                    }

                }
                catch (Exception e)
                {
                    LogHelper.WirteLog(Config.MyLog_Path, "SQLiteHelper-ReadDBTable 方法失败，出错信息：" + e.Message, "");
                }
                finally
                {
                    try
                    {
                        if (connection.State != ConnectionState.Closed)
                        {
                            connection.Close();
                            connection.Dispose();
                            // ClearAllPools empties every SQLite connection pool in the process,
                            // not just the one for this file.
                            SQLiteConnection.ClearAllPools();
                        }
                    }
                    catch
                    {
                    }
                }
            }

            return dt;
        }

        /// <summary>
        /// 读取.db数据库中指定的表
        /// 20250613 新添加
        /// 说明：读取逻辑和第一个函数一样，不过新增了二进制数据列， 避免数据丢失  
        /// </summary>
        public static System.Data.DataTable ReadDBTable(string tableName, string dbPath, HashSet<int> binaryColumn)
        {
            // Null means a missing table or a logged failure, as in the other ReadDBTable.
            // Otherwise the result holds the rows that could be read, with the chosen columns'
            // bytes as Base64 text.
            System.Data.DataTable dt = null;
            SQLiteConnection connection = new SQLiteConnection("data source = " + dbPath);
            try
            {
                connection.Open();
                SQLiteCommand sliteCommand = connection.CreateCommand();
                sliteCommand.CommandText = "SELECT COUNT(*) FROM sqlite_master where type='table' and name=@tableName;";//查询
                sliteCommand.Parameters.AddWithValue("@tableName", tableName);
                if (1 == Convert.ToInt32(sliteCommand.ExecuteScalar()))
                {
                    string queryString = "SELECT * FROM " + QuoteName(tableName);
                    // Reset ends the COUNT statement and Clear removes @tableName before the
                    // command is reused for SELECT *.
                    sliteCommand.Reset();
                    sliteCommand.Parameters.Clear();
                    sliteCommand.CommandText = queryString;
                    SQLiteDataReader sReader = sliteCommand.ExecuteReader();
                    dt = new System.Data.DataTable();
                    for (int i = 0; i < sReader.FieldCount; i++)
                    {
                        dt.Columns.Add(sReader.GetName(i));
                    }

                    int ixSQLLine = 0;

                    while (sReader.Read())
                    {
                        DataRow dr = dt.NewRow();
                        // Each row has its own try. Any exception while filling a row drops that
                        // row only, and reading continues with the next one.
                        try
                        {
                            for (int i = 0; i < sReader.FieldCount; i++)
                            {

                                // binaryColumn holds zero-based column ordinals. It must not be
                                // null: Contains would then throw inside the row try and every row
                                // would be skipped.
                                if (binaryColumn.Contains(i))
                                {
                                    // A failure while reading this one cell is swallowed and
                                    // leaves the cell DBNull; the rest of the row is still filled
                                    // and added.
                                    try
                                    {

                                        // A NULL cell has an empty string form, so it is skipped
                                        // and the cell stays DBNull, whereas non-binary columns
                                        // turn NULL into "". A zero-length blob passes this check
                                        // and becomes "".
                                        if (sReader[i].ToString().Length > 0)
                                        {
                                            // GetBytes with a null buffer returns the blob's total
                                            // length, which sizes the array. The second call
                                            // copies the bytes and returns how many it copied.
                                            byte[] bt = new byte[sReader.GetBytes(i, 0, null, 0, 0)];
                                            long lt = sReader.GetBytes(i, 0, bt, 0, bt.Length);
                                            List<byte> ltBtBak = new List<byte>();
                                            // Only the lt bytes actually copied go into the Base64
                                            // text, so the bytes 01 02 03 become "AQID".
                                            for (int i2 = 0; i2 < lt; i2++)
                                            {
                                                ltBtBak.Add(bt[i2]);
                                            }
                                            dr[i] = Convert.ToBase64String(ltBtBak.ToArray());
                                        }
                                    }
                                    catch { }
                                }
                                else
                                {
                                    dr[i] = sReader[i].ToString();
                                }
                            }
                            // The row is added only after every column is filled, so a row that
                            // throws partway is never added at all.
                            dt.Rows.Add(dr);
                            ixSQLLine++;
                        }
                        catch { }
                    }
                }

            }
            catch (Exception e)
            {
                // Failures outside the row loop, such as opening the file, are logged. dt then
                // holds null if the table check had not passed yet, or the rows read so far.
                LogHelper.WirteLog(Config.MyLog_Path, "SQLiteHelper-ReadDBTable 方法失败，出错信息：" + e.Message, "");
            }
            finally
            {
                try
                {
                    if (connection.State != ConnectionState.Closed)
                    {
                        connection.Close();
                    }
                }
                catch
                {
                }
            }

            return dt;
        }

        /// <summary>
        /// 向数据库插入指定数据表 优先调用
        /// </summary>
        public static void SaveDBTable(System.Data.DataTable dataTable, string tableName, string dbPath)
        {
            // Replaces tableName in dbPath with dataTable's columns and rows. The caller's
            // DataTable is only read.
            using (SQLiteConnection connection = new SQLiteConnection("data source = " + dbPath))
            {
                string sql = "SELECT COUNT(*) FROM sqlite_master where type='table' and name=@tableName;";
                try
                {
                    connection.Open();
                    using (DbTransaction tran = connection.BeginTransaction()) //开始事务，默认Serializable级别事务隔离，使操作无异常
                    {
                        try
                        {
                            using (SQLiteCommand sliteCommand = connection.CreateCommand())
                            {
                                sliteCommand.CommandText = sql;//查询
                                sliteCommand.Parameters.AddWithValue("@tableName", tableName);
                                // Parameters are cleared right after the check so @tableName is
                                // not carried into the later statements.
                                int count = Convert.ToInt32(sliteCommand.ExecuteScalar());
                                sliteCommand.Parameters.Clear();
                                if (1 == count)
                                {
                                    // An existing table is dropped whatever its columns, so this
                                    // method replaces data. InsertDTDataInTableAlreadyExist is the
                                    // one that appends.
                                    sql = "DROP TABLE main." + QuoteName(tableName) + ";";//删除表命令
                                    sliteCommand.CommandText = sql;
                                    sliteCommand.ExecuteReader();
                                    sliteCommand.Reset();
                                }
                                // With any old table dropped, IF NOT EXISTS always creates a new
                                // one. Every column is declared TEXT and named after its
                                // DataColumn, so columns Id and Name on table T give CREATE TABLE
                                // IF NOT EXISTS "T" ("Id" TEXT,"Name" TEXT );. A DataTable with no
                                // columns fails here and the transaction is rolled back.
                                sql = "CREATE TABLE IF NOT EXISTS " + QuoteName(tableName) + " (";
                                for (int i = 0; i < dataTable.Columns.Count; i++) //添加表结构
                                {
                                    if (i != 0)
                                    {
                                        sql += ",";
                                    }
                                    sql += QuoteName(dataTable.Columns[i]?.ToString()) + " TEXT";
                                }
                                sql += " );";
                                // Created on its own, so a table without rows exists too.
                                sliteCommand.CommandText = sql;
                                sliteCommand.ExecuteNonQuery();
                                sql = "";
                                // One INSERT per row with positional parameters @p0 to @pN. The
                                // row (1, "a") runs INSERT INTO "T" VALUES (@p0,@p1 ); with @p0 =
                                // "1" and @p1 = "a".
                                for (int i = 0; i < dataTable.Rows.Count; i++) //添加插入数据
                                {
                                    if (i != 0)
                                    {
                                        sql = "";
                                    }
                                    sql = sql + "INSERT INTO " + QuoteName(tableName) + " VALUES (";
                                    for (int j = 0; j < dataTable.Columns.Count; j++)
                                    {
                                        if (j != 0)
                                        {
                                            sql += ",";
                                        }
                                        sql += "@p" + j;
                                        // Cells are stored as their ToString text. DBNull becomes
                                        // "", and numbers and dates follow the current culture, so
                                        // 2.5 may be stored as "2,5".
                                        sliteCommand.Parameters.AddWithValue("@p" + j, dataTable.Rows[i][j].ToString());
                                    }
                                    sql += " );";
                                    sliteCommand.CommandText = sql;
                                    sliteCommand.ExecuteNonQuery();
                                    // Reset and Clear remove the previous row's statement and
                                    // bindings so the next row binds fresh @p values.
                                    sliteCommand.Reset();
                                    sliteCommand.Parameters.Clear();
                                }

                                // Commit comes only after every row is inserted, so other
                                // connections see either the old table or the complete new one.
                                tran.Commit();//提交事务
                            }
                        }
                        catch (Exception e)
                        {
                            // Failures inside the transaction are logged and rolled back; none
                            // reach the caller.
                            LogHelper.WirteLog(Config.MyLog_Path, "SQLiteHelper-SaveDBTable 方法失败，出错信息：" + e.Message, "");
                            if (tran != null)
                            {
                                tran.Rollback();//回滚事务
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    // This catch covers failures in opening the connection or starting the
                    // transaction.
                    LogHelper.WirteLog(Config.MyLog_Path, "SQLiteHelper-SaveDBTable 方法失败，出错信息：" + e.Message, "");
                }
                finally
                {
                    try
                    {
                        if (connection.State != ConnectionState.Closed)
                        {
                            connection.Close();
                            connection.Dispose();
                            SQLiteConnection.ClearAllPools();
                        }
                    }
                    catch
                    {
                    }
                }
            }
        }

        /// <summary>
        /// 向数据库中插入数据表集合
        /// </summary>
        public static void SaveDBTable(List<KeyValuePair<System.Data.DataTable, string>> aryData
            , string dbPath)
        {
            // Writes each (DataTable, table name) pair in aryData the same way as the single-table
            // SaveDBTable, dropping and recreating each table.
            SQLiteConnection connection = new SQLiteConnection("data source = " + dbPath);
            var tran = default(DbTransaction);//事务
            try
            {
                connection.Open();
                // One transaction covers the whole list. A failure on any table rolls back every
                // table in it, including those already written.
                tran = connection.BeginTransaction();//开始事务，默认Serializable级别事务隔离，使操作无异常

                for (int i3 = 0; i3 < aryData.Count; i3++)
                {
                    System.Data.DataTable dataTable = aryData[i3].Key;
                    // If a name appears twice in the list, the later pair drops and recreates the
                    // table inside the same transaction, so only the last DataTable for that name
                    // is kept.
                    string tableName = aryData[i3].Value;
                    SQLiteCommand sliteCommand = connection.CreateCommand();
                    string sql = "SELECT COUNT(*) FROM sqlite_master where type='table' and name=@tableName;";
                    sliteCommand.CommandText = sql;
                    sliteCommand.Parameters.AddWithValue("@tableName", tableName);
                    int count = Convert.ToInt32(sliteCommand.ExecuteScalar());
                    sliteCommand.Parameters.Clear();
                    if (1 == count)
                    {
                        sql = "DROP TABLE main." + QuoteName(tableName) + ";";//删除表命令
                        sliteCommand.CommandText = sql;
                        sliteCommand.ExecuteReader();
                        sliteCommand.Reset();
                    }
                    sql = "CREATE TABLE IF NOT EXISTS " + QuoteName(tableName) + " (";
                    for (int i = 0; i < dataTable.Columns.Count - 0; i++)
                    {
                        if (i != 0)
                        {
                            sql += ",";
                        }
                        // Same all-TEXT schema as the single-table SaveDBTable, with names quoted
                        // by QuoteName.
                        sql = sql + QuoteName(dataTable.Columns[i]?.ToString()) + " TEXT";
                    }
                    sql += " );";
                    // Created on its own, so a table without rows exists too.
                    sliteCommand.CommandText = sql;
                    sliteCommand.ExecuteNonQuery();
                    sql = "";
                    for (int i = 0; i < dataTable.Rows.Count; i++)
                    {
                        if (i != 0)
                        {
                            sql = "";
                        }
                        sql = sql + "INSERT INTO " + QuoteName(tableName) + " VALUES (";
                        for (int j = 0; j < dataTable.Columns.Count; j++)
                        {
                            if (j != 0)
                            {
                                sql += ",";
                            }
                            sql += "@p" + j;
                            // Values are bound as their ToString text, so DBNull is stored as ""
                            // and numbers follow the current culture.
                            sliteCommand.Parameters.AddWithValue("@p" + j, dataTable.Rows[i][j].ToString());
                        }
                        sql += " );";
                        sliteCommand.CommandText = sql;
                        sliteCommand.ExecuteNonQuery();
                        sliteCommand.Parameters.Clear();
                    }
                }
                tran.Commit();//提交事务
            }
            catch (Exception ex)
            {
                LogHelper.WirteLog(Config.MyLog_Path, "SQLiteHelper-SaveDBTable 方法失败，出错信息：" + ex.Message, "");
                // tran is still null if opening the connection or starting the transaction failed,
                // so there is nothing to roll back.
                if (tran != null)
                {
                    tran.Rollback();//回滚事务
                }
            }
            finally
            {
                try
                {
                    if (connection.State != ConnectionState.Closed)
                    {
                        connection.Close();
                    }
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// 增量插入
        /// 如果没有db文件则建db,如果没有表则将整表插入(和SaveDBTable()一样)
        /// 如果有表则加入table尾部(和InsertDTDataInTableAlreadyExist()一样)
        /// </summary>
        /// <param name="dataTable"></param>
        /// <param name="tableName"></param>
        /// <param name="dbPath"></param>
        public static void InsertDTData(System.Data.DataTable dataTable, string tableName, string dbPath)
        {
            // The file is created only when missing, so an existing database is never overwritten
            // here.
            if (!HasDb(dbPath))
            {
                CreateDB(dbPath);
            }
            // HasTable also answers false after a logged failure. SaveDBTable repeats the
            // existence check itself, so the table is dropped and replaced only if it exists at
            // that point.
            if (!HasTable(tableName, dbPath))
            {
                SaveDBTable(dataTable, tableName, dbPath);
            }
            else
            {
                // Rows are appended by position, so dataTable must have the same number of
                // columns, in the same order, as the stored table.
                InsertDTDataInTableAlreadyExist(dbPath, tableName, dataTable);
            }
        }

        /// <summary>
        /// 数据表中数据已增加 更新到数据库中
        /// 增加 将整体一下都加入数据表尾部
        /// </summary> 
        public static void InsertDTDataInTableAlreadyExist(string dbPath, string tableName, System.Data.DataTable dataTable)
        {
            // dbPath comes first here, unlike SaveDBTable. txt is declared outside the try so both
            // log messages can include the last statement built.
            string txt = "";
            using (SQLiteConnection connection = new SQLiteConnection("Data Source=" + dbPath))
            {
                try
                {
                    connection.Open();
                    using (DbTransaction tran = connection.BeginTransaction())
                    {
                        try
                        {
                            using (SQLiteCommand sliteCommand = connection.CreateCommand())
                            {
                                // A null or empty dataTable inserts nothing and commits an empty
                                // transaction.
                                if (dataTable != null && dataTable.Rows.Count > 0)
                                {
                                    for (int i = 0; i < dataTable.Rows.Count; i++)//遍历行
                                    {
                                        if (i != 0)
                                        {
                                            txt = "";
                                        }
                                        // For two columns and table T, each row runs INSERT INTO
                                        // "T" VALUES (@p0,@p1 ); with each cell bound as its
                                        // ToString text.
                                        txt = txt + "INSERT INTO " + QuoteName(tableName) + " VALUES (";
                                        for (int j = 0; j < dataTable.Columns.Count; j++) //遍历列
                                        {
                                            if (j != 0)
                                            {
                                                txt += ",";
                                            }
                                            txt += "@p" + j;
                                            sliteCommand.Parameters.AddWithValue("@p" + j, dataTable.Rows[i][j].ToString());
                                        }
                                        txt += " );";
                                        sliteCommand.CommandText = txt;
                                        // A column count that differs from the stored table's
                                        // makes this statement fail, and the whole batch is rolled
                                        // back.
                                        sliteCommand.ExecuteNonQuery();
                                        sliteCommand.Reset();
                                        sliteCommand.Parameters.Clear();
                                    }
                                }
                                // Committed once after all rows, so either every row of dataTable
                                // is appended or none is.
                                tran.Commit();
                            }
                        }
                        catch (Exception e)
                        {
                            LogHelper.WirteLog(Config.MyLog_Path, "SQLiteHelper-InsertDTDataInTableAlreadyExist 方法失败，出错信息：" + e.Message + "-queryString:" + txt, "");
                            if (tran != null)
                            {
                                tran.Rollback();
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // This catch covers failures in opening the connection or starting the
                    // transaction; txt is still empty then.
                    LogHelper.WirteLog(Config.MyLog_Path, "SQLiteHelper-InsertDTDataInTableAlreadyExist 方法失败，出错信息：" + ex.Message + "-queryString:" + txt, "");
                }
                finally
                {
                    try
                    {
                        if (connection.State != ConnectionState.Closed)
                        {
                            connection.Close();
                            connection.Dispose();
                            SQLiteConnection.ClearAllPools();
                        }
                    }
                    catch
                    {
                    }
                }
            }
        }

        /// <summary>
        /// 解密指定的 sqlite 数据库文件
        /// </summary>
        /// <param name="inputFile"></param>
        /// <param name="outputFile"></param>
        /// <returns></returns>
        public static bool DecryptDBFile(string inputFile, string outputFile)
        {
            // Stays true unless one of the catches below logs a failure.
            bool result = true;
            try
            {
                // Gets the same key and IV as every other cipher call here, so this reverses
                // EncryptDBFile and SaveEncryptedDBTable.
                GenerateKeyFromPassword(out byte[] key, out byte[] iv);
                using (FileStream fsIn = new FileStream(inputFile, FileMode.Open))
                {
                    using (Aes aes = Aes.Create())
                    {
                        try
                        {
                            // Aes.Create uses CBC mode with PKCS7 padding by default, and the
                            // 32-byte key selects AES-256.
                            aes.Key = key;
                            aes.IV = iv;
                            using (CryptoStream cryptoStream = new CryptoStream(fsIn, aes.CreateDecryptor(), CryptoStreamMode.Read))
                            {
                                // FileMode.Create creates or truncates outputFile before any byte
                                // is decrypted. On failure the file may be left empty or only
                                // partly written.
                                using (FileStream fsOut = new FileStream(outputFile, FileMode.Create))
                                {
                                    try
                                    {
                                        // Working in 1 MiB chunks keeps memory use fixed whatever
                                        // the file size.
                                        byte[] buffer = new byte[1024 * 1024];
                                        int bytesRead;
                                        // A wrong key or damaged input usually shows up as a
                                        // padding error when the last block is read. That error is
                                        // logged and the method returns false.
                                        while ((bytesRead = cryptoStream.Read(buffer, 0, buffer.Length)) > 0)
                                        {
                                            fsOut.Write(buffer, 0, bytesRead);
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        result = false;
                                        LogHelper.WirteLog(Config.MyLog_Path, "SQLiteHelper-DecryptDBFile 方法失败，出错信息：" + ex.Message, "");
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            result = false;
                            LogHelper.WirteLog(Config.MyLog_Path, "SQLiteHelper-DecryptDBFile 方法失败，出错信息：" + ex.Message, "");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // This catch handles failures such as a missing inputFile or an invalid key,
                // before any output file is opened.
                result = false;
                LogHelper.WirteLog(Config.MyLog_Path, "SQLiteHelper-DecryptDBFile 方法失败，出错信息：" + ex.Message, "");
            }

            return result;
        }

        /// <summary>
        /// 加密指定的 sqlite 数据库文件
        /// </summary>
        /// <param name="inputFile"></param>
        /// <param name="outputFile"></param>
        /// <returns></returns>
        public static bool EncryptDBFile(string inputFile, string outputFile)
        {
            // Stays true unless one of the catches below logs a failure.
            bool result = true;
            try
            {
                GenerateKeyFromPassword(out byte[] key, out byte[] iv);
                // outputFile is created or truncated first, so it is replaced even if inputFile
                // then cannot be opened.
                using (FileStream fsOut = new FileStream(outputFile, FileMode.Create))
                {
                    using (Aes aes = Aes.Create())
                    {
                        try
                        {
                            aes.Key = key;
                            aes.IV = iv;
                            // Disposing the CryptoStream writes the final padded block and closes
                            // fsOut. The output length is the input length rounded up to the next
                            // multiple of 16, so 1000 bytes give 1008 and 1024 bytes give 1040.
                            using (CryptoStream cryptoStream = new CryptoStream(fsOut, aes.CreateEncryptor(), CryptoStreamMode.Write))
                            {
                                using (FileStream fsIn = new FileStream(inputFile, FileMode.Open))
                                {
                                    try
                                    {
                                        byte[] buffer = new byte[1024 * 1024];
                                        int bytesRead;
                                        // Plaintext is read in 1 MiB chunks and passed through the
                                        // encryptor as it is read.
                                        while ((bytesRead = fsIn.Read(buffer, 0, buffer.Length)) > 0)
                                        {
                                            cryptoStream.Write(buffer, 0, bytesRead);
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        result = false;
                                        LogHelper.WirteLog(Config.MyLog_Path, "SQLiteHelper-EncryptDBFile 方法失败，出错信息：" + ex.Message, "");
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            result = false;
                            LogHelper.WirteLog(Config.MyLog_Path, "SQLiteHelper-EncryptDBFile 方法失败，出错信息：" + ex.Message, "");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                result = false;
                LogHelper.WirteLog(Config.MyLog_Path, "SQLiteHelper-EncryptDBFile 方法失败，出错信息：" + ex.Message, "");
            }

            return result;
        }

        /// <summary>
        /// 解密并 读取sqlite数据库中的表 放入 datatable中
        /// </summary>
        /// <param name="tablename"></param>
        /// <param name="inputFile"></param>
        /// <returns></returns>
        public static DataTable ReadDecryptAndLoadSQLiteToDataTable(string tablename, string inputFile)
        {
            // Returns an empty DataTable, never null, when decryption or loading fails, unlike
            // ReadDBTable.
            DataTable dt = new DataTable();
            try
            {
                GenerateKeyFromPassword(out byte[] key, out byte[] iv);
                using (MemoryStream ms = new MemoryStream())
                {
                    using (FileStream fsCrypt = new FileStream(inputFile, FileMode.Open))
                    {
                        using (Aes aes = Aes.Create())
                        {
                            try
                            {
                                aes.Key = key;
                                aes.IV = iv;
                                using (CryptoStream cs = new CryptoStream(fsCrypt, aes.CreateDecryptor(), CryptoStreamMode.Read))
                                {
                                    // The whole plaintext is held in memory, and ToArray below
                                    // makes a second copy, so memory use is about twice the
                                    // database size.
                                    cs.CopyTo(ms);
                                }
                                ms.Seek(0, SeekOrigin.Begin);
                                // GetTempFileName creates a unique empty file. SQLite needs a file
                                // path, so the decrypted bytes are written there and opened as a
                                // database.
                                string tempDbPath = Path.GetTempFileName();
                                File.WriteAllBytes(tempDbPath, ms.ToArray());
                                // LoadDataFromSQLite fills through a data adapter, so column types
                                // follow the stored table instead of all being strings as in
                                // ReadDBTable. Tables written by this class have TEXT columns
                                // only.
                                dt = LoadDataFromSQLite(tempDbPath, tablename);
                                File.Delete(tempDbPath);
                            }
                            catch (Exception ex)
                            {
                                LogHelper.WirteLog(Config.MyLog_Path, "SQLiteHelper-ReadDecryptAndLoadSQLiteToDataTable 方法失败，出错信息：" + ex.Message, "");
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.WirteLog(Config.MyLog_Path, "SQLiteHelper-ReadDecryptAndLoadSQLiteToDataTable 方法失败，出错信息：" + ex.Message, "");
            }

            return dt;
        }

        /// <summary>
        /// 通过嵌入资源流的方式 解密并 读取sqlite数据库中的表 放入 datatable中
        /// </summary>
        /// <param name="tablename"></param>
        /// <param name="stream"></param>
        /// <returns></returns>
        public static DataTable ReadResourceDecryptAndLoadSQLiteToDataTable1(string tablename, Stream stream)
        {
            // Works like ReadDecryptAndLoadSQLiteToDataTable but reads ciphertext from stream,
            // which must be readable and positioned at the start of the encrypted data.
            DataTable dt = new DataTable();
            try
            {
                GenerateKeyFromPassword(out byte[] key, out byte[] iv);
                using (MemoryStream ms = new MemoryStream())
                {
                    using (Aes aes = Aes.Create())
                    {
                        try
                        {
                            aes.Key = key;
                            aes.IV = iv;
                            // This CryptoStream constructor does not leave the inner stream open,
                            // so disposing it also closes the caller's stream.
                            using (CryptoStream cs = new CryptoStream(stream, aes.CreateDecryptor(), CryptoStreamMode.Read))
                            {
                                cs.CopyTo(ms);
                            }
                            ms.Seek(0, SeekOrigin.Begin);
                            string tempDbPath = Path.GetTempFileName();
                            File.WriteAllBytes(tempDbPath, ms.ToArray());
                            dt = LoadDataFromSQLite(tempDbPath, tablename);
                            File.Delete(tempDbPath);
                        }
                        catch (Exception ex)
                        {
                            LogHelper.WirteLog(Config.MyLog_Path, "SQLiteHelper-DecryptAndLoadSQLiteToDataTable 方法失败，出错信息：" + ex.Message, "");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.WirteLog(Config.MyLog_Path, "SQLiteHelper-DecryptAndLoadSQLiteToDataTable 方法失败，出错信息：" + ex.Message, "");
            }

            return dt;
        }

        /// <summary>
        /// 将datatable写入db后进行加密
        /// </summary>
        /// <param name="dataTable"></param>
        /// <param name="tableName"></param>
        /// <param name="outputFile"></param>
        public static bool SaveEncryptedDBTable(System.Data.DataTable dataTable, string tableName, string outputFile)
        {
            // Becomes false at the first failed step and stops the later steps. It is true only
            // when building, exporting and encrypting all succeed.
            bool result = true;
            // :memory: gives a private database held only by this connection, which vanishes when
            // the connection closes. The export must therefore run before the connection is
            // closed.
            string connectionString = "Data Source=:memory:;Version=3;New=True;";
            try
            {
                using (SQLiteConnection connection = new SQLiteConnection(connectionString))
                {
                    try
                    {
                        connection.Open();
                        using (SQLiteTransaction transaction = connection.BeginTransaction())
                        {
                            try
                            {
                                using (SQLiteCommand command = connection.CreateCommand())
                                {
                                    // Errors while building the table are caught here, so the
                                    // transaction still commits below, but result is false and the
                                    // export is skipped.
                                    try
                                    {
                                        // Same all-TEXT schema as SaveDBTable. No drop is needed
                                        // because the in-memory database starts empty.
                                        string sql = "CREATE TABLE IF NOT EXISTS " + QuoteName(tableName) + " (";
                                        for (int i = 0; i < dataTable.Columns.Count; i++)
                                        {
                                            if (i != 0)
                                            {
                                                sql += ",";
                                            }
                                            sql = sql + QuoteName(dataTable.Columns[i]?.ToString()) + " TEXT";
                                        }
                                        sql += " );";

                                        command.CommandText = sql;
                                        command.ExecuteNonQuery();

                                        for (int i = 0; i < dataTable.Rows.Count; i++)
                                        {
                                            sql = "INSERT INTO " + QuoteName(tableName) + " VALUES (";
                                            for (int j = 0; j < dataTable.Columns.Count; j++)
                                            {
                                                if (j != 0)
                                                {
                                                    sql += ",";
                                                }
                                                sql += "@p" + j;
                                                // Cells are bound as their ToString text, so DBNull
                                                // is stored as "".
                                                command.Parameters.AddWithValue("@p" + j, dataTable.Rows[i][j].ToString());
                                            }
                                            sql += " );";

                                            command.CommandText = sql;
                                            command.ExecuteNonQuery();
                                            command.Parameters.Clear();
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        result = false;
                                        LogHelper.WirteLog(Config.MyLog_Path, "SQLiteHelper-SaveEncryptedDBTable 方法失败，出错信息：" + ex.Message, "");
                                    }
                                }
                                // Commit makes the rows part of the in-memory database before
                                // VACUUM INTO copies it.
                                transaction.Commit();
                            }
                            catch (Exception ex)
                            {
                                result = false;
                                LogHelper.WirteLog(Config.MyLog_Path, "SQLiteHelper-SaveEncryptedDBTable 方法失败，出错信息：" + ex.Message, "");
                                if (transaction != null)
                                {
                                    transaction.Rollback();
                                }
                            }
                        }

                        // The export runs only when every earlier step succeeded; otherwise
                        // outputFile is left untouched.
                        if (result)
                        {
                            // Uses the same open connection, since only it can see the in-memory
                            // data.
                            result = ExportAndEncryptDatabase(connection, outputFile);
                        }
                    }
                    catch (Exception ex)
                    {
                        result = false;
                        LogHelper.WirteLog(Config.MyLog_Path, "SQLiteHelper-SaveEncryptedDBTable 方法失败，出错信息：" + ex.Message, "");
                    }
                    finally
                    {
                        try
                        {
                            if (connection.State != ConnectionState.Closed)
                            {
                                connection.Close();
                            }
                        }
                        catch
                        {
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                result = false;
                LogHelper.WirteLog(Config.MyLog_Path, "SQLiteHelper-SaveEncryptedDBTable 方法失败，出错信息：" + ex.Message, "");
            }

            return result;
        }

        /// <summary>
        /// 将db的内存导出到磁盘的临时db文件进行加密
        /// </summary>
        /// <param name="connection"></param>
        /// <param name="outputFile"></param>
        private static bool ExportAndEncryptDatabase(SQLiteConnection connection, string outputFile)
        {
            bool result = true;
            // GetTempFileName creates an empty file. VACUUM INTO accepts an existing target only
            // when it is empty, so this path can be used directly.
            string tempFile = Path.GetTempFileName();
            try
            {
                using (SQLiteCommand command = connection.CreateCommand())
                {
                    try
                    {
                        // VACUUM INTO writes a complete, compacted copy of the connection's main
                        // database to the named file. The file name can be bound as a parameter
                        // because INTO takes an expression.
                        command.CommandText = "VACUUM INTO @tempFile";
                        command.Parameters.AddWithValue("@tempFile", tempFile);
                        command.ExecuteNonQuery();
                    }
                    catch (Exception ex)
                    {
                        result = false;
                        LogHelper.WirteLog(Config.MyLog_Path, "SQLiteHelper-ExportAndEncryptDatabase 方法失败，出错信息：" + ex.Message, "");
                    }
                }

                if (result)
                {
                    // The plaintext copy is encrypted to outputFile; EncryptDBFile logs its own
                    // failures and returns false.
                    result = EncryptDBFile(tempFile, outputFile);
                }

            }
            catch (Exception ex)
            {
                result = false;
                LogHelper.WirteLog(Config.MyLog_Path, "SQLiteHelper-ExportAndEncryptDatabase 方法失败，出错信息：" + ex.Message, "");
            }
            finally
            {
                // The finally deletes the plaintext temporary file on every path, whether the
                // export or the encryption succeeded or not.
                if (File.Exists(tempFile))
                {
                    File.Delete(tempFile);
                }
            }

            return result;
        }

        /// <summary>
        /// 生成密钥文件 key和iv
        /// </summary>
        /// <param name="key"></param>
        /// <param name="iv"></param>
        private static void GenerateKeyFromPassword(out byte[] key, out byte[] iv)
        {
            // PBKDF2 through Rfc2898DeriveBytes, HMAC-SHA1 for this constructor, with a fixed
            // password, salt and iteration count, so the output is the same on every call.
            // Changing any of these, or the order of the two GetBytes calls, makes files encrypted
            // before unreadable.
            using (var deriveBytes = new Rfc2898DeriveBytes("YOUR_PASSWORD_HERE", Encoding.UTF8.GetBytes("YOUR_SALT_HERE"), 10))
            {
                // Successive GetBytes calls continue the derived stream: the first 32 bytes become
                // the AES-256 key and the next 16 become the IV, matching AES's 16-byte block.
                key = deriveBytes.GetBytes(32);
                iv = deriveBytes.GetBytes(16);
            }
        }

        /// <summary>
        /// 为表名或列名加上引号
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        private static string QuoteName(string name)
        {
            // Wraps the name in double quotes and doubles any embedded double quote, so the whole
            // string is read as one identifier, e.g. my"tab becomes "my""tab". Null is treated as
            // an empty name.
            return "\"" + (name ?? "").Replace("\"", "\"\"") + "\"";
        }

        /// <summary>
        /// 从db文件中读取表格式数据到datatable类 
        /// </summary>
        /// <param name="dbPath"></param>
        /// <param name="tablename"></param>
        /// <returns></returns>
        private static DataTable LoadDataFromSQLite(string dbPath, string tablename)
        {
            // Returns an empty DataTable after logging when the file or the table cannot be read.
            DataTable dataTable = new DataTable();
            try
            {
                using (SQLiteConnection conn = new SQLiteConnection($"Data Source={dbPath};"))
                {
                    try
                    {
                        conn.Open();
                        // There is no existence check. A missing table raises an error that the
                        // catches log, and the empty DataTable is returned.
                        using (SQLiteCommand cmd = new SQLiteCommand("SELECT * FROM " + QuoteName(tablename), conn))
                        {
                            using (SQLiteDataAdapter adapter = new SQLiteDataAdapter(cmd))
                            {
                                try
                                {
                                    // Fill creates the columns from the result set and adds every
                                    // row.
                                    adapter.Fill(dataTable);
                                }
                                catch (Exception ex)
                                {
                                    LogHelper.WirteLog(Config.MyLog_Path, "SQLiteHelper-LoadDataFromSQLite 方法失败，出错信息：" + ex.Message, "");
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        LogHelper.WirteLog(Config.MyLog_Path, "SQLiteHelper-LoadDataFromSQLite 方法失败，出错信息：" + ex.Message, "");
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.WirteLog(Config.MyLog_Path, "SQLiteHelper-LoadDataFromSQLite 方法失败，出错信息：" + ex.Message, "");
            }

            return dataTable;
        }

        /// <summary>
        /// 异步读取.db数据库中指定的表
        /// 20250616 新添加
        /// </summary>
        public static async Task<System.Data.DataTable> ReadDBTableAsync(string tableName, string dbPath)
        {
            // Same steps and results as ReadDBTable: null for a missing table or a logged failure,
            // otherwise every cell as a string.
            System.Data.DataTable dt = null;
            using (SQLiteConnection connection = new SQLiteConnection("data source = " + dbPath))
            {
                try
                {
                    connection.Open();
                    using (SQLiteCommand sliteCommand = connection.CreateCommand())
                    {
                        sliteCommand.CommandText = "SELECT COUNT(*) FROM sqlite_master where type='table' and name=@tableName;";//查询
                        sliteCommand.Parameters.AddWithValue("@tableName", tableName);
                        if (1 == Convert.ToInt32(sliteCommand.ExecuteScalar()))
                        {
                            sliteCommand.Parameters.Clear();
                            string queryString = "SELECT * FROM " + QuoteName(tableName);
                            sliteCommand.CommandText = queryString;
                            using (SQLiteDataReader sReader = sliteCommand.ExecuteReader())
                            {
                                dt = new System.Data.DataTable();
                                for (int i = 0; i < sReader.FieldCount; i++)
                                {
                                    dt.Columns.Add(sReader.GetName(i));
                                }
                                while (sReader.Read())
                                {
                                    DataRow dr = dt.NewRow();
                                    for (int i = 0; i < sReader.FieldCount; i++)
                                    {
                                        dr[i] = sReader[i].ToString();
                                    }
                                    dt.Rows.Add(dr);
                                }
                            }
                        }
                    }

                }
                catch (Exception e)
                {
                    // The log text names ReadDBTable, so entries from this method and ReadDBTable
                    // look alike.
                    LogHelper.WirteLog(Config.MyLog_Path, "SQLiteHelper-ReadDBTable 方法失败，出错信息：" + e.Message, "");
                }
                finally
                {
                    try
                    {
                        if (connection.State != ConnectionState.Closed)
                        {
                            connection.Close();
                            connection.Dispose();
                            // ClearAllPools empties every SQLite connection pool in the process,
                            // not just this file's.
                            SQLiteConnection.ClearAllPools();
                        }
                    }
                    catch
                    {
                    }
                }
            }

            return dt;
        }

        /// <summary>
        /// 异步解密并 读取sqlite数据库中的表 放入 datatable中
        /// 20250616 新添加
        /// </summary>
        /// <param name="tablename"></param>
        /// <param name="inputFile"></param>
        /// <returns></returns>
        public static async Task<System.Data.DataTable> ReadDecryptAndLoadSQLiteToDataTableAsync(string tablename, string inputFile)
        {
            // Returns an empty DataTable, never null, when decryption or loading fails.
            DataTable dataTable = new DataTable();
            try
            {
                GenerateKeyFromPassword(out byte[] key, out byte[] iv);
                using (MemoryStream ms = new MemoryStream())
                {
                    using (FileStream fsCrypt = new FileStream(inputFile, FileMode.Open))
                    {
                        using (Aes aes = Aes.Create())
                        {
                            try
                            {
                                aes.Key = key;
                                aes.IV = iv;
                                using (CryptoStream cs = new CryptoStream(fsCrypt, aes.CreateDecryptor(), CryptoStreamMode.Read))
                                {
                                    // Decryption into memory uses the synchronous CopyTo; only the
                                    // load from the temporary file is awaited.
                                    cs.CopyTo(ms);
                                }
                                ms.Seek(0, SeekOrigin.Begin);
                                string tempDbPath = Path.GetTempFileName();
                                File.WriteAllBytes(tempDbPath, ms.ToArray());
                                // LoadDataFromSQLiteAsync logs its own failures and returns an
                                // empty DataTable, so this await does not throw for a missing
                                // table.
                                dataTable = await LoadDataFromSQLiteAsync(tempDbPath, tablename);
                                File.Delete(tempDbPath);
                            }
                            catch (Exception ex)
                            {
                                LogHelper.WirteLog(Config.MyLog_Path, "SQLiteHelper-ReadDecryptAndLoadSQLiteToDataTable 方法失败，出错信息：" + ex.Message, "");
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.WirteLog(Config.MyLog_Path, "SQLiteHelper-ReadDecryptAndLoadSQLiteToDataTable 方法失败，出错信息：" + ex.Message, "");
            }

            return dataTable;
        }

        /// <summary>
        /// 20250618 异步方式 通过嵌入资源流的方式 解密并 读取sqlite数据库中的表 放入 datatable中
        /// </summary>
        /// <param name="stream"></param>
        /// <returns></returns>
        public static async Task<Dictionary<string, DataTable>> ReadResourceDecryptAndLoadSQLiteToDictionaryAsync(Stream stream)
        {
            // Keyed by table name. It stays empty when decryption or writing the temporary file
            // fails.
            Dictionary<string, DataTable> result = new Dictionary<string, DataTable>();
            try
            {
                GenerateKeyFromPassword(out byte[] key, out byte[] iv);
                using (MemoryStream ms = new MemoryStream())
                {
                    using (Aes aes = Aes.Create())
                    {
                        try
                        {
                            aes.Key = key;
                            aes.IV = iv;
                            // This CryptoStream constructor does not leave the inner stream open,
                            // so the caller's stream is closed once the copy finishes.
                            using (CryptoStream cs = new CryptoStream(stream, aes.CreateDecryptor(), CryptoStreamMode.Read))
                            {
                                cs.CopyTo(ms);
                            }
                            ms.Seek(0, SeekOrigin.Begin);
                            string tempDbPath = Path.GetTempFileName();
                            File.WriteAllBytes(tempDbPath, ms.ToArray());
                            // 获取所有表名
                            var tableNames = await GetTableNamesAsync(tempDbPath);
                            // 遍历每个表并加载数据
                            foreach (var tableName in tableNames)
                            {
                                // Each table is loaded through its own connection to the temporary
                                // file. A table that fails to load is logged inside
                                // LoadDataFromSQLiteAsync and stored as an empty DataTable rather
                                // than ending the loop.
                                DataTable dt = await LoadDataFromSQLiteAsync(tempDbPath, tableName);
                                // Names from sqlite_master are unique, so no entry here is
                                // overwritten.
                                result[tableName] = dt;
                            }
                            // The temporary file is removed only after every table has been
                            // loaded, because each load reopens it.
                            File.Delete(tempDbPath);
                        }
                        catch (Exception ex)
                        {
                            LogHelper.WirteLog(Config.MyLog_Path, "SQLiteHelper-ReadResourceDecryptAndLoadSQLiteToDictionaryAsync 方法失败，出错信息：" + ex.Message, "");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.WirteLog(Config.MyLog_Path, "SQLiteHelper-ReadResourceDecryptAndLoadSQLiteToDictionaryAsync 方法失败，出错信息：" + ex.Message, "");
            }

            return result;
        }

        /// <summary>
        /// 异步 获取数据库中的所有表
        /// 20250616 新添加
        /// </summary>
        /// <param name="dbPath"></param>
        /// <returns></returns>
        private static async Task<List<string>> GetTableNamesAsync(string dbPath)
        {
            // On error the names read so far are returned, possibly none.
            var tableNames = new List<string>();
            try
            {
                using (var connection = new SQLiteConnection($"Data Source={dbPath};Version=3;"))
                {
                    try
                    {
                        await connection.OpenAsync();
                        // Every row of type 'table' is listed, including SQLite's internal
                        // sqlite_sequence when the database has one.
                        using (var command = new SQLiteCommand("SELECT name FROM sqlite_master WHERE type='table';", connection))
                        {
                            using (var reader = await command.ExecuteReaderAsync())
                            {
                                try
                                {
                                    while (await reader.ReadAsync())
                                    {
                                        // The name column of sqlite_master is text, so GetString
                                        // reads it directly.
                                        tableNames.Add(reader.GetString(0));
                                    }
                                }
                                catch (Exception ex)
                                {
                                    LogHelper.WirteLog(Config.MyLog_Path, "SQLiteHelper-GetTableNamesAsync 方法失败，出错信息：" + ex.Message, "");
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        LogHelper.WirteLog(Config.MyLog_Path, "SQLiteHelper-GetTableNamesAsync 方法失败，出错信息：" + ex.Message, "");
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.WirteLog(Config.MyLog_Path, "SQLiteHelper-GetTableNamesAsync 方法失败，出错信息：" + ex.Message, "");
            }

            return tableNames;
        }

        /// <summary>
        /// 异步 从 db文件中读取数据表到datatable中
        /// 20250616 新添加
        /// </summary>
        /// <param name="dbPath"></param>
        /// <param name="tablename"></param>
        /// <returns></returns>
        private static async Task<DataTable> LoadDataFromSQLiteAsync(string dbPath, string tablename)
        {
            // Returns an empty DataTable after logging when the file or the table cannot be read.
            DataTable dataTable = new DataTable();
            try
            {
                using (SQLiteConnection conn = new SQLiteConnection($"Data Source={dbPath};"))
                {
                    try
                    {
                        // The connection is opened asynchronously and stays open for the Fill
                        // below.
                        await conn.OpenAsync();
                        using (SQLiteCommand cmd = new SQLiteCommand("SELECT * FROM " + QuoteName(tablename), conn))
                        {
                            using (SQLiteDataAdapter adapter = new SQLiteDataAdapter(cmd))
                            {
                                try
                                {
                                    // DataAdapter.Fill has no asynchronous form, so it runs on a
                                    // thread-pool thread while the caller awaits that task; it
                                    // uses the connection opened above.
                                    await Task.Run(() => adapter.Fill(dataTable));
                                }
                                catch (Exception ex)
                                {
                                    LogHelper.WirteLog(Config.MyLog_Path, "SQLiteHelper-LoadDataFromSQLite 方法失败，出错信息：" + ex.Message, "");
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        LogHelper.WirteLog(Config.MyLog_Path, "SQLiteHelper-LoadDataFromSQLite 方法失败，出错信息：" + ex.Message, "");
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.WirteLog(Config.MyLog_Path, "SQLiteHelper-LoadDataFromSQLiteAsync 方法失败，出错信息：" + ex.Message, "");
            }

            return dataTable;
        }
    }
}
