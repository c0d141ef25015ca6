using System;
using System.Windows;
using System.Windows.Controls;

namespace WpfLnsControlLibrary.EnOcean.EnOceanVars
{
    /// <summary>
    /// One row of an EnOcean block list: the block's name and a details button that hands this row
    /// to the list's DetailFunctionCall.
    /// </summary>
    public partial class ucEnOceanAssignment : UserControl
    {
        public Func<object, bool> DetailFunctionCall;

        /// <summary>
        /// The function block this row stands for; it is also the row's data context.
        /// </summary>
        public object EnOceanFuncBlock
        {
            get { return DataContext; }
            set { DataContext = value; }
        }

        public ucEnOceanAssignment()
        {
            InitializeComponent();
        }

        private void btnDetails_Click(object sender, RoutedEventArgs e)
        {
            if (DetailFunctionCall != null)
            {
                DetailFunctionCall(this);
            }
        }
    }
}
