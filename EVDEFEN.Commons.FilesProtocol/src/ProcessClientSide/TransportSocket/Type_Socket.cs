using System;
using System.Collections.Generic;
using System.Linq;
using EVDEFEN.Commons.Core.EnumsControl;
using EVDEFEN.Commons.Core.ProcessControl.Processes;
using EVDEFEN.Commons.Core.TraceControl;
using EVDEFEN.Commons.FilesProtocol.FilesStruct;
using EVDEFEN.Commons.NetworkProtocol;
using EVDEFEN.Commons.NetworkProtocol.Packets;
using EVDEFEN.Commons.SettingsMFPM;
using EVDEFEN.Commons.FilesProtocol.RemoteActions;
using System.IO;
using EVDEFEN.Commons.FilesProtocol.ProcessClientSide;

namespace EVDEFEN.Commons.FilesProtocol.ProcessClientSide.TransportSocket
{
    public class Type_Socket : FilesClientSide
    {
        private Boolean _running;
        public Type_Socket()
        {
            _running = true;
            ChannelType = Enum_ServerChannelTypes.Socket;
        }
        public override Boolean ConnectionTest(String clientKey, out String message)
        {
            Settings_MFPM settingsMFPM = Settings_MFPM.Instance;
            Trace trace = TraceManager.GetInstance(settingsMFPM.TraceFolder, "Socket_ConnectionTest");
            message = String.Empty;

            ClientSide client = ClientSide.Instance;
            if (!client.OpenConnection(Settings_MFPM.Instance.RemoteSocketServer, Settings_MFPM.Instance.RemoteSocketPort, ref message))
            {
                return false;
            }
            File_KTF file = new File_KTF();
            String subClient = EVDEFEN.Commons.SettingsMFPM.Settings_MFPM.Instance.SubClient;
            EVDEFEN.Commons.SettingsMFPM.Settings_MFPM.Instance.SubClient = clientKey;
            String path = EVDEFEN.Commons.FilesProtocol.Protocol.GetInstace(EVDEFEN.Commons.SettingsMFPM.Settings_MFPM.Instance.ServerChannelType, false).ClientSide.AddTempFile(file, false, null);
            EVDEFEN.Commons.SettingsMFPM.Settings_MFPM.Instance.SubClient = subClient;
            List<String> paths = new List<string>(new String[] { path });
            if (!client.SendFilesToServer(paths, ref message, true, false))
            {
                try
                {
                    File.Delete(path);
                }
                catch { }
                client.CloseConnection();
                return false;
            }
            client.CloseConnection(); 
            return true;
        }
        public Boolean ConnectionTestFromServer(String address, Int32 port)
        {
            Settings_MFPM settingsMFPM = Settings_MFPM.Instance;
            Trace trace = TraceManager.GetInstance(settingsMFPM.TraceFolder, "Socket_ConnectionTest");
            String key = "test";
            String message = "";

            ClientSide client = ClientSide.Instance;
            if (!client.OpenConnection(address, port, ref message))
            {
                return false;
            }
            File_KTF file = new File_KTF();
            String subClient = EVDEFEN.Commons.SettingsMFPM.Settings_MFPM.Instance.SubClient;
            EVDEFEN.Commons.SettingsMFPM.Settings_MFPM.Instance.SubClient = key;
            String path = EVDEFEN.Commons.FilesProtocol.Protocol.GetInstace(EVDEFEN.Commons.SettingsMFPM.Settings_MFPM.Instance.ServerChannelType, false).ClientSide.AddTempFile(file, false, null);
            EVDEFEN.Commons.SettingsMFPM.Settings_MFPM.Instance.SubClient = subClient;
            List<String> paths = new List<string>(new String[] { path });
            if (!client.SendFilesToServer(paths, ref message, true, false))
            {
                try
                {
                    File.Delete(path);
                }
                catch { }
                client.CloseConnection();
                if (!string.IsNullOrWhiteSpace(message))
                {
                    if (message.ToLower().Contains("Não encontrado cliente".ToLower()))
                    {
                        return true;
                    }
                    else if (message.ToLower().Contains("para a chave especificada".ToLower()))
                    {
                        return true;
                    }
                }
                return false;
            }
            client.CloseConnection();
            return true;
        }
        public override Boolean CheckUpdates(DelegatedMethod stopMethod)
        {
            try
            {
                Settings_MFPM settingsMFPM = Settings_MFPM.Instance;
                Trace trace = TraceManager.GetInstance(settingsMFPM.TraceFolder, "Socket_CheckUpdates");

                ClientSide client = ClientSide.Instance;
                String message = String.Empty;
                if (!client.OpenConnection(Settings_MFPM.Instance.RemoteSocketServer, Settings_MFPM.Instance.RemoteSocketPort, ref message))
                {
                    return false;
                }

                String fileNameExe = Path.Combine(Settings_MFPM.Instance.WorkFolder, "Update.exe");
                if (client.HasNewUpdate(Settings_MFPM.Instance.Version, fileNameExe))
                {
                    client.CloseConnection();
                    Boolean ok = base.ExecuteUpdate(fileNameExe, trace);
                    if (ok)
                    {
                        stopMethod();
                        return true;
                    }
                    return false;
                }
                client.CloseConnection();
                return false;
            }
            catch
            {
                return false;
            }
        }
        protected override void SendExistsBinFiles(String[] files, Trace trace, ref Boolean running)
        {
            Settings_MFPM settingsMFPM = Settings_MFPM.Instance;

            List<String> pathFiles = files.ToList();
            ClientSide client = ClientSide.Instance;
            String message = String.Empty;
            if (!client.OpenConnection(Settings_MFPM.Instance.RemoteSocketServer, Settings_MFPM.Instance.RemoteSocketPort, ref message))
            {
                return ;
            }
            if (!client.SendFilesToServer(pathFiles, ref message, true, false))
            {
                client.CloseConnection();
                return ;
            }
            client.CloseConnection();
        }
        public override void StopActions()
        {
            this._running = false;
        }
        public override List<RemoteAction> GetRemoteActions(String collectorIdentification, Trace trace)
        {
            List<RemoteAction> remoteActions = new List<RemoteAction>();
            ClientSide client = ClientSide.Instance;
            String message = String.Empty;
            if (!client.OpenConnection(Settings_MFPM.Instance.RemoteSocketServer, Settings_MFPM.Instance.RemoteSocketPort, ref message))
            {
                return remoteActions;
            }
            remoteActions = client.GetRemoteActions(collectorIdentification) ?? remoteActions;
            client.CloseConnection();
            return remoteActions;
        }

        public override void VerifyServerAddresses(Trace trace)
        {
            Settings_MFPM settingsMFPM = Settings_MFPM.Instance;

            ClientSide client = ClientSide.Instance;
            try
            {
                String message = String.Empty;
                if (!client.OpenConnection(Settings_MFPM.Instance.RemoteSocketServer, Settings_MFPM.Instance.RemoteSocketPort, ref message))
                {
                    return;
                }
                ServerAddresses_Response response = client.GetServerAddresses();
                if (response != null)
                {
                    settingsMFPM.RemoteSocketServer = response.SocketServer;
                    settingsMFPM.RemoteSocketPort = response.SocketPort;
                    settingsMFPM.RemoteHTTPServer = response.HTTPServer;
                    settingsMFPM.RemoteHTTPPort = response.HTTPPort;
                }
            }
            catch { }
            client.CloseConnection();
        }
    }
}
