// Shared test bench: the example host on a temp folder (program data, copies of the sample reader
// files, optionally a trimmed key store), and readers of the card state the encoder stand-in
// persists in a reader file ("block N = ..." and "sam key OID = ..." lines).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ELBETO.UniversalProgrammer.Base;
using ELBETO.UniversalProgrammer.MiFareUniversalPlugin;
using Example;
using Xunit;

// The host's Logging is a process-wide singleton.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public sealed class Bench : IDisposable
    {
        /// <summary>Key OIDs (contract.md) by short name: T transport, S SO, M MAD, L legacy, 1 key set Site1, C customer.</summary>
        public static readonly Dictionary<string, string> Oid = new Dictionary<string, string>
        {
            { "TA", "0B010101" }, { "TB", "0B010102" }, { "SA", "0B020101" }, { "SB", "0B020102" }, { "SE", "0C0301" },
            { "MA", "0B030201" }, { "MB", "0B030301" }, { "LA", "0B030101" }, { "LB", "0B030102" },
            { "1A", "0B040101" }, { "1B", "0B040102" }, { "1E", "0C0401" }, { "1M", "0B040301" }, { "C1", "0D010001" }, { "C2", "0D010002" },
        }.ToDictionary(p => p.Key, p => "2B0601040181E43801010201" + p.Value);

        public static readonly string Samples = Path.Combine(FindRoot(), "stubs", "samples");
        public readonly string Dir = Path.Combine(Path.GetTempPath(), "mifare-tests-" + Guid.NewGuid().ToString("N"));
        public readonly ExampleHost Host;
        public readonly StringWriter Output = new StringWriter();   // what the host printed
        private int readers;

        public Bench(Func<string, bool> keyStoreLines = null)
        {
            Directory.CreateDirectory(Dir);
            string keys = Path.Combine(Samples, "keys.txt");
            if (keyStoreLines != null)
                File.WriteAllLines(keys = Path.Combine(Dir, "keys.txt"), File.ReadAllLines(Path.Combine(Samples, "keys.txt")).Where(keyStoreLines));
            Host = new ExampleHost(ProgramData, keys, Path.Combine(Samples, "formats"));
        }

        public string ProgramData => Path.Combine(Dir, "programdata");
        public string Log => File.Exists(Path.Combine(ProgramData, "Logs", "plugin.log")) ? File.ReadAllText(Path.Combine(ProgramData, "Logs", "plugin.log")) : "";
        public string Key => Host.Keys.SecureChannelKey;

        /// <summary>A copy of a sample reader; each item "name = value" replaces (or adds) that line, "name = -" removes it.</summary>
        public string Reader(string sample, params string[] items)
        {
            List<string> lines = File.ReadAllLines(Path.Combine(Samples, "readers", sample + ".txt")).ToList();
            foreach (string item in items)
            {
                int i = lines.FindIndex(l => l.StartsWith(item.Substring(0, item.IndexOf('=') + 1)));
                if (i >= 0)
                    lines.RemoveAt(i);
                if (!item.EndsWith("= -"))
                    lines.Insert(i >= 0 ? i : lines.Count, item);
            }
            string path = Path.Combine(Dir, sample + "-" + ++readers + ".txt");
            File.WriteAllLines(path, lines);
            return path;
        }

        public static string WorkOrderFile(string name) => Path.Combine(Samples, "workorders", name + ".xml");

        /// <summary>A sample work order loaded by the host, then changed.</summary>
        public MiFareWorkInstruction Order(string name, Action<MiFareWorkInstruction> change = null)
        {
            var order = (MiFareWorkInstruction)Host.Load(WorkOrderFile(name));
            change?.Invoke(order);
            return order;
        }

        /// <summary>The example's "run" command on a sample work order.</summary>
        public bool Run(string name, string reader, string dataHex = null) => Host.Run(WorkOrderFile(name), reader, dataHex, Output);

        /// <summary>Executes a work order as the example host does.</summary>
        public bool Execute(IWorkOrderInstruction order, string reader, out string error)
        {
            order.SecureChannelKey = Key;
            return order.Execute(Host.ExecuteInfo(reader, Output), out error);
        }

        public bool Execute(IWorkOrderInstruction order, string reader)
        {
            string error;
            return Execute(order, reader, out error);
        }

        /// <summary>The PAC the sample format gives for a work order's format values.</summary>
        public bool[] Pac(IWorkOrderInstruction order) => Host.Formats.GenerateFormatData(order.FormatInfo);

        public static string Block(string reader, int n) => Item(reader, "block " + n) ?? new string('0', 32);

        /// <summary>A sector trailer made of the SAM's values of two keys and the access bytes.</summary>
        public static string Trailer(string reader, string keyA, string access, string keyB) =>
            Item(reader, "sam key " + Oid[keyA]) + access + Item(reader, "sam key " + Oid[keyB]);

        /// <summary>The MAD1 directory (blocks 1 and 2) and a sector's AID entry in a directory.</summary>
        public static byte[] Mad(string reader) => Bytes(Block(reader, 1) + Block(reader, 2));
        public static string MadEntry(byte[] dir, int sector) => Hex(dir.Skip(2 * sector).Take(2).ToArray());

        /// <summary>The MAD CRC-8 (preset C7, polynomial 1D, MSB first) over a directory but its byte 0.</summary>
        public static byte MadCrc(byte[] dir)
        {
            int crc = 0xC7;
            foreach (byte b in dir.Skip(1))
            {
                crc ^= b;
                for (int k = 0; k < 8; k++)
                    crc = (crc & 0x80) != 0 ? ((crc << 1) ^ 0x1D) & 0xFF : (crc << 1) & 0xFF;
            }
            return (byte)crc;
        }

        /// <summary>Bits packed MSB first into a 16-byte block (hex).</summary>
        public static string PackedBlock(bool[] bits)
        {
            var block = new byte[16];
            for (int i = 0; i < bits.Length; i++)
                block[i / 8] |= (byte)(bits[i] ? 0x80 >> (i % 8) : 0);
            return Hex(block);
        }

        public static byte[] Bytes(string hex) => Enumerable.Range(0, hex.Length / 2).Select(i => Convert.ToByte(hex.Substring(2 * i, 2), 16)).ToArray();
        public static string Hex(byte[] bytes) => BitConverter.ToString(bytes).Replace("-", "");

        private static string Item(string reader, string name)
        {
            string line = File.ReadAllLines(reader).FirstOrDefault(l => l.StartsWith(name + " ="));
            return line?.Substring(line.IndexOf('=') + 1).Split('#')[0].Replace(" ", "");
        }

        private static string FindRoot()
        {
            // CodeBase: the assembly's own folder even when the runner shadow-copies it.
            string dir = Path.GetDirectoryName(new Uri(typeof(Bench).Assembly.CodeBase).LocalPath);
            while (dir != null && !Directory.Exists(Path.Combine(dir, "stubs", "samples")))
                dir = Path.GetDirectoryName(dir);
            return dir ?? throw new DirectoryNotFoundException("No stubs/samples above the test assembly.");
        }

        public void Dispose()
        {
            try { Directory.Delete(Dir, true); }
            catch (IOException) { }
        }
    }
}
