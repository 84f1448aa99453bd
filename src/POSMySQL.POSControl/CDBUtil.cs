using System;
using System.Data;
using MySql.Data.MySqlClient;

namespace POSMySQL.POSControl
{
    public class CDBUtil
    {
        /// <summary>Runs a query on an open connection and gives back its rows.</summary>
        public DataTable List(string sqlStatement, MySqlConnection objCnn)
        {
            DataTable dtbl = new DataTable();
            using (MySqlDataAdapter objAdapter = new MySqlDataAdapter(sqlStatement, objCnn))
            {
                objAdapter.Fill(dtbl);
            }
            return dtbl;
        }

        /// <summary>Runs one or more statements on an open connection; gives back the rows changed.</summary>
        public int sqlExecute(string sqlStatement, MySqlConnection objCnn)
        {
            using (MySqlCommand objCmd = new MySqlCommand(sqlStatement, objCnn))
            {
                return objCmd.ExecuteNonQuery();
            }
        }
    }
}
