using Microsoft.Win32;

namespace Overclocking.Plugin.Utilities
{
    public class RegistryUtil
    {
        /// <summary>
        /// Reads valueName under HKEY_LOCAL_MACHINE\keyPath, or returns defaultValue where either
        /// is absent.
        /// </summary>
        public object? GetRegistryValue(string keyPath, string valueName, object? defaultValue)
        {
            using var key = Registry.LocalMachine.OpenSubKey(keyPath);
            return key is null ? defaultValue : key.GetValue(valueName, defaultValue);
        }
    }
}
