/*
 * Reads and deletes rows of the MySQL table skráningar, where each row points to its parent
 * through tilheyrir_skráningu and carries a level in upplýsingastig. Every method builds SQL text
 * and runs it through MySqlHelper on one of several connection strings:
 * cTenging.sækjaTengiStreng(), cTenging.sækjaTengiStrengInnra for a given user,
 * cTenging.sækjaTengiStrengYtri(), or the connStrVef setting. Table results are copied out of the
 * returned DataSet, and most are renamed "Skráningar" and share the core columns id, auðkenni,
 * heiti, tímabil, staðsetning and upplýsingastig. The hierarchy is walked in two ways: by parent
 * links using fixed-depth self-joins, or by treating auðkenni as a prefix matched with LIKE.
 * Scalar lookups turn a missing row into 0 through Convert.ToInt32.
 */
using System;
using System.Linq;
using MySql.Data.MySqlClient;
using System.Data;
using System.Data.SqlTypes;
using ClassLibraryGeymir;

namespace ClassLibraryGeymir
{
    public partial class cSkráning
	{

        /// <summary>
        /// Lists the 'Afhending' records of skjalamyndari iID that have tilbuin = 1, using the
        /// connection that cTenging.sækjaTengiStrengInnra returns for strNotandi. staðsetning is
        /// computed for each row by the database function SF_finnaStadsetninguSkraningar. iID is an
        /// int, so string.Format can only insert a number here. An iID with no matching rows gives
        /// an empty table.
        /// </summary>
        public static DataTable sækjaAfhendingarSkjalamyndaraTilbuidInnra(int iID, string strNotandi)
        {
            
            string strQuery;
            DataSet ds;
            strQuery = string.Format("SELECT id, `auðkenni`, heiti, `tímabil`, SF_finnaStadsetninguSkraningar(s.id) as staðsetning, `upplýsingastig`, `ritskoðun`  FROM `skráningar` s WHERE `upplýsingastig`='Afhending' AND `skjalamyndari`={0} and tilbuin = 1 ORDER BY `auðkenni`, id", iID);
            ds = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStrengInnra( strNotandi), strQuery);
            // Copy takes both the schema and the rows into a new table that does not belong to ds,
            // so it can be renamed and returned on its own.
            DataTable dt = ds.Tables[0].Copy();
            dt.TableName = "Skráningar";
            return dt;
        }

        /// <summary>
        /// Uses the same columns and connection as sækjaAfhendingarSkjalamyndaraTilbuidInnra but
        /// has no tilbuin filter, so it returns both ready and not-ready 'Afhending' records of
        /// skjalamyndari iID.
        /// </summary>
        public static DataTable sækjaAfhendingarSkjalamyndaraAlltInnra(int iID, string strNotandi)
        {

            string strQuery;
            DataSet ds;
            strQuery = string.Format("SELECT id, `auðkenni`, heiti, `tímabil`, SF_finnaStadsetninguSkraningar(s.id) as staðsetning, `upplýsingastig`, `ritskoðun`  FROM `skráningar` s WHERE `upplýsingastig`='Afhending' AND `skjalamyndari`={0}  ORDER BY `auðkenni`, id", iID);
            ds = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStrengInnra( strNotandi), strQuery);
            DataTable dt = ds.Tables[0].Copy();
            dt.TableName = "Skráningar";
            return dt;
        }

        /// <summary>
        /// Returns the ready (tilbuin = 1) 'Afhending' records of skjalamyndari iID from the
        /// connStrVef setting instead of a cTenging connection. It is the only skjalamyndari query
        /// here that also returns the vörslustofnun column.
        /// </summary>
        public static DataTable sækjaAfhendingarSkjalamyndaraTilbuidVefur(int iID)
        {

            string strQuery;
            DataSet ds;
            strQuery = string.Format("SELECT id, `auðkenni`, heiti, `tímabil`, SF_finnaStadsetninguSkraningar(s.id) as staðsetning, `upplýsingastig`, `ritskoðun`, vörslustofnun  FROM `skráningar` s WHERE `upplýsingastig`='Afhending' AND `skjalamyndari`={0} and tilbuin = 1 ORDER BY `auðkenni`, id", iID); 
            ds = MySqlHelper.ExecuteDataset(Properties.Settings.Default.connStrVef, strQuery);
            DataTable dt = ds.Tables[0].Copy();
            dt.TableName = "Skráningar";
            return dt;
        }
        /// <summary>
        /// Returns the 'Afhending' records of skjalamyndari iID held by vörslustofnun iVarsla that
        /// are not ready. The test is written as tilbuin = 0 or tilbuin is null because in SQL NULL
        /// = 0 is not true, so rows whose flag was never set would otherwise be left out. The four
        /// vörslustofnun variants do not return the ritskoðun column that the other skjalamyndari
        /// queries include.
        /// </summary>
        public static DataTable sækjaAfhendingarSkjalamyndaraVorslu( int iID, int iVarsla)
        {

            string strQuery;
            DataSet ds;
            strQuery = string.Format("SELECT id, `auðkenni`, heiti, `tímabil`, SF_finnaStadsetninguSkraningar(s.id) as staðsetning, `upplýsingastig`  FROM `skráningar` s WHERE `upplýsingastig`='Afhending' AND `skjalamyndari`={0} and vörslustofnun={1} and (tilbuin = 0 or tilbuin is null) ORDER BY `auðkenni`, id", iID, iVarsla);
            ds = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStreng(), strQuery);
            DataTable dt = ds.Tables[0].Copy();
            dt.TableName = "Skráningar";
            return dt;
        }
        /// <summary>
        /// Counterpart of sækjaAfhendingarSkjalamyndaraVorslu that keeps only rows with tilbuin =
        /// 1. No row can appear in the results of both methods.
        /// </summary>
        public static DataTable sækjaAfhendingarSkjalamyndaraTilbuidVorslu( int iID, int iVarsla)
        {

            string strQuery;
            DataSet ds;
            strQuery = string.Format("SELECT id, `auðkenni`, heiti, `tímabil`, SF_finnaStadsetninguSkraningar(s.id) as staðsetning, `upplýsingastig`  FROM `skráningar` s WHERE `upplýsingastig`='Afhending' AND `skjalamyndari`={0} and vörslustofnun={1} and tilbuin = 1 ORDER BY `auðkenni`, id", iID, iVarsla);
            ds = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStreng(), strQuery);
            DataTable dt = ds.Tables[0].Copy();
            dt.TableName = "Skráningar";
            return dt;
        }
        /// <summary>
        /// Runs the same filter as sækjaAfhendingarSkjalamyndaraVorslu; the SQL differs only in
        /// keyword case. A change made to one method does not carry over to the other.
        /// </summary>
        public static DataTable sækjaAfhendingarSkjalamyndaraVarsla( int iID, int iVarsla)
        {

            string strQuery;
            DataSet ds;
            strQuery = string.Format("SELECT id, `auðkenni`, heiti, `tímabil`, SF_finnaStadsetninguSkraningar(s.id) as staðsetning, `upplýsingastig`  FROM `skráningar` s WHERE `upplýsingastig`='Afhending' AND `skjalamyndari`={0} AND vörslustofnun={1} and (tilbuin = 0 or tilbuin is null) ORDER BY `auðkenni`, id", iID, iVarsla);
            ds = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStreng(), strQuery);
            DataTable dt = ds.Tables[0].Copy();
            dt.TableName = "Skráningar";
            return dt;
        }
        /// <summary>
        /// Applies the same filter as sækjaAfhendingarSkjalamyndaraTilbuidVorslu: the ready
        /// 'Afhending' records of skjalamyndari iID at vörslustofnun iVarsla.
        /// </summary>
        public static DataTable sækjaAfhendingarSkjalamyndaraTilbuidVarsla( int iID, int iVarsla)
		{

			string strQuery;
			DataSet ds;
            strQuery = string.Format("SELECT id, `auðkenni`, heiti, `tímabil`, SF_finnaStadsetninguSkraningar(s.id) as staðsetning, `upplýsingastig`  FROM `skráningar` s WHERE `upplýsingastig`='Afhending' AND `skjalamyndari`={0} AND vörslustofnun={1} and tilbuin = 1 ORDER BY `auðkenni`, id", iID, iVarsla);
			ds = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStreng(), strQuery);
			DataTable dt = ds.Tables[0].Copy();
			dt.TableName = "Skráningar";
			return dt;
		}
        /// <summary>
        /// Returns only the direct children of record iID (one tilheyrir_skráningu step down) whose
        /// upplýsingastig is 'Yfirskjalaflokkur'. Deeper descendants and children at other levels
        /// are not returned.
        /// </summary>
        public static DataTable sækjaYfirskjalaflokkaAfhendingar(int iID)
        {

            string strQuery;
            DataSet ds;
            strQuery = string.Format("SELECT id, `auðkenni`, heiti, `tímabil`, SF_finnaStadsetninguSkraningar(s.id) as staðsetning, `upplýsingastig`  FROM `skráningar` s WHERE `upplýsingastig`='Yfirskjalaflokkur' AND `tilheyrir_skráningu`={0} ORDER BY `auðkenni`, id", iID);
            ds = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStreng(), strQuery);
            DataTable dt = ds.Tables[0].Copy();
            dt.TableName = "Skráningar";
            return dt;
        }
        /// <summary>
        /// iID = 0 acts as a marker for the top of the hierarchy: it returns every ready
        /// 'Afhending' record, not the records whose parent is 0. Any other iID returns the direct
        /// children of that record at any level, with no tilbuin filter. Every branch selects the
        /// same columns, including yfirlit_innihald.
        /// </summary>
        public static DataTable sækjaSkráningarUndir( int iID)
        {

            string strQuery;
            DataSet ds;
            if (iID == 0)
            {
                // When the current connection string equals the connStrVef setting, staðsetning is
                // filled with an empty string instead of calling SF_finnaStadsetninguSkraningar.
                // The column is still selected, so the schema matches the other branches. This
                // check is made only for iID = 0; the child branch calls the function on either
                // connection.
                if (cTenging.sækjaTengiStreng() == Properties.Settings.Default.connStrVef)
                {
                    strQuery =  "SELECT id, `auðkenni`, heiti, `tímabil`, '' as staðsetning, `upplýsingastig`, `ritskoðun`, yfirlit_innihald FROM `skráningar` s WHERE `upplýsingastig` = 'Afhending' AND tilbuin = 1 ORDER BY `auðkenni`, id";
                }
                else
                {
                    strQuery = "SELECT id, `auðkenni`, heiti, `tímabil`, SF_finnaStadsetninguSkraningar(s.id) as staðsetning, `upplýsingastig`, `ritskoðun`, yfirlit_innihald FROM `skráningar` s WHERE `upplýsingastig` = 'Afhending' AND tilbuin = 1 ORDER BY `auðkenni`, id";
                }
            }
            else
            {
                // Returns direct children only, one join step down, so grandchildren need another
                // call with a child's id.
                strQuery = string.Format("SELECT id, `auðkenni`, heiti, `tímabil`, SF_finnaStadsetninguSkraningar(s.id) as staðsetning, `upplýsingastig`, `ritskoðun`, yfirlit_innihald FROM `skráningar` s WHERE `tilheyrir_skráningu`={0} ORDER BY `auðkenni`, id", iID);
            }
            ds = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStreng(), strQuery);
            DataTable dt = ds.Tables[0].Copy();
            dt.TableName = "Skráningar";
            return dt;
        }
        /// <summary>
        /// iID = 0 returns all ready 'Afhending' records. Any other iID returns the rows whose id
        /// equals iID, whatever their level or tilbuin value, because id is matched directly rather
        /// than through tilheyrir_skráningu.
        /// </summary>
        public static DataTable sækjaSkráningarAfhendingar( int iID)
		{
		
			string strQuery;
			DataSet ds;
            if (iID == 0)
                strQuery = "SELECT id, `auðkenni`, heiti, `tímabil`, SF_finnaStadsetninguSkraningar(s.id) as staðsetning, `upplýsingastig`, `ritskoðun`, yfirlit_innihald FROM `skráningar` s WHERE `upplýsingastig` = 'Afhending' AND tilbuin = 1 ORDER BY `auðkenni`, id";
            else
			    strQuery = string.Format( "SELECT id, `auðkenni`, heiti, `tímabil`, SF_finnaStadsetninguSkraningar(s.id) as staðsetning, `upplýsingastig`, `ritskoðun`, yfirlit_innihald FROM `skráningar` s WHERE `id`={0} ORDER BY `auðkenni`, id", iID);
			ds = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStreng(), strQuery);
			DataTable dt = ds.Tables[0].Copy();
			dt.TableName = "Skráningar";
			return dt;
		}
        /// <summary>
        /// LIMIT 0 returns no rows but still gives the full column schema of skráningar through
        /// SELECT *. The caller therefore gets an empty table shaped like the database table and
        /// named 'Skráningar'. string.Format with no arguments leaves the text unchanged.
        /// </summary>
        public static DataTable sækjaTomaGeymsluskra()
        {

            string strQuery;
            DataSet ds;
            strQuery = string.Format("Select * FROM skráningar limit 0;");         
            ds = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStreng(), strQuery );
            DataTable dt = ds.Tables[0].Copy();
            dt.TableName = "Skráningar";
            return dt;
        }
        /// <summary>
        /// Reads from the connStrVef setting. With iID = 0 the result depends on iVarsla: 0 lists
        /// every 'Afhending' record with no tilbuin filter, joined to vörslustofnanir to add
        /// opinbert_heiti, while a nonzero iVarsla lists only the ready 'Afhending' records of that
        /// vörslustofnun. A nonzero iID returns the direct children of that record and ignores
        /// iVarsla.
        /// </summary>
        public static DataTable sækjaSkráningarUndirYtriVefur( int iID, int iVarsla)
        {

            string strQuery;
            DataSet ds;
            if (iID == 0)
            {
                // The comma join is an inner join, so an 'Afhending' record whose vörslustofnun
                // matches no vörslustofnanir.id, or is NULL, is left out. This branch returns one
                // more column (opinbert_heiti) than the other branches, so callers cannot assume a
                // fixed schema. In the nonzero branch iVarsla is placed inside quotes, so MySQL
                // compares vörslustofnun with a string such as '7' and converts it for the
                // comparison.
                if (iVarsla == 0)
                    strQuery = "SELECT s.id, s.`auðkenni`, s.heiti, s.`tímabil`, SF_finnaStadsetninguSkraningar(s.id) as staðsetning, v.opinbert_heiti, `upplýsingastig`, `ritskoðun` FROM `skráningar` s, vörslustofnanir v WHERE s.vörslustofnun= v.id and `upplýsingastig` = 'Afhending'   ORDER BY `auðkenni`, id";
                else
                    strQuery = "SELECT id, `auðkenni`, heiti, `tímabil`, SF_finnaStadsetninguSkraningar(s.id) as staðsetning, `upplýsingastig`, `ritskoðun` FROM `skráningar` s WHERE `upplýsingastig` = 'Afhending' AND tilbuin = 1 AND vörslustofnun='" + iVarsla + "' ORDER BY `auðkenni`, id";
            }
            else
            {
                strQuery = string.Format("SELECT id, `auðkenni`, heiti, `tímabil`, SF_finnaStadsetninguSkraningar(s.id) as staðsetning, `upplýsingastig`, `ritskoðun` FROM `skráningar` s WHERE `tilheyrir_skráningu`={0} ORDER BY `auðkenni`, id", iID);
            }
            ds = MySqlHelper.ExecuteDataset(Properties.Settings.Default.connStrVef, strQuery );
            DataTable dt = ds.Tables[0].Copy();
            dt.TableName = "Skráningar";
            return dt;
        }
       
        /// <summary>
        /// Has the same branches and SQL as sækjaSkráningarUndirYtriVefur but runs on
        /// cTenging.sækjaTengiStreng() instead of connStrVef. As there, iID = 0 with iVarsla = 0
        /// returns the extra opinbert_heiti column and drops records with no matching
        /// vörslustofnanir row.
        /// </summary>
        public static DataTable sækjaSkráningarUndirInnriVefur( int iID, int iVarsla)
        {

            string strQuery;
            DataSet ds;
            if (iID == 0)
            {
                if (iVarsla == 0)
                    strQuery = "SELECT s.id, s.`auðkenni`, s.heiti, s.`tímabil`, SF_finnaStadsetninguSkraningar(s.id) as staðsetning, v.opinbert_heiti, `upplýsingastig`, `ritskoðun` FROM `skráningar` s, vörslustofnanir v WHERE s.vörslustofnun= v.id and `upplýsingastig` = 'Afhending'   ORDER BY `auðkenni`, id";
                else
                    strQuery = "SELECT id, `auðkenni`, heiti, `tímabil`, SF_finnaStadsetninguSkraningar(s.id) as staðsetning, `upplýsingastig`, `ritskoðun` FROM `skráningar` s WHERE `upplýsingastig` = 'Afhending' AND tilbuin = 1 AND vörslustofnun='" + iVarsla + "' ORDER BY `auðkenni`, id";
            }
            else
            {
                strQuery = string.Format("SELECT id, `auðkenni`, heiti, `tímabil`, SF_finnaStadsetninguSkraningar(s.id) as staðsetning, `upplýsingastig`, `ritskoðun` FROM `skráningar` s WHERE `tilheyrir_skráningu`={0} ORDER BY `auðkenni`, id", iID);
            }
            ds = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStreng(), strQuery );
            DataTable dt = ds.Tables[0].Copy();
            dt.TableName = "Skráningar";
            return dt;
        }
        /// <summary>
        /// Works like sækjaSkráningarUndir(int): iID = 0 lists all ready 'Afhending' records, any
        /// other iID lists that record's direct children, and yfirlit_innihald is included. It runs
        /// on the connection cTenging.sækjaTengiStrengInnra gives for strNotandi and always calls
        /// SF_finnaStadsetninguSkraningar, with no connStrVef check.
        /// </summary>
        public static DataTable sækjaSkráningarUndirInnra( int iID, string strNotandi)
        {
          
            string strQuery;
            DataSet ds;
            if (iID == 0)
                strQuery =  "SELECT id, `auðkenni`, heiti, `tímabil`, SF_finnaStadsetninguSkraningar(s.id) as staðsetning, `upplýsingastig`, `ritskoðun`,`yfirlit_innihald` FROM `skráningar` s WHERE `upplýsingastig` = 'Afhending' AND tilbuin = 1 ORDER BY `auðkenni`, id";
            else
                strQuery = string.Format("SELECT id, `auðkenni`, heiti, `tímabil`, SF_finnaStadsetninguSkraningar(s.id) as staðsetning, `upplýsingastig`, `ritskoðun`,`yfirlit_innihald` FROM `skráningar` s WHERE `tilheyrir_skráningu`={0} ORDER BY `auðkenni`, id", iID);
            
            ds = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStrengInnra( strNotandi), strQuery);
            DataTable dt = ds.Tables[0].Copy();
            dt.TableName = "Skráningar";
            return dt;
        }

        /// <summary>
        /// Reads from connStrVef with the same two branches as sækjaSkráningarUndir(int).
        /// staðsetning is always an empty string and yfirlit_innihald is not selected, so
        /// SF_finnaStadsetninguSkraningar is never called here.
        /// </summary>
        public static DataTable sækjaSkráningarUndirVefur( int iID)
        {

            string strQuery;
            DataSet ds;
            if (iID == 0)
                strQuery = "SELECT id, `auðkenni`, heiti, `tímabil`, '' as staðsetning, `upplýsingastig`, `ritskoðun` FROM `skráningar` s WHERE `upplýsingastig` = 'Afhending' AND tilbuin = 1 ORDER BY `auðkenni`, id";
            else
                strQuery = string.Format("SELECT id, `auðkenni`, heiti, `tímabil`, '' as staðsetning, `upplýsingastig`, `ritskoðun` FROM `skráningar` s WHERE `tilheyrir_skráningu`={0} ORDER BY `auðkenni`, id", iID);
            
            ds = MySqlHelper.ExecuteDataset(Properties.Settings.Default.connStrVef, strQuery);
            DataTable dt = ds.Tables[0].Copy();
            dt.TableName = "Skráningar";
            return dt;
        }

        public static DataTable sækjaSkráningarUndir( int iID, string strStafur)
        {

            string strQuery;
            DataSet ds;
            if (iID == 0)
                strQuery = "SELECT id, `auðkenni`, heiti, `tímabil`, SF_finnaStadsetninguSkraningar(s.id) as staðsetning, `upplýsingastig`, `ritskoðun`, yfirlit_innihald FROM `skráningar` s WHERE `upplýsingastig` = 'Afhending' AND tilbuin = 1 AND s.heiti like CONCAT(@stafur, '%') ORDER BY `heiti`, id";
            else
                strQuery = string.Format( "SELECT id, `auðkenni`, heiti, `tímabil`, SF_finnaStadsetninguSkraningar(s.id) as staðsetning, `upplýsingastig`, `ritskoðun`, yfirlit_innihald FROM `skráningar` s WHERE `tilheyrir_skráningu`={0} and s.heiti like CONCAT(@stafur, '%') ORDER BY `heiti`, id", iID);
            ds = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStreng(), strQuery, new MySqlParameter("@stafur", strStafur));
            DataTable dt = ds.Tables[0].Copy();
            dt.TableName = "Skráningar";
            return dt;
        }

        /// <summary>
        /// Returns one row holding up to six ancestors of record iID, found by chaining five LEFT
        /// JOINs along tilheyrir_skráningu. Each column is the parent of the previous alias:
        /// afhending is the parent of iID, skjalaflokkur its grandparent, and so on up to skjal.
        /// Example: if 50's parent is 40, 40's parent is 30 and 30 has no parent, then afhending =
        /// 40, skjalaflokkur = 30 and the remaining columns are NULL, since each later join finds
        /// no id. An iID with no row gives an empty table.
        /// </summary>
        public static DataTable sækjaPathInnra( int iID, string strNotandi)
        {

            string strQuery = "SELECT t5.tilheyrir_skráningu as skjal, t4.tilheyrir_skráningu AS ork, t3.tilheyrir_skráningu as kassi, t2.tilheyrir_skráningu as yfirskjal, t1.tilheyrir_skráningu as skjalaflokkur, t0.tilheyrir_skráningu as afhending FROM skráningar AS t0 LEFT JOIN skráningar AS t1 ON t1.id = t0.tilheyrir_skráningu LEFT JOIN skráningar AS t2 ON t2.id = t1.tilheyrir_skráningu LEFT JOIN skráningar AS t3 ON t3.id = t2.tilheyrir_skráningu LEFT JOIN skráningar AS t4 ON t4.id = t3.tilheyrir_skráningu LEFT JOIN skráningar AS t5 ON t5.id = t4.tilheyrir_skráningu WHERE t0.id="+iID.ToString( );
            DataSet ds;
            ds = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStrengInnra(strNotandi), strQuery);
            DataTable dt = ds.Tables[0].Copy();
            dt.TableName = "Skráningar";
            return dt;
        }

        public static DataTable sækjaSkráningarEftirAuðkenni( string strAuðkenni)
        {
           
            string strQuery;
            DataSet ds;
            strQuery = "SELECT id, `auðkenni`, heiti, `tímabil`, SF_finnaStadsetninguSkraningar(s.id) as staðsetning, `upplýsingastig` FROM `skráningar` s WHERE `auðkenni`= @audkenni ORDER BY `auðkenni`, id";
            ds = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStreng(), strQuery, new MySqlParameter("@audkenni", strAuðkenni));
            DataTable dt = ds.Tables[0].Copy();
            dt.TableName = "Skráningar";
            return dt;
        }
        
        /// <summary>
        /// Uses a prefix match, returning every record whose auðkenni starts with strAuðkenni; for
        /// example 'A1' matches 'A1', 'A1-3' and 'A10'. The result holds only id, upplýsingastig
        /// and auðkenni, ordered by auðkenni, and the table is not renamed to 'Skráningar'.
        /// </summary>
        public static DataTable sækjaIDListaEftirAuðkenni( string strAuðkenni)
        {
            DataTable dt = new DataTable();
            string strQuery;
            strQuery = "select id, upplýsingastig, auðkenni from skráningar where auðkenni like CONCAT(@audkenni, '%') order by auðkenni";
            dt = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStreng(), strQuery, new MySqlParameter("@audkenni", strAuðkenni)).Tables[0].Copy();
            return dt;
        }
        /// <summary>
        /// Runs the same prefix query as sækjaIDListaEftirAuðkenni against the connStrVef setting.
        /// </summary>
        public static DataTable sækjaIDListaEftirAuðkenniVefur( string strAuðkenni)
        {
            DataTable dt = new DataTable();
            string strQuery;
            strQuery = "select id, upplýsingastig, auðkenni from skráningar where auðkenni like CONCAT(@audkenni, '%') order by auðkenni";
            dt = MySqlHelper.ExecuteDataset(ClassLibraryGeymir.Properties.Settings.Default.connStrVef, strQuery, new MySqlParameter("@audkenni", strAuðkenni)).Tables[0].Copy();
            return dt;
        }
        /// <summary>
        /// Deletes from the connStrVef database every record whose auðkenni starts with
        /// strAuðkenni, so a record and any descendants whose auðkenni extends it go in one
        /// statement. The empty-string check matters: CONCAT('', '%') is '%', which would match
        /// every row with a non-null auðkenni. The prefix also matches records that merely begin
        /// the same way; for example, 'A1' removes 'A10'. MySQL allows ORDER BY on a single-table
        /// DELETE, where it sets the order in which rows are removed.
        /// </summary>
        public static void eyðaEftirAuðkenniVefur( string strAuðkenni)
        {
            if (strAuðkenni != string.Empty)
            {
                string strQuery;
                strQuery = "delete from skráningar where auðkenni like CONCAT(@audkenni, '%') order by auðkenni";
                MySqlHelper.ExecuteNonQuery(ClassLibraryGeymir.Properties.Settings.Default.connStrVef, strQuery, new MySqlParameter("@audkenni", strAuðkenni));
            }
        }
        /// <summary>
        /// Performs the same prefix delete as eyðaEftirAuðkenniVefur, with the same empty-string
        /// guard. It uses the connection cTenging.sækjaTengiStrengInnra returns for a fixed user
        /// string instead of one the caller passes in.
        /// </summary>
        public static void eyðaEftirAuðkenni( string strAuðkenni)
        {
            if (strAuðkenni != string.Empty)
            {
                string strQuery;
                strQuery = "delete from skráningar where auðkenni like CONCAT(@audkenni, '%') order by auðkenni";
                MySqlHelper.ExecuteNonQuery(cTenging.sækjaTengiStrengInnra("0000000000"), strQuery, new MySqlParameter("@audkenni", strAuðkenni));
            }
        }
        /// <summary>
        /// Performs a prefix delete on cTenging.sækjaTengiStreng() without ORDER BY. As in the
        /// other delete methods, only the empty string is refused; any other prefix removes every
        /// record whose auðkenni begins with it.
        /// </summary>
        public static void eyðaEftirAuðkenniAfhending( string strAuðkenni)
        {
            if (strAuðkenni != string.Empty)
            {
                string strQuery;
                strQuery = "delete from skráningar where auðkenni like CONCAT(@audkenni, '%')";
                MySqlHelper.ExecuteNonQuery(cTenging.sækjaTengiStreng(), strQuery, new MySqlParameter("@audkenni", strAuðkenni));
            }
        }
        /// <summary>
        /// Returns the id of a record with upplýsingastig 'afhending' whose auðkenni starts with
        /// strAuðkenni. ExecuteScalar yields the first column of the first row, and because there
        /// is no ORDER BY, the row chosen among several matches is whichever the server returns
        /// first. With no match ExecuteScalar returns null and Convert.ToInt32(null) gives 0, so 0
        /// means not found.
        /// </summary>
        public static int sækjaIDAfhendingarEftirAuðkenni( string strAuðkenni)
        {
            int iID;
            string strQuery;
            strQuery = "select id from skráningar where auðkenni like CONCAT(@audkenni, '%') and upplýsingastig = 'afhending'";
            iID = Convert.ToInt32( MySqlHelper.ExecuteScalar(cTenging.sækjaTengiStreng(), strQuery, new MySqlParameter("@audkenni", strAuðkenni)));
            return iID;
        }
        /// <summary>
        /// Looks up id by exact auðkenni on cTenging.sækjaTengiStreng(). It returns 0 when no row
        /// matches, because Convert.ToInt32 turns the null scalar into 0.
        /// </summary>
        public static int sækjaIDEftirAuðkenni( string strAuðkenni)
        {
            int iID;
            string strQuery;
            strQuery = "select id from skráningar where auðkenni = @audkenni ";
            iID = Convert.ToInt32(MySqlHelper.ExecuteScalar(cTenging.sækjaTengiStreng(), strQuery, new MySqlParameter("@audkenni", strAuðkenni)));
            return iID;
        }
        /// <summary>
        /// Reads the table's AUTO_INCREMENT counter from information_schema for the current
        /// DATABASE(). That value is the id MySQL would assign to the next inserted row, not the
        /// largest id already stored; for example, after rows 1 to 5 have been inserted it returns
        /// 6. If the schema has no skráningar table, no row comes back and the result is 0.
        /// </summary>
        public static int sækjaMaxID()
        {
            int iID;
            string strQuery;
            strQuery = string.Format("SELECT AUTO_INCREMENT as id FROM information_schema.tables WHERE table_name = 'skráningar'AND table_schema = DATABASE( );" );
            iID = Convert.ToInt32(MySqlHelper.ExecuteScalar(cTenging.sækjaTengiStreng(), strQuery));
            return iID;
        }

        /// <summary>
        /// Performs the same AUTO_INCREMENT read as sækjaMaxID on cTenging.sækjaTengiStrengYtri(),
        /// so DATABASE() refers to whatever schema that connection opens.
        /// </summary>
        public static int sækjaMaxIDYtri()
        {
            int iID;
            string strQuery;
            strQuery = string.Format("SELECT AUTO_INCREMENT as id FROM information_schema.tables WHERE table_name = 'skráningar'AND table_schema = DATABASE( );");
            iID = Convert.ToInt32(MySqlHelper.ExecuteScalar(cTenging.sækjaTengiStrengYtri(), strQuery));
            return iID;
        }


        /// <summary>
        /// Looks up id by exact auðkenni on the connection cTenging.sækjaTengiStrengInnra gives for
        /// strNotandi, returning 0 when nothing matches.
        /// </summary>
        public static int sækjaIDEftirAuðkenniInnra(string strAuðkenni, string strNotandi)
        {
            int iID;
            string strQuery;
            strQuery = "select id from skráningar where auðkenni = @audkenni ";
            iID = Convert.ToInt32(MySqlHelper.ExecuteScalar(cTenging.sækjaTengiStrengInnra( strNotandi), strQuery, new MySqlParameter("@audkenni", strAuðkenni)));
            return iID;
        }
     
        /// <summary>
        /// Looks up id by exact auðkenni against the connStrVef setting, returning 0 when nothing
        /// matches.
        /// </summary>
        public static int sækjaIDEftirAuðkenniVefur(string strAuðkenni)
        {
            int iID;
            string strQuery;
            strQuery = "select id from skráningar where auðkenni = @audkenni ";
            iID = Convert.ToInt32(MySqlHelper.ExecuteScalar(Properties.Settings.Default.connStrVef, strQuery, new MySqlParameter("@audkenni", strAuðkenni)));
            return iID;
        }
        /// <summary>
        /// Collects the ids of all records whose auðkenni starts with strAuðkenni. This relies on
        /// auðkenni being a prefix code rather than on tilheyrir_skráningu links; the int overload
        /// follows the parent links instead.
        /// </summary>
        public static DataTable sækjaIdListaMeðÖllumUndirfærslum( string strAuðkenni)
        {
          
            string strQuery;
            DataSet ds;
            strQuery = "select id from skráningar where auðkenni like CONCAT(@audkenni, '%')";
            ds = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStreng(), strQuery, new MySqlParameter("@audkenni", strAuðkenni));
            DataTable dt = ds.Tables[0].Copy();
            return dt;
        }

        /// <summary>
        /// Collects the id of record iFærsluID and of its descendants by following
        /// tilheyrir_skráningu down a fixed number of levels. The number of levels is chosen from
        /// the record's upplýsingastig as returned by sækjaEinindi: 'Skjal' gives the record alone,
        /// 'Örk' one level, 'Kassi' two, 'Skjalaflokkur' three, 'Yfirskjalaflokkur' four,
        /// 'Afhending' five, and any other value six. Each level adds one more self-join to the
        /// UNION, and UNION drops duplicate ids.
        /// </summary>
        public static DataTable sækjaIdListaMeðÖllumUndirfærslum( int iFærsluID)
        {
           
            string strUpplýsingastigFærslu = sækjaEinindi(iFærsluID, "upplýsingastig");
            string strQuery;
            // The first SELECT returns iFærsluID itself if it exists, so a 'Skjal' record yields a
            // one-row table, while an id with no row yields an empty table in every branch.
            strQuery = string.Format("select id from skráningar where id={0}\n", iFærsluID);
            // Sjá hvort fara eigi niður á eitt stig enn eða ekki
            if (strUpplýsingastigFærslu == "Skjal")
            {

            }
            else
            {
                // Each level check comes after that level's SELECT has been appended, so goto
                // Lendir skips only the deeper joins. Example: 'Kassi' for id 12 appends the
                // children of 12, then the grandchildren, and then jumps, giving 12 plus two
                // levels below it.
                strQuery += string.Format("union\nselect s2.id from skráningar s1, skráningar s2 where s2.tilheyrir_skráningu=s1.id and s1.id={0}\n", iFærsluID);
                if (strUpplýsingastigFærslu == "Örk")
                    goto Lendir;
                strQuery += string.Format("union\nselect s3.id from skráningar s1, skráningar s2, skráningar s3 where s3.tilheyrir_skráningu=s2.id and s2.tilheyrir_skráningu=s1.id and s1.id={0}\n", iFærsluID);
                if (strUpplýsingastigFærslu == "Kassi")
                    goto Lendir;
                strQuery += string.Format("union\nselect s4.id from skráningar s1, skráningar s2, skráningar s3, skráningar s4 where s4.tilheyrir_skráningu=s3.id and s3.tilheyrir_skráningu=s2.id and s2.tilheyrir_skráningu=s1.id and s1.id={0}\n", iFærsluID);
                if (strUpplýsingastigFærslu == "Skjalaflokkur")
                    goto Lendir;
                strQuery += string.Format("union\nselect s5.id from skráningar s1, skráningar s2, skráningar s3, skráningar s4, skráningar s5 where s5.tilheyrir_skráningu=s4.id and s4.tilheyrir_skráningu=s3.id and s3.tilheyrir_skráningu=s2.id and s2.tilheyrir_skráningu=s1.id and s1.id={0}\n", iFærsluID);
                if (strUpplýsingastigFærslu == "Yfirskjalaflokkur")
                    goto Lendir;
                strQuery += string.Format("union\nselect s6.id from skráningar s1, skráningar s2, skráningar s3, skráningar s4, skráningar s5, skráningar s6 where s6.tilheyrir_skráningu=s5.id and s5.tilheyrir_skráningu=s4.id and s4.tilheyrir_skráningu=s3.id and s3.tilheyrir_skráningu=s2.id and s2.tilheyrir_skráningu=s1.id and s1.id={0}\n", iFærsluID);
                if (strUpplýsingastigFærslu == "Afhending")
                    goto Lendir;
                // Reached only when upplýsingastig matched none of the names above. This deepest
                // join reaches six links below iFærsluID, and records further down are not
                // returned.
                strQuery += string.Format("union\nselect s7.id from skráningar s1, skráningar s2, skráningar s3, skráningar s4, skráningar s5, skráningar s6, skráningar s7 where s7.tilheyrir_skráningu=s6.id and s6.tilheyrir_skráningu=s5.id and s5.tilheyrir_skráningu=s4.id and s4.tilheyrir_skráningu=s3.id and s3.tilheyrir_skráningu=s2.id and s2.tilheyrir_skráningu=s1.id and s1.id={0}\n", iFærsluID);
            }

        // This is the label the goto statements jump to; the query built so far runs unchanged.
        Lendir:

            DataSet ds;
            // The parts are separated only by the newline at the end of each SELECT and the one
            // after union, which keeps the keywords apart. The result is not renamed to
            // 'Skráningar'.
            ds = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStreng(), strQuery);
            DataTable dt = ds.Tables[0].Copy();
            return dt;
        }

        /// <summary>
        /// Uses the same level rule and UNION query as the int overload of
        /// sækjaIdListaMeðÖllumUndirfærslum. The level comes from sækjaEinindi, while the id query
        /// itself runs against the connStrVef setting.
        /// </summary>
        public static DataTable sækjaIdListaMeðÖllumUndirfærslumVefur(int iFærsluID)
        {

            string strUpplýsingastigFærslu = sækjaEinindi(iFærsluID, "upplýsingastig");
            string strQuery;
            strQuery = string.Format("select id from skráningar where id={0}\n", iFærsluID);
            // Sjá hvort fara eigi niður á eitt stig enn eða ekki
            if (strUpplýsingastigFærslu == "Skjal")
            {

            }
            else
            {
                strQuery += string.Format("union\nselect s2.id from skráningar s1, skráningar s2 where s2.tilheyrir_skráningu=s1.id and s1.id={0}\n", iFærsluID);
                if (strUpplýsingastigFærslu == "Örk")
                    goto Lendir;
                strQuery += string.Format("union\nselect s3.id from skráningar s1, skráningar s2, skráningar s3 where s3.tilheyrir_skráningu=s2.id and s2.tilheyrir_skráningu=s1.id and s1.id={0}\n", iFærsluID);
                if (strUpplýsingastigFærslu == "Kassi")
                    goto Lendir;
                strQuery += string.Format("union\nselect s4.id from skráningar s1, skráningar s2, skráningar s3, skráningar s4 where s4.tilheyrir_skráningu=s3.id and s3.tilheyrir_skráningu=s2.id and s2.tilheyrir_skráningu=s1.id and s1.id={0}\n", iFærsluID);
                if (strUpplýsingastigFærslu == "Skjalaflokkur")
                    goto Lendir;
                strQuery += string.Format("union\nselect s5.id from skráningar s1, skráningar s2, skráningar s3, skráningar s4, skráningar s5 where s5.tilheyrir_skráningu=s4.id and s4.tilheyrir_skráningu=s3.id and s3.tilheyrir_skráningu=s2.id and s2.tilheyrir_skráningu=s1.id and s1.id={0}\n", iFærsluID);
                if (strUpplýsingastigFærslu == "Yfirskjalaflokkur")
                    goto Lendir;
                strQuery += string.Format("union\nselect s6.id from skráningar s1, skráningar s2, skráningar s3, skráningar s4, skráningar s5, skráningar s6 where s6.tilheyrir_skráningu=s5.id and s5.tilheyrir_skráningu=s4.id and s4.tilheyrir_skráningu=s3.id and s3.tilheyrir_skráningu=s2.id and s2.tilheyrir_skráningu=s1.id and s1.id={0}\n", iFærsluID);
                if (strUpplýsingastigFærslu == "Afhending")
                    goto Lendir;
                strQuery += string.Format("union\nselect s7.id from skráningar s1, skráningar s2, skráningar s3, skráningar s4, skráningar s5, skráningar s6, skráningar s7 where s7.tilheyrir_skráningu=s6.id and s6.tilheyrir_skráningu=s5.id and s5.tilheyrir_skráningu=s4.id and s4.tilheyrir_skráningu=s3.id and s3.tilheyrir_skráningu=s2.id and s2.tilheyrir_skráningu=s1.id and s1.id={0}\n", iFærsluID);
            }

        Lendir:

            DataSet ds;
            // This call is the only difference from sækjaIdListaMeðÖllumUndirfærslum(int); the SQL
            // built above is identical.
            ds = MySqlHelper.ExecuteDataset(Properties.Settings.Default.connStrVef, strQuery);
            DataTable dt = ds.Tables[0].Copy();
            return dt;
        }
    }
}
