/*
 * Launches an update file by handing its path to the operating system to start as a new process.
 */
using System;
using System.Diagnostics;

namespace EVDEFEN.Site.Class
{
    public class Execute
    {
        public void executarArquivoUpdate(string caminho)
        {
            try
            {
                Process.Start(caminho);
            }
            catch (Exception ex)
            {

            }
        }
    }
}
