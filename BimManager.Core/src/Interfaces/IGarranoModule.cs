namespace BimManager.Core.Interfaces
{
    /// <summary>
    /// Contrato padrão que todo módulo GarranoCore deve implementar. Esta
    /// interface apenas sinaliza ao Launcher que o assembly expõe um módulo e qual
    /// é seu "hostname" interno
    /// </summary>
    public interface IGarranoModule
    {
        /// <summary>
        /// Nome interno (hostname simbólico) do módulo.
        /// Iniciado por Garrano: Garrano.GarranoManager, Garrano.Launcher, Garrano.Template, etc
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Indica se o módulo é obrigatório.
        /// </summary>
        bool IsEssential { get; }

        /// <summary>
        /// Chamado após o assembly ser carregado no ambiente de análise estática pelo Launcher GarranoCore.
        /// </summary>
        void Initialize(IModuleHost host);
    }
}
