/*
 * Adds a link to the chain of readers for imposition output. When a JDF's resource pool holds
 * ReplateParams, this link reads the surfaces itself. Otherwise it passes the call on to the next
 * reader in the chain.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using Beldevo.Brabetra;
using Beldevo.Collections;
using Beldevo.Brabetra.Process;
using Beldevo.Brabetra.Stock;
using Beldevo.Brabetra.Util;

namespace Beldevo.Brabetra.Jdf.Accessor
{
	/// <summary>
	/// 可晒印出的JDF读取器
	/// </summary>
	[ElecrocExtension]
	class ReadReplateOutput : IReadImposeOutput
	{
		static void ExtMain(IKeyedFactory<Type, object> hub)
		{
			// Each reader built here wraps the one produced by call(o) as Next, so readers nest in
			// order of registration.
			hub.Wrap<IReadImposeOutput>(0,
				(o, call) => new ReadReplateOutput
				{
					Next = (IReadImposeOutput)call(o)
				});
		}
		//作为链结
		IReadImposeOutput m_next;
		public IReadImposeOutput Next
		{
			get { return m_next; }
			set { m_next = value; }
		}
		// 读取拼大版输出的JDF，返回其中的Surface
		public IEnumerable<IResource> ReadJDF(DBContext ctx, int nodeID, OperResult op)
		{
			XmlElement jdf = op.JDF;
			JdfXML doc = new JdfXML(jdf);
			XmlElement rep = doc.ResourcePool.SelectSingleNode("ReplateParams") as XmlElement;
			//如果读到版拼合，说明有文件
			if (rep != null)
			{
				string statusString = null;
				bool imposed = false;// 是否经过了拼版
				// Surfaces are read with a null status and imposed false, since a replate job has
				// not gone through imposition.
				return SurfaceHelper.ReadSurfaceInfo(doc, ctx, nodeID, statusString, op, imposed, true);
			}
			//否则穿透到下一步
			return Next.ReadJDF(ctx, nodeID, op);
		}
	}
}
