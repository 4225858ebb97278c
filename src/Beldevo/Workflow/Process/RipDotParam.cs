using System;

namespace Beldevo.Workflow.Process
{
    /// <summary>
    /// 点文件的输出参数(步骤上下文中): 镜像、负片、不输出空白版、旋转(90 度的倍数)
    /// </summary>
    [Serializable]
    public class RipDotParam
    {
        public bool Mirror { get; set; }

        public bool Negate { get; set; }

        public bool NoBlank { get; set; }

        public int Rotate { get; set; }
    }
}
