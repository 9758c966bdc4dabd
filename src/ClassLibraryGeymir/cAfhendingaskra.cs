/*
 * Loads, saves, searches and deletes rows of the MySQL table afhendingaskrá and of the tables
 * linked to it (afhendingar_staðsetningar, afhendingar_skráningar, afhendingar_fylgiskjol,
 * afhendingar_tengsl, gjaldþrot, afhendingar_vantar) through MySql.Data's MySqlHelper and
 * MySqlCommand. An instance holds one row as public fields plus child DataTables. The int
 * constructor fills them through sækjaAfhendingu and the other sækja* readers on
 * cTenging.sækjaTengiStreng(). The two-argument constructor and the *Vefur methods do the same
 * through cTenging.sækjaTengiStrengInnra with a user string. Vista writes the fields back,
 * inserting while m_iID is 0 and updating otherwise, and then links matching skráningar rows. Most
 * remaining members are static single-query helpers that take an ID or search text and return a
 * DataTable, a scalar or a bool.
 */
using System;
using System.Collections.Generic;
using MySql.Data.MySqlClient;
using System.Data;
using System.Net.Mail;
using System.Security.Cryptography;
using System.Text.RegularExpressions;

namespace ClassLibraryGeymir
{
    /// <summary>
    /// Each instance mirrors one afhendingaskrá row. Fields start as empty strings, zeros and empty
    /// tables, so an object whose lookup finds no row keeps these defaults and m_iID 0, which Vista
    /// then treats as a new record to insert.
    /// </summary>
    public class cAfhendingaskra
    {
        /// <summary>
        /// Primary key of the loaded row. A value of 0 means not stored yet: Vista picks INSERT for
        /// 0 or less and UPDATE above 0, and after an INSERT it sets this field from
        /// LAST_INSERT_ID().
        /// </summary>
        public int m_iID = 0;
        public int Afhendingaár = 0;
        public int Afhendinganúmer = 0;
        /// <summary>
        /// Held as text because the loaders read fra_ar and til_ar with Convert.ToString.
        /// leitaAfhendingum compares these columns only for rows whose value starts with a
        /// four-digit number from 1000 to 3999.
        /// </summary>
        public string FráÁr = "";
        public string TilÁr = "";
        public string geymsla = "";
        public string Móttakandi = "";
        public string Dags_mótt = "";
        public string Afhendingaraðili = "";
        public string Heimilifang = "";
        public string Tengill = "";
        public string Heiti = "";
        public string Innihald = "";
        public string Skrá = "";
        public string Flutningsaðili = "";
        public string Svæði = "";
        public string Rannsóknarsvið = "";
        public string Afhent_annað = "";
        public string Athugasemdir = "";
        public string Hillumetrar = "";
        /// <summary>
        /// Loaded from the yfirlestur column and false when that column is NULL or empty.
        /// merkjaYfirlesid writes the column directly and does not change this field on any
        /// instance.
        /// </summary>
        public Boolean Yfirlesid = false;
        public string Adgangur = "";
        public string Staða = "";
        public int Vörslustofnun = 0;
        /// <summary>
        /// The child tables start as empty DataTables and are replaced only by a loading
        /// constructor, so callers can read Rows.Count on an unloaded object without a null check.
        /// </summary>
        public DataTable Geymsluskrár = new DataTable();
        public DataTable Staðsetningar = new DataTable();
        public DataTable Fylgiskjol = new DataTable();
        public DataTable Vidbaetur = new DataTable();
        /// <summary>
        /// Filled only when Vidbaetur came back empty, that is, when this record is not the ID side
        /// of any afhendingar_tengsl row; otherwise it keeps the empty default.
        /// </summary>
        public DataTable Adalskra = new DataTable();
        public DataTable Þrottabú = new DataTable();
        public string Vörslunúmer = "";
        /// <summary>
        /// Stays 0 when gagnastaerd is empty or NULL on load, because the loaders convert that
        /// column only when its text is non-empty.
        /// </summary>
        public int Gagnamagn = 0;
        public string Tegundin = "";
        public string Gerðin = "";
        public string VorsuGerd = "";
        /// <summary>
        /// Defaults to the time the object was constructed. Loading replaces it with the stored
        /// date, or with DateTime.MinValue for NULL, and Vista writes MinValue back as NULL.
        /// </summary>
        public DateTime m_dtmDags_skráð = DateTime.Now;
        /// <summary>
        /// Empty means that no creator is recorded yet. In that case Vista and VistaFylgiskjol set
        /// it to the caller's user and reset m_dtmDags_skráð to now; once it is filled, both keep
        /// it.
        /// </summary>
        public string m_strSkráð_af = "";
        /// <summary>
        /// DateTime.MinValue while dags_breytt is NULL or before anything is loaded.
        /// </summary>
        public DateTime m_dtmDags_breytt = DateTime.MinValue;
        public string m_strbreytt_af = "";
        /// <summary>
        /// Allowed values of the gerd, tegund and vorslugerd enum columns, each a one-column table
        /// keyed on heiti. They stay null when a constructor skips loading, and the Gerð, Tegund
        /// and VorsluGerd getters then return null.
        /// </summary>
        private DataTable m_dtGerð = null;
        private DataTable m_dtTegund = null;
        private DataTable m_dtVorsluGerd = null;
        /// <summary>
        /// Unlike the other enum tables this one is public. It is loaded only by the two
        /// constructors that call sækjaEnum, so the strNotandi constructor leaves it null.
        /// </summary>
        public DataTable m_dtAdgangur = null;
       
#region Constructors

        /// <summary>
        /// Creates an empty record for data entry. The four enum lists are fetched only when
        /// cNotandi.VirkurNotandi.ID is non-empty; without an active user every enum table stays
        /// null.
        /// </summary>
        public cAfhendingaskra()
        {
            if (cNotandi.VirkurNotandi.ID != string.Empty)
            {
                // Each call runs its own SHOW COLUMNS query, so constructing an object costs four
                // round trips before any row is read.
                m_dtGerð = sækjaEnum("afhendingaskrá", "gerd");
                m_dtTegund = sækjaEnum("afhendingaskrá", "tegund");
                m_dtVorsluGerd = sækjaEnum("afhendingaskrá", "vorslugerd");
                m_dtAdgangur = sækjaEnum("afhendingaskrá", "adgangur");
            }
        }
        /// <summary>
        /// Sækir afhendingu miðað við ID ef hún finnst ekki þá er geymt tómt cAfhendingaskra object
        /// </summary>
        /// <param name="ID"></param>
        public cAfhendingaskra(int ID)
        {
            // All loading is skipped when there is no active user, which leaves the default empty
            // object with m_iID 0.
            if (cNotandi.VirkurNotandi.ID != string.Empty)
            {
                m_dtGerð = sækjaEnum("afhendingaskrá", "gerd");
                m_dtTegund = sækjaEnum("afhendingaskrá", "tegund");
                m_dtVorsluGerd = sækjaEnum("afhendingaskrá", "vorslugerd");
                m_dtAdgangur = sækjaEnum("afhendingaskrá", "adgangur");
                // sækjaAfhendingu fills the scalar fields first. The child queries below use the
                // ID argument rather than m_iID, so they run whether or not the row was found.
                sækjaAfhendingu(ID);
                Geymsluskrár = this.sækjaGeymsluskrár(ID);
                Staðsetningar = sækjaStaðsetningar(ID);
                Fylgiskjol = sækjaFylgiskjöl(ID);
                Vidbaetur = sækjaVidbaetur(ID);
                // Vidbaetur holds afhendingar_tengsl rows where this record is the ID side. Only
                // when there are none is the reverse direction, rows where this record is the
                // vidbot side, loaded into Adalskra.
                if (Vidbaetur.Rows.Count == 0)
                {
                    Adalskra = sækjaAdalskra(ID);
                }
                Þrottabú = sækjaÞrottabú(ID);
            }
        }

        /// <summary>
        /// Web form of the ID constructor. Every query goes through
        /// sækjaTengiStrengInnra(strNotandi), and cSkráning receives strNotandi instead of the
        /// active user. Only the gerd and tegund enums are loaded, so VorsluGerd and m_dtAdgangur
        /// stay null, and an empty strNotandi skips all loading.
        /// </summary>
        public cAfhendingaskra(int ID, string strNotandi)
        {
            if (strNotandi != string.Empty)
            {
                m_dtGerð = sækjaEnumVefur("afhendingaskrá", "gerd", strNotandi);
                m_dtTegund = sækjaEnumVefur("afhendingaskrá", "tegund", strNotandi);
                // sækjaAfhendinguVefur does not read vorslugerd or adgangur, so VorsuGerd and
                // Adgangur keep their empty defaults in this path.
                sækjaAfhendinguVefur(ID, strNotandi);
                Geymsluskrár = sækjaGeymsluskrárVefur(ID, strNotandi);
                Staðsetningar = sækjaStaðsetningarVefur(ID, strNotandi);
                Fylgiskjol = sækjaFylgiskjölVefur(ID, strNotandi);
                Vidbaetur = sækjaVidbaeturVefur(ID, strNotandi);
                // Same rule as the other constructor: Adalskra is looked up only when no Vidbaetur
                // rows exist.
                if (Vidbaetur.Rows.Count == 0)
                {
                    Adalskra = sækjaAdalskraVefur(ID, strNotandi);
                }
                Þrottabú = sækjaÞrottabúVefur(ID, strNotandi);
            }
        }
#endregion

#region Properties
        /// <summary>
        /// Read-only view of m_iID. The field itself is public, so code elsewhere can still change
        /// the key that Vista uses to choose between INSERT and UPDATE.
        /// </summary>
        public int ID
        {
            get
            {
                return m_iID;
            }
        }
        /// <summary>
        /// Enum values of tegund as rows of a single heiti column; null when the constructor
        /// skipped loading.
        /// </summary>
        public DataTable Tegund
        {
            get
            {
                return m_dtTegund;
            }
        }
        public DataTable Gerð
        {
            get
            {
                return m_dtGerð;
            }
        }
        /// <summary>
        /// Null for objects made by the strNotandi constructor, which does not load vorslugerd.
        /// </summary>
        public DataTable VorsluGerd
        {
            get
            {
                return m_dtVorsluGerd;
            }
        }

        /// <summary>
        /// Creator as loaded or as first set by Vista or VistaFylgiskjol.
        /// </summary>
        public string Hver_skráði
        {
            get
            {
                return m_strSkráð_af;
            }
        }

        public DateTime Dags_skráð
        {
            get
            {
                return m_dtmDags_skráð;
            }
        }

       public string Hver_breytti
       {
            get
            {
                return m_strbreytt_af;
            }
        }

        /// <summary>
        /// DateTime.MinValue when the stored dags_breytt is NULL or nothing has been loaded.
        /// </summary>
        public DateTime Dags_breytt
        {
            get
            {
                return m_dtmDags_breytt;
            }
        }
#endregion

#region Methods

      /// <summary>
      /// Reads the allowed values of an ENUM column by running SHOW COLUMNS for strTafla and
      /// strDálkur and parsing the Type text of the first result row. Example: a Type of
      /// enum('A','B c') yields the rows A and B c in declaration order. If the LIKE finds no
      /// column, Rows[0] throws instead of returning an empty table.
      /// </summary>
      private DataTable sækjaEnum(string strTafla, string strDálkur)
        {
            DataTable dtReturnTable = new DataTable(strTafla);
            // Table and column names are placed into the statement text because SHOW COLUMNS takes
            // identifiers and a pattern rather than values.
            DataSet dsFormDataSet = MySql.Data.MySqlClient.MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStreng(), String.Format(@"SHOW COLUMNS FROM `{0}` LIKE '{1}'", strTafla, strDálkur));
            dtReturnTable.Columns.Add("heiti", System.Type.GetType("System.String"));
            // heiti is the primary key, so a value repeated in the Type text would make Rows.Add
            // throw a ConstraintException.
            dtReturnTable.PrimaryKey = new DataColumn[] { dtReturnTable.Columns["heiti"] };

            // The lazy pattern matches each single-quoted item on its own instead of running from
            // the first quote to the last.
            MatchCollection matchvalues = System.Text.RegularExpressions.Regex.Matches(Convert.ToString(dsFormDataSet.Tables[0].Rows[0]["Type"]), @"'(.*?)'");

            // Groups[0] is the whole match including its quotes, so Replace strips every quote
            // character to leave the bare value.
            foreach (System.Text.RegularExpressions.Match objmatch in matchvalues)
                dtReturnTable.Rows.Add(new object[] {System.Text.RegularExpressions.Regex.Replace(objmatch.Groups[0].Value, "'", "")}); 
            
            return dtReturnTable;
        }

       /// <summary>
       /// Same SHOW COLUMNS parsing as sækjaEnum, but the connection string comes from
       /// sækjaTengiStrengInnra(strNotandi).
       /// </summary>
       private DataTable sækjaEnumVefur(string strTafla, string strDálkur, string strNotandi)
       {
           DataTable dtReturnTable = new DataTable(strTafla);
           DataSet dsFormDataSet = MySql.Data.MySqlClient.MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStrengInnra(strNotandi), String.Format(@"SHOW COLUMNS FROM `{0}` LIKE '{1}'", strTafla, strDálkur));
           dtReturnTable.Columns.Add("heiti", System.Type.GetType("System.String"));
           dtReturnTable.PrimaryKey = new DataColumn[] { dtReturnTable.Columns["heiti"] };

           MatchCollection matchvalues = System.Text.RegularExpressions.Regex.Matches(Convert.ToString(dsFormDataSet.Tables[0].Rows[0]["Type"]), @"'(.*?)'");

           foreach (System.Text.RegularExpressions.Match objmatch in matchvalues)
               dtReturnTable.Rows.Add(new object[] { System.Text.RegularExpressions.Regex.Replace(objmatch.Groups[0].Value, "'", "") });

           return dtReturnTable;
       }
       
       // Merkir hvort yfirlestri sé lokið
       public static void merkjaYfirlesid(int iYfirlesid, int ID)
       {
           using MySqlConnection objConn = new MySqlConnection(cTenging.sækjaTengiStreng());
           // Writes iYfirlesid into yfirlestur for row ID. The loaders later read that column back
           // with Convert.ToBoolean into Yfirlesid. An ID with no matching row updates nothing and
           // raises no error.
           objConn.Open();
           MySqlCommand objSQLCmd = new MySqlCommand("", objConn);
           objSQLCmd.CommandText = string.Format(@"UPDATE `afhendingaskrá` SET  `yfirlestur`={0} where ID={1}", iYfirlesid, ID);
           objSQLCmd.ExecuteNonQuery();
           objConn.Dispose();
           objSQLCmd.Dispose();
       }

       /// <summary>
       /// Links supplement iVidbot to main record iAdal with one afhendingar_tengsl row, then flags
       /// iVidbot with vidbot = 1. That flag removes iVidbot from sækjaAllarAfhendingarEinkvæmt,
       /// whose filter requires vidbot is null. eyðaTengslum(int, int) undoes both steps.
       /// </summary>
       public static void VistaTengsl(int iAdal, int iVidbot, string strHeiti, string strHeiti_adal)
       {
            using MySqlConnection objConn = new MySqlConnection(cTenging.sækjaTengiStreng());
            objConn.Open();
            MySqlCommand objSQLCmd = new MySqlCommand("", objConn);
            objSQLCmd.Parameters.AddWithValue("@heiti", strHeiti);
            objSQLCmd.Parameters.AddWithValue("@heiti_adal", strHeiti_adal);
            // The two names go in as parameters, while the two integer IDs are formatted into the
            // text.
            objSQLCmd.CommandText = string.Format(@"INSERT INTO `afhendingar_tengsl` SET  `ID`={0}, `vidbot`={1}, `heiti`=@heiti, `heiti_adal`=@heiti_adal", iAdal, iVidbot);
            objSQLCmd.ExecuteNonQuery();
            // Runs on the same command, so @heiti and @heiti_adal are still attached but are not
            // used by this statement. The link row is inserted before the flag is set, and there
            // is no transaction around the pair.
            objSQLCmd.CommandText = "Update afhendingaskrá set vidbot = 1 where id = " + iVidbot;
            objSQLCmd.ExecuteNonQuery();
            objConn.Dispose();
            objSQLCmd.Dispose();
       }

       /// <summary>
       /// Returns the brettanumer stored for location name strStaður on afhending id, or an empty
       /// string when no row matches. With several matches ExecuteScalar takes the first row. A
       /// NULL value arrives as DBNull, whose ToString is empty.
       /// </summary>
       public static string sækjaBrettaNumer(string strStaður, int id)
       {
            string strBrettanumer = string.Empty;

           object returnBrettanumer = MySqlHelper.ExecuteScalar(cTenging.sækjaTengiStreng(), 
               string.Format(@"SELECT brettanumer FROM `geymsluskrá`.`afhendingar_staðsetningar` a where afhending = {0} and heiti = @heiti;", id), new MySqlParameter("@heiti", strStaður));
            if (returnBrettanumer != null)
            {
                strBrettanumer = returnBrettanumer.ToString();
            }

           return strBrettanumer;
       }

       /// <summary>
       /// Changes the pallet number of one location of afhending iD and mirrors the change into the
       /// sofn text of the matching staðsetningar row, using a " [ Brettanúmer: n]" marker.
       /// </summary>
       public static void uppfæraAfhendinguVegnaBrettaNumers(int iD, string strBrettanumer, string strStaður)
       {
           using MySqlConnection objConn = new MySqlConnection(cTenging.sækjaTengiStreng());
           objConn.Open();

           // Must run before the UPDATE below. Afterwards this lookup would return the new number,
           // and the old marker could no longer be found in sofn.
           string strBrettanumerDB = sækjaBrettaNumer(strStaður, iD);
           
           MySqlCommand objSQLCmd = new MySqlCommand("", objConn);
           objSQLCmd.Parameters.AddWithValue("@brettanumer", strBrettanumer);
           objSQLCmd.Parameters.AddWithValue("@heiti", strStaður);
           objSQLCmd.CommandText = string.Format(@"UPDATE `afhendingar_staðsetningar` SET  `brettanumer`= @brettanumer where afhending={0} and heiti=@heiti", iD);
           objSQLCmd.ExecuteNonQuery();

            // cStaðsetning is built from the location name; its Sofn text and its ID determine
            // which staðsetningar row is rewritten and with what.
            cStaðsetning staðsetning = new cStaðsetning(strStaður);
            string strLínaÚrSofni = string.Empty;

            // Example: old number 12, new number 15. If Sofn contains " [ Brettanúmer: 12]", that
            // marker becomes " [ Brettanúmer: 15]"; otherwise " [ Brettanúmer: 15]" is appended to
            // the end of Sofn.
            if (!staðsetning.Sofn.Contains(" [ Brettanúmer: " + strBrettanumerDB + "]"))
            {
                strLínaÚrSofni = staðsetning.Sofn + " [ Brettanúmer: " + strBrettanumer + "]";
            }
            else
            {
                strLínaÚrSofni = staðsetning.Sofn.Replace(" [ Brettanúmer: " + strBrettanumerDB + "]", " [ Brettanúmer: " + strBrettanumer + "]");
            }

            // The command still carries @brettanumer and @heiti from the first statement, and only
            // @sofn is used here. The two UPDATEs are not wrapped in a transaction.
            objSQLCmd.Parameters.AddWithValue("@sofn", strLínaÚrSofni);
            objSQLCmd.CommandText = string.Format(@"UPDATE `staðsetningar` SET  `sofn`= @sofn where id  = {0}", staðsetning.ID);
            objSQLCmd.ExecuteNonQuery();
            objConn.Dispose();
            objSQLCmd.Dispose();
       }

       public static void uppfæraAfhendingVegnaGeymsluskráar(int iAfhendingaár, int iAfhendingaNr, string strAuðkenni)
       {
            // Resolves the year and number pair to an ID first. When no row matches,
            // sækjaIDfraAriNr returns 0, and both statements below then target ID 0.
            int iID = sækjaIDfraAriNr(iAfhendingaár, iAfhendingaNr);
           using MySqlConnection objConn = new MySqlConnection(cTenging.sækjaTengiStreng());
           objConn.Open();
           MySqlCommand objSQLCmd = new MySqlCommand("", objConn);
           // skraext = 1 marks the afhending as linked to a registration, which keeps it out of
           // sækjaAllarAfhendingarEinkvæmt.
           objSQLCmd.CommandText = string.Format(@"UPDATE `afhendingaskrá` SET  `skraext`=1 where ID={0}", iID);
           objSQLCmd.ExecuteNonQuery();
           objSQLCmd.Parameters.AddWithValue("@skraning", strAuðkenni);
           objSQLCmd.Parameters.AddWithValue("@hver_skradi", cNotandi.VirkurNotandi.ID);
           // Records strAuðkenni against the afhending, with the active user and NOW() as creator
           // and date.
           objSQLCmd.CommandText = string.Format(@"INSERT INTO `afhendingar_skráningar` SET `skraning` = @skraning, `afhending` = '{0}',`hver_skraði`=@hver_skradi, `dags_skrað`=NOW()", iID);
           objSQLCmd.ExecuteNonQuery();
           objConn.Dispose();
           objSQLCmd.Dispose();
       }

       /// <summary>
       /// Overwrites heiti of one row only; dags_breytt and breytt_af are not touched by this
       /// method.
       /// </summary>
       public static void uppfæraHeitiAfhendingar(int id, string strNyttHeiti)
       {
           using MySqlConnection objConn = new MySqlConnection(cTenging.sækjaTengiStreng());
           objConn.Open();
           MySqlCommand objSQLCmd = new MySqlCommand("", objConn);
           objSQLCmd.Parameters.AddWithValue("@heiti", strNyttHeiti);
           objSQLCmd.CommandText = string.Format(@"UPDATE `afhendingaskrá` SET  `heiti`=@heiti where ID={0}", id);
           objSQLCmd.ExecuteNonQuery();
           objConn.Dispose();
           objSQLCmd.Dispose();
       }

       public static void VistaGjaldþrot(string strNotandi, int iAfhending, string strHeiti, DateTime strSkiptalok, double dHillumetrar)
        {
            // An iAfhending of 0 is ignored, so a record must already be saved and have a real ID
            // before gjaldþrot rows can be attached to it.
            if (iAfhending != 0)
            {
                using MySqlConnection objConn = new MySqlConnection(cTenging.sækjaTengiStreng());
                objConn.Open();
                MySqlCommand objSQLCmd = new MySqlCommand("", objConn);
                objSQLCmd.Parameters.AddWithValue("@afhending", iAfhending);
                objSQLCmd.Parameters.AddWithValue("@heiti", strHeiti);
                objSQLCmd.Parameters.AddWithValue("@skiptalok", strSkiptalok);
                objSQLCmd.Parameters.AddWithValue("@hillumetrar", dHillumetrar);
                // skiptalok is passed as a DateTime parameter and hillumetrar as a double, unlike
                // Hillumetrar on the record itself, which is text.
                objSQLCmd.CommandText = "INSERT INTO `gjaldþrot` SET  `afhending`=@afhending, `heiti`=@heiti, `skiptalok`=@skiptalok, `hillumetrar`=@hillumetrar";
                objSQLCmd.ExecuteNonQuery();
                objConn.Dispose();
                objSQLCmd.Dispose();
            }
        }


        /// <summary>
        /// Inserts one afhendingar_fylgiskjol row for this object's ID, with heiti taken from
        /// strSkra and slod from strSlod. The row's date comes from NOW() rather than from
        /// m_dtmDags_skráð.
        /// </summary>
        public void VistaFylgiskjol(string strNotandi, string strSkra, string strSlod)
        {
            using MySqlConnection objConn = new MySqlConnection(cTenging.sækjaTengiStreng());
            objConn.Open();
            MySqlCommand objSQLCmd = new MySqlCommand("", objConn);
            if (m_iID == 0)
                objSQLCmd.Parameters.AddWithValue("@id", null);
            else
                objSQLCmd.Parameters.AddWithValue("@id", m_iID);
            // ID reads m_iID, so on an object that has not been saved the attachment is linked to
            // afhending 0.
            objSQLCmd.Parameters.AddWithValue("@afhending", ID);
            objSQLCmd.Parameters.AddWithValue("@skra", strSkra);
            objSQLCmd.Parameters.AddWithValue("@slod", strSlod);

                // Same rule as Vista: when no creator is set yet, strNotandi and the current time
                // are stored on the object, and a later Vista on the same object keeps them.
                if (m_strSkráð_af == "")
                {
                    m_strSkráð_af = strNotandi;
                    m_dtmDags_skráð = DateTime.Now;
                }

                objSQLCmd.Parameters.AddWithValue("@hver_skráði", m_strSkráð_af);
            
                objSQLCmd.CommandText =
                    @"INSERT INTO `afhendingar_fylgiskjol` SET  `afhending`=@afhending, `heiti`=@skra, `slod`=@slod, `skrað_af`=@hver_skráði, `dags_skrað`=NOW()";

            objSQLCmd.ExecuteNonQuery();
            objConn.Dispose();
            objSQLCmd.Dispose();
         }

        /// <summary>
        /// Vista afhendingu 
        /// </summary>
        public void Vista(string strNotandi)
        {
            using MySqlConnection objConn = new MySqlConnection(cTenging.sækjaTengiStreng());
            // Saves every field. It runs an UPDATE by m_iID when the key is positive, or otherwise
            // an INSERT followed by reading back the new key. Then, when year and number are both
            // set, it links matching skráningar rows and sets skraext. The parameters below map
            // fields to columns one to one.
            objConn.Open();
            MySqlCommand objSQLCmd = new MySqlCommand("", objConn);
            if (m_iID == 0)
                objSQLCmd.Parameters.AddWithValue("@id", null);
            else
                objSQLCmd.Parameters.AddWithValue("@id", m_iID);
            objSQLCmd.Parameters.AddWithValue("@vörslustofnun", Vörslustofnun);
            objSQLCmd.Parameters.AddWithValue("@afhendingar_ar", Afhendingaár);
            objSQLCmd.Parameters.AddWithValue("@afhendingaradili", Afhendingaraðili);
            objSQLCmd.Parameters.AddWithValue("@heiti", Heiti);
            objSQLCmd.Parameters.AddWithValue("@innihald", Innihald);
            objSQLCmd.Parameters.AddWithValue("@geymsla", geymsla);
            objSQLCmd.Parameters.AddWithValue("@skra", Skrá);
            objSQLCmd.Parameters.AddWithValue("@ath", Athugasemdir);
            objSQLCmd.Parameters.AddWithValue("@svaedi", Svæði);
            objSQLCmd.Parameters.AddWithValue("@rannsoknarsvid", Rannsóknarsvið);
            objSQLCmd.Parameters.AddWithValue("@afhent_annad", Afhent_annað);
            objSQLCmd.Parameters.AddWithValue("@afhendinga_nr", Afhendinganúmer);
            objSQLCmd.Parameters.AddWithValue("@til_ar", TilÁr);
            objSQLCmd.Parameters.AddWithValue("@fra_ar", FráÁr);
            objSQLCmd.Parameters.AddWithValue("@tegund", Tegundin);
            objSQLCmd.Parameters.AddWithValue("@motttakandi", Móttakandi);
            objSQLCmd.Parameters.AddWithValue("@flutningsadili", Flutningsaðili);
            objSQLCmd.Parameters.AddWithValue("@hillumetrar", Hillumetrar);
            objSQLCmd.Parameters.AddWithValue("@gerð", Gerðin);
            objSQLCmd.Parameters.AddWithValue("@dags_mott", Dags_mótt);
            objSQLCmd.Parameters.AddWithValue("@stada", Staða);
            objSQLCmd.Parameters.AddWithValue("@vorslunumer", Vörslunúmer);
            objSQLCmd.Parameters.AddWithValue("@gagnastaerd", Gagnamagn);
            objSQLCmd.Parameters.AddWithValue("@heimilisfang", Heimilifang);
            objSQLCmd.Parameters.AddWithValue("@tengilidur", Tengill);
            objSQLCmd.Parameters.AddWithValue("@vorslugerd", VorsuGerd);
            objSQLCmd.Parameters.AddWithValue("@adgangur", Adgangur);
           
            
            // Creator fields are set only once: the first save records strNotandi and the current
            // time, and later saves leave them alone.
            if (m_strSkráð_af == "")
            {
                m_strSkráð_af = strNotandi;
                m_dtmDags_skráð = DateTime.Now;
            } 
                objSQLCmd.Parameters.AddWithValue("@hver_skráði", m_strSkráð_af);

            // MinValue, which loading sets for a NULL dags_skrað, is sent as NULL rather than as
            // year 1. Only the UPDATE statement uses @dags_skráð; the INSERT writes NOW().
            if (m_dtmDags_skráð == DateTime.MinValue)
                objSQLCmd.Parameters.AddWithValue("@dags_skráð", null);
            else
                objSQLCmd.Parameters.AddWithValue("@dags_skráð", m_dtmDags_skráð);

            // The editor field is overwritten with the caller on every save, the first INSERT
            // included, but only the UPDATE statement writes breytt_af and dags_breytt.
            m_strbreytt_af = strNotandi;

            objSQLCmd.Parameters.AddWithValue("@hver_breytti", m_strbreytt_af);

            
            // Both statements set the same data columns. The UPDATE also writes dags_skrað from
            // the field and sets breytt_af and dags_breytt=NOW(), while the INSERT leaves the
            // breytt columns out.
            if (m_iID > 0)
                objSQLCmd.CommandText =
                    @"UPDATE `afhendingaskrá` SET  `vorslustofnun`=@vörslustofnun, `afhendingaar`=@afhendingar_ar, `afhendingaradili`=@afhendingaradili, `heiti`=@heiti, `innihald`=@innihald, `geymsla`=@geymsla, `skra`=@skra, `athugasemdir`=@ath, `svaedi`=@svaedi, `rannsoknarsvid`=@rannsoknarsvid, `afhent_annad`=@afhent_annad, `afhendinganr`=@afhendinga_nr, `til_ar`=@til_ar, `fra_ar`=@fra_ar, `tegund`=@tegund, `motttakandi`=@motttakandi, `flutningsadili`=@flutningsadili, `gerd`=@gerð, `stada`=@stada, `skrad_af`=@hver_skráði, `dags_skrað`=@dags_skráð, `breytt_af`=@hver_breytti, `dags_breytt`=NOW(), `dags_mott`= @dags_mott,  `hillumetrar`= @hillumetrar,  `vorslunumer`= @vorslunumer,  `gagnastaerd`= @gagnastaerd,  `heimilisfang`= @heimilisfang,  `tengilidur`= @tengilidur,  `vorslugerd`= @vorslugerd,  `adgangur`= @adgangur where ID=" + m_iID;
            else
                objSQLCmd.CommandText =
                    @"INSERT INTO `afhendingaskrá` SET  `vorslustofnun`=@vörslustofnun, `afhendingaar`=@afhendingar_ar, `afhendingaradili`=@afhendingaradili, `heiti`=@heiti, `innihald`=@innihald, `geymsla`=@geymsla, `skra`=@skra, `athugasemdir`=@ath, `svaedi`=@svaedi, `rannsoknarsvid`=@rannsoknarsvid, `afhent_annad`=@afhent_annad, `afhendinganr`=@afhendinga_nr, `til_ar`=@til_ar, `fra_ar`=@fra_ar, `tegund`=@tegund, `motttakandi`=@motttakandi, `flutningsadili`=@flutningsadili, `gerd`=@gerð, `stada`=@stada, `skrad_af`=@hver_skráði, `dags_skrað`=NOW(), `dags_mott`= @dags_mott,  `hillumetrar`= @hillumetrar,  `vorslunumer`= @vorslunumer,  `gagnastaerd`= @gagnastaerd,  `heimilisfang`= @heimilisfang,  `tengilidur`= @tengilidur, `vorslugerd`=   @vorslugerd,  `adgangur`= @adgangur";

            objSQLCmd.ExecuteNonQuery();
            
            // LAST_INSERT_ID() is per connection in MySQL, so it has to run on objConn, the
            // connection that performed the INSERT, in order to return the new key.
            if (m_iID <= 0)
                m_iID = Convert.ToInt32(MySqlHelper.ExecuteScalar(objConn, @"SELECT LAST_INSERT_ID();"));

            // Skipped unless both year and number are non-zero. The number is padded to three
            // digits: number 7 becomes 007, giving the pattern ÍS-ÞÍ-%<year>-007%, and only
            // skráningar rows with upplýsingastig afhending are matched.
            if (Afhendingaár != 0 && Afhendinganúmer != 0 )
            {
                // This lookup uses its own connection from the connection string rather than
                // objConn.
                DataSet dsAuðkenni = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStreng(),
                    string.Format(
                        @"SELECT auðkenni FROM `skráningar` s where auðkenni like 'ÍS-ÞÍ-%{0}-{1}%' and upplýsingastig = 'afhending'",
                        Afhendingaár, Afhendinganúmer.ToString("000")));
                DataTable dtAuðkenni = dsAuðkenni.Tables[0];
                string strQuery = string.Empty;
                // @skraning is added once and only its Value is changed for each row, because
                // adding it inside the loop would repeat the parameter name on the command.
                objSQLCmd.Parameters.Add("@skraning", MySqlDbType.VarChar);
                if (dtAuðkenni.Rows.Count != 0)
                {
                    foreach (DataRow drRow in dtAuðkenni.Rows)
                    {
                        // sækjaGeymsluskrár(string) searches afhendingar_skráningar for the key
                        // under any afhending, so only keys not linked anywhere are inserted, and
                        // saving again does not duplicate links.
                        DataTable dtrGeymsluskrar = sækjaGeymsluskrár(drRow["auðkenni"].ToString());
                        if (dtrGeymsluskrar.Rows.Count == 0)
                        {
                            // Each new link is followed by setting skraext = 1. When every match
                            // is already linked, no statement runs, and skraext keeps whatever
                            // value it had.
                            objSQLCmd.Parameters["@skraning"].Value = drRow["auðkenni"];
                            strQuery = string.Format(
                                @"INSERT INTO `afhendingar_skráningar` SET `skraning` = @skraning, `afhending` = '{0}',`hver_skraði`=@hver_skráði, `dags_skrað`=NOW()", m_iID);
                            objSQLCmd.CommandText = strQuery;
                            objSQLCmd.ExecuteNonQuery();
                            strQuery = string.Format(@"UPDATE `afhendingaskrá` SET `skraext` = 1 where ID={0};", m_iID);
                            objSQLCmd.CommandText = strQuery;
                            objSQLCmd.ExecuteNonQuery();
                        }
                    }
                }
                else
                {
                    // When no auðkenni matches at all, skraext is reset to 0. This returns the
                    // record to sækjaAllarAfhendingarEinkvæmt, whose filter accepts skraext 0 or
                    // NULL.
                    strQuery = string.Format(@"UPDATE `afhendingaskrá` SET `skraext` = 0 where ID={0};", m_iID);
                    objSQLCmd.CommandText = strQuery;
                    objSQLCmd.ExecuteNonQuery();
                }
            }


            // objConn is also disposed by the using declaration when the method ends; disposing
            // the connection a second time has no further effect.
            objConn.Dispose();
            objSQLCmd.Dispose();

        }

        public static DataTable sækjaAllarAfhendingar(string strNotandi)
        {
            // Every afhendingaskrá row, with the columns used in lists, sorted by heiti, over the
            // connection built from strNotandi.
            DataSet dsAfhending = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStrengInnra(strNotandi), string.Format(@"SELECT ID, afhendingaar, afhendinganr, skraext, heiti from afhendingaskrá order by heiti"));
            DataTable dtAfhending = new DataTable();
            dtAfhending = dsAfhending.Tables[0];
            
            return dtAfhending;
        }

        public static DataTable sækjaAllarAfhendingarEinkvæmt(string strNotandi)
        {
            // Returns records with no linked registration (skraext 0 or NULL), no supplement flag
            // (vidbot NULL) and a non-empty heiti. auðkenni joins year, number and ID: year Y,
            // number 7 and ID 42 give Y-7-42, and afharnr omits the ID. staðsetning joins active
            // location names with " & " and is NULL when there are none. tímabil is NULL if either
            // fra_ar or til_ar is NULL, since concat yields NULL for any NULL argument.
            DataSet dsAfhending = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStrengInnra(strNotandi), string.Format(@"SELECT  heiti as safn,  concat(Cast(afhendingaar AS CHAR), '-', CAST(afhendinganr AS CHAR), '-', CAST(ID as CHAR)) as auðkenni,  'Afhendingaskrá' as skrá, concat(Cast(fra_ar AS CHAR), '-', CAST(til_ar AS CHAR)) as tímabil, ID,  concat(Cast(afhendingaar AS CHAR), '-', CAST(afhendinganr AS CHAR)) as afharnr, (select group_concat(heiti separator ' & ') from afhendingar_staðsetningar a_s where afhending = a.id and a_s.virk=1) as staðsetning, (select adgangur from afhendingaskrá where id = a.id) as skilyrði_aðgengi   FROM `afhendingaskrá` a where  (skraext = 0 or skraext is null) and vidbot is null and heiti != '' order by heiti, afhendingaar desc"));
            DataTable dtAfhending = new DataTable();
            dtAfhending = dsAfhending.Tables[0];

            return dtAfhending;
        }

        public static DataTable sækjaAllarAfhendingarEinkvæmtLocalt()
        {
            // Same query as sækjaAllarAfhendingarEinkvæmt, but it runs on sækjaTengiStreng() and
            // takes no user argument.
            DataSet dsAfhending = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStreng(), string.Format(@"SELECT  heiti as safn,  concat(Cast(afhendingaar AS CHAR), '-', CAST(afhendinganr AS CHAR), '-', CAST(ID as CHAR)) as auðkenni,  'Afhendingaskrá' as skrá, concat(Cast(fra_ar AS CHAR), '-', CAST(til_ar AS CHAR)) as tímabil, ID,  concat(Cast(afhendingaar AS CHAR), '-', CAST(afhendinganr AS CHAR)) as afharnr, (select group_concat(heiti separator ' & ') from afhendingar_staðsetningar a_s where afhending = a.id and a_s.virk=1) as staðsetning, (select adgangur from afhendingaskrá where id = a.id) as skilyrði_aðgengi   FROM `afhendingaskrá` a where  (skraext = 0 or skraext is null) and vidbot is null and heiti != '' order by heiti, afhendingaar desc"));
            DataTable dtAfhending = new DataTable();
            dtAfhending = dsAfhending.Tables[0];

            return dtAfhending;
        }

        public static DataTable sækjaOllAudkenniAfhendingarPantadEinkvæmt(string strNotandi)
        {
            // strNotandi does not reach the query; the connection string is built from a fixed
            // argument. Returns each distinct audkenni from pontun, renamed safn and sorted in
            // ascending order.
            DataSet dsAfhending = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStrengInnra("0101701239"), string.Format(@"SELECT distinct audkenni as safn FROM pontun p order by audkenni asc;"));
            DataTable dtAfhending = new DataTable();
            dtAfhending = dsAfhending.Tables[0];

            return dtAfhending;
        }

        public static DataTable sækjaOllKorfuNrAfhendingarPantadEinkvæmt(string strNotandi)
        {
            // Every karfa value in the karfa table, with no ordering and no de-duplication, over
            // the same fixed-argument connection.
            DataSet dsAfhending = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStrengInnra("0101701239"), string.Format(@"SELECT karfa FROM `geymsluskrá`.karfa k;"));
            DataTable dtAfhending = new DataTable();
            dtAfhending = dsAfhending.Tables[0];

            return dtAfhending;
        }

        public static DataTable sækjaAllarAfhendingarPantadEinkvæmt(string strNotandi)
        {
            // Distinct skjalamyndari values from pontun, renamed safn and sorted in ascending
            // order.
            DataSet dsAfhending = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStrengInnra("0101701239"), string.Format(@"SELECT distinct skjalamyndari as safn FROM pontun p order by skjalamyndari asc;"));
            DataTable dtAfhending = new DataTable();
            dtAfhending = dsAfhending.Tables[0];

            return dtAfhending;
        }

        public static DataTable sækjaAllarAfhendingarPantadGognEinkvæmt(string strNotandi, string strSafn)
        {
            string strSql = string.Empty;
            // An empty strSafn returns every distinct row of the pontun and karfa join. Otherwise
            // skjalamyndari must start with strSafn, because the parameter value is strSafn
            // followed by %.
            if (strSafn == string.Empty)
            {
                strSql = string.Format(@"SELECT distinct audkenni, heiti, heiti as gagn, skrad FROM pontun p, karfa k where k.karfa = p.karfa order by heiti asc;");
            }
            else
            {
                strSql = @"SELECT distinct audkenni, heiti, heiti as gagn, skrad FROM pontun p, karfa k where k.karfa = p.karfa and skjalamyndari like @safn order by heiti asc;";
            }

            // @safn is passed in both cases; the first query text has no placeholder for it. heiti
            // is returned twice, the second time as gagn.
            DataSet dsAfhending = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStrengInnra("0101701239"), strSql, new MySqlParameter("@safn", strSafn + "%"));
            DataTable dtAfhending = new DataTable();
            dtAfhending = dsAfhending.Tables[0];

            return dtAfhending;
        }

        public static DataTable sækjaAfhendingarEftirHeiti(string strNotandi, string strHeiti, int count)
        {
            // Distinct heiti values that contain strHeiti anywhere, at most count of them. count
            // is formatted into LIMIT, so 0 returns no rows.
            DataSet dsAfhending = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStrengInnra(strNotandi), string.Format(@"SELECT distinct heiti from afhendingaskrá where heiti like @heiti order by heiti limit {0}", count), new MySqlParameter("@heiti", "%" + strHeiti + "%"));
            DataTable dtAfhending = new DataTable();
            dtAfhending = dsAfhending.Tables[0];

            return dtAfhending;
        }

        public static bool geymsluSkraTil(int iID, string strNotandi)
        {
            bool bGeymsluskraTil = false;
            // Loads every column of the linked rows, but only their number matters: the result is
            // true when at least one afhendingar_skráningar row refers to iID.
            DataSet dsAfhending = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStrengInnra(strNotandi), string.Format(@"SELECT * FROM `afhendingar_skráningar` a where afhending = {0};", iID));
            DataTable dtAfhending = new DataTable();
            dtAfhending = dsAfhending.Tables[0];

            if (dtAfhending.Rows.Count != 0)
            {
                bGeymsluskraTil = true;
            }

            return bGeymsluskraTil;
        }

        public static DataTable sækjaAllarAfhendingarEftirHeiti(string strNotandi, string strHeiti)
        {
            // heiti must start with strHeiti, and results are sorted newest year first. An empty
            // strHeiti becomes LIKE '%', which matches every row whose heiti is not NULL.
            DataSet dsAfhending = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStrengInnra(strNotandi), @"SELECT ID, afhendingaar, afhendinganr, skraext, heiti from afhendingaskrá where heiti like @heiti order by afhendingaar desc", new MySqlParameter("@heiti", strHeiti + "%"));
            DataTable dtAfhending = new DataTable();
            dtAfhending = dsAfhending.Tables[0];

            return dtAfhending;
        }

        public static DataTable sækjaAllarAfhendingarEftirHeitiTilGeymsla(string strNotandi, string strHeiti, int iGeymsla)
        {
            // Adds an exact skraext filter. skraext 0 does not match rows where skraext is NULL,
            // unlike the list queries that accept 0 or NULL.
            DataSet dsAfhending = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStrengInnra(strNotandi), string.Format(@"SELECT ID, afhendingaar, afhendinganr, skraext, heiti from afhendingaskrá where heiti like @heiti AND skraext = {0} order by afhendingaar desc", iGeymsla), new MySqlParameter("@heiti", strHeiti + "%"));
            DataTable dtAfhending = new DataTable();
            dtAfhending = dsAfhending.Tables[0];

            return dtAfhending;
        }

        public static DataTable sækjaAllarAfhendingarEftirHeitiTilGeymslaArtal(string strNotandi, string strHeiti, int iGeymsla, string strArtal)
        {
            // afhendingaar is matched with LIKE as text, so strArtal 19 matches every year that
            // starts with 19.
            DataSet dsAfhending = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStrengInnra(strNotandi), string.Format(@"SELECT ID, afhendingaar, afhendinganr, skraext, heiti from afhendingaskrá where heiti like @heiti AND skraext = {0} and afhendingaar like @artal order by afhendingaar desc", iGeymsla), new MySqlParameter("@heiti", strHeiti + "%"), new MySqlParameter("@artal", strArtal + "%"));
            DataTable dtAfhending = new DataTable();
            dtAfhending = dsAfhending.Tables[0];

            return dtAfhending;
        }

        public static DataTable sækjaAllarAfhendingarEftirHeitiArtal(string strNotandi, string strHeiti, string strArtal)
        {
            // Prefix match on heiti and on the year text, with no skraext condition.
            DataSet dsAfhending = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStrengInnra(strNotandi), @"SELECT ID, afhendingaar, afhendinganr, skraext, heiti from afhendingaskrá where heiti like @heiti and afhendingaar like @artal order by afhendingaar desc", new MySqlParameter("@heiti", strHeiti + "%"), new MySqlParameter("@artal", strArtal + "%"));
            DataTable dtAfhending = new DataTable();
            dtAfhending = dsAfhending.Tables[0];

            return dtAfhending;
        }

        // hjalparfall fyrir searchAfhendingsrá vefþjónustu 
        public static DataTable leitaAfhendingum(string strNotandi, string strHeiti, string strArtal, string[] strTegund, string[] strGerd, string[] strStada, int iGeymsla, string strInnihald, string strAfhNr, string strAfhendAdili, string strFraAr, string strTilAr, string strHillumetrar, string strYfirlesid, string strPlace)
        {
            // Builds one SELECT from optional filters and runs it with parameters. An empty text
            // argument means no filter. Entries within each array are joined with OR and the
            // groups with AND, and null array entries are skipped. With an empty strNotandi no
            // query runs and the result is an empty table with no columns.
            DataTable dtAfhending = new DataTable();

            if (strNotandi != string.Empty)
            {
                // The location text depends on skraext. For '0' it joins the names of active
                // afhendingar_staðsetningar rows, and for '1' the active skráningar_staðsetningar
                // names reached through afhendingar_skráningar. Any other value, NULL included,
                // falls through the CASE to NULL.
                string strStaðsetning = @"( CASE WHEN a.skraext = '0' THEN (select group_concat(heiti separator ' & ') from afhendingar_staðsetningar where virk = 1 and afhending =  a.id)  WHEN a.skraext = '1' THEN  ( SELECT group_concat(ss.heiti separator ' & ') FROM `afhendingar_skráningar` a, skráningar_staðsetningar ss where a.skraning = ss.auðkenni and a.afhending = a.id and virk = 1) END)";

                // All seven fixed parameters are added even when their filter is not used. Array
                // parameters are named @p plus the current list size, so the first is @p7 and
                // every name stays unique.
                List<MySqlParameter> lParams = new List<MySqlParameter>();
                lParams.Add(new MySqlParameter("@heiti", strHeiti + "%"));
                lParams.Add(new MySqlParameter("@artal", strArtal + "%"));
                lParams.Add(new MySqlParameter("@innihald", "%" + strInnihald + "%"));
                lParams.Add(new MySqlParameter("@afhnr", strAfhNr));
                lParams.Add(new MySqlParameter("@afhendadili", strAfhendAdili + "%"));
                lParams.Add(new MySqlParameter("@fraar", strFraAr));
                lParams.Add(new MySqlParameter("@tilar", strTilAr));

                // The heiti and year filters are always present. With empty inputs they become
                // LIKE '%', which excludes only rows where that column is NULL.
                string strSql = "SELECT ID, afhendingaar, afhendinganr, heiti, innihald, afhendingaradili,  fra_ar, til_ar, skraext, yfirlestur, hillumetrar, " + strStaðsetning + "  as Staðsetning from afhendingaskrá a where heiti like @heiti and afhendingaar like @artal ";


                // innihald is a contains-match, because the parameter wraps the text in % on both
                // sides.
                if (strInnihald != string.Empty)
                   {
                       strSql += " AND innihald like @innihald ";
                   }

                   // Only the value 1 filters; 0 or any other iGeymsla leaves skraext
                   // unrestricted.
                   if (iGeymsla == 1)
                   {
                       strSql += " AND skraext = " + iGeymsla + " ";
                   }

                   // með keeps rows whose location text is non-empty, and án keeps rows where it
                   // is NULL; any other value adds nothing. The whole CASE expression is repeated
                   // inside WHERE because a SELECT alias cannot be used there.
                   if (strPlace != string.Empty)
                   {
                       if (strPlace == "með")
                       {
                           strSql += " AND " + strStaðsetning + " != '' ";
                       }
                       if (strPlace == "án")
                       {
                           strSql += " AND " + strStaðsetning + " is null ";
                       }
                   }

                   // með requires a non-empty hillumetrar and án requires exactly empty; a NULL
                   // hillumetrar matches neither condition.
                   if (strHillumetrar != string.Empty)
                    {
                        if (strHillumetrar == "með")
                        {
                            strSql += " AND hillumetrar != '' ";
                        }
                        if (strHillumetrar == "án")
                        {
                            strSql += " AND hillumetrar = '' ";
                        }
                    }

                    // yfirlesid requires yfirlestur = 1, and ekkiyfirlesid accepts 0 or NULL; any
                    // other text adds no condition.
                    if (strYfirlesid != string.Empty)
                    {
                        if (strYfirlesid == "yfirlesid")
                        {
                            strSql += " AND yfirlestur = 1 ";
                        }

                        if (strYfirlesid == "ekkiyfirlesid")
                        {
                            strSql += " AND (yfirlestur = 0 or yfirlestur is null) ";
                        }
                    }

                    // Exact match on afhendinganr, unlike the prefix matches used for heiti and
                    // for afhendingaradili.
                    if (strAfhNr != string.Empty)
                    {
                        strSql += " AND afhendinganr = @afhnr ";
                    }

                    if (strAfhendAdili != string.Empty)
                    {
                        strSql += " AND afhendingaradili like  @afhendadili ";
                    }

                    // With both bounds set, fra_ar must be at least the start and til_ar at most
                    // the end, and both columns must begin with a year from 1000 to 3999, which
                    // excludes periods written as free text. Example: 1900 to 1950 keeps a row
                    // 1910-1940 but not a row 1890-1940.
                    if (strFraAr != string.Empty && strTilAr != string.Empty)
                    {
                        strSql += " AND fra_ar >= @fraar AND til_ar <= @tilar AND fra_ar REGEXP '^([1-3][0-9]{3,3})' AND til_ar REGEXP '^([1-3][0-9]{3,3})' ";
                    }

                    // Upper bound only: til_ar is compared and checked for a leading year, while
                    // fra_ar is not checked at all.
                    if (strFraAr == string.Empty && strTilAr != string.Empty)
                    {
                        strSql += " AND til_ar <= @tilar AND til_ar REGEXP '^([1-3][0-9]{3,3})'";
                    }

                    // Lower bound only: fra_ar is compared and checked for a leading year, while
                    // til_ar is not checked.
                    if (strFraAr != string.Empty && strTilAr == string.Empty)
                    {
                        strSql += " AND fra_ar >= @fraar AND fra_ar REGEXP '^([1-3][0-9]{3,3})' ";
                    }

                    // Each non-null entry gets its own parameter. Example: {A, null, B} appends "
                    // AND (tegund = @p7 OR tegund = @p8", and the closing parenthesis follows the
                    // loop. Whether the group has been opened is found by searching the SQL text
                    // for "tegund =".
                    foreach (string strTeg in strTegund)
                    {
                        if (strTeg != null)
                        {
                            string strParam = "@p" + lParams.Count;
                            lParams.Add(new MySqlParameter(strParam, strTeg));
                            if (strSql.Contains("tegund =") == false)
                            {
                                strSql += " AND (tegund = " + strParam;
                            }
                            else
                            {
                                strSql += " OR tegund = " + strParam;
                            }
                        }
                    }
                    // The group is closed only if it was opened, so an empty array, or one holding
                    // only nulls, adds nothing.
                    if (strSql.Contains("tegund ="))
                    {
                        strSql += ")";
                    }

                    // Same OR-group scheme for gerd. Its parameter numbers continue after those
                    // used for tegund.
                    foreach (string strGer in strGerd)
                    {
                        if (strGer != null)
                        {
                            string strParam = "@p" + lParams.Count;
                            lParams.Add(new MySqlParameter(strParam, strGer));
                            if (strSql.Contains("gerd =") == false)
                            {
                                strSql += " AND (gerd = " + strParam;
                            }
                            else
                            {
                                strSql += " OR gerd = " + strParam;
                            }
                        }
                    }
                    if (strSql.Contains("gerd ="))
                    {
                        strSql += ")";
                    }

                    // Same OR-group scheme for stada, numbered after the gerd parameters.
                    foreach (string strSt in strStada)
                    {
                        if (strSt != null)
                        {
                            string strParam = "@p" + lParams.Count;
                            lParams.Add(new MySqlParameter(strParam, strSt));
                            if (strSql.Contains("stada =") == false)
                            {
                                strSql += " AND (stada = " + strParam;
                            }
                            else
                            {
                                strSql += " OR stada = " + strParam;
                            }
                        }
                    }
                    if (strSql.Contains("stada ="))
                    {
                        strSql += ")";
                    }

                    // Newest year first, and within a year the highest number first.
                    strSql += " order by afhendingaar desc, afhendinganr desc";
 
                    DataSet dsAfhending = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStrengInnra(strNotandi), strSql, lParams.ToArray());
                   dtAfhending = dsAfhending.Tables[0];

            }
            return dtAfhending;
        }

        public static int sækjaIDfraAriNr(int iAfhar, int iAfhnr)
        {
            int iID = 0;

            // Returns the ID of the row with this year and number, or 0 when none exists, because
            // Convert.ToInt32 turns a null scalar into 0. When several rows match, the first one
            // returned is used.
            iID =
                Convert.ToInt32(MySqlHelper.ExecuteScalar(cTenging.sækjaTengiStreng(), 
                string.Format(@"SELECT ID FROM `afhendingaskrá` a where afhendingaar = {0} and afhendinganr = {1};", iAfhar, iAfhnr)));
            return iID;
        }

         public static int sækjaIDfraAriNrInnra(int iAfhar, int iAfhnr, string strNotandi)
        {
            int iID = 0;

            // Same lookup through the connection built from strNotandi.
            iID =
                Convert.ToInt32(MySqlHelper.ExecuteScalar(cTenging.sækjaTengiStrengInnra(strNotandi), 
                string.Format(@"SELECT ID FROM `afhendingaskrá` a where afhendingaar = {0} and afhendinganr = {1};", iAfhar, iAfhnr)));
            return iID;
        }

        public static DataTable sækjaIDfraAriNrDataTable(int iAfhar, int iAfhnr)
        {
            // Returns ID and heiti as a table instead of a single value, so the caller sees every
            // row that shares the year and number.
            DataSet dsAfhending = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStreng(), string.Format(@"SELECT ID, heiti FROM `afhendingaskrá` a where afhendingaar = {0} and afhendinganr = {1};", iAfhar, iAfhnr));
            DataTable dtAfhending = new DataTable();
            dtAfhending = dsAfhending.Tables[0];

            return dtAfhending;
        }

        /// <summary>
        /// sækir afhendingu miðað við ID
        /// </summary>
        /// <param name="id"></param>
        public void sækjaAfhendingu(int id)
        {
            // Copies the whole row into the fields. When no row has this ID nothing is assigned,
            // so the object keeps its earlier values or defaults, m_iID included.
            string SQL;
            SQL = string.Format("SELECT * FROM afhendingaskrá WHERE ID='{0}'", id);

            // ExecuteDataRow returns the first row or null, and null is the not-found case.
            DataRow dr = MySqlHelper.ExecuteDataRow(cTenging.sækjaTengiStreng(), SQL);
            if (dr != null)
            {
                m_iID = Convert.ToInt32(dr["id"]);
                // Convert.ToInt32 throws on a NULL afhendingaar, afhendinganr or vorslustofnun, so
                // these columns must be filled. Convert.ToString turns NULL text columns into
                // empty strings.
                Afhendingaár = Convert.ToInt32(dr["afhendingaar"]);
                Afhendinganúmer = Convert.ToInt32(dr["afhendinganr"]);
                Afhendingaraðili = Convert.ToString(dr["afhendingaradili"]);
                Heimilifang = Convert.ToString(dr["heimilisfang"]);
                Tengill = Convert.ToString(dr["tengilidur"]);
                Heiti = Convert.ToString(dr["heiti"]);
                Innihald = Convert.ToString(dr["innihald"]);
                geymsla = Convert.ToString(dr["geymsla"]);
                Skrá = Convert.ToString(dr["skra"]);
                FráÁr = Convert.ToString(dr["fra_ar"]);
                TilÁr = Convert.ToString(dr["til_ar"]);
                Móttakandi = Convert.ToString(dr["motttakandi"]);
                Tegundin = Convert.ToString(dr["tegund"]);
                Flutningsaðili = Convert.ToString(dr["flutningsadili"]);
                Svæði = Convert.ToString(dr["svaedi"]);
                Rannsóknarsvið = Convert.ToString(dr["rannsoknarsvid"]);
                Afhent_annað = Convert.ToString(dr["afhent_annad"]);
                Gerðin = Convert.ToString(dr["gerd"]);
                Vörslustofnun = Convert.ToInt32(dr["vorslustofnun"]);
                Athugasemdir = Convert.ToString(dr["athugasemdir"]);
                Hillumetrar = Convert.ToString(dr["hillumetrar"]);
                Vörslunúmer = Convert.ToString(dr["vorslunumer"]);
                Vörslustofnun = Convert.ToInt32(dr["vorslustofnun"]);
                Staða = Convert.ToString(dr["stada"]);
                VorsuGerd = Convert.ToString(dr["vorslugerd"]);
                Adgangur = Convert.ToString(dr["adgangur"]);

                // gagnastaerd is converted only when its text is non-empty. NULL gives empty text
                // through ToString and leaves Gagnamagn at its current value.
                if (dr["gagnastaerd"].ToString() != "")
                {
                    Gagnamagn = Convert.ToInt32(dr["gagnastaerd"]);
                }

                m_strSkráð_af = Convert.ToString(dr["skrad_af"]);
                Dags_mótt = Convert.ToString(dr["dags_mott"]);
                // A NULL date becomes DateTime.MinValue, and Vista turns that back into NULL when
                // it writes dags_skrað.
                if (dr["dags_skrað"] is System.DBNull)
                    m_dtmDags_skráð = DateTime.MinValue;
                else
                    m_dtmDags_skráð = Convert.ToDateTime(dr["dags_skrað"]);

                m_strbreytt_af = Convert.ToString(dr["breytt_af"]);
                if (dr["dags_breytt"] is System.DBNull)
                    m_dtmDags_breytt = DateTime.MinValue;
                else
                    m_dtmDags_breytt = Convert.ToDateTime(dr["dags_breytt"]);

                // An empty or NULL yfirlestur reads as false; any other value goes through
                // Convert.ToBoolean.
                if (!string.IsNullOrEmpty(dr["yfirlestur"].ToString()))
                {
                    Yfirlesid = Convert.ToBoolean(dr["yfirlestur"]);
                }
                else
                {
                    Yfirlesid = false;
                }
            }
        }
        /// <summary>
        /// sækir afhendingu miðað við afhendingarár og afhendinganúmer
        /// geymd í object cAfhending
        /// property eru aðgengileg úr viðmótinu
        /// </summary>
        /// <param name="ár"></param>
        /// <param name="nr"></param>
        public void sækjaAfhendingu(int ár, int nr)
        {
            string SQL;
            // Same field mapping as the ID overload, but the row is selected by year and number.
            // If several rows share them only the first is loaded. On no match the object stays
            // unchanged, including m_iID, so a following Vista would insert.
            SQL = string.Format("SELECT * FROM afhendingaskrá WHERE afhendingaar= '{0}' and afhendinganr = '{1}'", ár, nr);
            
            DataRow dr = MySqlHelper.ExecuteDataRow(cTenging.sækjaTengiStreng(), SQL);
            if (dr != null)
            {
                m_iID = Convert.ToInt32(dr["id"]);
                Afhendingaár = Convert.ToInt32(dr["afhendingaar"]);
                Afhendinganúmer = Convert.ToInt32(dr["afhendinganr"]);
                Afhendingaraðili = Convert.ToString(dr["afhendingaradili"]);
                Heimilifang = Convert.ToString(dr["heimilisfang"]);
                Tengill = Convert.ToString(dr["tengilidur"]);
                Heiti = Convert.ToString(dr["heiti"]);
                Innihald = Convert.ToString(dr["innihald"]);
                geymsla = Convert.ToString(dr["geymsla"]);
                Skrá = Convert.ToString(dr["skra"]);
                FráÁr = Convert.ToString(dr["fra_ar"]);
                TilÁr = Convert.ToString(dr["til_ar"]);
                Móttakandi = Convert.ToString(dr["motttakandi"]);
                Tegundin = Convert.ToString(dr["tegund"]);
                Flutningsaðili = Convert.ToString(dr["flutningsadili"]);
                Svæði = Convert.ToString(dr["svaedi"]);
                Rannsóknarsvið = Convert.ToString(dr["rannsoknarsvid"]);
                Afhent_annað = Convert.ToString(dr["afhent_annad"]);
                Gerðin = Convert.ToString(dr["gerd"]);
                Vörslustofnun = Convert.ToInt32(dr["vorslustofnun"]);
                Athugasemdir = Convert.ToString(dr["athugasemdir"]);
                Hillumetrar = Convert.ToString(dr["hillumetrar"]);
                Vörslunúmer = Convert.ToString(dr["vorslunumer"]);
                Vörslustofnun = Convert.ToInt32(dr["vorslustofnun"]);
                Staða = Convert.ToString(dr["stada"]);
                VorsuGerd = Convert.ToString(dr["vorslugerd"]);
                Adgangur = Convert.ToString(dr["adgangur"]);

                if (dr["gagnastaerd"].ToString() != "")
                {
                    Gagnamagn = Convert.ToInt32(dr["gagnastaerd"]);
                }

                m_strSkráð_af = Convert.ToString(dr["skrad_af"]);
                Dags_mótt = Convert.ToString(dr["dags_mott"]);
                if (dr["dags_skrað"] is System.DBNull)
                    m_dtmDags_skráð = DateTime.MinValue;
                else
                    m_dtmDags_skráð = Convert.ToDateTime(dr["dags_skrað"]);

                m_strbreytt_af = Convert.ToString(dr["breytt_af"]);
                if (dr["dags_breytt"] is System.DBNull)
                    m_dtmDags_breytt = DateTime.MinValue;
                else
                    m_dtmDags_breytt = Convert.ToDateTime(dr["dags_breytt"]);

                if (!string.IsNullOrEmpty(dr["yfirlestur"].ToString()))
                {
                    Yfirlesid = Convert.ToBoolean(dr["yfirlestur"]);
                }
                else
                {
                    Yfirlesid = false;
                }
            }
        }
        /// <summary>
        /// sækir afhendingu miðað við ID fyrir vefinn
        /// geymd í object cAfhending
        /// property eru aðgengileg úr viðmótinu
        /// </summary>
        /// <param name="id"></param>
        /// <param name="strNotandi"></param>
        public void sækjaAfhendinguVefur(int id, string strNotandi)
        {
            string SQL;
            // Like sækjaAfhendingu(int), but it uses the connection built from strNotandi and does
            // not read vorslugerd or adgangur, so VorsuGerd and Adgangur keep their previous
            // values.
            SQL = string.Format("SELECT * FROM afhendingaskrá WHERE ID='{0}'", id);

            DataRow dr = MySqlHelper.ExecuteDataRow(cTenging.sækjaTengiStrengInnra(strNotandi), SQL);
            if (dr != null)
            {
                m_iID = Convert.ToInt32(dr["id"]);
                Afhendingaár = Convert.ToInt32(dr["afhendingaar"]);
                Afhendinganúmer = Convert.ToInt32(dr["afhendinganr"]);
                Afhendingaraðili = Convert.ToString(dr["afhendingaradili"]);
                Heimilifang = Convert.ToString(dr["heimilisfang"]);
                Tengill = Convert.ToString(dr["tengilidur"]);
                Heiti = Convert.ToString(dr["heiti"]);
                Innihald = Convert.ToString(dr["innihald"]);
                geymsla = Convert.ToString(dr["geymsla"]);
                Skrá = Convert.ToString(dr["skra"]);
                FráÁr = Convert.ToString(dr["fra_ar"]);
                TilÁr = Convert.ToString(dr["til_ar"]);
                Móttakandi = Convert.ToString(dr["motttakandi"]);
                Tegundin = Convert.ToString(dr["tegund"]);
                Flutningsaðili = Convert.ToString(dr["flutningsadili"]);
                Svæði = Convert.ToString(dr["svaedi"]);
                Rannsóknarsvið = Convert.ToString(dr["rannsoknarsvid"]);
                Afhent_annað = Convert.ToString(dr["afhent_annad"]);
                Gerðin = Convert.ToString(dr["gerd"]);
                Vörslustofnun = Convert.ToInt32(dr["vorslustofnun"]);
                Athugasemdir = Convert.ToString(dr["athugasemdir"]);
                Hillumetrar = Convert.ToString(dr["hillumetrar"]);
                Vörslunúmer = Convert.ToString(dr["vorslunumer"]);
                Vörslustofnun = Convert.ToInt32(dr["vorslustofnun"]);
                Staða = Convert.ToString(dr["stada"]);
                if (dr["gagnastaerd"].ToString() != "")
                {
                    Gagnamagn = Convert.ToInt32(dr["gagnastaerd"]);
                }
                m_strSkráð_af = Convert.ToString(dr["skrad_af"]);
                Dags_mótt = Convert.ToString(dr["dags_mott"]);
                if (dr["dags_skrað"] is System.DBNull)
                    m_dtmDags_skráð = DateTime.MinValue;
                else
                    m_dtmDags_skráð = Convert.ToDateTime(dr["dags_skrað"]);

                m_strbreytt_af = Convert.ToString(dr["breytt_af"]);
                if (dr["dags_breytt"] is System.DBNull)
                    m_dtmDags_breytt = DateTime.MinValue;
                else
                    m_dtmDags_breytt = Convert.ToDateTime(dr["dags_breytt"]);

                if (!string.IsNullOrEmpty(dr["yfirlestur"].ToString()))
                {
                    Yfirlesid = Convert.ToBoolean(dr["yfirlestur"]);
                }
                else
                {
                    Yfirlesid = false;
                }
            }
        }
        public DataTable sækjaGeymsluskrár(int m_iID)
        {
            // Lists the skraning keys linked to afhending m_iID. The parameter hides the field of
            // the same name, so the argument is what gets queried.
            DataSet dsGeymsluskrár = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStreng(), string.Format(@"SELECT skraning FROM `afhendingar_skráningar` a where afhending = {0} ;", m_iID));
            DataTable dtGeymsluskrár = new DataTable();
            dtGeymsluskrár = dsGeymsluskrár.Tables[0];

            // The heiti and tímabil columns are added only when rows exist, so an empty result has
            // just the skraning column.
            if (dtGeymsluskrár.Rows.Count != 0)
            {
                dtGeymsluskrár.Columns.Add("heiti");
                dtGeymsluskrár.Columns.Add("tímabil");

                foreach (DataRow dr in dtGeymsluskrár.Rows)
                {
                    // Builds one cSkráning per linked key with the active user and copies its
                    // Heiti and Tímabil into the row, which means one extra object load for every
                    // row.
                    cSkráning objSk = new cSkráning(dr["skraning"].ToString(), cNotandi.VirkurNotandi.ID);
                    dr["heiti"] = objSk.Heiti;
                    dr["tímabil"] = objSk.Tímabil;
                }
            }
            return dtGeymsluskrár;
        }

        public static DataTable sækjaGeymsluskrár(string strAuðkenni)
        {
            // Looks up by registration key instead of by afhending. Vista treats a non-empty
            // result as "already linked" and skips inserting that key again.
            DataSet dsGeymsluskrár = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStreng(), @"SELECT skraning FROM `afhendingar_skráningar` a where skraning = @skraning ;", new MySqlParameter("@skraning", strAuðkenni));
            DataTable dtGeymsluskrár = new DataTable();
            dtGeymsluskrár = dsGeymsluskrár.Tables[0];

            if (dtGeymsluskrár.Rows.Count != 0)
            {
                dtGeymsluskrár.Columns.Add("heiti");
                dtGeymsluskrár.Columns.Add("tímabil");

                foreach (DataRow dr in dtGeymsluskrár.Rows)
                {
                    cSkráning objSk = new cSkráning(dr["skraning"].ToString(), cNotandi.VirkurNotandi.ID);
                    dr["heiti"] = objSk.Heiti;
                    dr["tímabil"] = objSk.Tímabil;
                }
            }
            return dtGeymsluskrár;
        }

        public DataTable sækjaGeymsluskrárVefur(int m_iID, string strNotandi)
        {
            // Web form: strNotandi is used both for the query connection and for each cSkráning.
            DataSet dsGeymsluskrár = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStrengInnra(strNotandi), string.Format(@"SELECT skraning FROM `afhendingar_skráningar` a where afhending = {0} ;", m_iID));
            DataTable dtGeymsluskrár = new DataTable();
            dtGeymsluskrár = dsGeymsluskrár.Tables[0];

            if (dtGeymsluskrár.Rows.Count != 0)
            {
                dtGeymsluskrár.Columns.Add("heiti");
                dtGeymsluskrár.Columns.Add("tímabil");

                foreach (DataRow dr in dtGeymsluskrár.Rows)
                {
                    cSkráning objSk = new cSkráning(dr["skraning"].ToString(), strNotandi);
                    dr["heiti"] = objSk.Heiti;
                    dr["tímabil"] = objSk.Tímabil;
                }
            }
            return dtGeymsluskrár;
        }
        public DataTable sækjaStaðsetningar(int m_iID)
        {
            // Active locations (virk = 1) of one afhending, joined with staðsetningar for tegund,
            // with the columns renamed Staðsetning and Brettanúmer.
            DataSet dsStaðsetning = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStreng(), String.Format("SELECT  a.heiti as Staðsetning, a.brettanumer as Brettanúmer, s.tegund FROM afhendingar_staðsetningar a, staðsetningar s WHERE a.staðsetning = s.id and afhending = {0} AND virk = 1", m_iID));
            DataTable dtStaðsetning = new DataTable();
            dtStaðsetning = dsStaðsetning.Tables[0];
            return dtStaðsetning;
        }

        public static String sækjaVirkaStaðsetningu(int m_iID)
        {
            Object objVirk;
            
            // Only one value comes back even if several locations are active; ExecuteScalar takes
            // the first row. The connection string is built from a fixed argument. No active
            // location gives an empty string.
            objVirk = MySqlHelper.ExecuteScalar(cTenging.sækjaTengiStrengInnra("0101701239"), String.Format(@"SELECT s.staðsetning FROM `afhendingar_staðsetningar` a, staðsetningar s where a.staðsetning = s.id and a.virk = 1 and a.afhending = {0};", m_iID));

            string strVirk = string.Empty;
            if (objVirk != null)
            {
                strVirk = objVirk.ToString();
            }
            return strVirk;
        }

        public DataTable sækjaStaðsetningarOvirkt(int m_iID)
        {
            // Inactive locations (virk = 0), with who recorded them and when;
            // sækjaStaðsetningarOvirktStatic runs the same query without an instance.
            DataSet dsStaðsetning = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStreng(), String.Format("SELECT  a.heiti as Staðsetning, a.brettanumer as Brettanúmer, s.tegund, a.dags_skráð, a.hver_skráði  FROM afhendingar_staðsetningar a, staðsetningar s WHERE a.staðsetning = s.id and afhending = {0} AND virk = 0", m_iID));
            DataTable dtStaðsetning = new DataTable();
            dtStaðsetning = dsStaðsetning.Tables[0];
            return dtStaðsetning;
        }

        public static DataTable sækjaStaðsetningarOvirktStatic(int m_iID)
        {
            DataSet dsStaðsetning = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStreng(), String.Format("SELECT  a.heiti as Staðsetning, a.brettanumer as Brettanúmer, s.tegund, a.dags_skráð, a.hver_skráði  FROM afhendingar_staðsetningar a, staðsetningar s WHERE a.staðsetning = s.id and afhending = {0} AND virk = 0", m_iID));
            DataTable dtStaðsetning = new DataTable();
            dtStaðsetning = dsStaðsetning.Tables[0];
            return dtStaðsetning;
        }

        public static DataTable sækjaStaðsetningarSögu(int iID)
        {
            // First source: the afhending's own location rows, labelled heiti plus year/number,
            // with the year cut to four characters and the number to three by the char
            // conversions.
            DataSet dsStaðsetning = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStreng(), string.Format(@"SELECT concat(af.heiti, ' ', convert(af.afhendingaar, char(4)), '/', convert(af.afhendinganr, char(3))) as safn, a.heiti, s.tegund, a.hver_skráði, a.dags_skráð, a.virk, a.brettanumer FROM afhendingaskrá af, `afhendingar_staðsetningar` a, staðsetningar s where af.id = a.afhending and s.id = a.staðsetning and afhending = {0} order by dags_skráð;", iID));
            DataTable dtStaðsetning = new DataTable();
            dtStaðsetning = dsStaðsetning.Tables[0];

            // Second source: locations of skráningar whose auðkenni starts with a linked skraning
            // key, limited to upplýsingastig Afhending or Skjalaflokkur. upplýsingastig is
            // appended after # only so the loop below can read it back.
            DataSet dsStaðsetningSk = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStreng(), string.Format(@"SELECT concat(s.heiti, ' ', s.afhendingar_tilfærslur, '#', s.upplýsingastig) as safn, ss.heiti, st.tegund, ss.hver_skráði, ss.dags_skráð, ss.virk, '' as brettanumer FROM `afhendingar_skráningar` a, skráningar s, skráningar_staðsetningar ss, staðsetningar st where ss.staðsetning = st.id and s.auðkenni like concat(a.skraning, '%') and s.id = ss.skráning and (s.upplýsingastig = 'Afhending' or s.upplýsingastig = 'Skjalaflokkur') and a.afhending = {0} order by dags_skráð;", iID));
            DataTable dtStaðsetningSk = new DataTable();
            dtStaðsetningSk = dsStaðsetningSk.Tables[0];

            foreach (DataRow dr in dtStaðsetningSk.Rows)
            {
                // Example: "Name X#Afhending" becomes "Name X [Safn byrjar]", and "Name
                // X#Skjalaflokkur" becomes "Name X [Skjalaflokkur]"; the C# comparisons are
                // case-sensitive.
                string[] strarrSofn = dr["safn"].ToString().Split('#');
                if (strarrSofn[1] == "Afhending")
                    dr["safn"] = strarrSofn[0] + " [Safn byrjar]";
                if (strarrSofn[1] == "Skjalaflokkur")
                    dr["safn"] = strarrSofn[0] + " [Skjalaflokkur]";
            } 

            // Both queries use the same column aliases, so Merge lines the columns up by name and
            // appends the second set of rows. Each part is sorted by dags_skráð, but the combined
            // table is not sorted as a whole.
            dtStaðsetning.Merge(dtStaðsetningSk);
            return dtStaðsetning;
        }

        public DataTable sækjaStaðsetningarVefur(int m_iID, string strNotandi)
        {
            string strSkráningSofn = cSkráning.sækjaEinindiInnra(m_iID, "sofn", strNotandi);

            // Returns only the names of active locations, over the connection built from
            // strNotandi.
            DataSet dsStaðsetning = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStrengInnra(strNotandi), string.Format("SELECT heiti as staðsetning FROM `afhendingar_staðsetningar` a where afhending = {0} AND virk = 1;", m_iID));
            DataTable dtStaðsetning = new DataTable();
            dtStaðsetning = dsStaðsetning.Tables[0];
            return dtStaðsetning;
        }

        /// <summary>
        /// Skilar fjölda þrotabúa afhendingar
        /// </summary>
        /// <param name="iID"></param>
        /// <returns></returns>
        public static int fjoldiThrotabua(int iID)
        {
            int iReturn = 0;
            // Counts the gjaldþrot rows of afhending iID; the result is 0 when there are none.
            iReturn = Convert.ToInt32(MySqlHelper.ExecuteScalar(cTenging.sækjaTengiStreng(), string.Format(@"SELECT count(*) FROM `gjaldþrot` g where afhending = {0}", iID)));
            return iReturn;
        }

        public static int fjoldiThrotabua()
        {
            int iReturn = 0;
            // Counts every gjaldþrot row, whatever afhending it belongs to.
            iReturn = Convert.ToInt32(MySqlHelper.ExecuteScalar(cTenging.sækjaTengiStreng(), string.Format(@"SELECT count(*) FROM `gjaldþrot` g;")));
            return iReturn;
        }

        /// <summary>
        /// Skilar hæsta afhendinganúmeri ársins
        /// </summary>
        /// <param name="iAr"></param>
        /// <returns></returns>
        public static int sækjaHæstaAfhnrAr(int iAr)
        {
            int iReturn = 0;
            // IFNULL returns 0 instead of NULL for a year with no records. Example: numbers 1, 2
            // and 5 in a year give 5.
            iReturn = Convert.ToInt32(MySqlHelper.ExecuteScalar(cTenging.sækjaTengiStreng(), string.Format(@"SELECT IFNULL(max(afhendinganr),0) FROM `afhendingaskrá` a where afhendingaar = {0};", iAr)));
            return iReturn;
        }

        /// <summary>
        /// Sækir fylgiskjol
        /// Skilar DataTable
        /// </summary>
        /// <param name="iID"></param>
        /// <returns></returns>
        public static DataTable sækjaFylgiskjöl(int iID)
        {
            // Attachments of afhending iID. heiti is returned twice, under fylgiskjal and under
            // skra.
            DataSet dsVidbot = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStreng(), String.Format("SELECT heiti as fylgiskjal, slod, afhending, heiti as skra FROM afhendingar_fylgiskjol a where afhending ={0};", iID));
            DataTable dtVidbot = new DataTable();
            dtVidbot = dsVidbot.Tables[0];
            return dtVidbot;
        }

        /// <summary>
        /// Sækir fylgiskjol
        /// Skilar DataTable
        /// </summary>
        /// <param name="iID"></param>
        /// <returns></returns>
        public static DataTable sækjaFylgiskjölVefur(int iID, string strNotandi)
        {
            // Same attachment query over the connection built from strNotandi.
            DataSet dsVidbot = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStrengInnra(strNotandi), String.Format("SELECT heiti as fylgiskjal, slod, afhending, heiti as skra FROM afhendingar_fylgiskjol a where afhending ={0};", iID));
            DataTable dtVidbot = new DataTable();
            dtVidbot = dsVidbot.Tables[0];
            return dtVidbot;
        }

       /// <summary>
        /// Sækir viðbætur skráningu
        /// Skilar DataTable
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public static DataTable sækjaVidbaetur(int ID)
        {
            // Rows where the argument is the main record (the ID column). nafn is the supplement's
            // heiti as stored by VistaTengsl.
            DataSet dsVidbot = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStreng(), String.Format("SELECT ID, vidbot, heiti as nafn FROM afhendingar_tengsl a where ID ={0};", ID));
            DataTable dtVidbot = new DataTable();
            dtVidbot = dsVidbot.Tables[0];
            return dtVidbot;
        }

        /// <summary>
        /// Sækir viðbætur skráningu
        /// Skilar DataTable
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public static DataTable sækjaVidbaeturVefur(int ID, string strNotandi)
        {
            // Same as sækjaVidbaetur, over the connection built from strNotandi.
            DataSet dsVidbot = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStrengInnra(strNotandi), String.Format("SELECT ID, vidbot, heiti as nafn FROM afhendingar_tengsl a where ID ={0};", ID));
            DataTable dtVidbot = new DataTable();
            dtVidbot = dsVidbot.Tables[0];
            return dtVidbot;
        }

        /// <summary>
        /// Sækir Þrotabú
        /// Skilar DataTable
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public static DataTable sækjaÞrottabú(int ID)
        {
            // Every column of the afhending's gjaldþrot rows, as written by VistaGjaldþrot.
            DataSet dsVidbot = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStreng(), String.Format("SELECT *  FROM gjaldþrot where afhending ={0};", ID));
            DataTable dtVidbot = new DataTable();
            dtVidbot = dsVidbot.Tables[0];
            return dtVidbot;
        }

        /// <summary>
        /// Sækir Þrotabú vefur
        /// Skilar DataTable
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public static DataTable sækjaÞrottabúVefur(int ID, string strNotandi)
        {
            DataSet dsVidbot = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStrengInnra(strNotandi), String.Format("SELECT *  FROM gjaldþrot where afhending ={0};", ID));
            DataTable dtVidbot = new DataTable();
            dtVidbot = dsVidbot.Tables[0];
            return dtVidbot;
        }

        public static DataTable sækjaAfhendingaSkráningu(int ID)
        {
            // The afhendingaskrá row or rows with this id, as a DataTable instead of loaded
            // fields.
            DataSet dsVidbot = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStreng(), String.Format("SELECT *  FROM afhendingaskrá a where id ={0};", ID));
            DataTable dtVidbot = new DataTable();
            dtVidbot = dsVidbot.Tables[0];
            return dtVidbot;
        }

        /// <summary>
        /// Sækir aðalskra skráningu
        /// Skilar DataTable
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public static DataTable sækjaAdalskra(int ID)
        {
            // Reverse of sækjaVidbaetur: rows where the argument is the supplement, with the main
            // record's stored heiti_adal as nafn.
            DataSet dsVidbot = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStreng(), String.Format("SELECT  ID, vidbot, heiti_adal as nafn FROM afhendingar_tengsl a where vidbot ={0};", ID));
            DataTable dtVidbot = new DataTable();
            dtVidbot = dsVidbot.Tables[0];
            return dtVidbot;
        }

        public static DataTable sækjaVantarSkra(string strNotandi, string strAfgreitt)
        {
            DataSet dsVantar = new DataSet();
            // An empty strAfgreitt returns every row except staða Ekki safn; otherwise it also
            // requires staða to equal strAfgreitt exactly.
            if (strAfgreitt == string.Empty)
            {
                dsVantar = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStrengInnra(strNotandi), string.Format(@"SELECT * FROM `geymsluskrá`.afhendingar_vantar a where staða != 'Ekki safn';"));
            }
            else
            {
                dsVantar = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStrengInnra(strNotandi), @"SELECT * FROM `geymsluskrá`.afhendingar_vantar a where staða != 'Ekki safn' and staða = @stada;", new MySqlParameter("@stada", strAfgreitt));
            }

            DataTable dtVantar = new DataTable();
            dtVantar = dsVantar.Tables[0];

            // Four columns are added to receive the parts of the hilla text split in the loop
            // below.
            DataColumn dcHús = new DataColumn("hús");
            dtVantar.Columns.Add(dcHús);
            DataColumn dcHerbergi = new DataColumn("herbergi");
            dtVantar.Columns.Add(dcHerbergi);
            DataColumn dcStæða = new DataColumn("stæða");
            dtVantar.Columns.Add(dcStæða);
            DataColumn dcHilla2 = new DataColumn("hilla2");
            dtVantar.Columns.Add(dcHilla2);

            foreach (DataRow drRow in dtVantar.Rows)
            {
                // Example: hilla "A 2 13 4" gives hús A, herbergi 2, stæða 13 and hilla2 4. Words
                // after the fourth are dropped, and repeated spaces produce empty parts.
                string[] strarrSofn = drRow["hilla"].ToString().Split(' ');
                // Pads the split to at least four entries, with nulls for the missing ones, so
                // that indexes 0 to 3 always exist.
                Array.Resize(ref strarrSofn, Math.Max(strarrSofn.Length, 4));
                drRow["hús"] = strarrSofn[0];
                drRow["herbergi"] = strarrSofn[1];
                drRow["stæða"] = strarrSofn[2];
                drRow["hilla2"] = strarrSofn[3];
            }

            return dtVantar;
        }

        public static DataTable sækjaAllaAfhendingarAdila()
        {
            // Distinct afhendingaradili values across all records, in sorted order.
            DataSet dsAfhendingar = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStreng(), String.Format(@"SELECT distinct a.`afhendingaradili`  FROM `geymsluskrá`.`afhendingaskrá` a order by a.`afhendingaradili` ;"));
            DataTable dtAfhendingar = new DataTable();
            dtAfhendingar = dsAfhendingar.Tables[0];
            return dtAfhendingar;
        }

        public static DataTable sækjaAfhendingarAdilaEftirHeitiInnra(string strStafur, string strNotandi, int iFjoldi)
        {
            // Contains-match on afhendingaradili, with at most iFjoldi rows over the connection
            // built from strNotandi.
            DataSet dsAfhendingar = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStrengInnra(strNotandi), String.Format(@"SELECT distinct a.`afhendingaradili`  FROM `geymsluskrá`.`afhendingaskrá` a WHERE afhendingaradili like @stafur order by a.`afhendingaradili` limit {0} ;", iFjoldi), new MySqlParameter("@stafur", "%" + strStafur + "%"));
            DataTable dtAfhendingar = new DataTable();
            dtAfhendingar = dsAfhendingar.Tables[0];
            return dtAfhendingar;
        }

        public static DataTable sækjOllInnHold()
        {
            // Distinct innihald values across all records, sorted.
            DataSet dsAfhendingar = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStreng(), String.Format(@"SELECT distinct a.`innihald`  FROM `geymsluskrá`.`afhendingaskrá` a order by a.`innihald` ;"));
            DataTable dtAfhendingar = new DataTable();
            dtAfhendingar = dsAfhendingar.Tables[0];
            return dtAfhendingar;
        }

        public static DataTable sækjaOllHeitiSafna()
        {
            // Distinct heiti values across all records, sorted.
            DataSet dsAfhendingar = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStreng(), String.Format(@"SELECT distinct a.`heiti`  FROM `geymsluskrá`.`afhendingaskrá` a order by a.`heiti` ;"));
            DataTable dtAfhendingar = new DataTable();
            dtAfhendingar = dsAfhendingar.Tables[0];
            return dtAfhendingar;
        }

       /// <summary>
        /// Sækir aðalskrá skráningu fyrir vefinn
        /// Skilar DataTable
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public static DataTable sækjaAdalskraVefur(int ID, string strNotandi)
        {
            // Same as sækjaAdalskra, over the connection built from strNotandi.
            DataSet dsVidbot = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStrengInnra(strNotandi), String.Format("SELECT  ID, vidbot, heiti_adal as nafn FROM afhendingar_tengsl a where vidbot ={0};", ID));
            DataTable dtVidbot = new DataTable();
            dtVidbot = dsVidbot.Tables[0];
            return dtVidbot;
        }
        
        public static void eyðaFylgiskjali(int iID, string strSlod)
        {
             // Deletes attachments of afhending iID whose heiti equals strSlod. heiti is the
             // column that VistaFylgiskjol fills from its strSkra argument.
             MySqlHelper.ExecuteNonQuery(cTenging.sækjaTengiStreng(), String.Format("DELETE FROM afhendingar_fylgiskjol where afhending='{0}' AND heiti = @heiti;", iID), new MySqlParameter("@heiti", strSlod)); 
        }

        public static void eyðaÞrotabúumFráAfhendingu(int iAfhending)
        {
            // Removes every gjaldþrot row of the afhending, without returning a count.
            MySqlHelper.ExecuteNonQuery(cTenging.sækjaTengiStreng(), string.Format("DELETE FROM gjaldþrot where afhending='{0}';", iAfhending));
        }

        public static void eyðaTengslum(int iID, int iVidbot)
        {
            // Undoes VistaTengsl by deleting the one link row and clearing vidbot on the
            // supplement, which makes it eligible again for sækjaAllarAfhendingarEinkvæmt. The two
            // statements run on separate connections with no transaction.
            MySqlHelper.ExecuteNonQuery(cTenging.sækjaTengiStreng(), string.Format("DELETE FROM afhendingar_tengsl where ID='{0}' AND vidbot = '{1}';", iID, iVidbot));
            MySqlHelper.ExecuteNonQuery(cTenging.sækjaTengiStreng(), string.Format("UPDATE afhendingaskrá set vidbot = null where ID='{0}';", iVidbot));
        }

        public static bool eyðaStaðsetningu(int iID)
        {
            bool bRett = false;
            // Deletes every location row of the afhending, active or not. Convert.ToBoolean on the
            // affected-row count gives true when at least one row was removed.
            bRett = Convert.ToBoolean(MySqlHelper.ExecuteNonQuery(cTenging.sækjaTengiStreng(), string.Format("DELETE FROM afhendingar_staðsetningar where afhending='{0}';", iID)));
            return bRett;
        }

        public static bool eyðaFylgiskjali(int iID)
        {
            bool bRett = false;
            // Deletes all attachments of the afhending, returning true when at least one row went.
            bRett = Convert.ToBoolean(MySqlHelper.ExecuteNonQuery(cTenging.sækjaTengiStreng(), string.Format("DELETE FROM afhendingar_fylgiskjol where afhending='{0}';", iID)));
            return bRett;
        }

        public static bool eyðaTengslum(int iID)
        {
            bool bRett = false;
            // Removes link rows in both directions, whether iID is the main record or the
            // supplement. vidbot flags on other records are not changed by this method.
            bRett = Convert.ToBoolean(MySqlHelper.ExecuteNonQuery(cTenging.sækjaTengiStreng(), string.Format("DELETE FROM afhendingar_Tengsl where ID='{0}' or vidbot = '{0}' ;", iID)));
            return bRett;
        }

        /// <summary>
        /// Deletes the link rows of one registration key under every afhending. skraext is not
        /// changed here, unlike eyðaAfhending(string).
        /// </summary>
        public static bool eyðaTengslumSkraningar(string strAuðkenni)
        {
            bool bRett = false;
            bRett = Convert.ToBoolean(MySqlHelper.ExecuteNonQuery(cTenging.sækjaTengiStreng(), "DELETE FROM afhendingar_skráningar where skraning=@skraning", new MySqlParameter("@skraning", strAuðkenni)));
            return bRett;
        }

        /// <summary>
        /// Deletes locations, attachments and links, then the record row itself, in that order.
        /// Each step overwrites bRett, so the result reflects only the final DELETE. gjaldþrot and
        /// afhendingar_skráningar rows are not removed by this method.
        /// </summary>
        public static bool eyðaAfhending(int iID)
        {
            bool bRett = false;
            bRett = eyðaStaðsetningu(iID);
            bRett = eyðaFylgiskjali(iID);
            bRett = eyðaTengslum(iID);
            bRett = Convert.ToBoolean(MySqlHelper.ExecuteNonQuery(cTenging.sækjaTengiStreng(), string.Format("DELETE FROM afhendingaskrá where ID='{0}';", iID)));
            return bRett;
        }

        public static void merkjaEnginSkra(int iID)
        {
            // Sets skraext to 0. With vidbot NULL and a non-empty heiti, this puts the record back
            // into sækjaAllarAfhendingarEinkvæmt.
            MySqlHelper.ExecuteNonQuery(cTenging.sækjaTengiStreng(), string.Format(@"UPDATE `afhendingaskrá`set skraext = 0 where ID = {0}", iID));
        }

        public static void eyðaAfhending(string strAuðkenni)
        {
            // Removes only the registration link. It first finds which afhending holds
            // strAuðkenni, because that number is gone once the rows are deleted. With no link,
            // the scalar is null, Convert gives 0, and the update then targets ID 0.
            int iAfhending = Convert.ToInt32(MySqlHelper.ExecuteScalar(cTenging.sækjaTengiStreng(), "select afhending from `afhendingar_skráningar` where skraning=@skraning", new MySqlParameter("@skraning", strAuðkenni))); 
            MySqlHelper.ExecuteNonQuery(cTenging.sækjaTengiStreng(), "DELETE FROM `afhendingar_skráningar` where skraning=@skraning", new MySqlParameter("@skraning", strAuðkenni));
            // Resets skraext to 0 even when other registrations are still linked to the same
            // afhending.
            MySqlHelper.ExecuteNonQuery(cTenging.sækjaTengiStreng(), string.Format(@"UPDATE `afhendingaskrá`set skraext = 0 where ID = {0}", iAfhending));
        }

        public static string sækjaEinindi(int pID, string pEinindi)
        {
            // The column name is wrapped in backquotes with any embedded backquote doubled, so a`b
            // becomes `a``b`. A missing row or a NULL value yields an empty string through
            // Convert.ToString.
            string sql = string.Format(@"SELECT `{0}` FROM `afhendingaskrá` WHERE id={1}", (pEinindi ?? string.Empty).Replace("`", "``"), pID);
            string strEinindi = Convert.ToString(MySqlHelper.ExecuteScalar(cTenging.sækjaTengiStreng(), sql));
            return strEinindi;
        }

        public static void skraAfhendingVantar(string strNotandi, string strHeiti, string strHilla, int hilluID, string strAthugasemdir, string strStaða)
        {
            using MySqlConnection objConn = new MySqlConnection(cTenging.sækjaTengiStreng());
            objConn.Open();
            MySqlCommand objSQLCmd = new MySqlCommand("", objConn);
            objSQLCmd.Parameters.AddWithValue("@heiti", strHeiti);
            objSQLCmd.Parameters.AddWithValue("@athugasemdir", strAthugasemdir);
            objSQLCmd.Parameters.AddWithValue("@hilla", strHilla);
            objSQLCmd.Parameters.AddWithValue("@hillaID", hilluID);
            objSQLCmd.Parameters.AddWithValue("@hver_skráði", strNotandi);
            objSQLCmd.Parameters.AddWithValue("@staða", strStaða);

            // Inserts one afhendingar_vantar row with creator strNotandi and NOW().
            // sækjaVantarSkra later splits the stored hilla text on single spaces into four parts,
            // so the layout of strHilla decides how those columns are filled.
            objSQLCmd.CommandText = @"INSERT INTO `afhendingar_vantar` SET   `athugasemd`=@athugasemdir, `heiti`=@heiti, `hilla`=@hilla, `hillaID`=@hillaID,  `skrað_af`=@hver_skráði, `dags_skrað`=NOW(), `staða`=@staða";

            objSQLCmd.ExecuteNonQuery();
            objConn.Dispose();
            objSQLCmd.Dispose();
        }
        #endregion
    }
}
