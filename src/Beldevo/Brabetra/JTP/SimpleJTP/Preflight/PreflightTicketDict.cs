using System;
using System.Collections.Generic;

namespace Beldevo.Brabetra.JTP.SimpleJTP.Preflight
{
    /// <summary>
    /// 票据中启用的预飞规则的说明文字, 按信息码(ErrorType)索引; 报告转换时据此填写每条结果的规则
    /// </summary>
    [Serializable]
    public class PreflightTicketDict
    {
        private readonly Dictionary<int, string> _rules = new Dictionary<int, string>();

        /// <summary>记下一条规则的说明(同一类别以后记的为准)</summary>
        public void Add(int errorID, string rule)
        {
            _rules[errorID] = rule;
        }

        /// <summary>信息码对应规则的说明; 票据中没有该规则时为空串</summary>
        public string GetErrorInfoFromErrorID(uint errorID)
        {
            string rule;
            return _rules.TryGetValue((int)errorID, out rule) ? rule : string.Empty;
        }
    }
}
