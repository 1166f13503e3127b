namespace TMPro {
    /// <summary>
    /// Render sets all eight low bits and DontRender clears them.
    /// </summary>
    public enum TextRenderFlags { // Used to allow user to specify additional components to be included in TMP Object
        DontRender = 0x0,
        Render = 0xFF
    }

    // Tags
    public enum TagType // Define type of tags
    {
        /// <summary>
        /// Values are powers of two: 1, 2 and 4.
        /// </summary>
        None = 0,
        NumericalValue = 1,
        StringValue = 2,
        ColorValue = 4,
    }

    public enum TagUnits {
        Pixels = 0,
        FontUnits = 1,
        Percentage = 2
    }
}
