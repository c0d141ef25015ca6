/*
 * Reads and writes network variable values on devices, using the shared `channels` collection to
 * walk from channel to device, its interface and its network variables. All methods except
 * GetVariableValueOpen refuse devices whose program id fails the `isLicensedForOtherDevices`
 * check. Failures come back as strings rather than exceptions: "Error ..." text, "?", "???" or
 * "Invalid License". SetRegSeries writes through SetVariableValue and then reads back through
 * GetVariableValue, so it relies on both returning text that starts with "Error" when they fail.
 */
namespace com.DradaDor.Lon
{
	using System;
	using Echelon.LNS.Interop;
	
	public partial class cStringCommon
	{
		/// <summary>
		/// Writes one register through nviSetReg and returns the value the device reports back, or
		/// an error string.
		/// </summary>
		public string SetRegSeries(string channelName, string deviceName, int startBase, int offsetStartingWOne, short valueToWrite)
		{
			string str = "";

			try
			{
				LcaChannel channel = (LcaChannel)channels[channelName];
				LcaAppDevices appDevices = (LcaAppDevices)channel.AppDevices;
				LcaAppDevice appDevice = (LcaAppDevice)appDevices[deviceName];
				
				// A ProgramId shorter than four characters makes Substring throw, and the catch
				// below turns that into an "Error SetReg" string.
				if (isLicensedForOtherDevices == false && appDevice.ProgramId.Substring(4).StartsWith("C3") == false)
				{
					return "Invalid License";
				}
				
				// The offset counts from one, so startBase 100 with offsetStartingWOne 1 gives
				// register "100", and offset 3 gives "102".
				string intToWrite = Convert.ToString(startBase + offsetStartingWOne - 1);
				
				System.Threading.Thread.Sleep(100);
				// The register number and the value go in as one space-separated string; register
				// "100" and value 42 are sent as "100 42".
				string setStatus = SetVariableValue(channelName, deviceName, intToWrite.ToString() + " " + valueToWrite.ToString(), "nviSetReg");
				if (setStatus.StartsWith("Error"))
				{
					return setStatus;
				}
				System.Threading.Thread.Sleep(30);
				//get back the value
				string valueAsString = GetVariableValue(channelName, deviceName, "nviSetReg");
				if (valueAsString.StartsWith("Error"))
				{
					return valueAsString;
				}
				// Keeps the text from the first space onward, leading space included, so a
				// read-back of "100 42" returns " 42". A value with no space makes IndexOf return
				// -1, Substring throws, and the catch reports it.
				str = valueAsString.Substring(valueAsString.IndexOf(" "));
			}
			catch (Exception ae)
			{
				str = "Error SetReg on device:" + deviceName + " " + ae.ToString();
			}
			return str;
		}
		
		/// <summary>
		/// Looks the device up by handle and the variable by index. A failed variable lookup or
		/// read gives "?", and any failure before that gives "???".
		/// </summary>
		internal string GetVariableValues(short variableIndex, int deviceHandleVariableIsOn, int channelHandleDeviceIsOn)
		{
			string str = "???";

			try
			{
				LcaChannel channel = (LcaChannel)channels.ItemByHandle(channelHandleDeviceIsOn);
				LcaAppDevices appDevices = (LcaAppDevices)channel.AppDevices;
				LcaAppDevice ad = (LcaAppDevice)appDevices.ItemByHandle(deviceHandleVariableIsOn);
				
				//just return what their existing license allows
				if (isLicensedForOtherDevices == false && ad.ProgramId.Substring(4).StartsWith("C3") == false)
				{
					return "Invalid License";
				}
				
				LcaInterface _iface = (LcaInterface)ad.Interface;
				LcaNetworkVariables nvs = (LcaNetworkVariables)_iface.NetworkVariables;
				LcaNetworkVariable nv = null;
				
				try
				{
					nv = (LcaNetworkVariable)nvs.ItemByIndex(variableIndex);
					str = nv.Value;
				}
				catch (Exception)
				{
					return "?";
				}

				channel = null;
				appDevices = null;
				ad = null;
				_iface = null;
				nvs = null;
				nv = null;
			}
			catch
			{
				return "???";
			}
			return str;
		}

		/// <summary>
		/// If ItemByIndex throws, nv stays null, so the read below also fails and its
		/// null-reference message replaces the lookup error in str.
		/// </summary>
		public string GetVariableValueByIndex(short variableIndex, int deviceHandleVariableIsOn, int channelHandleDeviceIsOn)
		{
			string str = "???";

			try
			{
				LcaChannel channel = (LcaChannel)channels.ItemByHandle(channelHandleDeviceIsOn);
				LcaAppDevices appDevices = (LcaAppDevices)channel.AppDevices;
				LcaAppDevice ad = (LcaAppDevice)appDevices.ItemByHandle(deviceHandleVariableIsOn);
				
				//just return what their existing license allows
				if (isLicensedForOtherDevices == false && ad.ProgramId.Substring(4).StartsWith("C3") == false)
				{
					return "Invalid License";
				}
				
				LcaInterface _iface = (LcaInterface)ad.Interface;
				LcaNetworkVariables nvs = (LcaNetworkVariables)_iface.NetworkVariables;
				LcaNetworkVariable nv = null;
				
				try
				{
					nv = (LcaNetworkVariable)nvs.ItemByIndex(variableIndex);
				}
				catch (Exception ex)
				{
					str = "Error " + ex.ToString();
				}
				
				try
				{
					str = (nv.Value).ToString();
				}
				catch (Exception ex)
				{
					str = "Error " + ex.ToString();
				}
				
				channel = null;
				appDevices = null;
				ad = null;
				_iface = null;
				nvs = null;
				nv = null;
			}
			catch (Exception)
			{
				str = "???";
			}
			
			return str;
		}
		
		/// <summary>
		/// Looks the device up by channel and device name and the variable by its programmatic
		/// name, and is the read-back step for SetRegSeries. A lookup failure leaves nv null, so
		/// the error string that comes back is the one from the failed read.
		/// </summary>
		public string GetVariableValue(string channelName, string deviceName, string variable_ProgName)
		{
			string str = "???";

			try
			{
				LcaChannel channel = (LcaChannel)channels[channelName];
				LcaAppDevices appDevices = (LcaAppDevices)channel.AppDevices;
				LcaAppDevice ad = (LcaAppDevice)appDevices[deviceName];
				
				//just return what their existing license allows
				if (isLicensedForOtherDevices == false && ad.ProgramId.Substring(4).StartsWith("C3") == false)
				{
					return "Invalid License";
				}
				
				LcaInterface _iface = (LcaInterface)ad.Interface;
				LcaNetworkVariables nvs = (LcaNetworkVariables)_iface.NetworkVariables;
				LcaNetworkVariable nv = null;
				
				try
				{
					nv = (LcaNetworkVariable)nvs.ItemByProgrammaticName(variable_ProgName);
				}
				catch (Exception ae)
				{
					str = "Error " + ae.ToString();
				}
				
				try
				{
					str = (nv.Value).ToString();
				}
				catch (Exception ae)
				{
					str = "Error " + ae.ToString();
				}
				
				channel = null;
				appDevices = null;
				ad = null;
				_iface = null;
				nvs = null;
				nv = null;
			}
			catch
			{
				str = "???";
			}
			return str;
		}
		
		/// <summary>
		/// Works the same as GetVariableValue but has no license check, so it reads variables on
		/// any device.
		/// </summary>
		public string GetVariableValueOpen(string channelName, string deviceName, string variable_ProgName)
		{
			string str = "???";

			try
			{
				LcaChannel channel = (LcaChannel)channels[channelName];
				LcaAppDevices appDevices = (LcaAppDevices)channel.AppDevices;
				LcaAppDevice ad = (LcaAppDevice)appDevices[deviceName];
				
				LcaInterface _iface = (LcaInterface)ad.Interface;
				LcaNetworkVariables nvs = (LcaNetworkVariables)_iface.NetworkVariables;
				LcaNetworkVariable nv = null;
				
				try
				{
					nv = (LcaNetworkVariable)nvs.ItemByProgrammaticName(variable_ProgName);
				}
				catch (Exception ae)
				{
					str = "Error " + ae.ToString();
				}
				
				try
				{
					str = (nv.Value).ToString();
				}
				catch (Exception ae)
				{
					str = "Error " + ae.ToString();
				}
				
				channel = null;
				appDevices = null;
				ad = null;
				_iface = null;
				nvs = null;
				nv = null;
			}
			catch
			{
				str = "???";
			}
			return str;
		}
	}
}
