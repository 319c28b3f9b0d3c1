/*
 * Gives each test its own SQLite database file in the output folder. Create removes any old file
 * of that name, then runs the shipped script through Execute. Execute opens a new connection on
 * every call and returns the first column of the first row that the SQL yields.
 */
using System;
using System.IO;
using Mono.Data.Sqlite;

namespace Ixlelin.UserPanel.Tests
{
    /// <summary>
    /// A database file in the test folder, made anew from the shipped UID02119B.sql.
    /// </summary>
    internal static class TestDb
    {
        public static string Create(string cDbName)
        {
            string cPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, cDbName);
            // File.Delete does not throw when the file is absent, so a first run needs no check;
            // removing the file keeps rows from an earlier run out of the new database.
            File.Delete(cPath);
            Execute(cDbName, File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "UID02119B.sql")));
            return cDbName;
        }

        public static object Execute(string cDbName, string cSql)
        {
            using (SqliteConnection objConnection = new SqliteConnection("Data Source=" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, cDbName)))
            {
                objConnection.Open();
                using (SqliteCommand objCommand = objConnection.CreateCommand())
                {
                    objCommand.CommandText = cSql;
                    return objCommand.ExecuteScalar();
                }
            }
        }
    }
}
