/*
 * Opens and closes firewall access for a program and a list of TCP ports in the current firewall
 * profile through COM objects. openFirewall and closeFirewall first call setProfile, which stores
 * the current profile in fwProfile, then use that field to add or remove the program and one
 * globally open port per number. Any exception is shown in a message box and does not reach the
 * caller.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace EVDEFEN.Site.Class
{
    public class FirewallDelei
    {
        #region Members
        /// <summary>
        /// Stays null until setProfile runs, so the open and close methods must call setProfile
        /// before reading it.
        /// </summary>
        protected NetFwTypeLib.INetFwProfile fwProfile = null;
        #endregion

        public void openFirewall(string filePath, string applicationName, int[] portsToOpen)
        {
            try
            {
                string exeName = filePath;
                setProfile();
                NetFwTypeLib.INetFwAuthorizedApplications instanceApp = fwProfile.AuthorizedApplications;
                // getInstance returns a newly created COM object for this name, which is cast here
                // to an authorized-application object.
                NetFwTypeLib.INetFwAuthorizedApplication app = (NetFwTypeLib.INetFwAuthorizedApplication)
                    getInstance("INetAuthApp");
                app.Name = applicationName;
                app.ProcessImageFileName = exeName;
                instanceApp.Add(app);


                NetFwTypeLib.INetFwOpenPorts gloOpenPort = fwProfile.GloballyOpenPorts;
                // One TCP port entry is added per number, so an empty array opens no ports but
                // still authorizes the program.
                foreach (int port in portsToOpen)
                {
                    NetFwTypeLib.INetFwOpenPort openPort = (NetFwTypeLib.INetFwOpenPort)
                        getInstance("INetOpenPort");
                    openPort.Port = port;
                    openPort.Protocol = NetFwTypeLib.NET_FW_IP_PROTOCOL_.NET_FW_IP_PROTOCOL_TCP;
                    // For example, applicationName "App" and port 8080 give the entry name "App
                    // Operation Port (8080)".
                    openPort.Name = applicationName + " Operation Port (" + port.ToString() + ")";
                    gloOpenPort.Add(openPort);
                }
                gloOpenPort = null;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        public void closeFirewall(string filePath, string applicationName, int[] portsToClose)
        {
            try
            {
                string exeName = filePath;
                setProfile();
                // The program entry is removed by its image path; applicationName is not used when
                // closing.
                fwProfile.AuthorizedApplications.Remove(exeName);
                NetFwTypeLib.INetFwOpenPorts gloOpenPort = fwProfile.GloballyOpenPorts;
                foreach (int port in portsToClose)
                {
                    // Only TCP entries are removed, matching the protocol openFirewall uses.
                    gloOpenPort.Remove(port,
                        NetFwTypeLib.NET_FW_IP_PROTOCOL_.NET_FW_IP_PROTOCOL_TCP);
                }
                gloOpenPort = null;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        protected void setProfile()
        {
            NetFwTypeLib.INetFwMgr fwMgr = (NetFwTypeLib.INetFwMgr)getInstance("INetFwMgr");
            NetFwTypeLib.INetFwPolicy fwPolicy = fwMgr.LocalPolicy;
            fwProfile = fwPolicy.CurrentProfile;
            fwPolicy = null;
        }

        /// <summary>
        /// Maps a fixed set of three names to objects created from fixed CLSIDs; any other name
        /// returns null, which the callers would then cast and dereference.
        /// </summary>
        protected object getInstance(string typeName)
        {
            if (typeName == "INetFwMgr")
            {
                return Activator.CreateInstance(
                    Type.GetTypeFromCLSID(
                    new Guid("{304CE942-6E39-40D8-943A-B913C40C9CD4}")));
            }
            else if (typeName == "INetAuthApp")
            {
                return Activator.CreateInstance(
                    Type.GetTypeFromCLSID(
                    new Guid("{EC9846B3-2762-4A6B-A214-6ACB603462D2}")));
            }
            else if (typeName == "INetOpenPort")
            {
                return Activator.CreateInstance(
                    Type.GetTypeFromCLSID(
                    new Guid("{0CA545C6-37AD-4A6C-BF92-9F7610067EF5}")));
            }
            return null;
        }

        /// <summary>
        /// Each call builds a new instance, so no profile is shared between calls.
        /// </summary>
        public static void OpenFirewallPorts(string executableFilePath, string applicationName, int[] portsToOpen)
        {
            FirewallDelei fireWall = new FirewallDelei();
            fireWall.openFirewall(executableFilePath, applicationName, portsToOpen);
        }
        public static void CloseFirewallPorts(string executableFilePath, string applicationName, int[] portsToClose)
        {
            FirewallDelei fireWall = new FirewallDelei();
            fireWall.closeFirewall(executableFilePath, applicationName, portsToClose);
        }
    }
}
