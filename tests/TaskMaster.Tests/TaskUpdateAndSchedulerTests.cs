/*
 * Exercises the task-editing and reminder-scheduler calls of TaskMgntXML against the test
 * database, with a fresh event and host member built for each test. Tasks are created through the
 * Store helper, which goes through StoreTaskMgnt and then looks the new row up by name. Assertions
 * read the results back through the same class, through direct SQL on the tasks table, or through
 * the push tokens recorded by PushGateway.
 */
using System;
using System.Data;
using System.Linq;
using Xunit;

namespace TaskMaster.Tests
{
    /// <summary>Editing a task, its push, and the calls the reminder scheduler makes.</summary>
    public class TaskUpdateAndSchedulerTests
    {
        private static readonly DateTime NoDate = WeddingData.NoDate;
        /// <summary>
        /// The JSON reply StoreTaskMgnt and UpdateTaskMgnt give on success, with an empty Data
        /// field.
        /// </summary>
        private const string Ok = "{\"Success\":\"1\",\"Data\":\"\"}";

        private readonly TaskMgntXML xml = new TaskMgntXML();
        /// <summary>
        /// xUnit builds a new instance for each test, so every test gets its own event and never
        /// sees another test's tasks.
        /// </summary>
        private readonly int eventId = TestDb.Event("Cleo and Dan");
        private readonly (int UserId, int MemberId) host;

        public TaskUpdateAndSchedulerTests()
        {
            PushGateway.Use();
            // The host is the creator of every task made by Store and, unless a test says
            // otherwise, the user making the updates.
            host = TestDb.Member(eventId, "Cleo", "Host", "host", 0, 0);
        }

        /// <summary>
        /// Always stores priority 2, category 2 and note "lemon", which the update test later
        /// checks are kept. Because the id is found by name, task names must be unique within one
        /// test's event.
        /// </summary>
        private int Store(string name, DateTime date, int assignToId, DateTime taskTime, DateTime remindMe, DateTime remindDate)
        {
            Assert.Equal(Ok, xml.StoreTaskMgnt(name, 2, date, 2, "lemon", assignToId, 0, host.UserId, eventId, remindMe, taskTime, remindDate));
            return TestDb.TaskId(eventId, name);
        }

        /// <summary>
        /// Compares only the day, month and year of the given date, and picks the reminder log or
        /// the plain notice log.
        /// </summary>
        private bool Logged(int taskId, DateTime day, bool remindLog)
        {
            return remindLog ? xml.CheckRemindTaskNotiLog(taskId, day.Day, day.Month, day.Year)
                             : xml.CheckTaskNotiLog(taskId, day.Day, day.Month, day.Year);
        }

        [Fact]
        public void UpdateTaskMgnt_changes_given_fields_keeps_unset_ones_and_clears_the_changed_log()
        {
            var guest = TestDb.Member(eventId, "Gus", "Guest", taskNoti: 0);
            DateTime d1 = new DateTime(2027, 4, 10), d2 = new DateTime(2027, 4, 20);
            int id = Store("Cake", d1, guest.MemberId, d1.AddHours(10), NoDate, NoDate);
            DateTime today = DateTime.Today;
            xml.StoreTaskNotiLog(id, today.AddHours(9));
            xml.StoreRemindTaskNotiLog(id, today.AddHours(9));

            // Empty name, -1 priority, 0 category, empty note, 0 assignee and -1 done leave those
            // columns as stored, as the next assertion shows. Only the date and task time change.
            Assert.Equal(Ok, xml.UpdateTaskMgnt(id, "", -1, d2, 0, "", 0, -1, host.UserId, eventId, NoDate, d2.AddHours(11), NoDate));

            Assert.Equal("Cake 2 2 lemon " + guest.MemberId + " 0",
                         TestDb.Scalar("SELECT Task_Name || ' ' || Task_Priority || ' ' || Task_Category_Id || ' ' || Note || ' ' || Assign_To_Id || ' ' || IsDone " +
                                       "FROM tasks WHERE Id = $1", (long)id));
            Assert.Equal(d2, new TaskMgnt().GetTaskDate(id));
            // Changing the date cleared today's notice log entry, but the reminder log survives
            // because no reminder field changed.
            Assert.False(Logged(id, today, false));
            Assert.True(Logged(id, today, true));

            Assert.Equal(Ok, xml.UpdateTaskMgnt(id, "Cake tasting", 1, d2, 3, "vanilla", 0, 1, host.UserId, eventId,
                                                d2.AddHours(8), d2.AddHours(11), d2));

            // Setting a reminder time and date clears the reminder log as well.
            Assert.False(Logged(id, today, true));
            Assert.Equal("Cake tasting 1 3 vanilla 1 08:00",
                         TestDb.Scalar("SELECT Task_Name || ' ' || Task_Priority || ' ' || Task_Category_Id || ' ' || Note || ' ' || IsDone || ' ' || " +
                                       "to_char(Remind_Me, 'HH24:MI') FROM tasks WHERE Id = $1", (long)id));
        }

        [Fact]
        public void UpdateTaskMgnt_refuses_a_time_without_its_date()
        {
            // Stored with no date at all, so each update below supplies a time with nothing to
            // attach it to.
            int id = Store("Veil", NoDate, host.UserId, NoDate, NoDate, NoDate);

            Assert.Equal("{\"Success\":\"0\",\"Data\":\"Please Enter Task Date to Store Task Time\"}",
                         xml.UpdateTaskMgnt(id, "", -1, NoDate, 0, "", 0, -1, host.UserId, eventId, NoDate, new DateTime(2027, 1, 1, 9, 0, 0), NoDate));
            Assert.Equal("{\"Success\":\"0\",\"Data\":\"Please Enter Remind Date to Store Remind Time\"}",
                         xml.UpdateTaskMgnt(id, "", -1, NoDate, 0, "", 0, -1, host.UserId, eventId, new DateTime(2027, 1, 1, 9, 0, 0), NoDate, NoDate));
        }

        [Fact]
        public void UpdateTaskMgnt_pushes_a_new_date_to_the_assignee_only()
        {
            string token = "tok-" + Guid.NewGuid().ToString("N");
            var guest = TestDb.Member(eventId, "Hana", "Guest", guestType: 2, taskNoti: 0, token: token);
            int id = Store("Invitations", new DateTime(2027, 2, 1), guest.MemberId, NoDate, NoDate, NoDate);
            // Notifications are switched on only after storing, so creating the task cannot have
            // queued a push to this token.
            TestDb.Scalar("UPDATE user_events SET Task_Noti = 1 WHERE Id = $1", (long)guest.MemberId);

            // The date is the same as the stored one, so no push is expected.
            Assert.Equal(Ok, xml.UpdateTaskMgnt(id, "", -1, new DateTime(2027, 2, 1), 0, "", guest.MemberId, -1, host.UserId, eventId, NoDate, NoDate, NoDate));
            // A new date, but the assignee is updating their own task, so still no push.
            Assert.Equal(Ok, xml.UpdateTaskMgnt(id, "", -1, new DateTime(2027, 2, 5), 0, "", guest.UserId, -1, guest.UserId, eventId, NoDate, NoDate, NoDate));
            Assert.Empty(PushGateway.For(token, 500));

            // A real date change made by the host must produce exactly one push to the assignee's
            // token.
            Assert.Equal(Ok, xml.UpdateTaskMgnt(id, "", -1, new DateTime(2027, 2, 9), 0, "", guest.MemberId, -1, host.UserId, eventId, NoDate, NoDate, NoDate));

            string line = Assert.Single(PushGateway.For(token));
            Assert.Contains("Task Alert!. Cleo Host has assigned a task to you for the event Cleo and Dan.", line);
        }

        [Fact]
        public void Scheduler_lists_the_tasks_due_or_reminded_on_a_day()
        {
            var guest = TestDb.Member(eventId, "Ivo", "Guest", taskNoti: 0);
            DateTime day = new DateTime(2027, 7, 3);
            Store("Due A", day, guest.MemberId, day.AddHours(16).AddMinutes(30), NoDate, NoDate);
            Store("Due B", day, host.MemberId, NoDate, day.AddDays(-2).AddHours(8).AddMinutes(15), day.AddDays(-2));
            // Due the day after, so it must not appear in the lists for the day.
            Store("Later", day.AddDays(1), guest.MemberId, NoDate, NoDate, NoDate);

            foreach (DataTable due in new[] { xml.GetEventOnDateAllTask(day, eventId), xml.GetEventOnDateAllTask_New(day, eventId) })
            {
                // A task with no time comes back as 00:00 and is listed before the one due at
                // 16:30. Both variants of the query must give the same rows in the same order.
                Assert.Equal(new[] { "Due B|Cleo Host|00:00", "Due A|Ivo Guest|16:30" },
                             due.Rows.Cast<DataRow>().Select(r => r["TaskName"] + "|" + r["AssignTo"] + "|" + r["TaskTime"]));
            }
            // Only Due B has a reminder, set two days before its due date at 08:15.
            DataRow reminded = Assert.Single(xml.GetEventOnRemindDateTask(day.AddDays(-2), eventId).Rows.Cast<DataRow>());
            Assert.Equal("Due B", reminded["TaskName"]);
            Assert.Equal(day.AddDays(-2), reminded["ReminDate"]);
            Assert.Equal("08:15", reminded["ReminTime"]);
        }

        [Fact]
        public void Scheduler_reads_the_notification_switch_and_device_tokens()
        {
            var on = TestDb.Member(eventId, "Jo", "On", token: "jo-phone");
            var off = TestDb.Member(eventId, "Kai", "Off", taskNoti: 0, token: "kai-phone");
            // Gives the first member a second device, so one user id maps to two tokens.
            TestDb.Scalar("INSERT INTO user_tokens (User_Id, User_Token) VALUES ($1, 'jo-tablet')", (long)on.UserId);

            Assert.Equal(1, xml.CheckUserTaskNoti(on.MemberId));
            Assert.Equal(0, xml.CheckUserTaskNoti(off.MemberId));
            // Tokens are sorted before comparing, since the query's row order is not asserted.
            Assert.Equal(new[] { "jo-phone", "jo-tablet" },
                         xml.GetUserToken(on.UserId.ToString()).Rows.Cast<DataRow>().Select(r => (string)r["UserToken"]).OrderBy(t => t));
            // A comma-separated list of user ids returns the tokens of all the listed users.
            Assert.Equal(new[] { "jo-phone", "jo-tablet", "kai-phone" },
                         xml.GetUserToken(on.UserId + "," + off.UserId).Rows.Cast<DataRow>().Select(r => (string)r["UserToken"]).OrderBy(t => t));
        }

        [Fact]
        public void Scheduler_logs_report_a_notice_for_its_day_and_log_only()
        {
            int id = Store("Hair", new DateTime(2027, 8, 1), host.UserId, NoDate, NoDate, NoDate);
            // The day before the task's due date, 2027-08-01.
            DateTime day = new DateTime(2027, 7, 31);

            Assert.True(xml.StoreTaskNotiLog(id, day.AddHours(7)));

            Assert.True(Logged(id, day, false));
            // An entry written for the 31st does not match the next day.
            Assert.False(Logged(id, day.AddDays(1), false));
            // Notice and reminder logs are separate: writing one does not mark the other.
            Assert.False(Logged(id, day, true));

            Assert.True(xml.StoreRemindTaskNotiLog(id, day.AddHours(20)));
            Assert.True(Logged(id, day, true));
        }
    }
}
