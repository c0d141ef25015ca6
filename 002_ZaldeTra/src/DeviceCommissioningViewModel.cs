/*
 * Holds the visibility of a progress indicator and notifies bound WPF views through
 * PropertyChanged whenever IsProgressVisible is set.
 */
namespace ZaldeTra
{
  using System.ComponentModel;
  using System.Windows;

  public class DeviceCommissioningViewModel : INotifyPropertyChanged
  {
    public event PropertyChangedEventHandler PropertyChanged;

    public Visibility isProgressVisible = Visibility.Collapsed;

    public Visibility IsProgressVisible
    {
      get { return this.isProgressVisible; }
      set
      {
        this.isProgressVisible = value;

        if (this.PropertyChanged != null)
        {
          this.PropertyChanged(this, new PropertyChangedEventArgs("IsProgressVisible"));
        }
      }
    }
  }
}
