namespace WhaleLibrary.View.Controls
{
    /// <summary>
    /// The same control under the name that NormalGameDialog uses.
    /// </summary>
    public class EngineSelectControl : WhaleWatcher.View.Controls.EngineSelectControl
    {
    }
}
