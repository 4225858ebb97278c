/*
 * Wraps a page resource that groups dot files: its DotFile children form the Pane, and its single
 * optional parent is the resource it was made from. SetOrigin records that parent and rewrites
 * DisplayInfo, which Label prefers over a name built from the type and the file name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Beldevo.Brabetra.DB;

namespace Beldevo.Brabetra.Stock
{
    public class DotFilePage : ConcreteRes<DotFilePageInfo>, IResource
    {
        public DotFilePage()
        { }
        public DotFilePage(Resource res)
            : base(res)
        { }

        public string PageName { get { return Name; } }
        public string Label
        {
            get
            {
                if (DisplayInfo != null) return DisplayInfo;
                return LineJoin(ResType.ToString(), Path.GetFileName(PageName));
            }
        }

        public IResource Origin
        {
            get
            {
                // SingleOrDefault gives null when there is no parent and throws when there is more
                // than one.
                var depend = DBRow.Depend_Parents.SingleOrDefault();
                if (depend == null) return null;
                return depend.Resource_Parent.WrapRes();
            }
        }

        public void SetOrigin<T>(T org) where T : IResource
        {
            DBRow.UpdateDepend(DBRow.Depend_Parents.SingleOrDefault(), org);
            // With a null origin, DisplayInfo is left as it was.
            if (org == null) return;
            var dbRes = org.DBRow;
            DisplayInfo = LineJoin(dbRes.Type.ToString(), dbRes.DisplayInfo);
        }

        public IEnumerable<DotFile> Pane
        {
            get
            {
                return DBRow.Depend_Children.Select(d => d.Resource_Child)
                    .Where(res => res.Type == (byte)ResTypes.DotFile)
                    .Select(res => new DotFile(res));
            }
        }

        public override void SetInfo(DotFilePageInfo info)
        {
            base.SetInfo(info);
            // Unlike DotFile, the version here is the time the info was set, and LastUpdate
            // returns it.
            Version = DateTime.Now;
        }

        public DateTime LastUpdate { get { return Version; } }
    }

}
