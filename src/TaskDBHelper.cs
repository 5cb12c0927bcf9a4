/*
 * Reads and writes event tasks, categories, guests, hosts, user tokens and task notification logs,
 * each through one SQL Server stored procedure called via the shared ocSql helper. Every public
 * method clears the error state, builds a SqlParameter array, runs its procedure and turns the
 * result into a bool, a scalar or a DataTable with fixed columns. Row-reading methods open a
 * connection from ocSql, read with a SqlDataReader and hand the connection back to ocSql in a
 * finally block, while write and scalar calls pass ocSql.connString() instead. Any exception is
 * caught, recorded in cErrorFlag and cErrorLog with a method tag, and replaced by a fallback
 * return value. Because each call starts by clearing the error state, callers must read ErrorFlag
 * and ErrorLog right after the call they care about and before making another call on the same
 * instance.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Core;

namespace TaskMaster
{
    /// <summary>
    /// Each instance owns one SQL helper and one error slot. Every method writes into that slot
    /// without locking, so results from two overlapping calls on one instance would overwrite each
    /// other's error state.
    /// </summary>
    class TaskDBHelper
    {
        #region "Variables"

        /// <summary>
        /// Created once in the constructor and reused by every method, for connection strings,
        /// opening and closing connections, and running procedures.
        /// </summary>
        private ClsSQLHelper ocSql;

        /// <summary>
        /// Set to true in every catch block and reset to false by ClearErrors at the start of every
        /// method, so after a call it is true only if that call threw inside its try block.
        /// </summary>
        private bool cErrorFlag;
        /// <summary>
        /// Holds a method tag, a space-colon separator and the exception message, for example
        /// "DB_GetEventName :" followed by the message. Only the latest failure is kept, because
        /// the next call clears it.
        /// </summary>
        private string cErrorLog;

        #endregion

        #region "Functions"

        /// <summary>
        /// Every public method calls this before any database work, which is why an error from an
        /// earlier call is lost as soon as another method runs. Callers may also call it directly.
        /// </summary>
        public void ClearErrors()
        {
            // Reset to false so a successful call leaves no trace of an earlier failure.
            cErrorFlag = false;
            // Emptied rather than set to null, so a caller reading ErrorLog after a successful
            // call gets an empty string.
            cErrorLog = string.Empty;
        }

        #endregion

        #region "properties"

        /// <summary>
        /// Read after a call to tell a real failure apart from a legitimate fallback result such as
        /// 0, false, null or an empty string, which several methods can also return without an
        /// exception.
        /// </summary>
        public bool ErrorFlag
        {
            get
            {
                return this.cErrorFlag;
            }
            set
            {
                // The setter lets callers set the flag, but the next method call on this instance
                // resets it through ClearErrors.
                this.cErrorFlag = value;
            }
        }

        /// <summary>
        /// Holds the text of the most recent failure; the leading tag names the procedure wrapper
        /// that threw.
        /// </summary>
        public string ErrorLog
        {
            get
            {
                return this.cErrorLog;
            }
            set
            {
                // Like the flag, any value set here is wiped by the next method call.
                this.cErrorLog = value;
            }
        }

        #endregion

        #region "Constructors"

        public TaskDBHelper()
        {
            // The helper is built before any method can run, so no method checks ocSql for null.
            ocSql = new ClsSQLHelper();
        }

        #endregion
        
        #region "Methods"

        /// <summary>
        /// This method is used for add the task management.
        /// </summary>
        /// <param name="TaskName">Task name</param>
        /// <param name="TaskPriority">Task priority</param>
        /// <param name="TaskDate">Task date</param>
        /// <param name="TaskCatId">Task category id</param>
        /// <param name="Note">Task note</param>
        /// <param name="AssignToId">Assign to id</param>
        /// <param name="IsDone">Is done task or not</param>
        /// <param name="UserId">Added by user id</param>
        /// <param name="CreatedOn">Added by</param>
        /// <returns>Inserted status</returns>
        public bool StoreTaskMgnt(string vTaskName, int vTaskPriority, DateTime vTaskDate, int vTaskCatId,string vNote,
                                    int vAssignToId, int vIsDone, int vUserId, DateTime vCreatedOn, int vEventId, 
                                    DateTime vRemidMe, DateTime vTaskTime, DateTime vRemindDate)
        {
            // Inserts one task by running spStoreTaskMgnt with fifteen named parameters. Returns
            // true whenever ExecuteNonQuery does not throw; the affected-row count is not read, so
            // true alone does not prove a row was written. On any exception the error state is set
            // and false is returned.
            try
            {
                // Clears the previous call's error so the flag reflects only this insert.
                ClearErrors();
                // The procedure name must match the database exactly; a wrong name fails at
                // execution and surfaces only through the catch block.
                String spName = "spStoreTaskMgnt";
                // Every index from 0 to 14 is filled below; adding a parameter means enlarging
                // this array and giving it the next free index.
                SqlParameter[] parameters = new SqlParameter[15];

                // No size is given, so SqlClient sizes the parameter from the length of the value
                // it is given.
                parameters[0] = new SqlParameter("@TaskName", SqlDbType.NVarChar);
                parameters[0].Value = vTaskName;

                // TinyInt holds 0 to 255; a priority outside that range fails when the command
                // runs and ends in the catch block with false.
                parameters[1] = new SqlParameter("@TaskPriority", SqlDbType.TinyInt);
                parameters[1].Value = vTaskPriority;

                parameters[2] = new SqlParameter("@TaskDate", SqlDbType.DateTime);
                // Only the date part is sent, so a task date at 14:35 reaches the procedure as
                // midnight of the same day. The string is converted back to a DateTime by
                // SqlClient when the command executes.
                parameters[2].Value = vTaskDate.ToString("yyyy-MM-dd");

                parameters[3] = new SqlParameter("@TaskCatId", SqlDbType.Int);
                parameters[3].Value = vTaskCatId;

                // With a size of 100, a longer note is cut to its first 100 characters when sent.
                parameters[4] = new SqlParameter("@Note", SqlDbType.NVarChar, 100);
                parameters[4].Value = vNote;

                parameters[5] = new SqlParameter("@AssignToId", SqlDbType.Int);
                parameters[5].Value = vAssignToId;

                // IsDone shares the TinyInt range limit, so only 0 to 255 can pass.
                parameters[6] = new SqlParameter("@IsDone", SqlDbType.TinyInt);
                parameters[6].Value = vIsDone;

                // The int user id widens to BigInt without loss.
                parameters[7] = new SqlParameter("@UserId", SqlDbType.BigInt);
                parameters[7].Value = vUserId;

                parameters[8] = new SqlParameter("@CreatedOn", SqlDbType.DateTime);
                // Seconds are kept here, unlike the task and reminder fields, so the creation
                // stamp has second precision.
                parameters[8].Value = vCreatedOn.ToString("yyyy-MM-dd HH:mm:ss");

                // The event id is an int widened to BigInt, the same pattern used for every event
                // id in this class.
                parameters[9] = new SqlParameter("@EventId", SqlDbType.BigInt);
                parameters[9].Value = vEventId;

                parameters[10] = new SqlParameter("@RemindMe", SqlDbType.DateTime);
                // Formatted to the minute, so a reminder at 09:15:42 is stored as 09:15. The
                // parameter is named @RemindMe even though the argument is vRemidMe.
                parameters[10].Value = vRemidMe.ToString("yyyy-MM-dd HH:mm");

                parameters[11] = new SqlParameter("@DefaultEntry", SqlDbType.TinyInt);
                // Fixed at 1 for every insert from this method; callers cannot choose it here.
                // UpdateTaskMgnt is the only method shown that sends a caller-supplied
                // DefaultEntry.
                parameters[11].Value = 1;

                parameters[12] = new SqlParameter("@TaskDefId", SqlDbType.Int);
                // Always 0 from this method; no caller value reaches this parameter.
                parameters[12].Value = 0;

                parameters[13] = new SqlParameter("@TaskTime", SqlDbType.DateTime);
                // Task time is also cut to the minute; the date part of vTaskTime is sent too, but
                // only the hour and minute vary between callers that build it from a time of day.
                parameters[13].Value = vTaskTime.ToString("yyyy-MM-dd HH:mm");

                parameters[14] = new SqlParameter("@RemindDate", SqlDbType.DateTime);
                // Reminder date keeps only the day, so any time of day in vRemindDate is dropped.
                parameters[14].Value = vRemindDate.ToString("yyyy-MM-dd");

                // Runs on the connection string rather than on a connection opened here, which is
                // why this method has no finally block and no conn variable to release.
                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, spName, parameters);

                // Reached only if every parameter was built and the procedure ran without
                // throwing.
                return true;
            }
            catch (Exception Ex)
            {
                // Any failure, from a bad parameter value to a database error, lands here; the
                // flag and tagged message let the caller tell why false came back.
                this.cErrorFlag = true;
                this.cErrorLog = "DB_StoreTaskMgnt :" + Ex.Message;
                return false;
            }
        }

        /// <summary>
        /// THis method is used for get the taksk id
        /// </summary>
        /// <param name="TaskName">Task name</param>
        /// <param name="TaskPriority">Task priority</param>
        /// <param name="TaskDate">Task date</param>
        /// <param name="TaskCatId">Task category id</param>
        /// <param name="Note">Task note</param>
        /// <param name="AssignToId">Assign to id</param>
        /// <param name="IsDone">Is done task or not</param>
        /// <param name="UserId">Added by user id</param>
        /// <param name="CreatedOn">Added by</param>
        /// <params name="AccountId">Account id</params>
        /// <returns>Task id</returns>
        public int GetTaskMgntId(string vTaskName, int vTaskPriority, DateTime vTaskDate, int vTaskCatId, string vNote,
                                    int vAssignToId, int vIsDone, int vUserId, DateTime vCreatedOn, int vAccountId)
        {
            // Looks up the id of a task whose fields match the given values by running
            // spGetTaskMgntId and converting its scalar to int. Returns 0 on failure, and also
            // when the scalar is null because Convert.ToInt32(null) gives 0, so callers need
            // ErrorFlag to tell "no match" from "failed".
            try
            {
                // Cleared first so a 0 result caused by a null scalar leaves the flag false.
                ClearErrors();
                String spName = "spGetTaskMgntId";
                // Ten parameters, one more than the matching insert fields plus AccountId; each
                // index 0 to 9 is filled below.
                SqlParameter[] parameters = new SqlParameter[10];

                // This lookup caps the name at 50 characters while StoreTaskMgnt sends the whole
                // name, so a longer name is cut to 50 characters here only.
                parameters[0] = new SqlParameter("@TaskName", SqlDbType.NVarChar, 50);
                parameters[0].Value = vTaskName;

                parameters[1] = new SqlParameter("@TaskPriority", SqlDbType.TinyInt);
                parameters[1].Value = vTaskPriority;

                parameters[2] = new SqlParameter("@TaskDate", SqlDbType.DateTime);
                // Uses the same date-only format as StoreTaskMgnt so the same DateTime passed to
                // both methods produces the same value.
                parameters[2].Value = vTaskDate.ToString("yyyy-MM-dd");

                parameters[3] = new SqlParameter("@TaskCatId", SqlDbType.Int);
                parameters[3].Value = vTaskCatId;

                // The same 100-character cap as the insert, so a note stored by StoreTaskMgnt is
                // sent here in the same truncated form.
                parameters[4] = new SqlParameter("@Note", SqlDbType.NVarChar, 100);
                parameters[4].Value = vNote;

                parameters[5] = new SqlParameter("@AssignToId", SqlDbType.Int);
                parameters[5].Value = vAssignToId;

                parameters[6] = new SqlParameter("@IsDone", SqlDbType.TinyInt);
                parameters[6].Value = vIsDone;

                parameters[7] = new SqlParameter("@UserId", SqlDbType.BigInt);
                parameters[7].Value = vUserId;

                parameters[8] = new SqlParameter("@CreatedOn", SqlDbType.DateTime);
                // Second precision matches StoreTaskMgnt, so a lookup with the same vCreatedOn
                // sends an identical stamp.
                parameters[8].Value = vCreatedOn.ToString("yyyy-MM-dd HH:mm:ss");

                // AccountId is sent only by this method; StoreTaskMgnt has no matching parameter.
                parameters[9] = new SqlParameter("@AccountId", SqlDbType.BigInt);
                parameters[9].Value = vAccountId;

                // Convert.ToInt32 throws on DBNull and on a value above Int32.MaxValue; either
                // case goes to the catch block and returns 0 with the flag set.
                int vId = Convert.ToInt32(ocSql.ExecuteScalar(ocSql.connString(), CommandType.StoredProcedure, spName, parameters));

                // The id is returned as int even though it may come from a wider database column.
                return vId;
            }
            catch (Exception Ex)
            {
                this.cErrorFlag = true;
                this.cErrorLog = "DB_GetTaskMgntId :" + Ex.Message;
                // 0 serves as the failure value, so a valid task id of 0 would look the same;
                // ErrorFlag separates the two.
                return 0;
            }
        }

        /// <summary>
        /// This method is used for get the task details
        /// </summary>
        /// <params name="TaskDate">Task date</params>
        /// <params name="EventId">Event id</params>
        /// <params name="TStatus">Task Status</params>
        /// <params name="TaskSearch">Task Search</params>
        /// <params name="Limit">Limit</params>
        /// <params name="PageNo">Page No</params>
        /// <returns>Return datatable</returns>
        public DataTable GetTaskDetails(DateTime vFromDate, DateTime vToDate, int vEventId, int vTStatus, 
                                        string vTaskSearch, int vLimit, int vPageNo)
        {
            // Declared outside the try so the finally block can pass it to
            // CloseDatabaseConncetion; it is still null if an exception happens before
            // OpenDatabaseConnection returns.
            SqlConnection conn = null;

            // Returns one page of an event's tasks, filtered by a date range, a status and a
            // search text, as a fifteen-column table. Returns null on any failure, including a
            // NULL in any date column that is converted below, because Convert.ToDateTime throws
            // on DBNull.
            try
            {
                // Clearing first means a null result always pairs with ErrorFlag true.
                ClearErrors();
                DataTable getTaskDetailsTable = new DataTable();

                //Add the table columns
                getTaskDetailsTable.Columns.Add("TaskId");
                // Columns added without a type default to string, so the id, name, priority and
                // similar values are stored as text. Rows.Add fills columns by position, so adding
                // or moving a column here requires the same change in the Rows.Add argument list.
                getTaskDetailsTable.Columns.Add("TaskName");
                // Typed as DateTime; the yyyy-MM-dd string put in each row is converted by the
                // DataTable to a DateTime at midnight.
                getTaskDetailsTable.Columns.Add("TaskDate", typeof(DateTime));
                getTaskDetailsTable.Columns.Add("TaskPriority");
                getTaskDetailsTable.Columns.Add("IsDone");
                // AssignTo is built as first name, a space and last name; Convert.ToString turns a
                // NULL part into an empty string, so a missing last name leaves a trailing space.
                getTaskDetailsTable.Columns.Add("AssignTo");
                // Holds only the HH:mm text of Remind_Me; its date part is dropped.
                getTaskDetailsTable.Columns.Add("RemindMe");
                getTaskDetailsTable.Columns.Add("AssignToId");
                // Typed int; the two-digit month text such as "07" from the reader is converted by
                // the DataTable to 7.
                getTaskDetailsTable.Columns.Add("TaskMonth", typeof(int));
                // The four-digit year text is converted to an int the same way.
                getTaskDetailsTable.Columns.Add("TaskYear", typeof(int));
                // Copied unchanged from Ago_Group; grouping values come from the procedure, not
                // from this code.
                getTaskDetailsTable.Columns.Add("AgoGroup");
                getTaskDetailsTable.Columns.Add("DefaultEntry");
                // Task time as HH:mm text only.
                getTaskDetailsTable.Columns.Add("TaskTime");
                // Reminder date as a DateTime at midnight, converted from its yyyy-MM-dd text.
                getTaskDetailsTable.Columns.Add("RemindDate", typeof(DateTime));
                // Filled with Convert.ToInt32 of DaysBefore, which throws on DBNull and so fails
                // the whole call.
                getTaskDetailsTable.Columns.Add("DaysBefore", typeof(int));

                //Sp_Name
                String spName = "spGetTaskDetails";

                //Parameters
                SqlParameter[] parameters = new SqlParameter[7];

                parameters[0] = new SqlParameter("@FromDate", SqlDbType.DateTime);
                // From and To dates lose their time parts, so the range is sent as two midnight
                // values; how the bounds are applied is up to the procedure.
                parameters[0].Value = vFromDate.ToString("yyyy-MM-dd");

                parameters[1] = new SqlParameter("@ToDate", SqlDbType.DateTime);
                parameters[1].Value = vToDate.ToString("yyyy-MM-dd");

                // BigInt receives the int event id widened.
                parameters[2] = new SqlParameter("@EventId", SqlDbType.BigInt);
                parameters[2].Value = vEventId;

                // The status filter is TinyInt, so only 0 to 255 can be sent.
                parameters[3] = new SqlParameter("@TStatus", SqlDbType.TinyInt);
                parameters[3].Value = vTStatus;

                // Search text is capped at 50 characters by the parameter size.
                parameters[4] = new SqlParameter("@TSearch", SqlDbType.NVarChar, 50);
                parameters[4].Value = vTaskSearch;

                // Page number and limit are passed through unchanged; the paging arithmetic
                // happens in the procedure. The array order differs from the argument order, which
                // does not matter because stored procedure parameters are bound by name.
                parameters[5] = new SqlParameter("@PageNo", SqlDbType.Int);
                parameters[5].Value = vPageNo;

                parameters[6] = new SqlParameter("@Limit", SqlDbType.Int);
                // Zero or negative limits are not checked here; whatever the procedure does with
                // them decides the result.
                parameters[6].Value = vLimit;

                //Open connection
                conn = ocSql.OpenDatabaseConnection();

                // The reader runs on the connection opened just above; the connection must stay
                // open until the read loop ends, which is why it is released only in finally.
                SqlDataReader dbReader = ocSql.ExecuteReader(conn, CommandType.StoredProcedure, 
                                                                spName, parameters);

                //Check for data reader
                while (dbReader.Read())
                {
                    //Add the rows to data table
                    getTaskDetailsTable.Rows.Add(dbReader["Id"], dbReader["Task_Name"],
                                Convert.ToDateTime(dbReader["Task_Date"]).ToString("yyyy-MM-dd"),
                                dbReader["Task_Priority"], dbReader["IsDone"],
                                Convert.ToString(dbReader["FirstName"]) + " " + Convert.ToString(dbReader["LastName"]),
                                Convert.ToDateTime(dbReader["Remind_Me"]).ToString("HH:mm"), dbReader["Assign_To_Id"],
                                Convert.ToDateTime(dbReader["Task_Date"]).ToString("MM"), Convert.ToDateTime(dbReader["Task_Date"]).ToString("yyyy"),
                                dbReader["Ago_Group"], dbReader["Default_Entry"], Convert.ToDateTime(dbReader["Task_Time"]).ToString("HH:mm"),
                                Convert.ToDateTime(dbReader["Remind_Date"]).ToString("yyyy-MM-dd"), Convert.ToInt32(dbReader["DaysBefore"]));

                }

                //Close reader
                dbReader.Close();

                // The reader is closed before returning and the connection is released afterwards
                // by finally, even on this successful path.
                return getTaskDetailsTable;
            }
            catch (Exception Ex)
            {
                // A mid-loop failure discards rows already read, since null is returned instead of
                // the partial table.
                this.cErrorFlag = true;
                this.cErrorLog = "db_GetTaskDetails :" + Ex.Message;
                return null;
            }
            finally
            {
                // Runs on both success and failure; it receives null when OpenDatabaseConnection
                // itself failed.
                ocSql.CloseDatabaseConncetion(conn);
            }
        }

        /// <summary>
        ///  This method is used for get the task details
        /// </summary>
        /// <params name="TaskDate">Task date</params>
        /// <params name="EventId">Event id</params>
        /// <params name="TStatus">Task Status</params>
        /// <params name="TaskSearch">Task Search</params>
        /// <params name="UserId">User Id</params>
        /// <params name="Limit">Limit</params>
        /// <params name="PageNo">Page No</params>
        /// <returns>Return datatable</returns>
        public DataTable GetTaskDetailsUserId(DateTime vFromDate, DateTime vToDate, int vEventId, int vTStatus,
                                              string vTaskSearch, int vUserId, int vLimit, int vPageNo)
        {
            // Held outside the try for the same reason as in GetTaskDetails: the finally block
            // needs it and it may still be null.
            SqlConnection conn = null;

            // Same fifteen-column page as GetTaskDetails, but the procedure also receives a user
            // id, so results can be narrowed to one user. Returns null on failure.
            try
            {
                // Resets error state so a null table can be traced through ErrorFlag.
                ClearErrors();
                DataTable getTaskDetailsTable = new DataTable();

                //Add the table columns
                getTaskDetailsTable.Columns.Add("TaskId");
                // Untyped columns hold text; the Rows.Add call fills all fifteen columns by
                // position, in the same order as GetTaskDetails.
                getTaskDetailsTable.Columns.Add("TaskName");
                // DateTime column filled from date-only text, giving midnight values.
                getTaskDetailsTable.Columns.Add("TaskDate", typeof(DateTime));
                getTaskDetailsTable.Columns.Add("TaskPriority");
                getTaskDetailsTable.Columns.Add("IsDone");
                getTaskDetailsTable.Columns.Add("AssignTo");
                getTaskDetailsTable.Columns.Add("RemindMe");
                getTaskDetailsTable.Columns.Add("AssignToId");
                // Month text such as "11" becomes the int 11.
                getTaskDetailsTable.Columns.Add("TaskMonth", typeof(int));
                getTaskDetailsTable.Columns.Add("TaskYear", typeof(int));
                getTaskDetailsTable.Columns.Add("AgoGroup");
                getTaskDetailsTable.Columns.Add("DefaultEntry");
                getTaskDetailsTable.Columns.Add("TaskTime");
                // Reminder date converted from yyyy-MM-dd text to a midnight DateTime.
                getTaskDetailsTable.Columns.Add("RemindDate", typeof(DateTime));
                // DaysBefore must be non-null in every row or Convert.ToInt32 throws and the whole
                // table is lost.
                getTaskDetailsTable.Columns.Add("DaysBefore", typeof(int));

                //Sp_Name
                String spName = "spGetTaskDetailsUserId";

                //Parameters
                SqlParameter[] parameters = new SqlParameter[8];

                parameters[0] = new SqlParameter("@FromDate", SqlDbType.DateTime);
                // Date range reduced to whole days, exactly as in GetTaskDetails.
                parameters[0].Value = vFromDate.ToString("yyyy-MM-dd");

                parameters[1] = new SqlParameter("@ToDate", SqlDbType.DateTime);
                parameters[1].Value = vToDate.ToString("yyyy-MM-dd");

                parameters[2] = new SqlParameter("@EventId", SqlDbType.BigInt);
                parameters[2].Value = vEventId;

                parameters[3] = new SqlParameter("@TStatus", SqlDbType.TinyInt);
                parameters[3].Value = vTStatus;

                // The 50-character cap on the search text applies here too.
                parameters[4] = new SqlParameter("@TSearch", SqlDbType.NVarChar, 50);
                parameters[4].Value = vTaskSearch;

                // The extra filter that separates this method from GetTaskDetails; the int id
                // widens to BigInt.
                parameters[5] = new SqlParameter("@UserId", SqlDbType.BigInt);
                parameters[5].Value = vUserId;

                // Paging values pass through unchanged to the procedure.
                parameters[6] = new SqlParameter("@PageNo", SqlDbType.Int);
                parameters[6].Value = vPageNo;

                parameters[7] = new SqlParameter("@Limit", SqlDbType.Int);
                parameters[7].Value = vLimit;

                //Open connection
                conn = ocSql.OpenDatabaseConnection();

                // Reader uses the connection opened above and must be consumed before the
                // connection is released in finally.
                SqlDataReader dbReader = ocSql.ExecuteReader(conn, CommandType.StoredProcedure,
                                                                spName, parameters);

                //Check for data reader
                while (dbReader.Read())
                {
                    //Add the rows to data table
                    getTaskDetailsTable.Rows.Add(dbReader["Id"], dbReader["Task_Name"],
                                Convert.ToDateTime(dbReader["Task_Date"]).ToString("yyyy-MM-dd"),
                                dbReader["Task_Priority"], dbReader["IsDone"],
                                Convert.ToString(dbReader["FirstName"]) + " " + Convert.ToString(dbReader["LastName"]),
                                Convert.ToDateTime(dbReader["Remind_Me"]).ToString("HH:mm"), dbReader["Assign_To_Id"],
                                Convert.ToDateTime(dbReader["Task_Date"]).ToString("MM"), Convert.ToDateTime(dbReader["Task_Date"]).ToString("yyyy"),
                                dbReader["Ago_Group"], dbReader["Default_Entry"], Convert.ToDateTime(dbReader["Task_Time"]).ToString("HH:mm"),
                                Convert.ToDateTime(dbReader["Remind_Date"]).ToString("yyyy-MM-dd"), Convert.ToInt32(dbReader["DaysBefore"]));

                }

                //Close reader
                dbReader.Close();

                // On success the filled table is returned after the reader is closed; finally
                // still releases the connection.
                return getTaskDetailsTable;
            }
            catch (Exception Ex)
            {
                // Any exception, including a conversion failure on a NULL date column, ends here
                // with null.
                this.cErrorFlag = true;
                this.cErrorLog = "db_GetTaskDetailsUserId :" + Ex.Message;
                return null;
            }
            finally
            {
                // Connection release happens whether or not reading succeeded.
                ocSql.CloseDatabaseConncetion(conn);
            }
        }

        /// <summary>
        /// This method is used for get the task details by using the task id.
        /// </summary>
        /// <param name="TaskId">Task id</param>
        /// <param name="EventId">Event id</param>
        /// <returns>Datatable</returns>
        public DataTable GetTaskdetailsByID(int vTaskId, int vEventId)
        {
            // Kept outside the try so finally can release it.
            SqlConnection conn = null;

            // Loads one task's details by id and event. Unlike the list methods, every column here
            // is untyped text, and dates are written as dd/MM/yyyy rather than yyyy-MM-dd. If the
            // procedure returns more than one row, all of them are added.
            try
            {
                // Clears the error state before any database work.
                ClearErrors();
                DataTable getDetailsTaskbyIDTable = new DataTable();

                //Add the table columns
                getDetailsTaskbyIDTable.Columns.Add("TaskId");
                // All thirteen columns are strings, so callers get dates and ids as text; Rows.Add
                // fills them by position.
                getDetailsTaskbyIDTable.Columns.Add("TaskName");
                getDetailsTaskbyIDTable.Columns.Add("TaskPriority");
                // TaskDate text is in day/month/year order, so a consumer parsing it with a
                // month-first culture would read day and month swapped.
                getDetailsTaskbyIDTable.Columns.Add("TaskDate");
                getDetailsTaskbyIDTable.Columns.Add("TaskCategoryId");
                // CategoryName comes from Category_Name, joined in by the procedure.
                getDetailsTaskbyIDTable.Columns.Add("CategoryName");
                getDetailsTaskbyIDTable.Columns.Add("Note");
                getDetailsTaskbyIDTable.Columns.Add("AssignToId");
                // AssignToName is first name, space and last name, with NULL parts turned into
                // empty strings.
                getDetailsTaskbyIDTable.Columns.Add("AssignToName");
                getDetailsTaskbyIDTable.Columns.Add("IsDone");
                // RemindMe keeps only HH:mm of Remind_Me.
                getDetailsTaskbyIDTable.Columns.Add("RemindMe");
                getDetailsTaskbyIDTable.Columns.Add("TaskTime");
                // RemindDate uses the same dd/MM/yyyy text as TaskDate.
                getDetailsTaskbyIDTable.Columns.Add("RemindDate");

                //Sp_Name
                String spName = "spGetTaskdetailsByID";

                //Parameters
                SqlParameter[] parameters = new SqlParameter[2];

                // The task id is an int widened to BigInt.
                parameters[0] = new SqlParameter("@TaskId", SqlDbType.BigInt);
                parameters[0].Value = vTaskId;

                // The event id goes with the task id, so the procedure can match the task against
                // both.
                parameters[1] = new SqlParameter("@EventId", SqlDbType.BigInt);
                parameters[1].Value = vEventId;

                //Open connection
                conn = ocSql.OpenDatabaseConnection();

                // Reader bound to the connection opened just above.
                SqlDataReader dbReader = ocSql.ExecuteReader(conn, CommandType.StoredProcedure,
                                                                spName, parameters);

                //Check for data reader
                while (dbReader.Read())
                { 
                    //Add the rows to data table
                    getDetailsTaskbyIDTable.Rows.Add(dbReader["Id"], dbReader["Task_Name"],
                                dbReader["Task_Priority"], Convert.ToDateTime(dbReader["Task_Date"]).ToString("dd/MM/yyyy"),
                                dbReader["Task_Category_Id"], dbReader["Category_Name"],
                                dbReader["Note"], dbReader["Assign_To_Id"],
                                Convert.ToString(dbReader["FirstName"]) + " " + Convert.ToString(dbReader["LastName"]),
                                dbReader["IsDone"], Convert.ToDateTime(dbReader["Remind_Me"]).ToString("HH:mm"),
                                Convert.ToDateTime(dbReader["Task_Time"]).ToString("HH:mm"),
                                Convert.ToDateTime(dbReader["Remind_Date"]).ToString("dd/MM/yyyy"));

                }

                //Close reader
                dbReader.Close();

                // A task id with no match yields an empty table rather than null; null only means
                // an exception.
                return getDetailsTaskbyIDTable;
            }
            catch (Exception Ex)
            {
                this.cErrorFlag = true;
                this.cErrorLog = "DB_GetTaskdetailsByID :" + Ex.Message;
                // Null on failure, including when any of the three date columns is NULL.
                return null;
            }
            finally
            {
                // Releases the connection on every path.
                ocSql.CloseDatabaseConncetion(conn);
            }
        }

        /// <summary>
        /// This method is used for get the category master
        /// </summary>
        /// <returns>Return datatable</returns>
        public DataTable GetCategoryMaster()
        {
            // Declared outside the try so finally can release it.
            SqlConnection conn = null;

            // Loads every category as id and name pairs. Takes no arguments and returns null on
            // failure.
            try
            {
                // Clears the previous error before reading.
                ClearErrors();

                // Both columns are untyped, so category ids are stored as text.
                DataTable categoryMasterTable = new DataTable();

                //Add the table columns
                categoryMasterTable.Columns.Add("CategoryId");
                categoryMasterTable.Columns.Add("CategoryName");

                //Sp_Name
                String spName = "spGetCategoryMaster";

                //Opem the database connection
                conn = ocSql.OpenDatabaseConnection();

                // No parameter array is passed, because spGetCategoryMaster takes no arguments.
                SqlDataReader dbReader = ocSql.ExecuteReader(conn, CommandType.StoredProcedure,
                                                                spName, null);

               //Check for the data reader
                while (dbReader.Read())
                { 
                    //Add the row into data table
                    categoryMasterTable.Rows.Add(dbReader["Id"], dbReader["Category_Name"]);

                }

                //Close reader
                dbReader.Close();

                // An empty category list comes back as an empty table, not null.
                return categoryMasterTable;
            }
            catch (Exception Ex)
            {
                this.cErrorFlag = true;
                this.cErrorLog = "DB_GetCategoryMaster :" + Ex.Message;
                // Null marks a failure; ErrorLog holds the reason.
                return null;
            }
            finally
            {
                // The connection is released whether or not reading succeeded.
                ocSql.CloseDatabaseConncetion(conn);
            }
        }

        /// <summary>
        /// This method is used to get the guests by using the key word.
        /// </summary>
        /// <param name="GuestName">Guest name</param>
        /// <param name="EventId">Event id</param>
        /// <returns>Datatable</returns>
        public DataTable GetGuestLike(string vGuestName, int vEventId)
        {
            // Declared outside the try for release in finally.
            SqlConnection conn = null;

            // Returns guests of one event whose names match a search text, as id and full-name
            // pairs. How the text is matched is decided by the procedure.
            try
            {
                // Error state cleared first.
                ClearErrors();

                // Two untyped columns: GuestId holds User_Id as text and GuestName holds the
                // combined name.
                DataTable getGuestLike = new DataTable();

                //Add the table columns
                getGuestLike.Columns.Add("GuestId");
                // Filled with first name, a space and last name; a NULL part becomes empty text.
                getGuestLike.Columns.Add("GuestName");

                //Sp_Name
                String spName = "spGetGuestLike";
                
                //Parameters
                SqlParameter[] parameters = new SqlParameter[2];

                // The search text is capped at 50 characters.
                parameters[0] = new SqlParameter("@GuestName", SqlDbType.NVarChar, 50);
                parameters[0].Value = vGuestName;

                // Restricts the guest search to one event.
                parameters[1] = new SqlParameter("@EventId", SqlDbType.BigInt);
                parameters[1].Value = vEventId;

                //Open connection
                conn = ocSql.OpenDatabaseConnection();


                // Reader bound to the connection opened above.
                SqlDataReader dbReader = ocSql.ExecuteReader(conn, CommandType.StoredProcedure,
                                                                spName, parameters);

                //Check for data reader
                while (dbReader.Read())
                {
                    //Add the rows to data table
                    getGuestLike.Rows.Add(dbReader["User_Id"], 
                            Convert.ToString(dbReader["FirstName"]) + " " + Convert.ToString(dbReader["LastName"]));

                }

                //Close reader
                dbReader.Close();

                // No matches give an empty table; null only follows an exception.
                return getGuestLike;
            }
            catch (Exception Ex)
            {
                this.cErrorFlag = true;
                this.cErrorLog = "DB_GetGuestLike :" + Ex.Message;
                // Null on failure.
                return null;
            }
            finally
            {
                // Connection released on every path.
                ocSql.CloseDatabaseConncetion(conn);
            }
        }

        /// <summary>
        /// This method is used to get the task date by using the task id.
        /// </summary>
        /// <param name="TaskId">Task id</param>
        /// <returns>Task date</returns>
        public DateTime GetTaskDate(int vTaskId)
        {
            // Built before the try so the same value is returned on failure. A null scalar does
            // not produce this value: Convert.ToDateTime(null) gives DateTime.MinValue, whereas
            // DBNull throws and leads to this value through the catch block.
            DateTime vTaskDate = new DateTime(1900, 1, 1);

            // Looks up one task's date by id through a scalar call on the connection string, so no
            // connection variable or finally block is needed.
            try
            {
                // Clears error state so a returned fallback can be told apart from a real date by
                // ErrorFlag.
                ClearErrors();

                //Sp_Name
                String spName = "spGetTaskDateById";

                //Parameters
                SqlParameter[] parameters = new SqlParameter[1];

                // The task id widens from int to BigInt.
                parameters[0] = new SqlParameter("@TaskId", SqlDbType.BigInt);
                parameters[0].Value = vTaskId;

                // Convert.ToDateTime on the scalar throws for DBNull or a non-date value, and both
                // go to the catch block.
                vTaskDate = Convert.ToDateTime(ocSql.ExecuteScalar(ocSql.connString(), CommandType.StoredProcedure,
                                                                    spName, parameters));

                // The real task date, including any time part stored with it.
                return vTaskDate;
            }
            catch (Exception Ex)
            {
                this.cErrorFlag = true;
                this.cErrorLog = "DB_GetTaskDate :" + Ex.Message;
                // Returns the value assigned before the try, unchanged by the failed conversion.
                return vTaskDate;
            }
        }

        /// <summary>
        /// This method is used to get the wedding data by using event id
        /// </summary>
        /// <param name="EventId">Event id</param>
        /// <returns>Event date</returns>
        public DateTime GetWeddingDate(int vEventId)
        {
            // Set before the try and returned unchanged if anything fails.
            DateTime vWeddingDate = new DateTime(1900, 1, 1);

            // Reads one date for an event through spGetWeddingDate as a scalar. A null scalar
            // gives DateTime.MinValue, while a DBNull or a database error gives the value built
            // above, with the flag set.
            try
            {
                // Error state cleared so callers can check ErrorFlag against the returned date.
                ClearErrors();

                //Sp_Name
                String spName = "spGetWeddingDate";

                //Parameters
                SqlParameter[] parameters = new SqlParameter[1];

                // The event id is the only parameter.
                parameters[0] = new SqlParameter("@EventId", SqlDbType.BigInt);
                parameters[0].Value = vEventId;

                // Conversion and execution failures both end in the catch block.
                vWeddingDate = Convert.ToDateTime(ocSql.ExecuteScalar(ocSql.connString(), CommandType.StoredProcedure,
                                                                    spName, parameters));

                // The date as returned, with whatever time part the database holds.
                return vWeddingDate;
            }
            catch (Exception Ex)
            {
                this.cErrorFlag = true;
                this.cErrorLog = "DB_GetWeddingDate :" + Ex.Message;
                // Same value as initialised above; ErrorLog explains the failure.
                return vWeddingDate;
            }
        }

        /// <summary>
        /// This method is used for update the task management
        /// </summary>
        /// <param name="TaskId">Task id</param>
        /// <param name="TaskName">Task name</param>
        /// <param name="TaskPriority">Task priority</param>
        /// <param name="TaskDate">Task date</param>
        /// <param name="TaskCatId">Task category id</param>
        /// <param name="Note">Task note</param>
        /// <param name="AssignToId">Assign to id</param>
        /// <param name="IsDone">Is done task or not</param>
        /// <param name="UpdatedBy">Updated by</param>
        /// <param name="UpdatedOn">Updated on</param>
        /// <returns>Update status</returns>
        public bool UpdateTaskMgnt(int vTaskId, string vTaskName, int vTaskPriority, DateTime vTaskDate, int vTaskCatId, string vNote,
                                    int vAssignToId, int vIsDone, int vUpdatedBy, DateTime vUpdatedOn, int vEventId, 
                                    DateTime vRemidMe, DateTime vTaskTime, DateTime vRemindDate, int vDefaultEntry)
        {
            // Updates a task by running spUpdateTaskMgnt with fifteen parameters. Several
            // arguments carry "no change" sentinels: an empty name, -1 priority, 0 category, an
            // empty or "0" note, 0 assignee and -1 IsDone. For these the parameter is added but
            // its Value left unset (null), and SqlClient then sends it as the procedure's default.
            // Returns true if the call does not throw.
            try
            {
                // Clears error state before building parameters.
                ClearErrors();
                // Used only as the sentinel for "no time given" for the reminder and task time
                // below.
                DateTime defaultTime = new DateTime(1900, 1, 1);

                //Sp_Name
                String spName = "spUpdateTaskMgnt";
                // Fifteen slots, each filled below; the sentinel checks only decide whether a
                // Value is set, never whether a slot exists.
                SqlParameter[] parameters = new SqlParameter[15];

                // The task id is always sent and picks the row to update.
                parameters[0] = new SqlParameter("@TaskId", SqlDbType.BigInt);
                parameters[0].Value = vTaskId;

                parameters[1] = new SqlParameter("@TaskName", SqlDbType.NVarChar);
                // Compared with string.Empty only; a null name also fails this test and is
                // assigned as null, which likewise leaves Value null.
                if (vTaskName != string.Empty)
                {
                    parameters[1].Value = vTaskName;
                }

                parameters[2] = new SqlParameter("@TaskPriority", SqlDbType.TinyInt);
                // -1 means "leave the priority unchanged"; 0 is a real value here and is sent.
                if (vTaskPriority != -1)
                {
                   parameters[2].Value = vTaskPriority;
                } 

                parameters[3] = new SqlParameter("@TaskDate", SqlDbType.DateTime);
                // Always sent, date only, so unlike the other fields the task date has no "leave
                // unchanged" sentinel.
                parameters[3].Value = vTaskDate.ToString("yyyy-MM-dd");

                parameters[4] = new SqlParameter("@TaskCatId", SqlDbType.Int);
                // 0 is the "no change" marker for the category, so category id 0 can never be set
                // through this method.
                if (vTaskCatId != 0)
                {
                    parameters[4].Value = vTaskCatId;
                }

                parameters[5] = new SqlParameter("@Note", SqlDbType.NVarChar, 100);
                // Both an empty note and the literal text "0" count as "no change", so a note
                // consisting of just "0" cannot be saved here. Longer notes are cut to 100
                // characters.
                if (vNote != string.Empty && vNote != "0")
                {
                    parameters[5].Value = vNote;
                }
               
                parameters[6] = new SqlParameter("@AssignToId", SqlDbType.Int);
                // 0 is the "no change" marker for the assignee.
                if (vAssignToId != 0)
                {
                    parameters[6].Value = vAssignToId;
                }
               
                parameters[7] = new SqlParameter("@IsDone", SqlDbType.TinyInt);
                // -1 is the "no change" marker, so 0 is sent as a real IsDone value.
                if (vIsDone != -1)
                {
                    parameters[7].Value = vIsDone;
                }
                
                parameters[8] = new SqlParameter("@UpdatedBy", SqlDbType.BigInt);
                // The updater's id is always sent.
                parameters[8].Value = vUpdatedBy;

                parameters[9] = new SqlParameter("@UpdatedOn", SqlDbType.DateTime);
                // The update stamp keeps seconds, like CreatedOn in StoreTaskMgnt.
                parameters[9].Value = vUpdatedOn.ToString("yyyy-MM-dd HH:mm:ss");

                parameters[10] = new SqlParameter("@EventId", SqlDbType.BigInt);
                // The event id is always sent with the task id.
                parameters[10].Value = vEventId;

                parameters[11] = new SqlParameter("@RemindMe", SqlDbType.DateTime);
                // Equality compares full ticks, so only a value exactly at midnight of that
                // sentinel day matches; the same day with any time falls to the else branch.
                if (vRemidMe == defaultTime)
                {
                    // Sends a DateTime object equal to the sentinel instead of formatted text, so
                    // the procedure receives that exact midnight value.
                    parameters[11].Value = new DateTime(1900, 1, 1, 0, 0, 0);
                }
                else
                {
                    // A real reminder is sent to the minute; 09:15:42 becomes 09:15.
                    parameters[11].Value = vRemidMe.ToString("yyyy-MM-dd HH:mm");
                }

                parameters[12] = new SqlParameter("@DefaultEntry", SqlDbType.TinyInt);
                // Sent as given, unlike StoreTaskMgnt, which always sends 1. TinyInt limits it to
                // 0 to 255.
                parameters[12].Value = vDefaultEntry;

                parameters[13] = new SqlParameter("@TaskTime", SqlDbType.DateTime);
                // Same exact-tick sentinel test as the reminder above.
                if (vTaskTime == defaultTime)
                {
                    // Sentinel passed through as a DateTime object at midnight.
                    parameters[13].Value =new DateTime(1900, 1, 1, 0, 0, 0);
                }
                else
                {
                    // A real task time is sent to the minute.
                    parameters[13].Value = vTaskTime.ToString("yyyy-MM-dd HH:mm");
                }

                parameters[14] = new SqlParameter("@RemindDate", SqlDbType.DateTime);
                // The reminder date has no sentinel check and is always sent as its date part.
                parameters[14].Value = vRemindDate.ToString("yyyy-MM-dd");

                // Runs on the connection string, so no connection is held by this method.
                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure,
                                        spName, parameters);

                // True means no exception; the affected-row count is not checked, so an unknown
                // task id also returns true.
                return true;
            }
            catch (Exception Ex)
            {
                this.cErrorFlag = true;
                this.cErrorLog = "DB_UpdateTaskMgnt :" + Ex.Message;
                // False with ErrorLog tagged for this method.
                return false;
            }
        }

        /// <summary>
        /// This method is used for delete the task management
        /// </summary>
        /// <param name="TaskId">Task id</param>
        /// <param name="EnvtId">Event id</param>
        /// <returns>Delete status</returns>
        public bool DeleteTaskMgnt(int vTaskId, int vEventId)
        {
            // Deletes one task by id and event via spDeleteTaskMgnt. Returns true whenever no
            // exception is thrown, including when no row matched, since the affected-row count is
            // not read.
            try
            {
                // Clears error state first.
                ClearErrors();

                //Sp_Name
                String spName = "spDeleteTaskMgnt";
                SqlParameter[] parameters = new SqlParameter[2];

                parameters[0] = new SqlParameter("@TaskId", SqlDbType.BigInt);
                // The task id widens to BigInt.
                parameters[0].Value = vTaskId;

                parameters[1] = new SqlParameter("@EventId", SqlDbType.BigInt);
                // The event id is sent along with the task id, so the procedure can match both.
                parameters[1].Value = vEventId;

                // Executed on the connection string; nothing to release afterwards.
                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure,
                                        spName, parameters);

                return true;
            }
            catch (Exception Ex)
            {
                this.cErrorFlag = true;
                this.cErrorLog = "DB_DeleteTaskMgnt :" + Ex.Message;
                // False only after an exception, with the flag and log set.
                return false;
            }
        }

        /// <summary>
        /// This method is used to update the isDone status
        /// </summary>
        /// <param name="TaskId">Task id</param>
        /// <param name="Status">Status</param>
        /// <param name="EventId">Event id</param>
        /// <returns>Return status</returns>
        public bool UpdateIsDoneStatus(int vTaskId, int vStatus, int vEventId)
        {
            // Sets a task's done status via spUpdateIsDoneStatus. Returns true unless an exception
            // is thrown.
            try
            {
                // Error state cleared.
                ClearErrors();

                //Sp_Name
                String spName = "spUpdateIsDoneStatus";
                SqlParameter[] parameters = new SqlParameter[3];

                parameters[0] = new SqlParameter("@TaskId", SqlDbType.BigInt);
                parameters[0].Value = vTaskId;

                // Unlike the TinyInt IsDone used by insert and update, this status is sent as Int,
                // so values above 255 are not rejected at parameter level; the procedure decides
                // what to do with them.
                parameters[1] = new SqlParameter("@Status", SqlDbType.Int);
                parameters[1].Value = vStatus;

                parameters[2] = new SqlParameter("@EventId", SqlDbType.BigInt);
                // The event id goes with the task id.
                parameters[2].Value = vEventId;

                // Runs on the connection string.
                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure,
                                        spName, parameters);

                return true;
            }
            catch (Exception Ex)
            {
                this.cErrorFlag = true;
                this.cErrorLog = "DB_UpdateIsDoneStatus :" + Ex.Message;
                // Failure returns false with the error recorded.
                return false;
            }
        }
        
        /// <summary>
        /// This method is used for get the top 5 pendding task
        /// </summary>
        /// <params name="EventId">Event id</params>
        /// <returns>Return datatable</returns>
        public DataTable GetTop5PenddingTask(int vEventId, int vUserId)
        {
            // Declared outside the try for release in finally.
            SqlConnection conn = null;

            // Returns an event's pending tasks for a user as a six-column table, with the start
            // date taken from the local clock rather than from the caller. Returns null on
            // failure.
            try
            {
                // Clears error state first.
                ClearErrors();
                DataTable taskDetailsTable = new DataTable();

                //Add the table columns
                taskDetailsTable.Columns.Add("TaskId");
                // Untyped text columns; Rows.Add fills the six columns by position.
                taskDetailsTable.Columns.Add("TaskName");
                // Midnight DateTime built from the date-only text in each row.
                taskDetailsTable.Columns.Add("TaskDate", typeof(DateTime));
                taskDetailsTable.Columns.Add("TaskPriority");
                taskDetailsTable.Columns.Add("IsDone");
                // RemindDate converted from yyyy-MM-dd text, so a NULL Remind_Date makes
                // Convert.ToDateTime throw and the whole call return null.
                taskDetailsTable.Columns.Add("RemindDate", typeof(DateTime));

                //Sp_Name
                String spName = "spGetTop5PenddingTask";

                //Parameters
                SqlParameter[] parameters = new SqlParameter[3];

                parameters[0] = new SqlParameter("@FromDate", SqlDbType.DateTime);
                // Uses the date of the machine running this code, not the database server's, with
                // the time part dropped; results can shift around midnight if the two clocks
                // differ.
                parameters[0].Value = System.DateTime.Now.ToString("yyyy-MM-dd");
                                        
                parameters[1] = new SqlParameter("@EventId", SqlDbType.BigInt);
                // Event filter, widened to BigInt.
                parameters[1].Value = vEventId;

                parameters[2] = new SqlParameter("@UserId", SqlDbType.BigInt);
                // User filter, widened to BigInt.
                parameters[2].Value = vUserId;

                //Open connection
                conn = ocSql.OpenDatabaseConnection();

                // Reader bound to the connection opened above.
                SqlDataReader dbReader = ocSql.ExecuteReader(conn, CommandType.StoredProcedure,
                                                                spName, parameters);

                //Check for data reader
                while (dbReader.Read())
                {
                    //Add the rows to data table
                    taskDetailsTable.Rows.Add(dbReader["Id"], dbReader["Task_Name"],
                                Convert.ToDateTime(dbReader["Task_Date"]).ToString("yyyy-MM-dd"),
                                dbReader["Task_Priority"], dbReader["IsDone"],
                                Convert.ToDateTime(dbReader["Remind_Date"]).ToString("yyyy-MM-dd")
                                );

                }

                //Close reader
                dbReader.Close();

                // The row count is whatever the procedure returns; nothing here caps it at five.
                return taskDetailsTable;
            }
            catch (Exception Ex)
            {
                this.cErrorFlag = true;
                this.cErrorLog = "DB_GetTop5PenddingTask :" + Ex.Message;
                // Null on failure.
                return null;
            }
            finally
            {
                // Connection released on every path.
                ocSql.CloseDatabaseConncetion(conn);
            }
        }

        /// <summary>
        /// Tis method is used for get the task data category wise
        /// </summary>
        /// <param name="UserId">User id</param>
        /// <param name="EventId">Event id</param>
        /// <param name="TStatus">Task Status</param>
        /// <returns>Return task data</returns>
        public DataTable GetUserTask(int vUserId, int vEventId, int vTStatus)
        {
            // Held outside the try so finally can release it.
            SqlConnection conn = null;

            // Returns one user's tasks for an event filtered by status, as a five-column table.
            // Returns null on failure.
            try
            {
                // Error state cleared.
                ClearErrors();
                DataTable getTaskDetailsTable = new DataTable();

                //Add the table columns
                getTaskDetailsTable.Columns.Add("TaskId");
                // Text columns; values are placed by position in Rows.Add.
                getTaskDetailsTable.Columns.Add("TaskName");
                // Midnight DateTime from the date-only text.
                getTaskDetailsTable.Columns.Add("TaskDate", typeof(DateTime));
                getTaskDetailsTable.Columns.Add("TaskPriority");
                // IsDone is untyped here, so it is stored as text.
                getTaskDetailsTable.Columns.Add("IsDone");

                //Sp_Name
                String spName = "spGetUserTask";

                //Parameters
                SqlParameter[] parameters = new SqlParameter[3];

                parameters[0] = new SqlParameter("@UserId", SqlDbType.BigInt);
                // User id widened to BigInt.
                parameters[0].Value = vUserId;

                parameters[1] = new SqlParameter("@EventId", SqlDbType.BigInt);
                parameters[1].Value = vEventId;

                parameters[2] = new SqlParameter("@TStatus", SqlDbType.TinyInt);
                // Status is TinyInt, 0 to 255.
                parameters[2].Value = vTStatus;

                //Open connection
                conn = ocSql.OpenDatabaseConnection();

                // Reader bound to the connection opened above.
                SqlDataReader dbReader = ocSql.ExecuteReader(conn, CommandType.StoredProcedure,
                                                                spName, parameters);

                //Check for data reader
                while (dbReader.Read())
                {
                    //Add the rows to data table
                    getTaskDetailsTable.Rows.Add(dbReader["Id"], dbReader["Task_Name"],
                                Convert.ToDateTime(dbReader["Task_Date"]).ToString("yyyy-MM-dd"),
                                dbReader["Task_Priority"], dbReader["IsDone"]);

                }

                //Close reader
                dbReader.Close();

                // An empty result gives an empty table.
                return getTaskDetailsTable;
            }
            catch (Exception Ex)
            {
                this.cErrorFlag = true;
                this.cErrorLog = "DB_GetUserTask :" + Ex.Message;
                // Null only after an exception.
                return null;
            }
            finally
            {
                // Connection released on every path.
                ocSql.CloseDatabaseConncetion(conn);
            }
        }

        /// <summary>
        /// This method is used for get the task details user wise
        /// </summary>
        /// <params name="TaskDate">Task date</params>
        /// <params name="EventId">Event id</params>
        /// <params name="TStatus">Task Status</params>
        /// <params name="UserId">User id</params>
        /// <returns>Return datatable</returns>
        public DataTable GetTaskDetailsUser(DateTime vFromDate, DateTime vToDate, int vEventId, int vTStatus, int vUserId)
        {
            // Declared outside the try so finally can release it.
            SqlConnection conn = null;

            // Returns a user's tasks for an event within a date range and status, without paging
            // or search, as a five-column table. Returns null on failure.
            try
            {
                // Clears error state.
                ClearErrors();
                DataTable getTaskDetailsTable = new DataTable();

                //Add the table columns
                getTaskDetailsTable.Columns.Add("TaskId");
                // Text columns filled by position.
                getTaskDetailsTable.Columns.Add("TaskName");
                // Midnight DateTime values from date-only text.
                getTaskDetailsTable.Columns.Add("TaskDate", typeof(DateTime));
                getTaskDetailsTable.Columns.Add("TaskPriority");
                getTaskDetailsTable.Columns.Add("IsDone");

                //Sp_Name
                String spName = "spGetTaskDetailsUser";

                //Parameters
                SqlParameter[] parameters = new SqlParameter[5];

                parameters[0] = new SqlParameter("@FromDate", SqlDbType.DateTime);
                // Date range sent as whole days.
                parameters[0].Value = vFromDate.ToString("yyyy-MM-dd");

                parameters[1] = new SqlParameter("@ToDate", SqlDbType.DateTime);
                parameters[1].Value = vToDate.ToString("yyyy-MM-dd");

                parameters[2] = new SqlParameter("@EventId", SqlDbType.BigInt);
                parameters[2].Value = vEventId;

                parameters[3] = new SqlParameter("@TStatus", SqlDbType.TinyInt);
                // TinyInt status filter.
                parameters[3].Value = vTStatus;

                parameters[4] = new SqlParameter("@UserId", SqlDbType.BigInt);
                // The user filter separating this from the event-wide queries.
                parameters[4].Value = vUserId;

                //Open connection
                conn = ocSql.OpenDatabaseConnection();

                // Reader bound to the connection opened above.
                SqlDataReader dbReader = ocSql.ExecuteReader(conn, CommandType.StoredProcedure, 
                                                                spName, parameters);

                //Check for data reader
                while (dbReader.Read())
                {
                    //Add the rows to data table
                    getTaskDetailsTable.Rows.Add(dbReader["Id"], dbReader["Task_Name"], 
                                Convert.ToDateTime(dbReader["Task_Date"]).ToString("yyyy-MM-dd"), 
                                dbReader["Task_Priority"], dbReader["IsDone"]);

                }

                //Close reader
                dbReader.Close();

                // Returned after the reader is closed; finally then releases the connection.
                return getTaskDetailsTable;
            }
            catch (Exception Ex)
            {
                this.cErrorFlag = true;
                this.cErrorLog = "db_GetTaskDetails :" + Ex.Message;
                // Null on failure; the log tag is the same text used by GetTaskDetails.
                return null;
            }
            finally
            {
                // Connection released on every path.
                ocSql.CloseDatabaseConncetion(conn);
            }
        }

        /// <summary>
        /// This method is used for get the all task details
        /// </summary>
        /// <params name="EventId">Event id</params>
        /// <returns>Return datatable</returns>
        public DataTable GetAllTaskDetails(int vEventId)
        {
            // Declared outside the try for release in finally.
            SqlConnection conn = null;

            // Returns every task of an event as a five-column table without date, status or paging
            // filters. Returns null on failure.
            try
            {
                // Error state cleared.
                ClearErrors();
                DataTable getTaskDetailsTable = new DataTable();

                //Add the table columns
                getTaskDetailsTable.Columns.Add("TaskId");
                // Text column; Rows.Add fills columns by position.
                getTaskDetailsTable.Columns.Add("TaskName");
                // Midnight DateTime from date-only text.
                getTaskDetailsTable.Columns.Add("TaskDate",typeof(DateTime));
                getTaskDetailsTable.Columns.Add("TaskPriority");
                // Unlike most tables here, IsDone is typed int, so a non-numeric IsDone value
                // would make Rows.Add throw and the call return null.
                getTaskDetailsTable.Columns.Add("IsDone", typeof(int));

                //Sp_Name
                String spName = "spGetAllTaskDetails";

                //Parameters
                SqlParameter[] parameters = new SqlParameter[1];

                // The event id is the only filter.
                parameters[0] = new SqlParameter("@EventId", SqlDbType.BigInt);
                parameters[0].Value = vEventId;

                //Open connection
                conn = ocSql.OpenDatabaseConnection();

                // Reader bound to the connection opened above.
                SqlDataReader dbReader = ocSql.ExecuteReader(conn, CommandType.StoredProcedure,
                                                                spName, parameters);

                //Check for data reader
                while (dbReader.Read())
                {
                    //Add the rows to data table
                    getTaskDetailsTable.Rows.Add(dbReader["Id"], dbReader["Task_Name"],
                                Convert.ToDateTime(dbReader["Task_Date"]).ToString("yyyy-MM-dd"),
                                dbReader["Task_Priority"], dbReader["IsDone"]);

                }

                //Close reader
                dbReader.Close();

                // Full result set, returned after the reader is closed.
                return getTaskDetailsTable;
            }
            catch (Exception Ex)
            {
                this.cErrorFlag = true;
                this.cErrorLog = "db_GetTaskDetails :" + Ex.Message;
                // Null on failure; the log tag is shared with GetTaskDetails.
                return null;
            }
            finally
            {
                // Connection released on every path.
                ocSql.CloseDatabaseConncetion(conn);
            }
        }

        /// <summary>
        /// This method is used for get the task without date
        /// </summary>
        /// <param name="EventId">Event id</param>
        /// <param name="TStatus">Task status</param>
        /// <returns>Datatable</returns>
        public DataTable GetTaskWithoutDate(int vEventId, int vTStatus)
        {
            // Declared outside the try for release in finally.
            SqlConnection conn = null;

            // Returns an event's tasks filtered by status through spGetTaskWithoutDate, as an
            // eight-column table. Each row still converts Task_Date, so a NULL date in the result
            // makes the call return null.
            try
            {
                // Clears error state first.
                ClearErrors();
                DataTable getTaskWithoutDateTable = new DataTable();

                //Add the table columns
                getTaskWithoutDateTable.Columns.Add("TaskId");
                // Text columns filled in the order used by Rows.Add.
                getTaskWithoutDateTable.Columns.Add("TaskName");
                // Midnight DateTime built from the date-only text.
                getTaskWithoutDateTable.Columns.Add("TaskDate", typeof(DateTime));
                getTaskWithoutDateTable.Columns.Add("TaskPriority");
                getTaskWithoutDateTable.Columns.Add("IsDone");
                // Assignee name as first name, space and last name, with NULL parts becoming empty
                // text.
                getTaskWithoutDateTable.Columns.Add("AssignTo");
                // Reminder time only, as HH:mm text.
                getTaskWithoutDateTable.Columns.Add("RemindMe");
                // Assignee id stored as text.
                getTaskWithoutDateTable.Columns.Add("AssignToId");

                //Sp_Name
                String spName = "spGetTaskWithoutDate";

                //Parameters
                SqlParameter[] parameters = new SqlParameter[2];

                parameters[0] = new SqlParameter("@EventId", SqlDbType.BigInt);
                // Event filter.
                parameters[0].Value = vEventId;

                parameters[1] = new SqlParameter("@TStatus", SqlDbType.TinyInt);
                // Status filter in the TinyInt range.
                parameters[1].Value = vTStatus;

                //Open connection
                conn = ocSql.OpenDatabaseConnection();

                // Reader bound to the connection opened above.
                SqlDataReader dbReader = ocSql.ExecuteReader(conn, CommandType.StoredProcedure,
                                                                spName, parameters);

                //Check for data reader
                while (dbReader.Read())
                {
                    //Add the rows to data table
                    getTaskWithoutDateTable.Rows.Add(dbReader["Id"], dbReader["Task_Name"],
                                Convert.ToDateTime(dbReader["Task_Date"]).ToString("yyyy-MM-dd"),
                                dbReader["Task_Priority"], dbReader["IsDone"],
                                Convert.ToString(dbReader["FirstName"]) + " " + Convert.ToString(dbReader["LastName"]),
                                Convert.ToDateTime(dbReader["Remind_Me"]).ToString("HH:mm"), dbReader["Assign_To_Id"]);

                }
                //Close reader
                dbReader.Close();

                // Returned after the reader is closed.
                return getTaskWithoutDateTable;
            }
            catch (Exception Ex)
            {
                this.cErrorFlag = true;
                this.cErrorLog = "db_GetTaskWithoutDate :" + Ex.Message;
                // Null on any exception.
                return null;
            }
            finally
            {
                // Connection released on every path.
                ocSql.CloseDatabaseConncetion(conn);
            }
        }

        /// <summary>
        /// This method is used to get the top 5 pendding task wiithout date
        /// </summary>
        /// <params name="EventId">Event id</params>
        /// <params name="UserId">User id</params>
        /// <returns>Datatable</returns>
        public DataTable GetTop5PenddingTaskNoDate(int vEventId, int vUserId)
        {
            // Declared outside the try for release in finally.
            SqlConnection conn = null;

            // Returns pending tasks of an event for a user via spGetTop5PenddingTaskNoDate, as a
            // six-column table ending in the reminder time. Returns null on failure.
            try
            {
                // Clears error state.
                ClearErrors();
                DataTable taskDetailsTable = new DataTable();

                //Add the table columns
                taskDetailsTable.Columns.Add("TaskId");
                // Text columns filled by position.
                taskDetailsTable.Columns.Add("TaskName");
                // Midnight DateTime from date-only text.
                taskDetailsTable.Columns.Add("TaskDate", typeof(DateTime));
                taskDetailsTable.Columns.Add("TaskPriority");
                taskDetailsTable.Columns.Add("IsDone");
                // Reminder time as HH:mm text; a NULL Remind_Me fails the call.
                taskDetailsTable.Columns.Add("RemindMe");

                //Sp_Name
                String spName = "spGetTop5PenddingTaskNoDate";

                //Parameters
                SqlParameter[] parameters = new SqlParameter[2];

                parameters[0] = new SqlParameter("@EventId", SqlDbType.BigInt);
                // Event filter.
                parameters[0].Value = vEventId;

                parameters[1] = new SqlParameter("@UserId", SqlDbType.BigInt);
                // User filter.
                parameters[1].Value = vUserId;

                //Open connection
                conn = ocSql.OpenDatabaseConnection();

                // Reader bound to the connection opened above.
                SqlDataReader dbReader = ocSql.ExecuteReader(conn, CommandType.StoredProcedure,
                                                                spName, parameters);

                //Check for data reader
                while (dbReader.Read())
                {
                    //Add the rows to data table
                    taskDetailsTable.Rows.Add(dbReader["Id"], dbReader["Task_Name"],
                                Convert.ToDateTime(dbReader["Task_Date"]).ToString("yyyy-MM-dd"),
                                dbReader["Task_Priority"], dbReader["IsDone"],
                                Convert.ToDateTime(dbReader["Remind_Me"]).ToString("HH:mm"));

                }

                //Close reader
                dbReader.Close();

                // Any cap on the number of rows comes from the procedure; this loop adds every
                // row.
                return taskDetailsTable;
            }
            catch (Exception Ex)
            {
                this.cErrorFlag = true;
                this.cErrorLog = "DB_GetTop5PenddingTaskNoDate :" + Ex.Message;
                // Null on failure.
                return null;
            }
            finally
            {
                // Connection released on every path.
                ocSql.CloseDatabaseConncetion(conn);
            }
        }

        /// <summary>
        /// This method is used for get all task details user wise
        /// </summary>
        /// <params name="EventId">Event id</params>
        /// <params name="UserId">User id</params>
        /// <returns>Return datatable</returns>
        public DataTable GetAllTaskDetailsUser(int vEventId, int vUserId)
        {
            // Declared outside the try for release in finally.
            SqlConnection conn = null;

            // Returns all of one user's tasks in an event as a five-column table, with IsDone
            // typed int as in GetAllTaskDetails. Returns null on failure.
            try
            {
                // Error state cleared.
                ClearErrors();
                DataTable getTaskDetailsTable = new DataTable();

                //Add the table columns
                getTaskDetailsTable.Columns.Add("TaskId");
                // Text columns placed by position.
                getTaskDetailsTable.Columns.Add("TaskName");
                // Midnight DateTime from date-only text.
                getTaskDetailsTable.Columns.Add("TaskDate", typeof(DateTime));
                getTaskDetailsTable.Columns.Add("TaskPriority");
                // Typed int, so non-numeric IsDone values make Rows.Add throw.
                getTaskDetailsTable.Columns.Add("IsDone", typeof(int));

                //Sp_Name
                String spName = "spGetAllTaskDetailsUser";

                //Parameters
                SqlParameter[] parameters = new SqlParameter[2];

                parameters[0] = new SqlParameter("@EventId", SqlDbType.BigInt);
                // Event filter.
                parameters[0].Value = vEventId;

                parameters[1] = new SqlParameter("@UserId", SqlDbType.BigInt);
                // User filter.
                parameters[1].Value = vUserId;

                //Open connection
                conn = ocSql.OpenDatabaseConnection();

                // Reader bound to the connection opened above.
                SqlDataReader dbReader = ocSql.ExecuteReader(conn, CommandType.StoredProcedure,
                                                                spName, parameters);

                //Check for data reader
                while (dbReader.Read())
                {
                    //Add the rows to data table
                    getTaskDetailsTable.Rows.Add(dbReader["Id"], dbReader["Task_Name"],
                                Convert.ToDateTime(dbReader["Task_Date"]).ToString("yyyy-MM-dd"),
                                dbReader["Task_Priority"], dbReader["IsDone"]);

                }

                //Close reader
                dbReader.Close();

                // Returned after the reader is closed.
                return getTaskDetailsTable;
            }
            catch (Exception Ex)
            {
                this.cErrorFlag = true;
                this.cErrorLog = "db_GetAllTaskDetailsUser :" + Ex.Message;
                // Null on failure.
                return null;
            }
            finally
            {
                // Connection released on every path.
                ocSql.CloseDatabaseConncetion(conn);
            }
        }

        /// <summary>
        /// This method is use for notification
        /// </summary>
        public int CheckUserTaskNoti(int vUserId)
        {
            // Reads one integer for a user from spCheckUserTaskNoti through a scalar call on the
            // connection string. Returns 0 on failure, and also when the scalar is null, so
            // ErrorFlag separates the two.
            try
            {
                // Clears error state so a 0 result can be checked against the flag.
                ClearErrors();

                //Sp_Name
                String spName = "spCheckUserTaskNoti";

                //Parameters
                SqlParameter[] parameters = new SqlParameter[1];

                parameters[0] = new SqlParameter("@UserId", SqlDbType.BigInt);
                // The user id is the only parameter.
                parameters[0].Value = vUserId;

                // Convert.ToInt32 gives 0 for null and throws for DBNull or values above
                // Int32.MaxValue.
                int vTopTaskNo = Convert.ToInt32(ocSql.ExecuteScalar(ocSql.connString(), CommandType.StoredProcedure,
                                                                    spName, parameters));

                // The converted count or number as returned.
                return vTopTaskNo;
            }
            catch (Exception Ex)
            {
                this.cErrorFlag = true;
                this.cErrorLog = "DB_CheckUserTaskNoti :" + Ex.Message;
                // 0 on any exception, with the log tagged for this method.
                return 0;
            }
        }

        /// <summary>
        /// This method is used for get the Event nake
        /// </summary>
        /// <param name="EventId">Event Id</param>
        /// <returns>Event name</returns>
        public string GetEventName(int vEventId) 
        {
            // Reads an event's name as a scalar. Returns an empty string on failure, and also for
            // a null scalar or DBNull, since Convert.ToString yields empty text for both; only
            // ErrorFlag shows an actual error.
            try
            {
                // Error state cleared.
                ClearErrors();

                //Sp_Name
                String spName = "spGetEventName";

                //Parameters
                SqlParameter[] parameters = new SqlParameter[1];

                parameters[0] = new SqlParameter("@EventId", SqlDbType.BigInt);
                // Event id widened to BigInt.
                parameters[0].Value = vEventId;

                // Convert.ToString never throws on null or DBNull, so this line fails only if the
                // call itself fails.
                string vEventName = Convert.ToString(ocSql.ExecuteScalar(ocSql.connString(), CommandType.StoredProcedure,
                                                                    spName, parameters));

                // The name as text, possibly empty.
                return vEventName;
            }
            catch (Exception Ex)
            {
                this.cErrorFlag = true;
                this.cErrorLog = "DB_GetEventName :" + Ex.Message;
                // Empty text on failure, the same value as a missing name.
                return string.Empty;
            }
        }
        
        /// <summary>
        /// This method id used for get the user id and guest type by using the user event id
        /// </summary>
        /// <params name="UserEventsId">User event id</params>
        /// <returns>User id and user events id</returns>
        public DataTable GetGuestIdAndType(int vUserEventsId)
        {
            // Declared outside the try for release in finally.
            SqlConnection conn = null;

            // Returns guest id and guest type pairs for one user-event id, read through the
            // procedure spGetUserIdAndType. Returns null on failure.
            try
            {
                // Clears error state.
                ClearErrors();
                // Both columns are untyped, so id and type are stored as text.
                DataTable userDetailTable = new DataTable();

                //Add the table columns
                userDetailTable.Columns.Add("GuestId");
                // GuestType comes from Guest_Type, unchanged apart from conversion to text.
                userDetailTable.Columns.Add("GuestType");

                //Sp_Name
                String spName = "spGetUserIdAndType";

                //Parameters
                SqlParameter[] parameters = new SqlParameter[1];

                parameters[0] = new SqlParameter("@UserEventsId", SqlDbType.BigInt);
                // The single user-event id, widened to BigInt.
                parameters[0].Value = vUserEventsId;

                //Open connection
                conn = ocSql.OpenDatabaseConnection();

                // Reader bound to the connection opened above.
                SqlDataReader dbReader = ocSql.ExecuteReader(conn, CommandType.StoredProcedure,
                                                                spName, parameters);

                //Check for data reader
                while (dbReader.Read())
                {
                    //Add the rows to data table
                    userDetailTable.Rows.Add(dbReader["Guest_Id"], dbReader["Guest_Type"]);

                }

                //Close reader
                dbReader.Close();

                // No match gives an empty table.
                return userDetailTable;
            }
            catch (Exception Ex)
            {
                this.cErrorFlag = true;
                this.cErrorLog = "DB_GetGuestIdAndType :" + Ex.Message;
                // Null on failure.
                return null;
            }
            finally
            {
                // Connection released on every path.
                ocSql.CloseDatabaseConncetion(conn);
            }
        }

        /// <summary>
        /// This method is used for get the all user token
        /// </summary>
        /// <param name="UserId">User id</param>
        /// <returns>User Token</returns>
        public DataTable GetUserToken(string vUserId)
        {
            // Declared outside the try for release in finally.
            SqlConnection conn = null;

            // Returns user id and token pairs for the ids passed as one string. The string is
            // handed to the procedure unchanged; how it is split or matched is decided there.
            // Returns null on failure.
            try
            {
                // Clears error state.
                ClearErrors();
                DataTable userTokenTable = new DataTable();

                //Add the table columns
                userTokenTable.Columns.Add("UserId");
                // Tokens are stored as text.
                userTokenTable.Columns.Add("UserToken");

                //Sp_Name
                String spName = "spGetUserToken";

                //Parameters
                SqlParameter[] parameters = new SqlParameter[1];

                // NVarChar without size, so the whole string is sent whatever its length; the
                // parameter name is plural, matching a list held in one string.
                parameters[0] = new SqlParameter("@UserIds", SqlDbType.NVarChar);
                parameters[0].Value = vUserId;

                //Open connection
                conn = ocSql.OpenDatabaseConnection();

                // Reader bound to the connection opened above.
                SqlDataReader dbReader = ocSql.ExecuteReader(conn, CommandType.StoredProcedure,
                                                                spName, parameters);

                //Check for data reader
                while (dbReader.Read())
                {
                    //Add the rows to data table
                    userTokenTable.Rows.Add(dbReader["User_Id"], dbReader["User_Token"]);

                }

                //Close reader
                dbReader.Close();

                // One row per token returned.
                return userTokenTable;
            }
            catch (Exception Ex)
            {
                this.cErrorFlag = true;
                this.cErrorLog = "DB_GetUserToken :" + Ex.Message;
                // Null on failure.
                return null;
            }
            finally
            {
                // Connection released on every path.
                ocSql.CloseDatabaseConncetion(conn);
            }
        }

        /// <summary>
        /// This method is used for get the user name using event id and user id
        /// </summary>
        /// <param name="UserId">User id</param>
        /// <param name="EventId">Event id</param>
        /// <returns>User name</returns>
        public DataTable GetEventUserName(int vUserId,int vEventId)
        {
            // Declared outside the try for release in finally.
            SqlConnection conn = null;

            // Returns a user's id, first name and last name within an event, keeping the two name
            // parts in separate columns rather than joining them as other methods do. Returns null
            // on failure.
            try
            {
                // Error state cleared.
                ClearErrors();
                DataTable userDetailTable = new DataTable();

                //Add the table columns
                userDetailTable.Columns.Add("UserId");
                // First and last names are copied as is; a NULL name part is stored as a null
                // cell, since no Convert.ToString is applied here.
                userDetailTable.Columns.Add("FirstName");
                userDetailTable.Columns.Add("LastName");

                //Sp_Name
                String spName = "spGetEventUserName";

                //Parameters
                SqlParameter[] parameters = new SqlParameter[2];

                parameters[0] = new SqlParameter("@UserId", SqlDbType.BigInt);
                // User filter.
                parameters[0].Value = vUserId;

                parameters[1] = new SqlParameter("@EventId", SqlDbType.BigInt);
                // Event filter.
                parameters[1].Value = vEventId;

                //Open connection
                conn = ocSql.OpenDatabaseConnection();

                // Reader bound to the connection opened above.
                SqlDataReader dbReader = ocSql.ExecuteReader(conn, CommandType.StoredProcedure,
                                                                spName, parameters);

                //Check for data reader
                while (dbReader.Read())
                {
                    //Add the rows to data table
                    userDetailTable.Rows.Add(dbReader["User_Id"], dbReader["FirstName"], dbReader["LastName"]);

                }

                //Close reader
                dbReader.Close();

                // Returned after the reader is closed.
                return userDetailTable;
            }
            catch (Exception Ex)
            {
                this.cErrorFlag = true;
                this.cErrorLog = "DB_GetEventUserName :" + Ex.Message;
                // Null on failure.
                return null;
            }
            finally
            {
                // Connection released on every path.
                ocSql.CloseDatabaseConncetion(conn);
            }
        
        }

        /// <summary>
        /// This method is used for get the event host
        /// </summary>
        /// <param name="EventId">Event id</param>
        /// <returns>Event host name</returns>
        public DataTable GetEventHost(int vEventId)
        {
            // Declared outside the try for release in finally.
            SqlConnection conn = null;

            // Returns host user ids and full names for an event. Returns null on failure.
            try
            {
                // Clears error state.
                ClearErrors();
                DataTable hostDetailsTable = new DataTable();

                //Add the table columns
                hostDetailsTable.Columns.Add("UserId");
                // UserName is first name, space and last name, with NULL parts turned into empty
                // text.
                hostDetailsTable.Columns.Add("UserName");

                //Sp_Name
                String spName = "spGetEventHost";

                //Parameters
                SqlParameter[] parameters = new SqlParameter[1];

                parameters[0] = new SqlParameter("@EventId", SqlDbType.BigInt);
                // Event id widened to BigInt.
                parameters[0].Value = vEventId;

                //Open connection
                conn = ocSql.OpenDatabaseConnection();

                // Reader bound to the connection opened above.
                SqlDataReader dbReader = ocSql.ExecuteReader(conn, CommandType.StoredProcedure,
                                                                spName, parameters);

                //Check for data reader
                while (dbReader.Read())
                {
                    //Add the rows to data table
                    hostDetailsTable.Rows.Add(dbReader["User_Id"],
                        Convert.ToString(dbReader["FirstName"]) + " " + Convert.ToString(dbReader["LastName"]));

                }

                //Close reader
                dbReader.Close();

                // An event with no host rows gives an empty table.
                return hostDetailsTable;
            }
            catch (Exception Ex)
            {
                this.cErrorFlag = true;
                this.cErrorLog = "DB_GetEventHost :" + Ex.Message;
                // Null on failure.
                return null;
            }
            finally
            {
                // Connection released on every path.
                ocSql.CloseDatabaseConncetion(conn);
            }
        }

        /// <summary>
        /// This method is used to get the event on sepected date, user and all
        /// </summary>
        /// <param name="SelDate">Selected date</param>
        /// <param name="EventId">Event id</param>
        /// <returns>Event spected date task and event all task details</returns>
        public DataTable GetEventOnDateAllTask_New(DateTime vSelDate, int vEventId)
        {
            // Declared outside the try for release in finally.
            SqlConnection conn = null;

            // Returns an event's tasks for a selected date via spGetEventOnDateAllTask_New, as an
            // eight-column table ending in the task time. Same shape as GetEventOnDateAllTask;
            // only the procedure differs. Returns null on failure.
            try
            {
                // Error state cleared.
                ClearErrors();
                DataTable taskDataTable = new DataTable();

                //Add the table columns
                taskDataTable.Columns.Add("TaskId");
                // Text columns filled by position.
                taskDataTable.Columns.Add("TaskName");
                // Midnight DateTime from date-only text.
                taskDataTable.Columns.Add("TaskDate", typeof(DateTime));
                taskDataTable.Columns.Add("TaskPriority");
                taskDataTable.Columns.Add("IsDone");
                // Assignee full name, with NULL parts turned into empty text.
                taskDataTable.Columns.Add("AssignTo");
                // Assignee id stored as text.
                taskDataTable.Columns.Add("AssignToId");
                // Task time as HH:mm text; a NULL Task_Time fails the whole call.
                taskDataTable.Columns.Add("TaskTime");

                //Sp_Name
                String spName = "spGetEventOnDateAllTask_New";

                //Parameters
                SqlParameter[] parameters = new SqlParameter[2];

                parameters[0] = new SqlParameter("@SelDate", SqlDbType.DateTime);
                // The selected date is sent as a whole day.
                parameters[0].Value = vSelDate.ToString("yyyy-MM-dd");

                parameters[1] = new SqlParameter("@EventId", SqlDbType.BigInt);
                // Event filter.
                parameters[1].Value = vEventId;

                //Open connection
                conn = ocSql.OpenDatabaseConnection();

                // Reader bound to the connection opened above.
                SqlDataReader dbReader = ocSql.ExecuteReader(conn, CommandType.StoredProcedure,
                                                                spName, parameters);

                //Check for data reader
                while (dbReader.Read())
                {
                    //Add the rows to data table
                    taskDataTable.Rows.Add(dbReader["Id"], dbReader["Task_Name"],
                                Convert.ToDateTime(dbReader["Task_Date"]).ToString("yyyy-MM-dd"),
                                dbReader["Task_Priority"], dbReader["IsDone"],
                                Convert.ToString(dbReader["FirstName"]) + " " + Convert.ToString(dbReader["LastName"]),
                                dbReader["Assign_To_Id"], Convert.ToDateTime(dbReader["Task_Time"]).ToString("HH:mm"));

                }

                //Close reader
                dbReader.Close();

                // Returned after the reader is closed.
                return taskDataTable;
            }
            catch (Exception Ex)
            {
                this.cErrorFlag = true;
                this.cErrorLog = "DB_GetEventOnDateAllTask_New :" + Ex.Message;
                // Null on failure.
                return null;
            }
            finally
            {
                // Connection released on every path.
                ocSql.CloseDatabaseConncetion(conn);
            }
        }

        /// <summary>
        /// This method is used to get the event on sepected date, user and all
        /// </summary>
        /// <param name="SelDate">Selected date</param>
        /// <param name="EventId">Event id</param>
        /// <returns>Event spected date task and event all task details</returns>
        public DataTable GetEventOnDateAllTask(DateTime vSelDate, int vEventId)
        {
            // Declared outside the try for release in finally.
            SqlConnection conn = null;

            // Same columns, parameters and row mapping as GetEventOnDateAllTask_New, but runs
            // spGetEventOnDateAllTask, so any difference in rows comes from the procedure. Returns
            // null on failure.
            try
            {
                // Clears error state.
                ClearErrors();
                DataTable taskDataTable = new DataTable();

                //Add the table columns
                taskDataTable.Columns.Add("TaskId");
                // Text columns filled by position.
                taskDataTable.Columns.Add("TaskName");
                // Midnight DateTime from date-only text.
                taskDataTable.Columns.Add("TaskDate", typeof(DateTime));
                taskDataTable.Columns.Add("TaskPriority");
                taskDataTable.Columns.Add("IsDone");
                // Assignee full name built from two name parts.
                taskDataTable.Columns.Add("AssignTo");
                taskDataTable.Columns.Add("AssignToId");
                // Task time as HH:mm text.
                taskDataTable.Columns.Add("TaskTime");

                //Sp_Name
                String spName = "spGetEventOnDateAllTask";

                //Parameters
                SqlParameter[] parameters = new SqlParameter[2];

                parameters[0] = new SqlParameter("@SelDate", SqlDbType.DateTime);
                // Date-only selected day.
                parameters[0].Value = vSelDate.ToString("yyyy-MM-dd");

                parameters[1] = new SqlParameter("@EventId", SqlDbType.BigInt);
                // Event filter.
                parameters[1].Value = vEventId;

                //Open connection
                conn = ocSql.OpenDatabaseConnection();

                // Reader bound to the connection opened above.
                SqlDataReader dbReader = ocSql.ExecuteReader(conn, CommandType.StoredProcedure,
                                                                spName, parameters);

                //Check for data reader
                while (dbReader.Read())
                {
                    //Add the rows to data table
                    taskDataTable.Rows.Add(dbReader["Id"], dbReader["Task_Name"],
                                Convert.ToDateTime(dbReader["Task_Date"]).ToString("yyyy-MM-dd"),
                                dbReader["Task_Priority"], dbReader["IsDone"],
                                Convert.ToString(dbReader["FirstName"]) + " " + Convert.ToString(dbReader["LastName"]),
                                dbReader["Assign_To_Id"], Convert.ToDateTime(dbReader["Task_Time"]).ToString("HH:mm"));

                }

                //Close reader
                dbReader.Close();

                // Returned after the reader is closed.
                return taskDataTable;
            }
            catch (Exception Ex)
            {
                this.cErrorFlag = true;
                this.cErrorLog = "DB_GetEventOnDateAllTask :" + Ex.Message;
                // Null on failure.
                return null;
            }
            finally
            {
                // Connection released on every path.
                ocSql.CloseDatabaseConncetion(conn);
            }
        }

        /// <summary>
        /// This method is used to get the event on sepected date, user and all
        /// </summary>
        /// <param name="SelDate">Selected date</param>
        /// <param name="EventId">Event id</param>
        /// <returns>Event spected date task and event all task details</returns>
        public DataTable GetEventOnRemindDateTask(DateTime vSelDate, int vEventId)
        {
            // Declared outside the try for release in finally.
            SqlConnection conn = null;

            // Returns an event's tasks keyed by reminder for a selected date. The date column is
            // filled from Remind_Date and the time column from Remind_Me, not from the task's own
            // date and time. Returns null on failure.
            try
            {
                // Error state cleared.
                ClearErrors();
                DataTable taskDataTable = new DataTable();

                //Add the table columns
                taskDataTable.Columns.Add("TaskId");
                // Text columns filled by position.
                taskDataTable.Columns.Add("TaskName");
                // Column name is ReminDate, spelled this way; callers must use this exact name. It
                // holds Remind_Date as a midnight DateTime.
                taskDataTable.Columns.Add("ReminDate", typeof(DateTime));
                taskDataTable.Columns.Add("TaskPriority");
                taskDataTable.Columns.Add("IsDone");
                // Assignee full name built from two name parts.
                taskDataTable.Columns.Add("AssignTo");
                taskDataTable.Columns.Add("AssignToId");
                // ReminTime holds HH:mm of Remind_Me; the exact column name matters to callers.
                taskDataTable.Columns.Add("ReminTime");

                //Sp_Name
                String spName = "spGetEventOnRemindDateTask";

                //Parameters
                SqlParameter[] parameters = new SqlParameter[2];

                parameters[0] = new SqlParameter("@SelDate", SqlDbType.DateTime);
                // Date-only selected day.
                parameters[0].Value = vSelDate.ToString("yyyy-MM-dd");

                parameters[1] = new SqlParameter("@EventId", SqlDbType.BigInt);
                // Event filter.
                parameters[1].Value = vEventId;

                //Open connection
                conn = ocSql.OpenDatabaseConnection();

                // Reader bound to the connection opened above.
                SqlDataReader dbReader = ocSql.ExecuteReader(conn, CommandType.StoredProcedure,
                                                                spName, parameters);

                //Check for data reader
                while (dbReader.Read())
                {
                    //Add the rows to data table
                    taskDataTable.Rows.Add(dbReader["Id"], dbReader["Task_Name"],
                                Convert.ToDateTime(dbReader["Remind_Date"]).ToString("yyyy-MM-dd"),
                                dbReader["Task_Priority"], dbReader["IsDone"],
                                Convert.ToString(dbReader["FirstName"]) + " " + Convert.ToString(dbReader["LastName"]),
                                dbReader["Assign_To_Id"], Convert.ToDateTime(dbReader["Remind_Me"]).ToString("HH:mm"));
                }

                //Close reader
                dbReader.Close();

                // Returned after the reader is closed.
                return taskDataTable;
            }
            catch (Exception Ex)
            {
                this.cErrorFlag = true;
                this.cErrorLog = "DB_GetEventOnRemindDateTask :" + Ex.Message;
                // Null on failure, including when a reminder date or time is NULL.
                return null;
            }
            finally
            {
                // Connection released on every path.
                ocSql.CloseDatabaseConncetion(conn);
            }
        }

        /// <summary>
        /// This method is used for store the task notification log
        /// </summary>
        public bool StoreTaskNotiLog(int vTaskId, DateTime vTaskLogDate)
        {
            // Writes a notification log entry for a task via spStoreTaskNotiLog. Pairs with
            // CheckTaskNotiLog, which asks whether such an entry exists for a given day, month and
            // year. Returns true unless an exception is thrown.
            try
            {
                // Clears error state.
                ClearErrors();

                //Sp_Name
                String spName = "spStoreTaskNotiLog";

                //Parameters
                SqlParameter[] parameters = new SqlParameter[2];

                parameters[0] = new SqlParameter("@TaskId", SqlDbType.BigInt);
                // Task id widened to BigInt.
                parameters[0].Value = vTaskId;

                parameters[1] = new SqlParameter("@TaskLogDate", SqlDbType.DateTime);
                // Log stamp sent with seconds.
                parameters[1].Value = vTaskLogDate.ToString("yyyy-MM-dd HH:mm:ss");

                // Runs on the connection string; nothing to release.
                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure,
                                        spName, parameters);

                // True means no exception; the row count is not read.
                return true;
            }
            catch (Exception Ex)
            {
                this.cErrorFlag = true;
                this.cErrorLog = "DB_StoreTaskNotiLog :" + Ex.Message;
                // False with the error recorded.
                return false;
            }
        }

        /// <summary>
        /// This method is used for check the task notification log
        /// </summary>
        /// <param name="vTaskId">Task id</param>
        /// <param name="vTaskDay">Task Day</param>
        /// <param name="vTaskMonth">Task month</param>
        /// <param name="vTaskYear">Task year</param>
        /// <returns>task flag</returns>
        public bool CheckTaskNotiLog(int vTaskId, int vTaskDay, int vTaskMonth, int vTaskYear)
        {
            // Declared outside the try for release in finally.
            SqlConnection conn = null;

            // Asks spCheckTaskNotiLog whether a log entry exists for a task on a day, month and
            // year passed as separate ints. Returns true if the result has at least one row. False
            // covers both "no row" and "failed", so callers need ErrorFlag to tell them apart.
            try
            {
                // Clears error state so a false from an empty result leaves the flag false.
                ClearErrors();

                //Sp_Name
                String spName = "spCheckTaskNotiLog";

                //Parameters
                SqlParameter[] parameters = new SqlParameter[4];

                parameters[0] = new SqlParameter("@TaskId", SqlDbType.BigInt);
                // Task id widened to BigInt.
                parameters[0].Value = vTaskId;

                parameters[1] = new SqlParameter("@TaskDay", SqlDbType.Int);
                // Day, month and year go as three ints and are not checked for range here.
                parameters[1].Value = vTaskDay;

                parameters[2] = new SqlParameter("@TaskMonth", SqlDbType.Int);
                parameters[2].Value = vTaskMonth;

                parameters[3] = new SqlParameter("@TaskYear", SqlDbType.Int);
                parameters[3].Value = vTaskYear;
                
                //Open connection
                conn = ocSql.OpenDatabaseConnection();

                // Reader bound to the connection opened above.
                SqlDataReader dbReader = ocSql.ExecuteReader(conn, CommandType.StoredProcedure,
                                                                spName, parameters);

                // HasRows reports whether the first result set has any row without calling Read,
                // so the row contents are never used.
                if (dbReader.HasRows)
                {
                    // Closed before returning; the connection is still released by finally.
                    dbReader.Close();
                    return true;
                }
                else 
                {
                    // Also closed on the empty path before returning false.
                    dbReader.Close();
                    return false;
                }
            }
            catch (Exception Ex)
            {
                this.cErrorFlag = true;
                this.cErrorLog = "DB_CheckTaskNotiLog :" + Ex.Message;
                // False on failure, the same value as "no entry found".
                return false;
            }
            finally
            {
                // Connection released on every path.
                ocSql.CloseDatabaseConncetion(conn);
            }
        }

        /// <summary>
        /// This method is used for get the task without date with limit
        /// </summary>
        /// <param name="vEventId">Event Id</param>
        /// <param name="vTStatus">Task Status</param>
        /// <param name="vTaskSearch">Task Search</param>
        /// <param name="vLimit">Limit</param>
        /// <param name="vPageNo">Page No</param>
        /// <returns>Return datatable</returns>
        public DataTable GetTaskWithoutDateWithLimit(int vEventId, int vTStatus, string vTaskSearch, int vLimit, int vPageNo)
        {
            // Declared outside the try for release in finally.
            SqlConnection conn = null;

            // Returns one page of an event's tasks via spGetTaskWithoutDateWithLimit, filtered by
            // status and search text but not by date, with the same fifteen columns as
            // GetTaskDetails. Returns null on failure.
            try
            {
                // Clears error state.
                ClearErrors();
                DataTable getTaskWithoutDateTable = new DataTable();

                //Add the table columns
                getTaskWithoutDateTable.Columns.Add("TaskId");
                // Text columns filled by position; the order must match the Rows.Add arguments.
                getTaskWithoutDateTable.Columns.Add("TaskName");
                // Midnight DateTime from date-only text.
                getTaskWithoutDateTable.Columns.Add("TaskDate", typeof(DateTime));
                getTaskWithoutDateTable.Columns.Add("TaskPriority");
                getTaskWithoutDateTable.Columns.Add("IsDone");
                // Assignee full name, with NULL parts becoming empty text.
                getTaskWithoutDateTable.Columns.Add("AssignTo");
                getTaskWithoutDateTable.Columns.Add("RemindMe");
                getTaskWithoutDateTable.Columns.Add("AssignToId");
                // Two-digit month text converted to int, for example "09" to 9.
                getTaskWithoutDateTable.Columns.Add("TaskMonth", typeof(int));
                // Year text converted to int.
                getTaskWithoutDateTable.Columns.Add("TaskYear", typeof(int));
                getTaskWithoutDateTable.Columns.Add("AgoGroup");
                // DefaultEntry copied unchanged and stored as text.
                getTaskWithoutDateTable.Columns.Add("DefaultEntry");
                getTaskWithoutDateTable.Columns.Add("TaskTime");
                // Reminder date as a midnight DateTime.
                getTaskWithoutDateTable.Columns.Add("RemindDate", typeof(DateTime));
                // DaysBefore must be non-null in every row.
                getTaskWithoutDateTable.Columns.Add("DaysBefore", typeof(int));

                //Sp_Name
                String spName = "spGetTaskWithoutDateWithLimit";

                //Parameters
                SqlParameter[] parameters = new SqlParameter[5];

                parameters[0] = new SqlParameter("@EventId", SqlDbType.BigInt);
                // Event filter.
                parameters[0].Value = vEventId;

                parameters[1] = new SqlParameter("@TStatus", SqlDbType.TinyInt);
                // TinyInt status filter.
                parameters[1].Value = vTStatus;

                parameters[2] = new SqlParameter("@TSearch", SqlDbType.NVarChar, 50);
                // Search text capped at 50 characters.
                parameters[2].Value = vTaskSearch;

                parameters[3] = new SqlParameter("@PageNo", SqlDbType.Int);
                // Paging values are passed through; the procedure applies them.
                parameters[3].Value = vPageNo;

                parameters[4] = new SqlParameter("@Limit", SqlDbType.Int);
                parameters[4].Value = vLimit;

                //Open connection
                conn = ocSql.OpenDatabaseConnection();

                // Reader bound to the connection opened above.
                SqlDataReader dbReader = ocSql.ExecuteReader(conn, CommandType.StoredProcedure,
                                                                spName, parameters);

                //Check for data reader
                while (dbReader.Read())
                {
                    //Add the rows to data table
                    getTaskWithoutDateTable.Rows.Add(dbReader["Id"], dbReader["Task_Name"],
                                Convert.ToDateTime(dbReader["Task_Date"]).ToString("yyyy-MM-dd"),
                                dbReader["Task_Priority"], dbReader["IsDone"],
                                Convert.ToString(dbReader["FirstName"]) + " " + Convert.ToString(dbReader["LastName"]),
                                Convert.ToDateTime(dbReader["Remind_Me"]).ToString("HH:mm"), dbReader["Assign_To_Id"],
                                Convert.ToDateTime(dbReader["Task_Date"]).ToString("MM"),
                                Convert.ToDateTime(dbReader["Task_Date"]).ToString("yyyy"),
                                dbReader["Ago_Group"], dbReader["Default_Entry"],
                                Convert.ToDateTime(dbReader["Task_Time"]).ToString("HH:mm"),
                                Convert.ToDateTime(dbReader["Remind_Date"]).ToString("yyyy-MM-dd"),
                                Convert.ToInt32(dbReader["DaysBefore"]));

                }
                //Close reader
                dbReader.Close();

                // Returned after the reader is closed.
                return getTaskWithoutDateTable;
            }
            catch (Exception Ex)
            {
                this.cErrorFlag = true;
                this.cErrorLog = "db_GetTaskWithoutDateWithLimit :" + Ex.Message;
                // Null on failure.
                return null;
            }
            finally
            {
                // Connection released on every path.
                ocSql.CloseDatabaseConncetion(conn);
            }
        }

        /// <summary>
        /// This method is used to get the task date with limit
        /// </summary>
        /// <param name="vEventId">Event Id</param>
        /// <param name="vTStatus">Task Status</param>
        /// <param name="vTaskSearch">Task Search</param>
        /// <param name="vLimit">Limit</param>
        /// <param name="vPageNo">Page No</param>
        /// <returns>Return datatable</returns>
        public DataTable GetTaskDateWithLimit(int vEventId, int vTStatus, string vTaskSearch, int vLimit, int vPageNo)
        {
            // Declared outside the try for release in finally.
            SqlConnection conn = null;

            // Same parameters and fifteen columns as GetTaskWithoutDateWithLimit, but runs
            // spGetTaskDateWithLimit; which tasks each returns is decided by its procedure.
            // Returns null on failure.
            try
            {
                // Clears error state.
                ClearErrors();
                DataTable getTaskDateTable = new DataTable();

                //Add the table columns
                getTaskDateTable.Columns.Add("TaskId");
                // Text columns filled by position.
                getTaskDateTable.Columns.Add("TaskName");
                // Midnight DateTime from date-only text.
                getTaskDateTable.Columns.Add("TaskDate", typeof(DateTime));
                getTaskDateTable.Columns.Add("TaskPriority");
                getTaskDateTable.Columns.Add("IsDone");
                getTaskDateTable.Columns.Add("AssignTo");
                getTaskDateTable.Columns.Add("RemindMe");
                getTaskDateTable.Columns.Add("AssignToId");
                // Month text converted to int.
                getTaskDateTable.Columns.Add("TaskMonth", typeof(int));
                // Year text converted to int.
                getTaskDateTable.Columns.Add("TaskYear", typeof(int));
                getTaskDateTable.Columns.Add("AgoGroup");
                getTaskDateTable.Columns.Add("DefaultEntry");
                getTaskDateTable.Columns.Add("TaskTime");
                // Reminder date as a midnight DateTime.
                getTaskDateTable.Columns.Add("RemindDate", typeof(DateTime));
                // Int column filled from DaysBefore.
                getTaskDateTable.Columns.Add("DaysBefore", typeof(int));

                //Sp_Name
                String spName = "spGetTaskDateWithLimit";

                //Parameters
                SqlParameter[] parameters = new SqlParameter[5];

                parameters[0] = new SqlParameter("@EventId", SqlDbType.BigInt);
                // Event filter.
                parameters[0].Value = vEventId;

                parameters[1] = new SqlParameter("@TStatus", SqlDbType.TinyInt);
                // TinyInt status filter.
                parameters[1].Value = vTStatus;

                parameters[2] = new SqlParameter("@TSearch", SqlDbType.NVarChar, 50);
                // Search text capped at 50 characters.
                parameters[2].Value = vTaskSearch;

                parameters[3] = new SqlParameter("@PageNo", SqlDbType.Int);
                // Page number passed through.
                parameters[3].Value = vPageNo;

                parameters[4] = new SqlParameter("@Limit", SqlDbType.Int);
                // Limit passed through; the connection is opened right after the last parameter is
                // set.
                parameters[4].Value = vLimit;
                //Open connection
                conn = ocSql.OpenDatabaseConnection();

                // Reader bound to the connection opened above.
                SqlDataReader dbReader = ocSql.ExecuteReader(conn, CommandType.StoredProcedure,
                                                                spName, parameters);

                //Check for data reader
                while (dbReader.Read())
                {
                    //Add the rows to data table
                    getTaskDateTable.Rows.Add(dbReader["Id"], dbReader["Task_Name"],
                                Convert.ToDateTime(dbReader["Task_Date"]).ToString("yyyy-MM-dd"),
                                dbReader["Task_Priority"], dbReader["IsDone"],
                                Convert.ToString(dbReader["FirstName"]) + " " + Convert.ToString(dbReader["LastName"]),
                                Convert.ToDateTime(dbReader["Remind_Me"]).ToString("HH:mm"), dbReader["Assign_To_Id"],
                                Convert.ToDateTime(dbReader["Task_Date"]).ToString("MM"), Convert.ToDateTime(dbReader["Task_Date"]).ToString("yyyy"),
                                dbReader["Ago_Group"], dbReader["Default_Entry"], Convert.ToDateTime(dbReader["Task_Time"]).ToString("HH:mm"),
                                Convert.ToDateTime(dbReader["Remind_Date"]).ToString("yyyy-MM-dd"), Convert.ToInt32(dbReader["DaysBefore"]));

                }
                //Close reader
                dbReader.Close();

                // Returned after the reader is closed.
                return getTaskDateTable;
            }
            catch (Exception Ex)
            {
                this.cErrorFlag = true;
                this.cErrorLog = "db_GetTaskDateWithLimit :" + Ex.Message;
                // Null on failure.
                return null;
            }
            finally
            {
                // Connection released on every path.
                ocSql.CloseDatabaseConncetion(conn);
            }
        }

        /// <summary>
        /// This method is used to get the task without date with limit (User)
        /// </summary>
        /// <param name="vEventId">Event Id</param>
        /// <param name="vTStatus">Task Status</param>
        /// <param name="vTaskSearch">Task Search</param>
        /// <param name="vLimit">Limit</param>
        /// <param name="vPageNo">Page No</param>
        /// <param name="vUserId">User Id</param>
        /// <returns>Return datatable</returns>
        public DataTable GetUserTaskWithoutDateWithLimit(int vEventId, int vTStatus, string vTaskSearch, int vLimit, int vPageNo, int vUserId)
        {
            // Declared outside the try for release in finally.
            SqlConnection conn = null;

            // User-filtered version of GetTaskWithoutDateWithLimit: same fifteen columns and
            // paging parameters plus @UserId, running spGetUserTaskWithoutDateWithLimit. Returns
            // null on failure.
            try
            {
                // Clears error state.
                ClearErrors();
                DataTable getTaskWithoutDateTable = new DataTable();

                //Add the table columns
                getTaskWithoutDateTable.Columns.Add("TaskId");
                // Text columns filled by position.
                getTaskWithoutDateTable.Columns.Add("TaskName");
                // Midnight DateTime from date-only text.
                getTaskWithoutDateTable.Columns.Add("TaskDate", typeof(DateTime));
                getTaskWithoutDateTable.Columns.Add("TaskPriority");
                getTaskWithoutDateTable.Columns.Add("IsDone");
                getTaskWithoutDateTable.Columns.Add("AssignTo");
                getTaskWithoutDateTable.Columns.Add("RemindMe");
                getTaskWithoutDateTable.Columns.Add("AssignToId");
                // Month text converted to int.
                getTaskWithoutDateTable.Columns.Add("TaskMonth", typeof(int));
                // Year text converted to int.
                getTaskWithoutDateTable.Columns.Add("TaskYear", typeof(int));
                getTaskWithoutDateTable.Columns.Add("AgoGroup");
                getTaskWithoutDateTable.Columns.Add("DefaultEntry");
                getTaskWithoutDateTable.Columns.Add("TaskTime");
                // Reminder date as a midnight DateTime.
                getTaskWithoutDateTable.Columns.Add("RemindDate", typeof(DateTime));
                // Int column; a NULL DaysBefore fails the call.
                getTaskWithoutDateTable.Columns.Add("DaysBefore", typeof(int));

                //Sp_Name
                String spName = "spGetUserTaskWithoutDateWithLimit";

                //Parameters
                SqlParameter[] parameters = new SqlParameter[6];

                parameters[0] = new SqlParameter("@EventId", SqlDbType.BigInt);
                // Event filter.
                parameters[0].Value = vEventId;

                parameters[1] = new SqlParameter("@TStatus", SqlDbType.TinyInt);
                // TinyInt status filter.
                parameters[1].Value = vTStatus;

                parameters[2] = new SqlParameter("@TSearch", SqlDbType.NVarChar, 50);
                // Search text capped at 50 characters.
                parameters[2].Value = vTaskSearch;

                parameters[3] = new SqlParameter("@PageNo", SqlDbType.Int);
                // Page number passed through.
                parameters[3].Value = vPageNo;

                parameters[4] = new SqlParameter("@Limit", SqlDbType.Int);
                // Limit passed through.
                parameters[4].Value = vLimit;

                parameters[5] = new SqlParameter("@UserId", SqlDbType.BigInt);
                // The user filter, last in the array; binding is by name, so its position does not
                // matter.
                parameters[5].Value = vUserId;

                //Open connection
                conn = ocSql.OpenDatabaseConnection();

                // Reader bound to the connection opened above.
                SqlDataReader dbReader = ocSql.ExecuteReader(conn, CommandType.StoredProcedure,
                                                                spName, parameters);

                //Check for data reader
                while (dbReader.Read())
                {
                    //Add the rows to data table
                    getTaskWithoutDateTable.Rows.Add(dbReader["Id"], dbReader["Task_Name"],
                                Convert.ToDateTime(dbReader["Task_Date"]).ToString("yyyy-MM-dd"),
                                dbReader["Task_Priority"], dbReader["IsDone"],
                                Convert.ToString(dbReader["FirstName"]) + " " + Convert.ToString(dbReader["LastName"]),
                                Convert.ToDateTime(dbReader["Remind_Me"]).ToString("HH:mm"), dbReader["Assign_To_Id"],
                                Convert.ToDateTime(dbReader["Task_Date"]).ToString("MM"),
                                Convert.ToDateTime(dbReader["Task_Date"]).ToString("yyyy"),
                                dbReader["Ago_Group"], dbReader["Default_Entry"],
                                Convert.ToDateTime(dbReader["Task_Time"]).ToString("HH:mm"),
                                Convert.ToDateTime(dbReader["Remind_Date"]).ToString("yyyy-MM-dd"),
                                Convert.ToInt32(dbReader["DaysBefore"]));

                }
                //Close reader
                dbReader.Close();

                // Returned after the reader is closed.
                return getTaskWithoutDateTable;
            }
            catch (Exception Ex)
            {
                this.cErrorFlag = true;
                this.cErrorLog = "db_GetUserTaskWithoutDateWithLimit :" + Ex.Message;
                // Null on failure.
                return null;
            }
            finally
            {
                // Connection released on every path.
                ocSql.CloseDatabaseConncetion(conn);
            }
        }

        /// <summary>
        /// This method is used with task date with limit (User)
        /// </summary>
        /// <param name="vEventId">Event Id</param>
        /// <param name="vTStatus">Task Status</param>
        /// <param name="vTaskSearch">Task Search</param>
        /// <param name="vLimit">Limit</param>
        /// <param name="vPageNo">Page No</param>
        /// <param name="vUserId">User Id</param>
        /// <returns>Return datatable</returns>
        public DataTable GetUserTaskDateWithLimit(int vEventId, int vTStatus, string vTaskSearch, int vLimit, int vPageNo, int vUserId)
        {
            // Declared outside the try for release in finally.
            SqlConnection conn = null;

            // User-filtered version of GetTaskDateWithLimit, running spGetUserTaskDateWithLimit
            // with the same fifteen-column layout. Returns null on failure.
            try
            {
                // Clears error state.
                ClearErrors();
                DataTable getTaskDateTable = new DataTable();

                //Add the table columns
                getTaskDateTable.Columns.Add("TaskId");
                // Text columns filled by position.
                getTaskDateTable.Columns.Add("TaskName");
                // Midnight DateTime from date-only text.
                getTaskDateTable.Columns.Add("TaskDate", typeof(DateTime));
                getTaskDateTable.Columns.Add("TaskPriority");
                getTaskDateTable.Columns.Add("IsDone");
                getTaskDateTable.Columns.Add("AssignTo");
                getTaskDateTable.Columns.Add("RemindMe");
                getTaskDateTable.Columns.Add("AssignToId");
                // Month text converted to int.
                getTaskDateTable.Columns.Add("TaskMonth", typeof(int));
                // Year text converted to int.
                getTaskDateTable.Columns.Add("TaskYear", typeof(int));
                getTaskDateTable.Columns.Add("AgoGroup");
                getTaskDateTable.Columns.Add("DefaultEntry");
                getTaskDateTable.Columns.Add("TaskTime");
                // Reminder date as a midnight DateTime.
                getTaskDateTable.Columns.Add("RemindDate", typeof(DateTime));
                // Int column filled from DaysBefore.
                getTaskDateTable.Columns.Add("DaysBefore", typeof(int));

                //Sp_Name
                String spName = "spGetUserTaskDateWithLimit";

                //Parameters
                SqlParameter[] parameters = new SqlParameter[6];

                parameters[0] = new SqlParameter("@EventId", SqlDbType.BigInt);
                // Event filter.
                parameters[0].Value = vEventId;

                parameters[1] = new SqlParameter("@TStatus", SqlDbType.TinyInt);
                // TinyInt status filter.
                parameters[1].Value = vTStatus;

                parameters[2] = new SqlParameter("@TSearch", SqlDbType.NVarChar, 50);
                // Search text capped at 50 characters.
                parameters[2].Value = vTaskSearch;

                parameters[3] = new SqlParameter("@PageNo", SqlDbType.Int);
                // Page number passed through.
                parameters[3].Value = vPageNo;

                parameters[4] = new SqlParameter("@Limit", SqlDbType.Int);
                // Limit passed through.
                parameters[4].Value = vLimit;

                parameters[5] = new SqlParameter("@UserId", SqlDbType.BigInt);
                // User filter.
                parameters[5].Value = vUserId;

                //Open connection
                conn = ocSql.OpenDatabaseConnection();

                // Reader bound to the connection opened above.
                SqlDataReader dbReader = ocSql.ExecuteReader(conn, CommandType.StoredProcedure,
                                                                spName, parameters);

                //Check for data reader
                while (dbReader.Read())
                {
                    //Add the rows to data table
                    getTaskDateTable.Rows.Add(dbReader["Id"], dbReader["Task_Name"],
                                Convert.ToDateTime(dbReader["Task_Date"]).ToString("yyyy-MM-dd"),
                                dbReader["Task_Priority"], dbReader["IsDone"],
                                Convert.ToString(dbReader["FirstName"]) + " " + Convert.ToString(dbReader["LastName"]),
                                Convert.ToDateTime(dbReader["Remind_Me"]).ToString("HH:mm"), dbReader["Assign_To_Id"],
                                Convert.ToDateTime(dbReader["Task_Date"]).ToString("MM"), Convert.ToDateTime(dbReader["Task_Date"]).ToString("yyyy"),
                                dbReader["Ago_Group"], dbReader["Default_Entry"], Convert.ToDateTime(dbReader["Task_Time"]).ToString("HH:mm"),
                                Convert.ToDateTime(dbReader["Remind_Date"]).ToString("yyyy-MM-dd"), Convert.ToInt32(dbReader["DaysBefore"]));

                }
                //Close reader
                dbReader.Close();

                // Returned after the reader is closed.
                return getTaskDateTable;
            }
            catch (Exception Ex)
            {
                this.cErrorFlag = true;
                this.cErrorLog = "db_GetUserTaskDateWithLimit :" + Ex.Message;
                // Null on failure.
                return null;
            }
            finally
            {
                // Connection released on every path.
                ocSql.CloseDatabaseConncetion(conn);
            }
        }

        /// <summary>
        /// This method is used for get the top event date
        /// </summary>
        /// <param name="vEventId">Event Id</param>
        /// <returns>Event Date</returns>
        public DateTime GetTopEventDate(int vEventId)
        {
            // Returned unchanged on failure; a null scalar instead yields DateTime.MinValue from
            // Convert.ToDateTime.
            DateTime vTopEventDate = new DateTime(1900, 1, 1);

            // Reads one date for an event from spGetTopEventDate as a scalar on the connection
            // string.
            try
            {
                // Clears error state.
                ClearErrors();

                //Sp_Name
                String spName = "spGetTopEventDate";

                //Parameters
                SqlParameter[] parameters = new SqlParameter[1];

                parameters[0] = new SqlParameter("@EventId", SqlDbType.BigInt);
                // Event id widened to BigInt.
                parameters[0].Value = vEventId;

                // DBNull or a non-date scalar throws here and ends in the catch block.
                vTopEventDate = Convert.ToDateTime(ocSql.ExecuteScalar(ocSql.connString(), CommandType.StoredProcedure,
                                                                    spName, parameters));

                // The date with whatever time part the database returned.
                return vTopEventDate;
            }
            catch (Exception Ex)
            {
                this.cErrorFlag = true;
                this.cErrorLog = "DB_GetTopEventDate :" + Ex.Message;
                // Same value as initialised before the try.
                return vTopEventDate;
            }
        }

        /// <summary>
        /// This method is used for get the task from date to date
        /// </summary>
        /// <param name="vEventId">Event id</param>
        /// <returns>From date and To date</returns>
        public DataTable GetTaskFromToDate(int vEventId)
        {
            // Declared outside the try for release in finally.
            SqlConnection conn = null;

            // Returns FromDate and ToDate rows for an event. Values are copied from the reader
            // without Convert.ToDateTime, so a NULL date becomes a null cell instead of failing
            // the call. Returns null on failure.
            try
            {
                // Clears error state.
                ClearErrors();
                // Both columns are typed DateTime and keep any time part the database returns.
                DataTable getTaskFromToDateTable = new DataTable();

                //Add the table columns
                getTaskFromToDateTable.Columns.Add("FromDate", typeof(DateTime));
                // ToDate is filled directly from the reader like FromDate.
                getTaskFromToDateTable.Columns.Add("ToDate", typeof(DateTime));

                //Sp_Name
                String spName = "spGetTaskFromToDate";

                //Open connection
                conn = ocSql.OpenDatabaseConnection();
                
                //Parameters
                SqlParameter[] parameters = new SqlParameter[1];

                // The connection is opened before the parameters are built here; the order is
                // harmless because finally releases it either way.
                parameters[0] = new SqlParameter("@EventId", SqlDbType.BigInt);
                parameters[0].Value = vEventId;

                // Reader bound to the connection opened above.
                SqlDataReader dbReader = ocSql.ExecuteReader(conn, CommandType.StoredProcedure,
                                                                spName, parameters);

                //Check for data reader
                while (dbReader.Read())
                {
                    //Add the rows to data table
                    getTaskFromToDateTable.Rows.Add(dbReader["FromDate"], dbReader["ToDate"]);

                }
                //Close reader
                dbReader.Close();

                // Usually one row, but every returned row is added.
                return getTaskFromToDateTable;
            }
            catch (Exception Ex)
            {
                this.cErrorFlag = true;
                this.cErrorLog = "DB_GetTaskFromToDate :" + Ex.Message;
                // Null on failure.
                return null;
            }
            finally
            {
                // Connection released on every path.
                ocSql.CloseDatabaseConncetion(conn);
            }
        }

        /// <summary>
        /// This method is used for get top 5 task with date
        /// </summary>
        /// <param name="vEventId">Event id</param>
        /// <param name="vUserId">User id</param>
        /// <returns>Return datatabel</returns>
        public DataTable GetTop5PenddingTaskWithDate(int vEventId, int vUserId)
        {
            // Declared outside the try for release in finally.
            SqlConnection conn = null;

            // Returns pending tasks of an event for a user via spGetTop5PenddingTaskWithDate, as a
            // ten-column table with reminder time, task time, reminder date and assignee. Returns
            // null on failure.
            try
            {
                // Clears error state.
                ClearErrors();
                DataTable taskDetailsTable = new DataTable();

                //Add the table columns
                taskDetailsTable.Columns.Add("TaskId");
                // Text columns filled by position; AssignToId and AssignToName come last here,
                // unlike the list tables where assignee columns sit in the middle.
                taskDetailsTable.Columns.Add("TaskName");
                // Midnight DateTime from date-only text.
                taskDetailsTable.Columns.Add("TaskDate", typeof(DateTime));
                taskDetailsTable.Columns.Add("TaskPriority");
                taskDetailsTable.Columns.Add("IsDone");
                // Reminder time as HH:mm text.
                taskDetailsTable.Columns.Add("RemindMe");
                // Task time as HH:mm text.
                taskDetailsTable.Columns.Add("TaskTime");
                // Reminder date as a midnight DateTime.
                taskDetailsTable.Columns.Add("RemindDate", typeof(DateTime));
                taskDetailsTable.Columns.Add("AssignToId");
                // Full name built from two name parts, with NULL parts turned into empty text.
                taskDetailsTable.Columns.Add("AssignToName");

                //Sp_Name
                String spName = "spGetTop5PenddingTaskWithDate";

                //Parameters
                SqlParameter[] parameters = new SqlParameter[2];

                parameters[0] = new SqlParameter("@EventId", SqlDbType.BigInt);
                // Event filter.
                parameters[0].Value = vEventId;

                parameters[1] = new SqlParameter("@UserId", SqlDbType.BigInt);
                // User filter.
                parameters[1].Value = vUserId;

                //Open connection
                conn = ocSql.OpenDatabaseConnection();

                // Reader bound to the connection opened above.
                SqlDataReader dbReader = ocSql.ExecuteReader(conn, CommandType.StoredProcedure,
                                                                spName, parameters);

                //Check for data reader
                while (dbReader.Read())
                {
                    //Add the rows to data table
                    taskDetailsTable.Rows.Add(dbReader["Id"], dbReader["Task_Name"],
                                Convert.ToDateTime(dbReader["Task_Date"]).ToString("yyyy-MM-dd"),
                                dbReader["Task_Priority"], dbReader["IsDone"],
                                Convert.ToDateTime(dbReader["Remind_Me"]).ToString("HH:mm"),
                                Convert.ToDateTime(dbReader["Task_Time"]).ToString("HH:mm"),
                                Convert.ToDateTime(dbReader["Remind_Date"]).ToString("yyyy-MM-dd"),
                                dbReader["Assign_To_Id"], 
                                Convert.ToString(dbReader["FirstName"]) + " " + Convert.ToString(dbReader["LastName"])
                                );

                }
                //Close reader
                dbReader.Close();

                // Row count is whatever the procedure returns.
                return taskDetailsTable;
            }
            catch (Exception Ex)
            {
                this.cErrorFlag = true;
                this.cErrorLog = "DB_GetTop5PenddingTaskWithDate :" + Ex.Message;
                // Null on failure.
                return null;
            }
            finally
            {
                // Connection released on every path.
                ocSql.CloseDatabaseConncetion(conn);
            }
        }

        /// <summary>
        /// This method is used for get the top 5 task without date
        /// </summary>
        /// <param name="vEventId">Event id</param>
        /// <param name="vUserId">User id</param>
        public DataTable GetTop5PenddingTaskWODate(int vEventId, int vUserId)
        {
            // Declared outside the try for release in finally.
            SqlConnection conn = null;

            // Same ten-column layout as GetTop5PenddingTaskWithDate but runs
            // spGetTop5PenddingTaskWODate. Every row still converts Task_Date, Task_Time,
            // Remind_Me and Remind_Date, so a NULL in any of them fails the call. Returns null on
            // failure.
            try
            {
                // Clears error state.
                ClearErrors();
                DataTable taskDetailsTable = new DataTable();

                //Add the table columns
                taskDetailsTable.Columns.Add("TaskId");
                // Text columns filled by position.
                taskDetailsTable.Columns.Add("TaskName");
                // Midnight DateTime from date-only text.
                taskDetailsTable.Columns.Add("TaskDate", typeof(DateTime));
                taskDetailsTable.Columns.Add("TaskPriority");
                taskDetailsTable.Columns.Add("IsDone");
                // Reminder time as HH:mm text.
                taskDetailsTable.Columns.Add("RemindMe");
                taskDetailsTable.Columns.Add("TaskTime");
                // Reminder date as a midnight DateTime.
                taskDetailsTable.Columns.Add("RemindDate", typeof(DateTime));
                taskDetailsTable.Columns.Add("AssignToId");
                // Assignee full name, last column.
                taskDetailsTable.Columns.Add("AssignToName");

                //Sp_Name
                String spName = "spGetTop5PenddingTaskWODate";

                //Parameters
                SqlParameter[] parameters = new SqlParameter[2];

                parameters[0] = new SqlParameter("@EventId", SqlDbType.BigInt);
                // Event filter.
                parameters[0].Value = vEventId;

                parameters[1] = new SqlParameter("@UserId", SqlDbType.BigInt);
                // User filter.
                parameters[1].Value = vUserId;

                //Open connection
                conn = ocSql.OpenDatabaseConnection();

                // Reader bound to the connection opened above.
                SqlDataReader dbReader = ocSql.ExecuteReader(conn, CommandType.StoredProcedure,
                                                                spName, parameters);

                //Check for data reader
                while (dbReader.Read())
                {
                    //Add the rows to data table
                    taskDetailsTable.Rows.Add(dbReader["Id"], dbReader["Task_Name"],
                                Convert.ToDateTime(dbReader["Task_Date"]).ToString("yyyy-MM-dd"),
                                dbReader["Task_Priority"], dbReader["IsDone"],
                                Convert.ToDateTime(dbReader["Remind_Me"]).ToString("HH:mm"),
                                Convert.ToDateTime(dbReader["Task_Time"]).ToString("HH:mm"),
                                Convert.ToDateTime(dbReader["Remind_Date"]).ToString("yyyy-MM-dd"),
                                dbReader["Assign_To_Id"],
                                Convert.ToString(dbReader["FirstName"]) + " " + Convert.ToString(dbReader["LastName"])
                                );

                }
                //Close reader
                dbReader.Close();

                // Returned after the reader is closed.
                return taskDetailsTable;
            }
            catch (Exception Ex)
            {
                this.cErrorFlag = true;
                this.cErrorLog = "DB_GetTop5PenddingTaskWODate :" + Ex.Message;
                // Null on failure.
                return null;
            }
            finally
            {
                // Connection released on every path.
                ocSql.CloseDatabaseConncetion(conn);
            }
        }

        /// <summary>
        /// This method is used to get the top 5 user input with date
        /// </summary>
        /// <param name="vEventId">Event id</param>
        /// <param name="vUserId">User id</param>
        /// <returns>Datatable</returns>
        public DataTable GetTop5PenndingUserInputWithDate(int vEventId, int vUserId)
        {
            // Declared outside the try for release in finally.
            SqlConnection conn = null;

            // Same ten-column layout and parameters as the pending-task methods above, but runs
            // spGetTop5PenndingUserInputWithDate. Returns null on failure.
            try
            {
                // Clears error state.
                ClearErrors();
                DataTable taskDetailsTable = new DataTable();

                //Add the table columns
                taskDetailsTable.Columns.Add("TaskId");
                // Text columns filled by position.
                taskDetailsTable.Columns.Add("TaskName");
                // Midnight DateTime from date-only text.
                taskDetailsTable.Columns.Add("TaskDate", typeof(DateTime));
                taskDetailsTable.Columns.Add("TaskPriority");
                taskDetailsTable.Columns.Add("IsDone");
                // Reminder time as HH:mm text.
                taskDetailsTable.Columns.Add("RemindMe");
                taskDetailsTable.Columns.Add("TaskTime");
                // Reminder date as a midnight DateTime.
                taskDetailsTable.Columns.Add("RemindDate", typeof(DateTime));
                taskDetailsTable.Columns.Add("AssignToId");
                // Assignee full name, last column.
                taskDetailsTable.Columns.Add("AssignToName");

                //Sp_Name
                String spName = "spGetTop5PenndingUserInputWithDate";

                //Parameters
                SqlParameter[] parameters = new SqlParameter[2];

                parameters[0] = new SqlParameter("@EventId", SqlDbType.BigInt);
                // Event filter.
                parameters[0].Value = vEventId;

                parameters[1] = new SqlParameter("@UserId", SqlDbType.BigInt);
                // User filter.
                parameters[1].Value = vUserId;

                //Open connection
                conn = ocSql.OpenDatabaseConnection();

                // Reader bound to the connection opened above.
                SqlDataReader dbReader = ocSql.ExecuteReader(conn, CommandType.StoredProcedure,
                                                                spName, parameters);

                //Check for data reader
                while (dbReader.Read())
                {
                    //Add the rows to data table
                    taskDetailsTable.Rows.Add(dbReader["Id"], dbReader["Task_Name"],
                                Convert.ToDateTime(dbReader["Task_Date"]).ToString("yyyy-MM-dd"),
                                dbReader["Task_Priority"], dbReader["IsDone"],
                                Convert.ToDateTime(dbReader["Remind_Me"]).ToString("HH:mm"),
                                Convert.ToDateTime(dbReader["Task_Time"]).ToString("HH:mm"),
                                Convert.ToDateTime(dbReader["Remind_Date"]).ToString("yyyy-MM-dd"), dbReader["Assign_To_Id"],
                                Convert.ToString(dbReader["FirstName"]) + " " + Convert.ToString(dbReader["LastName"])
                                );

                }
                //Close reader
                dbReader.Close();

                // Returned after the reader is closed.
                return taskDetailsTable;
            }
            catch (Exception Ex)
            {
                this.cErrorFlag = true;
                this.cErrorLog = "DB_GetTop5PenndingUserInputWithDate :" + Ex.Message;
                // Null on failure.
                return null;
            }
            finally
            {
                // Connection released on every path.
                ocSql.CloseDatabaseConncetion(conn);
            }
        }

        /// <summary>
        /// This method is used for get the top 5 user input without date
        /// </summary>
        /// <param name="vEventId">Event id</param>
        /// <param name="vUserId">User id</param>
        /// <returns>Datatable</returns>
        public DataTable GetTop5PenndingUserInputWODate(int vEventId, int vUserId)
        {
            // Declared outside the try for release in finally.
            SqlConnection conn = null;

            // Same ten-column layout as GetTop5PenndingUserInputWithDate but runs
            // spGetTop5PenndingUserInputWODate. Returns null on failure.
            try
            {
                // Clears error state.
                ClearErrors();
                DataTable taskDetailsTable = new DataTable();

                //Add the table columns
                taskDetailsTable.Columns.Add("TaskId");
                // Text columns filled by position.
                taskDetailsTable.Columns.Add("TaskName");
                // Midnight DateTime from date-only text.
                taskDetailsTable.Columns.Add("TaskDate", typeof(DateTime));
                taskDetailsTable.Columns.Add("TaskPriority");
                taskDetailsTable.Columns.Add("IsDone");
                // Reminder time as HH:mm text.
                taskDetailsTable.Columns.Add("RemindMe");
                taskDetailsTable.Columns.Add("TaskTime");
                // Reminder date as a midnight DateTime.
                taskDetailsTable.Columns.Add("RemindDate", typeof(DateTime));
                taskDetailsTable.Columns.Add("AssignToId");
                // Assignee full name, last column.
                taskDetailsTable.Columns.Add("AssignToName");

                //Sp_Name
                String spName = "spGetTop5PenndingUserInputWODate";

                //Parameters
                SqlParameter[] parameters = new SqlParameter[2];

                parameters[0] = new SqlParameter("@EventId", SqlDbType.BigInt);
                // Event filter.
                parameters[0].Value = vEventId;

                parameters[1] = new SqlParameter("@UserId", SqlDbType.BigInt);
                // User filter.
                parameters[1].Value = vUserId;

                //Open connection
                conn = ocSql.OpenDatabaseConnection();

                // Reader bound to the connection opened above.
                SqlDataReader dbReader = ocSql.ExecuteReader(conn, CommandType.StoredProcedure,
                                                                spName, parameters);

                //Check for data reader
                while (dbReader.Read())
                {
                    //Add the rows to data table
                    taskDetailsTable.Rows.Add(dbReader["Id"], dbReader["Task_Name"],
                                Convert.ToDateTime(dbReader["Task_Date"]).ToString("yyyy-MM-dd"),
                                dbReader["Task_Priority"], dbReader["IsDone"],
                                Convert.ToDateTime(dbReader["Remind_Me"]).ToString("HH:mm"),
                                Convert.ToDateTime(dbReader["Task_Time"]).ToString("HH:mm"),
                                Convert.ToDateTime(dbReader["Remind_Date"]).ToString("yyyy-MM-dd"), dbReader["Assign_To_Id"],
                                Convert.ToString(dbReader["FirstName"]) + " " + Convert.ToString(dbReader["LastName"])
                                );

                }
                //Close reader
                dbReader.Close();

                // Returned after the reader is closed.
                return taskDetailsTable;
            }
            catch (Exception Ex)
            {
                this.cErrorFlag = true;
                this.cErrorLog = "DB_GetTop5PenndingUserInputWODate :" + Ex.Message;
                // Null on failure.
                return null;
            }
            finally
            {
                // Connection released on every path.
                ocSql.CloseDatabaseConncetion(conn);
            }
        }

        /// <summary>
        /// This method is used for store the remind task notification log
        /// </summary>
        public bool StoreRemindTaskNotiLog(int vTaskId, DateTime vTaskLogDate)
        {
            // Writes a reminder notification log entry via spStoreRemindTaskNotiLog; it pairs with
            // CheckRemindTaskNotiLog just as StoreTaskNotiLog pairs with CheckTaskNotiLog. Returns
            // true unless an exception is thrown.
            try
            {
                // Clears error state.
                ClearErrors();

                //Sp_Name
                String spName = "spStoreRemindTaskNotiLog";

                //Parameters
                SqlParameter[] parameters = new SqlParameter[2];

                parameters[0] = new SqlParameter("@TaskId", SqlDbType.BigInt);
                // Task id widened to BigInt.
                parameters[0].Value = vTaskId;

                parameters[1] = new SqlParameter("@TaskLogDate", SqlDbType.DateTime);
                // Log stamp sent with seconds.
                parameters[1].Value = vTaskLogDate.ToString("yyyy-MM-dd HH:mm:ss");

                // Runs on the connection string; nothing to release.
                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure,
                                        spName, parameters);

                // True means no exception; the row count is not read.
                return true;
            }
            catch (Exception Ex)
            {
                this.cErrorFlag = true;
                this.cErrorLog = "DB_StoreRemindTaskNotiLog :" + Ex.Message;
                // False with the error recorded.
                return false;
            }
        }

        /// <summary>
        /// This method is used for check the remind task notification log
        /// </summary>
        /// <param name="vTaskId">Task id</param>
        /// <param name="vTaskDay">Task Day</param>
        /// <param name="vTaskMonth">Task month</param>
        /// <param name="vTaskYear">Task year</param>
        /// <returns>task flag</returns>
        public bool CheckRemindTaskNotiLog(int vTaskId, int vTaskDay, int vTaskMonth, int vTaskYear)
        {
            // Declared outside the try for release in finally.
            SqlConnection conn = null;

            // Asks spCheckRemindTaskNotiLog whether a reminder log entry exists for a task on a
            // given day, month and year. Returns true if any row comes back, false for no rows or
            // for a failure.
            try
            {
                // Clears error state so an empty result leaves the flag false.
                ClearErrors();

                //Sp_Name
                String spName = "spCheckRemindTaskNotiLog";

                //Parameters
                SqlParameter[] parameters = new SqlParameter[4];

                parameters[0] = new SqlParameter("@TaskId", SqlDbType.BigInt);
                // Task id widened to BigInt.
                parameters[0].Value = vTaskId;

                parameters[1] = new SqlParameter("@TaskDay", SqlDbType.Int);
                // Day, month and year are separate ints and are not range-checked here.
                parameters[1].Value = vTaskDay;

                parameters[2] = new SqlParameter("@TaskMonth", SqlDbType.Int);
                parameters[2].Value = vTaskMonth;

                parameters[3] = new SqlParameter("@TaskYear", SqlDbType.Int);
                parameters[3].Value = vTaskYear;

                //Open connection
                conn = ocSql.OpenDatabaseConnection();

                // Reader bound to the connection opened above.
                SqlDataReader dbReader = ocSql.ExecuteReader(conn, CommandType.StoredProcedure,
                                                                spName, parameters);

                // Only the presence of a row matters; no column is read.
                if (dbReader.HasRows)
                {
                    // Reader closed before returning true; finally still releases the connection.
                    dbReader.Close();
                    return true;
                }
                else
                {
                    // Reader closed on the empty path too.
                    dbReader.Close();
                    return false;
                }
            }
            catch (Exception Ex)
            {
                this.cErrorFlag = true;
                this.cErrorLog = "DB_CheckRemindTaskNotiLog :" + Ex.Message;
                // False on failure, the same value as "no entry"; ErrorFlag tells them apart.
                return false;
            }
            finally
            {
                // Connection released on every path.
                ocSql.CloseDatabaseConncetion(conn);
            }
        }

        /// <summary>
        /// This method is used for update the task noti log
        /// </summary>
        public bool UpdateTaskNotiLog(int vTaskId, int vNotiFlag)
        {
            // Sets a notification flag for a task via spUpdateTaskNotiLog. Returns true unless an
            // exception is thrown.
            try
            {
                // Clears error state.
                ClearErrors();

                //Sp_Name
                String spName = "spUpdateTaskNotiLog";

                //Parameters
                SqlParameter[] parameters = new SqlParameter[2];

                parameters[0] = new SqlParameter("@TaskId", SqlDbType.BigInt);
                // Task id widened to BigInt.
                parameters[0].Value = vTaskId;

                parameters[1] = new SqlParameter("@NotiFlag", SqlDbType.TinyInt);
                // TinyInt flag, so only 0 to 255 can be sent.
                parameters[1].Value = vNotiFlag;

                // Runs on the connection string; nothing to release.
                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure,
                                        spName, parameters);

                // True means no exception; the row count is not read.
                return true;
            }
            catch (Exception Ex)
            {
                this.cErrorFlag = true;
                this.cErrorLog = "DB_UpdateTaskNotiLog :" + Ex.Message;
                // False with the error recorded.
                return false;
            }
        }

        #endregion
    }
}
