// Stand-in for the host program's run-time context of a work order (which encoder, which key
// store, which format library, where progress goes) and a simple progress notifier.
using System;
using System.Diagnostics;

namespace ELBETO.UniversalProgrammer.Base
{
    public class WorkOrderExecuteInfo
    {
        public WorkOrderExecuteInfo() { }

        public WorkOrderExecuteInfo(string encoderName, EncoderKeyReference keyRef, IFormatStore formatStore, IProgressNotifier progressNotifier)
        {
            EncoderName = encoderName;
            KeyRef = keyRef;
            FormatStore = formatStore;
            ProgressNotifier = progressNotifier;
        }

        /// <summary>Reader name: the path of the encoder's reader file.</summary>
        public string EncoderName { get; set; }
        public EncoderKeyReference KeyRef { get; set; }
        public IFormatStore FormatStore { get; set; }
        /// <summary>May be null: the plug-in then reports no progress.</summary>
        public IProgressNotifier ProgressNotifier { get; set; }
    }

    /// <summary>Logs each progress step and passes it to an optional callback.</summary>
    public class ProgressNotifier : IProgressNotifier
    {
        private readonly Action<string, uint> _callback;

        public ProgressNotifier(Action<string, uint> callback = null)
        {
            _callback = callback;
        }

        public void Notify(string message, uint percent)
        {
            Logging.Instance.LogEvent(this, TraceEventType.Information, "{0}% {1}", percent, message);
            _callback?.Invoke(message, percent);
        }
    }
}
