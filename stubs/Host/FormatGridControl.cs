// Stand-in for the host program's format grid: shows the fields of the selected format and lets
// the user enter their values (parity fields are computed, so not editable).
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using ELBETO.PACSFormat;
using ELBETO.UniversalProgrammer.Base;

namespace ELBETO.UniversalProgrammer.Core
{
    public class FormatGridControl : UserControl
    {
        private readonly DataGridView _grid;
        private Format _format;
        private WorkInstructionType _instructionType = WorkInstructionType.Write;

        public FormatGridControl()
        {
            _grid = new DataGridView
            {
                Dock = DockStyle.Fill,
                AllowUserToAddRows = false,
                AllowUserToDeleteRows = false,
                RowHeadersVisible = false,
                AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill
            };
            _grid.Columns.Add("Field", "Field");
            _grid.Columns.Add("StartBit", "First bit");
            _grid.Columns.Add("Length", "Bits");
            _grid.Columns.Add("Value", "Value");
            for (int i = 0; i < 3; i++)
                _grid.Columns[i].ReadOnly = true;
            Controls.Add(_grid);
            SelectedFormatName = string.Empty;
        }

        public IFormatStore FormatStore { get; set; }

        public IList<IWorkOrderInstruction> PreviousWorkInstructions { get; set; }

        public string SelectedFormatName { get; set; }

        /// <summary>For Read the values are not needed: they are shown read-only and not checked.</summary>
        public WorkInstructionType InstructionType
        {
            get { return _instructionType; }
            set
            {
                if (_format != null)
                    _format = SelectedFormat; // keep the values entered so far
                _instructionType = value;
                FillGrid();
            }
        }

        /// <summary>Shows a copy of the format and its values.</summary>
        public void SetSelectedFormat(Format format)
        {
            _format = format == null ? null : format.Clone();
            SelectedFormatName = format == null ? string.Empty : format.FormatName;
            FillGrid();
        }

        /// <summary>The selected format with the values entered (a new object each time).</summary>
        public Format SelectedFormat
        {
            get
            {
                if (_format == null)
                    return new Format(SelectedFormatName, new List<FormatParameter>());
                _grid.EndEdit();
                Format result = _format.Clone();
                foreach (DataGridViewRow row in _grid.Rows)
                {
                    var p = result.Parameters[(int)row.Tag];
                    if (p.Parity == ParityType.None)
                        p.Value = ((row.Cells["Value"].Value as string) ?? string.Empty).Trim();
                }
                return result;
            }
        }

        /// <summary>False, with a message, when a value is missing, not a number or too big for its field.</summary>
        public bool ValidateSelectedFormatParameters(out string errorMessage)
        {
            errorMessage = string.Empty;
            if (_instructionType == WorkInstructionType.Read)
                return true;
            foreach (FormatParameter p in SelectedFormat.Parameters.Where(p => p.Parity == ParityType.None))
            {
                ulong number;
                if (string.IsNullOrEmpty(p.Value))
                {
                    errorMessage = string.Format("Enter a value for field {0}.", p.Name);
                    return false;
                }
                if (!p.TryGetNumber(out number, out errorMessage))
                    return false;
            }
            return true;
        }

        private void FillGrid()
        {
            _grid.Rows.Clear();
            _grid.Columns["Value"].ReadOnly = _instructionType == WorkInstructionType.Read;
            if (_format == null)
                return;
            for (int i = 0; i < _format.Parameters.Count; i++)
            {
                FormatParameter p = _format.Parameters[i];
                bool parity = p.Parity != ParityType.None;
                int index = _grid.Rows.Add(p.Name, p.StartBit, p.Length, parity ? "(" + p.Parity + " parity)" : p.Value);
                DataGridViewRow row = _grid.Rows[index];
                row.Tag = i;
                if (parity)
                    row.Cells["Value"].ReadOnly = true;
            }
        }
    }
}
