/*
 * Pins down behaviour the jobs depend on, one Fact per area, with worked inputs and expected
 * outputs. The frmMain test calls private members through Private.Call and Private.Set inside a
 * Sandbox, with Dialogs collecting the error texts shown. Its steps must stay in order: the table
 * lookup names the CSV that ReadDataFromCSV then reads, and the write check relies on the ID field
 * set just before it. The XML test deserializes the shipped Setting.xml and Ship table, and the
 * remaining tests make plain static or instance calls on Tool, ConvData, MyTime and FrameData.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using DrvVi2Api;
using LibConv;
using LibTime;
using LibTool;
using ReproOds;
using XMLConstructure;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The rules the jobs rest on: frmMain's table lookup, CSV reading and write check, the
    /// settings files through XMLConstructure, and the documented rules of the libraries.
    /// </summary>
    public class RuleTests
    {
        /// <summary>
        /// The form is created after Sandbox and Dialogs and disposed before them, so its lookups
        /// and dialogs run inside both.
        /// </summary>
        [Fact]
        public void FrmMain_TableLookup_CsvReading_AndWriteCheck()
        {
            using (Sandbox box = new Sandbox())
            using (Dialogs dialogs = new Dialogs())
            using (frmMain form = new frmMain())
            {
                // Table names are hex; an ordinary entry gets its CSV under Ship, the last none.
                frmMain.sCKROMID4_UNIT_INF ordinary = (frmMain.sCKROMID4_UNIT_INF)Private.Call(form, "GetTargetEEPCSV_Name", 0x1A2B);
                // The lookup key 0x1A2B comes back as four uppercase hex digits, the same name the
                // Ship table XML uses.
                Assert.Equal("1A2B", ordinary.strID);
                Assert.Equal(@"Ship\1A2B.csv", ordinary.strCSVFileName);
                Assert.False(ordinary.bLastFlg);
                // 0x3C4D is the table entry with nLastFlg 1 and no data file, which is why the
                // lookup gives an empty CSV name and bLastFlg true.
                frmMain.sCKROMID4_UNIT_INF last = (frmMain.sCKROMID4_UNIT_INF)Private.Call(form, "GetTargetEEPCSV_Name", 0x3C4D);
                Assert.True(last.bLastFlg);
                Assert.Equal("", last.strCSVFileName);
                // An ID missing from the table (0x1A2C is one past a real entry) yields an empty
                // strID rather than an exception.
                Assert.Equal("", ((frmMain.sCKROMID4_UNIT_INF)Private.Call(form, "GetTargetEEPCSV_Name", 0x1A2C)).strID);

                // The CSV's header is skipped and column 8 is read as hex.
                int[] words = (int[])Private.Call(form, "ReadDataFromCSV", @"Ship\1A2B.csv");
                // Only the first three parsed words are compared; they come from the hex text in
                // column 8 of the first data rows.
                Assert.Equal(new[] { 0x0000, 0x0101, 0x1A2B }, words.Take(3));
                // 0xAA55 is 43605 in decimal, the same value the write check below expects at word
                // 80.
                Assert.Equal(0xAA55, words[80]);
                // A successful read shows no dialog, so any text in Dialogs.Texts after this point
                // comes from the short file.
                Assert.Empty(dialogs.Texts);

                // A short CSV gives no words and shows the error.
                File.WriteAllLines(@"Ship\short.csv", File.ReadAllLines(@"Ship\1A2B.csv").Take(4));
                // The first four lines hold the header and three rows, too few for the read, so it
                // returns null instead of a partial array.
                Assert.Null(Private.Call(form, "ReadDataFromCSV", @"Ship\short.csv"));
                Assert.Equal(new[] { "Failed To Read Data From the EEPROM Data File." }, dialogs.Texts);

                // The check wants word 2 as sent and word 80 = 43605, and forgets the ID sent.
                Private.Set(form, "stintPrevCkRomId4", 0x1A2B);
                // The image carries 0x1A2B at word 2, matching the ID set just before, and 43605
                // at word 80, so the check passes.
                Assert.True((bool)Private.Call(form, "MatchingWrittenData", Sandbox.Image(2, 0x1A2B, 80, 43605)));
                // The same image fails on a repeat call, so stintPrevCkRomId4 must be set again
                // before every check.
                Assert.False((bool)Private.Call(form, "MatchingWrittenData", Sandbox.Image(2, 0x1A2B, 80, 43605)));
                Private.Set(form, "stintPrevCkRomId4", 0x1A2B);
                // A word 80 off by one (43604) fails even with the right ID, so both words are
                // compared.
                Assert.False((bool)Private.Call(form, "MatchingWrittenData", Sandbox.Image(2, 0x1A2B, 80, 43604)));
            }
        }

        [Fact]
        public void SettingXmlParser_ReadsBothShippedFilesAndRejectsABadPattern()
        {
            // Setting.xml is read from the application folder, not from the sandbox, so these
            // values are those of the shipped file.
            using (FileStream fs = File.OpenRead(Path.Combine(Sandbox.AppFolder, "Setting.xml")))
            {
                SettingXMLParser.SETTING setting = (SettingXMLParser.SETTING)new XmlSerializer(typeof(SettingXMLParser.SETTING)).Deserialize(fs);
                Assert.Equal(3, setting.nRetryCnt);
                Assert.Equal(0, setting.nPortNum);
                // Single() also asserts that the cable list holds exactly one entry.
                Assert.Equal("1", setting._CableList._Cable.Single().CableID);
                Assert.Equal("USB Serial Port", setting._CableList._Cable.Single().CableName);
            }
            XmlSerializer table = new XmlSerializer(typeof(SettingXMLParser.CKROMID4_INFO));
            using (FileStream fs = File.OpenRead(Path.Combine(Sandbox.AppFolder, "Ship", "CKROMID4_Target.xml")))
            {
                SettingXMLParser.ECU_TARGET_INFO[] ids = ((SettingXMLParser.CKROMID4_INFO)table.Deserialize(fs))._RomID;
                Assert.Equal(new[] { "1A2B", "3C4D" }, ids.Select(i => i.strName));
                Assert.Equal(new[] { 0, 1 }, ids.Select(i => i.nLastFlg));
                // The last entry has no data file attribute, so strDataFile stays null; frmMain
                // turns that into the empty CSV name seen above.
                Assert.Equal(new[] { "1A2B.csv", null }, ids.Select(i => i.strDataFile));
            }
            // XmlSerializer reports the unparsable WritePattern value by throwing
            // InvalidOperationException, so one bad entry stops the whole table load.
            Assert.Throws<InvalidOperationException>(() => table.Deserialize(new StringReader("<CKROMID4><ROMID Name=\"1\"><WritePattern>last</WritePattern></ROMID></CKROMID4>")));
        }

        [Fact]
        public void Tool_ArithmeticAndComparisonRules()
        {
            // 100000 × 100000 = 10^10 overflows a 32-bit int, yet the result is 10^10 / 1000 =
            // 10000000, so the product is held in a wider type before dividing.
            Assert.Equal(10000000, Tool.MulDiv(100000, 100000, 1000));
            // A zero divisor gives -1 instead of throwing.
            Assert.Equal(-1, Tool.MulDiv(5, 5, 0));
            // 250 × 12 / 100 = 30.
            Assert.Equal(30.0, Tool.GetValForPercent(250, 12));
            // The range is inclusive at the lower end: 5 lies within 5..10, while 11 lies outside.
            Assert.True(Tool.Within(5, 5, 10));
            Assert.False(Tool.Within(11, 5, 10));
            // IsSize is a strict less-than: 1 < 2 holds, 2 < 2 does not.
            Assert.True(Tool.IsSize(1, 2));
            Assert.False(Tool.IsSize(2, 2));
            // 0xF0 has four set bits; the 28 clear bits are 32 − 4, so the count runs over a
            // 32-bit value.
            Assert.Equal(4, Tool.GetBitOn(0xF0));
            Assert.Equal(28, Tool.GetBitOff(0xF0));
        }

        [Fact]
        public void Tool_WordAndTextRules()
        {
            // The low byte comes first: MakeWord(0x34, 0x12) puts 0x12 in the high byte.
            Assert.Equal(0x1234, Tool.MakeWord(0x34, 0x12));
            // Likewise MakeU64 takes the low half first, so 2 lands in the upper 32 bits.
            Assert.Equal(0x0000000200000001UL, Tool.MakeU64(1, 2));
            Assert.Equal(0x12u, (uint)Tool.HiByte(0x1234));
            Assert.Equal(0x1234u, (uint)Tool.HiWord(0x12345678));
            Assert.True(Tool.CheckAscii("a\u0001~"));
            Assert.False(Tool.CheckAscii("é"));
            Assert.True(Tool.CheckAsciiNum("0123"));
            // Only digits pass, so a minus sign rejects the string.
            Assert.False(Tool.CheckAsciiNum("-1"));
            Assert.True(Tool.CheckHexChar("0aF"));
            Assert.False(Tool.CheckHexChar("0G"));
            Assert.False(Tool.CheckHexChar(null));
            Assert.True(Tool.CheckSemicolon("a;b"));
            Assert.False(Tool.CheckSemicolon("a,b"));
            // Two commas give a count of 2; a trailing separator is counted like any other.
            Assert.Equal(2, Tool.GetCharCounts("a,b,", ','));
            // The WebName is compared ignoring case, so either spelling of the Shift_JIS name
            // passes.
            Assert.Equal("Shift_JIS", Tool.GetEncodingType().WebName, StringComparer.OrdinalIgnoreCase);
        }

        [Fact]
        public void ConvData_SubstringAndHexRules()
        {
            // The index picks the piece after splitting on '=': index 1 is "cd", and the overload
            // without an index gives the first piece.
            Assert.Equal("cd", ConvData.GetSubString("ab=cd", '=', 1, true));
            Assert.Equal("ab", ConvData.GetSubString("ab=cd", '=', true));
            // Without the separator there is no piece to return, so the result is null.
            Assert.Null(ConvData.GetSubString("abcd", '=', true));
            uint canId = 7;
            // On failure the ref argument is left as it was (7); the same text "800" passes only
            // when the third argument is 1.
            Assert.False(ConvData.ConvCanId("800", ref canId, 0));
            Assert.Equal(7u, canId);
            Assert.True(ConvData.ConvCanId("800", ref canId, 1));
            Assert.Equal(0x800u, canId);
            byte linId = 1;
            // Hex "40" (64) is rejected as a LIN ID, and linId keeps its earlier value.
            Assert.False(ConvData.ConvLinId("40", ref linId));
            Assert.Equal(1, linId);
            byte hex = 9;
            // Hex "100" is 256, one more than a byte holds, so conversion fails and hex stays 9.
            Assert.False(ConvData.StrToHex("100", ref hex));
            Assert.Equal(9, hex);
            // Decimal 12 becomes BCD 0x12, one digit per nibble.
            Assert.Equal(0x12, ConvData.ToBcd(12));
        }

        [Fact]
        public void ConvData_ByteOrderAndPackingRules()
        {
            // true means big-endian: 0x12 becomes the high byte; false swaps the bytes to 0x3412.
            Assert.Equal(0x1234, ConvData.ByteToShort(new byte[] { 0x12, 0x34 }, 0, true));
            Assert.Equal(0x3412, ConvData.ByteToShort(new byte[] { 0x12, 0x34 }, 0, false));
            Assert.Equal(new byte[] { 0x12, 0x34 }, ConvData.ShortToByte(0x1234, true));
            Assert.Equal(0x04030201u, ConvData.ByteToInt(new byte[] { 1, 2, 3, 4 }, 0, false));
            // Two bytes are too few for a 32-bit read, so the result is 0 instead of an exception.
            Assert.Equal(0u, ConvData.ByteToInt(new byte[] { 1, 2 }, 0, true));
            Assert.Equal(new byte[] { 1, 2, 3, 4 }, ConvData.IntToByte(0x01020304, true));
            byte[] eight = ConvData.Int64ToByte(0x0102030405060708UL, false);
            Assert.Equal(0x0102030405060708UL, ConvData.ByteToInt64(eight, 0, false));
            // Each byte is written as two uppercase hex digits followed by a space, trailing space
            // included.
            Assert.Equal("0A FF ", ConvData.ByteArrayToString(new byte[] { 0x0A, 0xFF }, 2, false, true));
            Assert.Null(ConvData.ByteArrayToString(new byte[0], 0, false, true));
            // The lone trailing "F" is not a full pair and is dropped; a comma separator makes the
            // whole parse return null.
            Assert.Equal(new byte[] { 0x0A, 0xFF }, ConvData.StringToByteArray("0A FF F"));
            Assert.Null(ConvData.StringToByteArray("0A,FF"));
            // The ASCII bytes go into the caller's buffer at the offset, the rest kept.
            byte[] buffer = { 1, 2, 3, 4, 5 };
            Assert.True(ConvData.StrToByte("AB", 2, ref buffer, 2));
            // 'A' and 'B' are 0x41 and 0x42, written at indexes 2 and 3.
            Assert.Equal(new byte[] { 1, 2, 0x41, 0x42, 5 }, buffer);
        }

        [Fact]
        public void MyTime_TimeoutAcrossTheTickRollover()
        {
            // Unsigned wraparound gives 16 ticks to reach 0xFFFFFFFF plus 16 more to reach 0x10,
            // 32 in all; 32 exceeds 31 but not 32, so the limit must be strictly passed.
            Assert.True(MyTime.IsTimeout(0xFFFFFFF0, 0x00000010, 31));
            Assert.False(MyTime.IsTimeout(0xFFFFFFF0, 0x00000010, 32));
            uint start = MyTime.GetTickCount();
            // The 50 ms sleep against a 40 ms limit leaves room for tick granularity.
            System.Threading.Thread.Sleep(50);
            Assert.True(MyTime.IsTimeout(start, MyTime.GetTickCount(), 40));
        }

        [Fact]
        public void FrameData_CopiesAndCloneRules()
        {
            FrameData frame = new FrameData();
            byte[] source = { 1, 2, 3, 4 };
            // Two bytes are copied from offset 1, giving {2, 3}.
            Assert.True(frame.SetData(source, 1, 2));
            Assert.Equal(new byte[] { 2, 3 }, frame.GetData());
            FrameData clone = frame.Clone();
            // Writing into the clone's data leaves the original at 2, so Clone copies the bytes
            // rather than sharing the array.
            clone.GetData()[0] = 9;
            Assert.Equal(2, frame.GetData()[0]);
            // Offset 3 plus length 2 runs past the 4-byte source, so SetData fails and leaves a
            // zeroed buffer of the requested length.
            Assert.False(frame.SetData(source, 3, 2));
            Assert.Equal(new byte[] { 0, 0 }, frame.GetData());
            Assert.Throws<NullReferenceException>(() => new FrameData().Clone());
        }
    }
}
