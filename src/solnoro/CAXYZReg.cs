/*
 * Reads and writes values under HKEY_CURRENT_USER\Software\<AppName>, creating the key when it is
 * absent. Writes swallow every exception. Reads return the value as a string or null on any
 * failure, and they write the given default when the key or value is missing.
 */
using System;
using Microsoft.Win32;


namespace solnoro 
{
    public class CAXYZReg
    {
        public CAXYZReg()
        {
        }

        public void WriteRegistry(string AppName, string ValueName, object Value)
        {
            //create SubKey
            string SubKey;
            Microsoft.Win32.RegistryKey ParentKey = Microsoft.Win32.Registry.CurrentUser;
            SubKey = @"Software\" + AppName;

            WriteRegistry(ParentKey, SubKey, ValueName, Value);
        }

        public void WriteRegistry(Microsoft.Win32.RegistryKey ParentKey, string SubKey, string ValueName, object Value)
        {

            try
            {
                // The key is opened writable so that SetValue can store into it.
                Microsoft.Win32.RegistryKey Key = ParentKey.OpenSubKey(SubKey, true);
                if (null == Key)
                {
                    // CreateSubKey returns the new key already open for writing.
                    Key = ParentKey.CreateSubKey(SubKey);
                }

                Key.SetValue(ValueName, Value);
            }
            catch (Exception)
            {
                // No action required
            }
        }

        public string ReadRegistry(string AppName, string ValueName, object Value)
        {
            //create SubKey
            string SubKey;
            Microsoft.Win32.RegistryKey ParentKey = Microsoft.Win32.Registry.CurrentUser;
            SubKey = @"Software\" + AppName;

            return ReadRegistry(ParentKey, SubKey, ValueName, Value);
        }

        public string ReadRegistry(Microsoft.Win32.RegistryKey ParentKey, string SubKey, string ValueName, object Value)
        {
            RegistryKey Key;
            try
            {
                Key = ParentKey.OpenSubKey(SubKey, true);
                if (null == Key)
                {
                    if (null != Value)
                    {
                        WriteRegistry(ParentKey, SubKey, ValueName, Value);
                        ParentKey.Close();
                        Key = ParentKey.OpenSubKey(SubKey, true);
                    }
                    else
                    {
                        // Thrown only to be caught below, so a missing key with no default makes
                        // the method return null.
                        throw new Exception("The registry key does not exist");
                    }
                }
                try
                {
                    // A missing value name makes GetValue return null, so ToString throws and the
                    // default is written. If the default is null as well, the write fails
                    // silently, the next line throws, and null is returned.
                    string Tmp = Key.GetValue(ValueName).ToString();
                }
                catch (Exception)
                {
                    WriteRegistry(ParentKey, SubKey, ValueName, Value);
                }
                string strValue = Key.GetValue(ValueName).ToString();
                Key.Close();
                return strValue;
            }
            catch (Exception)
            {
                // No action required
            }
            return null;
        }
    }
}
