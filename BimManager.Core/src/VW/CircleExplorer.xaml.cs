/*
 * Code-behind for a user control that only loads its XAML content and adds no logic.
 */
using System.Windows;
using System.Windows.Controls;
using BimManager.Core.VM;

namespace BimManager.Core.VW
{
    /// <summary>
    /// Interaction logic for CircleExplorer.xaml
    /// </summary>
    public partial class CircleExplorer : UserControl
    {
        public CircleExplorer()
        {
            InitializeComponent();
        }
    }
}
