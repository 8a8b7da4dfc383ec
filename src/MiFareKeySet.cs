using System;
using ELBETO.UniversalProgrammer.Base;

namespace ELBETO.UniversalProgrammer.MiFareUniversalPlugin
{
    /// <summary>
    /// The keys of a MIFARE work order. Saved with the work order by XmlSerializer, so every key
    /// starts as the key that MiFareKeySetControl lists first and is never null.
    /// </summary>
    [Serializable]
    public class MiFareKeySet : IKeySet
    {
        /// <summary>
        /// Name of the host's key set, or "Custom" for the keys chosen below.
        /// </summary>
        public string HidAccessKeySetConfig
        {
            get { return _hidAccessKeySetConfig; }
            set { _hidAccessKeySetConfig = value; }
        }

        /// <summary>
        /// Name of the key set that rolling keys moves to, or "Custom" for the change keys.
        /// </summary>
        public string HidAccessKeyRollConfig
        {
            get { return _hidAccessKeyRollConfig; }
            set { _hidAccessKeyRollConfig = value; }
        }

        public ElbetoAccessAppKeyType ElbetoAccessKeyType
        {
            get { return _elbetoAccessKeyType; }
            set { _elbetoAccessKeyType = value; }
        }

        public bool OverwriteExistingKeys { get; set; }

        public Key AuthKeyA { get; set; } = DefaultKey(Properties.Resources.DefaultKeyA, MiFareWorkInstruction.MIFARE_DEFAULT_NXP_TRANSPORT_KEY_A_OID);

        public Key AuthKeyB { get; set; } = DefaultKey(Properties.Resources.DefaultKeyB, MiFareWorkInstruction.MIFARE_DEFAULT_NXP_TRANSPORT_KEY_B_OID);

        public Key ChangeKeyA { get; set; } = DefaultKey(Properties.Resources.DefaultKeyA, MiFareWorkInstruction.MIFARE_DEFAULT_NXP_TRANSPORT_KEY_A_OID);

        public Key ChangeKeyB { get; set; } = DefaultKey(Properties.Resources.DefaultKeyB, MiFareWorkInstruction.MIFARE_DEFAULT_NXP_TRANSPORT_KEY_B_OID);

        public Key SOEncryptionKey { get; set; } = DefaultKey("Default SO Encryption Key", MiFareWorkInstruction.SO_ENCRYPTION_KEY_OID);

        public Key ChangeSOEncryptionKey { get; set; } = DefaultKey("Default SO Encryption Key", MiFareWorkInstruction.SO_ENCRYPTION_KEY_OID);

        public Key MadWriteKeyB { get; set; } = DefaultKey(Properties.Resources.DefaultMadWriteKeyB, MiFareWorkInstruction.MIFARE_MAD_HID_KEY_B_OID);

        public Key ChangeMadWriteKeyB { get; set; } = DefaultKey(Properties.Resources.DefaultMadWriteKeyB, MiFareWorkInstruction.MIFARE_MAD_HID_KEY_B_OID);

        /// <summary>
        /// Custom data encryption key; empty until one is chosen.
        /// </summary>
        public Key EncryptionKey { get; set; } = DefaultKey(string.Empty, string.Empty);

        private static Key DefaultKey(string label, string oid)
        {
            return new Key() { KeyLabel = label, OID = oid };
        }

        private string _hidAccessKeySetConfig = MiFareWorkInstruction.MIFARE_STANDARD_KEYSET_IDENTIFIER;
        private string _hidAccessKeyRollConfig = MiFareWorkInstruction.MIFARE_STANDARD_KEYSET_IDENTIFIER;
        private ElbetoAccessAppKeyType _elbetoAccessKeyType = ElbetoAccessAppKeyType.Standard;
    }
}
