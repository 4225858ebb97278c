namespace FenneTec.Entities
{
    /// <summary>
    /// Coc信息
    /// </summary>
    public class Coc : BasePdfMessage
    {

    }
}
