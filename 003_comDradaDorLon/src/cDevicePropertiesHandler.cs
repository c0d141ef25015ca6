/*
 * Copies a LON device's interface settings to and from XML. GetAllDeviceProperties reads each
 * variable's configuration properties and input values from a cStringCommon device into a
 * DeviceTemplate element, and SetAllDeviceProperties writes such a saved file back to a device.
 * Both call NewDevice first and call MakeLnsObjectsInline when DeviceProperties is still null, so
 * a device is selected before any value is read or written. Writing runs in two passes: Nv
 * elements are renamed and retyped before values are set. Every write is filtered through
 * IsExcludedSetting with a caller-chosen list of wildcard rules, and write errors are collected as
 * text rather than thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace com.DradaDor.Lon
{
    public static class cDevicePropertiesHandler
    {
        /// <summary>
        /// Exclusions from all properties gathering
        /// </summary>

        public static string DevName="DeviceTemplate";
        /// <summary>
        /// Element name shared by both directions: GetAllDeviceProperties writes the three
        /// extension values under it, and SetAllDeviceProperties reads them back from a child of
        /// that name.
        /// </summary>
        public static string CustomAssignmentNames = "CustomAssignmentNames";

        /// <summary>
        /// Rule lists meant as the exclusionRules argument of SetAllDeviceProperties.
        /// "*::SCPTlocation" drops that property on every variable, and "nvi*" drops values of
        /// variables whose name contains "nvi". This list therefore copies configuration properties
        /// but no input or output values.
        /// </summary>
        public static List<string> FullDeviceExclusionsWithoutNvi = new List<string>() 
        {
            "*::SCPTlocation",
            "*::SCPTnvType",
            "nvi*",
            "nvo*"
        };

        /// <summary>
        /// Same as the list above without "nvi*", so saved input values are written back as well.
        /// </summary>
        public static List<string> FullDeviceExclusionsWithNvi = new List<string>()
        {
            "*::SCPTlocation",
            "*::SCPTnvType",
            "nvo*"
        };

        public static List<string> ModbusOnlyExclusions = new List<string>()
        {
            "*::SCPTnvType",
            "nvo:*",
            "*::SCPTlocation",
            "nvi*"
        };
        /// <summary>
        /// Gets an XML element containing the full device output of all object variables.
        /// </summary>
        /// <param name="fileName">Gets included in the field 'Name' in the output.</param>
        public static XElement GetAllDeviceProperties(cStringCommon LonHook, string fileName, int deviceChannelHandel, int deviceHandle)
        {
            LonHook.NewDevice(deviceChannelHandel, deviceHandle, false);
            if (LonHook.DeviceProperties == null)
            {
                LonHook.MakeLnsObjectsInline();
            }

            // Parsing the string form builds a separate tree, so adding Value attributes below
            // does not touch LonHook.DeviceProperties.
            XElement PropertiesFile = XElement.Parse(LonHook.DeviceProperties.ToString());
            //For each property in the interface, add the current configuration and input values
            foreach (XElement prop in PropertiesFile.Element("Interface").Elements())
            {
                if (prop.HasElements)
                {
                    foreach (XElement pro in prop.Elements("Cp").ToList())
                    {
                        // Each property value is looked up as ProgName::Name; for example ProgName
                        // "nviSetpoint" with Cp Name "SCPTmaxRange" reads
                        // "nviSetpoint::SCPTmaxRange".
                        pro.Add(new XAttribute("Value", SanitizeChars(LonHook.GetVariableValue(prop.Attribute("ProgName").Value + "::" + pro.Attribute("Name").Value))));
                    }
                }

                if (prop.Name == "Nv")
                {
                    // Only input variables get a Value, and only while the device is
                    // communicating. The prefix test is case-insensitive, so output variables are
                    // saved without a Value attribute.
                    if (prop.Attribute("ProgName").Value.ToLower().StartsWith("nvi") && LonHook.DeviceCommunicating)
                    {
                        prop.Add(new XAttribute("Value", SanitizeChars(LonHook.GetVariableValue(prop.Attribute("ProgName").Value))));
                    }
                }
            }
            // Result shape: a DeviceTemplate root holding Name, the local Date, a
            // CustomAssignmentNames child with the three extension strings, then the interface
            // tree.
            return new XElement(DevName, new object[] {
                new XAttribute("Name", fileName), 
                new XAttribute("Date", DateTime.Now),
                new XElement(CustomAssignmentNames, new object[] {
                    new XAttribute("Inputs", LonHook.GetExtension("ELLALIX_USER_DEFINED_INPUTS")),
                    new XAttribute("Outputs", LonHook.GetExtension("ELLALIX_USER_DEFINED_OUTPUTS")),
                    new XAttribute("Modbus", LonHook.GetExtension("ELLALIX_USER_DEFINED_MODBUS"))
                    }),
                    PropertiesFile});
        }
        /// <summary>
        /// Tries to make a full copy of the device given in the XElement parameter
        /// to the device specified. May do a partial copy if it encounters errors
        /// translating from one controller/lnsplugin to another.
        /// </summary>
        /// <returns>string describing errors, if any</returns>
        public static string SetAllDeviceProperties(cStringCommon LonHook, XElement theDeviceFile, List<string> exclusionRules, int deviceHandle, int channelHandle)
        {
            // Stays empty when every step succeeds. Each failure appends a new line and its
            // message, so a non-empty result starts with a line break.
            string results = "";
            XElement deviceData;
            
            if (theDeviceFile.Element("Device")!=null)
            {
                deviceData = theDeviceFile.Element("Device");
                LonHook.NewDevice(channelHandle, deviceHandle, false);

                if (LonHook.DeviceProperties == null)
                {
                    LonHook.MakeLnsObjectsInline();
                }
            }
            else
            {
                results = "There is no device to copy from";
                return results;
            }
                

            // deviceData is replaced here: from now on it is the Interface element whose children
            // are copied.
            if (theDeviceFile.Element("Device").Element("Interface") != null)
            {
                deviceData = theDeviceFile.Element("Device").Element("Interface");
            }
            else
            {
                results = "There is no interface to copy from";
                return results;
            }

            // Pairs each device extension key with the attribute name GetAllDeviceProperties used
            // for it; the two sides must stay in step.
            string[,] CustomAssignmentsNames = {
                { "ELLALIX_USER_DEFINED_INPUTS", "Inputs" },
                { "ELLALIX_USER_DEFINED_OUTPUTS", "Outputs" },
                { "ELLALIX_USER_DEFINED_MODBUS", "Modbus" }
            };

            for (int j = 0; j < CustomAssignmentsNames.GetLength(0); j++)
            {
                // Each extension is tried on its own, so a missing CustomAssignmentNames element
                // or attribute adds a message but does not stop the copy.
                try
                {
                    LonHook.SetExtension(CustomAssignmentsNames[j,0], theDeviceFile.Element(CustomAssignmentNames).Attribute(CustomAssignmentsNames[j, 1]).Value);
                }
                catch (Exception e)
                {
                    results += Environment.NewLine + e.Message;
                }
            }

            // First pass: public names and types are changed before any value is written in the
            // second pass, so values go to the variable in its new form.
            foreach (XElement prop in deviceData.Elements("Nv").ToList())
            {
                try
                {
                    cLnsVariable variable = LonHook.GetNetworkVariable(prop.Attribute("ProgName").Value);

                    if (variable.VariableName != prop.Attribute("Name").Value)
                    {
                        if (!LonHook.UpdateVariablePublicName(variable.ProgrammaticName, prop.Attribute("Name").Value))
                        {
                            results += Environment.NewLine + variable.VariableName + " name change failed";
                        }
                        
                    }
                    if (variable.TypeName != prop.Attribute("TypeName").Value)
                    {

                        // TypeIndex must parse as an integer; otherwise Convert.ToInt32 throws and
                        // the message is collected by the catch below.
                        if (!LonHook.UpdateVariableType(variable.ProgrammaticName, prop.Attribute("TypeName").Value, Convert.ToInt32(prop.Attribute("TypeIndex").Value)))
                        {
                            results += Environment.NewLine + variable.VariableName + " type change failed";
                        }
                    }
                }
                catch (Exception e)
                {
                    results += Environment.NewLine + e.Message;
                }
            }

            foreach (XElement prop in deviceData.Elements().ToList())
            {
                // Elements with neither child elements nor a saved Value are skipped entirely, so
                // an Nv without properties still gets its saved value written below.
                if (prop.HasElements || prop.Attribute("Value") != null)
                {
                    foreach (XElement pro in prop.Elements("Cp").ToList())
                    {
                        // One try per property, so a failed write only skips that property.
                        try
                        {
                            string setting = prop.Attribute("ProgName").Value + "::" + pro.Attribute("Name").Value;
                            if (!IsExcludedSetting(setting,exclusionRules))
                            {
                                LonHook.SetVariableValue(setting, pro.Attribute("Value").Value);
                            }
                            
                        }
                        catch (Exception e)
                        {
                            results += Environment.NewLine + e.Message;
                        }
                    }
                    try
                    {
                        // Output variables saved by GetAllDeviceProperties have no Value
                        // attribute, so unless a rule such as nvo* excludes them, reading .Value
                        // throws and that message is appended to the results.
                        if (prop.Name == "Nv" && LonHook.DeviceCommunicating && !IsExcludedSetting(prop.Attribute("ProgName").Value, exclusionRules))
                        {
                            LonHook.SetVariableValue(prop.Attribute("ProgName").Value, prop.Attribute("Value").Value);
                        }
                    }
                    catch (Exception e)
                    {
                        results += Environment.NewLine + e.Message;
                    }
                }

            }

            return results;
        }

        /// <summary>
        /// Returns true when settingName matches any rule. A rule ending in * without "::" is a
        /// star rule, a rule starting with *:: matches a property on any variable, a rule ending in
        /// ::* matches every property of one variable, and any other rule needs an exact match. The
        /// first matching rule decides.
        /// </summary>
        private static Boolean IsExcludedSetting(String settingName,List<string> exclusionRules)
        {
            //first handle *::(setting)
            if (settingName.Contains("::"))//check for inner setting string
            {
                for (int i = 0; i < exclusionRules.Count; i++)
                {
                    Boolean IsAStarStarRule = exclusionRules[i].EndsWith("::*");
                    Boolean IsAStarStarStarRule = exclusionRules[i].StartsWith("*::");
                    Boolean IsAStarRule = exclusionRules[i].EndsWith("*") && !exclusionRules[i].Contains("::");
                    // These resets make the three flags exclusive: a star rule wins, then a *::
                    // rule wins over a ::* rule.
                    if (IsAStarRule)
                    {
                        IsAStarStarRule = false;
                        IsAStarStarStarRule = false;
                    }


                    if (IsAStarStarStarRule)
                    {
                        IsAStarStarRule = false;
                    }

                    //setting name ends with a star, meaning it could conflict with a star rule
                    if (IsAStarRule && settingName.Contains(exclusionRules[i].TrimEnd(new char[] { '*'})) && !settingName.Contains("::"))
                    {
                        return true;//star rule also includes ends with :: rule
                    }
                    else if (IsAStarStarRule && settingName.Contains(exclusionRules[i].TrimEnd('*')))
                    {
                        return true;
                    }
                    else if (IsAStarStarStarRule && settingName.Contains(exclusionRules[i].TrimStart('*')))
                    {
                        return true;
                    }
                    else if (!IsAStarStarRule && !IsAStarStarStarRule && !IsAStarRule && (settingName == exclusionRules[i]))
                    {
                        return true;
                    }
                }
            }
            else//setting has no inner string, format is either nv:(setting) or plain setting, can't be a *:: rule
            {
                // Names without "::" are variable names, whose values are written in the second
                // pass of SetAllDeviceProperties.
                for (int i = 0; i < exclusionRules.Count; i++)
                {
                    Boolean IsAStarStarRule = exclusionRules[i].EndsWith("::*");
                    Boolean IsAStarStarStarRule = exclusionRules[i].StartsWith("*::");
                    Boolean IsAStarRule = exclusionRules[i].EndsWith("*") && !exclusionRules[i].Contains("::");
                    if (IsAStarRule)
                    {
                        IsAStarStarRule = false;
                        IsAStarStarStarRule = false;
                    }


                    if (IsAStarStarStarRule)
                    {
                        IsAStarStarRule = false;
                    }

                    //setting name ends with a star, meaning it could conflict with a star rule
                    if (IsAStarRule && settingName.Contains(exclusionRules[i].TrimEnd(new char[] { '*'})))
                    {
                        return true;//star rule also includes ends with :: rule
                    }
                    else if (IsAStarStarRule && settingName.Contains(exclusionRules[i].TrimEnd('*')))
                    {
                        return false;//There's a string in front of a setting that we're going to trim off, no match
                    }
                    else if (!IsAStarStarRule && !IsAStarStarStarRule && !IsAStarRule && (settingName == exclusionRules[i]))
                    {
                        return true;
                    }
                }
            }

            // Also reached when the rule list is empty.
            return false;
        }

        /// <summary>
        /// Replaces each control character with its low byte in hex inside brackets; a tab becomes
        /// "[09]". Most control characters are not allowed in XML 1.0 text, so writing them raw
        /// into a Value attribute could fail when the element is saved. A null input makes
        /// Regex.Replace throw.
        /// </summary>
        private static string SanitizeChars(string input)
        {
            //find all \p{Cc}
            input = System.Text.RegularExpressions.Regex.Replace(input, @"\p{Cc}", 
                m => string.Format("[{0:X2}]", (byte)m.Value[0]));
            
            return input;
        }

    }
}
