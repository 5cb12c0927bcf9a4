/*
 * Tests of the read side of TaskMgntXML and TaskMgnt on fixed data. The data are the sample
 * wedding from WeddingData, whose calendar runs from July 2030 to June 2031, and, in two tests, a
 * second event with no top event date. Most tests parse the returned JSON and reduce it with the
 * helpers below to short strings. Names are joined by commas, groups read as "Period: names", and
 * counts as all/pending/done. Each assertion thus pins both content and order. The expected values
 * carry the grouping rules: months before the wedding, two-month calendar periods, the week of the
 * wedding, and after the honeymoon.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.Json;
using Xunit;

namespace TaskMaster.Tests
{
    /// <summary>
    /// The JSON lists, the dashboard and the event lookups, on the sample wedding (WeddingData)
    /// and a second event without a top event date.
    /// </summary>
    public class TaskListTests
    {
        private static readonly DateTime NoDate = WeddingData.NoDate;
        private static readonly DateTime Wedding = WeddingData.Wedding;

        private readonly TaskMgntXML xml = new TaskMgntXML();
        private readonly TaskMgnt mgnt = new TaskMgnt();
        private readonly int eventId;
        private readonly (int UserId, int MemberId) host, guest;

        public TaskListTests()
        {
            // Each test instance takes its event and its host and guest members from a new
            // WeddingData.
            WeddingData data = new WeddingData();
            eventId = data.EventId;
            host = data.Host;
            guest = data.Guest;
        }

        private static JsonElement Parse(string json)
        {
            return JsonDocument.Parse(json).RootElement;
        }

        private static string Names(JsonElement tasks)
        {
            // Names keep the order of the JSON array, so a comparison also checks the sort order.
            return string.Join(",", tasks.EnumerateArray().Select(t => t.GetProperty("TaskName").GetString()));
        }

        /// <summary>Each group as "PeriodName: task,task".</summary>
        private static string[] Groups(JsonElement groups)
        {
            return groups.EnumerateArray().Select(g => g.GetProperty("PeriodName").GetString() + ": " + Names(g.GetProperty("Task"))).ToArray();
        }

        private static string Counts(JsonElement root)
        {
            // For example, "9/7/2" means 9 tasks in all, 7 pending and 2 completed.
            return root.GetProperty("AllTaskCount").GetString() + "/" + root.GetProperty("PenddingTask").GetString() + "/" +
                   root.GetProperty("CompletedTask").GetString();
        }

        [Fact]
        public void GetGuestLike_finds_members_by_part_of_their_name()
        {
            // "ary g" matches across the first and last name and ignores case, so it finds Gary
            // Guest.
            Assert.Equal("{\"Guests\":[{\"GuestId\":\"" + guest.MemberId + "\",\"GuestName\":\"Gary Guest\"}]}", xml.GetGuestLike("ary g", eventId));
            Assert.Equal("{\"Guests\":[]}", xml.GetGuestLike("Nobody", eventId));
        }

        [Fact]
        public void Two_month_views_list_each_months_tasks_with_their_red_flag()
        {
            // The arguments are first month, second month, first year and second year. Month1 is
            // August 2030 and Month2 is January 2031. The member view asks for March 2020 twice
            // and checks only Month1.
            JsonElement all = Parse(xml.GetTaskDetails(8, 1, 2030, 2031, eventId, 2, "", 0, 1));
            JsonElement mine = Parse(xml.GetTaskDetailsUser(3, 3, 2020, 2020, eventId, 2, guest.MemberId));

            Assert.Equal("Book venue,Dress fitting", Names(all.GetProperty("Month1")));
            Assert.Equal("Send invites", Names(all.GetProperty("Month2")));
            // TaskDate reads as dd-MMM. RedFlag is 0 for Book venue, while the member's Old
            // deposit of 1 March 2020 carries RedFlag 1.
            Assert.Equal("10-Aug|0", string.Join("", all.GetProperty("Month1")[0].GetProperty("TaskDate").GetString(), "|",
                                                  all.GetProperty("Month1")[0].GetProperty("RedFlag").GetString()));
            JsonElement overdue = Assert.Single(mine.GetProperty("Month1").EnumerateArray());
            Assert.Equal("Old deposit 01-Mar 1", overdue.GetProperty("TaskName").GetString() + " " + overdue.GetProperty("TaskDate").GetString() +
                                                 " " + overdue.GetProperty("RedFlag").GetString());
        }

        [Fact]
        public void Wedding_year_lists_group_the_twelve_months_and_count_the_tasks()
        {
            JsonElement monthly = Parse(xml.GetMonthlyTaskDetails(eventId, 2, "", 0, 1, host.MemberId));
            JsonElement monthlyNew = Parse(xml.GetMonthlyTaskDetailsNew(eventId, 2, "", 0, 1, host.MemberId));
            JsonElement user = Parse(xml.GetMonthlyTaskDetailsUser(eventId, 2, "", guest.MemberId));
            JsonElement userNew = Parse(xml.GetMonthlyTaskDetailsUserNew(eventId, 0, "", guest.MemberId, 0, 1));

            // Only months that have tasks appear, in wedding-year order. June holds Thank-you
            // cards here but not in the New variant below.
            Assert.Equal(new[] { "August: Book venue,Dress fitting", "January: Send invites", "June: Final fitting,Thank-you cards" },
                         Groups(monthly.GetProperty("TaskDetails")));
            Assert.Equal("9/7/2", Counts(monthly));
            // In the same August group, Dress fitting has an empty AssignTo while Book venue names
            // Gary Guest.
            Assert.Equal("", monthly.GetProperty("TaskDetails")[0].GetProperty("Task")[1].GetProperty("AssignTo").GetString());
            Assert.Equal("Gary Guest", monthly.GetProperty("TaskDetails")[0].GetProperty("Task")[0].GetProperty("AssignTo").GetString());
            Assert.Equal(new[] { "August: Book venue,Dress fitting", "January: Send invites", "June: Final fitting" },
                         Groups(monthlyNew.GetProperty("TaskDetails")));
            // PeriodValue is month|year of the group.
            Assert.Equal("8|2030", monthlyNew.GetProperty("TaskDetails")[0].GetProperty("PeriodValue").GetString());
            // Empty groups are filtered out before comparing, so months without tasks in this view
            // do not affect the check.
            Assert.Equal(new[] { "August: Book venue", "January: Send invites", "June: Final fitting" },
                         Groups(user.GetProperty("TaskDetails")).Where(g => !g.EndsWith(": ")));
            // The guest has 6 tasks, all pending.
            Assert.Equal("6/6/0", Counts(user));
            Assert.Equal(new[] { "August: Book venue", "January: Send invites", "June: Final fitting" }, Groups(userNew.GetProperty("TaskDetails")));
            foreach (JsonElement view in new[] { monthlyNew, userNew })
            {
                // PeriodDate is the first day of the group's month, as dd/MM/yyyy.
                Assert.Equal(new[] { "01/08/2030", "01/01/2031", "01/06/2031" },
                             view.GetProperty("TaskDetails").EnumerateArray().Select(g => g.GetProperty("PeriodDate").GetString()));
            }
        }

        [Fact]
        public void CreateCalender_gives_the_six_two_month_periods_of_the_wedding_year()
        {
            JsonElement periods = Parse(xml.CreateCalender(eventId)).GetProperty("Calender");

            // Each PeriodValue is startMonth|year-endMonth|year. The six periods step two months
            // at a time from Jul-Aug 2030 to May-Jun 2031.
            Assert.Equal(new[] { "Jul-Aug 7|2030-8|2030", "Sep-Oct 9|2030-10|2030", "Nov-Dec 11|2030-12|2030",
                                 "Jan-Feb 1|2031-2|2031", "Mar-Apr 3|2031-4|2031", "May-Jun 5|2031-6|2031" },
                         periods.EnumerateArray().Select(p => p.GetProperty("PeriodName").GetString() + " " + p.GetProperty("PeriodValue").GetString()));
        }

        [Fact]
        public void Range_undated_and_member_lists_apply_status_and_search()
        {
            // The third argument is the status: 2 returns all tasks, 1 only done and 0 only
            // pending. Dress fitting, which is in August, is missing from the status 0 range. Pick
            // florist is the only undated task returned with status 1.
            JsonElement range = Parse(xml.GetTaskDetailsRange(new DateTime(2030, 8, 1), new DateTime(2031, 1, 31), eventId, 0, "", 0, 1, host.MemberId));
            JsonElement search = Parse(xml.GetTaskDetailsRange(new DateTime(2030, 8, 1), new DateTime(2031, 1, 31), eventId, 2, "VENUE", 0, 1, host.MemberId));
            JsonElement undated = Parse(xml.GetTaskWithoutDate(eventId, 2));
            JsonElement undatedDone = Parse(xml.GetTaskWithoutDate(eventId, 1));
            JsonElement own = Parse(xml.GetUserTask(guest.MemberId, eventId, 0));

            // The whole range comes back as one group, named August. It holds both Book venue
            // (August) and Send invites (January).
            Assert.Equal(new[] { "August: Book venue,Send invites" }, Groups(range.GetProperty("TaskDetails")));
            // The search "VENUE" matches "Book venue", so case is ignored.
            Assert.Equal(new[] { "August: Book venue" }, Groups(search.GetProperty("TaskDetails")));
            Assert.Equal("Undated own,Choose music,Pick florist", string.Join(",", undated.GetProperty("TaskDetails").EnumerateArray().Select(g => Names(g.GetProperty("Task")))));
            // An undated task never carries RedFlag 1.
            Assert.DoesNotContain("\"RedFlag\":\"1\"", undated.GetRawText());
            Assert.Equal("Pick florist", string.Join(",", undatedDone.GetProperty("TaskDetails").EnumerateArray().Select(g => Names(g.GetProperty("Task")))));
            // Undated tasks come first, then dated ones by date: Old deposit in 2020, Book venue
            // in August 2030, Send invites in January 2031 and Final fitting in June 2031.
            Assert.Equal("Undated own,Choose music,Old deposit,Book venue,Send invites,Final fitting", Names(own.GetProperty("Tasks")));
        }

        [Fact]
        public void GetTaskFilterAllData_groups_by_month_wedding_week_and_honeymoon_around_the_top_event_date()
        {
            JsonElement all = Parse(xml.GetTaskFilterAllData(NoDate, NoDate, 2, 0, 1, host.UserId, eventId, 1, 0, ""));
            // This call passes the guest's user id, not the member id. Its 2030 to 2031 range
            // drops Old deposit.
            JsonElement own = Parse(xml.GetTaskFilterAllData(new DateTime(2030, 1, 1), new DateTime(2031, 12, 31), 2, 0, 1, guest.UserId, eventId, 4, 0, ""));

            // FilterFlag is "1" for an event that has a top event date.
            Assert.Equal("1", all.GetProperty("FilterFlag").GetString());
            // Months before the wedding are named with their year. Final fitting falls in "Week of
            // the wedding" and Thank-you cards in "After the honeymoon". Undated tasks are in no
            // group here.
            Assert.Equal(new[] { "March 2020: Old deposit", "August 2030: Book venue,Dress fitting", "January 2031: Send invites",
                                 "Week of the wedding: Final fitting", "After the honeymoon: Thank-you cards" },
                         Groups(all.GetProperty("TaskDetails")));
            // The counts still cover all nine tasks, including the undated ones left out of the
            // groups.
            Assert.Equal("9/7/2", Counts(all));
            JsonElement venue = all.GetProperty("Tasks").EnumerateArray().Single(t => t.GetProperty("TaskName").GetString() == "Book venue");
            // Book venue carries its time 18:45, its month|year 8|2030 and RedFlag 0.
            Assert.Equal("18:45 8|2030 0", venue.GetProperty("TaskTime").GetString() + " " + venue.GetProperty("PeriodValue").GetString() +
                                           " " + venue.GetProperty("RedFlag").GetString());
            Assert.Equal(new[] { "August 2030: Book venue", "January 2031: Send invites", "Week of the wedding: Final fitting" },
                         Groups(own.GetProperty("TaskDetails")));
            Assert.Equal("6/6/0", Counts(own));
            // The first task of the guest's own list shows an empty AssignTo.
            Assert.Equal("", own.GetProperty("Tasks")[0].GetProperty("AssignTo").GetString());
        }

        [Fact]
        public void GetTaskFilterAllData_without_a_top_event_date_groups_dated_undated_and_template_groups()
        {
            int other = TestDb.Event("No date yet");
            var member = TestDb.Member(other, "Nia", "Planner", "host", 0);
            TestDb.Task(other, "Cake tasting", new DateTime(2030, 5, 1), member.MemberId);
            TestDb.Task(other, "Cake topper", new DateTime(2030, 5, 3), member.MemberId);
            TestDb.Task(other, "Guest list", NoDate, member.MemberId);
            TestDb.Task(other, "Choose music", NoDate, member.MemberId, defaultEntry: 0, agoGroup: "Couple's month", daysBefore: 30);
            TestDb.Task(other, "Pick florist", NoDate, member.MemberId, defaultEntry: 0, agoGroup: "Six months out", daysBefore: 180);

            string undatedJson = xml.GetTaskFilterAllData(NoDate, NoDate, 2, 0, 1, member.UserId, other, 1, 1, "");
            // Checked before parsing, so a failure shows ErrorLog rather than a JSON parse error.
            Assert.False(xml.ErrorFlag, xml.ErrorLog);
            JsonElement undated = Parse(undatedJson);
            JsonElement dated = Parse(xml.GetTaskFilterAllData(new DateTime(2030, 5, 1), new DateTime(2030, 5, 31), 2, 1, 2, member.UserId, other, 1, 0, "cake"));

            // FilterFlag is "0" when the event has no top event date.
            Assert.Equal("0", undated.GetProperty("FilterFlag").GetString());
            // Groups have empty names. The member's own undated task comes first, then the
            // template tasks, Pick florist (180 days before) ahead of Choose music (30 days
            // before).
            Assert.Equal(new[] { ": Guest list", ": Pick florist", ": Choose music" }, Groups(undated.GetProperty("TaskDetails")));
            // The count of 5 includes the two dated cake tasks, which are not among these groups.
            Assert.Equal("5/5/0", Counts(undated));
            Assert.DoesNotContain("\"RedFlag\":\"1\"", undatedJson);
            // Of the two May cake tasks, only Cake topper is returned with these arguments. Its
            // group is named "Tasks With Date".
            Assert.Equal(new[] { "Tasks With Date: Cake topper" }, Groups(dated.GetProperty("TaskDetails")));
        }

        [Fact]
        public void Dashboards_show_at_most_five_pending_tasks_of_the_member()
        {
            var planner = TestDb.Member(eventId, "Pia", "Planner");
            TestDb.Task(eventId, "Default undated 2", NoDate, planner.MemberId, defaultEntry: 0);
            TestDb.Task(eventId, "Default dated 2", new DateTime(2031, 3, 2), planner.MemberId, defaultEntry: 0);
            TestDb.Task(eventId, "Default undated 1", NoDate, planner.MemberId, defaultEntry: 0);
            TestDb.Task(eventId, "Default dated 1", new DateTime(2031, 3, 1), planner.MemberId, defaultEntry: 0);
            TestDb.Task(eventId, "Own undated", NoDate, planner.MemberId);
            TestDb.Task(eventId, "Own dated", new DateTime(2031, 4, 1), planner.MemberId);
            TestDb.Task(eventId, "Own done", new DateTime(2030, 12, 1), planner.MemberId, isDone: 1);
            for (int i = 1; i <= 6; i++)
            {
                TestDb.Task(eventId, "Busy " + i, new DateTime(2030, 9, i), host.MemberId);
            }

            JsonElement mix = Parse(xml.GetTop5PenddingTaskMix(eventId, planner.UserId));
            JsonElement top = Parse(xml.GetTop5PenddingTask(eventId, guest.MemberId));
            JsonElement busy = Parse(xml.GetTop5PenddingTask(eventId, host.MemberId));
            JsonElement noDate = Parse(xml.GetTop5PenddingTaskNoDate(eventId, guest.MemberId));

            // Own tasks come before template tasks (defaultEntry 0), and within each, dated before
            // undated. The dated ones are sorted by date and done tasks are left out. Default
            // undated 1 is cut by the limit of five.
            Assert.Equal("Own dated,Own undated,Default dated 1,Default dated 2,Default undated 2", Names(mix.GetProperty("Tasks")));
            // The date is written as day with ordinal suffix and short month, padded with a space
            // on each side: 1 April becomes " 1st Apr ".
            Assert.Equal(" 1st Apr ", mix.GetProperty("Tasks")[0].GetProperty("NewTaskDate").GetString());
            // Undated tasks and Old deposit, dated 2020, are not among the guest's top tasks.
            Assert.Equal("Book venue,Send invites,Final fitting", Names(top.GetProperty("Tasks")));
            // Six pending tasks on 1 to 6 September 2030 give the first five by date.
            Assert.Equal("Busy 1,Busy 2,Busy 3,Busy 4,Busy 5", Names(busy.GetProperty("Tasks")));
            // Only the guest's pending undated tasks appear, so the done Pick florist is left out.
            Assert.Equal("Undated own,Choose music", Names(noDate.GetProperty("Tasks")));
        }

        [Fact]
        public void Event_lookups_through_TaskMgnt()
        {
            int other = TestDb.Event("No date yet");

            Assert.Equal(Wedding, mgnt.GetWeddingDate(eventId));
            // An event with no top event date returns NoDate, 1 January 1900.
            Assert.Equal(NoDate, mgnt.GetTopEventDate(other));
            Assert.Equal("Lena and Max", mgnt.GetEventName(eventId));
            DataRow hostRow = Assert.Single(mgnt.GetEventHost(eventId).Rows.Cast<DataRow>());
            Assert.Equal(host.UserId + " Lena Host", hostRow["UserId"] + " " + hostRow["UserName"]);
            DataRow userRow = Assert.Single(mgnt.GetEventUserName(guest.MemberId, eventId).Rows.Cast<DataRow>());
            Assert.Equal(guest.UserId + " Gary Guest", userRow["UserId"] + " " + userRow["FirstName"] + " " + userRow["LastName"]);
            DataRow typeRow = Assert.Single(mgnt.GetGuestIdAndType(guest.MemberId).Rows.Cast<DataRow>());
            // GuestId here is the member's user id, and GuestType is 1 for the guest.
            Assert.Equal(guest.UserId + " 1", typeRow["GuestId"] + " " + typeRow["GuestType"]);
            DataRow range = Assert.Single(mgnt.GetTaskFromToDate(eventId).Rows.Cast<DataRow>());
            // FromDate is Old deposit's date, the earliest of the wedding's tasks.
            Assert.Equal(new DateTime(2020, 3, 1), range["FromDate"]);
            Assert.Equal(new DateTime(2031, 6, 20), range["ToDate"]);
            // Nine rows for the whole event and six for the guest, matching the counts checked
            // above.
            Assert.Equal(9, mgnt.GetAllTaskDetails(eventId).Rows.Count);
            Assert.Equal(6, mgnt.GetAllTaskDetailsUser(eventId, guest.MemberId).Rows.Count);
        }
    }
}
