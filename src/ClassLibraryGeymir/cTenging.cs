/*
 * Builds MySQL connection strings and a SQL Server connection. Each MySQL method first checks a
 * flag from cMisc. When the flag is false, it returns a connection string from settings. When it
 * is true, it builds the string from the active user `cNotandi.VirkurNotandi`, a user looked up by
 * ID, or their storage-institution server, so a user object must exist before these calls. A
 * separate instance method decodes base64 text as UTF-8.
 */
using System;

namespace ClassLibraryGeymir
{
    public class cTenging
    {
        // Sæki tengistreng fyrir MySQL grunninn
        public static string sækjaTengiStreng()
        {
            // When cMisc.tenging() returns false, the active user is never touched and connStrYtri
            // is returned.
            bool b = cMisc.tenging();

            if (!b)
            {
                return ClassLibraryGeymir.Properties.Settings.Default.connStrYtri;
            }
            else
            {
                // Requires cNotandi.VirkurNotandi to be set. Its VörslustofnunID selects the
                // settings rows, and the first row's "server" column is used below.
                System.Data.DataTable dt = cVörslustofnun.sækjaVörslustofnunStillingar(cNotandi.VirkurNotandi.VörslustofnunID);
                
                string strTengiStreng = string.Empty;
                
                // A string is assembled only when a settings row exists and the lowercased host
                // name differs from one machine name. Otherwise the user-ID checks below decide.
                // For example, with zero rows and an empty ID, the result is connStrVef.
                if (dt.Rows.Count != 0 && System.Net.Dns.GetHostName().ToLower() != "devpc01")
                {
                    strTengiStreng = "server=" + dt.Rows[0]["server"].ToString() + ";user id=" + cNotandi.VirkurNotandi.Notendanafn + ";Password=" + cNotandi.VirkurNotandi.Lykilord + ";persist security info=True;database=geymsluskrá;allow user variables=True;character set=utf8";                    
                }
                else if (cNotandi.VirkurNotandi.ID == string.Empty)
                {
                    strTengiStreng = ClassLibraryGeymir.Properties.Settings.Default.connStrVef;
                }
                else if(cNotandi.VirkurNotandi.ID != string.Empty)
                {
                    // This branch and the one above cover every ID value, including null, so one
                    // of the three strings is always assigned.
                    strTengiStreng = ClassLibraryGeymir.Properties.Settings.Default.connStrYtri;
                }

                return strTengiStreng;
            }
        }

        public static string sækjaTengiStrengYtri()
        {
            // Same pattern as sækjaTengiStreng, but driven by cMisc.tengingYtri(), with
            // connStrYtri when it is false.
            bool b = cMisc.tengingYtri();

            if (!b)
            {
                return ClassLibraryGeymir.Properties.Settings.Default.connStrYtri;
            }
            else
            {
                string strTengiStreng = string.Empty;

                // An empty ID means no logged-in user, so the web settings string is used.
                // Otherwise the user's own name and password go into a fixed-server string.
                if (cNotandi.VirkurNotandi.ID == string.Empty)
                {
                    strTengiStreng = ClassLibraryGeymir.Properties.Settings.Default.connStrVef;
                }
                else
                {
                    strTengiStreng = "server=203.0.113.15;user id=" + cNotandi.VirkurNotandi.Notendanafn + ";Password=" + cNotandi.VirkurNotandi.Lykilord + ";persist security info=True;database=geymsluskrá;allow user variables=True;character set=utf8";
                }

                return strTengiStreng;
            }
        }

        // Sæki tengistreng fyrir MySQL grunninn
        // Hér er hægt að senda inn ID fyrir notanda, og taka innri server fyrir hann til að tengjast
        public static string sækjaTengiStrengInnra(string strID)
        {
            // When the flag is false, connStrInnra is returned without looking up any user.
            bool b = cMisc.tenging();

            if (!b)
            {
                return ClassLibraryGeymir.Properties.Settings.Default.connStrInnra;
            }
            else
            {
                string strTengiStreng = string.Empty;

                // Both the user and their institution are loaded before strID is checked, so the
                // server always comes from cv, even for an empty ID.
                cNotandi cn = new cNotandi(strID);
                cVörslustofnun cv = new cVörslustofnun(cn.VörslustofnunID);
                // A non-empty ID connects with that user's own credentials. An empty ID uses the
                // innraNotandi/innraLykilord settings on the same server.
                if (strID != string.Empty)
                {
                    strTengiStreng = "server=" + cv.Server + ";user id=" + cn.Notendanafn + ";Password=" + cn.Lykilord + ";persist security info=True;database=geymsluskrá;allow user variables=True;character set=utf8";
                }
                else
                {
                    strTengiStreng = "server=" + cv.Server + ";user id=" + ClassLibraryGeymir.Properties.Settings.Default.innraNotandi + ";Password=" + ClassLibraryGeymir.Properties.Settings.Default.innraLykilord + ";persist security info=True;database=geymsluskrá;allow user variables=True;character set=utf8";
                }

                return strTengiStreng;
            }
        }

        /// <summary>
        /// Tenging fyrir þjóðskrá
        /// </summary>
        public static System.Data.SqlClient.SqlConnection tengingThjodskra()
        {
            // Returns an unopened connection. The caller opens it and disposes it.
            System.Data.SqlClient.SqlConnection conn = new System.Data.SqlClient.SqlConnection(ClassLibraryGeymir.Properties.Settings.Default.connStrThjodskra);
            return conn;
        }

        // Dulkóda textastreng sem hefur verið kóðaður með base64
        public string base64Decode(string data)
        {
            try
            {
                System.Text.UTF8Encoding encoder = new System.Text.UTF8Encoding();
                System.Text.Decoder utf8Decode = encoder.GetDecoder();

                // Invalid base64 throws here. The catch rethrows a plain Exception whose message
                // is "Error in base64Decode" followed directly by the original message.
                byte[] todecode_byte = System.Convert.FromBase64String(data);
                // The characters are counted first so the array has exactly the decoded length.
                // For example, "aGk=" gives two bytes, and so two chars, "hi".
                int charCount = utf8Decode.GetCharCount(todecode_byte, 0, todecode_byte.Length);
                char[] decoded_char = new char[charCount];
                utf8Decode.GetChars(todecode_byte, 0, todecode_byte.Length, decoded_char, 0);
                string result = new String(decoded_char);
                return result;
            }
            catch (Exception e)
            {
                throw new Exception("Error in base64Decode" + e.Message);
            }
        }
    }
}
