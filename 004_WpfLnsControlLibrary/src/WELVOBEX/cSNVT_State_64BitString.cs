/*
 * Wraps a space-separated string of bit tokens. It reads and writes single tokens by one-based
 * position and rejoins the array into the string after each write.
 */
using System;

namespace WELVOBEX
{
    internal class cSNVT_State_64BitString
    {
        #region Declarations

        private string[] bitStringArray;
        private string bitString = "";

        #endregion Declarations

        #region Constructors

        public cSNVT_State_64BitString(string bitString)
        {
            this.bitString = bitString;
            // A null string throws here.
            this.bitStringArray = bitString.Split(' ');
        }

        #endregion Constructors

        #region Methods

        public bool GetBit(int bitNumberStartingWOne)
        {
            try
            {
                // Any token other than "1", or a position out of range, reads as false.
                return bitStringArray[bitNumberStartingWOne - 1] == "1" ? true : false;
            }
            catch
            {
                return false;
            }
        }

        public string SetBit(int bitNumberStartingWOne, bool value)
        {
            // Positions past the end return the string unchanged; position 0 or below throws.
            if (bitNumberStartingWOne <= bitStringArray.Length)
            {
                bitStringArray[bitNumberStartingWOne - 1] = (value ? "1" : "0");
                CombineArray();
            }
            return bitString;
        }

        public string CombineArray()
        {
            bitString = "";
            for (int i = 0; i < bitStringArray.Length; i++)
            {
                bitString = bitString + bitStringArray[i] + ' ';
            }
            // Removes the separator appended after the last token.
            bitString = bitString.TrimEnd(' ');
            return bitString;
        }

        #endregion Methods
    }
}
