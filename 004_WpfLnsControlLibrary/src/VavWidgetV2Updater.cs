/*
 * Presents one device's settings and status as bindable properties. Each getter reads a network
 * variable or configuration property from the device by its string path and converts it to a
 * number, text or small enum object, and each setter converts the value back and writes it. Many
 * settings are single bits or bit pairs of the UCPTlmoOptions string under the device's program
 * type. Their setters read the whole string, change only their own bits and write the whole string
 * back. The constructor puts the status variables on the device's update list and subscribes to
 * its update-complete event. When that event fires, a fixed set of status property names is
 * announced through PropertyChanged and Updated, so bound views read them again. Many getters
 * catch read or parse failures and return an error flag value, "--" or a default instead of
 * throwing.
 */
using System;
using System.ComponentModel;
using System.Linq;
using WELVOBEX;

namespace  WpfLnsControlLibrary
{
	public class VavWidgetV2Updater : INotifyPropertyChanged
	{
		/// <summary>
		/// The Q1 association that we can use to call methods directly on the node
		/// </summary>
		WELVOBEX.cQ1Device device;

		/// <summary>
		/// The event raised when property updates are done
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Raised with null arguments after every PropertyChanged notification, so a listener gets
		/// one call per property name. One VariableUpdateComplete therefore produces thirteen
		/// calls.
		/// </summary>
		public event EventHandler Updated;
		/// <summary>
		/// Raise a property changed event
		/// </summary>
		/// <param name="propertyName"></param>
		protected void OnPropertyChange(string propertyName)
		{
			// Each event is checked for null separately, so Updated still fires when nothing
			// listens to PropertyChanged.
			if(PropertyChanged != null)
			{
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
			if(Updated != null)
			{
				// The event arguments are null rather than EventArgs.Empty, so handlers must not
				// dereference e.
				Updated(this, null);
			}
		}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="d">The Q1 Device we are working with</param>
		public VavWidgetV2Updater(WELVOBEX.cQ1Device d)
		{
			// Every property goes through this device and none checks it for null, so a null d
			// throws on the next line.
			device = d;
			// This subscription drives device_VariableUpdateComplete, which refreshes the status
			// properties after each round of variable updates.
			device.VariableUpdateComplete += new EventHandler(device_VariableUpdateComplete);
			// These names go on the device's update list. The getters of BypassMinutes,
			// ScheduledOccupancy and the alarm-bit properties read nviRemBypassT, nviOccTod and
			// nvoUnitAlarms from this list.
			device.LnsStringCommon.AddToUpdateList("nvoUnitInfo");
			device.LnsStringCommon.AddToUpdateList("nvoZoneInfo");
			device.LnsStringCommon.AddToUpdateList("nviOccTod");
			device.LnsStringCommon.AddToUpdateList("nviOccCmd");
			device.LnsStringCommon.AddToUpdateList("nvoRemBypassT");
			device.LnsStringCommon.AddToUpdateList("nviRemBypassT");
			device.LnsStringCommon.AddToUpdateList("nvoUnitAlarms");
			device.LnsStringCommon.AddToUpdateList("nvoEffClDATempSP");
			device.LnsStringCommon.AddToUpdateList("nvoEffHtDATempSP");
			device.LnsStringCommon.AddToUpdateList("nvoUnitAlarms");
		}

		/// <summary>
		/// Announces only status properties built from the listed variables. Settings such as
		/// setpoints are not raised here; they can be announced by passing their names to
		/// UpdateProperties.
		/// </summary>
		private void device_VariableUpdateComplete(object sender, EventArgs e)
		{
			OnPropertyChange("CO2ResetActive");
			OnPropertyChange("ScheduledOccupancy");
			OnPropertyChange("SpaceHumidifyEnabled");
			OnPropertyChange("SpaceDeHumidifyEnabled");
			OnPropertyChange("SFanAlarm");
			OnPropertyChange("CoolingSupplyAirTemperature");
			OnPropertyChange("CoolingSupplyAirSetpoint");
			OnPropertyChange("HeatingSupplyAirSetpoint");
			OnPropertyChange("HeatingResetActive");
			OnPropertyChange("CoolingResetActive");
			OnPropertyChange("FanFeedBack");
			OnPropertyChange("FilterAlarm");
			OnPropertyChange("BypassMinutes");
		}

		/// <summary>
		/// Update the properties in a list of variables
		/// </summary>
		/// <param name="who">A string array of network variables</param>
		public void UpdateProperties(string[] who)
		{
			// Each entry is raised as a property name, so it must match a property of this class,
			// such as "OccHeatSetpoint", for a binding to refresh. An empty array raises nothing
			// and a null array throws.
			for(int i = 0; i < who.Length; i++)
			{
				OnPropertyChange(who[i]);
			}
		}

		/// <summary>
		/// The Time in minutes the override will last after someone pushes the button
		/// </summary>
		public double BypassMinutes
		{
			get
			{
				try
				{
					// Reads the input nviRemBypassT, not nvoRemBypassT, although both are on the
					// update list.
					string overrideTime = device.GetVariableValue("nviRemBypassT");

					double d = 0;
					// TryParse uses the current culture: "120" gives 120, and text that is not a
					// number falls through to the error flag.
					if(double.TryParse(overrideTime, out d))
					{
						return d;
					}
					return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value;
				}
				catch
				{
				}
				// Reached only when GetVariableValue throws, because the empty catch swallows the
				// exception.
				return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value;
			}
		}

		/// <summary>
		/// Displayed as "Push to Override"
		/// 0 for Bypass
		/// 1 for Link Req
		/// </summary>
		public double OccupancyBypassSwitchType
		{
			get
			{
				try
				{
					// Bit 34, as on the other controllers; bits 12 and 13 are the fan-proof pair
					// used by SFanAlarmType.
					cSNVT_State_64BitString lmos = new cSNVT_State_64BitString(device.GetVariableValue(device.WhatProgramType.ToString() + "::UCPTlmoOptions"));
					//Links dont get bit 34 set.
					if(lmos.GetBit(34))
					{
						return 1;
					}
					return 0;
				}
				catch
				{
					return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value;
				}
			}
			set
			{
				//Try and work on the LMO Option bits
				cSNVT_State_64BitString lmos = new cSNVT_State_64BitString(device.GetVariableValue(device.WhatProgramType.ToString() + "::UCPTlmoOptions"));
				// Only exactly 1 sets bit 34; 0, 0.5 or 2 all clear it.
				lmos.SetBit(34, value == 1);
				// The whole option string is written back, so every other bit keeps the value read
				// just above.
				device.SetVariableValue(device.WhatProgramType.ToString() + "::UCPTlmoOptions", lmos.CombineArray());
			}
		}

		/// <summary>
		/// Simple Double for the Ovr Max Time sent to the inputs through nviOccCmd
		/// </summary>
		public double OccOvrMaxTime
		{
			get
			{
				try
				{
					return Convert.ToDouble(device.GetVariableValue("nviOccCmd::SCPTmanOvrTime"));
				}
				catch
				{
					return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value;
				}
			}
			set
			{
				// value.ToString() formats with the current culture, the same culture the getter
				// uses to parse.
				device.SetVariableValue("nviOccCmd::SCPTmanOvrTime", value.ToString());
			}
		}

		/// <summary>
		/// Simple Double for the Ovr Per Push sent to the inputs through nviOccCmd
		/// </summary>
		public double OccOvrPerPush
		{
			get
			{
				try
				{
					return Convert.ToDouble(device.GetVariableValue("nviOccCmd::SCPTbypassTime"));
				}
				catch
				{
					return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value;
				}
			}
			set
			{
				device.SetVariableValue("nviOccCmd::SCPTbypassTime", value.ToString());
			}
		}

		/// <summary>
		/// Enum for the Failsafe Occupancy
		/// </summary>
		public GENERIC_ENUM FailsafeOccupancy
		{
			get
			{
				// There is no try here, so a read failure throws to the caller. Any text other
				// than the two matched cases, including an empty value, is shown as Occupied.
				switch(device.GetVariableValue("nviOccCmd::SCPTdefOutput"))
				{
					case "OC_UNOCCUPIED":
						return new GENERIC_ENUM() { DisplayName = "Unoccupied", EnumString = "OC_UNOCCUPIED" };
					case "OC_STANDBY":
						return new GENERIC_ENUM() { DisplayName = "Standby", EnumString = "OC_STANDBY" };
					default:
						return new GENERIC_ENUM() { DisplayName = "Occupied", EnumString = "OC_OCCUPIED" };
				}
			}
			set
			{
				// Writes EnumString as given; assigning null throws before anything is written.
				device.SetVariableValue("nviOccCmd::SCPTdefOutput", value.EnumString);
			}
		}

		/// <summary>
		/// The scheduled occupancy sent back by the sensor/controller, nviOccTod
		/// </summary>
		public string ScheduledOccupancy
		{
			get
			{
				// Splits the value on commas and translates only the first field. A null value
				// throws, because this getter has no try.
				string[] pieces = device.GetVariableValue("nviOccTod").Split(',');
				// A value with a single field skips translation and is returned as it is.
				if(pieces.Length > 1)
				{
					//Check for Bad 0 Bad address to 0 in II
					if(pieces[0].Contains("OC_NUL"))
					{
						// When the first field contains OC_NUL, it is replaced by the whole
						// nviOccCmd value, which then goes through the same switch.
						pieces[0] = device.GetVariableValue("nviOccCmd");
					}
					switch(pieces[0])
					{
						case "OC_OCCUPIED":
							return "Occupied";
						case "OC_UNOCCUPIED":
							return "Unoccupied";
						case "OC_STANDBY":
							return "Standby";
						case "OC_BYPASS":
							return "Ovr-Occupied";
						default:
							// Unmatched states are shown raw; for example, "OC_NUL" is shown if
							// nviOccCmd also reads that way.
							return pieces[0];
					}
				}
				else
				{
					return pieces[0];
				}
			}
		}

		/// <summary>
		/// The six setpoint properties share one SCPTsetPnts record under the program type. Each
		/// getter parses the record and returns one field. Each setter parses the record, replaces
		/// its field and writes the whole record back with ToString, so the other five fields are
		/// kept.
		/// </summary>
		public double OccHeatSetpoint
		{
			get
			{
				try
				{
					//Work on the new bit field flags
					WELVOBEX.cSCPTsetPnts set = new WELVOBEX.cSCPTsetPnts(device.GetVariableValue(device.WhatProgramType.ToString() + "::SCPTsetPnts"));
					return set.OccHeat;
				}
				catch
				{
					return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value;
				}
			}
			set
			{
				// The setter has no try, unlike the getter, so a read or parse failure throws to
				// the caller and nothing is written.
				WELVOBEX.cSCPTsetPnts set = new WELVOBEX.cSCPTsetPnts(device.GetVariableValue(device.WhatProgramType.ToString() + "::SCPTsetPnts"));
				set.OccHeat = value;
				device.SetVariableValue(device.WhatProgramType.ToString() + "::SCPTsetPnts", set.ToString());
			}
		}

		public double OccCoolSetpoint
		{
			get
			{
				try
				{
					//Work on the new bit field flags
					WELVOBEX.cSCPTsetPnts set = new WELVOBEX.cSCPTsetPnts(device.GetVariableValue(device.WhatProgramType.ToString() + "::SCPTsetPnts"));
					return set.OccCool;	}
				catch
				{
					return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value;
				}
			}
			set
			{
				// Same read-modify-write of SCPTsetPnts as OccHeatSetpoint, on the OccCool field.
				WELVOBEX.cSCPTsetPnts set = new WELVOBEX.cSCPTsetPnts(device.GetVariableValue(device.WhatProgramType.ToString() + "::SCPTsetPnts"));
				set.OccCool = value;
				device.SetVariableValue(device.WhatProgramType.ToString() + "::SCPTsetPnts", set.ToString());
			}
		}

		public double SbyHeatSetpoint
		{
			get
			{
				try
				{
					//Work on the new bit field flags
					WELVOBEX.cSCPTsetPnts set = new WELVOBEX.cSCPTsetPnts(device.GetVariableValue(device.WhatProgramType.ToString() + "::SCPTsetPnts"));
					return set.StandbyHeat;
				}
				catch
				{
					return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value;
				}
			}
			set
			{
				// Same read-modify-write of SCPTsetPnts, on the StandbyHeat field.
				WELVOBEX.cSCPTsetPnts set = new WELVOBEX.cSCPTsetPnts(device.GetVariableValue(device.WhatProgramType.ToString() + "::SCPTsetPnts"));
				set.StandbyHeat = value;
				device.SetVariableValue(device.WhatProgramType.ToString() + "::SCPTsetPnts", set.ToString());
			}
		}

		public double SbyCoolSetpoint
		{
			get
			{
				try
				{
					//Work on the new bit field flags
					WELVOBEX.cSCPTsetPnts set = new WELVOBEX.cSCPTsetPnts(device.GetVariableValue(device.WhatProgramType.ToString() + "::SCPTsetPnts"));
					return set.StandbyCool;
				}
				catch
				{
					return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value;
				}
			}
			set
			{
				WELVOBEX.cSCPTsetPnts set = new WELVOBEX.cSCPTsetPnts(device.GetVariableValue(device.WhatProgramType.ToString() + "::SCPTsetPnts"));
				set.StandbyCool = value;
				device.SetVariableValue(device.WhatProgramType.ToString() + "::SCPTsetPnts", set.ToString());
			}
		}

		public double UoccCoolSetpoint
		{
			get
			{
				try
				{
					//Work on the new bit field flags
					WELVOBEX.cSCPTsetPnts set = new WELVOBEX.cSCPTsetPnts(device.GetVariableValue(device.WhatProgramType.ToString() + "::SCPTsetPnts"));
					return set.UnOccCool;
				}
				catch
				{
					return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value;
				}
			}
			set
			{
				WELVOBEX.cSCPTsetPnts set = new WELVOBEX.cSCPTsetPnts(device.GetVariableValue(device.WhatProgramType.ToString() + "::SCPTsetPnts"));
				set.UnOccCool = value;
				device.SetVariableValue(device.WhatProgramType.ToString() + "::SCPTsetPnts", set.ToString());
			}
		}

		public double UoccHeatSetpoint
		{
			get
			{
				try
				{
					//Work on the new bit field flags
					WELVOBEX.cSCPTsetPnts set = new WELVOBEX.cSCPTsetPnts(device.GetVariableValue(device.WhatProgramType.ToString() + "::SCPTsetPnts"));
					return set.UnOccHeat;
				}
				catch
				{
					return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value;
				}
			}
			set
			{
				WELVOBEX.cSCPTsetPnts set = new WELVOBEX.cSCPTsetPnts(device.GetVariableValue(device.WhatProgramType.ToString() + "::SCPTsetPnts"));
				set.UnOccHeat = value;
				device.SetVariableValue(device.WhatProgramType.ToString() + "::SCPTsetPnts", set.ToString());
			}
		}

		#region VCP

		/// <summary>
		/// The Multi Temp Sensor Type Enum
		/// 0 - Ave (Defualt)
		/// 1 - Max
		/// Anything else - Min
		/// </summary>
		public MOTOR_FEEDBACK_TYPES MultiTempSensorType
		{
			get
			{
				// The helper treats bit 18 as the high digit and bit 19 as the low one: 0 means
				// neither bit is set, and 1 means only bit 19 is set.
				if(this.LmoOptionsDualBitConvertionToInt(18, 19) == 0)
				{
					return new MOTOR_FEEDBACK_TYPES() { DisplayName = "Average", FirstBit = 0, SecondBit = 0 };
				}
				if(this.LmoOptionsDualBitConvertionToInt(18, 19) == 1)
				{
					return new MOTOR_FEEDBACK_TYPES() { DisplayName = "Maximum", FirstBit = 0, SecondBit = 1 };
				}
				// Results 2 and 3 both land here, and the object reports both bits as 1. Assigning
				// it back therefore writes 11 even when the device held 10.
				return new MOTOR_FEEDBACK_TYPES() { DisplayName = "Minimum", FirstBit = 1, SecondBit = 1 };
			}
			set
			{
				WELVOBEX.cSNVT_State_64BitString lmos = new WELVOBEX.cSNVT_State_64BitString(device.GetVariableValue(device.WhatProgramType.ToString() + "::UCPTlmoOptions"));
				// Only a FirstBit or SecondBit of exactly 1 sets its bit; any other value clears
				// it.
				lmos.SetBit(18, value.FirstBit == 1);
				lmos.SetBit(19, value.SecondBit == 1);
				device.SetVariableValue(device.WhatProgramType.ToString() + "::UCPTlmoOptions", lmos.CombineArray());
			}
		}

		/// <summary>
		/// The Delay on Terminal Load Change over
		/// This is located at nvoTerminalLoad::SCPTdelayTime
		/// </summary>
		public double TLoadChangeOverDelay
		{
			get
			{
				try
				{
					// A failed read or a value that is not a number gives the error flag value
					// instead of throwing.
					return Convert.ToDouble(device.GetVariableValue("nvoTerminalLoad::SCPTdelayTime"));
				}
				catch
				{
					return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value;
				}
			}
			set
			{
				device.SetVariableValue("nvoTerminalLoad::SCPTdelayTime", value.ToString());
			}
		}

		public double TLoadFailSafe
		{
			get
			{
				try
				{
					return Convert.ToDouble(device.GetVariableValue("nvoTerminalLoad::SCPTdefOutput"));
				}
				catch
				{
					return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value;
				}
			}
			set
			{
				device.SetVariableValue("nvoTerminalLoad::SCPTdefOutput", value.ToString());
			}
		}

		public WELVOBEX.EQUIPMENT_TYPE UnitType
		{
			get
			{
				// Always reports SPACE_HEAT_OR_COOL, whatever the device holds, and the empty
				// setter discards assigned values.
				return new WELVOBEX.EQUIPMENT_TYPE() { Enum = "SPACE_HEAT_OR_COOL" };
			}
			set
			{
			}
		}

		/// <summary>
		/// Cooling Reset Active
		/// </summary>
		public string CoolingResetActive
		{
			get
			{
				try
				{
					// nvoUnitAlarms is parsed as a 64-bit state string, and bit 47 alone chooses
					// the message.
					cSNVT_State_64BitString alarms = new cSNVT_State_64BitString(device.GetVariableValue("nvoUnitAlarms"));
					if(alarms.GetBit(47))
					{
						return "Cooling Reset Active";
					}
					else
					{
						return "No Cooling Reset";
					}
				}
				catch
				{
					// Any read or parse failure shows "--", the same marker used by the other
					// alarm-text properties.
					return "--";
				}
			}
		}

		public string CoolingSupplyAirSetpoint
		{
			get
			{
				try
				{
					// Uses the dedicated cooling variable when the device exposes it and falls
					// back to the shared nvoEffDATempSP otherwise. HeatingSupplyAirSetpoint does
					// the same with nvoEffHtDATempSP.
					if(device.LnsStringCommon.GetNetworkVariable("nvoEffClDATempSP") != null)
					{
						return device.GetVariableValue("nvoEffClDATempSP");
					}
					else
					{
						return device.GetVariableValue("nvoEffDATempSP");
					}
				}
				catch
				{
					// On failure, DEV_COMM converted with ToString is the text shown in place of a
					// value.
					return ERROR_DISPLAY.DEV_COMM.ToString();
				}
			}
			set
			{

			}
		}

		public string CoolingSupplyAirTemperature
		{
			get
			{
				try
				{
					// Counts up to the length of ActiveUis but indexes PhysicalInputs. An index
					// past the end of PhysicalInputs is caught and reported as DEV_COMM. The first
					// input assigned COOL_COIL_DISCHARGE_TEMP wins.
					for(short i = 0; i < device.ActiveUis.Length; i++)
					{
						if(device.PhysicalInputs[i].Assignment == "COOL_COIL_DISCHARGE_TEMP")
						{
							return device.PhysicalInputs[i].Value;
						}
					}
					// When no input has that assignment, the network variable nvoDischAirTemp
					// supplies the value.
					return device.GetVariableValue("nvoDischAirTemp");
				}
				catch
				{
					return ERROR_DISPLAY.DEV_COMM.ToString();
				}
			}
			set
			{

			}
		}

		public double CoolStart
		{
			get
			{
				return 0;
			}
			set
			{

			}
		}


		/// <summary>
		/// Heating Reset Active
		/// </summary>
		public string HeatingResetActive
		{
			get
			{
				try
				{
					cSNVT_State_64BitString alarms = new cSNVT_State_64BitString(device.GetVariableValue("nvoUnitAlarms"));
					// Bit 48 of nvoUnitAlarms drives the heating message, next to bit 47 for
					// cooling.
					if(alarms.GetBit(48))
					{
						return "Heating Reset Active";
					}
					else
					{
						return "No Heating Reset";
					}
				}
				catch
				{
					return "--";
				}
			}
		}

		public string HeatingSupplyAirSetpoint
		{
			get
			{
				try
				{
					if(device.LnsStringCommon.GetNetworkVariable("nvoEffHtDATempSP") != null)
					{
						return device.GetVariableValue("nvoEffHtDATempSP");
					}
					else
					{
						return device.GetVariableValue("nvoEffDATempSP");
					}
				}
				catch
				{
					return ERROR_DISPLAY.DEV_COMM.ToString();
				}
			}
			set
			{

			}
		}

		public double HeatFailSafe
		{
			get
			{
				try
				{
					cSNVT_State_64BitString lmos = new cSNVT_State_64BitString(device.GetVariableValue(device.WhatProgramType.ToString() + "::UCPTlmoOptions"));
					// Reports bit 5 as 1 or 0. The same single-bit read and write is used for bits
					// 4, 11, 10, 9 and 6 below.
					if(lmos.GetBit(5))
					{
						return 1;
					}
					return 0;
				}
				catch
				{
					return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value;
				}
			}
			set
			{
				cSNVT_State_64BitString lmos = new cSNVT_State_64BitString(device.GetVariableValue(device.WhatProgramType.ToString() + "::UCPTlmoOptions"));
				// value == 1 is an exact double comparison, so only 1.0 sets the bit.
				lmos.SetBit(5, value == 1);
				device.SetVariableValue(device.WhatProgramType.ToString() + "::UCPTlmoOptions", lmos.CombineArray());
			}
		}

		public double HeatStart
		{
			get
			{
				try
				{
					cSNVT_State_64BitString lmos = new cSNVT_State_64BitString(device.GetVariableValue(device.WhatProgramType.ToString() + "::UCPTlmoOptions"));
					if(lmos.GetBit(4))
					{
						return 1;
					}
					return 0;
				}
				catch
				{
					return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value;
				}
			}
			set
			{
				cSNVT_State_64BitString lmos = new cSNVT_State_64BitString(device.GetVariableValue(device.WhatProgramType.ToString() + "::UCPTlmoOptions"));
				lmos.SetBit(4, value == 1);
				device.SetVariableValue(device.WhatProgramType.ToString() + "::UCPTlmoOptions", lmos.CombineArray());
			}
		}

		public double UseCoolingForDehum
		{
			get
			{
				try
				{
					cSNVT_State_64BitString lmos = new cSNVT_State_64BitString(device.GetVariableValue(device.WhatProgramType.ToString() + "::UCPTlmoOptions"));
					if(lmos.GetBit(11))
					{
						return 1;
					}
					return 0;
				}
				catch
				{
					return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value;
				}
			}
			set
			{
				cSNVT_State_64BitString lmos = new cSNVT_State_64BitString(device.GetVariableValue(device.WhatProgramType.ToString() + "::UCPTlmoOptions"));
				lmos.SetBit(11, value == 1);
				device.SetVariableValue(device.WhatProgramType.ToString() + "::UCPTlmoOptions", lmos.CombineArray());
			}
		}

		public double UseHeatingForReheat
		{
			get
			{
				try
				{
					cSNVT_State_64BitString lmos = new cSNVT_State_64BitString(device.GetVariableValue(device.WhatProgramType.ToString() + "::UCPTlmoOptions"));
					if(lmos.GetBit(10))
					{
						return 1;
					}
					return 0;
				}
				catch
				{
					return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value;
				}
			}
			set
			{
				cSNVT_State_64BitString lmos = new cSNVT_State_64BitString(device.GetVariableValue(device.WhatProgramType.ToString() + "::UCPTlmoOptions"));
				lmos.SetBit(10, value == 1);
				device.SetVariableValue(device.WhatProgramType.ToString() + "::UCPTlmoOptions", lmos.CombineArray());
			}
		}

		public double ReheatSetpoint
		{
			get
			{
				try
				{
					// Reads a configuration property of nvoReheat; text that is not a number gives
					// the error flag value.
					return Convert.ToDouble(device.GetVariableValue("nvoReheat::SCPTmaxDischargeAirHeatingSetpoint"));
				}
				catch
				{
					return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value;
				}
			}
			set
			{
				device.SetVariableValue("nvoReheat::SCPTmaxDischargeAirHeatingSetpoint", value.ToString());
			}
		}

		/// <summary>
		/// Humidity Deadband
		/// </summary>
		public double HumidityDeadband
		{
			get
			{
				try
				{
					cSNVT_State_64BitString lmos = new cSNVT_State_64BitString(device.GetVariableValue(device.WhatProgramType.ToString() + "::UCPTlmoOptions"));
					// Returns only the state of option bit 9, as 0 or 1.
					if(lmos.GetBit(9))
					{
						return 1;
					}
					return 0;
				}
				catch
				{
					return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value;
				}
			}
			set
			{
				cSNVT_State_64BitString lmos = new cSNVT_State_64BitString(device.GetVariableValue(device.WhatProgramType.ToString() + "::UCPTlmoOptions"));
				lmos.SetBit(9, value == 1);
				device.SetVariableValue(device.WhatProgramType.ToString() + "::UCPTlmoOptions", lmos.CombineArray());
			}
		}

		public double SpaceHumidifySetpoint
		{
			get
			{
				try
				{
					// The humidify setpoint is the minimum range property of nviSpaceRH;
					// SpaceDeHumidifySetpoint uses its maximum range property.
					return Convert.ToDouble(device.GetVariableValue("nviSpaceRH::SCPTminRnge"));
				}
				catch
				{
					return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value;
				}
			}
			set
			{
				device.SetVariableValue("nviSpaceRH::SCPTminRnge", value.ToString());
			}
		}

		public double SpaceDeHumidifySetpoint
		{
			get
			{
				try
				{
					return Convert.ToDouble(device.GetVariableValue("nviSpaceRH::SCPTmaxRnge"));
				}
				catch
				{
					return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value;
				}
			}
			set
			{
				device.SetVariableValue("nviSpaceRH::SCPTmaxRnge", value.ToString());
			}
		}

		public bool SpaceHumidifyEnabled
		{
			get
			{
				try
				{
					//Note that the bits are flipped in the output of the alarm
					cSNVT_State_64BitString unitAlarms = new cSNVT_State_64BitString(device.GetVariableValue("nvoUnitAlarms"));
					// Returns raw bit 12. A failure also reads as false, so it looks the same as a
					// clear bit.
					return unitAlarms.GetBit(12);
				}
				catch
				{
					return false;
				}
			}
		}

		public bool SpaceDeHumidifyEnabled
		{
			get
			{
				try
				{
					//Note that the bits are flipped in the output of the alarm
					cSNVT_State_64BitString unitAlarms = new cSNVT_State_64BitString(device.GetVariableValue("nvoUnitAlarms"));
					// Raw bit 11, read the same way as bit 12 above.
					return unitAlarms.GetBit(11);
				}
				catch
				{
					return false;
				}
			}
		}

		/// <summary>
		/// CO2 Hysteresis
		/// </summary>
		public double CO2Deadband
		{
			get
			{
				try
				{
					cSNVT_State_64BitString lmos = new cSNVT_State_64BitString(device.GetVariableValue(device.WhatProgramType.ToString() + "::UCPTlmoOptions"));
					if(lmos.GetBit(6))
					{
						return 1;
					}
					return 0;
				}
				catch
				{
					return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value;
				}
			}
			set
			{
				cSNVT_State_64BitString lmos = new cSNVT_State_64BitString(device.GetVariableValue(device.WhatProgramType.ToString() + "::UCPTlmoOptions"));
				lmos.SetBit(6, value == 1);
				device.SetVariableValue(device.WhatProgramType.ToString() + "::UCPTlmoOptions", lmos.CombineArray());
			}
		}

		public double CO2Limit
		{
			get
			{
				try
				{
					// Convert.ToInt32 rejects fractional text: "800.5" throws FormatException and
					// shows the error flag. A whole number is widened to double.
					return Convert.ToInt32(device.GetVariableValue(device.WhatProgramType.ToString() + "::SCPTlimitCO2"));
				}
				catch
				{
					return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value;
				}
			}
			set
			{
				device.SetVariableValue(device.WhatProgramType.ToString() + "::SCPTlimitCO2", value.ToString());
			}
		}

		/// <summary>
		/// CO2 Reset Active
		/// </summary>
		public string CO2ResetActive
		{
			get
			{
				try
				{
					cSNVT_State_64BitString alarms = new cSNVT_State_64BitString(device.GetVariableValue("nvoUnitAlarms"));
					// Bit 8 of nvoUnitAlarms drives the flush-mode message.
					if(alarms.GetBit(8))
					{
						return "Flush Mode Active";
					}
					else
					{
						return "Not Active";
					}
				}
				catch
				{
					return "--";
				}
			}
		}
		#endregion

		#region Filter Life

		public double UnitVelocity
		{
			get
			{
				// The stored velocity is multiplied by 60 for display, and the setter divides by
				// 60. A stored 5 reads as 300, and writing 300 stores 5.
				return (new WELVOBEX.UCPTfilterInfo(device.GetVariableValue("nvoFilterLoad::UCPTfilterInfo")).UnitVelocity) * 60;
			}
			set
			{
				// Like every filter setter, this parses the whole UCPTfilterInfo record, changes
				// one field and writes the record back, so the other fields are kept.
				WELVOBEX.UCPTfilterInfo rec = new WELVOBEX.UCPTfilterInfo(device.GetVariableValue("nvoFilterLoad::UCPTfilterInfo"));
				rec.UnitVelocity = (value / 60);
				device.SetVariableValue("nvoFilterLoad::UCPTfilterInfo", rec.ToString());
			}
		}

		public double FilterDPClean
		{
			get
			{
				// The filter getters have no try, so a record that is missing or cannot be parsed
				// throws to the caller.
				return new WELVOBEX.UCPTfilterInfo(device.GetVariableValue("nvoFilterLoad::UCPTfilterInfo")).FilterDPClean;
			}
			set
			{
				WELVOBEX.UCPTfilterInfo rec = new WELVOBEX.UCPTfilterInfo(device.GetVariableValue("nvoFilterLoad::UCPTfilterInfo"));
				rec.FilterDPClean = value;
				device.SetVariableValue("nvoFilterLoad::UCPTfilterInfo", rec.ToString());
			}
		}

		public double FilterDPDilter
		{
			get
			{
				return new WELVOBEX.UCPTfilterInfo(device.GetVariableValue("nvoFilterLoad::UCPTfilterInfo")).FilterDPDilter;
			}
			set
			{
				WELVOBEX.UCPTfilterInfo rec = new WELVOBEX.UCPTfilterInfo(device.GetVariableValue("nvoFilterLoad::UCPTfilterInfo"));
				rec.FilterDPDilter = value;
				device.SetVariableValue("nvoFilterLoad::UCPTfilterInfo", rec.ToString());
			}
		}

		public double FilterWidth
		{
			get
			{
				return new WELVOBEX.UCPTfilterInfo(device.GetVariableValue("nvoFilterLoad::UCPTfilterInfo")).FilterWidth;
			}
			set
			{
				WELVOBEX.UCPTfilterInfo rec = new WELVOBEX.UCPTfilterInfo(device.GetVariableValue("nvoFilterLoad::UCPTfilterInfo"));
				rec.FilterWidth = value;
				device.SetVariableValue("nvoFilterLoad::UCPTfilterInfo", rec.ToString());
			}
		}

		public double FilterHeight
		{
			get
			{
				return new WELVOBEX.UCPTfilterInfo(device.GetVariableValue("nvoFilterLoad::UCPTfilterInfo")).FilterHeight;
			}
			set
			{
				WELVOBEX.UCPTfilterInfo rec = new WELVOBEX.UCPTfilterInfo(device.GetVariableValue("nvoFilterLoad::UCPTfilterInfo"));
				rec.FilterHeight = value;
				device.SetVariableValue("nvoFilterLoad::UCPTfilterInfo", rec.ToString());
			}
		}

		public double FilterDepth
		{
			get
			{
				return new WELVOBEX.UCPTfilterInfo(device.GetVariableValue("nvoFilterLoad::UCPTfilterInfo")).FilterDepth;
			}
			set
			{
				WELVOBEX.UCPTfilterInfo rec = new WELVOBEX.UCPTfilterInfo(device.GetVariableValue("nvoFilterLoad::UCPTfilterInfo"));
				rec.FilterDepth = value;
				device.SetVariableValue("nvoFilterLoad::UCPTfilterInfo", rec.ToString());
			}
		}

		public double FilterQuantity
		{
			get
			{
				return new WELVOBEX.UCPTfilterInfo(device.GetVariableValue("nvoFilterLoad::UCPTfilterInfo")).FilterQuantity;
			}
			set
			{
				WELVOBEX.UCPTfilterInfo rec = new WELVOBEX.UCPTfilterInfo(device.GetVariableValue("nvoFilterLoad::UCPTfilterInfo"));
				rec.FilterQuantity = value;
				device.SetVariableValue("nvoFilterLoad::UCPTfilterInfo", rec.ToString());
			}
		}

		public double FilterMerv
		{
			get
			{
				return new WELVOBEX.UCPTfilterInfo(device.GetVariableValue("nvoFilterLoad::UCPTfilterInfo")).FilterMerv;
			}
			set
			{
				WELVOBEX.UCPTfilterInfo rec = new WELVOBEX.UCPTfilterInfo(device.GetVariableValue("nvoFilterLoad::UCPTfilterInfo"));
				rec.FilterMerv = value;
				device.SetVariableValue("nvoFilterLoad::UCPTfilterInfo", rec.ToString());
			}
		}

		public string FilterAlarm
		{
			get
			{
				try
				{
					// The message depends only on bit 42 of nvoUnitAlarms; a read or parse failure
					// shows "--".
					cSNVT_State_64BitString alarms = new cSNVT_State_64BitString(device.GetVariableValue("nvoUnitAlarms"));
					//Note that the bits are flipped in the output of the alarm
					if(alarms.GetBit(42))
					{
						return "Filter Alarm Active";
					}
					else
					{
						return "Filter Alarm Clear";
					}
				}
				catch
				{
					return "--";
				}
			}
		}
		#endregion

		#region SFan

		public string FanFeedBack
		{
			get
			{
				// FirstBit and SecondBit mirror option bits 12 and 13 from SFanAlarmType. Each
				// reference to SFanAlarmType reads the device again.
				switch(SFanAlarmType.FirstBit)
				{
					case 0:
						{
							if(SFanAlarmType.SecondBit == 0)
							{
								if(SFanAlarmType.ThirdBit == 1)
								{
									// In Duct Pressure mode (00 with bit 30 set), the duct static
									// pressure variable supplies the feedback.
									return device.GetVariableValue("nvoDuctStatPress");
								}
							}
							else
							{
								// In Fan Switch mode (01), the first physical input assigned
								// FAN_PROOF supplies the value, and "Unassigned" is returned when
								// no input has that assignment.
								foreach(var input in device.PhysicalInputs.ToList())
								{
									if(input.Assignment == "FAN_PROOF")
									{
										return input.Value;
									}
								}
								return "Unassigned";
							}
							// In Fan Command mode (00 with bit 30 clear), there is no feedback
							// value, so an empty string is shown.
							return "";
						}
					case 1:
						{
							if(SFanAlarmType.SecondBit == 1)
							{
								// In Network Feedback mode (11), the supply fan status variable is
								// read.
								return device.GetVariableValue("nviSupFanStatus");
							}
							// In Fan Amps mode (10), the FAN_PROOF input is read the same way as
							// in Fan Switch mode.
							foreach(var input in device.PhysicalInputs.ToList())
							{
								if(input.Assignment == "FAN_PROOF")
								{
									return input.Value;
								}
							}
							return "Unassigned";
						}
				}
				// Reached only if FirstBit is neither 0 nor 1, which SFanAlarmType never returns.
				return "???";
			}
		}

		/// <summary>
		/// String representing the alarm state of the Supply Fan
		/// </summary>
		public string SFanAlarm
		{
			get
			{
				try
				{
					cSNVT_State_64BitString alarms = new cSNVT_State_64BitString(device.GetVariableValue("nvoUnitAlarms"));
					// The checks run in order and only the first set bit is reported: with bits 2
					// and 50 both set, the text is Fan Proof Alarm.
					if(alarms.GetBit(2))
					{
						return "Fan Proof Alarm";
					}
					else if(alarms.GetBit(38))
					{
						return "Fan in Hand Alarm";
					}
					else if(alarms.GetBit(50))
					{
						return "Belt Loss Alarm";
					}
					else
					{
						return "Fan Normal";
					}
				}
				catch
				{
					return "--";
				}
			}
		}

		/// <summary>
		/// This is a network object
		/// </summary>
		public string Location
		{
			get
			{
				try
				{
					// An empty or null location falls back to the channel and name joined by a
					// dot.
					string s = device.GetVariableValue("NodeObject::SCPTlocation");
					if(string.IsNullOrEmpty(s))
					{
						return device.Channel + "." + device.Name;
					}
					else
						return s;
				}
				catch
				{
					// On failure, the numeric error flag is returned as text.
					return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value.ToString();
				}
			}
			set
			{
				device.SetVariableValue("NodeObject::SCPTlocation", value);
			}
		}

		/// <summary>
		/// The Fan Fail Delay
		/// </summary>
		public double SFanAlarmDelay
		{
			get
			{
				try
				{
					return Convert.ToDouble(device.GetVariableValue("nviSupFanStatus::UCPTalarmDelay"));
				}
				catch
				{
					return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value;
				}
			}
			set
			{
				device.SetVariableValue("nviSupFanStatus::UCPTalarmDelay", value.ToString());
			}
		}

		/// <summary>
		/// The Fan Fail Setpoint
		/// </summary>
		public double SFanAlarmSetpoint
		{
			get
			{
				try
				{
					string val = device.GetVariableValue("nviSupFanStatus::UCPTfanStatusLimit");
					// In Duct Pressure mode, the raw limit is converted as a pressure and
					// multiplied by 10. The setter divides by 10 before converting back, so a
					// written 5 goes out as ConvertFrom(0.5). In the other modes the raw number is
					// used.
					if(this.SFanAlarmType.ThirdBit == 1)
					{
						return new WELVOBEX.cCommon().ConvertRawTo(val, UNIT_SYMBOL.PRESSURE) * 10;
					}
					else
					{
						return Convert.ToDouble(val);
					}
				}
				catch
				{
					return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value;
				}
			}
			set
			{
				// The scaling follows the current mode on the device, so set SFanAlarmType before
				// this setpoint when both change.
				if(this.SFanAlarmType.ThirdBit == 1)
				{
					device.SetVariableValue("nviSupFanStatus::UCPTfanStatusLimit", new WELVOBEX.cCommon().ConvertFrom(value / 10, UNIT_SYMBOL.PRESSURE));
				}
				else
				{
					device.SetVariableValue("nviSupFanStatus::UCPTfanStatusLimit", value.ToString());
				}
			}
		}

		/// <summary>
		/// The Fan Off Delay
		/// Aka PID_HoldoffDelay
		/// </summary>
		public double SFanOffDelay
		{
			get
			{
				try
				{
					return Convert.ToDouble(device.GetVariableValue("nvoFanSpeed::SCPTdelayTime"));
				}
				catch
				{
					return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value;
				}
			}
			set
			{
				device.SetVariableValue("nvoFanSpeed::SCPTdelayTime", value.ToString());
			}
		}

		/// <summary>
		/// 0 - Cycle with Calls
		/// Anything else will be Runs Continuously with Unit
		/// </summary>
		public double SFanRunType
		{
			get
			{
				// Any value other than HVF_CYCLE, including an empty one, reads as 1.
				if(device.GetVariableValue("nvoFanSpeed::SCPTfanOperation") == "HVF_CYCLE")
				{
					return 0;
				}
				else
				{
					return 1;
				}
			}
			set
			{
				// Only exactly 1 selects HVF_CONTINUOUS; any other number writes HVF_CYCLE.
				if(value == 1)
					device.SetVariableValue("nvoFanSpeed::SCPTfanOperation", "HVF_CONTINUOUS");
				else
					device.SetVariableValue("nvoFanSpeed::SCPTfanOperation", "HVF_CYCLE");
			}
		}

		/// <summary>
		/// Enum for the Fan Speed Type
		/// 0 - Digital Fan Only
		/// 1 - Digital Fan thru modulating control (New)
		/// 2 - Modulating Fan Speed Control
		/// 3 - Load Based Modulating control
		/// </summary>
		public WELVOBEX.GENERIC_ENUM SFanSpeedType
		{
			get
			{
				try
				{
					// Bit 3 is the high digit and bit 29 the low one: only bit 29 set (01) gives
					// Digital Fan w/Control, and only bit 3 set (10) gives Modulating.
					switch(this.LmoOptionsDualBitConvertionToInt(3, 29))
					{
						case 0:
							return new WELVOBEX.GENERIC_ENUM() { DisplayName = "Digital Fan Only", EnumString = "0" };
						case 1:
							return new WELVOBEX.GENERIC_ENUM() { DisplayName = "Digital Fan w/Control", EnumString = "1" };
						case 2:
							return new WELVOBEX.GENERIC_ENUM() { DisplayName = "Modulating Fan Speed", EnumString = "2" };
						default:
							return new WELVOBEX.GENERIC_ENUM() { DisplayName = "Load Based Modulating", EnumString = "3" };
					}
				}
				catch
				{
					return new WELVOBEX.GENERIC_ENUM() { DisplayName = "Digital Fan Only", EnumString = "0" };
				}
			}
			set
			{
				WELVOBEX.cSNVT_State_64BitString lmos = new WELVOBEX.cSNVT_State_64BitString(device.GetVariableValue(device.WhatProgramType.ToString() + "::UCPTlmoOptions"));
				// An EnumString outside "0" to "3" changes no bits, but the string is still
				// written back.
				switch(value.EnumString)
				{
					case "0":
						lmos.SetBit(3, false);
						lmos.SetBit(29, false);
						break;
					case "1":
						lmos.SetBit(3, false);
						lmos.SetBit(29, true);
						break;
					case "2":
						lmos.SetBit(3, true);
						lmos.SetBit(29, false);
						break;
					case "3":
						lmos.SetBit(3, true);
						lmos.SetBit(29, true);
						break;
				}
				device.SetVariableValue(device.WhatProgramType.ToString() + "::UCPTlmoOptions", lmos.CombineArray());
			}
		}

		/// <summary>
		/// Enum for Fan Proof Type
		/// 
		/// First bit for 12-13
		/// 
		/// Cases
		/// 0 - Fan Command
		/// 1 - Fan Switch
		/// 2 - Fan Amps
		/// 3 - Network Feedback
		/// 
		/// Third bit will handle duct press
		/// </summary>
		public MOTOR_FEEDBACK_TYPES SFanAlarmType
		{
			get
			{
				// Bits 12 and 13 choose the mode. Bit 30 is read only when both are clear, which
				// makes Duct Pressure a form of Fan Command.
				if(this.LmoOptionsDualBitConvertionToInt(12, 13) == 0)
				{
					if(new WELVOBEX.cSNVT_State_64BitString(device.GetVariableValue(device.WhatProgramType.ToString() + "::UCPTlmoOptions")).GetBit(30))
					{
						return new MOTOR_FEEDBACK_TYPES() { DisplayName = "Duct Pressure", FirstBit = 0, SecondBit = 0, ThirdBit = 1 };
					}
					return new MOTOR_FEEDBACK_TYPES() { DisplayName = "Fan Command", FirstBit = 0, SecondBit = 0 };
				}
				else if(this.LmoOptionsDualBitConvertionToInt(12, 13) == 1)
				{
					return new MOTOR_FEEDBACK_TYPES() { DisplayName = "Fan Switch", FirstBit = 0, SecondBit = 1 };
				}
				else if(this.LmoOptionsDualBitConvertionToInt(12, 13) == 2)
				{
					return new MOTOR_FEEDBACK_TYPES() { DisplayName = "Fan Amps", FirstBit = 1, SecondBit = 0 };
				}
				return new MOTOR_FEEDBACK_TYPES() { DisplayName = "Network Feedback", FirstBit = 1, SecondBit = 1 };
			}
			set
			{
				WELVOBEX.cSNVT_State_64BitString lmos = new WELVOBEX.cSNVT_State_64BitString(device.GetVariableValue(device.WhatProgramType.ToString() + "::UCPTlmoOptions"));
				lmos.SetBit(12, value.FirstBit == 1);
				lmos.SetBit(13, value.SecondBit == 1);
				// Bit 30 is written from ThirdBit on every assignment, not only when Duct Pressure
				// is chosen.
				lmos.SetBit(30, value.ThirdBit == 1);
				device.SetVariableValue(device.WhatProgramType.ToString() + "::UCPTlmoOptions", lmos.CombineArray());
			}
		}
		#endregion

		#region Helpers
		/// <summary>
		/// Convert an LMO Options Bit Pair int
		/// Wraps the common code for all 00 01 10 11 cases
		/// </summary>
		/// <param name="bit1">First Bit</param>
		/// <param name="bit2">Second Bit</param>
		/// <returns>An int of 0-3</returns>
		private int LmoOptionsDualBitConvertionToInt(int bit1, int bit2)
		{
			try
			{
				// The option string is read and parsed once for each bit. bit1 is the high digit:
				// bit1 clear and bit2 set gives 1, and bit1 set and bit2 clear gives 2.
				bool onefail = new WELVOBEX.cSNVT_State_64BitString(device.GetVariableValue(device.WhatProgramType.ToString() + "::UCPTlmoOptions")).GetBit(bit1);
				bool twofail = new WELVOBEX.cSNVT_State_64BitString(device.GetVariableValue(device.WhatProgramType.ToString() + "::UCPTlmoOptions")).GetBit(bit2);
				if(!onefail && !twofail)
				{
					return 0;
				}
				else if(!onefail && twofail)
				{
					return 1;
				}
				else if(onefail && !twofail)
				{
					return 2;
				}
				else
				{
					return 3;
				}
			}
			catch
			{
				// Any failure reads as 0, so callers cannot tell a read error from both bits being
				// clear.
				return 0;
			}
		}
		#endregion
	}
}
