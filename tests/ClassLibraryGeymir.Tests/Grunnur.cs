using System;
using System.IO;
using System.Linq;
using MySql.Data.MySqlClient;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ClassLibraryGeymir.Tests
{
    /// <summary>Sameiginleg gögn prófananna: hver prófun býr til sín eigin gögn í sameiginlega grunninum.</summary>
    static class Grunnur
    {
        /// <summary>
        /// Allow user variables lets statements use @ names that are not passed as parameters.
        /// </summary>
        public const string Tengistrengur = "server=localhost;user id=geymir;Password=geymir;database=geymsluskrá;allow user variables=True;character set=utf8";

        /// <summary>Einkvæmur strengur, svo að prófanir rekist ekki á eldri gögn.</summary>
        public static string Einkvæmt() => Guid.NewGuid().ToString("N").Substring(0, 8);

        /// <summary>Tölulegt auðkenni skjalamyndara úr einkvæmum streng. cSkjalamyndari.Vista reiknar næsta auðkenni sem max+1 yfir textadálk;
        /// "0000" fremst heldur þessum auðkennum neðan við þau sem Vista býr til, og sjö stafa talan langt neðan við 9999999,
        /// þar sem max+1 yfir texta fer að skila sama auðkenni aftur (10000000 raðast á undan 9999999).</summary>
        public static string AuðkenniSkjalamyndara(string u) => "0000" + (Convert.ToInt32(u.Substring(0, 6), 16) % 900000 + 1000000);

        /// <summary>TCP-tengingar þessa ferlis við MariaDB (3306) og þjóðskrá (14330) sem enn eru opnar þegar tengipottar eru tæmdir: tengingar sem var ekki lokað.</summary>
        public static int OpnarTengingar()
        {
            // Clearing both pools closes idle pooled sockets, so only connections still held open
            // are counted.
            MySqlConnection.ClearAllPools();
            System.Data.SqlClient.SqlConnection.ClearAllPools();
            // Collects the socket inodes this process holds, as "socket:[inode]" link targets.
            var sökklar = new DirectoryInfo("/proc/self/fd").GetFiles().Select(f => f.LinkTarget).ToHashSet();
            // Fields are space-padded, so empty entries are dropped. c[2] is the remote
            // "address:port" in hex, c[3] "01" is ESTABLISHED, c[9] is the inode. 0CEA = 3306 and
            // 37FA = 14330.
            return File.ReadLines("/proc/net/tcp").Concat(File.ReadLines("/proc/net/tcp6")).Select(l => l.Split(' ', StringSplitOptions.RemoveEmptyEntries))
                .Count(c => c[3] == "01" && (c[2].EndsWith(":0CEA") || c[2].EndsWith(":37FA")) && sökklar.Contains("socket:[" + c[9] + "]"));
        }

        /// <summary>
        /// Each call opens its own connection from the connection string.
        /// </summary>
        public static object Scalar(string sql, params MySqlParameter[] p) => MySqlHelper.ExecuteScalar(Tengistrengur, sql, p);

        /// <summary>SQL með gildunum @p0, @p1, …</summary>
        public static object Q(string sql, params object[] gildi) => Scalar(sql, gildi.Select((g, i) => new MySqlParameter("@p" + i, g)).ToArray());

        /// <summary>INSERT með gildunum @p0, @p1, …; skilar nýja id-inu.</summary>
        public static int Setja(string sql, params object[] gildi) => Convert.ToInt32(Q(sql + "; SELECT LAST_INSERT_ID();", gildi));

        /// <summary>Vörslustofnun með gefnu auðkenni; skilar id hennar.</summary>
        public static int NýVörslustofnun(string strAuðkenni, string strHeiti = "Prófunarsafn")
        {
            int id = Convert.ToInt32(Scalar("INSERT INTO `vörslustofnanir` (`auðkenni`, `opinbert_heiti`) VALUES (@a, @h); SELECT LAST_INSERT_ID();",
                new MySqlParameter("@a", strAuðkenni), new MySqlParameter("@h", strHeiti)));
            return id;
        }
    }
}
