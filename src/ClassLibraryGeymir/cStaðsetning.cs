/*
 * Reads and writes location rows in the staðsetningar table of a MySQL database, along with the
 * link tables skráningar_staðsetningar and afhendingar_staðsetningar that tie records and
 * deliveries to a location. It also works on a separate adgerdir_offline table reached through the
 * connStrLocal setting instead of cTenging's connection string. An instance mirrors one
 * staðsetningar row: the constructors load it by id or by its exact Staðsetning text, Vista writes
 * it back as an UPDATE followed by an INSERT when needed, and Eyða deletes it. Most other members
 * are static queries returning detached DataTable copies or scalars, and two listing queries
 * rebuild their grouped text columns in C# after the SQL has run.
 */
using System;
using System.Data;

using MySql.Data;
using MySql.Data.MySqlClient;
using System.Text.RegularExpressions;

namespace ClassLibraryGeymir
{
    /// <summary>
    /// Instance state covers one location row. Public fields are set directly by callers and read
    /// by Vista. The audit fields are private and change only through loading, hreinsaHlut or
    /// Vista.
    /// </summary>
    public class cStaðsetning
    {
        /// <summary>
        /// Database id of the loaded row. 0 means no row is loaded: Eyða then does nothing, and
        /// Vista's UPDATE targets id 0, so when that affects no row it inserts a new one.
        /// </summary>
        private int m_iID = 0;
        /// <summary>
        /// Kept in step with m_strVörslustofnun by the VörslustofnunID setter and by loading. Vista
        /// fills it from the signed-in user while it is still 0, without refreshing the cached
        /// name.
        /// </summary>
        private int m_iVörslustofnunID = 0;
        /// <summary>
        /// Cached opinbert_heiti of the custodian. While it is empty, the Vörslustofnun getter
        /// queries the name again on every read.
        /// </summary>
        private string m_strVörslustofnun = "";
        /// <summary>
        /// Count of active skráningar_staðsetningar rows pointing at this location. Only the two
        /// loading constructors fill it; later loads, saves and hreinsaHlut leave it as it was.
        /// </summary>
        public int FjoldiKassaIhillu = 0;
        /// <summary>
        /// Full location text. Loading by string matches it exactly, AuðkenniBúaTil writes it, and
        /// AuðkenniFyllaHlut splits it into the four part fields below.
        /// </summary>
        public string Staðsetning = "";
        public string Hús = "";
        public string Herbergi = "";
        public string HilluröðSvæði = "";
        public string HillaBretti = "";
        /// <summary>
        /// Held as text. When it is not empty, Vista's INSERT also copies it into plass_eftir.
        /// </summary>
        public string Hillumetrar = "";
        public string Athugasemdir = "";
        public string Tegund = "";
        /// <summary>
        /// Read with Convert.ToUInt32 and no DBNull check, so the stored strikamerki must be
        /// non-null and fit an unsigned 32-bit value.
        /// </summary>
        public uint Strikamerki = 0;
        /// <summary>
        /// Loaded from plass_eftir, with NULL read as 0. Vista never writes it back;
        /// uppFæraLaustPlass changes the stored value directly.
        /// </summary>
        public int PlassLaust = 0;
        /// <summary>
        /// Loaded from the sofn column. Vista writes neither this field nor PlassLaust.
        /// </summary>
        public string Sofn = string.Empty;
        /// <summary>
        /// Vista sets this only while it is still empty, so the first saver stays recorded on later
        /// saves.
        /// </summary>
        private string m_strHverSkráði = "";
        /// <summary>
        /// Starts as DateTime.MinValue rather than null. Loading a row with no date, or calling
        /// hreinsaHlut, turns it into null.
        /// </summary>
        private DateTime? m_dtmDagsSkráð = DateTime.MinValue;
        private string m_strHverBreytti = "";
        private DateTime? m_dtmDagsBreytt = DateTime.MinValue;
        /// <summary>
        /// Maps each column name of staðsetningar to its comment. It is keyed on dálkur so that
        /// skilaAthugasemdumDálks can use Rows.Find.
        /// </summary>
        private DataTable m_dtbDálkaComment = null;

        /// <summary>
        /// Every constructor reads the column comments first, so each new instance costs one
        /// information_schema query even when nothing else is loaded.
        /// </summary>
        public cStaðsetning()
        {
            m_dtbDálkaComment = sækjaDálkaComments("staðsetningar");
        }
        /// <summary>
        /// Loads the row by id. When no row exists the fields are cleared, but FjoldiKassaIhillu
        /// still counts links for the id that was passed in.
        /// </summary>
        public cStaðsetning(int iStaðsetning)
        {
            m_dtbDálkaComment = sækjaDálkaComments("staðsetningar");
            sækjaStaðsetningu(iStaðsetning);
            FjoldiKassaIhillu = this.sækjaFjoldaKassaIhillu(iStaðsetning);
        }
        /// <summary>
        /// Looks the row up by its exact Staðsetning text. When none exists, ID stays 0 and the
        /// text is kept upper-cased and split into its four parts, so a following Vista goes on to
        /// its INSERT.
        /// </summary>
        public cStaðsetning(string strStaðsetning)
        {
            m_dtbDálkaComment = sækjaDálkaComments("staðsetningar");
            sækjaStaðsetningu(strStaðsetning);
            // Runs before the ID check, so for an unknown text it counts links to location id 0.
            FjoldiKassaIhillu = this.sækjaFjoldaKassaIhillu(this.ID);
            if (this.ID == 0)
            {
                // Example: "2 a 3 b" is stored as "2 A 3 B" before parsing, so the unsaved object
                // carries the upper-case form.
                this.Staðsetning = strStaðsetning.ToUpper();
                AuðkenniFyllaHlut();
            }
        }
        public int ID
        {
            get { return m_iID; }
            set { m_iID = value; }
        }
        public int VörslustofnunID
        {
            get { return m_iVörslustofnunID; }
            // Assigning the id fetches opinbert_heiti at once through cVörslustofnun.sækjaEinindi,
            // which costs one query per assignment and keeps the cached name matched to the last
            // id set here.
            set { m_iVörslustofnunID = value; m_strVörslustofnun = cVörslustofnun.sækjaEinindi(m_iVörslustofnunID, "opinbert_heiti"); }
        }
        public string Vörslustofnun
        {
            get
            {
                // Uses the cached name first. Without one, a non-zero id is looked up on every
                // read and the result is not cached; with no id the getter returns an empty
                // string.
                if (m_strVörslustofnun != "")
                    return m_strVörslustofnun;
                else
                    if (m_iVörslustofnunID != 0)
                    return cVörslustofnun.sækjaEinindi(m_iVörslustofnunID, "opinbert_heiti");
                else
                    return "";
            }
        }
        /// <summary>
        /// The four audit properties are read-only. Their values come only from loading a row, from
        /// hreinsaHlut, or from Vista.
        /// </summary>
        public string HverSkráði
        {
            get { return m_strHverSkráði; }
        }
        public DateTime? DagsSkráð
        {
            get { return m_dtmDagsSkráð; }
        }
        public string HverBreytti
        {
            get { return m_strHverBreytti; }
        }
        public DateTime? DagsBreytt
        {
            get { return m_dtmDagsBreytt; }
        }

        /// <summary>
        /// Resets every column field to empty or zero and both dates to null, leaving
        /// FjoldiKassaIhillu and the column-comment table untouched. Both loaders call it when no
        /// row is found, and Eyða calls it after deleting.
        /// </summary>
        public void hreinsaHlut()
        {
            m_iID = 0;
            m_iVörslustofnunID = 0;
            m_strVörslustofnun = "";
            Staðsetning = "";
            Hús = "";
            Herbergi = "";
            HilluröðSvæði = "";
            HillaBretti = "";
            Hillumetrar = "";
            Athugasemdir = "";
            Strikamerki = 0;
            Tegund = "";
            Sofn = "";
            PlassLaust = 0;
            m_strHverSkráði = "";
            m_dtmDagsSkráð = null;
            m_strHverBreytti = "";
            m_dtmDagsBreytt = null;
        }


        /// <summary>
        /// Returns one column of the row with the given id as text. The column name is wrapped in
        /// backticks with any backtick inside doubled, so a`b becomes `a``b`. A missing row or a
        /// NULL value comes back as an empty string through Convert.ToString.
        /// </summary>
        public static string sækjaEinindi(int pID, string pEinindi)
        {
            string streng = string.Format("SELECT `{0}` FROM `staðsetningar` WHERE id='{1}'",
                pEinindi.Replace("`", "``"),
                pID);

            string res = Convert.ToString(MySqlHelper.ExecuteScalar(cTenging.sækjaTengiStreng(), streng));

            return res;
        }
        /// <summary>
        /// Same as the id overload, but selects by the exact Staðsetning text through a parameter.
        /// When several rows match, ExecuteScalar gives the value from the first one returned.
        /// </summary>
        public static string sækjaEinindi(string strStaðsetning, string pEinindi)
        {
            string streng = string.Format("SELECT `{0}` FROM `staðsetningar` WHERE staðsetning=@staðsetning",
                pEinindi.Replace("`", "``"));

            string res = Convert.ToString(MySqlHelper.ExecuteScalar(cTenging.sækjaTengiStreng(), streng, new MySqlParameter("@staðsetning", strStaðsetning)));

            return res;
        }

        /// <summary>
        /// Counts the link rows with virk = 1 whose staðsetning column holds this id.
        /// </summary>
        private int sækjaFjoldaKassaIhillu(int iID)
        {
            int iFjöldi = 0;
            string mySQL = string.Format("SELECT count(*) FROM skráningar_staðsetningar WHERE staðsetning = '{0}' and virk = 1", iID);
            iFjöldi = Convert.ToInt32(MySqlHelper.ExecuteScalar(cTenging.sækjaTengiStreng(), mySQL));
            return iFjöldi;
        }

        /// <summary>
        /// Loads in two steps: fetch the id for the exact text, then reuse the id loader so both
        /// paths fill the fields the same way. A text with no row gives a null scalar, which
        /// Convert.ToInt32 turns into 0, and the object is cleared.
        /// </summary>
        public void sækjaStaðsetningu(string strStaðsetning)
        {
            string strStaðsetningID = "SELECT id FROM staðsetningar WHERE staðsetning = @staðsetning";

            int iID = Convert.ToInt32(MySqlHelper.ExecuteScalar(cTenging.sækjaTengiStreng(), strStaðsetningID, new MySqlParameter("@staðsetning", strStaðsetning)));

            if (iID > 0)
                sækjaStaðsetningu(iID);
            else
                hreinsaHlut();
        }

        /// <summary>
        /// Runs the same lookup as sækjaStaðsetningu(string) but only returns the id, 0 when no row
        /// matches. The object's fields are left unchanged.
        /// </summary>
        public int sækjaSkilaStaðsetningu(string strStaðsetning)
        {
            string strStaðsetningID = "SELECT id FROM staðsetningar WHERE staðsetning = @staðsetning";

            int iID = Convert.ToInt32(MySqlHelper.ExecuteScalar(cTenging.sækjaTengiStreng(), strStaðsetningID, new MySqlParameter("@staðsetning", strStaðsetning)));

            return iID;
        }

        /// <summary>
        /// Copies every column of the row into the fields. Without a row the object is cleared
        /// instead.
        /// </summary>
        public void sækjaStaðsetningu(int iID)
        {
            string preStatement = string.Format("SELECT s.* FROM `staðsetningar` s WHERE id='{0}'",
                iID);

            // ExecuteDataRow gives the first row or null; the null case sends control to
            // hreinsaHlut.
            DataRow dr = MySqlHelper.ExecuteDataRow(cTenging.sækjaTengiStreng(), preStatement);

            if (dr != null)
            {
                // id, vörslustofnun and strikamerki are converted without a DBNull check. The text
                // columns go through Convert.ToString, which turns NULL into an empty string.
                m_iID = Convert.ToInt32(dr["id"]);
                m_iVörslustofnunID = Convert.ToInt32(dr["vörslustofnun"]);
                // Fetches the custodian name now so the Vörslustofnun getter needs no query later.
                // Custodian id 0 skips the lookup.
                m_strVörslustofnun = (m_iVörslustofnunID != 0) ? cVörslustofnun.sækjaEinindi(m_iVörslustofnunID, "opinbert_heiti") : "";
                Staðsetning = Convert.ToString(dr["staðsetning"]);
                Hús = Convert.ToString(dr["hús"]);
                Herbergi = Convert.ToString(dr["herbergi"]);
                HilluröðSvæði = Convert.ToString(dr["stæða_svæði"]);
                HillaBretti = Convert.ToString(dr["hilla"]);
                Hillumetrar = Convert.ToString(dr["hillumetrar"]);
                Athugasemdir = Convert.ToString(dr["athugasemdir"]);
                Strikamerki = Convert.ToUInt32(dr["strikamerki"]);
                Tegund = Convert.ToString(dr["tegund"]);
                Sofn = Convert.ToString(dr["sofn"]);
                // plass_eftir may be NULL and is then read as 0, so PlassLaust cannot tell an
                // unset value from zero.
                if (dr["plass_eftir"] is DBNull)
                {
                    PlassLaust = 0;
                }
                else
                {
                    PlassLaust = Convert.ToInt32(dr["plass_eftir"]);
                }
                m_strHverSkráði = Convert.ToString(dr["hver_skráði"]);
                // A missing date becomes null rather than DateTime.MinValue, the same as
                // hreinsaHlut leaves it.
                if (dr["dags_skráð"] is DBNull)
                    m_dtmDagsSkráð = null;
                else
                    m_dtmDagsSkráð = Convert.ToDateTime(dr["dags_skráð"]);
                m_strHverBreytti = Convert.ToString(dr["hver_breytti"]);
                if (dr["dags_breytt"] is DBNull)
                    m_dtmDagsBreytt = null;
                else
                    m_dtmDagsBreytt = Convert.ToDateTime(dr["dags_breytt"]);
            }
            else
            {
                hreinsaHlut();
            }
        }

        /// <summary>
        /// Saves the fields on a single connection. An UPDATE by id runs first; only when it
        /// affects no row does an INSERT follow, and the new auto id is read back into m_iID.
        /// strNotandi becomes the last editor on every save and also the first registrant when none
        /// is recorded yet.
        /// </summary>
        public void Vista(string strNotandi)
        {
            // The command starts with an empty text. CommandText is assigned once all parameters
            // exist, and the same parameter set serves the UPDATE and both INSERT variants.
            string statement = "";
            using (MySqlConnection conn = new MySqlConnection(cTenging.sækjaTengiStreng()))
            {
                conn.Open();
                using (MySqlCommand cmd = new MySqlCommand(statement, conn))
                {
                    // A location without a custodian takes the signed-in user's. The field is
                    // written directly, so the cached name in m_strVörslustofnun is not refreshed.
                    if (m_iVörslustofnunID == 0)
                        m_iVörslustofnunID = cNotandi.VirkurNotandi.VörslustofnunID;

                    cmd.Parameters.AddWithValue("@id", m_iID);
                    cmd.Parameters.AddWithValue("@vörslustofnun", m_iVörslustofnunID);
                    cmd.Parameters.AddWithValue("@staðsetning", Staðsetning);
                    cmd.Parameters.AddWithValue("@hús", Hús);
                    cmd.Parameters.AddWithValue("@herbergi", Herbergi);
                    cmd.Parameters.AddWithValue("@stæða_svæði", HilluröðSvæði);
                    cmd.Parameters.AddWithValue("@hilla", HillaBretti);
                    cmd.Parameters.AddWithValue("@hillumetrar", Hillumetrar);
                    cmd.Parameters.AddWithValue("@athugasemdir", Athugasemdir);
                    cmd.Parameters.AddWithValue("@strikamerki", Strikamerki);
                    cmd.Parameters.AddWithValue("@tegund", Tegund);

                    // hver_skráði is filled only once, so a loaded row keeps its original
                    // registrant and date. The UPDATE below does not touch these two columns in
                    // any case.
                    if (m_strHverSkráði == "")
                    {
                        m_strHverSkráði = strNotandi;
                        m_dtmDagsSkráð = DateTime.Now;
                    }
                    cmd.Parameters.AddWithValue("@hver_skráði", m_strHverSkráði);
                    cmd.Parameters.AddWithValue("@dags_skráð", m_dtmDagsSkráð);

                    // hver_breytti is overwritten on each save. dags_breytt is set by the server's
                    // NOW() inside the SQL, and m_dtmDagsBreytt in memory is not updated.
                    m_strHverBreytti = strNotandi;
                    cmd.Parameters.AddWithValue("@hver_breytti", m_strHverBreytti);

                    // The UPDATE sets every editable column except hver_skráði, dags_skráð,
                    // plass_eftir and sofn, so an existing row keeps its stored values for those.
                    cmd.CommandText = "UPDATE `staðsetningar` SET "
                        + " `vörslustofnun`=@vörslustofnun, `staðsetning`=@staðsetning, `hús`=@hús, herbergi=@herbergi, stæða_svæði=@stæða_svæði, hilla=@hilla, hillumetrar=@hillumetrar, athugasemdir=@athugasemdir, tegund=@tegund, strikamerki=@strikamerki, `hver_breytti`=@hver_breytti, `dags_breytt`=NOW() WHERE id = @id";

                    int iNiðurstöðuTalaBreytingar = cmd.ExecuteNonQuery();

                    // Zero affected rows is taken to mean no row with this id exists, which covers
                    // new objects whose id is still 0.
                    if (iNiðurstöðuTalaBreytingar == 0)
                    {
                        // With Hillumetrar filled, the new row's plass_eftir starts equal to
                        // hillumetrar, so Hillumetrar "120" gives plass_eftir 120. With it empty,
                        // the INSERT leaves plass_eftir out.
                        if (Hillumetrar != string.Empty)
                        {
                            cmd.CommandText = "INSERT INTO `staðsetningar` SET `vörslustofnun`=" +
                                    "@vörslustofnun, `staðsetning`=@staðsetning, `hús`=@hús,  herbergi=@herbergi, stæða_svæði=@stæða_svæði, hilla=@hilla, hillumetrar=@hillumetrar, plass_eftir=@hillumetrar, athugasemdir=@athugasemdir, tegund=@tegund, strikamerki=@strikamerki,"
                                    + " `hver_skráði`=@hver_skráði, `dags_skráð`=NOW(), `hver_breytti`=@hver_breytti, `dags_breytt`=NOW()";

                            cmd.ExecuteNonQuery();
                        }
                        else
                        {
                            cmd.CommandText = "INSERT INTO `staðsetningar` SET `vörslustofnun`=" +
                                    "@vörslustofnun, `staðsetning`=@staðsetning, `hús`=@hús,  herbergi=@herbergi, stæða_svæði=@stæða_svæði, hilla=@hilla, hillumetrar=@hillumetrar, athugasemdir=@athugasemdir, tegund=@tegund, strikamerki=@strikamerki,"
                                    + " `hver_skráði`=@hver_skráði, `dags_skráð`=NOW(), `hver_breytti`=@hver_breytti, `dags_breytt`=NOW()";

                            cmd.ExecuteNonQuery();
                        }
                        // Sækja ID nýstofnaðrar færslu
                        m_iID = Convert.ToInt32(MySqlHelper.ExecuteScalar(conn, "SELECT LAST_INSERT_ID()"));
                    }
                }
            }
        }

        /// <summary>
        /// Writes a new plass_eftir value straight to the row with the given id. A loaded instance
        /// keeps its old PlassLaust until it is reloaded.
        /// </summary>
        public static void uppFæraLaustPlass(int ID, int iPlass)
        {
            string statement = "";
            using (MySqlConnection conn = new MySqlConnection(cTenging.sækjaTengiStreng()))
            {
                conn.Open();
                using (MySqlCommand cmd = new MySqlCommand(statement, conn))
                {
                    cmd.CommandText = string.Format("UPDATE `staðsetningar` SET " + " `plass_eftir`='{0}' WHERE id = {1}", iPlass, ID);
                    cmd.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Sets limmidar to iAdgerd for every location in one house and room. hus goes through
        /// Convert.ToInt32 before being placed in the SQL, so a non-numeric house text throws
        /// FormatException and nothing is updated.
        /// </summary>
        public static void limmMidarSkradir(int iAdgerd, string hus, string herbergi)
        {
            string statement = "";
            using (MySqlConnection conn = new MySqlConnection(cTenging.sækjaTengiStreng()))
            {
                conn.Open();
                using (MySqlCommand cmd = new MySqlCommand(statement, conn))
                {
                    cmd.CommandText = string.Format("UPDATE `staðsetningar` SET " + " `limmidar`={0} WHERE hús = {1} and herbergi = @herbergi", iAdgerd, Convert.ToInt32(hus));
                    cmd.Parameters.AddWithValue("@herbergi", herbergi);
                    cmd.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Adds one row to adgerdir_offline through connStrLocal from the project settings, not
        /// through the main connection from cTenging. Every null argument is stored as an empty
        /// string.
        /// </summary>
        public static void skraAdgerd(string strAuðkenni, string strHilla, string strHeiti, string strBreidd, string strAðgerð, string strSkjalamyndari, string strSkjalaflokkur, string strAthugsemdir, string strStaða)
        {
            string statement = "";
            using (MySqlConnection conn = new MySqlConnection(ClassLibraryGeymir.Properties.Settings.Default.connStrLocal))
            {
                conn.Open();
                using (MySqlCommand cmd = new MySqlCommand(statement, conn))
                {
                    statement = "INSERT INTO `adgerdir_offline` SET "
                                        + " `auðkenni`=@auðkenni, `hilla`=@hilla, `heiti`=@heiti, `breidd`=@breidd, `aðgerð`=@aðgerð, `skjalamyndari`=@skjalamyndari, `skjalaflokkur`=@skjalaflokkur, "
                                        + " `Athugasemdir`=@athugasemdir,  `staðaEkkiSkrad`=@staða ";

                    // statement was still empty when the command was built, so the INSERT text
                    // reaches the command only through this assignment.
                    cmd.CommandText = statement;
                    cmd.Parameters.AddWithValue("@auðkenni", strAuðkenni ?? string.Empty);
                    cmd.Parameters.AddWithValue("@hilla", strHilla ?? string.Empty);
                    cmd.Parameters.AddWithValue("@heiti", strHeiti ?? string.Empty);
                    cmd.Parameters.AddWithValue("@breidd", strBreidd ?? string.Empty);
                    cmd.Parameters.AddWithValue("@aðgerð", strAðgerð ?? string.Empty);
                    cmd.Parameters.AddWithValue("@skjalamyndari", strSkjalamyndari ?? string.Empty);
                    cmd.Parameters.AddWithValue("@skjalaflokkur", strSkjalaflokkur ?? string.Empty);
                    cmd.Parameters.AddWithValue("@athugasemdir", strAthugsemdir ?? string.Empty);
                    cmd.Parameters.AddWithValue("@staða", strStaða ?? string.Empty);

                    cmd.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Deletes the adgerdir_offline rows that match both auðkenni and hilla. Unlike skraAdgerd,
        /// null arguments are passed as they are rather than replaced with empty strings.
        /// </summary>
        public static void eydaAdgerd(string strAuðkenni, string strHilla)
        {
            string statement = "";
            using (MySqlConnection conn = new MySqlConnection(ClassLibraryGeymir.Properties.Settings.Default.connStrLocal))
            {
                conn.Open();
                using (MySqlCommand cmd = new MySqlCommand(statement, conn))
                {
                    statement = "DELETE FROM `adgerdir_offline` WHERE "
                                        + " `auðkenni`=@auðkenni AND `hilla`=@hilla";

                    cmd.CommandText = statement;
                    cmd.Parameters.AddWithValue("@auðkenni", strAuðkenni);
                    cmd.Parameters.AddWithValue("@hilla", strHilla);

                    cmd.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Deletes every adgerdir_offline row for one hilla, whatever its auðkenni.
        /// </summary>
        public static void eydaAdgerdHillu(string strHilla)
        {
            string statement = "";
            using (MySqlConnection conn = new MySqlConnection(ClassLibraryGeymir.Properties.Settings.Default.connStrLocal))
            {
                conn.Open();
                using (MySqlCommand cmd = new MySqlCommand(statement, conn))
                {
                    statement = "DELETE FROM `adgerdir_offline` WHERE "
                                        + " `hilla`=@hilla";

                    cmd.CommandText = statement;
                    cmd.Parameters.AddWithValue("@hilla", strHilla);

                    cmd.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// The DELETE has no WHERE clause, so every adgerdir_offline row on the local connection is
        /// removed.
        /// </summary>
        public static void eydaAdgerdHilluOllu()
        {
            string statement = "";
            using (MySqlConnection conn = new MySqlConnection(ClassLibraryGeymir.Properties.Settings.Default.connStrLocal))
            {
                conn.Open();
                using (MySqlCommand cmd = new MySqlCommand(statement, conn))
                {
                    statement = string.Format("DELETE FROM `adgerdir_offline`");

                    cmd.CommandText = statement;

                    cmd.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Changes aðgerð on the rows matching both hilla and auðkenni. A null new value is stored
        /// as an empty string.
        /// </summary>
        public static void uppfaeraAðgerð(string strAuðkenni, string strHilla, string strAðgerð)
        {
            string statement = "";
            using (MySqlConnection conn = new MySqlConnection(ClassLibraryGeymir.Properties.Settings.Default.connStrLocal))
            {
                conn.Open();
                using (MySqlCommand cmd = new MySqlCommand(statement, conn))
                {
                    statement = "UPDATE `adgerdir_offline` SET "
                                        + " `aðgerð`=@nyttGildi WHERE `hilla`=@hilla AND `auðkenni`=@leitarGildi";

                    cmd.CommandText = statement;
                    cmd.Parameters.AddWithValue("@nyttGildi", strAðgerð ?? string.Empty);
                    cmd.Parameters.AddWithValue("@hilla", strHilla);
                    cmd.Parameters.AddWithValue("@leitarGildi", strAuðkenni);

                    cmd.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Writes Athugasemdir on every adgerdir_offline row with this auðkenni. hilla is not part
        /// of the filter, so all hillur are changed at once.
        /// </summary>
        public static void uppfæraVantarKassaIhillu(string strAuðkenni, string strVantar)
        {
            string statement = "";
            using (MySqlConnection conn = new MySqlConnection(ClassLibraryGeymir.Properties.Settings.Default.connStrLocal))
            {
                conn.Open();
                using (MySqlCommand cmd = new MySqlCommand(statement, conn))
                {
                    statement = "UPDATE `adgerdir_offline` SET "
                                        + " `Athugasemdir`=@athugasemdir WHERE `auðkenni`=@auðkenni";

                    cmd.CommandText = statement;
                    cmd.Parameters.AddWithValue("@athugasemdir", strVantar ?? string.Empty);
                    cmd.Parameters.AddWithValue("@auðkenni", strAuðkenni);

                    cmd.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Returns every adgerdir_offline row, with skjalamyndari renamed heiti_skjalamyndara. Copy
        /// gives a table detached from the DataSet that MySqlHelper built.
        /// </summary>
        public static DataTable sækjaAlltOfflineSKrad()
        {
            string preStatement = string.Format("SELECT id, auðkenni, skjalaflokkur, skjalamyndari as heiti_skjalamyndara, "
                                                + " hilla, aðgerð, Athugasemdir, breidd, staðaEkkiSkrad FROM adgerdir_offline a");                             

            DataSet dsDataSet = MySqlHelper.ExecuteDataset(ClassLibraryGeymir.Properties.Settings.Default.connStrLocal, preStatement);

            return dsDataSet.Tables[0].Copy();
        }

        /// <summary>
        /// Returns the rows for one hilla without breidd or staðaEkkiSkrad. sækjaAdgerdirHilluSync
        /// below selects the same rows with breidd added.
        /// </summary>
        public static DataTable sækjaAdgerdirHillu(string strHilla)
        {
            string preStatement = "SELECT id, auðkenni, skjalaflokkur, skjalamyndari as heiti_skjalamyndara, "
                                                + " hilla, aðgerð, Athugasemdir FROM adgerdir_offline a where hilla = @hilla";

            DataSet dsDataSet = MySqlHelper.ExecuteDataset(ClassLibraryGeymir.Properties.Settings.Default.connStrLocal, preStatement, new MySqlParameter("@hilla", strHilla));

            return dsDataSet.Tables[0].Copy();
        }

        public static DataTable sækjaAdgerdirHilluSync(string strHilla)
        {
            string preStatement = "SELECT id, auðkenni, skjalaflokkur, skjalamyndari as heiti_skjalamyndara, "
                                                + " hilla, aðgerð, breidd, Athugasemdir FROM adgerdir_offline a where hilla = @hilla";

            DataSet dsDataSet = MySqlHelper.ExecuteDataset(ClassLibraryGeymir.Properties.Settings.Default.connStrLocal, preStatement, new MySqlParameter("@hilla", strHilla));

            return dsDataSet.Tables[0].Copy();
        }

        /// <summary>
        /// Writes one breidd value onto every row of a hilla, so afterwards all rows of that hilla
        /// hold the same figure.
        /// </summary>
        public static void uppfæraLaustPlassHillu(string strHilla, int iBreidd)
        {
            string statement = "";
            using (MySqlConnection conn = new MySqlConnection(ClassLibraryGeymir.Properties.Settings.Default.connStrLocal))
            {
                conn.Open();
                using (MySqlCommand cmd = new MySqlCommand(statement, conn))
                {
                    statement = string.Format("UPDATE `adgerdir_offline` SET "
                                        + " `breidd`='{0}' WHERE `hilla`=@hilla"
                        , iBreidd);

                    cmd.CommandText = statement;
                    cmd.Parameters.AddWithValue("@hilla", strHilla);

                    cmd.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Reads breidd from the first row found for the hilla. With no row the scalar is null and
        /// the result is 0.
        /// </summary>
        public static int sækjaLaustPlassHillu(string strHilla)
        {
            int iLaustPlass = 0;

            string preStatement = "SELECT breidd  FROM adgerdir_offline a where hilla = @hilla";
            
            iLaustPlass = Convert.ToInt32(MySqlHelper.ExecuteScalar(ClassLibraryGeymir.Properties.Settings.Default.connStrLocal, preStatement, new MySqlParameter("@hilla", strHilla)));

            return iLaustPlass;
        }

        /// <summary>
        /// Matches by prefix: an auðkenni of "AB" returns rows for "AB", "AB1", "AB/2" and so on.
        /// </summary>
        public static DataTable sækjaAdgerdirKassi(string strAuðkenni)
        {
            string preStatement = "SELECT auðkenni, hilla,aðgerð FROM adgerdir_offline a where auðkenni like CONCAT(@auðkenni, '%')";

            DataSet dsDataSet = MySqlHelper.ExecuteDataset(ClassLibraryGeymir.Properties.Settings.Default.connStrLocal, preStatement, new MySqlParameter("@auðkenni", strAuðkenni));

            return dsDataSet.Tables[0].Copy();
        }

        /// <summary>
        /// Passes the argument straight to LIKE, so any % or _ the caller includes act as
        /// wildcards. Without them the match is exact.
        /// </summary>
        public static DataTable sækjaAdgerdirAfhendingar(string strAuðkenni)
        {
            string preStatement = "SELECT auðkenni, hilla,aðgerð FROM adgerdir_offline a where auðkenni like @auðkenni";

            DataSet dsDataSet = MySqlHelper.ExecuteDataset(ClassLibraryGeymir.Properties.Settings.Default.connStrLocal, preStatement, new MySqlParameter("@auðkenni", strAuðkenni));

            return dsDataSet.Tables[0].Copy();
        }

        /// <summary>
        /// Matches auðkenni exactly. An empty result table means the box has no offline row.
        /// </summary>
        public static DataTable erKassiSkráður(string strAuðkenni)
        {
            string preStatement = "SELECT auðkenni, hilla,aðgerð FROM adgerdir_offline a where auðkenni = @auðkenni";

            DataSet dsDataSet = MySqlHelper.ExecuteDataset(ClassLibraryGeymir.Properties.Settings.Default.connStrLocal, preStatement, new MySqlParameter("@auðkenni", strAuðkenni));

            return dsDataSet.Tables[0].Copy();
        }

        /// <summary>
        /// Returns one row per hilla with two counts from correlated subqueries: rows whose aðgerð
        /// is 'Nýtt' and rows whose aðgerð is 'Eyða'. breidd is taken from one of the hilla's rows;
        /// it matches the others whenever uppfæraLaustPlassHillu has set it for the whole hilla.
        /// </summary>
        public static DataTable hillurKomnar()
        {
            string preStatement = string.Format("SELECT distinct hilla, (select count(*) FROM adgerdir_offline where aðgerð = 'Nýtt' AND hilla = a.hilla) as Nýtt"
                                                + ", (select count(*) FROM adgerdir_offline where aðgerð = 'Eyða'AND hilla = a.hilla) as Eyða, breidd FROM adgerdir_offline a group by hilla;");

            DataSet dsDataSet = MySqlHelper.ExecuteDataset(ClassLibraryGeymir.Properties.Settings.Default.connStrLocal, preStatement);
            

            return dsDataSet.Tables[0].Copy();
        }

        /// <summary>
        /// Runs on connStrLocal but names the `geymsluskrá`.`skráningar` table with its schema,
        /// listing the rows that belong to record id, ordered by heiti. It returns the DataSet's
        /// own table, not a copy.
        /// </summary>
        public static DataTable saekjaInnihaldOffline(int id)
        {
            string preStatement = string.Format("SELECT id, heiti, yfirlit_innihald, tímabil FROM `geymsluskrá`.`skráningar` s where tilheyrir_skráningu = {0} order by heiti;", id);

            DataSet dsDataSet = MySqlHelper.ExecuteDataset(ClassLibraryGeymir.Properties.Settings.Default.connStrLocal, preStatement);
            DataTable dtTable = new DataTable();

            dtTable = dsDataSet.Tables[0];
            return dtTable;
        }

        /// <summary>
        /// Deletes this row, then all its skráningar_staðsetningar links as a separate statement,
        /// and clears the object. With ID 0 nothing runs. Links in afhendingar_staðsetningar are
        /// not removed, and the method returns an empty string in every case.
        /// </summary>
        public string Eyða()
        {
            string res = "";

            if (m_iID != 0)
            {
                MySqlHelper.ExecuteNonQuery(cTenging.sækjaTengiStreng(), string.Format("DELETE FROM `staðsetningar` where id='{0}'", m_iID));

                // Einnig þarf að eyða öllum færslum úr skráningar_staðsetningar sem tilheyra þessari staðsetningu

                MySqlHelper.ExecuteNonQuery(cTenging.sækjaTengiStreng(), string.Format("DELETE FROM `skráningar_staðsetningar` where `staðsetning`='{0}'", m_iID));

                hreinsaHlut();
            }

            return res;
        }

        /// <summary>
        /// Removes every location link of one record, active or not, at all locations.
        /// </summary>
        public static void EyðaSkrástað(int iID)
        {
            MySqlHelper.ExecuteNonQuery(cTenging.sækjaTengiStreng(), string.Format("DELETE FROM `skráningar_staðsetningar` where `skráning`={0}", iID));
        }

        /// <summary>
        /// Deletes all locations in one house and room without touching their link rows, unlike
        /// Eyða.
        /// </summary>
        public static void EyðaStaðsetningumHerbergi(int ihús, int iHerbergi)
        {
            MySqlHelper.ExecuteNonQuery(cTenging.sækjaTengiStreng(), string.Format("DELETE FROM `staðsetningar` where `hús`={0} and herbergi = {1}", ihús, iHerbergi));
        }

        /// <summary>
        /// Removes the link rows that carry this exact auðkenni.
        /// </summary>
        public static void EyðaSkrástaðeftirAuðkenni(string strAuðkenni)
        {
            MySqlHelper.ExecuteNonQuery(cTenging.sækjaTengiStreng(), "DELETE FROM `skráningar_staðsetningar` where `auðkenni`= @auðkenni", new MySqlParameter("@auðkenni", strAuðkenni));
        }

        /// <summary>
        /// Joins the Staðsetning texts of all active links of one record with " &amp; ", so links
        /// to "1 A" and "2 B" give "1 A &amp; 2 B". With no active link GROUP_CONCAT yields NULL,
        /// which ToString turns into an empty string.
        /// </summary>
        public static string sækjaStaðsetningastreng(int iSkjalaskráning)
        {
            string mySQL = string.Format("SELECT GROUP_CONCAT(st.staðsetning SEPARATOR ' & ') FROM `skráningar_staðsetningar` ss LEFT JOIN `staðsetningar` st ON (ss.staðsetning=st.id) WHERE ss.skráning={0} AND ss.virk=1 ORDER BY st.dags_skráð DESC", iSkjalaskráning);
            string strReturn = MySqlHelper.ExecuteScalar(cTenging.sækjaTengiStreng(), mySQL).ToString();
            return strReturn;
        }

        /// <summary>
        /// Runs the same query over the connection string that cTenging.sækjaTengiStrengInnra
        /// returns for the given user.
        /// </summary>
        public static string sækjaStaðsetningastreng(int iSkjalaskráning, string strNotandi)
        {
            string mySQL = string.Format("SELECT GROUP_CONCAT(st.staðsetning SEPARATOR ' & ') FROM `skráningar_staðsetningar` ss LEFT JOIN `staðsetningar` st ON (ss.staðsetning=st.id) WHERE ss.skráning={0} AND ss.virk=1 ORDER BY st.dags_skráð DESC", iSkjalaskráning);
            string strReturn = MySqlHelper.ExecuteScalar(cTenging.sækjaTengiStrengInnra(strNotandi), mySQL).ToString();
            return strReturn;
        }

        //geymsluskrá hillu innihald
        public static DataTable sækjaInnhaldHilluGeymsluSkra(string strHilla)
        {
            // Matches links by their stored heiti text rather than by location id, joins them to
            // skráningar and orders by auðkenni. SELECT * returns the columns of both tables.
            string preStatement = "SELECT * FROM `skráningar_staðsetningar` ss, skráningar s where ss.skráning = s.id and ss.heiti = @hilla order by s.auðkenni;";

            DataSet dsDataSet = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStreng(), preStatement, new MySqlParameter("@hilla", strHilla));

            return dsDataSet.Tables[0].Copy();
        }

        public static DataTable sækjaInnhaldHilluAfheningaskra(string strHilla)
        {
            // Returns one row per delivery linked to the hilla by heiti. Safn is built from heiti,
            // afhendingaar and afhendinganr, so "X", 7 and 12 give "X 7/12". Inactive links are
            // included, with their virk flag.
            string preStatement = "SELECT concat(a.heiti, ' ' , convert(afhendingaar, char(4)), '/',convert(afhendinganr, char(3))) as Safn, a.hillumetrar, afs.virk FROM `geymsluskrá`.`afhendingaskrá` a, afhendingar_staðsetningar afs where afs.afhending = a.id and afs.heiti = @hilla;";

            DataSet dsDataSet = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStreng(), preStatement, new MySqlParameter("@hilla", strHilla));

            return dsDataSet.Tables[0].Copy();
        }

        public static DataTable sækjaStaðsetningar()
        {
            // Lists every location with four correlated counts: active and inactive links in
            // skráningar_staðsetningar, and active and inactive links in
            // afhendingar_staðsetningar. plass_eftir and limmidar are renamed Laust and Límmiðar.
            string preStatement = string.Format("SELECT id, vörslustofnun, staðsetning, hús, herbergi, stæða_svæði, hilla, hillumetrar, tegund, athugasemdir, plass_eftir as Laust, limmidar as Límmiðar, " 
                 + "(SELECT count(*) FROM `skráningar_staðsetningar` ss where ss.staðsetning = st.id and ss.virk=1) as geymsla_virk "
                 + ", (SELECT count(*) FROM `skráningar_staðsetningar` ss where ss.staðsetning = st.id and ss.virk=0) as geymsla_ovirk"
                 + ", (SELECT count(*) FROM `afhendingar_staðsetningar` ss where ss.staðsetning = st.id and ss.virk=1) as afhendinga_virk"
                 + ", (SELECT count(*) FROM `afhendingar_staðsetningar` ss where ss.staðsetning = st.id and ss.virk= 0) as afhendingar_ovirk, sofn"
                + " FROM `staðsetningar` st"
                + " ORDER BY st.staðsetning");

            DataSet dsDataSet = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStreng(), preStatement);

            return dsDataSet.Tables[0].Copy();
        }

        public static DataTable sækjaStaðsetningarVinnsustöðva()
        {
            // Returns the locations whose tegund is 'vinnusvæði', with only id, staðsetning and
            // tegund.
            string preStatement = string.Format("SELECT id, staðsetning, tegund FROM `staðsetningar` s where tegund = 'vinnusvæði';");
            DataSet dsDataSet = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStreng(), preStatement);

            return dsDataSet.Tables[0].Copy();
        }

        public static double sækjaHillumetra()
        {
            double fjöldi = 0;

            string preStatement = string.Format("SELECT sum(hillumetrar)/100 FROM `staðsetningar`");

            fjöldi = Convert.ToDouble(MySqlHelper.ExecuteScalar(cTenging.sækjaTengiStreng(), preStatement));

            return fjöldi;
         }

        /// <summary>
        /// Returns the same listing and counts as the parameterless overload, limited to one house.
        /// </summary>
        public static DataTable sækjaStaðsetningar(string strHus)
        {
            string preStatement = "SELECT id, vörslustofnun, staðsetning, hús, herbergi, stæða_svæði, hilla, hillumetrar, tegund, athugasemdir, plass_eftir as Laust, limmidar as Límmiðar, "
                 + "(SELECT count(*) FROM `skráningar_staðsetningar` ss where ss.staðsetning = st.id and ss.virk=1) as geymsla_virk "
                 + ", (SELECT count(*) FROM `skráningar_staðsetningar` ss where ss.staðsetning = st.id and ss.virk=0) as geymsla_ovirk"
                 + ", (SELECT count(*) FROM `afhendingar_staðsetningar` ss where ss.staðsetning = st.id and ss.virk=1) as afhendinga_virk"
                 + ", (SELECT count(*) FROM `afhendingar_staðsetningar` ss where ss.staðsetning = st.id and ss.virk= 0) as afhendingar_ovirk, sofn"
                + " FROM `staðsetningar` st  where hús = @hus "
                + " ORDER BY st.staðsetning";

            DataSet dsDataSet = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStreng(), preStatement, new MySqlParameter("@hus", strHus));

            return dsDataSet.Tables[0].Copy();
        }

        /// <summary>
        /// Per-house version of the total above, with the same division by 100 and the same
        /// behaviour when no rows match.
        /// </summary>
        public static double sækjaHillumetra(string strHus)
        {
            double fjöldi = 0;

            string preStatement = "SELECT sum(hillumetrar)/100 FROM `staðsetningar` where hús = @hus";

            fjöldi = Convert.ToDouble(MySqlHelper.ExecuteScalar(cTenging.sækjaTengiStreng(), preStatement, new MySqlParameter("@hus", strHus)));

            return fjöldi;
        }

        /// <summary>
        /// Lists one house and room with the counts plus three GROUP_CONCAT columns, then rewrites
        /// each row in C#. afhending holds pieces shaped name$brettanumer, with the word NULL when
        /// the number is missing. geymsla holds pieces shaped heiti_skjalamyndara
        /// afhendingar_tilfærslur#upplýsingastig$heiti. Both use \r as separator. vantar lists
        /// afhendingar_vantar names with their staða in brackets. The loop turns these into
        /// readable lines and merges them into sofn.
        /// </summary>
        public static DataTable sækjaStaðsetningar(string strHus, string strHerbergi)
        {
            string preStatement = "SELECT id, vörslustofnun, staðsetning, hús, herbergi, stæða_svæði, hilla, hillumetrar, tegund, athugasemdir, plass_eftir as Laust, limmidar as Límmiðar, "
                + " (SELECT count(*) FROM `skráningar_staðsetningar` ss where ss.staðsetning = st.id and ss.virk=1) as geymsla_virk "
                + ", (SELECT count(*) FROM `skráningar_staðsetningar` ss where ss.staðsetning = st.id and ss.virk=0) as geymsla_ovirk"
                + ", (SELECT count(*) FROM `afhendingar_staðsetningar` ss where ss.staðsetning = st.id and ss.virk=1) as afhendinga_virk"
                + ", (SELECT count(*) FROM `afhendingar_staðsetningar` ss where ss.staðsetning = st.id and ss.virk= 0) as afhendingar_ovirk, sofn"
                + ", (SELECT Group_concat(a.heiti, ' ', convert(afhendingaar, char(4)), '/', convert(afhendinganr, char(3)),'$', COALESCE(brettanumer, 'NULL')  SEPARATOR '\r') FROM `afhendingar_staðsetningar` af, afhendingaskrá a, staðsetningar s where af.afhending = a.id and af.staðsetning = s.id and s.id = st.id and af.virk = 1) as afhending "
                + " , (SELECT Group_concat(sr.heiti_skjalamyndara, ' ', afhendingar_tilfærslur, '#', sr.upplýsingastig, '$' ,sr.heiti  SEPARATOR '\r') FROM `skráningar_staðsetningar` sk, skráningar sr, staðsetningar s where sk.virk = 1 and sk.skráning = sr.id and sk.staðsetning = s.id and s.id = st.id) as geymsla "
                + " , (SELECT Group_concat(distinct heiti, ' [', staða,']')  FROM `afhendingar_vantar` af, staðsetningar s where  af.hillaID = st.id) as vantar"
                + " FROM `staðsetningar` st "
                + " where hús = @hus and herbergi = @herbergi "
                + " group by staðsetning ORDER BY st.staðsetning ";

            DataSet dsDataSet = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStreng(), preStatement, new MySqlParameter("@hus", strHus), new MySqlParameter("@herbergi", strHerbergi));
            // The rows are edited below, so the detached copy is what gets rewritten and returned.
            DataTable dtTafla = dsDataSet.Tables[0].Copy();

            foreach (DataRow drRadur in dtTafla.Rows)
            {
                string strBraedaInnhald = "";
                // Afhendingarlið
                if (drRadur["afhending"].ToString() != "")
                {
                    // Each \r-separated piece containing $ is split at $. A real brettanumer is
                    // appended in brackets, while NULL or an empty value is dropped, so "A
                    // 1/2$7\rB 3/4$NULL" becomes "A 1/2 [Brettanúmer: 7]\r\nB 3/4". Pieces without
                    // $ are skipped, and a NULL column stays DBNull because its ToString is empty.
                    string strAfhending = drRadur["afhending"].ToString();
                    string[] strAfhendingarbrot = strAfhending.Split('\r');
                    foreach (string strNuverandiBrot in strAfhendingarbrot)
                    {
                        if (strNuverandiBrot.Contains("$"))
                        {
                            String[] strHlutir = strNuverandiBrot.Split('$');
                            if ((strHlutir[1] != "NULL") && (strHlutir[1] != ""))
                            {
                                strBraedaInnhald = strBraedaInnhald + strHlutir[0] + " [Brettanúmer: " + strHlutir[1] + "]" + "\r\n";
                            }
                            else
                            {
                                strBraedaInnhald = strBraedaInnhald + strHlutir[0] + "\r\n";
                            }

                        }
                    }
                    strBraedaInnhald = strBraedaInnhald.TrimEnd('\r', '\n');
                    drRadur["afhending"] = strBraedaInnhald.TrimEnd('\r', '\n');
                }

                // Skrarliður
                String strBraedaGeymsla = string.Empty;
                if (drRadur["geymsla"].ToString() != "")
                {
                    string strGeymsla = drRadur["geymsla"].ToString();
                    string[] strGeymslubrot = strGeymsla.Split('\r');

                    // strKassi and iFjoldi count runs of consecutive pieces that contain $Kassi
                    // and share the same text before $, that is heiti_skjalamyndara,
                    // afhendingar_tilfærslur and #upplýsingastig.
                    string strKassi = string.Empty;
                    int iFjoldi = 0;
                    foreach (string strNuverandiBrot in strGeymslubrot)
                    {
                        if (strNuverandiBrot.Contains("$Kassi"))
                        {
                            String[] strHlutir = strNuverandiBrot.Split('$');
                            if (strKassi == string.Empty || strKassi == strHlutir[0])
                            {
                                iFjoldi++;
                                strKassi = strHlutir[0];
                            }

                            // Example: "P 5#Kassi$Kassi 1", "P 5#Kassi$Kassi 2", "Q 6#Kassi$Kassi
                            // 1". The first two raise the count to 2 under "P 5#Kassi". The third
                            // differs, so "P 5 (2)" is written with #Kassi removed and the count
                            // restarts at 1 for "Q 6#Kassi". Only neighbours merge, so one prefix
                            // interrupted by another is written twice.
                            if (strKassi != strHlutir[0])
                            {
                                strBraedaGeymsla = strBraedaGeymsla + strKassi.Replace("#Kassi", "") + " (" + iFjoldi + ")\r\n";
                                iFjoldi = 0;
                                strKassi = strHlutir[0];
                                iFjoldi++;
                            }
                        }
                        // A piece mentioning Afhending anywhere adds its trimmed text before #
                        // followed by [Safn byrjar]. The three checks are not exclusive, so one
                        // piece can add lines in more than one branch. A box run is written only
                        // when it ends, so it can appear after lines from pieces that came later.
                        if (strNuverandiBrot.Contains("Afhending"))
                        {
                            String[] strHlutir = strNuverandiBrot.Split('#');

                            strBraedaGeymsla = strBraedaGeymsla + strHlutir[0].Trim() + " [Safn byrjar]" + "\r\n";
                        }

                        // Contains is case-sensitive, so Yfirskjalaflokkur does not contain
                        // Skjalaflokkur and needs its own test. The part after # is split at $, so
                        // "P 5#Skjalaflokkur$H" gives "P 5 [Skjalaflokkur H]". A matching piece
                        // lacking # or $ would throw IndexOutOfRangeException.
                        if (strNuverandiBrot.Contains("Skjalaflokkur") || strNuverandiBrot.Contains("Yfirskjalaflokkur"))
                        {
                            String[] strHlutir = strNuverandiBrot.Split('#');
                            String[] strSkjalaflokkur = strHlutir[1].Split('$');

                            strBraedaGeymsla = strBraedaGeymsla + strHlutir[0] + " [" + strSkjalaflokkur[0] + " " + strSkjalaflokkur[1] + "]" + "\r\n";
                        }
                    }
                    // The last run is still open when the loop ends and is written here. With no
                    // box pieces iFjoldi is 0 and nothing is added.
                    if (iFjoldi > 0)
                        strBraedaGeymsla = strBraedaGeymsla + strKassi.Replace("#Kassi", "") + " (" + iFjoldi + ")\r\n";
                    strBraedaGeymsla = strBraedaGeymsla.TrimEnd('\r', '\n');
                    drRadur["geymsla"] = strBraedaGeymsla;
                }


                // sofn is always overwritten from the two rebuilt columns: only afhending, only
                // geymsla, or both joined by a line break with geymsla first. When both are empty
                // the first two tests both run, and sofn ends as geymsla's value, which may be
                // DBNull.
                if (drRadur["geymsla"].ToString() == "")
                {
                    drRadur["sofn"] = drRadur["afhending"];
                }

                if (drRadur["afhending"].ToString() == "")
                {
                    drRadur["sofn"] = drRadur["geymsla"];
                }

                if (drRadur["geymsla"].ToString() != "" && drRadur["afhending"].ToString() != "")
                {
                    drRadur["sofn"] = drRadur["geymsla"] + "\r\n" + drRadur["afhending"];
                }

                // vantar is appended last, on its own line when sofn already has text. Adding a
                // string to a DBNull sofn gives just the string, because DBNull's text is empty.
                if (drRadur["vantar"].ToString() != "")
                {
                    if (drRadur["sofn"].ToString() == "")
                    {
                        drRadur["sofn"] += drRadur["vantar"].ToString();
                    }
                    else
                    {
                        drRadur["sofn"] += "\r\n" + drRadur["vantar"].ToString().TrimEnd('\r', '\n');
                    }
                }
            }


            return dtTafla;
        }

        public static DataTable sækjaStaðsetningarHusHerbergi(string strHus, string strHerbergi)
        {
            // Plain listing of one house and room, without the link counts or the merged text
            // columns.
            string preStatement = "SELECT id, vörslustofnun, staðsetning, hús, herbergi, stæða_svæði, hilla, hillumetrar, tegund, athugasemdir, plass_eftir as Laust, limmidar as Límmiðar "
                + " FROM `staðsetningar` st where hús = @hus AND herbergi = @herbergi ORDER BY st.staðsetning";

            DataSet dsDataSet = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStreng(), preStatement, new MySqlParameter("@hus", strHus), new MySqlParameter("@herbergi", strHerbergi));

            return dsDataSet.Tables[0].Copy();
        }

        /// <summary>
        /// Total hillumetrar divided by 100 for one house and room. The query is the same as in
        /// sækjaHillumetra(string, string), with the same NULL case when no rows match.
        /// </summary>
        public static double sækjaHillumetraHusHerbergi(string strHus, string strHerbergi)
        {
            double fjöldi = 0;

            string preStatement = "SELECT sum(hillumetrar)/100 FROM `staðsetningar` where hús = @hus AND herbergi = @herbergi";

            fjöldi = Convert.ToDouble(MySqlHelper.ExecuteScalar(cTenging.sækjaTengiStreng(), preStatement, new MySqlParameter("@hus", strHus), new MySqlParameter("@herbergi", strHerbergi)));

            return fjöldi;
        }

        public static double sækjaHillumetra(string strHus, string strHerbergi)
        {
            double fjöldi = 0;

            string preStatement = "SELECT sum(hillumetrar)/100 FROM `staðsetningar` where hús = @hus AND herbergi = @herbergi";

            fjöldi = Convert.ToDouble(MySqlHelper.ExecuteScalar(cTenging.sækjaTengiStreng(), preStatement, new MySqlParameter("@hus", strHus), new MySqlParameter("@herbergi", strHerbergi)));

            return fjöldi;
        }
        /// <summary>
        /// Does the same rebuilding as sækjaStaðsetningar(string, string), narrowed further by
        /// stæða_svæði. Here vantar tags each name with the fixed text [VANTAR Í SKRÁR] instead of
        /// its staða.
        /// </summary>
        public static DataTable sækjaStaðsetningar(string strHus, string strHerbergi, string strStaeda)
        {
            string preStatement = "SELECT id, vörslustofnun, staðsetning, hús, herbergi, stæða_svæði, hilla, hillumetrar, tegund, athugasemdir, plass_eftir as Laust, limmidar as Límmiðar, "
                + " (SELECT count(*) FROM `skráningar_staðsetningar` ss where ss.staðsetning = st.id and ss.virk=1) as geymsla_virk "
                + ", (SELECT count(*) FROM `skráningar_staðsetningar` ss where ss.staðsetning = st.id and ss.virk=0) as geymsla_ovirk"
                + ", (SELECT count(*) FROM `afhendingar_staðsetningar` ss where ss.staðsetning = st.id and ss.virk=1) as afhendinga_virk"
                + ", (SELECT count(*) FROM `afhendingar_staðsetningar` ss where ss.staðsetning = st.id and ss.virk= 0) as afhendingar_ovirk, sofn"
                + ", (SELECT Group_concat(a.heiti, ' ', convert(afhendingaar, char(4)), '/', convert(afhendinganr, char(3)),'$', COALESCE(brettanumer, 'NULL')  SEPARATOR '\r') FROM `afhendingar_staðsetningar` af, afhendingaskrá a, staðsetningar s where af.afhending = a.id and af.staðsetning = s.id and s.id = st.id and af.virk = 1) as afhending "
                + " , (SELECT Group_concat(sr.heiti_skjalamyndara, ' ', afhendingar_tilfærslur, '#', sr.upplýsingastig, '$' ,sr.heiti  SEPARATOR '\r') FROM `skráningar_staðsetningar` sk, skráningar sr, staðsetningar s where sk.virk = 1 and sk.skráning = sr.id and sk.staðsetning = s.id and s.id = st.id) as geymsla "
                + " , (SELECT Group_concat(distinct heiti, ' [VANTAR Í SKRÁR]')  FROM `afhendingar_vantar` af, staðsetningar s where  af.hillaID = st.id) as vantar"
                + " FROM `staðsetningar` st "
                + " where hús = @hus and herbergi = @herbergi  AND stæða_svæði = @staeda  group by staðsetning ORDER BY st.staðsetning ";

            DataSet dsDataSet = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStreng(), preStatement, new MySqlParameter("@hus", strHus), new MySqlParameter("@herbergi", strHerbergi), new MySqlParameter("@staeda", strStaeda));
            DataTable dtTafla = dsDataSet.Tables[0].Copy();

            foreach (DataRow drRadur in dtTafla.Rows)
            {
                string strBraedaInnhald = "";
                // Afhendingarlið
                if (drRadur["afhending"].ToString() != "")
                {
                    // Same brettanumer rewrite as in the two-argument overload, e.g. "A 1/2$7"
                    // becomes "A 1/2 [Brettanúmer: 7]".
                    string strAfhending = drRadur["afhending"].ToString();
                    string[] strAfhendingarbrot = strAfhending.Split('\r');
                    foreach (string strNuverandiBrot in strAfhendingarbrot)
                    {
                        if (strNuverandiBrot.Contains("$"))
                        {
                            String[] strHlutir = strNuverandiBrot.Split('$');
                            if ((strHlutir[1] != "NULL") && (strHlutir[1] != ""))
                            {
                                strBraedaInnhald = strBraedaInnhald + strHlutir[0] + " [Brettanúmer: " + strHlutir[1] + "]" + "\r\n";
                            }
                            else
                            {
                                strBraedaInnhald = strBraedaInnhald + strHlutir[0] + "\r\n";
                            }

                        }
                    }
                    strBraedaInnhald = strBraedaInnhald.TrimEnd('\r', '\n');
                    drRadur["afhending"] = strBraedaInnhald.TrimEnd('\r', '\n');
                }

                // Skrarliður
                String strBraedaGeymsla = string.Empty;
                if (drRadur["geymsla"].ToString() != "")
                {
                    string strGeymsla = drRadur["geymsla"].ToString();
                    string[] strGeymslubrot = strGeymsla.Split('\r');

                    // Same count of consecutive box pieces as in the two-argument overload, with
                    // the same emit-on-change and emit-at-end steps.
                    string strKassi = string.Empty;
                    int iFjoldi = 0;
                    foreach (string strNuverandiBrot in strGeymslubrot)
                    {
                        if (strNuverandiBrot.Contains("$Kassi"))
                        {
                            String[] strHlutir = strNuverandiBrot.Split('$');
                            if (strKassi == string.Empty || strKassi == strHlutir[0])
                            {
                                iFjoldi++;
                                strKassi = strHlutir[0];
                            }

                            if (strKassi != strHlutir[0])
                            {
                                strBraedaGeymsla = strBraedaGeymsla + strKassi.Replace("#Kassi", "") + " (" + iFjoldi + ")\r\n";
                                iFjoldi = 0;
                                strKassi = strHlutir[0];
                                iFjoldi++;
                            }
                        }
                        if (strNuverandiBrot.Contains("Afhending"))
                        {
                            String[] strHlutir = strNuverandiBrot.Split('#');

                            strBraedaGeymsla = strBraedaGeymsla + strHlutir[0].Trim() + " [Safn byrjar]" + "\r\n";
                        }

                        if (strNuverandiBrot.Contains("Skjalaflokkur") || strNuverandiBrot.Contains("Yfirskjalaflokkur"))
                        {
                            String[] strHlutir = strNuverandiBrot.Split('#');
                            String[] strSkjalaflokkur = strHlutir[1].Split('$');

                            strBraedaGeymsla = strBraedaGeymsla + strHlutir[0] + " [" + strSkjalaflokkur[0] + " " + strSkjalaflokkur[1] + "]" + "\r\n";
                        }
                    }
                    if (iFjoldi > 0)
                        strBraedaGeymsla = strBraedaGeymsla + strKassi.Replace("#Kassi", "") + " (" + iFjoldi + ")\r\n";
                    strBraedaGeymsla = strBraedaGeymsla.TrimEnd('\r', '\n');
                    drRadur["geymsla"] = strBraedaGeymsla;
                }


                // sofn is merged the same way: geymsla first, then afhending, then vantar on its
                // own line.
                if (drRadur["geymsla"].ToString() == "")
                {
                    drRadur["sofn"] = drRadur["afhending"];
                }

                if (drRadur["afhending"].ToString() == "")
                {
                    drRadur["sofn"] = drRadur["geymsla"];
                }

                if (drRadur["geymsla"].ToString() != "" && drRadur["afhending"].ToString() != "")
                {
                    drRadur["sofn"] = drRadur["geymsla"] + "\r\n" + drRadur["afhending"];
                }

                if (drRadur["vantar"].ToString() != "")
                {
                    if (drRadur["sofn"].ToString() == "")
                    {
                        drRadur["sofn"] += drRadur["vantar"].ToString();
                    }
                    else
                    {
                        drRadur["sofn"] += "\r\n" + drRadur["vantar"].ToString().TrimEnd('\r', '\n');
                    }
                }
            }


            return dtTafla;
        }

        /// <summary>
        /// Total hillumetrar divided by 100, narrowed by house, room and stæða_svæði.
        /// </summary>
        public static double sækjaHillumetra(string strHus, string strHerbergi, string strStaeda)
        {
            double fjöldi = 0;

            string preStatement = "SELECT sum(hillumetrar)/100 FROM `staðsetningar` where hús = @hus AND herbergi = @herbergi AND stæða_svæði = @staeda";

            fjöldi = Convert.ToDouble(MySqlHelper.ExecuteScalar(cTenging.sækjaTengiStreng(), preStatement, new MySqlParameter("@hus", strHus), new MySqlParameter("@herbergi", strHerbergi), new MySqlParameter("@staeda", strStaeda)));

            return fjöldi;
        }

        /// <summary>
        /// Builds all four parameters on every call; each query below names only the ones its WHERE
        /// clause uses.
        /// </summary>
        private static MySqlParameter[] sækjaLeitarBreytur(string strHus, string strHerbergi, string StrStæða, string strHilla)
        {
            return new MySqlParameter[] { new MySqlParameter("@hus", strHus), new MySqlParameter("@herbergi", strHerbergi), new MySqlParameter("@staeda", StrStæða), new MySqlParameter("@hilla", strHilla) };
        }

        /// <summary>
        /// Chooses a query from which of the four filters are non-empty. The blocks are tested in
        /// order and each match replaces dsDataSet, so with house and room both set several queries
        /// run and the last match wins. Checked over all sixteen combinations, that last match
        /// filters on exactly the non-empty arguments. Example: house, room and stæða set runs the
        /// house-and-room query first, then the house-room-stæða query, whose result is returned.
        /// </summary>
        public static DataTable sækjaStaðsetningar(string strHus, string strHerbergi, string StrStæða, string strHilla)
        {
            DataSet dsDataSet = new DataSet();

            if (strHus == "" && strHerbergi == "" && StrStæða == "" && strHilla == "")
            {
                // With no filters every location is returned.
                string preStatement = string.Format("SELECT id, vörslustofnun, staðsetning, hús, herbergi, stæða_svæði, hilla, hillumetrar, tegund, athugasemdir FROM `staðsetningar` st ORDER BY st.staðsetning");

                dsDataSet = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStreng(), preStatement);
            }

            if (strHus != "" && strHerbergi == "" && StrStæða == "" && strHilla == "")
            {
                string preStatement = "SELECT id, vörslustofnun, staðsetning, hús, herbergi, stæða_svæði, hilla, hillumetrar,tegund, athugasemdir"
                + " FROM `staðsetningar` st WHERE hús = @hus  ORDER BY st.staðsetning";
                
                dsDataSet = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStreng(), preStatement, sækjaLeitarBreytur(strHus, strHerbergi, StrStæða, strHilla));
            }

            if (strHus != "" && strHerbergi != "" && StrStæða == "" && strHilla == "")
            {
                string preStatement = "SELECT id, vörslustofnun, staðsetning, hús, herbergi, stæða_svæði, hilla, hillumetrar, tegund, athugasemdir"
                + " FROM `staðsetningar` st WHERE hús = @hus and herbergi = @herbergi ORDER BY st.staðsetning";
                
                dsDataSet = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStreng(), preStatement, sækjaLeitarBreytur(strHus, strHerbergi, StrStæða, strHilla));
            }

            if (strHus != "" && strHerbergi == "" && StrStæða != "" && strHilla == "")
            {
                string preStatement = "SELECT id, vörslustofnun, staðsetning, hús, herbergi, stæða_svæði, hilla, hillumetrar,tegund, athugasemdir"
                + " FROM `staðsetningar` st WHERE hús = @hus and stæða_svæði = @staeda ORDER BY st.staðsetning";
                
                dsDataSet = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStreng(), preStatement, sækjaLeitarBreytur(strHus, strHerbergi, StrStæða, strHilla));
            }

            if (strHus != "" && strHerbergi == "" && StrStæða == "" && strHilla != "")
            {
                string preStatement = "SELECT id, vörslustofnun, staðsetning, hús, herbergi, stæða_svæði, hilla, hillumetrar,tegund, athugasemdir"
                + " FROM `staðsetningar` st WHERE hús = @hus and hilla = @hilla ORDER BY st.staðsetning";
                
                dsDataSet = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStreng(), preStatement, sækjaLeitarBreytur(strHus, strHerbergi, StrStæða, strHilla));
            }

            if (strHus == "" && strHerbergi != "" && StrStæða == "" && strHilla == "")
            {
                string preStatement = "SELECT id, vörslustofnun, staðsetning, hús, herbergi, stæða_svæði, hilla, hillumetrar,tegund, athugasemdir"
                + " FROM `staðsetningar` st WHERE herbergi = @herbergi  ORDER BY st.staðsetning";
                
                dsDataSet = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStreng(), preStatement, sækjaLeitarBreytur(strHus, strHerbergi, StrStæða, strHilla));
            }

            if (strHus == "" && strHerbergi != "" && StrStæða != "" && strHilla == "")
            {
                string preStatement = "SELECT id, vörslustofnun, staðsetning, hús, herbergi, stæða_svæði, hilla, hillumetrar,tegund, athugasemdir"
                + " FROM `staðsetningar` st WHERE herbergi = @herbergi  and stæða_svæði = @staeda  ORDER BY st.staðsetning";
                
                dsDataSet = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStreng(), preStatement, sækjaLeitarBreytur(strHus, strHerbergi, StrStæða, strHilla));
            }

            if (strHus == "" && strHerbergi != "" && StrStæða == "" && strHilla != "")
            {
                string preStatement = "SELECT id, vörslustofnun, staðsetning, hús, herbergi, stæða_svæði, hilla, hillumetrar,tegund, athugasemdir"
                + " FROM `staðsetningar` st WHERE herbergi = @herbergi  and hilla = @hilla  ORDER BY st.staðsetning";
                
                dsDataSet = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStreng(), preStatement, sækjaLeitarBreytur(strHus, strHerbergi, StrStæða, strHilla));
            }

            if (strHus == "" && strHerbergi == "" && StrStæða != "" && strHilla == "")
            {
                string preStatement = "SELECT id, vörslustofnun, staðsetning, hús, herbergi, stæða_svæði, hilla, hillumetrar,tegund, athugasemdir"
                + " FROM `staðsetningar` st WHERE stæða_svæði = @staeda  ORDER BY st.staðsetning";
                
                dsDataSet = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStreng(), preStatement, sækjaLeitarBreytur(strHus, strHerbergi, StrStæða, strHilla));
            }

            if (strHus == "" && strHerbergi == "" && StrStæða != "" && strHilla != "")
            {
                string preStatement = "SELECT id, vörslustofnun, staðsetning, hús, herbergi, stæða_svæði, hilla, hillumetrar,tegund, athugasemdir"
                + " FROM `staðsetningar` st WHERE stæða_svæði = @staeda and hilla = @hilla  ORDER BY st.staðsetning";
                
                dsDataSet = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStreng(), preStatement, sækjaLeitarBreytur(strHus, strHerbergi, StrStæða, strHilla));
            }

            if (strHus == "" && strHerbergi == "" && StrStæða == "" && strHilla != "")
            {
                string preStatement = "SELECT id, vörslustofnun, staðsetning, hús, herbergi, stæða_svæði, hilla, hillumetrar,tegund, athugasemdir"
                + " FROM `staðsetningar` st WHERE hilla = @hilla  ORDER BY st.staðsetning";
                
                dsDataSet = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStreng(), preStatement, sækjaLeitarBreytur(strHus, strHerbergi, StrStæða, strHilla));
            }

            // Any call with both house and room set runs this query again, and the blocks after it
            // may replace its result.
            if (strHus != "" && strHerbergi != "")
            {
                string preStatement = "SELECT id, vörslustofnun, staðsetning, hús, herbergi, stæða_svæði, hilla, hillumetrar,tegund, athugasemdir"
                + " FROM `staðsetningar` st WHERE hús = @hus and herbergi = @herbergi  ORDER BY st.staðsetning";
                
                dsDataSet = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStreng(), preStatement, sækjaLeitarBreytur(strHus, strHerbergi, StrStæða, strHilla));
            }

            if (strHus != "" && strHerbergi != "" && StrStæða != "")
            {
                string preStatement = "SELECT id, vörslustofnun, staðsetning, hús, herbergi, stæða_svæði, hilla, hillumetrar,tegund, athugasemdir"
                + " FROM `staðsetningar` st WHERE hús = @hus and herbergi = @herbergi and stæða_svæði = @staeda  ORDER BY st.staðsetning";
                
                dsDataSet = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStreng(), preStatement, sækjaLeitarBreytur(strHus, strHerbergi, StrStæða, strHilla));
            }

            if (strHus != "" && strHerbergi == "" && StrStæða != "" && strHilla != "")
            {
                string preStatement = "SELECT id, vörslustofnun, staðsetning, hús, herbergi, stæða_svæði, hilla, hillumetrar,tegund, athugasemdir"
                + " FROM `staðsetningar` st WHERE hús = @hus and stæða_svæði = @staeda and hilla = @hilla  ORDER BY st.staðsetning";
                
                dsDataSet = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStreng(), preStatement, sækjaLeitarBreytur(strHus, strHerbergi, StrStæða, strHilla));
            }

            if (strHus != "" && strHerbergi != "" && StrStæða == "" && strHilla != "")
            {
                string preStatement = "SELECT id, vörslustofnun, staðsetning, hús, herbergi, stæða_svæði, hilla, hillumetrar,tegund, athugasemdir"
                + " FROM `staðsetningar` st WHERE hús = @hus and herbergi = @herbergi and hilla = @hilla  ORDER BY st.staðsetning";
                
                dsDataSet = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStreng(), preStatement, sækjaLeitarBreytur(strHus, strHerbergi, StrStæða, strHilla));
            }

            if (strHus == "" && strHerbergi != "" && StrStæða != "" && strHilla != "")
            {
                string preStatement = "SELECT id, vörslustofnun, staðsetning, hús, herbergi, stæða_svæði, hilla, hillumetrar,tegund, athugasemdir"
                + " FROM `staðsetningar` st WHERE herbergi = @herbergi and stæða_svæði = @staeda and hilla = @hilla  ORDER BY st.staðsetning";
                
                dsDataSet = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStreng(), preStatement, sækjaLeitarBreytur(strHus, strHerbergi, StrStæða, strHilla));
            }

            if (strHus != "" && strHerbergi != "" && StrStæða != "" && strHilla != "")
            {
                string preStatement = "SELECT id, vörslustofnun, staðsetning, hús, herbergi, stæða_svæði, hilla, hillumetrar,tegund, athugasemdir"
                + " FROM `staðsetningar` st WHERE hús = @hus and herbergi = @herbergi and stæða_svæði = @staeda and hilla = @hilla  ORDER BY st.staðsetning";
                
                dsDataSet = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStreng(), preStatement, sækjaLeitarBreytur(strHus, strHerbergi, StrStæða, strHilla));
            }

            // Every combination matches at least one block, so the empty DataSet created at the
            // top is always replaced before Tables[0] is read.
            return dsDataSet.Tables[0].Copy();
        }

        public static DataTable sækjaAllarStaðsetningarGeymsluskrár(string strAuðkenni)
        {
            // Returns every link whose auðkenni starts with the argument, active or not.
            string preStatement = "SELECT * FROM `skráningar_staðsetningar` s where auðkenni like CONCAT(@auðkenni, '%')";

            DataSet dsDataSet = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStreng(), preStatement, new MySqlParameter("@auðkenni", strAuðkenni));

            return dsDataSet.Tables[0].Copy();
        }

        public static int sækjaFjoldaKomnaIhillur(string strAuðkenni)
        {
            int iFjoldi = 0;

            // Counts active links of records whose upplýsingastig is 'Kassi' and whose link
            // auðkenni starts with the argument.
            string preStatement = "SELECT count(*) FROM `skráningar_staðsetningar` ss, skráningar s where s.ID = ss.skráning and ss.auðkenni like CONCAT(@auðkenni, '%') And s.upplýsingastig ='Kassi' AND virk=1;";

            iFjoldi = Convert.ToInt32(MySqlHelper.ExecuteScalar(cTenging.sækjaTengiStreng(), preStatement, new MySqlParameter("@auðkenni", strAuðkenni)));

            return iFjoldi;
        }

        public static int sækjaFjoldaKassaIhillu(string strHilla)
        {
            int iFjoldi = 0;

            // Counts active links whose stored heiti equals the given text, unlike the private
            // overload, which matches by location id.
            string preStatement = "SELECT count(*) FROM `skráningar_staðsetningar` s where heiti =@hilla and virk = 1;";
            iFjoldi = Convert.ToInt32(MySqlHelper.ExecuteScalar(cTenging.sækjaTengiStreng(), preStatement, new MySqlParameter("@hilla", strHilla)));

            return iFjoldi;
        }

        public static int sækjaFjoldaKassaSafns(string strAuðkenni)
        {
            int iFjoldi = 0;

            // Counts 'Kassi' records under an auðkenni prefix, whether or not they are linked to
            // any location.
            string preStatement = " SELECT count(*) FROM `skráningar` s where auðkenni like CONCAT(@auðkenni, '%') and upplýsingastig = 'Kassi';";

            iFjoldi = Convert.ToInt32(MySqlHelper.ExecuteScalar(cTenging.sækjaTengiStreng(), preStatement, new MySqlParameter("@auðkenni", strAuðkenni)));

            return iFjoldi;
        }

        /// <summary>
        /// Returns the raw SUM(hillumetrar) as text, without the division by 100 used by
        /// sækjaHillumetra. As in sækjaStaðsetningar with four filters, the blocks run in order and
        /// the last match wins. A filter matching no rows gives "" through DBNull's ToString.
        /// </summary>
        public static string sækjaMetraFjölda(string strHus, string strHerbergi, string StrStæða, string strHilla)
        {
            string fjöldi = string.Empty;

            if (strHus != "" && strHerbergi == "" && StrStæða == "" && strHilla == "")
            {
                string preStatement = "SELECT SUM(hillumetrar)FROM `staðsetningar` st WHERE hús = @hus";

                fjöldi = (MySqlHelper.ExecuteScalar(cTenging.sækjaTengiStreng(), preStatement, sækjaLeitarBreytur(strHus, strHerbergi, StrStæða, strHilla))).ToString();
            }
            if (strHus != "" && strHerbergi != "" && StrStæða == "" && strHilla == "")
            {
                string preStatement = "SELECT SUM(hillumetrar)FROM `staðsetningar` st WHERE hús = @hus and herbergi = @herbergi";

                fjöldi = (MySqlHelper.ExecuteScalar(cTenging.sækjaTengiStreng(), preStatement, sækjaLeitarBreytur(strHus, strHerbergi, StrStæða, strHilla))).ToString();
            }
            if (strHus != "" && strHerbergi == "" && StrStæða != "" && strHilla == "")
            {
                string preStatement = "SELECT SUM(hillumetrar)FROM `staðsetningar` st WHERE hús = @hus and stæða_svæði = @staeda";

                fjöldi = (MySqlHelper.ExecuteScalar(cTenging.sækjaTengiStreng(), preStatement, sækjaLeitarBreytur(strHus, strHerbergi, StrStæða, strHilla))).ToString();
            }
            if (strHus != "" && strHerbergi == "" && StrStæða == "" && strHilla != "")
            {
                string preStatement = "SELECT SUM(hillumetrar)FROM `staðsetningar` st WHERE hús = @hus and hilla = @hilla";

                fjöldi = (MySqlHelper.ExecuteScalar(cTenging.sækjaTengiStreng(), preStatement, sækjaLeitarBreytur(strHus, strHerbergi, StrStæða, strHilla))).ToString();
            }
            if (strHus == "" && strHerbergi != "" && StrStæða == "" && strHilla == "")
            {
                string preStatement = "SELECT SUM(hillumetrar)FROM `staðsetningar` st WHERE herbergi = @herbergi";

                fjöldi = (MySqlHelper.ExecuteScalar(cTenging.sækjaTengiStreng(), preStatement, sækjaLeitarBreytur(strHus, strHerbergi, StrStæða, strHilla))).ToString();
            }

            if (strHus == "" && strHerbergi != "" && StrStæða != "" && strHilla == "")
            {
                string preStatement = "SELECT SUM(hillumetrar)FROM `staðsetningar` st WHERE herbergi = @herbergi and stæða_svæði = @staeda";

                fjöldi = (MySqlHelper.ExecuteScalar(cTenging.sækjaTengiStreng(), preStatement, sækjaLeitarBreytur(strHus, strHerbergi, StrStæða, strHilla))).ToString();
            }

            if (strHus == "" && strHerbergi != "" && StrStæða == "" && strHilla != "")
            {
                string preStatement = "SELECT SUM(hillumetrar)FROM `staðsetningar` st WHERE herbergi = @herbergi and hilla = @hilla";

                fjöldi = (MySqlHelper.ExecuteScalar(cTenging.sækjaTengiStreng(), preStatement, sækjaLeitarBreytur(strHus, strHerbergi, StrStæða, strHilla))).ToString();
            }

            if (strHus == "" && strHerbergi == "" && StrStæða != "" && strHilla == "")
            {
                string preStatement = "SELECT SUM(hillumetrar)FROM `staðsetningar` st WHERE stæða_svæði = @staeda";

                fjöldi = (MySqlHelper.ExecuteScalar(cTenging.sækjaTengiStreng(), preStatement, sækjaLeitarBreytur(strHus, strHerbergi, StrStæða, strHilla))).ToString();
            }
            if (strHus == "" && strHerbergi == "" && StrStæða != "" && strHilla != "")
            {
                string preStatement = "SELECT SUM(hillumetrar)FROM `staðsetningar` st WHERE stæða_svæði = @staeda and hilla = @hilla";

                fjöldi = (MySqlHelper.ExecuteScalar(cTenging.sækjaTengiStreng(), preStatement, sækjaLeitarBreytur(strHus, strHerbergi, StrStæða, strHilla))).ToString();
            }

            if (strHus == "" && strHerbergi == "" && StrStæða == "" && strHilla != "")
            {
                string preStatement = "SELECT SUM(hillumetrar)FROM `staðsetningar` st WHERE hilla = @hilla";

                fjöldi = (MySqlHelper.ExecuteScalar(cTenging.sækjaTengiStreng(), preStatement, sækjaLeitarBreytur(strHus, strHerbergi, StrStæða, strHilla))).ToString();
            }

            // Repeats for any call with house and room set; the blocks after it can replace this
            // result.
            if (strHus != "" && strHerbergi != "")
            {
                string preStatement = "SELECT SUM(hillumetrar) athugasemdir FROM `staðsetningar` st WHERE hús = @hus and herbergi = @herbergi";

                fjöldi = (MySqlHelper.ExecuteScalar(cTenging.sækjaTengiStreng(), preStatement, sækjaLeitarBreytur(strHus, strHerbergi, StrStæða, strHilla))).ToString();
            }
            if (strHus != "" && strHerbergi != "" && StrStæða != "")
            {
                string preStatement = "SELECT SUM(hillumetrar) FROM `staðsetningar` st WHERE hús = @hus and herbergi = @herbergi and stæða_svæði = @staeda";

                fjöldi = (MySqlHelper.ExecuteScalar(cTenging.sækjaTengiStreng(), preStatement, sækjaLeitarBreytur(strHus, strHerbergi, StrStæða, strHilla))).ToString();
            }
            if (strHus != "" && strHerbergi == "" && StrStæða != "" && strHilla != "")
            {
                string preStatement = "SELECT SUM(hillumetrar) FROM `staðsetningar` st WHERE hús = @hus and stæða_svæði = @staeda and hilla = @hilla";

                fjöldi = (MySqlHelper.ExecuteScalar(cTenging.sækjaTengiStreng(), preStatement, sækjaLeitarBreytur(strHus, strHerbergi, StrStæða, strHilla))).ToString();
            }
            if (strHus != "" && strHerbergi != "" && StrStæða == "" && strHilla != "")
            {
                string preStatement = "SELECT SUM(hillumetrar) FROM `staðsetningar` st WHERE hús = @hus and herbergi = @herbergi and hilla = @hilla";

                fjöldi = (MySqlHelper.ExecuteScalar(cTenging.sækjaTengiStreng(), preStatement, sækjaLeitarBreytur(strHus, strHerbergi, StrStæða, strHilla))).ToString();
            }
            if (strHus == "" && strHerbergi != "" && StrStæða != "" && strHilla != "")
            {
                string preStatement = "SELECT SUM(hillumetrar) FROM `staðsetningar` st WHERE herbergi = @herbergi and stæða_svæði = @staeda and hilla = @hilla";

                fjöldi = (MySqlHelper.ExecuteScalar(cTenging.sækjaTengiStreng(), preStatement, sækjaLeitarBreytur(strHus, strHerbergi, StrStæða, strHilla))).ToString();
            }
            if (strHus != "" && strHerbergi != "" && StrStæða != "" && strHilla != "")
            {
                string preStatement = "SELECT SUM(hillumetrar) FROM `staðsetningar` st WHERE hús = @hus and herbergi = @herbergi and stæða_svæði = @staeda and hilla = @hilla";

                fjöldi = (MySqlHelper.ExecuteScalar(cTenging.sækjaTengiStreng(), preStatement, sækjaLeitarBreytur(strHus, strHerbergi, StrStæða, strHilla))).ToString();
            }
            // fjöldi is still string.Empty only when all four arguments were empty, since that is
            // the one combination no block matches.
            return fjöldi;
        }

        public static DataTable sækjaStaðsetningar(int iSkjalaskráning)
        {
            // Returns all links of one record, active or not, joined to their location. The LEFT
            // JOIN keeps links whose location row no longer exists, with NULL location columns.
            // Rows are ordered by the location's dags_skráð, newest first.
            string statement = string.Format("SELECT st.id, st.vörslustofnun, st.staðsetning, st.hús, st.hæð, st.herbergi, st.stæða_svæði, st.hilla, st.hillumetrar, st.athugasemdir, st.strikamerki, ss.hver_skráði, ss.dags_skráð"
                + "  FROM `skráningar_staðsetningar` ss LEFT JOIN `staðsetningar` st ON (ss.staðsetning=st.id) where ss.skráning={0} ORDER BY st.dags_skráð DESC", iSkjalaskráning);

            DataSet dsDataSet = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStreng(), statement);

            return dsDataSet.Tables[0].Copy();
        }

        public static DataTable sækjaStaðsetningarOvirkar(int iSkjalaskráning)
        {
            // Same as sækjaStaðsetningar(int), limited to links with virk = 0.
            string statement = string.Format("SELECT st.id, st.vörslustofnun, st.staðsetning, st.hús, st.hæð, st.herbergi, st.stæða_svæði, st.hilla, st.hillumetrar, st.athugasemdir, st.strikamerki, ss.hver_skráði, ss.dags_skráð"
                + "  FROM `skráningar_staðsetningar` ss LEFT JOIN `staðsetningar` st ON (ss.staðsetning=st.id) where ss.skráning={0} and virk=0 ORDER BY st.dags_skráð DESC", iSkjalaskráning);

            DataSet dsDataSet = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStreng(), statement);

            return dsDataSet.Tables[0].Copy();
        }

        public static DataTable sækjaVirkaStaðsetningu(int iSkjalaskráning)
        {
            // Same selection, limited to links with virk = 1.
            string statement = string.Format("SELECT st.id, st.vörslustofnun, st.staðsetning, st.hús, st.hæð, st.herbergi, st.stæða_svæði, st.hilla, st.hillumetrar, st.athugasemdir, st.strikamerki, ss.hver_skráði, ss.dags_skráð"
                + "  FROM `skráningar_staðsetningar` ss LEFT JOIN `staðsetningar` st ON (ss.staðsetning=st.id) where ss.skráning={0} AND virk=1 ORDER BY st.dags_skráð DESC", iSkjalaskráning);

            DataSet dsDataSet = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStreng(), statement);

            return dsDataSet.Tables[0].Copy();
        }

        public static DataTable sækjaStaðsetningarInnra(int iSkjalaskráning, string strNotandi)
        {
            // Returns active links over the connection string that sækjaTengiStrengInnra returns
            // for the given user.
            string statement = string.Format("SELECT st.id, st.vörslustofnun, st.staðsetning, st.hús, st.hæð, st.herbergi, st.stæða_svæði, st.hilla, st.hillumetrar, st.athugasemdir, st.strikamerki, ss.hver_skráði, ss.dags_skráð"
                + "  FROM `skráningar_staðsetningar` ss LEFT JOIN `staðsetningar` st ON (ss.staðsetning=st.id) where ss.skráning={0} AND ss.virk = 1 ORDER BY st.dags_skráð DESC", iSkjalaskráning);

            DataSet dsDataSet = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStrengInnra(strNotandi), statement);

            return dsDataSet.Tables[0].Copy();
        }

        public static DataTable sækjaStaðsetningarAfhendingar(string strAuðkenni)
        {
            // Returns non-box records whose link auðkenni contains the argument anywhere, not only
            // as a prefix, each with its location's tegund.
            string preStatement = "SELECT s.heiti as Heiti, s.auðkenni as Auðkenni, s.upplýsingastig as Upplýsingastig, ss.heiti as Staðsetning, st.tegund FROM skráningar_staðsetningar ss, skráningar s, staðsetningar st where ss.staðsetning = st.id and ss.skráning = s.id and s.upplýsingastig != 'kassi' and ss.auðkenni like CONCAT('%', @auðkenni, '%') and virk = 1;";

            DataSet dsDataSet = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStreng(), preStatement, new MySqlParameter("@auðkenni", strAuðkenni));

            return dsDataSet.Tables[0].Copy();
        }


        public static DataTable sækjaOvirkarStaðsetningarAfhendingar(int ID)
        {
            // Raw inactive delivery links for one delivery id.
            string preStatement = string.Format("SELECT * FROM `afhendingar_staðsetningar` a where afhending = {0} and virk = 0;", ID);
            DataSet dsDataSet = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStreng(), preStatement);

            return dsDataSet.Tables[0].Copy();
        }

        public static DataTable sækjaVirkarStaðsetningarAfhendingar(int ID)
        {
            // Active delivery links for one delivery, with the delivery's heiti as nafn and the
            // link's own heiti as heiti.
            string preStatement = string.Format("SELECT a_s.heiti as nafn, a.afhending as id, a.heiti, brettanumer, dags_skráð FROM `afhendingar_staðsetningar` a, afhendingaskrá a_s where a.afhending = a_s.id and  afhending = {0} and virk = 1;", ID);
            DataSet dsDataSet = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStreng(), preStatement);

            return dsDataSet.Tables[0].Copy();
        }

        public static DataTable sækjaÓvirkarStaðsetningar(int iSkjalaskráning)
        {
            // Same as sækjaStaðsetningarOvirkar, with virk qualified by the link alias.
            string statement = string.Format("SELECT st.id, st.vörslustofnun, st.staðsetning, st.hús, st.hæð, st.herbergi, st.stæða_svæði, st.hilla, st.hillumetrar, st.athugasemdir, st.strikamerki, ss.hver_skráði, ss.dags_skráð"
                + "  FROM `skráningar_staðsetningar` ss LEFT JOIN `staðsetningar` st ON (ss.staðsetning=st.id) where ss.skráning={0} and ss.virk = 0 ORDER BY st.dags_skráð DESC", iSkjalaskráning);

            DataSet dsDataSet = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStreng(), statement);

            return dsDataSet.Tables[0].Copy();
        }

        public static DataTable sækjaVirkarStaðsetningar(int iSkjalaskráning)
        {
            // Same as sækjaVirkaStaðsetningu, with virk qualified by the link alias.
            string statement = string.Format("SELECT st.id, st.vörslustofnun, st.staðsetning, st.hús, st.hæð, st.herbergi, st.stæða_svæði, st.hilla, st.hillumetrar, st.athugasemdir, st.strikamerki, ss.hver_skráði, ss.dags_skráð"
                + "  FROM `skráningar_staðsetningar` ss LEFT JOIN `staðsetningar` st ON (ss.staðsetning=st.id) where ss.skráning={0} and ss.virk = 1 ORDER BY st.dags_skráð DESC", iSkjalaskráning);

            DataSet dsDataSet = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStreng(), statement);

            return dsDataSet.Tables[0].Copy();
        }

        public static DataTable sækjaVirkarStaðsetningarGeymsluskrá(string strAuðkenni)
        {
            // Returns active links under an auðkenni prefix with the same column names as
            // sækjaVirkarStaðsetningarAfhendingar: nafn, id, heiti, an empty brettanumer and
            // dags_skráð. Here s is the link table and ss is skráningar, the reverse of the
            // aliases used elsewhere.
            string preStatement = "SELECT ss.heiti as nafn, skráning as id,  s.heiti, '' as brettanumer, s.dags_skráð  FROM `skráningar_staðsetningar` s, skráningar ss where s.skráning = ss.id and virk = 1 and s.auðkenni like CONCAT(@auðkenni, '%');";

            DataSet dsDataSet = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStreng(), preStatement, new MySqlParameter("@auðkenni", strAuðkenni));

            return dsDataSet.Tables[0].Copy();
        }

        /// <summary>
        /// Reads no instance state; lists the locations held by one custodian id.
        /// </summary>
        public DataTable sækjaStaðsetningarVörsluaðila(int iVörsluaðili)
        {
            string streng = string.Format("SELECT staðsetning, hús, herbergi, stæða_svæði, hilla, hillumetrar, athugasemdir"
                + "  FROM `staðsetningar` s where vörslustofnun = {0};",
                iVörsluaðili);

            DataSet dsDataSet = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStreng(), streng);

            return dsDataSet.Tables[0].Copy();
        }

        public DataTable sækjaIdUndirEftirAuðkenni(string strAuðkenni)
        {
            // Returns the ids of skráningar rows whose auðkenni starts with the argument.
            string streng = "SELECT s.id FROM skráningar s where s.auðkenni like CONCAT(@auðkenni, '%');";

            DataSet dsDataSet = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStreng(), streng, new MySqlParameter("@auðkenni", strAuðkenni));

            return dsDataSet.Tables[0].Copy();
        }

        /// <summary>
        /// Links record iSkráning to this location as active. The row stores the record's auðkenni,
        /// this object's Staðsetning as heiti, and the signed-in user's id as hver_skráði. REPLACE
        /// INTO overwrites a row that collides on a unique key instead of failing. The object must
        /// be loaded first, since this.ID goes into the row.
        /// </summary>
        public void Skráning_Add(int iSkráning)
        {
            // Loaded only to read its Auðkenni for the link row.
            cSkráning objSkráning = new cSkráning(iSkráning);

            string strStatement = string.Format("REPLACE INTO `skráningar_staðsetningar` SET `skráning`={0}, `staðsetning`={1}, `auðkenni`=@auðkenni, `heiti`=@heiti, virk=1, hver_skráði=@hver_skráði, dags_skráð=NOW()", iSkráning, this.ID);
            MySqlHelper.ExecuteNonQuery(cTenging.sækjaTengiStreng(), strStatement, new MySqlParameter("@auðkenni", objSkráning.Auðkenni), new MySqlParameter("@heiti", this.Staðsetning), new MySqlParameter("@hver_skráði", Convert.ToString(cNotandi.VirkurNotandi.ID)));
        }

        public void Skráning_Del(int iSkráning)
        {
            // Marks every link of the record inactive at all locations, not only this one. The
            // rows stay in the table.
            string strStatement = string.Format("UPDATE `skráningar_staðsetningar` SET virk=0 WHERE `skráning`={0}", iSkráning);
            MySqlHelper.ExecuteNonQuery(cTenging.sækjaTengiStreng(), strStatement);
        }

        public void Skráning_AddAfhending(int iSkráning, string strStaðsetning)
        {
            cAfhendingaskra objAfhending = new cAfhendingaskra(iSkráning);

            // Links delivery iSkráning to this location as active, storing strStaðsetning as
            // heiti, with null stored as empty.
            String strStatement = string.Format("REPLACE INTO `afhendingar_staðsetningar` SET `afhending`={0}, `staðsetning`={1}, virk=1, hver_skráði=@hver_skráði, dags_skráð=NOW(), heiti=@heiti", iSkráning, this.ID);
            MySqlHelper.ExecuteNonQuery(cTenging.sækjaTengiStreng(), strStatement, new MySqlParameter("@hver_skráði", Convert.ToString(cNotandi.VirkurNotandi.ID)), new MySqlParameter("@heiti", strStaðsetning ?? string.Empty));
        }

        public void Skráning_DelAfhending(int iSkráning)
        {
            cAfhendingaskra objAfhending = new cAfhendingaskra(iSkráning);

            // Deactivates the delivery's link to this location only. Skráning_DelAfhendingNyttAllt
            // clears the delivery's links at every location.
            String strStatement = string.Format("UPDATE `afhendingar_staðsetningar` SET virk=0 WHERE `afhending`={0} and staðsetning = {1}", iSkráning, this.ID);
            MySqlHelper.ExecuteNonQuery(cTenging.sækjaTengiStreng(), strStatement);
        }

        public void Skráning_DelAfhendingNyttAllt(int iSkráning)
        {
            cAfhendingaskra objAfhending = new cAfhendingaskra(iSkráning);

            // Deactivates every link of the delivery, whatever the location.
            String strStatement = string.Format("UPDATE `afhendingar_staðsetningar` SET virk=0 WHERE `afhending`={0}", iSkráning);
            MySqlHelper.ExecuteNonQuery(cTenging.sækjaTengiStreng(), strStatement);
        }

        /// <summary>
        /// Reads column comments from information_schema for the named table in schema geymsluskrá.
        /// It sets dálkur as the primary key, which Rows.Find needs; Copy carries that key along
        /// with the rows.
        /// </summary>
        private DataTable sækjaDálkaComments(string strTöfluheiti)
        {
            DataSet dsSet = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStreng(), "select COLUMN_NAME as `dálkur`, COLUMN_COMMENT as athugasemdir from information_schema.COLUMNS where TABLE_SCHEMA='geymsluskrá' and TABLE_NAME=@tafla", new MySqlParameter("@tafla", strTöfluheiti));
            dsSet.Tables[0].TableName = "Athugasemdir";
            dsSet.Tables[0].PrimaryKey = new DataColumn[] { dsSet.Tables[0].Columns["dálkur"] };

            return dsSet.Tables[0].Copy();
        }
        /// <summary>
        /// Returns the comment for a column name, or an empty string when the column is unknown. On
        /// a hit the key lookup runs twice.
        /// </summary>
        public string skilaAthugasemdumDálks(string strDálkur)
        {
            if (m_dtbDálkaComment.Rows.Find(strDálkur) != null)
                return m_dtbDálkaComment.Rows.Find(strDálkur)["athugasemdir"].ToString();
            else
                return "";
        }

        public static DataTable sækjaIdListaFyrirStaðsetningu(int iStaðsetning)
        {

            // Returns the record ids linked to a location, active and inactive alike, one row per
            // link.
            string statement = string.Format("SELECT `skráning` as id FROM `skráningar_staðsetningar` WHERE `staðsetning`={0}", iStaðsetning);

            DataSet dsDataSet = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStreng(), statement);

            return dsDataSet.Tables[0].Copy();
        }

        public static DataTable sækjaKassaUtfraStaðsetningu(int iStaðsetning)
        {
            // Returns active box records at a location. kassi is the record heiti, breidd comes
            // from magn_lýsing, skjalaflokkur is the parent's heiti and yfirID is the parent's
            // tilheyrir_skráningu. Records are joined by auðkenni, not by id, and ordered by
            // skjalaflokkur then kassi.
            string statement = string.Format("SELECT s.id, s.heiti as kassi, s.magn_lýsing as breidd, (select a.heiti from skráningar a where a.ID = s.tilheyrir_skráningu) as skjalaflokkur, (select a.tilheyrir_skráningu from skráningar a where a.ID = s.tilheyrir_skráningu) as yfirID"
                + " FROM `skráningar_staðsetningar` ss, skráningar s where ss.staðsetning = {0} and s.auðkenni = ss.auðkenni and ss.virk = 1  and s.upplýsingastig = 'kassi' order by skjalaflokkur, kassi ;", iStaðsetning);

            DataSet dsDataSet = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStreng(), statement);

            return dsDataSet.Tables[0].Copy();
        }

        public static DataTable sækjaKassaUtfraStaðsetninguOffline(string strStaðsetning)
        {
            // Returns active record links for a location text, with the constant 'skráð' as aðgerð
            // and column names matching the adgerdir_offline queries above, so both kinds of table
            // share a shape.
            string statement = "SELECT ss.skráning as id, ss.auðkenni, (SELECT heiti FROM `skráningar` where id = s.tilheyrir_skráningu) as skjalaflokkur, s.heiti_skjalamyndara,ss.heiti as hilla, 'skráð' as aðgerð"
                + "  FROM `skráningar_staðsetningar` ss, skráningar s where s.id=ss.skráning and ss.heiti = @staðsetning AND virk =1";

            DataSet dsDataSet = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStreng(), statement, new MySqlParameter("@staðsetning", strStaðsetning));

            return dsDataSet.Tables[0].Copy();
        }

        public static DataTable sækjaAfhendingaUtfraStaðsetninguOffline(string strStaðsetning)
        {
            // Returns active delivery links for a location text in the same shape, with a blank
            // auðkenni and 'Afhending' as skjalaflokkur. afharnr is built as
            // afhendingaar/afhendinganr, so 7 and 12 give "7/12".
            string statement = "SELECT a.id,  ' ' as auðkenni, 'Afhending' as skjalaflokkur, a.heiti  as heiti_skjalamyndara, af.heiti as hilla, 'skráð' as aðgerð, convert(concat(afhendingaar, '/', afhendinganr), char(10)) as afharnr"
                + " FROM `afhendingar_staðsetningar` af, afhendingaskrá  a where  af.afhending = a.id and af.heiti = @staðsetning and virk =1;";

            DataSet dsDataSet = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStreng(), statement, new MySqlParameter("@staðsetning", strStaðsetning));

            return dsDataSet.Tables[0].Copy();
        }

        public static DataTable sækjaVantarOffline(string strStaðsetning)
        {
            // Returns afhendingar_vantar rows for the hilla whose staða is not 'Afgreitt', in the
            // same shape, with staða placed in skjalaflokkur.
            string statement = "SELECT id,  ' ' as auðkenni,  staða as skjalaflokkur, heiti  as heiti_skjalamyndara, hilla, 'skráð' as aðgerð, '' as afharnr"
                + " FROM afhendingar_vantar where hilla = @staðsetning and staða != 'Afgreitt';";

            DataSet dsDataSet = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStreng(), statement, new MySqlParameter("@staðsetning", strStaðsetning));

            return dsDataSet.Tables[0].Copy();
        }

        /// <summary>
        /// Sums magn_lýsing over the active box links of a location. Any failure returns 0,
        /// including the NULL sum when nothing is linked and a value Convert.ToInt32 rejects.
        /// </summary>
        public static int sækjaHilluMetraKomnaIhillu(int iStaðsetning)
        {
            int iFjöldi = 0;
            try
            {
                iFjöldi = Convert.ToInt32(MySqlHelper.ExecuteScalar(cTenging.sækjaTengiStreng(), string.Format("SELECT sum(s.magn_lýsing)FROM `skráningar_staðsetningar` ss, skráningar s where ss.staðsetning = {0} and s.auðkenni = ss.auðkenni and ss.virk = 1", iStaðsetning)));
                return iFjöldi;
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// Builds Staðsetning from the four parts, replacing each empty part with a zero filler of
        /// fixed width. Hús "2", Herbergi "", HilluröðSvæði "B" and HillaBretti "" give "2 000 B
        /// 0000". Parts that are not empty are used as they are, without padding.
        /// </summary>
        public void AuðkenniBúaTil()
        {
            string strHús = (Hús != "") ? Hús : "00";
            string strHerbergi = (Herbergi != "") ? Herbergi : "000";
            string strHilluröð = (HilluröðSvæði != "") ? HilluröðSvæði : "000";
            string strHilluBretti = (HillaBretti != "") ? HillaBretti : "0000";

            Staðsetning = string.Format("{0} {1} {2} {3}", strHús, strHerbergi, strHilluröð, strHilluBretti);
        }

        public void AuðkenniFyllaHlut()
        {
            // Needs the first two space-separated tokens; the third and fourth are optional. "2 a
            // 3 b" gives Hús 2, Herbergi A, HilluröðSvæði 3 and HillaBretti b. A single token, a
            // leading space or more than four tokens fail the match and leave all four fields as
            // they were. Text built by AuðkenniBúaTil parses back with its zero fillers, not with
            // empty parts.
            Match match = System.Text.RegularExpressions.Regex.Match(Staðsetning, "^([^ ]+) ([^ ]+) ?([^ ]*) ?([^ ]*)$");
            if (match.Success)
            {

                Hús = match.Groups[1].Value;
                // Only Herbergi is upper-cased here; the other three parts keep their case.
                Herbergi = match.Groups[2].Value.ToUpper();
                HilluröðSvæði = match.Groups[3].Value;
                HillaBretti = match.Groups[4].Value;
            }
        }

        public static string finnaStadsetninguSkraningar(int id)
        {
            // Returns the heiti of the first active link of a record, or an empty string when
            // there is none. A NULL heiti also gives an empty string.
            string statement = string.Format("SELECT heiti FROM `skráningar_staðsetningar` s where skráning = {0} and virk = 1;", id);
            object obj = MySqlHelper.ExecuteScalar(cTenging.sækjaTengiStreng(), statement);
            string strRes = string.Empty;
            if (obj != null)
            { 
                strRes = obj.ToString();
            }
            return strRes;
        }

        public static string finnaStadsetninguSkraningar(string strAuðkenni)
        {
            // Same lookup, keyed by exact auðkenni.
            string statement = "SELECT heiti FROM `skráningar_staðsetningar` s where auðkenni = @auðkenni and virk = 1;";
            object obj = MySqlHelper.ExecuteScalar(cTenging.sækjaTengiStreng(), statement, new MySqlParameter("@auðkenni", strAuðkenni));
            string strRes = string.Empty;
            if (obj != null)
            {
                strRes = obj.ToString();
            }
            return strRes;
        }

        public static string finnaStadsetninguAfhendingar(int id)
        {
            // Returns the heiti of the first active link of a delivery, or an empty string when
            // there is none.
            string statement = string.Format("SELECT  heiti FROM `afhendingar_staðsetningar` s where afhending = {0} and virk = 1;", id);
            object obj = MySqlHelper.ExecuteScalar(cTenging.sækjaTengiStreng(), statement);
            string strRes = string.Empty;
            if (obj != null)
            {
                strRes = obj.ToString();
            }
            return strRes;
        }

        public static DataTable sækjaStaðsetningarOvirktStatic(string strAuðkenni)
        {
            // Returns inactive links for one exact auðkenni, with the location's tegund and an
            // empty Brettanúmer column. It returns the DataSet's own table rather than a copy.
            string preStatement = "SELECT ss.heiti as Staðsetning, '' as Brettanúmer, s.tegund, ss.dags_skráð, ss.hver_skráði"
                + "  FROM  skráningar_staðsetningar ss,  staðsetningar s WHERE ss.staðsetning = s.id and ss.auðkenni = @auðkenni AND ss.virk = 0";

            DataSet dsDataSet = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStreng(), preStatement, new MySqlParameter("@auðkenni", strAuðkenni));
            DataTable dtTafla = new DataTable();

            dtTafla = dsDataSet.Tables[0];


            return dtTafla;
        }
    }
}
