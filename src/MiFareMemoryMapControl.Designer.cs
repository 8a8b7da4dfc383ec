namespace ELBETO.UniversalProgrammer.MiFareUniversalPlugin
{
    partial class MiFareMemoryMapControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MiFareMemoryMapControl));
            this.memMapTreeList = new DevExpress.XtraTreeList.TreeList();
            this.columnMemMapLocation = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.toolTipController1 = new DevExpress.Utils.ToolTipController(this.components);
            this.cardConfigComboBox = new DevExpress.XtraEditors.ComboBoxEdit();
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl4 = new DevExpress.XtraEditors.LabelControl();
            this.blockAccessComboBox = new DevExpress.XtraEditors.ComboBoxEdit();
            this.labelControl3 = new DevExpress.XtraEditors.LabelControl();
            this.SectorTrailerAccessComboBox = new DevExpress.XtraEditors.ComboBoxEdit();
            this.modSectorTrailerCheckEdit = new DevExpress.XtraEditors.CheckEdit();
            this.blockAccessGroupControl = new DevExpress.XtraEditors.GroupControl();
            this.authKeySectorTrailerComboBox = new DevExpress.XtraEditors.ComboBoxEdit();
            this.labelControl2 = new DevExpress.XtraEditors.LabelControl();
            this.changeAccessConditionsGroup = new DevExpress.XtraEditors.GroupControl();
            this.updateMadCheckBox = new DevExpress.XtraEditors.CheckEdit();
            this.groupControl1 = new DevExpress.XtraEditors.GroupControl();
            this.madAppIDTextBox = new DevExpress.XtraEditors.TextEdit();
            this.labelControl5 = new DevExpress.XtraEditors.LabelControl();
            ((System.ComponentModel.ISupportInitialize)(this.memMapTreeList)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cardConfigComboBox.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.blockAccessComboBox.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.SectorTrailerAccessComboBox.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.modSectorTrailerCheckEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.blockAccessGroupControl)).BeginInit();
            this.blockAccessGroupControl.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.authKeySectorTrailerComboBox.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.changeAccessConditionsGroup)).BeginInit();
            this.changeAccessConditionsGroup.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.updateMadCheckBox.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupControl1)).BeginInit();
            this.groupControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.madAppIDTextBox.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // memMapTreeList
            // 
            this.memMapTreeList.AllowDrop = true;
            resources.ApplyResources(this.memMapTreeList, "memMapTreeList");
            this.memMapTreeList.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] {
            this.columnMemMapLocation});
            this.memMapTreeList.DragNodesMode = DevExpress.XtraTreeList.TreeListDragNodesMode.Advanced;
            this.memMapTreeList.Name = "memMapTreeList";
            this.memMapTreeList.BeginUnboundLoad();
            this.memMapTreeList.AppendNode(new object[] {
            null}, -1);
            this.memMapTreeList.EndUnboundLoad();
            this.memMapTreeList.OptionsBehavior.Editable = false;
            this.memMapTreeList.OptionsSelection.MultiSelect = true;
            this.memMapTreeList.ToolTipController = this.toolTipController1;
            this.memMapTreeList.NodeCellStyle += new DevExpress.XtraTreeList.GetCustomNodeCellStyleEventHandler(this.memMapTreeList_NodeCellStyle);
            this.memMapTreeList.SelectionChanged += new System.EventHandler(this.memMapTreeList_SelectionChanged);
            this.memMapTreeList.MouseUp += new System.Windows.Forms.MouseEventHandler(this.memMapTreeList_MouseUp);
            // 
            // columnMemMapLocation
            // 
            resources.ApplyResources(this.columnMemMapLocation, "columnMemMapLocation");
            this.columnMemMapLocation.FieldName = "Memory Map";
            this.columnMemMapLocation.Name = "columnMemMapLocation";
            // 
            // cardConfigComboBox
            // 
            resources.ApplyResources(this.cardConfigComboBox, "cardConfigComboBox");
            this.cardConfigComboBox.Name = "cardConfigComboBox";
            this.cardConfigComboBox.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("cardConfigComboBox.Properties.Buttons"))))});
            this.cardConfigComboBox.Properties.Items.AddRange(new object[] {
            resources.GetString("cardConfigComboBox.Properties.Items"),
            resources.GetString("cardConfigComboBox.Properties.Items1")});
            this.cardConfigComboBox.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.cardConfigComboBox.SelectedIndexChanged += new System.EventHandler(this.cardConfigComboBox_SelectedIndexChanged);
            // 
            // labelControl1
            // 
            resources.ApplyResources(this.labelControl1, "labelControl1");
            this.labelControl1.Name = "labelControl1";
            // 
            // labelControl4
            // 
            resources.ApplyResources(this.labelControl4, "labelControl4");
            this.labelControl4.Name = "labelControl4";
            // 
            // blockAccessComboBox
            // 
            resources.ApplyResources(this.blockAccessComboBox, "blockAccessComboBox");
            this.blockAccessComboBox.Name = "blockAccessComboBox";
            this.blockAccessComboBox.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("blockAccessComboBox.Properties.Buttons"))))});
            this.blockAccessComboBox.Properties.DropDownRows = 8;
            this.blockAccessComboBox.Properties.Items.AddRange(new object[] {
            resources.GetString("blockAccessComboBox.Properties.Items"),
            resources.GetString("blockAccessComboBox.Properties.Items1"),
            resources.GetString("blockAccessComboBox.Properties.Items2"),
            resources.GetString("blockAccessComboBox.Properties.Items3"),
            resources.GetString("blockAccessComboBox.Properties.Items4"),
            resources.GetString("blockAccessComboBox.Properties.Items5"),
            resources.GetString("blockAccessComboBox.Properties.Items6"),
            resources.GetString("blockAccessComboBox.Properties.Items7")});
            this.blockAccessComboBox.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            // 
            // labelControl3
            // 
            resources.ApplyResources(this.labelControl3, "labelControl3");
            this.labelControl3.Name = "labelControl3";
            // 
            // SectorTrailerAccessComboBox
            // 
            resources.ApplyResources(this.SectorTrailerAccessComboBox, "SectorTrailerAccessComboBox");
            this.SectorTrailerAccessComboBox.Name = "SectorTrailerAccessComboBox";
            this.SectorTrailerAccessComboBox.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("SectorTrailerAccessComboBox.Properties.Buttons"))))});
            this.SectorTrailerAccessComboBox.Properties.DropDownRows = 8;
            this.SectorTrailerAccessComboBox.Properties.Items.AddRange(new object[] {
            resources.GetString("SectorTrailerAccessComboBox.Properties.Items"),
            resources.GetString("SectorTrailerAccessComboBox.Properties.Items1"),
            resources.GetString("SectorTrailerAccessComboBox.Properties.Items2"),
            resources.GetString("SectorTrailerAccessComboBox.Properties.Items3"),
            resources.GetString("SectorTrailerAccessComboBox.Properties.Items4"),
            resources.GetString("SectorTrailerAccessComboBox.Properties.Items5"),
            resources.GetString("SectorTrailerAccessComboBox.Properties.Items6"),
            resources.GetString("SectorTrailerAccessComboBox.Properties.Items7")});
            this.SectorTrailerAccessComboBox.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            // 
            // modSectorTrailerCheckEdit
            // 
            resources.ApplyResources(this.modSectorTrailerCheckEdit, "modSectorTrailerCheckEdit");
            this.modSectorTrailerCheckEdit.Name = "modSectorTrailerCheckEdit";
            this.modSectorTrailerCheckEdit.Properties.Appearance.Options.UseTextOptions = true;
            this.modSectorTrailerCheckEdit.Properties.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            this.modSectorTrailerCheckEdit.Properties.AutoHeight = ((bool)(resources.GetObject("modSectorTrailerCheckEdit.Properties.AutoHeight")));
            this.modSectorTrailerCheckEdit.Properties.Caption = resources.GetString("modSectorTrailerCheckEdit.Properties.Caption");
            this.modSectorTrailerCheckEdit.CheckedChanged += new System.EventHandler(this.modSectorTrailerCheckEdit_CheckedChanged);
            // 
            // blockAccessGroupControl
            // 
            this.blockAccessGroupControl.Controls.Add(this.authKeySectorTrailerComboBox);
            this.blockAccessGroupControl.Controls.Add(this.labelControl2);
            this.blockAccessGroupControl.Controls.Add(this.labelControl1);
            this.blockAccessGroupControl.Controls.Add(this.cardConfigComboBox);
            resources.ApplyResources(this.blockAccessGroupControl, "blockAccessGroupControl");
            this.blockAccessGroupControl.Name = "blockAccessGroupControl";
            // 
            // authKeySectorTrailerComboBox
            // 
            resources.ApplyResources(this.authKeySectorTrailerComboBox, "authKeySectorTrailerComboBox");
            this.authKeySectorTrailerComboBox.Name = "authKeySectorTrailerComboBox";
            this.authKeySectorTrailerComboBox.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("authKeySectorTrailerComboBox.Properties.Buttons"))))});
            this.authKeySectorTrailerComboBox.Properties.Items.AddRange(new object[] {
            resources.GetString("authKeySectorTrailerComboBox.Properties.Items"),
            resources.GetString("authKeySectorTrailerComboBox.Properties.Items1")});
            this.authKeySectorTrailerComboBox.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            // 
            // labelControl2
            // 
            resources.ApplyResources(this.labelControl2, "labelControl2");
            this.labelControl2.Name = "labelControl2";
            // 
            // changeAccessConditionsGroup
            // 
            resources.ApplyResources(this.changeAccessConditionsGroup, "changeAccessConditionsGroup");
            this.changeAccessConditionsGroup.Controls.Add(this.labelControl4);
            this.changeAccessConditionsGroup.Controls.Add(this.SectorTrailerAccessComboBox);
            this.changeAccessConditionsGroup.Controls.Add(this.labelControl3);
            this.changeAccessConditionsGroup.Controls.Add(this.blockAccessComboBox);
            this.changeAccessConditionsGroup.Name = "changeAccessConditionsGroup";
            // 
            // updateMadCheckBox
            // 
            resources.ApplyResources(this.updateMadCheckBox, "updateMadCheckBox");
            this.updateMadCheckBox.Name = "updateMadCheckBox";
            this.updateMadCheckBox.Properties.Appearance.Options.UseTextOptions = true;
            this.updateMadCheckBox.Properties.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            this.updateMadCheckBox.Properties.AutoHeight = ((bool)(resources.GetObject("updateMadCheckBox.Properties.AutoHeight")));
            this.updateMadCheckBox.Properties.Caption = resources.GetString("updateMadCheckBox.Properties.Caption");
            this.updateMadCheckBox.CheckedChanged += new System.EventHandler(this.updateMadCheckBox_CheckedChanged);
            // 
            // groupControl1
            // 
            this.groupControl1.Controls.Add(this.updateMadCheckBox);
            this.groupControl1.Controls.Add(this.madAppIDTextBox);
            this.groupControl1.Controls.Add(this.labelControl5);
            resources.ApplyResources(this.groupControl1, "groupControl1");
            this.groupControl1.Name = "groupControl1";
            // 
            // madAppIDTextBox
            // 
            resources.ApplyResources(this.madAppIDTextBox, "madAppIDTextBox");
            this.madAppIDTextBox.Name = "madAppIDTextBox";
            this.madAppIDTextBox.Properties.EditFormat.FormatType = DevExpress.Utils.FormatType.Custom;
            this.madAppIDTextBox.Properties.Mask.EditMask = resources.GetString("madAppIDTextBox.Properties.Mask.EditMask");
            this.madAppIDTextBox.Properties.Mask.MaskType = ((DevExpress.XtraEditors.Mask.MaskType)(resources.GetObject("madAppIDTextBox.Properties.Mask.MaskType")));
            this.madAppIDTextBox.Properties.Mask.UseMaskAsDisplayFormat = ((bool)(resources.GetObject("madAppIDTextBox.Properties.Mask.UseMaskAsDisplayFormat")));
            // 
            // labelControl5
            // 
            resources.ApplyResources(this.labelControl5, "labelControl5");
            this.labelControl5.Name = "labelControl5";
            // 
            // MiFareMemoryMapControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.blockAccessGroupControl);
            this.Controls.Add(this.modSectorTrailerCheckEdit);
            this.Controls.Add(this.memMapTreeList);
            this.Controls.Add(this.changeAccessConditionsGroup);
            this.Controls.Add(this.groupControl1);
            this.Name = "MiFareMemoryMapControl";
            this.Load += new System.EventHandler(this.MiFareMemoryMapControl_Load);
            this.VisibleChanged += new System.EventHandler(this.MiFareMemoryMapControl_VisibleChanged);
            ((System.ComponentModel.ISupportInitialize)(this.memMapTreeList)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cardConfigComboBox.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.blockAccessComboBox.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.SectorTrailerAccessComboBox.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.modSectorTrailerCheckEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.blockAccessGroupControl)).EndInit();
            this.blockAccessGroupControl.ResumeLayout(false);
            this.blockAccessGroupControl.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.authKeySectorTrailerComboBox.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.changeAccessConditionsGroup)).EndInit();
            this.changeAccessConditionsGroup.ResumeLayout(false);
            this.changeAccessConditionsGroup.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.updateMadCheckBox.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupControl1)).EndInit();
            this.groupControl1.ResumeLayout(false);
            this.groupControl1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.madAppIDTextBox.Properties)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private DevExpress.XtraTreeList.TreeList memMapTreeList;
        private DevExpress.XtraTreeList.Columns.TreeListColumn columnMemMapLocation;
        private DevExpress.XtraEditors.ComboBoxEdit cardConfigComboBox;
        private DevExpress.XtraEditors.LabelControl labelControl1;
        private DevExpress.Utils.ToolTipController toolTipController1;
        private DevExpress.XtraEditors.LabelControl labelControl4;
        private DevExpress.XtraEditors.ComboBoxEdit blockAccessComboBox;
        private DevExpress.XtraEditors.LabelControl labelControl3;
        private DevExpress.XtraEditors.ComboBoxEdit SectorTrailerAccessComboBox;
        private DevExpress.XtraEditors.CheckEdit modSectorTrailerCheckEdit;
        private DevExpress.XtraEditors.GroupControl blockAccessGroupControl;
        private DevExpress.XtraEditors.GroupControl changeAccessConditionsGroup;
        private DevExpress.XtraEditors.ComboBoxEdit authKeySectorTrailerComboBox;
        private DevExpress.XtraEditors.LabelControl labelControl2;
        private DevExpress.XtraEditors.CheckEdit updateMadCheckBox;
        private DevExpress.XtraEditors.GroupControl groupControl1;
        private DevExpress.XtraEditors.TextEdit madAppIDTextBox;
        private DevExpress.XtraEditors.LabelControl labelControl5;
    }
}
