// Stand-in for the tree list control used by the memory map screen: a TreeView with one text
// column, node tags, per-node values, and its own multi-selection (shown through the node colours
// that NodeCellStyle hands out). A click selects only the clicked node; Ctrl+click toggles it
// when OptionsSelection.MultiSelect is set. The clicked node is the FocusedNode before MouseUp.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;

namespace DevExpress.XtraTreeList.Columns
{
    public class TreeListColumn
    {
        public string Caption { get; set; }
        public string FieldName { get; set; }
        public string Name { get; set; }
    }

    public class TreeListColumnCollection : List<TreeListColumn> { }
}

namespace DevExpress.XtraTreeList.Nodes
{
    public class TreeListNode : TreeNode
    {
        private readonly TreeList _owner;
        private readonly object[] _values;

        internal TreeListNode(TreeList owner, int id, object[] values)
        {
            _owner = owner;
            Id = id;
            _values = values != null ? (object[])values.Clone() : new object[0];
            Text = _values.Length > 0 && _values[0] != null ? _values[0].ToString() : string.Empty;
            Nodes = new TreeListNodes(owner, base.Nodes);
        }

        public int Id { get; }
        public new TreeListNodes Nodes { get; }

        /// <summary>In the tree list's Selection; setting it adds or removes the node there.</summary>
        public bool Selected
        {
            get { return _owner.Selection.Contains(this); }
            set { _owner.SetSelected(this, value); }
        }

        /// <summary>Sets a cell value; column 0 is the text shown.</summary>
        public void SetValue(int columnIndex, object value)
        {
            if (columnIndex >= 0 && columnIndex < _values.Length)
                _values[columnIndex] = value;
            if (columnIndex == 0)
                Text = value != null ? value.ToString() : string.Empty;
        }
    }

    public class TreeListNodes : IEnumerable
    {
        private readonly TreeList _owner;
        private readonly TreeNodeCollection _inner;

        internal TreeListNodes(TreeList owner, TreeNodeCollection inner)
        {
            _owner = owner;
            _inner = inner;
        }

        public int Count { get { return _inner.Count; } }
        public TreeListNode this[int index] { get { return (TreeListNode)_inner[index]; } }
        public TreeListNode FirstNode { get { return Count > 0 ? this[0] : null; } }

        internal void Add(TreeListNode node) { _inner.Add(node); }

        /// <summary>Removes the nodes (and drops them and their children from the selection).</summary>
        public void Clear()
        {
            foreach (TreeListNode node in this)
                _owner.Unselect(node);
            _inner.Clear();
        }

        public IEnumerator GetEnumerator()
        {
            foreach (TreeNode node in _inner)
                yield return node;
        }
    }
}

namespace DevExpress.XtraTreeList
{
    public enum TreeListDragNodesMode { None, Advanced }

    public class TreeListOptionsBehavior
    {
        public bool Editable { get; set; } = true;
    }

    public class TreeListOptionsSelection
    {
        public bool MultiSelect { get; set; }
    }

    public delegate void GetCustomNodeCellStyleEventHandler(object sender, GetCustomNodeCellStyleEventArgs e);

    public class GetCustomNodeCellStyleEventArgs : EventArgs
    {
        public GetCustomNodeCellStyleEventArgs(TreeListNode node, TreeListColumn column, AppearanceObject appearance)
        {
            Node = node;
            Column = column;
            Appearance = appearance;
        }
        public TreeListNode Node { get; }
        public TreeListColumn Column { get; }
        public AppearanceObject Appearance { get; }
    }

    /// <summary>The selected nodes, in the order they were selected.</summary>
    public class TreeListMultiSelection : IEnumerable
    {
        private readonly TreeList _owner;
        internal readonly List<TreeListNode> List = new List<TreeListNode>();
        internal TreeListMultiSelection(TreeList owner) { _owner = owner; }

        public int Count { get { return List.Count; } }
        public bool Contains(TreeListNode node) { return List.Contains(node); }
        public void Clear() { _owner.ClearSelection(); }
        public IEnumerator GetEnumerator() { return List.ToArray().GetEnumerator(); }
    }

    public class TreeList : TreeView, ISupportInitialize
    {
        private int _lastId = -1;

        public TreeList()
        {
            Nodes = new TreeListNodes(this, base.Nodes);
            Selection = new TreeListMultiSelection(this);
            HideSelection = false;
            DrawMode = TreeViewDrawMode.OwnerDrawText;
        }

        /// <summary>
        /// Used only to hand column 0 to NodeCellStyle. This stub shows a single text column built
        /// from node value 0, whereas the DevExpress tree list shows a cell for each visible
        /// column.
        /// </summary>
        public TreeListColumnCollection Columns { get; } = new TreeListColumnCollection();
        /// <summary>
        /// Stored only: this stub never lets nodes be dragged, whereas the DevExpress tree list
        /// supports dragging nodes when a drag mode other than None is set.
        /// </summary>
        public TreeListDragNodesMode DragNodesMode { get; set; }
        /// <summary>
        /// Has no effect here, because this stub has no cell editors. The DevExpress tree list
        /// opens in-place editors in its cells when Editable is true.
        /// </summary>
        public TreeListOptionsBehavior OptionsBehavior { get; } = new TreeListOptionsBehavior();
        public TreeListOptionsSelection OptionsSelection { get; } = new TreeListOptionsSelection();
        /// <summary>
        /// Stored only: this stub shows no tooltips, unlike the DevExpress tree list, which shows
        /// them through its tool tip controller.
        /// </summary>
        public ToolTipController ToolTipController { get; set; }
        public new TreeListNodes Nodes { get; }
        public TreeListMultiSelection Selection { get; }

        public event GetCustomNodeCellStyleEventHandler NodeCellStyle;
        public event EventHandler SelectionChanged;

        /// <summary>The node with the focus (the tree view's current node); the first node when none.</summary>
        public TreeListNode FocusedNode
        {
            get { return (SelectedNode as TreeListNode) ?? Nodes.FirstNode; }
            set { SelectedNode = value; }
        }

        public void BeginInit() { }
        public void EndInit() { }
        public void BeginUnboundLoad() { BeginUpdate(); }
        public void EndUnboundLoad() { EndUpdate(); }

        /// <summary>Adds a node under the node with that Id (-1: at the top level).</summary>
        public TreeListNode AppendNode(object[] nodeData, int parentNodeId)
        {
            return AppendNode(nodeData, parentNodeId < 0 ? null : FindById(Nodes, parentNodeId), null);
        }

        /// <summary>Adds a node under parentNode (null: at the top level) with the tag given.</summary>
        public TreeListNode AppendNode(object[] nodeData, TreeListNode parentNode, object tag)
        {
            var node = new TreeListNode(this, ++_lastId, nodeData) { Tag = tag };
            (parentNode != null ? parentNode.Nodes : Nodes).Add(node);
            ApplyStyle(node);
            return node;
        }

        /// <summary>
        /// Test hook: does what a left click on the node does (selection, focus, then MouseUp).
        /// Pass Keys.Control for a Ctrl+click.
        /// </summary>
        public void ClickNode(TreeListNode node, Keys modifiers = Keys.None)
        {
            ClickSelect(node, modifiers);
            Rectangle r = node.Bounds;
            OnMouseUp(new MouseEventArgs(MouseButtons.Left, 1, r.X + 1, r.Y + 1, 0));
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                var node = GetNodeAt(e.X, e.Y) as TreeListNode;
                if (node != null && e.X >= node.Bounds.Left)
                    ClickSelect(node, ModifierKeys);
            }
            base.OnMouseDown(e);
        }

        private void ClickSelect(TreeListNode node, Keys modifiers)
        {
            SelectedNode = node;
            if ((modifiers & Keys.Control) != 0 && OptionsSelection.MultiSelect)
            {
                node.Selected = !node.Selected;
                return;
            }
            bool changed = false;
            foreach (TreeListNode other in Selection)
            {
                if (other != node)
                {
                    Unselect(other, false);
                    changed = true;
                }
            }
            if (!SetSelected(node, true) && changed)
                SelectionChanged?.Invoke(this, EventArgs.Empty);
        }

        internal bool SetSelected(TreeListNode node, bool selected)
        {
            if (selected == Selection.List.Contains(node))
                return false;
            if (selected)
            {
                if (!OptionsSelection.MultiSelect)
                    foreach (TreeListNode other in Selection)
                        Unselect(other, false);
                Selection.List.Add(node);
            }
            else
            {
                Selection.List.Remove(node);
            }
            ApplyStyle(node);
            SelectionChanged?.Invoke(this, EventArgs.Empty);
            return true;
        }

        internal void ClearSelection()
        {
            if (Selection.Count == 0)
                return;
            foreach (TreeListNode node in Selection)
                Unselect(node, false);
            SelectionChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>Drops a node and its children from the selection (nodes being removed).</summary>
        internal void Unselect(TreeListNode node)
        {
            Unselect(node, true);
            foreach (TreeListNode child in node.Nodes)
                Unselect(child);
        }

        private void Unselect(TreeListNode node, bool notify)
        {
            if (Selection.List.Remove(node))
            {
                ApplyStyle(node);
                if (notify)
                    SelectionChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// NodeCellStyle is raised only from here, when a node is added or its selection changes,
        /// and the result is kept as the node's colours. The DevExpress tree list raises it for
        /// each cell as it paints, so in this stub a handler's output is not picked up again until
        /// the node is restyled.
        /// </summary>
        private void ApplyStyle(TreeListNode node)
        {
            bool selected = Selection.List.Contains(node);
            var appearance = new AppearanceObject
            {
                BackColor = selected ? SystemColors.Highlight : Color.Empty,
                ForeColor = selected ? SystemColors.HighlightText : Color.Empty
            };
            NodeCellStyle?.Invoke(this, new GetCustomNodeCellStyleEventArgs(node, Columns.Count > 0 ? Columns[0] : null, appearance));
            node.BackColor = appearance.BackColor;
            node.ForeColor = appearance.ForeColor;
        }

        protected override void OnDrawNode(DrawTreeNodeEventArgs e)
        {
            Rectangle r = e.Bounds;
            if (r.Width <= 0 || r.Height <= 0)
                return;
            Color back = e.Node.BackColor.IsEmpty ? BackColor : e.Node.BackColor;
            Color fore = !Enabled ? SystemColors.GrayText : e.Node.ForeColor.IsEmpty ? ForeColor : e.Node.ForeColor;
            using (var brush = new SolidBrush(back))
                e.Graphics.FillRectangle(brush, r);
            TextRenderer.DrawText(e.Graphics, e.Node.Text, Font, r, fore, TextFormatFlags.VerticalCenter | TextFormatFlags.Left);
            if (e.Node == SelectedNode && Focused)
                ControlPaint.DrawFocusRectangle(e.Graphics, r);
        }

        private static TreeListNode FindById(TreeListNodes nodes, int id)
        {
            foreach (TreeListNode node in nodes)
            {
                TreeListNode found = node.Id == id ? node : FindById(node.Nodes, id);
                if (found != null)
                    return found;
            }
            return null;
        }
    }
}
