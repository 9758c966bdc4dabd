/*
 * Tests cSkjalamyndari against a live MySQL database: saving and lookup by identifier or any name,
 * relations seen from both sides, list queries with filters, the per-institution delivery list,
 * and deactivation and deletion. Each test tags its rows with a unique suffix from
 * Grunnur.Einkvæmt. Queries over whole tables are therefore checked by membership, and exact
 * counts are asserted only where a filter limits rows to this test's data. Helpers either save
 * through Vista as callers do or insert registration rows directly with SQL.
 */
using System;
using System.Data;
using System.Linq;
using MySql.Data.MySqlClient;
using Xunit;

namespace ClassLibraryGeymir.Tests
{
    public class SkjalamyndariTests
    {
        /// <summary>Skjalamyndari vistaður eins og kallari gerir (auðkenni búið til af Vista).</summary>
        static cSkjalamyndari NýrSkjalamyndari(string strHeiti, string strVarsla, string strGerð = null)
        {
            cSkjalamyndari s = new cSkjalamyndari();
            s.Heiti = strHeiti;
            s.AuðkenniVörslustofnunar = strVarsla;
            if (strGerð != null) s.Gerð = strGerð;
            s.Vista("prófari");
            return s;
        }

        /// <summary>Skráning (afhending) sem nefnir skjalamyndarann, sett beint inn með SQL.</summary>
        static int NýSkráning(int iVarsla, cSkjalamyndari s, int iTilbuin) =>
            Convert.ToInt32(Grunnur.Scalar("INSERT INTO `skráningar` (`vörslustofnun`, `skjalamyndari`, `upplýsingastig`, `tilbuin`, `heiti`, `heiti_skjalamyndara`) VALUES (@v, @s, 'Afhending', @t, @h, @h); SELECT LAST_INSERT_ID();",
                new MySqlParameter("@v", iVarsla), new MySqlParameter("@s", s.ID), new MySqlParameter("@t", iTilbuin), new MySqlParameter("@h", s.Heiti)));

        /// <summary>
        /// Compares string forms, so an int id matches whether the column comes back as int, long
        /// or string.
        /// </summary>
        static bool Inniheldur(DataTable dt, string strDálkur, object gildi) => dt.Rows.Cast<DataRow>().Any(r => r[strDálkur].ToString() == gildi.ToString());
        static bool Í(DataTable dt, cSkjalamyndari s) => Inniheldur(dt, "skjalamyndari", s.ID);

        [Fact]
        public void SkjalamyndariBúinnTilSótturOgBreytt()
        {
            string x = Grunnur.Einkvæmt();
            cSkjalamyndari s = new cSkjalamyndari();
            // A fresh object starts with defaults that exist as keys in its lookup tables.
            // Rows.Find needs a primary key on each table, so these checks also confirm one is
            // set.
            Assert.NotNull(s.GerðalistiStofnunar.Rows.Find(s.Gerð));
            Assert.NotNull(s.Skráningarstöðulisti.Rows.Find(s.Skráningarstaða));
            Assert.NotNull(s.Skráningarstigalisti.Rows.Find(s.Skráningarstig));
            Assert.NotEqual("", s.skilaAthugasemdumDálks("heiti"));
            s.Heiti = "Skjalamyndari " + x; s.ErlentHeiti = "Foreign " + x; s.AnnaðHeiti = "Annað " + x; s.AnnaðHeitiAðlagað = "Aðlagað " + x;
            s.Vista("prófari");
            Assert.True(s.ID > 0);
            // Saving assigns an identifier of at least four digits.
            Assert.Matches("^[0-9]{4,}$", s.Auðkenni);

            cSkjalamyndari a = new cSkjalamyndari(s.ID);
            // With no type given, the saved type reads back as "Opinber stofnun".
            Assert.Equal(("Skjalamyndari " + x, "Opinber stofnun", s.Auðkenni, "prófari"), (a.Heiti, a.Gerð, a.Auðkenni, a.Hver_skráði));
            Assert.StartsWith("Stofnað: ", a.Dagsetningar);
            // The string constructor finds the same row from the identifier or from any of the
            // four names.
            foreach (string strLeit in new[] { s.Auðkenni, s.Heiti, s.ErlentHeiti, s.AnnaðHeiti, s.AnnaðHeitiAðlagað })
                Assert.Equal(s.ID, new cSkjalamyndari(strLeit).ID);

            a.Saga = "Saga " + x; a.Gerð = "Félag/samtök";
            a.Vista("breytir");
            cSkjalamyndari b = new cSkjalamyndari();
            b.sækjaSkjalamyndara(s.ID);
            Assert.Equal((s.ID, "Saga " + x, "Félag/samtök", "breytir", "prófari"), (b.ID, b.Saga, b.Gerð, b.Hver_breytti, b.Hver_skráði));
            Assert.StartsWith("Breytt: ", b.Dagsetningar);
            // An unknown name resets ID to 0 and Auðkenni to empty rather than keeping the values
            // loaded earlier.
            b.sækjaSkjalamyndara("ekki til " + x);
            Assert.Equal((0, ""), (b.ID, b.Auðkenni));
        }

        [Fact]
        public void TengslSkjalamyndaraSéðFráBáðumHliðum()
        {
            string x = Grunnur.Einkvæmt();
            cSkjalamyndari yfir = NýrSkjalamyndari("Yfir " + x, "Þí"), undir = NýrSkjalamyndari("Undir " + x, "Þí");
            foreach (string strGerð in new[] { "Undirstofnun", "Arftaki" })
            {
                // Two relations of different types are added from yfir's side only; vistaTengs
                // stores the new rows.
                DataRow r = yfir.Tengs.NewRow();
                r["skjalID"] = undir.ID; r["heiti"] = undir.Heiti; r["gerð_tengsla"] = strGerð;
                yfir.Tengs.Rows.Add(r);
            }
            yfir.vistaTengs(yfir.Tengs);

            // Sorted by id, the first row is the Undirstofnun relation exactly as stored, with
            // yfir in skjalamyndari.
            DataRow t = new cSkjalamyndari(yfir.ID).Tengs.Select("", "id")[0];
            Assert.Equal((yfir.ID, undir.ID, "Undirstofnun"), (Convert.ToInt32(t["skjalamyndari"]), Convert.ToInt32(t["skjalID"]), t["gerð_tengsla"].ToString()));
            cSkjalamyndari u = new cSkjalamyndari(undir.ID);
            // Seen from undir, each row is inverted: the two ids swap, Undirstofnun reads as
            // Yfirstofnun, Arftaki reads as Forveri, and heiti is the other party's name.
            Assert.Equal(new[] { (undir.ID, yfir.ID, "Yfirstofnun", yfir.Heiti), (undir.ID, yfir.ID, "Forveri", yfir.Heiti) },
                u.Tengs.Select("", "id").Select(o => (Convert.ToInt32(o["skjalamyndari"]), Convert.ToInt32(o["skjalID"]), o["gerð_tengsla"].ToString(), o["heiti"].ToString())));
            Assert.Single(cSkjalamyndari.sækjaTengslFraID(Convert.ToInt32(t["id"])).Rows);
            // Lookup by creator id finds both relations from the side they were not saved on.
            Assert.Equal(2, cSkjalamyndari.sækjaTengslFraIDSkjalaMyndara(undir.ID).Rows.Count);

            DataRow[] tengsl = u.Tengs.Select("", "id");
            // The edit from the inverted side lands on the stored row, and the stored type stays
            // Undirstofnun. Deleting the second row removes the Arftaki relation.
            tengsl[0]["lýsing_tengsla"] = "Lýsing " + x;   // breytt séð frá hinni hliðinni
            tengsl[1].Delete();
            u.vistaTengs(u.Tengs);
            t = new cSkjalamyndari(yfir.ID).Tengs.Rows.Cast<DataRow>().Single();
            Assert.Equal(("Lýsing " + x, "Undirstofnun"), (t["lýsing_tengsla"].ToString(), t["gerð_tengsla"].ToString()));

            u.eydaTengslum(u.ID);   // vistað frá hlið u: röðin er nú skráð á u
            Assert.Empty(cSkjalamyndari.sækjaTengslFraIDSkjalaMyndara(undir.ID).Rows);
        }

        [Fact]
        public void GildiOgIdFlettUpp()
        {
            string x = Grunnur.Einkvæmt(), strVarsla = "V" + x;
            Grunnur.NýVörslustofnun(strVarsla);
            cSkjalamyndari s = new cSkjalamyndari();
            s.Heiti = "Fletta " + x; s.ErlentHeiti = "Lookup " + x; s.AnnaðHeiti = "Annað " + x; s.AuðkenniVörslustofnunar = strVarsla;
            s.Vista("prófari");
            cSkjalamyndari s2 = NýrSkjalamyndari("Fletta2 " + x, strVarsla);

            Assert.Equal(s.Heiti, cSkjalamyndari.sækjaEinindi(s.ID, "heiti"));
            Assert.Equal(s.ID.ToString(), cSkjalamyndari.sækjaIdEftirNafni(s.Heiti));
            Assert.Equal(s.ID.ToString(), cSkjalamyndari.sækjaIdEftirÖllumNöfnum(s.ErlentHeiti));
            Assert.Equal(s.ID.ToString(), cSkjalamyndari.sækjaIdEftirOllumNofnum(s.AnnaðHeiti));
            Assert.Equal(s.ID.ToString(), cSkjalamyndari.sækjaIdEftirAuðkenni(s.Auðkenni));
            Assert.Equal(s.Heiti, cSkjalamyndari.sækjaHeitiEftirAudkenni(s.Auðkenni));
            // The highest identifier at the institution is the second creator's, since identifiers
            // are assigned in increasing order.
            Assert.Equal(s2.Auðkenni, cSkjalamyndari.sækjaHæstaIdSkjalamyndara(strVarsla));
            Assert.Equal(2, cSkjalamyndari.sækjaFjoldaSkjalamyndaraVorslu(strVarsla));
        }

        [Fact]
        public void SkjalamyndararListaðir()
        {
            string x = Grunnur.Einkvæmt(), strVarsla = "V" + x;
            Grunnur.NýVörslustofnun(strVarsla, "Safn " + x);
            cSkjalamyndari a = NýrSkjalamyndari("Listi " + x + " A", strVarsla), b = NýrSkjalamyndari("Listi " + x + " B", strVarsla);

            // The full list marks an active creator "Já" in the virkur column.
            DataTable dt = cSkjalamyndari.sækjaSkjalamyndaralista();
            Assert.Equal("Já", dt.Rows.Cast<DataRow>().Single(r => Convert.ToInt32(r["id"]) == a.ID)["virkur"]);
            // The name filter returns both creators in save order, a before b.
            Assert.Equal(new[] { a.ID, b.ID }, cSkjalamyndari.sækjaSkjalamyndaralista("Listi " + x).Rows.Cast<DataRow>().Select(r => Convert.ToInt32(r["id"])));
            // The list excludes only the given id.
            dt = cSkjalamyndari.sækjaSkjalamyndaralistaMinusEinn(a.ID);
            Assert.True(!Inniheldur(dt, "id", a.ID) && Inniheldur(dt, "id", b.ID));
            // Filtering by name and institution code finds both creators. The same name under code
            // "Þí" finds none.
            Assert.Equal(2, cSkjalamyndari.sækjaSkjalamyndaralistaMina("Listi " + x, strVarsla).Rows.Count);
            Assert.Empty(cSkjalamyndari.sækjaSkjalamyndaralistaMina("Listi " + x, "Þí").Rows);
            dt = cSkjalamyndari.sækjaSkjalamyndaralistaVörsluStofnunar(strVarsla);
            // The institution list joins in the institution's public name.
            Assert.Equal((2, "Safn " + x), (dt.Rows.Count, dt.Rows[0]["opinbert_heiti"].ToString()));
            Assert.Equal(a.Auðkenni, cSkjalamyndari.sækjaSkjalamyndaraTafla(a.ID).Rows[0]["auðkenni"]);
        }

        [Fact]
        public void SkjalamyndararMeðAfhendingar()
        {
            string x = Grunnur.Einkvæmt();
            int iVarsla = Grunnur.NýVörslustofnun("V" + x);
            cSkjalamyndari einka = NýrSkjalamyndari("Einka " + x, "V" + x, "Einkafyrirtæki"), fjolsk = NýrSkjalamyndari("Fjölsk " + x, "V" + x, "Fjölskylda");
            cSkjalamyndari ánAfhendingar = NýrSkjalamyndari("Án " + x, "V" + x, "Einkafyrirtæki");
            // einka gets a finished delivery (1), fjolsk an unfinished one (0), and ánAfhendingar
            // none.
            NýSkráning(iVarsla, einka, 1);
            NýSkráning(iVarsla, fjolsk, 0);

            Assert.True(Í(cSkjalamyndari.sækjaSkjalamyndaralistaAfhendingar(), einka));
            Assert.True(Inniheldur(cSkjalamyndari.sækjaSkjalamyndaralistaAfhendingarHeiti(), "heiti", einka.Heiti));
            Assert.True(int.Parse(cSkjalamyndari.sækjaSkjalamyndaralistaAfhendingarInnra("")) > 0);
            // The nine flags choose record types. With this combination einka is listed, but
            // neither the unfinished fjolsk nor the creator with no delivery is.
            DataTable dt = cSkjalamyndari.sækjaSkjalamyndaralistaAfhendingarEftirTegund(false, false, false, false, true, false, true, false, false);
            Assert.True(Í(dt, einka) && !Í(dt, fjolsk) && !Í(dt, ánAfhendingar));
            Assert.False(Í(cSkjalamyndari.sækjaSkjalamyndaralistaAfhendingarEftirTegund(false, false, false, false, false, true, false, true, true), einka));
            // The inner-web variant with these flags lists fjolsk and not einka. With every flag
            // false it still lists einka.
            dt = cSkjalamyndari.sækjaSkjalamyndaralistaAfhendingarEftirTegundInnriVefur(false, false, false, false, false, false, true, true, false);
            Assert.True(Í(dt, fjolsk) && !Í(dt, einka));
            Assert.True(Í(cSkjalamyndari.sækjaSkjalamyndaralistaAfhendingarEftirTegundInnriVefur(false, false, false, false, false, false, false, false, false), einka));
            dt = cSkjalamyndari.sækjaSkjalamyndaralistaAfhendingarEinka();
            Assert.True(Í(dt, einka) && !Í(dt, ánAfhendingar));
            // Only creators with an unfinished delivery appear here.
            dt = cSkjalamyndari.sækjaSkjalamyndaralistaAfhendingarEkkiTilbuid();
            Assert.True(Í(dt, fjolsk) && !Í(dt, einka));
            Assert.True(int.Parse(cSkjalamyndari.sækjaSkjalamyndaralistaAfhendingarEkkiTilbuidInnra("")) > 0);
            // One row per creator with a delivery at the institution; the ids are sorted before
            // comparing.
            Assert.Equal(new[] { einka.ID, fjolsk.ID }, cSkjalamyndari.sækjaSkjalamyndaralistaVörsluStofnunarSkilad(iVarsla).Rows.Cast<DataRow>().Select(r => Convert.ToInt32(r["skjalamyndari"])).OrderBy(i => i));
            Assert.Equal(2, cSkjalamyndari.sækjaSkjalamyndaralistaVörsluStofnunarSkiladInnra(iVarsla, "").Rows.Count);
            DataRow[] admin = cSkjalamyndari.sækjaSkjalamyndaralistaAdmin().Rows.Cast<DataRow>().Where(r => r["heiti"].ToString().EndsWith(x)).OrderBy(r => r["heiti"]).ToArray();
            // samthykkt and osamthykkt count each creator's finished and unfinished deliveries,
            // giving 1/0 for einka and 0/1 for fjolsk. The values are converted to long so the
            // tuple comparison works whatever numeric type the driver returns.
            Assert.Equal(new[] { (einka.ID, 1L, 0L), (fjolsk.ID, 0L, 1L) }, admin.Select(r => (Convert.ToInt32(r["id"]), Convert.ToInt64(r["samthykkt"]), Convert.ToInt64(r["osamthykkt"]))));
        }

        [Fact]
        public void AfhendingalistiSkjalamyndara()
        {
            string x = Grunnur.Einkvæmt(), strAfhending = "A" + x;
            int iVarsla = Grunnur.NýVörslustofnun("V" + x, "Safn " + x), iÖnnur = Grunnur.NýVörslustofnun("W" + x);
            cSkjalamyndari s = NýrSkjalamyndari("Afhendingar " + x, "V" + x);
            // Records that delivery strAfhending of this creator exists at iVarsla.
            cSkjalamyndari.vistaTilvistAfhendingSkjalamyndara(strAfhending, s.ID, iVarsla, "prófari", DateTime.Now);

            DataTable dt = cSkjalamyndari.sækjaTilvistAfhendingaSkjalaMyndara(s.ID);
            Assert.Equal((strAfhending, "Safn " + x), (dt.Rows.Cast<DataRow>().Single()["afhending"].ToString(), dt.Rows[0]["opinbert_heiti"].ToString()));
            Assert.Single(cSkjalamyndari.sækjaTilvistAfhendingaSkjalaMyndaraVorslustofnunar(s.ID, iVarsla).Rows);
            // Annara leaves out the institution passed in: it is empty for the delivery's own
            // institution and holds one row when asked about the other one.
            Assert.Empty(cSkjalamyndari.sækjaTilvistAfhendingaSkjalaMyndaraAnnara(s.ID, iVarsla).Rows);
            Assert.Single(cSkjalamyndari.sækjaTilvistAfhendingaSkjalaMyndaraAnnara(s.ID, iÖnnur).Rows);
            Assert.True(Inniheldur(cSkjalamyndari.sækjaAfhendingarAllaVörslustofnana(), "afhending", strAfhending));
            Assert.True(cSkjalamyndari.sækjaTilvistStakraAfhendingaSkjalaMyndara(strAfhending));
            Assert.True(cSkjalamyndari.sækjaTilvistSkjalamyndaraIafhendingalista(s.ID));

            // Deleting by delivery code clears both the code lookup and the creator lookup.
            cSkjalamyndari.eydaTilvistAfhendingar(strAfhending);
            Assert.False(cSkjalamyndari.sækjaTilvistStakraAfhendingaSkjalaMyndara(strAfhending));
            Assert.False(cSkjalamyndari.sækjaTilvistSkjalamyndaraIafhendingalista(s.ID));
        }

        [Fact]
        public void SkjalamyndariGerðurÓvirkurOgEytt()
        {
            string x = Grunnur.Einkvæmt();
            int iVarsla = Grunnur.NýVörslustofnun("V" + x);
            cSkjalamyndari s = NýrSkjalamyndari("Eyða " + x, "V" + x), t = NýrSkjalamyndari("Tengdur " + x, "V" + x);
            // After geraOvirkann the creator appears in the inactive list, and the name list shows
            // "Nei".
            s.geraOvirkann(0);
            Assert.True(Inniheldur(cSkjalamyndari.sækjaOvirkanSkjalamyndaralista(), "id", s.ID));
            Assert.Equal("Nei", cSkjalamyndari.sækjaSkjalamyndaralista(s.Heiti).Rows[0]["virkur"]);

            int iSkráning = NýSkráning(iVarsla, s, 0);
            Func<int> tilbuin = () => Convert.ToInt32(Grunnur.Scalar("SELECT tilbuin FROM `skráningar` WHERE id=" + iSkráning));
            // Sets tilbuin on the creator's registrations to the value passed: 2 here, then 1
            // through the web variant.
            s.eyðaFærslumSkjalamyndara(s.ID, 2);
            Assert.Equal(2, tilbuin());
            s.eyðaFærslumSkjalamyndaraVefur(s.ID, 1);
            Assert.Equal(1, tilbuin());

            // A relation is added so the final deletion can be checked to remove it too.
            DataRow r = s.Tengs.NewRow(); r["skjalID"] = t.ID; r["heiti"] = t.Heiti; r["gerð_tengsla"] = "Forveri";
            s.Tengs.Rows.Add(r);
            s.vistaTengs(s.Tengs);
            // While a registration still names the creator, Eyða returns a warning counting that
            // one registration and leaves the row in place. The relation is not listed as
            // blocking.
            Assert.Equal("Til þess að gera 'Eyða " + x + "' óvirkan þarf að eyða færslum úr eftirfarandi töflum :\nSkráningar : í 1 færslum. Halda áfram?", s.Eyða());
            Assert.Equal(s.Heiti, cSkjalamyndari.sækjaEinindi(s.ID, "heiti"));

            // Once the registration is gone, Eyða returns an empty string, resets ID to 0, removes
            // the row so sækjaEinindi gives "", and removes its relations.
            Grunnur.Scalar("DELETE FROM `skráningar` WHERE id=" + iSkráning);
            int id = s.ID;
            Assert.Equal("", s.Eyða());
            Assert.Equal((0, ""), (s.ID, cSkjalamyndari.sækjaEinindi(id, "heiti")));
            Assert.Empty(cSkjalamyndari.sækjaTengslFraIDSkjalaMyndara(id).Rows);
        }
    }
}
