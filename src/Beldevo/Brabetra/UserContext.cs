using System;
using System.Security.Principal;
using System.Threading;

namespace Beldevo.Brabetra
{
    /// <summary>
    /// 当前线程上处理请求的用户，由线程的身份(Thread.CurrentPrincipal)携带：
    /// using (new UserContext(userID)) { ... UserContext.UserID() ... }
    /// </summary>
    public class UserContext : IDisposable
    {
        private const string UserIdentityType = "Brabetra";

        private readonly IPrincipal _outer;
        private bool _disposed;

        public UserContext(int userID)
            : this(new GenericPrincipal(new GenericIdentity(userID.ToString(), UserIdentityType), new string[0]))
        {
        }

        /// <summary>
        /// 以保存的身份（如登录时线程的身份）处理请求
        /// </summary>
        public UserContext(IPrincipal principal)
        {
            _outer = Thread.CurrentPrincipal;
            Thread.CurrentPrincipal = principal;
        }

        /// <summary>
        /// 当前用户的ID；线程上没有用户时为0（服务器自身）
        /// </summary>
        public static int UserID()
        {
            IPrincipal principal = Thread.CurrentPrincipal;
            int userID;
            if (principal != null && principal.Identity.AuthenticationType == UserIdentityType
                && int.TryParse(principal.Identity.Name, out userID))
                return userID;
            return 0;
        }

        public void Dispose()
        {
            if (_disposed)
                return;
            _disposed = true;
            Thread.CurrentPrincipal = _outer;
        }
    }
}
