/*
 * Wraps a source file resource whose Name is the file path. It carries no detail object: CopyInfo
 * returns null and SetInfo ignores its input.
 */
using Beldevo.Brabetra.DB;
using Beldevo.Brabetra;
using System;
using System.IO;
namespace Beldevo.Brabetra.Stock {
    public class SrcFile : ConcreteRes<ResDetail>, IResource {

        public SrcFile(Resource res) : base(res) { }

        public SrcFile() {
            // A new record takes the current time as Version.
            Version = DateTime.Now;
        }

        public string PathName {
            get { return Name; }
            // Setting a path also sets Version to that file's last write time.
            set { Name = value; Version = LastUpdate; }
        }

        public string FileName {
            get { return Path.GetFileName(PathName); }
        }

        public string Label {
            get { return this.DisplayInfo ?? FileName; }
            set { this.DisplayInfo = value; }
        }

        public DateTime LastUpdate {
            get { return FileLastWrite(PathName); }
        }

        public override ResDetail CopyInfo() {
            return null;
        }

        public override void SetInfo(ResDetail info) {
        }
    }
}
