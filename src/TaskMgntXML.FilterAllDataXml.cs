/*
 * Builds an XML file listing one page of an event's tasks grouped for display, and returns true on
 * success or false on any failure. GetTaskFilterAllDataXML first picks one of six ocTask task
 * queries from vTWDFlag, vRoleId and whether a date range is known. It then reads the event's top
 * date to choose between two layouts: fixed groups (dated tasks, undated default tasks, undated
 * tasks per AgoGroup) or groups per year and month. Next it adds task counts from a separate
 * unpaged query and the user's name from a third query. The document is saved to vFilePath only
 * after every part is built, and any exception becomes false with cErrorFlag and cErrorLog set.
 */
using System;
using System.Linq;
using System.Data;
using System.Xml;
using ErrorHandler;
using Jayrock.Json;
using Jayrock.Json.Conversion;

namespace TaskMaster
{
    public partial class TaskMgntXML
    {
        /// <summary>
        /// This method used for Getting Task Filter All Data XML
        /// </summary>
        public bool GetTaskFilterAllDataXML(DateTime vFromDate, DateTime vToDate, Int32 vTaskStatus, Int32 vLimit, Int32 vPageNo, Int32 vUserId, Int32 vEventId, Int32 vRoleId, Int32 vTWDFlag, string vFilePath, string vSearchStr)
        {
            // Everything up to the Save runs inside this try. A failed query, a bad conversion
            // from a row value or an I/O error all end in the catch and return false. A failure
            // before Save means Save is never reached in this call.
            try
            {
                // Runs first, before any query and before the catch could write cErrorFlag or
                // cErrorLog.
                ClearErrors();
                ////Get task list from database for provided date range and current top event
                DataTable dt = new DataTable();
                // vTWDFlag 0 takes the date-aware queries. Any other value takes the two queries
                // that receive no dates. Every later use of vFromDate or vToDate sits under a
                // vTWDFlag 0 check, so with the flag set the dates are unused.
                if (vTWDFlag == 0)
                {
                    // A from date of 1900-01-01 means the caller gave none, so the event's own
                    // range is loaded instead. If the caller passes 1900-01-01 for both dates and
                    // GetTaskFromToDate returns one row, that row's FromDate and ToDate replace
                    // both values, and the range query below is chosen.
                    if (vFromDate.ToString("yyyy-MM-dd") == "1900-01-01")
                    {
                        // Only vEventId is passed here, so the replacement range depends on the
                        // event, not on the user or the role.
                        DataTable dtDate = ocTask.GetTaskFromToDate(vEventId);
                        // A null table is the failure signal from ocTask, here and after every
                        // query below. Its ErrorLog text becomes the exception message, which the
                        // catch prefixes and stores.
                        if (dtDate == null) { throw new Exception(ocTask.ErrorLog); }

                        // Each row overwrites both dates, so with several rows the last one wins.
                        // With no rows both stay at 1900-01-01, and the to-date test below then
                        // picks a WithLimit query.
                        foreach (DataRow drDate in dtDate.Rows)
                        {
                            // A DBNull FromDate or ToDate makes Convert.ToDateTime throw, which
                            // ends the whole call in the catch.
                            vFromDate = Convert.ToDateTime(drDate["FromDate"]);
                            vToDate = Convert.ToDateTime(drDate["ToDate"]);
                        }
                    }

                    // Role id 4 takes the variants that also receive vUserId. Every other role id
                    // takes the event-wide variants with the same status, search and paging
                    // arguments.
                    if (vRoleId == 4)
                    {
                        // Only the to date decides between the two calls. A to date of 1900-01-01
                        // picks the WithLimit call, which receives no dates at all, so a from date
                        // given on its own is not passed on.
                        if (vToDate.ToString("yyyy-MM-dd") == "1900-01-01")
                        {
                            // This is the user-scoped call without a range, used when no to date
                            // is known.
                            dt = ocTask.GetUserTaskDateWithLimit(vEventId, vTaskStatus, vSearchStr, vLimit, vPageNo, vUserId);
                            if (dt == null) { throw new Exception(ocTask.ErrorLog); }
                        }
                        else
                        {
                            // .Date drops the time of day, so both ends of the range are passed at
                            // midnight. The Convert.ToDateTime wrapped around a DateTime returns
                            // that same value.
                            dt = ocTask.GetTaskDetailsUserId(Convert.ToDateTime(vFromDate.Date), Convert.ToDateTime(vToDate.Date), vEventId, vTaskStatus, vSearchStr, vUserId, vLimit, vPageNo);
                            if (dt == null) { throw new Exception(ocTask.ErrorLog); }
                        }
                    }
                    else
                    {
                        // This is the same split as in the role 4 branch, but vUserId is passed to
                        // neither call.
                        if (vToDate.ToString("yyyy-MM-dd") == "1900-01-01")
                        {
                            dt = ocTask.GetTaskDateWithLimit(vEventId, vTaskStatus, vSearchStr, vLimit, vPageNo);
                            if (dt == null) { throw new Exception(ocTask.ErrorLog); }
                        }
                        else
                        {
                            // vLimit and vPageNo are passed to all six task queries. The count
                            // queries further down receive neither.
                            dt = ocTask.GetTaskDetails(Convert.ToDateTime(vFromDate.Date), Convert.ToDateTime(vToDate.Date), vEventId, vTaskStatus, vSearchStr, vLimit, vPageNo);
                            if (dt == null) { throw new Exception(ocTask.ErrorLog); }
                        }
                    }
                }
                else
                {
                    // With vTWDFlag set, the role still chooses between the call that takes
                    // vUserId and the event-wide call, but neither receives a date.
                    if (vRoleId == 4)
                    {
                        dt = ocTask.GetUserTaskWithoutDateWithLimit(vEventId, vTaskStatus, vSearchStr, vLimit, vPageNo, vUserId);
                        if (dt == null) { throw new Exception(ocTask.ErrorLog); }
                    }
                    else
                    {
                        dt = ocTask.GetTaskWithoutDateWithLimit(vEventId, vTaskStatus, vSearchStr, vLimit, vPageNo);
                        if (dt == null) { throw new Exception(ocTask.ErrorLog); }
                    }
                }

                ////Get Event Top Date
                DateTime dtTopEventdate = ocTask.GetTopEventDate(vEventId);
                // GetTopEventDate returns a DateTime rather than null. A result of 1900-01-01 is
                // treated as an error only when ocTask.ErrorFlag is set; otherwise it is a valid
                // answer that selects the unfiltered layout below.
                if (dtTopEventdate.ToString("yyyy-MM-dd") == "1900-01-01")
                {
                    if (ocTask.ErrorFlag) { throw new Exception(ocTask.ErrorLog); }
                }

                //Creating Xml Object for task list for provided parameter of date range and current top event
                int vFilterFlag = 0;
                // The document is built entirely in memory and written only by the Save at the
                // end. Its root Data gets the children RoleId, TaskDetails, Detail and UserDetail,
                // in that order.
                XmlDocument xmlTask = new XmlDocument();
                XmlDeclaration xmldecTask;
                // The declaration names utf-8, and Save writes the file in the encoding this
                // declaration states.
                xmldecTask = xmlTask.CreateXmlDeclaration("1.0", "utf-8", null);
                xmlTask.AppendChild(xmldecTask);

                XmlElement xmlData = xmlTask.CreateElement("Data");
                xmlTask.AppendChild(xmlData);
                XmlElement xmlTaskRoleId = xmlTask.CreateElement("RoleId");
                // RoleId holds vRoleId as passed, whichever query branch was taken.
                xmlTaskRoleId.InnerText = vRoleId.ToString();
                xmlData.AppendChild(xmlTaskRoleId);
                // TaskDetails receives one TaskMonth element per group built below. Each Task sits
                // inside a TaskMonth, never directly under TaskDetails.
                XmlElement xmlTaskDetails = xmlTask.CreateElement("TaskDetails");
                xmlData.AppendChild(xmlTaskDetails);

                #region "Without Filter"
                // The top event date picks the layout. A date of 1900-01-01 gives the fixed groups
                // with FilterFlag 0; any other date gives year and month groups with FilterFlag 1.
                if (dtTopEventdate.ToString("yyyy-MM-dd") == "1900-01-01")
                {
                    vFilterFlag = 0;
                    //For task with date
                    DataRow[] dr = dt.Select("TaskYear<>'1900'", "TaskDate ASC");
                    // Dated tasks are all rows whose TaskYear is not 1900, sorted by TaskDate
                    // ascending, and they share a single TaskMonth. If no row matches, nothing is
                    // added for this group.
                    if (dr.Length != 0)
                    {
                        XmlElement xmlTaskMonth = xmlTask.CreateElement("TaskMonth");
                        xmlTaskDetails.AppendChild(xmlTaskMonth);
                        // Each Task in every layout gets the same eleven child elements in the
                        // same order, even when a value is blank, so each name is always present.
                        foreach (DataRow row in dr)
                        {
                            XmlElement xmlTaskItem = xmlTask.CreateElement("Task");
                            xmlTaskMonth.AppendChild(xmlTaskItem);

                            XmlElement xmlTaskId = xmlTask.CreateElement("TaskId");
                            // Convert.ToString turns DBNull into an empty string, so a null TaskId
                            // or TaskName gives an empty element rather than an error.
                            xmlTaskId.InnerText = Convert.ToString(row["TaskId"]);
                            xmlTaskItem.AppendChild(xmlTaskId);

                            XmlElement xmlTaskName = xmlTask.CreateElement("TaskName");
                            xmlTaskName.InnerText = Convert.ToString(row["TaskName"]);
                            xmlTaskItem.AppendChild(xmlTaskName);

                            // Both date elements are appended before the test, so they exist even
                            // when left empty. A TaskDate of 1900-01-01 leaves them empty.
                            XmlElement xmlTaskDate = xmlTask.CreateElement("TaskDate");
                            xmlTaskItem.AppendChild(xmlTaskDate);
                            XmlElement xmlTaskDateFull = xmlTask.CreateElement("TaskDateFull");
                            xmlTaskItem.AppendChild(xmlTaskDateFull);
                            if (Convert.ToDateTime(row["TaskDate"]).ToString("yyyy-MM-dd") != "1900-01-01")
                            {
                                // dd-MMM gives a two-digit day and the current culture's
                                // abbreviated month name. In dd/MM/yyyy the slash is replaced by
                                // the current culture's date separator.
                                xmlTaskDate.InnerText = Convert.ToDateTime(row["TaskDate"]).ToString("dd-MMM");
                                xmlTaskDateFull.InnerText = Convert.ToDateTime(row["TaskDate"]).ToString("dd/MM/yyyy");
                            }

                            XmlElement xmlTaskIsDone = xmlTask.CreateElement("IsDone");
                            // IsDone is written as its raw text, while the RedFlag logic below
                            // converts it to an int and compares it with 0.
                            xmlTaskIsDone.InnerText = Convert.ToString(row["IsDone"]);
                            xmlTaskItem.AppendChild(xmlTaskIsDone);

                            // AssignToId is converted to an int before any use, so a DBNull or
                            // non-numeric value throws and ends the whole call in the catch.
                            int vAssignToId = Convert.ToInt32(row["AssignToId"]);
                            XmlElement xmlTaskAssignToId = xmlTask.CreateElement("AssignToId");
                            xmlTaskItem.AppendChild(xmlTaskAssignToId);
                            XmlElement xmlTaskAssignTo = xmlTask.CreateElement("AssignTo");
                            xmlTaskItem.AppendChild(xmlTaskAssignTo);
                            // The assignee fields are filled only when the task belongs to someone
                            // other than the calling user. With vUserId 7, AssignToId 7 gives two
                            // empty elements, while AssignToId 9 gives "9" and that row's AssignTo
                            // text.
                            if (vAssignToId != vUserId)
                            {
                                xmlTaskAssignToId.InnerText = Convert.ToString(row["AssignToId"]);
                                xmlTaskAssignTo.InnerText = Convert.ToString(row["AssignTo"]);
                            }

                            XmlElement xmlTaskRemindMe = xmlTask.CreateElement("RemindMe");
                            xmlTaskRemindMe.InnerText = Convert.ToString(row["RemindMe"]);
                            xmlTaskItem.AppendChild(xmlTaskRemindMe);

                            XmlElement xmlTaskRemindDate = xmlTask.CreateElement("RemindDate");
                            xmlTaskItem.AppendChild(xmlTaskRemindDate);
                            XmlElement xmlTaskRemindDateFull = xmlTask.CreateElement("RemindDateFull");
                            xmlTaskItem.AppendChild(xmlTaskRemindDateFull);
                            // A RemindDate of 1900-01-01 leaves RemindDate and RemindDateFull
                            // empty, and any other date fills both in the formats used for
                            // TaskDate. The value must still convert to a DateTime, or the call
                            // fails.
                            if (Convert.ToDateTime(row["RemindDate"]).ToString("yyyy-MM-dd") == "1900-01-01") { }
                            else 
                            {
                                xmlTaskRemindDate.InnerText = Convert.ToDateTime(row["RemindDate"]).ToString("dd-MMM");
                                xmlTaskRemindDateFull.InnerText = Convert.ToDateTime(row["RemindDate"]).ToString("dd/MM/yyyy");
                            }

                            // TaskDate is converted again for the overdue test. IsDone must
                            // convert to an int here, so a DBNull IsDone throws even though it was
                            // written as empty text above.
                            DateTime dtTaskDate = Convert.ToDateTime(row["TaskDate"]);
                            Int32 vIsDone = Convert.ToInt32(row["IsDone"]);
                            // RedFlag is appended before its text is set. Each branch below sets
                            // "0" or "1", so it never stays empty.
                            XmlElement xmlTaskFlag = xmlTask.CreateElement("RedFlag");
                            xmlTaskItem.AppendChild(xmlTaskFlag);
                            // RedFlag is 1 only for an unfinished task whose date is before today.
                            // IsDone 1 always gives 0.
                            if (vIsDone == 0)
                            {
                                // Both sides are cut to the date, so an unfinished task due today
                                // gets 0 and one due yesterday gets 1.
                                if (dtTaskDate.Date < DateTime.Now.Date)
                                {
                                    xmlTaskFlag.InnerText = "1";
                                }
                                else
                                {
                                    xmlTaskFlag.InnerText = "0";
                                }
                            }
                            else
                            {
                                xmlTaskFlag.InnerText = "0";
                            }
                        }

                        // The group labels are appended after the tasks, so in document order they
                        // follow the Task elements inside the same TaskMonth. With vTWDFlag 0, all
                        // five label elements carry the same fixed text.
                        if (vTWDFlag == 0)
                        {
                            XmlElement xmlPeriodName = xmlTask.CreateElement("PeriodName");
                            xmlPeriodName.InnerText = "Task With Date";
                            xmlTaskMonth.AppendChild(xmlPeriodName);
                            XmlElement xmlPeriodNo = xmlTask.CreateElement("PeriodNo");
                            xmlPeriodNo.InnerText = "Task With Date";
                            xmlTaskMonth.AppendChild(xmlPeriodNo);
                            XmlElement xmlPeriodValue = xmlTask.CreateElement("PeriodValue");
                            xmlPeriodValue.InnerText = "Task With Date";
                            xmlTaskMonth.AppendChild(xmlPeriodValue);
                            XmlElement xmlPeriodDate = xmlTask.CreateElement("PeriodDate");
                            xmlPeriodDate.InnerText = "Task With Date";
                            xmlTaskMonth.AppendChild(xmlPeriodDate);
                            XmlElement xmlPeriodVal = xmlTask.CreateElement("PeriodVal");
                            xmlPeriodVal.InnerText = "Task With Date";
                            xmlTaskMonth.AppendChild(xmlPeriodVal);
                        }
                        else
                        {
                            XmlElement xmlPeriodName = xmlTask.CreateElement("PeriodName");
                            xmlPeriodName.InnerText = "";
                            xmlTaskMonth.AppendChild(xmlPeriodName);
                            XmlElement xmlPeriodNo = xmlTask.CreateElement("PeriodNo");
                            xmlPeriodNo.InnerText = "";
                            xmlTaskMonth.AppendChild(xmlPeriodNo);
                            XmlElement xmlPeriodValue = xmlTask.CreateElement("PeriodValue");
                            xmlPeriodValue.InnerText = "";
                            xmlTaskMonth.AppendChild(xmlPeriodValue);
                            XmlElement xmlPeriodDate = xmlTask.CreateElement("PeriodDate");
                            xmlPeriodDate.InnerText = "";
                            xmlTaskMonth.AppendChild(xmlPeriodDate);
                            XmlElement xmlPeriodVal = xmlTask.CreateElement("PeriodVal");
                            // With vTWDFlag set, the labels are empty and PeriodVal is a lone "|".
                            // This is the same month|year shape the filtered layout writes, with
                            // both halves empty.
                            xmlPeriodVal.InnerText = "|";
                            xmlTaskMonth.AppendChild(xmlPeriodVal);
                        }
                    }

                    //For task without date with default
                    DataRow[] drWithDef = dt.Select("TaskYear='1900' And AgoGroup=''", "DefaultEntry DESC");
                    // Undated rows (TaskYear 1900) with an empty AgoGroup form the second group,
                    // ordered by DefaultEntry descending.
                    if (drWithDef.Length != 0)
                    {
                        // This TaskMonth is appended after the dated group's. The document order
                        // of groups is therefore dated, then default undated, then one group per
                        // AgoGroup.
                        XmlElement xmlTaskMonth = xmlTask.CreateElement("TaskMonth");
                        xmlTaskDetails.AppendChild(xmlTaskMonth);
                        foreach (DataRow row in drWithDef)
                        {
                            XmlElement xmlTaskItem = xmlTask.CreateElement("Task");
                            xmlTaskMonth.AppendChild(xmlTaskItem);

                            XmlElement xmlTaskId = xmlTask.CreateElement("TaskId");
                            xmlTaskId.InnerText = Convert.ToString(row["TaskId"]);
                            xmlTaskItem.AppendChild(xmlTaskId);
                            
                            XmlElement xmlTaskName = xmlTask.CreateElement("TaskName");
                            xmlTaskName.InnerText = Convert.ToString(row["TaskName"]);
                            xmlTaskItem.AppendChild(xmlTaskName);

                            XmlElement xmlTaskDate = xmlTask.CreateElement("TaskDate");
                            xmlTaskItem.AppendChild(xmlTaskDate);
                            XmlElement xmlTaskDateFull = xmlTask.CreateElement("TaskDateFull");
                            xmlTaskItem.AppendChild(xmlTaskDateFull);
                            if (Convert.ToDateTime(row["TaskDate"]).ToString("yyyy-MM-dd") != "1900-01-01")
                            {
                                xmlTaskDate.InnerText = Convert.ToDateTime(row["TaskDate"]).ToString("dd-MMM");
                                xmlTaskDateFull.InnerText = Convert.ToDateTime(row["TaskDate"]).ToString("dd/MM/yyyy");
                            }

                            XmlElement xmlTaskIsDone = xmlTask.CreateElement("IsDone");
                            xmlTaskIsDone.InnerText = Convert.ToString(row["IsDone"]);
                            xmlTaskItem.AppendChild(xmlTaskIsDone);

                            int vAssignToId = Convert.ToInt32(row["AssignToId"]);
                            XmlElement xmlTaskAssignToId = xmlTask.CreateElement("AssignToId");
                            xmlTaskItem.AppendChild(xmlTaskAssignToId);
                            XmlElement xmlTaskAssignTo = xmlTask.CreateElement("AssignTo");
                            xmlTaskItem.AppendChild(xmlTaskAssignTo);
                            if (vAssignToId != vUserId)
                            {
                                xmlTaskAssignToId.InnerText = Convert.ToString(row["AssignToId"]);
                                xmlTaskAssignTo.InnerText = Convert.ToString(row["AssignTo"]);
                            }

                            XmlElement xmlTaskRemindMe = xmlTask.CreateElement("RemindMe");
                            xmlTaskRemindMe.InnerText = Convert.ToString(row["RemindMe"]);
                            xmlTaskItem.AppendChild(xmlTaskRemindMe);

                            XmlElement xmlTaskRemindDate = xmlTask.CreateElement("RemindDate");
                            xmlTaskItem.AppendChild(xmlTaskRemindDate);
                            XmlElement xmlTaskRemindDateFull = xmlTask.CreateElement("RemindDateFull");
                            xmlTaskItem.AppendChild(xmlTaskRemindDateFull);
                            if (Convert.ToDateTime(row["RemindDate"]).ToString("yyyy-MM-dd") == "1900-01-01") { }
                            else 
                            {
                                xmlTaskRemindDate.InnerText = Convert.ToDateTime(row["RemindDate"]).ToString("dd-MMM");
                                xmlTaskRemindDateFull.InnerText = Convert.ToDateTime(row["RemindDate"]).ToString("dd/MM/yyyy");
                            }

                            DateTime dtTaskDate = Convert.ToDateTime(row["TaskDate"]);
                            Int32 vIsDone = Convert.ToInt32(row["IsDone"]);
                            XmlElement xmlTaskFlag = xmlTask.CreateElement("RedFlag");
                            xmlTaskItem.AppendChild(xmlTaskFlag);
                            if (vIsDone == 0)
                            {
                                // A TaskDate of 1900-01-01 is always before today, so this extra
                                // test keeps such rows at 0.
                                if (dtTaskDate.Date < DateTime.Now.Date && dtTaskDate.ToString("yyyy-MM-dd") != "1900-01-01")
                                {
                                    xmlTaskFlag.InnerText = "1";
                                }
                                else
                                {
                                    xmlTaskFlag.InnerText = "0";
                                }
                            }
                            else
                            {
                                xmlTaskFlag.InnerText = "0";
                            }
                        }

                        // The labels follow the same vTWDFlag rule as the dated group, using the
                        // undated text.
                        if (vTWDFlag == 0)
                        {
                            XmlElement xmlPeriodName = xmlTask.CreateElement("PeriodName");
                            xmlPeriodName.InnerText = "Task Without Date";
                            xmlTaskMonth.AppendChild(xmlPeriodName);
                            XmlElement xmlPeriodNo = xmlTask.CreateElement("PeriodNo");
                            xmlPeriodNo.InnerText = "Task Without Date";
                            xmlTaskMonth.AppendChild(xmlPeriodNo);
                            XmlElement xmlPeriodValue = xmlTask.CreateElement("PeriodValue");
                            xmlPeriodValue.InnerText = "Task Without Date";
                            xmlTaskMonth.AppendChild(xmlPeriodValue);
                            XmlElement xmlPeriodDate = xmlTask.CreateElement("PeriodDate");
                            xmlPeriodDate.InnerText = "Task Without Date";
                            xmlTaskMonth.AppendChild(xmlPeriodDate);
                            XmlElement xmlPeriodVal = xmlTask.CreateElement("PeriodVal");
                            xmlPeriodVal.InnerText = "Task Without Date";
                            xmlTaskMonth.AppendChild(xmlPeriodVal);
                        }
                        else
                        {
                            XmlElement xmlPeriodName = xmlTask.CreateElement("PeriodName");
                            xmlPeriodName.InnerText = "";
                            xmlTaskMonth.AppendChild(xmlPeriodName);
                            XmlElement xmlPeriodNo = xmlTask.CreateElement("PeriodNo");
                            xmlPeriodNo.InnerText = "";
                            xmlTaskMonth.AppendChild(xmlPeriodNo);
                            XmlElement xmlPeriodValue = xmlTask.CreateElement("PeriodValue");
                            xmlPeriodValue.InnerText = "";
                            xmlTaskMonth.AppendChild(xmlPeriodValue);
                            XmlElement xmlPeriodDate = xmlTask.CreateElement("PeriodDate");
                            xmlPeriodDate.InnerText = "";
                            xmlTaskMonth.AppendChild(xmlPeriodDate);
                            XmlElement xmlPeriodVal = xmlTask.CreateElement("PeriodVal");
                            xmlPeriodVal.InnerText = "|";
                            xmlTaskMonth.AppendChild(xmlPeriodVal);
                        }
                    }

                    //For task without date
                    DataRow[] drAgoTasks = dt.Select("TaskYear='1900' And AgoGroup<>''", "DefaultEntry DESC");
                    // The remaining undated rows, those with a non-empty AgoGroup, are split into
                    // one TaskMonth per distinct AgoGroup value.
                    if (drAgoTasks.Length != 0)
                    {
                        // CopyToDataTable throws on an empty sequence. The length test above
                        // ensures there is at least one row.
                        DataTable dtGroupTasks = drAgoTasks.CopyToDataTable<DataRow>();
                        // ToTable with distinct set to true keeps one row per AgoGroup value,
                        // which gives the list of groups to loop over.
                        DataTable dtAgoGroups = dtGroupTasks.DefaultView.ToTable(true, "AgoGroup");
                        // Each distinct value opens a new TaskMonth before its tasks are selected.
                        // Every value comes from at least one row, so no group is empty.
                        foreach (DataRow drGroup in dtAgoGroups.Rows)
                        {
                            XmlElement xmlTaskMonth = xmlTask.CreateElement("TaskMonth");
                            xmlTaskDetails.AppendChild(xmlTaskMonth);
                            DataRow[] drGroupTasks = null;
                            string vAgoGroup = Convert.ToString(drGroup["AgoGroup"]);
                            // Single quotes are doubled so the value can sit inside the quoted
                            // filter literal. A group named a'b becomes the filter
                            // AgoGroup='a''b', which matches the text a'b exactly.
                            drGroupTasks = dtGroupTasks.Select("AgoGroup='" + vAgoGroup.Replace("'", "''") + "'");
                            foreach (DataRow row in drGroupTasks)
                            {
                                XmlElement xmlTaskItem = xmlTask.CreateElement("Task");
                                xmlTaskMonth.AppendChild(xmlTaskItem);

                                XmlElement xmlTaskId = xmlTask.CreateElement("TaskId");
                                xmlTaskId.InnerText = Convert.ToString(row["TaskId"]);
                                xmlTaskItem.AppendChild(xmlTaskId);
                                

                                XmlElement xmlTaskName = xmlTask.CreateElement("TaskName");
                                xmlTaskName.InnerText = Convert.ToString(row["TaskName"]);
                                xmlTaskItem.AppendChild(xmlTaskName);

                                XmlElement xmlTaskDate = xmlTask.CreateElement("TaskDate");
                                xmlTaskItem.AppendChild(xmlTaskDate);
                                XmlElement xmlTaskDateFull = xmlTask.CreateElement("TaskDateFull");
                                xmlTaskItem.AppendChild(xmlTaskDateFull);
                                // This is the earlier date test in inverted form with the same
                                // effect: a TaskDate of 1900-01-01 leaves both date elements
                                // empty.
                                if (Convert.ToDateTime(row["TaskDate"]).ToString("yyyy-MM-dd") == "1900-01-01") { }
                                else 
                                {
                                    xmlTaskDate.InnerText = Convert.ToDateTime(row["TaskDate"]).ToString("dd-MMM");
                                    xmlTaskDateFull.InnerText = Convert.ToDateTime(row["TaskDate"]).ToString("dd/MM/yyyy");
                                }

                                XmlElement xmlTaskIsDone = xmlTask.CreateElement("IsDone");
                                xmlTaskIsDone.InnerText = Convert.ToString(row["IsDone"]);
                                xmlTaskItem.AppendChild(xmlTaskIsDone);

                                int vAssignToId = Convert.ToInt32(row["AssignToId"]);
                                XmlElement xmlTaskAssignToId = xmlTask.CreateElement("AssignToId");
                                xmlTaskItem.AppendChild(xmlTaskAssignToId);
                                XmlElement xmlTaskAssignTo = xmlTask.CreateElement("AssignTo");
                                xmlTaskItem.AppendChild(xmlTaskAssignTo);
                                // This is the assignee rule written the other way round: the
                                // calling user's own tasks leave both assignee elements empty.
                                if (vAssignToId == vUserId) { }
                                else
                                {
                                    xmlTaskAssignToId.InnerText = Convert.ToString(row["AssignToId"]);
                                    xmlTaskAssignTo.InnerText = Convert.ToString(row["AssignTo"]);
                                }

                                XmlElement xmlTaskRemindMe = xmlTask.CreateElement("RemindMe");
                                xmlTaskRemindMe.InnerText = Convert.ToString(row["RemindMe"]);
                                xmlTaskItem.AppendChild(xmlTaskRemindMe);

                                XmlElement xmlTaskRemindDate = xmlTask.CreateElement("RemindDate");
                                xmlTaskItem.AppendChild(xmlTaskRemindDate);
                                XmlElement xmlTaskRemindDateFull = xmlTask.CreateElement("RemindDateFull");
                                xmlTaskItem.AppendChild(xmlTaskRemindDateFull);
                                if (Convert.ToDateTime(row["RemindDate"]).ToString("yyyy-MM-dd") == "1900-01-01") { }
                                else 
                                {
                                    xmlTaskRemindDate.InnerText = Convert.ToDateTime(row["RemindDate"]).ToString("dd-MMM");
                                    xmlTaskRemindDateFull.InnerText = Convert.ToDateTime(row["RemindDate"]).ToString("dd/MM/yyyy");
                                }

                                DateTime dtTaskDate = Convert.ToDateTime(row["TaskDate"]);
                                Int32 vIsDone = Convert.ToInt32(row["IsDone"]);
                                XmlElement xmlTaskFlag = xmlTask.CreateElement("RedFlag");
                                xmlTaskItem.AppendChild(xmlTaskFlag);
                                if (vIsDone == 0)
                                {
                                    if (dtTaskDate.Date < DateTime.Now.Date && dtTaskDate.ToString("yyyy-MM-dd") != "1900-01-01")
                                    {
                                        xmlTaskFlag.InnerText = "1";
                                    }
                                    else
                                    {
                                        xmlTaskFlag.InnerText = "0";
                                    }
                                }
                                else
                                {
                                    xmlTaskFlag.InnerText = "0";
                                }
                            }

                            // With vTWDFlag 0, the trimmed AgoGroup value becomes all five labels,
                            // so a value " X " appears as "X".
                            if (vTWDFlag == 0)
                            {
                                if (vAgoGroup != "")
                                {
                                    XmlElement xmlPeriodName = xmlTask.CreateElement("PeriodName");
                                    xmlPeriodName.InnerText = vAgoGroup.Trim();
                                    xmlTaskMonth.AppendChild(xmlPeriodName);
                                    XmlElement xmlPeriodNo = xmlTask.CreateElement("PeriodNo");
                                    xmlPeriodNo.InnerText = vAgoGroup.Trim();
                                    xmlTaskMonth.AppendChild(xmlPeriodNo);
                                    XmlElement xmlPeriodValue = xmlTask.CreateElement("PeriodValue");
                                    xmlPeriodValue.InnerText = vAgoGroup.Trim();
                                    xmlTaskMonth.AppendChild(xmlPeriodValue);
                                    XmlElement xmlPeriodDate = xmlTask.CreateElement("PeriodDate");
                                    xmlPeriodDate.InnerText = vAgoGroup.Trim();
                                    xmlTaskMonth.AppendChild(xmlPeriodDate);
                                    XmlElement xmlPeriodVal = xmlTask.CreateElement("PeriodVal");
                                    xmlPeriodVal.InnerText = vAgoGroup.Trim();
                                    xmlTaskMonth.AppendChild(xmlPeriodVal);
                                }
                                else
                                {
                                    XmlElement xmlPeriodName = xmlTask.CreateElement("PeriodName");
                                    xmlPeriodName.InnerText = "Task Without Date";
                                    xmlTaskMonth.AppendChild(xmlPeriodName);
                                    XmlElement xmlPeriodNo = xmlTask.CreateElement("PeriodNo");
                                    xmlPeriodNo.InnerText = "Task Without Date";
                                    xmlTaskMonth.AppendChild(xmlPeriodNo);
                                    XmlElement xmlPeriodValue = xmlTask.CreateElement("PeriodValue");
                                    xmlPeriodValue.InnerText = "Task Without Date";
                                    xmlTaskMonth.AppendChild(xmlPeriodValue);
                                    XmlElement xmlPeriodDate = xmlTask.CreateElement("PeriodDate");
                                    xmlPeriodDate.InnerText = "Task Without Date";
                                    xmlTaskMonth.AppendChild(xmlPeriodDate);
                                    XmlElement xmlPeriodVal = xmlTask.CreateElement("PeriodVal");
                                    xmlPeriodVal.InnerText = "Task Without Date";
                                    xmlTaskMonth.AppendChild(xmlPeriodVal);
                                }
                            }
                            else
                            {
                                // With vTWDFlag set, the AgoGroup name is dropped, and the group
                                // carries only empty labels and the "|" PeriodVal, like every
                                // other group.
                                XmlElement xmlPeriodName = xmlTask.CreateElement("PeriodName");
                                xmlPeriodName.InnerText = "";
                                xmlTaskMonth.AppendChild(xmlPeriodName);
                                XmlElement xmlPeriodNo = xmlTask.CreateElement("PeriodNo");
                                xmlPeriodNo.InnerText = "";
                                xmlTaskMonth.AppendChild(xmlPeriodNo);
                                XmlElement xmlPeriodValue = xmlTask.CreateElement("PeriodValue");
                                xmlPeriodValue.InnerText = "";
                                xmlTaskMonth.AppendChild(xmlPeriodValue);
                                XmlElement xmlPeriodDate = xmlTask.CreateElement("PeriodDate");
                                xmlPeriodDate.InnerText = "";
                                xmlTaskMonth.AppendChild(xmlPeriodDate);
                                XmlElement xmlPeriodVal = xmlTask.CreateElement("PeriodVal");
                                xmlPeriodVal.InnerText = "|";
                                xmlTaskMonth.AppendChild(xmlPeriodVal);
                            }
                        }
                    }
                }
                #endregion

                #region "With Filter"
                else
                {
                    // In the filtered layout, TaskDetails is grouped by year and month, and year
                    // 1900 forms a single undated group.
                    vFilterFlag = 1;

                    DataView dvYear = new DataView(dt);
                    // The distinct TaskYear values of this page of tasks each drive one pass, in
                    // ascending order from the Select below.
                    DataTable dtYear = dvYear.ToTable(true, "TaskYear");

                    DataRow[] drYear = dtYear.Select("", "TaskYear ASC");

                    foreach (DataRow rows in drYear)
                    {
                        int year = Convert.ToInt32(rows["TaskYear"]);
                        // The year is put back into a quoted filter. The matching rows are ordered
                        // by TaskMonth.
                        DataRow[] dr = dt.Select("TaskYear='" + year + "'", "TaskMonth ASC");
                        if (dr.Length != 0)
                        {
                            if (year == 1900)
                            {
                                // All of year 1900 goes into one TaskMonth whatever their
                                // AgoGroup, unlike the unfiltered layout, which splits undated
                                // rows by AgoGroup.
                                XmlElement xmlTaskMonth = xmlTask.CreateElement("TaskMonth");
                                xmlTaskDetails.AppendChild(xmlTaskMonth);

                                // Rows come in TaskMonth order from the Select above, not in
                                // DefaultEntry order as in the unfiltered layout.
                                foreach (DataRow row in dr)
                                {
                                    XmlElement xmlTaskItem = xmlTask.CreateElement("Task");
                                    xmlTaskMonth.AppendChild(xmlTaskItem);

                                    XmlElement xmlTaskId = xmlTask.CreateElement("TaskId");                                    
                                    xmlTaskId.InnerText = Convert.ToString(row["TaskId"]);
                                    xmlTaskItem.AppendChild(xmlTaskId);

                                    XmlElement xmlTaskName = xmlTask.CreateElement("TaskName");
                                    xmlTaskName.InnerText = Convert.ToString(row["TaskName"]);
                                    xmlTaskItem.AppendChild(xmlTaskName);

                                    XmlElement xmlTaskDate = xmlTask.CreateElement("TaskDate");
                                    xmlTaskItem.AppendChild(xmlTaskDate);
                                    XmlElement xmlTaskDateFull = xmlTask.CreateElement("TaskDateFull");
                                    xmlTaskItem.AppendChild(xmlTaskDateFull);
                                    if (Convert.ToDateTime(row["TaskDate"]).ToString("yyyy-MM-dd") != "1900-01-01")
                                    {
                                        xmlTaskDate.InnerText = Convert.ToDateTime(row["TaskDate"]).ToString("dd-MMM");
                                        xmlTaskDateFull.InnerText = Convert.ToDateTime(row["TaskDate"]).ToString("dd/MM/yyyy");
                                    }

                                    XmlElement xmlTaskIsDone = xmlTask.CreateElement("IsDone");
                                    xmlTaskIsDone.InnerText = Convert.ToString(row["IsDone"]);
                                    xmlTaskItem.AppendChild(xmlTaskIsDone);
                                    
                                    year = Convert.ToInt32(row["TaskYear"]);

                                    int vAssignToId = Convert.ToInt32(row["AssignToId"]);
                                    XmlElement xmlTaskAssignToId = xmlTask.CreateElement("AssignToId");
                                    xmlTaskItem.AppendChild(xmlTaskAssignToId);
                                    XmlElement xmlTaskAssignTo = xmlTask.CreateElement("AssignTo");
                                    xmlTaskItem.AppendChild(xmlTaskAssignTo);
                                    if (vAssignToId != vUserId)
                                    {
                                        xmlTaskAssignToId.InnerText = Convert.ToString(row["AssignToId"]);
                                        xmlTaskAssignTo.InnerText = Convert.ToString(row["AssignTo"]);
                                    }

                                    XmlElement xmlTaskRemindMe = xmlTask.CreateElement("RemindMe");
                                    xmlTaskRemindMe.InnerText = Convert.ToString(row["RemindMe"]);
                                    xmlTaskItem.AppendChild(xmlTaskRemindMe);

                                    XmlElement xmlTaskRemindDate = xmlTask.CreateElement("RemindDate");
                                    xmlTaskItem.AppendChild(xmlTaskRemindDate);
                                    XmlElement xmlTaskRemindDateFull = xmlTask.CreateElement("RemindDateFull");
                                    xmlTaskItem.AppendChild(xmlTaskRemindDateFull);
                                    if (Convert.ToDateTime(row["RemindDate"]).ToString("yyyy-MM-dd") == "1900-01-01") { }
                                    else 
                                    {
                                        xmlTaskRemindDate.InnerText = Convert.ToDateTime(row["RemindDate"]).ToString("dd-MMM");
                                        xmlTaskRemindDateFull.InnerText = Convert.ToDateTime(row["RemindDate"]).ToString("dd/MM/yyyy");
                                    }

                                    DateTime dtTaskDate = Convert.ToDateTime(row["TaskDate"]);
                                    Int32 vIsDone = Convert.ToInt32(row["IsDone"]);
                                    XmlElement xmlTaskFlag = xmlTask.CreateElement("RedFlag");
                                    xmlTaskItem.AppendChild(xmlTaskFlag);
                                    if (vIsDone == 0)
                                    {
                                        // This has the same 1900-01-01 guard as the undated groups
                                        // above, so an undated TaskDate never gives 1.
                                        if (dtTaskDate.Date < DateTime.Now.Date && dtTaskDate.ToString("yyyy-MM-dd") != "1900-01-01")
                                        {
                                            xmlTaskFlag.InnerText = "1";
                                        }
                                        else
                                        {
                                            xmlTaskFlag.InnerText = "0";
                                        }
                                    }
                                    else
                                    {
                                        xmlTaskFlag.InnerText = "0";
                                    }
                                }

                                // The undated labels follow the same vTWDFlag rule as in the
                                // unfiltered layout.
                                if (vTWDFlag == 0)
                                {
                                    XmlElement xmlPeriodName = xmlTask.CreateElement("PeriodName");
                                    xmlPeriodName.InnerText = "Task Without Date";
                                    xmlTaskMonth.AppendChild(xmlPeriodName);
                                    XmlElement xmlPeriodNo = xmlTask.CreateElement("PeriodNo");
                                    xmlPeriodNo.InnerText = "Task Without Date";
                                    xmlTaskMonth.AppendChild(xmlPeriodNo);
                                    XmlElement xmlPeriodValue = xmlTask.CreateElement("PeriodValue");
                                    xmlPeriodValue.InnerText = "Task Without Date";
                                    xmlTaskMonth.AppendChild(xmlPeriodValue);
                                    XmlElement xmlPeriodDate = xmlTask.CreateElement("PeriodDate");
                                    xmlPeriodDate.InnerText = "Task Without Date";
                                    xmlTaskMonth.AppendChild(xmlPeriodDate);
                                    XmlElement xmlPeriodVal = xmlTask.CreateElement("PeriodVal");
                                    xmlPeriodVal.InnerText = "Task Without Date";
                                    xmlTaskMonth.AppendChild(xmlPeriodVal);
                                }
                                else
                                {
                                    XmlElement xmlPeriodName = xmlTask.CreateElement("PeriodName");
                                    xmlPeriodName.InnerText = "";
                                    xmlTaskMonth.AppendChild(xmlPeriodName);
                                    XmlElement xmlPeriodNo = xmlTask.CreateElement("PeriodNo");
                                    xmlPeriodNo.InnerText = "";
                                    xmlTaskMonth.AppendChild(xmlPeriodNo);
                                    XmlElement xmlPeriodValue = xmlTask.CreateElement("PeriodValue");
                                    xmlPeriodValue.InnerText = "";
                                    xmlTaskMonth.AppendChild(xmlPeriodValue);
                                    XmlElement xmlPeriodDate = xmlTask.CreateElement("PeriodDate");
                                    xmlPeriodDate.InnerText = "";
                                    xmlTaskMonth.AppendChild(xmlPeriodDate);
                                    XmlElement xmlPeriodVal = xmlTask.CreateElement("PeriodVal");
                                    xmlPeriodVal.InnerText = "|";
                                    xmlTaskMonth.AppendChild(xmlPeriodVal);
                                }
                            }
                            else
                            {
                                // The year's rows are copied into their own table, so the distinct
                                // months and per-month selects below see this year only. dr is
                                // non-empty here, as CopyToDataTable requires.
                                DataTable dtYearTasks = dr.CopyToDataTable<DataRow>();
                                // This gives one row per distinct TaskMonth value of the year, and
                                // each one yields its own TaskMonth element.
                                DataTable dtMonths = dtYearTasks.DefaultView.ToTable(true, "TaskMonth");
                                foreach (DataRow drMonth in dtMonths.Rows)
                                {
                                    // A year with tasks in three months adds three TaskMonth
                                    // elements, one per pass.
                                    XmlElement xmlTaskMonth = xmlTask.CreateElement("TaskMonth");
                                    xmlTaskDetails.AppendChild(xmlTaskMonth);

                                    // TaskMonth must convert to an int. The value is both the
                                    // month filter and the argument to GetMonthName, which accepts
                                    // 1 to 13 and throws outside that range.
                                    int nMonth = Convert.ToInt32(drMonth["TaskMonth"]);
                                    // Tasks within a month are ordered by TaskDate ascending.
                                    DataRow[] drMonthTasks = dtYearTasks.Select("TaskMonth='" + nMonth + "'", "TaskDate ASC");
                                    foreach (DataRow row in drMonthTasks)
                                    {
                                        XmlElement xmlTaskItem = xmlTask.CreateElement("Task");
                                        xmlTaskMonth.AppendChild(xmlTaskItem);

                                        XmlElement xmlTaskId = xmlTask.CreateElement("TaskId");
                                        xmlTaskId.InnerText = Convert.ToString(row["TaskId"]);
                                        xmlTaskItem.AppendChild(xmlTaskId);

                                        XmlElement xmlTaskName = xmlTask.CreateElement("TaskName");
                                        xmlTaskName.InnerText = Convert.ToString(row["TaskName"]);
                                        xmlTaskItem.AppendChild(xmlTaskName);

                                        XmlElement xmlTaskDate = xmlTask.CreateElement("TaskDate");
                                        xmlTaskItem.AppendChild(xmlTaskDate);
                                        XmlElement xmlTaskDateFull = xmlTask.CreateElement("TaskDateFull");
                                        xmlTaskItem.AppendChild(xmlTaskDateFull);
                                        if (Convert.ToDateTime(row["TaskDate"]).ToString("yyyy-MM-dd") != "1900-01-01")
                                        {
                                            xmlTaskDate.InnerText = Convert.ToDateTime(row["TaskDate"]).ToString("dd-MMM");
                                            xmlTaskDateFull.InnerText = Convert.ToDateTime(row["TaskDate"]).ToString("dd/MM/yyyy");
                                        }

                                        XmlElement xmlTaskIsDone = xmlTask.CreateElement("IsDone");
                                        xmlTaskIsDone.InnerText = Convert.ToString(row["IsDone"]);
                                        xmlTaskItem.AppendChild(xmlTaskIsDone);

                                        // year is read back from each row. The Select on TaskYear
                                        // matches the outer year, and the value left after the
                                        // loop is used in the labels below.
                                        year = Convert.ToInt32(row["TaskYear"]);
                                        
                                        int vAssignToId = Convert.ToInt32(row["AssignToId"]);
                                        XmlElement xmlTaskAssignToId = xmlTask.CreateElement("AssignToId");
                                        xmlTaskItem.AppendChild(xmlTaskAssignToId);
                                        XmlElement xmlTaskAssignTo = xmlTask.CreateElement("AssignTo");
                                        xmlTaskItem.AppendChild(xmlTaskAssignTo);
                                        if (vAssignToId != vUserId)
                                        {
                                            xmlTaskAssignToId.InnerText = Convert.ToString(row["AssignToId"]);
                                            xmlTaskAssignTo.InnerText = Convert.ToString(row["AssignTo"]);
                                        }

                                        XmlElement xmlTaskRemindMe = xmlTask.CreateElement("RemindMe");
                                        xmlTaskRemindMe.InnerText = Convert.ToString(row["RemindMe"]);
                                        xmlTaskItem.AppendChild(xmlTaskRemindMe);

                                        XmlElement xmlTaskRemindDate = xmlTask.CreateElement("RemindDate");
                                        xmlTaskItem.AppendChild(xmlTaskRemindDate);
                                        XmlElement xmlTaskRemindDateFull = xmlTask.CreateElement("RemindDateFull");
                                        xmlTaskItem.AppendChild(xmlTaskRemindDateFull);
                                        if (Convert.ToDateTime(row["RemindDate"]).ToString("yyyy-MM-dd") == "1900-01-01") { }
                                        else 
                                        {
                                            xmlTaskRemindDate.InnerText = Convert.ToDateTime(row["RemindDate"]).ToString("dd-MMM");
                                            xmlTaskRemindDateFull.InnerText = Convert.ToDateTime(row["RemindDate"]).ToString("dd/MM/yyyy");
                                        }

                                        DateTime dtTaskDate = Convert.ToDateTime(row["TaskDate"]);
                                        Int32 vIsDone = Convert.ToInt32(row["IsDone"]);
                                        XmlElement xmlTaskFlag = xmlTask.CreateElement("RedFlag");
                                        xmlTaskItem.AppendChild(xmlTaskFlag);
                                        if (vIsDone == 0)
                                        {
                                            // Rows here belong to a year other than 1900. The
                                            // comparison uses today's date, not the current time,
                                            // so an unfinished task due today gets 0.
                                            if (dtTaskDate.Date < DateTime.Now.Date)
                                            {
                                                xmlTaskFlag.InnerText = "1";
                                            }
                                            else
                                            {
                                                xmlTaskFlag.InnerText = "0";
                                            }
                                        }
                                        else
                                        {
                                            xmlTaskFlag.InnerText = "0";
                                        }
                                    }

                                    if (vTWDFlag == 0)
                                    {
                                        XmlElement xmlPeriodName = xmlTask.CreateElement("PeriodName");
                                        // PeriodName is the current culture's full month name, a
                                        // space and the year, while PeriodNo and PeriodValue hold
                                        // the two numbers separately. Month 3 of year Y gives
                                        // PeriodNo "3", PeriodValue "Y" and PeriodVal "3|Y".
                                        xmlPeriodName.InnerText = System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.GetMonthName(nMonth) + " " + Convert.ToString(year);
                                        xmlTaskMonth.AppendChild(xmlPeriodName);
                                        XmlElement xmlPeriodNo = xmlTask.CreateElement("PeriodNo");
                                        xmlPeriodNo.InnerText = Convert.ToString(nMonth);
                                        xmlTaskMonth.AppendChild(xmlPeriodNo);
                                        XmlElement xmlPeriodValue = xmlTask.CreateElement("PeriodValue");
                                        xmlPeriodValue.InnerText = Convert.ToString(year);
                                        xmlTaskMonth.AppendChild(xmlPeriodValue);
                                        XmlElement xmlPeriodDate = xmlTask.CreateElement("PeriodDate");
                                        // PeriodDate is the same for every month group: vFromDate,
                                        // which after the lookup at the top may be the event's
                                        // FromDate rather than a date within that month.
                                        xmlPeriodDate.InnerText = vFromDate.ToString("dd/MM/yyyy");
                                        xmlTaskMonth.AppendChild(xmlPeriodDate);
                                        XmlElement xmlPeriodVal = xmlTask.CreateElement("PeriodVal");
                                        xmlPeriodVal.InnerText = Convert.ToString(nMonth) + "|" + Convert.ToString(year);
                                        xmlTaskMonth.AppendChild(xmlPeriodVal);
                                    }
                                    else
                                    {
                                        XmlElement xmlPeriodName = xmlTask.CreateElement("PeriodName");
                                        xmlPeriodName.InnerText = "";
                                        xmlTaskMonth.AppendChild(xmlPeriodName);
                                        XmlElement xmlPeriodNo = xmlTask.CreateElement("PeriodNo");
                                        xmlPeriodNo.InnerText = "";
                                        xmlTaskMonth.AppendChild(xmlPeriodNo);
                                        XmlElement xmlPeriodValue = xmlTask.CreateElement("PeriodValue");
                                        xmlPeriodValue.InnerText = "";
                                        xmlTaskMonth.AppendChild(xmlPeriodValue);
                                        XmlElement xmlPeriodDate = xmlTask.CreateElement("PeriodDate");
                                        xmlPeriodDate.InnerText = "";
                                        xmlTaskMonth.AppendChild(xmlPeriodDate);
                                        XmlElement xmlPeriodVal = xmlTask.CreateElement("PeriodVal");
                                        xmlPeriodVal.InnerText = "|";
                                        xmlTaskMonth.AppendChild(xmlPeriodVal);
                                    }
                                }
                            }
                        }
                    }
                }
                #endregion

                //User task detail Xml
                DataTable dtTask = new DataTable();
                // The counts come from separate queries that get no dates, status, search text,
                // limit or page. They are therefore independent of the filtering and paging used
                // for TaskDetails.
                if (vRoleId == 4)
                {
                    dtTask = ocTask.GetAllTaskDetailsUser(vEventId, vUserId);
                    if (dtTask == null) { throw new Exception(ocTask.ErrorLog); }
                }
                else
                {
                    dtTask = ocTask.GetAllTaskDetails(vEventId);
                    if (dtTask == null) { throw new Exception(ocTask.ErrorLog); }
                }

                // With 10 rows, 7 with IsDone 0 and 3 with IsDone 1, the counts are AllTaskCount
                // 10, PenddingTask 7 and CompletedTask 3. A row with any other IsDone value counts
                // only in the total.
                Int32 vAllTaskCount = dtTask.Rows.Count;
                DataRow[] drPend = dtTask.Select("IsDone='0'");
                Int32 vPendTask = 0;
                // The length test only guards the assignment. An empty match leaves the count at 0
                // either way.
                if (drPend.Length != 0) { vPendTask = drPend.Length; }
                DataRow[] drComp = dtTask.Select("IsDone='1'");
                Int32 vCompTask = 0;
                if (drComp.Length != 0) { vCompTask = drComp.Length; }

                // Detail is appended after TaskDetails, so it follows all task groups in the file.
                XmlElement xmlDetail = xmlTask.CreateElement("Detail");
                xmlData.AppendChild(xmlDetail);
                XmlElement xmlAllTaskCount = xmlTask.CreateElement("AllTaskCount");
                xmlAllTaskCount.InnerText = Convert.ToString(vAllTaskCount);
                xmlDetail.AppendChild(xmlAllTaskCount);
                XmlElement xmlPenddingTask = xmlTask.CreateElement("PenddingTask");
                xmlPenddingTask.InnerText = Convert.ToString(vPendTask);
                xmlDetail.AppendChild(xmlPenddingTask);
                XmlElement xmlCompletedTask = xmlTask.CreateElement("CompletedTask");
                xmlCompletedTask.InnerText = Convert.ToString(vCompTask);
                xmlDetail.AppendChild(xmlCompletedTask);
                XmlElement xmlTaskStatus = xmlTask.CreateElement("TaskStatus");
                xmlTaskStatus.InnerText = Convert.ToString(vTaskStatus);
                xmlDetail.AppendChild(xmlTaskStatus);
                // FilterFlag records which layout built TaskDetails: 0 for the fixed groups, 1 for
                // the year and month groups.
                XmlElement xmlTaskFilterFlag = xmlTask.CreateElement("FilterFlag");
                xmlTaskFilterFlag.InnerText = Convert.ToString(vFilterFlag);
                xmlDetail.AppendChild(xmlTaskFilterFlag);                

                //User Detail Xml
                DataTable dtUser = ocTask.GetEventUserName(vUserId, vEventId);
                if (dtUser == null) { throw new Exception(ocTask.ErrorLog); }
                ////Creating User Details
                XmlElement xmlUserDetail = xmlTask.CreateElement("UserDetail");
                // UserDetail is created before the rows are read, so it exists even when the user
                // query returns no rows.
                xmlData.AppendChild(xmlUserDetail);
                //Insert a new element in xml table. 
                foreach (DataRow row in dtUser.Rows)
                {

                    // Each user row appends a UserId and a UserName directly under UserDetail with
                    // no wrapper. Several rows give repeated pairs, and no rows leave UserDetail
                    // empty.
                    XmlElement xmlUserId = xmlTask.CreateElement("UserId");
                    xmlUserId.InnerText = Convert.ToString(row["UserId"]);
                    xmlUserDetail.AppendChild(xmlUserId);

                    XmlElement xmlUserName = xmlTask.CreateElement("UserName");
                    // UserName joins FirstName and LastName with one space. A DBNull part becomes
                    // empty text, so a missing last name leaves a trailing space.
                    xmlUserName.InnerText = Convert.ToString(row["FirstName"]) + " " + Convert.ToString(row["LastName"]);
                    xmlUserDetail.AppendChild(xmlUserName);
                }

                //Save the contents of task xml.                
                xmlTask.Save(vFilePath);
                // true is returned only after Save has written the complete document to vFilePath.
                // Save replaces any existing file at that path.
                return true;
            }
            catch (Exception ex)
            {
                // Any exception from the queries, the conversions or Save lands here. The error
                // state is set and false is returned, so callers learn of failure from the return
                // value and cErrorFlag, not from an exception.
                cErrorFlag = true;
                // The message is the fixed prefix plus ex.Message. When the cause was a null table
                // from ocTask, ex.Message is that ocTask.ErrorLog text.
                cErrorLog = "GetTaskFilterAllData :" + ex.Message;
                return false;
            }
        }
    }
}
