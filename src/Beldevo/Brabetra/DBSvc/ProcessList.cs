namespace Beldevo.Brabetra.DBSvc
{
    /// <summary>
    /// 工艺列表的查询: 工艺(Process)连同其操作(Oper)的一行, 列名如 DBSvc.Process 所读
    /// </summary>
    public static class ProcessList
    {
        private const string Select =
            "select Process.ProcessID, Oper.OperID, Oper.JTPID, Process.JobID, Process.FromWhich, Process.SubmitTime, " +
            "Oper.OverTime, Process.EndTime, Process.Priority, Oper.Status, Process.CancelTag, Process.ErrorTag, Process.FinishTag " +
            "from Process left join Oper on Oper.ProcessID = Process.ProcessID ";

        /// <summary>
        /// 以条件 where("where Process.ProcessID=...")组成查询
        /// </summary>
        public static string BuildQuery(string where)
        {
            return Select + where;
        }

        /// <summary>
        /// 作业删除后调用; 这里每次查询都读数据库, 没有要刷新的缓存
        /// </summary>
        public static void refreshMap()
        {
        }
    }
}
