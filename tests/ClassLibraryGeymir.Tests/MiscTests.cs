/*
 * Runs the static helpers of cMisc, cMySqlNow and cTengingMySQL against a live MariaDB/MySQL
 * database reached through Grunnur. Each database test creates a scratch table with a unique name,
 * works on it through the helper under test, and drops the table and deletes its temporary files
 * in a finally block, so a failed assertion leaves nothing behind. Several tests read
 * Grunnur.OpnarTengingar() before and after the helper calls to assert that the helpers leave no
 * connection open. Table contents are read back through Raðir, which sorts the values so the
 * assertions don't depend on row order.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using Xunit;

namespace ClassLibraryGeymir.Tests
{
    public class MiscTests
    {
        /// <summary>Skrá sem MariaDB-þjónninn (notandinn mysql) getur lesið.</summary>
        static string SkráFyrirÞjón(string strTexti)
        {
            // A unique suffix keeps tests that run in parallel from writing to the same file.
            string strSlóð = "/tmp/profun_" + Grunnur.Einkvæmt() + ".txt";
            File.WriteAllText(strSlóð, strTexti);
            // Read access for group and others lets the server process, which runs as another
            // user, open the file; File.SetUnixFileMode throws PlatformNotSupportedException on
            // Windows.
            File.SetUnixFileMode(strSlóð, UnixFileMode.UserRead | UnixFileMode.UserWrite | UnixFileMode.GroupRead | UnixFileMode.OtherRead);
            return strSlóð;
        }

        /// <summary>
        /// Reads every row of the table, turns one column into strings and sorts them ordinally by
        /// UTF-16 code unit, so "annað safn" (0x61) comes before "Ása" (0xC1), which comes before
        /// "Þórður" (0xDE), whatever the culture.
        /// </summary>
        static string[] Raðir(string strTafla, string strDálkur) =>
            cMisc.sækjaAllarSkraningar(strTafla).Rows.Cast<DataRow>().Select(r => r[strDálkur].ToString()).OrderBy(s => s, StringComparer.Ordinal).ToArray();

        [Fact]
        public void TaflaHlaðinÚrSkrá()
        {
            string strTafla = "profun_" + Grunnur.Einkvæmt();
            Grunnur.Scalar($"CREATE TABLE {strTafla} (auðkenni VARCHAR(50), heiti VARCHAR(50))");
            // Records end with '#' and fields are split by '|'; both records carry the IS-XY
            // prefix that is passed to the loaders.
            string strSlóð = SkráFyrirÞjón("IS-XY-1|Þórður#IS-XY-2|Ása#");
            try
            {
                // One stale row shares the IS-XY prefix and one belongs to another prefix, so the
                // final assertion shows that only rows with the loaded prefix are replaced.
                Grunnur.Scalar($"INSERT INTO {strTafla} VALUES ('IS-XY-9', 'úrelt'), ('IS-ZZ-1', 'annað safn')");
                int iTengingar = Grunnur.OpnarTengingar();
                Assert.Equal(2, cMisc.bulkLoad(strSlóð, "IS-XY", strTafla));
                // The second load also returns 2, and the final contents hold no duplicates, so
                // each load replaces the earlier rows with that prefix.
                Assert.Equal(2, cMisc.bulkLoadYtri(strSlóð, "IS-XY", strTafla));
                Assert.Equal(iTengingar, Grunnur.OpnarTengingar());
                Assert.Equal(new[] { "annað safn", "Ása", "Þórður" }, Raðir(strTafla, "heiti"));
            }
            finally { File.Delete(strSlóð); Grunnur.Scalar($"DROP TABLE {strTafla}"); }
        }

        [Fact]
        public void StórTaflaHlaðinÍSíðum()
        {
            string strTafla = "profun_" + Grunnur.Einkvæmt();
            Grunnur.Scalar($"CREATE TABLE {strTafla} (id INT, heiti VARCHAR(50))");
            // Each page is tab-separated and newline-terminated; page 0 holds two rows and page 1
            // holds one.
            string strSíða0 = SkráFyrirÞjón("10\tÞórður\n11\tÁsa\n"), strSíða1 = SkráFyrirÞjón("12\tÆgir\n");
            try
            {
                Grunnur.Scalar($"INSERT INTO {strTafla} VALUES (1, 'úrelt')");
                int iTengingar = Grunnur.OpnarTengingar();
                Assert.Equal(2, cMisc.bulkLoadKyndillStort(strSíða0, strTafla, "id", 0, false));
                Assert.Equal(1, cMisc.bulkLoadKyndillStort(strSíða1, strTafla, "id", 1, true));
                // The stale id 1 is gone and page 1 was added after page 0; the ids sort as
                // strings, which here matches numeric order.
                Assert.Equal(new[] { "10", "11", "12" }, Raðir(strTafla, "id"));
                // The plain loader given page 1 alone leaves only id 12, so it replaces the whole
                // table.
                Assert.Equal(1, cMisc.bulkLoadKyndill(strSíða1, strTafla, "id"));
                Assert.Equal(iTengingar, Grunnur.OpnarTengingar());
                Assert.Equal(new[] { "12" }, Raðir(strTafla, "id"));
            }
            finally { File.Delete(strSíða0); File.Delete(strSíða1); Grunnur.Scalar($"DROP TABLE {strTafla}"); }
        }

        [Fact]
        public void StaðbundinTaflaUppfærðÚrÚtflutningi()
        {
            string strTafla = "profun_" + Grunnur.Einkvæmt();
            // INTO OUTFILE 'c://geymir/skra.sql' lendir í gagnamöppu þjónsins; kallandinn eyðir eldri skrá (sama vél)
            string strSkrá = Path.Combine(Grunnur.Scalar("SELECT @@datadir").ToString(), "c:/geymir/skra.sql");
            Grunnur.Scalar($"CREATE TABLE {strTafla} (id INT, heiti VARCHAR(50))");
            try
            {
                Grunnur.Scalar($"INSERT INTO {strTafla} VALUES (1, 'Þórður'), (2, 'Ása')");
                // MySQL refuses to write INTO OUTFILE over an existing file, so any leftover
                // export is removed first.
                File.Delete(strSkrá);
                // An empty string means the export succeeded.
                Assert.Equal("", cMisc.skrifaOutFile(strTafla));
                // This row is added after the export, so the restore must remove it; rows 1 and 2
                // are all that should remain.
                Grunnur.Scalar($"INSERT INTO {strTafla} VALUES (3, 'úrelt')");

                Assert.Equal("", cMisc.localGrunnurUppfaera(strSkrá, strTafla, 2));
                Assert.Equal(new[] { "Ása", "Þórður" }, Raðir(strTafla, "heiti"));
                Assert.Contains(strTafla, cMisc.sækjaTöflur().Rows.Cast<DataRow>().Select(r => r[0].ToString()));
            }
            finally { File.Delete(strSkrá); Grunnur.Scalar($"DROP TABLE {strTafla}"); }
        }

        [Fact]
        public void ChecksumaOgUppfærslutímiSkráð()
        {
            cMisc.skraUppfærsluTima();
            DateTime dNú = Convert.ToDateTime(Grunnur.Scalar("SELECT NOW()"));
            // The bound comes from the server's NOW() and not the local clock, so the five-second
            // window is not thrown off by clock skew between the machines.
            Assert.InRange(DateTime.Parse(cMisc.dagsUppfært()), dNú.AddSeconds(-5), dNú);

            string strChecksum = cMisc.sækjaChecksumuLocalt("dags_uppfærslu").Rows[0]["Checksum"].ToString();
            // The local and remote checksum queries must agree on the same table before the value
            // is stored and read back.
            Assert.Equal(strChecksum, cMisc.sækjaChecksumu("dags_uppfærslu").Rows[0]["Checksum"].ToString());
            int iTengingar = Grunnur.OpnarTengingar();
            cMisc.skrChecksum("dags_uppfærslu", strChecksum);
            Assert.Equal(iTengingar, Grunnur.OpnarTengingar());
            Assert.Equal(strChecksum, cMisc.sækjaLocalChecksumuSkrada("dags_uppfærslu"));
        }

        [Fact]
        public void TextaföllÁÍslenskuTexta()
        {
            // Lowercase accented letters are folded and æ becomes "ae", while the expected result
            // keeps the capital Ó unchanged.
            Assert.Equal("Jon Saemundsson i Ólafsvik", cMisc.takaUtBroddstafi("Jón Sæmundsson í Ólafsvík"));
            // Spaces and the hyphen become underscores, Þ becomes "TH" and Æ becomes "AE", on top
            // of the accent folding.
            Assert.Equal("Lili_Gaskuli_Lyski_THorsmork_AEgir_Dalvik", cMisc.geraUtlenskt("Lili Gaskúli Lýski-Þórsmork Ægir Dalvík"));
            // Both years give "start-end", an empty end gives the start alone, and the pair
            // "3000","0" gives an empty string.
            Assert.Equal("1901-1950", cMisc.geraTímabil("1901", "1950"));
            Assert.Equal("1901", cMisc.geraTímabil("1901", ""));
            Assert.Equal("", cMisc.geraTímabil("3000", "0"));
            // Each part is trimmed before being joined with "\n"; a blank first part adds no
            // leading newline.
            Assert.Equal("Fyrsta lína\nÖnnur lína", cMisc.strAddLine(" Fyrsta lína ", "Önnur lína "));
            Assert.Equal("Önnur lína", cMisc.strAddLine("  ", "Önnur lína"));
            // Only the first five hyphen-separated parts are kept.
            Assert.Equal("IS-HSk-A-1-2", cMisc.SækjaSafnAuðkenni("IS-HSk-A-1-2-3-4"));
            Assert.Equal("Þýðing í boði", cMisc.convertCharsMacToWin("¹‡›ing í boði"));
        }

        [Fact]
        public void EnumGildiDálks()
        {
            // The enum values come back in declaration order in a column named "heiti".
            DataTable dt = cMisc.sækjaEnum("skráningar", "upplýsingastig");
            Assert.Equal(new[] { "Afhending", "Yfirskjalaflokkur", "Skjalaflokkur", "Kassi", "Örk", "Skjal" },
                dt.Rows.Cast<DataRow>().Select(r => r["heiti"].ToString()));
        }

        [Fact]
        public void KlukkaÞjónsins()
        {
            cMySqlNow.setTime();
            DateTime dÞjónn = Convert.ToDateTime(Grunnur.Scalar("SELECT NOW()"));
            // getTime must return the server clock captured by setTime, within two seconds of a
            // fresh NOW().
            Assert.InRange(cMySqlNow.getTime(), dÞjónn.AddSeconds(-2), dÞjónn.AddSeconds(2));
        }

        [Fact]
        public void OdbcKeyrirOgLes()
        {
            string strTafla = "profun_" + Grunnur.Einkvæmt();
            cTengingMySQL t = new cTengingMySQL();
            // The table is created through t and filled through s, so both connections must reach
            // the same database.
            cTengingMySQL s = new cTengingMySQL("DRIVER={MySQL ODBC 3.51 Driver}; server=127.0.0.1;port=3306;uid=geymir;pwd=geymir;database=domabaekur; OPTION=3");
            t.ExecuteSQL($"CREATE TABLE {strTafla} (id INT, heiti VARCHAR(50), virk TINYINT)");
            try
            {
                s.ExecuteSQL($"INSERT INTO {strTafla} VALUES (7, 'Bók', 1), (8, 'Blað', 0)");
                DataTable dt = t.LoadDataTable($"SELECT * FROM {strTafla} ORDER BY id", strTafla);
                Assert.Equal(strTafla, dt.TableName);
                // The TINYINT column reads back as 1 or 0 in the joined row text.
                Assert.Equal(new[] { "7 Bók 1", "8 Blað 0" }, dt.Rows.Cast<DataRow>().Select(r => string.Join(" ", r.ItemArray)));
                Assert.Equal(8, s.LoadInt($"SELECT MAX(id) FROM {strTafla}"));
                Assert.Equal("Blað", t.LoadString($"SELECT heiti FROM {strTafla} WHERE id = 8"));
                Assert.True(s.LoadBoolean($"SELECT virk FROM {strTafla} WHERE id = 7"));
                Assert.False(t.LoadBoolean($"SELECT virk FROM {strTafla} WHERE id = 8"));
                // No row has id 9, and that empty result reads as false.
                Assert.False(t.LoadBoolean($"SELECT virk FROM {strTafla} WHERE id = 9"));
            }
            finally { t.ExecuteSQL($"DROP TABLE {strTafla}"); }
        }
    }
}
