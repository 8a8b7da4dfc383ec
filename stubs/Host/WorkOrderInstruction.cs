// Stand-in for the host program's base class of a plug-in's work order instruction: the host's
// fields of a work order, saving/loading them as XML, and the key-set OID lookup.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using ELBETO.PACSFormat;

namespace ELBETO.UniversalProgrammer.Base
{
    /// <summary>
    /// XML layout (inside the host's own element, after the plug-in's attributes): attributes
    /// PluginID, InstructionType, DataType, CredentialType, AllowOverwriteExistingData,
    /// ReadCSNOnly (SecureChannelKey is not saved: the host sets it before Execute); child elements Format (with Parameter elements), KeySet and
    /// MemoryMapConfig (the object as XmlSerializer writes it; empty = null),
    /// CustomInfo, Data and CardSerialNumber (hex).
    /// </summary>
    public abstract class WorkOrderInstruction : IWorkOrderInstruction
    {
        private CustomDataInfo _customInfo = new CustomDataInfo();
        private byte[] _data = new byte[0];

        protected WorkOrderInstruction()
        {
            FormatInfo = new Format(string.Empty, new List<FormatParameter>());
            RandomNumberGenerator = new Random();
        }

        public abstract uint PluginID { get; }

        public WorkInstructionType InstructionType { get; set; }
        public DataType DataType { get; set; }
        public CredentialType CredentialType { get; set; }
        public Format FormatInfo { get; set; }
        public IKeySet KeySet { get; set; }
        public IMemoryMapConfig MemoryMapConfig { get; set; }

        /// <summary>Never null.</summary>
        public CustomDataInfo CustomInfo
        {
            get { return _customInfo; }
            set { _customInfo = value ?? new CustomDataInfo(); }
        }

        /// <summary>Data to write, or the data read by the last run. Never null.</summary>
        public byte[] Data
        {
            get { return _data; }
            set { _data = value ?? new byte[0]; }
        }

        public bool AllowOverwriteExistingData { get; set; }
        public bool ReadCSNOnly { get; set; }

        /// <summary>Set by the host (its key store's SecureChannelKey) before Execute.</summary>
        public string SecureChannelKey { get; set; }

        /// <summary>The CSN of the card of the last run.</summary>
        public byte[] CardSerialNumber { get; set; }

        public Random RandomNumberGenerator { get; set; }

        public abstract bool Execute(WorkOrderExecuteInfo executeInfo, out string errorMsg);

        public abstract IList<string> GetReferencedKeyInfo(WorkOrderExecuteInfo executeInfo, out IList<string> referencedKeySetNames);

        /// <summary>The OID of a key of a named key set, or null when the set or the key is missing.</summary>
        public static string OIDFinder(EncoderKeyReference keyRef, string keySetName, KeyIdentifier keyIdentifier)
        {
            return keyRef == null ? null : keyRef.FindOID(keySetName, keyIdentifier);
        }

        public XmlSchema GetSchema() { return null; }

        public virtual void WriteXml(XmlWriter writer)
        {
            writer.WriteAttributeString("PluginID", PluginID.ToString());
            writer.WriteAttributeString("InstructionType", InstructionType.ToString());
            writer.WriteAttributeString("DataType", DataType.ToString());
            writer.WriteAttributeString("CredentialType", CredentialType.ToString());
            writer.WriteAttributeString("AllowOverwriteExistingData", AllowOverwriteExistingData.ToString());
            writer.WriteAttributeString("ReadCSNOnly", ReadCSNOnly.ToString());

            if (FormatInfo != null)
            {
                writer.WriteStartElement("Format");
                writer.WriteAttributeString("Name", FormatInfo.FormatName);
                foreach (FormatParameter p in FormatInfo.Parameters)
                {
                    writer.WriteStartElement("Parameter");
                    writer.WriteAttributeString("Name", p.Name);
                    writer.WriteAttributeString("StartBit", p.StartBit.ToString());
                    writer.WriteAttributeString("Length", p.Length.ToString());
                    writer.WriteAttributeString("Value", p.Value ?? string.Empty);
                    if (p.Parity != ParityType.None)
                        writer.WriteAttributeString("Parity", p.Parity.ToString());
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }

            WriteObject(writer, "KeySet", KeySet);
            WriteObject(writer, "MemoryMapConfig", MemoryMapConfig);

            writer.WriteStartElement("CustomInfo");
            writer.WriteAttributeString("FieldName", CustomInfo.FieldName ?? string.Empty);
            writer.WriteAttributeString("PluginID", CustomInfo.PluginID.ToString());
            writer.WriteAttributeString("UseHidAccessFormat", CustomInfo.UseHidAccessFormat.ToString());
            writer.WriteAttributeString("CurrentValue", Helper.ByteArrayToHexString(CustomInfo.CurrentValue));
            writer.WriteEndElement();

            writer.WriteElementString("Data", Helper.ByteArrayToHexString(Data));
            if (CardSerialNumber != null)
                writer.WriteElementString("CardSerialNumber", Helper.ByteArrayToHexString(CardSerialNumber));
        }

        /// <summary>Reads the attributes and child elements; leaves the reader after the element's end.</summary>
        public virtual void ReadXml(XmlReader reader)
        {
            reader.MoveToContent();
            InstructionType = Attr(reader, "InstructionType", InstructionType);
            DataType = Attr(reader, "DataType", DataType);
            CredentialType = Attr(reader, "CredentialType", CredentialType);
            AllowOverwriteExistingData = Attr(reader, "AllowOverwriteExistingData", AllowOverwriteExistingData);
            ReadCSNOnly = Attr(reader, "ReadCSNOnly", ReadCSNOnly);

            if (reader.IsEmptyElement)
            {
                reader.Read();
                return;
            }
            reader.ReadStartElement();
            while (reader.MoveToContent() == XmlNodeType.Element)
            {
                switch (reader.LocalName)
                {
                    case "Format":
                        FormatInfo = ReadFormat(reader);
                        break;
                    case "KeySet":
                        KeySet = (IKeySet)ReadObject(reader, KeySet);
                        break;
                    case "MemoryMapConfig":
                        MemoryMapConfig = (IMemoryMapConfig)ReadObject(reader, MemoryMapConfig);
                        break;
                    case "CustomInfo":
                        CustomInfo = new CustomDataInfo(reader.GetAttribute("FieldName"), Attr(reader, "PluginID", 0u),
                            Helper.HexStringToByteArray(reader.GetAttribute("CurrentValue")), Attr(reader, "UseHidAccessFormat", false));
                        reader.Skip();
                        break;
                    case "Data":
                        Data = Helper.HexStringToByteArray(reader.ReadElementContentAsString());
                        break;
                    case "CardSerialNumber":
                        CardSerialNumber = Helper.HexStringToByteArray(reader.ReadElementContentAsString());
                        break;
                    default:
                        reader.Skip();
                        break;
                }
            }
            reader.ReadEndElement();
        }

        /// <summary>The attribute's value parsed as T (an enum, bool or int), or the fallback when absent.</summary>
        private static T Attr<T>(XmlReader reader, string name, T fallback)
        {
            string text = reader.GetAttribute(name);
            if (text == null)
                return fallback;
            return typeof(T).IsEnum ? (T)Enum.Parse(typeof(T), text) : (T)Convert.ChangeType(text, typeof(T), CultureInfo.InvariantCulture);
        }

        private static Format ReadFormat(XmlReader reader)
        {
            var format = new Format(reader.GetAttribute("Name"), new List<FormatParameter>());
            if (reader.IsEmptyElement)
            {
                reader.Read();
                return format;
            }
            using (XmlReader sub = reader.ReadSubtree())
            {
                while (sub.Read())
                {
                    if (sub.NodeType != XmlNodeType.Element || sub.LocalName != "Parameter")
                        continue;
                    format.Parameters.Add(new FormatParameter(sub.GetAttribute("Name"), Attr(sub, "StartBit", 0), Attr(sub, "Length", 0))
                    {
                        Value = sub.GetAttribute("Value") ?? string.Empty,
                        Parity = Attr(sub, "Parity", ParityType.None)
                    });
                }
            }
            reader.Read(); // past the Format end element
            return format;
        }

        private static void WriteObject(XmlWriter writer, string elementName, object value)
        {
            writer.WriteStartElement(elementName);
            if (value != null)
            {
                var noNamespaces = new XmlSerializerNamespaces();
                noNamespaces.Add(string.Empty, string.Empty);
                new XmlSerializer(value.GetType()).Serialize(writer, value, noNamespaces);
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Reads an object written by WriteObject as the runtime type of the current value (the
        /// one the plug-in's constructor made; with none, the content is skipped). Empty = null.
        /// </summary>
        private static object ReadObject(XmlReader reader, object current)
        {
            if (reader.IsEmptyElement)
            {
                reader.Read();
                return null;
            }
            if (current == null)
            {
                reader.Skip();
                return null;
            }
            reader.ReadStartElement();
            object result = current;
            if (reader.MoveToContent() == XmlNodeType.Element)
            {
                result = new XmlSerializer(current.GetType()).Deserialize(reader);
                reader.MoveToContent();
            }
            reader.ReadEndElement();
            return result;
        }
    }
}
