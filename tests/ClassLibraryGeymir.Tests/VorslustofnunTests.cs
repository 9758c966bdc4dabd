/*
 * Checks that a storage institution and its settings row can be read back by id, and that every
 * connection string the library builds opens geymsluskrá on localhost.
 */
using System.Data;
using MySql.Data.MySqlClient;
using Xunit;

namespace ClassLibraryGeymir.Tests
{
    public class VorslustofnunTests
    {
        [Fact]
        public void VörslustofnunSóttEftirId()
        {
            string strAuðkenni = "V" + Grunnur.Einkvæmt();
            int id = Grunnur.NýVörslustofnun(strAuðkenni, "Héraðsskjalasafn " + strAuðkenni);
            // The password is stored as Base64 of its UTF-8 bytes; the check further down decodes
            // it back to "geymir".
            Grunnur.Scalar("INSERT INTO `vorslustillingar` (`vörslustofnun`, `server`, `pass`) VALUES (@id, 'localhost', @p)",
                new MySqlParameter("@id", id), new MySqlParameter("@p", System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes("geymir"))));

            cVörslustofnun v = new cVörslustofnun(id);
            Assert.Equal(id, v.ID);
            Assert.Equal(strAuðkenni, v.Auðkenni);
            Assert.Equal("localhost", v.Server);
            Assert.Equal("Héraðsskjalasafn " + strAuðkenni, cVörslustofnun.sækjaEinindi(id, "opinbert_heiti"));
            // An id that does not exist is expected to give an empty string, not null or an
            // exception.
            Assert.Equal("", cVörslustofnun.sækjaEinindi(-1, "opinbert_heiti"));

            DataTable dt = cVörslustofnun.sækjaVörslustofnunStillingar(id);
            Assert.Equal("localhost", dt.Rows[0]["server"]);
            Assert.Equal("geymir", System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String(dt.Rows[0]["pass"].ToString())));
        }

        [Fact]
        public void TengistrengirVísaÁÞennanÞjón()
        {
            // Each of the three builders, including the inner one with an empty argument, must
            // point at the same local database.
            foreach (string strTengistrengur in new[] { cTenging.sækjaTengiStreng(), cTenging.sækjaTengiStrengYtri(), cTenging.sækjaTengiStrengInnra("") })
            {
                using (MySqlConnection conn = new MySqlConnection(strTengistrengur))
                {
                    conn.Open();
                    Assert.Equal("geymsluskrá", new MySqlCommand("SELECT DATABASE()", conn).ExecuteScalar());
                    Assert.Equal("localhost", conn.DataSource);
                }
            }
        }
    }
}
