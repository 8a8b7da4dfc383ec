// Stand-in for the host program's key store: the names (labels) and OIDs of the keys an encoder's
// SAM holds, grouped into named key sets, plus customer keys and the secure-channel key. It is
// loaded from a plain-text file; the key values themselves live only in the SAM.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace ELBETO.UniversalProgrammer.Base
{
    /// <summary>A key known by label and OID (saved inside key sets by XmlSerializer).</summary>
    [Serializable]
    public class Key
    {
        public Key()
        {
            KeyLabel = string.Empty;
            OID = string.Empty;
        }

        public string KeyLabel { get; set; }
        public string OID { get; set; }

        /// <summary>Length of the key value in bytes (0 = not stated).</summary>
        internal int Length;

        public override string ToString()
        {
            return KeyLabel;
        }
    }

    /// <summary>
    /// The key store, read by Load(path) from a text file: one entry per line, fields separated by
    /// spaces, '#' lines ignored: "SecureChannelKey HEX", "Set SETNAME KEYIDENTIFIER OID",
    /// "Known OID LENGTH LABEL..." (another key the SAM holds), "Customer OID LENGTH LABEL...".
    /// </summary>
    public class EncoderKeyReference
    {
        /// <summary>Key names the plug-ins ask for, and the key-set role they mean.</summary>
        private static readonly Dictionary<string, KeyIdentifier> KeyNameAliases = new Dictionary<string, KeyIdentifier>(StringComparer.OrdinalIgnoreCase)
        {
            { "MIFARE_SO_AUTHENTICATION_KEY_B", KeyIdentifier.MasterHidAccessKey2 }
        };

        private readonly List<string> _setNames = new List<string>();
        private readonly Dictionary<string, Dictionary<KeyIdentifier, string>> _sets =
            new Dictionary<string, Dictionary<KeyIdentifier, string>>(StringComparer.OrdinalIgnoreCase);
        private readonly List<Key> _knownKeys = new List<Key>();
        private readonly List<Key> _customerKeys = new List<Key>();

        /// <summary>The key the host starts the encoder's secure channel with (hex).</summary>
        public string SecureChannelKey { get; set; }

        /// <summary>Every key of every key set, and the other known keys.</summary>
        public IList<Key> KnownKeys { get { return _knownKeys; } }

        public IList<Key> CustomerKeys { get { return _customerKeys; } }

        public static EncoderKeyReference Load(string path)
        {
            var keyRef = new EncoderKeyReference();
            string[] lines = File.ReadAllLines(path);
            for (int n = 0; n < lines.Length; n++)
            {
                string[] f = lines[n].Trim().Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                if (f.Length == 0 || f[0].StartsWith("#"))
                    continue;
                string kind = f[0].ToLowerInvariant();
                try
                {
                    if (f.Length < (kind == "securechannelkey" ? 2 : 4))
                        throw new FormatException("too few fields");
                    Helper.HexStringToByteArray(kind == "set" ? f[3] : f[1]); // must be hex
                    if (kind == "securechannelkey")
                        keyRef.SecureChannelKey = f[1].ToUpperInvariant();
                    else if (kind == "set")
                        keyRef.AddSetKey(f[1], (KeyIdentifier)Enum.Parse(typeof(KeyIdentifier), f[2], true), f[3].ToUpperInvariant());
                    else if (kind == "known" || kind == "customer")
                        (kind == "known" ? keyRef._knownKeys : keyRef._customerKeys).Add(
                            new Key { OID = f[1].ToUpperInvariant(), Length = int.Parse(f[2]), KeyLabel = string.Join(" ", f.Skip(3)) });
                    else
                        throw new FormatException("unknown entry '" + f[0] + "'");
                }
                catch (Exception ex) when (!(ex is IOException))
                {
                    throw new FormatException(string.Format("{0}, line {1}: {2}", path, n + 1, ex.Message), ex);
                }
            }
            return keyRef;
        }

        private void AddSetKey(string setName, KeyIdentifier id, string oid)
        {
            if (!_sets.ContainsKey(setName))
            {
                _sets.Add(setName, new Dictionary<KeyIdentifier, string>());
                _setNames.Add(setName);
            }
            _sets[setName][id] = oid;
            _knownKeys.Add(new Key { KeyLabel = setName + ": " + id, OID = oid });
        }

        /// <summary>
        /// Names of the key sets (in file order) that define the named key: a KeyIdentifier name
        /// or a key name a plug-in uses, e.g. "MIFARE_SO_AUTHENTICATION_KEY_B".
        /// </summary>
        public List<string> GetConfiguration(string keyName)
        {
            KeyIdentifier id;
            if (!KeyNameAliases.TryGetValue(keyName ?? string.Empty, out id) &&
                !Enum.TryParse(keyName, true, out id))
                return new List<string>();
            return _setNames.Where(s => _sets[s].ContainsKey(id)).ToList();
        }

        public IList<Key> GetAllCustomerKeysOfLength(int lengthInBytes)
        {
            return _customerKeys.Where(k => k.Length == lengthInBytes).ToList();
        }

        /// <summary>The OID of a key of a named set, or null when the set or the key is missing.</summary>
        internal string FindOID(string keySetName, KeyIdentifier id)
        {
            Dictionary<KeyIdentifier, string> set;
            string oid;
            if (keySetName == null || !_sets.TryGetValue(keySetName, out set) || !set.TryGetValue(id, out oid))
                return null;
            return oid;
        }
    }
}
