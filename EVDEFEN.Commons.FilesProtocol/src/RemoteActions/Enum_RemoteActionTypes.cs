namespace EVDEFEN.Commons.FilesProtocol.RemoteActions
{
    /// <summary>
    /// Enumerado com os tipos de acoes remotas existentes
    /// </summary>
    public enum Enum_RemoteActionTypes
    {
        /// <summary>
        /// Desconhecido
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// Adicionar impressora
        /// </summary>
        AddPrinter = 1,

        /// <summary>
        /// Remover impressora
        /// </summary>
        RemovePrinter = 2,
    }
}
