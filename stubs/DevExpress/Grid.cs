// Stands in for DevExpress WPF, which no registry here serves: the tree list that the project chooser
// builds in code. It draws nothing beyond what its WPF base classes draw; rows are the ItemsSource items.
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace DevExpress.Xpf.Grid
{
    public enum AutoGenerateColumnsMode { None }

    public enum MultiSelectMode { Row }

    public enum TreeDerivationMode { Selfreference }

    public enum TreeListLineStyle { None }

    public class TreeListColumn
    {
        public string FieldName { get; set; }
        public object Header { get; set; }
        public double MinWidth { get; set; }
    }

    public class TreeListNode
    {
        public TreeListNode(object content) => Content = content;

        public object Content { get; }
    }

    public class RowHitInfo
    {
        public RowHitInfo(int rowHandle) => RowHandle = rowHandle;

        public int RowHandle { get; }
    }

    public class RowDoubleClickEventArgs : EventArgs
    {
        public RowDoubleClickEventArgs(int rowHandle) => HitInfo = new RowHitInfo(rowHandle);

        public RowHitInfo HitInfo { get; }
    }

    public class RowControl : Control { }

    public class TreeListControl : Control
    {
        private TreeListView _view;

        public AutoGenerateColumnsMode AutoGenerateColumns { get; set; }
        public bool EnableSmartColumnsGeneration { get; set; }
        public bool AllowLiveDataShaping { get; set; }
        public MultiSelectMode SelectionMode { get; set; }
        public bool ShowBorder { get; set; }
        public ObservableCollection<TreeListColumn> Columns { get; } = new();
        public IEnumerable ItemsSource { get; set; }

        public TreeListView View
        {
            get => _view;
            set
            {
                _view = value;
                if (value != null)
                    value.DataControl = this;
            }
        }
    }

    public class TreeListView : Control
    {
        public TreeListControl DataControl { get; internal set; }
        public TreeDerivationMode TreeDerivationMode { get; set; }
        public string KeyFieldName { get; set; }
        public string ParentFieldName { get; set; }
        public string ImageFieldName { get; set; }
        public bool ShowNodeImages { get; set; }
        public bool ShowColumnHeaders { get; set; }
        public bool ShowHorizontalLines { get; set; }
        public bool ShowVerticalLines { get; set; }
        public TreeListLineStyle TreeLineStyle { get; set; }
        public bool ShowIndicator { get; set; }
        public Size NodeImageSize { get; set; }
        public double RowIndent { get; set; }
        public Style RowStyle { get; set; }

        public event EventHandler<RowDoubleClickEventArgs> RowDoubleClick;

        /// <summary>The node of the ItemsSource item at that position, or null outside the list.</summary>
        public TreeListNode GetNodeByRowHandle(int rowHandle)
        {
            var items = DataControl?.ItemsSource?.Cast<object>().ToList();
            // In this stub a row handle is just an index into ItemsSource in enumeration order,
            // KeyFieldName and ParentFieldName build no tree, and each call makes a new node. In
            // DevExpress, handles follow the rows as the tree displays them.
            return items != null && rowHandle >= 0 && rowHandle < items.Count ? new TreeListNode(items[rowHandle]) : null;
        }

        /// <summary>
        /// Double-clicking a row does not raise RowDoubleClick in this stub, unlike DevExpress;
        /// only this call fires it.
        /// </summary>
        public void RaiseRowDoubleClick(int rowHandle) => RowDoubleClick?.Invoke(this, new RowDoubleClickEventArgs(rowHandle));
    }
}
