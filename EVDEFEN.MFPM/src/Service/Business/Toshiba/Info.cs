/*
 * Holds the state of one download entry: its link, type and destination, a count of download
 * attempts, whether it has been downloaded, an error message and an HTML source string.
 */
namespace EVDEFEN.MFPM.Service.Business.Toshiba
{
    using System;

    public class Info
    {
        private Int32 _tryesDownload;
        private Boolean _downLoaded;
        private string _errorMessage;
        private string _sourceHTML;
        private string _link;
        private string _destiny;
        private string _tipo;
        public string Link { get => _link; set => _link = value; }
        public string Tipo { get => _tipo; set => _tipo = value; }
        public string Destiny { get => _destiny; set => _destiny = value; }
        public Int32 TryesDownload { get => _tryesDownload; set => _tryesDownload = value; }
        public Boolean DownLoaded { get => _downLoaded; set => _downLoaded = value; }
        public string ErrorMessage { get => _errorMessage; set => _errorMessage = value; }
        public string SourceHTML { get => _sourceHTML; set => _sourceHTML = value; }

        /// <summary>
        /// Starts at zero attempts and not downloaded, with empty error, HTML and type strings;
        /// Link and Destiny are not set here, so they stay null until assigned.
        /// </summary>
        public Info()
        {
            this._tryesDownload = 0;
            this._downLoaded = false;
            this._errorMessage = String.Empty;
            this._sourceHTML = String.Empty;
            this._tipo = String.Empty;
        }
    }
}
