/*
 * Returns two fixed Jet 4.0 OLE DB connection strings, each naming a local Access .mdb file; the
 * methods differ only in the file.
 */
using System.Data.OleDb;

namespace FenveRen.App_code
{
    public static class ConnStr
    {
        public static string getConnectionString()
        {
            string conn = @"Provider=Microsoft.Jet.OLEDB.4.0;Data Source=C:\shamelsms\shamelsms_school_network.mdb";                        
            return conn;
        }
        public static string getConnectionString_old()
        {
            string conn = @"Provider=Microsoft.Jet.OLEDB.4.0;Data Source=C:\shamelsms\shamelsms_school.mdb";                        
            return conn;
        }
    }    
}
