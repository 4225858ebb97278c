/*
 * Serializable instance that wraps a ResHandleRDT in a ResHoldSync, with itself as the handle's
 * Outer and an idle time of one minute. The handle reads its module name from this object's
 * ModuleName, and IdleTime reads and writes the handle's value directly.
 */
using Beldevo.Color;
using Beldevo.Workflow.Resource;
using System;

namespace Beldevo.Workflow.Resource.RDT
{
    [Serializable]
    public class ResRDTMean : ResInstMean<ResHandleRDT>, IResInstRDT
    {
        public ResRDTMean()
        {
            Resource = new ResHoldSync(new ResHandleRDT
            {
                Outer = this,
                IdleTime = TimeSpan.FromMinutes(1)
            });
        }

        /// <summary>
        /// RDT模块的名称
        /// </summary>
        public string ModuleName { get; set; }

        public TimeSpan IdleTime
        {
            get { return Inner.IdleTime; }
            set { Inner.IdleTime = value; }
        }
    }
}
