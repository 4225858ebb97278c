namespace FenneTec.Interfaces
{
    /// <summary>
    /// One step of the eCO print pipeline
    /// </summary>
    public interface IAction
    {
        bool Execute(object obj, out object outObj);

        bool Execute(object obj, out object outObj, out string outobj2);
    }
}
