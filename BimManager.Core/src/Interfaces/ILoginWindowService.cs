namespace BimManager.Core.Interfaces
{
    /// <summary>
    /// Service that shows the login window to the user.
    /// </summary>
    public interface ILoginWindowService
    {
        /// <summary>
        /// Exibe a janela de autenticação.
        /// </summary>
        public bool ShowLogin();
    }
}
