/*
 * Reads MySQL data for the partial class cSkráning: enum value lists and column comments from
 * schema metadata, and many lists and counts of `skráningar` rows with
 * `upplýsingastig`='Afhending', filtered by a `vörslustofnun` or `skjalamyndari` id and by the
 * `tilbuin` value. Every query goes through MySqlHelper against a connection string taken from
 * cTenging.sækjaTengiStreng, cTenging.sækjaTengiStrengInnra or
 * Properties.Settings.Default.connStrVef. Several methods compare the current string with
 * connStrVef or the Innra string and, on a match, run a query that joins `skjalamyndarar`;
 * otherwise they read `skráningar` alone. Most list methods copy the first result table and rename
 * it "Skráningar" before returning it.
 */
using System;
using System.Linq;
using MySql.Data.MySqlClient;
using System.Data;
using System.Text.RegularExpressions;
using System.Data.SqlClient;
using ClassLibraryGeymir;
using System.Security.Cryptography;

namespace ClassLibraryGeymir
{
    public partial class cSkráning
    {
        #region Enum og athugasemdir dálka

        /// <summary>
        /// Runs SHOW COLUMNS for one column and turns its enum definition into a one-column table
        /// of values. Because of LIKE, `%` or `_` in strDálkur act as wildcards, and only Rows[0]
        /// is read. If nothing matches, Rows[0] throws.
        /// </summary>
        private DataTable sækjaEnum(string strTafla, string strDálkur)
        {
            // Doubling each backtick keeps the table name inside the quoted identifier. A null
            // name becomes an empty identifier. The column name is bound as a parameter.
            string strSkipun = String.Format("SHOW COLUMNS FROM `{0}` LIKE @dalkur", (strTafla ?? string.Empty).Replace("`", "``"));
            DataSet dstTafla = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStreng(), strSkipun, new MySqlParameter("@dalkur", strDálkur));
            DataTable dtbEnum = new DataTable(strTafla);
            
            // The only column, heiti, holds one enum value per row. It becomes the primary key
            // below, so callers can look values up with Rows.Find.
            dtbEnum.Columns.Add("heiti", System.Type.GetType("System.String"));

            // Hér verður primary key dálkurinn heiti
            dtbEnum.PrimaryKey = new DataColumn[] { dtbEnum.Columns["heiti"] };

            // The non-greedy pattern matches each quoted value in the Type text on its own. For
            // example, enum('x','y') gives the two matches 'x' and 'y'. A greedy pattern would
            // instead give one match from the first quote to the last.
            foreach (Match m in Regex.Matches(Convert.ToString(dstTafla.Tables[0].Rows[0]["Type"]), "'(.*?)'"))
            {
                // Groups[0] is the whole match, quotes included, so the quotes are stripped here.
                // This gives x and y for the example above.
                dtbEnum.Rows.Add(new object[] { Regex.Replace(m.Groups[0].Value, "'", "")});
            }

            return dtbEnum;
        }

        /// <summary>
        /// Does the same steps as the two-argument overload, but always against the database in
        /// Properties.Settings.Default.connStrVef instead of the string from cTenging.
        /// </summary>
        private DataTable sækjaEnum(string strTafla, string strDálkur, bool bVefur)
        {
            string strSkipun = String.Format("SHOW COLUMNS FROM `{0}` LIKE @dalkur", (strTafla ?? string.Empty).Replace("`", "``"));
            DataSet dstTafla = MySqlHelper.ExecuteDataset(Properties.Settings.Default.connStrVef, strSkipun, new MySqlParameter("@dalkur", strDálkur));
            DataTable dtbEnum = new DataTable(strTafla);
            
            dtbEnum.Columns.Add("heiti", System.Type.GetType("System.String"));

            // Hér verður primary key dálkurinn heiti
            dtbEnum.PrimaryKey = new DataColumn[] { dtbEnum.Columns["heiti"] };

            // Same extraction as above: each quoted value in the Type text becomes one row, with
            // its quotes removed.
            foreach (Match m in Regex.Matches(Convert.ToString(dstTafla.Tables[0].Rows[0]["Type"]), "'(.*?)'"))
            {
                dtbEnum.Rows.Add(new object[] { Regex.Replace(m.Groups[0].Value, "'", "") });
            }

            return dtbEnum;
        }
        
        /// <summary>
        /// Reads each column's comment for one table from information_schema. TABLE_SCHEMA is fixed
        /// to 'geymsluskrá', so a table in any other schema gives an empty result. The table name
        /// is bound as a parameter.
        /// </summary>
        private DataTable sækjaDálkaComments(string strTöfluheiti)
        {
            
            DataSet dstAthugasemdir = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStreng(), "select COLUMN_NAME as `dálkur`, COLUMN_COMMENT as athugasemdir from information_schema.COLUMNS where TABLE_SCHEMA='geymsluskrá' and TABLE_NAME=@tafla", new MySqlParameter("@tafla", strTöfluheiti));
            // The primary key on dálkur is what lets skilaAthugasemdumDálks use Rows.Find. Find
            // throws on a table that has no primary key.
            dstAthugasemdir.Tables[0].TableName = "Athugasemdir";

            // Hér verður primary key dálkurinn dálkur
            dstAthugasemdir.Tables[0].PrimaryKey = new DataColumn[] { dstAthugasemdir.Tables[0].Columns["dálkur"] };
                        
            // Copy carries the schema, key and name over into a table that belongs to no DataSet.
            return dstAthugasemdir.Tables[0].Copy();
        }

        /// <summary>
        /// Looks the column name up in m_dtbDálkaComment, which needs the `dálkur` key and
        /// `athugasemdir` column that sækjaDálkaComments produces. It returns "" when the field is
        /// null or the column has no row.
        /// </summary>
        public string skilaAthugasemdumDálks(string strDálkur)
        {
            // Find runs twice, once for the test and once for the value. Both calls hit the same
            // key lookup.
            if (m_dtbDálkaComment != null && m_dtbDálkaComment.Rows.Find(strDálkur) != null)
                return m_dtbDálkaComment.Rows.Find(strDálkur)["athugasemdir"].ToString();
            else
                return "";
        }

        #endregion

        #region Fall fyrir skráningu

        /// <summary>
        /// Returns every `skráningar` row with no filter, sorted by `auðkenni` and then by id.
        /// </summary>
        public static DataTable sækjaSkráningalista()
        {
            string strSkipun = "SELECT id, `auðkenni`, heiti, `tímabil`, `upplýsingastig`  FROM `skráningar` ORDER BY `auðkenni`, id";
            
            DataSet dstSkránigalisti = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStreng(), strSkipun);
            // Hefði ekki þurft að gera þetta ....
            DataTable dtbSkránigalisti = dstSkránigalisti.Tables[0].Copy();
            // Copy detaches the table from the DataSet the helper filled. The rename gives every
            // list in this class the same table name, "Skráningar".
            dtbSkránigalisti.TableName = "Skráningar";

            return dtbSkránigalisti;
        }

        /// <summary>
        /// Lists handovers for one `vörslustofnun` whose `tilbuin` is 0 or NULL. The DISTINCT
        /// applies to the whole selected row; the parentheses around s.id do not narrow it. fjoldi
        /// counts all `skráningar` rows of the same `skjalamyndari`, whatever their stage,
        /// custodian or tilbuin. For example, a creator with 3 rows in total shows fjoldi 3 even
        /// when only 1 of them is listed.
        /// </summary>
        public static DataTable sækjaAfhendingarlistaVörslustofnunarOsamthykkt(int iID)
        {
            DataSet dstSkránigalisti = new DataSet();
            // The branch is chosen by plain string equality of the current connection string with
            // connStrVef.
            if (cTenging.sækjaTengiStreng() == Properties.Settings.Default.connStrVef)
            {
                // Because this branch joins `skjalamyndarar`, rows whose `skjalamyndari` has no
                // match there are left out. The skjalamyndari column is the second column here.
                dstSkránigalisti = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStreng(), String.Format("SELECT distinct(s.id), sk.id as skjalamyndari, s.`auðkenni`, s.heiti, s.`tímabil`, SF_finnaStadsetninguSkraningar(s.id) as staðsetning, s.`upplýsingastig`,(select count(*) from skráningar where skjalamyndari= sk.id) as fjoldi  FROM `skráningar` s, skjalamyndarar sk WHERE s.`upplýsingastig`='Afhending' AND s.`vörslustofnun`={0} and s.skjalamyndari = sk.id and (s.`tilbuin` = 0 or s.tilbuin is null) ORDER BY s.`heiti`, s.auðkenni", iID));
            }
            else
            {
                // The query reads `skráningar` alone, so every matching row is kept. This branch
                // also accepts tilbuin = '', and skjalamyndari comes after heiti, so the column
                // order differs from the other branch.
                dstSkránigalisti = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStreng(), String.Format("SELECT  distinct(s.id),  s.`auðkenni`,  s.heiti,  s.skjalamyndari, s.`tímabil`, SF_finnaStadsetninguSkraningar(s.id) as staðsetning, s.`upplýsingastig`,(select count(*) from skráningar where skjalamyndari= s.skjalamyndari) as fjoldi  FROM `skráningar` s WHERE s.`upplýsingastig`='Afhending' AND s.`vörslustofnun`= {0}  and (s.`tilbuin` = 0 or s.tilbuin = '' or s.tilbuin is null) ORDER BY s.`heiti`, s.auðkenni", iID));
            }
            // Hefði ekki þurft að gera þetta ....
            DataTable dtbSkránigalisti = dstSkránigalisti.Tables[0].Copy();
            dtbSkránigalisti.TableName = "Skráningar";

            return dtbSkránigalisti;
        }

        /// <summary>
        /// Gives the same result as sækjaAfhendingarlistaVörslustofnunarOsamthykkt but uses the
        /// Innra string for strNotandi. Both branches run on that same string. The comparison only
        /// decides whether the `skjalamyndarar` join is used.
        /// </summary>
        public static DataTable sækjaAfhendingarlistaVörslustofnunarOsamthykktInnra(int iID, string strNotandi)
        {
            DataSet dstSkránigalisti = new DataSet();
            if (cTenging.sækjaTengiStreng() == cTenging.sækjaTengiStrengInnra(strNotandi))
            {
                dstSkránigalisti = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStrengInnra(strNotandi), String.Format("SELECT distinct(s.id), sk.id as skjalamyndari, s.`auðkenni`, s.heiti, s.`tímabil`, SF_finnaStadsetninguSkraningar(s.id) as staðsetning, s.`upplýsingastig`,(select count(*) from skráningar where skjalamyndari= sk.id) as fjoldi  FROM `skráningar` s, skjalamyndarar sk WHERE s.`upplýsingastig`='Afhending' AND s.`vörslustofnun`={0} and s.skjalamyndari = sk.id and (s.`tilbuin` = 0 or s.tilbuin is null) ORDER BY s.`heiti`, s.auðkenni", iID));
            }
            else
            {
                dstSkránigalisti = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStrengInnra(strNotandi), String.Format("SELECT  distinct(s.id),  s.`auðkenni`,  s.heiti,  s.skjalamyndari, s.`tímabil`, SF_finnaStadsetninguSkraningar(s.id) as staðsetning, s.`upplýsingastig`,(select count(*) from skráningar where skjalamyndari= s.skjalamyndari) as fjoldi  FROM `skráningar` s WHERE s.`upplýsingastig`='Afhending' AND s.`vörslustofnun`= {0}  and (s.`tilbuin` = 0 or s.tilbuin = '' or s.tilbuin is null) ORDER BY s.`heiti`, s.auðkenni", iID));
            }
            // Hefði ekki þurft að gera þetta ....
            DataTable dtbSkránigalisti = dstSkránigalisti.Tables[0].Copy();
            dtbSkránigalisti.TableName = "Skráningar";

            return dtbSkránigalisti;
        }

        /// <summary>
        /// Always reads from connStrVef with no branch. staðsetning is the constant '' instead of
        /// the SF_finnaStadsetninguSkraningar call, so the column exists but is empty.
        /// </summary>
        public static DataTable sækjaAfhendingarlistaVörslustofnunarOsamthykktVefur(int iID)
        {
            DataSet dstSkránigalisti = new DataSet();
            dstSkránigalisti = MySqlHelper.ExecuteDataset(Properties.Settings.Default.connStrVef, String.Format("SELECT  distinct(s.id),  s.`auðkenni`,  s.heiti,  s.skjalamyndari, s.`tímabil`, '' as staðsetning, s.`upplýsingastig`,(select count(*) from skráningar where skjalamyndari= s.skjalamyndari) as fjoldi  FROM `skráningar` s WHERE s.`upplýsingastig`='Afhending' AND s.`vörslustofnun`= {0}  and (s.`tilbuin` = 0 or s.tilbuin = '' or s.tilbuin is null) ORDER BY s.`heiti`, s.auðkenni", iID));
            // Hefði ekki þurft að gera þetta ....
            DataTable dtbSkránigalisti = dstSkránigalisti.Tables[0].Copy();
            dtbSkránigalisti.TableName = "Skráningar";

            return dtbSkránigalisti;
        }

        /// <summary>
        /// Takes rows whose tilbuin is 1 or 2, and adds `ritskoðun` and yfirlit_innihald. Unlike
        /// the other lists for a custodian, it sorts by `auðkenni` and then id.
        /// </summary>
        public static DataTable sækjaAfhendingarlistaVörslustofnunar(int iID)
        {
            DataSet dstSkránigalisti = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStreng(), String.Format("SELECT id, `auðkenni`, heiti, `tímabil`, SF_finnaStadsetninguSkraningar(s.id) as staðsetning, `upplýsingastig`, skjalamyndari, `ritskoðun`, yfirlit_innihald FROM `skráningar` s WHERE `upplýsingastig`='Afhending' AND `vörslustofnun`={0}  and (`tilbuin` = 1 or tilbuin = 2)  ORDER BY `auðkenni`, id", iID));
            // Hefði ekki þurft að gera þetta ....
            DataTable dtbSkránigalisti = dstSkránigalisti.Tables[0].Copy();
            dtbSkránigalisti.TableName = "Skráningar";

            return dtbSkránigalisti;
        }

        /// <summary>
        /// Lists rows with tilbuin = 1 for one custodian. When pagenum is not 0, MySQL LIMIT
        /// offset,count is applied, with page as the number of rows skipped and pagenum as the row
        /// count. For example, page 20 and pagenum 10 give rows 21 to 30. A pagenum of 0 returns
        /// all rows.
        /// </summary>
        public static DataTable sækjaAfhendingarlistaVörslustofnunarVefur(int iID, int page, int pagenum)
        {
            DataSet dstSkránigalisti = new DataSet();
            if (cTenging.sækjaTengiStreng() == Properties.Settings.Default.connStrVef)
            {
                if (pagenum != 0)
                {
                    // page is used as a row offset, not a page number. The caller must multiply by
                    // the page size first.
                    dstSkránigalisti = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStreng(), String.Format("SELECT distinct(s.id), sk.id as skjalamyndari, s.`auðkenni`, s.heiti, s.`tímabil`, SF_finnaStadsetninguSkraningar(s.id) as staðsetning, s.`upplýsingastig`, (select count(*) from skráningar where skjalamyndari= sk.id) as fjoldi  FROM `skráningar` s, skjalamyndarar sk WHERE s.`upplýsingastig`='Afhending' AND s.`vörslustofnun`={0} and s.skjalamyndari = sk.id and s.`tilbuin` = 1 ORDER BY s.`heiti`, s.auðkenni limit {1}, {2}", iID, page, pagenum));
                }
                else
                {
                    dstSkránigalisti = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStreng(), String.Format("SELECT distinct(s.id), sk.id as skjalamyndari, s.`auðkenni`, s.heiti, s.`tímabil`, SF_finnaStadsetninguSkraningar(s.id) as staðsetning, s.`upplýsingastig`, (select count(*) from skráningar where skjalamyndari= sk.id) as fjoldi  FROM `skráningar` s, skjalamyndarar sk WHERE s.`upplýsingastig`='Afhending' AND s.`vörslustofnun`={0} and s.skjalamyndari = sk.id and s.`tilbuin` = 1 ORDER BY s.`heiti`, s.auðkenni", iID));
                }
                
            }
            else
            {
                if (pagenum != 0)
                {
                    // Same paging as above, without the `skjalamyndarar` join. Rows whose creator
                    // is missing from that table are still listed.
                    dstSkránigalisti = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStreng(), String.Format("SELECT  distinct(s.id),  s.`auðkenni`, s.heiti , s.skjalamyndari, s.`tímabil`, SF_finnaStadsetninguSkraningar(s.id) as staðsetning, s.`upplýsingastig`,(select count(*) from skráningar where skjalamyndari= s.skjalamyndari) as fjoldi  FROM `skráningar` s WHERE s.`upplýsingastig`='Afhending' AND s.`vörslustofnun`= {0}  and s.`tilbuin` = 1  ORDER BY s.`heiti`, s.auðkenni limit {1}, {2}", iID, page, pagenum));
                }
                else
                {
                    dstSkránigalisti = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStreng(), String.Format("SELECT  distinct(s.id),  s.`auðkenni`, s.heiti , s.skjalamyndari, s.`tímabil`, SF_finnaStadsetninguSkraningar(s.id) as staðsetning, s.`upplýsingastig`,(select count(*) from skráningar where skjalamyndari= s.skjalamyndari) as fjoldi  FROM `skráningar` s WHERE s.`upplýsingastig`='Afhending' AND s.`vörslustofnun`= {0}  and s.`tilbuin` = 1  ORDER BY s.`heiti`, s.auðkenni", iID));
                }                
            }
            // Hefði ekki þurft að gera þetta ....
            DataTable dtbSkránigalisti = dstSkránigalisti.Tables[0].Copy();
            dtbSkránigalisti.TableName = "Skráningar";

            return dtbSkránigalisti;
        }

        /// <summary>
        /// Gives the same result as sækjaAfhendingarlistaVörslustofnunarVefur on the Innra string
        /// for strNotandi, including the same page and pagenum meaning. The comparison only picks
        /// the query form.
        /// </summary>
        public static DataTable sækjaAfhendingarlistaVörslustofnunarVefurInnra(int iID, int page, int pagenum, string strNotandi)
        {
            DataSet dstSkránigalisti = new DataSet();
            if (cTenging.sækjaTengiStreng() == cTenging.sækjaTengiStrengInnra(strNotandi))
            {
                if (pagenum != 0)
                {
                    dstSkránigalisti = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStrengInnra(strNotandi), String.Format("SELECT distinct(s.id), sk.id as skjalamyndari, s.`auðkenni`, s.heiti, s.`tímabil`, SF_finnaStadsetninguSkraningar(s.id) as staðsetning, s.`upplýsingastig`, (select count(*) from skráningar where skjalamyndari= sk.id) as fjoldi  FROM `skráningar` s, skjalamyndarar sk WHERE s.`upplýsingastig`='Afhending' AND s.`vörslustofnun`={0} and s.skjalamyndari = sk.id and s.`tilbuin` = 1 ORDER BY s.`heiti`, s.auðkenni limit {1}, {2}", iID, page, pagenum));
                }
                else
                {
                    dstSkránigalisti = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStrengInnra(strNotandi), String.Format("SELECT distinct(s.id), sk.id as skjalamyndari, s.`auðkenni`, s.heiti, s.`tímabil`, SF_finnaStadsetninguSkraningar(s.id) as staðsetning, s.`upplýsingastig`, (select count(*) from skráningar where skjalamyndari= sk.id) as fjoldi  FROM `skráningar` s, skjalamyndarar sk WHERE s.`upplýsingastig`='Afhending' AND s.`vörslustofnun`={0} and s.skjalamyndari = sk.id and s.`tilbuin` = 1 ORDER BY s.`heiti`, s.auðkenni", iID));
                }

            }
            else
            {
                if (pagenum != 0)
                {
                    dstSkránigalisti = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStrengInnra(strNotandi), String.Format("SELECT  distinct(s.id),  s.`auðkenni`, s.heiti , s.skjalamyndari, s.`tímabil`, SF_finnaStadsetninguSkraningar(s.id) as staðsetning, s.`upplýsingastig`,(select count(*) from skráningar where skjalamyndari= s.skjalamyndari) as fjoldi  FROM `skráningar` s WHERE s.`upplýsingastig`='Afhending' AND s.`vörslustofnun`= {0}  and s.`tilbuin` = 1  ORDER BY s.`heiti`, s.auðkenni limit {1}, {2}", iID, page, pagenum));
                }
                else
                {
                    dstSkránigalisti = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStrengInnra(strNotandi), String.Format("SELECT  distinct(s.id),  s.`auðkenni`, s.heiti , s.skjalamyndari, s.`tímabil`, SF_finnaStadsetninguSkraningar(s.id) as staðsetning, s.`upplýsingastig`,(select count(*) from skráningar where skjalamyndari= s.skjalamyndari) as fjoldi  FROM `skráningar` s WHERE s.`upplýsingastig`='Afhending' AND s.`vörslustofnun`= {0}  and s.`tilbuin` = 1  ORDER BY s.`heiti`, s.auðkenni", iID));
                }
            }
            // Hefði ekki þurft að gera þetta ....
            DataTable dtbSkránigalisti = dstSkránigalisti.Tables[0].Copy();
            dtbSkránigalisti.TableName = "Skráningar";

            return dtbSkránigalisti;
        }

        /// <summary>
        /// On the web string, returns every custodian's rows with tilbuin = 1, with the creator and
        /// custodian names joined in. Otherwise it is limited to
        /// cNotandi.VirkurNotandi.VörslustofnunID. Either way the result has the same six column
        /// names.
        /// </summary>
        public static DataTable sækjaAfhendingarlistaAlltVefur()
        {
            DataSet dstSkránigalisti = new DataSet();
            if (cTenging.sækjaTengiStreng() == Properties.Settings.Default.connStrVef)
            {
                dstSkránigalisti = MySqlHelper.ExecuteDataset(Properties.Settings.Default.connStrVef, String.Format("SELECT sk.heiti as skjalamyndari, sk.id as skjalamyndariID, s.auðkenni, s.id, v.opinbert_heiti as vörslustofnun, v.id as vörslustofnunid FROM `skráningar` s, vörslustofnanir v, skjalamyndarar sk WHERE v.id = s.vörslustofnun and sk.id = s.skjalamyndari and s.`upplýsingastig`='Afhending' AND tilbuin = 1 order by sk.heiti;"));
            }
            else
            {
                // The unaliased literal 'vörslustofnun' becomes a column named vörslustofnun that
                // holds that same text in every row. The skjalamyndari column here carries
                // s.heiti, not a creator name from `skjalamyndarar`.
                dstSkránigalisti = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStreng(), String.Format("SELECT s.heiti as skjalamyndari, s.skjalamyndari as skjalamyndariID, s.auðkenni, s.id, 'vörslustofnun', s.vörslustofnun as vörslustofnunid FROM `skráningar` s  WHERE  s.`upplýsingastig`='Afhending' AND tilbuin = 1 AND s.vörslustofnun = {0} order by s.heiti;", cNotandi.VirkurNotandi.VörslustofnunID));
            }
            // Hefði ekki þurft að gera þetta ....
            DataTable dtbSkránigalisti = dstSkránigalisti.Tables[0].Copy();
            dtbSkránigalisti.TableName = "Skráningar";

            return dtbSkránigalisti;
        }

        /// <summary>
        /// Always runs the joined query of sækjaAfhendingarlistaAlltVefur on connStrVef, whatever
        /// the current connection string is.
        /// </summary>
        public static DataTable sækjaAfhendingarlistaAlltVefurYtri()
        {
            DataSet dstSkránigalisti = new DataSet();
            dstSkránigalisti = MySqlHelper.ExecuteDataset(Properties.Settings.Default.connStrVef, String.Format("SELECT sk.heiti as skjalamyndari, sk.id as skjalamyndariID, s.auðkenni, s.id, v.opinbert_heiti as vörslustofnun, v.id as vörslustofnunid FROM `skráningar` s, vörslustofnanir v, skjalamyndarar sk WHERE v.id = s.vörslustofnun and sk.id = s.skjalamyndari and s.`upplýsingastig`='Afhending' AND tilbuin = 1 order by sk.heiti;"));

            // Hefði ekki þurft að gera þetta ....
            DataTable dtbSkránigalisti = dstSkránigalisti.Tables[0].Copy();
            dtbSkránigalisti.TableName = "Skráningar";

            return dtbSkránigalisti;
        }

        /// <summary>
        /// Returns raw ids and `auðkenni` for all rows with tilbuin = 1 from the Innra database for
        /// strNotandi. The rows come in no set order.
        /// </summary>
        public static DataTable sækjaAfhendingarlistaAlltInnriVefur(string strNotandi)
        {
            DataSet dstSkránigalisti = new DataSet();
            dstSkránigalisti = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStrengInnra(strNotandi), String.Format("SELECT id, vörslustofnun, skjalamyndari, auðkenni FROM `skráningar` s where upplýsingastig = 'Afhending' AND tilbuin = 1;"));

            // Hefði ekki þurft að gera þetta ....
            DataTable dtbSkránigalisti = dstSkránigalisti.Tables[0].Copy();
            dtbSkránigalisti.TableName = "Skráningar";

            return dtbSkránigalisti;
        }

        /// <summary>
        /// Reads all rows with tilbuin = 1 from the Innra database, with no custodian filter. The
        /// constants strVorslustofnun and iVarsla label every row. The id column is named
        /// skjalamyndaraID here, while other lists use skjalamyndariID.
        /// </summary>
        public static DataTable sækjaAfhendingarlistaAlltInnriVefurNytt(string strNotandi, string strVorslustofnun, int iVarsla)
        {
            DataSet dstSkránigalisti = new DataSet();
            // strVorslustofnun is bound as a parameter. iVarsla is formatted into quotes, so
            // vörslustofnunid comes back as text, not as a number.
            dstSkránigalisti = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStrengInnra(strNotandi), String.Format("SELECT id, @vorslustofnun as vörslustofnun, '{0}' as vörslustofnunid, heiti as skjalamyndari, skjalamyndari as skjalamyndaraID, auðkenni FROM `skráningar` s where upplýsingastig = 'Afhending'  AND tilbuin = 1 order by skjalamyndari;", iVarsla), new MySqlParameter("@vorslustofnun", strVorslustofnun));

            // Hefði ekki þurft að gera þetta ....
            DataTable dtbSkránigalisti = dstSkránigalisti.Tables[0].Copy();
            dtbSkránigalisti.TableName = "Skráningar";

            return dtbSkránigalisti;
        }

        /// <summary>
        /// Returns id, vörslustofnun, skjalamyndari and `auðkenni` for all rows with tilbuin = 1
        /// from the Innra database for strNotandi, in no set order.
        /// </summary>
        public static DataTable sækjaAfhendingarlistaAlltInnriVefurSamthykkt(string strNotandi)
        {
            DataSet dstSkránigalisti = new DataSet();
            dstSkránigalisti = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStrengInnra(strNotandi), String.Format("SELECT id, vörslustofnun, skjalamyndari, auðkenni FROM `skráningar` s where upplýsingastig = 'Afhending' and tilbuin = 1;"));

            // Hefði ekki þurft að gera þetta ....
            DataTable dtbSkránigalisti = dstSkránigalisti.Tables[0].Copy();
            dtbSkránigalisti.TableName = "Skráningar";

            return dtbSkránigalisti;
        }

        /// <summary>
        /// Lists rows from connStrVef whose heiti starts with strStafur, and only for vörslustofnun
        /// 1. An empty prefix matches every heiti. `%` or `_` in strStafur act as wildcards.
        /// </summary>
        public static DataTable sækjaAfhendingarlistaAlltVefur(string strStafur)
        {
            DataSet dstSkránigalisti = new DataSet();
            // CONCAT builds the LIKE pattern from the bound value, so the prefix is never spliced
            // into the SQL text. The skjalamyndari column holds s.heiti, while the sort uses
            // sk.heiti.
            dstSkránigalisti = MySqlHelper.ExecuteDataset(Properties.Settings.Default.connStrVef, "SELECT s.heiti as skjalamyndari, sk.id as skjalamyndariID, s.auðkenni, s.id, v.opinbert_heiti as vörslustofnun, v.id as vörslustofnunid FROM `skráningar` s, vörslustofnanir v, skjalamyndarar sk WHERE v.id = s.vörslustofnun and sk.id = s.skjalamyndari and s.`upplýsingastig`='Afhending' AND tilbuin = 1 AND s.heiti like CONCAT(@stafur, '%') AND vörslustofnun = 1 order by sk.heiti;", new MySqlParameter("@stafur", strStafur));

            // Hefði ekki þurft að gera þetta ....
            DataTable dtbSkránigalisti = dstSkránigalisti.Tables[0].Copy();
            dtbSkránigalisti.TableName = "Skráningar";

            return dtbSkránigalisti;
        }

        /// <summary>
        /// Does the same prefix search on the current connection string, for custodian iVarsla,
        /// without joins. The vörslustofnun column again holds its own literal text.
        /// </summary>
        public static DataTable sækjaAfhendingarlistaAlltVefur(string strStafur, int iVarsla)
        {
            DataSet dstSkránigalisti = new DataSet();
            dstSkránigalisti = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStreng(), String.Format("SELECT s.heiti as skjalamyndari, s.skjalamyndari as skjalamyndariID, s.auðkenni, s.id, 'vörslustofnun', s.vörslustofnun as vörslustofnunid FROM `skráningar` s WHERE  s.`upplýsingastig`='Afhending' AND tilbuin = 1 AND s.heiti like CONCAT(@stafur, '%') and s.vörslustofnun = {0} order by s.heiti;", iVarsla), new MySqlParameter("@stafur", strStafur));

            // Hefði ekki þurft að gera þetta ....
            DataTable dtbSkránigalisti = dstSkránigalisti.Tables[0].Copy();
            dtbSkránigalisti.TableName = "Skráningar";

            return dtbSkránigalisti;
        }

        /// <summary>
        /// Returns the whole DataSet of a three-way join with SELECT *. Names that repeat across
        /// the tables, such as id, are given a numeric suffix by the data adapter, so callers must
        /// read those columns by position or by the suffixed name.
        /// </summary>
        public static DataSet sækjaAllt()
        {
            DataSet dstSkránigalisti = new DataSet();
            dstSkránigalisti = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStreng(), String.Format("SELECT * FROM skráningar s, vörslustofnanir v, skjalamyndarar sk where v.id = s.vörslustofnun and sk.id = s.skjalamyndari"));

            return dstSkránigalisti;
        }

        /// <summary>
        /// Lists rows of `athugasemdir_skjalavarða` with tynt = 0 and qr = 0, newest dags_skrad
        /// first. An empty strStaða returns every afgreitt value; any other value must match
        /// afgreitt exactly. A null strStaða takes the second branch and matches no row.
        /// </summary>
        public static DataTable sækjaAthugasemdirSkjalavarða(string strStaða)
        {
            DataSet dstSkránigalisti = new DataSet();
            string SQL=string.Empty;
            // Only string.Empty selects the unfiltered query. A null or blank string does not.
            if (strStaða == string.Empty)
            {
                SQL =String.Format("SELECT a.`id`, a.`auðkenni`, a.`heiti`, a.`afhar_nr`,a.`Gagn`, a.`athugasemd`, a.`skrad_af`, a.`dags_skrad`, a.`Skra`, a.`afgreitt`, athugasemdir_oll FROM `athugasemdir_skjalavarða` a where tynt = 0 and qr=0 order by dags_skrad desc;"); 
            }
            else
            {
                SQL = "SELECT a.`id`, a.`auðkenni`, a.`heiti`, a.`afhar_nr`,a.`Gagn`, a.`athugasemd`, a.`skrad_af`, a.`dags_skrad`, a.`Skra`, a.`afgreitt`, athugasemdir_oll FROM `athugasemdir_skjalavarða` a WHERE afgreitt= @stada and tynt = 0 and qr=0 order by dags_skrad desc;";
            }
            // @stada is passed in both cases. The first query has no placeholder, so the value is
            // simply not used there.
            dstSkránigalisti = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStrengInnra("0101701239"),SQL, new MySqlParameter("@stada", strStaða));

            DataTable dtbSkránigalisti = dstSkránigalisti.Tables[0].Copy();
            dtbSkránigalisti.TableName = "Skráningar";

            return dtbSkránigalisti;
        }
        /// <summary>
        /// Uses the same branching on strStaða as sækjaAthugasemdirSkjalavarða, but selects rows
        /// with tynt = 1.
        /// </summary>
        public static DataTable sækjaTyndaKassa(string strStaða)
        {
            DataSet dstSkránigalisti = new DataSet();
            string SQL = string.Empty;
            if (strStaða == string.Empty)
            {
                SQL = String.Format("SELECT a.`id`, a.`auðkenni`, a.`heiti`, a.`afhar_nr`,a.`Gagn`, a.`athugasemd`, a.`skrad_af`, a.`dags_skrad`, a.`Skra`, a.`afgreitt`, athugasemdir_oll FROM `athugasemdir_skjalavarða` a where tynt = 1 and qr=0 order by dags_skrad desc;");
            }
            else
            {
                SQL = "SELECT a.`id`, a.`auðkenni`, a.`heiti`, a.`afhar_nr`,a.`Gagn`, a.`athugasemd`, a.`skrad_af`, a.`dags_skrad`, a.`Skra`, a.`afgreitt`, athugasemdir_oll FROM `athugasemdir_skjalavarða` a WHERE afgreitt= @stada and tynt = 1 and qr=0 order by dags_skrad desc;";
            }
            dstSkránigalisti = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStrengInnra("0101701239"), SQL, new MySqlParameter("@stada", strStaða));

            DataTable dtbSkránigalisti = dstSkránigalisti.Tables[0].Copy();
            dtbSkránigalisti.TableName = "Skráningar";

            return dtbSkránigalisti;
        }

        /// <summary>
        /// Returns the `athugasemd` of the first unresolved ('Óafgreitt') row with tynt = 1 whose
        /// `auðkenni` starts with strID and whose gagn equals strGagn. With no match, the scalar is
        /// null, and Convert.ToString turns that into "". If several rows match, the one returned
        /// is not defined.
        /// </summary>
        public static string sækjaAthugsemdSkjalavarðar(string strID, string strGagn)
        {
            string strSkipun = "SELECT athugasemd FROM `athugasemdir_skjalavarða` a where auðkenni like CONCAT(@id, '%') and gagn = @gagn and afgreitt ='Óafgreitt' and tynt = 1 ";
            string strAthugasemd = Convert.ToString(MySqlHelper.ExecuteScalar(cTenging.sækjaTengiStreng(), strSkipun, new MySqlParameter("@id", strID), new MySqlParameter("@gagn", strGagn)));
            
            return strAthugasemd;
        }

        /// <summary>
        /// Returns the unpaged list of rows with tilbuin = 1 for one custodian, sorted by heiti
        /// only.
        /// </summary>
        public static DataTable sækjaAfhendingarlistaVörslustofnunarVefur(int iID)
        {
            DataSet dstSkránigalisti = new DataSet();
            if (cTenging.sækjaTengiStreng() == Properties.Settings.Default.connStrVef)
            {
                dstSkránigalisti = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStreng(), String.Format("SELECT distinct(s.id), sk.id as skjalamyndari, s.`auðkenni`, s.heiti, s.`tímabil`, SF_finnaStadsetninguSkraningar(s.id) as staðsetning, s.`upplýsingastig`, (select count(*) from skráningar where skjalamyndari= sk.id) as fjoldi  FROM `skráningar` s, skjalamyndarar sk WHERE s.`upplýsingastig`='Afhending' AND s.`vörslustofnun`={0} and s.skjalamyndari = sk.id and s.`tilbuin` = 1 ORDER BY s.`heiti`", iID));
            }
            else
            {
                // skjalamyndari is the constant 0 in this branch, while fjoldi is still counted
                // through the real s.skjalamyndari.
                dstSkránigalisti = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStreng(), String.Format("SELECT  distinct(s.id),  s.`auðkenni`, s.heiti , 0 as skjalamyndari, s.`tímabil`, SF_finnaStadsetninguSkraningar(s.id) as staðsetning, s.`upplýsingastig`,(select count(*) from skráningar where skjalamyndari= s.skjalamyndari) as fjoldi  FROM `skráningar` s WHERE s.`upplýsingastig`='Afhending' AND s.`vörslustofnun`= {0}  and s.`tilbuin` = 1  ORDER BY s.`heiti`", iID));
            }
            // Hefði ekki þurft að gera þetta ....
            DataTable dtbSkránigalisti = dstSkránigalisti.Tables[0].Copy();
            dtbSkránigalisti.TableName = "Skráningar";

            return dtbSkránigalisti;
        }

        /// <summary>
        /// Counts the rows that the paged sækjaAfhendingarlistaVörslustofnunarVefur query selects,
        /// using the same filter and the same join choice. For example, a count of 45 with pagenum
        /// 10 needs the offsets 0, 10, 20, 30 and 40.
        /// </summary>
        public static int sækjaCountAfhendingarlistaVörslustofnunarVefur(int iID)
        {
            int iCount = 0;
            if (cTenging.sækjaTengiStreng() == Properties.Settings.Default.connStrVef)
            {
                // On the web string, the join drops rows whose creator is missing from
                // `skjalamyndarar`, matching the join in the list query.
                iCount = Convert.ToInt32(MySqlHelper.ExecuteScalar(cTenging.sækjaTengiStreng(), String.Format("SELECT count(*)  FROM `skráningar` s, skjalamyndarar sk WHERE s.`upplýsingastig`='Afhending' AND s.`vörslustofnun`={0} and s.skjalamyndari = sk.id and s.`tilbuin` = 1", iID)));
            }
            else
            {
                iCount = Convert.ToInt32(MySqlHelper.ExecuteScalar(cTenging.sækjaTengiStreng(), String.Format("SELECT  count(*) FROM `skráningar` s WHERE s.`upplýsingastig`='Afhending' AND s.`vörslustofnun`= {0}  and s.`tilbuin` = 1", iID)));
            }

            return iCount;
        }

        /// <summary>
        /// Counts rows with tilbuin = 1 for all custodians. On the web string, rows without a
        /// matching creator are excluded, as in the joined lists.
        /// </summary>
        public static int sækjaCountAfhendingarlistaAllt()
        {
            int iCount = 0;
            if (cTenging.sækjaTengiStreng() == Properties.Settings.Default.connStrVef)
            {
                iCount = Convert.ToInt32(MySqlHelper.ExecuteScalar(cTenging.sækjaTengiStreng(), String.Format("SELECT count(*)  FROM `skráningar` s, skjalamyndarar sk WHERE s.`upplýsingastig`='Afhending' and s.skjalamyndari = sk.id and s.`tilbuin` = 1")));
            }
            else
            {
                iCount = Convert.ToInt32(MySqlHelper.ExecuteScalar(cTenging.sækjaTengiStreng(), String.Format("SELECT  count(*) FROM `skráningar` s WHERE s.`upplýsingastig`='Afhending' and s.`tilbuin` = 1"))); 
            }
            return iCount;
        }
        /// <summary>
        /// Lists unfinished handovers for one `skjalamyndari`: tilbuin 0 or NULL. Unlike the
        /// custodian lists, tilbuin = '' is not included.
        /// </summary>
        public static DataTable sækjaAfhendingarSkjalamyndara(int iID)
        {
            DataSet dstSkránigalisti = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStreng(), String.Format("SELECT id, `auðkenni`, heiti, `tímabil`, SF_finnaStadsetninguSkraningar(s.id) as staðsetning, `upplýsingastig`  FROM `skráningar` s WHERE `upplýsingastig`='Afhending' AND `skjalamyndari`={0} and (tilbuin = 0 or tilbuin is null) ORDER BY `auðkenni`, id", iID));
            // Hefði ekki þurft að gera þetta ....
            DataTable dtbSkránigalisti = dstSkránigalisti.Tables[0].Copy();
            dtbSkránigalisti.TableName = "Skráningar";

            return dtbSkránigalisti;
        }
        /// <summary>
        /// Counts the same rows that sækjaAfhendingarSkjalamyndara lists. Convert.ToInt32 turns
        /// MySQL's 64-bit count into an int.
        /// </summary>
        public static int sækjaFjoldaAfhendingarSkjalamyndara(int iID)
        {
            int iFjoldi = Convert.ToInt32(MySqlHelper.ExecuteScalar(cTenging.sækjaTengiStreng(), String.Format("SELECT COUNT(*) FROM `skráningar` s WHERE `upplýsingastig`='Afhending' AND `skjalamyndari`={0} and (tilbuin = 0 or tilbuin is null) ORDER BY `auðkenni`, id", iID)));
            
            return iFjoldi;
        }

        /// <summary>
        /// Lists a creator's rows with tilbuin = 1, with `ritskoðun` and yfirlit_innihald, sorted
        /// by `auðkenni` and then id.
        /// </summary>
        public static DataTable sækjaAfhendingarSkjalamyndaraTilbuid(int iID)
        {
            DataSet dstSkránigalisti = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStreng(), String.Format("SELECT id, `auðkenni`, heiti, `tímabil`, SF_finnaStadsetninguSkraningar(s.id) as staðsetning, `upplýsingastig`, `ritskoðun`, yfirlit_innihald  FROM `skráningar` s WHERE `upplýsingastig`='Afhending' AND `skjalamyndari`={0} and tilbuin = 1 ORDER BY `auðkenni`, id", iID));
            // Hefði ekki þurft að gera þetta ....
            DataTable dtbSkránigalisti = dstSkránigalisti.Tables[0].Copy();
            dtbSkránigalisti.TableName = "Skráningar";

            return dtbSkránigalisti;
        }

        #endregion
    }
}
