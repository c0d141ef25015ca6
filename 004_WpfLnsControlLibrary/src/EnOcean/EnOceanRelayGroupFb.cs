/*
 * Exposes one relay-group function block of a cQ1Device as bindable properties, each of which
 * reads or writes a device variable or configuration property by a name string built from
 * EquipmentObjectID. GetValues registers the group's network variables for polling and turns on
 * propagateUpdates. After that, each VariableUpdateComplete event from the device re-raises change
 * notifications for the live values until StopValues turns the gate off. Getters convert the
 * stored text and fall back to ERROR_DISPLAY.VAR_COMM.Value when the read or conversion throws.
 * Multi-field settings are read, changed in place and written back as space-separated strings.
 */
namespace WpfLnsControlLibrary.EnOcean
{
	using com.DradaDor.Lon;
	using WELVOBEX;
	using System.ComponentModel;
	using System.Linq;

	using WpfLnsControlLibrary.CustomControls.CustomWindows;

		public class EnOceanRelayGroupFb : INotifyPropertyChanged
		{


			public cQ1Device device;
			#region "Events"
			public event PropertyChangedEventHandler PropertyChanged;

			public event System.EventHandler Updated;
			/// <summary>
			/// Every notification also fires Updated with null event args, so an Updated listener
			/// hears about each property change.
			/// </summary>
			protected void OnPropertyChange(string propertyName)
			{

				if (PropertyChanged != null)
				{
					PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
				}

				if (Updated != null)
				{
					Updated(this, null);
				}
			}

			/// <summary>
			/// Gate between GetValues and StopValues; while false, device update completions raise
			/// no notifications.
			/// </summary>
			private bool propagateUpdates;
			public void GetValues()
			{
				device.LnsStringCommon.AddToUpdateList(GroupOutputName);
				device.LnsStringCommon.AddToUpdateList(GroupScheduleName);
				device.LnsStringCommon.AddToUpdateList(GroupCntrlInputName);
				propagateUpdates = true;
				// Pushes the current values to any bindings right away instead of waiting for the
				// first poll to complete.
				ForcePropChanges();

			}


			public void StopValues()
			{
				device.LnsStringCommon.RemoveFromUpdateList(GroupOutputName);
				device.LnsStringCommon.RemoveFromUpdateList(GroupScheduleName);
				propagateUpdates = false;
			}


			/// <summary>
			/// Re-raises notifications for a fixed list of nineteen names, so an Updated listener
			/// receives nineteen calls per invocation.
			/// </summary>
			public void ForcePropChanges()
			{
				OnPropertyChange(nameof(EquipmentObjectID));
				OnPropertyChange(nameof(RelaySelect));
				OnPropertyChange("InvertRelay");
				OnPropertyChange("FLickRelay");
				OnPropertyChange(nameof(HoldTime));
				OnPropertyChange(nameof(WarningTime));
				OnPropertyChange(nameof(VacancyTime));
				OnPropertyChange(nameof(StatusValue));
				OnPropertyChange(nameof(ScheduleValue));
				OnPropertyChange(nameof(ScheduleHeartbeat));
				OnPropertyChange(nameof(OutputSendTime));
				OnPropertyChange(nameof(OutputOverrideVal));
				OnPropertyChange(nameof(OutputDefaultVal));
				OnPropertyChange(nameof(ModeType));
				OnPropertyChange("FLickRelay");
				OnPropertyChange(nameof(SwitchSelect));
				OnPropertyChange(nameof(OccSelect));
				OnPropertyChange(nameof(GroupCntrlHeartbeat));
				OnPropertyChange(nameof(SelectedLuxSensor));

			}

			/// <summary>
			/// Only the polled values are refreshed here; configuration properties change only
			/// through ForcePropChanges or their own setters.
			/// </summary>
			private void device_VariableUpdateComplete(object sender, System.EventArgs e)
			{
				if (propagateUpdates)
				{
					OnPropertyChange(nameof(StatusValue));
					OnPropertyChange(nameof(ScheduleValue));
					OnPropertyChange(nameof(GroupCntrlValue));
				}
			}


			#endregion



			/// <summary>
			/// EquipmentObjectID is set first because every variable name, and so every property,
			/// is derived from it.
			/// </summary>
			public EnOceanRelayGroupFb(int objectID, cQ1Device q1Dev)
			{
				EquipmentObjectID = objectID;
				device = q1Dev;
				device.VariableUpdateComplete += new System.EventHandler(device_VariableUpdateComplete);
			}


			/// <summary>
			/// Network variable names are 1-based while ProgramaticName is 0-based; for example,
			/// EquipmentObjectID 0 gives "nvoGroupOut_1" and "relayGroup[0]".
			/// </summary>
			public string GroupOutputName => "nvoGroupOut_" + (EquipmentObjectID + 1).ToString();
			public string GroupCntrlInputName => "nviGroupCtrl_" + (EquipmentObjectID + 1).ToString();


			public string GroupScheduleName => "nviSchedule_" + (EquipmentObjectID + 1).ToString();


			public string ProgramaticName => "relayGroup[" + EquipmentObjectID + "]";


			/// <summary>
			/// Mirrors DisplayName with an ignored setter; the DisplayName setter raises its change
			/// notification.
			/// </summary>
			public string ListName { get => DisplayName; set { } }

			public string DisplayName
			{
				get
				{
					// Any failure looking up the LonMark object yields an empty name rather than
					// an exception.
					try
					{
						return device.LnsStringCommon.GetLonMarkObject(ProgramaticName).Name;
					}
					catch
					{
						//do nothing
					}
					return string.Empty;
				}
				set
				{
					// An unchanged name returns before validation, so re-entering the current name
					// never triggers an error.
					if (DisplayName == value)
					{
						return;
					}

					var proposedname = value;
					var errorMessage = "";

					// The test rejects '.', '/', '\\' and ':' anywhere in the proposed name.
					if ((proposedname.Contains('.') || proposedname.Contains('/') || proposedname.Contains('\\') || proposedname.Contains(':')))
					{
						errorMessage = "Names cannot contain any of the illegal characters forward slash(/), back slash(\\), and colon(:).";
					}

					// Compares against every network variable name with an exact, case-sensitive
					// match; a duplicate replaces any character error message.
					foreach (var lnsvariable in device.LnsStringCommon.LnsNetworkVariables)
					{
						if (proposedname.Equals(lnsvariable.VariableName))
						{
							errorMessage = "Name already exist. Rename and try again";
						}
					}

					if (!string.IsNullOrEmpty(errorMessage))
					{
						// On a validation error the window is created with the message and the
						// setter returns, leaving the device name unchanged.
						CustomAlarmWindow lw = new CustomAlarmWindow(errorMessage);
						return;
					}

                    // The event text is built before the rename, so it records the old name
                    // alongside the new one.
                    device.UpdateEvents($"Changed FB Name - From:{device.LnsStringCommon.GetLonMarkObject(ProgramaticName).Name} To:{proposedname}");
                    cLnsLonMarkObject lnslon = device.LnsStringCommon.GetLonMarkObject(ProgramaticName);
                    lnslon.Name = proposedname;
                    device.LnsStringCommon.UpdateLonMarkObjectName(lnslon);
                    OnPropertyChange(nameof(DisplayName));
                    OnPropertyChange(nameof(ListName));


				}
			}


			public int EquipmentObjectID { get; set; }

			public string StatusValue => device.GetVariableValue(GroupOutputName);

			public string ScheduleValue => device.GetVariableValue(GroupScheduleName);

			/// <summary>
			/// Configuration properties are addressed as "variable::property"; this one belongs to
			/// the schedule input, and the setter writes the double's ToString form.
			/// </summary>
			public double ScheduleHeartbeat { get { try { return System.Convert.ToDouble(device.GetVariableValue(GroupScheduleName + "::SCPTmaxRcvTime")); } catch { return ERROR_DISPLAY.VAR_COMM.Value; } } set { device.SetVariableValue(GroupScheduleName + "::SCPTmaxRcvTime", value.ToString()); } }


			public string GroupCntrlValue => device.GetVariableValue(GroupCntrlInputName);

			public double GroupCntrlHeartbeat { get { try { return System.Convert.ToDouble(device.GetVariableValue(GroupCntrlInputName + "::SCPTmaxRcvTime")); } catch { return ERROR_DISPLAY.VAR_COMM.Value; } } set { device.SetVariableValue(GroupCntrlInputName + "::SCPTmaxRcvTime", value.ToString()); } }


			public double OutputSendTime { get { try { return System.Convert.ToDouble(device.GetVariableValue(GroupOutputName + "::SCPTmaxSendTime")); } catch { return ERROR_DISPLAY.VAR_COMM.Value; } } set { device.SetVariableValue(GroupOutputName + "::SCPTmaxSendTime", value.ToString()); } }

			public string OutputOverrideVal
			{
				get
				{
					try
					{ return device.GetVariableValue(GroupOutputName + "::SCPTovrValue"); }
					catch
					{ return ERROR_DISPLAY.VAR_COMM.Value.ToString(); }
				}
				// Only text that cLnsCommon.IsSNVT_switch accepts is written, and only when it
				// differs from the stored value. Rejected text raises a change notification
				// instead, so a bound control reads the device value back and reverts.
				set
				{
					cLnsCommon lc = new cLnsCommon();
					if (lc.IsSNVT_switch(value))
					{
						if (value != device.GetVariableValue(GroupOutputName + "::SCPTovrValue"))
						{
							device.SetVariableValue(GroupOutputName + "::SCPTovrValue", value);
						}
					}
					else
					{
						OnPropertyChange(nameof(OutputOverrideVal));
					}
				}
			}

			/// <summary>
			/// Unlike OutputOverrideVal, the default behaviour lives on the function block
			/// (ProgramaticName), not on the output variable.
			/// </summary>
			public string OutputDefaultVal
			{
				get
				{
					try
					{ return device.GetVariableValue(ProgramaticName + "::SCPTdefltBehave"); }
					catch
					{ return ERROR_DISPLAY.VAR_COMM.Value.ToString(); }
				}
				set
				{
					cLnsCommon lc = new cLnsCommon();
					if (lc.IsSNVT_switch(value))
					{
						if (value != device.GetVariableValue(ProgramaticName + "::SCPTdefltBehave"))
						{
							device.SetVariableValue(ProgramaticName + "::SCPTdefltBehave", value);
						}
					}
					else
					{
						OnPropertyChange(nameof(OutputDefaultVal));
					}
				}
			}


			private System.Collections.Generic.List<GENERIC_ENUM> _ModeTypeList = null;
			/// <summary>
			/// Built once on first access; the setter ignores assignments so a binding cannot
			/// replace the list.
			/// </summary>
			public System.Collections.Generic.List<GENERIC_ENUM> ModeTypeList
			{
				get
				{
					if (_ModeTypeList == null)
					{
						_ModeTypeList = new System.Collections.Generic.List<GENERIC_ENUM>();
						_ModeTypeList.Add(new GENERIC_ENUM() { DisplayName = "Retain Value", EnumString = "OV_RETAIN", ToolTip = "Retain current state" });
						_ModeTypeList.Add(new GENERIC_ENUM() { DisplayName = "Specified Value", EnumString = "OV_SPECIFIED", ToolTip = "Go to specified override value" });
						_ModeTypeList.Add(new GENERIC_ENUM() { DisplayName = "Default Value", EnumString = "OV_DEFAULT", ToolTip = "Go to default value" });
					}
					return _ModeTypeList;
				}
				set { }
			}

			/// <summary>
			/// Returns the list entry whose EnumString equals the stored text, or null when nothing
			/// matches. The setter writes value.EnumString, so a null value would throw.
			/// </summary>
			public GENERIC_ENUM ModeType
			{
				get
				{
					var var = device.GetVariableValue(ProgramaticName + "::SCPTovrBehave");
					foreach (var k in ModeTypeList) { if (k.EnumString == var) { return k; } }
					return null;
				}
				set { device.SetVariableValue(ProgramaticName + "::SCPTovrBehave", value.EnumString); }
			}

			/// <summary>
			/// HoldTime, VacancyTime, WarningTime and OccMode are function-block properties read as
			/// doubles.
			/// </summary>
			public double HoldTime { get { try { return System.Convert.ToDouble(device.GetVariableValue(ProgramaticName + "::UCPTholdTime")); } catch { return ERROR_DISPLAY.VAR_COMM.Value; } } set { device.SetVariableValue(ProgramaticName + "::UCPTholdTime", value.ToString()); } }

			public double VacancyTime { get { try { return System.Convert.ToDouble(device.GetVariableValue(ProgramaticName + "::UCPTvacanDelay")); } catch { return ERROR_DISPLAY.VAR_COMM.Value; } } set { device.SetVariableValue(ProgramaticName + "::UCPTvacanDelay", value.ToString()); } }

			public double WarningTime { get { try { return System.Convert.ToDouble(device.GetVariableValue(ProgramaticName + "::UCPTwarnTime")); } catch { return ERROR_DISPLAY.VAR_COMM.Value; } } set { device.SetVariableValue(ProgramaticName + "::UCPTwarnTime", value.ToString()); } }

			public double OccMode { get { try { return System.Convert.ToDouble(device.GetVariableValue(ProgramaticName + "::UCPToccMode")); } catch { return ERROR_DISPLAY.VAR_COMM.Value; } } set { device.SetVariableValue(ProgramaticName + "::UCPToccMode", value.ToString()); } }


			/// <summary>
			/// UCPToptions holds space-separated flags, with Persist as field 0 and AutoOff as
			/// field 1. For example, "0 1" reads as Persist 0, AutoOff 1; setting Persist to 5
			/// writes "1 1".
			/// </summary>
			public double Persist
			{
				get
				{
					try { return System.Convert.ToDouble(device.GetVariableValue(ProgramaticName + "::UCPToptions").Split(' ')[0]); }
					catch { return ERROR_DISPLAY.VAR_COMM.Value; }
				}
				set
				{
					// Read-modify-write keeps the other fields intact. A failed read is not caught
					// here and propagates to the caller.
					string[] strs = device.GetVariableValue(ProgramaticName + "::UCPToptions").Split(' ');
					strs[0] = (value > 0) ? "1" : "0";
					device.SetVariableValue(ProgramaticName + "::UCPToptions", string.Join(" ", strs));
				}
			}


			public double AutoOff
			{
				get
				{
					try { return System.Convert.ToDouble(device.GetVariableValue(ProgramaticName + "::UCPToptions").Split(' ')[1]); }
					catch { return ERROR_DISPLAY.VAR_COMM.Value; }

				}
				set
				{
					string[] strs = device.GetVariableValue(ProgramaticName + "::UCPToptions").Split(' ');
					strs[1] = (value > 0) ? "1" : "0";
					device.SetVariableValue(ProgramaticName + "::UCPToptions", string.Join(" ", strs));
				}
			}

			/// <summary>
			/// Reads all eight groups' selectors, not only this one, into an 8×8 matrix whose row i
			/// is group i. A row that fails to parse, including one with more than eight entries,
			/// is zeroed, and columns beyond a short list stay 0. A failed read returns an all-zero
			/// matrix.
			/// </summary>
			public int[,] RelaySelect
			{
				get
				{

					try
					{
						int[,] values = new int[8, 8];
						for (int i = 0; i < 8; i++)
						{

							var list = device.GetVariableValue("relayGroup[" + i + "]::UCPTrelaySelector").Split(' ');
							try
							{
								for (int j = 0; j < list.Count(); j++)
								{
									values[i, j] = System.Convert.ToInt32(list[j]);
								}
							}
							catch
							{
								for (int j = 0; j < 8; j++)
								{
									values[i, j] = 0;
								}

							}
						}

						return values;
					}
					catch { return new int[8, 8]; }

				}
				// Only row EquipmentObjectID is used. Entries below zero keep the device's current
				// value, so row {-1, 1, …} over "1 0 …" writes "1 1 …".
				set
				{
					var strs = device.GetVariableValue(ProgramaticName + "::UCPTrelaySelector").Split(' ');
					for (int i = 0; i < strs.Length; i++)
					{
						if (value[EquipmentObjectID, i] > -1)
						{
							strs[i] = value[EquipmentObjectID, i].ToString();
						}
					}
					device.SetVariableValue(ProgramaticName + "::UCPTrelaySelector", string.Join(" ", strs));

				}
			}

			/// <summary>
			/// The result is fixed at sixteen slots; a list longer than sixteen throws inside the
			/// try and yields all zeros.
			/// </summary>
			public int[] SwitchSelect
			{
				get
				{

					try
					{
						var list = device.GetVariableValue(ProgramaticName + "::UCPTswitchSelector").Split(' ');
						var values = new int[16];

						for (int i = 0; i < list.Count(); i++)
						{
							values[i] = System.Convert.ToInt32(list[i]);
						}
						return values;
					}
					catch { return new int[16]; }

				}
				// Same skip-negative rule as RelaySelect, applied to a one-dimensional array;
				// value needs at least as many elements as the stored list.
				set
				{
					var strs = device.GetVariableValue(ProgramaticName + "::UCPTswitchSelector").Split(' ');
					for (int i = 0; i < strs.Length; i++)
					{
						if (value[i] > -1)
						{
							strs[i] = value[i].ToString();
						}
					}
					device.SetVariableValue(ProgramaticName + "::UCPTswitchSelector", string.Join(" ", strs));
				}
			}


			/// <summary>
			/// Sized to the stored list, so the array length follows the device; only the failure
			/// path falls back to sixteen zeros.
			/// </summary>
			public int[] OccSelect
			{
				get
				{

					try
					{
						var list = device.GetVariableValue(ProgramaticName + "::UCPToccSelector").Split(' ');
						var values = new int[list.Length];

						for (int i = 0; i < list.Count(); i++)
						{
							values[i] = System.Convert.ToInt32(list[i]);
						}
						return values;
					}
					catch { return new int[16]; }

				}
				set
				{
					var strs = device.GetVariableValue(ProgramaticName + "::UCPToccSelector").Split(' ');
					for (int i = 0; i < strs.Length; i++)
					{
						if (value[i] > -1)
						{
							strs[i] = value[i].ToString();
						}
					}
					device.SetVariableValue(ProgramaticName + "::UCPToccSelector", string.Join(" ", strs));
				}
			}



			/// <summary>
			/// "None" maps to index "-1", followed by sensors "0" to "7" shown to the user as 1 to
			/// 8.
			/// </summary>
			public System.Collections.Generic.List<GENERIC_ENUM> LuxSensorList
			{
				get
				{
					if (_LuxSensorList == null)
					{
						_LuxSensorList = new System.Collections.Generic.List<GENERIC_ENUM>();
						_LuxSensorList.Add(new GENERIC_ENUM() { DisplayName = "None", EnumString = "-1" });

						for (int i = 0; i < 8; i++)
						{
							_LuxSensorList.Add(new GENERIC_ENUM() { DisplayName = "Lux Sensor " + (i + 1).ToString(), EnumString = i.ToString() });
						}
					}
					return _LuxSensorList;
				}
				set { }
			}

			/// <summary>
			/// Matches the stored index text against the list entries; a value outside -1 to 7
			/// gives null.
			/// </summary>
			public GENERIC_ENUM LuxSensor
			{
				get
				{
					var var = device.GetVariableValue(ProgramaticName + "::UCPTlightSenIndex");
					foreach (var k in LuxSensorList) { if (k.EnumString == var) { return k; } }
					return null;
				}
				set { device.SetVariableValue(ProgramaticName + "::UCPTlightSenIndex", value.EnumString); }
			}


			private System.Collections.Generic.List<GENERIC_ENUM> _LuxSensorList;
			/// <summary>
			/// Same device property as LuxSensor, exposed as the raw integer, where -1 means no
			/// sensor.
			/// </summary>
			public int SelectedLuxSensor
			{
				get
				{
					try
					{
						return System.Convert.ToInt32(device.GetVariableValue(ProgramaticName + "::UCPTlightSenIndex")); //index 0 based
					}
					catch
					{
						return ERROR_DISPLAY.VAR_COMM.Value;
					}

				}
				set { device.SetVariableValue(ProgramaticName + "::UCPTlightSenIndex", value.ToString()); } //index 0 based
			}

			/// <summary>
			/// True only for the dimming light-controller program type; the setter is a no-op so
			/// bindings stay one-way in effect.
			/// </summary>
			public bool ShowDimmingControls
			{
				get { return device.WhatProgramType == FB_NAMES.NBIS_LIGHT_CONTROLLER_DIM; }
				set { }
			}

			/// <summary>
			/// Enable flags store "1" for any positive value and "0" otherwise, including negative
			/// values.
			/// </summary>
			public double EnableDimmingControl
			{
				get
				{
					try
					{
						return System.Convert.ToDouble(device.GetVariableValue(ProgramaticName + "::UCPTdimSmoothEnbl"));
					}
					catch
					{
						return ERROR_DISPLAY.VAR_COMM.Value;
					}

				}
				set { device.SetVariableValue(ProgramaticName + "::UCPTdimSmoothEnbl", value > 0 ? "1" : "0"); }
			}



			/// <summary>
			/// Dimming deadband, smoothing level and auto-off delay are stored as the double's
			/// ToString form with no range check here.
			/// </summary>
			public double Dimmingdeadband
			{
				get
				{
					try
					{
						return System.Convert.ToDouble(device.GetVariableValue(ProgramaticName + "::UCPTdimDeadBand"));
					}
					catch
					{
						return ERROR_DISPLAY.VAR_COMM.Value;
					}

				}
				set { device.SetVariableValue(ProgramaticName + "::UCPTdimDeadBand", value.ToString()); }
			}

			public double SmoothingLevel
			{
				get
				{
					try
					{
						return System.Convert.ToDouble(device.GetVariableValue(ProgramaticName + "::UCPTdimSmoothLvl"));
					}
					catch
					{
						return ERROR_DISPLAY.VAR_COMM.Value;
					}

				}
				set { device.SetVariableValue(ProgramaticName + "::UCPTdimSmoothLvl", value.ToString()); }
			}

			public double EnableAutoOffControl
			{
				get
				{
					try
					{
						return System.Convert.ToDouble(device.GetVariableValue(ProgramaticName + "::UCPTdimAutoOffEnbl"));
					}
					catch
					{
						return ERROR_DISPLAY.VAR_COMM.Value;
					}

				}
				set { device.SetVariableValue(ProgramaticName + "::UCPTdimAutoOffEnbl", value > 0 ? "1" : "0"); }
			}


			public double AutoOffDelay
			{
				get
				{
					try
					{
						return System.Convert.ToDouble(device.GetVariableValue(ProgramaticName + "::UCPTdimAutoOffDly"));
					}
					catch
					{
						return ERROR_DISPLAY.VAR_COMM.Value;
					}

				}
				set { device.SetVariableValue(ProgramaticName + "::UCPTdimAutoOffDly", value.ToString()); }
			}

			public double EnableOnOffDim
			{
				get
				{
					try
					{
						return System.Convert.ToDouble(device.GetVariableValue(ProgramaticName + "::UCPTonOffDimEnbl"));
					}
					catch
					{
						return ERROR_DISPLAY.VAR_COMM.Value;
					}
				}
				set { device.SetVariableValue(ProgramaticName + "::UCPTonOffDimEnbl", value > 0 ? "1" : "0"); }
			}



		}
}
