/*
 * Wraps a space-separated register description string and reads or replaces single fields by
 * position.
 */
namespace WpfLnsControlLibrary.Modbus.ModbusPoints
{
    public class UCPTmbRegisterInfo
    {
        string _rawValue = string.Empty;

        public UCPTmbRegisterInfo(string raw) 
        {
            _rawValue = raw;
        }

        public override string ToString()
        {
            return _rawValue;
        }

        public string GetValue(int index)
        {
            return _rawValue.Split(' ')[index];
        }

        /// <summary>
        /// Rebuilds the string with single spaces and returns this for chaining: "1 2 3" with
        /// SetValue(1, "9") becomes "1 9 3". An index past the last field throws.
        /// </summary>
        public UCPTmbRegisterInfo SetValue(int index, string val)
        {
            string[] split = _rawValue.Split(' ');
            split[index] = val;
            _rawValue = string.Empty;
            foreach(string elem in split)
            { _rawValue += (elem + ' '); } 
            _rawValue = _rawValue.TrimEnd(' ');

            return this;
        }
    }
}
