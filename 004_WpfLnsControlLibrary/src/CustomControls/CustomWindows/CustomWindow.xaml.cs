using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace WpfLnsControlLibrary.CustomControls.CustomWindows
{
  /// <summary>
  /// Interaction logic for CustomWindow.xaml
  /// </summary>
  public partial class CustomWindow : Window
  {
    // resizing direction -- uses a bit-field for combinations (i.e.: bottom right corner)
    const uint RESIZE_NONE = 0;
    const uint RESIZE_RIGHT = 1;
    const uint RESIZE_LEFT = 2;
    const uint RESIZE_UP = 4;
    const uint RESIZE_DOWN = 8;
    // current resizing direction
    uint moveDirection = RESIZE_NONE;
    // offset between where the mouse was when the resizing began, and the associated window corner
    private Point clickOffset;
    // window prior size, used when making a click-based resize
    double prevWidth;
    double prevHeight;

    /// <summary>
    /// The window shows itself on construction, so callers must not call Show again.
    /// </summary>
    public CustomWindow(DependencyObject owner, object content, string title)
    {
      InitializeComponent();
      try
      {
        // Uses the window that contains owner. The window is centred on that owner when there is
        // one, and on the screen otherwise.
        Owner = Window.GetWindow(owner);
      }
      catch { }
      if (Owner == null)
      {
        WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
      }
      else
      {
        WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;
      }
      SizeToContent = System.Windows.SizeToContent.WidthAndHeight;

      Title.Content = title;

      // Content that is not a UIElement is dropped and the window shows only the title.
      if (content is UIElement)  contentGrid.Children.Add(content as UIElement);

      Show();
    }

    private void button_Click(object sender, RoutedEventArgs e)
    {
      // Detaches the hosted element so it can be placed in another parent after close.
      contentGrid.Children.Clear();
      Close();
    }

    private void UserControl_Loaded(object sender, RoutedEventArgs e) 
    {
      try
      {
        DataContext = new WELVOBEX.cCommon().GetActiveQ1Device(this); 
      }
      catch { }
    }

    /// <summary>
    /// Left double-click toggles maximize. A single left press drags the window, since it has no
    /// system title bar.
    /// </summary>
    void Title_MouseDown(object sender, MouseButtonEventArgs e)
    {
      if (e.ChangedButton == System.Windows.Input.MouseButton.Left)
      {
        //Even Handle for double click
        if (e.ClickCount == 2)
        {
          AdjustWindowSize();
        }
        else
        {
          this.DragMove();
        }
      }
    }

    private void AdjustWindowSize()
    {
      if (this.WindowState == System.Windows.WindowState.Maximized)
      {
        this.WindowState = System.Windows.WindowState.Normal;
      }
      else
      {
        this.WindowState = System.Windows.WindowState.Maximized;
      }
    }

    private void Border_MouseDown(object sender, MouseButtonEventArgs e)
    {
    }

    private void Window_MouseMove(object sender, MouseEventArgs e)
    {
    }

    private void Border_MouseUp(object sender, MouseButtonEventArgs e)
    {
    }
  }
}
