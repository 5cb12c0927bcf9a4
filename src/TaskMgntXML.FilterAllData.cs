/*
 * Builds one JSON string that describes a page of tasks for an event, in two shapes: grouped
 * buckets under "TaskDetails" and a flat list under "Tasks". Task rows come from one of several
 * ocTask queries, chosen by the without-date flag, the role, and whether the date range uses the
 * 1900-01-01 "no date" value. The grouping has two modes. If the event has no top event date,
 * tasks are split into dated, undated and AgoGroup buckets. Otherwise they are split by year and
 * month, and tasks within seven days of the top event date are pulled into two extra buckets at
 * the end. Summary counts come from a separate unpaged query, and every failure is caught and
 * reported through cErrorFlag and cErrorLog.
 */
using System;
using System.Data;
using Core;
using Guest;
using ErrorHandler;
using Jayrock.Json.Conversion;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace TaskMaster
{
    public partial class TaskMgntXML
    {


        /// <summary>
        /// Returns the serialized result, or string.Empty after recording an error. vTWDFlag of 0
        /// means a date-based listing; any other value uses the without-date queries and blanks
        /// every period field. vLimit and vPageNo go only to the task queries, so paging affects
        /// the buckets and the flat list but not the three counts. A vFromDate or vToDate of
        /// 1900-01-01 is treated as "not given".
        /// </summary>
        public string GetTaskFilterAllData(DateTime vFromDate, DateTime vToDate, int vTaskStatus, int vLimit, int vPageNo, int vUserId, int vEventId, int vRoleId, int vTWDFlag, string vSearchStr)
        {
            // Every thrown exception ends in the catch at the bottom, including the ones raised
            // here from null query results and conversion errors on odd column values. The caller
            // therefore sees only an empty string plus the error fields.
            try
            {
                // vAssignToId is the caller's assignee id for this event. It picks the per-user
                // queries for role 4 and decides whether an assignee name is blanked. A zero
                // result only counts as a failure when OcGst also raised its error flag; a plain
                // zero continues, and then only tasks whose AssignToId is 0 are treated as the
                // caller's own.
                int vAssignToId = OcGst.GetUserEventsIdForRole(vUserId, vEventId);
                if (vAssignToId == 0)
                {
                    if (OcGst.ErrorFlag)
                    {
                        throw new Exception(OcGst.ErrorLog);
                    }
                }
                // Clears errors only after the OcGst check, so an error raised during the lookup
                // is thrown, not wiped.
                ClearErrors();
                // Holds tasks on or after the top event date (vDays <= 0) in the grouped mode.
                // Columns are added by name only, so every column is a string column. The
                // positional Rows.Add calls further down must list values in exactly this column
                // order.
                DataTable dtFutureTable = new DataTable();
                dtFutureTable.Columns.Add("TaskId");
                dtFutureTable.Columns.Add("TaskName");
                dtFutureTable.Columns.Add("NewTaskDate");
                dtFutureTable.Columns.Add("TaskDate");
                dtFutureTable.Columns.Add("TaskDateFull");
                dtFutureTable.Columns.Add("IsDone");
                dtFutureTable.Columns.Add("AssignToId");
                dtFutureTable.Columns.Add("AssignTo");
                dtFutureTable.Columns.Add("RemindMe");
                dtFutureTable.Columns.Add("TaskTime");
                dtFutureTable.Columns.Add("RemindDate");
                dtFutureTable.Columns.Add("NewRemindDate");
                dtFutureTable.Columns.Add("RemindDateFull");
                dtFutureTable.Columns.Add("RedFlag");
                dtFutureTable.Columns.Add("AgoGroup");
                dtFutureTable.Columns.Add("TaskMonth");
                dtFutureTable.Columns.Add("TaskYear");


                // Same 17 columns as dtFutureTable. It collects tasks 1 to 7 days before the top
                // event date, which are later emitted as their own bucket instead of under their
                // month.
                DataTable dtWeddingTable = new DataTable();
                dtWeddingTable.Columns.Add("TaskId");
                dtWeddingTable.Columns.Add("TaskName");
                dtWeddingTable.Columns.Add("NewTaskDate");
                dtWeddingTable.Columns.Add("TaskDate");
                dtWeddingTable.Columns.Add("TaskDateFull");
                dtWeddingTable.Columns.Add("IsDone");
                dtWeddingTable.Columns.Add("AssignToId");
                dtWeddingTable.Columns.Add("AssignTo");
                dtWeddingTable.Columns.Add("RemindMe");
                dtWeddingTable.Columns.Add("TaskTime");
                dtWeddingTable.Columns.Add("RemindDate");
                dtWeddingTable.Columns.Add("NewRemindDate");
                dtWeddingTable.Columns.Add("RemindDateFull");
                dtWeddingTable.Columns.Add("RedFlag");
                dtWeddingTable.Columns.Add("AgoGroup");
                dtWeddingTable.Columns.Add("TaskMonth");
                dtWeddingTable.Columns.Add("TaskYear");

                
                // The paged task rows that every later section reads. Each query branch below must
                // assign it or throw, so the grouping code never sees a null table.
                DataTable tData = new DataTable();
                // Date-based path. The from date may be filled in from the event, and the to date
                // decides between ranged and open-ended queries.
                if (vTWDFlag == 0)
                {

                    // A from date of 1900-01-01 means "not given", so both ends of the range are
                    // replaced by the event's stored from and to dates.
                    if (vFromDate.ToString("yyyy-MM-dd") == "1900-01-01")
                    {
                        DataTable dtDate = ocTask.GetTaskFromToDate(vEventId);
                        if (dtDate == null)
                        {
                            throw new Exception(ocTask.ErrorLog);
                        }
                        if (dtDate != null)
                        {
                            // If several rows come back, the last row's dates win. If none come
                            // back, vFromDate stays 1900-01-01 and vToDate keeps its passed value,
                            // so the to-date test below still decides the query.
                            foreach (DataRow drDate in dtDate.Rows)
                            {
                                vFromDate = Convert.ToDateTime(drDate["FromDate"]);
                                vToDate = Convert.ToDateTime(drDate["ToDate"]);
                            }
                        }
                    }

                    // Role 4 gets the per-user queries that also take vAssignToId. Every other
                    // role id gets the event-wide variants with the same filters.
                    if (vRoleId == 4)
                    {
                        //No To Date
                        if (vToDate.ToString("yyyy-MM-dd") == "1900-01-01")
                        {
                            // With no to date, no date bounds are passed at all, even if vFromDate
                            // was set, and only status, search text and paging filter the rows.
                            tData = ocTask.GetUserTaskDateWithLimit(vEventId, vTaskStatus, vSearchStr, vLimit, vPageNo, vAssignToId);

                            if (tData == null)
                            {
                                throw new Exception(ocTask.ErrorLog);
                            }
                        }

                        else
                        {
                            //have to date

                            tData = ocTask.GetTaskDetailsUserId(vFromDate.Date, vToDate.Date, vEventId, vTaskStatus, vSearchStr, vAssignToId, vLimit, vPageNo);
                            if (tData == null)
                            {
                                throw new Exception(ocTask.ErrorLog);
                            }
                        }
                    }

                    else
                    {
                        //No To Date
                        if (vToDate.ToString("yyyy-MM-dd") == "1900-01-01")
                        {
                            // Event-wide counterpart of the no-to-date query. It has no assignee
                            // argument, so tasks assigned to anyone in the event are returned.
                            tData = ocTask.GetTaskDateWithLimit(vEventId, vTaskStatus, vSearchStr, vLimit, vPageNo);

                            if (tData == null)
                            {
                                throw new Exception(ocTask.ErrorLog);
                            }
                        }

                        else
                        {
                            //have to date
                            tData = ocTask.GetTaskDetails(vFromDate.Date, vToDate.Date, vEventId, vTaskStatus, vSearchStr, vLimit, vPageNo);
                            if (tData == null)
                            {
                                throw new Exception(ocTask.ErrorLog);
                            }
                        }
                    }
                }
                else
                {
                    // Without-date listing (vTWDFlag not 0): the date range, including any
                    // 1900-01-01 handling, is skipped, and only status, search and paging apply.
                    if (vRoleId == 4)
                    {
                        tData = ocTask.GetUserTaskWithoutDateWithLimit(vEventId, vTaskStatus, vSearchStr, vLimit, vPageNo, vAssignToId);

                        if (tData == null)
                        {
                            throw new Exception(ocTask.ErrorLog);
                        }
                    }
                    else
                    {
                        tData = ocTask.GetTaskWithoutDateWithLimit(vEventId, vTaskStatus, vSearchStr, vLimit, vPageNo);
                        if (tData == null)
                        {
                            throw new Exception(ocTask.ErrorLog);
                        }
                    }
                }

                // A result of 1900-01-01 picks the simpler grouping mode below. It is an error
                // only when ocTask's error flag is also set; otherwise it just means the event has
                // no top date.
                DateTime vTopEventDate = ocTask.GetTopEventDate(vEventId);
                if (vTopEventDate.ToString("yyyy-MM-dd") == "1900-01-01")
                {
                    if (ocTask.ErrorFlag)
                    {
                        throw new Exception(ocTask.ErrorLog);
                    }
                }


                // Returned as "FilterFlag": "0" for the dated/undated/AgoGroup grouping, "1" for
                // the year/month grouping around the top event date.
                int vFilterFlag = 0;
                // Ordered list of buckets. Each holds PeriodName, PeriodNo, PeriodValue,
                // PeriodDate and a "Task" list of string dictionaries. The order buckets are added
                // in is the order they are serialized.
                List<Dictionary<string, object>> DataCollection = new List<Dictionary<string, object>>();
                // First mode: no top event date, so three kinds of bucket are built in a fixed
                // order: dated tasks, undated tasks with no AgoGroup, then one bucket per
                // AgoGroup.
                if (vTopEventDate.ToString("yyyy-MM-dd") == "1900-01-01")
                {
                    vFilterFlag = 0;
                    //a) With Date in Future
                    DataRow[] drFutureTask = tData.Select("TaskYear<>'1900'", "TaskDate ASC");
                    // The whole dated bucket is skipped when the page has no dated rows, so
                    // DataCollection may start with the undated bucket or be empty.
                    if (drFutureTask.Length > 0)
                    {

                        // All dated tasks go into one list, in ascending TaskDate order from the
                        // Select above.
                        List<Dictionary<string, string>> EntriesTaskFuture = new List<Dictionary<string, string>>();
                        Dictionary<string, string> TaskData;
                        foreach (DataRow drFuture in drFutureTask)
                        {
                            TaskData = new Dictionary<string, string>();
                            TaskData.Add("TaskId", Convert.ToString(drFuture["TaskId"]));
                            TaskData.Add("TaskName", Convert.ToString(drFuture["TaskName"]));
                            // For a 1900-01-01 date, only TaskDate and TaskDateFull are written as
                            // empty strings and the NewTaskDate key is left out entirely.
                            // Consumers must handle that key being absent.
                            if (Convert.ToDateTime(drFuture["TaskDate"]).ToString("yyyy-MM-dd") == "1900-01-01")
                            {
                                TaskData.Add("TaskDate", "");
                                TaskData.Add("TaskDateFull", "");
                            }
                            else
                            {
                                DateTime vTaskDateValue = Convert.ToDateTime(drFuture["TaskDate"]);
                                string vHumanisedDate = HumanisedDate(vTaskDateValue);
                                TaskData.Add("NewTaskDate", vHumanisedDate);
                                // "dd-MMM" gives a short form such as "05-Jun" using the current
                                // culture's month abbreviation, while TaskDateFull keeps day,
                                // month and year as "05/06/yyyy".
                                TaskData.Add("TaskDate", Convert.ToDateTime(drFuture["TaskDate"]).ToString("dd-MMM"));
                                TaskData.Add("TaskDateFull", Convert.ToDateTime(drFuture["TaskDate"]).ToString("dd/MM/yyyy"));
                            }
                            TaskData.Add("IsDone", Convert.ToString(drFuture["IsDone"]));
                            int vTaskAssignToId = Convert.ToInt32(drFuture["AssignToId"]);
                            // Tasks assigned to the caller have their assignee blanked, so only
                            // tasks owned by someone else show a name.
                            if (vTaskAssignToId == vAssignToId)
                            {
                                TaskData.Add("AssignToId", "");
                                TaskData.Add("AssignTo", "");
                            }
                            else
                            {
                                TaskData.Add("AssignToId", Convert.ToString(drFuture["AssignToId"]));
                                TaskData.Add("AssignTo", Convert.ToString(drFuture["AssignTo"]));
                            }
                            TaskData.Add("RemindMe", Convert.ToString(drFuture["RemindMe"]));
                            TaskData.Add("TaskTime", Convert.ToString(drFuture["TaskTime"]));
                            // Unlike the task date, a missing reminder still writes NewRemindDate
                            // as an empty string, so all three reminder keys are always present in
                            // these bucket entries.
                            if (Convert.ToDateTime(drFuture["RemindDate"]).ToString("yyyy-MM-dd") == "1900-01-01")
                            {
                                TaskData.Add("RemindDate", "");
                                TaskData.Add("RemindDateFull", "");
                                TaskData.Add("NewRemindDate", "");
                            }
                            else
                            {
                                TaskData.Add("RemindDate", Convert.ToDateTime(drFuture["RemindDate"]).ToString("dd-MMM"));
                                DateTime vRemindDateValue = Convert.ToDateTime(drFuture["RemindDate"]);
                                string vHumanisedDate = HumanisedDate(vRemindDateValue);
                                TaskData.Add("NewRemindDate", vHumanisedDate);
                                TaskData.Add("RemindDateFull", Convert.ToDateTime(drFuture["RemindDate"]).ToString("dd/MM/yyyy"));
                            }
                            // A task is flagged red only when it is not done and its date is
                            // before today. Time of day is ignored. A done value other than 0
                            // never turns red.
                            DateTime vTaskDate = Convert.ToDateTime(drFuture["TaskDate"]);
                            int vIsDone = Convert.ToInt32(drFuture["IsDone"]);
                            if (vIsDone == 0)
                            {
                                if (vTaskDate.Date < DateTime.Now.Date)
                                {
                                    TaskData.Add("RedFlag", "1");
                                }
                                else
                                {
                                    TaskData.Add("RedFlag", "0");
                                }
                            }
                            else
                            {
                                TaskData.Add("RedFlag", "0");
                            }
                            EntriesTaskFuture.Add(TaskData);


                        }

                        // Each bucket dictionary is new, so the four Period keys are never added
                        // twice. The same literal label fills all four fields in the dated case.
                        Dictionary<string, object> MethodReturn = new Dictionary<string, object>();
                        if (vTWDFlag == 0)
                        {
                            MethodReturn.Add("PeriodName", "Tasks With Date");
                            MethodReturn.Add("PeriodNo", "Tasks With Date");
                            MethodReturn.Add("PeriodValue", "Tasks With Date");
                            MethodReturn.Add("PeriodDate", "Tasks With Date");
                        }
                        else
                        {
                            // In without-date listings every bucket gets empty period fields and
                            // PeriodValue "|". That is the same "month|year" shape as the
                            // year/month mode, with both parts empty.
                            MethodReturn.Add("PeriodName", "");
                            MethodReturn.Add("PeriodNo", "");
                            MethodReturn.Add("PeriodValue", "|");
                            MethodReturn.Add("PeriodDate", "");
                        }

                        MethodReturn.Add("Task", EntriesTaskFuture);
                        DataCollection.Add(MethodReturn);
                    }

                    //b)Without Date
                    DataRow[] drTask = tData.Select("TaskYear='1900' And AgoGroup=''", "DefaultEntry DESC");

                    // Undated tasks are those with TaskYear 1900 and an empty AgoGroup, ordered by
                    // DefaultEntry descending. Rows with TaskYear 1900 and a non-empty AgoGroup
                    // are left for the remnant buckets.
                    if (drTask.Length > 0)
                    {

                        List<Dictionary<string, string>> EntriesTask = new List<Dictionary<string, string>>();
                        Dictionary<string, string> SubTaskData;
                        foreach (DataRow dr in drTask)
                        {
                            SubTaskData = new Dictionary<string, string>();
                            SubTaskData.Add("TaskId", Convert.ToString(dr["TaskId"]));
                            // The TaskDate checks below repeat the dated bucket's logic, so a row
                            // in this group whose TaskDate is not 1900-01-01 still gets a
                            // humanised date.
                            SubTaskData.Add("TaskName", Convert.ToString(dr["TaskName"]));
                            if (Convert.ToDateTime(dr["TaskDate"]).ToString("yyyy-MM-dd") == "1900-01-01")
                            {
                                SubTaskData.Add("TaskDate", "");
                                SubTaskData.Add("TaskDateFull", "");
                            }
                            else
                            {
                                DateTime vTaskDateValue = Convert.ToDateTime(dr["TaskDate"]);
                                string vHumanisedDate = HumanisedDate(vTaskDateValue);
                                SubTaskData.Add("NewTaskDate", vHumanisedDate);
                                SubTaskData.Add("TaskDate", Convert.ToDateTime(dr["TaskDate"]).ToString("dd-MMM"));
                                SubTaskData.Add("TaskDateFull", Convert.ToDateTime(dr["TaskDate"]).ToString("dd/MM/yyyy"));
                            }
                            SubTaskData.Add("IsDone", Convert.ToString(dr["IsDone"]));
                            int vTaskAssignToId = Convert.ToInt32(dr["AssignToId"]);
                            if (vTaskAssignToId == vAssignToId)
                            {
                                SubTaskData.Add("AssignToId", "");
                                SubTaskData.Add("AssignTo", "");
                            }
                            else
                            {
                                SubTaskData.Add("AssignToId", Convert.ToString(dr["AssignToId"]));
                                SubTaskData.Add("AssignTo", Convert.ToString(dr["AssignTo"]));
                            }
                            SubTaskData.Add("RemindMe", Convert.ToString(dr["RemindMe"]));
                            SubTaskData.Add("TaskTime", Convert.ToString(dr["TaskTime"]));
                            if (Convert.ToDateTime(dr["RemindDate"]).ToString("yyyy-MM-dd") == "1900-01-01")
                            {
                                SubTaskData.Add("RemindDate", "");
                                SubTaskData.Add("RemindDateFull", "");
                                SubTaskData.Add("NewRemindDate", "");
                            }
                            else
                            {
                                SubTaskData.Add("RemindDate", Convert.ToDateTime(dr["RemindDate"]).ToString("dd-MMM"));
                                DateTime vRemindDateValue = Convert.ToDateTime(dr["RemindDate"]);
                                string vHumanisedDate = HumanisedDate(vRemindDateValue);
                                SubTaskData.Add("NewRemindDate", vHumanisedDate);
                                SubTaskData.Add("RemindDateFull", Convert.ToDateTime(dr["RemindDate"]).ToString("dd/MM/yyyy"));
                            }
                            DateTime vTaskDate = Convert.ToDateTime(dr["TaskDate"]);
                            int vIsDone = Convert.ToInt32(dr["IsDone"]);
                            if (vIsDone == 0)
                            {
                                // The extra 1900-01-01 test matters here. An undated task stores a
                                // date that is always before today, so without it every unfinished
                                // undated task would be flagged red.
                                if (vTaskDate.Date < DateTime.Now.Date && vTaskDate.ToString("yyyy-MM-dd") != "1900-01-01")
                                {
                                    SubTaskData.Add("RedFlag", "1");
                                }
                                else
                                {
                                    SubTaskData.Add("RedFlag", "0");
                                }
                            }
                            else
                            {
                                SubTaskData.Add("RedFlag", "0");
                            }
                            EntriesTask.Add(SubTaskData);


                        }

                        Dictionary<string, object> MethodReturn = new Dictionary<string, object>();
                        // Same labelling rule as the dated bucket, using "Tasks Without Date" for
                        // all four period fields.
                        if (vTWDFlag == 0)
                        {
                            MethodReturn.Add("PeriodName", "Tasks Without Date");
                            MethodReturn.Add("PeriodNo", "Tasks Without Date");
                            MethodReturn.Add("PeriodValue", "Tasks Without Date");
                            MethodReturn.Add("PeriodDate", "Tasks Without Date");
                        }
                        else
                        {
                            MethodReturn.Add("PeriodName", "");
                            MethodReturn.Add("PeriodNo", "");
                            MethodReturn.Add("PeriodValue", "|");
                            MethodReturn.Add("PeriodDate", "");
                        }

                        MethodReturn.Add("Task", EntriesTask);
                        DataCollection.Add(MethodReturn);
                    }

                    //c)Remnants
                    DataRow[] drRemnantTasks = tData.Select("TaskYear='1900' And AgoGroup<>''", "DefaultEntry DESC");
                    // Remnants are undated rows that carry an AgoGroup. Each distinct AgoGroup
                    // becomes its own bucket after the undated bucket.
                    if (drRemnantTasks.Length > 0)
                    {
                        // The matching rows are copied into a standalone table so they can be
                        // re-sorted by DaysBefore descending without touching tData.
                        DataTable dt = drRemnantTasks.CopyToDataTable();
                        DataView view = dt.DefaultView;
                        view.Sort = "DaysBefore DESC";
                        DataTable newTable = view.ToTable();



                        // ToTable(true, ...) keeps the first occurrence of each AgoGroup. Groups
                        // therefore come out in DaysBefore-descending order, so the group holding
                        // the largest DaysBefore comes first.
                        DataTable dtAgoGroups = newTable.DefaultView.ToTable(true, "AgoGroup");


                        foreach (DataRow dr in dtAgoGroups.Rows)
                        {
                            List<Dictionary<string, string>> EntriesTask = new List<Dictionary<string, string>>();
                            Dictionary<string, string> SubTaskData;
                            DataRow[] drRemnants = null;
                            string vAgoGroup = Convert.ToString(dr["AgoGroup"]);
                            // Rows for a group are taken from dt, the DefaultEntry-sorted copy,
                            // not from the DaysBefore-sorted newTable. Single quotes in the group
                            // text are doubled so the filter expression stays valid.
                            drRemnants = dt.Select("AgoGroup='" + vAgoGroup.Replace("'", "''") + "'");

                            foreach (DataRow drA in drRemnants)
                            {
                                SubTaskData = new Dictionary<string, string>();
                                SubTaskData.Add("TaskId", Convert.ToString(drA["TaskId"]));
                                SubTaskData.Add("TaskName", Convert.ToString(drA["TaskName"]));
                                if (Convert.ToDateTime(drA["TaskDate"]).ToString("yyyy-MM-dd") == "1900-01-01")
                                {
                                    SubTaskData.Add("TaskDate", "");
                                    SubTaskData.Add("TaskDateFull", "");
                                }
                                else
                                {
                                    DateTime vTaskDateValue = Convert.ToDateTime(drA["TaskDate"]);
                                    string vHumanisedDate = HumanisedDate(vTaskDateValue);
                                    SubTaskData.Add("NewTaskDate", vHumanisedDate);
                                    SubTaskData.Add("TaskDate", Convert.ToDateTime(drA["TaskDate"]).ToString("dd-MMM"));
                                    SubTaskData.Add("TaskDateFull", Convert.ToDateTime(drA["TaskDate"]).ToString("dd/MM/yyyy"));
                                }
                                SubTaskData.Add("IsDone", Convert.ToString(drA["IsDone"]));
                                int vTaskAssignToId = Convert.ToInt32(drA["AssignToId"]);
                                if (vTaskAssignToId == vAssignToId)
                                {
                                    SubTaskData.Add("AssignToId", "");
                                    SubTaskData.Add("AssignTo", "");
                                }
                                else
                                {
                                    SubTaskData.Add("AssignToId", Convert.ToString(drA["AssignToId"]));
                                    SubTaskData.Add("AssignTo", Convert.ToString(drA["AssignTo"]));
                                }
                                SubTaskData.Add("RemindMe", Convert.ToString(drA["RemindMe"]));
                                SubTaskData.Add("TaskTime", Convert.ToString(drA["TaskTime"]));
                                if (Convert.ToDateTime(drA["RemindDate"]).ToString("yyyy-MM-dd") == "1900-01-01")
                                {
                                    SubTaskData.Add("RemindDate", "");
                                    SubTaskData.Add("RemindDateFull", "");
                                    SubTaskData.Add("NewRemindDate", "");
                                }
                                else
                                {
                                    SubTaskData.Add("RemindDate", Convert.ToDateTime(drA["RemindDate"]).ToString("dd-MMM"));
                                    DateTime vRemindDateValue = Convert.ToDateTime(drA["RemindDate"]);
                                    string vHumanisedDate = HumanisedDate(vRemindDateValue);
                                    SubTaskData.Add("NewRemindDate", vHumanisedDate);
                                    SubTaskData.Add("RemindDateFull", Convert.ToDateTime(drA["RemindDate"]).ToString("dd/MM/yyyy"));
                                }
                                DateTime vTaskDate = Convert.ToDateTime(drA["TaskDate"]);
                                int vIsDone = Convert.ToInt32(drA["IsDone"]);
                                if (vIsDone == 0)
                                {
                                    if (vTaskDate.Date < DateTime.Now.Date && vTaskDate.ToString("yyyy-MM-dd") != "1900-01-01")
                                    {
                                        SubTaskData.Add("RedFlag", "1");
                                    }
                                    else
                                    {
                                        SubTaskData.Add("RedFlag", "0");
                                    }
                                }
                                else
                                {
                                    SubTaskData.Add("RedFlag", "0");
                                }
                                EntriesTask.Add(SubTaskData);


                            }
                            Dictionary<string, object> MethodReturn = new Dictionary<string, object>();
                            if (vTWDFlag == 0)
                            {
                                // The filter guarantees a non-empty AgoGroup here, so the trimmed
                                // group text becomes all four period fields. Example: group " 2
                                // weeks ago " yields "2 weeks ago" in each.
                                if (vAgoGroup != "")
                                {
                                    MethodReturn.Add("PeriodName", vAgoGroup.Trim());
                                    MethodReturn.Add("PeriodNo", vAgoGroup.Trim());
                                    MethodReturn.Add("PeriodValue", vAgoGroup.Trim());
                                    MethodReturn.Add("PeriodDate", vAgoGroup.Trim());
                                }
                            }
                            else
                            {
                                MethodReturn.Add("PeriodName", "");
                                MethodReturn.Add("PeriodNo", "");
                                MethodReturn.Add("PeriodValue", "|");
                                MethodReturn.Add("PeriodDate", "");
                            }
                            MethodReturn.Add("Task", EntriesTask);
                            DataCollection.Add(MethodReturn);
                        }


                    }


                }
                else
                {

                    // Second mode: the event has a top date. Buckets go by TaskYear, then by
                    // TaskMonth, and tasks within a week of the top date are moved into two
                    // trailing buckets.
                    vFilterFlag = 1;
                    //a) With Date

                    DataView view = new DataView(tData);
                    // One row per distinct TaskYear, then sorted ascending. The 1900 "no date"
                    // year therefore comes before later years and its bucket is emitted first.
                    DataTable distinctValues = view.ToTable(true, "TaskYear");
                    DataRow[] drDateMonth = distinctValues.Select("", "TaskYear ASC");



                    foreach (DataRow drW in drDateMonth)
                    {
                        int vTaskYear = Convert.ToInt32(drW["TaskYear"]);
                        // All rows for this year, ordered by month. The year is quoted in the
                        // filter and compared as a value, so "2024" and 2024 match alike.
                        DataRow[] drTask = tData.Select("TaskYear='" + vTaskYear + "'", "TaskMonth ASC");
                        if (drTask.Length > 0)
                        {
                            //a.1) Without Date in Month and Year
                            if (vTaskYear == 1900)
                            {
                                // Year 1900 means undated. All such rows go into one "Tasks
                                // Without Date" bucket regardless of AgoGroup, unlike the first
                                // mode.
                                List<Dictionary<string, string>> EntriesTask = new List<Dictionary<string, string>>();
                                Dictionary<string, string> TaskData;
                                foreach (DataRow dr in drTask)
                                {
                                    TaskData = new Dictionary<string, string>();
                                    TaskData.Add("TaskId", Convert.ToString(dr["TaskId"]));
                                    TaskData.Add("TaskName", Convert.ToString(dr["TaskName"]));
                                    if (Convert.ToDateTime(dr["TaskDate"]).ToString("yyyy-MM-dd") == "1900-01-01")
                                    {
                                        TaskData.Add("TaskDate", "");
                                        TaskData.Add("TaskDateFull", "");
                                    }
                                    else
                                    {
                                        DateTime vTaskDateValue = Convert.ToDateTime(dr["TaskDate"]);
                                        string vHumanisedDate = HumanisedDate(vTaskDateValue);
                                        TaskData.Add("NewTaskDate", vHumanisedDate);
                                        TaskData.Add("TaskDate", Convert.ToDateTime(dr["TaskDate"]).ToString("dd-MMM"));
                                        TaskData.Add("TaskDateFull", Convert.ToDateTime(dr["TaskDate"]).ToString("dd/MM/yyyy"));
                                    }
                                    TaskData.Add("IsDone", Convert.ToString(dr["IsDone"]));
                                    int vTaskAssignToId = Convert.ToInt32(dr["AssignToId"]);
                                    if (vTaskAssignToId == vAssignToId)
                                    {
                                        TaskData.Add("AssignToId", "");
                                        TaskData.Add("AssignTo", "");
                                    }
                                    else
                                    {
                                        TaskData.Add("AssignToId", Convert.ToString(dr["AssignToId"]));
                                        TaskData.Add("AssignTo", Convert.ToString(dr["AssignTo"]));
                                    }
                                    TaskData.Add("RemindMe", Convert.ToString(dr["RemindMe"]));
                                    TaskData.Add("TaskTime", Convert.ToString(dr["TaskTime"]));
                                    if (Convert.ToDateTime(dr["RemindDate"]).ToString("yyyy-MM-dd") == "1900-01-01")
                                    {
                                        TaskData.Add("RemindDate", "");
                                        TaskData.Add("RemindDateFull", "");
                                        TaskData.Add("NewRemindDate", "");
                                    }
                                    else
                                    {
                                        TaskData.Add("RemindDate", Convert.ToDateTime(dr["RemindDate"]).ToString("dd-MMM"));
                                        DateTime vRemindDateValue = Convert.ToDateTime(dr["RemindDate"]);
                                        string vHumanisedDate = HumanisedDate(vRemindDateValue);
                                        TaskData.Add("NewRemindDate", vHumanisedDate);
                                        TaskData.Add("RemindDateFull", Convert.ToDateTime(dr["RemindDate"]).ToString("dd/MM/yyyy"));
                                    }
                                    DateTime vTaskDate = Convert.ToDateTime(dr["TaskDate"]);
                                    int vIsDone = Convert.ToInt32(dr["IsDone"]);
                                    if (vIsDone == 0)
                                    {
                                        if (vTaskDate.Date < DateTime.Now.Date && vTaskDate.ToString("yyyy-MM-dd") != "1900-01-01")
                                        {
                                            TaskData.Add("RedFlag", "1");
                                        }
                                        else
                                        {
                                            TaskData.Add("RedFlag", "0");
                                        }
                                    }
                                    else
                                    {
                                        TaskData.Add("RedFlag", "0");
                                    }
                                    EntriesTask.Add(TaskData);


                                }

                                Dictionary<string, object> MethodReturn = new Dictionary<string, object>();
                                if (vTWDFlag == 0)
                                {
                                    MethodReturn.Add("PeriodName", "Tasks Without Date");
                                    MethodReturn.Add("PeriodNo", "Tasks Without Date");
                                    MethodReturn.Add("PeriodValue", "Tasks Without Date");
                                    MethodReturn.Add("PeriodDate", "Tasks Without Date");
                                }
                                else
                                {
                                    MethodReturn.Add("PeriodName", "");
                                    MethodReturn.Add("PeriodNo", "");
                                    MethodReturn.Add("PeriodValue", "|");
                                    MethodReturn.Add("PeriodDate", "");
                                }
                                MethodReturn.Add("Task", EntriesTask);
                                DataCollection.Add(MethodReturn);
                            }
                            else
                            {
                                // Copies the year's rows into their own table so distinct months
                                // can be taken and filtered without the year condition.
                                DataTable dt = drTask.CopyToDataTable();
                                //distinct Months
                                DataTable dtMonths = dt.DefaultView.ToTable(true, "TaskMonth");
                                // Distinct months keep their first-occurrence order. Because
                                // drTask was sorted by TaskMonth ascending, months are visited
                                // from January onward within each year.
                                foreach (DataRow drr in dtMonths.Rows)
                                {
                                    List<Dictionary<string, string>> EntriesTask = new List<Dictionary<string, string>>();
                                    Dictionary<string, string> TaskData;
                                    int vTaskMonth = Convert.ToInt32(drr["TaskMonth"]);

                                    //a.2.1)Week of the Wedding
                                    DateTime vTaskDate = new DateTime(1900, 1, 1, 0, 0, 0);
                                    // Tasks of this month in ascending date order. That order
                                    // carries into the wedding and after-honeymoon tables because
                                    // rows are appended as they are met.
                                    DataRow[] drMonthTasks = dt.Select("TaskMonth='" + vTaskMonth + "'", "TaskDate ASC");
                                    foreach (DataRow dr in drMonthTasks)
                                    {
                                        vTaskDate = Convert.ToDateTime(dr["TaskDate"]);
                                        // Days from this task to the top event date. It is
                                        // positive when the task is earlier and negative when it
                                        // is later, and span.Days truncates toward zero.
                                        TimeSpan span = vTopEventDate.Subtract(vTaskDate);
                                        string vFutureTaskDate = string.Empty;
                                        string vMobileFutureTaskDate = string.Empty;
                                        string vAssignTo = string.Empty;
                                        string vAssignToIdText = string.Empty;
                                        string vRemindDate = string.Empty;
                                        string vMobileRemindDate = string.Empty;
                                        string vRedFlag = string.Empty;
                                        string vNewTaskDate = string.Empty;
                                        string vNewRemindDate = string.Empty;
                                        int vDays = span.Days;
                                        // Example: a task 5 days before the top date gives vDays 5
                                        // and goes to the week bucket. A task 5 days after gives
                                        // -5 and goes to the after bucket. A task 19 days before
                                        // stays in its month bucket. A gap of 7 days 20 hours
                                        // truncates to 7 and counts as within the week.
                                        if (vDays <= 7)
                                        {
                                            //With Date
                                            if (Convert.ToDateTime(dr["TaskDate"]).ToString("yyyy-MM-dd") == "1900-01-01")
                                            {
                                                vFutureTaskDate = "";
                                                vMobileFutureTaskDate = "";
                                                vNewTaskDate = "";
                                            }
                                            else
                                            {
                                                vFutureTaskDate = Convert.ToDateTime(dr["TaskDate"]).ToString("dd-MMM");
                                                DateTime vTaskDateValue = Convert.ToDateTime(dr["TaskDate"]);
                                                vNewTaskDate = HumanisedDate(vTaskDateValue);
                                                vMobileFutureTaskDate = Convert.ToDateTime(dr["TaskDate"]).ToString("dd/MM/yyyy");
                                            }
                                            //AssignTo
                                            int vTaskAssignToId = Convert.ToInt32(dr["AssignToId"]);
                                            if (vTaskAssignToId == vAssignToId)
                                            {
                                                vAssignToIdText = "";
                                                vAssignTo = "";
                                            }
                                            else
                                            {
                                                vAssignToIdText = Convert.ToString(dr["AssignToId"]);
                                                vAssignTo = Convert.ToString(dr["AssignTo"]);
                                            }
                                            //RemindDate
                                            if (Convert.ToDateTime(dr["RemindDate"]).ToString("yyyy-MM-dd") == "1900-01-01")
                                            {
                                                vRemindDate = "";
                                                vMobileRemindDate = "";
                                                vNewRemindDate = "";
                                            }
                                            else
                                            {
                                                vRemindDate = Convert.ToDateTime(dr["RemindDate"]).ToString("dd-MMM");
                                                DateTime vRemindDateValue = Convert.ToDateTime(dr["RemindDate"]);
                                                vNewRemindDate = HumanisedDate(vRemindDateValue);
                                                vMobileRemindDate = Convert.ToDateTime(dr["RemindDate"]).ToString("dd/MM/yyyy");
                                            }
                                            int vIsDone = Convert.ToInt32(dr["IsDone"]);
                                            if (vIsDone == 0)
                                            {
                                                if (vTaskDate.Date < DateTime.Now.Date)
                                                {
                                                    vRedFlag = "1";
                                                }
                                                else
                                                {
                                                    vRedFlag = "0";
                                                }
                                            }
                                            else
                                            {
                                                vRedFlag = "0";
                                            }
                                            string vAgoGroup = string.Empty;
                                            // Zero and negative days mean the task is on or after
                                            // the top event date. Such a task is stored in
                                            // dtFutureTable with its AgoGroup set to "After the
                                            // honeymoon", never in a month bucket.
                                            if (vDays <= 0)
                                            {
                                                vAgoGroup = "After the honeymoon";
                                                // Values are positional and must follow
                                                // dtFutureTable's column order exactly. vTaskMonth
                                                // and vTaskYear come from the loop, not the row, and
                                                // everything is stored as text.
                                                dtFutureTable.Rows.Add(
                                                    dr["TaskId"],
                                                    dr["TaskName"],
                                                    vNewTaskDate,
                                                    vFutureTaskDate,
                                                    vMobileFutureTaskDate,
                                                    dr["IsDone"],
                                                    vAssignToIdText,
                                                    vAssignTo,
                                                    dr["RemindMe"],
                                                    dr["TaskTime"],
                                                    vRemindDate,
                                                    vNewRemindDate,
                                                    vMobileRemindDate,
                                                    vRedFlag,
                                                    vAgoGroup,
                                                    vTaskMonth,
                                                    vTaskYear);
                                            }
                                            else
                                            {
                                                // 1 to 7 days before the top event date: stored in
                                                // dtWeddingTable with AgoGroup "Week of the
                                                // wedding", to be emitted after all month buckets.
                                                vAgoGroup = "Week of the wedding";
                                                dtWeddingTable.Rows.Add(
                                                    dr["TaskId"],
                                                    dr["TaskName"],
                                                    vNewTaskDate,
                                                    vFutureTaskDate,
                                                    vMobileFutureTaskDate,
                                                    dr["IsDone"],
                                                    vAssignToIdText,
                                                    vAssignTo,
                                                    dr["RemindMe"],
                                                    dr["TaskTime"],
                                                    vRemindDate,
                                                    vNewRemindDate,
                                                    vMobileRemindDate,
                                                    vRedFlag,
                                                    vAgoGroup,
                                                    vTaskMonth,
                                                    vTaskYear);
                                            }
                                        }
                                        else
                                        {
                                            //Other Dates



                                            //a.2.2)Regular Dates
                                            TaskData = new Dictionary<string, string>();
                                            TaskData.Add("TaskId", Convert.ToString(dr["TaskId"]));
                                            TaskData.Add("TaskName", Convert.ToString(dr["TaskName"]));
                                            if (Convert.ToDateTime(dr["TaskDate"]).ToString("yyyy-MM-dd") == "1900-01-01")
                                            {
                                                TaskData.Add("TaskDate", "");
                                                TaskData.Add("TaskDateFull", "");
                                            }
                                            else
                                            {
                                                DateTime vTaskDateValue = Convert.ToDateTime(dr["TaskDate"]);
                                                string vHumanisedDate = HumanisedDate(vTaskDateValue);
                                                TaskData.Add("NewTaskDate", vHumanisedDate);
                                                TaskData.Add("TaskDate", Convert.ToDateTime(dr["TaskDate"]).ToString("dd-MMM"));
                                                TaskData.Add("TaskDateFull", Convert.ToDateTime(dr["TaskDate"]).ToString("dd/MM/yyyy"));
                                            }
                                            TaskData.Add("IsDone", Convert.ToString(dr["IsDone"]));
                                            int vTaskAssignToId = Convert.ToInt32(dr["AssignToId"]);
                                            if (vTaskAssignToId == vAssignToId)
                                            {
                                                TaskData.Add("AssignToId", "");
                                                TaskData.Add("AssignTo", "");
                                            }
                                            else
                                            {
                                                TaskData.Add("AssignToId", Convert.ToString(dr["AssignToId"]));
                                                TaskData.Add("AssignTo", Convert.ToString(dr["AssignTo"]));
                                            }
                                            TaskData.Add("RemindMe", Convert.ToString(dr["RemindMe"]));
                                            TaskData.Add("TaskTime", Convert.ToString(dr["TaskTime"]));
                                            if (Convert.ToDateTime(dr["RemindDate"]).ToString("yyyy-MM-dd") == "1900-01-01")
                                            {
                                                TaskData.Add("RemindDate", "");
                                                TaskData.Add("RemindDateFull", "");
                                                TaskData.Add("NewRemindDate", "");
                                            }
                                            else
                                            {
                                                TaskData.Add("RemindDate", Convert.ToDateTime(dr["RemindDate"]).ToString("dd-MMM"));
                                                DateTime vRemindDateValue = Convert.ToDateTime(dr["RemindDate"]);
                                                string vHumanisedDate = HumanisedDate(vRemindDateValue);
                                                TaskData.Add("NewRemindDate", vHumanisedDate);
                                                TaskData.Add("RemindDateFull", Convert.ToDateTime(dr["RemindDate"]).ToString("dd/MM/yyyy"));
                                            }
                                            int vIsDone = Convert.ToInt32(dr["IsDone"]);
                                            if (vIsDone == 0)
                                            {
                                                // No 1900-01-01 test is needed because this branch
                                                // only sees years other than 1900. Only unfinished
                                                // tasks dated before today are flagged.
                                                if (vTaskDate.Date < DateTime.Now.Date)
                                                {
                                                    TaskData.Add("RedFlag", "1");
                                                }
                                                else
                                                {
                                                    TaskData.Add("RedFlag", "0");
                                                }
                                            }
                                            else
                                            {
                                                TaskData.Add("RedFlag", "0");
                                            }
                                            EntriesTask.Add(TaskData);

                                        }
                                    }

                                    // Period fields for a month bucket. If every task of the month
                                    // fell within the week of the top date, the bucket ends up
                                    // empty and is dropped below.
                                    Dictionary<string, object> MethodReturn = new Dictionary<string, object>();
                                    if (vTWDFlag == 0)
                                    {
                                        // The month name comes from the current culture, so labels
                                        // change with the server culture. Example: month 6 gives
                                        // "June" followed by a space and the year, with PeriodNo
                                        // "6" and PeriodValue "6|" plus the year.
                                        MethodReturn.Add("PeriodName", System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.GetMonthName(vTaskMonth) + " " + Convert.ToString(vTaskYear));
                                        MethodReturn.Add("PeriodNo", Convert.ToString(vTaskMonth));
                                        MethodReturn.Add("PeriodValue", Convert.ToString(vTaskMonth) + "|" + Convert.ToString(vTaskYear));
                                        // PeriodDate is the same request-wide from date for every
                                        // month bucket, not a date taken from the month itself. It
                                        // may be the value replaced from the event's stored range,
                                        // or 1900-01-01 in without-date listings.
                                        MethodReturn.Add("PeriodDate", vFromDate.ToString("dd/MM/yyyy"));
                                    }
                                    else
                                    {
                                        MethodReturn.Add("PeriodName", "");
                                        MethodReturn.Add("PeriodNo", "");
                                        MethodReturn.Add("PeriodValue", "|");
                                        MethodReturn.Add("PeriodDate", "");
                                    }
                                    // Months whose entries all moved to the wedding or
                                    // after-honeymoon tables add nothing to DataCollection.
                                    if (EntriesTask.Count > 0)
                                    {
                                        MethodReturn.Add("Task", EntriesTask);
                                        DataCollection.Add(MethodReturn);
                                    }
                                }
                            }
                        }
                    }

                    //b) Week of the Wedding
                    if (dtWeddingTable.Rows.Count > 0)
                    {
                        // Emitted after every year/month bucket, as one bucket holding all
                        // week-of-the-top-date tasks across years and months.
                        List<Dictionary<string, string>> EntriesTaskWedding = new List<Dictionary<string, string>>();
                        int vTaskYear = 0;
                        int vTaskMonth = 0;
                        string vAgoGroup = string.Empty;
                        Dictionary<string, string> TaskData;

                        // Rows already hold formatted strings, so each one is copied column by
                        // column instead of being rebuilt from tData.
                        foreach (DataRow dr in dtWeddingTable.Rows)
                        {
                            vTaskYear = Convert.ToInt32(dr["TaskYear"]);
                            vTaskMonth = Convert.ToInt32(dr["TaskMonth"]);
                            vAgoGroup = Convert.ToString(dr["AgoGroup"]);

                            TaskData = new Dictionary<string, string>();
                            // TaskYear, TaskMonth and AgoGroup are left out of each entry. Because
                            // the table has a NewTaskDate column, these entries always include
                            // that key, even when it is empty.
                            foreach (DataColumn column in dtWeddingTable.Columns)
                            {
                                string vKey = column.ColumnName;
                                string vValue = dr[column].ToString();
                                if (vKey != "TaskYear" && vKey != "TaskMonth" && vKey != "AgoGroup")
                                {
                                    TaskData.Add(vKey, vValue);
                                }
                            }
                            EntriesTaskWedding.Add(TaskData);

                        }

                        // The period fields use the year, month and AgoGroup left over from the
                        // last row in the loop. Since rows were added in year, month and date
                        // order, that is the latest task. PeriodName is always "Week of the
                        // wedding" because every row carries it.
                        Dictionary<string, object> MethodReturn = new Dictionary<string, object>();
                        if (vTWDFlag == 0)
                        {
                            MethodReturn.Add("PeriodName", vAgoGroup);
                            MethodReturn.Add("PeriodNo", Convert.ToString(vTaskMonth));
                            MethodReturn.Add("PeriodValue", Convert.ToString(vTaskMonth) + "|" + Convert.ToString(vTaskYear));
                            MethodReturn.Add("PeriodDate", vFromDate.ToString("dd/MM/yyyy"));
                        }
                        else
                        {
                            MethodReturn.Add("PeriodName", "");
                            MethodReturn.Add("PeriodNo", "");
                            MethodReturn.Add("PeriodValue", "|");
                            MethodReturn.Add("PeriodDate", "");
                        }
                        // Always true here because the enclosing check already required at least
                        // one row. It keeps the same shape as the month buckets.
                        if (EntriesTaskWedding.Count > 0)
                        {
                            MethodReturn.Add("Task", EntriesTaskWedding);
                            DataCollection.Add(MethodReturn);
                        }

                    }

                    //c) After the Honeymoon
                    if (dtFutureTable.Rows.Count > 0)
                    {
                        // Last bucket in this mode: all tasks on or after the top event date,
                        // built the same way as the wedding bucket.
                        List<Dictionary<string, string>> EntriesTaskFuture = new List<Dictionary<string, string>>();
                        int vTaskYear = 0;
                        int vTaskMonth = 0;
                        string vAgoGroup = string.Empty;
                        Dictionary<string, string> TaskData;

                        foreach (DataRow dr in dtFutureTable.Rows)
                        {
                            vTaskYear = Convert.ToInt32(dr["TaskYear"]);
                            vTaskMonth = Convert.ToInt32(dr["TaskMonth"]);
                            vAgoGroup = Convert.ToString(dr["AgoGroup"]);

                            TaskData = new Dictionary<string, string>();
                            foreach (DataColumn column in dtFutureTable.Columns)
                            {
                                string vKey = column.ColumnName;
                                string vValue = dr[column].ToString();
                                if (vKey != "TaskYear" && vKey != "TaskMonth" && vKey != "AgoGroup")
                                {
                                    TaskData.Add(vKey, vValue);
                                }
                            }
                            EntriesTaskFuture.Add(TaskData);


                        }

                        // PeriodNo and PeriodValue reflect the month and year of the last row
                        // copied. PeriodName is "After the honeymoon" from the stored AgoGroup.
                        Dictionary<string, object> MethodReturn = new Dictionary<string, object>();
                        if (vTWDFlag == 0)
                        {
                            MethodReturn.Add("PeriodName", vAgoGroup);
                            MethodReturn.Add("PeriodNo", Convert.ToString(vTaskMonth));
                            MethodReturn.Add("PeriodValue", Convert.ToString(vTaskMonth) + "|" + Convert.ToString(vTaskYear));
                            MethodReturn.Add("PeriodDate", vFromDate.ToString("dd/MM/yyyy"));
                        }
                        else
                        {
                            MethodReturn.Add("PeriodName", "");
                            MethodReturn.Add("PeriodNo", "");
                            MethodReturn.Add("PeriodValue", "|");
                            MethodReturn.Add("PeriodDate", "");
                        }
                        if (EntriesTaskFuture.Count > 0)
                        {
                            MethodReturn.Add("Task", EntriesTaskFuture);
                            DataCollection.Add(MethodReturn);
                        }
                    }


                }
                // Counts come from an unpaged query that takes no status, search or date filter.
                // They describe the whole event, or all of the role-4 user's tasks, not the
                // current page.
                DataTable dtStats = new DataTable();
                if (vRoleId == 4)
                {
                    dtStats = ocTask.GetAllTaskDetailsUser(vEventId, vAssignToId);
                    if (dtStats == null)
                    {
                        throw new Exception(ocTask.ErrorLog);
                    }
                }
                else
                {
                    dtStats = ocTask.GetAllTaskDetails(vEventId);
                    if (dtStats == null)
                    {
                        throw new Exception(ocTask.ErrorLog);
                    }
                }
                // The total counts every row. Rows whose IsDone is neither '0' nor '1' count
                // toward the total but toward neither pending nor completed.
                int vNoOFAllTask = dtStats.Rows.Count;
                // The filter compares IsDone as '0', so the count works whether the column holds
                // text or numbers.
                DataRow[] drPenedingTask = dtStats.Select("IsDone='0'");
                int vNoOFPenedingTask = 0;
                if (drPenedingTask.Length > 0)
                {
                    vNoOFPenedingTask = drPenedingTask.Length;
                }

                DataRow[] drCompletedTask = dtStats.Select("IsDone='1'");
                int vNoOFCompletedTask = 0;
                if (drCompletedTask.Length > 0)
                {
                    vNoOFCompletedTask = drCompletedTask.Length;
                }


                //Task listing Section

                List<Dictionary<string, object>> TaskList = new List<Dictionary<string, object>>();
                // Flat list of every row in tData, in query order, with the same formatted fields
                // as the buckets plus that row's own period fields. It does not apply the
                // week-of-the-top-date split: dated rows in the second mode always get month/year
                // periods.
                foreach (DataRow tDR in tData.Rows)
                {
                    int vTaskId = Convert.ToInt32(tDR["TaskId"]);
                    string vTaskName = Convert.ToString(tDR["TaskName"]);
                    DateTime vTaskDate = Convert.ToDateTime(tDR["TaskDate"]);
                    // TaskPriority and DefaultEntry are read with Convert.ToInt32, so a value that
                    // cannot convert raises an exception and the whole call returns empty.
                    int vTaskPriority = Convert.ToInt32(tDR["TaskPriority"]);
                    int vIsDone = Convert.ToInt32(tDR["IsDone"]);
                    string vAssignTo = Convert.ToString(tDR["AssignTo"]);
                    string vRemindMe = Convert.ToString(tDR["RemindMe"]);
                    int vTaskAssignToId = Convert.ToInt32(tDR["AssignToId"]);
                    int vTaskMonth = Convert.ToInt32(tDR["TaskMonth"]);
                    int vTaskYear = Convert.ToInt32(tDR["TaskYear"]);
                    string vAgoGroup = Convert.ToString(tDR["AgoGroup"]);
                    int vDefaultEntry = Convert.ToInt32(tDR["DefaultEntry"]);


                    Dictionary<string, object> MethodReturn = new Dictionary<string, object>();
                    MethodReturn.Add("TaskId", Convert.ToString(vTaskId));
                    MethodReturn.Add("TaskName", vTaskName);
                    // As in the buckets, undated rows get empty TaskDate and TaskDateFull and no
                    // NewTaskDate key.
                    if (vTaskDate.ToString("yyyy-MM-dd") == "1900-01-01")
                    {
                        MethodReturn.Add("TaskDate", "");
                        MethodReturn.Add("TaskDateFull", "");
                    }
                    else
                    {
                        string vHumanisedDate = HumanisedDate(vTaskDate);
                        MethodReturn.Add("NewTaskDate", vHumanisedDate);
                        MethodReturn.Add("TaskDate", vTaskDate.ToString("dd-MMM"));
                        MethodReturn.Add("TaskDateFull", vTaskDate.ToString("dd/MM/yyyy"));
                    }
                    MethodReturn.Add("IsDone", Convert.ToString(vIsDone));
                    // Tasks owned by the caller's assignee id get empty AssignToId and AssignTo,
                    // so only other people's tasks show an assignee.
                    if (vTaskAssignToId == vAssignToId)
                    {
                        MethodReturn.Add("AssignToId", "");
                        MethodReturn.Add("AssignTo", "");
                    }
                    else
                    {
                        MethodReturn.Add("AssignToId", Convert.ToString(vTaskAssignToId));
                        MethodReturn.Add("AssignTo", vAssignTo);
                    }
                    MethodReturn.Add("RemindMe", vRemindMe);
                    MethodReturn.Add("TaskTime", Convert.ToString(tDR["TaskTime"]));
                    // Unlike the bucket entries, a 1900-01-01 reminder here leaves out
                    // NewRemindDate entirely, so the flat list and the buckets differ in which
                    // keys can be missing.
                    if (Convert.ToDateTime(tDR["RemindDate"]).ToString("yyyy-MM-dd") == "1900-01-01")
                    {
                        MethodReturn.Add("RemindDate", "");
                        MethodReturn.Add("RemindDateFull", "");
                    }
                    else
                    {
                        MethodReturn.Add("RemindDate", Convert.ToDateTime(tDR["RemindDate"]).ToString("dd-MMM"));
                        DateTime vRemindDateValue = Convert.ToDateTime(tDR["RemindDate"]);
                        string vHumanisedDate = HumanisedDate(vRemindDateValue);
                        MethodReturn.Add("NewRemindDate", vHumanisedDate);
                        MethodReturn.Add("RemindDateFull", Convert.ToDateTime(tDR["RemindDate"]).ToString("dd/MM/yyyy"));
                    }
                    // Same red-flag rule as the undated buckets: only unfinished tasks with a real
                    // date before today are flagged.
                    if (vIsDone == 0)
                    {
                        if (vTaskDate.Date < DateTime.Now.Date && vTaskDate.ToString("yyyy-MM-dd") != "1900-01-01")
                        {
                            MethodReturn.Add("RedFlag", "1");
                        }
                        else
                        {
                            MethodReturn.Add("RedFlag", "0");
                        }
                    }
                    else
                    {
                        MethodReturn.Add("RedFlag", "0");
                    }
                    // First mode: the row's period mirrors the bucket it would fall into. A real
                    // year gives "Tasks With Date", 1900 with an empty AgoGroup gives "Tasks
                    // Without Date", and 1900 with an AgoGroup gives the trimmed group text.
                    if (vTopEventDate.ToString("yyyy-MM-dd") == "1900-01-01")
                    {
                        if (vTaskYear != 1900)
                        {
                            if (vTWDFlag == 0)
                            {
                                MethodReturn.Add("PeriodName", "Tasks With Date");
                                MethodReturn.Add("PeriodNo", "Tasks With Date");
                                MethodReturn.Add("PeriodValue", "Tasks With Date");
                                MethodReturn.Add("PeriodDate", "Tasks With Date");
                            }
                            else
                            {
                                MethodReturn.Add("PeriodName", "");
                                MethodReturn.Add("PeriodNo", "");
                                MethodReturn.Add("PeriodValue", "|");
                                MethodReturn.Add("PeriodDate", "");
                            }
                        }
                        if (vTaskYear == 1900 && vAgoGroup == "")
                        {
                            if (vTWDFlag == 0)
                            {
                                MethodReturn.Add("PeriodName", "Tasks Without Date");
                                MethodReturn.Add("PeriodNo", "Tasks Without Date");
                                MethodReturn.Add("PeriodValue", "Tasks Without Date");
                                MethodReturn.Add("PeriodDate", "Tasks Without Date");
                            }
                            else
                            {
                                MethodReturn.Add("PeriodName", "");
                                MethodReturn.Add("PeriodNo", "");
                                MethodReturn.Add("PeriodValue", "|");
                                MethodReturn.Add("PeriodDate", "");
                            }
                        }
                        // The three year/AgoGroup tests are mutually exclusive, so at most one set
                        // of Period keys is added and Add never sees a duplicate key.
                        if (vTaskYear == 1900 && vAgoGroup != "")
                        {
                            if (vTWDFlag == 0)
                            {
                                // With vTWDFlag 0 the inner test always passes here, since the
                                // outer test already required a non-empty AgoGroup.
                                if (vAgoGroup != "")
                                {
                                    MethodReturn.Add("PeriodName", vAgoGroup.Trim());
                                    MethodReturn.Add("PeriodNo", vAgoGroup.Trim());
                                    MethodReturn.Add("PeriodValue", vAgoGroup.Trim());
                                    MethodReturn.Add("PeriodDate", vAgoGroup.Trim());
                                }
                            }
                            else
                            {
                                MethodReturn.Add("PeriodName", "");
                                MethodReturn.Add("PeriodNo", "");
                                MethodReturn.Add("PeriodValue", "|");
                                MethodReturn.Add("PeriodDate", "");
                            }
                        }

                    }
                    else
                    {
                        // Second mode: year 1900 gives "Tasks Without Date". Any other year gives
                        // the same month name, month number, "month|year" value and request from
                        // date as the month buckets, even for tasks near the top event date.
                        if (vTaskYear == 1900)
                        {
                            if (vTWDFlag == 0)
                            {
                                MethodReturn.Add("PeriodName", "Tasks Without Date");
                                MethodReturn.Add("PeriodNo", "Tasks Without Date");
                                MethodReturn.Add("PeriodValue", "Tasks Without Date");
                                MethodReturn.Add("PeriodDate", "Tasks Without Date");
                            }
                            else
                            {
                                MethodReturn.Add("PeriodName", "");
                                MethodReturn.Add("PeriodNo", "");
                                MethodReturn.Add("PeriodValue", "|");
                                MethodReturn.Add("PeriodDate", "");
                            }
                        }
                        else
                        {

                            if (vTWDFlag == 0)
                            {
                                MethodReturn.Add("PeriodName", System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.GetMonthName(vTaskMonth) + " " + Convert.ToString(vTaskYear));
                                MethodReturn.Add("PeriodNo", Convert.ToString(vTaskMonth));
                                MethodReturn.Add("PeriodValue", Convert.ToString(vTaskMonth) + "|" + Convert.ToString(vTaskYear));
                                MethodReturn.Add("PeriodDate", vFromDate.ToString("dd/MM/yyyy"));
                            }
                            else
                            {
                                MethodReturn.Add("PeriodName", "");
                                MethodReturn.Add("PeriodNo", "");
                                MethodReturn.Add("PeriodValue", "|");
                                MethodReturn.Add("PeriodDate", "");
                            }
                        }
                    }

                    TaskList.Add(MethodReturn);

                }

                // The top-level object always has these six keys. Counts and the flag are strings;
                // TaskDetails holds the ordered buckets and Tasks holds the flat per-row list.
                Dictionary<string, object> FinalReturn = new Dictionary<string, object>();
                FinalReturn.Add("AllTaskCount", Convert.ToString(vNoOFAllTask));
                FinalReturn.Add("PenddingTask", Convert.ToString(vNoOFPenedingTask));
                FinalReturn.Add("CompletedTask", Convert.ToString(vNoOFCompletedTask));
                FinalReturn.Add("TaskDetails", DataCollection);
                FinalReturn.Add("FilterFlag", Convert.ToString(vFilterFlag));
                FinalReturn.Add("Tasks", TaskList);

                // giveJson turns the nested dictionaries and lists into the returned JSON text.
                return giveJson(FinalReturn);
            }
            catch (Exception ex)
            {
                // Any failure, from a query, a lookup or a conversion, sets the error flag. The
                // message is prefixed with the method name, and an empty string is returned
                // instead of partial JSON.
                cErrorFlag = true;
                cErrorLog = "GetTaskFilterAllData :" + ex.Message;
                return string.Empty;
            }
        }
    }
}
