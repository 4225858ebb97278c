namespace System.Runtime.CompilerServices
{
    /// <summary>
    /// An empty class that will exist in the output when the C#
    /// compiler emits an IL assembly. The compiler will emit code
    /// that will implement the ExtensionAttribute in most common
    /// usage scenarios where the C# language or compiler can not
    /// do so already. (such as LINQ scenarios) If the output already
    /// has this class, however, it will be left alone. It is safe
    /// to use this class!
    /// </summary>
    public class ExtensionAttribute : Attribute { }
}
