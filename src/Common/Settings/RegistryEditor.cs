/*
 * Reads and writes string values under the adapter's key in HKEY_LOCAL_MACHINE. Single values live
 * directly under the key, and a named subkey can be read whole as a name-to-text dictionary.
 * Writing to this hive needs administrator rights.
 */
using System;
using System.Collections.Generic;
using Microsoft.Win32;

namespace Mivolin.Common.Settings
{
    public interface IRegistryEditor
    {
        string GetRegistryValue(string name);
        IDictionary<string, string> GetRegistryValues(string subKey);
        void SetRegistryValue(string name, string value);
    }

    /// <summary>
    /// Reads and writes the values under the adapter's key in HKEY_LOCAL_MACHINE.
    /// </summary>
    public class RegistryEditor : IRegistryEditor
    {
        private const string ADAPTER_KEY = @"SOFTWARE\Mivolin\Terminal Adapter";
        private const string ADAPTER_KEY_NAME = @"HKEY_LOCAL_MACHINE\" + ADAPTER_KEY;

        /// <summary>
        /// Returns an empty string where the value is not set.
        /// </summary>
        public string GetRegistryValue(string name)
        {
            // Registry.GetValue returns the string.Empty default for a missing value and null for
            // a missing key. Convert.ToString turns both into an empty string and renders
            // non-string data, such as a DWORD, as text.
            return Convert.ToString(Registry.GetValue(ADAPTER_KEY_NAME, name, string.Empty));
        }

        public IDictionary<string, string> GetRegistryValues(string subKey)
        {
            var values = new Dictionary<string, string>();
            // OpenSubKey opens the subkey read-only and returns null when the subkey does not
            // exist.
            using (var key = Registry.LocalMachine.OpenSubKey(ADAPTER_KEY + @"\" + subKey))
            {
                // A missing subkey gives an empty dictionary rather than an exception.
                if (key != null)
                    foreach (var name in key.GetValueNames())
                        values[name] = Convert.ToString(key.GetValue(name));
            }
            return values;
        }

        public void SetRegistryValue(string name, string value)
        {
            // Registry.SetValue creates the key when it is absent and stores the value as a
            // string.
            Registry.SetValue(ADAPTER_KEY_NAME, name, value);
        }
    }
}
