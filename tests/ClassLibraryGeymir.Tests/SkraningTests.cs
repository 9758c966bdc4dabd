/*
 * Exercises cSkráning, aliased S, against a MySQL database reached through the Grunnur helper.
 * NýttTré uses S's own Nýskrá, AuðkenniBúaTil and Vista to build a six-level chain from
 * "Afhending" down to "Skjal". It also adds a second, unpublished "Afhending". Every identifier
 * starts with a prefix made from a fresh unique code, so each test can pick its own rows out of
 * shared tables. Each test builds its own tree and then checks identifier generation, loading,
 * saving, listing, counting, deletion or the level lists. Okkar and Id reduce query results to
 * sorted comma-joined strings, so row order never affects a comparison.
 */
using System;
using System.Data;
using System.Linq;
using MySql.Data.MySqlClient;
using Xunit;
using S = ClassLibraryGeymir.cSkráning;

namespace ClassLibraryGeymir.Tests
{
    public class SkraningTests
    {
        // s: afhending 2024-007 og eitt barn á hverju stigi; Óbirt: afhending 2024-008
        class Tré { public string V, Sm, N, A, v; public int iV, iS; public S[] s = new S[6]; public S Óbirt; }

        /// <summary>
        /// Creates the custodian and a creator whose auðkenni is '0001', so for V = "R5" the
        /// expected first identifier is "IS-R5-0001-2024-007".
        /// </summary>
        static Tré Grunngögn()
        {
            Tré t = new Tré { V = "R" + Grunnur.Einkvæmt(), N = "n" + Grunnur.Einkvæmt() };
            t.iV = Grunnur.NýVörslustofnun(t.V);
            t.Sm = "Skjalamyndari " + t.V;
            // The INSERT and SELECT LAST_INSERT_ID() run as one command, so the id returned is
            // that of the row just inserted on the same connection.
            t.iS = Convert.ToInt32(Grunnur.Scalar("INSERT INTO skjalamyndarar (auðkenni, heiti) VALUES ('0001', @h); SELECT LAST_INSERT_ID();", new MySqlParameter("@h", t.Sm)));
            t.v = "IS-" + t.V + "-";
            t.A = t.v + "0001-2024-007";
            return t;
        }

        /// <summary>
        /// Nýskrá with parent 0 makes a top-level record. AfhendingarOgTilfærslur must be set
        /// before AuðkenniBúaTil, because the year-and-number part of the identifier comes from it;
        /// the first test shows "0000" when it is missing. Vista comes last so the saved row
        /// carries the identifier. An iTilbuin of 0 keeps the record out of the published lists.
        /// </summary>
        static S Afhending(Tré t, string strAfh, int iTilbuin)
        {
            S a = new S();
            a.Nýskrá(t.iV, t.iS, 0);
            a.AfhendingarOgTilfærslur = strAfh;
            a.Auðkenni = a.AuðkenniBúaTil("");
            a.Tilbuin = iTilbuin;
            a.Vista(t.N, "");
            return a;
        }

        /// <summary>
        /// Builds the chain top-down: each child needs its parent's saved ID and identifier, so the
        /// parent must be saved before the next iteration. The titles determine the identifier
        /// suffix at each level, which BörnFáAuðkenniÁHverjuStigi checks.
        /// </summary>
        static Tré NýttTré()
        {
            Tré t = Grunngögn();
            t.s[0] = Afhending(t, "2024-007", 1);
            string[] heiti = { "Jón Jónsson - bréf", "Jónsson - bréf", "Kassi 1", "Örk: 1", "Bréf frá Jóni" };
            for (int i = 1; i < 6; i++)
            {
                S c = new S();
                // Zero custodian and creator with a parent ID; the child's level follows from the
                // parent, as the level assertions in the second test expect.
                c.Nýskrá(0, 0, t.s[i - 1].ID);
                c.Heiti = heiti[i - 1];
                c.Auðkenni = c.AuðkenniBúaTil(t.s[i - 1].Auðkenni);
                c.Tilbuin = 1;
                c.Vista(t.N, "");
                t.s[i] = c;
            }
            // Created after the tree with its own "2024-008" text, giving the unpublished
            // counterpart that the list and count tests compare against.
            t.Óbirt = Afhending(t, "2024-008", 0);
            return t;
        }

        /// <summary>
        /// Keeps only rows whose auðkenni starts with this test's prefix v, then sorts and
        /// comma-joins the chosen column. For example, matching values "b" and "a" give "a,b", and
        /// no match gives "".
        /// </summary>
        static string Okkar(DataTable dt, string v, string strDálkur = "auðkenni") =>
            string.Join(",", dt.Rows.Cast<DataRow>().Where(r => r["auðkenni"].ToString().StartsWith(v)).Select(r => r[strDálkur].ToString()).OrderBy(x => x));
        /// <summary>
        /// Sorted, comma-joined ids from a table's "id" column, comparable with the overload below
        /// whatever order the query returns.
        /// </summary>
        static string Id(DataTable dt) => string.Join(",", dt.Rows.Cast<DataRow>().Select(r => Convert.ToInt32(r["id"])).OrderBy(x => x));
        static string Id(params S[] s) => string.Join(",", s.Select(x => x.ID).OrderBy(x => x));
        static string Ein(int id, string strDálkur) => S.sækjaEinindi(id, strDálkur);
        static object Q(string sql, int id, string a = "") => Grunnur.Scalar(sql, new MySqlParameter("@id", id), new MySqlParameter("@a", a));
        /// <summary>
        /// Expected level names top to bottom, so Stig[i] is the level of t.s[i].
        /// </summary>
        static readonly string[] Stig = { "Afhending", "Yfirskjalaflokkur", "Skjalaflokkur", "Kassi", "Örk", "Skjal" };

        [Fact]
        public void NýAfhendingFærAuðkenniOgVistast()
        {
            Tré t = Grunngögn();
            S a = new S();
            a.Nýskrá(t.iV, t.iS, 0);
            Assert.Equal("Afhending", a.Upplýsingastig);
            Assert.Equal(t.Sm, a.Heiti);
            // At this point no year text has been set, so the identifier carries "0000" followed
            // by a generated three-digit number.
            Assert.Matches("^" + t.v + "0001-0000-\\d{3}$", a.Auðkenni);   // ár afhendingar óþekkt

            a.AfhendingarOgTilfærslur = "2024-007";
            a.Auðkenni = a.AuðkenniBúaTil("");
            Assert.Equal(t.A, a.Auðkenni);
            a.Vista(t.N, "");
            Assert.True(a.ID > 0);
            Assert.Equal(t.A, Ein(a.ID, "auðkenni"));
            Assert.Equal(t.N, Ein(a.ID, "hver_skráði"));
            Assert.StartsWith("Stofnað: ", Ein(a.ID, "dagsetningar"));
            a.AfhendingarOgTilfærslur = "Afhent: 2024-007";   // ár afhendingar sem texti
            Assert.Equal(t.A, a.AuðkenniBúaTil(""));
            // Q is given 0 for @id because only @a appears in the statement.
            Q("INSERT INTO skráningar (auðkenni) VALUES (@a)", 0, t.v + "0001-2024/05");   // eldra snið: næsta númer ársins er 6
            // Only the year is given, so AuðkenniBúaTil must generate the number itself. The
            // assertion expects 006, which follows the older-format row just inserted rather than
            // the saved 007 row.
            a.AfhendingarOgTilfærslur = "2024";
            Assert.Equal(t.v + "0001-2024-006", a.AuðkenniBúaTil(""));
        }

        [Fact]
        public void BörnFáAuðkenniÁHverjuStigi()
        {
            Tré t = NýttTré();
            string[] hlutar = { "", "-J", "-Jónsson", "-0001", "-01", "-01" };
            string strAuðkenni = t.A;
            // strAuðkenni grows by one suffix per level, so s[3] ("Kassi") must carry t.A followed
            // by the first four entries of hlutar. The parent check expects 0 for the top record
            // and the previous record's ID below it.
            for (int i = 0; i < 6; i++)
            {
                strAuðkenni += hlutar[i];
                Assert.Equal(Stig[i], Ein(t.s[i].ID, "upplýsingastig"));
                Assert.Equal(strAuðkenni, Ein(t.s[i].ID, "auðkenni"));
                Assert.Equal(i == 0 ? 0 : t.s[i - 1].ID, t.s[i].TilheyrirSkráningu);
            }
            // The unpublished delivery takes its number from its own "2024-008" text, not from the
            // count of existing deliveries.
            Assert.Equal(t.v + "0001-2024-008", t.Óbirt.Auðkenni);

            S y = new S();
            y.Nýskrá(0, 0, t.s[0].ID);   // heiti ekki komið: "?" í stað upphafsstafs
            Assert.Equal(t.A + "-?", y.Auðkenni);
            // vörslustofnun og skjalamyndari án auðkennis: "??" og "????", óbreytt í barni
            S ó = Afhending(new Tré { iV = Grunnur.NýVörslustofnun(""), iS = Grunnur.Setja("INSERT INTO skjalamyndarar (auðkenni, heiti) VALUES ('', 'Óþekktur')"), N = t.N }, "2024-007", 0);
            Assert.Equal("IS-??-????-2024-007", ó.Auðkenni);
            y.Nýskrá(0, 0, ó.ID);
            Assert.Equal(ó.Auðkenni + "-?", y.Auðkenni);

            // AuðkenniOK prófar sniðið ár/nr
            t.s[0].Auðkenni = "IS-ÞÍ-0001-1990/01";
            Assert.True(t.s[0].AuðkenniOK());
        }

        [Fact]
        public void BreytingarVistast()
        {
            Tré t = NýttTré();
            S k = new S(t.s[3].ID);
            k.Tímabil = "1990 - 1995";
            // tímabilAdd merges the two ranges: "1990 - 1995" combined with "1985-1992" gives the
            // earliest start and latest end, "1985-1995", written without spaces.
            k.tímabilAdd("1985-1992");
            Assert.Equal("1985-1995", k.Tímabil);
            k.Vista(t.N, "");
            Assert.Equal("1985-1995", Ein(k.ID, "tímabil"));
            Assert.StartsWith("Breytt: ", Ein(k.ID, "dagsetningar"));
            Assert.Equal("1", Ein(k.ID, "tilbuin"));   // hleðsla + vistun tekur hana ekki af vef
            // Loading by identifier and name and then saving unchanged must also leave tilbuin at
            // "1".
            new S(k.Auðkenni, t.N).Vista(t.N, "");
            Assert.Equal("1", Ein(k.ID, "tilbuin"));

            S a = new S(t.s[0].ID);
            a.SkilyrðiFyrirAðgengi = "Lokað til 2050";   // fer á allt undir afhendingunni
            a.Vista(t.N, "");
            Assert.Equal("Lokað til 2050", Ein(t.s[5].ID, "skilyrði_aðgengi"));
            k.VistaVefurSpeglun(t.N);   // tómt skilyrði kassans fer ekki á það sem undir honum er
            Assert.Equal("Lokað til 2050", Ein(t.s[5].ID, "skilyrði_aðgengi"));

            // The size text is stored exactly as given, including its comma decimal.
            S.uppfæraStærðKassa(k.ID, "0,12");
            Assert.Equal("0,12", Ein(k.ID, "magn_lýsing"));
            S.uppFaeraYfirlit_innihald(k.Auðkenni, "Fundargerðir", "opið", "yfirlit_innihald");
            Assert.Equal("Fundargerðir", Ein(k.ID, "yfirlit_innihald"));
            // Both constructors must load a real Dags_breytt after the saves above, not
            // DateTime.MinValue.
            Assert.All(new[] { new S(k.ID), new S(k.Auðkenni, t.N) }, x => Assert.NotEqual(DateTime.MinValue, x.Dags_breytt));

            // A new "Örk" under the box, saved through the web path. "Örk: 2" is expected to yield
            // the suffix "-02" after the box's identifier.
            S w = new S();
            w.Nýskrá(0, 0, k.ID);
            w.Heiti = "Örk: 2";
            w.Auðkenni = w.AuðkenniBúaTil(k.Auðkenni);
            w.VistaVefur(t.N);
            Assert.Equal(k.Auðkenni + "-02", S.sækjaEinindiVefur(w.ID, "auðkenni"));
            // A second VistaVefur on the same object must update the same row: the title read back
            // is the new one. VistaVefurSpeglun then stores the notes, which can be read back by
            // identifier.
            w.Heiti = "Örk: 2 (bréf)";
            w.VistaVefur(t.N);
            w.Athugasemdir = "Speglað";
            w.VistaVefurSpeglun(t.N);
            Assert.Equal("Örk: 2 (bréf)", S.sækjaEinindiVefur(w.ID, "heiti"));
            Assert.Equal("Speglað", S.sækjaEinindiVefur(w.Auðkenni, "athugasemdir"));

            // afrit kassans á vef, vistað af öðrum en skráði hann: id nýju línunnar
            S r = new S(k.ID);
            // Saving under a different name with a second argument stores that argument in
            // ritskoðun.
            r.Vista("n" + Grunnur.Einkvæmt(), "ritskoðað");
            Assert.Equal("ritskoðað", Ein(r.ID, "ritskoðun"));
            // Clearing m_iID makes VistaVefur insert rather than update. The new row keeps the
            // box's identifier but has a different ID.
            r = new S(k.ID) { m_iID = 0 };
            r.VistaVefur("n" + Grunnur.Einkvæmt());
            Assert.NotEqual(k.ID, r.ID);
            Assert.Equal(k.Auðkenni, S.sækjaEinindiVefur(r.ID, "auðkenni"));
        }

        [Fact]
        public void SkráningLesinMeðÖllumHleðslum()
        {
            Tré t = NýttTré();
            S k = t.s[3];
            // The fields every loading path must fill in identically for the box.
            Action<S> lesin = x =>
            {
                Assert.Equal(k.ID, x.ID);
                Assert.Equal(k.Auðkenni, x.Auðkenni);
                Assert.Equal("Kassi", x.Upplýsingastig);
                Assert.Equal("Kassi 1", x.Heiti);
                Assert.Equal(t.s[2].ID, x.TilheyrirSkráningu);
                Assert.Equal(t.N, x.Hver_skráði);
            };
            lesin(new S(k.ID));
            lesin(new S(k.Auðkenni, t.N));
            S x = new S(); x.sækjaSkráningu(k.Auðkenni); lesin(x);
            x = new S(); x.sækjaSkráninguInnra(k.ID, t.N); lesin(x);
            x = new S(); x.sækjaSkráninguVefur(k.ID); lesin(x);
            x = new S(); x.sækjaSkráningu("Kassi", t.V, t.Sm, "", "", "", "Kassi 1"); lesin(x);
            // Only the level and the delivery identifier are set. The tree holds a single "Kassi",
            // so both lookups must return the box's ID, and the following load must then fill the
            // object.
            x = new S { Upplýsingastig = "Kassi", Auðkenni = t.A };
            Assert.Equal(k.ID, x.finnaSkráningu());
            Assert.Equal(k.ID, x.finnaSkráninguVefur());
            x.sækjaSkráningu(); lesin(x);
            x = new S { Upplýsingastig = "Kassi", Auðkenni = t.A };
            x.sækjaSkráninguVefur(); lesin(x);

            DataRow r = S.sækjaSkráninguTafla(k.ID).Rows[0];
            Assert.Equal(t.Sm, r["skjalamyndari"]);
            // NýVörslustofnun called with only a code is expected to produce this custodian name.
            Assert.Equal("Prófunarsafn", r["vörslustofnun"]);
            x.sækjaSkráningu(-1);   // engin slík: hluturinn hreinsaður
            Assert.Equal("", x.Auðkenni);
        }

        [Fact]
        public void StökGildiOgAuðkenni()
        {
            Tré t = NýttTré();
            S a = t.s[0], k = t.s[3];
            Assert.Equal("Kassi 1", S.sækjaEinindi(k.Auðkenni, "heiti"));
            Assert.Equal("Kassi 1", S.sækjaEinindiInnra(k.ID, "heiti", t.N));
            Assert.Equal("2024-007", S.sækjaAfhendingarÁr(a.Auðkenni));
            // Records created through NýttTré are expected to report "læst".
            Assert.Equal("læst", S.sækjaRitskoðun(k.Auðkenni));
            // sækjaAfVef returns the record ID as a string.
            Assert.Equal(k.ID.ToString(), S.sækjaAfVef(k.Auðkenni));
            Assert.Equal(t.Sm, S.sækjaNafnSkjalaMyndara(k.Auðkenni));
            Assert.Equal(k.ID, S.sækjaIDEftirAuðkenni(k.Auðkenni));
            Assert.Equal(a.ID, S.sækjaIDAfhendingarEftirAuðkenni(a.Auðkenni));
            // The box identifier is not an "Afhending", so the delivery lookup returns 0.
            Assert.Equal(0, S.sækjaIDAfhendingarEftirAuðkenni(k.Auðkenni));
            Assert.True(S.sækjaMaxID() > t.Óbirt.ID);
            Assert.Equal("1", S.sækjaAfhendingTilbuin(a.Auðkenni, "tilbuin"));
            Q("INSERT INTO athugasemdir_skjalavarða (auðkenni, gagn, athugasemd, tynt) VALUES (@a, 'Kassi', 'Finnst ekki', 1)", 0, k.Auðkenni);
            Assert.Equal("Finnst ekki", S.sækjaAthugsemdSkjalavarðar(k.Auðkenni, "Kassi"));
        }

        [Fact]
        public void ListarUndirSkráningu()
        {
            Tré t = NýttTré();
            S a = t.s[0], y = t.s[1], f = t.s[2], k = t.s[3], ö = t.s[4], s = t.s[5], b = t.Óbirt;
            string v = t.v, n = t.N;
            // Links the box directly to a placement titled 'Hilla 1' with staðsetning 0, so the
            // child queries below have a shelf to report.
            Q("INSERT INTO skráningar_staðsetningar (skráning, staðsetning, auðkenni, heiti) VALUES (@id, 0, @a, 'Hilla 1')", k.ID, k.Auðkenni);

            // afhendingar skjalamyndara / vörslustofnunar: birtar (tilbuin = 1), óbirtar, allar
            foreach (DataTable dt in new[] { S.sækjaAfhendingarSkjalamyndaraTilbuidInnra(t.iS, n), S.sækjaAfhendingarSkjalamyndaraTilbuidVorslu(t.iS, t.iV),
                S.sækjaAfhendingarlistaVörslustofnunar(t.iV), S.sækjaAllarGeymsluskrarEinkvæmt(n), S.sækjaSkráningarUndir(0) })
                Assert.Equal(a.Auðkenni, Okkar(dt, v));
            Assert.Equal(b.Auðkenni, Okkar(S.sækjaAfhendingarSkjalamyndaraVorslu(t.iS, t.iV), v));
            Assert.Equal(b.Auðkenni, Okkar(S.sækjaAfhendingarlistaVörslustofnunarOsamthykkt(t.iV), v));
            // Seven is the six chain records plus the unpublished delivery, all under the same
            // creator.
            Assert.Equal(7L, Convert.ToInt64(S.sækjaAfhendingarlistaVörslustofnunarOsamthykktVefur(t.iV).Rows[0]["fjoldi"]));   // skráningar skjalamyndarans
            Assert.Equal(a.Auðkenni + "," + b.Auðkenni, Okkar(S.sækjaAfhendingarSkjalamyndaraAlltInnra(t.iS, n), v));

            // börn skráningar, með hillu (Örk erfir hillu kassans)
            Assert.Equal("Hilla 1", Okkar(S.sækjaSkráningarUndir(f.ID), v, "staðsetning"));
            Assert.Equal("Hilla 1", Okkar(S.sækjaSkráningarUndirInnra(k.ID, n), v, "staðsetning"));
            Assert.Equal(ö.Auðkenni, Okkar(S.sækjaSkráningarUndir(k.ID, "Örk"), v));
            // The path row for the lowest record has one column per ancestor level. The ids are
            // compared as a sorted set, so only membership is checked, not which column holds
            // which level.
            DataRow p = S.sækjaPathInnra(s.ID, n).Rows[0];
            Assert.Equal(Id(a, y, f, k, ö), string.Join(",", new[] { "ork", "kassi", "yfirskjal", "skjalaflokkur", "afhending" }.Select(c => Convert.ToInt32(p[c])).OrderBy(i => i)));

            // allt undir auðkenni eða id
            Assert.Equal(Id(a, y, f, k, ö, s), Id(S.sækjaIDListaEftirAuðkenni(a.Auðkenni)));
            Assert.Equal(Id(a, y, f, k, ö, s), Id(S.sækjaIdListaMeðÖllumUndirfærslum(a.ID)));
            Assert.Equal(Id(a, y, f), Id(S.sækjaAllaSkjalaFlokka(a.Auðkenni)));
            Assert.Equal(Id(y), Id(S.sækjaYfirskjalaflokkaAfhendingar(a.ID)));
            Assert.Equal(Id(k), Id(S.sækjaKassaUndirAfhendingu(a.Auðkenni)));
            // Each per-level query must return the same single record whether it is called on an
            // ancestor, on that record itself, or on a descendant.
            foreach (S x in t.s)   // stig undir (eða yfir) hvaða skráningu sem er
            {
                Assert.Equal(Id(y), Id(S.sækjaIDListaAfÖllumYfirskjalaflokkumUndirFærslu(x.ID)));
                Assert.Equal(Id(f), Id(S.sækjaIDListaAfÖllumSkjalaflokkumUndirFærslu(x.ID)));
                Assert.Equal(Id(k), Id(S.sækjaIDListaAfÖllumKössumUndirFærslu(x.ID)));
                Assert.Equal(Id(ö), Id(S.sækjaIDListaAfÖllumÖrkumUndirFærslu(x.ID)));
            }
            Assert.Equal(Id(k), Id(S.sækjaIDListaAfÖllumKössumVörslustofnunar(t.iV)));
        }

        [Fact]
        public void FjöldiSkráninga()
        {
            Tré t = NýttTré();
            string A = t.A;
            // This count takes the identifier without the "IS-" prefix.
            Assert.Equal(1, S.sækjaFjöldaAfhending(t.V + "-0001-2024-007"));
            Assert.True(S.sækjaFjöldaAfhendingPrÁR(2024) >= 2);
            // "6" counts every chain record under the delivery identifier, including the delivery
            // itself. The tree has one box and one ark.
            Assert.Equal("6", S.sækjaFjöldaFærslnaAfhending(A));
            Assert.Equal("1", S.sækjaFjöldaKassaUndir(A));
            Assert.Equal("1", S.sækjaFjöldaArknaAfhending(A));
            Assert.Equal(1, S.sækjaFjoldaArkaAfhendingar(A));
            Assert.Equal(1, S.sækjaFjoldaAfhendingarSkjalamyndara(t.iS));   // óbirtar
            Assert.Equal(1, S.sækjaCountAfhendingarlistaVörslustofnunarVefur(t.iV));   // birtar
            // Other tests add rows to the same table, so only a lower bound is checked.
            Assert.True(int.Parse(S.sækjaFjöldaFærslnaAfhending(true)) >= 6);
        }

        [Fact]
        public void EyðaSkráningum()
        {
            Tré t = NýttTré();
            S a = t.s[0], k = t.s[3];
            Q("INSERT INTO skráningar_staðsetningar (skráning, staðsetning, heiti) VALUES (@id, 0, 'Hilla 1')", k.ID);
            // Links the delivery identifier to afhending 0, so the final assertion can show that
            // deleting the delivery removes this link.
            Q("INSERT INTO afhendingar_skráningar (skraning, afhending) VALUES (@a, @id)", 0, a.Auðkenni);
            // The explicit delegate type selects the string overload rather than the bool overload
            // used in the count test.
            Func<string, string> fjöldi = S.sækjaFjöldaFærslnaAfhending;

            // Placements are removed by record id, and the count query confirms none remain for
            // the box.
            k.EyðaStaðsetningum(k.ID);
            Assert.Equal(0L, Convert.ToInt64(Q("SELECT COUNT(*) FROM skráningar_staðsetningar WHERE skráning=@id", k.ID)));
            // Deletions run bottom-up, one deletion path per level, and the count by each deleted
            // identifier must drop to "0".
            t.s[5].Eyða();
            Assert.Equal("0", fjöldi(t.s[5].Auðkenni));
            S.eyðaEftirAuðkenni(t.s[4].Auðkenni);
            Assert.Equal("0", fjöldi(t.s[4].Auðkenni));
            S.eyðaEftirAuðkenniVefur(k.Auðkenni);
            Assert.Equal("0", fjöldi(k.Auðkenni));
            // By now the box, ark and "Skjal" are gone. Removing the "Yfirskjalaflokkur" must also
            // take the "Skjalaflokkur" below it, leaving only the delivery itself and a count of
            // "1".
            S.eyðaEftirAuðkenniAfhending(t.s[1].Auðkenni);   // yfirskjalaflokkur og skjalaflokkur undir honum
            Assert.Equal("1", fjöldi(a.Auðkenni));
            a.Eyða();   // afhending: tengsl hennar við afhendingaskrá fara líka
            Assert.Equal("0", fjöldi(a.Auðkenni));
            Assert.Equal(0L, Convert.ToInt64(Q("SELECT COUNT(*) FROM afhendingar_skráningar WHERE skraning=@a", 0, a.Auðkenni)));
        }

        [Fact]
        public void UpplýsingastigOgHjálpartextar()
        {
            Func<DataTable, string[]> heiti = dt => dt.Rows.Cast<DataRow>().Select(r => r["heiti"].ToString()).ToArray();
            S c = new S();
            Assert.Equal(Stig, heiti(c.Upplýsingastigalisti));
            // The same instance must come back each time, not a fresh table.
            Assert.Same(c.Upplýsingastigalisti, c.sækjaÖllUpplýsingastig());
            Assert.Equal("Titill, ISAD(G) 3.1.2", c.skilaAthugasemdumDálks("heiti"));
            Assert.Equal("", c.skilaAthugasemdumDálks("enginn"));

            // gestur fær ekki listana, innskráður notandi fær þá
            new cNotandi().logon("", "");
            Assert.Null(new S(true).Upplýsingastigalisti);
            string strNafn = "n" + Grunnur.Einkvæmt();
            // The test user's id and name are the same unique value, with a hard-coded password
            // used by the logon below.
            Q("INSERT INTO notendur (id, notendanafn, lykilorð, hlutverk) VALUES (@a, @a, 'lykill', 'Skjalavörður')", 0, strNafn);
            // The finally block returns to guest so later tests do not run as the logged-on user.
            try
            {
                new cNotandi().logon(strNafn, "lykill");
                Assert.Equal(Stig, heiti(new S(true).Upplýsingastigalisti));
                // The string constructor sets the level directly.
                Assert.Equal("Kassi", new S("Kassi").Upplýsingastig);
            }
            finally
            {
                new cNotandi().logon("", "");
            }
        }
    }
}
