using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;

namespace Beldevo.Brabetra.Unit
{
    /// <summary>
    /// 纸张尺寸: 名称(A4)或毫米数({295,200}, {Width:290,Height:210})
    /// </summary>
    [Serializable]
    public sealed class SizeEnum
    {
        private static readonly Dictionary<string, float[]> _named = new Dictionary<string, float[]>(StringComparer.OrdinalIgnoreCase)
        {
            { "A0", new float[] { 841, 1189 } },
            { "A1", new float[] { 594, 841 } },
            { "A2", new float[] { 420, 594 } },
            { "A3", new float[] { 297, 420 } },
            { "A4", new float[] { 210, 297 } },
            { "A5", new float[] { 148, 210 } },
            { "A6", new float[] { 105, 148 } },
            { "B4", new float[] { 250, 353 } },
            { "B5", new float[] { 176, 250 } },
            { "Letter", new float[] { 215.9f, 279.4f } },
            { "Legal", new float[] { 215.9f, 355.6f } },
        };

        private readonly Length _width;
        private readonly Length _height;

        private SizeEnum(float widthMM, float heightMM)
        {
            _width = Length.FromMM(widthMM);
            _height = Length.FromMM(heightMM);
        }

        public Length getWidth()
        {
            return _width;
        }

        public Length getHeight()
        {
            return _height;
        }

        public static SizeEnum getSizeByName(string name)
        {
            string text = name.Trim().TrimStart('{').TrimEnd('}').Trim();
            float[] size;
            if (_named.TryGetValue(text, out size))
            {
                return new SizeEnum(size[0], size[1]);
            }
            var numbers = Regex.Matches(text, @"[0-9]+(\.[0-9]+)?");
            if (numbers.Count != 2)
            {
                throw new ArgumentException("Unknown page size: " + name, "name");
            }
            return new SizeEnum(
                float.Parse(numbers[0].Value, CultureInfo.InvariantCulture),
                float.Parse(numbers[1].Value, CultureInfo.InvariantCulture));
        }
    }
}
