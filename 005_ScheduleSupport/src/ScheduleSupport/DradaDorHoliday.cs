/*
 * Handles holiday requests, given as XML elements, against the Holidays table in SQL Server.
 * processDradaDorHoliday copies the incoming element into the holiday field, reads its op
 * attribute and routes the copy to one of four query methods. The get case builds a result
 * document and keeps one record from it. The change and add cases edit the copy in place. The
 * remove case returns a comma-separated ID string, which is turned back into ID elements. Each
 * query method opens its own connection from the string it is given, and failures come back as err
 * elements with a display attribute, not as exceptions.
 */
using System;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Xml.XPath;

namespace ScheduleSupport {
  class DradaDorHoliday {
    /// <summary>
    /// Replaced and returned on every call, so it holds the last processed request.
    /// </summary>
    public XElement holiday = new XElement("holiday");

    public DradaDorHoliday(string sqlConnection) {
    }

    /// <summary>
    /// The op value is lowercased before matching, so Get or GET act like get; any other op returns
    /// the copy unchanged.
    /// </summary>
    public XElement processDradaDorHoliday(XElement inScheduleDoc, string strDradaDorDbConn) {
      XElement ErrorEl = new XElement("err");

      // Working on a deep copy leaves the caller's element untouched; change and add edit this
      // copy, which is why their return values are not used below.
      holiday = new XElement(inScheduleDoc);

      string Operation = "get";

      try {
        // A missing op attribute makes Attribute return null, so .Value throws and the catch
        // returns at once with an err child.
        Operation = holiday.Attribute("op").Value;
      }
      catch (Exception ex) {
        ErrorEl.Add(new XAttribute("display", "The xml is missing an 'op' attribute " + ex.Message));
        holiday.Add(ErrorEl);
        return holiday;
      }

      switch (Operation.ToLower()) {
        case "get":
          // Only the first "/holiday" ref is returned. With no matching row, or when the query
          // reports an error, the request comes back with an "err" child instead.
          XDocument holidayDoc = getHolidays(Convert.ToInt32(holiday.XPathSelectElement("*[@name='ID']").Attribute("value").Value), strDradaDorDbConn);
          // A negative ID makes getHolidays return every row, so this then keeps the first holiday
          // of the whole table.
          XElement foundHoliday = holidayDoc.XPathSelectElement("//*[@of='/holiday']");
          if (foundHoliday != null) {
            holiday = foundHoliday;
          }
          else {
            // getHolidays puts an err directly under its root when opening, executing or reading
            // fails; its text is preferred over the generic not-found message.
            XElement queryErr = holidayDoc.Root.Element("err");
            string queryMsg = queryErr != null ? (string)queryErr.Attribute("display") : null;
            ErrorEl.Add(new XAttribute("display", queryMsg ?? "The Holiday was not found."));
            holiday.Add(ErrorEl);
          }
          break;
        case "change":
          changeHoliday(holiday, strDradaDorDbConn);
          break;
        case "add":
          addHoliday(holiday, strDradaDorDbConn);
          break;
        case "remove":
          // An empty result (no rows deleted) or an "Error: ..." result goes to the error branch.
          string removedIDs = removeHoliday(holiday, strDradaDorDbConn);
          // "7,8" gives two entries; an empty string would give one empty entry, which the length
          // check below keeps out.
          string[] returnedIDs = removedIDs.Split(',');
          if (removedIDs.Length > 0 && !removedIDs.StartsWith("Error")) {
            // All descendant elements go while the request's own attributes such as op stay, so
            // the reply lists only the deleted IDs, one int element each.
            holiday.Descendants().Remove();
            for (int i = 0; i < returnedIDs.Length; i++) {
              holiday.Add(new System.Xml.Linq.XElement("int", new XAttribute("value", returnedIDs[i]), new XAttribute("name", "ID")));
            }
          }
          else {
            ErrorEl.Add(new XAttribute("display", "The Holiday was not deleted, please see your system administrator for help."));
            holiday.Add(ErrorEl);
          }
          break;
        default:
          break;
      }
      return holiday;
    }

    /// <summary>
    /// Column positions are fixed: 0 ID, 1 HolidayName, 2 HolidayDate, 3 StartDate, 4 EndDate, 5
    /// SeriesID. Values are written with ToString, so dates take the current culture's format. With
    /// no rows the root gets no list child.
    /// </summary>
    public XDocument getHolidays(int id, string strDradaDorDbConn) {
      string strSQL = "";
      if (id < 0) {
        strSQL = "USE DradaDor SELECT ID, HolidayName, HolidayDate, StartDate, EndDate, SeriesID FROM Holidays WHERE ID > 0";
      }
      else {
        strSQL = "USE DradaDor SELECT ID, HolidayName, HolidayDate, StartDate, EndDate, SeriesID FROM Holidays WHERE ID = " + id;
      }
      SqlDataReader dr = null;
      XDocument outXMLDoc = new XDocument();
      XElement ErrorEl = new XElement("err");

      outXMLDoc = XDocument.Parse("<obj href='http://schedhost.example/schedule'/>");

      using (SqlConnection conn = new SqlConnection()) {
        conn.ConnectionString = strDradaDorDbConn;
        SqlCommand com = new SqlCommand(strSQL, conn);
        try {
          conn.Open();
          dr = com.ExecuteReader();
        }
        catch (Exception ex) {
          // The Error1 prefix marks failure to open or execute; Error2 below marks failure while
          // reading rows.
          ErrorEl.Add(new XAttribute("display", "Error1: " + ex.Message));
          outXMLDoc.Document.Root.Add(ErrorEl);
        }
        try {
          // If opening or executing failed, dr is still null and the error is already recorded.
          if (dr != null && dr.HasRows) {
            XElement lstHoliday = new XElement("list", new XAttribute("name", "holiday"), new XAttribute("displayName", "Holidays"));
            while (dr.Read()) {
              XElement holEl = new XElement("ref",
                new XAttribute("of", "/holiday"),
                new XAttribute("displayName", dr.GetValue(1).ToString()),
                new XAttribute("name", dr.GetValue(0).ToString()),
                new XElement("int", new XAttribute("value", dr.GetValue(0).ToString()), new XAttribute("name", "ID")),
                new XElement("str", new XAttribute("value", dr.GetValue(1).ToString()), new XAttribute("name", "HolidayName")),
                new XElement("abstime", new XAttribute("value", dr.GetValue(2).ToString()), new XAttribute("name", "HolidayDate")),
                new XElement("abstime", new XAttribute("value", dr.GetValue(3).ToString()), new XAttribute("name", "StartDate")),
                new XElement("abstime", new XAttribute("value", dr.GetValue(4).ToString()), new XAttribute("name", "EndDate")),
                new XElement("int", new XAttribute("value", dr.GetValue(5).ToString()), new XAttribute("name", "SeriesID")));
              lstHoliday.Add(holEl);
            }
            // Attached only after every row is read, so a failure mid-read leaves no partial list,
            // only the Error2 element.
            outXMLDoc.Document.Root.Add(lstHoliday);
          }
        }
        catch (Exception ex) {
          ErrorEl.Add(new XAttribute("display", "Error2: " + ex.Message));
          outXMLDoc.Document.Root.Add(ErrorEl);
        }
        finally {
          // Disposal errors are swallowed so they cannot replace the result already built.
          try {
            if (dr != null) {
              dr.Dispose();
            }
            com.Dispose();
            conn.Dispose();
          }
          catch { }
        }
      }
      return outXMLDoc;
    }


    /// <summary>
    /// Sends one UPDATE per element flagged update='true'. A SeriesID of zero or more updates every
    /// row in that series, and a negative one updates only the matching ID. A failed update adds
    /// Error1 and moves on to the next element. A failure reading ID or SeriesID adds Error2 and
    /// stops.
    /// </summary>
    public XElement changeHoliday(XElement sch, string strDradaDorDbConn) {
      XElement ErrorEl = new XElement("err");
      using (SqlConnection conn = new SqlConnection()) {
        try {
          // The // paths search the whole tree sch belongs to, and the first match in document
          // order is used.
          string strID = sch.XPathSelectElement("//*[@name='ID']").Attribute("value").Value;
          int intSeriesID = Convert.ToInt32(sch.XPathSelectElement("//*[@name='SeriesID']").Attribute("value").Value);
          foreach (var DirtySale in sch.XPathSelectElements("//*[@update='true']")) {
            string value = DirtySale.Attribute("value").Value;
            string name = DirtySale.Attribute("name").Value;
            // The element's name becomes the column, with closing brackets doubled to stay inside
            // the bracketed identifier.
            string strSQL = "USE DradaDor UPDATE Holidays SET [" + name.Replace("]", "]]") + "] = @value WHERE ";
            if (intSeriesID < 0) {
              strSQL += "ID = @id";
            }
            else {
              strSQL += "SeriesID = " + intSeriesID;
            }
            conn.ConnectionString = strDradaDorDbConn;
            SqlCommand com = new SqlCommand(strSQL, conn);
            com.Parameters.AddWithValue("@value", value);
            if (intSeriesID < 0) {
              com.Parameters.AddWithValue("@id", strID);
            }
            try {
              conn.Open();
              com.ExecuteNonQuery();
              // The flag is cleared only after success, so a failed element stays marked for the
              // next call.
              DirtySale.Attribute("update").Value = "false";
              sch.XPathSelectElement("//*[@name='" + name + "']").ReplaceWith(DirtySale);
            }
            catch (Exception e) {
              sch.Add(new XElement("err", new XAttribute("display", "Error1: " + e.Message)));
            }
            finally {
              conn.Dispose();
              com.Dispose();
            }
          }
        }
        catch (Exception ex) {
          ErrorEl.Add(new XAttribute("display", "Error2: " + ex.Message));
          sch.Add(ErrorEl);
        }
      }
      return sch;
    }

    public XElement addHoliday(XElement sch, string strDradaDorDbConn) {
      XElement ErrorEl = new XElement("err");
      using (SqlConnection conn = new SqlConnection()) {
        try {
          string Identity = "";
          string strSQL = "USE DradaDor INSERT INTO Holidays() VALUES() SELECT @@IDENTITY AS ID";
          List<SqlParameter> insParams = new List<SqlParameter>();
          // A descendant without a name attribute throws here; the outer catch records Error2 and
          // nothing is inserted.
          foreach (XElement ins in sch.Descendants().Where(obj => obj.Attribute("name").Value != "ID")) {
            string paramName = "@p" + insParams.Count;
            strSQL = strSQL.Replace("Holidays(", "Holidays([" + ins.Attribute("name").Value.Replace("]", "]]") + "],");
            strSQL = strSQL.Replace("VALUES(", "VALUES(" + paramName + ",");
            insParams.Add(new SqlParameter(paramName, ins.Attribute("value").Value));
          }
          strSQL = strSQL.Replace(",)", ")");
          conn.ConnectionString = strDradaDorDbConn;
          SqlCommand com = new SqlCommand(strSQL, conn);
          com.Parameters.AddRange(insParams.ToArray());
          try {
            conn.Open();
            SqlDataReader myDataReader = com.ExecuteReader();
            // SELECT @@IDENTITY yields one row holding the identity just created in this session,
            // and it is copied into the ID element so the caller sees the new key.
            myDataReader.Read();
            Identity = myDataReader.GetValue(0).ToString();
            sch.XPathSelectElement("//*[@name='ID']").Attribute("value").Value = Identity;
          }
          catch (Exception ex) {
            ErrorEl.Add(new XAttribute("display", "Error1: " + ex.Message));
            sch.Add(ErrorEl);
          }
          finally {
            conn.Dispose();
            com.Dispose();
          }

        }
        catch (Exception ex) {
          ErrorEl.Add(new XAttribute("display", "Error2: " + ex.Message));
          sch.Add(ErrorEl);
        }
      }
      return sch;
    }

    /// <summary>
    /// Deletes by ID when SeriesID is negative, otherwise the whole series. Returns the deleted IDs
    /// from the OUTPUT clause joined by commas, an empty string when nothing was deleted, or text
    /// starting "Error: " on failure, which is what the remove case tests.
    /// </summary>
    public string removeHoliday(XElement sch, string strDradaDorDbConn) {
      string returnData = "";
      using (SqlConnection conn = new SqlConnection()) {
        try {
          string strID = sch.XPathSelectElement("//*[@name='ID']").Attribute("value").Value;
          int intSeriesID = Convert.ToInt32(sch.XPathSelectElement("//*[@name='SeriesID']").Attribute("value").Value);
          string strSQL = "USE DradaDor DELETE FROM Holidays OUTPUT deleted.ID WHERE ";
          if (intSeriesID < 0) {
            strSQL += "ID = @id";
          }
          else {
            strSQL += "SeriesID = " + intSeriesID;
          }
          conn.ConnectionString = strDradaDorDbConn;
          SqlCommand com = new SqlCommand(strSQL, conn);
          if (intSeriesID < 0) {
            com.Parameters.AddWithValue("@id", strID);
          }
          SqlDataReader dr = null;
          try {
            conn.Open();
            dr = com.ExecuteReader();
            if (dr.HasRows) {
              while (dr.Read()) {
                returnData += dr.GetValue(0).ToString() + ",";
              }
            }
            // Drops the comma after the last ID; with no rows the string stays empty.
            returnData = returnData.TrimEnd(',');
          }
          catch (Exception ex) {
            returnData = "Error: " + ex.Message;
          }
          finally {
            if (dr != null) {
              dr.Close();
              dr.Dispose();
            }
            conn.Close();
            conn.Dispose();
            com.Dispose();
          }
        }
        catch (Exception ex) {
          returnData = "Error: " + ex.Message;
        }
      }
      return returnData;
    }
  }
}
