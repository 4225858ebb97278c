using System;
using System.Linq;

namespace Beldevo.Brabetra.JTP
{
    public static class JTPDBExtension
    {
        /// <summary>
        /// 登记的全部JTP
        /// </summary>
        public static JTPClass[] LoadJTP(this DBContext db)
        {
            return db.Context.JTPs.ToList().Select(o => new JTPClass(o)).ToArray();
        }
    }
}
