// Stand-in for the LNS object server's COM interop (Echelon.LNS.Interop): object server, networks,
// systems, subsystems, channels and templates, all kept in memory.
using System;

namespace Echelon.LNS.Interop
{
    public class LcaObjectServer
    {
        public LcaObjectServer()
        {
            Networks = new LcaNetworks();
            NetworkInterfaces = new LcaNetworkInterfaces();
        }

        public LcaNetworks Networks { get; private set; }

        public LcaNetworkInterfaces NetworkInterfaces { get; private set; }

        public bool IsOpen { get; private set; }

        public void Open() { IsOpen = true; }

        public void Close() { IsOpen = false; }
    }

    public class LcaNetworks : LcaCollection<LcaNetwork>
    {
        public LcaNetwork Add(string name, string databasePath, bool createDatabase)
        {
            return AddItem(new LcaNetwork(name, databasePath));
        }

        public void Remove(object index) { RemoveItem(index); }
    }

    public class LcaNetwork : LcaObject
    {
        internal LcaNetwork(string name, string databasePath) : base(name)
        {
            NetworkDatabasePath = databasePath;
            Channels = new LcaChannels();
            Systems = new LcaSystems();
            Systems.AddItem(new LcaSystem(name, this));
        }

        public string NetworkDatabasePath { get; private set; }

        public LcaChannels Channels { get; private set; }

        public LcaSystems Systems { get; private set; }

        public bool IsOpen { get; private set; }

        public void Open() { IsOpen = true; }

        public void Close() { IsOpen = false; }
    }

    public class LcaSystems : LcaCollection<LcaSystem> { }

    public class LcaSystem : LcaObject
    {
        private bool inTransaction;

        internal LcaSystem(string name, LcaNetwork network) : base(name)
        {
            Network = network;
            Subsystems = new LcaSubsystems(this);
            // Every system lists all its devices under "ALL"; devices found on the wire but not yet
            // placed go under "Discovered".
            AllSubsystem = Subsystems.Add("ALL");
            Subsystems.Add("Discovered");
            TemplateLibrary = new LcaTemplateLibrary();
            Connections = new LcaConnections();
            CreditInfo = new LcaCreditInfo();
            NetworkServiceDevice = new LcaNetworkServiceDevice();
            Subnets = new LcaSubnets();
            Subnets.AddItem(new LcaSubnet("Subnet 1"));
            DomainId = "";
        }

        internal LcaNetwork Network { get; private set; }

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

        public void CancelTransaction()
        {
            inTransaction = false;
        }
    }

    public class LcaSubsystems : LcaCollection<LcaSubsystem>
    {
        private readonly LcaSystem system;

        internal LcaSubsystems(LcaSystem system) { this.system = system; }

        public LcaSubsystem Add(string name)
        {
            return AddItem(new LcaSubsystem(name, system));
        }

        public void Remove(object index) { RemoveItem(index); }
    }

    public class LcaSubsystem : LcaObject
    {
        internal LcaSubsystem(string name, LcaSystem system) : base(name)
        {
            System = system;
            AppDevices = new LcaAppDevices(this, system);
            RouterDevices = new LcaRouters();
        }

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
            return AddItem(new LcaChannel(name, channelType));
        }

        public void Remove(object index) { RemoveItem(index); }
    }

    public class LcaChannel : LcaObject
    {
        internal LcaChannel(string name, int channelType) : base(name)
        {
            ChannelType = channelType;
            AppDevices = new LcaAppDevices(null, null);
        }

        public int ChannelType { get; private set; }

        public LcaAppDevices AppDevices { get; private set; }
    }

    public class LcaCreditInfo
    {
        public short DaysRemaining { get; internal set; }

        public int DeficitCredits { get; internal set; }

        public int LicensedCredits { get; internal set; }

        public int MaxDeficitCredits { get; internal set; }

        public int UsedCredits { get; internal set; }
    }

    public class LcaNetworkServiceDevice
    {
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
        }

        internal LcaInterface Interface { get; private set; }

        public string ProgramId { get; internal set; }

        public string XifPath { get; private set; }

        public void Import(string xifPath)
        {
            XifPath = xifPath;
        }
    }

    public class LcaConnectDescTemplates : LcaCollection<LcaConnectDescTemplate>
    {
        public LcaConnectDescTemplate Add(string name)
        {
            return AddItem(new LcaConnectDescTemplate(name));
        }
    }

    public class LcaConnectDescTemplate : LcaObject
    {
        internal LcaConnectDescTemplate(string name) : base(name) { }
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
