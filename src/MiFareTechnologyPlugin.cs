/*
 * Exposes MIFARE Classic support to the host programmer as an ITechnologyPlugin: it reports fixed
 * capability flags and creates key sets, memory map configs and work instructions on request. Each
 * reader operation builds its own dispatcher for the named reader and takes the Artemis SAM from
 * it. For card work, the SAM is wrapped in a MifareProgrammer, and its secure session must be
 * started with the supplied key before scanning or reading. Secure-channel failures are logged and
 * mapped to a failure value (false, an empty array or an empty string), and other exceptions are
 * logged unless the error is CardNotFound. Methods that scan for a card turn the RF field off in a
 * finally block, and the object extends its remoting lease so a proxy to it stays usable across
 * long idle periods.
 */
using ELBETO.UniversalProgrammer.Base;
using HidGlobal.Smartcard.CardEdge.Mifare;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace ELBETO.UniversalProgrammer.MiFareUniversalPlugin
{
    /// <summary>
    /// A technology plug-in for MIFARE
    /// </summary>
    [System.Serializable]
    public class MiFareTechnologyPlugin : System.MarshalByRefObject, ITechnologyPlugin
    {
        #region ITechnologyPlugin Members

        /// <summary>
        /// Indefinite lifetime for plugin.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            System.Runtime.Remoting.Lifetime.ILease lease = (System.Runtime.Remoting.Lifetime.ILease)base.InitializeLifetimeService();

            // Remoting accepts changes to lease times only while the lease is still Initial, and
            // setting them on an active lease throws, so the values are applied only when the
            // lease is first created.
            if (lease.CurrentState == System.Runtime.Remoting.Lifetime.LeaseState.Initial)
            {
                // With 1000 days both at start and on each call renewal, the proxy effectively
                // never expires while the host runs; the 15 minutes is how long a sponsor gets to
                // answer a renewal request.
                lease.InitialLeaseTime = System.TimeSpan.FromDays(1000);
                lease.RenewOnCallTime = System.TimeSpan.FromDays(1000);
                lease.SponsorshipTimeout = System.TimeSpan.FromMinutes(15);
            }

            return lease;
        }

        /// <summary>
        /// Unique plugin identifier.
        /// </summary>
        public const uint PLUGIN_ID_MIFARE = 0x2;

        /// <summary>
        /// Unique plugin identifier.
        /// </summary>
        public uint PluginID => PLUGIN_ID_MIFARE;

        /// <summary>
        /// Short display name for the plugin.
        /// </summary>
        public string PluginName => "MIFARE Classic";

        /// <summary>
        /// Brief description of the plugin.
        /// </summary>
        public string PluginDescription => "Universal Encoder UI Plugin for MIFARE.";

        /// <summary>
        /// Image to use to for the plugin
        /// </summary>
        public Image LargePluginImage => new Bitmap(1, 1);

        /// <summary>
        /// Name of the applet defined credential format that should be used in the absence of more detailed instructions.
        /// </summary>
        public string AppletDefinedFormatName => string.Empty;

        /// <summary>
        /// True, if the technology support legacy formats.
        /// </summary>
        public bool SupportsLegacyCredentials => true;

        /// <summary>
        /// Is support for customer configurations enabled.
        /// </summary>
        public bool SupportsCustomData => true;

        /// <summary>
        /// Does key creation apply for the technology?
        /// </summary>
        public bool SupportsKeyCreation => true;

        /// <summary>
        /// Does generate memory map config apply for the technology?
        /// </summary>
        public bool SupportsMemoryMapping => true;

        /// <summary>
        /// Is hid app pin entry supported?
        /// </summary>
        public bool SupportsHidAppPinEntry => false;

        /// <summary>
        /// Is unique CSN supported?
        /// </summary>
        public bool SupportsUniqueCSN => true;

        /// <summary>
        /// Get the list of card counters
        /// </summary>
        public bool GetCredentialCounters(string readerName, string secureChannelKey, out Dictionary<string, int> counterList)
        {
            // Created before any reader work, so the out dictionary is empty rather than null on
            // every false return.
            counterList = new Dictionary<string, int>();

            // Each call builds its own dispatcher and SAM for the named reader. The using blocks
            // dispose them after the try/catch ends, including on the early returns inside it, and
            // exceptions from building them are not caught here.
            using (IUniversalEncoderDispatcher dispatcher = DispatcherFactory.BuildDispatcher(readerName))
            using (HidGlobal.Smartcard.CardEdge.Artemis.ArtemisSam sam = dispatcher.GetArtemisSam())
                try
                {
                    // The programmer wraps the SAM and is disposed before the SAM and dispatcher,
                    // in reverse order of creation.
                    using (HidGlobal.UniversalEncoder.Stubs.MifareProgrammer.MifareProgrammer mifareProgrammer = new HidGlobal.UniversalEncoder.Stubs.MifareProgrammer.MifareProgrammer(sam))
                    {
                        // Any failure setting the key or opening the secure session is reduced to
                        // a single logged resource message and a false result; the exception
                        // itself is not logged.
                        try
                        {
                            mifareProgrammer.SecureChannelMasterKey = secureChannelKey;
                            mifareProgrammer.StartSecureSession();
                        }
                        catch
                        {
                            Logging.Instance.LogEvent(this, System.Diagnostics.TraceEventType.Error, Properties.Resources.SecureChannelError);
                            return false;
                        }

                        // The remaining counts come back keyed by the Artemis counter type.
                        Dictionary<HidGlobal.Smartcard.Reader.Artemis.Configuration.CounterType, int> remainingCounters = mifareProgrammer.GetRemainingCredentials();

                        // Each type gets its label from GetCounterDescription. Dictionary.Add
                        // throws on a repeated key, so if two types map to the same label, such as
                        // two unmapped types both giving Unknown, the general catch logs it and
                        // the method returns false with a partly filled list.
                        foreach (var counter in remainingCounters)
                            counterList.Add(GetCounterDescription(counter.Key), counter.Value);

                        return true;
                    }
                }
                catch (HidGlobal.Asn1.Messaging.Artemis.Support.ArtemisMessageException aEx)
                {
                    // SamManager.ProcessOutOfMemoryExceptions gets the first chance at Artemis
                    // errors; the exception is logged here only when that call returns false.
                    if (!SamManager.ProcessOutOfMemoryExceptions(aEx, readerName))
                        Logging.Instance.LogException(this, System.Diagnostics.TraceEventType.Error, aEx);
                }
                catch (System.Exception ex)
                {
                    Logging.Instance.LogException(this, System.Diagnostics.TraceEventType.Error, ex);
                }

            // Reached only after a caught exception; the list then holds whatever entries were
            // added before the failure.
            return false;
        }

        /// <summary>
        /// Lookup the Counter description based on the counter type
        /// </summary>
        /// <param name="counterType"></param>
        /// <returns></returns>
        private string GetCounterDescription(HidGlobal.Smartcard.Reader.Artemis.Configuration.CounterType counterType)
        {
            // Each counter type has a genuine and a non-genuine label for the custom, legacy,
            // legacy SO and SO families, plus one label for key rolling.
            switch (counterType)
            {
                case HidGlobal.Smartcard.Reader.Artemis.Configuration.CounterType.CustomNonGenuine:
                    return Properties.Resources.CounterNonGenuineCustom;
                case HidGlobal.Smartcard.Reader.Artemis.Configuration.CounterType.CustomGenuine:
                    return Properties.Resources.CounterGenuineCustom;
                case HidGlobal.Smartcard.Reader.Artemis.Configuration.CounterType.KeyRolling:
                    return Properties.Resources.CounterKeyRolling;
                case HidGlobal.Smartcard.Reader.Artemis.Configuration.CounterType.LegacyNonGenuine:
                    return Properties.Resources.CounterNonGenuineLegacy;
                case HidGlobal.Smartcard.Reader.Artemis.Configuration.CounterType.LegacyGenuine:
                    return Properties.Resources.CounterGenuineLegacy;
                case HidGlobal.Smartcard.Reader.Artemis.Configuration.CounterType.LegacySoNonGenuine:
                    return Properties.Resources.CounterNonGenuineSO;
                case HidGlobal.Smartcard.Reader.Artemis.Configuration.CounterType.LegacySoGenuine:
                    return Properties.Resources.CounterGenuineSo;
                case HidGlobal.Smartcard.Reader.Artemis.Configuration.CounterType.SoNonGenuine:
                    return Properties.Resources.CounterNonGenuineEliteSO;
                case HidGlobal.Smartcard.Reader.Artemis.Configuration.CounterType.SoGenuine:
                    return Properties.Resources.CounterGenuineEliteSO;
                // Reached by any enum value not named above, including integers cast to the enum
                // outside its defined set.
                default:
                    return Properties.Resources.Unknown;
            }
        }

        /// <summary>
        /// Get The version info for the applet.
        /// </summary>
        /// <remarks>Must ensure that this excutes quickly.</remarks>
        /// <param name="readerName">Reader to use</param>
        /// <returns>Version of applet or null if not found</returns>
        public System.Version GetAppletVersion(string readerName)
        {
            // No secure session is opened here; the applet query goes straight through the SAM's
            // application manager.
            using (IUniversalEncoderDispatcher dispatcher = DispatcherFactory.BuildDispatcher(readerName))
            using (HidGlobal.Smartcard.CardEdge.Artemis.ArtemisSam sam = dispatcher.GetArtemisSam())
                try
                {
                    HidGlobal.Smartcard.CardEdge.Artemis.Interpreter.ApplicationManager appMgr = new HidGlobal.Smartcard.CardEdge.Artemis.Interpreter.ApplicationManager(sam);
                    HidGlobal.Smartcard.CardEdge.Artemis.Interpreter.ResidentAssemblyInfo versionInfo;

                    // The applet is looked up by its resident assembly name; if it is reported
                    // absent without an exception, control falls through to return null.
                    if (appMgr.IsAssemblyPresent("mifareprogrammerapp", out versionInfo))
                        return versionInfo.Version;
                }
                catch (HidGlobal.Asn1.Messaging.Artemis.Support.ArtemisMessageException aEx)
                {
                    if (!SamManager.ProcessOutOfMemoryExceptions(aEx, readerName))
                        Logging.Instance.LogException(this, System.Diagnostics.TraceEventType.Error, aEx);
                }
                catch (HidGlobal.Smartcard.CardEdge.Artemis.Interpreter.ApplicationManagerException amEx)
                {
                    // A missing applet is an expected state, so it is logged at Information level
                    // instead of as an error; other application manager failures are logged as
                    // exceptions.
                    if (amEx.Status == HidGlobal.Smartcard.CardEdge.Artemis.Interpreter.ApplicationManagerStatus.ApplicationNotFound)
                        Logging.Instance.LogEvent(this, System.Diagnostics.TraceEventType.Information, @"Unable to get version info.  MIFARE applet not loaded to SAM.");
                    else
                        Logging.Instance.LogException(this, System.Diagnostics.TraceEventType.Error, amEx);
                }
                catch (System.Exception ex)
                {
                    Logging.Instance.LogException(this, System.Diagnostics.TraceEventType.Error, ex);
                }

            // Null means the version is unknown, either because the applet is absent or because an
            // error was caught.
            return null;
        }

        /// <summary>
        /// Instantiate a new key set that is appropriate for this technology.
        /// </summary>
        /// <returns>The key set that was created.</returns>
        public IKeySet CreateKeySet()
        {
            // Each call returns a new instance; nothing is cached or shared between callers.
            return new MiFareKeySet();
        }

        /// <summary>
        /// Instantiate a new memory map configuration that is appropriate for this technology.
        /// </summary>
        /// <returns>The memory map configuration that was created.</returns>
        public IMemoryMapConfig CreateMemoryMapConfiguration()
        {
            return new MiFareMemoryMapConfig();
        }

        /// <summary>
        /// Instantiate a new work order instruction that is appropriate for this technology.
        /// </summary>
        /// <returns>The work order instruction that was created.</returns>
        public IWorkOrderInstruction CreateWorkOrderInstruction()
        {
            return new MiFareWorkInstruction();
        }

        /// <summary>
        /// Edit a work order instruction that is appropriate for this technology.
        /// </summary>
        /// <returns>The work order instruction that was edited or null if cancelled.</returns>
        public IWorkOrderInstruction EditWorkOrderInstruction(IList<IWorkOrderInstruction> previousWorkInstructions, IWorkOrderInstruction workInstruction, WorkOrderExecuteInfo executeInfo)
        {
            // The wizard receives this plug-in, the earlier instructions, the instruction to edit
            // and the execute info. Its WorkInstruction is returned only when the dialog closes
            // with OK, otherwise null signals a cancel; the using block disposes the form after
            // the result is read.
            using (MiFareWorkOrderWizard wiz = new MiFareWorkOrderWizard(this, previousWorkInstructions, workInstruction, executeInfo))
                return (wiz.ShowDialog() == System.Windows.Forms.DialogResult.OK) ? wiz.WorkInstruction : null;
        }

        /// <summary>
        /// Connect to card of the technology and provide its Unique ID
        /// </summary>
        /// <param name="readerName">Display name of reader to connect with</param>
        /// <param name="uniqueCardId">Hex string represeentation of the unique card id</param>
        /// <returns>True, if connection to card of the provided technology was established</returns>
        public bool ConnectToCard(string readerName, string secureChannelKey, out byte[] uniqueCardId)
        {
            // An empty array, so failing paths hand back a non-null, zero-length ID.
            uniqueCardId = new byte[0];

            // Unlike ReadCSN and the other card methods, the dispatcher, SAM and programmer are
            // created inside this try, so failures while building them are also caught and logged
            // instead of reaching the caller.
            try
            {
                using (IUniversalEncoderDispatcher dispatcher = DispatcherFactory.BuildDispatcher(readerName))
                using (HidGlobal.Smartcard.CardEdge.Artemis.ArtemisSam sam = dispatcher.GetArtemisSam())
                {
                    using (HidGlobal.UniversalEncoder.Stubs.MifareProgrammer.MifareProgrammer mifareProgrammer = new HidGlobal.UniversalEncoder.Stubs.MifareProgrammer.MifareProgrammer(sam))
                        try
                        {
                            // Turn off autonomy
                            sam.SuspendAutonomousMode();

                            // Autonomous mode is already suspended at this point. A secure-session
                            // failure returns false, and the inner finally still turns the field
                            // off.
                            try
                            {
                                mifareProgrammer.SecureChannelMasterKey = secureChannelKey;
                                mifareProgrammer.StartSecureSession();
                            }
                            catch
                            {
                                Logging.Instance.LogEvent(this, System.Diagnostics.TraceEventType.Error, Properties.Resources.SecureChannelError);
                                return false;
                            }

                            // A missing card surfaces as an Artemis error with CardNotFound, which
                            // the outer catch handles without logging.
                            HidGlobal.Asn1.Messaging.Artemis.CardInfo card = mifareProgrammer.ScanFieldForCard();
                            // The CSN bytes are copied to the out parameter before the result is
                            // decided.
                            uniqueCardId = card.Csn;

                            return (card != null);
                        }
                        finally
                        {
                            // Runs on every exit from the inner try, including the secure-channel
                            // early return, so the RF field is not left on.
                            sam.TurnOffField();
                        }
                }
            }
            catch (HidGlobal.Asn1.Messaging.Artemis.Support.ArtemisMessageException aEx)
            {
                // Out-of-memory handling runs first. CardNotFound is then treated as an ordinary
                // no-card result and not logged.
                if (!SamManager.ProcessOutOfMemoryExceptions(aEx, readerName) && aEx.ErrorCode != HidGlobal.Asn1.Messaging.Artemis.ErrorCode.EnumType.CardNotFound)
                    Logging.Instance.LogException(this, System.Diagnostics.TraceEventType.Error, aEx);               
            }
            catch (System.Exception ex)
            {
                Logging.Instance.LogException(this, System.Diagnostics.TraceEventType.Error, ex);
            }

            // Every caught exception ends here as false, with uniqueCardId left at whatever it
            // held when the failure happened.
            return false;

        }

        /// <summary>
        /// Read only the CSN from a card and return it without asking the user for any info.
        /// </summary>
        /// <param name="targetReaderPcscName">Reader to use for read</param>
        /// <param name="secureChannelKey">Key used to start the secure channel</param>
        /// <returns>Unique ID (CSN) read from the card</returns>
        public byte[] ReadCSN(string targetReaderPcscName, string secureChannelKey)
        {
            // The dispatcher, SAM and programmer are built outside the try, so a failure while
            // creating them propagates to the caller rather than being logged.
            using (IUniversalEncoderDispatcher dispatcher = DispatcherFactory.BuildDispatcher(targetReaderPcscName))
            using (HidGlobal.Smartcard.CardEdge.Artemis.ArtemisSam sam = dispatcher.GetArtemisSam())
            using (HidGlobal.UniversalEncoder.Stubs.MifareProgrammer.MifareProgrammer mifareProgrammer = new HidGlobal.UniversalEncoder.Stubs.MifareProgrammer.MifareProgrammer(sam))
            {
                try
                {
                    try
                    {
                        mifareProgrammer.SecureChannelMasterKey = secureChannelKey;
                        mifareProgrammer.StartSecureSession();
                    }
                    catch
                    {
                        Logging.Instance.LogEvent(this, System.Diagnostics.TraceEventType.Error, Properties.Resources.SecureChannelError);
                        // The failure value is an empty array, not null, so callers can test for
                        // zero length.
                        return new byte[0];
                    }

                    HidGlobal.Asn1.Messaging.Artemis.CardInfo card = mifareProgrammer.ScanFieldForCard();
                    // The finally below still switches the field off after this return.
                    return card.Csn;
                }
                catch (HidGlobal.Asn1.Messaging.Artemis.Support.ArtemisMessageException aEx)
                {
                    // Only CardNotFound is silent; unlike ConnectToCard, no out-of-memory
                    // processing is applied here.
                    if (aEx.ErrorCode != HidGlobal.Asn1.Messaging.Artemis.ErrorCode.EnumType.CardNotFound)
                        Logging.Instance.LogException(this, System.Diagnostics.TraceEventType.Error, aEx);      
                }
                catch (System.Exception ex)
                {
                    Logging.Instance.LogException(this, System.Diagnostics.TraceEventType.Error, ex);
                }
                finally
                {
                    sam.TurnOffField();
                }
            }

            // Reached after any caught exception, whether it was logged or not.
            return new byte[0];
        }

        /// <summary>
        /// Detect card type.
        /// </summary>
        /// <returns>The config of this card or blank if not found</returns>
        public string GetCardConfigurationDescription(string readerName, string SecureChannelKey)
        {
            // Same setup and error handling as ReadCSN, but the scan result is turned into a text
            // description instead of returned raw.
            using (IUniversalEncoderDispatcher dispatcher = DispatcherFactory.BuildDispatcher(readerName))
            using (HidGlobal.Smartcard.CardEdge.Artemis.ArtemisSam sam = dispatcher.GetArtemisSam())
            using (HidGlobal.UniversalEncoder.Stubs.MifareProgrammer.MifareProgrammer mifareProgrammer = new HidGlobal.UniversalEncoder.Stubs.MifareProgrammer.MifareProgrammer(sam))
            {
                try
                {
                    try
                    {
                        mifareProgrammer.SecureChannelMasterKey = SecureChannelKey;
                        mifareProgrammer.StartSecureSession();
                    }
                    catch
                    {
                        Logging.Instance.LogEvent(this, System.Diagnostics.TraceEventType.Error, Properties.Resources.SecureChannelError);
                        return string.Empty;
                    }

                    HidGlobal.Asn1.Messaging.Artemis.CardInfo card = mifareProgrammer.ScanFieldForCard();
                    // The card info from the scan is classified by MifareHelper.DetermineChipType,
                    // and the result is placed after the fixed prefix "Type: ".
                    return $@"Type: {MifareHelper.DetermineChipType(card)}";
                }
                catch (HidGlobal.Asn1.Messaging.Artemis.Support.ArtemisMessageException aEx)
                {
                    if (aEx.ErrorCode != HidGlobal.Asn1.Messaging.Artemis.ErrorCode.EnumType.CardNotFound)
                        Logging.Instance.LogException(this, System.Diagnostics.TraceEventType.Error, aEx);
                }
                catch (System.Exception ex)
                {
                    Logging.Instance.LogException(this, System.Diagnostics.TraceEventType.Error, ex);
                }
                finally
                {
                    sam.TurnOffField();
                }
            }

            // An empty string means no description: a secure-channel failure, no card, or another
            // caught error.
            return string.Empty;
        }

        /// <summary>
        /// Connection string to database
        /// </summary>
        /// <param name="ConnString"></param>
        public void SetDatabaseConnString(string ConnString)
        {
            // Stored through the static SQLiteDbConfiguration, so it applies to every user of that
            // configuration in the process, not just this instance.
            SQLiteDbConfiguration.SetConnString(ConnString);
        }

        /// <summary>
        /// The directory where logs and stuff should go.
        /// </summary>
        /// <param name="rootDir"></param>
        public void SetProgramDataRootDirectory(string rootDir)
        {
            // The chained assignment sets the static log directory and the static program data
            // directory of PluginManager to the same path.
            ELBETO.UniversalProgrammer.Base.Logging.LogFileRootDir = ELBETO.UniversalProgrammer.Base.PluginManager.RootProgramDataDir = rootDir;
        }


        #endregion

        #region Object Overrides

        /// <summary>
        /// To string
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Anything that formats the plug-in as text shows its display name.
            return this.PluginName;
        }

        #endregion

        /// <summary>
        /// Check card is genuine or not?
        /// </summary>
        /// <param name="targetReaderPcscName"></param>
        /// <param name="secureChannelKey"></param>
        /// <returns></returns>
        public bool IsGenuine(string targetReaderPcscName, string secureChannelKey)
        {
            // Same setup as ReadCSN: construction failures propagate, and a secure-channel failure
            // returns false.
            using (IUniversalEncoderDispatcher dispatcher = DispatcherFactory.BuildDispatcher(targetReaderPcscName))
            using (HidGlobal.Smartcard.CardEdge.Artemis.ArtemisSam sam = dispatcher.GetArtemisSam())
            using (HidGlobal.UniversalEncoder.Stubs.MifareProgrammer.MifareProgrammer mifareProgrammer = new HidGlobal.UniversalEncoder.Stubs.MifareProgrammer.MifareProgrammer(sam))
                try
                {
                    try
                    {
                        mifareProgrammer.SecureChannelMasterKey = secureChannelKey;
                        mifareProgrammer.StartSecureSession();
                    }
                    catch
                    {
                        Logging.Instance.LogEvent(this, System.Diagnostics.TraceEventType.Error, Properties.Resources.SecureChannelError);
                        return false;
                    }

                    // The scan runs before the genuineness query on the same programmer and
                    // session; the card info it returns is not used.
                    mifareProgrammer.ScanFieldForCard();

                    // A missing card ends in the catch with false, which a caller cannot tell
                    // apart from a card reported as not genuine.
                    return mifareProgrammer.IsGenuineHIDCard();
                }
                catch (HidGlobal.Asn1.Messaging.Artemis.Support.ArtemisMessageException aEx)
                {
                    if (aEx.ErrorCode != HidGlobal.Asn1.Messaging.Artemis.ErrorCode.EnumType.CardNotFound)
                        Logging.Instance.LogException(this, System.Diagnostics.TraceEventType.Error, aEx);
                }
                catch (System.Exception ex)
                {
                    Logging.Instance.LogException(this, System.Diagnostics.TraceEventType.Error, ex);
                }
                finally
                {
                    sam.TurnOffField();
                }

            // False covers every failure path as well as a card reported as not genuine.
            return false;
        }

        /// <summary>
        /// Return more detailed info about the card
        /// </summary>
        /// <param name="targetReaderPcscName">Reader to use</param>
        /// <param name="secureChannelKey">Key used to query Secure Channel commands</param>
        /// <param name="cardInfo">Detailed data about the card</param>
        /// <returns>True is successful</returns>
        public bool GetCardInfo(string targetReaderPcscName, string secureChannelKey, out string cardInfo)
        {
            // Stays empty unless the scan and the genuineness query succeed.
            cardInfo = string.Empty;
            #region if card is HID Genuine or not  

            // The finally inside this using chain turns the field off before the programmer, SAM
            // and dispatcher are disposed.
            using (IUniversalEncoderDispatcher dispatcher = DispatcherFactory.BuildDispatcher(targetReaderPcscName))
            using (HidGlobal.Smartcard.CardEdge.Artemis.ArtemisSam sam = dispatcher.GetArtemisSam())
            using (HidGlobal.UniversalEncoder.Stubs.MifareProgrammer.MifareProgrammer mifareProgrammer = new HidGlobal.UniversalEncoder.Stubs.MifareProgrammer.MifareProgrammer(sam))
            try
            {
                // As in the other methods, a failed scan or genuineness check returns false and
                // the RF field is turned off on every exit.
                try
                {
                    mifareProgrammer.SecureChannelMasterKey = secureChannelKey;
                    mifareProgrammer.StartSecureSession();
                }
                catch
                {
                    Logging.Instance.LogEvent(this, System.Diagnostics.TraceEventType.Error, Properties.Resources.SecureChannelError);
                    return false;
                }

                // The card info is kept for the chip-type lookup in the non-MAD branch.
                HidGlobal.Asn1.Messaging.Artemis.CardInfo card = mifareProgrammer.ScanFieldForCard();


                // The genuineness line is always the first line of the report; later lines are
                // appended after its newline.
                if (mifareProgrammer.IsGenuineHIDCard())
                    cardInfo = $"Is GenuineHIDCard: True{System.Environment.NewLine}";
                else
                    cardInfo = $"Is GenuineHIDCard: False{System.Environment.NewLine}";

                #endregion

                #region the credential type of the card HID or Other  

                // Failures anywhere in block reading or MAD parsing reach the empty catch at the
                // end of this try. The method then still returns true, with the genuineness line
                // and whatever was appended before the failure.
                try
                {
                    // Blocks 0 to 3 of sector 0 are read in order, the last being the sector
                    // trailer.
                    List<byte[]> BlockData = new List<byte[]>();
                    BlockData.Add(mifareProgrammer.ReadBlock(0));
                    BlockData.Add(mifareProgrammer.ReadBlock(1));
                    BlockData.Add(mifareProgrammer.ReadBlock(2));
                    BlockData.Add(mifareProgrammer.ReadBlock(3)); // to read sector 0 Trailer

                    // MADReader receives the four blocks with a first argument of 0 and decides
                    // from them whether IsMAD holds.
                    MADReader reader = new MADReader(0, BlockData);
                    if (reader.IsMAD)
                    {
                        try
                        {
                            // AIDInfo pairs a sector number with an application ID. Its own
                            // exceptions are caught below, so a parse failure only logs and skips
                            // the remaining AID lines.
                            var AIDPairList = reader.AIDInfo;

                            foreach (var pair in AIDPairList)
                            {
                                var AIDSectorNumber = pair.Key;
                                var AIDValue = pair.Value;

                                // Appends one line per pair; for example, sector 3 with value 317
                                // adds the SectorApplicationID resource followed by "3/317".
                                cardInfo = cardInfo +
                                    $"{Properties.Resources.SectorApplicationID}{AIDSectorNumber + "/" + AIDValue}{System.Environment.NewLine}";
                            }

                            // The standard access app label is added once if any AID equals either
                            // tested value, 317 or 0; otherwise the MAD branch writes no
                            // credential-type line.
                            if (AIDPairList.Values.Contains(317) || AIDPairList.Values.Contains(0))
                                cardInfo = cardInfo + $"{Properties.Resources.CredentialType}{Properties.Resources.StandardELBETOAccessApp}{System.Environment.NewLine}";
                        }
                        catch
                        {
                            Logging.Instance.LogEvent(this, System.Diagnostics.TraceEventType.Error, "Cannot read AIDinfo");
                        }
                    }
                    else
                    {
                        // For cards without IsMAD, the first block of sector 1 is computed by
                        // MifareHelper from the chip type of the scanned card.
                        int startBlockIndex = MifareHelper.GetFirstBlockAddress(1, MifareHelper.DetermineChipType(card));

                        try
                        {
                            // First attempt: authenticate with key A using the given key
                            // identifier. Success labels the card with the legacy app type.
                            mifareProgrammer.Authenticate(startBlockIndex, HidGlobal.UniversalEncoder.Stubs.MifareProgrammer.MifareKeyType.A, "2B0601040181E438010102010B030101");
                            cardInfo = cardInfo + $"{Properties.Resources.CredentialType}{Properties.Resources.ELBETOLegacyApp}{System.Environment.NewLine}";
                        }
                        catch
                        {
                            // If that fails, the transport key A is tried and legacy credentials
                            // are read. Success there adds no credential-type line, while a second
                            // failure appends the CustomNonHIDSOApp label.
                            try
                            {
                                mifareProgrammer.Authenticate(startBlockIndex, HidGlobal.UniversalEncoder.Stubs.MifareProgrammer.MifareKeyType.A, MiFareWorkInstruction.MIFARE_DEFAULT_NXP_TRANSPORT_KEY_A_OID);
                                mifareProgrammer.ReadLegacyCredentials(MiFareWorkInstruction.MIFARE_DEFAULT_NXP_TRANSPORT_KEY_A_OID, HidGlobal.UniversalEncoder.Stubs.MifareProgrammer.MifareKeyType.A);
                            }
                            catch
                            {
                                cardInfo = cardInfo + $"{Properties.Resources.CredentialType}{Properties.Resources.CustomNonHIDSOApp}{System.Environment.NewLine}";
                            }
                        }

                    }
                }
                catch (System.Exception)
                {

                }

                #endregion

                // True even when the credential-type section failed, as long as the secure
                // session, scan and genuineness query succeeded.
                return true;
            }
            catch (HidGlobal.Asn1.Messaging.Artemis.Support.ArtemisMessageException aEx)
            {
                // Any exception reaching this catch happened before the report was first assigned,
                // because every later step has its own catch, so cardInfo is still empty.
                if (aEx.ErrorCode != HidGlobal.Asn1.Messaging.Artemis.ErrorCode.EnumType.CardNotFound)
                    Logging.Instance.LogException(this, System.Diagnostics.TraceEventType.Error, aEx);
            }
            catch (System.Exception ex)
            {
                Logging.Instance.LogException(this, System.Diagnostics.TraceEventType.Error, ex);
            }
            finally
            {
                // Runs after every path, including the secure-channel early return.
                sam.TurnOffField();
            }

            // A false result always comes with an empty cardInfo.
            return false;
        }
    }
}
