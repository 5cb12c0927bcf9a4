/*
 * Wraps a TaskDBHelper so task, reminder, event and guest data can be read and written through
 * calls that report failure by returning a value instead of throwing. Each public operation clears
 * the error state, forwards its arguments to one matching method on the helper, and checks the
 * result for that operation's failure value (false, 0, null, empty string or 1 Jan 1900). A
 * failure is rethrown as an exception carrying the helper's ErrorLog, then caught locally, so the
 * flag is raised, the message is prefixed with the method name, and the failure value is returned.
 * Callers read ErrorFlag and ErrorLog right after a call, because the next call clears them.
 */
using System;
using System.Data;

namespace TaskMaster
{
    /// <summary>
    /// One instance owns one helper and one error slot, so concurrent calls on the same instance
    /// overwrite each other's ErrorFlag and ErrorLog.
    /// </summary>
    public class TaskMgnt
    {
        /// <summary>
        /// Set to true only in a catch block; reset by ClearErrors at the start of every public
        /// call.
        /// </summary>
        private Boolean cErrorFlag;
        /// <summary>
        /// Holds "MethodName :" followed by the caught exception's message, for example
        /// "DeleteTaskMgnt :" plus the helper's ErrorLog text when the helper returned false.
        /// </summary>
        private String cErrorLog;
        /// <summary>
        /// Created once in the constructor and used by every method; its ErrorFlag and ErrorLog are
        /// read after each call to tell a real failure from an empty result.
        /// </summary>
        private TaskDBHelper ocTDH;

        /// <summary>
        /// Called first inside each public method's try block, so the error state shown afterwards
        /// describes only the latest call.
        /// </summary>
        public void ClearErrors()
        {
            cErrorFlag = false;
            cErrorLog = String.Empty;
        }

        /// <summary>
        /// The setters let a caller clear or change the error state directly; the methods here
        /// overwrite it on their next call anyway.
        /// </summary>
        public Boolean ErrorFlag { get { return cErrorFlag; } set { cErrorFlag = value; } }
        public String ErrorLog { get { return cErrorLog; } set { cErrorLog = value; } }

        /// <summary>
        /// Building the helper here means that if TaskDBHelper's constructor throws, the exception
        /// goes to whoever creates this object, since nothing here catches it.
        /// </summary>
        public TaskMgnt()
        {
            ocTDH = new TaskDBHelper();
        }

        /// <summary>
        /// Returns true only when the helper reports success; on false, the helper's ErrorLog
        /// becomes the message behind "StoreTaskMgnt :" in ErrorLog.
        /// </summary>
        public Boolean StoreTaskMgnt(String vTaskName, int vTaskPriority, DateTime vTaskDate, int vTaskCatId, String vNote,
                                     int vAssignToId, int vIsDone, int vUserId, int vEventId, DateTime vRemidMe, DateTime vTaskTime, DateTime vRemindDate)
        {
            Boolean lFunctReturn = false;
            try
            {
                ClearErrors();
                DateTime lCreatedOn;
                // The creation time is stamped here with local DateTime.Now rather than taken from
                // the caller, and it is not returned, so a caller that needs it must get it
                // another way.
                lCreatedOn = DateTime.Now;
                // The helper takes lCreatedOn between vUserId and vEventId, so the argument order
                // differs from this method's parameter list.
                lFunctReturn = ocTDH.StoreTaskMgnt(vTaskName, vTaskPriority, vTaskDate, vTaskCatId, vNote, vAssignToId, vIsDone, vUserId, lCreatedOn, vEventId, vRemidMe, vTaskTime, vRemindDate);
                // Turning the false result into an exception sends both failure paths, a false
                // return or an exception from the helper, through the same catch and the same log
                // prefix.
                if (lFunctReturn == false)
                {
                    throw new Exception(ocTDH.ErrorLog);
                };
                return true;

            }
            catch (Exception e)
            {
                // If the helper throws by itself, its exception message is logged instead of the
                // helper's ErrorLog.
                cErrorFlag = true;
                cErrorLog = "StoreTaskMgnt :" + e.Message;
                return false;
            }
        }  //StoreTaskMgnt              

        /// <summary>
        /// Looks up a task id by passing every field, plus vCreatedOn and vAccountId, to the helper
        /// and returns what it gives back.
        /// </summary>
        public int GetTaskMgntId(String vTaskName, int vTaskPriority, DateTime vTaskDate, int vTaskCatId, String vNote,
                                 int vAssignToId, int vIsDone, int vUserId, DateTime vCreatedOn, int vAccountId)
        {
            int lId = 0;
            try
            {
                ClearErrors();
                lId = ocTDH.GetTaskMgntId(vTaskName, vTaskPriority, vTaskDate, vTaskCatId, vNote, vAssignToId, vIsDone, vUserId, vCreatedOn, vAccountId);
                // Zero counts as failure even when the helper's flag is clear, so an id of 0 can
                // never come back as a success.
                if (lId == 0)
                {
                    throw new Exception(ocTDH.ErrorLog);
                }
                return lId;
            }
            catch (Exception e)
            {
                cErrorFlag = true;
                cErrorLog = "GetTaskMgntId :" + e.Message;
                return 0;
            }
        }  //GetTaskMgntId                    

        /// <summary>
        /// Passes the date range, status, search text and paging values through unchanged; vLimit
        /// and vPageNo are not checked here.
        /// </summary>
        public DataTable GetTaskDetails(DateTime vFromDate, DateTime vToDate, int vEventId, int vTStatus, String vTaskSearch, int vLimit, int vPageNo)
        {
            try
            {
                ClearErrors();
                DataTable ldt;

                ldt = ocTDH.GetTaskDetails(vFromDate, vToDate, vEventId, vTStatus, vTaskSearch, vLimit, vPageNo);
                // A null table counts as failure; an empty table with no rows is returned as a
                // normal result.
                if (ldt == null)
                {
                    throw new Exception(ocTDH.ErrorLog);
                }
                return ldt;
            }
            catch (Exception e)
            {
                cErrorFlag = true;
                cErrorLog = "GetTaskDetails :" + e.Message;
                // Callers have to check for null, or check ErrorFlag, before using the table.
                return null;
            }
        }  //GetTaskDetails

        /// <summary>
        /// The same as GetTaskDetails with an extra vUserId, which is passed to the helper between
        /// vTaskSearch and vLimit.
        /// </summary>
        public DataTable GetTaskDetailsUserId(DateTime vFromDate, DateTime vToDate, int vEventId, int vTStatus, String vTaskSearch, int vUserId, int vLimit, int vPageNo)
        {
            try
            {
                ClearErrors();
                DataTable ldt;

                ldt = ocTDH.GetTaskDetailsUserId(vFromDate, vToDate, vEventId, vTStatus, vTaskSearch, vUserId, vLimit, vPageNo);
                if (ldt == null)
                {
                    throw new Exception(ocTDH.ErrorLog);
                }
                return ldt;
            }
            catch (Exception e)
            {
                cErrorFlag = true;
                cErrorLog = "GetTaskDetailsUserId :" + e.Message;
                return null;
            }
        }  //GetTaskDetailsUserId

        /// <summary>
        /// Returns the helper's table for one task id within one event; no row with that id still
        /// gives a non-null table if the helper returns one.
        /// </summary>
        public DataTable GetTaskdetailsByID(Int32 vTaskId, int vEventId)
        {
            try
            {
                ClearErrors();
                DataTable ldt;

                ldt = ocTDH.GetTaskdetailsByID(vTaskId, vEventId);
                if (ldt == null)
                {
                    throw new Exception(ocTDH.ErrorLog);
                }
                return ldt;
            }
            catch (Exception e)
            {
                cErrorFlag = true;
                cErrorLog = "GetTaskdetailsByID :" + e.Message;
                return null;
            }
        } //GetTaskdetailsByID


        /// <summary>
        /// Takes no arguments; the only failure signal is a null table from the helper.
        /// </summary>
        public DataTable GetCategoryMaster()
        {
            try
            {
                ClearErrors();
                DataTable ldt;

                ldt = ocTDH.GetCategoryMaster();
                if (ldt == null)
                {
                    throw new Exception(ocTDH.ErrorLog);
                }
                return ldt;
            }
            catch (Exception e)
            {
                cErrorFlag = true;
                cErrorLog = "GetCategoryMaster :" + e.Message;
                return null;
            }
        } //GetCategoryMaster

        /// <summary>
        /// Forwards the partial guest name as given; any wildcard handling is left to the helper.
        /// </summary>
        public DataTable GetGuestLike(String vGuestName, int vEventId)
        {
            try
            {
                ClearErrors();
                DataTable ldt;

                ldt = ocTDH.GetGuestLike(vGuestName, vEventId);
                if (ldt == null)
                {
                    throw new Exception(ocTDH.ErrorLog);
                }
                return ldt;
            }
            catch (Exception e)
            {
                cErrorFlag = true;
                cErrorLog = "GetGuestLike :" + e.Message;
                return null;
            }
        } //GetGuestLike

        /// <summary>
        /// The result is 1 Jan 1900 both on failure and when the helper returns that date with its
        /// flag clear; only ErrorFlag tells the two apart.
        /// </summary>
        public DateTime GetTaskDate(int vTaskId)
        {
            // Set before the try block so the catch can return it: if the helper throws, it is
            // still 1 Jan 1900.
            DateTime ldt = new DateTime(1900, 1, 1);

            try
            {
                ClearErrors();

                ldt = ocTDH.GetTaskDate(vTaskId);
                // As in GetWeddingDate, 1900-01-01 is a failure only when the helper's flag is set.
                if (ldt.ToString("yyyy-MM-dd") == "1900-01-01")
                {
                    if (ocTDH.ErrorFlag)
                    {
                        throw new Exception(ocTDH.ErrorLog);
                    }
                }
                return ldt;
            }

            catch (Exception e)
            {
                cErrorFlag = true;
                cErrorLog = "GetTaskDate :" + e.Message;
                // This can only be 1 Jan 1900, because the throw above happens only when ldt
                // already has that date.
                return ldt;
            }
        }//GetTaskDate        

        /// <summary>
        /// Uses the same sentinel scheme as GetTaskDate: 1 Jan 1900 is returned on failure, and
        /// also as a plain value when the helper's flag is not set.
        /// </summary>
        public DateTime GetWeddingDate(int vEventId)
        {
            DateTime ldt = new DateTime(1900, 1, 1);

            try
            {
                ClearErrors();

                ldt = ocTDH.GetWeddingDate(vEventId);
                // Comparing the date part as text ignores the time; it passes only when the day is
                // 1900-01-01 and the helper has set its flag.
                if (ldt.ToString("yyyy-MM-dd") == "1900-01-01")
                {
                    if (ocTDH.ErrorFlag)
                    {
                        throw new Exception(ocTDH.ErrorLog);
                    }
                }
                return ldt;
            }

            catch (Exception e)
            {
                cErrorFlag = true;
                cErrorLog = "GetWeddingDate :" + e.Message;
                return ldt;
            }
        }//GetWeddingDate        



        /// <summary>
        /// Takes the same fields as StoreTaskMgnt plus vTaskId and vDefaultEntry, with vUpdatedBy
        /// in place of the user id; the helper's false return is the only failure signal.
        /// </summary>
        public Boolean UpdateTaskMgnt(int vTaskId, String vTaskName, int vTaskPriority, DateTime vTaskDate, int vTaskCatId, String vNote,
                                     int vAssignToId, int vIsDone, int vUpdatedBy, int vEventId, DateTime vRemidMe, DateTime vTaskTime, DateTime vRemindDate, Int32 vDefaultEntry)
        {
            Boolean lFunctReturn = false;
            try
            {
                ClearErrors();
                DateTime lUpdatedOn;
                // The update time is stamped here with local DateTime.Now and passed to the helper
                // just after vUpdatedBy.
                lUpdatedOn = DateTime.Now;
                lFunctReturn = ocTDH.UpdateTaskMgnt(vTaskId, vTaskName, vTaskPriority, vTaskDate, vTaskCatId, vNote, vAssignToId, vIsDone, vUpdatedBy, lUpdatedOn, vEventId, vRemidMe, vTaskTime, vRemindDate, vDefaultEntry);
                if (lFunctReturn == false)
                {
                    throw new Exception(ocTDH.ErrorLog);
                };
                return true;

            }
            catch (Exception e)
            {
                cErrorFlag = true;
                cErrorLog = "UpdateTaskMgnt :" + e.Message;
                return false;
            }

        }  //UpdateTaskMgnt              

        /// <summary>
        /// Passes both the task id and the event id, so the helper can limit the delete to that
        /// event; false from the helper becomes a logged failure.
        /// </summary>
        public Boolean DeleteTaskMgnt(int vTaskId, int vEventId)
        {
            try
            {
                ClearErrors();
                Boolean lFunctReturn = false;



                lFunctReturn = ocTDH.DeleteTaskMgnt(vTaskId, vEventId);
                if (lFunctReturn == false)
                {
                    throw new Exception(ocTDH.ErrorLog);
                }
                return true;

            }
            catch (Exception e)
            {
                cErrorFlag = true;
                cErrorLog = "DeleteTaskMgnt :" + e.Message;
                return false;
            }
        }  //DeleteTaskMgnt             

        /// <summary>
        /// vStatus is forwarded as an int without a range check; any value the helper takes is
        /// stored as the new done state.
        /// </summary>
        public Boolean UpdateIsDoneStatus(int vTaskId, int vStatus, int vEventId)
        {
            try
            {
                ClearErrors();
                Boolean lFunctReturn = false;

                lFunctReturn = ocTDH.UpdateIsDoneStatus(vTaskId, vStatus, vEventId);
                if (lFunctReturn == false)
                {
                    throw new Exception(ocTDH.ErrorLog);
                }
                return true;

            }
            catch (Exception e)
            {
                cErrorFlag = true;
                cErrorLog = "UpdateIsDoneStatus :" + e.Message;
                return false;
            }

        }  //UpdateIsDoneStatus   


        /// <summary>
        /// Returns the helper's table for the event and user; any row limit or ordering is applied
        /// by the helper, not here.
        /// </summary>
        public DataTable GetTop5PenddingTask(int vEventId, int vUserId)
        {
            try
            {
                ClearErrors();
                DataTable ldt;
                ldt = ocTDH.GetTop5PenddingTask(vEventId, vUserId);
                if (ldt == null)
                {
                    throw new Exception(ocTDH.ErrorLog);
                }
                return ldt;
            }
            catch (Exception e)
            {
                cErrorFlag = true;
                cErrorLog = "GetTop5PenddingTask :" + e.Message;
                return null;
            }
        } //GetTop5PenddingTask    

        /// <summary>
        /// vTStatus is passed through unchanged, so its meaning, including any "all" value, is set
        /// by the helper.
        /// </summary>
        public DataTable GetUserTask(int vUserId, int vEventId, int vTStatus)
        {
            try
            {
                ClearErrors();
                DataTable ldt;
                ldt = ocTDH.GetUserTask(vUserId, vEventId, vTStatus);
                if (ldt == null)
                {
                    throw new Exception(ocTDH.ErrorLog);
                }
                return ldt;
            }
            catch (Exception e)
            {
                cErrorFlag = true;
                cErrorLog = "GetUserTask :" + e.Message;
                return null;
            }
        } //GetUserTask

        /// <summary>
        /// Unlike GetTaskDetails, this variant has no search text and no paging, only the date
        /// range, status and user.
        /// </summary>
        public DataTable GetTaskDetailsUser(DateTime vFromDate, DateTime vToDate, int vEventId, int vTStatus, int vUserId)
        {
            try
            {
                ClearErrors();
                DataTable ldt;

                ldt = ocTDH.GetTaskDetailsUser(vFromDate, vToDate, vEventId, vTStatus, vUserId);
                if (ldt == null)
                {
                    throw new Exception(ocTDH.ErrorLog);
                }
                return ldt;
            }
            catch (Exception e)
            {
                cErrorFlag = true;
                cErrorLog = "GetTaskDetailsUser :" + e.Message;
                return null;
            }
        }  //GetTaskDetailsUser

        /// <summary>
        /// Returns the helper's table for the whole event with no filter; the only failure signal
        /// is null.
        /// </summary>
        public DataTable GetAllTaskDetails(int vEventId)
        {
            try
            {
                ClearErrors();
                DataTable ldt;

                ldt = ocTDH.GetAllTaskDetails(vEventId);
                if (ldt == null)
                {
                    throw new Exception(ocTDH.ErrorLog);
                }
                return ldt;
            }
            catch (Exception e)
            {
                cErrorFlag = true;
                cErrorLog = "GetAllTaskDetails :" + e.Message;
                return null;
            }
        }  //GetAllTaskDetails

        /// <summary>
        /// The event-wide list limited to one user; null means failure and sets ErrorFlag.
        /// </summary>
        public DataTable GetAllTaskDetailsUser(int vEventId, int vUserId)
        {
            try
            {
                ClearErrors();
                DataTable ldt;

                ldt = ocTDH.GetAllTaskDetailsUser(vEventId, vUserId);
                if (ldt == null)
                {
                    throw new Exception(ocTDH.ErrorLog);
                }
                return ldt;
            }
            catch (Exception e)
            {
                cErrorFlag = true;
                cErrorLog = "GetAllTaskDetailsUser :" + e.Message;
                return null;
            }
        }  //GetAllTaskDetailsUser


        /// <summary>
        /// The status filter is forwarded to the helper with no date arguments at all.
        /// </summary>
        public DataTable GetTaskWithoutDate(int vEventId, int vTStatus)
        {
            try
            {
                ClearErrors();
                DataTable ldt;

                ldt = ocTDH.GetTaskWithoutDate(vEventId, vTStatus);
                if (ldt == null)
                {
                    throw new Exception(ocTDH.ErrorLog);
                }
                return ldt;
            }
            catch (Exception e)
            {
                cErrorFlag = true;
                cErrorLog = "GetTaskWithoutDate :" + e.Message;
                return null;
            }
        }  //GetTaskWithoutDate

        /// <summary>
        /// Same shape as GetTop5PenddingTask; it calls the helper's no-date query instead.
        /// </summary>
        public DataTable GetTop5PenddingTaskNoDate(int vEventId, int vUserId)
        {
            try
            {
                ClearErrors();
                DataTable ldt;
                ldt = ocTDH.GetTop5PenddingTaskNoDate(vEventId, vUserId);
                if (ldt == null)
                {
                    throw new Exception(ocTDH.ErrorLog);
                }
                return ldt;
            }
            catch (Exception e)
            {
                cErrorFlag = true;
                cErrorLog = "GetTop5PenddingTaskNoDate :" + e.Message;
                return null;
            }
        } //GetTop5PenddingTaskNoDate    

        /// <summary>
        /// Returns the helper's count or status value; 0 is a failure only when the helper's own
        /// flag is set.
        /// </summary>
        public int CheckUserTaskNoti(int vUserId)
        {
            try
            {
                ClearErrors();
                int lstatus;
                lstatus = ocTDH.CheckUserTaskNoti(vUserId);
                // A 0 result with a clear helper flag is returned as a normal value, so ErrorFlag
                // here stays false.
                if (lstatus == 0)
                {
                    if (ocTDH.ErrorFlag)
                    {
                        throw new Exception(ocTDH.ErrorLog);
                    }
                }
                return lstatus;
            }
            catch (Exception e)
            {
                cErrorFlag = true;
                cErrorLog = "CheckUserTaskNoti :" + e.Message;
                return 0;
            }
        }  //CheckUserTaskNoti

        /// <summary>
        /// The result is string.Empty both on failure and when the helper legitimately returns an
        /// empty name.
        /// </summary>
        public String GetEventName(int vEventId)
        {
            try
            {
                ClearErrors();
                String vEventName;
                vEventName = ocTDH.GetEventName(vEventId);

                // An empty name is treated as a failure only if the helper also raised its flag;
                // otherwise the empty string is passed back as is.
                if (vEventName == string.Empty)
                {
                    if (ocTDH.ErrorFlag)
                    {
                        throw new Exception(ocTDH.ErrorLog);
                    }
                }
                return vEventName;
            }
            catch (Exception e)
            {
                cErrorFlag = true;
                // The log prefix here is "DB_GetEventName :", not the method's own name.
                cErrorLog = "DB_GetEventName :" + e.Message;
                return string.Empty;
            }

        } //GetEventName

        /// <summary>
        /// A null table from the helper is always treated as failure, without looking at the
        /// helper's flag.
        /// </summary>
        public DataTable GetEventUserName(int vUserId, int vEventId)
        {
            try
            {
                ClearErrors();
                DataTable ldt;

                ldt = ocTDH.GetEventUserName(vUserId, vEventId);
                if (ldt == null)
                {
                    throw new Exception(ocTDH.ErrorLog);
                }
                return ldt;
            }
            catch (Exception e)
            {
                cErrorFlag = true;
                cErrorLog = "GetEventUserName :" + e.Message;
                return null;
            }
        } //GetEventUserName

        /// <summary>
        /// Unlike most table getters, null here is a failure only when the helper's flag is set.
        /// </summary>
        public DataTable GetGuestIdAndType(int vUserEventsId)
        {
            try
            {
                ClearErrors();
                DataTable ldt;
                ldt = ocTDH.GetGuestIdAndType(vUserEventsId);
                // If the helper returns null with its flag clear, nothing is thrown, ErrorFlag
                // stays false, and null is returned below.
                if (ldt == null)
                {
                    if (ocTDH.ErrorFlag)
                    {
                        throw new Exception(ocTDH.ErrorLog);
                    }
                }
                // This can be null even on success, so callers need to check for null as well as
                // ErrorFlag.
                return ldt;
            }
            catch (Exception e)
            {
                cErrorFlag = true;
                cErrorLog = "GetGuestIdAndType: " + e.Message;
                return null;
            }
        } //GetGuestIdAndType

        /// <summary>
        /// The user id is a string here, unlike the int ids used elsewhere in this class, and is
        /// forwarded unchanged.
        /// </summary>
        public DataTable GetUserToken(String vUserId)
        {
            try
            {
                ClearErrors();
                DataTable ldt;

                ldt = ocTDH.GetUserToken(vUserId);
                if (ldt == null)
                {
                    throw new Exception(ocTDH.ErrorLog);
                }
                return ldt;
            }
            catch (Exception e)
            {
                cErrorFlag = true;
                cErrorLog = "GetUserToken :" + e.Message;
                return null;
            }
        } //GetUserToken

        /// <summary>
        /// Returns the helper's table for the event; null means failure and is logged under
        /// "GetEventHost :".
        /// </summary>
        public DataTable GetEventHost(int vEventId)
        {
            try
            {
                ClearErrors();
                DataTable ldt;

                ldt = ocTDH.GetEventHost(vEventId);
                if (ldt == null)
                {
                    throw new Exception(ocTDH.ErrorLog);
                }
                return ldt;
            }
            catch (Exception e)
            {
                cErrorFlag = true;
                cErrorLog = "GetEventHost :" + e.Message;
                return null;
            }
        } //GetEventHost

        /// <summary>
        /// Calls a different helper query from GetEventOnDateAllTask with the same arguments; the
        /// wrapping and failure rules are the same.
        /// </summary>
        public DataTable GetEventOnDateAllTask_New(DateTime vSelDate, Int32 vEventId)
        {
            try
            {
                ClearErrors();

                DataTable ldt;
                ldt = ocTDH.GetEventOnDateAllTask_New(vSelDate, vEventId);

                if (ldt == null)
                {
                    throw new Exception(ocTDH.ErrorLog);
                }
                return ldt;
            }
            catch (Exception e)
            {
                cErrorFlag = true;
                cErrorLog = "GetEventOnDateAllTask_New :" + e.Message;
                return null;
            }

        } //GetEventOnDateAllTask_New
        /// <summary>
        /// Forwards the selected date with its time part still in place; how the date is matched is
        /// up to the helper.
        /// </summary>
        public DataTable GetEventOnDateAllTask(DateTime vSelDate, Int32 vEventId)
        {
            try
            {
                ClearErrors();

                DataTable ldt;
                ldt = ocTDH.GetEventOnDateAllTask(vSelDate, vEventId);

                if (ldt == null)
                {
                    throw new Exception(ocTDH.ErrorLog);
                }
                return ldt;
            }
            catch (Exception e)
            {
                cErrorFlag = true;
                cErrorLog = "GetEventOnDateAllTask :" + e.Message;
                return null;
            }

        } //GetEventOnDateAllTask

        /// <summary>
        /// Forwards the selected date to the helper's reminder-date query; a null result means
        /// failure.
        /// </summary>
        public DataTable GetEventOnRemindDateTask(DateTime vSelDate, Int32 vEventId)
        {
            try
            {
                ClearErrors();

                DataTable ldt;
                ldt = ocTDH.GetEventOnRemindDateTask(vSelDate, vEventId);

                if (ldt == null)
                {
                    throw new Exception(ocTDH.ErrorLog);
                }
                return ldt;
            }
            catch (Exception e)
            {
                cErrorFlag = true;
                cErrorLog = "GetEventOnRemindDateTask :" + e.Message;
                return null;
            }

        } //GetEventOnRemindDateTask


        /// <summary>
        /// Records a notification entry for the task at the given log date; returns true only when
        /// the helper does.
        /// </summary>
        public Boolean StoreTaskNotiLog(int vTaskId, DateTime vTaskLogDate)
        {

            try
            {
                ClearErrors();
                Boolean lFunctReturn = false;
                lFunctReturn = ocTDH.StoreTaskNotiLog(vTaskId, vTaskLogDate);
                if (lFunctReturn == false)
                {
                    throw new Exception(ocTDH.ErrorLog);
                };
                return true;

            }
            catch (Exception e)
            {
                cErrorFlag = true;
                cErrorLog = "StoreTaskNotiLog :" + e.Message;
                return false;
            }

        }  //StoreTaskNotiLog    

        /// <summary>
        /// Takes day, month and year as separate ints, while StoreTaskNotiLog takes a DateTime, so
        /// callers split the date before checking.
        /// </summary>
        public Boolean CheckTaskNotiLog(int vTaskId, int vTaskDay, int vTaskMonth, int vTaskYear)
        {
            try
            {
                ClearErrors();
                Boolean lstatus;
                lstatus = ocTDH.CheckTaskNotiLog(vTaskId, vTaskDay, vTaskMonth, vTaskYear);
                // False can mean either no entry found or a failure; the helper's flag decides,
                // and only a failure sets ErrorFlag here.
                if (lstatus == false)
                {
                    if (ocTDH.ErrorFlag)
                    {
                        throw new Exception(ocTDH.ErrorLog);
                    }
                }
                return lstatus;
            }
            catch (Exception e)
            {
                cErrorFlag = true;
                cErrorLog = "CheckTaskNotiLog :" + e.Message;
                return false;
            }
        }  //CheckTaskNotiLog

        /// <summary>
        /// The paged, searchable form of GetTaskWithoutDate; vLimit and vPageNo reach the helper as
        /// given, including zero or negative values.
        /// </summary>
        public DataTable GetTaskWithoutDateWithLimit(int vEventId, int vTStatus, String vTaskSearch, int vLimit, int vPageNo)
        {
            try
            {
                ClearErrors();
                DataTable ldt;

                ldt = ocTDH.GetTaskWithoutDateWithLimit(vEventId, vTStatus, vTaskSearch, vLimit, vPageNo);
                if (ldt == null)
                {
                    throw new Exception(ocTDH.ErrorLog);
                }
                return ldt;
            }
            catch (Exception e)
            {
                cErrorFlag = true;
                cErrorLog = "GetTaskWithoutDateWithLimit :" + e.Message;
                return null;
            }
        }  //GetTaskWithoutDateWithLimit

        /// <summary>
        /// Same parameters as GetTaskWithoutDateWithLimit, routed to the helper's dated query.
        /// </summary>
        public DataTable GetTaskDateWithLimit(int vEventId, int vTStatus, String vTaskSearch, int vLimit, int vPageNo)
        {
            try
            {
                ClearErrors();
                DataTable ldt;

                ldt = ocTDH.GetTaskDateWithLimit(vEventId, vTStatus, vTaskSearch, vLimit, vPageNo);
                if (ldt == null)
                {
                    throw new Exception(ocTDH.ErrorLog);
                }
                return ldt;
            }
            catch (Exception e)
            {
                cErrorFlag = true;
                cErrorLog = "GetTaskDateWithLimit :" + e.Message;
                return null;
            }
        }  //GetTaskDateWithLimit 

        /// <summary>
        /// The per-user form of GetTaskWithoutDateWithLimit; vUserId comes last, both here and in
        /// the helper call.
        /// </summary>
        public DataTable GetUserTaskWithoutDateWithLimit(int vEventId, int vTStatus, String vTaskSearch, int vLimit, int vPageNo, int vUserId)
        {
            try
            {
                ClearErrors();
                DataTable ldt;

                ldt = ocTDH.GetUserTaskWithoutDateWithLimit(vEventId, vTStatus, vTaskSearch, vLimit, vPageNo, vUserId);
                if (ldt == null)
                {
                    throw new Exception(ocTDH.ErrorLog);
                }
                return ldt;
            }
            catch (Exception e)
            {
                cErrorFlag = true;
                cErrorLog = "GetUserTaskWithoutDateWithLimit :" + e.Message;
                return null;
            }
        }  //GetUserTaskWithoutDateWithLimit

        /// <summary>
        /// The per-user form of GetTaskDateWithLimit, with the same parameter order as its no-date
        /// twin.
        /// </summary>
        public DataTable GetUserTaskDateWithLimit(int vEventId, int vTStatus, String vTaskSearch, int vLimit, int vPageNo, int vUserId)
        {
            try
            {
                ClearErrors();
                DataTable ldt;

                ldt = ocTDH.GetUserTaskDateWithLimit(vEventId, vTStatus, vTaskSearch, vLimit, vPageNo, vUserId);
                if (ldt == null)
                {
                    throw new Exception(ocTDH.ErrorLog);
                }
                return ldt;
            }
            catch (Exception e)
            {
                cErrorFlag = true;
                cErrorLog = "GetUserTaskDateWithLimit :" + e.Message;
                return null;
            }
        }  //GetUserTaskDateWithLimit 


        /// <summary>
        /// Follows the 1 Jan 1900 sentinel rule of GetWeddingDate; a helper exception leaves that
        /// date as the return value.
        /// </summary>
        public DateTime GetTopEventDate(int vEventId)
        {
            DateTime ldt = new DateTime(1900, 1, 1);

            try
            {
                ClearErrors();

                ldt = ocTDH.GetTopEventDate(vEventId);

                // Only the date part is compared, so a 1900-01-01 value with any time is checked
                // against the helper's flag.
                if (ldt.ToString("yyyy-MM-dd") == "1900-01-01")
                {
                    if (ocTDH.ErrorFlag)
                    {
                        throw new Exception(ocTDH.ErrorLog);
                    }
                }
                return ldt;
            }

            catch (Exception e)
            {
                cErrorFlag = true;
                cErrorLog = "GetTopEventDate :" + e.Message;
                return ldt;
            }
        }//GetTopEventDate   

        /// <summary>
        /// Returns the helper's table for the event; an empty table is success and null is failure.
        /// </summary>
        public DataTable GetTaskFromToDate(int vEventId)
        {
            try
            {
                ClearErrors();
                DataTable ldt;

                ldt = ocTDH.GetTaskFromToDate(vEventId);
                if (ldt == null)
                {
                    throw new Exception(ocTDH.ErrorLog);
                }
                return ldt;
            }
            catch (Exception e)
            {
                cErrorFlag = true;
                cErrorLog = "GetTaskFromToDate :" + e.Message;
                return null;
            }
        } //GetTaskFromToDate  

        /// <summary>
        /// The dated form of the top-five pending lists; it has the same arguments and failure
        /// rules as GetTop5PenddingTaskWODate.
        /// </summary>
        public DataTable GetTop5PenddingTaskWithDate(int vEventId, int vUserId)
        {
            try
            {
                ClearErrors();
                DataTable ldt;
                ldt = ocTDH.GetTop5PenddingTaskWithDate(vEventId, vUserId);
                if (ldt == null)
                {
                    throw new Exception(ocTDH.ErrorLog);
                }
                return ldt;
            }
            catch (Exception e)
            {
                cErrorFlag = true;
                cErrorLog = "GetTop5PenddingTaskWithDate :" + e.Message;
                return null;
            }
        } //GetTop5PenddingTaskWithDate 

        /// <summary>
        /// The no-date form of GetTop5PenddingTaskWithDate; a null table is logged and returned as
        /// null.
        /// </summary>
        public DataTable GetTop5PenddingTaskWODate(int vEventId, int vUserId)
        {
            try
            {
                ClearErrors();
                DataTable ldt;
                ldt = ocTDH.GetTop5PenddingTaskWODate(vEventId, vUserId);
                if (ldt == null)
                {
                    throw new Exception(ocTDH.ErrorLog);
                }
                return ldt;
            }
            catch (Exception e)
            {
                cErrorFlag = true;
                cErrorLog = "GetTop5PenddingTaskWODate :" + e.Message;
                return null;
            }
        } //GetTop5PenddingTaskWODate 

        /// <summary>
        /// Calls the helper's user-input pending query for dated items; the wrapping rules are
        /// those of the other table getters.
        /// </summary>
        public DataTable GetTop5PenndingUserInputWithDate(int vEventId, int vUserId)
        {
            try
            {
                ClearErrors();
                DataTable ldt;
                ldt = ocTDH.GetTop5PenndingUserInputWithDate(vEventId, vUserId);
                if (ldt == null)
                {
                    throw new Exception(ocTDH.ErrorLog);
                }
                return ldt;
            }
            catch (Exception e)
            {
                cErrorFlag = true;
                cErrorLog = "GetTop5PenndingUserInputWithDate :" + e.Message;
                return null;
            }
        } //GetTop5PenndingUserInputWithDate

        /// <summary>
        /// The no-date form of GetTop5PenndingUserInputWithDate, with the same arguments and
        /// failure rules.
        /// </summary>
        public DataTable GetTop5PenndingUserInputWODate(int vEventId, int vUserId)
        {
            try
            {
                ClearErrors();
                DataTable ldt;
                ldt = ocTDH.GetTop5PenndingUserInputWODate(vEventId, vUserId);
                if (ldt == null)
                {
                    throw new Exception(ocTDH.ErrorLog);
                }
                return ldt;
            }
            catch (Exception e)
            {
                cErrorFlag = true;
                cErrorLog = "GetTop5PenndingUserInputWODate :" + e.Message;
                return null;
            }
        } //GetTop5PenndingUserInputWODate 

        /// <summary>
        /// The reminder form of StoreTaskNotiLog, kept apart from the task-date log; a false result
        /// from the helper becomes a logged failure.
        /// </summary>
        public Boolean StoreRemindTaskNotiLog(int vTaskId, DateTime vTaskLogDate)
        {

            try
            {
                ClearErrors();
                Boolean lFunctReturn = false;
                lFunctReturn = ocTDH.StoreRemindTaskNotiLog(vTaskId, vTaskLogDate);
                if (lFunctReturn == false)
                {
                    throw new Exception(ocTDH.ErrorLog);
                };
                return true;

            }
            catch (Exception e)
            {
                cErrorFlag = true;
                cErrorLog = "StoreRemindTaskNotiLog :" + e.Message;
                return false;
            }

        }  //StoreRemindTaskNotiLog

        /// <summary>
        /// The reminder form of CheckTaskNotiLog: false covers both no entry found and failure, and
        /// only the helper's flag marks it as a failure.
        /// </summary>
        public Boolean CheckRemindTaskNotiLog(int vTaskId, int vTaskDay, int vTaskMonth, int vTaskYear)
        {
            try
            {
                ClearErrors();
                Boolean lstatus;
                lstatus = ocTDH.CheckRemindTaskNotiLog(vTaskId, vTaskDay, vTaskMonth, vTaskYear);
                // Nothing is logged when the helper returns false with its flag clear, so a
                // missing reminder entry leaves ErrorFlag false.
                if (lstatus == false)
                {
                    if (ocTDH.ErrorFlag)
                    {
                        throw new Exception(ocTDH.ErrorLog);
                    }
                }
                return lstatus;
            }
            catch (Exception e)
            {
                cErrorFlag = true;
                cErrorLog = "CheckRemindTaskNotiLog :" + e.Message;
                return false;
            }
        }  //CheckRemindTaskNotiLog

        /// <summary>
        /// Forwards vNotiFlag to the helper unchecked; the helper's false return is the only
        /// failure signal.
        /// </summary>
        public Boolean UpdateTaskNotiLog(int vTaskId, int vNotiFlag)
        {

            try
            {
                ClearErrors();
                Boolean lFunctReturn = false;
                lFunctReturn = ocTDH.UpdateTaskNotiLog(vTaskId, vNotiFlag);
                if (lFunctReturn == false)
                {
                    throw new Exception(ocTDH.ErrorLog);
                };
                return true;

            }
            catch (Exception e)
            {
                cErrorFlag = true;
                cErrorLog = "UpdateTaskNotiLog :" + e.Message;
                return false;
            }

        }  //UpdateTaskNotiLog
    }
}
