using System;
using HidGlobal.Smartcard.CardEdge.Mifare;
using HidGlobal.UniversalEncoder.Stubs.MifareProgrammer;

namespace ELBETO.UniversalProgrammer.MiFareUniversalPlugin
{
    /// <summary>
    /// A range of data blocks in one sector, with the key and access settings to use on it. Lists
    /// of locations sort by sector, then by start block.
    /// </summary>
    [Serializable]
    public class MiFareMemoryMapLocation : ICloneable, IComparable<MiFareMemoryMapLocation>
    {
        /// <summary>
        /// For XmlSerializer only.
        /// </summary>
        public MiFareMemoryMapLocation()
        {
        }

        public MiFareMemoryMapLocation(uint sectorNumber, uint startBlockNumber, uint endBlockNumber)
        {
            SectorNumber = sectorNumber;
            StartBlockNumber = startBlockNumber;
            EndBlockNumber = endBlockNumber;
        }

        public uint SectorNumber { get; set; }

        /// <summary>
        /// Block numbers count from the first block of the sector.
        /// </summary>
        public uint StartBlockNumber { get; set; }

        public uint EndBlockNumber { get; set; }

        public MifareKeyType AuthKeySectorTrailer { get; set; } = MifareKeyType.A;

        public DataBlockAccessCondition BlockAccess { get; set; } = DataBlockAccessCondition.AKey_Read_Write_BKey_Read_Write;

        public TrailerBlockAccessCondition SectorTrailerAccess { get; set; } = TrailerBlockAccessCondition.AKey_Read_Write_BKey_Read_Only;

        public object Clone()
        {
            return MemberwiseClone();
        }

        public int CompareTo(MiFareMemoryMapLocation other)
        {
            return SectorNumber != other.SectorNumber ? SectorNumber.CompareTo(other.SectorNumber) : StartBlockNumber.CompareTo(other.StartBlockNumber);
        }
    }
}
