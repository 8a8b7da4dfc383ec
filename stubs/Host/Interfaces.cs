// Stand-in for the host program's plug-in interfaces: what a technology plug-in offers the host,
// and what the host expects of a work order, a key set, a memory map and a key-set editor.
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Xml.Serialization;
using ELBETO.PACSFormat;

namespace ELBETO.UniversalProgrammer.Base
{
    public interface ITechnologyPlugin
    {
        uint PluginID { get; }
        string PluginName { get; }
        string PluginDescription { get; }
        Image LargePluginImage { get; }
        string AppletDefinedFormatName { get; }
        bool SupportsLegacyCredentials { get; }
        bool SupportsCustomData { get; }
        bool SupportsKeyCreation { get; }
        bool SupportsMemoryMapping { get; }
        bool SupportsHidAppPinEntry { get; }
        bool SupportsUniqueCSN { get; }

        bool GetCredentialCounters(string readerName, string secureChannelKey, out Dictionary<string, int> counterList);
        System.Version GetAppletVersion(string readerName);
        IKeySet CreateKeySet();
        IMemoryMapConfig CreateMemoryMapConfiguration();
        IWorkOrderInstruction CreateWorkOrderInstruction();
        IWorkOrderInstruction EditWorkOrderInstruction(IList<IWorkOrderInstruction> previousWorkInstructions, IWorkOrderInstruction workInstruction, WorkOrderExecuteInfo executeInfo);
        bool ConnectToCard(string readerName, string secureChannelKey, out byte[] uniqueCardId);
        byte[] ReadCSN(string targetReaderPcscName, string secureChannelKey);
        string GetCardConfigurationDescription(string readerName, string secureChannelKey);
        void SetDatabaseConnString(string connString);
        void SetProgramDataRootDirectory(string rootDir);
        bool IsGenuine(string targetReaderPcscName, string secureChannelKey);
        bool GetCardInfo(string targetReaderPcscName, string secureChannelKey, out string cardInfo);
    }

    /// <summary>One step of a work order; saved by the host through IXmlSerializable.</summary>
    public interface IWorkOrderInstruction : IXmlSerializable
    {
        uint PluginID { get; }
        WorkInstructionType InstructionType { get; set; }
        DataType DataType { get; set; }
        CredentialType CredentialType { get; set; }
        Format FormatInfo { get; set; }
        IKeySet KeySet { get; set; }
        IMemoryMapConfig MemoryMapConfig { get; set; }
        CustomDataInfo CustomInfo { get; set; }
        byte[] Data { get; set; }
        bool AllowOverwriteExistingData { get; set; }
        bool ReadCSNOnly { get; set; }
        string SecureChannelKey { get; set; }
        byte[] CardSerialNumber { get; set; }

        bool Execute(WorkOrderExecuteInfo executeInfo, out string errorMsg);
        IList<string> GetReferencedKeyInfo(WorkOrderExecuteInfo executeInfo, out IList<string> referencedKeySetNames);
    }

    /// <summary>Marker: a plug-in's key set (saved with XmlSerializer of its own type).</summary>
    public interface IKeySet { }

    /// <summary>Marker: a plug-in's memory map (saved with XmlSerializer of its own type).</summary>
    public interface IMemoryMapConfig { }

    /// <summary>A plug-in's key-set editor, shown by the host on a wizard page.</summary>
    public interface IKeySetControl
    {
        Control Control { get; }
        IKeySet KeySet { get; set; }
        EncoderKeyReference KeyRef { get; set; }
        DataType DataType { get; set; }
        WorkInstructionType InstructionType { get; set; }
        string ReaderName { get; set; }
        bool ValidateKeys();
        bool SkipKeySetForLegacyElbetoAccessApp { get; }
    }

    /// <summary>Receives progress of a running work order (message, percent done).</summary>
    public interface IProgressNotifier
    {
        void Notify(string message, uint percent);
    }
}
