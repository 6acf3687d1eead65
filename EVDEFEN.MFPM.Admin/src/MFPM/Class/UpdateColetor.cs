using System.Net.Sockets;
using EVDEFEN.Commons.Core.TraceControl;
using EVDEFEN.Commons.FilesProtocol;
using EVDEFEN.Commons.NetworkProtocol;
using EVDEFEN.Commons.SettingsMFPM;

namespace EVDEFEN.MFPM.Class
{
    /// <summary>
    /// The admin's update check at start, on the collector's socket channel.
    /// </summary>
    public class UpdateColetor
    {
        /// <summary>
        /// When the server answered on the caller's connection, asks it for a version newer than
        /// the given one; a newer one is saved at exePath and run as the collector's update is
        /// (exePath /S). Returns whether there was one.
        /// </summary>
        public bool HasNewUpdateInitial(TcpClient connection, string version, string exePath, string serverIp)
        {
            Settings_MFPM settings = Settings_MFPM.Instance;
            Trace trace = TraceManager.GetInstance(settings.TraceFolder, "UpdateColetor");
            if (connection == null || !connection.Connected)
                return false;
            connection.Close();

            ClientSide client = ClientSide.Instance;
            string message = string.Empty;
            if (!client.OpenConnection(serverIp, settings.RemoteSocketPort, ref message))
            {
                trace.Write("Erro: " + message);
                return false;
            }
            bool hasNewUpdate = client.HasNewUpdate(version, exePath);
            client.CloseConnection();
            trace.Write("Versão " + version + ", nova versão: " + hasNewUpdate);
            if (hasNewUpdate)
                Protocol.GetInstace(settings.ServerChannelType, false).ClientSide.ExecuteUpdate(exePath, trace);
            return hasNewUpdate;
        }
    }
}
