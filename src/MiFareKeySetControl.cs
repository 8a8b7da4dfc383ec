/*
 * Lets a user choose the MIFARE keys for a work instruction and returns those choices as a
 * MiFareKeySet. A caller assigns KeyRef and a template through KeySet, which is stored in
 * _keySetTemp. The Load handler then fills every picker from KeyRef and the built-in default keys,
 * runs SetDataTypeControls, and selects the entries that match the template. The DataType,
 * InstructionType and ElbetoAccessCredentialType setters and the control events rerun
 * SetDataTypeControls, SetAuthKeysEnabled and SetChangeKeysEnabled, which decide what is shown and
 * enabled. The KeySet getter reads the current selections into a new MiFareKeySet and never
 * returns the stored template.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;
using System.Xml.Serialization;

using DevExpress.XtraEditors;

using ELBETO.UniversalProgrammer.Base;
using ELBETO.UniversalProgrammer.MiFareUniversalPlugin.Properties;

namespace ELBETO.UniversalProgrammer.MiFareUniversalPlugin
{
    public partial class MiFareKeySetControl : UserControl, IKeySetControl
    {
        #region "Fields"

        /// <summary>
        /// Last template assigned through KeySet. SetDataTypeControls and Load read it to restore
        /// selections. Load reads its members without a null check, so KeySet must be assigned
        /// before the control loads.
        /// </summary>
        private MiFareKeySet _keySetTemp;

        /// <summary>
        /// Filled in Load from KeyRef.GetAllCustomerKeysOfLength(6). ddlEncryptionKey holds only
        /// labels, so the KeySet getter uses this list to turn the chosen label back into a Key.
        /// </summary>
        private IList<Key> _customKeys;

        private string _readerName;

        /// <summary>
        /// Load adds each default key as the first item of its combo boxes, before any custom key.
        /// This puts the default at index 0 of every key picker, and SetKeyComboBox falls back to
        /// index 0. The same instance is shared by a picker and its matching change picker.
        /// </summary>
        private Key DefaultSoEncryptionKey = new Key()
        {
            KeyLabel = "Default SO Encryption Key",
            OID = MiFareWorkInstruction.SO_ENCRYPTION_KEY_OID
        };

        private Key DefaultTransportKeyA = new Key()
        {
            KeyLabel = Resources.DefaultKeyA,
            OID = MiFareWorkInstruction.MIFARE_DEFAULT_NXP_TRANSPORT_KEY_A_OID
        };

        private Key DefaultTransportKeyB = new Key()
        {
            KeyLabel = Resources.DefaultKeyB,
            OID = MiFareWorkInstruction.MIFARE_DEFAULT_NXP_TRANSPORT_KEY_B_OID
        };

        private Key DefaultMadWriteKeyB = new Key()
        {
            KeyLabel = Resources.DefaultMadWriteKeyB,
            OID = MiFareWorkInstruction.MIFARE_MAD_HID_KEY_B_OID
        };

        #endregion

        #region "Constructors"

        public MiFareKeySetControl()
        {
            InitializeComponent();

            // The order sets the indexes the rest of the class relies on. Index 0 is the None
            // entry and index 1 is the 3DES entry. Selecting index 1 turns encryption on, and any
            // index above 0 enables the key picker.
            ddlEncryptionType.Properties.Items.Add(Resources.EncryptionNone);
            ddlEncryptionType.Properties.Items.Add(Resources.Encryption3Des);
        }

        #endregion

        #region "IKeySetControl Implementation"

        public Control Control
        {
            get { return this; }
        }

        public Boolean SkipKeySetForLegacyElbetoAccessApp
        {
            get{return false;}
        }

        /// <summary>
        /// Must be set before Load runs, because Load reads the configured key sets and the custom
        /// keys from it.
        /// </summary>
        public EncoderKeyReference KeyRef { get; set; }

        public IKeySet KeySet
        {
            get
            {
                // Each call builds a fresh set from the current control state, so later edits in
                // the UI show up in the next read.
                MiFareKeySet keys = new MiFareKeySet();

                keys.ElbetoAccessKeyType = _dataType == DataType.Custom ? ElbetoAccessAppKeyType.Custom : ElbetoAccessAppKeyType.Standard;
                // An empty string is used when nothing is selected.
                keys.HidAccessKeySetConfig = this.ddlKeySet.SelectedItem != null ? ddlKeySet.SelectedItem as String : string.Empty;
                keys.HidAccessKeyRollConfig = this.ddlRollKeySet.SelectedItem != null ? ddlRollKeySet.SelectedItem as String : string.Empty;
                keys.OverwriteExistingKeys = overwriteKeysCheckEdit.Checked;

                // Each key is copied only when its picker has items. Otherwise the property keeps
                // whatever MiFareKeySet sets by default. A picker that has items but no selection
                // yields null.
                if (this.authKeyAComboBox.Properties.Items.Count > 0)
                    keys.AuthKeyA = this.authKeyAComboBox.SelectedItem as Key;
                if (this.authKeyBComboBox.Properties.Items.Count > 0)
                    keys.AuthKeyB = this.authKeyBComboBox.SelectedItem as Key;
                
                if (this.changeKeyAComboBox.Properties.Items.Count > 0)
                    keys.ChangeKeyA = this.changeKeyAComboBox.SelectedItem as Key;
                if (this.changeKeyBComboBox.Properties.Items.Count > 0)
                    keys.ChangeKeyB = this.changeKeyBComboBox.SelectedItem as Key;

                if (this.soEncryptKeyComboBox.Properties.Items.Count > 0)
                    keys.SOEncryptionKey = this.soEncryptKeyComboBox.SelectedItem as Key;
                if (this.changeSoEncryptKeyComboBox.Properties.Items.Count > 0)
                    keys.ChangeSOEncryptionKey = this.changeSoEncryptKeyComboBox.SelectedItem as Key;

                if (this.madKeyBComboBox.Properties.Items.Count > 0)
                    keys.MadWriteKeyB = this.madKeyBComboBox.SelectedItem as Key;
                if (this.changeMadKeyBComboBox.Properties.Items.Count > 0)
                    keys.ChangeMadWriteKeyB = this.changeMadKeyBComboBox.SelectedItem as Key;

                // The encryption key is filled only for Custom data with a type other than None,
                // and only when labels were loaded.
                if (_dataType == DataType.Custom)
                {
                    if (ddlEncryptionType.SelectedItem.ToString() != Resources.EncryptionNone)
                    {
                        if (ddlEncryptionKey.Properties.Items.Count > 0)
                        {
                            String EncKeyLabel = ddlEncryptionKey.SelectedItem.ToString();
                            // The loop does not break, so if two custom keys share a label, the
                            // later one in the list is used.
                            foreach (Key k in _customKeys)
                            {
                                if (k.KeyLabel == EncKeyLabel)
                                    keys.EncryptionKey = k;
                            }
                        }
                    }
                }

                return keys;
            }
            set
            {
                // Any value that is not a MiFareKeySet is ignored, and the previous template and
                // control state stay as they were.
                if (value is MiFareKeySet)
                {
                    _keySetTemp = value as MiFareKeySet;
                    SetDataTypeControls();
                }
            }
        }

        DataType _dataType = DataType.OrgStandard;
        public DataType DataType
        {
            get { return _dataType; }
            set
            {
                // Setting this reapplies the stored template to the key set and encryption
                // pickers, so current picker choices are replaced by the template's.
                _dataType = value;
                this.SetDataTypeControls();
                this.SetChangeKeysEnabled();
            }
        }

        WorkInstructionType _workInstructionType = WorkInstructionType.Write;
        public WorkInstructionType InstructionType
        {
            get { return _workInstructionType; }
            set
            {
                _workInstructionType = value;
                // The roll key set picker is shown only for Erase.
                this.ddlRollKeySet.Visible = rollKeySetLabel.Visible = _workInstructionType == WorkInstructionType.Erase;
                overwriteKeysCheckEdit.Visible = _workInstructionType == WorkInstructionType.Write;
                // SetDataTypeControls recomputes overwriteKeysCheckEdit.Visible and also requires
                // DataType.Custom, so its value is the one that stands.
                this.SetDataTypeControls();
                this.SetChangeKeysEnabled();
            }
        }

        CredentialType _elbetoAccessCredentialType = CredentialType.ElbetoAccess;
        public CredentialType ElbetoAccessCredentialType
        {
            get { return _elbetoAccessCredentialType; }
            set
            {
                // Desfire disables both key set pickers in OrgStandard mode and keeps the MAD key
                // B panels available whatever key set is chosen.
                _elbetoAccessCredentialType = value;
                this.SetDataTypeControls();
            }
        }

        public string ReaderName
        {
            get { return _readerName; }
            set { _readerName = value; }
        }

        public bool ValidateKeys()
        {
            // Always reports success. No selection is checked here.
            return true;
        }

        private void SetDataTypeControls()
        {
            //overwrite keys(default keys) 
            this.overwriteKeysCheckEdit.Visible = (_dataType == DataType.Custom && _workInstructionType == WorkInstructionType.Write);
            // Also enabled for Erase, but SetDataTypeControls shows it only for Write on Custom
            // data.
            this.overwriteKeysCheckEdit.Enabled = (_workInstructionType == WorkInstructionType.Write && _dataType == DataType.Custom)
                || _workInstructionType == WorkInstructionType.Erase;
            // The SO encryption pickers are enabled for Write only on OrgStandard data, and for
            // Erase on any data type.
            this.soEncryptKeyComboBox.Enabled = (_workInstructionType==WorkInstructionType.Write && _dataType == DataType.OrgStandard)
                || _workInstructionType==WorkInstructionType.Erase;
            // The MAD key B pickers are enabled for Write or Erase and disabled for any other
            // instruction type.
            this.madKeyBComboBox.Enabled = _workInstructionType == WorkInstructionType.Write || _workInstructionType == WorkInstructionType.Erase;

            //change keys 
            this.changeSoEncryptKeyComboBox.Enabled = (_workInstructionType == WorkInstructionType.Write && _dataType == DataType.OrgStandard)
                || _workInstructionType == WorkInstructionType.Erase;
            this.changeMadKeyBComboBox.Enabled = _workInstructionType == WorkInstructionType.Write || _workInstructionType == WorkInstructionType.Erase;

            switch (_dataType)
            {
                case DataType.Custom:
                    this.ddlKeySet.Enabled = false;
                    this.encryptionGroupControl.Visible = false;
                    // Index 0 is the entry added in the designer; Load appends the configured sets
                    // after it. This fires ddlKeySet_SelectedIndexChanged, and SetAuthKeysEnabled
                    // enables the OrgStandard auth keys only at index 0.
                    this.ddlKeySet.SelectedIndex = 0;

                    // Changing Checked fires overwriteKeysCheckEdit_CheckedChanged, which reruns
                    // SetChangeKeysEnabled. Without a template the box is cleared.
                    overwriteKeysCheckEdit.Checked = _keySetTemp != null ? _keySetTemp.OverwriteExistingKeys : false;

                    // Before Load, ddlEncryptionKey is empty, so this takes the else branch and
                    // resets to None. Load restores the template's encryption key itself once the
                    // labels exist.
                    if (_keySetTemp != null &&
                        _keySetTemp.EncryptionKey.OID.Length > 0 &&
                        ddlEncryptionKey.Properties.Items.Count > 0)
                    {
                        // Guards against the 3DES entry being absent before index 1 is selected.
                        if (ddlEncryptionType.Properties.Items.Count > 1)
                        {
                            ddlEncryptionType.SelectedIndex = 1;
                            SetEncryptionKeyControlsEnabled(true);
                        }
                        // Selection is made by label, matching the string items added in Load.
                        ddlEncryptionKey.SelectedItem = _keySetTemp.EncryptionKey.KeyLabel;
                    }
                    else
                    {
                        ddlEncryptionType.SelectedIndex = 0;
                        SetEncryptionKeyControlsEnabled(false);
                    }
                break;
                case DataType.OrgStandard:
                default:
                    // In OrgStandard mode, both key set pickers are disabled for Desfire. The roll
                    // picker is enabled only for Erase.
                    this.ddlKeySet.Enabled = this.ElbetoAccessCredentialType != CredentialType.Desfire;
                    this.ddlRollKeySet.Enabled = (this.InstructionType == WorkInstructionType.Erase && this.ElbetoAccessCredentialType != CredentialType.Desfire);
                    // Selecting index 0 first means that if the template's name is missing from
                    // the list, the designer's entry stays selected.
                    this.ddlKeySet.SelectedIndex = 0;
                    this.encryptionGroupControl.Visible = false;
                    this.SetEncryptionKeyControlsEnabled(false);

                    if (this.ElbetoAccessCredentialType != CredentialType.Desfire &&
                        _keySetTemp != null )
                    {
                        // Items are strings, so Contains matches by exact string equality.
                        if ( ddlKeySet.Properties.Items.Contains(_keySetTemp.HidAccessKeySetConfig))
                        {
                            ddlKeySet.SelectedItem = _keySetTemp.HidAccessKeySetConfig;
                        }
                        if (this.InstructionType == WorkInstructionType.Erase)
                        {
                            if (ddlRollKeySet.Properties.Items.Contains(_keySetTemp.HidAccessKeyRollConfig))
                            {
                                ddlRollKeySet.SelectedItem = _keySetTemp.HidAccessKeyRollConfig;
                            }
                        }
                    }
                    else
                    {
                        // With no template, or for Desfire, the standard identifier is preferred
                        // when Load added it to the list.
                        if (ddlKeySet.Properties.Items.Contains(MiFareWorkInstruction.MIFARE_STANDARD_KEYSET_IDENTIFIER))
                            ddlKeySet.SelectedItem = MiFareWorkInstruction.MIFARE_STANDARD_KEYSET_IDENTIFIER;
                    }

                    if (this.InstructionType == WorkInstructionType.Erase)
                    {
                        if (this.ElbetoAccessCredentialType != CredentialType.Desfire &&
                            _keySetTemp != null)
                        {
                            if (ddlRollKeySet.Properties.Items.Contains(_keySetTemp.HidAccessKeyRollConfig))
                            {
                                ddlRollKeySet.SelectedItem = _keySetTemp.HidAccessKeyRollConfig;
                            }
                        }
                        else
                        {
                            if (ddlRollKeySet.Properties.Items.Contains(MiFareWorkInstruction.MIFARE_STANDARD_KEYSET_IDENTIFIER))
                                ddlRollKeySet.SelectedItem = MiFareWorkInstruction.MIFARE_STANDARD_KEYSET_IDENTIFIER;
                        }                      
                    }
                break;
            }

            // Run after the key set selection is final, because SetAuthKeysEnabled depends on
            // ddlKeySet.SelectedIndex.
            this.SetAuthKeysEnabled();
            this.SetChangeKeysEnabled();
        }

        #endregion

        #region "Control Events"

        private void SetEncryptionKeyControlsEnabled(bool enabled)
        {
            // The label and the picker are enabled or disabled together.
            lblEncryptionKey.Enabled = ddlEncryptionKey.Enabled = enabled;
        }

        private void SetKeyComboBox(ComboBoxEdit keyComboBox, Key key)
        {
            // Starts from the default key that Load placed at index 0. The loop then selects any
            // item whose OID equals key.OID. The loop does not break, so a later custom key with
            // the same OID as the default wins. Every item is cast to Key, so the box must hold
            // only Key objects. The key argument must not be null.
            keyComboBox.SelectedIndex = 0;
            if (keyComboBox.Properties.Items.Count > 0)
            {
                foreach (Key k in keyComboBox.Properties.Items)
                {
                    if (k.OID == key.OID)
                    {
                        keyComboBox.SelectedItem = k;
                    }
                }
            }
        }

        private void SetAuthKeysEnabled()
        {
            // Custom data jobs always allow the auth keys; OrgStandard jobs only when the first key
            // set entry is chosen.
            authKeyPanel.Enabled = _dataType == DataType.Custom ||
                (ddlKeySet.SelectedIndex == 0);
            // Enabled at key set index 0 for either data type, or always for Desfire. Example:
            // OrgStandard with key set index 2 disables the auth panel, and disables the MAD panel
            // unless the credential is Desfire.
            madKeyBPanel.Enabled = ddlKeySet.SelectedIndex == 0
                || ElbetoAccessCredentialType == CredentialType.Desfire;
        }

        /// <summary>Turns on/off the change keys group control based on work instruction type</summary>
        private void SetChangeKeysEnabled()
        {
            // Write needs Custom data with overwrite checked; Erase needs roll key set index 0.
            changeKeysPanel.Enabled = ((_workInstructionType == WorkInstructionType.Write
                                       && _dataType == DataType.Custom
                                       && overwriteKeysCheckEdit.Checked)
                                       || (_workInstructionType == WorkInstructionType.Erase && ddlRollKeySet.SelectedIndex == 0));
            
            // Same rule as changeKeysPanel, except that Erase with Desfire enables the panel
            // whatever roll key set is chosen. Example: Erase, Desfire and roll index 2 disables
            // changeKeysPanel but enables this panel.
            changeMadKeyBPanel.Enabled = ((_workInstructionType == WorkInstructionType.Write
                                       && _dataType == DataType.Custom
                                       && overwriteKeysCheckEdit.Checked)
                                       || (_workInstructionType == WorkInstructionType.Erase
                                           && (ddlRollKeySet.SelectedIndex == 0
                                           || ElbetoAccessCredentialType == CredentialType.Desfire)
                                           ));
            
        }

        private void MiFareKeySetControl_Load(object sender, EventArgs e)
        {
            try
            {
                // The same list feeds both key set pickers. It is appended after the designer's
                // single entry, so that entry stays at index 0.
                List<string> ELBETO_ACCESS_KEY_SETS = this.KeyRef.GetConfiguration("MIFARE_SO_AUTHENTICATION_KEY_B");
                //Sets
                this.ddlKeySet.Properties.Items.AddRange(ELBETO_ACCESS_KEY_SETS);
                this.ddlRollKeySet.Properties.Items.AddRange(ELBETO_ACCESS_KEY_SETS);
                //AuthKeys
                this.authKeyAComboBox.Properties.Items.Add(DefaultTransportKeyA);
                this.authKeyBComboBox.Properties.Items.Add(DefaultTransportKeyB);
                //ChangeKeys
                this.changeKeyAComboBox.Properties.Items.Add(DefaultTransportKeyA);
                this.changeKeyBComboBox.Properties.Items.Add(DefaultTransportKeyB);
                //SOEncryption
                this.soEncryptKeyComboBox.Properties.Items.Add(DefaultSoEncryptionKey);
                this.changeSoEncryptKeyComboBox.Properties.Items.Add(DefaultSoEncryptionKey);
                //MAD
                this.madKeyBComboBox.Properties.Items.Add(DefaultMadWriteKeyB);
                this.changeMadKeyBComboBox.Properties.Items.Add(DefaultMadWriteKeyB);
                //CustomKeys
                _customKeys = KeyRef.GetAllCustomerKeysOfLength(6);
                foreach (Key k in _customKeys)
                {
                    this.ddlEncryptionKey.Properties.Items.Add(k.KeyLabel);
                    //AuthKeys
                    this.authKeyAComboBox.Properties.Items.Add(k);
                    this.authKeyBComboBox.Properties.Items.Add(k);
                    //ChangeKeys
                    this.changeKeyAComboBox.Properties.Items.Add(k);
                    this.changeKeyBComboBox.Properties.Items.Add(k);
                    //SOEncryption
                    this.soEncryptKeyComboBox.Properties.Items.Add(k);
                    this.changeSoEncryptKeyComboBox.Properties.Items.Add(k);
                    //MAD
                    this.madKeyBComboBox.Properties.Items.Add(k);
                    this.changeMadKeyBComboBox.Properties.Items.Add(k);
                }

                // Runs again now that the lists are filled, so the template's key set names can be
                // found.
                SetDataTypeControls();
            }
            catch (Exception ex)
            {
               // Errors while filling the lists are logged and not rethrown. The selection code
               // below still runs on whatever items were added.
               ELBETO.UniversalProgrammer.Base.Logging.Instance.LogException(this, TraceEventType.Error, ex);
            }

            //Set key selected items
            SetKeyComboBox(this.authKeyAComboBox, _keySetTemp.AuthKeyA);
            SetKeyComboBox(this.authKeyBComboBox, _keySetTemp.AuthKeyB);
            SetKeyComboBox(this.changeKeyAComboBox, _keySetTemp.ChangeKeyA);
            SetKeyComboBox(this.changeKeyBComboBox, _keySetTemp.ChangeKeyB);
            SetKeyComboBox(this.soEncryptKeyComboBox, _keySetTemp.SOEncryptionKey);
            SetKeyComboBox(this.changeSoEncryptKeyComboBox, _keySetTemp.ChangeSOEncryptionKey);
            SetKeyComboBox(this.madKeyBComboBox, _keySetTemp.MadWriteKeyB);
            SetKeyComboBox(this.changeMadKeyBComboBox, _keySetTemp.ChangeMadWriteKeyB);
            // Encryption is restored only when the template key has both an OID and a label, and
            // that label is listed. Otherwise, when keys exist, None is selected along with the
            // first label.
            if(!string.IsNullOrEmpty(_keySetTemp.EncryptionKey.OID) &&
                !string.IsNullOrEmpty(_keySetTemp.EncryptionKey.KeyLabel) &&
                this.ddlEncryptionKey.Properties.Items.Contains(_keySetTemp.EncryptionKey.KeyLabel))
            {
                // Setting the type index fires ddlEncryptionType_SelectedIndexChanged when the
                // index changes, so the picker state is set before the label is selected.
                ddlEncryptionType.SelectedIndex = 1;
                ddlEncryptionKey.SelectedItem = _keySetTemp.EncryptionKey.KeyLabel;
                SetEncryptionKeyControlsEnabled(true);
            }
            else if (this.ddlEncryptionKey.Properties.Items.Count > 0)
            {
                ddlEncryptionType.SelectedIndex = 0;
                ddlEncryptionKey.SelectedIndex = 0;
            }
        }

        private void ddlEncryptionType_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Any index above 0, that is the 3DES entry, enables the key picker.
            SetEncryptionKeyControlsEnabled(ddlEncryptionType.SelectedIndex > 0);
        }

        private void ddlKeySet_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The key set choice decides whether the auth and MAD key panels are enabled.
            SetAuthKeysEnabled();
        }

        private void overwriteKeysCheckEdit_CheckedChanged(object sender, EventArgs e)
        {
            // In Custom Write mode, the overwrite checkbox controls the change key panels.
            SetChangeKeysEnabled();
        }

        private void ddlRollKeySet_SelectedIndexChanged(object sender, EventArgs e)
        {
            // In Erase mode, roll key set index 0 enables the change key panels.
            SetChangeKeysEnabled();
        }

        #endregion
    }
}
