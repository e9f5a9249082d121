using System;
using System.Data.SQLite;
using System.IO;

namespace ApkHelper.Library
{
    /// <summary>
    /// The history database of a project (history.db in the project folder); it holds the Files
    /// table: the files edited (FileType 'edit') with the time of the last save.
    /// </summary>
    public class SqliteHelper
    {
        private readonly string connectionString;

        public SqliteHelper(string projectDir)
        {
            connectionString = "Data Source=" + Path.Combine(projectDir, "history.db") + ";Version=3;";
            ExecuteSql("create table if not exists Files(Id integer primary key autoincrement, FilePath text not null, FileType text not null, AddTime text)");
        }

        /// <summary>Runs a statement; returns the number of rows changed.</summary>
        public int ExecuteSql(string sql, params SQLiteParameter[] ps)
        {
            return Run(sql, ps, cmd => cmd.ExecuteNonQuery());
        }

        /// <summary>The first column of the first row, or null when there is no row.</summary>
        public object query(string sql, params SQLiteParameter[] ps)
        {
            object value = Run(sql, ps, cmd => cmd.ExecuteScalar());
            return value == DBNull.Value ? null : value;
        }

        private T Run<T>(string sql, SQLiteParameter[] ps, Func<SQLiteCommand, T> run)
        {
            using (SQLiteConnection conn = new SQLiteConnection(connectionString))
            using (SQLiteCommand cmd = new SQLiteCommand(sql, conn))
            {
                conn.Open();
                cmd.Parameters.AddRange(ps);
                T result = run(cmd);
                cmd.Parameters.Clear();
                return result;
            }
        }
    }
}
