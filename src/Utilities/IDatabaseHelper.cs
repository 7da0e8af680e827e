/*
 * Generic SQLite table helper for rows of type T; queryTable filters rows with a LINQ expression
 * such as x => x.Id == 5.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using SQLite;


namespace Utilities
{
    public interface IDatabaseHelper<T>
    {
        void createTable();
        void insertData(T data);
        List<T> queryTable(Expression<Func<T, bool>> expression);
        void dropTable();
        void reopenConnection();
        void closeConnection();
    }
}
