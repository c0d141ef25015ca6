/*
 * Hosts the air filter widget, which binds to the active widget updater on its first load in a
 * selected DockWindow and then becomes visible. Its button writes a fixed value to one variable of
 * the active device.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using DevComponents.WpfDock;
using WELVOBEX;

namespace WpfLnsControlLibrary.AppWidgets
{
  /// <summary>
  ///   Interaction logic for ucFilterV2.xaml
  /// </summary>
  public partial class ucFilterV2 : UserControl
  {
    public string ID = "Filter2";
    public string DisplayName = "Air Filter";
    public ucFilterV2()
    {
      InitializeComponent();
      // Hidden, unlike Collapsed, keeps the control's layout space while it waits to be bound.
      Visibility = Visibility.Hidden;
    }

    private void UserControl_Loaded(object sender, RoutedEventArgs e)
    {
      if (mainGrid.DataContext == null)
      {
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

    private void ucDataPointControlButtonOnly_Click(object sender, EventArgs e)
    {
      // The active device is looked up on every click, so the write goes to whichever device is
      // active at that moment.
      new cCommon().GetActiveQ1Device(this).SetVariableValue("398::0", "-6");
    }
  }
}
