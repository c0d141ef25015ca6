namespace WpfLnsControlLibrary.Inputs {

    internal class ucInputMetroTile : WpfLnsControlLibrary.CustomControls.ucEllalixMetroTile {

        public ucInputMetroTile(int uiIndex) {
            try {
                this.UiIndex = uiIndex;
                this.Visibility = System.Windows.Visibility.Collapsed;
                this.Click += new System.Windows.RoutedEventHandler(this.ucInputMetroTile_Click);
                this.Loaded += new System.Windows.RoutedEventHandler(this.ucInputMetroTile_Loaded);
                this.TileColor = DevComponents.WPF.Metro.MetroTileColor.Blue;
            }
            catch {
            }
        }

        private void ucInputMetroTile_Loaded(object sender, System.Windows.RoutedEventArgs e) {
            try {
                device.LnsStringCommon.GetNetworkVariable(device.PhysicalInputs[this.UiIndex].ProgramaticName).PropertyChanged += this.ucInputMetroTile_ValueUpdated;
            }
            catch {
            }
        }

        private void ucInputMetroTile_Click(object sender, System.Windows.RoutedEventArgs e) {
            try {
                new WELVOBEX.cCommon().GetUcGuiMain(this).OpenIODetail(IO_TYPE.INPUT, this.UiIndex);
            }
            catch {
            }
        }

        public int UiIndex { get; set; }

        private void ucInputMetroTile_ValueUpdated(object sender, System.ComponentModel.PropertyChangedEventArgs e) {
            try {
                this.Dispatcher.InvokeAsync(UpdateTheContent);
            }
            catch {
            }
        }

        private void UpdateTheContent() {
            try {
                if (device.PhysicalInputs[this.UiIndex].Assignment != "IN_NOT_USED") {
                    this.Title = device.PublicInputSelector.ReturnAssignmentDisplayByIONumber(this.UiIndex, false);
                }
                else {
                    this.Title = device.PhysicalInputs[this.UiIndex].CondOutputName;
                }
                this.Visibility = System.Windows.Visibility.Visible;
                this.Content = "UI-" + (UiIndex + 1).ToString() + "   " + device.PhysicalInputs[this.UiIndex].Value + new WELVOBEX.cLnsCommon().GetEngUnitsFromSnvtName(this.device.PhysicalInputs[this.UiIndex].SNVTname);
            }
            catch {
            }
        }
    }
}
