/*
 * Holds one row of the MySQL `skráningar` table in public fields, with code to load a row by id,
 * reset every field to defaults, and prepare a new record either under a parent or at the top
 * level, plus static helpers that fetch single columns, counts or small tables. Loading goes
 * through sækjaSkráningu, which copies each column into a field, or falls back to hreinsaHlut when
 * no row exists. Nýskrá also starts from hreinsaHlut and then copies values from a loaded parent.
 * The constructors also fill the level list and column comments through sækjaEnum and
 * sækjaDálkaComments; all but the parameterless one do so only when the active user check passes.
 * Each query picks one of three connection sources: cTenging.sækjaTengiStreng(),
 * cTenging.sækjaTengiStrengInnra with a user value, or the connStrVef setting.
 */
using System;
using System.Data;
using System.Text.RegularExpressions;
using MySql.Data.MySqlClient;

namespace ClassLibraryGeymir
{
    public partial class cSkráning
    {
        #region Breytur
        
        /// <summary>
        /// Database id; 0 means no loaded row, which is what hreinsaHlut restores, including when
        /// sækjaSkráningu finds no row.
        /// </summary>
        public int m_iID = 0;
        public int Vörslustofnun = 0;
        public int Skjalamyndari = 0;
        /// <summary>
        /// Parent record id; Nýskrá sets it from the parent's ID, or to 0 for a top-level record.
        /// </summary>
        public int TilheyrirSkráningu = 0;
        /// <summary>
        /// Defaults to "læst"; Nýskrá copies the parent's value so a child starts with the same
        /// setting.
        /// </summary>
        public string Ritskoðun = "læst";
        /// <summary>
        /// Read from the tilbuin column with NULL mapped to 0; the counting helpers below split
        /// records into tilbuin = 1 and tilbuin 0 or NULL.
        /// </summary>
        public int Tilbuin = 0;
        public string Auðkenni = "";
        public string Heiti = "";
        /// <summary>
        /// Backing field for Tímabil; hreinsaHlut and sækjaSkráningu write it directly, so stored
        /// values skip the setter's normalization.
        /// </summary>
        string m_strTímabil = "";
        /// <summary>
        /// Level in the hierarchy; Nýskrá puts a child one step below its parent in the order
        /// Afhending, Yfirskjalaflokkur, Skjalaflokkur, Kassi, Örk, Skjal.
        /// </summary>
        public string Upplýsingastig = "";

        /// <summary>
        /// Level values filled by sækjaEnum and exposed through Upplýsingastigalisti; stays null
        /// when a constructor's user check fails.
        /// </summary>
        DataTable m_dtbUpplýsingastig = null;

        public string MagnLýsing = "";
        public string HeitiSkjalamyndara = "";
        public string SagaSkjalamyndara = "";
        public string SagaSkjalanna = "";
        public string AfhendingarOgTilfærslur = "";
        public string YfirlitOgInnihald = "";
        public string Tímaáætlanir = "";
        public string FyrirsjáanlegarViðbætur = "";
        public string InnriSkipan = "";
        public string SkilyrðiFyrirAðgengi = "";
        public string SkilyrðiUmEndurprentun = "";
        public string Tungumál = "";
        public string YtriEinkenniOgTæknilegSkilyrði = "";
        public string Hjálpargögn = "";
        public string TilvistOgStaðsetningFrumrita = "";
        public string TilvistOgStaðsetningAfrita = "";
        public string SkyldSkjöl = "";
        public string Útgáfuupplýsingar = "";
        public string Athugasemdir = "";
        public string AthugasemdirSkjalavarðar = "";
        public string ReglurOgVenjur = "";
        public string Dagsetningar = "";
        public string HeitiVörslustofnunar = "";
        string m_strHverSkráði = "";
        /// <summary>
        /// DateTime.MinValue is used for no date, both before loading and when the database column
        /// is NULL.
        /// </summary>
        DateTime m_dtmDagsSkráð = DateTime.MinValue;
        string m_strHverBreytti = "";
        DateTime m_dtmDagsBreytt = DateTime.MinValue;

        /// <summary>
        /// Column comments for `skráningar`, filled by sækjaDálkaComments; stays null when a
        /// constructor's user check fails.
        /// </summary>
        DataTable m_dtbDálkaComment = null;

        /// <summary>
        /// Backs Tekkad; hreinsaHlut does not reset it.
        /// </summary>
        public bool m_bTekkad = false;

        public int m_bTilBuin = 0;
        #endregion

        #region Smiðir og hreinsun
        /// <summary>
        /// Sets the level to Afhending and loads the level list and column comments with no
        /// active-user check.
        /// </summary>
        public cSkráning()
        {
            this.Upplýsingastig = "Afhending";
            this.m_dtbUpplýsingastig = this.sækjaEnum("skráningar", "upplýsingastig");
            this.m_dtbDálkaComment = this.sækjaDálkaComments("skráningar");
        }
        /// <summary>
        /// Like the parameterless constructor but passes true as sækjaEnum's third argument, and
        /// does nothing unless the active user's ID is non-empty, leaving every field at its
        /// declared initial value.
        /// </summary>
        public cSkráning(bool bVefur)
        {
            if (cNotandi.VirkurNotandi.ID != string.Empty)
            {
                this.Upplýsingastig = "Afhending";
                this.m_dtbUpplýsingastig = this.sækjaEnum("skráningar", "upplýsingastig", true);
                this.m_dtbDálkaComment = this.sækjaDálkaComments("skráningar");
            }
        }
        /// <summary>
        /// Starts a record at the given level; the value is stored as given, without checking it
        /// against the level list.
        /// </summary>
        public cSkráning(string strUpplýsingastig)
        {
            if (cNotandi.VirkurNotandi.ID != string.Empty)
            {
                this.Upplýsingastig = strUpplýsingastig;
                this.m_dtbUpplýsingastig = this.sækjaEnum("skráningar", "upplýsingastig");
                this.m_dtbDálkaComment = this.sækjaDálkaComments("skráningar");
            }
        }
        /// <summary>
        /// Loads the record with this id when the active user's ID is non-empty or the role is
        /// "Gestur"; when no row exists, sækjaSkráningu clears the object so ID stays 0.
        /// </summary>
        public cSkráning(int iID)
        {
            if (cNotandi.VirkurNotandi.ID != string.Empty || cNotandi.VirkurNotandi.Hlutverk == "Gestur")
            {
                this.sækjaSkráningu(iID);
                this.m_dtbUpplýsingastig = this.sækjaEnum("skráningar", "upplýsingastig");
                this.m_dtbDálkaComment = this.sækjaDálkaComments("skráningar");
            }
        }
        /// <summary>
        /// Loads by identifier through sækjaSkráninguInnra with the given user value, under the
        /// same user-or-guest check as the id constructor.
        /// </summary>
        public cSkráning(string strAuðkenni, string strNotandi)
        {
            if (cNotandi.VirkurNotandi.ID != string.Empty || cNotandi.VirkurNotandi.Hlutverk == "Gestur")
            {
                this.sækjaSkráninguInnra(strAuðkenni, strNotandi);
                this.m_dtbUpplýsingastig = this.sækjaEnum("skráningar", "upplýsingastig");
                this.m_dtbDálkaComment = this.sækjaDálkaComments("skráningar");
            }
        }
        /// <summary>
        /// Turns this object into an unsaved new record: everything is cleared first, then either a
        /// parent (iParent &gt; 0) supplies level, institution, creator, identifier base, period
        /// and censorship, or the two ids create a top-level Afhending record. The parent branch
        /// wins whenever iParent is positive, and the other two arguments are then ignored. Nothing
        /// is written to the database here.
        /// </summary>
        public void Nýskrá(int iVörslustofnun, int iSkjalamyndari, int iParent)
        {
            this.hreinsaHlut();

            if (iParent > 0)
            {
                // The parent is loaded through the id constructor, so its user-or-guest check
                // applies; if that check fails the parent's level is empty and no case below
                // matches.
                cSkráning objSkráning = new cSkráning(iParent);
                // Example: a parent at "Kassi" gives a child at "Örk". A parent at "Skjal" or any
                // unlisted value matches no case, so the level stays "Afhending" as set by
                // hreinsaHlut.
                switch (objSkráning.Upplýsingastig)
                {
                    case "Afhending":
                        this.Upplýsingastig = "Yfirskjalaflokkur";
                        break;
                    case "Yfirskjalaflokkur":
                        this.Upplýsingastig = "Skjalaflokkur";
                        break;
                    case "Skjalaflokkur":
                        this.Upplýsingastig = "Kassi";
                        break;
                    case "Kassi":
                        this.Upplýsingastig = "Örk";
                        break;
                    case "Örk":
                        this.Upplýsingastig = "Skjal";
                        break;
                }
                this.Vörslustofnun = objSkráning.Vörslustofnun;
                this.Skjalamyndari = objSkráning.Skjalamyndari;
                this.HeitiSkjalamyndara = objSkráning.HeitiSkjalamyndara;
                this.TilheyrirSkráningu = objSkráning.ID;
                // The new identifier is built by AuðkenniBúaTil from the parent's identifier.
                this.Auðkenni = this.AuðkenniBúaTil(objSkráning.Auðkenni);
                // Assigned through the property, so the parent's period passes through the
                // setter's normalization.
                this.Tímabil = objSkráning.Tímabil;
                this.Ritskoðun = objSkráning.Ritskoðun;
            }
            else if (iVörslustofnun > 0 && iSkjalamyndari > 0)
            {
                // Reached only with no parent and both ids above zero; with neither, the object
                // stays as hreinsaHlut left it. The stored ids come from the loaded objects rather
                // than the arguments.
                cVörslustofnun objVörslustofnun = new cVörslustofnun(iVörslustofnun);
                cSkjalamyndari objSkjalamyndari = new cSkjalamyndari(iSkjalamyndari);

                this.Upplýsingastig = "Afhending";
                this.Vörslustofnun = objVörslustofnun.ID;
                this.Skjalamyndari = objSkjalamyndari.ID;
                this.HeitiSkjalamyndara = objSkjalamyndari.Heiti;
                // The title starts as the creator's name.
                this.Heiti = this.HeitiSkjalamyndara;
                // 0 marks a record with no parent.
                this.TilheyrirSkráningu = 0;
                this.Auðkenni = this.AuðkenniBúaTil("");
            }
        }
        #endregion

        #region Færslur
        /// <summary>
        /// Read-only view of m_iID; 0 means nothing loaded.
        /// </summary>
        public int ID
        {
            get { return m_iID; }
        }
        public bool Tekkad
        {
            get
            {
                return m_bTekkad;
            }
            set
            {
                m_bTekkad = value;
            }
        }

        /// <summary>
        /// Period text; the setter rewrites a "number - number" range into the compact
        /// "number-number" form.
        /// </summary>
        public string Tímabil
        {
            get
            {
                return m_strTímabil;
            }
            set
            {
                //mæta tímabili af sniðinu 1999 - 2000.
                if (Regex.IsMatch(value, @"\d+ *-+ *\d+"))
                {
                    // Example: "1999 - 2000" and "1999--2000" both become "1999-2000". The pattern
                    // is unanchored, so from "ca 1999 - 2000 approx" only the first match is kept
                    // and the surrounding text is dropped. Values without two dash-separated
                    // numbers are stored unchanged, and a null value throws in Regex.IsMatch.
                    Match m = Regex.Match(value, @"(\d+) *-+ *(\d+)");
                    value = string.Format("{0}-{1}", m.Groups[1].Value, m.Groups[2].Value);
                }

                this.m_strTímabil = value;
            }
        }

        /// <summary>
        /// The table from sækjaEnum; null if the constructor skipped loading it.
        /// </summary>
        public DataTable Upplýsingastigalisti
        {
            get
            {
                return m_dtbUpplýsingastig;
            }
        }
        /// <summary>
        /// Audit fields are read-only here and are set only by sækjaSkráningu or cleared by
        /// hreinsaHlut.
        /// </summary>
        public string Hver_skráði
        {
            get
            {
                return m_strHverSkráði;
            }
        }
        public DateTime Dags_skráð
        {
            get
            {
                return m_dtmDagsSkráð;
            }
        }
        public string Hver_breytti
        {
            get
            {
                return m_strHverBreytti;
            }
        }
        public DateTime Dags_breytt
        {
            get
            {
                return m_dtmDagsBreytt;
            }
        }
        #endregion

        #region Föll
        /// <summary>
        /// Resets every field that sækjaSkráningu loads to the defaults of a new record. These
        /// defaults differ from the field initializers: Tungumál becomes "Íslenska" and
        /// ReglurOgVenjur gets the ISAD(G) text. m_bTekkad, m_bTilBuin, HeitiVörslustofnunar and
        /// both DataTables are left as they are.
        /// </summary>
        public void hreinsaHlut()
        {
            m_iID = 0;
            this.Vörslustofnun = 0;
            this.Skjalamyndari = 0;
            this.TilheyrirSkráningu = 0;
            this.Ritskoðun = "læst";
            this.Auðkenni = "";
            this.Heiti = "";
            m_strTímabil = "";
            // Nýskrá relies on this value when a parent's level matches none of its cases.
            this.Upplýsingastig = "Afhending";
            this.MagnLýsing = "";
            this.HeitiSkjalamyndara = "";
            this.SagaSkjalamyndara = "";
            this.SagaSkjalanna = "";
            this.AfhendingarOgTilfærslur = "";
            this.YfirlitOgInnihald = "";
            this.Tímaáætlanir = "";
            this.FyrirsjáanlegarViðbætur = "";
            this.InnriSkipan = "";
            this.SkilyrðiFyrirAðgengi = "";
            this.SkilyrðiUmEndurprentun = "";
            this.Tungumál = "Íslenska";
            this.YtriEinkenniOgTæknilegSkilyrði = "";
            this.Hjálpargögn = "";
            this.TilvistOgStaðsetningFrumrita = "";
            this.TilvistOgStaðsetningAfrita = "";
            this.SkyldSkjöl = "";
            this.Útgáfuupplýsingar = "";
            this.Athugasemdir = "";
            this.AthugasemdirSkjalavarðar = "";
            this.ReglurOgVenjur = "ISAD(G) Alþjóðlegur staðall fyrir skjalasöfn (General International Standard for Archival Description)";
            this.Dagsetningar = "";
            m_strHverSkráði = "";
            m_dtmDagsSkráð = DateTime.MinValue;
            m_strHverBreytti = "";
            m_dtmDagsBreytt = DateTime.MinValue;
            this.Tilbuin = 0;
        }

        /// <summary>
        /// Quotes a column name as a MySQL identifier by wrapping it in backticks and doubling any
        /// backtick inside, e.g. a`b becomes `a``b`. This is needed because column names cannot be
        /// bound as parameters.
        /// </summary>
        private static string dálkaheiti(string strHeiti)
        {
            return "`" + strHeiti.Replace("`", "``") + "`";
        }

        /// <summary>
        /// Returns one column of the record with this id as text. The int id is formatted straight
        /// into the SQL. Convert.ToString turns both a missing row (null) and a NULL value (DBNull)
        /// into an empty string, so callers cannot tell them apart.
        /// </summary>
        public static string sækjaEinindi(int pID, string pEinindi)
        {
            string strStr = string.Format("SELECT {0} FROM `skráningar` WHERE id={1}", dálkaheiti(pEinindi), pID);
            string strResult = Convert.ToString(MySqlHelper.ExecuteScalar(cTenging.sækjaTengiStreng(), strStr));
            return strResult;
        }
        public static string sækjaEinindi(string strAuðkenni, string pEinindi)
        {
            string strReturnStr = string.Format("SELECT {0} FROM `skráningar` WHERE auðkenni=@audkenni", dálkaheiti(pEinindi));
            string strResult = Convert.ToString(MySqlHelper.ExecuteScalar(cTenging.sækjaTengiStreng(), strReturnStr, new MySqlParameter("@audkenni", strAuðkenni)));
            return strResult;
        }
        /// <summary>
        /// Same as the id lookup, but on the connection from sækjaTengiStrengInnra for the given
        /// user value.
        /// </summary>
        public static string sækjaEinindiInnra(int pID, string pEinindi, string strNotandi)
        {
            string strStr = string.Format("SELECT {0} FROM `skráningar` WHERE id={1}", dálkaheiti(pEinindi), pID);
            string strResult = Convert.ToString(MySqlHelper.ExecuteScalar(cTenging.sækjaTengiStrengInnra(strNotandi), strStr));
            return strResult;
        }
        /// <summary>
        /// Identifier lookup on the per-user connection.
        /// </summary>
        public static string sækjaEinindiInnra(string strAuðkenni, string pEinindi, string strNotandi)
        {
            string strReturnStr = string.Format("SELECT {0} FROM `skráningar` WHERE auðkenni=@audkenni", dálkaheiti(pEinindi));
            string strResult = Convert.ToString(MySqlHelper.ExecuteScalar(cTenging.sækjaTengiStrengInnra(strNotandi), strReturnStr, new MySqlParameter("@audkenni", strAuðkenni)));
            return strResult;
        }
        /// <summary>
        /// The Vefur variants run the same lookups through the connStrVef setting instead of
        /// cTenging.
        /// </summary>
        public static string sækjaEinindiVefur(int pID, string pEinindi)
        {
            string strStr = string.Format("SELECT {0} FROM `skráningar` WHERE id={1}", dálkaheiti(pEinindi), pID);
            string strResult = Convert.ToString(MySqlHelper.ExecuteScalar(Properties.Settings.Default.connStrVef, strStr));
            return strResult;
        }
        public static string sækjaEinindiVefur(string strAuðkenni, string pEinindi)
        {
            string strReturnStr = string.Format("SELECT {0} FROM `skráningar` WHERE auðkenni=@audkenni", dálkaheiti(pEinindi));
            string strResult = Convert.ToString(MySqlHelper.ExecuteScalar(Properties.Settings.Default.connStrVef, strReturnStr, new MySqlParameter("@audkenni", strAuðkenni)));
            return strResult;
        }
        /// <summary>
        /// Returns the whole afhendingar_tilfærslur text for an identifier, or an empty string when
        /// no row matches.
        /// </summary>
        public static string sækjaAfhendingarÁr(string strAuðkenni)
        {

            string strReturnStr = "SELECT `afhendingar_tilfærslur` FROM `skráningar` WHERE auðkenni= @audkenni";
            string strResult = Convert.ToString(MySqlHelper.ExecuteScalar(cTenging.sækjaTengiStreng(), strReturnStr, new MySqlParameter("@audkenni", strAuðkenni)));
            return strResult;
        }

        /// <summary>
        /// Returns the ritskoðun value for an identifier, empty when no row matches.
        /// </summary>
        public static string sækjaRitskoðun(string strAuðkenni)
        {
            string strReturnStr = "SELECT ritskoðun from skráningar WHERE auðkenni = @audkenni";
            string strResult = Convert.ToString(MySqlHelper.ExecuteScalar(cTenging.sækjaTengiStreng(), strReturnStr, new MySqlParameter("@audkenni", strAuðkenni)));
            return strResult;
        }

        /// <summary>
        /// ExecuteScalar yields only the first column of the first row, so with SELECT * the result
        /// is whichever column comes first in the table, as text.
        /// </summary>
        public static string sækjaAfVef(string strAuðkenni)
        {
            string strReturnStr = "SELECT * FROM `skráningar` WHERE auðkenni= @audkenni";
            string strResult = Convert.ToString(MySqlHelper.ExecuteScalar(Properties.Settings.Default.connStrVef, strReturnStr, new MySqlParameter("@audkenni", strAuðkenni)));
            return strResult;
        }

        /// <summary>
        /// Lists the identifiers of the Afhending-level records for one institution from the web
        /// connection; the int id is formatted in. The first table of the DataSet is returned, with
        /// zero rows when nothing matches.
        /// </summary>
        public static DataTable sækjaAfVefVorslustofnun(int iVarsla)
        {
            string strReturnStr = string.Format("SELECT auðkenni FROM skráningar s where s.vörslustofnun = {0} AND  upplýsingastig = 'Afhending'", iVarsla);
            DataSet ds = MySqlHelper.ExecuteDataset(Properties.Settings.Default.connStrVef, strReturnStr);
            DataTable dt = new DataTable();
            dt = ds.Tables[0];
            return dt;
        }

        /// <summary>
        /// Returns heiti_skjalamyndara for an identifier, empty when no row matches.
        /// </summary>
        public static string sækjaNafnSkjalaMyndara(string strAuðkenni)
        {
            string strReturnStr = "SELECT `heiti_skjalamyndara` FROM `skráningar` WHERE auðkenni= @audkenni";
            string strResult = Convert.ToString(MySqlHelper.ExecuteScalar(cTenging.sækjaTengiStreng(), strReturnStr, new MySqlParameter("@audkenni", strAuðkenni)));
            return strResult;
        }
        /// <summary>
        /// Returns a one-column table of the ids of every record for the given creator from the
        /// standard connection.
        /// </summary>
        public DataTable sækjaÖllGögnIdSkjalamyndara(int iSkjalamyndari)
        {
            DataSet ds = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStreng(), "SELECT id FROM Skráningar where skjalamyndari = " + iSkjalamyndari);
            DataTable dt = new DataTable();
            dt = ds.Tables[0];
            return dt;
        }
        /// <summary>
        /// Same query as sækjaÖllGögnIdSkjalamyndara, run on connStrVef.
        /// </summary>
        public DataTable sækjaÖllGögnIdSkjalamyndaraVefur(int iSkjalamyndari)
        {
            DataSet ds = MySqlHelper.ExecuteDataset(Properties.Settings.Default.connStrVef, "SELECT id FROM skráningar where skjalamyndari = " + iSkjalamyndari);
            DataTable dt = new DataTable();
            dt = ds.Tables[0];
            return dt;
        }
        /// <summary>
        /// Counts Afhending records whose afhendingar_tilfærslur text starts with the year, e.g.
        /// 2015 becomes LIKE '2015%'.
        /// </summary>
        public static int sækjaFjöldaAfhendingPrÁR(int iAfhendingarÁr)
        {
            string strReturnStr = string.Format("SELECT  count(*) FROM `skráningar` s where afhendingar_tilfærslur like '{0}%' and upplýsingastig = 'Afhending' ;", iAfhendingarÁr);
            int iResult = Convert.ToInt32(MySqlHelper.ExecuteScalar(cTenging.sækjaTengiStreng(), strReturnStr));
            return iResult;
        }

        /// <summary>
        /// Counts records whose identifier starts with strAuðkenni and whose chosen column contains
        /// strOrd. The column name is quoted by dálkaheiti and both values are bound, but any % or
        /// _ in them still acts as a LIKE wildcard.
        /// </summary>
        public static int finnaFjoldaTilvikaOrdaAfhendingar(string strOrd, string strAuðkenni, string strDalkur)
        {
            string strReturnStr = string.Format("SELECT count(*) FROM `geymsluskrá`.`skráningar` s where {0} like CONCAT('%', @ord, '%') and auðkenni like CONCAT(@audkenni, '%');", dálkaheiti(strDalkur));
            int fjöldi = Convert.ToInt32(MySqlHelper.ExecuteScalar(cTenging.sækjaTengiStreng(), strReturnStr, new MySqlParameter("@ord", strOrd), new MySqlParameter("@audkenni", strAuðkenni)));
            return fjöldi;
        }

        /// <summary>
        /// Returns identifier and text pairs, ordered by identifier, for records under an
        /// identifier prefix whose chosen column contains the word. Only the nine column names
        /// listed in the switch produce a query; any other name leaves the query string empty.
        /// </summary>
        public static DataTable finnaFjoldaTilvikaOrdaAfhendingarTafla(string strOrd, string strAuðkenni, string strRitskoðun, string strDalkur)
        {
            DataSet ds = new DataSet();
            string strReturnStr = string.Empty;

            switch (strDalkur)
            {
                case "yfirlit_innihald":
                    strReturnStr = "SELECT auðkenni, yfirlit_innihald FROM `geymsluskrá`.`skráningar` s where yfirlit_innihald like CONCAT('%', @ord, '%') and auðkenni like CONCAT(@audkenni, '%') order by auðkenni;";
                    break;
                case "magn_lýsing":
                    strReturnStr = "SELECT auðkenni, magn_lýsing FROM `geymsluskrá`.`skráningar` s where magn_lýsing like CONCAT('%', @ord, '%') and auðkenni like CONCAT(@audkenni, '%') order by auðkenni;";
                    break;
                case "saga_skjalamyndara":
                    strReturnStr = "SELECT auðkenni, saga_skjalamyndara FROM `geymsluskrá`.`skráningar` s where saga_skjalamyndara like CONCAT('%', @ord, '%') and auðkenni like CONCAT(@audkenni, '%') order by auðkenni;";
                    break;
                case "saga_skjalanna":
                    strReturnStr = "SELECT auðkenni, saga_skjalanna FROM `geymsluskrá`.`skráningar` s where saga_skjalanna like CONCAT('%', @ord, '%') and auðkenni like CONCAT(@audkenni, '%') order by auðkenni;";
                    break;
                case "tímaáætlanir":
                    strReturnStr = "SELECT auðkenni, tímaáætlanir FROM `geymsluskrá`.`skráningar` s where tímaáætlanir like CONCAT('%', @ord, '%') and auðkenni like CONCAT(@audkenni, '%') order by auðkenni;";
                    break;
                case "fyrirsjáanlegar_viðbætur":
                    strReturnStr = "SELECT auðkenni, fyrirsjáanlegar_viðbætur FROM `geymsluskrá`.`skráningar` s where fyrirsjáanlegar_viðbætur like CONCAT('%', @ord, '%') and auðkenni like CONCAT(@audkenni, '%') order by auðkenni;";
                    break;
                case "innri_skipan":
                    strReturnStr = "SELECT auðkenni, innri_skipan FROM `geymsluskrá`.`skráningar` s where innri_skipan like CONCAT('%', @ord, '%') and auðkenni like CONCAT(@audkenni, '%') order by auðkenni;";
                    break;
                case "athugasemdir":
                    strReturnStr = "SELECT auðkenni, athugasemdir FROM `geymsluskrá`.`skráningar` s where athugasemdir like CONCAT('%', @ord, '%') and auðkenni like CONCAT(@audkenni, '%') order by auðkenni;";
                    break;
                case "athugasemdir_skjalavarðar":
                    strReturnStr = "SELECT auðkenni, athugasemdir_skjalavarðar FROM `geymsluskrá`.`skráningar` s where athugasemdir_skjalavarðar like CONCAT('%', @ord, '%') and auðkenni like CONCAT(@audkenni, '%') order by auðkenni;";
                    break;
            }

            // "ritskoðað" sends the search to the web connection; any other value uses the
            // standard one.
            if (strRitskoðun == "ritskoðað")
            {
                ds = MySqlHelper.ExecuteDataset(Properties.Settings.Default.connStrVef, strReturnStr, new MySqlParameter("@ord", strOrd), new MySqlParameter("@audkenni", strAuðkenni));
            }
            else
            {
                ds = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStreng(), strReturnStr, new MySqlParameter("@ord", strOrd), new MySqlParameter("@audkenni", strAuðkenni));
            }
            DataTable dt = new DataTable();
            dt = ds.Tables[0];
            return dt;
        }

        /// <summary>
        /// Counts Afhending records whose identifier ends with the given text, because the pattern
        /// puts % only in front.
        /// </summary>
        public static int sækjaFjöldaAfhending(string strArAfhNr)
        {
            string strReturnStr = "SELECT  count(*) FROM `skráningar` s where upplýsingastig = 'Afhending' and auðkenni like CONCAT('%', @arafhnr) ;";
            int iResult = Convert.ToInt32(MySqlHelper.ExecuteScalar(cTenging.sækjaTengiStreng(), strReturnStr, new MySqlParameter("@arafhnr", strArAfhNr)));

            return iResult;
        }
        /// <summary>
        /// Counts all records whose identifier starts with the given one, which includes the record
        /// itself and every level below it. A prefix also matches identifiers that only begin with
        /// the same characters.
        /// </summary>
        public static string sækjaFjöldaFærslnaAfhending(string strAuðkenni)
        {
            string strReturnStr = "SELECT  count(*) FROM `skráningar` s where  auðkenni like CONCAT(@audkenni, '%') ;";
            string strResult = Convert.ToString(MySqlHelper.ExecuteScalar(cTenging.sækjaTengiStreng(), strReturnStr, new MySqlParameter("@audkenni", strAuðkenni)));
            return strResult;
        }
        /// <summary>
        /// Counts Kassi-level records under an identifier prefix.
        /// </summary>
        public static string sækjaFjöldaKassaUndir(string strAuðkenni)
        {
            string strReturnStr = "SELECT count(*) FROM `geymsluskrá`.`skráningar` s where auðkenni like CONCAT(@audkenni, '%') and upplýsingastig = 'Kassi';";
            string strResult = Convert.ToString(MySqlHelper.ExecuteScalar(cTenging.sækjaTengiStreng(), strReturnStr, new MySqlParameter("@audkenni", strAuðkenni)));
            return strResult;
        }
        /// <summary>
        /// Counts Skjal-level records under an identifier prefix.
        /// </summary>
        public static string sækjaFjöldaSkjalaUndir(string strAuðkenni)
    {
            string strReturnStr = "SELECT count(*) FROM `geymsluskrá`.`skráningar` s where auðkenni like CONCAT(@audkenni, '%') and upplýsingastig = 'Skjal';";
            string strResult = Convert.ToString(MySqlHelper.ExecuteScalar(cTenging.sækjaTengiStreng(), strReturnStr, new MySqlParameter("@audkenni", strAuðkenni)));
            return strResult;
        }
        /// <summary>
        /// Same count, but on the sækjaTengiStrengInnra connection built from a fixed user value.
        /// </summary>
        public static string sækjaFjöldaSkjalaUndirInnra(string strAuðkenni)
    {
            string strReturnStr = "SELECT count(*) FROM `geymsluskrá`.`skráningar` s where auðkenni like CONCAT(@audkenni, '%') and upplýsingastig = 'Skjal';";
            string strResult = Convert.ToString(MySqlHelper.ExecuteScalar(cTenging.sækjaTengiStrengInnra("0000000000"), strReturnStr, new MySqlParameter("@audkenni", strAuðkenni)));
            return strResult;
        }
        /// <summary>
        /// Prefix count on connStrVef.
        /// </summary>
        public static string sækjaFjöldaFærslnaAfhendingVefur(string strAuðkenni)
        {
            string strReturnStr = "SELECT  count(*) FROM `skráningar` s where  auðkenni like CONCAT(@audkenni, '%') ;";
            string strResult = Convert.ToString(MySqlHelper.ExecuteScalar(Properties.Settings.Default.connStrVef, strReturnStr, new MySqlParameter("@audkenni", strAuðkenni)));
            return strResult;
        }
        /// <summary>
        /// Prefix count on the per-user connection.
        /// </summary>
        public static string sækjaFjöldaFærslnaAfhendingInnra(string strAuðkenni, string strNotandi)
        {
            string strReturnStr = "SELECT  count(*) FROM `skráningar` s where  auðkenni like CONCAT(@audkenni, '%') ;";
            string strResult = Convert.ToString(MySqlHelper.ExecuteScalar(cTenging.sækjaTengiStrengInnra(strNotandi), strReturnStr, new MySqlParameter("@audkenni", strAuðkenni)));
            return strResult;
        }
        /// <summary>
        /// string.Format writes the bool as True or False, which MySQL reads as 1 or 0, and IFNULL
        /// makes a NULL tilbuin count as 0. So true counts tilbuin = 1 and false counts 0 or NULL.
        /// </summary>
        public static string sækjaFjöldaFærslnaAfhending(bool erBirt)
        {
            string strReturnStr = string.Format("SELECT  count(*) FROM `skráningar` s where  IFNULL(tilbuin, 0) = {0} ;", erBirt);
            string strResult = Convert.ToString(MySqlHelper.ExecuteScalar(cTenging.sækjaTengiStreng(), strReturnStr));
            return strResult;
        }
        /// <summary>
        /// Spells out the same split as the IFNULL form for the per-user connection: true gives
        /// tilbuin = 1, false gives tilbuin 0 or NULL.
        /// </summary>
        public static string sækjaFjöldaFærslnaAfhendingInnra(bool erBirt, string strNotandi)
        {
            string strReturnStr = string.Empty;
            if (erBirt)
            {
                strReturnStr = string.Format("SELECT  count(*) FROM `skráningar` s where  tilbuin = 1 ;",  erBirt);
            }
            else
            {
                strReturnStr = string.Format("SELECT  count(*) FROM `skráningar` s where  (tilbuin = 0 or tilbuin is null);",erBirt);
            }
            string strResult = Convert.ToString(MySqlHelper.ExecuteScalar(cTenging.sækjaTengiStrengInnra(strNotandi), strReturnStr));
            return strResult;
        }

        /// <summary>
        /// Counts Örk-level records under an identifier prefix.
        /// </summary>
        public static string sækjaFjöldaArknaAfhending(string strAuðkenni)
        {
            string strReturnStr = "SELECT  count(*) FROM `skráningar` s where  auðkenni like CONCAT(@audkenni, '%') and upplýsingastig = 'örk' ;";
            string strResult = Convert.ToString(MySqlHelper.ExecuteScalar(cTenging.sækjaTengiStreng(), strReturnStr, new MySqlParameter("@audkenni", strAuðkenni)));
            return strResult;
        }

        /// <summary>
        /// Counts Örk-level records across the whole table, split on tilbuin as in
        /// sækjaFjöldaFærslnaAfhending(bool).
        /// </summary>
        public static string sækjaFjöldaArknaAfhending(bool erBirt)
        {
            string strReturnStr = string.Format("SELECT count(*) FROM `skráningar` s where upplýsingastig = 'Örk' and  IFNULL(tilbuin, 0) = {0};", erBirt);
            string strResult = Convert.ToString(MySqlHelper.ExecuteScalar(cTenging.sækjaTengiStreng(), strReturnStr));
            return strResult;
        }

        /// <summary>
        /// Per-user version of the Örk count with the explicit tilbuin conditions.
        /// </summary>
        public static string sækjaFjöldaArknaAfhendingInnra(bool erBirt, string strNotandi)
        {
            string strReturnStr = string.Empty;
            if (erBirt)
            {
                strReturnStr = string.Format("SELECT count(*) FROM `skráningar` s where upplýsingastig = 'Örk' and  tilbuin = 1;",erBirt);
            }else
            {
                strReturnStr = string.Format("SELECT count(*) FROM `skráningar` s where upplýsingastig = 'Örk' and  (tilbuin = 0 or tilbuin is null);", erBirt);
            }
            string strResult = Convert.ToString(MySqlHelper.ExecuteScalar(cTenging.sækjaTengiStrengInnra(strNotandi), strReturnStr));
            return strResult;
        }


        /// <summary>
        /// Returns the record with institution and creator ids replaced by their names from
        /// vörslustofnanir and skjalamyndarar. Because these are inner joins, the table has no rows
        /// when the id is not found or either joined row is missing.
        /// </summary>
        public static DataTable sækjaSkráninguTafla(int iSkráningarID)
        {
            string strReturnStr = string.Format("SELECT s.id, v.opinbert_heiti as vörslustofnun, sk.heiti as skjalamyndari, s.`tilheyrir_skráningu`, s.`ritskoðun`, s.`auðkenni`, s.`heiti`, s.`tímabil`, s.`upplýsingastig`, s.`magn_lýsing`, s.`heiti_skjalamyndara`, s.`saga_skjalamyndara`, s.`saga_skjalanna`, s.`afhendingar_tilfærslur`, s.`yfirlit_innihald`, s.`tímaáætlanir`, s.`fyrirsjáanlegar_viðbætur`, s.`innri_skipan`, s.`skilyrði_aðgengi`, s.`skilyrði_endurprentun`, s.`tungumál`, s.`ytri_einkenni`, s.`hjálpargögn`, s.`tilvist_frumrita`, s.`tilvist_afrita`, s.`skyld_skjöl`, s.`útgáfuupplýsingar`, s.`athugasemdir`, s.`athugasemdir_skjalavarðar`, s.`reglur_venjur`, s.`dagsetningar`, s.`hver_skráði`, s.`hver_breytti`, s.`dags_breytt`, s.`tilbuin`  FROM skráningar s, vörslustofnanir v, skjalamyndarar sk where s.vörslustofnun = v.id and s.skjalamyndari = sk.id AND s.id='{0}'", iSkráningarID);
            DataSet ds = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStreng(), strReturnStr);
            DataTable dt = new DataTable();
            dt = ds.Tables[0];
            return dt;
        }

        /// <summary>
        /// Loads the record with this id into the fields, or clears the object when no row exists,
        /// so ID is 0 afterwards exactly when nothing was found.
        /// </summary>
        public void sækjaSkráningu(int iSkráningarID)
        {
            string strReturnStr = string.Format("SELECT * FROM `skráningar` WHERE id='{0}'", iSkráningarID);
            // ExecuteDataRow gives the first matching row or null.
            DataRow r = MySqlHelper.ExecuteDataRow(cTenging.sækjaTengiStreng(), strReturnStr);

            if (r != null)
            {
                m_iID = Convert.ToInt32(r["id"]);
                // The integer columns are read without a DBNull check, so they must be non-NULL
                // here; Convert.ToInt32 throws InvalidCastException on DBNull. String columns turn
                // NULL into an empty string.
                this.Vörslustofnun = Convert.ToInt32(r["vörslustofnun"]);
                this.Skjalamyndari = Convert.ToInt32(r["skjalamyndari"]);
                this.TilheyrirSkráningu = Convert.ToInt32(r["tilheyrir_skráningu"]);
                this.Ritskoðun = Convert.ToString(r["ritskoðun"]);
                this.Auðkenni = Convert.ToString(r["auðkenni"]);
                this.Heiti = Convert.ToString(r["heiti"]);
                // Written to the backing field, so the stored period is kept exactly as saved,
                // without normalization.
                this.m_strTímabil = Convert.ToString(r["tímabil"]);
                this.Upplýsingastig = Convert.ToString(r["upplýsingastig"]);
                this.MagnLýsing = Convert.ToString(r["magn_lýsing"]);
                this.HeitiSkjalamyndara = Convert.ToString(r["heiti_skjalamyndara"]);
                this.SagaSkjalamyndara = Convert.ToString(r["saga_skjalamyndara"]);
                this.SagaSkjalanna = Convert.ToString(r["saga_skjalanna"]);
                this.AfhendingarOgTilfærslur = Convert.ToString(r["afhendingar_tilfærslur"]);
                this.YfirlitOgInnihald = Convert.ToString(r["yfirlit_innihald"]);
                this.Tímaáætlanir = Convert.ToString(r["tímaáætlanir"]);
                this.FyrirsjáanlegarViðbætur = Convert.ToString(r["fyrirsjáanlegar_viðbætur"]);
                this.InnriSkipan = Convert.ToString(r["innri_skipan"]);
                this.SkilyrðiFyrirAðgengi = Convert.ToString(r["skilyrði_aðgengi"]);
                this.SkilyrðiUmEndurprentun = Convert.ToString(r["skilyrði_endurprentun"]);
                this.Tungumál = Convert.ToString(r["tungumál"]);
                this.YtriEinkenniOgTæknilegSkilyrði = Convert.ToString(r["ytri_einkenni"]);
                this.Hjálpargögn = Convert.ToString(r["hjálpargögn"]);
                this.TilvistOgStaðsetningFrumrita = Convert.ToString(r["tilvist_frumrita"]);
                this.TilvistOgStaðsetningAfrita = Convert.ToString(r["tilvist_afrita"]);
                this.SkyldSkjöl = Convert.ToString(r["skyld_skjöl"]);
                this.Útgáfuupplýsingar = Convert.ToString(r["útgáfuupplýsingar"]);
                this.Athugasemdir = Convert.ToString(r["athugasemdir"]);
                this.AthugasemdirSkjalavarðar = Convert.ToString(r["athugasemdir_skjalavarðar"]);
                this.ReglurOgVenjur = Convert.ToString(r["reglur_venjur"]);
                this.Dagsetningar = Convert.ToString(r["dagsetningar"]);
                m_strHverSkráði = Convert.ToString(r["hver_skráði"]);
                // NULL dates become DateTime.MinValue, the same value used before loading.
                m_dtmDagsSkráð = (r["dags_skráð"] is DBNull) ? DateTime.MinValue : Convert.ToDateTime(r["dags_skráð"]);
                m_strHverBreytti = Convert.ToString(r["hver_breytti"]);
                m_dtmDagsBreytt = (r["dags_breytt"] is DBNull) ? DateTime.MinValue : Convert.ToDateTime(r["dags_breytt"]);
                this.Tilbuin = (r["tilbuin"] is DBNull) ? 0 : Convert.ToInt32(r["tilbuin"]);
            }
            else
            {
                // No row: reset to new-record defaults, which leaves ID at 0.
                hreinsaHlut();
            }
        }
        #endregion
    }
}
