using EVDEFEN.Commons.Core.EnumsControl;

using EVDEFEN.Commons.Core;

namespace EVDEFEN.Commons.FilesProtocol.FilesStruct
{
    /// <summary>
    /// ERP export file. Its content is kept as a plain string with extension "sap".
    /// </summary>
    public class File_SAP : File_Base, ITransportFile
    {
        /// <summary>
        /// Conteúdo do arquivo
        /// </summary>
        public string FileContent { get; set; }

        /// <summary>
        /// Construtor
        /// </summary>
        public File_SAP()
        {
            // Type and extension are fixed at construction, as in the other file types.
            SetFileType();
            InitVariables();
        }

        /// <summary>
        /// Define o tipo de arquivo
        /// </summary>
        public void SetFileType()
        {
            FileType = Enum_FilesTypes.SAP;
            Extension = "sap";
        }

        /// <summary>
        /// Inicia as variaveis
        /// </summary>
        public void InitVariables()
        {
            SerialNumber = string.Empty;
            // Content starts empty rather than null.
            FileContent = string.Empty;
        }


    }
}
