namespace Beldevo.Brabetra.Util
{
    public interface IWhitePointFetcher
    {
        /// <summary>
        /// 获取白点值
        /// </summary>
        /// <param name="machine">机器名</param>
        /// <param name="deviceName">设备名</param>
        /// <returns>白点值(3个)</returns>
        float[] GetWhitePointValue(string machine, string deviceName, string colorSolutionPath);
    }
}
