namespace TelviLix.Injections
{
    /// <summary>
    /// Tells whether the running app is a development build.
    /// </summary>
    public interface IBuildEnv
    {
        bool IsDev();
    }
}
