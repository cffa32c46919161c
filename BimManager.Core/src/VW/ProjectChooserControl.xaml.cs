/*
 * A user control that builds a DevExpress tree list in code from the session's flat Nodes
 * collection and places it in HostGrid. The hierarchy comes from each node's Guid and ParentGuid.
 * Double-clicking a node that has a parent records the node and its Guid. When the control is
 * hosted in a ProjectChooserWindow, the double-click also passes that Guid to the window and sets
 * its DialogResult to true.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using BimManager.Core.UT.Extensions;
using BimManager.Core.VM;
using BimManager.CoreServices;
using BimManager.CoreServices.Models;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Grid;

namespace BimManager.Core.VW
{
    /// <summary>
    /// Interaction logic for ProjectChooserControl.xaml
    /// </summary>
    public partial class ProjectChooserControl : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// The tree list and view are created here rather than in XAML, and they are wired together
        /// in BuildTree.
        /// </summary>
        private readonly TreeListControl _treeList;
        private readonly TreeListView _treeListView;
        private ExplorerTreeNode _selected;
        /// <summary>
        /// Setting this raises PropertyChanged for SelectedExplorerNode.
        /// </summary>
        public ExplorerTreeNode SelectedExplorerNode
        {
            get => _selected;
            set
            {
                _selected = value;
                PropertyChanged?.Invoke(this,
                    new PropertyChangedEventArgs(nameof(SelectedExplorerNode)));
            }
        }
        private readonly AppSessionVM _CloudSessionVM;
        public event PropertyChangedEventHandler PropertyChanged;
        [System.Obsolete]
        public ProjectChooserControl(AppSessionVM session)
        {
            _treeList = new TreeListControl
            {
                AutoGenerateColumns = AutoGenerateColumnsMode.None,
                EnableSmartColumnsGeneration = true,
                AllowLiveDataShaping = true,
                SelectionMode = MultiSelectMode.Row,
                ShowBorder = false
            };
            // In self-reference mode, rows are nested by matching each node's ParentGuid to
            // another node's Guid. Nodes with no matching parent appear at the top level.
            _treeListView = new TreeListView
            {
                TreeDerivationMode = TreeDerivationMode.Selfreference,
                KeyFieldName = nameof(ExplorerTreeNode.Guid),
                ParentFieldName = nameof(ExplorerTreeNode.ParentGuid),
                ImageFieldName = nameof(ExplorerTreeNode.Image),
                ShowNodeImages = true
            };
            _CloudSessionVM = session;

            // InitializeComponent must run before BuildTree, because BuildTree adds the tree list
            // to HostGrid, which is defined in XAML.
            this.InitializeComponent();

            this.BuildTree();
            this.AttachEvents();
        }

        private void AttachEvents()
        {
            this._treeListView.RowDoubleClick += this.OnRowDoubleClick;
        }

        [System.Obsolete]
        private void BuildTree()
        {
            // A null session or a null Nodes collection makes the constructor throw, so the
            // control never exists without a tree.
            if (_CloudSessionVM != null && _CloudSessionVM.Nodes != null)
            {
                this._treeList.Columns.Add(new TreeListColumn
                {
                    FieldName = nameof(ExplorerTreeNode.Name),
                    Header = "Circle explorer",
                    MinWidth = 200
                });

                this._treeList.View = _treeListView;
                this._treeList.ItemsSource = _CloudSessionVM.Nodes;
                this.HostGrid.Children.Add(this._treeList);
                this._treeList.Loaded += this.TreeList_Loaded;
                this._treeListView.Loaded += this.TreeListView_Loaded;
            }
            else
            {
                throw new InvalidOperationException("_CloudSessionVM or its Nodes property is null.");
            }
        }

        [System.Obsolete]
        private void TreeListView_Loaded(object sender, RoutedEventArgs e)
        {
            //theme color
            _treeList.SetWeAppearence();

        }

        private void TreeList_Loaded(object sender, RoutedEventArgs e)
        {
        }
        /// <summary>
        /// Its setter raises no PropertyChanged, so a hosting ProjectChooserWindow receives the
        /// Guid by direct assignment in OnRowDoubleClick.
        /// </summary>
        public Guid ProjectGUID { get; set; }
        private void OnRowDoubleClick(object sender, RowDoubleClickEventArgs e)
        {
            ExplorerTreeNode? node = this._treeListView.GetNodeByRowHandle(e.HitInfo.RowHandle)?.Content as ExplorerTreeNode;
            if (node != null)
            {
                // Nodes whose ParentGuid is null or Guid.Empty are top-level. Double-clicking one
                // does nothing, so only child nodes can be chosen.
                if (node.ParentGuid == null || node.ParentGuid == Guid.Empty)
                    return;
                this.SelectedExplorerNode = node;
                this.ProjectGUID = node.Guid;
            }
            // A double-click where no node is found (a blank area or a header) neither selects nor
            // closes the window.
            else
                return;
            // When the control is hosted by a window of another type, only this control's
            // properties change. Setting DialogResult on a modal ProjectChooserWindow closes it.
            var winHost = Window.GetWindow(this) as ProjectChooserWindow;
            if (winHost != null)
            {
                winHost.SelectedProjectGuid = ProjectGUID;
                winHost.DialogResult = true;
            }
        }
    }
}
