using System;

namespace WELVOBEX
{
    /// <summary>
    /// A compressor's CAGI data sheet values (UCPTcagiData) as space-separated tokens; ToString
    /// joins them again for writing back.
    /// </summary>
    public class UCPTcagiData
    {
        public string[] cagiData;

        public UCPTcagiData(string ucptCagiData)
        {
            cagiData = ucptCagiData.Split(new char[] { ' ' });
        }

        public override string ToString()
        {
            return String.Join(" ", cagiData);
        }
    }
}
