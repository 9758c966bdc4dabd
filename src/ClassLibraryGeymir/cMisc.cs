using System;
using System.Data;
using System.Linq;
using System.Data.SqlTypes;
using MySql.Data.MySqlClient;
using System.Text.RegularExpressions;
using System.Net.NetworkInformation;

namespace ClassLibraryGeymir
{
    /// <summary>
    /// Útfærir "viðbóta" virkni sem nýtist víða frá
    /// klasanum cMisc
    /// </summary>
    public static class cMisc
    {
        public static bool tenging()
        {
            bool test = false;
            NetworkInterface[] networkInterfaces = NetworkInterface.GetAllNetworkInterfaces();

            foreach (NetworkInterface networkInterface in networkInterfaces)
            {
                // Adapters are matched only by this exact name, and all others are ignored. The
                // loop does not stop early, so the result is true if any matching adapter is up.
                if (networkInterface.Name == "Local Area Connection")
                {
                    String op = networkInterface.OperationalStatus.ToString();
                    // This compares the enum name, so only OperationalStatus.Up counts; states
                    // such as Dormant or Unknown count as down.
                    if (op == "Up")
                    {
                        test = true;
                        
                    }
                }
            }
            return test;
        }


        /// <param name="strSlod">Slóð á skrá</param>
        /// <param name="strTafla">Tafla sem bæta á í</param>
        /// <param name="strID"> String með sviða nafni fyrir islantod</param>
        /// <param name="iNumer">Síða</param>
        /// <param name="bSidasta">bool til að segja hvort að þetta sé síðasta síða eður ei</param>
        public static int bulkLoadKyndillStort(string strSlod, string strTafla, string strID, int iNumer, bool bSidasta)
        {
            using MySqlConnection objconnection = new MySqlConnection(ClassLibraryGeymir.Properties.Settings.Default.connStrLocal);
            objconnection.Open();

            //þegar tekið er inn mikið gagn þá þarf að skipta því upp í mörg skref því ella myndi ekki allt koma inn.
            //hér er því sótt min gildið á id sem á að blulkloada og notað seinna uppi í DELETE FROM skipuninni
            string strCommand = string.Empty;
            MySqlCommand objcmd = new MySqlCommand(strCommand, objconnection);

            strCommand = string.Format("select min({0}) from {1};", strID, strTafla);

            int iMinValue = 0;

            try
            {
                // MIN over an empty table yields NULL, and Convert.ToInt32 throws on it. The empty
                // catch then leaves iMinValue at 0, so the later "< 0" delete removes only
                // negative ids.
                iMinValue = Convert.ToInt32(MySqlHelper.ExecuteScalar(objconnection, strCommand));
            }
            catch (Exception) { }
            //eyðir öllu í töflunni
            if (iNumer == 0)
            {
                // Only page 0 empties the table; later pages add to what earlier pages loaded.
                strCommand = string.Format("delete from {0}", strTafla);
                objcmd.CommandText = strCommand;
                objcmd.ExecuteNonQuery();
            }

            MySqlBulkLoader bulk = new MySqlBulkLoader(objconnection);
            bulk.TableName = strTafla;
            bulk.FieldTerminator = "\t";
            // The file's line endings must match Environment.NewLine on the running machine, which
            // is CR LF on Windows.
            bulk.LineTerminator = Environment.NewLine;
            bulk.FileName = strSlod;
            bulk.CharacterSet = "utf8";


            int iB = bulk.Load();

            //eyðir skráningu með vörslustofnun 0
            if (strTafla == "skráningar")
            {
                // This runs after every page, not only the last, so rows of skráningar with
                // vörslustofnun 0 never stay between pages.
                strCommand = string.Format("delete from {0} where vörslustofnun = 0", strTafla);
                objcmd.CommandText = strCommand;
                objcmd.ExecuteNonQuery();
            }

            //eyðit út öllu því sem er búið að keyra inn
            //hérna er id-ið notað til að fá úr þessu mikið safn til að keyra skipunina og loadi öllu inn
            if (bSidasta)
            {
                // iMinValue is the table's lowest id read at the start of this call, before this
                // page was loaded and before any page-0 delete. On the last page every row below
                // it is removed. A minimum of 500 removes ids 1–499, including any rows in that
                // range that were just loaded.
                strCommand = string.Format("delete from {0} where {1} < {2}", strTafla, strID, iMinValue);
                objcmd.CommandText = strCommand;
                objcmd.ExecuteNonQuery();
            }

            return iB;
        }//bulkLoadKyndillStort

        /// <param name="strSlod">Slóð á skrá</param>
        /// <param name="strTafla">Tafla sem bæta á í</param>
        /// <param name="strID"> String með sviða nafni fyrir islantod</param>
        public static int bulkLoadKyndill(string strSlod, string strTafla, string strID)
        {
            using MySqlConnection objconnection = new MySqlConnection(ClassLibraryGeymir.Properties.Settings.Default.connStrLocal);
            objconnection.Open();

            //þegar tekið er inn mikið gagn þá þarf að skipta því upp í mörg skref því ella myndi ekki allt koma inn.
            //hér er því sótt min gildið á id sem á að bulkloada og notað seinna uppi í DELETE FROM skipuninni
            string strCommand = string.Empty;
            MySqlCommand objcmd = new MySqlCommand(strCommand, objconnection);

            strCommand = string.Format("select min({0}) from {1};", strID, strTafla);
            
            int iMinValue = 0;

            try
            {
                // As above, an empty table or a failed query leaves iMinValue at 0.
                iMinValue = Convert.ToInt32(MySqlHelper.ExecuteScalar(objconnection, strCommand));
            }
            catch (Exception) { }

            //eyðir öllu í töflunni
            strCommand = string.Format("delete from {0}", strTafla);
            // Everything is deleted before the load, so a failed load leaves the table empty.
            objcmd.CommandText = strCommand;
            objcmd.ExecuteNonQuery();

            MySqlBulkLoader bulk = new MySqlBulkLoader(objconnection);
            bulk.TableName = strTafla;
            bulk.FieldTerminator = "\t";
            bulk.LineTerminator = Environment.NewLine;
            bulk.FileName = strSlod;
            bulk.CharacterSet = "utf8";

            // None adds neither REPLACE nor IGNORE to the load, so duplicate keys are handled by
            // the server's default.
            bulk.ConflictOption = MySqlBulkLoaderConflictOption.None;

            int iB = bulk.Load();
            

            //eyðit út öllu því sem er búið að keyra inn
            //hérna er id-ið notað til að fá úr þessu mikið safn til að keyra skipunina og loadi öllu inn
            strCommand = string.Format("delete from {0} where {1} < {2}", strTafla, strID, iMinValue);
            // iMinValue was read before the full delete above, so this compares the freshly loaded
            // rows with the old table's lowest id. An old minimum of 1000 removes loaded ids
            // 1–999.
            objcmd.CommandText = strCommand;
            objcmd.ExecuteNonQuery();

            return iB;
        }//bulkLoadKyndill


        /// <summary>
        /// Ef tengingin við local grunn virkar ekki þá
        /// er hægt að keyra þessa bara til að bulkloada
        /// á netinu, s.s. stillt inn á netið og loada inn gögnin
        /// þarf af þessu að keyra cTenging.sTengiStrengYtri 
        /// </summary>
        /// <param name="strSlod">Slóð á skrá</param>
        /// <param name="strAuðkenni">Þýðir safn</param>
        /// <param name="strTafla">Tafla sem á að bæta í</param>
        public static int bulkLoad(string strSlod, string strAuðkenni, string strTafla)
        {
            using MySqlConnection objconnection = new MySqlConnection(cTenging.sækjaTengiStreng());
            objconnection.Open();

            string strCommand = string.Empty;
            MySqlCommand objcmd = new MySqlCommand(strCommand, objconnection);
            // The trailing % makes this a prefix match, so "ABC" removes every row whose key
            // starts with "ABC". The parameter stays on the command for the statements that
            // follow.
            objcmd.Parameters.AddWithValue("@audkenni", strAuðkenni + "%");
            //eyðir öllu því sem er í borðinu áður en það loadar.
            if (strTafla != "pontun")
            {
                // Only the pontun table spells the column without the accent; every other table is
                // matched on auðkenni.
                strCommand = string.Format("delete from {0} where auðkenni like @audkenni", strTafla);
                objcmd.CommandText = strCommand;
                objcmd.ExecuteNonQuery();
            }
            if (strTafla == "pontun")
            {
                strCommand = string.Format("delete from {0} where audkenni like @audkenni", strTafla);
                objcmd.CommandText = strCommand;
                objcmd.ExecuteNonQuery();
            }

            MySqlBulkLoader bulk = new MySqlBulkLoader(objconnection);
            bulk.TableName = strTafla;
            bulk.FieldTerminator = "|";
            bulk.LineTerminator = "#";
            bulk.FileName = strSlod;
            bulk.CharacterSet = "utf8";

            int iWritten = bulk.Load();

            //eyðir út tómum línum ef þær eru til staðar
            if (strTafla != "pontun")
            {
                // Rows left with an empty key are removed after the load, such as a line produced
                // by a trailing "#" at the end of the file.
                strCommand = string.Format("delete from {0} where auðkenni = ''", strTafla);
                objcmd.CommandText = strCommand;
                objcmd.ExecuteNonQuery();
            }
            if (strTafla == "pontun")
            {
                strCommand = string.Format("delete from {0} where audkenni = ''", strTafla);
                objcmd.CommandText = strCommand;
                objcmd.ExecuteNonQuery();
            }

            return iWritten;
        }

        /// <summary>
        /// Ef tengingin við local grunn virkar ekki þá
        /// er hægt að keyra þessa bara til að bulkloada
        /// á netinu, s.s. stillt inn á netið og loada inn gögnin
        /// þarf af þessu að keyra cTenging.sTengiStrengYtri 
        /// </summary>
        /// <param name="strSlod">Slóð á skrá</param>
        /// <param name="strAuðkenni">Þýðir safn</param>
        /// <param name="strTafla">Tafla sem á að bæta í</param>
        public static int bulkLoadYtri(string strSlod, string strAuðkenni, string strTafla)
        {
            using MySqlConnection objconnection = new MySqlConnection(cTenging.sækjaTengiStrengYtri());
            objconnection.Open();

            string strCommand = string.Empty;
            MySqlCommand objcmd = new MySqlCommand(strCommand, objconnection);
            //eyðir öllu því sem er í borðinu áður en það loadar.
            strCommand = string.Format("delete from {0} where auðkenni like @audkenni", strTafla);
            // This always uses the auðkenni column, also for pontun, and keeps rows with an empty
            // key.
            objcmd.CommandText = strCommand;
            objcmd.Parameters.AddWithValue("@audkenni", strAuðkenni + "%");
            objcmd.ExecuteNonQuery();


            MySqlBulkLoader bulk = new MySqlBulkLoader(objconnection);
            bulk.TableName = strTafla;
            bulk.FieldTerminator = "|";
            bulk.LineTerminator = "#";
            bulk.FileName = strSlod;
            bulk.CharacterSet = "utf8";

            int iWritten = bulk.Load();

            return iWritten;
        }
        /// <summary>
        /// keyrir föll til að tékka á tengingu,
        /// er að kalla á local area conneciton og wireless network conneciton,
        /// mun matcha static eða ekki miðað við stillingar inn að borði, vef eða local.
        /// </summary>
        public static bool tengingYtri()
        {
            bool test = false;
            NetworkInterface[] networkInterfaces = NetworkInterface.GetAllNetworkInterfaces();

            foreach (NetworkInterface networkInterface in networkInterfaces)
            {
                // It is enough for either of the two named adapters to be up.
                if (networkInterface.Name == "Local Area Connection"||
                    networkInterface.Name == "Wireless Network Connection")
                {
                    String op = networkInterface.OperationalStatus.ToString();
                    if (op == "Up")
                    {
                        test = true;

                    }
                }
            }
            return test;
        }



        /// <summary>
        /// Kallar á local Database sem er til stað inn á vél og prufar þar, kall án stæðits Ip talna
        /// Notanlegt á tölvur sem keyra grunninn nú þegar
        /// </summary>
        /// <param name="strTafla">Taflan sem á að skrifa út úr</param>
        /// <returns>Skilar tómri streng ef allt gekk upp annars villu</returns>
        public static string skrifaOutFileStort(string strTafla, int iPage)
        {
            string strCommand = string.Empty;
            string strError = string.Empty;

            MySqlConnection objconnection = new MySqlConnection(cTenging.sækjaTengiStreng());
            // Open is outside the try, so a connection failure throws instead of returning a
            // message.
            objconnection.Open();
            MySqlCommand objcmd = new MySqlCommand(strCommand, objconnection);
            try
            {
                // Pages are 10000 rows long, so page 3 starts at offset 30000. The server writes
                // the file on its own disk and refuses a file that already exists, so each page
                // needs the previous file gone. Query errors come back as text.
                strCommand = string.Format(("SELECT * FROM {0} limit {1}, 10000 INTO OUTFILE 'c://geymir/skra.sql'"), strTafla, iPage * 10000);
                objcmd.CommandText = strCommand;
                objcmd.ExecuteNonQuery();
            }
            catch (Exception e)
            {
                strError = "Villa við að skrifa út stórt " + strTafla + " síða: " + iPage.ToString() + "\n" + e.ToString();
            }
            // There is no using block here, so both the success and the error path reach this
            // dispose.
            objconnection.Dispose();
            objcmd.Dispose();
            return strError;
        }//skrifaOutFileStort

        ///Kallar á innri databasak ekki ytri... ef keyrt á vefnum þá gæti verið flóknara að keyra úr á vefnum
        public static string skrifaOutFile(string strTafla)
        {
            string strCommand = string.Empty;
            string strError = string.Empty;

            MySqlConnection objconnection = new MySqlConnection(cTenging.sækjaTengiStreng());
            objconnection.Open();
            MySqlCommand objcmd = new MySqlCommand(strCommand, objconnection);
            try
            {
                // This writes to the same fixed path as the paged version, so the file must not
                // already exist.
                strCommand = string.Format(("SELECT * FROM {0} INTO OUTFILE 'c://geymir/skra.sql'"), strTafla);
                objcmd.CommandText = strCommand;
                objcmd.ExecuteNonQuery();
            }
            catch (Exception e)
            {
                strError = "Villa við að skrifa út lítið " + strTafla + "\n" + e.ToString();
            }
            objconnection.Dispose();
            objcmd.Dispose();
            return strError;
        }//skifaOutFile

        /// <summary>
        /// Tekur inn töflu og þar fer hann beint úr local grunninum og inn á þann local
        /// virkar á ytri tengingu á lokatölvu
        /// </summary>
        /// <param name="strPath">Slóðin á skránna</param>
        /// <param name="strTafla">Taflan sem sem á að keyra á</param>
        /// <returns>skilar tómri streng ef allt gekk upp annars vilu</returns>
        public static string localGrunnurUppfaeraStort(string strPath, string strTafla, int iPage)
        {
            string strCommand = string.Empty;
            string strError = string.Empty;


            MySqlConnection objconnection = new MySqlConnection(ClassLibraryGeymir.Properties.Settings.Default.connStrLocal);
            objconnection.Open();
            MySqlCommand objcmd = new MySqlCommand(strCommand, objconnection);
            try
            {
                //ef þetta er síða 1 þá má eyða í þessari töflu
                if (iPage == 0)
                {
                    // Only page 0 empties the table; later pages append to it.
                    strCommand = string.Format("DELETE FROM {0}", strTafla);
                    objcmd.CommandText = strCommand;
                    objcmd.ExecuteNonQuery();
                }

                //svo er skrunað þarna inneftir og skrifað beint inn töflunni sem örugglega búið var að eyða áður
                //með wheremdóti í aðalskriftiskripti
                strCommand = string.Format("Load data local infile '{0}' into table {1};", strPath, strTafla);
                // With no FIELDS or LINES clause, MySQL splits fields on tab and lines on newline.
                objcmd.CommandText = strCommand;
                objcmd.ExecuteReader();
            }
            catch (Exception e)
            {
                strError = "Villa við að skrá stórt " + strTafla + " síða: " + iPage.ToString() + "\n" + e.ToString();
                objconnection.Dispose();
                objcmd.Dispose();
            }
            objconnection.Dispose();
            objcmd.Dispose();
            return strError;
        }//localGrunnurUppfaeraStort

        ///Tekur inn töflu og þar fer hann beint úr local grunninum og inn á þann local
        public static string localGrunnurUppfaera(string strPath, string strTafla, int iFjoldi)
        {
            string strCommand = string.Empty;
            string strError = string.Empty;
            

            using MySqlConnection objconnection = new MySqlConnection(ClassLibraryGeymir.Properties.Settings.Default.connStrLocal);
            objconnection.Open();
            MySqlCommand objcmd = new MySqlCommand(strCommand, objconnection);

            //eyðir öllu í töflunni   
            strCommand = string.Format("DELETE FROM {0}", strTafla);
            // The table is emptied even when iFjoldi is 0, and this delete is outside the try, so
            // its failure throws instead of returning a message.
            objcmd.CommandText = strCommand;
            objcmd.ExecuteNonQuery();
            
            if (iFjoldi != 0)
            {
                try
                {
                    //skrunað þarna inneftir og skrifað beint inn töflunni sem örugglega búið var að eyða áður
                    //með wheremdóti í aðalskriftiskripti
                    strCommand = string.Format("Load data local infile '{0}' into table {1};", strPath, strTafla);
                    objcmd.CommandText = strCommand;
                    objcmd.ExecuteReader();
                }
                catch (Exception e)
                {
                    strError = "Villa við að skrá lítið " + strTafla + "\n" + e.ToString();
                    objconnection.Dispose();
                    objcmd.Dispose();
                }
            }
            objconnection.Dispose();
            objcmd.Dispose();
            return strError;
        }

        public static string localGrunnurUppfaeraFraYtriGrunn(string strPath, string strTafla, int iFjoldi)
        {
            string strCommand = string.Empty;
            string strError = string.Empty;
            

            using MySqlConnection objconnection = new MySqlConnection(ClassLibraryGeymir.Properties.Settings.Default.connStrLocal);
            objconnection.Open();
            MySqlCommand objcmd = new MySqlCommand(strCommand, objconnection);

            //eyðir öllu í töflunni   
            strCommand = string.Format("DELETE FROM {0}", strTafla);
            // As above, the table is always emptied first, and a failed delete throws.
            objcmd.CommandText = strCommand;
            objcmd.ExecuteNonQuery();

            if (iFjoldi != 0)
            {
                try
                {
                    //skrunað þarna inneftir og skrifað beint inn töflunni sem örugglega búið var að eyða áður
                    //með wheremdóti í aðalskriftiskripti
                    strCommand = string.Format("Load data local infile '{0}' into table {1} LINES TERMINATED BY '~';", strPath, strTafla);
                    // Lines end at '~', while fields still split on tab.
                    objcmd.CommandText = strCommand;
                    objcmd.ExecuteReader();
                }
                catch (Exception e)
                {
                    strError = "Villa við að skrá lítið " + strTafla + "\n" + e.ToString();
                    objconnection.Dispose();
                    objcmd.Dispose();
                }
            }
            objconnection.Dispose();
            objcmd.Dispose();
            return strError;
        }

        /// <summary>
        /// Hentar inn á kópnanir í töflunni til að fá sléttan texta.
        /// </summary>
        /// <param name="strTexti">Strengurinn sem koma á inn</param>
        public static string takaUtBroddstafi(string strTexti)
        {
            // Only lowercase letters are mapped, and ö is left as it is. For example, "Kóði í
            // Ártúni" becomes "Kodi i Ártuni".
            strTexti = strTexti.Replace('á', 'a');
            strTexti = strTexti.Replace('é', 'e');
            strTexti = strTexti.Replace('í', 'i');
            strTexti = strTexti.Replace('ý', 'y');
            strTexti = strTexti.Replace('ú', 'u');
            strTexti = strTexti.Replace('ó', 'o');
            strTexti = strTexti.Replace("æ", "ae");
            strTexti = strTexti.Replace('ð', 'd');

            return strTexti;
        }

        /// <summary>
        /// fall sem nýtist við að setja upp linkana sem dæmi Lili Gaskúli Lýski
        /// verður Lili_Gaskuli_Lyski
        /// </summary>
        public static string geraUtlenskt(string strTexti)
        {
            // "Þór-Ás" becomes "THor_As", and ö and Ö are not mapped.
            strTexti = strTexti.Replace('á', 'a');
            strTexti = strTexti.Replace('Á', 'A');
            strTexti = strTexti.Replace('é', 'e');
            strTexti = strTexti.Replace('É', 'E');
            strTexti = strTexti.Replace('í', 'i');
            strTexti = strTexti.Replace('Í', 'I');
            strTexti = strTexti.Replace('ý', 'y');
            strTexti = strTexti.Replace('Ý', 'Y');
            strTexti = strTexti.Replace('ú', 'u');
            strTexti = strTexti.Replace('Ú', 'U');
            strTexti = strTexti.Replace('ó', 'o');
            strTexti = strTexti.Replace('Ó', 'O');
            strTexti = strTexti.Replace("æ", "ae");
            strTexti = strTexti.Replace("Æ", "AE");
            strTexti = strTexti.Replace('ð', 'd');
            strTexti = strTexti.Replace('Ð', 'D');
            strTexti = strTexti.Replace('-', '_');
            strTexti = strTexti.Replace(' ', '_');
            strTexti = strTexti.Replace("þ", "th");
            strTexti = strTexti.Replace("Þ", "TH");
            

            return strTexti;
        }

        //skrá hvaða klukku tíma var keyrt á forritið, mun nýtast sem dags uppfærslu tími á vefsíðu
        public static void skraUppfærsluTima()
        {
            string strCommand = "";

            using MySqlConnection objconnection = new MySqlConnection(ClassLibraryGeymir.Properties.Settings.Default.connStrLocal);
            objconnection.Open();
            MySqlCommand objcmd = new MySqlCommand(strCommand, objconnection);
            // Every row is cleared before the new one is inserted, so at most one row has virk =
            // 1. The two statements are not in a transaction, so a failed insert leaves no active
            // row.
            strCommand = string.Format("UPDATE dags_uppfærslu SET virk = 0;");
            objcmd.CommandText = strCommand;
            objcmd.ExecuteNonQuery();

            strCommand = string.Format("INSERT INTO dags_uppfærslu SET dags =  NOW(), virk = 1;");
            objcmd.CommandText = strCommand;
            objcmd.ExecuteNonQuery();
        }
        ///sækir dag síðustu uppfærslu.
        public static string dagsUppfært()
        {
            string strsDags = string.Empty;
            string strSQL = string.Format("SELECT dags FROM dags_uppfærslu Where virk = 1");
            // Convert.ToString turns a missing row (null) or a NULL value into an empty string.
            strsDags = Convert.ToString(MySqlHelper.ExecuteScalar(ClassLibraryGeymir.Properties.Settings.Default.connStrLocal, strSQL));
            return strsDags;
        }

        //skráum checksumuna, er að skrá þetta allt sem varchar.
        public static void skrChecksum(string strTafla, string strChecksum)
        {
            string strCommand = "";

            using MySqlConnection objconnection = new MySqlConnection(ClassLibraryGeymir.Properties.Settings.Default.connStrLocal);
            objconnection.Open();
            MySqlCommand objcmd = new MySqlCommand(strCommand, objconnection);

            // This sets the column on every row of checksum, and the column is named after the
            // table.
            strCommand = string.Format("UPDATE checksum SET {0} = @checksum;", strTafla);
            objcmd.CommandText = strCommand;
            objcmd.Parameters.AddWithValue("@checksum", strChecksum);
            objcmd.ExecuteNonQuery();
        }

        //sækir allar skráningar
        public static DataTable sækjaAllarSkraningar(string strTafla)
        {
            string strSQL = string.Format("SELECT * FROM {0}", strTafla);
            DataSet dWork = new DataSet();

            //Hér eru sóttar þær töflur sem ekki eru með entitles hvort sem keyrt er inn iiðlægt eða á vefnum.
            //Ví viljum reyna að taka sem flestar töflur en slá einungis að íslenskar skráningar segi 5 milljónir
            //og hinar töflurnar <. 10.000. Verðum því að byggja á að notendur sýni ekki á vefnum. l
            if (strTafla != "vorslustillingar" &&
                strTafla != "vörslustofnanir"  &&
                strTafla != "notendur"         &&
                strTafla != "skjalamyndarar"   &&
                strTafla != "skjalamyndari_tengs" &&
                strTafla != "útlán")
            {
                // The listed tables are read through connStrVef and all others through
                // sækjaTengiStreng. Names compare exactly and case-sensitively.
                dWork = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStreng(), strSQL);
            }
            else //Hér er það ef á að sækja úr vef grunninum
            {
                dWork = MySqlHelper.ExecuteDataset(Properties.Settings.Default.connStrVef, strSQL);
            }
            //búa til nýja vinnutöflu
            DataTable dtAllarSkraningar = new DataTable();
            dtAllarSkraningar = dWork.Tables[0];

            return dtAllarSkraningar;

        }//sækjaAllarSkraningar

        //sækir checksumu
        public static DataTable sækjaChecksumu(string strTafla)
        {
            string strSQL = string.Format("Checksum table {0}", strTafla);
            DataSet dWork = new DataSet();

            //Hér eru sóttar þær töflur sem ekki eru með entitles hvort sem keyrt er inn iiðlægt eða á vefnum.
            //Ví viljum reyna að taka sem flestar töflur en slá einungis að íslenskar skráningar segi 5 milljónir
            //og hinar töflurnar <. 10.000. Verðum því að byggja á að notendur sýni ekki á vefnum. l
            if (strTafla != "vorslustillingar" &&
                strTafla != "vörslustofnanir" &&
                strTafla != "notendur" &&
                strTafla != "skjalamyndarar" &&
                strTafla != "skjalamyndari_tengs" &&
                strTafla != "útlán")
            {
                dWork = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStreng(), strSQL);
            }
            else //Hér er það ef á að sækja úr vef grunninum
            {
                dWork = MySqlHelper.ExecuteDataset(Properties.Settings.Default.connStrVef, strSQL);
            }
            //búa til nýja vinnutöflu
            DataTable dtAllarSkraningar = new DataTable();
            dtAllarSkraningar = dWork.Tables[0];

            return dtAllarSkraningar;

        }//sækjaChecksumu

        public static string sækjaLocalChecksumuSkrada(string strTafla)
        {
            string strResult = string.Empty;

            string strSQL = string.Format("SELECT {0} FROM `checksum` c;", strTafla);
            // The checksum table must hold a row. With none, ExecuteScalar returns null and
            // ToString throws.
            strResult = MySqlHelper.ExecuteScalar(ClassLibraryGeymir.Properties.Settings.Default.connStrLocal, strSQL).ToString();

            return strResult;

        }//sækjaLocalChecksumuSkrada


        //sækir checksumu en afinu með þvi að föllin ruglast saman
        public static DataTable sækjaChecksumuLocalt(string strTafla)
        {
            string strSQL = string.Format("Checksum table {0}", strTafla);
            DataSet dWork = new DataSet();


            // This always reads from the local connection, whatever the table.
            dWork = MySqlHelper.ExecuteDataset(ClassLibraryGeymir.Properties.Settings.Default.connStrLocal, strSQL);
     

            //búa til nýja vinnutöflu
            DataTable dtAllarSkraningar = new DataTable();
            dtAllarSkraningar = dWork.Tables[0];

            return dtAllarSkraningar;

        }//sækjaChecksumuLocalt

        public static DataTable sækjaTöflur()
        {
                 
            string strSQL = string.Format("show tables;");
                // SHOW TABLES returns one column holding the table names.
                DataSet dWork = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStreng(), strSQL);
               
            DataTable dt = new DataTable();
            dt = dWork.Tables[0];
            return dt;
        }//sækjaTöflur


        public static DataTable sækjaEnum(String strTafla, String strDálkur)
        {
            bool bTengingYtri = tengingYtri();
            string strTengiStrengur = string.Empty;
            // When an external connection is up, the web connection string is used; otherwise the
            // local one is used.
            if (!bTengingYtri)
            {
                strTengiStrengur = ClassLibraryGeymir.Properties.Settings.Default.connStrLocal;
            }

            DataSet ds = new DataSet();
            if (strTengiStrengur == string.Empty)
            {
                // In LIKE, % and _ in the column name act as wildcards. If no column matches,
                // Tables[0] has no rows and Rows[0] throws.
                ds = MySqlHelper.ExecuteDataset(Properties.Settings.Default.connStrVef, string.Format("SHOW COLUMNS FROM `{0}` LIKE @dalkur", strTafla), new MySqlParameter("@dalkur", strDálkur));
            }
            else
            {
                ds = MySqlHelper.ExecuteDataset(strTengiStrengur, string.Format("SHOW COLUMNS FROM `{0}` LIKE @dalkur", strTafla), new MySqlParameter("@dalkur", strDálkur));
            }
            DataTable dt = new DataTable(strTafla);
            dt.Columns.Add("heiti", System.Type.GetType("System.String"));
            dt.PrimaryKey = new DataColumn[] { dt.Columns["heiti"] };
            // Each quoted value in the column type becomes a row, so "enum('a','b')" gives "a" and
            // "b". heiti is the primary key, so a repeated value throws.
            foreach (Match match in Regex.Matches(Convert.ToString(ds.Tables[0].Rows[0]["Type"]), "'(.*?)'"))
            {
                // Group 0 still holds the surrounding quotes, which are stripped here.
                dt.Rows.Add(Regex.Replace(match.Groups[0].Value, "'", ""));
            }
            return dt;
        }

        public static string convertCharsMacToWin(string strIn)
        {
            // Each replacement swaps one literal character. None of the produced letters is
            // searched for again, so the order of the lines does not matter.
            strIn = Regex.Replace(strIn, "‡", "ý");
            strIn = Regex.Replace(strIn, "†", "Ý");
            strIn = Regex.Replace(strIn, "›", "ð");
            strIn = Regex.Replace(strIn, "‹", "Ð");
            strIn = Regex.Replace(strIn, "¼", "þ");
            strIn = Regex.Replace(strIn, "¹", "Þ");

            return strIn;
        }

        //Smíðaði til þess að koma ekki lengra niður í þessi gildi uppi á vef, slæmt að hunsa "Item" hluti, gáfu þónokkra villu.
        public static string geraTímabil(string frá, string til)
        {
            // Only this exact pair returns an empty string. Otherwise "1900","1950" gives
            // "1900-1950", a single empty side gives just the other value ("1900","" gives
            // "1900"), and "3000","1950" gives "3000-1950".
            if (frá == "3000" && til == "0")
            {
                return "";
            }
            else
            {
                string rGildi = frá;
                if (frá != "" && til != "") rGildi += "-";
                rGildi += til;

                return rGildi;
            }
        }

        public static string strAddLine(string oldStr, string appString)
        {
            oldStr = oldStr.Trim();
            appString = appString.Trim();
            // Both parts are trimmed first. An empty appString after a non-empty oldStr still adds
            // a trailing newline, so "a" and "" give "a\n".
            if (oldStr == "") return appString;
            else return string.Format("{0}\n{1}", oldStr, appString);
        }

        /// <summary>
        /// Skilar streng upp á lokauðkennið
        /// </summary>
        /// <param name="strAuðkenni">Lokauðkenni á safni</param>
        /// <returns>Skilar auðkenni safns upp á lokauðkenni</returns>
        public static string SækjaSafnAuðkenni(string strAuðkenni)
        {
            string[] arrAuðkenni = strAuðkenni.Split('-');
            string strRettAuðkenni = string.Empty;
            int iTeljandi = 1;
            foreach (string hlutiStr in arrAuðkenni)
            {
                // Only the first five hyphen-separated parts are kept, so "A-B-C-D-E-F" gives
                // "A-B-C-D-E". With fewer than five parts a trailing hyphen remains, so "A-B-C"
                // gives "A-B-C-".
                if (iTeljandi < 5)
                {
                    strRettAuðkenni += hlutiStr + "-";
                }
                if (iTeljandi == 5)
                {
                    strRettAuðkenni += hlutiStr;
                }
                iTeljandi++;
            }

            return strRettAuðkenni;
        }


    }//end of Class
}//end of Library
