/*
 * Wraps one sqlite-net connection per instance for table type T, stored as a .db file in the
 * Personal special folder. Every method works on that one shared connection, so after
 * closeConnection, reopenConnection must run before any other call.
 */
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace Utilities
{
    public class DatabaseHelper<T> : IDatabaseHelper<T> where T : new()
    {
        readonly string dbPath;
        SQLiteConnection conn;

        public DatabaseHelper(string databaseName)
        {
            var docsFolder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
            // A name such as "cache" gives a path ending in cache.db inside that folder.
            dbPath = System.IO.Path.Combine(docsFolder, databaseName + ".db");
            conn = new SQLiteConnection(dbPath);
        }

        public void createTable()
        {
            conn.CreateTable<T>();
        }

        public void insertData(T data)
        {
            conn.Insert(data);
        }

        public void insertAllData(List<T> data)
        {
            // The true argument runs all inserts in one transaction, so a failure leaves none of
            // the list stored.
            conn.InsertAll(data, true);
        }

        public List<T> queryTable(Expression<Func<T, bool>> expression)
        {
            return conn.Table<T>().Where(expression).ToList();
        }

        public void dropTable()
        {
            conn.DropTable<T>();
        }

        public void closeConnection()
        {
            conn.Close();
        }

        public void reopenConnection()
        {
            conn = new SQLiteConnection(dbPath);
        }
    }
}
