/*
 * Reads named values from one fixed registry key under HKEY_LOCAL_MACHINE through a single shared
 * instance, and returns the caller's default when a value is absent. No handle is kept between
 * calls.
 */
using System;
using Microsoft.Win32;

namespace Beldevo.Brabetra
{
    public class ConfigSet : MarshalByRefObject, IConfigSet
    {
        // opened at each use: under Mono, closing any other key on the same path drops a key held open
        protected RegistryKey _key { get { return Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Beldevo\Elecroc"); } set { } }

        private ConfigSet()
        {
            _key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Beldevo\Elecroc");
        }

        public void Close()
        {
            _key.Close();
            _key = null;
        }

        public bool HasName(string name)
        {
            return (_key.GetValue(name) != null);
        }

        public int GetInt32(string name, int defval)
        {
            // The cast throws InvalidCastException when the stored value is not an int, for
            // example a string value.
            return (int)_key.GetValue(name, defval);
        }

        public string GetString(string name, string defval)
        {
            return (string)_key.GetValue(name, defval);
        }

        protected static ConfigSet _inst = new ConfigSet();

        public static ConfigSet Instance { get { return _inst; } }
    }
}
