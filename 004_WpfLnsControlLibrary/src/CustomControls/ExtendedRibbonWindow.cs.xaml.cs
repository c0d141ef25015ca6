/*
 * Provides two bindable data classes: a chart point with a value and timeline position, and a
 * wrapper over a device's six-stage parameter set stored in a named variable. The wrapper keeps no
 * parameter state of its own. Every property read fetches and parses the variable again, and every
 * property write rewrites the whole variable.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using LnsCommon;
using WELVOBEX;
using System.ComponentModel;
using Microsoft.Win32;
using DevComponents.WpfRibbon;

namespace WpfLnsControlLibrary.CustomControls
{
    public class ChartData : INotifyPropertyChanged
    {
        private double _value;
        private double _timeline;

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged only when a handler is attached, so setting a value with no
        /// subscribers simply stores it.
        /// </summary>
        protected void OnPropertyChange(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public double Value
        {
            get { return _value; }
            set { _value = value; OnPropertyChange("Value"); }
        }
        public double TimeLine
        {
            get { return _timeline; }
            set { _timeline = value; OnPropertyChange("TimeLine"); }
        }
    }

    public class SixStageV2Updater : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChange(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Stores only the device and variable name; nothing is read from the device until a
        /// property is accessed.
        /// </summary>
        public SixStageV2Updater(cQ1Device d, string who)
        {
            device = d;
            varName = who;
        }
        private WELVOBEX.cQ1Device device;
        private string varName;

        public cSixStageParmeters SixStage
        {
            // Each get builds a new parameter object from the variable's current string, so
            // reading two properties makes two device reads.
            get { return new cSixStageParmeters(device.GetVariableValue(varName)); }
            set { device.SetVariableValue(varName, value.ToString()); }
        }
        public cSixStageParmeters.STAGE_TYPE Type
        {
            get { return SixStage.Type; }
            // Read-modify-write: fetches the current parameter set, changes only Type, then writes
            // the whole set back as a string. The other fields keep the device's current values.
            // StageCount and the timing setters below follow the same pattern.
            set {var ss=SixStage; ss.Type = value;SixStage=ss; }
        }
        public double StageCount
        {
            get { return SixStage.StageCount; }
            set { var ss = SixStage; ss.StageCount = value; SixStage = ss; }
        }
        public double MinOnTime
        {
            get { return SixStage.MinOnTime; }
            set { var ss = SixStage; ss.MinOnTime = value; SixStage = ss; }
        }
        public double MinOffTime
        {
            get { return SixStage.MinOffTime; }
            set { var ss = SixStage; ss.MinOffTime = value; SixStage = ss; }
        }
        public double StageDelay
        {
            get { return SixStage.StageDelay; }
            set { var ss = SixStage; ss.StageDelay = value; SixStage = ss; }
        }
    }
}
