/*
 * Builds one user, one records creator and a delivery holding two boxes in the database, puts both
 * boxes in a basket and sends the order by mail. It then takes the mail file from the SMTP pickup
 * folder that mentions the user's address and decodes the header's encoded words and the Base64
 * body. Finally it checks the sender, recipient and subject, one numbered line per box, and the
 * HTML-escaped closing message.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using MySql.Data.MySqlClient;
using Xunit;

namespace ClassLibraryGeymir.Tests
{
    public class PostTests
    {

        [Fact]
        public void PöntunSendÍTölvupósti()
        {
            // Notandi með netfang pantar tvo kassa úr afhendingu einkvæms skjalamyndara; pósturinn er lesinn úr möppu SMTP-staðgengilsins.
            string e = Grunnur.Einkvæmt(), notandi = "P" + e, nafn = "Jón Pétursson " + e, netfang = "p" + e + "@example.is", skjHeiti = "Skjalamyndari " + e;
            int vs = Grunnur.NýVörslustofnun("P" + e);
            string sA = Grunnur.AuðkenniSkjalamyndara(e);
            // The batch returns LAST_INSERT_ID, so the scalar is the new creator's row id.
            int skj = Convert.ToInt32(Grunnur.Q("INSERT INTO skjalamyndarar (auðkenni, heiti) VALUES (@p0, @p1); SELECT LAST_INSERT_ID()", sA, skjHeiti));
            Grunnur.Q("INSERT INTO notendur (id, notendanafn, vörslustofnun, nafn, email) VALUES (@p0, @p0, @p1, @p2, @p3)", notandi, vs, nafn, netfang);
            string aAfh = "IS-ÞÍ-" + sA + "-1976-000";
            // Inserts one record under parent yfir, or at top level when yfir is 0, and returns
            // its id. @p4 fills both the title and the level, and the content text ends in the
            // identifier's last character, so "…-000-1" gets "Innihald 1".
            Func<string, string, int, int> skrá = (a, stig, yfir) => Convert.ToInt32(Grunnur.Q("INSERT INTO skráningar (vörslustofnun, skjalamyndari, tilheyrir_skráningu, auðkenni, heiti, upplýsingastig, heiti_skjalamyndara, yfirlit_innihald) VALUES (@p0, @p1, @p2, @p3, @p4, @p4, @p5, @p6); SELECT LAST_INSERT_ID()",
                vs, skj, yfir, a, stig, skjHeiti, "Innihald " + a.Last()));
            int afh = skrá(aAfh, "Afhending", 0);
            skrá(aAfh + "-1", "Kassi", afh);
            skrá(aAfh + "-2", "Kassi", afh);

            cKarfa k = new cKarfa(vs, notandi, "vefur");
            k.setjaIkorfu(aAfh + "-1", k.idKarfa);
            k.setjaIkorfu(aAfh + "-2", k.idKarfa);
            // The message holds an ampersand so that the body check can confirm it is escaped as
            // &amp;.
            k.sendaPontunPost(k.idKarfa, k.buaTilXml(k.idKarfa, new cSkráning()), "", "Takk & bless " + e);

            // The address is unique to this run, so taking the last matching file in name order
            // skips mails left by other runs.
            string póstur = Directory.GetFiles("/tmp/geymir-smtp", "*.eml").OrderBy(x => x).Select(File.ReadAllText).Last(x => x.Contains(netfang));
            // The first blank line ends the header. Substring keeps the leading CRLF, which
            // FromBase64String skips as whitespace.
            int skil = póstur.IndexOf("\r\n\r\n");
            // Q words turn underscores into spaces and =XX into one char per byte. Latin1 maps
            // those chars back to the raw bytes, so "=C3=B6" yields the two bytes that UTF-8 reads
            // as "ö".
            Func<string, string, byte[]> orð = (b, v) => b == "B" ? Convert.FromBase64String(v) // kóðuð orð haussins (B eða Q)
                : Encoding.Latin1.GetBytes(Regex.Replace(v.Replace('_', ' '), "=([0-9A-F]{2})", h => ((char)Convert.ToByte(h.Groups[1].Value, 16)).ToString()));
            // Folded encoded words are joined first so that a character split across two words
            // decodes whole. Only lower-case "utf-8" words are matched.
            string haus = Regex.Replace(póstur.Substring(0, skil).Replace("?=\r\n =?", "?==?"), @"=\?utf-8\?([BQ])\?(.*?)\?=", m => Encoding.UTF8.GetString(orð(m.Groups[1].Value, m.Groups[2].Value)));
            string meginmál = Encoding.UTF8.GetString(Convert.FromBase64String(póstur.Substring(skil)));
            Assert.Contains("From: Geymir pöntun <" + netfang + ">", haus);
            Assert.Contains("To: hey dút <orders@records-office.example>", haus);
            Assert.Contains("Subject: Pöntun á skjalaskrám frá: " + nafn + " (" + netfang + ")", haus);
            // Each box n gives one line with its creator, its content "Innihald n" and a search
            // link quoting the box identifier.
            foreach (int n in new[] { 1, 2 })
                Assert.Contains("<b>" + n + ". Skjalamyndari: </b>" + skjHeiti + "<br/>  <b>Innihald: </b>Innihald " + n + " <br /><b>Auðkenni: </b> <a href =http://archive-search.example:8080/default.aspx?leit=\"" + aAfh + "-" + n + "\"><i>ÞÍ</i>. " + skjHeiti + " 1976-0 " + n + "</a>", meginmál);
            Assert.Contains("<b>Skilaboð: </b><p>Takk &amp; bless " + e + "</p>", meginmál);
        }
    }
}
