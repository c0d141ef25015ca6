/*
 * Lets the user pick an XIF file and turns it into a device template of the chosen name in the
 * system's template library. initializeApp must run before Make Template is clicked, because the
 * click handler reads the system it stores. A new template is added and the file is imported into
 * it. If Add fails with a message containing "LNS, #3", the file is imported into the existing
 * template of that name instead. Any other failure removes the template by name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Echelon.LNS.Interop;
using Microsoft.Win32;

namespace ZaldeTra
{
    /// <summary>
    /// Interaction logic for AddDeviceTemplate.xaml
    /// </summary>
    public partial class AddDeviceTemplate : Window
    {
        /// <summary>
        /// Set only by initializeApp. Until then it is null, and btnMakeTemplate_Click fails in its
        /// outer catch, which shows the exception.
        /// </summary>
        private LcaSystem activeSystem;


        public AddDeviceTemplate()
        {
            InitializeComponent();
        }

        public String initializeApp(ref LcaSystem activeSystem)
        {
            this.activeSystem = activeSystem;
            // Always returns an empty string, so callers get no status from it.
            return "";
        }

        private void btnXifFileName_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                OpenFileDialog ofd = new OpenFileDialog();
                ofd.DefaultExt = ".xif";
                ofd.Filter = "XIF File (.xif)|*.xif";
                ofd.InitialDirectory = "C:\\LonWorks\\import\\Quark";
                if (ofd.ShowDialog() == true)
                {
                    // Get the selected file name and save fileName
                    string fileName = ofd.FileName;
                    txtXifFileName.Text = fileName;
                    // The template name defaults to the file name with its last extension removed,
                    // so "Sensor.v2.xif" gives "Sensor.v2". A name with no dot makes LastIndexOf
                    // return -1, Substring throws, and the catch below reports it.
                    txtDeviceTemplateName.Text = ofd.SafeFileName.Substring(0, ofd.SafeFileName.LastIndexOf("."));
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }
        }

        private void btnMakeTemplate_Click(object sender, RoutedEventArgs e)
        {
            // Holds the first error message. An empty value means success, and the final message
            // box depends on that.
            String retString = "";
            // If either box is empty, nothing is attempted, retString stays "", and the closing
            // success message still shows.
            if (txtXifFileName.Text != "" && txtDeviceTemplateName.Text != "")
            {
                try
                {
                    // Get LcaTemplateLibrary
                    LcaTemplateLibrary templateLibrary;

                    templateLibrary = activeSystem.TemplateLibrary;

                    LcaDeviceTemplates dTemplates = templateLibrary.DeviceTemplates;
                    LcaDeviceTemplate dTemplate = null;
                    try
                    {
                        dTemplate = dTemplates.Add(txtDeviceTemplateName.Text, 1);
                    }
                    catch (Exception ex)
                    {
                        retString = ex.Message;
                        MessageBox.Show(ex.ToString());
                    }

                    try
                    {
                        // If .Add fails the error thrown is related to the .Add method (not related to the importing of the xif)
                        // if the error is about the template already existing, then import the XIF to that template
                        if (retString.Length > 0)
                        {
                            // This branch reuses the template: it looks it up by name in the same
                            // collection and imports the file into it.
                            if (retString.Contains("LNS, #3"))
                            {
                                dTemplate = dTemplates[txtDeviceTemplateName.Text];
                                dTemplate.Import(txtXifFileName.Text);
                                MessageBox.Show("A DeviceTemplate with this name already exists, imported the xif into the template");
                            }
                            else
                                dTemplates.Remove(txtDeviceTemplateName.Text);
                        }
                        else if (retString == "")
                        {
                            dTemplate.Import(txtXifFileName.Text);
                        }
                    }
                    catch (Exception ex)
                    {
                        // Once the "LNS, #3" marker is set it is kept, so a failed import into an
                        // existing template does not lead to the removal below. Otherwise the
                        // import error becomes retString.
                        if (!retString.Contains("LNS, #3"))
                            retString = ex.Message;
                        MessageBox.Show(ex.ToString());
                    }

                    // Removal runs only for failures without the "LNS, #3" marker, so a template
                    // that existed before this click is never deleted here.
                    if (!retString.Contains("LNS, #3") && retString.Length > 0)
                        dTemplates.Remove(txtDeviceTemplateName.Text);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.ToString());
                }
            }

            // On the "LNS, #3" path retString is not empty, so that path shows only its own
            // message and not this one.
            if (retString == "") 
                MessageBox.Show("Successfully added DeviceTemplate: " + txtDeviceTemplateName.Text);
        }

    }
}
