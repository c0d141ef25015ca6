/*
 * Holds one network variable's names, type data, index and current value as strings for binding,
 * and raises PropertyChanged when TypeName or Value is set. The Value setter folds error text into
 * the VAR_COMM marker, and IsInCommunications treats that marker as out of communication. The
 * Value getter reformats raw switch and occupancy values through cLnsCommon before returning them.
 */
using LnsCommon;
using System.ComponentModel;

namespace WELVOBEX
{
    public class cNetworkVariable : INotifyPropertyChanged
    {
        public string ProgramaticName;
        public string PublicName;
        private string _typeName;
        public int TypeId;
        public VAR_TYPES TypeLength;
        private string _value;
        public short Index;

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Copies the event to a local before the null check, so a handler removed between the
        /// check and the call cannot cause a null invocation.
        /// </summary>
        protected void OnPropertyChange(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
        }

        public bool UpdateValue
        {
            get
            {
                // True only when something is listening and the public name starts with "nv" in
                // any case and has no colon, so configuration properties never qualify.
                return PropertyChanged != null &&
                    PublicName.ToLower().StartsWith("nv") && !PublicName.ToLower().Contains(":");
            }
        }


        public bool IsConfigurationProperty
        {
            get
            {
                return PublicName.ToLower().Contains(":");
            }
        }

        public bool IsInCommunications
        {
            get
            {
                return !string.IsNullOrWhiteSpace(_value) && _value != ERROR_DISPLAY.VAR_COMM.ToString();
            }
        }

        public string TypeName
        {
            get
            {
                return _typeName;
            }
            set
            {
                _typeName = value;
                OnPropertyChange("TypeName");
            }
        }

        public string Value
        {
            get
            {
                if(new cLnsCommon().IsSNVT_switch(_value))
                    return new cLnsCommon().GetSNVT_switch(_value, false);
                else if (new cLnsCommon().IsSNVT_occupancy(_value))
                    return new cLnsCommon().GetSNVT_occupancy(_value);
                else
                    return _value;
            }
            set
            {
                // Any text containing "error" in any case, or equal to the error-flag number, is
                // stored as the VAR_COMM marker.
                if (value.ToLower().Contains("error") || value == ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value.ToString())
                    _value = ERROR_DISPLAY.VAR_COMM.ToString();
                else
                    _value = value;

                OnPropertyChange("Value");
            }
        }
    }
}
