namespace TMPro {
    /// <summary>
    /// Values are explicit, so reordering the members does not change them.
    /// </summary>
    public enum MaskingTypes {
        MaskOff = 0, // No masking applied.
        MaskHard = 1, // Basic Masking applied. Includes RectMask2D and 3D Masking.
        MaskSoft = 2 // Soft Masking Applied.
    }

    public enum MaskingOffsetMode {
        Percentage = 0, // Margins are treated as a percentage of width / height of the text object.
        Pixel = 1 // Margins are treated in pixel units.
    }

    /// <summary>
    /// Values are implicit, 0 to 3 in declaration order; reordering renumbers them.
    /// </summary>
    public enum TextureMappingOptions {
        Character, // Texture is applied to each character individually.
        Line, // Texture is applied to each line of text.
        Paragraph, // Texture is applied to entire content.
        MatchAspect // Texture mapping is based on matching aspect ratios.
    }

    /// <summary>
    /// Values are explicit; Normal, at 0, is the default order.
    /// </summary>
    public enum VertexSortingOrder {
        Normal = 0,
        Reverse = 1,
        Depth = 2
    }

    /// <summary>
    /// Overflow is 0 and therefore the default; the values run explicitly from 0 to 5.
    /// </summary>
    public enum TextOverflowModes {
        Overflow = 0, // Display outside of bounds
        Ellipsis = 1, // Text is cut off with “...”
        Masking = 2, // Overlay to hide Overflow characters
        Truncate = 3, // Text is simply cut off
        ScrollRect = 4, // Scrollable region for Overflow characters
        Page = 5 // Horizontal Paged Overflow
    }

    /// <summary>
    /// Processing is 0, so a default value reads as still processing.
    /// </summary>
    public enum Compute_DistanceTransform_EventTypes {
        Processing = 0,
        Completed = 1
    }
}
