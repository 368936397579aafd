/*
 * Reads and writes settings and counts in a local Access database through OLE DB, and fetches
 * sender names from a web SMS service. Every database method opens its own connection from the
 * string ConnStr supplies to the constructor, runs plain SQL, and closes it, so the methods can be
 * called in any order. Most failures show a MessageBox_Error dialog and return a fallback value
 * instead of throwing. getSenderNames combines GetUserName and GetPassword, whose results also
 * stay in instance fields, into the query of one web request. Nested classes describe the shape of
 * a status-and-data reply.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data.OleDb;
using System.Data;
using System.Net;
using System.IO;
using System.Windows.Forms;

namespace FenveRen.App_code
{
    public class DataInfo
    {
        //Adding the License
        public static string License = "YOUR_LICENSE_KEY";
        /// <summary>
        /// Set from the second column of the first Users row by GetUserName. It is only overwritten
        /// when a row is read, so a failed or empty lookup returns the last value seen, which
        /// starts out empty.
        /// </summary>
        private string username = string.Empty;
        /// <summary>
        /// Set by GetPassword on the same terms as username, from the third column of the first
        /// Users row.
        /// </summary>
        private string password = string.Empty;
        private string connectionString = string.Empty;
        /// <summary>
        /// Fixed path exposed through databasepath; the connection string used by the queries comes
        /// from ConnStr, not from this value.
        /// </summary>
        private string dbpath = "C:\\shamelsms\\shamelsms_school.mdb";
        public string databasepath { get { return dbpath ; } }
        public DataInfo()
        {
            // Every query in this instance uses this string, read once at construction.
            connectionString = ConnStr.getConnectionString();
        
        }

        /// <summary>
        /// Writes name into the classname column of the ClassName table. With no WHERE clause,
        /// every row in that table takes the value. A null name is stored as an empty string.
        /// </summary>
        public void setClassname(string name)
        {
           
            using (OleDbConnection connection = new OleDbConnection(connectionString))
            {
                try
                {
                    connection.Open();
                    OleDbCommand dbc = new OleDbCommand();
                    // OLE DB binds ? placeholders by position, so the parameter name added below
                    // is ignored and only the order of parameters matters.
                    dbc.CommandText = "update ClassName set classname=?";
                    dbc.Parameters.AddWithValue("@classname", name ?? string.Empty);
                    dbc.Connection = connection;
                      
                    dbc.ExecuteNonQuery();
                }
                catch (Exception exp)
                {
                    // The error is shown to the user and swallowed, so callers cannot tell whether
                    // the update happened.
                    new MessageBox_Error(exp.Message).ShowDialog();
                }
                finally
                {
                    connection.Close();
                }
            }

      }


        /// <summary>
        /// Returns the second column of the first ClassName row. It returns an empty string when
        /// the table is empty or when any error occurs, and unlike the other readers it shows no
        /// dialog.
        /// </summary>
        public string getClassname()
        {
            string classname = string.Empty;
            using (OleDbConnection connection = new OleDbConnection(connectionString))
            {
                try
                {
                    connection.Open();
                OleDbCommand dbc = new OleDbCommand();

                dbc.CommandText = "select * from ClassName";
                dbc.Connection = connection;

                OleDbDataReader dbr = dbc.ExecuteReader();
                if (dbr.Read())
                {
                    // Index 1 is the second column in the table's own column order, because the
                    // query selects all columns; reordering the table's columns changes what is
                    // read here.
                    return dbr.GetString(1);
                }
                else
                {
                    return classname;
                }
                    
                }
                catch (Exception)
                {
                    return string.Empty;
                }
                finally
                {
                    connection.Close();
                }
            }
        }


        /// <summary>
        /// Reads the second column of the first Users row into the username field and returns that
        /// field, after showing a dialog on any error.
        /// </summary>
        public string GetUserName()
        {

            using (OleDbConnection connection = new OleDbConnection(connectionString))
            {
                try
                {

                    connection.Open();
                    OleDbCommand dbc = new OleDbCommand();
                    dbc.CommandType = CommandType.Text;
                    dbc.CommandText = "select * from Users";
                    dbc.Connection = connection;
                    OleDbDataReader dbr = dbc.ExecuteReader();


                    if (dbr.Read())
                    {
                        username = dbr.GetString(1);
                    }
                    connection.Close();
                }
                catch (Exception exp)
                {
                    new MessageBox_Error(exp.Message).ShowDialog();
                }
                finally
                {
                    connection.Close();
                }
            }
            return username;

            
          

        }

       
       

        /// <summary>
        /// Follows the same pattern as GetUserName, but reads the third column of the first Users
        /// row into the password field.
        /// </summary>
        public string GetPassword()
        {

            using (OleDbConnection connection = new OleDbConnection(connectionString))
            {
                try
                {

                    connection.Open();
                    OleDbCommand dbc = new OleDbCommand();
                    dbc.CommandType = CommandType.Text;
                    dbc.CommandText = "select * from Users";
                    dbc.Connection = connection;
                    OleDbDataReader dbr = dbc.ExecuteReader();


                    if (dbr.Read())
                    {
                        password = dbr.GetString(2);
                    }
                    connection.Close();
                }
                catch (Exception exp)
                {
                    new MessageBox_Error(exp.Message).ShowDialog();
                }
                finally
                {
                    connection.Close();
                }
            }

            return password;
          

           
        }

      
        /// <summary>
        /// Asks the web SMS service for the account's sender names and returns the raw response
        /// body without parsing it. Any failure, including network or HTTP errors, yields an empty
        /// string.
        /// </summary>
        public string getSenderNames()
        {
            // These locals shadow the fields of the same names. Each call opens its own database
            // connection, so two queries run before the request is sent.
            string username = GetUserName();
            string password = GetPassword();
            string sendernames = string.Empty;
            // Both values are escaped so that characters such as & or spaces cannot break the
            // query string; for example, a password of a&b is sent as a%26b.
            string url = "https://www.sms-provider.example/api/users.aspx?code=3&username=" + Uri.EscapeDataString(username ?? string.Empty) + "&password=" + Uri.EscapeDataString(password ?? string.Empty);
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                // GetResponse throws a WebException for error status codes, and the catch below
                // turns that into the empty result.
                HttpWebResponse response = (HttpWebResponse)request.GetResponse();

                StreamReader reader = new StreamReader(response.GetResponseStream());
                sendernames = reader.ReadToEnd();
                reader.Close();

                return  sendernames;
            }

            catch (Exception)
            {
                return sendernames;
            }
        }

        /// <summary>
        /// Returns the eighth column of the first Users row. The same fixed fallback string is
        /// returned both when Users is empty and after an error dialog, so callers cannot tell the
        /// two cases apart.
        /// </summary>
        public string loadSenderNameFromDB()
        {

            using (OleDbConnection connection = new OleDbConnection(connectionString))
            {
                try
                {

                    connection.Open();
                    OleDbCommand dbc = new OleDbCommand();
                    dbc.CommandType = CommandType.Text;
                    dbc.CommandText = "select * from Users";
                    dbc.Connection = connection;
                    OleDbDataReader dbr = dbc.ExecuteReader();


                    if (dbr.Read())
                    {
                        return dbr.GetString(7);
                    }
                    else
                    {
                        return "خطاء";
                    }
                }
                catch (Exception exp)
                {
                    new MessageBox_Error(exp.Message).ShowDialog();
                    return "خطاء";
                }
                finally
                {
                    connection.Close();
                }
            }

           
        }
        /// <summary>
        /// Returns 1 as soon as any character of strText is found in the set below, otherwise 0.
        /// For example, text with one Arabic letter after many Latin ones returns 1 when the loop
        /// reaches that letter, and an empty string returns 0. A null strText throws.
        /// </summary>
        public int arabicMesge(string strText)
        {

            // Membership is tested one character at a time, so any multi-letter sequence in this
            // set counts only as its separate letters.
            string chars="دجحخهعغفقثصضطكمنتالبيسشظزوةىلارؤءئإلإألأآلآ";
            for (int i = 0; i < strText.Length; i++)
            {              
                if (chars.IndexOf(strText.ElementAt(i))!=-1)
                {
                    return  1;
                }

            }
            return 0;
        }
        /// <summary>
        /// Counts the rows of Groups by reading every row, and returns the count as text. On error
        /// it shows a dialog and returns "0", so a failure looks the same as an empty table.
        /// </summary>
        public string GetGroupsCount()
        {                       
            int count = 0;
             using (OleDbConnection connection = new OleDbConnection(connectionString))
            {
                try
                {

                    connection.Open();
                    OleDbCommand dbc = new OleDbCommand();
                    dbc.CommandType = CommandType.Text;
                    dbc.CommandText = "select * from Groups";
                    dbc.Connection = connection;
                    OleDbDataReader dbr = dbc.ExecuteReader();


                    while (dbr.Read())
                    {
                      count=count+1;
                    }
                    return count.ToString();
                }
                catch (Exception exp)
                {
                    new MessageBox_Error(exp.Message).ShowDialog();
                    return "0";
                }
                finally
                {
                    connection.Close();
                }
            }
        }

        /// <summary>
        /// Counts the rows of Contacts with the same pattern and the same "0" fallback as
        /// GetGroupsCount.
        /// </summary>
        public string GetGroupContacts()
        {
            int count = 0;
            using (OleDbConnection connection = new OleDbConnection(connectionString))
            {
                try
                {

                    connection.Open();
                    OleDbCommand dbc = new OleDbCommand();
                    dbc.CommandType = CommandType.Text;
                    dbc.CommandText = "select * from Contacts";
                    dbc.Connection = connection;
                    OleDbDataReader dbr = dbc.ExecuteReader();


                    while (dbr.Read())
                    {
                        count = count + 1;
                    }
                    return count.ToString();
                }
                catch (Exception exp)
                {
                    new MessageBox_Error(exp.Message).ShowDialog();
                    return "0";
                }
                finally
                {
                    connection.Close();
                }
            }
        }

        /// <summary>
        /// Sums the row counts of Students, Executives, Teachers and Parents over one connection;
        /// with 10, 2, 5 and 8 rows it returns "25". An error in any of the tables discards the
        /// partial sum and returns "0".
        /// </summary>
        public string GetNoorContacts()
        {
            int count = 0;
            using (OleDbConnection connection = new OleDbConnection(connectionString))
            {
                try
                {

                    connection.Open();
                    OleDbCommand dbc = new OleDbCommand();
                    dbc.CommandType = CommandType.Text;
                    dbc.CommandText = "select * from Students";
                    dbc.Connection = connection;
                    OleDbDataReader dbr = dbc.ExecuteReader();

                    while (dbr.Read())
                    {
                        count = count + 1;
                    }
                    // Each table gets its own command and reader, and the count keeps running
                    // across all four.
                    OleDbCommand dbc1 = new OleDbCommand();
                    dbc1.CommandType = CommandType.Text;
                    dbc1.CommandText = "select * from Executives";
                    dbc1.Connection = connection;
                    OleDbDataReader dbr1 = dbc1.ExecuteReader();
                    while (dbr1.Read())
                    {
                        count = count + 1;
                    }
                    OleDbCommand dbc2 = new OleDbCommand();
                    dbc2.CommandType = CommandType.Text;
                    dbc2.CommandText = "select * from Teachers";
                    dbc2.Connection = connection;
                    OleDbDataReader dbr2 = dbc2.ExecuteReader();
                    while (dbr2.Read())
                    {
                        count = count + 1;
                    }
                    OleDbCommand dbc3 = new OleDbCommand();
                    dbc3.CommandType = CommandType.Text;
                    dbc3.CommandText = "select * from Parents";
                    dbc3.Connection = connection;
                    OleDbDataReader dbr3 = dbc3.ExecuteReader();
                    while (dbr3.Read())
                    {
                        count = count + 1;
                    }
                    return count.ToString();
                }
                catch (Exception exp)
                {
                    new MessageBox_Error(exp.Message).ShowDialog();
                    return "0";
                }
                finally
                {
                    connection.Close();
                }
            }
                
        }

        /// <summary>
        /// Counts only the rows of Maaref_Students, with the same dialog and "0" fallback on error.
        /// </summary>
        public string GetMaarefContacts()
        {
            
            int count = 0;
            using (OleDbConnection connection = new OleDbConnection(connectionString))
            {
                try
                {

                    connection.Open();
                    OleDbCommand dbc = new OleDbCommand();
                    dbc.CommandType = CommandType.Text;
                    dbc.CommandText = "select * from Maaref_Students";
                    dbc.Connection = connection;
                    OleDbDataReader dbr = dbc.ExecuteReader();

                    while (dbr.Read())
                    {
                        count = count + 1;
                    }
                  
                    return count.ToString();
                }
                catch (Exception exp)
                {
                    new MessageBox_Error(exp.Message).ShowDialog();
                    return "0";
                }
                finally
                {
                    connection.Close();
                }
            }

        }

        #region JSON data

        /// <summary>
        /// Shape of a credentials object with a username, a password and a token.
        /// </summary>
        public class CredntialsJson
        {
            public string username { get; set; }
            public string password { get; set; }
            public string token { get; set; }
        }

        /// <summary>
        /// Status part of a reply: a numeric code, a message, an error flag and a list of
        /// validation errors whose element type is left open.
        /// </summary>
        public class Status
        {
            public int code { get; set; }
            public string message { get; set; }
            public bool error { get; set; }
            public List<object> validation_errors { get; set; }
        }

        /// <summary>
        /// Data part of a reply: a message, a code, a reference id and a balance.
        /// </summary>
        public class Data
        {
            public string message { get; set; }
            public int code { get; set; }
            public int ref_id { get; set; }
            public int balance { get; set; }
        }

        /// <summary>
        /// Top-level reply that pairs one Status with one Data.
        /// </summary>
        public class Root
        {
            public Status status { get; set; }
            public Data data { get; set; }
        }

        #endregion


    }
}
