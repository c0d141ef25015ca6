/*
 * Shows one target network variable and lets the user remove it from its connections. The delete
 * handler takes the variable from the data item of the binding on the button's IsCancel property.
 * It hides the button only when RemoveMeFromConnections returns an empty string. Any exception
 * there is ignored and leaves the button visible.
 */
namespace ZaldeTra
{
  using System.ComponentModel;
  using System.Windows;
  using System.Windows.Controls;
  using System.Windows.Data;

  using com.DradaDor.Lon;

  /// <summary>
  /// Interaction logic for ucTargetVariableDisplay.xaml
  /// </summary>
  public partial class ucTargetVariableDisplay : UserControl
  {
    public event PropertyChangedEventHandler PropertyChanged;

    public ucTargetVariableDisplay()
    {
      this.InitializeComponent();
    }

    public void OnPropertyChanged(PropertyChangedEventArgs e)
    {
      if (PropertyChanged != null)
      {
        PropertyChanged(this, e);
      }
    }

    private void UserControl_Loaded(object sender, RoutedEventArgs e)
    {
    }

    private void btnDeleteConn_Click(object sender, RoutedEventArgs e)
    {
      BindingExpression be = BindingOperations.GetBindingExpression(this.btnDeleteConn, Button.IsCancelProperty);

      try
      {
        if (((cLnsTargetVariable)be.DataItem).RemoveMeFromConnections() == "")
        {
          this.btnDeleteConn.Visibility = Visibility.Collapsed;
        }
      }
      catch (System.Exception ex) { }
    }
  }
}
