/*
 * Builds a browser of a device's network variables the first time the control loads inside a
 * selected dock window. Each variable becomes a ucDataPointControl row. Output variables go in one
 * grid and all others in a second grid. Each variable's config properties follow it as child rows
 * in the same grid. The bindings set only a path, so their values come from whatever data context
 * each control inherits.
 */
namespace WpfLnsControlLibrary.Browser
{
    using com.DradaDor.Lon;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Media;
    using WELVOBEX;
    using WpfLnsControlLibrary.CustomControls;

    /// <summary>
    /// Interaction logic for ucBrowser.xaml
    /// </summary>
    public partial class ucBrowser : UserControl
    {
        /// <summary>
        /// Stays null until a selected dock window loads the control. Once it is set, later Loaded
        /// events skip the build, so rows are not added twice.
        /// </summary>
        private cQ1Device device;

        public ucBrowser()
        {
            this.InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (this.device == null)
            {
                // If the parent is not a DockWindow or is not selected, nothing is built and
                // device stays null, so the next Loaded event tries again.
                var d = this.Parent as DevComponents.WpfDock.DockWindow;

                if (d != null && d.IsSelected)
                {
                    this.device = new WELVOBEX.cCommon().GetActiveQ1Device(this);

                    // Sorting by VariableName fixes the row order, and ToList takes a snapshot
                    // before any rows are added.
                    foreach (cLnsVariable v in this.device.LnsStringCommon.LnsNetworkVariables.OrderBy(n => n.VariableName).ToList())
                    {
                        ucDataPointControl dp = new ucDataPointControl() { Name = v.ProgrammaticName, Label = v.VariableName, ToolTip = v.ProgrammaticName };
                        Binding b = new Binding() { Path = new PropertyPath("VariableValue") };

                        if (v.Direction == LnsNvDirection.Out)
                        {
                            // The row is added before the control is placed, so Count - 1 is the
                            // new row's index. With two rows already present, adding a third gives
                            // Count 3 and the control goes in row 2.
                            this.networkOutputsGrid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });

                            dp.IsReadOnly = true;
                            this.networkOutputsGrid.Children.Add(dp);
                            Grid.SetRow(dp, System.Math.Max(0, this.networkOutputsGrid.RowDefinitions.Count - 1));

                            b.Mode = BindingMode.OneWay;

                            // Config properties are added after the variable's row, so their rows
                            // appear directly beneath it.
                            this.AddChildCP(v.ConfigProps.ToList(), this.networkOutputsGrid, v.ProgrammaticName);
                        }
                        else
                        {
                            // Input variables keep the binding's default mode, while outputs are
                            // read-only and OneWay.
                            dp.IsText = true;
                            dp.descLabel.Foreground = Brushes.Blue;

                            this.networkInputsGrid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });

                            this.networkInputsGrid.Children.Add(dp);
                            Grid.SetRow(dp, System.Math.Max(0, this.networkInputsGrid.RowDefinitions.Count - 1));

                            this.AddChildCP(v.ConfigProps.ToList(), this.networkInputsGrid, v.ProgrammaticName);
                        }

                        dp.SetBinding(ucDataPointControl.ValueProperty, b);
                    }
                }
            }
        }

        /// <summary>
        /// Appends one child row per config property to the given grid, with its binding name
        /// formed as parentName::ConfigPropName. Each row is bound TwoWay to ConfigPropValue. An
        /// empty list adds no rows.
        /// </summary>
        private void AddChildCP(System.Collections.Generic.List<cLnsConfigProp> cps, Grid gridToExtend, string parentName)
        {
            foreach (cLnsConfigProp cp in cps.ToList())
            {
                ucDataPointControl dp = new ucDataPointControl() { VariableBindingName = parentName + "::" + cp.ConfigPropName, Label = cp.ConfigPropName, IsChild = true, IsText = true };

                gridToExtend.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
                dp.descLabel.Foreground = Brushes.Green;

                gridToExtend.Children.Add(dp);
                Grid.SetRow(dp, System.Math.Max(0, gridToExtend.RowDefinitions.Count - 1));

                Binding b = new Binding() { Path = new PropertyPath("ConfigPropValue") };

                b.Mode = BindingMode.TwoWay;
                dp.SetBinding(ucDataPointControl.ValueProperty, b);
            }
        }
    }
}
