// Stand-in for the LNS object server's COM interop (Echelon.LNS.Interop): network variables,
// their connections, configuration properties, type specs and data points, held in memory.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Echelon.LNS.Interop
{
    public interface ILcaNetworkVariable
    {
        string _Name { get; set; }
        string ProgrammaticName { get; }
        int Index { get; }
        int Direction { get; }
        int Length { get; }
        LcaTypeSpec TypeSpec { get; set; }
        string DsFormatType { get; set; }
        LcaConfigProperties ConfigProperties { get; }
        void DsSaveOptions();
        LcaDataPoint GetDataPoint(int index);
    }

    public interface ILcaConfigProperty
    {
        string _Name { get; set; }
        int Dimension { get; }
        string Value { get; set; }
        string GetElement(int index);
    }

    /// <summary>
    /// Besides the collection's own lookups, this implements the local ILcaNetworkVariables view
    /// that the library casts the collection to.
    /// </summary>
    public class LcaNetworkVariables : LcaCollection<LcaNetworkVariable>, ILcaNetworkVariables
    {
        /// <summary>
        /// Finds the variable by its index on the device, not by its position here.
        /// </summary>
        public LcaNetworkVariable ItemByIndex(int index)
        {
            LcaNetworkVariable found = items.Find(v => v.Index == index);
            if (found == null) throw new LcaException("No network variable with index " + index);
            return found;
        }

        public LcaNetworkVariable ItemByProgrammaticName(string programmaticName)
        {
            LcaNetworkVariable found = items.Find(v => v.ProgrammaticName == programmaticName);
            if (found == null) throw new LcaException("No network variable '" + programmaticName + "'");
            return found;
        }

        object ILcaNetworkVariables.ItemByIndex(short Index) { return ItemByIndex(Index); }

        object ILcaNetworkVariables.this[object Index] { get { return Item(Index); } }

        object ILcaNetworkVariables.ItemByProgrammaticName(string szProgrammaticName) { return ItemByProgrammaticName(szProgrammaticName); }
    }

    public class LcaNetworkVariable : LcaObject, ILcaNetworkVariable
    {
        private readonly LcaInterface owner;
        private readonly List<LcaNetworkVariable> pendingTargets = new List<LcaNetworkVariable>();

        internal LcaNetworkVariable(LcaInterface owner, string name, string programmaticName, int index, int direction, int lonMarkObjectNumber) : base(name)
        {
            this.owner = owner;
            ProgrammaticName = programmaticName;
            Index = index;
            Direction = direction;
            LonMarkObjectNumber = lonMarkObjectNumber;
            TypeSpec = new LcaTypeSpec();
            ConfigProperties = new LcaConfigProperties();
            NVHubs = new LcaNetworkVariables();
            NVTargets = new LcaNetworkVariables();
            DsFormatType = "";
            Value = "";
        }

        public string ProgrammaticName { get; private set; }
        public int Index { get; private set; }
        public int Direction { get; private set; }
        public int LonMarkObjectNumber { get; private set; }
        public int Length { get { return TypeSpec.Length; } }
        public LcaTypeSpec TypeSpec { get; set; }
        public short SnvtId { get; set; }
        public short ChangeableTypeSupport { get; internal set; }
        public string DsFormatType { get; set; }
        public string Value { get; set; }
        public LcaConfigProperties ConfigProperties { get; private set; }
        public LcaConnectDescTemplate ConnectDescTemplate { get; set; }
        public LcaNetworkVariables NVHubs { get; private set; }
        public LcaNetworkVariables NVTargets { get; private set; }

        public LcaAppDevice AppDevice { get { return owner.AppDevice; } }

        public string AppDeviceName { get { return owner.AppDevice == null ? "" : owner.AppDevice._Name; } }

        /// <summary>
        /// The display format lives on the variable itself, so there is nothing further to store.
        /// </summary>
        public void DsSaveOptions() { }

        public LcaDataPoint GetDataPoint(int index)
        {
            return new LcaDataPoint(() => Value, v => Value = v, TypeSpec.TypeName);
        }

        /// <summary>
        /// Targets added here are joined to this hub by the next Connect, or parted from it by the
        /// next Disconnect.
        /// </summary>
        public void AddTarget(LcaNetworkVariable target)
        {
            pendingTargets.Add(target);
        }

        public void Connect()
        {
            foreach (LcaNetworkVariable target in pendingTargets)
            {
                if (!NVTargets.items.Contains(target)) NVTargets.items.Add(target);
                if (!target.NVHubs.items.Contains(this)) target.NVHubs.items.Add(this);
            }
            pendingTargets.Clear();
            LcaSystem system = SystemOf(this);
            if (system != null && NVTargets.Count > 0 && !system.Connections.NetworkVariables.items.Contains(this))
                system.Connections.NetworkVariables.items.Add(this);
        }

        public void Disconnect()
        {
            foreach (LcaNetworkVariable target in pendingTargets)
            {
                NVTargets.items.Remove(target);
                target.NVHubs.items.Remove(this);
            }
            pendingTargets.Clear();
            LcaSystem system = SystemOf(this);
            if (system != null && NVTargets.Count == 0) system.Connections.NetworkVariables.items.Remove(this);
        }

        private static LcaSystem SystemOf(LcaNetworkVariable nv)
        {
            LcaAppDevice device = nv.AppDevice;
            if (device == null) return null;
            foreach (LcaSubsystem s in device.subsystems.items)
                if (s.System != null) return s.System;
            return null;
        }

        internal LcaNetworkVariable CopyFor(LcaInterface copyOwner)
        {
            var copy = new LcaNetworkVariable(copyOwner, _Name, ProgrammaticName, Index, Direction, LonMarkObjectNumber)
            {
                SnvtId = SnvtId,
                ChangeableTypeSupport = ChangeableTypeSupport,
                DsFormatType = DsFormatType,
                Value = Value,
            };
            copy.TypeSpec.TypeName = TypeSpec.TypeName;
            copy.TypeSpec.Length = TypeSpec.Length;
            copy.TypeSpec.ProgramId = TypeSpec.ProgramId;
            copy.TypeSpec.Scope = TypeSpec.Scope;
            copy.TypeSpec.Index = TypeSpec.Index;
            copy.ConfigProperties.CopyFrom(ConfigProperties);
            return copy;
        }
    }

    public class LcaTypeSpec
    {
        internal LcaTypeSpec()
        {
            TypeName = "";
            ProgramId = "";
        }

        public string TypeName { get; set; }
        public string ProgramId { get; set; }
        public short Scope { get; set; }
        public int Index { get; set; }
        public int Length { get; set; }

        /// <summary>
        /// Type files are not loaded by the stand-in, so the name, program ID and scope set on the
        /// spec are taken as they are.
        /// </summary>
        public void Lookup() { }
    }

    public class LcaConfigProperties : LcaCollection<LcaConfigProperty>
    {
        internal LcaInterface Interface;

        /// <summary>
        /// On an interface's collection a handle finds any property of that interface, also one
        /// that sits on its LonMark objects or network variables.
        /// </summary>
        public override LcaConfigProperty ItemByHandle(int handle)
        {
            if (Interface == null) return base.ItemByHandle(handle);
            LcaConfigProperty found = items.Concat(Interface.LonMarkObjects.items.SelectMany(o => o.ConfigProperties.items))
                .Concat(Interface.NetworkVariables.items.SelectMany(v => v.ConfigProperties.items)).FirstOrDefault(cp => cp.Handle == handle);
            if (found == null) throw new LcaException("No configuration property with handle " + handle + " on the interface");
            return found;
        }

        internal LcaConfigProperty Add(string name, int dimension, string typeName)
        {
            return AddItem(new LcaConfigProperty(name, dimension, typeName));
        }

        internal void CopyFrom(LcaConfigProperties source)
        {
            foreach (LcaConfigProperty cp in source.items)
            {
                LcaConfigProperty copy = Add(cp._Name, cp.Dimension, cp.TypeName);
                copy.FormatName = cp.FormatName;
                copy.TypeIndex = cp.TypeIndex;
                copy.TypeInherits = cp.TypeInherits;
                Array.Copy(cp.elements, copy.elements, cp.elements.Length);
            }
        }
    }

    /// <summary>
    /// A scalar property (Dimension 1) is read and written through Value; an array holds Dimension
    /// elements, read by GetElement (from 1) and written through GetDataPoint (from 0).
    /// </summary>
    public class LcaConfigProperty : LcaObject, ILcaConfigProperty
    {
        internal readonly string[] elements;

        internal LcaConfigProperty(string name, int dimension, string typeName) : base(name)
        {
            Dimension = dimension;
            TypeName = typeName;
            FormatName = typeName;
            elements = new string[dimension];
            for (int i = 0; i < dimension; i++) elements[i] = "";
        }

        internal string TypeName { get; private set; }
        public int Dimension { get; private set; }
        public string FormatName { get; set; }
        public int TypeIndex { get; internal set; }
        public int TypeInherits { get; internal set; }

        public string Value
        {
            get { return elements[Scalar()]; }
            set { elements[Scalar()] = value; }
        }

        public string ValueFromDevice { get { return Value; } }

        public string GetElement(int index)
        {
            if (index < 1 || index > Dimension) throw new LcaException("Element " + index + " is outside 1.." + Dimension);
            return elements[index - 1];
        }

        public LcaDataPoint GetDataPoint(int element, int options)
        {
            if (element < 0 || element >= Dimension) throw new LcaException("Element " + element + " is outside 0.." + (Dimension - 1));
            return new LcaDataPoint(() => elements[element], v => elements[element] = v, TypeName);
        }

        private int Scalar()
        {
            if (Dimension != 1) throw new LcaException("Property '" + _Name + "' is an array of " + Dimension + "; its elements are read one by one");
            return 0;
        }
    }

    /// <summary>
    /// A formatted view of one variable or property element; writing FormattedValue writes the
    /// value it stands for.
    /// </summary>
    public class LcaDataPoint
    {
        private readonly Func<string> read;
        private readonly Action<string> write;

        internal LcaDataPoint(Func<string> read, Action<string> write, string typeName)
        {
            this.read = read;
            this.write = write;
            TypeName = typeName;
            FormatSpec = new LcaFormatSpec { FormatName = typeName };
        }

        public string TypeName { get; private set; }
        public int SourceOptions { get; set; }
        public bool AutoRead { get; set; }
        public bool AutoWrite { get; set; }
        public LcaFormatSpec FormatSpec { get; set; }

        public string FormattedValue
        {
            get { return read(); }
            set { write(value); }
        }
    }

    public class LcaFormatSpec
    {
        internal LcaFormatSpec() { }

        public string FormatName { get; set; }
        public int FormatType { get; set; }
    }
}
