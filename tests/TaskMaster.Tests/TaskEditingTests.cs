/*
 * Tests of adding, showing, marking done and deleting tasks through TaskMgntXML. xUnit builds a
 * new instance for each test, so each test gets a fresh event with a host member. Results are
 * checked both in the returned JSON and by reading the tasks table directly. Notification tests
 * give each member a unique token and check which gateway lines carry it.
 */
using System;
using System.Data;
using Xunit;

namespace TaskMaster.Tests
{
    /// <summary>Adding, showing, marking done and deleting tasks through TaskMgntXML.</summary>
    public class TaskEditingTests
    {
        private static readonly DateTime NoDate = WeddingData.NoDate;
        /// <summary>
        /// The exact JSON a successful write returns: Success "1" with an empty Data string.
        /// </summary>
        private const string Ok = "{\"Success\":\"1\",\"Data\":\"\"}";

        private readonly TaskMgntXML xml = new TaskMgntXML();
        /// <summary>
        /// Field initializers run once per test instance, so no test sees another test's tasks.
        /// </summary>
        private readonly int eventId = TestDb.Event("Anna and Ben", new DateTime(2027, 6, 12), NoDate);
        private readonly (int UserId, int MemberId) host;

        public TaskEditingTests()
        {
            PushGateway.Use();
            host = TestDb.Member(eventId, "Anna", "Host", "host", 0, 0);
        }

        [Fact]
        public void StoreTaskMgnt_stores_the_task_and_GetTaskMgntId_finds_it()
        {
            var guest = TestDb.Member(eventId, "Carl", "Guest", taskNoti: 0);
            DateTime date = new DateTime(2027, 3, 4);

            // The arguments after the event id are the remind time, the task time and the remind
            // date. The query below keeps the task date with the task time 18:45, only 09:30 from
            // the remind time, and the remind date. A task stored this way has Default_Entry 1.
            string result = xml.StoreTaskMgnt("Book the band", 2, date, 5, "jazz", guest.MemberId, 0, host.UserId, eventId,
                                              new DateTime(2027, 3, 1, 9, 30, 0), new DateTime(2027, 3, 4, 18, 45, 0), new DateTime(2027, 3, 1));

            Assert.Equal(Ok, result);
            Assert.False(xml.ErrorFlag);
            // The lookup finds the stored task even though the current time is passed in one of
            // its date positions.
            int id = new TaskMgnt().GetTaskMgntId("Book the band", 2, date, 5, "jazz", guest.MemberId, 0, host.UserId, DateTime.Now, eventId);
            Assert.Equal(TestDb.TaskId(eventId, "Book the band"), id);
            Assert.Equal("2027-03-04 18:45 09:30 2027-03-01 1",
                         TestDb.Scalar("SELECT to_char(Task_Time, 'YYYY-MM-DD HH24:MI') || ' ' || to_char(Remind_Me, 'HH24:MI') || ' ' || " +
                                       "to_char(Remind_Date, 'YYYY-MM-DD') || ' ' || Default_Entry FROM tasks WHERE Id = $1", (long)id));
        }

        [Fact]
        public void StoreTaskMgnt_assigned_to_yourself_stores_your_member_id()
        {
            // The assignee argument is the creating user's own user id, but the stored
            // Assign_To_Id is that user's member id for the event.
            xml.StoreTaskMgnt("Choose rings", 1, NoDate, 3, "", host.UserId, 0, host.UserId, eventId, NoDate, NoDate, NoDate);

            Assert.Equal((long)host.MemberId, TestDb.Scalar("SELECT Assign_To_Id FROM tasks WHERE Event_Id = $1", (long)eventId));
        }

        [Fact]
        public void StoreTaskMgnt_refuses_a_time_without_its_date()
        {
            // A task time without a task date, and a remind time without a remind date, are each
            // refused with a message. Neither call stores a row, so the lookup below returns 0.
            string noTaskDate = xml.StoreTaskMgnt("Cake", 1, NoDate, 2, "", host.UserId, 0, host.UserId, eventId,
                                                  NoDate, new DateTime(2027, 1, 1, 10, 0, 0), NoDate);
            string noRemindDate = xml.StoreTaskMgnt("Cake", 1, new DateTime(2027, 1, 1), 2, "", host.UserId, 0, host.UserId, eventId,
                                                    new DateTime(2027, 1, 1, 8, 0, 0), NoDate, NoDate);

            Assert.Equal("{\"Success\":\"0\",\"Data\":\"Please Enter Task Date to Store Task Time\"}", noTaskDate);
            Assert.Equal("{\"Success\":\"0\",\"Data\":\"Please Enter Remind Date to Store Remind Time\"}", noRemindDate);
            Assert.Equal(0, TestDb.TaskId(eventId, "Cake"));
        }

        [Fact]
        public void StoreTaskMgnt_pushes_to_an_assignee_who_wants_task_notifications()
        {
            string token = "tok-" + Guid.NewGuid().ToString("N");
            var guest = TestDb.Member(eventId, "Dora", "Guest", token: token);

            // The expected message is built from the creator's first and last name and the event
            // name.
            Assert.Equal(Ok, xml.StoreTaskMgnt("Flowers", 1, NoDate, 6, "", guest.MemberId, 0, host.UserId, eventId, NoDate, NoDate, NoDate));

            // Exactly one gateway line carries this token, so one store sends one push.
            string line = Assert.Single(PushGateway.For(token));
            Assert.Contains("type=Task", line);
            Assert.Contains("Task Alert!. Anna Host has assigned a task to you for the Anna and Ben event.", line);
            // The payload holds the assignee's member id as a string value.
            Assert.Contains("\"UserEventsId\":\"" + guest.MemberId + "\"", line);
        }

        [Fact]
        public void StoreTaskMgnt_pushes_nothing_with_notifications_off_or_to_yourself()
        {
            string offToken = "tok-" + Guid.NewGuid().ToString("N");
            string selfToken = "tok-" + Guid.NewGuid().ToString("N");
            var quiet = TestDb.Member(eventId, "Eve", "Quiet", taskNoti: 0, token: offToken);
            var self = TestDb.Member(eventId, "Finn", "Self", token: selfToken);

            Assert.Equal(Ok, xml.StoreTaskMgnt("Seating", 1, NoDate, 8, "", quiet.MemberId, 0, host.UserId, eventId, NoDate, NoDate, NoDate));
            Assert.Equal(Ok, xml.StoreTaskMgnt("Shoes", 1, NoDate, 3, "", self.UserId, 0, self.UserId, eventId, NoDate, NoDate, NoDate));

            // No line carries either token: the assignee with task notifications off gets nothing,
            // and neither does a user who assigned the task to themselves.
            Assert.Empty(PushGateway.For(offToken, 500));
            Assert.Empty(PushGateway.For(selfToken, 500));
        }

        [Fact]
        public void GetTaskdetailsByID_shows_the_category_and_assignee()
        {
            var guest = TestDb.Member(eventId, "Gil", "Guest", taskNoti: 0);
            xml.StoreTaskMgnt("Photographer", 3, new DateTime(2027, 5, 2), 4, "two shooters", guest.MemberId, 0, host.UserId, eventId,
                              NoDate, new DateTime(2027, 5, 2, 14, 0, 0), NoDate);
            int id = TestDb.TaskId(eventId, "Photographer");

            // Expected format: dates as dd/MM/yyyy (2 May 2027 becomes 02/05/2027) and times as
            // HH:mm. The unset remind time shows as 00:00 and the unset remind date as 01/01/1900.
            string result = xml.GetTaskdetailsByID(id, eventId);

            Assert.Equal("{\"Tasks\":[{\"TaskId\":\"" + id + "\",\"TaskName\":\"Photographer\",\"TaskPriority\":\"3\",\"TaskDate\":\"02/05/2027\"," +
                         "\"TaskCategoryId\":\"4\",\"CategoryName\":\"Photography\",\"Note\":\"two shooters\",\"AssignToId\":\"" + guest.MemberId + "\"," +
                         "\"AssignToName\":\"Gil Guest\",\"IsDone\":\"0\",\"TaskReminder\":\"00:00\",\"TaskTime\":\"14:00\",\"RemindDate\":\"01/01/1900\"}]}", result);
            // With another event's id the list is empty, so the lookup is limited to the given
            // event.
            Assert.Equal("{\"Tasks\":[]}", xml.GetTaskdetailsByID(id, TestDb.Event("Other")));
        }

        [Fact]
        public void GetCategoryMaster_lists_the_shipped_categories()
        {
            string result = xml.GetCategoryMaster();

            // Only the start of the list is pinned: category 1 is Venue and category 2 is
            // Catering.
            Assert.StartsWith("{\"Categorys\":[{\"CategoryId\":\"1\",\"CategoryName\":\"Venue\"},{\"CategoryId\":\"2\",\"CategoryName\":\"Catering\"}", result);
        }

        [Fact]
        public void UpdateIsDoneStatus_marks_a_task_of_that_event_only()
        {
            xml.StoreTaskMgnt("Menu", 1, NoDate, 2, "", host.UserId, 0, host.UserId, eventId, NoDate, NoDate, NoDate);
            int id = TestDb.TaskId(eventId, "Menu");

            // A wrong event id still returns Ok but leaves IsDone at 0, so a mismatch is never
            // reported as an error.
            Assert.Equal(Ok, xml.UpdateIsDoneStatus(id, 1, TestDb.Event("Other")));
            Assert.Equal(0, TestDb.Scalar("SELECT IsDone FROM tasks WHERE Id = $1", (long)id));
            Assert.Equal(Ok, xml.UpdateIsDoneStatus(id, 1, eventId));
            Assert.Equal(1, TestDb.Scalar("SELECT IsDone FROM tasks WHERE Id = $1", (long)id));
        }

        [Fact]
        public void DeleteTaskMgnt_and_DeleteBulkTaskMgnt_delete_tasks_of_that_event_only()
        {
            foreach (string name in new[] { "T1", "T2", "T3", "T4" })
            {
                xml.StoreTaskMgnt(name, 1, NoDate, 8, "", host.UserId, 0, host.UserId, eventId, NoDate, NoDate, NoDate);
            }
            int t1 = TestDb.TaskId(eventId, "T1"), t2 = TestDb.TaskId(eventId, "T2"), t3 = TestDb.TaskId(eventId, "T3");

            Assert.Equal(Ok, xml.DeleteTaskMgnt(t1, TestDb.Event("Other")));
            Assert.Equal(Ok, xml.DeleteTaskMgnt(t1, eventId));
            // The ids are joined with underscores, for example "12_13".
            Assert.Equal(Ok, xml.DeleteBulkTaskMgnt(t2 + "_" + t3, eventId));

            // Only T4 is left. The call with the other event's id deleted nothing and still
            // returned Ok.
            Assert.Equal(1L, TestDb.Scalar("SELECT count(*) FROM tasks WHERE Event_Id = $1", (long)eventId));
            Assert.NotEqual(0, TestDb.TaskId(eventId, "T4"));
        }

        [Fact]
        public void DeleteBulkTaskMgnt_reports_a_malformed_list()
        {
            // "12__x" holds an empty piece and a piece that is not a number. The method returns
            // Success 0, with its own name leading Data, and sets ErrorFlag instead of throwing.
            string result = xml.DeleteBulkTaskMgnt("12__x", eventId);

            Assert.StartsWith("{\"Success\":\"0\",\"Data\":\"DeleteBulkTaskMgnt :", result);
            Assert.True(xml.ErrorFlag);
        }
    }
}
