// Stand-in for the LNS object server's COM interop (Echelon.LNS.Interop): application devices and
// their interfaces, LonMark objects, network variables, configuration properties and data points.
// Values live in memory; nothing is sent to or read from a device.
using System;
using System.Linq;

namespace Echelon.LNS.Interop
{
    /// <summary>
    /// Device states as the project reads them: 003 writes 4 to put a device on line and 12 to put
    /// it off line, and 002's device grid names the codes.
    /// </summary>
    public enum lcaAppDeviceStatus
    {
        lcaAppDeviceUnconfigured = 2,
        lcaAppDeviceNoApplicationUnconfigured = 3,
        lcaAppDeviceConfiguredOnline = 4,
        lcaAppDeviceConfiguredOffline = 6,
        lcaAppDeviceSoftOffline = 12,
        lcaAppDeviceConfiguredBypass = 140
    }

    public enum EnlsDataPointSourceOptions
    {
        lsdpSrcNone = 0,
        lsdpSrcValueSet = 1
    }

    public interface ILcaAppDevice
    {
        string _Name { get; set; }
        int Handle { get; }
        LcaChannel Channel { get; }
        LcaInterface Interface { get; }
        string ProgramId { get; }
        string NeuronId { get; set; }
        short SubnetId { get; }
        short NodeId { get; }
        int State { get; set; }
        string Description { get; set; }
        string AppImagePath { get; set; }
        bool HasBeenCommissioned { get; }
        LcaSubsystems Subsystems { get; }
        LcaTestInfo LastTestInfo { get; }
        object Parent { get; }
        short Test();
        void ClearStatus();
        void DeCommission();
        void Load();
        void Wink();
        void UploadConfigProperties(int options);
        void DownloadConfigProperties(int options);
        void ResyncToTemplate(int options);
    }

    /// <summary>
    /// The devices of a subsystem (where Add creates them) or of a channel (which lists the devices
    /// attached to it).
    /// </summary>
    public class LcaAppDevices : LcaCollection<LcaAppDevice>
    {
        private readonly LcaSubsystem subsystem;
        private readonly LcaSystem system;

        internal LcaAppDevices(LcaSubsystem subsystem, LcaSystem system)
        {
            this.subsystem = subsystem;
            this.system = system;
        }

        public LcaAppDevice Add(string name, LcaDeviceTemplate template, LcaChannel channel, object options = null)
        {
            if (subsystem == null) throw new LcaException("Devices are added through a subsystem");
            var device = new LcaAppDevice(name, template, channel);
            AddItem(device);
            device.Parent = this;
            device.subsystems.items.Add(subsystem);
            if (system.AllSubsystem != subsystem)
            {
                system.AllSubsystem.AppDevices.items.Add(device);
                device.subsystems.items.Add(system.AllSubsystem);
            }
            channel.AppDevices.items.Add(device);
            return device;
        }

        /// <summary>
        /// Takes the device out of this subsystem; once no subsystem holds it, it leaves its channel
        /// and so the network.
        /// </summary>
        public void Remove(object index)
        {
            if (subsystem == null) throw new LcaException("Devices are removed through a subsystem");
            LcaAppDevice device = Item(index);
            items.Remove(device);
            device.subsystems.items.Remove(subsystem);
            if (device.subsystems.Count == 0 && device.Channel != null) device.Channel.AppDevices.items.Remove(device);
        }
    }

    public class LcaAppDevice : LcaObject, ILcaAppDevice
    {
        internal readonly LcaSubsystems subsystems = new LcaSubsystems(null);
        private LcaChannel pendingChannel;

        internal LcaAppDevice(string name, LcaDeviceTemplate template, LcaChannel channel) : base(name)
        {
            DeviceTemplate = template;
            Channel = channel;
            ProgramId = template.ProgramId;
            Interface = template.Interface.CopyFor(this);
            Extensions = new LcaExtensions();
            State = (int)lcaAppDeviceStatus.lcaAppDeviceUnconfigured;
            NeuronId = "";
            Description = "";
            AppImagePath = "";
            LastTestInfo = new LcaTestInfo(this);
        }

        public LcaDeviceTemplate DeviceTemplate { get; private set; }
        public LcaChannel Channel { get; private set; }
        public LcaInterface Interface { get; private set; }
        public LcaExtensions Extensions { get; private set; }
        /// <summary>
        /// The subsystems that hold the device, as they are when read.
        /// </summary>
        public LcaSubsystems Subsystems
        {
            get
            {
                var copy = new LcaSubsystems(null);
                copy.items.AddRange(subsystems.items);
                return copy;
            }
        }
        public string ProgramId { get; private set; }
        public string NeuronId { get; set; }
        public short SubnetId { get; internal set; }
        public short NodeId { get; internal set; }
        public int AliasCapacity { get; internal set; }
        public int AliasUseCount { get; internal set; }
        public int AttachmentStatus { get; internal set; }
        public int ConfigurationState { get; internal set; }
        public int CommissionStatus { get; internal set; }
        public int State { get; set; }
        public string Description { get; set; }
        public string AppImagePath { get; set; }
        public bool HasBeenCommissioned { get; private set; }
        public LcaTestInfo LastTestInfo { get; private set; }
        public object Parent { get; internal set; }

        /// <summary>
        /// With no device on a wire, the test finds the in-memory device as recorded: code 0.
        /// </summary>
        public short Test()
        {
            LastTestInfo = new LcaTestInfo(this);
            return LastTestInfo.Status;
        }

        public void Commission() { HasBeenCommissioned = true; }

        public void DeCommission() { HasBeenCommissioned = false; }

        // These act on the physical device, which the stand-in does not have.
        public void ClearStatus() { }
        public void Load() { }
        public void Reset() { }
        public void Wink() { }
        public void UploadConfigProperties(int options) { }
        public void DownloadConfigProperties(int options) { }

        /// <summary>
        /// Takes the template's program ID; the interface already has the template's layout.
        /// </summary>
        public void ResyncToTemplate(int options)
        {
            ProgramId = DeviceTemplate.ProgramId;
        }

        /// <summary>
        /// Puts the device on another template: its program ID and interface layout follow it.
        /// </summary>
        public LcaUpgradeStatus Upgrade(LcaDeviceTemplate template, int options)
        {
            DeviceTemplate = template;
            ProgramId = template.ProgramId;
            Interface = template.Interface.CopyFor(this);
            return new LcaUpgradeStatus();
        }

        /// <summary>
        /// Swaps in the physical device with the Neuron ID set before; it is then commissioned.
        /// </summary>
        public void ReplaceEx(int options)
        {
            HasBeenCommissioned = true;
        }

        /// <summary>
        /// A move to another channel is named by PreMove and done by PostMove.
        /// </summary>
        public void PreMove(LcaChannel channel, object options)
        {
            pendingChannel = channel;
        }

        public void PostMove()
        {
            if (pendingChannel == null) throw new LcaException("PostMove without PreMove");
            if (Channel != null) Channel.AppDevices.items.Remove(this);
            Channel = pendingChannel;
            Channel.AppDevices.items.Add(this);
            pendingChannel = null;
        }
    }

    /// <summary>
    /// Result 0 is success.
    /// </summary>
    public class LcaUpgradeStatus
    {
        public int Result { get; internal set; }
    }

    /// <summary>
    /// What the last test expected of the device and what it found; the in-memory device is
    /// always found as recorded.
    /// </summary>
    public class LcaTestInfo
    {
        internal LcaTestInfo(LcaAppDevice device)
        {
            DetailInfo = new LcaDetailInfo();
            IsDetailInfoValid = true;
            LcaSubsystem subsystem = device.subsystems.items.Find(s => s.System != null);
            ExpectedDomainId = ActualDomainId = subsystem == null ? "" : subsystem.System.DomainId;
            ExpectedNeuronId = ActualNeuronId = device.NeuronId;
            ExpectedNodeId = ActualNodeId = device.NodeId;
            ExpectedProgramId = ActualProgramId = device.ProgramId;
            ExpectedSubnetId = ActualSubnetId = device.SubnetId;
            AuxResultData = "";
        }

        public LcaDetailInfo DetailInfo { get; private set; }
        public bool IsDetailInfoValid { get; private set; }
        public short Status { get; private set; }
        public int ClassId { get; private set; }
        public string AuxResultData { get; private set; }
        public string ActualDomainId { get; private set; }
        public string ActualNeuronId { get; private set; }
        public short ActualNodeId { get; private set; }
        public string ActualProgramId { get; private set; }
        public short ActualSubnetId { get; private set; }
        public string ExpectedDomainId { get; private set; }
        public string ExpectedNeuronId { get; private set; }
        public short ExpectedNodeId { get; private set; }
        public string ExpectedProgramId { get; private set; }
        public short ExpectedSubnetId { get; private set; }
    }

    /// <summary>
    /// Counters and status a device or router side reports; all zero while nothing is on a wire.
    /// </summary>
    public class LcaDetailInfo
    {
        internal LcaDetailInfo() { }

        public int ResetCause { get; internal set; }
        public int ErrorLog { get; internal set; }
        public int VersionNumber { get; internal set; }
        public int ModelNumber { get; internal set; }
        public int XmitErrors { get; internal set; }
        public int TransactionTimeouts { get; internal set; }
        public int ReceiveTxFull { get; internal set; }
        public int LostMessages { get; internal set; }
        public int MissedMessages { get; internal set; }
    }

    public class LcaExtensions : LcaCollection<LcaExtension>
    {
        public LcaExtension Add(string key)
        {
            return AddItem(new LcaExtension(key));
        }
    }

    public class LcaExtension : LcaObject
    {
        internal LcaExtension(string key) : base(key) { }

        public string Key { get { return _Name; } }

        public object Value1 { get; set; }
    }

    /// <summary>
    /// A device's (or template's) interface. The internal Add members build it the way an imported
    /// device interface file would.
    /// </summary>
    public class LcaInterface
    {
        internal LcaInterface()
        {
            NetworkVariables = new LcaNetworkVariables();
            LonMarkObjects = new LcaLonMarkObjects(this);
            ConfigProperties = new LcaConfigProperties { Interface = this };
        }

        internal LcaAppDevice AppDevice { get; private set; }

        public LcaNetworkVariables NetworkVariables { get; private set; }

        public LcaLonMarkObjects LonMarkObjects { get; private set; }

        public LcaConfigProperties ConfigProperties { get; private set; }

        internal LcaLonMarkObject AddLonMarkObject(string name, string programmaticName)
        {
            return LonMarkObjects.AddItem(new LcaLonMarkObject(this, name, programmaticName, LonMarkObjects.Count));
        }

        internal LcaNetworkVariable AddNetworkVariable(LcaLonMarkObject owner, string name, string programmaticName, int direction, string typeName, int length)
        {
            var nv = new LcaNetworkVariable(this, name, programmaticName, NetworkVariables.Count, direction, owner == null ? -1 : owner.Index);
            nv.TypeSpec.TypeName = typeName;
            nv.TypeSpec.Length = length;
            return NetworkVariables.AddItem(nv);
        }

        internal LcaInterface CopyFor(LcaAppDevice device)
        {
            var copy = new LcaInterface { AppDevice = device };
            foreach (LcaLonMarkObject o in LonMarkObjects.items)
                copy.LonMarkObjects.AddItem(new LcaLonMarkObject(copy, o._Name, o.ProgrammaticName, o.Index)).ConfigProperties.CopyFrom(o.ConfigProperties);
            foreach (LcaNetworkVariable v in NetworkVariables.items)
                copy.NetworkVariables.AddItem(v.CopyFor(copy));
            copy.ConfigProperties.CopyFrom(ConfigProperties);
            return copy;
        }
    }

    public class LcaLonMarkObjects : LcaCollection<LcaLonMarkObject>
    {
        private readonly LcaInterface owner;

        internal LcaLonMarkObjects(LcaInterface owner) { this.owner = owner; }

        public LcaLonMarkObject ItemByIndex(int index)
        {
            LcaLonMarkObject found = items.Find(o => o.Index == index);
            if (found == null) throw new LcaException("No LonMark object with index " + index);
            return found;
        }

        public LcaLonMarkObject ItemByProgrammaticName(string programmaticName)
        {
            LcaLonMarkObject found = items.Find(o => o.ProgrammaticName == programmaticName);
            if (found == null) throw new LcaException("No LonMark object '" + programmaticName + "'");
            return found;
        }
    }

    public class LcaLonMarkObject : LcaObject
    {
        private readonly LcaInterface owner;

        internal LcaLonMarkObject(LcaInterface owner, string name, string programmaticName, int index) : base(name)
        {
            this.owner = owner;
            ProgrammaticName = programmaticName;
            Index = index;
            ConfigProperties = new LcaConfigProperties();
        }

        public string ProgrammaticName { get; private set; }

        public int Index { get; private set; }

        public LcaConfigProperties ConfigProperties { get; private set; }

        /// <summary>
        /// The interface's variables that belong to this object.
        /// </summary>
        public LcaNetworkVariables NetworkVariables
        {
            get
            {
                var members = new LcaNetworkVariables();
                members.items.AddRange(owner.NetworkVariables.items.Where(v => v.LonMarkObjectNumber == Index));
                return members;
            }
        }

        public LcaNetworkVariable PrincipalNv
        {
            get { return owner.NetworkVariables.items.FirstOrDefault(v => v.LonMarkObjectNumber == Index); }
        }
    }
}
