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
        /// Builds JSON with two task lists: the From month and the To month. Months in between are
        /// fetched but not returned. The From and To values must form valid dates, or the
        /// constructor throws and the catch below returns an empty string.
        /// </summary>
        public string GetTaskDetailsUser(int vFromMonth, int vToMonth, int vFromYear, int vToYear, int vEventId, int vTStatus, int vUserId)
        {
            try
            {
                ClearErrors();
                //Declaration
                DataRow[] DrIsDone;
                DataRow[] DrPendDone;
                DateTime dfd;
                DateTime dfdTo;
                string vFromMonthName;
                string vToMonthName;
                DataTable TDT = new DataTable();

                //Generate From date
                dfd = new DateTime(vFromYear, vFromMonth, 1);

                //Generate To date
                int vtMonth = vToMonth;
                int vtYear = vToYear;
                int LastVal = DateTime.DaysInMonth(vtYear, vtMonth);
                // The To date is the last day of the To month. Its time part is midnight, so a
                // TaskDate later that same day falls outside the range below.
                DateTime dtoTo = new DateTime(vtYear, vtMonth, LastVal);
                dfdTo = dtoTo;
                vFromMonthName = dfd.ToString("MMM");
                vToMonthName = dtoTo.ToString("MMM");

                //Get Tasks into DataTable
                TDT = ocTask.GetTaskDetailsUser(dfd.Date, dfdTo.Date, vEventId, vTStatus, vUserId);
                // A null table is how the data layer reports failure; its ErrorLog text becomes
                // the message caught below.
                if (TDT == null)
                {
                    throw new Exception(ocTask.ErrorLog);
                }

                //Generate month first date
                DateTime FirsttDate = dfd;
                int LastDate = DateTime.DaysInMonth(dfd.Year, dfd.Month);
                DateTime llastDate = new DateTime(dfd.Year, dfd.Month, LastDate);

                //Task for Month1
                DrIsDone = TDT.Select("TaskDate>='" + FirsttDate + "' AND TaskDate<='" + llastDate + "'");
                List<Dictionary<string, string>> TaskList = new List<Dictionary<string, string>>();
                if (DrIsDone.Length != 0)
                {
                    foreach (DataRow dr in DrIsDone)
                    {
                        Dictionary<string, string> Task = new Dictionary<string, string>();
                        Task.Add("TaskId", Convert.ToString(dr["TaskId"]));
                        Task.Add("TaskName", Convert.ToString(dr["TaskName"]));
                        Task.Add("TaskDate", Convert.ToDateTime(dr["TaskDate"]).ToString("dd-MMM"));
                        DateTime dt = Convert.ToDateTime(dr["TaskDate"]);
                        Task.Add("IsDone", Convert.ToString(dr["IsDone"]));
                        int isd = Convert.ToInt32(dr["IsDone"]);
                        if (isd == 0)
                        {
                            // Overdue means the date part is before today on the server clock. A
                            // task due today is not flagged, and a finished task is never flagged.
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
                        TaskList.Add(Task);
                    }
                }

                //Generate month last date
                DateTime LastDate1 = new DateTime(dfdTo.Year, dfdTo.Month, 1);
                DateTime lastDate2 = dfdTo;
                // Second block covers the last month of the requested range, from its first day up
                // to the To date. When From and To fall in the same month, both lists hold the
                // same tasks.
                DrPendDone = TDT.Select("TaskDate>='" + LastDate1 + "' AND TaskDate<='" + lastDate2 + "'");
                List<Dictionary<string, string>> PenddingList = new List<Dictionary<string, string>>();
                if (DrPendDone.Length != 0)
                {
                    foreach (DataRow dr in DrPendDone)
                    {
                        Dictionary<string, string> Task = new Dictionary<string, string>();
                        Task.Add("TaskId", Convert.ToString(dr["TaskId"]));
                        Task.Add("TaskName", Convert.ToString(dr["TaskName"]));
                        Task.Add("TaskDate", Convert.ToDateTime(dr["TaskDate"]).ToString("dd-MMM"));
                        DateTime dt = Convert.ToDateTime(dr["TaskDate"]);
                        Task.Add("IsDone", Convert.ToString(dr["IsDone"]));
                        int isd = Convert.ToInt32(dr["IsDone"]);
                        if (isd == 0)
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
                        PenddingList.Add(Task);
                    }
                }
                Dictionary<string, object> Data = new Dictionary<string, object>();
                Data.Add("Month1", TaskList);
                Data.Add("Month2", PenddingList);

                return giveJson(Data);
            }
            catch (Exception ex)
            {
                // Every failure is reported through the error fields, and the caller gets an empty
                // string instead of JSON.
                cErrorFlag = true;
                cErrorLog = "GetTaskDetailsUser :" + ex.Message;

                return string.Empty;
            }
        }

        /// <summary>
        /// Returns the twelve months ending with the wedding month, each with its tasks, plus
        /// counts across the whole event. Assigned fields are blanked when the task belongs to the
        /// calling user.
        /// </summary>
        public string GetMonthlyTaskDetails(int vEventId, int vTStatus, string vTaskSearch, int vLimit, int vPageNo, int vUserId)
        {
            try
            {
                //Clear error before processing.
                ClearErrors();

                //Get wedding date.
                DateTime WeddingDate = ocTask.GetWeddingDate(vEventId);
                // GetWeddingDate signals failure by returning 1900-01-01 and setting ErrorFlag; a
                // real 1900-01-01 date with no error flag passes through and drives the month
                // window from there.
                if (WeddingDate.ToString("yyyy-MM-dd") == "1900-01-01")
                {
                    if (ocTask.ErrorFlag == true)
                    {
                        throw new Exception(ocTask.ErrorLog);
                    }
                }

                //Create month dates.
                List<Dictionary<string, object>> ltask = new List<Dictionary<string, object>>();
                // The window starts eleven months before the wedding month so that twelve months
                // end with the wedding month itself. Example: wedding 15 Jun 2025 gives 1 Jul 2024
                // as the first month.
                DateTime dfd = WeddingDate.AddMonths(-11);
                DateTime FDate = new DateTime(dfd.Year, dfd.Month, 1);
                int LastDate = DateTime.DaysInMonth(dfd.Year, dfd.Month);
                DateTime LDate = new DateTime(dfd.Year, dfd.Month, LastDate);
                int vCounter = 1;
                int vCounter2 = 1;
                //While loop for generate month
                while (vCounter <= 12)
                {
                    string vMonthName = FDate.ToString("MMMM");
                    int vMonth = Convert.ToInt32(FDate.ToString("MM"));
                    int vYear = Convert.ToInt32(FDate.ToString("yyyy"));

                    // One database call per month, twelve in all; the limit and page number are
                    // applied to each month separately, not to the year as a whole.
                    DataTable TDT = ocTask.GetTaskDetails(FDate.Date, LDate.Date, vEventId, vTStatus, vTaskSearch, vLimit, vPageNo);
                    if (TDT == null)
                    {
                        throw new Exception(ocTask.ErrorLog);
                    }

                    List<Dictionary<string, string>> lstsub = new List<Dictionary<string, string>>();
                    if (TDT.Rows.Count > 0)
                    {
                        foreach (DataRow dr in TDT.Rows)
                        {
                            Dictionary<string, string> ltask1 = new Dictionary<string, string>();
                            ltask1.Add("TaskId", Convert.ToString(dr["TaskId"]));
                            ltask1.Add("TaskName", Convert.ToString(dr["TaskName"]));
                            ltask1.Add("TaskDate", Convert.ToDateTime(dr["TaskDate"]).ToString("dd-MMM"));
                            ltask1.Add("TaskDateFull", Convert.ToDateTime(dr["TaskDate"]).ToString("dd/MM/yyyy"));
                            ltask1.Add("IsDone", Convert.ToString(dr["IsDone"]));
                            int assigntoid = Convert.ToInt32(dr["AssignToId"]);
                            // A task assigned to the calling user gets empty AssignToId and
                            // AssignTo, so the client can show it as the user's own.
                            if (assigntoid == vUserId)
                            {
                                ltask1.Add("AssignToId", "");
                                ltask1.Add("AssignTo", "");
                            }
                            else
                            {
                                ltask1.Add("AssignToId", Convert.ToString(dr["AssignToId"]));
                                ltask1.Add("AssignTo", Convert.ToString(dr["AssignTo"]));
                            }
                            
                            ltask1.Add("RemindMe", Convert.ToString(dr["RemindMe"]));

                            DateTime dt = Convert.ToDateTime(dr["TaskDate"]);
                            int ins = Convert.ToInt32(dr["IsDone"]);
                            if (ins == 0)
                            {
                                if (dt.Date < DateTime.Now.Date)
                                {
                                    ltask1.Add("RedFlag", "1");
                                }
                                else
                                {
                                    ltask1.Add("RedFlag", "0");
                                }
                            }
                            else
                            {
                                ltask1.Add("RedFlag", "0");
                            }
                            lstsub.Add(ltask1);
                        }
                    }
                    // Months with no tasks are left out of the result, so the JSON can have fewer
                    // than twelve entries and the months may not be consecutive.
                    if (TDT.Rows.Count > 0)
                    {
                        Dictionary<string, object> ltaskmonth = new Dictionary<string, object>();
                        ltaskmonth.Add("PeriodName", vMonthName);
                        // PeriodValue has the form month|year without padding. Example: "7|2024".
                        ltaskmonth.Add("PeriodValue", Convert.ToString(vMonth) + "|" + Convert.ToString(vYear));
                        ltaskmonth.Add("PeriodDate", FDate.ToString("dd/MM/yyyy"));
                        ltaskmonth.Add("Task", lstsub);
                        ltask.Add(ltaskmonth);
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
                // The counts come from every task of the event, not only the tasks shown, so
                // search, status and paging have no effect on them.
                int vTotalTask = GTDT.Rows.Count;
                // The filter compares IsDone as text, so rows with other values count toward the
                // total but toward neither pending nor completed.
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
                Dictionary<string, object> ltasklist = new Dictionary<string, object>();
                ltasklist.Add("AllTaskCount", Convert.ToString(vTotalTask));
                ltasklist.Add("PenddingTask", Convert.ToString(vPenddingTask));
                ltasklist.Add("CompletedTask", Convert.ToString(vCompletedTask));
                ltasklist.Add("TaskDetails", ltask);
                return giveJson(ltasklist);
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "GetMonthlyTaskDetails :" + ex.Message;

                return string.Empty;
            }
        }

        /// <summary>
        /// Single-query form of the monthly view covering the first day of the eleventh month
        /// before the wedding through the wedding day. Months come from the distinct TaskMonth
        /// values in the query result.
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
                // The range ends on the wedding day itself, not at the end of the wedding month.
                DateTime dToDate = WeddingDate.Date;
                DataTable TDT = ocTask.GetTaskDetails(dFromDate.Date, dToDate.Date, vEventId, vTStatus, vTaskSearch, vLimit, vPageNo);
                if (TDT == null)
                {
                    throw new Exception(ocTask.ErrorLog);
                }

                //Get distinct task months.
                DataView view = new DataView(TDT);
                // Distinct by month number only, so the same month in two different years falls
                // into one group.
                DataTable TMonthTable = view.ToTable(true, "TaskMonth");

                //List for months
                List<Dictionary<string, object>> ltask = new List<Dictionary<string, object>>();

                //For each task month get tasks.
                foreach (DataRow drTMonth in TMonthTable.Rows)
                {
                    //List for tasks 
                    List<Dictionary<string, string>> ltask1 = new List<Dictionary<string, string>>();

                    int vTaskMonth = Convert.ToInt32(drTMonth["TaskMonth"]);
                    int vTaskyear = 0;

                    //Foreach month tasks
                    Dictionary<string, string> ltask2;
                    // Groups by month number; the year shown in PeriodValue is taken from the last
                    // row in the group.
                    DataRow[] drTasks = TDT.Select("TaskMonth='" + vTaskMonth + "'");
                    foreach (DataRow drTask in drTasks)
                    {
                        ltask2 = new Dictionary<string, string>();
                        ltask2.Add("TaskId", Convert.ToString(drTask["TaskId"]));
                        ltask2.Add("TaskName", Convert.ToString(drTask["TaskName"]));

                        // 1900-01-01 marks a task with no date; its date fields are sent empty and
                        // it is never flagged overdue.
                        if (Convert.ToDateTime(drTask["TaskDate"]).ToString("yyyy-MM-dd") == "1900-01-01")
                        {
                            ltask2.Add("TaskDate", "");
                            ltask2.Add("TaskDateFull", "");
                        }
                        else
                        {
                            ltask2.Add("TaskDate", Convert.ToDateTime(drTask["TaskDate"]).ToString("dd-MMM"));
                            ltask2.Add("TaskDateFull", Convert.ToDateTime(drTask["TaskDate"]).ToString("dd/MM/yyyy"));
                        }
                        
                        ltask2.Add("IsDone", Convert.ToString(drTask["IsDone"]));
                        vTaskyear = Convert.ToInt32(Convert.ToInt32(drTask["TaskYear"]));
                        int assigntoid = Convert.ToInt32(drTask["AssignToId"]);
                        if (assigntoid == vUserId)
                        {
                            ltask2.Add("AssignToId", "");
                            ltask2.Add("AssignTo", "");
                        }
                        else
                        {
                            ltask2.Add("AssignToId", Convert.ToString(drTask["AssignToId"]));
                            ltask2.Add("AssignTo", Convert.ToString(drTask["AssignTo"]));
                        }
                        ltask2.Add("RemindMe", Convert.ToString(drTask["RemindMe"]));

                        DateTime dt = Convert.ToDateTime(drTask["TaskDate"]);
                        int ins = Convert.ToInt32(drTask["IsDone"]);
                        if (ins == 0)
                        {
                            if (dt.Date < DateTime.Now.Date && dt.ToString("yyyy-MM-dd") != "1900-01-01")
                            {
                                ltask2.Add("RedFlag", "1");
                            }
                            else
                            {
                                ltask2.Add("RedFlag", "0");
                            }
                        }
                        else
                        {
                            ltask2.Add("RedFlag", "0");
                        }
                        ltask1.Add(ltask2);
                    }

                    Dictionary<string, object> ltask3 = new Dictionary<string, object>();
                    // The month name uses the current thread culture.
                    ltask3.Add("PeriodName", DateTimeFormatInfo.CurrentInfo.GetMonthName(vTaskMonth));
                    ltask3.Add("PeriodNo", Convert.ToString(vTaskMonth));
                    ltask3.Add("PeriodValue", Convert.ToString(vTaskMonth) + "|" + Convert.ToString(vTaskyear));
                    ltask3.Add("PeriodDate", new DateTime(vTaskyear, vTaskMonth, 1).ToString("dd/MM/yyyy"));
                    ltask3.Add("Task", ltask1);

                    ltask.Add(ltask3);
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

                Dictionary<string, object> ltasklist = new Dictionary<string, object>();
                ltasklist.Add("AllTaskCount", Convert.ToString(vTotalTask));
                ltasklist.Add("PenddingTask", Convert.ToString(vPenddingTask));
                ltasklist.Add("CompletedTask", Convert.ToString(vCompletedTask));
                ltasklist.Add("TaskDetails", ltask);

                return giveJson(ltasklist);
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "GetMonthlyTaskDetailsNew :" + ex.Message;

                return string.Empty;
            }
        }

        /// <summary>
        /// Returns every dated task from the range as one period labelled with the From month,
        /// along with event-wide counts.
        /// </summary>
        public string GetTaskDetailsRange(DateTime vFromDate, DateTime vToDate, int vEventId, int vTStatus, string vTaskSearch, int vLimit, int vPageNo,int vUserId)
        {
            try
            {
                //Clear error before processing
                ClearErrors();

                //Create range month dates
                List<Dictionary<string, object>> ltask = new List<Dictionary<string, object>>();
                string vMonthName = vFromDate.ToString("MMMM");
                int vMonth = Convert.ToInt32(vFromDate.ToString("MM"));
                int vYear = Convert.ToInt32(vFromDate.ToString("yyyy"));

                //Get tasks details.
                DataTable TDT = ocTask.GetTaskDetails(vFromDate.Date, vToDate.Date, vEventId, vTStatus, vTaskSearch, vLimit, vPageNo);
                if (TDT == null)
                {
                    throw new Exception(ocTask.ErrorLog);
                }

                //For each month fill an array
                List<Dictionary<string, string>> ltask2 = new List<Dictionary<string, string>>();
                if (TDT.Rows.Count > 0)
                {
                    foreach (DataRow dr in TDT.Rows)
                    {
                        // Undated tasks are left out of the range view.
                        if (Convert.ToDateTime(dr["TaskDate"]).ToString("yyyy-MM-dd") != "1900-01-01")
                        {
                            //Fill each task in array.
                            Dictionary<string, string> ltask1 = new Dictionary<string, string>();
                            ltask1.Add("TaskId", Convert.ToString(dr["TaskId"]));
                            ltask1.Add("TaskName", Convert.ToString(dr["TaskName"]));
                            ltask1.Add("TaskDate", Convert.ToDateTime(dr["TaskDate"]).ToString("dd-MMM"));
                            ltask1.Add("IsDone", Convert.ToString(dr["IsDone"]));
                            int assigntoid = Convert.ToInt32(dr["AssignToId"]);
                            if (assigntoid == vUserId)
                            {
                                ltask1.Add("AssignToId", "");
                                ltask1.Add("AssignTo", "");
                            }
                            else
                            {
                                ltask1.Add("AssignToId", Convert.ToString(dr["AssignToId"]));
                                ltask1.Add("AssignTo", Convert.ToString(dr["AssignTo"]));
                            }
                            
                            ltask1.Add("RemindMe", Convert.ToString(dr["RemindMe"]));

                            DateTime dt = Convert.ToDateTime(dr["TaskDate"]);
                            int ins = Convert.ToInt32(dr["IsDone"]);
                            if (ins == 0)
                            {
                                if (dt.Date < DateTime.Now.Date)
                                {
                                    ltask1.Add("RedFlag", "1");
                                }
                                else
                                {
                                    ltask1.Add("RedFlag", "0");
                                }
                            }
                            else
                            {
                                ltask1.Add("RedFlag", "0");
                            }
                            //Add the tasks into lst object
                            ltask2.Add(ltask1);
                        }
                    }
                }

                //Get the task for each month and add it into Month object.
                Dictionary<string, object> ltask3 = new Dictionary<string, object>();
                ltask3.Add("PeriodName", vMonthName);
                ltask3.Add("PeriodValue", Convert.ToString(vMonth) + "|" + Convert.ToString(vYear));
                ltask3.Add("Task", ltask2);
                ltask.Add(ltask3);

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

                Dictionary<string, object> ltasklist = new Dictionary<string, object>();
                ltasklist.Add("AllTaskCount", Convert.ToString(vTotalTask));
                ltasklist.Add("PenddingTask", Convert.ToString(vPenddingTask));
                ltasklist.Add("CompletedTask", Convert.ToString(vCompletedTask));
                ltasklist.Add("TaskDetails", ltask);
                return giveJson(ltasklist);
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "GetTaskDetailsRange :" + ex.Message;

                return string.Empty;
            }
        }

        /// <summary>
        /// Returns the tasks given by GetTaskWithoutDate as one period with empty name and value.
        /// Assigned fields are never blanked here.
        /// </summary>
        public string GetTaskWithoutDate(int vEventId, int vTStatus)
        {
            try
            {
                //Clear error before processing
                ClearErrors();

                //Create range month dates
                List<Dictionary<string, object>> ltask = new List<Dictionary<string, object>>();

                //Get tasks details.
                DataTable TDT = ocTask.GetTaskWithoutDate(vEventId, vTStatus);
                if (TDT == null)
                {
                    throw new Exception(ocTask.ErrorLog);
                }

                //For each month fill an array
                List<Dictionary<string, string>> ltask2 = new List<Dictionary<string, string>>();
                if (TDT.Rows.Count > 0)
                {
                    foreach (DataRow dr in TDT.Rows)
                    {
                        //Fill each task in array.
                        Dictionary<string, string> ltask1 = new Dictionary<string, string>();
                        ltask1.Add("TaskId", Convert.ToString(dr["TaskId"]));
                        ltask1.Add("TaskName", Convert.ToString(dr["TaskName"]));
                        ltask1.Add("TaskDate", Convert.ToDateTime(dr["TaskDate"]).ToString("dd-MMM"));
                        // Unlike the other views, this one formats TaskDateFull with dashes
                        // instead of slashes.
                        ltask1.Add("TaskDateFull", Convert.ToDateTime(dr["TaskDate"]).ToString("dd-MM-yyyy"));                            
                        ltask1.Add("IsDone", Convert.ToString(dr["IsDone"]));
                        ltask1.Add("AssignToId", Convert.ToString(dr["AssignToId"]));
                        ltask1.Add("AssignTo", Convert.ToString(dr["AssignTo"]));
                        ltask1.Add("RemindMe", Convert.ToString(dr["RemindMe"]));
                        DateTime dt = Convert.ToDateTime(dr["TaskDate"]);
                        int ins = Convert.ToInt32(dr["IsDone"]);
                        if (ins == 0)
                        {
                            if (dt.Date < DateTime.Now.Date && dt.ToString("yyyy-MM-dd") != "1900-01-01")
                            {
                                ltask1.Add("RedFlag", "1");
                            }
                            else
                            {
                                ltask1.Add("RedFlag", "0");
                            }
                        }
                        else
                        {
                            ltask1.Add("RedFlag", "0");
                        }
                        //Add the tasks into lst object
                        ltask2.Add(ltask1);
                    }
                }

                //Get the task for each month and add it into Month object.
                Dictionary<string, object> ltask3 = new Dictionary<string, object>();
                ltask3.Add("PeriodName", "");
                // Always yields the string "|".
                ltask3.Add("PeriodValue", "" + "|" + "");
                ltask3.Add("Task", ltask2);
                ltask.Add(ltask3);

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

                Dictionary<string, object> ltasklist = new Dictionary<string, object>();
                ltasklist.Add("AllTaskCount", Convert.ToString(vTotalTask));
                ltasklist.Add("PenddingTask", Convert.ToString(vPenddingTask));
                ltasklist.Add("CompletedTask", Convert.ToString(vCompletedTask));
                ltasklist.Add("TaskDetails", ltask);
                return giveJson(ltasklist);
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "GetTaskWithoutDate :" + ex.Message;

                return string.Empty;
            }
        }

        /// <summary>
        /// Lists the rows returned for the event and user with no RedFlag. The date is formatted
        /// with a space, as in "05 Mar".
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

                List<Dictionary<string, string>> ltasklist = new List<Dictionary<string, string>>();
                if (TDT.Rows.Count > 0)
                {
                    foreach (DataRow dr in TDT.Rows)
                    {
                        Dictionary<string, string> ltask1 = new Dictionary<string, string>();
                        ltask1.Add("TaskId", Convert.ToString(dr["TaskId"]));
                        ltask1.Add("TaskName", Convert.ToString(dr["TaskName"]));
                        ltask1.Add("TaskDate", Convert.ToDateTime(dr["TaskDate"]).ToString("dd MMM"));
                        ltask1.Add("IsDone", Convert.ToString(dr["IsDone"]));
                        ltask1.Add("RemindMe", Convert.ToString(dr["RemindMe"]));                       
                        //Add the tasks into lst object
                        ltasklist.Add(ltask1);
                    }
                }

                Dictionary<string, object> ltask = new Dictionary<string, object>();
                ltask.Add("Tasks", ltasklist);
                return giveJson(ltask);
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "GetTop5PenddingTaskNoDate :" + ex.Message;
                // Unlike the other methods, this one returns the error text itself in place of an
                // empty string.
                return cErrorLog;
            }
        }

        /// <summary>
        /// Writes the twelve-month view as XML to vFilePath and returns true on success. Empty
        /// months are kept as TaskDetail nodes, and assignment fields are never blanked.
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
                    // The node is attached before its tasks are added, so every month appears even
                    // when it has no tasks.
                    XmlElement TaskDetailNode = tXMLDocument.CreateElement("TaskDetail");
                    root.AppendChild(TaskDetailNode);

                    string vMonthName = FDate.ToString("MMMM");
                    int vMonth = Convert.ToInt32(FDate.ToString("MM"));
                    int vYear = Convert.ToInt32(FDate.ToString("yyyy"));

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

                            XmlElement vTaskId = tXMLDocument.CreateElement("TaskId");
                            vTaskId.InnerText = Convert.ToString(dr["TaskId"]);
                            TaskNode.AppendChild(vTaskId);

                            XmlElement vTaskName = tXMLDocument.CreateElement("TaskName");
                            vTaskName.InnerText = Convert.ToString(dr["TaskName"]);
                            TaskNode.AppendChild(vTaskName);

                            XmlElement vTaskDate = tXMLDocument.CreateElement("TaskDate");
                            vTaskDate.InnerText = Convert.ToDateTime(dr["TaskDate"]).ToString("dd-MMM");
                            TaskNode.AppendChild(vTaskDate);

                            XmlElement vTaskDateFull = tXMLDocument.CreateElement("TaskDateFull");
                            vTaskDateFull.InnerText = Convert.ToDateTime(dr["TaskDate"]).ToString("dd/MM/yyyy");
                            TaskNode.AppendChild(vTaskDateFull);

                            XmlElement vIsDone = tXMLDocument.CreateElement("IsDone");
                            vIsDone.InnerText = Convert.ToString(dr["IsDone"]);
                            TaskNode.AppendChild(vIsDone);

                            XmlElement vAssignToId = tXMLDocument.CreateElement("AssignToId");
                            vAssignToId.InnerText = Convert.ToString(dr["AssignToId"]);
                            TaskNode.AppendChild(vAssignToId);

                            XmlElement vAssignTo = tXMLDocument.CreateElement("AssignTo");
                            vAssignTo.InnerText = Convert.ToString(dr["AssignTo"]);
                            TaskNode.AppendChild(vAssignTo);

                            XmlElement vRemindMe = tXMLDocument.CreateElement("RemindMe");
                            vRemindMe.InnerText = Convert.ToString(dr["RemindMe"]);
                            TaskNode.AppendChild(vRemindMe);

                            DateTime dt = Convert.ToDateTime(dr["TaskDate"]);
                            int ins = Convert.ToInt32(dr["IsDone"]);
                            if (ins == 0)
                            {
                                if (dt.Date < DateTime.Now.Date)
                                {
                                    XmlElement vRedFlag = tXMLDocument.CreateElement("RedFlag");
                                    vRedFlag.InnerText = "1";
                                    TaskNode.AppendChild(vRedFlag);
                                }
                                else
                                {
                                    XmlElement vRedFlag = tXMLDocument.CreateElement("RedFlag");
                                    vRedFlag.InnerText = "0";
                                    TaskNode.AppendChild(vRedFlag);
                                }
                            }
                            else
                            {
                                XmlElement vRedFlag = tXMLDocument.CreateElement("RedFlag");
                                vRedFlag.InnerText = "0";
                                TaskNode.AppendChild(vRedFlag);
                            }
                        }
                    }

                    XmlElement vPeriodName = tXMLDocument.CreateElement("PeriodName");
                    vPeriodName.InnerText =vMonthName;
                    TaskDetailNode.AppendChild(vPeriodName);

                    XmlElement vPeriodValue = tXMLDocument.CreateElement("PeriodValue");
                    // Here PeriodValue holds only the year, unlike the month|year form used in the
                    // JSON.
                    vPeriodValue.InnerText = Convert.ToString(vYear);
                    TaskDetailNode.AppendChild(vPeriodValue);

                    XmlElement vPeriodDate = tXMLDocument.CreateElement("PeriodDate");
                    vPeriodDate.InnerText = FDate.ToString("dd/MM/yyyy");
                    TaskDetailNode.AppendChild(vPeriodDate);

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
                XmlElement vAllTaskCount = tXMLDocument.CreateElement("AllTaskCount");
                vAllTaskCount.InnerText = Convert.ToString(vTotalTask);
                root.AppendChild(vAllTaskCount);
                XmlElement vPenddingTask1 = tXMLDocument.CreateElement("PenddingTask");
                vPenddingTask1.InnerText = Convert.ToString(vPenddingTask);
                root.AppendChild(vPenddingTask1);
                XmlElement vCompletedTask1 = tXMLDocument.CreateElement("CompletedTask");
                vCompletedTask1.InnerText = Convert.ToString(vCompletedTask);
                root.AppendChild(vCompletedTask1);
                XmlElement vTStatus1 = tXMLDocument.CreateElement("TStatus");
                vTStatus1.InnerText = Convert.ToString(vTStatus);
                root.AppendChild(vTStatus1);
                // Save overwrites any existing file at this path. A write failure is caught below,
                // and the method returns false.
                tXMLDocument.Save(vFilePath);

                return true;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "GetMonthlyTaskDetailsXML :" + ex.Message;

                return false;
            }
        }
    }
}
