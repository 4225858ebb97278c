/*
 * Factories for IExecution: wrap a bare execution as persist over miniP, optionally saving at
 * once, or rebuild one from a stream.
 */
namespace Beldevo.Workflow.Process
{
using System.IO;
using System.Runtime.Serialization;

using Ghost;
using Ghost.Persist;
using Beldevo.Workflow.Process.Cloaks;

/// <summary>
/// 流程
/// </summary>
[System.Diagnostics.DebuggerStepThrough]
public class ExecutionAct
{

/// <summary>
/// 包裹逻辑
/// </summary>
public static IExecution Wrapping(IExecution ghost)
{
	IExecution skin = 
		new Execution_persist(
			new Execution_miniP(ghost)
			);
	ProxyInit.Init(ghost, skin);
	return skin;
}

/// <summary>
/// 包裹逻辑并立即保存
/// </summary>
public static IExecution WrapSave(IExecution ghost)
{
	IExecution skin = 
		new Execution_persist(
			new Execution_miniP(ghost)
			);
	// After Init, the skin's Persist object is cast to PersistCloak and Update is called before
	// returning.
	ProxyInit.Init(ghost, skin);
	((PersistCloak)((Beldevo.PlatformServices.Persist.IPersistable)skin).Persist).Update();
	return skin;
}

public static IExecution Activate(Stream s, IFormatter f)
{
	IExecution persist = new Execution_persist(s, f);
	// Passes null as the bare object, since the content comes from the stream.
	ProxyInit.Init(null, persist);
	return persist;
}

public static IExecution Activate(IWorkflow tree)
{
	// A new execution is always wrapped and saved immediately.
	IExecution g = new Execution(tree);
	return WrapSave(g);
}

}

}
