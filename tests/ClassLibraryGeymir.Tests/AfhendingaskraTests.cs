/*
 * Integration tests of cAfhendingaskra, run against the shared MySQL database. Each test instance
 * inserts its own vörslustofnun and user, logs in as that user, and picks an accession year that
 * no existing row uses. This keeps every row a test creates distinguishable by the unique string e
 * and year ár. Most tests create accessions through Ný, which fills every field and saves under
 * the logged-in user. They then exercise loading, updating, linking to registry entries, deleting,
 * attachments, bankruptcy estates, main/supplement links, search and shelf history, and check the
 * resulting DataTable columns.
 */
using System;
using System.Data;
using System.Linq;
using MySql.Data.MySqlClient;
using Xunit;

namespace ClassLibraryGeymir.Tests
{
    public class AfhendingaskraTests
    {
        /// <summary>
        /// xUnit builds a new class instance for every test, so each test gets a fresh e, ár and
        /// user.
        /// </summary>
        readonly string e = Grunnur.Einkvæmt();
        readonly int ár = ÓnotaðÁr();
        readonly string notandi;

        /// <summary>Hver prófun skráir inn eigin notanda (í eigin vörslustofnun), eins og viðmótið gerir.</summary>
        public AfhendingaskraTests()
        {
            // The user row must exist before logon is called. logon then sets the static
            // cNotandi.VirkurNotandi, whose ID is read on the next lines.
            int v = Grunnur.NýVörslustofnun("A" + e, "Afhendingasafn " + e);
            Grunnur.Scalar("INSERT INTO notendur (id, notendanafn, `lykilorð`, `vörslustofnun`, hlutverk) VALUES (@n, @n, 'lykill', @v, 'Skjalavörður')",
                new MySqlParameter("@n", "a" + e), new MySqlParameter("@v", v));
            new cNotandi().logon("a" + e, "lykill");
            notandi = cNotandi.VirkurNotandi.ID;
        }

        /// <summary>Afhendingaár sem engin afhending né geymsluskrá ber enn.</summary>
        static int ÓnotaðÁr()
        {
            int y;
            // Random.Next's upper bound is exclusive, so y lies in 3000–9998. The loop retries
            // while afhendingaskrá has that year or any skráningar auðkenni contains "-y-". This
            // is what makes sækjaHæstaAfhnrAr(ár) start at 0.
            do y = Random.Shared.Next(3000, 9999);
            while (Convert.ToInt32(Grunnur.Scalar(string.Format("SELECT (SELECT count(*) FROM afhendingaskrá WHERE afhendingaar = {0}) + (SELECT count(*) FROM skráningar WHERE auðkenni LIKE '%-{0}-%')", y))) > 0);
            return y;
        }

        /// <summary>
        /// nr becomes the accession number within year ár. strHeiti defaults to "Safn " + e so that
        /// searches by that title find only this test's accessions.
        /// </summary>
        cAfhendingaskra Ný(int nr, string strHeiti = null)
        {
            cAfhendingaskra a = new cAfhendingaskra();
            a.Afhendingaár = ár; a.Afhendinganúmer = nr; a.Heiti = strHeiti ?? "Safn " + e;
            a.Afhendingaraðili = "Aðili " + e; a.Innihald = "Bréf og bækur " + e; a.FráÁr = "1950"; a.TilÁr = "1970"; a.Hillumetrar = "2,5";
            a.Gerðin = "Pappírsgögn"; a.Tegundin = "Opinber skjöl"; a.VorsuGerd = "Afhending"; a.Adgangur = "Opinn"; a.Staða = "Móttekið";
            a.Vista(notandi);
            return a;
        }

        /// <summary>Geymsluskrá (skráning á stiginu Afhending) sett inn beint; skilar id hennar.</summary>
        int NýSkráning(string strAuðkenni) => Convert.ToInt32(Grunnur.Scalar("INSERT INTO skráningar (auðkenni, heiti, afhendingar_tilfærslur, upplýsingastig) VALUES (@a, @h, '1999', 'Afhending'); SELECT LAST_INSERT_ID()",
            new MySqlParameter("@a", strAuðkenni), new MySqlParameter("@h", "Geymsluskrá " + e)));

        /// <summary>
        /// Returns one column's values as an object array, so a whole column can be compared with
        /// Assert.Equal/Contains in one call.
        /// </summary>
        static object[] Dálkur(DataTable dt, string strDálkur) => dt.AsEnumerable().Select(r => r[strDálkur]).ToArray();

        [Fact]
        public void NýAfhendingVistuðOgSóttEftirIdOgÁriNúmeri()
        {
            // The identifier carries the year and number 001. The test expects this registry entry
            // to appear in Geymsluskrár of accession 1 of year ár.
            string strAuðkenni = "ÍS-ÞÍ-" + e + "-" + ár + "-001";
            NýSkráning(strAuðkenni);
            cAfhendingaskra ný = new cAfhendingaskra();
            // A parameterless instance already exposes the lookup tables. Tegund must list exactly
            // a blank entry followed by the two types, in that order.
            Assert.Equal(new object[] { "", "Opinber skjöl", "Einkaskjöl" }, Dálkur(ný.Tegund, "heiti"));
            Assert.Contains("Pappírsgögn", Dálkur(ný.Gerð, "heiti"));
            Assert.Contains("Afhending", Dálkur(ný.VorsluGerd, "heiti"));

            int id = Ný(1).ID;
            cAfhendingaskra a = new cAfhendingaskra(id);
            // Compares ten properties in one assertion. Hver_skráði must equal the logged-in user
            // passed to Vista.
            Assert.Equal(new object[] { ár, 1, "Safn " + e, "Aðili " + e, "1950", "Pappírsgögn", "Opinber skjöl", "Afhending", "Opinn", notandi },
                new object[] { a.Afhendingaár, a.Afhendinganúmer, a.Heiti, a.Afhendingaraðili, a.FráÁr, a.Gerðin, a.Tegundin, a.VorsuGerd, a.Adgangur, a.Hver_skráði });
            Assert.Equal(new object[] { strAuðkenni, "Geymsluskrá " + e }, a.Geymsluskrár.Rows[0].ItemArray.Take(2));
            // With a matching registry entry present when it is saved, the stored skraext is
            // expected to be "1".
            Assert.Equal("1", cAfhendingaskra.sækjaEinindi(id, "skraext"));

            a = new cAfhendingaskra();
            a.sækjaAfhendingu(ár, 1);
            // Loading by year/number, and the two ID lookups by year/number (one scoped to the
            // user), must all resolve to the same id.
            Assert.Equal(new[] { id, id, id }, new[] { a.ID, cAfhendingaskra.sækjaIDfraAriNr(ár, 1), cAfhendingaskra.sækjaIDfraAriNrInnra(ár, 1, notandi) });
            Assert.Equal("Bréf og bækur " + e, cAfhendingaskra.sækjaAfhendingaSkráningu(id).Rows[0]["innihald"]);

            // The (id, user) constructor is a second loading path. It must yield the same title
            // and linked registry name.
            cAfhendingaskra vefur = new cAfhendingaskra(id, notandi);
            Assert.Equal(new object[] { "Safn " + e, "Geymsluskrá " + e }, new[] { vefur.Heiti, vefur.Geymsluskrár.Rows[0]["heiti"] });

            // afhendingar vistaðar samtímis: hver fær id sinnar eigin færslu
            cAfhendingaskra[] samtímis = Enumerable.Range(2, 40).AsParallel().WithDegreeOfParallelism(8).Select(n => Ný(n)).ToArray();
            Assert.Equal(samtímis.Select(n => n.Afhendinganúmer.ToString()), samtímis.Select(n => cAfhendingaskra.sækjaEinindi(n.ID, "afhendinganr")));
        }

        [Fact]
        public void AfhendingBreyttOgGeymsluskráTengd()
        {
            // ár is unused, so the highest number starts at 0. After accessions 1 and 2 are saved
            // it becomes 2.
            Assert.Equal(0, cAfhendingaskra.sækjaHæstaAfhnrAr(ár));
            cAfhendingaskra a = Ný(1);
            Ný(2);
            Assert.Equal(2, cAfhendingaskra.sækjaHæstaAfhnrAr(ár));
            Assert.False(cAfhendingaskra.geymsluSkraTil(a.ID, notandi));

            // An old registration date is written first, so the later Vista can be shown to keep
            // Dags_skráð and to set Dags_breytt after it.
            Grunnur.Q("UPDATE afhendingaskrá SET dags_skrað = '2001-02-03' WHERE ID = @p0", a.ID);   // skráð fyrir löngu
            a = new cAfhendingaskra(a.ID);
            a.Innihald = "Breytt " + e;
            a.Vista(notandi);
            cAfhendingaskra.merkjaYfirlesid(1, a.ID);
            cAfhendingaskra.uppfæraHeitiAfhendingar(a.ID, "Nýtt heiti " + e);
            // Linking by year 1 and the identifier prefix is what makes geymsluSkraTil true and
            // skraext "1" in the checks below.
            cAfhendingaskra.uppfæraAfhendingVegnaGeymsluskráar(ár, 1, "ÍS-ÞÍ-" + e);
            cAfhendingaskra b = new cAfhendingaskra();
            b.sækjaAfhendingu(a.ID);
            Assert.Equal(new object[] { "Breytt " + e, "Nýtt heiti " + e, true, "1" }, new object[] { b.Innihald, b.Heiti, b.Yfirlesid, cAfhendingaskra.sækjaEinindi(a.ID, "skraext") });
            Assert.Equal((new DateTime(2001, 2, 3), notandi, true), (b.Dags_skráð, b.Hver_breytti, b.Dags_breytt > b.Dags_skráð));
            Assert.True(cAfhendingaskra.geymsluSkraTil(a.ID, notandi));

            // Resets skraext to "0" without touching the rest of the accession.
            cAfhendingaskra.merkjaEnginSkra(a.ID);
            Assert.Equal("0", cAfhendingaskra.sækjaEinindi(a.ID, "skraext"));
        }

        [Fact]
        public void AfhendingEyttMeðTengslum()
        {
            // Gives accession a an attachment, a link to v, a shelf row and, through accession 2,
            // a registry link to v. Deleting a must therefore clear rows in several tables.
            cAfhendingaskra a = Ný(1), v = Ný(2);
            a.VistaFylgiskjol(notandi, "skjal.pdf", "/skjol/skjal.pdf");
            cAfhendingaskra.VistaTengsl(a.ID, v.ID, "Viðbót", "Aðal");
            Grunnur.Scalar(string.Format("INSERT INTO afhendingar_staðsetningar (afhending, staðsetning, heiti) VALUES ({0}, 0, 'X')", a.ID));
            cAfhendingaskra.uppfæraAfhendingVegnaGeymsluskráar(ár, 2, "ÍS-ÞÍ-" + e);

            Assert.True(cAfhendingaskra.eyðaAfhending(a.ID));
            // Each entry becomes "SELECT count(*) FROM table WHERE column = id". MySQL returns
            // count(*) as a 64-bit integer, hence 0L.
            foreach (string t in new[] { "afhendingaskrá WHERE ID", "afhendingar_fylgiskjol WHERE afhending", "afhendingar_staðsetningar WHERE afhending", "afhendingar_tengsl WHERE ID" })
                Assert.Equal(0L, Grunnur.Scalar(string.Format("SELECT count(*) FROM {0} = {1}", t, a.ID)));

            // Moves v's registry link to a new identifier, then removes it through both the
            // link-by-identifier delete and the delete-by-identifier overload. Afterwards v has no
            // registry and skraext is "0".
            cAfhendingaskra.uppfæraAfhendingVegnaGeymsluskráar(ár, 2, "ÍS-ÞÍ-" + e + "-2");
            Assert.True(cAfhendingaskra.eyðaTengslumSkraningar("ÍS-ÞÍ-" + e + "-2"));
            cAfhendingaskra.eyðaAfhending("ÍS-ÞÍ-" + e);
            Assert.False(cAfhendingaskra.geymsluSkraTil(v.ID, notandi));
            Assert.Equal("0", cAfhendingaskra.sækjaEinindi(v.ID, "skraext"));
        }

        [Fact]
        public void Fylgiskjöl()
        {
            cAfhendingaskra a = Ný(1);
            a.VistaFylgiskjol(notandi, "a.pdf", "/s/a.pdf");
            a.VistaFylgiskjol(notandi, "b.pdf", "/s/b.pdf");
            // Attachment order is not guaranteed, so the names are sorted before comparing.
            Assert.Equal(new object[] { "a.pdf", "b.pdf" }, Dálkur(new cAfhendingaskra(a.ID).Fylgiskjol, "fylgiskjal").OrderBy(s => s));
            // The web variant names its columns skra and slod. The row filter picks the first
            // file's path.
            Assert.Equal("/s/a.pdf", cAfhendingaskra.sækjaFylgiskjölVefur(a.ID, notandi).Select("skra = 'a.pdf'")[0]["slod"]);

            cAfhendingaskra.eyðaFylgiskjali(a.ID, "a.pdf");
            Assert.Equal(new object[] { "b.pdf" }, Dálkur(cAfhendingaskra.sækjaFylgiskjöl(a.ID), "skra"));
            // Calling eyðaFylgiskjali without a file name removes every remaining attachment and
            // returns true.
            Assert.True(cAfhendingaskra.eyðaFylgiskjali(a.ID));
            Assert.Empty(cAfhendingaskra.sækjaFylgiskjöl(a.ID).Rows);
        }

        [Fact]
        public void Þrotabú()
        {
            cAfhendingaskra a = Ný(1);
            int iAllt = cAfhendingaskra.fjoldiThrotabua();
            cAfhendingaskra.VistaGjaldþrot(notandi, a.ID, "Þrotabú Jóns " + e, new DateTime(2001, 2, 3), 1.5);
            cAfhendingaskra.VistaGjaldþrot(notandi, a.ID, "Þrotabú Gunnu " + e, new DateTime(2002, 2, 3), 0.5);
            cAfhendingaskra.VistaGjaldþrot(notandi, 0, "Engin afhending " + e, DateTime.Now, 1);   // án afhendingar: ekkert vistað

            Assert.Equal(2, cAfhendingaskra.fjoldiThrotabua(a.ID));
            Assert.Equal(iAllt + 2, cAfhendingaskra.fjoldiThrotabua());
            // Rows are found by name prefix. The closing date and hillumetrar come back exactly as
            // passed.
            DataRow dr = new cAfhendingaskra(a.ID).Þrottabú.Select("heiti like 'Þrotabú Jóns%'")[0];
            Assert.Equal(new object[] { new DateTime(2001, 2, 3), 1.5 }, new[] { dr["skiptalok"], dr["hillumetrar"] });
            Assert.Equal(2, cAfhendingaskra.sækjaÞrottabúVefur(a.ID, notandi).Rows.Count);

            cAfhendingaskra.eyðaÞrotabúumFráAfhendingu(a.ID);
            Assert.Empty(cAfhendingaskra.sækjaÞrottabú(a.ID).Rows);
        }

        [Fact]
        public void AðalskráOgViðbót()
        {
            cAfhendingaskra aðal = Ný(1, "Aðalsafn " + e), viðbót = Ný(2, "Viðbót " + e);
            // Links aðal as main register and viðbót as its supplement, storing each one's title.
            cAfhendingaskra.VistaTengsl(aðal.ID, viðbót.ID, viðbót.Heiti, aðal.Heiti);

            Assert.Equal(viðbót.ID, new cAfhendingaskra(aðal.ID).Vidbaetur.Rows[0]["vidbot"]);
            Assert.Equal("Aðalsafn " + e, new cAfhendingaskra(viðbót.ID).Adalskra.Rows[0]["nafn"]);
            // While linked, the supplement is excluded from the unique local list. After unlinking
            // (404) it appears in the user's unique list.
            Assert.DoesNotContain(viðbót.ID, Dálkur(cAfhendingaskra.sækjaAllarAfhendingarEinkvæmtLocalt(), "ID").Select(Convert.ToInt32));

            cAfhendingaskra.eyðaTengslum(aðal.ID, viðbót.ID);
            Assert.Empty(cAfhendingaskra.sækjaAdalskra(viðbót.ID).Rows);
            Assert.Contains(viðbót.ID, Dálkur(cAfhendingaskra.sækjaAllarAfhendingarEinkvæmt(notandi), "ID").Select(Convert.ToInt32));

            cAfhendingaskra.VistaTengsl(aðal.ID, viðbót.ID, viðbót.Heiti, aðal.Heiti);
            // The one-argument overload removes the link by the supplement's id alone.
            Assert.True(cAfhendingaskra.eyðaTengslum(viðbót.ID));
            Assert.Empty(cAfhendingaskra.sækjaVidbaetur(aðal.ID).Rows);
        }

        [Fact]
        public void LeitAðAfhendingumMeðMörgumSkilyrðum()
        {
            int id = Ný(1).ID;
            Ný(2, "Safn " + e + " annað");
            // Only the first accession is marked read. Both titles match "Safn " + e, so the
            // "yfirlesid" filter below is what leaves a single row.
            cAfhendingaskra.merkjaYfirlesid(1, id);

            DataTable dt = cAfhendingaskra.leitaAfhendingum(notandi, "Safn " + e, ár.ToString(), new[] { "Opinber skjöl", null, "Einkaskjöl" }, new[] { "Pappírsgögn" }, new[] { "Móttekið" },
                0, "bækur", "1", "Aðili", "1900", "1980", "með", "yfirlesid", "án");
            Assert.Equal(new object[] { id }, Dálkur(dt, "ID"));
            // Both accessions are Pappírsgögn, so filtering on "Rafræn gögn" returns nothing.
            Assert.Empty(cAfhendingaskra.leitaAfhendingum(notandi, "Safn " + e, "", new string[0], new[] { "Rafræn gögn" }, new string[0], 0, "", "", "", "", "", "", "", "").Rows);
            // With every filter empty except 1975 in the twelfth argument, both accessions
            // (1950–1970) remain.
            Assert.Equal(2, cAfhendingaskra.leitaAfhendingum(notandi, "Safn " + e, "", new string[0], new string[0], new string[0], 0, "", "", "", "", "1975", "", "", "").Rows.Count);

            Assert.Equal(2, cAfhendingaskra.sækjaAllarAfhendingarEftirHeitiTilGeymslaArtal(notandi, "Safn " + e, 0, ár.ToString()).Rows.Count);
            Assert.Single(cAfhendingaskra.sækjaAfhendingarEftirHeiti(notandi, e + " annað", 10).Rows);
            Assert.Contains("Aðili " + e, Dálkur(cAfhendingaskra.sækjaAfhendingarAdilaEftirHeitiInnra(e, notandi, 5), "afhendingaradili"));
            Assert.Contains("Safn " + e, Dálkur(cAfhendingaskra.sækjaOllHeitiSafna(), "heiti"));
            Assert.Contains(id, Dálkur(cAfhendingaskra.sækjaAllarAfhendingar(notandi), "ID"));
        }

        [Fact]
        public void BrettanúmerOgStaðsetningasaga()
        {
            cAfhendingaskra a = Ný(1);
            // Four space-separated parts made unique per test by the first four characters of e,
            // upper-cased. The cStaðsetning constructor takes the shelf from this string.
            string strHilla = "9 A" + e.Substring(0, 4).ToUpper() + " 12 3";
            cStaðsetning s = new cStaðsetning(strHilla);
            s.Vista(notandi);
            s = new cStaðsetning(strHilla);
            s.Skráning_AddAfhending(a.ID, strHilla);
            // geymsluskrá afhendingarinnar á sömu hillu
            int iSkráning = NýSkráning("ÍS-ÞÍ-" + e);
            cAfhendingaskra.uppfæraAfhendingVegnaGeymsluskráar(ár, 1, "ÍS-ÞÍ-" + e);
            s.Skráning_Add(iSkráning);

            // The pallet number B17 is stored per accession and shelf. It is then expected in
            // sækjaBrettaNumer, as a suffix of the shelf's Sofn text and as the second column of
            // Staðsetningar.
            cAfhendingaskra.uppfæraAfhendinguVegnaBrettaNumers(a.ID, "B17", strHilla);
            Assert.Equal("B17", cAfhendingaskra.sækjaBrettaNumer(strHilla, a.ID));
            Assert.EndsWith(" [ Brettanúmer: B17]", new cStaðsetning(strHilla).Sofn);
            cAfhendingaskra b = new cAfhendingaskra(a.ID);
            Assert.Equal(new object[] { strHilla, "B17" }, b.Staðsetningar.Rows[0].ItemArray.Take(2));
            Assert.Equal(strHilla, cAfhendingaskra.sækjaVirkaStaðsetningu(a.ID));
            Assert.Equal(strHilla, new cAfhendingaskra(a.ID, notandi).Staðsetningar.Rows[0]["staðsetning"]);
            // leitin sýnir staðsetningu geymsluskrárinnar þegar afhendingin hefur geymsluskrá
            Assert.Equal(strHilla, cAfhendingaskra.leitaAfhendingum(notandi, "Safn " + e, "", new string[0], new string[0], new string[0], 1, "", "", "", "", "", "", "", "með").Rows[0]["Staðsetning"]);

            // After removal the active list is empty, but the inactive list keeps B17. The history
            // has two rows: "title year/number" for the accession and "title 1999 [Safn byrjar]"
            // for the registry entry, both by the same user.
            s.Skráning_DelAfhending(a.ID);
            Assert.Empty(b.sækjaStaðsetningar(a.ID).Rows);
            Assert.Equal("B17", b.sækjaStaðsetningarOvirkt(a.ID).Rows[0]["Brettanúmer"]);
            DataTable saga = cAfhendingaskra.sækjaStaðsetningarSögu(a.ID);
            Assert.Equal(new object[] { "Safn " + e + " " + ár + "/1", "Geymsluskrá " + e + " 1999 [Safn byrjar]" }, Dálkur(saga, "safn"));
            Assert.Equal(new object[] { notandi, notandi }, Dálkur(saga, "hver_skráði"));
            Assert.True(cAfhendingaskra.eyðaStaðsetningu(a.ID));
        }

        [Fact]
        public void VantarSkráMeðHillunniSkiptÍFjóraHluta()
        {
            string strStaða = "Óafgreitt " + e;
            // The shelf text "5 B 07 4" is split into the columns hús, herbergi, stæða and hilla2,
            // and 42 goes to hillaID. The unique status string lets sækjaVantarSkra find exactly
            // this row.
            cAfhendingaskra.skraAfhendingVantar(notandi, "Safn " + e, "5 B 07 4", 42, "Finnst ekki", strStaða);
            DataRow dr = cAfhendingaskra.sækjaVantarSkra(notandi, strStaða).Rows.Cast<DataRow>().Single();
            Assert.Equal(new object[] { "5", "B", "07", "4", 42, notandi, "Finnst ekki", "Safn " + e },
                new[] { dr["hús"], dr["herbergi"], dr["stæða"], dr["hilla2"], dr["hillaID"], dr["skrað_af"], dr["athugasemd"], dr["heiti"] });
        }
    }
}
