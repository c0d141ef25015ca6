/*
 * Answers scheduled-point requests, given as XML elements, from the Points table of the DradaDor
 * database. processDradaDorScheduledPoint reads the request's op attribute and dispatches on it.
 * For get and getall it calls getScheduledPoints and keeps the first ref element with
 * of='/scheduledPoint'. Getall then attaches schedule, override and holiday lists, while change
 * writes flagged fields back through changeScheduledPoint. Most database failures come back as err
 * elements carrying a display attribute rather than as exceptions. The schedule removal path calls
 * clearScheduleFromPoints to zero every schedule column that still holds a deleted schedule's ID.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Data;
using System.Data.Sql;
using System.Data.SqlClient;

using System.Xml.Linq;
using System.Xml.XPath;

namespace ScheduleSupport
{
    /// <summary>
    /// Each call to processDradaDorScheduledPoint replaces the public scheduledPoint field, so an
    /// instance only holds its latest reply.
    /// </summary>
    class DradadorScheduledPoint
    {

        /// <summary>
        /// The connection string argument is not kept; every method takes its own
        /// strDradaDorDbConn.
        /// </summary>
        public DradadorScheduledPoint(string sqlConnection)
        {

        }

        public XElement scheduledPoint = new XElement("scheduledPoint");

        public XElement processDradaDorScheduledPoint(XElement inScheduleDoc, string strDradaDorDbConn)
        {

            XElement err = new XElement("err");
            // Works on a deep copy of the request, so the err elements and edits added below leave
            // the caller's element unchanged.
            scheduledPoint = new XElement(inScheduleDoc);

            string op = "get";
            try
            {
                // With no op attribute, Attribute returns null and the Value access throws; the
                // catch turns that into an err element on the copy.
                op = scheduledPoint.Attribute("op").Value;
            }
            catch (Exception e)
            {
                err.Add(new XAttribute("display", "The xml is missing an 'op' attribute " + e.Message));
                scheduledPoint.Add(err);
                return scheduledPoint;
            }
            // Matching ignores case, and an op other than get, getall or change falls through and
            // returns the unchanged copy.
            switch (op.ToLower())
            {
                case "get":
                    {
                        // The ID comes from a direct child named ID. A negative ID makes
                        // getScheduledPoints return every enabled point, of which only the first
                        // ref is kept. When no row matches, XPathSelectElement returns null and
                        // null is returned.
                        scheduledPoint = getScheduledPoints(Convert.ToInt32(scheduledPoint.XPathSelectElement("*[@name='ID']").Attribute("value").Value), strDradaDorDbConn).XPathSelectElement("//*[@of='/scheduledPoint']");
                        break;
                    }

                case "getall":
                    {
                        XDocument pointDoc = getScheduledPoints(Convert.ToInt32(scheduledPoint.XPathSelectElement("*[@name='ID']").Attribute("value").Value), strDradaDorDbConn);
                        scheduledPoint = pointDoc.XPathSelectElement("//*[@of='/scheduledPoint']");
                        // With no matching row the reply itself is returned, carrying any err element.
                        if (scheduledPoint == null) { scheduledPoint = pointDoc.Root; break; }
                        //load the schedules object
                        IEnumerable<XElement> allowedScheds = from obj in scheduledPoint.Descendants()
                                                              where obj.Name.LocalName == "bool" && obj.Attribute("value").Value != "0"
                                                              select obj;
                        // Every bool child whose value is not "0" holds a schedule ID. For
                        // example, Schedule3ID with value 12 becomes a get request for schedule
                        // 12, and the results are gathered in this list.
                        XElement scheds = new XElement("list", new XAttribute("name", "schedule"), new XAttribute("displayName", "Schedules"));
                        foreach (XElement sched in allowedScheds)
                        {
                            XElement sch = new XElement("ref", new XAttribute("of", "/schedule"), new XAttribute("displayName", ""), new XAttribute("op", "get"),
                                new XElement("int", new XAttribute("value", sched.Attribute("value").Value), new XAttribute("name", "ID")));
                            // processDradaDorSchedule returns null when no schedule row has that
                            // ID, so IDs pointing at missing schedules add nothing.
                            XElement schRet = new DradaDorSchedule(strDradaDorDbConn).processDradaDorSchedule(sch, strDradaDorDbConn);
                            if (schRet != null)
                            { scheds.Add(schRet); }
                        }
                        scheduledPoint.Add(scheds);
                        //load the override object
                        XDocument overrideDoc = new DradaDorOverride(strDradaDorDbConn).getOverridesByPointID(Convert.ToInt32(scheduledPoint.Element("int").Attribute("value").Value), strDradaDorDbConn);
                        // Overrides are looked up by the point's first int child, which
                        // getScheduledPoints writes as the ID, and only the first list of the
                        // returned document is attached.
                        if (overrideDoc != null)
                        {
                            scheduledPoint.Add(overrideDoc.Root.Element("list"));
                        }
                        // Holidays are requested with -1; a null reply ends the case without a
                        // holiday list.
                        XDocument holiday = new DradaDorHoliday(strDradaDorDbConn).getHolidays(-1, strDradaDorDbConn);
                        if (holiday == null) { break;}
                        scheduledPoint.Add(holiday.Root.Element("list"));
                        break;
                    }

                case "change":
                    {
                        // The return value is not needed, because changeScheduledPoint edits the
                        // element it is given, and that element is returned below.
                        changeScheduledPoint(scheduledPoint, strDradaDorDbConn);
                        break;
                    }
            }
            return scheduledPoint;
        }

        /// <summary>
        /// Builds a document whose root obj holds one list with a ref element per Points row. A
        /// negative id selects the rows with EnableScheduling = 'TRUE', and any other id selects
        /// that single row. For a row with ID 7 and LogicName AHU1, the ref gets name "7",
        /// displayName "7 - AHU1", an int ID, a str LogicName, and fifteen bool children named
        /// after the schedule columns, which hold schedule IDs.
        /// </summary>
        public XDocument getScheduledPoints(int id, string strDradaDorDbConn)
        {
            string sqlCommand = "";

            if (id < 0)
            {
                sqlCommand = "USE DradaDor " +
                    "SELECT ID, LogicName, " +
                    "Schedule1ID, " +
                    "Schedule2ID, " +
                    "Schedule3ID, " +
                    "Schedule4ID, " +
                    "Schedule5ID, " +
                    "Schedule6ID, " +
                    "Schedule7ID, " +
                    "Schedule8ID, " +
                    "Schedule9ID, " +
                    "Schedule10ID, " +
                    "Schedule11ID, " +
                    "Schedule12ID, " +
                    "Schedule13ID, " +
                    "Schedule14ID, " +
                    "Schedule15ID " +
                    "FROM Points " +
                    "WHERE EnableScheduling = 'TRUE'";
            }
            else
            {
                sqlCommand = "USE DradaDor " +
                    "SELECT ID, LogicName, " +
                    "Schedule1ID, " +
                    "Schedule2ID, " +
                    "Schedule3ID, " +
                    "Schedule4ID, " +
                    "Schedule5ID, " +
                    "Schedule6ID, " +
                    "Schedule7ID, " +
                    "Schedule8ID, " +
                    "Schedule9ID, " +
                    "Schedule10ID, " +
                    "Schedule11ID, " +
                    "Schedule12ID, " +
                    "Schedule13ID, " +
                    "Schedule14ID, " +
                    "Schedule15ID " +
                    "FROM Points " +
                    "WHERE ID = " + id.ToString();

            }

            SqlDataReader rdr =null;

            XDocument scheduleDoc = new XDocument();
            XElement err = new XElement("err");

            // Replaces the empty document created just above; every path below adds to this root.
            scheduleDoc = XDocument.Parse("<obj href='http://inetsupevisor/schedule'/>");

            using (SqlConnection dbConn = new SqlConnection())
            {
                dbConn.ConnectionString = strDradaDorDbConn;
                SqlCommand dbCmd = new SqlCommand(sqlCommand, dbConn);
                try
                {
                    dbConn.Open();
                    rdr = dbCmd.ExecuteReader();
                }
                catch (Exception e)
                {
                    // When the open or execute fails, rdr stays null, so the read block below adds
                    // nothing and the root carries only this Error1 err.
                    err.Add(new XAttribute("display", "Error1: " + e.Message));
                    scheduleDoc.Document.Root.Add(err);
                }
                try
                {
                    // With no rows the root gets no list, so callers that search for a ref find
                    // nothing.
                    if (rdr != null && rdr.HasRows)
                    {
                        XElement scheduleAry = new XElement("list", new XAttribute("name", "scheduledPoint"), new XAttribute("displayName", "Scheduled Points"));
                        while (rdr.Read())
                        {
                            XElement schedule = new XElement("ref", new XAttribute("of", "/scheduledPoint"), 
                                new XAttribute("displayName", rdr.GetValue(0).ToString() + " - " + rdr.GetValue(1).ToString()),
                                new XAttribute("name", rdr.GetValue(0).ToString()),
                                new XElement("int", new XAttribute("value", rdr.GetValue(0).ToString()), new XAttribute("name", "ID")),
                                new XElement("str", new XAttribute("value", rdr.GetValue(1).ToString()), new XAttribute("name", "LogicName")));

                            // Fields from index 2 onward are Schedule1ID through Schedule15ID in
                            // SELECT order, so the bool names follow the column names.
                            for (int i = 2; i < rdr.FieldCount; i++)
                            {
                                schedule.Add(new XElement("bool", new XAttribute("value",rdr.GetValue(i).ToString()), new XAttribute("name", rdr.GetName(i))));
                            }
                            scheduleAry.Add(schedule);
                        }
                        scheduleDoc.Document.Root.Add(scheduleAry);
                    }
                }
                catch (Exception e)
                {
                    err.Add(new XAttribute("display", "Error2: " + e.Message));
                    scheduleDoc.Document.Root.Add(err);

                }
                finally
                {
                    // Cleanup errors are swallowed so that the document built so far is still
                    // returned.
                    try
                    {
                        if (rdr != null){ rdr.Dispose(); }
                        dbCmd.Dispose();
                        dbConn.Dispose();
                    }
                    catch { }
                }
            }
            return scheduleDoc;
        }

        public XElement changeScheduledPoint(XElement sch, string strDradaDorDbConn)
        {

            XElement err = new XElement("err");
            using (SqlConnection dbConn = new SqlConnection())
            {
                try
                {
                    string  id = sch.XPathSelectElement("//*[@name='ID']").Attribute("value").Value;
                    foreach (XElement fieldChanged in sch.XPathSelectElements("//*[@update='true']"))
                    {
                        string val = fieldChanged.Attribute("value").Value;
                        string name = fieldChanged.Attribute("name").Value;
                        string strSQL = "USE DradaDor UPDATE Points SET [" + 
                            name.Replace("]", "]]") + "] = @value WHERE " +
                            "ID = @id";
                        // The connection string is set again on each pass, because the previous
                        // pass's finally disposed the connection.
                        dbConn.ConnectionString = strDradaDorDbConn;
                        SqlCommand dbCmd = new SqlCommand(strSQL, dbConn);
                        dbCmd.Parameters.AddWithValue("@value", val);
                        dbCmd.Parameters.AddWithValue("@id", id);
                        try
                        {
                            dbConn.Open();
                            dbCmd.ExecuteNonQuery();
                            // The flag is reset only after the update succeeds, so a field whose
                            // update failed stays flagged true.
                            fieldChanged.Attribute("update").Value = "false";
                            sch.XPathSelectElement("//*[@name='" + name + "']").ReplaceWith(fieldChanged);
                        }
                        catch (Exception e)
                        {
                            // Each failing field adds its own err element and the loop goes on to
                            // the next field.
                            sch.Add(new XElement("err", new XAttribute("display", "Error1: " + e.Message)));
                        }
                        finally
                        {
                            dbConn.Dispose();
                            dbCmd.Dispose();
                        }
                    }
                }
                catch (Exception e)
                {
                    // Reached when the request has no element named ID, or a flagged element lacks
                    // value or name.
                    err.Add(new XAttribute("display", "Error2: " + e.Message));
                    sch.Add(err);
                }
            }
            return sch;

        }
        /// <summary>
        /// Sets every Schedule1ID through Schedule15ID column that equals scheduleId to 0 across
        /// all Points rows, with one UPDATE per column on one open connection. For scheduleId 12,
        /// the third pass runs UPDATE Points SET Schedule3ID = 0 WHERE Schedule3ID = 12. It returns
        /// false as soon as the open or any update fails, leaving the columns already cleared as
        /// they are, and true once all fifteen succeed.
        /// </summary>
        public bool clearScheduleFromPoints(int scheduleId, string strDradaDorDbConn)
        {
            using (SqlConnection dbConn = new SqlConnection())
            {
                try
                {
                    dbConn.ConnectionString = strDradaDorDbConn;
                    try { dbConn.Open(); }
                    catch { return false; }
                    // w runs from 1 to 15, matching the fifteen schedule columns selected by
                    // getScheduledPoints.
                    for(int w = 1; w < 16; w++)
                    {
                        SqlCommand dbCmd = new SqlCommand("USE DradaDor UPDATE Points SET Schedule" + w.ToString() + "ID = 0 WHERE " + 
                            "Schedule" + w.ToString() + "ID = " + scheduleId.ToString(), dbConn);
                        try
                        {
                            dbCmd.ExecuteNonQuery();
                        }
                        catch (Exception)
                        {
                            return false;
                        }
                        finally { dbCmd.Dispose(); }
                    }
                }
                catch (Exception)
                {
                    return false;
                }
                finally
                {
                    // The early returns inside the try still run this finally, so the connection
                    // is closed on every exit.
                    dbConn.Close();
                    dbConn.Dispose();
                }
            }
            return true;
        }
    }
}
