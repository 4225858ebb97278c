/*
 * Surface resources are named "nodeID.jobNodeID.sigNo.sheetNo.F|B:name". Some overloads read the
 * job node ID from the database, and ParseName splits the name back apart. On read, CopyInfo fills
 * each placement's page from the matching dependency row. On save, SetInfo turns placements back
 * into dependencies and removes the stale ones.
 */
using Beldevo.Brabetra.DB;
using Beldevo.Brabetra.Process;
using Beldevo.Collections;
using System;
using System.Data.Linq;
using System.Linq;
using System.Linq.Expressions;


namespace Beldevo.Brabetra.Stock
{
    [Serializable]
	public class Surface : ConcreteRes<SurfaceInfo>, IResource
	{
		public static string BuildName(
			int nodeID, int sigNo, int sheetNo, bool isBack
		) {
			return BuildComposeName(
				string.Empty, nodeID, sigNo, sheetNo, isBack
			);
		}
		public static string BuildName(
			int nodeID, int jobNodeID, 
			int sigNo, int sheetNo, bool isBack
		) {
			return BuildComposeName(
				string.Empty, nodeID, jobNodeID, sigNo, sheetNo, isBack
			);
		}
		public static string BuildName(
			string name, int nodeID, int jobNodeID,
			int sigNo, int sheetNo, bool isBack
		) {
			return BuildComposeName(
				name, nodeID, jobNodeID, sigNo, sheetNo, isBack
			);
		}
		public static string BuildComposeName(
			string name, int nodeID, int jobNodeID,
			int sigNo, int sheetNo, bool isBack
		) {
			// BuildComposeName("", 5, 2, 1, 3, true) gives "5.2.1.3.B:".
			string sName = string.Format(
				"{0}.{1}.{2}.{3}.{4}",
				nodeID, jobNodeID, sigNo, sheetNo, isBack ? 'B' : 'F'
			);
			return string.Format(
				"{0}:{1}", sName, name
			);
		}
		public static string BuildComposeName(
			string name, int nodeID, int sigNo, int sheetNo, bool isBack
		) {
			// Opens a database context only to read the node's JobNodeID.
			using (var db = DBContext.Default()) {
				var node = db.LoadNode(nodeID);
				return BuildComposeName(
					name, nodeID, node.JobNodeID,
					sigNo, sheetNo, isBack
				);
			}
		}
		public static SurfaceID ParseName(string surfaceName) {
			string[] divName = surfaceName.Split(':');
			// The composer name is empty unless the name splits into exactly two parts on ':'.
			string composerName = (divName.Length == 2) ?
				divName[1] : "";
			string[] subName = divName[0].Split('.');
			return new SurfaceID {
				NodeID = int.Parse(subName[0]),
				JobNodeID = int.Parse(subName[1]),
				SigNo = int.Parse(subName[2]),
				SheetNo = int.Parse(subName[3]),
				IsBack = subName[4] == "B",
				ComposerName = composerName
			};
		}


		public Surface() { }
		public Surface(Resource res) : base(res) { }


		public SurfaceID ParseName() {
			return  ParseName(Name);
		}
		public string PrevImgName() {
			return ParseName().PrevImgName();
		}


		public string Label {
			get { return DisplayInfo; }
			set { DisplayInfo = value; }
		}
		public ContentObj NewContent() { return new ContentObj(); }
		public MarkObj NewMark() { return new MarkObj(); }
		public override SurfaceInfo CopyInfo() {
			SurfaceInfo info = base.CopyInfo();
			foreach (PlaceObj o in info.Objs) {
				var dp = from d in DBRow.Depend_Parents
						 where d.Source == o.ResID
						 select d;
				// First throws if no parent dependency matches the placement's ResID.
				var res = dp.First().Resource_Parent;
				o.Page = new PageFile(res);
			}
			return info;
		}
		public override void SetInfo(SurfaceInfo info) {
			System.Diagnostics.Debug.Assert(info.Objs.All(
				o => o.Page.ID != 0
			)); // 常见的错误是内部版本号冲突出错
			/// 可能从另一个未save数据库取的info
			var dpNew = info.Objs.Select(o =>
			{
				PageFile pg = o.Page;
				// Every page must already be saved, because its ID becomes the placement's ResID.
				if (pg.ID == 0) { throw new InvalidOperationException("Page not in DB"); }
				o.ResID = pg.ID;
				return DBRow.AddDependOn(pg.DBRow, pg.LastUpdate);
			}).ToList();
			// Parent dependencies missing from the new list are removed. A removed parent of type
			// Compose has its row deleted as well.
			var dpRemove = DBRow.Depend_Parents.Except(dpNew).ToList();
			foreach (var d in dpRemove.ToList()) {
				Resource res = d.Resource_Parent;
				DBRow.RemoveDependOn(d);
				if (res.Type == ResType.Compose)
					res.DeleteRow();
			}
			base.SetInfo(info);
			// Version is set to the current time, and LastUpdate reports it.
			base.Version = DateTime.Now;
		}
		public DateTime LastUpdate { get { return Version; } }
	}

	[Flags]
	[Serializable]
	public enum PageFlags
	{
		/// <summary>
		/// The flag values are distinct bits, so both can be set together.
		/// </summary>
		Replaced = 0x10,
		ReplaceOrigin = 0x20
	}
}
