/*
 * Chooses which configuration windows a device gets and builds the dock windows that host them.
 * ConfigInteractiveTypes and ConfigGroupTypes map the device's program type to lists of control
 * types. CreateInstance and OpenOrFloatDockWindow then instantiate those types and wrap them in
 * dock windows. An optional per-instance index ties an instance to one entry of an array entry; it
 * is passed to the control's constructor and read back from its "index" member, so an existing
 * window can be matched later. cWindowSize restores and saves the main window's size, position and
 * state through the application settings.
 */
using WELVOBEX;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

using DevComponents.WpfDock;

using WpfLnsControlLibrary;
using WpfLnsControlLibrary.EnOcean.EnOceanVars;
using WpfLnsControlLibrary.EnOcean.EnOceanVars.LightingController.OccSesnor;
using WpfLnsControlLibrary.EnOcean.EnOceanVars.LightingController.LuxSensor;
using com.DradaDor.Lon;
using WpfLnsControlLibrary.Modbus;
using WpfLnsControlLibrary.P1.Outputs;
using WpfLnsControlLibrary.P1.Inputs;
using WpfLnsControlLibrary.EnOcean.EnOceanVars.LightingController.RelayConfig;
using WpfLnsControlLibrary.AppWidgets.RotationController;

namespace WpfLnsControlLibrary.GUI {
	static class ConfigGroupDockWindows {
		/// <summary>
		/// Returns the interactive windows for a device in display order. The browser always comes
		/// first, then types picked by program type. Unmatched program types fall through to
		/// registers, output selector and input selector, plus alarm for the listed HVAC and
		/// air-compressor types. Any exception gives null rather than a partial list.
		/// </summary>
		public static List<Type> ConfigInteractiveTypes(WELVOBEX.cQ1Device q1Device) {
			try {
				List<Type> types = new List<Type>();
				// The browser comes first, so it ends up behind the device's own windows; it starts
				// collapsed and the Browser button shows it.
				types.Add(typeof(WpfLnsControlLibrary.Browser.ucBrowser));



				if (q1Device.WhatProgramType == FB_NAMES.P1) {
					types.Add(typeof(ucP1Outputs));
					types.Add(typeof(ucP1Inputs));

					return types;
				} else if (q1Device.WhatProgramType == FB_NAMES.NBIS_EO_GATEWAY) {
					types.Add(typeof(ucEnOceanFunctionalBlocks));
					return types;
				}
				else if(q1Device.WhatProgramType == FB_NAMES.ELLALIX_EO_GATEWAY)
				{
					types.Add(typeof(ucEnOceanFunctionalBlocks));
					return types;
				}

				else if(q1Device.WhatProgramType == FB_NAMES.ELLALIX_LIGHT_CONTROLLER)
				{
					// The functional-blocks window is added only when the program ID contains the
					// alternate ID, so this branch yields four or five device windows.
					if(q1Device.ProgramID.Contains(FB_NAMES.ELLALIX_LIGHT_CONTROLLER.AltProgramId)) {
						types.Add(typeof(ucEnOceanFunctionalBlocks));

					}
					types.Add(typeof(ucEoLightingLuxBlocks));
					types.Add(typeof(ucEoLightingOccupancyBlocks));
					types.Add(typeof(ucEoLightingSwitchBlocks));
					types.Add(typeof(WpfLnsControlLibrary.EnOcean.ELLALIX_Lighting.RelayGroup.ucEoRelayGroupBlocks));

					return types;

					} else if (
					q1Device.WhatProgramType == FB_NAMES.NBIS_LIGHT_CONTROLLER
					|| q1Device.WhatProgramType == FB_NAMES.NBIS_LIGHT_CONTROLLER_HVAC
				){
				// Both light-controller types share this branch; only the HVAC variant adds
				// functional blocks ahead of the relay and lighting windows.
				if(q1Device.WhatProgramType == FB_NAMES.NBIS_LIGHT_CONTROLLER_HVAC) {
						types.Add(typeof(ucEnOceanFunctionalBlocks));

					}
					types.Add(typeof(ucRelaySetup));
					types.Add(typeof(ucEoRelayGroupBlocks));
					types.Add(typeof(ucEoLightingLuxBlocks));
					types.Add(typeof(ucEoLightingOccupancyBlocks));
					types.Add(typeof(ucEoLightingSwitchBlocks));

					return types;
				} else if (q1Device.WhatProgramType == FB_NAMES.NBIS_LIGHT_CONTROLLER_DIM) {
						// The dimming controller always gets functional blocks and dimming setup.
						// With the browser this gives eight entries in total.
						types.Add(typeof(ucEnOceanFunctionalBlocks));
					types.Add(typeof(ucDimmingSetup));
					types.Add(typeof(ucRelaySetup));
					types.Add(typeof(ucEoRelayGroupBlocks));
					types.Add(typeof(ucEoLightingLuxBlocks));
					types.Add(typeof(ucEoLightingOccupancyBlocks));
					types.Add(typeof(ucEoLightingSwitchBlocks));

					return types;
					

				}

				else if(q1Device.WhatProgramType == FB_NAMES.ELLALIX_MODBUS_GATEWAY) {
					types.Add(typeof(WpfLnsControlLibrary.Modbus.ucModbusNvOutputs));
					types.Add(typeof(WpfLnsControlLibrary.Modbus.ucModbusPointSelector));
					return types;
				}
				
				else if(q1Device.WhatProgramType == FB_NAMES.NBIS_16) {
					types.Add(typeof(WpfLnsControlLibrary.Registers.ucRegs));
					types.Add(typeof(ucInputSelector));

					return types;
				}
				// Every program type not returned above reaches this point, including AIR_COMP and
				// the HVAC types tested below.
				types.Add(typeof(WpfLnsControlLibrary.Registers.ucRegs));
				types.Add(typeof(ucOutputSelector));
				types.Add(typeof(ucInputSelector));

				// AIR_COMP gets the Modbus windows here and ucAlarm from the next test, so its
				// list is browser, registers, output, input, two Modbus windows, alarm.
				if(q1Device.WhatProgramType == FB_NAMES.AIR_COMP) {
					types.Add(typeof(WpfLnsControlLibrary.Modbus.ucModbusNvOutputs));
					types.Add(typeof(WpfLnsControlLibrary.Modbus.ucModbusPointSelector));
				}


				if (q1Device.WhatProgramType == FB_NAMES.FAN_COIL ||
					q1Device.WhatProgramType == FB_NAMES.HEAT_PUMP ||
					q1Device.WhatProgramType == FB_NAMES.ROOF_TOP ||
					q1Device.WhatProgramType == FB_NAMES.AIR_HANDLER ||
					q1Device.WhatProgramType == FB_NAMES.VAV ||
					q1Device.WhatProgramType == FB_NAMES.HHW ||
					q1Device.WhatProgramType == FB_NAMES.CHW ||
					q1Device.WhatProgramType == FB_NAMES.AIR_COMP ||
					q1Device.WhatProgramType == FB_NAMES.AIR_COMP_BRANCH

				) { types.Add(typeof(ucAlarm)); }




				return types;
			}
			catch { }

			return null;
		}

		/// <summary>
		/// Returns the grouped application widgets for a device as objects. Each item is either a
		/// single Type or a Type[] of repeated widgets, one per matching functional object. Program
		/// types not tested here, and any exception, give null.
		/// </summary>
		public static List<object> ConfigGroupTypes(WELVOBEX.cQ1Device dev) {
			try {
				if (dev.WhatProgramType == FB_NAMES.HHW) {

					return new List<object>{
					typeof(WpfLnsControlLibrary.AppWidgets.ucOccV2),
					typeof(WpfLnsControlLibrary.AppWidgets.HHW.ucBoilers),
					typeof(WpfLnsControlLibrary.AppWidgets.HHW.ucSecPumps),
					typeof(WpfLnsControlLibrary.AppWidgets.HHW.ucPriPumps)
				};
				}
				else if (dev.WhatProgramType == FB_NAMES.CHW) {

					return new List<object>{
					typeof(WpfLnsControlLibrary.AppWidgets.ucOccV2),
					typeof(WpfLnsControlLibrary.AppWidgets.CHW.ucChillers),
					typeof(WpfLnsControlLibrary.AppWidgets.HHW.ucSecPumps),
					typeof(WpfLnsControlLibrary.AppWidgets.HHW.ucPriPumps),
					typeof(WpfLnsControlLibrary.AppWidgets.CHW.ucCDW)
				};
				}
				else if (dev.WhatProgramType == FB_NAMES.AIR_HANDLER) {
					// Program version 2 and above adds the filter widget; version 1 or lower gets
					// the same ten widgets without it.
					if (dev.ProgramVersion > 1) {
						return new List<object>
					{
						typeof(WpfLnsControlLibrary.AppWidgets.ucOccV2),
						typeof(WpfLnsControlLibrary.AppWidgets.ucTLoadV2),
						typeof(WpfLnsControlLibrary.AppWidgets.ucCoolV2),
						typeof(WpfLnsControlLibrary.AppWidgets.ucHeatV2),
						typeof(WpfLnsControlLibrary.AppWidgets.ucEconV2),
						typeof(WpfLnsControlLibrary.AppWidgets.ucFanV2),
						typeof(WpfLnsControlLibrary.AppWidgets.ucRFanV2),
						typeof(WpfLnsControlLibrary.AppWidgets.ucHumV2),
						typeof(WpfLnsControlLibrary.AppWidgets.ucCompV2),
						typeof(WpfLnsControlLibrary.AppWidgets.ucEFanV2),
						typeof(WpfLnsControlLibrary.AppWidgets.ucFilterV2)

					};
					}
					else {
						return new List<object>
					{
						typeof(WpfLnsControlLibrary.AppWidgets.ucOccV2),
						typeof(WpfLnsControlLibrary.AppWidgets.ucTLoadV2),
						typeof(WpfLnsControlLibrary.AppWidgets.ucCoolV2),
						typeof(WpfLnsControlLibrary.AppWidgets.ucHeatV2),
						typeof(WpfLnsControlLibrary.AppWidgets.ucEconV2),
						typeof(WpfLnsControlLibrary.AppWidgets.ucFanV2),
						typeof(WpfLnsControlLibrary.AppWidgets.ucRFanV2),
						typeof(WpfLnsControlLibrary.AppWidgets.ucHumV2),
						typeof(WpfLnsControlLibrary.AppWidgets.ucCompV2),
						typeof(WpfLnsControlLibrary.AppWidgets.ucEFanV2)

					};
					}
				}

				else if (dev.WhatProgramType == FB_NAMES.AIR_COMP) {
					return new List<object>{

						typeof(WpfLnsControlLibrary.AppWidgets.ucOccV2),

						typeof(WpfLnsControlLibrary.AppWidgets.AirCompressor.ucAirComp),
						typeof(WpfLnsControlLibrary.AppWidgets.AirCompressor.ucStageLoad),
						typeof(WpfLnsControlLibrary.AppWidgets.AirCompressor.ucAirCompFilter),
						typeof(WpfLnsControlLibrary.AppWidgets.AirCompressor.ucAirCompDryer),
						typeof(WpfLnsControlLibrary.AppWidgets.AirCompressor.ucAcMotorAlarms),
						typeof(WpfLnsControlLibrary.AppWidgets.AirCompressor.ucAirEndAlarms),
						typeof(WpfLnsControlLibrary.AppWidgets.AirCompressor.ucAcCoolingAlarms),
						typeof(WpfLnsControlLibrary.AppWidgets.AirCompressor.ucAirCompSpareDP)
					};
				}
				else if (dev.WhatProgramType == FB_NAMES.AIR_COMP_MASTER) {
					// The stage-load widget comes first as a single Type, then one station widget
					// per object whose programmatic name contains "airCompStation".
					List<object> definedUIs = new List<object>();

					definedUIs.Add(typeof(WpfLnsControlLibrary.AppWidgets.AirCompressor.ucStageLoad));
					int compcnt = 0;
					foreach (cLnsLonMarkObject lonvar in dev.LnsStringCommon.LnsLonMarkObjects.ToList()) {
						if (lonvar.ProgrammaticName.Contains("airCompStation"))
							compcnt++;
					}
					// The array length equals the match count. With no match the group is an empty
					// array, not a missing entry.
					Type[] comps = new Type[(int)(compcnt)];
					for (int cc = 0; cc < comps.Length; cc++) {
						comps[cc] = typeof(WpfLnsControlLibrary.AppWidgets.AirCompressor.ucAirCompStation);
					}


					definedUIs.Add(comps);

					return definedUIs;
				}

				else if (dev.WhatProgramType == FB_NAMES.MULTI_ZONE
						|| dev.WhatProgramType == FB_NAMES.MULTI_ZONE_Q2) {
					// Both multi-zone types count "spaceComfort" objects; for example three
					// matches give one entry holding three ucMzTLoad types.
					List<object> definedUIs = new List<object>();


					int compcnt = 0;
					foreach (cLnsLonMarkObject lonvar in dev.LnsStringCommon.LnsLonMarkObjects.ToList()) {
						if (lonvar.ProgrammaticName.Contains("spaceComfort"))
							compcnt++;
					}
					Type[] comps = new Type[(int)(compcnt)];
					for (int cc = 0; cc < comps.Length; cc++) {
						comps[cc] = typeof(WpfLnsControlLibrary.AppWidgets.MultiZone.ucMzTLoad);
					}
					definedUIs.Add(comps);
					return definedUIs;

				}
				else if (dev.WhatProgramType == FB_NAMES.UNIT_VENT) {
					List<object> definedUIs = new List<object>();


					int compcnt = 0;
					foreach (cLnsLonMarkObject lonvar in dev.LnsStringCommon.LnsLonMarkObjects.ToList()) {
						// Unlike the other branches, the substring searched for is the program
						// type's own ToString text rather than a fixed literal.
						if (lonvar.ProgrammaticName.Contains(dev.WhatProgramType.ToString()))
							compcnt++;
					}
					Type[] comps = new Type[(int)(compcnt)];
					for (int cc = 0; cc < comps.Length; cc++) {
						comps[cc] = typeof(WpfLnsControlLibrary.AppWidgets.UnitVentilator.ucUNVentControl);
					}
					definedUIs.Add(comps);
					return definedUIs;

				}


				else if (dev.WhatProgramType == FB_NAMES.FAN_COIL ||
					dev.WhatProgramType == FB_NAMES.HEAT_PUMP ||
					dev.WhatProgramType == FB_NAMES.ROOF_TOP
				) {
					return new List<object>{
					typeof(ucTLoad),
					typeof(ucOcc),
					typeof(ucCool),
					typeof(ucHeat),
					typeof(ucFan),
					typeof(ucEcon),
					typeof(ucHum)
				};
				}
				else if (dev.WhatProgramType == FB_NAMES.VAV) {
					if (dev.ProgramVersion > 1) {
						return new List<object>
					{
						typeof(WpfLnsControlLibrary.AppWidgets.ucOccV2),
						typeof(WpfLnsControlLibrary.AppWidgets.ucTLoadV2),
						typeof(WpfLnsControlLibrary.AppWidgets.ucCoolV2),
						typeof(WpfLnsControlLibrary.AppWidgets.ucHeatV2),
						typeof(WpfLnsControlLibrary.AppWidgets.ucCO2V2),
						typeof(WpfLnsControlLibrary.AppWidgets.ucHumV2)

					};
					}
					return new List<object>
					{
						typeof(ucTLoad),
						typeof(ucOcc),
						typeof(ucCool),
						typeof(ucHeat)
					};
				}
				else if (dev.WhatProgramType == FB_NAMES.IRRIGATION) {
					return new List<object> {
					typeof(WpfLnsControlLibrary.AppWidgets.ucIrrigation)
				};
				}
				else if (dev.WhatProgramType == FB_NAMES.AIR_COMP_BRANCH) {
					List<object> comps = new List<object>();
					// The branch group has a fixed length of four, independent of the device's
					// objects.
					comps.Add(new Type[] {
						typeof(WpfLnsControlLibrary.AppWidgets.AirCompressor.ucAirCompBranch),
						typeof(WpfLnsControlLibrary.AppWidgets.AirCompressor.ucAirCompBranch),
						typeof(WpfLnsControlLibrary.AppWidgets.AirCompressor.ucAirCompBranch),
						typeof(WpfLnsControlLibrary.AppWidgets.AirCompressor.ucAirCompBranch)});

					return comps;

				}
				else if (dev.WhatProgramType == FB_NAMES.BTU_METER) {
					List<object> comps = new List<object>();
					int compcnt = 0;
					// One BTU meter widget is created per object whose programmatic name contains
					// "btuMeter".
					foreach (cLnsLonMarkObject lonvar in dev.LnsStringCommon.LnsLonMarkObjects.ToList()) {
						if (lonvar.ProgrammaticName.Contains("btuMeter"))
							compcnt++;
					}
					Type[] types = new Type[(int)(compcnt)];
					for (int cc = 0; cc < types.Length; cc++) {
						types[cc] = typeof(WpfLnsControlLibrary.AppWidgets.BtuMeter.ucBtuMeter);
					}
					comps.Add(types);
					return comps;

				}

				else if (dev.WhatProgramType == FB_NAMES.NRG_MANAGER) {

					return new List<object> {
					typeof(WpfLnsControlLibrary.AppWidgets.AirCompressor.ucNRGManager),
					typeof(WpfLnsControlLibrary.AppWidgets.AirCompressor.ucSheddingStages),
					typeof(WpfLnsControlLibrary.AppWidgets.AirCompressor.ucSheddingEvent)
				};
				}




				else if (dev.WhatProgramType == FB_NAMES.STAGE_CONTROLLER) {
					List<object> comps = new List<object>();
					int compcnt = 0;
					// Counts "stagedOutput" objects to size the stage-control group.
					foreach (cLnsLonMarkObject lonvar in dev.LnsStringCommon.LnsLonMarkObjects.ToList()) {
						if (lonvar.ProgrammaticName.Contains("stagedOutput"))
							compcnt++;
					}
					Type[] comps2 = new Type[(int)(compcnt)];
					for (int cc = 0; cc < comps2.Length; cc++) {
						comps2[cc] = typeof(WpfLnsControlLibrary.AppWidgets.StageControl.ucStageControl);
					}
					comps.Add(comps2);
					return comps;

				}
				else if (dev.WhatProgramType == FB_NAMES.ELLALIX_EO_GATEWAY) {
					List<object> comps = new List<object>();
					int compcnt = 0;
					// Counts "eoTransfer" objects; each match gets a device-config widget for the
					// gateway.
					foreach (cLnsLonMarkObject lonvar in dev.LnsStringCommon.LnsLonMarkObjects.ToList()) {
						if (lonvar.ProgrammaticName.Contains("eoTransfer"))
							compcnt++;
					}
					Type[] comps2 = new Type[(int)(compcnt)];
					for (int cc = 0; cc < comps2.Length; cc++) {
						comps2[cc] = typeof(WpfLnsControlLibrary.EnOcean.ELLALIX_EoGateway.ucEllalixToEoDeviceConfig);
					}
					comps.Add(comps2);
					return comps;

				}
				else if (dev.WhatProgramType == FB_NAMES.ROTATION) {
					// Rotation always gets six device-setup widgets in one array, after the single
					// counter-setup widget.
					Type[] types = new Type[]{
						typeof(ucRotateDeviceSetup),
						typeof(ucRotateDeviceSetup),
						typeof(ucRotateDeviceSetup),
						typeof(ucRotateDeviceSetup),
						typeof(ucRotateDeviceSetup),
						typeof(ucRotateDeviceSetup)
					};
					return new List<object> {
						typeof(ucRotationCntSetup),
						types
					};
				}
			}
			catch { }
			return null;
		}

		/// <summary>
		/// Builds the window as a document window and passes no per-instance index.
		/// </summary>
		public static DockWindow CreateDocumentInstance(Type what) {
			return CreateInstance(what, -1, true);
		}
		public static DockWindow CreateInstance(Type what) {
			return CreateInstance(what, -1, false);
		}

		public static DockWindow CreateInstance(Type what, int arrayTypeIndex) {
			return CreateInstance(what, arrayTypeIndex, false);
		}

		/// <summary>
		/// Creates the content, titles the window from the content's DisplayName, and picks a
		/// document or dock window. DisplayName is read as a public field first, then as a
		/// property. If both fail the title stays empty.
		/// </summary>
		public static DockWindow CreateInstance(Type what, int arrayTypeIndex, bool asDocument) {
			object dd = CreateDockWindowContent(what, arrayTypeIndex);

			DockWindow dw;
			string name = "";
			try {
				name = dd.GetType().GetField("DisplayName").GetValue(dd).ToString();
			}
			catch {
				try {
					name = dd.GetType().GetProperty("DisplayName").GetValue(dd, null).ToString();
				}
				catch { }
			}
			if (asDocument) dw = new cGuiItemMaker().CreateConfigDocumentWindow(name);
			else dw = new cGuiItemMaker().CreateConfigDockWindow(name);
			dw.Content = dd;
			// The browser window is created hidden, matching its place at the front of the
			// interactive list.
			if (dd is WpfLnsControlLibrary.Browser.ucBrowser) dw.Visibility = Visibility.Collapsed;

			return dw;
		}


		/// <summary>
		/// A non-negative index is passed as the single constructor argument, so the type must then
		/// have a constructor that takes an int. With -1 the parameterless constructor is used.
		/// </summary>
		public static object CreateDockWindowContent(Type what, int arrayTypeIndex) {
			object dd = null;
			if (arrayTypeIndex > -1) {
				dd = Activator.CreateInstance(what, arrayTypeIndex);
			}
			else {
				dd = Activator.CreateInstance(what);
			}
			return dd;
		}

		public static void OpenOrFloatDockWindow(Type what, DockSite AppDock) {
			OpenOrFloatDockWindow(what, AppDock, -1);
		}
		/// <summary>
		/// The caller's instance number is one-based and is decremented here. Passing 3 matches
		/// content whose index is 2, while the default -1 becomes -2 and still means no index. An
		/// existing window with the same content type, and the same index when one is given, is
		/// selected in its group instead of opening a duplicate.
		/// </summary>
		public static void OpenOrFloatDockWindow(Type what, DockSite AppDock, int arrayTypeInstance) {
			arrayTypeInstance--;
			foreach (DockWindow dwtemp in AppDock.GetDockWindows()) {
				if (dwtemp.Content.GetType() == what) {
					bool okay = true;
					if (arrayTypeInstance > -1) {
						okay = GetDockWindowArrayInstance(dwtemp) == arrayTypeInstance;
					}
					if (okay) {
						// Selecting by position in the parent group brings the existing tab to the
						// front, and the early return skips creating a new window.
						dwtemp.ParentGroup.SelectedIndex = dwtemp.ParentGroup.Items.IndexOf(dwtemp);
						return;
					}
				}
			}
			DockWindow dw;
			// A new window gets the already decremented index, so the content receives the
			// zero-based value.
			if (arrayTypeInstance > -1) {
				dw = CreateInstance(what, arrayTypeInstance);
			}
			else {
				dw = CreateInstance(what);
			}
			// The float size comes from the main GUI that owns this dock site, set before floating
			// so the window opens at that size.
			dw.FloatingRect = new WELVOBEX.cCommon().GetUcGuiMain(AppDock).GetFloatWindowSize();
			AppDock.FloatWindow(dw);
		}
		public static int GetDockWindowArrayInstance(DockWindow dockwindow) {
			return GetDockWindowContentArrayInstance(dockwindow.Content);
		}
		/// <summary>
		/// Reads the content's "index", first as a public field and then as a property. Returns -1
		/// when neither exists or converting fails, which never equals a decremented instance
		/// number of zero or more.
		/// </summary>
		public static int GetDockWindowContentArrayInstance(object dockwindowContent) {
			int toReturn = -1;
			try {
				toReturn = Convert.ToInt32(dockwindowContent.GetType().GetField("index").GetValue(dockwindowContent).ToString());
			}
			catch {
				try {
					toReturn = Convert.ToInt32(dockwindowContent.GetType().GetProperty("index").GetValue(dockwindowContent, null));
				}
				catch {

				}
			}
			return toReturn;
		}

		/// <summary>
		/// The result equals what the widget-state lookup returns for the window's name.
		/// </summary>
		public static bool ShowWindow(DockWindow dw, cWidgetStates states) {
			if (!states.Show(dw.Name)) return false;
			return true;
		}

	}

	static class cWindowSize {
		/// <summary>
		/// Restores the main window from saved settings unless the start-as-default setting is on.
		/// Any exception, or that setting, drops to the fixed defaults at the end.
		/// </summary>
		public static void InitFormAndState(ucGuiMain main) {
			WpfLnsControlLibrary.Properties.Settings settings = WpfLnsControlLibrary.Properties.Settings.Default;
			try {
				if (!settings.startAsDefault) {
					double height; double width; double top; double left;

					// Saved sizes are capped to the virtual screen, so a window saved on a larger
					// display set still fits.
					height = (Math.Min(settings.windowHeight, SystemParameters.VirtualScreenHeight));
					width = (Math.Min(settings.windowWidth, SystemParameters.VirtualScreenWidth));
					// The saved top is kept only when it is not greater than the capped height.
					// For example height 700 and top 800 give 700 - 800 < 0, so top becomes 0.
					top = (height - settings.windowTop < 0 ? 00 : settings.windowTop);
					// Left resets to 0 when the window would run past the right edge. For example
					// width 1200, left 800 and screen width 1920 give 2000 > 1920.
					left = (width + settings.windowLeft > SystemParameters.VirtualScreenWidth ? 0 : settings.windowLeft);
					if (!double.IsNaN(width) || !double.IsNaN(height) || !double.IsNaN(top) || !double.IsNaN(left)) {
						// Width and height are kept at 400 or more, even if the saved or capped
						// value is smaller.
						main.Width = (Math.Max(width, 400));
						main.Height = (Math.Max(height, 400));
						main.Top = (top);
						main.Left = (left);

						// A saved minimized state is not restored, so the window never starts
						// minimized; it keeps its current state instead.
						if (settings.windowState != WindowState.Minimized) {
							main.WindowState = settings.windowState;
						}
						return;
					}
				}
			}
			catch { }
			// Fallback layout: normal state, 900 by 725, ten units from the top-left corner.
			main.WindowState = WindowState.Normal;
			main.Width = 900;
			main.Height = 725;
			main.Top = 10;
			main.Left = 10;

		}



		/// <summary>
		/// Saves the bounds and state only while not minimized, so the last normal or maximized
		/// layout survives a minimized close. Nothing is saved when start-as-default is on, and
		/// failures are ignored.
		/// </summary>
		public static void SaveFormAndState(ucGuiMain main) {
			WpfLnsControlLibrary.Properties.Settings settings = WpfLnsControlLibrary.Properties.Settings.Default;
			try {
				if (!settings.startAsDefault && main.WindowState != WindowState.Minimized) {
					settings.windowWidth = (main.Width);
					settings.windowHeight = (main.Height);
					settings.windowTop = (main.Top);
					settings.windowLeft = (main.Left);
					settings.windowState = (main.WindowState);
					settings.Save();
				}
			}
			catch { }

		}
	}
}
