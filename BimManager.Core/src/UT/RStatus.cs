using System.Text.Json;
using System.Text.Json.Serialization;

namespace BimManager.Core.UT
{
    #region CÓDIGOS DE RETORNO E POSIÇÃO DO CABEÇALHO

    /// <summary>
    /// Define a posição inicial da janela
    /// </summary>
    public enum StartupLocation
    {
        /// <summary>
        /// No specific start position is requested for the window.
        /// </summary>
        None,

        /// <summary>
        /// The window opens at the mouse pointer position.
        /// </summary>
        UnderMouse
    }

    /// <summary>
    /// Códigos de retorno das operações
    /// </summary>
    public enum RStatus
    {
        /// <summary>
        /// Operação realizada com êxito.
        /// </summary>
        Success = 0,

        /// <summary>
        /// Erro de validação de argumentos ou payload.
        /// </summary>
        ValidationError = 1,

        /// <summary>
        /// Recurso não encontrado.
        /// </summary>
        NotFound = 2,

        /// <summary>
        /// Conflito de estado.
        /// </summary>
        Conflict = 3,

        /// <summary>
        /// Proibição de acesso.
        /// </summary>
        Forbidden = 4,

        /// <summary>
        /// Nome duplicado.
        /// </summary>
        DuplicateName = 10,

        /// <summary>
        /// Erro em banco de dados.
        /// </summary>
        DbError = 90,

        /// <summary>
        /// Erro desconhecido.
        /// </summary>
        Unknown = 98,

        /// <summary>
        /// Exceção. Um bloco <c>try-catch</c> capturou uma exceção inesperada.
        /// </summary>
        UnexpectedError = 99
    }

    #endregion
}
