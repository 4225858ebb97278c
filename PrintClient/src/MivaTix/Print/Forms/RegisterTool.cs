using Microsoft.Win32;

namespace MivaTix.Print.Forms
{
    /// <summary>
    /// Reads values from the registry
    /// </summary>
    public class RegisterTool
    {
        public enum RegisterKeyType
        {
            HKEY_CLASSES_ROOT,
            HKEY_CURRENT_USER,
            HKEY_LOCAL_MACHINE,
            HKEY_USERS
        }

        /// <summary>
        /// The value aName under aKey of the hive, as text; null where the key or value is missing
        /// </summary>
        public static string GetRegistryValue(RegisterKeyType aKeyType, string aKey, string aName)
        {
            RegistryKey root;
            switch (aKeyType)
            {
                case RegisterKeyType.HKEY_CLASSES_ROOT:
                    root = Registry.ClassesRoot;
                    break;
                case RegisterKeyType.HKEY_CURRENT_USER:
                    root = Registry.CurrentUser;
                    break;
                case RegisterKeyType.HKEY_USERS:
                    root = Registry.Users;
                    break;
                default:
                    root = Registry.LocalMachine;
                    break;
            }
            using (RegistryKey key = root.OpenSubKey(aKey))
            {
                object value = key == null ? null : key.GetValue(aName);
                return value == null ? null : value.ToString();
            }
        }
    }
}
