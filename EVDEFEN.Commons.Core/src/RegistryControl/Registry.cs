using System;
using Microsoft.Win32;

namespace EVDEFEN.Commons.Core.RegistryControl
{
    /// <summary>
    /// Reads and writes the values of one key under HKEY_LOCAL_MACHINE. A missing key or value
    /// gives back the default the caller passes; stored strings are parsed for the int and bool
    /// readers, so "0", "5" and "False" read as numbers and booleans.
    /// </summary>
    public class Registry
    {
        private readonly string _subKey;

        /// <summary>
        /// One opening of a key at a time in the process: Mono's file-backed registry reloads a
        /// key's file when its last handle closes and is not safe for threads that open and close
        /// the same key at once (values read as missing, "marked for deletion" errors).
        /// </summary>
        private static readonly object Sync = new object();

        public Registry(string subKeyOfHKLM)
        {
            _subKey = subKeyOfHKLM ?? string.Empty;
        }

        private RegistryKey OpenKey(bool writable)
        {
            if (_subKey.Trim('\\') == string.Empty)
                return Microsoft.Win32.Registry.LocalMachine;
            return writable
                ? Microsoft.Win32.Registry.LocalMachine.CreateSubKey(_subKey)
                : Microsoft.Win32.Registry.LocalMachine.OpenSubKey(_subKey, false);
        }

        private object ReadValue(string name)
        {
            try
            {
                lock (Sync)
                    using (RegistryKey key = OpenKey(false))
                    {
                        return key == null ? null : key.GetValue(name);
                    }
            }
            catch
            {
                return null;
            }
        }

        public string ReadRegistryString(string name, string defaultValue)
        {
            object value = ReadValue(name);
            return value == null ? defaultValue : value.ToString();
        }

        public int ReadRegistryInt(string name, int defaultValue)
        {
            object value = ReadValue(name);
            int result;
            if (value is int)
                return (int)value;
            return value != null && int.TryParse(value.ToString().Trim(), out result) ? result : defaultValue;
        }

        public bool ReadRegistryBool(string name, bool defaultValue)
        {
            object value = ReadValue(name);
            if (value == null)
                return defaultValue;
            bool result;
            if (bool.TryParse(value.ToString().Trim(), out result))
                return result;
            int number;
            return int.TryParse(value.ToString().Trim(), out number) ? number != 0 : defaultValue;
        }

        public void WriteRegValue(string name, object value)
        {
            lock (Sync)
            using (RegistryKey key = OpenKey(true))
            {
                if (value is int)
                    key.SetValue(name, value, RegistryValueKind.DWord);
                else
                    key.SetValue(name, value == null ? string.Empty : value.ToString(), RegistryValueKind.String);
            }
        }

        public void DeleteRegValue(string name)
        {
            lock (Sync)
            using (RegistryKey key = OpenKey(true))
            {
                key.DeleteValue(name, false);
            }
        }
    }
}
