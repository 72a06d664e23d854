using System;
using System.Runtime.InteropServices;
using System.Text;

namespace OrcaCustomActions.Win32
{
    /// <summary>
    /// Represents a 64-bit registry key
    /// </summary>
    public class Registry64Key : IDisposable
    {
        #region RootKeys
        /// <summary>
        /// Registry key root as defined by Windows
        /// </summary>
        public enum RootKeys : uint
        {
            /// <summary>
            /// HKEY_CLASSES_ROOT
            /// </summary>
            CLASSES_ROOT = 0x80000000,
            /// <summary>
            /// HKEY_CURRENT_USER
            /// </summary>
            CURRENT_USER = 0x80000001,
            /// <summary>
            /// HKEY_LOCAL_MACHINE
            /// </summary>
            LOCAL_MACHINE = 0x80000002,
            /// <summary>
            /// HKEY_USERS
            /// </summary>
            USERS = 0x80000003
        }
        #endregion

        #region Private vars
        UIntPtr _hkey = UIntPtr.Zero;
        /// <summary>
        /// Determines if this key is null or Zero
        /// </summary>
        public bool IsNull
        {
            get { return _hkey == UIntPtr.Zero; }
        }
        /// <summary>
        /// Internal pointer for this registry key
        /// </summary>
        UIntPtr Win32HKey { get { return _hkey; } }
        #endregion

        #region Constructors

        /// <summary>
        /// Default Constructor
        /// </summary>
        Registry64Key() { }

        /// <summary>
        /// Constructs a new Registry64Key object
        /// </summary>
        Registry64Key(UIntPtr hkey)
        {
            _hkey = hkey;
        }
        #endregion

        #region Static Accessors
        /// <summary>
        /// Represents the current key for the software configuration for Windows Explorer. 
        /// This key holds the file type registrations that determine the actions taken 
        /// when a user double-clicks or right-clicks on a file in Windows.
        /// </summary>
        public static Registry64Key ClassesRoot
        {
            // Each get opens a new handle to the root, because the subkey is null, and returns a
            // new object. Dispose every instance this returns.
            get { return OpenKey(RootKeys.CLASSES_ROOT, null, RegSAM.Read); }
        }
        /// <summary>
        /// Represents the root sotrage area for current user data. Configuration 
        /// information that a user or his applications have instituted, such as printer connections 
        /// and desktop wallpaper, resides in this key.
        /// </summary>
        public static Registry64Key CurrentUser
        {
            get { return OpenKey(RootKeys.CURRENT_USER, null, RegSAM.Read); }
        }
        /// <summary>
        /// Represents hardware information for the computer
        /// </summary>
        public static Registry64Key LocalMachine
        {
            get { return OpenKey(RootKeys.LOCAL_MACHINE, null, RegSAM.Read); }
        }
        /// <summary>
        /// Represents default user configuration information
        /// </summary>
        public static Registry64Key Users
        {
            get { return OpenKey(RootKeys.USERS, null, RegSAM.Read); }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Closes the registry key and releases held resources
        /// </summary>
        /// <returns>True if succeeded, false otherwise</returns>
        public bool CloseKey()
        {
            bool bRetVal = true;

            // An already closed key returns true without calling the API, so CloseKey and Dispose
            // can be called repeatedly.
            if (!IsNull)
            {
                // The handle is cleared only when the close succeeds. After a failed close IsNull
                // stays false, so a later Dispose or the finalizer tries again.
                bRetVal = Registry64_PInvokes.RegCloseKey(_hkey) == 0;
                if (bRetVal)
                {
                    _hkey = UIntPtr.Zero;
                }
            }
            return bRetVal;
        }

        /// <summary>
        /// Returns the Registry64Key at the given root key and sub key with the given RegSAM rights combined 
        /// to RegSAM.WOW64_64Key. For example, RegSAM.Write will call open with RegSAM.WOW64_64Key | RegSAM.Write.
        /// RegSAM.Read is a safe value to use.
        /// </summary>
        /// <param name="rootKey">Root key to open the subkey within</param>
        /// <param name="subKey">Path to the sub key</param>
        /// <param name="rights">RegSAM rights which are automatically OR'd with RegSAM.WOW64_64Key. In almost every case it would be safe to use RegSAM.Read</param>
        /// <returns>Returns the Registry64Key at the given path and using the given rules if it exists, otherwise returns null.</returns>
        public static Registry64Key OpenKey(RootKeys rootKey, string subKey, RegSAM rights)
        {
            UIntPtr outvar = UIntPtr.Zero;
            // WOW64_64Key is always added so that a 32-bit process reaches the 64-bit registry
            // view instead of the redirected one.
            long result = Registry64_PInvokes.RegOpenKeyEx(new UIntPtr((uint)rootKey),
                                              subKey,
                                              0,
                                              RegSAM.WOW64_64Key | rights,
                                              out outvar);
            if (result == 0)
            {
                // The caller owns the new handle and must dispose it. Any nonzero result is
                // reported only as null, and the error code is dropped.
                return new Registry64Key(outvar);
            }
            return null;
        }

        /// <summary>
        /// Creates the Registry64Key at the given root key and sub key with the given 
        /// RegSAM rights combined to RegSAM.WOW64_64Key. For example, RegSAM.Write 
        /// will call open with RegSAM.WOW64_64Key | RegSAM.Write.
        /// If the sub-key already exists it will be open'd with the given rights, so 
        /// you may have to Dispose() of the old Registry64Key before using the newly 
        /// returned Registry64Key
        /// </summary>
        /// <param name="rootKey">Root key to create the subkey within</param>
        /// <param name="subKey">Path to the sub key</param>
        /// <param name="rights">RegSAM rights which are automatically OR'd with RegSAM.WOW64_64Key. In almost every case it would be safe to use RegSAM.Read</param>
        /// <returns>Returns the Registry64Key at the given path and using the given rules if it exists, otherwise returns null.</returns>
        public static Registry64Key CreateKey(RootKeys rootKey, string subKey, RegSAM rights)
        {
            UIntPtr createdKey;
            RegResult result;
            // RegCreateKeyEx also opens a key that already exists. The result output says which
            // case happened, but it is not used.
            if (Registry64_PInvokes.RegCreateKeyEx(new UIntPtr((uint)rootKey),
                                                   subKey,
                                                   0,
                                                   null,
                                                   RegOption.NonVolatile,
                                                   RegSAM.WOW64_64Key | rights,
                                                   IntPtr.Zero,
                                                   out createdKey,
                                                   out result) == 0)
            {
                return new Registry64Key(createdKey);
            }

            return null;
        }

        /// <summary>
        /// This method is used after opening or creating a subkey to open another subkey under the existing one.
        /// This behaves the same as having called Registry64Key.OpenKey(Registry64Key.RootKeys.LOCAL_MACHINE, "foo\\bar", rights)
        /// instead of Registry64Key.OpenKey(Registry64Key.RootKeys.LOCAL_MACHINE, "foo", rights)
        /// exept that this function works off of the existing key.
        /// </summary>
        public Registry64Key OpenSubKey(string subKey, RegSAM rights)
        {
            UIntPtr outVar = UIntPtr.Zero;
            // The subkey path is resolved relative to this key's handle.
            if (Registry64_PInvokes.RegOpenKeyEx(_hkey, subKey, 0, RegSAM.WOW64_64Key | rights, out outVar) == 0)
            {
                return new Registry64Key(outVar);
            }
            return null;
        }

        /// <summary>
        /// Gets a string representation of the currently open Registry64Key
        /// </summary>
        /// <param name="value">Value to read</param>
        /// <returns>String representation of the current key, null if the value 
        /// does not exist or is unreadable</returns>
        public string GetStringValue(string value)
        {
            // pcbData counts bytes, while the StringBuilder capacity counts chars.
            UInt32 pcbData = 1024;// initial buffer size, enlarged below if the value is longer
            StringBuilder stringValue = new StringBuilder(1024);

            // Query the value
            UInt32 dwType = 0; // RegValueType
            // An empty subkey reads the value from this key itself. The 0x00000002 flag accepts
            // only REG_SZ data, so a value of any other type fails here and the method returns
            // null.
            int result = Registry64_PInvokes.RegGetValue(_hkey, string.Empty, value, 0x00000002 /* RRF_RT_REG_SZ */, out dwType, stringValue, ref pcbData);

            // When the first query fails with this code because the value is longer than the
            // buffer, pcbData holds the byte size the value needs. The buffer is rebuilt from that
            // size and the query is repeated once. For example, a 700-char value reports about
            // 1402 bytes, and the new buffer gets 1402 chars, which is more than enough.
            if (234 == result)
            {
                stringValue = new StringBuilder((int)pcbData);
                result = Registry64_PInvokes.RegGetValue(_hkey, string.Empty, value, 0x00000002 /* RRF_RT_REG_SZ */, out dwType, stringValue, ref pcbData);
            }

            if (result == 0)
            {
                return stringValue.ToString();
            }
            return null;
        }

        /// <summary>
        /// Sets a string value in the current Registry64Key
        /// </summary>
        /// <param name="name">Value name</param>
        /// <param name="value">String to set it as</param>
        public int SetValue(string name, string value)
        {
            // The size is passed in bytes, two per UTF-16 char, so "abc" gives 6. A null value
            // throws before any registry call.
            return Registry64_PInvokes.RegSetValueEx(_hkey, name, 0, Microsoft.Win32.RegistryValueKind.String, value, value.Length * 2);
        }

        /// <summary>
        /// Sets a DWORD value in the current Registry64Key
        /// </summary>
        /// <param name="name">Value name</param>
        /// <param name="value">DWORD to set it as</param>
        public int SetDWORDValue(string name, Int32 value)
        {
            // The DWORD is written into a 4-byte unmanaged buffer in native byte order, and its
            // pointer is passed as the data.
            IntPtr ptrValue = Marshal.AllocHGlobal(4);
            try
            {
                Marshal.WriteInt32(ptrValue, 0, value);

                return Registry64_PInvokes.RegSetValueEx(_hkey, name, 0, Microsoft.Win32.RegistryValueKind.DWord, ptrValue, 4);
            }
            finally
            {
                // Freed in finally so the buffer is released even if the call throws.
                Marshal.FreeHGlobal(ptrValue);
            }
        }
        #endregion

        #region IDisposable Members
        /// <summary>
        /// Finalizer for Registry64Key
        /// </summary>
        ~Registry64Key()
        {
            // A key that was never disposed is still closed when it is collected.
            Dispose(false);
        }

        /// <summary>
        /// Disposes this Registry64Key and closes the underlying registry key
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // The key is already closed, so the finalizer has nothing left to do.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Overridable disposal function which is always called by Dispose()
        /// and the Finalizer
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            CloseKey();
        }
        #endregion
    }
}
