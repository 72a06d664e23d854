using System;
using System.Runtime.InteropServices;
using System.Text;

namespace OrcaCustomActions.Win32
{
    /// <summary>
    /// advapi32 registry functions called by Registry64Key
    /// </summary>
    internal static class Registry64_PInvokes
    {
        /// <summary>
        /// Opens a registry key; returns 0 (ERROR_SUCCESS) or a Windows error code
        /// </summary>
        [DllImport("advapi32.dll", CharSet = CharSet.Unicode, EntryPoint = "RegOpenKeyExW")]
        internal static extern int RegOpenKeyEx(UIntPtr hKey, string subKey, int ulOptions, RegSAM samDesired, out UIntPtr hkResult);

        /// <summary>
        /// Creates a registry key, or opens it if it exists
        /// </summary>
        [DllImport("advapi32.dll", CharSet = CharSet.Unicode, EntryPoint = "RegCreateKeyExW")]
        internal static extern int RegCreateKeyEx(UIntPtr hKey, string lpSubKey, int Reserved, string lpClass, RegOption dwOptions, RegSAM samDesired, IntPtr lpSecurityAttributes, out UIntPtr phkResult, out RegResult lpdwDisposition);

        /// <summary>
        /// Closes a registry key handle
        /// </summary>
        [DllImport("advapi32.dll")]
        internal static extern int RegCloseKey(UIntPtr hKey);

        /// <summary>
        /// Reads a registry value; pcbData is the buffer size in bytes on the way in and the data size on the way out
        /// </summary>
        [DllImport("advapi32.dll", CharSet = CharSet.Unicode, EntryPoint = "RegGetValueW")]
        internal static extern int RegGetValue(UIntPtr hkey, string lpSubKey, string lpValue, uint dwFlags, out uint pdwType, StringBuilder pvData, ref uint pcbData);

        /// <summary>
        /// Sets a string registry value; cbData is the size in bytes
        /// </summary>
        [DllImport("advapi32.dll", CharSet = CharSet.Unicode, EntryPoint = "RegSetValueExW")]
        internal static extern int RegSetValueEx(UIntPtr hKey, string lpValueName, int Reserved, Microsoft.Win32.RegistryValueKind dwType, string lpData, int cbData);

        /// <summary>
        /// Sets a registry value from unmanaged data; cbData is the size in bytes
        /// </summary>
        [DllImport("advapi32.dll", CharSet = CharSet.Unicode, EntryPoint = "RegSetValueExW")]
        internal static extern int RegSetValueEx(UIntPtr hKey, string lpValueName, int Reserved, Microsoft.Win32.RegistryValueKind dwType, IntPtr lpData, int cbData);
    }
}
