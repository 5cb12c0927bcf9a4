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
        public string GetTaskDetails(int vFromMonth, int vToMonth, int vFromYear, int vToYear,
            int vEventId, int vTStatus, String vTaskSearch,int vLimit, int vPageNo)
        {
            try
            {
                ClearErrors();
                DateTime vFrom = new DateTime(vFromYear, vFromMonth, 1);
                int vDayCount = DateTime.DaysInMonth(vToYear, vToMonth);
                DateTime vTo = new DateTime(vToYear, vToMonth, vDayCount);

                String vPrev = vFrom.ToString("MMM");
                String vCurrent = vTo.ToString("MMM");

                DataTable dt = ocTask.GetTaskDetails(vFrom.Date, vTo.Date, vEventId, vTStatus, vTaskSearch,vLimit, vPageNo);
                if (dt == null)
                {
                    throw new Exception(ocTask.ErrorLog);
                }

                DateTime date = vFrom;
                int day = DateTime.DaysInMonth(vFrom.Year, vFrom.Month);
                DateTime flastDay = new DateTime(vFrom.Year, vFrom.Month, day);

                DataRow[] foundRow;
                foundRow = dt.Select("TaskDate>='" + date + "' AND TaskDate<='" + flastDay + "'");

                List<Dictionary<string, string>> Month1 = new List<Dictionary<string, string>>();
                if (foundRow.Length > 0)
                {
                    foreach (DataRow r in foundRow)
                    {
                        Dictionary<string, string> drrows = new Dictionary<string, string>();
                        drrows.Add("TaskId", Convert.ToString(r["TaskId"]));
                        drrows.Add("TaskName", Convert.ToString(r["TaskName"]));
                        drrows.Add("TaskDate", Convert.ToDateTime(r["TaskDate"]).ToString("dd-MMM"));
                        drrows.Add("IsDone", Convert.ToString(r["IsDone"]));

                        DateTime vTaskDate = Convert.ToDateTime(r["TaskDate"]);
                        int vStatus = Convert.ToInt32(r["IsDone"]);

                        if (vStatus == 0)
                        {
                            if (vTaskDate.Date < DateTime.Now.Date)
                            {
                                drrows.Add("RedFlag", "1");
                            }
                            else
                            {
                                drrows.Add("RedFlag", "0");
                            }
                        }
                        else
                        {
                            drrows.Add("RedFlag", "0");
                        }
                        Month1.Add(drrows);
                    }
                }

                DateTime NextDate = new DateTime(vTo.Year, vTo.Month, 1);
                DateTime NextLastDay = vTo;
                DataRow[] foundRow1;
                foundRow1 = dt.Select("TaskDate>='" + NextDate + "' AND TaskDate<='" + NextLastDay + "'");

                List<Dictionary<string, string>> Month2 = new List<Dictionary<string, string>>();
                if (foundRow1.Length > 0)
                {
                    foreach (DataRow r in foundRow1)
                    {
                        Dictionary<string, string> drrows = new Dictionary<string, string>();
                        drrows.Add("TaskId", Convert.ToString(r["TaskId"]));
                        drrows.Add("TaskName", Convert.ToString(r["TaskName"]));
                        drrows.Add("TaskDate", Convert.ToDateTime(r["TaskDate"]).ToString("dd-MMM"));
                        drrows.Add("IsDone", Convert.ToString(r["IsDone"]));
                        DateTime vTaskDate = Convert.ToDateTime(r["TaskDate"]);
                        int vStatus = Convert.ToInt32(r["IsDone"]);

                        if (vStatus == 0)
                        {
                            if (vTaskDate.Date < DateTime.Now.Date)
                            {
                                drrows.Add("RedFlag", "1");
                            }
                            else
                            {
                                drrows.Add("RedFlag", "0");
                            }
                        }
                        else
                        {
                            drrows.Add("RedFlag", "0");
                        }

                        Month2.Add(drrows);
                    }
                }

                Dictionary<string, object> drresult = new Dictionary<string, object>();
                drresult.Add("Month1", Month1);
                drresult.Add("Month2", Month2);

                return giveJson(drresult);
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "GetTaskDetails :" + ex.Message;
                return String.Empty;
            }
        }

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
                 
                 Dictionary<string, string> drrows = new Dictionary<string, string>();
                 drrows.Add("TaskId", Convert.ToString(dr["TaskId"]));
                 drrows.Add("TaskName", Convert.ToString(dr["TaskName"]));
                 drrows.Add("TaskPriority", Convert.ToString(dr["TaskPriority"]));
                 drrows.Add("TaskDate", Convert.ToString(dr["TaskDate"]));
                 drrows.Add("TaskCategoryId", Convert.ToString(dr["TaskCategoryId"]));
                 drrows.Add("CategoryName", Convert.ToString(dr["CategoryName"]));
                 drrows.Add("Note", Convert.ToString(dr["Note"]));
                 drrows.Add("AssignToId", Convert.ToString(dr["AssignToId"]));
                 drrows.Add("AssignToName", Convert.ToString(dr["AssignToName"]));
                 drrows.Add("IsDone", Convert.ToString(dr["IsDone"]));
                 drrows.Add("TaskReminder", Convert.ToString(dr["RemindMe"]));
                 drrows.Add("TaskTime", Convert.ToString(dr["TaskTime"]));
                 drrows.Add("RemindDate", Convert.ToString(dr["RemindDate"]));
                 alist.Add(drrows);
                }
                Dictionary<string, object> drresult = new Dictionary<string, object>();
                drresult.Add("Tasks", alist);

                return giveJson(drresult);
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "GetTaskdetailsByID :" + ex.Message;
                return String.Empty;
            }
        }

        public String StoreTaskMgnt(String vTaskName, int vTaskPriority, DateTime vTaskDate, int vTaskCatId, String vNote,
                            int vAssignToId, int vIsDone, int vUserId, int vEventId,
                            DateTime vRemidMe, DateTime vTaskTime, DateTime vRemindDate)
        {
            try
            {
                ClearErrors();

                if (vTaskTime.ToString("yyyy-MM-dd HH:mm:ss") != "1900-01-01 00:00:00")
                {
                    if (vTaskDate.ToString("yyyy-MM-dd") == "1900-01-01")
                    {
                        Dictionary<string, string> drnotask = new Dictionary<string, string>();
                        drnotask.Add("Success", "0");
                        drnotask.Add("Data", "Please Enter Task Date to Store Task Time");
                        return giveJson(drnotask);
                    }
                }

                if (vRemidMe.ToString("yyyy-MM-dd HH:mm:ss") != "1900-01-01 00:00:00")
                {
                    if (vRemindDate.ToString("yyyy-MM-dd") == "1900-01-01")
                    {
                        Dictionary<string, string> drnotasknotask = new Dictionary<string, string>();
                        drnotasknotask.Add("Success", "0");
                        drnotasknotask.Add("Data", "Please Enter Remind Date to Store Remind Time");
                        return giveJson(drnotasknotask);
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


                bool vFlag = ocTask.StoreTaskMgnt(vTaskName, vTaskPriority, vTaskDate, vTaskCatId, vNote, vAssignToId, vIsDone, vUserId, vEventId,
                    vRemidMe, vTaskTime, vRemindDate);

                if (!vFlag)
                {
                    throw new Exception(ocTask.ErrorLog);
                }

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

                    // Tokens belong to users, and vAssignToId is the assignee's member id.
                    DataTable dtGuest = ocTask.GetGuestIdAndType(vAssignToId);
                    if (dtGuest == null)
                    {
                        throw new Exception(ocTask.ErrorLog);
                    }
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
                    foreach (DataRow drk in dtToken.Rows)
                    {
                        vToken = Convert.ToString(drk["UserToken"]);
                        if (vNGuestId != vUserId)
                        {
                            if (vToken != string.Empty)
                            {
                                String PushMsg = "Task Alert!. " + vHostName + " has assigned a task to you for the " + vEventName + " event.";
                                string vJson1 = ocGuest.JsonForSendNotification(vEventId, PushMsg, Convert.ToInt32(vAssignToId), "CheckList", 0);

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


                Dictionary<string, string> drrs = new Dictionary<string, string>();
                drrs.Add("Success", "1");
                drrs.Add("Data", "");
                return giveJson(drrs);
            }

            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "StoreTaskMgnt :" + ex.Message;

                Dictionary<string, string> drrs = new Dictionary<string, string>();
                drrs.Add("Success", "0");
                drrs.Add("Data", cErrorLog);


                return giveJson(drrs);
            }
        }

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
                    Dictionary<string, string> drrows = new Dictionary<string, string>();
                    drrows.Add("CategoryId", Convert.ToString(dr["CategoryId"]));
                    drrows.Add("CategoryName", Convert.ToString(dr["CategoryName"]));

                    alist.Add(drrows);
                }
                Dictionary<string, object> drresult = new Dictionary<string, object>();
                drresult.Add("Categorys", alist);

                return giveJson(drresult);
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "GetCategoryMaster :" + ex.Message;
                return String.Empty;
            }
        }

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
                    Dictionary<string, string> drrows = new Dictionary<string, string>();
                    drrows.Add("GuestId", Convert.ToString(dr["GuestId"]));
                    drrows.Add("GuestName", Convert.ToString(dr["GuestName"]));

                    alist.Add(drrows);
                }
                Dictionary<string, object> drresult = new Dictionary<string, object>();
                drresult.Add("Guests", alist);

                return giveJson(drresult);
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "GetGuestLike :" + ex.Message;
                return String.Empty;
            }
        }

        private String giveJson(Object convertme)
        {
            string json = JsonConvert.ExportToString(convertme);
            return json;
        }


        public String CreateCalender(int vEventId)
        {
            try
            {
                ClearErrors();

                DateTime vWeddingDate = ocTask.GetWeddingDate(vEventId);

                if (vWeddingDate.ToString("yyyy-MM-dd") == "1900-01-01")
                {
                    if (ocTask.ErrorFlag)
                    {
                        throw new Exception(ocTask.ErrorLog);
                    }
                }

                List<Dictionary<string, string>> alist = new List<Dictionary<string, string>>();

                DateTime vPYear = vWeddingDate.AddMonths(-11);
                DateTime vCYear = vPYear.AddMonths(1);

                for (int i = 1; i < 7; i++)
                {
                    String vPMonth = vPYear.ToString("MMM");
                    int vPMonthNo = Convert.ToInt32(vPYear.ToString("MM"));
                    int vPPYear = Convert.ToInt32(vPYear.ToString("yyyy"));
                           

                    String vCMonth = vCYear.ToString("MMM");
                    int vCMonthNo = Convert.ToInt32(vCYear.ToString("MM"));
                    int vCCYear = Convert.ToInt32(vCYear.ToString("yyyy"));

                    vPYear = vPYear.AddMonths(2);
                    vCYear = vCYear.AddMonths(2);

     
                    Dictionary<string, string> drrows = new Dictionary<string, string>();
                    drrows.Add("PeriodName", vPMonth +"-"+ vCMonth);
                    drrows.Add("PeriodValue",Convert.ToString(vPMonthNo) +"|"+ Convert.ToString(vPPYear) + "-" + Convert.ToString(vCMonthNo) + "|" + Convert.ToString(vCCYear));

                     alist.Add(drrows);

                }

                Dictionary<string, object> drresult = new Dictionary<string, object>();
                drresult.Add("Calender", alist);

                return giveJson(drresult);


            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "CreateCalender :" + ex.Message;
                return String.Empty;
            }
        }


        public String UpdateTaskMgnt(int vTaskId, String vTaskName, int vTaskPriority, DateTime vTaskDate, int vTaskCatId, String vNote,
                            int vAssignToId, int vIsDone, int vUpdatedBy, int vEventId,
                            DateTime vRemidMe, DateTime vTaskTime, DateTime vRemindDate)
        {
            try
            {
                ClearErrors();

                int vUserId = OcGst.GetUserEventsIdForRole(vUpdatedBy, vEventId);

                if (vUserId == 0)
                {
                    if (OcGst.ErrorFlag)
                    {
                        throw new Exception(OcGst.ErrorLog);
                    }
                }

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
                        Dictionary<string, string> drnotask = new Dictionary<string, string>();
                        drnotask.Add("Success", "0");
                        drnotask.Add("Data", "Please Enter Task Date to Store Task Time");
                        return giveJson(drnotask);
                    }
                }

                if (vRemidMe.ToString("yyyy-MM-dd HH:mm:ss") != "1900-01-01 00:00:00")
                {
                    if (vRemindDate.ToString("yyyy-MM-dd") == "1900-01-01")
                    {
                        Dictionary<string, string> drnotasknotask = new Dictionary<string, string>();
                        drnotasknotask.Add("Success", "0");
                        drnotasknotask.Add("Data", "Please Enter Remind Date to Store Remind Time");
                        return giveJson(drnotasknotask);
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

                DataTable dtOldTask = ocTask.GetTaskdetailsByID(vTaskId, vEventId);

                if (dtOldTask == null)
                {
                    throw new Exception(ocTask.ErrorLog);
                }
                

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

                DateTime vOldTastTime = new DateTime(1900, 1, 1);
                DateTime vOldTaskReminde = new DateTime(1900, 1, 1);

                foreach (DataRow dridon in dtOldTask.Rows)
                {
                     vOldTastTime = Convert.ToDateTime(dridon["TaskTime"]);
                     vOldTaskReminde = Convert.ToDateTime(dridon["RemindMe"]);
                }

                if (vOldTastTime.ToString("HH:mm") != vTaskTime.ToString("HH:mm"))
                {
               bool vFlagO =  ocTask.UpdateTaskNotiLog(vTaskId, 1);
               if (!vFlagO)
               {
                   throw new Exception(ocTask.ErrorLog);
               }
                }

                if (vOldTaskReminde.ToString("HH:mm") != vRemidMe.ToString("HH:mm"))
                {
                    bool vFlagO = ocTask.UpdateTaskNotiLog(vTaskId, 2);
                    if (!vFlagO)
                    {
                        throw new Exception(ocTask.ErrorLog);
                    }
                }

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

                            int vNGuestId = 0; int vTaskType = 0;

                            if (dtGuest.Rows.Count > 0)
                            {
                                foreach (DataRow dr in dtGuest.Rows)
                                {
                                    vNGuestId = Convert.ToInt32(dr["GuestId"]);
                                    vTaskType = Convert.ToInt32(dr["GuestType"]);
                                }
                            }

                            if (vTaskType == 1 || vTaskType == 2)
                            {

                                DataTable dtToken = ocTask.GetUserToken(Convert.ToString(vNGuestId));
                                if (dtToken == null)
                                {
                                    throw new Exception(ocTask.ErrorLog);
                                }
                                String vToken = string.Empty; String vUSerId = string.Empty;
                                foreach (DataRow drk in dtToken.Rows)
                                {
                                    vToken = Convert.ToString(drk["UserToken"]);
                                     vUSerId = Convert.ToString(drk["UserId"]);
                                    if (vAssignToId.ToString() != vUSerId)
                                    {
                                        if (vToken != string.Empty)
                                        {
                                            String PushMsg = "Task Alert!. " + vHostName + " has assigned a task to you for the event " + vEventName + ".";
                                            string vJson1 = ocGuest.JsonForSendNotification(vEventId, PushMsg, Convert.ToInt32(vAssignToId), "CheckList", 0);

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


                Dictionary<string, string> drrs = new Dictionary<string, string>();
                drrs.Add("Success", "1");
                drrs.Add("Data", "");

                return giveJson(drrs);
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "UpdateTaskMgnt :" + ex.Message;

                Dictionary<string, string> drerror = new Dictionary<string, string>();
                drerror.Add("Success", "0");
                drerror.Add("Data", cErrorLog);

                return giveJson(drerror);
            }
        }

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

                Dictionary<string, string> drrs = new Dictionary<string, string>();
                drrs.Add("Success", "1");
                drrs.Add("Data", "");

                return giveJson(drrs);

            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DeleteTaskMgnt :" + ex.Message;

                Dictionary<string, string> drrs = new Dictionary<string, string>();
                drrs.Add("Success", "0");
                drrs.Add("Data", cErrorLog);

                return giveJson(drrs);
            }
        }

        public String DeleteBulkTaskMgnt(String vTaskIds, int vEventId)
        {
            try
            {
                ClearErrors();

                string[] idsString = vTaskIds.Split('_');
                if (idsString.Length > 0)
                {
                    for (int i = 0; i <= idsString.Length - 1; i++)
                    {
                        Int32 vTaskId = Convert.ToInt32(idsString[i]);

                        DateTime vCurrentDate = DateTime.Now;

                        bool vflag = ocTask.DeleteTaskMgnt(vTaskId, vEventId);

                        if (!vflag)
                        {
                            throw new Exception(ocTask.ErrorLog);
                        }
                    }
                }
                Dictionary<string, string> drrs = new Dictionary<string, string>();
                drrs.Add("Success", "1");
                drrs.Add("Data", "");

                return giveJson(drrs);
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DeleteBulkTaskMgnt :" + ex.Message;

                Dictionary<string, string> drrs = new Dictionary<string, string>();
                drrs.Add("Success", "0");
                drrs.Add("Data", cErrorLog);
                return giveJson(drrs);
            }
        }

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

                Dictionary<string, string> drrs = new Dictionary<string, string>();
                drrs.Add("Success", "1");
                drrs.Add("Data", "");


                return giveJson(drrs);
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "UpdateIsDoneStatus :" + ex.Message;

                Dictionary<string, string> drrs = new Dictionary<string, string>();
                drrs.Add("Success", "0");
                drrs.Add("Data", cErrorLog);


                return giveJson(drrs);
            }
        }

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
                        Dictionary<string, string> drrows = new Dictionary<string, string>();

                        drrows.Add("TaskId", Convert.ToString(dr["TaskId"]));
                        drrows.Add("TaskName", Convert.ToString(dr["TaskName"]));

                        if (Convert.ToDateTime(dr["TaskDate"]).ToString("yyyy-MM-dd") == "1900-01-01")
                        {
                            drrows.Add("TaskDate", "");
                        }
                        else
                        {
                           drrows.Add("TaskDate", Convert.ToDateTime(dr["TaskDate"]).ToString("dd-MMM"));
                        }

                        drrows.Add("IsDone", Convert.ToString(dr["IsDone"]));
                        alist.Add(drrows);
                    }
                }
                Dictionary<string, object> drresult = new Dictionary<string, object>();

                drresult.Add("Tasks", alist);

                return giveJson(drresult);
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "GetTop5PenddingTask :" + ex.Message;
                return cErrorLog;
            }
        }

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
                        Dictionary<string, string> drrows = new Dictionary<string, string>();

                        drrows.Add("TaskId", Convert.ToString(dr["TaskId"]));
                        drrows.Add("TaskName", Convert.ToString(dr["TaskName"]));
                        drrows.Add("TaskDate", Convert.ToDateTime(dr["TaskDate"]).ToString("dd MMM"));
                        drrows.Add("IsDone", Convert.ToString(dr["IsDone"]));
                        alist.Add(drrows);
                    }
                }
                Dictionary<string, object> drresult = new Dictionary<string, object>();

                drresult.Add("Tasks", alist);

                return giveJson(drresult);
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
