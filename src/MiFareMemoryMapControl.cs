/*
 * Shows a MIFARE card's sectors and blocks as a multi-select tree and turns the selection plus
 * three access-condition combo boxes into a MiFareMemoryMapConfig, and back again. Picking a card
 * type rebuilds the tree from one of two fixed sector lists. Sector nodes are tagged with their
 * sector number and block nodes with a single-block MiFareMemoryMapLocation, and every lookup
 * tells the two apart by that tag type. The MemMapLocation getter writes the current combo
 * settings into each selected block's tag. Two EditValueChanging handlers, attached on Load,
 * reject block and trailer access pairs that BlockAndSectorAccessConflict flags.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using HidGlobal.UniversalEncoder.Stubs.MifareProgrammer;
using HidGlobal.Smartcard.CardEdge.Mifare;
using ELBETO.UniversalProgrammer.Base;

namespace ELBETO.UniversalProgrammer.MiFareUniversalPlugin
{
    public partial class MiFareMemoryMapControl : UserControl
    {
        /// <summary>
        /// Sector list for the 1k card type: fifteen entries for sectors 1 to 15, each built with
        /// block numbers 0 and 2; sector 0 is not listed, so it never appears in the tree.
        /// </summary>
        List<MiFareMemoryMapLocation> _memMap1k = new List<MiFareMemoryMapLocation>(new MiFareMemoryMapLocation[15] {
            new MiFareMemoryMapLocation(1, 0, 2),
            new MiFareMemoryMapLocation(2, 0, 2),
            new MiFareMemoryMapLocation(3, 0, 2),
            new MiFareMemoryMapLocation(4, 0, 2),
            new MiFareMemoryMapLocation(5, 0, 2),
            new MiFareMemoryMapLocation(6, 0, 2),
            new MiFareMemoryMapLocation(7, 0, 2),
            new MiFareMemoryMapLocation(8, 0, 2),
            new MiFareMemoryMapLocation(9, 0, 2),
            new MiFareMemoryMapLocation(10, 0, 2),
            new MiFareMemoryMapLocation(11, 0, 2),
            new MiFareMemoryMapLocation(12, 0, 2),
            new MiFareMemoryMapLocation(13, 0, 2),
            new MiFareMemoryMapLocation(14, 0, 2),
            new MiFareMemoryMapLocation(15, 0, 2)
        });

        /// <summary>
        /// Sector list for the 4k card type: sectors 1 to 31 are built with blocks 0 and 2, sectors
        /// 32 to 39 with blocks 0 and 14, so those last eight sectors each get fifteen block nodes.
        /// </summary>
        List<MiFareMemoryMapLocation> _memMap4k = new List<MiFareMemoryMapLocation>(new MiFareMemoryMapLocation[39] {
            new MiFareMemoryMapLocation(1, 0, 2),
            new MiFareMemoryMapLocation(2, 0, 2),
            new MiFareMemoryMapLocation(3, 0, 2),
            new MiFareMemoryMapLocation(4, 0, 2),
            new MiFareMemoryMapLocation(5, 0, 2),
            new MiFareMemoryMapLocation(6, 0, 2),
            new MiFareMemoryMapLocation(7, 0, 2),
            new MiFareMemoryMapLocation(8, 0, 2),
            new MiFareMemoryMapLocation(9, 0, 2),
            new MiFareMemoryMapLocation(10, 0, 2),
            new MiFareMemoryMapLocation(11, 0, 2),
            new MiFareMemoryMapLocation(12, 0, 2),
            new MiFareMemoryMapLocation(13, 0, 2),
            new MiFareMemoryMapLocation(14, 0, 2),
            new MiFareMemoryMapLocation(15, 0, 2),
            new MiFareMemoryMapLocation(16, 0, 2),
            new MiFareMemoryMapLocation(17, 0, 2),
            new MiFareMemoryMapLocation(18, 0, 2),
            new MiFareMemoryMapLocation(19, 0, 2),
            new MiFareMemoryMapLocation(20, 0, 2),
            new MiFareMemoryMapLocation(21, 0, 2),
            new MiFareMemoryMapLocation(22, 0, 2),
            new MiFareMemoryMapLocation(23, 0, 2),
            new MiFareMemoryMapLocation(24, 0, 2),
            new MiFareMemoryMapLocation(25, 0, 2),
            new MiFareMemoryMapLocation(26, 0, 2),
            new MiFareMemoryMapLocation(27, 0, 2),
            new MiFareMemoryMapLocation(28, 0, 2),
            new MiFareMemoryMapLocation(29, 0, 2),
            new MiFareMemoryMapLocation(30, 0, 2),
            new MiFareMemoryMapLocation(31, 0, 2),
            new MiFareMemoryMapLocation(32, 0, 14),
            new MiFareMemoryMapLocation(33, 0, 14),
            new MiFareMemoryMapLocation(34, 0, 14),
            new MiFareMemoryMapLocation(35, 0, 14),
            new MiFareMemoryMapLocation(36, 0, 14),
            new MiFareMemoryMapLocation(37, 0, 14),
            new MiFareMemoryMapLocation(38, 0, 14),
            new MiFareMemoryMapLocation(39, 0, 14)
        });

        private CredentialType _credentialType = CredentialType.iClass;
        private DataType _dataType = DataType.OrgStandard;
        private WorkInstructionType _instructionType = WorkInstructionType.Write;
        /// <summary>
        /// Indexed by cardConfigComboBox.SelectedIndex, so the order of the Add calls in the
        /// constructor must match the order of the combo's items: 1k at 0, 4k at 1.
        /// </summary>
        private List<List<MiFareMemoryMapLocation>> memMapTable = new List<List<MiFareMemoryMapLocation>>(5);

        public MiFareMemoryMapControl()
        {
            InitializeComponent();

            // These lists must be added before SelectedIndex is set below, because that assignment
            // raises SelectedIndexChanged, which reads memMapTable to build the tree.
            memMapTable.Add(_memMap1k);
            memMapTable.Add(_memMap4k);

            memMapTreeList.Selection.Clear();
            cardConfigComboBox.SelectedIndex = 0;

            // Set before Load attaches the EditValueChanging handlers, so this starting value is
            // not checked for conflicts.
            this.SectorTrailerAccessComboBox.SelectedIndex = GetSectorTrailerIndex(TrailerBlockAccessCondition.AKey_Read_Write_BKey_Read_Only);
        }

        public Control Control
        {
            get
            {
                return this;
            }
        }

        /// <summary>
        /// Callers can read this to skip memory mapping for the access app; the getter has no other
        /// condition.
        /// </summary>
        public bool SkipMemMapForHidAccessApp
        {
            get { return true; } //We always skip user memory mapping for the access app
        }

        public CredentialType CredentialType
        {
            get { return _credentialType; }
            set { _credentialType = value; }
        }

        public DataType DataType
        {
            get { return _dataType; }
            set
            {
                // Any non-Custom type disables the whole control and resets the selection to the
                // default access-app location, so a later MemMapConfig read returns that location.
                _dataType = value;

                if (_dataType == DataType.Custom)
                {
                    this.Enabled = true;
                    toolTipController1.SetToolTip(memMapTreeList, string.Empty);
                }
                else
                {
                    this.Enabled = false;
                    toolTipController1.SetToolTip(memMapTreeList, Properties.Resources.MemMapCustomDataOnly);
                    this.MemMapLocation = new MiFareMemoryMapLocation[1] { MiFareMemoryMapConfig.DefaultHidAccessAppLocation };
                }
            }
        }

        public WorkInstructionType InstructionType
        {
            get { return _instructionType; }
            set
            {
                _instructionType = value;

                // The trailer checkbox is only usable for Write instructions.
                modSectorTrailerCheckEdit.Enabled = (_instructionType == WorkInstructionType.Write);
                // Same rule as modSectorTrailerCheckEdit_CheckedChanged: the access group needs
                // the box ticked and a Write instruction.
                changeAccessConditionsGroup.Enabled = (modSectorTrailerCheckEdit.Checked && _instructionType == WorkInstructionType.Write);
            }
        }

        internal IMemoryMapConfig MemMapConfig
        {
            // Builds a new config object on each read; nothing is cached.
            get
            {
                var config = new MiFareMemoryMapConfig();
                config.CardType = this.CardType;
                config.SelectedMemoryLocations = this.MemMapLocation;
                config.ModifySectorTrailerAccessConditions = this.modSectorTrailerCheckEdit.Checked;
                config.UpdateMad = this.updateMadCheckBox.Checked;
                // The text is parsed as hex, so "3F01" gives 0x3F01, which is 16129; an empty box
                // gives 0.
                config.MadApplicationID = (string.IsNullOrEmpty(this.madAppIDTextBox.Text) == false) ? uint.Parse(this.madAppIDTextBox.Text, System.Globalization.NumberStyles.AllowHexSpecifier) : 0;
                return config;
            }

            set
            {
                // Values of any other IMemoryMapConfig type are ignored and leave the control
                // unchanged.
                if(value != null && value is MiFareMemoryMapConfig)
                {
                    var config = value as MiFareMemoryMapConfig;
                    // Card type is applied before the locations because a changed index rebuilds
                    // the tree, which would drop any selection made first.
                    this.CardType = config.CardType;
                    this.MemMapLocation = config.SelectedMemoryLocations;
                    this.modSectorTrailerCheckEdit.Checked = config.ModifySectorTrailerAccessConditions;
                    this.updateMadCheckBox.Checked = config.UpdateMad;
                    // Written back as at least four uppercase hex digits, so 16129 shows as "3F01"
                    // and 10 as "000A".
                    this.madAppIDTextBox.Text = config.MadApplicationID.ToString("X4");
                }
            }
        }

        /// <summary>
        /// Maps combo index 0, 1 and 2 to 1k, 4k and Mini; any other index, including -1, reads as
        /// 1k, and unknown types are set as index 0.
        /// </summary>
        MiFareCardType CardType
        {
            get
            {
                switch(cardConfigComboBox.SelectedIndex)
                {
                    case 0: return MiFareCardType.MiFare1k;
                    case 1: return MiFareCardType.MiFare4k;
                    case 2: return MiFareCardType.MiFareMini;
                    default: return MiFareCardType.MiFare1k;
                }
            }

            set
            {
                switch (value)
                {
                    case MiFareCardType.MiFare1k: cardConfigComboBox.SelectedIndex = 0; break;
                    case MiFareCardType.MiFare4k: cardConfigComboBox.SelectedIndex = 1; break;
                    case MiFareCardType.MiFareMini: cardConfigComboBox.SelectedIndex = 2; break;
                    default: cardConfigComboBox.SelectedIndex = 0; break;
                }
            }
        }

        internal MiFareMemoryMapLocation[] MemMapLocation
        {
            get
            {
                // Only block nodes count: sector nodes and the root have other tags and are
                // skipped, so a selected sector adds nothing by itself.
                List<MiFareMemoryMapLocation> MiFareMemMapList = new List<MiFareMemoryMapLocation>(memMapTreeList.Selection.Count);
                foreach (TreeListNode node in memMapTreeList.Selection)
                {
                    if (node.Tag != null && node.Tag is MiFareMemoryMapLocation)
                    {
                        var MiFareMemMap = node.Tag as MiFareMemoryMapLocation;
                        // The tag objects in the tree are changed in place, so every returned
                        // location gets the same key type and access conditions from the combos as
                        // they stand at this moment.
                        MiFareMemMap.AuthKeySectorTrailer = GetAuthKeyTypeFromIndex(authKeySectorTrailerComboBox.SelectedIndex);
                        MiFareMemMap.BlockAccess = GetDataBlockAccessCondition(blockAccessComboBox.SelectedIndex);
                        MiFareMemMap.SectorTrailerAccess = GetSectorTrailerAccessCondition(SectorTrailerAccessComboBox.SelectedIndex);
                        MiFareMemMapList.Add(MiFareMemMap);
                    }
                }

                // Ordered with MiFareMemoryMapLocation's own comparison, so the result does not
                // depend on the order in which nodes were selected.
                MiFareMemMapList.Sort();
                // An empty selection never yields an empty array; the single default access-app
                // location is returned instead.
                return (MiFareMemMapList.Count > 0) ? MiFareMemMapList.ToArray() : new MiFareMemoryMapLocation[1] { MiFareMemoryMapConfig.DefaultHidAccessAppLocation };
            }

            set
            {
                // The combos can hold only one set of access conditions, so only the first
                // location's values are applied and the rest are ignored; an empty array leaves
                // the combos unchanged and just clears the selection.
                bool setAccessConditions = false;
                memMapTreeList.Selection.Clear();

                // value must not be null, since foreach over a null array throws.
                foreach (var memoryMapLocation in value)
                {
                    if (setAccessConditions == false)
                    {
                        this.blockAccessComboBox.SelectedIndex = GetDataBlockAccessConditionIndex(memoryMapLocation.BlockAccess);
                        this.SectorTrailerAccessComboBox.SelectedIndex = GetSectorTrailerIndex(memoryMapLocation.SectorTrailerAccess);
                        this.authKeySectorTrailerComboBox.SelectedIndex = GetIndexFromAuthKeyType(memoryMapLocation.AuthKeySectorTrailer);
                        setAccessConditions = true;
                    }

                    // Locations whose sector has no node in the current tree, such as sector 0 or
                    // sectors above 15 on the 1k map, select nothing.
                    var sectorNode = FindSectorNode(memoryMapLocation.SectorNumber);

                    if (sectorNode != null)
                    {
                        TreeListNode[] nodes = FindMatchingMemMapNodes(sectorNode, memoryMapLocation);

                        foreach (var node in nodes)
                        {
                            node.Selected = true;
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Key A is index 0 and key B index 1; any other key type falls back to index 0.
        /// </summary>
        private int GetIndexFromAuthKeyType(MifareKeyType mifareKeyType)
        {
            switch (mifareKeyType)
            {
                case MifareKeyType.A: return 0;
                case MifareKeyType.B: return 1;
            }
            return 0;
        }

        private MifareKeyType GetAuthKeyTypeFromIndex(int authIndex)
        {
            switch (authIndex)
            {
                case 0: return MifareKeyType.A;
                case 1: return MifareKeyType.B;
            }
            return MifareKeyType.A;
        }

        /// <summary>
        /// The combo index is cast straight to the enum, so the combo items must be in the same
        /// order as the enum's numeric values.
        /// </summary>
        private TrailerBlockAccessCondition GetSectorTrailerAccessCondition(int index)
        {
            return (TrailerBlockAccessCondition)((byte)index);
        }

        private int GetSectorTrailerIndex(TrailerBlockAccessCondition trailerAccessCondition)
        {
            return (int)trailerAccessCondition;
        }


        /// <summary>
        /// Same direct cast as for the trailer: item order in blockAccessComboBox must follow
        /// DataBlockAccessCondition's values.
        /// </summary>
        private DataBlockAccessCondition GetDataBlockAccessCondition(int index)
        {
            return (DataBlockAccessCondition)((byte)index);
        }

        private int GetDataBlockAccessConditionIndex(DataBlockAccessCondition dataBlockAccess)
        {
            return (int)dataBlockAccess;
        }

        private void cardConfigComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Each change throws away the current tree and its selection.
            PopulateTree(memMapTable[cardConfigComboBox.SelectedIndex]);
        }

        private void PopulateTree(List<MiFareMemoryMapLocation> sectorList)
        {
            // Nodes[0] is the single root node created in InitializeComponent; sector nodes are
            // always rebuilt under it.
            memMapTreeList.Nodes[0].Nodes.Clear();
            memMapTreeList.Nodes[0].SetValue(0, Properties.Resources.MIFARE);

            foreach (var sector in sectorList)
            {
                this.AddSectorNode(sector);
            }

            memMapTreeList.ExpandAll();
        }

        private TreeListNode AddSectorNode(MiFareMemoryMapLocation miFareSector)
        {
            // Append Sector Node to Root Node
            var sectorNode = memMapTreeList.AppendNode(new object[] { "Sector_" + miFareSector.SectorNumber.ToString(), string.Empty }, memMapTreeList.Nodes.FirstNode, miFareSector.SectorNumber);

            // The range is inclusive: an entry with StartBlockNumber 0 and EndBlockNumber 14 adds
            // Block_0 through Block_14, fifteen nodes.
            for (uint block = miFareSector.StartBlockNumber; block <= miFareSector.EndBlockNumber; block++)
            {
                // Append Block Node to Sector Node
                memMapTreeList.AppendNode(new object[] { "Block_" + block.ToString(), string.Empty }, sectorNode, new MiFareMemoryMapLocation(miFareSector.SectorNumber, block, block));
            }

            return sectorNode;
        }

        /// <summary>
        /// Searches only the root's direct children, so it finds sector nodes and never block
        /// nodes; returns null when no sector has that number.
        /// </summary>
        private TreeListNode FindSectorNode(uint sectorNumber)
        {
            foreach (TreeListNode node in memMapTreeList.Nodes[0].Nodes)
            {
                if (node.Tag != null && node.Tag is uint)
                {
                    if(sectorNumber == (uint)node.Tag)
                    {
                        return node;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// A block node matches when its block lies inside the requested range: a request for
        /// blocks 0 to 2 selects Block_0, Block_1 and Block_2, while blocks 1 to 1 selects only
        /// Block_1.
        /// </summary>
        private TreeListNode[] FindMatchingMemMapNodes(TreeListNode sectorNode, MiFareMemoryMapLocation MiFareMemMap)
        {
            List<TreeListNode> matchingNodes = new List<TreeListNode>();

            foreach (TreeListNode node in sectorNode.Nodes)
            {
                if (node.Tag != null && node.Tag is MiFareMemoryMapLocation)
                {
                    if (MiFareMemMap.StartBlockNumber <= ((MiFareMemoryMapLocation)node.Tag).StartBlockNumber &&
                        MiFareMemMap.EndBlockNumber >= ((MiFareMemoryMapLocation)node.Tag).EndBlockNumber)
                    {
                        matchingNodes.Add(node);
                    }
                }
            }

            return matchingNodes.ToArray();
        }

        private void SetCardConfigComboBoxEnabled()
        {
            cardConfigComboBox.Enabled = this.DataType == DataType.Custom;
        }

        /// <summary>
        /// Returns true only when the trailer condition is one of the first three listed and the
        /// block condition is not one of the four listed beside it; BKey_Read_Write and any other
        /// trailer condition never conflict.
        /// </summary>
        private bool BlockAndSectorAccessConflict(TrailerBlockAccessCondition sectorTrailerAccess, DataBlockAccessCondition blockAccess)
        {
            switch(sectorTrailerAccess)
            {
                case TrailerBlockAccessCondition.AKey_Read_Write_BKey_Read_Only:
                case TrailerBlockAccessCondition.KeyAuthWriteKeyRWAccess:
                case TrailerBlockAccessCondition.TransportAuthWriteKeyRWAccess:
                    switch (blockAccess)
                    {
                        case DataBlockAccessCondition.AKey_Read_Write_BKey_Read_Write:
                        case DataBlockAccessCondition.AKey_Read_Only_BKey_Read_Write:
                        case DataBlockAccessCondition.Transport_Config:
                        case DataBlockAccessCondition.AKey_Read_Only_BKey_Write_Only:
                            return false;

                        default:
                            return true;
                    }

                case TrailerBlockAccessCondition.BKey_Read_Write:
                default:
                    return false;
            }
        }

        /// <summary>
        /// Colours come only from each node's Selected flag, so every node in a multi-selection is
        /// drawn the same way.
        /// </summary>
        private void memMapTreeList_NodeCellStyle(object sender, GetCustomNodeCellStyleEventArgs e)
        {
            if(e.Node.Selected)
            {
                e.Appearance.ForeColor = System.Drawing.Color.White;
                e.Appearance.BackColor = System.Drawing.Color.Blue;
            }
            else
            {
                e.Appearance.ForeColor = System.Drawing.Color.Black;
                e.Appearance.BackColor = System.Drawing.Color.White;
            }
        }

        private void memMapTreeList_SelectionChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Clicking a sector node copies its selected state to all its block nodes, so selecting or
        /// deselecting a sector selects or deselects the whole sector; block clicks change nothing
        /// here.
        /// </summary>
        private void memMapTreeList_MouseUp(object sender, MouseEventArgs e)
        {
            // BeginUpdate and EndUpdate wrap the loop so the tree redraws once instead of once per
            // block.
            memMapTreeList.BeginUpdate();

            TreeListNode node = memMapTreeList.FocusedNode;  
            if (node.Tag != null && node.Tag is uint)
            {
                for (int nodeIndex = 0; nodeIndex < node.Nodes.Count; nodeIndex++)
                {
                    node.Nodes[nodeIndex].Selected = node.Selected;
                }
            }

            memMapTreeList.EndUpdate();
        }

        private void MiFareMemoryMapControl_Load(object sender, EventArgs e)
        {
            SetCardConfigComboBoxEnabled();
            // These handlers are attached here rather than in the designer, so only changes made
            // after Load are checked.
            SectorTrailerAccessComboBox.EditValueChanging += new ChangingEventHandler(SectorTrailerAccessComboBox_EditValueChanging);
            blockAccessComboBox.EditValueChanging += new ChangingEventHandler(blockAccessComboBox_EditValueChanging);
        }

        private void cardTypeComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            SetCardConfigComboBoxEnabled();
        }

        private void MiFareMemoryMapControl_VisibleChanged(object sender, EventArgs e)
        {
            SetCardConfigComboBoxEnabled();
        }

        /// <summary>
        /// Same condition as the InstructionType setter, so the group stays disabled for non-Write
        /// instructions even when the box is ticked.
        /// </summary>
        private void modSectorTrailerCheckEdit_CheckedChanged(object sender, EventArgs e)
        {
            changeAccessConditionsGroup.Enabled = (modSectorTrailerCheckEdit.Checked && _instructionType == WorkInstructionType.Write);
        }

        private void updateMadCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            this.madAppIDTextBox.Enabled = this.updateMadCheckBox.Checked;
        }

        private void SectorTrailerAccessComboBox_EditValueChanging(object sender, ChangingEventArgs e)
        {
            // SelectedIndex still holds the old value while the edit value is changing, so the new
            // index is looked up from the proposed value.
            int selectedSectorTrailerAccess = this.SectorTrailerAccessComboBox.Properties.Items.IndexOf(e.NewValue);
            int selectedBlockAccess = this.blockAccessComboBox.SelectedIndex;

            if (BlockAndSectorAccessConflict(GetSectorTrailerAccessCondition(selectedSectorTrailerAccess), GetDataBlockAccessCondition(selectedBlockAccess)))
            {
                // Cancelling keeps the previous trailer selection, so the combos never hold a pair
                // that BlockAndSectorAccessConflict flags.
                e.Cancel = true;
                DevExpress.XtraEditors.XtraMessageBox.Show("Sector trailer access leaves key B exposed for reading.\n\nKey B cannot be used as the sole block authentication key.",
                                "Warning");  
            }
        }

        private void blockAccessComboBox_EditValueChanging(object sender, ChangingEventArgs e)
        {
            int selectedSectorTrailerAccess = this.SectorTrailerAccessComboBox.SelectedIndex;
            // Mirror of the trailer handler: the proposed block index is checked against the
            // current trailer index, and the change is cancelled on a conflict.
            int selectedBlockAccess = this.blockAccessComboBox.Properties.Items.IndexOf(e.NewValue);

            if (BlockAndSectorAccessConflict(GetSectorTrailerAccessCondition(selectedSectorTrailerAccess), GetDataBlockAccessCondition(selectedBlockAccess)))
            {
                e.Cancel = true;
                DevExpress.XtraEditors.XtraMessageBox.Show("Sector trailer access leaves key B exposed for reading.\n\nKey B cannot be used as the sole block authentication key.",
                                "Error");
            }
        }
    }
}
