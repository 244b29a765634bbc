/*
 * Reads the shops that a staff role may see into a DataTable, on the caller's connection. The SQL
 * is built up piece by piece, and the role and shop ids are bound as parameters.
 */
using System.Data;
using MySql.Data.MySqlClient;

namespace BackOfficeClass.Configuration
{
    public class CCategory
    {
        /// <summary>
        /// The shops that a staff role may see, from productlevelaccess. A productLevelId of -999
        /// means any shop; any other id gives that one shop only.
        /// </summary>
        public DataTable GetProductLevelAccess(int productLevelId, int staffRoleId, MySqlConnection conn)
        {
            string sql = "SELECT pl.ProductLevelID,pl.ProductLevelName";
            sql += "\r\n FROM productlevel AS pl";
            sql += "\r\n JOIN productlevelaccess AS pa ON(pa.ProductLevelID=pl.ProductLevelID)";
            // Only rows that are shops and not deleted are returned.
            sql += "\r\n WHERE pl.deleted=0 AND pl.isshop=1";
            sql += "\r\n AND pa.StaffRoleID=@staffRoleId";

            // With -999 the shop filter is left out, so every shop linked to the role comes back.
            if (productLevelId != -999)
            {
                sql += "\r\n AND pl.ProductLevelID=@productLevelId";
            }

            sql += "\r\n ORDER BY pl.ProductLevelID";

            DataTable dt = new DataTable();
            using (MySqlCommand cmd = new MySqlCommand(sql, conn))
            {
                cmd.Parameters.AddWithValue("@staffRoleId", staffRoleId);
                // This is bound in both cases, but the query only reads it when the shop filter
                // was appended.
                cmd.Parameters.AddWithValue("@productLevelId", productLevelId);
                using (MySqlDataAdapter adapter = new MySqlDataAdapter(cmd))
                {
                    adapter.Fill(dt);
                }
            }
            return dt;
        }
    }
}
