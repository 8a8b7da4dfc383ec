// Screen jobs 22-24 (JOBS.md): the work-order wizard through the example host, the key-set page
// and the memory-map page, each driven through its controls (run under Xvfb).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraWizard;
using ELBETO.UniversalProgrammer.Base;
using ELBETO.UniversalProgrammer.MiFareUniversalPlugin;
using Example;
using HidGlobal.UniversalEncoder.Stubs.MifareProgrammer;
using Xunit;
using DB = HidGlobal.Smartcard.CardEdge.Mifare.DataBlockAccessCondition;
using TB = HidGlobal.Smartcard.CardEdge.Mifare.TrailerBlockAccessCondition;

/// <summary>
/// The class sits outside any namespace and drives real WinForms and DevExpress controls.
/// XtraMessageBox's Handler is replaced for each test instance.
/// </summary>
public class ScreenTests : IDisposable
{
    /// <summary>
    /// Two key OIDs that the key-set test expects to see in the combo boxes and in the returned key
    /// set.
    /// </summary>
    private const string C1 = "2B0601040181E438010102010D010001", C2 = "2B0601040181E438010102010D010002";
    /// <summary>
    /// The memory-map control's config is a non-public instance property. Reflection sets it before
    /// Load and reads it back in Summary.
    /// </summary>
    private static readonly PropertyInfo MemMap = typeof(MiFareMemoryMapControl).GetProperty("MemMapConfig", BindingFlags.NonPublic | BindingFlags.Instance);
    private readonly List<string> warnings = new List<string>();

    /// <summary>
    /// Every message box is recorded and answered with OK instead of opening a modal window. The
    /// tests then count warnings to check that exactly one was refused.
    /// </summary>
    public ScreenTests() { XtraMessageBox.Handler = (text, caption) => { warnings.Add(text); return DialogResult.OK; }; }

    /// <summary>
    /// The handler is cleared after each test, so a later test does not write into this instance's
    /// list.
    /// </summary>
    public void Dispose() => XtraMessageBox.Handler = null;

    [Fact]
    public void ScreenWizardFinishesWithChoicesAndCancelGivesNull()
    {
        // Each run uses its own temporary directory. The reader sample is copied there so the
        // wizard never touches the sample files.
        string dir = Path.Combine(Path.GetTempPath(), "screen-" + Guid.NewGuid().ToString("N")), reader = Path.Combine(dir, "blank1k.txt");
        Directory.CreateDirectory(dir);
        File.Copy(Sample("readers", "blank1k.txt"), reader);
        var host = new ExampleHost(Path.Combine(dir, "programdata"), Sample("keys.txt"), Sample("formats"));
        var pages = new List<string>();
        // The script runs while the modal wizard is open; RunWizard calls it from a timer.
        IWorkOrderInstruction edited = RunWizard(host, host.Load(Sample("workorders", "write-sio.xml")), reader, w =>
        {
            var formats = Find<ListBoxControl>(w, "formatSelectListBox");
            // The loaded write-sio order must open with instruction type index 1 and with SIO
            // credential and access application checked.
            Assert.Equal(1, Find<RadioGroup>(w, "instructionTypeRadioGroup").SelectedIndex);
            Assert.True(Find<CheckEdit>(w, "sioCredentialCheckEdit").Checked && Find<CheckEdit>(w, "elbetoAccessAppRadioButton").Checked);
            Assert.Equal("26bit Standard", formats.SelectedItem);
            Find<CheckEdit>(w, "legacyCredentialCheckEdit").Checked = true;
            w.ClickNext();
            // Clearing the format selection makes Next refuse with one warning and stay on the
            // format page. Reselecting the format then lets the walk continue.
            formats.SelectedIndex = -1;
            w.ClickNext();
            Assert.Single(warnings);
            Assert.Equal("formatSelectWizardPage", w.SelectedPage.Name);
            formats.SelectedItem = "26bit Standard";
            Walk(w, pages);
            w.ClickFinish();
        });
        // Legacy: no genuine SO page; access data: no memory-map page.
        Assert.Equal(new[] { "formatSelectWizardPage", "formatParamDefWizardPage", "selectKeyWizardPage", "completionWizardPage1" }, pages);
        Assert.Equal(Tuple.Create(WorkInstructionType.Write, DataType.OrgStandard, CredentialType.Legacy, "26bit Standard"),
            Tuple.Create(edited.InstructionType, edited.DataType, edited.CredentialType, edited.FormatInfo.FormatName));
        // The card number comes back unchanged from the loaded write-sio order.
        Assert.Equal("12345", edited.FormatInfo.Parameters.Single(p => p.Name == "Card Number").Value);
        Assert.Equal("Standard", Assert.IsType<MiFareKeySet>(edited.KeySet).HidAccessKeySetConfig);

        // A stored custom order comes back with exactly its stored memory map.
        pages.Clear();
        IWorkOrderInstruction custom = RunWizard(host, host.Load(Sample("workorders", "write-custom.xml")), reader, w => { Walk(w, pages); w.ClickFinish(); });
        Assert.Equal(new[] { "welcomeWizardPage1", "formatSelectWizardPage", "memMapWizardPage", "selectKeyWizardPage", "completionWizardPage1" }, pages);
        // The custom order's three stored locations come back as sector.block pairs, exactly as
        // stored.
        Assert.Equal("4.0 4.1 5.0", string.Join(" ", ((MiFareMemoryMapConfig)custom.MemoryMapConfig).SelectedMemoryLocations.Select(l => l.SectorNumber + "." + l.StartBlockNumber)));
        // A write on sector 1 (the first item: writing offers no auto-detect) keeps that sector.
        var sector1 = (MiFareWorkInstruction)host.Load(Sample("workorders", "write-sio.xml"));
        sector1.MifareGenuineSo.SoSectorNumber = 1;
        pages.Clear();
        var so = ((MiFareWorkInstruction)RunWizard(host, sector1, reader, w => { Walk(w, pages); w.ClickFinish(); })).MifareGenuineSo;
        Assert.Equal("1 False", $"{so.SoSectorNumber} {so.AutoDetectSoLocation}");
        // Cancel makes EditWorkOrderInstruction return null.
        Assert.Null(RunWizard(host, host.Plugin.CreateWorkOrderInstruction(), reader, w => w.ClickCancel()));
        Directory.Delete(dir, true);
    }

    [Fact]
    public void ScreenKeySetControlListsRestoresAndGivesBackKeys()
    {
        EncoderKeyReference keyRef = EncoderKeyReference.Load(Sample("keys.txt"));
        var access = new MiFareKeySetControl();
        // The properties are set inside the setup action, so they are in place before the control
        // is added and its Load runs.
        using (Hosted(access, () =>
        {
            (access.DataType, access.ElbetoAccessCredentialType, access.KeyRef) = (DataType.OrgStandard, CredentialType.Sio, keyRef);
            access.InstructionType = WorkInstructionType.Write;
            access.KeySet = new MiFareKeySet { HidAccessKeySetConfig = "Site1", AuthKeyA = new Key { OID = C2 } };
        }))
        {
            ComboBoxEdit sets = Find<ComboBoxEdit>(access, "ddlKeySet"), authA = Find<ComboBoxEdit>(access, "authKeyAComboBox");
            // The key-set list offers Custom first, then the store's sets.
            Assert.Equal(new object[] { "Custom", "Standard", "Site1" }, sets.Properties.Items.Cast<object>());
            Assert.Equal(new[] { "2B0601040181E438010102010B010101", C1, C2 }, authA.Properties.Items.Cast<Key>().Select(k => k.OID));
            // The combos show the given key set: Site1, with C2 as key A.
            Assert.Equal(Tuple.Create("Site1", C2), Tuple.Create((string)sets.SelectedItem, ((Key)authA.SelectedItem).OID));
            // With a named set, both key panels are disabled. Choosing Custom enables the auth-key
            // panel.
            Assert.False(On(access, "authKeyPanel") || On(access, "changeKeysPanel"));
            sets.SelectedItem = "Custom";
            Assert.True(On(access, "authKeyPanel"));
            Find<ComboBoxEdit>(access, "authKeyBComboBox").SelectedIndex = 1;
            var keys = Assert.IsType<MiFareKeySet>(access.KeySet);
            Assert.Equal(Tuple.Create("Custom", ElbetoAccessAppKeyType.Standard, C2, C1),
                Tuple.Create(keys.HidAccessKeySetConfig, keys.ElbetoAccessKeyType, keys.AuthKeyA.OID, keys.AuthKeyB.OID));
        }

        var custom = new MiFareKeySetControl();
        using (Hosted(custom, () =>
        {
            (custom.DataType, custom.KeyRef, custom.InstructionType) = (DataType.Custom, keyRef, WorkInstructionType.Write);
            custom.KeySet = new MiFareKeySet { OverwriteExistingKeys = true, ChangeKeyA = new Key { OID = C1 } };
        }))
        {
            var overwrite = Find<CheckEdit>(custom, "overwriteKeysCheckEdit");
            var encryptionKey = Find<ComboBoxEdit>(custom, "ddlEncryptionKey");
            // For custom data, overwriting keys enables both key panels, and no key-set list is
            // enabled.
            Assert.True(overwrite.Checked && On(custom, "authKeyPanel") && On(custom, "changeKeysPanel") && !On(custom, "ddlKeySet"));
            Assert.Equal(new object[] { "Customer Key 1", "Customer Key 2" }, encryptionKey.Properties.Items.Cast<object>());
            // Choosing encryption type index 1 enables the encryption-key list.
            Find<ComboBoxEdit>(custom, "ddlEncryptionType").SelectedIndex = 1;
            Assert.True(encryptionKey.Enabled);
            encryptionKey.SelectedItem = "Customer Key 2";
            var keys = Assert.IsType<MiFareKeySet>(custom.KeySet);
            Assert.Equal(Tuple.Create(ElbetoAccessAppKeyType.Custom, true, C1, C2),
                Tuple.Create(keys.ElbetoAccessKeyType, keys.OverwriteExistingKeys, keys.ChangeKeyA.OID, keys.EncryptionKey.OID));
            // Clearing the overwrite box disables the change-keys panel again. Switching to Read
            // then disables the MAD key B choice.
            overwrite.Checked = false;
            Assert.False(On(custom, "changeKeysPanel"));
            custom.InstructionType = WorkInstructionType.Read;
            Assert.False(On(custom, "madKeyBComboBox"));
        }
    }

    [Fact]
    public void ScreenMemoryMapControlSelectsWarnsGivesBackAndRestores()
    {
        var map = new MiFareMemoryMapControl();
        using (Hosted(map, () => { map.DataType = DataType.Custom; map.InstructionType = WorkInstructionType.Write; MemMap.SetValue(map, new MiFareMemoryMapConfig()); }))
        {
            var tree = Find<TreeList>(map, "memMapTreeList");
            TreeListNode[] sectors = tree.Nodes[0].Nodes.Cast<TreeListNode>().ToArray();
            // A 1k card lists sectors 1 to 15, and each sector's third child is Block_2.
            Assert.Equal(Enumerable.Range(1, 15).Select(s => "Sector_" + s), sectors.Select(n => n.Text));
            Assert.All(sectors, s => Assert.Equal("Block_2", s.Nodes[2].Text));
            tree.ClickNode(sectors[1].Nodes[0]);
            tree.ClickNode(sectors[2].Nodes[1], Keys.Control);
            tree.ClickNode(sectors[4], Keys.Control);
            var block = Find<ComboBoxEdit>(map, "blockAccessComboBox");
            block.SelectedIndex = (int)DB.AKey_Write_BKey_Write; // refused beside the factory trailer access
            // The refusal raises one warning and puts the combo back to its earlier choice.
            Assert.Single(warnings);
            Assert.Equal((int)DB.AKey_Read_Write_BKey_Read_Write, block.SelectedIndex);
            block.SelectedIndex = (int)DB.AKey_Read_Only_BKey_Read_Write;
            // Trailer-key index 1 comes back as B in the summary.
            Find<ComboBoxEdit>(map, "authKeySectorTrailerComboBox").SelectedIndex = 1;
            Find<CheckEdit>(map, "modSectorTrailerCheckEdit").Checked = true;
            Find<CheckEdit>(map, "updateMadCheckBox").Checked = true;
            Assert.True(On(map, "changeAccessConditionsGroup") && On(map, "madAppIDTextBox"));
            // Text "48D3" becomes MadApplicationID 0x48D3, which the summary prints in hex as
            // 48D3.
            Find<Control>(map, "madAppIDTextBox").Text = "48D3";
            Assert.Equal("MiFare1k True True 48D3: 2.0 3.1 5.0 5.1 5.2 / AKey_Read_Only_BKey_Read_Write AKey_Read_Write_BKey_Read_Only B", Summary(map));
        }

        // A stored 4k config with one location in sector 33 covering blocks 2 to 4, with MAD
        // update on and ID 0xFF.
        var stored = new MiFareMemoryMapConfig
        {
            CardType = MiFareCardType.MiFare4k, UpdateMad = true, MadApplicationID = 0xFF,
            SelectedMemoryLocations = new[] { new MiFareMemoryMapLocation(33, 2, 4) { BlockAccess = DB.AKey_Write_BKey_Write, SectorTrailerAccess = TB.BKey_Read_Write, AuthKeySectorTrailer = MifareKeyType.B } }
        };
        var restored = new MiFareMemoryMapControl();
        using (Hosted(restored, () => { restored.DataType = DataType.Custom; restored.InstructionType = WorkInstructionType.Write; MemMap.SetValue(restored, stored); }))
        {
            TreeListNode[] sectors = Find<TreeList>(restored, "memMapTreeList").Nodes[0].Nodes.Cast<TreeListNode>().ToArray();
            Assert.Equal(Enumerable.Range(1, 39).Select(s => "Sector_" + s), sectors.Select(n => n.Text));
            Assert.Equal(15, sectors.Last().Nodes.Count);
            // The text box shows the ID padded to four hex digits, while the summary's X format
            // gives "FF".
            Assert.Equal("00FF", Find<Control>(restored, "madAppIDTextBox").Text);
            // The restored range 33.2-4 comes back as three one-block locations, and trailer
            // modification is off.
            Assert.Equal("MiFare4k False True FF: 33.2 33.3 33.4 / AKey_Write_BKey_Write BKey_Read_Write B", Summary(restored));
        }
        Assert.Single(warnings);
    }

    // EditWorkOrderInstruction as the example host calls it; the script drives the modal wizard from a timer.
    private static IWorkOrderInstruction RunWizard(ExampleHost host, IWorkOrderInstruction order, string reader, Action<WizardControl> script)
    {
        // The script's exception is stored here and rethrown after the modal call returns, since
        // it is thrown inside the message loop.
        Exception error = null;
        using (var timer = new Timer { Interval = 50 })
        {
            // The tick runs on the UI thread inside the wizard's modal loop. Ticks before the
            // wizard is visible do nothing.
            timer.Tick += (s, e) =>
            {
                Form wizard = Application.OpenForms.OfType<MiFareWorkOrderWizard>().FirstOrDefault(f => f.Visible);
                if (wizard == null)
                    return;
                // The timer stops before the script runs, so the script runs only once.
                timer.Stop();
                try { script(Find<WizardControl>(wizard, "wizardControl1")); }
                catch (Exception ex) { error = ex; }
                // If the script neither finished nor cancelled, the wizard is cancelled so the
                // modal call returns. The test then fails with "wizard left open" unless an
                // earlier error is already recorded.
                if (wizard.DialogResult == DialogResult.None)
                    (error, wizard.DialogResult) = (error ?? new InvalidOperationException("wizard left open"), DialogResult.Cancel);
            };
            timer.Start();
            IWorkOrderInstruction result = host.Plugin.EditWorkOrderInstruction(new List<IWorkOrderInstruction>(), order, host.ExecuteInfo(reader, TextWriter.Null));
            if (error != null)
                ExceptionDispatchInfo.Capture(error).Throw();
            return result;
        }
    }

    private static void Walk(WizardControl wizard, List<string> pages)
    {
        pages.Add(wizard.SelectedPage.Name);
        // The walk stops on the last page, or after 10 pages if Next keeps failing to reach it.
        while (wizard.SelectedPage != wizard.Pages[wizard.Pages.Count - 1] && pages.Count < 10)
        {
            wizard.ClickNext();
            pages.Add(wizard.SelectedPage.Name);
        }
    }

    // The control in a shown form, set up before its Load as the wizard does.
    private static Form Hosted(Control control, Action setup)
    {
        var form = new Form { Width = 900, Height = 700 };
        // setup runs before the control joins the form, and Show plus DoEvents let Load and the
        // first layout run before the test drives it.
        setup();
        form.Controls.Add(control);
        form.Show();
        Application.DoEvents();
        return form;
    }

    /// <summary>
    /// The search is recursive, and Single requires exactly one control with that name.
    /// </summary>
    private static T Find<T>(Control root, string name) where T : Control => (T)root.Controls.Find(name, true).Single();

    private static bool On(Control root, string name) => Find<Control>(root, name).Enabled;

    // The MiFareMemoryMapConfig the control gives back: its settings, one-block locations, their distinct access settings.
    private static string Summary(MiFareMemoryMapControl control)
    {
        // Summary reads the config the control has built, not the one given to it, so it shows
        // what the control returns.
        var c = (MiFareMemoryMapConfig)MemMap.GetValue(control);
        IEnumerable<MiFareMemoryMapLocation> all = c.SelectedMemoryLocations;
        // One-block locations print as sector.block. The access settings are de-duplicated and
        // joined with " | ", so one uniform setting prints once.
        return $"{c.CardType} {c.ModifySectorTrailerAccessConditions} {c.UpdateMad} {c.MadApplicationID:X}: " +
            string.Join(" ", all.Select(l => l.SectorNumber + "." + l.StartBlockNumber + (l.EndBlockNumber == l.StartBlockNumber ? "" : "-" + l.EndBlockNumber))) +
            " / " + string.Join(" | ", all.Select(l => $"{l.BlockAccess} {l.SectorTrailerAccess} {l.AuthKeySectorTrailer}").Distinct());
    }

    private static string Sample(params string[] parts)
    {
        string dir = AppDomain.CurrentDomain.BaseDirectory; // not Assembly.Location: xunit shadow-copies it
        // The search walks up from the base directory until it finds a directory containing
        // stubs/samples. dir becomes null if it reaches the root without finding one.
        while (dir != null && !Directory.Exists(Path.Combine(dir, "stubs", "samples")))
            dir = Path.GetDirectoryName(dir);
        return Path.Combine(new[] { dir, "stubs", "samples" }.Concat(parts).ToArray());
    }
}
