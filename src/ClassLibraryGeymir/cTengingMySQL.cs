/*
 * Runs SQL over ODBC against MySQL using a connection string fixed at construction. The string is
 * either passed in or chosen by matching the machine's host name, with settings connStrOdbc as the
 * fallback. Every query method gets a fresh open connection from OpenConnection, runs the SQL
 * text, and disposes the adapter, command and connection. LoadInt, LoadString and LoadBoolean
 * build on LoadData and read the first column of the first row. CreateParameter attaches typed
 * parameters to a command the caller builds.
 */
using System;

namespace ClassLibraryGeymir
{
    public class cTengingMySQL
    {

        /// <summary>
        /// Set once by a constructor. The parameterless constructor leaves it null for three of the
        /// host names it checks.
        /// </summary>
        private string m_strConnectionString;

        public cTengingMySQL()
        {
           // These host-name comparisons are case-sensitive, and GetHostName is called again for
           // each comparison.
           if (System.Net.Dns.GetHostName() == "VEL0503" || System.Net.Dns.GetHostName() == "VEL0494" || System.Net.Dns.GetHostName() == "vel0466" || System.Net.Dns.GetHostName() == "vel0470")
            {
                m_strConnectionString = "DRIVER={MySQL ODBC 3.51 Driver}; server=192.168.1.44;uid=root;pwd=YOUR_PASSWORD;database=testdomabaekur; OPTION=3";
            }
            else
            {
                if (System.Net.Dns.GetHostName() == "DevLaptop01" || System.Net.Dns.GetHostName() == "vel0484")
                {
                    // Returns early without assigning the connection string.
                    return;
                }
                else if (System.Net.Dns.GetHostName() == "vel0472")
                {
                    return;
                }
                else if (System.Net.Dns.GetHostName() == "SkjalasafnWin2008")
                {
                    m_strConnectionString = "DRIVER={MySQL ODBC 5.1 Driver}; server=archivedb.example;port=3306;uid=root;database=domabaekur; OPTION=3";
                }
                else if (System.Net.Dns.GetHostName() == "devpc02")
                {
                    m_strConnectionString = "DRIVER={MySQL ODBC 5.1 Driver}; server=203.0.113.15;port=3306;uid=root;database=domabaekur; OPTION=3";
                }
                else
                {
                    // Any host name not listed above falls back to the settings value.
                    m_strConnectionString = ClassLibraryGeymir.Properties.Settings.Default.connStrOdbc;
                }
            }
        }

        public cTengingMySQL(string strNewString)
        {
            // Used exactly as given, with no check on its content.
            m_strConnectionString = strNewString;
        }

        /// <summary>
        /// Every query method goes through this virtual method, so an override changes how all of
        /// them obtain a connection. The returned connection is already open and belongs to the
        /// caller.
        /// </summary>
        public virtual System.Data.Odbc.OdbcConnection OpenConnection()
        {
            System.Data.Odbc.OdbcConnection newOdbcConnection = new System.Data.Odbc.OdbcConnection();
            
            newOdbcConnection.ConnectionString = m_strConnectionString;
            newOdbcConnection.Open();
            return newOdbcConnection;
        }

        public System.Data.DataSet LoadData(string strSQL)
        {
            System.Data.DataSet odsReturnDataSet;

            System.Data.Odbc.OdbcConnection OCn = null;
            System.Data.Odbc.OdbcCommand OCmd = null;
            System.Data.Odbc.OdbcDataAdapter ODa = null;

            // Unlike the overloads below, the connection is opened outside the try. If Fill
            // throws, only Close runs before the exception propagates, and the Dispose calls after
            // the finally run only on success.
            OCn = OpenConnection();

            OCmd = new System.Data.Odbc.OdbcCommand(strSQL, OCn);
            ODa = new System.Data.Odbc.OdbcDataAdapter(OCmd);
            odsReturnDataSet = new System.Data.DataSet();

            try
            {
                ODa.Fill(odsReturnDataSet);
            }
            finally
            {
                OCn.Close();
            }
            if (ODa != null)
                ODa.Dispose();
            if (OCmd != null)
                OCmd.Dispose();
            if (OCn != null)
                OCn.Dispose();
            return odsReturnDataSet;
        }

        /// <summary>
        /// Fills the caller's DataSet under strTableName and returns that same instance. An
        /// existing table of that name receives the new rows.
        /// </summary>
        public System.Data.DataSet LoadData(string strSQL, string strTableName, System.Data.DataSet ds)
        {
            System.Data.Odbc.OdbcConnection OCn = null;
            System.Data.Odbc.OdbcCommand OCmd = null;
            System.Data.Odbc.OdbcDataAdapter ODa = null;
            try
            {
                OCn = OpenConnection();
                OCmd = new System.Data.Odbc.OdbcCommand(strSQL, OCn);
                ODa = new System.Data.Odbc.OdbcDataAdapter(OCmd);
                ODa.Fill(ds, strTableName);
                OCn.Close();
            }
            catch (Exception ex)
            {
                // Debug.Fail reports only in debug builds. The bare throw then rethrows with the
                // original stack trace.
                System.Diagnostics.Debug.Fail(ex.Message, ex.Source);
                throw;
            }
            finally
            {
                if (ODa != null)
                    ODa.Dispose();
                if (OCmd != null)
                    OCmd.Dispose();
                if (OCn != null)
                    OCn.Dispose();
            }
            return ds;
        }

        public System.Data.DataTable LoadDataTable(string strSQL, string strTableName)
        {
            System.Data.Odbc.OdbcConnection OCn = null;
            System.Data.Odbc.OdbcCommand OCmd = null;
            System.Data.Odbc.OdbcDataAdapter ODa = null;

            System.Data.DataTable odtReturnDataSet = null;

            try
            {
                OCn = OpenConnection();
                OCmd = new System.Data.Odbc.OdbcCommand(strSQL, OCn);
                ODa = new System.Data.Odbc.OdbcDataAdapter(OCmd);
                // The returned table is named strTableName. On failure the exception is rethrown,
                // so the method never returns the initial null.
                odtReturnDataSet = new System.Data.DataTable(strTableName);
                ODa.Fill(odtReturnDataSet);
                OCn.Close();
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.Fail(ex.Message, ex.Source);
                throw;
            }
            finally
            {
                if (ODa != null)
                    ODa.Dispose();
                if (OCmd != null)
                    OCmd.Dispose();
                if (OCn != null)
                    OCn.Dispose();
            }
            return odtReturnDataSet;
        }

        public int LoadInt(string strSQL)
        {

            int intReturn;
            System.Data.DataSet odsTemp = null;


            odsTemp = LoadData(strSQL);
            // No row yields 0, the same as a stored zero. For example, a COUNT(*) query returning
            // 5 yields 5.
            if (odsTemp.Tables[0].Rows.Count != 0)
            {
                intReturn = Convert.ToInt32(odsTemp.Tables[0].Rows[0].ItemArray[0]);
                odsTemp.Dispose();
            }
            else
            {
                intReturn = 0;
                odsTemp.Dispose();
            }
            return intReturn;
        }

        public string LoadString(string strSQL)
        {

            string strReturn;
            System.Data.DataSet odsTemp = null;


            odsTemp = LoadData(strSQL);
            if (odsTemp.Tables[0].Rows.Count != 0)
            {
                // A DBNull value converts to "", so a NULL column and an empty result both return
                // "".
                strReturn = odsTemp.Tables[0].Rows[0].ItemArray[0].ToString();
                odsTemp.Dispose();
            }
            else
            {
                strReturn = "";
                odsTemp.Dispose();
            }

            return strReturn;
        }

        public bool LoadBoolean(string strSQL)
        {
            bool blnReturn = false;
            System.Data.DataSet odsTemp = null;


            odsTemp = LoadData(strSQL);
            // True only when the first value's text is exactly "1". For example, 1 gives true,
            // while 2, "true" or no row gives false.
            if (odsTemp.Tables[0].Rows.Count != 0 && odsTemp.Tables[0].Rows[0].ItemArray[0].ToString() == "1")
            {
                blnReturn = true;
                odsTemp.Dispose();
                return blnReturn;
            }
            else
            {
                odsTemp.Dispose();
                return blnReturn;
            }
        }

        public void ExecuteSQL(string strSQL)
        {
            System.Data.Odbc.OdbcConnection OCn = null;
            System.Data.Odbc.OdbcCommand OCmd = null;
           
            try
            {
                OCn = OpenConnection();
                OCmd = new System.Data.Odbc.OdbcCommand(strSQL, OCn);
                // For statements that return no result set. The affected-row count is discarded.
                OCmd.ExecuteNonQuery();
                OCn.Close();
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.Write(ex);
                throw;
            }
            finally
            {
                if (OCmd != null)
                    OCmd.Dispose();
                if (OCn != null)
                    OCn.Dispose();
            }
        }

        public System.Data.Odbc.OdbcParameter CreateParameter(System.Data.Odbc.OdbcCommand command, string strName, object oValue, System.Data.Odbc.OdbcType type)
        {

            // The name gets an "@" prefix, but ODBC binds parameters by position to "?"
            // placeholders, so they must be added in placeholder order.
            System.Data.Odbc.OdbcParameter oParam = command.Parameters.Add("@" + strName, type);
            oParam.SourceColumn = strName;
            oParam.Value = oValue;
            // SourceColumn and SourceVersion matter only when a data adapter uses the command to
            // push DataRow values. They map each parameter to the row's current column value.
            oParam.SourceVersion = System.Data.DataRowVersion.Current;

            return oParam;
        }

        public System.Data.Odbc.OdbcParameter CreateParameter(System.Data.Odbc.OdbcCommand command, string strName, object oValue)
        {
            // Defaults the parameter type to VarChar.
            return CreateParameter(command, strName, oValue, System.Data.Odbc.OdbcType.VarChar);
        }
    }
}
