/*
 * Factories for IExecItem: wrap a bare item as persist over miniP, optionally saving at once, or
 * rebuild an item from a stream.
 */
namespace Beldevo.Workflow.Process
{
using System.IO;
using System.Runtime.Serialization;

using Ghost;
using Ghost.Persist;
using Process.Cloaks;

/// <summary>
/// 工作项
/// </summary>
[System.Diagnostics.DebuggerStepThrough]
public class ExecItemAct
{

/// <summary>
/// 包裹逻辑
/// </summary>
public static IExecItem Wrapping(IExecItem ghost)
{
	IExecItem skin = 
		new ExecItem_persist(
			new ExecItem_miniP(ghost)
			);
	// Init receives both the bare object and the outer wrapper before the wrapper is returned.
	ProxyInit.Init(ghost, skin);
	return skin;
}

/// <summary>
/// 包裹逻辑并立即保存
/// </summary>
public static IExecItem WrapSave(IExecItem ghost)
{
	IExecItem skin = 
		new ExecItem_persist(
			new ExecItem_miniP(ghost)
			);
	// After Init, the skin's Persist object is cast to PersistCloak and its Update is called
	// before the skin is returned.
	ProxyInit.Init(ghost, skin);
	((PersistCloak)((Beldevo.PlatformServices.Persist.IPersistable)skin).Persist).Update();
	return skin;
}

public static IExecItem Activate(Stream s, IFormatter f)
{
	IExecItem persist = new ExecItem_persist(s, f);
	// Stream path passes null as the bare object, since the content comes from the stream.
	ProxyInit.Init(null, persist);
	return persist;
}

public static IExecItem Activate(IExecStep step, object origin)
{
	// A new item is always wrapped and saved at once through WrapSave.
	IExecItem g = new ExecItem(step, origin);
	return WrapSave(g);
}

}

}
