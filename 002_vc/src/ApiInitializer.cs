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
}
