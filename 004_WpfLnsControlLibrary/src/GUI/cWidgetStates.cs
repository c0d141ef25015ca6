/*
 * Decides which dock widgets are visible, and saves and restores the main control's dock layout,
 * keeping one saved layout string per device program type in the application settings.
 * SettingString maps the device's program type to its settings property and caches what it reads,
 * while RawLayoutString and Layout read and write the live dock layout. At start, SetDockPositions
 * applies the saved layout unless a default start was requested, widens the left panel if it is
 * collapsed, and then clears StartUp. Show checks the saved string while StartUp is true and the
 * live layout after that, and SaveDockSettings copies the live layout back into settings and
 * persists it.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using DevComponents.WpfDock;

namespace WpfLnsControlLibrary.GUI {
	public class cWidgetStates {
		/// <summary>
		/// Shared default settings instance; every layout read and write and the startAsDefault
		/// flag go through it, and nothing reaches disk until Save is called.
		/// </summary>
		private Properties.Settings sett = Properties.Settings.Default;
		/// <summary>
		/// Owner control, through which every member reaches the dock, the device and the
		/// monitoring tab control.
		/// </summary>
		private ucGuiMain main;

		/// <summary>
		/// True until SetDockPositions finishes; it switches Show from the saved layout string to
		/// the live dock layout.
		/// </summary>
		public bool StartUp = true;

		public cWidgetStates(ucGuiMain app) {
			main = app;
		}

		/// <summary>
		/// Returns whether the widget named name should be visible. The test is a plain substring
		/// search of the layout text, so a name found anywhere in the XML, even inside a longer
		/// name, counts as present.
		/// </summary>
		public bool Show(string name) {
			if (StartUp) {
				// The saved layout decides only when one exists and no default start was
				// requested; otherwise the fixed default rule below applies.
				if (!string.IsNullOrEmpty(SettingString) && (sett.startAsDefault == false)) {
					if (SettingString.Contains(name)) {
						return true;
					} else {
						return false;
					}
				} else {
					// Default rule: hide a widget whose lower-cased name contains do, ao, ui or
					// pid anywhere, and show all others. For example, "PidLoop" becomes "pidloop"
					// and is hidden, while "Temp" is shown.
					if (name.ToLower().Contains("do") || name.ToLower().Contains("ao") || name.ToLower().Contains("ui") || name.ToLower().Contains("pid")) {
						return false;
					} else {
						return true;
					}
				}
			} else {
				// After start-up the live dock layout decides; if the dock cannot be read,
				// RawLayoutString gives null and the default rule applies.
				if (!string.IsNullOrEmpty(RawLayoutString)) {
					if (RawLayoutString.Contains(name)) {
						return true;
					} else {
						return false;
					}
				} else {
					if (name.ToLower().Contains("do") || name.ToLower().Contains("ao") || name.ToLower().Contains("ui") || name.ToLower().Contains("pid")) {
						return false;
					} else {
						return true;
					}
				}
			}
		}

		/// <summary>
		/// The live layout as XML; null when the text is null or does not parse, since any parse
		/// exception is caught.
		/// </summary>
		public XElement Layout {
			get {
				try {
					XElement x = XElement.Parse(RawLayoutString);
					return x;
				} catch (Exception) {
					return null;
				}
			}
			set {
				// value must not be null; its XML text is written to the dock, and any error from
				// the dock is not caught here.
				RawLayoutString = value.ToString();
			}
		}

		public string RawLayoutString {
			get {
				try {
					// Any failure reading the dock yields null rather than an exception.
					return main.AppDock.Layout;
				} catch (Exception) {
					return null;
				}
			}
			set {
				main.AppDock.Layout = value;
			}
		}

		/// <summary>
		/// Cache for the getter; once non-null it is returned without checking the program type
		/// again.
		/// </summary>
		private string _SettingString = null;

		public string SettingString {
			get {
				if (_SettingString != null) {
					return _SettingString;
				}

				// Each program type reads its own settings property; a null read leaves the cache
				// null, so the next read looks it up again.
				if (main.q1Device.WhatProgramType == FB_NAMES.XLV3) {
					_SettingString = sett.dockLayoutXLV3;
				} else if (main.q1Device.WhatProgramType == FB_NAMES.FAN_COIL) {
					_SettingString = sett.dockLayoutFCU;
				} else if (main.q1Device.WhatProgramType == FB_NAMES.HEAT_PUMP) {
					_SettingString = sett.dockLayoutHPU;
				} else if (main.q1Device.WhatProgramType == FB_NAMES.ROOF_TOP) {
					_SettingString = sett.dockLayoutRTU;
				} else if (main.q1Device.WhatProgramType == FB_NAMES.AIR_HANDLER) {
					_SettingString = sett.dockLayoutAHU;
				} else if (main.q1Device.WhatProgramType == FB_NAMES.IRRIGATION) {
					_SettingString = sett.dockLayoutIrr;
				} else if (main.q1Device.WhatProgramType == FB_NAMES.VAV) {
					_SettingString = sett.dockLayoutVAV;
				} else if (main.q1Device.WhatProgramType == FB_NAMES.HHW) {
					_SettingString = sett.dockLayoutHHW;
				} else if (main.q1Device.WhatProgramType == FB_NAMES.CHW) {
					_SettingString = sett.dockLayoutCHW;
				} else if (main.q1Device.WhatProgramType == FB_NAMES.NBIS_8_8) {
					_SettingString = sett.dockLayoutNBIS;
				} else if (main.q1Device.WhatProgramType == FB_NAMES.AIR_COMP) {
					_SettingString = sett.dockLayoutAirComp;
				} else if (main.q1Device.WhatProgramType == FB_NAMES.AIR_COMP_MASTER) {
					_SettingString = sett.dockLayoutAirCompMaster;
				} else if (main.q1Device.WhatProgramType == FB_NAMES.AIR_COMP_BRANCH) {
					_SettingString = sett.dockLayoutAirCompZone;
				} else if (main.q1Device.WhatProgramType == FB_NAMES.MULTI_ZONE_Q2) {
					_SettingString = sett.dockLayoutMultiZone;
				} else if (main.q1Device.WhatProgramType == FB_NAMES.UNIT_VENT) {
					_SettingString = sett.dockLayoutUnitVent;
				} else if (main.q1Device.WhatProgramType == FB_NAMES.BTU_METER) {
					_SettingString = sett.dockLayoutBtuMeter;
				} else if (main.q1Device.WhatProgramType == FB_NAMES.STAGE_CONTROLLER) {
					_SettingString = sett.dockLayoutStageController;
				}
				//NBIS EO CONTROLLERS
				else if (main.q1Device.WhatProgramType == FB_NAMES.NBIS_EO_GATEWAY) {
					_SettingString = sett.dockLayoutEoGateway;
				} else if (main.q1Device.WhatProgramType == FB_NAMES.ELLALIX_EO_GATEWAY) {
					_SettingString = sett.dockLayoutEllalixEoGateway;
				} else if (main.q1Device.WhatProgramType == FB_NAMES.NBIS_LIGHT_CONTROLLER) {
					_SettingString = sett.dockLayoutEoLightingContrl;
				} else if (main.q1Device.WhatProgramType == FB_NAMES.NBIS_LIGHT_CONTROLLER_HVAC) {
					_SettingString = sett.dockLayoutEoLightingContrlHvac;
				} else if (main.q1Device.WhatProgramType == FB_NAMES.ELLALIX_LIGHT_CONTROLLER) {
					// Returns at once; the result is the same as falling through to the final
					// return.
					return _SettingString = sett.dockLayoutEllalixLightingContrl;
				} else if (main.q1Device.WhatProgramType == FB_NAMES.ROTATION) {
					_SettingString = sett.dockLayoutRotationContrl;
				} else if (main.q1Device.WhatProgramType == FB_NAMES.NBIS_LIGHT_CONTROLLER_DIM) {
					_SettingString = sett.dockLayoutEoDimLightingContrl;
				} else if (main.q1Device.WhatProgramType == FB_NAMES.ELLALIX_MODBUS_GATEWAY) {
					_SettingString = sett.dockLayoutModbusGateway;
				} else if (main.q1Device.WhatProgramType == FB_NAMES.NBIS_16) {
					_SettingString = sett.dockLayoutNbis16;
				} else if (main.q1Device.WhatProgramType == FB_NAMES.PID_CONTROLLER || main.q1Device.WhatProgramType == FB_NAMES.NET_STAT) {
					_SettingString = sett.dockLayoutPID;
				} else if (main.q1Device.WhatProgramType == FB_NAMES.P1) {
					_SettingString = sett.dockLayoutP1;
				} else {
					// Any program type not listed uses the OEM layout.
					_SettingString = sett.dockLayoutOEM;
				}

				return _SettingString;
			}
			set {
				// Uses the same type-to-property mapping as the getter, in a different order, so a
				// layout saved under a type is read back under that type. Exceptions, such as from
				// reading the device, are swallowed and the setting stays unchanged.
				try {
					if (main.q1Device.WhatProgramType == FB_NAMES.XLV3) {
						sett.dockLayoutXLV3 = value;
					} else if (main.q1Device.WhatProgramType == FB_NAMES.FAN_COIL) {
						sett.dockLayoutFCU = value;
					} else if (main.q1Device.WhatProgramType == FB_NAMES.HEAT_PUMP) {
						sett.dockLayoutHPU = value;
					} else if (main.q1Device.WhatProgramType == FB_NAMES.ROOF_TOP) {
						sett.dockLayoutRTU = value;
					} else if (main.q1Device.WhatProgramType == FB_NAMES.AIR_HANDLER) {
						sett.dockLayoutAHU = value;
					} else if (main.q1Device.WhatProgramType == FB_NAMES.IRRIGATION) {
						sett.dockLayoutIrr = value;
					} else if (main.q1Device.WhatProgramType == FB_NAMES.VAV) {
						sett.dockLayoutVAV = value;
					} else if (main.q1Device.WhatProgramType == FB_NAMES.HHW) {
						sett.dockLayoutHHW = value;
					} else if (main.q1Device.WhatProgramType == FB_NAMES.CHW) {
						sett.dockLayoutCHW = value;
					} else if (main.q1Device.WhatProgramType == FB_NAMES.NBIS_8_8) {
						sett.dockLayoutNBIS = value;
					} else if (main.q1Device.WhatProgramType == FB_NAMES.AIR_COMP) {
						sett.dockLayoutAirComp = value;
					} else if (main.q1Device.WhatProgramType == FB_NAMES.AIR_COMP_MASTER) {
						sett.dockLayoutAirCompMaster = value;
					} else if (main.q1Device.WhatProgramType == FB_NAMES.AIR_COMP_BRANCH) {
						sett.dockLayoutAirCompZone = value;
					} else if (main.q1Device.WhatProgramType == FB_NAMES.MULTI_ZONE_Q2) {
						sett.dockLayoutMultiZone = value;
					} else if (main.q1Device.WhatProgramType == FB_NAMES.UNIT_VENT) {
						sett.dockLayoutUnitVent = value;
					} else if (main.q1Device.WhatProgramType == FB_NAMES.BTU_METER) {
						sett.dockLayoutBtuMeter = value;
					} else if (main.q1Device.WhatProgramType == FB_NAMES.STAGE_CONTROLLER) {
						sett.dockLayoutStageController = value;
					}//NBIS EO CONTROLLERS
					else if (main.q1Device.WhatProgramType == FB_NAMES.NBIS_EO_GATEWAY) {
						sett.dockLayoutEoGateway = value;
					} else if (main.q1Device.WhatProgramType == FB_NAMES.NBIS_LIGHT_CONTROLLER) {
						sett.dockLayoutEoLightingContrl = value;
					} else if (main.q1Device.WhatProgramType == FB_NAMES.NBIS_LIGHT_CONTROLLER_HVAC) {
						sett.dockLayoutEoLightingContrlHvac = value;
					} else if (main.q1Device.WhatProgramType == FB_NAMES.ELLALIX_EO_GATEWAY) {
						sett.dockLayoutEllalixEoGateway = value;
					} else if (main.q1Device.WhatProgramType == FB_NAMES.ELLALIX_LIGHT_CONTROLLER) {
						sett.dockLayoutEllalixLightingContrl = value;
					} else if (main.q1Device.WhatProgramType == FB_NAMES.ROTATION) {
						sett.dockLayoutRotationContrl = value;
					} else if (main.q1Device.WhatProgramType == FB_NAMES.NBIS_LIGHT_CONTROLLER_DIM) {
						sett.dockLayoutEoDimLightingContrl = value;
					} else if (main.q1Device.WhatProgramType == FB_NAMES.PID_CONTROLLER || main.q1Device.WhatProgramType == FB_NAMES.NET_STAT) {
						sett.dockLayoutPID = value;
					} else if (main.q1Device.WhatProgramType == FB_NAMES.ELLALIX_MODBUS_GATEWAY) {
						sett.dockLayoutModbusGateway = value;
					} else if (main.q1Device.WhatProgramType == FB_NAMES.NBIS_16) {
						sett.dockLayoutNbis16 = value;
					} else if (main.q1Device.WhatProgramType == FB_NAMES.P1) {
						sett.dockLayoutP1 = value;
					} else {
						sett.dockLayoutOEM = value;
					}
				} catch (Exception) {
				}
			}
		}

		/// <summary>
		/// Applies the saved layout at start-up and ends the start-up phase; Show changes its
		/// source once this returns.
		/// </summary>
		public void SetDockPositions() {
			if (sett.startAsDefault == false) {
				try {
					if (!string.IsNullOrEmpty(SettingString)) {
						// Assigning the saved string to the dock restores the widget arrangement;
						// if it throws, the message is passed to the device's UpdateEvents and
						// start-up continues.
						main.AppDock.Layout = SettingString;
					}
				} catch (Exception ex) {
					main.q1Device.UpdateEvents(ex.Message);
				}
			} else {
				// A default start lasts one launch only: the flag is cleared and saved, so the
				// next start restores the saved layout.
				sett.startAsDefault = false;
				sett.Save();
			}

            try {
                // Selects the first monitoring tab; any error, such as an empty tab control, is
                // ignored.
                main.dwgMonitoring.SelectedIndex = 0;
            } catch {
                
            }
			
			
			
            try {
                foreach (SplitPanel sp in main.AppDock.SplitPanels) {
                    if (sp.Name == "spLeft") {
                        // A left panel with no measured width yet (NaN) or narrower than 30 units
                        // is set to 400, so it does not stay collapsed.
                        if (double.IsNaN(sp.ActualWidth) || sp.ActualWidth < 30) {
                            DockSite.SetDockSize(sp, 400);
                        }
                    }
                }
            } catch (Exception) {
            }
			
			// Set last, so Show uses the saved setting for the whole start-up sequence above.
			StartUp = false;
		}

		/// <summary>
		/// Stores the live dock layout under the current program type and writes the settings to
		/// disk; any failure is ignored.
		/// </summary>
		public void SaveDockSettings() {
			try {
				SettingString = RawLayoutString;
				sett.Save();
			} catch (Exception) {
			}
		}
	}
}
