using System.Runtime.InteropServices;

internal class ApiInitializer
{
    public static ApiInitializer instance;
    /// <summary>
    /// Holds the result of the most recent LoadEngine call, which is the value Loaded reports.
    /// </summary>
    public static bool bOK;
    static ApiInitializer()
    {
        instance = new ApiInitializer();
        bOK = false;
        bOK = Module1.LoadEngine();
    }

    public ApiInitializer()
    {
        bOK = Module1.LoadEngine();
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public static bool Loaded()
    {
        return bOK;
    }

    /// <summary>
    /// The module's start: runs when the library loads, which builds the instance.
    /// </summary>
    [System.Runtime.CompilerServices.ModuleInitializer]
    internal static void Start()
    {
        Loaded();
    }
}

namespace System.Runtime.CompilerServices
{
    /// <summary>
    /// net48 lacks this attribute; the compiler recognises it by name.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, Inherited = false)]
    internal sealed class ModuleInitializerAttribute : Attribute
    {
    }
}
