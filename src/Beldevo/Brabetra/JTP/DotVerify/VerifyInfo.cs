using Beldevo.Workflow.Process.RIP.Ticket;
using System;
using System.Collections.Generic;

namespace Beldevo.Brabetra.JTP.DotVerify
{
    /// <summary>
    /// save verify info
    /// </summary>
    [Serializable]
    public class VerifyInfo
    {
        protected RipDict _Dict;
        protected Dictionary<string,string> _ColorMD5s;
        protected DateTime _Date;

        public RipDict RipParam
        {
            set { this._Dict = value; }
            get { return this._Dict; }
        }

        public VerifyInfo()
        {
            this._Dict = new RipDict();
            this._ColorMD5s = new Dictionary<string, string>();
            // Records the local time at construction.
            this._Date = DateTime.Now;
        }

        public Dictionary<string, string> GetColorMD5s()
        {
            return this._ColorMD5s;
        }
        /// <summary>
        /// get cheksum by colorname
        /// </summary>
        /// <param name="ColorName"></param>
        /// <returns></returns>
        public string GetColorMD5(string ColorName)
        {
            // A missing color yields string.Empty, not null.
            if (_ColorMD5s.ContainsKey(ColorName))
                return _ColorMD5s[ColorName];
            else
                return string.Empty;
        }
        /// <summary>
        /// add a colorMD5 
        /// </summary>
        /// <param name="ColorName">if colorname exists, replace or not is decid by flag param "replace"</param>
        /// <param name="MD5"></param>
        /// <param name="replace">if colorname exists ,replace or not</param>
        public void AddColorMD5(string ColorName, string MD5, bool replace)
        {
            // With replace false, the first MD5 stored for a color is kept. A null ColorName
            // throws ArgumentNullException from the dictionary.
            if (_ColorMD5s.ContainsKey(ColorName))
            {
                if(replace)
                    _ColorMD5s[ColorName] = MD5;
            }
            else
                _ColorMD5s.Add(ColorName, MD5);
        }
    }
}
