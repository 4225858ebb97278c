// Stand-in for TIFFINFOLib, the native COM TIFF information reader (TiffPageInfoClass / ITiffPageInfo).
// It reads the real TIFF headers: the Beldevo tag is the private ASCII tag that the Beldevo RIP writes
// ("JobID\JobName\PreSep\PageIndex\TotalPlates\PlateName\"); an HQ folder is grouped into jobs by that
// tag, or else by the file names ("<job>_<separation>.tif").
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;

namespace TIFFINFOLib
{
    public interface ITiffPageInfo
    {
        string get_GetBeldevoTiffTag(string fileName);
        void SetTiffFilePath(string folder);
        int GetJobNum { get; }
        string get_GetJobName(int job);
        string get_GetPlatesName(int job);
        int get_GetPlateNum(int job);
        int get_GetPageNum(int job);
    }

    [ComVisible(true)]
    [Guid("5B0C3E61-7A2D-4C4B-9E4F-1D6A2B8C0F31")]
    public class TiffPageInfoClass : ITiffPageInfo
    {
        private const ushort TagDocumentName = 269;
        private const ushort TagPageName = 285;
        private const ushort TagPageNumber = 297;
        private const ushort FirstPrivateTag = 32768;

        private static readonly string[] ProcessColors = { "Cyan", "Magenta", "Yellow", "Black" };

        private class HQJob
        {
            public string Name;
            public int Page;
            public string[] Process = new string[4];
            public List<string> Spots = new List<string>();
        }

        private readonly List<HQJob> _jobs = new List<HQJob>();

        public string get_GetBeldevoTiffTag(string fileName)
        {
            return BeldevoTag(ReadTags(fileName));
        }

        private static string BeldevoTag(Dictionary<ushort, object> tags)
        {
            if (tags == null)
                return "";
            foreach (KeyValuePair<ushort, object> tag in tags)
            {
                string text = tag.Value as string;
                if (tag.Key >= FirstPrivateTag && text != null && text.Count(c => c == '\\') >= 6)
                    return text;
            }
            return "";
        }

        public void SetTiffFilePath(string folder)
        {
            _jobs.Clear();
            if (!Directory.Exists(folder))
                return;
            var files = Directory.GetFiles(folder)
                .Where(f => f.EndsWith(".tif", StringComparison.OrdinalIgnoreCase) || f.EndsWith(".tiff", StringComparison.OrdinalIgnoreCase))
                .OrderBy(f => f, StringComparer.OrdinalIgnoreCase);
            foreach (string file in files)
            {
                Dictionary<ushort, object> tags = ReadTags(file);
                if (tags == null)
                    continue;

                string jobName, separation;
                int page = 0;
                string beldevo = BeldevoTag(tags);
                if (beldevo.Length != 0)
                {
                    // JobID\JobName\PreSep\PageIndex\TotalPlates\PlateName\
                    string[] fields = beldevo.Split('\\');
                    jobName = fields[1];
                    int.TryParse(fields[3], out page);
                    separation = fields[5];
                }
                else
                {
                    string name = Path.GetFileNameWithoutExtension(file);
                    int cut = name.LastIndexOf('_');
                    jobName = cut > 0 ? name.Substring(0, cut) : name;
                    separation = cut > 0 ? name.Substring(cut + 1) : (tags.ContainsKey(TagPageName) ? (string)tags[TagPageName] : "Black");
                    if (tags.ContainsKey(TagDocumentName))
                        jobName = (string)tags[TagDocumentName];
                    if (tags.ContainsKey(TagPageNumber))
                        page = Convert.ToInt32(tags[TagPageNumber]);
                }

                HQJob job = _jobs.FirstOrDefault(j => j.Name == jobName && j.Page == page);
                if (job == null)
                {
                    job = new HQJob { Name = jobName, Page = page };
                    _jobs.Add(job);
                }
                int slot = ProcessSlot(separation);
                if (slot >= 0)
                    job.Process[slot] = Path.GetFileName(file);
                else
                    job.Spots.Add(Path.GetFileName(file) + "|" + separation);
            }
        }

        public int GetJobNum
        {
            get { return _jobs.Count; }
        }

        public string get_GetJobName(int job)
        {
            return _jobs[job].Name;
        }

        public string get_GetPlatesName(int job)
        {
            HQJob j = _jobs[job];
            return string.Join(";", j.Process.Select(p => p ?? "").Concat(j.Spots));
        }

        public int get_GetPlateNum(int job)
        {
            return 4 + _jobs[job].Spots.Count;
        }

        public int get_GetPageNum(int job)
        {
            return _jobs[job].Page;
        }

        private static int ProcessSlot(string separation)
        {
            for (int i = 0; i < ProcessColors.Length; i++)
            {
                if (string.Compare(separation, ProcessColors[i], true) == 0
                    || string.Compare(separation, ProcessColors[i].Substring(0, 1), true) == 0)
                    return i;
            }
            return string.Compare(separation, "K", true) == 0 ? 3 : -1;
        }

        // the tags of the first IFD: ASCII tags as strings, SHORT/LONG tags as their first value
        private static Dictionary<ushort, object> ReadTags(string fileName)
        {
            try
            {
                byte[] data = File.ReadAllBytes(fileName);
                if (data.Length < 8)
                    return null;
                bool little;
                if (data[0] == 'I' && data[1] == 'I') little = true;
                else if (data[0] == 'M' && data[1] == 'M') little = false;
                else return null;
                if (U16(data, 2, little) != 42)
                    return null;

                var tags = new Dictionary<ushort, object>();
                long ifd = U32(data, 4, little);
                int count = U16(data, (int)ifd, little);
                for (int i = 0; i < count; i++)
                {
                    int entry = (int)ifd + 2 + i * 12;
                    ushort tag = U16(data, entry, little);
                    ushort type = U16(data, entry + 2, little);
                    uint n = U32(data, entry + 4, little);
                    if (type == 2)
                    {
                        int at = n <= 4 ? entry + 8 : (int)U32(data, entry + 8, little);
                        tags[tag] = Encoding.Default.GetString(data, at, (int)n).TrimEnd('\0');
                    }
                    else if (type == 3)
                    {
                        tags[tag] = (int)U16(data, entry + 8, little);
                    }
                    else if (type == 4)
                    {
                        tags[tag] = (int)U32(data, entry + 8, little);
                    }
                }
                return tags;
            }
            catch (Exception)
            {
                return null;
            }
        }

        private static ushort U16(byte[] data, int at, bool little)
        {
            return little ? (ushort)(data[at] | data[at + 1] << 8) : (ushort)(data[at] << 8 | data[at + 1]);
        }

        private static uint U32(byte[] data, int at, bool little)
        {
            return little
                ? (uint)(data[at] | data[at + 1] << 8 | data[at + 2] << 16 | data[at + 3] << 24)
                : (uint)(data[at] << 24 | data[at + 1] << 16 | data[at + 2] << 8 | data[at + 3]);
        }
    }
}
