namespace Beldevo.Brabetra.Util
{
    /// <summary>
    /// 按文件头识别文件类型(判断同 008 的 HFScanner)
    /// </summary>
    public static class FileTypeUtils
    {
        public static bool isPDF(string file)
        {
            return HFScanner.isPDF(file);
        }

        public static bool isPS(string file)
        {
            return HFScanner.isPS(file);
        }

        public static bool isEPS(string file)
        {
            return HFScanner.isEPS(file);
        }

        public static bool isEPS2(string file)
        {
            return HFScanner.isEPS2(file);
        }

        public static bool isTIFF(string file)
        {
            return HFScanner.isTIFF(file);
        }
    }
}
