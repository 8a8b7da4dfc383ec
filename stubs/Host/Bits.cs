// Stand-in for the host program's byte/bit/hex conversion helpers. Bits are always MSB-first:
// bit 0 of a bit array is the top bit of byte 0.
using System;
using System.Text;

namespace ELBETO.UniversalProgrammer.Base
{
    public static class Helper
    {
        /// <summary>"0A1B.." to bytes; spaces, dashes and colons are ignored. Null gives an empty array.</summary>
        public static byte[] HexStringToByteArray(string hex)
        {
            if (hex == null)
                return new byte[0];
            var digits = new StringBuilder(hex.Length);
            foreach (char c in hex)
                if (!char.IsWhiteSpace(c) && c != '-' && c != ':')
                    digits.Append(c);
            if (digits.Length % 2 != 0)
                throw new FormatException("Hex string has an odd number of digits: " + hex);
            var bytes = new byte[digits.Length / 2];
            for (int i = 0; i < bytes.Length; i++)
                bytes[i] = Convert.ToByte(digits.ToString(i * 2, 2), 16);
            return bytes;
        }

        public static bool[] HexStringToBoolArray(string hex)
        {
            return HexConverter.ToBitArray(HexStringToByteArray(hex));
        }

        /// <summary>Bits to bytes, MSB-first; the last byte is padded with zero bits.</summary>
        public static byte[] BoolArrayToByteArray(bool[] bits)
        {
            return bits == null ? new byte[0] : BitConverterEx.ToBytes(bits, 0, bits.Length);
        }

        internal static string ByteArrayToHexString(byte[] bytes)
        {
            return bytes == null ? string.Empty : BitConverter.ToString(bytes).Replace("-", string.Empty);
        }
    }

    public static class HexConverter
    {
        /// <summary>Each byte's bits, MSB-first. Null gives an empty array.</summary>
        public static bool[] ToBitArray(byte[] bytes)
        {
            if (bytes == null)
                return new bool[0];
            var bits = new bool[bytes.Length * 8];
            for (int i = 0; i < bits.Length; i++)
                bits[i] = (bytes[i / 8] & (0x80 >> (i % 8))) != 0;
            return bits;
        }
    }

    public static class BitConverterEx
    {
        /// <summary>bits[start .. start+count) packed MSB-first; the last byte is padded with zeros.</summary>
        public static byte[] ToBytes(bool[] bits, int start, int count)
        {
            if (bits == null)
                throw new ArgumentNullException(nameof(bits));
            if (start < 0 || count < 0 || start + count > bits.Length)
                throw new ArgumentOutOfRangeException(nameof(count));
            var bytes = new byte[(count + 7) / 8];
            for (int i = 0; i < count; i++)
                if (bits[start + i])
                    bytes[i / 8] |= (byte)(0x80 >> (i % 8));
            return bytes;
        }
    }
}
