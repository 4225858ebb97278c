using System;

namespace Beldevo.PlatformServices
{
    /// <summary>
    ///     The entrance of a platform: makes its host the current thread's
    ///     <see cref="Platform.Host"/> and gives the former one back on leaving.
    /// </summary>
    [Serializable]
    public sealed class EnterPlatform
    {
        private Platform _host;

        public EnterPlatform(Platform host)
        {
            _host = host;
        }

        public Platform Host
        {
            get { return _host; }
        }

        public object[] Enter()
        {
            object[] origin = new object[] { Platform.Host };

            Platform.SetCurrent(_host);
            return origin;
        }

        public void Leave(object[] origin)
        {
            Platform.SetCurrent((Platform)origin[0]);
        }
    }
}
