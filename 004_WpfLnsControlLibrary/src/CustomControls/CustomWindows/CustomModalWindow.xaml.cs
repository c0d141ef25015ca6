/*
 * Shows a modal dialog that hosts caller-supplied content under a title label, centered on the
 * owner's window or else on the screen; the constructor blocks in ShowDialog until a button click
 * closes it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace WpfLnsControlLibrary.CustomControls.CustomWindows
{
	/// <summary>
	/// Interaction logic for CustomModalWindow.xaml
	/// </summary>
	public partial class CustomModalWindow : Window
	{

		public CustomModalWindow(DependencyObject owner, object content, string title)
		{
			InitializeComponent();

			try
			{
				// Any exception here is swallowed, leaving Owner null so the screen-centered
				// branch runs.
				this.Owner = Window.GetWindow(owner);
			}
			catch { }
			if (this.Owner == null)
			{
				this.WindowStartupLocation = WindowStartupLocation.CenterScreen;
			}
			else
			{
				this.WindowStartupLocation = WindowStartupLocation.CenterOwner;
			}

			this.SizeToContent = System.Windows.SizeToContent.WidthAndHeight;
			this.ShowInTaskbar = false;

			this.Title.Content = title;

			// Content that is not a UIElement is not added.
			if (content is UIElement)
			{
				this.panel.Children.Add(content as UIElement);
			}

			// Comes last because it blocks until the window closes.
			ShowDialog();
		}
		public event EventHandler Closing;

		private void button_Click(object sender, RoutedEventArgs e)
		{
			this.Close();
		}


		private void UserControl_Loaded(object sender, RoutedEventArgs e)
		{
			try
			{
				// Failures leave the DataContext unchanged.
				this.DataContext = new WELVOBEX.cCommon().GetActiveQ1Device(this);
			}
			catch { }
		}
	}

}
