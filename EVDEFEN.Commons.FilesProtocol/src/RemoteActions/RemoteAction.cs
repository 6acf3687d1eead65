namespace EVDEFEN.Commons.FilesProtocol.RemoteActions
{
    /// <summary>
    /// Plain data holder for one remote action; the meaning of ActionType and NewValue is left to
    /// the code that reads them.
    /// </summary>
    public class RemoteAction
    {
        /// <summary>
        /// Obtém ou define o identificador da ação remota na Base de Dados.
        /// </summary>
        public int DatabaseActionId
        {
            get;
            set;
        }

        /// <summary>
        /// Obtém ou define o tipo da ação remota.
        /// </summary>
        public int ActionType
        {
            get;
            set;
        }

        /// <summary>
        /// Obtém ou define o novo valor.
        /// </summary>
        public string NewValue
        {
            get;
            set;
        }
    }
}
