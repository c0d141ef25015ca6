/*
 * Writes LonWorks configuration property values through the LNS interop objects. Each method finds
 * the device by looking up the channel in the shared `channels` collection, then the device by
 * name in its app devices, then the device's interface. `SetConfigValueByNvProgrammaticName` and
 * `SetConfigValue` first check `isLicensedForOtherDevices`, while
 * `SetConfigValueByNvProgrammaticNameOpen` skips that check. Every method turns any exception into
 * "Error " plus its text, so callers must read the returned string rather than catch anything.
 */
using Echelon.LNS.Interop;
using System;
using com.DradaDor.Lon;

namespace com.DradaDor.Lon
{
	public partial class cStringCommon
	{
		/// <summary>
		/// Sets a config property on one network variable of a named functional block. Returns ""
		/// on success, "Invalid License" when refused, or "Error " plus the exception text or the
		/// missing block's name; no exception leaves this method.
		/// </summary>
		public string SetConfigValueByNvProgrammaticName (string channelName,string deviceName,string value,string configPropName, string variable_ProgName, string lonMarkObject_ProgName)
		{
			string SetConfigValueByNvProgrammaticName = "";
			try {
				LcaChannel channel = (LcaChannel)channels [channelName];
				LcaAppDevices appDevices = (LcaAppDevices)channel.AppDevices;
				ILcaAppDevice device = (LcaAppDevice)appDevices._Item[deviceName];
				
				if(isLicensedForOtherDevices==false){
					// Skips the first four characters of the program ID, so an ID whose fifth and
					// sixth characters are "C3" passes; an ID shorter than four characters throws
					// inside Substring and comes back as "Error ...".
					if(!device.ProgramId.Substring(4).StartsWith("C3")){
						return "Invalid License";
					}
				}
				
				
				LcaInterface linterface = (LcaInterface)device.Interface;
				LcaLonMarkObjects lonMarkobjects = (LcaLonMarkObjects)linterface.LonMarkObjects;
				
				LcaLonMarkObject currentLonMarkObject = null;
				int num = lonMarkobjects.Count;
				// Preset failure text that stays unless a block with this name matches and its
				// write finishes; an exception after a match replaces it with "Error ...".
				SetConfigValueByNvProgrammaticName="Error LonMark object not found: " + lonMarkObject_ProgName;
				// The collection is read at indexes 1 through Count, and the loop keeps going
				// after a match, so every block with this name gets the write.
				for (int i = 1; i <= num; i++) {
					currentLonMarkObject=(LcaLonMarkObject)
														(lonMarkobjects[i]);
					if(currentLonMarkObject.ProgrammaticName==lonMarkObject_ProgName){
						LcaNetworkVariables networkVariablesInLonMarkObj=(LcaNetworkVariables)
														(currentLonMarkObject.NetworkVariables);
						// A missing network variable or property name surfaces only as an
						// exception, which the catch turns into "Error ...".
						LcaNetworkVariable nvInLonMarkObj=(LcaNetworkVariable)
														(
																networkVariablesInLonMarkObj.ItemByProgrammaticName(variable_ProgName)
														);
						LcaConfigProperties configProperties=(LcaConfigProperties)
														(nvInLonMarkObj.ConfigProperties);
						((LcaConfigProperty)configProperties._Item[configPropName]).Value=value;
						// Reached only when the write above finished without throwing.
						SetConfigValueByNvProgrammaticName="";						
					}
				}
			} catch (Exception exception2) {
				SetConfigValueByNvProgrammaticName="Error " + exception2.ToString();
			}
			return SetConfigValueByNvProgrammaticName;
		}
		
		
		/// <summary>
		/// Same write path as `SetConfigValueByNvProgrammaticName` but without the license check;
		/// the name "Fb" switches to looking up the network variable directly on the device
		/// interface instead of inside a functional block.
		/// </summary>
		public string SetConfigValueByNvProgrammaticNameOpen (string channelName,string deviceName,string value,string configPropName, string variable_ProgName, string lonMarkObject_ProgName)
		{
			string SetConfigValueByNvProgrammaticNameOpen = "";
			// Anything other than "Fb" is searched for among the functional blocks; a name that
			// matches none returns an error with nothing written.
			if(lonMarkObject_ProgName!="Fb"){
				try {
					LcaChannel channel = (LcaChannel)channels [channelName];
					LcaAppDevices appDevices = (LcaAppDevices)channel.AppDevices;
					ILcaAppDevice device = (LcaAppDevice)appDevices._Item[deviceName];
					
					LcaInterface linterface = (LcaInterface)device.Interface;
					LcaLonMarkObjects lonMarkobjects = (LcaLonMarkObjects)linterface.LonMarkObjects;
					
					LcaLonMarkObject currentLonMarkObject = null;
					int num = lonMarkobjects.Count;
					SetConfigValueByNvProgrammaticNameOpen="Error LonMark object not found: " + lonMarkObject_ProgName;
					for (int i = 1; i <= num; i++) {
						currentLonMarkObject=(LcaLonMarkObject)
															(lonMarkobjects[i]);
						if(currentLonMarkObject.ProgrammaticName==lonMarkObject_ProgName){
							LcaNetworkVariables networkVariablesInLonMarkObj=(LcaNetworkVariables)
															(currentLonMarkObject.NetworkVariables);
							LcaNetworkVariable nvInLonMarkObj=(LcaNetworkVariable)
															(
																	networkVariablesInLonMarkObj.ItemByProgrammaticName(variable_ProgName)
															);
							LcaConfigProperties configProperties=(LcaConfigProperties)
															(nvInLonMarkObj.ConfigProperties);
							((LcaConfigProperty)configProperties._Item[configPropName]).Value=value;
							SetConfigValueByNvProgrammaticNameOpen="";						
						}
					}
				} catch (Exception exception2) {
					SetConfigValueByNvProgrammaticNameOpen="Error " + exception2.ToString();
				}
			}else{
				// "Fb" branch: no block search, so the only failure here is an exception from a
				// missing channel, device, variable or property.
				try {
					LcaChannel channel = (LcaChannel)channels [channelName];
					LcaAppDevices appDevices = (LcaAppDevices)channel.AppDevices;
					ILcaAppDevice device = (LcaAppDevice)appDevices._Item[deviceName];
					LcaInterface linterface = (LcaInterface)device.Interface;
					LcaNetworkVariables networkVariables=(LcaNetworkVariables)
														(linterface.NetworkVariables);
					LcaNetworkVariable nvInLonMarkObj=(LcaNetworkVariable)
														(
																networkVariables.ItemByProgrammaticName(variable_ProgName)
														);
					LcaConfigProperties configProperties=(LcaConfigProperties)
																	(nvInLonMarkObj.ConfigProperties);
					((LcaConfigProperty)configProperties._Item[configPropName]).Value=value;
					// Success means the single property write completed; there is no "not found"
					// preset in this branch.
					SetConfigValueByNvProgrammaticNameOpen="";						
					
				} catch (Exception exception2) {
					SetConfigValueByNvProgrammaticNameOpen="Error " + exception2.ToString();
				}
			}
			return SetConfigValueByNvProgrammaticNameOpen;
		}
		
		
		/// <summary>
		/// Sets a property that belongs to the functional block itself, not to one of its network
		/// variables, by scanning the block's properties for a matching `_Name`; `dumbInt` takes no
		/// part in that.
		/// </summary>
		public string SetConfigValue (string configPropName,string channelName,string deviceName,string lonMarkObject_ProgName ,string value,int dumbInt)
		{
			string SetConfigValue="";
			try {
				LcaChannel channel = (LcaChannel)channels [channelName];
				LcaAppDevices appDevices = (LcaAppDevices)channel.AppDevices;
				ILcaAppDevice device = (LcaAppDevice)appDevices._Item[deviceName];
				
				if(isLicensedForOtherDevices==false){
					if(!device.ProgramId.Substring(4).StartsWith("C3")){
						return "Invalid License";
					}
				}
				
				
				LcaInterface linterface = (LcaInterface)device.Interface;
				LcaLonMarkObjects lonMarkobjects = (LcaLonMarkObjects)linterface.LonMarkObjects;
				
				LcaLonMarkObject currentLonMarkObject = null;
				int num = lonMarkobjects.Count;
				SetConfigValue="Error LonMark object not found: " + lonMarkObject_ProgName;
				for (int i = 1; i <= num; i++) {
					currentLonMarkObject=(LcaLonMarkObject)
														(lonMarkobjects[i]);
					if(currentLonMarkObject.ProgrammaticName==lonMarkObject_ProgName){
						// Clears the error as soon as the block matches, so a matching block that
						// has no property named `configPropName` still returns "" with nothing
						// written.
						SetConfigValue="";
						LcaConfigProperties configProperties=(LcaConfigProperties)
														(currentLonMarkObject.ConfigProperties);
						int num2 = configProperties.Count;
						// Property indexes also run 1 through Count, and every property whose
						// `_Name` equals `configPropName` exactly gets the new value.
						for (int j = 1; j <= num2; j++) {
							LcaConfigProperty configPropInCurrentLonMarkObj=(LcaConfigProperty)
														(configProperties._Item[j]);
							if(configPropInCurrentLonMarkObj._Name==configPropName){
								configPropInCurrentLonMarkObj.Value=value;
								SetConfigValue="";						
							}
						}
					}
				}
			} catch (Exception exception2) {
				// Any exception, including one thrown by the channel or device lookup, returns
				// this text; a property that was already written stays written.
				SetConfigValue="Error " + exception2.ToString();
			}
			return SetConfigValue;
		}
	}
}
