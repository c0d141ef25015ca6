/*
 * Tests for the EnOcean packet parser and the per-device packet list, driven by decimal byte
 * strings as the gateway sends them. Each test builds an EnOceanPacket from text, optionally gives
 * it a profile list, calls SetEEPinfo so the teach-in data is matched to a profile, and then
 * checks the parsed fields. The last tests feed parsed packets to an EnOceanPackList to check that
 * it keeps one row per device, drops a repeated frame and tracks the newest update.
 */
using System;
using System.Collections.Generic;
using WpfLnsControlLibrary;
using WpfLnsControlLibrary.EnOcean;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The gateway's packet text (teach flag, then the serial frame as decimal bytes) read the way
    /// the EnOcean widget reads it: parse, match against the profile list, keep one row a device.
    /// </summary>
    public class EnOceanPacketTests
    {
        // 4BS frame from sender 01020304: teach-in payload 08 28 00 00 (function 0x02, type 0x05).
        const string FourBsTeach = "1 85 0 10 7 1 0 165 8 40 0 0 1 2 3 4 0 1 255 255 255 255 75 0 0";
        // 4BS teach-in payload 09 80 00 00: function 0x02, type 0x30, whose top two bits are in the first byte.
        const string FourBsTeachHighType = "1 85 0 10 7 1 0 165 9 128 0 0 1 2 3 4 0 1 255 255 255 255 75 0 0";
        // The same sender's next 4BS data telegram.
        const string FourBsData = "0 85 0 10 7 1 0 165 0 0 120 8 1 2 3 4 0 1 255 255 255 255 75 0 0";
        // RPS frame from sender 0A0B0C0D, payload 0x30, 75 dB down.
        const string RpsData = "0 85 0 7 7 1 0 246 48 10 11 12 13 48 1 255 255 255 255 75 0 0";

        /// <summary>
        /// Each call returns a fresh list, so a test can add a profile without affecting the
        /// others; SetEEPinfo can only match one of these entries.
        /// </summary>
        static List<EnOceanProfile> Profiles()
        {
            return new List<EnOceanProfile>
            {
                new EnOceanProfile { TelegramType = EnOceanTelegramType.RPS, FunctionName = "Switch", TypeName = "Switches", FunctionHex = "0x00", TypeHex = "0x00", EEP = "F6-00-00" },
                new EnOceanProfile { TelegramType = EnOceanTelegramType.FOUR_BS, FunctionName = "Temperature Sensors", TypeName = "Range 0C to +40C", FunctionHex = "0x02", TypeHex = "0x05", EEP = "A5-02-05" },
                new EnOceanProfile { TelegramType = EnOceanTelegramType.FOUR_BS, FunctionName = "Temperature Sensors", TypeName = "Range -10C to +30C", FunctionHex = "0x02", TypeHex = "0x04", EEP = "A5-02-04" },
                new EnOceanProfile { TelegramType = EnOceanTelegramType.FOUR_BS, FunctionName = "Temperature Sensors", TypeName = "10 Bit Range -40C to +62.3C", FunctionHex = "0x02", TypeHex = "0x30", EEP = "A5-02-30" },
            };
        }

        /// <summary>
        /// 4BS teach-in type bits are split across two bytes. For 08 28, the top six bits of 0x08
        /// give function 2, and the low two bits (00) joined to the top five bits of 0x28 (00101)
        /// give type 5. For 09 80, the low bits 01 joined to 10000 give type 0x30.
        /// </summary>
        [Theory]
        [InlineData(FourBsTeach, "A5-02-05", "Range 0C to +40C")]
        [InlineData(FourBsTeachHighType, "A5-02-30", "10 Bit Range -40C to +62.3C")]
        public void TeachIn4bs_IsMatchedToItsProfile(string raw, string eep, string type)
        {
            // The profiles must be assigned before SetEEPinfo runs, because the match against them
            // happens in that call.
            var packet = new EnOceanPacket(raw) { EnOceanProfiles = Profiles() };
            packet.SetEEPinfo();

            Assert.Equal(EnOceanPacketType.ERP1, packet.PacketType);
            Assert.Same(EnOceanTelegramType.FOUR_BS, packet.TelegramType);
            Assert.Equal("01020304", packet.DeviceID);
            Assert.Equal(eep, packet.EEP);
            // IsTeach and the other text fields are display strings such as "Yes" and "No" rather
            // than bools.
            Assert.Equal("Yes", packet.IsTeach);
            Assert.Equal("Temperature Sensors", packet.EEPfuntion);
            Assert.Equal(type, packet.EEPtype);
        }

        [Fact]
        public void DataTelegram_IsNotTaughtIn()
        {
            // This is the same sender as FourBsTeach, but the frame has no teach flag, so even
            // with profiles present no EEP is found.
            var packet = new EnOceanPacket(FourBsData) { EnOceanProfiles = Profiles() };
            packet.SetEEPinfo();

            // The four payload bytes 0 0 120 8 are shown in hex, so 120 becomes 78.
            Assert.Equal("00 00 78 08", packet.DataHexString);
            Assert.Equal("Unknown", packet.EEP);
            Assert.Equal("No", packet.IsTeach);
            Assert.Equal("Unknown", packet.EEPfuntion);
        }

        [Fact]
        public void Rps_ReadsSenderPayloadAndSignal()
        {
            // No profile list is set; the test checks only fields read straight from the frame.
            var packet = new EnOceanPacket(RpsData);
            packet.SetEEPinfo();

            Assert.Same(EnOceanTelegramType.RPS, packet.TelegramType);
            Assert.Equal("0A0B0C0D", packet.DeviceID);
            Assert.Equal("30", packet.DataHexString);
            // The signal byte 75 is reported as a negative dBm value.
            Assert.Equal("-75dBm", packet.RSSI);
        }

        [Fact]
        public void Erp2_TakesKindAndIdFromTheHeaderByte()
        {
            // ERP2 header 0x20: four-byte id, RPS; payload 0x50; 80 dB down.
            var packet = new EnOceanPacket("0 85 0 7 2 10 0 32 1 2 3 4 80 0 1 80 0");
            packet.SetEEPinfo();

            // In ERP2 the kind of telegram and the id length come from the header byte instead of
            // a separate RORG byte.
            Assert.Equal(EnOceanPacketType.ERP2, packet.PacketType);
            Assert.Same(EnOceanTelegramType.RPS, packet.TelegramType);
            Assert.Equal(4, packet.IDLength);
            Assert.Equal("01020304", packet.DeviceID);
            Assert.Equal("50", packet.DataHexString);
            Assert.Equal("-80dBm", packet.RSSI);
        }

        [Fact]
        public void Erp2UniversalTeachIn_FindsTheVldProfileFromThePayloadTail()
        {
            var profiles = Profiles();
            profiles.Add(new EnOceanProfile { TelegramType = EnOceanTelegramType.VLD, FunctionName = "Multi-Func Sensor", TypeName = "Indoor sensor", FunctionHex = "0x14", TypeHex = "0x41", EEP = "D2-14-41" });
            // ERP2 header 0x25: four-byte id, universal teach-in; payload ends type 0x41, func 0x14, RORG D2.
            var packet = new EnOceanPacket("1 85 0 13 2 10 0 37 1 2 3 4 160 255 70 0 65 20 210 0 1 50 0") { EnOceanProfiles = profiles };
            // For universal teach-in, the profile is found from the last three payload bytes, read
            // in order as type, function and RORG. Here 0x41, 0x14 and D2 combine into D2-14-41.
            packet.SetEEPinfo();

            Assert.Same(EnOceanTelegramType.UNI_TEACH, packet.TelegramType);
            Assert.Equal("A0 FF 46 00 41 14 D2", packet.TeachDataString);
            Assert.Equal("D2-14-41", packet.EEP);
            Assert.Equal("Multi-Func Sensor", packet.EEPfuntion);
        }

        [Fact]
        public void Erp1UniversalTeachIn_FindsTheVldProfileAndTheSenderAfterThePayload()
        {
            var profiles = Profiles();
            profiles.Add(new EnOceanProfile { TelegramType = EnOceanTelegramType.VLD, FunctionName = "Electronic switches", TypeName = "Type 0x12", FunctionHex = "0x01", TypeHex = "0x12", EEP = "D2-01-12" });
            // ERP1 RORG D4; payload ends type 0x12, func 0x01, RORG D2; sender 01020304; 70 dB down.
            var packet = new EnOceanPacket("1 85 0 13 7 1 0 212 160 2 70 0 18 1 210 1 2 3 4 0 1 255 255 255 255 70 0 0") { EnOceanProfiles = profiles };
            // In ERP1 the four-byte sender id comes after the seven teach bytes, so DeviceID and
            // the RSSI position both depend on the payload length.
            packet.SetEEPinfo();

            Assert.Same(EnOceanTelegramType.UNI_TEACH, packet.TelegramType);
            Assert.Equal("01020304", packet.DeviceID);
            Assert.Equal("A0 02 46 00 12 01 D2", packet.TeachDataString);
            Assert.Equal("D2-01-12", packet.EEP);
            Assert.Equal("-70dBm", packet.RSSI);
        }

        [Theory]
        // ERP1 4BS: dBm follows the subtelegram count and destination id, before the security level.
        [InlineData(FourBsData, "-75dBm")]
        // ERP2 VLD (header 0x24), payload 01 64 07: dBm follows the telegram's CRC and the subtelegram count.
        [InlineData("0 85 0 9 2 10 0 36 1 2 3 4 1 100 7 0 1 60 0", "-60dBm")]
        public void Rssi_IsTheDbmByteOfTheOptionalData(string raw, string rssi)
        {
            // SetEEPinfo is not called, so RSSI is available straight after construction.
            Assert.Equal(rssi, new EnOceanPacket(raw).RSSI);
        }

        [Fact]
        public void FrameWithoutSyncByte_IsRefused()
        {
            // The first frame has 84 where the sync value 85 should be, and the second has a field
            // that is not a number. The test expects both to throw NullReferenceException from the
            // constructor.
            Assert.Throws<NullReferenceException>(() => new EnOceanPacket("1 84 0 7 7 1 0 246 48"));
            Assert.Throws<NullReferenceException>(() => new EnOceanPacket("1 85 0 x"));
        }

        [Fact]
        public void PackList_KeepsOneRowADevice_WithTheTaughtProfile()
        {
            // The packet list is itself a collection, so Count, indexing and xUnit's Single and
            // Empty work on it directly.
            var list = new EnOceanPackList();
            var teach = new EnOceanPacket(FourBsTeach) { EnOceanProfiles = Profiles() };
            teach.SetEEPinfo();
            var data = new EnOceanPacket(FourBsData) { EnOceanProfiles = Profiles() };
            data.SetEEPinfo();

            list.AddPacket(teach);
            // The second packet for the same device replaces the first row. The returned row is
            // the new packet, carrying over the EEP and teach data learned from the teach-in.
            EnOceanPacket row = list.AddPacket(data);

            Assert.Single(list);
            Assert.Same(data, list[0]);
            Assert.Same(data, row);
            Assert.Equal("A5-02-05", row.EEP);
            Assert.Equal("08 28 00 00", row.TeachDataString);
            Assert.True(row.IsNewTeach);
            Assert.True(row.IsLastUpdate);
        }

        [Fact]
        public void PackList_DropsARepeatOfTheLastFrame_AndTracksTheNewestDevice()
        {
            var list = new EnOceanPackList();
            var first = new EnOceanPacket(FourBsData);
            first.SetEEPinfo();
            var other = new EnOceanPacket(RpsData);
            other.SetEEPinfo();

            list.AddPacket(first);
            // A frame identical to the last one added returns null and adds no row.
            Assert.Null(list.AddPacket(new EnOceanPacket(FourBsData)));
            list.AddPacket(other);

            Assert.Equal(2, list.Count);
            // Adding a packet from another device clears IsLastUpdate on the earlier row.
            Assert.False(first.IsLastUpdate);
            Assert.True(other.IsLastUpdate);
        }

        [Fact]
        public void PackList_RemovePacket_TakesOutTheDevicesRow()
        {
            var list = new EnOceanPackList();
            var packet = new EnOceanPacket(RpsData);
            packet.SetEEPinfo();
            list.AddPacket(packet);

            // The row is found from a separately parsed copy of the frame, not by reference to the
            // stored packet.
            list.RemovePacket(new EnOceanPacket(RpsData));

            Assert.Empty(list);
        }
    }
}
