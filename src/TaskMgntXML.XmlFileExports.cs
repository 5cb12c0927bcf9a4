/*
 * Builds task reports for one event as XML files. Each public method queries task rows through
 * ocTask and writes them as Task elements grouped by period. It then appends event-wide counts
 * from GetAllTaskDetails and saves the document to the given path. GetMonthlyTaskDetailsXMLNew
 * covers twelve calendar months ending with the wedding month, and GetTaskDetailsRangeXMLNew
 * covers one caller-given range. GetTaskFilterAllDataXMLold picks among six queries by role and
 * flags, then groups rows by year and month or by AgoGroup, using the three private static helpers
 * for its task and period elements. Every public method calls ClearErrors first, turns a null
 * table from ocTask into an exception carrying ocTask.ErrorLog, and reports failure by setting
 * cErrorFlag and cErrorLog and returning false.
 */
using System;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Xml;

namespace TaskMaster
{
    public partial class TaskMgntXML
    {
        /// <summary>
        /// Writes one TaskDetail per month for the twelve months ending with the wedding month,
        /// each holding that month's tasks followed by PeriodName, PeriodValue and PeriodDate, then
        /// a Data element with event-wide counts and the requested status. The same vTStatus,
        /// vTaskSearch, vLimit and vPageNo go to each of the twelve month queries, so paging
        /// applies within each month, not across the year.
        /// </summary>
        public bool GetMonthlyTaskDetailsXMLNew(int vEventId, int vTStatus, string vTaskSearch, string vFilePath, int vLimit, int vPageNo)
        {
            try
            {
                // ClearErrors runs before any query; the catch below is the only place this method
                // sets cErrorFlag and cErrorLog.
                ClearErrors();

                //Get WeddingDate
                DateTime vWeddingDate = ocTask.GetWeddingDate(vEventId);
                // A 1900-01-01 result aborts the export only when ocTask also raised its error
                // flag; without the flag that date is used as is, so the twelve months run from
                // February 1899 through January 1900.
                if (vWeddingDate.ToString("yyyy-MM-dd") == "1900-01-01")
                {
                    if (ocTask.ErrorFlag)
                    {
                        throw new Exception(ocTask.ErrorLog);

                    }
                }

                //Generate XML
                XmlDocument xmlDoc = new XmlDocument();
                // The declaration is appended before the root element so it is the first node of
                // the saved file, as XML requires.
                XmlDeclaration xmldecl = xmlDoc.CreateXmlDeclaration("1.0", "utf-8", null);
                xmlDoc.AppendChild(xmldecl);

                // TaskDetails is the root; the twelve TaskDetail elements, then Data and TStatus,
                // are appended to it in that order.
                XmlElement eTaskDetails = xmlDoc.CreateElement("TaskDetails");
                xmlDoc.AppendChild(eTaskDetails);

                //Months Range Init
                DateTime vStartDate = vWeddingDate.AddMonths(-11);
                // Eleven months back from the wedding date, snapped to the 1st, so the twelve
                // months end with the wedding month; a June wedding starts the range on July 1 of
                // the previous year, with vToDate on July 31.
                DateTime vFromDate = new DateTime(vStartDate.Year, vStartDate.Month, 1);
                // DaysInMonth accounts for month length and leap years, so vToDate is the real
                // last day, for example the 29th for February in a leap year.
                int daysInMonth = DateTime.DaysInMonth(vStartDate.Year, vStartDate.Month);
                DateTime vToDate = new DateTime(vStartDate.Year, vStartDate.Month, daysInMonth);

                #region 'Get Monthly Count & Details'
                // Exactly twelve passes; each queries and writes one month, then moves vFromDate
                // and vToDate to the next month at the bottom of the loop.
                for (int i = 1; i <= 12; i++)
                {
                    XmlElement eTaskDetail = xmlDoc.CreateElement("TaskDetail");
                    // The TaskDetail is attached before its tasks are read, so a month with no
                    // tasks still gets an element holding only its period fields.
                    eTaskDetails.AppendChild(eTaskDetail);
                    // The month name comes from the current culture, so the PeriodName text
                    // depends on the thread's culture settings.
                    string DPeriodName = vFromDate.ToString("MMMM");
                    int DPeriodValue = vFromDate.Year;

                    // Only the date parts go to the query, covering the whole month from the 1st
                    // to its last day.
                    DataTable ocMonthlyDTask = ocTask.GetTaskDetails(vFromDate.Date, vToDate.Date, vEventId, vTStatus, vTaskSearch, vLimit, vPageNo);
                    // A null table means the query failed; throwing with ocTask.ErrorLog hands
                    // that message to the catch, which ends the export before Save, so no partial
                    // file is written.
                    if (ocMonthlyDTask == null) { throw new Exception(ocTask.ErrorLog); }

                    if (ocMonthlyDTask.Rows.Count > 0)
                    {
                        foreach (DataRow oDr in ocMonthlyDTask.Rows)
                        {
                            XmlElement eTask = xmlDoc.CreateElement("Task");
                            eTaskDetail.AppendChild(eTask);
                            XmlElement eTaskId = xmlDoc.CreateElement("TaskId");
                            // Convert.ToString turns a DBNull column into an empty string, so
                            // missing values become empty elements instead of errors.
                            eTaskId.InnerText = Convert.ToString(oDr["TaskId"]);
                            eTask.AppendChild(eTaskId);
                            XmlElement eTaskName = xmlDoc.CreateElement("TaskName");
                            eTaskName.InnerText = Convert.ToString(oDr["TaskName"]);
                            eTask.AppendChild(eTaskName);
                            XmlElement eTaskDate = xmlDoc.CreateElement("TaskDate");
                            // The same TaskDate column is written twice, as day plus abbreviated
                            // month and as the full date; a DBNull TaskDate makes
                            // Convert.ToDateTime throw, which ends the export through the catch.
                            eTaskDate.InnerText = Convert.ToDateTime(oDr["TaskDate"]).ToString("dd-MMM");
                            eTask.AppendChild(eTaskDate);
                            XmlElement eTaskDateFull = xmlDoc.CreateElement("TaskDateFull");
                            eTaskDateFull.InnerText = Convert.ToDateTime(oDr["TaskDate"]).ToString("dd/MM/yyyy");
                            eTask.AppendChild(eTaskDateFull);
                            XmlElement eIsDone = xmlDoc.CreateElement("IsDone");
                            eIsDone.InnerText = Convert.ToString(oDr["IsDone"]);
                            eTask.AppendChild(eIsDone);
                            XmlElement eAssignToId = xmlDoc.CreateElement("AssignToId");
                            eAssignToId.InnerText = Convert.ToString(oDr["AssignToId"]);
                            eTask.AppendChild(eAssignToId);
                            XmlElement eAssignTo = xmlDoc.CreateElement("AssignTo");
                            eAssignTo.InnerText = Convert.ToString(oDr["AssignTo"]);
                            eTask.AppendChild(eAssignTo);
                            XmlElement eRemindMe = xmlDoc.CreateElement("RemindMe");
                            eRemindMe.InnerText = Convert.ToString(oDr["RemindMe"]);
                            eTask.AppendChild(eRemindMe);

                            // RedFlag is 1 only for a task with IsDone 0 whose date is before
                            // today, compared by date alone, and 0 otherwise; a task due today is
                            // not flagged.
                            DateTime vTaskDate = Convert.ToDateTime(oDr["TaskDate"]);
                            // Any nonzero IsDone counts as done here and gets a RedFlag of 0.
                            int vIsDone = Convert.ToInt32(oDr["IsDone"]);
                            if (vIsDone == 0)
                            {
                                if (vTaskDate.Date < DateTime.Now.Date)
                                {
                                    XmlElement eRedFlag = xmlDoc.CreateElement("RedFlag");
                                    eRedFlag.InnerText = "1";
                                    eTask.AppendChild(eRedFlag);
                                }
                                else
                                {
                                    XmlElement eRedFlag = xmlDoc.CreateElement("RedFlag");
                                    eRedFlag.InnerText = "0";
                                    eTask.AppendChild(eRedFlag);
                                }
                            }
                            else
                            {
                                XmlElement eRedFlag = xmlDoc.CreateElement("RedFlag");
                                eRedFlag.InnerText = "0";
                                eTask.AppendChild(eRedFlag);
                            }
                        }
                    }

                    // Period elements follow the tasks inside each TaskDetail: the month name, the
                    // year as PeriodValue, and the first of the month as PeriodDate.
                    XmlElement PeriodName = xmlDoc.CreateElement("PeriodName");
                    PeriodName.InnerText = DPeriodName;
                    eTaskDetail.AppendChild(PeriodName);
                    XmlElement PeriodValue = xmlDoc.CreateElement("PeriodValue");
                    PeriodValue.InnerText = Convert.ToString(DPeriodValue);
                    eTaskDetail.AppendChild(PeriodValue);
                    XmlElement PeriodDate = xmlDoc.CreateElement("PeriodDate");
                    // The slash in a custom format string is the culture's date separator, so this
                    // text follows the current culture.
                    PeriodDate.InnerText = vFromDate.ToString("dd/MM/yyyy");
                    eTaskDetail.AppendChild(PeriodDate);

                    // AddMonths from the 1st rolls December into January of the next year, and
                    // starting from day 1 avoids any day clamping in shorter months.
                    vStartDate = vFromDate.AddMonths(1);
                    vFromDate = new DateTime(vStartDate.Year, vStartDate.Month, 1);
                    daysInMonth = DateTime.DaysInMonth(vStartDate.Year, vStartDate.Month);
                    vToDate = new DateTime(vStartDate.Year, vStartDate.Month, daysInMonth);
                }
                #endregion

                // Counts come from every task of the event, not from the month queries, so they
                // ignore vTStatus, vTaskSearch and paging.
                DataTable ocAllDTask = ocTask.GetAllTaskDetails(vEventId);
                if (ocAllDTask == null) { throw new Exception(ocTask.ErrorLog); }

                int AllTaskCount = ocAllDTask.Rows.Count;

                // The DataTable expression converts the quoted literal to the column type before
                // comparing; rows with an IsDone other than 0 or 1 fall into neither count, so
                // pending plus completed can be less than AllTaskCount.
                DataRow[] PendingTasks = ocAllDTask.Select("IsDone='0'");
                int PenddingTask = 0;
                if (PendingTasks.Length != 0)
                {
                    PenddingTask = PendingTasks.Length;
                }

                DataRow[] CompletedTasks = ocAllDTask.Select("IsDone='1'");
                int CompletedTask = 0;
                if (CompletedTasks.Length != 0)
                {
                    CompletedTask = CompletedTasks.Length;
                }

                // Data is appended after the twelve TaskDetail elements, so the totals come at the
                // end of the root.
                XmlElement eData = xmlDoc.CreateElement("Data");
                eTaskDetails.AppendChild(eData);
                XmlElement eAllTaskCount = xmlDoc.CreateElement("AllTaskCount");
                eAllTaskCount.InnerText = Convert.ToString(AllTaskCount);
                eData.AppendChild(eAllTaskCount);
                XmlElement ePenddingTask = xmlDoc.CreateElement("PenddingTask");
                ePenddingTask.InnerText = Convert.ToString(PenddingTask);
                eData.AppendChild(ePenddingTask);
                XmlElement eCompletedTask = xmlDoc.CreateElement("CompletedTask");
                eCompletedTask.InnerText = Convert.ToString(CompletedTask);
                eData.AppendChild(eCompletedTask);

                // The requested status is written back into the file beside the results.
                XmlElement eTStatus = xmlDoc.CreateElement("TStatus");
                eTStatus.InnerText = Convert.ToString(vTStatus);
                eTaskDetails.AppendChild(eTStatus);
                // Save writes the whole document to vFilePath, replacing any existing file; an I/O
                // failure is caught below and reported as false.
                xmlDoc.Save(vFilePath);

                return true;
            }
            catch (Exception ex)
            {
                // The method name in the prefix tells the caller which export set cErrorLog.
                cErrorFlag = true;
                cErrorLog = "GetMonthlyTaskDetailsXMLNew :" + ex.Message;
                return false;
            }
        }



        /// <summary>
        /// Same output shape as the monthly export, but with a single TaskDetail for the caller's
        /// own range, labelled with the month and year of vFromDate even when vToDate falls in a
        /// later month.
        /// </summary>
        public bool GetTaskDetailsRangeXMLNew(DateTime vFromDate, DateTime vToDate, int vEventId, int vTStatus, string vTaskSearch, string vFilePath, int vLimit, int vPageNo)
        {
            try
            {
                ClearErrors();

                //Get WeddingDate
                DateTime vWeddingDate = ocTask.GetWeddingDate(vEventId);
                // A 1900-01-01 wedding date together with ocTask.ErrorFlag aborts the call before
                // any task query runs.
                if (vWeddingDate.ToString("yyyy-MM-dd") == "1900-01-01")
                {
                    if (ocTask.ErrorFlag)
                    {
                        throw new Exception(ocTask.ErrorLog);

                    }
                }

                string DPeriodName = vFromDate.ToString("MMMM");
                int DPeriodValue = vFromDate.Year;

                // One query for the whole range; vLimit and vPageNo page within it, and the time
                // of day is dropped from both ends.
                DataTable ocMonthlyDTask = ocTask.GetTaskDetails(vFromDate.Date, vToDate.Date, vEventId, vTStatus, vTaskSearch, vLimit, vPageNo);
                // A null table throws here, before the XmlDocument is built, so nothing is written
                // on failure.
                if (ocMonthlyDTask == null) { throw new Exception(ocTask.ErrorLog); }

                XmlDocument xmlDoc = new XmlDocument();
                XmlDeclaration xmldecl = xmlDoc.CreateXmlDeclaration("1.0", "utf-8", null);
                xmlDoc.AppendChild(xmldecl);

                XmlElement eTaskDetails = xmlDoc.CreateElement("TaskDetails");
                xmlDoc.AppendChild(eTaskDetails);

                // Exactly one TaskDetail is created, and it is present even when the query returns
                // no rows.
                XmlElement eTaskDetail = xmlDoc.CreateElement("TaskDetail");
                eTaskDetails.AppendChild(eTaskDetail);

                if (ocMonthlyDTask.Rows.Count > 0)
                {
                    foreach (DataRow oDr in ocMonthlyDTask.Rows)
                    {
                        XmlElement eTask = xmlDoc.CreateElement("Task");
                        eTaskDetail.AppendChild(eTask);
                        XmlElement eTaskId = xmlDoc.CreateElement("TaskId");
                        eTaskId.InnerText = Convert.ToString(oDr["TaskId"]);
                        eTask.AppendChild(eTaskId);
                        XmlElement eTaskName = xmlDoc.CreateElement("TaskName");
                        eTaskName.InnerText = Convert.ToString(oDr["TaskName"]);
                        eTask.AppendChild(eTaskName);
                        XmlElement eTaskDate = xmlDoc.CreateElement("TaskDate");
                        eTaskDate.InnerText = Convert.ToDateTime(oDr["TaskDate"]).ToString("dd-MMM");
                        eTask.AppendChild(eTaskDate);
                        XmlElement eTaskDateFull= xmlDoc.CreateElement("TaskDateFull");
                        eTaskDateFull.InnerText= Convert.ToDateTime(oDr["TaskDate"]).ToString("dd/MM/yyyy");
                        eTask.AppendChild(eTaskDateFull);
                        XmlElement eIsDone = xmlDoc.CreateElement("IsDone");
                        eIsDone.InnerText = Convert.ToString(oDr["IsDone"]);
                        eTask.AppendChild(eIsDone);
                        XmlElement eAssignToId = xmlDoc.CreateElement("AssignToId");
                        eAssignToId.InnerText = Convert.ToString(oDr["AssignToId"]);
                        eTask.AppendChild(eAssignToId);
                        XmlElement eAssignTo = xmlDoc.CreateElement("AssignTo");
                        eAssignTo.InnerText = Convert.ToString(oDr["AssignTo"]);
                        eTask.AppendChild(eAssignTo);
                        XmlElement eRemindMe = xmlDoc.CreateElement("RemindMe");
                        eRemindMe.InnerText = Convert.ToString(oDr["RemindMe"]);
                        eTask.AppendChild(eRemindMe);

                        // The overdue rule matches the monthly export: 1 only when IsDone is 0 and
                        // the date is before today's date.
                        DateTime vTaskDate = Convert.ToDateTime(oDr["TaskDate"]);
                        int vIsDone = Convert.ToInt32(oDr["IsDone"]);
                        if (vIsDone == 0)
                        {
                            if (vTaskDate.Date < DateTime.Now.Date)
                            {
                                XmlElement eRedFlag = xmlDoc.CreateElement("RedFlag");
                                eRedFlag.InnerText = "1";
                                eTask.AppendChild(eRedFlag);
                            }
                            else
                            {
                                XmlElement eRedFlag = xmlDoc.CreateElement("RedFlag");
                                eRedFlag.InnerText = "0";
                                eTask.AppendChild(eRedFlag);
                            }
                        }
                        else
                        {
                            XmlElement eRedFlag = xmlDoc.CreateElement("RedFlag");
                            eRedFlag.InnerText = "0";
                            eTask.AppendChild(eRedFlag);
                        }


                    }

                }

                // PeriodDate is the range start as given, which can fall mid-month, while the
                // monthly export always uses the 1st.
                XmlElement PeriodName = xmlDoc.CreateElement("PeriodName");
                PeriodName.InnerText = DPeriodName;
                eTaskDetail.AppendChild(PeriodName);
                XmlElement PeriodValue = xmlDoc.CreateElement("PeriodValue");
                PeriodValue.InnerText = Convert.ToString(DPeriodValue);
                eTaskDetail.AppendChild(PeriodValue);
                XmlElement PeriodDate = xmlDoc.CreateElement("PeriodDate");
                PeriodDate.InnerText = vFromDate.ToString("dd/MM/yyyy");
                eTaskDetail.AppendChild(PeriodDate);


                // Totals again cover all of the event's tasks, regardless of the range, status and
                // search given to this call.
                DataTable ocAllDTask = ocTask.GetAllTaskDetails(vEventId);
                if (ocAllDTask == null) { throw new Exception(ocTask.ErrorLog); }

                int AllTaskCount = ocAllDTask.Rows.Count;

                DataRow[] PendingTasks = ocAllDTask.Select("IsDone='0'");
                int PenddingTask = 0;
                if (PendingTasks.Length != 0)
                {
                    PenddingTask = PendingTasks.Length;
                }

                DataRow[] CompletedTasks = ocAllDTask.Select("IsDone='1'");
                int CompletedTask = 0;
                if (CompletedTasks.Length != 0)
                {
                    CompletedTask = CompletedTasks.Length;
                }

                XmlElement eData = xmlDoc.CreateElement("Data");
                eTaskDetails.AppendChild(eData);
                XmlElement eAllTaskCount = xmlDoc.CreateElement("AllTaskCount");
                eAllTaskCount.InnerText = Convert.ToString(AllTaskCount);
                eData.AppendChild(eAllTaskCount);
                XmlElement ePenddingTask = xmlDoc.CreateElement("PenddingTask");
                ePenddingTask.InnerText = Convert.ToString(PenddingTask);
                eData.AppendChild(ePenddingTask);
                XmlElement eCompletedTask = xmlDoc.CreateElement("CompletedTask");
                eCompletedTask.InnerText = Convert.ToString(CompletedTask);
                eData.AppendChild(eCompletedTask);

                // TStatus sits under the root after TaskDetail and Data, in the same place as in
                // the monthly export.
                XmlElement eTStatus = xmlDoc.CreateElement("TStatus");
                eTStatus.InnerText = Convert.ToString(vTStatus);
                eTaskDetails.AppendChild(eTStatus);
                xmlDoc.Save(vFilePath);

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
        /// Chooses one of six task queries from vTWDFlag, vRoleId and whether a to-date is set,
        /// then groups the result by TaskYear: year 1900 rows by AgoGroup and other years by
        /// TaskMonth, with one TaskMonth element per group. The root is Data, holding RoleId,
        /// TaskDetails and a Detail element with event-wide counts and the requested status.
        /// </summary>
        public bool GetTaskFilterAllDataXMLold(DateTime vFromDate, DateTime vToDate, int vTaskStatus, int vLimit, int vPageNo, int vUserId, int vEventId, int vRoleId, int vTWDFlag, string vFilePath, string vSearchStr)
        {
            try
            {
                ClearErrors();

                DataTable ocDTasks = new DataTable();
                // vTWDFlag 0 selects the dated queries; any other value selects the queries that
                // take no dates, and vFromDate and vToDate are then not passed on.
                if (vTWDFlag == 0)
                {

                    // A 1900 from-date means no range was given, so the event's own from and to
                    // dates are loaded; with several rows the last one wins, and with none both
                    // dates stay as passed.
                    if (vFromDate.ToString("yyyy-MM-dd") == "1900-01-01")
                    {
                        DataTable ocFromToDate = ocTask.GetTaskFromToDate(vEventId);
                        if (ocFromToDate == null) { throw new Exception(ocTask.ErrorLog); }
                        foreach (DataRow oDrDDT in ocFromToDate.Rows)
                        {
                            vFromDate = Convert.ToDateTime(oDrDDT["FromDate"]);
                            vToDate = Convert.ToDateTime(oDrDDT["ToDate"]);
                        }
                    }
                    // Role 4 uses the per-user queries that take vUserId; every other role uses
                    // the event-wide ones.
                    if (vRoleId == 4)
                    {
                        // A 1900 to-date, still possible when the event lookup found no row,
                        // switches to the query that takes no range.
                        if (vToDate.ToString("yyyy-MM-dd") == "1900-01-01")
                        {
                            ocDTasks = ocTask.GetUserTaskDateWithLimit(vEventId, vTaskStatus, vSearchStr, vLimit, vPageNo, vUserId);
                            if (ocDTasks == null) { throw new Exception(ocTask.ErrorLog); }
                        }
                        else
                        {
                            ocDTasks = ocTask.GetTaskDetailsUserId(vFromDate.Date, vToDate.Date, vEventId, vTaskStatus, vSearchStr, vUserId, vLimit, vPageNo);
                            if (ocDTasks == null) { throw new Exception(ocTask.ErrorLog); }
                        }

                    }
                    else
                    {
                        if (vToDate.ToString("yyyy-MM-dd") == "1900-01-01")
                        {
                            ocDTasks = ocTask.GetTaskDateWithLimit(vEventId, vTaskStatus, vSearchStr, vLimit, vPageNo);
                            if (ocDTasks == null) { throw new Exception(ocTask.ErrorLog); }
                        }
                        else
                        {
                            ocDTasks = ocTask.GetTaskDetails(vFromDate.Date, vToDate.Date, vEventId, vTaskStatus, vSearchStr, vLimit, vPageNo);
                            if (ocDTasks == null) { throw new Exception(ocTask.ErrorLog); }
                        }

                    }
                }
                else
                {
                    if (vRoleId == 4)
                    {
                        ocDTasks = ocTask.GetUserTaskWithoutDateWithLimit(vEventId, vTaskStatus, vSearchStr, vLimit, vPageNo, vUserId);
                        if (ocDTasks == null) { throw new Exception(ocTask.ErrorLog); }
                    }
                    else
                    {
                        ocDTasks = ocTask.GetTaskWithoutDateWithLimit(vEventId, vTaskStatus, vSearchStr, vLimit, vPageNo);
                        if (ocDTasks == null) { throw new Exception(ocTask.ErrorLog); }
                    }

                }

                // ToTable with distinct set to true yields one row per TaskYear value, which
                // drives the grouping; a result without a TaskYear column throws here and the call
                // returns false.
                DataView view = new DataView(ocDTasks);
                DataTable ocYear = view.ToTable(true, "TaskYear");

                XmlDocument xmlDoc = new XmlDocument();
                XmlDeclaration xmldecl = xmlDoc.CreateXmlDeclaration("1.0", "utf-8", null);
                xmlDoc.AppendChild(xmldecl);

                XmlElement Data = xmlDoc.CreateElement("Data");
                xmlDoc.AppendChild(Data);

                // RoleId comes first under Data, before the task listing.
                XmlElement XRoleId = xmlDoc.CreateElement("RoleId");
                XRoleId.InnerText = vRoleId.ToString();
                Data.AppendChild(XRoleId);

                XmlElement TaskDetails = xmlDoc.CreateElement("TaskDetails");
                Data.AppendChild(TaskDetails);

                if (ocYear.Rows.Count > 0)
                {
                    foreach (DataRow oDr in ocYear.Rows)
                    {
                        int TaskYear = Convert.ToInt32(oDr["TaskYear"]);

                        // The year is quoted, and the DataTable expression converts the literal to
                        // the column type before comparing.
                        DataRow[] Rows = ocDTasks.Select("TaskYear='" + TaskYear + "'");
                        // CopyToDataTable throws on an empty row set, so a year that matches
                        // nothing is skipped instead of aborting the export.
                        if (Rows.Length == 0)
                        {
                            continue;
                        }

                        DataTable ocYearTasks = Rows.CopyToDataTable();
                        // Year 1900 rows are tasks without a date; they are grouped by their
                        // AgoGroup text instead of by month.
                        if (TaskYear == 1900)
                        {
                            // One TaskMonth element is written per distinct AgoGroup value in this
                            // year's rows.
                            DataTable ocAgoGroup = ocYearTasks.DefaultView.ToTable(true, "AgoGroup");
                            foreach (DataRow oDrGroup in ocAgoGroup.Rows)
                            {
                                XmlElement TaskMonth = xmlDoc.CreateElement("TaskMonth");
                                TaskDetails.AppendChild(TaskMonth);

                                DataRow[] GroupRows = null;
                                // Convert.ToString maps a DBNull group to the empty string, which
                                // takes the first branch below.
                                string AgoGroup = Convert.ToString(oDrGroup["AgoGroup"]);
                                if (AgoGroup == string.Empty)
                                {
                                    GroupRows = ocYearTasks.Select("AgoGroup=''");
                                }
                                else
                                {
                                    // Doubling single quotes keeps a quote inside the group text
                                    // from ending the filter's string literal; Don't becomes
                                    // Don''t.
                                    GroupRows = ocYearTasks.Select("AgoGroup='" + AgoGroup.Replace("'", "''") + "'");
                                }

                                foreach (DataRow oDrTask in GroupRows)
                                {
                                    AppendFilterTask(xmlDoc, TaskMonth, oDrTask, vUserId);
                                    // Rows were selected by this year, so reassigning TaskYear
                                    // from each row keeps the same value.
                                    TaskYear = Convert.ToInt32(oDrTask["TaskYear"]);
                                }

                                if (vTWDFlag == 0)
                                {
                                    // With dates in use, all five period fields carry the trimmed
                                    // group text, or "Task Without Date" when the group is empty.
                                    string vPeriod = AgoGroup != "" ? AgoGroup.Trim() : "Task Without Date";
                                    AppendPeriodElements(xmlDoc, TaskMonth, vPeriod, vPeriod, vPeriod, vPeriod, vPeriod);
                                }
                                else
                                {
                                    // Without dates, the period fields stay empty except
                                    // PeriodVal, which holds a lone "|".
                                    AppendPeriodElements(xmlDoc, TaskMonth, "", "", "", "", "|");
                                }
                            }
                        }
                        else
                        {
                            // Other years are split by distinct TaskMonth, giving one TaskMonth
                            // element per month present in the rows.
                            DataTable ocMonth = ocYearTasks.DefaultView.ToTable(true, "TaskMonth");
                            foreach (DataRow oDrMonth in ocMonth.Rows)
                            {
                                XmlElement TaskMonth = xmlDoc.CreateElement("TaskMonth");
                                TaskDetails.AppendChild(TaskMonth);

                                int vTaskMonth = Convert.ToInt32(oDrMonth["TaskMonth"]);
                                DataRow[] MonthRows = ocYearTasks.Select("TaskMonth='" + vTaskMonth + "'");

                                foreach (DataRow oDrTask in MonthRows)
                                {
                                    AppendFilterTask(xmlDoc, TaskMonth, oDrTask, vUserId);
                                    TaskYear = Convert.ToInt32(oDrTask["TaskYear"]);
                                }

                                if (vTWDFlag == 0)
                                {
                                    // For TaskMonth 3 the fields are the culture's name for March
                                    // plus the year, "3", the year, the request's from-date, and
                                    // "3|" plus the year; PeriodDate is vFromDate for every group.
                                    // A TaskMonth outside 1 to 13 makes GetMonthName throw, ending
                                    // the call through the catch.
                                    AppendPeriodElements(xmlDoc, TaskMonth,
                                        CultureInfo.CurrentCulture.DateTimeFormat.GetMonthName(vTaskMonth) + " " + Convert.ToString(TaskYear),
                                        Convert.ToString(vTaskMonth),
                                        Convert.ToString(TaskYear),
                                        vFromDate.ToString("dd/MM/yyyy"),
                                        Convert.ToString(vTaskMonth) + "|" + Convert.ToString(TaskYear));
                                }
                                else
                                {
                                    // Without dates, month groups still get all five period
                                    // elements, each left without text.
                                    AppendPeriodElements(xmlDoc, TaskMonth, null, null, null, null, null);
                                }
                            }
                        }

                    }

                }
                else
                {
                    // When no years were found, one empty TaskMonth is written, so TaskDetails
                    // always has at least one child.
                    XmlElement TaskMonth = xmlDoc.CreateElement("TaskMonth");
                    TaskDetails.AppendChild(TaskMonth);
                }
                #region 'Get Overall Task Count'

                // The counts cover the whole event and ignore the role, user, search and status
                // used for the listing above.
                DataTable ocAllDTask = ocTask.GetAllTaskDetails(vEventId);
                if (ocAllDTask == null) { throw new Exception(ocTask.ErrorLog); }

                int AllTaskCount = ocAllDTask.Rows.Count;

                DataRow[] PendingTasks = ocAllDTask.Select("IsDone='0'");
                int PenddingTask = 0;
                if (PendingTasks.Length != 0)
                {
                    PenddingTask = PendingTasks.Length;
                }

                DataRow[] CompletedTasks = ocAllDTask.Select("IsDone='1'");
                int CompletedTask = 0;
                if (CompletedTasks.Length != 0)
                {
                    CompletedTask = CompletedTasks.Length;
                }
                #endregion


                // Detail holds the totals and the requested status as the last child of Data,
                // after TaskDetails.
                XmlElement Detail = xmlDoc.CreateElement("Detail");
                Data.AppendChild(Detail);
                XmlElement eAllTaskCount = xmlDoc.CreateElement("AllTaskCount");
                eAllTaskCount.InnerText = Convert.ToString(AllTaskCount);
                Detail.AppendChild(eAllTaskCount);
                XmlElement ePenddingTask = xmlDoc.CreateElement("PenddingTask");
                ePenddingTask.InnerText = Convert.ToString(PenddingTask);
                Detail.AppendChild(ePenddingTask);
                XmlElement eCompletedTask = xmlDoc.CreateElement("CompletedTask");
                eCompletedTask.InnerText = Convert.ToString(CompletedTask);
                Detail.AppendChild(eCompletedTask);

                XmlElement eTaskStatus = xmlDoc.CreateElement("TaskStatus");
                eTaskStatus.InnerText = Convert.ToString(vTaskStatus);
                Detail.AppendChild(eTaskStatus);

                // Save runs only after every query has succeeded; an earlier exception leaves any
                // existing file at vFilePath as it was.
                xmlDoc.Save(vFilePath);

                return true;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                // The "GetTaskFilterAllData :" prefix marks in cErrorLog which export failed.
                cErrorLog = "GetTaskFilterAllData :" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Builds one Task element with the same children, in the same order, as the other two
        /// exports, leaving date and assignee elements empty in the cases below so consumers still
        /// find every child.
        /// </summary>
        private static void AppendFilterTask(XmlDocument xmlDoc, XmlElement eTaskMonth, DataRow oDr, int vUserId)
        {
            XmlElement eTask = xmlDoc.CreateElement("Task");
            eTaskMonth.AppendChild(eTask);
            AppendTextElement(xmlDoc, eTask, "TaskId", Convert.ToString(oDr["TaskId"]));
            AppendTextElement(xmlDoc, eTask, "TaskName", Convert.ToString(oDr["TaskName"]));

            //Tasks without a date keep empty date elements
            bool vHasDate = Convert.ToDateTime(oDr["TaskDate"]).ToString("yyyy-MM-dd") != "1900-01-01";
            // Both date elements are appended even when vHasDate is false; AppendTextElement then
            // leaves them without text.
            AppendTextElement(xmlDoc, eTask, "TaskDate", vHasDate ? Convert.ToDateTime(oDr["TaskDate"]).ToString("dd-MMM") : null);
            AppendTextElement(xmlDoc, eTask, "TaskDateFull", vHasDate ? Convert.ToDateTime(oDr["TaskDate"]).ToString("dd/MM/yyyy") : null);

            AppendTextElement(xmlDoc, eTask, "IsDone", Convert.ToString(oDr["IsDone"]));

            //Assignee is left empty for the current user's own tasks
            int vAssignToId = Convert.ToInt32(oDr["AssignToId"]);
            // Convert.ToInt32 throws for a DBNull AssignToId, and that exception reaches the
            // calling method's catch, which fails the whole export.
            bool vOtherUser = vAssignToId != vUserId;
            AppendTextElement(xmlDoc, eTask, "AssignToId", vOtherUser ? Convert.ToString(oDr["AssignToId"]) : null);
            AppendTextElement(xmlDoc, eTask, "AssignTo", vOtherUser ? Convert.ToString(oDr["AssignTo"]) : null);

            AppendTextElement(xmlDoc, eTask, "RemindMe", Convert.ToString(oDr["RemindMe"]));

            DateTime vTaskDate = Convert.ToDateTime(oDr["TaskDate"]);
            int vIsDone = Convert.ToInt32(oDr["IsDone"]);
            // Tasks without a date carry 1900-01-01 and are never flagged.
            string vRedFlag = (vIsDone == 0 && vHasDate && vTaskDate.Date < DateTime.Now.Date) ? "1" : "0";
            // vHasDate is needed because a 1900 date is always before today and would otherwise
            // flag every unfinished task without a date.
            AppendTextElement(xmlDoc, eTask, "RedFlag", vRedFlag);
        }

        /// <summary>
        /// Writes the five period children in a fixed order; a null value still produces the
        /// element without text, so every TaskMonth carries all five.
        /// </summary>
        private static void AppendPeriodElements(XmlDocument xmlDoc, XmlElement eTaskMonth, string vPeriodName, string vPeriodNo, string vPeriodValue, string vPeriodDate, string vPeriodVal)
        {
            AppendTextElement(xmlDoc, eTaskMonth, "PeriodName", vPeriodName);
            AppendTextElement(xmlDoc, eTaskMonth, "PeriodNo", vPeriodNo);
            AppendTextElement(xmlDoc, eTaskMonth, "PeriodValue", vPeriodValue);
            AppendTextElement(xmlDoc, eTaskMonth, "PeriodDate", vPeriodDate);
            AppendTextElement(xmlDoc, eTaskMonth, "PeriodVal", vPeriodVal);
        }

        /// <summary>
        /// Creates a child element, sets its text only when vText is not null, and appends it.
        /// InnerText stores the value as text, so characters such as &lt; and &amp; are escaped on
        /// save instead of being read as markup.
        /// </summary>
        private static XmlElement AppendTextElement(XmlDocument xmlDoc, XmlElement eParent, string vName, string vText)
        {
            XmlElement eNode = xmlDoc.CreateElement(vName);
            if (vText != null)
            {
                eNode.InnerText = vText;
            }
            eParent.AppendChild(eNode);
            return eNode;
        }
    }
}
