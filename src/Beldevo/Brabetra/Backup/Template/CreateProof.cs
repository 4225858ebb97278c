namespace Beldevo.Brabetra.Backup.Template
{
    /// <summary>
    /// 以传票模板创建打样流程(RestoreEnum.CreateProof): 模板与传票模板相同(TicketBackup 保存), 恢复由子类完成
    /// </summary>
    public abstract class CreateProof : ITicketBackup
    {
        public virtual void Backup(int jobID, string path, string Creator, string CreateTime)
        {
            new TicketBackup().Backup(jobID, path, Creator, CreateTime);
        }

        public abstract void Restore(int jobID, string path, int xOffset, int yOffset, params object[] obj);
    }
}
