/*
 * Themed window whose code-behind only builds its XAML content, holding no state or logic itself.
 */
using BimManager.App.VM;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Ribbon;
using System.Data.SqlTypes;
using System.Timers;
using System.Windows;
using Garrano.Log.UT;

namespace BimManager.App.VW
{
    public partial class MainVW : ThemedWindow
    {
        public MainVW()
        {
            InitializeComponent();
        }
    }
}
