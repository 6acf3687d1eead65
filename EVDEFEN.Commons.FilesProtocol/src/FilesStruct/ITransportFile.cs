namespace EVDEFEN.Commons.FilesProtocol.FilesStruct
{
    /// <summary>
    /// Contract every file type keeps: its constructor calls SetFileType and then InitVariables.
    /// </summary>
    public interface ITransportFile
    {
        /// <summary>
        /// Define o tipo de arquivo
        /// </summary>
        void SetFileType();

        /// <summary>
        /// Inicia as variaveis
        /// </summary>
        void InitVariables();
    }
}
