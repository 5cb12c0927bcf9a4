/*
 * Builds a JSON list of at most five pending tasks (more only when the first source returns more
 * than five rows) for one user in one event. It first resolves the user's event id through the
 * guest helper. It then fills the list from up to four task tables, in a fixed order, until five
 * entries are reached. Each row becomes a string dictionary with raw fields, short dates, years
 * and ordinal day text from HumanisedDate. Failures are recorded in the shared ErrorFlag and
 * ErrorLog fields and returned as the result text instead of JSON.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;

namespace TaskMaster
{
    public partial class TaskMgntXML
    {
        /// <summary>
        /// Error state for the latest call. It is set only in the catch block and cleared by
        /// ClearErrors, so callers read it after each call to tell JSON from an error message.
        /// </summary>
        private bool cErrorFlag;
        private string cErrorLog;

        /// <summary>
        /// Task data source queried for each of the four lists. When a query returns null, its
        /// ErrorLog becomes the thrown message.
        /// </summary>
        private TaskMgnt ocTask;
        private Guest.GuestXMLJson ocGuest;
        /// <summary>
        /// Resolves the user's event id for a role. Its ErrorFlag and ErrorLog are read only when
        /// that id comes back as 0.
        /// </summary>
        private Guest.Guest OcGst;


        /// <summary>
        /// Called first in GetTop5PenddingTaskMix, so the flag and log reflect only that call and
        /// not an earlier failure.
        /// </summary>
        public void ClearErrors()
        {
            cErrorFlag = false;
            cErrorLog = string.Empty;
        }

        /// <summary>
        /// The public setter lets callers set or reset the flag directly, apart from ClearErrors.
        /// </summary>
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

        ErrorHandler.ErrorHandlerClass ocErr = new ErrorHandler.ErrorHandlerClass();

        /// <summary>
        /// Each instance creates its own task, guest and guest-JSON helpers, so error state on them
        /// is not shared between instances.
        /// </summary>
        public TaskMgntXML()
        {
            ocTask = new TaskMgnt();
            ocGuest = new Guest.GuestXMLJson();
            OcGst = new Guest.Guest();
        }

        /// <summary>
        /// Sources are tried in order: user input with a date, user input without a date, default
        /// tasks with a date, default tasks without a date. Each later source is queried only while
        /// fewer than five tasks are collected, and rows are added in the order each table returns
        /// them.
        /// </summary>
        public string GetTop5PenddingTaskMix(int vEventId, int vUserId)
        {
            try
            {
                ClearErrors();

                int vUserEventId = OcGst.GetUserEventsIdForRole(vUserId, vEventId);
                // An id of 0 is only fatal when the guest helper also raised its error flag.
                // Otherwise 0 is passed on to the task queries as the user event id.
                if (vUserEventId == 0)
                {
                    if (OcGst.ErrorFlag)
                    {
                        throw new Exception(OcGst.ErrorLog);
                    }
                }

                // A null table means the query failed. An empty table is normal and simply leaves
                // the count at 0.
                DataTable lDtUserInput = ocTask.GetTop5PenndingUserInputWithDate(vEventId, vUserEventId);
                if (lDtUserInput == null)
                    throw new Exception(ocTask.ErrorLog);

                int lCount = 0;
                List<Dictionary<string, string>> lLstTask = new List<Dictionary<string, string>>();

                if (lDtUserInput.Rows.Count > 0)
                {
                    // Unlike the later sources, this loop has no five-row check. If this table has
                    // seven rows, all seven are kept, lCount ends at 7, and every later block is
                    // skipped because 7 is not below 5.
                    foreach (DataRow lDr in lDtUserInput.Rows)
                    {
                        Dictionary<string, string> lDict = new Dictionary<string, string>();

                        lDict.Add("TaskId", Convert.ToString(lDr["TaskId"]));
                        lDict.Add("TaskName", Convert.ToString(lDr["TaskName"]));
                        // Convert.ToDateTime throws on a DBNull date, which sends the whole call
                        // to the catch block rather than skipping the row.
                        lDict.Add("TaskDate", Convert.ToDateTime(lDr["TaskDate"]).ToString("dd MMM"));
                        DateTime lDtDate = Convert.ToDateTime(lDr["TaskDate"]);
                        string lHumanisedDate = HumanisedDate(lDtDate);
                        lDict.Add("NewTaskDate", lHumanisedDate);
                        lDict.Add("IsDone", Convert.ToString(lDr["IsDone"]));
                        lDict.Add("RemindMe", Convert.ToString(lDr["RemindMe"]));
                        lDict.Add("Year", Convert.ToDateTime(lDr["TaskDate"]).ToString("yyyy"));//Extract year from taskdate
                        lDict.Add("RemindDate", Convert.ToDateTime(lDr["RemindDate"]).ToString("dd MMM"));
                        DateTime lDtRemDate = Convert.ToDateTime(lDr["RemindDate"]);
                        string lHumanisedReminderDate = HumanisedDate(lDtRemDate);
                        lDict.Add("NewRemindDate", lHumanisedReminderDate);
                        lDict.Add("TaskTime", Convert.ToString(lDr["TaskTime"]));
                        lDict.Add("RemindYear", Convert.ToDateTime(lDr["RemindDate"]).ToString("yyyy"));

                        lLstTask.Add(lDict);
                        lCount++;
                    }
                }

                // Both checks together mean the next source is queried only when the count is
                // below five. For example, three rows from the first source leave room for two
                // from this one.
                if (lCount != 5)
                {
                    if (lCount < 5)
                    {//Fetch undone User task
                        DataTable lDtUserInputWODate = ocTask.GetTop5PenndingUserInputWODate(vEventId, vUserEventId);
                        if (lDtUserInputWODate == null)
                            throw new Exception(ocTask.ErrorLog);
                        if (lDtUserInputWODate.Rows.Count > 0)
                        {
                            foreach (DataRow lDr in lDtUserInputWODate.Rows)
                            {
                                // Checked per row so that, with two slots left, only the first two
                                // rows of this table are taken and the rest are ignored.
                                if (lCount < 5)
                                {
                                    Dictionary<string, string> lDict = new Dictionary<string, string>();

                                    lDict.Add("TaskId", Convert.ToString(lDr["TaskId"]));
                                    lDict.Add("TaskName", Convert.ToString(lDr["TaskName"]));
                                    lDict.Add("TaskDate", Convert.ToDateTime(lDr["TaskDate"]).ToString("dd MMM"));
                                    DateTime lDtDate = Convert.ToDateTime(lDr["TaskDate"]);
                                    string lHumanisedDate = HumanisedDate(lDtDate);
                                    lDict.Add("NewTaskDate", lHumanisedDate);
                                    lDict.Add("IsDone", Convert.ToString(lDr["IsDone"]));
                                    lDict.Add("RemindMe", Convert.ToString(lDr["RemindMe"]));
                                    lDict.Add("Year", Convert.ToDateTime(lDr["TaskDate"]).ToString("yyyy"));//Extract year from taskdate
                                    lDict.Add("RemindDate", Convert.ToDateTime(lDr["RemindDate"]).ToString("dd MMM"));
                                    DateTime lDtRemDate = Convert.ToDateTime(lDr["RemindDate"]);
                                    string lHumanisedReminderDate = HumanisedDate(lDtRemDate);
                                    lDict.Add("NewRemindDate", lHumanisedReminderDate);
                                    lDict.Add("TaskTime", Convert.ToString(lDr["TaskTime"]));
                                    lDict.Add("RemindYear", Convert.ToDateTime(lDr["RemindDate"]).ToString("yyyy"));

                                    lLstTask.Add(lDict);
                                    lCount++;
                                }
                            }
                        }
                    }
                }
                // The default-task sources follow the same fill-to-five rule. With four user tasks
                // collected, exactly one default task is added.
                if (lCount != 5)
                {
                    if (lCount < 5)
                    {//Fetch default task
                        DataTable lDtTask = ocTask.GetTop5PenddingTaskWithDate(vEventId, vUserEventId);
                        if (lDtTask == null)
                            throw new Exception(ocTask.ErrorLog);
                        if (lDtTask.Rows.Count > 0)
                        {
                            foreach (DataRow lDr in lDtTask.Rows)
                            {
                                if (lCount < 5)
                                {
                                    Dictionary<string, string> lDict = new Dictionary<string, string>();

                                    lDict.Add("TaskId", Convert.ToString(lDr["TaskId"]));
                                    lDict.Add("TaskName", Convert.ToString(lDr["TaskName"]));
                                    lDict.Add("TaskDate", Convert.ToDateTime(lDr["TaskDate"]).ToString("dd MMM"));
                                    DateTime lDtDate = Convert.ToDateTime(lDr["TaskDate"]);
                                    string lHumanisedDate = HumanisedDate(lDtDate);
                                    lDict.Add("NewTaskDate", lHumanisedDate);
                                    lDict.Add("IsDone", Convert.ToString(lDr["IsDone"]));
                                    lDict.Add("RemindMe", Convert.ToString(lDr["RemindMe"]));
                                    lDict.Add("Year", Convert.ToDateTime(lDr["TaskDate"]).ToString("yyyy"));//Extract year from taskdate
                                    lDict.Add("RemindDate", Convert.ToDateTime(lDr["RemindDate"]).ToString("dd MMM"));
                                    DateTime lDtRemDate = Convert.ToDateTime(lDr["RemindDate"]);
                                    string lHumanisedReminderDate = HumanisedDate(lDtRemDate);
                                    lDict.Add("NewRemindDate", lHumanisedReminderDate);
                                    lDict.Add("TaskTime", Convert.ToString(lDr["TaskTime"]));
                                    lDict.Add("RemindYear", Convert.ToDateTime(lDr["RemindDate"]).ToString("yyyy"));

                                    lLstTask.Add(lDict);
                                    lCount++;
                                }
                            }
                        }
                    }
                }
                // Last source. If all four together yield fewer than five rows, the list is
                // returned short; with no rows at all, it is empty.
                if (lCount != 5)
                {
                    if (lCount < 5)
                    {//Fetch default task
                        DataTable lDtTask = ocTask.GetTop5PenddingTaskWODate(vEventId, vUserEventId);
                        if (lDtTask == null)
                            throw new Exception(ocTask.ErrorLog);
                        if (lDtTask.Rows.Count > 0)
                        {
                            foreach (DataRow lDr in lDtTask.Rows)
                            {
                                if (lCount < 5)
                                {
                                    Dictionary<string, string> lDict = new Dictionary<string, string>();

                                    lDict.Add("TaskId", Convert.ToString(lDr["TaskId"]));
                                    lDict.Add("TaskName", Convert.ToString(lDr["TaskName"]));
                                    lDict.Add("TaskDate", Convert.ToDateTime(lDr["TaskDate"]).ToString("dd MMM"));
                                    DateTime lDtDate = Convert.ToDateTime(lDr["TaskDate"]);
                                    string lHumanisedDate = HumanisedDate(lDtDate);
                                    lDict.Add("NewTaskDate", lHumanisedDate);
                                    lDict.Add("IsDone", Convert.ToString(lDr["IsDone"]));
                                    lDict.Add("RemindMe", Convert.ToString(lDr["RemindMe"]));
                                    lDict.Add("Year", Convert.ToDateTime(lDr["TaskDate"]).ToString("yyyy"));//Extract year from taskdate
                                    lDict.Add("RemindDate", Convert.ToDateTime(lDr["RemindDate"]).ToString("dd MMM"));
                                    DateTime lDtRemDate = Convert.ToDateTime(lDr["RemindDate"]);
                                    string lHumanisedReminderDate = HumanisedDate(lDtRemDate);
                                    lDict.Add("NewRemindDate", lHumanisedReminderDate);
                                    lDict.Add("TaskTime", Convert.ToString(lDr["TaskTime"]));
                                    lDict.Add("RemindYear", Convert.ToDateTime(lDr["RemindDate"]).ToString("yyyy"));

                                    lLstTask.Add(lDict);
                                    lCount++;
                                }
                            }
                        }
                    }
                }

                // The result has a single key, "Tasks", holding the list of row dictionaries.
                // giveJson's return value is what the caller receives on success.
                Dictionary<string, object> lResult = new Dictionary<string, object>();
                lResult.Add("Tasks", lLstTask);

                return giveJson(lResult);

            }
            catch (Exception ex)
            {
                // Any exception from the guest lookup, a failed query, or a date conversion ends
                // here. The message is prefixed with the method name and returned in place of
                // JSON, so the return value alone cannot tell success from failure without
                // ErrorFlag.
                cErrorFlag = true;
                cErrorLog = "GetTop5PenddingTaskMix :" + ex.Message;
                return cErrorLog;
            }
        }


        /// <summary>
        /// Turns a date into day-with-ordinal text plus the abbreviated month name, using the
        /// current culture's month names.
        /// </summary>
        private string HumanisedDate(DateTime date)
        {
            string suffix;

            // Days 11, 12 and 13 fall to the default and get "th", giving 11th, 12th and 13th
            // rather than 11st, 12nd and 13rd.
            switch (date.Day)
            {
                case 1:
                case 21:
                case 31:
                    suffix = "st";
                    break;
                case 2:
                case 22:
                    suffix = "nd";
                    break;
                case 3:
                case 23:
                    suffix = "rd";
                    break;
                default:
                    suffix = "th";
                    break;
            }
            // The custom formats " d" and "MMM " keep their literal spaces. For 22 March the
            // result is " 22nd Mar ", with a leading and a trailing space; for 5 March it is " 5th
            // Mar ", since "d" has no leading zero.
            return string.Format("{0: d}{1} {0:MMM }", date, suffix);
        }
    }
}
