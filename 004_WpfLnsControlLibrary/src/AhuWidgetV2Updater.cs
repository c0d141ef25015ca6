/*
 * Exposes one air-handler device as bindable properties for a WPF view. Each property read or
 * write becomes a GetVariableValue or SetVariableValue call on the wrapped device, keyed by a
 * network-variable or configuration-property path. The constructor registers the monitored
 * variables with the device's update list and subscribes to VariableUpdateComplete, whose handler
 * raises PropertyChanged and Updated for the status properties so bound views re-read them. Values
 * come in three shapes: plain numeric strings, single or paired bits in the UCPTlmoOptions or
 * nvoUnitAlarms bit strings, and composite records whose setters read the record, change one field
 * and write the whole record back. Most getters catch exceptions and return an ERROR_DISPLAY
 * sentinel or placeholder text, while no setter catches anything, and apart from the two zone
 * collections nothing is cached between reads.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

using DevComponents.WpfDock;
using DevComponents.WpfEditors;

using com.DradaDor.Lon;
using WELVOBEX;
using Q1 = WELVOBEX;
using WpfLnsControlLibrary.CustomControls.CustomWindows;

namespace WpfLnsControlLibrary
{
    /// <summary>
    /// Implements INotifyPropertyChanged so that WPF bindings re-read properties when the device
    /// reports new data. Updated is a coarser companion event that fires next to every
    /// PropertyChanged notification. Each property is computed from the device on every get, so a
    /// notification only tells a binding to ask again; it carries no value.
    /// </summary>
    public class AhuWidgetV2Updater : System.ComponentModel.INotifyPropertyChanged
    {

        /// <summary>
        /// The wrapped device that every property reads and writes through. It is assigned once in
        /// the constructor and dereferenced there straight away, so a null argument throws during
        /// construction.
        /// </summary>
        private Q1.cQ1Device device;
       /// <summary>
       /// Target-variable zones bound to this device, minus the entry that points back at the
       /// device itself. Until BoundZoneCount is read this is the empty collection created here;
       /// each read of BoundZoneCount reassigns it from the nviZoneInfo variable without raising a
       /// property notification.
       /// </summary>
       public ObservableCollection<cLnsTargetVariable> TargetZones = new ObservableCollection<cLnsTargetVariable>();
       /// <summary>
       /// Hub-variable counterpart of TargetZones, filled and filtered the same way by
       /// BoundZoneCount and likewise reassigned without notification.
       /// </summary>
       public ObservableCollection<cLnsVariable> HubZones = new ObservableCollection<cLnsVariable>();
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raised with null EventArgs once for every name passed to OnPropertyChange, so one device
        /// update round raises it many times in a row.
        /// </summary>
        public event EventHandler Updated;
        /// <summary>
        /// Raises PropertyChanged for the given name and then Updated. Each event is checked for
        /// subscribers first, so a raise with no handlers attached is skipped instead of invoking a
        /// null delegate.
        /// </summary>
        protected void OnPropertyChange(string propertyName)
        {
            if (PropertyChanged != null)
            {
                this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
            if (Updated != null)
            {
                this.Updated(this,null);
            }

        }

    
        /// <summary>
        /// Subscribes to the device's update event first and then registers nine variable names for
        /// polling. These names cover the variables read by most of the status properties that the
        /// handler below notifies. Others it notifies, such as nviEconEnable and nvoDischAirTemp,
        /// are not registered here.
        /// </summary>
        public AhuWidgetV2Updater(Q1.cQ1Device d)
        {
           
            device = d;
            device.VariableUpdateComplete += new EventHandler(device_VariableUpdateComplete);
            device.LnsStringCommon.AddToUpdateList("nvoUnitInfo");
            device.LnsStringCommon.AddToUpdateList("nvoZoneInfo");
            device.LnsStringCommon.AddToUpdateList("nviOccSchedule");
            device.LnsStringCommon.AddToUpdateList("nviOccCmd");
            device.LnsStringCommon.AddToUpdateList("nvoEffHtDATempSP");
            device.LnsStringCommon.AddToUpdateList("nvoEffClDATempSP");
            device.LnsStringCommon.AddToUpdateList("nvoRemBypassT");
            device.LnsStringCommon.AddToUpdateList("nviRemBypassT");
            device.LnsStringCommon.AddToUpdateList("nvoUnitAlarms");
            
        }

        /// <summary>
        /// Runs when the device finishes a round of variable updates and tells bindings which
        /// properties to re-read. Reading UnitType here performs a device read of UCPTequipmentType
        /// on every round; if that read throws, the getter returns EQ_TYPE_NUL instead of failing
        /// the handler.
        /// </summary>
        void device_VariableUpdateComplete(object sender, EventArgs e)
        {
            if (this.UnitType.Enum != "SPACE_HEAT_OR_COOL" || this.UnitType.Enum != "EQ_TYPE_SLAVE")
            {
                // The zone aggregates read nvoZoneInfo, nvoUnitInfo and nvoUnitAlarms. A getter
                // that cannot parse its record returns ERROR_FLAG_NUMBER, or for ZoneBeingIgnored
                // true, rather than throwing inside this handler.
                OnPropertyChange("ZoneAvgCooling");
                OnPropertyChange("ZoneAvgHeating");
                OnPropertyChange("ZoneMaxDamper");
                OnPropertyChange("ZoneBeingIgnored");
                OnPropertyChange("ZoneDamperMinimumOffset");
            }
            // These sixteen notifications are raised on every update round. Each one also fires
            // Updated, so a listener on Updated is called once per name and not once per round.
            OnPropertyChange("InEconomizer");
            OnPropertyChange("EconoMasterCommand");
            OnPropertyChange("ScheduledOccupancy");
            OnPropertyChange("SpaceHumidifyEnabled");
            OnPropertyChange("SpaceDeHumidifyEnabled");
            OnPropertyChange("SFanAlarm");
            OnPropertyChange("RFanAlarm");
            OnPropertyChange("CoolingSupplyAirTemperature");
            OnPropertyChange("CoolingSupplyAirSetpoint");
            OnPropertyChange("HeatingSupplyAirSetpoint");
            OnPropertyChange("PressureResetActive");
            OnPropertyChange("HeatingResetActive");
            OnPropertyChange("CoolingResetActive");
            OnPropertyChange("FanFeedBack");
            OnPropertyChange("FilterAlarm");
            OnPropertyChange("BypassMinutes");

            
           
        }

        /// <summary>
        /// Raises a notification for each name in array order, and each name also fires Updated. An
        /// empty array raises nothing, and a null array throws NullReferenceException at
        /// who.Length. The names are not checked against real property names, so a misspelt name
        /// raises an event no binding listens for.
        /// </summary>
        public void UpdateProperties(string[] who)
        {
            for (int i = 0; i < who.Length; i++)
            {
                OnPropertyChange(who[i]);
            }
        }

        /// <summary>
        /// True only when the device runs the AIR_HANDLER program with ProgramVersion above 3:
        /// version 3 gives false and version 4 gives true. Any exception while reading either value
        /// also gives false. The setter discards its value.
        /// </summary>
        public bool ShowStartDelay
        {
            get
            {
                try
                {
                    if (device.WhatProgramType == FB_NAMES.AIR_HANDLER)
                    {
                        if (device.ProgramVersion > 3)
                        {
                            return true;
                        }
                    }
                }
                catch { }
                return false;
            }
            set { }
        }

         public double StartDelayTime
        {
            get
            {
                try
                {
                    return Convert.ToDouble(this.device.GetVariableValue(device.WhatProgramType.ToString() + "::SCPTstrtupDelay")); ;
                }
                catch { }
                return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value;
            }
            // value.ToString() also formats with the current culture, so the same number is sent
            // as "12.5" or "12,5" depending on the machine's locale.
            set
            {
                this.device.SetVariableValue(device.WhatProgramType.ToString() + "::SCPTstrtupDelay", value.ToString());
            }
        }

        /// <summary>
        /// Bit 36 of the program's UCPTlmoOptions string exposed as 1 or 0, the numeric flag form
        /// used by every single-bit option in this class. A read or parse failure returns
        /// ERROR_FLAG_NUMBER.
        /// </summary>
        public double UseStartDelayForOcc
        {
            get
            {
                try
                {
                    cSNVT_State_64BitString myBits = new cSNVT_State_64BitString(this.device.GetVariableValue(device.WhatProgramType.ToString() + "::UCPTlmoOptions"));

                    if (myBits.GetBit(36))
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
            // Read-modify-write. The current option string is fetched, only bit 36 is changed, and
            // the whole string is written back with CombineArray, so the other option bits keep
            // the values just read. Only exactly 1 sets the bit; 0 or any other number, such as
            // 0.5, clears it. No exception is caught, so a failed read or write reaches the
            // caller.
            set
            {
                cSNVT_State_64BitString myBits = new cSNVT_State_64BitString(this.device.GetVariableValue(device.WhatProgramType.ToString() + "::UCPTlmoOptions"));

                myBits.SetBit(36, value == 1);
                this.device.SetVariableValue(device.WhatProgramType.ToString() + "::UCPTlmoOptions", myBits.CombineArray());

            }
        }
    
        /// <summary>
        /// Takes nviRemBypassT first and falls back to nvoRemBypassT when the first reply does not
        /// parse as a double. If neither parses, it returns NULL_VAR. VAR_COMM is returned only
        /// when one of the reads throws. The property has no setter, so it is read-only to
        /// bindings.
        /// </summary>
        public double BypassMinutes
        {
            get
            {
                try
                {
                    string str = this.device.GetVariableValue("nviRemBypassT");
                    double val = 0;
                    if (double.TryParse(str, out val))
                    {
                        return val;
                    }
                    else
                    {
                        if (double.TryParse(this.device.GetVariableValue("nvoRemBypassT"), out val))
                        {
                            return val;
                        }
                        else
                        {
                            return ERROR_DISPLAY.NULL_VAR.Value;
                        }
                    }


                }
                catch { }
                return ERROR_DISPLAY.VAR_COMM.Value;
            }

          
        }

        /// <summary>
        /// Shows 60 times the UnitVelocity field of the composite UCPTfilterInfo record on
        /// nvoFilterLoad. The setter divides by 60 before storing, so entering 120 stores 2 in the
        /// record, which reads back as 120. Neither accessor catches exceptions.
        /// </summary>
        public double UnitVelocity
        {
            get
            {
                return new Q1.UCPTfilterInfo(device.GetVariableValue("nvoFilterLoad::UCPTfilterInfo")).UnitVelocity * 60;
            }
            set
            {

                // The whole record is read first so that the filter dimensions, pressure drops,
                // quantity and rating are written back with the values just read, alongside the
                // new velocity.
                Q1.UCPTfilterInfo v = new Q1.UCPTfilterInfo(this.device.GetVariableValue("nvoFilterLoad::UCPTfilterInfo"));
                v.UnitVelocity = value / 60;
                this.device.SetVariableValue("nvoFilterLoad::UCPTfilterInfo", v.ToString());
            }
        }
        /// <summary>
        /// Uses the same read-modify-write pattern over UCPTfilterInfo as UnitVelocity, but with no
        /// scaling. Each filter property from here to FilterMerv changes exactly one field of the
        /// record in its setter.
        /// </summary>
        public double FilterDPClean
        {
            get
            {
                return new Q1.UCPTfilterInfo(device.GetVariableValue("nvoFilterLoad::UCPTfilterInfo")).FilterDPClean;
            }
            set
            {

                Q1.UCPTfilterInfo v = new Q1.UCPTfilterInfo(this.device.GetVariableValue("nvoFilterLoad::UCPTfilterInfo"));
                v.FilterDPClean = value;
                this.device.SetVariableValue("nvoFilterLoad::UCPTfilterInfo", v.ToString());
            }
        }

        /// <summary>
        /// Every filter setter re-reads the record from the device. When two fields are set one
        /// after the other, the second write carries the first field as the device returns it at
        /// the second read. Setting them in sequence therefore relies on the first write already
        /// being visible.
        /// </summary>
        public double FilterDPDilter
        {
            get
            {
                return new Q1.UCPTfilterInfo(device.GetVariableValue("nvoFilterLoad::UCPTfilterInfo")).FilterDPDilter;
            }
            set
            {

                Q1.UCPTfilterInfo v = new Q1.UCPTfilterInfo(this.device.GetVariableValue("nvoFilterLoad::UCPTfilterInfo"));
                v.FilterDPDilter = value;
                this.device.SetVariableValue("nvoFilterLoad::UCPTfilterInfo", v.ToString());
            }
        }

        public double FilterWidth
        {
            get
            {
                return new Q1.UCPTfilterInfo(device.GetVariableValue("nvoFilterLoad::UCPTfilterInfo")).FilterWidth;
            }
            set
            {

                Q1.UCPTfilterInfo v = new Q1.UCPTfilterInfo(this.device.GetVariableValue("nvoFilterLoad::UCPTfilterInfo"));
                v.FilterWidth = value;
                this.device.SetVariableValue("nvoFilterLoad::UCPTfilterInfo", v.ToString());
            }
        }

        public double FilterHeight
        {
            get
            {
                return new Q1.UCPTfilterInfo(device.GetVariableValue("nvoFilterLoad::UCPTfilterInfo")).FilterHeight;
            }
            set
            {

                Q1.UCPTfilterInfo v = new Q1.UCPTfilterInfo(this.device.GetVariableValue("nvoFilterLoad::UCPTfilterInfo"));
                v.FilterHeight = value;
                this.device.SetVariableValue("nvoFilterLoad::UCPTfilterInfo", v.ToString());
            }
        }

        public double FilterDepth
        {
            get
            {
                return new Q1.UCPTfilterInfo(device.GetVariableValue("nvoFilterLoad::UCPTfilterInfo")).FilterDepth;
            }
            set
            {

                Q1.UCPTfilterInfo v = new Q1.UCPTfilterInfo(this.device.GetVariableValue("nvoFilterLoad::UCPTfilterInfo"));
                v.FilterDepth = value;
                this.device.SetVariableValue("nvoFilterLoad::UCPTfilterInfo", v.ToString());
            }
        }

        public double FilterQuantity
        {
            get
            {
                return new Q1.UCPTfilterInfo(device.GetVariableValue("nvoFilterLoad::UCPTfilterInfo")).FilterQuantity;
            }
            set
            {

                Q1.UCPTfilterInfo v = new Q1.UCPTfilterInfo(this.device.GetVariableValue("nvoFilterLoad::UCPTfilterInfo"));
                v.FilterQuantity = value;
                this.device.SetVariableValue("nvoFilterLoad::UCPTfilterInfo", v.ToString());
            }
        }

        public double FilterMerv
        {
            get
            {
                return new Q1.UCPTfilterInfo(device.GetVariableValue("nvoFilterLoad::UCPTfilterInfo")).FilterMerv;
            }
            set
            {

                Q1.UCPTfilterInfo v = new Q1.UCPTfilterInfo(this.device.GetVariableValue("nvoFilterLoad::UCPTfilterInfo"));
                v.FilterMerv = value;
                this.device.SetVariableValue("nvoFilterLoad::UCPTfilterInfo", v.ToString());
            }
        }




        /// <summary>
        /// Bit 42 of the nvoUnitAlarms bit string chooses between the two status texts. "--" is
        /// returned when the read or parse throws.
        /// </summary>
        public string FilterAlarm
        {
            get
            {
                try
                {

                    Q1.cSNVT_State_64BitString b = new Q1.cSNVT_State_64BitString(this.device.GetVariableValue("nvoUnitAlarms"));

                    if (b.GetBit(42))
                    {
                        return "Filter Alarm Active";
                    }
                    return "Filter Alarm Clear";
                }
                catch { }
                return "--";
            }
        }
        /// <summary>
        /// Chooses the feedback source from SFanAlarmType's bit pair. Fan Switch (0,1) and Fan Amps
        /// (1,0) both return the value of the first physical input assigned FAN_PROOF. Network
        /// Feedback (1,1) returns nviSupFanStatus. The (0,0) pair returns nvoDuctStatPress when
        /// ThirdBit is 1 (Duct Pressure) and an empty string otherwise. SFanAlarmType is evaluated
        /// up to three times here, and each time it reads the device; nothing here catches
        /// exceptions.
        /// </summary>
        public string FanFeedBack
        {
            get
            {
                switch (this.SFanAlarmType.FirstBit)
                {
                    case 0:
                        if (this.SFanAlarmType.SecondBit == 1)
                        {
                            // ToList takes a snapshot of the inputs before the loop. If several
                            // inputs carry FAN_PROOF, the first one in the list wins. "Unassigned"
                            // means no input has that assignment.
                            foreach (WpfLnsControlLibrary.Inputs.cUiDataModel dm in this.device.PhysicalInputs.ToList())
                            {
                                if (dm.Assignment == "FAN_PROOF")
                                {
                                    return dm.Value;
                                }
                            }

                            return "Unassigned";
                        }
                        else
                        {
                            if (this.SFanAlarmType.ThirdBit == 1)
                            {
                                return this.device.GetVariableValue("nvoDuctStatPress");
                            }
                            return "";
                        }
                    case 1:
                        if (this.SFanAlarmType.SecondBit == 1)
                        {

                            return this.device.GetVariableValue("nviSupFanStatus");

                        }
                        else
                        {

                            foreach (WpfLnsControlLibrary.Inputs.cUiDataModel dm in this.device.PhysicalInputs.ToList())
                            {
                                if (dm.Assignment == "FAN_PROOF")
                                {
                                    return dm.Value;
                                }
                            }

                            return "Unassigned";
                        }
                    // Reached only if FirstBit is neither 0 nor 1, which none of the values built
                    // by SFanAlarmType produce.
                    default:
                        return "???";


                }

            }
        }

        /// <summary>
        /// Bit 34 of UCPTlmoOptions as a 1 or 0 flag, or ERROR_FLAG_NUMBER when the read or parse
        /// fails.
        /// </summary>
        public double OccupancyBypassSwitchType
        {
            get
            {
                try
                {
                    cSNVT_State_64BitString myBits = new cSNVT_State_64BitString(this.device.GetVariableValue(device.WhatProgramType.ToString() + "::UCPTlmoOptions"));

                    if (myBits.GetBit(34))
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
            // After storing bit 34, the setter sends an nviRequest of the form "i,RQ_ENABLE" for
            // every LonMark object whose ProgrammaticName is dischargeAirCont, using that object's
            // position i in LnsLonMarkObjects. With such an object at index 2 the request string
            // is "2,RQ_ENABLE". If no object matches, only the option bit is written.
            set
            {
                cSNVT_State_64BitString myBits = new cSNVT_State_64BitString(this.device.GetVariableValue(device.WhatProgramType.ToString() + "::UCPTlmoOptions"));

                myBits.SetBit(34, value == 1);
                this.device.SetVariableValue(device.WhatProgramType.ToString() + "::UCPTlmoOptions", myBits.CombineArray());

                for (int i = 0; i < device.LnsStringCommon.LnsLonMarkObjects.Count; i++)
                {
                    if (device.LnsStringCommon.LnsLonMarkObjects[i].ProgrammaticName == "dischargeAirCont")
                    {
                        device.SetVariableValue("nviRequest", string.Format("{0},RQ_ENABLE", i));
                    }
                }



            }
        }

        /// <summary>
        /// Bit 33 of UCPTlmoOptions as a 1 or 0 flag. The setter follows the same read-modify-write
        /// rule as UseStartDelayForOcc: only exactly 1 sets the bit.
        /// </summary>
        public double RFanEnableType
        {
            get
            {
                try
                {
                    cSNVT_State_64BitString myBits = new cSNVT_State_64BitString(this.device.GetVariableValue(device.WhatProgramType.ToString() + "::UCPTlmoOptions"));

                    if (myBits.GetBit(33))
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
                cSNVT_State_64BitString myBits = new cSNVT_State_64BitString(this.device.GetVariableValue(device.WhatProgramType.ToString() + "::UCPTlmoOptions"));

                myBits.SetBit(33, value == 1);


                this.device.SetVariableValue(device.WhatProgramType.ToString() + "::UCPTlmoOptions", myBits.CombineArray());


            }
        }

        /// <summary>
        /// Bits 49, 48 and 47 of nvoUnitAlarms report pressure, heating and cooling reset, in that
        /// order, across this property and the next two. Each of the three reads and parses the
        /// alarm string on its own and returns "--" on failure.
        /// </summary>
        public string PressureResetActive
        {
            get
            {
                try
                {

                    Q1.cSNVT_State_64BitString b = new Q1.cSNVT_State_64BitString(this.device.GetVariableValue("nvoUnitAlarms"));

                    if (b.GetBit(49))
                    {
                        return "Pressure Reset Active";
                    }
                    return "No Pressure Reset";
                }
                catch { }
                return "--";

            }
        }

        /// <summary>
        /// Heating reset comes from bit 48 of the same alarm string used for pressure reset.
        /// </summary>
        public string HeatingResetActive
        {
            get
            {
                try
                {

                    Q1.cSNVT_State_64BitString b = new Q1.cSNVT_State_64BitString(this.device.GetVariableValue("nvoUnitAlarms"));

                    if (b.GetBit(48))
                    {
                        return "Heating Reset Active";
                    }
                    return "No Heating Reset";
                }
                catch { }
                return "--";

            }
        }

        /// <summary>
        /// Cooling reset comes from bit 47.
        /// </summary>
        public string CoolingResetActive
        {
            get
            {
                try
                {

                    Q1.cSNVT_State_64BitString b = new Q1.cSNVT_State_64BitString(this.device.GetVariableValue("nvoUnitAlarms"));

                    if (b.GetBit(47))
                    {
                        return "Cooling Reset Active";
                    }
                    return "No Cooling Reset";
                }
                catch { }
                return "--";

            }
        }

      
       /// <summary>
       /// Uses the dedicated nvoEffHtDATempSP when the device's variable list contains it, and the
       /// shared nvoEffDATempSP otherwise. Failures return the text of DEV_COMM. The setter ignores
       /// its value, so a two-way binding cannot change the setpoint.
       /// </summary>
       public string HeatingSupplyAirSetpoint
        {
            get
            {
                try
                {
                   if (this.device.LnsStringCommon.GetNetworkVariable("nvoEffHtDATempSP") != null)
                   {
                       return this.device.GetVariableValue("nvoEffHtDATempSP");
                   }
                   return this.device.GetVariableValue("nvoEffDATempSP");
                }
                catch { }
                return ERROR_DISPLAY.DEV_COMM.ToString();
            }
            set
            {
     
            }
        }

        /// <summary>
        /// Cooling mirror of HeatingSupplyAirSetpoint. It prefers nvoEffClDATempSP and falls back
        /// to the same shared nvoEffDATempSP, so on devices without the dedicated variables both
        /// properties show the same value.
        /// </summary>
        public string CoolingSupplyAirSetpoint
        {
            get
            {
                try
                {

                    if (this.device.LnsStringCommon.GetNetworkVariable("nvoEffClDATempSP") != null)
                    {
                        return this.device.GetVariableValue("nvoEffClDATempSP");
                    }
                    return this.device.GetVariableValue("nvoEffDATempSP");
                }
                catch { }
                return ERROR_DISPLAY.DEV_COMM.ToString();
            }
            set
            {
      
            }
        }

        /// <summary>
        /// Returns the reading of the first physical input assigned COOL_COIL_DISCHARGE_TEMP, and
        /// nvoDischAirTemp when no input has that assignment. The loop count comes from
        /// ActiveUis.Length while the element read is PhysicalInputs at the same index. Any
        /// exception returns the text of DEV_COMM.
        /// </summary>
        public string CoolingSupplyAirTemperature
        {
            get{

                try
                {

                    for (short i = 0; i < this.device.ActiveUis.Length; i++)
                    {
                        if (this.device.PhysicalInputs[i].Assignment == "COOL_COIL_DISCHARGE_TEMP")
                        {
                                return this.device.PhysicalInputs[i].Value;
                            
                        }
                    }

                    return this.device.GetVariableValue("nvoDischAirTemp");
                }
                catch { }
                return ERROR_DISPLAY.DEV_COMM.ToString();
            }
            set
            {
            }
        }

        /// <summary>
        /// Checks bits in priority order 2, 38, 50, so when several alarms are set only the first
        /// is reported. For example, bits 38 and 50 both set gives "Fan in Hand Alarm". "--" means
        /// the alarm string could not be read or parsed.
        /// </summary>
        public string SFanAlarm
        {
            get
            {
                try
                {

                    Q1.cSNVT_State_64BitString b = new Q1.cSNVT_State_64BitString(this.device.GetVariableValue("nvoUnitAlarms"));

                    if (b.GetBit(2))
                    {
                        return "Fan Proof Alarm";
                    }
                    if (b.GetBit(38))
                    {
                        return "Fan in Hand Alarm";
                    }
                    if (b.GetBit(50))
                    {
                        return "Belt Loss Alarm";
                    }
                    return "Fan Normal";

                }
                catch { }
                return "--";

            }

        }

        /// <summary>
        /// Return-fan counterpart of SFanAlarm, using bits 31, 39 and 51 in the same priority order
        /// and the same message texts.
        /// </summary>
        public string RFanAlarm
        {
            get
            {
                try
                {
                    Q1.cSNVT_State_64BitString b = new Q1.cSNVT_State_64BitString(this.device.GetVariableValue("nvoUnitAlarms"));
                    if (b.GetBit(31))
                    {
                        return "Fan Proof Alarm";
                    }
                    if (b.GetBit(39))
                    {
                        return "Fan in Hand Alarm";
                    }
                    if (b.GetBit(51))
                    {
                        return "Belt Loss Alarm";
                    }
                    return "Fan Normal";

                }
                catch { }
                return "--";

            }

        }

       /// <summary>
       /// Bit 11 of UCPTlmoOptions as a 1 or 0 flag. This bit is separate from bit 11 of
       /// nvoUnitAlarms, which SpaceDeHumidifyEnabled reads.
       /// </summary>
       public double UseCoolingForDehum
       {
           get
           {
               try
               {
                   cSNVT_State_64BitString myBits = new cSNVT_State_64BitString(this.device.GetVariableValue(device.WhatProgramType.ToString() + "::UCPTlmoOptions"));

                   if (myBits.GetBit(11))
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
               cSNVT_State_64BitString myBits = new cSNVT_State_64BitString(this.device.GetVariableValue(device.WhatProgramType.ToString() + "::UCPTlmoOptions"));

               myBits.SetBit(11, value == 1);


               this.device.SetVariableValue(device.WhatProgramType.ToString() + "::UCPTlmoOptions", myBits.CombineArray());


           }
       }

       /// <summary>
       /// Bit 10 of UCPTlmoOptions, with the same flag and read-modify-write rules as the other
       /// single-bit options.
       /// </summary>
       public double UseHeatingForReheat
       {
           get
           {
               try
               {
                   cSNVT_State_64BitString myBits = new cSNVT_State_64BitString(this.device.GetVariableValue(device.WhatProgramType.ToString() + "::UCPTlmoOptions"));

                   if (myBits.GetBit(10))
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
               cSNVT_State_64BitString myBits = new cSNVT_State_64BitString(this.device.GetVariableValue(device.WhatProgramType.ToString() + "::UCPTlmoOptions"));

               myBits.SetBit(10, value == 1);


               this.device.SetVariableValue(device.WhatProgramType.ToString() + "::UCPTlmoOptions", myBits.CombineArray());


           }
       }

       public double ReheatSetpoint
       {
           get
           {
               try
               {
                   return Convert.ToDouble(this.device.GetVariableValue("nvoReheat::SCPTmaxDischargeAirHeatingSetpoint")); ;
               }
               catch { }
               return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value;
           }
           set
           {
               this.device.SetVariableValue("nvoReheat::SCPTmaxDischargeAirHeatingSetpoint", value.ToString());
           }
       }

       /// <summary>
       /// Despite the numeric type, this is bit 9 of UCPTlmoOptions exposed as a 1 or 0 flag, not a
       /// deadband amount.
       /// </summary>
       public double HumidityDeadband
       {
           get
           {
               try
               {
                   cSNVT_State_64BitString myBits = new cSNVT_State_64BitString(this.device.GetVariableValue(device.WhatProgramType.ToString() + "::UCPTlmoOptions"));

                   if (myBits.GetBit(9))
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
               cSNVT_State_64BitString myBits = new cSNVT_State_64BitString(this.device.GetVariableValue(device.WhatProgramType.ToString() + "::UCPTlmoOptions"));

               myBits.SetBit(9, value == 1);


               this.device.SetVariableValue(device.WhatProgramType.ToString() + "::UCPTlmoOptions", myBits.CombineArray());


           }
       }



       //SpaceHum
       public double SpaceHumidifySetpoint
       {
           // Reads the SCPTminRnge property of nviSpaceRH. SpaceDeHumidifySetpoint reads
           // SCPTmaxRnge of the same variable, so the two properties edit the minimum and maximum
           // range properties of one variable.
           get
           {
               try
               {
                   return Convert.ToDouble(this.device.GetVariableValue("nviSpaceRH::SCPTminRnge")); ;
               }
               catch { }
               return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value;
           }
           set
           {
               this.device.SetVariableValue("nviSpaceRH::SCPTminRnge", value.ToString());
           }
       }

       public double SpaceDeHumidifySetpoint
       {
           // SCPTmaxRnge counterpart. A failed parse returns ERROR_FLAG_NUMBER, and writes are not
           // range-checked against the minimum.
           get
           {
               try
               {
                   return Convert.ToDouble(this.device.GetVariableValue("nviSpaceRH::SCPTmaxRnge")); ;
               }
               catch { }
               return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value;
           }
           set
           {
               this.device.SetVariableValue("nviSpaceRH::SCPTmaxRnge", value.ToString());
           }
       }

       /// <summary>
       /// Bit 12 of nvoUnitAlarms. A read or parse failure returns false, which is
       /// indistinguishable from a clear bit.
       /// </summary>
       public bool SpaceHumidifyEnabled
       {
           get
           {
               try
               {
                   cSNVT_State_64BitString b = new cSNVT_State_64BitString(this.device.GetVariableValue("nvoUnitAlarms"));

                   if (b.GetBit(12))
                   {
                       return true;
                   }
                   return false;
               }
               catch { }
               return false;

           }
       }

     

       /// <summary>
       /// Bit 11 of nvoUnitAlarms, with the same rule that a failure reads as false.
       /// </summary>
       public bool SpaceDeHumidifyEnabled
       {
           get
           {
               try
               {
                   cSNVT_State_64BitString b = new cSNVT_State_64BitString(this.device.GetVariableValue("nvoUnitAlarms"));
                   if (b.GetBit(11))
                   {
                       return true;
                   }
                   return false;
               }
               catch { }
               return false;

           }
       }

       /// <summary>
       /// Numeric SCPTminSetpoint of nvoExhFanOnOff. Despite the name, the getter returns the
       /// stored number, not a 1 or 0 flag.
       /// </summary>
       public double ExFanEnable
       {
           get
           {
               try
               {
                   return Convert.ToDouble(this.device.GetVariableValue("nvoExhFanOnOff::SCPTminSetpoint")); ;
               }
               catch { }
               return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value;
           }
           set
           {
               this.device.SetVariableValue("nvoExhFanOnOff::SCPTminSetpoint", value.ToString());
           }
       }

      

       /// <summary>
       /// Bit 14 of UCPTlmoOptions as a 1 or 0 flag.
       /// </summary>
       public double DisableCompInHeat
       {
           get
           {
               try
               {
                   cSNVT_State_64BitString myBits = new cSNVT_State_64BitString(this.device.GetVariableValue(device.WhatProgramType.ToString() + "::UCPTlmoOptions"));

                   if (myBits.GetBit(14))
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
               cSNVT_State_64BitString myBits = new cSNVT_State_64BitString(this.device.GetVariableValue(device.WhatProgramType.ToString() + "::UCPTlmoOptions"));

               myBits.SetBit(14, value == 1);


               this.device.SetVariableValue(device.WhatProgramType.ToString() + "::UCPTlmoOptions", myBits.CombineArray());


           }
       }

       /// <summary>
       /// Bit 2 of UCPTlmoOptions. This is unrelated to bit 2 of nvoUnitAlarms, which SFanAlarm
       /// reads.
       /// </summary>
       public double RevValveCommand
       {
           get
           {
               try
               {
                   cSNVT_State_64BitString myBits = new cSNVT_State_64BitString(this.device.GetVariableValue(device.WhatProgramType.ToString() + "::UCPTlmoOptions"));

                   if (myBits.GetBit(2))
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
               cSNVT_State_64BitString myBits = new cSNVT_State_64BitString(this.device.GetVariableValue(device.WhatProgramType.ToString() + "::UCPTlmoOptions"));

               myBits.SetBit(2, value == 1);


               this.device.SetVariableValue(device.WhatProgramType.ToString() + "::UCPTlmoOptions", myBits.CombineArray());


           }
       }

    /// <summary>
    /// Bit 25 of UCPTlmoOptions as a 1 or 0 flag.
    /// </summary>
    public   double BypassOutputDisplay
       {
           get
           {
               try
               {
                   cSNVT_State_64BitString myBits = new cSNVT_State_64BitString(this.device.GetVariableValue(device.WhatProgramType.ToString() + "::UCPTlmoOptions"));

                   if (myBits.GetBit(25))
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
               cSNVT_State_64BitString myBits = new cSNVT_State_64BitString(this.device.GetVariableValue(device.WhatProgramType.ToString() + "::UCPTlmoOptions"));

               myBits.SetBit(25, value == 1);

   
               this.device.SetVariableValue(device.WhatProgramType.ToString() + "::UCPTlmoOptions", myBits.CombineArray());


           }
       }

       /// <summary>
       /// Matches by exact runtime type, so an instance of a subclass of either type gives false,
       /// any other object gives false, and a null zone throws at GetType(). A zone counts as self
       /// when its DeviceName equals the device's Name under case-sensitive string equality.
       /// </summary>
       private bool ZoneIsSelf(object zone)
        {


           

            if (zone.GetType() == typeof(cLnsTargetVariable))
            {
                return (zone as cLnsTargetVariable).DeviceName == device.Name;
            }

            if (zone.GetType() == typeof(cLnsVariable))
            {
                return (zone as cLnsVariable).DeviceName == device.Name;
            }

            return false;

        }

       /// <summary>
       /// Reading this property refreshes TargetZones and HubZones as a side effect. It loads the
       /// targets and hubs of nviZoneInfo, drops entries that point back at this device, and
       /// returns the total of what remains. For example, 3 targets and 2 hubs, one target being
       /// this device, give 4. Any exception returns 0, and with a null device the current counts
       /// of the two collections are returned.
       /// </summary>
       public double BoundZoneCount
       {
           get
           {
               try
               {
                   if (device != null)
                   {
                       

                       // A null result from GetNetworkVariable makes the next line throw, and the
                       // catch below turns that into a count of 0.
                       var targets = this.device.LnsStringCommon.GetNetworkVariable("nviZoneInfo");

                       targets.LoadTargets(ref this.device.LnsStringCommon);
                       TargetZones = targets.TargetVariables;
                       targets.LoadHubs(ref this.device.LnsStringCommon);
                       HubZones = targets.HubVariables;

                       // Iterates over a ToList snapshot because removing from an
                       // ObservableCollection while enumerating that same collection throws
                       // InvalidOperationException.
                       var query = TargetZones.ToList();
                       foreach (cLnsTargetVariable var in query)
                       {
                           if (ZoneIsSelf(var))
                           {
                               TargetZones.Remove(var);
                           }
                           
                       }

                       var query2 = HubZones.ToList();
                       foreach (cLnsVariable var in query2)
                       {
                           if (ZoneIsSelf(var))
                           {
                               HubZones.Remove(var);
                           }

                       }
                   }
               }
               catch { return 0; }

               return TargetZones.Count + HubZones.Count;

           }
       } 

      

       /// <summary>
       /// The FlowOvr field of the nvoUnitInfo record parsed in AIRSIDE format. Any parse failure
       /// returns ERROR_FLAG_NUMBER. There is no setter.
       /// </summary>
       public double ZoneDamperMinimumOffset
       {
           get {
               try
               {


                   cUnitInfo info = new cUnitInfo(this.device.GetVariableValue("nvoUnitInfo"), cUnitInfo.GAIN_FORMAT_TYPE.AIRSIDE);
                   return info.FlowOvr;
               }
               catch
               { }
               return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value;
           }
       
       }

       public double DuctPressureSetpoint
       {
           get
           {
               try
               {
                   return Convert.ToDouble(this.device.GetVariableValue("nviDuctStaticSP")); ;
               }
               catch { }
               return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value;
           }
           set
           {
               this.device.SetVariableValue("nviDuctStaticSP", value.ToString());
           }
       }

       /// <summary>
       /// The count is taken from the string returned by a SetVariableValue call with the fixed
       /// arguments shown, not from GetVariableValue, so every read performs that call. A reply
       /// that does not parse as a double, or an exception, gives 0.
       /// </summary>
       public double ZoneCount
       {
           get
           {
               try
               {
                  double val = 0;
                   if (double.TryParse(this.device.SetVariableValue("398::1", "-7"), out val))
                   {
                       return val;
                   }
                   else
                   {
                       return 0;
                   }
               }
               catch { }
               return 0;
           }

          
       }

       /// <summary>
       /// Bit 46 of nvoUnitAlarms. Unlike the other alarm flags, a failed read reports true.
       /// </summary>
       public bool ZoneBeingIgnored
       {

           get
           {
               try
               {
                 
                   cSNVT_State_64BitString b = new cSNVT_State_64BitString(this.device.GetVariableValue("nvoUnitAlarms"));

                   if (b.GetBit(46))
                   {
                       return true;
                   }
                   return false;
               }
               catch { }
               return true;
            }

       } 

       /// <summary>
       /// Bit 27 of UCPTlmoOptions. A failed getter returns ERROR_FLAG_NUMBER, and the setter sets
       /// the bit only for exactly 1.
       /// </summary>
       public double IgnoreWhileAlarmed
       {
           get
           {
               try
               {
                  
                   cSNVT_State_64BitString b = new cSNVT_State_64BitString(this.device.GetVariableValue(device.WhatProgramType.ToString() + "::UCPTlmoOptions"));

                   if (b.GetBit(27))
                   {
                       return 1;
                   }
                   return 0;
               }
               catch { }
               return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value;
            }
           set
           {
               cSNVT_State_64BitString myBits = new cSNVT_State_64BitString(this.device.GetVariableValue(device.WhatProgramType.ToString() + "::UCPTlmoOptions"));

               myBits.SetBit(27, value == 1);


               this.device.SetVariableValue(device.WhatProgramType.ToString() + "::UCPTlmoOptions", myBits.CombineArray());
              

           }

       } 

       /// <summary>
       /// Returns the node object's SCPTlocation, or "Channel.Name" of the device when that text is
       /// null or empty; for example, channel "Ch1" and name "AHU1" give "Ch1.AHU1". A failure
       /// returns ERROR_FLAG_NUMBER as text. The setter writes the string as given, so writing an
       /// empty string makes later reads show the channel form.
       /// </summary>
       public string Location
       {

           get
           {

               try
               {
                   string info = this.device.GetVariableValue("NodeObject::SCPTlocation");
                   
                 
                   if(string.IsNullOrEmpty(info))
                   {
                       return device.Channel + "." + device.Name;
                   }
                   return info;
               }
               catch
               {
               }
               return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value.ToString();
               } 
           set
           {
               this.device.SetVariableValue("NodeObject::SCPTlocation" , value);
           }
       }

       /// <summary>
       /// Bit 23 of UCPTlmoOptions as a 1 or 0 flag.
       /// </summary>
       public double ZoneSetbackControl
       {
           get
           {
               try
               {
                   cSNVT_State_64BitString myBits = new cSNVT_State_64BitString(this.device.GetVariableValue(device.WhatProgramType.ToString() + "::UCPTlmoOptions"));

                   if (myBits.GetBit(23))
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

               cSNVT_State_64BitString myBits = new cSNVT_State_64BitString(this.device.GetVariableValue(device.WhatProgramType.ToString() + "::UCPTlmoOptions"));

               myBits.SetBit(23, value == 1);

              
               this.device.SetVariableValue(device.WhatProgramType.ToString() + "::UCPTlmoOptions", myBits.CombineArray());

               

           }
       }

       /// <summary>
       /// Numeric SCPTmanOvrTime of nviOccCmd. OccOvrPerPush below edits SCPTbypassTime on the same
       /// variable.
       /// </summary>
       public double OccOvrMaxTime
       {
           get
           {
               try
               {
                   return Convert.ToDouble(this.device.GetVariableValue("nviOccCmd::SCPTmanOvrTime"));
               }
               catch { }
               return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value;
           }
           set
           {
               this.device.SetVariableValue("nviOccCmd::SCPTmanOvrTime", value.ToString());
           }
       }

       /// <summary>
       /// Numeric SCPTbypassTime of nviOccCmd. The getter and setter follow the same parse and
       /// write rules as OccOvrMaxTime.
       /// </summary>
       public double OccOvrPerPush
       {
           get
           {
               try
               {
                   return Convert.ToDouble(this.device.GetVariableValue("nviOccCmd::SCPTbypassTime"));
               }
               catch { }
               return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value;
           }
           set
           {
               this.device.SetVariableValue("nviOccCmd::SCPTbypassTime", value.ToString());
           }
       }

       /// <summary>
       /// Maps SCPTdefOutput of nviOccCmd to a display and enum pair. Any unlisted text, including
       /// an error reply, shows as Occupied with EnumString OC_OCCUPIED. The setter writes the
       /// chosen EnumString, and neither accessor catches exceptions.
       /// </summary>
       public Q1.GENERIC_ENUM FailsafeOccupancy
       {
           get
           {
               switch (this.device.GetVariableValue("nviOccCmd::SCPTdefOutput"))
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
               this.device.SetVariableValue("nviOccCmd::SCPTdefOutput", value.EnumString);
           }
       }

       /// <summary>
       /// Takes the first comma-separated field of nviOccSchedule. When that field contains OC_NUL,
       /// the full nviOccCmd string, not split, replaces it before mapping to display text. For
       /// example, a schedule starting "OC_NUL," with nviOccCmd "OC_STANDBY" gives "Standby".
       /// Unknown states are returned as they stand, and a reply without a comma skips the mapping
       /// and is returned whole.
       /// </summary>
       public string ScheduledOccupancy
       {
           get
           {
               string[] res = this.device.GetVariableValue("nviOccSchedule").Split(',');
               if (res.Length > 1)
               {
                   if (res[0].Contains("OC_NUL"))
                   {
                       res[0] = this.device.GetVariableValue("nviOccCmd");
                   }
                   switch (res[0])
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
                           return res[0];
                   }
               }
               return res[0];
           }
       }

       /// <summary>
       /// Six setpoints share one composite SCPTsetPnts record. Each getter parses the record and
       /// returns one field. Each setter re-reads the record, changes one field and writes the
       /// whole record back, so the other five fields are written with the values just read.
       /// </summary>
       public double OccHeatSetpoint
       {
           get
           {
               try
               {
                   cSCPTsetPnts val = new cSCPTsetPnts(this.device.GetVariableValue(device.WhatProgramType.ToString() + "::SCPTsetPnts"));

                   return val.OccHeat;

               }
               catch { }
               return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value;
           }
           set
           {
               cSCPTsetPnts val = new cSCPTsetPnts(this.device.GetVariableValue(device.WhatProgramType.ToString() + "::SCPTsetPnts"));
               val.OccHeat = value;

               this.device.SetVariableValue(device.WhatProgramType.ToString() + "::SCPTsetPnts", val.ToString());
           }
       }
       /// <summary>
       /// Occupied cooling field of the shared setpoint record. Its setter has no exception
       /// handling, so a failed read prevents the write.
       /// </summary>
       public double OccCoolSetpoint
       {
           get
           {
               try
               {
                   cSCPTsetPnts val = new cSCPTsetPnts(this.device.GetVariableValue(device.WhatProgramType.ToString() + "::SCPTsetPnts"));

                   return val.OccCool;

               }
               catch { }
               return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value;
           }
           set
           {
               cSCPTsetPnts val = new cSCPTsetPnts(this.device.GetVariableValue(device.WhatProgramType.ToString() + "::SCPTsetPnts"));
               val.OccCool = value;

               this.device.SetVariableValue(device.WhatProgramType.ToString() + "::SCPTsetPnts", val.ToString());
           }

       }
       public double SbyHeatSetpoint
       {
           get
           {
               try
               {
                   cSCPTsetPnts val = new cSCPTsetPnts(this.device.GetVariableValue(device.WhatProgramType.ToString() + "::SCPTsetPnts"));

                   return val.StandbyHeat;

               }
               catch { }
               return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value;
           }
           set
           {
               cSCPTsetPnts val = new cSCPTsetPnts(this.device.GetVariableValue(device.WhatProgramType.ToString() + "::SCPTsetPnts"));
               val.StandbyHeat = value;

               this.device.SetVariableValue(device.WhatProgramType.ToString() + "::SCPTsetPnts", val.ToString());
           }
       }
       public double SbyCoolSetpoint
       {
           get
           {
               try
               {
                   cSCPTsetPnts val = new cSCPTsetPnts(this.device.GetVariableValue(device.WhatProgramType.ToString() + "::SCPTsetPnts"));

                   return val.StandbyCool;

               }
               catch { }
               return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value;
           }
           set
           {
               cSCPTsetPnts val = new cSCPTsetPnts(this.device.GetVariableValue(device.WhatProgramType.ToString() + "::SCPTsetPnts"));
               val.StandbyCool = value;

               this.device.SetVariableValue(device.WhatProgramType.ToString() + "::SCPTsetPnts", val.ToString());
           }
       }

       /// <summary>
       /// The Uocc properties map to the UnOccCool and UnOccHeat fields of the same setpoint
       /// record.
       /// </summary>
       public double UoccCoolSetpoint
       {
           get
           {
               try
               {
                   cSCPTsetPnts val = new cSCPTsetPnts(this.device.GetVariableValue(device.WhatProgramType.ToString() + "::SCPTsetPnts"));

                   return val.UnOccCool;

               }
               catch { }
               return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value;
           }
           set
           {
               cSCPTsetPnts val = new cSCPTsetPnts(this.device.GetVariableValue(device.WhatProgramType.ToString() + "::SCPTsetPnts"));
               val.UnOccCool = value;

               this.device.SetVariableValue(device.WhatProgramType.ToString() + "::SCPTsetPnts", val.ToString());
           }
       }
       public double UoccHeatSetpoint
       {
           get
           {
               try
               {
                   cSCPTsetPnts val = new cSCPTsetPnts(this.device.GetVariableValue(device.WhatProgramType.ToString() + "::SCPTsetPnts"));

                   return val.UnOccHeat;

               }
               catch { }
               return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value;
           }
           set
           {
               cSCPTsetPnts val = new cSCPTsetPnts(this.device.GetVariableValue(device.WhatProgramType.ToString() + "::SCPTsetPnts"));
               val.UnOccHeat = value;

               this.device.SetVariableValue(device.WhatProgramType.ToString() + "::SCPTsetPnts", val.ToString());
           }

       }

       /// <summary>
       /// Decodes bits 18 and 19 through LmoOptionsDualBitConvertionToInt. 0 (neither set) is
       /// Average, 1 (only 19 set) is Maximum, and any other combination is shown as Minimum. The
       /// helper runs up to twice and reads the options each time.
       /// </summary>
       public MOTOR_FEEDBACK_TYPES MultiTempSensorType
       {
           get
           {
               if (this.LmoOptionsDualBitConvertionToInt(18, 19) == 0)
               {
                   return new MOTOR_FEEDBACK_TYPES() { DisplayName = "Average", FirstBit = 0, SecondBit = 0 };
               }
               else if (this.LmoOptionsDualBitConvertionToInt(18, 19) == 1)
               {
                   return new MOTOR_FEEDBACK_TYPES() { DisplayName = "Maximum", FirstBit = 0, SecondBit = 1 };
               }
               else
               {
                   return new MOTOR_FEEDBACK_TYPES() { DisplayName = "Minimum", FirstBit = 1, SecondBit = 1 };
               }

           }
           // Writes FirstBit to bit 18 and SecondBit to bit 19 in one read-modify-write, so
           // choosing Minimum sets both bits.
           set
           {
               cSNVT_State_64BitString myBits = new cSNVT_State_64BitString(this.device.GetVariableValue(device.WhatProgramType.ToString() + "::UCPTlmoOptions"));
               myBits.SetBit(18, value.FirstBit == 1);
               myBits.SetBit(19, value.SecondBit == 1);
               this.device.SetVariableValue(device.WhatProgramType.ToString() + "::UCPTlmoOptions", myBits.CombineArray());
            

           }

       }

       public double TLoadChangeOverDelay
       {
           get
           {
               try
               {
                   return Convert.ToDouble(this.device.GetVariableValue("nvoTerminalLoad::SCPTdelayTime")); ;
               }
               catch { }
               return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value;
           }
           set
           {
               this.device.SetVariableValue("nvoTerminalLoad::SCPTdelayTime", value.ToString());
           }
       }

       /// <summary>
       /// Numeric default output of nvoTerminalLoad. UnitType's setter writes 0, 100 or -100 here
       /// according to the button picked.
       /// </summary>
       public double TLoadFailSafe
       {
           get
           {
               try
               {
                   return Convert.ToDouble(this.device.GetVariableValue("nvoTerminalLoad::SCPTdefOutput")); ;
               }
               catch { }
               return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value;
           }
           set
           {
               this.device.SetVariableValue("nvoTerminalLoad::SCPTdefOutput", value.ToString());
           }
       }

        /// <summary>
        /// The getter wraps the raw UCPTequipmentType text without checking it against known types.
        /// A read failure yields EQ_TYPE_NUL, which is the value device_VariableUpdateComplete then
        /// sees.
        /// </summary>
        public Q1.EQUIPMENT_TYPE UnitType
        {
            get
            {
                try
                {
                    return new Q1.EQUIPMENT_TYPE() { Enum = this.device.GetVariableValue(device.WhatProgramType.ToString() + "::UCPTequipmentType") };
                }
                catch { }
                return new Q1.EQUIPMENT_TYPE() { Enum = "EQ_TYPE_NUL" };
            }
            // For the four primary-air equipment types, the setter first shows a modal message box
            // with three choices and stores the fail-safe terminal load from the answer. Other
            // types skip the dialog. The equipment type is written only afterwards, and UnitType
            // is then notified. Because the setter creates a WPF window, it has to run on the UI
            // thread.
            set
            {
                switch (value.Enum)
                {
                    case "PRI_AIR_COOL":

                        // The buttons map in order to 0, 100 and -100. Any other result leaves
                        // TLoadFailSafe unchanged. TLoadFailSafe's setter catches nothing, so a
                        // failed write there stops the equipment type from being written.
                        switch (new WpfLnsControlLibrary.CustomControls.CustomWindows.CustomMessageBox(null, TextAlignment.Center).Show("You should set the default mode for when there is no zones attached or there is an communications problem.", new string[] { "Fan Only", "Cooling", "Heating" }, "Default Setting"))
                        {
                            case CustomMessageBoxResult.BUTTON1:
                                this.TLoadFailSafe = 0;
                                break;
                            case CustomMessageBoxResult.BUTTON2:
                                this.TLoadFailSafe = 100;
                                break;
                            case CustomMessageBoxResult.BUTTON3:
                                this.TLoadFailSafe = -100;
                                break;
                        }
                        break;
                    case "PRI_AIR_HEAT":
                        switch (new WpfLnsControlLibrary.CustomControls.CustomWindows.CustomMessageBox(null, TextAlignment.Center).Show("You should set the default mode for when there is no zones attached or there is an communications problem.", new string[] { "Fan Only", "Cooling", "Heating" }, "Default Setting"))
                        {
                            case CustomMessageBoxResult.BUTTON1:
                                this.TLoadFailSafe = 0;
                                break;
                            case CustomMessageBoxResult.BUTTON2:
                                this.TLoadFailSafe = 100;
                                break;
                            case CustomMessageBoxResult.BUTTON3:
                                this.TLoadFailSafe = -100;
                                break;
                        }
                        break;
                    case "PRI_AIR_COOL_THEN_HEAT":
                        switch (new WpfLnsControlLibrary.CustomControls.CustomWindows.CustomMessageBox(null, TextAlignment.Center).Show("You should set the default mode for when there is no zones attached or there is an communications problem.", new string[] { "Fan Only", "Cooling", "Heating" }, "Default Setting"))
                        {
                            case CustomMessageBoxResult.BUTTON1:
                                this.TLoadFailSafe = 0;
                                break;
                            case CustomMessageBoxResult.BUTTON2:
                                this.TLoadFailSafe = 100;
                                break;
                            case CustomMessageBoxResult.BUTTON3:
                                this.TLoadFailSafe = -100;
                                break;
                        }
                        break;
                    case "PRI_AIR_HEAT_THEN_COOL":
                        switch (new WpfLnsControlLibrary.CustomControls.CustomWindows.CustomMessageBox(null, TextAlignment.Center).Show("You should set the default mode for when there is no zones attached or there is an communications problem.", new string[] { "Fan Only", "Cooling", "Heating" }, "Default Setting"))
                        {
                            case CustomMessageBoxResult.BUTTON1:
                                this.TLoadFailSafe = 0;
                                break;
                            case CustomMessageBoxResult.BUTTON2:
                                this.TLoadFailSafe = 100;
                                break;
                            case CustomMessageBoxResult.BUTTON3:
                                this.TLoadFailSafe = -100;
                                break;
                        }
                        break;
                }
                this.device.SetVariableValue(device.WhatProgramType.ToString() + "::UCPTequipmentType", value.Enum);
                OnPropertyChange("UnitType");
            }
        }

        /// <summary>
        /// The CoolRequired field of nvoZoneInfo parsed in AIRSIDE format. A parse failure returns
        /// ERROR_FLAG_NUMBER.
        /// </summary>
        public double ZoneAvgCooling
        {
            get
            {
                try
                {


                    cZoneInfo info = new cZoneInfo(this.device.GetVariableValue("nvoZoneInfo"), cZoneInfo.GAIN_FORMAT_TYPE.AIRSIDE);
                    return info.CoolRequired;
                }
                catch
                { }
                return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value;
            }
        }

        /// <summary>
        /// Bit 1 of UCPTlmoOptions as a 1 or 0 flag.
        /// </summary>
        public double CoolStart
        {
            get
            {
                try
                {
                    cSNVT_State_64BitString myBits = new cSNVT_State_64BitString(this.device.GetVariableValue(device.WhatProgramType.ToString() + "::UCPTlmoOptions"));

                    if (myBits.GetBit(1))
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
                cSNVT_State_64BitString myBits = new cSNVT_State_64BitString(this.device.GetVariableValue(device.WhatProgramType.ToString() + "::UCPTlmoOptions"));

                myBits.SetBit(1, value == 1);


                this.device.SetVariableValue(device.WhatProgramType.ToString() + "::UCPTlmoOptions", myBits.CombineArray());


            }

           
        }

        /// <summary>
        /// Bit 6 of UCPTlmoOptions. As with HumidityDeadband, the value is a flag and not an
        /// amount.
        /// </summary>
        public double CO2Deadband
        {
            get
            {
                try
                {
                    cSNVT_State_64BitString myBits = new cSNVT_State_64BitString(this.device.GetVariableValue(device.WhatProgramType.ToString() + "::UCPTlmoOptions"));

                    if (myBits.GetBit(6))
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
                cSNVT_State_64BitString myBits = new cSNVT_State_64BitString(this.device.GetVariableValue(device.WhatProgramType.ToString() + "::UCPTlmoOptions"));

                myBits.SetBit(6, value == 1);

                this.device.SetVariableValue(device.WhatProgramType.ToString() + "::UCPTlmoOptions", myBits.CombineArray());


            }
        }

        /// <summary>
        /// Bit 7 of UCPTlmoOptions as a 1 or 0 flag.
        /// </summary>
        public double Freeze
        {
            get
            {
                try
                {
                    cSNVT_State_64BitString myBits = new cSNVT_State_64BitString(this.device.GetVariableValue(device.WhatProgramType.ToString() + "::UCPTlmoOptions"));

                    if (myBits.GetBit(7))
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
                cSNVT_State_64BitString myBits = new cSNVT_State_64BitString(this.device.GetVariableValue(device.WhatProgramType.ToString() + "::UCPTlmoOptions"));

                myBits.SetBit(7, value == 1);

                this.device.SetVariableValue(device.WhatProgramType.ToString() + "::UCPTlmoOptions", myBits.CombineArray());


            }
        }

        /// <summary>
        /// Parsed with Convert.ToInt32 before widening to double, so a reply with a fractional part
        /// such as "12.5" throws FormatException and returns ERROR_FLAG_NUMBER.
        /// </summary>
        public double CO2Limit
        {
            get
            {
                try
                {
                    return Convert.ToInt32(this.device.GetVariableValue(device.WhatProgramType.ToString() + "::SCPTlimitCO2")); ;
                }
                catch { }
                return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value;
            }
            set
            {
                this.device.SetVariableValue(device.WhatProgramType.ToString() + "::SCPTlimitCO2", value.ToString());
            }
        }

        /// <summary>
        /// Bit 45 of nvoUnitAlarms reports economizing and takes priority over bit 8, CO2 flushing.
        /// With neither bit set, the alarm variable is read again: any reply other than the
        /// VAR_COMM text gives "Minimum Flow", and otherwise the VAR_COMM text is returned. If
        /// parsing throws, the raw reply is returned instead.
        /// </summary>
        public string InEconomizer
        {
            get
            {
                try
                {
                    cSNVT_State_64BitString myBits = new cSNVT_State_64BitString(this.device.GetVariableValue("nvoUnitAlarms"));

                    if (myBits.GetBit(45))
                    {
                        return "Economizing";
                    }
                    else if (myBits.GetBit(8))
                    {
                        return "CO2 flushing";
                    }
                    else if (this.device.GetVariableValue("nvoUnitAlarms") != ERROR_DISPLAY.VAR_COMM.ToString())
                    {
                        return "Minimum Flow";
                    }


                    return ERROR_DISPLAY.VAR_COMM.ToString();
                }
                catch
                {
                    return this.device.GetVariableValue("nvoUnitAlarms");
                }
            }

        }

        /// <summary>
        /// When the reply has no '?', the second space-separated token decides the text: "1" gives
        /// Enable, "0" gives Disable, and anything else gives the automatic choice. For example, a
        /// reply "x 0" splits into "x" and "0" and gives "Disable". A reply with a '?' is returned
        /// raw, and a reply with fewer than two tokens throws inside the try and is also returned
        /// raw.
        /// </summary>
        public string EconoMasterCommand
        {
            get
            {
                string res = this.device.GetVariableValue("nviEconEnable");
                try
                {
                    if (!res.Contains('?'))
                    {
                        if (res.Split(' ')[1] == "1")
                        {
                            return "Enable";

                        }
                        else if (res.Split(' ')[1] == "0")
                        {
                            return "Disable";
                        }

                        return "Auto-Device's Choice";
                    }


                }
                catch { return res; }

                return res;



            }
        }

        /// <summary>
        /// Parses UCPTeconConfig of nvoOADamper into a new object on each read. Edits made to a
        /// returned object reach the device only when that object is assigned back, because the
        /// setter writes its ToString.
        /// </summary>
        public Q1.cEconomizerConfig EconConfig
        {
            get
            {
                return new cEconomizerConfig(device.GetVariableValue("nvoOADamper::UCPTeconConfig"));
            }
            set
            {
                this.device.SetVariableValue("nvoOADamper::UCPTeconConfig", value.ToString());
            }

        }

        /// <summary>
        /// The HeatRequired field of the same nvoZoneInfo record that ZoneAvgCooling reads.
        /// </summary>
        public double ZoneAvgHeating
        {

            get
            {
                try
                {


                    cZoneInfo info = new cZoneInfo(this.device.GetVariableValue("nvoZoneInfo"), cZoneInfo.GAIN_FORMAT_TYPE.AIRSIDE);
                    return info.HeatRequired;
                }
                catch
                { }
                return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value;
            }

        }

        /// <summary>
        /// Bit 5 of UCPTlmoOptions as a 1 or 0 flag.
        /// </summary>
        public double HeatFailSafe
        {
            get
            {
                try
                {
                    cSNVT_State_64BitString myBits = new cSNVT_State_64BitString(this.device.GetVariableValue(device.WhatProgramType.ToString() + "::UCPTlmoOptions"));

                    if (myBits.GetBit(5))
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
                cSNVT_State_64BitString myBits = new cSNVT_State_64BitString(this.device.GetVariableValue(device.WhatProgramType.ToString() + "::UCPTlmoOptions"));

                myBits.SetBit(5, value == 1);

                this.device.SetVariableValue(device.WhatProgramType.ToString() + "::UCPTlmoOptions", myBits.CombineArray());


            }
        }

        /// <summary>
        /// Bit 4 of UCPTlmoOptions. It pairs with CoolStart's bit 1 in the same option string.
        /// </summary>
        public double HeatStart
        {
            get
            {
                try
                {
                    cSNVT_State_64BitString myBits = new cSNVT_State_64BitString(this.device.GetVariableValue(device.WhatProgramType.ToString() + "::UCPTlmoOptions"));

                    if (myBits.GetBit(4))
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
                cSNVT_State_64BitString myBits = new cSNVT_State_64BitString(this.device.GetVariableValue(device.WhatProgramType.ToString() + "::UCPTlmoOptions"));

                myBits.SetBit(4, value == 1);


                this.device.SetVariableValue(device.WhatProgramType.ToString() + "::UCPTlmoOptions", myBits.CombineArray());


            }

        }

        /// <summary>
        /// Divides the record's Flow by 2.1189 and then by 200, and rounds to one decimal with
        /// Math.Round, which rounds midpoints to even. For example, Flow 847.56 gives 400 and then
        /// 2.0, and Flow 635.67 gives 300 and then 1.5.
        /// </summary>
        public double ZoneMaxDamper
        {
            get
            {
                try
                {


                    cZoneInfo info = new cZoneInfo(this.device.GetVariableValue("nvoZoneInfo"), cZoneInfo.GAIN_FORMAT_TYPE.AIRSIDE);
                   return Math.Round(info.Flow / 2.1189 / 200,1);
                }
                catch
                { }
                return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value;
            }

        }

        /// <summary>
        /// Numeric UCPTalarmDelay of nviSupFanStatus.
        /// </summary>
        public double SFanAlarmDelay
        {
            get
            {
                try
                {
                    return Convert.ToDouble(this.device.GetVariableValue("nviSupFanStatus::UCPTalarmDelay")); ;
                }
                catch { }
                return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value;
            }
            set
            {
                this.device.SetVariableValue("nviSupFanStatus::UCPTalarmDelay", value.ToString());
            }
        }

        /// <summary>
        /// When the supply-fan alarm type has ThirdBit 1 (Duct Pressure), the raw limit is
        /// converted with ConvertRawTo for PRESSURE and multiplied by 10, and the setter divides by
        /// 10 before ConvertFrom, so the two scalings cancel. For example, a converted 0.15 shows
        /// as 1.5, and entering 1.5 stores the conversion of 0.15. For other alarm types the limit
        /// is a plain number.
        /// </summary>
        public double SFanAlarmSetpoint
        {
            get
            {
                try
                {

                   
                    string res = this.device.GetVariableValue("nviSupFanStatus::UCPTfanStatusLimit");
                    if (this.SFanAlarmType.ThirdBit == 1)
                    {
                        return (new WELVOBEX.cCommon().ConvertRawTo(res, UNIT_SYMBOL.PRESSURE)*10);
                    }
                    else
                    {
                        return Convert.ToDouble(res); ;
                     }
                }
                catch { }
                return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value;
            }
            set
            {
                if (this.SFanAlarmType.ThirdBit == 1)
                {
                    this.device.SetVariableValue("nviSupFanStatus::UCPTfanStatusLimit", new WELVOBEX.cCommon().ConvertFrom(value/10, UNIT_SYMBOL.PRESSURE));
                }
                else
                {
                    this.device.SetVariableValue("nviSupFanStatus::UCPTfanStatusLimit", value.ToString());
                }
            }
            
        }

        /// <summary>
        /// Numeric SCPTdelayTime of nvoFanSpeed.
        /// </summary>
        public double SFanOffDelay
        {
            get
            {
                try
                {
                    return Convert.ToDouble(this.device.GetVariableValue("nvoFanSpeed::SCPTdelayTime")); ;
                }
                catch { }
                return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value;
            }
            set
            {
                this.device.SetVariableValue("nvoFanSpeed::SCPTdelayTime", value.ToString());
            }
        }

        /// <summary>
        /// Exactly "HVF_CYCLE" gives 0, and any other reply, including an error text, gives 1. The
        /// setter writes HVF_CONTINUOUS for 1 and HVF_CYCLE for every other number.
        /// </summary>
        public double SFanRunType
        {
            get
            {
                if (this.device.GetVariableValue("nvoFanSpeed::SCPTfanOperation") == "HVF_CYCLE")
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
                this.device.SetVariableValue("nvoFanSpeed::SCPTfanOperation", (value == 1) ? "HVF_CONTINUOUS" : "HVF_CYCLE");
            }
        }

        /// <summary>
        /// Bits 3 and 29 form a two-bit code with bit 3 as the high-order bit, giving 0 to 3 in the
        /// order listed. For example, only bit 3 set gives 2, Modulating Fan Speed.
        /// </summary>
        public GENERIC_ENUM SFanSpeedType
        {
            get
            {
                try
                {
                    switch (this.LmoOptionsDualBitConvertionToInt(3, 29))
                    {
                        case 0: return new GENERIC_ENUM() { DisplayName = "Digital Fan Only", EnumString = "0" };
                        case 1: return new GENERIC_ENUM() { DisplayName = "Digital Fan w/Control", EnumString = "1" };
                        case 2: return new GENERIC_ENUM() { DisplayName = "Modulating Fan Speed", EnumString = "2" };
                        default: return new GENERIC_ENUM() { DisplayName = "Load Based Modulating", EnumString = "3" };
                    }
                }
                catch { }
                return new GENERIC_ENUM() { DisplayName = "Digital Fan Only", EnumString = "0" };
            }
            // The setter mirrors the getter's coding, so "2" sets bit 3 and clears bit 29 and
            // reads back as 2. An EnumString outside "0" to "3" leaves both bits as read and still
            // writes the string back.
            set
            {
                cSNVT_State_64BitString myBits = new cSNVT_State_64BitString(this.device.GetVariableValue(device.WhatProgramType.ToString() + "::UCPTlmoOptions"));

                switch (value.EnumString)
                {
                    case "0":
                        myBits.SetBit(3, false);
                        myBits.SetBit(29, false);
                        break;
                    case "1":
                        myBits.SetBit(3, false);
                        myBits.SetBit(29, true);
                        break;
                    case "2":
                        myBits.SetBit(3, true);
                        myBits.SetBit(29, false);
                        break;
                    case "3":
                        myBits.SetBit(3, true);
                        myBits.SetBit(29, true);
                        break;
                }

                this.device.SetVariableValue(device.WhatProgramType.ToString() + "::UCPTlmoOptions", myBits.CombineArray());
            }
        }

        /// <summary>
        /// Bit 12 is the high-order bit and bit 13 the low-order bit. Bit 30 is consulted only when
        /// both are clear, to tell Duct Pressure from Fan Command. If the options read fails, the
        /// helper returns 0 and the direct bit-30 read below then throws to the caller.
        /// </summary>
        public MOTOR_FEEDBACK_TYPES SFanAlarmType
        {
            get
            {
                if (this.LmoOptionsDualBitConvertionToInt(12, 13) == 0)
                {
                    if (new cSNVT_State_64BitString(this.device.GetVariableValue(device.WhatProgramType.ToString() + "::UCPTlmoOptions")).GetBit(30))
                    {
                        return new MOTOR_FEEDBACK_TYPES() { DisplayName = "Duct Pressure", FirstBit = 0, SecondBit = 0, ThirdBit = 1 };
                    }
                    else
                    {
                        return new MOTOR_FEEDBACK_TYPES() { DisplayName = "Fan Command", FirstBit = 0, SecondBit = 0 };
                    }
                }
                else if (this.LmoOptionsDualBitConvertionToInt(12, 13) == 1)
                {
                    return new MOTOR_FEEDBACK_TYPES() { DisplayName = "Fan Switch", FirstBit = 0, SecondBit = 1 };
                }
                else if (this.LmoOptionsDualBitConvertionToInt(12, 13) == 2)
                {
                    return new MOTOR_FEEDBACK_TYPES() { DisplayName = "Fan Amps", FirstBit = 1, SecondBit = 0 };
                }
                else
                {
                    return new MOTOR_FEEDBACK_TYPES() { DisplayName = "Network Feedback", FirstBit = 1, SecondBit = 1 };
                }

              
            }
            // Writes bits 12, 13 and 30 in one read-modify-write. Bit 30 is taken from ThirdBit
            // for every type, not only for Duct Pressure.
            set
            {
                cSNVT_State_64BitString myBits = new cSNVT_State_64BitString(this.device.GetVariableValue(device.WhatProgramType.ToString() + "::UCPTlmoOptions"));
                myBits.SetBit(12, value.FirstBit == 1);
                myBits.SetBit(13, value.SecondBit == 1);
                myBits.SetBit(30, value.ThirdBit == 1);
                this.device.SetVariableValue(device.WhatProgramType.ToString() + "::UCPTlmoOptions", myBits.CombineArray());
            }
        }

        /// <summary>
        /// Numeric UCPToffsetSpeed of nvoRetFanStatus. RFanFlowOffset edits SCPToffsetFlow on the
        /// same variable.
        /// </summary>
        public double RFanSpeedOffset
        {
            get
            {
                try
                {
                    return Convert.ToDouble(this.device.GetVariableValue("nvoRetFanStatus::UCPToffsetSpeed")); ;
                }
                catch { }
                return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value;
            }
            set
            {
                this.device.SetVariableValue("nvoRetFanStatus::UCPToffsetSpeed", value.ToString());
            }
        }

        /// <summary>
        /// Numeric SCPToffsetFlow of nvoRetFanStatus.
        /// </summary>
        public double RFanFlowOffset
        {
            get
            {
                try
                {
                    return Convert.ToDouble(this.device.GetVariableValue("nvoRetFanStatus::SCPToffsetFlow")); ;
                }
                catch { }
                return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value;
            }
            set
            {
                this.device.SetVariableValue("nvoRetFanStatus::SCPToffsetFlow", value.ToString());
            }
        }

        /// <summary>
        /// Plain numeric nviBldgStaticSP, with the same parse and write rules as
        /// DuctPressureSetpoint.
        /// </summary>
        public double BuildingPressSetpoint
        {
            get
            {
                try
                {
                    return Convert.ToDouble(this.device.GetVariableValue("nviBldgStaticSP")); ;
                }
                catch { }
                return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value;
            }
            set
            {
                this.device.SetVariableValue("nviBldgStaticSP", value.ToString());
            }
        }

        /// <summary>
        /// Bits 15 and 16 decode as 1 for Speed Tracking and 2 for Volumetric Tracking. 0 and 3
        /// both show as Building Pressure. The setter writes FirstBit to bit 15 and SecondBit to
        /// bit 16.
        /// </summary>
        public RETURN_FAN_SPEED_TYPE RFanSpeedType
        {
            get
            {
                if (this.LmoOptionsDualBitConvertionToInt(15, 16) == 1)
                {
                    return new RETURN_FAN_SPEED_TYPE() { DisplayName = "Speed Tracking", FirstBit = 0, SecondBit = 1 };
                }
                else if (this.LmoOptionsDualBitConvertionToInt(15, 16) == 2)
                {
                    return new RETURN_FAN_SPEED_TYPE() { DisplayName = "Volumetric Tracking", FirstBit = 1, SecondBit = 0 };
                }
                else
                {
                    return new RETURN_FAN_SPEED_TYPE() { DisplayName = "Building Pressure", FirstBit = 0, SecondBit = 0 };
                }

              
            }
            set
            {
                cSNVT_State_64BitString myBits = new cSNVT_State_64BitString(this.device.GetVariableValue(device.WhatProgramType.ToString() + "::UCPTlmoOptions"));
                myBits.SetBit(15, value.FirstBit == 1);
                myBits.SetBit(16, value.SecondBit == 1);
                this.device.SetVariableValue(device.WhatProgramType.ToString() + "::UCPTlmoOptions", myBits.CombineArray());
            }
        }

        /// <summary>
        /// Numeric UCPTalarmDelay of nviRetFanStatus.
        /// </summary>
        public double RFanAlarmDelay
        {
            get
            {
                try
                {
                    return Convert.ToDouble(this.device.GetVariableValue("nviRetFanStatus::UCPTalarmDelay")); ;
                }
                catch { }
                return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value;
            }
            set
            {
                this.device.SetVariableValue("nviRetFanStatus::UCPTalarmDelay", value.ToString());
            }
        }

        /// <summary>
        /// Unlike SFanAlarmSetpoint, the return-fan limit is always treated as a plain number, with
        /// no pressure conversion or scaling.
        /// </summary>
        public double RFanAlarmSetpoint
        {
            get
            {
                try
                {
                    return Convert.ToDouble(this.device.GetVariableValue("nviRetFanStatus::UCPTfanStatusLimit")); ;
                }
                catch { }
                return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value;
            }
            set
            {
                this.device.SetVariableValue("nviRetFanStatus::UCPTfanStatusLimit", value.ToString());
            }
        }

        /// <summary>
        /// Bits 20 and 21 decode directly to the four feedback types, 0 to 3. Unlike the supply
        /// fan, there is no third bit.
        /// </summary>
        public MOTOR_FEEDBACK_TYPES RFanAlarmType
        {
            get
            {
                if (this.LmoOptionsDualBitConvertionToInt(20, 21) == 0)
                {

                    return new MOTOR_FEEDBACK_TYPES() { DisplayName = "Fan Command", FirstBit = 0, SecondBit = 0 };

                }
                else if (this.LmoOptionsDualBitConvertionToInt(20, 21) == 1)
                {
                    return new MOTOR_FEEDBACK_TYPES() { DisplayName = "Fan Switch", FirstBit = 0, SecondBit = 1 };

                }
                else if (this.LmoOptionsDualBitConvertionToInt(20, 21) == 2)
                {
                    return new MOTOR_FEEDBACK_TYPES() { DisplayName = "Fan Amps", FirstBit = 1, SecondBit = 0 };
                }
                else
                {
                    return new MOTOR_FEEDBACK_TYPES() { DisplayName = "Network Feedback", FirstBit = 1, SecondBit = 1 };
                }

            }
            set
            {
                cSNVT_State_64BitString myBits = new cSNVT_State_64BitString(this.device.GetVariableValue(device.WhatProgramType.ToString() + "::UCPTlmoOptions"));
                myBits.SetBit(20, value.FirstBit == 1);
                myBits.SetBit(21, value.SecondBit == 1);
                this.device.SetVariableValue(device.WhatProgramType.ToString() + "::UCPTlmoOptions", myBits.CombineArray());
            }
        }

        /// <summary>
        /// Combines two UCPTlmoOptions bits into 0 to 3, with bit1 as the high-order bit. Bit1
        /// clear and bit2 set gives 1, and bit1 set and bit2 clear gives 2. The options variable is
        /// read and parsed once for each bit. Any exception returns 0, which callers cannot tell
        /// apart from both bits clear.
        /// </summary>
        private int LmoOptionsDualBitConvertionToInt(int bit1, int bit2)
        {
            try
            {
                bool isOnBit1 = new cSNVT_State_64BitString(this.device.GetVariableValue(device.WhatProgramType.ToString() + "::UCPTlmoOptions")).GetBit(bit1);
                bool isOnBit2 = new cSNVT_State_64BitString(this.device.GetVariableValue(device.WhatProgramType.ToString() + "::UCPTlmoOptions")).GetBit(bit2);



                if ((!isOnBit1) && (!isOnBit2))
                {
                    return 0;
                }
                else if ((!isOnBit1) && (isOnBit2))
                {
                    return 1;
                }
                else if ((isOnBit1) && (!isOnBit2))
                {
                    return 2;
                }
                else
                {
                    return 3;
                }
            }
            catch { }
            return 0;
        }





    }
}
