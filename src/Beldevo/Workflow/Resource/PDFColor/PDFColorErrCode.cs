/*
 * Unsigned status codes, where zero is success and the others mark load or DCOM failure.
 */
using System;

namespace Beldevo.Workflow.Resource.PDFColor
{
    [Serializable]
	public enum PDFColorErrCode : uint
	{
		NoError           = 0,
		FailLoad          = 0xFFFF0001,
		DCOMBroken        = 0xFFFF0002,
	};
}
