/*
 * Typed accessors that store a device ID and a source path in a ContextDict under private enum
 * keys. Callers can share these values through ctx without clashing with its type-keyed entries.
 */
using Beldevo.Color.IJP;


namespace Beldevo.Workflow.Process.IJP
{
    public static class IJPExtension
    {
        internal enum PropKey
        {
            DevID,
            SrcPath,
        }


        public static uint DeviceID(this ContextDict ctx)
        {
            // The unboxing cast needs the stored value to be exactly a uint, which SetDeviceID
            // ensures.
            return (uint)ctx[PropKey.DevID];
        }

        public static void SetDeviceID(this ContextDict ctx, uint devID)
        {
            ctx[PropKey.DevID] = devID;
        }

        public static string GetSrcPath(this ContextDict ctx)
        {
            return (string)ctx[PropKey.SrcPath];
        }

        public static void SetSrcPath(this ContextDict ctx, string srcPath)
        {
            ctx[PropKey.SrcPath] = srcPath;
        }
    }
}
