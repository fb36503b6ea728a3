using com.zaltelio.standards;

/// <summary>
/// Remembers, across scene loads, that the deck editor or the tavern was opened from the arena and
/// should go back there when closed.
/// </summary>
public class SceneHandler : Singleton<SceneHandler>
{
    public bool CanReturnToArena { get; set; }
}
