/*
 * Shows a progress window while a device's objects are rebuilt, and restarts reads once the
 * rebuild ends. The constructor sizes the window from the given dimensions and styles it from
 * saved colour settings and an optional splash configuration file. StartRefresh must be called
 * next: it stops reads, starts the rebuild and starts a polling timer. Each tick passes the
 * rebuild's progress to MovingOn for display. When progress passes 100, the tick refreshes
 * bindings on the device's input and output models, restarts reads and closes the window.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Media;
using WELVOBEX;
using System.Windows.Threading;
using System.Reflection;
using WpfLnsControlLibrary.Inputs;
using WpfLnsControlLibrary.AnalogOutput;
using WpfLnsControlLibrary.DigitalOutput;
using System.Xml.Linq;
using System.Windows.Media.Imaging;

namespace WpfLnsControlLibrary.CustomControls.CustomWindows
{
    public partial class wRefreshDevice : Window
    {
        cQ1Device q1Device;
        /// <summary>
        /// ApplicationIdle priority makes ticks wait until the dispatcher has no higher-priority
        /// work, so progress polling yields to input and rendering.
        /// </summary>
        DispatcherTimer eventTmr = new DispatcherTimer(DispatcherPriority.ApplicationIdle);
        /// <summary>
        /// The last progress value shown. Starting at -2 means a first value of -1 or more is not
        /// taken as a drop that begins the second phase.
        /// </summary>
        int _val = -2;
        public wRefreshDevice(double width, double height)
        {
            InitializeComponent();
            this.SizeToContent = System.Windows.SizeToContent.Manual;
            // The window is two thirds of the given size and cannot grow past it; for 1200 by 900
            // it is 800 by 600.
            this.MaxWidth = this.Width = width / 1.5;
            this.MaxHeight = this.Height = height / 1.5;
            this.ShowInTaskbar = false;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            // The trailing space matters, because MovingOn replaces everything after the last
            // space with the percentage.
            this.txtDisplay.Text = "Getting Data Objects ";
            try
            {
                // Same mapping as the alarm window but read from saved settings: Transparent gives
                // LightBlue under Metro and DarkGray otherwise, White gives DarkGray, and any
                // other colour is used as it is.
                if (Properties.Settings.Default.customBaseColor == Colors.Transparent)
                {
                    if (Properties.Settings.Default.dockColor == DevComponents.WpfDock.eDockVisualStyle.Metro)
                    {
                        this.Title.Background = this.Border.BorderBrush = new SolidColorBrush(Colors.LightBlue);
                    }
                    else { this.Title.Background = this.Border.BorderBrush = new SolidColorBrush(Colors.DarkGray); }
                }
                else if (Properties.Settings.Default.customBaseColor == Colors.White)
                {
                    this.Title.Background = this.Border.BorderBrush = new SolidColorBrush(Colors.DarkGray);
                }
                else
                {
                    this.Title.Background = this.Border.BorderBrush = new SolidColorBrush(Properties.Settings.Default.customBaseColor);
                }
            }
            catch { }

            try
            {
                // The file is optional. Attribute names are matched case-insensitively and unknown
                // ones are ignored. A missing SplashWindow or SplashLogo element throws inside
                // this try, so settings already applied stay and the rest are skipped.
                if (File.Exists(cDirectoryInformation.SettingsDirectory + "aboutConfig.xml"))
                {
                    XElement about = XElement.Load(cDirectoryInformation.SettingsDirectory + "aboutConfig.xml");
                    foreach (XAttribute attl in about.Element("SplashWindow").Attributes())
                    {
                        switch (attl.Name.ToString().ToLower())
                        {
                            case "textcolor":
                                // The value is a named System.Drawing colour, copied channel by
                                // channel into a WPF colour.
                                System.Drawing.Color c = System.Drawing.Color.FromName(attl.Value);
                                this.txtDisplay.Foreground = new SolidColorBrush(Color.FromArgb(c.A, c.R, c.G, c.B));
                                break;
                            case "title":
                                string t = attl.Value.ToString();
                                // An empty title leaves the title label as the XAML defines it.
                                if (!string.IsNullOrEmpty(t))
                                {
                                    this.Title.Visibility = Visibility.Visible;
                                    this.Title.Content = t;
                                }
                                break;
                        }
                    }
                    foreach (XAttribute attl in about.Element("SplashWindow").Element("SplashLogo").Attributes())
                    {
                        switch (attl.Name.ToString().ToLower())
                        {
                            case "file":
                                // The attribute value is appended to the settings directory path
                                // and loaded as an absolute URI.
                                BitmapImage _logoImage = new BitmapImage(new Uri(cDirectoryInformation.SettingsDirectory + attl.Value, UriKind.Absolute));
                                bgImage.Source = _logoImage;
                                break;
                            case "valign":
                                // Any value other than top or bottom centres the logo vertically.
                                switch (attl.Value.ToLower())
                                {
                                    case "top":
                                        bgImage.VerticalAlignment = VerticalAlignment.Top;
                                        break;
                                    case "bottom":
                                        bgImage.VerticalAlignment = VerticalAlignment.Bottom;
                                        break;
                                    default:
                                        bgImage.VerticalAlignment = VerticalAlignment.Center;
                                        break;
                                } break;
                            case "halign":
                                // Any value other than left or right centres the logo
                                // horizontally.
                                switch (attl.Value.ToLower())
                                {
                                    case "left":
                                        bgImage.HorizontalAlignment = HorizontalAlignment.Left;
                                        break;
                                    case "right":
                                        bgImage.HorizontalAlignment = HorizontalAlignment.Right;
                                        break;
                                    default:
                                        bgImage.HorizontalAlignment = HorizontalAlignment.Center;
                                        break;
                                }
                                break;
                        }
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Stops all network variable reads before rebuilding objects; they are restarted when the
        /// timer sees the rebuild finish, or straight away when there is nothing to rebuild or setup fails.
        /// </summary>
        public void StartRefresh(cQ1Device q)
        {
            try
            {
                this.q1Device = q;
                this.q1Device.UpdateEvents("Device Refresh Start");
                this.q1Device.StopAllNvRead();
                // With nothing to rebuild, reads restart at once and the window closes without
                // starting the timer.
                if (this.q1Device.LnsStringCommon != null)
                {
                    this.q1Device.LnsStringCommon.MakeLnsObjects();
                    // Completion is found only by polling ProgressAmount every 100 ms on the UI
                    // thread, so the text and the later model updates run where bindings can see
                    // them.
                    eventTmr.Interval = TimeSpan.FromMilliseconds(100);
                    eventTmr.Tick += new EventHandler(eventTmr_Tick);
                    eventTmr.Start();
                }
                else
                {
                    this.q1Device.StartAllNvRead();
                    this.Close();
                }
            }
            catch (Exception ex)
            {
                // If setup fails network variable reads are restarted before the window closes.
                eventTmr.Stop();
                // If q itself was null, the first UpdateEvents call throws and there is no device
                // on which to restart reads, so the window just closes.
                if (this.q1Device != null)
                {
                    try
                    {
                        this.q1Device.UpdateEvents("Device Refresh Failed: " + ex.Message);
                        this.q1Device.StartAllNvRead();
                    }
                    catch { }
                }
                this.Close();
            }
        }

        void eventTmr_Tick(object sender, EventArgs e)
        {
            MovingOn(this.q1Device.LnsStringCommon.ProgressAmount);
            // Completion is a value above 100, so a reading of exactly 100 keeps the timer
            // running.
            if (this.q1Device.LnsStringCommon.ProgressAmount > 100)
            {
                eventTmr.Stop();
                // A change is raised for each public property of every input, analog output and
                // digital output model, so bound views re-read all their values from the rebuilt
                // objects.
                foreach (cUiDataModel m in this.q1Device.PhysicalInputs)
                {
                    foreach (PropertyInfo Property in m.GetType().GetProperties())
                    {
                        m.OnPropertyChange(Property.Name);
                    }
                }
                foreach (cAoDataModel m in this.q1Device.PhysicalAnalogOutputs)
                {
                    foreach (PropertyInfo Property in m.GetType().GetProperties())
                    {
                        m.OnPropertyChange(Property.Name);
                    }
                }
                foreach (cDoDataModel m in this.q1Device.PhysicalDigitalOutputs)
                {
                    foreach (PropertyInfo Property in m.GetType().GetProperties())
                    {
                        m.OnPropertyChange(Property.Name);
                    }
                }
                // Reads restart only after all models are refreshed. Then completion is logged and
                // the window closes.
                this.q1Device.StartAllNvRead();
                this.q1Device.UpdateEvents("Device Refresh Complete");
                this.Close();
            }
        }

        /// <summary>
        /// Replaces the number after the last space with val as a percentage. A value lower than
        /// the previous one marks the start of the second phase.
        /// </summary>
        public void MovingOn(int val)
        {
            if (val < _val)
            {
                // For example, after "Getting Data Objects 40%" a value of 5 turns the text into
                // "Getting Data Objects 100%", a new line and "Getting Logic Objects ". The next
                // line then makes that "Getting Logic Objects 5%".
                this.txtDisplay.Text = this.txtDisplay.Text.Substring(0, this.txtDisplay.Text.LastIndexOf(' ')) + " 100%" + Environment.NewLine + "Getting Logic Objects ";
            }
            _val = val;
            // On the first call the text ends in a space, so "Getting Data Objects " with 0
            // becomes "Getting Data Objects 0%".
            this.txtDisplay.Text = this.txtDisplay.Text.Substring(0, this.txtDisplay.Text.LastIndexOf(' ')) + " " + val.ToString() + "%";
        }
    }
}
