/*
 * Hosts the per-session client endpoint and gates it behind a challenge-response logon. ExtMain
 * opens the service host and closes it on server shutdown. It registers ElecrocService wrapped in
 * a UserContextHandler. Each session starts with a LogonHandler. The first request gets a random
 * challenge, and the second must answer it. On success Inner is swapped for the real service,
 * obtained under the user's context. From then on the wrapper replays that principal around every
 * call.
 */
using System;
using System.Diagnostics;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using Brabetra.Cache;
using Brabetra.PageSubstitute;
using Beldevo.Collections;
using System.Security.Principal;
using System.ServiceModel;

namespace Beldevo.Brabetra.Client
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class WebPoint : IElecrocClient
    {
        #region static
        static void ExtMain(IKeyedFactory<Type, object> hub)
        {
            //打开客户端服务的端点
            var host = new ServiceHost(typeof(WebPoint));
            host.Open();
            //监听透明服务关闭通知
            hub.Connect<ServerShutdownArgs>((o, a) =>
            {
                // Close errors are swallowed so shutdown handling continues.
                try { host.Close(TimeSpan.FromSeconds(13)); }
                catch { }
            });
            //注册实际服务实例
            hub.Register<IElecrocClient>(o => new ElecrocService());
            //注册用户上下文包装器
            hub.Wrap<IElecrocClient>(512, (o, call) => new UserContextHandler { Inner = (IElecrocClient)call(o) });
        }
        #endregion

        public WebPoint()
        {
            this.Inner = new LogonHandler
            {
                Fail = user => Debug.WriteLine(user.Name + " logon failed"),
                Logon = user =>
                {
                    using (new UserContext(user.UserID))
                    {
                        // Find runs inside the user's context because the wrapper's constructor
                        // captures Thread.CurrentPrincipal at this moment.
                        this.Inner = ExtPoint.Services.Find<IElecrocClient>();
                    }
                },
            };
        }

        public IElecrocClient Inner
        {
            get;
            private set;
        }

        //每一个会话开始前，首先执行登录逻辑
        private class LogonHandler : IElecrocClient
        {
            /// <summary>
            /// Holds the challenge between the first and second request; null means the next
            /// request gets a new one.
            /// </summary>
            private byte[] Random;
            public Action<UserClass> Logon { get; set; }
            public Action<UserClass> Fail { get; set; }

            public ServerReturn Request(ClientRequest req)
            {
                //第一次请求时返回随机字符串
                if (this.Random == null)
                {
                    this.Random = new byte[16];
                    using (var rng = RandomNumberGenerator.Create())
                    {
                        rng.GetBytes(this.Random);
                    }
                    // The first request's content is ignored; only the challenge is returned.
                    return new RetString { Value = Convert.ToBase64String(this.Random) };
                }

                //第二次请求时进行登录检查
                var logon = (LogonReq)req;
                using (var db = DBContext.Default())
                {
                    var u = db.LoadUser(logon.Name);
                    // The expected answer is Base64 of SHA-256 over the 16 challenge bytes
                    // followed by the UTF-8 password bytes.
                    var passwd = Encoding.UTF8.GetBytes(u.Password);
                    var buf = new byte[passwd.Length + this.Random.Length];
                    Array.Copy(this.Random, buf, this.Random.Length);
                    Array.Copy(passwd, 0, buf, this.Random.Length, passwd.Length);
                    using (var sha256 = SHA256.Create())
                    {
                        if (Convert.ToBase64String(sha256.ComputeHash(buf)) == logon.Password)
                        {
                            this.Logon(u);
                            return new RetInt { Value = u.UserID };
                        }
                        else
                        {
                            // After a failure the next request receives a fresh challenge, so a
                            // new attempt cannot reuse the old one.
                            this.Random = null;
                            this.Fail(u);
                            return ContractExtension.Throw(new LogonFault());
                        }
                    }
                }
            }

            public void PostRequest(ClientRequest req)
            {
                // One-way posts are rejected until logon has replaced this handler.
                throw new NotSupportedException();
            }
        }

        //----------------用户服务实现---------------------------------------------

        //以登录用户的身份包装用户请求
        private class UserContextHandler : IElecrocClient
        {
            System.Security.Principal.IPrincipal Principal;
            public UserContextHandler()
            {
                this.Principal = Thread.CurrentPrincipal;
                // Requires a principal to be set when the wrapper is built.
                if (this.Principal == null) throw new InvalidOperationException();
            }

            public IElecrocClient Inner { get; set; }

            public ServerReturn Request(ClientRequest req)
            {
                using (new UserContext(this.Principal))
                {
                    return this.Inner.Request(req);
                }
            }

            public void PostRequest(ClientRequest req)
            {
                using (new UserContext(this.Principal))
                {
                    this.Inner.PostRequest(req);
                }
            }
        }

        //-----------具体服务信息查询----------
        public ServerReturn Request(ClientRequest req)
        {
            // Before logon this reaches LogonHandler; afterwards it reaches the wrapped user
            // service.
            return this.Inner.Request(req);
        }

        public void PostRequest(ClientRequest req)
        {
            this.Inner.PostRequest(req);
        }

        
    }
}
