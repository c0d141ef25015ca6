/*
 * Shows a text message in a small window that opens itself without blocking as soon as it is
 * built. The window is owned by the main GUI object when one can be got and cast to a Window, and
 * its button closes it.
 */
using System.Windows;
using System.Windows.Controls;
using WELVOBEX;

namespace WpfLnsControlLibrary.CustomControls.CustomWindows
{
  /// <summary>
  /// Interaction logic for CustomMessageWindow.xaml
  /// </summary>
  public partial class CustomMessageWindow : Window
  {
    public CustomMessageWindow(string message)
    {
      this.InitializeComponent();
      try
      {
        // If the call throws or the result is not a Window, the catch leaves Owner null, so the
        // window centers on the screen instead.
        Owner = (Window)new cCommon().GetUcGuiMain();
      }
      catch { }
      if (Owner == null)
      {
        WindowStartupLocation = WindowStartupLocation.CenterScreen;
      }
      else
      {
        WindowStartupLocation = WindowStartupLocation.CenterOwner;
      }
      SizeToContent = SizeToContent.WidthAndHeight;
      ShowInTaskbar = false;

      Title.Content = "Message";
      content.Content = message;

      Show();
    }

    private void button_Click(object sender, RoutedEventArgs e)
    {
      Close();
    }

    private void UserControl_Loaded(object sender, RoutedEventArgs e) 
    {
      try
      {
        DataContext = new cCommon().GetActiveQ1Device(this); 
      }
      catch { }
    }
  }
}
