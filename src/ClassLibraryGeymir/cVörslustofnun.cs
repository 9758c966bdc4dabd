using System;
using System.Data;
using MySql.Data.MySqlClient;

namespace ClassLibraryGeymir
{
    /// <summary>
    /// Þetta er klasi sem heldur utan um eina vörslustofnun sem er til í MySQL-gagnagrunni.
    /// </summary>
    public class cVörslustofnun
    {
        /// <summary>
        /// Stays 0 when no row has the given id, so ID reads 0 for an unknown custodian.
        /// </summary>
        private int m_iID = 0;
        /// <summary>
        /// Auðkenni vörslustofnunar, t.d. 'ÞÍ'.
        /// </summary>
        public string Auðkenni = "";
        /// <summary>
        /// Netþjónn vörslustofnunar, úr vörslustillingum hennar.
        /// </summary>
        public string Server = "";

        /// <summary>
        /// Smiður sem sækir vörslustofnun eftir ID.
        /// </summary>
        public cVörslustofnun(int iID) {
            // The id goes straight into the SQL text. ExecuteDataRow gives null when no row
            // matches, and then every field keeps its default.
            DataRow tafla = MySqlHelper.ExecuteDataRow(cTenging.sækjaTengiStrengYtri(), string.Format("SELECT * FROM `vörslustofnanir` WHERE id={0}", iID));
            if (tafla != null) {
                m_iID = Convert.ToInt32(tafla["id"]);
                Auðkenni = tafla["auðkenni"].ToString();
                // Settings are looked up by the database id that was just read, not by the
                // constructor argument.
                DataTable dtStillingar = sækjaVörslustofnunStillingar(m_iID);
                // Only the first settings row is used. With no settings rows, Server stays "".
                if (dtStillingar.Rows.Count != 0) { Server = dtStillingar.Rows[0]["server"].ToString(); }
            }
        }

        /// <summary>
        /// Auðkenni vörslustofnunarinnar í gagnagrunni.
        /// </summary>
        public int ID { get { return m_iID; } }

        /// <summary>
        /// Sækir eitt einindi um vörslustofnun, t.d. cVörslustofnun.sækjaEinindi(1, "opinbert_heiti"). Skilar "" ef hún finnst ekki.
        /// </summary>
        public static string sækjaEinindi(int pID, string pEinindi) {
            // A backtick inside the name is doubled so the whole name stays one backtick-quoted
            // identifier. A null name becomes an empty identifier.
            string dálkur = (pEinindi ?? "").Replace("`", "``");
            string sqlQuery = $"SELECT `{dálkur}` FROM `vörslustofnanir` WHERE id={pID}";
            // Convert.ToString turns both null (no row) and DBNull (NULL column) into "", which
            // gives the documented "" for a missing custodian.
            string einindi = Convert.ToString(MySqlHelper.ExecuteScalar(cTenging.sækjaTengiStrengYtri(), sqlQuery));

            return einindi;
        }

        /// <summary>
        /// Sækir vörslustillingar vörslustofnunar (dálkar 'server' og 'pass').
        /// </summary>
        public static DataTable sækjaVörslustofnunStillingar(int iVörslustofnun) {
            DataSet dsStillingar = MySqlHelper.ExecuteDataset(cTenging.sækjaTengiStrengYtri(), string.Format("SELECT * FROM `vorslustillingar` WHERE `vörslustofnun`={0}", iVörslustofnun));
            // Tables[0] exists even when no row matches, so callers get an empty table rather than
            // null. Copy returns a table not owned by the DataSet.
            return dsStillingar.Tables[0].Copy();
        }
    }
}
