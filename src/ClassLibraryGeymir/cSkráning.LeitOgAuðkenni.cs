/*
 * Builds and runs filtered MySQL queries over the skráningar table for web search listings, counts
 * and a report, and derives and checks a record's auðkenni identifier string. The four search
 * methods assemble their WHERE text the same way: the base ends in "AND ", each optional filter
 * appends one parenthesised clause and adds "AND " before it only when the text does not already
 * end in one, and a trailing "AND " is cut off at the end. leitaVefurInnriCount applies the same
 * filters over the same per-user connection as leitaVefurInnra, so with equal arguments it counts
 * the rows that method pages through. The instance methods read the record's Upplýsingastig,
 * Auðkenni, Vörslustofnun, Skjalamyndari, AfhendingarOgTilfærslur and Heiti, fall back on pieces
 * of a previous identifier, and query the table for the highest number already used. A static
 * method rewrites identifiers in bulk.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using MySql.Data.MySqlClient;
using System.Data;
using ClassLibraryGeymir.Properties;


namespace ClassLibraryGeymir
{
    public partial class cSkráning
    {
        #region Leit á vef

        /// <summary>
        /// Returns one page of finished records (tilbuin = 1) matching every non-empty filter, read
        /// through the connection string cTenging.sækjaTengiStrengInnra gives for strNotandi. The
        /// filter arrays are overwritten in place with SQL fragments, so after the call they no
        /// longer hold the values the caller passed. An empty array, a null array or one whose
        /// first element is "" skips that filter entirely.
        /// </summary>
        public static DataTable leitaVefurInnra(string strNotandi, string[] strVörslustofnanir, string[] strSkjalamyndarar,
            string[] strUpplýsingastig, string strLeitarorð, string strTímabil, string strAfhendingarár, string strRitskoðun, int page, int pagenum)
        {
            // The selected columns form the result table's schema; a search term adds a score
            // column after them.
            String strSQL = "SELECT id,\n" +
                        "auðkenni,\n" +
                        "skjalamyndari,\n" +
                        "heiti, afhendingar_tilfærslur, yfirlit_innihald as yfirlit_innihald, tímabil, upplýsingastig\n";
            // The score column repeats the exact MATCH expression used in the WHERE clause, which
            // lets MySQL rank rows by relevance for the ORDER BY added near the end. A term of "*"
            // counts as no term, so there is neither a score column nor a ranking.
            if (!String.IsNullOrEmpty(strLeitarorð) && strLeitarorð != "*")
            {
                strSQL += String.Format(", MATCH(auðkenni, heiti, heiti_skjalamyndara, saga_skjalanna, afhendingar_tilfærslur, yfirlit_innihald, fyrirsjáanlegar_viðbætur, innri_skipan, ytri_einkenni, hjálpargögn, tilvist_frumrita, tilvist_afrita, skyld_skjöl, útgáfuupplýsingar, athugasemdir, athugasemdir_skjalavarðar) AGAINST ('{0}' IN BOOLEAN MODE) as score \n",
                        MySqlHelper.EscapeString(strLeitarorð));
            }
            // The base WHERE text ends in "AND " on purpose: the vörslustofnun block appends
            // directly after it, and every later block tests EndsWith("AND ") to decide whether a
            // connector is needed.
            strSQL += "FROM skráningar\n" +
                        "WHERE\n tilbuin = 1 AND ";

            if (strVörslustofnanir != null && strVörslustofnanir.Length > 0 && strVörslustofnanir[0] != "")
            {
                // Only the first run of digits in each element is kept, so an element such as
                // "id5" becomes "vörslustofnun = 5"; the elements are OR-ed together inside one
                // set of parentheses.
                for (int i = 0; i < strVörslustofnanir.Length; i++ )
                    strVörslustofnanir[i] = String.Format("vörslustofnun = {0}", Regex.Match(strVörslustofnanir[i], "(\\d+)").Groups[1].Value);
                strSQL += "(" + String.Join(" OR ", strVörslustofnanir) + ")\n";
            }

            if (strSkjalamyndarar != null && strSkjalamyndarar.Length > 0 && strSkjalamyndarar[0] != "")
            {
                for (int i = 0; i < strSkjalamyndarar.Length; i++)
                    strSkjalamyndarar[i] = String.Format("skjalamyndari = {0}", Regex.Match(strSkjalamyndarar[i], "(\\d+)").Groups[1].Value);
                // The previous block ends with "\n", not "AND ", so this check adds the connector
                // only when an earlier filter was written.
                if (!strSQL.EndsWith("AND ")) strSQL += "AND ";
                strSQL += "(" + String.Join(" OR ", strSkjalamyndarar) + ")\n";
            }

            // Information levels are compared as quoted strings, trimmed and passed through
            // MySqlHelper.EscapeString before they are placed between the quotes.
            if (strUpplýsingastig != null && strUpplýsingastig.Length > 0 && strUpplýsingastig[0] != "")
            {
                for (int i = 0; i < strUpplýsingastig.Length; i++)
                    strUpplýsingastig[i] = String.Format("upplýsingastig = '{0}'", MySqlHelper.EscapeString(strUpplýsingastig[i].Trim()));
                if (!strSQL.EndsWith("AND ")) strSQL += "AND ";
                strSQL += "(" + String.Join(" OR ", strUpplýsingastig) + ")\n";
            }

            // Boolean-mode full-text search over sixteen text columns; the term is escaped and
            // passed to MySQL unchanged, so boolean operators such as + and - in it keep their
            // meaning.
            if (!string.IsNullOrEmpty(strLeitarorð) && strLeitarorð != "*")
            {
                if (!strSQL.EndsWith("AND ")) strSQL += "AND ";
                strSQL += String.Format("MATCH(auðkenni, heiti, heiti_skjalamyndara, saga_skjalanna, afhendingar_tilfærslur, yfirlit_innihald, fyrirsjáanlegar_viðbætur, innri_skipan, ytri_einkenni, hjálpargögn, tilvist_frumrita, tilvist_afrita, skyld_skjöl, útgáfuupplýsingar, athugasemdir, athugasemdir_skjalavarðar) AGAINST ('{0}' IN BOOLEAN MODE)\n",
                        MySqlHelper.EscapeString(strLeitarorð));
            }

            // Three forms of period are recognised: "1900" keeps rows whose tímabil begins with a
            // year at or after 1900, "-1950" keeps rows whose tímabil ends with a year at or
            // before 1950, and "1900-1950" applies both bounds. Any other text adds no clause.
            // Rows with an empty tímabil are excluded in each case.
            if (!string.IsNullOrEmpty(strTímabil))
            {
                // The two regexes are mutually exclusive, so at most one of the inner branches
                // below runs.
                if (Regex.IsMatch(strTímabil, @"^\d\d\d\d$") || Regex.IsMatch(strTímabil, @"^-\d\d\d\d$"))
                {
                    if (!strSQL.EndsWith("AND ")) strSQL += "AND ";
                    // The four-digit value has already matched ^\d\d\d\d$, so inserting it
                    // unquoted yields a numeric comparison against the first four characters of
                    // tímabil.
                    if (strTímabil.Length == 4)
                    {
                        strSQL += String.Format(@"(LEFT(tímabil,4) >= {0})  And tímabil != ''", strTímabil);
                    } if (strTímabil.StartsWith("-"))
                    {
                        // The leading dash is removed before formatting; the stripped value "1950"
                        // no longer matches the range pattern tested next, so no second clause is
                        // added.
                        strTímabil = strTímabil.Remove(0, 1);
                        strSQL += String.Format(@"(RIGHT(tímabil,4) <={0})  And tímabil != ''", strTímabil);
                    }
                }
                // Example: "1900-1950" splits on '-' into "1900" and "1950", giving
                // LEFT(tímabil,4) >= 1900 AND RIGHT(tímabil,4) <= 1950.
                if (Regex.IsMatch(strTímabil, @"^\d\d\d\d-\d\d\d\d$"))
                {
                    if (!strSQL.EndsWith("AND ")) strSQL += "AND ";
                    strSQL += String.Format(@"(LEFT(tímabil,4) >= {0} AND RIGHT(tímabil,4) <={1})  And tímabil != ''", strTímabil.Split(new char[] { '-' })[0], strTímabil.Split(new char[] { '-' })[1]);
                }
            }

            // A delivery year matches when it appears between dashes in auðkenni (for example
            // "-1998-") or anywhere in afhendingar_tilfærslur.
            if (!string.IsNullOrEmpty(strAfhendingarár))
            {
                if (!strSQL.EndsWith("AND ")) strSQL += "AND ";
                strSQL += String.Format("(INSTR(`auðkenni`, '-{0}-') > 0 OR INSTR(`afhendingar_tilfærslur`, '{0}') > 0)\n",
                        MySqlHelper.EscapeString(strAfhendingarár));
            }

            // Exact match on ritskoðun; the escaped value is quoted.
            if (!string.IsNullOrEmpty(strRitskoðun))
            {
                if (!strSQL.EndsWith("AND ")) strSQL += "AND ";
                strSQL += String.Format("ritskoðun='{0}'\n",
                        MySqlHelper.EscapeString(strRitskoðun));
            }

            // With no filter the text ends "tilbuin = 1 AND "; removing the last four characters
            // leaves "tilbuin = 1 " so the query stays valid.
            if (strSQL.EndsWith("AND "))
                strSQL = strSQL.Remove(strSQL.Length - 4);

            // Ranking by score only works when a search term was given, since the score column
            // exists only in that case.
            if (!String.IsNullOrEmpty(strLeitarorð) && strLeitarorð != "*")
                strSQL += " order by score desc ";

            // MySQL reads LIMIT a, b as offset a and count b, so page is a row offset, not a page
            // number: page = 20 with pagenum = 10 returns rows 21 to 30. A pagenum of 0 returns
            // every matching row.
            if (pagenum != 0)
            {
                strSQL += "LIMIT " + page + ", " + pagenum;
            }

            // The first table of the returned DataSet holds the query result; it is renamed so
            // consumers can find it by that name.
            DataSet ds = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStrengInnra(strNotandi), strSQL);
            ds.Tables[0].TableName = "leitarniðurstaða";
            // The caller receives a copy of the table rather than the table held in the DataSet.
            return ds.Tables[0].Copy();
        }


        //teljaLeitarniðurstöður
        public static int leitaVefurCount(string[] strVörslustofnanir, string[] strSkjalamyndarar,
            string[] strUpplýsingastig, string strLeitarorð, string strTímabil, string strAfhendingarár, string strRitskoðun)
        {
            // Same filter construction as leitaVefurInnra, but it returns only COUNT(*), with no
            // ranking or paging, because neither changes the number of rows.
            String strSQL = "SELECT COUNT(*) FROM skráningar WHERE tilbuin = 1 AND ";

            if (strVörslustofnanir != null && strVörslustofnanir.Length > 0 && strVörslustofnanir[0] != "")
            {
                for (int i = 0; i < strVörslustofnanir.Length; i++)
                    strVörslustofnanir[i] = String.Format("vörslustofnun = {0}", Regex.Match(strVörslustofnanir[i], "(\\d+)").Groups[1].Value);
                strSQL += "(" + String.Join(" OR ", strVörslustofnanir) + ")\n";
            }

            if (strSkjalamyndarar != null && strSkjalamyndarar.Length > 0 && strSkjalamyndarar[0] != "")
            {
                for (int i = 0; i < strSkjalamyndarar.Length; i++)
                    strSkjalamyndarar[i] = String.Format("skjalamyndari = {0}", Regex.Match(strSkjalamyndarar[i], "(\\d+)").Groups[1].Value);
                if (!strSQL.EndsWith("AND ")) strSQL += "AND ";
                strSQL += "(" + String.Join(" OR ", strSkjalamyndarar) + ")\n";
            }

            if (strUpplýsingastig != null && strUpplýsingastig.Length > 0 && strUpplýsingastig[0] != "")
            {
                for (int i = 0; i < strUpplýsingastig.Length; i++)
                    strUpplýsingastig[i] = String.Format("upplýsingastig = '{0}'", MySqlHelper.EscapeString(strUpplýsingastig[i].Trim()));
                if (!strSQL.EndsWith("AND ")) strSQL += "AND ";
                strSQL += "(" + String.Join(" OR ", strUpplýsingastig) + ")\n";
            }

            if (!string.IsNullOrEmpty(strLeitarorð) && strLeitarorð != "*")
            {
                if (!strSQL.EndsWith("AND ")) strSQL += "AND ";
                strSQL += String.Format("MATCH(auðkenni, heiti, heiti_skjalamyndara, saga_skjalanna, afhendingar_tilfærslur, yfirlit_innihald, fyrirsjáanlegar_viðbætur, innri_skipan, ytri_einkenni, hjálpargögn, tilvist_frumrita, tilvist_afrita, skyld_skjöl, útgáfuupplýsingar, athugasemdir, athugasemdir_skjalavarðar) AGAINST ('{0}' IN BOOLEAN MODE)\n",
                        MySqlHelper.EscapeString(strLeitarorð));
            }

            if (!string.IsNullOrEmpty(strTímabil))
            {
                if (Regex.IsMatch(strTímabil, @"^\d\d\d\d$") || Regex.IsMatch(strTímabil, @"^-\d\d\d\d$"))
                {
                    if (!strSQL.EndsWith("AND ")) strSQL += "AND ";
                    if (strTímabil.Length == 4)
                    {
                        strSQL += String.Format(@"(LEFT(tímabil,4) >= {0})  And tímabil != ''", strTímabil);
                    } if (strTímabil.StartsWith("-"))
                    {
                        strTímabil = strTímabil.Remove(0, 1);
                        strSQL += String.Format(@"(RIGHT(tímabil,4) <={0})  And tímabil != ''", strTímabil);
                    }
                }
                if (Regex.IsMatch(strTímabil, @"^\d\d\d\d-\d\d\d\d$"))
                {
                    if (!strSQL.EndsWith("AND ")) strSQL += "AND ";
                    strSQL += String.Format(@"(LEFT(tímabil,4) >= {0} AND RIGHT(tímabil,4) <={1}) And tímabil != ''", strTímabil.Split(new char[] { '-' })[0], strTímabil.Split(new char[] { '-' })[1]);
                }
            }

            if (!string.IsNullOrEmpty(strAfhendingarár))
            {
                if (!strSQL.EndsWith("AND ")) strSQL += "AND ";
                strSQL += String.Format("(INSTR(`auðkenni`, '-{0}-') > 0 OR INSTR(`afhendingar_tilfærslur`, '{0}') > 0)\n",
                        MySqlHelper.EscapeString(strAfhendingarár));
            }

            if (!string.IsNullOrEmpty(strRitskoðun))
            {
                if (!strSQL.EndsWith("AND ")) strSQL += "AND ";
                strSQL += String.Format("ritskoðun='{0}'\n",
                        MySqlHelper.EscapeString(strRitskoðun));
            }

            if (strSQL.EndsWith("AND "))
                strSQL = strSQL.Remove(strSQL.Length - 4);

            // Unlike the other searches, this count runs against the connection string held in the
            // application settings, not a per-user connection.
            int iCount = Convert.ToInt32(MySqlHelper.ExecuteScalar(Settings.Default.connStrVef, strSQL));
            return iCount;
        }

         /// <summary>
         /// Counts the rows leitaVefurInnra would return without paging, using the per-user
         /// connection string, and overwrites the caller's filter arrays in the same way.
         /// </summary>
         public static int leitaVefurInnriCount(string strNotandi,
            string[] strVörslustofnanir, string[] strSkjalamyndarar,
            string[] strUpplýsingastig, string strLeitarorð, string strTímabil, string strAfhendingarár, string strRitskoðun)
        {
            String strSQL = "SELECT COUNT(*) FROM skráningar WHERE tilbuin = 1 AND ";

            if (strVörslustofnanir != null && strVörslustofnanir.Length > 0 && strVörslustofnanir[0] != "")
            {
                for (int i = 0; i < strVörslustofnanir.Length; i++)
                    strVörslustofnanir[i] = String.Format("vörslustofnun = {0}", Regex.Match(strVörslustofnanir[i], "(\\d+)").Groups[1].Value);
                strSQL += "(" + String.Join(" OR ", strVörslustofnanir) + ")\n";
            }

            if (strSkjalamyndarar != null && strSkjalamyndarar.Length > 0 && strSkjalamyndarar[0] != "")
            {
                for (int i = 0; i < strSkjalamyndarar.Length; i++)
                    strSkjalamyndarar[i] = String.Format("skjalamyndari = {0}", Regex.Match(strSkjalamyndarar[i], "(\\d+)").Groups[1].Value);
                if (!strSQL.EndsWith("AND ")) strSQL += "AND ";
                strSQL += "(" + String.Join(" OR ", strSkjalamyndarar) + ")\n";
            }

            if (strUpplýsingastig != null && strUpplýsingastig.Length > 0 && strUpplýsingastig[0] != "")
            {
                for (int i = 0; i < strUpplýsingastig.Length; i++)
                    strUpplýsingastig[i] = String.Format("upplýsingastig = '{0}'", MySqlHelper.EscapeString(strUpplýsingastig[i].Trim()));
                if (!strSQL.EndsWith("AND ")) strSQL += "AND ";
                strSQL += "(" + String.Join(" OR ", strUpplýsingastig) + ")\n";
            }

            if (!string.IsNullOrEmpty(strLeitarorð) && strLeitarorð != "*")
            {
                if (!strSQL.EndsWith("AND ")) strSQL += "AND ";
                strSQL += String.Format("MATCH(auðkenni, heiti, heiti_skjalamyndara, saga_skjalanna, afhendingar_tilfærslur, yfirlit_innihald, fyrirsjáanlegar_viðbætur, innri_skipan, ytri_einkenni, hjálpargögn, tilvist_frumrita, tilvist_afrita, skyld_skjöl, útgáfuupplýsingar, athugasemdir, athugasemdir_skjalavarðar) AGAINST ('{0}' IN BOOLEAN MODE)\n",
                        MySqlHelper.EscapeString(strLeitarorð));
            }

            if (!string.IsNullOrEmpty(strTímabil))
            {
                if (Regex.IsMatch(strTímabil, @"^\d\d\d\d$") || Regex.IsMatch(strTímabil, @"^-\d\d\d\d$"))
                {
                    if (!strSQL.EndsWith("AND ")) strSQL += "AND ";
                    if (strTímabil.Length == 4)
                    {
                        strSQL += String.Format(@"(LEFT(tímabil,4) >= {0})  And tímabil != ''", strTímabil);
                    } if (strTímabil.StartsWith("-"))
                    {
                        strTímabil = strTímabil.Remove(0, 1);
                        strSQL += String.Format(@"(RIGHT(tímabil,4) <={0})  And tímabil != ''", strTímabil);
                    }
                }
                if (Regex.IsMatch(strTímabil, @"^\d\d\d\d-\d\d\d\d$"))
                {
                    if (!strSQL.EndsWith("AND ")) strSQL += "AND ";
                    strSQL += String.Format(@"(LEFT(tímabil,4) >= {0} AND RIGHT(tímabil,4) <={1}) And tímabil != ''", strTímabil.Split(new char[] { '-' })[0], strTímabil.Split(new char[] { '-' })[1]);
                }
            }

            if (!string.IsNullOrEmpty(strAfhendingarár))
            {
                if (!strSQL.EndsWith("AND ")) strSQL += "AND ";
                strSQL += String.Format("(INSTR(`auðkenni`, '-{0}-') > 0 OR INSTR(`afhendingar_tilfærslur`, '{0}') > 0)\n",
                        MySqlHelper.EscapeString(strAfhendingarár));
            }

            if (!string.IsNullOrEmpty(strRitskoðun))
            {
                if (!strSQL.EndsWith("AND ")) strSQL += "AND ";
                strSQL += String.Format("ritskoðun='{0}'\n",
                        MySqlHelper.EscapeString(strRitskoðun));
            }

            if (strSQL.EndsWith("AND "))
                strSQL = strSQL.Remove(strSQL.Length - 4);

            // ExecuteScalar returns the single COUNT(*) value, which is converted to int.
            int iCount = Convert.ToInt32(MySqlHelper.ExecuteScalar(cTenging.sækjaTengiStrengInnra(strNotandi), strSQL));
            return iCount;
        }

        /// <summary>
        /// Report variant: it joins each record to its skjalamyndarar row and returns one page
        /// using the connection string from cTenging.sækjaTengiStreng(), which takes no user.
        /// </summary>
        public static DataTable leitaVefurReport(string[] strVörslustofnanir, string[] strSkjalamyndarar,
            string[] strUpplýsingastig, string strLeitarorð, string strTímabil, string strAfhendingarár, string strRitskoðun, int page, int pagenum)
        {
            // Several columns are returned under aliases that differ from their source columns
            // (s.auðkenni as jon, sk.heiti as skráningarstig, afhendingar_tilfærslur as
            // skráningarstaða, yfirlit_innihald as gerð, upplýsingastig as auðkenni), so consumers
            // of this table read the values by these alias names.
            String strSQL = "SELECT s.id,\n" +
                        "s.auðkenni as jon,\n"+
                        " sk.heiti as skráningarstig,\n"+
                        "s.heiti, afhendingar_tilfærslur as skráningarstaða, s.yfirlit_innihald as gerð, s.tímabil, s.upplýsingastig\n as auðkenni" +
                        " FROM skráningar s, skjalamyndarar sk \n" +
                        "WHERE\n tilbuin = 1 AND s.skjalamyndari = sk.id AND ";

            // This clause and the skjalamyndari and upplýsingastig clauses use unqualified column
            // names, while the full-text and period clauses use the s. prefix.
            if (strVörslustofnanir != null && strVörslustofnanir.Length > 0 && strVörslustofnanir[0] != "")
            {
                for (int i = 0; i < strVörslustofnanir.Length; i++)
                    strVörslustofnanir[i] = String.Format("vörslustofnun = {0}", Regex.Match(strVörslustofnanir[i], "(\\d+)").Groups[1].Value);
                strSQL += "(" + String.Join(" OR ", strVörslustofnanir) + ")\n";
            }

            if (strSkjalamyndarar != null && strSkjalamyndarar.Length > 0 && strSkjalamyndarar[0] != "")
            {
                for (int i = 0; i < strSkjalamyndarar.Length; i++)
                    strSkjalamyndarar[i] = String.Format("skjalamyndari = {0}", Regex.Match(strSkjalamyndarar[i], "(\\d+)").Groups[1].Value);
                if (!strSQL.EndsWith("AND ")) strSQL += "AND ";
                strSQL += "(" + String.Join(" OR ", strSkjalamyndarar) + ")\n";
            }

            if (strUpplýsingastig != null && strUpplýsingastig.Length > 0 && strUpplýsingastig[0] != "")
            {
                for (int i = 0; i < strUpplýsingastig.Length; i++)
                    strUpplýsingastig[i] = String.Format("upplýsingastig = '{0}'", MySqlHelper.EscapeString(strUpplýsingastig[i].Trim()));
                if (!strSQL.EndsWith("AND ")) strSQL += "AND ";
                strSQL += "(" + String.Join(" OR ", strUpplýsingastig) + ")\n";
            }

            if (!string.IsNullOrEmpty(strLeitarorð) && strLeitarorð != "*")
            {
                if (!strSQL.EndsWith("AND ")) strSQL += "AND ";
                strSQL += String.Format("MATCH(s.auðkenni, s.heiti, s.heiti_skjalamyndara, s.saga_skjalanna, s.afhendingar_tilfærslur, s.yfirlit_innihald, s.fyrirsjáanlegar_viðbætur, s.innri_skipan, s.ytri_einkenni, s.hjálpargögn, s.tilvist_frumrita, s.tilvist_afrita, s.skyld_skjöl, s.útgáfuupplýsingar, s.athugasemdir, s.athugasemdir_skjalavarðar) AGAINST ('{0}' IN BOOLEAN MODE)\n",
                        MySqlHelper.EscapeString(strLeitarorð));
            }

            if (!string.IsNullOrEmpty(strTímabil))
            {
                if (Regex.IsMatch(strTímabil, @"^\d\d\d\d$") || Regex.IsMatch(strTímabil, @"^-\d\d\d\d$"))
                {
                    if (!strSQL.EndsWith("AND ")) strSQL += "AND ";
                    if (strTímabil.Length == 4)
                    {
                        strSQL += String.Format(@"(LEFT(s.tímabil,4) >= {0})  And s.tímabil != ''", strTímabil);
                    } if (strTímabil.StartsWith("-"))
                    {
                        strTímabil = strTímabil.Remove(0, 1);
                        strSQL += String.Format(@"(RIGHT(s.tímabil,4) <={0})  And s.tímabil != ''", strTímabil);
                    }
                }
                if (Regex.IsMatch(strTímabil, @"^\d\d\d\d-\d\d\d\d$"))
                {
                    if (!strSQL.EndsWith("AND ")) strSQL += "AND ";
                    strSQL += String.Format(@"(LEFT(s.tímabil,4) >= {0} AND RIGHT(s.tímabil,4) <={1})  And s.tímabil != ''", strTímabil.Split(new char[] { '-' })[0], strTímabil.Split(new char[] { '-' })[1]);
                }
            }

            if (!string.IsNullOrEmpty(strAfhendingarár))
            {
                if (!strSQL.EndsWith("AND ")) strSQL += "AND ";
                strSQL += String.Format("(INSTR(s.`auðkenni`, '-{0}-') > 0 OR INSTR(`afhendingar_tilfærslur`, '{0}') > 0)\n",
                        MySqlHelper.EscapeString(strAfhendingarár));
            }

            if (!string.IsNullOrEmpty(strRitskoðun))
            {
                if (!strSQL.EndsWith("AND ")) strSQL += "AND ";
                strSQL += String.Format("ritskoðun='{0}'\n",
                        MySqlHelper.EscapeString(strRitskoðun));
            }

            if (strSQL.EndsWith("AND "))
                strSQL = strSQL.Remove(strSQL.Length - 4);

            // There is no score column here, so there is no relevance ordering; paging uses the
            // same offset-and-count LIMIT as leitaVefurInnra.
            if (pagenum != 0)
            {
                strSQL += "LIMIT " + page + ", " + pagenum;
            }

            DataSet ds = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStreng(), strSQL);
            ds.Tables[0].TableName = "leitarniðurstaða";
            return ds.Tables[0].Copy();
        }
       
         #endregion


         #region "Útreikningar á auðkenni"
         /// <summary>
         /// Checks Auðkenni against the pattern for the record's Upplýsingastig. The patterns are
         /// not anchored, so a match anywhere inside the string is enough. Each deeper level
         /// extends the previous pattern: Afhending needs "xx-xx-&lt;digits&gt;-YYYY/NN",
         /// Yfirskjalaflokkur adds a space and one character, and Skjalaflokkur then adds
         /// "/&lt;digits&gt;".
         /// </summary>
         public Boolean AuðkenniOK()
        {
            switch (Upplýsingastig)
            {
                case "Afhending":
                    return Regex.IsMatch(Auðkenni, @"..-..-\d+-\d\d\d\d/\d\d");
                case "Yfirskjalaflokkur":
                    return Regex.IsMatch(Auðkenni, @"..-..-\d+-\d\d\d\d/\d\d .");
                case "Skjalaflokkur":
                    return Regex.IsMatch(Auðkenni, @"..-..-\d+-\d\d\d\d/\d\d ./\d+");
                // Any other Upplýsingastig, including Kassi, falls through to false.
                default:
                    break;
            }
            return false;
        }

        /// <summary>
        /// Builds an identifier for this record from its properties, falling back on pieces of
        /// OldAuðkenni when a lookup yields nothing. Afhending returns
        /// "IS-&lt;vörslustofnun&gt;-&lt;flokkun&gt;-&lt;YYYY&gt;-&lt;NNN&gt;". Yfirskjalaflokkur,
        /// Skjalaflokkur, Kassi and any other level return OldAuðkenni plus one suffix, so the
        /// prefix built first does not appear in their result. Auðkenni is assigned only when a new
        /// three-digit number is computed.
        /// </summary>
        public String AuðkenniBúaTil(String OldAuðkenni)
        {
            String sVörslustofnun = "";
            int iSkráningarár = 0;
            int iAfhending = 0;
            int iFlokkur = 0;
            int iRaðnúmer = 0;
            String sFlokkun = "";

            // Every generated identifier starts with this prefix; the parts that follow are joined
            // with "-".
            String sKóði = "IS-";

            //fyrst skoðum við vörslustofnunina
            sVörslustofnun = cVörslustofnun.sækjaEinindi(Vörslustofnun, "auðkenni");

            // When the vörslustofnun lookup returns "", the second dash-separated segment of
            // OldAuðkenni is used; if that is not found either, the placeholder "??" is used. A
            // non-empty lookup result is always kept.
            if (sVörslustofnun == "" && Regex.IsMatch(OldAuðkenni, @"^.+?-(.+?)-")) sVörslustofnun = Regex.Match(OldAuðkenni, @"^.+?-(.+?)-").Groups[1].Value;
            else
                if (sVörslustofnun == "")
                    sVörslustofnun = "??";

            sKóði += sVörslustofnun;

            sFlokkun = cSkjalamyndari.sækjaEinindi(Skjalamyndari, "auðkenni");
            // Same fallback for the skjalamyndari code: the third segment of OldAuðkenni if it is
            // all digits, otherwise "????".
            if (sFlokkun == "" && Regex.IsMatch(OldAuðkenni, @"^.+?-.+?-(\d+)-")) sFlokkun = Regex.Match(OldAuðkenni, @"^.+?-.+?-(\d+)-").Groups[1].Value;//sækja gamalt auðkenni
            else
                if (sFlokkun == "")
                    sFlokkun = "????";

            sKóði += "-" + sFlokkun;



            // AfhendingarOgTilfærslur is read as "<afhending>-<tilfærsla>"; for example "1998-3"
            // gives iAfhendingar = 1998 and iTilfærslur = 3. It is parsed only for the Afhending
            // level.
            String[] bAfhendingar = AfhendingarOgTilfærslur.Split('-');

            int iAfhendingar = 0;
            int iTilfærslur = 0;

            if (Upplýsingastig == "Afhending")
            {
                if (bAfhendingar[0] != string.Empty)
                {
                    // TryParse leaves iAfhendingar at 0 when the first part is not a number, such
                    // as "Afhent: 1998".
                    int.TryParse(bAfhendingar[0], out iAfhendingar);
                }
                if (bAfhendingar.Length > 1 && bAfhendingar[1] != string.Empty)
                {
                    // Convert.ToInt32 throws FormatException when the second part is not a number.
                    iTilfærslur = Convert.ToInt32(bAfhendingar[1]);
                }
            }

            //sækja árið úr gamla auðkenninu
            if (Regex.IsMatch(AfhendingarOgTilfærslur, @"Afhent: *(\d\d\d\d)")) iSkráningarár = Convert.ToInt32(Regex.Match(AfhendingarOgTilfærslur, @"Afhent: *(\d\d\d\d)").Groups[1].Value);
            else
                if (Regex.IsMatch(OldAuðkenni, @".+?-.+?-\d+-\d\d\d\d")) iSkráningarár = Convert.ToInt32(Regex.Match(OldAuðkenni, @".+?-.+?-\d+-(\d\d\d\d)").Groups[1].Value);//sækja gamalt auðkenni
                else
                    iSkráningarár = 0;

            // A numeric first part overrides the year taken from "Afhent: YYYY" or from
            // OldAuðkenni. When no year is found it stays 0 and is written as "0000".
            if (iAfhendingar != 0)
            {
                iSkráningarár = iAfhendingar;
            }
            sKóði += "-" + iSkráningarár.ToString("0000");

            // When OldAuðkenni already carries a three-digit number after the year, that number is
            // reused unless iTilfærslur (non-zero) overrides it, and no database query is made.
            if (Regex.IsMatch(OldAuðkenni, @".+?-.+?-\d+-\d\d\d\d-\d\d\d"))//sækja gamalt auðkenni
            {
                iAfhending = Convert.ToInt32(Regex.Match(OldAuðkenni, @".+?-.+?-\d+-\d\d\d\d-(\d\d\d)").Groups[1].Value);
                if (iTilfærslur != 0)
                {
                    iAfhending = iTilfærslur;
                }
                sKóði += "-" + iAfhending.ToString("000");
            }

            else
            {
                //sækja hæðstu rað          
                int iNumberOfSubjects = 0;
                // The count for the year is the fallback number used when no matching identifier
                // exists yet; Afhending adds one so the next free number follows the existing
                // count.
                if (Upplýsingastig == "Afhending")
                {
                    iNumberOfSubjects = sækjaFjöldaAfhendingPrÁR(iSkráningarár) + 1;
                }
                else
                {
                    iNumberOfSubjects = sækjaFjöldaAfhendingPrÁR(iSkráningarár);
                }

                // Reads the highest integer after the first '/' among identifiers that start with
                // the code built so far. Each '?' placeholder becomes "[?]" so that MySQL REGEXP
                // matches it literally, and COALESCE makes the result "0" when no row matches.
                String sReturn= MySqlHelper.ExecuteScalar(cTenging.sækjaTengiStreng(),
                    String.Format("SELECT COALESCE(MAX(CAST(substring(`auðkenni`,locate('/',`auðkenni`)+1) AS signed)),0) FROM `skráningar` WHERE `auðkenni` regexp '^{0}'", MySqlHelper.EscapeString(Regex.Replace(sKóði, "\\?", @"[?]")))).ToString();
                // With no match ("0"), the per-year count is used; otherwise the trailing digits
                // plus one are used. For example, a maximum of 12 gives 13, which is written as
                // "013".
                if (sReturn== "" || sReturn == "0")
                    iAfhending = iNumberOfSubjects;
                else
                    iAfhending = Convert.ToInt32(Regex.Match(sReturn, @"(\d+)$").Groups[1].Value) + 1;

                // A non-zero tilfærsla number from AfhendingarOgTilfærslur always overrides the
                // computed number.
                if (iTilfærslur != 0)
                {
                    iAfhending = iTilfærslur;
                }
                sKóði += "-" + iAfhending.ToString("000");

                // The record's Auðkenni is replaced only on this path; the reuse path above leaves
                // it unchanged.
                Auðkenni = sKóði;



            }


            // For an Afhending record the identifier built from the parts is the final result.
            if (Upplýsingastig == "Afhending") return sKóði;
            //Ef verið er að athuga aðeins afhendingar

            String sEftirnafn;

            // The suffix is the first character of Heiti when Heiti contains a dash with text
            // after it; for example "Jónsson - bréf" gives "J". Otherwise it is the character
            // after "/NN " in OldAuðkenni, and "?" if neither is found.
            if (Upplýsingastig == "Yfirskjalaflokkur")
            {
                //b.4-a) Eftirnafn höfundar stofnframa viðkomandi skjalaflokks.


                //fyrst að sækja eftirnafn úr heiti ef það er
                if (Regex.IsMatch(Heiti, @". *-.+")) sEftirnafn = Regex.Match(Heiti, @"(.).* *-.+").Groups[1].Value;
                else if (Regex.IsMatch(OldAuðkenni, @".+?-.+?-\d+-\d\d\d\d/\d\d (.)")) sEftirnafn = Regex.Match(OldAuðkenni, @".+?-.+?-\d+-\d\d\d\d/\d\d (.)").Groups[1].Value;
                else sEftirnafn = "?";
                // From this level down the result is OldAuðkenni plus a suffix, not the code
                // assembled above.
                sKóði = OldAuðkenni + "-" + sEftirnafn;
            }
            else
                sKóði = OldAuðkenni;

            // Each level returns as soon as its suffix is added, so at most one suffix is appended
            // to OldAuðkenni.
            if (Upplýsingastig == "Yfirskjalaflokkur") return sKóði;
            //Ef verið er að athuga aðeins yfirskjalaflokka

            if (Upplýsingastig == "Skjalaflokkur")
            {
                //b.4.-a) Eftirnafn höfundar í fullri lengd og án íslenska fallendingu nafnsins

                if (Regex.IsMatch(Heiti, @"^.[^ ]* *-")) sEftirnafn = Regex.Match(Heiti, @"^([^ ]*) *-").Groups[1].Value;
                else if (Regex.IsMatch(OldAuðkenni, @".+?-.+?-\d+-\d\d\d\d/\d\d \w([^/]*)")) sEftirnafn = Regex.Match(OldAuðkenni, @".+?-.+?-\d+-\d\d\d\d/\d\d \w([^/]*)").Groups[1].Value;
                else sEftirnafn = "?";
                // The suffix is the leading word of Heiti before a dash ("Jónsson - bréf" gives
                // "Jónsson"). If Heiti has no such word, it comes from OldAuðkenni: the text after
                // the first word character following "/NN ", up to the next '/'. Because the
                // capture starts after that first character, "/01 Jónsson/3" yields "ónsson".
                sKóði = OldAuðkenni + "-" + sEftirnafn;
            }
            else
                sKóði = OldAuðkenni;

            // Skjalaflokkur records stop here; Kassi and deeper levels continue.
            if (Upplýsingastig == "Skjalaflokkur") return sKóði;
            //Ef verið er að athuga aðeins skjalaflokka

            if (Upplýsingastig == "Kassi")
            {
                //b.5.-b.3.-a) Raðtala kassa.      
                if (Regex.IsMatch(OldAuðkenni, @".+?-.+?-\d+-\d\d\d\d/\d\d [^/]+/(\d+)")) iFlokkur = Convert.ToInt32(Regex.Match(OldAuðkenni, @".+?-.+?-\d+-\d\d\d\d/\d\d [^/]+/(\d+)").Groups[1].Value);
                else if (Regex.IsMatch(Heiti, @"^Kassi.*?(\d+)$", RegexOptions.IgnoreCase)) iFlokkur = Convert.ToInt32(Regex.Match(Heiti, @"^Kassi.*?(\d+)$", RegexOptions.IgnoreCase).Groups[1].Value);
                else
                {
                    //þarf að skoða raðtölurnar til að raða þeim
                    String s= MySqlHelper.ExecuteScalar(cTenging.sækjaTengiStreng(),
                        String.Format("SELECT COALESCE(MAX(CAST(substring(`auðkenni`,locate('/',`auðkenni`)+1) AS signed)),0) FROM `skráningar` WHERE `auðkenni` regexp '^{0}'", MySqlHelper.EscapeString(Regex.Replace(sKóði, "\\?", @"[?]")))).ToString();
                    // sKóði equals OldAuðkenni at this point, so this is the highest number
                    // already used under that identifier plus one; COALESCE guarantees at least
                    // "0", giving 1.
                    iFlokkur = Convert.ToInt32(Regex.Match(s, @"(\d+)$").Groups[1].Value) + 1;
                }
                // A box number of 0, read from OldAuðkenni or from Heiti, is raised to 1; the
                // result is padded to four digits, so 7 becomes "0007".
                if (iFlokkur == 0) iFlokkur = 1;
                sKóði = OldAuðkenni + "-" + iFlokkur.ToString("0000");
            }
            else
                sKóði = OldAuðkenni;




            // Kassi records stop here; every other level gets a two-digit sheet number.
            if (Upplýsingastig == "Kassi") return sKóði;
            //Ef verið er að athuga aðeins kassa

            //b.5.-b.3.-b.1.-a) Arkiv – raðnúmer innan arkiv.

            if (Regex.IsMatch(OldAuðkenni, @".+?-.+?-\d+-\d\d\d\d/\d\d [^/]+/\d+ (\d+)")) iRaðnúmer = Convert.ToInt32(Regex.Match(OldAuðkenni, @".+?-.+?-\d+-\d\d\d\d/\d\d [^/]+/\d+ (\d+)").Groups[1].Value);
            else if (Regex.IsMatch(Heiti, @"Örk: *(\d+)")) iRaðnúmer = Convert.ToInt32(Regex.Match(Heiti, @"Örk: *(\d+)").Groups[1].Value);
            else
            {
                //þarf að skoða raðtölurnar til að raða þeim
                String s= MySqlHelper.ExecuteScalar(cTenging.sækjaTengiStreng(),
                    String.Format("SELECT COALESCE(MAX(CAST(substring(`auðkenni`,locate('/',`auðkenni`)+1) AS signed)),0) FROM `skráningar` WHERE `auðkenni` regexp '^{0}'", MySqlHelper.EscapeString(Regex.Replace(sKóði, "\\?", @"[?]")))).ToString();
                // The sheet number comes from the number after the box number in OldAuðkenni, then
                // from "Örk: N" in Heiti, and only then from the database maximum plus one.
                iRaðnúmer = Convert.ToInt32(Regex.Match(s, @"(\d+)$").Groups[1].Value) + 1;
            }
            // 0 is raised to 1 and padded to two digits, so 5 becomes "05"; numbers of 100 or more
            // keep all their digits.
            if (iRaðnúmer == 0) iRaðnúmer = 1;
            sKóði = OldAuðkenni + "-" + iRaðnúmer.ToString("00");

            return sKóði;

        }

         #endregion

         #region "Öll auðkenni"

        /// <summary>
        /// Rewrites auðkenni in every skráningar row whose auðkenni matches the MySQL regular
        /// expression strRegExWhere, replacing the first occurrence of strÚr with strÍ. All three
        /// arguments are escaped before they are placed in the SQL.
        /// </summary>
        public static void AuðkenniBreytaÖllumÍDb(string strRegExWhere, string strÚr, string strÍ)
        {
            using MySqlConnection tengi = new MySqlConnection(cTenging.sækjaTengiStreng());


            tengi.Open();
            using MySqlCommand command = new MySqlCommand("", tengi);
            // LOCATE gives the 1-based position of the first strÚr. LEFT keeps the text before it
            // and SUBSTR resumes after its CHAR_LENGTH characters. For example, with
            // "IS-AB-12-1998-001", strÚr "AB" and strÍ "CD", LOCATE gives 4 and the result is
            // "IS-" + "CD" + "-12-1998-001".
            command.CommandText = String.Format(@"update skráningar set auðkenni = concat( left(auðkenni,locate('{1}', auðkenni)-1), '{2}', substr(auðkenni, locate('{1}', auðkenni)+char_length('{1}'))) where auðkenni regexp '{0}'", MySqlHelper.EscapeString(strRegExWhere), MySqlHelper.EscapeString(strÚr), MySqlHelper.EscapeString(strÍ));
            // A single UPDATE statement changes all matching rows; the number of affected rows
            // that ExecuteNonQuery returns is not used.
            command.ExecuteNonQuery();

            tengi.Close();
            tengi.Dispose();
            command.Dispose();
        }



        #endregion

    }
}
