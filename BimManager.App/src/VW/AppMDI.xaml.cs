/*
 * Main MDI window that receives the shared view model by injection and binds it as its
 * DataContext.
 */
using DevExpress.Xpf.Core;
using BimManager.App.VM;
using DevExpress.Mvvm;

namespace BimManager.App.VW
{
    public partial class AppMDI : ThemedWindow
    {
        private readonly MDIViewModel _viewModel;

        public AppMDI(MDIViewModel viewModel)
        {
            InitializeComponent();

            _viewModel = viewModel;
            DataContext = _viewModel;
        }
    }
}
