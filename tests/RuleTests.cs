// The rules, branches and error paths the work-order jobs rest on: key lists, work-order defaults,
// PAC sources, MAD updates, custom-data keys under each access setting, key fall-backs, and the
// harmless mistakes of JOBS.md.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using ELBETO.UniversalProgrammer.MiFareUniversalPlugin;
using HidGlobal.UniversalEncoder.Stubs.MifareProgrammer;
using Xunit;
using Block = HidGlobal.Smartcard.CardEdge.Mifare.DataBlockAccessCondition;
using Trailer = HidGlobal.Smartcard.CardEdge.Mifare.TrailerBlockAccessCondition;

namespace Tests
{
    public sealed class RuleTests : IDisposable
    {
        private const string Undefined = "2B0601040181E438010102010D0300FF";   // in no key store
        /// <summary>
        /// D1 and D2 are 32 hex characters each, one 16-byte block filled with 0x11 or 0x22 bytes.
        /// </summary>
        private static readonly string D1 = new string('1', 32), D2 = new string('2', 32);
        private readonly Bench b = new Bench();

        public void Dispose() => b.Dispose();

        /// <summary>A custom-data order on sector 4 block 0 only, with the given key set and settings.</summary>
        private MiFareWorkInstruction CustomOrder(string name, Action<MiFareKeySet, MiFareMemoryMapLocation, MiFareMemoryMapConfig> change)
        {
            return b.Order(name, o =>
            {
                // The casts reach MiFare-specific settings that the order's interface types do not
                // expose.
                var keys = (MiFareKeySet)o.KeySet;
                var map = (MiFareMemoryMapConfig)o.MemoryMapConfig;
                // The chained assignment sets both to false, so by default the custom order
                // neither overwrites keys nor touches the MAD. Callers switch these back on
                // through change.
                keys.OverwriteExistingKeys = map.UpdateMad = false;
                // Only the first selected location is kept. In the stored write-custom order that
                // is sector 4 block 0, which is block 16 on the card (4 × 4).
                map.SelectedMemoryLocations = map.SelectedMemoryLocations.Take(1).ToArray();
                // change runs after the defaults above, so its settings win.
                change(keys, map.SelectedMemoryLocations[0], map);
            });
        }

        [Theory]
        [InlineData("read-sio", "", "SA MA MB TA", "")]
        [InlineData("write-legacy", "", "LB TA LA MA MB TA", "")]
        [InlineData("read-legacy", "", "LA", "")]
        [InlineData("write-both", "", "LB TA LA TA SB SE SA MA MB TA", "")]
        [InlineData("write-sio", "Site1", "TA 1B 1E 1A MA MB TA", "Site1")]
        [InlineData("write-sio", "Custom", "TA C2 SE C1 MA MB TA", "")]    // empty SO encryption key: Standard's
        [InlineData("roll-keys", "", "SA SB 1A 1B 1E MA", "Site1")]
        [InlineData("write-custom", "", "TA TB C1 C2 MA MB TA", "")]
        [InlineData("write-custom", "plain", "TA TB", "")]                 // no key overwrite, no MAD update
        public void ReferencedKeyInfo_PerInstructionAndCredentialType(string order, string change, string keys, string sets)
        {
            var o = b.Order(order, w =>
            {
                var k = (MiFareKeySet)w.KeySet;
                // Key overwrite and MAD update are both on unless change is "plain". The "plain"
                // row shows that switching both off drops every change key and MAD key, leaving
                // "TA TB".
                k.OverwriteExistingKeys = ((MiFareMemoryMapConfig)w.MemoryMapConfig).UpdateMad = change != "plain";
                // Only a non-empty change other than "plain" names a key set. "Custom" also
                // replaces the three key OIDs below.
                k.HidAccessKeySetConfig = change == "" || change == "plain" ? k.HidAccessKeySetConfig : change;
                if (change == "Custom")
                    (k.AuthKeyA.OID, k.AuthKeyB.OID, k.SOEncryptionKey.OID) = (Bench.Oid["C1"], Bench.Oid["C2"], "");
            });
            IList<string> setNames;
            // The abbreviations are mapped through Bench.Oid and compared in order, so the
            // expected list fixes both which keys are referenced and their sequence, repeats
            // included.
            Assert.Equal(keys.Split(' ').Select(k => Bench.Oid[k]), o.GetReferencedKeyInfo(b.Host.ExecuteInfo(b.Reader("blank1k"), b.Output), out setNames));
            Assert.Equal(sets, string.Join(" ", setNames));
        }

        [Fact]
        public void OldWorkOrderWithoutSoSectorNumber_LoadsSector3()
        {
            string old = Path.Combine(b.Dir, "old.xml");
            // Removing the SoSectorNumber attribute makes the file look like a work order saved
            // without it. Loading must then fall back to sector 3.
            File.WriteAllText(old, Regex.Replace(File.ReadAllText(Bench.WorkOrderFile("read-sio")), " SoSectorNumber=\"\\d+\"", ""));
            var order = (MiFareWorkInstruction)b.Host.Load(old);
            Assert.Equal("3 Read", $"{order.MifareGenuineSo.SoSectorNumber} {order.InstructionType}");
        }

        // A PAC given as data (no format store) is what is written.
        [Theory]
        [InlineData("write-sio", 9, "A1B2C3")]
        [InlineData("write-legacy", 5, "4C18A1B2C3")]
        public void PacFromDataWithoutFormatStore(string order, int block, string written)
        {
            string r = b.Reader("blank1k");
            Assert.True(b.Run(order, r, "A1B2C3"));
            // A block is 16 bytes, or 32 hex characters. The SIO case expects "A1B2C3" followed by
            // 26 zeros in block 9. The legacy case expects "4C18" before the same PAC in block 5.
            Assert.Equal(written.PadRight(32, '0'), Bench.Block(r, block));
        }

        // An SO application written in sector 5; the read is configured for sector 2.
        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void ReadSio_FindsTheSectorThroughTheMadOnAutoDetect(bool autoDetect)
        {
            string r = b.Reader("blank1k");
            // The SO application goes into sector 5, while the read order below still names its
            // configured sector 2.
            Assert.True(b.Execute(b.Order("write-sio", o => o.MifareGenuineSo.SoSectorNumber = 5), r));
            // Both the MAD info byte and the entry point at sector 5.
            WorkOrderTests.AssertMad(r, 5, "5=013D");
            var read = b.Order("read-sio", o => o.MifareGenuineSo.AutoDetectSoLocation = autoDetect);
            string error;
            Assert.Equal(autoDetect, b.Execute(read, r, out error));
            // With auto-detect, the read finds the PAC through the MAD. Without it, the read finds
            // nothing in sector 2, and its empty data pads to 32 zeros.
            Assert.Equal(autoDetect ? Bench.PackedBlock(b.Pac(b.Order("write-sio"))) : new string('0', 32), (Bench.Hex(read.Data)).PadRight(32, '0'));
            Assert.Equal(autoDetect ? "" : "Error reading for existing ELBETO SO Application ID.", error);
        }

        // A MAD (keyed, info byte 0) whose sector-2 entry holds an AID: the SO write leaves it as it
        // is when it holds 0x013D already, else writes the entry and the info byte.
        [Theory]
        [InlineData(0x01, 0x3D, 0)]
        [InlineData(0x4D, 0x48, 2)]
        public void Mad_AlreadyHoldingTheAid_IsLeftAsItIs(byte high, byte low, int infoByte)
        {
            // The MAD directory covers blocks 1 and 2, 32 bytes in all. Byte 0 holds the CRC, byte
            // 1 the info byte, and bytes 4 and 5 the sector-2 entry.
            var dir = new byte[32];
            dir[4] = high;
            dir[5] = low;
            // The CRC is computed only after the entry bytes are set, because it covers them.
            dir[0] = Bench.MadCrc(dir);
            // Only the first 16 bytes go to block 1. Block 3 gets a trailer with the MA and MB
            // keys and the MAD access bits, which gives a keyed MAD.
            string r = b.Reader("blank1k", "block 1 = " + Bench.Hex(dir.Take(16).ToArray()),
                "block 3 = " + Bench.Trailer(b.Reader("blank1k"), "MA", WorkOrderTests.MadAccess, "MB"));
            Assert.True(b.Run("write-sio", r));
            // When the entry is already 0x013D, the info byte stays 0. Otherwise the write sets it
            // to 2 and rewrites the entry.
            WorkOrderTests.AssertMad(r, infoByte, "2=013D");
        }

        [Fact]
        public void Mad2_SoApplicationAboveSector16OfA4kCard()
        {
            string r = b.Reader("blank4k");
            Assert.True(b.Execute(b.Order("write-sio", o => o.MifareGenuineSo.SoSectorNumber = 17), r));
            // On a 4k card, MAD2 sits in sector 16, blocks 64 to 66 (16 × 4 = 64), with its
            // trailer in block 67.
            byte[] mad2 = Bench.Bytes(Bench.Block(r, 64) + Bench.Block(r, 65) + Bench.Block(r, 66));
            Assert.Equal("013D", Bench.MadEntry(mad2, 1));                    // sector 17
            Assert.Equal(Bench.MadCrc(mad2), mad2[0]);
            Assert.Equal(Bench.Trailer(r, "MA", "78778800", "MB"), Bench.Block(r, 67));
            Assert.Equal(Bench.Trailer(r, "MA", "787788C3", "MB"), Bench.Block(r, 3));  // MAD1 says: MAD2 present
            // The read is pinned to sector 17 without auto-detect, so it must find the application
            // where it was written.
            Assert.True(b.Execute(b.Order("read-sio", o => { o.MifareGenuineSo.AutoDetectSoLocation = false; o.MifareGenuineSo.SoSectorNumber = 17; }), r));
            // The custom order changes to a 4k card with a MAD update on sector 20, so MAD2 is
            // written again by a second order.
            var custom = CustomOrder("write-custom", (k, l, m) => { m.CardType = MiFareCardType.MiFare4k; m.UpdateMad = true; l.SectorNumber = 20; });
            custom.CustomInfo.CurrentValue = Bench.Bytes(D1);
            Assert.True(b.Execute(custom, r));                                  // MAD2 updated a second time
            Assert.Equal("1248", Bench.MadEntry(Bench.Bytes(Bench.Block(r, 64) + Bench.Block(r, 65) + Bench.Block(r, 66)), 4));
        }

        // An issued MAD re-keyed to another key B, then given the new entry with that key.
        [Fact]
        public void Mad_NewKeyBThenUpdated()
        {
            string r = b.Reader("blank1k");
            Assert.True(b.Run("write-custom", r, WorkOrderTests.Data48));
            var again = CustomOrder("write-custom", (k, l, m) =>
            {
                k.OverwriteExistingKeys = m.UpdateMad = true;
                // The MAD trailer's key B is to be rolled to the 1M key, and the entry for sector
                // 6 is then written using that new key.
                k.ChangeMadWriteKeyB.OID = Bench.Oid["1M"];
                (l.SectorNumber, m.MadApplicationID) = (6, 0x1234);
            });
            again.CustomInfo.CurrentValue = Bench.Bytes(D1);
            Assert.True(b.Execute(again, r));
            // The ID 0x1234 appears in the MAD entry with its bytes swapped, as "3412".
            Assert.Equal("3412", Bench.MadEntry(Bench.Mad(r), 6));
            Assert.Equal(Bench.Trailer(r, "MA", WorkOrderTests.MadAccess, "1M"), Bench.Block(r, 3));
        }

        // Write D1 with the access setting applied to the trailer, write D2 under it, then read: the
        // plug-in must pick a key the setting allows (key B only authenticates while it is not readable).
        [Theory]
        [InlineData(Block.AKey_Read_Write_BKey_Read_Write, Trailer.AKey_Read_Write_BKey_Read_Only, true, true)]
        [InlineData(Block.AKey_Write_BKey_Write, Trailer.BKey_Read_Write, true, true)]
        [InlineData(Block.Transport_Config, Trailer.BKey_Read_Write, true, true)]
        [InlineData(Block.AKey_Read_Only_BKey_Write_Only, Trailer.BKey_Read_Write, true, true)]
        [InlineData(Block.BKey_Read_Only, Trailer.BKey_Write, false, true)]
        [InlineData(Block.AKey_Read_Only_BKey_Read_Only, Trailer.AKey_Read_Write_BKey_Read_Only, false, true)]
        [InlineData(Block.AKey_Write_BKey_Write, Trailer.AKey_Read_Write_BKey_Read_Only, false, false)]
        public void CustomData_KeyThatWritesAndReadsUnderEachAccessSetting(Block block, Trailer trailer, bool rewrites, bool reads)
        {
            string r = b.Reader("blank1k");
            // The same transport keys and access settings are applied to all three orders, so only
            // the first order's trailer change differs.
            Action<MiFareKeySet, MiFareMemoryMapLocation, MiFareMemoryMapConfig> transportKeys = (k, l, m) =>
            {
                k.HidAccessKeySetConfig = "Custom";
                k.AuthKeyA.OID = Bench.Oid["TA"];
                k.AuthKeyB.OID = Bench.Oid["TB"];
                l.BlockAccess = block;
                l.SectorTrailerAccess = trailer;
            };
            // Only the first write sets ModifySectorTrailerAccessConditions, so sector 4's trailer
            // carries the tested setting when the second write and the read run.
            var first = CustomOrder("write-custom", (k, l, m) => { transportKeys(k, l, m); m.ModifySectorTrailerAccessConditions = true; });
            first.CustomInfo.CurrentValue = Bench.Bytes(D1);
            Assert.True(b.Execute(first, r));
            var second = CustomOrder("write-custom", transportKeys);
            second.CustomInfo.CurrentValue = Bench.Bytes(D2);
            // When the access setting refuses the rewrite, Execute fails and block 16 keeps D1.
            // For example, BKey_Read_Only with BKey_Write cannot be rewritten but can still be
            // read.
            Assert.Equal(rewrites, b.Execute(second, r));
            Assert.Equal(rewrites ? D2 : D1, Bench.Block(r, 16));
            var read = CustomOrder("read-custom", transportKeys);
            Assert.Equal(reads, b.Execute(read, r));
            // A failed read leaves Data empty, which shows as "".
            Assert.Equal(reads ? Bench.Block(r, 16) : "", Bench.Hex(read.Data));
        }

        // Reading custom data: the location's trailer key first, then the other; keys must be defined.
        [Theory]
        [InlineData(MifareKeyType.B, "TA", "TB", "")]                     // key B cannot authenticate a factory trailer: A can
        [InlineData(MifareKeyType.A, "C1", "TB", "Error occurs while modifying sector trailer: unable to authenticate another sector.")]
        [InlineData(MifareKeyType.A, Undefined, "TB", "Authentication key A not defined.")]
        [InlineData(MifareKeyType.A, "C1", Undefined, "Authentication key B not defined.")]
        public void ReadCustomData_TrailerKeyFallBack(MifareKeyType trailerKey, string keyA, string keyB, string error)
        {
            // Block 16 (sector 4 block 0) is preloaded with D1 so the read has known data to
            // return.
            string r = b.Reader("blank1k", "block 16 = " + D1);
            var read = CustomOrder("read-custom", (k, l, m) =>
            {
                // Names missing from Bench.Oid are used as raw OIDs, which lets Undefined reach
                // the order unchanged.
                k.AuthKeyA.OID = Bench.Oid.ContainsKey(keyA) ? Bench.Oid[keyA] : keyA;
                k.AuthKeyB.OID = Bench.Oid.ContainsKey(keyB) ? Bench.Oid[keyB] : keyB;
                l.AuthKeySectorTrailer = trailerKey;
            });
            string message;
            // Execute must succeed exactly when no error is expected, and it must give that error
            // text.
            Assert.Equal(error == "", b.Execute(read, r, out message));
            Assert.Equal(error, message);
            Assert.Equal(error == "" ? D1 : "", Bench.Hex(read.Data));
        }

        // Harmless mistake: writing over an existing credential with "allow overwrite" off. With
        // another key set, the SO application's Standard keys are first rolled to that set's.
        [Theory]
        [InlineData("sio", "Standard", false)]
        [InlineData("sio", "Standard", true)]
        [InlineData("legacy", "Standard", false)]
        [InlineData("legacy", "Standard", true)]
        [InlineData("sio", "Site1", false)]
        [InlineData("sio", "Site1", true)]
        public void WriteOverAnExistingCredential_OnlyWithAllowOverwrite(string kind, string keySet, bool allow)
        {
            string r = b.Reader("blank1k"), error;
            Assert.True(b.Run("write-" + kind, r));
            // The SIO credential is checked in block 9 (sector 2 block 1) and the legacy
            // credential in block 5 (sector 1 block 1).
            int block = kind == "sio" ? 9 : 5;
            string before = Bench.Block(r, block);
            var again = b.Order("write-" + kind, o =>
            {
                ((MiFareKeySet)o.KeySet).HidAccessKeySetConfig = keySet;
                o.AllowOverwriteExistingData = allow;
                // The card number changes to 777, so an overwrite gives a PAC different from the
                // one stored in before.
                o.FormatInfo.Parameters.First(p => p.Name == "Card Number").Value = "777";
            });
            Assert.Equal(allow, b.Execute(again, r, out error));
            Assert.Equal(allow, error == "");
            string pac = Bench.PackedBlock(b.Pac(again));
            // The legacy block holds "4C1A" followed by the first 28 hex characters of the packed
            // PAC, which makes 4 + 28 = 32.
            Assert.Equal(allow ? (kind == "sio" ? pac : "4C1A" + pac.Substring(0, 28)) : before, Bench.Block(r, block));
            if (kind == "sio")
                Assert.Equal(allow && keySet == "Site1" ? Bench.Trailer(r, "1A", WorkOrderTests.AppAccess, "1B")
                    : Bench.Trailer(r, "SA", WorkOrderTests.AppAccess, "SB"), Bench.Block(r, 11));
        }

        // Harmless mistake: a key the work order needs is missing from the key store; the card is untouched.
        [Theory]
        [InlineData("MifareDefaultReaderToCardKey1", "write-sio", "Authentication key A not defined.")]
        [InlineData("MasterHidAccessKey2", "write-sio", "New key B write key not defined.")]
        [InlineData("DummyKey1", "write-sio", "Error occurs while encrypted the smart object.")]
        [InlineData("MasterHidAccessKey1", "write-sio", "New key A authentication key not defined.")]
        [InlineData("MigrateReadKeyAToHidAccessKeyAKey", "write-legacy", "New key A authentication key not defined.")]
        [InlineData("MasterHidAccessKey3", "read-sio", "MAD sector key A not defined.")]
        public void KeyNotInTheKeyStore_GivesItsErrorMessage(string keyIdentifier, string order, string message)
        {
            // The filter drops the key-store line starting with "Set Standard <identifier> ", so
            // this bench has no such key.
            using (var bench = new Bench(line => !line.StartsWith("Set Standard " + keyIdentifier + " ")))
            {
                string r = bench.Reader("blank1k"), before = File.ReadAllText(r), error;
                Assert.False(bench.Execute(bench.Order(order), r, out error));
                Assert.Equal(message, error);
                // A failing key lookup must leave the card file byte-for-byte unchanged.
                Assert.Equal(before, File.ReadAllText(r));
            }
        }

        // Harmless mistake: no card in the field.
        [Fact]
        public void NoCard_CardNotPresent()
        {
            string error;
            Assert.False(b.Execute(b.Order("write-sio"), b.Reader("empty"), out error));
            // With an empty reader, Execute fails with this exact message.
            Assert.Equal("Card not present.", error);
        }
    }
}
