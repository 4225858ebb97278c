/*
 * Forwards conversion, cancellation, health and font-reset calls to the IResInstNorm instance set
 * through InnerResourceNorm. ResNorm assigns itself there during loading.
 */
using System;
using Beldevo.Workflow.Resource;
using Beldevo.Workflow.Process.Divide;
using Beldevo.PDF.Creator;
using Beldevo.Interop;
using Beldevo.PDF;
using Beldevo.Workflow;

namespace Beldevo.Workflow.Resource.Normalizer
{
	/// <summary>
	/// 标准转换服务资源的COM包装基类
	/// 将调用转发到内部的标准转换资源实例
	/// </summary>
    [Serializable]
	public abstract class NormComWrapper : BaseResInst2 
	{
		IResInstNorm m_resNorm;

		#region IPDFCreatorFace 成员

        public uint Process(ref NormItem item)
        {
            // The Persist state is taken before the COM conversion and restored in finally, so it
            // is put back even when Process throws.
            object obj = Beldevo.PlatformHelper.Persist.Leave();
            try
            {
                return m_resNorm.COM_NormFace.Process(ref item);
            }
            finally
            {
                Beldevo.PlatformHelper.Persist.Enter(obj);
            }
        }

        public uint Cancel()
        {
            return m_resNorm.COM_NormFace.Cancel();
        }

        public uint Broken
        {
            get
            {
                try
                {
                    return m_resNorm.COM_NormFace.Broken;
                }
                catch
                {
                    // Any exception while reading Broken reports 1. ResNorm.Alive treats every
                    // nonzero value as not alive.
                    return 1u;
                }
            }
        }

        #endregion

		#region IPDFCreatorFont

		public int ResetFont( bool bSupportTrueType,string strSrcPath )
		{
			// The flag becomes 1 or 0, and the path is passed first, matching ResetFonts' argument
			// order.
			return (int)m_resNorm.COM_NormFont.ResetFonts( strSrcPath,bSupportTrueType?1:0 );
		}
		#endregion

		#region 内部支持

		public IResInstNorm InnerResourceNorm
		{
			set{ m_resNorm = value; }
		}

		#endregion
	}
}
