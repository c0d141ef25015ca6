/*
 * Builds three themed dialog windows: an About box, a modal message box and a startup splash
 * window. The About and splash windows take their title bar colour from the saved ribbon colour
 * settings. They then restyle themselves from an optional aboutConfig.xml in the settings
 * directory and silently keep their defaults for any part that is missing or fails to parse. The
 * About box fills in device and plugin details when it loads. The message box reports which of up
 * to four buttons closed it. The splash window rewrites a running percentage line as its two
 * loading phases advance.
 */
using System;
using System.IO;
using System.Xml.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Diagnostics;

using WELVOBEX;
using System.Windows.Media.Imaging;

namespace WpfLnsControlLibrary.CustomControls.CustomWindows {
    /// <summary>
    /// Interaction logic for wAboutWindow.xaml
    /// </summary>
    public partial class wAboutWindow : Window {
        #region Top Class-Level Variable Declarations
        /// <summary>
        /// URL from the CompanySite element's url attribute; the link click hands it to
        /// Process.Start, and it stays empty when the config has no such attribute.
        /// </summary>
        private string webUri = "";
        #endregion
        #region Top Class Methods
        /// <summary>
        /// Fixed defaults are 500 by 400 with SizeToContent off, so the set Width and Height hold;
        /// setting Max equal to the size stops the window growing past it, and the config may later
        /// replace both values.
        /// </summary>
        public wAboutWindow() {
            InitializeComponent();
            SizeToContent = SizeToContent.Manual;
            this.MaxWidth = this.Width = 500;
            this.MaxHeight = this.Height = 400;
            ShowInTaskbar = false;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;

            // set window titlebar colors based on Ribbon items color selection
            try {
                // A Transparent base colour means no custom colour was picked, so the dock visual
                // style decides: LightBlue for the Windows 7 blue style, DarkGray otherwise; White
                // also maps to DarkGray, and any other colour is used as is; any exception leaves
                // the XAML colours.
                if (Properties.Settings.Default.customBaseColor == global::System.Windows.Media.Colors.Transparent) {
                    if (Properties.Settings.Default.dockColor == DevComponents.WpfDock.eDockVisualStyle.Windows7Blue) {
                        Title.Background = Border.BorderBrush = new SolidColorBrush(System.Windows.Media.Colors.LightBlue);
                    } else {
                        Title.Background = Border.BorderBrush = new SolidColorBrush(System.Windows.Media.Colors.DarkGray);
                    }
                } else if (Properties.Settings.Default.customBaseColor == global::System.Windows.Media.Colors.White) {
                    Title.Background = Border.BorderBrush = new SolidColorBrush(System.Windows.Media.Colors.DarkGray);
                } else {
                    Title.Background = Border.BorderBrush = new SolidColorBrush(Properties.Settings.Default.customBaseColor);
                }
            } catch {

            }

            // Load the xml for displaying this window
            try {
                // Without the file the window keeps its XAML defaults; every section below has its
                // own try, because Element returns null for a missing child and the following
                // Attributes call then throws.
                if (File.Exists(cDirectoryInformation.SettingsDirectory + "aboutConfig.xml")) {
                    XElement cfg = XElement.Load(cDirectoryInformation.SettingsDirectory + "aboutConfig.xml");
                    string tagname;

                    // Change the window's attributes
                    try {
                        // Attribute names are lowercased before matching, so Title, TITLE and
                        // title are all read; attributes with other names are ignored.
                        foreach (var itm in cfg.Element("AboutWindow").Attributes()) {
                            tagname = itm.Name.ToString().ToLower();
                            switch (tagname) {
                                // An empty title leaves the title element as the XAML defines it.
                                case "title": {
                                        string t = itm.Value.ToString();
                                        if (!String.IsNullOrEmpty(t)) {
                                            Title.Visibility = Visibility.Visible;
                                            Title.Content = t;
                                        }
                                    }
                                    break;
                                case "width": {
                                        try {
                                            this.MaxWidth = this.Width = Convert.ToDouble(itm.Value);
                                        } catch { }
                                    }
                                    break;
                                case "height": {
                                        // Unlike width, a non-numeric height is not caught here:
                                        // it throws to the section catch, and any window
                                        // attributes after it in the element are not applied.
                                        this.MaxHeight = this.Height = Convert.ToDouble(itm.Value);
                                    }
                                    break;
                            }
                        }
                    } catch { }

                    // Load the BG Image
                    try {
                        foreach (var itm in cfg.Element("AboutWindow").Element("AboutLogo").Attributes()) {
                            tagname = itm.Name.ToString().ToLower();
                            switch (tagname) {
                                case "file": {
                                        // The file value is taken as relative to the settings
                                        // directory and joined by plain concatenation; if the
                                        // result is not an absolute URI the constructor throws,
                                        // and the remaining logo attributes are skipped.
                                        BitmapImage bi = new BitmapImage(new Uri(cDirectoryInformation.SettingsDirectory + itm.Value, UriKind.Absolute));
                                        bgImage.Source = bi;
                                    }
                                    break;
                                case "valign": {
                                        // Only top and bottom are recognised; any other value,
                                        // including a misspelling, centres the image.
                                        switch (itm.Value.ToLower()) {
                                            case "top": { bgImage.VerticalAlignment = VerticalAlignment.Top; } break;
                                            case "bottom": { bgImage.VerticalAlignment = VerticalAlignment.Bottom; } break;
                                            default: { bgImage.VerticalAlignment = VerticalAlignment.Center; } break;
                                        }
                                    }
                                    break;
                                case "halign": {
                                        switch (itm.Value.ToLower()) {
                                            case "left": { bgImage.HorizontalAlignment = HorizontalAlignment.Left; } break;
                                            case "right": { bgImage.HorizontalAlignment = HorizontalAlignment.Right; } break;
                                            default: { bgImage.HorizontalAlignment = HorizontalAlignment.Center; } break;
                                        }
                                    }
                                    break;
                            }
                        }
                    } catch { }

                    // Setup Company Name
                    try {
                        foreach (var itm in cfg.Element("AboutWindow").Element("CompanyName").Attributes()) {
                            tagname = itm.Name.ToString().ToLower();
                            switch (tagname) {
                                case "text": {
                                        companyName.Text = itm.Value;
                                    }
                                    break;
                                case "textcolor": {
                                        // A colour name that FromName does not recognise gives
                                        // all-zero ARGB, which makes the text fully transparent
                                        // rather than raising an error.
                                        System.Drawing.Color mcolor = System.Drawing.Color.FromName(itm.Value);
                                        companyName.Foreground = new SolidColorBrush(Color.FromArgb(mcolor.A, mcolor.R, mcolor.G, mcolor.B));
                                    }
                                    break;
                            }
                        }
                    } catch { }

                    try {
                        foreach (var itm in cfg.Element("AboutWindow").Element("CompanySite").Attributes()) {
                            tagname = itm.Name.ToString().ToLower();
                            switch (tagname) {
                                case "text": {
                                        companySiteDisplay.Text = itm.Value;
                                    }
                                    break;
                                case "textcolor": {
                                        System.Drawing.Color mcolor = System.Drawing.Color.FromName(itm.Value);
                                        companySiteDisplay.Foreground = new SolidColorBrush(Color.FromArgb(mcolor.A, mcolor.R, mcolor.G, mcolor.B));
                                    }
                                    break;
                                case "url": {
                                        // webUri is stored before the Uri is built, so a value
                                        // that is not an absolute URI still reaches the click
                                        // handler even though setting NavigateUri throws.
                                        webUri = itm.Value;
                                        companyUrl.NavigateUri = new Uri(itm.Value);
                                    }
                                    break;
                            }
                        }
                    } catch { }

                    // Setup Company Information No. 1
                    try {
                        // The four info lines share one pattern, with text and textcolor
                        // attributes; each has its own try, so a missing CompanyInfo element only
                        // leaves that line at its default.
                        foreach (var itm in cfg.Element("AboutWindow").Element("CompanyInfo1").Attributes()) {
                            tagname = itm.Name.ToString().ToLower();
                            switch (tagname) {
                                case "text": {
                                        CompanyInfo1.Text = itm.Value;
                                    }
                                    break;
                                case "textcolor": {
                                        System.Drawing.Color mcolor = System.Drawing.Color.FromName(itm.Value);
                                        CompanyInfo1.Foreground = new SolidColorBrush(Color.FromArgb(mcolor.A, mcolor.R, mcolor.G, mcolor.B));
                                    }
                                    break;
                            }
                        }
                    } catch { }

                    // Setup Company Information No. 2
                    try {
                        foreach (var itm in cfg.Element("AboutWindow").Element("CompanyInfo2").Attributes()) {
                            tagname = itm.Name.ToString().ToLower();
                            switch (tagname) {
                                case "text": {
                                        CompanyInfo2.Text = itm.Value;
                                    }
                                    break;
                                case "textcolor": {
                                        System.Drawing.Color mcolor = System.Drawing.Color.FromName(itm.Value);
                                        CompanyInfo2.Foreground = new SolidColorBrush(Color.FromArgb(mcolor.A, mcolor.R, mcolor.G, mcolor.B));
                                    }
                                    break;
                            }
                        }
                    } catch { }

                    // Setup Company Information No. 3
                    try {
                        foreach (var itm in cfg.Element("AboutWindow").Element("CompanyInfo3").Attributes()) {
                            tagname = itm.Name.ToString().ToLower();
                            switch (tagname) {
                                case "text": {
                                        CompanyInfo3.Text = itm.Value;
                                    }
                                    break;
                                case "textcolor": {
                                        System.Drawing.Color mcolor = System.Drawing.Color.FromName(itm.Value);
                                        CompanyInfo3.Foreground = new SolidColorBrush(Color.FromArgb(mcolor.A, mcolor.R, mcolor.G, mcolor.B));
                                    }
                                    break;
                            }
                        }
                    } catch { }

                    // Setup Company Information No. 4
                    try {
                        foreach (var itm in cfg.Element("AboutWindow").Element("CompanyInfo4").Attributes()) {
                            tagname = itm.Name.ToString().ToLower();
                            switch (tagname) {
                                case "text": {
                                        CompanyInfo4.Text = itm.Value;
                                    }
                                    break;
                                case "textcolor": {
                                        System.Drawing.Color mcolor = System.Drawing.Color.FromName(itm.Value);
                                        CompanyInfo4.Foreground = new SolidColorBrush(Color.FromArgb(mcolor.A, mcolor.R, mcolor.G, mcolor.B));
                                    }
                                    break;
                            }
                        }
                    } catch { } // there won't always be one of these.
                }
            } catch {
                // what's the point of failure feedback if it's broken
            }
        }

        /// <summary>
        /// Called from Window_Loaded; it reads the active device through cCommon and fills the
        /// version and address fields in order, so an exception keeps the fields already set and
        /// skips the rest.
        /// </summary>
        void DeviceAndPluginInfo() {
            try {
                cCommon common = new cCommon();
                cQ1Device Q1Dev = common.GetActiveQ1Device(this);
                lonVersion.Text = Q1Dev.NeuronAppVersion;
                iopVersion.Text = Q1Dev.IOPAppVersion;
                // This version comes from the executing assembly, the plugin itself, not from the
                // device.
                plId.Text = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
                nId.Text = Q1Dev.NeuronID;
                subId.Text = Q1Dev.AppDevice.SubnetId.ToString();
                nodeId.Text = Q1Dev.AppDevice.NodeId.ToString();
                // For device types other than the gateway, a device variable chooses the feature
                // label: values "100" to "400" each map to a fixed label, and any other value,
                // including null, falls to the default label; the gateway type always gets the
                // same label as "400".
                if (Q1Dev.WhatProgramType != FB_NAMES.NBIS_EO_GATEWAY) {
                    switch (Q1Dev.GetVariableValue("5976::1")) {
                        case "100":
                            featureId.Text = "Compressor IQ";
                            break;
                        case "200":
                            featureId.Text = "Saturn Enterprises Inc.";
                            break;
                        case "300":
                            featureId.Text = "Octant Innovations LLC";
                            break;
                        case "400":
                            featureId.Text = "NBIS";
                            break;
                        default:
                            featureId.Text = "Quark Communications Inc.";
                            break;
                    }
                } else {
                    featureId.Text = "NBIS";
                }
            } catch {
                // not the end of the world
            }
        }
        #endregion
        #region Top Class Events
        private void closeBtn_Click(object sender, RoutedEventArgs e) { this.Close(); }
        private void Window_Loaded(object sender, RoutedEventArgs e) {
            DeviceAndPluginInfo();
            // When content overflows the fixed height, the image is shrunk by the overflow plus a
            // 10 unit margin, but not below zero. Example: grid 460, window 400, image 200 gives
            // 200 - (60 + 10) = 130.
            if(mainGrid.ActualHeight > this.Height) {
                bgImage.Height = Math.Max(0, bgImage.ActualHeight - ((mainGrid.ActualHeight - this.Height) + 10));
            }
        }
        #endregion        
        /// <summary>
        /// Starting the stored URL through Process.Start lets the system open it; an empty or
        /// invalid value throws, and the error is swallowed.
        /// </summary>
        private void companyUrl_Click(object sender, RoutedEventArgs e) {
            try {
                Process.Start(webUri);
            } catch { }
        }
    }
    /// <summary>
    /// Interaction logic for CustomMessageBox.xaml
    /// </summary>
    public partial class CustomMessageBox : Window {
        #region Top Class-Level Variable Declarations
        /// <summary>
        /// Stays NULL unless a button click sets it, so closing the window by other means returns
        /// NULL from Show.
        /// </summary>
        public CustomMessageBoxResult Result = CustomMessageBoxResult.NULL;
        #endregion
        #region Top Class Methods
        /// <summary>
        /// The owner may be any element inside a window; with no owner found, the main GUI is tried
        /// as owner, and the dialog centres on the owner if one was set, otherwise on the screen.
        /// </summary>
        public CustomMessageBox(DependencyObject owner = null, TextAlignment alignment = TextAlignment.Center) {
            InitializeComponent();
            try {
                // GetWindow throws for a null argument; the catch turns that into the fallback
                // below.
                Owner = Window.GetWindow(owner);
            } catch { }
            if (Owner == null) {
                try {
                    // If the main GUI object is not a Window, the cast throws and the owner stays
                    // null.
                    Owner = (Window)(new cCommon().GetUcGuiMain());
                } catch { }
            }
            WindowStartupLocation = (Owner == null) ? WindowStartupLocation.CenterScreen : WindowStartupLocation.CenterOwner;
            Message.TextAlignment = alignment;
        }

        /// <summary>
        /// Blocks in ShowDialog until the window closes, then returns the button the user pressed;
        /// buttons are filled in array order, so a single entry uses only button1.
        /// </summary>
        public CustomMessageBoxResult Show(string messageBoxText, string[] buttonText, string title) {
            // Only the first four entries are used, and later entries are ignored; a null array
            // throws before anything is shown.
            for (int i = 0; i < buttonText.Length; i++) {
                if (i == 0) {
                    button1.Visibility = Visibility.Visible;
                    button1.Content = buttonText[i];
                } else if (i == 1) {
                    button2.Visibility = Visibility.Visible;
                    button2.Content = buttonText[i];
                } else if (i == 2) {
                    button3.Visibility = Visibility.Visible;
                    button3.Content = buttonText[i];
                } else if (i == 3) {
                    button4.Visibility = Visibility.Visible;
                    button4.Content = buttonText[i];
                }
            }
            Title.Content = title;
            Message.Text = messageBoxText;
            this.ShowDialog();
            return Result;
        }

        /// <summary>
        /// Works like the plain overload, but can also place a caller-supplied element in the
        /// dialog; an empty message collapses the message text so only the content shows.
        /// </summary>
        public CustomMessageBoxResult Show(string messageBoxText, object content, string[] buttonText, string title) {
            for (int i = 0; i < buttonText.Length; i++) {
                if (i == 0) {
                    button1.Visibility = Visibility.Visible;
                    button1.Content = buttonText[i];
                } else if (i == 1) {
                    button2.Visibility = Visibility.Visible;
                    button2.Content = buttonText[i];
                } else if (i == 2) {
                    button3.Visibility = Visibility.Visible;
                    button3.Content = buttonText[i];
                } else if (i == 3) {
                    button4.Visibility = Visibility.Visible;
                    button4.Content = buttonText[i];
                }
            }
            Title.Content = title;
            if (String.IsNullOrEmpty(messageBoxText)) {
                Message.Visibility = Visibility.Collapsed;
            } else {
                Message.Text = messageBoxText;
            }
            // Content that is not a UIElement is ignored; a UIElement goes in at index 2 of
            // displayPanel, so that panel must already hold at least two children or Insert
            // throws.
            if (content != null && content is UIElement) {
                displayPanel.Children.Insert(2, content as UIElement);
            }
            this.ShowDialog();
            return Result;
        }
        #endregion
        #region Top Class Events
        /// <summary>
        /// All four buttons share this handler and are told apart by their XAML Name; a button with
        /// any other name closes the window with Result unchanged.
        /// </summary>
        private void button_Click(object sender, RoutedEventArgs e) {
            var s = (Button)sender;
            if (s.Name == "button1") {
                Result = CustomMessageBoxResult.BUTTON1;
            } else if (s.Name == "button2") {
                Result = CustomMessageBoxResult.BUTTON2;
            } else if (s.Name == "button3") {
                Result = CustomMessageBoxResult.BUTTON3;
            } else if (s.Name == "button4") {
                Result = CustomMessageBoxResult.BUTTON4;
            }
            this.Close();
        }

        /// <summary>
        /// Sets the window's DataContext to the active device so its bindings can read device
        /// properties; if the lookup fails, no DataContext is set.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e) {
            try {
                cQ1Device Q1Dev = new cCommon().GetActiveQ1Device(this);
                this.DataContext = Q1Dev;
            } catch { }
        }
        #endregion
    }
    /// <summary>
    /// Interaction logic for wStartupWindow.xaml
    /// </summary>
    public partial class wStartupWindow : Window {
        #region Top Class-Level Variable Declarations
        public int howFar = -5;
        /// <summary>
        /// Last percentage shown; starting at -2 means the first call, with any value from -2 up,
        /// stays in the first phase.
        /// </summary>
        private int _val = -2;
        #endregion
        #region Top Class Methods
        /// <summary>
        /// The splash takes two thirds of the given size, for example 1200 by 900 gives 800 by 600,
        /// and that size is also its maximum.
        /// </summary>
        public wStartupWindow(double width, double height) {
            InitializeComponent();
            SizeToContent = SizeToContent.Manual;
            this.MaxWidth = this.Width = width / 1.5;
            this.MaxHeight = this.Height = height / 1.5;
            ShowInTaskbar = false;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;

            // The trailing space is needed: MovingOn cuts the text at its last space before
            // appending the percentage.
            txtDisplay.Text = "Plugin open, waiting on LNS...\nGetting Data Objects ";

            // set window titlebar colors based on Ribbon items color selection
            try {
                // Uses the same title bar colour rules as the About window.
                if (Properties.Settings.Default.customBaseColor == global::System.Windows.Media.Colors.Transparent) {
                    if (Properties.Settings.Default.dockColor == DevComponents.WpfDock.eDockVisualStyle.Windows7Blue) {
                        Title.Background = Border.BorderBrush = new SolidColorBrush(System.Windows.Media.Colors.LightBlue);
                    } else {
                        Title.Background = Border.BorderBrush = new SolidColorBrush(System.Windows.Media.Colors.DarkGray);
                    }
                } else if (Properties.Settings.Default.customBaseColor == global::System.Windows.Media.Colors.White) {
                    Title.Background = Border.BorderBrush = new SolidColorBrush(System.Windows.Media.Colors.DarkGray);
                } else {
                    Title.Background = Border.BorderBrush = new SolidColorBrush(Properties.Settings.Default.customBaseColor);
                }
            } catch {

            }
            // Load the xml for displaying this window
            try {
                // Reads the SplashWindow section of the shared About config; here one try covers
                // everything, so a missing SplashWindow or SplashLogo element stops all later
                // config steps.
                if (File.Exists(cDirectoryInformation.SettingsDirectory + "aboutConfig.xml")) {
                    XElement cfg = XElement.Load(cDirectoryInformation.SettingsDirectory + "aboutConfig.xml");
                    string tagname;
                    // Change the window's attributes
                    foreach (var itm in cfg.Element("SplashWindow").Attributes()) {
                        tagname = itm.Name.ToString().ToLower();
                        switch (tagname) {
                            case "textcolor": {
                                    System.Drawing.Color mcolor = System.Drawing.Color.FromName(itm.Value);
                                    txtDisplay.Foreground = new SolidColorBrush(Color.FromArgb(mcolor.A, mcolor.R, mcolor.G, mcolor.B));
                                }
                                break;
                            case "title":
                                string t = itm.Value.ToString();
                                if (!String.IsNullOrEmpty(t)) {
                                    Title.Visibility = Visibility.Visible;
                                    Title.Content = t;
                                }
                                break;
                        }
                    }
                    // Load the BG Image
                    foreach (var itm in cfg.Element("SplashWindow").Element("SplashLogo").Attributes()) {
                        tagname = itm.Name.ToString().ToLower();
                        switch (tagname) {
                            case "file": {
                                    BitmapImage bi = new BitmapImage(new Uri(cDirectoryInformation.SettingsDirectory + itm.Value, UriKind.Absolute));
                                    bgImage.Source = bi;
                                }
                                break;
                            case "valign": {
                                    switch (itm.Value.ToLower()) {
                                        case "top": { bgImage.VerticalAlignment = VerticalAlignment.Top; } break;
                                        case "bottom": { bgImage.VerticalAlignment = VerticalAlignment.Bottom; } break;
                                        default: { bgImage.VerticalAlignment = VerticalAlignment.Center; } break;
                                    }
                                }
                                break;
                            case "halign": {
                                    switch (itm.Value.ToLower()) {
                                        case "left": { bgImage.HorizontalAlignment = HorizontalAlignment.Left; } break;
                                        case "right": { bgImage.HorizontalAlignment = HorizontalAlignment.Right; } break;
                                        default: { bgImage.HorizontalAlignment = HorizontalAlignment.Center; } break;
                                    }
                                }
                                break;
                        }
                    }
                }
            } catch {
                // what's the point of failure feedback if it's broken
            }
        }

        public void MovingOn(int val, int ofWhat) {
            howFar = val;
        }

        void MoveTheBackground() {
            string tmp = string.Empty;
            for (int i = 0; i < 25; i++) {
                tmp += new Random().Next(100000, 20000000).ToString("X");
            }
            displayBackground.Text += tmp;
        }

        /// <summary>
        /// Keeps one percentage at the end of the last line by cutting at the last space and
        /// appending the new value. For example, "Getting Data Objects " plus 40 gives "Getting
        /// Data Objects 40%", and a later 70 replaces the 40.
        /// </summary>
        public void MovingOn(int val) {
            // A value lower than the previous one marks a new phase. With a previous value of 90
            // and a new value of 5, the old figure becomes 100%, a "Getting Logic Objects " line
            // is added, and the line below then gives it 5%.
            if (val < _val) {
                txtDisplay.Text = txtDisplay.Text.Substring(0, txtDisplay.Text.LastIndexOf(' ')) + " 100%" + System.Environment.NewLine + "Getting Logic Objects ";
            }
            _val = val;
            txtDisplay.Text = txtDisplay.Text.Substring(0, txtDisplay.Text.LastIndexOf(' ')) + " " + val.ToString() + "%";
        }
        #endregion
    }
}
