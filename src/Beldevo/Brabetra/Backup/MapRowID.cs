using System.Collections.Generic;

namespace Beldevo.Brabetra.Backup
{
    /// <summary>
    /// 恢复时表 T 的行号映射: 备份中的 ID → 恢复后的 ID
    /// </summary>
    public class MapRowID<T>
    {
        public MapRowID()
        {
            Map = new Dictionary<int, int>();
        }

        public Dictionary<int, int> Map { get; private set; }
    }
}
