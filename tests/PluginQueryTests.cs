// Jobs 1-10 of JOBS.md: the plug-in's identity and its card and SAM queries (example "info"),
// with the key probes of GetCardInfo and the wrong secure-channel key.
using System;
using System.Collections.Generic;
using System.Linq;
using ELBETO.UniversalProgrammer.Base;
using ELBETO.UniversalProgrammer.MiFareUniversalPlugin;
using Xunit;

namespace Tests
{
    /// <summary>
    /// xUnit builds a new instance for each test, so every test gets a fresh Bench, and Dispose
    /// releases it afterwards.
    /// </summary>
    public sealed class PluginQueryTests : IDisposable
    {
        private const string SecureChannelError = "Error encountered while creating secure channel.";
        private readonly Bench b = new Bench();

        private ITechnologyPlugin Plugin => b.Host.Plugin;

        public void Dispose() => b.Dispose();

        [Fact]
        public void J01_IdentifiesThePlugin()
        {
            Assert.Equal(2u, Plugin.PluginID);
            Assert.Equal("MIFARE Classic", Plugin.PluginName);
            Assert.Equal(Plugin.PluginName, Plugin.ToString());
            Assert.False(string.IsNullOrWhiteSpace(Plugin.PluginDescription));
            // The six capability flags are compared in the order listed, so only
            // SupportsHidAppPinEntry is expected false.
            Assert.Equal(new[] { true, true, true, true, false, true }, new[] { Plugin.SupportsLegacyCredentials, Plugin.SupportsCustomData,
                Plugin.SupportsKeyCreation, Plugin.SupportsMemoryMapping, Plugin.SupportsHidAppPinEntry, Plugin.SupportsUniqueCSN });
            // The large plug-in image is expected to be a 1 by 1 image.
            Assert.Equal(new[] { 1, 1 }, new[] { Plugin.LargePluginImage.Width, Plugin.LargePluginImage.Height });
        }

        [Fact]
        public void J02_HostSettings_LogUnderProgramDataAndConnectionStringHandedOn()
        {
            // The host's connection string must point at host.db inside the bench's ProgramData
            // directory, with the "Data Source=" prefix.
            Assert.Equal("Data Source=" + System.IO.Path.Combine(b.ProgramData, "host.db"), SQLiteDbConfiguration.ConnString);
            string empty = b.Reader("empty");
            Assert.Null(Plugin.GetAppletVersion(empty));           // an event
            Assert.False(b.Run("read-csn", empty));                // an exception (no card)
            Assert.Contains("MIFARE applet not loaded", b.Log);
            Assert.Contains("[Error] MiFareWorkInstruction: HidGlobal.Asn1.Messaging.Artemis.Support.ArtemisMessageException", b.Log);
        }

        [Fact]
        public void J03_ConnectToCard_CsnWithCardAndQuietFalseWithout()
        {
            byte[] csn;
            // The blank1k sample card gives the CSN 1A2B3C4D.
            Assert.True(Plugin.ConnectToCard(b.Reader("blank1k"), b.Key, out csn));
            Assert.Equal("1A2B3C4D", Bench.Hex(csn));
            Assert.False(Plugin.ConnectToCard(b.Reader("empty"), b.Key, out csn));
            // On a failed connect, the out CSN is an empty array, not null, since Assert.Empty
            // would fail on null.
            Assert.Empty(csn);
            // A missing card is a quiet false, and nothing is logged at Error level.
            Assert.DoesNotContain("[Error]", b.Log);
        }

        [Theory]
        [InlineData("blank4k", "92A3B4C5")]
        [InlineData("empty", "")]
        public void J04_ReadCsn(string reader, string csn)
        {
            // With no card, ReadCSN gives an empty array, which Bench.Hex turns into "".
            Assert.Equal(csn, Bench.Hex(Plugin.ReadCSN(b.Reader(reader), b.Key)));
        }

        [Theory]
        [InlineData("blank1k", "Type: TypeClassic1k")]
        [InlineData("blank4k", "Type: TypeClassic4k")]
        [InlineData("mini", "Type: TypeClassicMini")]
        [InlineData("empty", "")]
        public void J05_CardConfigurationDescription(string reader, string description)
        {
            // The mini card is a blank1k reader with "card type = mini" and blocks 20 to 63 each
            // marked "-". Enumerable.Range(20, 44) yields 20 through 63.
            string path = reader == "mini"
                ? b.Reader("blank1k", new[] { "card type = mini" }.Concat(Enumerable.Range(20, 44).Select(n => $"block {n} = -")).ToArray())
                : b.Reader(reader);
            Assert.Equal(description, Plugin.GetCardConfigurationDescription(path, b.Key));
        }

        [Theory]
        [InlineData("genuine1k", true)]
        [InlineData("blank1k", false)]
        public void J06_IsGenuine(string reader, bool genuine)
        {
            Assert.Equal(genuine, Plugin.IsGenuine(b.Reader(reader), b.Key));
        }

        [Fact]
        public void J07_GetCardInfo_GenuineLineAndOneLinePerMadEntry()
        {
            string reader = b.Reader("genuine1k");
            // The SO write runs first, so the card has a MAD entry for sector 2 before GetCardInfo
            // reads it.
            Assert.True(b.Run("write-sio", reader));
            string info;
            Assert.True(Plugin.GetCardInfo(reader, b.Key, out info));
            string[] lines = info.Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
            Assert.Equal("Is GenuineHIDCard: True", lines[0]);
            // The prefix is whatever comes before the last "1/0" on the sector-1 line. For a line
            // "Sector AID 1/0" it would be "Sector AID ".
            string prefix = lines[1].Substring(0, lines[1].LastIndexOf("1/0"));   // the sector/AID line's label
            Assert.Equal(Enumerable.Range(1, 15).Select(s => prefix + s + "/" + (s == 2 ? 317 : 0)), lines.Skip(1).Take(15));
            Assert.Equal("Credential Type:Genuine ELBETO", lines[16]);
            // 1 genuine line, 15 sector lines and 1 credential line add up to 17.
            Assert.Equal(17, lines.Length);
            Assert.False(Plugin.GetCardInfo(b.Reader("empty"), b.Key, out info));   // no card
            Assert.DoesNotContain("[Error]", b.Log);
        }

        // Without a MAD: legacy key A on sector 1 -> legacy line; transport key A and no legacy
        // credential -> custom line; transport key A and a readable legacy credential -> no line.
        [Theory]
        [InlineData("block 7 = 2D4A9F7E13C6787788008B5C3E1F7A20", "Credential Type:ELBETO Legacy Profile")]
        [InlineData("block 7 = FFFFFFFFFFFFFF078069FFFFFFFFFFFF", "Credential Type:Custom")]
        [InlineData("block 5 = 4C1A09181CC000000000000000000000", null)]
        public void GetCardInfo_WithoutMad_KeyProbesGiveTheApplicationLine(string sector1, string line)
        {
            string info;
            // The theory's sector-1 line is passed as an extra reader line that overrides the
            // blank1k card's contents.
            Assert.True(Plugin.GetCardInfo(b.Reader("blank1k", sector1), b.Key, out info));
            // The null expected line is filtered out, so in the third case only the genuine line
            // is expected.
            Assert.Equal(new[] { "Is GenuineHIDCard: False", line }.Where(l => l != null),
                info.Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries));
        }

        [Fact]
        public void J08_AppletVersion_OrNullWithAnInformationLine()
        {
            Assert.Equal(new Version(1, 2, 0), Plugin.GetAppletVersion(b.Reader("blank1k")));
            // A successful version read logs no "applet not loaded" line.
            Assert.DoesNotContain("applet not loaded", b.Log);
            Assert.Null(Plugin.GetAppletVersion(b.Reader("empty")));
            Assert.Contains("[Information] MiFareTechnologyPlugin: Unable to get version info.  MIFARE applet not loaded to SAM.", b.Log);
        }

        [Fact]
        public void J09_CredentialCounters_DescriptionAndRemainingCount()
        {
            Dictionary<string, int> counters;
            // The reader lines set the KeyRolling counter to 7 and mark SoGenuine with "-".
            // GetCredentialCounters still returns four entries.
            Assert.True(Plugin.GetCredentialCounters(b.Reader("blank1k", "sam counter KeyRolling = 7", "sam counter SoGenuine = -"), b.Key, out counters));
            Assert.Equal(4, counters.Count);
            // Counters are keyed by their description text, not by name.
            Assert.Equal(7, counters["Reset the counter to its max value. Requires a PowerCoil 5.0 OMNIKEY desktop reader."]);
            Assert.Equal(100, counters["Assume the card has not been used and set the counter to its max"]);
        }

        // Harmless mistake of jobs 3-9 (and of a work order): a secure-channel key the SAM rejects.
        [Theory]
        [InlineData("ConnectToCard")]
        [InlineData("ReadCSN")]
        [InlineData("GetCardConfigurationDescription")]
        [InlineData("IsGenuine")]
        [InlineData("GetCardInfo")]
        [InlineData("GetCredentialCounters")]
        [InlineData("Execute")]
        public void WrongSecureChannelKey_LogsSecureChannelErrorAndGivesFalseOrEmpty(string query)
        {
            string reader = b.Reader("genuine1k"), wrong = "FFEEDDCCBBAA99887766554433221100", text;
            byte[] csn;
            Dictionary<string, int> counters;
            // The order is built for every case, but only the Execute branch uses it.
            var order = b.Order("write-sio", o => o.SecureChannelKey = wrong);
            // Each branch folds the call's result and any output it produced into one bool, so a
            // true return, a CSN, a description, info text or counters would all fail the
            // assertion.
            bool result =
                query == "ConnectToCard" ? Plugin.ConnectToCard(reader, wrong, out csn) || csn.Length > 0 :
                query == "ReadCSN" ? Plugin.ReadCSN(reader, wrong).Length > 0 :
                query == "GetCardConfigurationDescription" ? Plugin.GetCardConfigurationDescription(reader, wrong) != "" :
                query == "IsGenuine" ? Plugin.IsGenuine(reader, wrong) :
                query == "GetCardInfo" ? Plugin.GetCardInfo(reader, wrong, out text) || text != "" :
                query == "GetCredentialCounters" ? Plugin.GetCredentialCounters(reader, wrong, out counters) || counters.Count > 0 :
                order.Execute(b.Host.ExecuteInfo(reader, b.Output), out text) || Bench.Block(reader, 11) != "FFFFFFFFFFFFFF078069FFFFFFFFFFFF";
            Assert.False(result);
            Assert.Contains("[Error] " + (query == "Execute" ? "MiFareWorkInstruction" : "MiFareTechnologyPlugin") + ": " + SecureChannelError, b.Log);
        }

        [Fact]
        public void J10_CreatesMifareObjectsWithTheirDefaults()
        {
            var keySet = Assert.IsType<MiFareKeySet>(Plugin.CreateKeySet());
            // A new key set uses the Standard configuration, with the TA OID as auth key A and the
            // SE OID as the SO encryption key.
            Assert.Equal("Standard " + Bench.Oid["TA"] + " " + Bench.Oid["SE"], $"{keySet.HidAccessKeySetConfig} {keySet.AuthKeyA.OID} {keySet.SOEncryptionKey.OID}");
            var location = Assert.IsType<MiFareMemoryMapConfig>(Plugin.CreateMemoryMapConfiguration()).SelectedMemoryLocations.Single();
            // The default memory map has one location: sector 1, blocks 0 to 2.
            Assert.Equal("1 0 2", $"{location.SectorNumber} {location.StartBlockNumber} {location.EndBlockNumber}");
            var order = Assert.IsType<MiFareWorkInstruction>(Plugin.CreateWorkOrderInstruction());
            // A new work order is a Write for plug-in 2, with MiFare key-set and memory-map types
            // and the SO in sector 2.
            Assert.Equal("2 Write MiFareKeySet MiFareMemoryMapConfig 2", $"{order.PluginID} {order.InstructionType} {order.KeySet.GetType().Name} " +
                $"{order.MemoryMapConfig.GetType().Name} {order.MifareGenuineSo.SoSectorNumber}");
        }
    }
}
