/*
 * Keeps one subsystem's name, description, path and handle as a simple observable record. Each
 * setter stores the value and then raises PropertyChanged with the property's name, so a bound
 * view refreshes. It holds no links to other model objects and makes no calls to the access layer.
 */
using System.ComponentModel;

namespace com.DradaDor.Lon
{
    public class cLnsSubsystem : INotifyPropertyChanged
    {

        private string subsystemName = "";
        public string SubsystemName
        {
            get
            {
                return subsystemName;
            }
            set
            {
                subsystemName = value;
                OnPropertyChanged(new PropertyChangedEventArgs("SubsystemName"));
            }
        }
        private string subsystemDescription = "";
        public string SubsystemDescription
        {
            get
            {
                return subsystemDescription;
            }
            set
            {
                subsystemDescription = value;
                OnPropertyChanged(new PropertyChangedEventArgs("SubsystemDescription"));
            }
        }

        /// <summary>
        /// The field is called path, but the notice uses "SubsystemPath", so bindings must use the
        /// property name.
        /// </summary>
        private string path = "";
        public string SubsystemPath
        {
            get
            {
                return path;
            }
            set
            {
                path = value;
                OnPropertyChanged(new PropertyChangedEventArgs("SubsystemPath"));
            }
        }

        /// <summary>
        /// -1 until a caller assigns a handle.
        /// </summary>
        private int handle = -1;
        public int SubsystemHandle
        {
            get
            {
                return handle;
            }
            set
            {
                handle = value;
                OnPropertyChanged(new PropertyChangedEventArgs("SubsystemHandle"));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Public, so outside code can raise notices too; when there are no subscribers, the null
        /// check skips the call.
        /// </summary>
        public void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            if (PropertyChanged != null) PropertyChanged(this, e);
        }
    }
}
