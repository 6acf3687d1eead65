using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Xml.Serialization;
using EVDEFEN.Commons.FilesProtocol.RemoteActions;
using EVDEFEN.Commons.NetworkProtocol.Packets;

namespace EVDEFEN.Commons.NetworkProtocol
{
    /// <summary>
    /// Client end of the socket channel to the central server. Each request is one text line
    /// ("FILE name length", "VERSION current", "ADDRESSES", "ACTIONS collectorId", "BYE"), a
    /// file's bytes following its line; each answer is one line ("OK", "ERROR message", "NONE",
    /// "UPDATE length" followed by the bytes, "ADDRESSES socketServer socketPort httpServer
    /// httpPort", "ACTIONS length" followed by the XML list of RemoteAction).
    /// </summary>
    public class ClientSide
    {
        private const int TimeoutMilliseconds = 30000;
        private static readonly object syncRoot = new object();
        private static ClientSide _instance;
        // One connection per thread: the workers share Instance and each opens, uses and closes
        // its own connection.
        [ThreadStatic] private static TcpClient _client;
        [ThreadStatic] private static NetworkStream _stream;

        public static ClientSide Instance { get { lock (syncRoot) { return _instance ?? (_instance = new ClientSide()); } } }

        public bool OpenConnection(string host, int port, ref string message)
        {
            CloseConnection();
            try
            {
                _client = new TcpClient();
                if (!_client.ConnectAsync(host, port).Wait(TimeoutMilliseconds))
                    throw new TimeoutException("Tempo esgotado ao conectar em " + host + ":" + port);
                _client.ReceiveTimeout = TimeoutMilliseconds;
                _client.SendTimeout = TimeoutMilliseconds;
                _stream = _client.GetStream();
                message = string.Empty;
                return true;
            }
            catch (Exception ex)
            {
                Exception inner = ex is AggregateException ? ex.GetBaseException() : ex;
                message = inner.Message;
                CloseConnection();
                return false;
            }
        }

        /// <summary>
        /// Sends each file; a file the server takes is deleted when deleteAfterSend is set.
        /// Returns false, with the server's or the socket's message, when any file is refused;
        /// stopOnError ends the sending at the first refusal.
        /// </summary>
        public bool SendFilesToServer(List<string> files, ref string message, bool deleteAfterSend, bool stopOnError)
        {
            bool ok = true;
            foreach (string file in files)
            {
                try
                {
                    byte[] data = File.ReadAllBytes(file);
                    WriteLine("FILE " + Path.GetFileName(file) + " " + data.Length);
                    _stream.Write(data, 0, data.Length);
                    string answer = ReadLine();
                    if (answer != "OK")
                        throw new IOException(answer.StartsWith("ERROR ") ? answer.Substring(6) : answer);
                    if (deleteAfterSend)
                        File.Delete(file);
                }
                catch (Exception ex)
                {
                    message = ex.Message;
                    ok = false;
                    if (stopOnError || _stream == null)
                        break;
                }
            }
            return ok;
        }

        /// <summary>
        /// Asks the server for a version newer than the one given; when there is one its file is
        /// saved at exePath and true is returned.
        /// </summary>
        public bool HasNewUpdate(string version, string exePath)
        {
            try
            {
                WriteLine("VERSION " + version.Trim());
                string answer = ReadLine();
                if (!answer.StartsWith("UPDATE "))
                    return false;
                File.WriteAllBytes(exePath, ReadBytes(Convert.ToInt32(answer.Substring(7))));
                return true;
            }
            catch
            {
                return false;
            }
        }

        public ServerAddresses_Response GetServerAddresses()
        {
            try
            {
                WriteLine("ADDRESSES");
                string[] parts = ReadLine().Split(' ');
                if (parts.Length != 5 || parts[0] != "ADDRESSES")
                    return null;
                return new ServerAddresses_Response
                {
                    SocketServer = parts[1],
                    SocketPort = Convert.ToInt32(parts[2]),
                    HTTPServer = parts[3],
                    HTTPPort = Convert.ToInt32(parts[4])
                };
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Asks the server for the remote actions of a collector; null when it gives none.
        /// </summary>
        public List<RemoteAction> GetRemoteActions(string collectorIdentification)
        {
            try
            {
                WriteLine("ACTIONS " + collectorIdentification);
                string answer = ReadLine();
                if (!answer.StartsWith("ACTIONS "))
                    return null;
                using (MemoryStream xml = new MemoryStream(ReadBytes(Convert.ToInt32(answer.Substring(8)))))
                    return (List<RemoteAction>)new XmlSerializer(typeof(List<RemoteAction>)).Deserialize(xml);
            }
            catch
            {
                return null;
            }
        }

        public void CloseConnection()
        {
            try
            {
                if (_stream != null)
                    WriteLine("BYE");
            }
            catch
            {
            }
            try { if (_stream != null) _stream.Close(); } catch { }
            try { if (_client != null) _client.Close(); } catch { }
            _stream = null;
            _client = null;
        }

        private void WriteLine(string line)
        {
            byte[] data = Encoding.UTF8.GetBytes(line + "\n");
            _stream.Write(data, 0, data.Length);
        }

        private string ReadLine()
        {
            List<byte> line = new List<byte>();
            int b;
            while ((b = _stream.ReadByte()) != '\n')
            {
                if (b == -1)
                    throw new IOException("Conexão encerrada pelo servidor");
                line.Add((byte)b);
            }
            return Encoding.UTF8.GetString(line.ToArray()).TrimEnd('\r');
        }

        private byte[] ReadBytes(int length)
        {
            byte[] data = new byte[length];
            int read = 0;
            while (read < length)
            {
                int n = _stream.Read(data, read, length - read);
                if (n <= 0)
                    throw new IOException("Conexão encerrada pelo servidor");
                read += n;
            }
            return data;
        }
    }
}
