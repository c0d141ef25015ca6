/*
 * Shows a table of device registers that is loaded from an XML file into a data grid, and lets the
 * user edit values and read or write the selected rows through the LNS common helper. initialize
 * must run before any button handler, because it stores the device, wires the two idle-priority
 * timers and creates the xRegisters holder whose xmlRegs element the grid binds to. Refresh
 * reloads the file from the settings directory and blanks "null" and "32767" values. Get and Set
 * walk the selected rows and add 10000 to each id when the chip box is checked. The status text
 * box carries both error messages and the value to be copied into the selected row.
 */
namespace WpfLnsControlLibrary.Registers
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.Windows.Input;
    using System.Windows.Threading;
    using System.Xml.Linq;
    using Microsoft.Win32;
    using WpfLnsControlLibrary.CustomControls;
    using System.ComponentModel;

    /// <summary>
    /// Interaction logic for ucRegs.xaml
    /// </summary>
    public partial class ucRegs
    {
        // Public declarations

        public string ID = "Regs";
        public string DisplayName = "Registers";
        public WELVOBEX.cQ1Device device;
        private WELVOBEX.cCommon cmn = new WELVOBEX.cCommon();
        private com.DradaDor.Lon.cCommon cmnLns = new com.DradaDor.Lon.cCommon();

        /// <summary>
        /// Set in initialize and read by loadRegsFromXml, so a refresh always reloads the same
        /// settings file and ignores whatever path was last used to save.
        /// </summary>
        private string xmlLocation = "";
        /// <summary>
        /// Null until initialize runs, and its xmlRegs stays null until a refresh has loaded a
        /// file.
        /// </summary>
        public xRegisters registers;

        /// <summary>
        /// Both timers tick at SystemIdle, so their handlers wait until the dispatcher has no
        /// higher-priority work such as layout or rendering pending. Each handler stops its own
        /// timer first, so one Start gives one run.
        /// </summary>
        private DispatcherTimer _timerUpdateGui = new DispatcherTimer(DispatcherPriority.SystemIdle);
        private DispatcherTimer _timerSetToDevice = new DispatcherTimer(DispatcherPriority.SystemIdle);






        public ucRegs()
        {
            this.InitializeComponent();
        }






        /// <summary>
        /// The device is kept by reference in the field. Each call adds another Tick handler to
        /// both timers, so the control expects a single call.
        /// </summary>
        public void initialize(ref WELVOBEX.cQ1Device dev, bool loadUp)
        {
            device = dev;

            // Create the GUI update event
            _timerUpdateGui.Interval = TimeSpan.FromMilliseconds(5);
            _timerUpdateGui.Tick += (s, a) => updateGUI();

            // Set to device timer gives the GUI the ability to load up before sending
            _timerSetToDevice.Interval = TimeSpan.FromMilliseconds(5);
            _timerSetToDevice.Tick += (s, a) => SetToDevice();

            
            // Built by plain concatenation, so SettingsDirectory has to end with a path separator
            // for the file to sit inside that folder.
            xmlLocation = WELVOBEX.cDirectoryInformation.SettingsDirectory + "xRegisters.xml";

            // Summon GUI refresh
            if (loadUp)
            {
                _timerUpdateGui.Start();
            }

            // Creating registers after starting the timer still works, because the Tick handler
            // can only run on the dispatcher after this method returns.
            registers = new xRegisters();
        }







        /// <summary>
        /// A null device makes the Name access throw, and the catch then shows the NULL message.
        /// Any other exception while building the label shows the same text.
        /// </summary>
        private void updateGUI()
        {
            // Stop timer from ticking
            _timerUpdateGui.Stop();

            // Perform grand refresh
            try
            {
                lblDeviceName.Content = "Dev: " + device.Name + "   Channel: " + device.Channel;
            }
            catch (Exception ex)
            {
                lblDeviceName.Content = "ERROR: Device is NULL";
            }
        }






        /// <summary>
        /// The label is refreshed first, so a device problem is visible even if the XML load then
        /// fails.
        /// </summary>
        private void btnRefresh_Click(object sender, RoutedEventArgs e)
        {
            // Update the device label
            updateGUI();

            // Update all information from XML file
            loadRegsFromXml();
        }


        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // Starts in the settings directory with the default file name, so accepting the
            // defaults overwrites the file that Refresh reads.
            Microsoft.Win32.SaveFileDialog dlg = new Microsoft.Win32.SaveFileDialog();
            dlg.InitialDirectory = WELVOBEX.cDirectoryInformation.SettingsDirectory;
            dlg.FileName = "xRegisters.xml";     // Default file name


            dlg.AddExtension = true;
            dlg.DefaultExt = "xml";
            dlg.Filter = "XML Files(*.xml)|*.xml|All files (*.*)|*.*";


            // Show save file dialog box
            Nullable<bool> result = dlg.ShowDialog();

            // Process save file dialog box results
            if (result == true)
            {
                // Save document
                string filename = dlg.FileName;
                try
                {
                    // The returned string is not checked. Failures arrive as exceptions, such as a
                    // null xmlRegs before any load, and their text goes to the status box.
                    string wasSaved = registers.SaveXmlFile(filename);
                }
                catch (Exception ex)
                {
                    txtStatus.Text = ex.ToString();      // Error condition
                }
            }
        }







        private void loadRegsFromXml()
        {
            // Stays empty when ReadXmlFile throws, so the binding step below still runs with
            // whatever xmlRegs already held.
            string errString = "";
            
            try
            {
                errString = registers.ReadXmlFile(xmlLocation);
            }
            catch (Exception ex)
            {
                txtStatus.Text = "Error24 reading XML file from: " + xmlLocation + System.Environment.NewLine + ex.ToString();
            }


            try
            {
                if (errString == "")
                {
                    // The grid is bound to the root's direct child elements, one row per register
                    // element. Edits made below change those XElements themselves, so a later Save
                    // writes them out.
                    dataGrid.DataContext = registers.xmlRegs.Elements();
                    dataGrid.Visibility = Visibility.Visible;

                    // Clean up Null entries and zero entries
                    foreach (var item in dataGrid.Items)
                    {
                        if (item != null)
                        {
                            try
                            {
                                string value = ((XElement)item).Element("value").Value;
                                
                                // First clean up NULL
                                if ("null" == value | "32767" == value) ((XElement)item).Element("value").Value = "";
                            }
                            catch (Exception ex)
                            {
                                // Do nothing
                            }

                        }


                    }
                }
                else
                {
                    if(errString != "") txtStatus.Text = errString;
                }
            }
            catch (Exception ex)
            {
                txtStatus.Text = "Error25: " + ex.ToString();

            }

        }







        private void btnSetToDevice_Click(object sender, RoutedEventArgs e)
        {
            _timerSetToDevice.Start();
        }

        /// <summary>
        /// For example, with the chip box checked, row id 25 is written to register 10025. A row is
        /// written only if its value is non-empty and not "null", its readWrite text contains 'w',
        /// and the value parses as an Int16 below 32760. Each refused row overwrites txtStatus, so
        /// only the last message stays visible.
        /// </summary>
        private void SetToDevice()
        {

            _timerSetToDevice.Stop();

            // Scroll through every selected item in the datagrid
            foreach (var item in dataGrid.SelectedItems)
            {
                int id = 0;

                // A row whose id cell fails to parse is skipped.
                if (!int.TryParse(((XElement)item).Element("id").Value, out id)) continue;

                if (bChipBox.IsChecked.Value)
                {
                    id = id + 10000;               // Therefore this has to be an id of the chip registers
                }

                Int16 value = 0;
                string sValue = ((XElement)item).Element("value").Value;

                string sReadWrite = ((XElement)item).Element("readWrite").Value;


                if (sValue != "null" & sValue != "")
                {
                    if (sReadWrite.Contains('w'))
                    {
                        // Check for good error value
                        bool parsed = Int16.TryParse(sValue, out value);
                        // Values of 32760 and above are refused, as is a value that fails to parse.
                        // Parsing fails, for example, on "40000", which lies outside the Int16
                        // range.
                        if (parsed && value < 32760)
                        {
                            try
                            {
                                // A count of 1 writes the single register at id.
                                cmnLns.SetRegSeries(ref device.AppDevice, id, 1, value);       // Set individual value to device
                            }
                            catch (Exception ex)
                            {
                                txtStatus.Text = "Error, writing to device";
                            }
                        }
                        else
                        {
                            txtStatus.Text = "Error, incorrect value";
                        }
                    }
                    else
                    {
                        txtStatus.Text = "Error, incorrect value";
                    }
                }
                else
                {
                    txtStatus.Text = "Error, incorrect value";
                }
            }
            
        }

        /// <summary>
        /// Runs directly in the click handler with no timer. Each row has its own try, so one
        /// failing row does not stop the rows after it.
        /// </summary>
        private void btnGetFromDevice_Click(object sender, RoutedEventArgs e)
        {

            // Scroll through every selected item in the datagrid
            foreach (var item in dataGrid.SelectedItems)
            {
                try
                {
                    int id = 0;

                    int.TryParse(((XElement)item).Element("id").Value, out id);

                    if (bChipBox.IsChecked.Value)
                    {
                        id = id + 10000;               // Therefore this has to be an id of the chip registers
                    }

                    Int16 getVal;

                    // The Int16 result is written back as text into the row's value element,
                    // replacing any blanked or edited value.
                    getVal = cmnLns.GetRegSeries(ref device.AppDevice, id, 1);    // This has its own try/catch

                    ((XElement)item).Element("value").Value = getVal.ToString();
                }
                catch (Exception ex)
                {
                    // Do nothing
                }
            }
        }



        /// <summary>
        /// Clears the previous message so the status box is free for typing a new value for the
        /// newly selected row.
        /// </summary>
        private void dataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                txtStatus.Text = "";
            }
            catch (Exception ex)
            {
                // ignore error
            }
            

        }



        /// <summary>
        /// Return or Space copies the whole status text into the selected row's value. With no row
        /// selected, SelectedItem is null and the cast access throws into the empty catch, so
        /// nothing changes.
        /// </summary>
        private void txtStatus_UpdateGrid(object sender, KeyEventArgs e)
        {
            // Trap enter, updates selected grid item to this value
            if (e.Key == Key.Return | e.Key == Key.Space)
            {
                try
                {
                    ((XElement)dataGrid.SelectedItem).Element("value").Value = txtStatus.Text;
                }
                catch (Exception ex)
                {

                }
            }
        }

        private void btnUpdateGrid_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                ((XElement)dataGrid.SelectedItem).Element("value").Value = txtStatus.Text;
            }
            catch
            {

            }
        }


        /// <summary>
        /// Selecting all of the text lets typing replace it, and Return, Space or the Update button
        /// then writes it back to the row.
        /// </summary>
        private void dataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            txtStatus.SelectAll();
            Keyboard.Focus(txtStatus);
        }

        private void dataGrid_KeyDown(object sender, KeyEventArgs e)
        {
        }
    }















 
    

    /// <summary>
    /// A typed shape for one register. The control itself edits XElements directly and does not go
    /// through this class.
    /// </summary>
    public class xRegister
    {
        public int id { get; set; }
        public string description { get; set; }
        public string engValue { get; set; }
        public string memoryType { get; set; }
        public string readWrite { get; set; }
        /// <summary>
        /// Int16 limits these values to -32768 through 32767.
        /// </summary>
        public Int16 value { get; set; }                       // Return value from the register
        public Int16 valueDefault { get; set; }
        public Int16 valueMin { get; set; }
        public Int16 valueMax { get; set; }
        public Int16 valuePrevious { get; set; }
    }




    /// <summary>
    /// Holds the loaded register XML in xmlRegs. Each ReadXmlFile call replaces that element, so
    /// earlier edits that were not saved are lost.
    /// </summary>
    public class xRegisters
    {
        public SortedList<int, xRegister> registerList = new SortedList<int, xRegister>();
        public XElement xmlRegs;
        public List<XElement> objData;
        public string registerMapVersion = "";
        public string firmwareVersion = "";
        public DateTime dateModified;

        public xRegisters()
        {

        }






        /// <summary>
        /// Returns "" after saving. Errors are not turned into strings but are thrown back to the
        /// caller.
        /// </summary>
        public string SaveXmlFile(string fullPath)
        {


            xmlRegs.Save(fullPath);


            return "";
        }



        /// <summary>
        /// The returned string is always "" here. A missing or malformed file surfaces as an
        /// exception from XElement.Load instead.
        /// </summary>
        public string ReadXmlFile(string fullPath)
        {
            // Loads the xRegisters.xml file into the xmlRegs element
            string errString = "";



            xmlRegs = XElement.Load(fullPath);


            return errString;
        }

    }






}
