using System;
using Xunit;

namespace TaskMaster.Tests
{
    [CollectionDefinition("database down", DisableParallelization = true)]
    public class DatabaseDownCollection
    {
    }

    /// <summary>Failures of the data layer reach the caller as ErrorFlag and ErrorLog.</summary>
    [Collection("database down")]
    public class DatabaseDownTests
    {
        [Fact]
        public void UpdateTaskMgnt_reports_a_failed_member_lookup()
        {
            string conn = Environment.GetEnvironmentVariable("TASKMASTER_DB");
            Environment.SetEnvironmentVariable("TASKMASTER_DB", conn + ";Database=no_such_database");
            try
            {
                TaskMgntXML xml = new TaskMgntXML();
                DateTime none = new DateTime(1900, 1, 1);

                string result = xml.UpdateTaskMgnt(1, "", -1, none, 0, "", 500001, -1, 1001, 1, none, none, none);

                Assert.True(xml.ErrorFlag);
                Assert.StartsWith("UpdateTaskMgnt :GetUserEventsIdForRole :", xml.ErrorLog);
                Assert.StartsWith("{\"Success\":\"0\",\"Data\":\"UpdateTaskMgnt :GetUserEventsIdForRole :", result);
            }
            finally
            {
                Environment.SetEnvironmentVariable("TASKMASTER_DB", conn);
            }
        }

        [Fact]
        public void A_failed_task_date_lookup_is_reported_and_a_later_success_clears_the_error()
        {
            WeddingData data = new WeddingData();
            TaskMgnt mgnt = new TaskMgnt();
            TaskMgntXML xml = new TaskMgntXML();
            string conn = Environment.GetEnvironmentVariable("TASKMASTER_DB");
            Environment.SetEnvironmentVariable("TASKMASTER_DB", conn + ";Database=no_such_database");
            try
            {
                Assert.Equal(WeddingData.NoDate, mgnt.GetTaskDate(1));
                Assert.StartsWith("GetTaskDate :DB_GetTaskDate :", mgnt.ErrorLog);
            }
            finally
            {
                Environment.SetEnvironmentVariable("TASKMASTER_DB", conn);
            }

            Assert.Single(mgnt.GetGuestIdAndType(data.Guest.MemberId).Rows);
            Assert.False(mgnt.ErrorFlag, mgnt.ErrorLog);
            // Month 13 fails; the next successful call on the same instance must clear that.
            Assert.Equal("", xml.GetTaskDetails(13, 13, 2030, 2030, data.EventId, 2, "", 0, 1));
            xml.GetTaskDetailsUser(8, 8, 2030, 2030, data.EventId, 2, data.Guest.MemberId);
            Assert.False(xml.ErrorFlag, xml.ErrorLog);
            Assert.Equal("", xml.GetTaskDetailsUser(13, 13, 2030, 2030, data.EventId, 2, data.Guest.MemberId));
            xml.GetTaskDetails(8, 8, 2030, 2030, data.EventId, 2, "", 0, 1);
            Assert.False(xml.ErrorFlag, xml.ErrorLog);
        }
    }
}
