/*
 * Wraps a composer template resource whose name is a file path. It finds the template's single
 * Surface dependency and deletes the front and back layout XML files that sit beside the template.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace Beldevo.Brabetra.Stock
{
    /// <summary>
    /// 发布
    /// </summary>
    public class ComposerTpl : Stock.ConcreteRes<ResDetail>, Stock.IResource
    {
        public ComposerTpl() { }
        public ComposerTpl(DB.Resource res)
            : base(res)
        { }

        public string FileName
        {
            get { return Name; }
            set { Name = value; }
        }

        protected DB.Resource ResSurface()
        {
            // Single throws unless exactly one dependency has type Surface.
            return ResDependOn(DBRow).Where(o => o.Type == ResType.Surface).Single();
        }

        public void DelLayoutXmlFile()
        {
            List<string> allPage = new List<string>();
            // Strips the last extension, so a name such as t.xml gives t_FRONT_layout.xml and
            // t_BACK_layout.xml. A name with no dot makes Substring throw, while a layout file
            // that does not exist is not an error for File.Delete.
            string folderName = Name.Substring(0, Name.LastIndexOf('.'));
            File.Delete(folderName + "_FRONT_layout.xml");
            File.Delete(folderName + "_BACK_layout.xml");
        }

        public override ResDetail CopyInfo()
        {
            return null;
        }

        public override void SetInfo(ResDetail info)
        {
        }
    }


}
