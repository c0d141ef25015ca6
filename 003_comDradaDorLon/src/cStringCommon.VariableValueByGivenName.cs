/*
 * Reads the current value of one network variable on a device, looked up by channel name and then
 * device name through the shared channels collection, and returns it as text rather than throwing.
 * Two methods check the device against isLicensedForOtherDevices before reading, and the Open
 * method does not. GetVariableValue finds the variable by programmatic name inside a named LonMark
 * object, and the other two methods find it by name on the device interface.
 */
using System;
using Echelon.LNS.Interop;

namespace com.DradaDor.Lon
{
    public partial class cStringCommon
    {
        /// <summary>
        /// Returns the variable's value as a string, "Invalid License" when the licence check
        /// fails, "Error " plus the exception text when the variable lookup or read fails, or "???"
        /// when the channel or device lookup fails.
        /// </summary>
        public string GetVariableValueByGivenName(string channelName,
            string deviceName, string variable_Name)
        {
            string returnValue = "???";
            try
            {
                LcaChannel channel = channels[channelName];
                LcaAppDevices devices = channel.AppDevices;
                LcaAppDevice device = devices[deviceName];

                // The check is skipped when isLicensedForOtherDevices is true. Otherwise the
                // ProgramId after its first four characters must start with "C3": a ProgramId of
                // "0001C3…" passes. A ProgramId shorter than four characters makes Substring
                // throw, which the outer catch turns into "???".
                if (!isLicensedForOtherDevices
                    && !device.ProgramId.Substring(4).StartsWith("C3"))
                {
                    return "Invalid License";

                }


                LcaInterface inter = device.Interface;
                LcaNetworkVariables variables = inter.NetworkVariables;
                LcaNetworkVariable variable = null;

                // This inner catch and the one below keep a bad variable name from reaching the
                // outer catch, so the caller gets the error text instead of "???".
                try
                {
                    variable = variables[variable_Name];
                }
                catch (Exception e)
                {
                    returnValue = "Error " + e.ToString();
                }

                try
                {
                    // If the lookup above failed, variable is still null, so this read throws too
                    // and its error text replaces the text from the lookup.
                    returnValue = variable.Value.ToString();
                }
                catch (Exception e)
                {
                    returnValue = "Error " + e.ToString();
                }


                channel = null;
                devices = null;
                device = null;
                inter = null;
                variables = null;
                variable = null;
            }
            catch (Exception)
            {
                // Reached for failures before the variable lookup, such as an unknown channel or
                // device name.
                returnValue = "???";
            }

            return returnValue;
        }






        /// <summary>
        /// Works like GetVariableValueByGivenName but has no licence check, so it reads variables
        /// from any device.
        /// </summary>
        public string GetVariableValueByGivenNameOpen(string channelName,
            string deviceName, string variable_Name)
        {
            string returnValue = "???";
            try
            {
                LcaChannel channel = channels[channelName];
                LcaAppDevices devices = channel.AppDevices;
                LcaAppDevice device = devices[deviceName];


                LcaInterface inter = device.Interface;
                LcaNetworkVariables variables = inter.NetworkVariables;

                LcaNetworkVariable variable = null;
                try
                {
                    variable = variables[variable_Name];
                }
                catch (Exception e)
                {
                    returnValue = "Error " + e.ToString();
                }
                try
                {
                    returnValue = variable.Value.ToString();
                }
                catch (Exception e)
                {
                    returnValue = "Error " + e.ToString();
                }
                channel = null;
                devices = null;
                device = null;
                inter = null;
                variables = null;
                variable = null;
            }
            catch (Exception)
            {
                returnValue = "???";
            }
            return returnValue;
        }





        public string GetVariableValue(string channelName,
            string deviceName, string variable_ProgName,
            string lonMarkObject_ProgName)
        {
            string returnValue = "???";
            try
            {
                LcaChannel channel = channels[channelName];
                LcaAppDevices devices = channel.AppDevices;
                LcaAppDevice device = devices[deviceName];

                if (!isLicensedForOtherDevices
                    && !device.ProgramId.Substring(4).StartsWith("C3"))
                {
                    return "Invalid License";

                }


                LcaInterface inter = device.Interface;
                LcaLonMarkObjects lonMarks = inter.LonMarkObjects;
                LcaLonMarkObject lonMarkObject = null;
                // Walks lonMarks from index 1 through Count inclusive. The first object whose
                // programmatic name matches is read and ends the loop. If none matches, the result
                // stays "???".
                for (int i = 1; i <= lonMarks.Count; i++)
                {
                    lonMarkObject = lonMarks[i];
                    if (lonMarkObject.ProgrammaticName == lonMarkObject_ProgName)
                    {
                        LcaNetworkVariables variables
                            = lonMarkObject.NetworkVariables;
                        // Only the matched object's own variables are searched, so the same
                        // programmatic name on another LonMark object is never read.
                        LcaNetworkVariable variable
                            = variables.ItemByProgrammaticName(variable_ProgName);

                        try
                        {
                            returnValue = variable.Value.ToString();
                        }
                        catch (Exception e)
                        {
                            returnValue = "Error " + e.ToString();
                        }
                        variable = null;
                        variables = null;
                        lonMarkObject = null;
                        break;
                    }
                    lonMarkObject = null;
                }
                channel = null;
                devices = null;
                lonMarkObject = null;
                lonMarks = null;
                inter = null;
                device = null;
            }
            catch
            {
                returnValue = "???";
            }

            return returnValue;
        }


    }
}
