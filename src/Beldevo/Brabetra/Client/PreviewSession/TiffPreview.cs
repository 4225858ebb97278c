/*
 * Serves a WCF preview service that renders thumbnail JPEGs and dot-matrix TIFFs from stored TIFF
 * pages, using per-client sessions. Each handler takes a request message and either opens a
 * session or looks one up by its ID, then loads the page through a fresh DBContext. It compares
 * the page's Stamp() with the stamp recorded when the session was opened to decide whether cached
 * output is still current. TiffPreview attaches to each WCF InstanceContext and owns that
 * context's session map. Sessions keep the chosen inks, spot CMYK overrides and a working
 * directory, and closing the context deletes every session's directory.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Text;
using System.Threading;
using System.IO;

using Beldevo.Brabetra.Stock;

using Beldevo.Collections;

namespace Beldevo.Brabetra.Client.PreviewSession {
    #region handler
    /// <summary>
    /// 打开会话
    /// </summary>
    [RequestType(typeof(NewSession))]
    class NewSessionHandler: RequestHandler<NewSession, RetInt> {
        /// <summary>
        /// The page is looked up by its full path (TiffPath joined with TiffName), and its database
        /// ID becomes the session's resource. The reply carries the new session ID, which every
        /// later request must send back.
        /// </summary>
        public override RetInt Process(NewSession msg) {
            using(DBContext db = DBContext.Default()) {
            DotFilePage refPage =
                db.LoadByName<DotFilePage>(Path.Combine(msg.TiffPath, msg.TiffName)); 
            TiffPreview preview = TiffPreview.Current();  
            TiffPreviewSession session = preview.CreateSession(refPage.ID);
            return new RetInt() { Value = session.SessionID };
            } 
        }
    }

    /// <summary>
    /// 检查会话
    /// </summary>
    [RequestType(typeof(IsSessionChanged))]
    class CheckSessionHandler: RequestHandler<IsSessionChanged, RetInt> {
        /// <summary>
        /// Replies 1 when the page has changed since the session was opened and 0 otherwise,
        /// because Convert.ToInt32 maps true/false to 1/0. The session's ResStamp is not updated
        /// here, so a changed page keeps reporting 1.
        /// </summary>
        public override RetInt Process(IsSessionChanged msg) {
            TiffPreviewSession session = TiffPreview.GetSession(msg.SessionID);           
            using( DBContext db = DBContext.Default() ) {
            DotFilePage page = session.DotPage(db);
            return new RetInt() { Value = Convert.ToInt32( 
                    page.Stamp() != session.ResStamp ) }; //本质用查找比较快
            }
        }
    }
    /// <summary>
    /// 更改油墨选择
    /// </summary>
    [RequestType(typeof(SelectColors))]
    class SelectColorsHandler: RequestHandlerNR<SelectColors> {
        /// <summary>
        /// The selected inks feed both GetThumbFilePath and CreateThumb, so changing them changes
        /// which cached thumbnail file a later request resolves to.
        /// </summary>
        public override void Process(SelectColors msg) {
            TiffPreview preview = TiffPreview.Current();
            TiffPreviewSession session = preview.Map.Make(msg.SessionID);
            session.Colors = msg.Colors;
        }
    }

    /// <summary>
    /// Changing a spot colour's CMYK value makes cached thumbnails stale even though the page stamp
    /// is unchanged. The cache check in CreateThumbImageHandler compares only the stamp, so
    /// matching files are deleted here.
    /// </summary>
    [RequestType(typeof(SetSpotCMYK))]
    class SetSpotCMYKHandler: RequestHandlerNR<SetSpotCMYK> {

        //更改专色值较快的删掉缩略图缓冲
        public override void Process(SetSpotCMYK msg) {
            TiffPreview preview = TiffPreview.Current();
            TiffPreviewSession session = preview.Map.Make(msg.SessionID);

            // Only the named spots are overwritten; defaults loaded by LoadDefSpots for other
            // spots stay in place.
            foreach(KeyValuePair<string, float[]> item in msg.Colors) {
                session.SpotVal[item.Key] = item.Value;
            }
            // Names are sanitised the same way GetThumbFilePath writes them, so they can be found
            // inside cached file names.
            var parseNames = msg.Colors.Keys.Select(s =>
                                s.getParseString()
                            ).ToList();
            //删除thumb
            var files = Directory.GetFiles(session.DestPath, "Thumb_*.jpeg");
            // A file is deleted when its path contains any changed spot's sanitised name. For
            // example, changing "Spot/1" removes Thumb_Cyan_Spot_1_72.jpeg. The fallback
            // Thumb.jpeg does not match the Thumb_ pattern, but it is never reused as a cache hit.
            foreach(var file in files) {
                if(parseNames.Any(s => file.Contains(s)))
                    File.Delete(file);
            }
        }
    }

    /// <summary>
    /// 获取点阵属性
    /// </summary>
    [RequestType(typeof(GetDotProp))]
    class GetDotPropHandler: RequestHandler<GetDotProp, RetDotProp> {
        /// <summary>
        /// PixelX and PixelY are the full page size. Colors maps each plane's colour to its spot
        /// CMYK value, and ToDictionary throws if two planes share a colour.
        /// </summary>
        public override RetDotProp Process(GetDotProp msg) {
            var session = TiffPreview.GetSession(msg.SessionID);
            using(DBContext db = DBContext.Default()) {
            DotFilePage page = session.DotPage(db);
            var info = page.CopyInfo();
            return new RetDotProp() 
            {
                PixelX = info.Width,
                PixelY = info.Height,
                Colors = page.Pane.ToDictionary(
                         o => o.Color, 
                         o => o.CopyInfo().SpotVal)
            };
            }
        }
    }

    /// <summary>
    /// 获取缩略图属性
    /// </summary>
    [RequestType(typeof(GetThumbProp))]
    class GetThumbPropHandler: RequestHandler<GetThumbProp, RetDotProp> {
        /// <summary>
        /// Only the size is computed here; TiffPreviewMethod.GetThumbSize derives it from the
        /// page's horizontal resolution and pixel size, the requested resolution and the strip
        /// height. No file is written.
        /// </summary>
        public override RetDotProp Process(GetThumbProp msg) {
            TiffPreviewSession session = TiffPreview.GetSession(msg.SessionID);
            using(DBContext db = DBContext.Default()) {
            DotFilePage page = session.DotPage(db);
            DotFilePageInfo info = page.CopyInfo();
            int width, height;
            TiffPreviewMethod.GetThumbSize(info.ResX, msg.ResXY, msg.StripHeight,
                    info.Width, info.Height, out width, out height);
            return new RetDotProp() {
                PixelX = width,
                PixelY = height,
            };
            }
        }
    }

    /// <summary>
    /// 生成缩略图
    /// </summary>
    [RequestType(typeof(CreateThumbImage))]
    class CreateThumbImageHandler: RequestHandler<CreateThumbImage, RetString>
    {
        /// <summary>
        /// Returns the thumbnail path, reusing the file when it is still valid and rendering it
        /// otherwise. The elapsed milliseconds are traced in the finally block.
        /// </summary>
        public override RetString Process(CreateThumbImage msg)
        {
            int t = Environment.TickCount;
            try
            {
                TiffPreviewSession session = TiffPreview.GetSession(msg.SessionID);           
                // The request's Rect array is read as X, Y, Width, Height. A zero Width or Height
                // later means the full page extent.
                System.Drawing.Rectangle rect = new System.Drawing.Rectangle()
                {
                    X = msg.Rect[0],
                    Y = msg.Rect[1],
                    Width = msg.Rect[2],
                    Height = msg.Rect[3],
                };
                String filePath = session.GetThumbFilePath(rect, msg.ResXY);
            
                using(DBContext db = DBContext.Default()) {
                DotFilePage page = session.DotPage(db);
                // Reuse needs three conditions: the path is not the shared over-long fallback
                // Thumb.jpeg, the file exists, and the page is unchanged since the session opened.
                // The fallback name is shared by all ink and region combinations, so it must
                // always be regenerated.
                if(!filePath.EndsWith("\\Thumb.jpeg") && File.Exists(filePath)
                    && page.Stamp() == session.ResStamp) { //本质用比较时间快些
                    return new RetString() { Value = filePath };
                }
                // The timer is restarted so the trace measures only the rendering work on a cache
                // miss.
                t = Environment.TickCount;
                session.CreateThumb(page, filePath, rect, msg.ResXY);
                }
                return new RetString() { Value = filePath };
            }
            finally 
            {
                t = Environment.TickCount - t;
                System.Diagnostics.Trace.WriteLine("Thumb new: " + t);
            }
        }
    }

    /// <summary>
    /// 生成DotImage
    /// </summary>
    [RequestType(typeof(CreateDotImage))]
    class CreateDotImageHandler: RequestHandler<CreateDotImage, RetString> {
        /// <summary>
        /// Always renders anew; there is no cache check. Returns the output path, or null when
        /// TiffPreviewMethod.CreateDotImage reports failure.
        /// </summary>
        public override RetString Process(CreateDotImage msg) {
            int t = Environment.TickCount;
            try{
                System.Drawing.Rectangle rect = new System.Drawing.Rectangle()
                {
                    X = msg.Rect[0],
                    Y = msg.Rect[1],
                    Width = msg.Rect[2],
                    Height = msg.Rect[3],
                };
                TiffPreviewSession session = TiffPreview.GetSession(msg.SessionID);
                using(DBContext db = DBContext.Default()) {
                    DotFilePage page = session.DotPage(db);
                    t = Environment.TickCount;
                    return new RetString() {
                        Value = session.CreateDot(page, rect)
                    };
                }
            }
            finally {
                t = Environment.TickCount - t;
                System.Diagnostics.Trace.WriteLine("Dot new: " + t);
            }
        }
    }

    /// <summary>
    /// 合成缩略图
    /// </summary>
    [RequestType( typeof( ComposeThumbImg ) )]
    class ComposeThumbImgHandler : RequestHandler<ComposeThumbImg, RetInt>
    {
        /// <summary>
        /// Works without a session: it writes a full-page thumbnail for a named page into a
        /// caller-chosen folder. It always replies 0, whether the thumbnail was skipped or
        /// rendered.
        /// </summary>
        public override RetInt Process(ComposeThumbImg msg)
        {
            int t = Environment.TickCount;
            //转换文件名，去掉不能保存为文件名的字符
            String LookupPath = TiffPreviewExtension.LookupTablePath;
            // The thumbnail name is sanitised with getParseString so spot names with characters
            // such as '/' or ':' can form a file name.
            String thumbFilePath = Path.Combine(
                            msg.DestPath, 
                            TiffPreviewExtension.getParseString(msg.ThumbName));
            try
            {
                // The destination must lie under the server root; otherwise the request fails
                // before any directory is created.
                if (!msg.DestPath.LiesIn(SolvoVio.Instance.ServerRoot))
                    throw new ArgumentException("The thumbnail's folder must be on the server's share");
                Directory.CreateDirectory(msg.DestPath);
                using(DBContext db = DBContext.Default()) {
                DotFilePage page = db.LoadByName<DotFilePage>(msg.TiffPathName);
                // For a missing file, File.GetLastWriteTime returns a very early date, so any page
                // stamp is newer and the thumbnail gets generated.
                DateTime write = File.GetLastWriteTime(thumbFilePath);
                if(page.Stamp() <= write) {
                    return new RetInt() { Value = 0 };
                }
                DotFilePageInfo info = page.CopyInfo();
                // Only spot planes contribute CMYK values here, and the page's own defaults are
                // used because there are no session overrides.
                var pan = page.Pane.Where(o => o.IsSpotPlane)
                                    .ToDictionary(o => o.Color, o => o.CopyInfo().SpotVal);
                // Covers the whole page from (0,0) with resolution 0, the same value
                // GetThumbFilePath treats as the default resolution.
                TiffPreviewMethod.CreateBlockThumb( msg.TiffPathName, 
                                                    thumbFilePath,
                                                    msg.Colors, LookupPath,
                                                    0, 0, info.Width, info.Height, 0, 
                                                    pan);
                }
                return new RetInt() { Value = 0 };
            }
            finally
            {
                t = Environment.TickCount - t;
                System.Diagnostics.Trace.WriteLine("Thumb new: " + t);
            }
        }
    }
    #endregion

    #region session

    /// <summary>
    /// Holds one client's view settings for a single page. The constructor leaves Colors, ResStamp
    /// and SessionPath unset; CreateSession fills the stamp and path before the session is
    /// registered.
    /// </summary>
    public class TiffPreviewSession {
        public TiffPreviewSession(int sessionID, int resID) {
            this.SessionID = sessionID;
            this.ResID = resID;
            this.SpotVal = new Dictionary<string, float[]>(6);
        }

        public int SessionID { get; private set; }
        /// <summary>
        /// TIFF资源
        /// </summary>
        public int ResID { get; private set; }
        /// <summary>
        /// 将显示的油墨
        /// </summary>
        public String[] Colors { get; set; }
        /// <summary>
        /// 专色的 CMYK值
        /// </summary>
        public Dictionary<String, float[]> SpotVal { get; private set; }

        /// <summary>
        /// Page stamp captured at session creation; stamp comparisons against it drive cache reuse
        /// and change detection.
        /// </summary>
        public DateTime? ResStamp { get; set; }

        /// <summary>
        /// 缩略图保存路径
        /// </summary>
        public String SessionPath { get; set; }

        /// <summary>
        /// Output folder under SessionPath. SessionPath must already be set (SetSessionPath does
        /// this), since Path.Combine rejects null.
        /// </summary>
        public String DestPath {
            get
            {                
                return Path.Combine(SessionPath, "13");
            }
        }
    }

   /// <summary>
    /// 服务端控制缩图和DotImage资源的生成
    /// 使用说明
    /// 服务端
    /// 1. TiffPreview.Current()  取得当前实例context
    /// 2. TiffPreview.CreateSession(resID)	生成会话，获取sessionID
    /// 3. 使用
    /// 4. TiffPreview.CloseSession()   释放session相关资源
    /// </summary>
    public class TiffPreview: IExtension<InstanceContext> {
        /// <summary>
        /// Works only while a WCF operation is running, because it reads OperationContext.Current.
        /// </summary>
        public static TiffPreview Current() {
            return TiffPreview.Find(OperationContext.Current.InstanceContext);
        }

        /// <summary>
        /// Double-checked lookup: a lock-free Find first, then a locked re-check. Two concurrent
        /// first calls therefore still add only one TiffPreview to the context's extensions. Adding
        /// it makes WCF call Attach, which creates Map.
        /// </summary>
        public static TiffPreview Find(InstanceContext ctx) {
            var collection = ctx.Extensions;
            TiffPreview found = collection.Find<TiffPreview>();
            if (found != null)
            {
                return found;
            }
            lock(collection)  //锁定，过去已访问的线程已经创建了共享的资源
            {
                found = collection.Find<TiffPreview>();  //再次查找
                if(found == null)  //还没有
                {     
                    found = new TiffPreview(); //创建一个新的共享资源
                    collection.Add(found);
                }
            }
            return found;
        }

        /// <summary>
        /// Static, so session IDs are unique across all instance contexts in the process.
        /// Interlocked.Increment makes the first ID 1.
        /// </summary>
        static int _nextSession;
        /// <summary>
        /// 获取下一个将用的session id
        /// </summary>
        /// <returns></returns>
        private static int NextSessionID() {
            return Interlocked.Increment(ref _nextSession);
        }

        public IKeyedPackager<int, TiffPreviewSession> Map {
            get; private set;
        }
        

        /// <summary>
        /// 开启TIFFpreview处理的session
        /// </summary>
        /// <param name="resID"></param>
        /// <returns>session </returns>
        public TiffPreviewSession CreateSession(int resID) {
            // Order matters here. The page is loaded and stamped, spot defaults and the directory
            // are prepared, and only then is the session registered. A failure part-way therefore
            // leaves no entry in Map.
            TiffPreviewSession session = new TiffPreviewSession(NextSessionID(), resID);

            using(DBContext db = DBContext.Default()) {
            DotFilePage page = session.DotPage(db);
            session.ResStamp = page.Stamp();
            session.LoadDefSpots(page);
            session.SetSessionPath(page);
            }
            Map.AddSingleton(session.SessionID, session); //登记session

            return session;
        }
        /// <summary>
        /// 根据会话ID获得会话
        /// </summary>
        /// <param name="sessionID"></param>
        /// <returns></returns>
        public static TiffPreviewSession GetSession(int sessionID) {
            // Resolves through the current operation's instance context, so a session is reachable
            // only from the context that created it.
            return TiffPreview.Current().Map.Make(sessionID);
        }
        /// <summary>
        /// 关闭TIFFpreview
        /// </summary>
        /// <param name="sessionID"></param>
        public void CloseSession(int sessionID) {
            // Closing an unknown or already closed ID is a no-op, because MakeTry yields null for
            // it.
            TiffPreviewSession session = Map.MakeTry(sessionID);
            if(session == null) {
                return;
            }
            // The entry is removed before its directory is cleared, so later lookups can no longer
            // find a session whose files are being deleted.
            Map.Remove(sessionID);

            session.ClearSession();
        }


        /// <summary>
        /// WCF calls this when the extension is added. Map must exist before any CreateSession or
        /// GetSession call, and the Closed handler frees all sessions when the client's instance
        /// context ends.
        /// </summary>
        public void Attach(InstanceContext owner) {
            this.Map = new KeyedPackager<int, TiffPreviewSession>();

            //回话结束时释放资源 , InstanceContext.Closed沿用框架的方法
            owner.Closed += 
                (object o, EventArgs args) => ClearAll();
        }
        public void Detach(InstanceContext owner) {
            ClearAll();
        }
        /// <summary>
        /// Keys are copied to a list first, because CloseSession removes entries from Map during
        /// the loop.
        /// </summary>
        private void ClearAll() {
            foreach(int sessionID in
                    Map.Keys.ToList()) {
                CloseSession(sessionID);
            }
        }
    }

    public static class TiffPreviewExtension {
        /// <summary>
        /// 获取对应的tif文档
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="db"></param>
        /// <returns></returns>
        public static DotFilePage DotPage(this TiffPreviewSession obj, DBContext db) {
            // Loads the page by the session's resource ID. The double cast turns whatever TryLoad
            // returns into DotFilePage.
            return (DotFilePage)(object)db.TryLoad(obj.ResID);
        }

        /// <summary>
        /// 装载专色默认值
        /// </summary>
        /// <param name="obj">TiffPreview对象</param>
        /// <param name="page">TifList资源</param>
        public static void LoadDefSpots(this TiffPreviewSession obj, DotFilePage page) {
            // Copies each spot plane's stored CMYK value into the session; a later SetSpotCMYK can
            // override entries by colour name.
            var planes = page.Pane.Where(o => o.IsSpotPlane);
            foreach(var o in planes) {
                obj.SpotVal[o.Color] = o.CopyInfo().SpotVal;
            }
        }

        /// <summary>
        /// 设置会话的路径，初始化文件夹
        /// </summary>
        /// <param name="obj">TiffPreview会话</param>
        /// <param name="page">TifList资源</param>
        /// <returns></returns>
        public static string SetSessionPath(this TiffPreviewSession obj, DotFilePage page) {
            // The path is DEFAULT_DIR\job\node\page file name. Sessions opened on the same page
            // therefore resolve to the same folder.
            ISystemPath syspath = ExtPoint.Services.Find<ISystemPath>();
            string path = DEFAULT_DIR;
            path = Path.Combine(path, String.Format("{0}\\{1}\\{2}", 
                                     page.JobID(), page.NodeID(), 
                                     Path.GetFileName(page.PageName)));
            obj.SessionPath = path;
            // Any earlier contents are wiped so stale thumbnails are not reused. A failed delete
            // is ignored, and CreateDirectory then simply keeps the existing folder.
            if(Directory.Exists(path)) {
                try {
                    Directory.Delete(path, true);
                }
                catch { }
            }
            Directory.CreateDirectory(path);
            Directory.CreateDirectory(obj.DestPath);
            return path;
        }

        /// <summary>
        /// 删除会话目录,不返回是否成功，若是不存在也无所谓
        /// </summary>
        /// <param name="obj">TiffPreview会话</param>
        public static void ClearSession(this TiffPreviewSession obj) {
            // The path is captured before queuing, and the delete runs on a thread-pool thread so
            // closing does not wait on disk I/O. Errors, including a missing folder, are
            // swallowed.
            string path = obj.SessionPath;
            ThreadPool.QueueUserWorkItem(state => {
                try {
                    Directory.Delete(path, true);
                }
                catch { }
            });
        }

        /// <summary>
        /// 规范缩略图命名规则
        /// </summary>
        /// <param name="spotName"></param>
        /// <returns></returns>
        public static string getParseString(this string spotName) {
            // Replaces characters Windows forbids in file names, plus '=', with '_'. For example,
            // "A/B:C" becomes "A_B_C".
            string newName = spotName.Replace("*", "_");
            newName = newName.Replace("?", "_");
            newName = newName.Replace("\\", "_");
            newName = newName.Replace("/", "_");
            newName = newName.Replace(":", "_");
            newName = newName.Replace('\"', '_');
            newName = newName.Replace("|", "_");
            newName = newName.Replace("<", "_");
            newName = newName.Replace(">", "_");
            newName = newName.Replace("=", "_");
            return newName;
        }

        /// <summary>
        /// The root for all preview output, resolved from the ISystemPath service on every access.
        /// </summary>
        public static string DEFAULT_DIR {
            get {
                ISystemPath syspath = ExtPoint.Services.Find<ISystemPath>();
                return  Path.Combine(syspath.ServerRoot,"TiffPreview");
            }
        }

        public static String LookupTablePath {
            get {
                return Path.Combine(DEFAULT_DIR, "Resource\\cmykrgb.TIF");
            }
        }

        /// <summary>
        /// Encodes region, inks and resolution into the name so each combination caches separately.
        /// Colors must be set first. For example, rect (10,20,300,400), inks Cyan and Spot/1, and
        /// resolution 72 give DestPath\Thumb_10_20_300_400_Cyan_Spot_1_72.jpeg. With resolution 0
        /// the rect part is left out and the name ends in default.jpeg.
        /// </summary>
        public static string GetThumbFilePath(this TiffPreviewSession obj, System.Drawing.Rectangle rect, int resolution) {
            var sb = new StringBuilder(obj.DestPath);
            sb.Append("\\Thumb_");
            if(resolution != 0)
                sb.Append(rect.Left).Append('_')
                    .Append(rect.Top).Append('_')
                    .Append(rect.Width).Append('_')
                    .Append(rect.Height).Append('_');
            foreach(string c in obj.Colors) { 
                string newName = TiffPreviewExtension.getParseString(c);
                sb.Append(newName).Append('_');
            }

            sb.Append(resolution == 0 ? "default.jpeg" : resolution + ".jpeg");
            // Names longer than 255 characters fall back to the single shared DestPath\Thumb.jpeg.
            if(sb.Length > 255) {//做特殊处理
                sb.Length = 0;
                sb.Append(obj.DestPath + "\\Thumb.jpeg");
            }
            return sb.ToString();
        }

        public static void CreateThumb(this TiffPreviewSession obj, DotFilePage page,
                    string thumbFilePath, System.Drawing.Rectangle rect, int resolution) {
            
            DotFilePageInfo info = page.CopyInfo();
            // Clamps the requested region to the page. For example, on a 1000×800 page, rect (x
            // 1200, y 100, w 0, h 900) becomes left 0 because 1200 is past the width. Width
            // becomes 1000 because 0 means full, and height is cut to 800−100=700, giving
            // (0,100,1000,700).
            int top = rect.Y, left = rect.X, width = rect.Width, height = rect.Height;
            if(top >= info.Height) top = 0;
            if(left >= info.Width) left = 0;
            if(width == 0) width = info.Width;
            if(height == 0) height = info.Height;
            if(top + height > info.Height) height = info.Height - top;
            if(left + width > info.Width) width = info.Width - left;

            TiffPreviewMethod.CreateBlockThumb( page.PageName, 
                                                thumbFilePath, 
                                                obj.Colors, LookupTablePath,
                                                left, top, width, height, resolution, 
                                                obj.SpotVal);
        }


        public static String CreateDot(this TiffPreviewSession obj, DotFilePage page, System.Drawing.Rectangle rect) {
            /*获取参数*/
            DotFilePageInfo info = page.CopyInfo();
            // Same clamping rules as CreateThumb.
            int top = rect.Y, left = rect.X, width = rect.Width, height = rect.Height;
            if(top >= info.Height) top = 0;
            if(left >= info.Width) left = 0;
            if(width == 0) width = info.Width;
            if(height == 0) height = info.Height;
            if(top + height > info.Height) height = info.Height - top;
            if(left + width > info.Width) width = info.Width - left;

            // One file per session, DestPath\{SessionID}_DotMatrix.tif, so each call overwrites
            // the previous dot image.
            String filePath = obj.DestPath + "\\" + 
                              obj.SessionID + "_DotMatrix.tif";
            // Rendered at the page's own horizontal resolution, truncated to an int.
            bool b = TiffPreviewMethod.CreateDotImage(page.PageName, filePath, obj.Colors, 
                    LookupTablePath, left, top, width, height, (int)info.ResX, obj.SpotVal);
            if(b) return filePath;
            return null;
        }
    }

    #endregion
}
