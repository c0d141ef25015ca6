/*
 * Hosts the management window for one network device, whose model is the cQ1Device created in
 * initializeApp; that call must come before the window renders, because rendering and every later
 * step use q1Device. On ContentRendered the window disables itself, shows a startup window and
 * starts a 100 ms timer. Each tick runs BuildTheDevice, which performs one stage keyed on
 * startupWindow.howFar: it makes the device, waits on load progress, creates the updater, reads
 * the I/O configuration, builds the selectors and builds the ribbon and dock widgets. At the end
 * the same eventTmr field is replaced by a 1500 ms timer that drains device events into the event
 * pane. Ribbon buttons route through ShowButtonClicked by name prefix. Other handlers back up and
 * restore device properties, push the definition to SQL and apply colour themes, which Dispose
 * writes back to settings.
 */
using Echelon.LNS.Interop;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Xml.Linq;
using DevComponents.WpfDock;
using DevComponents.WpfRibbon;
using com.DradaDor.Lon;
using WELVOBEX;
using System.Windows.Threading;
using System.Net.NetworkInformation;
using System.Text.RegularExpressions;
using WpfLnsControlLibrary.GUI;
using WpfLnsControlLibrary.CustomControls.CustomWindows;
using DevComponents.WPF.Windows;
using System.Diagnostics;
using System.ComponentModel;
using WpfLnsControlLibrary.OptionBoard;
using WpfLnsControlLibrary.FeatureID;
using System.Data.SqlClient;
using System.Data;
using WpfLnsControlLibrary.Registers;
using WpfLnsControlLibrary.Browser;

namespace WpfLnsControlLibrary
{
	/// <summary>
	/// Interaction logic for ucGuiMain.xaml
	/// </summary>
	public partial class ucGuiMain : RibbonWindow
	{
		#region CallBackData
		private WELVOBEX.cCommon cmn = new WELVOBEX.cCommon();

		/// <summary>
		/// Used only by the advanced handlers, which write register values to q1Device.AppDevice
		/// through SetRegSeries.
		/// </summary>
		private com.DradaDor.Lon.cCommon cmnLns = new com.DradaDor.Lon.cCommon();

		/// <summary>
		/// Shared settings instance. The constructor and ContentRendered read it. Handlers that
		/// need a change to persist at once call Save right after assigning.
		/// </summary>
		private Properties.Settings sett = Properties.Settings.Default;

		/// <summary>
		/// Starts true, and ShowButtonClicked flips it before acting. The first option board click
		/// therefore floats a new window (false), the second only flips it back, and the third
		/// floats another.
		/// </summary>
		private bool ObIsShown = true;

		/// <summary>
		/// Builds the I/O dock windows and ribbon bars used by BuildTheWidgets and by the PID and
		/// option board paths of ShowButtonClicked.
		/// </summary>
		private cGuiItemMaker guiItemMaker = new cGuiItemMaker();

		/// <summary>
		/// Assigned only in BuildTheWidgets, at startup stage 6. It is null before then, so Dispose
		/// or a PID button click before that stage reaches a null reference.
		/// </summary>
		public cWidgetStates widgetStates;

		/// <summary>
		/// One timer field serves two jobs in turn: polling BuildTheDevice at 100 ms during
		/// startup, then UpdateEvents at 1500 ms. Each switch stops the old instance and replaces
		/// it so the old Tick handler stops firing. ApplicationIdle priority means ticks run only
		/// when the dispatcher has no other pending work.
		/// </summary>
		private DispatcherTimer eventTmr = new DispatcherTimer(DispatcherPriority.ApplicationIdle);

		/// <summary>
		/// Runs from ContentRendered until the last startup stage, where its seconds component is
		/// logged as the startup time.
		/// </summary>
		private Stopwatch sw = new Stopwatch();

		/// <summary>
		/// Set by initializeApp and replaced by ContentRendered when the window is rendered again.
		/// Several controls receive it by ref, so they see the current field.
		/// </summary>
		public cQ1Device q1Device;
		#endregion

		/// <summary>
		/// Holds the object returned by cMonitoringCreater.MakeV2Updater at startup stage 3. No
		/// other member of this class reads it.
		/// </summary>
		public object V2AppUpdater;

		#region Appearance
		// colors
		private bool m_CustomColor = false;

        /// <summary>
        /// The last applied ribbon style. Dispose copies it, with dockStyleColor and baseColor,
        /// into settings unless startAsDefault is set.
        /// </summary>
        private eRibbonVisualStyle ribbonStyleColor;
		public eDockVisualStyle dockStyleColor;

		/// <summary>
		/// Colors.Transparent here means no custom tint. ChangeColors also uses it to pick
		/// q1Device.DockColor.
		/// </summary>
		public Color baseColor;
		#endregion

		/// <summary>
		/// Its howFar value is the stage counter that BuildTheDevice branches on. It is created
		/// fresh in each ContentRendered.
		/// </summary>
		private wStartupWindow startupWindow;

		/// <summary>
		/// Set only when ucRegs is among the interactive types. The window starts collapsed and is
		/// made visible by BuildTheWidgets for some program types or by bntUnhideRegs_Click.
		/// </summary>
		private DockWindow dwRegs;

		/// <summary>
		/// A new identifier for each window instance, copied into q1Device by initializeApp.
		/// </summary>
		public System.Guid InstanceID;

		#region Startup
		/// <summary>
		/// Wires the theme commands, reflects the stored unit choice in the radio buttons and hides
		/// the colour menu when no WPF Application object exists. ChangeColors skips all styling in
		/// that same case.
		/// </summary>
		public ucGuiMain()
		{
			InitializeComponent();

			// All eleven theme commands share one execute handler and one can-execute handler,
			// which tell the commands apart through e.Command.
			base.CommandBindings.Add(new CommandBinding(MyCommands.Office2010SilverTheme, ChangeRibbonColor, CanExecuteChangeRibbonColor));
			base.CommandBindings.Add(new CommandBinding(MyCommands.Office2010BlueTheme, ChangeRibbonColor, CanExecuteChangeRibbonColor));
			base.CommandBindings.Add(new CommandBinding(MyCommands.Office2010BlackTheme, ChangeRibbonColor, CanExecuteChangeRibbonColor));
			base.CommandBindings.Add(new CommandBinding(MyCommands.OrangeTheme, ChangeRibbonColor, CanExecuteChangeRibbonColor));
			base.CommandBindings.Add(new CommandBinding(MyCommands.MagentaTheme, ChangeRibbonColor, CanExecuteChangeRibbonColor));
			base.CommandBindings.Add(new CommandBinding(MyCommands.GreenTheme, ChangeRibbonColor, CanExecuteChangeRibbonColor));
			base.CommandBindings.Add(new CommandBinding(MyCommands.DarkBlueTheme, ChangeRibbonColor, CanExecuteChangeRibbonColor));
			base.CommandBindings.Add(new CommandBinding(MyCommands.WhiteTheme, ChangeRibbonColor, CanExecuteChangeRibbonColor));
			base.CommandBindings.Add(new CommandBinding(MyCommands.RedTheme, ChangeRibbonColor, CanExecuteChangeRibbonColor));
			base.CommandBindings.Add(new CommandBinding(MyCommands.YellowTheme, ChangeRibbonColor, CanExecuteChangeRibbonColor));
			base.CommandBindings.Add(new CommandBinding(MyCommands.CobaltTheme, ChangeRibbonColor, CanExecuteChangeRibbonColor));

			// isMeteric true checks SI, false checks US. The two rbUnit click handlers write the
			// choice back and save it.
			if (sett.isMeteric)
			{
				rbUnitSI.IsChecked = true;
			}
			else
			{
				rbUnitUS.IsChecked = true;
			}

			// Grab the application instance
			if (Application.Current == null)
			{
				ribbonColors.Visibility = Visibility.Collapsed;
			}


            InstanceID = System.Guid.NewGuid();
		}

		public static void ClosePlugin()
		{
		}

		/// <summary>
		/// Called from GuiMain_Closing. It stores appearance and dock layout, then stops NV reads
		/// and the timer. Everything sits in one try block, so an exception at any step silently
		/// skips the remaining steps.
		/// </summary>
		public void Dispose()
		{
            try
            {
                // startAsDefault is set by RevertToWindowDefaults just before closing. Skipping
                // the save here keeps the current layout from being written back over the
                // defaults.
                if (!sett.startAsDefault)
                {
                    sett.ribbonColor = this.ribbonStyleColor;
                    sett.dockColor = this.dockStyleColor;
                    sett.customBaseColor = this.baseColor;

                    cWindowSize.SaveFormAndState(this);
                    widgetStates.SaveDockSettings();
                }

                // Stops the device's variable polling started at the end of startup or by the
                // start monitoring button.
                q1Device.StopAllNvRead();

                eventTmr.Stop();
            }
            catch
            { 
            }
		}

        /// <summary>
        /// use this instead of your InitializeComponent method to start your plugin in a way that works well with this gui API
        /// </summary>
        public string initializeApp(Echelon.LNS.Interop.ILcaAppDevice dev)
        {
            // create the Lns Common object for the lon communications and the Q1 Device objects to expose the lns common methods and the Q1 variables
            q1Device = new cQ1Device(dev);
            // The device and the window that owns it carry the same identifier.
            q1Device.InstanceID = this.InstanceID;

            // The result is always an empty string.
            return "";
        }

		/// <summary>
		/// A one-stage-per-tick startup state machine. Stage 1 to 2 makes the device. While
		/// ProgressAmount is 2000 or less, the tick only forwards progress. After that, each tick
		/// runs the next stage from 3 to 7. Stage 7 needs two ticks: the first enables the window
		/// and closes the startup window, the second switches eventTmr to event polling. Any
		/// exception moves straight to event polling and shows an alarm.
		/// </summary>
		private void BuildTheDevice()
		{
			try
			{
				// howFar is 1 after ContentRendered, and LnsStringCommon is null for a new or
				// rebuilt device, so this branch runs on the first tick of a start.
				if (startupWindow.howFar < 2 && q1Device.LnsStringCommon == null)
				{
					q1Device.MakeQ1Device();

                    // The unlock button is hidden for NBIS_8_8 and for every program type without
                    // registers; the register group is hidden only for the latter.
                    if (q1Device.WhatProgramType == FB_NAMES.NBIS_8_8)
                        btn_unlockIOP.Visibility = System.Windows.Visibility.Collapsed;

                    if (!q1Device.WhatProgramType.HasRegisters)
                    {
                        btn_unlockIOP.Visibility = System.Windows.Visibility.Collapsed;
                        RegisterGroup.Visibility = Visibility.Collapsed;
                    }
                    
                    if (!q1Device.WhatProgramType.HasLmoOptions)
                        options.Visibility = System.Windows.Visibility.Collapsed;
					
					// The chained assignment pushes the saved setting into the device and the
					// checkbox together.
					chkSaveLogs.IsChecked = (q1Device.SaveEvents = sett.saveEvents);

					q1Device.UpdateEvents("Q1 Made");
                    
                    // For example, a device named AHU1 on channel C1 gives the type title followed
                    // by "Device: AHU1,   Channel: C1". Any exception while building the title
                    // leaves the error title instead.
                    try{ Window.GetWindow(this).Title = q1Device.WhatProgramType.Title + "Device: " + q1Device.Name + ",   Channel: " + q1Device.Channel; }
                    catch (Exception e) { Window.GetWindow(this).Title = "ERROR: Device is NULL"; }
				
					// Reports stage 2 of 7. The later branches compare howFar against 3 to 7, so
					// each of them runs once per start.
					startupWindow.MovingOn(2, 7);
				}
				else if (q1Device.LnsStringCommon.ProgressAmount > 2000)
				{
					if (startupWindow.howFar < 3)
					{
						V2AppUpdater = cMonitoringCreater.MakeV2Updater(q1Device);

						
						// Sends a single progress value of 100 before reporting stage 3 of 7.
						startupWindow.MovingOn(100);
						startupWindow.MovingOn(3, 7);
						startupWindow.txtDisplay.Text += "\nCreating I/O apps";
					}
					else if (startupWindow.howFar < 4)
					{
						// Reads the I/O configuration one tick before stage 5 builds the selectors
						// and stage 6 builds the ribbon tabs from ActiveDos, ActiveAos and
						// ActiveUis.
						q1Device.GetIoConfiguration();
						
						startupWindow.MovingOn(4, 7);
						startupWindow.txtDisplay.Text += "\nBuilding the interface";
					}
					else if (startupWindow.howFar < 5) // initialize IO selectors
					{
                        if (q1Device.WhatProgramType.HasIO)
                        {
                            // The selectors get the q1Device field by ref. They are created only
                            // for program types with I/O, and the option board pair only when the
                            // type also has an option board.
                            q1Device.PublicInputSelector = new cInputSelector(ref q1Device);
                            q1Device.PublicOutputSelector = new cOutputSelector(ref q1Device);
                            if (q1Device.WhatProgramType.HasOptionBoard)
                            {
                                q1Device.PublicOptionBoardSelector = new cOptionBoardSelector(ref q1Device);
                                // The second argument, 1, is passed the same way as the loop
                                // number to ucPid and the option board detail.
                                q1Device.PhysicalOptionBoard = new WpfLnsControlLibrary.OptionBoard.cOptionBoardDataModel(ref q1Device, 1);
                            }
                        }

						startupWindow.MovingOn(5, 7);
					}
					else if (startupWindow.howFar < 6) // display the IO values
					{
						// Builds widgetStates and all ribbon tabs and dock windows. Stage 7 then
						// needs widgetStates to place the windows.
						BuildTheWidgets();
						
						startupWindow.MovingOn(6, 7);
						startupWindow.txtDisplay.Text+= "\nUpdating Values";
					}
					else if (startupWindow.howFar < 7) // set the window positions
					{
						// Applies the saved dock positions to the windows that BuildTheWidgets
						// just added.
						widgetStates.SetDockPositions();
						q1Device.UpdateEvents("Setting the window positions");
						
						startupWindow.MovingOn(7, 7);
					}
					else
					{
						// ContentRendered disabled the window, so IsEnabled false marks the first
						// pass through stage 7. Enabling it here makes the next tick take the else
						// branch.
						if (!this.IsEnabled)
						{
							try
							{
                                // Each load has its own try so that a failing input selector does
                                // not stop the output selector from loading or the window from
                                // being enabled. Either selector may be null for types without
                                // I/O.
                                if (q1Device.PublicInputSelector != null)
								    q1Device.PublicInputSelector.LoadAssignments();
							}
							catch
							{
							}

							try
							{
                                if (q1Device.PublicOutputSelector != null)
								    q1Device.PublicOutputSelector.LoadAssignments();
							}
							catch
							{
							}


							try
							{
								this.IsEnabled = true;
								startupWindow.Close();
							}
							catch
							{
							}
						}
						else
						{
							try
							{
								try
								{
									// The startup window was already closed on the previous pass;
									// the inner try absorbs a second Close.
									startupWindow.Close();
								}
								catch
								{
								}

								// Drops the 100 ms BuildTheDevice timer and installs a 1500 ms
								// timer for UpdateEvents. This is the only normal exit from the
								// startup polling.
								eventTmr.Stop();
								eventTmr = null;

								eventTmr = new DispatcherTimer(DispatcherPriority.ApplicationIdle);
								eventTmr.Interval = TimeSpan.FromMilliseconds(1500);
								eventTmr.Tick += new EventHandler( (s,a) => UpdateEvents() );
								
								eventTmr.Start();

								// Live polling of device variables starts only after every widget
								// exists.
								q1Device.StartAllNvRead();

								sw.Stop();
								// Elapsed.Seconds is the seconds component, not the total. A
								// 75-second start logs "15".
								q1Device.UpdateEvents(sw.Elapsed.Seconds.ToString());

								// The three checks are queued on the dispatcher after this tick,
								// and each one runs its work on a BackgroundWorker. Network, SQL
								// and sensor probes therefore never block the tick.
								GuiMain.Dispatcher.InvokeAsync(new Action(CheckForNewerFirmware));
								GuiMain.Dispatcher.InvokeAsync(new Action(CheckForSql));

								GuiMain.Dispatcher.InvokeAsync(new Action(CheckForEnOcean));
							}
							catch
							{
							}

							// Returning skips the Start at the end of the method; the new timer is
							// already running.
							return;
						}
					}
				}
				else
				{
					// Hands the current load progress to the startup window for display while the
					// device data loads.
					startupWindow.MovingOn(q1Device.LnsStringCommon.ProgressAmount);
				}
			}
			catch (Exception e)
			{
				// On any stage failure the log gets the message, the window is enabled with
				// whatever was built and event polling replaces the startup timer.
				q1Device.UpdateEvents("Error on Loading: " + Environment.NewLine + e.Message);
			
				eventTmr.Stop();
				eventTmr = null;

				eventTmr = new DispatcherTimer(DispatcherPriority.ApplicationIdle);
				eventTmr.Interval = TimeSpan.FromMilliseconds(1500);
				eventTmr.Tick += new EventHandler( (s,a) => UpdateEvents() );
				eventTmr.Start();

				this.IsEnabled = true;
				startupWindow.Close();

				new CustomAlarmWindow("The device manager did not start correctly." + Environment.NewLine + e.Message).Show();
				return;
			}
			// Reached after every normal stage; the startup timer keeps ticking until stage 7
			// replaces it.
			eventTmr.Start();
		}

		/// <summary>
		/// Restores the window size, colours and ribbon state, then starts the startup sequence.
		/// When the device already has loaded data from an earlier rendering, the device is rebuilt
		/// from the same AppDevice so the stages run again from the start. The whole body is
		/// wrapped so any exception ends the setup silently.
		/// </summary>
		private void GuiMain_ContentRendered(object sender, EventArgs e)
		{
			try
			{
				cWindowSize.InitFormAndState(this);

				if (!sett.startAsDefault)
				{
					// ChangeColors sets q1Device.DockColor, so initializeApp must have run before
					// this point.
					ChangeColors(sett.ribbonColor, sett.dockColor, sett.customBaseColor);

					chkMinAppRibbon.IsChecked = AppRibbon.IsMinimized = sett.ribbonMinimized;
				}
				else
				{
					// Office2010Blue with a transparent base is the default theme, with the ribbon
					// not minimized.
					ChangeColors(eRibbonVisualStyle.Office2010Blue, eDockVisualStyle.Office2010Blue, Colors.Transparent);

					chkMinAppRibbon.IsChecked = AppRibbon.IsMinimized = false;
				}

				// Disabling the window blocks input during startup and also acts as the first-pass
				// flag for stage 7 in BuildTheDevice.
				this.IsEnabled = false;
				// The startup window is sized to this window and owned by it.
				startupWindow = new wStartupWindow(this.Width, this.Height);
				startupWindow.Owner = Window.GetWindow(this);

				// Stage 1 of 7 puts howFar below 2, so the first tick takes the device-making
				// branch.
				startupWindow.MovingOn(1, 7);
				startupWindow.Show();

				// Stops the old device's polling and drops its string helper before a new
				// cQ1Device is created from the same AppDevice.
				if (q1Device.LnsStringCommon != null)
				{
					q1Device.StopAllNvRead();
					ILcaAppDevice tmpDev = q1Device.AppDevice;
					q1Device.LnsStringCommon = null;
					q1Device = new cQ1Device(tmpDev);
				}

				eventTmr.Stop();
				eventTmr = null;

				eventTmr = new DispatcherTimer(DispatcherPriority.ApplicationIdle);
				// 100 ms ticks, run at idle priority, drive BuildTheDevice until its last stage.
				eventTmr.Interval = TimeSpan.FromMilliseconds(100);
				eventTmr.Tick += new EventHandler((s,a) => BuildTheDevice());
				eventTmr.Start();

				sw.Start();
			}
			catch
			{
			}

		}

		/// <summary>
		/// Fills the ribbon and the dock for the current program type. Each ribbon tab is inserted
		/// at index 0, so the last one added appears first: Configuration, Option Board Inputs,
		/// Universal Inputs, Analog Outputs, Digital Outputs, then Spare PID Loop(s), all ahead of
		/// the tabs defined in XAML.
		/// </summary>
		private void BuildTheWidgets()
		{
			// widgetStates is created first because the PID and configuration code below asks it
			// which windows to show.
			widgetStates = new cWidgetStates(this);

			DockWindow apps = null;

			// The program type chooses the interactive document window types. A null list adds
			// none of them.
			List<Type> ioTypes = ConfigGroupDockWindows.ConfigInteractiveTypes(q1Device);

			if (ioTypes != null)
			{
				foreach (Type tt in ioTypes)
				{
					try
					{
						// enables listing of our I/O blocks without having to list them in each
						// device. They are listed in the XML document in the following format
						// "WpfControlLibrary.I_O_Controls.ucFcuUniversalInput"
						apps	= (ConfigGroupDockWindows.CreateDocumentInstance(tt));

						// Every created window is recorded on the device, whether or not it is
						// inserted into the group below.
						q1Device.ucInteractiveWindowArray.Add(apps);

						// Only a window that is not already in the monitoring group gets inserted.
						// Inserting at 0 puts later types ahead of earlier ones.
						int newIndex = dwgMonitoring.Items.IndexOf(apps);

						if (newIndex < 0)
						{
							dwgMonitoring.Items.Insert(0, apps);

							// The registers window is initialised with false, kept in dwRegs and
							// collapsed. It is shown later only through the else branch at the end
							// of this method or the unhide button.
							if (tt == typeof(WpfLnsControlLibrary.Registers.ucRegs))
							{
								((apps.Content as ucRegs)).initialize(ref q1Device, false);
								dwRegs = apps;
                                apps.Visibility = System.Windows.Visibility.Collapsed;
							}
						}
						else
						{
							object dynamicUC = Activator.CreateInstance((dwgMonitoring.Items[newIndex] as DockWindow).Content.GetType());
						}
					}
					catch (Exception wtf)
					{
						// A type that fails to build is logged and skipped, and the loop goes on
						// to the next type.
						q1Device.UpdateEvents(wtf.Message);
					}
				}
			}

            // Inserted last at index 0, so the monitoring app becomes the first tab of the
            // monitoring group.
            apps = cMonitoringCreater.MakeMonitoringApp(q1Device);
            if (apps != null)
            {
                dwgMonitoring.Items.Insert(0, apps);
                q1Device.ucInteractiveWindowArray.Add(apps);
            }

			// Collects only the spare PID windows that widgetStates says to show. It is added to
			// the dock only if non-empty.
			DockWindowGroup dwg = new DockWindowGroup() { Name = "IoGroup" };

			// 1 for fan coil, heat pump and roof top, 5 for PID controller, net stat and OEM, and
			// 0 for every other type, in which case no PID tab is made.
			int spareLoops = 0;

			if (q1Device.WhatProgramType == FB_NAMES.FAN_COIL || q1Device.WhatProgramType == FB_NAMES.HEAT_PUMP || q1Device.WhatProgramType == FB_NAMES.ROOF_TOP)
			{
				spareLoops = 1;
			}
			else if (q1Device.WhatProgramType == FB_NAMES.PID_CONTROLLER || q1Device.WhatProgramType == FB_NAMES.NET_STAT || q1Device.WhatProgramType == FB_NAMES.OEM)
			{
				spareLoops = 5;
			}

			if (spareLoops > 0)
			{
				RibbonTab tab = new RibbonTab() { Name = "ribTabPid", Header = "Spare PID Loop(s)" };

				RibbonBarPanel pnlTab = new RibbonBarPanel() { Name = "ribTabBarPid", Height = 70 };

				// With 5 loops, the windows are dwPID0 to dwPID4, headed PID1 to PID5, each ucPid
				// is given loop 1 to 5, and the ribbon bars are named PID0 to PID4.
				for (int x = 0; x < spareLoops; x++)
				{
					// Add PID Loop Ouput
					apps = guiItemMaker.CreateIODockWindow("PID" + (x + 1).ToString(), "dwPID" + x.ToString());
					apps.TabToolTip = "Spare PID " + (x + 1).ToString() + " Control App";
					ucPid ucPidLoop = new ucPid();
					apps.Content = ucPidLoop;

					// Only windows marked shown are initialised and docked now. A hidden loop is
					// built fresh by ShowButtonClicked when its ribbon bar is clicked.
					if (widgetStates.Show(apps.Name))
					{
						ucPidLoop.Initialize(ref this.q1Device, x + 1, true);
						// horizontal wide pid view app
						dwg.Items.Add(apps);
					}

					// The ribbon bar is added for every loop, shown or not. Its digits give
					// ShowButtonClicked the zero-based loop index.
					RibbonBar rb = guiItemMaker.CreateRibbonBarComponate("PID" + x.ToString(), "Spare PID " + (x + 1).ToString(), ShowButtonClicked);
					pnlTab.Children.Add(rb);
				}

				tab.Content = pnlTab;

				AppRibbon.Items.Insert(0, tab);
			}


			#region active digital outputs
			// ActiveDos has one flag per digital output slot. A tab is created when the array is
			// non-empty even if no flag is set, and then it holds no bars.
			if (q1Device.ActiveDos.Length > 0)
			{
				// Add tab
				RibbonTab tab = new RibbonTab() { Name = "ribTabDo", Header = "Digital Outputs" };

				RibbonBarPanel pnlTab = new RibbonBarPanel() { Name = "ribTabBarDo", Height = 70 };

				for (int x = 0; x < q1Device.ActiveDos.Length; x++)
				{
					if (q1Device.ActiveDos[x])
					{
						// Add do
						RibbonBar rb = guiItemMaker.CreateRibbonBarComponate("DO" + x.ToString(), "Digital Out " + (x + 1).ToString(), ShowButtonClicked);
						pnlTab.Children.Add(rb);
					}
				}
				tab.Content = pnlTab;

				AppRibbon.Items.Insert(0, tab);
			}
			#endregion

			#region active analog outputs
			// Same pattern as the digital outputs: bars AO0, AO1 and so on for the active analog
			// output slots only.
			if (q1Device.ActiveAos.Length > 0)
			{
				// Add tab
				RibbonTab tab = new RibbonTab() { Name = "ribTabAo", Header = "Analog Outputs" };

				RibbonBarPanel pnlTab = new RibbonBarPanel() { Name = "ribTabBarAo", Height = 70 };

				for (int x = 0; x < q1Device.ActiveAos.Length; x++)
				{
					if (q1Device.ActiveAos[x])
					{
						// Add ao
						RibbonBar rb = guiItemMaker.CreateRibbonBarComponate("AO" + x.ToString(), "Analog Out " + (x + 1).ToString(), ShowButtonClicked);
						pnlTab.Children.Add(rb);
					}
				}
				tab.Content = pnlTab;

				AppRibbon.Items.Insert(0, tab);
			}
			#endregion

			#region active inputs
			// Same pattern for universal inputs, with bars UI0, UI1 and so on. ShowButtonClicked
			// routes these to the input selector.
			if (q1Device.ActiveUis.Length > 0)
			{
				// Add tab
				RibbonTab tab = new RibbonTab() { Name = "ribTabInputs", Header = "Universal Inputs" };

				RibbonBarPanel pnlTab = new RibbonBarPanel() { Name = "ribTabBarInputs", Height = 70 };

				for (int x = 0; x < q1Device.ActiveUis.Length; x++)
				{
					if (q1Device.ActiveUis[x])
					{
						// Add input
						RibbonBar rb = guiItemMaker.CreateRibbonBarComponate("UI" + x.ToString(), "Input " + (x + 1).ToString(), ShowButtonClicked);
						pnlTab.Children.Add(rb);
					}
				}
				tab.Content = pnlTab;

				AppRibbon.Items.Insert(0, tab);
			}
			#endregion

			// The option board tab needs at least one universal input, a program type outside the
			// five listed and HasOptionBoard.
			if (q1Device.ActiveUis.Length > 0
                && q1Device.WhatProgramType != FB_NAMES.MULTI_ZONE_Q2
                && q1Device.WhatProgramType != FB_NAMES.IRRIGATION
                && q1Device.WhatProgramType != FB_NAMES.ROTATION
                && q1Device.WhatProgramType != FB_NAMES.AIR_COMP
                && q1Device.WhatProgramType != FB_NAMES.AIR_COMP_BRANCH)   //only display option board inputs for apps with option board, accept q2 and vfd, which shares universal inputs with option board
			{
                if (q1Device.WhatProgramType.HasOptionBoard)
                {
                    // Add tab
                    RibbonTab tab = new RibbonTab() { Name = "ribTabOptionB", Header = "Option Board Inputs" };

                    RibbonBarPanel pnlTab = new RibbonBarPanel() { Name = "ribTabOptionB", Height = 70 };

                    // The bar name OB0 gives inst 0, and ShowButtonClicked builds the option board
                    // detail with inst + 1, that is 1.
                    RibbonBar rb = guiItemMaker.CreateRibbonBarComponate("OB0", "Option Board", ShowButtonClicked);
                    pnlTab.Children.Add(rb);

                    tab.Content = pnlTab;

                    AppRibbon.Items.Insert(0, tab);
                }
			}

            // The spare PID group gets its own split panel only when at least one PID window was
            // marked shown.
            if (dwg.Items.Count > 0)
            {
                SplitPanel pnlWatches = new SplitPanel();
                pnlWatches.Children.Add(dwg);
                AppDock.SplitPanels.Add(pnlWatches);
            }

            // Types outside this list get the Configuration tab. Of the listed types, OEM,
            // NET_STAT, PID_CONTROLLER and XLV3 instead get the registers window made visible in
            // the else branch.
            if (q1Device.WhatProgramType != FB_NAMES.OEM && 
                q1Device.WhatProgramType != FB_NAMES.NET_STAT && 
                q1Device.WhatProgramType != FB_NAMES.PID_CONTROLLER &&
                q1Device.WhatProgramType != FB_NAMES.NBIS_8_8 &&
                q1Device.WhatProgramType != FB_NAMES.NBIS_EO_GATEWAY &&
                q1Device.WhatProgramType != FB_NAMES.NBIS_LIGHT_CONTROLLER &&
                q1Device.WhatProgramType != FB_NAMES.ELLALIX_LIGHT_CONTROLLER &&
                q1Device.WhatProgramType != FB_NAMES.NBIS_LIGHT_CONTROLLER_HVAC &&
                q1Device.WhatProgramType != FB_NAMES.NBIS_LIGHT_CONTROLLER_DIM &&
                q1Device.WhatProgramType != FB_NAMES.XLV3)
			{
				RibbonTab tab = new RibbonTab() { Name = "ribTabConfig", Header = "Configuration" };
				
				RibbonBarPanel pnlTab = new RibbonBarPanel() { Name = "ribTabBarConfig", Height = 70 };

				SplitPanel leftPanel = new SplitPanel() { Name = "spLeft" };
				DockWindowGroup dwConfigs = new DockWindowGroup() { Name = "ConfigGroup" };

				RibbonBar b = null;

				// Each entry is either a Type, which gives one window, or an array of Types, where
				// element x is created with index x, so one entry can produce several numbered
				// windows.
				List<object> tempList = ConfigGroupDockWindows.ConfigGroupTypes(q1Device);

				if (tempList != null)
				{
                    foreach (object o in tempList.ToList())
					{
						try
						{
							apps = null;
							
							if (o is Array)
							{
								for (int x = 0; x < (o as Array).Length; x++)
								{
									var temp = (o as Array).GetValue(x) as Type;
									apps = ConfigGroupDockWindows.CreateInstance(temp, x);
									q1Device.ucConfigArray.Add(apps);

									// Every instance goes into ucConfigArray and gets a ribbon
									// bar. Only those for which ShowWindow returns true are docked
									// now.
									if (ConfigGroupDockWindows.ShowWindow(apps, widgetStates))
									{
										dwConfigs.Items.Add(apps);
									}

									// This overload also receives the window's Type, unlike the
									// I/O bars above.
									b = guiItemMaker.CreateRibbonBarComponate(apps.Name, apps.Header.ToString(), ShowButtonClicked, temp);
									pnlTab.Children.Add(b);
								}
							}
							else if (o is Type)
							{
								var temp = o as Type;
								apps = ConfigGroupDockWindows.CreateInstance(temp);
								q1Device.ucConfigArray.Add(apps);

								if (ConfigGroupDockWindows.ShowWindow(apps, widgetStates))
								{
									dwConfigs.Items.Add(apps);
								}

								b = guiItemMaker.CreateRibbonBarComponate(apps.Name, apps.Header.ToString(), ShowButtonClicked, temp);
								pnlTab.Children.Add(b);
							}
						}
						catch
						{
						}
					}
				}

				// The configuration group is docked on the left only when at least one
				// configuration window is shown.
				if (dwConfigs.Items.Count > 0)
				{
					leftPanel.Children.Add(dwConfigs);
					DockSite.SetDock(leftPanel, System.Windows.Controls.Dock.Left);
					DockSite.SetDockSize(leftPanel, 0);
					AppDock.SplitPanels.Add(leftPanel);
				}

				tab.Content = pnlTab;

				AppRibbon.Items.Insert(0, tab);
			}
            else
            {
                // This branch needs dwRegs from the ucRegs type above; for OEM, NET_STAT,
                // PID_CONTROLLER and XLV3 it makes the registers window visible.
                if(q1Device.WhatProgramType != FB_NAMES.NBIS_8_8 &&
                    q1Device.WhatProgramType != FB_NAMES.NBIS_EO_GATEWAY &&
                    q1Device.WhatProgramType != FB_NAMES.NBIS_LIGHT_CONTROLLER &&
                    q1Device.WhatProgramType != FB_NAMES.ELLALIX_LIGHT_CONTROLLER &&
                    q1Device.WhatProgramType != FB_NAMES.ELLALIX_EO_GATEWAY &&
                    q1Device.WhatProgramType != FB_NAMES.NBIS_LIGHT_CONTROLLER_HVAC &&
                    q1Device.WhatProgramType != FB_NAMES.NBIS_LIGHT_CONTROLLER_DIM &&
                    q1Device.WhatProgramType != FB_NAMES.P1)
                dwRegs.Visibility = System.Windows.Visibility.Visible;
            }
		}

		#endregion

		/// <summary>
		/// Ran whenever the reference has a new event
		/// </summary>
		/// <remarks></remarks>
		private void UpdateEvents()
		{
			// Runs on each 1500 ms tick after startup. The first dock window named dwEvents gets
			// the queued event texts, and then the device queue is cleared. When no such window
			// exists, events stay queued for later ticks.
			try
			{
				foreach (var c in AppDock.GetDockWindows().ToList())
				{
					if (c.Name == "dwEvents")
					{
						// We have a window that contains a reference to the event window.  Lets use it.
						var reference = c.Content as TextBox;
						foreach (var Item in q1Device.Events)
						{
							// Each text is prepended, so a batch A then B leaves B above A, and
							// the newest text sits on top.
							reference.Text = Item.EventText + Environment.NewLine + reference.Text;

							if (Item.AlarmUser)
                            {
                                new CustomAlarmWindow(Item.EventText);
                            }
						}

						// Clearing only after the whole batch is written keeps the queue intact if
						// writing fails, because the exception skips the Clear.
						q1Device.Events.Clear();
						return;
					}
				}
			}
			catch 
            {
            }
		}

		
		/// <summary>
		/// Asks the device on a worker thread whether wireless sensors are connected. Any exception
		/// counts as false, so the completion cast always has a bool.
		/// </summary>
		private void CheckForEnOcean()
		{
			BackgroundWorker bw = new BackgroundWorker();
			bw.DoWork += (bws, bwe) =>
			{
				try
				{
					bwe.Result = q1Device.IsEnOceanConnected();
				}
				catch
				{
					bwe.Result = false;
				}
			};

			bw.RunWorkerCompleted += (bws, bwe) =>
			{
				if ((bool)bwe.Result)
				{
					// Setting Height to NaN gives the banner automatic height, which makes the
					// text appear.
					topBanner.Content = q1Device.Name + " has wireless sensors conneted";
					topBanner.Height = Double.NaN;
				}
			};

			bw.RunWorkerAsync();
		}

		/// <summary>
		/// On a worker thread, pings the vendor host, reads the first item title of its firmware
		/// feed as an integer and compares it with the highest version found in local .apb file
		/// names. Any failure along the way yields false.
		/// </summary>
		private void CheckForNewerFirmware()
		{
			BackgroundWorker bw = new BackgroundWorker();
			bw.DoWork += (bws, bwe) =>
			{
				try
				{
					PingReply reply = new Ping().Send("vendor-portal.example");
					
					if (reply.Status == IPStatus.Success)
					{
						XDocument doc = XDocument.Load("http://www.vendor-portal.example/support/Portals/0/agDocs/KB0025-EN/firmwareRss.xml");

						if (doc != null)
						{
							// Takes the title of the first item element as the online version
							// number.
							Int32 onlineVersion = Convert.ToInt32(doc.Root.Descendants("item").First().Element("title").Value);
							Int32 localVersion = 0;

							// Scans the local import folder for firmware files; entries that are
							// not files are ignored.
							DirectoryInfo di = new DirectoryInfo("C:\\LonWorks\\import\\DeviceVendor");

							foreach (FileSystemInfo file in di.GetFileSystemInfos())
							{
								if (file is FileInfo)
								{
									FileInfo fi = (FileInfo)file;

									String fileName = fi.Name.ToLower();

									try
									{
										if (fi.Extension.ToLower() == ".apb")
										{
											// The version is the text between the last "_v" and
											// the last dot. For ctrl_v124.apb, "_v" sits at 4 and
											// the dot at 9, so Substring(6, 3) gives "124".
											String versionString = fileName.Substring(fileName.LastIndexOf("_v") + 2, fileName.LastIndexOf(".") - fileName.LastIndexOf("_v") - 2);
											if (Convert.ToInt32(versionString) > localVersion)
												localVersion = Convert.ToInt32(versionString);
										}
									}
									catch
									{
										// A name that does not parse is skipped. This false is
										// overwritten by the comparison once the loop finishes.
										bwe.Result = false;
									}
								}
							}
							
							// Only a strictly higher online number reveals the update link. Equal
							// versions give false.
							bwe.Result = (onlineVersion > localVersion);
						}
					}
					else
					{
						bwe.Result = false;
					}
				}
				catch
				{
					bwe.Result = false;
				}
			};

			bw.RunWorkerCompleted += (bws, bwe) =>
			{
				if ((bool)bwe.Result)
				{
					fimwareUpdateText.Visibility = System.Windows.Visibility.Visible;
				}
				else
				{
					// The same text is logged whether the server was unreachable or the local
					// firmware is current.
					q1Device.UpdateEvents("No server");
				}
			};

			bw.RunWorkerAsync();
		}

		/// <summary>
		/// Tests on a worker thread whether the configured database accepts a connection, and shows
		/// the Save-to-SQL button only when it does.
		/// </summary>
		private void CheckForSql()
		{
            BackgroundWorker bw = new BackgroundWorker();
			bw.DoWork += (bws, bwe) =>
			{
				try
				{
					using (SqlConnection sqlConn = new SqlConnection())
					{
						// The appended two-second timeout makes a failed probe end quickly.
						sqlConn.ConnectionString = sett.DradaDorDbConn + ";Connection Timeout=2";
						sqlConn.Open();

						bwe.Result = true;
					}
				}
				catch
				{
					bwe.Result = false;
				}
			};

			bw.RunWorkerCompleted += (bws, bwe) =>
			{
				if ((bool)bwe.Result)
				{
					btnSaveToSql.Visibility = System.Windows.Visibility.Visible;
				}
				else
				{
					q1Device.UpdateEvents("No SQL");
				}
			};

			bw.RunWorkerAsync();
		}


		#region colors
		/// <summary>
		/// Commands are always executable. Only the Silver and Blue buttons get their checked state
		/// refreshed, and only when the button supplies an IButtonCommandParameter.
		/// </summary>
		private void CanExecuteChangeRibbonColor(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = true;

			IButtonCommandParameter param = e.Parameter as IButtonCommandParameter;

			if (param == null)
			{
				return;
			}

			if (e.Command == MyCommands.Office2010SilverTheme)
			{
				// Silver counts as checked only when the ribbon is Silver and no custom tint is
				// active, so the Orange theme, which also uses Silver, leaves it unchecked.
				param.IsChecked = (!m_CustomColor && AppRibbon.VisualStyle == eRibbonVisualStyle.Office2010Silver);
				param.ValueChanged = true;
			}
			else if (e.Command == MyCommands.Office2010BlueTheme)
			{
				param.IsChecked = (!m_CustomColor && AppRibbon.VisualStyle == eRibbonVisualStyle.Office2010Blue);
				param.ValueChanged = true;
			}
		}

		private void ChangeRibbonColor(object sender, ExecutedRoutedEventArgs e)
		{
			// The three Office presets pass a transparent base. Every coloured theme uses the
			// Silver style with a tint as its base colour.
			if (e.Command == MyCommands.Office2010SilverTheme)
			{
				ChangeColors(eRibbonVisualStyle.Office2010Silver, eDockVisualStyle.Office2010Silver, Colors.Transparent);
			}
			else if (e.Command == MyCommands.Office2010BlueTheme)
			{
				ChangeColors(eRibbonVisualStyle.Office2010Blue, eDockVisualStyle.Office2010Blue, Colors.Transparent);
			}
			else if (e.Command == MyCommands.Office2010BlackTheme)
			{
				ChangeColors(eRibbonVisualStyle.Office2010Black, eDockVisualStyle.Office2010Black, Colors.Transparent);
			}
			else if (e.Command == MyCommands.OrangeTheme)
			{
				ChangeColors(eRibbonVisualStyle.Office2010Silver, eDockVisualStyle.Office2010Silver, Color.FromArgb(255, 0xFF, 0x80, 0x00));
			}
			else if (e.Command == MyCommands.MagentaTheme)
			{
				ChangeColors(eRibbonVisualStyle.Office2010Silver, eDockVisualStyle.Office2010Silver, Color.FromArgb(255, 0xD7, 0x17, 0xCC));
			}
			else if (e.Command == MyCommands.GreenTheme)
			{
				ChangeColors(eRibbonVisualStyle.Office2010Silver, eDockVisualStyle.Office2010Silver, Color.FromArgb(255, 0x00, 0x95, 0x04));
			}
			else if (e.Command == MyCommands.DarkBlueTheme)
			{
				ChangeColors(eRibbonVisualStyle.Office2010Silver, eDockVisualStyle.Office2010Silver, Colors.SteelBlue);
			}
			else if (e.Command == MyCommands.RedTheme)
			{
				ChangeColors(eRibbonVisualStyle.Office2010Silver, eDockVisualStyle.Office2010Silver, Colors.DarkRed);
			}
			else if (e.Command == MyCommands.WhiteTheme)
			{
				ChangeColors(eRibbonVisualStyle.Office2010Silver, eDockVisualStyle.Office2010Silver, Colors.White);
			}
			else if (e.Command == MyCommands.YellowTheme)
			{
				ChangeColors(eRibbonVisualStyle.Office2010Silver, eDockVisualStyle.Office2010Silver, CUSTOM_COLOR.SunShineYellow.BaseValue);
			}
			else if (e.Command == MyCommands.CobaltTheme)
			{
				ChangeColors(eRibbonVisualStyle.Office2010Silver, eDockVisualStyle.Office2010Silver, CUSTOM_COLOR.BlueGrey.BaseValue);
			}
		}

		/// <summary>
		/// Applies a ribbon and dock style, tinted when the base colour is not transparent, records
		/// the choice for Dispose and derives q1Device.DockColor. For example, the Orange theme
		/// gives Silver, a custom tint, and a DockColor equal to the orange base. With no WPF
		/// Application, only DockColor is set, to LightBlue, and the stored fields keep their old
		/// values.
		/// </summary>
		private void ChangeColors(eRibbonVisualStyle ribbonColor, eDockVisualStyle dockColor, Color customBaseColor)
		{
			if (Application.Current != null)
			{
				AppRibbon.VisualStyle = ribbonColor;
				AppDock.VisualStyle = dockColor;

				m_CustomColor = (customBaseColor != Colors.Transparent);

				if (m_CustomColor)
				{
					AppRibbon.ChangeColorScheme(ribbonColor, customBaseColor);
					AppDock.ChangeColorScheme(dockColor, customBaseColor);
				}
				else
				{
					AppRibbon.ChangeColorScheme(ribbonColor);
					AppDock.ChangeColorScheme(dockColor);
				}

				baseColor		 = customBaseColor;
				ribbonStyleColor = ribbonColor;
				dockStyleColor	 = dockColor;

				// Untinted styles map to Black, LightBlue or DarkGray. A white base also maps to
				// DarkGray, and any other tint is used as it is.
				if (this.baseColor == Colors.Transparent)
				{
					if (dockColor == eDockVisualStyle.Office2010Black)
					{
						q1Device.DockColor = Colors.Black;
					}
					else if (dockColor == eDockVisualStyle.Office2010Blue)
					{
						q1Device.DockColor = Colors.LightBlue;
					}
					else
					{
						q1Device.DockColor = Colors.DarkGray;
					}
				}
				else if (this.baseColor == Colors.White)
				{
					q1Device.DockColor = Colors.DarkGray;
				}
				else
				{
					q1Device.DockColor = baseColor;
				}
			}
			else
			{
				q1Device.DockColor = Colors.LightBlue;
			}
		}
		#endregion
		
		// Returns the rectangle used for floating windows.
		public System.Windows.Rect GetFloatWindowSize()
		{
			// Offsets 25 units from the window's corner, with 40% of its width and 80% of its
			// height. A 1000 by 800 window at (100, 50) gives a rectangle at (125, 75) sized 400
			// by 640.
			return new System.Windows.Rect(this.Left + 25, this.Top + 25, this.Width * 0.4, this.Height * 0.8);
		}
		
		/// <summary>
		/// Shows an input detail widget when opened
		/// </summary>
		public void OpenIODetail(IO_TYPE type, int indx)
		{
			// Finds the first dock window whose content is exactly the matching selector type,
			// opens the one-based detail row on it, then selects that selector's tab within its
			// group. Any failure is ignored.
			try
			{
                if (type == IO_TYPE.INPUT)
                {
                    // show input detail
                    foreach (DockWindow Item in AppDock.GetDockWindows())
                    {
                        // GetType equality matches the exact type only, so a subclass of the
                        // selector would not be found.
                        if (Item.Content.GetType() == typeof(ucInputSelector))
                        {
                            try
                            {
                                (Item.Content as ucInputSelector).btnDetails_Click(indx + 1);
                            }
                            catch
                            {
                            }

                            // Show the tab
                            for (int i = 0; i < Item.ParentGroup.Items.Count; i++)
                            {
                                // The index loop finds the selector's position in its parent
                                // group, because SelectedIndex is what brings the tab to the
                                // front.
                                if ((Item.ParentGroup.Items[i] as DockWindow).Content.GetType() == typeof(ucInputSelector))
                                {
                                    Item.ParentGroup.SelectedIndex = i;
                                    break;
                                }
                            }

                            break;
                        }
                    }
                }
                else if (type == IO_TYPE.DIGITAL_OUT)
                {
                    // show output detail
                    foreach (DockWindow Item in AppDock.GetDockWindows())
                    {
                        if (Item.Content.GetType() == typeof(ucOutputSelector))
                        {
                            try
                            {
                                (Item.Content as ucOutputSelector).btnDetails_Click(indx + 1);
                            }
                            catch
                            {
                            }

                            // Show the tab
                            for (int i = 0; i < Item.ParentGroup.Items.Count; i++)
                            {
                                if ((Item.ParentGroup.Items[i] as DockWindow).Content.GetType() == typeof(ucOutputSelector))
                                {
                                    Item.ParentGroup.SelectedIndex = i;
                                    break;
                                }
                            }

                            break;
                        }
                    }
                }
                else if (type == IO_TYPE.ANALOG_OUT)
                {
                    // show output detail
                    foreach (DockWindow Item in AppDock.GetDockWindows())
                    {
                        // For example, with eight digital output slots, analog index 0 opens
                        // detail row 9.
                        if (Item.Content.GetType() == typeof(ucOutputSelector))
                        {
                            // analog rows follow all the digital slots, active or not, as the selector places them
                            try
                            {
                                (Item.Content as ucOutputSelector).btnDetails_Click(indx + 1 + q1Device.ActiveDos.Length);
                            }
                            catch
                            {
                            }

                            // Show the tab
                            for (int i = 0; i < Item.ParentGroup.Items.Count; i++)
                            {
                                if ((Item.ParentGroup.Items[i] as DockWindow).Content.GetType() == typeof(ucOutputSelector))
                                {
                                    Item.ParentGroup.SelectedIndex = i;
                                    break;
                                }
                            }

                            break;
                        }
                    }
                }
			}
			catch 
            {
            }
		}

		/// <summary>
		/// Shows the I/O widget
		/// </summary>
		public void ShowButtonClicked(object sender, RoutedEventArgs e)
		{
			// The name of the clicked DockWindow or ButtonDropDown supplies both the routing tag
			// and inst, its digits as a number. Other sender types leave the tag empty, and
			// nothing happens.
			string tag = String.Empty;
			int inst = 0;

			if (sender.GetType() == typeof(DockWindow))
			{
				//Show the tab that has a document of the type we want
				try
				{
					// Removing every non-digit turns "DO2" into 2 and "dwPID3" into 3. A name
					// without digits makes the conversion throw, which leaves inst at 0 here.
					inst = Convert.ToInt32(Regex.Replace((sender as DockWindow).Name, @"[\D]", ""));
				}
				catch
				{ 
				}
				tag			= (sender as DockWindow).Name;
			}
			else if (sender.GetType() == typeof(ButtonDropDown))
			{
				//Open the I/O Detail window for the specs
				try
				{
					try
					{
                        // For a drop-down button, a name without digits gives inst -1.
                        inst = Convert.ToInt32(Regex.Replace((sender as ButtonDropDown).Name, @"[\D]", ""));
					}
					catch
					{
						inst = -1;
					}

					tag = (sender as ButtonDropDown).Name;

					// A button carrying a Type as DataContext is opened or floated through
					// ConfigGroupDockWindows and the method returns. If that fails, routing falls
					// through to the name tests.
					if ((sender as ButtonDropDown).DataContext != null)
					{
						try
						{
							ConfigGroupDockWindows.OpenOrFloatDockWindow((sender as ButtonDropDown).DataContext as Type, AppDock, inst);
							return;
						}
						catch
						{
						}
					}
				}
				catch
				{
					inst = 0;
				}
			}

			// The tests are case-sensitive substring checks made in order UI, OB, DO, AO, PID, and
			// the first match wins.
			if (tag.Contains("UI"))
			{
				OpenIODetail(IO_TYPE.INPUT, inst);
			}
			else if (tag.Contains("OB"))
			{
				ObIsShown = !ObIsShown;

				if (ObIsShown == false)
				{
					DockWindow apps = guiItemMaker.CreateIODockWindow("Option Board", "dwOB0");
					ucOptionBoard detail = new ucOptionBoard();
					// The option board index is inst + 1, so bar OB0 gives board 1.
					detail.Initialize(ref this.q1Device, inst + 1, true, false);
					apps.Content = detail;

					apps.FloatingRect = this.GetFloatWindowSize();
					AppDock.FloatWindow(apps);
				}
			}
			else if (tag.Contains("DO"))
			{
				OpenIODetail(IO_TYPE.DIGITAL_OUT, inst);
			}
			else if (tag.Contains("AO"))
			{
				OpenIODetail(IO_TYPE.ANALOG_OUT, inst);
			}
			else if (tag.Contains("PID"))
			{
				// A new floating PID window is made only when widgetStates says it is not shown.
				// Bar "PID2" gives inst 2, window dwPID2, header PID3 and loop 3.
				if (!widgetStates.Show(tag))
				{
					// Add PidLoop Ouput
					DockWindow apps = guiItemMaker.CreateIODockWindow("PID" + (inst + 1).ToString(), "dwPID" + inst.ToString());
					apps.TabToolTip = "Spare PID " + (inst + 1).ToString() + " Control App";
					ucPid ucPidLoop = new ucPid();
					ucPidLoop.Initialize(ref this.q1Device, inst + 1, true);
					apps.Content = ucPidLoop;

					apps.FloatingRect = this.GetFloatWindowSize();
					AppDock.FloatWindow(apps);
				}
			}
		}

		/// <summary>
		/// Runs when the window is closing
		/// </summary>
		private void GuiMain_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// For the EnOcean gateway type, a fixed value is written to nviEoPckRead before
			// shutdown.
			if (q1Device.WhatProgramType == FB_NAMES.NBIS_EO_GATEWAY)
				q1Device.SetVariableValue("nviEoPckRead", "0.0 0");

			// Dispose saves layout and stops polling and the timer.
			Dispose();
		}

        public static bool MachineIsXP()
        {
            // True for the NT platform with a major version of 5 or lower. Version 5.1 gives true
            // and 6.1 gives false.
            if ((Environment.OSVersion.Platform == PlatformID.Win32NT) && (Environment.OSVersion.Version.Major <=5)) 
                return true;

            return false;
        }

		#region special advanced options for unlocking ioplate and installer only command
		private void chkMinAppRibbon_Click(object sender, RoutedEventArgs e)
		{
			// Toggles the ribbon, stores the new state and saves it at once. ContentRendered
			// restores it on the next start unless defaults are requested.
			sett.ribbonMinimized = AppRibbon.IsMinimized = !AppRibbon.IsMinimized;
			sett.Save();
		}

		private void btn_disableIOP_Click(object sender, RoutedEventArgs e)
		{
			// Each advanced handler writes only after a Yes in the confirmation box.
			if (System.Windows.MessageBox.Show("This is advanced stuff, are you sure you want to do it?", "Advanced Operation", System.Windows.MessageBoxButton.YesNo) == System.Windows.MessageBoxResult.Yes)
			{
				// for qXls has separate lcteck than qX and qXd
				cmnLns.SetRegSeries(ref q1Device.AppDevice, 399, 1, -32698); // this one unlocks the QXls and QX
				cmnLns.SetRegSeries(ref q1Device.AppDevice, 399, 1, -32690); // this one unlocks the Q1d it doesnt hurt it to unlock all 3
			}
		}

		private void btn_enableIOP_Click(object sender, RoutedEventArgs e)
		{
			if (System.Windows.MessageBox.Show("This is advanced stuff, are you sure you want to do it?", "Advanced Operation", System.Windows.MessageBoxButton.YesNo) == System.Windows.MessageBoxResult.Yes)
			{
				// Writes the same register with a single value, as the other advanced buttons do.
				cmnLns.SetRegSeries(ref q1Device.AppDevice, 399, 1, -32697);
			}
		}

		private void btn_stopMain_Click(object sender, RoutedEventArgs e)
		{
			if (System.Windows.MessageBox.Show("This is advanced stuff, are you sure you want to do it?", "Advanced Operation", System.Windows.MessageBoxButton.YesNo) == System.Windows.MessageBoxResult.Yes)
			{
				// Same register write, with the value for this command.
				cmnLns.SetRegSeries(ref q1Device.AppDevice, 399, 1, -32689);
			}
		}

		private void btn_startMain_Click(object sender, RoutedEventArgs e)
		{
			if (System.Windows.MessageBox.Show("This is advanced stuff, are you sure you want to do it?", "Advanced Operation", System.Windows.MessageBoxButton.YesNo) == System.Windows.MessageBoxResult.Yes)
			{
				// Same register write, with the value for this command.
				cmnLns.SetRegSeries(ref q1Device.AppDevice, 399, 1, -32688);
			}
		}
		#endregion

		#region this section has the about button, where users can see the device identification by platforms
		private void btn_About_Click(object sender, RoutedEventArgs e)
		{
            // The four NBIS EnOcean-related types get the EnOcean about window and all other types
            // get the standard one, shown modally and owned by this window.
            if (q1Device.WhatProgramType != FB_NAMES.NBIS_EO_GATEWAY &&
                q1Device.WhatProgramType != FB_NAMES.NBIS_LIGHT_CONTROLLER &&
                q1Device.WhatProgramType != FB_NAMES.NBIS_LIGHT_CONTROLLER_DIM &&
                q1Device.WhatProgramType != FB_NAMES.NBIS_LIGHT_CONTROLLER_HVAC)
			{
				wAboutWindow wAbout = new wAboutWindow();
				wAbout.Owner = this;
				wAbout.ShowDialog();
			}
			else
			{
				wAboutWindowEnOcean wAbout = new wAboutWindowEnOcean();
				wAbout.Owner = this;
				wAbout.ShowDialog();
			}
		}
		#endregion

		#region this section has the code that opens the registers when in integration
		private void bntUnhideRegs_Click(object sender, RoutedEventArgs e)
        {
            // Toggles the registers window between collapsed and visible. It needs dwRegs, which
            // is set only when a ucRegs window was created.
            if (dwRegs.Visibility == System.Windows.Visibility.Collapsed)
            {
                dwRegs.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                dwRegs.Visibility = System.Windows.Visibility.Collapsed;
            }
		}
		#endregion

		#region special advanced options for unlocking ioplate and installer only command

		private void osk_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				// Starts the Windows touch keyboard from its shared install folder. A failure to
				// start it is ignored.
				var files = new string[] {Path.Combine(@"C:\Program Files\Common Files\Microsoft Shared\ink", "TabTip.exe")};
		
				foreach (var file in files)
				{
					try
					{
						ProcessStartInfo info = new ProcessStartInfo(file);
                        
						Process.Start(info);
					}
					catch
					{ 
					}
				}
			}
			catch
			{
			}
		}

		private void RevertToWindowDefaults(object sender, RoutedEventArgs e)
		{
			CustomMessageBox cmBox = new CustomMessageBox(alignment: System.Windows.TextAlignment.Center);

			// Index 0 is "Yes". startAsDefault is set before Close, so Dispose skips saving the
			// current layout.
			if (cmBox.Show("You need to restart the plugin to go back to defaults. Do you wish to close?", new string[] { "Yes", "No" }, "Restore Defaults") == 0)
			{
				sett.startAsDefault = true;

				// Clears the cached device properties extension, as the refresh and restore
				// handlers also do.
				q1Device.LnsStringCommon.SetExtension("ELLALIX_DEV_PROPERTIES", "");

				this.Close();
			}
		}

		private void options_Click(object sender, RoutedEventArgs e)
		{
			WELVOBEX.cNewWindow q1Modal = new WELVOBEX.cNewWindow();
			nciOptions q1OpQ1 = new nciOptions();
			// The options dialog gets the device by ref and is shown modally over this window.
			q1OpQ1.initialize(ref q1Device);
			q1Modal.NewModalWindow(this, q1OpQ1, "Options");
		}
		#endregion

		/// <summary>
		/// Shows the advanced panel when Alt+Q is pressed
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void GuiMain_KeyUp(object sender, KeyEventArgs e)
		{
			// Modifiers must be exactly Alt. With Alt held, WPF reports Key.System and puts the
			// real key in SystemKey, so both forms of Q are accepted. The panel is only ever shown
			// here, never hidden.
			if (Keyboard.Modifiers == ModifierKeys.Alt)
			{
				if (e.Key == System.Windows.Input.Key.System && e.SystemKey == System.Windows.Input.Key.Q || e.Key == System.Windows.Input.Key.Q)
				{
					advancedPanel.Visibility = System.Windows.Visibility.Visible;
				}
			}
		}

		private void rbUnitUS_Click(object sender, RoutedEventArgs e)
		{
			// The unit choice is saved at once and read back by the constructor on the next start.
			sett.isMeteric = false;
			sett.Save();
		}

		private void rbUnitSI_Click(object sender, RoutedEventArgs e)
		{
			sett.isMeteric = true;
			sett.Save();
		}

		private void btn_test_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				CustomMessageBox mb = new CustomMessageBox();

				// Button index 0 is "Clear", which also clears the device status after the report.
				// Any exception, including one from the report itself, shows the failure box
				// instead.
				if (mb.Show(q1Device.LnsStringCommon.DeviceTest(), new string[] { "Clear", "OK" }, "Test Report") == 0)
				{
					q1Device.LnsStringCommon.ClearDeviceStatus();
				}
			}
			catch
			{
				CustomMessageBox mb = new CustomMessageBox(alignment:System.Windows.TextAlignment.Center);
				mb.Show("The test was unsuccessful. Something went wrong, please try again.", new string[] { "OK" }, "Test Report");
			}
		}

		private void chkSaveLogs_Click(object sender, RoutedEventArgs e)
		{
			// Stores the choice and applies it to the device at once. BuildTheDevice applies the
			// same setting at startup.
			sett.saveEvents = chkSaveLogs.IsChecked.Value;
			sett.Save();

			q1Device.SaveEvents = chkSaveLogs.IsChecked.Value;
		}

		private void fimwareUpdateText_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				System.Diagnostics.Process.Start("http://www.vendor-portal.example/support/Support/KnowledgeBase/KB0025EN.aspx");
			}
			catch
			{ 
			}
		}

		private void browserBtn_Click(object sender, RoutedEventArgs e)
		{
			// Finds the first interactive window holding the browser, moves it into the group of
			// the first recorded window if needed, toggles its visibility and stops.
			foreach (DockWindow Item in q1Device.ucInteractiveWindowArray)
			{
				if (Item.Content is ucBrowser)
				{
                    if (Item.ParentGroup != q1Device.ucInteractiveWindowArray[0].ParentGroup)
                    {
                        Item.ParentGroup = q1Device.ucInteractiveWindowArray[0].ParentGroup;
                    }

					Item.Visibility = (Item.Visibility == System.Windows.Visibility.Collapsed) ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;

					return;
				}
			}
		}

		private void SaveSettings_Click(object sender, RoutedEventArgs e)
		{
			CustomProgressWindow refBox = null;
			XElement saveMe = null;

			try
			{
				// Year, month and day are not zero-padded, and the last part is only the seconds
				// field, 0 to 59. Backups made in different minutes can therefore get the same
				// default name.
				String backupFileName = q1Device.Name + "_Backup_" + DateTime.Now.Year.ToString() + DateTime.Now.Month.ToString() + DateTime.Now.Day.ToString() + "_" + DateTime.Now.Second.ToString();

				if (backupFileName != null)
				{
					// Shows a progress window, then queues the work on the dispatcher. Gathering
					// the properties runs on a BackgroundWorker so the UI stays responsive.
					refBox = new CustomProgressWindow().Show("Gathering Values");

					GuiMain.Dispatcher.InvokeAsync(new Action(() =>
					{
						BackgroundWorker bw = new BackgroundWorker();
						bw.DoWork += (a, c) =>
						{
							saveMe = cDevicePropertiesHandler.GetAllDeviceProperties(q1Device.LnsStringCommon, backupFileName, q1Device.ChannelHandle, q1Device.DeviceHandle);
						};
						bw.RunWorkerCompleted += (bwSender, evt) =>
						{
							// The progress window is closed whether gathering succeeded or failed.
							refBox.Close();

							if (evt.Error == null)
							{
								Microsoft.Win32.SaveFileDialog saveFileDlg = new Microsoft.Win32.SaveFileDialog();
								saveFileDlg.AddExtension = true;
								saveFileDlg.FileName = backupFileName;
								saveFileDlg.DefaultExt = "qBkp";
								saveFileDlg.Filter = "Q-controller Backup (*.qBkp)|*.qBkp";

								// The XML is written only when the user confirms a file name;
								// cancelling discards the gathered data.
								if (saveFileDlg.ShowDialog().Value)
								{
									File.WriteAllText(saveFileDlg.FileName, saveMe.ToString());
									q1Device.UpdateEvents("Saved " + q1Device.Name + " to " + saveFileDlg.FileName);
								}

							}
							else
							{
								q1Device.UpdateEvents("Template saving error " + evt.Error.Message, true);
							}
						};
						bw.RunWorkerAsync();
					}));
				}
			}
			catch (Exception ex)
			{
				// This catch covers only the synchronous setup; failures in the worker reach
				// RunWorkerCompleted as evt.Error.
				if (refBox != null)
					refBox.Close();

				q1Device.UpdateEvents(ex.Message, true);
				return;
			}
		}

		private void LoadSettings_Click(object sender, RoutedEventArgs e)
		{
			CustomMessageBox cm = new CustomMessageBox(alignment: System.Windows.TextAlignment.Center);
			CustomProgressWindow refBox = null;
			XElement loadMe = null;


			try
			{
				// Button index 0 is "Yes". The whole restore is skipped otherwise.
				if (cm.Show("If restore a backup, your entire device will be wiped and reset to the settings contained in the backup. Do you still want to do this?", new string[]{ "Yes", "No" }, "Upload Template") == 0)
				{
					//This opens a file dialog so the user can select a import file
					Microsoft.Win32.OpenFileDialog fdlg = new Microsoft.Win32.OpenFileDialog();
					fdlg.DefaultExt = "xml";
					
					//The filter only shows backup files
					fdlg.Filter = "Q-controller backup (*.qBkp)|*.qBkp";

					//This is the result of the file selection
					if (fdlg.ShowDialog().Value)
					{
						//Configures the XML
						loadMe = XElement.Load(fdlg.OpenFile());

						// A backup is accepted only when its Device element's ProgramId matches
						// this device. A mismatch throws into the catch below, which reports the
						// message.
						if (loadMe.Element("Device").Attribute("ProgramId").Value != q1Device.ProgramID)
						{
							throw new Exception("I cannot load this backup because it's based on a different type of device");
						}
					}
					else
					{
						return;
					}
					
					CustomMessageBox cm2 = new CustomMessageBox(alignment: System.Windows.TextAlignment.Center);

					List<string> exclusions = cDevicePropertiesHandler.FullDeviceExclusionsWithoutNvi;

					// Yes selects FullDeviceExclusionsWithNvi, and otherwise
					// FullDeviceExclusionsWithoutNvi stays in use.
					if (cm2.Show("Do you want to write network variable input values?", new string[] { "Yes", "No" }, "Upload Backup") == 0)
					{
						exclusions = cDevicePropertiesHandler.FullDeviceExclusionsWithNvi;
					}

					refBox = new CustomProgressWindow().Show("Restoring backup, please wait");

					GuiMain.Dispatcher.InvokeAsync(new Action(() =>
					{
						BackgroundWorker bw = new BackgroundWorker();
						bw.DoWork += (wrkr, workEvent) =>
						{
							// The handler's result is passed through. A non-empty string is
							// treated as partial failure on completion.
							Object returnedValue = cDevicePropertiesHandler.SetAllDeviceProperties(q1Device.LnsStringCommon, loadMe, exclusions, q1Device.DeviceHandle, q1Device.ChannelHandle);
							workEvent.Result = returnedValue;
						};
						bw.RunWorkerCompleted += (bwSender, evt) =>
						{
							refBox.Close();

							if (evt.Error == null)
							{
								q1Device.UpdateEvents("Loaded " + q1Device.Name + " to " + fdlg.FileName + " backup");	
								
								if (!String.IsNullOrEmpty(evt.Result as string))
								{
									q1Device.UpdateEvents("The device updated with some errors. Check the log for more information.", true);
								}
								
								// Clears the cached properties extension so a restart reads the
								// restored values, which is why the user is told to restart.
								q1Device.LnsStringCommon.SetExtension("ELLALIX_DEV_PROPERTIES", String.Empty);
								
								CustomMessageBox cm4 = new CustomMessageBox(alignment: System.Windows.TextAlignment.Center);
								cm4.Show("Restart the device manager to update the view.", new string[] { "Ok" }, "");
							}
							else
							{
								q1Device.UpdateEvents("Template update error " + evt.Error.Message, true);
							}
						};
						bw.RunWorkerAsync();
					}));
				}
			}
			catch (Exception ex)
			{
				if (refBox != null)
					refBox.Close();

				CustomAlarmWindow caw = new CustomAlarmWindow(ex.Message);
				return;
			}
		}

		/// <summary>
		/// After a Yes, clears both the stored extension and the in-memory properties, then closes
		/// the window so the next start reloads from the device.
		/// </summary>
		private void btnRefreshDevice_Click(object sender, RoutedEventArgs e)
		{
			CustomMessageBox cmBox = new CustomMessageBox(alignment: System.Windows.TextAlignment.Center);

			if (cmBox.Show("You need to restart the device manager to refresh. Do you wish to do this? Choosing no will not clear any cached values", new string[] { "Yes", "No" }, "Restore Defaults") == 0)
			{
				q1Device.LnsStringCommon.SetExtension("ELLALIX_DEV_PROPERTIES", String.Empty);
				q1Device.LnsStringCommon.DeviceProperties = null;
				
				this.Close();
			}
		}

		/// <summary>
		/// Writes the current device definition to the Devices table. A row is looked up by device
		/// and channel handle. If none exists, one is inserted with the template chosen by
		/// ProgramId, or -1 when there is none; otherwise the existing row's XML is updated. All
		/// values go in as parameters.
		/// </summary>
		private void SaveTemplateToSql(object sender, RoutedEventArgs e)
		{
			try
			{
				using (SqlConnection sqlConn = new SqlConnection())
				{
					// Unlike CheckForSql, no short timeout is appended here, so the connection
					// uses the string as configured.
					sqlConn.ConnectionString = sett.DradaDorDbConn;

					try
					{
						sqlConn.Open();
					}
					catch
					{
						CustomMessageBox cmBox = new CustomMessageBox(alignment: System.Windows.TextAlignment.Center);
						cmBox.Show("I was unable to save the device to SQL, because I could not get a connection to the SQL database. Sorry.", new string[] { "Ok" }, "Upload Device Template");
						return;
					}

					if (sqlConn.State == ConnectionState.Open)
					{
						String dID = "";
						//First determine if the device is in the database or not.  Lets use the Device handle to determine this.
						SqlCommand cmd = new SqlCommand("Select ID From Devices Where AddressDeviceHandle = @devID AND AddressChannelHandle = @chID", sqlConn);
						cmd.Parameters.AddWithValue("devID", q1Device.DeviceHandle);
						cmd.Parameters.AddWithValue("chID", q1Device.ChannelHandle);

						SqlDataReader rdr = cmd.ExecuteReader();

						if (rdr.HasRows)
						{
							// With several matching rows, the last ID read wins.
							while (rdr.Read())
							{
								dID = rdr.GetValue(0).ToString();
							}
						}

						rdr.Close();

						if (String.IsNullOrEmpty(dID))
						{
							cmd.CommandText = "select TemplateId from GuiDeviceDefaults where ProgramId = @pid";

							cmd.Parameters.Clear();
							cmd.Parameters.AddWithValue("pid", q1Device.ProgramID);

							rdr = cmd.ExecuteReader();
							if (rdr.HasRows)
							{
								while (rdr.Read())
								{
									dID = rdr.GetValue(0).ToString();
								}
							}

							if (String.IsNullOrEmpty(dID))
							{
								// No device row and no default template gives GuiTemplateId -1 for
								// the insert.
								dID = "-1";
							}

							rdr.Close();

							// SELECT @@IDENTITY after the insert returns the new row's ID as a
							// result set, which is why ExecuteReader is used and the ID is read
							// back.
							cmd.CommandText = "insert into Devices (GuiTemplateId,Name,Location,AddressDeviceName,AddressDeviceHandle,AddressChannelName,AddressChannelHandle,DeviceType,ProgramId,DeviceXmlDefinition,DeviceXmlUpdateRequest) values(@GuiTemplateId,@Name,@Location,@AddressDeviceName,@AddressDeviceHandle,@AddressChannelName,@AddressChannelHandle,@DeviceType,@ProgramId,@DeviceXmlDefinition,@DeviceXmlUpdateRequest) SELECT @@IDENTITY AS ID";

							cmd.Parameters.Clear();
							cmd.Parameters.Add("@GuiTemplateId", System.Data.SqlDbType.Int).Value = Convert.ToInt32(dID);
							cmd.Parameters.Add("@Name", System.Data.SqlDbType.NVarChar).Value = q1Device.Name;
							cmd.Parameters.Add("@Location", System.Data.SqlDbType.NVarChar).Value = q1Device.GetVariableValue("NodeObject::SCPTlocation");
							cmd.Parameters.Add("@AddressDeviceName", System.Data.SqlDbType.NVarChar).Value = q1Device.Name;
							cmd.Parameters.Add("@AddressDeviceHandle", System.Data.SqlDbType.Int).Value = q1Device.DeviceHandle;
							cmd.Parameters.Add("@AddressChannelName", System.Data.SqlDbType.NVarChar).Value = q1Device.Channel;
							cmd.Parameters.Add("@AddressChannelHandle", System.Data.SqlDbType.Int).Value = q1Device.ChannelHandle;
							cmd.Parameters.Add("@DeviceType", System.Data.SqlDbType.NChar).Value = "LNS";
							cmd.Parameters.Add("@ProgramId", System.Data.SqlDbType.NVarChar).Value = q1Device.ProgramID;
							// The definition stored is the current in-memory device properties
							// XML.
							cmd.Parameters.Add("@DeviceXmlDefinition", System.Data.SqlDbType.Xml).Value = q1Device.LnsStringCommon.DeviceProperties.ToString();
							cmd.Parameters.Add("@DeviceXmlUpdateRequest", System.Data.SqlDbType.Bit).Value = false;

							rdr = cmd.ExecuteReader();
							if (rdr.HasRows)
							{
								while (rdr.Read())
								{
									dID = rdr.GetValue(0).ToString();

									q1Device.UpdateEvents("Added " + q1Device.Name + " to device definition in the sql table, ID# " + dID);
								}

								CustomMessageBox cmBox = new CustomMessageBox(alignment: System.Windows.TextAlignment.Center);
								cmBox.Show("Uploaded device template to SQL server. You can now use it in the front-end.", new string[] { "Thanks" }, "Upload Device Template");
							}
							else
							{
								q1Device.UpdateEvents("Failed to add " + q1Device.Name + " to device definition in the sql table");
								
								CustomMessageBox cmBox = new CustomMessageBox(alignment: System.Windows.TextAlignment.Center);
								cmBox.Show("I was failed to save the device to SQL. Sorry.", new string[] { "Ok" }, "Upload Device Template");
							}
						}
						else
						{
							cmd.CommandText = "update Devices set DeviceXmlDefinition = @xml where ID = @id";
							cmd.Parameters.Clear();
							cmd.Parameters.Add("@id", System.Data.SqlDbType.Int).Value = Convert.ToInt32(dID);
							cmd.Parameters.Add("@xml", System.Data.SqlDbType.Xml).Value = q1Device.LnsStringCommon.DeviceProperties.ToString();
							// A positive affected-row count counts as success; 0 means no row had
							// that ID.
							if (cmd.ExecuteNonQuery() > 0)
							{
								q1Device.UpdateEvents("Updated " + q1Device.Name + " device definition in the sql table");
								
								CustomMessageBox cmBox = new CustomMessageBox(alignment:System.Windows.TextAlignment.Center);
								cmBox.Show("Updated the device template in SQL server. The new setting will now show in the front-end", new string[]{"Thanks"},"Upload Device Template");
							}
							else
							{
								q1Device.UpdateEvents("Failed to updated " + q1Device.Name + " device definition in the sql table.");
								
								CustomMessageBox cmBox = new CustomMessageBox(alignment: System.Windows.TextAlignment.Center);
								cmBox.Show("I was failed to save the device to SQL. Sorry.", new string[] { "Ok" }, "Upload Device Template");
							}
						}

						rdr.Close();
						cmd.Dispose();
					}
				}
			}
			catch
			{
			}
		}

		private void btn_stopMonitoring_Click(object sender, RoutedEventArgs e)
		{
			// Stops the device's variable polling without closing anything, so the start
			// monitoring button can resume it.
			q1Device.StopAllNvRead();
		}

		private void btn_startMonitoring_Click(object sender, RoutedEventArgs e)
		{
			// Resumes the variable polling that startup begins and that Dispose stops.
			q1Device.StartAllNvRead();
		}

		private void btn_unlockIOP_Click(object sender, RoutedEventArgs e)
		{
			WELVOBEX.cNewWindow q1Modal = new WELVOBEX.cNewWindow();
			// Shows the feature unlock control in a modal window over this one.
			ucFeatureID unlockWindow = new ucFeatureID();
			q1Modal.NewModalWindow(this, unlockWindow, "Feature Unlock");
		}
	}
}
