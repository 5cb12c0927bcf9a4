/*
 * Turns rows from the ocTask, OcGst and ocGuest data objects into JSON strings for task screens:
 * task lists for a two-month window, single-task details, categories, guest name search, a
 * twelve-month calendar of period pairs, and task create, update, delete and done-status changes.
 * Each public method calls ClearErrors first, then calls the data layer. A null table, a false
 * result, or a sentinel value with the matching ErrorFlag set is turned into an exception carrying
 * that object's ErrorLog. Results are built as dictionaries and lists and serialized through
 * giveJson. On failure the catch sets cErrorFlag and a method-prefixed cErrorLog, then returns an
 * empty string, the error text, or a {"Success":"0","Data":message} object, depending on the
 * method. Store and update validate date and time pairs, write the task, then may send a push
 * message to the assignee.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.SqlClient;
using System.Data.Odbc;
using Jayrock.Json;
using Jayrock.Json.Conversion;
using ErrorHandler;
using Guest;

namespace TaskMaster
{
    public partial class TaskMgntXML
    {
        /// <summary>
        /// Fetches tasks for the span from the first day of the from-month to the last day of the
        /// to-month. The data layer applies the event, status, search, limit and page filters; this
        /// method only splits the returned rows by month. The result is
        /// {"Month1":[...],"Month2":[...]}. On failure it returns an empty string with cErrorLog
        /// set, so callers must check the error flag to tell failure from a blank result.
        /// </summary>
        public string GetTaskDetails(int vFromMonth, int vToMonth, int vFromYear, int vToYear,
            int vEventId, int vTStatus, String vTaskSearch,int vLimit, int vPageNo)
        {
            try
            {
                ClearErrors();
                // Example: from-month 3 and to-month 4 of the same year give a span from day 1 of
                // month 3 to day 30 of month 4. An out-of-range month or year makes the DateTime
                // constructor throw, and the catch below handles it.
                DateTime vFrom = new DateTime(vFromYear, vFromMonth, 1);
                // DaysInMonth follows leap years, so a to-month of 2 ends on day 28 or 29 as the
                // calendar requires.
                int vDayCount = DateTime.DaysInMonth(vToYear, vToMonth);
                DateTime vTo = new DateTime(vToYear, vToMonth, vDayCount);

                DataTable dt = ocTask.GetTaskDetails(vFrom.Date, vTo.Date, vEventId, vTStatus, vTaskSearch,vLimit, vPageNo);
                if (dt == null)
                {
                    throw new Exception(ocTask.ErrorLog);
                }

                // Ends the first bucket on the last day of the from-month. When the from-month and
                // to-month are the same, both Select filters cover the same span, so the same rows
                // appear in Month1 and in Month2.
                int day = DateTime.DaysInMonth(vFrom.Year, vFrom.Month);
                DateTime flastDay = new DateTime(vFrom.Year, vFrom.Month, day);

                DataRow[] foundRow;
                // Select filters the table already in memory, so this makes no second database
                // call. Both bounds are inclusive, and the bounds are inserted as text through
                // DateTime's default string form.
                foundRow = dt.Select("TaskDate>='" + vFrom + "' AND TaskDate<='" + flastDay + "'");

                List<Dictionary<string, string>> Month1 = new List<Dictionary<string, string>>();
                // An empty match leaves Month1 as an empty list, which serializes as [] rather
                // than being left out of the result.
                if (foundRow.Length > 0)
                {
                    foreach (DataRow r in foundRow)
                    {
                        Dictionary<string, string> dictRow = new Dictionary<string, string>();
                        dictRow.Add("TaskId", Convert.ToString(r["TaskId"]));
                        dictRow.Add("TaskName", Convert.ToString(r["TaskName"]));
                        // Shows only the day and the abbreviated month name, for example "05-Mar",
                        // so the client cannot read the year from this field.
                        dictRow.Add("TaskDate", Convert.ToDateTime(r["TaskDate"]).ToString("dd-MMM"));
                        dictRow.Add("IsDone", Convert.ToString(r["IsDone"]));

                        DateTime vTaskDate = Convert.ToDateTime(r["TaskDate"]);
                        // Convert.ToInt32 throws on DBNull, so a row with a null IsDone sends the
                        // whole call into the catch and produces an empty string.
                        int vStatus = Convert.ToInt32(r["IsDone"]);

                        // RedFlag is "1" only when the task is not done (IsDone 0) and its date is
                        // before today. A task that is done, or that is due today or later, gets
                        // "0". Example: an undone task dated yesterday gets "1", and the same task
                        // marked done gets "0".
                        if (vStatus == 0)
                        {
                            if (vTaskDate.Date < DateTime.Now.Date)
                            {
                                dictRow.Add("RedFlag", "1");
                            }
                            else
                            {
                                dictRow.Add("RedFlag", "0");
                            }
                        }
                        else
                        {
                            dictRow.Add("RedFlag", "0");
                        }
                        Month1.Add(dictRow);
                    }
                }

                // Starts the second bucket on day 1 of the to-month and runs to vTo, the last day
                // of that month.
                DateTime NextDate = new DateTime(vTo.Year, vTo.Month, 1);
                DataRow[] foundRowTo;
                foundRowTo = dt.Select("TaskDate>='" + NextDate + "' AND TaskDate<='" + vTo + "'");

                List<Dictionary<string, string>> Month2 = new List<Dictionary<string, string>>();
                if (foundRowTo.Length > 0)
                {
                    // Builds each row with the same keys and the same RedFlag rule as Month1, so
                    // clients can read both arrays with one parser.
                    foreach (DataRow r in foundRowTo)
                    {
                        Dictionary<string, string> dictRow = new Dictionary<string, string>();
                        dictRow.Add("TaskId", Convert.ToString(r["TaskId"]));
                        dictRow.Add("TaskName", Convert.ToString(r["TaskName"]));
                        dictRow.Add("TaskDate", Convert.ToDateTime(r["TaskDate"]).ToString("dd-MMM"));
                        dictRow.Add("IsDone", Convert.ToString(r["IsDone"]));
                        DateTime vTaskDate = Convert.ToDateTime(r["TaskDate"]);
                        int vStatus = Convert.ToInt32(r["IsDone"]);

                        if (vStatus == 0)
                        {
                            if (vTaskDate.Date < DateTime.Now.Date)
                            {
                                dictRow.Add("RedFlag", "1");
                            }
                            else
                            {
                                dictRow.Add("RedFlag", "0");
                            }
                        }
                        else
                        {
                            dictRow.Add("RedFlag", "0");
                        }

                        Month2.Add(dictRow);
                    }
                }

                // Both keys are always present, even when one or both lists are empty.
                Dictionary<string, object> dictResult = new Dictionary<string, object>();
                dictResult.Add("Month1", Month1);
                dictResult.Add("Month2", Month2);

                return giveJson(dictResult);
            }
            catch (Exception ex)
            {
                // The error is kept on the instance, prefixed with the method name, and the caller
                // receives an empty string.
                cErrorFlag = true;
                cErrorLog = "GetTaskDetails :" + ex.Message;
                return String.Empty;
            }
        }

        /// <summary>
        /// Returns {"Tasks":[...]} with one object per row that the data layer returns for the task
        /// and event. Each value is a raw Convert.ToString, so date columns appear in the default
        /// DateTime string form and not in the dd-MMM form used by the list methods.
        /// </summary>
        public String GetTaskdetailsByID(int vTaskId, int vEventId)
        {
            try
            {
                ClearErrors();

                DataTable dt = ocTask.GetTaskdetailsByID(vTaskId, vEventId);
                if (dt == null)
                {
                    throw new Exception(ocTask.ErrorLog);
                }

                 List<Dictionary<string, string>> alist = new List<Dictionary<string, string>>();
                foreach (DataRow dr in dt.Rows)
                {
                 
                 Dictionary<string, string> dictRow = new Dictionary<string, string>();
                 dictRow.Add("TaskId", Convert.ToString(dr["TaskId"]));
                 dictRow.Add("TaskName", Convert.ToString(dr["TaskName"]));
                 dictRow.Add("TaskPriority", Convert.ToString(dr["TaskPriority"]));
                 // TaskDate, TaskTime and RemindDate are not reformatted here. Their text depends
                 // on the current culture's default DateTime format.
                 dictRow.Add("TaskDate", Convert.ToString(dr["TaskDate"]));
                 dictRow.Add("TaskCategoryId", Convert.ToString(dr["TaskCategoryId"]));
                 dictRow.Add("CategoryName", Convert.ToString(dr["CategoryName"]));
                 dictRow.Add("Note", Convert.ToString(dr["Note"]));
                 dictRow.Add("AssignToId", Convert.ToString(dr["AssignToId"]));
                 dictRow.Add("AssignToName", Convert.ToString(dr["AssignToName"]));
                 dictRow.Add("IsDone", Convert.ToString(dr["IsDone"]));
                 // The database column RemindMe is exposed under the key TaskReminder, so clients
                 // must read the key name and not the column name.
                 dictRow.Add("TaskReminder", Convert.ToString(dr["RemindMe"]));
                 dictRow.Add("TaskTime", Convert.ToString(dr["TaskTime"]));
                 dictRow.Add("RemindDate", Convert.ToString(dr["RemindDate"]));
                 alist.Add(dictRow);
                }
                Dictionary<string, object> dictResult = new Dictionary<string, object>();
                dictResult.Add("Tasks", alist);

                return giveJson(dictResult);
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "GetTaskdetailsByID :" + ex.Message;
                return String.Empty;
            }
        }

        /// <summary>
        /// Creates a task and, when CheckUserTaskNoti reports 1, pushes an alert to the assignee's
        /// device tokens. Success and failure both return a {"Success","Data"} JSON object.
        /// Validation failures return Success "0" with a message before anything is written.
        /// </summary>
        public String StoreTaskMgnt(String vTaskName, int vTaskPriority, DateTime vTaskDate, int vTaskCatId, String vNote,
                            int vAssignToId, int vIsDone, int vUserId, int vEventId,
                            DateTime vRemidMe, DateTime vTaskTime, DateTime vRemindDate)
        {
            try
            {
                ClearErrors();

                // A value of 1900-01-01 00:00:00 is treated as "not supplied". A task time given
                // without a task date is rejected. Example: a time with a 14:30 clock on the
                // sentinel day does not match the sentinel text, so a sentinel task date here
                // returns the "Please Enter Task Date" response.
                if (vTaskTime.ToString("yyyy-MM-dd HH:mm:ss") != "1900-01-01 00:00:00")
                {
                    if (vTaskDate.ToString("yyyy-MM-dd") == "1900-01-01")
                    {
                        Dictionary<string, string> dictNoTaskDate = new Dictionary<string, string>();
                        dictNoTaskDate.Add("Success", "0");
                        dictNoTaskDate.Add("Data", "Please Enter Task Date to Store Task Time");
                        return giveJson(dictNoTaskDate);
                    }
                }

                // Applies the same rule to reminders: a reminder time that is not the sentinel
                // needs a reminder date that is not the sentinel.
                if (vRemidMe.ToString("yyyy-MM-dd HH:mm:ss") != "1900-01-01 00:00:00")
                {
                    if (vRemindDate.ToString("yyyy-MM-dd") == "1900-01-01")
                    {
                        Dictionary<string, string> dictNoRemindDate = new Dictionary<string, string>();
                        dictNoRemindDate.Add("Success", "0");
                        dictNoRemindDate.Add("Data", "Please Enter Remind Date to Store Remind Time");
                        return giveJson(dictNoRemindDate);
                    }
                }

                // A sentinel event date counts as an error only when ocTask.ErrorFlag is also set.
                // A sentinel with the flag clear lets the store go ahead.
                DateTime vEventDate = ocTask.GetTopEventDate(vEventId);

                if (vEventDate.ToString("yyyy-MM-dd") == "1900-01-01")
                {
                    if (ocTask.ErrorFlag)
                    {
                        throw new Exception(ocTask.ErrorLog);
                    }
                }

                // Only when users assign the task to themselves is their id replaced by the value
                // OcGst.GetUserEventsIdForRole returns for that user and event. A result of 0
                // throws only if OcGst.ErrorFlag is set; otherwise 0 is passed on as the assignee.
                // Any other assignee id is passed through unchanged.
                if (vAssignToId == vUserId)
                {
                    vAssignToId = OcGst.GetUserEventsIdForRole(vUserId, vEventId);

                    if (vAssignToId == 0)
                    {
                        if (OcGst.ErrorFlag)
                        {
                            throw new Exception(OcGst.ErrorLog);
                        }
                    }
                }


                // The insert happens before any notification step. If a later lookup or push
                // throws, the task is already stored even though the response reports Success "0".
                bool vFlag = ocTask.StoreTaskMgnt(vTaskName, vTaskPriority, vTaskDate, vTaskCatId, vNote, vAssignToId, vIsDone, vUserId, vEventId,
                    vRemidMe, vTaskTime, vRemindDate);

                if (!vFlag)
                {
                    throw new Exception(ocTask.ErrorLog);
                }

                // Only 1 leads to a notification. A 0 is treated as an error only with ErrorFlag
                // set. Any other value skips the push block and still returns Success "1".
                int vNotiFlag = ocTask.CheckUserTaskNoti(vAssignToId);

                if (vNotiFlag == 0)
                {
                    if (ocTask.ErrorFlag)
                    {
                        throw new Exception(ocTask.ErrorLog);
                    }
                }

                if (vNotiFlag == 1)
                {
                    // An empty event name without an error flag is kept, and the message text then
                    // has a blank event name.
                    String vEventName = ocTask.GetEventName(vEventId);
                    if (vEventName == string.Empty)
                    {
                        if (ocTask.ErrorFlag)
                        {
                            throw new Exception(ocTask.ErrorLog);
                        }
                    }
                    // The loop keeps the values from the last host row. With no rows, vHostName
                    // stays empty and the message starts with "Task Alert!.  has assigned".
                    DataTable dtHo = ocTask.GetEventHost(vEventId);
                    if (dtHo == null)
                    {
                        throw new Exception(ocTask.ErrorLog);
                    }
                    int vHostId = 0;
                    String vHostName = String.Empty;
                    foreach (DataRow dr in dtHo.Rows)
                    {
                        vHostId = Convert.ToInt32(dr["UserId"]);
                        vHostName = Convert.ToString(dr["UserName"]);
                    }

                    // Tokens belong to users, and vAssignToId is the assignee's member id.
                    DataTable dtGuest = ocTask.GetGuestIdAndType(vAssignToId);
                    if (dtGuest == null)
                    {
                        throw new Exception(ocTask.ErrorLog);
                    }
                    // The last row's GuestId wins. With no rows it stays 0, and the token lookup
                    // is then made for "0".
                    int vNGuestId = 0;
                    foreach (DataRow dr in dtGuest.Rows)
                    {
                        vNGuestId = Convert.ToInt32(dr["GuestId"]);
                    }

                    DataTable dtToken = ocTask.GetUserToken(Convert.ToString(vNGuestId));
                    if (dtToken == null)
                    {
                        throw new Exception(ocTask.ErrorLog);
                    }
                    String vToken = string.Empty;
                    // Sends one push for each token row that has a non-empty token. No push is
                    // sent when the guest id found for the assignee equals the creating user's id.
                    foreach (DataRow drk in dtToken.Rows)
                    {
                        vToken = Convert.ToString(drk["UserToken"]);
                        if (vNGuestId != vUserId)
                        {
                            if (vToken != string.Empty)
                            {
                                String PushMsg = "Task Alert!. " + vHostName + " has assigned a task to you for the " + vEventName + " event.";
                                string vJson1 = ocGuest.JsonForSendNotification(vEventId, PushMsg, vAssignToId, "CheckList", 0);

                                // A null JSON payload is an error only when ocGuest.ErrorFlag is
                                // set. Otherwise the null is passed on to SendNotification.
                                if (vJson1 == null)
                                {
                                    if (ocGuest.ErrorFlag)
                                    {
                                        throw new Exception(ocGuest.ErrorLog);
                                    }
                                }

                                // A failed push with no error flag set is ignored, and the loop
                                // goes on to the next token.
                                bool vPushStatus = ocGuest.SendNotification(vToken, "Task", vJson1);

                                if (!vPushStatus)
                                {
                                    if (ocGuest.ErrorFlag)
                                    {
                                        throw new Exception(ocGuest.ErrorLog);
                                    }
                                }
                            }
                        }
                    }
                }


                // The success object always carries an empty Data string.
                Dictionary<string, string> dictResult = new Dictionary<string, string>();
                dictResult.Add("Success", "1");
                dictResult.Add("Data", "");
                return giveJson(dictResult);
            }

            catch (Exception ex)
            {
                // Unlike the lookup methods, this method also returns the prefixed error text to
                // the client in the Data field.
                cErrorFlag = true;
                cErrorLog = "StoreTaskMgnt :" + ex.Message;

                Dictionary<string, string> dictResult = new Dictionary<string, string>();
                dictResult.Add("Success", "0");
                dictResult.Add("Data", cErrorLog);


                return giveJson(dictResult);
            }
        }

        /// <summary>
        /// Returns every category row as {"CategoryId","CategoryName"} under the key "Categorys",
        /// spelled exactly that way in the output.
        /// </summary>
        public String GetCategoryMaster()
        {
            try
            {
                ClearErrors();
                DataTable dt = ocTask.GetCategoryMaster();

                if (dt == null)
                {
                    throw new Exception(ocTask.ErrorLog);
                }

                List<Dictionary<string, string>> alist = new List<Dictionary<string, string>>();
                foreach (DataRow dr in dt.Rows)
                {
                    Dictionary<string, string> dictRow = new Dictionary<string, string>();
                    dictRow.Add("CategoryId", Convert.ToString(dr["CategoryId"]));
                    dictRow.Add("CategoryName", Convert.ToString(dr["CategoryName"]));

                    alist.Add(dictRow);
                }
                Dictionary<string, object> dictResult = new Dictionary<string, object>();
                dictResult.Add("Categorys", alist);

                return giveJson(dictResult);
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "GetCategoryMaster :" + ex.Message;
                return String.Empty;
            }
        }

        /// <summary>
        /// Name matching on vLGuestName is left to ocTask.GetGuestLike. This method only maps each
        /// GuestId and GuestName into {"Guests":[...]}.
        /// </summary>
        public String GetGuestLike(String vLGuestName, int vEventId)
        {
            try
            {
                ClearErrors();

                DataTable dt = ocTask.GetGuestLike(vLGuestName, vEventId);

                if (dt == null)
                {
                    throw new Exception(ocTask.ErrorLog);
                }

                List<Dictionary<string, string>> alist = new List<Dictionary<string, string>>();
                foreach (DataRow dr in dt.Rows)
                {
                    Dictionary<string, string> dictRow = new Dictionary<string, string>();
                    dictRow.Add("GuestId", Convert.ToString(dr["GuestId"]));
                    dictRow.Add("GuestName", Convert.ToString(dr["GuestName"]));

                    alist.Add(dictRow);
                }
                Dictionary<string, object> dictResult = new Dictionary<string, object>();
                dictResult.Add("Guests", alist);

                return giveJson(dictResult);
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "GetGuestLike :" + ex.Message;
                return String.Empty;
            }
        }

        /// <summary>
        /// Every JSON response in this class goes through this one Jayrock call. Dictionaries
        /// become JSON objects and lists become arrays.
        /// </summary>
        private String giveJson(Object convertme)
        {
            return JsonConvert.ExportToString(convertme);
        }


        /// <summary>
        /// Builds six two-month periods that together cover the twelve months ending with the
        /// event's wedding month. The result is returned as
        /// {"Calender":[{"PeriodName","PeriodValue"}...]}.
        /// </summary>
        public String CreateCalender(int vEventId)
        {
            try
            {
                ClearErrors();

                DateTime vWeddingDate = ocTask.GetWeddingDate(vEventId);

                // A sentinel date with no error flag is not rejected, so the calendar is then
                // built back from that sentinel date.
                if (vWeddingDate.ToString("yyyy-MM-dd") == "1900-01-01")
                {
                    if (ocTask.ErrorFlag)
                    {
                        throw new Exception(ocTask.ErrorLog);
                    }
                }

                List<Dictionary<string, string>> alist = new List<Dictionary<string, string>>();

                // Example: for a wedding in month 12, the first period starts in month 1 of the
                // same year and month 2 follows it. Only the month and year are read, so AddMonths
                // clamping day 31 to a shorter month's last day does not change the output.
                DateTime vPMonthDate = vWeddingDate.AddMonths(-11);
                DateTime vCMonthDate = vPMonthDate.AddMonths(1);

                // Runs for i = 1 to 6, giving six pairs and twelve months in all.
                for (int i = 1; i < 7; i++)
                {
                    String vPMonth = vPMonthDate.ToString("MMM");
                    int vPMonthNo = vPMonthDate.Month;
                    int vPYear = vPMonthDate.Year;
                           

                    String vCMonth = vCMonthDate.ToString("MMM");
                    int vCMonthNo = vCMonthDate.Month;
                    int vCYear = vCMonthDate.Year;

                    // Both cursors move forward two months, so the pairs never overlap. With a
                    // month-12 wedding, the last pair is months 11 and 12.
                    vPMonthDate = vPMonthDate.AddMonths(2);
                    vCMonthDate = vCMonthDate.AddMonths(2);

     
                    Dictionary<string, string> dictRow = new Dictionary<string, string>();
                    // Example: PeriodName "Nov-Dec", using the abbreviated month names of the
                    // current culture.
                    dictRow.Add("PeriodName", vPMonth +"-"+ vCMonth);
                    // The format is "month|year-month|year". For a wedding in month 1 of year Y,
                    // the first pair is "2|Y-1-3|Y-1" and the last is "12|Y-1-1|Y", so a single
                    // pair can span a year boundary.
                    dictRow.Add("PeriodValue",Convert.ToString(vPMonthNo) +"|"+ Convert.ToString(vPYear) + "-" + Convert.ToString(vCMonthNo) + "|" + Convert.ToString(vCYear));

                     alist.Add(dictRow);

                }

                Dictionary<string, object> dictResult = new Dictionary<string, object>();
                dictResult.Add("Calender", alist);

                return giveJson(dictResult);


            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "CreateCalender :" + ex.Message;
                return String.Empty;
            }
        }


        /// <summary>
        /// Updates a task, logs changes to the task time or reminder time, and notifies a new
        /// assignee only when the task date changed. Unlike StoreTaskMgnt, the id lookups run
        /// before the date and time validation.
        /// </summary>
        public String UpdateTaskMgnt(int vTaskId, String vTaskName, int vTaskPriority, DateTime vTaskDate, int vTaskCatId, String vNote,
                            int vAssignToId, int vIsDone, int vUpdatedBy, int vEventId,
                            DateTime vRemidMe, DateTime vTaskTime, DateTime vRemindDate)
        {
            try
            {
                ClearErrors();

                // vUserId is the updater's id as returned by GetUserEventsIdForRole. It is
                // compared with the assignee below, so updaters who keep a task for themselves get
                // no push.
                int vUserId = OcGst.GetUserEventsIdForRole(vUpdatedBy, vEventId);

                if (vUserId == 0)
                {
                    if (OcGst.ErrorFlag)
                    {
                        throw new Exception(OcGst.ErrorLog);
                    }
                }

                // If updaters assign the task to themselves, the assignee becomes the same id as
                // vUserId, and the vUserId != vAssignToId check later skips the notification.
                if (vUpdatedBy == vAssignToId)
                {
                    vAssignToId = OcGst.GetUserEventsIdForRole(vUpdatedBy, vEventId);

                    if (vAssignToId == 0)
                    {
                        if (OcGst.ErrorFlag)
                        {
                            throw new Exception(OcGst.ErrorLog);
                        }
                    }
                }
                if (vTaskTime.ToString("yyyy-MM-dd HH:mm:ss") != "1900-01-01 00:00:00")
                {
                    if (vTaskDate.ToString("yyyy-MM-dd") == "1900-01-01")
                    {
                        Dictionary<string, string> dictNoTaskDate = new Dictionary<string, string>();
                        dictNoTaskDate.Add("Success", "0");
                        dictNoTaskDate.Add("Data", "Please Enter Task Date to Store Task Time");
                        return giveJson(dictNoTaskDate);
                    }
                }

                if (vRemidMe.ToString("yyyy-MM-dd HH:mm:ss") != "1900-01-01 00:00:00")
                {
                    if (vRemindDate.ToString("yyyy-MM-dd") == "1900-01-01")
                    {
                        Dictionary<string, string> dictNoRemindDate = new Dictionary<string, string>();
                        dictNoRemindDate.Add("Success", "0");
                        dictNoRemindDate.Add("Data", "Please Enter Remind Date to Store Remind Time");
                        return giveJson(dictNoRemindDate);
                    }
                }

                DateTime vEventDate = ocTask.GetTopEventDate(vEventId);

                if (vEventDate.ToString("yyyy-MM-dd") == "1900-01-01")
                {
                    if (ocTask.ErrorFlag)
                    {
                        throw new Exception(ocTask.ErrorLog);
                    }
                }

                // The stored row is read before the update so that its previous TaskTime and
                // RemindMe can be compared after the write.
                DataTable dtOldTask = ocTask.GetTaskdetailsByID(vTaskId, vEventId);

                if (dtOldTask == null)
                {
                    throw new Exception(ocTask.ErrorLog);
                }
                

                // vOpt becomes 1 only when the task date and time change at minute precision and
                // the new date is not the sentinel. Clearing the date to the sentinel leaves vOpt
                // at 0.
                DateTime vOldTaskDate = ocTask.GetTaskDate(vTaskId);
                int vOpt = 0;
             if(vOldTaskDate.ToString("yyyy-MM-dd HH:mm") != vTaskDate.ToString("yyyy-MM-dd HH:mm"))
             {
             if( vTaskDate.ToString("yyyy-MM-dd") != "1900-01-01")
             {
                 vOpt = 1;
               }
             }


                bool vFlag = ocTask.UpdateTaskMgnt(vTaskId, vTaskName, vTaskPriority, vTaskDate, vTaskCatId, vNote, vAssignToId, vIsDone, vUpdatedBy, vEventId,
                    vRemidMe, vTaskTime, vRemindDate,vOpt);

                if (!vFlag)
                {
                    throw new Exception(ocTask.ErrorLog);
                }

                // These sentinel defaults stay in place if the old row query returned no rows. The
                // comparisons below then run against a 00:00 time.
                DateTime vOldTaskTime = new DateTime(1900, 1, 1);
                DateTime vOldRemindMe = new DateTime(1900, 1, 1);

                foreach (DataRow drOldTask in dtOldTask.Rows)
                {
                     // The last row wins. A DBNull in either column makes Convert.ToDateTime
                     // throw, and the whole update reports Success "0" even though the write above
                     // has already happened.
                     vOldTaskTime = Convert.ToDateTime(drOldTask["TaskTime"]);
                     vOldRemindMe = Convert.ToDateTime(drOldTask["RemindMe"]);
                }

                // Only the clock part (HH:mm) is compared, so a change of date alone does not log
                // anything. A task time change is logged as type 1.
                if (vOldTaskTime.ToString("HH:mm") != vTaskTime.ToString("HH:mm"))
                {
               bool vFlagO =  ocTask.UpdateTaskNotiLog(vTaskId, 1);
               if (!vFlagO)
               {
                   throw new Exception(ocTask.ErrorLog);
               }
                }

                // A reminder time change is logged as type 2, again comparing only HH:mm.
                if (vOldRemindMe.ToString("HH:mm") != vRemidMe.ToString("HH:mm"))
                {
                    bool vFlagO = ocTask.UpdateTaskNotiLog(vTaskId, 2);
                    if (!vFlagO)
                    {
                        throw new Exception(ocTask.ErrorLog);
                    }
                }

                // Uses the same rule as StoreTaskMgnt: only 1 sends a push, and 0 is an error only
                // when the error flag is set.
                int vNotiFlag = ocTask.CheckUserTaskNoti(vAssignToId);

                if (vNotiFlag == 0)
                {
                    if (ocTask.ErrorFlag)
                    {
                        throw new Exception(ocTask.ErrorLog);
                    }
                }

                if (vNotiFlag == 1)
                {
                    String vEventName = ocTask.GetEventName(vEventId);
                    if (vEventName == string.Empty)
                    {
                        if (ocTask.ErrorFlag)
                        {
                            throw new Exception(ocTask.ErrorLog);
                        }
                    }
                    DataTable dtHo = ocTask.GetEventHost(vEventId);
                    if (dtHo == null)
                    {
                        throw new Exception(ocTask.ErrorLog);
                    }
                    int vHostId = 0;
                    String vHostName = String.Empty;
                    foreach (DataRow dr in dtHo.Rows)
                    {
                        vHostId = Convert.ToInt32(dr["UserId"]);
                        vHostName = Convert.ToString(dr["UserName"]);
                    }

                    // Pushes are sent only when the task date or time changed at minute precision.
                    // An update that touches only the name or note sends nothing.
                    if (vOldTaskDate.ToString("yyyy-MM-dd HH:mm") != vTaskDate.ToString("yyyy-MM-dd HH:mm"))
                    {
                   

                        if (vUserId != vAssignToId)
                        {
                            DataTable dtGuest= ocTask.GetGuestIdAndType(vAssignToId);
                            if (dtGuest == null)
                            {
                                if (ocTask.ErrorFlag)
                                {
                                    throw new Exception(ocTask.ErrorLog);
                                }
                            }

                            // With no guest rows, vTaskType stays 0 and the check below sends
                            // nothing.
                            int vNGuestId = 0; int vTaskType = 0;

                            if (dtGuest.Rows.Count > 0)
                            {
                                foreach (DataRow dr in dtGuest.Rows)
                                {
                                    vNGuestId = Convert.ToInt32(dr["GuestId"]);
                                    vTaskType = Convert.ToInt32(dr["GuestType"]);
                                }
                            }

                            // Only GuestType 1 or 2 gets a push. Any other type is skipped without
                            // error.
                            if (vTaskType == 1 || vTaskType == 2)
                            {

                                DataTable dtToken = ocTask.GetUserToken(Convert.ToString(vNGuestId));
                                if (dtToken == null)
                                {
                                    throw new Exception(ocTask.ErrorLog);
                                }
                                String vToken = string.Empty; String vTokenUserId = string.Empty;
                                foreach (DataRow drk in dtToken.Rows)
                                {
                                    vToken = Convert.ToString(drk["UserToken"]);
                                     vTokenUserId = Convert.ToString(drk["UserId"]);
                                    // Token rows whose UserId text equals the assignee id are
                                    // skipped. The comparison is done on strings.
                                    if (vAssignToId.ToString() != vTokenUserId)
                                    {
                                        if (vToken != string.Empty)
                                        {
                                            String PushMsg = "Task Alert!. " + vHostName + " has assigned a task to you for the event " + vEventName + ".";
                                            string vJson1 = ocGuest.JsonForSendNotification(vEventId, PushMsg, vAssignToId, "CheckList", 0);

                                            if (vJson1 == null)
                                            {
                                                if (ocGuest.ErrorFlag)
                                                {
                                                    throw new Exception(ocGuest.ErrorLog);
                                                }
                                            }

                                            bool vPushStatus = ocGuest.SendNotification(vToken, "Task", vJson1);

                                            if (!vPushStatus)
                                            {
                                                if (ocGuest.ErrorFlag)
                                                {
                                                    throw new Exception(ocGuest.ErrorLog);
                                                }
                                            }
                                        }

                                    }
                                }
                            }
                        }

                    }
                }


                Dictionary<string, string> dictResult = new Dictionary<string, string>();
                dictResult.Add("Success", "1");
                dictResult.Add("Data", "");

                return giveJson(dictResult);
            }
            catch (Exception ex)
            {
                // The failure response carries the prefixed error text in Data, matching
                // StoreTaskMgnt.
                cErrorFlag = true;
                cErrorLog = "UpdateTaskMgnt :" + ex.Message;

                Dictionary<string, string> dictError = new Dictionary<string, string>();
                dictError.Add("Success", "0");
                dictError.Add("Data", cErrorLog);

                return giveJson(dictError);
            }
        }

        /// <summary>
        /// Deletes a single task through the data layer and returns Success "1", or returns Success
        /// "0" with the prefixed error.
        /// </summary>
        public String DeleteTaskMgnt(int vTaskId, int vEventId)
        {
            try
            {
                ClearErrors();

                bool vflag = ocTask.DeleteTaskMgnt(vTaskId, vEventId);

                if (!vflag)
                {
                    throw new Exception(ocTask.ErrorLog);
                }

                Dictionary<string, string> dictResult = new Dictionary<string, string>();
                dictResult.Add("Success", "1");
                dictResult.Add("Data", "");

                return giveJson(dictResult);

            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DeleteTaskMgnt :" + ex.Message;

                Dictionary<string, string> dictResult = new Dictionary<string, string>();
                dictResult.Add("Success", "0");
                dictResult.Add("Data", cErrorLog);

                return giveJson(dictResult);
            }
        }

        /// <summary>
        /// Deletes several tasks whose ids are joined with underscores.
        /// </summary>
        public String DeleteBulkTaskMgnt(String vTaskIds, int vEventId)
        {
            try
            {
                ClearErrors();

                // Example: "12_15_20" deletes tasks 12, 15 and 20 in that order. An empty string
                // or a piece like "12_" yields an empty piece, and Convert.ToInt32 throws on it.
                string[] idsString = vTaskIds.Split('_');
                if (idsString.Length > 0)
                {
                    for (int i = 0; i <= idsString.Length - 1; i++)
                    {
                        Int32 vTaskId = Convert.ToInt32(idsString[i]);

                        bool vflag = ocTask.DeleteTaskMgnt(vTaskId, vEventId);

                        if (!vflag)
                        {
                            // Stops at the first failure. Tasks deleted earlier in the loop stay
                            // deleted, and the response still reports Success "0".
                            throw new Exception(ocTask.ErrorLog);
                        }
                    }
                }
                Dictionary<string, string> dictResult = new Dictionary<string, string>();
                dictResult.Add("Success", "1");
                dictResult.Add("Data", "");

                return giveJson(dictResult);
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DeleteBulkTaskMgnt :" + ex.Message;

                Dictionary<string, string> dictResult = new Dictionary<string, string>();
                dictResult.Add("Success", "0");
                dictResult.Add("Data", cErrorLog);
                return giveJson(dictResult);
            }
        }

        /// <summary>
        /// Passes the new done status through to the data layer unchanged and reports success or
        /// the prefixed error in the standard Success/Data object.
        /// </summary>
        public String UpdateIsDoneStatus(int vTaskId, int vStatus, int vEventId)
        {
            try
            {
                ClearErrors();

                bool vFlag = ocTask.UpdateIsDoneStatus(vTaskId, vStatus, vEventId);

                if (!vFlag)
                {
                    throw new Exception(ocTask.ErrorLog);
                }

                Dictionary<string, string> dictResult = new Dictionary<string, string>();
                dictResult.Add("Success", "1");
                dictResult.Add("Data", "");


                return giveJson(dictResult);
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "UpdateIsDoneStatus :" + ex.Message;

                Dictionary<string, string> dictResult = new Dictionary<string, string>();
                dictResult.Add("Success", "0");
                dictResult.Add("Data", cErrorLog);


                return giveJson(dictResult);
            }
        }

        /// <summary>
        /// Returns {"Tasks":[...]} for the rows that ocTask.GetTop5PenddingTask returns. This
        /// method does not limit the row count itself. On failure it returns the error text itself,
        /// not JSON and not an empty string.
        /// </summary>
        public String GetTop5PenddingTask(int vEventId, int vUserId)
        {
            try
            {
                ClearErrors();

                DataTable dt = ocTask.GetTop5PenddingTask(vEventId, vUserId);

                if (dt == null)
                {
                    throw new Exception(ocTask.ErrorLog);
                }

                List<Dictionary<string, string>> alist = new List<Dictionary<string, string>>();

                if (dt.Rows.Count > 0)
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        Dictionary<string, string> dictRow = new Dictionary<string, string>();

                        dictRow.Add("TaskId", Convert.ToString(dr["TaskId"]));
                        dictRow.Add("TaskName", Convert.ToString(dr["TaskName"]));

                        // A sentinel task date is sent as an empty string instead of "01-Jan".
                        if (Convert.ToDateTime(dr["TaskDate"]).ToString("yyyy-MM-dd") == "1900-01-01")
                        {
                            dictRow.Add("TaskDate", "");
                        }
                        else
                        {
                           dictRow.Add("TaskDate", Convert.ToDateTime(dr["TaskDate"]).ToString("dd-MMM"));
                        }

                        dictRow.Add("IsDone", Convert.ToString(dr["IsDone"]));
                        alist.Add(dictRow);
                    }
                }
                Dictionary<string, object> dictResult = new Dictionary<string, object>();

                dictResult.Add("Tasks", alist);

                return giveJson(dictResult);
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "GetTop5PenddingTask :" + ex.Message;
                return cErrorLog;
            }
        }

        /// <summary>
        /// Maps the user's tasks for the event and status into {"Tasks":[...]}. Like
        /// GetTop5PenddingTask, it returns the raw error text on failure.
        /// </summary>
        public String GetUserTask(int vUserId, int vEventId, int vTStatus)
        {
            try
            {
                ClearErrors();

                DataTable dt = ocTask.GetUserTask(vUserId, vEventId, vTStatus);

                if (dt == null)
                {
                    throw new Exception(ocTask.ErrorLog);
                }

                List<Dictionary<string, string>> alist = new List<Dictionary<string, string>>();

                if (dt.Rows.Count > 0)
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        Dictionary<string, string> dictRow = new Dictionary<string, string>();

                        dictRow.Add("TaskId", Convert.ToString(dr["TaskId"]));
                        dictRow.Add("TaskName", Convert.ToString(dr["TaskName"]));
                        // Uses "dd MMM" with a space, for example "05 Mar". The other list methods
                        // use a hyphen, and this method has no sentinel check, so a 1900-01-01
                        // date shows as "01 Jan".
                        dictRow.Add("TaskDate", Convert.ToDateTime(dr["TaskDate"]).ToString("dd MMM"));
                        dictRow.Add("IsDone", Convert.ToString(dr["IsDone"]));
                        alist.Add(dictRow);
                    }
                }
                Dictionary<string, object> dictResult = new Dictionary<string, object>();

                dictResult.Add("Tasks", alist);

                return giveJson(dictResult);
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "GetUserTask :" + ex.Message;
                return cErrorLog;
            }
        }
    }
}
