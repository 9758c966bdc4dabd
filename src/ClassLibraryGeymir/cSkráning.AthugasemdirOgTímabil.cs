/*
 * Static MySQL helpers on cSkráning. They record archivist remarks against a registration row
 * (skráningar) or a delivery-register row (afhendingaskrá) and later flip their resolved state.
 * They also recompute a parent record's tímabil from its children, rewrite copy-location text in
 * two databases, and read record lists as DataTables. Recording a remark takes three steps on one
 * connection: store the caller's text on the record, insert a row in athugasemdir_skjalavarða,
 * then turn the placeholder "Villanr: # " into that row's id plus " óleyst". The merkja methods
 * later swap " óleyst" and " leyst" for that id, so they only find text that a recording method
 * wrote.
 */
using System;
using System.Data;
using MySql.Data.MySqlClient;

namespace ClassLibraryGeymir
{
    public partial class cSkráning
    {
        /// <summary>
        /// Færa athugasemd í tengiinni töflu og skrá hana í athugasemdaskránna
        /// Þarf að fara í sundur í tvennt vegna þess að ytri þarf eitthvað id sem á ekkert orðið við í vef
        /// </summary>
        public static void skráAthugasemdInnra(string strAuðkenni, string strAthugasemd, string strNotandi, string strHeiti, string strAfh_ar, string strNafn, string strGagn, string strNýAthugasemd, bool bErTynt, bool BVantarQR)
        {
            //Varðandi gagn, samanber gömlu forrit, segja hvaða vandamál er til staðar
            //Varðandi skránna verður að skrifa allar athugasemdir í gegnum hana
            int iErTynt = 0;
            // The database columns tynt and QR take integers, so each flag is stored as 1 for true
            // and 0 for false.
            if (bErTynt)
            {
                iErTynt = 1;
            }
            int iVantarQR = 0;
            if (BVantarQR)
            {
                iVantarQR = 1;
            }
            // Skila á tengingu við gagnagrunn
            using MySqlConnection conn = new MySqlConnection(cTenging.sækjaTengiStrengInnra(strNotandi));
            conn.Open();
            MySqlCommand mysqlComm1 = new MySqlCommand("", conn);
            //Fyrst verður að uppfæra skráningu
            mysqlComm1.CommandText = "update `skráningar` set athugasemdir_skjalavarðar = @athugasemd where `auðkenni` = @audkenni";
            // Null inputs are stored as empty strings, both here and in the other parameters
            // below, so the columns never receive NULL from this method.
            mysqlComm1.Parameters.AddWithValue("@athugasemd", strAthugasemd ?? string.Empty);
            mysqlComm1.Parameters.AddWithValue("@audkenni", strAuðkenni ?? string.Empty);
            mysqlComm1.ExecuteNonQuery();
            //Svo skrifa ný gögn í töfluna
            mysqlComm1.Parameters.Clear();
            // REPLACE deletes any row that clashes on a unique key and then inserts a new one. The
            // new row always starts as 'Óafgreitt' with the server's current time.
            // athugasemdir_oll keeps the full remark text as it was before the id is filled in.
            mysqlComm1.CommandText = "replace into athugasemdir_skjalavarða set athugasemd = @nyAthugasemd, auðkenni = @audkenni, afgreitt = 'Óafgreitt', afhar_nr = @afhar, heiti = @heiti, dags_skrad = sysdate(), skrad_af = @nafn, skra ='Geymsluskra', gagn=@gagn, athugasemdir_oll= @athugasemd, tynt = @tynt, QR = @qr";
            mysqlComm1.Parameters.AddWithValue("@nyAthugasemd", strNýAthugasemd ?? string.Empty);
            mysqlComm1.Parameters.AddWithValue("@audkenni", strAuðkenni ?? string.Empty);
            mysqlComm1.Parameters.AddWithValue("@afhar", strAfh_ar ?? string.Empty);
            mysqlComm1.Parameters.AddWithValue("@heiti", strHeiti ?? string.Empty);
            mysqlComm1.Parameters.AddWithValue("@nafn", strNafn ?? string.Empty);
            mysqlComm1.Parameters.AddWithValue("@gagn", strGagn ?? string.Empty);
            mysqlComm1.Parameters.AddWithValue("@athugasemd", strAthugasemd ?? string.Empty);
            mysqlComm1.Parameters.AddWithValue("@tynt", iErTynt);
            mysqlComm1.Parameters.AddWithValue("@qr", iVantarQR);
            mysqlComm1.ExecuteNonQuery();
            //Normalt væri ég að kalla á SF og fá skalagildið út en svo er ekki hér
            int iIDVilla = System.Convert.ToInt32(MySqlHelper.ExecuteScalar(conn, "SELECT LAST_INSERT_ID()"));
            // strAthugasemd must be non-null here because Replace is called on it directly.
            // Example: "Týnt. Villanr: # " with new id 57 becomes "Týnt. Villanr: #57 óleyst".
            // Every occurrence of the placeholder gets the same id. Text without a placeholder is
            // written back unchanged.
            string strNýtStrengur = strAthugasemd.Replace("Villanr: # ", "Villanr: #" + iIDVilla + " óleyst");
            mysqlComm1.Parameters.Clear();
            // The record is written a second time so that its text carries the numbered marker the
            // merkja methods search for.
            mysqlComm1.CommandText = "update `skráningar` set athugasemdir_skjalavarðar = @athugasemd where `auðkenni` = @audkenni";
            mysqlComm1.Parameters.AddWithValue("@athugasemd", strNýtStrengur);
            mysqlComm1.Parameters.AddWithValue("@audkenni", strAuðkenni ?? string.Empty);
            mysqlComm1.ExecuteNonQuery();

            conn.Close();
            conn.Dispose();
            mysqlComm1.Dispose();
        }

        /// <summary>
        /// Does the same three steps as skráAthugasemdInnra, but for a row of afhendingaskrá found
        /// by its numeric id. The athugasemdir_oll and QR columns are not set here.
        /// </summary>
        public static void skráAthugasemdInnraAfhendingar(int id, string strAthugasemd, string strNotandi, string strHeiti, string strAfh_ar, string strNafn, string strGagn, string strNýAthugasemd, bool bErTynt)
        {
            //Varðandi gagn, samanber gömlu forrit, segja hvaða vandamál er til staðar
            //Varðandi skránna verður að skrifa allar athugasemdir í gegnum hana

            int iErTynt = 0;
            if (bErTynt)
            {
                iErTynt = 1;
            }
            // Skila á tengingu við gagnagrunn
            using MySqlConnection conn = new MySqlConnection(cTenging.sækjaTengiStrengInnra(strNotandi));
            conn.Open();
            MySqlCommand mysqlComm1 = new MySqlCommand("", conn);
            //Fyrst verður að uppfæra skráningu
            mysqlComm1.CommandText = "update `afhendingaskrá` set athugasemdir = @athugasemd where `id` = @id";
            mysqlComm1.Parameters.AddWithValue("@athugasemd", strAthugasemd ?? string.Empty);
            mysqlComm1.Parameters.AddWithValue("@id", id);
            mysqlComm1.ExecuteNonQuery();
            //Svo skrifa ný gögn í töfluna
            mysqlComm1.Parameters.Clear();
            // The remark row is tagged skra='Afhendingaskrá' and has no athugasemdir_oll or QR,
            // unlike the Geymsluskra variant.
            mysqlComm1.CommandText = "replace into athugasemdir_skjalavarða set athugasemd = @nyAthugasemd, auðkenni = @audkenni, afgreitt = 'Óafgreitt', afhar_nr = @afhar, heiti = @heiti, dags_skrad = sysdate(), skrad_af = @nafn, skra ='Afhendingaskrá', gagn=@gagn, tynt = @tynt";
            mysqlComm1.Parameters.AddWithValue("@nyAthugasemd", strNýAthugasemd ?? string.Empty);
            // The delivery row's integer id is stored as text in the auðkenni column of the remark
            // table.
            mysqlComm1.Parameters.AddWithValue("@audkenni", id.ToString());
            mysqlComm1.Parameters.AddWithValue("@afhar", strAfh_ar ?? string.Empty);
            mysqlComm1.Parameters.AddWithValue("@heiti", strHeiti ?? string.Empty);
            mysqlComm1.Parameters.AddWithValue("@nafn", strNafn ?? string.Empty);
            mysqlComm1.Parameters.AddWithValue("@gagn", strGagn ?? string.Empty);
            mysqlComm1.Parameters.AddWithValue("@tynt", iErTynt);
            mysqlComm1.ExecuteNonQuery();
            //Normalt væri ég að kalla á SF og fá skalagildið út en svo er ekki hér
            int iIDVilla = System.Convert.ToInt32(MySqlHelper.ExecuteScalar(conn, "SELECT LAST_INSERT_ID()"));
            // strAthugasemd must be non-null here. Example: id 12 turns "Villanr: # " into
            // "Villanr: #12 óleyst".
            string strNýtStrengur = strAthugasemd.Replace("Villanr: # ", "Villanr: #" + iIDVilla + " óleyst");
            mysqlComm1.Parameters.Clear();
            mysqlComm1.CommandText = "update `afhendingaskrá` set athugasemdir = @athugasemd where `id` = @id";
            mysqlComm1.Parameters.AddWithValue("@athugasemd", strNýtStrengur);
            mysqlComm1.Parameters.AddWithValue("@id", id);
            mysqlComm1.ExecuteNonQuery();

            conn.Close();
            conn.Dispose();
            mysqlComm1.Dispose();
        }

        /// <summary>
        /// Sets the afgreitt status of remark iIDVilla, then toggles that remark's marker in the
        /// athugasemdir text of delivery row id.
        /// </summary>
        public static void merkjaOafgreittAfgreittAthugasemdInnraAfhendingar(int id, int iIDVilla, string strStada, string strNotandi)
        {
            // Skila á tengingu við gagnagrunn
            using MySqlConnection conn = new MySqlConnection(cTenging.sækjaTengiStrengInnra(strNotandi));
            conn.Open();
            MySqlCommand mysqlComm1 = new MySqlCommand("", conn);
            //Fyrst verður að merkja í töflunni
            mysqlComm1.CommandText = "update athugasemdir_skjalavarða set afgreitt = @stada WHERE id = @idVilla ";
            mysqlComm1.Parameters.AddWithValue("@stada", strStada ?? string.Empty);
            mysqlComm1.Parameters.AddWithValue("@idVilla", iIDVilla);
            mysqlComm1.ExecuteNonQuery();
            // The current text comes from cAfhendingaskra.sækjaEinindi and is rewritten as a
            // whole. A change made to the row between this read and the update below is
            // overwritten.
            string nyttStreng = cAfhendingaskra.sækjaEinindi(id, "athugasemdir");
            // The search strings include the trailing word, so id 5 does not match "#57 óleyst":
            // after "#5" the next character is "7", not a space.
            string strLeittFyrir = "Villanr: #" + iIDVilla + " óleyst";
            string strLeittEftir = "Villanr: #" + iIDVilla + " leyst";
            string strVilla = string.Empty;
            // Only the exact, case-sensitive value "Afgreitt" marks the remark as resolved. Any
            // other status, including null stored as empty, turns "leyst" back into "óleyst".
            if (strStada == "Afgreitt")
            {
                // Example: iIDVilla 57 with "Afgreitt" changes "Villanr: #57 óleyst" to "Villanr:
                // #57 leyst". The reverse branch undoes it, because "óleyst" does not contain "#57
                // leyst".
                strVilla = nyttStreng.Replace(strLeittFyrir, strLeittEftir);
            }
            else
            {
                strVilla = nyttStreng.Replace(strLeittEftir, strLeittFyrir);
            }
            mysqlComm1.Parameters.Clear();
            mysqlComm1.CommandText = "update `afhendingaskrá` set athugasemdir = @athugasemd where `id` = @id";
            mysqlComm1.Parameters.AddWithValue("@athugasemd", strVilla);
            mysqlComm1.Parameters.AddWithValue("@id", id);
            mysqlComm1.ExecuteNonQuery();

            conn.Close();
            conn.Dispose();
            mysqlComm1.Dispose();
        }

        /// <summary>
        /// Does the same as the Afhendingar variant, but for the athugasemdir_skjalavarðar text of
        /// a skráningar row found by auðkenni.
        /// </summary>
        public static void merkjaOafgreittAfgreittAthugasemdInnraSkráningar(string strAuðkenni, int iIDVilla, string strStada, string strNotandi)
        {
            // Skila á tengingu við gagnagrunn
            using MySqlConnection conn = new MySqlConnection(cTenging.sækjaTengiStrengInnra(strNotandi));
            conn.Open();
            MySqlCommand mysqlComm1 = new MySqlCommand("", conn);
            //Fyrst verður að merkja í töflunni
            mysqlComm1.CommandText = "update athugasemdir_skjalavarða set afgreitt = @stada WHERE id = @idVilla ";
            mysqlComm1.Parameters.AddWithValue("@stada", strStada ?? string.Empty);
            mysqlComm1.Parameters.AddWithValue("@idVilla", iIDVilla);
            mysqlComm1.ExecuteNonQuery();
            //Svo verður að " merkja skránna "
            string strLeittFyrir = "Villanr: #" + iIDVilla + " óleyst";
            string strLeittEftir = "Villanr: #" + iIDVilla + " leyst";
            string strVilla = string.Empty;
            // The current text is read through sækjaEinindiInnra with the same user, so it comes
            // from the database that is updated below.
            string strThess = sækjaEinindiInnra(strAuðkenni, "athugasemdir_skjalavarðar", strNotandi);
            if (strStada == "Afgreitt")
            {
                strVilla = strThess.Replace(strLeittFyrir, strLeittEftir);
            }
            else
            {
                strVilla = strThess.Replace(strLeittEftir, strLeittFyrir);
            }
            mysqlComm1.Parameters.Clear();
            mysqlComm1.CommandText = "update `skráningar` set athugasemdir_skjalavarðar = @athugasemd where `auðkenni` = @audkenni";
            mysqlComm1.Parameters.AddWithValue("@athugasemd", strVilla);
            mysqlComm1.Parameters.AddWithValue("@audkenni", strAuðkenni ?? string.Empty);
            mysqlComm1.ExecuteNonQuery();

            conn.Close();
            conn.Dispose();
            mysqlComm1.Dispose();
        }

        /// <summary>
        /// Only sets staða on one afhendingar_vantar row. Unlike the other merkja methods, no
        /// remark text is rewritten.
        /// </summary>
        public static void merkjaOafgreittAfgreittAfhendingarVantar(int iIDVilla, string strStada, string strNotandi)
        {
            // Skila á tengingu við gagnagrunn
            using MySqlConnection conn = new MySqlConnection(cTenging.sækjaTengiStrengInnra(strNotandi));
            conn.Open();
            MySqlCommand mysqlComm1 = new MySqlCommand("", conn);
            //Fyrst verður að merkja í töflunni
            mysqlComm1.CommandText = "update afhendingar_vantar set staða = @stada WHERE id = @idVilla ";
            mysqlComm1.Parameters.AddWithValue("@stada", strStada ?? string.Empty);
            mysqlComm1.Parameters.AddWithValue("@idVilla", iIDVilla);
            mysqlComm1.ExecuteNonQuery();
            conn.Close();
            conn.Dispose();
            mysqlComm1.Dispose();
        }

        /// <summary>
        /// Sets a box record's tímabil from its children. A child's auðkenni is this one plus a
        /// hyphen and exactly two digits.
        /// </summary>
        public static void setjaTímabilKassa(string strAuðkenni)
        {
            // Field breytann er í töflunni með sama heiti
            // Nota þarf regex í MySQL því klarar ekki útgáfu 5.5.24-log $ séu stök
            string strTabilRegex = strAuðkenni.Replace("-", "\\-");
            strTabilRegex = strTabilRegex + "\\-[0-9]{2}$";
            //SQL fyrirspurnin sem á að keyra
            string strSql = "UPDATE skráningar s, (SELECT CONCAT(min(left(s1.tímabil,4)),'-',max(right(s1.tímabil,4))) AS selected_value FROM skráningar s1 where s1.auðkenni REGEXP @regex and tímabil !='') as t2 SET s.tímabil = t2.selected_value where auðkenni = @audkenni ";
            // Skila á tengingu við gagnagrunn
            using MySqlConnection conn = new MySqlConnection(cTenging.sækjaTengiStreng());
            conn.Open();
            MySqlCommand mysqlComm1 = new MySqlCommand(strSql, conn);
            // The pattern is sent as a parameter, so the backslashes reach MySQL's REGEXP as
            // written, without SQL string escaping.
            mysqlComm1.Parameters.AddWithValue("@regex", "(" + strTabilRegex + ")");
            mysqlComm1.Parameters.AddWithValue("@audkenni", strAuðkenni);
            mysqlComm1.ExecuteNonQuery();
            conn.Close();
            conn.Dispose();
            mysqlComm1.Dispose();
        }

        /// <summary>
        /// Same as setjaTímabilKassa, with the same two-digit child pattern, but on the connection
        /// from cTenging.sækjaTengiStrengYtri.
        /// </summary>
        public static void setjaTímabilKassaYtri(string strAuðkenni)
        {
            // Field breytann er í töflunni með sama heiti
            // Nota þarf regex í MySQL því klarar ekki útgáfu 5.5.24-log $ séu stök
            string strTabilRegex = strAuðkenni.Replace("-", "\\-");
            strTabilRegex = strTabilRegex + "\\-[0-9]{2}$";
            //SQL fyrirspurnin sem á að keyra
            string strSql = "UPDATE skráningar s, (SELECT CONCAT(min(left(s1.tímabil,4)),'-',max(right(s1.tímabil,4))) AS selected_value FROM skráningar s1 where s1.auðkenni REGEXP @regex and tímabil !='') as t2 SET s.tímabil = t2.selected_value where auðkenni = @audkenni ";
            // Skila á tengingu við gagnagrunn
            using MySqlConnection conn = new MySqlConnection(cTenging.sækjaTengiStrengYtri());
            conn.Open();
            MySqlCommand mysqlComm1 = new MySqlCommand(strSql, conn);
            mysqlComm1.Parameters.AddWithValue("@regex", "(" + strTabilRegex + ")");
            mysqlComm1.Parameters.AddWithValue("@audkenni", strAuðkenni);
            mysqlComm1.ExecuteNonQuery();
            conn.Close();
            conn.Dispose();
            mysqlComm1.Dispose();
        }

        /// <summary>
        /// Sets a document-class record's tímabil from children whose auðkenni ends in a hyphen and
        /// exactly four digits. Example: "B-3" matches "B-3-0001".
        /// </summary>
        public static void setjaTímabilSkjalaflokks(string strAuðkenni)
        {
            // Field breytann er í töflunni með sama heiti
            // Nota þarf regex í MySQL því klarar ekki útgáfu 5.5.24-log $ séu stök
            string strTabilRegex = strAuðkenni.Replace("-", "\\-");
            // Four digits here, against two for boxes, keeps this level's children apart from
            // deeper or shallower identifiers that share the prefix.
            strTabilRegex = strTabilRegex + "\\-[0-9]{4}$";
            //SQL fyrirspurnin sem á að keyra
            string strSql = "UPDATE skráningar s, (SELECT CONCAT(min(left(s1.tímabil,4)),'-',max(right(s1.tímabil,4))) AS selected_value FROM skráningar s1 where s1.auðkenni REGEXP @regex and tímabil !='') as t2 SET s.tímabil = t2.selected_value where auðkenni = @audkenni ";
            // Skila á tengingu við gagnagrunn
            using MySqlConnection conn = new MySqlConnection(cTenging.sækjaTengiStreng());
            conn.Open();
            MySqlCommand mysqlComm1 = new MySqlCommand(strSql, conn);
            mysqlComm1.Parameters.AddWithValue("@regex", "(" + strTabilRegex + ")");
            mysqlComm1.Parameters.AddWithValue("@audkenni", strAuðkenni);
            mysqlComm1.ExecuteNonQuery();
            conn.Close();
            conn.Dispose();
            mysqlComm1.Dispose();
        }

        /// <summary>
        /// Same four-digit child pattern as setjaTímabilSkjalaflokks, run on the connection from
        /// cTenging.sækjaTengiStrengYtri.
        /// </summary>
        public static void setjaTímabilSkjalaflokksYtri(string strAuðkenni)
        {
            // Field breytann er í töflunni með sama heiti
            // Nota þarf regex í MySQL því klarar ekki útgáfu 5.5.24-log $ séu stök
            string strTabilRegex = strAuðkenni.Replace("-", "\\-");
            strTabilRegex = strTabilRegex + "\\-[0-9]{4}$";
            //SQL fyrirspurnin sem á að keyra
            string strSql = "UPDATE skráningar s, (SELECT CONCAT(min(left(s1.tímabil,4)),'-',max(right(s1.tímabil,4))) AS selected_value FROM skráningar s1 where s1.auðkenni REGEXP @regex and tímabil !='') as t2 SET s.tímabil = t2.selected_value where auðkenni = @audkenni ";
            // Skila á tengingu við gagnagrunn
            using MySqlConnection conn = new MySqlConnection(cTenging.sækjaTengiStrengYtri());
            conn.Open();
            MySqlCommand mysqlComm1 = new MySqlCommand(strSql, conn);
            mysqlComm1.Parameters.AddWithValue("@regex", "(" + strTabilRegex + ")");
            mysqlComm1.Parameters.AddWithValue("@audkenni", strAuðkenni);
            mysqlComm1.ExecuteNonQuery();
            conn.Close();
            conn.Dispose();
            mysqlComm1.Dispose();
        }

        /// <summary>
        /// Sets a super-class record's tímabil from children ending in a hyphen and one to three
        /// uppercase letters or digits. Example: "C" matches "C-A" and "C-12".
        /// </summary>
        public static void setjaTímabilYfirSkjalaflokks(string strAuðkenni)
        {
            // Field breytann er í töflunni með sama heiti
            // Nota þarf regex í MySQL því klarar ekki útgáfu 5.5.24-log $ séu stök
            string strTabilRegex = strAuðkenni.Replace("-", "\\-");
            // [A-Z0-9]{1,3} allows letter codes as well as numbers, unlike the box and
            // document-class patterns.
            strTabilRegex = strTabilRegex + "\\-[A-Z0-9]{1,3}$";
            //SQL fyrirspurnin sem á að keyra
            string strSql = "UPDATE skráningar s, (SELECT CONCAT(min(left(s1.tímabil,4)),'-',max(right(s1.tímabil,4))) AS selected_value FROM skráningar s1 where s1.auðkenni REGEXP @regex and tímabil !='') as t2 SET s.tímabil = t2.selected_value where auðkenni = @audkenni ";
            // Skila á tengingu við gagnagrunn
            using MySqlConnection conn = new MySqlConnection(cTenging.sækjaTengiStreng());
            conn.Open();
            MySqlCommand mysqlComm1 = new MySqlCommand(strSql, conn);
            mysqlComm1.Parameters.AddWithValue("@regex", "(" + strTabilRegex + ")");
            mysqlComm1.Parameters.AddWithValue("@audkenni", strAuðkenni);
            mysqlComm1.ExecuteNonQuery();
            conn.Close();
            conn.Dispose();
            mysqlComm1.Dispose();
        }

        /// <summary>
        /// Same one-to-three-character child pattern as setjaTímabilYfirSkjalaflokks, on the
        /// connection from cTenging.sækjaTengiStrengYtri.
        /// </summary>
        public static void setjaTímabilYfirSkjalaflokksYtri(string strAuðkenni)
        {
            // Field breytann er í töflunni með sama heiti
            // Nota þarf regex í MySQL því klarar ekki útgáfu 5.5.24-log $ séu stök
            string strTabilRegex = strAuðkenni.Replace("-", "\\-");
            strTabilRegex = strTabilRegex + "\\-[A-Z0-9]{1,3}$";
            //SQL fyrirspurnin sem á að keyra
            string strSql = "UPDATE skráningar s, (SELECT CONCAT(min(left(s1.tímabil,4)),'-',max(right(s1.tímabil,4))) AS selected_value FROM skráningar s1 where s1.auðkenni REGEXP @regex and tímabil !='') as t2 SET s.tímabil = t2.selected_value where auðkenni = @audkenni ";
            // Skila á tengingu við gagnagrunn
            using MySqlConnection conn = new MySqlConnection(cTenging.sækjaTengiStrengYtri());
            conn.Open();
            MySqlCommand mysqlComm1 = new MySqlCommand(strSql, conn);
            mysqlComm1.Parameters.AddWithValue("@regex", "(" + strTabilRegex + ")");
            mysqlComm1.Parameters.AddWithValue("@audkenni", strAuðkenni);
            mysqlComm1.ExecuteNonQuery();
            conn.Close();
            conn.Dispose();
            mysqlComm1.Dispose();
        }

        /// <summary>
        /// Sets a delivery record's tímabil using the same one-to-three-character suffix pattern as
        /// the super-class method, on the default connection.
        /// </summary>
        public static void setjaTímabilAfhendingar(string strAuðkenni)
        {
            // Field breytann er í töflunni með sama heiti
            // Nota þarf regex í MySQL því klarar ekki útgáfu 5.5.24-log $ séu stök
            string strTabilRegex = strAuðkenni.Replace("-", "\\-");
            strTabilRegex = strTabilRegex + "\\-[A-Z0-9]{1,3}$";
            //SQL fyrirspurnin sem á að keyra
            string strSql = "UPDATE skráningar s, (SELECT CONCAT(min(left(s1.tímabil,4)),'-',max(right(s1.tímabil,4))) AS selected_value FROM skráningar s1 where s1.auðkenni REGEXP @regex and tímabil !='') as t2 SET s.tímabil = t2.selected_value where auðkenni = @audkenni ";
            // Skila á tengingu við gagnagrunn
            using MySqlConnection conn = new MySqlConnection(cTenging.sækjaTengiStreng());
            conn.Open();
            MySqlCommand mysqlComm1 = new MySqlCommand(strSql, conn);
            mysqlComm1.Parameters.AddWithValue("@regex", "(" + strTabilRegex + ")");
            mysqlComm1.Parameters.AddWithValue("@audkenni", strAuðkenni);
            mysqlComm1.ExecuteNonQuery();
            conn.Close();
            conn.Dispose();
            mysqlComm1.Dispose();
        }

        /// <summary>
        /// The delivery-level calculation again, run on the connection from
        /// cTenging.sækjaTengiStrengYtri.
        /// </summary>
        public static void setjaTímabilAfhendingarYtri(string strAuðkenni)
        {
            // Field breytann er í töflunni með sama heiti
            // Nota þarf regex í MySQL því klarar ekki útgáfu 5.5.24-log $ séu stök
            string strTabilRegex = strAuðkenni.Replace("-", "\\-");
            strTabilRegex = strTabilRegex + "\\-[A-Z0-9]{1,3}$";
            //SQL fyrirspurnin sem á að keyra
            string strSql = "UPDATE skráningar s, (SELECT CONCAT(min(left(s1.tímabil,4)),'-',max(right(s1.tímabil,4))) AS selected_value FROM skráningar s1 where s1.auðkenni REGEXP @regex and tímabil !='') as t2 SET s.tímabil = t2.selected_value where auðkenni = @audkenni ";
            // Skila á tengingu við gagnagrunn
            using MySqlConnection conn = new MySqlConnection(cTenging.sækjaTengiStrengYtri());
            conn.Open();
            MySqlCommand mysqlComm1 = new MySqlCommand(strSql, conn);
            mysqlComm1.Parameters.AddWithValue("@regex", "(" + strTabilRegex + ")");
            mysqlComm1.Parameters.AddWithValue("@audkenni", strAuðkenni);
            mysqlComm1.ExecuteNonQuery();
            conn.Close();
            conn.Dispose();
            mysqlComm1.Dispose();
        }

        /// <summary>
        /// Replaces strOld with strNew inside tilvist_afrita on every skráningar row, because there
        /// is no WHERE clause. This is done both in the default database and in the one named by
        /// Properties.Settings.Default.connStrVef.
        /// </summary>
        public static void breytaUmMyndServer(string strOld, string strNew)
        {
            // Skila á tengingu við gagnagrunn
            using MySqlConnection conn = new MySqlConnection(cTenging.sækjaTengiStreng());
            using MySqlConnection conn1 = new MySqlConnection(Properties.Settings.Default.connStrVef);
            conn.Open();
            conn1.Open();
            MySqlCommand mysqlComm1 = new MySqlCommand("", conn);
            MySqlCommand mysqlComm2 = new MySqlCommand("", conn1);
            mysqlComm1.CommandText = "update skráningar set tilvist_afrita = replace(tilvist_afrita, @old, @new)";
            mysqlComm1.Parameters.AddWithValue("@old", strOld ?? string.Empty);
            mysqlComm1.Parameters.AddWithValue("@new", strNew ?? string.Empty);
            mysqlComm2.CommandText = "update skráningar set tilvist_afrita = replace(tilvist_afrita, @old, @new)";
            mysqlComm2.Parameters.AddWithValue("@old", strOld ?? string.Empty);
            mysqlComm2.Parameters.AddWithValue("@new", strNew ?? string.Empty);
            // The two updates run one after another with no shared transaction. If the second
            // fails, the first database keeps its change.
            mysqlComm1.ExecuteNonQuery();
            mysqlComm2.ExecuteNonQuery();
            conn.Close();
            conn1.Close();
            conn.Dispose();
            conn1.Dispose();
            mysqlComm1.Dispose();
            mysqlComm2.Dispose();
        }

        /// <summary>
        /// Writes the given tímabil directly onto one skráningar row. A null period is stored as an
        /// empty string.
        /// </summary>
        public static void skráTímabilAfhendingarSkjalaflokkur(string strAuðkenni, string strTimabil)
        {
            // Skila á tengingu við gagnagrunn
            using MySqlConnection conn = new MySqlConnection(cTenging.sækjaTengiStreng());
            conn.Open();
            MySqlCommand mysqlComm1 = new MySqlCommand("", conn);
            mysqlComm1.CommandText = "update `skráningar` set tímabil = @timabil where `auðkenni` = @audkenni";
            mysqlComm1.Parameters.AddWithValue("@timabil", strTimabil ?? string.Empty);
            mysqlComm1.Parameters.AddWithValue("@audkenni", strAuðkenni ?? string.Empty);
            mysqlComm1.ExecuteNonQuery();
            conn.Close();
            conn.Dispose();
            mysqlComm1.Dispose();
        }

        /// <summary>
        /// Returns one column, named by pEinindi, from the skráningar row with the given auðkenni.
        /// </summary>
        public static string sækjaAfhendingTilbuin(string strAuðkenni, string pEinindi)
        {
            // The column name cannot be a parameter, so it is put into the SQL text. Backticks are
            // doubled because that is how MySQL escapes a backtick inside a quoted identifier.
            string strFyrirspurn = string.Format(@"SELECT `{0}` FROM `skráningar` WHERE auðkenni= @audkenni", pEinindi.Replace("`", "``"));
            // Convert.ToString returns an empty string when no row is found (null) or the value is
            // DBNull.
            string strEinindi = System.Convert.ToString(MySqlHelper.ExecuteScalar(cTenging.sækjaTengiStreng(), strFyrirspurn, new MySqlParameter("@audkenni", strAuðkenni ?? string.Empty)));
            return strEinindi;
        }

        /// <summary>
        /// Returns id, auðkenni and tilvist_afrita for every row whose tilvist_afrita contains
        /// strTexti. Null or empty text matches every row with a non-null tilvist_afrita.
        /// </summary>
        public static DataTable sækjaAfrit(string strTexti)
        {
            // fall sem tekur við streng hér að framan og leitar að honum í töflunni
            // breyta til að geyma bara upplýsingarnar úr töflunni sem DataTable
            DataTable oTafla = new DataTable();
            // Byggja SQL fyrirspurnina
            string strFyrirspurn = string.Empty;
            // The text is bound as a parameter, but any % or _ inside it still act as LIKE
            // wildcards.
            strFyrirspurn = "SELECT id, auðkenni, tilvist_afrita FROM `skráningar` s where tilvist_afrita like CONCAT('%', @texti, '%');";
            // The first result table is copied and returned, so the caller gets a table detached
            // from the DataSet.
            oTafla = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStreng(), strFyrirspurn, new MySqlParameter("@texti", strTexti ?? string.Empty)).Tables[0].Copy();
            return oTafla;
        }

        /// <summary>
        /// Counts the 'Örk' rows whose auðkenni starts with strAuðkenni. An empty prefix counts
        /// every such row.
        /// </summary>
        public static int sækjaFjoldaArkaAfhendingar(string strAuðkenni)
        {
            int iFjoldi = 0;
            string strFyrirspurn = string.Empty;
            // The schema `geymsluskrá` is named in the query, so the count is read from that
            // schema whatever database the connection string selects.
            strFyrirspurn = "SELECT count(*) FROM `geymsluskrá`.`skráningar` s where auðkenni like CONCAT(@audkenni, '%') and upplýsingastig = 'Örk';";
            iFjoldi = System.Convert.ToInt32(MySqlHelper.ExecuteScalar(cTenging.sækjaTengiStreng(), strFyrirspurn, new MySqlParameter("@audkenni", strAuðkenni ?? string.Empty)));
            return iFjoldi;
        }

        /// <summary>
        /// Lists delivery-level rows marked tilbuin = 1, ordered by heiti and then by
        /// afhendingar_tilfærslur descending. The skrá column is always 'Geymsluskrá' and
        /// skilyrði_aðgengi is always empty. staðsetning is computed per row by the database
        /// function SF_finnastadsetninguSkraningar.
        /// </summary>
        public static DataTable sækjaAllarGeymsluskrarEinkvæmt(string strNotandi)
        {
            // Geymsluskrár færast til 
            DataSet ds = MySqlHelper.ExecuteDataset
                    (cTenging.sækjaTengiStreng(), @"SELECT heiti as safn, auðkenni, 'Geymsluskrá' as skrá, tímabil, ID, afhendingar_tilfærslur as afharnr, SF_finnastadsetninguSkraningar(a.id) as staðsetning, '' as skilyrði_aðgengi  FROM `skráningar` a where upplýsingastig = 'afhending' and tilbuin = 1 order by heiti, afhendingar_tilfærslur desc;");
            // kasta töflunni yfir í safnaðgang
            DataTable oTafla = new DataTable();
            oTafla = ds.Tables[0];
            return oTafla;
        }

        /// <summary>
        /// Runs the same query text as sækjaAllarGeymsluskrarEinkvæmt on the default connection and
        /// returns its first table.
        /// </summary>
        public static DataTable sækjaAllarGeymsluskrarEinkvæmtLocalt()
        {
            // Geymsluskrár færast til 
            DataSet ds = MySqlHelper.ExecuteDataset
                    (cTenging.sækjaTengiStreng(), @"SELECT heiti as safn, auðkenni, 'Geymsluskrá' as skrá, tímabil, ID, afhendingar_tilfærslur as afharnr, SF_finnastadsetninguSkraningar(a.id) as staðsetning, '' as skilyrði_aðgengi  FROM `skráningar` a where upplýsingastig = 'afhending' and tilbuin = 1 order by heiti, afhendingar_tilfærslur desc;");
            // kasta töflunni yfir í safnaðgang
            DataTable oTafla = new DataTable();
            oTafla = ds.Tables[0];
            return oTafla;
        }

        /// <summary>
        /// Lists the 'Kassi' rows whose auðkenni starts with strAfhar, ordered by auðkenni, on the
        /// user's own connection. staðsetning is always returned empty here.
        /// </summary>
        public static DataTable sækjaKassaAfhendingar(string strNotandi, string strAfhar)
        {
            // Geymsluskrár færast til 
            DataSet ds = MySqlHelper.ExecuteDataset
                    (cTenging.sækjaTengiStrengInnra(strNotandi), "SELECT heiti, auðkenni, tímabil, ID, athugasemdir_skjalavarðar as ath, '' as staðsetning FROM `skráningar` s where auðkenni like CONCAT(@afhar, '%') and Upplýsingastig = 'Kassi' order by auðkenni;", new MySqlParameter("@afhar", strAfhar ?? string.Empty));
            // kasta töflunni yfir í safnaðgang
            DataTable oTafla = new DataTable();
            oTafla = ds.Tables[0];
            return oTafla;
        }

        /// <summary>
        /// Lists rows under the strAfhar prefix whose level is anything but Yfirskjalaflokkur,
        /// Kassi, Örk or Skjal, with each row's location computed by
        /// SF_finnastadsetninguSkraningar. Rows with a NULL level are left out too, because !=
        /// against NULL is never true.
        /// </summary>
        public static DataTable sækjaFlokkaAfhendingar(string strNotandi, string strAfhar)
        {
            DataSet ds = MySqlHelper.ExecuteDataset
                    (cTenging.sækjaTengiStrengInnra(strNotandi), "SELECT heiti, upplýsingastig, auðkenni, tímabil, ID, athugasemdir_skjalavarðar as ath, SF_finnastadsetninguSkraningar(s.id) as staðsetning FROM `skráningar` s where auðkenni like CONCAT(@afhar, '%') and Upplýsingastig != 'Yfirskjalaflokkur' and Upplýsingastig != 'Kassi' and Upplýsingastig != 'Örk' and Upplýsingastig != 'Skjal' order by auðkenni", new MySqlParameter("@afhar", strAfhar ?? string.Empty));
            // kasta töflunni yfir í safnaðgang
            DataTable oTafla = new DataTable();
            oTafla = ds.Tables[0];
            return oTafla;
        }

        /// <summary>
        /// Runs the same filter and columns as sækjaFlokkaAfhendingar, but on the default
        /// connection string instead of a per-user one.
        /// </summary>
        public static DataTable sækjaFlokkaAfhendingarLocal(string strAfhar)
        {
            DataSet ds = MySqlHelper.ExecuteDataset
                    (cTenging.sækjaTengiStreng(), "SELECT heiti, upplýsingastig, auðkenni, tímabil, ID, athugasemdir_skjalavarðar as ath, SF_finnastadsetninguSkraningar(s.id) as staðsetning FROM `skráningar` s where auðkenni like CONCAT(@afhar, '%') and Upplýsingastig != 'Yfirskjalaflokkur' and Upplýsingastig != 'Kassi' and Upplýsingastig != 'Örk' and Upplýsingastig != 'Skjal' order by auðkenni", new MySqlParameter("@afhar", strAfhar ?? string.Empty));
            // kasta töflunni yfir í safnaðgang
            DataTable oTafla = new DataTable();
            oTafla = ds.Tables[0];
            return oTafla;
        }
    }
}
