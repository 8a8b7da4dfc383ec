namespace ELBETO.UniversalProgrammer.MiFareUniversalPlugin
{
    partial class MiFareKeySetControl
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MiFareKeySetControl));
            this.authKeyAComboBox = new DevExpress.XtraEditors.ComboBoxEdit();
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.panelControl1 = new DevExpress.XtraEditors.PanelControl();
            this.keyGroupControl = new DevExpress.XtraEditors.GroupControl();
            this.panelControl3 = new DevExpress.XtraEditors.PanelControl();
            this.changeMadKeyBPanel = new DevExpress.XtraEditors.PanelControl();
            this.labelControl9 = new DevExpress.XtraEditors.LabelControl();
            this.changeMadKeyBComboBox = new DevExpress.XtraEditors.ComboBoxEdit();
            this.changeKeysPanel = new DevExpress.XtraEditors.PanelControl();
            this.labelControl7 = new DevExpress.XtraEditors.LabelControl();
            this.changeSoEncryptKeyComboBox = new DevExpress.XtraEditors.ComboBoxEdit();
            this.labelControl4 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl5 = new DevExpress.XtraEditors.LabelControl();
            this.changeKeyBComboBox = new DevExpress.XtraEditors.ComboBoxEdit();
            this.changeKeyAComboBox = new DevExpress.XtraEditors.ComboBoxEdit();
            this.panelControl2 = new DevExpress.XtraEditors.PanelControl();
            this.madKeyBPanel = new DevExpress.XtraEditors.PanelControl();
            this.labelControl8 = new DevExpress.XtraEditors.LabelControl();
            this.madKeyBComboBox = new DevExpress.XtraEditors.ComboBoxEdit();
            this.authKeyPanel = new DevExpress.XtraEditors.PanelControl();
            this.labelControl6 = new DevExpress.XtraEditors.LabelControl();
            this.soEncryptKeyComboBox = new DevExpress.XtraEditors.ComboBoxEdit();
            this.labelControl2 = new DevExpress.XtraEditors.LabelControl();
            this.authKeyBComboBox = new DevExpress.XtraEditors.ComboBoxEdit();
            this.keySetPanel = new DevExpress.XtraEditors.PanelControl();
            this.rollKeySetLabel = new DevExpress.XtraEditors.LabelControl();
            this.ddlRollKeySet = new DevExpress.XtraEditors.ComboBoxEdit();
            this.overwriteKeysCheckEdit = new DevExpress.XtraEditors.CheckEdit();
            this.labelControl3 = new DevExpress.XtraEditors.LabelControl();
            this.ddlKeySet = new DevExpress.XtraEditors.ComboBoxEdit();
            this.encryptionGroupControl = new DevExpress.XtraEditors.GroupControl();
            this.lblEncryptionType = new DevExpress.XtraEditors.LabelControl();
            this.ddlEncryptionKey = new DevExpress.XtraEditors.ComboBoxEdit();
            this.lblEncryptionKey = new DevExpress.XtraEditors.LabelControl();
            this.ddlEncryptionType = new DevExpress.XtraEditors.ComboBoxEdit();
            ((System.ComponentModel.ISupportInitialize)(this.authKeyAComboBox.Properties)).BeginInit();
            this.panelControl1.SuspendLayout();
            this.keyGroupControl.SuspendLayout();
            this.panelControl3.SuspendLayout();
            this.changeMadKeyBPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.changeMadKeyBComboBox.Properties)).BeginInit();
            this.changeKeysPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.changeSoEncryptKeyComboBox.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.changeKeyBComboBox.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.changeKeyAComboBox.Properties)).BeginInit();
            this.panelControl2.SuspendLayout();
            this.madKeyBPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.madKeyBComboBox.Properties)).BeginInit();
            this.authKeyPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.soEncryptKeyComboBox.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.authKeyBComboBox.Properties)).BeginInit();
            this.keySetPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ddlRollKeySet.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.overwriteKeysCheckEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ddlKeySet.Properties)).BeginInit();
            this.encryptionGroupControl.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ddlEncryptionKey.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ddlEncryptionType.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // authKeyAComboBox
            // 
            resources.ApplyResources(this.authKeyAComboBox, "authKeyAComboBox");
            this.authKeyAComboBox.Name = "authKeyAComboBox";
            this.authKeyAComboBox.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("authKeyAComboBox.Properties.Buttons"))))});
            this.authKeyAComboBox.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            // 
            // labelControl1
            // 
            resources.ApplyResources(this.labelControl1, "labelControl1");
            this.labelControl1.Name = "labelControl1";
            // 
            // panelControl1
            // 
            this.panelControl1.Appearance.BackColor = ((System.Drawing.Color)(resources.GetObject("panelControl1.Appearance.BackColor")));
            this.panelControl1.Appearance.Options.UseBackColor = true;
            this.panelControl1.Controls.Add(this.keyGroupControl);
            this.panelControl1.Controls.Add(this.encryptionGroupControl);
            resources.ApplyResources(this.panelControl1, "panelControl1");
            this.panelControl1.Name = "panelControl1";
            // 
            // keyGroupControl
            // 
            this.keyGroupControl.Controls.Add(this.panelControl3);
            this.keyGroupControl.Controls.Add(this.panelControl2);
            this.keyGroupControl.Controls.Add(this.keySetPanel);
            resources.ApplyResources(this.keyGroupControl, "keyGroupControl");
            this.keyGroupControl.Name = "keyGroupControl";
            // 
            // panelControl3
            // 
            this.panelControl3.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.panelControl3.Controls.Add(this.changeMadKeyBPanel);
            this.panelControl3.Controls.Add(this.changeKeysPanel);
            resources.ApplyResources(this.panelControl3, "panelControl3");
            this.panelControl3.Name = "panelControl3";
            // 
            // changeMadKeyBPanel
            // 
            this.changeMadKeyBPanel.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.changeMadKeyBPanel.Controls.Add(this.labelControl9);
            this.changeMadKeyBPanel.Controls.Add(this.changeMadKeyBComboBox);
            resources.ApplyResources(this.changeMadKeyBPanel, "changeMadKeyBPanel");
            this.changeMadKeyBPanel.Name = "changeMadKeyBPanel";
            // 
            // labelControl9
            // 
            resources.ApplyResources(this.labelControl9, "labelControl9");
            this.labelControl9.Name = "labelControl9";
            // 
            // changeMadKeyBComboBox
            // 
            resources.ApplyResources(this.changeMadKeyBComboBox, "changeMadKeyBComboBox");
            this.changeMadKeyBComboBox.Name = "changeMadKeyBComboBox";
            this.changeMadKeyBComboBox.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("changeMadKeyBComboBox.Properties.Buttons"))))});
            this.changeMadKeyBComboBox.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            // 
            // changeKeysPanel
            // 
            this.changeKeysPanel.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.changeKeysPanel.Controls.Add(this.labelControl7);
            this.changeKeysPanel.Controls.Add(this.changeSoEncryptKeyComboBox);
            this.changeKeysPanel.Controls.Add(this.labelControl4);
            this.changeKeysPanel.Controls.Add(this.labelControl5);
            this.changeKeysPanel.Controls.Add(this.changeKeyBComboBox);
            this.changeKeysPanel.Controls.Add(this.changeKeyAComboBox);
            resources.ApplyResources(this.changeKeysPanel, "changeKeysPanel");
            this.changeKeysPanel.Name = "changeKeysPanel";
            // 
            // labelControl7
            // 
            resources.ApplyResources(this.labelControl7, "labelControl7");
            this.labelControl7.Name = "labelControl7";
            // 
            // changeSoEncryptKeyComboBox
            // 
            resources.ApplyResources(this.changeSoEncryptKeyComboBox, "changeSoEncryptKeyComboBox");
            this.changeSoEncryptKeyComboBox.Name = "changeSoEncryptKeyComboBox";
            this.changeSoEncryptKeyComboBox.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("changeSoEncryptKeyComboBox.Properties.Buttons"))))});
            this.changeSoEncryptKeyComboBox.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            // 
            // labelControl4
            // 
            resources.ApplyResources(this.labelControl4, "labelControl4");
            this.labelControl4.Name = "labelControl4";
            // 
            // labelControl5
            // 
            resources.ApplyResources(this.labelControl5, "labelControl5");
            this.labelControl5.Name = "labelControl5";
            // 
            // changeKeyBComboBox
            // 
            resources.ApplyResources(this.changeKeyBComboBox, "changeKeyBComboBox");
            this.changeKeyBComboBox.Name = "changeKeyBComboBox";
            this.changeKeyBComboBox.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("changeKeyBComboBox.Properties.Buttons"))))});
            this.changeKeyBComboBox.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            // 
            // changeKeyAComboBox
            // 
            resources.ApplyResources(this.changeKeyAComboBox, "changeKeyAComboBox");
            this.changeKeyAComboBox.Name = "changeKeyAComboBox";
            this.changeKeyAComboBox.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("changeKeyAComboBox.Properties.Buttons"))))});
            this.changeKeyAComboBox.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            // 
            // panelControl2
            // 
            this.panelControl2.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.panelControl2.Controls.Add(this.madKeyBPanel);
            this.panelControl2.Controls.Add(this.authKeyPanel);
            resources.ApplyResources(this.panelControl2, "panelControl2");
            this.panelControl2.Name = "panelControl2";
            // 
            // madKeyBPanel
            // 
            this.madKeyBPanel.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.madKeyBPanel.Controls.Add(this.labelControl8);
            this.madKeyBPanel.Controls.Add(this.madKeyBComboBox);
            resources.ApplyResources(this.madKeyBPanel, "madKeyBPanel");
            this.madKeyBPanel.Name = "madKeyBPanel";
            // 
            // labelControl8
            // 
            resources.ApplyResources(this.labelControl8, "labelControl8");
            this.labelControl8.Name = "labelControl8";
            // 
            // madKeyBComboBox
            // 
            resources.ApplyResources(this.madKeyBComboBox, "madKeyBComboBox");
            this.madKeyBComboBox.Name = "madKeyBComboBox";
            this.madKeyBComboBox.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("madKeyBComboBox.Properties.Buttons"))))});
            this.madKeyBComboBox.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            // 
            // authKeyPanel
            // 
            this.authKeyPanel.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.authKeyPanel.Controls.Add(this.labelControl6);
            this.authKeyPanel.Controls.Add(this.soEncryptKeyComboBox);
            this.authKeyPanel.Controls.Add(this.labelControl1);
            this.authKeyPanel.Controls.Add(this.labelControl2);
            this.authKeyPanel.Controls.Add(this.authKeyAComboBox);
            this.authKeyPanel.Controls.Add(this.authKeyBComboBox);
            resources.ApplyResources(this.authKeyPanel, "authKeyPanel");
            this.authKeyPanel.Name = "authKeyPanel";
            // 
            // labelControl6
            // 
            resources.ApplyResources(this.labelControl6, "labelControl6");
            this.labelControl6.Name = "labelControl6";
            // 
            // soEncryptKeyComboBox
            // 
            resources.ApplyResources(this.soEncryptKeyComboBox, "soEncryptKeyComboBox");
            this.soEncryptKeyComboBox.Name = "soEncryptKeyComboBox";
            this.soEncryptKeyComboBox.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("soEncryptKeyComboBox.Properties.Buttons"))))});
            this.soEncryptKeyComboBox.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            // 
            // labelControl2
            // 
            resources.ApplyResources(this.labelControl2, "labelControl2");
            this.labelControl2.Name = "labelControl2";
            // 
            // authKeyBComboBox
            // 
            resources.ApplyResources(this.authKeyBComboBox, "authKeyBComboBox");
            this.authKeyBComboBox.Name = "authKeyBComboBox";
            this.authKeyBComboBox.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("authKeyBComboBox.Properties.Buttons"))))});
            this.authKeyBComboBox.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            // 
            // keySetPanel
            // 
            this.keySetPanel.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.keySetPanel.Controls.Add(this.rollKeySetLabel);
            this.keySetPanel.Controls.Add(this.ddlRollKeySet);
            this.keySetPanel.Controls.Add(this.overwriteKeysCheckEdit);
            this.keySetPanel.Controls.Add(this.labelControl3);
            this.keySetPanel.Controls.Add(this.ddlKeySet);
            resources.ApplyResources(this.keySetPanel, "keySetPanel");
            this.keySetPanel.Name = "keySetPanel";
            // 
            // rollKeySetLabel
            // 
            resources.ApplyResources(this.rollKeySetLabel, "rollKeySetLabel");
            this.rollKeySetLabel.Name = "rollKeySetLabel";
            // 
            // ddlRollKeySet
            // 
            resources.ApplyResources(this.ddlRollKeySet, "ddlRollKeySet");
            this.ddlRollKeySet.Name = "ddlRollKeySet";
            this.ddlRollKeySet.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("ddlRollKeySet.Properties.Buttons"))))});
            this.ddlRollKeySet.Properties.Items.AddRange(new object[] {
            resources.GetString("ddlRollKeySet.Properties.Items")});
            this.ddlRollKeySet.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.ddlRollKeySet.SelectedIndexChanged += new System.EventHandler(this.ddlRollKeySet_SelectedIndexChanged);
            // 
            // overwriteKeysCheckEdit
            // 
            resources.ApplyResources(this.overwriteKeysCheckEdit, "overwriteKeysCheckEdit");
            this.overwriteKeysCheckEdit.Name = "overwriteKeysCheckEdit";
            this.overwriteKeysCheckEdit.Properties.Caption = resources.GetString("overwriteKeysCheckEdit.Properties.Caption");
            this.overwriteKeysCheckEdit.CheckedChanged += new System.EventHandler(this.overwriteKeysCheckEdit_CheckedChanged);
            // 
            // labelControl3
            // 
            resources.ApplyResources(this.labelControl3, "labelControl3");
            this.labelControl3.Name = "labelControl3";
            // 
            // ddlKeySet
            // 
            resources.ApplyResources(this.ddlKeySet, "ddlKeySet");
            this.ddlKeySet.Name = "ddlKeySet";
            this.ddlKeySet.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("ddlKeySet.Properties.Buttons"))))});
            this.ddlKeySet.Properties.Items.AddRange(new object[] {
            resources.GetString("ddlKeySet.Properties.Items")});
            this.ddlKeySet.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.ddlKeySet.SelectedIndexChanged += new System.EventHandler(this.ddlKeySet_SelectedIndexChanged);
            // 
            // encryptionGroupControl
            // 
            this.encryptionGroupControl.Controls.Add(this.lblEncryptionType);
            this.encryptionGroupControl.Controls.Add(this.ddlEncryptionKey);
            this.encryptionGroupControl.Controls.Add(this.lblEncryptionKey);
            this.encryptionGroupControl.Controls.Add(this.ddlEncryptionType);
            resources.ApplyResources(this.encryptionGroupControl, "encryptionGroupControl");
            this.encryptionGroupControl.Name = "encryptionGroupControl";
            // 
            // lblEncryptionType
            // 
            resources.ApplyResources(this.lblEncryptionType, "lblEncryptionType");
            this.lblEncryptionType.Name = "lblEncryptionType";
            // 
            // ddlEncryptionKey
            // 
            resources.ApplyResources(this.ddlEncryptionKey, "ddlEncryptionKey");
            this.ddlEncryptionKey.Name = "ddlEncryptionKey";
            this.ddlEncryptionKey.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("ddlEncryptionKey.Properties.Buttons"))))});
            this.ddlEncryptionKey.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            // 
            // lblEncryptionKey
            // 
            resources.ApplyResources(this.lblEncryptionKey, "lblEncryptionKey");
            this.lblEncryptionKey.Name = "lblEncryptionKey";
            // 
            // ddlEncryptionType
            // 
            resources.ApplyResources(this.ddlEncryptionType, "ddlEncryptionType");
            this.ddlEncryptionType.Name = "ddlEncryptionType";
            this.ddlEncryptionType.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("ddlEncryptionType.Properties.Buttons"))))});
            this.ddlEncryptionType.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.ddlEncryptionType.SelectedIndexChanged += new System.EventHandler(this.ddlEncryptionType_SelectedIndexChanged);
            // 
            // MiFareKeySetControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.panelControl1);
            this.Name = "MiFareKeySetControl";
            this.Load += new System.EventHandler(this.MiFareKeySetControl_Load);
            ((System.ComponentModel.ISupportInitialize)(this.authKeyAComboBox.Properties)).EndInit();
            this.panelControl1.ResumeLayout(false);
            this.keyGroupControl.ResumeLayout(false);
            this.panelControl3.ResumeLayout(false);
            this.changeMadKeyBPanel.ResumeLayout(false);
            this.changeMadKeyBPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.changeMadKeyBComboBox.Properties)).EndInit();
            this.changeKeysPanel.ResumeLayout(false);
            this.changeKeysPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.changeSoEncryptKeyComboBox.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.changeKeyBComboBox.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.changeKeyAComboBox.Properties)).EndInit();
            this.panelControl2.ResumeLayout(false);
            this.madKeyBPanel.ResumeLayout(false);
            this.madKeyBPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.madKeyBComboBox.Properties)).EndInit();
            this.authKeyPanel.ResumeLayout(false);
            this.authKeyPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.soEncryptKeyComboBox.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.authKeyBComboBox.Properties)).EndInit();
            this.keySetPanel.ResumeLayout(false);
            this.keySetPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ddlRollKeySet.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.overwriteKeysCheckEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ddlKeySet.Properties)).EndInit();
            this.encryptionGroupControl.ResumeLayout(false);
            this.encryptionGroupControl.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ddlEncryptionKey.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ddlEncryptionType.Properties)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private DevExpress.XtraEditors.ComboBoxEdit authKeyAComboBox;
        private DevExpress.XtraEditors.LabelControl labelControl1;
        private DevExpress.XtraEditors.PanelControl panelControl1;
        private DevExpress.XtraEditors.LabelControl lblEncryptionKey;
        private DevExpress.XtraEditors.ComboBoxEdit ddlEncryptionKey;
        private DevExpress.XtraEditors.LabelControl labelControl2;
        private DevExpress.XtraEditors.ComboBoxEdit authKeyBComboBox;
        private DevExpress.XtraEditors.ComboBoxEdit ddlEncryptionType;
        private DevExpress.XtraEditors.LabelControl lblEncryptionType;
        private DevExpress.XtraEditors.GroupControl keyGroupControl;
        private DevExpress.XtraEditors.LabelControl labelControl3;
        private DevExpress.XtraEditors.ComboBoxEdit ddlKeySet;
        private DevExpress.XtraEditors.GroupControl encryptionGroupControl;
        private DevExpress.XtraEditors.PanelControl authKeyPanel;
        private DevExpress.XtraEditors.PanelControl keySetPanel;
        private DevExpress.XtraEditors.LabelControl labelControl4;
        private DevExpress.XtraEditors.LabelControl labelControl5;
        private DevExpress.XtraEditors.ComboBoxEdit changeKeyAComboBox;
        private DevExpress.XtraEditors.ComboBoxEdit changeKeyBComboBox;
        private DevExpress.XtraEditors.CheckEdit overwriteKeysCheckEdit;
        private DevExpress.XtraEditors.PanelControl changeKeysPanel;
        private DevExpress.XtraEditors.LabelControl rollKeySetLabel;
        private DevExpress.XtraEditors.ComboBoxEdit ddlRollKeySet;
        private DevExpress.XtraEditors.LabelControl labelControl7;
        private DevExpress.XtraEditors.ComboBoxEdit changeSoEncryptKeyComboBox;
        private DevExpress.XtraEditors.LabelControl labelControl6;
        private DevExpress.XtraEditors.ComboBoxEdit soEncryptKeyComboBox;
        private DevExpress.XtraEditors.LabelControl labelControl9;
        private DevExpress.XtraEditors.ComboBoxEdit changeMadKeyBComboBox;
        private DevExpress.XtraEditors.LabelControl labelControl8;
        private DevExpress.XtraEditors.ComboBoxEdit madKeyBComboBox;
        private DevExpress.XtraEditors.PanelControl panelControl2;
        private DevExpress.XtraEditors.PanelControl madKeyBPanel;
        private DevExpress.XtraEditors.PanelControl panelControl3;
        private DevExpress.XtraEditors.PanelControl changeMadKeyBPanel;
    }
}
