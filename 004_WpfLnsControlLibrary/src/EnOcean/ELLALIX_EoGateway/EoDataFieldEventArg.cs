using System;

namespace WpfLnsControlLibrary.EnOcean.ELLALIX_EoGateway
{
    /// <summary>
    /// A point's new choice: the registered device (its EquipmentObjectID, -1 for none) and the
    /// field of that device's profile.
    /// </summary>
    public class EoDataFieldEventArg : EventArgs
    {
        public int DeviceIndex;
        public EnOceanDatafield DataField;
    }
}
