// Stand-in for the LNS object server's COM interop (Echelon.LNS.Interop): object server, networks,
// systems, subsystems, channels and templates, all kept in memory.
using System;

namespace Echelon.LNS.Interop
{
    public delegate void OnSystemServicePinEventHandler(int NetworkHandle, int SystemHandle, short EventTag, string NeuronId, string ProgramId, string Location, int ChannelHandle, short AuxClassId, int ObjectHandle);

    public class LcaObjectServer
    {
        /// <summary>
        /// Raised for a device's service-pin message; no device talks to the stand-in, so nothing
        /// raises it here.
        /// </summary>
        public event OnSystemServicePinEventHandler OnSystemServicePin;

        private string customerId = "";
        private string customerKey = "";

        public LcaObjectServer()
        {
            Networks = new LcaNetworks();
            NetworkInterfaces = new LcaNetworkInterfaces();
            NetworkInterfaces.AddItem(new LcaNetworkInterface("LON1"));
            FormatLocales = new LcaFormatLocales();
            FormatLocales.AddItem(new LcaFormatLocale("Current"));
        }

        public LcaNetworks Networks { get; private set; }

        /// <summary>
        /// The machine's network interfaces: one, LON1, stands in for the LON adapter; nothing is sent
        /// through it.
        /// </summary>
        public LcaNetworkInterfaces NetworkInterfaces { get; private set; }

        public LcaFormatLocales FormatLocales { get; private set; }

        public LcaNetworkInterface ActiveRemoteNI { get; set; }

        public bool RemoteFlag { get; set; }

        public bool SingleUserMode { get; set; }

        public bool IsOpen { get; private set; }

        public void SetCustomerInfo(string id, string key)
        {
            customerId = id;
            customerKey = key;
        }

        public void Open() { IsOpen = true; }

        public void Close() { IsOpen = false; }
    }

    public class LcaFormatLocales : LcaCollection<LcaFormatLocale> { }

    /// <summary>
    /// MeasurementUnits 0 is metric, 1 imperial.
    /// </summary>
    public class LcaFormatLocale : LcaObject
    {
        internal LcaFormatLocale(string name) : base(name) { }

        public int MeasurementUnits { get; set; }
    }

    public enum SKBMgmtType
    {
        SKB_MGMT_TYPE_ON_NET = 0
    }

    public class LcaNetworks : LcaCollection<LcaNetwork>
    {
        /// <summary>
        /// This stub ignores databasePath and createDatabase and keeps the network only in memory,
        /// unlike LNS, which creates or opens the network database at that path.
        /// </summary>
        public LcaNetwork Add(string name, string databasePath, bool createDatabase)
        {
            LcaNetwork network = AddItem(new LcaNetwork(name));
            network.Parent = this;
            return network;
        }

        public void RemoveEx(object index, int options) { RemoveItem(index); }

        public void Remove(object index) { RemoveItem(index); }
    }

    public class LcaNetwork : LcaObject
    {
        internal LcaNetwork(string name) : base(name)
        {
            Channels = new LcaChannels { Parent = this };
            Systems = new LcaSystems { Parent = this };
            LcaSystem system = Systems.AddItem(new LcaSystem(name, this));
            system.Parent = Systems;
            MyVNI = new LcaAppDevice("LNS Network Interface", system.TemplateLibrary.DeviceTemplates["LNS Network Interface"], null);
        }

        public object Parent { get; internal set; }

        /// <summary>
        /// The network service device's own interface, as a device on one of the channels.
        /// </summary>
        public LcaAppDevice MyVNI { get; private set; }

        public LcaChannels Channels { get; private set; }

        public LcaSystems Systems { get; private set; }

        public bool IsOpen { get; private set; }

        public void Open() { IsOpen = true; }

        public void Close() { IsOpen = false; }

        /// <summary>
        /// The database is held in memory, so the backup is the folder it would be written to.
        /// </summary>
        public void Backup(string folder)
        {
            System.IO.Directory.CreateDirectory(folder);
        }
    }

    public class LcaSystems : LcaCollection<LcaSystem> { }

    public class LcaSystem : LcaObject
    {
        private bool inTransaction;
        private short lastServicePinEvent;
        private readonly System.Collections.Generic.List<short> servicePinEvents = new System.Collections.Generic.List<short>();
        private readonly System.Collections.Generic.List<int> sessions = new System.Collections.Generic.List<int>();

        internal LcaSystem(string name, LcaNetwork network) : base(name)
        {
            Network = network;
            Subsystems = new LcaSubsystems(this) { Parent = this };
            // Every system lists all its devices under "ALL"; devices found on the wire but not yet
            // placed go under "Discovered".
            AllSubsystem = Subsystems.Add("ALL");
            Subsystems.Add("Discovered");
            TemplateLibrary = new LcaTemplateLibrary();
            TemplateLibrary.DeviceTemplates.Add("LNS Network Interface", 0);
            Connections = new LcaConnections();
            CreditInfo = new LcaCreditInfo();
            NetworkServiceDevice = new LcaNetworkServiceDevice();
            Subnets = new LcaSubnets();
            Subnets.AddItem(new LcaSubnet("Subnet 1"));
            DomainId = "";
        }

        internal LcaNetwork Network { get; private set; }

        public object Parent { get; internal set; }

        public SKBMgmtType MgmtMode { get; set; }

        internal LcaSubsystem AllSubsystem { get; private set; }

        public LcaSubsystems Subsystems { get; private set; }

        public LcaTemplateLibrary TemplateLibrary { get; private set; }

        public LcaConnections Connections { get; private set; }

        public LcaCreditInfo CreditInfo { get; private set; }

        public LcaNetworkServiceDevice NetworkServiceDevice { get; private set; }

        public LcaSubnets Subnets { get; private set; }

        public string DomainId { get; set; }

        public int SecurityLevel { get; set; }

        public bool LaunchLcaServerFlag { get; set; }

        public bool IsOpen { get; private set; }

        public void Open() { IsOpen = true; }

        public void Close() { IsOpen = false; }

        public void StartTransaction()
        {
            if (inTransaction) throw new LcaException("A transaction is already in progress");
            inTransaction = true;
        }

        public void CommitTransaction()
        {
            if (!inTransaction) throw new LcaException("No transaction is in progress");
            inTransaction = false;
        }

        /// <summary>
        /// Changes are applied as they are made, so cancelling only ends the transaction.
        /// </summary>
        public void CancelTransaction()
        {
            inTransaction = false;
        }

        /// <summary>
        /// Service-pin messages are only reported between Begin and End; the tag names the request.
        /// </summary>
        public short BeginServicePinEvent()
        {
            servicePinEvents.Add(++lastServicePinEvent);
            return lastServicePinEvent;
        }

        public void EndServicePinEvent(short tag)
        {
            if (!servicePinEvents.Remove(tag)) throw new LcaException("No service pin event with tag " + tag);
        }

        public void BeginSession(int kind)
        {
            sessions.Add(kind);
        }

        public void EndSession(int kind)
        {
            if (!sessions.Remove(kind)) throw new LcaException("No open session of kind " + kind);
        }
    }

    public class LcaSubsystems : LcaCollection<LcaSubsystem>
    {
        private readonly LcaSystem system;

        internal LcaSubsystems(LcaSystem system) { this.system = system; }

        public LcaSubsystem Add(string name)
        {
            LcaSubsystem subsystem = AddItem(new LcaSubsystem(name, system));
            subsystem.Parent = this;
            return subsystem;
        }
    }

    public class LcaSubsystem : LcaObject
    {
        internal LcaSubsystem(string name, LcaSystem system) : base(name)
        {
            System = system;
            AppDevices = new LcaAppDevices(this, system) { Parent = this };
            RouterDevices = new LcaRouters();
            Description = "";
            Path = name;
        }

        public string Description { get; set; }

        /// <summary>
        /// Subsystems are not nested in the stand-in, so the path is the name.
        /// </summary>
        public string Path { get; private set; }

        public object Parent { get; internal set; }

        internal LcaSystem System { get; private set; }

        public LcaAppDevices AppDevices { get; private set; }

        public LcaRouters RouterDevices { get; private set; }
    }

    public class LcaSubnets : LcaCollection<LcaSubnet> { }

    public class LcaSubnet : LcaObject
    {
        internal LcaSubnet(string name) : base(name) { }
    }

    public class LcaChannels : LcaCollection<LcaChannel>
    {
        public LcaChannel Add(string name, int channelType)
        {
            LcaChannel channel = AddItem(new LcaChannel(name));
            channel.Parent = this;
            return channel;
        }

        public void Remove(object index) { RemoveItem(index); }
    }

    public class LcaChannel : LcaObject
    {
        internal LcaChannel(string name) : base(name)
        {
            AppDevices = new LcaAppDevices(null, null) { Parent = this };
        }

        public object Parent { get; internal set; }

        public LcaAppDevices AppDevices { get; private set; }
    }

    public class LcaCreditInfo
    {
        internal LcaCreditInfo() { }

        public short DaysRemaining { get; internal set; }

        public int DeficitCredits { get; internal set; }

        public int LicensedCredits { get; internal set; }

        public int MaxDeficitCredits { get; internal set; }

        public int UsedCredits { get; internal set; }
    }

    public class LcaNetworkServiceDevice
    {
        internal LcaNetworkServiceDevice() { }

        public LcaNetworkInterface NetworkInterface { get; set; }
    }

    public class LcaNetworkInterfaces : LcaCollection<LcaNetworkInterface> { }

    public class LcaNetworkInterface : LcaObject
    {
        internal LcaNetworkInterface(string name) : base(name) { }
    }

    public class LcaTemplateLibrary
    {
        internal LcaTemplateLibrary()
        {
            DeviceTemplates = new LcaDeviceTemplates();
            ConnectDescTemplates = new LcaConnectDescTemplates();
        }

        public LcaDeviceTemplates DeviceTemplates { get; private set; }

        public LcaConnectDescTemplates ConnectDescTemplates { get; private set; }
    }

    public class LcaDeviceTemplates : LcaCollection<LcaDeviceTemplate>
    {
        public LcaDeviceTemplate Add(string name, int options)
        {
            return AddItem(new LcaDeviceTemplate(name));
        }

        public void Remove(object index) { RemoveItem(index); }
    }

    /// <summary>
    /// A device template carries the program ID and the interface that devices made from it copy.
    /// </summary>
    public class LcaDeviceTemplate : LcaObject
    {
        internal LcaDeviceTemplate(string name) : base(name)
        {
            Interface = new LcaInterface();
            ProgramId = "";
            XifPath = "";
            ManufacturerId = "";
            SelfDocumentation = "";
        }

        public string ManufacturerId { get; internal set; }

        public string SelfDocumentation { get; internal set; }

        internal LcaInterface Interface { get; private set; }

        public string ProgramId { get; internal set; }

        public string XifPath { get; private set; }

        public void Import(string xifPath)
        {
            XifPath = xifPath;
        }

        /// <summary>
        /// Resource files are not loaded by the stand-in, so there is nothing to re-read.
        /// </summary>
        public void ResyncToResources(int options) { }
    }

    public class LcaConnectDescTemplates : LcaCollection<LcaConnectDescTemplate>
    {
        public LcaConnectDescTemplate Add(string name)
        {
            return AddItem(new LcaConnectDescTemplate(name));
        }
    }

    /// <summary>
    /// How a connection that uses the template is made; the values set are kept.
    /// </summary>
    public class LcaConnectDescTemplate : LcaObject
    {
        internal LcaConnectDescTemplate(string name) : base(name)
        {
            Description = "";
        }

        public string Description { get; set; }

        public int AliasOptions { get; set; }

        public int BroadcastOptions { get; set; }

        public int ServiceType { get; set; }

        public int PropertyOptions { get; set; }
    }

    /// <summary>
    /// The system's connections: every hub variable that has at least one target.
    /// </summary>
    public class LcaConnections
    {
        internal LcaConnections()
        {
            NetworkVariables = new LcaNetworkVariables();
        }

        public LcaNetworkVariables NetworkVariables { get; private set; }
    }
}
