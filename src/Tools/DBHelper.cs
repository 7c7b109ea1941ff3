/*
 * Runs one SQL statement with its parameters against the connection string given at construction,
 * and returns every result set filled into a new DataSet; each call creates and disposes its own
 * connection and command.
 */
using System.Data;
using System.Data.SqlClient;

namespace CommonFunc.Tools
{
    public class DBHelper
    {
        private readonly string connectionString;

        public DBHelper(string connectionString)
        {
            this.connectionString = connectionString;
        }

        public DataSet getDataSet(string sql, params SqlParameter[] parameters)
        {
            using (SqlConnection connection = new SqlConnection(connectionString))
            using (SqlCommand command = new SqlCommand(sql, connection))
            {
                command.Parameters.AddRange(parameters);
                DataSet ds = new DataSet();
                new SqlDataAdapter(command).Fill(ds);
                return ds;
            }
        }
    }
}
