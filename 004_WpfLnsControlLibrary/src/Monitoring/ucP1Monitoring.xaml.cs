/*
 * Fills the monitoring grid's data context after loading rather than during it. A cTimeOut calls
 * SetDataContex, which posts the work to the dispatcher at Background priority. The work sets the
 * context to the active widget updater and, for a P1 device, builds a tile collection from it for
 * the item panel.
 */
namespace WpfLnsControlLibrary.Monitoring
{
    using System.Windows;
    using System.Windows.Controls;
    using WELVOBEX;
    using WpfLnsControlLibrary.Timers;

    /// <summary>
    /// Interaction logic for ucP1Monitoring.xaml
    /// </summary>
    public partial class ucP1Monitoring : UserControl
    {
        public ucP1Monitoring()
        {
            this.InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Skips scheduling when a context already exists, so loading the control again does
            // not start another cTimeOut.
            if (this.mainGrid.DataContext == null)
            {
                new cTimeOut(this.SetDataContex, this.Dispatcher, 1, 4);
            }
        }

        private void SetDataContex()
        {
            // Checked again because the context may have been set between scheduling and this
            // callback.
            if (this.mainGrid.DataContext == null)
            {
                this.Dispatcher.BeginInvoke(
                    new System.Action(
                   () =>
                   {
                       this.mainGrid.DataContext = new cCommon().GetActiveWidgetUpdater(this);

                       // Tiles are built only when an active device exists and its program type is
                       // P1. Otherwise the panel's ItemsSource is left unchanged.
                       if (new cCommon().GetActiveQ1Device(this) != null) if (new cCommon().GetActiveQ1Device(this).WhatProgramType == FB_NAMES.P1)
                           {
                               var p1Tiles = new P1TileCollection(this.mainGrid.DataContext);
                               this.itemControlPanel.ItemsSource = p1Tiles;
                           }
                   }),
                    System.Windows.Threading.DispatcherPriority.Background);
            }
        }
    }
}
