using System;
using EVDEFEN.Commons.Core.ProcessControl.Processes;
using EVDEFEN.Commons.SettingsMFPM;

namespace EVDEFEN.MFPM.Service.Processes
{
    public abstract class Process_Base : MFPMProcess
    {
        private int _intervalSeconds;

        public Process_Base()
        {
            SetIntervalSeconds();
        }

        public abstract void SetIntervalSeconds();

        public int IntervalSeconds
        {
            get { return _intervalSeconds; }
            set { _intervalSeconds = value; }
        }

        /// <summary>
        /// Tries up to five deletes, stopping once the file is gone, and returns a text describing
        /// the outcome instead of throwing.
        /// </summary>
        public string DeleteFile(string fullFilePath)
        {
            try
            {
                if (System.IO.File.Exists(fullFilePath))
                {
                    string result = string.Empty;

                    // Without a pause between attempts, the five tries happen almost at once.
                    int i = 0;
                    while (i < 5)
                    {
                        try
                        {
                            System.IO.File.Delete(fullFilePath);

                            if (!System.IO.File.Exists(fullFilePath))
                            {
                                result = "Apagou: " + fullFilePath;
                                break;
                            }
                            else
                                result = "NÃO APAGOU 1: " + fullFilePath;
                            
                        }
                        catch (Exception ex) { result = ex.ToString(); }
                        i++;
                    }
                    return result;
                }
                return "O arquivo " + fullFilePath + " já não existia mais para ser apagado";
            }
            catch (Exception ex) { return "NÃO APAGOU ARQUIVO: " + fullFilePath + ", ERRO: " + ex.ToString(); }
        }
    }
}
