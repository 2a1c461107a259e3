/*
 * These are Windows Installer custom actions that check what the user entered during setup,
 * reading and writing MSI session properties. TestConnection builds a SQL Server or Oracle
 * connection string from the server, database and credential properties. It opens and then closes
 * that connection, and records the provider in LOGINTYPE, the result in VALID_CONNECTION and a
 * connection string in LOGIN. LicTrialKit validates a license against a license service and saves
 * it to a file under APPDIR, recording the result in VALID_LICENSE. Every failure path shows the
 * exception text in an error box and returns NotExecuted.
 */
using System;
using System.Data.SqlClient;
using System.Data.OracleClient;
using System.Configuration;
using Microsoft.Deployment.WindowsInstaller;
using System.Windows.Forms; 
using Synergy.TrialKit.AI;
using LogicNP.CryptoLicensing;

namespace Synergy.TrialKit.AI.CA 
{
    /// <summary>
    /// Every action is static, takes the MSI Session and passes its results only through session
    /// properties and its return value.
    /// </summary>
    public class CustomActions
    {
        /// <summary>
        /// Writes one line to the installer log and returns Success. It reads and changes no
        /// properties.
        /// </summary>
        [CustomAction]
        public static ActionResult CustomAction1(Session session) 
        {
            session.Log("Begin CustomAction1");
            return ActionResult.Success;        
        }
        //define the method as static, add the CustomAction attribute and pass in the MSI session object
        [CustomAction]
        public static ActionResult TestConnection(Session session)
        {           
            /*
            
                session["LOGIN"] = Login string  e.g. DATA SOURCE=XXX;User ID=XXX;Password=XXX <- oracle connection         
                session["VALID_CONNECTION"] = Yes or No
             * 
             * */
            
             if (session["DATASOURCE_RADIO_GRP_1"] == "SQLSelected")            
            {
                SqlConnection conn = new SqlConnection();

                // This is set before any connection attempt, so LOGINTYPE holds the provider even
                // when the test fails.
                session["LOGINTYPE"] = "SqlClient";

                // Only the exact value "1" selects Windows authentication; an empty or any other
                // value falls through to user name and password.
                if (session["SqlTrustedConnection"] == "1")
                {
                    //-------------------------------------------> SQLServer + Integrated Security
                    try
                    {
                        // For example, SERVER_PROP "db01" and DATABASE_PROP "Kit" give "Data
                        // Source=db01;Initial Catalog=Kit;Integrated Security=SSPI;".
                        conn.ConnectionString = "Data Source=" + session["SERVER_PROP"]
                        + ";Initial Catalog="
                        + session["DATABASE_PROP"]
                        + ";Integrated Security=SSPI;";

                        conn.Open();
                        // This is reached only if Open did not throw, so "Yes" means the
                        // connection actually opened.
                        session["VALID_CONNECTION"] = "Yes";
                        // The connection is used only as a test, so it is closed before the action
                        // returns.
                        if (conn.State == System.Data.ConnectionState.Open) conn.Close();
                        session["LOGIN"] = conn.ConnectionString; 

                        return ActionResult.Success;            
                    }
                    catch (Exception exp)
                    {
                        session["VALID_CONNECTION"] = "No";
                        // The box is modal and waits for the user to dismiss it before the action
                        // returns.
                        MessageBox.Show(exp.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);

                        return ActionResult.NotExecuted;
                    }
                }
                else
                {
                    //-------------------------------------------> SQLServer + User ID
                    try
                    {
                        conn.ConnectionString = "Data Source=" + session["SERVER_PROP"]                            
                            + ";Initial Catalog="
                            + session["DATABASE_PROP"]
                            + ";User ID=" + session["USERNAME_PROP"]
                            + ";Password=" + session["PASSWORD_PROP"]
                            + ";Trusted_Connection=False;"; 

                        conn.Open();
                        session["VALID_CONNECTION"] = "Yes";
                        if (conn.State == System.Data.ConnectionState.Open) conn.Close();
                        // LOGIN is not the string that was tested: it adds Persist Security
                        // Info=True and leaves out Trusted_Connection=False.
                        session["LOGIN"] = "Data Source=" + session["SERVER_PROP"]
                            + ";Initial Catalog="
                            + session["DATABASE_PROP"]
                            + ";Persist Security Info=True"
                            + ";User ID=" + session["USERNAME_PROP"]
                            + ";Password=" + session["PASSWORD_PROP"]; 

                        return ActionResult.Success;
                    }
                    catch (Exception exp)
                    {
                        session["VALID_CONNECTION"] = "No";
                        MessageBox.Show(exp.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);

                        return ActionResult.NotExecuted;
                    }
                }
            }
            else
            {
                // Any value other than "SQLSelected", including an empty one, takes this Oracle
                // path.
                session["LOGINTYPE"] = "OracleClient";

                //-------------------------------------------> Oracle
                OracleConnection conn = new OracleConnection();
                try
                {
                    // DATABASE_PROP serves as the Oracle data source, and SERVER_PROP is not used.
                    // For example, "ORCL" with user "kit" gives "Data Source=ORCL;User
                    // Id=kit;Password=…;".
                    conn.ConnectionString = "Data Source=" + session["DATABASE_PROP"]
                    + ";User Id=" + session["USERNAME_PROP"]
                    + ";Password=" + session["PASSWORD_PROP"] + ";";
                    conn.Open();
                    session["VALID_CONNECTION"] = "Yes";
                    if (conn.State== System.Data.ConnectionState.Open) conn.Close();
                    session["LOGIN"] = conn.ConnectionString;

                    return ActionResult.Success;
                }
                catch (Exception exp)
                {
                    session["VALID_CONNECTION"] = "No";
                    MessageBox.Show(exp.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);

                    return ActionResult.NotExecuted;
                }                                
            }
        }


        [CustomAction]
        public static ActionResult LicTrialKit(Session session)
        {
            // Declared outside the try block so that the finally block can dispose it.
            CryptoLicense lic = new CryptoLicense();            
            try
            {
                lic = new CryptoLicense();                
                lic.StorageMode = LicenseStorageMode.ToFile;
                // The license is kept in a file named TrialKitLic inside the APPDIR folder.
                lic.FileStoragePath = string.Format("{0}\\TrialKitLic", session["APPDIR"]);
                // Read from appSettings in the configuration; a missing key yields null.
                lic.ValidationKey = ConfigurationManager.AppSettings["ValidationKey"];

                // An empty LICSERVER_PATH selects the configured service with a short serial;
                // otherwise a long license code is checked against the given server.
                if (session["LICSERVER_PATH"] == "")
                {
                    lic.LicenseServiceURL = ConfigurationManager.AppSettings["LicenseServiceURL"];

                    lic.LicenseServiceSettingsFilePath = "%AppDomainAppPath%App_Data\\TrialKit_Settings.xml";
                    var license = lic.GetLicenseFromSerial(session["LICENSE_KEY"]);
                }
                else
                {
                    // For example, "host/lic" becomes "host/lic/Service.asmx".
                    lic.LicenseServiceURL = session["LICSERVER_PATH"] + "/Service.asmx";
                    lic.LicenseCode = session["LONG_LICENSE_KEY"];
                }

                // Only a valid license is written to its file and marked "Yes".
                if (lic.Status == LicenseStatus.Valid)
                {
                    lic.Save();
                    session["VALID_LICENSE"] = "Yes";
                }
                else
                {
                    // A status other than valid is turned into an exception, so the catch block
                    // handles it like any other failure. If no status exception is available, the
                    // message names the status.
                    Exception ex = lic.GetStatusException(lic.Status);
                    if (ex != null) throw new Exception(ex.Message);
                    else throw new Exception("Invalid license: " + lic.Status.ToString());
                }
                return ActionResult.Success;
            }
            catch (Exception exp)
            {
                session["VALID_LICENSE"] = "No";
                MessageBox.Show(exp.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return ActionResult.NotExecuted;
            }
            finally
            {
                // Runs on both success and failure, after the result has been recorded in the
                // session.
                lic.Dispose();
            }
        }
    }
}
