namespace EduUtils.Enums
{
    /// <summary>A game's result: die(BAD) is a loss (0), die(GOOD) a win (1).</summary>
    public enum Result
    {
        BAD = 0,
        GOOD = 1
    }
}
