using EVDEFEN.Commons.Core.EnumsControl;

using EVDEFEN.Commons.Core;

namespace EVDEFEN.Commons.FilesProtocol.FilesStruct
{
    /// <summary>
    /// Generic XML file, with extension "xml".
    /// </summary>
    public class File_XML : File_Base, ITransportFile
    {
        /// <summary>
        /// Construtor
        /// </summary>
        public File_XML()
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
            FileType = Enum_FilesTypes.XML;
            Extension = "xml";
        }

        /// <summary>
        /// Inicia as variaveis
        /// </summary>
        public void InitVariables()
        {
            // Only the serial number is reset; this type has no other fields of its own.
            SerialNumber = string.Empty;
        }


    }
}
