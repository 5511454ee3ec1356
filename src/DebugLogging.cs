/// <summary>
/// Which kinds of debug output a class writes; DebugTypes.None writes nothing.
/// </summary>
public class DebugLogging
{
    public enum DebugTypes
    {
        None,
        All
    }

    public DebugTypes debugType;

    public DebugLogging(DebugTypes _debugType)
    {
        debugType = _debugType;
    }
}
