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
        public static void SetWeAppearence(this TreeListControl VTVc)
        {
            var vtv = VTVc.View;


            //Remove Column Head
            vtv.ShowColumnHeaders = false;



            //Remove Line Marker
            vtv.ShowHorizontalLines = false;
            vtv.ShowVerticalLines = false;
            vtv.TreeLineStyle = TreeListLineStyle.None;
            vtv.ShowIndicator = false;


            //Row Selection 
            var selRowHandles = vtv.SelectedRows;

            vtv.NodeImageSize = new System.Windows.Size(16, 16);
            vtv.RowIndent = 18;


            //Remove VTC BorderThickness
            VTVc.BorderThickness = new Thickness(0);

            //Set VTC Background
            VTVc.Background = Brushes.Transparent;

            //Remove Row Border Thickness
            Style style = new Style();
            style.TargetType = typeof(RowControl);
            style.Setters.Add(new Setter() { Property = Control.BorderThicknessProperty, Value = new Thickness(0) });
            vtv.RowStyle = style;
        }
    }
}
