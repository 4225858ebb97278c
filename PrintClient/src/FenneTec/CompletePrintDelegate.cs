namespace FenneTec
{
    /// <summary>
    /// A print run asynchronously; its result and what it returns
    /// </summary>
    public delegate bool CompletePrintDelegate(out object result);
}
