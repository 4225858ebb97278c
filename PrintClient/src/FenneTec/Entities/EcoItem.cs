/*
 * One list entry: a path, a printed flag and the download time as text.
 */
namespace FenneTec.Entities
{
    public class EcoItem
    {
        public string Path;
        public bool IsPrinted;
        public string DownloadDateTime;
    }
}
