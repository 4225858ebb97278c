using System.Collections.Generic;
using System.Linq;

namespace Beldevo.Brabetra
{
    /// <summary>
    /// 一个用户(一行 Account)
    /// </summary>
    public class UserClass
    {
        public int UserID { get; set; }

        public string Name { get; set; }

        public string Password { get; set; }
    }

    public static class UserDBExtension
    {
        /// <summary>按用户名读取用户; 没有则抛 KeyNotFoundException</summary>
        public static UserClass LoadUser(this DBContext db, string name)
        {
            var row = db.Context.Accounts.FirstOrDefault(o => o.UserName == name);
            if (row == null)
            {
                throw new KeyNotFoundException("No user " + name);
            }
            return new UserClass { UserID = row.UserID, Name = row.UserName, Password = row.UserPassword };
        }
    }
}
