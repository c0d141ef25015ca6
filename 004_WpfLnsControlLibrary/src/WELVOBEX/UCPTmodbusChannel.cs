using System;
using System.Globalization;

namespace WELVOBEX
{
    /// <summary>
    /// A Modbus channel's settings (UCPTmodbusChannel) in its text form: device ID, baud rate in
    /// hundreds of baud, parity (0 none, 1 odd, 2 even) and stop bits in tenths, separated by
    /// spaces.
    /// </summary>
    public class UCPTmodbusChannel
    {
        private readonly string[] fields;

        public UCPTmodbusChannel(string modbusChannel)
        {
            fields = modbusChannel.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        }

        private double Get(int index)
        {
            return Convert.ToDouble(fields[index], CultureInfo.InvariantCulture);
        }

        private void Set(int index, double value)
        {
            fields[index] = value.ToString(CultureInfo.InvariantCulture);
        }

        public double ID { get { return Get(0); } set { Set(0, value); } }
        public double BaudRate { get { return Get(1); } set { Set(1, value); } }
        public double Parity { get { return Get(2); } set { Set(2, value); } }
        public double StopBit { get { return Get(3); } set { Set(3, value); } }

        public override string ToString()
        {
            return String.Join(" ", fields);
        }
    }
}
