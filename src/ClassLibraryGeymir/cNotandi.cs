/*
 * Represents one row of the MySQL `notendur` user table and provides static lookups around it. An
 * instance is loaded by id through sækjaNotanda, edited through its public fields and property
 * setters, and written back by Vista or removed by Eyða. Vista also creates or alters a matching
 * MySQL account on one or two servers. The static field m_VirkurNotandi holds the logged-on user;
 * logon replaces it, and Vista and Eyða read it. Other static helpers query a separate SQL Server
 * registry through connStrThjodskra, and list, count or update `notendur` rows without loading an
 * object. Réttindi and Uppsetningar are ":::"-delimited strings edited by the Réttindi_* and
 * Uppsetningar_* helpers.
 */
using System;
using System.Text;
using System.Data;
using MySql.Data;
using MySql.Data.MySqlClient;
using ClassLibraryGeymir;
using ClassLibraryGeymir.Properties;
using System.Text.RegularExpressions;
using System.Data.SqlClient;
namespace ClassLibraryGeymir
{
    public class cNotandi
    {
        #region properties
        /// <summary>
        /// Institution name kept in step with m_VörslustofnunID: each of the two property setters
        /// assigns both fields together, or clears both.
        /// </summary>
        private string m_Vörslustofnun;
        private DataTable m_dtbHlutverkalisti;
        /// <summary>
        /// Empty while the object holds no stored row. Vista fills it from Kennitala for a new
        /// user, and Eyða does nothing while it is empty.
        /// </summary>
        private string m_strID = "";
        public string Notendanafn = "";
        /// <summary>
        /// Holds the password in the form read from the `lykilorð` column. Vista compares it with
        /// the stored value to decide whether it still needs base64 encoding.
        /// </summary>
        public string Lykilord = "";
        private int m_VörslustofnunID = 0;
        public string Hlutverk = "Gestur";
        /// <summary>
        /// Rights string of the form ":::key1:::key2:::", read and changed by Réttindi_Set,
        /// Réttindi_Exists and Réttindi_Del.
        /// </summary>
        public string Réttindi = "";
        /// <summary>
        /// Settings string of the form ":::key=value:::key2=value2:::", handled by the
        /// Uppsetningar_* methods.
        /// </summary>
        public string Uppsetningar = "";
        public string Nafn = "";
        public string Kennitala = "";
        public string netfang = "";
        public string fyrirtaeki = "";
        public string kt_fyrirtaeki = "";
        public string heimilsfang = "";
        public string simi = "";
        /// <summary>
        /// Starts false here, but hreinsaHlut sets it to true, so a cleared object counts as
        /// active.
        /// </summary>
        public bool Virkur = false;
        public string Athugasemdir = "";
        /// <summary>
        /// Stays null when the column is DBNull; sækjaNotanda maps NULL dates to null instead of
        /// converting them.
        /// </summary>
        private DateTime? m_dtmSíðastaInnskráning = null;
        private string m_strHverSkráði = "";
        private DateTime? m_dtmDagsSkráð = null;
        private string m_strHverBreytti = "";
        private DateTime? m_dtmDagsBreytt = null;
        /// <summary>
        /// Column-name to column-comment table for `notendur`, keyed on `dálkur` so
        /// skilaAthugasemdumDálks can use Rows.Find.
        /// </summary>
        private DataTable m_dtbDálkaComment = null;
        #endregion properties
        /// <summary>
        /// Runs two database queries, one for the role list and one for the column comments, and
        /// leaves every other field at its initializer. The static m_VirkurNotandi initializer
        /// calls this constructor, so the first touch of the type already queries the database.
        /// </summary>
        public cNotandi()
        {
            m_dtbHlutverkalisti = cMisc.sækjaEnum("notendur", "hlutverk");
            m_dtbDálkaComment = sækjaDálkaComments("notendur");
        }

        /// <summary>
        /// After the two lookups, loads the row with id strID. If no row matches, sækjaNotanda
        /// clears the object through hreinsaHlut.
        /// </summary>
        public cNotandi(string strID)
        {
            m_dtbHlutverkalisti = cMisc.sækjaEnum("notendur", "hlutverk");
            m_dtbDálkaComment = sækjaDálkaComments("notendur");
            sækjaNotanda(strID);
        }

        /// <summary>
        /// Read-only from outside; only sækjaNotanda, hreinsaHlut and Vista change the backing
        /// field.
        /// </summary>
        public string ID
        {
            get { return m_strID; }
        }


        #region Þjóðskrá

        /// <summary>
        /// Joins the postal-code table to the registry through the WHERE clause, so a registry row
        /// whose ATPONR has no postal match is dropped. Returns only rows marked ATEINK = 'E' whose
        /// ATKENN equals the given value; a null argument becomes an empty string.
        /// </summary>
        public static DataTable thodSkraEinstaklingur(string strKennitala)
        {
            using SqlConnection cn = new SqlConnection(ClassLibraryGeymir.Properties.Settings.Default.connStrThjodskra);
            cn.Open();
            SqlCommand sql = new SqlCommand("Select ATNAFN as nafn, ATKENN as kennitala, ATHEIM as heimilisfang, ATPONR as pstnr, po.APPOST as stadur from [AMFIL2].[dbo].[AM0005P] po, [AMFIL2].[dbo].[TJODARSYN] th WHERE  po.APPONR = th.ATPONR and ATKENN = @kennitala and ATEINK = 'E'", cn);
            sql.Parameters.AddWithValue("@kennitala", strKennitala ?? "");
            DataTable dt = new DataTable();
            dt.Load(sql.ExecuteReader());
            return dt;
        }

        /// <summary>
        /// Same query and columns as thodSkraEinstaklingur, but for rows marked ATEINK = 'F'.
        /// </summary>
        public static DataTable thodSkraFyrirTaeki(string strKennitala)
        {
            using SqlConnection cn = new SqlConnection(ClassLibraryGeymir.Properties.Settings.Default.connStrThjodskra);
            cn.Open();
            SqlCommand sql = new SqlCommand("Select ATNAFN as nafn, ATKENN as kennitala, ATHEIM as heimilisfang, ATPONR as pstnr, po.APPOST as stadur from [AMFIL2].[dbo].[AM0005P] po, [AMFIL2].[dbo].[TJODARSYN] th WHERE  po.APPONR = th.ATPONR and ATKENN = @kennitala and ATEINK = 'F'", cn);
            sql.Parameters.AddWithValue("@kennitala", strKennitala ?? "");
            DataTable dt = new DataTable();
            dt.Load(sql.ExecuteReader());
            return dt;
        }

        /// <summary>
        /// Every 'F' row with a matching postal code, ordered by ATNAFN; there are no parameters.
        /// </summary>
        public static DataTable thodskraOllFyrirtaeki()
        {
            using SqlConnection cn = new SqlConnection(ClassLibraryGeymir.Properties.Settings.Default.connStrThjodskra);
            cn.Open();
            SqlCommand sql = new SqlCommand("Select ATNAFN as nafn, ATKENN as kennitala, ATHEIM as heimilisfang, ATPONR as pstnr, po.APPOST as stadur from [AMFIL2].[dbo].[AM0005P] po, [AMFIL2].[dbo].[TJODARSYN] th WHERE  po.APPONR = th.ATPONR and ATEINK = 'F' order by ATNAFN", cn);
            DataTable dt = new DataTable();
            dt.Load(sql.ExecuteReader());
            return dt;
        }

        /// <summary>
        /// Reads the registry table alone with no postal join. Rows are therefore not dropped for a
        /// missing postcode, and only three columns come back instead of five.
        /// </summary>
        public static DataTable thodskraAllaEinstaklinga()
        {
            using SqlConnection cn = new SqlConnection(ClassLibraryGeymir.Properties.Settings.Default.connStrThjodskra);
            cn.Open();
            SqlCommand sql = new SqlCommand("Select ATNAFN as nafn, ATKENN as kennitala, ATHEIM as heimilisfang from AMFIL2.dbo.TJODARSYN where ATEINK = 'E' order by ATNAFN", cn);
            DataTable dt = new DataTable();
            dt.Load(sql.ExecuteReader());
            return dt;
        }

        public static DataTable thodskraAllaEinstaklinga(string strStaf)
        {
            using SqlConnection cn = new SqlConnection(ClassLibraryGeymir.Properties.Settings.Default.connStrThjodskra);
            cn.Open();
            string sqlString = "Select ATNAFN as nafn, ATKENN as kennitala, ATHEIM as heimilisfang, ATPONR as pstnr, po.APPOST as stadur from [AMFIL2].[dbo].[AM0005P] po, [AMFIL2].[dbo].[TJODARSYN] th WHERE  po.APPONR = th.ATPONR and ATEINK = 'E' and ATNAFN like @staf + '%' order by ATNAFN";
            SqlCommand sql = new SqlCommand(sqlString, cn);
            sql.Parameters.AddWithValue("@staf", strStaf ?? "");
            DataTable dt = new DataTable();
            dt.Load(sql.ExecuteReader());
            return dt;
        }

        /// <summary>
        /// Searches the MySQL `notendur` table by name prefix instead of the registry. The last two
        /// select items are string literals, so every row carries those constant texts where the
        /// registry queries return postal data. The result is copied out of the DataSet and renamed
        /// "Notendur".
        /// </summary>
        public static DataTable EkkiIthodskraAllaEinstaklinga(string strStaf)
        {
            string sqlString = "SELECT nafn, kennitala, heimilisfang, 'pstnr', 'stadur' FROM `geymsluskrá`.notendur n where nafn like CONCAT(@staf, '%');";
            DataSet ds = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStrengYtri(), sqlString, new MySqlParameter("@staf", strStaf ?? ""));
            DataTable dt = ds.Tables[0].Copy();
            dt.TableName = "Notendur";
            return dt;
        }


        /// <summary>
        /// Like EkkiIthodskraAllaEinstaklinga, but matches and returns `fyrirtæki` and
        /// `kt_fyrirtæki` under the aliases nafn and kennitala.
        /// </summary>
        public static DataTable EkkiIthodskraAllirTengiliðir(string strStaf)
        {
            string sqlString = "SELECT fyrirtæki as nafn, kt_fyrirtæki as kennitala, heimilisfang, 'pstnr', 'stadur' FROM `geymsluskrá`.notendur n where fyrirtæki like CONCAT(@staf, '%');";
            DataSet ds = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStrengYtri(), sqlString, new MySqlParameter("@staf", strStaf ?? ""));
            DataTable dt = ds.Tables[0].Copy();
            dt.TableName = "Notendur";
            return dt;
        }

        /// <summary>
        /// Prefix search like the 'E' overload of thodskraAllaEinstaklinga, restricted to 'F' rows.
        /// </summary>
        public static DataTable thodskraOllFyrirTaeki(string strStaf)
        {
            using SqlConnection cn = new SqlConnection(ClassLibraryGeymir.Properties.Settings.Default.connStrThjodskra);
            cn.Open();
            string sqlString = "Select ATNAFN as nafn, ATKENN as kennitala, ATHEIM as heimilisfang, ATPONR as pstnr, po.APPOST as stadur from [AMFIL2].[dbo].[AM0005P] po, [AMFIL2].[dbo].[TJODARSYN] th WHERE  po.APPONR = th.ATPONR and ATEINK = 'F' and ATNAFN like @staf + '%' order by ATNAFN";

            SqlCommand sql = new SqlCommand(sqlString, cn);
            sql.Parameters.AddWithValue("@staf", strStaf ?? "");
            DataTable dt = new DataTable();
            dt.Load(sql.ExecuteReader());
            return dt;
        }

        #endregion Þjóðskrá

        /// <summary>
        /// The setter checks the id by asking cVörslustofnun.sækjaEinindi for its `opinbert_heiti`.
        /// A non-empty name stores both id and name; an empty result resets the id to 0 and the
        /// name to "". Each assignment is a database round trip.
        /// </summary>
        public int VörslustofnunID
        {
            get { return m_VörslustofnunID; }
            set
            {
                string tmpHeiti = cVörslustofnun.sækjaEinindi(value, "opinbert_heiti");
                if (tmpHeiti != "")
                {
                    m_VörslustofnunID = value;
                    m_Vörslustofnun = tmpHeiti;
                }
                else
                {
                    m_VörslustofnunID = 0;
                    m_Vörslustofnun = "";
                }
            }
        }
        /// <summary>
        /// The setter looks up the id for the given name. When no row matches, ExecuteScalar
        /// returns null and Convert.ToInt32 turns it into 0, so an unknown name resets both fields
        /// to 0 and "".
        /// </summary>
        public string Vörslustofnun
        {
            get { return m_Vörslustofnun; }
            set 
            {
                int tmpVörslustofnunID = Convert.ToInt32(MySqlHelper.ExecuteScalar(cTenging.sækjaTengiStrengYtri(), "select id from `vörslustofnanir` where opinbert_heiti=@heiti", new MySqlParameter("@heiti", value)));
                if (tmpVörslustofnunID != 0)
                {
                    m_VörslustofnunID = tmpVörslustofnunID;
                    m_Vörslustofnun = value;
                }
                else
                {
                    m_VörslustofnunID = 0;
                    m_Vörslustofnun = "";
                }
            }
        }
        public DataTable Hlutverkalisti
        {
            get { return m_dtbHlutverkalisti; }
        }
        #region virkur notandi
        /// <summary>
        /// Logged-on user shared by the whole process. It starts as an empty instance, and logon
        /// replaces it with the instance that called it.
        /// </summary>
        private static cNotandi m_VirkurNotandi = new cNotandi();
        /// <summary>
        /// Creates a new empty instance if the field is null; NotandiTil below returns the field
        /// without that check.
        /// </summary>
        public static cNotandi VirkurNotandi
        {
            get
            {
                if (m_VirkurNotandi == null) m_VirkurNotandi = new cNotandi();
                return m_VirkurNotandi;
            }
        }

        public static cNotandi NotandiTil
        {
            get
            {
                return m_VirkurNotandi;
            }
        }
        #endregion
        /// <summary>
        /// The audit values below are read-only; only sækjaNotanda, hreinsaHlut and Vista assign
        /// them.
        /// </summary>
        public DateTime? SíðastaInnskráning
        {
            get { return m_dtmSíðastaInnskráning; }
        }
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

        #region metods
        /// <summary>
        /// Puts the object back to the defaults for a new user. The Vörslustofnun and
        /// VörslustofnunID setters each query the database, so clearing is not free. netfang,
        /// fyrirtaeki and kt_fyrirtaeki are not reset here and keep their values.
        /// </summary>
        public void hreinsaHlut()
        {
            m_strID = "";
            Notendanafn = "";
            Lykilord = "";
            Vörslustofnun = "";
            VörslustofnunID = 0;
            Hlutverk = "Gestur";
            // A new user starts with these three view rights rather than an empty rights string.
            Réttindi = ":::vörslustofnanir_skoða:::skjalamyndarar_skoða:::skráningar_skoða:::";
            Uppsetningar = "";
            Nafn = "";
            Kennitala = "";
            Virkur = true;
            Athugasemdir = "";
            m_dtmSíðastaInnskráning = null;
            m_strHverSkráði = "";
            m_dtmDagsSkráð = null;
            m_strHverBreytti = "";
            m_dtmDagsBreytt = null;
            heimilsfang = "";
            simi = "";
        }

        /// <summary>
        /// The column name cannot be a parameter, so it is formatted into the SQL with every
        /// backtick doubled, which keeps it inside one quoted identifier. Convert.ToString turns
        /// both a missing row (null) and DBNull into "". Vista relies on that when it compares a
        /// new user's password.
        /// </summary>
        public static string sækjaEinindi(string pID, string pEinindi)
        {
            string sqlString = string.Format("SELECT `{0}` FROM `notendur` WHERE id=@id", pEinindi.Replace("`", "``"));
            string strTemp = Convert.ToString(MySqlHelper.ExecuteScalar(cTenging.sækjaTengiStrengYtri(), sqlString, new MySqlParameter("@id", pID)));
            return strTemp;
        }


        /// <summary>
        /// ExecuteScalar returns the first column of the first row, or null when no row matches.
        /// The result is therefore true if at least one user has this kennitala. The next existence
        /// checks follow the same pattern.
        /// </summary>
        public static Boolean ktTil(string kennitala)
        {
            string strskipun = "SELECT * FROM notendur WHERE kennitala = @kennitala;";
            object o = MySqlHelper.ExecuteScalar(cTenging.sækjaTengiStrengYtri(), strskipun, new MySqlParameter("@kennitala", kennitala));
            if (o == null)
                return false;
            else
                return true;

        }
        public static Boolean notNafnTil(string notnafn)
        {
            string strskipun = "SELECT * FROM notendur WHERE notendanafn = @notnafn;";
            object o = MySqlHelper.ExecuteScalar(cTenging.sækjaTengiStrengYtri(), strskipun, new MySqlParameter("@notnafn", notnafn));
            if (o == null)
                return false;
            else
                return true;

        }

        /// <summary>
        /// Counts usernames that start with the argument: "jon" counts "jon", "jon2" and "jonas". A
        /// null argument becomes "" and counts every row.
        /// </summary>
        public static int fjoldiNotNafnTil(string notnafn)
        {
            string strskipun = "SELECT count(*) FROM notendur WHERE notendanafn like CONCAT(@notnafn, '%');";
            return Convert.ToInt32(MySqlHelper.ExecuteScalar(cTenging.sækjaTengiStrengYtri(), strskipun, new MySqlParameter("@notnafn", notnafn ?? "")));
        }

        public static Boolean ktFyrirtaekitil(string kennitala)
        {
            string strskipun = "SELECT * FROM notendur WHERE kt_fyrirtæki = @kennitala;";
            object o = MySqlHelper.ExecuteScalar(cTenging.sækjaTengiStrengYtri(), strskipun, new MySqlParameter("@kennitala", kennitala));
            if (o == null)
                return false;
            else
                return true;

        }


        /// <summary>
        /// True when any user already has this email.
        /// </summary>
        public static Boolean netfangTil(string netfang)
        {
            string strskipun = "SELECT * FROM notendur WHERE email = @netfang;";
            object o = MySqlHelper.ExecuteScalar(cTenging.sækjaTengiStrengYtri(), strskipun, new MySqlParameter("@netfang", netfang));
            if (o == null)
                return false;
            else
                return true;

        }



        /// <summary>
        /// Same check with the user's own row left out, so saving an existing user with an
        /// unchanged email returns false.
        /// </summary>
        public static Boolean netfangTil(string netfang, string id)
        {
            string strskipun = "SELECT * FROM notendur WHERE email = @netfang and id != @id;";
            object o = MySqlHelper.ExecuteScalar(cTenging.sækjaTengiStrengYtri(), strskipun, new MySqlParameter("@netfang", netfang), new MySqlParameter("@id", id));
            if (o == null)
                return false;
            else
                return true;            
        }

        /// <summary>
        /// Reads one row together with the institution name from a correlated subquery. When no row
        /// matches, ExecuteDataRow gives null and the object is cleared.
        /// </summary>
        public void sækjaNotanda(string strNotendaID)
        {
            string sqlString = "SELECT *, (select `opinbert_heiti` from `vörslustofnanir` where id=n.`vörslustofnun`) as `vörslustofnun_heiti` FROM notendur n WHERE id=@id";
            DataRow DR = MySqlHelper.ExecuteDataRow(cTenging.sækjaTengiStrengYtri(), sqlString, new MySqlParameter("@id", strNotendaID));
            if (DR != null)
            {
                m_strID = Convert.ToString(DR["id"]);
                Notendanafn = Convert.ToString(DR["notendanafn"]);
                Lykilord = Convert.ToString(DR["lykilorð"]);
                // Both setters run in this order and each queries the database. The name setter
                // runs last, so its lookup by name decides the final id and name.
                VörslustofnunID = Convert.ToInt32(DR["vörslustofnun"]);
                Vörslustofnun = Convert.ToString(DR["vörslustofnun_heiti"]);
                Hlutverk = Convert.ToString(DR["hlutverk"]);
                Réttindi = Convert.ToString(DR["réttindi"]);
                Uppsetningar = Convert.ToString(DR["uppsetningar"]);
                Nafn = Convert.ToString(DR["nafn"]);
                Kennitala = Convert.ToString(DR["kennitala"]);
                Virkur = Convert.ToBoolean(DR["virkur"]);
                Athugasemdir = Convert.ToString(DR["athugasemdir"]);
                netfang = Convert.ToString(DR["email"]);
                fyrirtaeki = Convert.ToString(DR["fyrirtæki"]);
                kt_fyrirtaeki = Convert.ToString(DR["kt_fyrirtæki"]);
                heimilsfang = Convert.ToString(DR["heimilisfang"]);
                simi = Convert.ToString(DR["simi"]);

                // Nullable date columns are checked for DBNull first, because Convert.ToDateTime
                // does not accept DBNull.
                if (DR["síðasta_innskráning"] is System.DBNull)
                    m_dtmSíðastaInnskráning = null;
                else 
                    m_dtmSíðastaInnskráning = Convert.ToDateTime(DR["síðasta_innskráning"]);
                m_strHverSkráði = Convert.ToString(DR["hver_skráði"]);
                if (DR["dags_skráð"] is System.DBNull)
                    m_dtmDagsSkráð = null;
                else 
                   m_dtmDagsSkráð = Convert.ToDateTime(DR["dags_skráð"]);
                    
                m_strHverBreytti = Convert.ToString(DR["hver_breytti"]);
                if (DR["dags_breytt"] is System.DBNull)
                    m_dtmDagsBreytt = null;
                else 
                    m_dtmDagsBreytt = Convert.ToDateTime(DR["dags_breytt"]);
            }
            else
            {
                hreinsaHlut();
            }
        }

        /// <summary>
        /// Compares the password with the `lykilorð` column exactly as given and applies no
        /// encoding. Only active users (virkur=1) match.
        /// </summary>
        public void logon(string strNotendaNafn, string strLykilOrd)
        {
            string sqlString = "SELECT id FROM notendur WHERE notendanafn=@notendanafn AND `lykilorð`=@lykilord AND virkur=1";

            // With no match ExecuteScalar returns null, and null != "" is true, so this branch
            // runs. sækjaNotanda(null) then finds no row and clears the object, and
            // skráSíðustuInnskráningu does nothing because m_strID is empty.
            string strTemp = (string)MySqlHelper.ExecuteScalar(cTenging.sækjaTengiStrengYtri(), sqlString, new MySqlParameter("@notendanafn", strNotendaNafn), new MySqlParameter("@lykilord", strLykilOrd));
            if (strTemp != "")
            {
                sækjaNotanda(strTemp);
                skráSíðustuInnskráningu();
            }
            else
            {
                hreinsaHlut();
            }
            // Runs whether or not the credentials matched, so after a failed logon the active user
            // is the cleared instance with role "Gestur".
            m_VirkurNotandi = this;
        }

        /// <summary>
        /// Same check as logon but changes no state. Returns the matching id, or null when nothing
        /// matches.
        /// </summary>
        public static string logonStatic(string strNotendaNafn, string strLykilOrd)
        {
            string sqlString = "SELECT id FROM notendur WHERE notendanafn=@notendanafn AND `lykilorð`=@lykilord AND virkur=1";
            string strTemp = (string)MySqlHelper.ExecuteScalar(cTenging.sækjaTengiStrengYtri(), sqlString, new MySqlParameter("@notendanafn", strNotendaNafn), new MySqlParameter("@lykilord", strLykilOrd));
            return strTemp;
        }

        public static string logonStaticInnra(string strNotendaNafn, string strLykilOrd)
        {
            // Same as logonStatic, but also excludes users whose `vörslustofnun` is 99.
            string sqlString = "SELECT id FROM notendur WHERE notendanafn=@notendanafn AND `lykilorð`=@lykilord AND virkur=1 and vörslustofnun != 99";
            string strTemp = (string)MySqlHelper.ExecuteScalar(cTenging.sækjaTengiStrengYtri(), sqlString, new MySqlParameter("@notendanafn", strNotendaNafn), new MySqlParameter("@lykilord", strLykilOrd));
            return strTemp;
        }

        /// <summary>
        /// Writes the server's NOW() to the database only; m_dtmSíðastaInnskráning in memory keeps
        /// its old value until the row is reloaded.
        /// </summary>
        public void skráSíðustuInnskráningu()
        {
            if (m_strID != "")
            {
                MySqlHelper.ExecuteNonQuery(cTenging.sækjaTengiStrengYtri(), "UPDATE notendur SET `síðasta_innskráning` = NOW() WHERE id=@id", new MySqlParameter("@id", m_strID));
            }
        }

        /// <summary>
        /// Returns null when no user has this id.
        /// </summary>
        public static string sækjaNotandanafn(string ID)
        {
            string sqlString = "SELECT notendanafn FROM notendur WHERE id=@id";
            return (string)MySqlHelper.ExecuteScalar(cTenging.sækjaTengiStrengYtri(), sqlString, new MySqlParameter("@id", ID));
        }

        /// <summary>
        /// Returns the id of another user with the same username, with the given id left out, or
        /// null when there is none.
        /// </summary>
        public static string sækjaIdFromNotendanafn(string strNotendaNafn, string id )
        {
            string sqlString = "SELECT id FROM notendur WHERE notendanafn=@notendanafn and id !=@id";
            return (string)MySqlHelper.ExecuteScalar(cTenging.sækjaTengiStrengYtri(), sqlString, new MySqlParameter("@notendanafn", strNotendaNafn), new MySqlParameter("@id", id));
        }



        /// <summary>
        /// Joins the user to its institution and returns that institution's `auðkenni`, or null
        /// when either row is missing.
        /// </summary>
        public static string sækjaAuðkenniVörslustofnunNotanda(string ID)
        {
            string sqlString = "SELECT v.`auðkenni` FROM `vörslustofnanir` v, notendur n where v.id = n.vörslustofnun and n.id = @id;";
            return (string)MySqlHelper.ExecuteScalar(cTenging.sækjaTengiStrengYtri(), sqlString, new MySqlParameter("@id", ID));

        }

        #region fixa virkni
        /// <summary>
        /// The argument named kennitala is matched against the id column.
        /// </summary>
        public static void virkjaNotanda(string kennitala)
        {
            string sqlString = "UPDATE notendur SET virkur = 1 WHERE id = @id;";
            MySqlHelper.ExecuteNonQuery(cTenging.sækjaTengiStrengYtri(), sqlString, new MySqlParameter("@id", kennitala));
        }

        /// <summary>
        /// Stores strStillingar in `stillingarPantanir` for the row whose id equals the kennitala
        /// argument.
        /// </summary>
        public static void uppFæraStillingarPöntun(string kennitala, string strStillingar)
        {
            string sqlString = "UPDATE notendur SET stillingarPantanir = @stillingar WHERE id = @id;";
            MySqlHelper.ExecuteNonQuery(cTenging.sækjaTengiStrengYtri(), sqlString, new MySqlParameter("@stillingar", strStillingar), new MySqlParameter("@id", kennitala));
        }

        /// <summary>
        /// The integer is formatted straight into the SQL, so whatever value is passed (0, 1 or any
        /// other int) is written to `virkur`.
        /// </summary>
        public static void merkjaNotandaVirkanOvirkan(string kennitala,int iVirkur)
        {
            
            string sqlString = string.Format("UPDATE notendur SET virkur = {0} WHERE id = @id;", iVirkur);
            MySqlHelper.ExecuteNonQuery(cTenging.sækjaTengiStrengYtri(), sqlString, new MySqlParameter("@id", kennitala));
        }
        #endregion fixa virkni

        /// <summary>
        /// Converts the string to UTF-8 bytes, then to base64; for example "abc" gives "YWJj".
        /// Vista stores passwords and builds account statements with this encoding.
        /// </summary>
        public string base64Encode(string data)
        {
            try
            {
                byte[] encData_byte = new byte[data.Length];
                // GetBytes returns its own array, so the array allocated on the line above is
                // replaced.
                encData_byte = System.Text.Encoding.UTF8.GetBytes(data);
                string encodedData = Convert.ToBase64String(encData_byte);
                return encodedData;
            }
            catch (Exception ex)
            {
                // Any failure, including a NullReferenceException for null data, is rethrown as a
                // plain Exception. The original message is appended with no separator and the
                // inner exception is not attached.
                throw new Exception("Error in base64Encode" + ex.Message);
            }
        }
        /// <summary>
        /// Reverses base64Encode: base64 text to bytes, then bytes to a UTF-8 string. Invalid
        /// base64 raises a FormatException, which is wrapped like in base64Encode.
        /// </summary>
        public string base64Decode(string data)
        {
            try
            {
                System.Text.UTF8Encoding encoder = new System.Text.UTF8Encoding();
                System.Text.Decoder utf8Decode = encoder.GetDecoder();

                byte[] todecode_byte = Convert.FromBase64String(data);
                // The char count is needed first to size the output buffer for GetChars. The
                // default UTF8Encoding decoder replaces invalid byte sequences instead of
                // throwing.
                int charCount = utf8Decode.GetCharCount(todecode_byte, 0, todecode_byte.Length);
                char[] decoded_char = new char[charCount];
                utf8Decode.GetChars(todecode_byte, 0, todecode_byte.Length, decoded_char, 0);
                string result = new String(decoded_char);
                return result;
            }
            catch (Exception ex)
            {
                throw new Exception("Error in base64Decode" + ex.Message);
            }
        }

        /// <summary>
        /// Saves the object to `notendur` on the connStrVef server. If the institution has a
        /// settings row, account statements are also run on a second server. strNotandi is recorded
        /// as the editor, and as the creator when none is set yet. The stored row is reloaded as
        /// tmpNotandi to choose between INSERT and UPDATE and to see whether the password changed.
        /// </summary>
        public void Vista(string strNotandi)
        {
            string strSQL = "";
            using MySqlConnection varExtCn = new MySqlConnection(ClassLibraryGeymir.Properties.Settings.Default.connStrVef);
            DataTable slstat;
            // The settings row belongs to the logged-on user's institution, except for the user
            // named "admin", who uses this object's institution.
            if (VirkurNotandi.Notendanafn != "admin")
            {
                slstat = cVörslustofnun.sækjaVörslustofnunStillingar(VirkurNotandi.VörslustofnunID);
            }
            else
            {
                slstat = cVörslustofnun.sækjaVörslustofnunStillingar(VörslustofnunID);
            }
            MySqlConnection ConExtServ = null;
            MySqlCommand servercmd = null;
            string extservstr = string.Empty;
            // Only when a settings row exists is a second connection built, from its server value
            // and the base64-decoded pass value. All later servercmd calls are skipped while
            // servercmd is null.
            if(slstat.Rows.Count != 0)
            {
                
                extservstr = "server=" + slstat.Rows[0]["server"].ToString() + ";user id=root;Password=" + base64Decode(slstat.Rows[0]["pass"].ToString()) + ";persist security info=True;database=geymsluskrá;allow user variables=True;character set=utf8";
                ConExtServ = new MySqlConnection(extservstr);
                servercmd = new MySqlCommand(strSQL, ConExtServ);
                ConExtServ.Open();
            }


            varExtCn.Open();
            MySqlCommand externalcmd = new MySqlCommand(strSQL, varExtCn);

            // A kennitala such as "123456-7890" becomes "1234567890". Values that do not match the
            // pattern are stored as they are.
            if (Regex.IsMatch(Kennitala, @"^\d{6}-?\d{4}$"))
                Kennitala = Regex.Replace(Kennitala, "-", "");
            // A new user's id is the normalised kennitala, so the kennitala must be set before the
            // first save.
            if (m_strID == "") m_strID = Kennitala;
            if (Regex.IsMatch(kt_fyrirtaeki, @"^\d{6}-?\d{4}$"))
                kt_fyrirtaeki = Regex.Replace(kt_fyrirtaeki, "-", "");
        
            externalcmd.Parameters.AddWithValue("@id", m_strID);
            externalcmd.Parameters.AddWithValue("@notendanafn", Notendanafn);
            // If Lykilord equals the stored value, it is already encoded and is passed through
            // unchanged. Otherwise it is encoded: a new "pass" becomes "cGFzcw==". For a new user
            // the stored value is "", so any non-empty password is encoded.
            externalcmd.Parameters.AddWithValue("@lykilorð", Lykilord == sækjaEinindi(m_strID, "lykilorð") ? Lykilord : base64Encode(Lykilord));
            externalcmd.Parameters.AddWithValue("@vörslustofnun", VörslustofnunID);
            externalcmd.Parameters.AddWithValue("@hlutverk", Hlutverk);
            externalcmd.Parameters.AddWithValue("@réttindi", Réttindi);
            externalcmd.Parameters.AddWithValue("@uppsetningar", Uppsetningar);
            externalcmd.Parameters.AddWithValue("@nafn", Nafn);
            externalcmd.Parameters.AddWithValue("@kennitala", Kennitala);
            externalcmd.Parameters.AddWithValue("@virkur", Virkur);
            externalcmd.Parameters.AddWithValue("@athugasemdir", Athugasemdir);
            externalcmd.Parameters.AddWithValue("@síðasta_innskráning", m_dtmSíðastaInnskráning);
            externalcmd.Parameters.AddWithValue("@email", netfang);
            externalcmd.Parameters.AddWithValue("@fyrirtæki", fyrirtaeki);
            externalcmd.Parameters.AddWithValue("@kt_fyrirtæki", kt_fyrirtaeki);
            externalcmd.Parameters.AddWithValue("@heimilisfang", heimilsfang);
            externalcmd.Parameters.AddWithValue("@simi", simi);
            // Creator and creation time are set only on the first save. The editor is overwritten
            // on every save, but m_dtmDagsBreytt in memory is not updated.
            if (m_strHverSkráði == "")
            {
                m_strHverSkráði = strNotandi;
                m_dtmDagsSkráð = DateTime.Now;
            }
            externalcmd.Parameters.AddWithValue("@hver_skráði", m_strHverSkráði);
            externalcmd.Parameters.AddWithValue("@dags_skráð", m_dtmDagsSkráð);
            m_strHverBreytti = strNotandi;
            externalcmd.Parameters.AddWithValue("@hver_breytti", m_strHverBreytti);

            // Reloads the row for the current ID. An empty ID on the reloaded object means the row
            // does not exist yet.
            cNotandi tmpNotandi = new cNotandi(ID);

            // Account statements run only for a new user or a changed password. Loading a user
            // whose stored password is "cGFzcw==" and saving it unchanged skips this whole block.
            if (tmpNotandi.Lykilord != this.Lykilord || tmpNotandi.ID == string.Empty)
            {
                // The username is escaped before it goes inside single quotes. The password goes
                // in base64 form, whose alphabet has no quote character.
                string strNotendanafn = MySqlHelper.EscapeString(this.Notendanafn ?? "");
                if (tmpNotandi.ID == string.Empty)
                {
                    externalcmd.CommandText = string.Format("CREATE USER '{0}'@'%' IDENTIFIED BY '{1}'", strNotendanafn, base64Encode(this.Lykilord));
                    externalcmd.ExecuteNonQuery();
                        if (servercmd != null)
                        {
                        servercmd.CommandText = string.Format("CREATE USER '{0}'@'%' IDENTIFIED BY '{1}'", strNotendanafn, base64Encode(this.Lykilord));
                        servercmd.ExecuteNonQuery();
                        }
                }
                else if(tmpNotandi.Lykilord != base64Encode(this.Lykilord))
                {
                    // The format arguments are in reverse order here: {1} is the username and {0}
                    // the encoded password.
                    externalcmd.CommandText = string.Format("ALTER USER '{1}'@'%' IDENTIFIED BY '{0}'", this.base64Encode(this.Lykilord), strNotendanafn);
                    externalcmd.ExecuteNonQuery();
                        if (servercmd != null)
                        {
                        servercmd.CommandText = string.Format("ALTER USER '{1}'@'%' IDENTIFIED BY '{0}'", this.base64Encode(this.Lykilord), strNotendanafn);
                        servercmd.ExecuteNonQuery();
                        }
                }
                // Runs after CREATE or ALTER and grants every privilege on `geymsluskrá`, on the
                // main server and the mirror when there is one.
                externalcmd.CommandText = string.Format("GRANT ALL PRIVILEGES ON geymsluskrá.* TO '{0}'@'%' IDENTIFIED BY '{1}';", strNotendanafn, this.base64Encode(this.Lykilord));
                externalcmd.ExecuteNonQuery();
                    if (servercmd != null)
                    {
                    servercmd.CommandText = string.Format("GRANT ALL PRIVILEGES ON geymsluskrá.* TO '{0}'@'%' IDENTIFIED BY '{1}';", strNotendanafn, this.base64Encode(this.Lykilord));
                    servercmd.ExecuteNonQuery();
                    }

            }

            // The account statements above have already run by the time the row itself is inserted
            // or updated.
            if (tmpNotandi.ID == string.Empty)//INSERT
            {
                externalcmd.CommandText = "INSERT INTO notendur SET id=@id, notendanafn=@notendanafn, `lykilorð`=@lykilorð, `vörslustofnun`=@vörslustofnun, hlutverk=@hlutverk, `réttindi`=@réttindi, `uppsetningar`=@uppsetningar, `nafn`=@nafn, `kennitala`=@kennitala, `virkur`=@virkur, `athugasemdir`=@athugasemdir, `síðasta_innskráning`=@síðasta_innskráning, `hver_skráði`=@hver_skráði, `dags_skráð`=NOW(), hver_breytti=@hver_breytti, `email`=@email, `fyrirtæki`=@fyrirtæki, `kt_fyrirtæki`=@kt_fyrirtæki, `heimilisfang`=@heimilisfang, `simi`=@simi";
            }
            else//UPDATE
            {
                // The UPDATE leaves notendanafn, `síðasta_innskráning`, `hver_skráði` and
                // `dags_skráð` as they are in the database.
                externalcmd.CommandText = "UPDATE notendur set `lykilorð`=@lykilorð, `vörslustofnun`=@vörslustofnun, hlutverk=@hlutverk, `réttindi`=@réttindi, `uppsetningar`=@uppsetningar, `nafn`=@nafn, `kennitala`=@kennitala, `virkur`=@virkur, `athugasemdir`=@athugasemdir,  `hver_breytti`=@hver_breytti, `dags_breytt`=NOW(),  `email`=@email, `fyrirtæki`=@fyrirtæki, `heimilisfang`=@heimilisfang, `simi`=@simi,`kt_fyrirtæki`=@kt_fyrirtæki where id = @id ;";
            }

            externalcmd.ExecuteNonQuery();
            varExtCn.Dispose();
            externalcmd.Dispose();
            // The second connection and its command exist only when slstat had rows, so they are
            // disposed under the same test.
            if(slstat.Rows.Count != 0)
            {
                ConExtServ.Dispose();
                servercmd.Dispose();
            }
        }


        /// ''' Eyðir notenda ef notandi er ekki tekin fram í öðrum töflum
        public string Eyða()
        {
            // Counts references to this id in the audit columns of eight tables through the Ytri
            // connection string and of two tables through sækjaTengiStreng. It deletes only when
            // every count is zero and the user is not the logged-on user; otherwise it returns an
            // explanation. On success it returns "" or the message from cKarfa.eyðaKörfu.
            string strMsg = "";

            //notandi má ekki vera tekin fram í neinum öðrum töflum
            int iVörslustofnunFrum = Convert.ToInt32(MySqlHelper.ExecuteScalar(cTenging.sækjaTengiStrengYtri(), "SELECT COUNT(*) FROM `vörslustofnanir` WHERE `hver_skráði` = @id OR `hver_breytti` = @id", new MySqlParameter("@id", m_strID)));
            int iSkjalamyndirFrum = Convert.ToInt32(MySqlHelper.ExecuteScalar(cTenging.sækjaTengiStrengYtri(), "SELECT COUNT(*) FROM `skjalamyndarar` WHERE `hver_skráði` = @id OR `hver_breytti` = @id", new MySqlParameter("@id", m_strID)));
            int iSkjalamyndTengsl = Convert.ToInt32(MySqlHelper.ExecuteScalar(cTenging.sækjaTengiStrengYtri(), "SELECT COUNT(*) FROM `skjalamyndari_tengs` WHERE `hver_skráði` = @id OR `hver_breytti` = @id", new MySqlParameter("@id", m_strID)));
            int iSkráningarVeffrum = Convert.ToInt32(MySqlHelper.ExecuteScalar(cTenging.sækjaTengiStrengYtri(), "SELECT COUNT(*) FROM `skráningar` WHERE `hver_skráði` = @id OR `hver_breytti` = @id", new MySqlParameter("@id", m_strID)));
            int iSkráningarutlán = Convert.ToInt32(MySqlHelper.ExecuteScalar(cTenging.sækjaTengiStrengYtri(), "SELECT COUNT(*) FROM `útlán` WHERE `hver_skráði` = @id OR `hver_breytti` = @id", new MySqlParameter("@id", m_strID)));
            int iLantakendur = Convert.ToInt32(MySqlHelper.ExecuteScalar(cTenging.sækjaTengiStrengYtri(), "SELECT COUNT(*) FROM `lántakendur` WHERE `hver_skráði` = @id OR `hver_breytti` = @id", new MySqlParameter("@id", m_strID)));
            int iStadsetningar = Convert.ToInt32(MySqlHelper.ExecuteScalar(cTenging.sækjaTengiStrengYtri(), "SELECT COUNT(*) FROM `staðsetningar` WHERE `hver_skráði` = @id OR `hver_breytti` = @id", new MySqlParameter("@id", m_strID)));
            int iNotendur = Convert.ToInt32(MySqlHelper.ExecuteScalar(cTenging.sækjaTengiStrengYtri(), "SELECT COUNT(*) FROM `notendur` WHERE `hver_skráði` = @id OR `hver_breytti` = @id", new MySqlParameter("@id", m_strID)));


            // These two counts come from the database reached through sækjaTengiStreng, not the
            // Ytri one.
            int iSkráningar = Convert.ToInt32(MySqlHelper.ExecuteScalar(cTenging.sækjaTengiStreng(), "SELECT COUNT(*) FROM `skráningar` WHERE `hver_skráði` = @id OR `hver_breytti` = @id", new MySqlParameter("@id", m_strID)));
            int iStadsetningarInn = Convert.ToInt32(MySqlHelper.ExecuteScalar(cTenging.sækjaTengiStreng(), "SELECT COUNT(*) FROM `staðsetningar` WHERE `hver_skráði` = @id OR `hver_breytti` = @id", new MySqlParameter("@id", m_strID)));

            // The útlán, lántakendur and inner staðsetningar counts block deletion but add no line
            // to the message below. With an empty m_strID the last test is false, and neither
            // branch runs.
            if (iSkráningar > 0 || iStadsetningarInn > 0 || 
                iVörslustofnunFrum > 0 ||
                iSkjalamyndirFrum > 0 ||
                iSkjalamyndTengsl > 0 ||
                iSkráningarVeffrum > 0 ||
                iSkráningarutlán > 0 ||
                iLantakendur > 0 ||
                iStadsetningar > 0 ||
                iNotendur > 0 ||
                (m_strID != "" && m_strID == VirkurNotandi.ID))
            {
                strMsg = string.Format("Ekki er hægt að eyða '{0}' þar sem notandinn er tekin fram í eftirfarandi töflum:\n", Nafn);
                strMsg += (iVörslustofnunFrum > 0 ? string.Format("Vörslustofnanir : í {0} færslum\n", iVörslustofnunFrum) : "");
                strMsg += (iSkjalamyndirFrum > 0 ? string.Format("Skjalamyndarar : í {0} færslum\n", iSkjalamyndirFrum) : "");
                strMsg += (iSkráningar > 0 ? string.Format("Skráningar innri grunnur : í {0} færslum\n", iSkráningar) : "");
                strMsg += (iSkráningarVeffrum > 0 ? string.Format("Skráningar vefur : í {0} færslum\n", iSkráningarVeffrum) : "");
                strMsg += (iStadsetningar > 0 ? string.Format("Staðsetningaskrá : í {0} færslum\n", iStadsetningar) : "");
                strMsg += (iSkjalamyndTengsl > 0 ? string.Format("SkjalamyndararTengsl : í {0} færslum\n", iSkjalamyndTengsl) : "");
                strMsg += (iNotendur > 0 ? string.Format("Notendur : í {0} færslum\n", iNotendur) : "");
                // Adds the note about the user's own account to the message.
                if (m_strID == VirkurNotandi.ID)
                {
                    strMsg += "Ekki hægt að eyða eigin notendaaðgangi\n";
                }
                strMsg += "Aðeins hægt að gera notanda óvirkan eða biðja yfirumsjón að fjarlægja\n";
                // Drops only the final newline, so the message does not end with a blank line.
                strMsg = Regex.Replace(strMsg, @"\n$", "");
            }
            else if(m_strID != "")
            {
                // Reads the username and institution from the stored row rather than from the
                // possibly edited fields in memory.
                cNotandi tmpNotandi = new cNotandi(m_strID);
                string tmpNot = tmpNotandi.Notendanafn;
                int tmpVorslustofnunID = tmpNotandi.VörslustofnunID;
                // A non-empty message from cKarfa.eyðaKörfu stops the deletion before any row or
                // account is removed.
                strMsg += cKarfa.eyðaKörfu(m_strID);
                if (strMsg != "") return strMsg;
                // Deletes the row, drops the MySQL account on the Ytri server, then reloads
                // privileges.
                MySqlHelper.ExecuteNonQuery(cTenging.sækjaTengiStrengYtri(), "DELETE FROM notendur where id=@id", new MySqlParameter("@id", m_strID));
                MySqlHelper.ExecuteNonQuery(cTenging.sækjaTengiStrengYtri(), string.Format("Drop user '{0}'", MySqlHelper.EscapeString(tmpNot)));
                MySqlHelper.ExecuteNonQuery(cTenging.sækjaTengiStrengYtri(), string.Format("FLUSH PRIVILEGES;"));
                // Except for users whose institution is 99, the account is also dropped on the
                // sækjaTengiStreng server. "if exists" keeps this from failing when no such
                // account is there.
                if (tmpVorslustofnunID != 99)
                {
                    MySqlHelper.ExecuteNonQuery(cTenging.sækjaTengiStreng(), string.Format("Drop user if exists '{0}'", MySqlHelper.EscapeString(tmpNot)));
                    MySqlHelper.ExecuteNonQuery(cTenging.sækjaTengiStreng(), string.Format("FLUSH PRIVILEGES;"));
                }
                hreinsaHlut();
            }
            return strMsg;
        }


        #region lokið
        /// <summary>
        /// strKey is used inside a regular expression, so characters such as . or + in a key act as
        /// pattern syntax. A key already present leaves the string unchanged. A non-empty string
        /// relies on its trailing ":::", so ":::a:::" with "b" becomes ":::a:::b:::"; an empty
        /// string becomes ":::b:::".
        /// </summary>
        public void Réttindi_Set(string strKey)
        {
            if (System.Text.RegularExpressions.Regex.IsMatch(Réttindi, string.Format(":::{0}:::", strKey)))
            {
            }
            else if (Réttindi != "")
            {
                Réttindi = Réttindi + strKey + ":::";
            }
            else
            {
                Réttindi = ":::" + strKey + ":::";
            }
        }
        /// <summary>
        /// True only when the key appears between two ":::" markers.
        /// </summary>
        public Boolean Réttindi_Exists(string strKey)
        {
            if (System.Text.RegularExpressions.Regex.IsMatch(Réttindi, string.Format(":::{0}:::", strKey)))
                return true;
            else
                return false;
        }
        /// <summary>
        /// Deleting a from ":::a:::b:::" gives ":::b:::". Deleting the only key leaves ":::", which
        /// is then turned into "".
        /// </summary>
        public void Réttindi_Del(string strKey)
        {
            Réttindi = System.Text.RegularExpressions.Regex.Replace(Réttindi, string.Format(":::{0}:::", strKey), ":::");
            if (Réttindi == ":::") Réttindi = "";
        }
        /// <summary>
        /// Values must not contain ':', since the pattern [^:]+ stops at the first colon. Setting
        /// "a" to "2" in ":::a=1:::" gives ":::a=2:::". Setting "b" to "3" appends and gives
        /// ":::a=1:::b=3:::". An empty value is written but never matched by the pattern
        /// afterwards.
        /// </summary>
        public void Uppsetningar_Set(string strKey, string strVal)
        {
            if (System.Text.RegularExpressions.Regex.IsMatch(Uppsetningar, string.Format(":::{0}=[^:]+:::", strKey)))
            {
                Uppsetningar = System.Text.RegularExpressions.Regex.Replace(Uppsetningar, string.Format(":::{0}=[^:]+:::", strKey), string.Format(":::{0}={1}:::", strKey, strVal));
            }
            else if (Uppsetningar != "")
            {
                Uppsetningar = Uppsetningar + string.Format("{0}={1}:::", strKey, strVal);
            }
            else
            {
                Uppsetningar = string.Format(":::{0}={1}:::", strKey, strVal);
            }
        }
        /// <summary>
        /// Returns the value between "key=" and the next ":::", or "" when the key is absent or its
        /// value is empty.
        /// </summary>
        public string Uppsetningar_Get(string strKey)
        {
            if (System.Text.RegularExpressions.Regex.IsMatch(Uppsetningar, string.Format(":::{0}=[^:]+:::", strKey)))
            {
                return System.Text.RegularExpressions.Regex.Match(Uppsetningar, string.Format(":::{0}=([^:]+):::", strKey)).Groups[1].Value;
            }

            return "";
        }
        /// <summary>
        /// Works like Réttindi_Del: the entry collapses to ":::", and a string with nothing left
        /// becomes "".
        /// </summary>
        public void Uppsetningar_Del(string strKey)
        {
            Uppsetningar = System.Text.RegularExpressions.Regex.Replace(Uppsetningar, string.Format(":::{0}=([^:]+):::", strKey), ":::");
            if (Uppsetningar == ":::") Uppsetningar = "";
        }
        
        #endregion lokið

        /// <summary>
        /// A value above 0 limits the list to that institution; 0 or a negative value lists every
        /// user. The institution id is replaced by its name, and virkur is shown as 'Já' or 'Nei'.
        /// </summary>
        public static DataTable sækjaNotendalista(int iVörslustofnun)
        {
            string sqlString;
            sqlString =string.Format("SELECT id, (select `opinbert_heiti` from `vörslustofnanir` where id=n.`vörslustofnun`) as `vörslustofnun`, notendanafn, nafn, kennitala, hlutverk, if(virkur=1, 'Já', 'Nei') as virkur, `síðasta_innskráning`, `dags_skráð`, email, heimilisfang, simi FROM `notendur` n\n");
            if (iVörslustofnun > 0)
                sqlString += string.Format("WHERE `vörslustofnun` = {0}\n", iVörslustofnun);
            sqlString += "ORDER BY `nafn`";
            DataSet ds = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStrengYtri(), sqlString);
            DataTable dt = ds.Tables[0].Copy();
            dt.TableName = "Notendur";
            return dt;
        }

        /// <summary>
        /// Same columns and order as sækjaNotendalista, with no institution filter.
        /// </summary>
        public static DataTable sækjaNotendalistaAllt()
        {
            string sqlString;
            sqlString = string.Format("SELECT id, (select `opinbert_heiti` from `vörslustofnanir` where id=n.`vörslustofnun`) as `vörslustofnun`, notendanafn, nafn, kennitala, hlutverk, if(virkur=1, 'Já', 'Nei') as virkur, `síðasta_innskráning`, `dags_skráð`, email, heimilisfang, simi FROM `notendur` n\n");
            sqlString += "ORDER BY `nafn`";
            DataSet ds = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStrengYtri(), sqlString);
            DataTable dt = ds.Tables[0].Copy();
            dt.TableName = "Notendur";
            return dt;
        }

        /// <summary>
        /// Distinct name, kennitala and address of users whose role is 'Skjalamyndari', ordered by
        /// name.
        /// </summary>
        public static DataTable sækjaTengiliðsLista()
        {
            string sqlString;
            sqlString = string.Format("SELECT distinct nafn, kennitala, heimilisfang FROM `geymsluskrá`.notendur n where hlutverk = 'Skjalamyndari' ");
            sqlString += "ORDER BY `nafn`";
            DataSet ds = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStrengYtri(), sqlString);
            DataTable dt = ds.Tables[0].Copy();
            dt.TableName = "Notendur";
            return dt;
        }

        /// <summary>
        /// Returns every postcode row, although the table is named "Notendur" like the other lists.
        /// </summary>
        public static DataTable sækjaPostnumer()
        {
            string sqlString;
            sqlString = string.Format("SELECT * FROM `geymsluskrá`.postnumer p");
            DataSet ds = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStrengYtri(), sqlString);
            DataTable dt = ds.Tables[0].Copy();
            dt.TableName = "Notendur";
            return dt;
        }

        /// <summary>
        /// Lists active users apart from one fixed id, and builds one parenthesised OR group for
        /// the requested role groups. The base string has no "(", so the first matching keyword
        /// opens the group with AND and later ones add OR. "Gestur,Skjalamyndari" gives AND
        /// (hlutverk = 'Gestur' or hlutverk = 'Skjalamyndari'). A string with none of the three
        /// keywords applies no role filter.
        /// </summary>
        public static DataTable sækjaNotendalistaVirkaAlltFyrirPontun(string strHlutverk)
        {
            string sqlString;
            sqlString = string.Format("SELECT nafn, id, kennitala, hlutverk,  `síðasta_innskráning`, fyrirtæki, kt_fyrirtæki  FROM `notendur` where virkur = 1 and id != '0101010101'");
            if (strHlutverk.Contains("Gestur"))
            {
                if (sqlString.Contains("("))
                {
                    sqlString += " OR hlutverk = 'Gestur' ";
                }
                else
                {
                    sqlString += " AND (hlutverk = 'Gestur' ";
                }
            }
            if (strHlutverk.Contains("Starfsmenn"))
            {
                if (sqlString.Contains("("))
                {
                    sqlString += " OR hlutverk = 'Umsjónarmaður' OR hlutverk = 'Afgreiðsla' OR hlutverk = 'Skjalavörður' OR hlutverk = 'Ljósmyndari' OR hlutverk = 'Viðgerðarstofa' ";
                }
                else
                {
                    sqlString += " AND (hlutverk = 'Umsjónarmaður' OR hlutverk = 'Afgreiðsla' OR hlutverk = 'Skjalavörður' OR hlutverk = 'Ljósmyndari' OR hlutverk = 'Viðgerðarstofa' ";
                }
            }
            if (strHlutverk.Contains("Skjalamyndari"))
            {
                if (sqlString.Contains("("))
                {
                    sqlString += " or hlutverk = 'Skjalamyndari' ";
                }
                else
                {
                    sqlString += " AND (hlutverk = 'Skjalamyndari' ";
                }
            }

            // Closes the group only when one of the keywords opened it.
            if (sqlString.Contains("("))
            {
                sqlString += ")";
            }
            sqlString += " ORDER BY `nafn`";
            DataSet ds = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStrengYtri(), sqlString);
            DataTable dt = ds.Tables[0].Copy();
            dt.TableName = "Notendur";
            return dt;
        }

        /// <summary>
        /// Reads distinct names and user ids from `karfa` through the sækjaTengiStrengInnra
        /// connection, called with a fixed argument.
        /// </summary>
        public static DataTable sækjaNotendalistaPantadInnraAllt()
        {

            string sqlString;
            sqlString = string.Format("SELECT distinct nafn, notandi as id FROM karfa k order by nafn;");
            DataSet ds = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStrengInnra("0101302989"), sqlString);
            DataTable dt = ds.Tables[0].Copy();
            dt.TableName = "Notendur";
            return dt;
        }

        /// <summary>
        /// þessi notendur eru notendur sem fá úthlutað kennitölu sem er
        /// ekki alvöru kennitala heldur td. 0000000001 og síðan skrá aðilann í athugasemdir
        /// og þannig getum við nálgast virka notendur sem eru ekki bara notendanafn og lykilorð heldur eitthvað meira
        /// Formúlan: sækja hæstu kennitölu sem byrjar á 0 og hækka svo um +1
        /// </summary>
        public static int sækjaFjöldaEkkiKennitala()
        {
            int retVal = 0;
            // Takes a 10-character number out of each id that starts with 000 or contains -000. A
            // 13-character id gives its first 10 characters; any other length gives characters 12
            // to 21, so "xxxxxxxxxx-0000000005" gives 5. MAX compares these equal-length digit
            // strings before the cast, and with no match IFNULL returns 0. The result is the
            // highest number found; nothing is added to it here.
            retVal = Convert.ToInt32(MySqlHelper.ExecuteScalar(cTenging.sækjaTengiStrengYtri(), "SELECT IFNULL(cast(max(case length(id) when '13' then substring(id, 1,10) else substring(id, 12,10) end) as UNSIGNED),0) as nr FROM `geymsluskrá`.notendur n where id like '000%' or id like '%-000%';"));
            return retVal;
        }


        /// <summary>
        /// Reads the column comments of a table in the `geymsluskrá` schema. When
        /// cMisc.tengingYtri() is false it uses connStrYtri. When it is true, or connStrYtri is
        /// empty, it uses connStrVef.
        /// </summary>
        private DataTable sækjaDálkaComments(string strTöfluheiti)
        {
            bool bolYtri = cMisc.tengingYtri();
            string geymsluStreng = string.Empty;
            if (!bolYtri)
            {
                geymsluStreng = ClassLibraryGeymir.Properties.Settings.Default.connStrYtri;
            }
            DataSet ds = new DataSet();

            if(geymsluStreng == string.Empty)
            { ds = MySqlHelper.ExecuteDataset(Settings.Default.connStrVef, "select COLUMN_NAME as `dálkur`, COLUMN_COMMENT as athugasemdir from information_schema.COLUMNS where TABLE_SCHEMA='geymsluskrá' and TABLE_NAME=@tafla", new MySqlParameter("@tafla", strTöfluheiti)); }
            else
            { ds = MySqlHelper.ExecuteDataset(geymsluStreng, "select COLUMN_NAME as `dálkur`, COLUMN_COMMENT as athugasemdir from information_schema.COLUMNS where TABLE_SCHEMA='geymsluskrá' and TABLE_NAME=@tafla", new MySqlParameter("@tafla", strTöfluheiti)); }
            ds.Tables[0].TableName = "Athugasemdir";
            // The primary key on `dálkur` is what lets skilaAthugasemdumDálks call Rows.Find by
            // column name.
            ds.Tables[0].PrimaryKey = new DataColumn[] { ds.Tables[0].Columns["dálkur"] };
            return ds.Tables[0].Copy();
        }

        /// <summary>
        /// Returns the comment for the column, or "" for a name that is not in the table.
        /// </summary>
        public string skilaAthugasemdumDálks(string strDálkur)
        {
            if (m_dtbDálkaComment.Rows.Find(strDálkur) != null)
                return m_dtbDálkaComment.Rows.Find(strDálkur)["athugasemdir"].ToString();
            return "";
        }
        #region pantanir NEW

        /// <summary>
        /// The institution id is formatted into the SQL as an integer, and all matching ids are
        /// returned without ordering.
        /// </summary>
        public static DataTable sækjaIdListaFyrirVörslustofnun(int iVörslustofnun)
        {
            DataSet ds = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStrengYtri(), string.Format("SELECT id FROM `notendur` WHERE `vörslustofnun`={0}", iVörslustofnun));
            return ds.Tables[0].Copy();
        }

        /// <summary>
        /// Same filter as sækjaIdListaFyrirVörslustofnun, returning names in alphabetical order.
        /// </summary>
        public static DataTable sækjaNafnListaFyrirVörslustofnun(int iVörslustofnun)
        {
            DataSet ds = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStrengYtri(), string.Format("SELECT nafn FROM `notendur` WHERE `vörslustofnun`={0} order by nafn", iVörslustofnun));
            return ds.Tables[0].Copy();
        }

        /// <summary>
        /// Returns the `stillingarPantanir` text for the user id, or null when no such user exists.
        /// </summary>
        public static string sækjaStillingarDalkaPöntun(string strNotandi)
        {
            string strRetVal = string.Empty;
            string sqlString = "SELECT stillingarPantanir FROM `geymsluskrá`.notendur n where id = @id;";
            strRetVal = (string)MySqlHelper.ExecuteScalar(cTenging.sækjaTengiStrengYtri(), sqlString, new MySqlParameter("@id", strNotandi));

            return strRetVal;
        }
        #endregion pantanir NEW
        #endregion metods
    }
}
