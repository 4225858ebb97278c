/*
 * Pairs a FileOpEnum operation with a destination directory through plain get/set properties that
 * do no checking.
 */
using Beldevo.Brabetra.Util;

namespace Beldevo.Brabetra
{
	class PostAction
	{
        private FileOpEnum op;
        private string destDir;

        public FileOpEnum FileOp
        {
            get { return op; }
            set { op = value; }
        }

        public string DestDir
        {
            get { return destDir; }
            set { destDir = value; }
        }
	}
}
