/*
 * A themed window that hosts a ProjectChooserControl and hides ShowDialog to return a
 * Result<Guid>. The result is Success with the selected Guid when the dialog result is true, and
 * Cancel with Guid.Empty otherwise.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using BimManager.Core.UT;

namespace BimManager.Core.VW
{
    public partial class ProjectChooserWindow : DevExpress.Xpf.Core.ThemedWindow
    {
        public Guid SelectedProjectGuid { get; set; }

        public ProjectChooserWindow(ProjectChooserControl chooser)
        {
            InitializeComponent();
            BimManager.Core.UT.WindowStartupLocation.SetWindowStartupLocation(this, StartupLocation.UnderMouse);
            Content = chooser;
            chooser.PropertyChanged += (_, e) =>
            {
                if (e.PropertyName == nameof(ProjectChooserControl.ProjectGUID))
                {
                    SelectedProjectGuid = chooser.ProjectGUID;
                }
            };
        }

        /// <summary>
        /// This method hides the base ShowDialog rather than overriding it, so it runs only when
        /// called through a ProjectChooserWindow reference.
        /// </summary>
        public new Result<Guid> ShowDialog()
        {
            bool? result = base.ShowDialog();
            // Both false and null, such as when the window is closed by its title bar, count as a
            // cancel.
            if (!result.GetValueOrDefault())
            {
                return Result<Guid>.Cancel(Guid.Empty, RStatus.Unknown, string.Empty);
            }

            return Result<Guid>.Success(SelectedProjectGuid);
        }
    }
}
