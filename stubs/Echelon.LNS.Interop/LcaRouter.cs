// Stand-in for the LNS object server's COM interop (Echelon.LNS.Interop): routers between two
// channels, kept in a subsystem's router collection.
namespace Echelon.LNS.Interop
{
    public class LcaRouters : LcaCollection<LcaRouter>
    {
        public LcaRouter AddEx(string name, LcaChannel nearChannel, LcaChannel farChannel, short routerType, int options)
        {
            return AddItem(new LcaRouter(name, nearChannel, farChannel));
        }

        public void RemoveEx(object index, int options)
        {
            RemoveItem(index);
        }
    }

    public class LcaRouter : LcaObject
    {
        internal LcaRouter(string name, LcaChannel nearChannel, LcaChannel farChannel) : base(name)
        {
            NearSide = new LcaRouterSide(nearChannel);
            FarSide = new LcaRouterSide(farChannel);
            Description = "";
            Location = "";
        }

        public LcaRouterSide NearSide { get; private set; }
        public LcaRouterSide FarSide { get; private set; }
        public string Description { get; set; }
        public string Location { get; set; }
        public bool HasBeenCommissioned { get; private set; }
        public int CommissionStatus { get; private set; }
        public int State { get; set; }

        public void CommissionEx(int options) { HasBeenCommissioned = true; }

        public void DeCommission() { HasBeenCommissioned = false; }

        // Acts on the physical router, which the stand-in does not have.
        public void Reset() { }
    }

    public class LcaRouterSide
    {
        internal LcaRouterSide(LcaChannel channel)
        {
            Channel = channel;
            DetailInfo = new LcaDetailInfo();
            NeuronId = "";
            PendingNeuronId = "";
        }

        public LcaChannel Channel { get; private set; }
        public LcaDetailInfo DetailInfo { get; private set; }
        public string NeuronId { get; set; }
        public string PendingNeuronId { get; set; }
        public int State { get; set; }
        public int SubnetId { get; set; }
        public int NodeId { get; set; }
    }
}
