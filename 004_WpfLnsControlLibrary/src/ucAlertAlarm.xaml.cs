/*
 * A WPF alarm indicator that shows one of four images, chosen from a boolean state, an alarm type
 * and an index, next to a text label and an optional properties button. Setting Value is the only
 * thing that changes the images, while Type and Index are just stored, so set them before Value
 * for the images to reflect them. Clicking the properties button raises OpenProperties with this
 * control as sender.
 */
using System;
using System.Windows;
using System.Windows.Controls;


namespace WpfLnsControlLibrary
{
    /// <summary>
    /// Interaction logic for ucAlertAlarm.xaml
    /// </summary>
    public partial class ucAlertAlarm : UserControl
    {
        private ALARM_TYPE _Type;
        private bool _Value;
        private int _Index;
        public delegate void PropertiesClickHandler(object sender);
        public event PropertiesClickHandler OpenProperties;

        public ucAlertAlarm()
        {
            InitializeComponent();
            
        }
        public ALARM_TYPE Type
        {
            set { _Type= value; }
            get { return _Type; }
        }
        public bool Value
        {
            set 
            { 
                _Value = value;
 
                // Index starts at 0, so a control whose Index is never set takes the inverted
                // branch below.
                if (this._Index != 0) // when the control not be the Light Orientation's control
                {
                    if (_Value == false)
                    {
                        img_default.Visibility = Visibility.Visible;
                        img_alarm.Visibility = Visibility.Hidden;
                        img_info.Visibility = Visibility.Hidden;
                        img_warning.Visibility = Visibility.Hidden;
                    }
                    else
                    {
                        img_default.Visibility = Visibility.Hidden;

                        // Only the matching image is made visible here. A Type outside these three
                        // shows the default image again.
                        if (_Type == ALARM_TYPE.ALARM) img_alarm.Visibility = Visibility.Visible;
                        else if (_Type == ALARM_TYPE.WARNING) img_warning.Visibility = Visibility.Visible;
                        else if (_Type == ALARM_TYPE.INFO) img_info.Visibility = Visibility.Visible;
                        else img_default.Visibility = Visibility.Visible;


                    }
                }
                else // when the control be the Light Orientation's control
                {
                    // This branch reverses the usual mapping: false shows the info image and true
                    // shows the default one. The alarm and warning images are left as they are.
                    if (_Value == false)
                    {
                        img_default.Visibility = Visibility.Hidden;
                        img_info.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        img_default.Visibility = Visibility.Visible;
                        img_info.Visibility = Visibility.Hidden;
                    }
                }
            }
            get { return _Value; }
        }
        public int Index
        {
            set { _Index = value; }
            get { return _Index; }
        }

        public bool HasProperties
        {
            set {
	            if (value == false)
	            {
		            this.btn_properties.Visibility = Visibility.Hidden;
	            }
	            else
	            {
		            this.btn_properties.Visibility = Visibility.Visible;
	            }
            }
            // The state is read back from the button itself, so a Collapsed button also reports
            // false.
            get
            {
	            if (this.btn_properties.Visibility == Visibility.Visible)
	            {
		            return true;

	            }
	            else
	            {
		            return false;
	            }
            }
        }

        public string Display
        {
            set { this.txt_display.Content = value; }
            get { return this.txt_display.Content.ToString(); }
        }

        private void btn_properties_Click(object sender, RoutedEventArgs e)
        {
            // The null check means a click with no subscribers does nothing.
            if (OpenProperties != null)
                OpenProperties(this);

        }
    }
}
