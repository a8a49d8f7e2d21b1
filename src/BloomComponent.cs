namespace RocketXNA
{
    /// <summary>Only the type of RocketXNA's unused "bloom" field (no bloom post-processing is done).</summary>
    public class BloomComponent
    {
    }
}
