/*
 * Tests cStaðsetning shelf locations. Each test takes a random numeric house from NýttHús, so
 * queries filtered by house see only its own shelves. NýHilla creates shelves through cStaðsetning
 * under a new custodian, while NýrKassiOgÖrk inserts a box and an ark straight into skráningar.
 * The tests then link records and deliveries to shelves, query the placements, and unlink or
 * delete them. Offline shelf actions and label marking are tested as well.
 */
using System;
using System.Data;
using System.Linq;
using MySql.Data.MySqlClient;
using Xunit;

namespace ClassLibraryGeymir.Tests
{
    public class StadsetningTests
    {
        /// <summary>Einkvæmt húsnúmer (hús er tala í EyðaStaðsetningumHerbergi og limmMidarSkradir).</summary>
        static string NýttHús() => (100000000 + (Guid.NewGuid().GetHashCode() & 0x7fffffff) % 900000000).ToString();


        /// <summary>
        /// AuðkenniBúaTil must run before Vista, because it builds Staðsetning by joining house,
        /// room, row and shelf with spaces. House "H" with "12", "3", "4" gives "H 12 3 4". Metres
        /// default to "100".
        /// </summary>
        static cStaðsetning NýHilla(string strHús, string strHerbergi, string strRöð, string strHilla, string strMetrar = "100")
        {
            cStaðsetning s = new cStaðsetning { Hús = strHús, Herbergi = strHerbergi, HilluröðSvæði = strRöð, HillaBretti = strHilla, Hillumetrar = strMetrar };
            s.VörslustofnunID = Grunnur.NýVörslustofnun("S" + Grunnur.Einkvæmt(), "Safn " + strHús);
            s.AuðkenniBúaTil();
            s.Vista("próf" + Grunnur.Einkvæmt());
            return s;
        }

        /// <summary>Kassi (heiti "Kassi 1", 12 cm) og örk undir honum, settar beint í skráningar; skilar (kassi, örk, auðkenni kassa).</summary>
        static (int, int, string) NýrKassiOgÖrk(string strHús)
        {
            // The box identifier includes the house, so the summary and offline queries keyed by
            // identifier find only this test's rows.
            string strAuðkenni = "IS-P" + strHús + "-A-1";
            // magn_lýsing '12' is the box size that sækjaHilluMetraKomnaIhillu later reports as
            // 12. The creator title and afhendingar_tilfærslur are the values that appear in the
            // shelf "sofn" text.
            int iKassi = Grunnur.Setja("INSERT INTO skráningar SET upplýsingastig='Kassi', auðkenni=@p0, heiti='Kassi 1', heiti_skjalamyndara=@p1, afhendingar_tilfærslur='1990-001', magn_lýsing='12', tímabil='1950-1960'",
                strAuðkenni, "Hreppur " + strHús);
            // The ark's identifier is the box's plus "-01", and its parent is the box.
            int iÖrk = Grunnur.Setja("INSERT INTO skráningar SET upplýsingastig='Örk', auðkenni=@p0, heiti='Bréf', yfirlit_innihald='Bréf og skeyti', tímabil='1950', tilheyrir_skráningu=@p1",
                strAuðkenni + "-01", iKassi);
            return (iKassi, iÖrk, strAuðkenni);
        }

        [Fact]
        public void StaðsetningVistuðOgSóttEftirIdOgAuðkenni()
        {
            string strHús = NýttHús();
            cStaðsetning s = NýHilla(strHús, "12", "3", "4", "120");
            Assert.Equal(strHús + " 12 3 4", s.Staðsetning);
            Assert.True(s.ID > 0);

            cStaðsetning s2 = new cStaðsetning(s.ID);
            // A new shelf's PlassLaust equals its metre value, 120 here.
            Assert.Equal((strHús + " 12 3 4", strHús, "12", "3", "4", "120", 120), (s2.Staðsetning, s2.Hús, s2.Herbergi, s2.HilluröðSvæði, s2.HillaBretti, s2.Hillumetrar, s2.PlassLaust));
            Assert.Equal("Safn " + strHús, s2.Vörslustofnun);
            Assert.Equal(s.HverSkráði, s2.HverSkráði);
            Assert.Equal(0, s2.FjoldiKassaIhillu);
            Assert.Equal("Hilla", s2.skilaAthugasemdumDálks("hilla"));
            Assert.Equal("", s2.skilaAthugasemdumDálks("ekki_til"));

            s2.Athugasemdir = "Við glugga";
            s2.Vista("breytir");
            // Loaded by location string rather than id, it must reach the same row with the
            // updated notes and editor.
            cStaðsetning s3 = new cStaðsetning(s.Staðsetning);
            Assert.Equal((s.ID, "Við glugga", "breytir"), (s3.ID, s3.Athugasemdir, s3.HverBreytti));
            Assert.Equal(s.ID, s3.sækjaSkilaStaðsetningu(s.Staðsetning));
            Assert.Equal("12", cStaðsetning.sækjaEinindi(s.ID, "herbergi"));
            Assert.Equal("Við glugga", cStaðsetning.sækjaEinindi(s.Staðsetning, "athugasemdir"));

            // Óþekkt staðsetning: hluturinn fyllist úr strengnum
            cStaðsetning sNý = new cStaðsetning(strHús + " 7b 2");
            Assert.Equal((0, strHús, "7B", "2", ""), (sNý.ID, sNý.Hús, sNý.Herbergi, sNý.HilluröðSvæði, sNý.HillaBretti));
        }

        [Fact]
        public void StaðsetningumEytt()
        {
            string strHús = NýttHús();
            cStaðsetning s = NýHilla(strHús, "1", "1", "1");
            NýHilla(strHús, "2", "1", "1");
            NýHilla(strHús, "2", "1", "2");
            var (iKassi, _, _) = NýrKassiOgÖrk(strHús);
            // Links the box to the shelf so the deletion below can be shown to remove the link as
            // well.
            s.Skráning_Add(iKassi);

            // Eyða resets the object's ID to 0, removes the row (the field lookup then returns
            // ""), and removes the shelf's links to records.
            s.Eyða();
            Assert.Equal(0, s.ID);
            Assert.Equal("", cStaðsetning.sækjaEinindi(strHús + " 1 1 1", "id"));
            Assert.Equal(0L, Grunnur.Scalar("SELECT COUNT(*) FROM skráningar_staðsetningar WHERE skráning=" + iKassi));

            // The house is passed as an int, which is why NýttHús produces digits only. Room 1's
            // shelf is already gone, so removing room 2 leaves the house empty.
            cStaðsetning.EyðaStaðsetningumHerbergi(int.Parse(strHús), 2);
            Assert.Empty(cStaðsetning.sækjaStaðsetningar(strHús).Rows);
        }

        [Fact]
        public void StaðsetningarFundnarMeðHillumetrumOgInnihaldi()
        {
            string strHús = NýttHús();
            cStaðsetning s = NýHilla(strHús, "5", "1", "1", "120");
            cStaðsetning s2 = NýHilla(strHús, "5", "2", "1", "80");
            // A work area with empty row, shelf and metres; setting Tegund and saving again moves
            // it out of the ordinary shelf lists.
            cStaðsetning sVinna = NýHilla(strHús, "6", "", "", "");
            sVinna.Tegund = "vinnusvæði";
            sVinna.Vista("próf");
            var (iKassi, _, _) = NýrKassiOgÖrk(strHús);
            s.Skráning_Add(iKassi);
            int iAfh = Grunnur.Setja("INSERT INTO afhendingaskrá SET heiti=@p0, afhendingaar=1990, afhendinganr=7, hillumetrar='3'", "Sýsla " + strHús);
            s.Skráning_AddAfhending(iAfh, s.Staðsetning);
            // A missing-item entry on shelf s, which appears as the third line of its "sofn" text.
            Grunnur.Scalar("INSERT INTO afhendingar_vantar SET heiti='Kort', hilla=@h, hillaID=@id, staða='Vantar'", new MySqlParameter("@h", s.Staðsetning), new MySqlParameter("@id", s.ID));

            Assert.Equal(3, cStaðsetning.sækjaStaðsetningar(strHús).Rows.Count);
            DataTable dt = cStaðsetning.sækjaStaðsetningar(strHús, "5");
            Assert.Equal(2, dt.Rows.Count);
            DataRow dr = dt.Rows[0];
            // Both flags come back as long 1 because the shelf holds an active record and an
            // active delivery.
            Assert.Equal((1L, 1L), (dr["geymsla_virk"], dr["afhendinga_virk"]));
            // The "sofn" text joins lines with "\r\n". The box line is creator title,
            // afhendingar_tilfærslur and a count in brackets; the delivery line is title and
            // year/number; the missing line is the title with its status. The row-filtered
            // overload below shows that status as "[VANTAR Í SKRÁR]" instead.
            Assert.Equal("Hreppur " + strHús + " 1990-001 (1)\r\nSýsla " + strHús + " 1990/7\r\nKort [Vantar]", dr["sofn"]);
            Assert.Equal("Hreppur " + strHús + " 1990-001 (1)\r\nSýsla " + strHús + " 1990/7\r\nKort [VANTAR Í SKRÁR]", cStaðsetning.sækjaStaðsetningar(strHús, "5", "1").Rows.Cast<DataRow>().Single()["sofn"]);
            // tveir kassar úr ólíkum söfnum á hillu: bæði söfnin talin
            foreach (string strSafn in new[] { "Hreppur ", "Bær " })
                s2.Skráning_Add(Grunnur.Setja("INSERT INTO skráningar SET upplýsingastig='Kassi', heiti='Kassi 1', heiti_skjalamyndara=@p0, afhendingar_tilfærslur='1991-002'", strSafn + strHús));
            // Two boxes from different creators on s2 give one line each. The lines are sorted
            // before comparison because their order is not fixed.
            foreach (DataRow r in new[] { cStaðsetning.sækjaStaðsetningar(strHús, "5").Rows[1], cStaðsetning.sækjaStaðsetningar(strHús, "5", "2").Rows[0] })
                Assert.Equal(new[] { "Bær " + strHús + " 1991-002 (1)", "Hreppur " + strHús + " 1991-002 (1)" }, r["sofn"].ToString().Split("\r\n").OrderBy(l => l));
            Assert.Equal(2, cStaðsetning.sækjaStaðsetningarHusHerbergi(strHús, "5").Rows.Count);
            Assert.Equal(2, cStaðsetning.sækjaStaðsetningar(strHús, "5", "", "").Rows.Count);
            Assert.Equal(s.ID, cStaðsetning.sækjaStaðsetningar(strHús, "5", "1", "1").Rows.Cast<DataRow>().Single()["id"]);
            Assert.Equal("80", cStaðsetning.sækjaStaðsetningar(strHús, "", "2", "").Rows.Cast<DataRow>().Single()["hillumetrar"]);
            // Metres are summed and divided by 100: shelves of 120 and 80 give 2.0, and the empty
            // work-area value adds nothing. Shelf 1 alone gives 1.2.
            Assert.Equal(2.0, cStaðsetning.sækjaHillumetra(strHús));
            Assert.Equal(2.0, cStaðsetning.sækjaHillumetra(strHús, "5"));
            Assert.Equal(2.0, cStaðsetning.sækjaHillumetraHusHerbergi(strHús, "5"));
            Assert.Equal(1.2, cStaðsetning.sækjaHillumetra(strHús, "5", "1"));
            // sækjaMetraFjölda returns the raw sum as text, 120 + 80 = "200", without conversion.
            Assert.Equal("200", cStaðsetning.sækjaMetraFjölda(strHús, "5", "", ""));
            Assert.Equal("120", cStaðsetning.sækjaMetraFjölda(strHús, "", "1", "1"));
            Assert.True(cStaðsetning.sækjaHillumetra() >= 2.0);
            Assert.Contains(cStaðsetning.sækjaStaðsetningar().Rows.Cast<DataRow>(), r => (int)r["id"] == s.ID);
            Assert.Contains(cStaðsetning.sækjaStaðsetningarVinnsustöðva().Rows.Cast<DataRow>(), r => (int)r["id"] == sVinna.ID);
            Assert.Equal(s.Staðsetning, s.sækjaStaðsetningarVörsluaðila(s.VörslustofnunID).Rows[0]["staðsetning"]);

            // Sets free space directly; a fresh load must then show 108 instead of the initial
            // 120.
            cStaðsetning.uppFæraLaustPlass(s.ID, 108);
            Assert.Equal(108, new cStaðsetning(s.ID).PlassLaust);
        }

        [Fact]
        public void SkráningOgAfhendingSettarÁHilluOgTeknarAf()
        {
            string strHús = NýttHús();
            cStaðsetning s = NýHilla(strHús, "3", "2", "1");
            var (iKassi, iÖrk, strAuðkenni) = NýrKassiOgÖrk(strHús);
            int iAfh = Grunnur.Setja("INSERT INTO afhendingaskrá SET heiti=@p0, afhendingaar=1991, afhendinganr=2, hillumetrar='4'", "Sýsla " + strHús);

            // After these two links, every lookup below must resolve the box, its ark and the
            // delivery to this shelf.
            s.Skráning_Add(iKassi);
            s.Skráning_AddAfhending(iAfh, s.Staðsetning);
            Assert.Equal(s.Staðsetning, cStaðsetning.sækjaStaðsetningastreng(iKassi));
            Assert.Equal(s.Staðsetning, cStaðsetning.sækjaStaðsetningastreng(iKassi, ""));
            Assert.Equal(s.Staðsetning, cStaðsetning.finnaStadsetninguSkraningar(iKassi));
            Assert.Equal(s.Staðsetning, cStaðsetning.finnaStadsetninguSkraningar(strAuðkenni));
            // The stored SQL function given the ark's id is expected to return the shelf string of
            // its parent box.
            Assert.Equal(s.Staðsetning, Grunnur.Scalar("SELECT SF_finnaStadsetninguSkraningar(" + iÖrk + ")"));
            Assert.Equal(s.Staðsetning, cStaðsetning.finnaStadsetninguAfhendingar(iAfh));
            Assert.Equal(s.ID, cStaðsetning.sækjaVirkaStaðsetningu(iKassi).Rows[0]["id"]);
            Assert.Single(cStaðsetning.sækjaStaðsetningar(iKassi).Rows);
            Assert.Equal("Kassi 1", cStaðsetning.sækjaVirkarStaðsetningarGeymsluskrá(strAuðkenni).Rows[0]["nafn"]);
            Assert.Equal("Sýsla " + strHús, cStaðsetning.sækjaVirkarStaðsetningarAfhendingar(iAfh).Rows[0]["nafn"]);
            Assert.Equal("Kassi 1", cStaðsetning.sækjaInnhaldHilluGeymsluSkra(s.Staðsetning).Rows[0]["heiti1"]);
            Assert.Equal("Sýsla " + strHús + " 1991/2", cStaðsetning.sækjaInnhaldHilluAfheningaskra(s.Staðsetning).Rows[0]["Safn"]);
            Assert.Equal(iKassi, cStaðsetning.sækjaIdListaFyrirStaðsetningu(s.ID).Rows[0]["id"]);
            Assert.Equal("Kassi 1", cStaðsetning.sækjaKassaUtfraStaðsetningu(s.ID).Rows[0]["kassi"]);
            // 12 comes from the box's magn_lýsing.
            Assert.Equal(12, cStaðsetning.sækjaHilluMetraKomnaIhillu(s.ID));
            Assert.Single(cStaðsetning.sækjaAllarStaðsetningarGeymsluskrár(strAuðkenni).Rows);
            Assert.Equal(1, cStaðsetning.sækjaFjoldaKomnaIhillur(strAuðkenni));
            Assert.Equal(1, cStaðsetning.sækjaFjoldaKassaIhillu(s.Staðsetning));
            Assert.Equal(1, cStaðsetning.sækjaFjoldaKassaSafns(strAuðkenni));
            Assert.Equal(1, new cStaðsetning(s.ID).FjoldiKassaIhillu);
            // Two ids, the box and its ark, fall under the box identifier.
            Assert.Equal(2, s.sækjaIdUndirEftirAuðkenni(strAuðkenni).Rows.Count);

            // Removing the box and delivery leaves their links as inactive rather than deleted:
            // the inactive queries below each still return one row.
            s.Skráning_Del(iKassi);
            s.Skráning_DelAfhending(iAfh);
            Assert.Equal("", cStaðsetning.finnaStadsetninguSkraningar(iKassi));
            // With no active placement, the SQL function returns NULL, which arrives as
            // DBNull.Value.
            Assert.Equal(DBNull.Value, Grunnur.Scalar("SELECT SF_finnaStadsetninguSkraningar(" + iÖrk + ")"));
            Assert.Equal("", cStaðsetning.finnaStadsetninguAfhendingar(iAfh));
            Assert.Single(cStaðsetning.sækjaÓvirkarStaðsetningar(iKassi).Rows);
            Assert.Equal(s.Staðsetning, cStaðsetning.sækjaStaðsetningarOvirktStatic(strAuðkenni).Rows[0]["Staðsetning"]);
            Assert.Single(cStaðsetning.sækjaOvirkarStaðsetningarAfhendingar(iAfh).Rows);

            s.Skráning_AddAfhending(iAfh, s.Staðsetning);
            // The delivery is linked again, then removed with the other delete method.
            s.Skráning_DelAfhendingNyttAllt(iAfh);
            Assert.Equal("", cStaðsetning.finnaStadsetninguAfhendingar(iAfh));
            // EyðaSkrástað removes every placement of the box, including the inactive one.
            cStaðsetning.EyðaSkrástað(iKassi);
            Assert.Empty(cStaðsetning.sækjaStaðsetningar(iKassi).Rows);
            s.Skráning_Add(iÖrk);
            Assert.Equal("Bréf", cStaðsetning.sækjaStaðsetningarAfhendingar(strAuðkenni).Rows.Cast<DataRow>().Single()["Heiti"]);
            // Deleting by identifier removes the ark's placement just as deleting by id did for
            // the box.
            cStaðsetning.EyðaSkrástaðeftirAuðkenni(strAuðkenni + "-01");
            Assert.Empty(cStaðsetning.sækjaStaðsetningar(iÖrk).Rows);
        }

        [Fact]
        public void HilluaðgerðirUtanNets()
        {
            string strHús = NýttHús();
            cStaðsetning s = NýHilla(strHús, "4", "1", "1");
            var (iKassi, _, strAuðkenni) = NýrKassiOgÖrk(strHús);
            string strHilla = s.Staðsetning;

            // Records two offline actions on the shelf, then changes the first to "Eyða" and marks
            // it "Vantar". The second stays "Nýtt".
            cStaðsetning.skraAdgerd(strAuðkenni, strHilla, "Kassi 1", "40", "Nýtt", "Hreppur", "Bréf", "", "");
            cStaðsetning.skraAdgerd(strAuðkenni + "-02", strHilla, "Kassi 2", "40", "Nýtt", "Hreppur", "Bréf", "", "");
            cStaðsetning.uppfaeraAðgerð(strAuðkenni, strHilla, "Eyða");
            cStaðsetning.uppfæraVantarKassaIhillu(strAuðkenni, "Vantar");
            cStaðsetning.uppfæraLaustPlassHillu(strHilla, 55);

            DataTable dt = cStaðsetning.sækjaAdgerdirHillu(strHilla);
            Assert.Equal(2, dt.Rows.Count);
            DataRow dr = dt.Select("auðkenni = '" + strAuðkenni + "'").Single();
            Assert.Equal(("Eyða", "Vantar"), (dr["aðgerð"], dr["Athugasemdir"]));
            Assert.Equal("55", cStaðsetning.sækjaAdgerdirHilluSync(strHilla).Rows[0]["breidd"]);
            Assert.Equal(55, cStaðsetning.sækjaLaustPlassHillu(strHilla));
            // Two rows are expected for the box identifier, which the second action's identifier
            // extends with "-02".
            Assert.Equal(2, cStaðsetning.sækjaAdgerdirKassi(strAuðkenni).Rows.Count);
            Assert.Single(cStaðsetning.sækjaAdgerdirAfhendingar(strAuðkenni).Rows);
            Assert.Single(cStaðsetning.erKassiSkráður(strAuðkenni).Rows);
            // One row per shelf, with a count for each action type: one "Nýtt" and one "Eyða".
            DataRow drHilla = cStaðsetning.hillurKomnar().Select("hilla = '" + strHilla + "'").Single();
            Assert.Equal((1L, 1L), (drHilla["Nýtt"], drHilla["Eyða"]));
            Assert.Equal(2, cStaðsetning.sækjaAlltOfflineSKrad().Select("hilla = '" + strHilla + "'").Length);
            Assert.Equal("Bréf og skeyti", cStaðsetning.saekjaInnihaldOffline(iKassi).Rows[0]["yfirlit_innihald"]);

            s.Skráning_Add(iKassi);
            Assert.Equal(strAuðkenni, cStaðsetning.sækjaKassaUtfraStaðsetninguOffline(strHilla).Rows[0]["auðkenni"]);
            int iAfh = Grunnur.Setja("INSERT INTO afhendingaskrá SET heiti=@p0, afhendingaar=1992, afhendinganr=3", "Sýsla " + strHús);
            s.Skráning_AddAfhending(iAfh, strHilla);
            // The delivery is shown as year/number, "1992/3".
            Assert.Equal("1992/3", cStaðsetning.sækjaAfhendingaUtfraStaðsetninguOffline(strHilla).Rows[0]["afharnr"]);
            Grunnur.Scalar("INSERT INTO afhendingar_vantar SET heiti='Kort', hilla=@h, hillaID=@id, staða='Vantar'", new MySqlParameter("@h", strHilla), new MySqlParameter("@id", s.ID));
            Assert.Equal("Kort", cStaðsetning.sækjaVantarOffline(strHilla).Rows.Cast<DataRow>().Single()["heiti_skjalamyndara"]);

            // eydaAdgerd removes one action by identifier and shelf; eydaAdgerdHillu removes every
            // remaining action on the shelf.
            cStaðsetning.eydaAdgerd(strAuðkenni, strHilla);
            Assert.Single(cStaðsetning.sækjaAdgerdirHillu(strHilla).Rows);
            cStaðsetning.eydaAdgerdHillu(strHilla);
            Assert.Empty(cStaðsetning.sækjaAdgerdirHillu(strHilla).Rows);
        }

        [Fact]
        public void LímmiðarMerktirPrentaðir()
        {
            string strHús = NýttHús();
            NýHilla(strHús, "8", "1", "1");
            NýHilla(strHús, "9", "1", "1");
            // Marks labels for room 8 only; the shelf in room 9 must keep a count of 0.
            cStaðsetning.limmMidarSkradir(1, strHús, "8");
            Assert.Equal(1, cStaðsetning.sækjaStaðsetningarHusHerbergi(strHús, "8").Rows[0]["Límmiðar"]);
            Assert.Equal(0, cStaðsetning.sækjaStaðsetningarHusHerbergi(strHús, "9").Rows[0]["Límmiðar"]);
        }
    }
}
