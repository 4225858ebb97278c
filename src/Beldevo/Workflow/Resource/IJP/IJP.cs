using Beldevo.Workflow.Document;
using Beldevo.Interop;
using Beldevo.Workflow.Resource;
using Beldevo.Color;
using Beldevo.Color.IJP;

namespace Beldevo.Workflow.Resource.IJP
{
    /// <summary>
    /// Values are not contiguous and GRAY is -1, so a cast from an int may not match any member.
    /// </summary>
    internal enum DEVICECOLORMODE
    {
        DeviceColorMode_GRAY = -1,
        DeviceColorMode_CMYK = 4,	/* order KYMC, first print Black, bottom of plate is Black */
        DeviceColorMode_CMYKLCLM = 6,	/* not commom, USED FOR FORSTER Rs600 */
        DeviceColorMode_CMYKLCLMLK = 7,
        DeviceColorMode_CMYKLCLMLKLLK = 8,
        DeviceColorMode_CMYKLCLMLKLLKGO = 10
    }
}
