using System;
using System.Data;
using System.Text.RegularExpressions;
using MySql.Data.MySqlClient;
using ClassLibraryGeymir.Properties;
namespace ClassLibraryGeymir
{
    /// <summary>
    /// Klasi sem nær í skráningu talin með auðkenni í töflunni 'skráningar'
    /// </summary>
    public partial class cSkráning
    {
        /// <summary>
        /// Skilar ID allra arkana sem eru undir ákveðinni færslu
        /// </summary>
        /// <param name="iFærsluID">ID færslu</param>
        /// <returns>Töflu með ID arkana</returns>
        public static DataTable sækjaIDListaAfÖllumÖrkumUndirFærslu(int iFærsluID)
        {
            // An ID of 0 returns an empty table that still has the single "id" column. Callers
            // then see the same shape as a real result. This holds as long as no row has id -1.
            if (iFærsluID == 0) return MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStreng(), "select id from skráningar where id=-1").Tables[0].Copy();
            // The branch depends on the exact stored upplýsingastig text, and C# == is
            // case-sensitive. Any other value or spelling falls to the last else and gives an
            // empty result.
            string strUpplýsingastigFærslu = sækjaEinindi(iFærsluID, "upplýsingastig");
            string strCommand = "";
            // Each level is reached through the parent link tilheyrir_skráningu, with one extra
            // self-join per level. The order used by these queries, from top to bottom, is
            // Afhending, Yfirskjalaflokkur, Skjalaflokkur, Kassi, Örk, Skjal. Going up from Skjal
            // returns its parent Örk. Going down from a higher level returns every Örk beneath it.
            if (strUpplýsingastigFærslu == "Skjal") strCommand += string.Format("select s1.id from skráningar s1, skráningar s2 where s2.tilheyrir_skráningu=s1.id and s2.id={0} AND s1.upplýsingastig='Örk'", iFærsluID);
            else if (strUpplýsingastigFærslu == "Örk") strCommand += string.Format("select id from skráningar where id={0} AND upplýsingastig='Örk'", iFærsluID);
            else if (strUpplýsingastigFærslu == "Kassi") strCommand += string.Format("select s2.id from skráningar s1, skráningar s2 where s2.tilheyrir_skráningu=s1.id and s1.id={0} AND s2.upplýsingastig='Örk'", iFærsluID);
            else if (strUpplýsingastigFærslu == "Skjalaflokkur") strCommand += string.Format("select s3.id from skráningar s1, skráningar s2, skráningar s3 where s3.tilheyrir_skráningu=s2.id and s2.tilheyrir_skráningu=s1.id and s1.id={0} AND s3.upplýsingastig='Örk'", iFærsluID);
            else if (strUpplýsingastigFærslu == "Yfirskjalaflokkur") strCommand += string.Format("select s4.id from skráningar s1, skráningar s2, skráningar s3, skráningar s4 where s4.tilheyrir_skráningu=s3.id and s3.tilheyrir_skráningu=s2.id and s2.tilheyrir_skráningu=s1.id and s1.id={0} AND s4.upplýsingastig='Örk'", iFærsluID);
            else if (strUpplýsingastigFærslu == "Afhending") strCommand += string.Format("select s5.id from skráningar s1, skráningar s2, skráningar s3, skráningar s4, skráningar s5 where s5.tilheyrir_skráningu=s4.id and s4.tilheyrir_skráningu=s3.id and s3.tilheyrir_skráningu=s2.id and s2.tilheyrir_skráningu=s1.id and s1.id={0} AND s5.upplýsingastig='Örk'", iFærsluID);
            else strCommand += string.Format("select id from skráningar WHERE id=-1");

            // Copy() gives a DataTable detached from the DataSet that ExecuteDataset built.
            DataTable dsÖrk = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStreng(), strCommand).Tables[0].Copy();
            return dsÖrk;
        }
        /// <summary>
        /// Skilar ID allra kassa sem tengjast ákveðinni færslu
        /// </summary>
        /// <param name="iFærsluID">ID færslu</param>
        /// <returns>Töflu með ID kassa</returns>
        public static DataTable sækjaIDListaAfÖllumKössumUndirFærslu(int iFærsluID)
        {
            if (iFærsluID == 0) return MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStreng(), "select id from skráningar where id=-1").Tables[0].Copy();
            string strUpplýsingastigFærslu = sækjaEinindi(iFærsluID, "upplýsingastig");
            string strCommand = "";
            // From a Skjal, the box is two levels up (Skjal, then Örk, then Kassi). From an
            // Afhending, it is three levels down.
            if (strUpplýsingastigFærslu == "Skjal") strCommand += string.Format("select s1.id from skráningar s1, skráningar s2, skráningar s3 where s3.tilheyrir_skráningu=s2.id and s2.tilheyrir_skráningu=s1.id and s3.id={0} AND s1.upplýsingastig='Kassi'", iFærsluID);
            else if (strUpplýsingastigFærslu == "Örk") strCommand += string.Format("select s1.id from skráningar s1, skráningar s2 where s2.tilheyrir_skráningu=s1.id and s2.id={0} AND s1.upplýsingastig='Kassi'", iFærsluID);
            else if (strUpplýsingastigFærslu == "Kassi") strCommand += string.Format("select id from skráningar where id={0} AND upplýsingastig='Kassi'", iFærsluID);
            else if (strUpplýsingastigFærslu == "Skjalaflokkur") strCommand += string.Format("select s2.id from skráningar s1, skráningar s2 where s2.tilheyrir_skráningu=s1.id and s1.id={0} AND s2.upplýsingastig='Kassi'", iFærsluID);
            else if (strUpplýsingastigFærslu == "Yfirskjalaflokkur") strCommand += string.Format("select s3.id from skráningar s1, skráningar s2, skráningar s3 where s3.tilheyrir_skráningu=s2.id and s2.tilheyrir_skráningu=s1.id and s1.id={0} AND s3.upplýsingastig='Kassi'", iFærsluID);
            else if (strUpplýsingastigFærslu == "Afhending") strCommand += string.Format("select s4.id from skráningar s1, skráningar s2, skráningar s3, skráningar s4 where s4.tilheyrir_skráningu=s3.id and s3.tilheyrir_skráningu=s2.id and s2.tilheyrir_skráningu=s1.id and s1.id={0} AND s4.upplýsingastig='Kassi'", iFærsluID);
            else strCommand += string.Format("select id from skráningar WHERE id=-1");

            DataTable dsKassar = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStreng(), strCommand).Tables[0].Copy();
            return dsKassar;
        }
        /// <summary>
        /// Sækir alla kassa undir afhendingu í töflunni Skráningar.
        /// </summary>
        /// <param name="strAuðkenniAfhendingar">Auðkenni afhendingar</param>
        /// <returns></returns>
        public static DataTable sækjaKassaUndirAfhendingu(string strAuðkenniAfhendingar)
        {
            string strSkipun = "";

            // LIKE with a trailing '%' matches every auðkenni that starts with the given text. '%'
            // and '_' inside the argument also act as wildcards.
            strSkipun = "SELECT * FROM `skráningar` s  where auðkenni like @audkenni and upplýsingastig = 'kassi'";

            DataTable dt = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStreng(), strSkipun, new MySqlParameter("@audkenni", strAuðkenniAfhendingar + "%")).Tables[0].Copy();
            return dt;
        }

        /// <summary>
        /// Sækir alla kassa undir afhendingu ásamt skjalaflokki, yfirskjalaflokki, hillumetrum og staðsetningu.
        /// </summary>
        /// <param name="strAuðkenniAfhendingar">Auðkenni afhendingar</param>
        /// <returns></returns>
        public static DataTable sækjaKassaYfirSkjalUndirAfhendingu(string strAuðkenniAfhendingar)
        {
            string strSkipun = "";

            // skjalID is the parent of the box's parent, and the yfirskjalaflokkur column reads
            // that row's heiti. That subquery refers to skjalID by its alias, so skjalID must stay
            // before it in the select list. Staðsetning is a scalar subquery, so the query fails
            // if a skráning has more than one row with virk = 1 in skráningar_staðsetningar. A
            // skráning with no active row gets NULL.
            strSkipun = "SELECT s.id,(select tilheyrir_skráningu from Skráningar where id=s.tilheyrir_skráningu) as skjalID,  (select heiti from Skráningar where id=skjalID) as yfirskjalaflokkur, (select heiti from Skráningar where id=s.tilheyrir_skráningu) as skjalaflokkur, s.heiti as kassi, s.magn_lýsing as hillumetrar, (select ss.heiti from skráningar_staðsetningar ss where ss.skráning = s.id and ss.virk = 1) as staðsetning, s.auðkenni FROM `skráningar` s where auðkenni like @audkenni and upplýsingastig = 'Kassi' order by yfirskjalaflokkur, skjalaflokkur, kassi;";


            DataTable dt = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStreng(), strSkipun, new MySqlParameter("@audkenni", strAuðkenniAfhendingar + "%")).Tables[0].Copy();
            return dt;
        }

        /// <summary>
        /// Sækir allar færslur undir afhendingu aðrar en arkir ásamt skjalaflokki, yfirskjalaflokki, hillumetrum og staðsetningu.
        /// </summary>
        /// <param name="strAuðkenniAfhendingar">Auðkenni afhendingar</param>
        /// <returns></returns>
        public static DataTable sækjaAlltUndirAfhendingu(string strAuðkenniAfhendingar)
        {
            string strSkipun = "";

            // Every level except Örk is returned, Skjal included. The column names fit box rows
            // only. For a Skjalaflokkur row, "kassi" holds its own heiti and "skjalaflokkur" holds
            // its parent's heiti.
            strSkipun = "SELECT s.id,(select tilheyrir_skráningu from Skráningar where id=s.tilheyrir_skráningu) as skjalID,  (select heiti from Skráningar where id=skjalID) as yfirskjalaflokkur, (select heiti from Skráningar where id=s.tilheyrir_skráningu) as skjalaflokkur, s.heiti as kassi, s.magn_lýsing as hillumetrar, (select ss.heiti from skráningar_staðsetningar ss where ss.skráning = s.id and ss.virk = 1) as staðsetning, s.auðkenni FROM `skráningar` s where auðkenni like @audkenni  and upplýsingastig != 'Örk' order by yfirskjalaflokkur, skjalaflokkur, kassi;";


            DataTable dt = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStreng(), strSkipun, new MySqlParameter("@audkenni", strAuðkenniAfhendingar + "%")).Tables[0].Copy();
            return dt;
        }

        /// <summary>
        /// Sækir afhendingu, yfirskjalaflokka og skjalaflokka undir auðkenni í töflunni Skráningar.
        /// </summary>
        /// <param name="strAuðkenni">Auðkenni</param>
        /// <returns></returns>
        public static DataTable sækjaAllaSkjalaFlokka(string strAuðkenni)
        {
            string strSkipun = "";

            // Only Afhending, Yfirskjalaflokkur and Skjalaflokkur rows are returned. Boxes, arkir
            // and skjöl under the same prefix are left out.
            strSkipun = "SELECT * FROM `skráningar` s where auðkenni like @audkenni and (upplýsingastig = 'Afhending' or upplýsingastig = 'yfirskjalaflokkur' or upplýsingastig = 'skjalaflokkur');";

            DataTable dt = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStreng(), strSkipun, new MySqlParameter("@audkenni", strAuðkenni + "%")).Tables[0].Copy();
            return dt;
        }

        /// <summary>
        /// Sækir afhendingu, yfirskjalaflokka og skjalaflokka undir auðkenni í töflunni Skráningar í ytri gagnagrunni.
        /// </summary>
        /// <param name="strAuðkenni">Auðkenni</param>
        /// <returns></returns>
        public static DataTable sækjaAllaSkjalaflokkaYtri(string strAuðkenni)
        {
            string strSkipun = "";

            // This is the same query as sækjaAllaSkjalaFlokka, but it is read from the ytri
            // database.
            strSkipun = "SELECT * FROM `skráningar` s where auðkenni like @audkenni and (upplýsingastig = 'Afhending' or upplýsingastig = 'yfirskjalaflokkur' or upplýsingastig = 'skjalaflokkur');";

            DataTable dt = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStrengYtri(), strSkipun, new MySqlParameter("@audkenni", strAuðkenni + "%")).Tables[0].Copy();
            return dt;
        }
        /// <summary>
        /// Sækir öll gögn fyrir eina afhendingu í töflunni Skráningar.
        /// </summary>
        /// <param name="strAuðkenni">Auðkenni afhendingar</param>
        /// <returns></returns>
        public static DataTable sækjaAllaAfhendingu(string strAuðkenni)
        {
            string strSkipun = "";

            strSkipun = "SELECT * FROM `skráningar` s where auðkenni like @audkenni";

            // Every row whose auðkenni starts with the given text is returned, at all levels.
            DataTable dt = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStreng(), strSkipun, new MySqlParameter("@audkenni", strAuðkenni + "%")).Tables[0].Copy();
            return dt;
        }

        /// <summary>
        /// Sækir öll gögn fyrir eina afhendingu í töflunni Skráningar í ytri gagnagrunni.
        /// </summary>
        /// <param name="strAuðkenni">Auðkenni afhendingar</param>
        /// <returns></returns>
        public static DataTable sækjaAllaAfhendinguYtri(string strAuðkenni)
        {
            string strSkipun = "";

            strSkipun = "SELECT * FROM `skráningar` s where auðkenni like @audkenni";

            // This is the same query as sækjaAllaAfhendingu, but it is read from the ytri
            // database.
            DataTable dt = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStrengYtri(), strSkipun, new MySqlParameter("@audkenni", strAuðkenni + "%")).Tables[0].Copy();
            return dt;
        }

        /// <summary>
        /// Sækir kassa undir yfirskjalaflokki með tiltekið auðkenni ásamt hillumetrum og staðsetningu.
        /// </summary>
        /// <param name="strAuðkenniAfhendingar">Auðkenni yfirskjalaflokks</param>
        /// <returns></returns>
        public static DataTable sækjaKassaYfirSkjalUndirYfirskjalaflokki(string strAuðkenniAfhendingar)
        {
            string strSkipun = "";

            // Four levels are joined through tilheyrir_skráningu. table2 is matched on the exact
            // auðkenni, with no '%' appended. The rows returned are the grandchildren of that row
            // (table4), and its parent must exist (table1), because every join is an inner join. A
            // row with no parent, or a branch that ends before two levels down, gives no rows.
            strSkipun = "SELECT table4.ID, table2.heiti AS yfirskjalaflokkur, table3.heiti AS skjalaflokkur, table4.heiti AS Kassi, table4.magn_lýsing as hillumetrar, (select ss.heiti from skráningar_staðsetningar ss where ss.skráning = table4.ID and ss.virk = 1) as staðsetning FROM skráningar AS table1 INNER JOIN skráningar AS table2 ON table1.id = table2.tilheyrir_skráningu INNER JOIN skráningar as table3 ON table2.id = table3.tilheyrir_skráningu INNER JOIN skráningar as table4 ON table3.id = table4.tilheyrir_skráningu where table2.auðkenni = @audkenni order by table1.heiti, table2.heiti, table3.heiti, table4.heiti";
            DataTable dt = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStreng(), strSkipun, new MySqlParameter("@audkenni", strAuðkenniAfhendingar)).Tables[0].Copy();
            return dt;
        }

        /// <summary>
        /// Sækir kassa undir skjalaflokki með tiltekið auðkenni ásamt hillumetrum og staðsetningu.
        /// </summary>
        /// <param name="strAuðkenniAfhendingar">Auðkenni skjalaflokks</param>
        /// <returns></returns>
        public static DataTable sækjaKassaSkjalUndirYfirskjalaflokki(string strAuðkenniAfhendingar)
        {
            string strSkipun = "";

            // This is the same query as for a yfirskjalaflokkur, but filtered on the exact
            // auðkenni of table3. It returns the boxes directly beneath that row, together with
            // its parent and grandparent names.
            strSkipun = "SELECT table4.ID, table2.heiti AS yfirskjalaflokkur, table3.heiti AS skjalaflokkur, table4.heiti AS Kassi, table4.magn_lýsing as hillumetrar, (select ss.heiti from skráningar_staðsetningar ss where ss.skráning = table4.ID and ss.virk = 1) as staðsetning FROM skráningar AS table1 INNER JOIN skráningar AS table2 ON table1.id = table2.tilheyrir_skráningu INNER JOIN skráningar as table3 ON table2.id = table3.tilheyrir_skráningu INNER JOIN skráningar as table4 ON table3.id = table4.tilheyrir_skráningu where table3.auðkenni = @audkenni order by table1.heiti, table2.heiti, table3.heiti, table4.heiti";
            DataTable dt = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStreng(), strSkipun, new MySqlParameter("@audkenni", strAuðkenniAfhendingar)).Tables[0].Copy();
            return dt;
        }

        /// <summary>
        /// Sækir kassa með tiltekið auðkenni ásamt hillumetrum og staðsetningu.
        /// </summary>
        /// <param name="strAuðkenniAfhendingar">Auðkenni kassa</param>
        /// <returns></returns>
        public static DataTable sækjaKassaKassaUndirYfirskjalaflokki(string strAuðkenniAfhendingar)
        {
            string strSkipun = "";

            // This is filtered on the exact auðkenni of table4 itself. The boxes returned are only
            // those with three levels of parents above them.
            strSkipun = "SELECT table4.ID, table2.heiti AS yfirskjalaflokkur, table3.heiti AS skjalaflokkur, table4.heiti AS Kassi, table4.magn_lýsing as hillumetrar, (select ss.heiti from skráningar_staðsetningar ss where ss.skráning = table4.ID and ss.virk = 1) as staðsetning FROM skráningar AS table1 INNER JOIN skráningar AS table2 ON table1.id = table2.tilheyrir_skráningu INNER JOIN skráningar as table3 ON table2.id = table3.tilheyrir_skráningu INNER JOIN skráningar as table4 ON table3.id = table4.tilheyrir_skráningu where table4.auðkenni = @audkenni order by table1.heiti, table2.heiti, table3.heiti, table4.heiti";
            DataTable dt = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStreng(), strSkipun, new MySqlParameter("@audkenni", strAuðkenniAfhendingar)).Tables[0].Copy();
            return dt;
        }

        /// <summary>
        /// Sækir alla skjalaflokka undir afhendingu í töflunni Skráningar.
        /// </summary>
        /// <param name="strAuðkenniAfhendingar">Auðkenni afhendingar</param>
        /// <returns></returns>
        public static DataTable sækjaSkjalaflokkaUndirAfhendingu(string strAuðkenniAfhendingar)
        {
            string strSkipun = "";

            strSkipun = "SELECT * FROM `skráningar` s  where auðkenni like @audkenni and upplýsingastig = 'Skjalaflokkur'";

            DataTable dt = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStreng(), strSkipun, new MySqlParameter("@audkenni", strAuðkenniAfhendingar + "%")).Tables[0].Copy();
            return dt;
        }

        /// <summary>
        /// Sækir alla yfirskjalaflokka undir afhendingu í töflunni Skráningar.
        /// </summary>
        /// <param name="strAuðkenniAfhendingar">Auðkenni afhendingar</param>
        /// <returns></returns>
        public static DataTable sækjaYfirskjalaflokkaUndirAfhendingu(string strAuðkenniAfhendingar)
        {
            string strSkipun = "";

            strSkipun = "SELECT * FROM `skráningar` s  where auðkenni like @audkenni and upplýsingastig = 'Yfirskjalaflokkur'";

            DataTable dt = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStreng(), strSkipun, new MySqlParameter("@audkenni", strAuðkenniAfhendingar + "%")).Tables[0].Copy();
            return dt;
        }

        /// <summary>
        /// Skilar ID skjalaflokka sem tengjast ákveðinni færslu
        /// </summary>
        /// <param name="iFærsluID">ID færslu</param>
        /// <returns>Töflu með ID skjalaflokka</returns>
        public static DataTable sækjaIDListaAfÖllumSkjalaflokkumUndirFærslu(int iFærsluID)
        {
            if (iFærsluID == 0) return MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStreng(), "select id from skráningar where id=-1").Tables[0].Copy();
            string strUpplýsingastigFærslu = sækjaEinindi(iFærsluID, "upplýsingastig");
            string strCommand = "";
            // From an Örk, the skjalaflokkur is two levels up. From a Skjal, it is three levels
            // up. From an Afhending, it is two levels down.
            if (strUpplýsingastigFærslu == "Örk") strCommand += string.Format("select s1.id from skráningar s1, skráningar s2, skráningar s3 where s3.tilheyrir_skráningu=s2.id and s2.tilheyrir_skráningu=s1.id and s3.id={0} AND s1.upplýsingastig='Skjalaflokkur'", iFærsluID);
            else if (strUpplýsingastigFærslu == "Kassi") strCommand += string.Format("select s1.id from skráningar s1, skráningar s2 where s2.tilheyrir_skráningu=s1.id and s2.id={0} AND s1.upplýsingastig='Skjalaflokkur'", iFærsluID);
            else if (strUpplýsingastigFærslu == "Skjalaflokkur") strCommand += string.Format("select id from skráningar where id={0} AND upplýsingastig='Skjalaflokkur'", iFærsluID);
            else if (strUpplýsingastigFærslu == "Yfirskjalaflokkur") strCommand += string.Format("select s2.id from skráningar s1, skráningar s2 where s2.tilheyrir_skráningu=s1.id and s1.id={0} AND s2.upplýsingastig='Skjalaflokkur'", iFærsluID);
            else if (strUpplýsingastigFærslu == "Afhending") strCommand += string.Format("select s3.id from skráningar s1, skráningar s2, skráningar s3 where s3.tilheyrir_skráningu=s2.id and s2.tilheyrir_skráningu=s1.id and s1.id={0} AND s3.upplýsingastig='Skjalaflokkur'", iFærsluID);
            else if (strUpplýsingastigFærslu == "Skjal") strCommand += string.Format("select s1.id from skráningar s1, skráningar s2, skráningar s3, skráningar s4 where s4.tilheyrir_skráningu=s3.id and s3.tilheyrir_skráningu=s2.id and s2.tilheyrir_skráningu=s1.id and s4.id={0} AND s1.upplýsingastig='Skjalaflokkur'", iFærsluID);
            else strCommand += string.Format("select id from skráningar WHERE id=-1");

            DataTable dsSkjalaflokkar = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStreng(), strCommand).Tables[0].Copy();
            return dsSkjalaflokkar;
        }

        /// <summary>
        /// Skilar ID yfirskjalaflokka sem tengjast ákveðinni færslu
        /// </summary>
        /// <param name="iFærsluID">ID færslu</param>
        /// <returns>Töflu með ID yfirskjalaflokka</returns>
        public static DataTable sækjaIDListaAfÖllumYfirskjalaflokkumUndirFærslu(int iFærsluID)
        {
            if (iFærsluID == 0) return MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStreng(), "select id from skráningar where id=-1").Tables[0].Copy();
            string strUpplýsingastigFærslu = sækjaEinindi(iFærsluID, "upplýsingastig");
            string strCommand = "";
            // From a Kassi, the yfirskjalaflokkur is two levels up. From an Örk, it is three
            // levels up, and from a Skjal four. From an Afhending, it is the direct child.
            if (strUpplýsingastigFærslu == "Kassi") strCommand += string.Format("select s1.id from skráningar s1, skráningar s2, skráningar s3 where s3.tilheyrir_skráningu=s2.id and s2.tilheyrir_skráningu=s1.id and s3.id={0} AND s1.upplýsingastig='Yfirskjalaflokkur'", iFærsluID);
            else if (strUpplýsingastigFærslu == "Skjalaflokkur") strCommand += string.Format("select s1.id from skráningar s1, skráningar s2 where s2.tilheyrir_skráningu=s1.id and s2.id={0} AND s1.upplýsingastig='Yfirskjalaflokkur'", iFærsluID);
            else if (strUpplýsingastigFærslu == "Yfirskjalaflokkur") strCommand += string.Format("select id from skráningar where id={0} AND upplýsingastig='Yfirskjalaflokkur'", iFærsluID);
            else if (strUpplýsingastigFærslu == "Afhending") strCommand += string.Format("select s2.id from skráningar s1, skráningar s2 where s2.tilheyrir_skráningu=s1.id and s1.id={0} AND s2.upplýsingastig='Yfirskjalaflokkur'", iFærsluID);
            else if (strUpplýsingastigFærslu == "Örk") strCommand += string.Format("select s1.id from skráningar s1, skráningar s2, skráningar s3, skráningar s4 where s4.tilheyrir_skráningu=s3.id and s3.tilheyrir_skráningu=s2.id and s2.tilheyrir_skráningu=s1.id and s4.id={0} AND s1.upplýsingastig='Yfirskjalaflokkur'", iFærsluID);
            else if (strUpplýsingastigFærslu == "Skjal") strCommand += string.Format("select s1.id from skráningar s1, skráningar s2, skráningar s3, skráningar s4, skráningar s5 where s5.tilheyrir_skráningu=s4.id and s4.tilheyrir_skráningu=s3.id and s3.tilheyrir_skráningu=s2.id and s2.tilheyrir_skráningu=s1.id and s5.id={0} AND s1.upplýsingastig='Yfirskjalaflokkur'", iFærsluID);
            else strCommand += string.Format("select id from skráningar WHERE id=-1");

            DataTable dsYfirskjalaflokkar = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStreng(), strCommand).Tables[0].Copy();
            return dsYfirskjalaflokkar;
        }

        /// <summary>
        /// Skilar ID allra arkana sem eru á ábyrgð ákveðins skjalamyndara
        /// </summary>
        /// <param name="iSkjalamyndari">ID skjalamyndara</param>
        /// <returns>Töflu með ID arkana</returns>
        public static DataTable sækjaIDListaAfÖllumÖrkumSkjalamyndara(int iSkjalamyndari)
        {
            if (iSkjalamyndari == 0) return MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStreng(), "select id from skráningar where id=-1").Tables[0].Copy();
            // An ID of 0 returns the empty single-column table and no lookup is run.
            string strCommand = string.Format("select id from skráningar where skjalamyndari={0} AND upplýsingastig='Örk'", iSkjalamyndari);
            DataTable dsÖrk = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStreng(), strCommand).Tables[0].Copy();
            return dsÖrk;
        }

        /// <summary>
        /// Skilar ID allra arkana sem eru á ábyrgð ákveðinnar vörslustofnunar
        /// </summary>
        /// <param name="iVörslustofnun">ID vörslustofnunar</param>
        /// <returns>Töflu með ID arkana</returns>
        public static DataTable sækjaIDListaAfÖllumÖrkumVörslustofnunar(int iVörslustofnun)
        {
            if (iVörslustofnun == 0) return MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStreng(), "select id from skráningar where id=-1").Tables[0].Copy();
            string strCommand = string.Format("select id from skráningar where vörslustofnun={0} AND upplýsingastig='Örk'", iVörslustofnun);
            DataTable dsÖrk = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStreng(), strCommand).Tables[0].Copy();
            return dsÖrk;
        }

        /// <summary>
        /// Skilar ID allra kassa sem eru á ábyrgð ákveðins skjalamyndara
        /// </summary>
        /// <param name="iSkjalamyndari">ID skjalamyndara</param>
        /// <returns>Töflu með ID kassa</returns>
        public static DataTable sækjaIDListaAfÖllumKössumSkjalamyndara(int iSkjalamyndari)
        {
            if (iSkjalamyndari == 0) return MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStreng(), "select id from skráningar where id=-1").Tables[0].Copy();
            string strCommand = string.Format("select id from skráningar where skjalamyndari={0} AND upplýsingastig='Kassi'", iSkjalamyndari);
            DataTable dsKassar = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStreng(), strCommand).Tables[0].Copy();
            return dsKassar;
        }

        /// <summary>
        /// Skilar tímabilum og auðkennum allra arkana undir afhendingu
        /// </summary>
        /// <param name="strAuðkenni">Auðkenni afhendingar</param>
        /// <returns>Töflu með tímabilum og auðkennum arkana</returns>
        public static DataTable sækjaIDListaAfTimabilumAfhendingar(string strAuðkenni)
        {
            // The auðkenni is matched as a prefix. Each ark under the afhending is returned with
            // its own auðkenni, so callers can tell the periods apart.
            string strCommand = "select tímabil, auðkenni from skráningar where auðkenni like @audkenni AND upplýsingastig='örk'";
            DataTable dsTimabil = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStreng(), strCommand, new MySqlParameter("@audkenni", strAuðkenni + "%")).Tables[0].Copy();
            return dsTimabil;
        }

        /// <summary>
        /// Skilar ID allra kassa sem eru á ábyrgð ákveðinnar vörslustofnunar
        /// </summary>
        /// <param name="iVörslustofnun">ID vörslustofnunar</param>
        /// <returns>Töflu með ID kassa</returns>
        public static DataTable sækjaIDListaAfÖllumKössumVörslustofnunar(int iVörslustofnun)
        {
            if (iVörslustofnun == 0) return MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStreng(), "select id from skráningar where id=-1").Tables[0].Copy();
            string strCommand = string.Format("select id from skráningar where vörslustofnun={0} AND upplýsingastig='Kassi'", iVörslustofnun);
            DataTable dsKassar = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStreng(), strCommand).Tables[0].Copy();
            return dsKassar;
        }

        /// <summary>
        /// Sér um að uppfæra gildið á vörslustofnunarreitnum í töflunni 'skráningar' og einnig að endurskrá öll töluð auðkenni innan
        /// undirliggjandi færslu svo þau innihaldi rétt gildi fyrir vörslustofnun.
        /// </summary>
        /// <param name="iID">ID færslu</param>
        /// <param name="iVörslustofnun">ID vörslustofnunar</param>
        public static void breytaUmVörslustofnun(int iID, int iVörslustofnun)
        {
            //Fyrst náum í færslu eins og hún er til að finna út hvert gamla auðkennið er:
            cSkráning bSkráning = new cSkráning(iID);

            //Næst náum í systurtöflu færslu svo unnt sé að finna út innihald auðkennis fyrir vörslustofnun:
            cVörslustofnun systurTafla_Vörslustofnun = new cVörslustofnun(iVörslustofnun);

            //Næst sækjum við grunngögn um núverandi vörslustofnun færslunnar:
            cVörslustofnun bVörslustofnun = new cVörslustofnun(bSkráning.Vörslustofnun);
            //Færslan sjálf og þær sem eru undir henni (auðkenni þeirra halda áfram með '-'):
            string strRegex = "^" + Regex.Escape(bSkráning.Auðkenni) + "(-|$)";

            //Fyrst uppfærum við gildið á vörslustofnun í töflunni 'skráningar' fyrir valda færslu:
            MySqlHelper.ExecuteNonQuery(cTenging.sækjaTengiStreng(), string.Format("update `skráningar` set `vörslustofnun`={0} where `auðkenni` regexp @audkenni", systurTafla_Vörslustofnun.ID), new MySqlParameter("@audkenni", strRegex));

            //Næst uppfærum öll auðkenni innan valinnar færslu þar sem auðkenni gömlu vörslustofnunarinnar (bVörslustofnun.Auðkenni)
            //er skipt út fyrir auðkenni nýju vörslustofnunarinnar (systurTafla_Vörslustofnun.Auðkenni)
            AuðkenniBreytaÖllumÍDb(strRegex, bVörslustofnun.Auðkenni, systurTafla_Vörslustofnun.Auðkenni);
        }

        /// <summary>
        /// Sér um að uppfæra gildið á skjalamyndarareitnum í töflunni 'skráningar' og einnig að endurskrá öll töluð auðkenni innan
        /// undirliggjandi færslu svo þau innihaldi rétt gildi fyrir skjalamyndara.
        /// </summary>
        /// <param name="iID">ID færslu</param>
        /// <param name="iSkjalamyndari">ID skjalamyndara</param>
        public static void breytaUmSkjalamyndara(int iID, int iSkjalamyndari)
        {
            //Fyrst náum í færslu eins og hún er til að finna út hvert gamla auðkennið er:
            cSkráning bSkráning = new cSkráning(iID);

            //Næst náum í systurtöflu færslu svo unnt sé að finna út innihald auðkennis fyrir skjalamyndara:
            cSkjalamyndari systurTafla_Skjalamyndari = new cSkjalamyndari(iSkjalamyndari);

            //Næst sækjum við grunngögn um núverandi skjalamyndara færslunnar:
            cSkjalamyndari bSkjalamyndari = new cSkjalamyndari(bSkráning.Skjalamyndari);
            // Næst þurfum við að setja nýtt auðkenni í feril þessarar afhendingar
            // breyta þannig þriðja hluta auðkennisins
            string gamlaAuðkenni = bSkráning.Auðkenni;
            // The new auðkenni is built by splitting the old one on '-' and swapping the third
            // part for the new skjalamyndari's auðkenni. The old auðkenni needs at least five
            // parts, or indexing throws IndexOutOfRangeException. Parts after the fifth are
            // dropped. Example: "A-B-C-D-E" with new skjalamyndari auðkenni "N" gives "A-B-N-D-E".
            string[] strAuðkenniHlutar = gamlaAuðkenni.Split('-');
            // strAuðkenniBreytt is used only for the existence record saved at the end. The rows
            // themselves are renamed by AuðkenniBreytaÖllumÍDb and AuðkenniBreytaÖllumÍDbYtri.
            string strAuðkenniBreytt = strAuðkenniHlutar[0] + "-" + strAuðkenniHlutar[1] + "-" + systurTafla_Skjalamyndari.Auðkenni + "-" + strAuðkenniHlutar[3] + "-" + strAuðkenniHlutar[4];
            //Færslan sjálf og þær sem eru undir henni (auðkenni þeirra halda áfram með '-'):
            string strRegex = "^" + Regex.Escape(gamlaAuðkenni) + "(-|$)";
            //Fyrst uppfærum við gildið á skjalamyndara í töflunni 'skráningar' fyrir valda færslu:
            MySqlHelper.ExecuteNonQuery(cTenging.sækjaTengiStreng(), string.Format("update `skráningar` set skjalamyndari={0} where `auðkenni` regexp @audkenni", systurTafla_Skjalamyndari.ID), new MySqlParameter("@audkenni", strRegex));

            //pjalla um heitið á afhending
            MySqlHelper.ExecuteNonQuery(cTenging.sækjaTengiStreng(), "update `skráningar` set heiti=@heiti where `auðkenni` regexp @audkenni and upplýsingastig = 'afhending'", new MySqlParameter("@heiti", systurTafla_Skjalamyndari.Heiti), new MySqlParameter("@audkenni", strRegex));


            // The same skjalamyndari and afhending heiti updates are repeated against the ytri
            // database with the same regex. This keeps both databases in step. Every statement
            // here runs and commits on its own. If one throws, the updates before it stay in
            // place.
            MySqlHelper.ExecuteNonQuery(cTenging.sækjaTengiStrengYtri(), string.Format("update `skráningar` set skjalamyndari={0} where `auðkenni` regexp @audkenni", systurTafla_Skjalamyndari.ID), new MySqlParameter("@audkenni", strRegex));

            //pjalla um heitið á afhending
            MySqlHelper.ExecuteNonQuery(cTenging.sækjaTengiStrengYtri(), "update `skráningar` set heiti=@heiti where `auðkenni` regexp @audkenni and upplýsingastig = 'afhending'", new MySqlParameter("@heiti", systurTafla_Skjalamyndari.Heiti), new MySqlParameter("@audkenni", strRegex));


            //Næst uppfærum öll auðkenni innan valinnar færslu þar sem auðkenni gamla skjalamyndarans (bSkjalamyndari.Auðkenni)
            //er skipt út fyrir auðkenni nýja skjalamyndarans (systurTafla_Skjalamyndari.Auðkenni)
            AuðkenniBreytaÖllumÍDb(strRegex, bSkjalamyndari.Auðkenni, systurTafla_Skjalamyndari.Auðkenni);
            // Both renames select rows by a regex built from the old auðkenni. So every update
            // that uses strRegex has to run before them, because renamed rows may no longer match
            // it. The existence record is then removed under the old auðkenni and saved under
            // strAuðkenniBreytt, with the active user's vörslustofnun and name and the current
            // time.
            AuðkenniBreytaÖllumÍDbYtri(strRegex, bSkjalamyndari.Auðkenni, systurTafla_Skjalamyndari.Auðkenni);

            // Eyða færslu um tilvist þessarar afhendingar
            cSkjalamyndari.eydaTilvistAfhendingar(gamlaAuðkenni);

            // Skrá færslu um tilvist þessarar afhendingar
            cSkjalamyndari.vistaTilvistAfhendingSkjalamyndara(strAuðkenniBreytt, systurTafla_Skjalamyndari.ID, cNotandi.VirkurNotandi.VörslustofnunID, cNotandi.VirkurNotandi.Nafn, DateTime.Now);
        }

        /// <summary>
        /// Sér um að uppfæra 'magn_lýsing' dálkinn í töflunni 'Skráningar' með nýrri stærð.
        /// </summary>
        /// <param name="ID">ID færslu</param>
        /// <param name="strStærð">Nýtt magn og lýsing</param>
        public static void uppfæraStærðKassa(int ID, string strStærð)
        {
            using MySqlConnection mySqlConnection = new MySqlConnection(cTenging.sækjaTengiStreng());
            mySqlConnection.Open();

            MySqlCommand mySqlCommand = new MySqlCommand("", mySqlConnection);
            // Only the id selects the row, and its upplýsingastig is not checked. An id with no
            // row updates nothing and raises no error.
            mySqlCommand.CommandText = string.Format("update `skráningar` set magn_lýsing =@staerd where `id` ='{0}'", ID);
            mySqlCommand.Parameters.AddWithValue("@staerd", strStærð);

            mySqlCommand.ExecuteNonQuery();

            mySqlConnection.Close();
            mySqlConnection.Dispose();
            mySqlCommand.Dispose();
        }

        /// <summary>
        /// Merkir allar færslur sem hafa auðkenni sem hefst á tilteknu auðkenni með tiltekinni tölu í reitnum 'tilbuin'.
        /// </summary>
        /// <param name="strAuðkenni">Auðkenni færslu</param>
        /// <param name="iTilbuin">tala: 0 eða 1</param>
        public static void merkjaTilbúið(string strAuðkenni, int iTilbuin)
        {
            // An empty auðkenni is skipped, because "%" alone would mark every row. Only the empty
            // string is stopped. A null auðkenni passes this check, and null + "%" is "%", which
            // matches every row.
            if (strAuðkenni != "")
            {
                using MySqlConnection mySqlConnection = new MySqlConnection(cTenging.sækjaTengiStreng());
                mySqlConnection.Open();

                MySqlCommand mySqlCommand = new MySqlCommand("", mySqlConnection);
                mySqlCommand.CommandText = string.Format("update `skráningar` set tilbuin ={0} where `auðkenni` like @audkenni", iTilbuin);
                mySqlCommand.Parameters.AddWithValue("@audkenni", strAuðkenni + "%");

                mySqlCommand.ExecuteNonQuery();

                mySqlConnection.Close();
                mySqlConnection.Dispose();
                mySqlCommand.Dispose();
            }
        }

        /// <summary>
        /// Merkir allar færslur sem hafa auðkenni sem hefst á tilteknu auðkenni með tiltekinni tölu í reitnum 'tilbuin',
        /// í innri gagnagrunni tiltekins notanda.
        /// </summary>
        /// <param name="strAuðkenni">Auðkenni færslu</param>
        /// <param name="iTilbuin">tala: 0 eða 1</param>
        /// <param name="strNotandi">Notandi</param>
        public static void merkjaTilbúiðInnara(string strAuðkenni, int iTilbuin, string strNotandi)
        {
            // This is the same update as merkjaTilbúið, but it runs on the database picked by
            // sækjaTengiStrengInnra for the given user. The empty-auðkenni rule is the same.
            if (strAuðkenni != "")
            {
                using MySqlConnection mySqlConnection = new MySqlConnection(cTenging.sækjaTengiStrengInnra(strNotandi));
                mySqlConnection.Open();

                MySqlCommand mySqlCommand = new MySqlCommand("", mySqlConnection);
                mySqlCommand.CommandText = string.Format("update `skráningar` set tilbuin ={0} where `auðkenni` like @audkenni", iTilbuin);
                mySqlCommand.Parameters.AddWithValue("@audkenni", strAuðkenni + "%");

                mySqlCommand.ExecuteNonQuery();

                mySqlConnection.Close();
                mySqlConnection.Dispose();
                mySqlCommand.Dispose();
            }
        }
        /// <summary>
        /// Merkja hvort færsla hefur verið tékkuð
        /// </summary>
        /// <param name="iID">ID færslu</param>
        /// <param name="iTekkad">tala: 0 eða 1</param>
        /// <param name="strNotandi">Notandi</param>
        public static void merkjaTékkaðInnara(int iID, int iTekkad, string strNotandi)
        {
            // An ID of 0 is skipped and nothing is written.
            if (iID != 0)
            {
                string strQuery = string.Format("update `skráningar` set tekkad ={0} where `id` = '{1}'", iTekkad, iID);
                MySqlHelper.ExecuteNonQuery(cTenging.sækjaTengiStrengInnra(strNotandi), strQuery);
            }


        }
        /// <summary>
        /// Merkir allar færslur sem hafa auðkenni sem hefst á tilteknu auðkenni með tiltekinni tölu í reitnum 'tilbuin',
        /// í gagnagrunni vefsins.
        /// </summary>
        /// <param name="strAuðkenni">Auðkenni færslu</param>
        /// <param name="iTilbuin">tala: 0 eða 1</param>
        public static void merkjaTilbúiðVef(string strAuðkenni, int iTilbuin)
        {
            if (strAuðkenni != "")
            {
                using MySqlConnection mySqlConnection = new MySqlConnection(Settings.Default.connStrVef);
                mySqlConnection.Open();

                MySqlCommand mySqlCommand = new MySqlCommand("", mySqlConnection);
                mySqlCommand.CommandText = string.Format("update `skráningar` set tilbuin ={0} where `auðkenni` like @audkenni", iTilbuin);
                mySqlCommand.Parameters.AddWithValue("@audkenni", strAuðkenni + "%");

                mySqlCommand.ExecuteNonQuery();

                mySqlConnection.Close();
                mySqlConnection.Dispose();
                mySqlCommand.Dispose();
            }
        }

        /// <summary>
        /// Sér um að skrá tímabil afhendingar í töflunni 'skráningar'
        /// </summary>
        /// <param name="strAuðkenni">Auðkenni færslu</param>
        /// <param name="strTimabil">Nýtt tímabil afhendingar</param>
        public static void skráTímabilAfhendingar(string strAuðkenni, string strTimabil)
        {
            using MySqlConnection mySqlConnection = new MySqlConnection(cTenging.sækjaTengiStreng());
            mySqlConnection.Open();

            MySqlCommand mySqlCommand = new MySqlCommand("", mySqlConnection);
            // The auðkenni must match exactly, so only that one row changes. Rows beneath it are
            // not touched, unlike the prefix match in merkjaTilbúið.
            mySqlCommand.CommandText = "update `skráningar` set tímabil = @timabil where `auðkenni` = @audkenni";
            mySqlCommand.Parameters.AddWithValue("@timabil", strTimabil);
            mySqlCommand.Parameters.AddWithValue("@audkenni", strAuðkenni);

            mySqlCommand.ExecuteNonQuery();

            mySqlConnection.Close();
            mySqlConnection.Dispose();
            mySqlCommand.Dispose();
        }
        /// <summary>
        /// Sér um að skrá tímabil færslu í töflunni 'skráningar'
        /// </summary>
        /// <param name="strAuðkenni">Auðkenni færslu</param>
        /// <param name="strTimabil">Nýtt tímabil</param>
        public static void skráTímabil(string strAuðkenni, string strTimabil)
        {
            using MySqlConnection mySqlConnection = new MySqlConnection(cTenging.sækjaTengiStreng());
            mySqlConnection.Open();

            MySqlCommand mySqlCommand = new MySqlCommand("", mySqlConnection);
            // The statement is identical to skráTímabilAfhendingar. Only the exact auðkenni is
            // updated.
            mySqlCommand.CommandText = "update `skráningar` set tímabil = @timabil where `auðkenni` = @audkenni";
            mySqlCommand.Parameters.AddWithValue("@timabil", strTimabil);
            mySqlCommand.Parameters.AddWithValue("@audkenni", strAuðkenni);

            mySqlCommand.ExecuteNonQuery();

            mySqlConnection.Close();
            mySqlConnection.Dispose();
            mySqlCommand.Dispose();
        }
    }
}
