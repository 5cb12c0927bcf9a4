/*
 * Runs the XML file exports of TaskMgntXML over the shared WeddingData event, then reloads each
 * written file and checks its grouping, task order and counters. Each test instance gets its own
 * temporary folder, which Dispose deletes. The helpers Written, Names, Groups and Counts turn the
 * XML into short strings so that every assertion compares one flat value. The last test covers the
 * failure path, in which ErrorFlag and ErrorLog are set.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Xunit;

namespace TaskMaster.Tests
{
    /// <summary>The XML file exports, read back from the files they write.</summary>
    public class XmlExportTests : IDisposable
    {
        private static readonly DateTime NoDate = WeddingData.NoDate;

        private readonly TaskMgntXML xml = new TaskMgntXML();
        private readonly WeddingData data = new WeddingData();
        /// <summary>
        /// Created when the field is initialised, so every test instance writes into its own empty
        /// directory.
        /// </summary>
        private readonly string folder = Directory.CreateTempSubdirectory("taskmaster-xml").FullName;
        private readonly string file;

        public XmlExportTests()
        {
            file = Path.Combine(folder, "tasks.xml");
        }

        public void Dispose()
        {
            // Deleted recursively, because some exports may leave more than the single tasks.xml
            // behind.
            Directory.Delete(folder, true);
        }

        /// <summary>
        /// Passes ErrorLog as the failure message, so a false result shows why the export failed
        /// before the file is read.
        /// </summary>
        private XElement Written(bool result)
        {
            Assert.True(result, xml.ErrorLog);
            return XDocument.Load(file).Root;
        }

        /// <summary>
        /// The element name is a parameter because the top-five export wraps each task in "Tasks"
        /// rather than "Task".
        /// </summary>
        private static string Names(XElement parent, string taskElement = "Task")
        {
            return string.Join(",", parent.Elements(taskElement).Select(t => (string)t.Element("TaskName")));
        }

        /// <summary>Each group that has tasks, as "PeriodName PeriodValue: task,task".</summary>
        private static string[] Groups(XElement parent, string groupElement)
        {
            // Empty periods are dropped, so an export that writes twelve months yields only the
            // months holding tasks.
            return parent.Elements(groupElement).Where(g => g.Elements("Task").Any())
                         .Select(g => g.Element("PeriodName").Value + " " + g.Element("PeriodValue").Value + ": " + Names(g)).ToArray();
        }

        private static string Counts(XElement parent)
        {
            // Gives "all/pending/completed", for example 9/7/2 for the shared event.
            return parent.Element("AllTaskCount").Value + "/" + parent.Element("PenddingTask").Value + "/" + parent.Element("CompletedTask").Value;
        }

        [Fact]
        public void GetMonthlyTaskDetailsXML_writes_the_twelve_months_and_counts()
        {
            XElement root = Written(xml.GetMonthlyTaskDetailsXML(data.EventId, 2, "", file, 0, 1));

            Assert.Equal(12, root.Elements("TaskDetail").Count());
            Assert.Equal(new[] { "August 2030: Book venue,Dress fitting", "January 2031: Send invites", "June 2031: Final fitting,Thank-you cards" },
                         Groups(root, "TaskDetail"));
            // TStatus comes back as "2" here and as "0" in the next test, the same as the second
            // argument each one passes.
            Assert.Equal("9/7/2 2", Counts(root) + " " + root.Element("TStatus").Value);
        }

        [Fact]
        public void GetMonthlyTaskDetailsXMLNew_writes_the_months_with_the_Data_counts()
        {
            // Unlike the previous export, this one leaves Dress fitting out of August when called
            // with 0.
            XElement root = Written(xml.GetMonthlyTaskDetailsXMLNew(data.EventId, 0, "", file, 0, 1));

            Assert.Equal(new[] { "August 2030: Book venue", "January 2031: Send invites", "June 2031: Final fitting,Thank-you cards" },
                         Groups(root, "TaskDetail"));
            // This variant nests its counters under a Data element rather than the root.
            Assert.Equal("9/7/2", Counts(root.Element("Data")));
            Assert.Equal("0", root.Element("TStatus").Value);
        }

        [Fact]
        public void GetTaskDetailsRangeXML_writes_the_range_under_its_first_month()
        {
            XElement root = Written(xml.GetTaskDetailsRangeXML(new DateTime(2030, 8, 1), new DateTime(2031, 1, 31), data.EventId, 0, "", file, 0, 1));

            Assert.Equal("Book venue,Send invites", Names(root.Element("TaskDetail")));
            // The whole range is grouped under its first month, with "8|2030" as the period value,
            // and the counters still cover the whole event.
            Assert.Equal("August 8|2030 9/7/2", root.Element("PeriodName").Value + " " + root.Element("PeriodValue").Value + " " + Counts(root));
        }

        [Fact]
        public void GetTaskDetailsRangeXMLNew_writes_the_range_with_the_search_applied()
        {
            // The search "fitting" keeps two tasks, which land in the August 2030 group even
            // though Final fitting falls in June 2031.
            XElement root = Written(xml.GetTaskDetailsRangeXMLNew(new DateTime(2030, 8, 1), new DateTime(2031, 6, 30), data.EventId, 2, "fitting", file, 0, 1));

            XElement detail = Assert.Single(root.Elements("TaskDetail"));
            Assert.Equal("Dress fitting,Final fitting", Names(detail));
            Assert.Equal("August 2030 01/08/2030", detail.Element("PeriodName").Value + " " + detail.Element("PeriodValue").Value + " " +
                                                   detail.Element("PeriodDate").Value);
            // The counters ignore the search: still 9/7/2.
            Assert.Equal("9/7/2", Counts(root.Element("Data")));
        }

        [Fact]
        public void GetTaskWithoutDateXML_writes_the_undated_tasks()
        {
            XElement root = Written(xml.GetTaskWithoutDateXML(data.EventId, 2, file));

            Assert.Equal("Undated own,Choose music,Pick florist", Names(root.Element("TaskDetail")));
            Assert.Equal("Task Without Date 9/7/2", root.Element("PeriodName").Value + " " + Counts(root));
            // Undated tasks never carry a raised red flag.
            Assert.DoesNotContain(root.Descendants("RedFlag"), f => f.Value == "1");
        }

        [Fact]
        public void GetTop5PenddingTaskXML_writes_the_members_coming_tasks()
        {
            XElement root = Written(xml.GetTop5PenddingTaskXML(data.EventId, data.Guest.MemberId, file));

            Assert.Equal("Book venue,Send invites,Final fitting", Names(root, "Tasks"));
            // The dates in this export are written as day and short month, with no year.
            Assert.Equal("10-Aug", root.Element("Tasks").Element("TaskDate").Value);
        }

        [Fact]
        public void GetTop5PenddingTaskMixXML_fills_five_from_own_dated_then_own_undated_tasks()
        {
            XElement root = Written(xml.GetTop5PenddingTaskMixXML(data.EventId, data.Guest.MemberId, file));

            // The past task Old deposit comes first, then the coming dated tasks, and the fifth
            // place is filled with an undated task of the member's own.
            Assert.Equal("Old deposit,Book venue,Send invites,Final fitting,Undated own", Names(root));
            XElement venue = root.Elements("Task").ElementAt(1);
            // The year and the time are separate elements here, next to the "10 Aug" date.
            Assert.Equal("10 Aug 2030 18:45 Gary Guest", venue.Element("TaskDate").Value + " " + venue.Element("Year").Value + " " +
                                                        venue.Element("TaskTime").Value + " " + venue.Element("AssignToName").Value);
        }

        [Fact]
        public void GetTaskFilterAllDataXML_writes_the_month_groups_counts_and_user()
        {
            XElement root = Written(xml.GetTaskFilterAllDataXML(NoDate, NoDate, 2, 0, 1, data.Host.MemberId, data.EventId, 1, 0, file, ""));

            Assert.Equal(new[] { "March 2020 2020: Old deposit", "August 2030 2030: Book venue,Dress fitting", "January 2031 2031: Send invites",
                                 "June 2031 2031: Final fitting,Thank-you cards" },
                         Groups(root.Element("TaskDetails"), "TaskMonth"));
            Assert.Equal("9/7/2 1", Counts(root.Element("Detail")) + " " + root.Element("Detail").Element("FilterFlag").Value);
            // Identifies the member the export was run for, not the event as a whole.
            Assert.Equal(data.Host.UserId + " Lena Host", root.Element("UserDetail").Element("UserId").Value + " " +
                                                         root.Element("UserDetail").Element("UserName").Value);
            XElement undated = Written(xml.GetTaskFilterAllDataXML(NoDate, NoDate, 2, 0, 1, data.Host.MemberId, data.EventId, 1, 1, file, ""));
            Assert.Equal("Undated own,Choose music,Pick florist", string.Join(",", undated.Descendants("TaskName").Select(n => n.Value)));
            Assert.DoesNotContain(undated.Descendants("RedFlag"), f => f.Value == "1");
        }

        [Fact]
        public void GetTaskFilterAllDataXMLold_writes_only_the_members_tasks_for_role_4()
        {
            // With role 4 and the guest member, only the guest's tasks are kept, so Dress fitting
            // and Thank-you cards drop out.
            XElement root = Written(xml.GetTaskFilterAllDataXMLold(new DateTime(2030, 1, 1), new DateTime(2031, 12, 31), 2, 0, 1, data.Guest.MemberId,
                                                                   data.EventId, 4, 0, file, ""));

            Assert.Equal(new[] { "August 2030 2030: Book venue", "January 2031 2031: Send invites", "June 2031 2031: Final fitting" },
                         Groups(root.Element("TaskDetails"), "TaskMonth"));
            Assert.Equal("9/7/2 4", Counts(root.Element("Detail")) + " " + root.Element("RoleId").Value);
            XElement undated = Written(xml.GetTaskFilterAllDataXMLold(NoDate, NoDate, 2, 0, 1, data.Guest.MemberId, data.EventId, 4, 1, file, ""));
            // In the undated list for role 4, Pick florist is missing where the role-1 call in the
            // previous test included it.
            Assert.Equal("Undated own,Choose music", string.Join(",", undated.Descendants("TaskName").Select(n => n.Value)));
            Assert.DoesNotContain(undated.Descendants("RedFlag"), f => f.Value == "1");
        }

        [Fact]
        public void An_export_to_an_unwritable_path_fails_and_writes_nothing()
        {
            // The "missing" subfolder is never created, so writing the file fails.
            string path = Path.Combine(folder, "missing", "tasks.xml");

            Assert.False(xml.GetTop5PenddingTaskXML(data.EventId, data.Guest.MemberId, path));

            Assert.True(xml.ErrorFlag);
            // ErrorLog begins with the name of the export that failed, followed by " :".
            Assert.StartsWith("GetTop5PenddingTaskXML :", xml.ErrorLog);
            Assert.False(File.Exists(path));
        }
    }
}
