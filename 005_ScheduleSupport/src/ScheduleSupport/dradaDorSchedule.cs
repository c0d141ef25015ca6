/*
 * Serves get, change, add and remove requests for rows of the Schedules table in the DradaDor
 * database, exchanging them as XML elements. processDradaDorSchedule copies the request, reads its
 * op attribute and dispatches to the matching method. A get replaces the working element with the
 * matching ref from getSchedules, while change, add and remove write their results or err elements
 * into the working element, which is then returned. A SeriesID of zero or more makes change and
 * remove act on every row in that series, while a negative SeriesID limits them to the request's
 * ID. After a removal, DradadorScheduledPoint.clearScheduleFromPoints is called for each deleted
 * ID to zero point columns that referenced it.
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
    /// Each call to processDradaDorSchedule replaces the public schedule field, so one instance
    /// holds only its latest reply; DradadorScheduledPoint creates a new instance for each schedule
    /// it loads.
    /// </summary>
    class DradaDorSchedule
    {

        /// <summary>
        /// The connection string argument is not kept; every method takes strDradaDorDbConn
        /// instead.
        /// </summary>
        public DradaDorSchedule(string sqlConnection)
        {

        }

        public XElement schedule = new XElement("schedule");

        public XElement processDradaDorSchedule(XElement inScheduleDoc, string strDradaDorDbConn)
        {

            XElement err = new XElement("err");
            // A deep copy is used, so the caller's element is not altered.
            schedule = new XElement(inScheduleDoc);

            string op = "get";
            try
            {
                op = schedule.Attribute("op").Value;
            }
            catch (Exception e)
            {
                err.Add(new XAttribute("display", "The xml is missing an 'op' attribute " + e.Message));
                schedule.Add(err);
                return schedule;
            }
            // Ops other than get, change, add and remove fall through and return the copy
            // unchanged.
            switch (op.ToLower())
            {
                case "get":
                    {
                        // A negative ID selects every schedule with ID > 0 and only the first is
                        // kept. When no row matches the result is null, which
                        // DradadorScheduledPoint relies on to skip missing schedules.
                        schedule = getSchedules(Convert.ToInt32(schedule.XPathSelectElement("*[@name='ID']").Attribute("value").Value), strDradaDorDbConn).XPathSelectElement("//*[@of='/schedule']");
                        break;
                    }

                case "change":
                    {
                        // changeSchedule edits this same element in place, so its return value is
                        // not needed.
                        changeSchedule(schedule, strDradaDorDbConn);
                        break;
                    }

                case "add":
                    {
                        // On success addSchedule writes the new identity into the element's ID
                        // child.
                        addSchedule(schedule, strDradaDorDbConn);
                        break;
                    }
                case "remove":
                    {
                        // removeSchedule returns the deleted IDs joined by commas, an empty string
                        // when nothing matched, or text starting with "Error: ". For example,
                        // "14,15,16" splits into three IDs, while an empty result splits into none
                        // and goes to the err branch.
                        string[] ids = removeSchedule(schedule, strDradaDorDbConn).Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                        if (ids.Length > 0 && !ids[0].StartsWith("Error: "))
                        {
                            // Drops the request's child content and lists one int ID element per
                            // deleted row; the attributes on the element itself, such as op, stay.
                            schedule.Descendants().Remove();
                            for (int i = 0; i < ids.Length;i++ )
                            {
                                try
                                {
                                    schedule.Add(new XElement("int", new XAttribute("value", ids[i]), new XAttribute("name", "ID")));
                                    // Failures here, whether a bad ID or a false result from the
                                    // cleanup, are ignored, and the ID stays in the reply.
                                    new DradadorScheduledPoint(strDradaDorDbConn).clearScheduleFromPoints(Convert.ToInt32(ids[i]), strDradaDorDbConn);
                                }
                                catch { }
                            }
                        }
                        else
                        {
                            err.Add(new XAttribute("display", "The Schedule was not deleted, please see your system administrator for help."));
                            schedule.Add(err);
                        }
                        break;
                    }

            }
            return schedule;
        }
        /// <summary>
        /// Builds the same shape as DradadorScheduledPoint.getScheduledPoints: a root obj holding
        /// one list of ref elements, where a negative id selects every schedule with ID &gt; 0 and
        /// any other id selects that row.
        /// </summary>
        public XDocument getSchedules(int id, string strDradaDorDbConn)
        {
            string sqlCommand = "";

            if (id < 0)
            {
                sqlCommand = "USE DradaDor " +
                    "SELECT ID, Description, SiteID, SiteScheduleID,  " + 
                    "StartDateTime, EndDateTime, SeriesID, " +
                    "IsHoliday, IsActive, EveryMo, EveryTu, " +
                    "EveryWe, EveryTh, EveryFr, EverySa, EverySu " +
                    "FROM Schedules WHERE ID > 0";
            }
            else
            {
                sqlCommand = "USE DradaDor " +
                    "SELECT ID, Description, SiteID, SiteScheduleID,  " +
                    "StartDateTime, EndDateTime, SeriesID, " +
                    "IsHoliday, IsActive, EveryMo, EveryTu, " +
                    "EveryWe, EveryTh, EveryFr, EverySa, EverySu " +
                    "FROM Schedules WHERE ID = " + id.ToString();
                
            }

            SqlDataReader rdr =null;

            XDocument scheduleDoc = new XDocument();
            XElement err = new XElement("err");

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
                    err.Add(new XAttribute("display", "Error1: " + e.Message));
                    scheduleDoc.Document.Root.Add(err);
                }
                try
                {
                    if (rdr != null && rdr.HasRows)
                    {
                        XElement scheduleAry = new XElement("list", new XAttribute("name", "schedule"), new XAttribute("displayName","Schedules"));
                        while (rdr.Read())
                        {
                            // Values are read by position, so the SELECT list must keep this
                            // order: 0 ID, 1 Description, 2 SiteID, 3 SiteScheduleID, 4
                            // StartDateTime, 5 EndDateTime. The abstime values are the columns'
                            // ToString text, so their format follows the process's current
                            // culture.
                            XElement schedule = new XElement("ref", new XAttribute("of", "/schedule"), new XAttribute("name", rdr.GetValue(0).ToString()), new XAttribute("displayName", rdr.GetValue(1).ToString()),
                                new XElement("int", new XAttribute("value",rdr.GetValue(0).ToString()), new XAttribute("name","ID")), 
                                new XElement("str", new XAttribute("value",rdr.GetValue(1).ToString()), new XAttribute("name","Description")), 
                                new XElement("int", new XAttribute("value",rdr.GetValue(2).ToString()), new XAttribute("name","SiteID")), 
                                new XElement("int", new XAttribute("value",rdr.GetValue(3).ToString()), new XAttribute("name","SiteScheduleID")), 
                                new XElement("abstime", new XAttribute("value",rdr.GetValue(4).ToString()), new XAttribute("name","StartDateTime")), 
                                new XElement("abstime", new XAttribute("value",rdr.GetValue(5).ToString()), new XAttribute("name","EndDateTime")));
                            // The raw SeriesID value is written here; changeSchedule and
                            // removeSchedule later parse it with Convert.ToInt32 to choose between
                            // series-wide and single-row statements.
                            schedule.Add(new XElement("int", new XAttribute("name", "SeriesID"), new XAttribute("value", rdr.GetValue(6))));
                            // Index 7 onward covers IsHoliday, IsActive and the seven Every day
                            // flags, each written as a bool named after its column.
                            for (int i = 7; i < rdr.FieldCount; i++)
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

        public XElement changeSchedule(XElement sch, string strDradaDorDbConn)
        {

            XElement err = new XElement("err");
            using (SqlConnection dbConn = new SqlConnection())
            {
                try
                {
                    string  schId = sch.XPathSelectElement("//*[@name='ID']").Attribute("value").Value;
                    // A missing or non-numeric SeriesID throws before any update runs and is
                    // reported as Error2.
                    int seriesId = Convert.ToInt32(sch.XPathSelectElement("//*[@name='SeriesID']").Attribute("value").Value);
                    foreach (XElement fieldChanged in sch.XPathSelectElements("//*[@update='true']"))
                    {
                        string val = fieldChanged.Attribute("value").Value;
                        string name = fieldChanged.Attribute("name").Value;
                        string strSQL = "USE DradaDor UPDATE Schedules SET [" + 
                            name.Replace("]", "]]") + "] = @value WHERE ";
                            if(seriesId < 0){strSQL += "ID = @id";}else{strSQL += "SeriesID = " + seriesId.ToString();}
                        dbConn.ConnectionString = strDradaDorDbConn;
                        SqlCommand dbCmd = new SqlCommand(strSQL, dbConn);
                        dbCmd.Parameters.AddWithValue("@value", val);
                        dbCmd.Parameters.AddWithValue("@id", schId);
                        try
                        {
                            dbConn.Open();
                            dbCmd.ExecuteNonQuery();
                            fieldChanged.Attribute("update").Value = "false";
                            sch.XPathSelectElement("//*[@name='" + name + "']").ReplaceWith(fieldChanged);
                        }
                        catch (Exception e)
                        {
                            // One err element is reused. SetAttributeValue overwrites its display
                            // and the element is added to sch only once, so the reply shows only
                            // the latest failure.
                            err.SetAttributeValue("display", "Error1: " + e.Message);
                            if (err.Parent == null) { sch.Add(err); }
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
                    err.SetAttributeValue("display", "Error2: " + e.Message);
                    if (err.Parent == null) { sch.Add(err); }
                }
            }
            return sch;

        }

        /// <summary>
        /// Inserts one Schedules row built from every descendant except the one named ID, then
        /// writes the row's new identity into that ID element.
        /// </summary>
        public XElement addSchedule(XElement sch, string strDradaDorDbConn)
        {

            XElement err = new XElement("err");
            using (SqlConnection dbConn = new SqlConnection())
            {
                try
                {
                    string schIdVal = "";
                    // The SELECT @@IDENTITY that follows the insert returns the new row's ID as
                    // the first result read below.
                    string strSQL = "USE DradaDor INSERT INTO Schedules() VALUES() SELECT @@IDENTITY AS ID";
                    List<SqlParameter> dbParams = new List<SqlParameter>();
                    int paramIndex = 0;
                    // Every descendant needs a name attribute, otherwise the filter throws and the
                    // outer catch reports Error2.
                    foreach (XElement field in sch.Descendants().Where(obj => obj.Attribute("name").Value != "ID"))
                    {
                        string paramName = "@p" + paramIndex.ToString();
                        // Each field is inserted right after the opening parenthesis, so the
                        // fields come out in reverse order. Description then IsActive give
                        // Schedules([IsActive],[Description],) VALUES(@p1,@p0,), and the columns
                        // and parameters stay paired because both lists are built the same way.
                        strSQL = strSQL.Replace("Schedules(", "Schedules([" + field.Attribute("name").Value.Replace("]", "]]") + "],");
                        strSQL = strSQL.Replace("VALUES(", "VALUES(" + paramName + ",");
                        // Each value goes to the server as a string parameter, and the server
                        // converts it to the column's type.
                        dbParams.Add(new SqlParameter(paramName, field.Attribute("value").Value));
                        paramIndex++;
                    }
                    // Removes the comma left before each closing parenthesis; with no fields the
                    // empty parentheses stay.
                    strSQL = strSQL.Replace(",)", ")");

                    dbConn.ConnectionString = strDradaDorDbConn;
                    SqlCommand dbCmd = new SqlCommand(strSQL, dbConn);
                    dbCmd.Parameters.AddRange(dbParams.ToArray());
                    try
                    {
                        dbConn.Open();

                        SqlDataReader dbRdr = dbCmd.ExecuteReader();
                        dbRdr.Read();
                        schIdVal = dbRdr.GetValue(0).ToString();
                        sch.XPathSelectElement("//*[@name='ID']").Attribute("value").Value = schIdVal;
                    }
                    catch (Exception e)
                    {
                        err.Add(new XAttribute("display", "Error1: " + e.Message));
                        sch.Add(err);
                    }
                    finally
                    {
                        dbConn.Dispose();
                        dbCmd.Dispose();
                    }
                }
                catch (Exception e)
                {
                    err.Add(new XAttribute("display", "Error2: " + e.Message));
                    sch.Add(err);
                }
            }
            return sch;

        }
        /// <summary>
        /// Deletes the row with the request's ID when SeriesID is negative, otherwise every row in
        /// that series. OUTPUT deleted.ID returns the removed IDs, joined by commas: series 4 with
        /// rows 14, 15 and 16 yields "14,15,16". No match yields "", and any failure yields "Error:
        /// " plus the message, which is the prefix processDradaDorSchedule checks for.
        /// </summary>
        public string removeSchedule(XElement sch, string strDradaDorDbConn)
        {

            string retVal = "";
            using (SqlConnection dbConn = new SqlConnection())
            {
                try
                {
                    string schIdVal = "";
                    schIdVal = sch.XPathSelectElement("//*[@name='ID']").Attribute("value").Value;
                    int seriesId = Convert.ToInt32(sch.XPathSelectElement("//*[@name='SeriesID']").Attribute("value").Value);
                    string strSQL = "USE DradaDor DELETE FROM Schedules OUTPUT deleted.ID WHERE ";
                    if (seriesId < 0) { strSQL += "ID = @id"; }else { strSQL += "SeriesID = " + seriesId.ToString(); }
                    dbConn.ConnectionString = strDradaDorDbConn;
                    SqlCommand dbCmd = new SqlCommand(strSQL, dbConn);
                    dbCmd.Parameters.AddWithValue("@id", schIdVal);
                    SqlDataReader rdr = null;
                    try
                    {
                        dbConn.Open();
                        rdr = dbCmd.ExecuteReader();

                        if (rdr.HasRows)
                        {
                            while (rdr.Read())
                            {
                                retVal += rdr.GetValue(0).ToString() + ","; 
                            }
                        }
                        // Drops the comma left after the last ID.
                        retVal = retVal.TrimEnd(',');
                    }
                    catch (Exception e)
                    {
                        retVal = "Error: " + e.Message;
                    }
                    finally
                    {
                        // The reader is closed before the connection it reads from.
                        if (rdr != null) { rdr.Close(); rdr.Dispose(); }
                        dbConn.Close();
                        dbConn.Dispose();
                        dbCmd.Dispose();
                    }
                }
                catch (Exception e)
                {
                    retVal = "Error: " + e.Message;
                }
            }
            return retVal;

        }

    }
}
