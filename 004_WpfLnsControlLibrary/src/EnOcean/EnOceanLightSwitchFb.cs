/*
 * Presents one switch block of a cQ1Device as a bindable view model, keyed by EquipmentObjectID,
 * by reading and writing its configuration and variable values on the device. Most settings go
 * through one space-separated data-scale string, which is parsed into DataScale, changed field by
 * field and written back whole. A second selection chooses the switch's input source from a list
 * with two fixed entries and the RPS devices in a shared observable collection; changes to that
 * collection and to device names rebuild the list. GetValues must run before the switch-type,
 * instance and invert members are used, and StopValues ends live output updates.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

using com.DradaDor.Lon;

using WELVOBEX;

using WpfLnsControlLibrary.CustomControls.CustomWindows;

namespace WpfLnsControlLibrary.EnOcean
{
  /// <summary>
  /// Every OnPropertyChange call also raises Updated, so listeners to Updated get one event per
  /// property name raised, including seven from ForcePropChanges.
  /// </summary>
  public class EnOceanLightSwitchFb : INotifyPropertyChanged
  {
    public cQ1Device device;
    /// <summary>
    /// Set by GetValues and cleared by StopValues; while it is false, device update completions
    /// raise no SwitchValue change.
    /// </summary>
    bool propagateUpdates;
    /// <summary>
    /// Zero-based index: object 0 maps to "switchObj[0]", "nvoSWOutput_1" and "nviSWInput_1".
    /// </summary>
    public int EquipmentObjectID;
    public event PropertyChangedEventHandler PropertyChanged;
    public event EventHandler Updated;


    public event EventHandler DeviceChanged;
    /// <summary>
    /// Raises PropertyChanged first, then Updated with null arguments, for every name passed in.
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



    public void GetValues()
    {
      // Parsed before ForcePropChanges so that InvertDigital and the switch-type getters read the
      // device's current scale rather than a null one.
      varDataScale = new DataScale(device.GetVariableValue(ProgramaticName + "::UCPTeoDataScale"));
      // The output variable is registered for refresh before propagateUpdates is set, so later
      // refresh completions can raise SwitchValue.
      device.LnsStringCommon.AddToUpdateList(VariableProgrammaticName);

      //Start tell property to get value of VariabeProgrammaticName when refreshed from Core
      propagateUpdates = true;
      this.ForcePropChanges();
    }
    public void StopValues()
    {
      //Stop telling property to get value of VariableProgrammaticName when refreshed from Core
      device.LnsStringCommon.RemoveFromUpdateList(VariableProgrammaticName);
      propagateUpdates = false;
    }
    public void ForcePropChanges()
    {
      OnPropertyChange("DisplayName");
      OnPropertyChange("InvertDigital");
      OnPropertyChange("ShowEnOceanOptions");
      OnPropertyChange("ShowSwitchPicture");
      OnPropertyChange("ShowInvertOptions");
      OnPropertyChange("ShowLockOption");
      OnPropertyChange("ShowQ1LonOptions");
    }



    /// <summary>
    /// Holds the eight fields of the data-scale string in a fixed order; the constructor and
    /// ToString use the same order, so a parsed value can be edited and written back.
    /// </summary>
    class DataScale
    {
      public int digitalType;
      public int buttonSignal;
      public double scaleMin;
      public double scaleMax;
      public double rangeMin;
      public double rangeMax;
      public double offSet;
      public int inv;

      public DataScale(string raw)
      {
        // Example: "64 8 0 100 0 100 0 0" gives digitalType 64 (Rocker) and buttonSignal 8 (Rocker
        // A). Fewer than eight fields, a non-numeric field or a null string lands in the catch.
        try
        {
          string[] valueSplit = raw.Split(' ');
          digitalType = Convert.ToInt32(valueSplit[0]);
          buttonSignal = Convert.ToInt32(valueSplit[1]);
          scaleMin = Convert.ToDouble(valueSplit[2]);
          scaleMax = Convert.ToDouble(valueSplit[3]);
          rangeMin = Convert.ToDouble(valueSplit[4]);
          rangeMax = Convert.ToDouble(valueSplit[5]);
          offSet = Convert.ToDouble(valueSplit[6]);
          inv = Convert.ToInt32(valueSplit[7]);

        }
        catch
        {
          // On any parse failure every field, including those already parsed, is set to the same
          // error value.
          this.digitalType = ERROR_DISPLAY.VAR_COMM.Value;
          this.buttonSignal = ERROR_DISPLAY.VAR_COMM.Value;
          this.scaleMin = ERROR_DISPLAY.VAR_COMM.Value;
          this.scaleMax = ERROR_DISPLAY.VAR_COMM.Value;
          this.rangeMin = ERROR_DISPLAY.VAR_COMM.Value;
          this.rangeMax = ERROR_DISPLAY.VAR_COMM.Value;
          this.offSet = ERROR_DISPLAY.VAR_COMM.Value;
          this.inv = ERROR_DISPLAY.VAR_COMM.Value;
        }
      }


      public override string ToString()
      {
        string data = digitalType.ToString() + " " + buttonSignal.ToString() + " " + scaleMin.ToString() + " " + scaleMax.ToString() + " " + rangeMin.ToString() + " " + rangeMax.ToString() + " " + offSet.ToString() + " " + inv.ToString();
        return data;
      }
    }




    /// <summary>
    /// Setting this to false suppresses exactly one DeviceChanged; the next SelectedEoDevice set
    /// resets it to true.
    /// </summary>
    public bool ProcessUpdateDeviceEvent = true;

    /// <summary>
    /// Subscribes to the device and the shared collection, builds the source list, then resolves
    /// the selected device by matching the stored index to EquipmentObjectID. Lookup failures are
    /// swallowed and leave no device selected.
    /// </summary>
    public EnOceanLightSwitchFb(int objectID, cQ1Device q1Dev, RegisteredEnOceanDevices regDevList)
    {
      EquipmentObjectID = objectID;
      device = q1Dev;
      device.VariableUpdateComplete += new EventHandler(device_VariableUpdateComplete);
      _regEoDevices = regDevList;
      _regEoDevices.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(_regEoDevices_CollectionChanged);
      MakeRegDeviceList();
      try
      {
        int regDevId = SelectedInputType;
        foreach (RegisteredEnOceanDevice dev in _regEoDevices)
        {
          if (dev.EquipmentObjectID == regDevId)
          {
            _regEoDevice = dev;
            break;
          }
        }
      }
      catch { }
    }
    public string VariableProgrammaticName { get { return "nvoSWOutput_" + (EquipmentObjectID + 1).ToString(); } }
    public string ProgramaticName { get { return "switchObj[" + EquipmentObjectID.ToString() + "]"; } }

    /// <summary>
    /// For example "Hall(Not Used)"; the setter ignores its value.
    /// </summary>
    public string ListName { get { return DisplayName + "(" + SelectedEoDevice.DisplayName + ")"; } set { } }
    public string DisplayName
    {
      get
      {
        try
        {
          return device.LnsStringCommon.GetLonMarkObject(ProgramaticName).Name;
        }
        catch
        {
        }
        return string.Empty;
      }
      set
      {
        // Returning here avoids an event log entry and a rename when the name is unchanged.
        if (DisplayName == value)
        {
          return;
        }

        string prid = value;

        string isIlegalName = "";
        // A name containing '.', '/', '\' or ':' is rejected.
        if (prid.Contains('.') || prid.Contains('/') || prid.Contains('\\') || prid.Contains(':'))
        {
          isIlegalName = "Names cannot contain any of the illegal characters forward slash(/), back slash(\\), and colon(:).";
        }
        // The name is also checked against every network variable name on the device; if both
        // checks fail, the duplicate message is the one shown.
        foreach (cLnsVariable nv in device.LnsStringCommon.LnsNetworkVariables)
        {
          if (prid.Equals(nv.VariableName))
          {
            isIlegalName = "Name already exist. Rename and try again";
          }
        }
        // The alarm window is shown and nothing on the device changes.
        if (!string.IsNullOrEmpty(isIlegalName))
        {
          new CustomAlarmWindow(isIlegalName);
          return;
        }




        // The event text records the old name, read before the object is renamed.
        device.UpdateEvents("Changed FB Name - From:" + device.LnsStringCommon.GetLonMarkObject(ProgramaticName).Name + " To:" + prid);
        cLnsLonMarkObject obj = device.LnsStringCommon.GetLonMarkObject(ProgramaticName);
        obj.Name = prid;
        device.LnsStringCommon.UpdateLonMarkObjectName(obj);
        OnPropertyChange("DisplayName");
        OnPropertyChange("ListName");
      }
    }

    private List<GENERIC_ENUM> _RegisteredEoDevices; public List<GENERIC_ENUM> RegisteredEoDevices { get { return _RegisteredEoDevices; } set { } }
    ObservableCollection<RegisteredEnOceanDevice> _regEoDevices;
    /// <summary>
    /// Rebuilds the source list: index 0 is the network entry ("-2"), index 1 is "Not Used" ("-1"),
    /// and each RPS device follows, keyed by its EquipmentObjectID. Other telegram types are left
    /// out. SelectedEoDevice and the collection handler rely on these two fixed indexes.
    /// </summary>
    void MakeRegDeviceList()
    {
      _RegisteredEoDevices = new List<GENERIC_ENUM>();
      if (device.WhatProgramType == FB_NAMES.ELLALIX_LIGHT_CONTROLLER)
      {
        _RegisteredEoDevices.Add(new GENERIC_ENUM { DisplayName = "Wired Network", EnumString = "-2" });
      }
      else
      {
        _RegisteredEoDevices.Add(new GENERIC_ENUM { DisplayName = "Lon Network", EnumString = "-2" });
      }
      _RegisteredEoDevices.Add(new GENERIC_ENUM { DisplayName = "Not Used", EnumString = "-1" });
      foreach (RegisteredEnOceanDevice dev in _regEoDevices)
      {
        if (dev.EEPProfile.TelegramType == EnOceanTelegramType.RPS)
        {
          dev.PropertyChanged += new PropertyChangedEventHandler(dev_PropertyChanged);
          _RegisteredEoDevices.Add(new GENERIC_ENUM { DisplayName = dev.DeviceName, EnumString = dev.EquipmentObjectID.ToString() });
        }
      }
      OnPropertyChange("RegisteredEoDevices");
    }
    /// <summary>
    /// Only DeviceName changes matter; the entry with the sender's id gets the new name and the
    /// list is rebuilt. The loop stops at the first id match.
    /// </summary>
    void dev_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      if (e.PropertyName == "DeviceName")
      {
        foreach (GENERIC_ENUM genEnumDev in _RegisteredEoDevices.ToList())
        {
          if (genEnumDev.EnumString == (sender as RegisteredEnOceanDevice).EquipmentObjectID.ToString())
          {
            if (genEnumDev.DisplayName != (sender as RegisteredEnOceanDevice).DeviceName)
            {
              genEnumDev.DisplayName = (sender as RegisteredEnOceanDevice).DeviceName;
              MakeRegDeviceList();
              this.OnPropertyChange("SelectedEoDevice");
              this.OnPropertyChange("ListName");
            }
            break;
          }
        }
      }
    }
    /// <summary>
    /// When an item is removed while a real device (id 0 or above) is selected and that device is
    /// gone, the selection falls back to "Not Used", which also writes -1 to the device. The list
    /// is rebuilt and SelectedEoDevice raised on every collection change.
    /// </summary>
    void _regEoDevices_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
    {
      try
      {
        if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Remove && Convert.ToInt32(SelectedEoDevice.EnumString) > -1)
        {
          bool isSelRemoved = true;
          foreach (RegisteredEnOceanDevice dev in _regEoDevices)
          {
            if (dev == _regEoDevice)
            {
              isSelRemoved = false;
              break;
            }
          }
          if (isSelRemoved)
          {
            SelectedEoDevice = _RegisteredEoDevices[1];
          }
        }
      }
      catch { }
      MakeRegDeviceList();
      OnPropertyChange("SelectedEoDevice");
    }
    public GENERIC_ENUM SelectedEoDevice
    {
      // Matches the resolved device to its list entry. Otherwise a stored -1 gives "Not Used", and
      // any other value (-2, or an id with no matching device) gives the network entry.
      get
      {
        if (RegisteredEoDevice != null)
        {
          foreach (GENERIC_ENUM en in _RegisteredEoDevices)
          {
            if (en.EnumString == RegisteredEoDevice.EquipmentObjectID.ToString())
            {
              return en;
            }
          }
        }
        if (SelectedInputType == -1)
        {
          return _RegisteredEoDevices[1];
        }
        else
        {
          return _RegisteredEoDevices[0];
        }
      }
      set
      {
        // Reselecting the current device does nothing. Reselecting -2 or -1 still writes the index
        // again, because no device is held for those entries.
        if (_regEoDevice != null && _regEoDevice.EquipmentObjectID.ToString() == value.EnumString)
        {
          return;
        }
        _regEoDevice = null;
        foreach (RegisteredEnOceanDevice dev in _regEoDevices)
        {
          if (dev.EquipmentObjectID.ToString() == value.EnumString)
          {
            _regEoDevice = dev;
            // A key-card device has its data scale overwritten as soon as it is selected.
            if (DeviceIsKeyCard)
            {
              SetAsKeyCard();
              break;
            }
            break;
          }
        }
        // The cached SelectedInputType is updated here, so later reads do not go back to the
        // device.
        device.SetVariableValue(ProgramaticName + "::UCPTeoDevIndex", value.EnumString);
        _selectedInputType = Convert.ToInt32(value.EnumString);
        if (DeviceChanged != null && ProcessUpdateDeviceEvent)
        {
          DeviceChanged(this, null);
        }
        else if (!ProcessUpdateDeviceEvent)
        {
          ProcessUpdateDeviceEvent = true;
        }
        OnPropertyChange("ListName");
        this.OnPropertyChange("ShowEnOceanOptions");
        this.OnPropertyChange("ShowButtonOptions");
        this.OnPropertyChange("ShowRockerOptions");
        this.OnPropertyChange("ShowSwitchPicture");
        this.OnPropertyChange("ShowInvertOptions");
        this.OnPropertyChange("ShowLockOption");
        this.OnPropertyChange("ShowQ1LonOptions");
      }
    }
    /// <summary>
    /// Writes digitalType 128, buttonSignal 64 and inv 0. Since 128 is not in SwitchTypes, the
    /// SwitchType getter then reports "Not Used". Failures, including a null scale, are logged as
    /// device events.
    /// </summary>
    private void SetAsKeyCard()
    {
      try
      {
        varDataScale.digitalType = 128;
        varDataScale.buttonSignal = 64;
        varDataScale.inv = 0;
        device.SetVariableValue(ProgramaticName + "::UCPTeoDataBitConfig", "0 0");
        device.SetVariableValue(ProgramaticName + "::UCPTeoDataScale", varDataScale.ToString());
      }
      catch (Exception ex)
      {
        device.UpdateEvents(ex.Message);
      }
    }
    private List<GENERIC_ENUM> _SwitchTypes = new List<GENERIC_ENUM>()
      {
        new GENERIC_ENUM(){DisplayName = "Not Used",EnumString = "0"},
        new GENERIC_ENUM(){DisplayName = "Rocker",EnumString = "64"},
        new GENERIC_ENUM(){DisplayName = "Toggle",EnumString = "32"},
      };

    private List<GENERIC_ENUM> _ButtonInstances = new List<GENERIC_ENUM>()
      {
        new GENERIC_ENUM(){DisplayName = "Not Used",EnumString = "0"},
        new GENERIC_ENUM(){DisplayName = "AO",EnumString = "16"},
        new GENERIC_ENUM(){DisplayName = "AI",EnumString = "32"},
         new GENERIC_ENUM(){DisplayName = "BO",EnumString = "64"},
        new GENERIC_ENUM(){DisplayName = "BI",EnumString = "128"},
      };
    private List<GENERIC_ENUM> _RockerInstances = new List<GENERIC_ENUM>()
      {
        new GENERIC_ENUM(){DisplayName = "Not Used",EnumString = "0"},
        new GENERIC_ENUM(){DisplayName = "Rocker A",EnumString = "8"},
         new GENERIC_ENUM(){DisplayName = "Rocker B",EnumString = "4"},
      };

    /// <summary>
    /// True only for an RPS profile whose FunctionHex is exactly "0x01".
    /// </summary>
    public bool DeviceIsKeyCard { get { return _regEoDevice != null && _regEoDevice.EEPProfile != null && _regEoDevice.EEPProfile.TelegramType == EnOceanTelegramType.RPS && _regEoDevice.EEPProfile.FunctionHex == "0x01"; } }

    private RegisteredEnOceanDevice _regEoDevice;
    /// <summary>
    /// Resolves lazily in the same way as the constructor and keeps the first device whose
    /// EquipmentObjectID equals SelectedInputType.
    /// </summary>
    public RegisteredEnOceanDevice RegisteredEoDevice { get { if (_regEoDevice == null && _regEoDevices != null) { try { int regDevId = SelectedInputType; foreach (RegisteredEnOceanDevice dev in _regEoDevices) { if (dev.EquipmentObjectID == regDevId) { _regEoDevice = dev; break; } } } catch { } } return _regEoDevice; } }

    /// <summary>
    /// -3 marks the value as not yet read; -2 and -1 are real selections.
    /// </summary>
    int _selectedInputType = -3;
    public int SelectedInputType
    {
      get
      {
        if (_selectedInputType == -3)
        {
          try
          {
            // Read once from the device; a failed read or conversion caches -1 ("Not Used").
            _selectedInputType = Convert.ToInt32(device.GetVariableValue(ProgramaticName + "::UCPTeoDevIndex"));
          }
          catch
          {
            _selectedInputType = -1;
          }
        }

        return _selectedInputType;
      }
    }

    private DataScale varDataScale;
    void device_VariableUpdateComplete(object sender, EventArgs e)
    {
      if (propagateUpdates)
      {
        OnPropertyChange("SwitchValue");
      }
    }
    /// <summary>
    /// Read live from the device each time; the change notification comes from
    /// device_VariableUpdateComplete.
    /// </summary>
    public string SwitchValue { get { return device.GetVariableValue(VariableProgrammaticName); } }
    public GENERIC_ENUM SwitchType
    {
      get
      {
        try
        {
          // Only "0", "64" and "32" can match; any other digitalType, or a null scale, gives "Not
          // Used".
          foreach (GENERIC_ENUM ge in SwitchTypes)
          {
            if (ge.EnumString == varDataScale.digitalType.ToString())
            {
              return ge;
            }
          }
        }
        catch
        {
        }
        return SwitchTypes[0];
      }
      set
      {
        // Changing the switch type clears buttonSignal and writes the bit config "0 0" before the
        // data scale.
        varDataScale.digitalType = Convert.ToInt32(value.EnumString);
        varDataScale.buttonSignal = 0;
        device.SetVariableValue(ProgramaticName + "::UCPTeoDataBitConfig", "0 0");
        device.SetVariableValue(ProgramaticName + "::UCPTeoDataScale", varDataScale.ToString());
        this.OnPropertyChange("ShowButtonOptions");
        this.OnPropertyChange("ShowRockerOptions");
        this.OnPropertyChange("ShowSwitchPicture");
        this.OnPropertyChange("ButtonInstance");
        this.OnPropertyChange("RockerInstance");
      }
    }
    public GENERIC_ENUM ButtonInstance
    {
      get
      {
        try
        {
          // ButtonInstance and RockerInstance read the same buttonSignal field. For example, 64
          // shows "BO" here, and RockerInstance falls back because 64 is not a rocker value.
          foreach (GENERIC_ENUM ge in _ButtonInstances)
          {
            if (ge.EnumString == varDataScale.buttonSignal.ToString())
            {
              return ge;
            }
          }
        }
        catch
        {
        }
        // With no match, the "Not Used" entry returned comes from SwitchTypes, not from
        // ButtonInstances.
        return SwitchTypes[0];
      }
      set
      {
        // Instance changes are ignored while the switch type is "Not Used"; the current type is
        // written back along with the new signal.
        if (this.SwitchType.EnumString == "0")
        {
          return;
        }
        device.SetVariableValue(ProgramaticName + "::UCPTeoDataBitConfig", "0 0");
        varDataScale.buttonSignal = Convert.ToInt32(value.EnumString);
        varDataScale.digitalType = Convert.ToInt32(this.SwitchType.EnumString);
        device.SetVariableValue(ProgramaticName + "::UCPTeoDataScale", varDataScale.ToString());
      }
    }
    public GENERIC_ENUM RockerInstance
    {
      get
      {
        try
        {
          foreach (GENERIC_ENUM ge in _RockerInstances)
          {
            if (ge.EnumString == varDataScale.buttonSignal.ToString())
            {
              return ge;
            }
          }
        }
        catch
        {
        }
        return SwitchTypes[0];
      }
      set
      {
        // Same rule as ButtonInstance: ignored while the switch type is "Not Used", and the
        // current type is written again.
        if (this.SwitchType.EnumString == "0")
        {
          return;
        }
        device.SetVariableValue(ProgramaticName + "::UCPTeoDataBitConfig", "0 0");
        varDataScale.buttonSignal = Convert.ToInt32(value.EnumString);
        varDataScale.digitalType = Convert.ToInt32(this.SwitchType.EnumString);
        device.SetVariableValue(ProgramaticName + "::UCPTeoDataScale", varDataScale.ToString());
      } 
    }

    public double InvertDigital
    {
      get
      {
        return varDataScale.inv;
      }
      set
      {
        // The double is compared with the integer field, and only a change is written.
        // Convert.ToInt32 rounds, so 1.0 stores 1.
        if (value == varDataScale.inv)
        {
          return;
        }
        varDataScale.inv = Convert.ToInt32(value);
        device.SetVariableValue(ProgramaticName + "::UCPTeoDataScale", varDataScale.ToString());
      }
    }

    /// <summary>
    /// Source ids are -2 for the network, -1 for "Not Used" and 0 or above for devices; key cards
    /// hide the EnOcean options.
    /// </summary>
    public bool ShowEnOceanOptions { get { return Convert.ToInt32(SelectedEoDevice.EnumString) > -1 && !DeviceIsKeyCard; } }
    public bool ShowInvertOptions { get { return Convert.ToInt32(SelectedEoDevice.EnumString) > -1; } }
    /// <summary>
    /// SwitchType only yields 0, 64 or 32, so in practice this is true only for Toggle (32).
    /// </summary>
    public bool ShowButtonOptions { get { return ShowEnOceanOptions && (SwitchType.EnumString == "128" || SwitchType.EnumString == "32" || SwitchType.EnumString == "16"); } }
    /// <summary>
    /// In practice true only for Rocker (64), because SwitchType never returns 8.
    /// </summary>
    public bool ShowRockerOptions { get { return ShowEnOceanOptions && (SwitchType.EnumString == "64" || SwitchType.EnumString == "8"); } }
    public bool ShowSwitchPicture { get { return ShowEnOceanOptions && (SwitchType.EnumString == "64" || SwitchType.EnumString == "32"); } }
    /// <summary>
    /// True for the network source (-2) as well as for devices.
    /// </summary>
    public bool ShowLockOption { get { return Convert.ToInt32(SelectedEoDevice.EnumString) != -1; } }
    public bool ShowNetworkHeartbeatOption { get { return device.WhatProgramType != FB_NAMES.ELLALIX_LIGHT_CONTROLLER; } }
    public string OutputHeartbeatVarName { get { return ProgramaticName + "::SCPTmaxSendTime"; } set { } }

    public List<GENERIC_ENUM> SwitchTypes { get { return _SwitchTypes; } }
    public List<GENERIC_ENUM> ButtonInstances { get { return _ButtonInstances; } }
    public List<GENERIC_ENUM> RockerInstances { get { return _RockerInstances; } }


    public double SwitchIsLock
    {
      // Any read or conversion error propagates to the caller.
      get { return Convert.ToDouble(device.GetVariableValue(ProgramaticName + "::UCPTswLockProp")); }
      set
      {
        device.SetVariableValue(ProgramaticName + "::UCPTswLockProp", value.ToString());
        OnPropertyChange("SwitchIsLock");
      }
    }

    public double SendHeartbeat
    {
      get
      {
        try
        {
          return Convert.ToDouble(device.GetVariableValue(ProgramaticName + "::SCPTmaxSendTime"));
        }
        catch
        {
          // A failed read shows the error value instead of throwing.
          return ERROR_DISPLAY.VAR_COMM.Value;
        }
      }
      set { device.SetVariableValue(ProgramaticName + "::SCPTmaxSendTime", value.ToString()); }
    }

    public string NameLabel
    {
      get
      {
        if (device.WhatProgramType == FB_NAMES.ELLALIX_LIGHT_CONTROLLER)
        {
          return "Switch Sensor Name";
        }
        else
        {
          return "Functional Block Name";
        }
      }
    }
    public string SnvtType
    {
      get
      {
        if (device.WhatProgramType == FB_NAMES.ELLALIX_LIGHT_CONTROLLER)
        {
          return "SNVT_switch";
        }
        else
        {
          return "";
        }
      }
    }
    public bool IsFormatedText
    {
      get
      {
        return device.WhatProgramType != FB_NAMES.ELLALIX_LIGHT_CONTROLLER;
      }
    }

    cLnsVariable connectedVar;
    /// <summary>
    /// Loads the input variable's targets once and copies the first target into a cached variable.
    /// The result is always a one-element list, and that element is null when there is no target.
    /// Any set clears the cache, so the next get loads again.
    /// </summary>
    public List<cLnsVariable> ConnectedVar
    {
      get
      {
        if (connectedVar == null)
        {
          cLnsVariable nviSwInput = device.LnsStringCommon.GetNetworkVariable(InputVariableProgrammaticName);
          nviSwInput.LoadTargets(ref device.LnsStringCommon);
          if (nviSwInput.TargetVariables.Count > 0)
          {
            connectedVar = new cLnsVariable(nviSwInput.TargetVariables[0].TargetVariableName,
              nviSwInput.TargetVariables[0].ProgrammaticName,
              nviSwInput.TargetVariables[0].VariableIndex,
              nviSwInput.TargetVariables[0].DeviceHandleVariableIsOn,
              nviSwInput.TargetVariables[0].ChannelHandleDeviceIsOn,
              nviSwInput.TargetVariables[0].Direction,
              nviSwInput.TargetVariables[0].TypeName,
              nviSwInput.TargetVariables[0].Lenght);
            connectedVar.DeviceName = nviSwInput.TargetVariables[0].DeviceName;
            connectedVar.ChannelName = nviSwInput.TargetVariables[0].ChannelName;
          }

        }
        return new List<cLnsVariable> { connectedVar };
      }
      set { connectedVar = null; }
    }

    public cLnsVariable HubVariable
    {
      get
      {
        // Looked up on the device on every access.
        return device.LnsStringCommon.GetNetworkVariable(InputVariableProgrammaticName);
      }
    }
    /// <summary>
    /// True only when the network source (-2) is selected and the program type is
    /// ELLALIX_LIGHT_CONTROLLER.
    /// </summary>
    public bool ShowQ1LonOptions { get { return Convert.ToInt32(SelectedEoDevice.EnumString) == -2 && device.WhatProgramType == FB_NAMES.ELLALIX_LIGHT_CONTROLLER; } }
    public string InputVariableProgrammaticName { get { return "nviSWInput_" + (EquipmentObjectID + 1).ToString(); } }
  }
}
