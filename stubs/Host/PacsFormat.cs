// Stand-in for the host program's card-data (PACS) format library: a format is a list of fields
// (name, first bit, length, value), parity fields included; formats are plain-text files parsed
// by CDFFileParser.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace ELBETO.PACSFormat
{
    public enum FormatInstallResult { Success, UnknownError, Cancelled }

    public enum ParityType { None, Even, Odd }

    /// <summary>One field of a format. Parity fields have no value: it is computed.</summary>
    public class FormatParameter
    {
        public FormatParameter() { Name = string.Empty; Value = string.Empty; }

        public FormatParameter(string name, int startBit, int length)
            : this()
        {
            Name = name;
            StartBit = startBit;
            Length = length;
        }

        public string Name { get; set; }
        public int StartBit { get; set; }
        public int Length { get; set; }

        /// <summary>The field's value as a decimal number (text).</summary>
        public string Value { get; set; }

        public ParityType Parity { get; set; }

        public FormatParameter Clone() { return (FormatParameter)MemberwiseClone(); }

        /// <summary>The value as a number, checked against the field's length; empty is 0.</summary>
        internal bool TryGetNumber(out ulong number, out string error)
        {
            number = 0;
            error = null;
            string text = (Value ?? string.Empty).Trim();
            if (text.Length == 0)
                return true;
            if (!ulong.TryParse(text, NumberStyles.None, CultureInfo.InvariantCulture, out number))
            {
                error = string.Format("'{0}' is not a number (field {1}).", text, Name);
                return false;
            }
            if (Length < 64 && number >> Length != 0)
            {
                error = string.Format("{0} does not fit in field {1} ({2} bits, at most {3}).", number, Name, Length, (1UL << Length) - 1);
                return false;
            }
            return true;
        }
    }

    /// <summary>A named format with its fields (and their values).</summary>
    public class Format
    {
        public Format(string name, List<FormatParameter> parameters)
        {
            FormatName = name ?? string.Empty;
            Parameters = parameters ?? new List<FormatParameter>();
        }

        public string FormatName { get; set; }
        public List<FormatParameter> Parameters { get; private set; }

        /// <summary>Length of the card data: the end of the last field.</summary>
        public int BitCount
        {
            get { return Parameters.Count == 0 ? 0 : Parameters.Max(p => p.StartBit + p.Length); }
        }

        public Format Clone() { return new Format(FormatName, Parameters.Select(p => p.Clone()).ToList()); }
    }

    /// <summary>
    /// Parses a format file: one field per line, "name, first bit, length[, Even|Odd]"; blank and
    /// '#' lines are ignored. A parity field is one bit: Even covers the first half, Odd the second
    /// half of the data bits (the bits that are not parity bits).
    /// </summary>
    public class CDFFileParser
    {
        public CDFFileParser(string path)
        {
            Parameters = new List<FormatParameter>();
            int n = 0;
            foreach (string raw in File.ReadAllLines(path))
            {
                n++;
                string line = raw.Trim();
                if (line.Length == 0 || line.StartsWith("#"))
                    continue;
                string[] f = line.Split(',').Select(s => s.Trim()).ToArray();
                int start, length;
                ParityType parity = ParityType.None;
                if (f.Length < 3 || f[0].Length == 0 || !int.TryParse(f[1], out start) || !int.TryParse(f[2], out length) ||
                    start < 0 || length < 1 || length > 64 ||
                    f.Length > 3 && (!Enum.TryParse(f[3], true, out parity) || parity == ParityType.None || length != 1))
                    throw new FormatException(string.Format("{0}, line {1}: expected 'name, first bit, length[, Even|Odd]' (a parity field is one bit).", Path.GetFileName(path), n));
                Parameters.Add(new FormatParameter(f[0], start, length) { Parity = parity });
            }

            NumBits = new Format(string.Empty, Parameters).BitCount;
            var parities = Parameters.Where(p => p.Parity != ParityType.None).ToList();
            ActiveParityCount = parities.Count;
            ParityBitMask = parities.Select(p =>
            {
                var mask = Enumerable.Repeat('-', NumBits).ToArray();
                foreach (int b in CoveredBits(p, Parameters, NumBits))
                    mask[b] = p.Parity == ParityType.Even ? 'E' : 'O';
                mask[p.StartBit] = 'P';
                return new string(mask);
            }).ToArray();
        }

        public List<FormatParameter> Parameters { get; private set; }
        public int NumBits { get; private set; }
        public int ActiveParityCount { get; private set; }

        /// <summary>Per parity field, one character per bit: 'P' the parity bit, 'E'/'O' a covered bit, '-' other.</summary>
        public string[] ParityBitMask { get; private set; }

        /// <summary>The data bits a parity field covers: the first half for Even, the second for Odd.</summary>
        internal static List<int> CoveredBits(FormatParameter parity, IEnumerable<FormatParameter> parameters, int numBits)
        {
            var parityBits = new HashSet<int>(parameters.Where(p => p.Parity != ParityType.None).Select(p => p.StartBit));
            List<int> dataBits = Enumerable.Range(0, numBits).Where(b => !parityBits.Contains(b)).ToList();
            int half = (dataBits.Count + 1) / 2;
            return (parity.Parity == ParityType.Even ? dataBits.Take(half) : dataBits.Skip(half)).ToList();
        }
    }
}
