/*
 * Writes one text value into a chosen column of a record in `geymsluskrá`.`skráningar`, on two
 * databases: one reached through the connStrVef setting and one through
 * cTenging.sækjaTengiStreng(). The strRitskoðun value decides which databases are written: "opið"
 * writes both, "ritskoðað" writes only the first, and "læst" writes only the second. Any other
 * value writes nothing. Each update also stamps the record with the active user's ID and the
 * current time. The two updates are not in a shared transaction, so if the second one throws, the
 * first stays written.
 */
using System;
using MySql.Data.MySqlClient;


namespace ClassLibraryGeymir
{
    public partial class cSkráning
    {
        /// <summary>
        /// Uppfæra innihald skráningar eftir hvaða dálk sem er
        /// </summary>
        public static void uppFaeraYfirlit_innihald(string strAuðkenni, string strEfni, string strRitskoðun, string strDalkur)
        {
            using MySqlConnection conn = new MySqlConnection(ClassLibraryGeymir.Properties.Settings.Default.connStrVef);
            using MySqlConnection conn_2 = new MySqlConnection(cTenging.sækjaTengiStreng());
            // Both connections are opened before strRitskoðun and strDalkur are checked, so an
            // unreachable database throws even when that database would not be written, or when
            // nothing would be written at all.
            conn.Open();
            conn_2.Open();
            using MySqlCommand cmd = new MySqlCommand("", conn);
            using MySqlCommand cmd_2 = new MySqlCommand("", conn_2);
            // Each command gets its own parameter set because a parameter is added to one
            // command's collection. The same four names are then added to cmd_2 below.
            cmd.Parameters.AddWithValue("@auðkenni", strAuðkenni);
            cmd.Parameters.AddWithValue("@yfirlit_innihald", strEfni);
            cmd.Parameters.AddWithValue("@hver_breytti", cNotandi.VirkurNotandi.ID);
            // DateTime.Now is read separately for each command, so the two databases can receive
            // slightly different dags_breytt values for the same edit.
            cmd.Parameters.AddWithValue("@dags_breytt", DateTime.Now);
            cmd_2.Parameters.AddWithValue("@auðkenni", strAuðkenni);
            cmd_2.Parameters.AddWithValue("@yfirlit_innihald", strEfni);
            cmd_2.Parameters.AddWithValue("@hver_breytti", cNotandi.VirkurNotandi.ID);
            cmd_2.Parameters.AddWithValue("@dags_breytt", DateTime.Now);

            // The first database is written for "opið" and "ritskoðað" only. For example,
            // strRitskoðun = "ritskoðað" with strDalkur = "athugasemdir" updates only this
            // database's athugasemdir. The second block below is skipped.
            if (strRitskoðun == "opið" || strRitskoðun == "ritskoðað")
            {
                // The column name is part of the SQL text and is not a bound parameter, so only
                // the nine names listed here ever reach the statement. Any other strDalkur matches
                // no case. It runs no update and raises no error, so a misspelt column name fails
                // silently.
                switch (strDalkur)
                {
                    // Every case binds the new text through @yfirlit_innihald, whichever column it
                    // writes. If no row has the given auðkenni, ExecuteNonQuery simply changes
                    // zero rows.
                    case "yfirlit_innihald":
                        cmd.CommandText = "UPDATE `geymsluskrá`.`skráningar`  set yfirlit_innihald = @yfirlit_innihald, hver_breytti=@hver_breytti, dags_breytt= @dags_breytt where auðkenni = @auðkenni;";
                        cmd.ExecuteNonQuery();
                        break;
                    case "magn_lýsing":
                        cmd.CommandText = "UPDATE `geymsluskrá`.`skráningar`  set magn_lýsing = @yfirlit_innihald, hver_breytti=@hver_breytti, dags_breytt= @dags_breytt where auðkenni = @auðkenni;";
                        cmd.ExecuteNonQuery();
                        break;
                    case "saga_skjalamyndara":
                        cmd.CommandText = "UPDATE `geymsluskrá`.`skráningar`  set saga_skjalamyndara = @yfirlit_innihald, hver_breytti=@hver_breytti, dags_breytt= @dags_breytt where auðkenni = @auðkenni;";
                        cmd.ExecuteNonQuery();
                        break;
                    case "saga_skjalanna":
                        cmd.CommandText = "UPDATE `geymsluskrá`.`skráningar`  set saga_skjalanna = @yfirlit_innihald, hver_breytti=@hver_breytti, dags_breytt= @dags_breytt where auðkenni = @auðkenni;";
                        cmd.ExecuteNonQuery();
                        break;
                    case "tímaáætlanir":
                        cmd.CommandText = "UPDATE `geymsluskrá`.`skráningar`  set tímaáætlanir = @yfirlit_innihald, hver_breytti=@hver_breytti, dags_breytt= @dags_breytt where auðkenni = @auðkenni;";
                        cmd.ExecuteNonQuery();
                        break;
                    case "fyrirsjáanlegar_viðbætur":
                        cmd.CommandText = "UPDATE `geymsluskrá`.`skráningar`  set fyrirsjáanlegar_viðbætur = @yfirlit_innihald, hver_breytti=@hver_breytti, dags_breytt= @dags_breytt where auðkenni = @auðkenni;";
                        cmd.ExecuteNonQuery();
                        break;
                    case "innri_skipan":
                        cmd.CommandText = "UPDATE `geymsluskrá`.`skráningar`  set innri_skipan = @yfirlit_innihald, hver_breytti=@hver_breytti, dags_breytt= @dags_breytt where auðkenni = @auðkenni;";
                        cmd.ExecuteNonQuery();
                        break;
                    case "athugasemdir":
                        cmd.CommandText = "UPDATE `geymsluskrá`.`skráningar`  set athugasemdir = @yfirlit_innihald, hver_breytti=@hver_breytti, dags_breytt= @dags_breytt where auðkenni = @auðkenni;";
                        cmd.ExecuteNonQuery();
                        break;
                    case "athugasemdir_skjalavarðar":
                        cmd.CommandText = "UPDATE `geymsluskrá`.`skráningar`  set athugasemdir_skjalavarðar = @yfirlit_innihald, hver_breytti=@hver_breytti, dags_breytt= @dags_breytt where auðkenni = @auðkenni;";
                        cmd.ExecuteNonQuery();
                        break;
                }
            }
            
            // The second database is written for "opið" and "læst". With "opið", both blocks run
            // in order, so the first database is updated before this one.
            if (strRitskoðun == "opið" || strRitskoðun == "læst")
            {
                // This switch mirrors the one above case for case. A column added to one switch
                // must also be added here, or it will be written on only one database.
                switch (strDalkur)
                {
                    case "yfirlit_innihald":
                        cmd_2.CommandText = "UPDATE `geymsluskrá`.`skráningar`  set yfirlit_innihald = @yfirlit_innihald, hver_breytti=@hver_breytti, dags_breytt= @dags_breytt where auðkenni = @auðkenni;";
                        cmd_2.ExecuteNonQuery();
                        break;
                    case "magn_lýsing":
                        cmd_2.CommandText = "UPDATE `geymsluskrá`.`skráningar`  set magn_lýsing = @yfirlit_innihald, hver_breytti=@hver_breytti, dags_breytt= @dags_breytt where auðkenni = @auðkenni;";
                        cmd_2.ExecuteNonQuery();
                        break;
                    case "saga_skjalamyndara":
                        cmd_2.CommandText = "UPDATE `geymsluskrá`.`skráningar`  set saga_skjalamyndara = @yfirlit_innihald, hver_breytti=@hver_breytti, dags_breytt= @dags_breytt where auðkenni = @auðkenni;";
                        cmd_2.ExecuteNonQuery();
                        break;
                    case "saga_skjalanna":
                        cmd_2.CommandText = "UPDATE `geymsluskrá`.`skráningar`  set saga_skjalanna = @yfirlit_innihald, hver_breytti=@hver_breytti, dags_breytt= @dags_breytt where auðkenni = @auðkenni;";
                        cmd_2.ExecuteNonQuery();
                        break;
                    case "tímaáætlanir":
                        cmd_2.CommandText = "UPDATE `geymsluskrá`.`skráningar`  set tímaáætlanir = @yfirlit_innihald, hver_breytti=@hver_breytti, dags_breytt= @dags_breytt where auðkenni = @auðkenni;";
                        cmd_2.ExecuteNonQuery();
                        break;
                    case "fyrirsjáanlegar_viðbætur":
                        cmd_2.CommandText = "UPDATE `geymsluskrá`.`skráningar`  set fyrirsjáanlegar_viðbætur = @yfirlit_innihald, hver_breytti=@hver_breytti, dags_breytt= @dags_breytt where auðkenni = @auðkenni;";
                        cmd_2.ExecuteNonQuery();
                        break;
                    case "innri_skipan":
                        cmd_2.CommandText = "UPDATE `geymsluskrá`.`skráningar`  set innri_skipan = @yfirlit_innihald, hver_breytti=@hver_breytti, dags_breytt= @dags_breytt where auðkenni = @auðkenni;";
                        cmd_2.ExecuteNonQuery();
                        break;
                    case "athugasemdir":
                        cmd_2.CommandText = "UPDATE `geymsluskrá`.`skráningar`  set athugasemdir = @yfirlit_innihald, hver_breytti=@hver_breytti, dags_breytt= @dags_breytt where auðkenni = @auðkenni;";
                        cmd_2.ExecuteNonQuery();
                        break;
                    case "athugasemdir_skjalavarðar":
                        cmd_2.CommandText = "UPDATE `geymsluskrá`.`skráningar`  set athugasemdir_skjalavarðar = @yfirlit_innihald, hver_breytti=@hver_breytti, dags_breytt= @dags_breytt where auðkenni = @auðkenni;";
                        cmd_2.ExecuteNonQuery();
                        break;
                }
            }


            // These calls run only when both blocks complete normally. If an update throws, the
            // using declarations still release the connections and commands when the method exits.
            conn.Dispose();
            cmd.Dispose();
            conn_2.Dispose();
            cmd_2.Dispose();


        }

    }

}
