// Thin replacement for SQLite.Net-PCL and SQLite.Net.Async-PCL (not served here) that hands every
// call on to sqlite-net-pcl. Its attributes are mapped onto sqlite-net-pcl's when a table is
// created, and tables are reached without sqlite-net-pcl's new() constraint.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Threading.Tasks;

namespace SQLite.Net.Attributes
{
    [AttributeUsage(AttributeTargets.Property)]
    public class PrimaryKeyAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class AutoIncrementAttribute : Attribute
    {
    }

    /// <summary>
    /// The value a column added to an existing table starts with. A new database has every column
    /// from the start, so it changes nothing there.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class DefaultAttribute : Attribute
    {
        public DefaultAttribute(bool usePropertyValue = false, object value = null)
        {
        }
    }
}

namespace SQLite.Net
{
    /// <summary>
    /// The connection a transaction runs on.
    /// </summary>
    public class SQLiteConnection
    {
        readonly SQLite.SQLiteConnection connection;

        internal SQLiteConnection(SQLite.SQLiteConnection connection)
        {
            this.connection = connection;
        }

        public TableQuery<T> Table<T>() where T : new() => connection.Table<T>();
        public int Update(object obj) => connection.Update(obj);
        public int UpdateAll(IEnumerable objects) => connection.UpdateAll(objects, false);
        public int Execute(string query, params object[] args) => connection.Execute(query, args);

        /// <summary>
        /// The transaction is committed by RunInTransactionAsync when the action returns.
        /// </summary>
        public void Commit()
        {
        }

        /// <summary>
        /// A throw out of the action rolls the whole transaction back.
        /// </summary>
        public void Rollback()
        {
        }
    }
}

namespace SQLite.Net.Async
{
    public class SQLiteAsyncConnection : SQLite.SQLiteAsyncConnection
    {
        public SQLiteAsyncConnection(string databasePath) : base(databasePath)
        {
        }

        /// <summary>
        /// A property marked [PrimaryKey] must be named ID (the implicit key); [AutoIncrement] on it
        /// makes it auto-incrementing.
        /// </summary>
        public Task<CreateTableResult> CreateTableAsync<T>() where T : new()
        {
            var key = typeof(T).GetProperties().FirstOrDefault(p => p.GetCustomAttribute<Attributes.PrimaryKeyAttribute>() != null);
            var flags = key == null ? CreateFlags.None : CreateFlags.ImplicitPK;
            if (key?.GetCustomAttribute<Attributes.AutoIncrementAttribute>() != null)
                flags |= CreateFlags.AutoIncPK;
            return base.CreateTableAsync<T>(flags);
        }

        public new AsyncTableQuery<T> Table<T>() where T : class
        {
            var table = typeof(SQLite.SQLiteAsyncConnection).GetMethod(nameof(Table)).MakeGenericMethod(typeof(T)).Invoke(this, null);
            return new AsyncTableQuery<T>(table);
        }

        public Task RunInTransactionAsync(Action<SQLiteConnection> action)
        {
            return base.RunInTransactionAsync(connection => action(new SQLiteConnection(connection)));
        }
    }

    /// <summary>
    /// sqlite-net-pcl's AsyncTableQuery, reached by reflection because it requires new().
    /// </summary>
    public class AsyncTableQuery<T> where T : class
    {
        readonly object query;

        internal AsyncTableQuery(object query)
        {
            this.query = query;
        }

        object Call(string name, Type typeArgument = null, params object[] args)
        {
            var method = query.GetType().GetMethods().First(m => m.Name == name && m.GetParameters().Length == args.Length);
            if (typeArgument != null)
                method = method.MakeGenericMethod(typeArgument);
            return method.Invoke(query, args);
        }

        public AsyncTableQuery<T> Where(Expression<Func<T, bool>> predicate) => new AsyncTableQuery<T>(Call(nameof(Where), null, predicate));
        public AsyncTableQuery<T> OrderByDescending<U>(Expression<Func<T, U>> orderExpr) => new AsyncTableQuery<T>(Call(nameof(OrderByDescending), typeof(U), orderExpr));
        public Task<List<T>> ToListAsync() => (Task<List<T>>)Call(nameof(ToListAsync));
        public Task<T> FirstOrDefaultAsync() => (Task<T>)Call(nameof(FirstOrDefaultAsync));
        public Task<int> CountAsync() => (Task<int>)Call(nameof(CountAsync));
    }
}
