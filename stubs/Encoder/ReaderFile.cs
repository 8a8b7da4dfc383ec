// Stand-in for the encoder hardware: a reader with a SAM and a MIFARE Classic card in its field,
// kept in a plain-text reader file that a user can read and edit. The reader name is the file's path.
//
// Reader file format: one item per line, "name = value". Blank lines and lines starting with '#'
// are ignored, and so is a '#' comment after a value. Hex values may contain spaces.
//   sam channel-key = <32 hex digits>     the secure-channel key StartSecureSession must match
//   sam applet = <version> | none         version of the SAM's MIFARE applet ("none": not loaded)
//   sam counter <CounterType> = <n>       credits left; a counter type not listed has no credits
//   sam key <OID in hex> = <hex value>    the key value the SAM holds for that key OID
//   card type = mini | 1k | 4k | none     the card in the field ("none": the field is empty)
//   card csn = <hex>                      the card serial number a field scan reports
//   block <n> = <32 hex digits>           block n of the card (0-19 mini, 0-63 1k, 0-255 4k);
//                                         a block not listed reads as zeros
// Every change to the card (a block) or to the SAM (a counter) is written back to the file at
// once, replacing that item's line in place. All sessions on one path in a process share one
// state (card and authentication); the file is read again if it changed on disk while no session
// was open.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using HidGlobal.Asn1.Messaging.Artemis;
using HidGlobal.Asn1.Messaging.Artemis.Support;
using HidGlobal.Smartcard.CardEdge.Mifare;
using HidGlobal.Smartcard.Reader.Artemis.Configuration;
using HidGlobal.UniversalEncoder.Stubs.MifareProgrammer;

namespace HidGlobal.Stubs
{
    internal sealed class ReaderState
    {
        private static readonly Dictionary<string, ReaderState> Readers = new Dictionary<string, ReaderState>(StringComparer.Ordinal);

        private readonly string path;
        private readonly List<string> lines = new List<string>();
        private readonly Dictionary<string, int> lineOf = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
        private DateTime stamp;
        private bool loaded;
        private int sessions;

        public string ChannelKey;
        public Version Applet;
        public readonly Dictionary<CounterType, int> Counters = new Dictionary<CounterType, int>();
        public readonly Dictionary<string, byte[]> Keys = new Dictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase);
        public MifareType? CardType;
        public byte[] Csn;
        public byte[][] Blocks;

        /// <summary>Authenticated sector, or -1; and the key it was authenticated with.</summary>
        public int AuthSector = -1;
        public MifareKeyType AuthKey;

        private ReaderState(string path)
        {
            this.path = path;
        }

        public static string FullPath(string readerName)
        {
            try { return Path.GetFullPath(readerName); }
            catch (Exception) { return readerName; }
        }

        /// <summary>Opens a session on the reader at <paramref name="path"/>, loading it if needed.</summary>
        public static ReaderState Open(string path)
        {
            lock (Readers)
            {
                ReaderState state;
                if (!Readers.TryGetValue(path, out state))
                    state = new ReaderState(path);
                if (state.sessions == 0 && (!state.loaded || !File.Exists(path) || File.GetLastWriteTimeUtc(path) != state.stamp))
                {
                    state.loaded = false;
                    state.Load();
                    state.loaded = true;
                }
                Readers[path] = state;
                state.sessions++;
                return state;
            }
        }

        public void Close()
        {
            lock (Readers)
                sessions--;
        }

        public static void EndAuthentication(string path)
        {
            lock (Readers)
            {
                ReaderState state;
                if (Readers.TryGetValue(path, out state))
                    state.AuthSector = -1;
            }
        }

        public void SetBlock(int block, byte[] data)
        {
            Blocks[block] = (byte[])data.Clone();
            SetLine("block " + block, ToHex(data));
        }

        public void SetCounter(CounterType counter, int value)
        {
            Counters[counter] = value;
            SetLine("sam counter " + counter, value.ToString());
        }

        private void SetLine(string name, string value)
        {
            int index;
            if (lineOf.TryGetValue(name, out index))
                lines[index] = name + " = " + value;
            else
            {
                lineOf[name] = lines.Count;
                lines.Add(name + " = " + value);
            }
            File.WriteAllLines(path, lines);
            stamp = File.GetLastWriteTimeUtc(path);
        }

        private void Load()
        {
            if (!File.Exists(path))
                throw new ArtemisMessageException(ErrorCode.EnumType.ReaderNotFound, "No reader file at " + path + ".");
            lines.Clear();
            lineOf.Clear();
            Counters.Clear();
            Keys.Clear();
            ChannelKey = null;
            Applet = null;
            CardType = null;
            Csn = new byte[0];
            AuthSector = -1;
            lines.AddRange(File.ReadAllLines(path));
            stamp = File.GetLastWriteTimeUtc(path);

            var blocks = new Dictionary<int, byte[]>();
            for (int i = 0; i < lines.Count; i++)
            {
                string line = lines[i].Trim();
                if (line.Length == 0 || line[0] == '#')
                    continue;
                int eq = line.IndexOf('=');
                if (eq < 0)
                    throw Bad(i, "'=' is missing");
                string[] name = line.Substring(0, eq).Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                string value = line.Substring(eq + 1).Split('#')[0].Trim();
                string item = string.Join(" ", name).ToLowerInvariant();
                string canonical = string.Join(" ", name);
                try
                {
                    if (item == "sam channel-key")
                        ChannelKey = value.Replace(" ", "");
                    else if (item == "sam applet")
                        Applet = value.Equals("none", StringComparison.OrdinalIgnoreCase) ? null : Version.Parse(value);
                    else if (name.Length == 3 && item.StartsWith("sam counter "))
                    {
                        var counter = (CounterType)Enum.Parse(typeof(CounterType), name[2], true);
                        Counters[counter] = int.Parse(value);
                        canonical = "sam counter " + counter;
                    }
                    else if (name.Length == 3 && item.StartsWith("sam key "))
                        Keys[name[2]] = FromHex(value);
                    else if (item == "card type")
                        CardType = ParseType(value);
                    else if (item == "card csn")
                        Csn = FromHex(value);
                    else if (name.Length == 2 && item.StartsWith("block "))
                    {
                        byte[] block = FromHex(value);
                        if (block.Length != 16)
                            throw new FormatException("a block has 32 hex digits");
                        int number = int.Parse(name[1]);
                        blocks[number] = block;
                        canonical = "block " + number;
                    }
                    else
                        throw new FormatException("unknown item '" + item + "'");
                }
                catch (Exception ex) when (ex is FormatException || ex is ArgumentException || ex is OverflowException)
                {
                    throw Bad(i, ex.Message);
                }
                lineOf[canonical] = i;
            }

            Blocks = new byte[CardType.HasValue ? MifareHelper.BlockCount(CardType.Value) : 0][];
            for (int b = 0; b < Blocks.Length; b++)
                Blocks[b] = new byte[16];
            foreach (var pair in blocks)
            {
                if (pair.Key < 0 || pair.Key >= Blocks.Length)
                    throw new FormatException(path + ": block " + pair.Key + " is outside the card.");
                Blocks[pair.Key] = pair.Value;
            }
        }

        private Exception Bad(int line, string message) => new FormatException(path + " line " + (line + 1) + ": " + message + ".");

        private static MifareType? ParseType(string value)
        {
            switch (value.ToLowerInvariant())
            {
                case "mini": return MifareType.TypeClassicMini;
                case "1k": return MifareType.TypeClassic1k;
                case "4k": return MifareType.TypeClassic4k;
                case "none": return null;
                default: throw new FormatException("card type is mini, 1k, 4k or none");
            }
        }

        public static byte[] FromHex(string hex)
        {
            hex = (hex ?? "").Replace(" ", "");
            if (hex.Length % 2 != 0 || hex.Any(c => !Uri.IsHexDigit(c)))
                throw new FormatException("'" + hex + "' is not hex");
            var bytes = new byte[hex.Length / 2];
            for (int i = 0; i < bytes.Length; i++)
                bytes[i] = Convert.ToByte(hex.Substring(2 * i, 2), 16);
            return bytes;
        }

        public static string ToHex(byte[] bytes) => BitConverter.ToString(bytes).Replace("-", "");
    }
}
