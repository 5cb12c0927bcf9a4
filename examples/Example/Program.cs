// How a caller uses TaskMaster, on the sample event of examples/sample-event.sql: add a task for a
// guest, list the tasks, mark one done and show the dashboard. Run it with examples/run.sh (see
// the README), which also starts the database and the push gateway stand-in.
using System;
using System.Text.Json;
using TaskMaster;

public static class Program
{
    public static void Main()
    {
        const int EventId = 1, HostUserId = 1000, GuestMemberId = 500001;
        DateTime none = new DateTime(1900, 1, 1);
        TaskMgntXML tasks = new TaskMgntXML();

        Show(tasks, "GetGuestLike", tasks.GetGuestLike("Ravi", EventId));
        Show(tasks, "StoreTaskMgnt (for Ravi)", tasks.StoreTaskMgnt("Book the photographer", 2, new DateTime(2027, 5, 10), 4, "two shooters",
                                                                    GuestMemberId, 0, HostUserId, EventId, none, none, none));
        Show(tasks, "StoreTaskMgnt (for Maya)", tasks.StoreTaskMgnt("Choose the menu", 1, new DateTime(2027, 6, 1), 2, "",
                                                                    HostUserId, 0, HostUserId, EventId, none, none, none));

        string list = tasks.GetTaskFilterAllData(none, none, 2, 0, 1, HostUserId, EventId, 1, 0, "");
        Show(tasks, "GetTaskFilterAllData", list);

        int firstTaskId = int.Parse(JsonDocument.Parse(list).RootElement.GetProperty("Tasks")[0].GetProperty("TaskId").GetString());
        Show(tasks, "UpdateIsDoneStatus", tasks.UpdateIsDoneStatus(firstTaskId, 1, EventId));
        Show(tasks, "GetTop5PenddingTaskMix", tasks.GetTop5PenddingTaskMix(EventId, HostUserId));
    }

    private static void Show(TaskMgntXML tasks, string call, string json)
    {
        Console.WriteLine(call + ": " + json);
        if (tasks.ErrorFlag)
        {
            Console.WriteLine("  error: " + tasks.ErrorLog);
        }
    }
}
