/*
 * Looks up localized text in the string_res table through the shared connection from DbConnection,
 * taking the Russian or English column according to the language AppResources reports as current.
 * GetString fetches one row by an id bound as a parameter, while GetStringResourcesByIds builds
 * one query over many ids and returns each matched row as an id and value pair.
 */
using Assets.Resources;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using UnityEngine;

namespace Assets.Scripts.Db
{
    public class StringDbHelper
    {
        /// <summary>
        /// Returns an empty string when no row matches or the current language is neither Rus nor
        /// Eng; if several rows matched, the last one read would be kept.
        /// </summary>
        public static string GetString(object stringId)
        {
            Language curLng = AppResources.GetCurrentLanguage();
            string str = string.Empty;
            // The connection is shared across calls, so only the command and reader are disposed
            // here.
            IDbConnection db = DbConnection.GetDbConnection();
            string sql = @"
SELECT id,
       rus_string,
       eng_string
  FROM string_res
WHERE id=@id";
            using (IDbCommand dbc = db.CreateCommand())
            {
                dbc.CommandText = sql;
                IDbDataParameter idParam = dbc.CreateParameter();
                idParam.ParameterName = "@id";
                // A null id is sent as DBNull, and since id=NULL matches no row the empty string
                // comes back.
                idParam.Value = stringId ?? DBNull.Value;
                dbc.Parameters.Add(idParam);
                using (IDataReader reader = dbc.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        switch (curLng)
                        {
                            case Language.Rus:
                                str = reader.GetString(1);
                                break;
                            case Language.Eng:
                                str = reader.GetString(2);
                                break;
                        }
                    }
                }
            }
            return str;
        }

        internal static List<StringResource> GetStringResourcesByIds(List<long> stringResourcesIds)
        {
            Language curLng = AppResources.GetCurrentLanguage();
            List<StringResource> result = new List<StringResource>();
            IDbConnection db = DbConnection.GetDbConnection();
            // Each id becomes an equality test joined by OR, so ids 3 and 7 give " id = 3  OR  id
            // = 7 "; the values are longs and are written straight into the text.
            string ids = string.Join(" OR ", stringResourcesIds.Select(id => $" id = {id.ToString()} ").ToArray());
            string sql = $@"
SELECT id,
       rus_string,
       eng_string
  FROM string_res
WHERE {ids}";
            using (IDbCommand dbc = db.CreateCommand())
            {
                dbc.CommandText = sql;
                // Rows arrive in the database's order rather than the input list's, and ids with
                // no row are absent from the result.
                using (IDataReader reader = dbc.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        StringResource res = new StringResource();
                        res.Id = reader.GetInt64(0);
                        // Under any other language, Value stays null but the row is still added.
                        switch (curLng)
                        {
                            case Language.Rus:
                                res.Value = reader.GetString(1);
                                break;
                            case Language.Eng:
                                res.Value = reader.GetString(2);
                                break;
                        }
                        result.Add(res);
                    }
                }
            }
            return result;
        }
    }

    /// <summary>
    /// Holds one row: its id and its text in the language current at query time.
    /// </summary>
    internal class StringResource
    {
        public Int64 Id;
        public string Value;
    }
}
