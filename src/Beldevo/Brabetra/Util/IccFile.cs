using System;

namespace Beldevo.Brabetra.Util
{
    /// <summary>
    ///     An ICC profile named in an ink-saving plan's INI (its source path).
    /// </summary>
    [Serializable]
    public class IccFile
    {
        public IccFile(string srcPath)
        {
            SrcPath = srcPath;
        }

        public string SrcPath { get; private set; }

        public static IccFile decode(string value)
        {
            return string.IsNullOrEmpty(value) ? null : new IccFile(value);
        }

        public override bool Equals(object obj)
        {
            IccFile other = obj as IccFile;
            return other != null && string.Equals(SrcPath, other.SrcPath, StringComparison.OrdinalIgnoreCase);
        }

        public override int GetHashCode()
        {
            return SrcPath.ToLowerInvariant().GetHashCode();
        }
    }
}
