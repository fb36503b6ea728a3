// Temporary, until the engine stand-in's EngineHost.NextFrame lands: runs the callback at once.
internal static class StubLater
{
    public static void NextFrame(System.Action a)
    {
        a();
    }
}
