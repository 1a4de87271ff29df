// Stand-in for the Infragistics control library (Infragistics.Win.UltraWinTree), written from this project's calls.
// UltraTree is a WinForms TreeView: it shows the nodes, their images, and raises the selection events.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinTree
{
    public enum ScrollBounds { ScrollToLastItem, ScrollToFill }

    public class UltraTree : TreeView, ISupportInitialize
    {
        readonly TreeNodesCollection _nodes;
        readonly SelectedNodesCollection _selected;
        readonly Override _override = new Override();
        readonly Dictionary<object, string> _imageKeys = new Dictionary<object, string>();
        Appearance _appearance;

        public new event BeforeNodeSelectEventHandler BeforeSelect;
        public new event AfterNodeSelectEventHandler AfterSelect;
        public event EventHandler SelectionDragStart;

        public UltraTree()
        {
            _nodes = new TreeNodesCollection(this, null, base.Nodes);
            _selected = new SelectedNodesCollection(this);
            HideSelection = false;
            ImageList = new ImageList();
            ImageList.ColorDepth = ColorDepth.Depth32Bit;
        }

        public new TreeNodesCollection Nodes { get { return _nodes; } }
        public SelectedNodesCollection SelectedNodes { get { return _selected; } }
        public Override Override { get { return _override; } }
        public Appearance Appearance { get { return _appearance ?? (_appearance = new Appearance()); } set { _appearance = value; value.ApplyTo(this); FollowParent(); } }
        /// <summary>
        /// BorderStyle is only stored in this stub and the TreeView border does not change, while
        /// Infragistics draws the control's border with it.
        /// </summary>
        public new UIElementBorderStyle BorderStyle { get; set; }
        /// <summary>
        /// ScrollBounds and AllowAutoDragScrolling are only stored in this stub and do not change
        /// scrolling, unlike the Infragistics properties, which do.
        /// </summary>
        public ScrollBounds ScrollBounds { get; set; }
        public bool AllowAutoDragScrolling { get; set; }
        public Color NodeConnectorColor { get { return LineColor; } set { LineColor = value; } }
        public Color ImageTransparentColor { get { return ImageList.TransparentColor; } set { ImageList.TransparentColor = value; } }

        public void BeginInit() { }
        public void EndInit() { }

        /// <summary>A TreeView can't be transparent: with an appearance colour that is not opaque it takes its parent's colour.</summary>
        protected override void OnParentChanged(EventArgs e) { base.OnParentChanged(e); FollowParent(); }
        void FollowParent() { if (_appearance != null && !_appearance.BackColor.IsEmpty && _appearance.BackColor.A < 255 && Parent != null && Parent.BackColor.A == 255) BackColor = Parent.BackColor; }

        public UltraTreeNode GetNodeFromPoint(Point point) { return UltraTreeNode.From(GetNodeAt(point)); }
        public UltraTreeNode GetNodeFromPoint(int x, int y) { return GetNodeFromPoint(new Point(x, y)); }

        /// <summary>The image list key of an image or icon, added on first use.</summary>
        internal string ImageKey(object image)
        {
            string key;
            if (image == null) return null;
            if (!_imageKeys.TryGetValue(image, out key))
            {
                Image img = image as Image ?? (image is Icon ? ((Icon)image).ToBitmap() : null);
                if (img == null) return null;
                key = "i" + _imageKeys.Count;
                _imageKeys[image] = key;
                ImageList.Images.Add(key, img);
            }
            return key;
        }

        /// <summary>
        /// This stub takes only the image, fore colour and bold from a node appearance;
        /// Infragistics applies the other appearance settings as well.
        /// </summary>
        internal void ApplyAppearance(UltraTreeNode node)
        {
            object image = node.LeftImages.Count > 0 ? node.LeftImages[0] : node.HasOwnImage ? node.Override.NodeAppearance.Image : _override.NodeAppearance.Image;
            if (node.Expanded && node.HasOwnExpandedImage) image = node.Override.ExpandedNodeAppearance.Image;
            string key = ImageKey(image);
            node.TreeNode.ImageKey = node.TreeNode.SelectedImageKey = key;
            Appearance a = node.HasOwnAppearance ? node.Override.NodeAppearance : _override.NodeAppearance;
            if (!a.ForeColor.IsEmpty) node.TreeNode.ForeColor = a.ForeColor;
            if (a.FontData.Bold == DefaultableBoolean.True) node.TreeNode.NodeFont = new Font(Font, FontStyle.Bold);
        }

        protected override void OnBeforeSelect(TreeViewCancelEventArgs e)
        {
            base.OnBeforeSelect(e);
            if (BeforeSelect != null && !e.Cancel)
            {
                BeforeSelectEventArgs args = new BeforeSelectEventArgs(new SelectedNodesCollection(this, UltraTreeNode.From(e.Node)));
                BeforeSelect(this, args);
                e.Cancel = args.Cancel;
            }
        }

        protected override void OnAfterSelect(TreeViewEventArgs e)
        {
            base.OnAfterSelect(e);
            RaiseAfterSelect();
        }

        internal void RaiseAfterSelect()
        {
            if (AfterSelect != null) AfterSelect(this, new SelectEventArgs(_selected));
        }

        protected override void OnItemDrag(ItemDragEventArgs e)
        {
            base.OnItemDrag(e);
            if (SelectedNode != e.Item) SelectedNode = (TreeNode)e.Item;
            if (SelectionDragStart != null) SelectionDragStart(this, EventArgs.Empty);
        }

        protected override void OnAfterExpand(TreeViewEventArgs e) { base.OnAfterExpand(e); ApplyAppearance(UltraTreeNode.From(e.Node)); }
        protected override void OnAfterCollapse(TreeViewEventArgs e) { base.OnAfterCollapse(e); ApplyAppearance(UltraTreeNode.From(e.Node)); }
    }

    public class Override
    {
        Appearance _node, _selected, _expanded;
        public Appearance NodeAppearance { get { return _node ?? (_node = new Appearance()); } set { _node = value; } }
        /// <summary>
        /// SelectedNodeAppearance is never read by ApplyAppearance in this stub, while Infragistics
        /// draws the selected node with it.
        /// </summary>
        public Appearance SelectedNodeAppearance { get { return _selected ?? (_selected = new Appearance()); } set { _selected = value; } }
        public Appearance ExpandedNodeAppearance { get { return _expanded ?? (_expanded = new Appearance()); } set { _expanded = value; } }
        public UIElementBorderStyle BorderStyleNode { get; set; }
        internal bool HasNode { get { return _node != null; } }
        internal bool HasExpanded { get { return _expanded != null; } }
    }

    public class UltraTreeNode
    {
        readonly TreeNode _node;
        readonly TreeNodesCollection _nodes;
        Override _override;
        readonly NodeImages _leftImages;

        public UltraTreeNode() : this(null, null) { }
        public UltraTreeNode(string key, string text)
        {
            _node = new TreeNode(text);
            _node.Name = key;
            _node.Tag = this;
            _nodes = new TreeNodesCollection(null, this, _node.Nodes);
            _leftImages = new NodeImages(this);
        }

        /// <summary>Images shown before the text; the TreeView shows the first.</summary>
        public NodeImages LeftImages { get { return _leftImages; } }

        internal static UltraTreeNode From(TreeNode node) { return node == null ? null : node.Tag as UltraTreeNode; }
        internal TreeNode TreeNode { get { return _node; } }
        internal bool HasOwnImage { get { return _override != null && _override.HasNode && _override.NodeAppearance.Image != null; } }
        internal bool HasOwnAppearance { get { return _override != null && _override.HasNode; } }
        internal bool HasOwnExpandedImage { get { return _override != null && _override.HasExpanded && _override.ExpandedNodeAppearance.Image != null; } }

        public string Key { get { return _node.Name; } set { _node.Name = value; } }
        public string Text { get { return _node.Text; } set { _node.Text = value; } }
        public object Tag { get; set; }
        public TreeNodesCollection Nodes { get { return _nodes; } }
        public UltraTreeNode Parent { get { return From(_node.Parent); } }
        public UltraTree Control { get { return _node.TreeView as UltraTree; } }
        public int Index { get { return _node.Index; } }
        /// <summary>
        /// Visible is only stored in this stub and the node stays shown, whereas Infragistics hides
        /// a node whose Visible is false.
        /// </summary>
        public bool Visible { get; set; }
        public Override Override { get { return _override ?? (_override = new Override()); } }
        public Rectangle Bounds { get { return _node.Bounds; } }

        public bool Expanded
        {
            get { return _node.IsExpanded; }
            set { if (value) _node.Expand(); else _node.Collapse(); }
        }

        public bool Selected
        {
            get { return _node.TreeView != null && _node.TreeView.SelectedNode == _node; }
            set
            {
                if (_node.TreeView == null) return;
                if (value) _node.TreeView.SelectedNode = _node;
                else if (Selected) _node.TreeView.SelectedNode = null;
            }
        }

        public void Remove() { _node.Remove(); }
        public void BringIntoView() { _node.EnsureVisible(); }
        public void ExpandAll() { _node.ExpandAll(); }
    }

    public class NodeImages
    {
        readonly UltraTreeNode _node;
        readonly List<object> _list = new List<object>();
        internal NodeImages(UltraTreeNode node) { _node = node; }
        public int Count { get { return _list.Count; } }
        public object this[int index] { get { return _list[index]; } }
        public void Add(object image) { _list.Add(image); if (_node.Control != null) _node.Control.ApplyAppearance(_node); }
        public void Clear() { _list.Clear(); if (_node.Control != null) _node.Control.ApplyAppearance(_node); }
    }

    public class TreeNodesCollection : IEnumerable
    {
        readonly UltraTree _tree;
        readonly UltraTreeNode _parent;
        readonly TreeNodeCollection _inner;
        internal TreeNodesCollection(UltraTree tree, UltraTreeNode parent, TreeNodeCollection inner) { _tree = tree; _parent = parent; _inner = inner; }

        UltraTree Tree { get { return _tree ?? (_parent == null ? null : _parent.Control); } }
        public int Count { get { return _inner.Count; } }
        public UltraTreeNode this[int index] { get { return UltraTreeNode.From(_inner[index]); } }
        public UltraTreeNode this[string key] { get { int i = _inner.IndexOfKey(key); return i < 0 ? null : this[i]; } }
        public UltraTreeNode Parent { get { return _parent; } }

        public UltraTreeNode Add(string key, string text) { return Insert(_inner.Count, key, text); }
        public UltraTreeNode Add(string key) { return Add(key, key); }
        public UltraTreeNode Add() { return Add(null, null); }
        public UltraTreeNode Insert(int index, string key, string text) { UltraTreeNode n = new UltraTreeNode(key, text); Insert(index, n); return n; }
        public UltraTreeNode Insert(int index) { return Insert(index, null, null); }
        public void Add(UltraTreeNode node) { Insert(_inner.Count, node); }

        public void Insert(int index, UltraTreeNode node)
        {
            if (node.TreeNode.Parent != null || node.TreeNode.TreeView != null) node.TreeNode.Remove();
            _inner.Insert(index, node.TreeNode);
            Apply(node);
        }

        public void AddRange(UltraTreeNode[] nodes) { foreach (UltraTreeNode n in nodes) Add(n); }
        public void Remove(UltraTreeNode node) { _inner.Remove(node.TreeNode); }
        public void RemoveAt(int index) { _inner.RemoveAt(index); }
        public void Clear() { _inner.Clear(); }
        public int IndexOf(UltraTreeNode node) { return _inner.IndexOf(node.TreeNode); }
        public bool Exists(string key) { return _inner.ContainsKey(key); }

        void Apply(UltraTreeNode node)
        {
            UltraTree tree = Tree;
            if (tree == null) return;
            tree.ApplyAppearance(node);
            foreach (UltraTreeNode child in node.Nodes) Apply(child);
        }

        public IEnumerator GetEnumerator()
        {
            List<UltraTreeNode> list = new List<UltraTreeNode>();
            foreach (TreeNode n in _inner) list.Add(UltraTreeNode.From(n));
            return list.GetEnumerator();
        }
    }

    /// <summary>The selected nodes; the TreeView selects one node at a time.</summary>
    public class SelectedNodesCollection : IEnumerable
    {
        readonly UltraTree _tree;
        readonly UltraTreeNode _fixed;
        readonly bool _isFixed;
        internal SelectedNodesCollection(UltraTree tree) { _tree = tree; }
        internal SelectedNodesCollection(UltraTree tree, UltraTreeNode node) { _tree = tree; _fixed = node; _isFixed = true; }

        UltraTreeNode Node { get { return _isFixed ? _fixed : UltraTreeNode.From(_tree.SelectedNode); } }
        public int Count { get { return Node == null ? 0 : 1; } }
        public UltraTreeNode this[int index] { get { if (index != 0 || Node == null) throw new ArgumentOutOfRangeException("index"); return Node; } }

        /// <summary>Clears the selection and raises AfterSelect.</summary>
        public void Clear()
        {
            if (_isFixed || _tree.SelectedNode == null) return;
            _tree.SelectedNode = null;
            _tree.RaiseAfterSelect();
        }

        public void Add(UltraTreeNode node) { node.Selected = true; }
        public void CopyTo(Array array, int index) { if (Node != null) array.SetValue(Node, index); }
        public IEnumerator GetEnumerator() { return (Node == null ? new UltraTreeNode[0] : new[] { Node }).GetEnumerator(); }
    }

    public class SelectEventArgs : EventArgs
    {
        readonly SelectedNodesCollection _nodes;
        public SelectEventArgs(SelectedNodesCollection newSelections) { _nodes = newSelections; }
        public SelectedNodesCollection NewSelections { get { return _nodes; } }
    }

    public class BeforeSelectEventArgs : CancelEventArgs
    {
        readonly SelectedNodesCollection _nodes;
        public BeforeSelectEventArgs(SelectedNodesCollection newSelections) { _nodes = newSelections; }
        public SelectedNodesCollection NewSelections { get { return _nodes; } }
    }

    public delegate void AfterNodeSelectEventHandler(object sender, SelectEventArgs e);
    public delegate void BeforeNodeSelectEventHandler(object sender, BeforeSelectEventArgs e);
}
