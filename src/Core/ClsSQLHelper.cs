/*
 * Connection setup and command execution for stored-procedure calls. connString reads the
 * connection string from the environment on every call and throws when it is empty, so every
 * method that opens a connection fails before touching the database when the setting is missing.
 * ExecuteReader runs on a connection the caller opened and keeps open while reading.
 * ExecuteNonQuery and ExecuteScalar open their own connection from the string they are given and
 * dispose it once the result is back. All three build their command through BuildCommand.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace Core
{
    /// <summary>
    /// Data access for the back end's stored procedures. The connection string comes from the
    /// TASKMASTER_DB setting. Readers run on a connection the caller opened with
    /// OpenDatabaseConnection; non-query and scalar calls open and close their own. Failures are
    /// thrown to the caller.
    /// </summary>
    public class ClsSQLHelper
    {
        #region "Functions"

        public string connString()
        {
            // Read again on each call, so a change to TASKMASTER_DB takes effect for the next
            // call; the database-down test relies on this.
            string lConn = Environment.GetEnvironmentVariable("TASKMASTER_DB");
            if (string.IsNullOrEmpty(lConn))
            {
                throw new Exception("The TASKMASTER_DB setting (connection string) is not set");
            }
            return lConn;
        }

        public SqlConnection OpenDatabaseConnection()
        {
            SqlConnection conn = new SqlConnection(connString());
            conn.Open();
            return conn;
        }

        public void CloseDatabaseConncetion(SqlConnection conn)
        {
            // Null is accepted, so a caller can close in a finally block even when opening threw.
            if (conn != null)
            {
                conn.Close();
            }
        }

        #endregion

        #region "Methods"

        /// <summary>
        /// The reader depends on conn, so close the reader before passing conn to
        /// CloseDatabaseConncetion.
        /// </summary>
        public SqlDataReader ExecuteReader(SqlConnection conn, CommandType cmdType, string cmdText, SqlParameter[] parameters)
        {
            SqlCommand cmd = BuildCommand(conn, cmdType, cmdText, parameters);
            return cmd.ExecuteReader();
        }

        public int ExecuteNonQuery(string connString, CommandType cmdType, string cmdText, SqlParameter[] parameters)
        {
            using (SqlConnection conn = new SqlConnection(connString))
            {
                conn.Open();
                using (SqlCommand cmd = BuildCommand(conn, cmdType, cmdText, parameters))
                {
                    return cmd.ExecuteNonQuery();
                }
            }
        }

        public object ExecuteScalar(string connString, CommandType cmdType, string cmdText, SqlParameter[] parameters)
        {
            using (SqlConnection conn = new SqlConnection(connString))
            {
                conn.Open();
                using (SqlCommand cmd = BuildCommand(conn, cmdType, cmdText, parameters))
                {
                    return cmd.ExecuteScalar();
                }
            }
        }

        private SqlCommand BuildCommand(SqlConnection conn, CommandType cmdType, string cmdText, SqlParameter[] parameters)
        {
            SqlCommand cmd = new SqlCommand(cmdText, conn);
            cmd.CommandType = cmdType;
            // A null array means the procedure is called with no parameters.
            if (parameters != null)
            {
                cmd.Parameters.AddRange(parameters);
            }
            return cmd;
        }

        #endregion
    }
}
