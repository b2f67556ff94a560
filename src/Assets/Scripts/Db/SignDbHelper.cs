/*
 * Reads security signs and their images from the database. One query loads the sign rows of a
 * banknote side, and a filter keeps the types marked in DataTransferer.TransferObject.Types plus
 * the sign the screen opens with. Two batched lookups then fill in the texts (through
 * StringDbHelper) and the sign_res rows the kept signs point at. Commands are created on the
 * connection from DbConnection.GetDbConnection, and GetSignResources reuses the connection it is
 * given. AddParameter binds every value, and GetFloat and GetLong turn database NULLs into
 * nullable values.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Assets.Scripts.Models;

namespace Assets.Scripts.Db
{
    public static class SignDbHelper
    {
        /// <summary>
        /// The banknote modification the sign belongs to; 0 when there is no such sign.
        /// </summary>
        public static long GetSignModificationId(long signId)
        {
            using (IDbCommand dbc = DbConnection.GetDbConnection().CreateCommand())
            {
                dbc.CommandText = "SELECT modification_id FROM sign WHERE id = @id";
                AddParameter(dbc, "@id", signId);
                // Convert.ToInt64 turns a null ExecuteScalar result, which means no matching row,
                // into 0; that is where the summary's 0 comes from.
                return Convert.ToInt64(dbc.ExecuteScalar());
            }
        }

        /// <summary>
        /// The signs of one side of a banknote modification in id order, with their names and
        /// descriptions in the current language. When TransferObject.Types is set (indexed by
        /// SignType), only the types it marks are kept, and the sign signId the screen opens with.
        /// </summary>
        public static List<SignInfoResult> GetSignInfoItemsForBnkByType(long signModificationId, string bnkSide, long signId)
        {
            // Each row keeps its name and description string ids and its five sign_res ids
            // (columns 13 to 17) beside the sign. After filtering, the texts and the images can
            // then be fetched in one batch each rather than once per sign.
            var rows = new List<(SignInfoResult Sign, long NameId, long DescriptionId, long?[] ResIds)>();
            IDbConnection db = DbConnection.GetDbConnection();
            using (IDbCommand dbc = db.CreateCommand())
            {
                dbc.CommandText = @"
SELECT id, sign_type_id, sign_show_type, name_id, description_id, sign_x, sign_y,
       sign_min_x, sign_max_x, sign_min_y, sign_max_y, sign_view_rotate_angle, loupe_scale,
       sign_res1, sign_res2, sign_res3, sign_res4, sign_res5
  FROM sign
 WHERE modification_id = @modification AND side = @side
 ORDER BY id";
                AddParameter(dbc, "@modification", signModificationId);
                AddParameter(dbc, "@side", bnkSide);
                // The reader is read to the end and disposed before the lookups below run their
                // own commands.
                using (IDataReader reader = dbc.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // Position and bounds fall back to 0 when NULL. The rotate angle and loupe
                        // scale stay null so that SignInfoResult can apply its own default;
                        // GetLoupeScale, for example, gives 1.
                        var sign = new SignInfoResult
                        {
                            sign_id = reader.GetInt64(0),
                            sign_type_id = reader.GetInt64(1),
                            sign_show_type = GetLong(reader, 2),
                            sign_x = GetFloat(reader, 5) ?? 0,
                            sign_y = GetFloat(reader, 6) ?? 0,
                            sign_min_x = GetFloat(reader, 7) ?? 0,
                            sign_max_x = GetFloat(reader, 8) ?? 0,
                            sign_min_y = GetFloat(reader, 9) ?? 0,
                            sign_max_y = GetFloat(reader, 10) ?? 0,
                            sign_view_rotate_angle = GetFloat(reader, 11),
                            loupe_scale = GetFloat(reader, 12)
                        };
                        // Enumerable.Range(13, 5) yields 13 to 17, so the array holds sign_res1 to
                        // sign_res5 in that order.
                        rows.Add((sign, reader.GetInt64(3), reader.GetInt64(4),
                            Enumerable.Range(13, 5).Select(i => GetLong(reader, i)).ToArray()));
                    }
                }
            }

            bool[] types = DataTransferer.TransferObject.Types;
            // With no Types array every sign is kept. Otherwise a sign stays if it is signId or if
            // its type id indexes a true entry; a type id at or past the array's length is
            // dropped. Example: with Types = [false, true, false], type 1 is kept, while types 2
            // and 5 are dropped unless the sign is signId.
            rows = rows.Where(r => types == null || r.Sign.sign_id == signId
                                   || (r.Sign.sign_type_id < types.Length && types[r.Sign.sign_type_id])).ToList();
            // If nothing is left, there are no texts or images to look up.
            if (rows.Count == 0)
            {
                return new List<SignInfoResult>();
            }

            // Name and description ids are deduplicated across all signs, so each string is
            // requested once. ToDictionary would throw if the helper returned two entries with the
            // same Id.
            var texts = StringDbHelper.GetStringResourcesByIds(
                    rows.SelectMany(r => new[] { r.NameId, r.DescriptionId }).Distinct().ToList())
                .ToDictionary(t => t.Id, t => t.Value);
            // Only non-null res ids are collected and deduplicated. An image used by several signs
            // is loaded once, and that same SignResource object is assigned to each of them.
            var resources = GetSignResources(db, rows.SelectMany(r => r.ResIds).Where(id => id.HasValue)
                .Select(id => id.Value).Distinct().ToList());
            foreach (var row in rows)
            {
                string text;
                // A string id with no text gives a null name or description rather than an error.
                row.Sign.sign_name = texts.TryGetValue(row.NameId, out text) ? text : null;
                row.Sign.sign_description = texts.TryGetValue(row.DescriptionId, out text) ? text : null;
                // A null id leaves its slot null, while an id with no sign_res row makes the
                // dictionary indexer throw KeyNotFoundException. The array has five entries
                // because ResIds came from five columns.
                var res = row.ResIds.Select(id => id.HasValue ? resources[id.Value] : null).ToArray();
                row.Sign.sign_res1 = res[0];
                row.Sign.sign_res2 = res[1];
                row.Sign.sign_res3 = res[2];
                row.Sign.sign_res4 = res[3];
                row.Sign.sign_res5 = res[4];
            }

            // Signs keep the id order of the query, since filtering preserves order.
            return rows.Select(r => r.Sign).ToList();
        }

        /// <summary>
        /// Loads the given sign_res rows in one query, keyed by id. With no ids it returns an empty
        /// map without issuing a command.
        /// </summary>
        private static Dictionary<long, SignResource> GetSignResources(IDbConnection db, List<long> ids)
        {
            var result = new Dictionary<long, SignResource>();
            if (ids.Count == 0)
            {
                return result;
            }

            using (IDbCommand dbc = db.CreateCommand())
            {
                // The IN list gets one numbered placeholder per id (three ids give "@r0, @r1,
                // @r2"), and the loop binds each, so the ids themselves are not placed in the SQL
                // text.
                dbc.CommandText = @"
SELECT id, res_path, pos_x, pos_y, width, height, scale, rotate_angle, pivot_x, pivot_y, layer,
       move_min_x, move_max_x, move_min_y, move_max_y
  FROM sign_res
 WHERE id IN (" + string.Join(", ", ids.Select((id, i) => "@r" + i)) + ")";
                for (int i = 0; i < ids.Count; i++)
                {
                    AddParameter(dbc, "@r" + i, ids[i]);
                }

                using (IDataReader reader = dbc.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        var res = new SignResource
                        {
                            id = reader.GetInt64(0),
                            res_path = reader.GetString(1),
                            pos_x = GetFloat(reader, 2),
                            pos_y = GetFloat(reader, 3),
                            width = GetFloat(reader, 4),
                            height = GetFloat(reader, 5),
                            scale = GetFloat(reader, 6),
                            rotate_angle = GetFloat(reader, 7),
                            pivot_x = GetFloat(reader, 8),
                            pivot_y = GetFloat(reader, 9),
                            layer = GetLong(reader, 10),
                            move_min_x = GetFloat(reader, 11),
                            move_max_x = GetFloat(reader, 12),
                            move_min_y = GetFloat(reader, 13),
                            move_max_y = GetFloat(reader, 14)
                        };
                        // Rows may arrive in any order, so they are keyed by their own id column.
                        result[res.id] = res;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Shared with other classes in the assembly. A null value is bound as DBNull.Value, which
        /// ADO.NET providers treat as SQL NULL.
        /// </summary>
        internal static void AddParameter(IDbCommand dbc, string name, object value)
        {
            IDbDataParameter param = dbc.CreateParameter();
            param.ParameterName = name;
            param.Value = value ?? DBNull.Value;
            dbc.Parameters.Add(param);
        }

        private static float? GetFloat(IDataReader reader, int i)
        {
            // Convert.ToSingle accepts whatever numeric type the provider returns for the column,
            // such as a double or an integer, and narrows it to float.
            return reader.IsDBNull(i) ? (float?)null : Convert.ToSingle(reader.GetValue(i));
        }

        private static long? GetLong(IDataReader reader, int i)
        {
            return reader.IsDBNull(i) ? (long?)null : reader.GetInt64(i);
        }
    }
}
