/*
 * Wraps one LNS application device as a bindable model for the plugin's windows: it holds the
 * device's identity, I/O layout, event log, dock colours and a background polling loop. The
 * constructor only sets defaults. MakeQ1Device must run next: it reads the device identity, picks
 * the polling interval from the program type, wires the worker and timer, and builds
 * LnsStringCommon from the device's network. GetIoConfiguration then sizes the Active arrays and
 * builds the point models that the assignment, override and lookup members read. Reads and writes
 * go to LnsStringCommon first and fall back to direct LnsCommon calls chosen by the syntax of the
 * variable name.
 */
using com.DradaDor.Lon;
using DevComponents.WpfDock;
using Echelon.LNS.Interop;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading;
using System.Timers;
using System.Windows.Media;
using WpfLnsControlLibrary;
using WpfLnsControlLibrary.AnalogOutput;
using WpfLnsControlLibrary.CustomControls.CustomWindows;
using WpfLnsControlLibrary.DigitalOutput;
using WpfLnsControlLibrary.Inputs;
using WpfLnsControlLibrary.Modbus;
using WpfLnsControlLibrary.Modbus.ModbusPoints;
using WpfLnsControlLibrary.OptionBoard;
using WpfLnsControlLibrary.P1;
using WpfLnsControlLibrary.Properties;

namespace WELVOBEX
{
    public partial class cQ1Device : INotifyPropertyChanged
    {
        /// <summary>
        /// Raised through OnPropertyChange. The DockColor setter uses it to tell bindings that the
        /// three derived brushes have changed.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChange(string propertyName)
        {
            // Raise the PropertyChanged event so the Binding knows the pay load is updated.
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Stores the device and sets defaults only; nothing is read from the device yet. The 4000
        /// ms timer and the 8/12/4 Active arrays stay in use unless MakeQ1Device or
        /// GetIoConfiguration replaces them.
        /// </summary>
        public cQ1Device(ILcaAppDevice lnsDevice)
        {
            
            bw = new BackgroundWorker();
            // The default pause between polling passes. MakeQ1Device may swap in a shorter timer
            // before it attaches the Elapsed handler.
            tmr = new System.Timers.Timer(4000);
            
            Channel = String.Empty;
            Name = String.Empty;
            NeuronID = String.Empty;
            ProgramID = String.Empty;
            Events = new List<Q1Event>();

            ucConfigArray = new List<DockWindow>();
            ucOptionArray = new List<DockWindow>();
            ucInteractiveWindowArray = new List<DockWindow>();

            // The bitfield branch of GetIoConfiguration writes into these arrays in place without
            // resizing them, so for that branch these lengths set how many points exist.
            ActiveDos = new Boolean[] {true, true, true, true, true, true, true, true}; // 8 Dos for now
            ActiveUis = new Boolean[] { true, true, true, true, true, true, true, true, true, true, true, true };// 12 Uis
            ActiveAos = new Boolean[] { true, true, true, true }; // 4 Aos

            LnsCommon = new com.DradaDor.Lon.cCommon();
            CommonFunctions = new cCommon();
            generics = new AlraRel.alraRel();
            
            
            this.AppDevice = lnsDevice;
        }
        
        /// <summary>
        /// BackgroundReadComplete raises this after every worker pass, including cancelled ones,
        /// and passes null event args.
        /// </summary>
        public event EventHandler VariableUpdateComplete;

        /// <summary>
        /// Gateway and light-controller types join the major and minor config values with a dot, so
        /// "2" and "5" give "2.5". Every other type reads register 5992 with a count of 1. A result
        /// of 32766 or 32767 (Int16.MaxValue - 1 and above) is shown as "Unknown", while 103 gives
        /// "103".
        /// </summary>
        public string NeuronAppVersion
        {
            get
            {
                if (WhatProgramType == FB_NAMES.NBIS_EO_GATEWAY)
                {
                    return (GetVariableValue("eoManagerObject::SCPTdevMajVer") + "." + GetVariableValue("eoManagerObject::SCPTdevMinVer"));
                }
                else if(WhatProgramType == FB_NAMES.NBIS_LIGHT_CONTROLLER
                       || WhatProgramType == FB_NAMES.NBIS_LIGHT_CONTROLLER_DIM
                       || WhatProgramType == FB_NAMES.NBIS_LIGHT_CONTROLLER_HVAC)
                {
                    return (GetVariableValue("NodeObject::SCPTdevMajVer") + "." + GetVariableValue("NodeObject::SCPTdevMinVer"));
                }
                else
                {
                    var appAppVersionAddress = LnsCommon.GetRegSeries(ref AppDevice, 5992, 1);

                    if (appAppVersionAddress < Int16.MaxValue - 1)
                    {
                        return appAppVersionAddress.ToString();
                    }
                    else
                    {
                        return "Unknown";
                    }
                }
            }
        }

        /// <summary>
        /// Uses the same rule as the register branch of NeuronAppVersion, but reads register 5998.
        /// </summary>
        public string IOPAppVersion
        {
            get
            {
                var appAppVersionAddress = LnsCommon.GetRegSeries(ref AppDevice, 5998, 1);

                if (appAppVersionAddress < Int16.MaxValue - 1)
                {
                    return appAppVersionAddress.ToString();
                }
                else
                {
                    return "Unknown";
                }
            }
        }

        /// <summary>
        /// Set by MakeQ1Device from the program ID. It chooses the timer interval, the I/O layout
        /// and the source of the version.
        /// </summary>
        public FB_NAMES WhatProgramType { get; set; }

        /// <summary>
        /// Parses characters 14–15 of ProgramID as hex, so a program ID ending in "1A" gives 26. A
        /// null ID, an ID shorter than 16 characters, or non-hex text is caught and gives -1.
        /// </summary>
        public int ProgramVersion
        {
            get
            {
                try
                {

                    //FF16003000000000 - 00 still works...
                    return Convert.ToInt32(ProgramID.Substring(14, 2), 16);
                }
                catch
                {
                    // ignored
                  
                }

                return -1;
            }

        }

        /// <summary>
        /// Parses characters 2–5 of ProgramID as hex, so "FF16003000000000" takes "1600" and gives
        /// 5632. Any parse or length failure gives -1.
        /// </summary>
        public int ManufactureID
        {
            get
            {
                try
                {

                    //FF16003000000000
                    //LonTalk Manufacture ID

                    return Convert.ToInt32(ProgramID.Substring(2, 4), 16);
                }
                catch
                {
                    // ignored

                }

                return -1;
            }

        }

        /// <summary>
        /// These stay null until GetIoConfiguration builds them, with one model for each slot of
        /// the matching Active array.
        /// </summary>
        public List<cUiDataModel> PhysicalInputs { get; set; }
        public List<cDoDataModel> PhysicalDigitalOutputs { get; set; }
        public List<cAoDataModel> PhysicalAnalogOutputs { get; set; }
        public List<cModbusPoint> ModbusPoints { get; set; }
        public List<cP1Point> P1InputPoints { get; set; }
        public List<cP1Point> P1OutputPoints { get; set; }
        public cOptionBoardDataModel PhysicalOptionBoard { get; set; }
        public cInputSelector PublicInputSelector { get; set; }
        public cOutputSelector PublicOutputSelector { get; set; }
        public cOptionBoardSelector PublicOptionBoardSelector { get; set; }
        public cModbusPointSelector PublicModbusPointSelector { get; set; }

        /// <summary>
        /// Must run once before polling or GetIoConfiguration. It reads the identity and sets the
        /// timer interval: 2000 ms for NBIS_8_8 and NBIS_16, 1000 ms for gateway and
        /// light-controller types, and 4000 ms otherwise. The timer is left disabled, so polling
        /// begins only with StartAllNvRead.
        /// </summary>
        public void MakeQ1Device()
        {
            
            Channel = this.AppDevice.Channel._Name.ToString();
            this.Name = this.AppDevice._Name;
            this.ProgramID = this.AppDevice.ProgramId;
            this.NeuronID = this.AppDevice.NeuronId;
            WhatProgramType = new cLnsCommon().ProgramIdToLonmarkName(ProgramID);
            
            LnsDevice = new cLnsDevice(Name, AppDevice.Handle, AppDevice.Channel.Handle);
            

            if (WhatProgramType == FB_NAMES.NBIS_8_8 || WhatProgramType == FB_NAMES.NBIS_16)
            {
                // The timer is replaced before Elapsed is wired below. Moving the wiring above
                // these swaps would attach the handler to a timer that is then thrown away.
                tmr = new System.Timers.Timer(2000);
            }

            if (WhatProgramType == FB_NAMES.NBIS_EO_GATEWAY || WhatProgramType == FB_NAMES.NBIS_LIGHT_CONTROLLER
                || WhatProgramType == FB_NAMES.NBIS_LIGHT_CONTROLLER_DIM 
                || WhatProgramType == FB_NAMES.NBIS_LIGHT_CONTROLLER_HVAC
                || WhatProgramType == FB_NAMES.ELLALIX_EO_GATEWAY || WhatProgramType == FB_NAMES.ELLALIX_LIGHT_CONTROLLER)
            {
                tmr = new System.Timers.Timer(1000);
            }

            
            // CancelAsync in StopAllNvRead throws InvalidOperationException unless this is set.
            bw.WorkerSupportsCancellation = true;
            // Each call adds these handlers to the same worker again. A second call would run
            // ReadAllNvo and the completion handler twice per pass.
            bw.DoWork += ReadAllNvo;
            bw.RunWorkerCompleted += BackgroundReadComplete;

            tmr.Elapsed += tmr_Elapsed;
            tmr.Enabled = false;

            // Finds the network by walking the parents of the device collection. It first tries
            // the path channel → channels → network. If any cast fails, it tries subsystem →
            // subsystems → system → systems → network. If both fail, the inner empty catch leaves
            // LnsStringCommon null.
            LcaNetwork Nw = null;
            try
            {
                LcaAppDevices devices = (LcaAppDevices) AppDevice.Parent;
                try
                {
                    LcaChannel channel = (LcaChannel) devices.Parent;
                    LcaChannels channels = (LcaChannels) channel.Parent;
                    Nw = (LcaNetwork) channels.Parent;

                    LnsStringCommon = new cStringCommon(ref Nw, true);
                }
                catch
                {
                    try
                    {
                        LcaSubsystem subsystem = (LcaSubsystem) devices.Parent;
                        LcaSubsystems subsystems = (LcaSubsystems) subsystem.Parent;
                        LcaSystem system = (LcaSystem) subsystems.Parent;
                        LcaSystems systems = (LcaSystems) system.Parent;
                        Nw = (LcaNetwork) systems.Parent;

                        LnsStringCommon = new cStringCommon(ref Nw, true);
                    }
                    catch
                    {
                    }
                }
            }
            catch
            {
                // Only a failure of the first cast, from AppDevice.Parent, reaches this catch.
                LnsStringCommon = null;
            }

            // If LnsStringCommon is null, GetVariableValue and SetVariableValue fall back to
            // direct LnsCommon calls. Members that use LnsStringCommon without checking it need it
            // to be set.
            if (LnsStringCommon != null)
            {
                
                this.ChannelHandle = (this.AppDevice.Channel as LcaChannel).Handle;
                this.DeviceHandle = this.AppDevice.Handle;

                // The fix applies only when the setting is on and the device is neither
                // AIR_HANDLER nor HHW.
                bool fixPIDUcpt = (Settings.Default.fixPidUCPT && WhatProgramType != FB_NAMES.AIR_HANDLER && WhatProgramType != FB_NAMES.HHW);
                
                LnsStringCommon.NewDevice(ChannelHandle, DeviceHandle, fixPIDUcpt);
                this.LnsStringCommon.MakeLnsObjects();

                // Settings.Default is shared by the whole application. Clearing the flag here
                // means only the first device set up while it was true receives the fix.
                Settings.Default.fixPidUCPT = false;

            }
            else
            {
                
                var dc = new CustomMessageBox(null, System.Windows.TextAlignment.Center);
                dc.Show("The plugin was not able to get an LNS network reference. It won't work without it. Shut it down and try it again.", new[] {"Ok"}, "Fatal Error!");
            }
        }

        

        private readonly BackgroundWorker bw;
        /// <summary>
        /// Not readonly, because MakeQ1Device may replace it by program type.
        /// </summary>
        private System.Timers.Timer tmr;

        public Guid InstanceID;
        public string Channel;
        public string Name;
        public string NeuronID;
        public int ChannelHandle;
        public int DeviceHandle;
        public string ProgramID;
        public List<Q1Event> Events;
        public ILcaAppDevice AppDevice;
        public List<DockWindow> ucConfigArray;
        public List<DockWindow> ucOptionArray;
        public List<DockWindow> ucInteractiveWindowArray;
        public Boolean[] ActiveDos;
        public Boolean[] ActiveUis;
        public Boolean[] ActiveAos;
        /// <summary>
        /// When true, UpdateEvents also writes each event through generics.ws to a file named after
        /// the program type.
        /// </summary>
        public Boolean SaveEvents = false;
        public cCommon CommonFunctions;
        public AlraRel.alraRel generics;
        public cLnsDevice LnsDevice;
        public cStringCommon LnsStringCommon;
        public com.DradaDor.Lon.cCommon LnsCommon;
        /// <summary>
        /// A cache with three states: -1 means not yet found, 0 means not connected and 1 means
        /// connected.
        /// </summary>
        private int _IsEnOceanConnected = -1;

        private System.Windows.Media.Color _dockColor;
        /// <summary>
        /// Takes luma with weights 0.299/0.587/0.114 and inverts it. A value under 0.5 means a
        /// bright colour, which is darkened to 80%; other colours are brightened to 120% and
        /// clamped at 255. For example, (200,200,200) gives a = 0.216 and returns (160,160,160).
        /// (50,100,150) gives luma 90.75 and a = 0.644, and returns (60,120,180).
        /// </summary>
        public System.Windows.Media.Color ContrastColor
        {
            get
            {
                // This formula weights each color based on how visible they are compared to the others
                double a = 1 - (0.299 * DockColor.R + 0.587 * DockColor.G + 0.114 *DockColor.B ) / 255;

                // A default Color has every channel at zero, so alpha is set to 255 to make the
                // result opaque.
                System.Windows.Media.Color d;
                d = new Color();

                d.A = 255;

                // If the reuslt is high, its more of a black background
                if (a < 0.5)
                {
                    d.R = Convert.ToByte(Math.Min(Math.Max(DockColor.R * .8,0),255));  // bright colors - darken
                    d.G = Convert.ToByte(Math.Min(Math.Max(DockColor.G * .8,0),255));
                    d.B = Convert.ToByte(Math.Min(Math.Max(DockColor.B * .8,0),255));
               }
                else
                {
                    d.R = Convert.ToByte(Math.Min(Math.Max(DockColor.R * 1.2,0),255)); // dark colors - brighten
                    d.G = Convert.ToByte(Math.Min(Math.Max(DockColor.G * 1.2,0),255));
                    d.B = Convert.ToByte(Math.Min(Math.Max(DockColor.B * 1.2,0),255));
                }

                return d;
            }
        }

        /// <summary>
        /// The three brush properties are computed from _dockColor on each get, so raising their
        /// names here is enough for bindings to read them again.
        /// </summary>
        public System.Windows.Media.Color DockColor
        {
            get
            {
                return this._dockColor;
            }
            set
            {
                this._dockColor = value;
                this.OnPropertyChange("BorderColor");
                this.OnPropertyChange("BackgroundColor");
                this.OnPropertyChange("TextColor");
            }
        }
        
        /// <summary>
        /// Three known base colours map to their own border colour. Any other colour is used
        /// unchanged.
        /// </summary>
        public System.Windows.Media.Brush BorderColor
        {
            get
            {
                if (_dockColor == Colors.LightBlue)
                {
                    return new SolidColorBrush(Colors.CornflowerBlue);
                }
                else if (_dockColor == CUSTOM_COLOR.SunShineYellow.BaseValue)
                {
                    return new SolidColorBrush(CUSTOM_COLOR.SunShineYellow.BorderValue);
                }
                else if (_dockColor == CUSTOM_COLOR.BlueGrey.BaseValue)
                {
                    return new SolidColorBrush(CUSTOM_COLOR.BlueGrey.BorderValue);
                }
                else
                {
                    return new SolidColorBrush(_dockColor);

                }
            }
        }

        /// <summary>
        /// Builds a new brush on each get, tinted with the dock colour at 30% opacity.
        /// </summary>
        public System.Windows.Media.Brush BackgroundColor
        {
            get
            {
                System.Windows.Media.Brush newbrush = new SolidColorBrush(_dockColor) {Opacity = .3};
                return newbrush;
            }
        }

        /// <summary>
        /// Uses integer luma, so (200,200,200) gives 200 and black text, while (50,100,150) gives
        /// 90750/1000 = 90 and white text. Because integer division truncates, the 131.5 threshold
        /// works as "132 or more".
        /// </summary>
        public System.Windows.Media.Brush TextColor
        {
            get
            {
                byte r = _dockColor.R;
                int g = _dockColor.G;
                int b = _dockColor.B;


                int hsp = (r*299 + g * 587 + b *114)/1000;

                if (hsp > 131.5)
                {
                    return System.Windows.Media.Brushes.Black;
                }
                else
                {
                    return System.Windows.Media.Brushes.White;
                }
            }
        }




        /// <summary>
        /// The order of the branches matters: named program types first, then types without I/O,
        /// then Q2 hardware (24 UIs, 16 DOs, 8 AOs), and last the register bitmasks. The point
        /// models are then rebuilt from whatever lengths the arrays end with.
        /// </summary>
        public void GetIoConfiguration()
        {

            Int16 UiBits = 0;
            Int16 DoBits = 0;
            Int16 AoBits = 0;

            cBitField myBitField = null;

            


            if (WhatProgramType == FB_NAMES.NBIS_8_8)
            {
                ActiveDos = new Boolean[] { true, true, true, true, true, true };
                ActiveUis = new Boolean[] { true, true, true, true, true, true, true, true };
                ActiveAos = new Boolean[] { true, true };
            }
            else if (WhatProgramType == FB_NAMES.NBIS_16)
            {
                ActiveDos = new Boolean[] { };
                ActiveUis = new Boolean[] { true, true, true, true, true, true, true, true, true, true, true, true, true, true, true, true };
                ActiveAos = new Boolean[] { };
            }
            else if (WhatProgramType == FB_NAMES.XLV3)
            {
                ActiveDos = new Boolean[] {  };
                ActiveUis = new Boolean[] { true, true, true, true, true, true, true, true, true, true};
                ActiveAos = new Boolean[] { true, true, true, true, true, true, true, true, true, true, true, true };
            }
            else if (WhatProgramType == FB_NAMES.NBIS_EO_GATEWAY
                     || WhatProgramType == FB_NAMES.NBIS_LIGHT_CONTROLLER
                     || WhatProgramType == FB_NAMES.NBIS_LIGHT_CONTROLLER_HVAC
                     || WhatProgramType == FB_NAMES.ELLALIX_EO_GATEWAY
                     || WhatProgramType == FB_NAMES.ELLALIX_LIGHT_CONTROLLER
                     || WhatProgramType == FB_NAMES.NBIS_LIGHT_CONTROLLER_DIM
                     || !WhatProgramType.HasIO)
            {
                ActiveDos = new Boolean[] { };
                ActiveUis = new Boolean[] { };
                ActiveAos = new Boolean[] { };
            }
            else if (LnsStringCommon.IsQ2)
            {
                ActiveDos = new Boolean[] { true, true, true, true, true, true, true, true, true, true, true, true, true, true, true, true };
                ActiveUis = new Boolean[] { true, true, true, true, true, true, true, true, true, true, true, true, true, true, true, true, true, true, true, true, true, true, true, true };
                ActiveAos = new Boolean[] { true, true, true, true, true, true, true, true };
            }
            else
            {
                try
                {

                    // "5988::1" has a numeric index, so GetVariableValue reads register 5988 with
                    // a count of 1. A conversion error or Int16 overflow is caught and leaves the
                    // arrays as they were, all true by default.
                    UiBits = System.Convert.ToInt16(this.GetVariableValue("5988::1"));

                    // Uses the same 32766 sentinel as the version properties. If the UI mask is
                    // invalid, the DO and AO masks are not read at all.
                    if (UiBits < short.MaxValue - 1)
                    {
                        this.UpdateEvents("UI:" + UiBits.ToString());
                        myBitField = new cBitField(UiBits);

                        // Slot n takes bit position n+1, so UI slot 0 uses GetBit(1). Only as many
                        // bits are read as the array already has slots.
                        for (Int16 CurrentUi = 0; (CurrentUi <= ActiveUis.Length - 1); CurrentUi++)
                        {
                            ActiveUis[CurrentUi] = myBitField.GetBit((CurrentUi + 1));
                        }

                        DoBits = System.Convert.ToInt16(this.GetVariableValue("5989::1"));
                        this.UpdateEvents("DO:" + DoBits.ToString());
                        myBitField = new cBitField(DoBits);

                        for (Int16 CurrentDo = 0; (CurrentDo <= ActiveDos.Length - 1); CurrentDo++)
                        {
                            ActiveDos[CurrentDo] = myBitField.GetBit((CurrentDo + 1));
                        }

                        AoBits = System.Convert.ToInt16(this.GetVariableValue("5990::1"));

                        this.UpdateEvents("AO:" + AoBits.ToString());

                        myBitField = new cBitField(AoBits);
                        for (Int16 CurrentAo = 0; (CurrentAo <= ActiveAos.Length - 1); CurrentAo++)
                        {
                            ActiveAos[CurrentAo] = myBitField.GetBit((CurrentAo + 1));
                        }
                    }
                }
                catch
                {
                    // ignored

                }
            }



            // A model is built for every slot, whether its flag is true or false, with 1-based
            // ids. Each list has its own try, so a throw keeps the models added before it.
            try
            {
                PhysicalInputs = new List<cUiDataModel>();
                for (int CurrentUi = 0; (CurrentUi < ActiveUis.Length); CurrentUi++)
                {
                    PhysicalInputs.Add(new cUiDataModel(this, CurrentUi+1)); 

                }
            }
            catch
            {
                // ignored

            }

            try
            {
                PhysicalDigitalOutputs = new List<cDoDataModel>();
                for (int CurrentDo = 0; (CurrentDo < ActiveDos.Length); CurrentDo++)
                {
                    PhysicalDigitalOutputs.Add(new cDoDataModel(this, CurrentDo + 1));
                }
            }
            catch
            {
                // ignored

            }

            try
            {
                PhysicalAnalogOutputs = new List<cAoDataModel>();
                for (int CurrentAo = 0; (CurrentAo < ActiveAos.Length); CurrentAo++)
                {
                    PhysicalAnalogOutputs.Add(new cAoDataModel(this, CurrentAo + 1));
                }
            }
            catch
            {
                // ignored

            }
        }

        public void UpdateEvents(string message)
        {
            UpdateEvents(message, false);
        }
        /// <summary>
        /// The text is the local time in its default format, then "- ", then the message. This code
        /// only appends to the list and never removes entries.
        /// </summary>
        public void UpdateEvents(string message, bool alarmUser)
        {

            Q1Event tmpEvent = new Q1Event();
            tmpEvent.EventText = DateTime.Now.ToString() + "- " + message;
            tmpEvent.AlarmUser = alarmUser;

            Events.Add(tmpEvent);

            if (SaveEvents)
            {
                // The assignment inside the argument also adds a newline to the EventText stored
                // in Events. Saved events therefore end with a newline and unsaved ones do not.
                generics.ws(tmpEvent.EventText = tmpEvent.EventText + Environment.NewLine, true, WhatProgramType + "_Device_Plugin");
            }
            
        }

        /// <summary>
        /// Returns one assignment per ActiveUis slot, in order. If PhysicalInputs is null or
        /// shorter than the array, it returns null instead of a partial list.
        /// </summary>
        public List<string> LoadInputAssignments()
        {
            
            List<string> Assignments = new List<string>();
            
            try
            {
                
                int dataCount = 0;
                for (var CurrentUi = 0; CurrentUi < ActiveUis.Length; CurrentUi++)
                {
                    
                    Assignments.Add(PhysicalInputs[CurrentUi].Assignment);
                    dataCount += 1;

                }
            }
            catch
            {
                Assignments = null;
            }
            return Assignments;
        }

        /// <summary>
        /// Uses the same rule as LoadInputAssignments, over ActiveDos and PhysicalDigitalOutputs.
        /// </summary>
        public List<string> LoadDigitalOutAssignments()
        {
            
            List<string> Assignments = new List<string>();
            
            try
            {
         
                int dataCount = 0;
                for (var CurrentUi = 0; CurrentUi < ActiveDos.Length; CurrentUi++)
                {
                    Assignments.Add(PhysicalDigitalOutputs[CurrentUi].Assignment);
                    dataCount += 1;

                }

            }
            catch
            {
                Assignments = null;
            }
            return Assignments;
        }

        /// <summary>
        /// Uses the same rule as LoadInputAssignments, over ActiveAos and PhysicalAnalogOutputs.
        /// </summary>
        public List<string> LoadAnalogOutAssignments()
        {

            List<string> Assignments = new List<string>();

            try
            {
                int dataCount = 0;
                for (var CurrentUi = 0; CurrentUi < ActiveAos.Length; CurrentUi++)
                {
                    Assignments.Add(PhysicalAnalogOutputs[CurrentUi].Assignment);
                    dataCount += 1;

                }

            }
            catch
            {
                Assignments = null;
            }
            return Assignments;
        }

        /// <summary>
        /// The first network variable of type UNVT_EoTransfer decides the result: its hubs are
        /// loaded and the device counts as connected if it has any. Only that result is cached.
        /// When no such variable exists, false is returned uncached, so the next call scans again.
        /// </summary>
        public Boolean IsEnOceanConnected()
        {
            if (_IsEnOceanConnected > -1)
            {
                return _IsEnOceanConnected == 1 ? true : false;
            }
            foreach (cLnsVariable variable in LnsStringCommon.LnsNetworkVariables)
            {
                if (variable.TypeName == "UNVT_EoTransfer")
                {
                    variable.LoadHubs(ref LnsStringCommon);
                    _IsEnOceanConnected = (variable.HubVariables.Count > 0) ? 1 : 0;
                    return _IsEnOceanConnected == 1 ? true : false;

                }

            }


            return false;
        }

        /// <summary>
        /// Returns the 1-based ids of the inputs in override. If the list is null or enumeration
        /// throws, it returns an empty list.
        /// </summary>
        public List<int> UiInOverride
        {
            get
            {
                try
                {
                    var tmpList = new List<int>();
                    foreach (cUiDataModel ui in PhysicalInputs)
                    {
                        if (ui.InOverride)
                        {
                            tmpList.Add(ui.id);
                        }
                    }

                    return tmpList;
                }
                catch
                { 
                    return new List<int>();
                }
            }
        }

        /// <summary>
        /// Returns the ids of overridden digital outputs. It returns an empty list on any
        /// exception.
        /// </summary>
        public List<int> DoInOverride
        {
            get
            {
                try
                {
                    var tmpList = new List<int>();
                    foreach (cDoDataModel ui in PhysicalDigitalOutputs)
                    {
                        if (ui.InOverride)
                        {
                            tmpList.Add(ui.id);
                        }
                    }

                    return tmpList;
                }
                catch
                {
                    return new List<int>();
                }
            }
        }

        /// <summary>
        /// Returns the ids of overridden analog outputs. It returns an empty list on any exception.
        /// </summary>
        public List<int> AoInOverride
        {
            get
            {
                try
                {
                    var tmpList = new List<int>();
                    foreach (cAoDataModel ui in PhysicalAnalogOutputs)
                    {
                        if (ui.InOverride)
                        {
                            tmpList.Add(ui.id);
                        }
                    }

                    return tmpList;
                }
                catch
                {
                    return new List<int>();
                }
            }
        }

        /// <summary>
        /// OEM devices are skipped. The input window is flagged by input overrides, and the output
        /// window by DO and AO overrides together.
        /// </summary>
        public void UpdateTabHeaders()
        {
            
            try
            {
                if (WhatProgramType == FB_NAMES.OEM)
                {
                    return;
                }

                foreach (DockWindow d in ucInteractiveWindowArray)
                {
                    if (d.Name == "dwHwIn")
                    {
                        int overRiddenPoints = UiInOverride.Count;
                        ChangeHeader(d, overRiddenPoints > 0);

                    }

                    if (d.Name == "dwHwOut")
                    {
                        int overRiddenPoints = DoInOverride.Count + AoInOverride.Count;
                        ChangeHeader(d, overRiddenPoints > 0);
                    }


                }
            }
            catch
            {
                // ignored
            }
        }

        /// <summary>
        /// Wraps a string header in an AlarmedHeader to show the dot, and unwraps it back to its
        /// text to hide it. The type checks make repeated calls no-ops. A header of any other type
        /// throws in a cast, and the catch swallows it.
        /// </summary>
        private void ChangeHeader(DockWindow d, bool showDot)
        {
            try
            {
                if (showDot)
                {
                    if (d.Header is AlarmedHeader) { return; }

                    var header = new AlarmedHeader();
                    header._DisplayText = (string)d.Header;
                    d.Header = header;
                }
                else
                {
                    if (d.Header is string) { return; }

                    var originalString = (d.Header as AlarmedHeader)._DisplayText;
                    d.Header = originalString;
                    
                }
            }
            catch
            {
                // ignored
                
            }

        }

        /// <summary>
        /// Runs on the worker thread. While the device communicates, it refreshes each listed item,
        /// checks for cancellation before each one, and sleeps 75 ms after every six calls. A
        /// failed item is skipped.
        /// </summary>
        private void ReadAllNvo(object sender, DoWorkEventArgs e)
        {
            try
            {
                LnsStringCommon.MakeUpdateList();

                if (LnsStringCommon.DeviceCommunicating)
                {
                    int callCount = 0;
                    foreach (string item in LnsStringCommon.LnsObjectsToUpdateList)
                    {
                        try
                        {
                            
                            if (((BackgroundWorker) sender).CancellationPending != true)
                            {
                                LnsStringCommon.UpdateVariableValue(item);
                                callCount = callCount + 1;

                                if (callCount > 5)
                                {
                                    Thread.Sleep(75); //This is a hack to let messages go from a device. larger memory models didn't like us asking this fast.
                                    callCount = 0;
                                }

                            }
                            else
                            {
                                e.Cancel = true;
                                return;
                            }
                        }
                        catch
                        {
                            // ignored

                        }
                    }

                    _badDeviceCall = 0;
                    e.Result = "true";
                }
                else
                {
                    // The counter starts at -1, so the first failed pass marks every variable
                    // DEV_COMM at once. After that the counter counts 1 to 4 and marks again on
                    // the fifth failed pass. A successful pass resets it to 0, so the next marking
                    // waits for five failures.
                    if (_badDeviceCall > 3 || _badDeviceCall == -1)
                    {
                        foreach (string item in LnsStringCommon.LnsObjectsToUpdateList)
                        {
                            object tmpVal = LnsStringCommon.GetNetworkVariable(item);
                            // Compares the exact type, so subclasses of cLnsVariable are not
                            // marked.
                            if (tmpVal != null && tmpVal.GetType() == typeof(cLnsVariable))
                            {
                                (tmpVal as cLnsVariable).VariableValue = ERROR_DISPLAY.DEV_COMM.ToString();
                            }
                        }
                        _badDeviceCall = 0;
                    }

                    _badDeviceCall = _badDeviceCall + 1;

                }

                
            }
            catch
            {
                // ignored
                
            }


        }

        /// <summary>
        /// Starts a single pass if the worker is idle. Later passes are driven by the timer from
        /// BackgroundReadComplete.
        /// </summary>
        public void StartAllNvRead()
        {
            if (!bw.IsBusy)
            {
                bw.RunWorkerAsync();
            }
        }

        /// <summary>
        /// CancelAsync only requests a stop: a running pass ends at its next item check, and
        /// BackgroundReadComplete then leaves the timer off.
        /// </summary>
        public void StopAllNvRead()
        {
            bw.CancelAsync();
            tmr.Enabled = false;
           
        }

        /// <summary>
        /// Raised on a thread-pool thread, because no SynchronizingObject is set on the timers
        /// created in this class.
        /// </summary>
        private void tmr_Elapsed(object sender, ElapsedEventArgs e)
        {
          

            // CancellationPending stays set after a run ends until the next RunWorkerAsync. So a
            // stop requested late in a pass, after the per-item check, still ends the cycle here.
            // The timer acts as a one-shot. Its interval is the pause between the end of one pass
            // and the start of the next, not a fixed period.
            tmr.Enabled = false;
            if (!bw.CancellationPending)
            {
                if (!bw.IsBusy)
                {
                    bw.RunWorkerAsync();
                }

            }
        }

        /// <summary>
        /// Notifies listeners whether or not the pass was cancelled. The timer is armed again only
        /// for passes that were not cancelled, which keeps the loop going.
        /// </summary>
        private void BackgroundReadComplete(object sender, RunWorkerCompletedEventArgs e)
        {

            if (VariableUpdateComplete != null)
            {
                VariableUpdateComplete(this, null);
            }

            if (!e.Cancelled)
            {
                tmr.Enabled = true;
            }
            else
            {
                tmr.Enabled = false;
            }
  
        }


        private int _badDeviceCall = -1;
        /// <summary>
        /// Tries LnsStringCommon first and returns any non-null value from it. Otherwise it splits
        /// "a::b" into a and b, using only the first two parts. A numeric a is a register read, so
        /// "5988::1" means start 5988 with a count of 1. A leading "::" reads a device config, an
        /// "nv" prefix reads a config on variable a, and any other a reads an object config. A name
        /// with no "::" reads a network variable. Failures return the DEV_COMM text.
        /// </summary>
        public string GetVariableValue(string who)
        {
            string varValue = string.Empty;

            if (LnsStringCommon != null)
            {
                varValue = LnsStringCommon.GetVariableValue(who);
                if (varValue != null)
                {
                    return varValue;
                }
            }
            
            if (who.Contains("::"))
            {
                try
                {
                    string sel = who.Split(new[] { "::" }, StringSplitOptions.None)[1];
                    string index = who.Split(new[] { "::" }, StringSplitOptions.None)[0];

                    if (CommonFunctions.IsNum(index))
                    {
                        varValue = LnsCommon.GetRegSeries(ref AppDevice, System.Convert.ToInt32(index), System.Convert.ToInt32(sel)).ToString();
                    }
                    else
                    {
                        if (who.StartsWith("::", true, null))
                        {
                            varValue = LnsCommon.GetConfigValue(ref AppDevice, sel);
                        }
                        else if (who.StartsWith("nv",true,null))
                        {
                            varValue = LnsCommon.GetConfigValue(ref AppDevice, sel, index);
                        }
                        else
                        {
                            varValue = LnsCommon.GetConfigValue(sel, ref AppDevice, index);
                        }
                        
                    }
                }
                catch
                {
                    varValue = ERROR_DISPLAY.DEV_COMM.ToString();
                }
            }
            else 
            {
                try
                {
                    varValue = LnsCommon.GetVariableValue(ref AppDevice, who);
                }
                catch
                {
                    varValue = ERROR_DISPLAY.DEV_COMM.ToString();
                }
            }

            return varValue;

        }

        /// <summary>
        /// The string layer's result " 0" is logged as success and " 1" as failure; any other text
        /// is logged as it is. All of these are returned unchanged. The fallback below runs when
        /// LnsStringCommon is null, in which case returnThis is still empty.
        /// </summary>
        public string SetVariableValue(string who, string what)
        {
            string returnThis = string.Empty;

            if (LnsStringCommon != null)
            {
                returnThis = LnsStringCommon.SetVariableValue(who, what);
                if (returnThis != null)
                {
                    
                    if (returnThis == " 0")
                    {
                        UpdateEvents("Updated: " + who + " To: " + what);
                    }
                    else if (returnThis == " 1")
                    {
                        
                        UpdateEvents("Failed to update: " + who);
                        
                    }
                    else
                    {
                        UpdateEvents(returnThis);
                    }
                    return returnThis;
                }
            }

            if (returnThis != null)
            {
                if (who.Contains("::"))
                {
                    try
                    {
                      
                        string sel = who.Split(new[] { "::" }, StringSplitOptions.None)[1];
                        string index = who.Split(new[] { "::" }, StringSplitOptions.None)[0];
                        
                        // These prefixes are checked before the numeric test, unlike in
                        // GetVariableValue. A register write converts the value to Int16, so
                        // "5990::1" with "3" writes 3 to register 5990.
                        if (who.StartsWith("::",true,null))
                        {
                            returnThis = LnsCommon.SetConfigValue(ref AppDevice, what, sel);
                        }
                        else if (who.StartsWith("nv", true, null))
                        {
                            returnThis = LnsCommon.SetConfigValue(ref AppDevice, what, sel, index);
                            
                        }
                        else if (CommonFunctions.IsNum(index))
                        {
                            returnThis = LnsCommon.SetRegSeries(ref AppDevice, System.Convert.ToInt32(index), System.Convert.ToInt32(sel), System.Convert.ToInt16(what));
                        }
                        else
                        {
                            
                           
                            returnThis = LnsCommon.SetConfigValue(sel,ref AppDevice, index, what);
                        }
                    }
                    catch (Exception e)
                    {
                        returnThis = ERROR_DISPLAY.DEV_COMM.ToString();
                    }
                }
                else
                {
                    // The "nvo" check ignores case. The method starts a read pass and returns a
                    // message without writing anything.
                    if (who.ToLower().StartsWith("nvo")) // You can't write to outputs...
                    {
                        this.StartAllNvRead();
                        return "Cannot write to a network output";
                    }
                    try
                    {
                        returnThis = LnsCommon.SetVariableValue(ref AppDevice, what, who);
                    }
                    catch
                    {
                        returnThis = ERROR_DISPLAY.DEV_COMM.ToString();
                    }
                    
                }
                
                // Any result containing "error", in any case, is logged and returned. Other
                // results fall through and the method returns an empty string, while the
                // LnsStringCommon path returns " 0" on success.
                if (returnThis.ToLower().Contains("error"))
                {
                    UpdateEvents(returnThis);
                    return returnThis;
                }
            }

            UpdateEvents("Updated: " + who + " To: " + what);
            return string.Empty;
        }

        /// <summary>
        /// The nth LonMark object whose name contains "mbRegister" corresponds to nviModbus_n, so
        /// the third match is checked as nviModbus_3. The first one whose assignment equals who
        /// returns its value; if none matches, the NULL_VAR text is returned.
        /// </summary>
        public string FindModbusValue(string who)
        {
            int index = 1;

            //Find all of the Modbus objects...
            foreach (cLnsLonMarkObject obj in LnsStringCommon.LnsLonMarkObjects.ToList())
            {
                if (obj.ProgrammaticName.Contains("mbRegister"))
                {
                    if (GetVariableValue("nviModbus_" + index + "::UCPTmbAssignmentComp") == who)
                    {
                        return GetVariableValue("nviModbus_" + index);
                    }
                    index++;
                }
            }

            return ERROR_DISPLAY.NULL_VAR.ToString();
        }

        /// <summary>
        /// Returns the value of the first input whose Assignment equals who, or the NULL_VAR text
        /// if none matches. PhysicalInputs must already be built.
        /// </summary>
        public string FindInputValue(string who)
        {
            foreach (cUiDataModel obj in PhysicalInputs.ToList())
            {
                if (obj.Assignment == who)
                {
                    return obj.Value;
                }
                
            }

            return ERROR_DISPLAY.NULL_VAR.ToString();
        }



        

    }
}
