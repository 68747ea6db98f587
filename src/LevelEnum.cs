/// <summary>
/// Six level identifiers in order; Cusions, the first, is zero.
/// </summary>
public enum LevelEnum
{
    Cusions,
    ThrowPillows,
    Tears,
    Cactus,
    Ham,
    Bomb
}
