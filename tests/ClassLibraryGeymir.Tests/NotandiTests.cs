/*
 * Runs cNotandi, the user record, against the live database: creating and saving users, logging
 * on, the rights and settings strings, existence checks, activation, and the list queries.
 * NýrNotandi saves a user whose values all come from a unique suffix, then reloads it by ID so
 * that assertions see what was stored. Tengjast opens a real MySQL connection as that user, which
 * shows that saving also creates or changes a database login and that deleting removes it. Logging
 * on sets the shared static cNotandi.VirkurNotandi, so tests that log on clear it afterwards, and
 * every test deletes its user with Eyða in finally.
 */
using System;
using System.Data;
using MySql.Data.MySqlClient;
using Xunit;

namespace ClassLibraryGeymir.Tests
{
    public class NotandiTests
    {
        /// <summary>
        /// Gives a kennitala-shaped string with six digits, a hyphen and four digits, such as
        /// "123456-7890"; the upper bounds are exclusive, so the parts range over 100000–999998 and
        /// 1000–9998.
        /// </summary>
        static string Kt() => Random.Shared.NextInt64(100000, 999999) + "-" + Random.Shared.Next(1000, 9999);

        /// <summary>Skráir nýjan notanda (og gagnagrunnsaðgang hans) með Vista, í nýrri vörslustofnun "N"+e; skilar honum lesnum úr grunninum.</summary>
        static cNotandi NýrNotandi(string e, string strHlutverk = "Gestur", string strSkráði = "prófun", string strKt = null)
        {
            cNotandi n = new cNotandi();
            n.Notendanafn = "n" + e;
            n.Lykilord = "Lykill-" + e;
            n.VörslustofnunID = Grunnur.NýVörslustofnun("N" + e, "Notendasafn " + e);
            n.Hlutverk = strHlutverk;
            n.Nafn = "Nafn " + e;
            // Callers pass their own kennitala when they need to know the ID in advance, since the
            // stored ID is this value with the hyphen removed.
            n.Kennitala = strKt ?? Kt();
            n.kt_fyrirtaeki = Kt();
            n.fyrirtaeki = "Fyrirtæki " + e;
            n.netfang = e + "@daemi.is";
            n.heimilsfang = "Gata 1, 101 Reykjavík";
            n.simi = "5551234";
            n.Virkur = true;
            n.Vista(strSkráði);
            // Reloading by ID shows stored values, such as the base64-encoded password, rather
            // than the values that were assigned.
            return new cNotandi(n.ID);
        }

        static void Tengjast(string strNotandi, string strLykilord)
        {
            // With pooling=false, each Open authenticates afresh, so a changed or deleted login
            // fails at once instead of reusing a pooled connection.
            using (MySqlConnection c = new MySqlConnection("server=127.0.0.1;user id=" + strNotandi + ";Password=" + strLykilord + ";database=geymsluskrá;pooling=false"))
                c.Open();
        }

        /// <summary>
        /// Square brackets let DataTable.Select accept column names with non-ASCII letters.
        /// </summary>
        static DataRow[] Línur(DataTable dt, string strDálkur, string strGildi) => dt.Select(string.Format("[{0}] = '{1}'", strDálkur, strGildi));

        [Fact]
        public void InnskráningGerirNotandaVirkan()
        {
            string e = Grunnur.Einkvæmt();
            cNotandi n = NýrNotandi(e);
            try
            {
                cNotandi inn = new cNotandi();
                // n.Lykilord was reloaded, so it holds the base64 form; logon is given that stored
                // form and not the plain text.
                inn.logon("n" + e, n.Lykilord);
                Assert.Same(inn, cNotandi.VirkurNotandi);
                Assert.Same(inn, cNotandi.NotandiTil);
                Assert.Equal(n.ID, cNotandi.VirkurNotandi.ID);
                // Once logged on, the connection string for outside connections points at
                // localhost.
                Assert.Contains("server=localhost", cTenging.sækjaTengiStrengYtri());
                Assert.NotNull(new cNotandi(n.ID).SíðastaInnskráning);
                Assert.Equal(n.ID, cNotandi.logonStatic("n" + e, n.Lykilord));
                Assert.Equal(n.ID, cNotandi.logonStaticInnra("n" + e, n.Lykilord));
                // The plain-text password fails, which shows that logonStatic compares against the
                // encoded form.
                Assert.Null(cNotandi.logonStatic("n" + e, "Lykill-" + e));
            }
            finally
            {
                // misheppnuð innskráning hreinsar virka notandann (eins og hann var fyrir prófunina)
                new cNotandi().logon("n" + e, "rangt");
                // A failed logon leaves an active user whose ID is empty, not null.
                Assert.Equal("", cNotandi.VirkurNotandi.ID);
                n.Eyða();
            }
        }

        [Fact]
        public void NotandiSótturOgStökGildi()
        {
            string e = Grunnur.Einkvæmt();
            string strKt = Kt();
            cNotandi n = NýrNotandi(e, "Skjalamyndari", "prófun", strKt);
            try
            {
                // The ID is the kennitala with its hyphen stripped, and the Kennitala property
                // reads back in that form too.
                Assert.Equal(strKt.Replace("-", ""), n.ID);
                Assert.Equal(n.ID, n.Kennitala);
                Assert.Equal("n" + e, n.Notendanafn);
                // The password is stored as base64 of the plain text given before Vista.
                Assert.Equal("Lykill-" + e, n.base64Decode(n.Lykilord));
                Assert.Equal("Notendasafn " + e, n.Vörslustofnun);
                Assert.Equal("Skjalamyndari", n.Hlutverk);
                Assert.True(n.Virkur);
                Assert.Equal(("prófun", "Gata 1, 101 Reykjavík", "5551234"), (n.HverSkráði, n.heimilsfang, n.simi));
                Assert.NotNull(n.DagsSkráð);
                // DagsBreytt stays null until the user is saved a second time.
                Assert.Null(n.DagsBreytt);
                Assert.Equal(e + "@daemi.is", cNotandi.sækjaEinindi(n.ID, "email"));
                Assert.Equal("n" + e, cNotandi.sækjaNotandanafn(n.ID));
                Assert.Equal(n.ID, cNotandi.sækjaIdFromNotendanafn("n" + e, ""));
                // The second argument excludes that ID from the search, so excluding the user's
                // own ID finds nothing.
                Assert.Null(cNotandi.sækjaIdFromNotendanafn("n" + e, n.ID));
                Assert.Equal("N" + e, cNotandi.sækjaAuðkenniVörslustofnunNotanda(n.ID));
                Assert.Equal(7, n.Hlutverkalisti.Rows.Count);
                // Rows.Find works only because the role table has a primary key on the role name.
                Assert.NotNull(n.Hlutverkalisti.Rows.Find("Viðgerðarstofa"));
                Assert.Equal("Lykilorð (base64)", n.skilaAthugasemdumDálks("lykilorð"));
                // An unknown column gives an empty comment instead of an error.
                Assert.Equal("", n.skilaAthugasemdumDálks("ekki_til"));
                // hreinsaHlut empties the ID and restores the defaults, so the finally block
                // deletes through a new object built from strKt and not through n.
                n.hreinsaHlut();
                Assert.Equal(("", "", 0, "Gestur"), (n.ID, n.Nafn, n.VörslustofnunID, n.Hlutverk));
            }
            finally { new cNotandi(strKt.Replace("-", "")).Eyða(); }
        }

        [Fact]
        public void NotandiVistaðurOgLykilorðiBreytt()
        {
            string e = Grunnur.Einkvæmt();
            cNotandi n = NýrNotandi(e);
            try
            {
                string strGamla = n.Lykilord;
                // The login created by Vista accepts the stored password before the change.
                Tengjast("n" + e, strGamla);
                n.Lykilord = "Nýtt-" + e;
                n.Nafn = "Breytt " + e;
                n.Vista("breytandi");
                cNotandi b = new cNotandi(n.ID);
                // Vista encoded the new plain-text password, and the reload shows the encoded
                // value.
                Assert.Equal(b.base64Encode("Nýtt-" + e), b.Lykilord);
                Assert.Equal(("Breytt " + e, "breytandi", "prófun"), (b.Nafn, b.HverBreytti, b.HverSkráði));
                Assert.NotNull(b.DagsBreytt);
                Tengjast("n" + e, b.Lykilord);
                // After saving, the database login takes the new encoded password and rejects the
                // old one.
                Assert.Throws<MySqlException>(() => Tengjast("n" + e, strGamla));
                b.Vista("breytandi"); // óbreytt lykilorð vistað aftur
                // Logon still succeeds with the same encoded value, so saving it again did not
                // change the stored password.
                Assert.Equal(n.ID, cNotandi.logonStatic("n" + e, b.Lykilord));
            }
            finally { n.Eyða(); }
        }

        [Fact]
        public void EyðingHafnaðMeðanAðrirVísaÍNotandaAnnarsEytt()
        {
            string e = Grunnur.Einkvæmt();
            cNotandi n = NýrNotandi(e);
            MySqlParameter pV = new MySqlParameter("@v", n.VörslustofnunID), pId = new MySqlParameter("@id", n.ID);
            try
            {
                // Pointing the institution's hver_skráði at this user creates a reference, and
                // Eyða must refuse to delete while it exists.
                Grunnur.Scalar("UPDATE `vörslustofnanir` SET `hver_skráði`=@id WHERE id=@v", pId, pV);
                Assert.StartsWith("Ekki er hægt að eyða 'Nafn " + e + "'", n.Eyða());
                // Each refusal names the referring table and its row count, and the user is still
                // stored afterwards.
                Assert.Contains("Vörslustofnanir : í 1 færslum", n.Eyða());
                Assert.Equal(n.ID, new cNotandi(n.ID).ID);
                Grunnur.Scalar("UPDATE `vörslustofnanir` SET `hver_skráði`=NULL WHERE id=@v", pV);
                new cNotandi().logon("n" + e, n.Lykilord);
                // Even with no references left, the user who is logged on cannot delete their own
                // account.
                Assert.Contains("Ekki hægt að eyða eigin notendaaðgangi", n.Eyða());
                // An empty logon fails and clears the active user, so the delete below is allowed.
                new cNotandi().logon("", "");

                // A karfa row does not block deletion; the asserts below show it is removed
                // together with the user.
                Grunnur.Scalar("INSERT INTO karfa (notandi, nafn) VALUES (@id, 'Karfa')", pId);
                Assert.Equal("", n.Eyða());
                Assert.Equal("", n.ID);
                // COUNT(*) returns a BIGINT, so the expected value is a long.
                Assert.Equal(0L, Grunnur.Scalar("SELECT COUNT(*) FROM notendur WHERE id=@id", pId));
                Assert.Equal(0L, Grunnur.Scalar("SELECT COUNT(*) FROM karfa WHERE notandi=@id", pId));
                // Deleting also drops the user's database login from mysql.user.
                Assert.Equal(0L, Grunnur.Scalar("SELECT COUNT(*) FROM mysql.user WHERE user=@u", new MySqlParameter("@u", "n" + e)));
            }
            finally
            {
                new cNotandi().logon("", "");
                Grunnur.Scalar("UPDATE `vörslustofnanir` SET `hver_skráði`=NULL WHERE id=@v", pV);
                // After a successful delete the ID is empty, and a second Eyða is skipped.
                if (n.ID != "") n.Eyða();
            }
        }

        [Fact]
        public void RéttindiOgUppsetningarVistuð()
        {
            string e = Grunnur.Einkvæmt();
            cNotandi n = NýrNotandi(e);
            try
            {
                n.Réttindi_Set("notendur_breyta");
                // Setting the same right twice stores it once.
                n.Réttindi_Set("notendur_breyta");
                n.Réttindi_Set("karfa_skoða");
                n.Uppsetningar_Set("litur", "blár");
                n.Uppsetningar_Set("síða", "20");
                // Setting an existing key replaces its value in place.
                n.Uppsetningar_Set("litur", "rauður");
                // The reloaded password is encoded, so it is decoded first and Vista stores the
                // same password instead of an encoding of the encoded value.
                n.Lykilord = n.base64Decode(n.Lykilord);
                n.Vista("prófun");
                cNotandi b = new cNotandi(n.ID);
                // Rights are kept as one string with ":::" around and between the names.
                Assert.Equal(":::notendur_breyta:::karfa_skoða:::", b.Réttindi);
                Assert.True(b.Réttindi_Exists("karfa_skoða"));
                Assert.Equal(("rauður", "20", ""), (b.Uppsetningar_Get("litur"), b.Uppsetningar_Get("síða"), b.Uppsetningar_Get("engin")));
                b.Réttindi_Del("notendur_breyta");
                b.Réttindi_Del("karfa_skoða");
                b.Uppsetningar_Del("litur");
                // Once every right is removed, the string is empty instead of a lone ":::", while
                // the remaining setting keeps its delimiters.
                Assert.Equal(("", ":::síða=20:::"), (b.Réttindi, b.Uppsetningar));
                Assert.False(b.Réttindi_Exists("karfa_skoða"));
                Tengjast("n" + e, b.Lykilord);
            }
            finally { n.Eyða(); }
        }

        [Fact]
        public void TilvistarprófanirOgGervikennitala()
        {
            string e = Grunnur.Einkvæmt();
            string strGervi = "000" + Random.Shared.Next(1000000, 9999999);
            // This kennitala is ten digits, a hyphen, then a number with the "000" prefix, as
            // opposed to a real kennitala.
            cNotandi n = NýrNotandi(e, "Gestur", "prófun", Kt().Replace("-", "") + "-" + strGervi);
            try
            {
                Assert.True(cNotandi.ktTil(n.Kennitala));
                Assert.False(cNotandi.ktTil("x" + e));
                Assert.True(cNotandi.notNafnTil("n" + e));
                Assert.False(cNotandi.notNafnTil("x" + e));
                Assert.Equal(1, cNotandi.fjoldiNotNafnTil("n" + e));
                Assert.True(cNotandi.ktFyrirtaekitil(n.kt_fyrirtaeki));
                Assert.True(cNotandi.netfangTil(e + "@daemi.is"));
                // The second argument excludes that user ID, so the user's own address counts only
                // when another ID is excluded.
                Assert.False(cNotandi.netfangTil(e + "@daemi.is", n.ID));
                Assert.True(cNotandi.netfangTil(e + "@daemi.is", "annar"));
                // int.Parse drops the leading zeros, so the bound lies between 1000000 and
                // 9999998.
                Assert.True(cNotandi.sækjaFjöldaEkkiKennitala() >= int.Parse(strGervi));
            }
            finally { n.Eyða(); }
        }

        [Fact]
        public void VirkjaÓvirkjaOgPöntunarstillingar()
        {
            string e = Grunnur.Einkvæmt();
            cNotandi n = NýrNotandi(e);
            try
            {
                // A user marked with 0 cannot log on until virkjaNotanda turns the account back
                // on.
                cNotandi.merkjaNotandaVirkanOvirkan(n.ID, 0);
                Assert.False(new cNotandi(n.ID).Virkur);
                Assert.Null(cNotandi.logonStatic("n" + e, n.Lykilord));
                cNotandi.virkjaNotanda(n.ID);
                Assert.Equal(n.ID, cNotandi.logonStatic("n" + e, n.Lykilord));

                // A new user has no saved column order, and the stored string comes back exactly
                // as it was given.
                Assert.Equal("", cNotandi.sækjaStillingarDalkaPöntun(n.ID));
                cNotandi.uppFæraStillingarPöntun(n.ID, "heiti;dags");
                Assert.Equal("heiti;dags", cNotandi.sækjaStillingarDalkaPöntun(n.ID));
            }
            finally { n.Eyða(); }
        }

        [Fact]
        public void Notendalistar()
        {
            string e = Grunnur.Einkvæmt();
            cNotandi n = NýrNotandi(e, "Skjalamyndari");
            try
            {
                Grunnur.Scalar("INSERT INTO karfa (notandi, nafn) VALUES (@n, @nafn)", new MySqlParameter("@n", n.ID), new MySqlParameter("@nafn", "Nafn " + e));
                // The postnumer row is needed by the postcode list and has no link to the user, so
                // the finally block deletes it separately.
                Grunnur.Scalar("INSERT INTO postnumer VALUES (@p, 'Prófunarstaður')", new MySqlParameter("@p", "P" + e));

                DataTable dt = cNotandi.sækjaNotendalista(n.VörslustofnunID);
                // The institution was created for this user, so its list holds exactly one row,
                // and the active flag reads "Já".
                Assert.Single(dt.Rows);
                Assert.Equal((n.ID, "Notendasafn " + e, "Já"), ((string)dt.Rows[0]["id"], (string)dt.Rows[0]["vörslustofnun"], (string)dt.Rows[0]["virkur"]));
                Assert.Single(Línur(cNotandi.sækjaNotendalistaAllt(), "id", n.ID));
                Assert.Single(Línur(cNotandi.sækjaTengiliðsLista(), "kennitala", n.ID));
                Assert.Equal("Prófunarstaður", Línur(cNotandi.sækjaPostnumer(), "postnumer", "P" + e)[0]["stadur"]);
                Assert.Single(Línur(cNotandi.sækjaNotendalistaVirkaAlltFyrirPontun("Skjalamyndari"), "id", n.ID));
                // The role filter is a comma-separated list, and the user is included when their
                // role is in it.
                Assert.Single(Línur(cNotandi.sækjaNotendalistaVirkaAlltFyrirPontun("Gestur,Starfsmenn,Skjalamyndari"), "id", n.ID));
                Assert.Empty(Línur(cNotandi.sækjaNotendalistaVirkaAlltFyrirPontun("Gestur,Starfsmenn"), "id", n.ID));
                Assert.Equal("Nafn " + e, Línur(cNotandi.sækjaNotendalistaPantadInnraAllt(), "id", n.ID)[0]["nafn"]);
                Assert.Equal(n.ID, cNotandi.sækjaIdListaFyrirVörslustofnun(n.VörslustofnunID).Rows[0]["id"]);
                Assert.Equal("Nafn " + e, cNotandi.sækjaNafnListaFyrirVörslustofnun(n.VörslustofnunID).Rows[0]["nafn"]);
                // The searches by personal name and company name return the matching kennitala in
                // a column named "kennitala".
                Assert.Equal(n.ID, cNotandi.EkkiIthodskraAllaEinstaklinga("Nafn " + e).Rows[0]["kennitala"]);
                Assert.Equal(n.kt_fyrirtaeki, cNotandi.EkkiIthodskraAllirTengiliðir("Fyrirtæki " + e).Rows[0]["kennitala"]);
            }
            finally
            {
                Grunnur.Scalar("DELETE FROM postnumer WHERE postnumer=@p", new MySqlParameter("@p", "P" + e));
                n.Eyða();
            }
        }
    }
}
