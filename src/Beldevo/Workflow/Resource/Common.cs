/*
 * Backed by uint because values such as 0xffff0001 exceed the int range. NoError is zero.
 */
using System;

namespace Beldevo.Workflow.Resource
{
	[Serializable]
	public enum ResErrCode : uint
	{
		NoError = 0x0000,

		FailLoad = 0xffff0001,

		/// <summary>
		/// 需要重新连接资源管理器.
		/// </summary>
		DCOMBroken = 0xffff0002
	}
}
