namespace BimManager.Core.Interfaces
{
    /// <summary>
    /// Fornece o contrato de integração que o Core expõe a módulos externos (PRs),
    /// permitindo registrar visões e serviços de forma desacoplada. Essa interface
    /// é o ponto de aquisição disponibilizado pelo Core durante
    /// <see cref="IGarranoModule.Initialize"/>, e pode ser utilizada pelo módulo para
    /// publicar suas views e/ou expor implementações que atendam a contratos do Core
    /// </summary>
    public interface IModuleHost
    {
        /// <param name="view">Instância da view Avalonia/WPF a ser registrada.</param>
        void RegisterView(object view);

        /// <summary>
        /// Registra uma instância de serviço cujo contrato seja definido pelo próprio Core.
        /// </summary>
        /// <typeparam name="TService">Contrato da interface.</typeparam>
        /// <param name="instance">Instância a ser registrada.</param>
        void RegisterService<TService>(TService instance);
    }
}
