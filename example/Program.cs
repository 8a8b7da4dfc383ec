// The example host: does the part of the card-encoding host program that loads the MIFARE plug-in,
// and nothing beyond it. Run from the repository root (see README.md):
//   info READER                        the plug-in's identity and its card and SAM queries
//   run WORKORDER READER [DATA-HEX]    load a saved work order and execute it
//   edit WORKORDER READER              edit a work order (new if the file is missing) in the wizard
// READER is the path of a reader file of the encoder stand-in. The key file, the formats folder and
// the program-data folder default to stubs/samples/keys.txt, stubs/samples/formats and programdata,
// or are taken from MIFARE_KEYS, MIFARE_FORMATS and MIFARE_PROGRAMDATA.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using ELBETO.UniversalProgrammer.Base;
using ELBETO.UniversalProgrammer.MiFareUniversalPlugin;

namespace Example
{
    public class ExampleHost
    {
        public ITechnologyPlugin Plugin { get; }
        public EncoderKeyReference Keys { get; }
        public IFormatStore Formats { get; }

        public ExampleHost(string programDataDir, string keyFile, string formatsDir)
        {
            // The connection string on the next line names host.db inside this folder, so the
            // folder is created first; an existing folder is left as it is.
            Directory.CreateDirectory(programDataDir);
            Plugin = new MiFareTechnologyPlugin();
            Plugin.SetProgramDataRootDirectory(programDataDir);
            // With the default folder this gives "Data Source=programdata" joined by the
            // platform's path separator to "host.db".
            Plugin.SetDatabaseConnString("Data Source=" + Path.Combine(programDataDir, "host.db"));
            Keys = EncoderKeyReference.Load(keyFile);
            Formats = new FormatStore(formatsDir);
        }

        public WorkOrderExecuteInfo ExecuteInfo(string reader, TextWriter output)
        {
            // Each progress report prints as one line indented two spaces, with the percentage
            // right-aligned in three columns: 45 and "Reading" print "   45% Reading".
            return new WorkOrderExecuteInfo(reader, Keys, Formats, new ProgressNotifier((message, percent) => output.WriteLine($"  {percent,3}% {message}")));
        }

        public IWorkOrderInstruction Load(string path)
        {
            // An empty instruction from the plug-in is filled from the file, so only files that
            // this plug-in's instruction can read will load.
            IWorkOrderInstruction instruction = Plugin.CreateWorkOrderInstruction();
            using (XmlReader reader = XmlReader.Create(path))
            {
                // MoveToContent skips the XML declaration and whitespace so that ReadXml starts on
                // the root element, the WorkOrderInstruction element that Save writes.
                reader.MoveToContent();
                instruction.ReadXml(reader);
            }
            return instruction;
        }

        public void Save(IWorkOrderInstruction instruction, string path)
        {
            using (XmlWriter writer = XmlWriter.Create(path, new XmlWriterSettings { Indent = true }))
            {
                // Save writes the wrapping element itself and lets the instruction write only what
                // goes inside it, so a file written here loads again through Load.
                writer.WriteStartElement("WorkOrderInstruction");
                instruction.WriteXml(writer);
                writer.WriteEndElement();
            }
        }

        public void Info(string reader, TextWriter o)
        {
            // The key file's secure channel key is passed to every card query below.
            string key = Keys.SecureChannelKey;
            o.WriteLine($"Plug-in {Plugin.PluginID}: {Plugin} - {Plugin.PluginDescription}");
            o.WriteLine($"Supports legacy {Plugin.SupportsLegacyCredentials}, custom data {Plugin.SupportsCustomData}, key creation {Plugin.SupportsKeyCreation}, memory mapping {Plugin.SupportsMemoryMapping}, app PIN {Plugin.SupportsHidAppPinEntry}, unique CSN {Plugin.SupportsUniqueCSN}; image {Plugin.LargePluginImage.Width}x{Plugin.LargePluginImage.Height}");
            IWorkOrderInstruction instruction = Plugin.CreateWorkOrderInstruction();
            o.WriteLine($"New objects: {Plugin.CreateKeySet().GetType().Name}, {Plugin.CreateMemoryMapConfiguration().GetType().Name}, {instruction.GetType().Name} ({instruction.InstructionType} {instruction.DataType} {instruction.CredentialType})");
            byte[] csn;
            // Hex gives an empty string for a null CSN, so when no serial number comes back,
            // nothing prints after the result.
            o.WriteLine($"ConnectToCard: {Plugin.ConnectToCard(reader, key, out csn)} {Hex(csn)}");
            o.WriteLine($"ReadCSN: {Hex(Plugin.ReadCSN(reader, key))}");
            o.WriteLine($"Card configuration: {Plugin.GetCardConfigurationDescription(reader, key)}");
            o.WriteLine($"IsGenuine: {Plugin.IsGenuine(reader, key)}");
            string cardInfo = string.Empty;
            // cardInfo starts empty so that it has a value to print when GetCardInfo throws; the
            // exception's message takes the place of the result and the report goes on.
            try { o.WriteLine($"GetCardInfo: {Plugin.GetCardInfo(reader, key, out cardInfo)}"); }
            catch (Exception ex) { o.WriteLine($"GetCardInfo: {ex.Message}"); }
            // Write, not WriteLine: the card info text prints exactly as returned, so any line
            // breaks come from it.
            o.Write(cardInfo);
            o.WriteLine($"Applet version: {Plugin.GetAppletVersion(reader)?.ToString() ?? "none"}");
            Dictionary<string, int> counters;
            o.WriteLine($"Credential counters: {Plugin.GetCredentialCounters(reader, key, out counters)}");
            // Each counter prints on its own line, with its value right-aligned in five columns
            // before its name.
            foreach (var counter in counters)
                o.WriteLine($"  {counter.Value,5}  {counter.Key}");
        }

        public bool Run(string workOrder, string reader, string dataHex, TextWriter o)
        {
            IWorkOrderInstruction instruction = Load(workOrder);
            // The secure channel key from the key file is placed on the loaded instruction before
            // the key lookup and Execute use it.
            instruction.SecureChannelKey = Keys.SecureChannelKey;
            WorkOrderExecuteInfo executeInfo = ExecuteInfo(reader, o);
            // A null or empty DATA-HEX leaves the data and custom value saved in the work order
            // untouched.
            if (!string.IsNullOrEmpty(dataHex))
            {
                // Custom data is the custom field's current value; a PAC given as data has no format.
                if (instruction.DataType == DataType.Custom)
                    instruction.CustomInfo.CurrentValue = Helper.HexStringToByteArray(dataHex);
                else
                {
                    instruction.Data = Helper.HexStringToByteArray(dataHex);
                    // executeInfo was built just above for this run only, so clearing its format
                    // store affects nothing else.
                    executeInfo.FormatStore = null;
                }
            }
            IList<string> keySetNames;
            // The key lookup only feeds the report; a null key name prints as "(none)".
            IList<string> keys = instruction.GetReferencedKeyInfo(executeInfo, out keySetNames);
            o.WriteLine($"Keys: {string.Join(" ", keys.Select(k => k ?? "(none)"))}");
            o.WriteLine($"Key sets: {string.Join(" ", keySetNames)}");
            string errorMsg;
            // The CSN and data lines print whether Execute succeeded or not, and Main turns the
            // returned result into exit code 0 or 1.
            bool ok = instruction.Execute(executeInfo, out errorMsg);
            o.WriteLine(ok ? "Success" : $"Failed: {errorMsg}");
            o.WriteLine($"CSN: {Hex(instruction.CardSerialNumber)}");
            o.WriteLine($"Data: {Hex(instruction.Data)}");
            return ok;
        }

        public bool Edit(string workOrder, string reader)
        {
            // When no file exists at the path, the wizard starts from a new instruction; otherwise
            // the saved one is the starting point.
            IWorkOrderInstruction instruction = File.Exists(workOrder) ? Load(workOrder) : Plugin.CreateWorkOrderInstruction();
            IWorkOrderInstruction edited = Plugin.EditWorkOrderInstruction(new List<IWorkOrderInstruction>(), instruction, ExecuteInfo(reader, Console.Out));
            // A null result counts as cancelled and nothing is written; otherwise the file at the
            // path is created or overwritten.
            if (edited != null)
                Save(edited, workOrder);
            return edited != null;
        }

        private static string Hex(byte[] bytes)
        {
            // BitConverter gives bytes as "0A-1B"; dropping the dashes leaves "0A1B", and a null
            // array gives an empty string.
            return bytes == null ? string.Empty : BitConverter.ToString(bytes).Replace("-", string.Empty);
        }
    }

    internal static class Program
    {
        /// <summary>
        /// Main runs in a single-threaded apartment, which the Windows Forms edit wizard expects.
        /// </summary>
        [STAThread]
        private static int Main(string[] args)
        {
            // info needs two arguments and every other command needs three: "info r" passes, while
            // "run a.xml" stops here with exit code 2.
            if (args.Length < 2 || (args[0] != "info" && args.Length < 3))
            {
                Console.Error.WriteLine("usage: Example.exe info READER | run WORKORDER READER [DATA-HEX] | edit WORKORDER READER");
                return 2;
            }
            // Each environment variable overrides its default only when it is set, because ??
            // replaces null alone; a variable set to an empty string is used as given.
            var host = new ExampleHost(
                Environment.GetEnvironmentVariable("MIFARE_PROGRAMDATA") ?? "programdata",
                Environment.GetEnvironmentVariable("MIFARE_KEYS") ?? Path.Combine("stubs", "samples", "keys.txt"),
                Environment.GetEnvironmentVariable("MIFARE_FORMATS") ?? Path.Combine("stubs", "samples", "formats"));
            switch (args[0])
            {
                case "info":
                    host.Info(args[1], Console.Out);
                    return 0;
                case "run":
                    // Exit codes are 0 for success, 1 when the work order fails and 2 for a usage
                    // error or unknown command.
                    return host.Run(args[1], args[2], args.Length > 3 ? args[3] : null, Console.Out) ? 0 : 1;
                case "edit":
                    // Edit exits with 0 whether it saved or was cancelled; only the printed
                    // message differs.
                    Console.WriteLine(host.Edit(args[1], args[2]) ? "Saved " + args[1] : "Cancelled");
                    return 0;
            }
            // Reached only by a command other than info, run or edit that came with at least three
            // arguments.
            Console.Error.WriteLine("unknown command " + args[0]);
            return 2;
        }
    }
}
