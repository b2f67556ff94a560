// Stand-in for Mono.Data.Sqlite's SqliteConnection: hands on to Microsoft.Data.Sqlite and accepts
// Mono's "URI=file:<path>" connection string.
namespace Mono.Data.Sqlite
{
    public class SqliteConnection : Microsoft.Data.Sqlite.SqliteConnection
    {
        public SqliteConnection(string connectionString) : base(Translate(connectionString))
        {
        }

        /// <summary>
        /// All text after the prefix becomes the path, whereas Mono parses further ;-separated
        /// keys.
        /// </summary>
        private static string Translate(string connectionString)
        {
            const string prefix = "URI=file:";
            return connectionString.StartsWith(prefix, System.StringComparison.OrdinalIgnoreCase)
                ? new Microsoft.Data.Sqlite.SqliteConnectionStringBuilder
                {
                    DataSource = connectionString.Substring(prefix.Length)
                }.ToString()
                : connectionString;
        }
    }
}
