/*
 * Tests cSkýrslur report queries against data that NýttSafn inserts straight into the tables,
 * bypassing the domain classes. Each test creates a fresh archive keyed by a unique string u.
 * Results are then filtered or chosen by ids, or by values derived from u, so rows left by other
 * tests cannot interfere. DataTable.Select with a sort column fixes row order before results are
 * compared element by element or as tuples.
 */
using System;
using System.Data;
using System.Linq;
using MySql.Data.MySqlClient;
using Xunit;

namespace ClassLibraryGeymir.Tests
{
    public class SkyrslurTests
    {

        /// <summary>
        /// Builds a one-column int table named "id", the shape listaSkjalaskrá, listaLímmiða and
        /// listaHillur take as input. Calling it with no arguments gives an empty table for the
        /// nothing-selected cases.
        /// </summary>
        static DataTable Idir(params int[] ids)
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("id", typeof(int));
            foreach (int id in ids) dt.Rows.Add(id);
            return dt;
        }

        /// <summary>
        /// Carries u, the id of every inserted row and the user id, so the tests can look up
        /// exactly what NýttSafn created.
        /// </summary>
        record Safn(string U, int Vörsla, int Myndari, int Afh, int Kassi, int Örk1, int Örk2, int Hilla1, int Hilla2, string Notandi);

        /// <summary>Vörslustofnun, skjalamyndari, afhending og stigveldið Afhending &gt; Yfirskjalaflokkur &gt; Skjalaflokkur &gt; Kassi &gt; tvær arkir;
        /// kassinn á tveimur hillum. Allt sett beint í töflurnar.</summary>
        static Safn NýttSafn()
        {
            // Every code, title and identifier below is built from u to keep this archive
            // distinct.
            string u = Grunnur.Einkvæmt();
            int v = Grunnur.NýVörslustofnun("Y" + u, "Skjalasafn " + u);
            string strNotandi = "n" + u;
            // The user row gives hver_skráði a name, and the reports are expected to return that
            // name rather than the id.
            Grunnur.Scalar("INSERT INTO notendur SET id=@p0, nafn=@p1", new MySqlParameter("@p0", strNotandi), new MySqlParameter("@p1", "Jón " + u));
            // Setja binds its trailing arguments to @p0, @p1 and so on in order and returns the
            // new row id.
            int m = Grunnur.Setja("INSERT INTO skjalamyndarar SET auðkenni=@p0, heiti=@p1, tímabil='1900-1990', hver_skráði=@p2", Grunnur.AuðkenniSkjalamyndara(u), "Hreppur " + u, strNotandi);
            Grunnur.Setja("INSERT INTO skjalamyndari_tengs SET skjalamyndari=@p0, heiti=@p1, gerð_tengsla='Undirstofnun'", m, "Skóli " + u);
            // Delivery year 1995 and number 3; the report tests read these back under the column
            // name afhendingaár.
            int afh = Grunnur.Setja("INSERT INTO afhendingaskrá SET heiti=@p0, afhendingaar=1995, afhendinganr=3, vorslustofnun=@p1, hillumetrar='2'", "Afhending " + u, v);
            // One statement reused for each level. Each record's parent comes from the previous
            // insert's id, and yfirlit_innihald is null everywhere except on the two arks.
            string sq = "INSERT INTO skráningar SET vörslustofnun=@p0, skjalamyndari=@p1, tilheyrir_skráningu=@p2, upplýsingastig=@p3, auðkenni=@p4, heiti=@p5, tímabil=@p6, yfirlit_innihald=@p7, hver_skráði=@p8";
            int a = Grunnur.Setja(sq, v, m, 0, "Afhending", "IS-Y" + u + "-1995/3", "Afhending " + u, "1950-1970", null, strNotandi);
            int y = Grunnur.Setja(sq, v, m, a, "Yfirskjalaflokkur", "IS-Y" + u + "-A", "Fundargerðir", "1950-1970", null, strNotandi);
            int s = Grunnur.Setja(sq, v, m, y, "Skjalaflokkur", "IS-Y" + u + "-A/1", "Bréfasafn", "1950-1960", null, strNotandi);
            int k = Grunnur.Setja(sq, v, m, s, "Kassi", "IS-Y" + u + "-A/1-1", "Kassi 1", "1950-1955", null, strNotandi);
            int ö1 = Grunnur.Setja(sq, v, m, k, "Örk", "IS-Y" + u + "-A/1-1-1", "Örk 1", "1950", "Bréf " + u, strNotandi);
            int ö2 = Grunnur.Setja(sq, v, m, k, "Örk", "IS-Y" + u + "-A/1-1-2", "Örk 2", "1951", "Skeyti " + u, strNotandi);
            // Two shelves in the same house, room and row, differing only in the shelf part.
            string sh = "INSERT INTO staðsetningar SET vörslustofnun=@p0, staðsetning=@p1, hús=@p2, herbergi='2', stæða_svæði='3', hilla=@p3, hillumetrar='100', tegund='Hilla'";
            int h1 = Grunnur.Setja(sh, v, u + " 2 3 1", u, "1");
            int h2 = Grunnur.Setja(sh, v, u + " 2 3 2", u, "2");
            // The box is linked to both shelves under its own identifier.
            foreach (int h in new[] { h1, h2 })
                Grunnur.Scalar("INSERT INTO skráningar_staðsetningar SET skráning=@p0, staðsetning=@p1, auðkenni=@p2", new MySqlParameter("@p0", k), new MySqlParameter("@p1", h), new MySqlParameter("@p2", "IS-Y" + u + "-A/1-1"));
            return new Safn(u, v, m, afh, k, ö1, ö2, h1, h2, strNotandi);
        }

        [Fact]
        public void GeymsluskráOgSkjalaskráListaArkirMeðFlokkum()
        {
            Safn sf = NýttSafn();
            // Þriðja örk með sama efni og örk 1 undir sama yfirskjalaflokki: geymsluskráin sýnir hana ekki sér (group by skjalamyndari, yfirskjalaflokkur, efni).
            Grunnur.Setja("INSERT INTO skráningar SET vörslustofnun=@p0, skjalamyndari=@p1, tilheyrir_skráningu=@p2, upplýsingastig='Örk', auðkenni=@p3, yfirlit_innihald=@p4",
                sf.Vörsla, sf.Myndari, sf.Kassi, "IS-Y" + sf.U + "-A/1-1-3", "Bréf " + sf.U);

            // Keeps this archive's rows by creator code and sorts them by content. Only two rows
            // come back because the third ark shares its content with ark 1.
            DataRow[] allar = cSkýrslur.listaAllaGeymsluskrá().Select("auðkenniSkjalamyndara = '" + Grunnur.AuðkenniSkjalamyndara(sf.U) + "'", "efni");
            Assert.Equal(new[] { "Bréf " + sf.U, "Skeyti " + sf.U }, allar.Select(r => (string)r["efni"]));
            // After the sort, index 1 is ark 2. The report fills in the "Yfirskjalaflokkur" title
            // and period from the ancestor, and geymsla carries the custodian code "Y" + u.
            DataRow ö = allar[1];
            Assert.Equal((sf.Örk2, "Skjalasafn " + sf.U, "Hreppur " + sf.U, "Fundargerðir", "1950-1970", "IS-Y" + sf.U + "-A/1-1-2", "1951", "Y" + sf.U),
                (Convert.ToInt32(ö["id"]), (string)ö["vörslustofnun"], (string)ö["skjalamyndari"], (string)ö["yfirskjalaflokkur"], (string)ö["yfirskjalaflokkur_tímabil"],
                 (string)ö["auðkenni"], (string)ö["tímabil"], (string)ö["geymsla"]));

            // Only the two chosen ark ids are reported, again sorted by content, so index 1 is ark
            // 2.
            DataRow[] valdar = cSkýrslur.listaSkjalaskrá(Idir(sf.Örk1, sf.Örk2)).Select("", "efni");
            Assert.Equal(new[] { sf.Örk1, sf.Örk2 }, valdar.Select(x => Convert.ToInt32(x["id"])));
            DataRow r = valdar[1];
            // skjalaflokkur and its period come from the "Skjalaflokkur" ancestor two levels up,
            // not from the box.
            Assert.Equal((sf.Örk2, "Hreppur " + sf.U, "Fundargerðir", "Bréfasafn", "1950-1960", "Skeyti " + sf.U, "Y" + sf.U),
                (Convert.ToInt32(r["id"]), (string)r["skjalamyndari"], (string)r["yfirskjalaflokkur"], (string)r["skjalaflokkur"], (string)r["skjalaflokkur_tímabil"], (string)r["efni"], (string)r["geymsla"]));
            Assert.Empty(cSkýrslur.listaSkjalaskrá(Idir()).Rows); // ekkert valið
        }

        [Fact]
        public void SkráningVörslustofnunSkjalamyndariOgAfhendingSemTöflur()
        {
            Safn sf = NýttSafn();

            // Names are resolved in this table: custodian and creator titles, and the user's name
            // rather than the stored id.
            DataTable s = cSkýrslur.sækjaSkráninguSemTöflu(sf.Örk1);
            Assert.Equal(("Skjalasafn " + sf.U, "Hreppur " + sf.U, "Örk 1", "Örk", "Bréf " + sf.U, "Jón " + sf.U),
                ((string)s.Rows[0]["vörslustofnun"], (string)s.Rows[0]["skjalamyndari"], (string)s.Rows[0]["heiti"], (string)s.Rows[0]["upplýsingastig"], (string)s.Rows[0]["yfirlit_innihald"], (string)s.Rows[0]["hver_skráði"]));

            DataTable v = cSkýrslur.sækjaVörslustofnunSemTöflu(sf.Vörsla);
            // Exactly one row is expected for the custodian id.
            Assert.Equal((1, "Y" + sf.U, "Skjalasafn " + sf.U), (v.Rows.Count, (string)v.Rows[0]["auðkenni"], (string)v.Rows[0]["opinbert_heiti"]));

            DataTable m = cSkýrslur.sækjaSkjalamyndaraSemTöflu(sf.Myndari);
            // The creator row is joined with its related-entity record, so the related title and
            // link type appear as columns.
            Assert.Equal((Grunnur.AuðkenniSkjalamyndara(sf.U), "Hreppur " + sf.U, "1900-1990", "Skóli " + sf.U, "Undirstofnun", "Jón " + sf.U),
                ((string)m.Rows[0]["auðkenni"], (string)m.Rows[0]["heiti"], (string)m.Rows[0]["tímabil"], (string)m.Rows[0]["heiti_tengdra"], (string)m.Rows[0]["gerð_tengsla"], (string)m.Rows[0]["hver_skráði"]));

            // Both delivery lookups, the second with an empty name, must return the same single
            // row.
            foreach (DataTable a in new[] { cSkýrslur.sækjaStakaAfhendingu(sf.Afh), cSkýrslur.sækjaStakaAfhendinguInnra(sf.Afh, "") })
                Assert.Equal((1, "Afhending " + sf.U, 1995, 3, sf.Vörsla, "2"),
                    (a.Rows.Count, (string)a.Rows[0]["heiti"], Convert.ToInt32(a.Rows[0]["afhendingaár"]), Convert.ToInt32(a.Rows[0]["afhendinganr"]), Convert.ToInt32(a.Rows[0]["vorslustofnun"]), (string)a.Rows[0]["hillumetrar"]));
        }

        [Fact]
        public void LímmiðarArkaOgValdarHillur()
        {
            Safn sf = NýttSafn();

            // Sorted by identifier, so l[1] is ark 2. Per the assertion, skjalID holds the creator
            // id and skjalaflokkur holds the box title.
            DataRow[] l = cSkýrslur.listaLímmiða(Idir(sf.Örk1, sf.Örk2)).Select("", "audkenni");
            Assert.Empty(cSkýrslur.listaLímmiða(Idir()).Rows);
            Assert.Equal(new[] { sf.Örk1, sf.Örk2 }, l.Select(r => Convert.ToInt32(r["id"])));
            Assert.Equal(("Hreppur " + sf.U, sf.Myndari, "IS-Y" + sf.U + "-A/1-1-2", "1951", "Kassi 1"),
                ((string)l[1]["skjalamyndari"], Convert.ToInt32(l[1]["skjalID"]), (string)l[1]["audkenni"], (string)l[1]["tímabil"], (string)l[1]["skjalaflokkur"]));

            // The box's shelf ids are fetched into an "id" column to match the input listaHillur
            // expects.
            DataTable dtStaðir = MySqlHelper.ExecuteDataset(Grunnur.Tengistrengur, "SELECT staðsetning AS id FROM skráningar_staðsetningar WHERE skráning=" + sf.Kassi).Tables[0];
            // Sorted by shelf part, so h[1] is the shelf "2". The stæða column carries the
            // stæða_svæði value inserted above.
            DataRow[] h = cSkýrslur.listaHillur(dtStaðir).Select("", "hilla");
            Assert.Equal(new[] { sf.Hilla1, sf.Hilla2 }, h.Select(r => Convert.ToInt32(r["id"])));
            Assert.Equal((sf.U, "2", "3", "2", "100", "Hilla", sf.U + " 2 3 2"),
                ((string)h[1]["hús"], (string)h[1]["herbergi"], (string)h[1]["stæða"], (string)h[1]["hilla"], (string)h[1]["hillumetrar"], (string)h[1]["tegund"], (string)h[1]["staðsetning"]));
            Assert.Empty(cSkýrslur.listaHillur(Idir()).Rows);
        }
    }
}
