/*
 * Builds an XML file of pending items for one event and user by reading rows from four ocTask
 * queries in a fixed order: GetTop5PenndingUserInputWithDate, GetTop5PenndingUserInputWODate,
 * GetTop5PenddingTaskWithDate and GetTop5PenddingTaskWODate. Each row becomes a Task element under
 * a single Tasks root, with the same eleven child elements whichever query supplied it. The
 * counter vNoOfDT is shared across all four stages: a later query runs only while fewer than five
 * Task elements have been written, and it stops adding as soon as the count reaches five. The
 * document is saved to disk only after every stage succeeds. Any failure is caught, recorded in
 * cErrorFlag and cErrorLog, and reported by returning false.
 */
using System;
using System.Data;
using System.Xml;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using Microsoft.SqlServer.Server;

namespace TaskMaster
{
    public partial class TaskMgntXML
    {
        #region Dashboard

        /// <summary>
        /// Returns true once the XML has been saved to vFilePath. Returns false if a query returns
        /// null, a row value cannot be converted, or the save fails; the reason is then in
        /// cErrorLog. vEventId and vUserId go unchanged to every ocTask query.
        /// </summary>
        public bool GetTop5PenddingTaskMixXML(int vEventId, int vUserId, string vFilePath)
        {
            try
            {
                ClearErrors();
                #region Create empty xml

                // The whole document is built in memory and written only at the end, so a failure
                // part way through never leaves a partly built file from this call.
                XmlDocument doc = new XmlDocument();
                XmlDeclaration xmldecl;
                // XmlDocument.Save(string) takes its output encoding from this declaration, so the
                // file is written as UTF-8.
                xmldecl = doc.CreateXmlDeclaration("1.0", "utf-8", null);

                doc.AppendChild(xmldecl);
                XmlElement root = doc.CreateElement("Tasks");
                doc.AppendChild(root);

                #endregion

                // The first result set is copied in full, with no check against the limit of five.
                // For example, if it has seven rows, seven Task elements are written and none of
                // the later queries run.
                DataTable dtTop5 = ocTask.GetTop5PenndingUserInputWithDate(vEventId, vUserId);
                // A null table is treated as a failure. The query's own ErrorLog text becomes the
                // exception message, and the catch block prefixes it with this method's name.
                if (dtTop5 == null) { throw new Exception(ocTask.ErrorLog); }

                // Counts the Task elements written so far. All three later stages read it to
                // decide whether to query at all and when to stop adding rows.
                int vNoOfDT = 0;

                if (dtTop5.Rows.Count > 0)
                {
                    foreach (DataRow drTop5 in dtTop5.Rows)
                    {
                        XmlElement xmlTask = doc.CreateElement("Task");
                        root.AppendChild(xmlTask);

                        XmlElement xmlTaskId = doc.CreateElement("TaskId");
                        // Convert.ToString turns a DBNull column into an empty string, so missing
                        // text or id values produce empty elements rather than errors.
                        xmlTaskId.InnerText = Convert.ToString(drTop5["TaskId"]);
                        xmlTask.AppendChild(xmlTaskId);

                        XmlElement xmlTaskName = doc.CreateElement("TaskName");
                        xmlTaskName.InnerText = Convert.ToString(drTop5["TaskName"]);
                        xmlTask.AppendChild(xmlTaskName);

                        XmlElement xmlTaskDate = doc.CreateElement("TaskDate");
                        // Convert.ToDateTime throws on a DBNull value, so a row with no TaskDate
                        // makes the whole call return false. "dd MMM" keeps only the day and
                        // abbreviated month name in the current culture: day 7 of the third month
                        // gives "07 Mar" under an English culture.
                        xmlTaskDate.InnerText = Convert.ToDateTime(drTop5["TaskDate"]).ToString("dd MMM");
                        xmlTask.AppendChild(xmlTaskDate);

                        XmlElement xmlIsDone = doc.CreateElement("IsDone");
                        xmlIsDone.InnerText = Convert.ToString(drTop5["IsDone"]);
                        xmlTask.AppendChild(xmlIsDone);

                        XmlElement xmlRemindMe = doc.CreateElement("RemindMe");
                        xmlRemindMe.InnerText = Convert.ToString(drTop5["RemindMe"]);
                        xmlTask.AppendChild(xmlRemindMe);

                        XmlElement xmlYear = doc.CreateElement("Year");
                        // The year is written in its own element because the TaskDate text above
                        // has dropped it.
                        xmlYear.InnerText = Convert.ToDateTime(drTop5["TaskDate"]).ToString("yyyy");
                        xmlTask.AppendChild(xmlYear);

                        XmlElement xmlRemindDate = doc.CreateElement("RemindDate");
                        // RemindDate is formatted the same way as TaskDate. A null reminder date
                        // throws here even when RemindMe indicates no reminder.
                        xmlRemindDate.InnerText = Convert.ToDateTime(drTop5["RemindDate"]).ToString("dd MMM");
                        xmlTask.AppendChild(xmlRemindDate);

                        XmlElement xmlRemindDateWithYear = doc.CreateElement("RemindDateWithYear");
                        // Despite its name, this element holds only the four-digit year of
                        // RemindDate, matching how Year pairs with TaskDate.
                        xmlRemindDateWithYear.InnerText = Convert.ToDateTime(drTop5["RemindDate"]).ToString("yyyy");
                        xmlTask.AppendChild(xmlRemindDateWithYear);

                        XmlElement xmlTaskTime = doc.CreateElement("TaskTime");
                        // TaskTime is copied as the column's string form, not reformatted, so its
                        // text depends on the column's type and the current culture.
                        xmlTaskTime.InnerText = Convert.ToString(drTop5["TaskTime"]);
                        xmlTask.AppendChild(xmlTaskTime);

                        XmlElement xmlAssignToId = doc.CreateElement("AssignToId");
                        xmlAssignToId.InnerText = Convert.ToString(drTop5["AssignToId"]);
                        xmlTask.AppendChild(xmlAssignToId);

                        XmlElement xmlAssignToName = doc.CreateElement("AssignToName");
                        xmlAssignToName.InnerText = Convert.ToString(drTop5["AssignToName"]);
                        xmlTask.AppendChild(xmlAssignToName);


                        // Incremented once per Task element. This keeps the counter equal to the
                        // number of children under root.
                        vNoOfDT = vNoOfDT + 1;
                    }
                }

                // Together with the inner "< 5" test, this block runs only when fewer than five
                // tasks exist. A count above five, which only the uncapped first stage can
                // produce, also skips it.
                if (vNoOfDT != 5)
                {
                    if (vNoOfDT < 5)
                    {
                        // Second source. It is queried only to fill the slots the first query left
                        // empty.
                        DataTable dtTop5Without = ocTask.GetTop5PenndingUserInputWODate(vEventId, vUserId);
                        if (dtTop5Without == null) { throw new Exception(ocTask.ErrorLog); }

                        if (dtTop5Without.Rows.Count > 0)
                        {
                            foreach (DataRow drTop5 in dtTop5Without.Rows)
                            {
                                // Checked before each row, so the loop adds just enough rows to
                                // reach five. For example, with two tasks already written and six
                                // rows returned, rows one to three are added and the fourth
                                // triggers the break.
                                if (vNoOfDT < 5)
                                {
                                    // The element layout below repeats the first stage exactly.
                                    // Any change to the child elements must be made in all four
                                    // stages to keep every Task element the same shape.
                                    XmlElement xmlTask = doc.CreateElement("Task");
                                    root.AppendChild(xmlTask);

                                    XmlElement xmlTaskId = doc.CreateElement("TaskId");
                                    xmlTaskId.InnerText = Convert.ToString(drTop5["TaskId"]);
                                    xmlTask.AppendChild(xmlTaskId);

                                    XmlElement xmlTaskName = doc.CreateElement("TaskName");
                                    xmlTaskName.InnerText = Convert.ToString(drTop5["TaskName"]);
                                    xmlTask.AppendChild(xmlTaskName);

                                    XmlElement xmlTaskDate = doc.CreateElement("TaskDate");
                                    xmlTaskDate.InnerText = Convert.ToDateTime(drTop5["TaskDate"]).ToString("dd MMM");
                                    xmlTask.AppendChild(xmlTaskDate);

                                    XmlElement xmlIsDone = doc.CreateElement("IsDone");
                                    xmlIsDone.InnerText = Convert.ToString(drTop5["IsDone"]);
                                    xmlTask.AppendChild(xmlIsDone);

                                    XmlElement xmlRemindMe = doc.CreateElement("RemindMe");
                                    xmlRemindMe.InnerText = Convert.ToString(drTop5["RemindMe"]);
                                    xmlTask.AppendChild(xmlRemindMe);

                                    XmlElement xmlYear = doc.CreateElement("Year");
                                    xmlYear.InnerText = Convert.ToDateTime(drTop5["TaskDate"]).ToString("yyyy");
                                    xmlTask.AppendChild(xmlYear);

                                    XmlElement xmlRemindDate = doc.CreateElement("RemindDate");
                                    xmlRemindDate.InnerText = Convert.ToDateTime(drTop5["RemindDate"]).ToString("dd MMM");
                                    xmlTask.AppendChild(xmlRemindDate);

                                    XmlElement xmlRemindDateWithYear = doc.CreateElement("RemindDateWithYear");
                                    xmlRemindDateWithYear.InnerText = Convert.ToDateTime(drTop5["RemindDate"]).ToString("yyyy");
                                    xmlTask.AppendChild(xmlRemindDateWithYear);

                                    XmlElement xmlTaskTime = doc.CreateElement("TaskTime");
                                    xmlTaskTime.InnerText = Convert.ToString(drTop5["TaskTime"]);
                                    xmlTask.AppendChild(xmlTaskTime);

                                    XmlElement xmlAssignToId = doc.CreateElement("AssignToId");
                                    xmlAssignToId.InnerText = Convert.ToString(drTop5["AssignToId"]);
                                    xmlTask.AppendChild(xmlAssignToId);

                                    XmlElement xmlAssignToName = doc.CreateElement("AssignToName");
                                    xmlAssignToName.InnerText = Convert.ToString(drTop5["AssignToName"]);
                                    xmlTask.AppendChild(xmlAssignToName);
                                    vNoOfDT = vNoOfDT + 1;
                                }
                                else
                                {
                                    // Leaves the loop once five tasks exist, so the remaining rows
                                    // are never read or converted. A bad date in a skipped row
                                    // therefore cannot cause a failure.
                                    break;
                                }
                            }
                        }
                    }

                }

                // Third stage. It is reached with the counter already updated by the first two, so
                // it fills only what they left.
                if (vNoOfDT != 5)
                {
                    if (vNoOfDT < 5)
                    {
                        // Third source, queried only if the first two together gave fewer than
                        // five rows. For example, three rows from stage one and one from stage two
                        // leave a single slot here.
                        DataTable dtTop5Task = ocTask.GetTop5PenddingTaskWithDate(vEventId, vUserId);
                        if (dtTop5Task == null) { throw new Exception(ocTask.ErrorLog); }

                        if (dtTop5Task.Rows.Count > 0)
                        {
                            foreach (DataRow drTop5 in dtTop5Task.Rows)
                            {
                                // Same per-row cap as the second stage. It is rechecked for every
                                // row because the counter rises inside this loop.
                                if (vNoOfDT < 5)
                                {
                                    XmlElement xmlTask = doc.CreateElement("Task");
                                    root.AppendChild(xmlTask);

                                    XmlElement xmlTaskId = doc.CreateElement("TaskId");
                                    xmlTaskId.InnerText = Convert.ToString(drTop5["TaskId"]);
                                    xmlTask.AppendChild(xmlTaskId);

                                    XmlElement xmlTaskName = doc.CreateElement("TaskName");
                                    xmlTaskName.InnerText = Convert.ToString(drTop5["TaskName"]);
                                    xmlTask.AppendChild(xmlTaskName);

                                    XmlElement xmlTaskDate = doc.CreateElement("TaskDate");
                                    xmlTaskDate.InnerText = Convert.ToDateTime(drTop5["TaskDate"]).ToString("dd MMM");
                                    xmlTask.AppendChild(xmlTaskDate);

                                    XmlElement xmlIsDone = doc.CreateElement("IsDone");
                                    xmlIsDone.InnerText = Convert.ToString(drTop5["IsDone"]);
                                    xmlTask.AppendChild(xmlIsDone);

                                    XmlElement xmlRemindMe = doc.CreateElement("RemindMe");
                                    xmlRemindMe.InnerText = Convert.ToString(drTop5["RemindMe"]);
                                    xmlTask.AppendChild(xmlRemindMe);

                                    XmlElement xmlYear = doc.CreateElement("Year");
                                    xmlYear.InnerText = Convert.ToDateTime(drTop5["TaskDate"]).ToString("yyyy");
                                    xmlTask.AppendChild(xmlYear);

                                    XmlElement xmlRemindDate = doc.CreateElement("RemindDate");
                                    xmlRemindDate.InnerText = Convert.ToDateTime(drTop5["RemindDate"]).ToString("dd MMM");
                                    xmlTask.AppendChild(xmlRemindDate);

                                    XmlElement xmlRemindDateWithYear = doc.CreateElement("RemindDateWithYear");
                                    xmlRemindDateWithYear.InnerText = Convert.ToDateTime(drTop5["RemindDate"]).ToString("yyyy");
                                    xmlTask.AppendChild(xmlRemindDateWithYear);

                                    XmlElement xmlTaskTime = doc.CreateElement("TaskTime");
                                    xmlTaskTime.InnerText = Convert.ToString(drTop5["TaskTime"]);
                                    xmlTask.AppendChild(xmlTaskTime);

                                    XmlElement xmlAssignToId = doc.CreateElement("AssignToId");
                                    xmlAssignToId.InnerText = Convert.ToString(drTop5["AssignToId"]);
                                    xmlTask.AppendChild(xmlAssignToId);

                                    XmlElement xmlAssignToName = doc.CreateElement("AssignToName");
                                    xmlAssignToName.InnerText = Convert.ToString(drTop5["AssignToName"]);
                                    xmlTask.AppendChild(xmlAssignToName);

                                    // After this increment, the next row's "< 5" test may fail and
                                    // end the loop.
                                    vNoOfDT = vNoOfDT + 1;
                                }
                                else
                                {
                                    // Stops copying from the third source once the fifth task is
                                    // written.
                                    break;
                                }
                            }
                        }
                    }

                }
                // Last stage, reached only when all three earlier sources together gave fewer than
                // five rows.
                if (vNoOfDT != 5)
                {
                    if (vNoOfDT < 5)
                    {
                        // Fourth source. If it also runs short, the file simply holds fewer than
                        // five Task elements; an empty result from every query yields just an
                        // empty Tasks root.
                        DataTable dtTop5Without = ocTask.GetTop5PenddingTaskWODate(vEventId, vUserId);
                        // A null here still discards all tasks gathered so far, because the
                        // exception skips the save below.
                        if (dtTop5Without == null) { throw new Exception(ocTask.ErrorLog); }

                        if (dtTop5Without.Rows.Count > 0)
                        {
                            foreach (DataRow drTop5 in dtTop5Without.Rows)
                            {
                                // Same cap as the earlier stages, so this source never pushes the
                                // total past five.
                                if (vNoOfDT < 5)
                                {
                                    XmlElement xmlTask = doc.CreateElement("Task");
                                    root.AppendChild(xmlTask);

                                    XmlElement xmlTaskId = doc.CreateElement("TaskId");
                                    xmlTaskId.InnerText = Convert.ToString(drTop5["TaskId"]);
                                    xmlTask.AppendChild(xmlTaskId);

                                    XmlElement xmlTaskName = doc.CreateElement("TaskName");
                                    xmlTaskName.InnerText = Convert.ToString(drTop5["TaskName"]);
                                    xmlTask.AppendChild(xmlTaskName);

                                    XmlElement xmlTaskDate = doc.CreateElement("TaskDate");
                                    xmlTaskDate.InnerText = Convert.ToDateTime(drTop5["TaskDate"]).ToString("dd MMM");
                                    xmlTask.AppendChild(xmlTaskDate);

                                    XmlElement xmlIsDone = doc.CreateElement("IsDone");
                                    xmlIsDone.InnerText = Convert.ToString(drTop5["IsDone"]);
                                    xmlTask.AppendChild(xmlIsDone);

                                    XmlElement xmlRemindMe = doc.CreateElement("RemindMe");
                                    xmlRemindMe.InnerText = Convert.ToString(drTop5["RemindMe"]);
                                    xmlTask.AppendChild(xmlRemindMe);

                                    XmlElement xmlYear = doc.CreateElement("Year");
                                    xmlYear.InnerText = Convert.ToDateTime(drTop5["TaskDate"]).ToString("yyyy");
                                    xmlTask.AppendChild(xmlYear);

                                    XmlElement xmlRemindDate = doc.CreateElement("RemindDate");
                                    xmlRemindDate.InnerText = Convert.ToDateTime(drTop5["RemindDate"]).ToString("dd MMM");
                                    xmlTask.AppendChild(xmlRemindDate);

                                    XmlElement xmlRemindDateWithYear = doc.CreateElement("RemindDateWithYear");
                                    xmlRemindDateWithYear.InnerText = Convert.ToDateTime(drTop5["RemindDate"]).ToString("yyyy");
                                    xmlTask.AppendChild(xmlRemindDateWithYear);

                                    XmlElement xmlTaskTime = doc.CreateElement("TaskTime");
                                    xmlTaskTime.InnerText = Convert.ToString(drTop5["TaskTime"]);
                                    xmlTask.AppendChild(xmlTaskTime);

                                    XmlElement xmlAssignToId = doc.CreateElement("AssignToId");
                                    xmlAssignToId.InnerText = Convert.ToString(drTop5["AssignToId"]);
                                    xmlTask.AppendChild(xmlAssignToId);

                                    XmlElement xmlAssignToName = doc.CreateElement("AssignToName");
                                    xmlAssignToName.InnerText = Convert.ToString(drTop5["AssignToName"]);
                                    xmlTask.AppendChild(xmlAssignToName);

                                    vNoOfDT = vNoOfDT + 1;
                                }
                                else
                                {
                                    // Leaves the final loop once five tasks exist.
                                    break;
                                }
                            }
                        }
                    }
                }
                // Save creates or overwrites the file at vFilePath. An invalid path or an access
                // error throws and is handled by the same catch as a query failure.
                doc.Save(vFilePath);

                return true;
            }
            catch (Exception ex)
            {
                // Sets the class-level error state that callers read after a false return. The XML
                // built so far is discarded and no file is written.
                cErrorFlag = true;
                // The method name prefix identifies which routine failed when several share
                // cErrorLog, for example "GetTop5PenddingTaskMixXML :" followed by ocTask's
                // ErrorLog text.
                cErrorLog = "GetTop5PenddingTaskMixXML :" + ex.Message;
                return false;
            }
        }

        #endregion
    }
}
