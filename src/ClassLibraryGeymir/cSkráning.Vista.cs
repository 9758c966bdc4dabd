/*
 * Saves one record of this partial class as a row of the MySQL table `skráningar` and deletes it
 * again. Vista, VistaVefur and VistaVefurSpeglun all follow the same steps: widen a one-year
 * Tímabil, prepend a "Stofnað:" or "Breytt:" line to Dagsetningar, bind one parameter per column
 * from the instance's properties, then write the row. Whether they insert or update is decided by
 * m_iID, which an insert fills from LAST_INSERT_ID so that a later save on the same instance
 * updates that row. The fields m_strHverSkráði, m_dtmDagsSkráð and m_strHverBreytti are shared
 * across saves and are updated in memory before each write. Eyða and EyðaStaðsetningum remove rows
 * by id through MySqlHelper.
 */
using System;
using System.Data.OleDb;
using System.Data;
using MySql.Data.MySqlClient;
using System.Text.RegularExpressions;

namespace ClassLibraryGeymir
{
    public partial class cSkráning
    {
        /// <summary>
        /// Rewrites auðkenni in bulk in the database reached by cTenging.sækjaTengiStrengYtri.
        /// Every row whose auðkenni matches the MySQL regexp strRegExWhere has the first occurrence
        /// of strÚr replaced by strÍ. No object state is read or changed.
        /// </summary>
        public static void AuðkenniBreytaÖllumÍDbYtri(string strRegExWhere, string strÚr, string strÍ)
        {
            using MySqlConnection connMySQL = new MySqlConnection(cTenging.sækjaTengiStrengYtri());
            connMySQL.Open();

            using MySqlCommand mycmd = new MySqlCommand("", connMySQL);
            // locate gives the 1-based position of the first strÚr. left(...) keeps the text
            // before it, and substr(...) resumes just past it. Example: auðkenni "AB-12-3", @ur
            // "12", @i "99" gives locate 4, left 3 = "AB-", substr from 6 = "-3", result
            // "AB-99-3". The pattern should select only rows containing strÚr, because locate
            // returns 0 for the others and the concat then produces strÍ followed by part of the
            // old value.
            mycmd.CommandText = "update skráningar set auðkenni = concat( left(auðkenni,locate(@ur, auðkenni)-1), @i, substr(auðkenni, locate(@ur, auðkenni)+char_length(@ur))) where auðkenni regexp @where";
            mycmd.Parameters.AddWithValue("@where", strRegExWhere);
            mycmd.Parameters.AddWithValue("@ur", strÚr);
            mycmd.Parameters.AddWithValue("@i", strÍ);
            mycmd.ExecuteNonQuery();

            connMySQL.Close(); // Close connection.
            connMySQL.Dispose();
            mycmd.Dispose();
        }
        /// <summary>
        /// Merges a year span into m_strTímabil. An empty field simply takes strTímabil as given,
        /// in any format. When both values have the form "start-end", with optional spaces, the
        /// result is the earliest start and the latest end written without spaces. If either value
        /// has another form, the field is left unchanged.
        /// </summary>
        public void tímabilAdd(string strTímabil)
        {
            if (m_strTímabil == "")
                m_strTímabil = strTímabil;
            else if (Regex.IsMatch(m_strTímabil, @"^ *\d+ *- *\d+ *$") && Regex.IsMatch(strTímabil, @"^ *\d+ *- *\d+ *$"))
            {
                // The groups capture the two digit runs of each span. The match is known to
                // succeed because the IsMatch test above used the same pattern.
                Match ma = Regex.Match(m_strTímabil, @"^ *(\d+) *- *(\d+) *$");
                Match mb = Regex.Match(strTímabil, @"^ *(\d+) *- *(\d+) *$");
                // A digit run too long for an int throws OverflowException here, before the field
                // is touched.
                int iÁrA = Convert.ToInt32(ma.Groups[1].Value);
                int iÁrD = Convert.ToInt32(ma.Groups[2].Value);
                int iÁrA2 = Convert.ToInt32(mb.Groups[1].Value);
                int iÁrD2 = Convert.ToInt32(mb.Groups[2].Value);
                // Starts and ends are widened independently. Example: "1900 - 1910" merged with
                // "1895-1905" gives start 1895 and end 1910, stored as "1895-1910".
                if (iÁrA2 < iÁrA)
                    iÁrA = iÁrA2;
                if (iÁrD2 > iÁrD)
                    iÁrD = iÁrD2;
                m_strTímabil = iÁrA.ToString() + "-" + iÁrD.ToString();
            }
        }
        /// <summary>
        /// Saves this record. strAdgengi picks the target database: any value except "ritskoðað"
        /// uses the connection string from cTenging.sækjaTengiStrengInnra. "ritskoðað" uses the
        /// connStrVef setting and may turn the save into an insert. strNotandi is recorded as the
        /// editor and passed to cNotandi.sækjaNotandanafn for the Dagsetningar line.
        /// </summary>
        public void Vista(string strNotandi, string strAdgengi)
        {
            MySqlConnection connMySQL = null;
            // The comparison is exact and case-sensitive, so only the literal "ritskoðað" selects
            // the second branch.
            if (strAdgengi != "ritskoðað")
            {
                connMySQL = new MySqlConnection(cTenging.sækjaTengiStrengInnra("0000000000"));
            }
            else
            {
                connMySQL = new MySqlConnection(Properties.Settings.Default.connStrVef);
                // When sækjaIDAfhendingarEftirAuðkenni returns 0 for this Auðkenni, Ritskoðun is
                // marked and m_iID is cleared. A cleared m_iID makes the code below take the
                // INSERT branch and stamp a "Stofnað:" line instead of "Breytt:".
                if (sækjaIDAfhendingarEftirAuðkenni(this.Auðkenni) == 0)
                {
                    this.Ritskoðun = "ritskoðað";
                    this.m_iID = 0;
                }
            }
            
            // Everything below runs on the chosen connection. Note that @tímabil is bound from the
            // field m_strTímabil, not from the Tímabil property that the normalisation step
            // changes.
            connMySQL.Open();
            MySqlCommand mycmd = new MySqlCommand("", connMySQL);

            //Add 'to' if Tímabil is only one year (if it already has form: 1900-1910, don't do anything)
            if (Regex.IsMatch(Tímabil, @"^\d{4}$"))
                Tímabil = Tímabil + "-" + Tímabil;

            // The display name goes into the Dagsetningar lines. A null name prints as empty in
            // string.Format and is turned into "" before Regex.Escape.
            string strNafn = cNotandi.sækjaNotandanafn(strNotandi);

            //If this is new addition Dagsetningar is updated (so that always exist who is filing)
            if (m_iID == 0)
            {
                // The creation line is added only if the text contains neither "Stofnað:" nor
                // "Innflutt:" anywhere, so repeated saves before an id exists do not stack
                // creation lines.
                if (!Regex.IsMatch(Dagsetningar, "Stofnað:|Innflutt:"))
                    Dagsetningar = string.Format("Stofnað: {0} - {1}\n", DateTime.Now.ToString("dd.MM.yyyy HH:mm:ss"), strNafn) + Dagsetningar;
            }
            else
            {
                // The match needs the first line to be a "Breytt:" entry with today's date, an
                // optional time token and the same name. When it matches, that first line and its
                // newline are removed, so several saves by one person on one day leave a single
                // "Breytt:" line carrying the latest time.
                if (Regex.IsMatch(Dagsetningar, string.Format("^Breytt: {0}( [^ ]+)? - {1}", DateTime.Now.ToString("dd.MM.yyyy"), Regex.Escape(strNafn ?? ""))))
                    Dagsetningar = Regex.Replace(Dagsetningar, @"^.*?\n", "");
                Dagsetningar = string.Format("Breytt: {0} - {1}\n", DateTime.Now.ToString("dd.MM.yyyy HH:mm:ss"), strNafn) + Dagsetningar;
            }

            // Strips the single trailing newline left behind when the prepended line was the whole
            // text. Example: an empty Dagsetningar becomes "Stofnað: <time> - <name>\n", and this
            // step removes the final "\n".
            Dagsetningar = Regex.Replace(Dagsetningar, @"\n$", "");
            // Lines run newest first, so the pattern, which cannot cross a newline, removes just
            // the bottom line (the oldest entry, possibly the "Stofnað:" line). Only one line is
            // dropped per save, so the text can still exceed 800 characters afterwards.
            if (Dagsetningar.Length > 800)
                Dagsetningar = Regex.Replace(Dagsetningar, @"\n.+$", "");
            
            // A new record binds @id to null. The UPDATE uses @id in its WHERE clause and the
            // INSERT writes it into `id`.
            if (m_iID == 0)
                mycmd.Parameters.AddWithValue("@id", null);
            else
                mycmd.Parameters.AddWithValue("@id", m_iID);
            // All parameters are bound once on this command and reused by the UPDATE or INSERT and
            // by the skilyrði_aðgengi statement after it, so each name must match a placeholder in
            // the command text.
            mycmd.Parameters.AddWithValue("@vörslustofnun", Vörslustofnun);
            mycmd.Parameters.AddWithValue("@skjalamyndari", Skjalamyndari);
            mycmd.Parameters.AddWithValue("@tilheyrir_skráningu", TilheyrirSkráningu);
            mycmd.Parameters.AddWithValue("@ritskoðun", Ritskoðun);
            mycmd.Parameters.AddWithValue("@auðkenni", Auðkenni);
            mycmd.Parameters.AddWithValue("@heiti", Heiti);
            mycmd.Parameters.AddWithValue("@tímabil", m_strTímabil);
            mycmd.Parameters.AddWithValue("@upplýsingastig", Upplýsingastig);
            mycmd.Parameters.AddWithValue("@magn_lýsing", MagnLýsing);
            mycmd.Parameters.AddWithValue("@heiti_skjalamyndara", HeitiSkjalamyndara);
            mycmd.Parameters.AddWithValue("@saga_skjalamyndara", SagaSkjalamyndara);
            mycmd.Parameters.AddWithValue("@saga_skjalanna", SagaSkjalanna);
            mycmd.Parameters.AddWithValue("@afhendingar_tilfærslur", AfhendingarOgTilfærslur);
            mycmd.Parameters.AddWithValue("@yfirlit_innihald", YfirlitOgInnihald);
            mycmd.Parameters.AddWithValue("@tímaáætlanir", Tímaáætlanir);
            mycmd.Parameters.AddWithValue("@fyrirsjáanlegar_viðbætur", FyrirsjáanlegarViðbætur);
            mycmd.Parameters.AddWithValue("@innri_skipan", InnriSkipan);
            mycmd.Parameters.AddWithValue("@skilyrði_aðgengi", SkilyrðiFyrirAðgengi);
            mycmd.Parameters.AddWithValue("@skilyrði_endurprentun", SkilyrðiUmEndurprentun);
            mycmd.Parameters.AddWithValue("@tungumál", Tungumál);
            mycmd.Parameters.AddWithValue("@ytri_einkenni", YtriEinkenniOgTæknilegSkilyrði);
            mycmd.Parameters.AddWithValue("@hjálpargögn", Hjálpargögn);
            mycmd.Parameters.AddWithValue("@tilvist_frumrita", TilvistOgStaðsetningFrumrita);
            mycmd.Parameters.AddWithValue("@tilvist_afrita", TilvistOgStaðsetningAfrita);
            mycmd.Parameters.AddWithValue("@skyld_skjöl", SkyldSkjöl);
            mycmd.Parameters.AddWithValue("@útgáfuupplýsingar", Útgáfuupplýsingar);
            mycmd.Parameters.AddWithValue("@athugasemdir", Athugasemdir);
            mycmd.Parameters.AddWithValue("@athugasemdir_skjalavarðar", AthugasemdirSkjalavarðar);
            mycmd.Parameters.AddWithValue("@reglur_venjur", ReglurOgVenjur);
            mycmd.Parameters.AddWithValue("@dagsetningar", Dagsetningar);
            mycmd.Parameters.AddWithValue("@tilbuin", Tilbuin);

            // An empty m_strHverSkráði means no first filer is known yet. The current user and
            // time are then kept on the instance, and later saves carry them forward unchanged.
            if (m_strHverSkráði == "")
            {
                m_strHverSkráði = strNotandi;
                m_dtmDagsSkráð = DateTime.Now;
            }
            mycmd.Parameters.AddWithValue("@hver_skráði", m_strHverSkráði);
            // DateTime.MinValue stands for "no date" and is written as null. The INSERT ignores
            // @dags_skráð and uses the server's NOW() instead.
            if (m_dtmDagsSkráð == DateTime.MinValue)
                mycmd.Parameters.AddWithValue("@dags_skráð", null);
            else
                mycmd.Parameters.AddWithValue("@dags_skráð", m_dtmDagsSkráð);
            // The editor is always the current caller, on insert and update alike.
            m_strHverBreytti = strNotandi;
            mycmd.Parameters.AddWithValue("@hver_breytti", m_strHverBreytti);

            // Only a positive id updates. Zero, and any negative value, takes the INSERT branch.
            if (m_iID > 0)
            {
                mycmd.CommandText = "UPDATE `skráningar` SET `vörslustofnun`=@vörslustofnun, `heiti`=@heiti, `tilheyrir_skráningu`=@tilheyrir_skráningu, `ritskoðun`=@ritskoðun, `auðkenni`=@auðkenni, `skjalamyndari`=@skjalamyndari, `tímabil`=@tímabil, `upplýsingastig`=@upplýsingastig, `magn_lýsing`=@magn_lýsing, `heiti_skjalamyndara`=@heiti_skjalamyndara, `saga_skjalamyndara`=@saga_skjalamyndara, `saga_skjalanna`=@saga_skjalanna, `afhendingar_tilfærslur`=@afhendingar_tilfærslur, `yfirlit_innihald`=@yfirlit_innihald, `tímaáætlanir`=@tímaáætlanir, `fyrirsjáanlegar_viðbætur`=@fyrirsjáanlegar_viðbætur, `innri_skipan`=@innri_skipan, `skilyrði_aðgengi`=@skilyrði_aðgengi, `skilyrði_endurprentun`=@skilyrði_endurprentun, `tungumál`=@tungumál, `ytri_einkenni`=@ytri_einkenni, `hjálpargögn`=@hjálpargögn, `tilvist_frumrita`=@tilvist_frumrita, `tilvist_afrita`=@tilvist_afrita, `skyld_skjöl`=@skyld_skjöl, `útgáfuupplýsingar`=@útgáfuupplýsingar, `athugasemdir`=@athugasemdir, `athugasemdir_skjalavarðar`=@athugasemdir_skjalavarðar, `reglur_venjur`=@reglur_venjur, `dagsetningar`=@dagsetningar, `hver_skráði`=@hver_skráði, `dags_skráð`=@dags_skráð, hver_breytti=@hver_breytti, tilbuin=@tilbuin WHERE id = @id";
                mycmd.ExecuteNonQuery();
            }
            else
            {
                mycmd.CommandText = "INSERT INTO `skráningar` SET `id`=@id, `vörslustofnun`=@vörslustofnun, `heiti`=@heiti, `tilheyrir_skráningu`=@tilheyrir_skráningu, `ritskoðun`=@ritskoðun, `auðkenni`=@auðkenni, `skjalamyndari`=@skjalamyndari, `tímabil`=@tímabil, `upplýsingastig`=@upplýsingastig, `magn_lýsing`=@magn_lýsing, `heiti_skjalamyndara`=@heiti_skjalamyndara, `saga_skjalamyndara`=@saga_skjalamyndara, `saga_skjalanna`=@saga_skjalanna, `afhendingar_tilfærslur`=@afhendingar_tilfærslur, `yfirlit_innihald`=@yfirlit_innihald, `tímaáætlanir`=@tímaáætlanir, `fyrirsjáanlegar_viðbætur`=@fyrirsjáanlegar_viðbætur, `innri_skipan`=@innri_skipan, `skilyrði_aðgengi`=@skilyrði_aðgengi, `skilyrði_endurprentun`=@skilyrði_endurprentun, `tungumál`=@tungumál, `ytri_einkenni`=@ytri_einkenni, `hjálpargögn`=@hjálpargögn, `tilvist_frumrita`=@tilvist_frumrita, `tilvist_afrita`=@tilvist_afrita, `skyld_skjöl`=@skyld_skjöl, `útgáfuupplýsingar`=@útgáfuupplýsingar, `athugasemdir`=@athugasemdir, `athugasemdir_skjalavarðar`=@athugasemdir_skjalavarðar, `reglur_venjur`=@reglur_venjur, `dagsetningar`=@dagsetningar, `hver_skráði`=@hver_skráði, `dags_skráð`=NOW(), hver_breytti=@hver_breytti, tilbuin=@tilbuin";
                mycmd.ExecuteNonQuery();
                // LAST_INSERT_ID is scoped to the MySQL session, so it must run on this same open
                // connection right after the INSERT to return the new row's id.
                mycmd.CommandText = "SELECT LAST_INSERT_ID()";
                // Storing the id makes the next Vista on this instance take the UPDATE branch for
                // the same row.
                m_iID = Convert.ToInt32(mycmd.ExecuteScalar());
            }

            // Copies a non-empty access condition to every row whose auðkenni begins with this
            // record's auðkenni, including this row itself. Example: auðkenni "A1" also updates
            // "A1-2" and "A10". Any % or _ in auðkenni acts as a LIKE wildcard.
            if (SkilyrðiFyrirAðgengi != string.Empty)
            {
                //Þarf að merkja allar skráningar sem eru eins upp að X stafi eins
                mycmd.CommandText = "update skráningar set skilyrði_aðgengi = @skilyrði_aðgengi where auðkenni like concat(@auðkenni, '%')";
                mycmd.ExecuteNonQuery();
            }

            // Disposing the connection closes it. The command is disposed after its connection.
            connMySQL.Dispose();
            mycmd.Dispose();
        }
        /// <summary>
        /// Updates an existing row in the connStrVef database, matched by auðkenni rather than by
        /// id. It runs the same Tímabil, Dagsetningar and filer steps as Vista and changes those
        /// fields in memory even when nothing is written.
        /// </summary>
        public void VistaVefurSpeglun(string strNotandi)
        {
            using MySqlConnection connMySQL = new MySqlConnection(Properties.Settings.Default.connStrVef);
            
            // Parameters for columns missing from the UPDATE below, such as @vörslustofnun and
            // @heiti, are still bound so the binding block stays identical to Vista's.
            connMySQL.Open();
            using MySqlCommand mycmd = new MySqlCommand("", connMySQL);

            //Add 'to' if Tímabil is only one year (if it already has form: 1900-1910, don't do anything)
            if (Regex.IsMatch(Tímabil, @"^\d{4}$"))
                Tímabil = Tímabil + "-" + Tímabil;

            // The display name drives the same "Stofnað:"/"Breytt:" line handling as in Vista.
            string strNafn = cNotandi.sækjaNotandanafn(strNotandi);

            //If this is new addition Dagsetningar is updated (so that always exist who is filing)
            if (m_iID == 0)
            {
                if (!Regex.IsMatch(Dagsetningar, "Stofnað:|Innflutt:"))
                    Dagsetningar = string.Format("Stofnað: {0} - {1}\n", DateTime.Now.ToString("dd.MM.yyyy HH:mm:ss"), strNafn) + Dagsetningar;
            }
            else
            {
                // As in Vista, a same-day "Breytt:" line by the same name at the top is replaced
                // rather than repeated.
                if (Regex.IsMatch(Dagsetningar, string.Format("^Breytt: {0}( [^ ]+)? - {1}", DateTime.Now.ToString("dd.MM.yyyy"), Regex.Escape(strNafn ?? ""))))
                    Dagsetningar = Regex.Replace(Dagsetningar, @"^.*?\n", "");
                Dagsetningar = string.Format("Breytt: {0} - {1}\n", DateTime.Now.ToString("dd.MM.yyyy HH:mm:ss"), strNafn) + Dagsetningar;
            }

            // Removes the trailing newline and then, past 800 characters, the bottom (oldest)
            // line, exactly as in Vista.
            Dagsetningar = Regex.Replace(Dagsetningar, @"\n$", "");
            if (Dagsetningar.Length > 800)
                Dagsetningar = Regex.Replace(Dagsetningar, @"\n.+$", "");

            // @id is bound but this method's SQL never reads it. m_iID only decides whether the
            // UPDATE runs.
            if (m_iID == 0)
                mycmd.Parameters.AddWithValue("@id", null);
            else
                mycmd.Parameters.AddWithValue("@id", m_iID);
            mycmd.Parameters.AddWithValue("@vörslustofnun", Vörslustofnun);
            mycmd.Parameters.AddWithValue("@skjalamyndari", Skjalamyndari);
            mycmd.Parameters.AddWithValue("@tilheyrir_skráningu", TilheyrirSkráningu);
            mycmd.Parameters.AddWithValue("@ritskoðun", Ritskoðun);
            mycmd.Parameters.AddWithValue("@auðkenni", Auðkenni);
            mycmd.Parameters.AddWithValue("@heiti", Heiti);
            mycmd.Parameters.AddWithValue("@tímabil", m_strTímabil);
            mycmd.Parameters.AddWithValue("@upplýsingastig", Upplýsingastig);
            mycmd.Parameters.AddWithValue("@magn_lýsing", MagnLýsing);
            mycmd.Parameters.AddWithValue("@heiti_skjalamyndara", HeitiSkjalamyndara);
            mycmd.Parameters.AddWithValue("@saga_skjalamyndara", SagaSkjalamyndara);
            mycmd.Parameters.AddWithValue("@saga_skjalanna", SagaSkjalanna);
            mycmd.Parameters.AddWithValue("@afhendingar_tilfærslur", AfhendingarOgTilfærslur);
            mycmd.Parameters.AddWithValue("@yfirlit_innihald", YfirlitOgInnihald);
            mycmd.Parameters.AddWithValue("@tímaáætlanir", Tímaáætlanir);
            mycmd.Parameters.AddWithValue("@fyrirsjáanlegar_viðbætur", FyrirsjáanlegarViðbætur);
            mycmd.Parameters.AddWithValue("@innri_skipan", InnriSkipan);
            mycmd.Parameters.AddWithValue("@skilyrði_aðgengi", SkilyrðiFyrirAðgengi);
            mycmd.Parameters.AddWithValue("@skilyrði_endurprentun", SkilyrðiUmEndurprentun);
            mycmd.Parameters.AddWithValue("@tungumál", Tungumál);
            mycmd.Parameters.AddWithValue("@ytri_einkenni", YtriEinkenniOgTæknilegSkilyrði);
            mycmd.Parameters.AddWithValue("@hjálpargögn", Hjálpargögn);
            mycmd.Parameters.AddWithValue("@tilvist_frumrita", TilvistOgStaðsetningFrumrita);
            mycmd.Parameters.AddWithValue("@tilvist_afrita", TilvistOgStaðsetningAfrita);
            mycmd.Parameters.AddWithValue("@skyld_skjöl", SkyldSkjöl);
            mycmd.Parameters.AddWithValue("@útgáfuupplýsingar", Útgáfuupplýsingar);
            mycmd.Parameters.AddWithValue("@athugasemdir", Athugasemdir);
            mycmd.Parameters.AddWithValue("@athugasemdir_skjalavarðar", AthugasemdirSkjalavarðar);
            mycmd.Parameters.AddWithValue("@reglur_venjur", ReglurOgVenjur);
            mycmd.Parameters.AddWithValue("@dagsetningar", Dagsetningar);

            // The first filer and date are set on the instance here even if no UPDATE follows.
            if (m_strHverSkráði == "")
            {
                m_strHverSkráði = strNotandi;
                m_dtmDagsSkráð = DateTime.Now;
            }
            mycmd.Parameters.AddWithValue("@hver_skráði", m_strHverSkráði);
            if (m_dtmDagsSkráð == DateTime.MinValue)
                mycmd.Parameters.AddWithValue("@dags_skráð", null);
            else
                mycmd.Parameters.AddWithValue("@dags_skráð", m_dtmDagsSkráð);
            m_strHverBreytti = strNotandi;
            mycmd.Parameters.AddWithValue("@hver_breytti", m_strHverBreytti);

            // With m_iID at zero there is no INSERT branch, so no row is written apart from the
            // access-condition step below.
            if (m_iID > 0)
            {
                // Writes only the columns from yfirlit_innihald onward plus the history and filer
                // columns. Columns such as heiti, tímabil and ritskoðun are left as they are in
                // the target row. Every row with an equal auðkenni is updated.
                mycmd.CommandText = "UPDATE `skráningar` SET " +
             " `yfirlit_innihald`=@yfirlit_innihald, `tímaáætlanir`=@tímaáætlanir, `fyrirsjáanlegar_viðbætur`=@fyrirsjáanlegar_viðbætur, `innri_skipan`=@innri_skipan, `skilyrði_aðgengi`=@skilyrði_aðgengi, `skilyrði_endurprentun`=@skilyrði_endurprentun, `tungumál`=@tungumál, `ytri_einkenni`=@ytri_einkenni, `hjálpargögn`=@hjálpargögn, `tilvist_frumrita`=@tilvist_frumrita, `tilvist_afrita`=@tilvist_afrita, `skyld_skjöl`=@skyld_skjöl, `útgáfuupplýsingar`=@útgáfuupplýsingar, `athugasemdir`=@athugasemdir, `athugasemdir_skjalavarðar`=@athugasemdir_skjalavarðar, `reglur_venjur`=@reglur_venjur, `dagsetningar`=@dagsetningar, `hver_skráði`=@hver_skráði, `dags_skráð`=@dags_skráð, hver_breytti=@hver_breytti WHERE auðkenni = @auðkenni";
                mycmd.ExecuteNonQuery();
            }
            
            // The prefix copy of the access condition runs whether or not the UPDATE ran, reaching
            // every row in this database whose auðkenni starts with this one.
            if (SkilyrðiFyrirAðgengi != string.Empty)
            {
                mycmd.CommandText = "update skráningar set skilyrði_aðgengi = @skilyrði_aðgengi where auðkenni like concat(@auðkenni, '%')";
                mycmd.ExecuteNonQuery();
            }

            connMySQL.Dispose();
            mycmd.Dispose();
        }
        /// <summary>
        /// Saves to the connStrVef database by id, inserting when m_iID is not positive. Unlike
        /// Vista it never resets Ritskoðun or m_iID, and it does not write tilbuin.
        /// </summary>
        public void VistaVefur(string strNotandi)
        {
            using MySqlConnection connMySQL = new MySqlConnection(Properties.Settings.Default.connStrVef);
            
            // The Tímabil, Dagsetningar and filer handling that follows matches Vista step for
            // step.
            connMySQL.Open();
            using MySqlCommand mycmd = new MySqlCommand("", connMySQL);

            //Add 'to' if Tímabil is only one year (if it already has form: 1900-1910, don't do anything)
            if (Regex.IsMatch(Tímabil, @"^\d{4}$"))
                Tímabil = Tímabil + "-" + Tímabil;

            string strNafn = cNotandi.sækjaNotandanafn(strNotandi);

            //If this is new addition Dagsetningar is updated (so that always exist who is filing)
            if (m_iID == 0)
            {
                if (!Regex.IsMatch(Dagsetningar, "Stofnað:|Innflutt:"))
                    Dagsetningar = string.Format("Stofnað: {0} - {1}\n", DateTime.Now.ToString("dd.MM.yyyy HH:mm:ss"), strNafn) + Dagsetningar;
            }
            else
            {
                // A same-day "Breytt:" line by the same name at the top is dropped before the new
                // one is prepended.
                if (Regex.IsMatch(Dagsetningar, string.Format("^Breytt: {0}( [^ ]+)? - {1}", DateTime.Now.ToString("dd.MM.yyyy"), Regex.Escape(strNafn ?? ""))))
                    Dagsetningar = Regex.Replace(Dagsetningar, @"^.*?\n", "");
                Dagsetningar = string.Format("Breytt: {0} - {1}\n", DateTime.Now.ToString("dd.MM.yyyy HH:mm:ss"), strNafn) + Dagsetningar;
            }

            // Trailing newline removal and the 800-character trim of the oldest line, as in Vista.
            Dagsetningar = Regex.Replace(Dagsetningar, @"\n$", "");
            if (Dagsetningar.Length > 800)
                Dagsetningar = Regex.Replace(Dagsetningar, @"\n.+$", "");

            // Only the UPDATE reads @id. The INSERT below does not list `id`, so the new id comes
            // from the database.
            if (m_iID == 0)
                mycmd.Parameters.AddWithValue("@id", null);
            else
                mycmd.Parameters.AddWithValue("@id", m_iID);
            mycmd.Parameters.AddWithValue("@vörslustofnun", Vörslustofnun);
            mycmd.Parameters.AddWithValue("@skjalamyndari", Skjalamyndari);
            mycmd.Parameters.AddWithValue("@tilheyrir_skráningu", TilheyrirSkráningu);
            mycmd.Parameters.AddWithValue("@ritskoðun", Ritskoðun);
            mycmd.Parameters.AddWithValue("@auðkenni", Auðkenni);
            mycmd.Parameters.AddWithValue("@heiti", Heiti);
            mycmd.Parameters.AddWithValue("@tímabil", m_strTímabil);
            mycmd.Parameters.AddWithValue("@upplýsingastig", Upplýsingastig);
            mycmd.Parameters.AddWithValue("@magn_lýsing", MagnLýsing);
            mycmd.Parameters.AddWithValue("@heiti_skjalamyndara", HeitiSkjalamyndara);
            mycmd.Parameters.AddWithValue("@saga_skjalamyndara", SagaSkjalamyndara);
            mycmd.Parameters.AddWithValue("@saga_skjalanna", SagaSkjalanna);
            mycmd.Parameters.AddWithValue("@afhendingar_tilfærslur", AfhendingarOgTilfærslur);
            mycmd.Parameters.AddWithValue("@yfirlit_innihald", YfirlitOgInnihald);
            mycmd.Parameters.AddWithValue("@tímaáætlanir", Tímaáætlanir);
            mycmd.Parameters.AddWithValue("@fyrirsjáanlegar_viðbætur", FyrirsjáanlegarViðbætur);
            mycmd.Parameters.AddWithValue("@innri_skipan", InnriSkipan);
            mycmd.Parameters.AddWithValue("@skilyrði_aðgengi", SkilyrðiFyrirAðgengi);
            mycmd.Parameters.AddWithValue("@skilyrði_endurprentun", SkilyrðiUmEndurprentun);
            mycmd.Parameters.AddWithValue("@tungumál", Tungumál);
            mycmd.Parameters.AddWithValue("@ytri_einkenni", YtriEinkenniOgTæknilegSkilyrði);
            mycmd.Parameters.AddWithValue("@hjálpargögn", Hjálpargögn);
            mycmd.Parameters.AddWithValue("@tilvist_frumrita", TilvistOgStaðsetningFrumrita);
            mycmd.Parameters.AddWithValue("@tilvist_afrita", TilvistOgStaðsetningAfrita);
            mycmd.Parameters.AddWithValue("@skyld_skjöl", SkyldSkjöl);
            mycmd.Parameters.AddWithValue("@útgáfuupplýsingar", Útgáfuupplýsingar);
            mycmd.Parameters.AddWithValue("@athugasemdir", Athugasemdir);
            mycmd.Parameters.AddWithValue("@athugasemdir_skjalavarðar", AthugasemdirSkjalavarðar);
            mycmd.Parameters.AddWithValue("@reglur_venjur", ReglurOgVenjur);
            mycmd.Parameters.AddWithValue("@dagsetningar", Dagsetningar);

            // Records the first filer on the instance when none is known yet.
            if (m_strHverSkráði == "")
            {
                m_strHverSkráði = strNotandi;
                m_dtmDagsSkráð = DateTime.Now;
            }
            mycmd.Parameters.AddWithValue("@hver_skráði", m_strHverSkráði);
            if (m_dtmDagsSkráð == DateTime.MinValue)
                mycmd.Parameters.AddWithValue("@dags_skráð", null);
            else
                mycmd.Parameters.AddWithValue("@dags_skráð", m_dtmDagsSkráð);
            m_strHverBreytti = strNotandi;
            mycmd.Parameters.AddWithValue("@hver_breytti", m_strHverBreytti);

            // A positive m_iID updates by id; any other value inserts.
            if (m_iID > 0)
            {
                mycmd.CommandText = "UPDATE `skráningar` SET `vörslustofnun`=@vörslustofnun, `heiti`=@heiti, `tilheyrir_skráningu`=@tilheyrir_skráningu, `ritskoðun`=@ritskoðun, `auðkenni`=@auðkenni, `skjalamyndari`=@skjalamyndari, `tímabil`=@tímabil, `upplýsingastig`=@upplýsingastig, `magn_lýsing`=@magn_lýsing, `heiti_skjalamyndara`=@heiti_skjalamyndara, `saga_skjalamyndara`=@saga_skjalamyndara, `saga_skjalanna`=@saga_skjalanna, `afhendingar_tilfærslur`=@afhendingar_tilfærslur, `yfirlit_innihald`=@yfirlit_innihald, `tímaáætlanir`=@tímaáætlanir, `fyrirsjáanlegar_viðbætur`=@fyrirsjáanlegar_viðbætur, `innri_skipan`=@innri_skipan, `skilyrði_aðgengi`=@skilyrði_aðgengi, `skilyrði_endurprentun`=@skilyrði_endurprentun, `tungumál`=@tungumál, `ytri_einkenni`=@ytri_einkenni, `hjálpargögn`=@hjálpargögn, `tilvist_frumrita`=@tilvist_frumrita, `tilvist_afrita`=@tilvist_afrita, `skyld_skjöl`=@skyld_skjöl, `útgáfuupplýsingar`=@útgáfuupplýsingar, `athugasemdir`=@athugasemdir, `athugasemdir_skjalavarðar`=@athugasemdir_skjalavarðar, `reglur_venjur`=@reglur_venjur, `dagsetningar`=@dagsetningar, `hver_skráði`=@hver_skráði, `dags_skráð`=@dags_skráð, hver_breytti=@hver_breytti WHERE id = @id";
                mycmd.ExecuteNonQuery();
            }
            else
            {
                // `dags_skráð` takes the server's NOW(), so @dags_skráð is not used on insert.
                mycmd.CommandText = "INSERT INTO `skráningar` SET " +
                "`vörslustofnun`=@vörslustofnun, `heiti`=@heiti, `tilheyrir_skráningu`=@tilheyrir_skráningu, `ritskoðun`=@ritskoðun, `auðkenni`=@auðkenni, `skjalamyndari`=@skjalamyndari, `tímabil`=@tímabil, `upplýsingastig`=@upplýsingastig, `magn_lýsing`=@magn_lýsing, `heiti_skjalamyndara`=@heiti_skjalamyndara, `saga_skjalamyndara`=@saga_skjalamyndara, `saga_skjalanna`=@saga_skjalanna, `afhendingar_tilfærslur`=@afhendingar_tilfærslur, `yfirlit_innihald`=@yfirlit_innihald, `tímaáætlanir`=@tímaáætlanir, `fyrirsjáanlegar_viðbætur`=@fyrirsjáanlegar_viðbætur, `innri_skipan`=@innri_skipan, `skilyrði_aðgengi`=@skilyrði_aðgengi, `skilyrði_endurprentun`=@skilyrði_endurprentun, `tungumál`=@tungumál, `ytri_einkenni`=@ytri_einkenni, `hjálpargögn`=@hjálpargögn, `tilvist_frumrita`=@tilvist_frumrita, `tilvist_afrita`=@tilvist_afrita, `skyld_skjöl`=@skyld_skjöl, `útgáfuupplýsingar`=@útgáfuupplýsingar, `athugasemdir`=@athugasemdir, `athugasemdir_skjalavarðar`=@athugasemdir_skjalavarðar, `reglur_venjur`=@reglur_venjur, `dagsetningar`=@dagsetningar, `hver_skráði`=@hver_skráði, `dags_skráð`=NOW(), hver_breytti=@hver_breytti";
                mycmd.ExecuteNonQuery();
                // Read on the same connection right after the INSERT, so the new id is assigned to
                // m_iID and later saves update that row.
                mycmd.CommandText = "SELECT LAST_INSERT_ID()";
                m_iID = Convert.ToInt32(mycmd.ExecuteScalar());
                
            }

            connMySQL.Dispose();
            mycmd.Dispose();
        }
        /// <summary>
        /// Deletes this record's row by m_iID. Records with Upplýsingastig "Afhending" also lose
        /// their rows in afhendingar_skráningar whose skraning equals Auðkenni. m_iID is left
        /// unchanged afterwards.
        /// </summary>
        public void Eyða()
        {
            // An id of 0 marks a record never stored, so there is nothing to delete.
            if (m_iID == 0)
                return;

            // MySqlHelper opens and closes its own connection for each call, using
            // cTenging.sækjaTengiStreng. The integer id is written into the SQL text as a quoted
            // literal.
            MySqlHelper.ExecuteNonQuery(cTenging.sækjaTengiStreng(), String.Format("DELETE FROM `skráningar` where id='{0}'", this.m_iID));

            if (Upplýsingastig == "Afhending")
            {
                // The link rows are matched by this record's Auðkenni through a bound parameter,
                // not by the numeric id.
                MySqlHelper.ExecuteNonQuery(cTenging.sækjaTengiStreng(), "DELETE FROM `afhendingar_skráningar` where skraning=@audkenni", new MySqlParameter("@audkenni", this.Auðkenni));
            }
        }
        /// <summary>
        /// Deletes every row of skráningar_staðsetningar whose skráning equals the id passed in,
        /// which need not be m_iID. An id of 0 does nothing.
        /// </summary>
        public void EyðaStaðsetningum(int iSkráning)
        {
            if (iSkráning == 0)
                return;

            MySqlHelper.ExecuteNonQuery(cTenging.sækjaTengiStreng(), String.Format("DELETE FROM `skráningar_staðsetningar` where skráning='{0}'", iSkráning));
        }
        /// <summary>
        /// Returns the m_dtbUpplýsingastig DataTable itself rather than a copy, so changes made by
        /// the caller are visible through this instance.
        /// </summary>
        public DataTable sækjaÖllUpplýsingastig()
        {
            return m_dtbUpplýsingastig;
        }
    }
}
