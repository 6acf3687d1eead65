using System;
using System.Collections.Generic;
using System.Xml.Linq;
using EVDEFEN.Commons.FilesProtocol.FilesStruct;
using EVDEFEN.Commons.Core.EnumsControl;

using EVDEFEN.Commons.Core;

namespace EVDEFEN.Commons.FilesProtocol.FilesStruct
{
    /// <summary>
    /// Status record of one printer, written as a "PrinterStatus" element and compared with the
    /// previous reading to detect changes. File type and extension are set in the constructor, so
    /// an instance is always a KTSFile with extension "ksf".
    /// </summary>
    [Serializable]
    public class File_KSF : File_Base, ITransportFile
    {
        /// <summary>
        /// Nivel do Alerta
        /// </summary>
        public Enum_AlertsLevels AlertLevel { get; set; }

        /// <summary>
        /// Descrição do Alerta
        /// </summary>
        public string AlertDescription { get; set; }

        /// <summary>
        /// Porcentagem de vida útil da manutenção do equipamento
        /// </summary>
        public int Maintenance { get; set; }

        /// <summary>
        /// Porcentagem de vida útil do Cilindro (Unidade)
        /// </summary>
        public int DrumUnit { get; set; }

        /// <summary>
        /// Porcentagem de vida útil do conjunto de fusão do Toner (Unidade)
        /// </summary>
        public int FuserUnit { get; set; }

        /// <summary>
        /// Porcentagem de vida útil do Laser (Unidade)
        /// </summary>
        public int LaserUnit { get; set; }

        /// <summary>
        /// Status de Bloqueio pelo o nivel de toner igual a 0
        /// </summary>
        public bool IsTonerBlackEmpty { get; set; }

        /// <summary>
        /// Status de Bloqueio pelo o nivel de toner igual a 0
        /// </summary>
        public bool IsTonerMagentaEmpty { get; set; }

        /// <summary>
        /// Status de Bloqueio pelo o nivel de toner igual a 0
        /// </summary>
        public bool IsTonerCyanEmpty { get; set; }

        /// <summary>
        /// Status de Bloqueio pelo o nivel de toner igual a 0
        /// </summary>
        public bool IsTonerYellowEmpty { get; set; }

        /// <summary>
        /// Porcentagem do toner preto no cartucho
        /// </summary>
        public int LevelTonerBlack { get; set; }

        /// <summary>
        /// Porcentagem do toner magenta no cartucho
        /// </summary>
        public int LevelTonerMagenta { get; set; }

        /// <summary>
        /// Porcentagem do toner cyan no cartucho
        /// </summary>
        public int LevelTonerCyan { get; set; }

        /// <summary>
        /// Porcentagem do toner amarelo no cartucho
        /// </summary>
        public int LevelTonerYellow { get; set; }

        /// <summary>
        /// Total de paginas impressas que ainda nao foram walkway (TOSHIBA)
        /// </summary>
        public int Toshiba_TotalPagesMono { get; set; }

        /// <summary>
        /// Total de paginas impressas que ainda nao foram walkway (TOSHIBA)
        /// </summary>
        public int Toshiba_TotalPagesColor { get; set; }

        /// <summary>
        /// Data de leitura do bloco
        /// </summary>
        public DateTime ReadTime { get; set; }

        /// <summary>
        /// Informações adicionais do cliente
        /// </summary>
        public string identificacao { get; set; }

        /// <summary>
        /// Informações adicionais do cliente
        /// </summary>
        public string dataBase { get; set; }

        /// <summary>
        /// Informações adicionais do cliente
        /// </summary>
        public string clientIp { get; set; }

        /// <summary>
        /// Informações adicionais do cliente
        /// </summary>
        public string colectorVersion { get; set; }

        /// <summary>
        /// Informações adicionais do cliente
        /// </summary>
        public string firmware { get; set; }

        /// <summary>
        /// Informações adicionais do cliente
        /// </summary>
        public string place { get; set; }

        /// <summary>
        /// Marcação se o não teve alteração do estado da impressora (configuração do programa "DontSentNotChangedState")
        /// </summary>
        public bool NotChangedState { get; set; }

        /// <summary>
        /// Construtor
        /// </summary>
        public File_KSF()
        {
            // Type and extension are set before the fields are reset, so a new instance is ready
            // to be written without further setup.
            SetFileType();
            InitVariables();
        }

        /// <summary>
        /// Define o tipo de arquivo
        /// </summary>
        public void SetFileType()
        {
            FileType = Enum_FilesTypes.KSF;
            Extension = "ksf";
        }

        /// <summary>
        /// Inicia as variaveis
        /// </summary>
        public void InitVariables()
        {
            SerialNumber = string.Empty;
            AlertDescription = string.Empty;
            Maintenance = 0;
            DrumUnit = 0;
            FuserUnit = 0;
            LaserUnit = 0;
            IsTonerBlackEmpty = false;
            IsTonerMagentaEmpty = false;
            IsTonerCyanEmpty = false;
            IsTonerYellowEmpty = false;
            LevelTonerBlack = 0;
            LevelTonerMagenta = 0;
            LevelTonerCyan = 0;
            LevelTonerYellow = 0;
            Toshiba_TotalPagesMono = 0;
            Toshiba_TotalPagesColor = 0;
            // ReadTime starts as the local time of creation, not a zero date, so a record never
            // filled in still carries a usable timestamp.
            ReadTime = DateTime.Now;
            NotChangedState = false;
            identificacao = string.Empty;
            place = string.Empty;
            dataBase = string.Empty;
            clientIp = string.Empty;
            colectorVersion = string.Empty;
            firmware = string.Empty;
        }

        /// <summary>
        /// Gera o Xml da estrutura atual do bloco
        /// </summary>
        /// <returns>bloco em XML</returns>
        public override XElement GetXMLBlock()
        {
            // se ostatus de alerta estiver em branco a mensagem s mostra a descrição entregue, caso
            // contrario vai ser retornado o status condizente ao nivel de alerta do panel
            int alertLevel = Convert.ToInt32(AlertLevel.GetHashCode().ToString());
            // An empty or null description is replaced by a fixed text for the alert level, so the
            // "Status" element is never empty. A description already given is kept whatever the
            // level. This mutates AlertDescription, so calling this method before IsEqual can
            // change the outcome of the comparison.
            if (alertLevel == Enum_AlertsLevels.Normal.GetHashCode() && (AlertDescription == "" || AlertDescription == null))
            {
                AlertDescription = "OK";
            }
            else if (alertLevel == Enum_AlertsLevels.NetworkError.GetHashCode() && (AlertDescription == "" || AlertDescription == null))
            {
                AlertDescription = "Indisponibilidade de Rede";
            }
            else if (alertLevel == Enum_AlertsLevels.Warning.GetHashCode() && (AlertDescription == "" || AlertDescription == null))
            {
                AlertDescription = "Alerta";
            }
            else if (alertLevel == Enum_AlertsLevels.Error.GetHashCode() && (AlertDescription == "" || AlertDescription == null))
            {
                AlertDescription = "Erro";
            }
            else if (AlertDescription == "" || AlertDescription == null)
            {
                // Any level other than Normal, NetworkError, Warning or Error falls here when no
                // description was given.
                AlertDescription = "Unknow";
            }
            // The level is written as its integer value in "Nivel", and LoadTempFile casts that
            // integer back, so renumbering the alert levels changes how existing files are read.
            // Booleans are written as "True" or "False", which Convert.ToBoolean reads back.
            XElement block = new XElement("PrinterStatus",
                                                new XElement("SerialNumber", SerialNumber),
                                                new XElement("Nivel", AlertLevel.GetHashCode().ToString()),
                                                new XElement("Status", AlertDescription),
                                                new XElement("ReadTime", Core.Core.Instance.Time.GetStringFromTimeToDB(ReadTime)),
                                                new XElement("MPLife", Maintenance.ToString()),
                                                new XElement("IsTonerBlackEmpty", IsTonerBlackEmpty.ToString()),
                                                new XElement("IsTonerMagentaEmpty", IsTonerMagentaEmpty.ToString()),
                                                new XElement("IsTonerCyanEmpty", IsTonerCyanEmpty.ToString()),
                                                new XElement("IsTonerYellowEmpty", IsTonerYellowEmpty.ToString()),
                                                new XElement("TotalPagesMono", Toshiba_TotalPagesMono.ToString()),
                                                new XElement("TotalPagesColor", Toshiba_TotalPagesColor.ToString()),
                                                new XElement("DrumUnit", DrumUnit.ToString()),
                                                new XElement("FuserUnit", FuserUnit.ToString()),
                                                new XElement("LaserUnit", LaserUnit.ToString()),
                                                new XElement("LevelTonerBlack", LevelTonerBlack.ToString()),
                                                new XElement("LevelTonerMagenta", LevelTonerMagenta.ToString()),
                                                new XElement("LevelTonerCyan", LevelTonerCyan.ToString()),
                                                new XElement("LevelTonerYellow", LevelTonerYellow.ToString()),
                                                new XElement("NotChangedState", NotChangedState.ToString()),
                                                new XElement("identificacao", identificacao.ToString()),
                                                new XElement("place", place.ToString()),
                                                new XElement("dataBase", dataBase.ToString()),
                                                new XElement("clientIp", clientIp.ToString()),
                                                new XElement("colectorVersion", colectorVersion.ToString()),
                                                new XElement("firmware", firmware.ToString()));

            // The element names here must match the ones read in LoadTempFile, or fields fall back
            // to their defaults on reload.
            return block;
        }

        /// <summary>
        /// Compara o bloco principal dos dois arquivos, informando se eles são idênticos ou não
        /// </summary>
        /// <param name="fileToCheck">Arquivo a ser comparado</param>
        /// <returns>Retorna se os blocos são idênticos</returns>
        public override bool IsEqual(File_Base fileToCheck)
        {
            // definindo o objeto para ser utilizado para comparação
            File_KSF fileToCheckAsKSF = (File_KSF)fileToCheck;

            // comparando as variáveis com informações transmitidas com as variáveis na classe
            if (this.SerialNumber == fileToCheckAsKSF.SerialNumber &&
                this.AlertLevel == fileToCheckAsKSF.AlertLevel &&
                this.AlertDescription == fileToCheckAsKSF.AlertDescription &&
                this.Maintenance == fileToCheckAsKSF.Maintenance &&
                this.Toshiba_TotalPagesMono == fileToCheckAsKSF.Toshiba_TotalPagesMono &&
                this.Toshiba_TotalPagesColor == fileToCheckAsKSF.Toshiba_TotalPagesColor &&
                this.IsTonerBlackEmpty == fileToCheckAsKSF.IsTonerBlackEmpty &&
                this.IsTonerMagentaEmpty == fileToCheckAsKSF.IsTonerMagentaEmpty &&
                this.IsTonerCyanEmpty == fileToCheckAsKSF.IsTonerCyanEmpty &&
                this.IsTonerYellowEmpty == fileToCheckAsKSF.IsTonerYellowEmpty &&
                this.DrumUnit == fileToCheckAsKSF.DrumUnit &&
                this.FuserUnit == fileToCheckAsKSF.FuserUnit &&
                this.LaserUnit == fileToCheckAsKSF.LaserUnit &&
                this.LevelTonerBlack == fileToCheckAsKSF.LevelTonerBlack &&
                this.LevelTonerMagenta == fileToCheckAsKSF.LevelTonerMagenta &&
                this.LevelTonerCyan == fileToCheckAsKSF.LevelTonerCyan &&
                this.LevelTonerYellow == fileToCheckAsKSF.LevelTonerYellow)
            {
                // ReadTime, NotChangedState and the client details (identificacao, place,
                // dataBase, clientIp, colectorVersion, firmware) are left out, so two readings
                // taken at different times with the same printer state count as equal.
                return true;
            }

            return false;
        }

        /// <summary>
        /// Retorna a lista de blocos do arquivo
        /// </summary>
        /// <param name="filePath">Caminho do arquivo</param>
        /// <returns>Contem a lista de blocos</returns>
        public override IEnumerable<XElement> LoadBlocksOnXML(string filePath)
        { 
            // se não for informado o nome do arquivo
            if (string.IsNullOrEmpty(FullFilePath))
            {
                // pega o caminho do mesmo
                FullFilePath = filePath;
            }

            // lendo o arquivo xml e carregando o documento
            XDocument sourceDocument = base.LoadXDocument(filePath);

            // verificando se carregou o documento e se o mesmo eh valido para leitura
            if (sourceDocument == null)
            {
                // A null return means the file could not be loaded; callers must check for it
                // before enumerating.
                return null;
            }

            // carregando os blocos do mesmo
            IEnumerable<XElement> blocks = base.LoadXElements(sourceDocument, "PrintersFiles", "PrinterStatus");

            // verificando se os blocos foram carregados corretamente
            if (blocks != null)
            {
                // Blocks are searched under "PrintersFiles" then "PrinterStatus", unlike
                // LoadTempFile, which asks only for "PrinterStatus".
                return blocks;
            }

            return null;
        }
        /// <summary>
        /// Carrega o arquivo XML do informado
        /// </summary>
        /// <param name="filePath">Caminho do arquivo</param>
        /// <returns>Retorna se foi possivel carregar o arquivo</returns>
        public override bool LoadTempFile(string filePath)
        {
            // se não for informado o nome do arquivo
            if (string.IsNullOrEmpty(FullFilePath))
            {
                // pega o caminho do mesmo
                FullFilePath = filePath;
            }

            // FullFilePath is set only when it was empty, so a path given earlier is kept even if
            // filePath points elsewhere.
            try
            {
                // carregando o arquivo xml
                XDocument sourceDocument = base.LoadXDocument(filePath);

                // verificando o documento
                if (sourceDocument == null)
                {
                    return false;
                }

                // buscando os blocos do documento
                IEnumerable<XElement> blocks = base.LoadXElements(sourceDocument, "PrinterStatus");

                // verificando se os blocos existem
                if (blocks == null)
                {
                    // A null from the block lookup means failure; an empty sequence skips the loop
                    // and still returns true, leaving the fields as they were.
                    return false;
                }

                // para cada bloco encontrado
                foreach (var block in blocks)
                {
                    // Each block overwrites every field, so with several blocks the object ends
                    // with the values of the last one.
                    try
                    {
                        // seleciona as informações do bloco
                        this.SerialNumber = block.Element("SerialNumber") == null ? string.Empty : block.Element("SerialNumber").Value;
                        // A missing "Nivel" gives level 0. A non-numeric value throws and makes
                        // the whole load return false.
                        this.AlertLevel = (Enum_AlertsLevels)(block.Element("Nivel") == null ? 0 : Convert.ToInt32(block.Element("Nivel").Value));
                        this.AlertDescription = block.Element("Status") == null ? string.Empty : block.Element("Status").Value;
                        this.IsTonerBlackEmpty = block.Element("IsTonerBlackEmpty") == null ? false : Convert.ToBoolean(block.Element("IsTonerBlackEmpty").Value);
                        this.IsTonerMagentaEmpty = block.Element("IsTonerMagentaEmpty") == null ? false : Convert.ToBoolean(block.Element("IsTonerMagentaEmpty").Value);
                        this.IsTonerCyanEmpty = block.Element("IsTonerCyanEmpty") == null ? false : Convert.ToBoolean(block.Element("IsTonerCyanEmpty").Value);
                        this.IsTonerYellowEmpty = block.Element("IsTonerYellowEmpty") == null ? false : Convert.ToBoolean(block.Element("IsTonerYellowEmpty").Value);
                        this.Toshiba_TotalPagesMono = block.Element("TotalPagesMono") == null ? 0 : Convert.ToInt32(block.Element("TotalPagesMono").Value);
                        this.Toshiba_TotalPagesColor = block.Element("TotalPagesColor") == null ? 0 : Convert.ToInt32(block.Element("TotalPagesColor").Value);
                        this.Maintenance = block.Element("MPLife") == null ? 0 : Convert.ToInt32(block.Element("MPLife").Value);
                        this.LevelTonerBlack = block.Element("LevelTonerBlack") == null ? 0 : Convert.ToInt32(block.Element("LevelTonerBlack").Value);
                        this.LevelTonerMagenta = block.Element("LevelTonerMagenta") == null ? 0 : Convert.ToInt32(block.Element("LevelTonerMagenta").Value);
                        this.LevelTonerCyan = block.Element("LevelTonerCyan") == null ? 0 : Convert.ToInt32(block.Element("LevelTonerCyan").Value);
                        this.LevelTonerYellow = block.Element("LevelTonerYellow") == null ? 0 : Convert.ToInt32(block.Element("LevelTonerYellow").Value);
                        // A missing "ReadTime" is taken as the moment of loading.
                        this.ReadTime = block.Element("ReadTime") == null ? DateTime.Now : Core.Core.Instance.Time.GetTimeFromString(block.Element("ReadTime").Value);
                        // Missing drum, fuser and laser values become -1, not the 0 used by
                        // InitVariables, so an absent reading can be told apart from an empty one.
                        this.DrumUnit = block.Element("DrumUnit") == null ? -1 : Convert.ToInt32(block.Element("DrumUnit").Value);
                        this.FuserUnit = block.Element("FuserUnit") == null ? -1 : Convert.ToInt32(block.Element("FuserUnit").Value);
                        this.LaserUnit = block.Element("LaserUnit") == null ? -1 : Convert.ToInt32(block.Element("LaserUnit").Value);
                        this.NotChangedState = block.Element("NotChangedState") == null ? false : Convert.ToBoolean(block.Element("NotChangedState").Value);
                        this.identificacao = block.Element("identificacao") == null ? string.Empty : block.Element("identificacao").Value;
                        this.place = block.Element("place") == null ? string.Empty : block.Element("place").Value;
                        this.dataBase = block.Element("dataBase") == null ? string.Empty : block.Element("dataBase").Value;
                        this.clientIp = block.Element("clientIp") == null ? string.Empty : block.Element("clientIp").Value;
                        this.colectorVersion = block.Element("colectorVersion") == null ? string.Empty : block.Element("colectorVersion").Value;
                        this.firmware = block.Element("firmware") == null ? string.Empty : block.Element("firmware").Value;
                    }
                    catch
                    {
                        // A bad value in any block makes the load fail, but fields already
                        // assigned from earlier blocks or earlier lines stay changed.
                        return false;
                    }
                }

                return true;
            }
            catch
            {
                // Failures while loading the document are reported only as false; the cause is not
                // kept.
                return false;
            }
        }
    }
}
