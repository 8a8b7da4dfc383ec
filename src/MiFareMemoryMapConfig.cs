using System;
using ELBETO.UniversalProgrammer.Base;

namespace ELBETO.UniversalProgrammer.MiFareUniversalPlugin
{
    /// <summary>
    /// The memory map of a custom data work order, saved with it by XmlSerializer.
    /// </summary>
    [Serializable]
    public class MiFareMemoryMapConfig : IMemoryMapConfig
    {
        /// <summary>
        /// The location the memory map control falls back to when no block is selected: sector 1,
        /// blocks 0 to 2. A new instance each time, so no caller changes another's.
        /// </summary>
        public static MiFareMemoryMapLocation DefaultHidAccessAppLocation
        {
            get { return new MiFareMemoryMapLocation(1, 0, 2); }
        }

        public MiFareCardType CardType
        {
            get { return _cardType; }
            set { _cardType = value; }
        }

        public MiFareMemoryMapLocation[] SelectedMemoryLocations
        {
            get { return _selectedMemoryLocations; }
            set { _selectedMemoryLocations = value; }
        }

        public bool ModifySectorTrailerAccessConditions { get; set; }

        public bool UpdateMad { get; set; }

        /// <summary>
        /// As the user types it, low byte first; MiFareWorkInstruction swaps the bytes for the MAD.
        /// </summary>
        public uint MadApplicationID { get; set; }

        private MiFareCardType _cardType = MiFareCardType.MiFare1k;
        private MiFareMemoryMapLocation[] _selectedMemoryLocations = new MiFareMemoryMapLocation[1] { DefaultHidAccessAppLocation };
    }
}
