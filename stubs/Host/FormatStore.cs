// Stand-in for the host program's format library: the format files in a folder (see
// CDFFileParser for their layout), installing new ones, and building card data from a format.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ELBETO.PACSFormat;

namespace ELBETO.UniversalProgrammer.Base
{
    public interface IFormatStore
    {
        void LoadFormats();
        List<string> AvailableFormats { get; }
        List<FormatParameter> GetFormatFieldInfo(string formatName, out string numBits);
        CDFFileParser GetFormatInfo(string formatName, out string numBits);
        FormatInstallResult SelectAndInstallFormatFile(IWin32Window owner, out string[] formatNames);
        bool[] GenerateFormatData(Format format);
    }

    /// <summary>The formats in a folder: each "NAME.txt" file is the format NAME.</summary>
    public class FormatStore : IFormatStore
    {
        private const string Extension = ".txt";

        public FormatStore(string folder)
        {
            Folder = folder;
            AvailableFormats = new List<string>();
        }

        public string Folder { get; private set; }

        public List<string> AvailableFormats { get; private set; }

        public void LoadFormats()
        {
            AvailableFormats = Directory.Exists(Folder)
                ? Directory.GetFiles(Folder, "*" + Extension).Select(Path.GetFileNameWithoutExtension).OrderBy(n => n, StringComparer.OrdinalIgnoreCase).ToList()
                : new List<string>();
        }

        /// <summary>The format's fields (without values); an empty list if it is missing or invalid.</summary>
        public List<FormatParameter> GetFormatFieldInfo(string formatName, out string numBits)
        {
            CDFFileParser parser = GetFormatInfo(formatName, out numBits);
            return parser != null ? parser.Parameters : new List<FormatParameter>();
        }

        /// <summary>The parsed format file, or null (logged) if it is missing or invalid.</summary>
        public CDFFileParser GetFormatInfo(string formatName, out string numBits)
        {
            numBits = "0";
            try
            {
                var parser = new CDFFileParser(Path.Combine(Folder, formatName + Extension));
                numBits = parser.NumBits.ToString();
                return parser;
            }
            catch (Exception ex)
            {
                Logging.Instance.LogEvent(this, TraceEventType.Warning, "Format '{0}' not available: {1}", formatName, ex.Message);
                return null;
            }
        }

        /// <summary>Lets the user pick format files and copies the valid ones into the folder.</summary>
        public FormatInstallResult SelectAndInstallFormatFile(IWin32Window owner, out string[] formatNames)
        {
            formatNames = new string[0];
            string[] files;
            using (var dialog = new OpenFileDialog { Title = "Add format", Filter = "Format files (*.txt)|*.txt|All files (*.*)|*.*", Multiselect = true })
            {
                if (dialog.ShowDialog(owner) != DialogResult.OK)
                    return FormatInstallResult.Cancelled;
                files = dialog.FileNames;
            }

            var added = new List<string>();
            try
            {
                Directory.CreateDirectory(Folder);
                foreach (string file in files)
                {
                    new CDFFileParser(file);
                    string name = Path.GetFileNameWithoutExtension(file);
                    string target = Path.Combine(Folder, name + Extension);
                    if (Path.GetFullPath(file) != Path.GetFullPath(target))
                        File.Copy(file, target, true);
                    if (!AvailableFormats.Contains(name))
                    {
                        AvailableFormats.Add(name);
                        added.Add(name);
                    }
                }
            }
            catch (Exception ex)
            {
                Logging.Instance.LogException(this, TraceEventType.Error, ex);
                formatNames = added.ToArray();
                return FormatInstallResult.UnknownError;
            }
            formatNames = added.ToArray();
            return FormatInstallResult.Success;
        }

        /// <summary>
        /// The card data of a format: each field's value MSB-first at its bits (empty value = 0),
        /// then each parity bit over the data bits it covers.
        /// </summary>
        public bool[] GenerateFormatData(Format format)
        {
            if (format == null)
                return new bool[0];
            var bits = new bool[format.BitCount];
            foreach (FormatParameter p in format.Parameters.Where(p => p.Parity == ParityType.None))
            {
                ulong value;
                string error;
                if (!p.TryGetNumber(out value, out error))
                    throw new ArgumentException(error);
                for (int i = 0; i < p.Length; i++)
                    bits[p.StartBit + i] = ((value >> (p.Length - 1 - i)) & 1) != 0;
            }

            foreach (FormatParameter p in format.Parameters.Where(p => p.Parity != ParityType.None))
            {
                int ones = CDFFileParser.CoveredBits(p, format.Parameters, bits.Length).Count(b => bits[b]);
                bits[p.StartBit] = p.Parity == ParityType.Even ? ones % 2 == 1 : ones % 2 == 0;
            }
            return bits;
        }
    }
}
