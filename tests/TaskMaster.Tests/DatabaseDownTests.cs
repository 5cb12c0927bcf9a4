/*
 * Checks that a failing data layer inside UpdateTaskMgnt reaches the caller as ErrorFlag, ErrorLog
 * and a Success 0 result, by pointing TASKMASTER_DB at a database that does not exist.
 */
using System;
using Xunit;

namespace TaskMaster.Tests
{
    /// <summary>
    /// Runs alone because it changes a process-wide environment variable that every other test
    /// reads.
    /// </summary>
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
                DateTime none = WeddingData.NoDate;

                string result = xml.UpdateTaskMgnt(1, "", -1, none, 0, "", 500001, -1, 1001, 1, none, none, none);

                Assert.True(xml.ErrorFlag);
                // The prefix shows the nesting: UpdateTaskMgnt wraps the message logged by
                // GetUserEventsIdForRole.
                Assert.StartsWith("UpdateTaskMgnt :GetUserEventsIdForRole :", xml.ErrorLog);
                Assert.StartsWith("{\"Success\":\"0\",\"Data\":\"UpdateTaskMgnt :GetUserEventsIdForRole :", result);
            }
            finally
            {
                // Restored even when an assertion fails.
                Environment.SetEnvironmentVariable("TASKMASTER_DB", conn);
            }
        }
    }
}
