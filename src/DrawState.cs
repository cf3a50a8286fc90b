namespace dwmGlassBar
{
    /// <summary>
    /// The states an item is drawn in; the value is the row of the state's band in a strip image.
    /// </summary>
    public enum DrawState {
        Normal,
        Hot,
        Pushed,
        Disabled
    }
}
