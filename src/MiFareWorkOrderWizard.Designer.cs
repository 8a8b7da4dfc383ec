namespace ELBETO.UniversalProgrammer.MiFareUniversalPlugin
{
	public partial class MiFareWorkOrderWizard: DevExpress.XtraEditors.XtraForm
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
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MiFareWorkOrderWizard));
			this.wizardControl1 = new DevExpress.XtraWizard.WizardControl();
			this.welcomeWizardPage1 = new DevExpress.XtraWizard.WelcomeWizardPage();
			this.formatSelectWizardPage = new DevExpress.XtraWizard.WizardPage();
			this.formatControlsPanel = new DevExpress.XtraEditors.GroupControl();
			this.formatSelectListBox = new DevExpress.XtraEditors.ListBoxControl();
			this.elbetoAccessControlAppFormatLabel = new DevExpress.XtraEditors.LabelControl();
			this.addFormatHyperLink = new DevExpress.XtraEditors.HyperLinkEdit();
			this.dataTypeGroupControl = new DevExpress.XtraEditors.GroupControl();
			this.rdoReadCSN = new DevExpress.XtraEditors.CheckEdit();
			this.elbetoAccessAppRadioButton = new DevExpress.XtraEditors.CheckEdit();
			this.customDataRadioButton = new DevExpress.XtraEditors.CheckEdit();
			this.optionsGroupControl = new DevExpress.XtraEditors.GroupControl();
			this.allowOverwriteCheckEdit = new DevExpress.XtraEditors.CheckEdit();
			this.ElbetoAccessAppGroup = new DevExpress.XtraEditors.GroupControl();
			this.legacyCredentialCheckEdit = new DevExpress.XtraEditors.CheckEdit();
			this.sioAndLegacyCheckEdit = new DevExpress.XtraEditors.CheckEdit();
			this.sioCredentialCheckEdit = new DevExpress.XtraEditors.CheckEdit();
			this.groupControl2 = new DevExpress.XtraEditors.GroupControl();
			this.instructionTypeRadioGroup = new DevExpress.XtraEditors.RadioGroup();
			this.customDataGroup = new DevExpress.XtraEditors.GroupControl();
			this.formattedCustomAppCheckEdit = new DevExpress.XtraEditors.CheckEdit();
			this.stdCustomAppCheckEdit = new DevExpress.XtraEditors.CheckEdit();
			this.customControlsPanel = new DevExpress.XtraEditors.PanelControl();
			this.labelControl2 = new DevExpress.XtraEditors.LabelControl();
			this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
			this.customDataPluginsComboBox = new DevExpress.XtraEditors.ComboBoxEdit();
			this.customNameTextEdit = new DevExpress.XtraEditors.TextEdit();
			this.completionWizardPage1 = new DevExpress.XtraWizard.CompletionWizardPage();
			this.selectKeyWizardPage = new DevExpress.XtraWizard.WizardPage();
			this.formatParamDefWizardPage = new DevExpress.XtraWizard.WizardPage();
			this.formatGridControl1 = new ELBETO.UniversalProgrammer.Core.FormatGridControl();
			this.memMapWizardPage = new DevExpress.XtraWizard.WizardPage();
			this.miFareMemoryMapControl1 = new MiFareMemoryMapControl();
			this.moveGenuineSoWizardPage = new DevExpress.XtraWizard.WizardPage();
			this.moveSoGroupControl = new DevExpress.XtraEditors.GroupControl();
			this.newSectorAuthKeyTypeComboBox = new DevExpress.XtraEditors.ComboBoxEdit();
			this.labelControl4 = new DevExpress.XtraEditors.LabelControl();
			this.newSectorAuthKeyComboBox = new DevExpress.XtraEditors.ComboBoxEdit();
			this.labelControl5 = new DevExpress.XtraEditors.LabelControl();
			this.newSoSectorLabel = new DevExpress.XtraEditors.LabelControl();
			this.newSoSectorNumComboBox = new DevExpress.XtraEditors.ComboBoxEdit();
			this.labelControl6 = new DevExpress.XtraEditors.LabelControl();
			this.cardTypeComboBox = new DevExpress.XtraEditors.ComboBoxEdit();
			this.originalSoSectorLabel = new DevExpress.XtraEditors.LabelControl();
			this.soOriginalSectorNumComboBox = new DevExpress.XtraEditors.ComboBoxEdit();
			((System.ComponentModel.ISupportInitialize)(this.wizardControl1)).BeginInit();
			this.wizardControl1.SuspendLayout();
			this.formatSelectWizardPage.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.formatControlsPanel)).BeginInit();
			this.formatControlsPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.formatSelectListBox)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.addFormatHyperLink.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.dataTypeGroupControl)).BeginInit();
			this.dataTypeGroupControl.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.rdoReadCSN.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.elbetoAccessAppRadioButton.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.customDataRadioButton.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.optionsGroupControl)).BeginInit();
			this.optionsGroupControl.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.allowOverwriteCheckEdit.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.ElbetoAccessAppGroup)).BeginInit();
			this.ElbetoAccessAppGroup.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.legacyCredentialCheckEdit.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.sioAndLegacyCheckEdit.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.sioCredentialCheckEdit.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.groupControl2)).BeginInit();
			this.groupControl2.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.instructionTypeRadioGroup.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.customDataGroup)).BeginInit();
			this.customDataGroup.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.formattedCustomAppCheckEdit.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.stdCustomAppCheckEdit.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.customControlsPanel)).BeginInit();
			this.customControlsPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.customDataPluginsComboBox.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.customNameTextEdit.Properties)).BeginInit();
			this.formatParamDefWizardPage.SuspendLayout();
			this.memMapWizardPage.SuspendLayout();
			this.moveGenuineSoWizardPage.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.moveSoGroupControl)).BeginInit();
			this.moveSoGroupControl.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.newSectorAuthKeyTypeComboBox.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.newSectorAuthKeyComboBox.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.newSoSectorNumComboBox.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.cardTypeComboBox.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.soOriginalSectorNumComboBox.Properties)).BeginInit();
			this.SuspendLayout();
			// 
			// wizardControl1
			// 
			resources.ApplyResources(this.wizardControl1, "wizardControl1");
			this.wizardControl1.Controls.Add(this.welcomeWizardPage1);
			this.wizardControl1.Controls.Add(this.formatSelectWizardPage);
			this.wizardControl1.Controls.Add(this.completionWizardPage1);
			this.wizardControl1.Controls.Add(this.selectKeyWizardPage);
			this.wizardControl1.Controls.Add(this.formatParamDefWizardPage);
			this.wizardControl1.Controls.Add(this.memMapWizardPage);
			this.wizardControl1.Controls.Add(this.moveGenuineSoWizardPage);
			this.wizardControl1.ImageLayout = System.Windows.Forms.ImageLayout.Center;
			this.wizardControl1.Name = "wizardControl1";
			this.wizardControl1.Pages.AddRange(new DevExpress.XtraWizard.BaseWizardPage[] {
			this.welcomeWizardPage1,
			this.formatSelectWizardPage,
			this.formatParamDefWizardPage,
			this.memMapWizardPage,
			this.selectKeyWizardPage,
			this.moveGenuineSoWizardPage,
			this.completionWizardPage1});
			this.wizardControl1.SelectedPageChanging += new DevExpress.XtraWizard.WizardPageChangingEventHandler(this.wizardControl1_SelectedPageChanging);
			this.wizardControl1.FinishClick += new System.ComponentModel.CancelEventHandler(this.wizardControl1_FinishClick);
			// 
			// welcomeWizardPage1
			// 
			resources.ApplyResources(this.welcomeWizardPage1, "welcomeWizardPage1");
			this.welcomeWizardPage1.Name = "welcomeWizardPage1";
			// 
			// formatSelectWizardPage
			// 
			resources.ApplyResources(this.formatSelectWizardPage, "formatSelectWizardPage");
			this.formatSelectWizardPage.Controls.Add(this.formatControlsPanel);
			this.formatSelectWizardPage.Controls.Add(this.dataTypeGroupControl);
			this.formatSelectWizardPage.Controls.Add(this.optionsGroupControl);
			this.formatSelectWizardPage.Controls.Add(this.ElbetoAccessAppGroup);
			this.formatSelectWizardPage.Controls.Add(this.groupControl2);
			this.formatSelectWizardPage.Controls.Add(this.customDataGroup);
			this.formatSelectWizardPage.Name = "formatSelectWizardPage";
			// 
			// formatControlsPanel
			// 
			resources.ApplyResources(this.formatControlsPanel, "formatControlsPanel");
			this.formatControlsPanel.Controls.Add(this.formatSelectListBox);
			this.formatControlsPanel.Controls.Add(this.elbetoAccessControlAppFormatLabel);
			this.formatControlsPanel.Controls.Add(this.addFormatHyperLink);
			this.formatControlsPanel.Name = "formatControlsPanel";
			// 
			// formatSelectListBox
			// 
			resources.ApplyResources(this.formatSelectListBox, "formatSelectListBox");
			this.formatSelectListBox.Name = "formatSelectListBox";
			// 
			// elbetoAccessControlAppFormatLabel
			// 
			resources.ApplyResources(this.elbetoAccessControlAppFormatLabel, "elbetoAccessControlAppFormatLabel");
			this.elbetoAccessControlAppFormatLabel.Appearance.DisabledImage = ((System.Drawing.Image)(resources.GetObject("elbetoAccessControlAppFormatLabel.Appearance.DisabledImage")));
			this.elbetoAccessControlAppFormatLabel.Appearance.GradientMode = ((System.Drawing.Drawing2D.LinearGradientMode)(resources.GetObject("elbetoAccessControlAppFormatLabel.Appearance.GradientMode")));
			this.elbetoAccessControlAppFormatLabel.Appearance.HoverImage = ((System.Drawing.Image)(resources.GetObject("elbetoAccessControlAppFormatLabel.Appearance.HoverImage")));
			this.elbetoAccessControlAppFormatLabel.Appearance.Image = ((System.Drawing.Image)(resources.GetObject("elbetoAccessControlAppFormatLabel.Appearance.Image")));
			this.elbetoAccessControlAppFormatLabel.Appearance.PressedImage = ((System.Drawing.Image)(resources.GetObject("elbetoAccessControlAppFormatLabel.Appearance.PressedImage")));
			this.elbetoAccessControlAppFormatLabel.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Top;
			this.elbetoAccessControlAppFormatLabel.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
			this.elbetoAccessControlAppFormatLabel.AutoEllipsis = true;
			this.elbetoAccessControlAppFormatLabel.Name = "elbetoAccessControlAppFormatLabel";
			// 
			// addFormatHyperLink
			// 
			resources.ApplyResources(this.addFormatHyperLink, "addFormatHyperLink");
			this.addFormatHyperLink.Name = "addFormatHyperLink";
			this.addFormatHyperLink.Properties.AccessibleDescription = resources.GetString("addFormatHyperLink.Properties.AccessibleDescription");
			this.addFormatHyperLink.Properties.AccessibleName = resources.GetString("addFormatHyperLink.Properties.AccessibleName");
			this.addFormatHyperLink.Properties.Appearance.BackColor = ((System.Drawing.Color)(resources.GetObject("addFormatHyperLink.Properties.Appearance.BackColor")));
			this.addFormatHyperLink.Properties.Appearance.GradientMode = ((System.Drawing.Drawing2D.LinearGradientMode)(resources.GetObject("addFormatHyperLink.Properties.Appearance.GradientMode")));
			this.addFormatHyperLink.Properties.Appearance.Image = ((System.Drawing.Image)(resources.GetObject("addFormatHyperLink.Properties.Appearance.Image")));
			this.addFormatHyperLink.Properties.Appearance.Options.UseBackColor = true;
			this.addFormatHyperLink.Properties.Appearance.Options.UseTextOptions = true;
			this.addFormatHyperLink.Properties.Appearance.TextOptions.Trimming = DevExpress.Utils.Trimming.EllipsisCharacter;
			this.addFormatHyperLink.Properties.AutoHeight = ((bool)(resources.GetObject("addFormatHyperLink.Properties.AutoHeight")));
			this.addFormatHyperLink.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
			this.addFormatHyperLink.Properties.Caption = resources.GetString("addFormatHyperLink.Properties.Caption");
			this.addFormatHyperLink.Properties.Mask.AutoComplete = ((DevExpress.XtraEditors.Mask.AutoCompleteType)(resources.GetObject("addFormatHyperLink.Properties.Mask.AutoComplete")));
			this.addFormatHyperLink.Properties.Mask.BeepOnError = ((bool)(resources.GetObject("addFormatHyperLink.Properties.Mask.BeepOnError")));
			this.addFormatHyperLink.Properties.Mask.EditMask = resources.GetString("addFormatHyperLink.Properties.Mask.EditMask");
			this.addFormatHyperLink.Properties.Mask.IgnoreMaskBlank = ((bool)(resources.GetObject("addFormatHyperLink.Properties.Mask.IgnoreMaskBlank")));
			this.addFormatHyperLink.Properties.Mask.MaskType = ((DevExpress.XtraEditors.Mask.MaskType)(resources.GetObject("addFormatHyperLink.Properties.Mask.MaskType")));
			this.addFormatHyperLink.Properties.Mask.PlaceHolder = ((char)(resources.GetObject("addFormatHyperLink.Properties.Mask.PlaceHolder")));
			this.addFormatHyperLink.Properties.Mask.SaveLiteral = ((bool)(resources.GetObject("addFormatHyperLink.Properties.Mask.SaveLiteral")));
			this.addFormatHyperLink.Properties.Mask.ShowPlaceHolders = ((bool)(resources.GetObject("addFormatHyperLink.Properties.Mask.ShowPlaceHolders")));
			this.addFormatHyperLink.Properties.Mask.UseMaskAsDisplayFormat = ((bool)(resources.GetObject("addFormatHyperLink.Properties.Mask.UseMaskAsDisplayFormat")));
			this.addFormatHyperLink.Properties.NullValuePrompt = resources.GetString("addFormatHyperLink.Properties.NullValuePrompt");
			this.addFormatHyperLink.Properties.NullValuePromptShowForEmptyValue = ((bool)(resources.GetObject("addFormatHyperLink.Properties.NullValuePromptShowForEmptyValue")));
			this.addFormatHyperLink.OpenLink += new DevExpress.XtraEditors.Controls.OpenLinkEventHandler(this.addFormatHyperLink_OpenLink);
			// 
			// dataTypeGroupControl
			// 
			resources.ApplyResources(this.dataTypeGroupControl, "dataTypeGroupControl");
			this.dataTypeGroupControl.Controls.Add(this.rdoReadCSN);
			this.dataTypeGroupControl.Controls.Add(this.elbetoAccessAppRadioButton);
			this.dataTypeGroupControl.Controls.Add(this.customDataRadioButton);
			this.dataTypeGroupControl.Name = "dataTypeGroupControl";
			// 
			// rdoReadCSN
			// 
			resources.ApplyResources(this.rdoReadCSN, "rdoReadCSN");
			this.rdoReadCSN.Name = "rdoReadCSN";
			this.rdoReadCSN.Properties.AccessibleDescription = resources.GetString("rdoReadCSN.Properties.AccessibleDescription");
			this.rdoReadCSN.Properties.AccessibleName = resources.GetString("rdoReadCSN.Properties.AccessibleName");
			this.rdoReadCSN.Properties.AutoHeight = ((bool)(resources.GetObject("rdoReadCSN.Properties.AutoHeight")));
			this.rdoReadCSN.Properties.Caption = resources.GetString("rdoReadCSN.Properties.Caption");
			this.rdoReadCSN.Properties.CheckStyle = unchecked((DevExpress.XtraEditors.Controls.CheckStyles)(-1));
			this.rdoReadCSN.Properties.DisplayValueChecked = resources.GetString("rdoReadCSN.Properties.DisplayValueChecked");
			this.rdoReadCSN.Properties.DisplayValueGrayed = resources.GetString("rdoReadCSN.Properties.DisplayValueGrayed");
			this.rdoReadCSN.Properties.DisplayValueUnchecked = resources.GetString("rdoReadCSN.Properties.DisplayValueUnchecked");
			this.rdoReadCSN.Properties.RadioGroupIndex = 1;
			this.rdoReadCSN.TabStop = false;
			this.rdoReadCSN.CheckedChanged += new System.EventHandler(this.rdoReadCSN_CheckedChanged);
			// 
			// elbetoAccessAppRadioButton
			// 
			resources.ApplyResources(this.elbetoAccessAppRadioButton, "elbetoAccessAppRadioButton");
			this.elbetoAccessAppRadioButton.Name = "elbetoAccessAppRadioButton";
			this.elbetoAccessAppRadioButton.Properties.AccessibleDescription = resources.GetString("elbetoAccessAppRadioButton.Properties.AccessibleDescription");
			this.elbetoAccessAppRadioButton.Properties.AccessibleName = resources.GetString("elbetoAccessAppRadioButton.Properties.AccessibleName");
			this.elbetoAccessAppRadioButton.Properties.AutoHeight = ((bool)(resources.GetObject("elbetoAccessAppRadioButton.Properties.AutoHeight")));
			this.elbetoAccessAppRadioButton.Properties.Caption = resources.GetString("elbetoAccessAppRadioButton.Properties.Caption");
			this.elbetoAccessAppRadioButton.Properties.CheckStyle = unchecked((DevExpress.XtraEditors.Controls.CheckStyles)(-1));
			this.elbetoAccessAppRadioButton.Properties.DisplayValueChecked = resources.GetString("elbetoAccessAppRadioButton.Properties.DisplayValueChecked");
			this.elbetoAccessAppRadioButton.Properties.DisplayValueGrayed = resources.GetString("elbetoAccessAppRadioButton.Properties.DisplayValueGrayed");
			this.elbetoAccessAppRadioButton.Properties.DisplayValueUnchecked = resources.GetString("elbetoAccessAppRadioButton.Properties.DisplayValueUnchecked");
			this.elbetoAccessAppRadioButton.Properties.RadioGroupIndex = 1;
			this.elbetoAccessAppRadioButton.CheckedChanged += new System.EventHandler(this.elbetoAccessAppRadioButton_CheckedChanged);
			// 
			// customDataRadioButton
			// 
			resources.ApplyResources(this.customDataRadioButton, "customDataRadioButton");
			this.customDataRadioButton.Name = "customDataRadioButton";
			this.customDataRadioButton.Properties.AccessibleDescription = resources.GetString("customDataRadioButton.Properties.AccessibleDescription");
			this.customDataRadioButton.Properties.AccessibleName = resources.GetString("customDataRadioButton.Properties.AccessibleName");
			this.customDataRadioButton.Properties.AutoHeight = ((bool)(resources.GetObject("customDataRadioButton.Properties.AutoHeight")));
			this.customDataRadioButton.Properties.Caption = resources.GetString("customDataRadioButton.Properties.Caption");
			this.customDataRadioButton.Properties.CheckStyle = unchecked((DevExpress.XtraEditors.Controls.CheckStyles)(-1));
			this.customDataRadioButton.Properties.DisplayValueChecked = resources.GetString("customDataRadioButton.Properties.DisplayValueChecked");
			this.customDataRadioButton.Properties.DisplayValueGrayed = resources.GetString("customDataRadioButton.Properties.DisplayValueGrayed");
			this.customDataRadioButton.Properties.DisplayValueUnchecked = resources.GetString("customDataRadioButton.Properties.DisplayValueUnchecked");
			this.customDataRadioButton.Properties.RadioGroupIndex = 1;
			this.customDataRadioButton.TabStop = false;
			this.customDataRadioButton.CheckedChanged += new System.EventHandler(this.customDataRadioButton_CheckedChanged);
			// 
			// optionsGroupControl
			// 
			resources.ApplyResources(this.optionsGroupControl, "optionsGroupControl");
			this.optionsGroupControl.Controls.Add(this.allowOverwriteCheckEdit);
			this.optionsGroupControl.Name = "optionsGroupControl";
			// 
			// allowOverwriteCheckEdit
			// 
			resources.ApplyResources(this.allowOverwriteCheckEdit, "allowOverwriteCheckEdit");
			this.allowOverwriteCheckEdit.Name = "allowOverwriteCheckEdit";
			this.allowOverwriteCheckEdit.Properties.AccessibleDescription = resources.GetString("allowOverwriteCheckEdit.Properties.AccessibleDescription");
			this.allowOverwriteCheckEdit.Properties.AccessibleName = resources.GetString("allowOverwriteCheckEdit.Properties.AccessibleName");
			this.allowOverwriteCheckEdit.Properties.AutoHeight = ((bool)(resources.GetObject("allowOverwriteCheckEdit.Properties.AutoHeight")));
			this.allowOverwriteCheckEdit.Properties.Caption = resources.GetString("allowOverwriteCheckEdit.Properties.Caption");
			this.allowOverwriteCheckEdit.Properties.DisplayValueChecked = resources.GetString("allowOverwriteCheckEdit.Properties.DisplayValueChecked");
			this.allowOverwriteCheckEdit.Properties.DisplayValueGrayed = resources.GetString("allowOverwriteCheckEdit.Properties.DisplayValueGrayed");
			this.allowOverwriteCheckEdit.Properties.DisplayValueUnchecked = resources.GetString("allowOverwriteCheckEdit.Properties.DisplayValueUnchecked");
			// 
			// ElbetoAccessAppGroup
			// 
			resources.ApplyResources(this.ElbetoAccessAppGroup, "ElbetoAccessAppGroup");
			this.ElbetoAccessAppGroup.Controls.Add(this.legacyCredentialCheckEdit);
			this.ElbetoAccessAppGroup.Controls.Add(this.sioAndLegacyCheckEdit);
			this.ElbetoAccessAppGroup.Controls.Add(this.sioCredentialCheckEdit);
			this.ElbetoAccessAppGroup.Name = "ElbetoAccessAppGroup";
			// 
			// legacyCredentialCheckEdit
			// 
			resources.ApplyResources(this.legacyCredentialCheckEdit, "legacyCredentialCheckEdit");
			this.legacyCredentialCheckEdit.Name = "legacyCredentialCheckEdit";
			this.legacyCredentialCheckEdit.Properties.AccessibleDescription = resources.GetString("legacyCredentialCheckEdit.Properties.AccessibleDescription");
			this.legacyCredentialCheckEdit.Properties.AccessibleName = resources.GetString("legacyCredentialCheckEdit.Properties.AccessibleName");
			this.legacyCredentialCheckEdit.Properties.AutoHeight = ((bool)(resources.GetObject("legacyCredentialCheckEdit.Properties.AutoHeight")));
			this.legacyCredentialCheckEdit.Properties.Caption = resources.GetString("legacyCredentialCheckEdit.Properties.Caption");
			this.legacyCredentialCheckEdit.Properties.CheckStyle = unchecked((DevExpress.XtraEditors.Controls.CheckStyles)(-1));
			this.legacyCredentialCheckEdit.Properties.DisplayValueChecked = resources.GetString("legacyCredentialCheckEdit.Properties.DisplayValueChecked");
			this.legacyCredentialCheckEdit.Properties.DisplayValueGrayed = resources.GetString("legacyCredentialCheckEdit.Properties.DisplayValueGrayed");
			this.legacyCredentialCheckEdit.Properties.DisplayValueUnchecked = resources.GetString("legacyCredentialCheckEdit.Properties.DisplayValueUnchecked");
			this.legacyCredentialCheckEdit.Properties.RadioGroupIndex = 2;
			this.legacyCredentialCheckEdit.TabStop = false;
			this.legacyCredentialCheckEdit.CheckedChanged += new System.EventHandler(this.legacyCredentialCheckEdit_CheckedChanged);
			// 
			// sioAndLegacyCheckEdit
			// 
			resources.ApplyResources(this.sioAndLegacyCheckEdit, "sioAndLegacyCheckEdit");
			this.sioAndLegacyCheckEdit.Name = "sioAndLegacyCheckEdit";
			this.sioAndLegacyCheckEdit.Properties.AccessibleDescription = resources.GetString("sioAndLegacyCheckEdit.Properties.AccessibleDescription");
			this.sioAndLegacyCheckEdit.Properties.AccessibleName = resources.GetString("sioAndLegacyCheckEdit.Properties.AccessibleName");
			this.sioAndLegacyCheckEdit.Properties.AutoHeight = ((bool)(resources.GetObject("sioAndLegacyCheckEdit.Properties.AutoHeight")));
			this.sioAndLegacyCheckEdit.Properties.Caption = resources.GetString("sioAndLegacyCheckEdit.Properties.Caption");
			this.sioAndLegacyCheckEdit.Properties.CheckStyle = unchecked((DevExpress.XtraEditors.Controls.CheckStyles)(-1));
			this.sioAndLegacyCheckEdit.Properties.DisplayValueChecked = resources.GetString("sioAndLegacyCheckEdit.Properties.DisplayValueChecked");
			this.sioAndLegacyCheckEdit.Properties.DisplayValueGrayed = resources.GetString("sioAndLegacyCheckEdit.Properties.DisplayValueGrayed");
			this.sioAndLegacyCheckEdit.Properties.DisplayValueUnchecked = resources.GetString("sioAndLegacyCheckEdit.Properties.DisplayValueUnchecked");
			this.sioAndLegacyCheckEdit.Properties.RadioGroupIndex = 2;
			this.sioAndLegacyCheckEdit.TabStop = false;
			this.sioAndLegacyCheckEdit.CheckedChanged += new System.EventHandler(this.sioAndLegacyCheckEdit_CheckedChanged);
			// 
			// sioCredentialCheckEdit
			// 
			resources.ApplyResources(this.sioCredentialCheckEdit, "sioCredentialCheckEdit");
			this.sioCredentialCheckEdit.Name = "sioCredentialCheckEdit";
			this.sioCredentialCheckEdit.Properties.AccessibleDescription = resources.GetString("sioCredentialCheckEdit.Properties.AccessibleDescription");
			this.sioCredentialCheckEdit.Properties.AccessibleName = resources.GetString("sioCredentialCheckEdit.Properties.AccessibleName");
			this.sioCredentialCheckEdit.Properties.AutoHeight = ((bool)(resources.GetObject("sioCredentialCheckEdit.Properties.AutoHeight")));
			this.sioCredentialCheckEdit.Properties.Caption = resources.GetString("sioCredentialCheckEdit.Properties.Caption");
			this.sioCredentialCheckEdit.Properties.CheckStyle = unchecked((DevExpress.XtraEditors.Controls.CheckStyles)(-1));
			this.sioCredentialCheckEdit.Properties.DisplayValueChecked = resources.GetString("sioCredentialCheckEdit.Properties.DisplayValueChecked");
			this.sioCredentialCheckEdit.Properties.DisplayValueGrayed = resources.GetString("sioCredentialCheckEdit.Properties.DisplayValueGrayed");
			this.sioCredentialCheckEdit.Properties.DisplayValueUnchecked = resources.GetString("sioCredentialCheckEdit.Properties.DisplayValueUnchecked");
			this.sioCredentialCheckEdit.Properties.RadioGroupIndex = 2;
			this.sioCredentialCheckEdit.CheckedChanged += new System.EventHandler(this.sioCredentialCheckEdit_CheckedChanged);
			// 
			// groupControl2
			// 
			resources.ApplyResources(this.groupControl2, "groupControl2");
			this.groupControl2.Controls.Add(this.instructionTypeRadioGroup);
			this.groupControl2.Name = "groupControl2";
			// 
			// instructionTypeRadioGroup
			// 
			resources.ApplyResources(this.instructionTypeRadioGroup, "instructionTypeRadioGroup");
			this.instructionTypeRadioGroup.Name = "instructionTypeRadioGroup";
			this.instructionTypeRadioGroup.Properties.AccessibleDescription = resources.GetString("instructionTypeRadioGroup.Properties.AccessibleDescription");
			this.instructionTypeRadioGroup.Properties.AccessibleName = resources.GetString("instructionTypeRadioGroup.Properties.AccessibleName");
			this.instructionTypeRadioGroup.Properties.Appearance.BackColor = ((System.Drawing.Color)(resources.GetObject("instructionTypeRadioGroup.Properties.Appearance.BackColor")));
			this.instructionTypeRadioGroup.Properties.Appearance.GradientMode = ((System.Drawing.Drawing2D.LinearGradientMode)(resources.GetObject("instructionTypeRadioGroup.Properties.Appearance.GradientMode")));
			this.instructionTypeRadioGroup.Properties.Appearance.Image = ((System.Drawing.Image)(resources.GetObject("instructionTypeRadioGroup.Properties.Appearance.Image")));
			this.instructionTypeRadioGroup.Properties.Appearance.Options.UseBackColor = true;
			this.instructionTypeRadioGroup.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
			this.instructionTypeRadioGroup.Properties.Items.AddRange(new DevExpress.XtraEditors.Controls.RadioGroupItem[] {
			new DevExpress.XtraEditors.Controls.RadioGroupItem(((object)(resources.GetObject("instructionTypeRadioGroup.Properties.Items"))), resources.GetString("instructionTypeRadioGroup.Properties.Items1")),
			new DevExpress.XtraEditors.Controls.RadioGroupItem(((object)(resources.GetObject("instructionTypeRadioGroup.Properties.Items2"))), resources.GetString("instructionTypeRadioGroup.Properties.Items3")),
			new DevExpress.XtraEditors.Controls.RadioGroupItem(((object)(resources.GetObject("instructionTypeRadioGroup.Properties.Items4"))), resources.GetString("instructionTypeRadioGroup.Properties.Items5")),
			new DevExpress.XtraEditors.Controls.RadioGroupItem(((object)(resources.GetObject("instructionTypeRadioGroup.Properties.Items6"))), resources.GetString("instructionTypeRadioGroup.Properties.Items7"))});
			this.instructionTypeRadioGroup.SelectedIndexChanged += new System.EventHandler(this.instructionTypeRadioGroup_SelectedIndexChanged);
			// 
			// customDataGroup
			// 
			resources.ApplyResources(this.customDataGroup, "customDataGroup");
			this.customDataGroup.Controls.Add(this.formattedCustomAppCheckEdit);
			this.customDataGroup.Controls.Add(this.stdCustomAppCheckEdit);
			this.customDataGroup.Controls.Add(this.customControlsPanel);
			this.customDataGroup.Name = "customDataGroup";
			// 
			// formattedCustomAppCheckEdit
			// 
			resources.ApplyResources(this.formattedCustomAppCheckEdit, "formattedCustomAppCheckEdit");
			this.formattedCustomAppCheckEdit.Name = "formattedCustomAppCheckEdit";
			this.formattedCustomAppCheckEdit.Properties.AccessibleDescription = resources.GetString("formattedCustomAppCheckEdit.Properties.AccessibleDescription");
			this.formattedCustomAppCheckEdit.Properties.AccessibleName = resources.GetString("formattedCustomAppCheckEdit.Properties.AccessibleName");
			this.formattedCustomAppCheckEdit.Properties.AutoHeight = ((bool)(resources.GetObject("formattedCustomAppCheckEdit.Properties.AutoHeight")));
			this.formattedCustomAppCheckEdit.Properties.Caption = resources.GetString("formattedCustomAppCheckEdit.Properties.Caption");
			this.formattedCustomAppCheckEdit.Properties.CheckStyle = unchecked((DevExpress.XtraEditors.Controls.CheckStyles)(-1));
			this.formattedCustomAppCheckEdit.Properties.DisplayValueChecked = resources.GetString("formattedCustomAppCheckEdit.Properties.DisplayValueChecked");
			this.formattedCustomAppCheckEdit.Properties.DisplayValueGrayed = resources.GetString("formattedCustomAppCheckEdit.Properties.DisplayValueGrayed");
			this.formattedCustomAppCheckEdit.Properties.DisplayValueUnchecked = resources.GetString("formattedCustomAppCheckEdit.Properties.DisplayValueUnchecked");
			this.formattedCustomAppCheckEdit.Properties.RadioGroupIndex = 3;
			this.formattedCustomAppCheckEdit.TabStop = false;
			this.formattedCustomAppCheckEdit.CheckedChanged += new System.EventHandler(this.formattedCustomAppCheckEdit_CheckedChanged);
			// 
			// stdCustomAppCheckEdit
			// 
			resources.ApplyResources(this.stdCustomAppCheckEdit, "stdCustomAppCheckEdit");
			this.stdCustomAppCheckEdit.Name = "stdCustomAppCheckEdit";
			this.stdCustomAppCheckEdit.Properties.AccessibleDescription = resources.GetString("stdCustomAppCheckEdit.Properties.AccessibleDescription");
			this.stdCustomAppCheckEdit.Properties.AccessibleName = resources.GetString("stdCustomAppCheckEdit.Properties.AccessibleName");
			this.stdCustomAppCheckEdit.Properties.AutoHeight = ((bool)(resources.GetObject("stdCustomAppCheckEdit.Properties.AutoHeight")));
			this.stdCustomAppCheckEdit.Properties.Caption = resources.GetString("stdCustomAppCheckEdit.Properties.Caption");
			this.stdCustomAppCheckEdit.Properties.CheckStyle = unchecked((DevExpress.XtraEditors.Controls.CheckStyles)(-1));
			this.stdCustomAppCheckEdit.Properties.DisplayValueChecked = resources.GetString("stdCustomAppCheckEdit.Properties.DisplayValueChecked");
			this.stdCustomAppCheckEdit.Properties.DisplayValueGrayed = resources.GetString("stdCustomAppCheckEdit.Properties.DisplayValueGrayed");
			this.stdCustomAppCheckEdit.Properties.DisplayValueUnchecked = resources.GetString("stdCustomAppCheckEdit.Properties.DisplayValueUnchecked");
			this.stdCustomAppCheckEdit.Properties.RadioGroupIndex = 3;
			this.stdCustomAppCheckEdit.CheckedChanged += new System.EventHandler(this.stdCustomAppCheckEdit_CheckedChanged);
			// 
			// customControlsPanel
			// 
			resources.ApplyResources(this.customControlsPanel, "customControlsPanel");
			this.customControlsPanel.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
			this.customControlsPanel.Controls.Add(this.labelControl2);
			this.customControlsPanel.Controls.Add(this.labelControl1);
			this.customControlsPanel.Controls.Add(this.customDataPluginsComboBox);
			this.customControlsPanel.Controls.Add(this.customNameTextEdit);
			this.customControlsPanel.Name = "customControlsPanel";
			// 
			// labelControl2
			// 
			resources.ApplyResources(this.labelControl2, "labelControl2");
			this.labelControl2.AutoEllipsis = true;
			this.labelControl2.Name = "labelControl2";
			// 
			// labelControl1
			// 
			resources.ApplyResources(this.labelControl1, "labelControl1");
			this.labelControl1.AutoEllipsis = true;
			this.labelControl1.Name = "labelControl1";
			// 
			// customDataPluginsComboBox
			// 
			resources.ApplyResources(this.customDataPluginsComboBox, "customDataPluginsComboBox");
			this.customDataPluginsComboBox.Name = "customDataPluginsComboBox";
			this.customDataPluginsComboBox.Properties.AccessibleDescription = resources.GetString("customDataPluginsComboBox.Properties.AccessibleDescription");
			this.customDataPluginsComboBox.Properties.AccessibleName = resources.GetString("customDataPluginsComboBox.Properties.AccessibleName");
			this.customDataPluginsComboBox.Properties.AutoHeight = ((bool)(resources.GetObject("customDataPluginsComboBox.Properties.AutoHeight")));
			this.customDataPluginsComboBox.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
			new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("customDataPluginsComboBox.Properties.Buttons"))))});
			this.customDataPluginsComboBox.Properties.NullValuePrompt = resources.GetString("customDataPluginsComboBox.Properties.NullValuePrompt");
			this.customDataPluginsComboBox.Properties.NullValuePromptShowForEmptyValue = ((bool)(resources.GetObject("customDataPluginsComboBox.Properties.NullValuePromptShowForEmptyValue")));
			this.customDataPluginsComboBox.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
			// 
			// customNameTextEdit
			// 
			resources.ApplyResources(this.customNameTextEdit, "customNameTextEdit");
			this.customNameTextEdit.Name = "customNameTextEdit";
			this.customNameTextEdit.Properties.AccessibleDescription = resources.GetString("customNameTextEdit.Properties.AccessibleDescription");
			this.customNameTextEdit.Properties.AccessibleName = resources.GetString("customNameTextEdit.Properties.AccessibleName");
			this.customNameTextEdit.Properties.AutoHeight = ((bool)(resources.GetObject("customNameTextEdit.Properties.AutoHeight")));
			this.customNameTextEdit.Properties.Mask.AutoComplete = ((DevExpress.XtraEditors.Mask.AutoCompleteType)(resources.GetObject("customNameTextEdit.Properties.Mask.AutoComplete")));
			this.customNameTextEdit.Properties.Mask.BeepOnError = ((bool)(resources.GetObject("customNameTextEdit.Properties.Mask.BeepOnError")));
			this.customNameTextEdit.Properties.Mask.EditMask = resources.GetString("customNameTextEdit.Properties.Mask.EditMask");
			this.customNameTextEdit.Properties.Mask.IgnoreMaskBlank = ((bool)(resources.GetObject("customNameTextEdit.Properties.Mask.IgnoreMaskBlank")));
			this.customNameTextEdit.Properties.Mask.MaskType = ((DevExpress.XtraEditors.Mask.MaskType)(resources.GetObject("customNameTextEdit.Properties.Mask.MaskType")));
			this.customNameTextEdit.Properties.Mask.PlaceHolder = ((char)(resources.GetObject("customNameTextEdit.Properties.Mask.PlaceHolder")));
			this.customNameTextEdit.Properties.Mask.SaveLiteral = ((bool)(resources.GetObject("customNameTextEdit.Properties.Mask.SaveLiteral")));
			this.customNameTextEdit.Properties.Mask.ShowPlaceHolders = ((bool)(resources.GetObject("customNameTextEdit.Properties.Mask.ShowPlaceHolders")));
			this.customNameTextEdit.Properties.Mask.UseMaskAsDisplayFormat = ((bool)(resources.GetObject("customNameTextEdit.Properties.Mask.UseMaskAsDisplayFormat")));
			this.customNameTextEdit.Properties.NullValuePrompt = resources.GetString("customNameTextEdit.Properties.NullValuePrompt");
			this.customNameTextEdit.Properties.NullValuePromptShowForEmptyValue = ((bool)(resources.GetObject("customNameTextEdit.Properties.NullValuePromptShowForEmptyValue")));
			// 
			// completionWizardPage1
			// 
			resources.ApplyResources(this.completionWizardPage1, "completionWizardPage1");
			this.completionWizardPage1.Name = "completionWizardPage1";
			// 
			// selectKeyWizardPage
			// 
			resources.ApplyResources(this.selectKeyWizardPage, "selectKeyWizardPage");
			this.selectKeyWizardPage.Name = "selectKeyWizardPage";
			// 
			// formatParamDefWizardPage
			// 
			resources.ApplyResources(this.formatParamDefWizardPage, "formatParamDefWizardPage");
			this.formatParamDefWizardPage.Controls.Add(this.formatGridControl1);
			this.formatParamDefWizardPage.Name = "formatParamDefWizardPage";
			// 
			// formatGridControl1
			// 
			resources.ApplyResources(this.formatGridControl1, "formatGridControl1");
			this.formatGridControl1.BackColor = System.Drawing.Color.Transparent;
			this.formatGridControl1.FormatStore = null;
			this.formatGridControl1.InstructionType = ELBETO.UniversalProgrammer.Base.WorkInstructionType.Write;
			this.formatGridControl1.Name = "formatGridControl1";
			this.formatGridControl1.PreviousWorkInstructions = null;
			this.formatGridControl1.SelectedFormatName = "";
			// 
			// memMapWizardPage
			// 
			resources.ApplyResources(this.memMapWizardPage, "memMapWizardPage");
			this.memMapWizardPage.Controls.Add(this.miFareMemoryMapControl1);
			this.memMapWizardPage.Name = "memMapWizardPage";
			// 
			// miFareMemoryMapControl1
			// 
			resources.ApplyResources(this.miFareMemoryMapControl1, "miFareMemoryMapControl1");
			this.miFareMemoryMapControl1.CredentialType = ELBETO.UniversalProgrammer.Base.CredentialType.Legacy;
			this.miFareMemoryMapControl1.DataType = ELBETO.UniversalProgrammer.Base.DataType.OrgStandard;
			this.miFareMemoryMapControl1.InstructionType = ELBETO.UniversalProgrammer.Base.WorkInstructionType.Write;
			this.miFareMemoryMapControl1.Name = "miFareMemoryMapControl1";
			// 
			// moveGenuineSoWizardPage
			// 
			resources.ApplyResources(this.moveGenuineSoWizardPage, "moveGenuineSoWizardPage");
			this.moveGenuineSoWizardPage.Controls.Add(this.moveSoGroupControl);
			this.moveGenuineSoWizardPage.Controls.Add(this.labelControl6);
			this.moveGenuineSoWizardPage.Controls.Add(this.cardTypeComboBox);
			this.moveGenuineSoWizardPage.Controls.Add(this.originalSoSectorLabel);
			this.moveGenuineSoWizardPage.Controls.Add(this.soOriginalSectorNumComboBox);
			this.moveGenuineSoWizardPage.Name = "moveGenuineSoWizardPage";
			// 
			// moveSoGroupControl
			// 
			resources.ApplyResources(this.moveSoGroupControl, "moveSoGroupControl");
			this.moveSoGroupControl.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
			this.moveSoGroupControl.Controls.Add(this.newSectorAuthKeyTypeComboBox);
			this.moveSoGroupControl.Controls.Add(this.labelControl4);
			this.moveSoGroupControl.Controls.Add(this.newSectorAuthKeyComboBox);
			this.moveSoGroupControl.Controls.Add(this.labelControl5);
			this.moveSoGroupControl.Controls.Add(this.newSoSectorLabel);
			this.moveSoGroupControl.Controls.Add(this.newSoSectorNumComboBox);
			this.moveSoGroupControl.Name = "moveSoGroupControl";
			this.moveSoGroupControl.ShowCaption = false;
			// 
			// newSectorAuthKeyTypeComboBox
			// 
			resources.ApplyResources(this.newSectorAuthKeyTypeComboBox, "newSectorAuthKeyTypeComboBox");
			this.newSectorAuthKeyTypeComboBox.Name = "newSectorAuthKeyTypeComboBox";
			this.newSectorAuthKeyTypeComboBox.Properties.AccessibleDescription = resources.GetString("newSectorAuthKeyTypeComboBox.Properties.AccessibleDescription");
			this.newSectorAuthKeyTypeComboBox.Properties.AccessibleName = resources.GetString("newSectorAuthKeyTypeComboBox.Properties.AccessibleName");
			this.newSectorAuthKeyTypeComboBox.Properties.AutoHeight = ((bool)(resources.GetObject("newSectorAuthKeyTypeComboBox.Properties.AutoHeight")));
			this.newSectorAuthKeyTypeComboBox.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
			new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("newSectorAuthKeyTypeComboBox.Properties.Buttons"))))});
			this.newSectorAuthKeyTypeComboBox.Properties.Items.AddRange(new object[] {
			resources.GetString("newSectorAuthKeyTypeComboBox.Properties.Items"),
			resources.GetString("newSectorAuthKeyTypeComboBox.Properties.Items1")});
			this.newSectorAuthKeyTypeComboBox.Properties.NullValuePrompt = resources.GetString("newSectorAuthKeyTypeComboBox.Properties.NullValuePrompt");
			this.newSectorAuthKeyTypeComboBox.Properties.NullValuePromptShowForEmptyValue = ((bool)(resources.GetObject("newSectorAuthKeyTypeComboBox.Properties.NullValuePromptShowForEmptyValue")));
			this.newSectorAuthKeyTypeComboBox.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
			// 
			// labelControl4
			// 
			resources.ApplyResources(this.labelControl4, "labelControl4");
			this.labelControl4.Name = "labelControl4";
			// 
			// newSectorAuthKeyComboBox
			// 
			resources.ApplyResources(this.newSectorAuthKeyComboBox, "newSectorAuthKeyComboBox");
			this.newSectorAuthKeyComboBox.Name = "newSectorAuthKeyComboBox";
			this.newSectorAuthKeyComboBox.Properties.AccessibleDescription = resources.GetString("newSectorAuthKeyComboBox.Properties.AccessibleDescription");
			this.newSectorAuthKeyComboBox.Properties.AccessibleName = resources.GetString("newSectorAuthKeyComboBox.Properties.AccessibleName");
			this.newSectorAuthKeyComboBox.Properties.AutoHeight = ((bool)(resources.GetObject("newSectorAuthKeyComboBox.Properties.AutoHeight")));
			this.newSectorAuthKeyComboBox.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
			new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("newSectorAuthKeyComboBox.Properties.Buttons"))))});
			this.newSectorAuthKeyComboBox.Properties.NullValuePrompt = resources.GetString("newSectorAuthKeyComboBox.Properties.NullValuePrompt");
			this.newSectorAuthKeyComboBox.Properties.NullValuePromptShowForEmptyValue = ((bool)(resources.GetObject("newSectorAuthKeyComboBox.Properties.NullValuePromptShowForEmptyValue")));
			this.newSectorAuthKeyComboBox.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
			// 
			// labelControl5
			// 
			resources.ApplyResources(this.labelControl5, "labelControl5");
			this.labelControl5.Name = "labelControl5";
			// 
			// newSoSectorLabel
			// 
			resources.ApplyResources(this.newSoSectorLabel, "newSoSectorLabel");
			this.newSoSectorLabel.Name = "newSoSectorLabel";
			// 
			// newSoSectorNumComboBox
			// 
			resources.ApplyResources(this.newSoSectorNumComboBox, "newSoSectorNumComboBox");
			this.newSoSectorNumComboBox.Name = "newSoSectorNumComboBox";
			this.newSoSectorNumComboBox.Properties.AccessibleDescription = resources.GetString("newSoSectorNumComboBox.Properties.AccessibleDescription");
			this.newSoSectorNumComboBox.Properties.AccessibleName = resources.GetString("newSoSectorNumComboBox.Properties.AccessibleName");
			this.newSoSectorNumComboBox.Properties.AutoHeight = ((bool)(resources.GetObject("newSoSectorNumComboBox.Properties.AutoHeight")));
			this.newSoSectorNumComboBox.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
			new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("newSoSectorNumComboBox.Properties.Buttons"))))});
			this.newSoSectorNumComboBox.Properties.NullValuePrompt = resources.GetString("newSoSectorNumComboBox.Properties.NullValuePrompt");
			this.newSoSectorNumComboBox.Properties.NullValuePromptShowForEmptyValue = ((bool)(resources.GetObject("newSoSectorNumComboBox.Properties.NullValuePromptShowForEmptyValue")));
			this.newSoSectorNumComboBox.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
			// 
			// labelControl6
			// 
			resources.ApplyResources(this.labelControl6, "labelControl6");
			this.labelControl6.Name = "labelControl6";
			// 
			// cardTypeComboBox
			// 
			resources.ApplyResources(this.cardTypeComboBox, "cardTypeComboBox");
			this.cardTypeComboBox.Name = "cardTypeComboBox";
			this.cardTypeComboBox.Properties.AccessibleDescription = resources.GetString("cardTypeComboBox.Properties.AccessibleDescription");
			this.cardTypeComboBox.Properties.AccessibleName = resources.GetString("cardTypeComboBox.Properties.AccessibleName");
			this.cardTypeComboBox.Properties.AutoHeight = ((bool)(resources.GetObject("cardTypeComboBox.Properties.AutoHeight")));
			this.cardTypeComboBox.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
			new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("cardTypeComboBox.Properties.Buttons"))))});
			this.cardTypeComboBox.Properties.Items.AddRange(new object[] {
			resources.GetString("cardTypeComboBox.Properties.Items"),
			resources.GetString("cardTypeComboBox.Properties.Items1")});
			this.cardTypeComboBox.Properties.NullValuePrompt = resources.GetString("cardTypeComboBox.Properties.NullValuePrompt");
			this.cardTypeComboBox.Properties.NullValuePromptShowForEmptyValue = ((bool)(resources.GetObject("cardTypeComboBox.Properties.NullValuePromptShowForEmptyValue")));
			this.cardTypeComboBox.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
			this.cardTypeComboBox.SelectedIndexChanged += new System.EventHandler(this.cardTypeComboBox_SelectedIndexChanged);
			// 
			// originalSoSectorLabel
			// 
			resources.ApplyResources(this.originalSoSectorLabel, "originalSoSectorLabel");
			this.originalSoSectorLabel.Name = "originalSoSectorLabel";
			// 
			// soOriginalSectorNumComboBox
			// 
			resources.ApplyResources(this.soOriginalSectorNumComboBox, "soOriginalSectorNumComboBox");
			this.soOriginalSectorNumComboBox.Name = "soOriginalSectorNumComboBox";
			this.soOriginalSectorNumComboBox.Properties.AccessibleDescription = resources.GetString("soOriginalSectorNumComboBox.Properties.AccessibleDescription");
			this.soOriginalSectorNumComboBox.Properties.AccessibleName = resources.GetString("soOriginalSectorNumComboBox.Properties.AccessibleName");
			this.soOriginalSectorNumComboBox.Properties.AutoHeight = ((bool)(resources.GetObject("soOriginalSectorNumComboBox.Properties.AutoHeight")));
			this.soOriginalSectorNumComboBox.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
			new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("soOriginalSectorNumComboBox.Properties.Buttons"))))});
			this.soOriginalSectorNumComboBox.Properties.Items.AddRange(new object[] {
			resources.GetString("soOriginalSectorNumComboBox.Properties.Items")});
			this.soOriginalSectorNumComboBox.Properties.NullValuePrompt = resources.GetString("soOriginalSectorNumComboBox.Properties.NullValuePrompt");
			this.soOriginalSectorNumComboBox.Properties.NullValuePromptShowForEmptyValue = ((bool)(resources.GetObject("soOriginalSectorNumComboBox.Properties.NullValuePromptShowForEmptyValue")));
			this.soOriginalSectorNumComboBox.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
			// 
			// MiFareWorkOrderWizard
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.wizardControl1);
			this.Name = "MiFareWorkOrderWizard";
			this.ShowIcon = false;
			this.Shown += new System.EventHandler(this.MiFareWorkOrderWizard_Shown);
			((System.ComponentModel.ISupportInitialize)(this.wizardControl1)).EndInit();
			this.wizardControl1.ResumeLayout(false);
			this.formatSelectWizardPage.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.formatControlsPanel)).EndInit();
			this.formatControlsPanel.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.formatSelectListBox)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.addFormatHyperLink.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.dataTypeGroupControl)).EndInit();
			this.dataTypeGroupControl.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.rdoReadCSN.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.elbetoAccessAppRadioButton.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.customDataRadioButton.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.optionsGroupControl)).EndInit();
			this.optionsGroupControl.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.allowOverwriteCheckEdit.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.ElbetoAccessAppGroup)).EndInit();
			this.ElbetoAccessAppGroup.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.legacyCredentialCheckEdit.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.sioAndLegacyCheckEdit.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.sioCredentialCheckEdit.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.groupControl2)).EndInit();
			this.groupControl2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.instructionTypeRadioGroup.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.customDataGroup)).EndInit();
			this.customDataGroup.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.formattedCustomAppCheckEdit.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.stdCustomAppCheckEdit.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.customControlsPanel)).EndInit();
			this.customControlsPanel.ResumeLayout(false);
			this.customControlsPanel.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.customDataPluginsComboBox.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.customNameTextEdit.Properties)).EndInit();
			this.formatParamDefWizardPage.ResumeLayout(false);
			this.memMapWizardPage.ResumeLayout(false);
			this.moveGenuineSoWizardPage.ResumeLayout(false);
			this.moveGenuineSoWizardPage.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.moveSoGroupControl)).EndInit();
			this.moveSoGroupControl.ResumeLayout(false);
			this.moveSoGroupControl.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.newSectorAuthKeyTypeComboBox.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.newSectorAuthKeyComboBox.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.newSoSectorNumComboBox.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.cardTypeComboBox.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.soOriginalSectorNumComboBox.Properties)).EndInit();
			this.ResumeLayout(false);

		}

		#endregion

		private DevExpress.XtraWizard.WizardControl wizardControl1;

		private DevExpress.XtraWizard.WelcomeWizardPage welcomeWizardPage1;

		private DevExpress.XtraWizard.WizardPage formatSelectWizardPage;

		private DevExpress.XtraWizard.CompletionWizardPage completionWizardPage1;

		private DevExpress.XtraEditors.GroupControl groupControl2;

		private DevExpress.XtraEditors.RadioGroup instructionTypeRadioGroup;

		private DevExpress.XtraEditors.GroupControl customDataGroup;

		private DevExpress.XtraWizard.WizardPage selectKeyWizardPage;

		private DevExpress.XtraEditors.GroupControl ElbetoAccessAppGroup;

		private DevExpress.XtraWizard.WizardPage formatParamDefWizardPage;

		private DevExpress.XtraEditors.ComboBoxEdit customDataPluginsComboBox;

		private DevExpress.XtraEditors.CheckEdit elbetoAccessAppRadioButton;
		private DevExpress.XtraEditors.CheckEdit customDataRadioButton;
		private DevExpress.XtraEditors.LabelControl labelControl2;
		private DevExpress.XtraEditors.LabelControl labelControl1;
		private DevExpress.XtraEditors.TextEdit customNameTextEdit;
		private DevExpress.XtraEditors.PanelControl customControlsPanel;
		private DevExpress.XtraWizard.WizardPage memMapWizardPage;
		private DevExpress.XtraEditors.CheckEdit sioAndLegacyCheckEdit;
		private DevExpress.XtraEditors.CheckEdit legacyCredentialCheckEdit;
		private DevExpress.XtraEditors.CheckEdit sioCredentialCheckEdit;
		private DevExpress.XtraEditors.CheckEdit allowOverwriteCheckEdit;
		private DevExpress.XtraEditors.GroupControl optionsGroupControl;
		private DevExpress.XtraEditors.GroupControl dataTypeGroupControl;
		private ELBETO.UniversalProgrammer.Core.FormatGridControl formatGridControl1;
		private MiFareMemoryMapControl miFareMemoryMapControl1;
		private DevExpress.XtraWizard.WizardPage moveGenuineSoWizardPage;
		private DevExpress.XtraEditors.LabelControl labelControl6;
		private DevExpress.XtraEditors.ComboBoxEdit cardTypeComboBox;
		private DevExpress.XtraEditors.LabelControl originalSoSectorLabel;
		private DevExpress.XtraEditors.ComboBoxEdit soOriginalSectorNumComboBox;
		private DevExpress.XtraEditors.LabelControl newSoSectorLabel;
		private DevExpress.XtraEditors.ComboBoxEdit newSoSectorNumComboBox;
		private DevExpress.XtraEditors.LabelControl labelControl4;
		private DevExpress.XtraEditors.ComboBoxEdit newSectorAuthKeyComboBox;
		private DevExpress.XtraEditors.GroupControl moveSoGroupControl;
		private DevExpress.XtraEditors.ComboBoxEdit newSectorAuthKeyTypeComboBox;
		private DevExpress.XtraEditors.LabelControl labelControl5;
		private DevExpress.XtraEditors.CheckEdit rdoReadCSN;
		private DevExpress.XtraEditors.CheckEdit formattedCustomAppCheckEdit;
		private DevExpress.XtraEditors.CheckEdit stdCustomAppCheckEdit;
		private DevExpress.XtraEditors.GroupControl formatControlsPanel;
		private DevExpress.XtraEditors.ListBoxControl formatSelectListBox;
		private DevExpress.XtraEditors.LabelControl elbetoAccessControlAppFormatLabel;
		private DevExpress.XtraEditors.HyperLinkEdit addFormatHyperLink;

		#region Members

		private ELBETO.UniversalProgrammer.Base.IFormatStore FormatStore
		{
			get
			{
				return formatGridControl1.FormatStore;
			}
			set
			{
				formatGridControl1.FormatStore = value;
			}
		}

		private ELBETO.UniversalProgrammer.Base.ITechnologyPlugin TechPlugin = null;
		private MiFareKeySetControl _keySetControl = null;

		private System.Data.DataTable _dtFormatParams = new System.Data.DataTable();

		private System.Collections.Generic.IList<ELBETO.UniversalProgrammer.Base.IWorkOrderInstruction> _previousWorkInstructions = null;

		private System.Collections.Generic.IList<ELBETO.UniversalProgrammer.Base.Key> _customKeys;

		private ELBETO.UniversalProgrammer.Base.Key DefaultTransportKey = new ELBETO.UniversalProgrammer.Base.Key { 
            KeyLabel = Properties.Resources.DefaultTransportKey, 
            OID = MiFareWorkInstruction.MIFARE_DEFAULT_NXP_TRANSPORT_KEY_A_OID 
        };

		private string _readerName;
		private ELBETO.UniversalProgrammer.Base.EncoderKeyReference _keyRef;

		#endregion

		#region Constructors

		/// <summary>
		/// Design-mode constructor
		/// </summary>
		public MiFareWorkOrderWizard()
		{
			InitializeComponent();
			DevExpress.LookAndFeel.UserLookAndFeel.Default.SkinName = "Blue";
		}

		/// <summary>
		/// Run-time constructor
		/// </summary>
		/// <param name="techPlugin">Technology plugin to use</param>
		/// <param name="previousWorkInstructions">Previously generated work order instructions</param>
		/// <param name="workOrderInstruction">the work order instruction data to start from</param>
		/// <param name="executeInfo">current state of the UPS/software</param>
		public MiFareWorkOrderWizard(ELBETO.UniversalProgrammer.Base.ITechnologyPlugin techPlugin,
										System.Collections.Generic.IList<ELBETO.UniversalProgrammer.Base.IWorkOrderInstruction> previousWorkInstructions,
										ELBETO.UniversalProgrammer.Base.IWorkOrderInstruction workOrderInstruction,
										ELBETO.UniversalProgrammer.Base.WorkOrderExecuteInfo executeInfo)
			: this()
		{
			try
			{
				_readerName = executeInfo.EncoderName;
				_keyRef = executeInfo.KeyRef;
				FormatStore = executeInfo.FormatStore;
				TechPlugin = techPlugin;
				WorkInstruction = workOrderInstruction;
				formatGridControl1.InstructionType = workOrderInstruction.InstructionType;
				formatGridControl1.PreviousWorkInstructions = previousWorkInstructions;
				foreach (ELBETO.UniversalProgrammer.Base.ICustomDataPlugin plugin in ELBETO.UniversalProgrammer.Base.CustomDataPluginManager.CustomDataPluginTable.Values)
				{

					customDataPluginsComboBox.Properties.Items.Add(plugin);
					if (plugin.PluginID == WorkInstruction.CustomInfo.PluginID)
					{
						customDataPluginsComboBox.SelectedItem = plugin;
					}
				}

				if (customDataPluginsComboBox.SelectedItem == null && customDataPluginsComboBox.Properties.Items.Count > 0)
				{
					customDataPluginsComboBox.SelectedIndex = 0;
				}
				formattedCustomAppCheckEdit.Checked = WorkInstruction.CustomInfo.UseHidAccessFormat;

				_previousWorkInstructions = previousWorkInstructions;
				miFareMemoryMapControl1.CredentialType = WorkInstruction.CredentialType;
				miFareMemoryMapControl1.DataType = WorkInstruction.DataType;
				FormatStore.LoadFormats();
				_keySetControl = new MiFareKeySetControl();
				_keySetControl.ReaderName = _readerName;
				_keySetControl.DataType = WorkInstruction.DataType;
				_keySetControl.ElbetoAccessCredentialType = WorkInstruction.CredentialType;
				_keySetControl.Control.Dock = System.Windows.Forms.DockStyle.Fill;
				_keySetControl.KeyRef = _keyRef;
				selectKeyWizardPage.Controls.Add(_keySetControl.Control);
				SetBasicWorkInstructionControls();
				miFareMemoryMapControl1.MemMapConfig = WorkInstruction.MemoryMapConfig;
				
				_keySetControl.KeySet = WorkInstruction.KeySet;
				if (ShowGenuineSoPage)
				{
					cardTypeComboBox.SelectedIndex = (GenuineSoInfo != null && GenuineSoInfo.CardType == MiFareCardType.MiFare1k) ? 0 : 1;
				}

				rdoReadCSN.Checked = workOrderInstruction.ReadCSNOnly;
			}
			catch (System.Exception e)
			{
                ELBETO.UniversalProgrammer.Base.Logging.Instance.LogException(this,
																			System.Diagnostics.TraceEventType.Error,
																			e);
			}
		}

		#endregion

		#region Properties

		public ELBETO.UniversalProgrammer.Base.IWorkOrderInstruction WorkInstruction { get; private set; }

		private string SelectedFormatName
		{
			get { return formatSelectListBox.SelectedItem as string; }
		}

		public ELBETO.UniversalProgrammer.Base.WorkInstructionType InstructionType
		{
			get
			{
				return formatGridControl1.InstructionType;
			}
			
			set
			{
				formatGridControl1.InstructionType = value;
			}
		}

		private ELBETO.UniversalProgrammer.Base.DataType DataType
		{
			get
			{
				return elbetoAccessAppRadioButton.Checked ? ELBETO.UniversalProgrammer.Base.DataType.OrgStandard : ELBETO.UniversalProgrammer.Base.DataType.Custom;
			}
		}

		private MiFareGenuineSoInfo GenuineSoInfo
		{
			get { return WorkInstruction != null ? (WorkInstruction as MiFareWorkInstruction).MifareGenuineSo : null; }
		}

		private bool ShowGenuineSoPage
		{
			get
			{
				return InstructionType == ELBETO.UniversalProgrammer.Base.WorkInstructionType.Move ||
					(InstructionType == ELBETO.UniversalProgrammer.Base.WorkInstructionType.Write ||
					InstructionType == ELBETO.UniversalProgrammer.Base.WorkInstructionType.Read) &&
					DataType == ELBETO.UniversalProgrammer.Base.DataType.OrgStandard &&
					!legacyCredentialCheckEdit.Checked;
			}
		}

		#endregion

		#region Methods

		private void SetBasicWorkInstructionControls()
		{
			// Formats
			formatSelectListBox.Items.Clear();
			formatSelectListBox.Items.AddRange(FormatStore.AvailableFormats.ToArray());

			// Credential Type
			switch (WorkInstruction.CredentialType)
			{
				case ELBETO.UniversalProgrammer.Base.CredentialType.Sio:
					sioCredentialCheckEdit.Checked = true;
					break;
				case ELBETO.UniversalProgrammer.Base.CredentialType.Legacy:
					legacyCredentialCheckEdit.Checked = true;
					break;
				case ELBETO.UniversalProgrammer.Base.CredentialType.SioAndLegacy:
					sioAndLegacyCheckEdit.Checked = true;
					break;
				default:
					break;
			}

			// DataType
			elbetoAccessAppRadioButton.Checked = WorkInstruction.DataType == ELBETO.UniversalProgrammer.Base.DataType.OrgStandard;
			customDataRadioButton.Checked = WorkInstruction.DataType == ELBETO.UniversalProgrammer.Base.DataType.Custom;
			allowOverwriteCheckEdit.Checked = WorkInstruction.AllowOverwriteExistingData;
			formattedCustomAppCheckEdit.Checked = WorkInstruction.CustomInfo.UseHidAccessFormat;

			//InstructionType
			instructionTypeRadioGroup.SelectedIndexChanged -= new System.EventHandler(instructionTypeRadioGroup_SelectedIndexChanged);
			instructionTypeRadioGroup.SelectedIndex = (int)WorkInstruction.InstructionType;
			instructionTypeRadioGroup.SelectedIndexChanged += new System.EventHandler(instructionTypeRadioGroup_SelectedIndexChanged);
			SetControlsEnabledForInstruction();

			if (formatSelectListBox.Items.Contains(WorkInstruction.FormatInfo.FormatName))
			{
				formatSelectListBox.SelectedItem = WorkInstruction.FormatInfo.FormatName;
			}
			else if (formatSelectListBox.Items.Count > 0)
			{
				formatSelectListBox.SelectedIndex = 0;
			}

			if (WorkInstruction.DataType == ELBETO.UniversalProgrammer.Base.DataType.Custom)
			{
				customNameTextEdit.Text = WorkInstruction.CustomInfo.FieldName;
			}
		}

		private bool IsCrcFormat(string formatName)
		{
			try
			{
				string numBits;
				ELBETO.PACSFormat.CDFFileParser parser = FormatStore.GetFormatInfo(formatName, out numBits);
				if (parser != null && parser.ActiveParityCount > 0)
				{
					for (int i = 0; i < parser.ActiveParityCount; i++)
					{
						if (parser.ParityBitMask[i].Contains("C") ||
							parser.ParityBitMask[i].Contains("c"))
						{
							return true;
						}
					}
				}

				return false;
			}
			catch
			{
				return false;
			}
		}

		private void AddFormat()
		{

			string[] FormatFileNames;

			switch (FormatStore.SelectAndInstallFormatFile(this, out FormatFileNames))
			{
				
				case ELBETO.PACSFormat.FormatInstallResult.Success:
					formatSelectListBox.Items.AddRange(FormatFileNames);
					break;
				case ELBETO.PACSFormat.FormatInstallResult.UnknownError:
					DevExpress.XtraEditors.XtraMessageBox.Show(Properties.Resources.UnknownError);
					break;
				
			}
		}

		private void InitializeGenuineSoWizardPage()
		{
			moveSoGroupControl.Visible = ShowGenuineSoPage && InstructionType == ELBETO.UniversalProgrammer.Base.WorkInstructionType.Move;
			soOriginalSectorNumComboBox.Enabled = ShowGenuineSoPage && InstructionType != ELBETO.UniversalProgrammer.Base.WorkInstructionType.Move;
			moveGenuineSoWizardPage.DescriptionText = InstructionType == ELBETO.UniversalProgrammer.Base.WorkInstructionType.Move ? 
				Properties.Resources.MoveSoWizardPageDescription :
				Properties.Resources.WriteSoWizardPageDescription;

			MiFareCardType currentCardType = cardTypeComboBox.SelectedIndex == 0 ? MiFareCardType.MiFare1k : MiFareCardType.MiFare4k;
			int lastSector = currentCardType == MiFareCardType.MiFare1k ? 15 : 39;
			soOriginalSectorNumComboBox.Properties.Items.Clear();
			newSoSectorNumComboBox.Properties.Items.Clear();
			newSectorAuthKeyComboBox.Properties.Items.Clear();

			// Don't allow sector detection when Writing Genuine SO
			if (InstructionType != ELBETO.UniversalProgrammer.Base.WorkInstructionType.Write)
			{
				soOriginalSectorNumComboBox.Properties.Items.Add(Properties.Resources.AutoDetect);
			}

			// need to add both sector numbers in both combo boxes as it is not known what type of card it will end up at execution
			for (int i = 1; i <= lastSector; i++)
			{
				soOriginalSectorNumComboBox.Properties.Items.Add(i);
				newSoSectorNumComboBox.Properties.Items.Add(i);
			}

			// load Key Lists in Key Combo Boxes
			newSectorAuthKeyComboBox.Properties.Items.Add(DefaultTransportKey);
			if (_customKeys == null)
			{
				_customKeys = _keyRef.GetAllCustomerKeysOfLength(6);
			}
			
			foreach (ELBETO.UniversalProgrammer.Base.Key key in _customKeys)
			{
				newSectorAuthKeyComboBox.Properties.Items.Add(key);
			}
			if (GenuineSoInfo != null)
			{
				if (InstructionType != ELBETO.UniversalProgrammer.Base.WorkInstructionType.Write &&
					GenuineSoInfo.AutoDetectSoLocation)
				{
					soOriginalSectorNumComboBox.SelectedIndex = 0;
				}
				else
				{
					soOriginalSectorNumComboBox.SelectedItem = soOriginalSectorNumComboBox.Properties.Items.Contains(GenuineSoInfo.SoSectorNumber) ? 
						GenuineSoInfo.SoSectorNumber : 
						MiFareWorkInstruction.DEFAULT_MIFARE_SO_APP_SECTOR;
				}

				newSoSectorNumComboBox.SelectedItem = newSoSectorNumComboBox.Properties.Items.Contains(GenuineSoInfo.MoveSoSectorNumber) ? GenuineSoInfo.MoveSoSectorNumber : 0;

				newSectorAuthKeyTypeComboBox.SelectedIndex = GenuineSoInfo.MoveSectorKeyType == HidGlobal.UniversalEncoder.Stubs.MifareProgrammer.MifareKeyType.A ? 0 : 1;
				newSectorAuthKeyComboBox.SelectedItem = DefaultTransportKey;

				foreach (ELBETO.UniversalProgrammer.Base.Key key in newSectorAuthKeyComboBox.Properties.Items)
				{
					if (key.OID == GenuineSoInfo.MoveSectorKeyOid)
					{
						newSectorAuthKeyComboBox.SelectedItem = key;
					}
				}
			}
		}

		private DevExpress.XtraWizard.BaseWizardPage GetNextValidPage(DevExpress.XtraWizard.BaseWizardPage page, DevExpress.XtraWizard.Direction direction)
		{
			if (direction == DevExpress.XtraWizard.Direction.Forward)
			{
				if (page == welcomeWizardPage1)
				{
					return formatSelectWizardPage;
				}
				if (page == formatSelectWizardPage)
				{
                    return PageIsActive(formatParamDefWizardPage) ? formatSelectWizardPage : GetNextValidPage(formatParamDefWizardPage, direction);
				}
				if (page == formatParamDefWizardPage)
				{
                    return PageIsActive(memMapWizardPage) ? memMapWizardPage : GetNextValidPage(memMapWizardPage, direction);
				}
                if (page == memMapWizardPage)
				{
                    return PageIsActive(selectKeyWizardPage) ? selectKeyWizardPage : GetNextValidPage(selectKeyWizardPage, direction);
				}
				if (page == selectKeyWizardPage)
				{
                    return PageIsActive(moveGenuineSoWizardPage) ? moveGenuineSoWizardPage : GetNextValidPage(moveGenuineSoWizardPage, direction);
				}
				
				return completionWizardPage1;
			}
			
			if (page == completionWizardPage1)
			{
                return PageIsActive(moveGenuineSoWizardPage) ? moveGenuineSoWizardPage : GetNextValidPage(moveGenuineSoWizardPage, direction);
			}
			if (page == moveGenuineSoWizardPage)
			{
                return PageIsActive(selectKeyWizardPage) ? selectKeyWizardPage : GetNextValidPage(selectKeyWizardPage, direction);
			}
			if (page == selectKeyWizardPage)
			{
                return PageIsActive(memMapWizardPage) ? memMapWizardPage : GetNextValidPage(memMapWizardPage, direction);
			}
			if (page == memMapWizardPage)
            {
                return PageIsActive(formatParamDefWizardPage) ? formatParamDefWizardPage : GetNextValidPage(formatParamDefWizardPage, direction);
            }
			if (page == formatParamDefWizardPage)
			{
                return PageIsActive(formatSelectWizardPage) ? formatSelectWizardPage : GetNextValidPage(formatSelectWizardPage, direction);
			}
			
			return welcomeWizardPage1;

		}

		private bool PageIsActive(DevExpress.XtraWizard.BaseWizardPage page)
		{
			if (page == formatParamDefWizardPage)
			{
				return InstructionType != ELBETO.UniversalProgrammer.Base.WorkInstructionType.Erase
						&& InstructionType != ELBETO.UniversalProgrammer.Base.WorkInstructionType.Move
						&& (!customDataRadioButton.Checked || formattedCustomAppCheckEdit.Checked);
				
			}
			if (page == memMapWizardPage)
			{
				return (InstructionType == ELBETO.UniversalProgrammer.Base.WorkInstructionType.Read || InstructionType == ELBETO.UniversalProgrammer.Base.WorkInstructionType.Write)
						&& (DataType == ELBETO.UniversalProgrammer.Base.DataType.Custom 
						|| miFareMemoryMapControl1 != null && !miFareMemoryMapControl1.SkipMemMapForHidAccessApp);
			}
			if (page == selectKeyWizardPage)
			{
				return InstructionType != ELBETO.UniversalProgrammer.Base.WorkInstructionType.Move;
			}
			if (page == moveGenuineSoWizardPage)
			{
				return ShowGenuineSoPage;
			}
			
			// all other pages are always active
			return true;
		}

		private void SetControlsEnabledForInstruction()
		{
			GenuineSoInfo.AutoDetectSoLocation = InstructionType != ELBETO.UniversalProgrammer.Base.WorkInstructionType.Write;
			ElbetoAccessAppGroup.Enabled = InstructionType != ELBETO.UniversalProgrammer.Base.WorkInstructionType.Move;
			optionsGroupControl.Enabled = elbetoAccessAppRadioButton.Checked && InstructionType == ELBETO.UniversalProgrammer.Base.WorkInstructionType.Write;
			formatControlsPanel.Enabled = dataTypeGroupControl.Enabled =
				(InstructionType == ELBETO.UniversalProgrammer.Base.WorkInstructionType.Read ||
				InstructionType == ELBETO.UniversalProgrammer.Base.WorkInstructionType.Write) &&
				(DataType == ELBETO.UniversalProgrammer.Base.DataType.OrgStandard || formattedCustomAppCheckEdit.Checked);
			miFareMemoryMapControl1.InstructionType = _keySetControl.InstructionType = InstructionType;
			rdoReadCSN.Enabled = InstructionType == ELBETO.UniversalProgrammer.Base.WorkInstructionType.Read;
		}
		#endregion

		private void wizardControl1_SelectedPageChanging(object sender, DevExpress.XtraWizard.WizardPageChangingEventArgs e)
		{
			if (!PageIsActive(e.Page))
			{
				e.Page = GetNextValidPage(e.Page, e.Direction);
			}

			if (e.Direction == DevExpress.XtraWizard.Direction.Forward)
			{
				if (e.Page == formatParamDefWizardPage)
				{
					if (InstructionType == ELBETO.UniversalProgrammer.Base.WorkInstructionType.Read && rdoReadCSN.Checked)
					{
						e.Page = completionWizardPage1;
					}
					else
					{
						formatParamDefWizardPage.DescriptionText = InstructionType == ELBETO.UniversalProgrammer.Base.WorkInstructionType.Read ?
							Properties.Resources.ReadOnlyFormatWizardDescription :
							Properties.Resources.DefineFormatParameterSpecifics;

						if (WorkInstruction.FormatInfo != null && WorkInstruction.FormatInfo.FormatName == SelectedFormatName)
						{
							// GetWorkInstruction is not possible, we do not want to do another Read-Only read from the reader for it
							formatGridControl1.SetSelectedFormat(WorkInstruction.FormatInfo);
						}
						else
						{
							if ((DataType == ELBETO.UniversalProgrammer.Base.DataType.OrgStandard &&
								string.IsNullOrEmpty(SelectedFormatName)) ||
								(DataType == ELBETO.UniversalProgrammer.Base.DataType.Custom && formattedCustomAppCheckEdit.Checked &&
								string.IsNullOrEmpty(SelectedFormatName)))
							{
								DevExpress.XtraEditors.XtraMessageBox.Show(
									Properties.Resources.NoFormatSelectedWarning,
									Properties.Resources.NoFormatSelectedCaption);
								e.Cancel = true;
								return;
							}

							string numBits = string.Empty;
							string formatName = formatSelectListBox.SelectedItem as string;
							formatGridControl1.SetSelectedFormat(
								new ELBETO.PACSFormat.Format(formatName, FormatStore.GetFormatFieldInfo(formatName, out numBits)));
						}
					}
				}
				else if (e.Page == moveGenuineSoWizardPage)
				{
					
					InitializeGenuineSoWizardPage();
				}
				else if (e.Page == completionWizardPage1)
				{
					if (_keySetControl != null)
					{
						if (_keySetControl.ValidateKeys())
						{
							WorkInstruction.KeySet = _keySetControl.KeySet;
						}
						else
						{
							e.Cancel = true;
						}
					}
				}

				if (e.PrevPage == formatParamDefWizardPage)
				{
					string errorMessage;
					if (!formatGridControl1.ValidateSelectedFormatParameters(out errorMessage))
					{
						DevExpress.XtraEditors.XtraMessageBox.Show(errorMessage, Properties.Resources.InvalidAction, System.Windows.Forms.MessageBoxButtons.OK,
							System.Windows.Forms.MessageBoxIcon.Asterisk);
						e.Cancel = true;
					}
				}
			}
            if (e.PrevPage == completionWizardPage1 && rdoReadCSN.Checked) e.Page = formatSelectWizardPage;  
		}

		private void wizardControl1_FinishClick(object sender, System.ComponentModel.CancelEventArgs e)
		{
			WorkInstruction.FormatInfo = formatGridControl1.SelectedFormat;
			WorkInstruction.InstructionType = InstructionType;
			WorkInstruction.CredentialType = sioCredentialCheckEdit.Checked ? 
				ELBETO.UniversalProgrammer.Base.CredentialType.Sio : 
					legacyCredentialCheckEdit.Checked ? 
					ELBETO.UniversalProgrammer.Base.CredentialType.Legacy :
					ELBETO.UniversalProgrammer.Base.CredentialType.SioAndLegacy;
			WorkInstruction.DataType = customDataRadioButton.Checked ? ELBETO.UniversalProgrammer.Base.DataType.Custom : ELBETO.UniversalProgrammer.Base.DataType.OrgStandard;
			WorkInstruction.CustomInfo = new ELBETO.UniversalProgrammer.Base.CustomDataInfo(customNameTextEdit.Text,
				customDataRadioButton.Checked && customDataPluginsComboBox.SelectedItem != null ? (customDataPluginsComboBox.SelectedItem as ELBETO.UniversalProgrammer.Base.ICustomDataPlugin).PluginID : 0,
				System.DBNull.Value, customDataRadioButton.Checked && formattedCustomAppCheckEdit.Checked);

			WorkInstruction.MemoryMapConfig = TechPlugin.SupportsMemoryMapping ? miFareMemoryMapControl1.MemMapConfig : null;

			WorkInstruction.AllowOverwriteExistingData = allowOverwriteCheckEdit.Checked;
			WorkInstruction.ReadCSNOnly = rdoReadCSN.Checked;
			if (GenuineSoInfo != null)
			{
				GenuineSoInfo.AutoDetectSoLocation = InstructionType != ELBETO.UniversalProgrammer.Base.WorkInstructionType.Write && (soOriginalSectorNumComboBox.SelectedIndex == 0);
				GenuineSoInfo.CardType = cardTypeComboBox.SelectedIndex == 0 ? MiFareCardType.MiFare1k : MiFareCardType.MiFare4k;
				GenuineSoInfo.SoSectorNumber = (soOriginalSectorNumComboBox.SelectedItem != null && soOriginalSectorNumComboBox.SelectedItem is int) ?
					(int)(soOriginalSectorNumComboBox.SelectedItem) :
					MiFareWorkInstruction.DEFAULT_MIFARE_SO_APP_SECTOR;
				GenuineSoInfo.MoveSoSectorNumber = (newSoSectorNumComboBox.SelectedItem != null && newSoSectorNumComboBox.SelectedItem is int) ?
					(int)(newSoSectorNumComboBox.SelectedItem):
					3;
				GenuineSoInfo.MoveSectorKeyType = newSectorAuthKeyTypeComboBox.SelectedIndex == 0 
                    ? HidGlobal.UniversalEncoder.Stubs.MifareProgrammer.MifareKeyType.A 
                    : HidGlobal.UniversalEncoder.Stubs.MifareProgrammer.MifareKeyType.B;
				GenuineSoInfo.MoveSectorKeyOid = (newSectorAuthKeyComboBox.SelectedItem != null && newSectorAuthKeyComboBox.SelectedItem is ELBETO.UniversalProgrammer.Base.Key) ?
					(newSectorAuthKeyComboBox.SelectedItem as ELBETO.UniversalProgrammer.Base.Key).OID :
					string.Empty;
			}
		}

		private void elbetoAccessAppRadioButton_CheckedChanged(object sender, System.EventArgs e)
		{
			formatControlsPanel.Enabled = elbetoAccessAppRadioButton.Checked || formattedCustomAppCheckEdit.Checked;
            ElbetoAccessAppGroup.Visible = elbetoAccessAppRadioButton.Checked;
			allowOverwriteCheckEdit.Enabled = elbetoAccessAppRadioButton.Checked && InstructionType == ELBETO.UniversalProgrammer.Base.WorkInstructionType.Write;
		}

		private void customDataRadioButton_CheckedChanged(object sender, System.EventArgs e)
		{
			miFareMemoryMapControl1.DataType = customDataRadioButton.Checked ? ELBETO.UniversalProgrammer.Base.DataType.Custom : ELBETO.UniversalProgrammer.Base.DataType.OrgStandard;
            if (_keySetControl != null)
                _keySetControl.DataType = customDataRadioButton.Checked ? ELBETO.UniversalProgrammer.Base.DataType.Custom : ELBETO.UniversalProgrammer.Base.DataType.OrgStandard;
            
			customDataGroup.Visible = customDataRadioButton.Checked;
			if (customDataRadioButton.Checked)
			{
				if (customNameTextEdit.Text.Length == 0)
				{
					customNameTextEdit.Text = "Custom_Field"; 
				}
			}
		}

		private void legacyCredentialCheckEdit_CheckedChanged(object sender, System.EventArgs e)
		{
			miFareMemoryMapControl1.CredentialType = ELBETO.UniversalProgrammer.Base.CredentialType.Legacy;
            _keySetControl.ElbetoAccessCredentialType = ELBETO.UniversalProgrammer.Base.CredentialType.Legacy;
		}

		private void sioCredentialCheckEdit_CheckedChanged(object sender, System.EventArgs e)
		{
			miFareMemoryMapControl1.CredentialType = ELBETO.UniversalProgrammer.Base.CredentialType.Sio;
            _keySetControl.ElbetoAccessCredentialType = ELBETO.UniversalProgrammer.Base.CredentialType.Sio;
		}

		private void sioAndLegacyCheckEdit_CheckedChanged(object sender, System.EventArgs e)
		{
			miFareMemoryMapControl1.CredentialType = ELBETO.UniversalProgrammer.Base.CredentialType.SioAndLegacy;
            _keySetControl.ElbetoAccessCredentialType = ELBETO.UniversalProgrammer.Base.CredentialType.SioAndLegacy;
		}

		private void instructionTypeRadioGroup_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			switch (instructionTypeRadioGroup.SelectedIndex)
			{
				case 0: InstructionType = ELBETO.UniversalProgrammer.Base.WorkInstructionType.Read; break;
				case 1:
					InstructionType = ELBETO.UniversalProgrammer.Base.WorkInstructionType.Write;
					if (rdoReadCSN.Checked) elbetoAccessAppRadioButton.Checked = true; 			
					break;
				case 2: InstructionType = ELBETO.UniversalProgrammer.Base.WorkInstructionType.Erase; break;
				case 3: 
					InstructionType = ELBETO.UniversalProgrammer.Base.WorkInstructionType.Move;
					if (rdoReadCSN.Checked) elbetoAccessAppRadioButton.Checked = true; 
					break;
			}

			// custom data is not supported in Sonitized cards
			if (InstructionType == ELBETO.UniversalProgrammer.Base.WorkInstructionType.Erase)
			{
				elbetoAccessAppRadioButton.Checked = true;
			}

			SetControlsEnabledForInstruction();
		}

		private void addFormatHyperLink_OpenLink(object sender, DevExpress.XtraEditors.Controls.OpenLinkEventArgs e)
		{
			AddFormat();
		}

        private void MiFareWorkOrderWizard_Shown(object sender, System.EventArgs e)
        {
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
        }

		private void cardTypeComboBox_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			
			InitializeGenuineSoWizardPage();
		}

		private void rdoReadCSN_CheckedChanged(object sender, System.EventArgs e)
		{
			ElbetoAccessAppGroup.Visible = elbetoAccessAppRadioButton.Checked;
			customDataGroup.Visible = customDataRadioButton.Checked;
		}

		private void addIeFormatHyperLink_OpenLink(object sender, DevExpress.XtraEditors.Controls.OpenLinkEventArgs e)
		{
			AddFormat();
		}

		private void stdCustomAppCheckEdit_CheckedChanged(object sender, System.EventArgs e)
		{
			formatControlsPanel.Enabled = elbetoAccessAppRadioButton.Checked || formattedCustomAppCheckEdit.Checked;			
		}

		private void formattedCustomAppCheckEdit_CheckedChanged(object sender, System.EventArgs e)
		{
			formatControlsPanel.Enabled = elbetoAccessAppRadioButton.Checked || formattedCustomAppCheckEdit.Checked;
		}

	}
}
