using System;
using System.Data;
using System.Data.SqlClient;
using Core;

namespace Guest
{
    /// <summary>
    /// The guest part of the back end, as far as TaskMaster uses it: finds a user's membership of
    /// an event (the "user events id"). No method throws: a failure sets ErrorFlag and ErrorLog.
    /// </summary>
    public class Guest
    {
        #region "Variables"

        private ClsSQLHelper ocSql;

        private bool cErrorFlag;
        private string cErrorLog;

        #endregion

        #region "properties"

        public bool ErrorFlag
        {
            get { return cErrorFlag; }
            set { cErrorFlag = value; }
        }

        public string ErrorLog
        {
            get { return cErrorLog; }
            set { cErrorLog = value; }
        }

        #endregion

        #region "Constructors"

        public Guest()
        {
            ocSql = new ClsSQLHelper();
        }

        #endregion

        #region "Methods"

        /// <summary>
        /// Returns the id of the user's membership of the event, or 0 with no error when the user
        /// is not a member of it.
        /// </summary>
        public int GetUserEventsIdForRole(int vUserId, int vEventId)
        {
            try
            {
                cErrorFlag = false;
                cErrorLog = string.Empty;

                String spName = "spGetUserEventsIdForRole";
                SqlParameter[] parameters = new SqlParameter[2];

                parameters[0] = new SqlParameter("@UserId", SqlDbType.BigInt);
                parameters[0].Value = vUserId;

                parameters[1] = new SqlParameter("@EventId", SqlDbType.BigInt);
                parameters[1].Value = vEventId;

                return Convert.ToInt32(ocSql.ExecuteScalar(ocSql.connString(), CommandType.StoredProcedure, spName, parameters));
            }
            catch (Exception Ex)
            {
                cErrorFlag = true;
                cErrorLog = "GetUserEventsIdForRole :" + Ex.Message;
                return 0;
            }
        }

        #endregion
    }
}
