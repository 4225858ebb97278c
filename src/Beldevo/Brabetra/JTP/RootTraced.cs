/*
 * Event arguments carrying an exception and a text prefix that starts as "Broken: ".
 */
using System;

namespace Beldevo.Brabetra.JTP
{
    [Serializable]
    public class BrokenEventArgs : EventArgs
    {
        public BrokenEventArgs(Exception e)
        {
            Exp = e;
            Prefix = "Broken: ";
        }

        public string Prefix { get; set; }

        public Exception Exp { get; private set; }
    }
}
