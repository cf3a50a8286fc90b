namespace dwmGlassBar
{
    /// <summary>
    /// The kinds of item; each has its own strip image in the renderer.
    /// </summary>
    public enum GlassBarItemType {
        Normal,
        Main
    }
}
