/*
 * Holds preview progress as a fraction and raises Updated, with null event args, each time it is
 * set.
 */
using System;

namespace Beldevo.Brabetra.JTP.Norm
{
    public class PrevMeter
    {
        public event EventHandler Updated;

        private void FireUpdated()
        {
            if (Updated != null) Updated(this, null);
        }

        private float _val = 0;

        /// <summary>
        /// 转换为整数进度
        /// </summary>
        public int Progress()
        {
            return (int)(_val * 100);
        }

        /// <summary>
        /// 更新进度
        /// </summary>
        /// <param name="finish">已完成个数</param>
        /// <param name="total">总个数</param>
        public void Progress(int finish, int total)
        {
            _val = finish;
            // This is float division because _val is a float: 3 of 4 gives 0.75, which Progress()
            // reads back as 75.
            _val /= total;
            FireUpdated();
        }

    }
}
