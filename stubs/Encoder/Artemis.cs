// Stand-in for the SAM-based encoder's messaging, SAM and applet-manager types. The SAM and the
// card in its field live in a plain-text reader file (see ReaderFile.cs); the reader name is its path.
using System;

namespace HidGlobal.Asn1.Messaging.Artemis
{
    using HidGlobal.Smartcard.CardEdge.Mifare;

    /// <summary>Error codes the SAM reports.</summary>
    public class ErrorCode
    {
        public enum EnumType
        {
            CardNotFound,
            AccessDeniedKeyNotEnabled,
            OutOfMemory,
            ReaderNotFound,
            SecureChannelAuthenticationFailed,
            SecureChannelNotEstablished,
        }
    }

    /// <summary>What a field scan found: the serial number and the SAK of the anti-collision answer.</summary>
    public class CardInfo
    {
        internal CardInfo(byte[] csn, MifareType type)
        {
            Csn = csn;
            Sak = (byte)(type == MifareType.TypeClassic4k ? 0x18 : type == MifareType.TypeClassicMini ? 0x09 : 0x08);
        }

        public byte[] Csn { get; private set; }
        public byte Sak { get; private set; }
    }
}

namespace HidGlobal.Asn1.Messaging.Artemis.Support
{
    public class ArtemisMessageException : Exception
    {
        public ArtemisMessageException(ErrorCode.EnumType code, string message)
            : base(message)
        {
            ErrorCode = code;
        }

        public ErrorCode.EnumType ErrorCode { get; private set; }
    }
}

namespace HidGlobal.Smartcard.CardEdge.Artemis
{
    using HidGlobal.Stubs;

    /// <summary>A connection to the SAM of the reader whose reader file is at <c>readerName</c>.</summary>
    public class ArtemisSam : IDisposable
    {
        private readonly string path;
        private ReaderState state;

        public ArtemisSam(string readerName)
        {
            if (readerName == null)
                throw new ArgumentNullException(nameof(readerName));
            path = ReaderState.FullPath(readerName);
        }

        /// <summary>The reader's shared state, loaded on first use.</summary>
        internal ReaderState State
        {
            get { return state ?? (state = ReaderState.Open(path)); }
        }

        /// <summary>Nothing runs autonomously here; this only checks that the reader is there.</summary>
        public void SuspendAutonomousMode()
        {
            ReaderState unused = State;
        }

        /// <summary>Turns the RF field off, which ends the card's authentication. Never throws.</summary>
        public void TurnOffField()
        {
            ReaderState.EndAuthentication(path);
        }

        public void Dispose()
        {
            if (state != null)
                state.Close();
            state = null;
        }
    }
}

namespace HidGlobal.Smartcard.CardEdge.Artemis.Interpreter
{
    public enum ApplicationManagerStatus
    {
        ApplicationNotFound,
    }

    public class ApplicationManagerException : Exception
    {
        public ApplicationManagerException(ApplicationManagerStatus status, string message)
            : base(message)
        {
            Status = status;
        }

        public ApplicationManagerStatus Status { get; private set; }
    }

    public class ResidentAssemblyInfo
    {
        public ResidentAssemblyInfo(Version version)
        {
            Version = version;
        }

        public Version Version { get; private set; }
    }

    /// <summary>Looks up applets loaded in the SAM. The only applet a reader file knows is the MIFARE one.</summary>
    public class ApplicationManager
    {
        internal const string MifareApplet = "mifareprogrammerapp";
        private readonly ArtemisSam sam;

        public ApplicationManager(ArtemisSam sam)
        {
            if (sam == null)
                throw new ArgumentNullException(nameof(sam));
            this.sam = sam;
        }

        /// <summary>True with the applet's version when loaded; otherwise throws ApplicationNotFound.</summary>
        public bool IsAssemblyPresent(string name, out ResidentAssemblyInfo info)
        {
            Version version = sam.State.Applet;
            if (version == null || !string.Equals(name, MifareApplet, StringComparison.OrdinalIgnoreCase))
                throw new ApplicationManagerException(ApplicationManagerStatus.ApplicationNotFound, "Applet '" + name + "' is not loaded in the SAM.");
            info = new ResidentAssemblyInfo(version);
            return true;
        }
    }
}

namespace HidGlobal.Smartcard.Reader.Artemis.Configuration
{
    /// <summary>Credential counters held by the SAM.</summary>
    public enum CounterType
    {
        CustomNonGenuine,
        CustomGenuine,
        KeyRolling,
        LegacyNonGenuine,
        LegacyGenuine,
        LegacySoNonGenuine,
        LegacySoGenuine,
        SoNonGenuine,
        SoGenuine,
    }
}
