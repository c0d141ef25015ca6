/*
 * Holds a parameterless placeholder class for the app widgets namespace.
 */
namespace WpfLnsControlLibrary.AppWidgets
{
    class cAppWidgetsCommon
    {
        #region Top Class Methods
        public cAppWidgetsCommon() {}
        #endregion
    }
}
