// Stand-in for the SAM's MIFARE programmer applet: it authenticates, reads and writes MIFARE Classic
// blocks as the card's sector trailers allow, and builds the access-control applications on the
// card in the reader's field (reader file: see ReaderFile.cs). Nothing is encrypted.
//
// Card layout used here (n = blocks in a sector: 4, or 16 in sectors 32-39 of a 4k card):
// - Genuine SO marker: the last data block (block n-2) of one sector other than 0 and 16:
//     47 53 4F 4D ("GSOM") | sector number | first 4 CSN bytes | 7 zero bytes.
//   A marker whose sector number or CSN bytes do not match is not a marker. Block n-2 of every
//   sector is kept free for it: the applications below never store data there.
// - SO application over k consecutive sectors from sector s (found by its header):
//     block 0 of sector s = header: 53 4F ("SO") | k | s | object identifier (2 bytes) |
//       PAC length in bits (2 bytes, high byte first; 0 = no PAC yet) | 8 zero bytes
//     PAC bits packed MSB first, zero-padded, in blocks 1..n-3 of sector s, then blocks 0..n-3 of
//       the next sectors (so 128 bits in one 4-block sector, 256 more per further sector).
//     trailers: SO key A and key B, access 78 77 88 00 (data: read A|B, write B; trailer written by B).
// - Legacy application in sector 1: trailer with the legacy keys and the same access bits;
//     block 1 of sector 1 = 4C ("L") | PAC length in bits (1-112) | PAC packed MSB first, zero-padded.
//     Block 0 is left to the caller (e.g. a signature).
// Credits: an SO PAC takes a SoGenuine/SoNonGenuine credit, a legacy PAC a
// LegacyGenuine/LegacyNonGenuine credit, key rolling a KeyRolling credit ("Genuine": the card
// carries the marker). A counter the SAM does not list has no credits.
// Errors: Authenticate reports an OID the SAM lacks as ArtemisMessageException
// AccessDeniedKeyNotEnabled; the other operations report it as MifareProgrammerException
// AccessDeniedKeyNotEnabled.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using HidGlobal.Asn1.Messaging.Artemis;
using HidGlobal.Asn1.Messaging.Artemis.Support;
using HidGlobal.Smartcard.CardEdge.Artemis;
using HidGlobal.Smartcard.CardEdge.Mifare;
using HidGlobal.Smartcard.Reader.Artemis.Configuration;
using HidGlobal.Stubs;
using static HidGlobal.UniversalEncoder.Stubs.MifareProgrammer.MifareProgrammerStatus;

namespace HidGlobal.UniversalEncoder.Stubs.MifareProgrammer
{
    public enum MifareKeyType
    {
        A = 0,
        B = 1,
    }

    public enum MifareProgrammerStatus
    {
        ErrorAuthenticationFailedLog,
        AccessDeniedKeyNotEnabled,
        ErrorNotAuthenticated,
        ErrorAccessDenied,
        ErrorCredentialExists,
        ErrorNoApplication,
        ErrorInvalidParameter,
        NoCounterCreditsCustomMasterCrdtF5,
        NoCounterCreditsCustomMasterCrdtB5,
        NoCounterCreditsKeyroll,
        NoCounterCreditsMasterCrdtF0,
        NoCounterCreditsMasterCrdtB0,
        NoCounterCreditsPacsCrdtF3,
        NoCounterCreditsPacsCrdtF4,
        NoCounterCreditsPacsCrdtB4,
        NoCounterCreditsPacsCrdtB3,
    }

    public class MifareProgrammerException : Exception
    {
        public MifareProgrammerException(MifareProgrammerStatus status, string message)
            : base(message)
        {
            Status = status;
        }

        public MifareProgrammerStatus Status { get; private set; }
    }

    public class MifarePrepareSectorParameters
    {
        public int FirstBlockNumber { get; set; }
        public int TrailerBlockNumber { get; set; }
        public string AuthenticationOID { get; set; }
        public MifareKeyType KeyType { get; set; }
        public string NewKeyAAuthenticationOID { get; set; }
        public string NewKeyBAuthenticationOID { get; set; }
        /// <summary>Trailer bytes 6-9 (access bits and general purpose byte), or null for the default.</summary>
        public byte[] AccessConditions { get; set; }
    }

    public class MifareWriteSOParameters
    {
        public string MediaAuthenticationKeyOID { get; set; }
        public string SOEncryptionKeyOID { get; set; }
        public bool[] PAC { get; set; }
        public string ObjectIdentifier { get; set; }
        public int FirstBlockNumber { get; set; }
        public bool ShouldOverwrite { get; set; }
    }

    public class MifareWriteHIDAppParameters
    {
        public MifareKeyType KeyType { get; set; }
        public string AuthenticationOID { get; set; }
        public bool[] PAC { get; set; }
        public bool ShouldOverwrite { get; set; }
    }

    public class MifareKeyRollParameters
    {
        public string CurrentKeyAOID { get; set; }
        public string CurrentKeyBOID { get; set; }
        public string NewKeyAOID { get; set; }
        public string NewKeyBOID { get; set; }
        public string SOEncryptionKeyOID { get; set; }
        public string MADPublicKeyAOID { get; set; }
        public string ObjectIdentifier { get; set; }
    }

    public class MifareProgrammer : IDisposable
    {
        private const string KeyPrefix = "2B0601040181E43801010201";
        private const string TransportKeyA = KeyPrefix + "0B010101";
        private const string MadKeyA = KeyPrefix + "0B030201";
        private static readonly byte[] FactoryAccess = { 0xFF, 0x07, 0x80, 0x69 };
        private static readonly byte[] MadAccess = { 0x78, 0x77, 0x88, 0xC1 };
        private static readonly byte[] AppAccess = { 0x78, 0x77, 0x88, 0x00 };

        private readonly ArtemisSam sam;
        private bool session;

        public MifareProgrammer(ArtemisSam sam)
        {
            if (sam == null)
                throw new ArgumentNullException(nameof(sam));
            this.sam = sam;
        }

        public string SecureChannelMasterKey { get; set; }

        public void Dispose() => session = false;

        public void StartSecureSession()
        {
            session = false;
            string expected = sam.State.ChannelKey;
            string given = (SecureChannelMasterKey ?? "").Replace(" ", "");
            if (string.IsNullOrEmpty(expected) || !string.Equals(given, expected, StringComparison.OrdinalIgnoreCase))
                throw new ArtemisMessageException(ErrorCode.EnumType.SecureChannelAuthenticationFailed, "The SAM rejected the secure-channel key.");
            session = true;
        }

        public Dictionary<CounterType, int> GetRemainingCredentials() => new Dictionary<CounterType, int>(Sam.Counters);

        /// <summary>Selects the card in the field (ending any authentication); CardNotFound if the field is empty.</summary>
        public CardInfo ScanFieldForCard()
        {
            ReaderState r = Card;
            r.AuthSector = -1;
            return new CardInfo((byte[])r.Csn.Clone(), r.CardType.Value);
        }

        public void Authenticate(int blockAddress, MifareKeyType keyType, string keyOid)
        {
            ReaderState r = Card;
            Auth(r, SectorOf(r, blockAddress), keyType, keyOid, false);
        }

        public byte[] ReadBlock(int blockAddress) => Read(Card, blockAddress);

        public void WriteBlock(int blockAddress, byte[] data) => Put(Card, blockAddress, data);

        /// <summary>Writes consecutive data blocks of one sector (never its trailer).</summary>
        public void WriteSector(int firstBlockAddress, byte[] data)
        {
            ReaderState r = Card;
            if (data == null || data.Length == 0 || data.Length % 16 != 0)
                throw Error(ErrorInvalidParameter, "WriteSector takes whole 16-byte blocks.");
            int count = data.Length / 16;
            if (firstBlockAddress + count > Trailer(r, SectorOf(r, firstBlockAddress)))
                throw Error(ErrorInvalidParameter, "WriteSector writes only data blocks of one sector.");
            var blocks = new List<byte[]>();
            for (int i = 0; i < count; i++)
                blocks.Add(Written(r, firstBlockAddress + i, data.Skip(16 * i).Take(16).ToArray()));
            for (int i = 0; i < count; i++)
                r.SetBlock(firstBlockAddress + i, blocks[i]);
        }

        /// <summary>Authenticates the sector trailer and writes new keys and access bits (factory bits if none given).</summary>
        public void PrepareSector(MifarePrepareSectorParameters parameters)
        {
            ReaderState r = Card;
            Prepare(r, SectorOf(r, parameters.TrailerBlockNumber != 0 ? parameters.TrailerBlockNumber : parameters.FirstBlockNumber), parameters, FactoryAccess);
        }

        /// <summary>As PrepareSector on sector 0, with the MAD access bits 78 77 88 C1 if none given.</summary>
        public void PrepareMAD1(MifarePrepareSectorParameters parameters) => Prepare(Card, 0, parameters, MadAccess);

        public void CreateSOApplication(MifarePrepareSectorParameters prepareParameters, int firstBlockNumber, int numberOfSectors)
        {
            ReaderState r = Card;
            int first = SectorOf(r, firstBlockNumber);
            if (first == 0 || numberOfSectors < 1 || first + numberOfSectors > SectorCount(r))
                throw Error(ErrorInvalidParameter, "An SO application cannot take " + numberOfSectors + " sector(s) from sector " + first + ".");
            for (int s = first; s < first + numberOfSectors; s++)
                Prepare(r, s, prepareParameters, AppAccess);
            Auth(r, first, MifareKeyType.B, prepareParameters.NewKeyBAuthenticationOID);
            var header = new byte[16];
            new byte[] { 0x53, 0x4F, (byte)numberOfSectors, (byte)first }.CopyTo(header, 0);
            Put(r, First(r, first), header);
        }

        /// <summary>Creates the legacy application's trailer in sector 1.</summary>
        public void CreateHIDApplication(MifarePrepareSectorParameters parameters) => Prepare(Card, 1, parameters, AppAccess);

        /// <summary>Sectors an SO application from FirstBlockNumber needs for the PAC.</summary>
        public int DetermineNumberOfSectors(MifareWriteSOParameters parameters)
        {
            int first = MifareHelper.GetSectorNumberFromBlockAddress(parameters.FirstBlockNumber);
            int bytes = ((parameters.PAC == null ? 0 : parameters.PAC.Length) + 7) / 8;
            int count = 1;
            while (first + count < 40 && SoPacBlocks(first, count).Count * 16 < bytes)
                count++;
            return count;
        }

        /// <summary>Writes the PAC into the SO application, authenticating with key B (MediaAuthenticationKeyOID).</summary>
        public void PersonalizeMedia(MifareWriteSOParameters parameters)
        {
            ReaderState r = Card;
            if (parameters.PAC == null || parameters.PAC.Length == 0 || parameters.PAC.Length > 0xFFFF)
                throw Error(ErrorInvalidParameter, "The PAC is empty or too long.");
            SamKey(r, parameters.SOEncryptionKeyOID, true);
            string keyOid = parameters.MediaAuthenticationKeyOID;
            int first = SectorOf(r, parameters.FirstBlockNumber);
            Auth(r, first, MifareKeyType.B, keyOid);
            byte[] header = Read(r, First(r, first));
            if (!IsSoHeader(r, header, first))
                throw Error(ErrorNoApplication, "There is no SO application in sector " + first + ".");
            if ((header[6] << 8 | header[7]) != 0 && !parameters.ShouldOverwrite)
                throw Error(ErrorCredentialExists, "The SO application already holds a PAC.");
            List<int> area = SoPacBlocks(first, header[2]);
            byte[] pac = Pack(parameters.PAC, area.Count * 16);
            if (pac == null)
                throw Error(ErrorInvalidParameter, "The PAC does not fit the SO application's " + header[2] + " sector(s).");

            bool genuine = FindMarker(r) > 0;
            CounterType counter = genuine ? CounterType.SoGenuine : CounterType.SoNonGenuine;
            MifareProgrammerStatus empty = genuine ? NoCounterCreditsPacsCrdtB4 : NoCounterCreditsPacsCrdtF4;
            Charge(r, counter, empty, () =>
            {
                for (int i = 0; i < area.Count; i++)
                {
                    int sector = MifareHelper.GetSectorNumberFromBlockAddress(area[i]);
                    if (r.AuthSector != sector)
                        Auth(r, sector, MifareKeyType.B, keyOid);
                    Put(r, area[i], pac.Skip(16 * i).Take(16).ToArray());
                }
                Auth(r, first, MifareKeyType.B, keyOid);
                ushort id;
                ushort.TryParse(parameters.ObjectIdentifier, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out id);
                new byte[] { (byte)(id >> 8), (byte)id, (byte)(parameters.PAC.Length >> 8), (byte)parameters.PAC.Length }.CopyTo(header, 4);
                Put(r, First(r, first), header);
            });
        }

        /// <summary>Writes the legacy PAC (1-112 bits) into sector 1.</summary>
        public void PersonalizeMedia(MifareWriteHIDAppParameters parameters)
        {
            ReaderState r = Card;
            if (parameters.PAC == null || parameters.PAC.Length == 0 || parameters.PAC.Length > 112)
                throw Error(ErrorInvalidParameter, "A legacy PAC has 1 to 112 bits.");
            Auth(r, 1, parameters.KeyType, parameters.AuthenticationOID);
            int block = First(r, 1) + 1;
            byte[] current = Read(r, block);
            if (current[0] == 0x4C && current[1] != 0 && !parameters.ShouldOverwrite)
                throw Error(ErrorCredentialExists, "The legacy application already holds a PAC.");
            var data = new byte[16];
            data[0] = 0x4C;
            data[1] = (byte)parameters.PAC.Length;
            Array.Copy(Pack(parameters.PAC, 14), 0, data, 2, 14);
            bool genuine = FindMarker(r) > 0;
            Charge(r, genuine ? CounterType.LegacyGenuine : CounterType.LegacyNonGenuine,
                   genuine ? NoCounterCreditsMasterCrdtB0 : NoCounterCreditsMasterCrdtF0,
                   () => Put(r, block, data));
        }

        public bool[] ReadSOCredentials(MifareKeyType keyType, string keyOid, int firstBlock)
        {
            ReaderState r = Card;
            int first = SectorOf(r, firstBlock);
            Auth(r, first, keyType, keyOid);
            byte[] header = Read(r, First(r, first));
            int bits = header[6] << 8 | header[7];
            List<int> area = IsSoHeader(r, header, first) ? SoPacBlocks(first, header[2]) : new List<int>();
            if (bits == 0 || bits > area.Count * 128)
                throw Error(ErrorNoApplication, "There is no SO credential in sector " + first + ".");
            var data = new List<byte>();
            foreach (int block in area.Take((bits + 127) / 128))
            {
                int sector = MifareHelper.GetSectorNumberFromBlockAddress(block);
                if (r.AuthSector != sector)
                    Auth(r, sector, keyType, keyOid);
                data.AddRange(Read(r, block));
            }
            return Unpack(data, bits);
        }

        public bool[] ReadLegacyCredentials(string keyOid, MifareKeyType keyType)
        {
            ReaderState r = Card;
            Auth(r, 1, keyType, keyOid);
            byte[] data = Read(r, First(r, 1) + 1);
            if (data[0] != 0x4C || data[1] == 0 || data[1] > 112)
                throw Error(ErrorNoApplication, "There is no legacy credential in sector 1.");
            return Unpack(data.Skip(2), data[1]);
        }

        /// <summary>Gives the SO application's sectors the new keys (authenticating with the current key B); the PAC stays.</summary>
        public void PerformKeyRolling(MifareKeyRollParameters parameters)
        {
            ReaderState r = Card;
            byte[] keyA = CardKey(r, parameters.NewKeyAOID), keyB = CardKey(r, parameters.NewKeyBOID);
            SamKey(r, parameters.SOEncryptionKeyOID, true);
            int first = Enumerable.Range(1, SectorCount(r) - 1).FirstOrDefault(s => IsSoHeader(r, r.Blocks[First(r, s)], s));
            if (first == 0)
                throw Error(ErrorNoApplication, "There is no SO application on the card.");
            int count = r.Blocks[First(r, first)][2];
            Charge(r, CounterType.KeyRolling, NoCounterCreditsKeyroll, () =>
            {
                for (int s = first; s < first + count; s++)
                {
                    Auth(r, s, MifareKeyType.B, parameters.CurrentKeyBOID);
                    int trailer = Trailer(r, s);
                    byte[] t = Read(r, trailer);
                    Array.Copy(keyA, 0, t, 0, 6);
                    Array.Copy(keyB, 0, t, 10, 6);
                    Put(r, trailer, t);
                }
            });
        }

        public bool IsGenuineHIDCard()
        {
            int sector;
            bool appFound;
            return IsGenuineHIDCard(out sector, out appFound);
        }

        /// <summary>
        /// Finds the genuine SO marker (sector, or -1) and whether an SO application starts in that sector.
        /// Like a real check that reads the MAD with the default key A, it leaves sector 0 authenticated
        /// with key A: the MAD key A if it matches, else the transport key A (else nothing).
        /// </summary>
        public bool IsGenuineHIDCard(out int soSectorNumber, out bool appFound)
        {
            ReaderState r = Card;
            soSectorNumber = FindMarker(r);
            appFound = soSectorNumber > 0 && IsSoHeader(r, r.Blocks[First(r, soSectorNumber)], soSectorNumber);
            if (!TryAuth(r, 0, MifareKeyType.A, MadKeyA))
                TryAuth(r, 0, MifareKeyType.A, TransportKeyA);
            return soSectorNumber > 0;
        }

        /// <summary>Authenticates the target sector with the given key, then moves the marker there.</summary>
        public void MoveGenuineSOMarker(int fromSector, int toSector, MifareKeyType keyType, string keyOid)
        {
            ReaderState r = Card;
            if (toSector < 1 || toSector == 16 || toSector >= SectorCount(r))
                throw Error(ErrorInvalidParameter, "The genuine SO marker cannot go to sector " + toSector + ".");
            if (!HasMarker(r, fromSector))
                throw Error(ErrorNoApplication, "There is no genuine SO marker in sector " + fromSector + ".");
            Auth(r, toSector, keyType, keyOid);
            if (toSector == fromSector)
                return;
            r.SetBlock(Trailer(r, toSector) - 1, Marker(r, toSector));
            r.SetBlock(Trailer(r, fromSector) - 1, new byte[16]);
        }

        // ---- reader and card access ----

        private ReaderState Sam
        {
            get
            {
                if (!session)
                    throw new ArtemisMessageException(ErrorCode.EnumType.SecureChannelNotEstablished, "No secure session: StartSecureSession first.");
                return sam.State;
            }
        }

        private ReaderState Card
        {
            get
            {
                ReaderState r = Sam;
                if (!r.CardType.HasValue)
                    throw new ArtemisMessageException(ErrorCode.EnumType.CardNotFound, "There is no card in the field.");
                return r;
            }
        }

        private static MifareProgrammerException Error(MifareProgrammerStatus status, string message) => new MifareProgrammerException(status, message);

        private static int SectorCount(ReaderState r) => MifareHelper.SectorCount(r.CardType.Value);

        private static int First(ReaderState r, int sector) => MifareHelper.GetFirstBlockAddress(sector, r.CardType.Value);

        private static int Trailer(ReaderState r, int sector) => MifareHelper.GetTrailerBlockAddress(sector, r.CardType.Value);

        private static int SectorOf(ReaderState r, int block)
        {
            if (block < 0 || block >= r.Blocks.Length)
                throw Error(ErrorInvalidParameter, "The card has no block " + block + ".");
            return MifareHelper.GetSectorNumberFromBlockAddress(block);
        }

        /// <summary>The value the SAM holds for a key OID; AccessDeniedKeyNotEnabled if it holds none.</summary>
        private static byte[] SamKey(ReaderState r, string oid, bool fromApplet)
        {
            byte[] key;
            if (oid != null && r.Keys.TryGetValue(oid, out key))
                return key;
            string message = "The SAM holds no key " + (oid ?? "(none)") + ".";
            if (fromApplet)
                throw Error(AccessDeniedKeyNotEnabled, message);
            throw new ArtemisMessageException(ErrorCode.EnumType.AccessDeniedKeyNotEnabled, message);
        }

        private static byte[] CardKey(ReaderState r, string oid)
        {
            byte[] key = SamKey(r, oid, true);
            if (key.Length != 6)
                throw Error(ErrorInvalidParameter, "Key " + oid + " is not a 6-byte card key.");
            return key;
        }

        /// <summary>MIFARE authentication: key B cannot authenticate while it is readable (trailer conditions 000-010).</summary>
        private static void Auth(ReaderState r, int sector, MifareKeyType keyType, string oid, bool fromApplet = true)
        {
            r.AuthSector = -1;
            byte[] key = SamKey(r, oid, fromApplet);
            byte[] trailer = r.Blocks[Trailer(r, sector)];
            int[] c = MifareHelper.Decode(trailer, 6);
            bool match = key.Length == 6 && c != null &&
                (keyType == MifareKeyType.A ? trailer.Take(6).SequenceEqual(key) : c[3] > 2 && trailer.Skip(10).SequenceEqual(key));
            if (!match)
                throw Error(ErrorAuthenticationFailedLog, "Authentication of sector " + sector + " with key " + keyType + " (" + oid + ") failed.");
            r.AuthSector = sector;
            r.AuthKey = keyType;
        }

        private static bool TryAuth(ReaderState r, int sector, MifareKeyType keyType, string oid)
        {
            try
            {
                Auth(r, sector, keyType, oid);
                return true;
            }
            catch (MifareProgrammerException)
            {
                return false;
            }
        }

        /// <summary>Checks the block's sector is the authenticated one; returns its access condition (0-7).</summary>
        private static int Condition(ReaderState r, int block, out bool isTrailer)
        {
            int sector = SectorOf(r, block);
            if (r.AuthSector != sector)
                throw Error(ErrorNotAuthenticated, "Sector " + sector + " is not authenticated.");
            int index = block - First(r, sector);
            isTrailer = block == Trailer(r, sector);
            return MifareHelper.Decode(r.Blocks[Trailer(r, sector)], 6)[MifareHelper.BlocksInSector(sector) == 4 ? index : Math.Min(index / 5, 3)];
        }

        private static byte[] Read(ReaderState r, int block)
        {
            bool trailer, keyB = r.AuthKey == MifareKeyType.B;
            int c = Condition(r, block, out trailer);
            byte[] data = r.Blocks[block];
            if (trailer)
            {
                var t = new byte[16];                      // key A never reads back
                Array.Copy(data, 6, t, 6, 4);              // access bits: readable by A, or A|B in 011-111
                if (c <= 2 && !keyB)
                    Array.Copy(data, 10, t, 10, 6);        // key B: readable by A in 000-010
                return t;
            }
            if (c == 7 || ((c == 3 || c == 5) && !keyB))
                throw Error(ErrorAccessDenied, "Key " + r.AuthKey + " may not read block " + block + ".");
            return (byte[])data.Clone();
        }

        /// <summary>What writing <paramref name="data"/> leaves in the block; throws if the access bits forbid it.</summary>
        private static byte[] Written(ReaderState r, int block, byte[] data)
        {
            if (data == null || data.Length != 16)
                throw Error(ErrorInvalidParameter, "A block is 16 bytes.");
            bool trailer, keyB = r.AuthKey == MifareKeyType.B;
            int c = Condition(r, block, out trailer);
            if (trailer)
            {
                bool keys = c < 2 ? !keyB : (c == 3 || c == 4) && keyB;
                bool access = c == 1 ? !keyB : (c == 3 || c == 5) && keyB;
                if (!keys && !access)
                    throw Error(ErrorAccessDenied, "Key " + r.AuthKey + " may not write trailer block " + block + ".");
                if (access && MifareHelper.Decode(data, 6) == null)
                    throw Error(ErrorInvalidParameter, "Invalid access bits would lock the sector of block " + block + ".");
                var t = (byte[])r.Blocks[block].Clone();
                if (keys)
                {
                    Array.Copy(data, 0, t, 0, 6);
                    Array.Copy(data, 10, t, 10, 6);
                }
                if (access)
                    Array.Copy(data, 6, t, 6, 4);
                return t;
            }
            if (block == 0 || !(c == 0 || ((c == 3 || c == 4 || c == 6) && keyB)))
                throw Error(ErrorAccessDenied, "Key " + r.AuthKey + " may not write block " + block + ".");
            return (byte[])data.Clone();
        }

        private static void Put(ReaderState r, int block, byte[] data) => r.SetBlock(block, Written(r, block, data));

        private static void Prepare(ReaderState r, int sector, MifarePrepareSectorParameters p, byte[] defaultAccess)
        {
            byte[] keyA = CardKey(r, p.NewKeyAAuthenticationOID), keyB = CardKey(r, p.NewKeyBAuthenticationOID);
            byte[] access = p.AccessConditions ?? defaultAccess;
            if (access.Length < 3)
                throw Error(ErrorInvalidParameter, "Access conditions are 3 or 4 bytes.");
            Auth(r, sector, p.KeyType, p.AuthenticationOID);
            int trailer = Trailer(r, sector);
            var t = new byte[16];
            Array.Copy(keyA, 0, t, 0, 6);
            t[9] = r.Blocks[trailer][9];
            Array.Copy(access, 0, t, 6, Math.Min(4, access.Length));
            Array.Copy(keyB, 0, t, 10, 6);
            Put(r, trailer, t);
        }

        // ---- applications ----

        private static bool IsSoHeader(ReaderState r, byte[] header, int sector) => header[0] == 0x53 && header[1] == 0x4F && header[2] > 0 && header[3] == sector && sector + header[2] <= SectorCount(r);

        /// <summary>The blocks holding the PAC of an SO application of <paramref name="count"/> sectors.</summary>
        private static List<int> SoPacBlocks(int first, int count)
        {
            var blocks = new List<int>();
            for (int s = first; s < first + count; s++)
            {
                int start = MifareHelper.GetFirstBlockAddress(s, MifareType.TypeClassic4k);
                for (int i = s == first ? 1 : 0; i < MifareHelper.BlocksInSector(s) - 2; i++)
                    blocks.Add(start + i);
            }
            return blocks;
        }

        private static byte[] Marker(ReaderState r, int sector)
        {
            var marker = new byte[16];
            new byte[] { 0x47, 0x53, 0x4F, 0x4D, (byte)sector }.CopyTo(marker, 0);
            Array.Copy(r.Csn, 0, marker, 5, Math.Min(4, r.Csn.Length));
            return marker;
        }

        private static bool HasMarker(ReaderState r, int sector) => sector > 0 && sector < SectorCount(r) && r.Blocks[Trailer(r, sector) - 1].SequenceEqual(Marker(r, sector));

        private static int FindMarker(ReaderState r)
        {
            for (int s = 1; s < SectorCount(r); s++)
                if (HasMarker(r, s))
                    return s;
            return -1;
        }

        /// <summary>Takes one credit of the counter around <paramref name="write"/>; a counter the SAM lacks has none.</summary>
        private static void Charge(ReaderState r, CounterType counter, MifareProgrammerStatus noCredits, Action write)
        {
            int left;
            if (!r.Counters.TryGetValue(counter, out left) || left <= 0)
                throw Error(noCredits, "The SAM has no " + counter + " credits left.");
            write();
            r.SetCounter(counter, left - 1);
        }

        /// <summary>Bits packed MSB first into <paramref name="size"/> bytes, or null if they do not fit.</summary>
        private static byte[] Pack(bool[] bits, int size)
        {
            if (bits.Length > size * 8)
                return null;
            var bytes = new byte[size];
            for (int i = 0; i < bits.Length; i++)
                if (bits[i])
                    bytes[i / 8] |= (byte)(0x80 >> (i % 8));
            return bytes;
        }

        private static bool[] Unpack(IEnumerable<byte> data, int count)
        {
            byte[] bytes = data.ToArray();
            return Enumerable.Range(0, count).Select(i => (bytes[i / 8] & (0x80 >> (i % 8))) != 0).ToArray();
        }
    }
}
