using System;
using System.Collections.Generic;

namespace Beldevo.Brabetra
{
    /// <summary>
    /// 专色列表：按名字保存专色（同名后加入的替换先加入的），按加入顺序由 get_next 逐个取出
    /// </summary>
    [Serializable]
    public class SpotListImp : ISpotList
    {
        private readonly List<SpotRec> _spots = new List<SpotRec>();
        private int _next;

        public void AddSpot(SpotRec spot)
        {
            int at = IndexOf(spot.name);
            if (at < 0)
                _spots.Add(spot);
            else
                _spots[at] = spot;
        }

        public bool HasSpot(string name)
        {
            return IndexOf(name) >= 0;
        }

        public SpotRec this[string name]
        {
            get
            {
                int at = IndexOf(name);
                if (at < 0)
                    throw new KeyNotFoundException(name);
                return _spots[at];
            }
        }

        private int IndexOf(string name)
        {
            return _spots.FindIndex(o => string.Equals(o.name, name, StringComparison.Ordinal));
        }

        #region ISpotList

        public int count
        {
            get { return _spots.Count; }
        }

        public void get_next(out string pbstrName, out float fC, out float fM, out float fY, out float fK, out float fAngle, out bool pisOutput)
        {
            SpotRec spot = _spots[_next];
            _next = (_next + 1) % _spots.Count;
            pbstrName = spot.name;
            fC = spot.c;
            fM = spot.m;
            fY = spot.y;
            fK = spot.k;
            fAngle = spot.angle;
            pisOutput = spot.output;
        }

        public void reset()
        {
            _next = 0;
        }

        #endregion
    }
}
