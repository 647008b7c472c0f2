/// <summary>
/// The four kinds of resource. Values run from 0 without gaps (GeneratorHandler casts indexes).
/// </summary>
public enum ResourceTypes
{
    BLUE,
    RED,
    GREEN,
    YELLOW
}
