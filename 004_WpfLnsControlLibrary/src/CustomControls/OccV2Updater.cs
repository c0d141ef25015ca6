/*
 * Exposes one device variable that holds an optimum-start configuration as separate bindable
 * numeric properties. Each read parses the variable's current value into a cOptimumStartConfig
 * through opStart. Each write fetches that value, changes one field and stores the whole
 * configuration back as its string form. Nothing is cached, so every access goes to the device
 * given at construction.
 */
using WELVOBEX;
using System.ComponentModel;

namespace WpfLnsControlLibrary.CustomControls {
    public class OccV2Updater : INotifyPropertyChanged {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChange(string propertyName) {
            if(PropertyChanged != null) {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Device and variable name are fixed at construction, and every property reads and writes
        /// through this pair.
        /// </summary>
        cQ1Device device;
        string varName;

        public OccV2Updater(cQ1Device d, string who) {
            device = d;
            varName = who;
        }

        public cOptimumStartConfig opStart {
            get {
                // A new config object is built on each get, so a change to the returned object
                // reaches the device only when it is assigned back through the setter.
                return new cOptimumStartConfig(device.GetVariableValue(varName));
            }
            set {
                device.SetVariableValue(varName, value.ToString());
            }
        }

        public double UseHeat {
            get {
                return opStart.UseHeat;
            }
            set {
                // Fetching the current config first keeps the other fields as the device holds
                // them. For example, setting UseHeat to 1 writes back a string whose CoolMaxTime
                // is the one just read.
                var config = opStart;
                config.UseHeat = value;
                opStart = config;
            }
        }

        public double UseCool {
            get {
                return opStart.UseCool;
            }
            set {
                var config = opStart;
                config.UseCool = value;
                opStart = config;
            }
        }

        public double HeatCapacity {
            get {
                return opStart.HeatCapacity;
            }
            set {
                var config = opStart;
                config.HeatCapacity = value;
                opStart = config;
            }
        }


        public double CoolCapacity {
            get {
                return opStart.CoolCapacity;
            }
            set {
                var config = opStart;
                config.CoolCapacity = value;
                opStart = config;
            }
        }

        public double HeatMaxTime {
            get {
                return opStart.HeatMaxTime;
            }
            set {
                var config = opStart;
                config.HeatMaxTime = value;
                opStart = config;
            }
        }

        public double CoolMaxTime {
            get {
                return opStart.CoolMaxTime;
            }
            set {
                var config = opStart;
                config.CoolMaxTime = value;
                opStart = config;
            }
        }
    }
}
