/*
 * Builds one event's task lists and writes them either as XML files on disk or as JSON strings,
 * and passes through the data-layer calls used for task notifications. Every method first clears
 * the shared error state and then asks ocTask for data. A null table, a false result, or a set
 * ocTask.ErrorFlag next to a zero-like result is rethrown with ocTask.ErrorLog. The catch blocks
 * store the message in cErrorFlag and cErrorLog, prefixed with the method name, and return false,
 * null, 0 or an empty string, so callers must read those fields rather than catch exceptions. The
 * XML and JSON builders share one per-task field set and one overdue rule, and close with event
 * totals of all, pending and completed tasks.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Xml;
using ErrorHandler;
using Jayrock.Json;
using Core;


namespace TaskMaster
{
    public partial class TaskMgntXML
    {
        /// <summary>
        /// Writes the rows from ocTask.GetTop5PenddingTask to vFilePath as XML, one Tasks element
        /// per row under a TaskDetails root, each holding TaskId, TaskName, TaskDate and IsDone.
        /// Returns true only after the save succeeds; any failure returns false with the reason in
        /// cErrorLog, and then the file may not have been written.
        /// </summary>
        public bool GetTop5PenddingTaskXML(int vEventId, int vUserId, string vFilePath)
        {
            try
            {
                // Resetting the error fields first keeps a failure left over from an earlier call
                // from being reported as this call's result.
                this.ClearErrors();

                DataTable dt = ocTask.GetTop5PenddingTask(vEventId, vUserId);

                // A null table is how the data layer signals failure here; throwing its ErrorLog
                // routes the message through the single catch block below.
                if (dt == null)
                {
                    throw new Exception(ocTask.ErrorLog);
                }

                //xml doc
                XmlDocument doc = new XmlDocument();
                //xml declaration is recommended, but not mandatory
                XmlDeclaration xmldecl = doc.CreateXmlDeclaration("1.0", "utf-8", null);
                //append it
                doc.AppendChild(xmldecl);

                //create the root element
                XmlElement root = doc.CreateElement("TaskDetails");
                doc.AppendChild(root);

                // An empty table still produces a saved file, containing only the declaration and
                // an empty TaskDetails root.
                if (dt.Rows.Count > 0)
                {
                    //create a element
                    foreach (DataRow dr in dt.Rows)
                    {
                        XmlElement detail = doc.CreateElement("Tasks");
                        root.AppendChild(detail);

                        XmlElement TaskId = doc.CreateElement("TaskId");
                        TaskId.InnerText = Convert.ToString(dr["TaskId"]);
                        detail.AppendChild(TaskId);

                        XmlElement TaskName = doc.CreateElement("TaskName");
                        TaskName.InnerText = Convert.ToString(dr["TaskName"]);
                        detail.AppendChild(TaskName);

                        XmlElement TaskDate = doc.CreateElement("TaskDate");
                        // dd-MMM keeps only the day and the abbreviated month name of the current
                        // culture, so 5 March 2024 becomes 05-Mar and the year is lost. A DBNull
                        // TaskDate makes Convert.ToDateTime throw, which ends the export in the
                        // catch.
                        TaskDate.InnerText = Convert.ToDateTime(dr["TaskDate"]).ToString("dd-MMM");
                        detail.AppendChild(TaskDate);

                        XmlElement IsDone = doc.CreateElement("IsDone");
                        IsDone.InnerText = Convert.ToString(dr["IsDone"]);
                        detail.AppendChild(IsDone);
                    }
                }

                //save the output to a file
                doc.Save(vFilePath);

                // XmlDocument.Save creates the file or overwrites an existing one at that path, so
                // each call replaces the previous export.
                return true;
            }
            catch (Exception ex)
            {
                // Exceptions from the query, the conversions or the save all land here; the
                // method-name prefix tells the caller which export failed.
                cErrorFlag = true;
                cErrorLog = "GetTop5PenddingTaskXML :" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Exports the tasks returned by ocTask.GetTaskWithoutDate to vFilePath as XML. Every task
        /// goes into a single TaskDetail element with the full field set plus a RedFlag. The root
        /// then gets the period labels, the event totals and the requested vTStatus echoed back as
        /// TStatus.
        /// </summary>
        public bool GetTaskWithoutDateXML(int vEventId, int vTStatus, string vFilePath)
        {
            try
            {
                this.ClearErrors();

                DataTable dt = ocTask.GetTaskWithoutDate(vEventId,vTStatus);

                if (dt == null)
                {
                    throw new Exception(ocTask.ErrorLog);
                }

                //xml doc
                XmlDocument doc = new XmlDocument();
                //xml declaration is recommended, but not mandatory
                XmlDeclaration xmldecl = doc.CreateXmlDeclaration("1.0", "utf-8", null);
                //append it
                doc.AppendChild(xmldecl);

                //create the root element
                XmlElement root = doc.CreateElement("TaskDetails");
                doc.AppendChild(root);

                // The single TaskDetail wrapper is created before the row check, so it is present
                // even when no tasks are returned.
                XmlElement detail = doc.CreateElement("TaskDetail");
                root.AppendChild(detail);

                if (dt.Rows.Count > 0)
                {
                    //create a element
                    foreach (DataRow dr in dt.Rows)
                    {
                        XmlElement task = doc.CreateElement("Task");
                        detail.AppendChild(task);

                        XmlElement TaskId = doc.CreateElement("TaskId");
                        TaskId.InnerText = Convert.ToString(dr["TaskId"]);
                        task.AppendChild(TaskId);

                        XmlElement TaskName = doc.CreateElement("TaskName");
                        TaskName.InnerText = Convert.ToString(dr["TaskName"]);
                        task.AppendChild(TaskName);

                        XmlElement TaskDate = doc.CreateElement("TaskDate");
                        // Both date forms come from the same column. For 2024-03-05, TaskDate is
                        // 05-Mar and TaskDateFull is 05/03/2024; the slash in a custom format is
                        // replaced by the current culture's date separator.
                        TaskDate.InnerText = Convert.ToDateTime(dr["TaskDate"]).ToString("dd-MMM");
                        task.AppendChild(TaskDate);

                        XmlElement TaskDateFull = doc.CreateElement("TaskDateFull");
                        TaskDateFull.InnerText = Convert.ToDateTime(dr["TaskDate"]).ToString("dd/MM/yyyy");
                        task.AppendChild(TaskDateFull);

                        XmlElement IsDone = doc.CreateElement("IsDone");
                        IsDone.InnerText = Convert.ToString(dr["IsDone"]);
                        task.AppendChild(IsDone);

                        XmlElement AssignToId = doc.CreateElement("AssignToId");
                        AssignToId.InnerText = Convert.ToString(dr["AssignToId"]);
                        task.AppendChild(AssignToId);

                        XmlElement AssignTo = doc.CreateElement("AssignTo");
                        AssignTo.InnerText = Convert.ToString(dr["AssignTo"]);
                        task.AppendChild(AssignTo);

                        XmlElement RemindMe = doc.CreateElement("RemindMe");
                        RemindMe.InnerText = Convert.ToString(dr["RemindMe"]);
                        task.AppendChild(RemindMe);

                        // The date and IsDone are read again as typed values for the overdue test;
                        // Convert.ToInt32 yields 1 for a boolean true, so such rows count as done.
                        DateTime taskDate = Convert.ToDateTime(dr["TaskDate"]);
                        int taskIsDone = Convert.ToInt32(dr["IsDone"]);

                        // RedFlag is 1 only for an unfinished task dated before today that does
                        // not carry the 1900-01-01 date. With today at 10 March 2024, an
                        // unfinished task of 5 March gives 1, one of 10 March gives 0 because the
                        // test is strict, and a done task always gives 0.
                        if (taskIsDone == 0)
                        {
                            if (taskDate.Date < DateTime.Now.Date && taskDate.ToString("yyyy-MM-dd") != "1900-01-01")
                            {
                                XmlElement RedFlag = doc.CreateElement("RedFlag");
                                RedFlag.InnerText = "1";
                                task.AppendChild(RedFlag);
                            }
                            else
                            {
                                XmlElement RedFlag = doc.CreateElement("RedFlag");
                                RedFlag.InnerText = "0";
                                task.AppendChild(RedFlag);
                            }
                        }
                        else
                        {
                            XmlElement RedFlag = doc.CreateElement("RedFlag");
                            RedFlag.InnerText = "0";
                            task.AppendChild(RedFlag);
                        }
                    }
                }

                // PeriodName and PeriodValue follow TaskDetail directly under the root, in the
                // same position as the range export. Here the name is fixed text and the value is
                // empty, since no month applies.
                XmlElement periodName = doc.CreateElement("PeriodName");
                periodName.InnerText = "Task Without Date";
                root.AppendChild(periodName);

                XmlElement periodValue = doc.CreateElement("PeriodValue");
                periodValue.InnerText = "";
                root.AppendChild(periodValue);


                // The totals come from a second query over all of the event's tasks, not from the
                // rows written above. They therefore ignore vTStatus and can exceed the number of
                // Task elements.
                DataTable dtAllTasks = ocTask.GetAllTaskDetails(vEventId);
                if (dtAllTasks == null)
                {
                    throw new Exception(ocTask.ErrorLog);
                }

                int alltaskCount = dtAllTasks.Rows.Count;
                // DataTable.Select applies a filter expression. A row whose IsDone is neither 0
                // nor 1 counts in AllTaskCount but in neither pending nor completed. When nothing
                // matches, Select returns an empty array and the count stays 0.
                DataRow[] drPending = dtAllTasks.Select("IsDone='0'");
                int pendingCount = 0;
                if (drPending.Length != 0)
                {
                    pendingCount = drPending.Length;
                }

                DataRow[] drCompleted = dtAllTasks.Select("IsDone='1'");
                int completedCount = 0;
                if (drCompleted.Length != 0)
                {
                    completedCount = drCompleted.Length;
                }

                XmlElement alltask = doc.CreateElement("AllTaskCount");
                alltask.InnerText = Convert.ToString(alltaskCount);
                root.AppendChild(alltask);

                XmlElement penddingtask = doc.CreateElement("PenddingTask");
                penddingtask.InnerText = Convert.ToString(pendingCount);
                root.AppendChild(penddingtask);

                XmlElement completedtask = doc.CreateElement("CompletedTask");
                completedtask.InnerText = Convert.ToString(completedCount);
                root.AppendChild(completedtask);

                // The status filter the caller asked for is written back so whoever reads the file
                // can tell which filter produced it.
                XmlElement tstatus = doc.CreateElement("TStatus");
                tstatus.InnerText = Convert.ToString(vTStatus);
                root.AppendChild(tstatus);

                //save the output to a file
                doc.Save(vFilePath);

                return true;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "GetTaskWithoutDateXML :" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Exports tasks between vFromDate and vToDate into the same XML layout as
        /// GetTaskWithoutDateXML. The rows are filtered by status and search text and paged by
        /// vLimit and vPageNo inside the data layer. The period labels are taken from vFromDate
        /// alone, so a range crossing months is labelled with its first month.
        /// </summary>
        public bool GetTaskDetailsRangeXML(DateTime vFromDate, DateTime vToDate, int vEventId, int vTStatus,string vTaskSearch, string vFilePath,int vLimit,int vPageNo)
        {
            try
            {
                this.ClearErrors();

                // For a start date of 14 February 2024 this gives MonthName February in the
                // current culture, month 2 and year 2024, all later written to the period
                // elements.
                string MonthName = vFromDate.ToString("MMMM");
                int month = vFromDate.Month;
                int year = vFromDate.Year;

                // .Date drops the time of day from both bounds, so only whole days are passed to
                // the query.
                DataTable dt = ocTask.GetTaskDetails(vFromDate.Date, vToDate.Date, vEventId,vTStatus, vTaskSearch,vLimit,vPageNo );
                if (dt == null)
                {
                    throw new Exception(ocTask.ErrorLog);
                }

                //xml doc
                XmlDocument doc = new XmlDocument();
                //xml declaration is recommended, but not mandatory
                XmlDeclaration xmldecl = doc.CreateXmlDeclaration("1.0", "utf-8", null);
                //append it
                doc.AppendChild(xmldecl);

                //create the root element
                XmlElement root = doc.CreateElement("TaskDetails");
                doc.AppendChild(root);

                XmlElement detail = doc.CreateElement("TaskDetail");
                root.AppendChild(detail);

                if (dt.Rows.Count > 0)
                {
                    //create a element
                    foreach (DataRow dr in dt.Rows)
                    {
                        XmlElement task = doc.CreateElement("Task");
                        detail.AppendChild(task);

                        XmlElement TaskId = doc.CreateElement("TaskId");
                        TaskId.InnerText = Convert.ToString(dr["TaskId"]);
                        task.AppendChild(TaskId);

                        XmlElement TaskName = doc.CreateElement("TaskName");
                        TaskName.InnerText = Convert.ToString(dr["TaskName"]);
                        task.AppendChild(TaskName);

                        XmlElement TaskDate = doc.CreateElement("TaskDate");
                        TaskDate.InnerText = Convert.ToDateTime(dr["TaskDate"]).ToString("dd-MMM");
                        task.AppendChild(TaskDate);

                        XmlElement TaskDateFull = doc.CreateElement("TaskDateFull");
                        TaskDateFull.InnerText = Convert.ToDateTime(dr["TaskDate"]).ToString("dd/MM/yyyy");
                        task.AppendChild(TaskDateFull);

                        XmlElement IsDone = doc.CreateElement("IsDone");
                        IsDone.InnerText = Convert.ToString(dr["IsDone"]);
                        task.AppendChild(IsDone);

                        XmlElement AssignToId = doc.CreateElement("AssignToId");
                        AssignToId.InnerText = Convert.ToString(dr["AssignToId"]);
                        task.AppendChild(AssignToId);

                        XmlElement AssignTo = doc.CreateElement("AssignTo");
                        AssignTo.InnerText = Convert.ToString(dr["AssignTo"]);
                        task.AppendChild(AssignTo);

                        XmlElement RemindMe = doc.CreateElement("RemindMe");
                        RemindMe.InnerText = Convert.ToString(dr["RemindMe"]);
                        task.AppendChild(RemindMe);

                        DateTime taskDate = Convert.ToDateTime(dr["TaskDate"]);
                        int taskIsDone = Convert.ToInt32(dr["IsDone"]);

                        if (taskIsDone == 0)
                        {
                            // RedFlag is 1 only when the task is not done and its date is earlier
                            // than today's date; done tasks and tasks due today or later get 0.
                            if (taskDate.Date < DateTime.Now.Date)
                            {
                                XmlElement RedFlag = doc.CreateElement("RedFlag");
                                RedFlag.InnerText = "1";
                                task.AppendChild(RedFlag);
                            }
                            else
                            {
                                XmlElement RedFlag = doc.CreateElement("RedFlag");
                                RedFlag.InnerText = "0";
                                task.AppendChild(RedFlag);
                            }
                        }
                        else
                        {
                            XmlElement RedFlag = doc.CreateElement("RedFlag");
                            RedFlag.InnerText = "0";
                            task.AppendChild(RedFlag);
                        }
                    }
                }

                XmlElement periodName = doc.CreateElement("PeriodName");
                periodName.InnerText = MonthName;
                root.AppendChild(periodName);

                XmlElement periodValue = doc.CreateElement("PeriodValue");
                // PeriodValue joins month and year with a bar, so a February 2024 start gives
                // 2|2024.
                periodValue.InnerText = Convert.ToString(month) + "|" + Convert.ToString(year);
                root.AppendChild(periodValue);


                // As in the without-date export, these totals cover every task of the event,
                // regardless of the date range, status, search text or page requested.
                DataTable dtAllTasks = ocTask.GetAllTaskDetails(vEventId);
                if (dtAllTasks == null)
                {
                    throw new Exception(ocTask.ErrorLog);
                }

                int alltaskCount = dtAllTasks.Rows.Count;
                DataRow[] drPending = dtAllTasks.Select("IsDone='0'");
                int pendingCount = 0;
                if (drPending.Length != 0)
                {
                    pendingCount = drPending.Length;
                }

                DataRow[] drCompleted = dtAllTasks.Select("IsDone='1'");
                int completedCount = 0;
                if (drCompleted.Length != 0)
                {
                    completedCount = drCompleted.Length;
                }

                XmlElement alltask = doc.CreateElement("AllTaskCount");
                alltask.InnerText = Convert.ToString(alltaskCount);
                root.AppendChild(alltask);

                XmlElement penddingtask = doc.CreateElement("PenddingTask");
                penddingtask.InnerText = Convert.ToString(pendingCount);
                root.AppendChild(penddingtask);

                XmlElement completedtask = doc.CreateElement("CompletedTask");
                completedtask.InnerText = Convert.ToString(completedCount);
                root.AppendChild(completedtask);

                XmlElement tstatus = doc.CreateElement("TStatus");
                tstatus.InnerText = Convert.ToString(vTStatus);
                root.AppendChild(tstatus);

                //save the output to a file
                doc.Save(vFilePath);

                return true;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "GetTaskDetailsRangeXML :" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Returns a JSON string of one user's tasks grouped into twelve calendar months that end
        /// with the event's wedding month, followed by the user's overall totals. It queries the
        /// data layer once per month and once more for the totals; an empty string means failure,
        /// with the reason in cErrorLog.
        /// </summary>
        public string GetMonthlyTaskDetailsUser(int vEventId, int vTStatus, string vTaskSearch, int vUserId)
        {
            try
            {
                this.ClearErrors();

                DateTime weddingDate = ocTask.GetWeddingDate(vEventId);

                // A 1900-01-01 result counts as an error only when ocTask.ErrorFlag is also set.
                // Otherwise the method carries on and builds its months around that date.
                if (weddingDate.ToString("yyyy-MM-dd") == "1900-01-01")
                {
                    if (ocTask.ErrorFlag)
                    {
                        throw new Exception(ocTask.ErrorLog);
                    }
                }

                var vList = new List<Dictionary<string, object>>();
                Dictionary<string, object> dictOut;

                // The first bucket starts eleven months before the wedding month. A wedding date
                // of 15 June 2024 gives 15 July 2023, so fromDate is 1 July 2023 and toDate is 31
                // July 2023 because DaysInMonth returns 31.
                DateTime dtFrom = weddingDate.AddMonths(-11);
                DateTime fromDate = new DateTime(dtFrom.Year,dtFrom.Month,1);
                int days = DateTime.DaysInMonth(dtFrom.Year, dtFrom.Month);
                DateTime toDate = new DateTime(dtFrom.Year, dtFrom.Month, days);

                // i is never changed, so each pass moves the window forward by exactly one
                // calendar month.
                int i = 1;
                // Twelve passes cover July 2023 through June 2024 in the example, the last bucket
                // being the wedding month itself, with one query per month.
                for (int x = 1; x <= 12; x++)         // Task List Preparing ....
                {
                    string MonthName = fromDate.ToString("MMMM");
                    int month = fromDate.Month;
                    int year = fromDate.Year;

                    // The trailing 0, 0 fill the limit and page-number arguments that
                    // GetMonthlyTaskDetailsUserNew passes through from its caller.
                    DataTable dt = ocTask.GetTaskDetailsUserId(fromDate.Date, toDate.Date, vEventId, vTStatus,vTaskSearch,vUserId,0,0);
                    if (dt == null)
                    {
                        throw new Exception(ocTask.ErrorLog);
                    }

                    // Tasks
                    var lList = new List<Dictionary<string, string>>();
                    if (dt.Rows.Count > 0)
                    {
                        foreach (DataRow dr in dt.Rows)
                        {
                            // Each task becomes a flat string dictionary with the same keys as the
                            // XML Task element, so JSON and XML consumers see the same field
                            // names.
                            Dictionary<string, string> TaskDetail = new Dictionary<string, string>();
                            TaskDetail.Add("TaskId", Convert.ToString(dr["TaskId"]));
                            TaskDetail.Add("TaskName", Convert.ToString(dr["TaskName"]));
                            TaskDetail.Add("TaskDate", Convert.ToDateTime(dr["TaskDate"]).ToString("dd-MMM"));
                            TaskDetail.Add("TaskDateFull", Convert.ToDateTime(dr["TaskDate"]).ToString("dd/MM/yyyy"));
                            TaskDetail.Add("IsDone", Convert.ToString(dr["IsDone"]));
                            TaskDetail.Add("AssignToId", Convert.ToString(dr["AssignToId"]));
                            TaskDetail.Add("AssignTo", Convert.ToString(dr["AssignTo"]));
                            TaskDetail.Add("RemindMe", Convert.ToString(dr["RemindMe"]));
                            DateTime taskDate = Convert.ToDateTime(dr["TaskDate"]);
                            int taskIsDone = Convert.ToInt32(dr["IsDone"]);
                            // Same overdue rule as the range export: RedFlag is 1 only when IsDone
                            // is 0 and the date is before today.
                            if (taskIsDone == 0)
                            {
                                if (taskDate.Date < DateTime.Now.Date)
                                {
                                    TaskDetail.Add("RedFlag", "1");
                                }
                                else
                                {
                                    TaskDetail.Add("RedFlag", "0");
                                }
                            }
                            else
                            {
                                TaskDetail.Add("RedFlag", "0");
                            }
                            lList.Add(TaskDetail);
                        }
                    }
                    // ADD Month wise List
                    dictOut = new Dictionary<string, object>();
                    // A month is added even when it has no tasks, with an empty Task list, so a
                    // successful result always has twelve monthly entries in date order.
                    dictOut.Add("PeriodName", MonthName);
                    dictOut.Add("PeriodValue", Convert.ToString(month) + "|" + Convert.ToString(year));
                    // PeriodDate is the first day of the bucket, for example 01/07/2023, formatted
                    // with the current culture's date separator.
                    dictOut.Add("PeriodDate", fromDate.ToString("dd/MM/yyyy"));
                    dictOut.Add("Task", lList);
                    vList.Add(dictOut);
                    // Stepping from the first of the month avoids day overflow. 1 July plus one
                    // month is 1 August with toDate 31 August, and 1 February 2024 gives toDate 29
                    // February because DaysInMonth accounts for leap years.
                    dtFrom = fromDate.AddMonths(i);
                    fromDate = new DateTime(dtFrom.Year, dtFrom.Month, 1);
                    days = DateTime.DaysInMonth(dtFrom.Year, dtFrom.Month);
                    toDate = new DateTime(dtFrom.Year, dtFrom.Month, days);
                }
                // Totals cover all of the user's tasks in the event, independent of vTStatus,
                // vTaskSearch and the twelve-month window.
                DataTable dtAllTask = ocTask.GetAllTaskDetailsUser(vEventId, vUserId);

                if (dtAllTask == null)
                {
                    throw new Exception(ocTask.ErrorLog);
                }
                int alltaskCount = dtAllTask.Rows.Count;
                DataRow[] drPending = dtAllTask.Select("IsDone='0'");
                int pendingCount = 0;
                if (drPending.Length != 0)
                {
                    pendingCount = drPending.Length;
                }

                DataRow[] drCompleted = dtAllTask.Select("IsDone='1'");
                int completedCount = 0;
                if (drCompleted.Length != 0)
                {
                    completedCount = drCompleted.Length;
                }
              
                // The outer object holds the three counts as strings and the monthly list under
                // TaskDetails; giveJson's result is what the caller receives.
                dictOut = new Dictionary<string, object>();
                dictOut.Add("AllTaskCount", Convert.ToString(alltaskCount));
                dictOut.Add("PenddingTask", Convert.ToString(pendingCount));
                dictOut.Add("CompletedTask", Convert.ToString(completedCount));
                dictOut.Add("TaskDetails", vList);
                
                return giveJson(dictOut);
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "GetMonthlyTaskDetailsUser :" + ex.Message;
                return string.Empty;
            }
        }

        /// <summary>
        /// Returns the same kind of JSON as GetMonthlyTaskDetailsUser but issues one paged query
        /// for the whole window and groups the rows by their TaskMonth column, so only months that
        /// have tasks appear. It also sends empty dates for tasks stored as 1900-01-01 and blanks
        /// the assignee when the task is assigned to the requesting user.
        /// </summary>
        public string GetMonthlyTaskDetailsUserNew(int vEventId, int vTStatus, string vTaskSearch, int vUserId, int vLimit, int vPageNo)
        {
            try
            {
                this.ClearErrors();

                DateTime weddingDate = ocTask.GetWeddingDate(vEventId);

                if (weddingDate.ToString("yyyy-MM-dd") == "1900-01-01")
                {
                    if (ocTask.ErrorFlag)
                    {
                        throw new Exception(ocTask.ErrorLog);
                    }
                }

                var vList = new List<Dictionary<string, object>>();
                Dictionary<string, object> dictOut;

                // The window runs from the first of the month eleven months before the wedding
                // date up to the wedding date itself: 15 June 2024 gives 1 July 2023 to 15 June
                // 2024, rather than the end of June.
                DateTime dtFrom = weddingDate.AddMonths(-11);
                DateTime fromDate = new DateTime(dtFrom.Year, dtFrom.Month, 1);
                DateTime toDate = weddingDate.Date;

                DataTable dt = ocTask.GetTaskDetailsUserId(fromDate.Date, toDate.Date, vEventId, vTStatus, vTaskSearch, vUserId, vLimit, vPageNo);
                if (dt == null)
                {
                    throw new Exception(ocTask.ErrorLog);
                }

                // ToTable with distinct set to true keeps one row per TaskMonth value, in the
                // order those values first appear in dt, and that order becomes the order of
                // months in the output.
                DataView view = new DataView(dt);
                DataTable distinctValues = view.ToTable(true, "TaskMonth");

                foreach (DataRow drd in distinctValues.Rows)
                {
                    var lList = new List<Dictionary<string, string>>();
                    Dictionary<string, string> TaskDetail;

                    int taskMonth = Convert.ToInt32(drd["TaskMonth"]);
                    // iYear ends up as the TaskYear of the last row read for this month. If no row
                    // matched it would stay 0, and building the PeriodDate from year 0 would throw
                    // into the catch.
                    int iYear = 0;
                    // The filter keys on the month number alone, so all rows sharing that month
                    // number fall into one group whatever their year.
                    DataRow[] drMonthTasks = dt.Select("TaskMonth='" + taskMonth + "'");
                    foreach (DataRow dr in drMonthTasks)
                    {
                        TaskDetail = new Dictionary<string, string>();
                        TaskDetail.Add("TaskId", Convert.ToString(dr["TaskId"]));
                        TaskDetail.Add("TaskName", Convert.ToString(dr["TaskName"]));
                        // A stored 1900-01-01 date is sent as two empty strings rather than
                        // formatted, so clients receive no date for such tasks.
                        if (Convert.ToDateTime(dr["TaskDate"]).ToString("yyyy-MM-dd") == "1900-01-01")
                        {
                            TaskDetail.Add("TaskDate", "");
                            TaskDetail.Add("TaskDateFull", "");
                        }
                        else
                        {
                            TaskDetail.Add("TaskDate", Convert.ToDateTime(dr["TaskDate"]).ToString("dd-MMM"));
                            TaskDetail.Add("TaskDateFull", Convert.ToDateTime(dr["TaskDate"]).ToString("dd/MM/yyyy"));
                        }
                        TaskDetail.Add("IsDone", Convert.ToString(dr["IsDone"]));
                        iYear = Convert.ToInt32(dr["TaskYear"]);
                        int assignToId = Convert.ToInt32(dr["AssignToId"]);
                        // When the task is assigned to the requesting user, both assignee fields
                        // are sent empty, and only tasks assigned to someone else carry an
                        // assignee. A DBNull AssignToId makes Convert.ToInt32 throw and ends the
                        // whole call in the catch.
                        if (assignToId == vUserId)
                        {
                            TaskDetail.Add("AssignToId", "");
                            TaskDetail.Add("AssignTo", "");
                        }
                        else
                        {
                            TaskDetail.Add("AssignToId", Convert.ToString(dr["AssignToId"]));
                            TaskDetail.Add("AssignTo", Convert.ToString(dr["AssignTo"]));
                        }
                        TaskDetail.Add("RemindMe", Convert.ToString(dr["RemindMe"]));
                        // A 1900-01-01 "no date" task is never flagged overdue.
                        DateTime taskDate = Convert.ToDateTime(dr["TaskDate"]);
                        int taskIsDone = Convert.ToInt32(dr["IsDone"]);
                        if (taskIsDone == 0)
                        {
                            // Here the overdue test adds the 1900-01-01 exclusion, so a task with
                            // that date is never flagged even though its date is long past.
                            if (taskDate.Date < DateTime.Now.Date && taskDate.ToString("yyyy-MM-dd") != "1900-01-01")
                            {
                                TaskDetail.Add("RedFlag", "1");
                            }
                            else
                            {
                                TaskDetail.Add("RedFlag", "0");
                            }
                        }
                        else
                        {
                            TaskDetail.Add("RedFlag", "0");
                        }
                        lList.Add(TaskDetail);
                    }
                    // ADD Month wise List
                    dictOut = new Dictionary<string, object>();
                    // The month name comes from the current culture's calendar, so 7 gives July
                    // under an English culture. PeriodNo adds the bare month number, which
                    // GetMonthlyTaskDetailsUser does not send.
                    dictOut.Add("PeriodName", System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.GetMonthName(taskMonth));
                    dictOut.Add("PeriodNo", Convert.ToString(taskMonth));
                    dictOut.Add("PeriodValue", Convert.ToString(taskMonth) + "|" + Convert.ToString(iYear));
                    // PeriodDate is built from the group's month and year, for example 01/07/2023
                    // for month 7 of 2023.
                    dictOut.Add("PeriodDate", new DateTime(iYear, taskMonth, 1).ToString("dd/MM/yyyy"));
                    dictOut.Add("Task", lList);
                    vList.Add(dictOut);
                }

                // The totals come from a separate unpaged query over all of the user's tasks in
                // the event, so they do not change with vLimit, vPageNo, status or search text.
                DataTable dtAllTask = ocTask.GetAllTaskDetailsUser(vEventId, vUserId);

                if (dtAllTask == null)
                {
                    throw new Exception(ocTask.ErrorLog);
                }
                int alltaskCount = dtAllTask.Rows.Count;
                DataRow[] drPending = dtAllTask.Select("IsDone='0'");
                int pendingCount = 0;
                if (drPending.Length != 0)
                {
                    pendingCount = drPending.Length;
                }

                DataRow[] drCompleted = dtAllTask.Select("IsDone='1'");
                int completedCount = 0;
                if (drCompleted.Length != 0)
                {
                    completedCount = drCompleted.Length;
                }

                dictOut = new Dictionary<string, object>();
                dictOut.Add("AllTaskCount", Convert.ToString(alltaskCount));
                dictOut.Add("PenddingTask", Convert.ToString(pendingCount));
                dictOut.Add("CompletedTask", Convert.ToString(completedCount));
                dictOut.Add("TaskDetails", vList);

                return giveJson(dictOut);
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "GetMonthlyTaskDetailsUserNew :" + ex.Message;
                return string.Empty;
            }
        }

        /// <summary>
        /// Hands the date and event to the data layer and returns its table unchanged. A null from
        /// the data layer becomes a null return with the reason in cErrorLog.
        /// </summary>
        public DataTable GetEventOnDateAllTask_New(DateTime vSelDate, int vEventId)
        {
            try
            {
                this.ClearErrors();

                DataTable dt = ocTask.GetEventOnDateAllTask_New(vSelDate, vEventId);

                if (dt == null)
                {
                    throw new Exception(ocTask.ErrorLog);
                }
                return dt;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "GetEventOnDateAllTask_New :" + ex.Message;
                return null;
            }
        }

        /// <summary>
        /// Same pass-through pattern as GetEventOnDateAllTask_New but calls the data layer's
        /// GetEventOnDateAllTask; a null result means failure, with the message in cErrorLog.
        /// </summary>
        public DataTable GetEventOnDateAllTask(DateTime vSelDate, int vEventId)
        {
            try
            {
                this.ClearErrors();

                DataTable dt = ocTask.GetEventOnDateAllTask(vSelDate, vEventId);

                if (dt == null)
                {
                    throw new Exception(ocTask.ErrorLog);
                }
                return dt;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "GetEventOnDateAllTask :" + ex.Message;
                return null;
            }
        }

        /// <summary>
        /// Returns ocTask.GetEventOnRemindDateTask's table for the date and event, or null with
        /// cErrorLog set when the data layer returns null.
        /// </summary>
        public DataTable GetEventOnRemindDateTask(DateTime vSelDate, int vEventId)
        {
            try
            {
                this.ClearErrors();

                DataTable dt = ocTask.GetEventOnRemindDateTask(vSelDate, vEventId);

                if (dt == null)
                {
                    throw new Exception(ocTask.ErrorLog);
                }

                return dt;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "GetEventOnRemindDateTask :" + ex.Message;
                return null;
            }
        }

        /// <summary>
        /// Returns the data layer's count for the user. Zero is both a valid count and the failure
        /// value, so ocTask.ErrorFlag decides whether a zero is an error, and callers tell the two
        /// apart through cErrorFlag.
        /// </summary>
        public int CheckUserTaskNoti(int vUserId)
        {
            try
            {
                this.ClearErrors();

                int cnt = ocTask.CheckUserTaskNoti(vUserId);

                if (cnt == 0)
                {
                    if (ocTask.ErrorFlag)
                    {
                        throw new Exception(ocTask.ErrorLog);
                    }
                }
                return cnt;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "CheckUserTaskNoti :" + ex.Message;
                return 0;
            }
        }

        /// <summary>
        /// The user id is passed on as a string; the data layer's table is returned as is, or null
        /// with cErrorLog set when it returns null.
        /// </summary>
        public DataTable GetUserToken(string vUserId)
        {
            try
            {
                this.ClearErrors();

                DataTable dt = ocTask.GetUserToken(vUserId);

                if (dt == null)
                {
                    throw new Exception(ocTask.ErrorLog);
                }
                return dt;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "GetUserToken :" + ex.Message;
                return null;
            }
        }

        /// <summary>
        /// Passes the task id and log date to ocTask.StoreTaskNotiLog. Any false result is turned
        /// into an error carrying the data layer's ErrorLog, so a true return means the data layer
        /// reported success.
        /// </summary>
        public bool StoreTaskNotiLog(int vTaskId, DateTime vTaskLogDate)
        {
            try
            {
                this.ClearErrors();

                bool blnRes = ocTask.StoreTaskNotiLog(vTaskId, vTaskLogDate);

                if (!blnRes)
                {
                    throw new Exception(ocTask.ErrorLog);
                }

                return true;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "StoreTaskNotiLog :" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Returns ocTask.CheckTaskNotiLog's answer for the task and the given day, month and year.
        /// False is both an answer and the failure value, so only a set ocTask.ErrorFlag turns it
        /// into an error. The return is false in both cases, and only cErrorFlag shows which one
        /// happened.
        /// </summary>
        public bool CheckTaskNotiLog(int vTaskId, int vTaskDay, int vTaskMonth, int vTaskYear)
        {
            try
            {
                this.ClearErrors();

                bool blnRes = ocTask.CheckTaskNotiLog(vTaskId, vTaskDay, vTaskMonth, vTaskYear);

                if (!blnRes)
                {
                    if (ocTask.ErrorFlag)
                    {
                        throw new Exception(ocTask.ErrorLog);
                    }
                }
                return blnRes;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "CheckTaskNotiLog :" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Same contract as StoreTaskNotiLog but goes through ocTask.StoreRemindTaskNotiLog: true
        /// on success, false with the data layer's message in cErrorLog otherwise.
        /// </summary>
        public bool StoreRemindTaskNotiLog(int vTaskId, DateTime vTaskLogDate)
        {
            try
            {
                this.ClearErrors();

                bool blnRes = ocTask.StoreRemindTaskNotiLog(vTaskId, vTaskLogDate);

                if (!blnRes)
                {
                    throw new Exception(ocTask.ErrorLog);
                }

                return true;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "StoreRemindTaskNotiLog :" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Mirrors CheckTaskNotiLog using ocTask.CheckRemindTaskNotiLog. A false answer is an error
        /// only when ocTask.ErrorFlag is set, and cErrorFlag is how a caller distinguishes "not
        /// found" from "failed".
        /// </summary>
        public bool CheckRemindTaskNotiLog(int vTaskId, int vTaskDay, int vTaskMonth, int vTaskYear)
        {
            try
            {
                this.ClearErrors();

                bool blnRes = ocTask.CheckRemindTaskNotiLog(vTaskId, vTaskDay, vTaskMonth, vTaskYear);

                if (!blnRes)
                {
                    if (ocTask.ErrorFlag)
                    {
                        throw new Exception(ocTask.ErrorLog);
                    }
                }
                return blnRes;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "CheckRemindTaskNotiLog :" + ex.Message;
                return false;
            }
        }
    }
}
