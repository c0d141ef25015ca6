/*
 * Lets the user pick a VAV box or velocity probe size from a crumb bar filled from
 * flowProbeConfig.xml, and exposes the selected size's area, K and nominal values from the same
 * XML. Each Size element becomes a crumb item named "id_" plus its index attribute. A user
 * selection parses that index into _indx, raises IndexUpdated and restarts an auto-download timer
 * whose tick raises DownloadValue. Setting SelectedProbe from code selects the matching item, with
 * the incomming flag muting the selection handler.
 */
using AlraRel;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Linq;
using DevComponents.WpfRibbon;
using WELVOBEX;
using WpfLnsControlLibrary.Timers;

namespace WpfLnsControlLibrary.CustomControls
{
    /// <summary>
    /// Interaction logic for ucVavFlowProbeChooser.xaml
    /// </summary>
    public partial class ucVavFlowProbeChooser : UserControl
    {
        public event EventHandler DownloadValue;

        /// <summary>
        /// Created in the constructor; each tick calls AutoDownload, which raises DownloadValue
        /// when it has subscribers.
        /// </summary>
        cAutoDownloadTimer downLoadTimer;
        void AutoDownload()
        {
            if (DownloadValue != null)
            {
                DownloadValue(this, null);
            }
        }
        XElement root;
        int _indx = 0;
        /// <summary>
        /// True while SelectedProbe changes the selection, so crumbBar_SelectionChanged ignores
        /// that change instead of raising events.
        /// </summary>
        bool incomming = false;
        public int SelectedProbe
        {
            set
            {
                incomming = true;
                try
                {
                    
                    
                        // Searches the whole tree under crumbStart for an item whose parsed index
                        // equals value.
                        GetTheCurrentItem(crumbStart,value);
                    
                   
                }
                catch
                {
                    
                        // If the search throws, the crumb bar falls back to the id_0 item.
                        crumbBar.SelectedItem = id_0;
                    
                   
                }
                // Reset here as well, because the handler only clears the flag when the selection
                // actually changed.
                incomming = false;
                // Stored even when no item matched, so Area, K and Nominal follow the given index.
                _indx = value;
            }
            get
            {
                return _indx;
            }
        }

        /// <summary>
        /// Returns the selected probes Area
        /// </summary>
        public Double Area
        {
            get
            {
                try
                {
                    // Uses the first Size element anywhere in the file whose index attribute
                    // matches, for example index "3" with area "0.785" gives 0.785. No match, a
                    // missing attribute or an unloaded file all give -1.
                    var el = from p in root.Descendants("Size")
                             where p.Attribute("index").Value == _indx.ToString()
                             select p;

                    foreach (var k in el)
                    {
                        return Convert.ToDouble(k.Attribute("area").Value);
                    }
                    return -1;
                }
                catch
                {
                    return -1;
                }
            }
        }

        /// <summary>
        /// Returns the selected Probe, or Throtle's K-Factor
        /// </summary>
        public Double K
        {
            get
            {
                try
                {
                    // Same lookup as Area, reading the k attribute.
                    var el = from p in root.Descendants("Size")
                             where p.Attribute("index").Value == _indx.ToString()
                             select p;

                    foreach (var k in el)
                    {
                        return Convert.ToDouble(k.Attribute("k").Value);
                    }
                    return -1;
                }
                catch
                {
                    return -1;
                }
            }
        }

        /// <summary>
        /// Returns the Throttle's Nominal CFM reading
        /// </summary>
        public Int32 Nominal
        {
            get
            {
                try
                {
                    // Same lookup, but Convert.ToInt32 throws on text that is not an integer, so
                    // such a value also gives -1.
                    var el = from p in root.Descendants("Size")
                             where p.Attribute("index").Value == _indx.ToString()
                             select p;

                    foreach (var k in el)
                    {
                        return Convert.ToInt32(k.Attribute("nominal").Value);
                    }
                    return -1;
                }
                catch
                {
                    return -1;
                }
            }
        }
        public event EventHandler IndexUpdated;

        void GetTheCurrentItem(CrumbBarItem item, int inx)
        {
            foreach (CrumbBarItem oCross in item.Items)
            {

                // TrimStart removes any leading run of the characters i, d and _, so "id_12"
                // becomes 12. The walk does not stop at a match, so a later matching item
                // overrides an earlier one.
                if (oCross.Name.StartsWith("id_"))
                {
                    if (Convert.ToInt32(oCross.Name.TrimStart(new char[] { 'i', 'd', '_' })) == inx)
                    {
                        crumbBar.SelectedItem = oCross;
                    }
                }

                if (oCross.HasItems)
                {
                    GetTheCurrentItem(oCross, inx);
                }
            }

        }


           
        void FillTheCrumbBar()
        {
            try
            {


                // Any failure, such as a missing file or attribute, silently ends the filling;
                // items already added stay in the crumb bar.
                root = XElement.Load(cDirectoryInformation.SettingsDirectory + "flowProbeConfig.xml");

                CrumbBarItem item = null;

                #region VAV Boxes
                // Builds three levels: a company item from each VAVBoxes element, a model item
                // from each VAVBox, and a selectable size item from each Size, all placed under
                // vavStartStart.
                foreach (var vav in root.Elements("VAVBoxes"))
                {
                    item = new CrumbBarItem { Header = vav.Attribute("company").Value };

                    CrumbBarItem vbx = null;

                    foreach (var vb in vav.Elements("VAVBox"))
                    {
                        vbx = new CrumbBarItem { Header = vb.Attribute("model").Value };

                        CrumbBarItem size = null;

                        foreach (var s in vb.Elements("Size"))
                        {
                            size = new CrumbBarItem { Header = s.Attribute("name").Value, Name = "id_" + s.Attribute("index").Value };
                            vbx.Items.Add(size);
                        }

                        item.Items.Add(vbx);




                    }

                    vavStartStart.Items.Add(item);

                }
                #endregion

                #region Velocity Probes

                item = null;

                // Same three-level structure for VelocityProbes, placed under flowProbeStart.
                foreach (var vav in root.Elements("VelocityProbes"))
                {
                    item = new CrumbBarItem { Header = vav.Attribute("company").Value };

                    CrumbBarItem vbx = null;

                    foreach (var vb in vav.Elements("VelocityProbe"))
                    {
                        vbx = new CrumbBarItem { Header = vb.Attribute("model").Value };

                        CrumbBarItem size = null;

                        foreach (var s in vb.Elements("Size"))
                        {
                            size = new CrumbBarItem { Header = s.Attribute("name").Value, Name = "id_" + s.Attribute("index").Value };
                            vbx.Items.Add(size);
                        }

                        item.Items.Add(vbx);




                    }

                    flowProbeStart.Items.Add(item);

                }

                #endregion

            }
            catch
            { }
        }

        public ucVavFlowProbeChooser()
        {
            InitializeComponent();
            FillTheCrumbBar();
            // The timer is wired after the crumb bar is filled, and it starts only through Restart
            // in the selection handler.
            downLoadTimer = new cAutoDownloadTimer(Dispatcher);
            downLoadTimer.TickEventHandler = AutoDownload;


        }

        private void crumbBar_SelectionChanged(object sender, CrumbBarSelectionChangedEventArgs e)
        {

            // Swallows the single selection change caused by SelectedProbe and clears the flag.
            if (incomming)
            {
                incomming = false;
                return;
            }
            try
            {
                // Company and model items carry no index name, so parsing them throws and is
                // caught, leaving the index unchanged.
                string n = ((sender as CrumbBar).SelectedItem as CrumbBarItem).Name;
               


               _indx = Convert.ToInt32(n.TrimStart(new char[] {'i','d', '_'}));
               // The auto-download timer restarts only when something subscribes to IndexUpdated.
               if (IndexUpdated != null)
               {
                   IndexUpdated(this, null);
                   downLoadTimer.Restart();

               }

            }
            catch
            {
              
                
            }
        }
    }
}
