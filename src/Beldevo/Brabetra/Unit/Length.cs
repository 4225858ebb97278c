using System;

namespace Beldevo.Brabetra.Unit
{
    /// <summary>
    /// 长度, 以点(1/72 英寸)计, 与 PDF 的页面框一致
    /// </summary>
    [Serializable]
    public sealed class Length
    {
        private readonly float _points;

        private Length(float points)
        {
            _points = points;
        }

        public static Length FromMM(float mm)
        {
            return new Length(mm * 72f / 25.4f);
        }

        public float getValue()
        {
            return _points;
        }
    }
}
