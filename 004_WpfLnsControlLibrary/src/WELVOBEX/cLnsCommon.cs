/*
 * Converts between the raw value strings devices report and the strings the UI shows, and looks up
 * facts about SNVT types. ProgramIdToLonmarkName picks an FB_NAMES entry by searching a program ID
 * for known substrings. The occupancy and switch helpers parse, format and check the text forms of
 * those two types. The SNVT_list field is an XML table that GetSnvtTypeId,
 * GetEngUnitsFromSnvtName, GetNullValueFromSnvtName and IsNullValue search by exact string match.
 * The three string lookups return an empty string when nothing matches, while GetSnvtTypeId
 * returns -1.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using WpfLnsControlLibrary;
namespace WELVOBEX
{
    /// <summary>
    /// Holds no state other than the SNVT_list table, so its methods can be called in any order.
    /// Each new instance builds its own full copy of the table through the field initializer. That
    /// includes the temporary instances created inside GetNullValueFromSnvtName and
    /// GetEngUnitsFromSnvtName.
    /// </summary>
    public class cLnsCommon
    {
        /// <summary>
        /// Returns the FB_NAMES entry whose program ID occurs anywhere inside pid, testing the
        /// candidates top to bottom and stopping at the first hit. OEM is returned when none match.
        /// string.Contains is ordinal and case-sensitive, so an ID written in lower-case hex will
        /// not match and falls through to OEM. A null pid throws NullReferenceException at the
        /// first test, because nothing here catches it.
        /// </summary>
        public FB_NAMES ProgramIdToLonmarkName(string pid)
        {
            // Order is significant: every test is a substring test, so a pid that contains two of
            // these IDs resolves to whichever branch comes first. A new entry whose ID contains,
            // or is contained in, an existing one must be placed with that in mind. Some branches
            // compare against literal IDs and others against the ProgramId of the entry they
            // return, and both work the same way here. The AIR_HANDLER, HHW and UNIT_VENT branches
            // accept two literal forms each, and ELLALIX_LIGHT_CONTROLLER accepts its ProgramId or
            // its AltProgramId.
            if (pid.Contains("8000C350148404"))
                return FB_NAMES.FAN_COIL;
            else if (pid.Contains("8000C350338404"))
                return FB_NAMES.HEAT_PUMP;
            else if (pid.Contains("8000C3501E8404"))
                return FB_NAMES.ROOF_TOP;
            else if (pid.Contains("9000C305008604"))
                return FB_NAMES.PID_CONTROLLER;
            else if (pid.Contains("9000C301288604"))
                return FB_NAMES.NET_STAT;
            else if (pid.Contains("8000C3560A8404") || pid.Contains("8000C3560A8604"))
                return FB_NAMES.AIR_HANDLER;
            else if (pid.Contains("8000C351148404") || pid.Contains("8000C351148604"))
                return FB_NAMES.HHW;
            else if (pid.Contains(FB_NAMES.CHW.ProgramId))
                return FB_NAMES.CHW;
            else if (pid.Contains("9000C305508604"))
                return FB_NAMES.IRRIGATION;
            else if (pid.Contains(FB_NAMES.VAV.ProgramId))
                return FB_NAMES.VAV;
            else if (pid.Contains(FB_NAMES.ROTATION.ProgramId))
                return FB_NAMES.ROTATION;
            else if (pid.Contains(FB_NAMES.NBIS_8_8.ProgramId))
                return FB_NAMES.NBIS_8_8;
            else if (pid.Contains(FB_NAMES.AIR_COMP.ProgramId))
                return FB_NAMES.AIR_COMP;
            else if (pid.Contains(FB_NAMES.AIR_COMP_MASTER.ProgramId))
                return FB_NAMES.AIR_COMP_MASTER;
            else if (pid.Contains(FB_NAMES.AIR_COMP_BRANCH.ProgramId))
                return FB_NAMES.AIR_COMP_BRANCH;
            else if (pid.Contains("8000C355008404"))
                return FB_NAMES.MULTI_ZONE;
            else if (pid.Contains(FB_NAMES.MULTI_ZONE_Q2.ProgramId))
                return FB_NAMES.MULTI_ZONE_Q2;
            else if (pid.Contains("8000C355058404") || pid.Contains("8000C355058604"))
                return FB_NAMES.UNIT_VENT;
            else if (pid.Contains(FB_NAMES.BTU_METER.ProgramId))
                return FB_NAMES.BTU_METER;
            else if (pid.Contains(FB_NAMES.NRG_MANAGER.ProgramId))
                return FB_NAMES.NRG_MANAGER;
            else if (pid.Contains(FB_NAMES.STAGE_CONTROLLER.ProgramId))
                return FB_NAMES.STAGE_CONTROLLER;
            else if (pid.Contains(FB_NAMES.NBIS_EO_GATEWAY.ProgramId))
                return FB_NAMES.NBIS_EO_GATEWAY;
            else if (pid.Contains(FB_NAMES.ELLALIX_EO_GATEWAY.ProgramId))
                return FB_NAMES.ELLALIX_EO_GATEWAY;
            else if (pid.Contains(FB_NAMES.NBIS_LIGHT_CONTROLLER.ProgramId))
                return FB_NAMES.NBIS_LIGHT_CONTROLLER;
            else if (pid.Contains(FB_NAMES.NBIS_LIGHT_CONTROLLER_HVAC.ProgramId))
                return FB_NAMES.NBIS_LIGHT_CONTROLLER_HVAC;
            else if (pid.Contains(FB_NAMES.ELLALIX_LIGHT_CONTROLLER.ProgramId) ||
                     pid.Contains(FB_NAMES.ELLALIX_LIGHT_CONTROLLER.AltProgramId))
                return FB_NAMES.ELLALIX_LIGHT_CONTROLLER;
            else if (pid.Contains(FB_NAMES.NBIS_LIGHT_CONTROLLER_DIM.ProgramId))
                return FB_NAMES.NBIS_LIGHT_CONTROLLER_DIM;
            else if (pid.Contains(FB_NAMES.ELLALIX_MODBUS_GATEWAY.ProgramId))
                return FB_NAMES.ELLALIX_MODBUS_GATEWAY;
            else if (pid.Contains(FB_NAMES.XLV3.ProgramId))
                return FB_NAMES.XLV3;
            else if (pid.Contains(FB_NAMES.NBIS_16.ProgramId))
                return FB_NAMES.NBIS_16;
            else if (pid.Contains(FB_NAMES.P1.ProgramId))
                return FB_NAMES.P1;
            else
                return FB_NAMES.OEM;
        }

        /// <summary>
        /// Turns an occupancy enumeration name into display text. Four known names get fixed
        /// labels, and the null name is shown as ERROR_DISPLAY.NULL_VAR converted to text. Any
        /// other string, including one that is already a label, is returned unchanged. A null val
        /// falls to the default branch and comes back as null.
        /// </summary>
        public string GetSNVT_occupancy(string val)
        {
            // The case labels are exact, case-sensitive matches, so "oc_occupied" or a value with
            // trailing spaces is passed through as is. For example, "OC_BYPASS" becomes
            // "Occ-Override", while "OC_OTHER" comes back as "OC_OTHER".
            switch (val)
            {
                case "OC_OCCUPIED":
                    return "Occupied";
                case "OC_UNOCCUPIED":
                    return "Unoccupied";
                case "OC_STANDBY":
                    return "Standby";
                case "OC_BYPASS":
                    return "Occ-Override";
                // OC_NUL is the null value listed for SNVT_occupancy in SNVT_list, so a variable
                // holding its null value shows the shared null-variable text instead of a label.
                case "OC_NUL":
                    return ERROR_DISPLAY.NULL_VAR.ToString();
                // Because unknown text passes through, a value that was already formatted can be
                // run through this method again without being lost.
                default:
                    return val;
            }
        }
        /// <summary>
        /// Decides whether val is an occupancy value by its OC_ prefix alone. OC_NUL and any other
        /// OC_ string count, while display labels such as Occupied do not. The single-argument
        /// string.StartsWith used here is case-sensitive and follows the current culture's
        /// comparison rules.
        /// </summary>
        public bool IsSNVT_occupancy(string val)
        {
            try
            {
                if (val.StartsWith("OC_"))
                    return true;
                else
                    return false;
            }
            catch
            {
                // A null val makes StartsWith throw NullReferenceException, which lands here, so
                // null is reported as not an occupancy value rather than raising an error.
                return false;
            }
        }
        /// <summary>
        /// Formats a switch value for display. The value is given as two space-separated parts, a
        /// level and a state. A state of -1 yields the null-variable text; with asDigital the state
        /// alone decides ON or OFF; otherwise the level text is returned exactly as received.
        /// </summary>
        public string GetSNVT_switch(string val, bool asDigital = false)
        {
            // Worked cases: "50.0 1" gives "50.0", or "ON" with asDigital, and "0.0 0" with
            // asDigital gives "OFF". "0.0 -1", the SNVT_switch null value in SNVT_list, gives the
            // null-variable text whatever asDigital is, because that test runs first. With
            // asDigital, any state other than "1", such as "2", also reads OFF. A double space, as
            // in "50.0  1", leaves an empty second part, so the level "50.0" is returned, or OFF
            // with asDigital.
            try
            {
                // val converts state to 1, 0 or -1
                // value as percentage
                if (val.Split(' ')[1] == "-1")
                    return ERROR_DISPLAY.NULL_VAR.ToString();
                else if (asDigital)
                    return val.Split(' ')[1] == "1" ? "ON" : "OFF";
                else
                    return val.Split(' ')[0];
            }
            catch
            {
                // Reached when val is null or has no space, so index 1 does not exist. Such input
                // is shown as the communication-error text rather than a value. For example,
                // "50.0" on its own throws IndexOutOfRangeException and returns
                // ERROR_DISPLAY.VAR_COMM as text.
                return ERROR_DISPLAY.VAR_COMM.ToString();
            }

        }
        /// <summary>
        /// Builds the two-part switch text from a plain level. The level is rounded to the nearest
        /// 0.5, and the state is 1 when the rounded level is above zero and 0 otherwise. Input
        /// already in two-part form fails to parse; it is returned unchanged if IsSNVT_switch
        /// accepts it, and anything else yields an empty string.
        /// </summary>
        public string SetSNVT_switch(string val)
        {
            // The try covers both the parse of the caller's text and the re-parse of the rounded
            // text on the next line.
            try
            {
                // Doubling, rounding to a whole number and halving snaps the level to steps of
                // 0.5: "37.3" gives 74.6, rounds to 75 and becomes 37.5. Math.Round sends halfway
                // values to the even neighbour, so "0.25" gives 0.5, rounds to 0 and becomes 0,
                // while "0.75" gives 1.5, rounds to 2 and becomes 1. Parsing and ToString both use
                // the current culture, and whole results print without a decimal part, so "40"
                // stays "40". A null val converts to 0 rather than throwing.
                val = (Math.Round(Convert.ToDouble(val) * 2) / 2).ToString();
                // The state comes from the rounded level only. "37.3" ends as "37.5 1", and "0.2"
                // rounds to 0 and ends as "0 0". A negative level such as "-3" keeps its sign and
                // ends as "-3 0".
                return Convert.ToDouble(val) > 0 ? val + " 1" : val + " 0";
            }
            catch
            {
                // Reached when val does not parse as a number, for example "50 1". The failure
                // happens before the assignment, so val still holds the caller's text. That text
                // is passed back unchanged when it is a valid switch pair, so an already formatted
                // value survives a second call, while text such as "on" yields an empty string.
                if (IsSNVT_switch(val))
                    return val;
                else
                    return string.Empty;
            }

        }
        /// <summary>
        /// Accepts exactly two space-separated parts: the first must parse as a number from 0 to
        /// 100 inclusive, and the second as an integer from -1 to 1 inclusive. Every other input,
        /// including null, returns false.
        /// </summary>
        public bool IsSNVT_switch(string val)
        {
            // The try turns null input and parse failures into false, so callers get a plain yes
            // or no for any string.
            try
            {
                // The split is on single spaces, so a double space produces an empty middle part
                // and three parts, and "50  1" is rejected at the length check.
                string[] vals = val.Split(' ');
                // A level without a state, such as "50", has one part and is rejected here. This
                // is how SetSNVT_switch tells a plain level from a switch pair in its fallback.
                if (vals.Length == 2)
                {
                    // Either conversion throws on text it cannot parse, and the catch turns that
                    // into false. The level is parsed with the current culture, so its decimal
                    // separator depends on it. Convert.ToInt32 rejects "1.0", so the state must be
                    // a plain integer.
                    double pct = Convert.ToDouble(vals[0]);
                    int state = Convert.ToInt32(vals[1]);
                    // For example, "100 1" and "0.0 -1" pass, "100.5 1" fails on the level, and
                    // "50 2" fails on the state.
                    if (pct >= 0 && pct <= 100)
                    {
                        // -1 is accepted alongside 0 and 1 because it is the state in the
                        // SNVT_switch null value "0.0 -1".
                        if (state >= -1 && state <= 1)
                        {
                            return true;
                        }
                    }
                }
                // Reached when there is the wrong number of parts, or when the level or state is
                // out of range.
                return false;
            }
            catch
            {
                // This general catch takes every exception, so no exception leaves this method.
                return false;
            }
        }
        /// <summary>
        /// Reverse lookup: finds the first SNVT entry whose metric or imperial null value equals
        /// val exactly and returns that entry's name. It returns an empty string when val is null,
        /// empty or matches no entry. Both columns are checked whatever the unit setting, and the
        /// first match in table order wins. "32767" returns "SNVT_count" although several later
        /// entries share it, and "327.67" returns "SNVT_enthalpy" ahead of the temperature entries.
        /// </summary>
        public string IsNullValue(string val)
        {
            // Returning before the search keeps an empty val from matching the entries whose
            // defaults are stored as empty strings.
            if (string.IsNullOrEmpty(val))
                return string.Empty;
            // The outer try wraps the whole walk. Per-entry failures are already handled inside
            // the loop, so this layer only adds another empty-string fallback.
            try
            {
                // The snvt elements have no children, so the descendants of the root are exactly
                // those elements, visited in document order.
                foreach (XElement el in SNVT_list.Descendants())
                {
                    // A failure on one entry is swallowed, so the search moves on to the next
                    // entry instead of ending the lookup.
                    try
                    {
                        // The ?. and ?? make an entry without these attributes, such as
                        // SNVT_angle_deg, compare as empty instead of throwing.
                        string metricDefault = el.Attribute("metricDefault")?.Value ?? "";
                        string imperialDefault = el.Attribute("imperialDefault")?.Value ?? "";
                        // The comparison is exact and ordinal on the stored text, so "327.670" or
                        // "3.2767E2" does not match "327.67".
                        if (val == metricDefault || val == imperialDefault)
                            return el.Attribute("name").Value.ToString();
                    }
                    catch
                    {

                    }
                }
                // Every entry was compared and none held val as either default.
                return string.Empty;
            }
            catch
            {

                // not in the list
            }
            return string.Empty;
        }
        /// <summary>
        /// Returns the null value for the named SNVT in the unit system chosen by the isMeteric
        /// setting. It returns an empty string when the name is not in the table or the chosen
        /// attribute is absent. For example, "SNVT_temp_p" gives "327.67" when the setting is true
        /// and "621.806" when it is false, and "SNVT_occupancy" gives "OC_NUL" either way.
        /// </summary>
        public string GetNullValueFromSnvtName(string snvt_name)
        {
            // The query runs over a newly constructed cLnsCommon, so it sees the table as written
            // in the initializer, not this instance's SNVT_list if that has been changed. Ordering
            // by name does not change the result, because every match has the same name and
            // OrderBy keeps document order for equal keys, so the first entry with that name is
            // used.
            foreach (var element in from el in new cLnsCommon().SNVT_list.Elements()
                                    where (string)el.Attribute("name") == snvt_name
                                    orderby (string)el.Attribute("name")
                                    select el)
            {
                // Only the attribute reads are inside the try, so the loop body runs at most once:
                // it returns the value, or an empty string on failure.
                try
                {
                    // The setting is read on every call, so a change of units takes effect on the
                    // next lookup without recreating anything.
                    if (WpfLnsControlLibrary.Properties.Settings.Default.isMeteric)
                        return element.Attribute("metricDefault").Value;
                    else
                        return element.Attribute("imperialDefault").Value;
                }
                catch
                {
                    // Reached when the entry lacks the chosen attribute, as SNVT_angle_deg lacks
                    // both defaults. Attribute returns null there, and reading Value throws
                    // NullReferenceException.
                    return string.Empty;
                }

            }
            // No entry has this name. This includes a null snvt_name, since every entry has a name
            // attribute that compares unequal to null.
            return string.Empty;
        }
        /// <summary>
        /// Returns the engineering-unit text for a SNVT name. It reads the entry's numeric eng
        /// attribute, passes it to UNIT_SYMBOL.IntToSymbol and converts the result to a string.
        /// Anything from a '#' onward is dropped first. Every failure, including a null or unknown
        /// name, yields an empty string.
        /// </summary>
        public string GetEngUnitsFromSnvtName(string snvt_name)
        {
            // The '#' stripping is inside the try as well, so a null name returns an empty string
            // instead of throwing.
            try
            {
                // remove any indexers
                if (snvt_name.Contains('#'))
                {
                    // For example, "SNVT_temp_p#3" becomes "SNVT_temp_p", whose eng value 1 is
                    // then converted. Only the text before the first '#' is kept, so
                    // "SNVT_temp#1#2" becomes "SNVT_temp". A name that starts with '#' becomes
                    // empty and matches nothing.
                    snvt_name = snvt_name.Substring(0, snvt_name.IndexOf('#'));
                }

                // As in GetNullValueFromSnvtName, this searches a freshly built table, and the
                // orderby leaves the first entry with that name in place, so the loop body runs at
                // most once.
                foreach (var element in from el in new cLnsCommon().SNVT_list.Elements()
                                        where (string)el.Attribute("name") == snvt_name
                                        orderby (string)el.Attribute("name")
                                        select el)
                {
                    // A missing or non-numeric eng attribute throws here, and the outer catch
                    // turns that into an empty string. Several types share an eng value: SNVT_amp,
                    // SNVT_amp_ac and SNVT_amp_f all store 9, so they produce the same unit text.
                    int eng = Convert.ToInt32(element.Attribute("eng").Value);
                    // IntToSymbol is called on a new UNIT_SYMBOL built with 0 and two empty
                    // strings, and the ToString of its result is what the caller receives.
                    return (new UNIT_SYMBOL(0, "", "").IntToSymbol(eng)).ToString();
                }
                // No entry matched the name after the suffix was stripped.
                return string.Empty;
            }
            catch
            {
                // Catches a null name, where Contains throws, and conversion failures alike.
                // Callers therefore cannot tell an unknown type from a bad entry by the result.
                return string.Empty;
                // not in the list
            }

        }
        /// <summary>
        /// Returns the numeric id attribute of the entry with exactly this name, or -1 when no
        /// entry has it. For example, "SNVT_temp_p" gives 105 and "UNVT_flow_gpm" gives 0, so 0 is
        /// a real result distinct from -1. Unlike the other lookups, this one reads this instance's
        /// SNVT_list and has no catch. A missing or non-numeric id attribute on a matching entry
        /// therefore throws to the caller.
        /// </summary>
        public int GetSnvtTypeId(string SnvtName)
        {
            // The query is deferred: Count() runs it once, and the foreach runs it again and
            // returns on the first element.
            var results = from el in SNVT_list.Elements()
                          where (string)el.Attribute("name") == SnvtName
                          orderby (string)el.Attribute("name")
                          select el;
            // Count() is above zero only when some entry has exactly this name. Otherwise the loop
            // is skipped and the -1 result is reached.
            if (results.Count() > 0)
            {
                foreach (XElement result in results)
                {
                    // Only the first match in document order is used.
                    return Convert.ToInt32(result.Attribute("id").Value);
                    // since they are unique...
                }
            }
            // -1 is the not-found result. It cannot clash with a real id, because every stored id
            // parses to zero or more.
            return -1;
        }
        /// <summary>
        /// In-memory table of SNVT types, one snvt element per type, with the attributes name, id,
        /// byte, type, eng, metricDefault and imperialDefault stored as text. The lookups match on
        /// name, read id as an integer, pass eng to UNIT_SYMBOL.IntToSymbol, and treat the two
        /// defaults as metric and imperial null values. An empty default never matches in
        /// IsNullValue, which returns early on empty input. SNVT_angle_deg omits both default
        /// attributes. As a public instance field, the table is rebuilt for each new cLnsCommon and
        /// can be changed through that instance.
        /// </summary>
        public XElement SNVT_list =
            new XElement("SNVT_list",
                    new XElement("snvt",
                    new XAttribute("name", "SNVT_abs_humid"),
                    new XAttribute("id", "160"),
                    new XAttribute("byte", "2"),
                    new XAttribute("type", "1"),
                    new XAttribute("eng", "2"),// percent
                    new XAttribute("metricDefault", String.Empty),
                    new XAttribute("imperialDefault", String.Empty)),
                    new XElement("snvt",
                    new XAttribute("name", "SNVT_adress"),
                    new XAttribute("id", "114"),
                    new XAttribute("byte", "2"),
                    new XAttribute("type", "1"),
                    new XAttribute("eng", "0"), // NULL
                    new XAttribute("metricDefault", "64768"),
                    new XAttribute("imperialDefault", "64768")),
                    new XElement("snvt",
                    new XAttribute("name", "SNVT_amp"),
                    new XAttribute("id", "1"),
                    new XAttribute("byte", "2"),
                    new XAttribute("type", "0"),
                    new XAttribute("eng", "9"), // Amps
                    new XAttribute("metricDefault", "3276.7"),
                    new XAttribute("imperialDefault", "3276.7")),
                    new XElement("snvt",
                    new XAttribute("name", "SNVT_amp_ac"),
                    new XAttribute("id", "139"),
                    new XAttribute("byte", "2"),
                    new XAttribute("type", "1"),
                    new XAttribute("eng", "9"), // Amps
                    new XAttribute("metricDefault", "65535"),
                    new XAttribute("imperialDefault", "65535")),
                    new XElement("snvt",
                    new XAttribute("name", "SNVT_amp_f"),
                    new XAttribute("id", "48"),
                    new XAttribute("byte", "4"),
                    new XAttribute("type", "2"),
                    new XAttribute("eng", "9"), // Amps
                    new XAttribute("metricDefault", string.Empty),
                    new XAttribute("imperialDefault", string.Empty)),
                    new XElement("snvt",
                    new XAttribute("name", "SNVT_amp_mil"),
                    new XAttribute("id", "2"),
                    new XAttribute("byte", "2"),
                    new XAttribute("type", "0"),
                    new XAttribute("eng", "10"), // milliamperes
                    new XAttribute("metricDefault", "3276.7"),
                    new XAttribute("imperialDefault", "3276.7")),
                    new XElement("snvt",
                    new XAttribute("name", "SNVT_angle"),
                    new XAttribute("id", "3"),
                    new XAttribute("byte", "2"),
                    new XAttribute("type", "1"),
                    new XAttribute("eng", "11"), // degrees
                    new XAttribute("metricDefault", string.Empty),
                    new XAttribute("imperialDefault", string.Empty)),
                    new XElement("snvt",
                    new XAttribute("name", "SNVT_angle_deg"),
                    new XAttribute("id", "104"),
                    new XAttribute("byte", "2"),
                    new XAttribute("type", "0"),
                    new XAttribute("eng", "11")), // degrees
                    new XElement("snvt",
                    new XAttribute("name", "SNVT_angle_f"),
                    new XAttribute("id", "49"),
                    new XAttribute("byte", "4"),
                    new XAttribute("type", "2"),
                    new XAttribute("eng", "11"), // degrees
                    new XAttribute("metricDefault", string.Empty),
                    new XAttribute("imperialDefault", string.Empty)),
                    new XElement("snvt",
                    new XAttribute("name", "SNVT_angle_vel"),
                    new XAttribute("id", "4"),
                    new XAttribute("byte", "2"),
                    new XAttribute("type", "0"),
                    new XAttribute("eng", "11"), // degrees
                    new XAttribute("metricDefault", string.Empty),
                    new XAttribute("imperialDefault", string.Empty)),
                    new XElement("snvt",
                    new XAttribute("name", "SNVT_angle_vel_f"),
                    new XAttribute("id", "50"),
                    new XAttribute("byte", "4"),
                    new XAttribute("type", "2"),
                    new XAttribute("eng", "11"), // degrees
                    new XAttribute("metricDefault", string.Empty),
                    new XAttribute("imperialDefault", string.Empty)),
                    new XElement("snvt",
                    new XAttribute("name", "SNVT_area"),
                    new XAttribute("id", "110"),
                    new XAttribute("byte", "2"),
                    new XAttribute("type", "1"),
                    new XAttribute("eng", "12"), // metersSquared
                    new XAttribute("metricDefault", string.Empty),
                    new XAttribute("imperialDefault", string.Empty)),
                    new XElement("snvt",
                    new XAttribute("name", "SNVT_btu_f"),
                    new XAttribute("id", "67"),
                    new XAttribute("byte", "4"),
                    new XAttribute("type", "2"),
                    new XAttribute("eng", "32"), // BTUs
                    new XAttribute("metricDefault", string.Empty),
                    new XAttribute("imperialDefault", string.Empty)),
                    new XElement("snvt",
                    new XAttribute("name", "SNVT_btu_kilo"),
                    new XAttribute("id", "5"),
                    new XAttribute("byte", "2"),
                    new XAttribute("type", "1"),
                    new XAttribute("eng", "34"), // kiloBTUs
                    new XAttribute("metricDefault", string.Empty),
                    new XAttribute("imperialDefault", string.Empty)),
                    new XElement("snvt",
                    new XAttribute("name", "SNVT_btu_mega"),
                    new XAttribute("id", "6"),
                    new XAttribute("byte", "2"),
                    new XAttribute("type", "1"),
                    new XAttribute("eng", "33"), // megaBTUs
                    new XAttribute("metricDefault", string.Empty),
                    new XAttribute("imperialDefault", string.Empty)),
                    new XElement("snvt",
                    new XAttribute("name", "SNVT_count"),
                    new XAttribute("id", "8"),
                    new XAttribute("byte", "2"),
                    new XAttribute("type", "1"),
                    new XAttribute("eng", "0"), // NULL
                    new XAttribute("metricDefault", "32767"),
                    new XAttribute("imperialDefault", "32767")),
                    new XElement("snvt",
                    new XAttribute("name", "SNVT_count_f"),
                    new XAttribute("id", "51"),
                    new XAttribute("byte", "4"),
                    new XAttribute("type", "2"),
                    new XAttribute("eng", "0"), // NULL
                    new XAttribute("metricDefault", string.Empty),
                    new XAttribute("imperialDefault", string.Empty)),
                    new XElement("snvt",
                    new XAttribute("name", "SNVT_count_inc"),
                    new XAttribute("id", "9"),
                    new XAttribute("byte", "2"),
                    new XAttribute("type", "0"),
                    new XAttribute("eng", "0"), // NULL
                    new XAttribute("metricDefault", "32767"),
                    new XAttribute("imperialDefault", "32767")),
                    new XElement("snvt",
                    new XAttribute("name", "SNVT_count_inc_f"),
                    new XAttribute("id", "52"),
                    new XAttribute("byte", "4"),
                    new XAttribute("type", "2"),
                    new XAttribute("eng", "0"), // NULL
                    new XAttribute("metricDefault", string.Empty),
                    new XAttribute("imperialDefault", string.Empty)),
                    new XElement("snvt",
                    new XAttribute("name", "SNVT_count_32"),
                    new XAttribute("id", "183"),
                    new XAttribute("byte", "4"),
                    new XAttribute("type", "7"),
                    new XAttribute("eng", "0"), // NULL
                    new XAttribute("metricDefault", string.Empty),
                    new XAttribute("imperialDefault", string.Empty)),
                    new XElement("snvt",
                    new XAttribute("name", "SNVT_density"),
                    new XAttribute("id", "100"),
                    new XAttribute("byte", "2"),
                    new XAttribute("type", "1"),
                    new XAttribute("eng", "0"), // NULL
                    new XAttribute("metricDefault", string.Empty),
                    new XAttribute("imperialDefault", string.Empty)),
                    new XElement("snvt",
                    new XAttribute("name", "SNVT_density_f"),
                    new XAttribute("id", "101"),
                    new XAttribute("byte", "4"),
                    new XAttribute("type", "2"),
                    new XAttribute("eng", "0"), // NULL
                    new XAttribute("metricDefault", string.Empty),
                    new XAttribute("imperialDefault", string.Empty)),
                    new XElement("snvt",
                    new XAttribute("name", "SNVT_elec_kwh"),
                    new XAttribute("id", "13"),
                    new XAttribute("byte", "2"),
                    new XAttribute("type", "1"),
                    new XAttribute("eng", "22"), // kWh
                    new XAttribute("metricDefault", string.Empty),
                    new XAttribute("imperialDefault", string.Empty)),
                    new XElement("snvt",
                    new XAttribute("name", "SNVT_elec_whr"),
                    new XAttribute("id", "14"),
                    new XAttribute("byte", "2"),
                    new XAttribute("type", "1"),
                    new XAttribute("eng", "22"), // whr
                    new XAttribute("metricDefault", string.Empty),
                    new XAttribute("imperialDefault", string.Empty)),
                    new XElement("snvt",
                    new XAttribute("name", "SNVT_elec_whr_f"),
                    new XAttribute("id", "68"),
                    new XAttribute("byte", "4"),
                    new XAttribute("type", "2"),
                    new XAttribute("eng", "22"), // whr
                    new XAttribute("metricDefault", string.Empty),
                    new XAttribute("imperialDefault", string.Empty)),
                    new XElement("snvt",
                    new XAttribute("name", "SNVT_enthalpy"),
                    new XAttribute("id", "153"),
                    new XAttribute("byte", "2"),
                    new XAttribute("type", "0"),
                    new XAttribute("eng", "5"), // btu/lbm
                    new XAttribute("metricDefault", "327.67"),
                    new XAttribute("imperialDefault", "148.54")),
                    new XElement("snvt",
                    new XAttribute("name", "SNVT_flow"),
                    new XAttribute("id", "15"),
                    new XAttribute("byte", "2"),
                    new XAttribute("type", "1"),
                    new XAttribute("eng", "7"), // gpm, lps, fts
                    new XAttribute("metricDefault", "65535"),
                    new XAttribute("imperialDefault", "138862")),
                    new XElement("snvt",
                    new XAttribute("name", "UNVT_flow_gpm"),
                    new XAttribute("id", "0"),
                    new XAttribute("byte", "2"),
                    new XAttribute("type", "1"),
                    new XAttribute("eng", "8"), // swap gpm for cfm
                    new XAttribute("metricDefault", "65535"),
                    new XAttribute("imperialDefault", "2884.85")),
                    new XElement("snvt",
                    new XAttribute("name", "SNVT_flow_f"),
                    new XAttribute("id", "53"),
                    new XAttribute("byte", "4"),
                    new XAttribute("type", "2"),
                    new XAttribute("eng", "7"), // gpm, lps, fts
                    new XAttribute("metricDefault", string.Empty),
                    new XAttribute("imperialDefault", string.Empty)),
                    new XElement("snvt",
                    new XAttribute("name", "SNVT_flow_mil"),
                    new XAttribute("id", "16"),
                    new XAttribute("byte", "2"),
                    new XAttribute("type", "1"),
                    new XAttribute("eng", "7"), // gpm, lps, fts
                    new XAttribute("metricDefault", string.Empty),
                    new XAttribute("imperialDefault", string.Empty)),
                    new XElement("snvt",
                    new XAttribute("name", "SNVT_flow_p"),
                    new XAttribute("id", "161"),
                    new XAttribute("byte", "2"),
                    new XAttribute("type", "1"),
                    new XAttribute("eng", "8"), // cfm, lps, fts
                    new XAttribute("metricDefault", "655.35"),
                    new XAttribute("imperialDefault", "385.72")),
                    new XElement("snvt",
                    new XAttribute("name", "SNVT_freq_f"),
                    new XAttribute("id", "75"),
                    new XAttribute("byte", "4"),
                    new XAttribute("type", "2"),
                    new XAttribute("eng", "0"), // NULL
                    new XAttribute("metricDefault", string.Empty),
                    new XAttribute("imperialDefault", string.Empty)),
                    new XElement("snvt",
                    new XAttribute("name", "SNVT_freq_hz"),
                    new XAttribute("id", "76"),
                    new XAttribute("byte", "2"),
                    new XAttribute("type", "1"),
                    new XAttribute("eng", "0"), // NULL
                    new XAttribute("metricDefault", string.Empty),
                    new XAttribute("imperialDefault", string.Empty)),
                    new XElement("snvt",
                    new XAttribute("name", "SNVT_freq_kilohz"),
                    new XAttribute("id", "77"),
                    new XAttribute("byte", "2"),
                    new XAttribute("type", "1"),
                    new XAttribute("eng", "0"), // NULL
                    new XAttribute("metricDefault", string.Empty),
                    new XAttribute("imperialDefault", string.Empty)),
                    new XElement("snvt",
                    new XAttribute("name", "SNVT_freq_milhz"),
                    new XAttribute("id", "78"),
                    new XAttribute("byte", "2"),
                    new XAttribute("type", "1"),
                    new XAttribute("eng", "0"), // NULL
                    new XAttribute("metricDefault", string.Empty),
                    new XAttribute("imperialDefault", string.Empty)),
                    new XElement("snvt",
                    new XAttribute("name", "SNVT_grammage"),
                    new XAttribute("id", "71"),
                    new XAttribute("byte", "2"),
                    new XAttribute("type", "1"),
                    new XAttribute("eng", "0"), // NULL
                    new XAttribute("metricDefault", string.Empty),
                    new XAttribute("imperialDefault", string.Empty)),
                    new XElement("snvt",
                    new XAttribute("name", "SNVT_grammage_f"),
                    new XAttribute("id", "72"),
                    new XAttribute("byte", "4"),
                    new XAttribute("type", "2"),
                    new XAttribute("eng", "0"), // NULL
                    new XAttribute("metricDefault", string.Empty),
                    new XAttribute("imperialDefault", string.Empty)),
                    new XElement("snvt",
                    new XAttribute("name", "SNVT_hvac_emerg"),
                    new XAttribute("id", "103"),
                    new XAttribute("byte", "2"),
                    new XAttribute("type", "3"),
                    new XAttribute("eng", "0"), // NULL
                    new XAttribute("metricDefault", "HVAC_NUL"),
                    new XAttribute("imperialDefault", "HVAC_NUL")),
                    new XElement("snvt",
                    new XAttribute("name", "SNVT_length"),
                    new XAttribute("id", "17"),
                    new XAttribute("byte", "2"),
                    new XAttribute("type", "1"),
                    new XAttribute("eng", "23"), // meters
                    new XAttribute("metricDefault", "6553.5"),
                    new XAttribute("imperialDefault", "21500.7")),
                    new XElement("snvt",
                    new XAttribute("name", "SNVT_length_f"),
                    new XAttribute("id", "54"),
                    new XAttribute("byte", "4"),
                    new XAttribute("type", "2"),
                    new XAttribute("eng", "23"),
                    new XAttribute("metricDefault", string.Empty),
                    new XAttribute("imperialDefault", string.Empty)),
                    new XElement("snvt",
                    new XAttribute("name", "SNVT_length_kilo"),
                    new XAttribute("id", "18"),
                    new XAttribute("byte", "2"),
                    new XAttribute("type", "1"),
                    new XAttribute("eng", "24"),
                    new XAttribute("metricDefault", string.Empty),
                    new XAttribute("imperialDefault", string.Empty)),
                    new XElement("snvt",
                    new XAttribute("name", "SNVT_lenth_micr"),
                    new XAttribute("id", "19"),
                    new XAttribute("byte", "2"),
                    new XAttribute("type", "1"),
                    new XAttribute("eng", "4"),
                    new XAttribute("metricDefault", string.Empty),
                    new XAttribute("imperialDefault", string.Empty)),
                    new XElement("snvt",
                    new XAttribute("name", "SNVT_lenth_mil"),
                    new XAttribute("id", "20"),
                    new XAttribute("byte", "2"),
                    new XAttribute("type", "1"),
                    new XAttribute("eng", "4"),
                    new XAttribute("metricDefault", string.Empty),
                    new XAttribute("imperialDefault", string.Empty)),
                    new XElement("snvt",
                    new XAttribute("name", "SNVT_lev_cont"),
                    new XAttribute("id", "55"),
                    new XAttribute("byte", "2"),
                    new XAttribute("type", "1"),
                    new XAttribute("eng", "0"),
                    new XAttribute("metricDefault", string.Empty),
                    new XAttribute("imperialDefault", string.Empty)),
                    new XElement("snvt",
                    new XAttribute("name", "SNVT_lev_cont_f"),
                    new XAttribute("id", "55"),
                    new XAttribute("byte", "4"),
                    new XAttribute("type", "2"),
                    new XAttribute("eng", "0"),
                    new XAttribute("metricDefault", string.Empty),
                    new XAttribute("imperialDefault", string.Empty)),
                    new XElement("snvt",
                    new XAttribute("name", "SNVT_lev_disc"),
                    new XAttribute("id", "22"),
                    new XAttribute("byte", "2"),
                    new XAttribute("type", "3"),
                    new XAttribute("eng", "0"),
                    new XAttribute("metricDefault", "ST_NUL"),
                    new XAttribute("imperialDefault", "ST_NUL")),
                    new XElement("snvt",
                    new XAttribute("name", "SNVT_lev_percent"),
                    new XAttribute("id", "81"),
                    new XAttribute("byte", "2"),
                    new XAttribute("type", "0"),
                    new XAttribute("eng", "3"),
                    new XAttribute("metricDefault", "163.835"),
                    new XAttribute("imperialDefault", "163.835")),
                    new XElement("snvt",
                    new XAttribute("name", "SNVT_lux"),
                    new XAttribute("id", "79"),
                    new XAttribute("byte", "2"),
                    new XAttribute("type", "1"),
                    new XAttribute("eng", "35"),
                    new XAttribute("metricDefault", "65535"),
                    new XAttribute("imperialDefault", "65535")),
                    new XElement("snvt",
                    new XAttribute("name", "SNVT_mass"),
                    new XAttribute("id", "23"),
                    new XAttribute("byte", "2"),
                    new XAttribute("type", "1"),
                    new XAttribute("eng", "0"),
                    new XAttribute("metricDefault", string.Empty),
                    new XAttribute("imperialDefault", string.Empty)),
                    new XElement("snvt",
                    new XAttribute("name", "SNVT_mass_f"),
                    new XAttribute("id", "56"),
                    new XAttribute("byte", "4"),
                    new XAttribute("type", "2"),
                    new XAttribute("eng", "0"),
                    new XAttribute("metricDefault", string.Empty),
                    new XAttribute("imperialDefault", string.Empty)),
                    new XElement("snvt",
                    new XAttribute("name", "SNVT_mass_kilo"),
                    new XAttribute("id", "24"),
                    new XAttribute("byte", "2"),
                    new XAttribute("type", "1"),
                    new XAttribute("eng", "0"),
                    new XAttribute("metricDefault", string.Empty),
                    new XAttribute("imperialDefault", string.Empty)),
                    new XElement("snvt",
                    new XAttribute("name", "SNVT_mass_mega"),
                    new XAttribute("id", "25"),
                    new XAttribute("byte", "2"),
                    new XAttribute("type", "1"),
                    new XAttribute("eng", "0"),
                    new XAttribute("metricDefault", string.Empty),
                    new XAttribute("imperialDefault", string.Empty)),
                    new XElement("snvt",
                    new XAttribute("name", "SNVT_mass_mil"),
                    new XAttribute("id", "26"),
                    new XAttribute("byte", "2"),
                    new XAttribute("type", "1"),
                    new XAttribute("eng", "0"),
                    new XAttribute("metricDefault", string.Empty),
                    new XAttribute("imperialDefault", string.Empty)),
                    new XElement("snvt",
                    new XAttribute("name", "SNVT_multiplier"),
                    new XAttribute("id", "82"),
                    new XAttribute("byte", "2"),
                    new XAttribute("type", "1"),
                    new XAttribute("eng", "0"),
                    new XAttribute("metricDefault", string.Empty),
                    new XAttribute("imperialDefault", string.Empty)),
                    new XElement("snvt",
                    new XAttribute("name", "SNVT_ph"),
                    new XAttribute("id", "125"),
                    new XAttribute("byte", "2"),
                    new XAttribute("type", "0"),
                    new XAttribute("eng", "0"),
                    new XAttribute("metricDefault", string.Empty),
                    new XAttribute("imperialDefault", string.Empty)),
                    new XElement("snvt",
                    new XAttribute("name", "SNVT_ph_f"),
                    new XAttribute("id", "126"),
                    new XAttribute("byte", "4"),
                    new XAttribute("type", "2"),
                    new XAttribute("eng", "0"),
                    new XAttribute("metricDefault", string.Empty),
                    new XAttribute("imperialDefault", string.Empty)),
                    new XElement("snvt",
                    new XAttribute("name", "SNVT_power"),
                    new XAttribute("id", "27"),
                    new XAttribute("byte", "2"),
                    new XAttribute("type", "1"),
                    new XAttribute("eng", "21"), // kilowatts
                    new XAttribute("metricDefault", string.Empty),
                    new XAttribute("imperialDefault", string.Empty)),
                    new XElement("snvt",
                    new XAttribute("name", "SNVT_power_f"),
                    new XAttribute("id", "57"),
                    new XAttribute("byte", "4"),
                    new XAttribute("type", "2"),
                    new XAttribute("eng", "21"), // kilowatts
                    new XAttribute("metricDefault", string.Empty),
                    new XAttribute("imperialDefault", string.Empty)),
                    new XElement("snvt",
                    new XAttribute("name", "SNVT_power_kilo"),
                    new XAttribute("id", "28"),
                    new XAttribute("byte", "2"),
                    new XAttribute("type", "1"),
                    new XAttribute("eng", "22"),
                    new XAttribute("metricDefault", string.Empty),
                    new XAttribute("imperialDefault", string.Empty)),
                    new XElement("snvt",
                    new XAttribute("name", "SNVT_ppm"),
                    new XAttribute("id", "29"),
                    new XAttribute("byte", "2"),
                    new XAttribute("type", "1"),
                    new XAttribute("eng", "6"),
                    new XAttribute("metricDefault", "32767"),
                    new XAttribute("imperialDefault", "32767")),
                    new XElement("snvt",
                    new XAttribute("name", "SNVT_ppm_f"),
                    new XAttribute("id", "58"),
                    new XAttribute("byte", "4"),
                    new XAttribute("type", "2"),
                    new XAttribute("eng", "6"),
                    new XAttribute("metricDefault", string.Empty),
                    new XAttribute("imperialDefault", string.Empty)),
                    new XElement("snvt",
                    new XAttribute("name", "SNVT_press"),
                    new XAttribute("id", "30"),
                    new XAttribute("byte", "2"),
                    new XAttribute("type", "0"),
                    new XAttribute("eng", "26"),
                    new XAttribute("metricDefault", "32767"),
                    new XAttribute("imperialDefault", "475.12")),
                    new XElement("snvt",
                    new XAttribute("name", "SNVT_press_f"),
                    new XAttribute("id", "59"),
                    new XAttribute("byte", "4"),
                    new XAttribute("type", "2"),
                    new XAttribute("eng", "2"),
                    new XAttribute("metricDefault", string.Empty),
                    new XAttribute("imperialDefault", string.Empty)),
                    new XElement("snvt",
                    new XAttribute("name", "SNVT_press_p"),
                    new XAttribute("id", "113"),
                    new XAttribute("byte", "2"),
                    new XAttribute("type", "0"),
                    new XAttribute("eng", "2"),
                    new XAttribute("metricDefault", "32767"),
                    new XAttribute("imperialDefault", "131.78")),
                    new XElement("snvt",
                    new XAttribute("name", "SNVT_pwr_fact"),
                    new XAttribute("id", "98"),
                    new XAttribute("byte", "2"),
                    new XAttribute("type", "0"),
                    new XAttribute("eng", "0"),
                    new XAttribute("metricDefault", string.Empty),
                    new XAttribute("imperialDefault", string.Empty)),
                    new XElement("snvt",
                    new XAttribute("name", "SNVT_pwr_fact_f"),
                    new XAttribute("id", "99"),
                    new XAttribute("byte", "4"),
                    new XAttribute("type", "2"),
                    new XAttribute("eng", "0"),
                    new XAttribute("metricDefault", string.Empty),
                    new XAttribute("imperialDefault", string.Empty)),
                    new XElement("snvt",
                    new XAttribute("name", "SNVT_occupancy"),
                    new XAttribute("id", "109"),
                    new XAttribute("byte", "2"),
                    new XAttribute("type", "3"),
                    new XAttribute("eng", "0"),
                    new XAttribute("metricDefault", "OC_NUL"),
                    new XAttribute("imperialDefault", "OC_NUL")),
                    new XElement("snvt",
                    new XAttribute("name", "SNVT_res"),
                    new XAttribute("id", "31"),
                    new XAttribute("byte", "2"),
                    new XAttribute("type", "1"),
                    new XAttribute("eng", "18"),
                    new XAttribute("metricDefault", string.Empty),
                    new XAttribute("imperialDefault", string.Empty)),
                    new XElement("snvt",
                    new XAttribute("name", "SNVT_res_f"),
                    new XAttribute("id", "60"),
                    new XAttribute("byte", "4"),
                    new XAttribute("type", "2"),
                    new XAttribute("eng", "18"),
                    new XAttribute("metricDefault", string.Empty),
                    new XAttribute("imperialDefault", string.Empty)),
                    new XElement("snvt",
                    new XAttribute("name", "SNVT_res_kilo"),
                    new XAttribute("id", "32"),
                    new XAttribute("byte", "2"),
                    new XAttribute("type", "1"),
                    new XAttribute("eng", "20"),
                    new XAttribute("metricDefault", string.Empty),
                    new XAttribute("imperialDefault", string.Empty)),
                    new XElement("snvt",
                    new XAttribute("name", "SNVT_rpm"),
                    new XAttribute("id", "102"),
                    new XAttribute("byte", "2"),
                    new XAttribute("type", "1"),
                    new XAttribute("eng", "0"),
                    new XAttribute("metricDefault", string.Empty),
                    new XAttribute("imperialDefault", string.Empty)),
                    new XElement("snvt",
                    new XAttribute("name", "SNVT_smo_obscur"),
                    new XAttribute("id", "129"),
                    new XAttribute("byte", "2"),
                    new XAttribute("type", "1"),
                    new XAttribute("eng", "0"),
                    new XAttribute("metricDefault", string.Empty),
                    new XAttribute("imperialDefault", string.Empty)),
                    new XElement("snvt",
                    new XAttribute("name", "SNVT_sound_db"),
                    new XAttribute("id", "33"),
                    new XAttribute("byte", "2"),
                    new XAttribute("type", "0"),
                    new XAttribute("eng", "0"),
                    new XAttribute("metricDefault", string.Empty),
                    new XAttribute("imperialDefault", string.Empty)),
                    new XElement("snvt",
                    new XAttribute("name", "SNVT_sound_db_f"),
                    new XAttribute("id", "61"),
                    new XAttribute("byte", "4"),
                    new XAttribute("type", "2"),
                    new XAttribute("eng", "0"),
                    new XAttribute("metricDefault", string.Empty),
                    new XAttribute("imperialDefault", string.Empty)),
                    new XElement("snvt",
                    new XAttribute("name", "SNVT_speed"),
                    new XAttribute("id", "34"),
                    new XAttribute("byte", "2"),
                    new XAttribute("type", "1"),
                    new XAttribute("eng", "30"),
                    new XAttribute("metricDefault", string.Empty),
                    new XAttribute("imperialDefault", string.Empty)),
                    new XElement("snvt",
                    new XAttribute("name", "SNVT_speed_f"),
                    new XAttribute("id", "62"),
                    new XAttribute("byte", "4"),
                    new XAttribute("type", "2"),
                    new XAttribute("eng", "30"),
                    new XAttribute("metricDefault", string.Empty),
                    new XAttribute("imperialDefault", string.Empty)),
                    new XElement("snvt",
                    new XAttribute("name", "SNVT_speed_mil"),
                    new XAttribute("id", "35"),
                    new XAttribute("byte", "2"),
                    new XAttribute("type", "1"),
                    new XAttribute("eng", "31"),
                    new XAttribute("metricDefault", string.Empty),
                    new XAttribute("imperialDefault", string.Empty)),
                    new XElement("snvt",
                    new XAttribute("name", "SNVT_switch"),
                    new XAttribute("id", "95"),
                    new XAttribute("byte", "2"),
                    new XAttribute("type", "4"),
                    new XAttribute("eng", "3"),
                    new XAttribute("metricDefault", "0.0 -1"),
                    new XAttribute("imperialDefault", "0.0 -1")),
                    new XElement("snvt",
                    new XAttribute("name", "SNVT_temp"),
                    new XAttribute("id", "39"),
                    new XAttribute("byte", "2"),
                    new XAttribute("type", "0"),
                    new XAttribute("eng", "1"),
                    new XAttribute("metricDefault", string.Empty),
                    new XAttribute("imperialDefault", string.Empty)),
                    new XElement("snvt",
                    new XAttribute("name", "SNVT_temp_diff_p"),
                    new XAttribute("id", "147"),
                    new XAttribute("byte", "2"),
                    new XAttribute("type", "0"),
                    new XAttribute("eng", "1"),
                    new XAttribute("metricDefault", "327.67"),
                    new XAttribute("imperialDefault", "589.806")),
                    new XElement("snvt",
                    new XAttribute("name", "SNVT_temp_f"),
                    new XAttribute("id", "63"),
                    new XAttribute("byte", "4"),
                    new XAttribute("type", "2"),
                    new XAttribute("eng", "1"),
                    new XAttribute("metricDefault", string.Empty),
                    new XAttribute("imperialDefault", string.Empty)),
                    new XElement("snvt",
                    new XAttribute("name", "SNVT_temp_p"),
                    new XAttribute("id", "105"),
                    new XAttribute("byte", "2"),
                    new XAttribute("type", "0"),
                    new XAttribute("eng", "1"),
                    new XAttribute("metricDefault", "327.67"),
                    new XAttribute("imperialDefault", "621.806")),
                    new XElement("snvt",
                    new XAttribute("name", "SNVT_temp_ror"),
                    new XAttribute("id", "131"),
                    new XAttribute("byte", "2"),
                    new XAttribute("type", "0"),
                    new XAttribute("eng", "1"),
                    new XAttribute("metricDefault", string.Empty),
                    new XAttribute("imperialDefault", string.Empty)),
                    new XElement("snvt",
                    new XAttribute("name", "SNVT_time_f"),
                    new XAttribute("id", "64"),
                    new XAttribute("byte", "4"),
                    new XAttribute("type", "2"),
                    new XAttribute("eng", "0"),
                    new XAttribute("metricDefault", string.Empty),
                    new XAttribute("imperialDefault", string.Empty)),
                    new XElement("snvt",
                    new XAttribute("name", "SNVT_time_hour"),
                    new XAttribute("id", "124"),
                    new XAttribute("byte", "2"),
                    new XAttribute("type", "0"),
                    new XAttribute("eng", "29"),
                    new XAttribute("metricDefault", string.Empty),
                    new XAttribute("imperialDefault", string.Empty)),
                    new XElement("snvt",
                    new XAttribute("name", "SNVT_time_min"),
                    new XAttribute("id", "123"),
                    new XAttribute("byte", "2"),
                    new XAttribute("type", "0"),
                    new XAttribute("eng", "28"),
                    new XAttribute("metricDefault", string.Empty),
                    new XAttribute("imperialDefault", string.Empty)),
                    new XElement("snvt",
                    new XAttribute("name", "SNVT_time_sec"),
                    new XAttribute("id", "107"),
                    new XAttribute("byte", "2"),
                    new XAttribute("type", "0"),
                    new XAttribute("eng", "27"),
                    new XAttribute("metricDefault", string.Empty),
                    new XAttribute("imperialDefault", string.Empty)),
                    new XElement("snvt",
                    new XAttribute("name", "SNVT_turbidity"),
                    new XAttribute("id", "143"),
                    new XAttribute("byte", "2"),
                    new XAttribute("type", "1"),
                    new XAttribute("eng", "0"),
                    new XAttribute("metricDefault", string.Empty),
                    new XAttribute("imperialDefault", string.Empty)),
                    new XElement("snvt",
                    new XAttribute("name", "SNVT_turbidity_f"),
                    new XAttribute("id", "144"),
                    new XAttribute("byte", "4"),
                    new XAttribute("type", "2"),
                    new XAttribute("eng", "0"),
                    new XAttribute("metricDefault", string.Empty),
                    new XAttribute("imperialDefault", string.Empty)),
                    new XElement("snvt",
                    new XAttribute("name", "SNVT_vol"),
                    new XAttribute("id", "41"),
                    new XAttribute("byte", "2"),
                    new XAttribute("type", "1"),
                    new XAttribute("eng", "17"),
                    new XAttribute("metricDefault", string.Empty),
                    new XAttribute("imperialDefault", string.Empty)),
                    new XElement("snvt",
                    new XAttribute("name", "SNVT_vol_f"),
                    new XAttribute("id", "65"),
                    new XAttribute("byte", "4"),
                    new XAttribute("type", "2"),
                    new XAttribute("eng", "17"),
                    new XAttribute("metricDefault", string.Empty),
                    new XAttribute("imperialDefault", string.Empty)),
                    new XElement("snvt",
                    new XAttribute("name", "SNVT_vol_kilo"),
                    new XAttribute("id", "42"),
                    new XAttribute("byte", "2"),
                    new XAttribute("type", "1"),
                    new XAttribute("eng", "17"),
                    new XAttribute("metricDefault", string.Empty),
                    new XAttribute("imperialDefault", string.Empty)),
                    new XElement("snvt",
                    new XAttribute("name", "SNVT_vol_mil"),
                    new XAttribute("id", "43"),
                    new XAttribute("byte", "2"),
                    new XAttribute("type", "1"),
                    new XAttribute("eng", "17"),
                    new XAttribute("metricDefault", string.Empty),
                    new XAttribute("imperialDefault", string.Empty)),
                    new XElement("snvt",
                    new XAttribute("name", "SNVT_volt"),
                    new XAttribute("id", "44"),
                    new XAttribute("byte", "2"),
                    new XAttribute("type", "0"),
                    new XAttribute("eng", "15"),
                    new XAttribute("metricDefault", string.Empty),
                    new XAttribute("imperialDefault", string.Empty)),
                    new XElement("snvt",
                    new XAttribute("name", "SNVT_volt_ac"),
                    new XAttribute("id", "138"),
                    new XAttribute("byte", "2"),
                    new XAttribute("type", "1"),
                    new XAttribute("eng", "14"),
                    new XAttribute("metricDefault", string.Empty),
                    new XAttribute("imperialDefault", string.Empty)),
                    new XElement("snvt",
                    new XAttribute("name", "SNVT_volt_dbmv"),
                    new XAttribute("id", "45"),
                    new XAttribute("byte", "2"),
                    new XAttribute("type", "0"),
                    new XAttribute("eng", "15"),
                    new XAttribute("metricDefault", string.Empty),
                    new XAttribute("imperialDefault", string.Empty)),
                    new XElement("snvt",
                    new XAttribute("name", "SNVT_volt_f"),
                    new XAttribute("id", "66"),
                    new XAttribute("byte", "4"),
                    new XAttribute("type", "2"),
                    new XAttribute("eng", "15"),
                    new XAttribute("metricDefault", string.Empty),
                    new XAttribute("imperialDefault", string.Empty)),
                    new XElement("snvt",
                    new XAttribute("name", "SNVT_volt_kilo"),
                    new XAttribute("id", "46"),
                    new XAttribute("byte", "2"),
                    new XAttribute("type", "0"),
                    new XAttribute("eng", "15"),
                    new XAttribute("metricDefault", string.Empty),
                    new XAttribute("imperialDefault", string.Empty)),
                    new XElement("snvt",
                    new XAttribute("name", "SNVT_volt_mil"),
                    new XAttribute("id", "47"),
                    new XAttribute("byte", "2"),
                    new XAttribute("type", "0"),
                    new XAttribute("eng", "16"),
                    new XAttribute("metricDefault", string.Empty),
                    new XAttribute("imperialDefault", string.Empty))
                    );

    }
}
