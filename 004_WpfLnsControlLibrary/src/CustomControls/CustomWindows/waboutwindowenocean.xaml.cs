/*
 * Builds an information window whose colors, texts, logo and link come from saved settings and
 * from an optional XML file in the settings directory. Its device and version fields are filled
 * once it has loaded. The constructor sets a 500 by 400 size and picks the title and border brush
 * from the color settings, then reads the file one section at a time. Each section has its own try
 * block, so a missing element or bad value drops only that section. The url read here is kept in
 * webUri for the link click handler.
 */
using System;
using System.IO;
using System.Xml.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Resources;
using DevComponents.WpfDock;
using System.Windows.Media.Imaging;
using WELVOBEX;

namespace WpfLnsControlLibrary.CustomControls.CustomWindows
{
  /// <summary>
  /// Interaction logic for wAboutWindowEnOcean.xaml
  /// </summary>
  public partial class wAboutWindowEnOcean : Window
  {
    /// <summary>
    /// Set only by a url attribute in the file; it stays null otherwise.
    /// </summary>
    string webUri;

    public wAboutWindowEnOcean()
    {
      InitializeComponent();

      SizeToContent = System.Windows.SizeToContent.Manual;
      // Setting the maximum equal to the size keeps the window from growing past these values; the
      // file's width and height attributes replace both together.
      this.MaxWidth = this.Width = 500;
      this.MaxHeight = this.Height = 400;
      this.ShowInTaskbar = false;
      this.WindowStartupLocation = WindowStartupLocation.CenterOwner;

      try
      {
        // Transparent means no custom color: the brush then depends on the dock style, light blue
        // for the one style checked and dark gray for any other. White also maps to dark gray, and
        // any other color is used directly. One brush object serves both title and border.
        if (Properties.Settings.Default.customBaseColor == Colors.Transparent)
        {
          if (Properties.Settings.Default.dockColor == eDockVisualStyle.Office2010Blue) { Title.Background = Border.BorderBrush = new SolidColorBrush(Colors.LightBlue); }
          else
          {
            Title.Background = Border.BorderBrush = new SolidColorBrush(Colors.DarkGray);
          }
        }
        else if (Properties.Settings.Default.customBaseColor == Colors.White) { Title.Background = Border.BorderBrush = new SolidColorBrush(Colors.DarkGray); }
        else
        {
          Title.Background = Border.BorderBrush = new SolidColorBrush(Properties.Settings.Default.customBaseColor);
        }
      }
      catch { }

      try
      {
        // Without the file the window keeps its markup defaults and the values set above.
        if (File.Exists(cDirectoryInformation.SettingsDirectory + "aboutConfig.xml"))
        {
          XElement xFile = XElement.Load(cDirectoryInformation.SettingsDirectory + "aboutConfig.xml");

          // main app data
          try
          {
            foreach (XAttribute xAttribute in xFile.Element("AboutWindow").Attributes())
            {
              // Attribute names are lowercased, so matching ignores case; unknown attributes are
              // ignored.
              switch (xAttribute.Name.ToString().ToLower())
              {
                case "title":
                  string title = xAttribute.Value.ToString();
                  // An empty title leaves the title element's visibility and content as they were.
                  if (string.IsNullOrEmpty(title)) break;
                  Title.Visibility = System.Windows.Visibility.Visible;
                  Title.Content = title;
                  break;
                case "width":
                  try
                  {
                    this.MaxWidth = this.Width = Convert.ToDouble(xAttribute.Value); break;
                  }
                  catch { break; }
                // A height that does not parse throws to this section's catch, which ends the
                // loop, so later attributes go unread; a bad width is caught by its own block and
                // the loop goes on.
                case "height": this.MaxHeight = this.Height = Convert.ToDouble(xAttribute.Value); break;
              }
            }
          }
          catch { }
          // logo image
          try
          {
            // Element returns null when AboutWindow or AboutLogo is missing, and the exception
            // that follows lands in the catch below, skipping only the logo.
            foreach (XAttribute xAttribute in xFile.Element("AboutWindow").Element("AboutLogo").Attributes())
            {
              switch (xAttribute.Name.ToString().ToLower())
              {
                case "file":
                  // this div group provides the background image for the about window
                  BitmapImage myBitmapImage = new BitmapImage();
                  myBitmapImage.BeginInit();
                  // The value is appended to the settings directory path, so it names a file
                  // relative to that folder.
                  myBitmapImage.UriSource = new Uri(cDirectoryInformation.SettingsDirectory + xAttribute.Value, UriKind.Absolute);
                  myBitmapImage.EndInit();
                  bgImage.Source = myBitmapImage;
                  break;
                case "valign":
                  // Values are lowercased too; anything other than top or bottom centers the
                  // image.
                  switch (xAttribute.Value.ToLower())
                  {
                    case "top": bgImage.VerticalAlignment = VerticalAlignment.Top; break;
                    case "bottom": bgImage.VerticalAlignment = VerticalAlignment.Bottom; break;
                    default: bgImage.VerticalAlignment = VerticalAlignment.Center; break;
                  }
                  break;
                case "halign":
                  // Anything other than left or right centers the image horizontally.
                  switch (xAttribute.Value.ToLower())
                  {
                    case "left": bgImage.HorizontalAlignment = HorizontalAlignment.Left; break;
                    case "right": bgImage.HorizontalAlignment = HorizontalAlignment.Right; break;
                    default: bgImage.HorizontalAlignment = HorizontalAlignment.Center; break;
                  }
                  break;
              }
            }
          }
          catch { }
          // company name
          try
          {
            foreach (XAttribute xAttribute in xFile.Element("AboutWindow").Element("CompanyName").Attributes())
            {
              switch (xAttribute.Name.ToString().ToLower())
              {
                case "text": companyName.Text = xAttribute.Value; break;
                case "textcolor":
                  // The color is looked up by name through System.Drawing and copied channel by
                  // channel (alpha, red, green, blue) into a WPF brush; the other text sections
                  // follow the same pattern.
                  System.Drawing.Color color5 = System.Drawing.Color.FromName(xAttribute.Value);
                  companyName.Foreground = new SolidColorBrush(System.Windows.Media.Color.FromArgb(color5.A, color5.R, color5.G, color5.B)); break;
              }
            }
          }
          catch { }
          // company site
          try
          {
            foreach (XAttribute xAttribute in xFile.Element("AboutWindow").Element("CompanySite").Attributes())
            {
              switch (xAttribute.Name.ToString().ToLower())
              {
                case "text":
                  companySiteDisplay.Text = xAttribute.Value; break;
                case "textcolor":
                  System.Drawing.Color color4 = System.Drawing.Color.FromName(xAttribute.Value);
                  companySiteDisplay.Foreground = new SolidColorBrush(System.Windows.Media.Color.FromArgb(color4.A, color4.R, color4.G, color4.B)); break;
                case "url":
                  // webUri is stored before the Uri is built, so a value the Uri constructor
                  // rejects is still kept for the click handler while NavigateUri stays unchanged.
                  webUri = xAttribute.Value;
                  companyUrl.NavigateUri = new Uri(xAttribute.Value); break;
              }
            }
          }
          catch { }
          // company info 1
          try
          {
            foreach (XAttribute xAttribute in xFile.Element("AboutWindow").Element("CompanyInfo1").Attributes())
            {
              switch (xAttribute.Name.ToString().ToLower())
              {
                case "text": CompanyInfo1.Text = xAttribute.Value; break;
                case "textcolor":
                  System.Drawing.Color color1 = System.Drawing.Color.FromName(xAttribute.Value);
                  CompanyInfo1.Foreground = new SolidColorBrush(System.Windows.Media.Color.FromArgb(color1.A, color1.R, color1.G, color1.B)); break;
              }
            }
          }
          catch { }
          // company info 2
          try
          {
            foreach (XAttribute xAttribute in xFile.Element("AboutWindow").Element("CompanyInfo2").Attributes())
            {
              switch (xAttribute.Name.ToString().ToLower())
              {
                case "text": CompanyInfo2.Text = xAttribute.Value; break;
                case "textcolor":
                  System.Drawing.Color color2 = System.Drawing.Color.FromName(xAttribute.Value);
                  CompanyInfo2.Foreground = new SolidColorBrush(System.Windows.Media.Color.FromArgb(color2.A, color2.R, color2.G, color2.B)); break;
              }
            }
          }
          catch { }
          // company info 3
          try
          {
            foreach (XAttribute xAttribute in xFile.Element("AboutWindow").Element("CompanyInfo3").Attributes())
            {
              switch (xAttribute.Name.ToString().ToLower())
              {
                case "text": CompanyInfo3.Text = xAttribute.Value; break;
                case "textcolor":
                  System.Drawing.Color color3 = System.Drawing.Color.FromName(xAttribute.Value);
                  CompanyInfo3.Foreground = new SolidColorBrush(System.Windows.Media.Color.FromArgb(color3.A, color3.R, color3.G, color3.B)); break;
              }
            }
          }
          catch { }
          // company info 4
          try
          {
            foreach (XAttribute xAttribute in xFile.Element("AboutWindow").Element("CompanyInfo4").Attributes())
            {
              switch (xAttribute.Name.ToString().ToLower())
              {
                case "text": CompanyInfo4.Text = xAttribute.Value; break;
                case "textcolor":
                  System.Drawing.Color color4 = System.Drawing.Color.FromName(xAttribute.Value);
                  CompanyInfo4.Foreground = new SolidColorBrush(System.Windows.Media.Color.FromArgb(color4.A, color4.R, color4.G, color4.B)); break;
              }
            }
          }
          catch { }
        }
      }
      catch { }
    
    }

    private void DeviceAndPluginInfo()
    {
      try
      {
        // Labels are written in order; if getting the device or any later read throws, the
        // remaining labels keep their markup values.
        cQ1Device device = new cCommon().GetActiveQ1Device(this);

        lonVersion.Text = device.NeuronAppVersion;
        // This is the version of the assembly holding this window, not of the device.
        plId.Text = Assembly.GetExecutingAssembly().GetName().Version.ToString();
        nId.Text = device.NeuronID;
        subId.Text = device.AppDevice.SubnetId.ToString();
        nodeId.Text = device.AppDevice.NodeId.ToString();
      }
      catch { }

    }

    private void closeBtn_Click(object sender, RoutedEventArgs e)
    {
      Close();
    }

    private void Window_Loaded(object sender, RoutedEventArgs e)
    {

      // Runs after layout, so the ActualHeight values below are measured sizes.
      DeviceAndPluginInfo();
      // If the content is taller than the window, the image shrinks by the overflow plus 10, but
      // not below zero. For example, a grid of 450 in a 400 window takes 60 off the image.
      if (mainGrid.ActualHeight > this.Height)
      {
        bgImage.Height = Math.Max(0, bgImage.ActualHeight - (mainGrid.ActualHeight - this.Height + 10));
      }
    }

    private void companyUrl_Click(object sender, RoutedEventArgs e)
    {
      try
      {
        // Hands the url to the system to open; any failure, including a null webUri, is swallowed.
        System.Diagnostics.Process.Start(webUri);
      }
      catch { }
    }

  }
}
