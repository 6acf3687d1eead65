/*
 * Holds the static state shared by every Trace: the registry key name, a cache of Trace objects
 * keyed by uppercased trimmed file name, the write counter that drives old-folder cleanup, and the
 * strings used as locks. Initialize or Restart sets the key. GetInstance returns the cached Trace
 * for a name or builds one, which reads the registry at that moment. WriteEventViwer writes to the
 * Windows event log.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
namespace EVDEFEN.Commons.Core.TraceControl
{
	public class TraceManager
	{
		/// <summary>
		/// These static strings serve as lock objects: the first guards the key and TraceList, and
		/// the second guards ContToRemoveOldFiles in Trace.Write.
		/// </summary>
		public static string LockTraceManagerString = "LockTraceManagerString";
		public static string LockTraceIncContToRemoveOldFiles = "LockTraceIncContToRemoveOldFiles";
		public static Dictionary<string, Trace> TraceList = null;
		public static int ContToRemoveOldFiles = 0;
		public static string KeyConfigOnRegistry = null;
		public static System.Threading.Thread ThreadCompactFoldersExecute = null;

		public static DateTime RetrieveLinkerTimestamp
		{
			get
			{
				try
				{
					string filePath = System.Reflection.Assembly.GetCallingAssembly().Location;
					const int c_PeHeaderOffset = 60;
					const int c_LinkerTimestampOffset = 8;
					byte[] b = new byte[2048];
					System.IO.Stream s = null;

					try
					{
						s = new System.IO.FileStream(filePath, System.IO.FileMode.Open, System.IO.FileAccess.Read);
						s.Read(b, 0, 2048);
					}
					finally
					{
						if (s != null)
						{
							s.Close();
							s = null;
						}
					}

					// The int at byte 60 of the assembly's first 2048 bytes gives where the header
					// starts, and the int 8 bytes after that is seconds since 1970. Only whole
					// hours of the local UTC offset are added, so +05:30 shifts by 5 hours; any
					// failure returns DateTime.MinValue.
					int i = System.BitConverter.ToInt32(b, c_PeHeaderOffset);
					int secondsSince1970 = System.BitConverter.ToInt32(b, i + c_LinkerTimestampOffset);
					DateTime dt = new DateTime(1970, 1, 1, 0, 0, 0);
					dt = dt.AddSeconds(secondsSince1970);
					dt = dt.AddHours(TimeZone.CurrentTimeZone.GetUtcOffset(dt).Hours);
					return dt;
				}
				catch
				{
					return DateTime.MinValue;
				}
			}
		}

		/// <summary>
		/// Deve ser inicializado 1 vez por aplicativo client windows
		/// </summary>
		/// <param name="keyConfigOnRegistry"></param>
		public static void Initialize(string keyConfigOnRegistry)
		{
			// The key changes only when it differs from the current one. An existing TraceList and
			// its Trace objects are kept, along with the settings each read when it was built.
			if (KeyConfigOnRegistry != keyConfigOnRegistry)
			{
				lock (LockTraceManagerString)
				{
					if (KeyConfigOnRegistry != keyConfigOnRegistry)
					{
						KeyConfigOnRegistry = keyConfigOnRegistry;
						if (TraceList == null)
						{
							TraceList = new Dictionary<string, Trace>();
						}
					}
				}
			}
		}

		/// <summary>
		/// Reinicio o sistema de treac, atualiza os dias no registry e 
		/// reenicia a lista de trace
		/// </summary>
		/// <param name="keyConfigOnRegistry"></param>
		public static void Restart(string keyConfigOnRegistry, int traceDays)
		{
			// Swapping in an empty list makes later GetInstance calls build fresh Trace objects
			// that re-read the registry, including the traceDays written here: 0 disables, and a
			// positive number enables tracing and sets the days kept.
			lock (LockTraceManagerString)
			{
				KeyConfigOnRegistry = keyConfigOnRegistry;
				if (TraceList == null)
				{
					TraceList = new Dictionary<string, Trace>();
				}
				else
				{
					TraceList.Clear();
					TraceList = null;
					TraceList = new Dictionary<string, Trace>();
				}

				RegistryControl.Registry reg = new RegistryControl.Registry(KeyConfigOnRegistry);
				reg.WriteRegValue("Trace", traceDays);
				reg = null;
			}
		}

		public static void RemoveInstance(string fileName)
		{
			lock (LockTraceManagerString)
			{ // Necessario senão tem erro
				try
				{
					// Only uppercases, while GetInstance also trims, so a name with surrounding
					// spaces does not match its key; a null list or name is swallowed by the
					// catch.
					fileName = fileName.ToUpper();
					if (TraceList.ContainsKey(fileName))
					{
						TraceList[fileName] = null;
						TraceList.Remove(fileName);
					}
				}
				catch
				{
				}
			}
		}

		public static Trace GetInstance(string specificFolder, string fileName)
		{
			lock (LockTraceManagerString)
			{
				// For a known name the cached Trace is returned, even if specificFolder differs
				// from the one it was built with.
				fileName = fileName.ToUpper().Trim();

				if (TraceList != null)
				{
					if (TraceList.ContainsKey(fileName))
					{
						return TraceList[fileName];
					}

					Trace trace = new Trace(specificFolder, fileName);
					TraceList.Add(fileName, trace);
					return trace;
				}

				// With no list yet, Initialize("") creates it and sets an empty key before the new
				// Trace reads the registry.
				Initialize("");
				Trace newTrace = new Trace(specificFolder, fileName);
				TraceList.Add(fileName, newTrace);
				return newTrace;
			}
		}

		/// <summary>
		/// Dispara o evento para exibir mensagem no Windows no cliente
		/// </summary>
		/// <param name="message"></param>
		/// <param name="eType"></param>
		public static void WriteEventViwer(string message, RegistryType eType)
		{
			// Does nothing until a list exists, which happens after Initialize, Restart or
			// GetInstance. The source is "EVDEFEN " plus the key, a type outside the five cases
			// writes nothing, and any exception is swallowed.
			if (TraceList == null)
			{ // nao iniciado
				// nao faz nada
			}
			else
			{
				try
				{
					EventLog myEventLog = new EventLog();
					myEventLog.Source = "EVDEFEN " + KeyConfigOnRegistry;
					switch (eType)
					{
						case RegistryType.Error:
							{
								myEventLog.WriteEntry(message, EventLogEntryType.Error);
								break;
							}
						case RegistryType.FailureAudit:
							{
								myEventLog.WriteEntry(message, EventLogEntryType.FailureAudit);
								break;
							}
						case RegistryType.Information:
							{
								myEventLog.WriteEntry(message, EventLogEntryType.Information);
								break;
							}
						case RegistryType.SuccessAudit:
							{
								myEventLog.WriteEntry(message, EventLogEntryType.SuccessAudit);
								break;
							}
						case RegistryType.Warning:
							{
								myEventLog.WriteEntry(message, EventLogEntryType.Warning);
								break;
							}
						default:
							{
								break;
							}
					}
				}
				catch
				{
				}
			}
		}
	}
}
