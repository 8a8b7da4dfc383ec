// Stand-in for the host program's encoder access: the dispatcher that opens the encoder on a
// reader, and the SAM manager that recognises a SAM that ran out of memory.
using System;
using System.Diagnostics;
using HidGlobal.Asn1.Messaging.Artemis;
using HidGlobal.Asn1.Messaging.Artemis.Support;
using HidGlobal.Smartcard.CardEdge.Artemis;

namespace ELBETO.UniversalProgrammer.Base
{
    public interface IUniversalEncoderDispatcher : IDisposable
    {
        /// <summary>Opens the SAM of the dispatcher's reader; the caller disposes it.</summary>
        ArtemisSam GetArtemisSam();
    }

    public static class DispatcherFactory
    {
        /// <summary>A dispatcher for the encoder on the named reader (the path of its reader file).</summary>
        public static IUniversalEncoderDispatcher BuildDispatcher(string readerName)
        {
            if (string.IsNullOrEmpty(readerName))
                throw new ArgumentException("No reader name given.", nameof(readerName));
            return new ReaderDispatcher(readerName);
        }

        private sealed class ReaderDispatcher : IUniversalEncoderDispatcher
        {
            private readonly string _readerName;

            public ReaderDispatcher(string readerName)
            {
                _readerName = readerName;
            }

            public ArtemisSam GetArtemisSam()
            {
                return new ArtemisSam(_readerName);
            }

            public void Dispose() { }
        }
    }

    public static class SamManager
    {
        /// <summary>True (and logged) when the SAM on the reader ran out of memory; false for any other error.</summary>
        public static bool ProcessOutOfMemoryExceptions(ArtemisMessageException ex, string readerName)
        {
            if (ex == null || ex.ErrorCode != ErrorCode.EnumType.OutOfMemory)
                return false;
            Logging.Instance.LogEvent(typeof(SamManager), TraceEventType.Warning,
                "The SAM of reader '{0}' ran out of memory: {1}", readerName, ex.Message);
            return true;
        }
    }
}
