using BimManager.CoreServices.Models;
using BimManager.Core.DB;
using BimManager.Core.Models;
using System;
using System.Collections.ObjectModel;

namespace BimManager.Core.Interfaces
{
    /// <summary>
    /// Interface para gerenciar sessões em Cloud.
    /// Esta interface deve prover métodos para login e validação de conexão.
    /// </summary>
    public interface ICloudSession
    {
        /// <summary>
        /// Nome do usuário atualmente autenticado.
        /// </summary>
        string ActiveUserName { get; }

        /// <summary>
        /// GUID do projeto atualmente selecionado e carregado.
        /// </summary>
        Guid? ProjectGUID { get; }

        /// <summary>
        /// Indica se existe conexão com a Cloud.
        /// </summary>
        bool IsConnected { get; }

        /// <summary>
        /// Dispara quando a conexão com a Cloud é alterada.
        /// </summary>
        event EventHandler<string> CloudConnectionChanged;

        /// <summary>
        /// Dispara quando o projeto ativo é alterado.
        /// </summary>
        event EventHandler<ProjectInfo> ActiveProjectChanged;

        /// <summary>
        /// Etapa necessária para permitir o login em Cloud.
        /// </summary>
        void Login();

        /// <summary>
        /// Modificar o contexto do projeto ativo
        /// </summary>
        void SetProject(ProjectInfo project);

        /// <summary>
        /// Usuário autenticado
        /// </summary>
        public AppUser AppUser { get; }

        /// <summary>
        /// Prover a árvore de navegação do projeto atual
        /// </summary>
        ObservableCollection<ExplorerTreeNode> GetExplorerNodes();
    }
}
