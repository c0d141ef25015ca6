/*
 * Wraps one named network variable of a device so WPF can bind to it. ID, name, value and type are
 * not stored here; each getter reads them from the device when called. Renaming goes through the
 * device's name service and then raises change notifications. Every notification raises
 * PropertyChanged and then Updated.
 */
namespace WpfLnsControlLibrary.P1 {
    using System.ComponentModel;

    public class cP1Point : INotifyPropertyChanged {
        private WELVOBEX.cQ1Device device;
        public string ProgramaticName;

        /// <summary>
        /// Property changed event
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        public event System.EventHandler Updated;

        /// <summary>
        /// Tell cointainers something has cainged
        /// </summary>
        /// <param name="propertyName"></param>
        public void OnPropertyChange(string propertyName) {
            PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null) {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
            // Updated is raised for every property name, with null event args, so listeners cannot
            // tell which property changed.
            Updated?.Invoke(this, null);
        }


        public cP1Point(ref WELVOBEX.cQ1Device d, string pName) {
            this.device = d;
            this.ProgramaticName = pName;
        }

        public override string ToString() {
            return "(" + this.ID + ")" + this.ProgramaticName;
        }

        public int ID {
            get {
                try {
                    // The ID is the number after the first underscore, so "nvoTemp_3" gives 3. A
                    // name with no underscore, or with a non-numeric part there, falls into the
                    // catch and gives 0.
                    return System.Convert.ToInt32(this.ProgramaticName.Split('_')[1]);
                } catch {

                }
                return 0;
            }
        }

        public string NvName {
            get {
                try {
                    // Any failure in the lookup gives an empty string instead of an exception.
                    return this.device.LnsStringCommon.GetNetworkVariable(this.ProgramaticName).VariableName;
                } catch {

                }
                return string.Empty;
            }
            set {
                // The old name is read before the update so the event text holds both names.
                // Unlike the getter, this is not wrapped in a try, so a failed lookup throws to
                // the caller.
                this.device.UpdateEvents("Changed Point Name - From:" + this.device.LnsStringCommon.GetNetworkVariable(this.ProgramaticName).VariableName + " To:" + value);
                this.device.LnsStringCommon.UpdateVariablePublicName(this.ProgramaticName, value);
                // Only DisplayName is notified, because it is built from NvName.
                this.OnPropertyChange("DisplayName");
            }
        }

        public string DisplayName {
            get {
                try {
                    return "(" + this.ID + ")" + this.NvName;
                } catch {

                }
                return string.Empty;
            }
            set {
            }
        }
        public string Value {
            get {
                // This is read from the device on every get. The detail control raises a "Value"
                // change when the device finishes an update, which makes bindings read it again.
                return this.device.GetVariableValue(this.ProgramaticName);
            }
        }

        public string SNVTname {
            get {
                return this.device.LnsStringCommon.GetNetworkVariable(this.ProgramaticName).TypeName;
            }
        }
    }
}
