/*
 * Reads and changes the data type of network variables on LNS devices, and reads single device
 * registers through a request-and-read exchange. Every method takes the same path: it looks up the
 * channel by name in the shared channels collection, finds the device by name on that channel,
 * applies the same license check to the device's ProgramId, and then reaches the device interface.
 * The overloads without an object name search all the variables on the interface. The overloads
 * that take an object name first search the interface's LonMark objects for that object and then
 * look only inside it. Failures come back as text starting with "Error" from the string methods
 * and as Int16.MaxValue from the register read, instead of as exceptions.
 */
using System;
using System.Linq;

namespace com.DradaDor.Lon
{
    public partial class cStringCommon
    {
        /// <summary>GetNetworkVariableType<para />Gets the type of the specified network variable.</summary>
        /// <param name="channelName">The LNS Channel Name.</param>
        /// <param name="deviceName">The Device Name.</param>
        /// <param name="variable_ProgName">The Network Variable Name.</param>
        /// <param name="lonMarkObject_ProgName">The Name of the Network Variable's enclosing Object.</param>
        public string GetNetworkVariableType(string channelName, string deviceName, string variable_ProgName, string lonMarkObject_ProgName)
        {
            // Stays empty when no LonMark object has the given programmatic name, so the caller
            // then gets "" rather than an error text.
            string ret = "";

            try
            {
                // The casts throw if the channel or device name is absent or yields an object of
                // another type; the outer catch turns that into an "Error, " text holding the
                // exception.
                Echelon.LNS.Interop.LcaChannel currentChannel = (Echelon.LNS.Interop.LcaChannel)channels[channelName];
                Echelon.LNS.Interop.LcaAppDevices networkDevices = (Echelon.LNS.Interop.LcaAppDevices)currentChannel.AppDevices;
                Echelon.LNS.Interop.ILcaAppDevice networkDevice = (Echelon.LNS.Interop.LcaAppDevice)networkDevices[deviceName];

                // When the license field is false, only devices whose ProgramId begins with "C3"
                // after its first four characters are served; a ProgramId shorter than four
                // characters makes Substring throw, which ends in the outer catch.
                if (isLicensedForOtherDevices == false)
                {
                    if (!networkDevice.ProgramId.Substring(4).StartsWith("C3"))
                    {
                        return "Error, not licensed for this manufacture.";
                    }
                }

                Echelon.LNS.Interop.LcaInterface networkInterface = (Echelon.LNS.Interop.LcaInterface)networkDevice.Interface;
                Echelon.LNS.Interop.LcaLonMarkObjects lonMarkObjects = (Echelon.LNS.Interop.LcaLonMarkObjects)
                                                                        networkInterface.LonMarkObjects;

                Echelon.LNS.Interop.LcaLonMarkObject lonMarkObject = null;
                // The loop runs from 1 to Count inclusive, so the collection is indexed from one;
                // the first object whose ProgrammaticName matches exactly is used, and any later
                // duplicates are never reached.
                for (int i = 1; i <= lonMarkObjects.Count; i++)
                {
                    lonMarkObject = (Echelon.LNS.Interop.LcaLonMarkObject)lonMarkObjects[i];

                    if (lonMarkObject.ProgrammaticName == lonMarkObject_ProgName)
                    {
                        // Only the variables enclosed by the matched object are searched, so a
                        // variable with the same name under a different object is not picked up.
                        Echelon.LNS.Interop.LcaNetworkVariables variablesEnclosed = (Echelon.LNS.Interop.LcaNetworkVariables)lonMarkObject.NetworkVariables;

                        Echelon.LNS.Interop.LcaNetworkVariable variable = (Echelon.LNS.Interop.LcaNetworkVariable)
                                                                    variablesEnclosed.ItemByProgrammaticName(variable_ProgName);

                        Echelon.LNS.Interop.LcaTypeSpec typeSpec = (Echelon.LNS.Interop.LcaTypeSpec)variable.TypeSpec;

                        try
                        {
                            // The result is three fields joined by carets: SnvtId, the type spec's
                            // TypeName and DsFormatType; with SnvtId 105, TypeName "A" and format
                            // "B" the caller gets "105^A^B" and must split on '^'.
                            ret = variable.SnvtId.ToString() + "^" + typeSpec.TypeName.ToString() + "^" + variable.DsFormatType.ToString();
                            return ret;
                        }
                        catch (Exception ex)
                        {
                            // Failures while reading these three properties come back here with
                            // two spaces after the comma, unlike the outer catch.
                            return "Error,  " + ex.ToString();
                        }
                    }

                }



                return ret;
            }
            catch (Exception ex)
            {
                return "Error, " + ex.ToString();
            }
        }


        /// <summary>GetNetworkVariableType<para />Gets the type of the specified network variable.</summary>
        /// <param name="channelName">The LNS Channel Name.</param>
        /// <param name="deviceName">The Device Name.</param>
        /// <param name="variable_ProgName">The Network Variable Name.</param>
        public string GetNetworkVariableType(string channelName, string deviceName, string variable_ProgName)
        {
            // Unlike the object-scoped overload, this one yields either the caret-joined type or
            // an "Error, " text, since the variable lookup is not inside a search loop that can
            // end without a match.
            string ret = "";

            try
            {
                Echelon.LNS.Interop.LcaChannel currentChannel = (Echelon.LNS.Interop.LcaChannel)channels[channelName];
                Echelon.LNS.Interop.LcaAppDevices networkDevices = (Echelon.LNS.Interop.LcaAppDevices)currentChannel.AppDevices;
                Echelon.LNS.Interop.ILcaAppDevice networkDevice = (Echelon.LNS.Interop.LcaAppDevice)networkDevices[deviceName];

                if (isLicensedForOtherDevices == false)
                {
                    if (!networkDevice.ProgramId.Substring(4).StartsWith("C3"))
                    {
                        return "Error, not licensed for this manufacture.";
                    }
                }

                Echelon.LNS.Interop.LcaInterface networkInterface = (Echelon.LNS.Interop.LcaInterface)networkDevice.Interface;
                // Searches every network variable on the device interface, not just those under
                // one LonMark object.
                Echelon.LNS.Interop.LcaNetworkVariables variablesOnDevice = (Echelon.LNS.Interop.LcaNetworkVariables)
                                                                networkInterface.NetworkVariables;

                Echelon.LNS.Interop.LcaNetworkVariable variable = (Echelon.LNS.Interop.LcaNetworkVariable)
                                                            variablesOnDevice.ItemByProgrammaticName(variable_ProgName);


                Echelon.LNS.Interop.LcaTypeSpec typeSpec = (Echelon.LNS.Interop.LcaTypeSpec)variable.TypeSpec;

                // Same caret-joined format as the object-scoped overload, so callers can parse
                // both results the same way.
                ret = variable.SnvtId.ToString() + "^" + typeSpec.TypeName.ToString() + "^" + variable.DsFormatType.ToString();


            }
            catch (Exception ex)
            {
                ret = "Error, " + ex.ToString();
            }

            return ret;
        }



        /// <summary>SetNetworkVariableType<para />Sets the type of the specified network variable.</summary>
        /// <param name="channelName">The LNS Channel Name.</param>
        /// <param name="deviceName">The Device Name.</param>
        /// <param name="variable_ProgName">The Network Variable Name.</param>
        public string SetNetworkVariableType(string channelName, string deviceName, string variable_ProgName,
                                            Int16 typeId, string typeName, Int16 typeScope, string programId)
        {
            // Returns "" on success, a plain message when the variable does not support type
            // changes, and "Error, " plus the exception otherwise; the middle case does not begin
            // with "Error", so a check for that prefix alone does not catch it.
            string ret = "";

            try
            {
                Echelon.LNS.Interop.LcaChannel currentChannel = (Echelon.LNS.Interop.LcaChannel)channels[channelName];
                Echelon.LNS.Interop.LcaAppDevices networkDevices = (Echelon.LNS.Interop.LcaAppDevices)currentChannel.AppDevices;
                Echelon.LNS.Interop.ILcaAppDevice networkDevice = (Echelon.LNS.Interop.LcaAppDevice)networkDevices[deviceName];

                if (isLicensedForOtherDevices == false)
                {
                    if (!networkDevice.ProgramId.Substring(4).StartsWith("C3"))
                    {
                        return "Error, not licensed for this manufacture.";
                    }
                }

                Echelon.LNS.Interop.LcaInterface networkInterface = (Echelon.LNS.Interop.LcaInterface)networkDevice.Interface;
                Echelon.LNS.Interop.LcaNetworkVariables variablesOnDevice = (Echelon.LNS.Interop.LcaNetworkVariables)
                                                                networkInterface.NetworkVariables;

                Echelon.LNS.Interop.LcaNetworkVariable variable = (Echelon.LNS.Interop.LcaNetworkVariable)
                                                            variablesOnDevice.ItemByProgrammaticName(variable_ProgName);


                Echelon.LNS.Interop.LcaTypeSpec typeSpec = (Echelon.LNS.Interop.LcaTypeSpec)variable.TypeSpec;

                // Only ChangeableTypeSupport values 1 and 2 let the new type be written; any other
                // value leaves the variable untouched.
                Int16 changeOption = variable.ChangeableTypeSupport;
                if (changeOption == 1 || changeOption == 2)
                {
                    // All new values are assigned before DsSaveOptions and Lookup are called, so
                    // those two calls run against the updated SnvtId, format, scope, ProgramId and
                    // TypeName; typeName sets both the display format and the type spec name.
                    variable.SnvtId = typeId;
                    variable.DsFormatType = typeName;
                    typeSpec.Scope = typeScope;
                    // An empty programId falls back to the device's own ProgramId; a null
                    // programId does not equal "" and is assigned as given.
                    if (programId == "")
                    {
                        typeSpec.ProgramId = networkDevice.ProgramId;
                    }
                    else
                    {
                        typeSpec.ProgramId = programId;
                    }
                    typeSpec.TypeName = typeName;

                    variable.DsSaveOptions();
                    typeSpec.Lookup();
                }
                else
                {
                    // ret is set to this message without throwing, and none of the variable's
                    // values have been changed by this point.
                    ret = "Type can not be changes, this is not a variable with changeable types.";
                }

            }
            catch (Exception ex)
            {
                ret = "Error, " + ex.ToString();
            }

            return ret;
        }


        /// <summary>SetNetworkVariableType<para />Sets the type of the specified network variable.</summary>
        /// <param name="channelName">The LNS Channel Name.</param>
        /// <param name="deviceName">The Device Name.</param>
        /// <param name="variable_ProgName">The Network Variable Name.</param>
        /// <param name="lonMarkObject_ProgName">Name of the enclosing network variable object.</param>
        public string SetNetworkVariableType(string channelName, string deviceName,
                                            string variable_ProgName, string lonMarkObject_ProgName,
                                            Int16 typeId, string typeName, Int16 typeScope, string programId)
        {
            // Gives the same results as the overload without an object name, plus "Error, object
            // not found." when no LonMark object matches.
            string ret = "";


            try
            {
                Echelon.LNS.Interop.LcaChannel currentChannel = (Echelon.LNS.Interop.LcaChannel)channels[channelName];
                Echelon.LNS.Interop.LcaAppDevices networkDevices = (Echelon.LNS.Interop.LcaAppDevices)currentChannel.AppDevices;
                Echelon.LNS.Interop.ILcaAppDevice networkDevice = (Echelon.LNS.Interop.LcaAppDevice)networkDevices[deviceName];

                if (isLicensedForOtherDevices == false)
                {
                    if (!networkDevice.ProgramId.Substring(4).StartsWith("C3"))
                    {
                        return "Error, not licensed for this manufacture.";
                    }
                }

                Echelon.LNS.Interop.LcaInterface networkInterface = (Echelon.LNS.Interop.LcaInterface)networkDevice.Interface;
                Echelon.LNS.Interop.LcaLonMarkObjects lonMarkObjects = (Echelon.LNS.Interop.LcaLonMarkObjects)
                                                                        networkInterface.LonMarkObjects;

                Echelon.LNS.Interop.LcaLonMarkObject lonMarkObject = null;
                // Set before the search so that, if no object matches, this text survives the loop
                // and is returned.
                ret = "Error, object not found.";
                for (int i = 1; i <= lonMarkObjects.Count; i++)
                {
                    lonMarkObject = (Echelon.LNS.Interop.LcaLonMarkObject)lonMarkObjects[i];

                    // Stops at the first object with an exactly matching programmatic name; every
                    // path inside this branch ends with break, so at most one object is handled.
                    if (lonMarkObject.ProgrammaticName == lonMarkObject_ProgName)
                    {
                        // A failure in finding the variable or its type spec here is outside the
                        // inner try, so it reaches the outer catch with the "Error, " prefix.
                        Echelon.LNS.Interop.LcaNetworkVariables variablesEnclosed = (Echelon.LNS.Interop.LcaNetworkVariables)lonMarkObject.NetworkVariables;

                        Echelon.LNS.Interop.LcaNetworkVariable variable = (Echelon.LNS.Interop.LcaNetworkVariable)
                                                                    variablesEnclosed.ItemByProgrammaticName(variable_ProgName);

                        
                        Echelon.LNS.Interop.LcaTypeSpec typeSpec = (Echelon.LNS.Interop.LcaTypeSpec)variable.TypeSpec;
                       
                        try
                        {
                            Int16 changeOption = variable.ChangeableTypeSupport;
                            // Same rule as the other overload: only values 1 and 2 allow the
                            // change.
                            if (changeOption == 1 || changeOption == 2)
                            {
                                variable.SnvtId = typeId;
                                variable.DsFormatType = typeName;
                                typeSpec.Scope = typeScope;
                                if (programId == "")
                                {
                                    typeSpec.ProgramId = networkDevice.ProgramId;
                                }
                                else
                                {
                                    typeSpec.ProgramId = programId;
                                }
                                typeSpec.TypeName = typeName;

                                variable.DsSaveOptions();
                                typeSpec.Lookup();
                            }
                            else
                            {
                                ret = "Type can not be changes, this is not a variable with changeable types.";
                                // The break keeps the loop from running on, so this message is
                                // what gets returned.
                                break;
                            }


                            // Clearing ret marks success with the empty string; when no object
                            // matches, the loop ends with ret still holding the error set before
                            // the loop.
                            ret = "";
                            break;

                        }
                        catch (Exception ex)
                        {
                            // This prefix has no comma after "Error", unlike the other error texts
                            // here, though it still starts with "Error".
                            ret = "Error " + ex.ToString();
                            break;
                        }

                    }

                }
                

                return ret;
            }
            catch (Exception ex)
            {
                return "Error, " + ex.ToString();
            }
        }


        /// <summary>GetRegSeries<para />Get a value from the device's EEPROM.</summary>
        /// <param name="channelName">The LNS Channel Name.</param>
        /// <param name="deviceName">The Device Name.</param>
        /// <param name="startBase">The starting base eeprom address.</param>
        /// <param name="offsetStartingWOne">The offset from the starting base eeprom address, counting from 1.</param>
        public Int16 GetRegSeries(string channelName,string deviceName, int startBase , int offsetStartingWOne)
        {
            // Int16.MaxValue is the failure value returned on every error path, including the
            // license refusal.
            Int16 ret = Int16.MaxValue;

            try
            {
                Echelon.LNS.Interop.LcaChannel currentChannel = (Echelon.LNS.Interop.LcaChannel)channels[channelName];
                Echelon.LNS.Interop.LcaAppDevices networkDevices = (Echelon.LNS.Interop.LcaAppDevices)currentChannel.AppDevices;
                Echelon.LNS.Interop.ILcaAppDevice networkDevice = (Echelon.LNS.Interop.LcaAppDevice)networkDevices[deviceName];

                if (isLicensedForOtherDevices == false)
                {
                    if (!networkDevice.ProgramId.Substring(4).StartsWith("C3"))
                    {
                        return Int16.MaxValue;
                    }
                }

                // The register address is startBase plus the one-based offset minus one; startBase
                // 100 with offset 1 gives "100", and offset 3 gives "102".
                String setVal = Convert.ToString((startBase + offsetStartingWOne - 1));
                // Writes "<address> 0" to nviGetReg as the request; an "Error" result from
                // SetVariableValue ends the read before anything is read back.
                if (SetVariableValue(channelName, deviceName, setVal.ToString() + " 0",
                                        "nviGetReg").StartsWith("Error"))
                {
                    return Int16.MaxValue;
                }
                // Waits 30 ms after the request is written before nviGetReg is read back, so the
                // read always follows the write by at least that long.
                System.Threading.Thread.Sleep(30);

                // The reply is read from the same variable that carried the request.
                String getVal = GetVariableValue(channelName, deviceName, "nviGetReg");

                if (getVal.StartsWith("Error"))
                {
                    return Int16.MaxValue;
                }

                // The value is the text after the first space; a reply "100 42" puts the space at
                // index 3, and Substring(4, 2) yields "42", which is parsed to 42. With no space,
                // IndexOf gives -1 and the whole string is parsed.
                int slash = getVal.IndexOf(" ");
                // Text that is not a number, or that lies outside the Int16 range, makes Convert
                // throw, which the catch below turns into Int16.MaxValue.
                ret = Convert.ToInt16(getVal.Substring(slash + 1, getVal.Length - (slash + 1)));

            }
            catch (Exception)
            {
                ret = Int16.MaxValue;
            }

            return ret;
        }



    }
}
