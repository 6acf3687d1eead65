/*
 * Builds byte packets from strings, byte arrays or single bytes, each ending in CR LF, and sends
 * them over a TCP connection to a printer, collecting the reply as UTF-8 text. Callers fill a
 * List<byte> through the AddToPacket methods, convert it to an array and pass it to SendPacket.
 * The two-argument SendPacket overload parses an optional port from the destination and delegates
 * to the port overload. That overload connects, sends, reads until a terminating read, and reports
 * failures through the error out parameter instead of throwing. The _socket field holds the live
 * socket only during one SendPacket call and is released through ClearSocket on every exit path.
 */
using System;
using System.IO;
using EVDEFEN.Commons.Core.EnumsControl;
using EVDEFEN.Commons.Core.TraceControl;
using EVDEFEN.Commons.FilesProtocol;
using EVDEFEN.Commons.FilesProtocol.FilesStruct;
using EVDEFEN.Commons.PrintJob;
using EVDEFEN.Commons.SettingsMFPM;
using EVDEFEN.MFPM.PrintersControl.Printers;
using EVDEFEN.MFPM.Service.Business;
using EVDEFEN.MFPM.Billing;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Net;

namespace EVDEFEN.MFPM.Service.Business.Toshiba
{
  public class Communication
  {
    private Socket _socket = null;
    

    public Communication()
    {
    }
    
    /// <summary>
    /// Copies the UTF-8 bytes of the string with no line terminator added, whatever isLast is.
    /// </summary>
    public void AddToPacketNoLine(ref List<byte> packet, string str, bool isLast)
    {
      byte[] bytes = System.Text.Encoding.UTF8.GetBytes(str);
      foreach (byte c in bytes)
      {
        packet.Add(c);
      }
    }

    /// <summary>
    /// Appends the UTF-8 bytes of the string followed by CR LF, plus a second CR LF when isLast is
    /// true; for example "A" with isLast true adds 41 0D 0A 0D 0A, which ends the packet with a
    /// blank line.
    /// </summary>
    public void AddToPacket(ref List<byte> packet, string str, bool isLast)
    {
      byte[] bytes = System.Text.Encoding.UTF8.GetBytes(str);
      foreach (byte c in bytes)
      {
        packet.Add(c);
      }
      packet.Add(0x0D);
      packet.Add(0x0A);
      if (isLast == true)
      {
        packet.Add(0x0D);
        packet.Add(0x0A);
      }        
    }
    
    public void AddToPacket(ref List<byte> packet, byte[] bytes, bool isLast)
    {
      foreach (byte b in bytes)
      {
        packet.Add(b);
      }
      packet.Add(0x0D);
      packet.Add(0x0A);
      if (isLast == true)
      {
        packet.Add(0x0D);
        packet.Add(0x0A);
      }
    }
    
    /// <summary>
    /// Unlike the other overloads, a single byte gets no CR LF unless isLast is true, and then only
    /// one pair.
    /// </summary>
    public void AddToPacket(ref List<byte> packet, byte value, bool isLast)
    {
      packet.Add(value);
      if (isLast == true)
      {
        packet.Add(0x0D);
        packet.Add(0x0A);
      }        
    }

    /// <summary>
    /// Accepts "host" or "host:port"; without a colon the port defaults to 80, and a non-numeric
    /// port makes Convert.ToInt32 throw to the caller rather than returning false.
    /// </summary>
    public bool SendPacket(byte[] packet, string ipAddressDestination, out string response, out string error)
    {
      int port = 80;
      if (ipAddressDestination.Contains(":"))
      {
        string[] value = ipAddressDestination.Split(new char[] { ':' });
        ipAddressDestination = value[0];
        port = Convert.ToInt32(value[1]);
      }

      return this.SendPacket(packet, ipAddressDestination, port, out response, out error);
    }

    /// <summary>
    /// Disconnect and Close each swallow their own exceptions so cleanup proceeds on a socket that
    /// never connected; the ref parameter lets the caller's field be set to null.
    /// </summary>
    private void ClearSocket(ref Socket socket)
    {
      try
      {
        socket.Disconnect(false);
      }
      catch { }
      try
      {
        socket.Close();
      }
      catch { }
      socket = null;
    }

    public bool SendPacket(byte[] packet, string ipAddressDestination, int port, out string response, out string error)
    {
      error = String.Empty;
      response = String.Empty;
      try
      {
        _socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
        // Each receive waits at most 60 seconds; a longer silence throws and the method returns
        // false with an empty response.
        _socket.ReceiveTimeout = 60000;
        _socket.DontFragment = true;

        // IPAddress.Parse requires a literal address, so a host name reaches the outer catch and
        // is reported as an unknown failure.
        IPEndPoint endPointDestination = new IPEndPoint(IPAddress.Parse(ipAddressDestination), port);
        EndPoint epFrom;
        
        try
        {
          // Cria a conexão de comunicação com a impressora
          _socket.Connect(ipAddressDestination, port);
        }
        catch (Exception connectEx)
        {
          error = "Falha ao se conectar para " + ipAddressDestination + ":" + port.ToString() + ". Detalhes: " + connectEx.ToString();
          this.ClearSocket(ref _socket);
          response = String.Empty;
          return false;
        }

        try
        {
          _socket.SendTo(packet, SocketFlags.None, endPointDestination);
        }
        catch (Exception sendEx)
        {
          error = "Falha ao enviar pacote para " + ipAddressDestination + ":" + port.ToString() + ". Detalhes: " + sendEx.ToString();
          this.ClearSocket(ref _socket);
          response = String.Empty;
          return false;
        }

        epFrom = new IPEndPoint(IPAddress.Any, 0);
        // Reads until a chunk whose first buffer byte is 0x00; since the buffer is freshly zeroed
        // on each pass, a zero-byte read after the peer closes also leaves index 0 at 0x00 and
        // ends the loop.
        while (true)
        {
          try
          {
            byte[] receivedBuf = new byte[512000];
            int byteReceived = _socket.ReceiveFrom(receivedBuf, ref epFrom);
            // Each chunk is decoded separately, so a multi-byte UTF-8 character split across two
            // reads is decoded in two halves.
            response += System.Text.Encoding.UTF8.GetString(receivedBuf, 0, byteReceived);
            if (receivedBuf[0] == 0x00)
            {
              break;
            }
          }
          catch (Exception receiveEx)
          {
            error = "Falha ao receber resposta de " + ipAddressDestination + ":" + port.ToString() + ". Detalhes: " + receiveEx.ToString();
            this.ClearSocket(ref _socket);
            response = String.Empty;
            return false;
          }
        }

        this.ClearSocket(ref _socket);

        error = String.Empty;
        return true;
      }
      catch (Exception ex)
      {
        error = "Falha desconhecida para " + ipAddressDestination + ":" + port.ToString() + ". Detalhes: " + ex.ToString();
        this.ClearSocket(ref _socket);
        response = String.Empty;
        return false;
      }
    }

  }
}
