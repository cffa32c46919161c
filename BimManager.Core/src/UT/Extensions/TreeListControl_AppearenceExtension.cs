/*
 * Restyles a DevExpress TreeListControl into a flat look: no column headers, grid lines, tree
 * lines or indicator, no borders on the control or its rows, a transparent background, 16×16 node
 * images and an 18-unit row indent.
 */
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace BimManager.Core.UT.Extensions
{
    public static class TreeListControl_AppearenceExtension
    {

        [System.Obsolete]
        public static void SetWeAppearence(this TreeListControl treeList)
        {
            var view = treeList.View;


            //Remove Column Head
            view.ShowColumnHeaders = false;



            //Remove Line Marker
            view.ShowHorizontalLines = false;
            view.ShowVerticalLines = false;
            view.TreeLineStyle = TreeListLineStyle.None;
            view.ShowIndicator = false;


            view.NodeImageSize = new System.Windows.Size(16, 16);
            view.RowIndent = 18;


            //Remove tree list BorderThickness
            treeList.BorderThickness = new Thickness(0);

            //Set tree list Background
            treeList.Background = Brushes.Transparent;

            //Remove Row Border Thickness
            Style style = new Style();
            // The new style replaces view.RowStyle outright, so any row style set earlier is
            // dropped; targeting RowControl makes the setter apply to each row's border.
            style.TargetType = typeof(RowControl);
            style.Setters.Add(new Setter() { Property = Control.BorderThicknessProperty, Value = new Thickness(0) });
            view.RowStyle = style;
        }
    }
}
