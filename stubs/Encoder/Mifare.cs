// Stand-in for the MIFARE Classic helper library: card layouts, sector trailer access bits and the
// MIFARE application directory (MAD), following the public MIFARE Classic and MAD rules.
using System;
using System.Collections.Generic;
using System.Linq;
using HidGlobal.Asn1.Messaging.Artemis;

namespace HidGlobal.Smartcard.CardEdge.Mifare
{
    public enum MifareType
    {
        TypeClassicMini,
        TypeClassic1k,
        TypeClassic4k,
    }

    public enum MadVersion
    {
        Version1,
        Version2,
    }

    /// <summary>Data block access condition; value = C1&lt;&lt;2 | C2&lt;&lt;1 | C3.</summary>
    public enum DataBlockAccessCondition : byte
    {
        AKey_Read_Write_BKey_Read_Write = 0, // 000 read A|B, write A|B (factory)
        AKey_Read_Only_BKey_Read_Write = 1,  // 001 read A|B, decrement A|B only (value block)
        AKey_Read_Only_BKey_Read_Only = 2,   // 010 read A|B
        AKey_Write_BKey_Write = 3,           // 011 read B, write B
        Transport_Config = 4,                // 100 read A|B, write B
        BKey_Read_Only = 5,                  // 101 read B
        AKey_Read_Only_BKey_Write_Only = 6,  // 110 read A|B, write B (value block)
    }

    /// <summary>Sector trailer access condition; value = C1&lt;&lt;2 | C2&lt;&lt;1 | C3.</summary>
    public enum TrailerBlockAccessCondition : byte
    {
        KeyAuthWriteKeyRWAccess = 0,        // 000 keys written by A; access bits read A
        AKey_Read_Write_BKey_Read_Only = 1, // 001 factory: keys and access bits written by A
        TransportAuthWriteKeyRWAccess = 2,  // 010 nothing written; access bits and key B read A
        BKey_Read_Write = 3,                // 011 keys and access bits written by B
        BKey_Write = 4,                     // 100 keys written by B; access bits read-only
    }

    public static class MifareHelper
    {
        /// <summary>Chip type from the SAK of the field scan: 09 mini, 18 4k, otherwise 1k.</summary>
        public static MifareType DetermineChipType(CardInfo card)
        {
            if (card == null)
                throw new ArgumentNullException(nameof(card));
            if (card.Sak == 0x09)
                return MifareType.TypeClassicMini;
            return (card.Sak & 0x10) != 0 ? MifareType.TypeClassic4k : MifareType.TypeClassic1k;
        }

        internal static int SectorCount(MifareType type) => type == MifareType.TypeClassicMini ? 5 : type == MifareType.TypeClassic4k ? 40 : 16;

        internal static int BlockCount(MifareType type) => type == MifareType.TypeClassic4k ? 256 : SectorCount(type) * 4;

        /// <summary>Sectors 0-31 have 4 blocks, sectors 32-39 (4k only) have 16.</summary>
        internal static int BlocksInSector(int sector) => sector < 32 ? 4 : 16;

        public static int GetFirstBlockAddress(int sector, MifareType type)
        {
            if (sector < 0 || sector >= SectorCount(type))
                throw new ArgumentOutOfRangeException(nameof(sector), "A " + type + " card has no sector " + sector + ".");
            return sector < 32 ? sector * 4 : 128 + (sector - 32) * 16;
        }

        public static int GetTrailerBlockAddress(int sector, MifareType type) => GetFirstBlockAddress(sector, type) + BlocksInSector(sector) - 1;

        public static int GetSectorNumberFromBlockAddress(int block)
        {
            if (block < 0 || block > 255)
                throw new ArgumentOutOfRangeException(nameof(block));
            return block < 128 ? block / 4 : 32 + (block - 128) / 16;
        }

        /// <summary>Trailer bytes 6-8 (with their inverted halves) for three data blocks and the trailer.</summary>
        public static byte[] BuildAccessConditions(DataBlockAccessCondition[] dataBlocks, TrailerBlockAccessCondition trailer)
        {
            if (dataBlocks == null || dataBlocks.Length != 3)
                throw new ArgumentException("Three data block conditions are needed.", nameof(dataBlocks));
            return Encode(new[] { (int)dataBlocks[0], (int)dataBlocks[1], (int)dataBlocks[2], (int)trailer });
        }

        /// <summary>Decodes trailer bytes 6-8 (a 4th byte, the GPB, is ignored).</summary>
        public static DataBlockAccessCondition[] AnalyzeAccessConditions(byte[] accessBytes, out TrailerBlockAccessCondition trailer)
        {
            int[] c = accessBytes == null || accessBytes.Length < 3 ? null : Decode(accessBytes, 0);
            if (c == null)
                throw new ArgumentException("The access bytes are not valid MIFARE access bits.", nameof(accessBytes));
            trailer = (TrailerBlockAccessCondition)c[3];
            return new[] { (DataBlockAccessCondition)c[0], (DataBlockAccessCondition)c[1], (DataBlockAccessCondition)c[2] };
        }

        /// <summary>Conditions (C1C2C3 as 0-7) for groups 0-2 and the trailer -> bytes 6-8.</summary>
        internal static byte[] Encode(int[] c)
        {
            int c1 = 0, c2 = 0, c3 = 0;
            for (int i = 0; i < 4; i++)
            {
                c1 |= ((c[i] >> 2) & 1) << i;
                c2 |= ((c[i] >> 1) & 1) << i;
                c3 |= (c[i] & 1) << i;
            }
            return new[] { (byte)((~c2 & 0xF) << 4 | (~c1 & 0xF)), (byte)(c1 << 4 | (~c3 & 0xF)), (byte)(c3 << 4 | c2) };
        }

        /// <summary>Bytes 6-8 at <paramref name="offset"/> -> conditions for groups 0-2 and the trailer, or null if invalid.</summary>
        internal static int[] Decode(byte[] b, int offset)
        {
            int b6 = b[offset], b7 = b[offset + 1], b8 = b[offset + 2];
            if (((b6 & 0xF) ^ (b7 >> 4)) != 0xF || ((b6 >> 4) ^ (b8 & 0xF)) != 0xF || ((b7 & 0xF) ^ (b8 >> 4)) != 0xF)
                return null;
            var c = new int[4];
            for (int i = 0; i < 4; i++)
                c[i] = ((b7 >> (4 + i)) & 1) << 2 | ((b8 >> i) & 1) << 1 | ((b8 >> (4 + i)) & 1);
            return c;
        }
    }

    /// <summary>
    /// Reads a MAD: sector 0 (MAD1, blocks 0-3: directory in blocks 1-2) or sector 16 (MAD2, blocks
    /// 0-3 of sector 16: directory in blocks 0-2). Byte 0 of the directory is the CRC, byte 1 the
    /// info byte, then one 2-byte AID per sector, high byte first.
    /// </summary>
    public class MADReader
    {
        private readonly Dictionary<int, int> aids = new Dictionary<int, int>();

        public MADReader(int sector, List<byte[]> blocks)
        {
            if (sector != 0 && sector != 16)
                throw new ArgumentOutOfRangeException(nameof(sector), "A MAD lives in sector 0 or 16.");
            if (blocks == null || blocks.Count < 4 || blocks.Take(4).Any(b => b == null || b.Length != 16))
                throw new ArgumentException("The four 16-byte blocks of the MAD sector are needed.", nameof(blocks));
            byte[] dir = blocks.Skip(sector == 0 ? 1 : 0).Take(sector == 0 ? 2 : 3).SelectMany(b => b).ToArray();
            // MAD1 needs the DA bit of the general purpose byte (trailer byte 9, bit 7).
            IsMAD = (sector != 0 || (blocks[3][9] & 0x80) != 0) && Crc(dir) == dir[0];
            for (int s = sector + 1; s <= (sector == 0 ? 15 : 39); s++)
                aids[s] = dir[2 * (s - sector)] << 8 | dir[2 * (s - sector) + 1];
        }

        public bool IsMAD { get; private set; }

        /// <summary>Sector -> AID for every sector the MAD covers (MAD1: 1-15, MAD2: 17-39), free entries (0) included.</summary>
        public Dictionary<int, int> AIDInfo
        {
            get { return new Dictionary<int, int>(aids); }
        }

        public List<int> GetSectorNumbers(int aid) => aids.Where(p => p.Value == aid).Select(p => p.Key).OrderBy(s => s).ToList();

        /// <summary>MAD CRC-8: preset C7, polynomial 1D, MSB first, over the directory except its byte 0.</summary>
        internal static byte Crc(byte[] dir)
        {
            int crc = 0xC7;
            for (int i = 1; i < dir.Length; i++)
            {
                crc ^= dir[i];
                for (int k = 0; k < 8; k++)
                    crc = (crc & 0x80) != 0 ? ((crc << 1) ^ 0x1D) & 0xFF : (crc << 1) & 0xFF;
            }
            return (byte)crc;
        }
    }

    /// <summary>
    /// Builds MAD blocks. MAD1: blocks 1 and 2 of sector 0. MAD2: those two, then blocks 0-2 of
    /// sector 16. The AID of sector n sits at byte 2n (high) and 2n+1 (low) of the concatenated
    /// blocks. MADBlocks sets the CRC of each directory part; the info byte is left to the caller.
    /// </summary>
    public class MADWriter
    {
        private readonly MadVersion version;
        private readonly byte[] data;

        public MADWriter(MadVersion version)
        {
            this.version = version;
            data = new byte[(version == MadVersion.Version1 ? 2 : 5) * 16];
        }

        public MADWriter(MadVersion version, List<byte[]> blocks)
            : this(version)
        {
            if (blocks == null || blocks.Count != data.Length / 16 || blocks.Any(b => b == null || b.Length != 16))
                throw new ArgumentException("MAD" + (version == MadVersion.Version1 ? "1 needs 2" : "2 needs 5") + " blocks of 16 bytes.", nameof(blocks));
            for (int i = 0; i < blocks.Count; i++)
                Array.Copy(blocks[i], 0, data, 16 * i, 16);
        }

        public void AddAid(int sector, int aid)
        {
            if (sector < 1 || sector == 16 || sector > (version == MadVersion.Version1 ? 15 : 39))
                throw new ArgumentOutOfRangeException(nameof(sector), "MAD" + (version == MadVersion.Version1 ? "1" : "2") + " has no entry for sector " + sector + ".");
            data[2 * sector] = (byte)(aid >> 8);
            data[2 * sector + 1] = (byte)aid;
        }

        public List<byte[]> MADBlocks
        {
            get
            {
                data[0] = MADReader.Crc(data.Take(32).ToArray());
                if (version == MadVersion.Version2)
                    data[32] = MADReader.Crc(data.Skip(32).ToArray());
                return Enumerable.Range(0, data.Length / 16).Select(i => data.Skip(16 * i).Take(16).ToArray()).ToList();
            }
        }
    }
}
