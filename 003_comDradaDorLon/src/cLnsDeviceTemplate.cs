/*
 * Holds a device template's descriptive strings as bindable properties. Each string starts empty,
 * and each setter raises PropertyChanged with its own property name so that bound views refresh.
 */
using System.ComponentModel;

namespace com.DradaDor.Lon
{
    public class cLnsDeviceTemplate : INotifyPropertyChanged
    {
        private string deviceTemplateName = "";
        public string DeviceTemplateName
        {
            get { return deviceTemplateName; }
            set
            {
                // The event fires even when the new value equals the current one, because the
                // setter makes no comparison.
                deviceTemplateName = value; OnPropertyChanged(new PropertyChangedEventArgs("DeviceTemplateName"));
            }
        }
        private string xifPath = "";
        public string XifPath
        {
            get { return xifPath; }
            set
            {
                xifPath = value; OnPropertyChanged(new PropertyChangedEventArgs("XifPath"));
            }
        }
        private string manufacturerId = "";
        public string ManufacturerId
        {
            get { return manufacturerId; }
            set
            {
                manufacturerId = value; OnPropertyChanged(new PropertyChangedEventArgs("ManufacturerId"));
            }
        }
        private string programId = "";
        public string ProgramId
        {
            get { return programId; }
            set
            {
                programId = value; OnPropertyChanged(new PropertyChangedEventArgs("ProgramId"));
            }
        }
        private string selfDocumentation = "";
        public string SelfDocumentation
        {
            get { return selfDocumentation; }
            set
            {
                selfDocumentation = value; OnPropertyChanged(new PropertyChangedEventArgs("SelfDocumentation"));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Because it is public, other code can raise a notification for any property name. The
        /// null check skips the call when no handler is subscribed.
        /// </summary>
        public void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, e);
        }

    }
}
