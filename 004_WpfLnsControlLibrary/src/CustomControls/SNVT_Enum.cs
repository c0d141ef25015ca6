/*
 * Maps a SNVT type name to a fixed table of enum tokens and display names, then translates between
 * token, display text and row index for a combobox. The constructor picks the table once, and
 * every lookup after that scans its rows in order. DisplayList holds column 1 in the same order,
 * so a combobox index equals a row index.
 */
using System.Collections.Generic;

namespace WpfLnsControlLibrary.CustomControls
{
    #region SNVT Enum class

    public class SNVT_Enum
    {

        /// <summary>
        ///  2D array that is used to correlate Fenums to Indexes in Visual combobox
        ///  Col. 0: Fenum , Col. 1 Visual Name
        /// </summary>
        private string[,] OccEnumName = new string[,]
        {
        {"OC_OCCUPIED","Occupied"}, 
        {"OC_UNOCCUPIED" ,"Unoccupied"},
        {"OC_BYPASS" ,"Occ-Override"},
        {"OC_STANDBY" ,"Standby"}
        };

        private string[,] DiscEnumName = new string[,]
        {
        {"ST_OFF","Off"}, 
        {"ST_LOW","Low"},
        {"ST_MED","Medium"},
        {"ST_HIGH","High"},
        {"ST_ON","On"}
        };

        private string[,] EmrgEnumName = new string[,]
        {
        {"EMERG_NORMAL","Normal"}, 
        {"EMERG_PRESSURIZE","Pressurize"},
        {"EMERG_DEPRESSURIZE","De-Pressurize"},
        {"EMERG_PURGE","Purge"},
        {"EMERG_SHUTDOWN","Shutdown"},
        {"EMERG_FIRE","Fire"}
        };

        /// <summary>
        /// Kept as is for any unrecognised or null type name, giving one empty row, so Length is 1
        /// and DisplayList holds one empty entry.
        /// </summary>
        private string[,] EnumName = new string[,]
        {
        {"",""}
        };

        public List<string> DisplayList = new List<string>();

        public SNVT_Enum(string type)
        {
            // Type names must match exactly, including case.
            switch (type)
            {
                case "SNVT_hvac_emerg":
                    EnumName = EmrgEnumName;
                    break;
                case "SNVT_lev_disc":
                    EnumName = DiscEnumName;
                    break;
                case "SNVT_occupancy":
                    EnumName = OccEnumName;
                    break;
                default:
                    break;
            }

            for (int i = 0; i < EnumName.GetLength(0); i++)
            {
                DisplayList.Add(EnumName[i,1]);
            }

        }

        public int Length { get { return EnumName.GetLength(0); } }

        /// <summary>
        /// Returns the row of the first token match, or 0 when none matches, so an unknown token
        /// cannot be told apart from the first row. For "SNVT_lev_disc", "ST_MED" gives 2.
        /// </summary>
        public int EnumToIndex(string e)
        {
            for (int i = 0; i < EnumName.GetLength(0); i++)
            {
                if (EnumName[i, 0] == e)
                {
                    return i;
                }
            }
            return 0;
        }

        public int DisplayToIndex(string e)
        {
            for (int i = 0; i < EnumName.GetLength(0); i++)
            {
                if (EnumName[i, 1] == e)
                {
                    return i;
                }
            }
            return 0;
        }

        /// <summary>
        /// There is no range check: an index outside 0 to Length - 1 throws
        /// IndexOutOfRangeException.
        /// </summary>
        public string IndexToEnum(int e)
        {
            return EnumName[e, 0];
        }

        /// <summary>
        /// Returns string.Empty rather than null when the token is not in the table.
        /// </summary>
        public string EnumToDisplay(string e)
        {
            for (int i = 0; i < EnumName.GetLength(0); i++)
            {
                if (EnumName[i, 0] == e)
                {
                    return EnumName[i, 1];
                }
            }
            return string.Empty;
        }

    }
    #endregion
}
