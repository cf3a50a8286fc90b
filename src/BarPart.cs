namespace dwmGlassBar
{
    /// <summary>
    /// The pieces of the bar: the two end caps, the centre piece under a Main item and the body.
    /// </summary>
    public enum BarPart {
        Left,
        Right,
        Center,
        Thumb
    }
}
