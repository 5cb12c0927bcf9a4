/*
 * Seeds the PostgreSQL database named by TASKMASTER_DB with events, members, device tokens and
 * tasks for tests, and runs one push gateway process per test run whose printed lines tests can
 * read back. TestDb.Scalar opens a fresh connection per statement, binds values as positional
 * parameters and returns the first column; the other TestDb helpers build on it and return new row
 * ids. WeddingData seeds its own event in each instance. PushGateway starts the gateway on the
 * first Use and only then sets TASKMASTER_PUSH_URL, so Use must come before any code reads that
 * setting.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Npgsql;

namespace TaskMaster.Tests
{
    /// <summary>
    /// Sample data written straight into the database that scripts/with-db.sh started
    /// (TASKMASTER_DB). Every test makes its own event, so tests do not see each other's rows.
    /// </summary>
    public static class TestDb
    {
        public static object Scalar(string sql, params object[] values)
        {
            using (NpgsqlConnection conn = new NpgsqlConnection(Environment.GetEnvironmentVariable("TASKMASTER_DB")))
            {
                conn.Open();
                using (NpgsqlCommand cmd = new NpgsqlCommand(sql, conn))
                {
                    foreach (object value in values)
                    {
                        // Each value becomes an unnamed parameter matched to $1, $2, ... by its
                        // position in values, and its PostgreSQL type follows from its CLR type,
                        // which is why callers cast some ids to long so they go as bigint.
                        cmd.Parameters.Add(new NpgsqlParameter { Value = value });
                    }
                    // Gives the first column of the first row, so an INSERT ... RETURNING Id
                    // yields the new id; a statement that returns no rows gives null.
                    return cmd.ExecuteScalar();
                }
            }
        }

        public static int Event(string name, DateTime weddingDate, DateTime topEventDate)
        {
            return Convert.ToInt32(Scalar("INSERT INTO events (Event_Name, Wedding_Date, Top_Event_Date) VALUES ($1, $2, $3) RETURNING Id",
                                          name, weddingDate, topEventDate));
        }

        public static int Event(string name)
        {
            return Event(name, WeddingData.NoDate, WeddingData.NoDate);
        }

        /// <summary>Adds a user as a member of the event; returns the user id and the member id.</summary>
        public static (int UserId, int MemberId) Member(int eventId, string firstName, string lastName, string role = "guest",
                                                        int guestType = 1, int taskNoti = 1, string token = null)
        {
            int userId = Convert.ToInt32(Scalar("INSERT INTO users (FirstName, LastName) VALUES ($1, $2) RETURNING Id", firstName, lastName));
            int memberId = Convert.ToInt32(Scalar("INSERT INTO user_events (User_Id, Event_Id, Role, Guest_Type, Task_Noti) VALUES ($1, $2, $3, $4, $5) RETURNING Id",
                                                  (long)userId, (long)eventId, role, guestType, taskNoti));
            // A user_tokens row is written only when a token is given, so members created without
            // one have no device token.
            if (token != null)
            {
                Scalar("INSERT INTO user_tokens (User_Id, User_Token) VALUES ($1, $2)", (long)userId, token);
            }
            return (userId, memberId);
        }

        /// <summary>Adds a task; defaultEntry 0 makes it a task from a default template.</summary>
        public static int Task(int eventId, string name, DateTime taskDate, int memberId, int isDone = 0, int defaultEntry = 1,
                               string agoGroup = "", int daysBefore = 0)
        {
            // Task_Def_Id is 1 exactly when defaultEntry is 0: "Choose music" passes defaultEntry
            // 0, so it is stored with Default_Entry 0 and Task_Def_Id 1, while an own entry gets
            // Default_Entry 1 and Task_Def_Id 0.
            return Convert.ToInt32(Scalar("INSERT INTO tasks (Event_Id, Task_Name, Task_Date, Assign_To_Id, IsDone, Default_Entry, Task_Def_Id, Ago_Group, DaysBefore) " +
                                          "VALUES ($1, $2, $3, $4, $5, $6, $7, $8, $9) RETURNING Id",
                                          (long)eventId, name, taskDate, (long)memberId, isDone, defaultEntry, defaultEntry == 0 ? 1 : 0, agoGroup, daysBefore));
        }

        public static int TaskId(int eventId, string name)
        {
            // COALESCE turns a missing task into 0, and when several tasks share the name the
            // highest id wins.
            return Convert.ToInt32(Scalar("SELECT COALESCE(max(Id), 0) FROM tasks WHERE Event_Id = $1 AND Task_Name = $2", (long)eventId, name));
        }
    }

    /// <summary>
    /// A wedding on 15 June 2031 (also its top event date) with dated and undated tasks, own
    /// entries and default-template tasks, done and pending, across several months: 9 tasks, 7
    /// pending, 6 of them the guest's.
    /// </summary>
    public class WeddingData
    {
        public static readonly DateTime NoDate = new DateTime(1900, 1, 1);
        public static readonly DateTime Wedding = new DateTime(2031, 6, 15);

        /// <summary>
        /// Field initializers run before the constructor body, so EventId is already set when Host,
        /// Guest and the tasks use it.
        /// </summary>
        public readonly int EventId = TestDb.Event("Lena and Max", Wedding, Wedding);
        public readonly (int UserId, int MemberId) Host, Guest;

        public WeddingData()
        {
            // The host is added with guest type 0, while Guest keeps the default of 1.
            Host = TestDb.Member(EventId, "Lena", "Host", "host", 0);
            Guest = TestDb.Member(EventId, "Gary", "Guest");
            TestDb.Task(EventId, "Old deposit", new DateTime(2020, 3, 1), Guest.MemberId);
            int venue = TestDb.Task(EventId, "Book venue", new DateTime(2030, 8, 10), Guest.MemberId);
            // Only this task gets a time of day; the others keep whatever Task_Time the table
            // gives them.
            TestDb.Scalar("UPDATE tasks SET Task_Time = '2030-08-10 18:45' WHERE Id = $1", (long)venue);
            TestDb.Task(EventId, "Dress fitting", new DateTime(2030, 8, 20), Host.MemberId, isDone: 1, defaultEntry: 0);
            TestDb.Task(EventId, "Send invites", new DateTime(2031, 1, 5), Guest.MemberId);
            TestDb.Task(EventId, "Final fitting", new DateTime(2031, 6, 12), Guest.MemberId);
            TestDb.Task(EventId, "Thank-you cards", new DateTime(2031, 6, 20), Host.MemberId);
            TestDb.Task(EventId, "Undated own", NoDate, Guest.MemberId);
            TestDb.Task(EventId, "Choose music", NoDate, Guest.MemberId, defaultEntry: 0, agoGroup: "Couple's month", daysBefore: 30);
            TestDb.Task(EventId, "Pick florist", NoDate, Host.MemberId, isDone: 1, defaultEntry: 0, agoGroup: "Six months out", daysBefore: 180);
        }
    }

    /// <summary>
    /// One push gateway stand-in (stubs/PushServer) for the whole test run, started as its own
    /// process; TASKMASTER_PUSH_URL points at it and every line it prints is kept.
    /// </summary>
    public static class PushGateway
    {
        private static readonly ConcurrentQueue<string> lines = new ConcurrentQueue<string>();
        private static readonly Lazy<Process> server = new Lazy<Process>(Start);

        private static Process Start()
        {
            // Binding port 0 lets the system pick a free loopback port, which is read back and
            // released so the gateway can take it.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();

            string dll = Path.Combine(AppContext.BaseDirectory, "PushServer.dll");
            // The port goes as the gateway's first argument, and stdout is redirected so its lines
            // can be captured.
            Process process = new Process { StartInfo = new ProcessStartInfo("dotnet", "\"" + dll + "\" " + port) { RedirectStandardOutput = true } };
            // Data is null when the output stream ends, and that event is skipped.
            process.OutputDataReceived += (s, e) => { if (e.Data != null) lines.Enqueue(e.Data); };
            process.Start();
            process.BeginOutputReadLine();
            // Kills the gateway when the test process exits, so it does not outlive the run.
            AppDomain.CurrentDomain.ProcessExit += (s, e) => process.Kill();
            // Waits up to 20 seconds for the gateway's startup line; otherwise Start throws, and
            // Lazy keeps that exception for later Use calls.
            if (!SpinWait.SpinUntil(() => lines.Any(l => l.Contains("listening")), 20000))
            {
                throw new Exception("the push gateway stand-in did not start");
            }
            Environment.SetEnvironmentVariable("TASKMASTER_PUSH_URL", "http://127.0.0.1:" + port + "/");
            return process;
        }

        public static void Use()
        {
            // Reading Value runs Start only once, on the first call from any thread; later calls
            // return at once.
            _ = server.Value;
        }

        /// <summary>The lines printed for a device token, after waiting up to waitMs for one.</summary>
        public static string[] For(string token, int waitMs = 3000)
        {
            // The space after the token keeps "abc" from matching lines for "abcd"; the result is
            // whatever matched when the wait ends, possibly empty.
            SpinWait.SpinUntil(() => lines.Any(l => l.Contains("token=" + token + " ")), waitMs);
            return lines.Where(l => l.Contains("token=" + token + " ")).ToArray();
        }
    }
}
