/*
 * Opens content either in a CustomModalWindow or in a plain owned WPF window. The modal overloads
 * only construct CustomModalWindow with the owner, content and title, which is empty when omitted,
 * and keep no reference to it. NewWindow shows a modeless, owner-centred, content-sized window and
 * returns it so the caller can close it.
 */
using System;
using WpfLnsControlLibrary.CustomControls.CustomWindows;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace WELVOBEX
{
    public class cNewWindow
    {        

        public void NewModalWindow(DependencyObject owner, object content)
        {
            NewModalWindow(owner, content, String.Empty);
        }
        public void NewModalWindow(DependencyObject owner, object content, string title)
        {
            CustomModalWindow frmModalSetpoint = new CustomModalWindow(owner, content, title);            
        }

        public Window NewWindow(DependencyObject owner, object content, string title)
        {            
            Window window = new Window()
            {
                Owner = Window.GetWindow(owner),
                Content = content,
                Title = title,
                ShowInTaskbar = false,
                SizeToContent = SizeToContent.WidthAndHeight,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
            };            
            // Show returns immediately, so the caller gets the window back while it is open.
            window.Show();  
            return window;
        }

        
    }


}
