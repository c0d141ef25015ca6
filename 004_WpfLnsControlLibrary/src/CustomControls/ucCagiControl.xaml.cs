/*
 * Shows one UCPTcagiData object through WPF data binding. Assigning CagiData stores the object and
 * makes it this control's DataContext, so the XAML bindings read from it. IsVfd only shows or
 * collapses expandedGrid.
 */
using WELVOBEX;
using System.Windows;
using System.Windows.Controls;

namespace WpfLnsControlLibrary.CustomControls
{
    /// <summary>
    /// Interaction logic for ucCagiControl.xaml
    /// </summary>
    public partial class ucCagiControl : UserControl
    {
        #region Public Variables

        UCPTcagiData _cagi = null;
        #endregion
        #region Public Constructor

        public ucCagiControl()
        {
            InitializeComponent();
        }
        #endregion
        /// ==============================================================

        public UCPTcagiData CagiData {
            get { return _cagi; }
            set
            {
                _cagi = value;
                // A null value is stored too, and it leaves the bindings in this control with no
                // source.
                this.DataContext = _cagi;
            }
        }
        public bool IsVfd
        {
            set { expandedGrid.Visibility = value ? Visibility.Visible : Visibility.Collapsed ; }
        }
    }
}
