/*
 * Looks up the two image paths of one banknote side with a parameterised query on the connection
 * DbConnection.GetDbConnection gives.
 */
using System.Data;
using Assets.Scripts.Models;

namespace Assets.Scripts.Db
{
    public static class BanknoteDbHelper
    {
        /// <summary>
        /// The pictures of one side of a banknote modification; null when there are none.
        /// </summary>
        public static BanknoteImage GetBanknoteImage(long signModificationId, string bnkSide)
        {
            // The command, and the reader below, are disposed when the method returns, including
            // on the early null return.
            using (IDbCommand dbc = DbConnection.GetDbConnection().CreateCommand())
            {
                dbc.CommandText = @"
SELECT image_path, back_image_path
  FROM banknote_image
 WHERE modification_id = @modification AND side = @side";
                SignDbHelper.AddParameter(dbc, "@modification", signModificationId);
                SignDbHelper.AddParameter(dbc, "@side", bnkSide);
                using (IDataReader reader = dbc.ExecuteReader())
                {
                    // Only the first matching row is read; any further rows for the same
                    // modification and side are ignored.
                    if (!reader.Read())
                    {
                        return null;
                    }

                    return new BanknoteImage { ImagePath = reader.GetString(0), BackImagePath = reader.GetString(1) };
                }
            }
        }
    }
}
