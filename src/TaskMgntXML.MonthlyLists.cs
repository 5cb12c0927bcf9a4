/*
 * Turns task rows fetched through ocTask into nested dictionaries that giveJson serializes, or
 * into an XML file, grouped by calendar month for an event. Most methods follow one path: query
 * ocTask for a DataTable, throw ocTask.ErrorLog when it returns null, map each row to string
 * fields including a computed RedFlag, wrap the rows in period entries, and append event-wide
 * totals from GetAllTaskDetails. The monthly views are anchored on the event's wedding date and
 * run from the month eleven months before it through the wedding month. Every public method
 * catches all exceptions, sets cErrorFlag and a cErrorLog message prefixed with its own name, and
 * returns a failure value, so callers must check the flag after each call.
 */
using Guest;
using Jayrock.Json;
using Jayrock.Json.Conversion;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Xml;

namespace TaskMaster
{
    public partial class TaskMgntXML
    {
        /// <summary>
        /// Lists a user's tasks for the first and last months of a month/year range as two lists,
        /// Month1 and Month2. Tasks are fetched once for the whole range and split in memory with
        /// DataTable.Select. Tasks dated in a month strictly between the two are fetched but placed
        /// in neither list, and when both months are equal the two lists hold the same tasks.
        /// Returns the JSON text, or an empty string on failure.
        /// </summary>
        public string GetTaskDetailsUser(int vFromMonth, int vToMonth, int vFromYear, int vToYear, int vEventId, int vTStatus, int vUserId)
        {
            try
            {
                ClearErrors();
                //Declaration
                DataRow[] drFromMonth;
                DataRow[] drToMonth;
                DateTime vFrom;
                DateTime vTo;
                DataTable TDT = new DataTable();

                //Generate From date
                vFrom = new DateTime(vFromYear, vFromMonth, 1);

                //Generate To date
                int LastVal = DateTime.DaysInMonth(vToYear, vToMonth);
                // Last day of the to-month: year 2024 and month 2 give DaysInMonth 29 and a To
                // date of 2024-02-29. A month outside 1 to 12 makes the DateTime constructor
                // throw, which ends in the catch block.
                vTo = new DateTime(vToYear, vToMonth, LastVal);

                //Get Tasks into DataTable
                TDT = ocTask.GetTaskDetailsUser(vFrom.Date, vTo.Date, vEventId, vTStatus, vUserId);
                // A null table is how ocTask reports a failed query, and its ErrorLog text becomes
                // the message stored in cErrorLog.
                if (TDT == null)
                {
                    throw new Exception(ocTask.ErrorLog);
                }

                //Generate month first date
                int LastDate = DateTime.DaysInMonth(vFrom.Year, vFrom.Month);
                // End of the from-month, so the first filter covers exactly that calendar month:
                // from March 2024 gives 2024-03-01 to 2024-03-31.
                DateTime llastDate = new DateTime(vFrom.Year, vFrom.Month, LastDate);

                //Task for Month1
                drFromMonth = TDT.Select("TaskDate>='" + vFrom + "' AND TaskDate<='" + llastDate + "'");
                List<Dictionary<string, string>> FromMonthList = new List<Dictionary<string, string>>();
                // An empty selection still leaves Month1 in the result, as an empty array, rather
                // than dropping the key.
                if (drFromMonth.Length != 0)
                {
                    foreach (DataRow dr in drFromMonth)
                    {
                        Dictionary<string, string> Task = new Dictionary<string, string>();
                        Task.Add("TaskId", Convert.ToString(dr["TaskId"]));
                        Task.Add("TaskName", Convert.ToString(dr["TaskName"]));
                        // TaskDate is sent as day and short month name only, such as 05-Mar. A
                        // null TaskDate makes Convert.ToDateTime throw, which fails the whole
                        // call.
                        Task.Add("TaskDate", Convert.ToDateTime(dr["TaskDate"]).ToString("dd-MMM"));
                        DateTime dt = Convert.ToDateTime(dr["TaskDate"]);
                        Task.Add("IsDone", Convert.ToString(dr["IsDone"]));
                        int vIsDone = Convert.ToInt32(dr["IsDone"]);
                        // RedFlag marks an open task whose date has passed. IsDone 0 with a date
                        // of yesterday gives 1. A task dated today or later, or any task whose
                        // IsDone is not 0, gives 0. Time of day plays no part because both sides
                        // use Date.
                        if (vIsDone == 0)
                        {
                            if (dt.Date < DateTime.Now.Date)
                            {
                                Task.Add("RedFlag", "1");
                            }
                            else
                            {
                                Task.Add("RedFlag", "0");
                            }
                        }
                        else
                        {
                            Task.Add("RedFlag", "0");
                        }
                        FromMonthList.Add(Task);
                    }
                }

                //Generate month last date
                DateTime vToMonthStart = new DateTime(vTo.Year, vTo.Month, 1);
                // Same filter for the to-month, from its first day up to vTo. The row mapping
                // below matches the Month1 mapping, so both lists carry the same keys.
                drToMonth = TDT.Select("TaskDate>='" + vToMonthStart + "' AND TaskDate<='" + vTo + "'");
                List<Dictionary<string, string>> ToMonthList = new List<Dictionary<string, string>>();
                if (drToMonth.Length != 0)
                {
                    foreach (DataRow dr in drToMonth)
                    {
                        Dictionary<string, string> Task = new Dictionary<string, string>();
                        Task.Add("TaskId", Convert.ToString(dr["TaskId"]));
                        Task.Add("TaskName", Convert.ToString(dr["TaskName"]));
                        Task.Add("TaskDate", Convert.ToDateTime(dr["TaskDate"]).ToString("dd-MMM"));
                        DateTime dt = Convert.ToDateTime(dr["TaskDate"]);
                        Task.Add("IsDone", Convert.ToString(dr["IsDone"]));
                        int vIsDone = Convert.ToInt32(dr["IsDone"]);
                        if (vIsDone == 0)
                        {
                            if (dt.Date < DateTime.Now.Date)
                            {
                                Task.Add("RedFlag", "1");
                            }
                            else
                            {
                                Task.Add("RedFlag", "0");
                            }
                        }
                        else
                        {
                            Task.Add("RedFlag", "0");
                        }
                        ToMonthList.Add(Task);
                    }
                }
                // The result has exactly two keys, Month1 and Month2, each an array of task
                // objects whose values are all strings.
                Dictionary<string, object> Data = new Dictionary<string, object>();
                Data.Add("Month1", FromMonthList);
                Data.Add("Month2", ToMonthList);

                return giveJson(Data);
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                // Errors are recorded in cErrorFlag and cErrorLog rather than rethrown; the empty
                // return tells the caller to read them.
                cErrorLog = "GetTaskDetailsUser :" + ex.Message;

                return string.Empty;
            }
        }

        /// <summary>
        /// Builds a twelve-month task calendar that ends with the event's wedding month, running
        /// one GetTaskDetails query per month, and appends event-wide task counts. Months with no
        /// matching tasks are left out of TaskDetails. The same limit and page number go to every
        /// monthly query, so paging applies within each month separately.
        /// </summary>
        public string GetMonthlyTaskDetails(int vEventId, int vTStatus, string vTaskSearch, int vLimit, int vPageNo, int vUserId)
        {
            try
            {
                //Clear error before processing.
                ClearErrors();

                //Get wedding date.
                DateTime WeddingDate = ocTask.GetWeddingDate(vEventId);
                // GetWeddingDate returns 1900-01-01 both when no date exists and when it fails. It
                // is treated as an error only when ocTask also set ErrorFlag. Otherwise the 1900
                // date becomes the anchor, and the window runs from February 1899 to January 1900.
                if (WeddingDate.ToString("yyyy-MM-dd") == "1900-01-01")
                {
                    if (ocTask.ErrorFlag == true)
                    {
                        throw new Exception(ocTask.ErrorLog);
                    }
                }

                //Create month dates.
                List<Dictionary<string, object>> lPeriodList = new List<Dictionary<string, object>>();
                // The window starts on the first day of the month eleven months before the
                // wedding. A wedding on 2024-06-15 gives dfd 2023-07-15, FDate 2023-07-01 and
                // LDate 2023-07-31, and the twelve passes then cover July 2023 through June 2024.
                DateTime dfd = WeddingDate.AddMonths(-11);
                DateTime FDate = new DateTime(dfd.Year, dfd.Month, 1);
                int LastDate = DateTime.DaysInMonth(dfd.Year, dfd.Month);
                DateTime LDate = new DateTime(dfd.Year, dfd.Month, LastDate);
                int vCounter = 1;
                // vCounter2 stays at 1, so each pass advances exactly one month, while vCounter
                // alone limits the loop to twelve passes.
                int vCounter2 = 1;
                //While loop for generate month
                while (vCounter <= 12)
                {
                    string vMonthName = FDate.ToString("MMMM");
                    int vMonth = FDate.Month;
                    int vYear = FDate.Year;

                    // Status, search text, limit and page pass through unchanged for each month's
                    // date range.
                    DataTable TDT = ocTask.GetTaskDetails(FDate.Date, LDate.Date, vEventId, vTStatus, vTaskSearch, vLimit, vPageNo);
                    if (TDT == null)
                    {
                        throw new Exception(ocTask.ErrorLog);
                    }

                    List<Dictionary<string, string>> lTaskList = new List<Dictionary<string, string>>();
                    if (TDT.Rows.Count > 0)
                    {
                        foreach (DataRow dr in TDT.Rows)
                        {
                            Dictionary<string, string> lTask = new Dictionary<string, string>();
                            lTask.Add("TaskId", Convert.ToString(dr["TaskId"]));
                            lTask.Add("TaskName", Convert.ToString(dr["TaskName"]));
                            // The date is sent in two forms: a short one such as 05-Mar for
                            // display and a full one such as 05/03/2024.
                            lTask.Add("TaskDate", Convert.ToDateTime(dr["TaskDate"]).ToString("dd-MMM"));
                            lTask.Add("TaskDateFull", Convert.ToDateTime(dr["TaskDate"]).ToString("dd/MM/yyyy"));
                            lTask.Add("IsDone", Convert.ToString(dr["IsDone"]));
                            int vTaskAssignToId = Convert.ToInt32(dr["AssignToId"]);
                            // Tasks assigned to the requesting user get an empty AssignToId and
                            // AssignTo, so only assignments to someone else carry a name.
                            if (vTaskAssignToId == vUserId)
                            {
                                lTask.Add("AssignToId", "");
                                lTask.Add("AssignTo", "");
                            }
                            else
                            {
                                lTask.Add("AssignToId", Convert.ToString(dr["AssignToId"]));
                                lTask.Add("AssignTo", Convert.ToString(dr["AssignTo"]));
                            }
                            
                            lTask.Add("RemindMe", Convert.ToString(dr["RemindMe"]));

                            DateTime dt = Convert.ToDateTime(dr["TaskDate"]);
                            int vIsDone = Convert.ToInt32(dr["IsDone"]);
                            // Same overdue rule as the other methods: an open task dated before
                            // today gets RedFlag 1, and every other task gets 0.
                            if (vIsDone == 0)
                            {
                                if (dt.Date < DateTime.Now.Date)
                                {
                                    lTask.Add("RedFlag", "1");
                                }
                                else
                                {
                                    lTask.Add("RedFlag", "0");
                                }
                            }
                            else
                            {
                                lTask.Add("RedFlag", "0");
                            }
                            lTaskList.Add(lTask);
                        }
                    }
                    // A month enters the result only if its query returned rows. PeriodValue joins
                    // month and year with a bar, such as 7|2023, and PeriodDate is the month's
                    // first day, such as 01/07/2023.
                    if (TDT.Rows.Count > 0)
                    {
                        Dictionary<string, object> lPeriod = new Dictionary<string, object>();
                        lPeriod.Add("PeriodName", vMonthName);
                        lPeriod.Add("PeriodValue", Convert.ToString(vMonth) + "|" + Convert.ToString(vYear));
                        lPeriod.Add("PeriodDate", FDate.ToString("dd/MM/yyyy"));
                        lPeriod.Add("Task", lTaskList);
                        lPeriodList.Add(lPeriod);
                    }

                    //Read next month date
                    dfd = FDate.AddMonths(vCounter2);
                    FDate = new DateTime(dfd.Year, dfd.Month, 1);
                    LastDate = DateTime.DaysInMonth(dfd.Year, dfd.Month);
                    LDate = new DateTime(dfd.Year, dfd.Month, LastDate);
                    vCounter++;
                }

                //For TaskDetails
                DataTable GTDT = ocTask.GetAllTaskDetails(vEventId);
                if (GTDT == null)
                {
                    throw new Exception(ocTask.ErrorLog);
                }
                int vTotalTask = GTDT.Rows.Count;
                // A row whose IsDone is neither 0 nor 1 adds to AllTaskCount but to neither of the
                // other two counts. Each count is zero when no row matches.
                DataRow[] drpenddone = GTDT.Select("IsDone='0'");
                int vPenddingTask = 0;
                if (drpenddone.Length != 0)
                {
                    vPenddingTask = drpenddone.Length;
                }
                DataRow[] drdone = GTDT.Select("IsDone='1'");
                int vCompletedTask = 0;
                if (drdone.Length != 0)
                {
                    vCompletedTask = drdone.Length;
                }
                Dictionary<string, object> lResult = new Dictionary<string, object>();
                // All three counts are sent as strings, like the task fields.
                lResult.Add("AllTaskCount", Convert.ToString(vTotalTask));
                lResult.Add("PenddingTask", Convert.ToString(vPenddingTask));
                lResult.Add("CompletedTask", Convert.ToString(vCompletedTask));
                lResult.Add("TaskDetails", lPeriodList);
                return giveJson(lResult);
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                // The method name in front of the message shows which entry point failed when
                // cErrorLog is read later.
                cErrorLog = "GetMonthlyTaskDetails :" + ex.Message;

                return string.Empty;
            }
        }

        /// <summary>
        /// Produces the same result shape as GetMonthlyTaskDetails, plus a PeriodNo for each
        /// period. It makes a single GetTaskDetails call over the whole window and groups the rows
        /// in memory by the TaskMonth column. Tasks dated 1900-01-01 are treated as undated: their
        /// date fields are blank and they are never flagged overdue.
        /// </summary>
        public string GetMonthlyTaskDetailsNew(int vEventId, int vTStatus, string vTaskSearch, int vLimit, int vPageNo, int vUserId)
        {
            try
            {
                //Clear error before processing
                ClearErrors();

                //Get wedding date.
                DateTime WeddingDate = ocTask.GetWeddingDate(vEventId);
                if (WeddingDate.ToString("yyyy-MM-dd") == "1900-01-01")
                {
                    if (ocTask.ErrorFlag == true)
                    {
                        throw new Exception(ocTask.ErrorLog);
                    }
                }

                //Generate dates.
                DateTime dfd = WeddingDate.AddMonths(-11);
                DateTime dFromDate = new DateTime(dfd.Year, dfd.Month, 1);
                // The window ends on the wedding day itself rather than at the end of its month: a
                // wedding on 2024-06-15 gives 2023-07-01 to 2024-06-15. The window spans at most
                // twelve calendar months, so each month number falls in only one year, which is
                // what lets the grouping below key on TaskMonth alone.
                DateTime dToDate = WeddingDate.Date;
                DataTable TDT = ocTask.GetTaskDetails(dFromDate.Date, dToDate.Date, vEventId, vTStatus, vTaskSearch, vLimit, vPageNo);
                if (TDT == null)
                {
                    throw new Exception(ocTask.ErrorLog);
                }

                //Get distinct task months.
                DataView view = new DataView(TDT);
                // ToTable with distinct set to true yields one row for each TaskMonth value
                // present in TDT, and each of these becomes one period in the output.
                DataTable TMonthTable = view.ToTable(true, "TaskMonth");

                //List for months
                List<Dictionary<string, object>> lPeriodList = new List<Dictionary<string, object>>();

                //For each task month get tasks.
                foreach (DataRow drTMonth in TMonthTable.Rows)
                {
                    //List for tasks 
                    List<Dictionary<string, string>> lTaskList = new List<Dictionary<string, string>>();

                    int vTaskMonth = Convert.ToInt32(drTMonth["TaskMonth"]);
                    int vTaskYear = 0;

                    //Foreach month tasks
                    Dictionary<string, string> lTask;
                    // Picks every row of TDT that has this TaskMonth value.
                    DataRow[] drTasks = TDT.Select("TaskMonth='" + vTaskMonth + "'");
                    foreach (DataRow drTask in drTasks)
                    {
                        lTask = new Dictionary<string, string>();
                        lTask.Add("TaskId", Convert.ToString(drTask["TaskId"]));
                        lTask.Add("TaskName", Convert.ToString(drTask["TaskName"]));

                        // 1900-01-01 marks a task with no date; its date fields are sent empty and
                        // it is never flagged overdue.
                        if (Convert.ToDateTime(drTask["TaskDate"]).ToString("yyyy-MM-dd") == "1900-01-01")
                        {
                            lTask.Add("TaskDate", "");
                            lTask.Add("TaskDateFull", "");
                        }
                        else
                        {
                            lTask.Add("TaskDate", Convert.ToDateTime(drTask["TaskDate"]).ToString("dd-MMM"));
                            lTask.Add("TaskDateFull", Convert.ToDateTime(drTask["TaskDate"]).ToString("dd/MM/yyyy"));
                        }
                        
                        lTask.Add("IsDone", Convert.ToString(drTask["IsDone"]));
                        // vTaskYear is overwritten on each row, so the period's year comes from
                        // the last task in the group. Within one window a month number belongs to
                        // a single year.
                        vTaskYear = Convert.ToInt32(drTask["TaskYear"]);
                        int vTaskAssignToId = Convert.ToInt32(drTask["AssignToId"]);
                        if (vTaskAssignToId == vUserId)
                        {
                            lTask.Add("AssignToId", "");
                            lTask.Add("AssignTo", "");
                        }
                        else
                        {
                            lTask.Add("AssignToId", Convert.ToString(drTask["AssignToId"]));
                            lTask.Add("AssignTo", Convert.ToString(drTask["AssignTo"]));
                        }
                        lTask.Add("RemindMe", Convert.ToString(drTask["RemindMe"]));

                        DateTime dt = Convert.ToDateTime(drTask["TaskDate"]);
                        int vIsDone = Convert.ToInt32(drTask["IsDone"]);
                        if (vIsDone == 0)
                        {
                            // The sentinel check keeps undated tasks from being flagged overdue,
                            // because their 1900 date is always in the past.
                            if (dt.Date < DateTime.Now.Date && dt.ToString("yyyy-MM-dd") != "1900-01-01")
                            {
                                lTask.Add("RedFlag", "1");
                            }
                            else
                            {
                                lTask.Add("RedFlag", "0");
                            }
                        }
                        else
                        {
                            lTask.Add("RedFlag", "0");
                        }
                        lTaskList.Add(lTask);
                    }

                    Dictionary<string, object> lPeriod = new Dictionary<string, object>();
                    // The month name comes from the current thread culture. PeriodDate rebuilds
                    // the month's first day from the grouped month and year: 3 and 2024 give
                    // 01/03/2024.
                    lPeriod.Add("PeriodName", DateTimeFormatInfo.CurrentInfo.GetMonthName(vTaskMonth));
                    lPeriod.Add("PeriodNo", Convert.ToString(vTaskMonth));
                    lPeriod.Add("PeriodValue", Convert.ToString(vTaskMonth) + "|" + Convert.ToString(vTaskYear));
                    lPeriod.Add("PeriodDate", new DateTime(vTaskYear, vTaskMonth, 1).ToString("dd/MM/yyyy"));
                    lPeriod.Add("Task", lTaskList);

                    lPeriodList.Add(lPeriod);
                }

                //For TaskDetails
                DataTable GTDT = ocTask.GetAllTaskDetails(vEventId);
                if (GTDT == null)
                {
                    throw new Exception(ocTask.ErrorLog);
                }
                int vTotalTask = GTDT.Rows.Count;
                DataRow[] drpenddone = GTDT.Select("IsDone='0'");
                int vPenddingTask = 0;
                if (drpenddone.Length != 0)
                {
                    vPenddingTask = drpenddone.Length;
                }
                DataRow[] drdone = GTDT.Select("IsDone='1'");
                int vCompletedTask = 0;
                if (drdone.Length != 0)
                {
                    vCompletedTask = drdone.Length;
                }

                Dictionary<string, object> lResult = new Dictionary<string, object>();
                lResult.Add("AllTaskCount", Convert.ToString(vTotalTask));
                lResult.Add("PenddingTask", Convert.ToString(vPenddingTask));
                lResult.Add("CompletedTask", Convert.ToString(vCompletedTask));
                lResult.Add("TaskDetails", lPeriodList);

                return giveJson(lResult);
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                // The failure is recorded, and the caller sees an empty string in place of JSON.
                cErrorLog = "GetMonthlyTaskDetailsNew :" + ex.Message;

                return string.Empty;
            }
        }

        /// <summary>
        /// Returns the tasks between two given dates as a single period, followed by event-wide
        /// totals. The period is labelled with the month and year of vFromDate, whatever span the
        /// range has. Undated tasks are skipped, and unlike the monthly methods it produces no
        /// TaskDateFull or PeriodDate.
        /// </summary>
        public string GetTaskDetailsRange(DateTime vFromDate, DateTime vToDate, int vEventId, int vTStatus, string vTaskSearch, int vLimit, int vPageNo,int vUserId)
        {
            try
            {
                //Clear error before processing
                ClearErrors();

                //Create range month dates
                List<Dictionary<string, object>> lPeriodList = new List<Dictionary<string, object>>();
                // The period label uses only vFromDate: a range from 2024-03-10 to 2024-05-20
                // gives PeriodName March and PeriodValue 3|2024.
                string vMonthName = vFromDate.ToString("MMMM");
                int vMonth = vFromDate.Month;
                int vYear = vFromDate.Year;

                //Get tasks details.
                DataTable TDT = ocTask.GetTaskDetails(vFromDate.Date, vToDate.Date, vEventId, vTStatus, vTaskSearch, vLimit, vPageNo);
                if (TDT == null)
                {
                    throw new Exception(ocTask.ErrorLog);
                }

                //For each month fill an array
                List<Dictionary<string, string>> lTaskList = new List<Dictionary<string, string>>();
                if (TDT.Rows.Count > 0)
                {
                    foreach (DataRow dr in TDT.Rows)
                    {
                        // Rows dated 1900-01-01 are dropped here, so the output never contains
                        // undated tasks even when the query returns them.
                        if (Convert.ToDateTime(dr["TaskDate"]).ToString("yyyy-MM-dd") != "1900-01-01")
                        {
                            //Fill each task in array.
                            Dictionary<string, string> lTask = new Dictionary<string, string>();
                            lTask.Add("TaskId", Convert.ToString(dr["TaskId"]));
                            lTask.Add("TaskName", Convert.ToString(dr["TaskName"]));
                            lTask.Add("TaskDate", Convert.ToDateTime(dr["TaskDate"]).ToString("dd-MMM"));
                            lTask.Add("IsDone", Convert.ToString(dr["IsDone"]));
                            int vTaskAssignToId = Convert.ToInt32(dr["AssignToId"]);
                            if (vTaskAssignToId == vUserId)
                            {
                                lTask.Add("AssignToId", "");
                                lTask.Add("AssignTo", "");
                            }
                            else
                            {
                                lTask.Add("AssignToId", Convert.ToString(dr["AssignToId"]));
                                lTask.Add("AssignTo", Convert.ToString(dr["AssignTo"]));
                            }
                            
                            lTask.Add("RemindMe", Convert.ToString(dr["RemindMe"]));

                            DateTime dt = Convert.ToDateTime(dr["TaskDate"]);
                            int vIsDone = Convert.ToInt32(dr["IsDone"]);
                            if (vIsDone == 0)
                            {
                                if (dt.Date < DateTime.Now.Date)
                                {
                                    lTask.Add("RedFlag", "1");
                                }
                                else
                                {
                                    lTask.Add("RedFlag", "0");
                                }
                            }
                            else
                            {
                                lTask.Add("RedFlag", "0");
                            }
                            //Add the tasks into lst object
                            lTaskList.Add(lTask);
                        }
                    }
                }

                //Get the task for each month and add it into Month object.
                Dictionary<string, object> lPeriod = new Dictionary<string, object>();
                // The single period is always present, with an empty Task array when nothing
                // matched.
                lPeriod.Add("PeriodName", vMonthName);
                lPeriod.Add("PeriodValue", Convert.ToString(vMonth) + "|" + Convert.ToString(vYear));
                lPeriod.Add("Task", lTaskList);
                lPeriodList.Add(lPeriod);

                //For TaskDetails
                DataTable GTDT = ocTask.GetAllTaskDetails(vEventId);
                if (GTDT == null)
                {
                    throw new Exception(ocTask.ErrorLog);
                }
                int vTotalTask = GTDT.Rows.Count;
                DataRow[] drpenddone = GTDT.Select("IsDone='0'");
                int vPenddingTask = 0;
                if (drpenddone.Length != 0)
                {
                    vPenddingTask = drpenddone.Length;
                }
                DataRow[] drdone = GTDT.Select("IsDone='1'");
                int vCompletedTask = 0;
                if (drdone.Length != 0)
                {
                    vCompletedTask = drdone.Length;
                }

                Dictionary<string, object> lResult = new Dictionary<string, object>();
                lResult.Add("AllTaskCount", Convert.ToString(vTotalTask));
                lResult.Add("PenddingTask", Convert.ToString(vPenddingTask));
                lResult.Add("CompletedTask", Convert.ToString(vCompletedTask));
                lResult.Add("TaskDetails", lPeriodList);
                return giveJson(lResult);
            }
            catch (Exception ex)
            {
                // On failure an empty string is returned, and the reason is in cErrorLog.
                cErrorFlag = true;
                cErrorLog = "GetTaskDetailsRange :" + ex.Message;

                return string.Empty;
            }
        }

        /// <summary>
        /// Returns the tasks that ocTask.GetTaskWithoutDate yields as one unnamed period, plus
        /// event-wide totals. The assignee is always sent, because no user id is supplied here to
        /// blank it.
        /// </summary>
        public string GetTaskWithoutDate(int vEventId, int vTStatus)
        {
            try
            {
                //Clear error before processing
                ClearErrors();

                //Create range month dates
                List<Dictionary<string, object>> lPeriodList = new List<Dictionary<string, object>>();

                //Get tasks details.
                DataTable TDT = ocTask.GetTaskWithoutDate(vEventId, vTStatus);
                if (TDT == null)
                {
                    throw new Exception(ocTask.ErrorLog);
                }

                //For each month fill an array
                List<Dictionary<string, string>> lTaskList = new List<Dictionary<string, string>>();
                if (TDT.Rows.Count > 0)
                {
                    foreach (DataRow dr in TDT.Rows)
                    {
                        //Fill each task in array.
                        Dictionary<string, string> lTask = new Dictionary<string, string>();
                        lTask.Add("TaskId", Convert.ToString(dr["TaskId"]));
                        lTask.Add("TaskName", Convert.ToString(dr["TaskName"]));
                        lTask.Add("TaskDate", Convert.ToDateTime(dr["TaskDate"]).ToString("dd-MMM"));
                        // TaskDateFull uses dashes here, such as 05-03-2024, where the other
                        // methods use slashes.
                        lTask.Add("TaskDateFull", Convert.ToDateTime(dr["TaskDate"]).ToString("dd-MM-yyyy"));                            
                        lTask.Add("IsDone", Convert.ToString(dr["IsDone"]));
                        lTask.Add("AssignToId", Convert.ToString(dr["AssignToId"]));
                        lTask.Add("AssignTo", Convert.ToString(dr["AssignTo"]));
                        lTask.Add("RemindMe", Convert.ToString(dr["RemindMe"]));
                        DateTime dt = Convert.ToDateTime(dr["TaskDate"]);
                        int vIsDone = Convert.ToInt32(dr["IsDone"]);
                        if (vIsDone == 0)
                        {
                            // Undated tasks carrying the 1900-01-01 marker stay unflagged, while
                            // any other open task dated before today gets 1.
                            if (dt.Date < DateTime.Now.Date && dt.ToString("yyyy-MM-dd") != "1900-01-01")
                            {
                                lTask.Add("RedFlag", "1");
                            }
                            else
                            {
                                lTask.Add("RedFlag", "0");
                            }
                        }
                        else
                        {
                            lTask.Add("RedFlag", "0");
                        }
                        //Add the tasks into lst object
                        lTaskList.Add(lTask);
                    }
                }

                //Get the task for each month and add it into Month object.
                Dictionary<string, object> lPeriod = new Dictionary<string, object>();
                // A blank name and a bare bar keep the PeriodName and PeriodValue keys of the
                // monthly results, but with no month or year in them.
                lPeriod.Add("PeriodName", "");
                lPeriod.Add("PeriodValue", "|");
                lPeriod.Add("Task", lTaskList);
                lPeriodList.Add(lPeriod);

                //For TaskDetails
                DataTable GTDT = ocTask.GetAllTaskDetails(vEventId);
                if (GTDT == null)
                {
                    throw new Exception(ocTask.ErrorLog);
                }
                int vTotalTask = GTDT.Rows.Count;
                DataRow[] drpenddone = GTDT.Select("IsDone='0'");
                int vPenddingTask = 0;
                if (drpenddone.Length != 0)
                {
                    vPenddingTask = drpenddone.Length;
                }
                DataRow[] drdone = GTDT.Select("IsDone='1'");
                int vCompletedTask = 0;
                if (drdone.Length != 0)
                {
                    vCompletedTask = drdone.Length;
                }

                Dictionary<string, object> lResult = new Dictionary<string, object>();
                lResult.Add("AllTaskCount", Convert.ToString(vTotalTask));
                lResult.Add("PenddingTask", Convert.ToString(vPenddingTask));
                lResult.Add("CompletedTask", Convert.ToString(vCompletedTask));
                lResult.Add("TaskDetails", lPeriodList);
                return giveJson(lResult);
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                // Failure is recorded like in the other methods, and the empty return tells the
                // caller to read cErrorLog.
                cErrorLog = "GetTaskWithoutDate :" + ex.Message;

                return string.Empty;
            }
        }

        /// <summary>
        /// Returns the tasks from ocTask.GetTop5PenddingTaskNoDate under a single Tasks key, with
        /// no period grouping, totals or RedFlag. On failure it returns the cErrorLog text itself
        /// instead of an empty string, so callers must check cErrorFlag rather than test for an
        /// empty result.
        /// </summary>
        public string GetTop5PenddingTaskNoDate(int vEventId,int vUserId)
        {
            try
            {
                //Clear error before processing.
                ClearErrors();

                //Get top pendding tasks of the event.
                DataTable TDT = ocTask.GetTop5PenddingTaskNoDate(vEventId, vUserId);
                if (TDT == null)
                {
                    throw new Exception(ocTask.ErrorLog);
                }

                List<Dictionary<string, string>> lTaskList = new List<Dictionary<string, string>>();
                if (TDT.Rows.Count > 0)
                {
                    foreach (DataRow dr in TDT.Rows)
                    {
                        Dictionary<string, string> lTask = new Dictionary<string, string>();
                        lTask.Add("TaskId", Convert.ToString(dr["TaskId"]));
                        lTask.Add("TaskName", Convert.ToString(dr["TaskName"]));
                        // The date format uses a space, such as 05 Mar, unlike the dash used by
                        // the other methods.
                        lTask.Add("TaskDate", Convert.ToDateTime(dr["TaskDate"]).ToString("dd MMM"));
                        lTask.Add("IsDone", Convert.ToString(dr["IsDone"]));
                        lTask.Add("RemindMe", Convert.ToString(dr["RemindMe"]));                       
                        //Add the tasks into lst object
                        lTaskList.Add(lTask);
                    }
                }

                Dictionary<string, object> lResult = new Dictionary<string, object>();
                lResult.Add("Tasks", lTaskList);
                return giveJson(lResult);
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "GetTop5PenddingTaskNoDate :" + ex.Message;
                return cErrorLog;
            }
        }

        /// <summary>
        /// Writes the twelve-month task calendar anchored on the wedding date to an XML file at
        /// vFilePath. It returns true on success and false after recording the error. Unlike
        /// GetMonthlyTaskDetails, every month gets a TaskDetail element even when it has no tasks,
        /// assignees are never blanked, and PeriodValue holds only the year.
        /// </summary>
        public bool GetMonthlyTaskDetailsXML(int vEventId, int vTStatus, string vTaskSearch, string vFilePath, int vLimit, int vPageNo)
        {
            try
            {
                //Clear error before processing.
                ClearErrors();

                //Get wedding date.
                DateTime WeddingDate = ocTask.GetWeddingDate(vEventId);
                if (WeddingDate.ToString("yyyy-MM-dd") == "1900-01-01")
                {
                    if (ocTask.ErrorFlag == true)
                    {
                        throw new Exception(ocTask.ErrorLog);
                    }
                }

                //Create XML document.
                XmlDocument tXMLDocument = new XmlDocument();

                //Create XML declaration.
                XmlDeclaration XMLDeclaration;
                // The declaration has to be the document's first child, so it is appended before
                // the root element.
                XMLDeclaration = tXMLDocument.CreateXmlDeclaration("1.0", "utf-8", null);
                tXMLDocument.AppendChild(XMLDeclaration);

                //Create root node.
                XmlElement root = tXMLDocument.CreateElement("TaskDetails");
                tXMLDocument.AppendChild(root);

                //Create month dates.
                DateTime dfd = WeddingDate.AddMonths(-11);
                DateTime FDate = new DateTime(dfd.Year, dfd.Month, 1);
                int LastDate = DateTime.DaysInMonth(dfd.Year, dfd.Month);
                DateTime LDate = new DateTime(dfd.Year, dfd.Month, LastDate);
                int vCounter = 1;
                int vCounter2 = 1;
                //While loop for generate month
                while (vCounter <= 12)
                {
                    // The month element is attached to root before it is filled. Task children are
                    // added first, so each TaskDetail lists its Task elements followed by
                    // PeriodName, PeriodValue and PeriodDate.
                    XmlElement TaskDetailNode = tXMLDocument.CreateElement("TaskDetail");
                    root.AppendChild(TaskDetailNode);

                    string vMonthName = FDate.ToString("MMMM");
                    int vYear = FDate.Year;

                    DataTable TDT = ocTask.GetTaskDetails(FDate.Date, LDate.Date, vEventId, vTStatus, vTaskSearch, vLimit, vPageNo);
                    if (TDT == null)
                    {
                        throw new Exception(ocTask.ErrorLog);
                    }

                    
                    if (TDT.Rows.Count > 0)
                    {
                        foreach (DataRow dr in TDT.Rows)
                        {
                            XmlElement TaskNode = tXMLDocument.CreateElement("Task");
                            TaskDetailNode.AppendChild(TaskNode);

                            XmlElement xmlTaskId = tXMLDocument.CreateElement("TaskId");
                            xmlTaskId.InnerText = Convert.ToString(dr["TaskId"]);
                            TaskNode.AppendChild(xmlTaskId);

                            XmlElement xmlTaskName = tXMLDocument.CreateElement("TaskName");
                            // InnerText escapes markup characters, so a task name containing < or
                            // & is stored as text rather than breaking the document.
                            xmlTaskName.InnerText = Convert.ToString(dr["TaskName"]);
                            TaskNode.AppendChild(xmlTaskName);

                            XmlElement xmlTaskDate = tXMLDocument.CreateElement("TaskDate");
                            xmlTaskDate.InnerText = Convert.ToDateTime(dr["TaskDate"]).ToString("dd-MMM");
                            TaskNode.AppendChild(xmlTaskDate);

                            XmlElement xmlTaskDateFull = tXMLDocument.CreateElement("TaskDateFull");
                            xmlTaskDateFull.InnerText = Convert.ToDateTime(dr["TaskDate"]).ToString("dd/MM/yyyy");
                            TaskNode.AppendChild(xmlTaskDateFull);

                            XmlElement xmlIsDone = tXMLDocument.CreateElement("IsDone");
                            xmlIsDone.InnerText = Convert.ToString(dr["IsDone"]);
                            TaskNode.AppendChild(xmlIsDone);

                            XmlElement xmlAssignToId = tXMLDocument.CreateElement("AssignToId");
                            xmlAssignToId.InnerText = Convert.ToString(dr["AssignToId"]);
                            TaskNode.AppendChild(xmlAssignToId);

                            XmlElement xmlAssignTo = tXMLDocument.CreateElement("AssignTo");
                            xmlAssignTo.InnerText = Convert.ToString(dr["AssignTo"]);
                            TaskNode.AppendChild(xmlAssignTo);

                            XmlElement xmlRemindMe = tXMLDocument.CreateElement("RemindMe");
                            xmlRemindMe.InnerText = Convert.ToString(dr["RemindMe"]);
                            TaskNode.AppendChild(xmlRemindMe);

                            DateTime dt = Convert.ToDateTime(dr["TaskDate"]);
                            int vIsDone = Convert.ToInt32(dr["IsDone"]);
                            // RedFlag is always the last child of each Task element. It is 1 only
                            // for an open task dated before today.
                            if (vIsDone == 0)
                            {
                                if (dt.Date < DateTime.Now.Date)
                                {
                                    XmlElement xmlRedFlag = tXMLDocument.CreateElement("RedFlag");
                                    xmlRedFlag.InnerText = "1";
                                    TaskNode.AppendChild(xmlRedFlag);
                                }
                                else
                                {
                                    XmlElement xmlRedFlag = tXMLDocument.CreateElement("RedFlag");
                                    xmlRedFlag.InnerText = "0";
                                    TaskNode.AppendChild(xmlRedFlag);
                                }
                            }
                            else
                            {
                                XmlElement xmlRedFlag = tXMLDocument.CreateElement("RedFlag");
                                xmlRedFlag.InnerText = "0";
                                TaskNode.AppendChild(xmlRedFlag);
                            }
                        }
                    }

                    XmlElement xmlPeriodName = tXMLDocument.CreateElement("PeriodName");
                    xmlPeriodName.InnerText =vMonthName;
                    TaskDetailNode.AppendChild(xmlPeriodName);

                    XmlElement xmlPeriodValue = tXMLDocument.CreateElement("PeriodValue");
                    // PeriodValue carries the year alone, such as 2023, not the month|year pair
                    // used in the JSON output.
                    xmlPeriodValue.InnerText = Convert.ToString(vYear);
                    TaskDetailNode.AppendChild(xmlPeriodValue);

                    XmlElement xmlPeriodDate = tXMLDocument.CreateElement("PeriodDate");
                    xmlPeriodDate.InnerText = FDate.ToString("dd/MM/yyyy");
                    TaskDetailNode.AppendChild(xmlPeriodDate);

                    //Read next month date
                    dfd = FDate.AddMonths(vCounter2);
                    FDate = new DateTime(dfd.Year, dfd.Month, 1);
                    LastDate = DateTime.DaysInMonth(dfd.Year, dfd.Month);
                    LDate = new DateTime(dfd.Year, dfd.Month, LastDate);
                    vCounter++;
                }

                //For TaskDetails
                DataTable GTDT = ocTask.GetAllTaskDetails(vEventId);
                if (GTDT == null)
                {
                    throw new Exception(ocTask.ErrorLog);
                }
                int vTotalTask = GTDT.Rows.Count;
                DataRow[] drpenddone = GTDT.Select("IsDone='0'");
                int vPenddingTask = 0;
                if (drpenddone.Length != 0)
                {
                    vPenddingTask = drpenddone.Length;
                }
                DataRow[] drdone = GTDT.Select("IsDone='1'");
                int vCompletedTask = 0;
                if (drdone.Length != 0)
                {
                    vCompletedTask = drdone.Length;
                }
                // The counts and the requested status are appended after all twelve TaskDetail
                // elements, so they close the root element.
                XmlElement xmlAllTaskCount = tXMLDocument.CreateElement("AllTaskCount");
                xmlAllTaskCount.InnerText = Convert.ToString(vTotalTask);
                root.AppendChild(xmlAllTaskCount);
                XmlElement xmlPenddingTask = tXMLDocument.CreateElement("PenddingTask");
                xmlPenddingTask.InnerText = Convert.ToString(vPenddingTask);
                root.AppendChild(xmlPenddingTask);
                XmlElement xmlCompletedTask = tXMLDocument.CreateElement("CompletedTask");
                xmlCompletedTask.InnerText = Convert.ToString(vCompletedTask);
                root.AppendChild(xmlCompletedTask);
                XmlElement xmlTStatus = tXMLDocument.CreateElement("TStatus");
                xmlTStatus.InnerText = Convert.ToString(vTStatus);
                root.AppendChild(xmlTStatus);
                // Save writes the file at vFilePath and replaces any existing file. A bad path or
                // missing permissions throws, and the method then returns false.
                tXMLDocument.Save(vFilePath);

                return true;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                // A false return carries no reason; the method name and message are kept in
                // cErrorLog.
                cErrorLog = "GetMonthlyTaskDetailsXML :" + ex.Message;

                return false;
            }
        }
    }
}
