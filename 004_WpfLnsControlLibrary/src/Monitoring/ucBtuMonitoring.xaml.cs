using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Threading;

using WpfLnsControlLibrary.Timers;
using WpfLnsControlLibrary.CustomControls;

using WpfLnsControlLibrary.Inputs;
using WpfLnsControlLibrary.DigitalOutput;
using WpfLnsControlLibrary.AnalogOutput;

namespace WpfLnsControlLibrary.Monitoring
{
	/// <summary>
	/// Interaction logic for ucBtuMonitoring.xaml
	/// </summary>
	public partial class ucBtuMonitoring : UserControl
	{
		public ucBtuMonitoring()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Tiles are built only once: if DataContext is already set, as on a second Loaded event,
		/// nothing is scheduled again.
		/// </summary>
		private void UserControl_Loaded(object sender, RoutedEventArgs e)
		{
			//We have to wait for the GetActiveWidgetUpdater to find our control.
			if (mainGrid.DataContext == null)
			{
				// cTimeOut calls SetDataContex later on this Dispatcher, so the panel is built
				// after the control has settled into its parent.
				cTimeOut timerOut = new cTimeOut(SetDataContex, this.Dispatcher, 1, 3);
			}
		}

		private void SetDataContex()
		{
			if (mainGrid.DataContext == null)
			{
				//Background let the updater on UI Thread so it has time to find its parent
				this.Dispatcher.BeginInvoke(new Action(() => 
				{
					// The updater must be set first, because the tile collection below is created
					// from this DataContext.
					mainGrid.DataContext = new WELVOBEX.cCommon().GetActiveWidgetUpdater(this);
					if (new WELVOBEX.cCommon().GetActiveQ1Device(this) != null)//Timmer prob not needed anymore
					{
						// Any device that is not running the heat meter program gets an empty
						// panel, though DataContext stays set.
						if (new WELVOBEX.cCommon().GetActiveQ1Device(this).WhatProgramType == FB_NAMES.BTU_METER)
						{
							BtuTileCollection TileCollection = new BtuTileCollection(mainGrid.DataContext);

							// Each tile gets the channel index i, not its place in the collection,
							// so disabled channels leave gaps in the numbering.
							for (int i = 0; i < new WELVOBEX.cCommon().GetActiveQ1Device(this).ActiveUis.Length; i++)
							{
								if (new WELVOBEX.cCommon().GetActiveQ1Device(this).ActiveUis[i])
								{
									TileCollection.Add(new ucInputMetroTile(i));
								}
							}
							for (int i = 0; i < new WELVOBEX.cCommon().GetActiveQ1Device(this).ActiveDos.Length; i++)
							{
								if (new WELVOBEX.cCommon().GetActiveQ1Device(this).ActiveDos[i])
								{
									TileCollection.Add(new ucDigitalOutMetroTile(i));
								}
							}
							for (int i = 0; i < new WELVOBEX.cCommon().GetActiveQ1Device(this).ActiveAos.Length; i++)
							{
								if (new WELVOBEX.cCommon().GetActiveQ1Device(this).ActiveAos[i])
								{
									TileCollection.Add(new ucAnalogOutMetroTile(i));
								}
							}

							// Inputs come first, then digital outputs, then analog outputs; the
							// order of the three loops sets the tile order.
							itemControlPanel.ItemsSource = TileCollection;
						}
					}
				}), DispatcherPriority.Background, new object[] { });//Run when App is Idle with complete event.
			}
		}
	}
}
