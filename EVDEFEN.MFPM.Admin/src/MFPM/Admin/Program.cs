/*
 * Starts the admin tool. It checks whether the process runs as an administrator, reads the server
 * address and client key from the MFPM registry key, tries an update check over TCP port 80,
 * writes the key to chave.txt, and uses a named mutex to stop a second instance. As administrator
 * it runs the Main form and afterwards updates PathInstall in both registry views; otherwise it
 * relaunches itself with elevation. Each stage has its own try block, so an exception in one stage
 * does not stop the later ones.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Threading;
using System.Windows.Forms;
using EVDEFEN.Commons.Core;
using EVDEFEN.Commons.FilesProtocol;
using EVDEFEN.MFPM.Class;
using Microsoft.Win32;
using SettingsMFPM = EVDEFEN.Commons.SettingsMFPM;
using TraceControl = EVDEFEN.Commons.Core.TraceControl;

namespace EVDEFEN.MFPM.Admin
{
  internal static class Program
  {
    public static bool IsRunning;

    [STAThread]
    private static int Main(string[] args)
    {
	    // Trace output goes to Program.txt in the trace folder; the mutex stage writes its
	    // failures here.
	    var trace = TraceControl.TraceManager.GetInstance(SettingsMFPM.Settings_MFPM.Instance.TraceFolder, "Program.txt");

	    var windowsIdentity                    = new WindowsPrincipal(WindowsIdentity.GetCurrent());
	    var isIdentityWithAdministratorsProfile = windowsIdentity.IsInRole(WindowsBuiltInRole.Administrator);

	    try
	    {
		    // Any command-line argument makes this a diagnostic run: it shows the first argument
		    // with the administrator flag and exits with 0 before the registry, update or mutex
		    // stages.
		    if (args.Length > 0)
		    {
			    MessageBox.Show(args[0] + " - " + isIdentityWithAdministratorsProfile);
			    return 0;
		    }
    }
    catch (Exception ecap)
    {
    }
    // Both values start empty, so the key file and update stages still have a value if the
    // registry read below throws.
    var chave = "";
    var remoteHTTPServerIP = "";
    try
    {
	    var registry = Registry.LocalMachine;
	    registry = registry.OpenSubKey(@"SOFTWARE\EVDEFEN\MFPM");
	    var ip   = registry.GetValue("RemoteHTTPServer").ToString();
	    chave = registry.GetValue("Client").ToString();

	    // A stored address that IPIsValid accepts is used as it is; otherwise the address is
	    // resolved from a fixed host name through GetIpAddress.
	    if (Core.Instance.Network.IPIsValid(ip))
		    remoteHTTPServerIP = ip;
	    else
		    remoteHTTPServerIP = Core.Instance.Network.GetIpAddress("www.vendor-updates.example");
    }
    catch (Exception exc)
    {
    }

    #region Atualização

    try
    {
	    var collector   = new UpdateColetor();
	    var config      = SettingsMFPM.Settings_MFPM.Instance;
	    var pathCollect = Path.Combine(config.WorkFolder, "Update.exe"); //Caminho do coletor
	    var testConn = Protocol.GetInstace(SettingsMFPM.Settings_MFPM.Instance.ServerChannelType, false);

	    var conn = new System.Net.Sockets.TcpClient();
	    // Connect blocks and throws if the server cannot be reached, which skips the update check.
	    // On success the open connection goes to HasNewUpdateInitial together with the current
	    // version and the Update.exe path under WorkFolder.
	    conn.Connect(remoteHTTPServerIP, 80);

	    collector.HasNewUpdateInitial(conn, config.Version, pathCollect, remoteHTTPServerIP);
    }
    catch (Exception exd)
    {
    }

    #endregion

    #region verificação da chave

    try
    {
	    // chave.txt in ConfigFolder is replaced on every start with the key read from the
	    // registry, or with empty text if that read failed.
	    if (File.Exists(SettingsMFPM.Settings_MFPM.Instance.ConfigFolder + "\\chave.txt"))
	    {
		    File.Delete(SettingsMFPM.Settings_MFPM.Instance.ConfigFolder + "\\chave.txt");
		    File.WriteAllText(SettingsMFPM.Settings_MFPM.Instance.ConfigFolder + "\\chave.txt", chave);
	    }
	    else
	    {
		    File.WriteAllText(SettingsMFPM.Settings_MFPM.Instance.ConfigFolder + "\\chave.txt", chave);
	    }
    }
    catch (Exception exc)
    {
    }

    #endregion

    #region implementação para executar apenas um coletor

    try
    {
	    String     mutexName  = "MFPMCollector";
	    Mutex      ourMutex   = null;

	    try
	    {
		    // OpenExisting succeeds only if another process already created the MFPMCollector
		    // mutex. When none exists it throws WaitHandleCannotBeOpenedException, which is logged
		    // and leaves ourMutex null.
		    ourMutex = Mutex.OpenExisting(mutexName);
	    }
	    catch (WaitHandleCannotBeOpenedException ex)
	    {
		    string message = ex.Message;
		    trace.Write("Falha no tratamento de open do 'mutex' - " + ex.Message);
	    }
		    catch (Exception ex)
	    {
		    string message = ex.Message;
		    trace.Write("Falha2 no tratamento de open do 'mutex' - " + ex.Message);
	    }


	    try
	    {
		    if (ourMutex == null)
		    {
			    // Creates the named mutex owned by this process; a later instance detects it in
			    // the OpenExisting call above.
			    ourMutex = new Mutex(true, mutexName);
		    }
		    else
		    {
			    // Another instance holds the mutex: the user is told only one manager can be open,
			    // and Main returns 1.
			    MessageBox.Show("Apenas um gerenciador pode ser aberto por vez.", "Informação", MessageBoxButtons.OK, MessageBoxIcon.Information);
			    Application.Exit();
			    return 1;
		    }
	    }
			    catch (Exception ex)
	    {
		    trace.Write("Falha na verificação do tratamento para executar apenas um coletor - " + ex.Message);
	    }
    }
    catch (Exception exc)
    {
	    string message = exc.Message;
	    trace.Write("Falha ao tentar inicar o coletor - " + exc.Message);
    }

    #endregion

    #region implementação para atualizar o path para remoção do programa

    try
    {
	    // Only an administrator process shows the UI. Application.Run blocks until the Main form
	    // closes, so the registry updates below run when the user exits.
	    if (isIdentityWithAdministratorsProfile)
	    {
		    Application.EnableVisualStyles();
		    Application.SetCompatibleTextRenderingDefault(false);
		    Application.Run(new Main());

		    // Candidate install folders, checked in this order; the first that exists is written
		    // as PathInstall.
		    var program32Dir = new DirectoryInfo(@"C:\Program Files\EVDEFEN\MFPManager");
		    var program64Dir = new DirectoryInfo(@"C:\Arquivos de programas\EVDEFEN\MFPManager");
		    var path         = "";
		    object value     = "";

		    RegistryKey registryKey = null;
		    try
		    {
			    registryKey           = Registry.LocalMachine;
			    // Opens the key for writing, then applies a security descriptor that grants the
			    // current Windows user full control before any values are read.
			    registryKey           = registryKey.OpenSubKey(@"SOFTWARE\EVDEFEN\MFPM", RegistryKeyPermissionCheck.ReadWriteSubTree, RegistryRights.FullControl);
			    var accessRule        = new RegistryAccessRule(WindowsIdentity.GetCurrent().Name, RegistryRights.FullControl, AccessControlType.Allow);
			    var securityAccessRootRule = new RegistrySecurity();
			    securityAccessRootRule.AddAccessRule(accessRule);
			    registryKey.SetAccessControl(securityAccessRootRule);
			    value = registryKey.GetValue("CollectBillingSpool", RegistryKeyPermissionCheck.ReadWriteSubTree);
			    registryKey.GetValue("Client", RegistryKeyPermissionCheck.ReadWriteSubTree);
			    path = registryKey.GetValue("PathInstall", RegistryKeyPermissionCheck.ReadWriteSubTree).ToString();

			    // Convert.ToBoolean throws when CollectBillingSpool holds text that is not a
			    // boolean, which ends this block before PathInstall is written.
			    Convert.ToBoolean(value);

			    if (path != @"C:\Program Files\EVDEFEN\MFPManager" || path != @"C:\Arquivos de programas\EVDEFEN\MFPManager")
			    {
				    if (program32Dir.Exists)
					    registryKey.SetValue("PathInstall", @"C:\Program Files\EVDEFEN\MFPManager");
				    else if (program64Dir.Exists)
					    registryKey.SetValue("PathInstall", @"C:\Arquivos de programas\EVDEFEN\MFPManager");
			    }
		    }
		    catch (Exception exc)
		    {
		    }

		    try
		    {
			    // Repeats the same update on the Wow6432Node branch, opened through the 64-bit
			    // view. path still holds the value read in the previous block, or stays empty if
			    // that block failed before reading it.
			    registryKey    = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
			    registryKey    = registryKey.OpenSubKey(@"SOFTWARE\Wow6432Node\EVDEFEN\MFPM", RegistryKeyPermissionCheck.ReadWriteSubTree, RegistryRights.FullControl);
			    var accessRule = new RegistryAccessRule(WindowsIdentity.GetCurrent().Name, RegistryRights.FullControl, AccessControlType.Allow);
			    var securityAccessRootRule = new RegistrySecurity();
			    securityAccessRootRule.AddAccessRule(accessRule);
			    registryKey.SetAccessControl(securityAccessRootRule);
			    value = registryKey.GetValue("CollectBillingSpool", RegistryKeyPermissionCheck.ReadWriteSubTree);
			    registryKey.GetValue("Client", RegistryKeyPermissionCheck.ReadWriteSubTree);

			    Convert.ToBoolean(value);

			    if (path != @"C:\Program Files\EVDEFEN\MFPManager" || path != @"C:\Arquivos de programas\EVDEFEN\MFPManager")
			    {
				    if (program32Dir.Exists)
					    registryKey.SetValue("PathInstall", @"C:\Program Files\EVDEFEN\MFPManager");
				    else if (program64Dir.Exists)
					    registryKey.SetValue("PathInstall", @"C:\Arquivos de programas\EVDEFEN\MFPManager");
			    }
		    }
		    catch (Exception exc)
		    {
		    }
	    }
	    else
	    {
		    // A non-administrator process relaunches this executable with the runas verb, which
		    // triggers a UAC elevation prompt, and then exits without showing the form.
		    RunElevated(Application.ExecutablePath);
		    Application.Exit();
	    }
    }
    catch (Exception exc)
    {
    }

    #endregion

    // Reached after the admin session, after the elevated copy is started, and when earlier stages
    // failed.
    return 0;
  }

  /// <summary>
  /// Launches fileName through the shell with the runas verb. Because the Win32Exception is
  /// swallowed, the caller cannot tell whether the elevated copy actually started.
  /// </summary>
  private static void RunElevated(string fileName)
  {
    var processInfo = new ProcessStartInfo();
    processInfo.Verb     = "runas";
    processInfo.FileName = fileName;
    try
    {
      Process.Start(processInfo);
    }
    catch (Win32Exception)
    {
      //Do nothing. Probably the user canceled the UAC window
    }
  }
}
}
