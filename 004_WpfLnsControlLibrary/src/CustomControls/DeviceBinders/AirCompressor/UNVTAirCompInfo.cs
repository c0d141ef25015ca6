namespace WELVOBEX
{
    /// <summary>
    /// A compressor's nvoCompInfo value as read from the network; the binders show it as the
    /// compressor's status text.
    /// </summary>
    public class UNVTAirCompInfo
    {
        string _rawValue = string.Empty;

        public UNVTAirCompInfo(string raw)
        {
            _rawValue = raw;
        }

        public override string ToString()
        {
            return _rawValue;
        }
    }
}
