using System;
using MySql.Data.MySqlClient;

namespace ClassLibraryGeymir
{
    /// <summary>
    /// Útfærir virkni til að bera saman klukka á MySQL grunni og lokatölvu.
    /// Til að ekki séu vandamál við að keyra ytri grunninn ef það er annar tími
    /// á ytri grunni og lokatölvu og keyra svo á dagsetningu sem er ekki til á ytri grunni.
    /// </summary>
    public static class cMySqlNow
    {
        //geymslubreyta
        static TimeSpan m_tímaMismunur;

        /// <summary>
        /// setur skal tíma á lokatölvuna og MySQL
        /// </summary>
        public static void setTime()
        {
            DateTime tímiInternet = Convert.ToDateTime(MySqlHelper.ExecuteScalar(cTenging.sækjaTengiStreng(), "SELECT NOW()"));
            // Positive when the server is ahead. For example, a server time of 12:00:05 and a
            // local time of 12:00:00 give +5 s, which getTime adds to the local time.
            m_tímaMismunur = tímiInternet - DateTime.Now;
        }
        /// <summary>
        /// Sækir tíma með tilliti til "skutlsins" á tíma
        /// </summary>
        /// <returns>Skilar tíma og tekur tillit til "skutuls" á tíma</returns>
        public static DateTime getTime()
        {
            // Zero means the offset was never measured, so the server is queried first. An exact
            // zero difference also leads to a new query on every call.
            if (m_tímaMismunur.ToString() == "00:00:00")
                setTime();
            return DateTime.Now.Add(m_tímaMismunur);
        }
    }//End of Class
}//End of NameSpace
