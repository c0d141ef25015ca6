/*
 * Parses one received radio packet, given as a line of space-separated decimal numbers, and
 * exposes its header fields, sender ID, payload, signal strength and matched equipment profile for
 * WPF binding. The constructor turns every number after the first into two parallel hex lists.
 * Many properties re-derive their value from fixed positions in those lists on each access, using
 * PacketType and the first data byte to choose offsets. A caller assigns EnOceanProfiles and then
 * calls SetEEPinfo. That call fills DataHexString and then, for teach packets, decodes function
 * and type numbers through DataBytes to pick an EnOceanProfile. Changes to EEP, IsNewTeach and
 * IsLastUpdate raise both PropertyChanged and the plain Updated event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Windows;
using System.Globalization;

namespace WpfLnsControlLibrary.EnOcean
{
    public class EnOceanPacket : INotifyPropertyChanged
    {
        public string _rawValue;
        /// <summary>
        /// Holds each input token after the first as unpadded uppercase hex. Index 0 is token 1
        /// (the 85 check), indices 1 to 5 are the header bytes, and index 6 is the first byte after
        /// them. The header and length properties parse these strings back to integers.
        /// </summary>
        List<string> hexBytes = null;
        /// <summary>
        /// Holds the same tokens as two-digit hex, so 5 becomes 05 rather than 5. These are joined
        /// into IDs and payload strings, where each byte must keep a fixed width.
        /// </summary>
        List<string> formattedHexBytes = null;
        /// <summary>
        /// Must be assigned before SetEEPinfo. Otherwise the profile lookup is skipped, and
        /// EEPfuntion and EEPtype become Unknown.
        /// </summary>
        public List<EnOceanProfile> EnOceanProfiles = null;
        /// <summary>
        /// True only when the first token is exactly "1". It gates the profile lookup in SetEEPinfo
        /// but is not what the IsTeach property reports.
        /// </summary>
        bool _IsTeach;
        public string _DataHexString;
        public string _TeachDataString;
        /// <summary>
        /// Set only by a successful type match in SetEEPinfo and never cleared there. IsTeach and
        /// EEP both read it.
        /// </summary>
        public EnOceanProfile EEPProfile = null;
        bool _IsNewTeach;
        bool _IsLastUpdate;

        public event PropertyChangedEventHandler PropertyChanged;
        public event EventHandler Updated;

        /// <summary>
        /// Raises PropertyChanged for the named property and then Updated with null event
        /// arguments. Updated listeners therefore fire for every change this class reports,
        /// whatever its name.
        /// </summary>
        protected void OnPropertyChange(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));

            if (Updated != null)
                Updated(this, null);
        }

        string _EEPfuntion = "";
        string _EEPtype = "";

        /// <summary>
        /// Expects the teach flag as token 0 and the remaining tokens as decimal byte values, with
        /// token 1 equal to 85 (0x55). Any failure is rethrown as NullReferenceException by the
        /// catch, including a null string, fewer than two tokens, a non-numeric token or a failed
        /// 85 check.
        /// </summary>
        public EnOceanPacket(string rawValue)
        {
            try
            {
                _rawValue = rawValue;
                hexBytes = new List<string>();
                formattedHexBytes = new List<string>();

                if (_rawValue.Split(' ')[1] != "85")
                {
                    throw new System.NullReferenceException();
                }

                _IsTeach = _rawValue.Split(' ')[0] == "1";

                for (int d = 1; d < _rawValue.Split(' ').Length; ++d)
                {
                    // The same decimal token feeds both lists, so "10" becomes "A" in hexBytes and
                    // "0A" in formattedHexBytes.
                    hexBytes.Add(Convert.ToInt32(_rawValue.Split(' ')[d]).ToString("X"));
                    formattedHexBytes.Add(Convert.ToInt32(_rawValue.Split(' ')[d]).ToString("X2"));
                }
            }
            catch
            {
                throw new System.NullReferenceException();
            }        
        }
        /// <summary>
        /// Reports whether SetEEPinfo matched a profile, not the teach flag from token 0.
        /// </summary>
        public string IsTeach
        {
            get
            {
                if (this.EEPProfile == null)
                {
                    return "No";
                }
                else
                {
                    return "Yes";
                }
            }
        }
        /// <summary>
        /// Adds the two length bytes at indices 1 and 2, so 00 and 0A give 10. DeviceID, SetEEPinfo
        /// and RSSI all use this value to locate positions in the byte lists.
        /// </summary>
        public int DataLength 
        {
            get {
                return (int.Parse(hexBytes[1], System.Globalization.NumberStyles.HexNumber) + int.Parse(hexBytes[2], System.Globalization.NumberStyles.HexNumber));
            }
        }
        public int OptionalDataLength 
        {
            get {
                return int.Parse(hexBytes[3], System.Globalization.NumberStyles.HexNumber);
            }
        }
        /// <summary>
        /// Only 0x0A and 0x01 at index 4 are recognised. Any other value gives UNKOWN, which
        /// TelegramType decodes along the ERP1 path while SetEEPinfo indexes it like ERP2.
        /// </summary>
        public EnOceanPacketType PacketType 
        {
            get {
                if (int.Parse(hexBytes[4], System.Globalization.NumberStyles.HexNumber) == 0x0A)
                {
                    return EnOceanPacketType.ERP2;
                }
                else if (int.Parse(hexBytes[4], System.Globalization.NumberStyles.HexNumber) == 0x01)
                {
                    return EnOceanPacketType.ERP1;
                }

                return EnOceanPacketType.UNKOWN;
            }
        }
        public string HeaderCRC 
        {
            get {
                // The CRC is unpadded, so a value of 5 shows as 0x5.
                return "0x" + hexBytes[5];
            }
        }
        public string DeviceID
        {
            get
            {
                //Deafult ERP2
                int deviceIDindex = 7;
                // ERP1 ids follow the payload, so they start at index 8 when DataLength is 7, 11
                // when it is 10, and 14 when it is 13.
                if (PacketType == EnOceanPacketType.ERP1)
                {
                    deviceIDindex = DataLength + 1;
                }
                else if (PacketType == EnOceanPacketType.ERP2)
                {
                    // The top three bits of the first data byte select the ID layout. Only 0x60
                    // moves the start to index 9; every other ERP2 value keeps index 7. For
                    // example, 0x62 masks to 0x60 and reads indices 9 to 12. Four bytes are always
                    // joined, even when IDLength reports 3 or 6.
                    int idLenbits = Convert.ToInt32(hexBytes[6], 16) & 0xE0;
                    if (idLenbits == 0x00)
                    {
                    }
                    else if (idLenbits == 0x20)
                    { 
                    }
                    else if (idLenbits == 0x40)
                    {
                    }
                    else if (idLenbits == 0x60)
                    { 
                        deviceIDindex = 9; 
                    }
                }
                return formattedHexBytes[deviceIDindex] + formattedHexBytes[deviceIDindex + 1] + formattedHexBytes[deviceIDindex + 2] + formattedHexBytes[deviceIDindex + 3];
            }
        }        
        /// <summary>
        /// ERP2 packs the telegram kind into the low four bits of the first data byte, so 0x62
        /// decodes as FOUR_BS. ERP1 instead compares the whole byte against each type's Value.
        /// Codes not listed give UNKOWN.
        /// </summary>
        public EnOceanTelegramType TelegramType 
        {
            get
            {              
                if (PacketType == EnOceanPacketType.ERP2)
                {
                    if ((int.Parse(hexBytes[6], System.Globalization.NumberStyles.HexNumber) & 0x0F) == 0x00)
                    {
                        return EnOceanTelegramType.RPS;
                    }
                    else if ((int.Parse(hexBytes[6], System.Globalization.NumberStyles.HexNumber) & 0x0F) == 0x01)
                    {
                        return EnOceanTelegramType.ONE_BS;
                    }
                    else if ((int.Parse(hexBytes[6], System.Globalization.NumberStyles.HexNumber) & 0x0F) == 0x02)
                    {
                        return EnOceanTelegramType.FOUR_BS;
                    }
                    else if ((int.Parse(hexBytes[6], System.Globalization.NumberStyles.HexNumber) & 0x0F) == 0x04)
                    {
                        return EnOceanTelegramType.VLD;
                    }
                    else if ((int.Parse(hexBytes[6], System.Globalization.NumberStyles.HexNumber) & 0x0F) == 0x05)
                    {
                        return EnOceanTelegramType.UNI_TEACH;
                    }
                }
                else
                {
                    if (int.Parse(hexBytes[6], System.Globalization.NumberStyles.HexNumber) == (int)EnOceanTelegramType.RPS.Value)
                    {
                        return EnOceanTelegramType.RPS;
                    }
                    else if (int.Parse(hexBytes[6], System.Globalization.NumberStyles.HexNumber) == (int)EnOceanTelegramType.ONE_BS.Value)
                    {
                        return EnOceanTelegramType.ONE_BS;
                    }
                    else if (int.Parse(hexBytes[6], System.Globalization.NumberStyles.HexNumber) == (int)EnOceanTelegramType.FOUR_BS.Value)
                    {
                        return EnOceanTelegramType.FOUR_BS;
                    }
                    else if (int.Parse(hexBytes[6], System.Globalization.NumberStyles.HexNumber) == (int)EnOceanTelegramType.VLD.Value)
                    {
                        return EnOceanTelegramType.VLD;
                    }
                    else if (int.Parse(hexBytes[6], System.Globalization.NumberStyles.HexNumber) == (int)EnOceanTelegramType.UNI_TEACH.Value)
                    {
                        return EnOceanTelegramType.UNI_TEACH;
                    }
                }
                
                return EnOceanTelegramType.UNKOWN;
            }
        }
        public string DataHexString
        {
            get
            {
                return _DataHexString;
            }
            set {
                _DataHexString = value;
            }
        }
        public string TeachDataString
        {
            get
            {
                return _TeachDataString;
            }
            set
            {
                _TeachDataString = value;
            }
        }
        /// <summary>
        /// Gives the sender ID length in bytes from the top three bits of the ERP2 header byte.
        /// 0x00 gives 3, 0x20 and 0x40 give 4, and 0x60 gives 6. Values from 0x80 upward fall
        /// through to 4, as do ERP1 and unknown packets. SetEEPinfo uses this to find where ERP2
        /// payloads start.
        /// </summary>
        public int IDLength 
        {
            get {
                if (PacketType == EnOceanPacketType.ERP2)
                {
                    int idLenbits = Convert.ToInt32(hexBytes[6], 16) & 0xE0;
                    if (idLenbits == 0x00)
                    {
                        return 3;                        
                    }
                    else if (idLenbits == 0x20)
                    {
                        return 4; 
                    }
                    else if (idLenbits == 0x40)
                    {
                        return 4;
                    }
                    else if (idLenbits == 0x60)
                    {
                        return 6;
                    }                   
                }
               
                return 4;
            }
        }
        /// <summary>
        /// Re-parses DataHexString on every access, so it throws until SetEEPinfo or the setter has
        /// stored a space-separated hex string. Each token must fit in one byte.
        /// </summary>
        public List<byte> DataBytes
        {
            get
            {                
                List<byte> result = new List<byte>();

                foreach (var item in DataHexString.Split(' ').ToList())
                {
                    result.Add(Convert.ToByte(item, 16));
                }

                return result;
            }
        }
        public string EEPfuntion 
        {
            get
            {
                return _EEPfuntion;
            }
            set
            {
                _EEPfuntion = value;
            }
        }       
        public string EEPtype
        {
            get
            {
                return _EEPtype;
            }
            set
            {
                _EEPtype = value;
            }
        }        
        /// <summary>
        /// Call this after EnOceanProfiles is assigned. The first half stores the payload in
        /// DataHexString, and the second half reads it back through DataBytes, so the two halves
        /// cannot be reordered. A telegram type matched by no branch leaves DataHexString as it
        /// was.
        /// </summary>
        public void SetEEPinfo()
        {
            //Set Data
            if (TelegramType == EnOceanTelegramType.RPS || TelegramType == EnOceanTelegramType.ONE_BS)
            {
                if (PacketType == EnOceanPacketType.ERP1)
                { 
                    // RPS and 1BS carry a single payload byte. It sits at index 7 for ERP1, and at
                    // index 11 for ERP2, right after a four-byte ID starting at 7.
                    _DataHexString = formattedHexBytes[7];
                }
                else
                {
                    _DataHexString = formattedHexBytes[11];
                }
            }
            else
            {                
                if (PacketType == EnOceanPacketType.ERP1)
                {
                    if (TelegramType == EnOceanTelegramType.FOUR_BS)
                    {
                        _DataHexString = formattedHexBytes[7] + " " + formattedHexBytes[8] + " " + formattedHexBytes[9] + " " + formattedHexBytes[10];
                    }
                    else if (TelegramType == EnOceanTelegramType.VLD || TelegramType == EnOceanTelegramType.UNI_TEACH)
                    {
                        // The ERP1 VLD and teach-in payload is DataLength minus 6 bytes starting at
                        // index 7; DataLength 10 gives bytes 7..10. A DataLength below 6 makes the
                        // array size negative and throws.
                        int vldDataLen = DataLength - 6;
                        string[] dataArray = new string[vldDataLen];                        
                        Array.Copy(formattedHexBytes.ToArray(), 7, dataArray, 0, vldDataLen);
                        _DataHexString = string.Join(" ", dataArray);
                    }             
                }
                else
                {
                    //ERP2
                    if (TelegramType == EnOceanTelegramType.FOUR_BS)
                    {
                        // With a four-byte ID the payload runs from index 11 to 14; with a
                        // six-byte ID it runs from 13 to 16.
                        int startIndex = 7 + IDLength;
                        _DataHexString = formattedHexBytes[startIndex] + " " + formattedHexBytes[startIndex + 1] + " " + formattedHexBytes[startIndex + 2] + " " + formattedHexBytes[startIndex + 3];
                    }
                    else if (TelegramType == EnOceanTelegramType.VLD || TelegramType == EnOceanTelegramType.UNI_TEACH)
                    {
                        // DataLength 9 with IDLength 4 gives 3 bytes, at indices 11 to 13. A
                        // DataLength below 2 plus IDLength makes the array size negative and
                        // throws.
                        int vldDataLen =  DataLength - (2 + IDLength);
                        string[] dataArray = new string[vldDataLen];
                        Array.Copy(formattedHexBytes.ToArray(), 7 + IDLength, dataArray, 0, vldDataLen);
                        _DataHexString = string.Join(" ", dataArray);

                   
                    }                   
                }
            }

            //Set EEP Info
            if (_IsTeach && this.EnOceanProfiles != null)
            {
                // Universal teach-in takes its function and type from the end of the payload. The
                // second-to-last byte is matched against the FunctionNumber of VLD profiles, and
                // the first match wins. The third-to-last byte is then matched against TypeNumber
                // within that function. A payload shorter than three bytes throws here.
                if (TelegramType == EnOceanTelegramType.UNI_TEACH)
                {
                    int vldDataLen = DataLength - (2 + IDLength);
                    string[] dataArray = new string[vldDataLen];
                    // ERP1 IDLength is 4, so its payload is DataLength minus 6 bytes from index 7.
                    Array.Copy(formattedHexBytes.ToArray(), PacketType == EnOceanPacketType.ERP1 ? 7 : 7 + IDLength, dataArray, 0, vldDataLen);
                    _TeachDataString = string.Join(" ", dataArray);

                    foreach (EnOceanProfile item in this.EnOceanProfiles.Where(s => s.TelegramType == EnOceanTelegramType.VLD).ToList())
                    {
                      
                        if (this.DataBytes[this.DataBytes.Count - 2] == item.FunctionNumber)
                        {
                           
                            _EEPfuntion = item.FunctionName;
                            break;
                        }
                    }

                    // Every matching profile overwrites the result and raises EEP again, so with
                    // duplicate entries the last one wins. If no function matched, EEPfuntion
                    // keeps its earlier value, which is "" on a fresh packet.
                    foreach (EnOceanProfile item in this.EnOceanProfiles.Where(s => s.TelegramType == EnOceanTelegramType.VLD && s.FunctionName == this.EEPfuntion).ToList())
                    {
                        if (this.DataBytes[this.DataBytes.Count - 3] == item.TypeNumber)
                        {
                            _EEPtype = item.TypeName;
                            this.EEPProfile = item;
                            OnPropertyChange("EEP");
                        }
                    }
                }
                else
                {
                    // The function number is bits 7 to 2 of the first payload byte shifted down
                    // two places, which equals the byte divided by 4. For 0x0A, bit 3 is set and
                    // lands on bit 1, giving 2.
                    int functionNumberbit = 0x00;

                    for (int i = 7; i > 1; i--)
                    {
                        
                        if ((this.DataBytes[0] & (0x01 << i)) != 0x00)
                        {
                            byte functionbit = (byte)(0x01 << (i - 2));
                            functionNumberbit |= functionbit;
                        }
                    }

                    // There is no break here, so the last profile with that number wins.
                    foreach (EnOceanProfile item in this.EnOceanProfiles.Where(s => s.TelegramType == this.TelegramType).ToList())
                    {
                        if (functionNumberbit == item.FunctionNumber)
                        {
                            _EEPfuntion = item.FunctionName;
                        }
                    }

                    // Stays 0 for RPS, since only 4BS and 1BS assign it below.
                    int typeNumberbit = 0x00;
                  
                    if (TelegramType == EnOceanTelegramType.FOUR_BS)
                    {
                        // The 4BS type has seven bits. Bits 1 to 0 of byte 0 become bits 6 to 5,
                        // and bits 7 to 3 of byte 1 become bits 4 to 0. Bytes 0A 28 give 0x40 plus
                        // 0x05, which is 0x45.
                        for (int i = 1; i > -1; i--)
                        {
                            if ((this.DataBytes[0] & (0x01 << i)) != 0x00)
                            {
                                byte typebit = (byte)(0x01 << (i + 5));
                                typeNumberbit |= typebit;
                            }
                        }

                        for (int i = 7; i > 2; i--)
                        {
                            if ((this.DataBytes[1] & (0x01 << i)) != 0x00)
                            {
                                byte typebit = (byte)(0x01 << (i - 3));
                                typeNumberbit |= typebit;
                            }
                        }
                    }
                    else if (TelegramType == EnOceanTelegramType.ONE_BS)
                    {
                        //1BS
                        typeNumberbit = 0x01;
                    }



                    // EEP is raised before EEPtype is stored, so a handler reading EEPtype during
                    // that event still sees the earlier value.
                    foreach (EnOceanProfile item in this.EnOceanProfiles.Where(s => s.TelegramType == this.TelegramType && s.FunctionName == this.EEPfuntion).ToList())
                    {

                        if (typeNumberbit == item.TypeNumber)
                        {
                            this.EEPProfile = item;
                            OnPropertyChange("EEP");
                            _EEPtype = item.TypeName;
                        }
                    }

                    // Teach data follows the payload positions used above, except that ERP2 4BS
                    // reads fixed indices 11 to 14. Those match the payload only when IDLength is
                    // 4.
                    if (TelegramType == EnOceanTelegramType.RPS || TelegramType == EnOceanTelegramType.ONE_BS)
                    {
                        if (PacketType == EnOceanPacketType.ERP1)
                        {
                            _TeachDataString = formattedHexBytes[7];
                        }
                        else
                        {
                            _TeachDataString = formattedHexBytes[11];
                        }
                    }
                    else
                    {
                        if (PacketType == EnOceanPacketType.ERP1)
                        {                            
                            _TeachDataString = formattedHexBytes[7] + " " + formattedHexBytes[8] + " " + formattedHexBytes[9] + " " + formattedHexBytes[10];
                        }
                        else
                        {
                            //ERP2
                            _TeachDataString = formattedHexBytes[11] + " " + formattedHexBytes[12] + " " + formattedHexBytes[13] + " " + formattedHexBytes[14];
                        }
                    }
                }
            }
            else
            {
                // Reached for non-teach packets or when no profiles were given. EEPProfile is not
                // cleared here, so EEP and IsTeach keep any earlier match.
                _EEPfuntion = "Unknown";
                _EEPtype = "Unknown";
            }
        }
        public string EEP
        {
            get {
                if (this.EEPProfile != null)
                {
                    return this.EEPProfile.EEP;
                }
                else
                {
                    return "Unknown";
                }
            }
        }
        /// <summary>
        /// Every assignment raises PropertyChanged and Updated, even when the value is unchanged.
        /// </summary>
        public bool IsNewTeach
        {
            get
            {
                return _IsNewTeach;
            }
            set
            {
                _IsNewTeach = value;
                OnPropertyChange("IsNewTeach");
            }
        }
        /// <summary>
        /// Follows the same notification rule as IsNewTeach.
        /// </summary>
        public bool IsLastUpdate
        {
            get
            {
                return _IsLastUpdate;
            }
            set
            {
                _IsLastUpdate = value;
                OnPropertyChange("IsLastUpdate");
            }
        }
        /// <summary>
        /// Chooses the signal byte's position from the packet and telegram type, reads it, and
        /// reports it negated in dBm, so 0x3C becomes -60dBm. Any failure, such as an index past
        /// the end of the list, returns Unkown instead of throwing.
        /// </summary>
        public string RSSI 
        {
            get {
                try
                {
                    //Default ERP2
                    int rssiIndex = 7;

                    if (PacketType == EnOceanPacketType.ERP2)
                    {
                        if (TelegramType == EnOceanTelegramType.FOUR_BS)
                        {
                            rssiIndex = 17;
                        }
                        else if (TelegramType == EnOceanTelegramType.VLD || TelegramType == EnOceanTelegramType.UNI_TEACH)
                        {
                            // DataLength 9 reads index 16.
                            rssiIndex = 6 + DataLength + 1;
                        }
                        else
                        {
                            rssiIndex = 14;
                        }
                    }
                    else if (PacketType == EnOceanPacketType.ERP1)
                    {
                        if (TelegramType == EnOceanTelegramType.FOUR_BS)
                        {
                            rssiIndex = 21;
                        }
                        else if (TelegramType == EnOceanTelegramType.VLD || TelegramType == EnOceanTelegramType.UNI_TEACH)
                        {
                            // DataLength 10 reads index 21, the same position as ERP1 4BS.
                            rssiIndex = 6 + DataLength + 5;
                        }
                        else
                        {
                            rssiIndex = 18;
                        }
                    }

                    // The index variable is reused here to hold the raw signal value.
                    rssiIndex = int.Parse(hexBytes[rssiIndex], System.Globalization.NumberStyles.HexNumber);
                    int rssi = -1 * rssiIndex;
                    return rssi.ToString() + "dBm";
                }
                catch { }                

                return "Unkown";
            }
        }
    }

    /// <summary>
    /// Radio protocol of a packet, from its packet type byte.
    /// </summary>
    public enum EnOceanPacketType
    {
        /// <summary>
        /// Returned when byte 4 is neither 0x01 nor 0x0A.
        /// </summary>
        UNKOWN,
        ERP1,
        ERP2
    }
}
