/*
 * Writes timestamped log lines and backup files into a trace folder split into one subfolder per
 * day. Whether tracing is on, and how many days are kept, comes from the registry key held by
 * TraceManager. Constructors read the registry first and then fix the work folder, and every write
 * goes through GetTraceTimeFolder, which creates the day folder on demand. Write and
 * WriteForcedActive share a static counter in TraceManager across all instances; once it passes
 * 500, day folders older than the retention days are deleted. The Save methods return the written
 * path, or an empty string when tracing is off or the write fails.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;
using EVDEFEN.Commons.Core.RegistryControl;
namespace EVDEFEN.Commons.Core.TraceControl
{
	public class Trace
	{
		/// <summary>
		/// Days a day folder is kept: set from a positive registry Trace value, or 7 by default in
		/// the folder constructor.
		/// </summary>
		private int _maxStorageDays;
		private bool _traceEnabled;
		/// <summary>
		/// Lock object for appending to this instance's log file, built from the file name plus the
		/// current ticks.
		/// </summary>
		private string _lockString;
		private string _workFolder;
		private string _fileName;
		/// <summary>
		/// Cleanup threshold: the 501st counted write across all instances runs RemoveOldFiles and
		/// resets the count to 0.
		/// </summary>
		private int _maxWait = 500;
		public static Trace trace { get; set; }

		public string Folder
		{
			get { return _workFolder; }
		}

		/// <summary>
		/// The work folder is the registry PathInstall value plus Trace, and it is created only
		/// when tracing is enabled.
		/// </summary>
		public Trace(string fileName)
		{
			_fileName = fileName;
			ProcessRegistryValues();
			_lockString = fileName + DateTime.Now.Ticks.ToString();

			if (_traceEnabled)
			{
				if (!Directory.Exists(_workFolder))
				{
					Directory.CreateDirectory(_workFolder);
				}
			}
		}

		/// <summary>
		/// Works like the other constructor, but specificFolder replaces the PathInstall folder. A
		/// path not already containing \trace in any case gets Trace appended, so C:\App becomes
		/// C:\App\Trace while C:\App\Trace\Sub stays as is.
		/// </summary>
		public Trace(string specificFolder, string fileName)
		{
			_fileName = fileName;

			_maxStorageDays = 7;
			ProcessRegistryValues();

			_workFolder = specificFolder;

			if (!_workFolder.ToLower().Contains(@"\Trace".ToLower()))
			{
				_workFolder = Path.Combine(_workFolder, "Trace");
			}

			_lockString = fileName + DateTime.Now.Ticks.ToString();

			if (_traceEnabled)
			{
				if (!Directory.Exists(_workFolder))
				{
					Directory.CreateDirectory(_workFolder);
				}
			}
		}

		/// <summary>
		/// Reads the Trace value from the key in TraceManager.KeyConfigOnRegistry. A missing value,
		/// read as -1, disables tracing and writes 0 so the value exists next time; 0 disables; any
		/// other number enables tracing and becomes the retention days, so 3 keeps three days of
		/// folders.
		/// </summary>
		private void ProcessRegistryValues()
		{
			Registry reg = new Registry(TraceManager.KeyConfigOnRegistry);
			int opCode = reg.ReadRegistryInt("Trace", -1);
			if (opCode == -1)
			{
				_traceEnabled = false;
				reg.WriteRegValue("Trace", "0");
			}
			else if (opCode == 0)
			{
				_traceEnabled = false;
			}
			else
			{
				_traceEnabled = true;
				_maxStorageDays = opCode;
			}

			_workFolder = Path.Combine(reg.ReadRegistryString("PathInstall", ""), @"Trace");
			reg = null;
		}

		/// <summary>
		/// Runs only while the shared counter is at least 1, which holds when Write calls it after
		/// passing the threshold.
		/// </summary>
		private void RemoveOldFiles()
		{
			if (TraceManager.ContToRemoveOldFiles < 1)
			{
			}
			else
			{
				try
				{
					DateTime now = DateTime.Now;
					string[] dirs = Directory.GetDirectories(@_workFolder);

					foreach (string dir in dirs)
					{
						Thread.Sleep(1);
						try
						{
							// The last path segment is parsed as a date under the current culture;
							// a folder whose name does not parse throws and is skipped by the
							// inner catch.
							string[] dirSplit = dir.Split('\\');
							DateTime folderDate = Convert.ToDateTime(@dirSplit[dirSplit.Length - 1]);

							// Whole elapsed days must exceed the limit: with 7 days kept, a folder
							// dated 8 days ago is deleted and one dated 7 days ago stays.
							if (now.Subtract(folderDate).Days > _maxStorageDays)
							{
								// Apaga tudo na pasta
								try
								{
									Directory.Delete(@dir, true);
								}
								catch
								{
								}

								// A second attempt is made after one second when the first delete
								// left the folder in place.
								if (Directory.Exists(dir))
								{
									Thread.Sleep(TimeSpan.FromSeconds(1));
									try
									{
										Directory.Delete(@dir, true);
									}
									catch
									{
									}
								}
							}
						}
						catch
						{
						}
					}
				}
				catch
				{
				}
			}
		}

		public string SaveBytesToBackup(string folderToSave, byte[] data, int id, string ipAddress, string packetType, bool logged)
		{
			if (!_traceEnabled)
			{
				return "";
			}

			DateTime now = DateTime.Now;

			// The name is the time to milliseconds, then ip, id, packet type and TRUE or FALSE,
			// joined by underscores, with a .dat extension.
			StringBuilder fileName = new StringBuilder(now.ToString("yyyyMMdd-HHmmss-fff_"));
			fileName.Append(ipAddress + "_");
			fileName.Append(id.ToString() + "_");
			fileName.Append(packetType + "_"); // receive / send
			fileName.Append(logged.ToString().ToUpper());
			fileName.Append(@".dat");

			try
			{
				string fileName2 = (GetTraceTimeFolder() + "\\" + folderToSave);

				if (!Directory.Exists(fileName2))
				{
					Directory.CreateDirectory(fileName2);
				}

				fileName2 = (fileName2 + ("\\" + fileName));

				// CreateNew throws if the file already exists; that lands in the catch and returns
				// an empty string.
				FileStream fs = new FileStream(fileName2, FileMode.CreateNew);

				fs.Write(data, 0, data.Length);
				fs.Flush();
				fs.Close();
				fs = null;

				Write(fileName + " salvo em: " + fileName2);

				return fileName2;
			}
			catch
			{
				return "";
			}
		}

		/// <summary>
		/// Writes content plus a line break to &lt;day folder&gt;\folderToSave\&lt;time&gt; -
		/// ip.ext, overwriting any file of that name.
		/// </summary>
		public string SaveStringToBackup(string folderToSave, string ext, string ip, string content)
		{
			if (!_traceEnabled)
			{
				return "";
			}

			try
			{
				string fileName = (DateTime.Now.ToString("yyyyMMdd_HHmmssfff") + " - " + ip + "." + ext.ToLower());

				string fileName2 = (GetTraceTimeFolder() + "\\" + folderToSave.ToString());

				if (!Directory.Exists(fileName2))
				{
					Directory.CreateDirectory(@fileName2);
				}

				fileName2 = (fileName2 + "\\" + fileName);

				StreamWriter fileOut = new StreamWriter(fileName2, false);

				fileOut.WriteLine(content);
				fileOut.Close();
				fileOut = null;

				Write(fileName + " salvo em: " + fileName2);

				return fileName2;
			}
			catch
			{
				return "";
			}
		}

		public string SaveStringToBackup(string folderToSave, string content)
		{
			if (!_traceEnabled)
			{
				return "";
			}

			try
			{
				// Here folderToSave also serves, lowercased, as the file extension.
				string fileName = (DateTime.Now.ToString("yyyyMMdd_HHmmssfff") + "." + folderToSave.ToLower());

				string fileName2 = (GetTraceTimeFolder() + "\\" + folderToSave);

				if (!Directory.Exists(fileName2))
				{
					Directory.CreateDirectory(fileName2);
				}

				fileName2 = (fileName2 + "\\" + fileName);

				StreamWriter fileOut = new StreamWriter(fileName2, false);

				fileOut.WriteLine(content);
				fileOut.Close();
				fileOut = null;

				Write(fileName + " salvo em: " + fileName2);

				return fileName2;
			}
			catch
			{
				return "";
			}
		}

		public string SaveCopyFileToBackup(string folderToSave, string fileToCopy)
		{
			return SaveCopyFileToBackup(folderToSave, fileToCopy, false);
		}

		public string SaveCopyFileToBackup(string folderToSave, string fileToCopy, bool generateHash)
		{
			if (!_traceEnabled)
			{
				return "";
			}

			try
			{
				FileInfo fileFrom = new FileInfo(fileToCopy);

				string fileName = (GetTraceTimeFolder() + "\\" + folderToSave.ToString());

				if (!Directory.Exists(fileName))
				{
					Directory.CreateDirectory(fileName);
				}

				// Prefixing the current ticks keeps repeated copies of the same file apart;
				// without it, File.Copy overwrites the earlier copy.
				if (generateHash)
				{
					fileName = (fileName + "\\" + DateTime.Now.Ticks.ToString() + "-" + fileFrom.Name);
				}
				else
				{
					fileName = (fileName + "\\" + fileFrom.Name);
				}

				File.Copy(fileToCopy, fileName, true);

				Write("Arquivo: " + folderToSave);
				Write(fileFrom.Name + " salvo em: " + fileName);

				return fileName;
			}
			catch
			{
				return "";
			}
		}

		/// <summary>
		/// Copies under newFileName with overwrite and, unlike the other overloads, writes no log
		/// line.
		/// </summary>
		public string SaveCopyFileToBackup(string folderToSave, string fileToCopy, string newFileName)
		{
			if (!_traceEnabled)
			{
				return "";
			}

			try
			{
				FileInfo fileFrom = new FileInfo(fileToCopy);

				string fileName = (GetTraceTimeFolder() + "\\" + folderToSave.ToString());

				if (!Directory.Exists(fileName))
				{
					Directory.CreateDirectory(fileName);
				}

				fileName = (fileName + ("\\" + newFileName));

				File.Copy(fileToCopy, fileName, true);

				return fileName;
			}
			catch
			{
				return "";
			}
		}

		/// <summary>
		/// Called on every save and write, so a write after midnight lands in a new dd-MM-yyyy
		/// folder.
		/// </summary>
		public string GetTraceTimeFolder()
		{
			DateTime now = DateTime.Now;

			string folderName = (_workFolder + "\\" + now.ToString("dd-MM-yyyy"));

			if (!Directory.Exists(folderName))
			{
				Directory.CreateDirectory(folderName);
			}

			return folderName;
		}

		/// <summary>
		/// Realiza gravação do log
		/// </summary>
		/// <param name="text"></param>
		public void Write(string text)
		{
			// The counter is shared by all Trace instances and rises even when tracing is off.
			// Cleanup runs inside the lock, so other writers wait for it.
			lock (TraceManager.LockTraceIncContToRemoveOldFiles)
			{
				// Incrementa o contador
				TraceManager.ContToRemoveOldFiles++;
				if (TraceManager.ContToRemoveOldFiles > _maxWait)
				{
					RemoveOldFiles();// Remove os arquivos antigos
					TraceManager.ContToRemoveOldFiles = 0;
				}
			}

			if (!_traceEnabled)
			{
			}
			else
			{
				lock (_lockString)
				{
					try
					{
						MethodBase currMethod = MethodBase.GetCurrentMethod();
						Type declaringType = currMethod.DeclaringType;

						// recupera o método e classe que chamou o método atual
						StackFrame frame;
						MethodBase caller;
						// Starts one frame above this method and steps outward past every frame
						// declared by Trace, so a line written through a Save method names the
						// outside caller.
						int frm = 1;
						do
						{
							frame = new StackFrame(frm);
							caller = frame.GetMethod();
							frm++;
						} while (caller.DeclaringType == currMethod.DeclaringType);

						string className = caller.DeclaringType.Name;
						string methodName = caller.Name.ToString();

						string classMethod = className + "::" + methodName + "() => ";
						// Constructors are reported as Class::Class() instead of Class::.ctor().
						if (methodName == ".ctor")
						{
							classMethod = className + "::" + className + "() => ";
						}

						DateTime now = DateTime.Now;
						StringBuilder fileName = new StringBuilder();
						string myTraceTimeFolder = GetTraceTimeFolder();
						fileName.Append(myTraceTimeFolder);
						fileName.Append(@"\");
						fileName.Append(_fileName);
						fileName.Append(".txt");

						// A row reads like: dd/MM/yyyy HH:mm:ss.fff, Class::Method() => text.
						StringBuilder fileRow = new StringBuilder(now.ToString("dd/MM/yyyy HH:mm:ss.fff"));
						fileRow.Append(", ");
						fileRow.Append(classMethod);
						fileRow.Append(text);

						StreamWriter fileOut = new StreamWriter(fileName.ToString(), true);
						fileOut.WriteLine(fileRow);
						fileOut.Close();

						fileName = null;
						fileRow = null;
						fileOut = null;
					}
					catch
					{
					}
				}
			}
		}

		/// <summary>
		/// Starts CompactOldFoldersExecute on a new thread named Th_CompactFoldersExecute only when
		/// TraceManager holds no thread yet; the stored reference marks it as started.
		/// </summary>
		private void CompactOldFolders()
		{
			try
			{
				if (TraceManager.ThreadCompactFoldersExecute == null)
				{
					TraceManager.ThreadCompactFoldersExecute = new System.Threading.Thread(new System.Threading.ThreadStart(CompactOldFoldersExecute));
					TraceManager.ThreadCompactFoldersExecute.Name = "Th_CompactFoldersExecute";
					TraceManager.ThreadCompactFoldersExecute.Start();
				}
			}
			catch
			{
			}
		}

		private void CompactOldFoldersExecute()
		{
			try
			{
				if (TraceManager.ThreadCompactFoldersExecute == null)
				{
					TraceManager.ThreadCompactFoldersExecute = null;
				}
			}
			catch
			{
				// Nao é necessario corrigir - Ele esta dentro da Thread de Compactar os logs
				try
				{
					TraceManager.ThreadCompactFoldersExecute = null;
				}
				catch
				{
				}
			}
		}

		/// <summary>
		/// Realiza gravação do log forçando o sistema ficar ativo independente do valor Trace no registro
		/// </summary>
		/// <param name="text"></param>
		public void WriteForcedActive(string text)
		{
			// Ignores the registry switch and creates the work folder itself, because the
			// constructors create it only when tracing is enabled. Otherwise it uses the same
			// counting, caller lookup and line format as Write.
			try
			{
				lock (TraceManager.LockTraceIncContToRemoveOldFiles)
				{
					try
					{
						TraceManager.ContToRemoveOldFiles++;
						if (TraceManager.ContToRemoveOldFiles > _maxWait)
						{
							RemoveOldFiles();
							TraceManager.ContToRemoveOldFiles = 0;
						}
					}
					catch
					{
					}
				}

				lock (_lockString)
				{
					try
					{
						// Verifica se a pasta esta criada
						if (!Directory.Exists(_workFolder))
						{
							Directory.CreateDirectory(_workFolder);
						}

						MethodBase currMethod = MethodBase.GetCurrentMethod();
						Type declaringType = currMethod.DeclaringType;

						// recupera o método e clasee que chamou o método atual
						StackFrame frame;
						MethodBase caller;
						int frm = 1;
						do
						{
							frame = new StackFrame(frm);
							caller = frame.GetMethod();
							frm++;
						} while (caller.DeclaringType == currMethod.DeclaringType);

						string className = caller.DeclaringType.Name;
						string methodName = caller.Name.ToString();

						string classMethod = className + "::" + methodName + "() => ";
						if (methodName == ".ctor")
						{
							classMethod = className + "::" + className + "() => ";
						}

						DateTime now = DateTime.Now;
						StringBuilder fileName = new StringBuilder();
						string myTraceTimeFolder = GetTraceTimeFolder();
						fileName.Append(myTraceTimeFolder);
						fileName.Append(@"\");
						fileName.Append(_fileName);
						fileName.Append(".txt");

						StringBuilder fileRow = new StringBuilder(now.ToString("dd/MM/yyyy HH:mm:ss.fff"));
						fileRow.Append(", ");
						fileRow.Append(classMethod);
						fileRow.Append(text);

						StreamWriter fileOut = new StreamWriter(fileName.ToString(), true);
						fileOut.WriteLine(fileRow);
						fileOut.Close();

						fileName = null;
						fileRow = null;
						fileOut = null;
					}
					catch
					{
					}
				}
			}
			catch
			{
			}
		}
	}
}
