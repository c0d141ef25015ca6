using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using WpfLnsControlLibrary.CustomControls;
using WpfLnsControlLibrary.Timers;

namespace WpfLnsControlLibrary.Inputs
{
    public partial class ucInputElectricSignal : UserControl
    {
        private cAutoDownloadTimer downloadTimer;
        private bool incomming;
        private WELVOBEX.cQ1Device device;

        public ucInputElectricSignal()
        {
            InitializeComponent();
            downloadTimer = new cAutoDownloadTimer(this.Dispatcher);
            cbSignalType.DisplayMemberPath = "DisplayName";
            downloadTimer.TickEventHandler = new Action(DownloadCall);
        }

        public int VDC_10 { get { return device.PhysicalInputs[0].VDC_10; } }
        public int VDC_5 { get { return device.PhysicalInputs[0].VDC_5; } }
        public int VDC_2 { get { return device.PhysicalInputs[0].VDC_2; } }
        public int VDC_1 { get { return device.PhysicalInputs[0].VDC_1; } }
        public int VDC_0 { get { return device.PhysicalInputs[0].VDC_0; } }
        public int MA_20 { get { return device.PhysicalInputs[0].MA_20; } }
        public int MA_4 { get { return device.PhysicalInputs[0].MA_4; } }
        public int MA_0 { get { return device.PhysicalInputs[0].MA_0; } }

        public string SignalType
        {
            get { return (cbSignalType.Value as UI_SIGNALTYPE).Enum; }
        }

        public int MinSignalA2D
        {
            get
            {
                switch (SignalType)
                {
                    case "DIGITAL_RESISTIVE":
                        return 2000;
                    case "DIGITAL_VOLTAGE":
                    case "SCALED_VOLTAGE":
                    case "DIGITAL_AMPERAGE":
                    case "SCALED_AMPERAGE":
                        return ElectricToA2D((double)minSig.Value);
                    case "SCALED_RESISTIVE":
                        return Convert.ToInt32((double)minSig.Value);
                    default:
                        return 0;
                }
            }
        }

        public int MaxSignalA2D
        {
            get
            {
                switch (SignalType)
                {
                    case "DIGITAL_RESISTIVE":
                        return 2500;
                    case "DIGITAL_VOLTAGE":
                    case "SCALED_VOLTAGE":
                    case "DIGITAL_AMPERAGE":
                    case "SCALED_AMPERAGE":
                        return ElectricToA2D((double)maxSig.Value);
                    case "SCALED_RESISTIVE":
                        return Convert.ToInt32((double)maxSig.Value);
                    default:
                        return 4095;
                }
            }
        }

        public double A2DToElectric(int val)
        {
            try
            {
                switch (SignalType)
                {
                    case "DIGITAL_VOLTAGE":
                    case "SCALED_VOLTAGE":
                        return Math.Round((Convert.ToDouble(val) - VDC_0) * 10d / (VDC_10 - VDC_0), 2);
                    case "DIGITAL_AMPERAGE":
                    case "SCALED_AMPERAGE":
                        return Math.Round((Convert.ToDouble(val) - MA_0) * 20d / (MA_20 - MA_0), 2);
                }
            }
            catch
            {
            }
            return 0d;
        }

        private int ElectricToA2D(double val)
        {
            try
            {
                switch (SignalType)
                {
                    case "DIGITAL_VOLTAGE":
                    case "SCALED_VOLTAGE":
                        return Convert.ToInt16(val * (VDC_10 - VDC_0) / 10d + VDC_0);
                    case "SCALED_AMPERAGE":
                    case "DIGITAL_AMPERAGE":
                        return Convert.ToInt16(val * (MA_20 - MA_0) / 20d + MA_0);
                    default:
                        return Convert.ToInt32(val);
                }
            }
            catch
            {
            }
            return 0;
        }

        public void SetSignalVals(int index, string type, int a2dMin, int a2dMax)
        {
            incomming = true;
            device = new WELVOBEX.cCommon().GetActiveQ1Device(this);

            cbSignalType.ClearBoxList();
            cbSignalType.ComboBoxItems = UI_SIGNALTYPE.NOT_USED;
            cbSignalType.ComboBoxItems = UI_SIGNALTYPE.THERM_10k_TYPE2;
            cbSignalType.ComboBoxItems = UI_SIGNALTYPE.THERM_10k_TYPE3;
            cbSignalType.ComboBoxItems = UI_SIGNALTYPE.DIGITAL_RESISTIVE;
            cbSignalType.ComboBoxItems = UI_SIGNALTYPE.THERM_3k;
            cbSignalType.ComboBoxItems = UI_SIGNALTYPE.THERM_TABLE;
            cbSignalType.ComboBoxItems = UI_SIGNALTYPE.SCALED_RESISTIVE;

            if (index > 1 || device.PhysicalInputs[index].IsNBIS || device.WhatProgramType == FB_NAMES.XLV3)
            {
                cbSignalType.ComboBoxItems = UI_SIGNALTYPE._0_10VDC;
                cbSignalType.ComboBoxItems = UI_SIGNALTYPE._2_10VDC;
                cbSignalType.ComboBoxItems = UI_SIGNALTYPE._0_5VDC;
                cbSignalType.ComboBoxItems = UI_SIGNALTYPE._1_5VDC;
                cbSignalType.ComboBoxItems = UI_SIGNALTYPE.SCALED_VOLTAGE;
                cbSignalType.ComboBoxItems = UI_SIGNALTYPE.DIGITAL_VOLTAGE;
                cbSignalType.ComboBoxItems = UI_SIGNALTYPE._0_20mA;
                cbSignalType.ComboBoxItems = UI_SIGNALTYPE._4_20mA;
                cbSignalType.ComboBoxItems = UI_SIGNALTYPE.SCALED_AMPERAGE;
                cbSignalType.ComboBoxItems = UI_SIGNALTYPE.DIGITAL_AMPERAGE;
            }

            if (device.PhysicalInputs[index].IsNBIS)
            {
                if (device.WhatProgramType == FB_NAMES.NBIS_16)
                {
                    if (index == 0 || index == 1 || index == 2 || index == 3 || index == 8 || index == 9 || index == 10 || index == 11)
                    {
                        cbSignalType.ComboBoxItems = UI_SIGNALTYPE.PULSE_RESISTIVE;
                    }
                }
                else if (index > 1 && index < 4)
                {
                    cbSignalType.ComboBoxItems = UI_SIGNALTYPE.PULSE_RESISTIVE;
                }
            }
            else if (index > 3 && index < 8 && device.WhatProgramType != FB_NAMES.AIR_HANDLER && device.WhatProgramType != FB_NAMES.AIR_COMP)
            {
                cbSignalType.ComboBoxItems = UI_SIGNALTYPE.PULSE_RESISTIVE;
            }

            try
            {
                switch (type)
                {
                    case "NOT_USED":
                        HideMinMax();
                        cbSignalType.Value = UI_SIGNALTYPE.NOT_USED;
                        break;
                    case "DIGITAL_RESISTIVE":
                        HideMinMax();
                        cbSignalType.Value = UI_SIGNALTYPE.DIGITAL_RESISTIVE;
                        break;
                    case "THERM_10k_TYPE2":
                        HideMinMax();
                        cbSignalType.Value = UI_SIGNALTYPE.THERM_10k_TYPE2;
                        break;
                    case "THERM_10k_TYPE3":
                        HideMinMax();
                        cbSignalType.Value = UI_SIGNALTYPE.THERM_10k_TYPE3;
                        break;
                    case "THERM_3k":
                        HideMinMax();
                        cbSignalType.Value = UI_SIGNALTYPE.THERM_3k;
                        break;
                    case "THERM_TABLE":
                        ShowCustomThermister();
                        cbSignalType.Value = UI_SIGNALTYPE.THERM_TABLE;
                        break;
                    case "SCALED_RESISTIVE":
                        ShowMinMax();
                        cbSignalType.Value = UI_SIGNALTYPE.SCALED_RESISTIVE;
                        minSig.Value = a2dMin;
                        maxSig.Value = a2dMax;
                        break;
                    case "DIGITAL_VOLTAGE":
                        cbSignalType.Value = UI_SIGNALTYPE.DIGITAL_VOLTAGE;
                        minSig.Value = A2DToElectric(a2dMin);
                        maxSig.Value = A2DToElectric(a2dMax);
                        ShowMinMax();
                        break;
                    case "DIGITAL_AMPERAGE":
                        cbSignalType.Value = UI_SIGNALTYPE.DIGITAL_AMPERAGE;
                        minSig.Value = A2DToElectric(a2dMin);
                        maxSig.Value = A2DToElectric(a2dMax);
                        ShowMinMax();
                        break;
                    case "SCALED_VOLTAGE":
                        minSig.Value = A2DToElectric(a2dMin);
                        maxSig.Value = A2DToElectric(a2dMax);
                        if (a2dMax == VDC_10 && a2dMin == VDC_2)
                        {
                            cbSignalType.Value = UI_SIGNALTYPE._2_10VDC;
                        }
                        else if (a2dMax == VDC_10 && a2dMin == VDC_0)
                        {
                            cbSignalType.Value = UI_SIGNALTYPE._0_10VDC;
                        }
                        else if (a2dMax == VDC_5 && a2dMin == VDC_1)
                        {
                            cbSignalType.Value = UI_SIGNALTYPE._1_5VDC;
                        }
                        else if (a2dMax == VDC_5 && a2dMin == VDC_0)
                        {
                            cbSignalType.Value = UI_SIGNALTYPE._0_5VDC;
                        }
                        else
                        {
                            cbSignalType.Value = UI_SIGNALTYPE.SCALED_VOLTAGE;
                            minSig.Value = A2DToElectric(a2dMin);
                            maxSig.Value = A2DToElectric(a2dMax);
                            ShowMinMax();
                        }
                        break;
                    case "SCALED_AMPERAGE":
                        if (a2dMax == MA_20 && a2dMin == MA_4)
                        {
                            cbSignalType.Value = UI_SIGNALTYPE._4_20mA;
                        }
                        else if (a2dMax == MA_20 && a2dMin == MA_0)
                        {
                            cbSignalType.Value = UI_SIGNALTYPE._0_20mA;
                        }
                        else
                        {
                            cbSignalType.Value = UI_SIGNALTYPE.SCALED_AMPERAGE;
                            minSig.Value = A2DToElectric(a2dMin);
                            maxSig.Value = A2DToElectric(a2dMax);
                            ShowMinMax();
                        }
                        break;
                    case "PULSE_RESISTIVE":
                        cbSignalType.Value = UI_SIGNALTYPE.PULSE_RESISTIVE;
                        minSig.Value = 0;
                        maxSig.Value = 4095;
                        ShowPulseMultiplier();
                        break;
                }
            }
            catch
            {
            }
        }

        public bool IsDigital
        {
            get
            {
                try
                {
                    return ((UI_SIGNALTYPE)cbSignalType.Value).Enum.Contains("DIG");
                }
                catch
                {
                    return false;
                }
            }
        }

        public bool IsUsed
        {
            get
            {
                try
                {
                    UI_SIGNALTYPE signal = (UI_SIGNALTYPE)cbSignalType.Value;
                    return !signal.Enum.Contains("NOT") && !signal.Enum.Contains("PULSE");
                }
                catch
                {
                    return false;
                }
            }
        }

        public double PulseMultiplier
        {
            get
            {
                try
                {
                    return (double)pulseMul.Value;
                }
                catch
                {
                    return 0d;
                }
            }
            set
            {
                pulseMul.Value = value;
            }
        }

        public event EventHandler DownloadValue;

        private void DownloadCall()
        {
            downloadTimer.Stop();
            if (DownloadValue != null && !incomming)
            {
                DownloadValue(this, null);
            }
            incomming = false;
        }

        private static void AnimateHeight(Grid grid, double height)
        {
            grid.BeginAnimation(FrameworkElement.HeightProperty, new DoubleAnimation(height, TimeSpan.FromSeconds(0.5)));
        }

        private void ShowCustomThermister()
        {
            AnimateHeight(custThermGrid, 25d);
            AnimateHeight(custDefGrid, 0d);
            AnimateHeight(pulseGrid, 0d);
        }

        private void ShowPulseMultiplier()
        {
            AnimateHeight(custThermGrid, 0d);
            AnimateHeight(custDefGrid, 0d);
            AnimateHeight(pulseGrid, 35d);
        }

        private void HideMinMax()
        {
            AnimateHeight(custDefGrid, 0d);
            AnimateHeight(custThermGrid, 0d);
            AnimateHeight(pulseGrid, 0d);
        }

        private void ShowMinMax()
        {
            AnimateHeight(custDefGrid, 62d);
            AnimateHeight(custThermGrid, 0d);
            AnimateHeight(pulseGrid, 0d);
        }

        private void comboxUpdated(object sender, EventArgs e)
        {
            try
            {
                UI_SIGNALTYPE a = (UI_SIGNALTYPE)(sender as ucDataPointControlComboBox).Value;
                if (a == null)
                {
                    return;
                }

                if (a == UI_SIGNALTYPE._0_10VDC)
                {
                    HideMinMax();
                    minSig.Value = 0;
                    maxSig.MaxValue = minSig.MaxValue = 10d;
                    maxSig.Value = 10;
                }
                else if (a == UI_SIGNALTYPE._2_10VDC)
                {
                    HideMinMax();
                    minSig.Value = 2;
                    maxSig.MaxValue = minSig.MaxValue = 10d;
                    maxSig.Value = 10;
                }
                else if (a == UI_SIGNALTYPE._0_5VDC)
                {
                    HideMinMax();
                    minSig.Value = 0;
                    maxSig.MaxValue = minSig.MaxValue = 10d;
                    maxSig.Value = 5;
                }
                else if (a == UI_SIGNALTYPE._1_5VDC)
                {
                    HideMinMax();
                    minSig.Value = 1;
                    maxSig.MaxValue = minSig.MaxValue = 10d;
                    maxSig.Value = 5;
                }
                else if (a == UI_SIGNALTYPE._0_20mA)
                {
                    HideMinMax();
                    minSig.Value = 0;
                    maxSig.MaxValue = minSig.MaxValue = 20d;
                    maxSig.Value = 20;
                }
                else if (a == UI_SIGNALTYPE._4_20mA)
                {
                    HideMinMax();
                    minSig.Value = 4;
                    maxSig.MaxValue = minSig.MaxValue = 20d;
                    maxSig.Value = 20;
                }
                else if (a == UI_SIGNALTYPE.SCALED_RESISTIVE)
                {
                    ShowMinMax();
                    minSig.Value = 0;
                    maxSig.MaxValue = minSig.MaxValue = 32500d;
                    maxSig.Value = 10000;
                }
                else if (a == UI_SIGNALTYPE.SCALED_AMPERAGE)
                {
                    ShowMinMax();
                    minSig.Value = 4;
                    maxSig.MaxValue = minSig.MaxValue = 23d;
                    maxSig.Value = 20;
                }
                else if (a == UI_SIGNALTYPE.SCALED_VOLTAGE)
                {
                    ShowMinMax();
                    minSig.Value = 0;
                    maxSig.MaxValue = minSig.MaxValue = 11d;
                    maxSig.Value = 10;
                }
                else if (a == UI_SIGNALTYPE.DIGITAL_AMPERAGE)
                {
                    ShowMinMax();
                    minSig.Value = 10;
                    maxSig.MaxValue = minSig.MaxValue = 23d;
                    maxSig.Value = 12;
                }
                else if (a == UI_SIGNALTYPE.DIGITAL_VOLTAGE)
                {
                    ShowMinMax();
                    minSig.Value = 5;
                    maxSig.MaxValue = minSig.MaxValue = 11d;
                    maxSig.Value = 6;
                }
                else if (a == UI_SIGNALTYPE.THERM_TABLE)
                {
                    ShowCustomThermister();
                }
                else if (a == UI_SIGNALTYPE.PULSE_RESISTIVE)
                {
                    ShowPulseMultiplier();
                }
                else
                {
                    HideMinMax();
                }
                DownloadCall();
            }
            catch
            {
            }
        }

        private void SigValueChanged(object sender, EventArgs e)
        {
            downloadTimer.Restart();
        }

        public event EventHandler CustomThermButtonClick;

        private void ucDataPointControlButtonOnly_Click(object sender, EventArgs e)
        {
            if (CustomThermButtonClick != null)
            {
                CustomThermButtonClick(this, null);
            }
        }
    }
}
