// Jobs 11-21 of JOBS.md: work orders (example "run") on copies of the sample readers; the card is
// checked in the reader file the encoder stand-in writes back.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ELBETO.UniversalProgrammer.Base;
using ELBETO.UniversalProgrammer.MiFareUniversalPlugin;
using HidGlobal.Smartcard.CardEdge.Mifare;
using HidGlobal.UniversalEncoder.Stubs.MifareProgrammer;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Runs work orders through the host against reader files and then reads those files block by
    /// block to check the keys, sector trailers, PAC blocks and MAD that were written. Each test
    /// gets its own Bench, which supplies orders, reader paths, captured output and hex helpers,
    /// and Dispose releases it. Read tests first run the matching write order on the same reader,
    /// then compare the read order's Data with what was written. AssertMad holds the MAD1 checks
    /// shared by the write and move tests.
    /// </summary>
    public sealed class WorkOrderTests : IDisposable
    {
        /// <summary>
        /// These access-condition strings sit between key A and key B in the expected trailers:
        /// AppAccess for application sectors, MadAccess for sector 0 and Factory for the
        /// custom-data sectors.
        /// </summary>
        internal const string AppAccess = "78778800", MadAccess = "787788C1", Factory = "FF078069";
        /// <summary>
        /// Holds the 48 bytes 0x00 to 0x2F as 96 hex digits, enough for three 16-byte blocks; it
        /// starts "000102" and ends "2F".
        /// </summary>
        internal static readonly string Data48 = string.Concat(Enumerable.Range(0, 48).Select(i => i.ToString("X2")));
        /// <summary>
        /// xUnit builds a new instance for each test, so no Bench state carries over from one test
        /// to the next.
        /// </summary>
        private readonly Bench b = new Bench();

        public void Dispose() => b.Dispose();

        /// <summary>Asserts the MAD1 entries (sector -> AID hex; the others free), its info byte and its CRC.</summary>
        internal static void AssertMad(string reader, int infoByte, params string[] entries)
        {
            byte[] mad = Bench.Mad(reader);
            // Builds "sector=AID" for sectors 1 to 15, with "s=0000" where no entry is given. The
            // "s=" prefix keeps "1=" from matching "14=053D". For example, AssertMad(r, 2,
            // "2=013D") expects "1=0000", "2=013D", "3=0000" and so on.
            var expected = Enumerable.Range(1, 15).Select(s => entries.FirstOrDefault(e => e.StartsWith(s + "=")) ?? s + "=0000");
            Assert.Equal(expected, Enumerable.Range(1, 15).Select(s => s + "=" + Bench.MadEntry(mad, s)));
            // Byte 1 of MAD1 is the info byte and byte 0 is the CRC over the rest.
            Assert.Equal(infoByte, mad[1]);
            Assert.Equal(Bench.MadCrc(mad), mad[0]);
            // Sector 0's trailer, block 3, must carry MA as key A, MadAccess, and MB as key B.
            Assert.Equal(Bench.Trailer(reader, "MA", MadAccess, "MB"), Bench.Block(reader, 3));
        }

        [Fact]
        public void J11_SaveThenLoad_GivesBackEverySetting()
        {
            // Sets a non-default value in every part of the order so that the round trip covers
            // each of them.
            var order = b.Order("write-custom", o =>
            {
                o.MifareGenuineSo = new MiFareGenuineSoInfo { AutoDetectSoLocation = false, CardType = MiFareCardType.MiFare4k, SoSectorNumber = 5,
                    MoveSoSectorNumber = 9, MoveSectorKeyType = MifareKeyType.B, MoveSectorKeyOid = Bench.Oid["C1"] };
                o.InstructionType = WorkInstructionType.Read;
                o.AllowOverwriteExistingData = o.ReadCSNOnly = true;
                // Borrows the SO order's format, and the loaded order must then name it "26bit
                // Standard".
                o.FormatInfo = b.Order("write-sio").FormatInfo;
                o.Data = new byte[] { 1, 2, 3 };
                ((MiFareKeySet)o.KeySet).HidAccessKeyRollConfig = "Site1";
                ((MiFareMemoryMapConfig)o.MemoryMapConfig).SelectedMemoryLocations[2].BlockAccess = DataBlockAccessCondition.BKey_Read_Only;
            });
            string first = Path.Combine(b.Dir, "1.xml"), second = Path.Combine(b.Dir, "2.xml");
            b.Host.Save(order, first);
            var loaded = (MiFareWorkInstruction)b.Host.Load(first);
            b.Host.Save(loaded, second);
            // If both saves give the same text, loading kept everything that saving writes. The
            // field checks below confirm the values themselves.
            Assert.Equal(File.ReadAllText(first), File.ReadAllText(second));   // nothing lost on loading
            var so = loaded.MifareGenuineSo;                                    // nor on saving
            Assert.Equal("False MiFare4k 5 9 B " + Bench.Oid["C1"], $"{so.AutoDetectSoLocation} {so.CardType} {so.SoSectorNumber} {so.MoveSoSectorNumber} {so.MoveSectorKeyType} {so.MoveSectorKeyOid}");
            Assert.Equal("Read True True 010203 26bit Standard Site1 BKey_Read_Only", $"{loaded.InstructionType} {loaded.AllowOverwriteExistingData} {loaded.ReadCSNOnly} " +
                $"{Bench.Hex(loaded.Data)} {loaded.FormatInfo.FormatName} {((MiFareKeySet)loaded.KeySet).HidAccessKeyRollConfig} " +
                ((MiFareMemoryMapConfig)loaded.MemoryMapConfig).SelectedMemoryLocations[2].BlockAccess);
        }

        [Fact]
        public void J12_ReferencedKeyInfo_OfAnSoWrite()
        {
            IList<string> sets;
            // The keys are listed in use order and duplicates are kept: TA appears first and last.
            var keys = b.Order("write-sio").GetReferencedKeyInfo(b.Host.ExecuteInfo(b.Reader("blank1k"), b.Output), out sets);
            Assert.Equal("TA SB SE SA MA MB TA".Split(' ').Select(k => Bench.Oid[k]), keys);
            Assert.Empty(sets);
        }

        [Fact]
        public void J13_WriteSio_KeysSectorWritesPacAndMad()
        {
            string r = b.Reader("blank1k");
            Assert.True(b.Run("write-sio", r));
            // On a 1k card each sector has four blocks, so sector 2 spans blocks 8 to 11 and block
            // 11 is its trailer.
            Assert.Equal(Bench.Trailer(r, "SA", AppAccess, "SB"), Bench.Block(r, 11));
            Assert.StartsWith("534F0102", Bench.Block(r, 8));                 // SO header: 1 sector from sector 2
            // Characters 12 to 15 are bytes 6 and 7 of the block, and 0x001A is 26.
            Assert.Equal("001A", Bench.Block(r, 8).Substring(12, 4));          // 26 PAC bits
            Assert.Equal(Bench.PackedBlock(b.Pac(b.Order("write-sio"))), Bench.Block(r, 9));
            AssertMad(r, 2, "2=013D");
            Assert.Contains(" 25% Writing the unique key", b.Output.ToString());
            Assert.Contains(" 75% Writing Mifare Application Directory", b.Output.ToString());
        }

        [Fact]
        public void J14_WriteLegacy_KeysSector1WritesPacAndMad()
        {
            string r = b.Reader("blank1k");
            Assert.True(b.Run("write-legacy", r));
            // Sector 1 spans blocks 4 to 7. The PAC goes in block 5 and the trailer in block 7.
            Assert.Equal(Bench.Trailer(r, "LA", AppAccess, "LB"), Bench.Block(r, 7));
            // A 16-byte block has room for "4C1A" plus only the first 14 bytes (28 hex digits) of
            // the packed PAC.
            Assert.Equal("4C1A" + Bench.PackedBlock(b.Pac(b.Order("write-legacy"))).Substring(0, 28), Bench.Block(r, 5));
            AssertMad(r, 1, "1=4D48");
        }

        [Fact]
        public void J15_WriteSioAndLegacy_WritesBoth()
        {
            string r = b.Reader("blank1k");
            Assert.True(b.Run("write-both", r));
            // The same packed PAC must appear in both the SO sector and the legacy sector.
            string pac = Bench.PackedBlock(b.Pac(b.Order("write-both")));
            Assert.Equal(Bench.Trailer(r, "SA", AppAccess, "SB"), Bench.Block(r, 11));
            Assert.Equal(pac, Bench.Block(r, 9));
            Assert.Equal(Bench.Trailer(r, "LA", AppAccess, "LB"), Bench.Block(r, 7));
            Assert.Equal("4C1A" + pac.Substring(0, 28), Bench.Block(r, 5));
            AssertMad(r, 2, "1=4D48", "2=013D");
        }

        [Fact]
        public void J16_WriteCustomData_MergedBlocksNewKeysAndMad()
        {
            string r = b.Reader("blank1k");
            Assert.True(b.Run("write-custom", r, Data48));
            // The 48 bytes fill blocks 16, 17 and 20. Block 18 stays zero and block 19 is sector
            // 4's trailer, so the memory map skips both.
            Assert.Equal(Data48, Bench.Block(r, 16) + Bench.Block(r, 17) + Bench.Block(r, 20));
            Assert.Equal(new string('0', 32), Bench.Block(r, 18));
            Assert.Equal(Bench.Trailer(r, "C1", Factory, "C2"), Bench.Block(r, 19));
            Assert.Equal(Bench.Trailer(r, "C1", Factory, "C2"), Bench.Block(r, 23));
            AssertMad(r, 4, "4=1248", "5=1248");                                // configured 0x4812, bytes swapped
        }

        [Theory]
        [InlineData("sio")]
        [InlineData("legacy")]
        public void J17_ReadPacs_GivesThePacWritten(string kind)
        {
            string r = b.Reader("blank1k");
            Assert.True(b.Run("write-" + kind, r));
            var read = b.Order("read-" + kind);
            Assert.True(b.Execute(read, r));
            // The read data is padded with '0' to 32 hex digits so that a PAC shorter than a block
            // compares with the full packed block.
            Assert.Equal(Bench.PackedBlock(b.Pac(b.Order("write-" + kind))), Bench.Hex(read.Data).PadRight(32, '0'));
        }

        [Fact]
        public void J18_ReadCustomData_GivesTheMemoryMapBlocks()
        {
            string r = b.Reader("blank1k");
            Assert.True(b.Run("write-custom", r, Data48));
            var read = b.Order("read-custom");
            Assert.True(b.Execute(read, r));
            Assert.Equal(Data48, Bench.Hex(read.Data));
        }

        [Fact]
        public void J19_ReadCsnOnly_LeavesTheCardAlone()
        {
            // The file text is captured first to prove that a CSN-only read writes nothing back.
            string r = b.Reader("blank4k"), before = File.ReadAllText(r);
            var read = b.Order("read-csn");
            Assert.True(b.Execute(read, r));
            Assert.Equal("92A3B4C5", Bench.Hex(read.CardSerialNumber));
            // With ReadCSNOnly set, only the serial number is filled in.
            Assert.Empty(read.Data);
            Assert.Equal(before, File.ReadAllText(r));
        }

        [Fact]
        public void J20_RollKeys_SoKeysToRollSetAndMadKeyB()
        {
            string r = b.Reader("blank1k");
            Assert.True(b.Run("write-sio", r));
            Assert.True(b.Run("roll-keys", r));
            // After the roll, sector 2 uses keys 1A and 1B. Sector 0 keeps MA as key A but gets 1M
            // as key B.
            Assert.Equal(Bench.Trailer(r, "1A", AppAccess, "1B"), Bench.Block(r, 11));
            Assert.Equal(Bench.Trailer(r, "MA", MadAccess, "1M"), Bench.Block(r, 3));
            // The read is given key set Site1 and must still get the original PAC back through the
            // rolled keys.
            var read = b.Order("read-sio", o => ((MiFareKeySet)o.KeySet).HidAccessKeySetConfig = "Site1");
            Assert.True(b.Execute(read, r));
            Assert.Equal(Bench.PackedBlock(b.Pac(b.Order("write-sio"))), Bench.Hex(read.Data).PadRight(32, '0'));
        }

        [Fact]
        public void J21_MoveGenuineSo_MarkerAndMadFollow()
        {
            string r = b.Reader("genuine1k");
            Assert.True(b.Run("write-sio", r));                                // SO application in the marker's sector 2
            Assert.True(b.Run("move-so", r));
            // Block 10, the old PAC block in sector 2, is zeroed after the move.
            Assert.Equal(new string('0', 32), Bench.Block(r, 10));
            // Block 58 is the third block of sector 14 (blocks 56 to 59), and the MAD entry moves
            // to sector 14 with it.
            Assert.Equal("47534F4D0E5E6F7081" + new string('0', 14), Bench.Block(r, 58));
            AssertMad(r, 2, "14=053D");
            // The card must still pass the genuine check with the bench key after the move.
            Assert.True(b.Host.Plugin.IsGenuine(r, b.Key));
        }
    }
}
