using System;
using System.Data;
using System.Net.NetworkInformation;
using System.Text.RegularExpressions;
using MySql.Data.MySqlClient;

namespace ClassLibraryGeymir
{
    /// <summary>
    /// Þetta er klasi sem heldur utan um einn skjalamyndara sem eru til í MySQL-gagnagrunni.<br></br>
    /// Bæði er notað til þess að sækja skjalamyndara til birtingar og skráningar.
    /// </summary>
    public class cSkjalamyndari
    {
        /// <summary>
        /// 0 means the record is not stored; Vista inserts when this is 0 and updates otherwise.
        /// </summary>
        private int m_iID = 0;
        /// <summary>
        /// Lýsing á auðkenni stofnunar, persónu eða fjölskyldu. (Strengur án sniðs, einn reitur) Þessi reitur er skyldur.
        /// </summary>
        public string Auðkenni = "";
        /// <summary>
        /// Opinbert auðkenni skjalamyndara, þ.e. kennitala.
        /// </summary>
        public string Auðkenni_opinbert = "";
        /// <summary>
        /// Stofnun, einstaklingur, fjölskylda. (Strengur sem vísar í kóðaflokk, einn reitur) Þessi reitur er skyldur, sjálfgefið er 'Opinber stofnun'.
        /// </summary>
        public string Gerð = "Opinber stofnun";
        private DataTable m_dtbGerð = null;
        /// <summary>
        /// Sniðmát vörslu-erlenda-2.b
        /// </summary>
        public string Heiti = "";
        /// <summary>
        /// Sniðmát vörslu-erlenda-2.b
        /// </summary>
        public string ErlentHeiti = "";
        /// <summary>
        /// Sniðmát vörslu-erlenda-2.b
        /// </summary>
        public string AnnaðHeitiAðlagað = "";
        /// <summary>
        /// Sniðmát vörslu-erlenda-2.b
        /// </summary>
        public string AnnaðHeiti = "";
        /// <summary>
        /// Dagsetning eða tímabil, Sniðmát vörslu-erlenda-2.b. Upphafsár og lokadagsetning mynda saman tímabil.<br></br>
        /// Í eftirfarandi dálkum skal færa upphafsdagsetningu, hafi hún verið fyrir hendi, ekki er þörf á að færa inn lokadagsetningu. Fullnægjandi er að færa inn á þennan reit eingöngu. Hafi aðeins upphafsdagsetning verið færð inn skal skrá upphafstákn (/) á eftir dagsetningunni.
        /// </summary>
        public string Tímabil = "";
        /// <summary>
        /// Saga einstaklings eða stofnunar, Sniðmát vörslu-erlenda-2.b
        /// </summary>
        public string Saga = "";
        public string Staðsetning = "";
        /// <summary>
        /// Lagalega staða einstaklings eða stofnunar. Sniðmát vörslu-erlenda-2.b
        /// </summary>
        public string Lagaleg_staða = "";
        /// <summary>
        /// Hlutverk einstaklings í atvinnu, eða hlutverk stofnunar. Sniðmát vörslu-erlenda-2.b
        /// </summary>
        public string Hlutverk = "";
        /// <summary>
        /// Lög sem eiga við um vörsluræna einingu. Sniðmát vörslu-erlenda-2.b
        /// </summary>
        public string TilheyrandiLög = "";
        /// <summary>
        /// Innri stjórn. Sniðmát vörslu-erlenda-2.b
        /// </summary>
        public string InnriStjórnun = "";
        /// <summary>
        /// Almennt samhengi, Sniðmát vörslu-erlenda-2.b
        /// </summary>
        public string AlmenntSamhengi = "";
        /// <summary>
        /// Null until sækjaTengsl runs; afterwards it holds relations seen from this creator's
        /// side.
        /// </summary>
        private System.Data.DataTable m_dtbTengsl = null;
        /// <summary>
        /// Auðkenni lands í tveimur stöfum, t.d. 'IS'.
        /// </summary>
        public string AuðkenniLands = "";
        /// <summary>
        /// Opinbert auðkenni vörslustofnunar sem ber ábyrgð á skjalamyndaranum. Skjalamyndari hefur aðeins einn umsjónaraðila, þ.e. vörslustofnun, sem er tilgreind í þessum dálki. Sniðmát vörslu-erlenda-2.b
        /// </summary>
        public string AuðkenniVörslustofnunar = "";
        /// <summary>
        /// Hverjar þær alþjóðlegu reglur eða staðlar sem skráningin fylgir.
        /// </summary>
        public string ReglurStaðlar = "";
        /// <summary>
        /// Staða lýsingarinnar. Sniðmát vörslu-erlenda-2.b
        /// </summary>
        public string Skráningarstaða = "Drög að lýsingu";
        private DataTable m_dtbSkráningarstaða = null;
        /// <summary>
        /// Skráningarstig lýsingarinnar.
        /// </summary>
        public string Skráningarstig = "Lágmarks skráning";
        private DataTable m_dtbSkráningarstig = null;
        /// <summary>
        /// Sniðmát vörslu-erlenda-2.b
        /// </summary>
        public string Dagsetningar = "";
        /// <summary>
        /// Sniðmát vörslu-erlenda-2.b
        /// </summary>
        public string Tungumál = "";
        /// <summary>
        /// Sniðmát vörslu-erlenda-2.b
        /// </summary>
        public string Heimildir = "";
        /// <summary>
        /// Sniðmát vörslu-erlenda-2.b
        /// </summary>
        public string Athugasemdir = "";
        /// <summary>
        /// Empty until the first Vista, which sets it to that call's user.
        /// </summary>
        private string m_strHverSkráði = "";
        /// <summary>
        /// DateTime.MinValue means "no date" and is stored as NULL.
        /// </summary>
        private DateTime m_dtmDagsSkráð = DateTime.MinValue;
        private string m_strHverBreytti = "";
        private DateTime m_dtmDagsBreytt = DateTime.MinValue;
        /// <summary>
        /// Column comments from information_schema, keyed by column name.
        /// </summary>
        private DataTable m_dtbDálkaComment = null;

        /// <summary>
        /// Smíðar tóman skjalamyndara og sækir lista yfir gerðir, skráningarstöður, skráningarstig og athugasemdir dálka.
        /// </summary>
        public cSkjalamyndari() {
            // m_iID is still 0 here, so Tengs gets the columns of skjalamyndari_tengs together
            // with any rows whose skjalamyndari is 0.
            m_dtbGerð = sækjaEnum("skjalamyndarar", "gerð");
            sækjaTengsl();
            m_dtbSkráningarstaða = sækjaEnum("skjalamyndarar", "skráningarstaða");
            m_dtbSkráningarstig = sækjaEnum("skjalamyndarar", "skráningarstig");
            m_dtbDálkaComment = sækjaDálkaComments("skjalamyndarar");
        }  // smíður
        /// <summary>
        /// Þegar þessi klasi er smíðaður er fyrst tekið upp innihald á báðum töflunum 'skjalamyndarar' og 'skjalamyndari_tengs' fyrir þann auðkenndan skjalamyndara sem sendur er sem viðfang klasans.
        /// <example> 
        /// Til dæmis:
        /// <code> cSkjalamyndari clsSkjalMyndhöfundur = new cSkjalamyndari(37);//37 er ID þessa skjalamyndara í gagnagrunni </code>
        /// </example>
        /// </summary>
        /// <param name="iID">Innsláttarbreyta: iID er innsláttarbreyta metfangsins.</param>
        public cSkjalamyndari(int iID) {
            // The record is loaded before the lists. If no row has this id, the fields get the
            // hreinsaHlut defaults.
            sækjaSkjalamyndara(iID);
            m_dtbGerð = sækjaEnum("skjalamyndarar", "gerð");
            m_dtbSkráningarstaða = sækjaEnum("skjalamyndarar", "skráningarstaða");
            m_dtbSkráningarstig = sækjaEnum("skjalamyndarar", "skráningarstig");
            m_dtbDálkaComment = sækjaDálkaComments("skjalamyndarar");
        }   // smíður
        /// <summary>
        /// Þegar þessi klasi er smíðaður er fyrst tekið upp innihald á báðum töflunum 'skjalamyndari' og 'skjalamyndari_tengs' fyrir þann auðkenndan skjalamyndara sem sendur er sem viðfang klasans.
        /// <example> 
        /// Til dæmis:
        /// <code> cSkjalamyndari clsSkjalMyndhöfundur = new cSkjalamyndari("IS ABC myndhöfundur-1");//Auðkennið segir til um hver er þessi skjalamyndari í gagnagrunni </code> 
        /// </example>
        /// </summary>
        /// <param name="strAuðkenni">Innsláttarbreyta: strAuðkenni er innsláttarbreyta metfangsins.</param>
        public cSkjalamyndari(string strAuðkenni) {
            // Resolves the text as an auðkenni first and then as part of a name, as in
            // sækjaSkjalamyndara(string).
            sækjaSkjalamyndara(strAuðkenni);
            m_dtbGerð = sækjaEnum("skjalamyndarar", "gerð");
            m_dtbSkráningarstaða = sækjaEnum("skjalamyndarar", "skráningarstaða");
            m_dtbSkráningarstig = sækjaEnum("skjalamyndarar", "skráningarstig");
            m_dtbDálkaComment = sækjaDálkaComments("skjalamyndarar");
        }   // smíður

        /// <summary>
        /// Auðkenni skjalamyndarans í gagnagrunni.
        /// </summary>
        public int ID { get { return m_iID; } }   // ID eigindið er þetta eigindi sem auðkennir skjalamyndara í gagnagrunni, þegar skjalamyndari er bætt við gagnagrunninn þá verður til ID og er settur inn með færslunni.
        /// <summary>
        /// Listi yfir mögulegar gerðir skjalamyndara.
        /// </summary>
        public DataTable GerðalistiStofnunar { get { return m_dtbGerð; } }   // GerðalistiStofnunar eigindi sem skilar lista yfir gerðir sem mögulegar eru fyrir skjalamyndara
        /// <summary>
        /// Þetta eigindi geymir töfluna með öllum tengslum fyrir þennan skjalamyndara.
        /// </summary>
        /// <example>
        /// Til dæmis:
        /// <code>
        /// cSkjalamyndari clsskjalmyndhöfundur = new cSkjalamyndari();
        /// System.Data.DataTable dttTest = clsskjalmyndhöfundur.Tengs;
        /// </code>
        /// </example>
        public DataTable Tengs { get { return m_dtbTengsl; } }   // Tengs eigindi inniheldur gagnatöflu með öllum tengsluum skjalamyndarans
        /// <summary>
        /// Listi yfir mögulegar skráningarstöður.
        /// </summary>
        public DataTable Skráningarstöðulisti { get { return m_dtbSkráningarstaða; } }
        /// <summary>
        /// Listi yfir möguleg skráningarstig.
        /// </summary>
        public DataTable Skráningarstigalisti { get { return m_dtbSkráningarstig; } }
        /// <summary>
        /// Hver skráði færslu fyrir þennan skjalamyndara inn í kerfið.
        /// </summary>
        public string Hver_skráði { get { return m_strHverSkráði; } }
        /// <summary>
        /// Dagsetningin þegar þessi færsla var skráð inn í kerfið.
        /// </summary>
        public DateTime Dags_skráð { get { return m_dtmDagsSkráð; } }
        /// <summary>
        /// Hver var síðastur til að breyta/skrá færslu í gagnagrunni kerfisins.
        /// </summary>
        public string Hver_breytti { get { return m_strHverBreytti; } }
        /// <summary>
        /// Síðasta dagsetning sem færslurnar voru breyttar, sjá <a href="#Hver_breytti">Hver_breytti</a>
        /// </summary>
        public DateTime Dags_breytt { get { return m_dtmDagsBreytt; } }
        /// <summary>
        /// Þessi aðgerð hreinsar öll eigindi hlutarins og setur sjálfgefin gildi þar sem þau eru til.
        /// </summary>
        public void hreinsaHlut() {
            // m_iID 0 makes the next Vista insert rather than update. Gerð is emptied here, unlike
            // its field default; country, keeper, standard, status, level and language get fixed
            // values.
            m_iID = 0;
            Auðkenni = "";   // ISAAR(CPF) 5.1.2
            Auðkenni_opinbert = "";
            Gerð = "";   // person/family/corporate body ISAAR(CPF) 5.
            Heiti = "";   // authorised form/parallel form ISAAR(CPF) 5.1.1 / isaar(cpf) 5.2.1.1
            ErlentHeiti = "";
            AnnaðHeitiAðlagað = "";
            AnnaðHeiti = "";   // other forms ISAAR(CPF) 5.3
            Tímabil = "";
            Saga = "";   // ISAAR(CPF) 6
            Staðsetning = "";
            Lagaleg_staða = "";   // ISAAR(CPF) 6.3
            Hlutverk = "";
            TilheyrandiLög = "";   // ISAAR(CPF) 7.1
            InnriStjórnun = "";   // ISAAR(CPF) 8.2
            AlmenntSamhengi = "";   // ISAAR(CPF) 8.3

            // Clear keeps the columns, so rows can still be added to Tengs. The table is null if
            // relations were never loaded.
            if (m_dtbTengsl != null) { m_dtbTengsl.Clear(); }

            AuðkenniLands = "IS";
            AuðkenniVörslustofnunar = "Þí";
            ReglurStaðlar = "ISAAR (CPF) - International Standard Achival Authority Record for Corporate Bodies, persons and Families";
            Skráningarstaða = "Drög að lýsingu";
            Skráningarstig = "Lágmarks skráning";
            Dagsetningar = "";   // ISAAR(CPF) 8.4.1
            Tungumál = "isl";   // ISAAR(CPF) 8.5
            Heimildir = "";   // ISAAR(CPF) 9
            Athugasemdir = "";   // ISAAR(CPF) 8.4.4
            m_strHverSkráði = "";
            m_dtmDagsSkráð = DateTime.MinValue;
            m_strHverBreytti = "";
            m_dtmDagsBreytt = DateTime.MinValue;
        }   // hreinsaHlut
        /// <summary>
        /// Þessi fall sækir eitt einindi upplýsinga um auðkenndan skjalamyndara. Til dæmis ef okkur langar bara í heiti skilar þessari aðgerð heitinu og ekkert nema heitinu fyrir þann auðkennda skjalamyndara sem við leitum að.
        /// <example>
        /// Til dæmis:
        /// <code>cSkjalamyndari.sækjaEinindi(1,"heiti")
        /// </code>
        /// </example>
        /// </summary>
        public static string sækjaEinindi(int pID, string pEinindi) {
            // Backticks are doubled so the name stays one quoted identifier; null becomes an empty
            // name. A missing row or a NULL value both give an empty string.
            string dálkur = (pEinindi ?? "").Replace("`", "``");
            string sqlQuery = $"SELECT `{dálkur}` FROM `skjalamyndarar` WHERE id={pID}";
            string einindi = Convert.ToString(MySqlHelper.ExecuteScalar(cTenging.sækjaTengiStrengYtri(), sqlQuery));

            return einindi;
        }
        /// <summary>
        /// Þessi fall sækir auðkenni auðkenndan skjalamyndara sem hefur hlotið nafnið strNafn, fellur er almennt notaður þegar við viljum ganga út frá nafni skjalamyndara og fá auðkennið fyrir hann. 
        /// <example>
        /// Til dæmis:
        /// <code>String stecomp = cSkjalamyndari.sækjaIdEftirNafni("Dæmi ehf.")
        /// </code>
        /// </example>
        /// </summary>
        public static string sækjaIdEftirNafni(string strNafn) {
            // No match gives an empty string. With several matches, the id of the first row
            // returned is used.
            string sqlQuery = "SELECT id FROM skjalamyndarar where heiti = @nafn";
            string strID = Convert.ToString(MySqlHelper.ExecuteScalar(cTenging.sækjaTengiStrengYtri(), sqlQuery, new MySqlParameter("@nafn", strNafn)));

            return strID;
        }

        /// <summary>
        /// Þessi fall sækir auðkenni auðkenndan skjalamyndara sem hefur hlotið nafnið strNafn, fellur er almennt notaður þegar við viljum ganga út frá nafni skjalamyndara og fá auðkennið fyrir hann. 
        /// <example>
        /// Til dæmis:
        /// <code>String stecomp = cSkjalamyndari.sækjaIdEftirÖllumNöfnum("Dæmi ehf.")
        /// </code>
        /// </example>
        /// </summary>
        public static string sækjaIdEftirÖllumNöfnum(string strNafn)
        {
            // Matches the name in any of the four name columns. With several matches, the first
            // row returned wins; no match gives an empty string.
            string sqlQuery = "SELECT id FROM skjalamyndarar where heiti  = @nafn or erlent_heiti = @nafn or annað_heiti_aðlagað = @nafn or annað_heiti = @nafn";
            string strID = Convert.ToString(MySqlHelper.ExecuteScalar(cTenging.sækjaTengiStrengYtri(), sqlQuery, new MySqlParameter("@nafn", strNafn)));

            return strID;
        }

        /// <summary>
        /// Þessi fall sækja auðkenni auðkenndan skjalamyndara sem hefur hlotið nafnið strNafn, fellur er almennt notaður þegar við viljum ganga út frá nafni skjalamyndara og fá auðkennið fyrir hann. 
        /// <example>
        /// Til dæmis:
        /// <code>String stecomp = cSkjalamyndari.sækjaIdEftirOllumNofnum("Dæmi ehf.")
        /// </code>
        /// </example>
        /// </summary>
        public static string sækjaIdEftirOllumNofnum(string strNafn) {
            // Same query and result as sækjaIdEftirÖllumNöfnum.
            string sqlQuery = "SELECT id FROM skjalamyndarar where heiti = @nafn or erlent_heiti = @nafn or annað_heiti_aðlagað = @nafn or annað_heiti  = @nafn";
            string strID = Convert.ToString(MySqlHelper.ExecuteScalar(cTenging.sækjaTengiStrengYtri(), sqlQuery, new MySqlParameter("@nafn", strNafn)));

            return strID;
        }
        /// <summary>
        /// Þessi fall sækir auðkenndan skjalamyndara sem ber auðkennið strAuðkenni og skilar id hans. 
        /// <example>
        /// Til dæmis:
        /// <code>String stecomp = cSkjalamyndari.sækjaIdEftirAuðkenni("IS ABC skjalahöfundur-1")
        /// </code>
        /// </example>
        /// </summary>
        public static string sækjaIdEftirAuðkenni(string strAuðkenni) {
            // No match gives an empty string.
            string sqlQuery = "SELECT id FROM skjalamyndarar where auðkenni = @audkenni";
            string strID = Convert.ToString(MySqlHelper.ExecuteScalar(cTenging.sækjaTengiStrengYtri(), sqlQuery, new MySqlParameter("@audkenni", strAuðkenni)));

            return strID;
        }
        /// <summary>
        /// Þessi fall sækir heiti auðkennds skjalamyndara sem ber auðkennið strAuðkenni
        /// <example>
        /// Til dæmis:
        /// <code>String stecomp = cSkjalamyndari.sækjaHeitiEftirAudkenni("IS ABC skjalahöfundur-1")
        /// </code>
        /// </example>
        /// </summary>
        public static string sækjaHeitiEftirAudkenni(string strAudkenni) {
            // No match, or a NULL heiti, gives an empty string.
            string sqlQuery = "SELECT heiti FROM skjalamyndarar where auðkenni = @audkenni";
            string heiti = Convert.ToString(MySqlHelper.ExecuteScalar(cTenging.sækjaTengiStrengYtri(), sqlQuery, new MySqlParameter("@audkenni", strAudkenni)));

            return heiti;
        }
        /// <summary>
        /// Þessi aðgerð sækir auðkenndan skjalamyndara úr gagnagrunninum og skilar yfir í viðfangið.
        /// <example>
        /// Til dæmis:
        /// <code> cSkjalamyndari clsSkjalMyndhöfundur = new cSkjalamyndari();
        /// clsSkjalMyndhöfundur.sækjaSkjalamyndara(37);</code>
        /// </example>
        /// </summary>
        /// <param name="iSkjalamyndaraID">Innsláttarbreyta: Sendur er sem innsláttur á fallið iSkjalamyndaraID sem er númerið í töflunni skjalamyndarar fyrir þann skjalamyndara sem við viljum sækja.</param>
        public void sækjaSkjalamyndara(int iSkjalamyndaraID) {
            string sqlQuery = $"SELECT * FROM skjalamyndarar WHERE id='{iSkjalamyndaraID}'";
            DataRow tafla = MySqlHelper.ExecuteDataRow(cTenging.sækjaTengiStrengYtri(), sqlQuery);

            // ExecuteDataRow gives null when no row has this id; the object is then cleared.
            // hreinsaHlut only empties an existing relations table, so Tengs stays null if it was
            // never loaded.
            if (tafla != null) {
                m_iID = Convert.ToInt32(tafla["id"]);
                Auðkenni = Convert.ToString(tafla["auðkenni"]);
                Auðkenni_opinbert = Convert.ToString(tafla["opinbert_auðkenni"]);
                Gerð = Convert.ToString(tafla["gerð"]);
                Heiti = Convert.ToString(tafla["heiti"]);
                ErlentHeiti = Convert.ToString(tafla["erlent_heiti"]);
                AnnaðHeitiAðlagað = Convert.ToString(tafla["annað_heiti_aðlagað"]);
                AnnaðHeiti = Convert.ToString(tafla["annað_heiti"]);
                Tímabil = Convert.ToString(tafla["tímabil"]);
                Staðsetning = Convert.ToString(tafla["staðsetning"]);
                Lagaleg_staða = Convert.ToString(tafla["lagaleg_staða"]);
                Saga = Convert.ToString(tafla["saga"]);
                Hlutverk = Convert.ToString(tafla["hlutverk"]);
                TilheyrandiLög = Convert.ToString(tafla["tilheyrandi_lög"]);
                InnriStjórnun = Convert.ToString(tafla["innri_stjórnun"]);
                AlmenntSamhengi = Convert.ToString(tafla["almennt_samhengi"]);
                AuðkenniLands = Convert.ToString(tafla["auðkenni_lands"]);
                AuðkenniVörslustofnunar = Convert.ToString(tafla["auðkenni_vörslustofnunar"]);
                ReglurStaðlar = Convert.ToString(tafla["reglur_staðlar"]);
                Skráningarstaða = Convert.ToString(tafla["skráningarstaða"]);
                Skráningarstig = Convert.ToString(tafla["skráningarstig"]);
                Dagsetningar = Convert.ToString(tafla["dagsetningar"]);
                Tungumál = Convert.ToString(tafla["tungumál"]);
                Heimildir = Convert.ToString(tafla["heimildir"]);
                Athugasemdir = Convert.ToString(tafla["athugasemdir"]);
                m_strHverSkráði = Convert.ToString(tafla["hver_skráði"]);
                // A NULL date becomes DateTime.MinValue, which Vista treats as "no date".
                m_dtmDagsSkráð = (tafla["dags_skráð"] is DBNull) ? DateTime.MinValue : Convert.ToDateTime(tafla["dags_skráð"]);
                m_strHverBreytti = Convert.ToString(tafla["hver_breytti"]);
                m_dtmDagsBreytt = (tafla["dags_breytt"] is DBNull) ? DateTime.MinValue : Convert.ToDateTime(tafla["dags_breytt"]);
                
                // Relations are read only after m_iID is set, because sækjaTengsl selects by
                // m_iID.
                sækjaTengsl();
            } else {
                hreinsaHlut();
            }
        }   // sækjaSkjalamyndara
        /// <summary>
        /// Þessi aðgerð sækir skjalamyndara úr gagnagrunninum og skilar honum yfir í viðfangið.
        /// <example>
        /// Til dæmis:
        /// <code> cSkjalamyndari clsSkjalamyndari = new cSkjalamyndari();
        /// clsSkjalamyndari.sækjaSkjalamyndara("Heiti skjalamyndara");
        /// </code>
        /// eða
        /// <code> cSkjalamyndari clsSkjalamyndari = new cSkjalamyndari();
        /// clsSkjalamyndari.sækjaSkjalamyndara("IS ABC Skjalamyndari-1");
        /// </code>
        /// </example>
        /// </summary>
        /// <param name="strAuðkenni">Innsláttarbreyta: Sendur er sem innsláttur á fallið strAuðkenni sem er auðkenni eða nafnið á þeim skjalamyndara sem sextur skal úr gögnunum.</param>
        public void sækjaSkjalamyndara(string strAuðkenni) {
            // Lookup order: an exact match on auðkenni first, then substring matches in heiti,
            // annað_heiti, annað_heiti_aðlagað and erlent_heiti. A missing row gives null, which
            // Convert.ToInt32 turns into 0. If several rows match, the first row the server
            // returns wins.
            int id = Convert.ToInt32(MySqlHelper.ExecuteScalar(cTenging.sækjaTengiStrengYtri(), "SELECT id FROM skjalamyndarar WHERE `auðkenni`=@leit", new MySqlParameter("@leit", strAuðkenni)));
            if (id == 0) {
                // INSTR with an empty search string returns 1, so an empty strAuðkenni with no
                // matching auðkenni finds the first row that has a heiti.
                id = Convert.ToInt32(MySqlHelper.ExecuteScalar(cTenging.sækjaTengiStrengYtri(), "SELECT id FROM skjalamyndarar WHERE instr(`heiti`,@leit) > 0", new MySqlParameter("@leit", strAuðkenni)));
                if (id == 0) {
                    id = Convert.ToInt32(MySqlHelper.ExecuteScalar(cTenging.sækjaTengiStrengYtri(), "SELECT id FROM skjalamyndarar WHERE instr(`annað_heiti`,@leit) > 0", new MySqlParameter("@leit", strAuðkenni)));
                    if (id == 0) {
                        id = Convert.ToInt32(MySqlHelper.ExecuteScalar(cTenging.sækjaTengiStrengYtri(), "SELECT id FROM skjalamyndarar WHERE instr(`annað_heiti_aðlagað`,@leit) > 0", new MySqlParameter("@leit", strAuðkenni)));
                        if (id == 0) {
                            id = Convert.ToInt32(MySqlHelper.ExecuteScalar(cTenging.sækjaTengiStrengYtri(), "SELECT id FROM skjalamyndarar WHERE instr(`erlent_heiti`,@leit) > 0", new MySqlParameter("@leit", strAuðkenni)));
                        }
                    }
                }

            }
            // A found id is loaded through the int overload, which also reloads the relations. No
            // match clears the object to its defaults.
            if (id != 0) this.sækjaSkjalamyndara(id); else this.hreinsaHlut();
        }   // sækjaSkjalamyndara
        /// <summary>
        /// Þessi aðgerð vistar skjalamyndara í gagnagrunn.
        /// <example>
        /// Til dæmis:
        /// <code> clsSkjalamyndari.Vista("notandi")
        /// </code>
        /// </example>
        /// </summary>
        public void Vista(string strNotandi)
        {
            string sqlQuery = "";
            using MySqlConnection connection = new MySqlConnection(cTenging.sækjaTengiStrengYtri());
            connection.Open();
            using MySqlCommand command = new MySqlCommand(sqlQuery, connection);

            if (Auðkenni == "") {
                DataTable queryTable = sækjaSkjalamyndaralista();
                // MAX over an empty table gives NULL, which Convert.ToInt32 cannot convert. The
                // empty case is therefore answered with "0001" before that query runs.
                if (queryTable.Rows.Count != 0) {
                    // MAX compares auðkenni as text, and `+1` turns it into a number. For example,
                    // "0041" gives 42, which becomes "0042". Values wider than four digits keep
                    // their width, so 12345 stays "12345".
                    Auðkenni = Convert.ToInt32(MySqlHelper.ExecuteScalar(cTenging.sækjaTengiStrengYtri(), "select max(`auðkenni`)+1 from skjalamyndarar")).ToString("0000");
                } else {
                    Auðkenni = "0001";
                }
            }
            string strNotendanafn = cNotandi.sækjaEinindi(strNotandi, "nafn");
            if (m_iID == 0) {   // Verið er að skrá nýja færslu
                // A new record gets a "Stofnað:" line in the form "Stofnað: dd.MM.yyyy HH:mm:ss -
                // name", unless the text already holds "Stofnað:" or "Innflutt:" anywhere.
                if (System.Text.RegularExpressions.Regex.IsMatch(Dagsetningar, "Stofnað:|Innflutt:") == false)
                    Dagsetningar = string.Format("Stofnað: {0} - {1}\n", DateTime.Now.ToString("dd.MM.yyyy HH:mm:ss"), strNotendanafn) + Dagsetningar;
            } else {   // Verið er að breyta færslu
                // If the first line is already a "Breytt:" entry from today by the same user, it
                // is dropped so that repeated saves keep one line per user and day. `( [^ ]+)?`
                // skips the time part. The name is escaped because it becomes part of the pattern.
                if (System.Text.RegularExpressions.Regex.IsMatch(Dagsetningar, "^Breytt: " + DateTime.Now.ToString("dd.MM.yyyy") + "( [^ ]+)? - " + System.Text.RegularExpressions.Regex.Escape(strNotendanafn)))
                    Dagsetningar = System.Text.RegularExpressions.Regex.Replace(Dagsetningar, "^.*?\n", "");  // Fjarlægi fyrstu línuna
                Dagsetningar = String.Format("Breytt: {0} - {1}\n", DateTime.Now.ToString("dd.MM.yyyy HH:mm:ss"), strNotendanafn, 3) + Dagsetningar;
            }
            // One trailing newline is removed, so the stored text never ends with an empty line.
            Dagsetningar = System.Text.RegularExpressions.Regex.Replace(Dagsetningar, "\\n$", "");
            // Entries are newest first, so the regex drops the last line, which is the oldest
            // entry. Without Singleline, `.+` cannot cross a newline, so the only match is the
            // final newline and its line. Only one line goes per save, so the text can stay above
            // 800 characters; e.g. five lines totalling 830 characters lose only the fifth.
            if (Dagsetningar.Length > 800)
                Dagsetningar = System.Text.RegularExpressions.Regex.Replace(Dagsetningar, "\\n.+$", "");

            // A NULL id is sent for new records. The id the server gives the row is read back
            // after the INSERT.
            if (m_iID == 0)
                command.Parameters.AddWithValue("@id", null);
            else
                command.Parameters.AddWithValue("@id", m_iID);
            command.Parameters.AddWithValue("@auðkenni", Auðkenni);
            command.Parameters.AddWithValue("@opinbert_auðkenni", Auðkenni_opinbert);
            command.Parameters.AddWithValue("@gerð", Gerð);
            command.Parameters.AddWithValue("@heiti", Heiti);
            command.Parameters.AddWithValue("@erlent_heiti", ErlentHeiti);
            command.Parameters.AddWithValue("@annað_heiti_aðlagað", AnnaðHeitiAðlagað);
            command.Parameters.AddWithValue("@annað_heiti", AnnaðHeiti);
            command.Parameters.AddWithValue("@tímabil", Tímabil);
            command.Parameters.AddWithValue("@saga", Saga);
            command.Parameters.AddWithValue("@staðsetning", Staðsetning);
            command.Parameters.AddWithValue("@lagaleg_staða", Lagaleg_staða);
            command.Parameters.AddWithValue("@hlutverk", Hlutverk);
            command.Parameters.AddWithValue("@tilheyrandi_lög", TilheyrandiLög);
            command.Parameters.AddWithValue("@innri_stjórnun", InnriStjórnun);
            command.Parameters.AddWithValue("@almennt_samhengi", AlmenntSamhengi);
            command.Parameters.AddWithValue("@auðkenni_lands", AuðkenniLands);
            command.Parameters.AddWithValue("@auðkenni_vörslustofnunar", AuðkenniVörslustofnunar);
            command.Parameters.AddWithValue("@reglur_staðlar", ReglurStaðlar);
            command.Parameters.AddWithValue("@skráningarstaða", Skráningarstaða);
            command.Parameters.AddWithValue("@skráningarstig", Skráningarstig);
            command.Parameters.AddWithValue("@dagsetningar", Dagsetningar);
            command.Parameters.AddWithValue("@tungumál", Tungumál);
            command.Parameters.AddWithValue("@heimildir", Heimildir);
            command.Parameters.AddWithValue("@athugasemdir", Athugasemdir);
            // The recorder and the recorded date are set only on the first save. Records loaded
            // from the database keep their original values.
            if (m_strHverSkráði == "") {
                m_strHverSkráði = strNotandi; m_dtmDagsSkráð = DateTime.Now;
            }
            command.Parameters.AddWithValue("@hver_skráði", m_strHverSkráði);
            // DateTime.MinValue stands for "no date" and is sent as NULL. The INSERT uses NOW()
            // for dags_skráð, so this parameter only affects UPDATE.
            if (m_dtmDagsSkráð == DateTime.MinValue)
                command.Parameters.AddWithValue("@dags_skráð", null);
            else
                command.Parameters.AddWithValue("@dags_skráð", m_dtmDagsSkráð);
            // hver_breytti always becomes the current user. dags_breytt is not in either
            // statement, and m_dtmDagsBreytt is not refreshed here.
            m_strHverBreytti = strNotandi;
            command.Parameters.AddWithValue("@hver_breytti", m_strHverBreytti);

            // A positive m_iID updates the existing row; 0 inserts a new one. Relations in Tengs
            // are not saved here; vistaTengs does that.
            if (m_iID > 0) {
                command.CommandText = "UPDATE `skjalamyndarar` SET `auðkenni`=@auðkenni, `opinbert_auðkenni`=@opinbert_auðkenni, `gerð`=@gerð,`heiti`=@heiti,`erlent_heiti`=@erlent_heiti,`annað_heiti_aðlagað`=@annað_heiti_aðlagað,`annað_heiti`=@annað_heiti,`tímabil`=@tímabil,`saga`=@saga,`staðsetning`=@staðsetning,`lagaleg_staða`=@lagaleg_staða,`hlutverk`=@hlutverk,`tilheyrandi_lög`=@tilheyrandi_lög,`innri_stjórnun`=@innri_stjórnun,`almennt_samhengi`=@almennt_samhengi,`auðkenni_lands`=@auðkenni_lands,`auðkenni_vörslustofnunar`=@auðkenni_vörslustofnunar,`reglur_staðlar`=@reglur_staðlar,`skráningarstaða`=@skráningarstaða,`skráningarstig`=@skráningarstig,`dagsetningar`=@dagsetningar,`tungumál`=@tungumál,`heimildir`=@heimildir,`athugasemdir`=@athugasemdir, `hver_skráði`=@hver_skráði, `dags_skráð`=@dags_skráð, hver_breytti=@hver_breytti WHERE id=@id";
                command.ExecuteNonQuery();
            } else {
                command.CommandText = "INSERT INTO `skjalamyndarar` SET `id`=@id, `auðkenni`=@auðkenni,`opinbert_auðkenni`=@opinbert_auðkenni, `gerð`=@gerð,`heiti`=@heiti,`erlent_heiti`=@erlent_heiti,`annað_heiti_aðlagað`=@annað_heiti_aðlagað,`annað_heiti`=@annað_heiti,`tímabil`=@tímabil,`saga`=@saga,`staðsetning`=@staðsetning,`lagaleg_staða`=@lagaleg_staða,`hlutverk`=@hlutverk,`tilheyrandi_lög`=@tilheyrandi_lög,`innri_stjórnun`=@innri_stjórnun,`almennt_samhengi`=@almennt_samhengi,`auðkenni_lands`=@auðkenni_lands,`auðkenni_vörslustofnunar`=@auðkenni_vörslustofnunar,`reglur_staðlar`=@reglur_staðlar,`skráningarstaða`=@skráningarstaða,`skráningarstig`=@skráningarstig,`dagsetningar`=@dagsetningar,`tungumál`=@tungumál,`heimildir`=@heimildir,`athugasemdir`=@athugasemdir, `hver_skráði`=@hver_skráði, `dags_skráð`=NOW(), hver_breytti=@hver_breytti";
                command.ExecuteNonQuery();
                // LAST_INSERT_ID() is kept per connection, so it must run on the same connection
                // as the INSERT to return this row's id.
                m_iID = Convert.ToInt32(MySqlHelper.ExecuteScalar(connection, "SELECT LAST_INSERT_ID()"));
            }

            command.Dispose(); connection.Dispose();

        }  // Vista
        /// <summary>
        /// Þessi aðgerð geymir skjalamyndara í gagnagrunninum en merkir hann sem óvirkan eða virkan.
        /// <example>
        /// Til dæmis:
        /// <code> cSkjalamyndari clsSkjalMyndhöfundur = new cSkjalamyndari();
        /// clsSkjalMyndhöfundur.geraOvirkann(workindex);</code>
        /// </example>
        /// </summary>
        /// <param name="iStada">Innsláttarbreyta: táknar hvort að skjalamyndarinn skal gerður virkur eða óvirkur.</param>
        public void geraOvirkann(int iStada) {
            // iStada is written as is to virkur. The lists show 0 as "Nei" and everything else as
            // "Já", and sækjaOvirkanSkjalamyndaralista selects virkur = 0.
            MySqlHelper.ExecuteNonQuery(cTenging.sækjaTengiStrengYtri(), string.Format("update `skjalamyndarar` set virkur = {1} where id = '{0}'", ID, iStada));
        }   // geraOvirkann
        /// <summary>
        /// Þessi aðgerð eyðir skjalamyndara úr gagnagrunninum.
        /// <example>
        /// Til dæmis:
        /// <code> cSkjalamyndari clsSkjalMyndhöfundur = new cSkjalamyndari();
        /// clsSkjalMyndhöfundur.Eyða();</code>
        /// </example>
        /// </summary>
        /// <returns>Ef ekki má eyða þá er skilað frá aðgerðinni lýsingu á því af hverju</returns>
        public string Eyða() {
            string strYfirlit = "";
            int iTengd_sh = Convert.ToInt32(MySqlHelper.ExecuteScalar(cTenging.sækjaTengiStrengYtri(), string.Format("SELECT COUNT(*) FROM `skráningar` WHERE `skjalamyndari` = '{0}'", m_iID)));
            int iTengd_n = Convert.ToInt32(MySqlHelper.ExecuteScalar(cTenging.sækjaTengiStrengYtri(), string.Format("SELECT COUNT(*) FROM `notendur` WHERE `hver_skráði` = '{0}' OR `hver_breytti` = '{0}'", m_iID)));
            int iTengd_tn = Convert.ToInt32(MySqlHelper.ExecuteScalar(cTenging.sækjaTengiStrengYtri(), string.Format("SELECT COUNT(*) FROM `skjalamyndari_tengs` WHERE `skjalamyndari` = {0}", m_iID)));
            // Rows in skráningar or notendur block the deletion. The method then returns a
            // description and removes nothing. An empty return means the record was deleted, or
            // that m_iID was 0 and nothing was done.
            if ((iTengd_sh > 0) || (iTengd_n > 0)) {
                strYfirlit = "Til þess að gera '" + Heiti + "' óvirkan þarf að eyða færslum úr eftirfarandi töflum :\n";
                strYfirlit += (iTengd_sh > 0 ? "Skráningar : í " + iTengd_sh + " færslum. Halda áfram?\n" : "");
                strYfirlit += (iTengd_n > 0 ? "Notendur : í " + iTengd_n + " færslum. Halda áfram?\n" : "");
                // Drops the last newline so the text ends with its last line.
                strYfirlit = Regex.Replace(strYfirlit, @"\n$", "");
            } else if (m_iID != 0) {
                if (iTengd_tn > 0) {
                    // Relations where this record is the skjalamyndari side are removed before the
                    // record itself. Rows that refer to it only through skjalID are not touched.
                    MySqlHelper.ExecuteNonQuery(cTenging.sækjaTengiStrengYtri(), string.Format("DELETE FROM skjalamyndari_tengs where skjalamyndari ={0}", m_iID));
                }
                MySqlHelper.ExecuteNonQuery(cTenging.sækjaTengiStrengYtri(), string.Format("DELETE FROM skjalamyndarar where id='{0}'", m_iID));
                // After deletion the object holds defaults with m_iID 0, so a following Vista
                // inserts a new record.
                hreinsaHlut();
            } // ifE
            return strYfirlit;
        }   // Eyða
        /// <summary>
        /// Þessi aðgerð setur reitinn tilbuin á iStada í öllum skráningum þessa skjalamyndara.
        /// </summary>
        public void eyðaFærslumSkjalamyndara(int iSkjalamyndararID, int iStada) {
            // Rows are matched on m_iID of this object. This variant uses sækjaTengiStreng().
            MySqlHelper.ExecuteNonQuery(cTenging.sækjaTengiStreng(), string.Format("update skráningar set tilbuin = {1} where skjalamyndari = {0}", m_iID, iStada));
        }
        public void eyðaFærslumSkjalamyndaraVefur(int iSkjalamyndararID, int iStada) {
            // Same update as above, through sækjaTengiStrengYtri().
            MySqlHelper.ExecuteNonQuery(cTenging.sækjaTengiStrengYtri(), string.Format("update skráningar set tilbuin = {1} where skjalamyndari = {0}", m_iID, iStada));
        }
        private DataTable sækjaEnum(string strTafla, string strDálkur) {
            DataSet queryDataset = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStrengYtri(), $"SHOW COLUMNS FROM `{strTafla}` LIKE '{strDálkur}'");
            DataTable enumTable = new DataTable(strTafla);
            enumTable.Columns.Add("heiti", typeof(string));
            // heiti is the key, so a repeated value would throw when added.
            enumTable.PrimaryKey = new DataColumn[] { enumTable.Columns["heiti"] };
            // Type holds the column definition with its values in single quotes; for example,
            // enum('a','b') gives the rows "a" and "b". Groups[0] includes the quotes, so they are
            // stripped. The column must exist, or Rows[0] throws.
            foreach (Match clsTextabútur in Regex.Matches(Convert.ToString(queryDataset.Tables[0].Rows[0]["Type"]), "'(.*?)'")) {
                enumTable.Rows.Add(new string[] { Regex.Replace(clsTextabútur.Groups[0].Value, "'", "") });
            } // for each
            return enumTable;
        }  // sækjaEnum
        // Hér hef ég breytt röfunum (bætt undirstöfn við og öfugt) svo þær passi þegar maður horfir á þær í skjáning frekar en innskráningu.
        private void sækjaTengsl() {
            // These rows have this creator on the skjalamyndari side and are kept as stored.
            DataSet dataset = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStrengYtri(), string.Format("SELECT * from skjalamyndari_tengs WHERE skjalamyndari = {0}", m_iID));
            DataTable dt1 = dataset.Tables[0].Copy();
            // These rows have this creator on the skjalID side and are turned to its point of view
            // below. The `skjalID != 0` test keeps an object with m_iID 0 from collecting every
            // row whose skjalID is 0.
            dataset = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStrengYtri(), string.Format("SELECT * from skjalamyndari_tengs WHERE skjalID = {0} and skjalID != 0", m_iID));
            DataTable dt2 = new DataTable();
            dt2 = dataset.Tables[0].Copy();
            foreach (DataRow tafla in dt2.Rows) {
                String strtengill = tafla["gerð_tengsla"].ToString();
                // One query runs per row to fetch the name of the creator on the other side.
                String tengHeiti = sækjaEinindi(Convert.ToInt32(tafla["skjalamyndari"]), "heiti");
                tafla["heiti"] = tengHeiti;
                // verið er að skipta um tengirnar frá sjónarhorni skjalamyndarans þar sem tafla.skjalamyndari er tengillinn í skjalamyndarann í núverandi færslu
                // skipta svo um skjalamyndara og skjal ID gilda þá er tafla.skjalID skjalamyndarinn í tenglinum.
                int sAID = Convert.ToInt32(tafla["skjalamyndari"]);
                int tenglid = Convert.ToInt32(tafla["skjalID"]);
                tafla["skjalamyndari"] = tenglid;
                tafla["skjalID"] = sAID;
                // Only these four types have an opposite. Any other gerð_tengsla is kept as
                // written.
                switch (strtengill) {
                    case "Undirstofnun":
                        tafla["gerð_tengsla"] = "Yfirstofnun";
                        break;
                    case "Yfirstofnun":
                        tafla["gerð_tengsla"] = "Undirstofnun";
                        break;
                    case "Arftaki":
                        tafla["gerð_tengsla"] = "Forveri";
                        break;
                    case "Forveri":
                        tafla["gerð_tengsla"] = "Arftaki";
                        break;
                }   // switch
            }   // for eaach
            // Tengs holds the relations from both directions in one table, named "Tengsl".
            dt1.Merge(dt2);
            m_dtbTengsl = dt1;
            m_dtbTengsl.TableName = "Tengsl";
        }   // Tengsl


        /// <summary>
        /// Þessi <code>eydaTengslum(int id)</code> aðgerð eyðir öllum tengslum skjalamyndarans með auðkennið id.
        /// </summary>
        /// <param name="id">Innsláttarbreyta: id auðkenni skjalamyndara til að eyða tengslum við</param>
        public void eydaTengslum(int id) {
            using MySqlConnection conn = new MySqlConnection(cTenging.sækjaTengiStrengYtri());
            conn.Open();

            using MySqlCommand svar = new MySqlCommand("", conn);
            // Only rows with this id on the skjalamyndari side are removed. Rows where it is
            // skjalID remain.
            svar.CommandText = "DELETE FROM skjalamyndari_tengs WHERE skjalamyndari=" + id;
            svar.ExecuteNonQuery();
        }

        /// <summary>
        /// Þessi <code>vistaTengs(DataTable dt)</code> aðgerð vistar breytingar á tengslum í töflunni skjalamyndari_tengs: nýjar raðir eru skráðar, breyttar uppfærðar og eyddar raðir fjarlægðar.
        /// </summary>
        /// <param name="dt">Innsláttarbreyta: dt táknar töfluna með tengslum skjalamyndarans</param>
        public void vistaTengs(DataTable dt) {
            MySqlConnection conn = new MySqlConnection(cTenging.sækjaTengiStrengYtri());
            conn.Open();

            foreach (DataRow tafla in dt.Rows) {
                // Unchanged rows are skipped. A row that was added and then deleted before saving
                // has already left the Rows collection, so only rows that existed before reach the
                // Deleted branch.
                if (tafla.RowState == DataRowState.Unchanged) { continue; }
                MySqlCommand svar = new MySqlCommand("", conn);
                if (tafla.RowState == DataRowState.Deleted) {
                    // A row in the Deleted state cannot be read through the default indexer.
                    // RejectChanges brings its values back long enough to read id, and Delete then
                    // marks it deleted again, so the caller's table still shows the removal.
                    tafla.RejectChanges();
                    svar.CommandText = "DELETE FROM skjalamyndari_tengs WHERE id=" + tafla["id"];
                    svar.ExecuteNonQuery();
                    tafla.Delete();
                    svar.Dispose();
                    continue;
                }   // if tafla.RowState Deleted
                svar.Parameters.AddWithValue("@id", tafla["id"]);
                // An empty or 0 skjalamyndari is filled with ID. ID stays 0 until Vista has stored
                // a new record, so for a new record Vista must run first; otherwise the rows are
                // written with skjalamyndari 0.
                if ((tafla["skjalamyndari"].ToString() == String.Empty) || (tafla["skjalamyndari"].ToString() == "0")) {
                    svar.Parameters.AddWithValue("@skjalamyndari", ID);
                } else {
                    svar.Parameters.AddWithValue("@skjalamyndari", tafla["skjalamyndari"]);
                }
                svar.Parameters.AddWithValue("@heiti", tafla["heiti"]);
                svar.Parameters.AddWithValue("@skjalID", tafla["skjalID"]);
                svar.Parameters.AddWithValue("@varslaID", tafla["varslaID"]);
                svar.Parameters.AddWithValue("@gerð_tengsla", tafla["gerð_tengsla"]);
                svar.Parameters.AddWithValue("@lýsing_tengsla", tafla["lýsing_tengsla"]);
                svar.Parameters.AddWithValue("@tímabil", tafla["tímabil"]);
                svar.Parameters.AddWithValue("@hver_skráði", tafla["hver_skráði"]);
                svar.Parameters.AddWithValue("@dags_skráð", tafla["dags_skráð"]);
                // Hver_breytti is the user passed to the most recent Vista on this object. Before
                // any Vista call it holds the loaded value, or an empty string.
                svar.Parameters.AddWithValue("@hver_breytti", Hver_breytti);

                // Added rows with an empty heiti are neither inserted nor updated. For inserted
                // rows, the recorder and the date are replaced by Hver_breytti and the current
                // time, written as MySQL datetime text. The row's own values for these are not
                // used, and id is not sent.
                if ((tafla.RowState == DataRowState.Added) && (tafla["heiti"].ToString() != String.Empty)) {
                    svar.Parameters["@hver_skráði"].Value = svar.Parameters["@hver_breytti"].Value;
                    svar.Parameters["@dags_skráð"].Value = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                    svar.CommandText = "INSERT INTO skjalamyndari_tengs SET `skjalamyndari`=@skjalamyndari, `skjalID`=@skjalID,`varslaID`=@varslaID, `heiti`=@heiti, `gerð_tengsla`=@gerð_tengsla, `lýsing_tengsla`=@lýsing_tengsla, `tímabil`=@tímabil, `hver_skráði`=@hver_skráði, `dags_skráð`=@dags_skráð, `hver_breytti`=@hver_breytti";
                    svar.ExecuteNonQuery();
                } else if (tafla.RowState == DataRowState.Modified) {
                    svar.CommandText = "UPDATE skjalamyndari_tengs SET `skjalamyndari`=@skjalamyndari,  `skjalID`=@skjalID,`varslaID`=@varslaID, `heiti`=@heiti, `gerð_tengsla`=@gerð_tengsla, `lýsing_tengsla`=@lýsing_tengsla, `tímabil`=@tímabil, `hver_skráði`=@hver_skráði, `dags_skráð`=@dags_skráð, `hver_breytti`=@hver_breytti WHERE id=@id";
                    svar.ExecuteNonQuery();
                }
                // Row states are not accepted after sending. A second call with the same table
                // therefore sends the same Added, Modified and Deleted rows again.
                svar.Dispose();
            }
            conn.Dispose();
        }
        /// <summary>
        /// Þessi aðgerð sækir athugasemdir (COLUMN_COMMENT) allra dálka í töflunni strTöfluheiti, en þær eru notaðar sem hjálpartextar við skráningu.
        /// </summary>
        /// <param name="strTöfluheiti">Innsláttarbreyta: táknar töfluna "skjalamyndari"</param>
        /// <returns></returns>
        private DataTable sækjaDálkaComments(string strTöfluheiti) {
            // When tengingYtri() is true, or when connStrLocal is empty, connStrVef is used;
            // otherwise connStrLocal is used. The schema name is fixed as geymsluskrá.
            bool bVefur = cMisc.tengingYtri();  // hvort að ég sé inni gegnum vefþjónustu með ytri tengingu eða ekki. 
            string strConntStringVefur = string.Empty;
            if (!bVefur) {
                strConntStringVefur = ClassLibraryGeymir.Properties.Settings.Default.connStrLocal;
            }
            DataSet dataset = new DataSet();

            if (strConntStringVefur == string.Empty) {

                dataset = MySqlHelper.ExecuteDataset(ClassLibraryGeymir.Properties.Settings.Default.connStrVef, string.Format("select COLUMN_NAME as `dálkur`, COLUMN_COMMENT as athugasemdir from information_schema.COLUMNS where TABLE_SCHEMA='geymsluskrá' and TABLE_NAME='{0}'", strTöfluheiti));
            } else {
                dataset = MySqlHelper.ExecuteDataset(strConntStringVefur, string.Format("select COLUMN_NAME as `dálkur`, COLUMN_COMMENT as athugasemdir from information_schema.COLUMNS where TABLE_SCHEMA='geymsluskrá' and TABLE_NAME='{0}'", strTöfluheiti));
            }
            dataset.Tables[0].TableName = "Athugasemdir";
            // Keyed by column name so that skilaAthugasemdumDálks can use Rows.Find.
            dataset.Tables[0].PrimaryKey = new DataColumn[] { dataset.Tables[0].Columns["dálkur"] };
            return dataset.Tables[0].Copy();
        }
        /// <summary>
        /// Þessi <code>skilaAthugasemdumDálks(string strDálkur)</code> skilar hjálpartexta (athugasemd) dálksins strDálkur, eða tómum streng ef engin er til.
        /// </summary>
        /// <param name="strDálkur">Innsláttarbreyta: strDálkur er heiti dálksins sem við viljum fá athugasemd við</param>
        /// <returns></returns>
        public string skilaAthugasemdumDálks(string strDálkur) {
            // An unknown column name gives an empty string.
            if (m_dtbDálkaComment.Rows.Find(strDálkur) != null)
                return m_dtbDálkaComment.Rows.Find(strDálkur)["athugasemdir"].ToString();
            return "";
        }

        /// <summary>
        /// Þessi aðgerð skilar lista yfir alla skjalamyndara og aðeins fáum upplýsingum um þá (t.d. innihaldið í töflunni skjalamyndarar - heiti og id eða fáum upplýsingum)
        /// </summary>
        /// <returns>Aðgerðin skilar DataTable á töfluna "Skjalamyndarar" Til þess að fá upplýsingar um einstaka skjalamyndara þarf að keyra sækjaSkjalmyndara aðgerðina.</returns>
        public static DataTable sækjaSkjalamyndaralista() {
            // virkur 0 shows as "Nei"; any other value, NULL included, shows as "Já". Sorting by
            // id after heiti gives equal names a fixed order.
            string strSQL = string.Format("SELECT id, `auðkenni`, `gerð`, heiti, `tímabil`, `auðkenni_vörslustofnunar`, `skráningarstaða`, `skráningarstig`, if(virkur = 0, 'Nei', 'Já' ) as virkur FROM `skjalamyndarar` ORDER BY `heiti`, id");
            DataSet ds = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStrengYtri(), strSQL);
            DataTable dt = ds.Tables[0].Copy();
            dt.TableName = "Skjalamyndarar";

            return dt;
        }   // sækjaSkjalamyndaraskrá
        /// <summary>
        /// Þessi aðgerð skilar lista yfir alla skjalamyndara nema þann sem hefur id iID og aðeins fáum upplýsingum um þá.
        /// </summary>
        /// <returns>Aðgerðin skilar DataTable á töfluna "Skjalamyndarar" Til þess að fá upplýsingar um einstaka skjalamyndara þarf að keyra sækjaSkjalmyndara aðgerðina.</returns>
        public static DataTable sækjaSkjalamyndaralistaMinusEinn(int iID) {
            string strSQL = string.Format("SELECT id, `auðkenni`, `gerð`, heiti, `tímabil`, `auðkenni_vörslustofnunar`, `skráningarstaða`, `skráningarstig`, if(virkur = 0, 'Nei', 'Já' ) as virkur FROM `skjalamyndarar` WHERE id != {0}  ORDER BY `heiti`, id", iID);
            DataSet ds = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStrengYtri(), strSQL);
            DataTable dt = ds.Tables[0].Copy();
            dt.TableName = "Skjalamyndarar";

            return dt;
        }   // sækjaSkjalamyndaraskrá
        /// <summary>
        /// Þessi aðgerð skilar lista yfir alla skjalamyndara sem hafa heiti sem byrjar á strHeiti og aðeins fáum upplýsingum um þá.
        /// </summary>
        /// <returns>Aðgerðin skilar DataTable á töfluna "Skjalamyndarar" Til þess að fá upplýsingar um einstaka skjalamyndara þarf að keyra sækjaSkjalmyndara aðgerðina.</returns>
        public static DataTable sækjaSkjalamyndaralista(string strHeiti) {
            string strSQL = "SELECT id, `auðkenni`, `gerð`, heiti, `tímabil`, `auðkenni_vörslustofnunar`, `skráningarstaða`, `skráningarstig`,  if(virkur = 0, 'Nei', 'Já' ) as virkur  FROM `skjalamyndarar` WHERE heiti like @heiti ORDER BY `heiti`, id";
            // strHeiti is used as a LIKE prefix, so % and _ in it act as wildcards. A null
            // strHeiti leaves just "%", which matches every row with a heiti.
            DataSet ds = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStrengYtri(), strSQL, new MySqlParameter("@heiti", strHeiti + "%"));
            DataTable dt = ds.Tables[0].Copy();
            dt.TableName = "Skjalamyndarar";

            return dt;
        }

        /// <summary>
        /// Þessi aðgerð skilar lista yfir skjalamyndara vörslustofnunarinnar strVarsla sem hafa heiti sem byrjar á strHeiti.
        /// </summary>
        /// <returns>Aðgerðin skilar DataTable á töfluna "Skjalamyndarar" Til þess að fá upplýsingar um einstaka skjalamyndara þarf að keyra sækjaSkjalmyndara aðgerðina.</returns>
        public static DataTable sækjaSkjalamyndaralistaMina(string strHeiti, string strVarsla) {
            string strSQL = "SELECT id, `auðkenni`, `gerð`, heiti, `tímabil`, `auðkenni_vörslustofnunar`, `skráningarstaða`, `skráningarstig`,  if(virkur = 0, 'Nei', 'Já' ) as virkur  FROM `skjalamyndarar` WHERE heiti like @heiti AND auðkenni_vörslustofnunar = @varsla ORDER BY `heiti`, id";
            // Same prefix rule as above, with an exact match on the keeper's auðkenni.
            DataSet ds = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStrengYtri(), strSQL, new MySqlParameter("@heiti", strHeiti + "%"), new MySqlParameter("@varsla", strVarsla));
            DataTable dt = ds.Tables[0].Copy();
            dt.TableName = "Skjalamyndarar";

            return dt;
        }

        /// <summary>
        /// Þessi aðgerð skilar tengslum með auðkennið id.
        /// </summary>
        /// <returns>Aðgerðin skilar DataTable á töfluna "Skjalamyndarar" </returns>
        public static DataTable sækjaTengslFraID(int id) {
            string strSQL = String.Format("SELECT * FROM `geymsluskrá`.skjalamyndari_tengs s where id = {0}", id);
            DataSet ds = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStrengYtri(), strSQL);
            DataTable dt = ds.Tables[0].Copy();
            dt.TableName = "Skjalamyndarar";

            return dt;
        }

        /// <summary>
        /// Þessi aðgerð skilar lista yfir öll tengsl fyrir skjalamyndara sem sendur er með.
        /// </summary>
        /// <returns>Aðgerðin skilar DataTable á töfluna "Skjalamyndarar" </returns>
        public static DataTable sækjaTengslFraIDSkjalaMyndara(int id) {

            // The id is matched against all three reference columns of a relation.
            string strSQL = String.Format("SELECT * FROM `geymsluskrá`.skjalamyndari_tengs s where skjalamyndari = {0} or skjalID = {0} or varslaID = {0}", id);
            DataSet ds = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStrengYtri(), strSQL);
            DataTable dt = ds.Tables[0].Copy();
            dt.TableName = "Skjalamyndarar";

            return dt;
        }

        /// <summary>
        /// Þessi aðgerð skilar lista yfir alla skjalamyndara sem hafa verið gerðir óvirkir.
        /// </summary>
        /// <returns>Aðgerðin skilar DataTable á töfluna "Skjalamyndarar" </returns>
        public static DataTable sækjaOvirkanSkjalamyndaralista() {
            // Only virkur = 0; rows with NULL are not counted as inactive.
            string strSQL = String.Format("SELECT id FROM `skjalamyndarar` where virkur = 0");
            DataSet ds = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStrengYtri(), strSQL);
            DataTable dt = ds.Tables[0].Copy();
            dt.TableName = "Skjalamyndarar";

            return dt;
        }

        public static DataTable sækjaSkjalamyndaralistaAdmin() {
            // Joining skráningar limits the list to creators with at least one registration.
            // DISTINCT applies to the whole selected row, not only to sm.id. The two counts split
            // afhending registrations into tilbuin 1 and tilbuin 0 or NULL.
            string strSQL = string.Format("SELECT distinct(sm.id), sm.`auðkenni`, sm.`gerð`, sm.heiti, sm.`tímabil`, sm.`auðkenni_vörslustofnunar`, sm.`skráningarstaða`, sm.`skráningarstig`,(select count(*) from skráningar sk where sm.id = sk.skjalamyndari and sk.tilbuin = 1 and upplýsingastig = 'afhending') as samthykkt, (select count(*) from skráningar sk where sm.id = sk.skjalamyndari and (sk.tilbuin = 0 or sk.tilbuin is null) and upplýsingastig = 'afhending') as osamthykkt  FROM `skjalamyndarar` sm, `skráningar` sk where sk.skjalamyndari=sm.id ORDER BY `heiti`, id");
            DataSet ds = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStrengYtri(), strSQL);
            DataTable dt = ds.Tables[0].Copy();
            dt.TableName = "Skjalamyndarar";

            return dt;
        }

        public static DataTable sækjaSkjalamyndaralistaAfhendingar() {
            string strSQL = string.Empty;
            DataSet ds = new DataSet();
            DataTable dt = new DataTable();

            strSQL = String.Format("SELECT distinct (skjalamyndari) FROM `skráningar` s where upplýsingastig = 'afhending' and tilbuin = 1 order by heiti; ");
            ds = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStrengYtri(), strSQL);
            dt = ds.Tables[0].Copy();
            dt.TableName = "Skjalamyndarar";

            return dt;
        }

        public static DataTable sækjaSkjalamyndaralistaAfhendingarHeiti() {
            string strSQL = string.Empty;
            DataSet ds = new DataSet();
            DataTable dt = new DataTable();

            strSQL = String.Format("SELECT distinct heiti_skjalamyndara as heiti, skjalamyndari FROM `skráningar` s where upplýsingastig = 'afhending' and tilbuin = 1 order by heiti; ");
            ds = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStreng(), strSQL);
            dt = ds.Tables[0].Copy();
            dt.TableName = "Skjalamyndarar";

            return dt;
        }

        public static string sækjaSkjalamyndaralistaAfhendingarInnra(string strNotandi) {
            string strSQL = string.Empty;
            string strFjoldi = string.Empty;

            // Counts distinct creators through the connection string that sækjaTengiStrengInnra
            // gives for strNotandi.
            strSQL = String.Format("SELECT count(distinct(skjalamyndari)) FROM `skráningar` s where upplýsingastig = 'afhending' and tilbuin = 1; ");
            strFjoldi = MySqlHelper.ExecuteScalar(cTenging.sækjaTengiStrengInnra(strNotandi), strSQL).ToString();

            return strFjoldi;
        }

        public static DataTable sækjaSkjalamyndaralistaAfhendingarEftirTegund(bool bOpinbertAdiliRiki, bool bOpinbertAdiliSveit, bool bOpinbertFyrirRiki, bool bOpinbertFyrirSveit, bool bEinkaFyrirtæki, bool bEinstaklingur, bool bFjolskylda, bool bFelagasamtok, bool bOskilgreint) {
            string strSQL = string.Empty;
            DataSet ds = new DataSet();
            DataTable dt = new DataTable();

            strSQL = "SELECT distinct(sk.id) as skjalamyndari FROM skjalamyndarar sk, skráningar s where s.upplýsingastig = 'afhending' and tilbuin = 1 and sk.id = s.skjalamyndari";
            // The first chosen type opens "and (gerð = ...", and later ones add "or gerð = ...".
            // The "(gerð" test tells the two cases apart, and the bracket is closed at the end
            // only if it was opened. For example, bEinstaklingur and bFjolskylda give "... and
            // (gerð = 'Einstaklingur' or gerð = 'Fjölskylda') order by sk.heiti;". With no flags
            // set, there is no type filter.
            if (bOpinbertAdiliRiki) {
                if (strSQL.Contains("(gerð")) {
                    strSQL += " or  gerð = 'Opinber stofnun/aðili-ríki'";
                } else {
                    strSQL += " and  (gerð = 'Opinber stofnun/aðili-ríki'";
                }
            }
            if (bOpinbertAdiliSveit) {
                if (strSQL.Contains("(gerð")) {
                    strSQL += " or  gerð = 'Opinber stofnun/aðili-sveitarfélag'";
                } else {
                    strSQL += " and  (gerð = 'Opinber stofnun/aðili-sveitarfélag'";
                }
            }
            if (bOpinbertFyrirRiki) {
                if (strSQL.Contains("(gerð")) {
                    strSQL += " or  gerð = 'Opinbert fyrirtæki-ríki'";
                } else {
                    strSQL += " and  (gerð = 'Opinbert fyrirtæki-ríki'";
                }
            }
            if (bOpinbertFyrirSveit) {
                if (strSQL.Contains("(gerð")) {
                    strSQL += " or  gerð = 'Opinbert fyrirtæki-sveitarfélag'";
                } else {
                    strSQL += " and  (gerð = 'Opinbert fyrirtæki-sveitarfélag'";
                }
            }
            if (bEinkaFyrirtæki) {
                if (strSQL.Contains("(gerð")) {
                    strSQL += "  or gerð = 'Einkafyrirtæki'";
                } else {
                    strSQL += "  and  (gerð = 'Einkafyrirtæki'";
                }
            }
            if (bEinstaklingur) {
                if (strSQL.Contains("(gerð")) {
                    strSQL += " or gerð = 'Einstaklingur'";
                } else {
                    strSQL += " and  (gerð = 'Einstaklingur'";
                }
            }
            if (bFjolskylda) {
                if (strSQL.Contains("(gerð")) {
                    strSQL += " or gerð = 'Fjölskylda'";
                } else {
                    strSQL += " and (gerð = 'Fjölskylda'";
                }
            }
            if (bFelagasamtok) {
                if (strSQL.Contains("(gerð")) {
                    strSQL += " or  gerð = 'Félag/samtök'";
                } else {
                    strSQL += " and (gerð = 'Félag/samtök'";
                }
            }
            // Óskilgreint also covers an empty gerð.
            if (bOskilgreint) {
                if (strSQL.Contains("(gerð")) {
                    strSQL += " or  gerð = 'Óskilgreint' or gerð = '' ";
                } else {
                    strSQL += " and (gerð = 'Óskilgreint'  or gerð = ''";
                }
            }
            if (strSQL.Contains("(gerð")) {
                strSQL += ") order by sk.heiti;";
            } else {
                strSQL += " order by sk.heiti;";
            }
            ds = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStrengYtri(), strSQL);
            dt = ds.Tables[0].Copy();
            dt.TableName = "Skjalamyndarar";

            return dt;
        }

        public static DataTable sækjaSkjalamyndaralistaAfhendingarEftirTegundInnriVefur(bool bOpinbertAdiliRiki, bool bOpinbertAdiliSveit, bool bOpinbertFyrirRiki, bool bOpinbertFyrirSveit, bool bEinkaFyrirtæki, bool bEinstaklingur, bool bFjolskylda, bool bFelagasamtok, bool bOskilgreint) {
            string strSQL = string.Empty;
            DataSet ds = new DataSet();
            DataTable dt = new DataTable();

            // Unlike the method above, skráningar is not joined, so all creators of the chosen
            // types are returned. The types are combined in the same way.
            strSQL = "SELECT sk.id as skjalamyndari FROM skjalamyndarar sk where ";
            if (bOpinbertAdiliRiki) {
                if (strSQL.Contains("(gerð")) {
                    strSQL += " or  gerð = 'Opinber stofnun/aðili-ríki'";
                } else {
                    strSQL += "  (gerð = 'Opinber stofnun/aðili-ríki'";
                }
            }
            if (bOpinbertAdiliSveit) {
                if (strSQL.Contains("(gerð")) {
                    strSQL += " or  gerð = 'Opinber stofnun/aðili-sveitarfélag'";
                } else {
                    strSQL += "  (gerð = 'Opinber stofnun/aðili-sveitarfélag'";
                }
            }
            if (bOpinbertFyrirRiki) {
                if (strSQL.Contains("(gerð")) {
                    strSQL += " or  gerð = 'Opinbert fyrirtæki-ríki'";
                } else {
                    strSQL += "  (gerð = 'Opinbert fyrirtæki-ríki'";
                }
            }
            if (bOpinbertFyrirSveit) {
                if (strSQL.Contains("(gerð")) {
                    strSQL += " or  gerð = 'Opinbert fyrirtæki-sveitarfélag'";
                } else {
                    strSQL += "  (gerð = 'Opinbert fyrirtæki-sveitarfélag'";
                }
            }
            if (bEinkaFyrirtæki) {
                if (strSQL.Contains("(gerð")) {
                    strSQL += "  or gerð = 'Einkafyrirtæki'";
                } else {
                    strSQL += " (gerð = 'Einkafyrirtæki'";
                }
            }
            if (bEinstaklingur) {
                if (strSQL.Contains("(gerð")) {
                    strSQL += " or gerð = 'Einstaklingur'";
                } else {
                    strSQL += " (gerð = 'Einstaklingur'";
                }
            }
            if (bFjolskylda) {
                if (strSQL.Contains("(gerð")) {
                    strSQL += " or gerð = 'Fjölskylda'";
                } else {
                    strSQL += " (gerð = 'Fjölskylda'";
                }
            }
            if (bFelagasamtok) {
                if (strSQL.Contains("(gerð")) {
                    strSQL += " or  gerð = 'Félag/samtök'";
                } else {
                    strSQL += " (gerð = 'Félag/samtök'";
                }
            }
            if (bOskilgreint) {
                if (strSQL.Contains("(gerð")) {
                    strSQL += " or  gerð = 'Óskilgreint' or gerð = '' ";
                } else {
                    strSQL += " (gerð = 'Óskilgreint'  or gerð = ''";
                }
            }
            if (strSQL.Contains("(gerð")) {
                strSQL += ") order by sk.heiti;";
            } else {
                // With no flags set, "1 = 1" completes the trailing "where", so every creator is
                // returned.
                strSQL += " 1 = 1 order by sk.heiti;";
            }
            ds = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStrengYtri(), strSQL);
            dt = ds.Tables[0].Copy();
            dt.TableName = "Skjalamyndarar";

            return dt;
        }

        public static DataTable sækjaSkjalamyndaralistaAfhendingarEinka() {
            string strSQL = string.Empty;
            DataSet ds = new DataSet();
            DataTable dt = new DataTable();

            // 'Einka%' matches every gerð that starts with Einka.
            strSQL = String.Format("SELECT distinct(sk.id) as skjalamyndari FROM skjalamyndarar sk, skráningar s where s.upplýsingastig = 'afhending' and tilbuin = 1 and sk.id = s.skjalamyndari and sk.gerð like 'Einka%' order by sk.heiti;; ");
            ds = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStrengYtri(), strSQL);
            dt = ds.Tables[0].Copy();
            dt.TableName = "Skjalamyndarar";

            return dt;
        }
        public static DataTable sækjaSkjalamyndaralistaAfhendingarEkkiTilbuid() {
            string strSQL = string.Empty;
            DataSet ds = new DataSet();
            DataTable dt = new DataTable();

            // Only tilbuin = 0; rows where tilbuin is NULL are not listed.
            strSQL = String.Format("SELECT distinct (skjalamyndari) FROM `skráningar` s where upplýsingastig = 'afhending' and tilbuin = 0; ");
            ds = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStrengYtri(), strSQL);
            dt = ds.Tables[0].Copy();
            dt.TableName = "Skjalamyndarar";

            return dt;
        }

        public static string sækjaSkjalamyndaralistaAfhendingarEkkiTilbuidInnra(string strNotandi) {
            string strSQL = string.Empty;
            string strFjoldi = string.Empty;

            // Counts creators whose afhending registrations have tilbuin 0 or NULL.
            strSQL = String.Format("SELECT count(distinct(skjalamyndari)) FROM `skráningar` s where upplýsingastig = 'afhending' and (tilbuin = 0 or tilbuin is null); ");
            strFjoldi = MySqlHelper.ExecuteScalar(cTenging.sækjaTengiStrengInnra(strNotandi), strSQL).ToString();

            return strFjoldi;
        }

        public static DataTable sækjaSkjalamyndaralistaVörsluStofnunar(string strAuðkenni) {
            // The inner join omits creators whose keeper has no row in vörslustofnanir.
            string strSQL = "SELECT sk.id, sk.`auðkenni`, sk.`gerð`, heiti, sk.`tímabil`, sk.`auðkenni_vörslustofnunar`, sk.`skráningarstaða`, sk.`skráningarstig`, va.`opinbert_heiti`  FROM `skjalamyndarar` sk, vörslustofnanir va WHERE auðkenni_vörslustofnunar = @audkenni and va.auðkenni=sk.auðkenni_vörslustofnunar ORDER BY `heiti`;";
            DataSet ds = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStrengYtri(), strSQL, new MySqlParameter("@audkenni", strAuðkenni));
            DataTable dt = ds.Tables[0].Copy();
            dt.TableName = "Skjalamyndarar";

            return dt;
        }

        public static DataTable sækjaSkjalamyndaraTafla(int id) {
            // id is unique, so the table holds zero or one row.
            string strSQL = string.Format("SELECT * FROM `skjalamyndarar` WHERE id = '{0}' ORDER BY `heiti`", id);
            DataSet ds = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStrengYtri(), strSQL);
            DataTable dt = ds.Tables[0].Copy();
            dt.TableName = "Skjalamyndarar";

            return dt;
        }

        public static DataTable sækjaSkjalamyndaralistaVörsluStofnunarSkilad(int iID) {
            DataSet ds = new DataSet();
            DataTable dt = new DataTable();
            string strSQL = string.Empty;
            cSkjalamyndari clsSkj = new cSkjalamyndari();


            // DISTINCT covers the skjalamyndari and heiti pair, so one creator can appear once for
            // each different heiti.
            strSQL = string.Format("SELECT distinct(s.skjalamyndari), s.heiti FROM `skráningar` s  where  s.vörslustofnun = {0} and upplýsingastig = 'afhending' order by s.heiti;", iID);

            ds = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStrengYtri(), strSQL);
            dt = ds.Tables[0].Copy();
            dt.TableName = "Skjalamyndarar";

            return dt;
        }

        public static DataTable sækjaSkjalamyndaralistaVörsluStofnunarSkiladInnra(int iID, string strNotandi) {
            DataSet ds = new DataSet();
            DataTable dt = new DataTable();
            string strSQL = string.Empty;
            cSkjalamyndari clsSkj = new cSkjalamyndari();


            strSQL = string.Format("SELECT distinct(s.skjalamyndari), s.heiti FROM `skráningar` s  where  s.vörslustofnun = {0} and upplýsingastig = 'afhending' order by s.heiti;", iID);

            ds = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStrengInnra(strNotandi), strSQL);
            dt = ds.Tables[0].Copy();
            dt.TableName = "Skjalamyndarar";

            return dt;
        }

        public static int sækjaFjoldaSkjalamyndaraVorslu(string strVarsla) {
            string strSQL = "SELECT count(*) FROM skjalamyndarar s where  auðkenni_vörslustofnunar = @varsla;";

            // A keeper with no creators gives 0.
            int intFjoldi = Convert.ToInt32(MySqlHelper.ExecuteScalar(cTenging.sækjaTengiStrengYtri(), strSQL, new MySqlParameter("@varsla", strVarsla)).ToString());

            return intFjoldi;
        }

        /// <summary>
        /// MAX compares auðkenni as text: "999" ranks above "1000", and only equal widths compare
        /// like numbers. No rows gives an empty string.
        /// </summary>
        public static string sækjaHæstaIdSkjalamyndara(string strAuðkenni) {
            string strSQL = "SELECT max(auðkenni) FROM `skjalamyndarar` where auðkenni_vörslustofnunar = @audkenni;";
            string strTala = MySqlHelper.ExecuteScalar(cTenging.sækjaTengiStrengYtri(), strSQL, new MySqlParameter("@audkenni", strAuðkenni)).ToString();

            return strTala;
        }

        public static void vistaTilvistAfhendingSkjalamyndara(string strAfhending, int iSkjalamyndari, int iVorslustofnun, string strNotandi, DateTime dtNow) {
            string sqlQuery = "";
            using MySqlConnection connection = new MySqlConnection(cTenging.sækjaTengiStrengYtri());
            connection.Open();
            using MySqlCommand command = new MySqlCommand(sqlQuery, connection);

            // A NULL id is sent; the row time comes from dtNow as the caller passes it.
            command.Parameters.AddWithValue("@id", null);
            command.Parameters.AddWithValue("@afhending", strAfhending);
            command.Parameters.AddWithValue("@skjalamyndari", iSkjalamyndari);
            command.Parameters.AddWithValue("@vorslustofnun", iVorslustofnun);
            command.Parameters.AddWithValue("@skrad_af", strNotandi);
            command.Parameters.AddWithValue("@dags_skrad", dtNow);

            command.CommandText = "INSERT INTO `afhendingar_skjalamyndara` SET `id`=@id, `afhending`=@afhending,`skjalamyndari`=@skjalamyndari, `vorslustofnun`=@vorslustofnun, `skrad_af`=@skrad_af, `dags_skrad`=@dags_skrad";
            command.ExecuteNonQuery();
        }

        public static void eydaTilvistAfhendingar(string strAfhending) {
            // Removes every row for this afhending.
            MySqlHelper.ExecuteNonQuery(cTenging.sækjaTengiStrengYtri(), "DELETE FROM afhendingar_skjalamyndara where afhending = @afhending", new MySqlParameter("@afhending", strAfhending));
        }

        public static DataTable sækjaTilvistAfhendingaSkjalaMyndara(int iSkjalaMyndari) {
            DataSet ds = new DataSet();
            DataTable dt = new DataTable();
            string strSQL = string.Empty;
            cSkjalamyndari clsSkj = new cSkjalamyndari();

            // The inner join omits rows whose vorslustofnun has no match in vörslustofnanir.
            strSQL = string.Format("SELECT s.*, v.opinbert_heiti FROM `afhendingar_skjalamyndara` s, vörslustofnanir v  where v.id = s.vorslustofnun and  s.skjalamyndari = {0};", iSkjalaMyndari);

            ds = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStrengYtri(), strSQL);
            dt = ds.Tables[0].Copy();
            dt.TableName = "afhendingar";

            return dt;
        }

        public static DataTable sækjaTilvistAfhendingaSkjalaMyndaraVorslustofnunar(int iSkjalaMyndari, int iVarsla) {
            DataSet ds = new DataSet();
            DataTable dt = new DataTable();
            string strSQL = string.Empty;
            cSkjalamyndari clsSkj = new cSkjalamyndari();

            strSQL = string.Format("SELECT s.*, v.opinbert_heiti FROM `afhendingar_skjalamyndara` s, vörslustofnanir v  where v.id = s.vorslustofnun and  s.skjalamyndari = {0} and vorslustofnun = {1};", iSkjalaMyndari, iVarsla);

            ds = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStrengYtri(), strSQL);
            dt = ds.Tables[0].Copy();
            dt.TableName = "afhendingar";

            return dt;
        }

        public static DataTable sækjaTilvistAfhendingaSkjalaMyndaraAnnara(int iSkjalaMyndari, int iVarsla) {
            DataSet ds = new DataSet();
            DataTable dt = new DataTable();
            string strSQL = string.Empty;
            cSkjalamyndari clsSkj = new cSkjalamyndari();

            // Same as above, but for every keeper except iVarsla, and with samskiptaleiðir added.
            strSQL = string.Format("SELECT s.*, v.opinbert_heiti, v.samskiptaleiðir FROM `afhendingar_skjalamyndara` s, vörslustofnanir v  where v.id = s.vorslustofnun and  s.skjalamyndari = {0} and vorslustofnun != {1};", iSkjalaMyndari, iVarsla);

            ds = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStrengYtri(), strSQL);
            dt = ds.Tables[0].Copy();
            dt.TableName = "afhendingar";

            return dt;
        }

        public static DataTable sækjaAfhendingarAllaVörslustofnana() {
            DataSet ds = new DataSet();
            DataTable dt = new DataTable();
            string strSQL = string.Empty;
            cSkjalamyndari clsSkj = new cSkjalamyndari();

            strSQL = string.Format("SELECT * FROM `afhendingar_skjalamyndara` s;");

            ds = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStrengYtri(), strSQL);
            dt = ds.Tables[0].Copy();
            dt.TableName = "afhendingar";

            return dt;
        }

        public static bool sækjaTilvistStakraAfhendingaSkjalaMyndara(string Auðkenni) {
            bool bTilvist = false;
            cSkjalamyndari clsSkj = new cSkjalamyndari();

            string strSQL = "SELECT * FROM `afhendingar_skjalamyndara` s  where  s.afhending = @afhending;";

            // ExecuteScalar reads the first column of the first matching row. No row gives null,
            // which Convert.ToBoolean turns into false; a first column holding a non-zero number
            // gives true.
            bTilvist = Convert.ToBoolean(MySqlHelper.ExecuteScalar(cTenging.sækjaTengiStrengYtri(), strSQL, new MySqlParameter("@afhending", Auðkenni)));

            return bTilvist;
        }

        public static bool sækjaTilvistSkjalamyndaraIafhendingalista(int iSkjalM) {
            bool bTilvist = false;
            cSkjalamyndari clsSkj = new cSkjalamyndari();

            string strSQL = string.Format("SELECT * FROM `afhendingar_skjalamyndara` s  where  s.skjalamyndari = '{0}';", iSkjalM);

            // Same rule as sækjaTilvistStakraAfhendingaSkjalaMyndara: no matching row gives false.
            bTilvist = Convert.ToBoolean(MySqlHelper.ExecuteScalar(cTenging.sækjaTengiStrengYtri(), strSQL));

            return bTilvist;
        }
    }   // cSkjalamyndari
}   // namespace
