using DevExpress.Xpf.Ribbon;
using System.Threading.Tasks;

namespace BimManager.Core.Interfaces
{
    /// <summary>
    /// Defines the contract for MDI container modules that support ribbon merging.
    /// Implementations of this interface are responsible for determining whether
    /// they can merge their ribbon pages into a specified <see cref="RibbonControl"/>
    /// and performing the actual merge when requested by the host (e.g., MainWindow).
    /// </summary>
    public interface IMdiModuleMerger
    {
        /// <summary>
        /// Name the host uses to identify the module.
        /// </summary>
        string ModuleName { get; }
        /// <summary>
        /// Text that describes the module.
        /// </summary>
        string ModuleDescription { get; }

        /// <summary>
        /// Determines whether the module can merge its ribbon pages into the given <see cref="RibbonControl"/>.
        /// This method may perform an asynchronous operation to check the module's internal state
        /// (e.g., whether data needs to be loaded first).
        /// </summary>
        /// <param name="ribbonControl">The target <see cref="RibbonControl"/> to check against.</param>
        /// <returns>
        /// <c>true</c> if the module is able to merge its ribbon elements; otherwise, <c>false</c>.
        /// </returns>
        Task<bool> CanMergeAsync(RibbonControl ribbonControl);

        /// <summary>
        /// Performs the actual merge operation, adding the module's ribbon pages
        /// to the provided <see cref="RibbonControl"/>. This method should only be called
        /// after <see cref="CanMergeAsync"/> has returned <c>true</c>.
        /// </summary>
        /// <param name="ribbonControl">The <see cref="RibbonControl"/> to merge into.</param>
        void MDIRibbonControlIMerge(RibbonControl ribbonControl);
    }
}
