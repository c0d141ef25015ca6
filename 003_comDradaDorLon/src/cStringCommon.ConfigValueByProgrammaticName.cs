/*
 * Reads one configuration property from a device on the LON network and returns it as text. The
 * lookup walks from a channel in the shared channels field to a named device, then searches its
 * LonMark objects by programmatic name, then resolves the network variable and its property. A
 * license flag held elsewhere in the class can block devices by program ID. Lookup failures come
 * back as "???" rather than as exceptions.
 */
using System;
using Echelon.LNS.Interop;

namespace com.DradaDor.Lon
{
	public partial class cStringCommon
	{

        //Note: Only use when you know the LonMark Object name eg "Input[1]"
        public string GetConfigValueByProgrammaticName(string channelName, string deviceName, string configPropName,  string nvProgrammaticName, string lonMarkObject)
		{
			
			// Default result, returned unchanged when no LonMark object matches, and also the
			// prefix of multi-element output.
			string theString = "???";
			
			try
			{
                //Get the object from the network
                LcaChannel myChannel = (LcaChannel)this.channels[channelName];
                LcaAppDevices AppDevices = (LcaAppDevices)myChannel.AppDevices;
                
                LcaAppDevice AppDevice = (LcaAppDevice)AppDevices[deviceName];

                // Without the other-devices license, only devices whose ProgramId, skipping its
                // first four characters, begins with "C3" are read; a ProgramId shorter than four
                // characters throws and ends as "???".
                if ((this.isLicensedForOtherDevices == false) && !AppDevice.ProgramId.Substring(4).StartsWith("C3"))
				{
					return "Invalid License";
				}

                //We only get this to loop through objects, since we can't index them by name.
                LcaInterface Interface = (LcaInterface)AppDevice.Interface;
                LcaLonMarkObjects LonMarkObjects = (LcaLonMarkObjects)Interface.LonMarkObjects;
                LcaLonMarkObject tempLonMarkObject = null;
                int objectCount = LonMarkObjects.Count;
                // The collection is indexed from 1 here, so the loop runs to Count inclusive.
                for (int i = 1; i <= objectCount; ++i)
                {
                    tempLonMarkObject = (LcaLonMarkObject)LonMarkObjects[i];
                    if (tempLonMarkObject.ProgrammaticName == lonMarkObject)
                    {
                        LcaNetworkVariables NetworkVariables = (LcaNetworkVariables)tempLonMarkObject.NetworkVariables;
                        LcaNetworkVariable NetworkVariable = (LcaNetworkVariable)NetworkVariables.ItemByProgrammaticName(nvProgrammaticName);
                        LcaConfigProperties ConfigProperties = (LcaConfigProperties)NetworkVariable.ConfigProperties;
                        LcaConfigProperty ConfigProperty = (LcaConfigProperty)ConfigProperties[configPropName];
                        // A single-element property is read whole through Value.
                        if (ConfigProperty.Dimension == 1)
                        {
                            try
                            {
                                theString = ConfigProperty.Value.ToString();
                            }
                            catch (Exception e)
                            {
                                theString = "Error " + e.ToString();
                            }
                        }
                        else
                        {
                            // Elements are appended with a caret after the default text, so a
                            // two-element property holding 5 and 7 yields "???^5^7".
                            int dimension = ConfigProperty.Dimension;
                            for (int j = 1; j <= dimension; ++j)
                            {
                                try
                                {
                                    // A failed element replaces everything gathered so far with
                                    // the error text, and later elements are still appended after
                                    // it.
                                    theString = theString + "^" + ConfigProperty.GetElement(j);
                                }
                                catch (Exception e)
                                {
                                    theString = "Error " + e.ToString();
                                }
                            }
                        }
                        NetworkVariables = null;
                        NetworkVariable = null;
                        ConfigProperties = null;
                        ConfigProperty = null;
                        //So, with a valid name, we can end that whole loop right then.
                        break;
                    }
                }
			} // operate on Lon Network

			catch (Exception)
			{
				// A missing channel, device, variable or property ends up here.
				theString = "???";
			}

			return theString;
		}
	}
}
