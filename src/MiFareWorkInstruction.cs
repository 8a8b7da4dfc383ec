/*
 * Carries out one work instruction on a MIFARE Classic card through the encoder's SAM. The
 * possible instructions are writing a standard or custom credential, reading it back, rolling keys
 * and moving the SO marker sector, and the card's MAD directory is kept in step with what gets
 * written. Execute opens the dispatcher, SAM and MifareProgrammer, starts a secure session, scans
 * for the card and then dispatches on InstructionType, DataType and CredentialType to private
 * workers that all share that programmer. Key OIDs come either from the MiFareKeySet's own fields,
 * for "Custom", or from a named key set through OIDFinder, and GetReferencedKeyInfo lists the same
 * OIDs ahead of execution. Failures come back as false plus a message, mostly through the two
 * Process*Exception mappers, and ReadXml and WriteXml persist the SO placement settings.
 */
namespace ELBETO.UniversalProgrammer.MiFareUniversalPlugin
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using System.Xml;
    using Base;
    using HidGlobal.Asn1.Messaging.Artemis;
    using HidGlobal.Asn1.Messaging.Artemis.Support;
    using HidGlobal.Smartcard.CardEdge.Artemis;
    using HidGlobal.Smartcard.CardEdge.Mifare;
    using HidGlobal.Smartcard.Reader.Artemis.Configuration;
    using HidGlobal.UniversalEncoder.Stubs.MifareProgrammer;
    using Microsoft.Win32;
    using PACSFormat;

    public class MiFareWorkInstruction : WorkOrderInstruction
    {
        /// <summary>
        /// Bytes per MIFARE Classic block; it sizes every blank block and write buffer here.
        /// WriteOrUpdateMAD and WriteGeneralPurposeByteInMAD also pass it as a sector number, 16,
        /// to reach the MAD2 sector.
        /// </summary>
        internal const int MIFARE_BLOCK_SIZE = 0x10;
        /// <summary>
        /// Sector used for the SO application when the XML has no SoSectorNumber attribute, and by
        /// ReadPACSoApplication when the configured sector number is zero or less.
        /// </summary>
        internal const int OLD_DEFAULT_MIFARE_SO_APP_SECTOR = 3;
        internal const int DEFAULT_MIFARE_SO_APP_SECTOR = 2;
        /// <summary>
        /// Key-set names compared with HidAccessKeySetConfig and HidAccessKeyRollConfig.
        /// CUSTOM_KEYSET_IDENTIFIER means the OIDs are taken from the MiFareKeySet's own fields;
        /// any other name is resolved through OIDFinder, and names other than these two are
        /// reported as referenced outside key sets.
        /// </summary>
        internal const string MIFARE_STANDARD_KEYSET_IDENTIFIER = "Standard";
        internal const string CUSTOM_KEYSET_IDENTIFIER = "Custom";
        internal const string DEFAULT_SECURE_CHANNEL_KEY = "SECURE_CHANNEL_KEY_PLACEHOLDER";

        internal const string MIFARE_DEFAULT_NXP_TRANSPORT_KEY_A_OID = "2B0601040181E438010102010B010101";
        internal const string MIFARE_DEFAULT_NXP_TRANSPORT_KEY_B_OID = "2B0601040181E438010102010B010102";
        internal const string MIFARE_MAD_HID_KEY_B_OID = "2B0601040181E438010102010B030301";
        internal const string SO_ENCRYPTION_KEY_OID = "2B0601040181E438010102010C0301";

        /// <summary>
        /// The hex string has 32 digits, so it fills exactly one 16-byte block, which
        /// CreateLegacyHidAccessApplication writes to the first block of sector 1 when the registry
        /// flag is set. The bool array below covers only the first 18 hex digits, 72 bits.
        /// </summary>
        internal static byte[] LEGACY_STARTING_BLOCK_SIGNATURE_BYTES = Base.Helper.HexStringToByteArray("48494420436F72702E00000000000000");
        internal static bool[] LEGACY_STARTING_BLOCK_SIGNATURE_BITS = Base.Helper.HexStringToBoolArray("48494420436F72702E");

        /// <summary>
        /// SO placement and move settings. ReadXml and WriteXml round-trip them, and
        /// CreatePACSOApplication, ReadPACSoApplication and MoveGenuineSo read them.
        /// </summary>
        public MiFareGenuineSoInfo MifareGenuineSo { get; set; }

        /// <summary>
        /// Starts as a Write instruction with an empty format and a fresh MiFare key set, memory
        /// map and SO info. Because of this, the "as MiFareKeySet" and "as MiFareMemoryMapConfig"
        /// casts used throughout succeed until these properties are replaced.
        /// </summary>
        public MiFareWorkInstruction()
            : base()
        {
            this.FormatInfo = new Format(string.Empty, new List<FormatParameter>(0));
            this.InstructionType = WorkInstructionType.Write;
            this.KeySet = new MiFareKeySet();
            this.MemoryMapConfig = new MiFareMemoryMapConfig();
            this.MifareGenuineSo = new MiFareGenuineSoInfo();
        }

        /// <summary>
        /// Name of the key set that supplies the application keys: the key set's
        /// HidAccessKeySetConfig, or "Standard" when KeySet is null or not a MiFareKeySet. The
        /// writers compare it with "Custom" to choose between the key set's own OIDs and an
        /// OIDFinder lookup.
        /// </summary>
        public string HidAccessKeySetID
        {
            get
            {
                return this.KeySet != null && this.KeySet is MiFareKeySet ? (this.KeySet as MiFareKeySet).HidAccessKeySetConfig : MIFARE_STANDARD_KEYSET_IDENTIFIER;
            }
        }

        /// <summary>
        /// Maps the configured card size to the programmer's chip type for block-address
        /// arithmetic; any value not listed falls back to the 1K layout.
        /// </summary>
        private MifareType GetMiFareCardType( MiFareCardType miFareCardType)
        {

            switch (miFareCardType)
            {
                case MiFareCardType.MiFare1k:
                    return MifareType.TypeClassic1k; 
                case MiFareCardType.MiFare4k:
                    return MifareType.TypeClassic4k; 
                case MiFareCardType.MiFareMini:
                    return MifareType.TypeClassicMini; 
                default:
                    return MifareType.TypeClassic1k;
            }

        }
        /// <summary>
        /// Authenticates blockIndex on the shared programmer with the key set's A or B key and
        /// turns any exception into false, so callers can go on to try the other key type. The
        /// block index is cast to byte, so it must lie within 0..255.
        /// </summary>
        private bool AuthBlockForRead(MifareProgrammer programmer, int blockIndex, MifareKeyType mifareKeyType, MiFareKeySet mfKeySet)
        {
            try
            {
                // In a Read with overwriting enabled, the sector is read with the change keys,
                // because an earlier issue run has rolled them.
                if (this.InstructionType == WorkInstructionType.Read && mfKeySet.OverwriteExistingKeys)
                {
                    programmer.Authenticate((byte)blockIndex, mifareKeyType, mifareKeyType == MifareKeyType.A ? mfKeySet.ChangeKeyA.OID : mfKeySet.ChangeKeyB.OID);
                }
                else
                {
                    programmer.Authenticate((byte)blockIndex, mifareKeyType, mifareKeyType == MifareKeyType.A ? mfKeySet.AuthKeyA.OID : mfKeySet.AuthKeyB.OID);
                }
                return true;
            }
            catch { return false; }
        }
        /// <summary>
        /// Ties this instruction to MiFareTechnologyPlugin through its PLUGIN_ID_MIFARE constant.
        /// </summary>
        public override uint PluginID
        {
            get { return MiFareTechnologyPlugin.PLUGIN_ID_MIFARE; }
        }

        /// <summary>
        /// Runs the instruction end to end and returns true only when the selected operation
        /// succeeds; on false, errorMsg holds the reason. A secure-session failure, or an
        /// instruction or data type that no branch matches, returns false with errorMsg left empty.
        /// The using blocks dispose programmer, SAM and dispatcher in reverse order, and the
        /// finally block turns the RF field off on every exit from the inner try, returns included.
        /// </summary>
        public override bool Execute(WorkOrderExecuteInfo encoderInfo, out string errorMsg)
        {
            errorMsg = string.Empty;
            CardInfo cardInfo = null;

            // The SAM and programmer built from this dispatcher are shared by every private worker
            // below, whereas the four-argument Authenticate helper builds its own set for each
            // call.
            using (var encoderDispatcher = DispatcherFactory.BuildDispatcher(encoderInfo.EncoderName))
            {
                using (var artemisSam = encoderDispatcher.GetArtemisSam())
                {
                    using (var programmer = new MifareProgrammer(artemisSam))
                    {
                        try
                        {
                            artemisSam.SuspendAutonomousMode();

                            try
                            {
                                // The secure channel key must be set before StartSecureSession. A
                                // failure here is only logged as SecureChannelError before
                                // returning.
                                programmer.SecureChannelMasterKey = this.SecureChannelKey;
                                programmer.StartSecureSession();
                            }
                            catch
                            {
                                Logging.Instance.LogEvent(this, TraceEventType.Error, Properties.Resources.SecureChannelError);
                                return false;
                            }
                            // Always start by looking for card in the reader.  Throw an exception if one doesn't exist.
                            cardInfo = programmer.ScanFieldForCard();
                            // The CSN is stored before any branch runs, so a CSN-only instruction,
                            // or one that fails later, still leaves CardSerialNumber set.
                            this.CardSerialNumber = cardInfo.Csn;


                            if (!this.ReadCSNOnly)
                            {
                                if (this.InstructionType == WorkInstructionType.Write)
                                {
                                    if (this.DataType == DataType.OrgStandard)
                                    {
                                        switch (this.CredentialType)
                                        {
                                            // SO credential: the application is created first, and
                                            // only on success is its sector range registered in
                                            // the MAD under application ID 0x013D. The range
                                            // starts at the SO parameters' FirstBlockNumber and
                                            // covers the sector count DetermineNumberOfSectors
                                            // returns for those same parameters.
                                            case CredentialType.Sio:
                                                {
                                                    if (encoderInfo.ProgressNotifier != null)
                                                    {
                                                        encoderInfo.ProgressNotifier.Notify(Properties.Resources.WritingSoPacsCredential, 25);
                                                    }

                                                    // Create HID SO Application
                                                    MifareWriteSOParameters soParams;
                                                    if (this.CreatePACSOApplication(encoderInfo, cardInfo, programmer, out soParams, out errorMsg))
                                                    {
                                                        if (encoderInfo.ProgressNotifier != null)
                                                        {
                                                            encoderInfo.ProgressNotifier.Notify(Properties.Resources.WritingMadSector, 75);
                                                        }
                                                        // Update MAD directory
                                                        return this.WriteOrUpdateMAD(encoderInfo, programmer, programmer.DetermineNumberOfSectors(soParams), soParams.FirstBlockNumber, 0x013D, MifareHelper.DetermineChipType(cardInfo), out errorMsg);
                                                    }
                                                    return false;
                                                }
                                            case CredentialType.Legacy:
                                                {
                                                    if (encoderInfo.ProgressNotifier != null)
                                                    {
                                                        encoderInfo.ProgressNotifier.Notify(Properties.Resources.WritingLegacyPacsCredential, 50);
                                                    }

                                                    // Create HID Legacy Application
                                                    if (this.CreateLegacyHidAccessApplication(encoderInfo, cardInfo, programmer, out errorMsg))
                                                    {
                                                        MifareType cardType = MifareHelper.DetermineChipType(cardInfo);
                                                        // A legacy credential takes one sector, sector 1,
                                                        // which is registered in the MAD under 0x4D48; this
                                                        // matches the start block
                                                        // CreateLegacyHidAccessApplication writes to.
                                                        return this.WriteOrUpdateMAD(encoderInfo, programmer, 1, MifareHelper.GetFirstBlockAddress(1, cardType), 0x4D48, cardType, out errorMsg);
                                                    }

                                                    return false;
                                                }
                                            // The combined credential runs four steps in order and
                                            // stops at the first failure: SO application, its MAD
                                            // entry, the legacy application in sector 1, then a
                                            // second MAD update. The second WriteOrUpdateMAD
                                            // starts from the card's current MAD, so the SO
                                            // entries just added are carried into it. Progress is
                                            // reported at 20, 40, 60 and 80.
                                            case CredentialType.SioAndLegacy:
                                                {
                                                    if (encoderInfo.ProgressNotifier != null)
                                                    {
                                                        encoderInfo.ProgressNotifier.Notify(Properties.Resources.WritingSoPacsCredential, 20);
                                                    }

                                                    // Create HID SO Application
                                                    MifareWriteSOParameters soParams;
                                                    if (this.CreatePACSOApplication(encoderInfo, cardInfo, programmer, out soParams, out errorMsg))
                                                    {
                                                        if (encoderInfo.ProgressNotifier != null)
                                                        {
                                                            encoderInfo.ProgressNotifier.Notify(Properties.Resources.WritingMadSector, 40);
                                                        }
                                                        MifareType cardType = MifareHelper.DetermineChipType(cardInfo);
                                                        // Update MAD
                                                        if (this.WriteOrUpdateMAD(encoderInfo, programmer, programmer.DetermineNumberOfSectors(soParams), soParams.FirstBlockNumber, 0x013D, cardType, out errorMsg))
                                                        {
                                                            if (encoderInfo.ProgressNotifier != null)
                                                            {
                                                                encoderInfo.ProgressNotifier.Notify(Properties.Resources.WritingLegacyPacsCredential, 60);
                                                            }
                                                            // Create HID Legacy Application
                                                            if (this.CreateLegacyHidAccessApplication(encoderInfo, cardInfo, programmer, out errorMsg))
                                                            {
                                                                if (encoderInfo.ProgressNotifier != null)
                                                                {
                                                                    encoderInfo.ProgressNotifier.Notify(Properties.Resources.UpdatingMadSector, 80);
                                                                }
                                                                // Update MAD1, second sector
                                                                return this.WriteOrUpdateMAD(encoderInfo, programmer, 1, MifareHelper.GetFirstBlockAddress(1, cardType), 0x4D48, cardType, out errorMsg);
                                                            }
                                                        }
                                                    }
                                                    return false;
                                                }
                                        }
                                    }
                                    else if (this.MemoryMapConfig != null && this.MemoryMapConfig is MiFareMemoryMapConfig)
                                    {
                                        // Custom data: WriteCustomData reports the first block of
                                        // the lowest written sector and the number of distinct
                                        // sectors, and these feed the MAD update when UpdateMad is
                                        // set. Progress shows 25 and then 75 with a MAD update, or
                                        // 50 without one.
                                        MiFareMemoryMapConfig mifareMemMapConfig = this.MemoryMapConfig as MiFareMemoryMapConfig;
                                        // Write CUSTOM HID Access Application
                                        if (encoderInfo.ProgressNotifier != null)
                                        {
                                            encoderInfo.ProgressNotifier.Notify("Writing Custom MIFARE data.", (uint)(mifareMemMapConfig.UpdateMad ? 25 : 50));
                                        }

                                        int numSectors;
                                        int firstBlockNumber;
                                        if (this.WriteCustomData(encoderInfo, programmer, out firstBlockNumber, out numSectors, out errorMsg))
                                        {
                                            if (mifareMemMapConfig.UpdateMad)
                                            {
                                                if (encoderInfo.ProgressNotifier != null)
                                                {
                                                    encoderInfo.ProgressNotifier.Notify("Updating MAD directory.", 75);
                                                }

                                                // Exchanges the two low bytes of MadApplicationID
                                                // before use; bits above the low 16 are dropped.
                                                // Example: 0x3D01 gives (0x3D01 << 8) & 0xFF00 =
                                                // 0x0100 and (0x3D01 >> 8) & 0x00FF = 0x3D, so aid =
                                                // 0x013D.
                                                uint aid = ((mifareMemMapConfig.MadApplicationID << 8) & 0xFF00) | ((mifareMemMapConfig.MadApplicationID >> 8) & 0x00FF);
                                                if (this.WriteOrUpdateMAD(encoderInfo, programmer, numSectors, firstBlockNumber, aid, MifareHelper.DetermineChipType(cardInfo), out errorMsg))
                                                {
                                                    return true;
                                                }
                                                // A MAD failure replaces whatever message
                                                // WriteOrUpdateMAD set with this generic one.
                                                errorMsg = "Error updating MAD directory.";
                                                return false;
                                            }
                                            else
                                            {
                                                return true;
                                            }
                                        }
                                        return false;
                                    }
                                }
                                else if (this.InstructionType == WorkInstructionType.Read)
                                {
                                    // Reading a standard credential: Sio reads the SO application,
                                    // and every other credential type, SioAndLegacy included,
                                    // reads the legacy application.
                                    if (this.DataType == DataType.OrgStandard)
                                    {
                                        if (encoderInfo.ProgressNotifier != null)
                                        {
                                            encoderInfo.ProgressNotifier.Notify("Reading HID Access Application.", 50);
                                        }
                                        switch (this.CredentialType)
                                        {
                                            case CredentialType.Sio:
                                                {
                                                    return this.ReadPACSoApplication(encoderInfo, programmer, cardInfo, out errorMsg);
                                                }
                                            default:
                                                {
                                                    return this.ReadLegacyHidAccessApplication(encoderInfo, cardInfo, programmer, out errorMsg);
                                                }
                                        }
                                    }
                                    else
                                    {
                                        if (encoderInfo.ProgressNotifier != null)
                                        {
                                            encoderInfo.ProgressNotifier.Notify("Reading Custom Data.", 50);
                                        }

                                        // The bytes read become Data. A null or empty result
                                        // counts as failure, even if ReadCustomData left errorMsg
                                        // empty.
                                        this.Data = this.ReadCustomData(encoderInfo, programmer, out errorMsg);
                                        return this.Data != null && this.Data.Length > 0;
                                    }
                                }
                                else if (this.InstructionType == WorkInstructionType.Erase)
                                {
                                    if (encoderInfo.ProgressNotifier != null)
                                    {
                                        encoderInfo.ProgressNotifier.Notify("Rolling Keys", 50);
                                    }

                                    // Erase rolls the card's keys to the roll key set; RollKeys
                                    // writes no data blocks.
                                    return this.RollKeys(encoderInfo, encoderInfo.EncoderName, cardInfo, programmer, out errorMsg);
                                }
                                else if (this.InstructionType == WorkInstructionType.Move)
                                {
                                    if (encoderInfo.ProgressNotifier != null)
                                    {
                                        encoderInfo.ProgressNotifier.Notify("Moving Genuine SO", 50);
                                    }

                                    return this.MoveGenuineSo(encoderInfo, cardInfo, programmer, out errorMsg);
                                }
                            }
                            else { return true; };  // We have already read the CSN, if CSN only operation is selected then we have nothing else to do.
                        }

                        catch (ArtemisMessageException artemisEx)
                        {
                            // Each handler only fills errorMsg. Control then reaches the return
                            // false after the using blocks, once finally has turned the field off.
                            this.ProcessArtemisMessageException(artemisEx, out errorMsg);
                        }
                        catch (MifareProgrammerException mifareEx)
                        {
                            this.ProcessMifareProgrammerException(mifareEx, out errorMsg);
                        }
                        catch (Exception ex)
                        {
                            // Any other exception gets a generic message for the caller and is
                            // logged in full.
                            errorMsg = "An error occurred during the operation.  See log file for details.";
                            Logging.Instance.LogException(this, TraceEventType.Error, ex);
                        }
                        finally
                        {
                            artemisSam.TurnOffField();
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Maps out-of-credit statuses to their specific resource messages and returns true for
        /// those. Any other status passes the exception's own Message through and returns false.
        /// The method does not log, so callers that want the exception in the log record it first.
        /// No caller in this class uses the return value.
        /// </summary>
        private bool ProcessMifareProgrammerException(MifareProgrammerException mpex, out string errorMsg)
        {
            switch (mpex.Status)
            {
                case MifareProgrammerStatus.NoCounterCreditsCustomMasterCrdtF5:
                    errorMsg = Properties.Resources.OutOfCounterCreditsCustomThirdParty;
                    return true;
                case MifareProgrammerStatus.NoCounterCreditsCustomMasterCrdtB5:
                    errorMsg = Properties.Resources.OutOfCounterCreditsCustomGenuine;
                    return true;
                case MifareProgrammerStatus.NoCounterCreditsKeyroll:
                    errorMsg = Properties.Resources.OutOfCounterCreditsKeyRolling;
                    return true;
                case MifareProgrammerStatus.NoCounterCreditsMasterCrdtF0:
                    errorMsg = Properties.Resources.OutOfCounterCreditsThirdPartyLegacy;
                    return true;
                case MifareProgrammerStatus.NoCounterCreditsMasterCrdtB0:
                    errorMsg = Properties.Resources.OutOfCounterCreditsGenuineLegacy;
                    return true;
                case MifareProgrammerStatus.NoCounterCreditsPacsCrdtF3:
                    errorMsg = Properties.Resources.OutOfCounterCreditsThirdPartySO;
                    return true;
                case MifareProgrammerStatus.NoCounterCreditsPacsCrdtF4:
                    errorMsg = Properties.Resources.OutOfCounterCreditsThirdPartyEliteSO;
                    return true;
                case MifareProgrammerStatus.NoCounterCreditsPacsCrdtB4:
                    errorMsg = Properties.Resources.OutOfCounterCreditsGenuineEliteSO;
                    return true;
                case MifareProgrammerStatus.NoCounterCreditsPacsCrdtB3:
                    errorMsg = Properties.Resources.OutOfCounterCreditsGenuineSO;
                    return true;
            }
            errorMsg = mpex.Message;
            return false;
        }

        /// <summary>
        /// The counterpart of ProcessMifareProgrammerException for the encoder's messages: returns
        /// true only for a missing card, which has its own message. The exception is always logged.
        /// </summary>
        private bool ProcessArtemisMessageException(ArtemisMessageException amex, out string errorMsg)
        {
            Logging.Instance.LogException(this, TraceEventType.Error, amex);
            if (amex.ErrorCode == ErrorCode.EnumType.CardNotFound)
            {
                errorMsg = Properties.Resources.CardNotPresent;
                return true;
            }
            errorMsg = amex.Message;
            return false;
        }

        /// <summary>
        /// Gives a counter label for each out-of-credit status in the same set that
        /// ProcessMifareProgrammerException handles, and "MIFARE Classic" for any other status.
        /// </summary>
        private string GetCreditDescription(MifareProgrammerStatus status)
        {
            switch (status)
            {
                case MifareProgrammerStatus.NoCounterCreditsCustomMasterCrdtF5:
                    return "CRDT-F5";
                case MifareProgrammerStatus.NoCounterCreditsCustomMasterCrdtB5:
                    return "CRDT-B5";
                case MifareProgrammerStatus.NoCounterCreditsKeyroll:
                    return "CRDT-F6";
                case MifareProgrammerStatus.NoCounterCreditsMasterCrdtF0:
                    return "CRDT-F0";
                case MifareProgrammerStatus.NoCounterCreditsMasterCrdtB0:
                    return "CRDT-B0";
                case MifareProgrammerStatus.NoCounterCreditsPacsCrdtF3:
                    return "CRDT-F3";
                case MifareProgrammerStatus.NoCounterCreditsPacsCrdtF4:
                    return "CRDT-F4";
                case MifareProgrammerStatus.NoCounterCreditsPacsCrdtB4:
                    return "CRDT-B4";
                case MifareProgrammerStatus.NoCounterCreditsPacsCrdtB3:
                    return "CRDT-B3";
                default:
                    return "MIFARE Classic";
            }
        }

        /// <summary>
        /// Lists, before execution, the key OIDs this instruction will use and the names of outside
        /// key sets they come from, following the same choices Execute's branches make. Entries are
        /// neither de-duplicated nor checked for null, and Read, Write and Move share the non-Erase
        /// paths. A key set that is not a MiFareKeySet yields two empty lists.
        /// </summary>
        public override IList<string> GetReferencedKeyInfo(WorkOrderExecuteInfo executeInfo, out IList<string> referencedKeySetNames)
        {
            List<string> keyList = new List<string>();
            referencedKeySetNames = new List<string>();
            if (this.KeySet != null && this.KeySet is MiFareKeySet)
            {
                MiFareKeySet mfKeySet = this.KeySet as MiFareKeySet;

                // Erase lists six OIDs in this order: current A and B, roll A and B, the roll SO
                // encryption key, and the Standard MAD read key A. These mirror the parameters
                // RollKeys uses, and a Custom config contributes the key set's own fields in place
                // of OIDFinder results.
                if (this.InstructionType == WorkInstructionType.Erase)
                {
                    keyList.Add(mfKeySet.HidAccessKeySetConfig == CUSTOM_KEYSET_IDENTIFIER ? mfKeySet.AuthKeyA.OID : WorkOrderInstruction.OIDFinder(executeInfo.KeyRef, mfKeySet.HidAccessKeySetConfig, KeyIdentifier.MasterHidAccessKey1));
                    keyList.Add(mfKeySet.HidAccessKeySetConfig == CUSTOM_KEYSET_IDENTIFIER ? mfKeySet.AuthKeyB.OID : WorkOrderInstruction.OIDFinder(executeInfo.KeyRef, mfKeySet.HidAccessKeySetConfig, KeyIdentifier.MasterHidAccessKey2));
                    keyList.Add(mfKeySet.HidAccessKeyRollConfig == CUSTOM_KEYSET_IDENTIFIER ? mfKeySet.ChangeKeyA.OID : WorkOrderInstruction.OIDFinder(executeInfo.KeyRef, mfKeySet.HidAccessKeyRollConfig, KeyIdentifier.MasterHidAccessKey1));
                    keyList.Add(mfKeySet.HidAccessKeyRollConfig == CUSTOM_KEYSET_IDENTIFIER ? mfKeySet.ChangeKeyB.OID : WorkOrderInstruction.OIDFinder(executeInfo.KeyRef, mfKeySet.HidAccessKeyRollConfig, KeyIdentifier.MasterHidAccessKey2));
                    keyList.Add(mfKeySet.HidAccessKeyRollConfig == CUSTOM_KEYSET_IDENTIFIER ? mfKeySet.ChangeSOEncryptionKey.OID : WorkOrderInstruction.OIDFinder(executeInfo.KeyRef, mfKeySet.HidAccessKeyRollConfig, KeyIdentifier.DummyKey1));
                    keyList.Add(WorkOrderInstruction.OIDFinder(executeInfo.KeyRef, MIFARE_STANDARD_KEYSET_IDENTIFIER, KeyIdentifier.MasterHidAccessKey3));

                    // Set reference to outside key sets
                    if (mfKeySet.HidAccessKeySetConfig != CUSTOM_KEYSET_IDENTIFIER && mfKeySet.HidAccessKeySetConfig != MIFARE_STANDARD_KEYSET_IDENTIFIER)
                    {
                        referencedKeySetNames.Add(mfKeySet.HidAccessKeySetConfig);
                    }
                    if (mfKeySet.HidAccessKeyRollConfig != CUSTOM_KEYSET_IDENTIFIER && mfKeySet.HidAccessKeyRollConfig != MIFARE_STANDARD_KEYSET_IDENTIFIER)
                    {
                        referencedKeySetNames.Add(mfKeySet.HidAccessKeyRollConfig);
                    }
                }
                else
                {
                    if (this.DataType == DataType.OrgStandard)
                    {
                        switch (this.CredentialType)
                        {
                            case CredentialType.SioAndLegacy:
                                {
                                    keyList.AddRange(this.GetLegacyAppRequiredKeys(executeInfo));
                                    // GetSoAppRequiredKeys replaces referencedKeySetNames through
                                    // its out parameter, so for SioAndLegacy and Sio the returned
                                    // names are its list alone.
                                    keyList.AddRange(this.GetSoAppRequiredKeys(executeInfo, out referencedKeySetNames));
                                    keyList.AddRange(this.GetMADKeys(executeInfo));
                                    break;
                                }
                            case CredentialType.Legacy:
                                {
                                    keyList.AddRange(this.GetLegacyAppRequiredKeys(executeInfo));
                                    // Legacy touches the MAD only on Write, so a legacy Read lists
                                    // no MAD keys; the SO paths list the MAD keys in every mode.
                                    if (this.InstructionType == WorkInstructionType.Write)
                                        keyList.AddRange(this.GetMADKeys(executeInfo));
                                    break;
                                }
                            case CredentialType.Sio:
                                {
                                    keyList.AddRange(this.GetSoAppRequiredKeys(executeInfo, out referencedKeySetNames));
                                    keyList.AddRange(this.GetMADKeys(executeInfo));
                                    break;
                                }
                        }
                    }
                    else if (this.MemoryMapConfig != null && this.MemoryMapConfig is MiFareMemoryMapConfig)
                    {
                        // Add Auth Keys
                        if (mfKeySet.AuthKeyA != null && !string.IsNullOrEmpty(mfKeySet.AuthKeyA.OID))
                        {
                            keyList.Add(mfKeySet.AuthKeyA.OID);
                        }
                        if (mfKeySet.AuthKeyB != null && !string.IsNullOrEmpty(mfKeySet.AuthKeyB.OID))
                        {
                            keyList.Add(mfKeySet.AuthKeyB.OID);
                        }

                        // Set reference to outside key sets
                        if (mfKeySet.HidAccessKeySetConfig != CUSTOM_KEYSET_IDENTIFIER &&
                            mfKeySet.HidAccessKeySetConfig != MIFARE_STANDARD_KEYSET_IDENTIFIER)
                        {
                            referencedKeySetNames.Add(mfKeySet.HidAccessKeySetConfig);
                        }


                        // Change keys are listed only when overwriting is on, matching
                        // WriteCustomData's trailer rewrite and the change-key authentication that
                        // AuthBlockForRead and AuthBlockWithAccessCondition use on a Read.
                        if (mfKeySet.OverwriteExistingKeys)
                        {
                            // Add Change Keys
                            if (mfKeySet.ChangeKeyA != null && !string.IsNullOrEmpty(mfKeySet.ChangeKeyA.OID))
                            {
                                keyList.Add(mfKeySet.ChangeKeyA.OID);
                            }
                            if (mfKeySet.ChangeKeyB != null && !string.IsNullOrEmpty(mfKeySet.ChangeKeyB.OID))
                            {
                                keyList.Add(mfKeySet.ChangeKeyB.OID);
                            }

                            if (mfKeySet.HidAccessKeyRollConfig != CUSTOM_KEYSET_IDENTIFIER && mfKeySet.HidAccessKeyRollConfig != MIFARE_STANDARD_KEYSET_IDENTIFIER)
                            {
                                referencedKeySetNames.Add(mfKeySet.HidAccessKeyRollConfig);
                            }
                        }

                        MiFareMemoryMapConfig miFareMemMapConfig = this.MemoryMapConfig as MiFareMemoryMapConfig;
                        // MAD keys are listed only when the custom write will also update the MAD.
                        if (miFareMemMapConfig.UpdateMad)
                        {
                            keyList.AddRange(this.GetMADKeys(executeInfo));
                        }
                    }
                }
            }
            return keyList;
        }

        /// <summary>
        /// Takes the SO settings from attributes of the current element before the reader is handed
        /// to the base class. A missing or empty attribute keeps the current value, except
        /// SoSectorNumber, which then becomes 3 (OLD_DEFAULT_MIFARE_SO_APP_SECTOR). Malformed
        /// values throw from Boolean.Parse, Int32.Parse or Enum.Parse; Enum.Parse here matches
        /// names case-sensitively and also accepts numeric strings.
        /// </summary>
        public override void ReadXml(XmlReader reader)
        {
            string autoDetectSoLocation = reader.GetAttribute("AutoDetectSoLocation");
            if (!string.IsNullOrEmpty(autoDetectSoLocation))
            {
                this.MifareGenuineSo.AutoDetectSoLocation = Boolean.Parse(autoDetectSoLocation);
            }
            string cardType = reader.GetAttribute("CardType");
            if (!string.IsNullOrEmpty(cardType))
            {
                this.MifareGenuineSo.CardType = (MiFareCardType)Enum.Parse(typeof(MiFareCardType), cardType);
            }
            string soSecNum = reader.GetAttribute("SoSectorNumber");
            this.MifareGenuineSo.SoSectorNumber = string.IsNullOrEmpty(soSecNum) ?
                OLD_DEFAULT_MIFARE_SO_APP_SECTOR :
                Int32.Parse(soSecNum);

            string moveSoSecNum = reader.GetAttribute("MoveSoSectorNumber");
            if (!string.IsNullOrEmpty(moveSoSecNum))
            {
                this.MifareGenuineSo.MoveSoSectorNumber = Int32.Parse(moveSoSecNum);
            }

            string readCSNOnly = reader.GetAttribute("ReadCSNOnly");
            if (!string.IsNullOrEmpty(readCSNOnly))
                this.MifareGenuineSo.ReadCSNOnly = Boolean.Parse(readCSNOnly);

            string moveSectorKeyType = reader.GetAttribute("MoveSectorKeyType");
            if (!string.IsNullOrEmpty(moveSectorKeyType))
            {
                this.MifareGenuineSo.MoveSectorKeyType = (MifareKeyType)Enum.Parse(typeof(MifareKeyType), moveSectorKeyType);
            }

            string moveSectorKeyOid = reader.GetAttribute("MoveSectorKeyOid");
            if (!string.IsNullOrEmpty(moveSectorKeyOid))
            {
                this.MifareGenuineSo.MoveSectorKeyOid = moveSectorKeyOid;
            }

            base.ReadXml(reader);
        }
        /// <summary>
        /// Writes the six SO attributes in the form ReadXml parses: bools and integers through
        /// ToString, and enums by member name. MoveSectorKeyOid has to be non-null at this point,
        /// because ToString is called on it.
        /// </summary>
        public override void WriteXml(XmlWriter writer)
        {
            writer.WriteAttributeString("AutoDetectSoLocation", this.MifareGenuineSo.AutoDetectSoLocation.ToString());
            writer.WriteAttributeString("CardType", this.MifareGenuineSo.CardType.ToString());
            writer.WriteAttributeString("SoSectorNumber", this.MifareGenuineSo.SoSectorNumber.ToString());
            writer.WriteAttributeString("MoveSoSectorNumber", this.MifareGenuineSo.MoveSoSectorNumber.ToString());
            writer.WriteAttributeString("MoveSectorKeyType", this.MifareGenuineSo.MoveSectorKeyType.ToString());
            writer.WriteAttributeString("MoveSectorKeyOid", this.MifareGenuineSo.MoveSectorKeyOid.ToString());

            base.WriteXml(writer);

        }

        /// <summary>
        /// Tries the key set's AuthKeyA as key A and then AuthKeyB as key B, each on a fresh
        /// session, and returns true on the first success.
        /// </summary>
        private bool Authenticate(string readerName, int blockIndex, MiFareKeySet mfKeySet)
        {
            if (this.Authenticate(readerName, blockIndex, MifareKeyType.A, mfKeySet.AuthKeyA.OID)) { return true; }
            return this.Authenticate(readerName, blockIndex, MifareKeyType.B, mfKeySet.AuthKeyB.OID);
        }
        /// <summary>
        /// Same two-step probe as the overload above, but with the change keys, so a sector whose
        /// keys were already rolled can still be opened.
        /// </summary>
        private bool AuthenticateUsingChangeKey(string readerName, int blockIndex, MiFareKeySet mfKeySet)
        {
            if (this.Authenticate(readerName, blockIndex, MifareKeyType.A, mfKeySet.ChangeKeyA.OID)) { return true; }
            return this.Authenticate(readerName, blockIndex, MifareKeyType.B, mfKeySet.ChangeKeyB.OID);
        }
        /// <summary>
        /// Authenticates a block on a session of its own. It builds a new dispatcher, SAM and
        /// programmer for readerName, suspends autonomous mode, starts the secure session, scans
        /// for the card and authenticates, then disposes all of them on return. Exceptions from the
        /// scan or the authentication come back as false, and only AccessDeniedKeyNotEnabled is
        /// logged. Callers use it both as a yes/no probe of which key a sector holds and as a step
        /// before acting on their own programmer.
        /// </summary>
        private bool Authenticate(string readerName, int blockIndex, MifareKeyType keyType, string keyOID)
        {
            using (var encoderDispatcher = DispatcherFactory.BuildDispatcher(readerName))
            {
                using (var artemisSam = encoderDispatcher.GetArtemisSam())
                {
                    using (var programmer = new MifareProgrammer(artemisSam))
                    {
                        artemisSam.SuspendAutonomousMode();

                        try
                        {
                            programmer.SecureChannelMasterKey = this.SecureChannelKey;
                            programmer.StartSecureSession();
                        }
                        catch
                        {
                            Logging.Instance.LogEvent(this, TraceEventType.Error, Properties.Resources.SecureChannelError);
                            return false;
                        }

                        try
                        {
                            programmer.ScanFieldForCard();
                            programmer.Authenticate((byte)blockIndex, keyType, keyOID);
                            return true;
                        }
                        catch (ArtemisMessageException aex)
                        {
                            if (aex.ErrorCode == ErrorCode.EnumType.AccessDeniedKeyNotEnabled)
                            {
                                Logging.Instance.LogException(this, TraceEventType.Error, aex);
                            }
                            return false;
                        }
                        catch
                        {
                            return false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Registers numSectors sectors, starting at firstBlockNumber's sector, under
        /// madApplicationID in the MAD. If the MAD sector still opens with the transport key A, its
        /// keys are prepared and a fresh directory is written. Otherwise the existing MAD is read
        /// with the MAD read key A, checked, merged with the new entries and written back with the
        /// MAD write key B. Sectors below 16 use MAD1 in sector 0; higher sectors use MAD2 in
        /// sector 16 and also update both general-purpose bytes.
        /// </summary>
        private bool WriteOrUpdateMAD(WorkOrderExecuteInfo executeInfo, MifareProgrammer programmer, int numSectors, int firstBlockNumber, uint madApplicationID, MifareType cardType, out string errorMsg)
        {
            errorMsg = string.Empty;
            MiFareKeySet mfKeySet = this.KeySet as MiFareKeySet;

            List<byte[]> madData = new List<byte[]>();
            List<byte> sectorData = new List<byte>();
            byte[] trailerBlock = new byte[0];
            string hidKeySetID = this.HidAccessKeySetID;
            string madReadKeyA = WorkOrderInstruction.OIDFinder(executeInfo.KeyRef, MIFARE_STANDARD_KEYSET_IDENTIFIER, KeyIdentifier.MasterHidAccessKey3);
            string defaultTransportKey = WorkOrderInstruction.OIDFinder(executeInfo.KeyRef, MIFARE_STANDARD_KEYSET_IDENTIFIER, KeyIdentifier.MifareDefaultReaderToCardKey1);
            int sectorNumber = MifareHelper.GetSectorNumberFromBlockAddress(firstBlockNumber);

            // Example: sectorNumber 2 gives Version1 and authentication at sector 0, while
            // sectorNumber 20 gives Version2 and authentication at sector 16, passed here as
            // MIFARE_BLOCK_SIZE.
            MadVersion version = sectorNumber < 16 ? MadVersion.Version1 : MadVersion.Version2;
            int firstBlockForAuth = MifareHelper.GetFirstBlockAddress(
                version == MadVersion.Version1 ? 0 :
                    MIFARE_BLOCK_SIZE, cardType);

            // The MAD write key B is the key set's own MadWriteKeyB for Custom key sets and for
            // Legacy credentials, and otherwise the named set's entry. An empty result falls back
            // to the Standard set's entry just below.
            string madWriteKeyB = (hidKeySetID == CUSTOM_KEYSET_IDENTIFIER ||
                this.CredentialType == CredentialType.Legacy) ?
                mfKeySet.MadWriteKeyB.OID : WorkOrderInstruction.OIDFinder(executeInfo.KeyRef, hidKeySetID, KeyIdentifier.MadWriteKeyB);
            // Support case where 'This Card' mode is increasing sector number
            if (string.IsNullOrEmpty(madWriteKeyB))
            {
                madWriteKeyB = WorkOrderInstruction.OIDFinder(executeInfo.KeyRef, MIFARE_STANDARD_KEYSET_IDENTIFIER, KeyIdentifier.MadWriteKeyB);
            }

            // A MAD sector that still accepts the transport key gets its keys prepared further below
            if (!this.Authenticate(executeInfo.EncoderName, firstBlockForAuth, MifareKeyType.A, defaultTransportKey))
            {
                // Read existing MAD sector
                if (this.Authenticate(executeInfo.EncoderName, firstBlockForAuth, MifareKeyType.A, madReadKeyA))
                {
                    try
                    {
                        // For MAD2, the three data blocks of sector 16 are read first and MAD1's
                        // blocks 1 and 2 are then put in front, giving the five-block layout
                        // GetMADWriteBlocks expects. MAD1 alone gives two blocks. The trailer is
                        // kept for its general-purpose byte.
                        if (version == MadVersion.Version2)
                        {
                            madData.Add(programmer.ReadBlock(firstBlockForAuth));
                        }
                        madData.Add(programmer.ReadBlock(firstBlockForAuth + 1));
                        madData.Add(programmer.ReadBlock(firstBlockForAuth + 2));
                        trailerBlock = programmer.ReadBlock(firstBlockForAuth + 3);

                        if (version == MadVersion.Version2)
                        {
                            if (this.Authenticate(executeInfo.EncoderName, 0, MifareKeyType.A, defaultTransportKey) ||
                                this.Authenticate(executeInfo.EncoderName, 0, MifareKeyType.A, madReadKeyA))
                            {
                                madData.Insert(0, programmer.ReadBlock(1));
                                madData.Insert(1, programmer.ReadBlock(2));
                            }
                            else
                            {
                                // When sector 0 opens with neither key, two zero-filled blocks
                                // take MAD1's place, so the list keeps its five-block shape and
                                // the indexes used later still hold.
                                madData.Insert(0, new byte[MIFARE_BLOCK_SIZE]);
                                madData.Insert(1, new byte[MIFARE_BLOCK_SIZE]);
                            }
                        }
                    }
                    catch
                    {
                        errorMsg = "Error reading MAD Sector";
                        return false;
                    }

                    // Analyze MAD sector to see if we can update. Only MAD1's general purpose byte
                    // carries the MAD available bit; MAD2's is written as 0x00.
                    bool result = version == MadVersion.Version2 || (trailerBlock[9] & 0x80) == 0x80;
                    if (result == true)
                    {
                        foreach (byte[] madSectorBlock in madData)
                        {
                            sectorData.AddRange(madSectorBlock);
                        }

                        // Checks whether every requested sector already carries this AID. The
                        // entry for sector s sits at byte 2*s of the concatenated blocks, high
                        // byte first. Example: sectorNumber 2, numSectors 1 and AID 0x013D compare
                        // byte 4 with 0x01 and byte 5 with 0x3D. With numSectors 0 the loop does
                        // not run and matchingAid stays true.
                        bool matchingAid = true;
                        for (int i = 0; i < numSectors; ++i)
                        {
                            int byteOffset = sectorNumber * 2 + i * 2;
                            // check aid
                            if (sectorData[byteOffset] != ((madApplicationID & 0xFF00) >> 8) ||
                                sectorData[byteOffset + 1] != (madApplicationID & 0x00FF))
                            {
                                matchingAid = false;
                                break;
                            }
                        }

                        try
                        {
                            // The new directory is built from the blocks just read, so entries
                            // already present for other sectors are carried over into the write.
                            List<byte[]> madBlocks = this.GetMADWriteBlocks(
                                version,
                                sectorNumber,
                                numSectors,
                                madData,
                                madApplicationID);

                            try
                            {
                                // With overwriting on, MAD key B is rolled from the current write
                                // key to the change key. madWriteKeyB follows only when
                                // ChangeMadSectorKeys reports success, so the write below uses the
                                // key the card should now hold.
                                this.Authenticate(executeInfo.EncoderName, firstBlockForAuth, MifareKeyType.B, madWriteKeyB);
                                if (mfKeySet.OverwriteExistingKeys)
                                {
                                    string madChangeWriteKeyB = 
                                        (hidKeySetID == CUSTOM_KEYSET_IDENTIFIER || 
                                        this.CredentialType == CredentialType.Legacy) ? 
                                        mfKeySet.ChangeMadWriteKeyB.OID : 
                                        WorkOrderInstruction.OIDFinder(executeInfo.KeyRef, hidKeySetID, KeyIdentifier.MadWriteKeyB);
                                    if (madWriteKeyB != madChangeWriteKeyB)
                                    {
                                        if (this.ChangeMadSectorKeys(programmer, MifareKeyType.B, version, madWriteKeyB, madReadKeyA, madChangeWriteKeyB, firstBlockForAuth))
                                            madWriteKeyB = madChangeWriteKeyB;
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                Logging.Instance.LogException(this, TraceEventType.Error, ex);
                                errorMsg = "Unable to authenticate to MAD using MIFARE_MAD_HID_KEY_B.";
                                return false;
                            }

                            // When every requested sector is already registered, nothing is
                            // written, although the key B roll above has already run.
                            if (matchingAid && numSectors > 0)
                            {
                                return true;
                            }

                            // Ensure HID Card (Default key A) and Authenticate with MAD WriteKey (Key B)
                            try
                            {
                                // The result of IsGenuineHIDCard and any exception it throws are
                                // ignored; only the call itself takes place before the key B
                                // authentication.
                                programmer.IsGenuineHIDCard();
                            }
                            catch { };

                            this.Authenticate(executeInfo.EncoderName, firstBlockForAuth, MifareKeyType.B, madWriteKeyB);

                            // Write out MAD data to card
                            if (version == MadVersion.Version2)
                            {
                                // MAD2 writes its three data blocks from madBlocks[2..4], then
                                // sets MAD1's general-purpose byte to 0xC3 and, only if that
                                // succeeds, MAD2's to 0x00. MAD1 writes blocks 1 and 2 from
                                // madBlocks[0..1], leaving block 0 and the trailer as they are.
                                programmer.WriteBlock(firstBlockForAuth, madBlocks[2]);
                                programmer.WriteBlock(firstBlockForAuth + 1, madBlocks[3]);
                                programmer.WriteBlock(firstBlockForAuth + 2, madBlocks[4]);

                                // First update version1 general purpose byte
                                if (this.WriteGeneralPurposeByteInMAD(MadVersion.Version1, programmer, executeInfo, cardType, madReadKeyA, madWriteKeyB, 0xC3, out errorMsg))
                                {
                                    return this.WriteGeneralPurposeByteInMAD(MadVersion.Version2, programmer, executeInfo, cardType, madReadKeyA, madWriteKeyB, 0x00, out errorMsg);
                                }
                            }
                            else
                            {
                                programmer.WriteBlock(firstBlockForAuth + 1, madBlocks[0]);
                                programmer.WriteBlock(firstBlockForAuth + 2, madBlocks[1]);
                                return true;
                            }
                        }
                        catch (Exception ex)
                        {
                            Logging.Instance.LogException(this, TraceEventType.Error, ex);
                            errorMsg = "Error updating MAD Sector.";
                            return false;
                        }
                    }
                    else
                    {
                        // A MAD1 whose general-purpose byte lacks bit 0x80 is left untouched, and
                        // the instruction fails.
                        errorMsg = "Unknown data in MAD sector.";
                        return false;
                    }
                }
                else
                {
                    errorMsg = "Unable to authenticate to MAD Sector.";
                    return false;
                }
            }

            try
            {
                // Reached only when the MAD sector still accepts the transport key A. With
                // overwriting on, the change MAD key B replaces the write key before the keys are
                // set, so the card receives its final key B in one step.
                if (mfKeySet.OverwriteExistingKeys)
                {
                    madWriteKeyB = 
                        (hidKeySetID == CUSTOM_KEYSET_IDENTIFIER || 
                        this.CredentialType == CredentialType.Legacy) ? 
                        mfKeySet.ChangeMadWriteKeyB.OID : 
                        WorkOrderInstruction.OIDFinder(executeInfo.KeyRef, hidKeySetID, KeyIdentifier.MadWriteKeyB);
                }

                // Sets MAD key A to the MAD read key and key B to madWriteKeyB, authenticating
                // with the transport key as key A. A false result returns false with errorMsg left
                // empty. Otherwise the directory is built from blank blocks (a null list) holding
                // only the new entries.
                if (this.ChangeMadSectorKeys(programmer, MifareKeyType.A, version, defaultTransportKey, madReadKeyA, madWriteKeyB, firstBlockForAuth))
                {
                    List<byte[]> madBlocks = this.GetMADWriteBlocks(
                        version,
                        sectorNumber,
                        numSectors,
                        null,
                        madApplicationID);
                    // Ensure HID Card (Default key A) and Authenticate with MAD WriteKey (Key B)
                    try
                    {
                        programmer.IsGenuineHIDCard();
                    }
                    catch { };

                    this.Authenticate(executeInfo.EncoderName, firstBlockForAuth, MifareKeyType.B, madWriteKeyB);

                    if (version == MadVersion.Version2)
                    {
                        programmer.WriteBlock(firstBlockForAuth, madBlocks[2]);
                        programmer.WriteBlock(firstBlockForAuth + 1, madBlocks[3]);
                        programmer.WriteBlock(firstBlockForAuth + 2, madBlocks[4]);

                        // First update version1 general purpose byte
                        if (this.WriteGeneralPurposeByteInMAD(MadVersion.Version1, programmer, executeInfo, cardType, madReadKeyA, madWriteKeyB, 0xC3, out errorMsg))
                        {
                            return this.WriteGeneralPurposeByteInMAD(MadVersion.Version2, programmer, executeInfo, cardType, madReadKeyA, madWriteKeyB, 0x00, out errorMsg);
                        }
                    }
                    else
                    {
                        programmer.WriteBlock(firstBlockForAuth + 1, madBlocks[0]);
                        programmer.WriteBlock(firstBlockForAuth + 2, madBlocks[1]);
                    }
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                errorMsg = Properties.Resources.ErrorWritingMAD;
                Logging.Instance.LogException(this, TraceEventType.Error, ex);
                return false;
            }
        }

        /// <summary>
        /// Rewrites one MAD trailer, keeping its access bytes 6..8 and its keys and replacing only
        /// byte 9 with gpb. The trailer is read after authenticating with the MAD public key A, and
        /// PrepareSector then authenticates with MAD key B and writes the same key pair back. For
        /// Version2 the trailer lies in sector 16 of the 4K layout, whatever cardType says.
        /// </summary>
        private bool WriteGeneralPurposeByteInMAD(MadVersion madVer, MifareProgrammer programmer, WorkOrderExecuteInfo executeInfo, MifareType cardType, string miFareMadPublicKeyA, string miFareMadHidKeyB, byte gpb, out string errorMsg)
        {
            try
            {
                errorMsg = string.Empty;
                int firstBlockAuthMad1 = madVer == MadVersion.Version1 ?
                    0 :
                    MifareHelper.GetFirstBlockAddress(MIFARE_BLOCK_SIZE, MifareType.TypeClassic4k);

                // Recursion needed to make sure the sector trailer authentication keys are in sync with the sector trailer access keys
                if (madVer == MadVersion.Version1)
                {
                    if (!this.Authenticate(executeInfo.EncoderName, 0, MifareKeyType.A, miFareMadPublicKeyA))
                    {
                        // The nested call passes zero sectors, block 0 and AID 0, so it registers
                        // no entries, and its result is not checked.
                        this.WriteOrUpdateMAD(executeInfo, programmer, 0, 0, 0, cardType, out errorMsg);
                    }
                }

                // Authenticating with Key A
                if (this.Authenticate(executeInfo.EncoderName, firstBlockAuthMad1 + 3, MifareKeyType.A, miFareMadPublicKeyA))
                {
                    byte[] trailerBlock = programmer.ReadBlock(firstBlockAuthMad1 + 3);

                    // Preserve existing Access conditions! Only change general purpose byte value.
                    byte[] accessConditions = new byte[] { trailerBlock[6], trailerBlock[7], trailerBlock[8], gpb };
                    var mfPrepareSectorParams = new MifarePrepareSectorParameters
                    {
                        FirstBlockNumber = firstBlockAuthMad1,
                        TrailerBlockNumber = firstBlockAuthMad1 + 3,

                        AuthenticationOID = miFareMadHidKeyB,
                        NewKeyAAuthenticationOID = miFareMadPublicKeyA,
                        NewKeyBAuthenticationOID = miFareMadHidKeyB,
                        KeyType = MifareKeyType.B,
                        AccessConditions = accessConditions
                    };

                    // Once in sync, write general purpose byte
                    programmer.PrepareSector(mfPrepareSectorParams);
                    return true;
                }
                errorMsg = "Error updating General Purpose Byte in MAD sector trailer - Unable to authenticate to MAD1 using Key A.";
                return false;
            }
            catch (Exception ex)
            {
                Logging.Instance.LogException(this, TraceEventType.Error, ex);
                errorMsg = "Error updating General Purpose Byte in MAD1 sector trailer.";
                return false;
            }
        }
        /// <summary>
        /// Replaces the keys of a MAD sector, authenticating with authKey as authKeyType. MAD1 goes
        /// through PrepareMAD1 with no block numbers or access bytes supplied. MAD2 goes through
        /// PrepareSector on madStartingBlockNumber, with a fixed access-condition set and the
        /// trailer three blocks further on. Any exception is logged and turned into false, so
        /// callers branch on the result instead of catching.
        /// </summary>
        private bool ChangeMadSectorKeys(MifareProgrammer programmer, MifareKeyType authKeyType, MadVersion madVersion, string authKey, string changeKeyA, string changeKeyB, int madStartingBlockNumber)
        {
            try
            {
                if (madVersion == MadVersion.Version1)
                {
                    var madPrepareSectorParams = new MifarePrepareSectorParameters
                    {
                        KeyType = authKeyType,
                        AuthenticationOID = authKey,
                        NewKeyAAuthenticationOID = changeKeyA,
                        NewKeyBAuthenticationOID = changeKeyB
                    };
                    programmer.PrepareMAD1(madPrepareSectorParams);
                }
                else
                {
                    var madPrepareSectorParams = new MifarePrepareSectorParameters
                    {
                        AccessConditions = new byte[] { 0x78, 0x77, 0x88, 0xC1 },
                        KeyType = authKeyType,
                        AuthenticationOID = authKey,
                        NewKeyAAuthenticationOID = changeKeyA,
                        NewKeyBAuthenticationOID = changeKeyB,
                        FirstBlockNumber = madStartingBlockNumber,
                        TrailerBlockNumber = madStartingBlockNumber + 3
                    };
                    programmer.PrepareSector(madPrepareSectorParams);
                }
                return true;
            }
            catch (Exception ex)
            {
                Logging.Instance.LogException(this, TraceEventType.Error, ex);
                return false;
            }
        }


        /// <summary>
        /// Builds the MAD blocks to write. It starts from the blocks read from the card, or from a
        /// blank MADWriter when the list is null, adds the AID for each sector from startingSector
        /// on, and then fills in MAD1's info byte and CRC. Failures in that last step are logged,
        /// and the blocks are returned as they stand.
        /// </summary>
        private List<byte[]> GetMADWriteBlocks(
           MadVersion madVersion,
           int startingSector,
           int numSectors,
           List<byte[]> madSectorBlockList,
           uint madApplicationID)
        {
            MADWriter madWriter = madSectorBlockList == null ?
               new MADWriter(madVersion) :
               new MADWriter(madVersion, madSectorBlockList);

            // Example: startingSector 5 with numSectors 2 adds the AID for sectors 5 and 6.
            for (int index = 0; index < numSectors; ++index)
                madWriter.AddAid(startingSector + index, (int)madApplicationID);

            List<byte[]> madBlocks = madWriter.MADBlocks;

            try
            {
                // The info byte is set only while it is still zero, so the first application
                // registered keeps it. Example: a blank MAD given sector 2 gets info byte 2. The
                // cast keeps only the low eight bits of startingSector.
                if (madBlocks[0][1] == 0x00)
                {
                    // We need to set the info byte to indicate the start of the PACS sectors in MAD1
                   madBlocks[0][1] = (byte)(startingSector);
                }
                // The CRC is computed after every other change, because it covers all bytes in the
                // list except the first.
                madBlocks[0][0] = this.CalculateMadCRC(madBlocks);
            }
            catch (Exception ex)
            {
                Logging.Instance.LogEvent(this, System.Diagnostics.TraceEventType.Error, "Error: unable to update info byte in MAD.");
                Logging.Instance.LogException(this, System.Diagnostics.TraceEventType.Error, ex);
            }

            return madBlocks;
        }

        /// <summary>
        /// CRC-8 over all the given blocks concatenated, minus byte 0, where the result goes. It is
        /// preset to 0xC7; each byte is XORed in, followed by eight MSB-first shifts that feed back
        /// 0x1D whenever the top bit was set. Example: a single remaining byte 0x00 steps 0xC7
        /// through 0x93, 0x3B, 0x76, 0xEC, 0xC5, 0x97, 0x33 to 0x66. An empty list makes RemoveAt
        /// throw.
        /// </summary>
        private byte CalculateMadCRC(List<byte[]> byData)
        {
            byte crcbyte;

            List<byte> lbInput = new List<byte>();

            foreach (byte[] data in byData)
            {
                lbInput.AddRange(data);
            }

            crcbyte = 0xC7;

            lbInput.RemoveAt(0);   //Remove first byte as CRC is not computed on it

            for (int i = 0; i < lbInput.Count; i++)
            {
                crcbyte ^= lbInput[i];
                for (int k = 0; k < 8; k++)
                {
                    if ((crcbyte & 0x80) == 0x80)
                    {
                        // The byte cast drops the bit shifted out of the top, and the XOR with
                        // 0x1D applies the polynomial's remaining terms.
                        crcbyte = (byte)((crcbyte << 1) ^ 0x1D);
                    }
                    else
                        crcbyte <<= 1;
                }
            }

            return crcbyte;
        }

        /// <summary>
        /// Writes the custom payload across the selected memory locations. Then, when overwriting
        /// keys or changing access bits, it rewrites each touched sector's trailer. It outputs the
        /// first block of the lowest written sector and the count of distinct sectors, which
        /// Execute passes to WriteOrUpdateMAD. The first failed authentication or write returns
        /// false with errorMsg set; a failed IsGenuineHIDCard, or a key set or memory map of the
        /// wrong type, returns false with errorMsg empty.
        /// </summary>
        private bool WriteCustomData(WorkOrderExecuteInfo executeInfo, MifareProgrammer programmer, out int firstBlockNumber, out int numSectors, out string errorMsg)
        {
            firstBlockNumber = 0;
            numSectors = 0;
            errorMsg = string.Empty;

            if (this.KeySet != null && this.KeySet is MiFareKeySet &&
                this.MemoryMapConfig != null && this.MemoryMapConfig is MiFareMemoryMapConfig)
            {
                SortedList<uint, MiFareMemoryMapLocation> sectorList = new SortedList<uint, MiFareMemoryMapLocation>(); // To remove duplicates

                MiFareKeySet mfKeySet = this.KeySet as MiFareKeySet;
                MiFareMemoryMapConfig mfMemoryMap = this.MemoryMapConfig as MiFareMemoryMapConfig;
                // Get Signature block
                int customDataIndex = 0;

                try
                {
                    programmer.IsGenuineHIDCard();
                }
                catch (Exception ex)
                {
                    Logging.Instance.LogException(this, TraceEventType.Error, ex);
                    return false;
                }

                // Locations in the same sector merge into one span, from the lowest start block to
                // the highest end block, built on a clone so the configured locations stay
                // unchanged. Example: sector 4 blocks 0..0 and 2..2 become 0..2, so block 1 is
                // written as well. The SortedList also orders the writes by sector number.
                foreach (MiFareMemoryMapLocation memMapLocation in mfMemoryMap.SelectedMemoryLocations)
                {
                    if (sectorList.ContainsKey(memMapLocation.SectorNumber))
                    {
                        if (memMapLocation.StartBlockNumber < sectorList[memMapLocation.SectorNumber].StartBlockNumber)
                        {
                            sectorList[memMapLocation.SectorNumber].StartBlockNumber = memMapLocation.StartBlockNumber;
                        }
                        if (memMapLocation.EndBlockNumber > sectorList[memMapLocation.SectorNumber].EndBlockNumber)
                        {
                            sectorList[memMapLocation.SectorNumber].EndBlockNumber = memMapLocation.EndBlockNumber;
                        }
                    }
                    else
                    {
                        sectorList.Add(memMapLocation.SectorNumber, (MiFareMemoryMapLocation)memMapLocation.Clone());
                    }
                }

                // The payload is CustomInfo's raw bytes, or, when UseHidAccessFormat is set, the
                // format's bits packed into bytes.
                byte[] mifareCustomData = this.CustomInfo.CurrentValue;
                if (this.CustomInfo.UseHidAccessFormat)
                {
                    bool[] dataBits = executeInfo.FormatStore.GenerateFormatData(this.FormatInfo);
                    mifareCustomData = BitConverterEx.ToBytes(dataBits, 0, dataBits.Length);
                }

                foreach (MiFareMemoryMapLocation memMapLocation in sectorList.Values)
                {
                    bool readAccessConditionViaAuthKey = false;
                    byte[] accessConditions = null;
                    DataBlockAccessCondition[] dataBlockAccessConditions;
                    TrailerBlockAccessCondition sectorTrailerAccessCondition = TrailerBlockAccessCondition.AKey_Read_Write_BKey_Read_Only;


                    // The start address is the sector's first block plus the span's start block,
                    // cast to byte.
                    byte firstBlockAddress = (byte)(MifareHelper.GetFirstBlockAddress((int)memMapLocation.SectorNumber, GetMiFareCardType(mfMemoryMap.CardType)) + memMapLocation.StartBlockNumber);
                     MifareType type=  GetMiFareCardType(mfMemoryMap.CardType);
                    int trailerBlockAddress = MifareHelper.GetTrailerBlockAddress((int)memMapLocation.SectorNumber, type);
                    // Read SectorTrailer
                    if (this.GetDataAccessConditions(programmer, trailerBlockAddress, memMapLocation, mfKeySet, out accessConditions, out dataBlockAccessConditions, out sectorTrailerAccessCondition))
                    {
                        readAccessConditionViaAuthKey = true;
                    }

                    // Tries three ways in turn: a key the trailer's access bits allow for this
                    // block on the shared programmer, then the key set's auth keys on fresh
                    // sessions, then, with overwriting on, its change keys.
                    if ((readAccessConditionViaAuthKey && this.AuthBlockWithAccessCondition(programmer, memMapLocation, mfKeySet, dataBlockAccessConditions,type)) ||
                        this.Authenticate(executeInfo.EncoderName, firstBlockAddress, mfKeySet) ||
                        (mfKeySet.OverwriteExistingKeys && this.AuthenticateUsingChangeKey(executeInfo.EncoderName, firstBlockAddress, mfKeySet)))
                    {
                        // The buffer covers the whole span at 16 bytes per block. Payload is taken
                        // in order from customDataIndex; a short tail is zero-padded, and the
                        // index advances by the full span even after the payload has run out.
                        // Example: 20 payload bytes and a 0..2 span write 20 bytes plus 28 zeros
                        // and move the index to 48, so any later sector receives only zeros.
                        byte[] blockData = new byte[MIFARE_BLOCK_SIZE * ((int)memMapLocation.EndBlockNumber - (int)memMapLocation.StartBlockNumber + 1)];
                        blockData.Initialize();
                        if (mifareCustomData.Length > customDataIndex)
                        {
                            Array.Copy(mifareCustomData, customDataIndex, blockData, 0, Math.Min(blockData.Length, mifareCustomData.Length - customDataIndex));
                        }

                        customDataIndex += blockData.Length;
                        try
                        {
                            if (memMapLocation.StartBlockNumber == memMapLocation.EndBlockNumber)      // single block sector
                            {
                                programmer.WriteBlock(firstBlockAddress, blockData);
                            }
                            else
                            {
                                programmer.WriteSector(firstBlockAddress, blockData);
                            }
                        }
                        catch (MifareProgrammerException mpex)
                        {
                            Logging.Instance.LogException(this, TraceEventType.Error, mpex);
                            this.ProcessMifareProgrammerException(mpex, out errorMsg);
                            return false;
                        }
                        catch (ArtemisMessageException amex)
                        {
                            this.ProcessArtemisMessageException(amex, out errorMsg);
                            return false;
                        }
                        catch (Exception ex)
                        {
                            errorMsg = Properties.Resources.ErrorWritingCustomData;
                            Logging.Instance.LogException(this, TraceEventType.Error, ex);
                            return false;
                        }
                    }
                    else
                    {
                        errorMsg = Properties.Resources.AuthenticationError;
                        return false;
                    }

                    // Sectors are visited in ascending order, so this records the first written
                    // block of the lowest sector; a value of 0 counts as not yet recorded.
                    if (firstBlockNumber == 0)
                    {
                        firstBlockNumber = firstBlockAddress;
                    }
                }
                // If user wants to overwrite keys or sector trailer then we need to change the access conditions
                if (mfKeySet.OverwriteExistingKeys || mfMemoryMap.ModifySectorTrailerAccessConditions)
                {
                    // Second pass over the selected locations, handling each sector once. A sector
                    // whose trailer already accepts both change keys is skipped without being
                    // marked, so another location in the same sector repeats that check.
                    List<uint> sectorsAccessConditionProcessed = new List<uint>();
                    foreach (MiFareMemoryMapLocation mfBlock in mfMemoryMap.SelectedMemoryLocations)
                    {
                        if (!sectorsAccessConditionProcessed.Contains(mfBlock.SectorNumber))
                        {
                            byte[] accessConditions = null;
                            DataBlockAccessCondition[] dataBlockAccessConditions;
                            TrailerBlockAccessCondition sectorTrailerAccessCondition = TrailerBlockAccessCondition.AKey_Read_Write_BKey_Read_Only;
                            MifareType cardType = GetMiFareCardType(mfMemoryMap.CardType);
                            int sectorTrailerBlockAddress =MifareHelper.GetTrailerBlockAddress((int)mfBlock.SectorNumber, cardType);
                            
                            // Check if overwriting keys then the sector trailer will be changed
                            if (mfKeySet.OverwriteExistingKeys && this.Authenticate(executeInfo.EncoderName, sectorTrailerBlockAddress, MifareKeyType.A, mfKeySet.ChangeKeyA.OID)
                                && this.Authenticate(executeInfo.EncoderName, sectorTrailerBlockAddress, MifareKeyType.B, mfKeySet.ChangeKeyB.OID))
                            {
                                // no need to set the sector trialer access conditions, as it is already set
                                continue;
                            }
                            else if (!this.GetDataAccessConditions(programmer, sectorTrailerBlockAddress, mfBlock, mfKeySet, out accessConditions, out dataBlockAccessConditions, out sectorTrailerAccessCondition))
                            {
                                // When the trailer cannot be read, accessConditions is cleared and
                                // the trailer access stays at AKey_Read_Write_BKey_Read_Only,
                                // which selects key A below.
                                accessConditions = null;
                                Logging.Instance.LogEvent(this, TraceEventType.Warning, "Unable to authenticate to MIFARE sector trailer to retrieve access conditions with Authentication Key A or B.");
                            }


                            sectorsAccessConditionProcessed.Add(mfBlock.SectorNumber);
                            MifarePrepareSectorParameters mfPrepareSectorParams = new MifarePrepareSectorParameters
                            {
                                FirstBlockNumber = MifareHelper.GetFirstBlockAddress((int)mfBlock.SectorNumber, cardType),
                                TrailerBlockNumber = sectorTrailerBlockAddress
                            };
                            // Only three trailer conditions allow a rewrite:
                            // AKey_Read_Write_BKey_Read_Only with key A, and BKey_Read_Write or
                            // BKey_Write with key B. Any other condition leaves the sector as it
                            // is and logs a warning.
                            MifareKeyType? keyToUseForWriteAccess = this.GetSectorTrailerWriteAccessKey(sectorTrailerAccessCondition);
                            if (keyToUseForWriteAccess.HasValue)
                            {

                                if (mfMemoryMap.ModifySectorTrailerAccessConditions)
                                {
                                    // ModifySectorTrailerAccessConditions applies the first
                                    // selected location's block access to all three data blocks
                                    // and its trailer access to every processed sector, with 0x00
                                    // appended after the three access bytes.
                                    dataBlockAccessConditions = new DataBlockAccessCondition[] { mfMemoryMap.SelectedMemoryLocations[0].BlockAccess, mfMemoryMap.SelectedMemoryLocations[0].BlockAccess, mfMemoryMap.SelectedMemoryLocations[0].BlockAccess };

                                    // If the user is changing the sector trailer, apply it now
                                    List<byte> accessCondBytes = new List<byte>(MifareHelper.BuildAccessConditions(dataBlockAccessConditions, mfMemoryMap.SelectedMemoryLocations[0].SectorTrailerAccess));
                                    accessCondBytes.Add(0x00);
                                    mfPrepareSectorParams.AccessConditions = accessCondBytes.ToArray();
                                }
                                else
                                {
                                    // Otherwise the bytes read from the card are kept. When none
                                    // could be read, three default-valued data conditions and
                                    // AKey_Read_Write_BKey_Read_Only are used in their place.
                                    if (accessConditions == null)
                                    {
                                        // couldn't read the trailer so we will default to MIFARE factory Access Conditions
                                        Logging.Instance.LogEvent(this, TraceEventType.Warning, "Since sector trailer could not be read, default to MIFARE factory Access Conditions, when overwriting Key A and/or Key B.");

                                        dataBlockAccessConditions = new DataBlockAccessCondition[3];
                                        List<byte> accessCondBytes = new List<byte>(MifareHelper.BuildAccessConditions(dataBlockAccessConditions, TrailerBlockAccessCondition.AKey_Read_Write_BKey_Read_Only));
                                        accessCondBytes.Add(0x00);
                                        accessConditions = accessCondBytes.ToArray();
                                    }

                                    mfPrepareSectorParams.AccessConditions = accessConditions;
                                }

                                try
                                {
                                    // The new keys are the change keys when overwriting; otherwise
                                    // the auth keys are written again, so only the access bytes
                                    // change. A MifareProgrammerException from either the
                                    // authentication or PrepareSector gets one retry with the
                                    // other key type.
                                    programmer.Authenticate(sectorTrailerBlockAddress, keyToUseForWriteAccess.Value, keyToUseForWriteAccess.Value == MifareKeyType.A ? mfKeySet.AuthKeyA.OID : mfKeySet.AuthKeyB.OID);
                                    mfPrepareSectorParams.NewKeyAAuthenticationOID = mfKeySet.OverwriteExistingKeys ? mfKeySet.ChangeKeyA.OID : mfKeySet.AuthKeyA.OID;
                                    mfPrepareSectorParams.NewKeyBAuthenticationOID = mfKeySet.OverwriteExistingKeys ? mfKeySet.ChangeKeyB.OID : mfKeySet.AuthKeyB.OID;
                                    mfPrepareSectorParams.KeyType = keyToUseForWriteAccess.Value;
                                    mfPrepareSectorParams.AuthenticationOID = mfPrepareSectorParams.KeyType == MifareKeyType.A ? mfKeySet.AuthKeyA.OID : mfKeySet.AuthKeyB.OID;
                                    programmer.PrepareSector(mfPrepareSectorParams);
                                }
                                catch (MifareProgrammerException)
                                {
                                    try
                                    {
                                        // try alternative to authenticating trailer
                                        mfPrepareSectorParams.KeyType = mfPrepareSectorParams.KeyType == MifareKeyType.A ? MifareKeyType.B : MifareKeyType.A;
                                        mfPrepareSectorParams.AuthenticationOID = mfPrepareSectorParams.KeyType == MifareKeyType.A ? mfKeySet.AuthKeyA.OID : mfKeySet.AuthKeyB.OID;
                                        programmer.PrepareSector(mfPrepareSectorParams);
                                    }
                                    catch (Exception ex)
                                    {
                                        Logging.Instance.LogException(this, TraceEventType.Error, ex);
                                        errorMsg = Properties.Resources.ErrorModifyingSectorTrailer;
                                        return false;
                                    }
                                }
                                catch (Exception ex)
                                {
                                    Logging.Instance.LogException(this, TraceEventType.Error, ex);
                                    errorMsg = Properties.Resources.ErrorModifyingSectorTrailer;
                                    return false;
                                }
                            }
                            else
                            {
                                Logging.Instance.LogEvent(this, TraceEventType.Warning, "Sector trailer access condition {0}, is preventing the changing of keys or the further modification of the sector trailer.", sectorTrailerAccessCondition.ToString());
                            }
                        }

                    }
                }
                // The sector count comes from the merged list, not from the number of selected
                // locations.
                numSectors = sectorList.Count;
                return true;
            }
            return false;
        }
        /// <summary>
        /// Reads back one block per selected location, its start block, and returns the blocks
        /// concatenated in selection order. Each sector's trailer is read first to learn which keys
        /// may read the data block. An undefined trailer key or an unreadable trailer ends the read
        /// with an empty array. A failed data authentication or read only sets errorMsg and skips
        /// that location, so the result can be partial.
        /// </summary>
        private byte[] ReadCustomData(WorkOrderExecuteInfo executeInfo, MifareProgrammer programmer, out string errorMsg)
        {
            errorMsg = string.Empty;
            if (this.KeySet != null && this.KeySet is MiFareKeySet &&
                this.MemoryMapConfig != null && this.MemoryMapConfig is MiFareMemoryMapConfig)
            {
                MiFareMemoryMapConfig mmc = this.MemoryMapConfig as MiFareMemoryMapConfig;
                MiFareKeySet mfKeySet = this.KeySet as MiFareKeySet;
                var sectorData = new List<byte>();

                foreach (MiFareMemoryMapLocation memMapLocation in mmc.SelectedMemoryLocations)
                {
                    byte[] accessConditions = new byte[4];
                    MifareType type = GetMiFareCardType(mmc.CardType);
                    int trailerBlockAddress = MifareHelper.GetTrailerBlockAddress((int)memMapLocation.SectorNumber, type);

                    int firstBlockAddress = MifareHelper.GetFirstBlockAddress((int)memMapLocation.SectorNumber,
                        GetMiFareCardType(mmc.CardType)) + (int)memMapLocation.StartBlockNumber;

                    string authKeyOid = memMapLocation.AuthKeySectorTrailer == MifareKeyType.A ? mfKeySet.AuthKeyA.OID : mfKeySet.AuthKeyB.OID;

                    // A key counts as defined only when its OID is found among KnownKeys or
                    // CustomerKeys.
                    if (authKeyOid == null || (!this.KeyExists(authKeyOid, executeInfo.KeyRef.KnownKeys) && !this.KeyExists(authKeyOid, executeInfo.KeyRef.CustomerKeys)))
                    {
                        errorMsg = memMapLocation.AuthKeySectorTrailer == MifareKeyType.A ?
                            Properties.Resources.ErrorAuthKeyAUndefined : Properties.Resources.ErrorAuthKeyBUndefined;
                        return new byte[0];
                    }

                    if (!this.AuthBlockForRead(programmer, trailerBlockAddress, memMapLocation.AuthKeySectorTrailer, mfKeySet))
                    {
                        // Try the opposite Authentication Key (A or B)
                        authKeyOid = memMapLocation.AuthKeySectorTrailer == MifareKeyType.A ? mfKeySet.AuthKeyB.OID : mfKeySet.AuthKeyA.OID;

                        if (authKeyOid == null || (!this.KeyExists(authKeyOid, executeInfo.KeyRef.KnownKeys) && !this.KeyExists(authKeyOid, executeInfo.KeyRef.CustomerKeys)))
                        {
                            errorMsg = memMapLocation.AuthKeySectorTrailer == MifareKeyType.A ?
                                Properties.Resources.ErrorAuthKeyBUndefined : Properties.Resources.ErrorAuthKeyAUndefined;
                            return new byte[0];
                        }

                        if (!this.AuthBlockForRead(programmer, trailerBlockAddress, memMapLocation.AuthKeySectorTrailer == MifareKeyType.A ? MifareKeyType.B : MifareKeyType.A, mfKeySet))
                        {
                            errorMsg = Properties.Resources.ErrorUnableToAuthenticateToSectorTrailer;
                            return new byte[0];
                        }
                    }

                    // Trailer bytes 6..9 hold the access conditions decoded below.
                    byte[] readBytes = programmer.ReadBlock((byte)trailerBlockAddress);
                    Array.Copy(readBytes, 6, accessConditions, 0, 4);
                    TrailerBlockAccessCondition sectorTrailerAccess;
                    DataBlockAccessCondition[] readDataAccess = MifareHelper.AnalyzeAccessConditions(accessConditions, out sectorTrailerAccess);

                    if (this.AuthBlockWithAccessCondition(programmer, memMapLocation, mfKeySet, readDataAccess, type))
                    {
                        try
                        {
                            sectorData.AddRange(programmer.ReadBlock((byte)firstBlockAddress));
                        }
                        catch (Exception ex)
                        {
                            errorMsg = Properties.Resources.ErrorWritingCustomData;
                            Logging.Instance.LogException(this, TraceEventType.Error, ex);
                        }
                    }
                    else
                    {
                        errorMsg = Properties.Resources.AuthenticationError;
                    }
                }

                byte[] mifareCustomData = this.CustomInfo.CurrentValue;
                if (this.CustomInfo.UseHidAccessFormat)
                {
                    bool[] dataBits = executeInfo.FormatStore.GenerateFormatData(this.FormatInfo);
                    mifareCustomData = BitConverterEx.ToBytes(dataBits, 0, dataBits.Length);

                    // With UseHidAccessFormat, the output takes the format's byte length and the
                    // bytes read from the card overwrite the generated ones. sectorData must be at
                    // least that long; otherwise Array.Copy throws ArgumentException, which
                    // reaches Execute's generic handler.
                    Array.Copy(sectorData.ToArray(), 0, mifareCustomData, 0, mifareCustomData.Length);
                    return mifareCustomData;
                }
                return sectorData.ToArray();
            }

            return new byte[0];
        }
        /// <summary>
        /// Authenticates the location's start block with the first key type the data block's access
        /// condition allows, A before B. A Read instruction looks for read rights and every other
        /// type for write rights. Returns true on the first success, and false when no key is
        /// allowed, which is logged, or when every allowed key fails.
        /// </summary>
        private bool AuthBlockWithAccessCondition(MifareProgrammer programmer, MiFareMemoryMapLocation memMapLocal, MiFareKeySet mfKeySet, DataBlockAccessCondition[] blockAccessConditions,MifareType cardType)
        {
            // The condition for the start block is entry 0 by default, or entry 1 or 2 for start
            // blocks 1 or 2 when the array has them. An empty array, which GetDataAccessConditions
            // leaves on failure, counts as full A/B access, so both keys are tried.
            DataBlockAccessCondition dataReadAccess = blockAccessConditions.Length == 0 ? DataBlockAccessCondition.AKey_Read_Write_BKey_Read_Write : blockAccessConditions[0];
            if (memMapLocal.StartBlockNumber == 1 && blockAccessConditions.Length > 1)
            {
                dataReadAccess = blockAccessConditions[1];
            }
            else if (memMapLocal.StartBlockNumber == 2 && blockAccessConditions.Length > 2)
            {
                dataReadAccess = blockAccessConditions[2];
            }

            // Read picks keys allowed to read the block. Every other instruction type picks
            // keys allowed to write it.
            ICollection<MifareKeyType> availableKeys = this.InstructionType == WorkInstructionType.Read ? this.GetReadKeysFromBlockAccess(dataReadAccess) : GetWriteKeysFromBlockAccess(dataReadAccess);
            if (availableKeys.Count > 0)
            {
                foreach (MifareKeyType keyType in availableKeys)
                {
                    string authKeyOid = "";
                    switch (keyType)
                    {
                        case MifareKeyType.A:
                            // For a Read with overwriting enabled, the card is expected to
                            // carry the change keys already.
                            authKeyOid = this.InstructionType == WorkInstructionType.Read && mfKeySet.OverwriteExistingKeys ? mfKeySet.ChangeKeyA.OID : mfKeySet.AuthKeyA.OID;
                            break;
                        case MifareKeyType.B:
                            authKeyOid = this.InstructionType == WorkInstructionType.Read && mfKeySet.OverwriteExistingKeys ? mfKeySet.ChangeKeyB.OID : mfKeySet.AuthKeyB.OID;
                            break;
                    }
                    try
                    {
                        int firstBlockAddress = MifareHelper.GetFirstBlockAddress((int)memMapLocal.SectorNumber, cardType);
                        programmer.Authenticate((byte)(firstBlockAddress + memMapLocal.StartBlockNumber), keyType, authKeyOid);
                        return true;
                    }
                    catch
                    {
                    }
                }
            }
            else
            {
                Logging.Instance.LogEvent(this, TraceEventType.Error, this.InstructionType == WorkInstructionType.Read ? "Access to read data block not allowed." : "Access to write data block not allowed.");
            }
            return false;
        }

        /// <summary>
        /// Returns the key that may rewrite a trailer under the given access condition, or null
        /// where neither key may; WriteCustomData takes null to mean the trailer is left alone.
        /// </summary>
        private MifareKeyType? GetSectorTrailerWriteAccessKey(TrailerBlockAccessCondition sectorTrailerAccess)
        {
            switch (sectorTrailerAccess)
            {
                case TrailerBlockAccessCondition.AKey_Read_Write_BKey_Read_Only:
                    return MifareKeyType.A;
                case TrailerBlockAccessCondition.BKey_Read_Write:
                case TrailerBlockAccessCondition.BKey_Write:
                    return MifareKeyType.B;
            }

            return null;
        }
        /// <summary>
        /// Key types allowed to read a data block, A before B; a condition not listed gives an
        /// empty list, so no read is attempted.
        /// </summary>
        private ICollection<MifareKeyType> GetReadKeysFromBlockAccess(DataBlockAccessCondition blockAccess)
        {
            var keyTypes = new List<MifareKeyType>();
            switch (blockAccess)
            {
                case DataBlockAccessCondition.AKey_Read_Write_BKey_Read_Write:
                case DataBlockAccessCondition.AKey_Read_Only_BKey_Read_Only:
                case DataBlockAccessCondition.AKey_Read_Only_BKey_Read_Write:
                case DataBlockAccessCondition.AKey_Read_Only_BKey_Write_Only:
                case DataBlockAccessCondition.Transport_Config:
                    keyTypes.Add(MifareKeyType.A);
                    keyTypes.Add(MifareKeyType.B);
                    break;
                case DataBlockAccessCondition.AKey_Write_BKey_Write:
                case DataBlockAccessCondition.BKey_Read_Only:
                    keyTypes.Add(MifareKeyType.B);
                    break;
            }

            return keyTypes;
        }

        /// <summary>
        /// Key types allowed to write a data block: only four conditions allow writing, and three
        /// of them allow key B alone.
        /// </summary>
        private ICollection<MifareKeyType> GetWriteKeysFromBlockAccess(DataBlockAccessCondition blockAccess)
        {
            var keyTypes = new List<MifareKeyType>();
            switch (blockAccess)
            {
                case DataBlockAccessCondition.AKey_Read_Write_BKey_Read_Write:
                    keyTypes.Add(MifareKeyType.A);
                    keyTypes.Add(MifareKeyType.B);
                    break;
                case DataBlockAccessCondition.AKey_Write_BKey_Write:
                case DataBlockAccessCondition.AKey_Read_Only_BKey_Write_Only:
                case DataBlockAccessCondition.Transport_Config:
                    keyTypes.Add(MifareKeyType.B);
                    break;
            }
            return keyTypes;
        }
        /// <summary>
        /// Rolls the application keys from the Standard set's master keys 1 and 2 to the configured
        /// key set, or to its own fields for Custom, including the SO encryption key, in one
        /// PerformKeyRolling call. Without a MiFare key set and memory map it returns false with
        /// errorMsg empty. Out-of-credit and not-enabled statuses give their messages without
        /// logging; every other failure is logged.
        /// </summary>
        private bool UpgradeToElite(WorkOrderExecuteInfo executeInfo, string readerName, CardInfo cardInfo, MifareProgrammer programmer, out string errorMsg)
        {
            try
            {
                errorMsg = string.Empty;
                if (this.KeySet != null && this.KeySet is MiFareKeySet &&
                    this.MemoryMapConfig != null && this.MemoryMapConfig is MiFareMemoryMapConfig)
                {
                    MiFareKeySet mfKeySet = this.KeySet as MiFareKeySet;
                    // ObjectIdentifier is a random value below 0xFFFF written as four uppercase
                    // hex digits; Next excludes its bound, so FFFF never occurs. Example: 4660
                    // gives "1234". The other writers build it the same way.
                    MifareKeyRollParameters rollParams = new MifareKeyRollParameters
                    {
                        CurrentKeyAOID = WorkOrderInstruction.OIDFinder(executeInfo.KeyRef, MIFARE_STANDARD_KEYSET_IDENTIFIER, KeyIdentifier.MasterHidAccessKey1),
                        CurrentKeyBOID = WorkOrderInstruction.OIDFinder(executeInfo.KeyRef, MIFARE_STANDARD_KEYSET_IDENTIFIER, KeyIdentifier.MasterHidAccessKey2),
                        NewKeyAOID = mfKeySet.HidAccessKeySetConfig == CUSTOM_KEYSET_IDENTIFIER ? mfKeySet.AuthKeyA.OID : WorkOrderInstruction.OIDFinder(executeInfo.KeyRef, mfKeySet.HidAccessKeySetConfig, KeyIdentifier.MasterHidAccessKey1),
                        NewKeyBOID = mfKeySet.HidAccessKeySetConfig == CUSTOM_KEYSET_IDENTIFIER ? mfKeySet.AuthKeyB.OID : WorkOrderInstruction.OIDFinder(executeInfo.KeyRef, mfKeySet.HidAccessKeySetConfig, KeyIdentifier.MasterHidAccessKey2),
                        SOEncryptionKeyOID = mfKeySet.HidAccessKeySetConfig == CUSTOM_KEYSET_IDENTIFIER ? mfKeySet.SOEncryptionKey.OID : WorkOrderInstruction.OIDFinder(executeInfo.KeyRef, mfKeySet.HidAccessKeySetConfig, KeyIdentifier.DummyKey1),
                        MADPublicKeyAOID = WorkOrderInstruction.OIDFinder(executeInfo.KeyRef, MIFARE_STANDARD_KEYSET_IDENTIFIER, KeyIdentifier.MasterHidAccessKey3),
                        ObjectIdentifier = this.RandomNumberGenerator.Next(0xFFFF).ToString("X4")
                    };

                    programmer.PerformKeyRolling(rollParams);
                    return true;
                }
                return false;
            }
            catch (MifareProgrammerException mex)
            {
                if (mex.Status == MifareProgrammerStatus.NoCounterCreditsKeyroll)
                {
                    errorMsg = "No key rolling credits remaining.";
                    return false;
                }
                else if (mex.Status == MifareProgrammerStatus.AccessDeniedKeyNotEnabled)
                {
                    errorMsg = mex.Message;
                    return false;
                }

                Logging.Instance.LogException(this, TraceEventType.Error, mex);
                errorMsg = Properties.Resources.UnknownError;
                return false;
            }
            catch (Exception ex)
            {
                Logging.Instance.LogException(this, TraceEventType.Error, ex);
                errorMsg = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Erase work: rolls the application keys from the current key set to the roll key set,
        /// then rolls the MAD1 key B in the same way. Legacy credentials skip the application roll
        /// and take the MAD key B from the key set's own fields. Each other key comes from the key
        /// set's fields when its config is Custom and from OIDFinder otherwise.
        /// </summary>
        private bool RollKeys(WorkOrderExecuteInfo executeInfo, string readerName, CardInfo cardInfo, MifareProgrammer programmer, out string errorMsg)
        {
            try
            {
                errorMsg = string.Empty;
                if (this.KeySet != null && this.KeySet is MiFareKeySet &&
                    this.MemoryMapConfig != null && this.MemoryMapConfig is MiFareMemoryMapConfig)
                {
                    MiFareKeySet mfKeySet = this.KeySet as MiFareKeySet;
                    // Get MAD Public key OID
                    string madPublicKeyOid = WorkOrderInstruction.OIDFinder(executeInfo.KeyRef, MIFARE_STANDARD_KEYSET_IDENTIFIER, KeyIdentifier.MasterHidAccessKey3);
                    string curKeyB, newKeyB;

                    if (this.CredentialType != CredentialType.Legacy)
                    {
                        MifareKeyRollParameters rollParams = new MifareKeyRollParameters
                        {
                            CurrentKeyAOID = mfKeySet.HidAccessKeySetConfig == CUSTOM_KEYSET_IDENTIFIER ? mfKeySet.AuthKeyA.OID : WorkOrderInstruction.OIDFinder(executeInfo.KeyRef, mfKeySet.HidAccessKeySetConfig, KeyIdentifier.MasterHidAccessKey1),
                            CurrentKeyBOID = mfKeySet.HidAccessKeySetConfig == CUSTOM_KEYSET_IDENTIFIER ? mfKeySet.AuthKeyB.OID : WorkOrderInstruction.OIDFinder(executeInfo.KeyRef, mfKeySet.HidAccessKeySetConfig, KeyIdentifier.MasterHidAccessKey2),
                            NewKeyAOID = mfKeySet.HidAccessKeyRollConfig == CUSTOM_KEYSET_IDENTIFIER ? mfKeySet.ChangeKeyA.OID : WorkOrderInstruction.OIDFinder(executeInfo.KeyRef, mfKeySet.HidAccessKeyRollConfig, KeyIdentifier.MasterHidAccessKey1),
                            NewKeyBOID = mfKeySet.HidAccessKeyRollConfig == CUSTOM_KEYSET_IDENTIFIER ? mfKeySet.ChangeKeyB.OID : WorkOrderInstruction.OIDFinder(executeInfo.KeyRef, mfKeySet.HidAccessKeyRollConfig, KeyIdentifier.MasterHidAccessKey2),
                            SOEncryptionKeyOID = mfKeySet.HidAccessKeyRollConfig == CUSTOM_KEYSET_IDENTIFIER ? mfKeySet.ChangeSOEncryptionKey.OID : WorkOrderInstruction.OIDFinder(executeInfo.KeyRef, mfKeySet.HidAccessKeyRollConfig, KeyIdentifier.DummyKey1),
                            MADPublicKeyAOID = madPublicKeyOid,
                            ObjectIdentifier = this.RandomNumberGenerator.Next(0xFFFF).ToString("X4")
                        };

                        programmer.PerformKeyRolling(rollParams);
                    }

                    // perform key rolling for MAD Key B also
                    curKeyB = (mfKeySet.HidAccessKeySetConfig == CUSTOM_KEYSET_IDENTIFIER ||
                        this.CredentialType == CredentialType.Legacy) ?
                        mfKeySet.MadWriteKeyB.OID : WorkOrderInstruction.OIDFinder(executeInfo.KeyRef, mfKeySet.HidAccessKeySetConfig, KeyIdentifier.MadWriteKeyB);

                    newKeyB = (mfKeySet.HidAccessKeyRollConfig == CUSTOM_KEYSET_IDENTIFIER ||
                        this.CredentialType == CredentialType.Legacy) ?
                        mfKeySet.ChangeMadWriteKeyB.OID : WorkOrderInstruction.OIDFinder(executeInfo.KeyRef, mfKeySet.HidAccessKeyRollConfig, KeyIdentifier.MadWriteKeyB);

                    // Support case where 'This Card' mode is increasing sector number
                    if (string.IsNullOrEmpty(curKeyB))
                    {
                        curKeyB = WorkOrderInstruction.OIDFinder(executeInfo.KeyRef, MIFARE_STANDARD_KEYSET_IDENTIFIER, KeyIdentifier.MadWriteKeyB);
                    }

                    // The MAD roll authenticates with the current key B and keeps the Standard MAD
                    // public key as key A; it is skipped when the old and new key B are the same
                    // OID.
                    if (curKeyB != newKeyB)
                    {
                        if (!this.ChangeMadSectorKeys(programmer, MifareKeyType.B, MadVersion.Version1, curKeyB, madPublicKeyOid, newKeyB, 0))
                        {
                            errorMsg = Properties.Resources.ErrorRollingMadSectorKeyB;
                            return false;
                        }
                    }
                    return true;
                }
                return false;
            }
            catch (ArtemisMessageException aex)
            {
                this.ProcessArtemisMessageException(aex, out errorMsg);
                return false;
            }
            catch (MifareProgrammerException mex)
            {
                Logging.Instance.LogException(this, TraceEventType.Error, mex);
                this.ProcessMifareProgrammerException(mex, out errorMsg);
                return false;
            }
            catch (Exception ex)
            {
                Logging.Instance.LogException(this, TraceEventType.Error, ex);
                errorMsg = ex.Message;
                return false;
            }
        }
        /// <summary>
        /// Moves the SO marker from its current sector to MoveSoSectorNumber. When the SO
        /// application was detected, its MAD entry moves too: the old sector is registered under
        /// 0x0000 and then the new one under 0x053D. With AutoDetectSoLocation off, the configured
        /// sector is used and appFound stays false, so the MAD is left as it is. Success is
        /// confirmed by detecting the marker again at the target sector.
        /// </summary>
        private bool MoveGenuineSo(WorkOrderExecuteInfo executeInfo, CardInfo cardInfo, MifareProgrammer programmer, out string errorMsg)
        {
            try
            {
                bool appFound = false;
                int soSectorNumber;
                if (!this.MifareGenuineSo.AutoDetectSoLocation)
                {
                    soSectorNumber = this.MifareGenuineSo.SoSectorNumber;
                }
                else if (!programmer.IsGenuineHIDCard(out soSectorNumber, out appFound))
                {
                    errorMsg = Properties.Resources.ErrorNotAGenuineElbetoCard;
                    return false;
                }
                // Check if we are already in current spot
                if (soSectorNumber == this.MifareGenuineSo.MoveSoSectorNumber)
                {
                    // Nothing to do so return true
                    errorMsg = string.Empty;
                    return true;
                }

                programmer.MoveGenuineSOMarker(
                    soSectorNumber,
                    this.MifareGenuineSo.MoveSoSectorNumber,
                    this.MifareGenuineSo.MoveSectorKeyType,
                    this.MifareGenuineSo.MoveSectorKeyOid);

                if (appFound)
                {
                    // Update MAD
                    MifareType cardType = MifareHelper.DetermineChipType(cardInfo);
                    int firstBlockAddress = MifareHelper.GetFirstBlockAddress(soSectorNumber, cardType);
                    if (!this.WriteOrUpdateMAD(executeInfo, programmer, 1, firstBlockAddress, 0x0000, cardType, out errorMsg))
                    {
                        return false;
                    }

                    // Write out MAD1 sector
                    int moveBlockAddress = MifareHelper.GetFirstBlockAddress(this.MifareGenuineSo.MoveSoSectorNumber, cardType);
                    if (!this.WriteOrUpdateMAD(executeInfo, programmer, 1, moveBlockAddress, 0x053D, cardType, out errorMsg))
                    {
                        return false;
                    }
                }

                // The move counts as done only if detection now succeeds and reports the target
                // sector.
                if (!(programmer.IsGenuineHIDCard(out soSectorNumber, out appFound) && soSectorNumber == this.MifareGenuineSo.MoveSoSectorNumber))
                {
                    errorMsg = Properties.Resources.ErrorUnableToMoveGenuineSo;
                    return false;
                }

                errorMsg = string.Empty;
                return true;
            }
            catch (ArtemisMessageException aex)
            {
                this.ProcessArtemisMessageException(aex, out errorMsg);
                return false;
            }
            catch (MifareProgrammerException mex)
            {
                errorMsg = Properties.Resources.ErrorUnableToMoveGenuineSo;
                Logging.Instance.LogException(this, TraceEventType.Error, mex);
                return false;
            }
            catch (Exception ex)
            {
                errorMsg = Properties.Resources.ErrorUnableToMoveGenuineSo;
                Logging.Instance.LogException(this, TraceEventType.Error, ex);
                return false;
            }
        }
        /// <summary>
        /// Creates or updates the legacy credential in sector 1, in two stages. Stage one probes
        /// with the Standard transport key A; if that opens the sector, CreateHIDApplication sets
        /// the Standard migrate keys and the later write is not marked as an overwrite. Stage two
        /// authenticates with the migrate key B and calls PersonalizeMedia with the PAC bits. An
        /// authentication-failed or not-enabled status in stage one keeps overwriteData set and
        /// lets stage two go on.
        /// </summary>
        private bool CreateLegacyHidAccessApplication(WorkOrderExecuteInfo executeInfo, CardInfo cardInfo, MifareProgrammer programmer, out string errorMsg)
        {
            errorMsg = string.Empty;

            bool overwriteData = true;
            string hidKeySetID = this.HidAccessKeySetID;
            int startBlockNumber = MifareHelper.GetFirstBlockAddress(1, MifareHelper.DetermineChipType(cardInfo));
            // Only an integer registry value equal to 1 enables the signature steps. A missing
            // value gives the default 0, a missing key gives null, which ?? turns into 0, and a
            // non-integer value fails the "as int?" cast and also counts as 0.
            bool legacySignatureCheck = (Registry.GetValue("HKEY_LOCAL_MACHINE\\Software\\HID Global\\Asure ID", "MifareLegacySignature", 0) as int? ?? 0) == 1;
            // Try to authenticate to see if the HID Legacy Application already exists.
            try
            {
                string hidAccessCardKeyA = WorkOrderInstruction.OIDFinder(executeInfo.KeyRef, MIFARE_STANDARD_KEYSET_IDENTIFIER, KeyIdentifier.MifareDefaultReaderToCardKey1);
                if (hidAccessCardKeyA == null || (!this.KeyExists(hidAccessCardKeyA, executeInfo.KeyRef.KnownKeys) && !this.KeyExists(hidAccessCardKeyA, executeInfo.KeyRef.CustomerKeys)))
                {
                    errorMsg = Properties.Resources.ErrorAuthKeyAUndefined;
                    return false;
                }

                // Always try authenticating default key to see if our signature is there
                if (legacySignatureCheck)
                {
                    try
                    {
                        programmer.IsGenuineHIDCard();
                    }
                    catch (Exception ex)
                    {   // In this case just log the exception.

                        Logging.Instance.LogException(this, TraceEventType.Error, ex);
                    }
                }

                // Success with the transport key A clears overwriteData and moves the sector to
                // the Standard migrate keys, once both new keys are confirmed to be defined.
                if (this.Authenticate(executeInfo.EncoderName, startBlockNumber, MifareKeyType.A, hidAccessCardKeyA))
                {
                    overwriteData = false;
                    MifarePrepareSectorParameters legacyHidParams = new MifarePrepareSectorParameters
                    {
                        KeyType = MifareKeyType.A,
                        AuthenticationOID = hidAccessCardKeyA,
                        NewKeyAAuthenticationOID = WorkOrderInstruction.OIDFinder(executeInfo.KeyRef, MIFARE_STANDARD_KEYSET_IDENTIFIER, KeyIdentifier.MigrateReadKeyAToHidAccessKeyAKey),
                        NewKeyBAuthenticationOID = WorkOrderInstruction.OIDFinder(executeInfo.KeyRef, MIFARE_STANDARD_KEYSET_IDENTIFIER, KeyIdentifier.MigrateReadKeyBToHidAccessKeyBKey)
                    };

                    if (legacyHidParams.NewKeyAAuthenticationOID == null || (!this.KeyExists(legacyHidParams.NewKeyAAuthenticationOID, executeInfo.KeyRef.KnownKeys) && !this.KeyExists(legacyHidParams.NewKeyAAuthenticationOID, executeInfo.KeyRef.CustomerKeys)))
                    {
                        errorMsg = Properties.Resources.ErrorNewKeyAAuthKeyUndefined;
                        return false;
                    }

                    if (legacyHidParams.NewKeyBAuthenticationOID == null || (!this.KeyExists(legacyHidParams.NewKeyBAuthenticationOID, executeInfo.KeyRef.KnownKeys) && !this.KeyExists(legacyHidParams.NewKeyBAuthenticationOID, executeInfo.KeyRef.CustomerKeys)))
                    {
                        errorMsg = Properties.Resources.ErrorNewKeyBWriteKeyUndefined;
                        return false;
                    }
                    programmer.CreateHIDApplication(legacyHidParams);
                }
            }
            catch (ArtemisMessageException amex)
            {
                this.ProcessArtemisMessageException(amex, out errorMsg);
                return false;
            }
            catch (MifareProgrammerException mpex)
            {
                if (mpex.Status == MifareProgrammerStatus.ErrorAuthenticationFailedLog || mpex.Status == MifareProgrammerStatus.AccessDeniedKeyNotEnabled)
                {
                    overwriteData = true;
                }
                else
                {
                    Logging.Instance.LogException(this, TraceEventType.Error, mpex);
                    this.ProcessMifareProgrammerException(mpex, out errorMsg);
                    return false;
                }
            }
            catch (Exception ex)
            {
                errorMsg = Properties.Resources.ErrorCreatingLegacyElbetoAccessApp;
                Logging.Instance.LogException(this, TraceEventType.Error, ex);
                return false;
            }

            try
            {
                string hidAccessCardKeyB = WorkOrderInstruction.OIDFinder(executeInfo.KeyRef, MIFARE_STANDARD_KEYSET_IDENTIFIER, KeyIdentifier.MigrateReadKeyBToHidAccessKeyBKey);
                if (hidAccessCardKeyB == null || (!this.KeyExists(hidAccessCardKeyB, executeInfo.KeyRef.KnownKeys) && !this.KeyExists(hidAccessCardKeyB, executeInfo.KeyRef.CustomerKeys)))
                {
                    errorMsg = Properties.Resources.ErrorNewKeyBWriteKeyUndefined;
                    return false;
                }

                if (this.Authenticate(executeInfo.EncoderName, startBlockNumber, MifareKeyType.B, hidAccessCardKeyB))
                {
                    // Write out HID App
                    MifareWriteHIDAppParameters pacsParams = new MifareWriteHIDAppParameters
                    {
                        KeyType = MifareKeyType.B,
                        AuthenticationOID = hidAccessCardKeyB
                    };

                    // The PAC bits come from the format store when one is present, and otherwise
                    // from Data read as hex.
                    List<bool> pacBits = new List<bool>(executeInfo.FormatStore != null ?
                        executeInfo.FormatStore.GenerateFormatData(this.FormatInfo) : HexConverter.ToBitArray(this.Data));
                    try
                    {
                        if (legacySignatureCheck)
                        {
                            programmer.WriteBlock(startBlockNumber, LEGACY_STARTING_BLOCK_SIGNATURE_BYTES);
                        }
                    }
                    catch (Exception ex)
                    {
                        Logging.Instance.LogEvent(this, TraceEventType.Error, "Error writing Legacy MiFARE HID Access Application Signature.");
                        Logging.Instance.LogException(this, TraceEventType.Error, ex);
                    }
                    pacsParams.PAC = pacBits.ToArray();
                    // ShouldOverwrite is set only when stage one did not open the sector with the
                    // transport key and the instruction allows overwriting existing data.
                    pacsParams.ShouldOverwrite = overwriteData && this.AllowOverwriteExistingData;
                    programmer.PersonalizeMedia(pacsParams);
                    return true;
                }
                else
                {
                    errorMsg = Properties.Resources.AuthenticationError;
                    return false;
                }
            }
            catch (MifareProgrammerException mpex)
            {
                Logging.Instance.LogException(this, TraceEventType.Error, mpex);
                this.ProcessMifareProgrammerException(mpex, out errorMsg);
                return false;
            }
            catch (ArtemisMessageException amex)
            {
                this.ProcessArtemisMessageException(amex, out errorMsg);
                return false;
            }
            catch (Exception ex)
            {
                errorMsg = Properties.Resources.ErrorCreatingLegacyElbetoAccessApp;
                Logging.Instance.LogException(this, TraceEventType.Error, ex);
                return false;
            }
        }
        /// <summary>
        /// Creates the SO application at SoSectorNumber and writes the PAC. A sector still on the
        /// transport key A is first prepared with the key set's master keys; otherwise the write is
        /// marked as an overwrite according to AllowOverwriteExistingData. The PAC write then uses
        /// the configured master key B. If instead the sector still has the Standard master key B,
        /// its keys are rolled first, which needs overwriting allowed. writeSoParams goes back to
        /// Execute for the MAD entry.
        /// </summary>
        private bool CreatePACSOApplication(WorkOrderExecuteInfo executeInfo, CardInfo cardInfo, MifareProgrammer programmer, out MifareWriteSOParameters writeSoParams, out string errorMsg)
        {
            errorMsg = string.Empty;
            writeSoParams = new MifareWriteSOParameters();
            MifarePrepareSectorParameters prepareSectorParams = new MifarePrepareSectorParameters();

            int soAppStartBlockNum = MifareHelper.GetFirstBlockAddress(this.MifareGenuineSo.SoSectorNumber, MifareHelper.DetermineChipType(cardInfo));

            string hidKeySetID = this.HidAccessKeySetID;
            string madAuthKey = WorkOrderInstruction.OIDFinder(executeInfo.KeyRef, MIFARE_STANDARD_KEYSET_IDENTIFIER, KeyIdentifier.MifareDefaultReaderToCardKey1);
            string hidAccessMasterKeyB = hidKeySetID == CUSTOM_KEYSET_IDENTIFIER ?
                (this.KeySet as MiFareKeySet).AuthKeyB.OID :
                WorkOrderInstruction.OIDFinder(executeInfo.KeyRef, hidKeySetID, KeyIdentifier.MasterHidAccessKey2);

            if (madAuthKey == null || (!this.KeyExists(madAuthKey, executeInfo.KeyRef.KnownKeys) && !this.KeyExists(madAuthKey, executeInfo.KeyRef.CustomerKeys)))
            {
                errorMsg = Properties.Resources.ErrorAuthKeyAUndefined;
                return false;
            }

            if (hidAccessMasterKeyB == null || (!this.KeyExists(hidAccessMasterKeyB, executeInfo.KeyRef.KnownKeys) && !this.KeyExists(hidAccessMasterKeyB, executeInfo.KeyRef.CustomerKeys)))
            {
                errorMsg = Properties.Resources.ErrorNewKeyBWriteKeyUndefined;
                return false;
            }
            writeSoParams.MediaAuthenticationKeyOID = hidAccessMasterKeyB;
            writeSoParams.SOEncryptionKeyOID = hidKeySetID == CUSTOM_KEYSET_IDENTIFIER ?
                (this.KeySet as MiFareKeySet).SOEncryptionKey.OID :
                WorkOrderInstruction.OIDFinder(executeInfo.KeyRef, hidKeySetID, KeyIdentifier.DummyKey1);
            // An empty SO encryption key falls back to the Standard set's entry, and the result
            // must still be defined.
            if (string.IsNullOrEmpty(writeSoParams.SOEncryptionKeyOID))
            {
                writeSoParams.SOEncryptionKeyOID = WorkOrderInstruction.OIDFinder(executeInfo.KeyRef, MIFARE_STANDARD_KEYSET_IDENTIFIER, KeyIdentifier.DummyKey1);
                Logging.Instance.LogEvent(this, TraceEventType.Information, "No SO Encryption Key specified.  Using \"Standard\" SO Encryption Key.");
            }

            if (writeSoParams.SOEncryptionKeyOID == null || (!this.KeyExists(writeSoParams.SOEncryptionKeyOID, executeInfo.KeyRef.KnownKeys) && !this.KeyExists(writeSoParams.SOEncryptionKeyOID, executeInfo.KeyRef.CustomerKeys)))
            {
                errorMsg = Properties.Resources.ErrorSoEncryptionKeyUndefined;
                return false;
            }

            writeSoParams.PAC = executeInfo.FormatStore != null ?
                executeInfo.FormatStore.GenerateFormatData(this.FormatInfo) : HexConverter.ToBitArray(this.Data);
            writeSoParams.ObjectIdentifier = this.RandomNumberGenerator.Next(0xFFFF).ToString("X4");
            writeSoParams.FirstBlockNumber = soAppStartBlockNum;
            // DetermineNumberOfSectors sizes the application from the filled-in parameters, so PAC
            // and FirstBlockNumber must be set before it is called; its result becomes
            // CreateSOApplication's third argument.
            int startSector = programmer.DetermineNumberOfSectors(writeSoParams);

            if (this.Authenticate(executeInfo.EncoderName, (byte)soAppStartBlockNum, MifareKeyType.A, madAuthKey))
            {
                prepareSectorParams.KeyType = MifareKeyType.A;
                prepareSectorParams.AuthenticationOID = madAuthKey;
                prepareSectorParams.NewKeyAAuthenticationOID = hidKeySetID == CUSTOM_KEYSET_IDENTIFIER ?
                    (this.KeySet as MiFareKeySet).AuthKeyA.OID :
                    WorkOrderInstruction.OIDFinder(executeInfo.KeyRef, hidKeySetID, KeyIdentifier.MasterHidAccessKey1);
                prepareSectorParams.NewKeyBAuthenticationOID = hidAccessMasterKeyB;

                if (prepareSectorParams.NewKeyAAuthenticationOID == null || (!this.KeyExists(prepareSectorParams.NewKeyAAuthenticationOID, executeInfo.KeyRef.KnownKeys) && !this.KeyExists(prepareSectorParams.NewKeyAAuthenticationOID, executeInfo.KeyRef.CustomerKeys)))
                {
                    errorMsg = Properties.Resources.ErrorNewKeyAAuthKeyUndefined;
                    return false;
                }

                try
                {
                    programmer.CreateSOApplication(prepareSectorParams, writeSoParams.FirstBlockNumber, startSector);
                }
                catch (ArtemisMessageException amex)
                {
                    this.ProcessArtemisMessageException(amex, out errorMsg);
                    Logging.Instance.LogEvent(this, TraceEventType.Error, Properties.Resources.ErrorCreatingSoElbetoAccessApp);
                    return false;
                }
                catch (MifareProgrammerException mpex)
                {
                    // An authentication failure means the sector already holds other keys, and the
                    // run continues as an overwrite.
                    if (mpex.Status == MifareProgrammerStatus.ErrorAuthenticationFailedLog)
                    {
                        writeSoParams.ShouldOverwrite = this.AllowOverwriteExistingData;
                    }
                    else
                    {
                        Logging.Instance.LogException(this, TraceEventType.Error, mpex);
                        this.ProcessMifareProgrammerException(mpex, out errorMsg);
                        return false;
                    }
                }
                catch (Exception ex)
                {
                    errorMsg = Properties.Resources.ErrorCreatingSoElbetoAccessApp;
                    Logging.Instance.LogException(this, TraceEventType.Error, ex);
                    return false;
                }
            }
            else
            {
                writeSoParams.ShouldOverwrite = this.AllowOverwriteExistingData;
            }

            try
            {
                if (this.Authenticate(executeInfo.EncoderName, (byte)soAppStartBlockNum, MifareKeyType.B, hidAccessMasterKeyB))
                {
                    programmer.PersonalizeMedia(writeSoParams);
                    return true;
                }
                else if (this.Authenticate(executeInfo.EncoderName, (byte)soAppStartBlockNum, MifareKeyType.B, WorkOrderInstruction.OIDFinder(executeInfo.KeyRef, MIFARE_STANDARD_KEYSET_IDENTIFIER, KeyIdentifier.MasterHidAccessKey2)))
                {
                    // If the Standard key B opens the sector, the existing application is re-keyed
                    // to the configured keys; this is refused unless AllowOverwriteExistingData is
                    // on.
                    if (!this.AllowOverwriteExistingData)
                    {
                        errorMsg = "HID Access Application already exists.  Unable to overwrite without \"Overwrite existing credential\" turned on.";
                        return false;
                    }
                    // This should be the old HID SO Application, just need to update the keys and write out the new PAC
                    MifareKeyRollParameters rollParams = new MifareKeyRollParameters
                    {
                        CurrentKeyAOID = WorkOrderInstruction.OIDFinder(executeInfo.KeyRef, MIFARE_STANDARD_KEYSET_IDENTIFIER, KeyIdentifier.MasterHidAccessKey1),
                        CurrentKeyBOID = WorkOrderInstruction.OIDFinder(executeInfo.KeyRef, MIFARE_STANDARD_KEYSET_IDENTIFIER, KeyIdentifier.MasterHidAccessKey2),
                        NewKeyAOID = hidKeySetID == CUSTOM_KEYSET_IDENTIFIER ? (this.KeySet as MiFareKeySet).AuthKeyA.OID : WorkOrderInstruction.OIDFinder(executeInfo.KeyRef, hidKeySetID, KeyIdentifier.MasterHidAccessKey1),
                        NewKeyBOID = hidAccessMasterKeyB,
                        SOEncryptionKeyOID = writeSoParams.SOEncryptionKeyOID,
                        MADPublicKeyAOID = WorkOrderInstruction.OIDFinder(executeInfo.KeyRef, MIFARE_STANDARD_KEYSET_IDENTIFIER, KeyIdentifier.MasterHidAccessKey3),
                        ObjectIdentifier = this.RandomNumberGenerator.Next(0xFFFF).ToString("X4"),
                    };
                    try
                    {
                        programmer.PerformKeyRolling(rollParams);
                    }
                    catch (ArtemisMessageException amex)
                    {
                        errorMsg = Properties.Resources.FailureToRollKeysUnableToWriteCredential;
                        // When the key is not enabled, the key-rolling credits message is appended
                        // to the failure text.
                        if (amex.ErrorCode == ErrorCode.EnumType.AccessDeniedKeyNotEnabled)
                        {
                            errorMsg = errorMsg + Environment.NewLine + Properties.Resources.OutOfCounterCreditsKeyRolling;
                        }
                        return false;
                    }
                    catch
                    {
                        errorMsg = Properties.Resources.FailureToRollKeysUnableToWriteCredential;
                        return false;
                    }
                    // Now write out PAC
                    programmer.PersonalizeMedia(writeSoParams);
                    return true;
                }
                else
                {
                    errorMsg = Properties.Resources.AuthenticationError;
                    return false;
                }
            }
            catch (ArtemisMessageException amex)
            {
                this.ProcessArtemisMessageException(amex, out errorMsg);
                Logging.Instance.LogEvent(this, TraceEventType.Error, Properties.Resources.ErrorCreatingSoElbetoAccessApp);
                return false;
            }
            catch (MifareProgrammerException mpex)
            {
                Logging.Instance.LogException(this, TraceEventType.Error, mpex);
                this.ProcessMifareProgrammerException(mpex, out errorMsg);
                return false;
            }
            catch (Exception ex)
            {
                errorMsg = Properties.Resources.ErrorWritingElbetoAccessApp;
                Logging.Instance.LogException(this, TraceEventType.Error, ex);
                return false;
            }
        }
        /// <summary>
        /// Reads the legacy credential with the Standard migrate key A, after checking that this
        /// key is defined, and stores the bits packed into bytes in Data.
        /// </summary>
        private bool ReadLegacyHidAccessApplication(WorkOrderExecuteInfo executeInfo, CardInfo cardInfo, MifareProgrammer programmer, out string errorMsg)
        {
            try
            {
                errorMsg = string.Empty;
                string hidAccessCardKeyA = WorkOrderInstruction.OIDFinder(executeInfo.KeyRef, MIFARE_STANDARD_KEYSET_IDENTIFIER, KeyIdentifier.MigrateReadKeyAToHidAccessKeyAKey);

                if (hidAccessCardKeyA == null || (!this.KeyExists(hidAccessCardKeyA, executeInfo.KeyRef.KnownKeys) && !this.KeyExists(hidAccessCardKeyA, executeInfo.KeyRef.CustomerKeys)))
                {
                    errorMsg = Properties.Resources.ErrorAuthKeyAUndefined;
                    return false;
                }

                bool[] bits = programmer.ReadLegacyCredentials(hidAccessCardKeyA, MifareKeyType.A);
                this.Data = Base.Helper.BoolArrayToByteArray(bits);

                return true;
            }
            catch (ArtemisMessageException amex)
            {
                this.ProcessArtemisMessageException(amex, out errorMsg);
                return false;
            }
            catch (Exception ex)
            {
                errorMsg = Properties.Resources.ErrorReadingLegacyElbetoAccessApp;
                Logging.Instance.LogException(this, TraceEventType.Error, ex);
                return false;
            }
        }
        /// <summary>
        /// Reads the SO credential with the configured master key A. The sector is SoSectorNumber,
        /// or 3 when that is zero or less, unless AutoDetectSoLocation is on; then it is the first
        /// MAD1 sector registered under 0x013D. A MAD that cannot be read or has no such entry is
        /// logged and the configured sector is used, but an undefined MAD key ends the read.
        /// </summary>
        private bool ReadPACSoApplication(WorkOrderExecuteInfo executeInfo, MifareProgrammer programmer, CardInfo cardInfo, out string errorMsg)
        {
            try
            {
                errorMsg = string.Empty;
                int soAppStartBlockNum = MifareHelper.GetFirstBlockAddress(this.MifareGenuineSo.SoSectorNumber > 0
                    ? this.MifareGenuineSo.SoSectorNumber
                    : OLD_DEFAULT_MIFARE_SO_APP_SECTOR, MifareHelper.DetermineChipType(cardInfo));
                string hidAccessCardKey = this.HidAccessKeySetID == CUSTOM_KEYSET_IDENTIFIER ?
                    (this.KeySet as MiFareKeySet).AuthKeyA.OID :
                    WorkOrderInstruction.OIDFinder(executeInfo.KeyRef, this.HidAccessKeySetID, KeyIdentifier.MasterHidAccessKey1);

                if (this.MifareGenuineSo.AutoDetectSoLocation)
                {
                    try
                    {
                        string madAuthKey = WorkOrderInstruction.OIDFinder(executeInfo.KeyRef, MIFARE_STANDARD_KEYSET_IDENTIFIER, KeyIdentifier.MasterHidAccessKey3);

                        if (madAuthKey == null || (!this.KeyExists(madAuthKey, executeInfo.KeyRef.KnownKeys) && !this.KeyExists(madAuthKey, executeInfo.KeyRef.CustomerKeys)))
                        {
                            errorMsg = Properties.Resources.ErrorMadKeyAKeyUndefined;
                            return false;
                        }
                        // Just use the default MAD authentication key
                        programmer.Authenticate(0, MifareKeyType.A, madAuthKey);
                        var madData = new List<byte[]>();
                        madData.Add(programmer.ReadBlock(0));
                        madData.Add(programmer.ReadBlock(1));
                        madData.Add(programmer.ReadBlock(2));
                        madData.Add(programmer.ReadBlock(3));

                        MADReader mad = new MADReader(0, madData);
                        if (mad.IsMAD)
                        {
                            // An empty list makes sectorNumbers[0] throw
                            // ArgumentOutOfRangeException; the catch below handles it and the
                            // configured start block stays in use.
                            List<int> sectorNumbers = mad.GetSectorNumbers(0x013D);
                            soAppStartBlockNum = MifareHelper.GetFirstBlockAddress(sectorNumbers[0], MifareHelper.DetermineChipType(cardInfo));
                        }
                    }
                    catch (Exception ex)
                    {
                        Logging.Instance.LogEvent(this, TraceEventType.Error, "Error: unable to read MAD to locate SO Application");
                        Logging.Instance.LogException(this, TraceEventType.Error, ex);
                    }
                }

                if (hidAccessCardKey == null || (!this.KeyExists(hidAccessCardKey, executeInfo.KeyRef.KnownKeys) && !this.KeyExists(hidAccessCardKey, executeInfo.KeyRef.CustomerKeys)))
                {
                    errorMsg = Properties.Resources.ErrorAuthKeyAUndefined;
                    return false;
                }

                bool[] bits = programmer.ReadSOCredentials(MifareKeyType.A, hidAccessCardKey, soAppStartBlockNum);
                this.Data = Base.Helper.BoolArrayToByteArray(bits);

                return true;
            }
            catch (ArtemisMessageException amex)
            {
                this.ProcessArtemisMessageException(amex, out errorMsg);
                return false;
            }
            catch (MifareProgrammerException mex)
            {
                // A key that is not enabled is reported as an authentication error and every other
                // status as a read error; both are logged.
                if (mex.Status == MifareProgrammerStatus.AccessDeniedKeyNotEnabled)
                {
                    errorMsg = Properties.Resources.AuthenticationError;
                }
                else
                {
                    errorMsg = Properties.Resources.ErrorReadingSoElbetoAccessApp;
                }
                Logging.Instance.LogException(this, TraceEventType.Error, mex);
                return false;
            }
            catch (Exception ex)
            {
                errorMsg = Properties.Resources.ErrorReadingSoElbetoAccessApp;
                Logging.Instance.LogException(this, TraceEventType.Error, ex);
                return false;
            }
        }

        /// <summary>
        /// OIDs the legacy paths use. On Write, these are the migrate key B and the transport key A
        /// that CreateLegacyHidAccessApplication uses; in every mode, the migrate key A that
        /// ReadLegacyHidAccessApplication reads with.
        /// </summary>
        private IList<string> GetLegacyAppRequiredKeys(WorkOrderExecuteInfo executeInfo)
        {
            List<string> keyList = new List<string>();

            if (this.InstructionType == WorkInstructionType.Write)
            {
                keyList.Add(WorkOrderInstruction.OIDFinder(executeInfo.KeyRef, MIFARE_STANDARD_KEYSET_IDENTIFIER, KeyIdentifier.MigrateReadKeyBToHidAccessKeyBKey));
                keyList.Add(WorkOrderInstruction.OIDFinder(executeInfo.KeyRef, MIFARE_STANDARD_KEYSET_IDENTIFIER, KeyIdentifier.MifareDefaultReaderToCardKey1));
            }

            keyList.Add(WorkOrderInstruction.OIDFinder(executeInfo.KeyRef, MIFARE_STANDARD_KEYSET_IDENTIFIER, KeyIdentifier.MigrateReadKeyAToHidAccessKeyAKey));

            return keyList;
        }
        /// <summary>
        /// OIDs that CreatePACSOApplication and ReadPACSoApplication use. On Write, these are the
        /// transport key, master key B and the SO encryption key, with the same Standard fallback;
        /// in every mode, master key A. A named set other than Standard or Custom is reported in
        /// referencedKeySetNames.
        /// </summary>
        private IList<string> GetSoAppRequiredKeys(WorkOrderExecuteInfo executeInfo, out IList<string> referencedKeySetNames)
        {
            List<string> keyList = new List<string>();
            string hidKeySetID = this.HidAccessKeySetID;
            referencedKeySetNames = new List<string>(1);

            if (this.InstructionType == WorkInstructionType.Write)
            {
                keyList.Add(WorkOrderInstruction.OIDFinder(executeInfo.KeyRef, MIFARE_STANDARD_KEYSET_IDENTIFIER, KeyIdentifier.MifareDefaultReaderToCardKey1));
                keyList.Add(hidKeySetID == CUSTOM_KEYSET_IDENTIFIER ? (this.KeySet as MiFareKeySet).AuthKeyB.OID : WorkOrderInstruction.OIDFinder(executeInfo.KeyRef, hidKeySetID, KeyIdentifier.MasterHidAccessKey2));

                string specifiedSoEncryptionKey = hidKeySetID == CUSTOM_KEYSET_IDENTIFIER ? (this.KeySet as MiFareKeySet).SOEncryptionKey.OID : WorkOrderInstruction.OIDFinder(executeInfo.KeyRef, hidKeySetID, KeyIdentifier.DummyKey1);
                keyList.Add(!string.IsNullOrEmpty(specifiedSoEncryptionKey) ? specifiedSoEncryptionKey : WorkOrderInstruction.OIDFinder(executeInfo.KeyRef, MIFARE_STANDARD_KEYSET_IDENTIFIER, KeyIdentifier.DummyKey1));
            }

            keyList.Add(hidKeySetID == CUSTOM_KEYSET_IDENTIFIER ? (this.KeySet as MiFareKeySet).AuthKeyA.OID : WorkOrderInstruction.OIDFinder(executeInfo.KeyRef, hidKeySetID, KeyIdentifier.MasterHidAccessKey1));

            // Set reference to outside key sets
            if (hidKeySetID != CUSTOM_KEYSET_IDENTIFIER &&
                hidKeySetID != MIFARE_STANDARD_KEYSET_IDENTIFIER)
            {
                referencedKeySetNames.Add(hidKeySetID);
            }

            return keyList;
        }
        /// <summary>
        /// Change keys come first when overwriting, each only if non-empty, followed by both auth
        /// keys unconditionally.
        /// </summary>
        private IList<string> GetCustomAppRequiredKeys(MiFareKeySet mfKeySet)
        {
            List<string> keyList = new List<string>();

            if (mfKeySet.OverwriteExistingKeys)
            {
                if (!string.IsNullOrEmpty(mfKeySet.ChangeKeyA.OID))
                {
                    keyList.Add(mfKeySet.ChangeKeyA.OID);
                }
                if (!string.IsNullOrEmpty(mfKeySet.ChangeKeyB.OID))
                {
                    keyList.Add(mfKeySet.ChangeKeyB.OID);
                }
            }
            keyList.Add(mfKeySet.AuthKeyA.OID);
            keyList.Add(mfKeySet.AuthKeyB.OID);
            return keyList;
        }

        /// <summary>
        /// Matches OIDs exactly, using ordinal string equality; a null collection counts as no
        /// match.
        /// </summary>
        private bool KeyExists(string oid, IEnumerable<Key> keys)
        {
            return keys != null && keys.Any(key => key.OID == oid);
        }

        /// <summary>
        /// Reads the access conditions of a sector trailer, authenticating with the location's
        /// trailer key first, then the other one. False when neither key reads the trailer; the
        /// trailer access then stays the factory setting.
        /// </summary>
        private bool GetDataAccessConditions(MifareProgrammer programmer, int trailerBlockAddress, MiFareMemoryMapLocation memMapLocation, MiFareKeySet mfKeySet, out byte[] accessConditions, out DataBlockAccessCondition[] dataBlockAccessConditions, out TrailerBlockAccessCondition trailerAccessCondition)
        {
            // On failure, the empty condition array makes AuthBlockWithAccessCondition try both
            // keys.
            accessConditions = null;
            dataBlockAccessConditions = new DataBlockAccessCondition[0];
            trailerAccessCondition = TrailerBlockAccessCondition.AKey_Read_Write_BKey_Read_Only;

            // On a Read with overwriting on, AuthBlockForRead uses the change keys in place of the
            // auth keys.
            if (!this.AuthBlockForRead(programmer, trailerBlockAddress, memMapLocation.AuthKeySectorTrailer, mfKeySet) &&
                !this.AuthBlockForRead(programmer, trailerBlockAddress, memMapLocation.AuthKeySectorTrailer == MifareKeyType.A ? MifareKeyType.B : MifareKeyType.A, mfKeySet))
            {
                return false;
            }

            try
            {
                // Access conditions are trailer bytes 6..9.
                byte[] readBytes = new byte[4];
                Array.Copy(programmer.ReadBlock(trailerBlockAddress), 6, readBytes, 0, 4);
                dataBlockAccessConditions = MifareHelper.AnalyzeAccessConditions(readBytes, out trailerAccessCondition);
                accessConditions = readBytes;
                return true;
            }
            catch (Exception ex)
            {
                Logging.Instance.LogException(this, TraceEventType.Error, ex);
                return false;
            }
        }

        /// <summary>
        /// The three Standard MAD keys that WriteOrUpdateMAD looks up: read key A, write key B and
        /// transport key A.
        /// </summary>
        private IList<string> GetMADKeys(WorkOrderExecuteInfo executeInfo)
        {
            List<string> keyList = new List<string>();

            keyList.Add(WorkOrderInstruction.OIDFinder(executeInfo.KeyRef, MIFARE_STANDARD_KEYSET_IDENTIFIER, KeyIdentifier.MasterHidAccessKey3));
            keyList.Add(WorkOrderInstruction.OIDFinder(executeInfo.KeyRef, MIFARE_STANDARD_KEYSET_IDENTIFIER, KeyIdentifier.MadWriteKeyB));
            keyList.Add(WorkOrderInstruction.OIDFinder(executeInfo.KeyRef, MIFARE_STANDARD_KEYSET_IDENTIFIER, KeyIdentifier.MifareDefaultReaderToCardKey1));
            return keyList;
              
        }
    }
}
