/*
 * Serializable enum of four keys, running from Creator to CreateTime.
 */
using System;

namespace Beldevo.Workflow.Workspace
{
	[Serializable]
	public enum BoundKey
	{
		Creator,
		Description,
		Expiration,
		CreateTime,
	}
}
