/*
 * Wraps one job ID for client code: it fetches the TicketClass of the job on demand, takes and
 * releases a lock on it through a LockWrapper, and builds the folder paths of the job. _lock
 * records the level held, so ReleaseService and the finalizer release only when a level other than
 * None is held.
 */
using System;
using ElecrocServer.Util;
using System.Threading;
using Beldevo.Brabetra.Util;
using SolvoVio;
using System.Xml.Serialization;
using Beldevo.MixCom;
using Beldevo.Interop;

using TIFFINFOLib;

namespace Beldevo.Brabetra.JobSvc
{
    /// <summary>
    /// JobService类的客户端基类
    /// </summary>
	public class JobService
	{
        #region 字段与属性

        protected LockWrapper _lockWrapper;
        protected int _jobID;
        public int JobID
        {
            get { return _jobID; }
        }
        protected Beldevo.Brabetra.JobSvc.TicketSvc.LockLevel _lock = Beldevo.Brabetra.JobSvc.TicketSvc.LockLevel.None;

        protected TicketClass _ticket;
        public TicketClass Ticket
        {
            // Fetched from SolvoVio.Instance.JobLock on first access and cached, so later reads
            // return the same object.
            get
            {
                if (_ticket == null)
                    _ticket = SolvoVio.Instance.JobLock(_jobID);
                return _ticket;
            }
        }
        #endregion
        #region ServiceLock
        /// <summary>
        /// 申请一个Job对象操作，注意长时间持有Lock将会对系统性能影响，所以当不使用时应该释放该Lock。
        /// </summary>
        /// <param name="level"></param>
        public void AcquireService(Beldevo.Brabetra.JobSvc.TicketSvc.LockLevel level)
        {
            AcquireService(level, -1);
        }
        public void AcquireService(Beldevo.Brabetra.JobSvc.TicketSvc.LockLevel level, int time)
        {
            // The wrapper is kept for ReleaseService and the finalizer; a second call replaces the
            // stored wrapper.
            _lockWrapper = Ticket.AcquireService(level, time);
            _lock = level;
        }
        public void ReleaseService()
        {
            if (_lock != Beldevo.Brabetra.JobSvc.TicketSvc.LockLevel.None)
            {
                _lockWrapper.ReleaseLock();
                _lock = Beldevo.Brabetra.JobSvc.TicketSvc.LockLevel.None;
            }
        }
        public Beldevo.Brabetra.JobSvc.TicketSvc.LockLevel ServiceLevel
        {
            get { return _lock; }
        }
        /// <summary>
        /// 判断本Job是否已经持有Ticket申请到相当的操作权利
        /// </summary>
        /// <param name="level">需要的Level</param>
        public void AssertLock(Beldevo.Brabetra.JobSvc.TicketSvc.LockLevel level)
        {
            // Relies on the declared order of the LockLevel values: a held level that compares
            // lower than the requested one throws.
            if (_lock < level)
                throw new Exception("Lock level too low to perform operation !");
        }
        #endregion

        #region 一些路径属性
        public string PathRoot
        {
            get
            {
                return SolvoVio.JobPath(_jobID);
            }
        }
        public string PagePath
        {
            get
            {
                // Appended with no separator, so PathRoot must end with one for this to name a
                // subfolder.
                return PathRoot + "Pages";
            }
        }

        public string SurfacePath
        {
            get
            {
                return PathRoot + "Surfaces";
            }
        }
        #endregion
        public JobService(int JobID)
        {
            _jobID = JobID;
        }
        ~JobService()
        {
            // Releases a lock still held when the object is collected; ReleaseService resets _lock
            // to None, so a lock released explicitly is not released again here.
            if (_lock != Beldevo.Brabetra.JobSvc.TicketSvc.LockLevel.None)
                _lockWrapper.ReleaseLock();
        }
	}
}
