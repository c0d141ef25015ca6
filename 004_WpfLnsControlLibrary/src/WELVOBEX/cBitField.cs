/*
 * Holds a 16-bit flag word in an int and sets, clears or tests single bits numbered from 1. Each
 * mutator changes the stored word and returns it cast to short, so several calls on one instance
 * build up a value. The BitFieldValue setter replaces the word without returning anything. Bit
 * numbers outside the accepted range leave the word unchanged, and GetBit returns false for them.
 */
namespace WELVOBEX
{
    internal class cBitField
    {
        #region Declarations
        /// <summary>
        /// Widened from short, so a negative input is sign-extended; the short casts on return keep
        /// only the low 16 bits.
        /// </summary>
        private int bitField;
        #endregion Declarations

        #region Constructors

        public cBitField(short bitField)
        {
            this.bitField = bitField;
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Holds no resources and does nothing.
        /// </summary>
        public void Dispose()
        {
        }

        public short BitFieldValue
        {
            set
            {
                bitField = value;
            }
        }

        /// <summary>
        /// Write a bit to the number
        /// </summary>
        /// <param name="bitNumberStartingWOne"></param>
        /// <param name="bitValue">T creates a setbit command, F creates a clear bit command.</param>
        /// <returns></returns>
        public short WriteBit(int bitNumberStartingWOne, bool bitValue)
        {
            if (bitValue)
            {
                return SetBit(bitNumberStartingWOne);
            }
            else
            {
                return ClearBit(bitNumberStartingWOne);
            }
        }

        public short ClearBit(int bitNumberStartingWOne)
        {
            // Each mask has every low-16 bit set except the target, so ANDing also drops any
            // sign-extended upper bits. For example, bit 3 uses 65531 and turns 7 into 3. Bit 17
            // passes this check but matches no case, so the word comes back unchanged.
            if ((bitNumberStartingWOne >= 1) & (bitNumberStartingWOne <= 17))
            {
                //bit definition     00000000  00000000 = 0 to 65,535 
                switch (bitNumberStartingWOne)
                {
                    case 1: //11111111 11111110              
                        bitField = bitField & 65534;
                        break;

                    case 2: //11111111 11111101
                        bitField = bitField & 65533;
                        break;

                    case 3: //11111111 11111011
                        bitField = bitField & 65531;
                        break;

                    case 4: //11111111 11110111
                        bitField = bitField & 65527;
                        break;

                    case 5: //11111111 11101111
                        bitField = bitField & 65519;
                        break;

                    case 6: //11111111 11011111
                        bitField = bitField & 65503;
                        break;

                    case 7: //11111111 10111111
                        bitField = bitField & 65471;
                        break;

                    case 8: //11111111 01111111
                        bitField = bitField & 65407;
                        break;

                    case 9: //11111110 11111111
                        bitField = bitField & 65279;
                        break;

                    case 10: //11111101 11111111
                        bitField = bitField & 65023;
                        break;

                    case 11: //11111011 11111111
                        bitField = bitField & 64511;
                        break;

                    case 12: //11110111 11111111
                        bitField = bitField & 63487;
                        break;

                    case 13: //11101111 11111111
                        bitField = bitField & 61439;
                        break;

                    case 14: //11011111 11111111b
                        bitField = bitField & 57343;
                        break;

                    case 15: //10111111 11111111b
                        bitField = bitField & 49151;
                        break;

                    case 16: //01111111 11111111b
                        bitField = bitField & 32767;
                        break;
                }
            }
            return (short)bitField;
        }

        public short SetBit(int bitNumberStartingWOne)
        {
            if ((bitNumberStartingWOne >= 1) & (bitNumberStartingWOne <= 16))
            {
                // Bit 5 ORs in 1<<4 = 16, so 3 becomes 19. Setting bit 16 adds 32768, which makes
                // the returned short negative.
                bitField = bitField | (1 << (bitNumberStartingWOne - 1));
            }
            return (short)bitField;
        }

        public bool GetBit(int bitNumberStartingWOne)
        {
            bool ret = false;
            if ((bitNumberStartingWOne >= 1) & (bitNumberStartingWOne <= 17))
            {
                // Shifts the wanted bit down to position 0 and masks it. For 6 (binary 110) and
                // bit 2, 6>>1 = 3 and 3&1 = 1, so the result is true.
                if (((bitField >> (bitNumberStartingWOne - 1)) & 1) == 1)
                {
                    ret = true;
                }
            }
            return ret;
        }

        #endregion Methods
    }
}
