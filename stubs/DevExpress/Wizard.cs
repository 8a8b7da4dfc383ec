// Stand-in for the wizard control used by the work order wizard: a control that shows one page at
// a time under a header (page Text and DescriptionText), with Back, Next, Finish and Cancel
// buttons at the bottom. SelectedPageChanging comes before every Back/Next move and may redirect
// (e.Page) or cancel it. Finish raises FinishClick and then closes the form with DialogResult.OK;
// Cancel closes it with DialogResult.Cancel.
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.XtraWizard
{
    public enum Direction { Forward, Backward }

    public delegate void WizardPageChangingEventHandler(object sender, WizardPageChangingEventArgs e);

    public class WizardPageChangingEventArgs : CancelEventArgs
    {
        public WizardPageChangingEventArgs(BaseWizardPage prevPage, BaseWizardPage page, Direction direction)
        {
            PrevPage = prevPage;
            Page = page;
            Direction = direction;
        }
        public BaseWizardPage PrevPage { get; }
        /// <summary>The page about to be shown; a handler may set another one.</summary>
        public BaseWizardPage Page { get; set; }
        public Direction Direction { get; }
    }

    public class BaseWizardPage : Panel
    {
        private string _descriptionText = string.Empty;

        public string DescriptionText
        {
            get { return _descriptionText; }
            set
            {
                _descriptionText = value ?? string.Empty;
                (Parent as WizardControl)?.UpdateHeader();
            }
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            (Parent as WizardControl)?.UpdateHeader();
        }
    }

    public class WizardPage : BaseWizardPage { }
    /// <summary>
    /// Welcome and completion pages in this stub are plain panels under the same header as interior
    /// pages. DevExpress gives these two page kinds their own layout, which differs from interior
    /// wizard pages.
    /// </summary>
    public class WelcomeWizardPage : BaseWizardPage { }
    public class CompletionWizardPage : BaseWizardPage { }

    public class WizardPageCollection : Collection<BaseWizardPage>
    {
        private readonly WizardControl _owner;
        internal WizardPageCollection(WizardControl owner) { _owner = owner; }

        public void AddRange(BaseWizardPage[] pages)
        {
            foreach (BaseWizardPage page in pages)
                Add(page);
        }

        protected override void InsertItem(int index, BaseWizardPage item)
        {
            base.InsertItem(index, item);
            if (_owner.SelectedPage == null)
                _owner.SelectedPage = item;
            else
                _owner.UpdateHeader();
        }
    }

    public class WizardControl : Control, ISupportInitialize
    {
        private readonly Label _title = new Label { AutoSize = false, Dock = DockStyle.Top, Height = 24 };
        private readonly Label _description = new Label { AutoSize = false, Dock = DockStyle.Fill };
        private BaseWizardPage _selectedPage;

        public WizardControl()
        {
            Pages = new WizardPageCollection(this);
            _title.Font = new Font(Font, FontStyle.Bold);

            var header = new Panel { Dock = DockStyle.Top, Height = 64, BackColor = SystemColors.Window, Padding = new Padding(12, 8, 12, 4) };
            header.Controls.Add(_description);
            header.Controls.Add(_title);

            var footer = new Panel { Dock = DockStyle.Bottom, Height = 44 };
            BackButton = MakeButton(footer, "Back", "< Back", 3, (s, e) => ClickBack());
            NextButton = MakeButton(footer, "Next", "Next >", 2, (s, e) => ClickNext());
            FinishButton = MakeButton(footer, "Finish", "Finish", 2, (s, e) => ClickFinish());
            CancelButton = MakeButton(footer, "Cancel", "Cancel", 1, (s, e) => ClickCancel());
            footer.Layout += (s, e) =>
            {
                foreach (Control b in footer.Controls)
                    b.Location = new Point(footer.ClientSize.Width - 10 - (int)b.Tag * 88, 9);
            };

            Controls.Add(header);
            Controls.Add(footer);
        }

        public WizardPageCollection Pages { get; }
        /// <summary>
        /// Stored only: this stub draws no wizard image, whereas the DevExpress wizard uses this
        /// setting to lay out its image.
        /// </summary>
        public ImageLayout ImageLayout { get; set; }
        public Button BackButton { get; }
        public Button NextButton { get; }
        public Button FinishButton { get; }
        public Button CancelButton { get; }

        public event WizardPageChangingEventHandler SelectedPageChanging;
        public event CancelEventHandler FinishClick;

        /// <summary>The page shown. Setting it shows that page directly (no SelectedPageChanging).</summary>
        public BaseWizardPage SelectedPage
        {
            get { return _selectedPage; }
            set
            {
                if (value == null || value == _selectedPage)
                    return;
                _selectedPage = value;
                foreach (Control c in Controls)
                    if (c is BaseWizardPage)
                        c.Visible = c == value;
                UpdateHeader();
            }
        }

        public void BeginInit() { }
        public void EndInit() { }

        /// <summary>Presses Next (on the last page: Finish).</summary>
        public void ClickNext()
        {
            int index = Pages.IndexOf(_selectedPage);
            if (index >= Pages.Count - 1)
                ClickFinish();
            else
                GoTo(Pages[index + 1], Direction.Forward);
        }

        /// <summary>Presses Back; nothing happens on the first page.</summary>
        public void ClickBack()
        {
            int index = Pages.IndexOf(_selectedPage);
            if (index > 0)
                GoTo(Pages[index - 1], Direction.Backward);
        }

        /// <summary>Presses Finish; only the last page offers it.</summary>
        public void ClickFinish()
        {
            if (Pages.Count == 0 || _selectedPage != Pages[Pages.Count - 1])
                return;
            var e = new CancelEventArgs();
            FinishClick?.Invoke(this, e);
            if (!e.Cancel)
                CloseForm(DialogResult.OK);
        }

        public void ClickCancel()
        {
            CloseForm(DialogResult.Cancel);
        }

        private void GoTo(BaseWizardPage page, Direction direction)
        {
            var e = new WizardPageChangingEventArgs(_selectedPage, page, direction);
            SelectedPageChanging?.Invoke(this, e);
            if (!e.Cancel)
                SelectedPage = e.Page;
        }

        private void CloseForm(DialogResult result)
        {
            Form form = FindForm();
            if (form == null)
                return;
            form.DialogResult = result;
            if (!form.Modal)
                form.Close();
        }

        internal void UpdateHeader()
        {
            _title.Text = _selectedPage != null ? _selectedPage.Text : string.Empty;
            _description.Text = _selectedPage != null ? _selectedPage.DescriptionText : string.Empty;
            int index = Pages.IndexOf(_selectedPage);
            bool last = index >= 0 && index == Pages.Count - 1;
            BackButton.Enabled = index > 0;
            NextButton.Visible = !last;
            FinishButton.Visible = last;
        }

        /// <summary>Pages go below the header and footer in the z-order so that they fill the space left.</summary>
        protected override void OnControlAdded(ControlEventArgs e)
        {
            base.OnControlAdded(e);
            if (e.Control is BaseWizardPage)
            {
                e.Control.Dock = DockStyle.Fill;
                e.Control.Visible = e.Control == _selectedPage;
                Controls.SetChildIndex(e.Control, 0);
            }
        }

        private static Button MakeButton(Control footer, string name, string text, int slot, EventHandler click)
        {
            var button = new Button { Name = name, AccessibleName = name, Text = text, Size = new Size(80, 26), Tag = slot };
            button.Click += click;
            footer.Controls.Add(button);
            return button;
        }
    }
}
