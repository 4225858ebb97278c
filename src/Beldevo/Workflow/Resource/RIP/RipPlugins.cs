/*
 * Runs RIP jobs for the workflow host through chains of filters and participants. Each plugin's
 * Filter, added to the host's filter chain when the host starts, builds an IRipParticipant chain
 * for a job. The participants share a type-keyed ContextDict, where they read or replace entries
 * such as the rip dictionary, the page-dot policy and the page events, and DefaultPageDotHandler
 * turns these into RipItem fields. GenericRip2 drives the IRipFilter2/IRipParticipant2 variant in
 * a fixed order: BuildContext, RipParam, Complement, Process, then PostRip, or Broken on an
 * exception. Ripping drives an IRipConsumer through Consume, PreRip, FillParam, Process and
 * PostRip instead, and RipHelper maps the integer result to an item status and ties the rip's
 * async abort to the item's status changes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Beldevo.RIP;
using Beldevo.Workflow.Resource.RIP;
using Beldevo.Workflow.Process.RIP.Ticket;
using Beldevo.Collections;
using Beldevo.Interop;

namespace Beldevo.Workflow.Resource.RIP {
	/// <summary>
	/// Forwards each member to the COM rip face of the inner resource rip, so InnerResourceRip has
	/// to be set before Process or VersionInfo is used.
	/// </summary>
	[Serializable]
	public abstract class RipComWrapper : BaseResInst2 {
		IResInstRip m_resrip;

		public uint Process(ref RipItem item) {
			return m_resrip.COM_RipFace.Process(ref item);
		}

		/// <summary>
		/// Any exception while reading the flag is reported as 1 rather than thrown. This includes
		/// the case where no inner rip has been set.
		/// </summary>
		public uint Broken {
			get {
				try {
					return m_resrip.COM_RipFace.Broken;
				} catch {
					return 1u;
				}
			}
		}

		public RipVersion VersionInfo {
			get {
				return m_resrip.COM_RipFace.VersionInfo;
			}
		}

		public IResInstRip InnerResourceRip {
			set {
				m_resrip = value;
			}
		}
	}
}

namespace Beldevo.Workflow.Process.RIP {
	/// <summary>
	/// Adds a filter that writes the rip dictionary into the job ticket. The filter is appended to
	/// the host's filters only when the host raises Starting.
	/// </summary>
	[Serializable]
	public class Dict2TicketPlugin : IPlugin, IPluginInit {
		public void Initiate(IProcessHost host) {
			host.Starting += (o, a) => {
				FilterChain.Chain(host.Filters(), new Filter());
			};
		}

		public void Shutdown(IProcessHost host) {

		}

		public void Install(IPlugSite site) {
			site.RegisterActSink(this);
		}

		public void Uninstall(IPlugSite site) {

		}

		class TicketBuilder : RipParticipant {
			public override int Ordinal {
				get {
					return 0x10;
				}
			}

			/// <summary>
			/// Serializes the whole raw rip dictionary into item.ticket. When the dictionary holds
			/// the Sheet key, item.file is also set to "Sheet". The call then forwards so later
			/// participants still see the item.
			/// </summary>
			public override void RipParam(ContextDict context, ref RipItem item) {
				var dict = context.RipDict().RawDict;
				if(dict.Contains(Ticket.RipDictKey.Sheet)) {
					item.file = "Sheet";
				}
				item.ticket = DictString.Convert(dict);
				base.RipParam(context, ref item);
			}
		}

		class Filter : RipFilter {
			/// <summary>
			/// base.Init builds the downstream chain first. Without a RipDict in the context, that
			/// chain is returned unchanged and no ticket is written.
			/// </summary>
			public override IRipParticipant Init(RipHold rip, IWorkItem item, ContextDict context) {
				var next = base.Init(rip, item, context);
				if(!context.HasRipDict()) {
					return next;
				}
				return FilterChain.Chain(next, new TicketBuilder());
			}

		}
		

	}

	/// <summary>
	/// Base link for the participant chains. Each hook passes to Next when there is one, and the
	/// last link ends the call silently, so overrides must call base to keep later participants
	/// running.
	/// </summary>
	public abstract class RipParticipant : ChainedFilter<IRipParticipant>, IRipParticipant {
		public virtual void BuildContext(ContextDict context) {
			if (Next == null) {
				return;
			}
			Next.BuildContext(context);
		}

		public virtual void RipParam(ContextDict context, ref RipItem item) {
			if (Next == null) {
				return;
			}
			Next.RipParam(context, ref item);
		}

		public virtual void Broken(ContextDict context, Exception e) {
			if (Next == null) {
				return;
			}
			Next.Broken(context, e);
		}

		public virtual void PostRip(ContextDict context, int result) {
			if (Next == null) {
				return;
			}
			Next.PostRip(context, result);
		}
	}

	[Serializable]
	public abstract class RipFilter : ChainedFilter<IRipFilter>, IRipFilter {
		public override int Ordinal {
			get {
				return 0;
			}
		}

		public virtual IRipParticipant Init(RipHold rip, IWorkItem item, ContextDict context) {
			if (Next == null) {
				return null;
			}
			return Next.Init(rip, item, context);
		}
	}
}

namespace Beldevo.Workflow.Process.RIP.Ticket {
	/// <summary>
	/// Wraps an IDictionary. Copying the struct copies only the reference, so copies edit the same
	/// dictionary, and Clone is the way to get one backed by the dictionary DictString.CloneDict
	/// returns.
	/// </summary>
	[Serializable]
	public struct RipDict {
		IDictionary Dict;
		public RipDict(IDictionary dict) {
			Dict = dict;
		}

		public IDictionary RawDict {
			get {
				return Dict;
			}
		}

		public object this[object inx] {
			get {
				return Dict[inx];
			}
			set {
				Dict[inx] = value;
			}
		}

		/// <summary>
		/// Casts the Device entry to IDictionary, so an entry of any other type throws
		/// InvalidCastException.
		/// </summary>
		public DeviceDict DeviceDict() {
			return new DeviceDict((IDictionary)Dict[RipDictKey.Device]);
		}

		public RipDict Clone() {
			return new RipDict(DictString.CloneDict(Dict));
		}
	}

	/// <summary>
	/// Typed view of the device sub-dictionary. Each accessor casts its entry directly, so the
	/// value-type ones (BitPC, ColorMode, SpotOutput) throw if the entry is absent or stored as
	/// another type.
	/// </summary>
	public struct DeviceDict {
		IDictionary Dict;
		public DeviceDict(IDictionary dict) {
			Dict = dict;
		}

		public object this[object inx] {
			get {
				return Dict[inx];
			}
			set {
				Dict[inx] = value;
			}
		}

		public float[] ResXY() {
			return (float[])Dict[RipDictKey.HWResolution];
		}

		public int BitPC() {
			return (int)Dict[RipDictKey.BitsPerPixel];
		}

		public RipColorMode ColorMode() {
			return (RipColorMode)Dict[RipDictKey.ProcessColorModel];
		}

		public string[] ColorOrder() {
			// The order is stored as object[] and each element is turned into a string with
			// ToString. For example, {"Cyan", "Black"} gives the same names as string[].
			var strArr = (object[])Dict[RipDictKey.SeparationOrder];
			return Array.ConvertAll(strArr, o => o.ToString());
		}

		public int SpotOutput() {
			return (int)Dict[RipDictKey.SpotSeparation];
		}

		public IDictionary SpotOutputControl() {
			return (IDictionary)Dict[RipDictKey.SpotSeparationControlTable];
		}
	}

	/// <summary>
	/// The RipDict's dictionary lives in the context under the key typeof(RipDict). HasRipDict
	/// checks for it before RipDict() casts it.
	/// </summary>
	public static class RipDictHelper {
		public static bool HasRipDict(this ContextDict context) {
			return context.Exist(typeof(RipDict));
		}

		public static RipDict RipDict(this ContextDict context) {
			return new RipDict((IDictionary)context[typeof(RipDict)]);
		}
	}
}


namespace Beldevo.Workflow.Process.RIP {

	public sealed class RipHold2 {
		public IRipHandle Rip {
			get;
			private set;
		}

		public IProcessHost2 Host {
			get;
			private set;
		}

		/// <summary>
		/// Both casts throw when the resource holds a different kind of instance or hold.
		/// </summary>
		public RipHold2(Resource.IResHold res) {
			Rip = (IRipHandle)res.Instance;
			Host = ((IComputingHold2)res).Host;
		}

		public IComHost COMHost {
			get { return Rip.COMHost; }
		}

		/// <summary>
		/// Each read calls COMActivator.CLRHost with the COM host and the name "CLR"; the result is
		/// not kept.
		/// </summary>
		public IClrHost CLRHost {
			get { return COMActivator.CLRHost(COMHost,"CLR"); }
		}

	}

    public class GenericRip2 : IComputing {
		/// <summary>
		/// Requires a page bitmap and a non-empty ticket, and throws otherwise. A missing callback
		/// becomes the shared no-op FakeCB, and a missing abort becomes the rip's default async
		/// abort tied to the item.
		/// </summary>
		public static void Complement(IWorkItem item, RipHold2 rip, ref RipItem param) {
            if (param.pageBitmap == null || String.IsNullOrEmpty(param.ticket)) {
                throw new Exception("invalidly filled RipItem.");
            }
			if (param.callBack == null) {
                param.callBack = GenericRIP.FakeCB.Fake;
            }
            if (param.abort == null) {
                param.abort = RipHelper.ChainAbort(item, rip.Rip);
            }
        }

		public void Start(Resource.IResHold res,IWorkItem item) {
			var ctx = (IKeyedPackager<Type, object>)item.Input;
			var rip = new RipHold2(res);
			// Registers the hold and the item by type so that filters and participants can find
			// them in ctx.
			ctx.Register(rip);
			ctx.Register(item);
			try {
				var f = rip.Host.Services.Find<IRipFilter2>();
				if (f != null) {
					f.Init(rip, item, ctx);
				}
			} catch (Exception) {
				item.Complete(ItemStatus.Error);
				res.Release();
				return;
			}
			var p = ctx.Make<IRipParticipant2>();
			try {
				p.BuildContext(ctx);
				// Participants fill a zeroed RipItem in chain order, and Complement then checks it
				// and supplies defaults.
				RipItem param = default(RipItem);
				p.RipParam(ctx, ref param);
				Complement(item, rip, ref param);
				var result = (int)rip.Rip.RipFace.Process(ref param);
				p.PostRip(ctx, result);
				// A PostRip participant may already have completed the item. The check keeps the
				// result mapping from overriding that status.
				if (!item.IsCompleted()) {
					RipHelper.Complete(item, result);
				}
			} catch (Exception e) {
				p.Broken(ctx, e);
				item.Complete(ItemStatus.Error);
			}
			// Reached after success and after a caught exception, so the resource is released
			// exactly once on those paths.
			res.Release();
		}
	}

    /// <summary>
    /// Wrapped around the host's IRipFilter2 service. Next is the service it replaces, and Init
    /// forwards to it.
    /// </summary>
    public class RipFilter2 : IRipFilter2 {
        public IRipFilter2 Next { get; set; }

        public virtual void Init(RipHold2 rip, IWorkItem item, IKeyedPackager<Type, object> ctx) {
            if (Next != null) {
                Next.Init(rip, item, ctx);
            }
        }
  
    }

    /// <summary>
    /// Same forwarding pattern as RipParticipant, over the keyed packager context.
    /// </summary>
    public class RipParticipant2 : IRipParticipant2 {
        public IRipParticipant2 Next { get; set; }

        public virtual void BuildContext(IKeyedPackager<Type, object> context) {
            if (Next != null) {
                Next.BuildContext(context);
            }
        }

        public virtual void RipParam(IKeyedPackager<Type, object> context, ref RipItem item) {
            if (Next != null) {
                Next.RipParam(context, ref item);
            }
        }

        public virtual void Broken(IKeyedPackager<Type, object> context, Exception e) {
            if (Next != null) {
                Next.Broken(context, e);
            }
        }

        public virtual void PostRip(IKeyedPackager<Type, object> context, int result) {
            if (Next != null) {
                Next.PostRip(context, result);
            }
        }
    }


	[Serializable]
	public class GenericRIP : IRipConsumer {
		public GenericRIP(IGenericRIPSink sink) {
			Sink = sink;
		}

		IGenericRIPSink Sink {get;set;}

		public bool Asynchronous {
			get {
				throw new NotSupportedException();
			}
		}

		public void Broken(RipHold rip, IWorkItem item, Exception e) {
			Sink.Broken(rip, item, e);
			Sink = null;
		}

		public bool Consume(Resource.IResHold res,RipHold rip, IWorkItem item) {
			return false;
		}

		/// <summary>
		/// The sink must supply a page bitmap. A supplied callback is wrapped by
		/// RipHelper.Platformed, and a null one is replaced by FakeCB. The abort is always set to
		/// the rip's default abort bound to the item, replacing anything the sink put there.
		/// </summary>
		public void FillParam(RipHold rip, IWorkItem item, out RipItem param) {
			Sink.RipParam(rip, item, out param);
			if (param.pageBitmap == null) {
				throw new Exception("invalidly filled RipItem.");
			}
			if (param.callBack == null) {
				param.callBack = FakeCB.Fake;
			} else {
				param.callBack = RipHelper.Platformed(param.callBack);
			}
			param.abort = RipHelper.ChainAbort(item, rip.Rip);
		}

		public void PostRip(RipHold rip, IWorkItem item, int result) {
			Sink.PostRip(rip, item, result);
			Sink = null;
		}

		/// <summary>
		/// An item that is already aborting is completed as Aborted, and false tells Run to skip
		/// the rip.
		/// </summary>
		public bool PreRip(RipHold rip, IWorkItem item) {
			if (item.IsAbort()) {
				item.Complete(ItemStatus.Aborted);
				return false;
			} else {
				return true;
			}
		}

		/// <summary>
		/// Callback that does nothing; AutoRotate returns 0. The static Fake instance is shared.
		/// </summary>
		public class FakeCB : IRipCallback {

			public int AutoRotate(float width, float height) {
				return 0;
			}

			public void DefineSpot(string spot, float c, float m, float y, float k) {

			}

			public void ReportMsg(uint code, string param) {

			}

			public readonly static FakeCB Fake = new FakeCB();
		}
	}

    [Serializable]
    public class Ripping : IComputing, IPluginInit {
        /// <summary>
        /// If Consume returns true, Run returns at once without releasing res. If PreRip refuses,
        /// the resource is released and the item is completed as Aborted. Otherwise the rip runs,
        /// and its unsigned result reaches PostRip as an int.
        /// </summary>
        public static void Run(IWorkItem item,Resource.IResHold res, IRipConsumer c) {
            var rip = new RipHold(res);
            try {
                if (c.Consume(res,rip,item)) {
                    return;
                }
                if (!c.PreRip(rip, item)) {
                    res.Release();
                    item.Complete(ItemStatus.Aborted);
                    return;
                }
                RipItem param;
                c.FillParam(rip, item, out param);
                var result = rip.Rip.Process(ref param);
                c.PostRip(rip, item, (int)result);
            } catch (Exception e) {
                // The consumer hears about the failure first; then the item is marked Error and
                // the resource is released below.
                c.Broken(rip, item, e);
                item.Complete(ItemStatus.Error);
            }
            res.Release();
        }

		public void Start(Resource.IResHold res,IWorkItem item) {
			// item.Input must be the IRipConsumer for this job; otherwise the cast throws.
			Run(item, res, (IRipConsumer)item.Input);
        }

        public void Install(IPlugSite site) {
			// The site must be the process host, where this instance is registered as the
			// IComputing feature.
			var host = (IProcessHost)site;
			host.Plugins.Feature(typeof(IComputing), this);
        }

        public void Uninstall(IPlugSite site) {
            
        }

    }

	public static class RipHelper {
		/// <summary>
		/// bind lifetime of Item to object, abort when Item cancle
		/// </summary>
		public static IRipAbortAsync ChainAbort(IWorkItem item, IRipAbortAsync abort) {
			new AbortChain(item, abort);
			return abort;
		}

		public static IRipAbortAsync ChainAbort(IWorkItem item, IResInstRip rip) {
			return ChainAbort(item, rip.COM_RipFace.DefaultAsyncAbort());
		}

		public static IRipAbortAsync ChainAbort(IWorkItem item, IRipHandle rip) {
			return ChainAbort(item, rip.RipFace.DefaultAsyncAbort());
		}

        /// <summary>
        /// 0 maps to Succeed and 1 to Aborted. Any other value, such as 2 or -1, maps to Error.
        /// </summary>
        public static void Complete(IWorkItem item, int result) {
            switch (result) {
                case 0:
                    item.Complete(ItemStatus.Succeed);
                    break;
                case 1:
                    item.Complete(ItemStatus.Aborted);
                    break;
                default:
                    item.Complete(ItemStatus.Error);
                    break;
            }
        }

		/// <summary>
		/// Each overload hands the interface to its GenAct wrapper before callbacks or events are
		/// passed to the rip. GenericRIP.FillParam and DefaultPageDotHandler.HandleEvents use these
		/// wrappers.
		/// </summary>
		public static IRipCallback Platformed(IRipCallback inner) {
			return RipCallbackGenAct.Wrapping(inner);
		}

		public static IPageDotEvents Platformed(IPageDotEvents inner) {
			return PageDotEventsGenAct.Wrapping(inner);
		}

		public static IRipProxyCallBack Platformed(IRipProxyCallBack inner) {
			return RipProxyCallBackGenAct.Wrapping(inner);
		}

		//Make sure bind rip object lifecycle
		sealed class AbortChain {
			IRipAbortAsync _abort;
			/// <summary>
			/// Subscribing before reading the current status leaves no gap for a missed change. An
			/// item already aborting gets the abort at once and is unsubscribed.
			/// </summary>
			public AbortChain(IWorkItem item, IRipAbortAsync abort) {
				ItemStatusChanged func = item_StatusChanged;
				_abort = abort;
				item.StatusChanged += func;
				if((item.Status & ItemStatus.Abort) != 0) {
					abort.abort();
					item.StatusChanged -= func;
				}
			}

			/// <summary>
			/// A change may carry both bits. Abort triggers the rip abort, and Final removes the
			/// handler, which ends this object's link to the item.
			/// </summary>
			void item_StatusChanged(IWorkItem item, ItemStatusChangedArgs args) {
                if ((args.Changed & ItemStatus.Abort) != 0) {
                    _abort.abort();
                }
				if ((args.Changed & ItemStatus.Final) != 0) {
                    item.StatusChanged -= item_StatusChanged;
                }
			}
		}
	}

	/// <summary>
	/// Decorator base for callbacks. With no next callback, the void methods do nothing and
	/// AutoRotate returns 0.
	/// </summary>
	public abstract class RipCallbackWrap : IRipCallback {
		public RipCallbackWrap(IRipCallback next) {
			_next = next;
		}

		public virtual int AutoRotate(float width, float height) {
			if (_next == null) {
				return 0;
			}
			return _next.AutoRotate(width, height);
		}

		public virtual void DefineSpot(string spot, float c, float m, float y, float k) {
			if (_next == null) {
				return;
			}
			_next.DefineSpot(spot, c, m, y, k);
		}

		public virtual void ReportMsg(uint code, string param) {
			if (_next == null) {
				return;
			}
			_next.ReportMsg(code, param);
		}

		IRipCallback _next;
	}
		

	/// <summary>
	/// Decorator base for page events. With no next handler, every int method returns 0 and
	/// DotCompleted does nothing.
	/// </summary>
	public abstract class PageDotEventsWrap : IPageDotEvents {
		public PageDotEventsWrap(IPageDotEvents next) {
			_next = next;
		}

		public virtual void DotCompleted(object data) {
			if (_next == null) {
				return;
			}
			_next.DotCompleted(data);
		}

		public virtual int InitPage(ref PageBmpInfo2 info, string[] colors, object data) {
			if (_next == null) {
				return 0;
			}
			return _next.InitPage(ref info, colors, data);
		}

		public virtual int PaneReady(string name, object data) {
			if (_next == null) {
				return 0;
			}
			return _next.PaneReady(name, data);
		}

		public virtual int PaneStart(string name, object data) {
			if (_next == null) {
				return 0;
			}
			return _next.PaneStart(name, data);
		}

		public virtual int UninitPage(int pageNo, object data) {
			if (_next == null) {
				return 0;
			}
			return _next.UninitPage(pageNo, data);
		}

		IPageDotEvents _next;
	}
}

namespace Beldevo.Workflow.Process.RIP {

	[Serializable]
	public class SaveTIFPlugin : IPlugin, IPluginInit {
		/// <summary>
		/// Pads the page to four digits and the pane to two; for example, "out", 3, 1 gives
		/// "out.0003.01". Larger numbers simply widen.
		/// </summary>
		public static string FormatTIFName(string path, int pageNo, int paneNo) {
			return String.Format("{0}.{1:D4}.{2:D2}", path, pageNo, paneNo);
		}

		/// <summary>
		/// Context key whose value is the TIF output path string. PrintSaveTIFPlugin reads the same
		/// key.
		/// </summary>
		public static object ParamKey() {
			return typeof(SaveTIFPlugin);
		}

		public void Initiate(IProcessHost host) {
			host.Starting += (o, a) => {
				FilterChain.Chain(host.Filters(), new Filter());
			};
		}

		public void Shutdown(IProcessHost host) {

		}

		public void Install(IPlugSite site) {
			site.RegisterActSink(this);
		}

		public void Uninstall(IPlugSite site) {

		}

		class Participant : RipParticipant {
			public override int Ordinal {
				get {
					return 0x10;
				}
			}

			/// <summary>
			/// With no path, the context is left as it is. Otherwise the current page-dot policy,
			/// which may be null, is wrapped by SaveTIFPolicy under the same key, where
			/// DefaultPageDotHandler.HandlePolicy later reads it.
			/// </summary>
			public override void BuildContext(ContextDict context) {
				var path = (string)context[ParamKey()];
				if (path == null) {
					base.BuildContext(context);
					return;
				}
				var policy = context.Find<Beldevo.RIP.Local.IPageDotPolicy>();
				var rip = context.Find<RipHold>();
				context[typeof(Beldevo.RIP.Local.IPageDotPolicy)] = new Beldevo.RIP.Local.SaveTIFPolicy(policy,path);
				base.BuildContext(context);
			}
		}

		class Filter : RipFilter {
			public override IRipParticipant Init(RipHold rip, IWorkItem item, ContextDict context) {
				var next = base.Init(rip, item, context);
				return FilterChain.Chain(next, new Participant());
			}
		}
	}

	[Serializable]
	public class PrintSaveTIFPlugin : IPlugin, IPluginInit {

		public static object ParamKey() {
			return typeof(PrintSaveTIFPlugin);
		}

		public void Initiate(IProcessHost host) {
			host.Starting += (o, a) => {
				FilterChain.Chain(host.Filters(), new Filter());
			};
		}

		public void Shutdown(IProcessHost host) {

		}

		public void Install(IPlugSite site) {
			site.RegisterActSink(this);
		}

		public void Uninstall(IPlugSite site) {

		}

		class Participant : RipParticipant {
			public Participant(IWorkItem item) {
				_item = item;
			}
			IWorkItem _item;

			public override int Ordinal {
				get {
					return 0x10;
				}
			}

			public override void BuildContext(ContextDict context) {
				var path = (string)context[SaveTIFPlugin.ParamKey()];
				// Takes the path from SaveTIFPlugin's key. The "as" cast makes a missing or
				// differently typed parameter entry fall back to a default ChangeTIFParam.
				var param = context[PrintSaveTIFPlugin.ParamKey()] as ChangeTIFParam? ?? new ChangeTIFParam();
				if (path == null) {
					base.BuildContext(context);
					return;
				}
				var policy = context.Find<Beldevo.RIP.Local.IPageDotPolicy>();
				var rip = context.Find<RipHold>();
				// Wraps the previous policy, with the mirror and negate flags passed through from
				// the parameter.
				context[typeof(Beldevo.RIP.Local.IPageDotPolicy)] = new Beldevo.RIP.Local.ChangeTIFSavePolicy(policy, path,param.mirror,param.negate);
				base.BuildContext(context);
			}
		}

		class Filter : RipFilter {
			public override IRipParticipant Init(RipHold rip, IWorkItem item,ContextDict context) {
				var next = base.Init(rip, item, context);
				return FilterChain.Chain(next, new Participant(item));
			}
		}
	}
}

namespace Beldevo.Workflow.Process.RIP {
	/// <summary>
	/// Builds item.pageBitmap from the context at Ordinal 0x20. HandlePolicy runs before
	/// HandleEvents, so the events agent wraps the bitmap made from the policy. The item must end
	/// with a bitmap, or RipParam throws.
	/// </summary>
	internal class DefaultPageDotHandler : RipParticipant {
		public override int Ordinal {
			get {
				return 0x20;
			}
		}

		public override void RipParam(ContextDict context, ref RipItem item) {
			HandlePolicy(context, ref item);
			HandleEvents(context, ref item);
			if (item.pageBitmap == null) {
				throw new ApplicationException("null PageDot settings");
			}
			base.RipParam(context, ref item);
		}

		/// <summary>
		/// Without registered events, the bitmap is left unchanged. Otherwise a PageEventAgent is
		/// created in the rip's CLR host around the platform-wrapped events and the current bitmap.
		/// </summary>
		void HandleEvents(ContextDict context,ref RipItem item) {
			var events = context.Find<IPageDotEvents>();
			if (events == null) {
				return;
			}
			events = RipHelper.Platformed(events);
			item.pageBitmap = COMActivator.Create<Beldevo.RIP.Local.PageEventAgent>(context.Find <RipHold>().CLRHost,events, item.pageBitmap);
		}

		/// <summary>
		/// A policy together with a bitmap set by an earlier participant is a conflict and throws.
		/// The bitmap's resolution comes from the device HWResolution entry as x then y; for
		/// example, {720, 1440} gives 720 and 1440. This needs a RipDict with a Device entry.
		/// </summary>
		void HandlePolicy(ContextDict context, ref RipItem item) {
			var policy = context[typeof(Beldevo.RIP.Local.IPageDotPolicy)];
			if (policy == null) {
				return;
			}
			if (item.pageBitmap != null) {
				throw new ApplicationException("conflicting PageDot settings");
			}
			var ripDict = context.RipDict();
			var device = ripDict.DeviceDict();
			var resXY = device.ResXY();
			item.pageBitmap = COMActivator.Create<Beldevo.RIP.Local.RipPagePolicy>(context.Find<RipHold>().CLRHost, policy, resXY[0], resXY[1]);
		}
	}

	[Serializable]
	public class DefaultPageDotPlugin : IPlugin, IPluginInit {
		public void Initiate(IProcessHost host) {
			host.Starting += (o, a) => {
				FilterChain.Chain(host.Filters(), new Filter());
			};
		}

		public void Shutdown(IProcessHost host) {

		}

		public void Install(IPlugSite site) {
			site.RegisterActSink(this);
		}

		public void Uninstall(IPlugSite site) {

		}

		class Filter : RipFilter {
			public override IRipParticipant Init(RipHold rip, IWorkItem item, ContextDict context) {
				var next = base.Init(rip, item, context);
				return FilterChain.Chain(next, new DefaultPageDotHandler());
			}
		}
	}
}

namespace Beldevo.Workflow.Process.RIP {
	[Beldevo.Ghost.NoActivate, Beldevo.Ghost.Entrance]
	class RipCallbackGen : IRipCallback, IRipFindCB {
		public int AutoRotate(float width, float height) {
			throw new Exception("The method or operation is not implemented.");
		}

		public void DefineSpot(string spot, float c, float m, float y, float k) {
			throw new Exception("The method or operation is not implemented.");
		}

		public void ReportMsg(uint code, string param) {
			throw new Exception("The method or operation is not implemented.");
		}

		public object Find(ref Guid iid) {
			throw new Exception("The method or operation is not implemented.");
		}
	}

	[Beldevo.Ghost.NoActivate, Beldevo.Ghost.Entrance]
	class PageDotEventsGen : IPageDotEvents {
		public void DotCompleted(object data) {
			throw new Exception("The method or operation is not implemented.");
		}

		public int InitPage(ref PageBmpInfo2 info, string[] colors, object data) {
			throw new Exception("The method or operation is not implemented.");
		}

		public int PaneReady(string name, object data) {
			throw new Exception("The method or operation is not implemented.");
		}

		public int PaneStart(string name, object data) {
			throw new Exception("The method or operation is not implemented.");
		}

		public int UninitPage(int pageNo, object data) {
			throw new Exception("The method or operation is not implemented.");
		}
	}

	[Beldevo.Ghost.NoActivate, Beldevo.Ghost.Entrance]
	class RipProxyCallBackGen : IRipProxyCallBack {
		public void AfterProcess(int result) {
			throw new Exception("The method or operation is not implemented.");
		}

		public void BeforeProcess() {
			throw new Exception("The method or operation is not implemented.");
		}
	}

	/// <summary>
	/// Raised before each pane. PageNo comes from the page's LogicPage and ColorNo is the
	/// zero-based pane index within the page.
	/// </summary>
	[Serializable]
	public class PaneStartArgs : EventArgs {
		public int PageNo { get; set; }

		public int ColorNo { get; set; }

		public string Color { get; set; }
	}

	[Serializable]
	public class PaneReadyArgs : EventArgs {
		public int PageNo { get; set; }
		public int ColorNo { get; set; }
		public string Color { get; set; }
	}

	[Serializable]
	public class PaneReadyEventPlugin : IPlugin, IPluginInit {
		

		public void Initiate(IProcessHost host) {
			host.Starting += (o, a) => {
				FilterChain.Chain(host.Filters(), new Filter());
			};
		}

		public void Shutdown(IProcessHost host) {

		}

		public void Install(IPlugSite site) {
			site.RegisterActSink(this);
		}

		public void Uninstall(IPlugSite site) {

		}



		/// <summary>
		/// Raises pane events through the context while passing every call on. Tracing a page:
		/// InitPage with LogicPage 2, then PaneStart "C", gives (2, "C", 0). PaneReady "C" gives
		/// the same and moves the index to 1, so the next pane is numbered 1. UninitPage resets the
		/// index to 0.
		/// </summary>
		class FirePaneEvent : PageDotEventsWrap {
			public FirePaneEvent(IPageDotEvents inner) : base(inner) { 
			
			}

			/// <summary>
			/// Must be set before the first PaneStart or PaneReady, which fire events through it.
			/// </summary>
			public ContextDict Context { get; set; }
			int _pageNo;
			int _paneNo;

			public override int InitPage(ref PageBmpInfo2 info, string[] colors, object data) {
				_pageNo = (int)info.LogicPage;
				return base.InitPage(ref info, colors, data);
			}

			public override int UninitPage(int pageNo, object data) {
				_paneNo = 0;
				return base.UninitPage(pageNo, data);
			}

			public override int PaneStart(string name, object data) {
				Context.Fire(new PaneStartArgs {
					PageNo = _pageNo,
					Color = name, ColorNo = _paneNo,
				});
				return base.PaneStart(name, data);
			}

			public override int PaneReady(string name, object data) {
				Context.Fire(new PaneReadyArgs {
					PageNo = _pageNo,
					Color = name, ColorNo = _paneNo,
				});
				_paneNo++;
				return base.PaneReady(name, data);
			}
		}

		class Participant : RipParticipant {
			public override int Ordinal {
				get {
					return 0;
				}
			}

			/// <summary>
			/// Wraps whatever events are already registered, which may be none, and puts the
			/// wrapper back under the IPageDotEvents key.
			/// </summary>
			public override void BuildContext(ContextDict context) {
				var events = context.Find<IPageDotEvents>();
				context[typeof(IPageDotEvents)] = new FirePaneEvent(events) { Context = context };
				base.BuildContext(context);
			}
		}

		class Filter : RipFilter {
			public override int Ordinal {
				get {
					return 0x10;
				}
			}

            public override IRipParticipant Init(RipHold rip, IWorkItem item, ContextDict context) {
				var next = base.Init(rip, item,context);
				return FilterChain.Chain(next, new Participant());
			}
		}
	}


    /// <summary>
    /// Carries no data; only its type identifies the event.
    /// </summary>
    [Serializable]
    public class ForcedAbortArgs : EventArgs {

    }

    [Serializable]
	public class PIAbortWithKill : IPluginInit2 {
		public void Install(IProcessHost2 host) {
            // Replaces the IRipFilter2 service at Ordinal with a Filter whose Next is the service
            // built before it.
            ServiceWrapExtension.Wrap<IRipFilter2>(host.Services, Ordinal, (o, next) => {
                return new Filter {
                    Next = (IRipFilter2)next(o),
                };
            });
		}

        class Filter : RipFilter2 {
			public override void Init(RipHold2 rip, IWorkItem item, IKeyedPackager<Type, object> context) {
                // The COM host must implement IComHostRun. If the cast throws, GenericRip2.Start
                // completes the item as Error.
                var host = (IComHostRun)rip.COMHost;
                // Arms an abort timer on the item with the given delay argument. When it fires,
                // the rip's host is told to exit with code 2, any failure of that call is ignored,
                // and ForcedAbortArgs is fired on the context.
                WorkItem.ChainAbortTimer(item, o => {
                    try {
                        host.ForceExit(2);

                    } catch {
                    }
                    context.Fire(new ForcedAbortArgs());
                }, 6413);
                // Forwards only after the timer is armed, so later filters run with the kill
                // already in place.
                base.Init(rip, item, context);
			}
		}

		const int Ordinal = 0;
    }

	public static class RipCtxFindCB {
		/// <summary>
		/// Callbacks keyed by interface GUID, stored under typeof(RipCtxFindCB). The map is created
		/// lazily with capacity 2, so FindCB creates it too, while FindMapCB returns whatever is
		/// stored. An unknown GUID yields null.
		/// </summary>
		public static Dictionary<Guid,object>MapCB(this ContextDict ctx) {
			var map = ctx.FindMapCB();
			if(map == null) {
				map = new Dictionary<Guid, object>(2);
				ctx[typeof(RipCtxFindCB)] = map;
			}
			return map;
		}

		public static Dictionary<Guid, object> FindMapCB(this ContextDict ctx) {
			return (Dictionary<Guid, object>)ctx[typeof(RipCtxFindCB)];
		}

		public static object FindCB(this ContextDict ctx,Guid iid) {
			object cb;
			MapCB(ctx).TryGetValue(iid, out cb);
			return cb;
		}

		/// <summary>
		/// Looks up by typeof(T).GUID, so T must be the interface under which the callback was
		/// stored.
		/// </summary>
		public static T FindCB<T>(this ContextDict ctx) {
			return (T)FindCB(ctx, typeof(T).GUID);
		}
	}

    /// <summary>
    /// Carries no data; only its type identifies the event.
    /// </summary>
    [Serializable]
    public class FilterFailArgs : EventArgs {

    }
}
