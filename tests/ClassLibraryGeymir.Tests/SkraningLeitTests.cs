/*
 * Tests cSkráning's searches, status marks, moves to another institution or creator, date spans,
 * archivists' notes and image-link rewriting against the database. The nested Stigveldi builds a
 * fresh institution and creator and a six-level chain from delivery down to a single document.
 * Each level is created with Nýskrá, given an identifier derived from its parent by
 * AuðkenniBúaTil, and saved. Tests call the static methods and then read single columns back
 * through sækjaEinindi to see what changed.
 */
using System;
using System.Data;
using System.Linq;
using MySql.Data.MySqlClient;
using Xunit;

namespace ClassLibraryGeymir.Tests
{
    /// <summary>Leit, merkingar, flutningur, tímabil og athugasemdir skjalavarða í cSkráning.</summary>
    public class SkraningLeitTests
    {
        /// <summary>Ný vörslustofnun, nýr skjalamyndari og afhending með einni skráningu á hverju stigi, smíðuð eins og kallari gerir.</summary>
        class Stigveldi
        {
            /// <summary>
            /// V and S are the new row ids. strV and strS are the codes that appear inside every
            /// identifier of the chain.
            /// </summary>
            public int V, S;
            /// <summary>
            /// strNotandi is passed to Vista and to every method that takes a user name.
            /// </summary>
            public string strV, strS, strNotandi = "u" + Grunnur.Einkvæmt();
            public cSkráning[] Stig = new cSkráning[6]; // Afhending, Yfirskjalaflokkur, Skjalaflokkur, Kassi, Örk, Skjal
            public string Afh => Stig[0].Auðkenni;

            /// <summary>
            /// strOrð goes into the delivery's content and the level-1 title, so a word search with
            /// it hits exactly those two records.
            /// </summary>
            public Stigveldi(string strOrð = "")
            {
                strV = "L" + Grunnur.Einkvæmt();
                V = Grunnur.NýVörslustofnun(strV);
                (S, strS) = NýrSkjalamyndari("Skjalamyndari " + strV);
                Stig[0] = new cSkráning();
                // A parent id of 0 starts a top-level record with the given institution and
                // creator. Children pass 0, 0 and their parent's id.
                Stig[0].Nýskrá(V, S, 0);
                // The delivery number is set before AuðkenniBúaTil, which puts it into the
                // identifier, e.g. IS-strV-strS-2020-001.
                Stig[0].AfhendingarOgTilfærslur = "2020-001";
                Stig[0].Auðkenni = Stig[0].AuðkenniBúaTil("");
                Stig[0].YfirlitOgInnihald = "Bréf og gögn " + strOrð;
                Stig[0].Vista(strNotandi, "");
                // Titles are set before each child's identifier is built. The move test expects
                // them to add "-A", "-1", "-0001", "-01", "-01" in turn.
                string[] heiti = { "A - Bréf " + strOrð, "1 - Bréfasafn", "Kassi 1", "Örk: 1", "Skjal 1" };
                for (int i = 1; i < 6; i++)
                    Stig[i] = NýttBarn(Stig[i - 1], heiti[i - 1]);
            }

            public cSkráning NýttBarn(cSkráning foreldri, string strHeiti)
            {
                cSkráning b = new cSkráning();
                b.Nýskrá(0, 0, foreldri.ID);
                b.Heiti = strHeiti;
                b.Auðkenni = b.AuðkenniBúaTil(foreldri.Auðkenni);
                b.Vista(strNotandi, "");
                return b;
            }

            public string Einindi(int i, string strDálkur) => cSkráning.sækjaEinindi(Stig[i].ID, strDálkur);
        }

        /// <summary>
        /// Inserts a creator directly with SQL and returns its row id together with the code used
        /// in identifiers.
        /// </summary>
        static (int, string) NýrSkjalamyndari(string strHeiti)
        {
            string strAuðkenni = Grunnur.AuðkenniSkjalamyndara(Grunnur.Einkvæmt());
            int id = Convert.ToInt32(Grunnur.Scalar("INSERT INTO skjalamyndarar (auðkenni, heiti) VALUES (@a, @h); SELECT LAST_INSERT_ID();",
                new MySqlParameter("@a", strAuðkenni), new MySqlParameter("@h", strHeiti)));
            return (id, strAuðkenni);
        }

        static string[] F(params object[] o) => o.Select(x => x.ToString()).ToArray(); // síurnar eru yfirskrifaðar í kallinu: ný fylki í hvert sinn

        [Fact]
        public void LeitMeðOgÁnOrðsOgMeðSíum()
        {
            string W = "leit" + Grunnur.Einkvæmt();
            Stigveldi h = new Stigveldi(W);
            cSkráning.skráTímabil(h.Afh, "1980-2000");
            cSkráning.skráTímabil(h.Stig[4].Auðkenni, "1990-1995");
            cSkráning.merkjaTilbúið(h.Afh, 1);

            // With no word or filters, all six records of the institution match.
            Assert.Equal(6, cSkráning.leita(F(h.V), null, null, "", "", "", "").Rows.Count);
            DataTable dt = cSkráning.leita(F(h.V), null, null, W, "", "", "");
            // The word hits the delivery and the level-1 title; sorting by length puts the shorter
            // delivery identifier first.
            Assert.Equal(new[] { h.Afh, h.Stig[1].Auðkenni }, dt.Rows.Cast<DataRow>().Select(r => r["auðkenni"].ToString()).OrderBy(x => x.Length));
            // Filtering by creator and the level "Kassi" leaves only the box.
            Assert.Equal(h.Stig[3].Auðkenni, cSkráning.leita(null, F(h.S), F("Kassi"), "", "", "", "").Rows.Cast<DataRow>().Single()["auðkenni"]);
            // The sheet's 1990-1995 span lies inside 1985-2000 and is returned. The delivery's
            // 1980-2000 reaches outside it and is not.
            Assert.Equal(h.Stig[4].Auðkenni, cSkráning.leita(F(h.V), null, null, "", "1985-2000", "", "").Rows.Cast<DataRow>().Single()["auðkenni"]);

            // vefleit: orð án vörslustofnunar, vörslustofnun án orðs; fjöldinn sá sami og línurnar
            Assert.Equal(2, cSkráning.leitaVefur(null, null, null, W, "", "", "", 0, 0).Rows.Count);
            Assert.Equal(2, cSkráning.leitaVefurCount(null, null, null, W, "", "", ""));
            Assert.Equal(6, cSkráning.leitaVefur(F(h.V), null, null, "", "", "", "", 0, 0).Rows.Count);
            Assert.Equal(6, cSkráning.leitaVefurCount(F(h.V), null, null, "", "", "", ""));
            // The last two arguments page the result: 0, 2 gives two rows, while 0, 0 gave all
            // six.
            Assert.Equal(2, cSkráning.leitaVefur(F(h.V), null, null, "", "", "", "", 0, 2).Rows.Count);
            Assert.Equal(h.Stig[3].Auðkenni, cSkráning.leitaVefur(null, F(h.S), F("Kassi"), "", "", "", "", 0, 0).Rows.Cast<DataRow>().Single()["auðkenni"]);
            // An open-start span "-1995" matches only the sheet, because the delivery runs to
            // 2000.
            Assert.Single(cSkráning.leitaVefur(F(h.V), null, null, "", "-1995", "", "", 0, 0).Rows);
            Assert.Equal(2, cSkráning.leitaVefurInnra(h.strNotandi, null, F(h.S), null, W, "", "", "", 0, 0).Rows.Count);
            Assert.Equal(2, cSkráning.leitaVefurInnriCount(h.strNotandi, null, F(h.S), null, W, "", "", ""));
            // The report variant with "2020" and the same span returns the sheet alone, with its
            // identifier in the jon column.
            DataTable dtSkýrsla = cSkráning.leitaVefurReport(F(h.V), null, null, "", "1985-2000", "2020", "", 0, 0);
            Assert.Equal(h.Stig[4].Auðkenni, dtSkýrsla.Rows.Cast<DataRow>().Single()["jon"]);
            Assert.Equal(6, cSkráning.leitaVefurReport(F(h.V), null, null, "", "", "2020", "", 0, 0).Rows.Count);

            // The word occurs once in the delivery's content column.
            Assert.Equal(1, cSkráning.finnaFjoldaTilvikaOrdaAfhendingar(W, h.Afh, "yfirlit_innihald"));
            Assert.Equal(h.Afh, cSkráning.finnaFjoldaTilvikaOrdaAfhendingarTafla(W, h.Afh, "", "yfirlit_innihald").Rows.Cast<DataRow>().Single()["auðkenni"]);

            // Basket rows come back with the institution's name in the Vörslustofnun column.
            DataTable dtKarfa = cSkráning.saekjaDtFyrirKorfu(new[] { h.Afh, h.Stig[3].Auðkenni });
            Assert.Equal(2, dtKarfa.Rows.Count);
            Assert.Equal("Prófunarsafn", dtKarfa.Rows[0]["Vörslustofnun"]);
            // One basket for the user with two ordered items, so the profile query has something
            // to return.
            Grunnur.Scalar("INSERT INTO karfa (notandi) VALUES (@n); INSERT INTO pontun (karfa, audkenni) VALUES (LAST_INSERT_ID(), @a), (LAST_INSERT_ID(), @b)",
                new MySqlParameter("@n", h.strNotandi), new MySqlParameter("@a", h.Stig[3].Auðkenni), new MySqlParameter("@b", h.Stig[4].Auðkenni));
            DataTable dtPróf = cSkráning.saekjaDtFyrirProfil(new[] { h.Stig[3].Auðkenni, h.Stig[4].Auðkenni }, h.strNotandi); // tveir hlutir sömu körfu: tvær línur
            Assert.Equal(new[] { "Kassi 1", "Örk: 1" }, dtPróf.Rows.Cast<DataRow>().Select(r => r["Heiti"].ToString()).OrderBy(x => x, StringComparer.Ordinal));
        }

        [Fact]
        public void MerktTilbúiðOgTékkað()
        {
            Stigveldi h = new Stigveldi();
            Func<int, long> Tilbúin = t => Convert.ToInt64(Grunnur.Scalar("SELECT COUNT(*) FROM skráningar WHERE auðkenni LIKE CONCAT(@a, '%') AND tilbuin = " + t, new MySqlParameter("@a", h.Afh)));
            // Marking the delivery reaches it and all five levels below, found by identifier
            // prefix: count 6.
            cSkráning.merkjaTilbúið(h.Afh, 1);
            Assert.Equal(6, Tilbúin(1));
            cSkráning.merkjaTilbúiðInnara(h.Stig[3].Auðkenni, 2, h.strNotandi); // kassinn og það sem undir honum er
            // 3 = box, sheet and document.
            Assert.Equal(3, Tilbúin(2));
            Assert.Equal(2, new cSkráning(h.Stig[4].Auðkenni, h.strNotandi).Tilbuin);
            cSkráning.merkjaTilbúiðVef(h.Afh, 0);
            Assert.Equal(6, Tilbúin(0));
            cSkráning.merkjaTilbúið("", 1); // tómt auðkenni merkir ekkert
            Assert.Equal(6, Tilbúin(0));

            // The checked flag is set on the given row only; the sheet below the box stays
            // unchecked.
            cSkráning.merkjaTékkaðInnara(h.Stig[3].ID, 1, h.strNotandi);
            Assert.True(new cSkráning(h.Stig[3].Auðkenni, h.strNotandi).Tekkad);
            Assert.False(new cSkráning(h.Stig[4].Auðkenni, h.strNotandi).Tekkad);
        }

        [Fact]
        public void FluttTilAnnarrarVörslustofnunarOgSkjalamyndara()
        {
            Stigveldi h = new Stigveldi();
            // Identifiers of all six levels are kept so the expected values after each move can be
            // built by replacing codes.
            string[] fyrir = Enumerable.Range(0, 6).Select(i => h.Einindi(i, "auðkenni")).ToArray();
            Assert.Equal($"IS-{h.strV}-{h.strS}-2020-001-A-1-0001-01-01", fyrir[5]);

            string strV2 = "M" + Grunnur.Einkvæmt();
            int v2 = Grunnur.NýVörslustofnun(strV2);
            // Moving the delivery rewrites the institution code in every identifier below it and
            // sets vörslustofnun on each row.
            cSkráning.breytaUmVörslustofnun(h.Stig[0].ID, v2);
            for (int i = 0; i < 6; i++)
            {
                Assert.Equal(fyrir[i].Replace(h.strV, strV2), h.Einindi(i, "auðkenni"));
                Assert.Equal(v2.ToString(), h.Einindi(i, "vörslustofnun"));
            }

            (int s2, string strS2) = NýrSkjalamyndari("Nýr skjalamyndari");
            // Changing the creator rewrites the creator code everywhere. It also renames the
            // delivery to the new creator's name, leaves lower titles alone and records the
            // delivery for the new creator in afhendingar_skjalamyndara.
            cSkráning.breytaUmSkjalamyndara(h.Stig[0].ID, s2);
            for (int i = 0; i < 6; i++)
            {
                Assert.Equal(fyrir[i].Replace(h.strV, strV2).Replace(h.strS, strS2), h.Einindi(i, "auðkenni"));
                Assert.Equal(s2.ToString(), h.Einindi(i, "skjalamyndari"));
            }
            Assert.Equal("Nýr skjalamyndari", h.Einindi(0, "heiti"));
            Assert.Equal("1 - Bréfasafn", h.Einindi(2, "heiti"));
            Assert.Equal(h.Einindi(0, "auðkenni"), Grunnur.Scalar("SELECT afhending FROM afhendingar_skjalamyndara WHERE skjalamyndari = @s", new MySqlParameter("@s", s2)));

            // skjalaflokkar ...-A-1 og ...-A-3 fluttir einir: systurflokkarnir ...-A-12 og ...-A-34 fylgja ekki með
            cSkráning y = new cSkráning(h.Stig[1].ID), þrír = h.NýttBarn(y, "3 - Skýrslur");
            cSkráning[] systur = { h.NýttBarn(y, "12 - Bókhald"), h.NýttBarn(y, "34 - Teikningar") };
            // Each sibling's identifier, institution and creator are captured before the moves so
            // they can be compared whole afterwards.
            Func<cSkráning, string> Lýst = x => string.Join(" ", new[] { "auðkenni", "vörslustofnun", "skjalamyndari" }.Select(d => cSkráning.sækjaEinindi(x.ID, d)));
            string strSystur = string.Join(",", systur.Select(Lýst));
            // Moving the level-2 series back to h.V reaches its document at level 5.
            cSkráning.breytaUmVörslustofnun(h.Stig[2].ID, h.V);
            cSkráning.breytaUmSkjalamyndara(þrír.ID, h.S);
            Assert.Equal(h.V.ToString(), h.Einindi(5, "vörslustofnun"));
            Assert.Equal(h.S.ToString(), cSkráning.sækjaEinindi(þrír.ID, "skjalamyndari"));
            Assert.Equal(strSystur, string.Join(",", systur.Select(Lýst)));
        }

        [Fact]
        public void TímabilSettUppStigveldið()
        {
            Stigveldi h = new Stigveldi();
            // A second sheet under the box, so the box span must combine two sheets.
            cSkráning örk2 = h.NýttBarn(h.Stig[3], "Örk: 2");
            cSkráning.skráTímabil(h.Stig[4].Auðkenni, "1990-1995");
            cSkráning.skráTímabil(örk2.Auðkenni, "1985-1992");
            cSkráning.skráTímabil(h.Stig[5].Auðkenni, "1900-1901"); // skjal undir örk telst ekki með í kassanum

            // The box gets the earliest start and latest end of its sheets: 1985 from sheet 2 and
            // 1995 from sheet 1.
            cSkráning.setjaTímabilKassa(h.Stig[3].Auðkenni);
            Assert.Equal("1985-1995", h.Einindi(3, "tímabil"));
            // Called bottom-up, so each level reads the span just set on the level below, and the
            // delivery ends with 1985-1995.
            cSkráning.setjaTímabilSkjalaflokks(h.Stig[2].Auðkenni);
            cSkráning.setjaTímabilYfirSkjalaflokksYtri(h.Stig[1].Auðkenni);
            cSkráning.setjaTímabilAfhendingar(h.Afh);
            Assert.Equal("1985-1995", h.Einindi(0, "tímabil"));

            // Setting a span directly overrides the computed one.
            cSkráning.skráTímabilAfhendingar(h.Afh, "1980-2000");
            Assert.Equal("1980-2000", h.Einindi(0, "tímabil"));
            // Only the named series changes. Its parent at level 1 keeps 1985-1995.
            cSkráning.skráTímabilAfhendingarSkjalaflokkur(h.Stig[2].Auðkenni, "1970-1975");
            Assert.Equal("1970-1975", h.Einindi(2, "tímabil"));
            Assert.Equal("1985-1995", h.Einindi(1, "tímabil"));
        }

        [Fact]
        public void AthugasemdSkjalavarðarSkráðOgAfgreidd()
        {
            Stigveldi h = new Stigveldi();
            string strKassi = h.Stig[3].Auðkenni;
            // The "# " in the text is where the note's id goes, and a status is appended: with id
            // 57 the column reads "Kassi finnst ekki. Villanr: #57 óleyst".
            cSkráning.skráAthugasemdInnra(strKassi, "Kassi finnst ekki. Villanr: # ", h.strNotandi, "Kassi 1", "2020-001", "Jón", "Kassi", "Kassi finnst ekki á hillu", true, false);
            int iVilla = Convert.ToInt32(Grunnur.Scalar("SELECT id FROM athugasemdir_skjalavarða WHERE auðkenni = @a", new MySqlParameter("@a", strKassi)));
            Assert.Equal($"Kassi finnst ekki. Villanr: #{iVilla} óleyst", h.Einindi(3, "athugasemdir_skjalavarðar"));
            Func<DataTable, DataRow> Mín = dt => dt.Rows.Cast<DataRow>().SingleOrDefault(r => r["auðkenni"].ToString() == strKassi);
            // With the ninth argument true the note counts as a missing box and is listed by
            // sækjaTyndaKassa under its status.
            Assert.Equal("Kassi finnst ekki á hillu", Mín(cSkráning.sækjaTyndaKassa("Óafgreitt"))["athugasemd"]);
            Assert.Null(Mín(cSkráning.sækjaAthugasemdirSkjalavarða(""))); // týndir kassar eru ekki í almennu athugasemdunum

            // Marking it Afgreitt switches the suffix to "leyst" and moves the note from the
            // unresolved list to the resolved one.
            cSkráning.merkjaOafgreittAfgreittAthugasemdInnraSkráningar(strKassi, iVilla, "Afgreitt", h.strNotandi);
            Assert.Equal($"Kassi finnst ekki. Villanr: #{iVilla} leyst", h.Einindi(3, "athugasemdir_skjalavarðar"));
            Assert.NotNull(Mín(cSkráning.sækjaTyndaKassa("Afgreitt")));
            Assert.Null(Mín(cSkráning.sækjaTyndaKassa("Óafgreitt")));

            // athugasemd við afhendingaskrá
            int iAfh = Convert.ToInt32(Grunnur.Scalar("INSERT INTO afhendingaskrá (heiti) VALUES ('Afhending'); SELECT LAST_INSERT_ID();"));
            cSkráning.skráAthugasemdInnraAfhendingar(iAfh, "Vantar skrá. Villanr: # ", h.strNotandi, "Afhending", "2020-001", "Jón", "Skrá", "Vantar skrá", false);
            // Notes on an afhendingaskrá row are stored with skra = 'Afhendingaskrá' and the row
            // id as text in auðkenni.
            int iVilla2 = Convert.ToInt32(Grunnur.Scalar("SELECT id FROM athugasemdir_skjalavarða WHERE auðkenni = @a AND skra = 'Afhendingaskrá'", new MySqlParameter("@a", iAfh.ToString())));
            DataRow r2 = cSkráning.sækjaAthugasemdirSkjalavarða("Óafgreitt").Rows.Cast<DataRow>().Single(r => Convert.ToInt32(r["id"]) == iVilla2);
            Assert.Equal("Vantar skrá", r2["athugasemd"]);
            cSkráning.merkjaOafgreittAfgreittAthugasemdInnraAfhendingar(iAfh, iVilla2, "Afgreitt", h.strNotandi);
            Assert.Equal($"Vantar skrá. Villanr: #{iVilla2} leyst", cAfhendingaskra.sækjaEinindi(iAfh, "athugasemdir"));

            // skjalaverðir skrá samtímis: hver færsla fær númer sinnar eigin athugasemdar
            int[] afh = Enumerable.Range(0, 6).Select(i => Grunnur.Setja("INSERT INTO afhendingaskrá (heiti) VALUES ('Afhending')")).ToArray();
            // Twelve threads write notes at once, six on chain records and six on new
            // afhendingaskrá rows. Each lambda captures its own i from Range, and Join waits for
            // all of them before the checks.
            var þræðir = Enumerable.Range(0, 12).Select(i => new System.Threading.Thread(() => { if (i < 6) cSkráning.skráAthugasemdInnra(h.Stig[i].Auðkenni, "Villanr: # ", h.strNotandi, "", "", "", "", "", false, false);
                else cSkráning.skráAthugasemdInnraAfhendingar(afh[i - 6], "Villanr: # ", h.strNotandi, "", "", "", "", "", false); })).ToList();
            þræðir.ForEach(t => t.Start());
            þræðir.ForEach(t => t.Join());
            // max(id) is needed because the box already holds the earlier note, so its newest note
            // is the one expected.
            Func<string, object> Nr = a => Grunnur.Scalar("SELECT max(id) FROM athugasemdir_skjalavarða WHERE auðkenni = @a", new MySqlParameter("@a", a));
            for (int i = 0; i < 6; i++)
            {
                Assert.Equal($"Villanr: #{Nr(h.Stig[i].Auðkenni)} óleyst", h.Einindi(i, "athugasemdir_skjalavarðar"));
                Assert.Equal($"Villanr: #{Nr(afh[i].ToString())} óleyst", cAfhendingaskra.sækjaEinindi(afh[i], "athugasemdir"));
            }

            int iVantar = Convert.ToInt32(Grunnur.Scalar("INSERT INTO afhendingar_vantar (heiti, staða) VALUES ('Kassi', 'Óafgreitt'); SELECT LAST_INSERT_ID();"));
            // Sets the missing-delivery row's staða to the value passed.
            cSkráning.merkjaOafgreittAfgreittAfhendingarVantar(iVantar, "Afgreitt", h.strNotandi);
            Assert.Equal("Afgreitt", Grunnur.Scalar("SELECT staða FROM afhendingar_vantar WHERE id = @i", new MySqlParameter("@i", iVantar)));
        }

        [Fact]
        public void MyndatenglarFluttirÁAnnanÞjón()
        {
            Stigveldi h = new Stigveldi();
            string strGamall = "http://myndir-" + Grunnur.Einkvæmt() + ".example/", strNýr = "http://nyr-" + Grunnur.Einkvæmt() + ".example/";
            // The image link is written directly with SQL so sækjaAfrit has a row to find by
            // server prefix.
            Grunnur.Scalar("UPDATE skráningar SET tilvist_afrita = @t WHERE id = @id", new MySqlParameter("@t", strGamall + "mynd1.jpg"), new MySqlParameter("@id", h.Stig[4].ID));
            Assert.Equal(h.Stig[4].Auðkenni, cSkráning.sækjaAfrit(strGamall).Rows.Cast<DataRow>().Single()["auðkenni"]);

            // Replacing the server prefix keeps the file name, and nothing is left under the old
            // prefix.
            cSkráning.breytaUmMyndServer(strGamall, strNýr);
            Assert.Equal(strNýr + "mynd1.jpg", h.Einindi(4, "tilvist_afrita"));
            Assert.Empty(cSkráning.sækjaAfrit(strGamall).Rows);
        }
    }
}
