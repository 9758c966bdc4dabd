/*
 * Reads and writes the MySQL tables karfa, pontun and khlutir, with lookups into skráningar,
 * afhendingaskrá and notendur. A karfa row holds an owner, a stada and dates, and each pontun row
 * ties one audkenni to a karfa number and moves through stada values. An instance is tied to one
 * karfa through idKarfa, which the int constructor, nyKarfa or skraKorfuInnriVefur must set before
 * fjoldiIkorfu, eydaUrKorfu(string), skraMalsnumer or the skilabod writers run. stadaPontunBreytt
 * and stadaAfturKollud move rows forward and back and close or reopen the karfa to match. The
 * static queries open their own connections and return DataTables for lists and statistics.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using MySql.Data.MySqlClient;
using System.Text.RegularExpressions;
using System.Data;
using System.Net.Mail;
using System.Net;
using System.Xml;



namespace ClassLibraryGeymir
{
    /// <summary>
    /// Holds the state of one karfa row for the instance methods and groups the static queries over
    /// karfa, pontun, khlutir and related tables. No static fields are declared, so each static
    /// call stands alone and opens its own connection through MySqlHelper or MySqlConnection.
    /// </summary>
    public class cKarfa
    {
        /// <summary>
        /// Number of the karfa row this instance works on. It stays 0 until the int constructor,
        /// nyKarfa or skraKorfuInnriVefur assigns it. fjoldiIkorfu, eydaUrKorfu(string),
        /// skraMalsnumer and both skilabod writers filter on it, so while it is 0 they act on karfa
        /// = 0.
        /// </summary>
        public int idKarfa=0;


        /// <summary>
        /// sækjaKorfuInfo replaces this table as a whole. An instance made by the other
        /// constructors keeps this empty table, which has no columns.
        /// </summary>
        public DataTable dtKarfa = new DataTable(); //Inniheldur allt um körfuna
        /// <summary>
        /// sækjaItemKorfu replaces this table in the same way, and it also stays empty and without
        /// columns on the other construction paths.
        /// </summary>
        public DataTable dtItem = new DataTable(); //Inniheldur alla item í körfu

        private int fjItem = 0;
        private int vorslustofnun = 0;
        private int malsnumer = 0;
        /// <summary>
        /// Backs Skilaboð and the skilabod column that nyKarfa and skraKorfuInnriVefur write. The
        /// three-argument constructor calls nyKarfa before any caller can set Skilaboð, so a karfa
        /// created that way always starts with an empty string here.
        /// </summary>
        private string skilabod = "";
        /// <summary>
        /// Owner key, written as the notandi column and read by sendaPontunPost and buaTilXml. Only
        /// nyKarfa assigns it (the three-argument constructor calls nyKarfa), so instances built
        /// any other way carry an empty string.
        /// </summary>
        private string Eigandi = "";
        /// <summary>
        /// Written as the new row's stada. The three-argument constructor sets it to 'Virk' before
        /// nyKarfa runs. That matters because the lookup afterwards finds the new row by stada =
        /// 'Virk', and with any other value the lookup would not match it.
        /// </summary>
        private string Stada = "";
        /// <summary>
        /// Order time as a client-side yyyy-MM-dd HH:mm:ss string, set in the three-argument
        /// constructor. Only buaTilXml reads it; the stored dagspantad comes from the server's
        /// sysdate().
        /// </summary>
        private string dagsPantad = string.Empty;
        /// <summary>
        /// Nothing here assigns it after initialisation. buaTilXml formats null as an empty
        /// element, and skraKorfuInnriVefur turns null into the SQL literal null through the ??
        /// operator.
        /// </summary>
        private string dagsLokid = null;
        private XmlDocument doc = new XmlDocument();

        /// <summary>
        /// Builds an instance bound to no karfa: idKarfa is 0, both tables are empty and no query
        /// runs.
        /// </summary>
        public cKarfa()
        {

        }

        //Sækja bara körfu til að skoða 
        public cKarfa(int id)
        {
            this.idKarfa = id;
            // These are two separate queries on cTenging.sækjaTengiStreng(). A number with no row
            // gives dtKarfa and dtItem with columns from the result schema but no rows.
            sækjaKorfuInfo(id);
            sækjaItemKorfu(id);
        }

        /// <summary>
        /// Creates a new karfa row for strNotandi in vörslustofnun iVörslustofnun and binds this
        /// instance to it. An empty strNotandi skips everything, leaving idKarfa at 0 and writing
        /// no row. A null strNotandi is not equal to string.Empty, so it passes the check and goes
        /// on to the insert.
        /// </summary>
        public cKarfa(int iVörslustofnun, string strNotandi, string strStaður)
        {
            if (strNotandi != string.Empty)
            {
                Eigandi = strNotandi;
                // 'Virk' is the stada that saekjaVirkaKorfuInnra filters on when nyKarfa reads
                // back the new number.
                Stada = "Virk";

                DateTime d = DateTime.Now;
                // This is only the client-side copy used by buaTilXml. The row's dagspantad is set
                // by sysdate() inside the insert, so the two can differ by the time the insert
                // takes and by any clock difference between client and server.
                dagsPantad = formattaDags(d);
                
                // Must be set before nyKarfa runs, because nyKarfa both inserts this value and
                // uses it in the follow-up lookup of the new karfa number.
                vorslustofnun = iVörslustofnun;
 
                // Inside nyKarfa, strStaður decides the connection and the nafn and skrad_af
                // values, and it is stored as the skrad column.
                nyKarfa(Eigandi, strStaður);
            }
          
        }

        public void sækjaKorfuInfo(int id)
        {
            // Assigns a new DataTable, so any reference taken earlier to the previous dtKarfa
            // keeps the old rows.
            dtKarfa = sækjaInfo(id);
        }

        public void sækjaItemKorfu(int iID)
        {
            dtItem = sækjaItem(iID);
        }

        /// <summary>
        /// Returns every column of the karfa row with this number through
        /// cTenging.sækjaTengiStreng(). The int is formatted into the SQL text. An unknown number
        /// yields an empty table whose columns still come from the result schema.
        /// </summary>
        public static DataTable sækjaInfo(int karfa)
        {
            string sql = string.Format("SELECT * FROM `karfa` where karfa = {0};", karfa);
            DataTable karfaTable = new DataTable();
            MySqlDataReader reader = MySql.Data.MySqlClient.MySqlHelper.ExecuteReader(cTenging.sækjaTengiStreng(), sql);
            karfaTable.Load(reader);
            return karfaTable;
        }

        /// <summary>
        /// Same pattern as sækjaInfo but over pontun: one row per audkenni placed in the karfa,
        /// with every column and in any stada.
        /// </summary>
        public static DataTable sækjaItem(int karfa)
        {
            string sql = string.Format("SELECT * FROM `pontun` where karfa = {0};", karfa);
            DataTable itemTable = new DataTable();
            MySqlDataReader reader = MySql.Data.MySqlClient.MySqlHelper.ExecuteReader(cTenging.sækjaTengiStreng(), sql);
            itemTable.Load(reader);
            return itemTable;
        }

        /// <summary>
        /// Plain accessor over skilabod. Setting it changes what a later skraKorfuInnriVefur
        /// inserts, but not a row that is already written.
        /// </summary>
        public string Skilaboð
        {
            get { return skilabod; }
            set { skilabod = value; }
        }
    
        /// <summary>
        /// Formats d as yyyy-MM-dd HH:mm:ss with every field zero-padded, for example month 3 as 03
        /// and minute 5 as 05. The hour comes from DateTime.Hour, so it runs 00 to 23, and no
        /// time-zone conversion is applied.
        /// </summary>
        public string formattaDags(DateTime d)
        {
                return string.Format("{0:D4}-{1:D2}-{2:D2} {3:D2}:{4:D2}:{5:D2}", d.Year, d.Month, d.Day,d.Hour, d.Minute, d.Second);
        }

        /// <summary>
        /// Adds one audkenni to the notandi's khlutir list, at most once per pair. The count query
        /// runs first and the insert is skipped when the pair exists, so repeating a call changes
        /// nothing. vorslustofnun is stored as given and later drives the grouping in
        /// saekjaVorslustofnanir and saekjaItemLista2.
        /// </summary>
        public static void skraItem(string auðkenni, string notandi, string vorslustofnun)
        {
            string sql = "SELECT Count(*) FROM khlutir WHERE notandi = @notandi and audkenni = @audkenni;";

            // Count(*) always returns one row, so the scalar here is a number and Convert.ToInt32
            // never sees null.
            int fjoldi = Convert.ToInt32(MySqlHelper.ExecuteScalar(Properties.Settings.Default.connStrVef, sql, new MySqlParameter("@notandi", notandi), new MySqlParameter("@audkenni", auðkenni)));

            if (fjoldi == 0)
            {
                sql = "INSERT into khlutir (notandi, audkenni, vorslustofnun) VALUES(@notandi, @audkenni, @vorslustofnun);";

                MySqlHelper.ExecuteNonQuery(Properties.Settings.Default.connStrVef, sql, new MySqlParameter("@notandi", notandi), new MySqlParameter("@audkenni", auðkenni), new MySqlParameter("@vorslustofnun", vorslustofnun));
                
            }

        }

        /// <summary>
        /// Removes the (notandi, audkenni) pair from khlutir. A pair that is not there deletes
        /// nothing and raises no error.
        /// </summary>
        public static void fjarlægjaItem(string auðkenni, string notandi)
        {
            string sql = "delete from khlutir where notandi = @notandi AND audkenni = @audkenni;";
            MySqlHelper.ExecuteNonQuery(Properties.Settings.Default.connStrVef, sql, new MySqlParameter("@notandi", notandi), new MySqlParameter("@audkenni", auðkenni));

        }

        /// <summary>
        /// Empties the whole khlutir list of one notandi in a single statement. eyðaKörfu runs the
        /// same delete as part of removing an owner.
        /// </summary>
        public static void fjarlaegjaOllItem(string notandi)
        {
            string sql = "DELETE FROM khlutir WHERE notandi = @notandi;";
            MySqlHelper.ExecuteNonQuery(Properties.Settings.Default.connStrVef, sql, new MySqlParameter("@notandi", notandi));

        }

        /// <summary>
        /// Adds auðkenni to karfa iKarfa on the web connection while the karfa holds fewer than 5
        /// pontun rows. The count comes from fjoldiIkorfu, which counts idKarfa, so the limit
        /// applies to this instance's karfa whatever iKarfa is. With 5 rows present nothing is
        /// inserted and the caller gets no signal.
        /// </summary>
        public void setjaIkorfu(string auðkenni, int iKarfa)
        {
            int fjoldiIKorfu = fjoldiIkorfu();

            if (fjoldiIKorfu < 5)
            {

                // iKarfa is placed into the text by string.Format, while auðkenni travels as a
                // parameter.
                string sql = string.Format("Insert into pontun (karfa, audkenni) VALUES({0}, @audkenni);", iKarfa);

                MySqlHelper.ExecuteNonQuery(Properties.Settings.Default.connStrVef, sql, new MySqlParameter("@audkenni", auðkenni));
            }
        }

        /// <summary>
        /// Adds one catalogue record to karfa iKarfa on the inner connection for strNotandi. Heiti,
        /// Tímabil, YfirlitOgInnihald, SkilyrðiFyrirAðgengi, AfhendingarOgTilfærslur and m_bTekkad
        /// are copied from a cSkráning built from auðkenni and strNotandi. staddur is fixed to
        /// 'lestrarsalur' and sid comes from the caller. Like setjaIkorfu, it inserts only while
        /// fjoldiIkorfu reports fewer than 5 rows for idKarfa.
        /// </summary>
        public void setjaIkorfuInnra(int sid, string auðkenni, int iKarfa, string strNotandi)
        {
            // The cSkráning is built and the connection opened before the row-count check, so both
            // happen even when the karfa is already full.
            cSkráning que = new cSkráning(auðkenni, strNotandi);
            using MySqlConnection dbCon = new MySqlConnection(cTenging.sækjaTengiStrengInnra(strNotandi));
            dbCon.Open();

            using MySqlCommand dbCmd = new MySqlCommand("", dbCon);

            // Setur upp breytur fyrir skipanir
            string strSkjalamyndari = que.HeitiSkjalamyndara + " " + que.AfhendingarOgTilfærslur;

            dbCmd.Parameters.AddWithValue("@karfa", iKarfa);
            dbCmd.Parameters.AddWithValue("@auðkenni", auðkenni);
            dbCmd.Parameters.AddWithValue("@sid", sid);
            // For Upplýsingastig "Kassi", the skjalamyndari column gets HeitiSkjalamyndara and
            // AfhendingarOgTilfærslur joined by a space. Any other level stores YfirlitOgInnihald
            // there, so the column holds different text depending on the level.
            if (que.Upplýsingastig == "Kassi")
            {
                dbCmd.Parameters.AddWithValue("@skjalamyndari", strSkjalamyndari);
            }
            else
            {
                dbCmd.Parameters.AddWithValue("@skjalamyndari", que.YfirlitOgInnihald);
            }
            dbCmd.Parameters.AddWithValue("@arhar_nr", que.AfhendingarOgTilfærslur);
            dbCmd.Parameters.AddWithValue("@heiti", que.Heiti);
            dbCmd.Parameters.AddWithValue("@timabil", que.Tímabil);
            dbCmd.Parameters.AddWithValue("@innihald", que.YfirlitOgInnihald);
            dbCmd.Parameters.AddWithValue("@adgengi", que.SkilyrðiFyrirAðgengi);
            dbCmd.Parameters.AddWithValue("@tekkad", que.m_bTekkad);
            dbCmd.Parameters.AddWithValue("@yfirlit_innihald", que.YfirlitOgInnihald);


            // The count is read through fjoldiIkorfu's own web connection, not through dbCon.
            int fjoldiIKorfu = fjoldiIkorfu();

            if (fjoldiIKorfu < 5)
            {
                // Setur upp SQL textann fyrir skipanirnar
                dbCmd.CommandText = "Insert into pontun set karfa=@karfa, audkenni=@auðkenni, staddur='lestrarsalur', sid=@sid, skjalamyndari=@skjalamyndari, afhar_nr=@arhar_nr, heiti=@heiti, timabil=@timabil, yfirlit_innihald=@innihald, skilyrði_aðgengi=@adgengi, tekkad=@tekkad";

                // Keyrir skipanirnar
                dbCmd.ExecuteNonQuery();

            }

            dbCon.Dispose();
            dbCmd.Dispose();
        }

        /// <summary>
        /// Inserts a pontun row built only from caller-supplied text, not from a catalogue record,
        /// with tekkad fixed at 1. With bBid false the row takes the table's default stada and the
        /// method returns false. With bBid true stada is 'Bið' and it returns true. No row-count
        /// limit is applied on either path.
        /// </summary>
        public bool setjaIkorfuInnraOskrad(int sid, string auðkenni, int iKarfa, string strNotandi, string strHeiti, string strSkjalamyndari, string strAfhar_nr, string strTimabil, string strStaddur, 
            string strSkiladagur, bool bBid)
        {
            bool bPorntunInn = false;
            int fjoldiIKorfu = fjoldiIkorfu();

            if (!bBid)
            {
                
                // iKarfa and sid are formatted into the text as integers, while the free-text
                // values travel as parameters.
                string sql = string.Format("Insert into pontun (karfa, audkenni, staddur, sid, heiti, skjalamyndari, afhar_nr, timabil, tekkad) VALUES({0}, @audkenni, @staddur, {1}, @heiti, @skjalamyndari, @afhar_nr, @timabil, 1);", iKarfa, sid);
                MySqlHelper.ExecuteNonQuery(cTenging.sækjaTengiStrengInnra(strNotandi), sql, new MySqlParameter("@audkenni", auðkenni), new MySqlParameter("@staddur", strStaddur), new MySqlParameter("@heiti", strHeiti), new MySqlParameter("@skjalamyndari", strSkjalamyndari), new MySqlParameter("@afhar_nr", strAfhar_nr), new MySqlParameter("@timabil", strTimabil));

                
            }
            else
            {
                // The 'Bið' literal enters through the {2} placeholder, giving stada = 'Bið' in
                // the VALUES list.
                string sql = string.Format("Insert into pontun (karfa, audkenni, staddur, sid, heiti, skjalamyndari, afhar_nr, timabil, stada, tekkad) VALUES({0}, @audkenni, @staddur, {1}, @heiti, @skjalamyndari, @afhar_nr, @timabil, '{2}', 1);", iKarfa, sid, "Bið");
                MySqlHelper.ExecuteNonQuery(cTenging.sækjaTengiStrengInnra(strNotandi), sql, new MySqlParameter("@audkenni", auðkenni), new MySqlParameter("@staddur", strStaddur), new MySqlParameter("@heiti", strHeiti), new MySqlParameter("@skjalamyndari", strSkjalamyndari), new MySqlParameter("@afhar_nr", strAfhar_nr), new MySqlParameter("@timabil", strTimabil));
                bPorntunInn = true;
                    
            }

            return bPorntunInn;
        }

        /// <summary>
        /// Counts pontun rows with exactly this audkenni, in any karfa, whose stada is neither
        /// 'lokið' nor 'Hætt'. A row whose stada is NULL is not counted, because NULL compared with
        /// != yields NULL and fails the WHERE.
        /// </summary>
        public static int fjoldiOlokid(string strAudkenni)
        {
            string sql = "SELECT Count(*) FROM pontun p where audkenni = @audkenni and stada != 'lokið' and stada != 'Hætt';";
            return Convert.ToInt32(MySqlHelper.ExecuteScalar(cTenging.sækjaTengiStreng(), sql, new MySqlParameter("@audkenni", strAudkenni)));
        }

        /// <summary>
        /// Writes a pontun row with an explicit id using REPLACE. When a row with the same primary
        /// or unique key exists, MySQL deletes it and inserts the new one. Columns not listed here,
        /// such as the other date and user columns and skiladagur, then take their defaults instead
        /// of keeping old values. The row always gets stada 'Skoðun'.
        /// </summary>
        public static void setjaIkorfuInnraTekiðUt(int iSid, int id, string auðkenni, int iKarfa, string strStaddur, string strNotandi, string strInnihald, string strHeiti, string strAfhAr, string strTimabil)
        {

            // The placeholder order differs from the argument order: {1} is id, {0} is iKarfa and
            // {2} is iSid, matching the column list id, karfa, …, sid.
            string sql = string.Format("Replace into pontun (id, karfa, audkenni, staddur, stada, sid, yfirlit_innihald, heiti, afhar_nr, timabil) VALUES({1},{0}, @audkenni, @staddur, 'Skoðun', {2}, @innihald, @heiti, @afhar_nr, @timabil);", iKarfa, id, iSid);

            MySqlHelper.ExecuteNonQuery(cTenging.sækjaTengiStrengInnra(strNotandi), sql, new MySqlParameter("@audkenni", auðkenni), new MySqlParameter("@staddur", strStaddur), new MySqlParameter("@innihald", strInnihald), new MySqlParameter("@heiti", strHeiti), new MySqlParameter("@afhar_nr", strAfhAr), new MySqlParameter("@timabil", strTimabil));
            
        }

        /// <summary>
        /// Moves every pontun row whose audkenni starts with auðkenni to staddur strStaddur, across
        /// all karfa. The match is a prefix LIKE, so X-1 also updates X-1-2 and X-10, and any % or
        /// _ inside auðkenni acts as a wildcard.
        /// </summary>
        public static void skiptaUmStad(string auðkenni, string strStaddur, string strNotandi)
        {

            string sql = "update pontun set staddur = @staddur where audkenni like concat(@audkenni, '%')";

            MySqlHelper.ExecuteNonQuery(cTenging.sækjaTengiStrengInnra(strNotandi), sql, new MySqlParameter("@staddur", strStaddur), new MySqlParameter("@audkenni", auðkenni));

        }

        /// <summary>
        /// Deletes the pontun row for exactly this audkenni in karfa iKarfa on the inner
        /// connection. Rows with the same audkenni in other karfa, and longer audkenni that begin
        /// with it, are not touched.
        /// </summary>
        public static void eyðaÚtÖskju(string auðkenni, int iKarfa, string strNotandi)
        {

            string sql = string.Format("DELETE FROM pontun where audkenni = @audkenni and karfa = {0};", iKarfa);

            MySqlHelper.ExecuteNonQuery(cTenging.sækjaTengiStrengInnra(strNotandi), sql, new MySqlParameter("@audkenni", auðkenni));
        }



        /// <summary>
        /// Uses this instance's idKarfa, so the int constructor, nyKarfa or skraKorfuInnriVefur
        /// must have set it first.
        /// </summary>
        public void eydaUrKorfu(string auðkenni)
        {
            eydaUrKorfu(auðkenni, idKarfa);
        }

        /// <summary>
        /// Deletes the exact audkenni from the given karfa on the web connection. The karfa number
        /// is written as a quoted value in the SQL, and MySQL converts it when comparing.
        /// </summary>
        public void eydaUrKorfu(string auðkenni, int karfa)
        {
            string sql = string.Format("delete from pontun where karfa = '{0}' AND audkenni = @audkenni;", karfa);
            MySqlHelper.ExecuteNonQuery(Properties.Settings.Default.connStrVef, sql, new MySqlParameter("@audkenni", auðkenni));



        }

        /// <summary>
        /// Marks one karfa row 'Lokið' on the web connection and stamps dagslokid with sysdate().
        /// The {0} placeholder inserts sysdate() as a function call, so the server evaluates it.
        /// uppFæraStöðuPöntunar(string) runs the same statement.
        /// </summary>
        public static void korfuLokid(string id)
        {
            string sql = string.Format("update karfa SET stada = 'Lokið', dagslokid = {0} WHERE karfa = @karfa;", "sysdate()");
            MySqlHelper.ExecuteNonQuery(Properties.Settings.Default.connStrVef, sql, new MySqlParameter("@karfa", id));
        }

        /// <summary>
        /// Moves the pontun rows of karfa iKarfa whose audkenni starts with strAuðkenni one stage
        /// back; strStada is their current stada. Óafgreitt goes to Móttekið, Útlán to Óafgreitt,
        /// Ófrágengið to Útlán and Lokið to Ófrágengið. Each step nulls the date and user columns
        /// that stadaPontunBreytt filled going forward; for example, undoing Útlán clears
        /// dags_lanad and hver_lanadi.
        /// </summary>
        public static void stadaAfturKollud(string strAuðkenni, int iKarfa, string strStada, string strNotandi)
        {
            string sql = string.Empty;

            // The string "null" fills {3} and {4} and lands in the SQL unquoted, so the columns
            // become SQL NULL, not the text null.
            if (strStada == "Óafgreitt")
            {
                sql = string.Format("update pontun p set stada = '{0}', dags_sott = {3}, hver_sotti = {4} where audkenni like concat(@audkenni, '%') and karfa = {2};", "Móttekið", strAuðkenni, iKarfa, "null", "null");
            }

            if (strStada == "Útlán")
            {
                sql = string.Format("update pontun p set stada = '{0}', dags_lanad = {3}, hver_lanadi = {4} where audkenni like concat(@audkenni, '%') and karfa = {2};", "Óafgreitt", strAuðkenni, iKarfa, "null", "null");
            }

            if (strStada == "Ófrágengið")
            {
                sql = string.Format("update pontun p set stada = '{0}', dags_skilad= {3}, hver_tok = {4} where audkenni like concat(@audkenni, '%') and karfa = {2};", "Útlán", strAuðkenni, iKarfa, "null", "null");
            }

            // Reopening a finished row also returns the karfa to 'Virk' with dagslokid NULL. This
            // mirrors stadaPontunBreytt, which closes the karfa once no open rows remain. The call
            // runs before the pontun update below.
            if (strStada == "Lokið")
            {
                sql = string.Format("update pontun p set stada = '{0}', dags_lokid= {3}, hver_lauk = {4} where audkenni like concat(@audkenni, '%') and karfa = {2};", "Ófrágengið", strAuðkenni, iKarfa, "null", "null");
                endurVirkjaKorfu(iKarfa, strNotandi);
            }

            // Any strStada other than the four handled above leaves sql as an empty string, which
            // is still passed to ExecuteNonQuery.
            MySqlHelper.ExecuteNonQuery(cTenging.sækjaTengiStrengInnra(strNotandi), sql, new MySqlParameter("@audkenni", strAuðkenni));

        }
        /// <summary>
        /// Moves the pontun rows of karfa iKarfa whose audkenni starts with strAuðkenni to the new
        /// stada strStada. It stamps the matching date column with sysdate() and the user column
        /// with strNotandi. strVarStada is the previous stada and changes which columns are stamped
        /// for Óafgreitt and Skoðun. For Lokið, the karfa itself is closed once no open rows
        /// remain.
        /// </summary>
        public static void stadaPontunBreytt(string strAuðkenni, int iKarfa, string strStada, string strVarStada, string strNotandi, string strSkilaDagur)
        {
            string sql = string.Empty;
            // One parameter array serves every branch. A statement that does not mention
            // @skiladagur or @notandi ignores that parameter.
            MySqlParameter[] breytur = { new MySqlParameter("@audkenni", strAuðkenni), new MySqlParameter("@notandi", strNotandi), new MySqlParameter("@skiladagur", strSkilaDagur) };

            if (strStada == "Móttekið")
            {
                sql = string.Format("update pontun p set stada = '{0}', dags_sott = {3}, hver_sotti = @notandi where audkenni like concat(@audkenni, '%') and karfa = {2};", strStada, strAuðkenni, iKarfa, "sysdate()", strNotandi);
            }

            if (strStada == "Óafgreitt")
            {
                // Coming from Skoðun stamps dags_skodad and hver_skodadi. From any other state,
                // Óafgreitt stamps dags_sott and hver_sotti, the same pair that Móttekið uses.
                if (strVarStada == "Skoðun")
                {
                    sql = string.Format("update pontun p set stada = '{0}', dags_skodad = {3}, hver_skodadi = @notandi where audkenni like concat(@audkenni, '%') and karfa = {2};", strStada, strAuðkenni, iKarfa, "sysdate()", strNotandi);
                }
                else
                {
                    sql = string.Format("update pontun p set stada = '{0}', dags_sott = {3}, hver_sotti = @notandi where audkenni like concat(@audkenni, '%') and karfa = {2};", strStada, strAuðkenni, iKarfa, "sysdate()", strNotandi);
                }
            }

            if (strStada == "Skoðun")
            {
                // When rows go straight from Móttekið to Skoðun, dags_sott and hver_sotti are
                // stamped as well, with the same time and user as dags_skodun and hver_sendi. That
                // way the skipped step still gets values.
                if (strVarStada != "Móttekið")
                {
                    sql = string.Format("update pontun p set stada = '{0}', dags_skodun = {3}, hver_sendi = @notandi where audkenni like concat(@audkenni, '%') and karfa = {2};", strStada, strAuðkenni, iKarfa, "sysdate()", strNotandi);
                }
                else
                {
                    sql = string.Format("update pontun p set stada = '{0}', dags_skodun = {3}, hver_sendi = @notandi, dags_sott = {3}, hver_sotti = @notandi where audkenni like concat(@audkenni, '%') and karfa = {2};", strStada, strAuðkenni, iKarfa, "sysdate()", strNotandi);
                }
            }

            if (strStada == "Útlán")
            {
                // skiladagur is passed as text through @skiladagur and MySQL converts it on
                // assignment, so its format must be one the column accepts.
                sql = string.Format("update pontun p set stada = '{0}', dags_lanad = {3}, hver_lanadi = @notandi,skiladagur = @skiladagur where audkenni like concat(@audkenni, '%') and karfa = {2};", strStada, strAuðkenni, iKarfa, "sysdate()", strNotandi, strSkilaDagur);
            }

            if (strStada == "Ófrágengið")
            {
                sql = string.Format("update pontun p set stada = '{0}', dags_skilad = {3}, hver_tok = @notandi where audkenni like concat(@audkenni, '%') and karfa = {2};", strStada, strAuðkenni, iKarfa, "sysdate()", strNotandi);
            }

            if (strStada == "Ófrágengið")
            {
                sql = string.Format("update pontun p set stada = '{0}', dags_skilad = {3}, hver_tok = @notandi where audkenni like concat(@audkenni, '%') and karfa = {2};", strStada, strAuðkenni, iKarfa, "sysdate()", strNotandi);
            }

            // Bið and Hætt both stamp dags_lokid and hver_tok, which leaves hver_lauk to Lokið
            // alone.
            if (strStada == "Bið")
            {
                sql = string.Format("update pontun p set stada = '{0}', dags_lokid = {3}, hver_tok = @notandi where audkenni like concat(@audkenni, '%') and karfa = {2};", strStada, strAuðkenni, iKarfa, "sysdate()", strNotandi);
            }

            if (strStada == "Hætt")
            {
                sql = string.Format("update pontun p set stada = '{0}', dags_lokid = {3}, hver_tok = @notandi where audkenni like concat(@audkenni, '%') and karfa = {2};", strStada, strAuðkenni, iKarfa, "sysdate()", strNotandi);
            }

            // Lokið runs its update here rather than at the end because the open-row count that
            // follows must see these rows already changed. Otherwise they would still count as
            // open and the karfa would not close.
            if (strStada == "Lokið")
            {
                sql = string.Format("update pontun p set stada = '{0}', dags_lokid = {3}, hver_lauk = @notandi where audkenni like concat(@audkenni, '%') and karfa = {2};", strStada, strAuðkenni, iKarfa, "sysdate()", strNotandi);
                MySqlHelper.ExecuteNonQuery(cTenging.sækjaTengiStrengInnra(strNotandi), sql, breytur);
                // fjoldiLokid counts rows in the karfa that are neither lokið nor Hætt, and 0
                // means every row is finished. For example, three rows with two Lokið and one Hætt
                // give 0 and close the karfa.
                int fjoldiLokid = cKarfa.fjoldiLokid(iKarfa, strNotandi);

                if (fjoldiLokid == 0)
                {
                    uppFæraStöðuPöntunar(iKarfa, strNotandi);
                }
            }






            // Skips Lokið, whose statement already ran above; without this guard it would run
            // twice.
            if(strStada != "Lokið")
            {
                MySqlHelper.ExecuteNonQuery(cTenging.sækjaTengiStrengInnra(strNotandi), sql, breytur);
            }
           

        }

        /// <summary>
        /// Counts the rows of karfa iKarfa that are still open, meaning stada is neither 'lokið'
        /// nor 'Hætt'. Rows with a NULL stada are left out, because the != comparisons yield NULL
        /// for them.
        /// </summary>
        public static int fjoldiLokid(int iKarfa, string strNotandi)
        {
            string sql = string.Format("SELECT count(*) FROM pontun p where stada != 'lokið' and stada != 'Hætt' and karfa = {0};", iKarfa);
            return Convert.ToInt32(MySqlHelper.ExecuteScalar(cTenging.sækjaTengiStrengInnra(strNotandi), sql));
        }

        /// <summary>
        /// Reassigns karfa iKarfa by overwriting both nafn and notandi. strUser only chooses the
        /// inner connection.
        /// </summary>
        public static void breytaLanthega(int iKarfa, string strNafn, string strNotandi, string strUser)
        {
             string sql = string.Format("update karfa SET nafn = @nafn, notandi = @notandi WHERE karfa = {0};", iKarfa);
            MySqlHelper.ExecuteNonQuery(cTenging.sækjaTengiStrengInnra(strUser), sql, new MySqlParameter("@nafn", strNafn), new MySqlParameter("@notandi", strNotandi));
        }

        /// <summary>
        /// Closes karfa iKarfa on the inner connection by setting stada 'Lokið' and dagslokid =
        /// sysdate(). stadaPontunBreytt calls it once no open pontun rows remain.
        /// </summary>
        public static void uppFæraStöðuPöntunar(int iKarfa, string strNotandi)
        {
            string sql = string.Format("update karfa SET stada = 'Lokið', dagslokid = {0} WHERE karfa = {1};", "sysdate()", iKarfa);
            MySqlHelper.ExecuteNonQuery(cTenging.sækjaTengiStrengInnra(strNotandi), sql);

        }

        /// <summary>
        /// Reopens karfa iKarfa: stada goes back to 'Virk' and dagslokid becomes SQL NULL through
        /// the {1} argument. stadaAfturKollud calls it when a Lokið row is reopened.
        /// </summary>
        public static void endurVirkjaKorfu(int iKarfa, string strNotandi)
        {
            string sql = string.Format("update karfa SET stada = 'Virk', dagslokid = {1} WHERE karfa = {2};", "sysdate()", "null", iKarfa);
            MySqlHelper.ExecuteNonQuery(cTenging.sækjaTengiStrengInnra(strNotandi), sql);

        }

        /// <summary>
        /// Overwrites the athugasemdir text of one karfa, passing the text as a parameter.
        /// </summary>
        public static void uppFæraAthugasemdirKorfu(int iKarfa, string strAthugasemd, string strNotandi)
        {
            string sql = string.Format("update karfa SET athugasemdir = @athugasemd WHERE karfa = {0};", iKarfa);
            MySqlHelper.ExecuteNonQuery(cTenging.sækjaTengiStrengInnra(strNotandi), sql, new MySqlParameter("@athugasemd", strAthugasemd));

        }

        /// <summary>
        /// Writes the address to every karfa row whose notandi is strKennitala, so older karfa rows
        /// of the same owner change too.
        /// </summary>
        public static void uppFæraHeimilisfangKorfu(string strKennitala, string strHeimilisfang, string strNotandi)
        {
            string sql = "update karfa SET heimilisfang = @heimilisfang WHERE notandi = @kennitala;";
            MySqlHelper.ExecuteNonQuery(cTenging.sækjaTengiStrengInnra(strNotandi), sql, new MySqlParameter("@heimilisfang", strHeimilisfang), new MySqlParameter("@kennitala", strKennitala));
        }

        /// <summary>
        /// Sets skiladagur on the pontun row with exactly this audkenni in karfa iKarfa. Unlike the
        /// stada methods, it does not use a prefix match.
        /// </summary>
        public static void uppSkiladag(int iKarfa, string strAuðkenni, string strSkiladagur, string strNotandi)
        {
            string sql = string.Format("update pontun SET skiladagur = @skiladagur WHERE karfa = '{0}' AND audkenni = @audkenni;", iKarfa);
            MySqlHelper.ExecuteNonQuery(cTenging.sækjaTengiStrengInnra(strNotandi), sql, new MySqlParameter("@skiladagur", strSkiladagur), new MySqlParameter("@audkenni", strAuðkenni));
        }

        /// <summary>
        /// Web-connection counterpart of uppFæraStöðuPöntunar(int): the same update, with the karfa
        /// number passed as a string parameter.
        /// </summary>
        public static void uppFæraStöðuPöntunar(string id)
        {
            string sql = string.Format("update karfa SET stada = 'Lokið', dagslokid = {0} WHERE karfa = @karfa;", "sysdate()");
            MySqlHelper.ExecuteNonQuery(Properties.Settings.Default.connStrVef, sql, new MySqlParameter("@karfa", id));
        }

        /// <summary>
        /// Web-connection reopen matching endurVirkjaKorfu: stada 'Virk' and dagslokid NULL.
        /// </summary>
        public static void korfuEndurVirk(string id)
        {
            string sql = string.Format("update karfa SET stada = 'Virk', dagslokid = {0} WHERE karfa = @karfa;", "null");
            MySqlHelper.ExecuteNonQuery(Properties.Settings.Default.connStrVef, sql, new MySqlParameter("@karfa", id));
        }

        /// <summary>
        /// Counts all pontun rows of idKarfa on the web connection, in any stada. setjaIkorfu and
        /// setjaIkorfuInnra compare the result with 5.
        /// </summary>
        public int fjoldiIkorfu()
        {
            string sql = string.Format("Select Count(*) from pontun where karfa = '{0}';", idKarfa);
            return Convert.ToInt32(MySqlHelper.ExecuteScalar(Properties.Settings.Default.connStrVef, sql));
        }

        //Sækja allar pantanir notenda
        public static DataTable saekjaKorfu(string notandi)
        {
            string strSql = 
                @"SELECT karfa as Karfa, audkenni as Audkenni
                FROM pontun
                WHERE karfa in(SELECT karfa FROM karfa WHERE notandi = @notandi);";

            var ds = new DataTable();
            MySqlDataReader reader = MySql.Data.MySqlClient.MySqlHelper.ExecuteReader(Properties.Settings.Default.connStrVef, strSql, new MySqlParameter("@notandi", notandi));
            ds.Load(reader);

            return ds;

        }

        /// <summary>
        /// Returns a single audkenni column for the karfa. buaTilXml reads it through dtToString's
        /// column 0 and sendaPontunPost reads it by the name audkenni, so both the position and the
        /// name matter.
        /// </summary>
        public static DataTable saekjaKorfu(int karfa)
        {
            string strSql = string.Format(
            @"SELECT audkenni FROM `pontun` where karfa = {0};",
            karfa);
            DataTable ds = new DataTable();
            MySqlDataReader reader = MySql.Data.MySqlClient.MySqlHelper.ExecuteReader(Properties.Settings.Default.connStrVef, strSql);
            ds.Load(reader);
            return ds;
        }

        #region saekjaInnihaldKörfu

        /// <summary>
        /// Lists the rows of the karfa in stada strStada joined to their karfa row, ordered by
        /// karfa descending and then by audkenni. For strStada "Lokið", rows in 'Hætt' are included
        /// too, so finished and stopped rows appear together.
        /// </summary>
        public static DataTable saekjaInnihaldKorfuInnra(int karfa, string strStada, string strNotandi)
        {
            string strSql = string.Empty;
            if (strStada == "Lokið")
            {
                // The CASE expressions choose the source by sid. For sid '0', staðsetning is the '
                // & '-joined heiti of active afhendingar_staðsetningar rows and skilyrði_aðgengi
                // is afhendingaskrá.adgangur, both keyed by the fifth dash-separated part of
                // audkenni. Otherwise they come from SF_finnaStadsetninguSkraningar and
                // skráningar. For A-B-C-D-E-F, the inner SUBSTRING_INDEX keeps A-B-C-D-E and the
                // outer keeps E.
                strSql = string.Format(
                @"SELECT p.sid as id, p.audkenni,k.karfa, k.nafn, p.heiti, p.skjalamyndari as heiti_skjalamyndara, p.afhar_nr as afhendingar_tilfærslur, k.skilabod,  ( CASE WHEN p.sid = '0' THEN (select group_concat(heiti separator ' & ') from afhendingar_staðsetningar where virk = 1 and afhending =  (SELECT SUBSTRING_INDEX(SUBSTRING_INDEX(p.audkenni,'-', 5), '-',-1)))  WHEN P.sid != '0' THEN SF_finnaStadsetninguSkraningar(p.sid) END) as staðsetning, p.staddur as staðsetning_nu, p.stada, p.yfirlit_innihald, ( CASE WHEN p.sid = '0' THEN (select adgangur from afhendingaskrá where id =  (SELECT SUBSTRING_INDEX(SUBSTRING_INDEX(p.audkenni,'-', 5), '-',-1)))  WHEN P.sid != '0' THEN (SELECT skilyrði_aðgengi from skráningar where id = p.sid) END) as skilyrði_aðgengi, p.tekkad, k.athugasemdir, p.timabil, k.dagspantad, k.skrad, k.skrad_af, p.dags_skodun, p.dags_sott, p.dags_lanad, p.dags_skilad, p.dags_lokid, skiladagur FROM `pontun` p, karfa k where k.karfa = p.karfa and p.karfa = {0} and  (p.stada = @stada or p.stada = 'Hætt') order by p.karfa  desc, p.audkenni",
                karfa);
            }
            else
            {
                strSql = string.Format(
                @"SELECT p.sid as id, p.audkenni,k.karfa, k.nafn, p.heiti, p.skjalamyndari as heiti_skjalamyndara, p.afhar_nr as afhendingar_tilfærslur, k.skilabod,  ( CASE WHEN p.sid = '0' THEN (select group_concat(heiti separator ' & ') from afhendingar_staðsetningar where virk = 1 and afhending =  (SELECT SUBSTRING_INDEX(SUBSTRING_INDEX(p.audkenni,'-', 5), '-',-1)))  WHEN P.sid != '0' THEN SF_finnaStadsetninguSkraningar(p.sid) END) as staðsetning, p.staddur as staðsetning_nu, p.stada, p.yfirlit_innihald, ( CASE WHEN p.sid = '0' THEN (select adgangur from afhendingaskrá where id =  (SELECT SUBSTRING_INDEX(SUBSTRING_INDEX(p.audkenni,'-', 5), '-',-1)))  WHEN P.sid != '0' THEN (SELECT skilyrði_aðgengi from skráningar where id = p.sid) END) as skilyrði_aðgengi, p.tekkad, k.athugasemdir, p.timabil, k.dagspantad, k.skrad, k.skrad_af, p.dags_skodun, p.dags_sott, p.dags_lanad, p.dags_skilad, p.dags_lokid, skiladagur  FROM `pontun` p, karfa k where k.karfa = p.karfa and p.karfa = {0} and p.stada = @stada  order by p.karfa  desc, p.audkenni",
                karfa);

            }
            // ExecuteDataset fills a DataSet, and its first table holds the result of the single
            // SELECT.
            var ds = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStrengInnra(strNotandi), strSql, new MySqlParameter("@stada", strStada));

            DataTable instr = new DataTable();
            instr = ds.Tables[0];

            return instr;
        }

        /// <summary>
        /// Returns only sid = 0 rows of the karfa in stada strStada, with fixed '' for staðsetning,
        /// yfirlit_innihald and skilyrði_aðgengi and 1 for tekkad. As in saekjaInnihaldKorfuInnra,
        /// "Lokið" also brings in 'Hætt' rows.
        /// </summary>
        public static DataTable saekjaInnihaldKorfuInnraOskrad(int karfa, string strStada, string strNotandi)
        {
            string strSql = string.Empty;
            if (strStada == "Lokið")
            {
                strSql = string.Format(
                @"SELECT p.id, p.audkenni,k.karfa, p.heiti, p.skjalamyndari as heiti_skjalamyndara, afhar_nr as afhendingar_tilfærslur, k.skilabod, '' as staðsetning, p.staddur as staðsetning_nu, p.stada, '' as yfirlit_innihald, '' as skilyrði_aðgengi, 1 as tekkad, k.athugasemdir, timabil as tímabil, k.dagspantad, k.skrad FROM `pontun` p, karfa k where k.karfa = p.karfa and (p.stada = @stada or p.stada = 'Hætt') and p.karfa = '{0}' and p.sid = 0 order by p.karfa",
                karfa);
            }
            else
            {
                strSql = string.Format(
                @"SELECT p.id, p.audkenni,k.karfa, p.heiti, p.skjalamyndari as heiti_skjalamyndara, afhar_nr as afhendingar_tilfærslur, k.skilabod, '' as staðsetning, p.staddur as staðsetning_nu, p.stada, '' as yfirlit_innihald, '' as skilyrði_aðgengi, 1 as tekkad, k.athugasemdir, timabil as tímabil, k.dagspantad, k.skrad FROM `pontun` p, karfa k where k.karfa = p.karfa and p.stada = @stada and p.karfa = '{0}' and p.sid = 0 order by p.karfa",
                karfa);
            }
            var ds = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStrengInnra(strNotandi), strSql, new MySqlParameter("@stada", strStada));
            DataTable instr = new DataTable();
            instr = ds.Tables[0];

            return instr;
        }

        /// <summary>
        /// Same columns as saekjaInnihaldKorfuInnraOskrad but without a stada filter, so every sid
        /// = 0 row of the karfa is returned.
        /// </summary>
        public static DataTable saekjaInnihaldKorfuInnraAlltOskrad(int karfa, string strNotandi)
        {
            string strSql = string.Empty;

            strSql = string.Format(
            @"SELECT p.id, p.audkenni,k.karfa, p.heiti, p.skjalamyndari as heiti_skjalamyndara, afhar_nr as afhendingar_tilfærslur, k.skilabod, '' as staðsetning, p.staddur as staðsetning_nu, p.stada, '' as yfirlit_innihald, '' as skilyrði_aðgengi, 1 as tekkad, k.athugasemdir, timabil as tímabil, k.dagspantad, k.skrad FROM `pontun` p, karfa k where k.karfa = p.karfa and p.karfa = '{0}' and p.sid = 0 order by p.karfa",
            karfa);

            var ds = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStrengInnra(strNotandi), strSql);
            DataTable instr = new DataTable();
            instr = ds.Tables[0];

            return instr;
        }

        /// <summary>
        /// Returns every pontun row joined to its karfa whose audkenni matches strAudkenni as a
        /// LIKE pattern, newest dagspantad first. No % is appended, so without wildcards from the
        /// caller the match is exact. SELECT * returns karfa and stada from both tables, and the
        /// DataSet fill renames the second copies karfa1 and stada1.
        /// </summary>
        public static DataTable saekjaSöguKorfuInnra(string strAudkenni, string strNotandi)
        {
            string strSql = string.Empty;

            strSql = 
            @"SELECT * FROM pontun p, karfa k where k.karfa = p.karfa and audkenni like @audkenni order by dagspantad desc";

            var ds = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStrengInnra(strNotandi), strSql, new MySqlParameter("@audkenni", strAudkenni));
            DataTable instr = new DataTable();
            instr = ds.Tables[0];

            return instr;
        }

        /// <summary>
        /// Same query as saekjaSöguKorfuInnra, run through cTenging.sækjaTengiStreng() instead of
        /// the inner connection.
        /// </summary>
        public static DataTable saekjaSöguKorfuInnraOffline(string strAudkenni, string strNotandi)
        {
            string strSql = string.Empty;

            strSql = 
            @"SELECT * FROM pontun p, karfa k where k.karfa = p.karfa and audkenni like @audkenni order by dagspantad desc";

            var ds = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStreng(), strSql, new MySqlParameter("@audkenni", strAudkenni));
            DataTable instr = new DataTable();
            instr = ds.Tables[0];

            return instr;
        }

        /// <summary>
        /// Lists skráningar rows under the audkenni prefix whose upplýsingastig is 'Örk', shaped
        /// like the karfa contents lists, with karfa 0 and empty text for skilabod, staðsetning_nu
        /// and stada. The prefix match also includes the record itself if its own level is Örk.
        /// </summary>
        public static DataTable saekjaInnihaldKorfuArkirInnra(string strAuðkenni, string strNotandi)
        {
            string strSql = 
            @"SELECT s.id, s.auðkenni, 0 as karfa, s.heiti, s.heiti_skjalamyndara, s.afhendingar_tilfærslur, '' as skilabod, SF_finnaStadsetninguSkraningar(s.ID) as staðsetning, '' as staðsetning_nu, ''  as stada, s.yfirlit_innihald, s.`skilyrði_aðgengi`, s.tekkad, s.tímabil FROM skráningar s where s.auðkenni like concat(@audkenni, '%') and upplýsingastig = 'Örk' order by s.auðkenni";

            var ds = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStrengInnra(strNotandi), strSql, new MySqlParameter("@audkenni", strAuðkenni));
            DataTable instr = new DataTable();
            instr = ds.Tables[0];

            return instr;
        }

        /// <summary>
        /// Returns the afhendingaskrá row with this id in the same column shape, with tímabil built
        /// as fra_ar-til_ar. CONCAT returns NULL when either year is NULL, so a missing year gives
        /// a NULL tímabil rather than half a value.
        /// </summary>
        public static DataTable saekjaInnihaldKorfuAfhendingInnihaldInnra(string id, string strNotandi)
        {
            string strSql = 
            @"SELECT a.id, '' as auðkenni, 0 as karfa, '' as heiti, '' as heiti_skjalamyndara, '' as afhendingar_tilfærslur, '' as skilabod, '' as staðsetning, '' as staðsetning_nu, ''  as stada, a.innihald as yfirlit_innihald,  ''  as skilyrði_aðgengi, 0 as tekkad, concat(a.fra_ar, '-', a.til_ar) as tímabil FROM afhendingaskrá a where a.id = @id";

            var ds = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStrengInnra(strNotandi), strSql, new MySqlParameter("@id", id));
            DataTable instr = new DataTable();
            instr = ds.Tables[0];

            return instr;
        }

        /// <summary>
        /// Narrow form of saekjaInnihaldKorfuArkirInnra with only heiti, yfirlit_innihald and
        /// tímabil.
        /// </summary>
        public static DataTable saekjaInnihaldKorfuArkirSkraPontun(string strAuðkenni, string strNotandi)
        {
            string strSql = 
            @"SELECT s.heiti, s.yfirlit_innihald, s.tímabil FROM skráningar s where s.auðkenni like concat(@audkenni, '%') and upplýsingastig = 'Örk' order by s.auðkenni";

            var ds = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStrengInnra(strNotandi), strSql, new MySqlParameter("@audkenni", strAuðkenni));
            DataTable instr = new DataTable();
            instr = ds.Tables[0];

            return instr;
        }

        /// <summary>
        /// Looks up afhendingaskrá by id, so the value passed in strAuðkenni must be that id, not a
        /// full audkenni.
        /// </summary>
        public static DataTable saekjaInnihaldAfhendingarSkraPontun(string strAuðkenni, string strNotandi)
        {
            string strSql = 
            @"SELECT heiti, innihald, concat(fra_ar,'-', til_ar) as tímabil FROM `afhendingaskrá` a where id = @id;";

            var ds = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStrengInnra(strNotandi), strSql, new MySqlParameter("@id", strAuðkenni));
            DataTable instr = new DataTable();
            instr = ds.Tables[0];

            return instr;
        }

        /// <summary>
        /// All rows of one karfa in every stada. Unlike the other contents queries, it takes
        /// staðsetning from SF_finnaStadsetninguSkraningar for every row, sid 0 included, while
        /// skilyrði_aðgengi still switches on sid.
        /// </summary>
        public static DataTable saekjaInnihaldKorfuInnraAllt(int karfa, string strNotandi)
        {
            string strSql = string.Empty;

            strSql = string.Format(
            @"SELECT p.sid as id, p.audkenni,k.karfa, k.nafn, p.heiti, p.skjalamyndari as heiti_skjalamyndara, p.afhar_nr as afhendingar_tilfærslur, k.skilabod, SF_finnaStadsetninguSkraningar(p.sid) as staðsetning, p.staddur as staðsetning_nu, p.stada, p.yfirlit_innihald, ( CASE WHEN p.sid = '0' THEN (select adgangur from afhendingaskrá where id =  (SELECT SUBSTRING_INDEX(SUBSTRING_INDEX(p.audkenni,'-', 5), '-',-1)))  WHEN P.sid != '0' THEN (SELECT skilyrði_aðgengi from skráningar where id = p.sid) END) as skilyrði_aðgengi, p.tekkad, k.athugasemdir, p.timabil, k.dagspantad, k.skrad, k.skrad_af, p.dags_skodun, p.dags_sott, p.dags_lanad, p.dags_skilad, p.dags_lokid, skiladagur  FROM `pontun` p, karfa k where k.karfa = p.karfa and p.karfa = {0} order by p.karfa  desc, p.audkenni",
            karfa);

            var ds = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStrengInnra(strNotandi), strSql);

            DataTable instr = new DataTable();
            instr = ds.Tables[0];

            return instr;
        }

        /// <summary>
        /// Rows of every karfa in stada strStada, plus 'Hætt' when strStada is "Lokið", with the
        /// same columns as saekjaInnihaldKorfuInnra. The connection comes from a fixed argument to
        /// sækjaTengiStrengInnra.
        /// </summary>
        public static DataTable saekjaInnihaldKorfuInnraAllt(string strStada, string strNotandi)
        {
            string strSql = string.Empty;
            if (strStada != "Lokið")
            {
                strSql = 
            @"SELECT p.sid as id, p.audkenni,k.karfa, k.nafn, p.heiti, p.skjalamyndari AS heiti_skjalamyndara, p.afhar_nr as afhendingar_tilfærslur, k.skilabod,  ( CASE WHEN p.sid = '0' THEN (select group_concat(heiti separator ' & ') from afhendingar_staðsetningar where virk = 1 and afhending =  (SELECT SUBSTRING_INDEX(SUBSTRING_INDEX(p.audkenni,'-', 5), '-',-1)))  WHEN P.sid != '0' THEN SF_finnaStadsetninguSkraningar(p.sid) END) as staðsetning, p.staddur as staðsetning_nu, p.stada, p.yfirlit_innihald,  ( CASE WHEN p.sid = '0' THEN (select adgangur from afhendingaskrá where id =  (SELECT SUBSTRING_INDEX(SUBSTRING_INDEX(p.audkenni,'-', 5), '-',-1)))  WHEN P.sid != '0' THEN (SELECT skilyrði_aðgengi from skráningar where id = p.sid) END) as skilyrði_aðgengi, p.tekkad, k.athugasemdir, p.timabil, k.dagspantad, k.skrad, k.skrad_af, p.dags_skodun, p.dags_sott, p.dags_lanad, p.dags_skilad, p.dags_lokid, skiladagur  FROM `pontun` p, karfa k where k.karfa = p.karfa and  p.stada = @stada order by p.karfa desc, p.audkenni";
            }
            else
            {
                strSql = 
            @"SELECT p.sid as id, p.audkenni,k.karfa, k.nafn, p.heiti, p.skjalamyndari AS heiti_skjalamyndara, p.afhar_nr as afhendingar_tilfærslur, k.skilabod,  ( CASE WHEN p.sid = '0' THEN (select group_concat(heiti separator ' & ') from afhendingar_staðsetningar where virk = 1 and afhending =  (SELECT SUBSTRING_INDEX(SUBSTRING_INDEX(p.audkenni,'-', 5), '-',-1)))  WHEN P.sid != '0' THEN SF_finnaStadsetninguSkraningar(p.sid) END) as staðsetning, p.staddur as staðsetning_nu, p.stada, p.yfirlit_innihald, ( CASE WHEN p.sid = '0' THEN (select adgangur from afhendingaskrá where id =  (SELECT SUBSTRING_INDEX(SUBSTRING_INDEX(p.audkenni,'-', 5), '-',-1)))  WHEN P.sid != '0' THEN (SELECT skilyrði_aðgengi from skráningar where id = p.sid) END) as skilyrði_aðgengi, p.tekkad, k.athugasemdir, p.timabil, k.dagspantad, k.skrad, k.skrad_af, p.dags_skodun, p.dags_sott, p.dags_lanad, p.dags_skilad, p.dags_lokid, skiladagur  FROM `pontun` p, karfa k where k.karfa = p.karfa and  (p.stada = @stada or p.stada = 'Hætt') order by p.karfa  desc, p.audkenni";
            }
            var ds = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStrengInnra("0000000000"), strSql, new MySqlParameter("@stada", strStada));

            DataTable instr = new DataTable();
            instr = ds.Tables[0];

            return instr;
        }

        /// <summary>
        /// Pages through rows of every karfa in exactly stada strStada, ordered by karfa ascending.
        /// LIMIT offset,count makes iPage a row offset, not a page number: iPage 20 with iPageNum
        /// 10 returns rows 21 to 30. Unlike the "Lokið" branches nearby, 'Hætt' rows are not added
        /// here.
        /// </summary>
        public static DataTable saekjaInnihaldKorfuInnraAlltLokid(string strStada, string strNotandi, int iPage, int iPageNum)
        {
            string strSql = string.Empty;

            strSql = string.Format(
                @"SELECT p.sid as id, p.audkenni,k.karfa, k.nafn, p.heiti, p.skjalamyndari AS heiti_skjalamyndara, p.afhar_nr as afhendingar_tilfærslur, k.skilabod, SF_finnaStadsetninguSkraningar(p.sid) as staðsetning, p.staddur as staðsetning_nu, p.stada, p.yfirlit_innihald, p.`skilyrði_aðgengi`, p.tekkad, k.athugasemdir, p.timabil, k.dagspantad, k.skrad, k.skrad_af, p.dags_skodun, p.dags_sott, p.dags_lanad, p.dags_skilad, p.dags_lokid, skiladagur  FROM `pontun` p, karfa k where k.karfa = p.karfa and  p.stada = @stada order by p.karfa, p.audkenni limit {0},{1}",
                iPage, iPageNum);
            var ds = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStrengInnra("0000000000"), strSql, new MySqlParameter("@stada", strStada));

            DataTable instr = new DataTable();
            instr = ds.Tables[0];

            return instr;
        }

        /// <summary>
        /// sid = 0 rows of every karfa in strStada. Here timabil is returned under the name
        /// yfirlit_innihald and tímabil is blank, the reverse of the per-karfa versions, so a
        /// caller reading tímabil gets ''.
        /// </summary>
        public static DataTable saekjaInnihaldKorfuInnraAlltOskrad(string strStada, string strNotandi)
        {
            string strSql = string.Empty;
            if (strStada != "Lokið")
            {
                strSql = 
                @"SELECT p.id, p.audkenni,k.karfa, p.heiti, p.skjalamyndari as heiti_skjalamyndara, afhar_nr as afhendingar_tilfærslur, k.skilabod, '' as staðsetning, p.staddur as staðsetning_nu, p.stada, timabil as yfirlit_innihald, '' as skilyrði_aðgengi, 1 as tekkad, k.athugasemdir, '' as tímabil, k.dagspantad, k.skrad FROM `pontun` p, karfa k where k.karfa = p.karfa and p.stada = @stada and p.sid = 0 order by p.karfa  desc";
            }
            else
            {
                strSql = 
                @"SELECT p.id, p.audkenni,k.karfa, p.heiti, p.skjalamyndari as heiti_skjalamyndara, afhar_nr as afhendingar_tilfærslur, k.skilabod, '' as staðsetning, p.staddur as staðsetning_nu, p.stada, timabil as yfirlit_innihald, '' as skilyrði_aðgengi, 1 as tekkad, k.athugasemdir, '' as tímabil, k.dagspantad, k.skrad FROM `pontun` p, karfa k where k.karfa = p.karfa and (p.stada = @stada or p.stada = 'Hætt') and p.sid = 0 order by p.karfa  desc";
            }
            var ds = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStrengInnra(strNotandi), strSql, new MySqlParameter("@stada", strStada));

            DataTable instr = new DataTable();
            instr = ds.Tables[0];

            return instr;
        }


        /// <summary>
        /// Returns rows in any karfa that hold exactly strAuðkenni and whose stada is not Bið,
        /// Lokið or Hætt. An empty result means no such open row exists.
        /// </summary>
        public static DataTable saekjaErKassiIpontun(string strAuðkenni, int iKarfa, string strNotandi)
        {
            string sql = 
                "SELECT * FROM pontun p where audkenni = @audkenni and p.stada != 'Bið' and p.stada != 'Lokið' and p.stada != 'Hætt';";
            DataTable karfaTable = new DataTable();
            MySqlDataReader reader = MySql.Data.MySqlClient.MySqlHelper.ExecuteReader(cTenging.sækjaTengiStrengInnra(strNotandi), sql, new MySqlParameter("@audkenni", strAuðkenni));
            karfaTable.Load(reader);
            return karfaTable;
        }

        #endregion

        /// <summary>
        /// Like saekjaErKassiIpontun but with a prefix match and the karfa columns joined in, so it
        /// also finds open rows whose audkenni begins with strAuðkenni.
        /// </summary>
        public static DataTable saekjaPöntunKassa(string strAuðkenni, string strNotandi)
        {
            string sql = 
                "SELECT * FROM pontun p, karfa k where p.karfa = k.karfa and  audkenni like concat(@audkenni, '%') and p.stada != 'Bið' and p.stada != 'Lokið' and p.stada != 'Hætt';";
            DataTable karfaTable = new DataTable();
            MySqlDataReader reader = MySql.Data.MySqlClient.MySqlHelper.ExecuteReader(cTenging.sækjaTengiStrengInnra(strNotandi), sql, new MySqlParameter("@audkenni", strAuðkenni));
            karfaTable.Load(reader);
            return karfaTable;
        }

        /// <summary>
        /// All open rows across every karfa, excluding Bið, Lokið and hætt, read from the
        /// schema-qualified `geymsluskrá`.pontun.
        /// </summary>
        public static DataTable saekjaVirkarPantanir(string strNotandi)
        {
            string strSql = "SELECT karfa, stada, audkenni, skjalamyndari, heiti, staddur FROM `geymsluskrá`.pontun p where stada != 'Bið' and stada != 'Lokið' and stada != 'hætt';";
                
            var ds = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStrengInnra(strNotandi), strSql);

            DataTable instr = new DataTable();
            instr = ds.Tables[0];

            return instr;
        }

        /// <summary>
        /// Open rows of karfa owned by strEigandi. Unlike saekjaVirkarPantanir it keeps Bið rows,
        /// excluding only Lokið and hætt; strNotandi only chooses the connection.
        /// </summary>
        public static DataTable saekjaVirkarPantanirNotanda(string strNotandi, string strEigandi)
        {
            string strSql = "SELECT p.karfa, p.stada, p.audkenni, p.skjalamyndari, p.heiti FROM pontun p, karfa K where p.karfa = k.karfa AND  p.stada != 'Lokið' and p.stada != 'hætt' AND k.notandi = @eigandi";

            var ds = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStrengInnra(strNotandi), strSql, new MySqlParameter("@eigandi", strEigandi));

            DataTable instr = new DataTable();
            instr = ds.Tables[0];

            return instr;
        }

        /// <summary>
        /// Joins karfa, pontun, skráningar and skjalamyndarar with inner joins. A pontun row whose
        /// audkenni has no skráningar match, or whose skráningar row has no skjalamyndari match, is
        /// left out.
        /// </summary>
        public static DataTable saekjaKorfuInfo(int karfa)
        {
            string strSql = string.Format(
            @"SELECT p.audkenni, s.yfirlit_innihald, sk.heiti, k.skilabod FROM `geymsluskrá`.karfa k, pontun p, skráningar s, skjalamyndarar sk   where k.karfa = p.karfa and p.audkenni = s.auðkenni and sk.id = s.skjalamyndari and  k.karfa = {0};",
            karfa);

            DataTable table = new DataTable();
            MySqlDataReader reader = MySql.Data.MySqlClient.MySqlHelper.ExecuteReader(Properties.Settings.Default.connStrVef, strSql);
            table.Load(reader);

            return table;
        }

        /// <summary>
        /// Returns the audkenni that khlutir holds for notandi, with no ORDER BY.
        /// </summary>
        public static DataTable saekjaItemLista(string notandi)
        {
            string strSql = 
            @"SELECT audkenni FROM khlutir WHERE notandi = @notandi;";
            MySqlDataReader reader = MySql.Data.MySqlClient.MySqlHelper.ExecuteReader(Properties.Settings.Default.connStrVef, strSql, new MySqlParameter("@notandi", notandi));
            var ds = new DataTable();

            ds.Load(reader);

            return ds;
        }

        /// <summary>
        /// Returns the number of the owner's 'Virk' karfa in vorslustofnun, read on the web
        /// connection. With no row, ExecuteScalar returns null and Convert.ToInt32 turns that into
        /// 0. With several rows the first one returned is used, and no ORDER BY fixes which one
        /// that is.
        /// </summary>
        public static int saekjaVirkaKorfu(string notandi, int vorslustofnun)
        {
            string strSql = string.Format(
                @"SELECT karfa FROM karfa WHERE notandi = @notandi AND stada = 'Virk' AND vorslustofnun = {0};",
                vorslustofnun);

            return Convert.ToInt32(MySqlHelper.ExecuteScalar(Properties.Settings.Default.connStrVef, strSql, new MySqlParameter("@notandi", notandi)));
        }

        /// <summary>
        /// Inner-connection variant that returns the largest matching 'Virk' karfa number, or 0
        /// through IFNULL when none exists. nyKarfa uses it to read back the number of the row it
        /// just inserted.
        /// </summary>
        public static int saekjaVirkaKorfuInnra(string notandi, int vorslustofnun, string strUser)
        {
            string strSql = string.Format(
                @"SELECT IFNULL(max(karfa),0) FROM karfa WHERE notandi = @notandi AND stada = 'Virk' AND vorslustofnun = {0};",
                vorslustofnun);

            return Convert.ToInt32(MySqlHelper.ExecuteScalar(cTenging.sækjaTengiStrengInnra(strUser), strSql, new MySqlParameter("@notandi", notandi)));
        }

        /// <summary>
        /// Returns the owner's latest dagspantad as text. With no karfa row, ExecuteScalar returns
        /// null, the .ToString() call throws and the catch returns the fallback message instead. A
        /// NULL dagspantad gives DBNull instead, whose text is an empty string.
        /// </summary>
        public static string saekjaDags(string strNotandi)
        {
            string sql = 
                "SELECT dagspantad FROM karfa WHERE notandi = @notandi ORDER BY dagspantad DESC LIMIT 1;";

            string strDags = string.Empty;

            try
            {

                strDags = MySqlHelper.ExecuteScalar(Properties.Settings.Default.connStrVef, sql, new MySqlParameter("@notandi", strNotandi)).ToString();
            }
            catch (Exception)
            {
                strDags = "Notandi hefur aldrei pantað";
            }


            return strDags;
        }

        /// <summary>
        /// Returns staddur of the first pontun row with this exact audkenni, in whatever order
        /// MySQL returns rows. No row, or any query error, returns an empty string because the
        /// catch swallows the exception.
        /// </summary>
        public static string saekjaStaddur(string strNotandi, string strAuðkenni)
        {
            string sql = 
                "SELECT p.`staddur` FROM pontun p where audkenni = @audkenni;";

            string strStaddur = string.Empty;

            try
            {

                strStaddur = MySqlHelper.ExecuteScalar(cTenging.sækjaTengiStrengInnra(strNotandi), sql, new MySqlParameter("@audkenni", strAuðkenni)).ToString();
            }
            catch (Exception)
            {
  
            }


            return strStaddur;

        }


        /// <summary>
        /// Returns malanumer of the karfa. It follows the same null, exception and fallback path as
        /// saekjaDags and uses the same fallback text.
        /// </summary>
        public static string saekjaMalsnumer(string strKarfa)
        {
            string sql = 
                "SELECT malanumer FROM karfa WHERE karfa = @karfa";

            string strMalsnumer = string.Empty;

            try
            {

                strMalsnumer = MySqlHelper.ExecuteScalar(Properties.Settings.Default.connStrVef, sql, new MySqlParameter("@karfa", strKarfa)).ToString();
            }
            catch (Exception)
            {
                strMalsnumer = "Notandi hefur aldrei pantað";
            }


            return strMalsnumer;
        }

        //Notandi
        public static DataTable saekjaAllarKorfurNotanda(string notandi)
        {
            string strSql = 
               @"SELECT karfa as Karfa,stada as Stada,dagspantad as Dagssetning
            FROM karfa WHERE notandi = @notandi  ORDER BY karfa DESC;";

            DataTable ds = new DataTable();
            MySqlDataReader reader = MySql.Data.MySqlClient.MySqlHelper.ExecuteReader(Properties.Settings.Default.connStrVef, strSql, new MySqlParameter("@notandi", notandi));
            ds.Load(reader);

            return ds;
        }

        /// <summary>
        /// Joins pontun, so the result has one row per pontun row rather than per karfa. A karfa
        /// with three items appears three times, each with its own kassastada and dags_lokid beside
        /// the karfa's Stada and dagslokid. strNotandi selects the connection and notandi the
        /// owner.
        /// </summary>
        public static DataTable saekjaAllarKorfurNotandaInnra(string strNotandi, string notandi)
        {
            string strSql = 
               @"SELECT p.karfa, K.stada as Stada, p.stada as kassastada, concat(p.skjalamyndari, ' ', afhar_nr) as skjalamyndari, p.heiti, dagspantad as Dagssetning, k.dagslokid, p.dags_lokid FROM karfa k, pontun p WHERE k.karfa = p.karfa and notandi = @notandi ORDER BY karfa DESC;";

            DataTable ds = new DataTable();
            MySqlDataReader reader = MySql.Data.MySqlClient.MySqlHelper.ExecuteReader(cTenging.sækjaTengiStrengInnra(strNotandi), strSql, new MySqlParameter("@notandi", notandi));
            ds.Load(reader);

            return ds;
        }

        //Vörslustofnun
        public static DataTable saekjaAllarVirkarKorfur(int iVarsla)
        {
            string strSql = string.Format(
             @"SELECT k.karfa, k.Stada, n.nafn, k.dagspantad, k.malanumer  FROM `geymsluskrá`.karfa k, notendur n where k.notandi = n.id and k.stada = 'Virk' and k.vorslustofnun = {0} order by dagspantad desc ;"

           , iVarsla);

            DataTable ds = new DataTable();
            MySqlDataReader reader = MySql.Data.MySqlClient.MySqlHelper.ExecuteReader(Properties.Settings.Default.connStrVef, strSql);
            ds.Load(reader);

            return ds;
        }

        /// <summary>
        /// Joins skjalamyndarar, karfa, pontun, skráningar and notendur for the active karfa of
        /// vörslustofnun iVarsla. The staðsetning, stadur, afgreiddaf and dagsetning columns are
        /// constant literals, not data.
        /// </summary>
        public static DataTable saekjaUtlanaLIsta(int iVarsla, string strID)
        {
            string strSql = string.Format(
             "SELECT sk.heiti as skjalamyndari, s.heiti, p.audkenni, n.nafn, k.notandi as kennitala, 'Vantar staðsetninguna mína nógu langt?' as staðsetning, 'Vantar' as stadur, 'Vantar' as afgreiddaf, 'dags. tekið' as dagsetning FROM skjalamyndarar sk, karfa k, pontun p, skráningar s, notendur n where sk.id = s.skjalamyndari and n.id=k.notandi and s.auðkenni = p.audkenni and k.karfa = p.karfa and k.stada = 'Virk' and vorslustofnun = {0};", iVarsla);

            DataTable ds = new DataTable();
            MySqlDataReader reader = MySql.Data.MySqlClient.MySqlHelper.ExecuteReader(Properties.Settings.Default.connStrVef, strSql);
            ds.Load(reader);

            return ds;
        }

        /// <summary>
        /// Rows of every karfa whose pontun stada is not 'Lokið', joined to skráningar by audkenni.
        /// 'Hætt' rows are not excluded here, and nafn is a constant.
        /// </summary>
        public static DataTable saekjaUtlanaListaInnra(string strNotandi)
        {
            string strSql = string.Format(
             "SELECT k.dagspantad, k.notandi, s.heiti, s.auðkenni, 'vantar' as nafn, SF_finnaStadsetninguSkraningar(s.ID) as staðsetning, p.staddur, p.stada FROM karfa k, pontun p, skráningar s where p.karfa = k.karfa and p.audkenni = s.auðkenni and p.stada != 'Lokið' order by dagspantad desc");

            DataTable ds = new DataTable();
            MySqlDataReader reader = MySql.Data.MySqlClient.MySqlHelper.ExecuteReader(cTenging.sækjaTengiStrengInnra(strNotandi), strSql);
            ds.Load(reader);

            return ds;
        }

        /// <summary>
        /// Like saekjaAllarVirkarKorfur but for karfa in stada 'Lokið'.
        /// </summary>
        public static DataTable saekjaAllarKlaradarKorfur(int iVarsla)
        {
            string strSql = string.Format(
             @"SELECT k.karfa, k.Stada, n.nafn, k.dagspantad, k.malanumer  FROM `geymsluskrá`.karfa k, notendur n where k.notandi = n.id and k.stada = 'Lokið' and k.vorslustofnun = {0}  order by dagspantad desc ;"

           , iVarsla);

            DataTable ds = new DataTable();
            MySqlDataReader reader = MySql.Data.MySqlClient.MySqlHelper.ExecuteReader(Properties.Settings.Default.connStrVef, strSql);
            ds.Load(reader);
            return ds;
        }

        /// <summary>
        /// All karfa of the vörslustofnun regardless of stada, newest order date first.
        /// </summary>
        public static DataTable saekjaAllarKorfur(int iVarsla)
        {
            string strSql = string.Format(
             @"SELECT k.karfa, k.Stada, n.nafn, k.dagspantad, k.malanumer  FROM `geymsluskrá`.karfa k, notendur n where k.notandi = n.id  and k.vorslustofnun = {0}  order by dagspantad desc;"

           , iVarsla);

            DataTable ds = new DataTable();
            MySqlDataReader reader = MySql.Data.MySqlClient.MySqlHelper.ExecuteReader(Properties.Settings.Default.connStrVef, strSql);
            ds.Load(reader);

            return ds;
        }

        //Starfsmenn
        public static DataTable leitKorfur(string strKennitala, string strSafn, string strGogn, string strFra, string strTil, string strAuðkenni, string strkarfa)
        {


            string sql = "SELECT p.karfa, p.stada, k.nafn, p.skjalamyndari as heiti_skjalamyndara, p.heiti, k.dagspantad, k.skrad_af, p.audkenni FROM `geymsluskrá`.karfa k, pontun p where k.karfa = p.karfa ";
            List<MySqlParameter> breytur = new List<MySqlParameter>();

            if (strKennitala != string.Empty)
            {
                sql = sql + " and k.notandi = @kennitala ";
                breytur.Add(new MySqlParameter("@kennitala", strKennitala));
            }

            if (strSafn != string.Empty)
            {


                // skjalamyndari, heiti and audkenni are prefix matches through concat(@x, '%'),
                // while kennitala and karfa must match exactly.
                sql = sql + " and skjalamyndari like concat(@safn, '%')";
                breytur.Add(new MySqlParameter("@safn", strSafn));

            }

            if (strGogn != string.Empty)
            {


                sql = sql + " and heiti like concat(@gogn, '%')";
                breytur.Add(new MySqlParameter("@gogn", strGogn));

            }

            // The three date branches exclude each other: both ends give an inclusive range,
            // strFra alone gives a lower bound and strTil alone an upper bound. date() drops the
            // time part of dagspantad, so an order placed late on the strTil day still counts.
            if (strFra != string.Empty && strTil != string.Empty)
            {
                sql = sql + " and date (dagspantad) >= @fra and date (dagspantad) <=  @til";
                breytur.Add(new MySqlParameter("@fra", strFra));
                breytur.Add(new MySqlParameter("@til", strTil));
            }

            if (strFra != string.Empty && strTil == string.Empty)
            {
                sql = sql + " and date (dagspantad) >= @fra";
                breytur.Add(new MySqlParameter("@fra", strFra));
            }

            if (strFra == string.Empty && strTil != string.Empty)
            {
                sql = sql + " and date (dagspantad) <=  @til";
                breytur.Add(new MySqlParameter("@til", strTil));
            }

            if (strAuðkenni != string.Empty)
            {
                sql = sql + " and audkenni like concat(@audkenni, '%')";
                breytur.Add(new MySqlParameter("@audkenni", strAuðkenni));

            }

            if (strkarfa != string.Empty)
            {
                sql = sql + " and k.karfa = @karfa";
                breytur.Add(new MySqlParameter("@karfa", strkarfa));

            }
            sql = sql + " order by p.karfa desc";

            DataTable ds = new DataTable();
            // Runs on cTenging.sækjaTengiStreng(), not on the inner per-user connection.
            MySqlDataReader reader = MySql.Data.MySqlClient.MySqlHelper.ExecuteReader(cTenging.sækjaTengiStreng(), sql, breytur.ToArray());
            ds.Load(reader);

            return ds;
        }

        /// <summary>
        /// Produces one row of stada counters: for each stada, the number of distinct karfa with at
        /// least one row in it and the number of rows in it, with lokið and hætt counted together.
        /// Each column is an uncorrelated subquery, so every row of the outer FROM pontun yields
        /// identical values and DISTINCT collapses them to one row. An empty pontun gives no row.
        /// </summary>
        public static DataTable saekjaFjoldHverStadaKarfa(string strNotandi)
        {
            string strSql = string.Format(
                "SELECT distinct (SELECT count(distinct k.karfa) FROM karfa k, pontun p where p.karfa = k.karfa and p.stada = 'Móttekið') as fjoldiMot, (SELECT count(*) FROM pontun p where stada = 'Móttekið') as fjoldiKassaMott, (SELECT count(distinct k.karfa) FROM karfa k, pontun p where p.karfa = k.karfa and p.stada = 'Bið') as fjoldiBid, (SELECT count(*) FROM pontun p where stada = 'Bið') as fjoldiKassaBid, (SELECT count(distinct k.karfa) FROM karfa k, pontun p where p.karfa = k.karfa and p.stada = 'Óafgreitt') as fjoldiOafgreitt, (SELECT count(*) FROM pontun p where stada = 'Óafgreitt') as fjoldiKassaOafgreitt, (SELECT count(distinct k.karfa) FROM karfa k, pontun p where p.karfa = k.karfa and p.stada = 'Útlán') as fjoldiUtlan,(SELECT count(*) FROM pontun p where stada = 'Útlán') as fjoldiKassaUtlan, (SELECT count(distinct k.karfa) FROM karfa k, pontun p where p.karfa = k.karfa and p.stada = 'Ófrágengið') as fjoldiOfragengid, (SELECT count(*) FROM pontun p where stada = 'Ófrágengið') as fjoldiKassaOfragengid, (SELECT count(distinct k.karfa) FROM karfa k, pontun p where p.karfa = k.karfa and (p.stada = 'lokið' or p.stada = 'hætt')) as fjoldiLokid,(SELECT count(*) FROM pontun p where stada = 'Lokið' or stada ='Hætt') as fjoldiKassaLokid, (SELECT count(distinct k.karfa) FROM karfa k, pontun p where p.karfa = k.karfa and p.stada = 'skoðun') as fjoldiSkodun,(SELECT count(*) FROM pontun p where stada = 'skoðun') as fjoldiKassaSkodun FROM pontun p;");

            DataTable ds = new DataTable();
            MySqlDataReader reader = MySql.Data.MySqlClient.MySqlHelper.ExecuteReader(cTenging.sækjaTengiStrengInnra(strNotandi), strSql);
            ds.Load(reader);

            return ds;
        }

        /// <summary>
        /// One row per Bið pontun row, with all karfa columns, fjoldi as the Bið rows in that karfa
        /// and fjoldiAlls as all its rows. DISTINCT does not merge rows of the same karfa, because
        /// audkenni and staddur differ between them.
        /// </summary>
        public static DataTable saekjaAllarKorfurBidLista(string strNotandi)
        {
            string strSql = string.Format(
                "SELECT distinct k.*,(SELECT count(*) FROM pontun p where p.karfa = k.karfa and stada= 'Bið') as fjoldi, (SELECT count(*) FROM pontun p where p.karfa = k.karfa) as fjoldiAlls, p.audkenni, p.staddur FROM `geymsluskrá`.pontun p, karfa k where k.karfa = p.karfa and p.stada = 'Bið';");
            DataTable ds = new DataTable();
            MySqlDataReader reader = MySql.Data.MySqlClient.MySqlHelper.ExecuteReader(cTenging.sækjaTengiStrengInnra(strNotandi), strSql);
            ds.Load(reader);

            return ds;

        }
       


        /// <summary>
        /// Bið rows with only the owner, staddur, karfa and audkenni, one row per pontun row.
        /// </summary>
        public static DataTable saekjaAllarKorfurBid(string strNotandi)
        {
            string strSql = string.Format(
             "SELECT k.notandi, p.staddur, k.karfa, p.audkenni FROM `geymsluskrá`.pontun p, karfa k where k.karfa = p.karfa and p.stada = 'Bið';");

            DataTable instr = new DataTable();
            DataSet ds = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStrengInnra(strNotandi), strSql);
            instr = ds.Tables[0];

            return instr;


        }

        /// <summary>
        /// One row per karfa having at least one row in strStada, or in 'Hætt' when strStada is
        /// "Lokið", with counts per stada. The counts only include rows joined to a skráningar row
        /// at upplýsingastig 'Kassi'. A row whose sid matches no skráningar id can therefore put
        /// the karfa on the list without appearing in any count. fjoldiLokid counts only 'Lokið'.
        /// </summary>
        public static DataTable saekjaAllarKorfurEftirStodu(string strNotandi, string strStada)
        {
            string strSql = string.Empty;
            if (strStada != "Lokið")
            {
                strSql = 
                "SELECT distinct k.*,(SELECT count(*) FROM pontun p, skráningar s where s.id = p.sid and p.karfa =  k.karfa and s.upplýsingastig = 'Kassi' and p.stada = 'Móttekið') as fjoldiMott, (SELECT count(*) FROM pontun p, skráningar s where s.id = p.sid and p.karfa =  k.karfa and s.upplýsingastig = 'Kassi' and p.stada = 'Skoðun') as fjoldiSkodun,(SELECT count(*) FROM pontun p, skráningar s where s.id = p.sid and p.karfa =  k.karfa and s.upplýsingastig = 'Kassi' and p.stada = 'Óafgreitt') as fjoldiOafgreitt,(SELECT count(*) FROM pontun p, skráningar s where s.id = p.sid and p.karfa =  k.karfa and s.upplýsingastig = 'Kassi' and p.stada = 'Útlán') as fjoldiUtlan,(SELECT count(*) FROM pontun p, skráningar s where s.id = p.sid and p.karfa =  k.karfa and s.upplýsingastig = 'Kassi' and p.stada = 'Ófrágengið') as fjoldiOfra,(SELECT count(*) FROM pontun p, skráningar s where s.id = p.sid and p.karfa =  k.karfa and s.upplýsingastig = 'Kassi' and p.stada = 'Lokið') as fjoldiLokid,(SELECT count(*) FROM pontun p, skráningar s where s.id = p.sid and p.karfa =  k.karfa and s.upplýsingastig = 'Kassi' and p.stada = 'Bið') as fjoldiBid,(SELECT count(*) FROM pontun p, skráningar s where s.id = p.sid and p.karfa =  k.karfa and s.upplýsingastig = 'Kassi') as fjoldiAlls FROM `geymsluskrá`.pontun p, karfa k where k.karfa = p.karfa and p.stada = @stada;";
            }
            else
            {
                strSql = 
                "SELECT distinct k.*,(SELECT count(*) FROM pontun p, skráningar s where s.id = p.sid and p.karfa =  k.karfa and s.upplýsingastig = 'Kassi' and p.stada = 'Móttekið') as fjoldiMott, (SELECT count(*) FROM pontun p, skráningar s where s.id = p.sid and p.karfa =  k.karfa and s.upplýsingastig = 'Kassi' and p.stada = 'Skoðun') as fjoldiSkodun,(SELECT count(*) FROM pontun p, skráningar s where s.id = p.sid and p.karfa =  k.karfa and s.upplýsingastig = 'Kassi' and p.stada = 'Óafgreitt') as fjoldiOafgreitt,(SELECT count(*) FROM pontun p, skráningar s where s.id = p.sid and p.karfa =  k.karfa and s.upplýsingastig = 'Kassi' and p.stada = 'Útlán') as fjoldiUtlan,(SELECT count(*) FROM pontun p, skráningar s where s.id = p.sid and p.karfa =  k.karfa and s.upplýsingastig = 'Kassi' and p.stada = 'Ófrágengið') as fjoldiOfra,(SELECT count(*) FROM pontun p, skráningar s where s.id = p.sid and p.karfa =  k.karfa and s.upplýsingastig = 'Kassi' and p.stada = 'Lokið') as fjoldiLokid,(SELECT count(*) FROM pontun p, skráningar s where s.id = p.sid and p.karfa =  k.karfa and s.upplýsingastig = 'Kassi' and p.stada = 'Bið') as fjoldiBid,(SELECT count(*) FROM pontun p, skráningar s where s.id = p.sid and p.karfa =  k.karfa and s.upplýsingastig = 'Kassi') as fjoldiAlls FROM `geymsluskrá`.pontun p, karfa k where k.karfa = p.karfa and (p.stada = @stada or p.stada = 'Hætt');";
            }
            DataTable ds = new DataTable();
            // The connection comes from a fixed argument to sækjaTengiStrengInnra.
            MySqlDataReader reader = MySql.Data.MySqlClient.MySqlHelper.ExecuteReader(cTenging.sækjaTengiStrengInnra("0000000000"), strSql, new MySqlParameter("@stada", strStada));
            ds.Load(reader);

            return ds;
        }

        /// <summary>
        /// One row per karfa with at least one Óafgreitt row. fjoldi counts those rows and
        /// fjoldiAlls every row in the karfa, for example 2 of 5.
        /// </summary>
        public static DataTable saekjaAllarKorfurOafgreitt(string strNotandi)
        {
            string strSql = string.Format(
                "SELECT distinct k.*,(SELECT count(*) FROM pontun p where p.karfa = k.karfa and stada= 'Óafgreitt') as fjoldi, (SELECT count(*) FROM pontun p where p.karfa = k.karfa) as fjoldiAlls FROM `geymsluskrá`.pontun p, karfa k where k.karfa = p.karfa and p.stada = 'Óafgreitt';");
            DataTable ds = new DataTable();
            MySqlDataReader reader = MySql.Data.MySqlClient.MySqlHelper.ExecuteReader(cTenging.sækjaTengiStrengInnra(strNotandi), strSql);
            ds.Load(reader);

            return ds;
        }

        /// <summary>
        /// Same shape for Útlán, with only the fjoldi count.
        /// </summary>
        public static DataTable saekjaAllarKorfurUtlan(string strNotandi)
        {
            string strSql = string.Format(
                "SELECT distinct k.*, (SELECT count(*) FROM pontun p where p.karfa = k.karfa and stada= 'Útlán') as fjoldi FROM `geymsluskrá`.pontun p, karfa k where k.karfa = p.karfa and p.stada = 'Útlán';");

            DataTable ds = new DataTable();
            MySqlDataReader reader = MySql.Data.MySqlClient.MySqlHelper.ExecuteReader(cTenging.sækjaTengiStrengInnra(strNotandi), strSql);
            ds.Load(reader);

            return ds;
        }

        /// <summary>
        /// Same shape for Ófrágengið.
        /// </summary>
        public static DataTable saekjaAllarKorfurOfraGengið(string strNotandi)
        {
            string strSql = string.Format(
                "SELECT distinct k.*, (SELECT count(*) FROM pontun p where p.karfa = k.karfa and stada= 'Ófrágengið') as fjoldi FROM `geymsluskrá`.pontun p, karfa k where k.karfa = p.karfa and p.stada = 'Ófrágengið';");
            DataTable ds = new DataTable();
            MySqlDataReader reader = MySql.Data.MySqlClient.MySqlHelper.ExecuteReader(cTenging.sækjaTengiStrengInnra(strNotandi), strSql);
            ds.Load(reader);

            return ds;
        }


        /// <summary>
        /// Same shape for Skoðun.
        /// </summary>
        public static DataTable saekjaAllarKorfurSkodun(string strNotandi)
        {
            string strSql = string.Format(
                "SELECT distinct k.*, (SELECT count(*) FROM pontun p where p.karfa = k.karfa and stada= 'Skoðun') as fjoldi FROM `geymsluskrá`.pontun p, karfa k where k.karfa = p.karfa and p.stada = 'Skoðun';");
            DataTable ds = new DataTable();
            MySqlDataReader reader = MySql.Data.MySqlClient.MySqlHelper.ExecuteReader(cTenging.sækjaTengiStrengInnra(strNotandi), strSql);
            ds.Load(reader);

            return ds;
        }


        /// <summary>
        /// Lists karfa with a Lokið or Hætt row, but fjoldi counts only Lokið, so a karfa whose
        /// rows are all Hætt shows fjoldi 0.
        /// </summary>
        public static DataTable saekjaAllarKorfurLokid(string strNotandi)
        {
            string strSql = string.Format(
                "SELECT distinct k.*, (SELECT count(*) FROM pontun p where p.karfa = k.karfa and stada= 'Lokið') as fjoldi FROM `geymsluskrá`.pontun p, karfa k where k.karfa = p.karfa and (p.stada = 'Lokið' or p.stada = 'Hætt');");
            DataTable ds = new DataTable();
            MySqlDataReader reader = MySql.Data.MySqlClient.MySqlHelper.ExecuteReader(cTenging.sækjaTengiStrengInnra(strNotandi), strSql);
            ds.Load(reader);

            return ds;
        }

        /// <summary>
        /// Returns the number of karfa rows of notandi as a string. COUNT always returns a row, so
        /// the .ToString() call never sees null.
        /// </summary>
        public static string saekjaFjoldaPantana(string notandi)
        {
            string strSql = 
                "SELECT COUNT(*) FROM karfa WHERE notandi = @notandi;";
            string fjoldi;
            fjoldi = MySqlHelper.ExecuteScalar(Properties.Settings.Default.connStrVef, strSql, new MySqlParameter("@notandi", notandi)).ToString();

            return fjoldi;
        }

        /// <summary>
        /// Returns a one-column table of the distinct vorslustofnun values in notandi's khlutir
        /// list, built in two steps: a COUNT sizes an array, then a DISTINCT query fills it. With
        /// no rows, the table has the column and no rows.
        /// </summary>
        public static DataTable saekjaVorslustofnanir(string notandi)
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("Vörslustofnun", typeof(string));

            string strSql = 
            @"SELECT COUNT(*) FROM (SELECT DISTINCT vorslustofnun from khlutir where notandi = @notandi) as vs;";

            int fjoldiVorslustofnanna = Convert.ToInt32(MySqlHelper.ExecuteScalar(Properties.Settings.Default.connStrVef, strSql, new MySqlParameter("@notandi", notandi)));

            // Sized from the first query; for example, 2 distinct values give slots 0 and 1 for
            // the reader loop to fill.
            string[] vorslustofnanir = new string[fjoldiVorslustofnanna];

            strSql = 
            @"SELECT DISTINCT vorslustofnun FROM khlutir WHERE notandi = @notandi;";


            using (var rd2 = MySqlHelper.ExecuteReader(Properties.Settings.Default.connStrVef, strSql, new MySqlParameter("@notandi", notandi)))
            {
                if (rd2.HasRows)
                {
                    int i = 0;

                    while (rd2.Read())
                    {
                        vorslustofnanir[i] = rd2.GetString(0);
                        i++;
                    }
                }

            }

            //Fer í gegnum öll vörslustofnanaheitin og setur þau í töfluna dt
            foreach (string s in vorslustofnanir)
            {
                dt.Rows.Add(new object[] { s });
            }

            return dt;
        }

        //Sækja item frá svo hægt sé að birta
        public static DataSet saekjaItemLista2(string notandi)
        {
            DataSet ds = new DataSet();
            DataTable dt = saekjaVorslustofnanir(notandi);
            foreach (DataRow r in dt.Rows)
            {
                string s = r[0].ToString();
                string strSql = 
                @"SELECT audkenni FROM khlutir WHERE vorslustofnun = @vorslustofnun AND notandi = @notandi;"; //Fá öll item fyrir ákveðna vörslustofnun

                // Copy() is needed because the table returned belongs to the DataSet that
                // ExecuteDataset created, and a DataTable that belongs to one DataSet cannot be
                // added to another.
                DataTable items = MySqlHelper.ExecuteDataset(Properties.Settings.Default.connStrVef, strSql, new MySqlParameter("@vorslustofnun", s), new MySqlParameter("@notandi", notandi)).Tables[0].Copy();
                items.TableName = s;
                ds.Tables.Add(items);
            }
            return ds;
        }


        /// <summary>
        /// Inserts the karfa row and stores its new number in idKarfa. With strStaður "innra", it
        /// uses the owner's own inner connection and name for both nafn and skrad_af. A Gestur
        /// owner, or one whose Vörslustofnun differs from cNotandi.VirkurNotandi, uses the active
        /// user's connection. Any other owner uses strEigandi's connection. Both non-"innra" paths
        /// set skrad_af to the active user's name, so both read cNotandi.VirkurNotandi.
        /// </summary>
        public void nyKarfa(string strEigandi, string strStaður)
        {
            Eigandi = strEigandi;

            //Notendainfo
            cNotandi thjonn = new cNotandi(strEigandi);
            MySqlConnection conn = null;

            string strSql = "Insert into `karfa` (notandi, stada, dagspantad, vorslustofnun, skilabod, skrad, nafn, skrad_af, heimilisfang) VALUES(@notandi, @stada, sysdate(), @vorslustofnun, @skilabod, @skrad, @nafn, @skrad_af, @heimilisfang)";
            string strNafn = string.Empty;
            string strSkradAf = string.Empty;

            if (strStaður == "innra")
            {
                conn = new MySqlConnection(cTenging.sækjaTengiStrengInnra(thjonn.ID));
                strNafn = thjonn.Nafn;
                strSkradAf = thjonn.Nafn;

            }
            else if (thjonn.Hlutverk == "Gestur" || cNotandi.VirkurNotandi.Vörslustofnun != thjonn.Vörslustofnun)
            {
                // For a Skjalamyndari owner, the stored nafn joins the name and fyrirtaeki with "
                // / "; for example, N and F give N / F.
                if (thjonn.Hlutverk == "Skjalamyndari")
                {
                    string skjalamyndari = string.Empty;

                    skjalamyndari = thjonn.Nafn + " / " + thjonn.fyrirtaeki;

                    conn = new MySqlConnection(cTenging.sækjaTengiStrengInnra(cNotandi.VirkurNotandi.ID));
                    strNafn = skjalamyndari;
                    strSkradAf = cNotandi.VirkurNotandi.Nafn;

                }
                else
                {
                    conn = new MySqlConnection(cTenging.sækjaTengiStrengInnra(cNotandi.VirkurNotandi.ID));
                    strNafn = thjonn.Nafn;
                    strSkradAf = cNotandi.VirkurNotandi.Nafn;

                }
            }
            else
            {
                conn = new MySqlConnection(cTenging.sækjaTengiStrengInnra(strEigandi));
                strNafn = thjonn.Nafn;
                strSkradAf = cNotandi.VirkurNotandi.Nafn;

            }

           
            conn.Open();

            using MySqlCommand cmd = new MySqlCommand(strSql, conn);
            cmd.Parameters.AddWithValue("@notandi", Eigandi);
            cmd.Parameters.AddWithValue("@stada", Stada);
            cmd.Parameters.AddWithValue("@vorslustofnun", vorslustofnun);
            cmd.Parameters.AddWithValue("@skilabod", skilabod);
            // skrad receives strStaður, and pantadFra and almenntPantad later group by this
            // column.
            cmd.Parameters.AddWithValue("@skrad", strStaður);
            cmd.Parameters.AddWithValue("@nafn", strNafn);
            cmd.Parameters.AddWithValue("@skrad_af", strSkradAf);
            cmd.Parameters.AddWithValue("@heimilisfang", thjonn.heimilsfang);

            cmd.ExecuteNonQuery();
            conn.Close();

            // Reads back the largest 'Virk' karfa number of the owner in this vörslustofnun. This
            // finds the new row because Stada is 'Virk' on this path and because the new row
            // carries the highest number among the owner's active ones.
            idKarfa = saekjaVirkaKorfuInnra(Eigandi, vorslustofnun, "0000000000"); //Sæki virka körfu eigandans

        }

        /// <summary>
        /// Joins column 0 of the DataSet's first table with '/'; for example, rows a, b, c give
        /// a/b/c and no rows give an empty string. The separator is added only once kl is
        /// non-empty, so a leading empty value disappears: rows '', b give b.
        /// </summary>
        public string dsToString(DataSet pantanir)
        {
            int i = 0;
            string kl = "";
            DataTable tabla = pantanir.Tables[0];
            while (i < tabla.Rows.Count)
            {
                if (kl == "")
                {
                    kl += tabla.Rows[i][0].ToString();
                }
                else
                {
                    kl = kl + "/" + tabla.Rows[i][0].ToString();
                }
                i++;
            }
            return kl;
        }

        /// <summary>
        /// The same join as dsToString, applied directly to a DataTable. buaTilXml splits the
        /// result on '/' again, so a value that itself contains '/' comes back as two values.
        /// </summary>
        public string dtToString(DataTable pantanir)
        {
            int i = 0;
            string kl = "";
            while (i < pantanir.Rows.Count)
            {
                if (kl == "")
                {
                    kl += pantanir.Rows[i][0].ToString();
                }
                else
                {
                    kl = kl + "/" + pantanir.Rows[i][0].ToString();
                }
                i++;
            }
            return kl;
        }

        /// <summary>
        /// Sets malanumer on idKarfa's row through the web connection.
        /// </summary>
        public void skraMalsnumer(string malsnr)
        {
            string strSql = string.Format("UPDATE karfa SET malanumer = @malsnr WHERE karfa = {0}", idKarfa);
            MySqlHelper.ExecuteNonQuery(Properties.Settings.Default.connStrVef, strSql, new MySqlParameter("@malsnr", malsnr));
        }

        /// <summary>
        /// Sets skilabod on idKarfa's row through the web connection. The skilabod field and the
        /// Skilaboð property are left unchanged.
        /// </summary>
        public void skraSkilaBod(string strSkilabod)
        {
            string strSql = string.Format("UPDATE karfa SET skilabod = @skilabod WHERE karfa = {0}", idKarfa);
            MySqlHelper.ExecuteNonQuery(Properties.Settings.Default.connStrVef, strSql, new MySqlParameter("@skilabod", strSkilabod));
        }


        /// <summary>
        /// The same update through the inner connection for strNotandi.
        /// </summary>
        public void skraSkilaBodInnra(string strSkilabod, string strNotandi)
        {
            string strSql = string.Format("UPDATE karfa SET skilabod = @skilabod WHERE karfa = {0}", idKarfa);
            MySqlHelper.ExecuteNonQuery(cTenging.sækjaTengiStrengInnra(strNotandi), strSql, new MySqlParameter("@skilabod", strSkilabod));
        }

        /// <summary>
        /// Returns true when any pontun row whose audkenni starts with audkenni sits in a karfa
        /// with stada 'Virk', whatever the row's own stada. ExecuteDataRow returns the first row or
        /// null, so only presence is checked.
        /// </summary>
        public static bool erHluturUti(string audkenni)
        {
            string sql = 
                "SELECT p.audkenni FROM pontun p, karfa k WHERE k.karfa = p.karfa AND p.audkenni like concat(@audkenni, '%') AND k.stada = 'Virk';";
            DataRow dr = MySqlHelper.ExecuteDataRow(Properties.Settings.Default.connStrVef, sql, new MySqlParameter("@audkenni", audkenni));

            if (dr == null)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Turns a dash-separated audkenni into an HTML reference. Part 0 is dropped, part 1 is
        /// wrapped in &lt;i&gt; and part 2 is replaced by the name from
        /// cSkjalamyndari.sækjaHeitiEftirAudkenni. Numeric parts pass through Convert.ToInt32 to
        /// lose leading zeros. Audkenni with 5 to 10 parts are handled, and any other count returns
        /// an empty string.
        /// </summary>
        public string auðkenniTilvísun(string strAuðkenni)
        {
            string[] auðkenni = strAuðkenni.Split('-');
            string visun = string.Empty;

            if (auðkenni.Length == 5)
            {
                // Five parts P-Q-R-S-007 give <i>Q</i>. followed by the name for R, then S-7. A
                // non-numeric part 4 makes Convert.ToInt32 throw FormatException.
                visun = "<i>" + auðkenni[1] + "</i>. " + cSkjalamyndari.sækjaHeitiEftirAudkenni(auðkenni[2]) + " " + auðkenni[3] + "-" + Convert.ToInt32(auðkenni[4]).ToString("0");
            }

            if (auðkenni.Length == 6)
            {
                // Each extra part extends the five-part form: part 5 follows after a space, and
                // with seven parts, parts 5 and 6 are joined by a dash.
                visun = "<i>" + auðkenni[1] + "</i>. " + cSkjalamyndari.sækjaHeitiEftirAudkenni(auðkenni[2]) + " " + auðkenni[3] + "-" + Convert.ToInt32(auðkenni[4]).ToString("0") + " " + auðkenni[5];
            }

            if (auðkenni.Length == 7)
            {
                visun = "<i>" + auðkenni[1] + "</i>. " + cSkjalamyndari.sækjaHeitiEftirAudkenni(auðkenni[2]) + " " + auðkenni[3] + "-" + Convert.ToInt32(auðkenni[4]).ToString("0") + " " + auðkenni[5] + "-" + auðkenni[6];
            }

            if (auðkenni.Length == 8)
            {
                // Part 7 is numeric and loses its leading zeros, so 0012 becomes 12, appended
                // after a space.
                visun = "<i>" + auðkenni[1] + "</i>. " + cSkjalamyndari.sækjaHeitiEftirAudkenni(auðkenni[2]) + " " + auðkenni[3] + "-" + Convert.ToInt32(auðkenni[4]).ToString("0") + " " + auðkenni[5] + "-" + auðkenni[6] + " " + Convert.ToInt32(auðkenni[7]).ToString("0");
            }
            if (auðkenni.Length == 9)
            {
                // With nine parts, the last one can carry a space: two space-separated numbers are
                // both appended as -n-n; otherwise only the first number is used.
                string[] tilv = auðkenni[8].Split(' ');

                if (tilv.Length == 2)
                {
                    visun = "<i>" + auðkenni[1] + "</i>. " + cSkjalamyndari.sækjaHeitiEftirAudkenni(auðkenni[2]) + " " + auðkenni[3] + "-" + Convert.ToInt32(auðkenni[4]).ToString("0") + " " + auðkenni[5] + "-" + auðkenni[6] + " " + Convert.ToInt32(auðkenni[7]).ToString("0") + "-" + Convert.ToInt32(tilv[0]).ToString("0") + "-" + Convert.ToInt32(tilv[1]).ToString("0");
                }
                else
                {
                    visun = "<i>" + auðkenni[1] + "</i>. " + cSkjalamyndari.sækjaHeitiEftirAudkenni(auðkenni[2]) + " " + auðkenni[3] + "-" + Convert.ToInt32(auðkenni[4]).ToString("0") + " " + auðkenni[5] + "-" + auðkenni[6] + " " + Convert.ToInt32(auðkenni[7]).ToString("0") + "-" + Convert.ToInt32(tilv[0]).ToString("0");
                }
            }

            if (auðkenni.Length == 10)
            {
                // Ten parts use parts 7 and 8 as numbers and ignore part 9.
                visun = "<i>" + auðkenni[1] + "</i>. " + cSkjalamyndari.sækjaHeitiEftirAudkenni(auðkenni[2]) + " " + auðkenni[3] + "-" + Convert.ToInt32(auðkenni[4]).ToString("0") + " " + auðkenni[5] + "-" + auðkenni[6] + " " + Convert.ToInt32(auðkenni[7]).ToString("0") + "-" + Convert.ToInt32(auðkenni[8]).ToString("0");
            }

            return visun;

        }

        /// <summary>
        /// Reverses auðkenniTilvísun for a plain-text reference. Token 0 picks the prefix, and the
        /// words before the first token matching the pattern name the skjalamyndari. That token
        /// gives the two number parts, and up to two following tokens give askja and bindi. The
        /// result is wrapped in double quotes, and an unknown prefix or unsupported shape returns a
        /// quoted empty string.
        /// </summary>
        public string tilvísunAuðkenni(string strVísun)
        {
            string[] itemið = strVísun.Split(' ');
            //                            1-76-9
            Regex rg = new Regex(@"\d{4}-{1,3}");
            string numeri = string.Empty;
            // Holds everything after token 0. It is later cut just before the matching token, so
            // only the skjalamyndari name is left.
            string noudur = strVísun.Replace(itemið[0], "");
            string askja = string.Empty;
            string bindi = string.Empty;
            // Counts tokens from the matching one onward: 1 after it, 2 after askja and 3 after
            // bindi.
            int teljari = 0;

            // The checks run from teljari 3 down to 1, so each token advances teljari by at most
            // one step. In ascending order the same token would be taken as askja and then again
            // as bindi. Empty tokens from double spaces are skipped.
            foreach (string e in itemið)
            {

                //itemID

                if (teljari == 3 && e != string.Empty)
                {

                    teljari++;
                }

                //bindi
                if (teljari == 2 && e != string.Empty)
                {
                    bindi = e;
                    teljari++;
                }

                //askja
                if (teljari == 1 && e != string.Empty)
                {
                    askja = e;
                    teljari++;
                }

                //numeri og skjalamyndari atriði farin

                if (rg.IsMatch(e) == true)
                {
                    // The pattern matches a token with four digits followed by one to three
                    // dashes, such as 1234-5. noudur is cut from the character before that token,
                    // which is the separating space.
                    numeri = e;

                    int foraUr = noudur.IndexOf(e) - 1;

                    noudur = noudur.Remove(foraUr);

                    teljari++;
                }


            }

            // The trimmed name becomes a skjalamyndari id and then that id's auðkenni field, which
            // forms the third part of the result.
            int iSkjalamyndari = Convert.ToInt32(cSkjalamyndari.sækjaIdEftirNafni(noudur.Trim()));
            string strAuðkenniSkjalamyndara = cSkjalamyndari.sækjaEinindi(iSkjalamyndari, "auðkenni");

            string[] num = numeri.Split('-');
            // num[1] must exist: if no token matched the pattern, numeri is empty, num has one
            // element and this line throws.
            int firsttala = Convert.ToInt32(num[1]);

            string[] fil = bindi.Split('-');

            int filma2 = 0;
            int bind = 0;

            // bindi 3-2 gives filma2 3 and bind 2, a single number gives filma2 only, and an empty
            // bindi leaves both at 0.
            if (fil.Length >= 1 && bindi != "")
            {
                filma2 = Convert.ToInt32(fil[0]);

                if (fil.Length == 2 && bindi != "")
                {
                    bind = Convert.ToInt32(fil[1]);
                }
            }

            string strAuðkenni = string.Empty;

            // teljari sets the length of the result. 1 gives the prefix, skjalamyndari, num[0] and
            // num[1] padded to three digits, so 5 becomes 005. 2 adds askja. 3 adds filma2 padded
            // to four digits and, if non-zero, bind padded to two. With teljari 3 and filma2 0, or
            // teljari above 3, nothing is built.
            if (itemið[0].Contains("ÞÍ"))
            {
                if (teljari == 1)
                {

                    strAuðkenni = "IS-ÞÍ-" + strAuðkenniSkjalamyndara + "-" + num[0] + "-" + firsttala.ToString("000");
                }

                if (teljari == 2)
                {
                    strAuðkenni = "IS-ÞÍ-" + strAuðkenniSkjalamyndara + "-" + num[0] + "-" + firsttala.ToString("000") + "-" + askja;
                }
                if (teljari == 3)
                {
                    if (filma2 != 0 && bind == 0)
                    {
                        strAuðkenni = "IS-ÞÍ-" + strAuðkenniSkjalamyndara + "-" + num[0] + "-" + firsttala.ToString("000") + "-" + askja + "-" + filma2.ToString("0000");
                    }

                    if (filma2 != 0 && bind != 0)
                    {
                        strAuðkenni = "IS-ÞÍ-" + strAuðkenniSkjalamyndara + "-" + num[0] + "-" + firsttala.ToString("000") + "-" + askja + "-" + filma2.ToString("0000") + "-" + bind.ToString("00");
                    }
                }

            }

            // Repeats the first branch with the other literal prefix. A token 0 containing both
            // markers ends up with this prefix because this branch runs last.
            if (itemið[0].Contains("HA"))
            {
                if (teljari == 1)
                {

                    strAuðkenni = "IS-HA-" + strAuðkenniSkjalamyndara + "-" + num[0] + "-" + firsttala.ToString("000");
                }

                if (teljari == 2)
                {
                    strAuðkenni = "IS-HA-" + strAuðkenniSkjalamyndara + "-" + num[0] + "-" + firsttala.ToString("000") + "-" + askja;
                }
                if (teljari == 3)
                {
                    if (filma2 != 0 && bind == 0)
                    {
                        strAuðkenni = "IS-HA-" + strAuðkenniSkjalamyndara + "-" + num[0] + "-" + firsttala.ToString("000") + "-" + askja + "-" + filma2.ToString("0000");
                    }

                    if (filma2 != 0 && bind != 0)
                    {
                        strAuðkenni = "IS-HA-" + strAuðkenniSkjalamyndara + "-" + num[0] + "-" + firsttala.ToString("000") + "-" + askja + "-" + filma2.ToString("0000") + "-" + bind.ToString("00");
                    }
                }

            }

            return "\"" + strAuðkenni + "\"";

        }



        //Senda á ákveðið netfang að panta
        public void sendaPontunPost(int iKarfa, string xml, string strEmailVarlsa, string strAthugasemdir)
        {

            strEmailVarlsa = "orders@records-office.example";
            string heiti = cNotandi.sækjaEinindi(Eigandi, "nafn");
            string netfang = cNotandi.sækjaEinindi(Eigandi, "email"); //Fyrir hvern er verið að senda þessa "pöntun"
            DataTable gognin = saekjaKorfu(iKarfa);

            // The From address pairs the owner's e-mail with a fixed display name. MailAddress
            // throws FormatException if that e-mail is empty or malformed.
            MailAddress from = new MailAddress(string.Format("{0} <{1}>", "Geymir pöntun", netfang)); // Hver er verið að senda
            MailAddress to = new MailAddress(string.Format("{0} <{1}>", "hey dút", strEmailVarlsa)); // Hvert er verið að senda
            MailAddress replyTo = new MailAddress(netfang); //Sá/Sú sem á að svara

            using MailMessage message = new MailMessage(from, to);
            message.Subject = "Pöntun á skjalaskrám frá: " + heiti + " (" + netfang + ")"; //Titill
            message.ReplyTo = replyTo;
            message.Body += heiti + "-" + Eigandi + " (" + netfang + ") hefur pantað eftirfarandi skjöl:<br/>";

            int i = 1;
            foreach (DataRow k in gognin.Rows)
            {
                // Each row's audkenni is resolved to a record id and loaded through a fresh
                // cSkráning.
                string id = k["audkenni"].ToString(); //sækja eitthvað útfrá honum

                cSkráning skrá = new cSkráning();

                int skráID = cSkráning.sækjaIDEftirAuðkenniVefur(id);


                skrá.sækjaSkráninguVefur(skráID);
                // The HTML reference is stripped of its <i> tags and turned back into a quoted
                // audkenni by tilvísunAuðkenni for the link's query. The visible link text is the
                // HTML reference of skrá.Auðkenni.
                string visun = auðkenniTilvísun(id).Replace("<i>", "");
                visun = visun.Replace("</i>", "");
                message.Body += "<br/><b>" + i + ". Skjalamyndari: </b>" + cSkjalamyndari.sækjaEinindi(skrá.Skjalamyndari, "heiti") + "<br/>  <b>Innihald: </b>" + skrá.YfirlitOgInnihald + " <br /><b>Auðkenni: </b> <a href =http://archive-search.example:8080/default.aspx?leit=" + tilvísunAuðkenni(visun) + ">" + auðkenniTilvísun(skrá.Auðkenni) + "</a>" + "<br/><br/>";
                i++;
            }
            // The user's text is HTML-encoded first and newlines are converted afterwards.
            // Encoding leaves \n as it is, so the replace can still turn it into <br />, and the
            // tags it inserts are not escaped.
            message.Body += "<br/><br/> <b>Skilaboð: </b><p>" + WebUtility.HtmlEncode(strAthugasemdir) + "</p>";
            // The replace runs over the whole body, not only over the comment text.
            message.Body = message.Body.Replace("\n", "<br />");
            // IsBodyHtml makes mail clients render the <br/>, <b> and <a> markup built above.
            message.IsBodyHtml = true;


            using SmtpClient smtp = new SmtpClient(Properties.Settings.Default.smtpServer, Properties.Settings.Default.smtpPort)
            {
                Credentials = new NetworkCredential(Properties.Settings.Default.smtpNotandi, Properties.Settings.Default.smtpLykilord),
                EnableSsl = true
            };

            // SmtpClient connects to the configured server and port with SSL and the configured
            // credentials. A send failure throws out of this method.
            smtp.Send(message);

        }

        /// <summary>
        /// Returns an XML string for the karfa: a header with Eigandi, an empty abyrgdarmadur,
        /// dagsPantad, dagsLokid and idKarfa, then one pontun element per audkenni with fields read
        /// through skrá. An empty karfa returns an empty string instead of an empty document. The
        /// same skrá is reloaded for each audkenni, so afterwards it holds the last one.
        /// </summary>
        public string buaTilXml(int karfa, cSkráning skrá)
        {
            DataTable gognin = saekjaKorfu(karfa);
            // The audkenni are joined with '/' and split again, so the loop sees them in the order
            // the query returned them.
            string pantanir = dtToString(gognin);

            if (pantanir == "")
                return "";
            else
            {
                string[] arrayPoka = pantanir.Split('/');

                // null for {1} and a null dagsLokid both format as empty text, which gives empty
                // elements. idKarfa goes into the header even when it differs from the karfa
                // argument.
                string strXml = string.Format("<karfa><notandi>{0}</notandi><abyrgdarmadur>{1}</abyrgdarmadur><dagspantad>{2}</dagspantad><dagslokid>{3}</dagslokid><korfunumer>{4}</korfunumer><pantanir>", Eigandi, null, dagsPantad, dagsLokid, idKarfa);
                foreach (string k in arrayPoka)
                {
                    skrá.sækjaSkráninguVefur(k);
                    strXml += string.Format("<pontun><heiti>{0}</heiti><audkenni>{1}</audkenni><skjalamyndari>{2}</skjalamyndari><timabil>{3}</timabil><upplysingastig>{4}</upplysingastig><magnlysing>{5}</magnlysing></pontun>", skrá.Heiti, skrá.Auðkenni, skrá.HeitiSkjalamyndara, skrá.Tímabil, skrá.Upplýsingastig, skrá.MagnLýsing);
                }
                strXml += "</pantanir></karfa>";

                return strXml;
            }

        }

        /// <summary>
        /// Removes everything belonging to one owner on the web connection: all pontun rows of
        /// their karfa, then their khlutir list and karfa rows. Returns an empty string on success.
        /// If the pontun delete throws, it returns the message text and deletes nothing more. The
        /// last two deletes are outside the try, so their errors propagate to the caller.
        /// </summary>
        public static string eyðaKörfu(string strNotandi)
        {
            string strStatus = string.Empty;
            string sqlOrNum = "SELECT distinct(p.karfa)  FROM karfa k, pontun p where k.karfa = p.karfa and k.notandi = @notandi;";
            DataSet dsOrNum = MySqlHelper.ExecuteDataset(Properties.Settings.Default.connStrVef, sqlOrNum, new MySqlParameter("@notandi", strNotandi)); //Fá karfa og leitarorð yfir í dataset
            DataTable dtOrNum = dsOrNum.Tables[0].Copy(); //Færa úr dataset yfir í datatable svo ég geti notað for fyrir ofan til að telja upp öll karfanúmerin
            dtOrNum.TableName = "Skráningar";

            if (dtOrNum.Rows.Count != 0)
            {
                // Builds one OR list; for example, karfa 4 and 9 give delete from pontun where
                // karfa = 4 or karfa = 9. The Contains("karfa ") test is false only before the
                // first number is added, because the starting text has no "karfa ".
                sqlOrNum = "delete from pontun where ";

                foreach (DataRow dr in dtOrNum.Rows)
                {
                    if (!sqlOrNum.Contains("karfa "))
                    {
                        sqlOrNum = sqlOrNum + "karfa = " + dr["karfa"].ToString();
                    }
                    else
                    {
                        sqlOrNum = sqlOrNum + " or karfa = " + dr["karfa"].ToString();
                    }
                }
                try
                {
                    MySqlHelper.ExecuteNonQuery(Properties.Settings.Default.connStrVef, sqlOrNum);
                }
                catch(Exception)
                {
                    strStatus = "Ekki hægt að eyða aðgangi fyrr en pöntun hefur verið afgreidd";
                    return strStatus;
                }

                
            }


            // Runs even when the owner had no pontun rows, so karfa rows without items are also
            // removed here.
            MySqlHelper.ExecuteNonQuery(Properties.Settings.Default.connStrVef, "DELETE FROM khlutir where notandi=@notandi", new MySqlParameter("@notandi", strNotandi));
            MySqlHelper.ExecuteNonQuery(Properties.Settings.Default.connStrVef, "DELETE FROM karfa where notandi=@notandi", new MySqlParameter("@notandi", strNotandi));


            return strStatus;
        }


        public void xmlfjor(cSkráning skrá)
        {
            string skra = string.Format(@"<archivaldescription xmlns:xsi=""http://www.w3.org/2001/XMLSchema"" xmlns=""http://tempuri.org/po.xsd""><reference>{0}</reference><title>{1}</title><date>{2}</date><descriptionlevel>{3}</descriptionlevel><extent>{4}</extent><creator>{5}</creator><adminbiohistory>{6}</adminbiohistory><archivalhistory>{7}</archivalhistory><acqinfo>{8}</acqinfo><scopecontent>{9}</scopecontent><appraisaldestruction>{10}</appraisaldestruction><accruals>{11}</accruals><arrangement>{12}</arrangement><accessrestrictions>{13}</accessrestrictions><reprorestrictions>{14}</reprorestrictions><languagescripts>{15}</languagescripts><phystech>{16}</phystech><findingaids>{17}</findingaids><existencelocation_originals>{18}</existencelocation_originals><existencelocation_copies>{19}</existencelocation_copies><relatedunits>{20}</relatedunits><publication>{21}</publication><note>{22}</note><archivistsnote>{23}</archivistsnote><rulesconventions>{24}</rulesconventions><descriptionsdate>{25}</descriptionsdate></archivaldescription>"
                , skrá.Auðkenni, skrá.Heiti, skrá.Tímabil, skrá.Upplýsingastig, skrá.MagnLýsing, skrá.HeitiSkjalamyndara, skrá.SagaSkjalamyndara, skrá.SagaSkjalanna, skrá.AfhendingarOgTilfærslur, skrá.YfirlitOgInnihald, skrá.Tímaáætlanir, skrá.FyrirsjáanlegarViðbætur, skrá.InnriSkipan, skrá.SkilyrðiFyrirAðgengi, skrá.SkilyrðiUmEndurprentun, skrá.Tungumál, skrá.YtriEinkenniOgTæknilegSkilyrði, skrá.Hjálpargögn, skrá.TilvistOgStaðsetningFrumrita, skrá.TilvistOgStaðsetningAfrita, skrá.SkyldSkjöl, skrá.Útgáfuupplýsingar, skrá.Athugasemdir, skrá.AthugasemdirSkjalavarðar, skrá.ReglurOgVenjur, skrá.Dags_skráð);

        }

        /// <summary>
        /// Runs MySQL CHECKSUM TABLE on pontun and karfa, returning one row per table with its name
        /// and checksum. Comparing two results shows whether either table's contents changed
        /// between the calls. The connection comes from a fixed argument.
        /// </summary>
        public static DataTable sækjaChecksumPontunar()
        {
            var ds = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStrengInnra("0000000000"), string.Format("checksum table pontun, karfa"));

            DataTable instr = new DataTable();
            instr = ds.Tables[0];

            return instr;
        }

        /// <summary>
        /// All pontun rows whose audkenni starts with strAuðkenni, in any karfa and stada, through
        /// cTenging.sækjaTengiStreng().
        /// </summary>
        public static DataTable sækjaPantanirAuðkenni(string strAuðkenni)
        {
            var ds = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStreng(), "SELECT * FROM pontun p where audkenni like concat(@audkenni, '%');", new MySqlParameter("@audkenni", strAuðkenni));

            DataTable instr = new DataTable();
            instr = ds.Tables[0];

            return instr;
        }

        /// <summary>
        /// Inserts a karfa row from this instance's Eigandi, Stada, vorslustofnun and skilabod,
        /// with dagspantad from sysdate() and dagslokid from dagsLokid, then looks up the owner's
        /// 'Virk' karfa into idKarfa. If Stada is not 'Virk', the lookup does not match the new row
        /// and returns another active karfa of the owner, or 0.
        /// </summary>
        public void skraKorfuInnriVefur(string strNotandi)
        {
            using MySqlConnection conn = new MySqlConnection(cTenging.sækjaTengiStrengInnra(strNotandi));
            conn.Open();

            // dagslokid ?? "null" writes the SQL keyword null when no close time is set, and
            // vorslustofnun is formatted in as an integer.
            string strSql = string.Format("Insert into `karfa` (notandi, stada, dagspantad, dagslokid, vorslustofnun, skilabod) VALUES(@notandi, @stada, {0},{1},{2}, @skilabod)", "sysdate()", dagsLokid ?? "null", vorslustofnun);

            MySqlCommand cmd = new MySqlCommand(strSql, conn);
            cmd.Parameters.AddWithValue("@notandi", Eigandi);
            cmd.Parameters.AddWithValue("@stada", Stada);
            cmd.Parameters.AddWithValue("@skilabod", skilabod);

            cmd.ExecuteNonQuery();

            // The lookup runs on the web connection, while the insert used the inner connection
            // for strNotandi.
            idKarfa = saekjaVirkaKorfu(Eigandi, vorslustofnun);
        }

        public static DataTable sækjaHvertFóreftirDagsetningu(string strNotandi, string dtFra, string dtTil, string strFjoldi)
        {
            string strSql = string.Empty;

            if (strFjoldi == string.Empty)
            {
                strSql = 
                "SELECT count(*) as fjoldi, count(distinct p.karfa) as pantanir,  p.staddur FROM pontun p, karfa k where p.karfa = k.karfa and p.stada != 'Hætt' and k.dagspantad between @fra and @til group by staddur;";
            }
            else
            {
                strSql = 
                "SELECT count(*) as fjoldi, count(distinct p.karfa) as pantanir,  p.staddur FROM pontun p, karfa k where p.karfa = k.karfa and p.stada != 'Hætt' and k.dagspantad between @fra and @til group by staddur limit 0;";
            }
            DataTable instr = new DataTable();
            var ds = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStrengInnra(strNotandi), strSql, new MySqlParameter("@fra", dtFra), new MySqlParameter("@til", dtTil));

            instr = ds.Tables[0];

            return instr;
        }

        /// <summary>
        /// Per staddur, returns the average and largest number of days from dags_lanad to
        /// dags_skilad and the count of distinct karfa, for karfa whose stada is 'Lokid'. AVG and
        /// MAX skip rows where either date is NULL. The LIMIT 0 form names its columns timimax and
        /// pontun instead of maxtimi and fjoldi, so its empty schema differs from the full one.
        /// </summary>
        public static DataTable sækjaTimaHvertFór(string strNotandi, string dtFra, string dtTil, string strFjoldi)
        {
            string strSql = string.Empty;
            if (strFjoldi == string.Empty)
            {
                // DATEDIFF counts changes of calendar date and ignores times, while
                // TIMESTAMPDIFF(DAY) counts whole 24-hour spans. From 23:00 to 01:00 the next day,
                // the first gives 1 and the second 0.
                strSql = 
                    "SELECT staddur, avg(datediff(p.dags_skilad, p.dags_lanad)) as timi, max(datediff(p.dags_skilad, p.dags_lanad)) as maxtimi, count(distinct p.karfa) as fjoldi FROM karfa k, pontun p where k.karfa = p.karfa and k.stada = 'Lokid' and p.stada != 'Hætt' and  k.dagspantad between @fra and @til group by staddur;";
            }
            else
            {
                strSql = 
                 "SELECT staddur, avg(TIMESTAMPDIFF(Day,p.dags_lanad, p.dags_skilad)) as timi, max(TIMESTAMPDIFF(Day,p.dags_lanad, p.dags_skilad)) as timimax, count(distinct p.karfa) as pontun FROM karfa k, pontun p where k.karfa = p.karfa and k.stada = 'Lokid' and p.stada != 'Hætt' and  k.dagspantad between @fra and @til group by staddur limit 0;";
            }

            DataTable instr = new DataTable();
            var ds = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStrengInnra(strNotandi), strSql, new MySqlParameter("@fra", dtFra), new MySqlParameter("@til", dtTil));

            instr = ds.Tables[0];

            return instr;
        }

        /// <summary>
        /// Same shape as sækjaTimaHvertFór, but it measures days from the karfa's dagspantad to the
        /// row's dags_lanad. The LIMIT 0 form measures dags_lanad to dags_skilad instead and uses
        /// the other column names.
        /// </summary>
        public static DataTable sækjaAfgreiðslutíma(string strNotandi, string dtFra, string dtTil, string strFjoldi)
        {
            string strSql = string.Empty;
            if (strFjoldi == string.Empty)
            {
                strSql = 
                "SELECT staddur, avg(datediff(p.dags_lanad, k.dagspantad)) as timi, max(datediff(p.dags_lanad, k.dagspantad)) as maxtimi, count(distinct p.karfa) as fjoldi FROM karfa k, pontun p where k.karfa = p.karfa and k.stada = 'Lokid' and p.stada != 'Hætt' and  k.dagspantad between @fra and @til group by staddur;";
            }
            else
            {
                strSql = 
                 "SELECT staddur, avg(TIMESTAMPDIFF(Day,p.dags_lanad, p.dags_skilad)) as timi, max(TIMESTAMPDIFF(Day,p.dags_lanad, p.dags_skilad)) as timimax, count(distinct p.karfa) as pontun FROM karfa k, pontun p where k.karfa = p.karfa and k.stada = 'Lokid' and p.stada != 'Hætt' and  k.dagspantad between @fra and @til group by staddur limit 0;";
            }

            DataTable instr = new DataTable();
            var ds = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStrengInnra(strNotandi), strSql, new MySqlParameter("@fra", dtFra), new MySqlParameter("@til", dtTil));

            instr = ds.Tables[0];

            return instr;
        }

        /// <summary>
        /// Counts rows and distinct karfa per MONTH(dagspantad). Grouping by month number alone
        /// merges the same month of different years, so a range longer than a year sums them. The
        /// column is named dagur but holds 1 to 12.
        /// </summary>
        public static DataTable sækjaFjoldiDag(string strNotandi, string dtFra, string dtTil, string strFjoldi)
        {
            string strSql = string.Empty;
            if (strFjoldi == string.Empty)
            {
                strSql = 
                     "SELECT count(*) as fjoldi, count(distinct p.karfa) as pantanir, MONTH(k.dagspantad) as dagur FROM pontun p, karfa k where k.karfa = p.karfa and p.stada != 'Hætt' and k.dagspantad between @fra and @til group by month(k.dagspantad);";
            }
            else
            {
                strSql = 
                    "SELECT count(*) as fjoldi,count(distinct p.karfa) as pantanir, MONTH(k.dagspantad) as dagur FROM pontun p, karfa k where k.karfa = p.karfa and p.stada != 'Hætt' and k.dagspantad between @fra and @til group by month(k.dagspantad) limit 0;";
            }

            DataTable instr = new DataTable();
            var ds = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStrengInnra(strNotandi), strSql, new MySqlParameter("@fra", dtFra), new MySqlParameter("@til", dtTil));

            instr = ds.Tables[0];

            return instr;
        }

        /// <summary>
        /// Every distinct notandi that has a karfa row.
        /// </summary>
        public static DataTable sækjaNotendurPantad(string strNotandi)
        {
            string strSql = string.Empty;
            strSql = "SELECT distinct notandi FROM karfa k;";

            DataTable instr = new DataTable();
            var ds = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStrengInnra(strNotandi), strSql);

            instr = ds.Tables[0];

            return instr;
        }

        /// <summary>
        /// Per-owner totals: rows (askja), distinct karfa (fj_pantana), and the average and largest
        /// loan length in days, with each owner labelled by notandi length through the query's
        /// CASE. strHlutverk is a '/'-separated list of lengths. With one or two parts, the numeric
        /// ones become an OR filter, so 13/21 gives length(notandi) = 13 or length(notandi) = 21.
        /// Three or more parts drop the filter.
        /// </summary>
        public static DataTable sækjaNotendurPantad(string strNotandi, string dtFra, string dtTil, string strFjoldi, string strRadað, string strHlutverk)
        {
            string[] hlutverkin = strHlutverk.Split('/');
            string whereHlut = string.Empty;
            if (hlutverkin.Length == 1 || hlutverkin.Length == 2)
            {
                foreach (string it in hlutverkin)
                {
                    int lengd;
                    // Non-numeric parts are skipped. If one or two parts are all non-numeric and
                    // neither override below applies, the filter stays empty and the query gets
                    // and (), which MySQL rejects.
                    if (!int.TryParse(it, out lengd))
                    {
                        continue;
                    }

                    if (whereHlut == string.Empty)
                    {
                        whereHlut = "length(notandi) = " + lengd;
                    }
                    else
                    {
                        whereHlut = whereHlut + " or length(notandi) = " + lengd;
                    }
                }
            }






            // The overrides run in this order, so an empty strHlutverk wins over strFjoldi "0". An
            // empty strHlutverk splits into one empty part and ends with all three lengths, 13, 21
            // and 10.
            if (strFjoldi == "0")
            {
                whereHlut = "length(notandi) = 13";
            }

            if (strHlutverk == string.Empty)
            {
                whereHlut = "length(notandi) = 13 or length(notandi) = 21 or length(notandi) = 10";
            }


            string strSql = string.Empty;
            string strValu = string.Empty;
            int iFjoldi;
            // strFjoldi "allir" means no limit. Anything else is parsed, and a non-numeric value
            // leaves iFjoldi at 0, giving LIMIT 0 and an empty result.
            int.TryParse(strFjoldi, out iFjoldi);

            // strRadað picks the sort column. Any value other than these three leaves strValu
            // empty and produces order by  desc, which MySQL rejects.
            switch (strRadað)
            {
                case "öskjum":
                    strValu = "askja";
                    break;

                case "tíma":
                    strValu = "timi";
                    break;

                case "pöntunum":
                    strValu = "fj_pantana";
                    break;
            }

            //Öll gögnin sótt inn
            if (strFjoldi == "allir")
            {
                if (hlutverkin.Length == 1 || hlutverkin.Length == 2)
                {
                    // Only notandi is grouped, so nafn comes from some row of each owner's group.
                    strSql = string.Format(
                    "SELECT case CHAR_LENGTH(k.notandi) WHEN '13' then 'Gestur' WHEN '10' then 'Starfsmaður' WHEN '21' then 'Skjalamyndari' ELSE null end as hlutverk,  nafn, count(*) as askja, count(distinct p.karfa) as fj_pantana, avg(TIMESTAMPDIFF(Day,p.dags_lanad, p.dags_skilad)) as timi, max(TIMESTAMPDIFF(Day,p.dags_lanad, p.dags_skilad)) as timiMax_utlans FROM karfa k, pontun p where k.karfa = p.karfa and p.stada != 'Hætt' and k.dagspantad between @fra and @til and ({1}) group by notandi order by {0} desc;", strValu, whereHlut);
                }
                else
                {
                    strSql = string.Format(
                    "SELECT case CHAR_LENGTH(k.notandi) WHEN '13' then 'Gestur' WHEN '10' then 'Starfsmaður' WHEN '21' then 'Skjalamyndari' ELSE null end as hlutverk,  nafn, count(*) as askja, count(distinct p.karfa) as fj_pantana, avg(TIMESTAMPDIFF(Day,p.dags_lanad, p.dags_skilad)) as timi, max(TIMESTAMPDIFF(Day,p.dags_lanad, p.dags_skilad)) as timiMax_utlans FROM karfa k, pontun p where k.karfa = p.karfa and p.stada != 'Hætt' and k.dagspantad between @fra and @til group by notandi order by {0} desc;", strValu);
                }

            }
            else
            {
                if (hlutverkin.Length == 1 || hlutverkin.Length == 2)
                {
                    strSql = string.Format(
                    "SELECT case CHAR_LENGTH(k.notandi) WHEN '13' then 'Gestur' WHEN '10' then 'Starfsmaður' WHEN '21' then 'Skjalamyndari' ELSE null end as hlutverk,  nafn, count(*) as askja, count(distinct p.karfa) as fj_pantana, avg(TIMESTAMPDIFF(Day,p.dags_lanad, p.dags_skilad)) as timi, max(TIMESTAMPDIFF(Day,p.dags_lanad, p.dags_skilad)) as timiMax_utlans FROM karfa k, pontun p where k.karfa = p.karfa and p.stada != 'Hætt' and k.dagspantad between @fra and @til and ({2}) group by notandi order by {1} desc limit {0};", iFjoldi, strValu, whereHlut);
                }
                else
                {
                    strSql = string.Format(
                    "SELECT case CHAR_LENGTH(k.notandi) WHEN '13' then 'Gestur' WHEN '10' then 'Starfsmaður' WHEN '21' then 'Skjalamyndari' ELSE null end as hlutverk,  nafn, count(*) as askja, count(distinct p.karfa) as fj_pantana, avg(TIMESTAMPDIFF(Day,p.dags_lanad, p.dags_skilad)) as timi, max(TIMESTAMPDIFF(Day,p.dags_lanad, p.dags_skilad)) as timiMax_utlans FROM karfa k, pontun p where k.karfa = p.karfa and p.stada != 'Hætt' and k.dagspantad between @fra and @til group by notandi order by {1} desc limit {0};", iFjoldi, strValu);
                }
            }

            DataTable instr = new DataTable();
            var ds = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStrengInnra(strNotandi), strSql, new MySqlParameter("@fra", dtFra), new MySqlParameter("@til", dtTil));

            instr = ds.Tables[0];

            return instr;
        }

        /// <summary>
        /// Counts distinct karfa per afhar_nr, using the same role-filter rules as
        /// sækjaNotendurPantad, with "Öll" as the no-limit value. skra is 'Afhendingaskrá' for sid
        /// 0 and 'Geymsluskrá' otherwise. Neither skra nor skjalasafn is grouped, so both come from
        /// some row of each afhar_nr group.
        /// </summary>
        public static DataTable sækjaOftastPantad(string strNotandi, string dtFra, string dtTil, string strFjoldi, string strHlutverk)
        {
            string[] hlutverkin = strHlutverk.Split('/');
            string whereHlut = string.Empty;
            if (hlutverkin.Length == 1 || hlutverkin.Length == 2)
            {
                foreach (string it in hlutverkin)
                {
                    int lengd;
                    if (!int.TryParse(it, out lengd))
                    {
                        continue;
                    }

                    if (whereHlut == string.Empty)
                    {
                        whereHlut = "length(notandi) = " + lengd;
                    }
                    else
                    {
                        whereHlut = whereHlut + " or length(notandi) = " + lengd;
                    }
                }
            }


            if (strFjoldi == "0")
            {
                whereHlut = "length(notandi) = 13";
            }

            if (strHlutverk == string.Empty)
            {
                whereHlut = "length(notandi) = 13 or length(notandi) = 21 or length(notandi) = 10";
            }
            string strSql = string.Empty;
            int iFjoldi;
            // As in sækjaNotendurPantad, a non-numeric strFjoldi other than "Öll" leaves iFjoldi
            // at 0 and yields LIMIT 0.
            int.TryParse(strFjoldi, out iFjoldi);

            if (strFjoldi == "Öll")
            {
                if (hlutverkin.Length == 1 || hlutverkin.Length == 2)
                {
                    strSql = string.Format(
                "SELECT case sid when '0' then 'Afhendingaskrá' else 'Geymsluskrá' end as skra,  concat(skjalamyndari, ' ', afhar_nr) as skjalasafn, count(distinct k.karfa) as fjoldi FROM pontun p, karfa k where k.karfa = p.karfa and p.stada != 'Hætt' and k.dagspantad between @fra and @til and ({0}) group by afhar_nr order by fjoldi desc;", whereHlut);
                }
                else
                {
                    strSql = 
                "SELECT case sid when '0' then 'Afhendingaskrá' else 'Geymsluskrá' end as skra,  concat(skjalamyndari, ' ', afhar_nr) as skjalasafn, count(distinct k.karfa) as fjoldi FROM pontun p, karfa k where k.karfa = p.karfa and p.stada != 'Hætt' and k.dagspantad between @fra and @til group by afhar_nr order by fjoldi desc;";
                }
            }
            else
            {
                if (hlutverkin.Length == 1 || hlutverkin.Length == 2)
                {
                    strSql = string.Format(
                    "SELECT case sid when '0' then 'Afhendingaskrá' else 'Geymsluskrá' end as skra,  concat(skjalamyndari, ' ', afhar_nr) as skjalasafn, count(distinct k.karfa) as fjoldi FROM pontun p, karfa k where k.karfa = p.karfa and p.stada != 'Hætt' and k.dagspantad between @fra and @til and ({1}) group by afhar_nr order by fjoldi desc limit {0};", iFjoldi, whereHlut);
                }
                else
                {
                    strSql = string.Format(
                    "SELECT case sid when '0' then 'Afhendingaskrá' else 'Geymsluskrá' end as skra,  concat(skjalamyndari, ' ', afhar_nr) as skjalasafn, count(distinct k.karfa) as fjoldi FROM pontun p, karfa k where k.karfa = p.karfa and p.stada != 'Hætt' and k.dagspantad between @fra and @til group by afhar_nr order by fjoldi desc limit {0};", iFjoldi);
                }
            }

            DataTable instr = new DataTable();
            var ds = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStrengInnra(strNotandi), strSql, new MySqlParameter("@fra", dtFra), new MySqlParameter("@til", dtTil));

            instr = ds.Tables[0];

            return instr;
        }

        /// <summary>
        /// Same as sækjaOftastPantad but grouped per audkenni and adding heiti as gagn, so the most
        /// ordered single items come first.
        /// </summary>
        public static DataTable sækjaOftastPantadGagn(string strNotandi, string dtFra, string dtTil, string strFjoldi, string strHlutverk)
        {
            string[] hlutverkin = strHlutverk.Split('/');
            string whereHlut = string.Empty;
            if (hlutverkin.Length == 1 || hlutverkin.Length == 2)
            {
                foreach (string it in hlutverkin)
                {
                    int lengd;
                    if (!int.TryParse(it, out lengd))
                    {
                        continue;
                    }

                    if (whereHlut == string.Empty)
                    {
                        whereHlut = "length(notandi) = " + lengd;
                    }
                    else
                    {
                        whereHlut = whereHlut + " or length(notandi) = " + lengd;
                    }
                }
            }


            if (strFjoldi == "0")
            {
                whereHlut = "length(notandi) = 13";
            }

            if (strHlutverk == string.Empty)
            {
                whereHlut = "length(notandi) = 13 or length(notandi) = 21 or length(notandi) = 10";
            }
            string strSql = string.Empty;
            int iFjoldi;
            int.TryParse(strFjoldi, out iFjoldi);

            if (strFjoldi == "Öll")
            {
                if (hlutverkin.Length == 1 || hlutverkin.Length == 2)
                {
                    strSql = string.Format(
                "SELECT case sid when '0' then 'Afhendingaskrá' else 'Geymsluskrá' end as skra, concat(skjalamyndari, ' ', afhar_nr) as skjalasafn,heiti as gagn, count(distinct p.karfa) as fjoldi FROM pontun p, karfa k where k.karfa = p.karfa and p.stada != 'Hætt' and k.dagspantad between @fra and @til and ({0})  group by audkenni order by fjoldi desc;", whereHlut);
                }
                else
                {
                    strSql = 
                "SELECT case sid when '0' then 'Afhendingaskrá' else 'Geymsluskrá' end as skra, concat(skjalamyndari, ' ', afhar_nr) as skjalasafn,heiti as gagn, count(distinct p.karfa) as fjoldi FROM pontun p, karfa k where k.karfa = p.karfa and p.stada != 'Hætt' and k.dagspantad between @fra and @til   group by audkenni order by fjoldi desc;";
                }
            }
            else
            {
                if (hlutverkin.Length == 1 || hlutverkin.Length == 2)
                {
                    strSql = string.Format(
                "SELECT case sid when '0' then 'Afhendingaskrá' else 'Geymsluskrá' end as skra, concat(skjalamyndari, ' ', afhar_nr) as skjalasafn,heiti as gagn, count(distinct p.karfa) as fjoldi FROM pontun p, karfa k where k.karfa = p.karfa and p.stada != 'Hætt' and k.dagspantad between @fra and @til and ({1})    group by audkenni order by fjoldi desc limit {0};", iFjoldi, whereHlut);
                }
                else
                {
                    strSql = string.Format(
                "SELECT case sid when '0' then 'Afhendingaskrá' else 'Geymsluskrá' end as skra, concat(skjalamyndari, ' ', afhar_nr) as skjalasafn,heiti as gagn, count(distinct p.karfa) as fjoldi FROM pontun p, karfa k where k.karfa = p.karfa and p.stada != 'Hætt' and k.dagspantad between @fra and @til   group by audkenni order by fjoldi desc limit {0};", iFjoldi);
                }
            }

            DataTable instr = new DataTable();
            var ds = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStrengInnra(strNotandi), strSql, new MySqlParameter("@fra", dtFra), new MySqlParameter("@til", dtTil));

            instr = ds.Tables[0];

            return instr;
        }

        /// <summary>
        /// Returns one row with two counts in the range, excluding Hætt: rows with sid 0
        /// (afhendingaskra) and rows with any other sid (geymsluskra). The outer FROM only supplies
        /// rows for DISTINCT to collapse, so with no pontun and karfa pairs at all there is no row.
        /// </summary>
        public static DataTable pantadUr(string strNotandi, string dtFra, string dtTil, string strFjoldi)
        {
            string strSql = string.Empty;
            if (strFjoldi == string.Empty)
            {
                strSql = 
                "SELECT distinct (select count(*) from pontun p, karfa k where k.karfa = p.karfa and sid = 0 and p.stada != 'Hætt' and k.dagspantad between @fra and @til) as afhendingaskra, (select count(*) from pontun p, karfa k where k.karfa = p.karfa and sid != 0 and p.stada != 'Hætt' and k.dagspantad between @fra and @til) as geymsluskra FROM pontun p, karfa k where k.karfa = p.karfa;";
            }
            else
            {
                strSql = 
                "SELECT distinct (select count(*) from pontun p, karfa k where k.karfa = p.karfa and sid = 0 and k.dagspantad between @fra and @til) as afhendingaskra, (select count(*) from pontun p, karfa k where k.karfa = p.karfa and sid != 0 and p.stada != 'Hætt' and k.dagspantad between @fra and @til) as geymsluskra FROM pontun p, karfa k where k.karfa = p.karfa limit 0;";
            }
            DataTable instr = new DataTable();
            var ds = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStrengInnra(strNotandi), strSql, new MySqlParameter("@fra", dtFra), new MySqlParameter("@til", dtTil));

            instr = ds.Tables[0];

            return instr;
        }

        /// <summary>
        /// Counts distinct karfa per karfa.skrad, the value nyKarfa stores from strStaður, so every
        /// karfa created with "innra" falls in one group.
        /// </summary>
        public static DataTable pantadFra(string strNotandi, string dtFra, string dtTil, string strFjoldi)
        {
            string strSql = string.Empty;
            if (strFjoldi == string.Empty)
            {
                strSql = 
                 "SELECT skrad as skra, count(distinct k.karfa) as fjoldi FROM karfa k, pontun p where k.karfa = p.karfa and p.stada != 'Hætt' and k.dagspantad between @fra and @til group by skrad;";
            }
            else
            {
                strSql = 
                 "SELECT skrad as skra, count(distinct k.karfa) as fjoldi FROM karfa k, pontun p where k.karfa = p.karfa and p.stada != 'Hætt' and k.dagspantad between @fra and @til group by skrad limit 0";
            }

            DataTable instr = new DataTable();
            var ds = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStrengInnra(strNotandi), strSql, new MySqlParameter("@fra", dtFra), new MySqlParameter("@til", dtTil));

            instr = ds.Tables[0];

            return instr;
        }


        /// <summary>
        /// Per staddur, fjoldi counts rows whose afhendingaskrá entry, found by the fifth
        /// dash-separated part of audkenni, has a non-empty adgangur. alls counts every non-Hætt
        /// sid-0 row at that staddur in the range, so the two together give the proportion. The
        /// subquery is correlated through staddur = p.staddur.
        /// </summary>
        public static DataTable adgangurAfhending(string strNotandi, string dtFra, string dtTil, string strFjoldi)
        {
            string strSql = string.Empty;
            if (strFjoldi == string.Empty)
            {
                strSql = 
                 "SELECT staddur, count(*) as fjoldi, (select count(*) from pontun po, karfa ka where po.karfa = ka.karfa and  po.stada != 'Hætt' and sid = 0  and staddur = p.staddur and ka.dagspantad between @fra and @til) as alls FROM pontun p, afhendingaskrá a, karfa k where p.karfa = k.karfa and a.id = (SELECT SUBSTRING_INDEX(SUBSTRING_INDEX(p.audkenni,'-', 5), '-',-1)) and a.adgangur != '' and k.dagspantad between @fra and @til group by staddur;";
            }
            else
            {
                strSql = 
                 "SELECT staddur, count(*) as fjoldi,(select count(*) from pontun po, karfa ka where po.karfa = ka.karfa and  po.stada != 'Hætt' and sid = 0  and staddur = p.staddur and ka.dagspantad between @fra and @til) as alls FROM pontun p, afhendingaskrá a, karfa k where p.karfa = k.karfa and a.id = (SELECT SUBSTRING_INDEX(SUBSTRING_INDEX(p.audkenni,'-', 5), '-',-1)) and a.adgangur != '' and k.dagspantad between @fra and @til group by staddur limit 0";
            }

            DataTable instr = new DataTable();
            var ds = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStrengInnra(strNotandi), strSql, new MySqlParameter("@fra", dtFra), new MySqlParameter("@til", dtTil));

            instr = ds.Tables[0];

            return instr;
        }

        /// <summary>
        /// The same comparison for rows linked to skráningar through sid: rows with a non-empty
        /// skilyrði_aðgengi against all non-Hætt rows at the staddur whose sid is not 0.
        /// </summary>
        public static DataTable adgangurGeymsla(string strNotandi, string dtFra, string dtTil, string strFjoldi)
        {
            string strSql = string.Empty;
            if (strFjoldi == string.Empty)
            {
                strSql = 
                 "SELECT p.staddur, count(*) as fjoldi,(select count(*) from pontun po, karfa ka where po.karfa = ka.karfa and  po.stada != 'Hætt' and sid != 0  and staddur = p.staddur and ka.dagspantad between @fra and @til) as alls FROM pontun p, skráningar s, karfa k where p.karfa = k.karfa and s.id = p.sid and s.skilyrði_aðgengi != '' and k.dagspantad between @fra and @til group by staddur;";
            }
            else
            {
                strSql = 
                 "SELECT p.staddur, count(*) as fjoldi, (select count(*) from pontun po, karfa ka where po.karfa = ka.karfa and  po.stada != 'Hætt' and sid != 0  and staddur = p.staddur and ka.dagspantad between @fra and @til) as alls FROM pontun p, skráningar s, karfa k where p.karfa = k.karfa and s.id = p.sid and s.skilyrði_aðgengi != '' and k.dagspantad between @fra and @til group by staddur limit 0";
            }

            DataTable instr = new DataTable();
            var ds = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStrengInnra(strNotandi), strSql, new MySqlParameter("@fra", dtFra), new MySqlParameter("@til", dtTil));

            instr = ds.Tables[0];

            return instr;
        }

        /// <summary>
        /// Groups 13-character owners not starting with 000 by whole years between dagspantad and a
        /// date built from notandi. That date takes characters 5–6 as a two-digit year, 3–4 as
        /// month and 1–2 as day, with century 19 when character 10 is '9' and 20 otherwise. The age
        /// comes back as afhendingaskra and the owner count as geymsluskra.
        /// </summary>
        public static DataTable notendurAldur(string strNotandi, string dtFra, string dtTil, string strFjoldi)
        {
            string strSql = string.Empty;
            if (strFjoldi == string.Empty)
            {
                strSql = 
                 "SELECT TIMESTAMPDIFF(YEAR, case (SUBSTRING(k.notandi, 10,1)) when '9' then concat(19,substring(k.notandi, 5,2),'-',substring(k.notandi, 3,2),'-',substring(k.notandi, 1,2)) else concat(20,substring(k.notandi, 5,2),'-',substring(k.notandi, 3,2),'-',substring(k.notandi, 1,2)) end, k.dagspantad) as afhendingaskra, count(distinct notandi) as geymsluskra FROM karfa k where  length(k.notandi) = 13  and notandi not like '000%' and k.dagspantad between @fra and @til group by afhendingaskra order by afhendingaskra;";
            }
            else
            {
                strSql = 
                 "SELECT TIMESTAMPDIFF(YEAR, case (SUBSTRING(k.notandi, 10,1)) when '9' then concat(19,substring(k.notandi, 5,2),'-',substring(k.notandi, 3,2),'-',substring(k.notandi, 1,2)) else concat(20,substring(k.notandi, 5,2),'-',substring(k.notandi, 3,2),'-',substring(k.notandi, 1,2)) end, k.dagspantad) as afhendingaskra, count(distinct notandi) as geymsluskra FROM karfa k where  length(k.notandi) = 13  and notandi not like '000%' and k.dagspantad between @fra and @til group by afhendingaskra order by afhendingaskra limit 0;";
            }

            DataTable instr = new DataTable();
            var ds = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStrengInnra(strNotandi), strSql, new MySqlParameter("@fra", dtFra), new MySqlParameter("@til", dtTil));

            instr = ds.Tables[0];

            return instr;
        }

        /// <summary>
        /// Groups 13-character owners not starting with 000 by the text after the last comma in
        /// heimilisfang. SUBSTRING_INDEX with -1 returns the whole value when there is no comma,
        /// and a space after the comma stays part of the group key.
        /// </summary>
        public static DataTable notendurHeimili(string strNotandi, string dtFra, string dtTil, string strFjoldi)
        {
            string strSql = string.Empty;
            if (strFjoldi == string.Empty)
            {
                strSql = 
                "SELECT  substring_INDEX(heimilisfang, ',', -1) as heimili, count(distinct notandi) AS fjoldi FROM `geymsluskrá`.karfa k where length(notandi)  = 13 and k.dagspantad between @fra and @til and notandi not like '000%' group by heimili order by fjoldi desc, heimili;";
            }
            else
            {
                strSql = 
                "SELECT  substring_INDEX(heimilisfang, ',', -1) as heimili, count(distinct notandi) AS fjoldi FROM `geymsluskrá`.karfa k where length(notandi)  = 13 and k.dagspantad between @fra and @til and notandi not like '000%' group by heimili order by fjoldi desc, heimili limit 0;";
            }
            DataTable instr = new DataTable();
            var ds = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStrengInnra(strNotandi), strSql, new MySqlParameter("@fra", dtFra), new MySqlParameter("@til", dtTil));

            instr = ds.Tables[0];

            return instr;
        }

        /// <summary>
        /// Counts notendur registered per month for one hlutverk, through
        /// cTenging.sækjaTengiStrengYtri(). The grouping is by mánuður and hlutverk, not ár, so the
        /// same month of different years merges and ár comes from some row of the group.
        /// </summary>
        public static DataTable notendurNyskrad(string dtFra, string dtTil, string strFjoldi, string strHlutverk)
        {
            string strSql = string.Empty;
            if (strFjoldi == string.Empty)
            {
                strSql = 
                "SELECT year(dags_skráð) as ár, month(dags_skráð) as mánuður, hlutverk, count(*) as fjoldi FROM `geymsluskrá`.notendur n  where  hlutverk = @hlutverk and n.dags_skráð between @fra and @til  group by  mánuður, hlutverk order by ár, mánuður;";
            }
            else
            {
                strSql = 
                "SELECT year(dags_skráð) as ár, month(dags_skráð) as mánuður, hlutverk, count(*) as fjoldi FROM `geymsluskrá`.notendur n  where  hlutverk = @hlutverk and n.dags_skráð between @fra and @til  group by  mánuður, hlutverk order by ár, mánuður limit 0;";
            }
            DataTable instr = new DataTable();
            var ds = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStrengYtri(), strSql, new MySqlParameter("@fra", dtFra), new MySqlParameter("@til", dtTil), new MySqlParameter("@hlutverk", strHlutverk));

            instr = ds.Tables[0];

            return instr;
        }

        /// <summary>
        /// Returns one row: alls counts distinct owners in the range, and the subqueries split them
        /// by notandi length and a leading 000 into gild, ógild, starfsmenn and skjalamyndarar. The
        /// LIMIT 0 form drops the date range from its subqueries, but since it returns no rows this
        /// changes nothing.
        /// </summary>
        public static DataTable notendurHlutverk(string strNotandi, string dtFra, string dtTil, string strFjoldi)
        {
            string strSql = string.Empty;
            if (strFjoldi == string.Empty)
            {
                strSql = 
                 "select count(distinct notandi) as alls, (SELECT count(distinct notandi) FROM karfa where length(notandi) = 13 and notandi not like '000%' and dagspantad between @fra and @til) as gild, (select count(distinct notandi) FROM karfa where length(notandi) = 13 and notandi like '000%'  and dagspantad between @fra and @til) as ógild, (select count(distinct notandi) FROM karfa where length(notandi) = 10  and dagspantad between @fra and @til) as starfsmenn, (select count(distinct notandi) FROM karfa where length(notandi) = 21  and dagspantad between @fra and @til) as skjalamyndarar from karfa k where  k.dagspantad between @fra and @til;";
            }
            else
            {
                strSql = 
                 "select count(distinct notandi) as alls, (SELECT count(distinct notandi) FROM karfa where length(notandi) = 13 and notandi not like '000%') as gild, (select count(distinct notandi) FROM karfa where length(notandi) = 13 and notandi like '000%') as ógild, (select count(distinct notandi) FROM karfa where length(notandi) = 10) as starfsmenn, (select count(distinct notandi) FROM karfa where length(notandi) = 21) as skjalamyndarar from karfa k where  k.dagspantad between @fra and @til limit 0;";
            }

            DataTable instr = new DataTable();
            var ds = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStrengInnra(strNotandi), strSql, new MySqlParameter("@fra", dtFra), new MySqlParameter("@til", dtTil));

            instr = ds.Tables[0];

            return instr;
        }

        /// <summary>
        /// Totals per karfa.skrad value: distinct owners, skjalamyndari, karfa and afhar_nr, plus
        /// the row count. skrad itself is not selected, so the rows come back unlabelled, one per
        /// value.
        /// </summary>
        public static DataTable almenntPantad(string strNotandi, string dtFra, string dtTil)
        {
            string strSql = string.Empty;

            strSql = 
                 "SELECT count(distinct notandi) as notandi, count(distinct skjalamyndari) as skjalamyndari, count(*) as oskjur, count(distinct k.karfa) as karfa, count(distinct afhar_nr) as sofn FROM karfa k , pontun p where k.karfa = p.karfa  and k.dagspantad between @fra and @til group by skrad;";

            DataTable instr = new DataTable();
            var ds = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStrengInnra(strNotandi), strSql, new MySqlParameter("@fra", dtFra), new MySqlParameter("@til", dtTil));

            instr = ds.Tables[0];

            return instr;
        }

        /// <summary>
        /// Distinct years of dagspantad in ascending order.
        /// </summary>
        public static DataTable saekjaArtalPantad(string strNotandi)
        {
            string strSql = string.Empty;

            strSql = string.Format(
                 "SELECT distinct year(dagspantad) as ar FROM karfa k order by ar;");

            DataTable instr = new DataTable();
            var ds = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStrengInnra(strNotandi), strSql);

            instr = ds.Tables[0];

            return instr;
        }

        /// <summary>
        /// Returns athugasemdir of one karfa. No row makes the .ToString() call throw and the catch
        /// returns the fallback text, while a NULL value gives an empty string.
        /// </summary>
        public static string sækjaAthugasemdirKörfu(string strNotandi, int iKarfa)
        {
            string strSql = string.Format(
            @"SELECT athugasemdir FROM `geymsluskrá`.karfa k where karfa = {0}",
            iKarfa);
            string svar = string.Empty;

            try
            {

                svar = MySqlHelper.ExecuteScalar(cTenging.sækjaTengiStrengInnra(strNotandi), strSql).ToString();
            }
            catch (Exception)
            {
                svar = "ekkert svar";
            }


            return svar;
        }






    }











}
