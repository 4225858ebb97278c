/*
 * Device colour modes with explicit values: DeviceGray is -1 and the others range from 4 to 10.
 */
namespace Beldevo.Brabetra.JTP.Proof.JDF
{
    public enum ColorMode
    {
        DeviceGray = -1,
        DeviceCMYK = 4,
        DeviceColorMode_CMYKLCLM = 6,
        DeviceColorMode_CMYKLCLMLK = 7,
        DeviceColorMode_CMYKLCLMLKLLK = 8,
        DeviceColorMode_CMYKLCLMLKLLKGO = 10,
    }
}
