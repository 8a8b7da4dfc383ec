// Stand-in for the host program's custom-data support: the custom field of a work order and the
// table of custom-data plug-ins (here one built-in plain-text plug-in).
using System.Collections.Generic;

namespace ELBETO.UniversalProgrammer.Base
{
    /// <summary>The custom data field of a work order. CurrentValue is never null.</summary>
    public class CustomDataInfo
    {
        private byte[] _currentValue = new byte[0];

        public CustomDataInfo()
        {
            FieldName = string.Empty;
        }

        /// <param name="currentValue">A byte[]; anything else (e.g. DBNull.Value) gives an empty value.</param>
        public CustomDataInfo(string fieldName, uint pluginId, object currentValue, bool useHidAccessFormat)
        {
            FieldName = fieldName ?? string.Empty;
            PluginID = pluginId;
            CurrentValue = currentValue as byte[];
            UseHidAccessFormat = useHidAccessFormat;
        }

        public string FieldName { get; set; }

        /// <summary>The custom-data plug-in that supplies the value (0 = none).</summary>
        public uint PluginID { get; set; }

        /// <summary>The data to write (set by the host before running); null is stored as empty.</summary>
        public byte[] CurrentValue
        {
            get { return _currentValue; }
            set { _currentValue = value ?? new byte[0]; }
        }

        /// <summary>True when the custom data is laid out by the work order's format.</summary>
        public bool UseHidAccessFormat { get; set; }
    }

    public interface ICustomDataPlugin
    {
        uint PluginID { get; }
        string PluginName { get; }
    }

    public static class CustomDataPluginManager
    {
        /// <summary>Custom-data plug-ins by their ID.</summary>
        public static Dictionary<uint, ICustomDataPlugin> CustomDataPluginTable { get; } =
            new Dictionary<uint, ICustomDataPlugin> { { PlainTextCustomDataPlugin.ID, new PlainTextCustomDataPlugin() } };
    }

    /// <summary>Custom data typed in by the operator as plain text.</summary>
    public class PlainTextCustomDataPlugin : ICustomDataPlugin
    {
        public const uint ID = 1;

        public uint PluginID { get { return ID; } }

        public string PluginName { get { return "Plain text"; } }

        public override string ToString()
        {
            return PluginName;
        }
    }
}
