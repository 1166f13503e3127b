/// <summary>
/// Tile buffer status.
/// </summary>
public enum OnlineMapsBufferStatus
{
    /// <summary>
    /// Thread is wait for start.
    /// </summary>
    wait,

    /// <summary>
    /// Thread is working.
    /// </summary>
    working,

    /// <summary>
    /// Thread completed its work.
    /// </summary>
    complete,

    /// <summary>
    /// Waiting for thread initialization.
    /// </summary>
    start,

    /// <summary>
    /// Thread disposed.
    /// </summary>
    disposed
}
