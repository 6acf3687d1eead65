using System;
using System.Runtime.InteropServices;
using System.ServiceProcess;
using System.Threading;
namespace EVDEFEN.Commons.Core.ServiceControl
{
	public class ServiceManager
	{
		[DllImport("advapi32.dll")]
		public static extern IntPtr OpenSCManager(string lpMachineName, string lpSCDB, int scParameter);
		[DllImport("advapi32.dll", SetLastError = true)]
		public static extern IntPtr OpenService(IntPtr SCHANDLE, string lpSvcName, int dwNumServiceArgs);
		[DllImport("Advapi32.dll")]
		public static extern IntPtr CreateService(IntPtr SC_HANDLE, string lpSvcName, string lpDisplayName, int dwDesiredAccess, int dwServiceType, int dwStartType, int dwErrorControl, string lpPathName, string lpLoadOrderGroup, int lpdwTagId, string lpDependencies, string lpServiceStartName, string lpPassword);
		[DllImport("advapi32.dll")]
		public static extern int StartService(IntPtr SVHANDLE, int dwNumServiceArgs, string lpServiceArgVectors);
		[DllImport("advapi32.dll")]
		public static extern void CloseServiceHandle(IntPtr SCHANDLE);
		[DllImport("advapi32.dll")]
		public static extern int DeleteService(IntPtr SVHANDLE);

		/// <summary>
		/// Desinstalar Servicos.
		/// Stop > Remove
		/// </summary>
		/// <param name="svcName"></param>
		/// <returns></returns>
		public bool UnInstallService(string svcName)
		{
			this.StopService(svcName);

			int GENERIC_WRITE = 0x40000000;
			IntPtr sc = OpenSCManager(null, null, GENERIC_WRITE);

			if (sc != IntPtr.Zero)
			{
				int deleteFlag = 0x00010000;

				IntPtr svc = OpenService(sc, svcName, deleteFlag);
				if (svc != IntPtr.Zero)
				{
					int success = DeleteService(svc);
					CloseServiceHandle(svc);
					if (success != 0)
					{
						CloseServiceHandle(sc);
						return true;
					}
					else
					{
						CloseServiceHandle(sc);
						return false;
					}
				}
				else
				{
					return false;
				}
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// Verifica se o servico esta rodando.
		/// True = servico Rodando.
		/// </summary>
		/// <param name="svcName"></param>
		/// <returns></returns>
		public bool IsRunning(string svcName)
		{
			try
			{
				System.ServiceProcess.ServiceController sc = new System.ServiceProcess.ServiceController(svcName);
				sc.ServiceName = svcName;

				if (sc.Status != ServiceControllerStatus.Running)
				{
					return false;
				}

				return true;
			}
			catch
			{
				return false;
			}
		}
		
		/// <summary>
		/// Forma de iniciar o servico:
		/// Realiza 5 tentativas.
		/// </summary>
		/// <param name="svcName"></param>
		/// <returns></returns>
		public bool StartService(string svcName)
		{
			bool errorByPermissions = false; //Se for true significa que o sistema retornou erro, provavelmente de permissao

			return this.StartService(svcName, ref errorByPermissions);
		}

		public bool StartService(string svcName, ref bool errorByPermissions)
		{
			errorByPermissions = false; //Se for true significa que o sistema retornou erro, provavelmente de permissao

			try
			{
				int cont = 0;
				int contPermissionError = 0;

				System.ServiceProcess.ServiceController sc = new System.ServiceProcess.ServiceController(svcName);

				while (sc.Status != ServiceControllerStatus.Running)
				{
					try
					{
						sc.Start();
					}
					catch
					{
						contPermissionError++;

						if (contPermissionError >= 2)
						{
							errorByPermissions = true;
							return false;
						}
					}

					Thread.Sleep(3000); // 3 segundos

					cont++;
					sc = new System.ServiceProcess.ServiceController(svcName);

					if (cont >= 5) // Numero de Tentativas
						break;
				}

				// Ultima Conferencia
				if (sc.Status == ServiceControllerStatus.Running)
				{
					return true;
				}

				return false;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Para o servico.
		/// </summary>
		/// <param name="svcName"></param>
		/// <returns></returns>
		public bool StopService(string svcName)
		{
			try
			{
				int cont = 0;
				System.ServiceProcess.ServiceController sc = new System.ServiceProcess.ServiceController(svcName);
				while (sc.Status != ServiceControllerStatus.Stopped)
				{
					try
					{
						if (sc.Status != ServiceControllerStatus.StopPending)
						{
							sc.Stop();
						}
					}
					catch
					{

					}
					Thread.Sleep(3000); // 3 segundos
					cont++;
					sc = new System.ServiceProcess.ServiceController(svcName);

					if (cont == 5) // 5 Tentativas
						break;
				}

				return true;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Instala o servico.
		/// </summary>
		/// <param name="svcPath">Local do processo=> C:\pasta\processo.exe</param>
		/// <param name="svcName">Nome do servico</param>
		/// <param name="svcDispName">Descricao do servico</param>
		/// <param name="startNow">Tentar iniciar o servico.</param>
		/// <returns>True sucesso, False = erro.</returns>
		public bool InstallService(string svcPath, string svcName, string svcDispName, bool startNow)
		{
			#region Definicoes Importantes
			int SC_MANAGER_CREATE_SERVICE = 0x0002;
			int SERVICE_WIN32_OWN_PROCESS = 0x00000010;
			int SERVICE_ERROR_NORMAL = 0x00000001;
			int SERVICE_ALL_ACCESS = 0x000F0000;
			int SERVICE_AUTO_START = 0x2;

			int SERVICE_QUERY_CONFIG = 0x00000001;
			int SERVICE_CHANGE_CONFIG = 0x00000002;
			int SERVICE_QUERY_STATUS = 0x00000004;
			int SERVICE_ENUMERATE_DEPENDENTS = 0x00000008;
			int SERVICE_START = 0x00000010;
			int SERVICE_STOP = 0x00000020;
			int SERVICE_PAUSE_CONTINUE = 0x00000040;
			int SERVICE_INTERROGATE = 0x00000080;
			int SERVICE_USER_DEFINED_CONTROL = 0x00000100;
			int SYSTEM = SERVICE_ALL_ACCESS | SERVICE_QUERY_CONFIG | SERVICE_CHANGE_CONFIG | SERVICE_QUERY_STATUS | SERVICE_ENUMERATE_DEPENDENTS | SERVICE_START | SERVICE_STOP | SERVICE_PAUSE_CONTINUE | SERVICE_INTERROGATE | SERVICE_USER_DEFINED_CONTROL;
			int paramAuto = SERVICE_AUTO_START;
			#endregion

			try
			{
				// 1 - Abrir o service manager
				IntPtr scManagerHandle = OpenSCManager(null, null, SC_MANAGER_CREATE_SERVICE);
				if (scManagerHandle != IntPtr.Zero)
				{

					// 2 - Criar o Servico
					IntPtr scHandle = CreateService(scManagerHandle, svcName, svcDispName, SYSTEM, SERVICE_WIN32_OWN_PROCESS, paramAuto, SERVICE_ERROR_NORMAL, svcPath, null, 0, null, null, null);

					if (scHandle == IntPtr.Zero)
					{
						CloseServiceHandle(scManagerHandle);
						return false;
					}

					//3 - Inicia oop servico agora
					if (startNow)
					{
						int startResult = StartService(scHandle, 0, null);
						if (startResult == 0)
						{
							try
							{
								CloseServiceHandle(scManagerHandle);
							}
							catch
							{
							}

							return false;
						}
					}

					CloseServiceHandle(scManagerHandle);

					return true;
				}
				else
				{
					return false;
				}

			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		/// <summary>
		/// Reinicia o servico.
		/// </summary>
		/// <param name="svcName"></param>
		/// <returns></returns>
		public bool RestartService(string svcName)
		{
			try
			{
				StopService(svcName);
				
				bool errorByPermissions = false; //Se for true significa que o sistema retornou erro, provavelmente de permissao
				return StartService(svcName, ref errorByPermissions);
			}
			catch (Exception)
			{
				return false;
			}
		}
	}
}
