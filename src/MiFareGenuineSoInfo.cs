/*
 * Holds serializable settings for a MiFare SO operation: the card type, whether the SO sector is
 * auto-detected or taken from SoSectorNumber, and a target sector plus the key type and key OID
 * used for moving it. All properties are plain get/set with no validation, so defaults come from
 * the field initializers.
 */
using System;
using ELBETO.UniversalProgrammer.Base;
using HidGlobal.UniversalEncoder.Stubs.MifareProgrammer;

namespace ELBETO.UniversalProgrammer.MiFareUniversalPlugin
{
    [Serializable]
    public class MiFareGenuineSoInfo
    {
        /// <summary>
        /// Auto-property, so it starts as false unless set.
        /// </summary>
        public bool ReadCSNOnly { get; set; }

        public MiFareCardType CardType
        {
            get { return _cardType; }
            set { _cardType = value; }
        }

        public bool AutoDetectSoLocation
        {
            get { return _autoDetectSoLocation; }
            set { _autoDetectSoLocation = value; }
        }

        public int SoSectorNumber
        {
            get { return _soSectorNumber; }
            set { _soSectorNumber = value; }
        }

        public int MoveSoSectorNumber
        {
            get { return _moveSoSectorNumber; }
            set { _moveSoSectorNumber = value; }
        }

        public MifareKeyType MoveSectorKeyType
        {
            get { return _moveSectorKeyType; }
            set { _moveSectorKeyType = value; }
        }

        public string MoveSectorKeyOid
        {
            get { return _moveSectorKeyOid; }
            set { _moveSectorKeyOid = value; }
        }

        private MiFareCardType _cardType = MiFareCardType.MiFare1k;
        private bool _autoDetectSoLocation = true;
        private int _soSectorNumber = MiFareWorkInstruction.DEFAULT_MIFARE_SO_APP_SECTOR;
        /// <summary>
        /// Defaults to sector 14; nothing here checks it against the chosen card type's sector
        /// count.
        /// </summary>
        private int _moveSoSectorNumber = 14;
        private MifareKeyType _moveSectorKeyType = MifareKeyType.A;
        /// <summary>
        /// The default key is referenced by an OID string from MiFareWorkInstruction, not by raw
        /// key bytes.
        /// </summary>
        private string _moveSectorKeyOid = MiFareWorkInstruction.MIFARE_DEFAULT_NXP_TRANSPORT_KEY_A_OID;
    }
}
