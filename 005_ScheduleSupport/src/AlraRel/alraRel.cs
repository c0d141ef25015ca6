/*
 * Collects helper routines used across the program. It picks a local IPv4 address by interface
 * type, writes log entries to a SQL table, a daily text file and a shared in-memory message
 * buffer, and reads and updates Config properties. It also applies a semicolon-separated list of
 * arithmetic steps to point values, builds XML site lists from Ddns and WhatsMyIp rows, resolves
 * HMI URLs, and finds schedule times. Each database method opens and disposes its own
 * SqlConnection from a connection string the caller supplies. Most methods swallow exceptions and
 * return empty strings, sentinels or XML error elements instead of throwing. The only shared state
 * is the static fields, chiefly the messages buffer that ws prepends to and GetMessages reads.
 */
#region

using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Xml;

using ScheduleSupport;

#endregion

namespace AlraRel
{
    /// <summary>
    /// Instance methods hold no per-instance state; everything they share lives in the static
    /// fields, so separate alraRel objects see the same values.
    /// </summary>
    public class alraRel
    {
        /// <summary>
        /// Static, so one value is shared by every alraRel instance; it starts at -1.
        /// </summary>
        public static int intInstanceNumber = -1;
        /// <summary>
        /// Rolling log text that ws prepends to, newest entry first; GetMessages exposes it. Being
        /// static, entries written through any instance appear in every instance.
        /// </summary>
        public static string messages = "msg: ";
        public static string strLnsNetworkName;
        public static string strLnsNetworkInterfaceName;
        /// <summary>
        /// Starts as the IPv4 loopback address until some caller assigns another value.
        /// </summary>
        public static string inetIpAddress = "127.0.0.1";
        /// <summary>
        /// Static application name; ws takes its own appName parameter, which hides this field
        /// inside ws.
        /// </summary>
        public static string appName;

        /// <summary>
        /// Returns the shared static buffer, so it reflects ws calls made through any instance.
        /// </summary>
        public string GetMessages
        {
            get { return messages; }
        }

        /// <summary>
        /// Chooses between the Ethernet and PPP lookups: with prefrenceVpn the PPP address is tried
        /// first, otherwise Ethernet first, and the other type is the fallback when the first
        /// yields an empty string. Any exception from the interface enumeration ends in an empty
        /// result.
        /// </summary>
        public string GetEthernetIP(bool prefrenceVpn = false)
        {
            try
            {
                // Starts empty so that a lookup finding nothing leaves a value that
                // string.IsNullOrEmpty recognises as "try the other type".
                var returnIp = string.Empty;
                if (prefrenceVpn)
                {
                    // VPN-first branch: returns from here, so the Ethernet-first code below runs
                    // only when prefrenceVpn is false.
                    returnIp = GetVpnIp();
                    if (string.IsNullOrEmpty(returnIp))
                    {
                        returnIp = GetEthernetIp();
                    }
                    return returnIp;
                }
                returnIp = GetEthernetIp();
                // The fallback runs only on an empty string; a found Ethernet address is returned
                // even when a VPN is also up.
                if (string.IsNullOrEmpty(returnIp))
                {
                    returnIp = GetVpnIp();
                }

                return returnIp;
            }
            catch
            {
                // ignored
            }
            return string.Empty;
        }

        /// <summary>
        /// Returns the first IPv4 unicast address of the first operational Ethernet interface, in
        /// the order GetAllNetworkInterfaces reports them. IPv6 addresses are skipped, and an empty
        /// string means no match.
        /// </summary>
        private string GetEthernetIp()
        {
            foreach (var ni in NetworkInterface.GetAllNetworkInterfaces())
            {
                if (ni.NetworkInterfaceType == NetworkInterfaceType.Ethernet)
                {
                    if (ni.OperationalStatus == OperationalStatus.Up)
                    {
                        foreach (var ip in ni.GetIPProperties().UnicastAddresses)
                        {
                            // Only InterNetwork (IPv4) passes; an interface with only IPv6
                            // addresses is passed over and the search moves on to the next
                            // interface.
                            if (ip.Address.AddressFamily == AddressFamily.InterNetwork)
                            {
                                return ip.Address.ToString();
                            }
                        }
                    }
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Same search as GetEthernetIp but limited to Ppp interfaces, which is how dial-up and
        /// many VPN adapters are typed.
        /// </summary>
        private string GetVpnIp()
        {
            foreach (var ni in NetworkInterface.GetAllNetworkInterfaces())
            {
                if (ni.NetworkInterfaceType == NetworkInterfaceType.Ppp)
                {
                    if (ni.OperationalStatus == OperationalStatus.Up)
                    {
                        foreach (var unicastAddressInformation in ni.GetIPProperties().UnicastAddresses)
                        {
                            var ip = unicastAddressInformation;
                            if (ip.Address.AddressFamily == AddressFamily.InterNetwork)
                            {
                                return ip.Address.ToString();
                            }
                        }
                    }
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Same search for Wireless80211 interfaces. It has no try block, so an exception from the
        /// interface APIs reaches the caller.
        /// </summary>
        public string GetEthernetIPWiFi()
        {
            foreach (var ni in NetworkInterface.GetAllNetworkInterfaces())
            {
                if (ni.NetworkInterfaceType == NetworkInterfaceType.Wireless80211)
                {
                    if (ni.OperationalStatus == OperationalStatus.Up)
                    {
                        foreach (var ip in ni.GetIPProperties().UnicastAddresses)
                        {
                            if (ip.Address.AddressFamily == AddressFamily.InterNetwork)
                            {
                                return ip.Address.ToString();
                            }
                        }
                    }
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Tries sources in a fixed order: VPN, then Ethernet (both through GetEthernetIP(true)),
        /// then WiFi, and finally any operational interface of any type. The result is empty only
        /// if every stage finds no IPv4 address or GetEthernetIP swallowed an exception.
        /// </summary>
        public string GetAnyNetworkThatIsOperational()
        {
            var netIp = GetEthernetIP(true); //vpn has preference
            if (string.IsNullOrEmpty(netIp))
            {
                netIp = GetEthernetIPWiFi();
                if (string.IsNullOrEmpty(netIp))
                {
                    // if not vpn or wifi then just use any network connection
                    foreach (var ni in NetworkInterface.GetAllNetworkInterfaces())
                    {
                        // This last stage has no interface-type filter, so any interface reported
                        // as Up, including loopback if listed so, can supply the address.
                        if (ni.OperationalStatus == OperationalStatus.Up)
                        {
                            foreach (var ip in ni.GetIPProperties().UnicastAddresses)
                            {
                                if (ip.Address.AddressFamily == AddressFamily.InterNetwork)
                                {
                                    // The loops do not stop on a match, so the last IPv4 address
                                    // of the last operational interface is the one returned, not
                                    // the first.
                                    netIp = ip.Address.ToString();
                                }
                            }
                        }
                    }
                }
            }
            return netIp;
        }

        /// <summary>
        /// Inserts one DailyLog row. Failures of connection or insert are swallowed, so a logging
        /// problem never interrupts the caller and is never reported.
        /// </summary>
        public void LogThis(DateTime eventTime, string message, string category, int userID, string program, string userLocation, string strConnInetLogs)
        {
            // USE InetLogs selects the database inside the batch, so the default database in
            // strConnInetLogs does not matter as long as the login can reach InetLogs.
            var sql = "USE InetLogs " +
                      "INSERT INTO DailyLog(EventTime, Message, Category, UserID, Program, UserLocation) VALUES (" +
                      "@eventTime, @message, @category, @userID, @program, @userLocation)";

            var myConnection = new SqlConnection(strConnInetLogs);
            var myCommand = new SqlCommand(sql, myConnection);
            // The time and user ID are sent as strings in the current culture's format, leaving
            // SQL Server to convert them to the column types. Null text arguments are sent as
            // empty strings, not DBNull.
            myCommand.Parameters.AddWithValue("@eventTime", eventTime.ToString());
            myCommand.Parameters.AddWithValue("@message", message ?? string.Empty);
            myCommand.Parameters.AddWithValue("@category", category ?? string.Empty);
            myCommand.Parameters.AddWithValue("@userID", userID.ToString());
            myCommand.Parameters.AddWithValue("@program", program ?? string.Empty);
            myCommand.Parameters.AddWithValue("@userLocation", userLocation ?? string.Empty);
            try
            {
                // Open is inside the try, so an unreachable server ends quietly in the empty
                // catch.
                myConnection.Open();
                myCommand.ExecuteNonQuery();
            }
            catch (Exception)
            {
            }
            finally
            {
                // Runs whether or not the insert succeeded, so the connection is released on every
                // path.
                myConnection.Dispose();
                myCommand.Dispose();
            }
        }

        /// <summary>
        /// Stamps msg with the current local time. When writeToLog is set and the log folder
        /// exists, it appends the stamped text to a per-application daily file. In every case it
        /// prepends the text to the shared messages buffer.
        /// </summary>
        public void ws(string msg, bool writeToLog, string appName)
        {
            string fileName;

            //build a meassage to be wrote to a text file for troubleshooting
            msg = DateTime.Now.Day + "/" + DateTime.Now.Month + "/" + DateTime.Now.Year + " " + DateTime.Now.Hour + ":" + DateTime.Now.Minute + ":" + DateTime.Now.Second + " - " + msg;
            //do it
            if (Directory.Exists(@"C:\LonWorks\Apps\ELLALIX\Logs"))
            {
                // this folder will only exist if on a tablet or the MC4. We must assume it exists because it should exist on OVATION and VisibleAlarms RDS server PC's
                try
                {
                    // The yy-MM-dd suffix gives one file per application per day, so entries for
                    // the same appName and day accumulate in the same file.
                    fileName = @"C:\LonWorks\Apps\ELLALIX\Logs\" + appName + "_" + DateTime.Now.ToString("yy-MM-dd") + ".txt";
                    // The folder test comes first, so with writeToLog false or the folder missing
                    // the file step is skipped and only the in-memory buffer is updated.
                    if (writeToLog)
                    {
                        // Opens in append mode with ASCII encoding, so any non-ASCII character in
                        // the message is written as '?'.
                        var Outfile = new StreamWriter(fileName, true, Encoding.ASCII);
                        // The line break is written before the text, so each entry starts on its
                        // own line and a new file begins with an empty line.
                        Outfile.Write("\r\n" + msg);
                        Outfile.Close();
                        Outfile.Dispose();
                    }
                }
                catch (Exception)
                {
                }
            }
            //write to msg window

            try
            {
                // Because new entries are prepended, the first 8000 characters are the newest.
                // Cutting there once the buffer passes 10000 characters keeps it bounded: a
                // 10001-character buffer drops to 8000 before the next entry is added.
                if (messages.Length > 10000)
                {
                    //only need the most recent 8000 characters anyway
                    messages = messages.Substring(0, 8000);
                }
                // The ^> marker plus CRLF ends each entry, so the newest entry sits at the top of
                // the buffer.
                messages = msg + "^>\r\n" + messages;
            }
            catch (Exception)
            {
            }
        }

        //this will get the value of a main property
        // mainly used for server machines
        public string GetMainProp(string PropertyName, int InstanceNumber, string strDradaDorDbConn)
        {
            // Stays empty unless a matching Config row is read, so the caller receives "" for a
            // missing property and for most read failures.
            var ServerAddress = "";
            var sql = "USE DradaDor SELECT * FROM Config WHERE PropertyName = @propertyName" +
                      " and InstanceNumber = @instanceNumber";
            using (var myConnection = new SqlConnection(strDradaDorDbConn))
            {
                // Open is outside any try, so a failure to connect propagates to the caller
                // instead of yielding "".
                myConnection.Open();
                var myCommand = new SqlCommand(sql, myConnection);
                myCommand.Parameters.AddWithValue("@propertyName", PropertyName ?? string.Empty);
                myCommand.Parameters.AddWithValue("@instanceNumber", InstanceNumber);
                SqlDataReader myReader = null;
                try
                {
                    // If execution fails, myReader stays null. The HasRows check below then throws
                    // NullReferenceException, which the second catch absorbs, so the method
                    // returns "".
                    myReader = myCommand.ExecuteReader();
                }
                catch (Exception)
                {
                }


                try
                {
                    if (myReader.HasRows)
                    {
                        while (myReader.Read())
                        {
                            // Column index 2 of SELECT * is the third column in the table's own
                            // order, so reordering Config's columns changes what is returned. With
                            // several matching rows, the last row read wins.
                            ServerAddress = Convert.ToString(myReader.GetValue(2));
                        }
                    }
                }
                catch (Exception)
                {
                }
                finally
                {
                    // The reader is disposed before the command and connection; the surrounding
                    // using block disposes the connection again, which has no further effect.
                    if (myReader != null)
                        myReader.Dispose();
                    myCommand.Dispose();
                    myConnection.Dispose();
                }
            }

            return ServerAddress;
        }

        /// <summary>
        /// Applies readArgs, a semicolon list of NAME=number steps, in order to valueRaw parsed as
        /// a double, and returns the result as a string. Example: valueRaw "3.14159" with
        /// "MUL=2;DEC=2" gives 6.28318, then 6.28, returned as "6.28".
        /// </summary>
        public string CalcPointValue(string valueRaw, string readArgs)
        {
            var calculatedValue = "";
            double valueCalculating = double.MinValue;

            // Only an exactly empty readArgs skips the calculation; any other string, even one
            // holding no valid steps, sends the value through parse and format.
            if (readArgs == "")
            {
                //if not ReadArgs then just return rawValue
                calculatedValue = valueRaw;
            }
            else
            {
                //otherwise, we need to do calculations
                //we will be calculating multiple funcions so our valueCalculating if of type double to do the calucations accurately at the last round calculation all the other ones were rounding incorrectly

                //do we have a double number to start with?
                var hasValue = false;
                try
                {
                    // Parsing uses the current culture, so the decimal separator in valueRaw must
                    // match the machine's settings.
                    valueCalculating = Convert.ToDouble(valueRaw);
                    hasValue = true;
                }
                catch
                {
                    hasValue = false;
                }

                // A raw value that is not a number is returned unchanged further down, whatever
                // readArgs contains.
                if (hasValue)
                {
                    // Splitting on ';' gives at least one element even for a string without
                    // semicolons, so a single step such as "ADD=5" is handled by the same loop.
                    var readArgsList = readArgs.Split(new[] { ';' });
                    if (readArgsList.Length > 0)
                    {
                        for (var argsCount = 0; argsCount < readArgsList.Length; argsCount++)
                        {
                            double valueParameter = 0;
                            var hasParamValue = false;
                            // Each step is split on '='. For "ADD" with no '=', funArgs has one
                            // element, funArgs[1] throws and the catch marks the step as having no
                            // parameter.
                            var funArgs = readArgsList[argsCount].Split(new[] { '=' });
                            try
                            {
                                // The parameter must parse as a double for the step to run; for
                                // example "ADD=x" is skipped entirely.
                                valueParameter = Convert.ToDouble(funArgs[1]);
                                hasParamValue = true;
                            }
                            catch
                            {
                                hasParamValue = false;
                            }

                            // A step without a numeric parameter is skipped, including trig steps
                            // that do not use their parameter.
                            if (funArgs.Length > 0 & hasParamValue)
                            {
                                // ToUpper makes step names case-insensitive, so "mul=2" works too.
                                // Unrecognised names fall through the switch and leave the value
                                // untouched.
                                switch (funArgs[0].ToUpper())
                                {
                                    case "ADD":
                                        valueCalculating = valueCalculating + valueParameter;
                                        break;

                                    case "MUL":
                                        valueCalculating = valueCalculating * valueParameter;
                                        break;

                                    case "DIV":
                                        // Division by zero is skipped, so "DIV=0" leaves the value
                                        // as it was instead of producing infinity.
                                        if (valueParameter != 0)
                                        {
                                            valueCalculating = valueCalculating / valueParameter;
                                        }
                                        break;

                                    case "POW":
                                        valueCalculating = Math.Pow(valueCalculating, valueParameter);
                                        break;

                                    case "COS":
                                        // COS, SIN and TAN treat the current value as degrees and
                                        // ignore their parameter, which still has to be numeric.
                                        // Example: 30 with "SIN=0" gives about 0.5.
                                        valueCalculating = Math.Cos((Math.PI * valueCalculating) / 180);
                                        break;

                                    case "SIN":
                                        valueCalculating = Math.Sin((Math.PI * valueCalculating) / 180);
                                        break;

                                    case "TAN":
                                        valueCalculating = Math.Tan((Math.PI * valueCalculating) / 180);
                                        break;

                                    case "DEC":
                                        var numDec = 2;
                                        try
                                        {
                                            // Convert.ToInt16 rounds to the nearest whole number
                                            // with ties to even, so "DEC=2.6" keeps 3 places. A
                                            // parameter outside the Int16 range throws and falls
                                            // back to 2 places.
                                            numDec = Convert.ToInt16(valueParameter);
                                        }
                                        catch
                                        {
                                            numDec = 2;
                                        }
                                        // Rounding happens at the point where DEC appears in the
                                        // list, so steps listed after it can bring back extra
                                        // decimals.
                                        valueCalculating = Math.Round(valueCalculating, numDec);
                                        break;
                                }
                            }
                        }
                    }

                    //but now in a string
                    calculatedValue = valueCalculating.ToString();
                }
                else
                {
                    // The unparsed raw text is passed through as is when it is not a number.
                    calculatedValue = valueRaw;
                }
            }
            // Formatting in the non-empty readArgs path uses the current culture's double
            // ToString, so the output separator follows machine settings as the input parsing
            // does.
            return calculatedValue;
        }

        /// <summary>
        /// Builds &lt;node label="DradaDor"&gt; with one &lt;site&gt; per Ddns row. The row's
        /// private and public addresses are each combined with the scheme, port and path of its
        /// URL1.
        /// </summary>
        public XmlDocument GetURL1(string strConnInetLogs, string[] ids, string strDradaDorDbConn)
        {
            //  Create XML document to be returned
            var origionalDevicesXML = new XmlDocument();


            //  Load default XML into XML document
            origionalDevicesXML.LoadXml("<node label=\"DradaDor\"></node>");

            // The using block and the finally both dispose the connection; the finally also
            // releases the reader and command on every path.
            using (var myConnection = new SqlConnection(strDradaDorDbConn))
            {
                // The query ends in WHERE so the branch below must always add a condition to
                // complete the SQL.
                var sql = "USE DradaDor SELECT " +
                          "ID, IpAddressPrivate, IpAddressPublic, URL1, URLDescription1, JobID, CustomerID " +
                          "FROM Ddns WHERE ";

                // With no ids, ID > 0 stands in as the condition, selecting every row with a
                // positive ID.
                if (ids.Length == 0)
                {
                    //  No specific devices to be returned; return all devices
                    sql = sql + " (ID > 0)";
                }
                else
                {
                    // Several ids are joined with OR, so a row matching any of them is
                    // returned.
                    for (var i = 0; i < ids.Length; i++)
                    {
                        //  only insert a specific ID
                        sql = sql + "ID = @id" + i + " OR ";
                    }
                    //  Trim trailing "OR" text.
                    sql = sql.TrimEnd(new[] { ' ', 'O', 'R', ' ' });
                }


                //  //  Construct SQL command

                var myCommand = new SqlCommand(sql, myConnection);
                // The names @id0, @id1 and so on match the placeholders built above one for one.
                // Each id is sent as a string, and SQL Server converts it for the comparison. With
                // ids {"4","9"} the tail becomes "ID = @id0 OR ID = @id1" after TrimEnd strips the
                // trailing " OR ".
                for (var i = 0; i < ids.Length; i++)
                {
                    myCommand.Parameters.AddWithValue("@id" + i, ids[i]);
                }
                // Kept outside the try so the finally can dispose it; it stays null if Open or
                // ExecuteReader throws.
                SqlDataReader myReader = null;

                try
                {
                    //  Open database

                    myConnection.Open();

                    //  Execute SQL command

                    myReader = myCommand.ExecuteReader();

                    // An empty result gets a single NoSites element with text True in place of
                    // site elements, so callers can tell no match from an error.
                    if (myReader.HasRows)
                    {
                        while (myReader.Read())
                        {
                            // The element is appended to the document before its attributes are
                            // filled so that, if URL parsing fails, the catch can swap it in place
                            // with ReplaceChild.
                            var device = origionalDevicesXML.CreateElement("site");


                            //              Insert device XML into XML document

                            origionalDevicesXML.DocumentElement.AppendChild(device);


                            //                insert device attributes

                            device.SetAttribute("id", myReader.GetValue(0).ToString());
                            // Column indexes follow the SELECT list: 4 is URLDescription1, 5 is
                            // JobID and 6 is CustomerID.
                            device.SetAttribute("display", myReader.GetValue(4).ToString());
                            device.SetAttribute("job", myReader.GetValue(5).ToString());
                            device.SetAttribute("customer", myReader.GetValue(6).ToString());

                            try
                            {
                                // Index 3 is URL1, the template whose scheme, port and path are
                                // reused for both addresses.
                                var tempURL = myReader.GetValue(3).ToString();
                                if (!tempURL.Contains("://"))
                                {
                                    tempURL = "http://" + tempURL;
                                }
                                
                                // Uri throws on text it cannot parse, which sends this row to the
                                // per-row catch while later rows are still processed.
                                var Path = new Uri(tempURL);

                                var siteAddress = Path.Scheme + "://" + myReader.GetValue(1) + ":" + Path.Port +
                                                  Path.LocalPath;
                                // Every address ends in "/", including one built from a URL with
                                // no path, whose LocalPath is already "/".
                                if (!siteAddress.EndsWith("/"))
                                {
                                    siteAddress = siteAddress + "/";
                                }
                                device.SetAttribute("privateAddress", siteAddress);

                                
                                if (!tempURL.Contains("://"))
                                {
                                    tempURL = "http://" + tempURL;
                                }
                                
                                Path = new Uri(tempURL);

                                // Same construction with index 2, IpAddressPublic, in place of the
                                // private address.
                                siteAddress = Path.Scheme + "://" + myReader.GetValue(2) + ":" + Path.Port +
                                              Path.LocalPath;
                                if (!siteAddress.EndsWith("/"))
                                {
                                    siteAddress = siteAddress + "/";
                                }

                                device.SetAttribute("publicAddress", siteAddress);
                            }
                            catch (Exception err)
                            {
                                // The faulty row's site element is replaced by an err element
                                // carrying the exception text, so the document keeps one child per
                                // row read.
                                var device2 = origionalDevicesXML.CreateElement("err");
                                device2.SetAttribute("id", myReader.GetValue(2).ToString());
                                device2.SetAttribute("display", err.Message);
                                origionalDevicesXML.DocumentElement.ReplaceChild(device2, device);
                            }
                        }
                    }
                    else
                    {
                        // Empty result marker; see the NoSites note above.
                        var device2 = origionalDevicesXML.CreateElement("NoSites");
                        origionalDevicesXML.DocumentElement.AppendChild(device2);
                        device2.InnerText = "True";
                    }
                }
                catch (Exception err)
                {
                    //  Replace XML document entirely with error message.
                    var device2 = origionalDevicesXML.CreateElement("err");
                    // A failure to open, query or read adds one err element after any site
                    // elements already built, so the caller can receive partial results followed
                    // by the error.
                    device2.SetAttribute("display", "Error: " + err.Message);
                    origionalDevicesXML.DocumentElement.AppendChild(device2);
                }
                finally
                {
                    //  Close database

                    myConnection.Dispose();


                    // Clean up
                    if (myReader != null)
                        myReader.Dispose();
                    // The reader may be null here if Open or ExecuteReader failed, hence the null
                    // check before disposing it.
                    myCommand.Dispose();
                }
            }
            return origionalDevicesXML;
        }

        /// <summary>
        /// Builds the same node/site document as GetURL1, but from WhatsMyIp rows, with one address
        /// attribute built from IpAddress and URL2.
        /// </summary>
        public XmlDocument GetURL2(string strConnInetLogs, string[] ids, string strDradaDorDbConn)
        {
            //  Create XML document to be returned
            var devicesXml = new XmlDocument();


            //  Load default XML into XML document
            devicesXml.LoadXml("<node label=\"DradaDor\"></node>");

            using (var myConnection = new SqlConnection(strDradaDorDbConn))
            {
                // This query switches to InetLogs with USE, yet runs over the strDradaDorDbConn
                // connection, so that login needs access to both databases.
                var sql = "USE InetLogs SELECT " +
                          "IpAddress, URL2, ID, URLDescription2 " +
                          "FROM WhatsMyIp WHERE ";

                // Same ID filter construction and parameter naming as GetURL1, including the ID >
                // 0 case for an empty ids array.
                if (ids.Length == 0)
                {
                    //  No specific devices to be returned; return all devices
                    sql = sql + " (ID > 0)";
                }
                else
                {
                    for (var i = 0; i < ids.Length; i++)
                    {
                        //  only insert a specific ID
                        sql = sql + "ID = @id" + i + " OR ";
                    }
                    //  Trim trailing "OR" text.
                    sql = sql.TrimEnd(new[] { ' ', 'O', 'R', ' ' });
                }


                //  //  Construct SQL command

                var myCommand = new SqlCommand(sql, myConnection);
                for (var i = 0; i < ids.Length; i++)
                {
                    myCommand.Parameters.AddWithValue("@id" + i, ids[i]);
                }
                SqlDataReader myReader = null;

                try
                {
                    //  Open database

                    myConnection.Open();

                    //  Execute SQL command

                    myReader = myCommand.ExecuteReader();

                    if (myReader.HasRows)
                    {
                        while (myReader.Read())
                        {
                            // Appended first so that the per-row catch can replace it in place.
                            var device = devicesXml.CreateElement("site");


                            //              Insert device XML into XML document

                            devicesXml.DocumentElement.AppendChild(device);


                            //                insert device attributes

                            device.SetAttribute("id", myReader.GetValue(2).ToString());
                            // In this SELECT list, index 2 is ID and index 3 is URLDescription2.
                            device.SetAttribute("display", myReader.GetValue(3).ToString());

                            // URL2 serves as the template: its scheme, port and path survive, and
                            // its host is replaced below.
                            var userAddress = myReader.GetValue(1).ToString();
                            try
                            {

                                if (!userAddress.Contains("://"))
                                {
                                    userAddress = "http://" + userAddress;
                                }
                                
                                // A parse failure turns this row into an err element via the catch
                                // below.
                                var Path = new Uri(userAddress);

                                userAddress = Path.Scheme + "://" + myReader.GetValue(0) + ":" + Path.Port +
                                              Path.LocalPath;
                                

                                if (!userAddress.EndsWith("/"))
                                {
                                    userAddress = userAddress + "/";
                                }

                                // The single address attribute stands in for GetURL1's
                                // privateAddress/publicAddress pair.
                                device.SetAttribute("address", userAddress);
                            }
                            catch (Exception err)
                            {
                                // Swaps the faulty row's site for an err element carrying the
                                // row's ID and the parse error.
                                var device2 = devicesXml.CreateElement("err");
                                device2.SetAttribute("id", myReader.GetValue(2).ToString());
                                device2.SetAttribute("display", err.Message);
                                devicesXml.DocumentElement.ReplaceChild(device2, device);
                            }
                        }
                    }
                    else
                    {
                        // No matching rows produce the NoSites marker described for GetURL1.
                        var device2 = devicesXml.CreateElement("NoSites");
                        devicesXml.DocumentElement.AppendChild(device2);
                        device2.InnerText = "True";
                    }
                }
                catch (Exception err)
                {
                    //  Replace XML document entirely with error message.
                    var device2 = devicesXml.CreateElement("err");
                    // Query-level failures are appended after any sites already built, as in
                    // GetURL1.
                    device2.SetAttribute("display", "Error: " + err.Message);
                    devicesXml.DocumentElement.AppendChild(device2);
                }
                finally
                {
                    //  Close database

                    myConnection.Dispose();


                    // Clean up
                    if (myReader != null)
                        myReader.Dispose();
                    myCommand.Dispose();
                }
            }
            return devicesXml;
        }

        /// <summary>
        /// Same as GetURL2, except that the template URL and label come from the URL3 and
        /// URLDescription3 columns.
        /// </summary>
        public XmlDocument GetURL3(string strConnInetLogs, string[] ids, string strDradaDorDbConn)
        {
            //  Create XML document to be returned
            var devicesXml = new XmlDocument();


            //  Load default XML into XML document
            devicesXml.LoadXml("<node label=\"DradaDor\"></node>");

            using (var myConnection = new SqlConnection(strDradaDorDbConn))
            {
                // Column order matches GetURL2, so the same indexes are reused: 0 IpAddress, 1
                // URL3, 2 ID, 3 description.
                var sql = "USE InetLogs SELECT " +
                          "IpAddress, URL3, ID, URLDescription3 " +
                          "FROM WhatsMyIp WHERE ";

                if (ids.Length == 0)
                {
                    //  No specific devices to be returned; return all devices
                    sql = sql + " (ID > 0)";
                }
                else
                {
                    for (var i = 0; i < ids.Length; i++)
                    {
                        //  only insert a specific ID
                        sql = sql + "ID = @id" + i + " OR ";
                    }
                    //  Trim trailing "OR" text.
                    sql = sql.TrimEnd(new[] { ' ', 'O', 'R', ' ' });
                }


                //  //  Construct SQL command

                var myCommand = new SqlCommand(sql, myConnection);
                for (var i = 0; i < ids.Length; i++)
                {
                    myCommand.Parameters.AddWithValue("@id" + i, ids[i]);
                }
                SqlDataReader myReader = null;

                try
                {
                    //  Open database

                    myConnection.Open();

                    //  Execute SQL command

                    myReader = myCommand.ExecuteReader();

                    if (myReader.HasRows)
                    {
                        while (myReader.Read())
                        {
                            var device = devicesXml.CreateElement("site");


                            //              Insert device XML into XML document

                            devicesXml.DocumentElement.AppendChild(device);


                            //                insert device attributes

                            device.SetAttribute("id", myReader.GetValue(2).ToString());
                            device.SetAttribute("display", myReader.GetValue(3).ToString());

                            var userAddress = myReader.GetValue(1).ToString();
                            try
                            {

                                if (!userAddress.Contains("://"))
                                {
                                    userAddress = "http://" + userAddress;
                                }
                                
                                var Path = new Uri(userAddress);

                                // Keeps URL3's scheme, port (explicit or default) and path and
                                // substitutes IpAddress as the host.
                                userAddress = Path.Scheme + "://" + myReader.GetValue(0) + ":" + Path.Port +
                                              Path.LocalPath;
                               

                                if (!userAddress.EndsWith("/"))
                                {
                                    userAddress = userAddress + "/";
                                }

                                device.SetAttribute("address", userAddress);
                            }
                            catch (Exception err)
                            {
                                // Row-level parse failures become err elements in place.
                                var device2 = devicesXml.CreateElement("err");
                                device2.SetAttribute("id", myReader.GetValue(2).ToString());
                                device2.SetAttribute("display", err.Message);
                                devicesXml.DocumentElement.ReplaceChild(device2, device);
                            }
                        }
                    }
                    else
                    {
                        // Empty result marker, as in the other URL builders.
                        var device2 = devicesXml.CreateElement("NoSites");
                        devicesXml.DocumentElement.AppendChild(device2);
                        device2.InnerText = "True";
                    }
                }
                catch (Exception err)
                {
                    //  Replace XML document entirely with error message.
                    var device2 = devicesXml.CreateElement("err");
                    // Connection or query failure appended as an err element.
                    device2.SetAttribute("display", "Error: " + err.Message);
                    devicesXml.DocumentElement.AppendChild(device2);
                }
                finally
                {
                    //  Close database
                    myConnection.Dispose();


                    // Clean up
                    if (myReader != null)
                        myReader.Dispose();
                    myCommand.Dispose();
                }
            }
            return devicesXml;
        }

        /// <summary>
        /// Same as GetURL2, except that the template URL and label come from URL4 and
        /// URLDescription4.
        /// </summary>
        public XmlDocument GetURL4(string strConnInetLogs, string[] ids, string strDradaDorDbConn)
        {
            //  Create XML document to be returned
            var devicesXml = new XmlDocument();


            //  Load default XML into XML document
            devicesXml.LoadXml("<node label=\"DradaDor\"></node>");

            using (var myConnection = new SqlConnection(strDradaDorDbConn))
            {
                // Column indexes match GetURL2 and GetURL3.
                var sql = "USE InetLogs SELECT " +
                          "IpAddress, URL4, ID, URLDescription4 " +
                          "FROM WhatsMyIp WHERE ";

                if (ids.Length == 0)
                {
                    //  No specific devices to be returned; return all devices
                    sql = sql + " (ID > 0)";
                }
                else
                {
                    for (var i = 0; i < ids.Length; i++)
                    {
                        //  only insert a specific ID
                        sql = sql + "ID = @id" + i + " OR ";
                    }
                    //  Trim trailing "OR" text.
                    sql = sql.TrimEnd(new[] { ' ', 'O', 'R', ' ' });
                }


                //  //  Construct SQL command

                var myCommand = new SqlCommand(sql, myConnection);
                for (var i = 0; i < ids.Length; i++)
                {
                    myCommand.Parameters.AddWithValue("@id" + i, ids[i]);
                }
                SqlDataReader myReader = null;

                try
                {
                    //  Open database

                    myConnection.Open();

                    //  Execute SQL command

                    myReader = myCommand.ExecuteReader();

                    if (myReader.HasRows)
                    {
                        while (myReader.Read())
                        {
                            var device = devicesXml.CreateElement("site");


                            //              Insert device XML into XML document

                            devicesXml.DocumentElement.AppendChild(device);


                            //                insert device attributes

                            device.SetAttribute("id", myReader.GetValue(2).ToString());
                            device.SetAttribute("display", myReader.GetValue(3).ToString());

                            var userAddress = myReader.GetValue(1).ToString();
                            try
                            {

                                if (!userAddress.Contains("://"))
                                {
                                    userAddress = "http://" + userAddress;
                                }
                              
                                var Path = new Uri(userAddress);
                               
                                // Host replaced by IpAddress; scheme, port and path come from
                                // URL4.
                                userAddress = Path.Scheme + "://" + myReader.GetValue(0) + ":" + Path.Port +
                                              Path.LocalPath;
                              

                                if (!userAddress.EndsWith("/"))
                                {
                                    userAddress = userAddress + "/";
                                }

                                device.SetAttribute("address", userAddress);
                            }
                            catch (Exception err)
                            {
                                // The per-row err element replaces the site element added for this
                                // row.
                                var device2 = devicesXml.CreateElement("err");
                                device2.SetAttribute("id", myReader.GetValue(2).ToString());
                                device2.SetAttribute("display", err.Message);
                                devicesXml.DocumentElement.ReplaceChild(device2, device);
                            }
                        }
                    }
                    else
                    {
                        // Empty result marker.
                        var device2 = devicesXml.CreateElement("NoSites");
                        devicesXml.DocumentElement.AppendChild(device2);
                        device2.InnerText = "True";
                    }
                }
                catch (Exception err)
                {
                    //  Replace XML document entirely with error message.
                    var device2 = devicesXml.CreateElement("err");
                    // Query-level error appended.
                    device2.SetAttribute("display", "Error: " + err.Message);
                    devicesXml.DocumentElement.AppendChild(device2);
                }
                finally
                {
                    //  Close database
                    myConnection.Dispose();


                    // Clean up
                    if (myReader != null)
                        myReader.Dispose();
                    myCommand.Dispose();
                }
            }
            return devicesXml;
        }

        /// <summary>
        /// Looks up URL1 and the private and public addresses of the DDNS row for a customer and
        /// job, then writes the chosen address into every dotted-quad in URL1. Returns "NO_DEVICE/"
        /// when no URL was found and "NO_IP_INFO/" when the chosen address is empty.
        /// </summary>
        public string GetHmiURL(int CustomerID, int JobID, bool isPrivate, string strDradaDorDbConn)
        {
            //Get device info for download fix
            var hmiURL = "";
            var privateIP = "";
            var publicIP = "";
            var deviceURL = "";
            var userAddress = "";

            using (var myConnection = new SqlConnection(strDradaDorDbConn))
            {
                // The filter needs JobID and CustomerID together; only columns 1 to 3 are read
                // below.
                var ads = new SqlCommand("USE DradaDor SELECT DISTINCT (" +
                                         "DDNS.CustomerID + '^' + DDNS.JobID) as CustJobID," +
                                         "DDNS.IpAddressPrivate,DDNS.IpAddressPublic, DDNS.URL1 " +
                                         "FROM DDNS WHERE " +
                                         "DDNS.JobID = @jobId and DDNS.CustomerID = @customerId", myConnection);
                ads.Parameters.Add(new SqlParameter("@jobId", JobID));
                ads.Parameters.Add(new SqlParameter("@customerId", CustomerID));

                SqlDataReader adr = null;
                try
                {
                    myConnection.Open();
                    // Open and execute failures are swallowed, leaving adr null, so the loop below
                    // is skipped and the result becomes the NO_DEVICE sentinel.
                    adr = ads.ExecuteReader();
                }
                catch
                {
                    // ignored
                }


                // With several matching rows, each overwrites the previous values and the last row
                // read supplies the result.
                while (adr != null && adr.Read())
                {
                    privateIP = adr.GetValue(1).ToString();
                    publicIP = adr.GetValue(2).ToString();
                    deviceURL = adr.GetValue(3).ToString();
                }

                // Closes explicitly before the disposals; the using block disposes the connection
                // again on exit.
                if (myConnection.State != ConnectionState.Closed)
                {
                    myConnection.Close();
                }
                if (adr != null)
                    adr.Dispose();
                ads.Dispose();
                myConnection.Dispose();
            }
            // isPrivate selects the private address, otherwise the public one.
            if (isPrivate)
            {
                userAddress = privateIP;
            }
            else
            {
                userAddress = publicIP;
            }

            // A missing URL is checked first, so a job with neither URL nor address reports
            // NO_DEVICE, not NO_IP_INFO.
            if (deviceURL == "")
            {
                hmiURL = "NO_DEVICE";
            }
            else if (userAddress == "")
            {
                hmiURL = "NO_IP_INFO";
            }
            else
            {
                //Replace IP address
                var re = new Regex(@"\b\d{1,3}\.\d{1,3}\.\d{1,3}\.\d{1,3}\b");
                hmiURL = re.Replace(deviceURL, userAddress);
            }

            // The slash is also appended to the sentinels, so callers compare against "NO_DEVICE/"
            // and "NO_IP_INFO/".
            if (!hmiURL.EndsWith("/"))
            {
                hmiURL = hmiURL + "/";
            }

            return hmiURL;
        }

        /// <summary>
        /// Returns InetAdminPassword for the customer and job, or "" when no row matches or the
        /// query fails.
        /// </summary>
        public string GetInetAdminPassword(int CustomerID, int JobID, string strDradaDorDbConn)
        {
            var password = "";

            using (var readyForTestConnection = new SqlConnection(strDradaDorDbConn))
            {
                var ads = new SqlCommand("USE DradaDor SELECT DISTINCT " +
                                         "DDNS.InetAdminPassword FROM DDNS WHERE " +
                                         "DDNS.JobID = @jobId and DDNS.CustomerID = @customerId",
                    readyForTestConnection);
                ads.Parameters.Add(new SqlParameter("@jobId", JobID));
                ads.Parameters.Add(new SqlParameter("@customerId", CustomerID));
                SqlDataReader adr = null;
                try
                {
                    readyForTestConnection.Open();
                    adr = ads.ExecuteReader();
                }
                catch
                {
                    // ignored
                }

                // A null reader from a swallowed failure skips the loop; with several distinct
                // values the last one read is returned.
                while (adr != null && adr.Read())
                {
                    password = adr.GetValue(0).ToString();
                }
                // Close then Dispose; the using block disposes the connection again on exit.
                if (readyForTestConnection.State != ConnectionState.Closed)
                {
                    readyForTestConnection.Close();
                }
                if (adr != null)
                    adr.Dispose();
                ads.Dispose();
                readyForTestConnection.Dispose();
            }
            return password;
        }

        /// <summary>
        /// Asks ScheduleGenerics for the next start time of a scheduled point within the given
        /// window and normalises the answer for callers.
        /// </summary>
        public DateTime GetNextScheduledOnTime(
            int scheduledPointID,
            DateTime searchStart,
            int checkDurationInMinutes,
            string strDradaDorDbConn)
        {
            var sme = new ScheduleGenerics();
            var nextOn = sme.nextStartDateTime(
                scheduledPointID,
                searchStart,
                checkDurationInMinutes,
                strDradaDorDbConn);

            // A result in year 1974 is the case in which the schedule object's errorMessage is
            // written through ws to the ScheduleGenerics daily log file.
            if (nextOn.Year == 1974)
            {
                ws(sme.errorMessage, true, "ScheduleGenerics");
            }
            // Any result before the parsed cutoff is replaced with a far-future value, so callers
            // comparing against now treat it as never due. Both literals have day and month 1, so
            // culture date order does not change how they parse.
            if (nextOn < DateTime.Parse("1/1/1960"))
            {
                nextOn = DateTime.Parse("1/1/3000");
            }
            return nextOn;
        }

        /// <summary>
        /// Writes val into the box and uses font weight to flag a difference: bold when the box
        /// already held different non-empty text, regular when it was empty or already equal.
        /// </summary>
        public void TxtBoxUpdate(ref TextBox tb, string val)
        {
            // The 32767 reading is shown as an empty box.
            if (val == "32767")
            {
                val = "";
            }
            // An empty or null box counts as a first fill and is shown regular.
            if ((tb.Text == "") | (tb.Text == null))
            {
                //This is a new update value
                //visual style to UnChanged
                tb.FontWeight = FontWeights.Regular;
                tb.Text = val;
            }
            else if (tb.Text == val)
            {
                //User updateValue is saved to database
                //visual style to UnChanged
                tb.FontWeight = FontWeights.Regular;
                // Matching text means the stored value and the box agree.
                tb.Text = val;
            }

            else
            {
                //User has inputted new update value and is recorded in the textbox
                //update visual is made and the database will remain unchanged
                tb.FontWeight = FontWeights.Bold;
                // The box previously showed something else, so the new value is bolded to mark the
                // change.
                tb.Text = val;
            }
        }

        /// <summary>
        /// Updates PropertyValue of the Config row matching name and instance. A missing row is not
        /// inserted, and any failure is swallowed, so the caller gets no indication either way.
        /// </summary>
        public void SetMainProp(string overrideValue, string propertyName, int instanceNumber, string strDradaDorDbConn)
        {
            // The connection string is assigned before Open, which is inside the try, so a bad
            // string is also swallowed.
            using (var conn = new SqlConnection())
            {
                var command = new SqlCommand();

                var sql = "USE DradaDor UPDATE Config SET PropertyValue = @overrideValue" +
                          " WHERE PropertyName = @propertyName and InstanceNumber = @instanceNumber";

                conn.ConnectionString = strDradaDorDbConn;

                command.CommandText = sql;
                command.Connection = conn;
                command.Parameters.AddWithValue("@overrideValue", overrideValue ?? string.Empty);
                command.Parameters.AddWithValue("@propertyName", propertyName ?? string.Empty);
                command.Parameters.AddWithValue("@instanceNumber", instanceNumber);
                try
                {
                    conn.Open();
                    // Matches by PropertyName and InstanceNumber, the same key GetMainProp reads
                    // with.
                    command.ExecuteNonQuery();
                }
                catch
                {
                    // ignored
                }
                finally
                {
                    command.Dispose();
                    conn.Dispose();
                }
            }
        }

        /// <summary>
        /// Returns true after starting a help target: the web path when the fixed help site can be
        /// opened, otherwise the local path. Returns false when neither can be started.
        /// </summary>
        public bool OpenHelp(string pathToWebHelp, string pathToLocalHelp)
        {
            try
            {
                // call online help we are connected
                var webconn = new WebClient().OpenRead("http://www.product-help.example");
                // A null pathToWebHelp falls through to the local path even when the site is
                // reachable.
                if (webconn.CanRead && pathToWebHelp != null)
                {
                    System.Diagnostics.Process.Start(pathToWebHelp);
                    return true;
                }
                // load local html if not connected to internet
                if (pathToLocalHelp != null)
                {
                    // Reached when the site stream is open but unreadable or the web path is null.
                    System.Diagnostics.Process.Start(pathToLocalHelp);
                    return true;
                }

                return false;
            }
            catch
            {
                // Any exception, such as the site being unreachable or Process.Start failing,
                // retries with the local path. A null or invalid local path makes that start
                // throw, and the method then returns false.
                try
                {
                    System.Diagnostics.Process.Start(pathToLocalHelp);
                    return true;
                }
                catch
                {
                    return false;
                }
            }
        }
    }
}
