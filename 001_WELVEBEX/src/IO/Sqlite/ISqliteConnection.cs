/*
 * Supplies the async SQLite connection and can drop the whole database.
 */
using SQLite.Net.Async;

namespace WELVEBEX.IO.Sqlite
{
    public interface ISqliteConnection
    {
        SQLiteAsyncConnection GetConnection();

        void DropDatabase();
    }
}
