/*
 * Runs report queries against a MySQL database through MySqlHelper.ExecuteDataset and hands each
 * result back as a DataTable, leaving display or export to the caller. Most queries get their
 * connection string from cTenging.sækjaTengiStreng(); sækjaSkjalamyndaraSemTöflu reads
 * Properties.Settings.Default.connStrVef instead, and sækjaStakaAfhendinguInnra asks cTenging for
 * a string built from a user value. Methods that take a DataTable of ids turn every row's "id"
 * into a named parameter inside an IN list. The single-record lookups put an int straight into the
 * SQL text with string.Format. The nested classes are row shapes with private setters whose
 * property names follow the column aliases of these queries, and none of the methods here fill
 * them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using MySql.Data.MySqlClient;

namespace ClassLibraryGeymir
{
    public class cSkýrslur
    {
        /// <summary>
        /// The constructor is private, so the class cannot be instantiated and all its members are
        /// used statically.
        /// </summary>
        private cSkýrslur() { }

        /// <summary>
        /// Returns one row for each combination of skjalamyndari, yfirskjalaflokkur and efni, taken
        /// from the skráningar rows whose upplýsingastig is 'örk'. Names are looked up by id
        /// through correlated subqueries. For a row that shares its group with others, each column
        /// outside the GROUP BY comes from one of those rows, as MySQL picks.
        /// </summary>
        public static DataTable listaAllaGeymsluskrá()
        {
            // The yfirskjalaflokkur subqueries climb tilheyrir_skráningu three times (a to b to c
            // to d), so d is the record three levels above s. For example, if s=10 points to 7, 7
            // points to 3 and 3 points to 1, the heiti and tímabil come from record 1. If any link
            // is null, the LEFT JOINs give NULL rather than dropping the row.
            DataTable res = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStreng(),
                "select id,"+
"(select opinbert_heiti from vörslustofnanir where id=s.vörslustofnun) as vörslustofnun,"+
"(select heiti from skjalamyndarar where id=s.skjalamyndari) as skjalamyndari,"+
"(select auðkenni from skjalamyndarar where id=s.skjalamyndari) as auðkenniSkjalamyndara,"+
"(select d.heiti from skráningar a left join skráningar b on (a.tilheyrir_skráningu = b.id) left join skráningar c on (b.tilheyrir_skráningu = c.id) left join skráningar d on (c.tilheyrir_skráningu = d.id) where a.id = s.id) as yfirskjalaflokkur,"+
"(select d.tímabil from skráningar a left join skráningar b on (a.tilheyrir_skráningu = b.id) left join skráningar c on (b.tilheyrir_skráningu = c.id) left join skráningar d on (c.tilheyrir_skráningu = d.id) where a.id = s.id) as yfirskjalaflokkur_tímabil,"+
"s.auðkenni, s.tímabil, s.yfirlit_innihald as efni, s.athugasemdir,"+
"(select auðkenni from vörslustofnanir where id=s.vörslustofnun) as geymsla "+
"from "+
"(select * from skráningar where upplýsingastig='örk') s "+
"group by s.skjalamyndari, yfirskjalaflokkur, efni").Tables[0];
            // The returned table is the first table of the DataSet from ExecuteDataset, not a
            // copy.
            return res;
        }

        /// <summary>
        /// Works like listaSkjalaskrá's sibling listaAllaGeymsluskrá, with two changes: rows come
        /// from the ids in dtArkirIDs rather than from an upplýsingastig filter, and it adds
        /// skjalaflokkur and skjalaflokkur_tímabil. Those two climb only two links (a to b to c),
        /// so they describe the record two levels above s. Each row of dtArkirIDs must have an "id"
        /// column.
        /// </summary>
        public static DataTable listaSkjalaskrá(DataTable dtArkirIDs)
        {
            // The IN list starts with NULL so it is never empty. With no ids the condition becomes
            // "id in (NULL)", which is never true in SQL, so the query returns no rows instead of
            // failing to parse.
            string sql = "select id,"+
"(select opinbert_heiti from vörslustofnanir where id=s.vörslustofnun) as vörslustofnun,"+
"(select heiti from skjalamyndarar where id=s.skjalamyndari) as skjalamyndari,"+
"(select auðkenni from skjalamyndarar where id=s.skjalamyndari) as auðkenniSkjalamyndara,"+
"(select d.heiti from skráningar a left join skráningar b on (a.tilheyrir_skráningu = b.id) left join skráningar c on (b.tilheyrir_skráningu = c.id) left join skráningar d on (c.tilheyrir_skráningu = d.id) where a.id = s.id) as yfirskjalaflokkur,"+
"(select d.tímabil from skráningar a left join skráningar b on (a.tilheyrir_skráningu = b.id) left join skráningar c on (b.tilheyrir_skráningu = c.id) left join skráningar d on (c.tilheyrir_skráningu = d.id) where a.id = s.id) as yfirskjalaflokkur_tímabil,"+
"(select c.heiti from skráningar a left join skráningar b on (a.tilheyrir_skráningu = b.id) left join skráningar c on (b.tilheyrir_skráningu = c.id) where a.id = s.id) as skjalaflokkur,"+
"(select c.tímabil from skráningar a left join skráningar b on (a.tilheyrir_skráningu = b.id) left join skráningar c on (b.tilheyrir_skráningu = c.id) where a.id = s.id) as skjalaflokkur_tímabil,"+
"s.auðkenni, s.tímabil, s.yfirlit_innihald as efni, s.athugasemdir,"+
"(select auðkenni from vörslustofnanir where id=s.vörslustofnun) as geymsla "+
"from skráningar s where id in (NULL, ";

            // Holds one MySqlParameter for each id. The list's current Count gives the next
            // parameter its number.
            List<MySqlParameter> færibreytur = new List<MySqlParameter>();
            foreach (DataRow dr in dtArkirIDs.Rows)
            {
                // Names run @id0, @id1, and so on, so each one is unique within the statement.
                string nafn = "@id" + færibreytur.Count;
                // Each name is followed by ", ". The last separator is removed after the loop
                // ends.
                sql += nafn + ", ";
                // The id value is passed as a parameter rather than written into the SQL text, and
                // its type is whatever the DataRow holds.
                færibreytur.Add(new MySqlParameter(nafn, dr["id"]));
            }

            // Replaces the trailing ", " with a closing parenthesis and a newline. For two ids,
            // "in (NULL, @id0, @id1, " becomes "in (NULL, @id0, @id1)\n". The newline keeps the
            // GROUP BY appended next from running into the parenthesis.
            sql = System.Text.RegularExpressions.Regex.Replace(sql, ", $", ")\n");

            // Grouping collapses rows that share skjalamyndari, yfirskjalaflokkur and efni, so
            // fewer rows than ids can come back.
            sql += "group by s.skjalamyndari, yfirskjalaflokkur, efni";

            // The parameter array has to line up with the @id names placed in the SQL. Both come
            // from the same loop, so they match in count and order.
            DataTable res = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStreng(), sql, færibreytur.ToArray()).Tables[0];
            return res;
        }

        /// <summary>
        /// Fetches one skráningar row by id, with vörslustofnun, skjalamyndari, hver_skráði and
        /// hver_breytti swapped from ids to names by subqueries. LIMIT 1 means the table has zero
        /// or one row, and zero when the id does not exist.
        /// </summary>
        public static DataTable sækjaSkráninguSemTöflu(int iSkráning)
        {
            // iSkráning is an int, so string.Format writes only its decimal digits into the WHERE
            // clause.
            string sql = string.Format("SELECT id,"+ 
"(select opinbert_heiti from vörslustofnanir where id=s.vörslustofnun) as vörslustofnun, "+
"(select heiti from skjalamyndarar where id=s.skjalamyndari) as skjalamyndari, "+
"ritskoðun, auðkenni, heiti, tímabil, upplýsingastig, magn_lýsing, heiti_skjalamyndara, saga_skjalamyndara, saga_skjalanna, afhendingar_tilfærslur, yfirlit_innihald, tímaáætlanir, fyrirsjáanlegar_viðbætur, innri_skipan, skilyrði_aðgengi, skilyrði_endurprentun, tungumál, ytri_einkenni, hjálpargögn, tilvist_frumrita, tilvist_afrita, skyld_skjöl, útgáfuupplýsingar, athugasemdir, athugasemdir_skjalavarðar, reglur_venjur, dagsetningar, "+
"(select nafn from notendur where id=s.hver_skráði) as hver_skráði, dags_skráð, "+
"(select nafn from notendur where id=s.hver_breytti) as hver_breytti, dags_breytt "+
"FROM skráningar s where id={0} LIMIT 1", iSkráning);

            // Copy() returns a table with the same schema and rows that belongs to no DataSet,
            // unlike the tables returned by the list methods.
            return MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStreng(), sql).Tables[0].Copy();
        }

        /// <summary>
        /// Fetches one vörslustofnanir row by id. The two user-id columns are turned into names
        /// from notendur, and the table is copied out of its DataSet, as in sækjaSkráninguSemTöflu.
        /// </summary>
        public static DataTable sækjaVörslustofnunSemTöflu(int iVörslustofnun)
        {
            string sql = string.Format("SELECT id, auðkenni, opinbert_heiti, erlent_heiti, annað_heiti, tegund, aðsetur, samskiptaleiðir, samskiptaaðilar, saga_stofnunar, landfræðilegt_samhengi, stjórnsýsluheimildir, stjórnsýsluleg_staða, varðveislustefna, byggingar, skjalaforði, útgáfur, opnunartímar, aðgangsforsendur, aðgengi, rannsóknarþjónusta, afritunarþjónusta, almenningssvæði, lýsandi_auðkenni, einkennandi_heiti, reglur_staðlar, skráningarstaða, skráningarstig, dagsetningar, tungumál_letur, heimildir, athugasemdir,"+
"(select nafn from notendur where id=v.hver_skráði) as hver_skráði, dags_skráð, "+
"(select nafn from notendur where id=v.hver_breytti) as hver_breytti, dags_breytt "+
"FROM `vörslustofnanir` v "+
"WHERE v.id={0} LIMIT 1", iVörslustofnun);

            return MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStreng(), sql).Tables[0].Copy();
        }

        /// <summary>
        /// Fetches one skjalamyndarar row with columns from skjalamyndari_tengs LEFT JOINed on
        /// skjalamyndari. If several relation rows exist, LIMIT 1 keeps only the first row MySQL
        /// returns, so only one relation appears. If none exist, the st columns are NULL. The s.
        /// prefixes tell apart the columns that both tables share.
        /// </summary>
        public static DataTable sækjaSkjalamyndaraSemTöflu(int iSkjalamyndari)
        {
            string sql = string.Format("SELECT s.id, auðkenni, gerð, s.heiti, erlent_heiti, annað_heiti_aðlagað, annað_heiti, s.tímabil, saga, staðsetning, lagaleg_staða, hlutverk, tilheyrandi_lög, innri_stjórnun, almennt_samhengi,"+
"st.heiti as heiti_tengdra, st.gerð_tengsla, st.lýsing_tengsla, st.tímabil as tímasetning_tengsla,"+
"auðkenni_lands, auðkenni_vörslustofnunar, reglur_staðlar, skráningarstaða, skráningarstig, dagsetningar, tungumál, heimildir, athugasemdir,"+
"(select nafn from notendur where id=s.hver_skráði) as hver_skráði, s.dags_skráð, "+
"(select nafn from notendur where id=s.hver_breytti) as hver_breytti, s.dags_breytt "+
"FROM skjalamyndarar s LEFT JOIN skjalamyndari_tengs st on (s.id=st.skjalamyndari) "+
"WHERE s.id={0} LIMIT 1", iSkjalamyndari);

            // This query reads its connection string from Properties.Settings.Default.connStrVef,
            // not from cTenging, so it can reach a different database from the other methods.
            return MySqlHelper.ExecuteDataset(ClassLibraryGeymir.Properties.Settings.Default.connStrVef, sql).Tables[0].Copy();
        }

        /// <summary>
        /// Builds the rows for the límmiðar shape from the skráningar ids in dtArkirIDs. It uses
        /// the same NULL-led parameter list as listaSkjalaskrá and has no grouping. The aliases
        /// audkenni, afhendingarár and skjalaflokkur_kassi all carry the same auðkenni value.
        /// skjalID is the raw skjalamyndari id, and skjalaflokkur is the heiti of the record one
        /// level up through tilheyrir_skráningu.
        /// </summary>
        public static DataTable listaLímmiða(DataTable dtArkirIDs)
        {
            string sql = "SELECT id,"+
"(select heiti from skjalamyndarar where id=s.skjalamyndari) as skjalamyndari,"+
"s.skjalamyndari as skjalID,"+
"s.auðkenni as audkenni,"+
"auðkenni as afhendingarár,"+
"auðkenni as skjalaflokkur_kassi,"+
"tímabil,"+
"(select heiti from skráningar where id=s.tilheyrir_skráningu) as skjalaflokkur "+
"FROM `skráningar` s "+
"WHERE id  in (NULL, ";

            // Parameter naming and order follow listaSkjalaskrá: @id0, @id1 and so on, one for
            // each row's "id".
            List<MySqlParameter> færibreytur = new List<MySqlParameter>();
            foreach (DataRow dr in dtArkirIDs.Rows)
            {
                string nafn = "@id" + færibreytur.Count;
                sql += nafn + ", ";
                færibreytur.Add(new MySqlParameter(nafn, dr["id"]));
            }

            // With nothing appended after the list, the trailing ", " only needs a closing
            // parenthesis. An empty dtArkirIDs gives "in (NULL)" and no rows.
            sql = System.Text.RegularExpressions.Regex.Replace(sql, ", $", ")");

            DataTable res = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStreng(), sql, færibreytur.ToArray()).Tables[0];
            return res;
        }

        /// <summary>
        /// The property names match the columns of listaHillur, including stæða, which the query
        /// aliases from stæða_svæði.
        /// </summary>
        public class hillur
        {
            public int id { get; private set; }
            public string hús { get; private set; }
            public string herbergi { get; private set; }
            public string stæða { get; private set; }
            public string hilla { get; private set; }
            public string hillumetrar { get; private set; }
            public string athugasemdir { get; private set; }
            public string tegund { get; private set; }
            public string staðsetning { get; private set; }
        }

        /// <summary>
        /// Lists staðsetningar rows, named with their schema as geymsluskrá.staðsetningar, for the
        /// ids in dtStadirIDs. It uses the same NULL-led, numbered-parameter IN list as
        /// listaSkjalaskrá.
        /// </summary>
        public static DataTable listaHillur(DataTable dtStadirIDs)
        {
            // The alias stæða_svæði AS stæða gives the column the name used by the hillur shape.
            string sql = "SELECT s.`id`, s.`hús`, s.`herbergi`, s.`stæða_svæði` as stæða, s.`hilla`, s.`hillumetrar`, s.`athugasemdir`, s.`tegund`, s.`staðsetning` FROM `geymsluskrá`.`staðsetningar` s "+
"WHERE id  in (NULL, ";

            List<MySqlParameter> færibreytur = new List<MySqlParameter>();
            foreach (DataRow dr in dtStadirIDs.Rows)
            {
                string nafn = "@id" + færibreytur.Count;
                sql += nafn + ", ";
                færibreytur.Add(new MySqlParameter(nafn, dr["id"]));
            }

            // Closes the IN list. If dtStadirIDs has no rows, the SQL still parses and returns an
            // empty table.
            sql = System.Text.RegularExpressions.Regex.Replace(sql, ", $", ")");

            DataTable res = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStreng(), sql, færibreytur.ToArray()).Tables[0];
            return res;
        }

        #region Innri klasar sem notaðir eru til að auðvelda kóðun á DB köllum
        /// <summary>
        /// Matches, column for column, the result of listaSkjalaskrá, including the skjalaflokkur
        /// pair that listaAllaGeymsluskrá does not return.
        /// </summary>
        public class skjalaskrá
        {
            public int id { get; private set; }
            public string vörslustofnun { get; private set; }
            public string skjalamyndari { get; private set; }
            public string auðkenniSkjalamyndara { get; private set; }
            public string yfirskjalaflokkur { get; private set; }
            public string yfirskjalaflokkur_tímabil { get; private set; }
            public string skjalaflokkur { get; private set; }
            public string skjalaflokkur_tímabil { get; private set; }
            public string auðkenni { get; private set; }
            public string tímabil { get; private set; }
            public string efni { get; private set; }
            public string athugasemdir { get; private set; }
            public string geymsla { get; private set; }
        }

        /// <summary>
        /// Follows the column list of sækjaSkráninguSemTöflu. Here the key is ID while the query
        /// returns id. vörslustofnun, skjalamyndari, hver_skráði and hver_breytti hold the
        /// looked-up names, not ids.
        /// </summary>
        public class skráning
        {
            public int ID { get; private set; }
            public string vörslustofnun { get; private set; }
            public string skjalamyndari { get; private set; }
            public string ritskoðun { get; private set; }
            public string auðkenni { get; private set; }
            public string heiti { get; private set; }
            public string tímabil { get; private set; }
            public string upplýsingastig { get; private set; }
            public string magn_lýsing { get; private set; }
            public string heiti_skjalamyndara { get; private set; }
            public string saga_skjalamyndara { get; private set; }
            public string saga_skjalanna { get; private set; }
            public string afhendingar_tilfærslur { get; private set; }
            public string yfirlit_innihald { get; private set; }
            public string tímaáætlanir { get; private set; }
            public string fyrirsjáanlegar_viðbætur { get; private set; }
            public string innri_skipan { get; private set; }
            public string skilyrði_aðgengi { get; private set; }
            public string skilyrði_endurprentun { get; private set; }
            public string tungumál { get; private set; }
            public string ytri_einkenni { get; private set; }
            public string hjálpargögn { get; private set; }
            public string tilvist_frumrita { get; private set; }
            public string tilvist_afrita { get; private set; }
            public string skyld_skjöl { get; private set; }
            public string útgáfuupplýsingar { get; private set; }
            public string athugasemdir { get; private set; }
            public string athugasemdir_skjalavarðar { get; private set; }
            public string reglur_venjur { get; private set; }
            public string dagsetningar { get; private set; }
            public string hver_skráði { get; private set; }
            public string dags_skráð { get; private set; }
            public string hver_breytti { get; private set; }
            public string dags_breytt { get; private set; }
        }

        /// <summary>
        /// Follows the column list of sækjaVörslustofnunSemTöflu, with hver_skráði and hver_breytti
        /// holding names from notendur.
        /// </summary>
        public class vörslustofnun
        {
            public int id { get; private set; }
            public string auðkenni { get; private set; }
            public string opinbert_heiti { get; private set; }
            public string erlent_heiti { get; private set; }
            public string annað_heiti { get; private set; }
            public string tegund { get; private set; }
            public string aðsetur { get; private set; }
            public string samskiptaleiðir { get; private set; }
            public string samskiptaaðilar { get; private set; }
            public string saga_stofnunar { get; private set; }
            public string landfræðilegt_samhengi { get; private set; }
            public string stjórnsýsluheimildir { get; private set; }
            public string stjórnsýsluleg_staða { get; private set; }
            public string varðveislustefna { get; private set; }
            public string byggingar { get; private set; }
            public string skjalaforði { get; private set; }
            public string útgáfur { get; private set; }
            public string opnunartímar { get; private set; }
            public string aðgangsforsendur { get; private set; }
            public string aðgengi { get; private set; }
            public string rannsóknarþjónusta { get; private set; }
            public string afritunarþjónusta { get; private set; }
            public string almenningssvæði { get; private set; }
            public string lýsandi_auðkenni { get; private set; }
            public string einkennandi_heiti { get; private set; }
            public string reglur_staðlar { get; private set; }
            public string skráningarstaða { get; private set; }
            public string skráningarstig { get; private set; }
            public string dagsetningar { get; private set; }
            public string tungumál_letur { get; private set; }
            public string heimildir { get; private set; }
            public string athugasemdir { get; private set; }
            public string hver_skráði { get; private set; }
            public string dags_skráð { get; private set; }
            public string hver_breytti { get; private set; }
            public string dags_breytt { get; private set; }
        }
        /// <summary>
        /// Follows sækjaSkjalamyndaraSemTöflu. heiti_tengdra, gerð_tengsla, lýsing_tengsla and
        /// tímasetning_tengsla hold the single relation row that query returns from
        /// skjalamyndari_tengs.
        /// </summary>
        public class skjalamyndari
        {   
            public int id { get; private set; }
            public string auðkenni { get; private set; }
            public string gerð { get; private set; }
            public string heiti { get; private set; }
            public string erlent_heiti { get; private set; }
            public string annað_heiti_aðlagað { get; private set; }
            public string annað_heiti { get; private set; }
            public string tímabil { get; private set; }
            public string saga { get; private set; }
            public string staðsetning { get; private set; }
            public string lagaleg_staða { get; private set; }
            public string hlutverk { get; private set; }
            public string tilheyrandi_lög { get; private set; }
            public string innri_stjórnun { get; private set; }
            public string almennt_samhengi { get; private set; }
            public string heiti_tengdra { get; private set; }
            public string gerð_tengsla { get; private set; }
            public string lýsing_tengsla { get; private set; }
            public string tímasetning_tengsla { get; private set; }
            public string auðkenni_lands { get; private set; }
            public string auðkenni_vörslustofnunar { get; private set; }
            public string reglur_staðlar { get; private set; }
            public string skráningarstaða { get; private set; }
            public string skráningarstig { get; private set; }
            public string dagsetningar { get; private set; }
            public string tungumál { get; private set; }
            public string heimildir { get; private set; }
            public string athugasemdir { get; private set; }
            public string hver_skráði { get; private set; }
            public string dags_skráð { get; private set; }
            public string hver_breytti { get; private set; }
            public string dags_breytt { get; private set; }
        }

        /// <summary>
        /// Has properties for six of the columns that listaLímmiða returns. That query's audkenni
        /// and skjalID columns have no matching property here.
        /// </summary>
        public class límmiðar
        {
            public int id {get; private set;}
            public string skjalamyndari { get; private set; }
            public string afhendingarár { get; private set; }
            public string skjalaflokkur_kassi { get; private set; }
            public string skjalaflokkur { get; private set; }
            public string tímabil { get; private set; }
        }
        #region Notað í listun vörslustofnana og skjalamyndara

        /// <summary>
        /// Ids and the count fjoldi are uint, unlike the int ids of the shapes above.
        /// </summary>
        public class listunSkjalaskráninga
        {
            public uint id { get; private set; }
            public string auðkenni { get; private set; }
            public string heiti { get; private set; }            
            public string tímabil { get; private set; }
            public string staðsetning { get; private set; }
            public uint fjoldi { get; private set; }
        }

        /// <summary>
        /// Holds a subset of the skjalamyndari fields, with a uint id.
        /// </summary>
        public class listunSkjalamyndara
        {
            public uint id { get; private set; }
            public string auðkenni { get; private set; }
            public string gerð { get; private set; }
            public string heiti { get; private set; }
            public string tímabil { get; private set; }
            public string auðkenni_vörslustofnunar { get; private set; }
            public string skráningarstaða { get; private set; }
            public string skráningarstig { get; private set; }
        }

        /// <summary>
        /// Holds a subset of the vörslustofnun fields, with a uint id.
        /// </summary>
        public class listunVörslustofnana
        {
            public uint id { get; private set; }
            public string auðkenni { get; private set; }
            public string opinbert_heiti { get; private set; }
            public string lýsandi_auðkenni { get; private set; }
            public string tegund { get; private set; }
            public string skráningarstaða { get; private set; }
            public string skráningarstig { get; private set; }
        }
        #endregion

        /// <summary>
        /// Fetches afhendingaskrá rows whose ID equals the given int, written into the SQL with
        /// string.Format. Most ASCII column names are aliased to accented names, such as
        /// afhendingaar to afhendingaár and stada to staða, and those are the names the afhending
        /// shape uses. No LIMIT is applied, so the result has as many rows as match ID. The
        /// returned table is the DataSet's first table, not a copy.
        /// </summary>
        public static DataTable sækjaStakaAfhendingu(int ID)
        {
            DataSet vaf_afhending;
            vaf_afhending = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStreng(),
                    string.Format("SELECT `ID`,  `afhendingaar` as afhendingaár, `afhendinganr` as afhendinganr, `fra_ar` as fra_ár, `til_ar` as til_ár, `motttakandi` as mótttakandi, `Tegund`, `afhendingaradili` as afhendingaraðili, `heiti`, `innihald`, `afhent_annad`, `gerd` as gerð, `stada` as staða, `vorslustofnun`, `vorslunumer` as vörslunúmer, `dags_skrað` as dags_skráð, `skrad_af` as skráð_af, `dags_breytt`, `breytt_af` , `dags_mott`, `athugasemdir`, `skraext`, `hillumetrar`, `gagnastaerd`,  `heimilisfang`, `tengilidur`    FROM afhendingaskrá a where ID ={0};", ID));

            DataTable dt = new DataTable();
            dt = vaf_afhending.Tables[0];

            return dt;
        }

        /// <summary>
        /// Runs the same query as sækjaStakaAfhendingu, except that the connection string comes
        /// from cTenging.sækjaTengiStrengInnra with strNotandi, so which connection is used depends
        /// on the value passed.
        /// </summary>
        public static DataTable sækjaStakaAfhendinguInnra(int ID, String strNotandi)
        {
            DataSet vaf_afhending;
            vaf_afhending = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStrengInnra(strNotandi),
                    string.Format("SELECT `ID`,  `afhendingaar` as afhendingaár, `afhendinganr` as afhendinganr, `fra_ar` as fra_ár, `til_ar` as til_ár, `motttakandi` as mótttakandi, `Tegund`, `afhendingaradili` as afhendingaraðili, `heiti`, `innihald`, `afhent_annad`, `gerd` as gerð, `stada` as staða, `vorslustofnun`, `vorslunumer` as vörslunúmer, `dags_skrað` as dags_skráð, `skrad_af` as skráð_af, `dags_breytt`, `breytt_af` , `dags_mott`, `athugasemdir`, `skraext`, `hillumetrar`, `gagnastaerd`,  `heimilisfang`, `tengilidur`    FROM afhendingaskrá a where ID ={0};", ID));

            DataTable dt = new DataTable();
            dt = vaf_afhending.Tables[0];

            return dt;
        }

        /// <summary>
        /// Most property names equal the column aliases of sækjaStakaAfhendingu. Dates skráð and
        /// breytt are typed as DateTime, while dags_mott stays a string. ID is uint, and several
        /// numeric fields are int.
        /// </summary>
        public class afhending
        {
            public uint ID { get; private set; }
            public int afhendingaár { get; private set; }
            public int afhendinganr { get; private set; }
            public string fra_ár { get; private set; }
            public string til_ár { get; private set; }
            public string mótttakandi { get; private set; }
            public string tegund { get; private set; }
            public string afhendingaraðili { get; private set; }
            public string heiti { get; private set; }
            public string innihald { get; private set; }
            public string afhent_annað { get; private set; }
            public string gerð { get; private set; }
            public string staða { get; private set; }
            public int vörslustofnun { get; private set; }
            public int vörslunúmer { get; private set; }
            public DateTime dags_skráð { get; private set; }
            public string skráð_af { get; private set; }
            public DateTime dags_breytt { get; private set; }
            public string breytt_af { get; private set; }
            public string dags_mott { get; private set; }
            public string athugasemdir { get; private set; }
            public int skraext { get; private set; }
            public string hillumetrar { get; private set; }
            public int gagnastaerd { get; private set; }
            public string heimilisfang { get; private set; }
            public string tengilidur { get; private set; }
        }

        /// <summary>
        /// Keeps the ASCII spellings afhendingaar, fra_ar and til_ar, not the accented aliases that
        /// afhending uses.
        /// </summary>
        public class listunAfhendinga
        {
            public uint ID { get; private set; }
            public int afhendingaar { get; private set; }
            public int afhendinganr { get; private set; }
            public string fra_ar { get; private set; }
            public string til_ar { get; private set; }
            public string afhendingaradili { get; private set; }
            public string innihald { get; private set; }
            public string heiti { get; private set; }
            public string hillumetrar { get; private set; }
            public string Staðsetning { get; private set; }
        }

        /// <summary>
        /// Holds order rows. The int fields are karfa and tekkad, and every date is kept as a
        /// string.
        /// </summary>
        public class pantanir
        {
            public uint id { get; private set; }
            public string audkenni { get; private set; }
            public int karfa { get; private set; }
            public string nafn { get; private set; }
            public string heiti { get; private set; }
            public string heiti_skjalamyndara { get; private set; }
            public string afhendingar_tilfærslur { get; private set; }
            public string skilabod { get; private set; }
            public string staðsetning { get; private set; }
            public string staðsetning_nu { get; private set; }
            public string stada { get; private set; }
            public string yfirlit_innihald { get; private set; }
            public string skilyrði_aðgengi { get; private set; }
            public int tekkad { get; private set; }
            public string athugasemdir { get; private set; }
            public string timabil { get; private set; }
            public string dagspantad { get; private set; }
            public string skrad { get; private set; }
            public string skrad_af { get; private set; }
            public string dags_skodun { get; private set; }
            public string dags_sott { get; private set; }
            public string dags_lanad { get; private set; }
            public string dags_skilad { get; private set; }
            public string dags_lokid { get; private set; }

        }

        public class listunAfhendingar
        {
        }

        
        /// <summary>
        /// Holds an int fjoldi and an int pantanir for each string staddur.
        /// </summary>
        public class skyrslurPantanir
        {
            public int fjoldi { get; private set; }
            public string staddur { get; private set; }
            public int pantanir { get; private set; }
        }

        /// <summary>
        /// Like skyrslurPantanir, but the counts are paired with a DateTime dagur instead of a
        /// string.
        /// </summary>
        public class skyrslurPantanirFjoldi
        {
            public int fjoldi { get; private set; }
            public DateTime dagur { get; private set; }
            public int pantanir { get; private set; }
        }
        /// <summary>
        /// Holds a count fjoldi together with the strings skjalasafn and skra.
        /// </summary>
        public class oftastPantad
        {
            public int fjoldi { get; private set; }
            public string skjalasafn { get; private set; }
            public string skra { get; private set; }
        }
        /// <summary>
        /// Adds a gagn string to the fields of oftastPantad.
        /// </summary>
        public class oftastPantadGagn
        {
            public int fjoldi { get; private set; }
            public string skjalasafn { get; private set; }
            public string gagn { get; private set; }
            public string skra { get; private set; }
        }

        /// <summary>
        /// Holds two int counts, afhendingaskra and geymsluskra.
        /// </summary>
        public class pantadUr
        {
            public int afhendingaskra { get; private set; }
            public int geymsluskra { get; private set; }
        }
        /// <summary>
        /// Both fields are int, so skra holds a number here, not text.
        /// </summary>
        public class pantadFra
        {
            public int fjoldi { get; private set; }
            public int skra { get; private set; }
        }
        /// <summary>
        /// timi is a double, while maxtimi and fjoldi are whole numbers.
        /// </summary>
        public class timiHvertPantad
        {
            public string staddur { get; private set; }
            public double timi { get; private set; }
            public int maxtimi { get; private set; }
            public int fjoldi { get; private set; }
        }

        /// <summary>
        /// Holds per-name figures: a double timi, and int timiMax_utlans, fj_pantana and askja,
        /// with the string hlutverk.
        /// </summary>
        public class notendurPontun
        {
            public string nafn { get; private set; }
            public double timi { get; private set; }
            public int timiMax_utlans { get; private set; }
            public int fj_pantana { get; private set; }
            public int askja { get; private set; }
            public string hlutverk { get; private set; }
        }
        /// <summary>
        /// Holds a count fjoldi and a total alls for each staddur_a.
        /// </summary>
        public class adgengiGeymsla
        {
            public string staddur_a { get; private set; }
            public int fjoldi { get; private set; }
            public int alls { get; private set; }
        }

        /// <summary>
        /// Has the same shape as adgengiGeymsla, but the key property is named staddur.
        /// </summary>
        public class adgengiAfhending
        {
            public string staddur { get; private set; }
            public int fjoldi { get; private set; }
            public int alls { get; private set; }
        }

        /// <summary>
        /// Holds five int counts, with alls as the last field.
        /// </summary>
        public class notendurPantad
        {
            public int gild { get; private set; }
            public int ógild { get; private set; }
            public int starfsmenn { get; private set; }
            public int skjalamyndarar { get; private set; }
            public int alls { get; private set; }
        }
        /// <summary>
        /// Holds ár and Mánuður as ints next to hlutverk and a count. Mánuður is capitalised,
        /// unlike the other properties.
        /// </summary>
        public class notendurNyskrad
        {
            public int ár { get; private set; }
            public int Mánuður { get; private set; }
            public string hlutverk { get; private set; }
            public int fjoldi { get; private set; }
        }
        /// <summary>
        /// Holds one count for each heimili string.
        /// </summary>
        public class notendurHeimili
        {
            public string heimili { get; private set; }
            public int fjoldi { get; private set; }
        }
        /// <summary>
        /// virk is the only bool. The other fields, dags_skráð included, are strings.
        /// </summary>
        public class staðsetningaSaga
        {
            public string safn { get; private set; }
            public string heiti { get; private set; }
            public string tegund { get; private set; }
            public string hver_skráði { get; private set; }
            public string dags_skráð { get; private set; }
            public bool virk { get; private set; }
            public string brettanumer { get; private set; }
        }

        /// <summary>
        /// Holds five strings per row, including upplysingastig, villa and filemaker.
        /// </summary>
        public class villurIpmort
        {
            public string upplysingastig { get; private set; }
            public string villa { get; private set; }
            public string heiti { get; private set; }
            public string filemaker { get; private set; }
            public string auðkenni { get; private set; }
        }
        /// <summary>
        /// Each field is a string, including Laust, Límmiðar and the virk and óvirk variants for
        /// geymsla and afhending, so any counts arrive as text.
        /// </summary>
        public class stadsetningListi
        {
            public string staðsetning { get; private set; }
            public string hús { get; private set; }
            public string herbergi { get; private set; }
            public string stæða_svæði { get; private set; }
            public string hilla { get; private set; }
            public string hillumetrar { get; private set; }
            public string tegund { get; private set; }
            public string athugasemdir { get; private set; }
            public string Laust { get; private set; }
            public string Límmiðar { get; private set; }
            public string geymsla_virk { get; private set; }
            public string geymsla_óvirk { get; private set; }
            public string afhending_virk { get; private set; }
            public string afhending_óvirk { get; private set; }
            public string sofn { get; private set; }
            public string afhending { get; private set; }
            public string geymsla { get; private set; }
        }

        #endregion
    }
}
