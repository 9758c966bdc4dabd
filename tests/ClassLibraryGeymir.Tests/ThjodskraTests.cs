/*
 * Checks the national-registry lookups against rows that the test inserts itself. It inserts one
 * place and three registry rows, two marked 'E' and one 'F', under a fresh name prefix. It then
 * queries them through the cNotandi lookups and checks the address, the place name, filtering by
 * type and by name prefix, and the connection count. The finally block always removes the three
 * rows, even when an assertion fails.
 */
using System;
using System.Data;
using System.Linq;
using MySql.Data.MySqlClient;
using Xunit;

namespace ClassLibraryGeymir.Tests
{
    /// <summary>Uppflettingar í þjóðskrá, í gegnum staðgengil SQL Server þjóðskrár (stubs/thjodskra).</summary>
    public class ThjodskraTests
    {
        /// <summary>
        /// Appends "9" to a random nine-digit number, so 123456789 becomes "1234567899"; the upper
        /// bound of Next is exclusive.
        /// </summary>
        static string NýKennitala() => new Random().Next(100000000, 999999999).ToString() + "9";

        [Fact]
        public void EinstaklingarOgFyrirtækiSóttÚrÞjóðskrá()
        {
            string strNafn = "Þjóðprófun" + Grunnur.Einkvæmt();
            string ktJón = NýKennitala(), ktÁsa = NýKennitala(), ktFyrirtæki = NýKennitala();
            // INSERT IGNORE lets reruns pass, because the cleanup never deletes place '998'.
            string sql = "INSERT IGNORE INTO AMFIL2.AM0005P VALUES ('998', 'Prófunarstaður');" +
                "INSERT INTO AMFIL2.TJODARSYN VALUES (@k1, @n1, 'Aðalgata 1', '998', 'E'), (@k2, @n2, 'Bakkavegur 2', '998', 'E'), (@k3, @n3, 'Iðnbraut 3', '998', 'F');";
            Grunnur.Scalar(sql, new MySqlParameter("@k1", ktJón), new MySqlParameter("@n1", strNafn + " Jón"),
                new MySqlParameter("@k2", ktÁsa), new MySqlParameter("@n2", strNafn + " Ása"),
                new MySqlParameter("@k3", ktFyrirtæki), new MySqlParameter("@n3", strNafn + " ehf."));
            try
            {
                using (var cn = cTenging.tengingThjodskra()) { cn.Open(); Assert.Equal("AMFIL2", cn.Database); }

                // Compared at the end to show that the lookups leave no extra connection open.
                int iTengingar = Grunnur.OpnarTengingar();
                DataTable dt = cNotandi.thodSkraEinstaklingur(ktJón);
                Assert.Equal(strNafn + " Jón", dt.Rows[0]["nafn"]);
                Assert.Equal("Aðalgata 1", dt.Rows[0]["heimilisfang"]);
                Assert.Equal("Prófunarstaður", dt.Rows[0]["stadur"]);
                // The 'F' row is expected to be excluded from individual lookups.
                Assert.Equal(0, cNotandi.thodSkraEinstaklingur(ktFyrirtæki).Rows.Count);
                // An unknown kennitala yields an empty table rather than an error.
                Assert.Equal(0, cNotandi.thodSkraEinstaklingur("0000000000").Rows.Count);

                Assert.Equal("Iðnbraut 3", cNotandi.thodSkraFyrirTaeki(ktFyrirtæki).Rows[0]["heimilisfang"]);
                Assert.Contains(ktFyrirtæki, cNotandi.thodskraOllFyrirtaeki().AsEnumerable().Select(r => r["kennitala"].ToString()));
                // The name filter must return only the company, not the two individuals who share
                // the prefix.
                Assert.Equal(new[] { ktFyrirtæki }, cNotandi.thodskraOllFyrirTaeki(strNafn).AsEnumerable().Select(r => r["kennitala"].ToString()));

                // The kennitölur are random, so the expected order Ása before Jón must come from
                // sorting by name.
                Assert.Equal(new[] { ktÁsa, ktJón }, cNotandi.thodskraAllaEinstaklinga(strNafn).AsEnumerable().Select(r => r["kennitala"].ToString()));
                var allir = cNotandi.thodskraAllaEinstaklinga().AsEnumerable().Select(r => r["kennitala"].ToString()).ToList();
                Assert.Contains(ktJón, allir);
                Assert.DoesNotContain(ktFyrirtæki, allir);
                Assert.Equal(iTengingar, Grunnur.OpnarTengingar());
            }
            finally
            {
                Grunnur.Scalar("DELETE FROM AMFIL2.TJODARSYN WHERE ATKENN IN (@k1, @k2, @k3)",
                    new MySqlParameter("@k1", ktJón), new MySqlParameter("@k2", ktÁsa), new MySqlParameter("@k3", ktFyrirtæki));
            }
        }
    }
}
