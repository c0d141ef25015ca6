/*
 * Lets the user commission one router of an LNS subsystem from its service pin. initializeApp must
 * run before the window loads: it takes the open system and object server from MainWindow, looks
 * up the router and subscribes to service pin messages. Window_Loaded opens a service pin event
 * and keeps its tag. The first message fills the Neuron ID and program ID boxes and ends that
 * event. Commissioning writes the shown Neuron ID to the router's near side and commissions it
 * inside a transaction.
 */
namespace ZaldeTra
{
  using System;
  using System.ComponentModel;
  using System.Windows;
  using System.Windows.Controls;
  using System.Windows.Threading;

  using Echelon.LNS.Interop;
  using System.IO;
  using System.IO.Compression;

  /// <summary>
  /// Interaction logic for RouterCommission.xaml
  /// </summary>
  public partial class RouterCommission : Window
  {
    LcaSystem activeSystem;
    LcaObjectServer LCA;
    LcaRouter router;
    LcaRouters routers;
    private short eventTag;
    /// <summary>
    /// True from BeginServicePinEvent until the first EndServicePinEvent, so the event is ended at
    /// most once, whether by a service pin message or by closing the window.
    /// </summary>
    private bool eventStillOpen;
    private DeviceCommissioningViewModel ViewModel = new DeviceCommissioningViewModel();
    private LonAppDevice lonAppDevice;
    private string routerName;

    public RouterCommission()
    {
      this.InitializeComponent();
    }

    /// <summary>
    /// Finds the named router in the named subsystem of the main window's open system.
    /// </summary>
    public void initializeApp(string routerName, string subsystemName)
    {
      this.activeSystem = MainWindow.activeSystem;
      this.LCA = MainWindow.LCA;
      this.routerName = routerName;
      this.routers = this.activeSystem.Subsystems[subsystemName].RouterDevices;
      this.router = this.routers[routerName];
      // Removed again in Window_Closing.
      this.LCA.OnSystemServicePin += LCA_OnSystemServicePin;
    }

    private void Window_Loaded(object sender, RoutedEventArgs e)
    {
      this.eventTag = this.activeSystem.BeginServicePinEvent();
      this.eventStillOpen = true;
    }

    public void LCA_OnSystemServicePin(Int32 NetworkHandle, Int32 SystemHandle,
  Int16 EventTag, String NeuronId, String ProgramId, String Location,
  Int32 ChannelHandle, Int16 AuxClassId, Int32 ObjectHandle)
    {
      try
      {
        this.txtNeuronId.Text = NeuronId;
        this.txtProgramId.Text = ProgramId;

        // Compares characters five and six of the program ID; a program ID shorter than six
        // characters makes Substring throw, which shows Error10.
        if (ProgramId.Substring(4, 2) == "C3")
        {
          this.txtStatus.Text = "This is an DradaDor device";
        }
      }
      catch (Exception ex)
      {
        MessageBox.Show("Error10: " + ex.ToString());
      }

      // Kept in its own try block so that a failure while reading the IDs above still ends the
      // service pin event.
      try
      {
        if (this.eventStillOpen)
        {
          activeSystem.EndServicePinEvent(eventTag);
          eventStillOpen = false;
        }
      }
      catch (Exception ex)
      {
        MessageBox.Show("Error20: " + ex.ToString());
      }
    }

    private void btnCommission_Click(object sender, RoutedEventArgs e)
    {
      this.tbProgressCommission.Visibility = Visibility.Visible;
      // Background priority is below rendering, so the progress block is drawn before Commission
      // blocks the UI thread.
      this.Dispatcher.BeginInvoke((Action)(() =>
      {
        this.Commission();
      }), DispatcherPriority.Background);
    }

    private void Commission()
    {
      // Counts caught failures; any value above zero makes the method cancel the transaction
      // below.
      int counter = 0;

      try
      {
        LcaRouterSide nearSide = this.router.NearSide;
        nearSide.NeuronId = this.txtNeuronId.Text;

        try
        {
          // If CommissionEx or the commit throws, the success message and Close are skipped and
          // the transaction is cancelled below.
          this.activeSystem.StartTransaction();
          this.router.CommissionEx(1);
          this.activeSystem.CommitTransaction();

          MessageBox.Show("Yea, router commissioned successfully");

          this.Close();
        }
        catch (Exception ex)
        {
          counter++;
          MessageBox.Show("Error31: " + ex.ToString());
        }
      }
      catch (Exception ex)
      {
        counter++;
        MessageBox.Show("Error41: " + ex.ToString());
      }

      try
      {
        // Errors while cancelling are ignored so that the progress block is still hidden
        // afterwards.
        if (counter > 0)
        {
          this.activeSystem.CancelTransaction();
        }
      }
      catch (Exception ex) { }


      this.tbProgressCommission.Visibility = Visibility.Collapsed;
    }

    private void btnApbFilePath_Click(object sender, RoutedEventArgs e)
    {
      try
      {
        Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();

        dlg.DefaultExt = ".APB";
        dlg.Filter = "APB File (.APB)|*.APB";
        dlg.InitialDirectory = @"C:\LonWorks\import\Quark";

        Nullable<bool> result = dlg.ShowDialog();

        if (result == true)
        {
          string filename = dlg.FileName;
          string safefilename = dlg.SafeFileName.Substring(0, dlg.SafeFileName.LastIndexOf("."));
        }
      }
      catch (Exception ex)
      {
        MessageBox.Show("Error50: " + ex.ToString());
      }
    }

    private void btnLoad_Click(object sender, RoutedEventArgs e)
    {
      // Unlike the commission path, this one shows progress through the view model and hides the
      // commission button until LoadDevice resets both.
      this.ViewModel.IsProgressVisible = Visibility.Visible;
      this.btnComission.Visibility = Visibility.Collapsed;

      this.Dispatcher.BeginInvoke((Action)(() =>
      {
        this.LoadDevice();
      }), DispatcherPriority.Background);
    }

    public void LoadDevice()
    {
      int counter = 0;

      try
      {

      }
      catch (Exception ex)
      {
        MessageBox.Show("Error80: " + ex.ToString());
        counter++;
      }

      try
      {

      }
      catch (Exception ex)
      {
        MessageBox.Show("Error100: " + ex.ToString());
      }

      this.ViewModel.IsProgressVisible = Visibility.Collapsed;
      this.btnComission.Visibility = Visibility.Visible;
    }
    private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
    {
      // Unsubscribing first stops service pin messages from reaching this window while it closes.
      this.LCA.OnSystemServicePin -= LCA_OnSystemServicePin;
      try
      {
        if (this.eventStillOpen)
        {
          this.activeSystem.EndServicePinEvent(this.eventTag);
          this.eventStillOpen = false;
        }
      }
      catch (Exception ex)
      {
        MessageBox.Show("Error110: " + ex.ToString());
      }
    }

    private void lstSubSystems2_Routers_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      // Fetches the router again by the name given to initializeApp, not by the list's selection.
      this.router = this.routers[routerName];
    }
  }
}
