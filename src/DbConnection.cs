/*
 * Keeps one SQLite connection for the app, created on first use from the file path AssetPath gives
 * and reopened on later calls whenever it is not open.
 */
using Mono.Data.Sqlite;
using Assets.Scripts;
using UnityEngine;

public static class DbConnection
{
    private static string _dbName = "mscdb_v1_0_6.bytes";

    private static SqliteConnection _initializeDbConnection;

    public static SqliteConnection GetDbConnection()
    {
        if (_initializeDbConnection != null)
        {
            if (_initializeDbConnection.State != System.Data.ConnectionState.Open)
            {
                _initializeDbConnection.Open();
            }

            return _initializeDbConnection;
        }

        string dbPath = AssetPath.GetAndroidFilePath(_dbName);

        string connectionString = "URI=file:" + dbPath;
        var dbConn = new SqliteConnection(connectionString);

        // Stored before opening, so if Open throws, the next call finds this connection and tries
        // opening it again.
        _initializeDbConnection = dbConn;

        dbConn.Open();

        return dbConn;
    }

    public static void CopyDbToLocal()
    {
        AssetPath.CopyAndroidFile(_dbName);
    }
}
