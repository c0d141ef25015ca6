/*
 * Exposes one numbered BTU meter channel of a WELVOBEX.cQ1Device as bindable properties. The
 * constructor turns the zero-based index into a one-based displayNumber, adds the channel's nine
 * nvo variables to the device's update list and subscribes to VariableUpdateComplete. On each
 * device update the handler raises change notifications for the nine readings. Bound readers then
 * call getters that parse the device's string values and return ERROR_DISPLAY.VAR_COMM.Value on
 * any failure. Configuration properties address the functional block by program type and
 * zero-based index, and change single option bits by reading, modifying and writing back the whole
 * UCPTlmoOptions value.
 */
using System;



public class BtuMeterWidgetV2Updater : System.ComponentModel.INotifyPropertyChanged
{
    /// <summary>
    /// Zero-based channel position: FunctionalBlockName uses it unchanged, but the nvo variable
    /// suffixes add one to it.
    /// </summary>
    public int index;
    public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
    public event EventHandler Updated;

    /// <summary>
    /// Raises PropertyChanged and then Updated, with null event args, once per call. One device
    /// update therefore raises Updated nine times.
    /// </summary>
    protected void OnPropertyChange(string propertyName)
    {
        if (null != this.PropertyChanged) { this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName)); }
        if (Updated != null) { this.Updated(this, null); }
     
    }
    

    /// <summary>
    /// One-based suffix for the per-channel variable names, set in the constructor. For example,
    /// index 0 gives "1" and names such as nvoBtu_1.
    /// </summary>
    string displayNumber = "1";
    WELVOBEX.cQ1Device device;

    public BtuMeterWidgetV2Updater(WELVOBEX.cQ1Device d, int indx)
    {
        device = d;

        index = indx;

        displayNumber = (indx + 1).ToString();

        // The device's event holds a reference to this updater, and nothing here removes the
        // handler.
        device.VariableUpdateComplete += new EventHandler(device_VariableUpdateComplete);

        // These names must match the ones the getters below read. For example, nvoKwPrTon_ feeds
        // KwTon and nvoFlow_Gpm_ feeds Flow.
        device.LnsStringCommon.AddToUpdateList("nvoDeltaTemp_" + displayNumber);
        device.LnsStringCommon.AddToUpdateList("nvoReturnTemp_" + displayNumber);
        device.LnsStringCommon.AddToUpdateList("nvoSupplyTemp_" + displayNumber);
        device.LnsStringCommon.AddToUpdateList("nvoBtu_" + displayNumber);
        device.LnsStringCommon.AddToUpdateList("nvoBtuMax_" + displayNumber);
        device.LnsStringCommon.AddToUpdateList("nvoBtuAcc_" + displayNumber);
        device.LnsStringCommon.AddToUpdateList("nvoFlow_Gpm_" + displayNumber);
        device.LnsStringCommon.AddToUpdateList("nvoKwPrTon_" + displayNumber);
        device.LnsStringCommon.AddToUpdateList("nvoTotalKw_" + displayNumber);
    }


    /// <summary>
    /// All nine reading properties are announced without checking which values changed, so bound
    /// views re-read every getter after each device update.
    /// </summary>
    void device_VariableUpdateComplete(object sender, EventArgs e)
    {
        this.OnPropertyChange("SupplyTemp");
        this.OnPropertyChange("ReturnTemp");
        this.OnPropertyChange("DiffTemp");
        this.OnPropertyChange("Btu");
        this.OnPropertyChange("BtuMax");
        this.OnPropertyChange("BtuAcc");
        this.OnPropertyChange("TotalKw");
        this.OnPropertyChange("KwTon");
        this.OnPropertyChange("Flow");
    }

    /// <summary>
    /// Built from the program type and the zero-based index. Index 2 gives a suffix of [2], while
    /// the nvo names for the same channel end in _3.
    /// </summary>
    public string FunctionalBlockName
    {
        get { return device.WhatProgramType.ToString() + "[" + index.ToString() + "]"; }
    }

    public string ZoneName
    {
        // Reads and writes this block's SCPTlocation property through the device as a plain
        // string, with no error handling.
        get { return this.device.GetVariableValue(FunctionalBlockName + "::SCPTlocation"); }
        set { this.device.SetVariableValue(FunctionalBlockName + "::SCPTlocation", value); }
    }

    public double SupplyTemp
    {
        get
        {
            // Any exception from the lookup or the conversion, including one caused by a
            // non-numeric string, returns the error value instead of reaching the binding.
            try { return Convert.ToDouble(device.GetVariableValue("nvoSupplyTemp_" + displayNumber)); }
            catch { return ERROR_DISPLAY.VAR_COMM.Value; }
        }
    }

    public double ReturnTemp
    {
        get
        {
            try { return Convert.ToDouble(device.GetVariableValue("nvoReturnTemp_" + displayNumber)); }
            catch { return ERROR_DISPLAY.VAR_COMM.Value; }
        }
    }

    public double DiffTemp
    {
        get
        {
            try { return Convert.ToDouble(device.GetVariableValue("nvoDeltaTemp_" + displayNumber)); }
            catch { return ERROR_DISPLAY.VAR_COMM.Value; }
        }
    }

    public double Flow
    {
        get
        {
            try { return Convert.ToDouble(device.GetVariableValue("nvoFlow_Gpm_" + displayNumber)); }
            catch { return ERROR_DISPLAY.VAR_COMM.Value; }
        }
    }

    public double Btu
    {
        get
        {
            try { return Convert.ToDouble(device.GetVariableValue("nvoBtu_" + displayNumber)); }
            catch { return ERROR_DISPLAY.VAR_COMM.Value; }
        }
    }

    public double BtuMax
    {
        get
        {
            try { return Convert.ToDouble(device.GetVariableValue("nvoBtuMax_" + displayNumber)); }
            catch { return ERROR_DISPLAY.VAR_COMM.Value; }
        }
    }

    public double BtuAcc
    {
        get
        {
            try { return Convert.ToDouble(device.GetVariableValue("nvoBtuAcc_" + displayNumber)); }
            catch { return ERROR_DISPLAY.VAR_COMM.Value; }
        }
    }

    public double TotalKw
    {
        get
        {
            try { return Convert.ToDouble(device.GetVariableValue("nvoTotalKw_" + displayNumber)); }
            catch { return ERROR_DISPLAY.VAR_COMM.Value; }
        }
    }


    public double KwTon
    {
        get
        {
            try { return Convert.ToDouble(device.GetVariableValue("nvoKwPrTon_" + displayNumber)); }
            catch { return ERROR_DISPLAY.VAR_COMM.Value; }
        }
    }


    
    /// <summary>
    /// Returns 1 when bit 3 of the block's option word is set, otherwise 0.
    /// </summary>
    public double IsCHW
    {
        get
        {
            WELVOBEX.cSNVT_State_64BitString options = new WELVOBEX.cSNVT_State_64BitString(this.device.GetVariableValue(FunctionalBlockName + "::UCPTlmoOptions"));

            if (options.GetBit(3))
                return 1;
            else
                return 0;
        }

        set
        {
            // The option word is fetched fresh so that only bit 3 changes and the other bits are
            // written back as read. Exactly 1 sets the bit, and any other value, for example 0.5,
            // clears it.
            WELVOBEX.cSNVT_State_64BitString options = new WELVOBEX.cSNVT_State_64BitString(this.device.GetVariableValue(FunctionalBlockName + "::UCPTlmoOptions"));
            options.SetBit(3, value == 1);
            this.device.SetVariableValue(FunctionalBlockName + "::UCPTlmoOptions", options.CombineArray());
        }
    }


    public double IsBiDirectional
    {
        get
        {
            WELVOBEX.cSNVT_State_64BitString options = new WELVOBEX.cSNVT_State_64BitString(this.device.GetVariableValue(FunctionalBlockName + "::UCPTlmoOptions"));

            if (options.GetBit(2))
                return 1;
            else
                return 0;
        }

        set
        {
            WELVOBEX.cSNVT_State_64BitString options = new WELVOBEX.cSNVT_State_64BitString(this.device.GetVariableValue(FunctionalBlockName + "::UCPTlmoOptions"));
            // Same read-modify-write as IsCHW, but on bit 2; only a value of exactly 1 sets the
            // bit.
            options.SetBit(2, value == 1);
            this.device.SetVariableValue(FunctionalBlockName + "::UCPTlmoOptions", options.CombineArray());
        }
    }


    public bool Clear
    {
        // Write-only: assigning either true or false sends the same fixed string to this channel's
        // nviClearStat variable.
        set { this.device.SetVariableValue("nviClearStat_" + displayNumber, "100.0 1"); }
    }
}
