/*
 * Hosts the space humidity widget, which stays collapsed until its first load in a selected
 * DockWindow; a background-priority dispatcher task then sets the active widget updater as the
 * grid's data context and shows the control.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using DevComponents.WpfDock;
using WELVOBEX;

namespace WpfLnsControlLibrary.AppWidgets
{
  /// <summary>
  ///   Interaction logic for ucHumV2.xaml
  /// </summary>
  public partial class ucHumV2 : UserControl
  {
    public string ID = "Hum2";
    public string DisplayName = "Space Humidity";
    public ucHumV2()
    {
      InitializeComponent();
      Visibility = Visibility.Collapsed;
    }

    private void UserControl_Loaded(object sender, RoutedEventArgs e)
    {
      if (mainGrid.DataContext == null)
      {
        // A control whose parent is not a selected DockWindow stays collapsed and unbound until a
        // later Loaded event finds it selected.
        if (Parent is DockWindow parent && parent.IsSelected)
        {
          Dispatcher.BeginInvoke(new Action(() =>
          {
            mainGrid.DataContext = new cCommon().GetActiveWidgetUpdater(this);
            Visibility = Visibility.Visible;
          }), System.Windows.Threading.DispatcherPriority.Background);
        }
      }
    }
  }
}
