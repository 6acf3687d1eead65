using System;
using System.Xml.Linq;
using EVDEFEN.Commons.Core.EnumsControl;

using EVDEFEN.Commons.Core;

namespace EVDEFEN.Commons.FilesProtocol.FilesStruct
{
    /// <summary>
    /// Test file: its block holds only the time it was built.
    /// </summary>
    public class File_KTF : File_Base, ITransportFile
    {
        /// <summary>
        /// Conteúdo do arquivo (retorno da url)
        /// </summary>
        public string FileContent { get; set; }

        /// <summary>
        /// Construtor
        /// </summary>
        public File_KTF()
        {
            // Type and extension are fixed at construction, so every instance is a KTFFile with
            // extension "ktf".
            SetFileType();
            InitVariables();
        }

        /// <summary>
        /// Define o tipo de arquivo
        /// </summary>
        public void SetFileType()
        {
            FileType = Enum_FilesTypes.KTF;
            Extension = "ktf";
        }

        /// <summary>
        /// Inicia as variaveis
        /// </summary>
        public void InitVariables()
        {
            SerialNumber = string.Empty;
        }

        /// <summary>
        /// Gera o Xml da estrutura atual do bloco
        /// </summary>
        /// <returns>bloco em XML</returns>
        public override XElement GetXMLBlock()
        {
            // criando o bloco para exibição com as informaçõs dos frames
            XElement block = new XElement("TestFile", new XElement("Time", Core.Core.Instance.Time.GetStringFromTimeToUser(DateTime.Now)));
              
            // The time comes from DateTime.Now at the moment of the call, not from any field, so
            // two calls give different blocks.
            return block;
        }


    }
}
