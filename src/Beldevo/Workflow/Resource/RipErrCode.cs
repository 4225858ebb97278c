/*
 * Defines RIP error codes: NoError equals COMRetCode.SUCCESS, FailLoad is 0xFFFF0001, and
 * DCOMBroken follows it as 0xFFFF0002.
 */
using System;
using Beldevo.Interop;

namespace Beldevo.Workflow.Resource
{
	/// <summary>
	/// 资源标识的描述资源实体状态
	/// </summary>
	/// <remarks>
	/// <para>为了便于资源状态的描述，加之状态标识的编码总是形如0X0000****，将RIP的状态码的高位设为1。</para>
	/// </remarks>
	[Serializable]
	public enum RipErrCode: uint
	{
	    NoError = COMRetCode.SUCCESS,
		FailLoad = 0xFFFF0001u,
		DCOMBroken
	}

}
