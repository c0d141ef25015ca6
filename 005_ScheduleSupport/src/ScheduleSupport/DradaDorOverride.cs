/*
 * Reads and edits rows of an Overrides table on SQL Server and replies in XML, where each field is
 * a child element such as int, str or abstime carrying value and name attributes.
 * processDradaDorOverride copies the request, reads its op attribute and hands the copy to
 * getOverrides, changeOverride, addOverride or removeOverride, each of which opens its own
 * connection from the connection string passed in. Most failures are not thrown to the caller but
 * recorded as err elements with a display attribute on the returned XML. The public exception
 * field is reassigned on every processDradaDorOverride call, so it holds only the latest reply.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Xml.XPath;
using System.Data;
using System.Data.SqlClient;

namespace ScheduleSupport
{
    class DradaDorOverride
    {
        /// <summary>
        /// Starts as an empty override element; processDradaDorOverride replaces it with the copied
        /// request, or for get with an element taken from the document built by getOverrides.
        /// </summary>
        public XElement exception = new XElement("override");

        public DradaDorOverride(string strSqlConnection)
        {
        
        }

        //****************************************************
        // The main process for Override request
        //****************************************************
        public XElement processDradaDorOverride(XElement inScheduleDoc, 
                                                      string     strDradaDorDbConn)
        {
            // One err element for this call; it is attached only when the op attribute is missing
            // or a remove reports nothing deleted.
            XElement errt = new XElement("err");
            // The XElement copy constructor deep-copies the request, so the helpers that edit
            // their argument in place change this copy, which becomes the reply, and not the
            // caller's element.
            exception   = new XElement(inScheduleDoc);
            String sOp  = "get";

            // Attribute returns null when op is absent, so reading Value throws; the catch turns
            // that into an err element and returns the copy without touching the database.
            try { sOp = exception.Attribute("op").Value; }
            catch (Exception e) {
                errt.Add(new XAttribute("display", "The xml is missing an 'op' attribute " + e.Message));
                exception.Add(errt);
                return exception;
            }

            // ToLower makes op case-insensitive; an op outside the four cases matches nothing and
            // the copy is returned unchanged.
            switch (sOp.ToLower())
            {
                case "get":
                    // The ID element must exist and hold an integer, or this throws out of the
                    // method uncaught. A negative ID returns the whole reply listing every
                    // override with ID > 0. Otherwise the matching ref element is returned, or
                    // the whole reply, with any err elements, when nothing matches.
                    int id = Convert.ToInt32(exception.XPathSelectElement("*[@name='ID']").Attribute("value").Value);
                    XDocument overrides = getOverrides(id, strDradaDorDbConn);
                    exception = (id < 0 ? null : overrides.XPathSelectElement("//*[@of='/exception']")) ?? overrides.Root;

                    break;
 
                case "change":
                    // changeOverride edits the copy in place, so its return value is not needed
                    // here; the reply is the updated copy with any err elements it added.
                    changeOverride(exception, strDradaDorDbConn);
                    break;
 
                case "add":
                    // As with change, addOverride writes the new ID and any err elements straight
                    // into the copy.
                    addOverride(exception, strDradaDorDbConn);
                    break;

                case "remove":
                    // removeOverride returns either a comma-joined list of deleted IDs or an
                    // "Error: ..." text. Split always yields at least one element, even for an
                    // empty string, so an empty result or an error text is sent to the else branch.
                    String[] arrIds = removeOverride(exception, strDradaDorDbConn).Split(new char[] { ',' });

                    // Example: "12,13" splits to ["12","13"] and passes; "" splits to [""] and an
                    // error text starts with "Error: ", and both go to the else branch.
                    if (arrIds[0].Length > 0 && !arrIds[0].StartsWith("Error: "))
                    {
                        // All child elements of the reply are removed, but its own attributes such
                        // as op stay; then one int ID element is added per deleted row, two for
                        // "12,13".
                        exception.Descendants().Remove();

                        for (int i = 0; i < arrIds.Length; i++)
                        {
                            exception.Add(new XElement("int", new XAttribute("value", arrIds[i]), new XAttribute("name", "ID")));
                        }
                    }
                    else
                    {
                        // The text from removeOverride is not copied into the reply; only this
                        // fixed message is shown.
                        errt.Add(new XAttribute("display", "The Exception was not deleted, please see your system administrator for help."));
                        exception.Add(errt);
                    }
                    break;
            }

            return exception;
        }



        //****************************************************

        public XDocument getOverrides(int id, 
                                      string strDradaDorDbConn)
        {
            string sql = "";

            // A negative id asks for every row with ID above zero; any other id asks for that one
            // row.
            if (id < 0)
            {
                sql = "USE DradaDor SELECT ID, Description, UserID, StartTime, EndTime, PointID, SeriesID FROM Overrides WHERE ID > 0";
            }
            else
            {
                sql = "USE DradaDor SELECT ID, Description, UserID, StartTime, EndTime, PointID, SeriesID FROM Overrides WHERE ID = " + id;
            }

            SqlDataReader rs = null;
            XDocument closure    = new XDocument();
            XElement errt = new XElement("err");
            // The reply root is an obj element; the list of rows and any err elements become its
            // children.
            closure = XDocument.Parse("<obj href='http://inetsupevisor/schedule'/>");


            using (SqlConnection sqlconn = new SqlConnection())
            {
                sqlconn.ConnectionString = strDradaDorDbConn;

                SqlCommand sqlcmd = new SqlCommand(sql, sqlconn);

                // If opening or executing fails, an Error1 err is added and rs stays null, so the
                // next block adds no list.
                try
                {
                    sqlconn.Open();
                    rs = sqlcmd.ExecuteReader();
                }
                catch (Exception e)
                {
                    errt.Add(new XAttribute("display", "Error1: " + e.Message));
                    closure.Document.Root.Add(errt);
                }

                try
                {
                    // When no row matches, no list element is added and the root is returned
                    // empty, for example for an id with no row.
                    if (rs != null && rs.HasRows)
                    {
                        XElement obj = new XElement("list", new XAttribute("name", "exception"), new XAttribute("displayName", "Exceptions"));

                        while (rs.Read())
                        {
                            // Columns are read by position, so the SELECT column order must match:
                            // 0 ID, 1 Description, 2 UserID, 3 StartTime, 4 EndTime, 5 PointID, 6
                            // SeriesID. The ref is named by the ID and displayed by the
                            // Description; a NULL column gives an empty value because
                            // DBNull.ToString returns an empty string.
                            XElement item = new XElement("ref",
                                                         new XAttribute("of", "/exception"),
                                                         new XAttribute("displayName", rs.GetValue(1).ToString()),
                                                         new XAttribute("name", rs.GetValue(0).ToString()),
                                                         new XElement    ("int",  new XAttribute("value", rs.GetValue(0).ToString()), new XAttribute("name", "ID")),
                                                         new XElement    ("str",  new XAttribute("value", rs.GetValue(1).ToString()), new XAttribute("name", "Description")),
                                                         new XElement    ("int",  new XAttribute("value", rs.GetValue(2).ToString()), new XAttribute("name", "UserID")),
                                                         new XElement    ("abstime",  new XAttribute("value", rs.GetValue(3).ToString()), new XAttribute("name", "StartTime")),
                                                         new XElement    ("abstime",  new XAttribute("value", rs.GetValue(4).ToString()), new XAttribute("name", "EndTime")),
                                                         new XElement    ("int",  new XAttribute("value", rs.GetValue(5).ToString()), new XAttribute("name", "PointID")),
                                                         new XElement    ("int",  new XAttribute("value", rs.GetValue(6).ToString()), new XAttribute("name", "SeriesID"))
                                                        );
                            obj.Add(item);
                        }

                        closure.Document.Root.Add(obj);
                    }
                }
                catch (Exception e)
                {
                    // A failure while reading rows adds an Error2 err; rows already read are lost
                    // because the list is only attached after the loop ends.
                    errt.Add(new XAttribute("display", "Error2: " + e.Message));
                    closure.Document.Root.Add(errt);
                }
                finally
                {
                    // Cleanup errors are swallowed so they cannot hide the reply already built.
                    try
                    {
                        if (rs != null)
                        {
                            rs.Dispose();
                        }
                        sqlcmd.Dispose();
                        sqlconn.Dispose();
                    }
                    catch { }
                }
            }

            return closure;
        }

        //****************************************************

        public XElement changeOverride(XElement sch, 
                                       string   strDradaDorDbConn)
        {
            XElement errt = new XElement("err");

            using (SqlConnection sqlconn = new SqlConnection())
            {
                try
                {
                    // ID and SeriesID elements must exist and SeriesID must be an integer; if not,
                    // the outer catch records Error2 and nothing is updated.
                    string id = sch.XPathSelectElement("//*[@name='ID']").Attribute("value").Value;
                    int seriesID = Convert.ToInt32(sch.XPathSelectElement("//*[@name='SeriesID']").Attribute("value").Value);

                    // One UPDATE is run per element marked update='true'; its name attribute picks
                    // the column, quoted in brackets with any ] doubled, and its value is passed
                    // as the @value parameter.
                    foreach (XElement item in sch.XPathSelectElements("//*[@update='true']"))
                    {
                        string value  = item.Attribute("value").Value;
                        string name   = item.Attribute("name").Value;
                        string strSql = "USE DradaDor UPDATE Overrides SET [" + name.Replace("]", "]]") + "] = @value WHERE ";

                        // A negative SeriesID updates only the row with this ID; otherwise every
                        // row in that series changes, for example all overrides with SeriesID 7.
                        if (seriesID < 0)
                        {
                            strSql = strSql + "ID = @id";
                        }
                        else 
                        {
                            strSql = strSql + "SeriesID = " + seriesID;
                        }

                        sqlconn.ConnectionString = strDradaDorDbConn;
                        SqlCommand sqlcmd = new SqlCommand(strSql, sqlconn);
                        sqlcmd.Parameters.AddWithValue("@value", value);
                        sqlcmd.Parameters.AddWithValue("@id", id);

                        try
                        {
                            sqlconn.Open();
                            sqlcmd.ExecuteNonQuery();

                            // After a successful update the flag is set to false, so the element
                            // no longer matches the update='true' selection.
                            item.Attribute("update").Value = "false";
                            sch.XPathSelectElement("//*[@name='" + name + "']").ReplaceWith(item);
                        }
                        catch (Exception e)
                        {
                            // Each failure adds its own err element.
                            sch.Add(new XElement("err", new XAttribute("display", "Error1: " + e.Message)));
                        }
                        finally
                        {
                            sqlconn.Dispose();
                            sqlcmd.Dispose();
                        }
                    }
                }
                catch (Exception e)
                {
                    errt.Add(new XAttribute("display", "Error2: " + e.Message));
                    sch.Add(errt);
                }
            }
            return sch;
        }
 
        //****************************************************

        public XElement addOverride(XElement sch,
                                    string   strDradaDorDbConn)
        {
            XElement errt = new XElement("err");

            using (SqlConnection sqlconn = new SqlConnection())
            {
                try
                {
                    string id     = "";
                    // The empty column and value lists are filled by inserting each new entry
                    // right after the opening parenthesis, and the trailing SELECT returns the
                    // identity of the new row.
                    string strSql = "USE DradaDor INSERT INTO Overrides() VALUES() SELECT @@IDENTITY AS ID";
                    List<SqlParameter> parameters = new List<SqlParameter>();

                    //make sure userid is defaulted correctly
                    sch.XPathSelectElement("//*[@name='UserID']").Attribute("value").Value = "-1";


                    // Every descendant except ID becomes a column, so each needs name and value
                    // attributes; one missing throws and the outer catch records Error2. Example
                    // with Description then StartTime: after the first step the text holds
                    // Overrides([Description],) VALUES(@p0,), after the second
                    // Overrides([StartTime],[Description],) VALUES(@p1,@p0,), so columns and
                    // parameters stay paired though reversed.
                    foreach (XElement item in sch.Descendants().Where(obj => (obj.Attribute("name").Value != "ID")))
                    {
                        string paramName = "@p" + parameters.Count;
                        strSql = strSql.Replace("Overrides(", "Overrides([" + item.Attribute("name").Value.Replace("]", "]]") + "],");
                        strSql = strSql.Replace("VALUES(",    "VALUES("   + paramName + ",");
                        parameters.Add(new SqlParameter(paramName, item.Attribute("value").Value));
                    }

                    // Drops the trailing comma left inside both lists by the last insertion.
                    strSql = strSql.Replace(",)", ")");

                    
                    sqlconn.ConnectionString = strDradaDorDbConn;
                    SqlCommand sqlcmd = new SqlCommand(strSql, sqlconn);
                    sqlcmd.Parameters.AddRange(parameters.ToArray());
                    SqlDataReader rs  = null;

                    try
                    {
                        sqlconn.Open();
                        rs = sqlcmd.ExecuteReader();

                        // The first result row holds the new identity; it is written into the ID
                        // element so the reply carries the ID of the inserted row.
                        rs.Read();
                        id = rs.GetValue(0).ToString();

                        sch.XPathSelectElement("//*[@name='ID']").Attribute("value").Value = id;

                    }
                    catch (Exception e)
                    {
                        errt.Add(new XAttribute("display", "Error1: " + e.Message));
                        sch.Add(errt);
                    }
                    finally
                    {
                        sqlconn.Close();
                        sqlconn.Dispose();

                        if (rs != null)
                        {
                            rs.Close();
                            rs.Dispose();
                        }
                        sqlcmd.Dispose();
                    }
                }
                catch (Exception e)
                {
                    errt.Add(new XAttribute("display", "Error2: " + e.Message));
                    sch.Add(errt);
                }
            }
            return sch;
        }

        //****************************************************

        public string removeOverride(XElement sch,
                                     string   strDradaDorDbConn)
        {
            // The result is a comma-joined list of deleted IDs, an empty string when nothing
            // matched, or "Error: " followed by the exception message; processDradaDorOverride
            // tells them apart by this text.
            string errors = "";

            using (SqlConnection sqlconn = new SqlConnection())
            {
                try
                {
                    string id       = sch.XPathSelectElement("//*[@name='ID']").Attribute("value").Value;
                    int seriesID    = Convert.ToInt32(sch.XPathSelectElement("//*[@name='SeriesID']").Attribute("value").Value);
                    // OUTPUT deleted.ID makes the DELETE return one row per removed record, so it
                    // is read with a reader like a query.
                    string strSql   = "USE DradaDor DELETE FROM Overrides OUTPUT deleted.ID WHERE ";

                    // As in changeOverride, a negative SeriesID deletes only this ID and any other
                    // value deletes the whole series.
                    if (seriesID < 0)
                    {
                        strSql = strSql + "ID = @id";
                    }
                    else
                    {
                        strSql = strSql + "SeriesID = " + seriesID;
                    }

                    sqlconn.ConnectionString = strDradaDorDbConn;
                    SqlCommand   sqlcmd      = new SqlCommand(strSql, sqlconn);
                    sqlcmd.Parameters.AddWithValue("@id", id);
                    SqlDataReader rs         = null;
             
                    try
                    {
                        sqlconn.Open();
                        rs = sqlcmd.ExecuteReader();

                        if (rs.HasRows)
                        {
                            while (rs.Read())
                            {
                                // Example: deleting rows 12 and 13 builds "12,13," and the TrimEnd
                                // below leaves "12,13".
                                errors = errors + rs.GetValue(0) + ","; 
                            }
                        }
                        
                        errors = errors.TrimEnd(new char[]{ ',' });
                    }
                    catch (Exception e)
                    {
                        errors = "Error: " + e.Message;
                    }
                    finally
                    {
                        if (rs != null)
                        {
                            rs.Close();
                            rs.Dispose();
                        }

                        sqlconn.Close();
                        sqlconn.Dispose();
                        sqlcmd.Dispose();
                    }
                }
                catch (Exception e)
                {
                    // Missing ID or SeriesID elements or a non-integer SeriesID end here, before
                    // any database call.
                    errors = "Error: " + e.Message;
                }
            }
            return errors;
        }

        //****************************************************

        public XDocument getOverridesByPointID(int     id, 
                                               string  strDradaDorDbConn)
        {
            string sql = "";

            // A negative id selects rows whose PointID is 0, not every row; any other id selects
            // rows with that PointID.
            if (id < 0)
            {
                sql = "USE DradaDor SELECT ID, Description, UserID, StartTime, EndTime, PointID, SeriesID FROM Overrides WHERE PointID = 0";
            }
            else
            {
                sql = "USE DradaDor SELECT ID, Description, UserID, StartTime, EndTime, PointID, SeriesID FROM Overrides WHERE PointID = " + id;
            }

            SqlDataReader rs = null;
            XDocument closure = new XDocument();
            XElement errt = new XElement("err");
            // The reply has the same shape as getOverrides: an obj root with one list of ref
            // elements and any err elements.
            closure = XDocument.Parse("<obj href='http://inetsupevisor/schedule'/>");

            using (SqlConnection sqlconn = new SqlConnection())
            {
                sqlconn.ConnectionString = strDradaDorDbConn;

                SqlCommand sqlcmd = new SqlCommand(sql, sqlconn);

                try
                {
                    sqlconn.Open();
                    rs = sqlcmd.ExecuteReader();
                }
                catch (Exception e)
                {
                    errt.Add(new XAttribute("display", "Error1: " + e.Message));
                    closure.Document.Root.Add(errt);
                }

                try
                {
                    // As in getOverrides, a point with no overrides gives an obj root with no
                    // children.
                    if (rs != null && rs.HasRows)
                    {
                        XElement obj = new XElement("list", new XAttribute("name", "exception"), new XAttribute("displayName", "Exceptions"));

                        while (rs.Read())
                        {
                            XElement item = new XElement("ref",
                                                         new XAttribute("of", "/exception"),
                                                         new XAttribute("displayName", rs.GetValue(1).ToString()),
                                                         new XAttribute("name", rs.GetValue(0).ToString()),
                                                         new XElement("int", new XAttribute("value", rs.GetValue(0).ToString()), new XAttribute("name", "ID")),
                                                         new XElement("str", new XAttribute("value", rs.GetValue(1).ToString()), new XAttribute("name", "Description")),
                                                         new XElement("int", new XAttribute("value", rs.GetValue(2).ToString()), new XAttribute("name", "UserID")),
                                                         new XElement("abstime", new XAttribute("value", rs.GetValue(3).ToString()), new XAttribute("name", "StartTime")),
                                                         new XElement("abstime", new XAttribute("value", rs.GetValue(4).ToString()), new XAttribute("name", "EndTime")),
                                                         new XElement("int", new XAttribute("value", rs.GetValue(5).ToString()), new XAttribute("name", "PointID")),
                                                         new XElement("int", new XAttribute("value", rs.GetValue(6).ToString()), new XAttribute("name", "SeriesID"))
                                                        );
                            obj.Add(item);
                        }

                        closure.Document.Root.Add(obj);
                    }
                }
                catch (Exception e)
                {
                    errt.Add(new XAttribute("display", "Error2: " + e.Message));
                    closure.Document.Root.Add(errt);
                }
                finally
                {
                    // Cleanup errors are swallowed here as well, leaving the reply unchanged.
                    try
                    {
                        if (rs != null)
                        {
                            rs.Dispose();
                        }
                        sqlcmd.Dispose();
                        sqlconn.Dispose();
                    }
                    catch { }
                }
            }

            return closure;
        }

    }
}
