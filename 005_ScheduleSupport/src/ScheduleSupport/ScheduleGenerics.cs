/*
 * Looks forward from a start time, in 10-minute steps, for the next moment a scheduled point
 * starts. nextStartDateTime fetches the point's exceptions, holidays and schedules as one XML tree
 * through DradadorScheduledPoint. It then tests each step in a fixed order: exception windows,
 * holiday date ranges, holiday-flagged daily schedules, then ordinary daily schedules. The probe
 * time lives in the compareDate field and the answer in output; the check methods read the first
 * and may set the second. Errors set errorMessage and make a method return a fixed sentinel date.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using System.Xml.XPath;

namespace ScheduleSupport {
  class ScheduleGenerics {
    /// <summary>
    /// Set on failure and not reset at the start of a search.
    /// </summary>
    public string errorMessage = "";
    /// <summary>
    /// Shared with the check methods: compareDate is the time being probed, output the start found.
    /// </summary>
    DateTime output, compareDate;

    public DateTime nextEndDateTime(int schedulePointID, DateTime searchStart, int checkFor) {
      errorMessage = "Function not active, do not use";
      return new DateTime(1974, 2, 7, 0, 0, 0);
    }

    /// <summary>
    /// Steps forward from searchStart in 10-minute increments over at most checkFor minutes.
    /// Example: checkFor 60 tests searchStart+10 through searchStart+60, six probes. If nothing
    /// matches, the result is DateTime.MinValue.
    /// </summary>
    public DateTime nextStartDateTime(int scheduledPointID, DateTime searchStart, int checkFor, string strDradaDorDbConn) {
      // Both fields persist between calls, so each search resets them first.
      compareDate = searchStart;
      output = DateTime.MinValue;
      bool canProvide = false;
      // The request carries op getall and an ID child named ID.
      XElement myScheduledPoint = new XElement("ref", new XAttribute("of", "/scheduledPoint"),
        new XAttribute("op", "getall"), new XElement("int", new XAttribute("value", scheduledPointID), new XAttribute("name", "ID")));
      XElement oDradaDor = new DradadorScheduledPoint(strDradaDorDbConn).processDradaDorScheduledPoint(myScheduledPoint, strDradaDorDbConn);
      // Any err anywhere in the reply aborts the search, and the first one's display text becomes
      // errorMessage.
      foreach (var osErrorNode in oDradaDor.Descendants("err")) {
        errorMessage = osErrorNode.Attribute("display").Value;
        return new DateTime(1974, 2, 7, 0, 0, 0);
      }
      try {
        // checkFor 25 runs the loop for 0, 10 and 20, probing at +10, +20 and +30 minutes; zero or
        // less probes nothing and yields DateTime.MinValue.
        for (int checkMinutes = 0; checkMinutes < checkFor; checkMinutes += 10) {
          compareDate = compareDate.AddMinutes(10);
          // The first probe, and each probe while earlier ones matched, runs in the first phase,
          // where a match records a start but keeps stepping. After a miss, the second phase stops
          // at the next exception or schedule match. So a window already running at searchStart
          // gives way to the next one that begins after a gap. Holiday hits skip a probe in both
          // phases and leave canProvide as it was.
          if (checkMinutes == 0 | canProvide) {
            if (checkExceptions(oDradaDor, true)) {
              canProvide = true;
              continue;
            }
            if (checkForHolidayConflict(oDradaDor, true)) {
              continue;
            }
            if (checkForDailyIsHoliday(oDradaDor, true)) {
              continue;
            }
            canProvide = checkDailySchedule(oDradaDor, true);
          }
          else {
            if (checkExceptions(oDradaDor, true)) {
              break;
            }
            if (checkForHolidayConflict(oDradaDor, true)) {
              continue;
            }
            if (checkForDailyIsHoliday(oDradaDor, true)) {
              continue;
            }
            if (checkDailySchedule(oDradaDor, true)) {
              break;
            }
          }
        }
      }
      catch (Exception x) {
        errorMessage = "Error1:" + x.Message;
        return new DateTime(1974, 2, 7, 0, 0, 0);
      }
      return output;
    }

    /// <summary>
    /// True when compareDate lies in any /exception ref's StartTime..EndTime, both ends inclusive;
    /// output becomes that StartTime. Times must match the M/d/yyyy h:mm:ss tt pattern exactly. A
    /// parse failure or a ref without an of attribute sets Error2 and the sentinel, then returns
    /// false. Callers here always pass startTime true; with false it never matches.
    /// </summary>
    private bool checkExceptions(XElement overrideList, bool startTime) {
      try {
        var NodeSel = from single in overrideList.Descendants()
                      where string.Equals(single.Name.LocalName, "ref")
                      where single.Attribute("of").Value == "/exception"
                      select single;
        foreach (var exceptionRef in NodeSel) {
          DateTime ScheduleStart = DateTime.ParseExact(exceptionRef.XPathSelectElement("*[@name='StartTime']").Attribute("value").Value, "M/d/yyyy h:mm:ss tt", null);
          DateTime ScheduleEnd = DateTime.ParseExact(exceptionRef.XPathSelectElement("*[@name='EndTime']").Attribute("value").Value, "M/d/yyyy h:mm:ss tt", null);
          if (startTime && compareDate.CompareTo(ScheduleStart) >= 0 && compareDate.CompareTo(ScheduleEnd) <= 0) {
            output = ScheduleStart;
            return true;
          }
        }
      }
      catch (Exception x) {
        errorMessage = "Error2:" + x.Message;
        output = new DateTime(1974, 2, 7, 0, 0, 0);
        return false;
      }
      return false;
    }

    /// <summary>
    /// Compares dates only, so a holiday that starts late one evening and ends early two days later
    /// blocks every probe on all three days. Unlike checkExceptions it leaves output alone on a
    /// match.
    /// </summary>
    private bool checkForHolidayConflict(XElement holidayList, bool startTime) {
      try {
        var NodeSel = from single in holidayList.Descendants()
                      where string.Equals(single.Name.LocalName, "ref")
                      where single.Attribute("of").Value == "/holiday"
                      select single;
        foreach (var exceptionRef in NodeSel) {
          DateTime HolidayStart = DateTime.ParseExact(exceptionRef.XPathSelectElement("*[@name='StartDate']").Attribute("value").Value, "M/d/yyyy h:mm:ss tt", null);
          DateTime HolidayEnd = DateTime.ParseExact(exceptionRef.XPathSelectElement("*[@name='EndDate']").Attribute("value").Value, "M/d/yyyy h:mm:ss tt", null);
          if (compareDate.Date.CompareTo(HolidayStart.Date) >= 0 && compareDate.Date.CompareTo(HolidayEnd.Date) <= 0 && startTime) {
            return true;
          }
        }
      }
      catch (Exception x) {
        errorMessage = "Error3:" + x.Message;
        output = new DateTime(1974, 2, 7, 0, 0, 0);
        return false;
      }
      return false;
    }

    /// <summary>
    /// True when compareDate lies in the weekday window of an active /schedule ref flagged
    /// IsHoliday whose EndDateTime is still after compareDate. It uses the same window arithmetic
    /// as checkDailySchedule but never sets output; a hit makes the caller skip the probe.
    /// </summary>
    private bool checkForDailyIsHoliday(XElement scheduleList, bool startTime) {
      try {
        var NodeSel = from single in scheduleList.Descendants()
                      where string.Equals(single.Name.LocalName, "ref")
                      where single.Attribute("of").Value == "/schedule"
                      select single;
        foreach (var exceptionRef in NodeSel) {
          DateTime ScheduleStart = DateTime.ParseExact(exceptionRef.XPathSelectElement("*[@name='StartDateTime']").Attribute("value").Value, "M/d/yyyy h:mm:ss tt", null);
          DateTime ScheduleEnd = DateTime.ParseExact(exceptionRef.XPathSelectElement("*[@name='EndDateTime']").Attribute("value").Value, "M/d/yyyy h:mm:ss tt", null);
          DayOfWeek checkDayOfWeek = compareDate.DayOfWeek;
          bool isactive = Convert.ToBoolean(exceptionRef.XPathSelectElement("*[@name='IsActive']").Attribute("value").Value);
          bool isholiday = Convert.ToBoolean(exceptionRef.XPathSelectElement("*[@name='IsHoliday']").Attribute("value").Value);
          if (ScheduleEnd.CompareTo(compareDate) > 0 & isactive & isholiday) {
            if (ScheduleStart.CompareTo(compareDate) < 0 | // The loop has proceeded to the next day.
              !startTime) {                                // Set all the values to today, isholiday will not show the next day
              // Keeps the stored hour and minute, drops seconds and moves both onto compareDate's
              // day, so a stored 8:00 to 17:00 window becomes today's 8:00 to 17:00.
              ScheduleStart = new DateTime(compareDate.Year, compareDate.Month, compareDate.Day, ScheduleStart.Hour, ScheduleStart.Minute, 0);
              ScheduleEnd = new DateTime(compareDate.Year, compareDate.Month, compareDate.Day, ScheduleEnd.Hour, ScheduleEnd.Minute, 0);
            }
            else {                                          // Else set the day of the week to be Sunday for searching, 
              checkDayOfWeek = DayOfWeek.Sunday;            // because likely we are looking a while away we do not set to days every day or in series
            }
            // Index 0 is Sunday through 6 Saturday, the same numbering DayOfWeek uses.
            bool[] weekday = new bool[7];
            weekday[0] = Convert.ToBoolean(exceptionRef.XPathSelectElement("*[@name='EverySu']").Attribute("value").Value);
            weekday[1] = Convert.ToBoolean(exceptionRef.XPathSelectElement("*[@name='EveryMo']").Attribute("value").Value);
            weekday[2] = Convert.ToBoolean(exceptionRef.XPathSelectElement("*[@name='EveryTu']").Attribute("value").Value);
            weekday[3] = Convert.ToBoolean(exceptionRef.XPathSelectElement("*[@name='EveryWe']").Attribute("value").Value);
            weekday[4] = Convert.ToBoolean(exceptionRef.XPathSelectElement("*[@name='EveryTh']").Attribute("value").Value);
            weekday[5] = Convert.ToBoolean(exceptionRef.XPathSelectElement("*[@name='EveryFr']").Attribute("value").Value);
            weekday[6] = Convert.ToBoolean(exceptionRef.XPathSelectElement("*[@name='EverySa']").Attribute("value").Value);

            int[] arraySkip = new int[0];
            // arraySkip[i] is how many days ahead weekday i lies from checkDayOfWeek, that is (i -
            // day + 7) % 7. On a Wednesday, index 3 gives 0, index 4 gives 1 and index 0 gives 4.
            // In the Sunday case the table runs 0 to 6, so each weekday's window is the stored
            // start shifted by its index.
            switch (checkDayOfWeek) {
              case DayOfWeek.Sunday:
                arraySkip = new int[7] { 0, 1, 2, 3, 4, 5, 6 };
                break;
              case DayOfWeek.Monday:
                arraySkip = new int[7] { 6, 0, 1, 2, 3, 4, 5 };
                break;
              case DayOfWeek.Tuesday:
                arraySkip = new int[7] { 5, 6, 0, 1, 2, 3, 4 };
                break;
              case DayOfWeek.Wednesday:
                arraySkip = new int[7] { 4, 5, 6, 0, 1, 2, 3 };
                break;
              case DayOfWeek.Thursday:
                arraySkip = new int[7] { 3, 4, 5, 6, 0, 1, 2 };
                break;
              case DayOfWeek.Friday:
                arraySkip = new int[7] { 2, 3, 4, 5, 6, 0, 1 };
                break;
              case DayOfWeek.Saturday:
                arraySkip = new int[7] { 1, 2, 3, 4, 5, 6, 0 };
                break;
            }
            if (startTime & isholiday) {
              for (int i = 0; i < weekday.Length; i++) {
                if ((weekday[i] & compareDate.CompareTo(ScheduleStart.AddDays(arraySkip[i])) >= 0 & compareDate.CompareTo(ScheduleEnd.AddDays(arraySkip[i])) <= 0)) {
                  if (startTime) {
                    return true;
                  }
                }
              }
            }
          }
        }
      }
      catch (Exception x) {
        errorMessage = "Error5:" + x.Message;
        output = new DateTime(1974, 2, 7, 0, 0, 0);
        return false;
      }
      return false;
    }

    /// <summary>
    /// Same window test for active, non-holiday schedules, but a match also sets output. Take
    /// compareDate on a Wednesday at 9:10, and a window stored as 8:00 to 17:00 that began earlier,
    /// with EveryWe true. Its times move to Wednesday, arraySkip[3] is 0, and 9:10 lies within
    /// 8:00..17:00, so output becomes Wednesday 8:00 and the result is true.
    /// </summary>
    private bool checkDailySchedule(XElement scheduleList, bool startTime) {
      try {
        var NodeSel = from single in scheduleList.Descendants()
                      where string.Equals(single.Name.LocalName, "ref")
                      where single.Attribute("of").Value == "/schedule"
                      select single;
        foreach (var exceptionRef in NodeSel) {
          DateTime ScheduleStart = DateTime.ParseExact(exceptionRef.XPathSelectElement("*[@name='StartDateTime']").Attribute("value").Value, "M/d/yyyy h:mm:ss tt", null);
          DateTime ScheduleEnd = DateTime.ParseExact(exceptionRef.XPathSelectElement("*[@name='EndDateTime']").Attribute("value").Value, "M/d/yyyy h:mm:ss tt", null);
          DayOfWeek checkDayOfWeek = compareDate.DayOfWeek;
          bool isactive = Convert.ToBoolean(exceptionRef.XPathSelectElement("*[@name='IsActive']").Attribute("value").Value);
          bool isholiday = Convert.ToBoolean(exceptionRef.XPathSelectElement("*[@name='IsHoliday']").Attribute("value").Value);
          if (ScheduleEnd.CompareTo(compareDate) > 0 & isactive & !isholiday) {
            if (ScheduleStart.CompareTo(compareDate) < 0 | // The loop has proceeded to the next day.
              !startTime) {                                // Set all the values to today, isholiday will not show the next day
              ScheduleStart = new DateTime(compareDate.Year, compareDate.Month, compareDate.Day, ScheduleStart.Hour, ScheduleStart.Minute, 0);
              ScheduleEnd = new DateTime(compareDate.Year, compareDate.Month, compareDate.Day, ScheduleEnd.Hour, ScheduleEnd.Minute, 0);
            }
            else {                                          // Else set the day of the week to be Sunday for searching
              checkDayOfWeek = DayOfWeek.Sunday;
            }
            bool[] weekday = new bool[7];
            weekday[0] = Convert.ToBoolean(exceptionRef.XPathSelectElement("*[@name='EverySu']").Attribute("value").Value);
            weekday[1] = Convert.ToBoolean(exceptionRef.XPathSelectElement("*[@name='EveryMo']").Attribute("value").Value);
            weekday[2] = Convert.ToBoolean(exceptionRef.XPathSelectElement("*[@name='EveryTu']").Attribute("value").Value);
            weekday[3] = Convert.ToBoolean(exceptionRef.XPathSelectElement("*[@name='EveryWe']").Attribute("value").Value);
            weekday[4] = Convert.ToBoolean(exceptionRef.XPathSelectElement("*[@name='EveryTh']").Attribute("value").Value);
            weekday[5] = Convert.ToBoolean(exceptionRef.XPathSelectElement("*[@name='EveryFr']").Attribute("value").Value);
            weekday[6] = Convert.ToBoolean(exceptionRef.XPathSelectElement("*[@name='EverySa']").Attribute("value").Value);
            int[] arraySkip = new int[0];
            switch (checkDayOfWeek) {
              case DayOfWeek.Sunday:
                arraySkip = new int[7]{0, 1, 2, 3, 4, 5, 6};
                break;
              case DayOfWeek.Monday:
                arraySkip = new int[7] {6, 0, 1, 2, 3, 4, 5};
                break;
              case DayOfWeek.Tuesday:
                arraySkip = new int[7] {5, 6, 0, 1, 2, 3, 4};
                break;
              case DayOfWeek.Wednesday:
                arraySkip = new int[7] {4, 5, 6, 0, 1, 2, 3};
                break;
              case DayOfWeek.Thursday:
                arraySkip = new int[7] {3, 4, 5, 6, 0, 1, 2};
                break;
              case DayOfWeek.Friday:
                arraySkip = new int[7] {2, 3, 4, 5, 6, 0, 1};
                break;
              case DayOfWeek.Saturday:
                arraySkip = new int[7]{1, 2, 3, 4, 5, 6, 0};
                break;
            }
            if (startTime & !isholiday) {
              for (int i = 0; i < weekday.Length; i++) {
                // Weekdays are tried Sunday to Saturday and the first hit wins, with both ends of
                // the range inclusive.
                if ((weekday[i] & compareDate.CompareTo(ScheduleStart.AddDays(arraySkip[i])) >= 0 & compareDate.CompareTo(ScheduleEnd.AddDays(arraySkip[i])) <= 0)) {
                  output = ScheduleStart.AddDays(arraySkip[i]);
                  return true;
                }
              }
            }
          }
        }
      }
      catch (Exception x) {
        // Each check has its own prefix (Error2, Error3, Error5, Error7), so errorMessage shows
        // which one failed; the sentinel replaces any start found earlier.
        errorMessage = "Error7:" + x.Message;
        output = new DateTime(1974, 2, 7, 0, 0, 0);
        return false;
      }
      return false;
    }
  }
}
