/*
 * Integration tests of cKarfa, the order basket, run against the shared database. The constructor
 * builds a fixture directly in SQL: a guest user, their own vörslustofnun and skjalamyndari, a
 * registry chain accession > box > sheet with a shelf on the accession row, and an afhendingaskrá
 * row with a pallet location. aÓskráð points at that afhendingaskrá row by id. Tests open baskets,
 * add registered and unregistered items, move orders through statuses, and check results as
 * compact pipe-joined strings built by P, K and G.
 */
using System;
using System.Data;
using System.Linq;
using MySql.Data.MySqlClient;
using Xunit;

namespace ClassLibraryGeymir.Tests
{
    public class KarfaTests
    {
        // Hver prófun: gestur (13 stafir, f. 1.1.1970), vörslustofnun, skjalamyndari, skráningar afhending > kassi > örk, afhendingaskrárfærsla.
        readonly string e = Grunnur.Einkvæmt(), sA, st = "starfsm", notandi, skjHeiti, aAfh, aKassi, aÖrk, aÓskráð;
        /// <summary>
        /// kassi is the box's skráningar id; afhId is the afhendingaskrá row that aÓskráð refers
        /// to.
        /// </summary>
        readonly int vs, kassi, afhId;

        public KarfaTests()
        {
            // 6 + 3 + 1 + 3 characters make a 13-character id. Later statistics pass "13" and
            // expect an age of d.Year − 1970 from it.
            notandi = "010170" + new Random().Next(100, 1000) + "9" + e.Substring(0, 3);
            vs = Grunnur.NýVörslustofnun("K" + e);
            // Derived from e, so every test has its own numeric creator identifier.
            sA = Grunnur.AuðkenniSkjalamyndara(e);
            skjHeiti = "Skjalamyndari " + e;
            int skj = I("INSERT INTO skjalamyndarar (auðkenni, heiti) VALUES (@p0, @p1); SELECT LAST_INSERT_ID()", sA, skjHeiti);
            Grunnur.Q("INSERT INTO notendur (id, notendanafn, vörslustofnun, nafn, heimilisfang) VALUES (@p0, @p1, @p2, @p3, 'Gata 1, 101 Reykjavík')", notandi, "k" + e, vs, "Jón " + e);
            aAfh = "IS-ÞÍ-" + sA + "-1976-000"; aKassi = aAfh + "-3"; aÖrk = aKassi + "-0001"; // 000: engin afhendingaskrá ber það id
            int afh = Skrá(aAfh, "Afhending", 0, skj);
            kassi = Skrá(aKassi, "Kassi", afh, skj);
            Skrá(aÖrk, "Örk", kassi, skj);
            // The shelf is attached to the accession row, not the box. The box's location in
            // saekjaInnihaldKorfuInnra must therefore come from its ancestor.
            Grunnur.Q("INSERT INTO skráningar_staðsetningar (skráning, staðsetning, heiti) VALUES (@p0, 0, @p1)", afh, "Hilla " + e);
            afhId = I("INSERT INTO afhendingaskrá (heiti, innihald, fra_ar, til_ar, adgangur) VALUES (@p0, @p1, '1990', '1995', 'Takmarkaður'); SELECT LAST_INSERT_ID()", "Afhending " + e, "Bréf " + e);
            Grunnur.Q("INSERT INTO afhendingar_staðsetningar (afhending, staðsetning, heiti) VALUES (@p0, 0, @p1)", afhId, "Bretti " + e);
            // The trailing afhId lets unregistered orders be matched to the afhendingaskrá row.
            // Their location, access, contents and period are expected from that row.
            aÓskráð = "IS-ÞÍ-" + sA + "-2001-" + afhId;
        }

        static int I(string sql, params object[] v) => Convert.ToInt32(Grunnur.Q(sql, v));
        /// <summary>
        /// Inserts one registry level with fixed period 1976-1980 and access 'Lokað'. The title is
        /// "stig e" and afhendingar_tilfærslur is "A" + e, which later shows up after the creator's
        /// name.
        /// </summary>
        int Skrá(string a, string stig, int yfir, int skj) => I("INSERT INTO skráningar (vörslustofnun, skjalamyndari, tilheyrir_skráningu, auðkenni, heiti, tímabil, upplýsingastig, heiti_skjalamyndara, afhendingar_tilfærslur, yfirlit_innihald, skilyrði_aðgengi) VALUES (@p0, @p1, @p2, @p3, @p4, '1976-1980', @p5, @p6, @p7, @p8, 'Lokað'); SELECT LAST_INSERT_ID()",
            vs, skj, yfir, a, stig + " " + e, stig, skjHeiti, "A" + e, "Innihald " + stig);
        /// <summary>
        /// concat_ws skips NULLs, so unset columns vanish from the result rather than leaving empty
        /// fields. At 650, dags_lokid and hver_lauk are NULL, leaving just "Ófrágengið".
        /// </summary>
        static string P(string dálkar, string a, int karfa) => Convert.ToString(Grunnur.Q("SELECT concat_ws('|', " + dálkar + ") FROM pontun WHERE audkenni = @p0 AND karfa = @p1", a, karfa));
        static string K(string dálkar, int karfa) => Convert.ToString(Grunnur.Q("SELECT concat_ws('|', " + dálkar + ") FROM karfa WHERE karfa = @p0", karfa));
        /// <summary>
        /// List methods return rows for every basket in the shared database, so results are
        /// narrowed to this test's basket.
        /// </summary>
        static DataRow[] Mín(DataTable dt, int karfa) => dt.Select("karfa = " + karfa);
        /// <summary>
        /// Single() throws unless the table has exactly one row, so Ein is also an assertion.
        /// </summary>
        static DataRow Ein(DataTable dt) => dt.Rows.Cast<DataRow>().Single();
        /// <summary>
        /// With no column names, every column of the row is joined. Decimals are formatted with two
        /// places, so an average of 8/3 becomes "2.67".
        /// </summary>
        static string G(DataRow r, params string[] d) => string.Join("|", (d.Length == 0 ? r.ItemArray : d.Select(x => r[x])).Select(x => x is decimal m ? m.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture) : x.ToString()));
        /// <summary>
        /// Adds an unregistered item with sid 0, returning the method's result. With bBid set, the
        /// item is expected to be stored as Bið.
        /// </summary>
        bool Óskráð(cKarfa k, string a, string staddur = "lestrarsalur", bool bBid = false) => k.setjaIkorfuInnraOskrad(0, a, k.idKarfa, st, "Óskráð " + e, "Óskráður myndari", "U" + e, "1990-1995", staddur, "", bBid);

        [Fact]
        public void KarfaOpnuðOgFundinSemVirkKarfaNotanda()
        {
            // Before a basket is created for the user, the lookup returns 0.
            Assert.Equal(0, cKarfa.saekjaVirkaKorfuInnra(notandi, vs, st));
            cKarfa k = new cKarfa(vs, notandi, "innra");
            Assert.Equal(k.idKarfa, cKarfa.saekjaVirkaKorfu(notandi, vs));
            Assert.Equal(k.idKarfa, cKarfa.saekjaVirkaKorfuInnra(notandi, vs, st));
            k.setjaIkorfu(aKassi, k.idKarfa);
            cKarfa opin = new cKarfa(k.idKarfa);
            // The name and address come from the notendur row inserted in the constructor.
            Assert.Equal($"{notandi}|Jón {e}|Virk|innra|Jón {e}|Gata 1, 101 Reykjavík|{vs}", G(opin.dtKarfa.Rows[0], "notandi", "nafn", "stada", "skrad", "skrad_af", "heimilisfang", "vorslustofnun"));
            Assert.Equal(aKassi + "|Móttekið", G(Ein(opin.dtItem), "audkenni", "stada"));

            k.skraKorfuInnriVefur(st); // önnur virk karfa sama eiganda, án lokadags
            Assert.Equal(2, I("SELECT count(*) FROM karfa WHERE notandi = @p0 AND stada = 'Virk' AND dagslokid IS NULL", notandi));
        }

        [Fact]
        public void Óskalisti()
        {
            string safn = "Safn " + e;
            // Two distinct items remain for this user; the other user's wish in the same
            // collection is not counted.
            foreach (string a in new[] { aKassi, aKassi, aÖrk }) cKarfa.skraItem(a, notandi, safn); // ekki tvískráð
            cKarfa.skraItem(aAfh, "annar" + e, safn); // ósk annars notanda í sama safni
            Assert.Equal(2, cKarfa.saekjaItemLista(notandi).Rows.Count);
            DataTable dt = cKarfa.saekjaItemLista2(notandi).Tables.Cast<DataTable>().Single();
            // saekjaItemLista2 returns one table per collection, named after it. dtToString joins
            // the identifiers with '/'.
            Assert.Equal(safn + ":" + aKassi + "/" + aÖrk, dt.TableName + ":" + new cKarfa().dtToString(dt));
            Assert.Equal(safn, Ein(cKarfa.saekjaVorslustofnanir(notandi))[0]);
            cKarfa.fjarlægjaItem(aKassi, notandi);
            Assert.Equal(aÖrk, Ein(cKarfa.saekjaItemLista(notandi))[0]);
            cKarfa.fjarlaegjaOllItem(notandi);
            Assert.Empty(cKarfa.saekjaItemLista(notandi).Rows);
        }

        [Fact]
        public void HlutirSettirÍKörfuFærðirOgFjarlægðir()
        {
            cKarfa k = new cKarfa(vs, notandi, "innra");
            int id = k.idKarfa;
            k.setjaIkorfuInnra(kassi, aKassi, id, st); // skráður: gögnin afrituð úr skráningunni
            // Copies the box's id and title from the skráning, plus the creator followed by
            // afhendingar_tilfærslur. The location defaults to lestrarsalur and the status to
            // Móttekið.
            Assert.Equal($"{kassi}|Kassi {e}|{skjHeiti} A{e}|lestrarsalur|Móttekið", P("sid, heiti, skjalamyndari, staddur, stada", aKassi, id));
            Assert.True(Óskráð(k, aÓskráð + "-a", "lestrarsalur", true));
            Assert.False(Óskráð(k, aÓskráð + "-b"));
            Assert.Equal("Bið Móttekið", P("stada", aÓskráð + "-a", id) + " " + P("stada", aÓskráð + "-b", id));

            for (int i = 0; i < 3; i++) k.setjaIkorfu(aÖrk + i, id); // hámark fimm
            k.setjaIkorfuInnra(kassi, aKassi, id, st);
            Assert.Equal(5, k.fjoldiIkorfu());
            // The box was offered twice, but only one unfinished order exists for it, so no
            // duplicate row was added.
            Assert.Equal(1, cKarfa.fjoldiOlokid(aKassi));

            cKarfa.skiptaUmStad(aKassi, "Viðgerð", st);
            cKarfa.uppSkiladag(id, aKassi, "2030-05-01", st);
            Assert.Equal("Viðgerð|2030-05-01", P("staddur, skiladagur", aKassi, id));
            int röð = I("SELECT id FROM pontun WHERE audkenni = @p0", aÓskráð + "-b");
            // Passing the existing row id röð updates that order in place: its id is unchanged
            // while status and location change.
            cKarfa.setjaIkorfuInnraTekiðUt(0, röð, aÓskráð + "-b", id, "Skrifstofa", st, "Innihald", "Heiti", "U" + e, "1990");
            Assert.Equal(röð + "|Skoðun|Skrifstofa", P("id, stada, staddur", aÓskráð + "-b", id));

            k.eydaUrKorfu(aÖrk + 0);
            k.eydaUrKorfu(aÖrk + 1, id);
            cKarfa.eyðaÚtÖskju(aÓskráð + "-a", id, st);
            // Two sheets and the -a item are removed, leaving two items.
            Assert.Equal(2, k.fjoldiIkorfu());
        }

        [Fact]
        public void VerkferliHlutarOgLokunKörfu()
        {
            cKarfa k = new cKarfa(vs, notandi, "innra");
            int id = k.idKarfa;
            k.setjaIkorfuInnra(kassi, aKassi, id, st);
            Óskráð(k, aÓskráð);
            foreach (string s in new[] { "Óafgreitt", "Útlán", "Ófrágengið" }) cKarfa.stadaPontunBreytt(aKassi, id, s, "", st, "2030-05-01");
            // Three status steps fill hver_sotti, hver_lanadi and hver_tok. In MySQL each IS NOT
            // NULL test is 1 or 0, so the sum 3 means all three dates were set.
            Assert.Equal($"Ófrágengið|{st}|{st}|{st}|2030-05-01|3", P("stada, hver_sotti, hver_lanadi, hver_tok, skiladagur, (dags_sott IS NOT NULL) + (dags_lanad IS NOT NULL) + (dags_skilad IS NOT NULL)", aKassi, id));

            cKarfa.stadaPontunBreytt(aKassi, id, "Lokið", "Ófrágengið", st, "");
            Assert.Equal(1, cKarfa.fjoldiLokid(id, st)); // telur ólokna hluti
            Assert.Equal("Virk", K("stada", id));
            cKarfa.stadaPontunBreytt(aÓskráð, id, "Lokið", "Móttekið", st, ""); // síðasti hluturinn lokar körfunni
            Assert.Equal(0, cKarfa.fjoldiLokid(id, st));
            Assert.Equal("Lokið|1", K("stada, dagslokid IS NOT NULL", id));

            cKarfa.stadaAfturKollud(aKassi, id, "Lokið", st); // skref til baka opnar körfuna aftur
            Assert.Equal("Ófrágengið", P("stada, dags_lokid, hver_lauk", aKassi, id));
            Assert.Equal("Virk", K("stada, dagslokid", id));

            // Closing, reactivating and status recalculation produce Lokið, Virk with NULL
            // dagslokid, then Lokið with a date. endurVirkjaKorfu reopens the basket, and
            // dagslokid is absent from the final string, being NULL again.
            cKarfa.korfuLokid(id.ToString());
            string saga = K("stada", id);
            cKarfa.korfuEndurVirk(id.ToString());
            saga += " " + K("stada, dagslokid IS NULL", id);
            cKarfa.uppFæraStöðuPöntunar(id.ToString());
            saga += " " + K("stada, dagslokid IS NOT NULL", id);
            cKarfa.endurVirkjaKorfu(id, st);
            cKarfa.breytaLanthega(id, "Nýr", "0101019999", st);
            Assert.Equal("Lokið Virk|1 Lokið|1 Virk|Nýr|0101019999", saga + " " + K("stada, dagslokid, nafn, notandi", id));
        }

        [Fact]
        public void HausgögnKörfu()
        {
            cKarfa k = new cKarfa(vs, notandi, "innra");
            int id = k.idKarfa;
            k.setjaIkorfuInnra(kassi, aKassi, id, st);
            k.skraMalsnumer("M-" + e);
            k.skraSkilaBod("Til safns");
            Assert.Equal("Til safns", K("skilabod", id));
            // Writes the same skilabod column as skraSkilaBod, so the later value "Innra" is what
            // the check at 676 sees.
            k.skraSkilaBodInnra("Innra", st);
            cKarfa.uppFæraAthugasemdirKorfu(id, "Aths " + e, st);
            cKarfa.uppFæraHeimilisfangKorfu(notandi, "Gata 2, 200 Kópavogur", st);
            Assert.Equal("Innra|Gata 2, 200 Kópavogur", K("skilabod, heimilisfang", id));
            Assert.Equal("M-" + e, cKarfa.saekjaMalsnumer(id.ToString()));
            Assert.Equal("Aths " + e, cKarfa.sækjaAthugasemdirKörfu(st, id));
            Assert.Equal(cKarfa.sækjaInfo(id).Rows[0]["dagspantad"].ToString(), cKarfa.saekjaDags(notandi));
            // A user with no basket gets this fixed message instead of a date.
            Assert.Equal("Notandi hefur aldrei pantað", cKarfa.saekjaDags("X" + e));
            Assert.Equal("lestrarsalur", cKarfa.saekjaStaddur(st, aKassi));
            // Expected output shows the format yyyy-MM-dd HH:mm:ss with a 24-hour clock.
            Assert.Equal("2024-03-05 07:08:09", k.formattaDags(new DateTime(2024, 3, 5, 7, 8, 9)));
        }

        [Fact]
        public void InnihaldKörfu()
        {
            cKarfa k = new cKarfa(vs, notandi, "innra");
            int id = k.idKarfa;
            k.setjaIkorfuInnra(kassi, aKassi, id, st);
            Óskráð(k, aÓskráð);
            k.skraSkilaBod("Boð " + e);
            Assert.Equal(2, cKarfa.saekjaKorfu(notandi).Rows.Count);
            DataSet ds = new DataSet();
            ds.Tables.Add(cKarfa.saekjaKorfu(id));
            // dsToString joins the identifiers of every table in the set with '/'.
            Assert.Equal(aKassi + "/" + aÓskráð, k.dsToString(ds));

            // staðsetning og aðgengi: kassi úr skráningu (staðsetning yfirskráningar), óskráður hlutur úr afhendingaskrá
            Assert.Equal(new[] { $"{aKassi}|Hilla {e}|Lokað", $"{aÓskráð}|Bretti {e}|Takmarkaður" },
                cKarfa.saekjaInnihaldKorfuInnra(id, "Móttekið", st).Rows.Cast<DataRow>().Select(r => G(r, "audkenni", "staðsetning", "skilyrði_aðgengi")));
            // Both items are still Móttekið, so filtering by Lokið returns nothing.
            Assert.Empty(cKarfa.saekjaInnihaldKorfuInnra(id, "Lokið", st).Rows);
            Assert.Equal(aÓskráð, Ein(cKarfa.saekjaInnihaldKorfuInnraOskrad(id, "Móttekið", st))["audkenni"]);
            Assert.Equal(aÓskráð, Ein(cKarfa.saekjaInnihaldKorfuInnraAlltOskrad(id, st))["audkenni"]);
            Assert.Single(Mín(cKarfa.saekjaInnihaldKorfuInnraAlltOskrad("Móttekið", st), id));
            Assert.Equal(2, cKarfa.saekjaInnihaldKorfuInnraAllt(id, st).Rows.Count);
            Assert.Equal(2, Mín(cKarfa.saekjaInnihaldKorfuInnraAllt("Móttekið", st), id).Length);
            // The range 0 to int.MaxValue admits every basket, so both of this basket's items
            // appear.
            Assert.Equal(2, Mín(cKarfa.saekjaInnihaldKorfuInnraAlltLokid("Móttekið", st, 0, int.MaxValue), id).Length);

            // Sheets under the box are listed by the box's identifier.
            Assert.Equal(aÖrk, Ein(cKarfa.saekjaInnihaldKorfuArkirInnra(aKassi, st))["auðkenni"]);
            Assert.Equal("Örk " + e, Ein(cKarfa.saekjaInnihaldKorfuArkirSkraPontun(aKassi, st))["heiti"]);
            Assert.Equal($"Bréf {e}|1990-1995", G(Ein(cKarfa.saekjaInnihaldKorfuAfhendingInnihaldInnra(afhId.ToString(), st)), "yfirlit_innihald", "tímabil"));
            Assert.Equal("Afhending " + e, Ein(cKarfa.saekjaInnihaldAfhendingarSkraPontun(afhId.ToString(), st))["heiti"]);
            Assert.Equal($"{aKassi}|Innihald Kassi|{skjHeiti}|Boð {e}", G(Ein(cKarfa.saekjaKorfuInfo(id)))); // aðeins skráðir hlutir
        }

        [Fact]
        public void BiðraðirEftirStöðuOgKörfurNotanda()
        {
            cKarfa k = new cKarfa(vs, notandi, "innra");
            int id = k.idKarfa;
            k.setjaIkorfuInnra(kassi, aKassi, id, st);
            // Six unregistered items, each moved from Móttekið to one status, plus the box still
            // Móttekið, give seven orders in the basket.
            foreach (string s in new[] { "Bið", "Óafgreitt", "Útlán", "Ófrágengið", "Skoðun", "Lokið" })
            {
                Óskráð(k, aÓskráð + "-" + s);
                cKarfa.stadaPontunBreytt(aÓskráð + "-" + s, id, s, "Móttekið", st, "");
            }
            foreach (DataTable dt in new[] { cKarfa.saekjaAllarKorfurBidLista(st), cKarfa.saekjaAllarKorfurOafgreitt(st) })
                Assert.Equal("1|7", G(Mín(dt, id).Single(), "fjoldi", "fjoldiAlls"));
            foreach (DataTable dt in new[] { cKarfa.saekjaAllarKorfurUtlan(st), cKarfa.saekjaAllarKorfurOfraGengið(st), cKarfa.saekjaAllarKorfurSkodun(st), cKarfa.saekjaAllarKorfurLokid(st) })
                Assert.Equal("1", G(Mín(dt, id).Single(), "fjoldi"));
            Assert.Equal(aÓskráð + "-Bið", Mín(cKarfa.saekjaAllarKorfurBid(st), id).Single()["audkenni"]);
            Assert.Equal("1|0|1", G(Mín(cKarfa.saekjaAllarKorfurEftirStodu(st, "Móttekið"), id).Single(), "fjoldiMott", "fjoldiBid", "fjoldiAlls")); // telur kassa
            Assert.All(cKarfa.saekjaFjoldHverStadaKarfa(st).Rows[0].ItemArray, x => Assert.True(Convert.ToInt32(x) >= 1));

            // Active-order lists differ in scope: five rows for this basket in the all-baskets
            // list, six for the user.
            Assert.Equal(5, Mín(cKarfa.saekjaVirkarPantanir(st), id).Length);
            Assert.Equal(6, cKarfa.saekjaVirkarPantanirNotanda(st, notandi).Rows.Count);
            Assert.Equal("Virk", Ein(cKarfa.saekjaAllarKorfurNotanda(notandi))["Stada"]);
            Assert.Equal(7, cKarfa.saekjaAllarKorfurNotandaInnra(st, notandi).Rows.Count);
            Assert.Equal("1", cKarfa.saekjaFjoldaPantana(notandi));
            Assert.Equal("Jón " + e, Ein(cKarfa.saekjaAllarVirkarKorfur(vs))["nafn"]);
            Assert.Single(cKarfa.saekjaAllarKorfur(vs).Rows);
            Assert.Equal($"{skjHeiti}|{aKassi}|{notandi}", G(Ein(cKarfa.saekjaUtlanaLIsta(vs, st)), "skjalamyndari", "audkenni", "kennitala"));
            Assert.Equal("Hilla " + e, cKarfa.saekjaUtlanaListaInnra(st).Select("auðkenni = '" + aKassi + "'").Single()["staðsetning"]);

            Assert.Empty(cKarfa.saekjaAllarKlaradarKorfur(vs).Rows);
            // Once closed, the basket moves from the active list to the completed list.
            cKarfa.korfuLokid(id.ToString());
            Assert.Equal(id, Ein(cKarfa.saekjaAllarKlaradarKorfur(vs))["karfa"]);
            Assert.Empty(cKarfa.saekjaAllarVirkarKorfur(vs).Rows);
        }

        [Fact]
        public void ErHluturÚtiOgSagaHans()
        {
            cKarfa k = new cKarfa(vs, notandi, "innra");
            int id = k.idKarfa;
            k.setjaIkorfuInnra(kassi, aKassi, id, st);
            // With the box in an active order, its accession counts as out; the unregistered
            // identifier does not.
            Assert.True(cKarfa.erHluturUti(aAfh));
            Assert.False(cKarfa.erHluturUti(aÓskráð));
            Assert.Single(cKarfa.saekjaErKassiIpontun(aKassi, id, st).Rows);
            Assert.Equal(notandi, Ein(cKarfa.saekjaPöntunKassa(aAfh, st))["notandi"]);

            // Finishing the order clears the out flag and the open-order lookups. The row then
            // appears only in the history.
            cKarfa.stadaPontunBreytt(aKassi, id, "Lokið", "Útlán", st, "");
            Assert.False(cKarfa.erHluturUti(aAfh));
            Assert.Empty(cKarfa.saekjaErKassiIpontun(aKassi, id, st).Rows);
            Assert.Empty(cKarfa.saekjaPöntunKassa(aAfh, st).Rows);
            Assert.Equal("Lokið", Ein(cKarfa.saekjaSöguKorfuInnra(aKassi, st))["stada"]);
            Assert.Equal(notandi, Ein(cKarfa.saekjaSöguKorfuInnraOffline(aKassi, st))["notandi"]);
            Assert.Equal(aKassi, Ein(cKarfa.sækjaPantanirAuðkenni(aAfh))["audkenni"]);
        }

        [Fact]
        public void LeitAðPöntunum()
        {
            cKarfa k = new cKarfa(vs, notandi, "innra");
            k.setjaIkorfuInnra(kassi, aKassi, k.idKarfa, st);
            Óskráð(k, aÓskráð);
            string dag = DateTime.Now.ToString("yyyy-MM-dd");
            // Filters on user, creator, level, date range, accession identifier and basket number
            // together narrow the result to the box row.
            Assert.Equal($"{k.idKarfa}|Móttekið|Jón {e}|{aKassi}", G(Ein(cKarfa.leitKorfur(notandi, skjHeiti, "Kassi", dag, dag, aAfh, k.idKarfa.ToString())), "karfa", "stada", "nafn", "audkenni"));
            Assert.Equal(2, cKarfa.leitKorfur(notandi, "", "", dag, "", "", "").Rows.Count);
            // An end date before today excludes everything.
            Assert.Empty(cKarfa.leitKorfur(notandi, "", "", "", "2000-01-01", "", "").Rows);
        }

        [Fact]
        public void KarfaSemXml()
        {
            cKarfa k = new cKarfa(vs, notandi, "innra");
            // An empty basket produces an empty string, not an empty XML element.
            Assert.Equal("", k.buaTilXml(k.idKarfa, new cSkráning()));
            k.setjaIkorfu(aKassi, k.idKarfa);
            string xml = k.buaTilXml(k.idKarfa, new cSkráning());
            Assert.StartsWith("<karfa><notandi>" + notandi + "</notandi>", xml);
            Assert.EndsWith($"<korfunumer>{k.idKarfa}</korfunumer><pantanir><pontun><heiti>Kassi {e}</heiti><audkenni>{aKassi}</audkenni><skjalamyndari>{skjHeiti}</skjalamyndari><timabil>1976-1980</timabil><upplysingastig>Kassi</upplysingastig><magnlysing></magnlysing></pontun></pantanir></karfa>", xml);
            cSkráning s = new cSkráning();
            s.sækjaSkráninguVefur(aKassi);
            // No assertion: the test passes as long as the call doesn't throw.
            k.xmlfjor(s);
        }

        [Fact]
        public void AuðkenniÍTilvísunOgTilBaka()
        {
            cKarfa k = new cKarfa();
            string tilvísun = k.auðkenniTilvísun(aKassi);
            // The citation puts the archive code in italics, then the creator's name and the year
            // and box parts of the identifier.
            Assert.Equal("<i>ÞÍ</i>. " + skjHeiti + " 1976-0 3", tilvísun);
            // The reverse conversion takes the citation with tags stripped and returns the
            // identifier wrapped in double quotes.
            Assert.Equal("\"" + aKassi + "\"", k.tilvísunAuðkenni(tilvísun.Replace("<i>", "").Replace("</i>", "")));
        }

        [Fact]
        public void KörfumNotandaEytt()
        {
            cKarfa k = new cKarfa(vs, notandi, "innra");
            k.setjaIkorfu(aKassi, k.idKarfa);
            cKarfa.skraItem(aKassi, notandi, "Safn " + e);
            // An empty return string goes with all of the user's baskets, wish-list rows and
            // orders being removed.
            Assert.Equal("", cKarfa.eyðaKörfu(notandi));
            Assert.Equal(0, I("SELECT (SELECT count(*) FROM karfa WHERE notandi = @p0) + (SELECT count(*) FROM khlutir WHERE notandi = @p0) + (SELECT count(*) FROM pontun WHERE karfa = @p1)", notandi, k.idKarfa));
        }

        [Fact]
        public void GátsummaPantana()
        {
            DataTable dt = cKarfa.sækjaChecksumPontunar();
            // Checksums are returned for pontun then karfa, both qualified by database name, and
            // neither is NULL.
            Assert.Equal("geymsluskrá.pontun geymsluskrá.karfa", string.Join(" ", dt.Rows.Cast<DataRow>().Select(r => r["Table"])));
            Assert.DoesNotContain(DBNull.Value, dt.Rows.Cast<DataRow>().Select(r => r["Checksum"]));
        }

        [Fact]
        public void TölfræðiYfirTímabil()
        {
            // Tvær lokaðar körfur (innri og af vef) á einkvæmum degi D; lánað D+2, skilað D+4 (kassi) eða D+6 (óskráð afhending).
            DateTime d = new DateTime(1990, 1, 1).AddDays(new Random().Next(7300)).AddHours(10);
            string fra = d.ToString("yyyy-MM-dd"), til = d.ToString("yyyy-MM-dd 23:59"), salur = "Salur " + e;
            cKarfa k1 = new cKarfa(vs, notandi, "innra"), k2 = new cKarfa(vs, notandi, "vefur");
            k1.setjaIkorfuInnra(kassi, aKassi, k1.idKarfa, st);
            Óskráð(k1, aÓskráð, salur);
            k2.setjaIkorfuInnra(kassi, aKassi, k2.idKarfa, st);
            cKarfa.skiptaUmStad(aKassi, salur, st);
            // Walking every item in both baskets through Útlán, Ófrágengið and Lokið also closes
            // both baskets.
            foreach (cKarfa k in new[] { k1, k2 })
                foreach (string s in new[] { "Útlán", "Ófrágengið", "Lokið" })
                    foreach (string a in new[] { aKassi, aÓskráð }) cKarfa.stadaPontunBreytt(a, k.idKarfa, s, "", st, "");
            Assert.Equal("Lokið Lokið", K("stada", k1.idKarfa) + " " + K("stada", k2.idKarfa));
            // All of this user's orders are set to day d and the user's registration to d. Lending
            // is set to d+2 and return to d+4 for registered rows (sid ≠ 0) or d+6 for sid 0.
            Grunnur.Q("UPDATE karfa SET dagspantad = @p1 WHERE notandi = @p0; UPDATE notendur SET dags_skráð = @p1 WHERE id = @p0; UPDATE pontun p, karfa k SET p.dags_lanad = k.dagspantad + INTERVAL 2 DAY, p.dags_skilad = k.dagspantad + INTERVAL IF(p.sid = 0, 6, 4) DAY WHERE p.karfa = k.karfa AND k.notandi = @p0", notandi, d);

            Func<DataTable, string> sal = dt => G(dt.Select("staddur = '" + salur + "'").Single());
            Assert.Equal("3|2|" + salur, sal(cKarfa.sækjaHvertFóreftirDagsetningu(st, fra, til, "")));
            // Three orders in the hall: days from lending to return are 2, 2 and 4, giving an
            // average of 2.67, a maximum of 4 and a minimum of 2.
            Assert.Equal(salur + "|2.67|4|2", sal(cKarfa.sækjaTimaHvertFór(st, fra, til, "")));
            // Every order was lent two days after it was placed, so the average, maximum and
            // minimum are all 2.
            Assert.Equal(salur + "|2.00|2|2", sal(cKarfa.sækjaAfgreiðslutíma(st, fra, til, "")));
            // Of the three orders, the unregistered one counts under afhendingaskrá access and the
            // two registered box orders under registry access.
            Assert.Equal(salur + "|1|1", sal(cKarfa.adgangurAfhending(st, fra, til, "")));
            Assert.Equal(salur + "|2|2", sal(cKarfa.adgangurGeymsla(st, fra, til, "")));
            Assert.Equal("3|2|" + d.Month, G(Ein(cKarfa.sækjaFjoldiDag(st, fra, til, ""))));
            Assert.Single(cKarfa.sækjaNotendurPantad(st).Select("notandi = '" + notandi + "'"));
            // The "13" argument matches the 13-character user id built in the constructor.
            Assert.Equal($"Gestur|Jón {e}|3|2|2.67|4", G(Ein(cKarfa.sækjaNotendurPantad(st, fra, til, "allir", "öskjum", "13"))));
            Assert.Equal(new[] { $"Geymsluskrá|{skjHeiti} A{e} A{e}|2", $"Afhendingaskrá|Óskráður myndari U{e}|1" }, cKarfa.sækjaOftastPantad(st, fra, til, "Öll", "").Rows.Cast<DataRow>().Select(r => G(r)));
            Assert.Equal($"Geymsluskrá|{skjHeiti} A{e} A{e}|Kassi {e}|2", G(Ein(cKarfa.sækjaOftastPantadGagn(st, fra, til, "1", "13"))));
            Assert.Equal("1|2", G(Ein(cKarfa.pantadUr(st, fra, til, ""))));
            Assert.Equal("innra|1 vefur|1", string.Join(" ", cKarfa.pantadFra(st, fra, til, "").Rows.Cast<DataRow>().Select(r => G(r)).OrderBy(x => x)));
            Assert.Equal("1 1 1 1 1|1 2 2 1 2", string.Join("|", cKarfa.almenntPantad(st, fra, til).Rows.Cast<DataRow>().Select(r => G(r).Replace("|", " ")).OrderBy(x => x)));
            Assert.Equal((d.Year - 1970) + "|1", G(Ein(cKarfa.notendurAldur(st, fra, til, ""))));
            // The address is split at its comma, so the postcode part keeps its leading space.
            Assert.Equal(" 101 Reykjavík|1", G(Ein(cKarfa.notendurHeimili(st, fra, til, ""))));
            Assert.Equal($"{d.Year}|{d.Month}|Gestur|1", G(Ein(cKarfa.notendurNyskrad(fra, til, "", "Gestur"))));
            Assert.Equal("1|1|0|0|0", G(Ein(cKarfa.notendurHlutverk(st, fra, til, ""))));
            Assert.Single(cKarfa.saekjaArtalPantad(st).Select("ar = " + d.Year));
        }
    }
}
