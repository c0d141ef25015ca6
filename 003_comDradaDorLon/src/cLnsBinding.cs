/*
 * Pairs a hub variable with a target variable and can ask the cStringCommon object given at
 * construction to remove the connection between them. Assigning true to RemoveFromConnections
 * copies both stored variables into a cLnsTargetVariable and a cLnsHubVariable, links the hub copy
 * to the target copy, and passes the target to RemoveConnection. The variable properties and the
 * flag raise PropertyChanged so bound screens refresh. The parameterless constructor leaves
 * LonHook null, and this class never sets it later, so removal then returns an error text instead
 * of calling out.
 */
using System;
using System.ComponentModel;
using System.Windows;

namespace com.DradaDor.Lon
{
    public class cLnsBinding : INotifyPropertyChanged
    {
        /// <summary>
        /// Access object for the removal call; null after the parameterless constructor, and
        /// nothing in this class assigns it later.
        /// </summary>
        cStringCommon LonHook;
        public cLnsBinding(cLnsVariable hubVariable, cLnsVariable targetVariable, cStringCommon lonHook)
        {
            this.hubVariable = hubVariable;
            this.targetVariable = targetVariable;
            this.LonHook = lonHook;
        }

        public cLnsBinding()
        {

        }

        public cLnsBinding(cStringCommon lonHook)
        {
            LonHook = lonHook;
        }

        public string Error { get; set; }



        /// <summary>
        /// Both ends start as empty variables, so the getters and the removal path see an object
        /// unless a caller assigns null.
        /// </summary>
        private cLnsVariable targetVariable = new cLnsVariable();
        private cLnsVariable hubVariable = new cLnsVariable();

        public cLnsVariable TargetVariable
        {
            get
            {
                return targetVariable;
            }
            set
            {
                targetVariable = value;
                OnPropertyChanged(new PropertyChangedEventArgs("TargetVariable"));
            }
        }

        public cLnsVariable HubVariable
        {
            get
            {
                return hubVariable;
            }
            set
            {
                hubVariable = value;
                OnPropertyChanged(new PropertyChangedEventArgs("HubVariable"));
            }
        }



        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            if (PropertyChanged != null) PropertyChanged(this, e);
        }

        /// <summary>
        /// Copies each end field by field because RemoveConnection takes a cLnsTargetVariable, not
        /// a cLnsVariable. strError is never changed, so any run that reaches the end returns "".
        /// </summary>
        private string RemoveMeFromConnections()
        {
            string strError = "";
            cLnsTargetVariable cvt = new cLnsTargetVariable(this.TargetVariable.VariableName, this.TargetVariable.ProgrammaticName, this.TargetVariable.VariableIndex, this.TargetVariable.DeviceHandleVariableIsOn, this.TargetVariable.ChannelHandleDeviceIsOn, this.TargetVariable.Direction, this.TargetVariable.TypeName, this.TargetVariable.Lenght);
            cLnsHubVariable chv = new cLnsHubVariable(this.HubVariable.VariableName, this.HubVariable.ProgrammaticName, this.HubVariable.VariableIndex, this.HubVariable.DeviceHandleVariableIsOn, this.HubVariable.ChannelHandleDeviceIsOn, this.HubVariable.Direction, this.HubVariable.TypeName, this.HubVariable.Lenght);

            // The target copy carries its hub copy, so the one argument describes both ends of the
            // connection.
            cvt.HubVariable = chv;

            if (LonHook != null)
            {
                LonHook.RemoveConnection(cvt);
            }
            else
            {
                // Returns before any copy reaches the access layer, so nothing is removed.
                return "Error, null LonHook";
            }

            return strError;
        }

        private Boolean removeFromConnections = false;



        /// <summary>
        /// Assigning true runs the removal straight away, before screens are told; false keeps the
        /// connection. The returned text is not kept. If the access layer throws, the new value is
        /// already stored and no notice is raised.
        /// </summary>
        public Boolean RemoveFromConnections
        {
            get
            {
                return removeFromConnections;
            }
            set
            {
                removeFromConnections = value;
                // Every assignment of true calls the removal again, even if the flag was already
                // true.
                if (value) RemoveMeFromConnections();

                OnPropertyChanged(new PropertyChangedEventArgs("RemoveFromConnections"));
            }
        }



    }



}
