namespace PELVENOR.LevelComponents
{
    /// <summary>
    /// Base for the parts of a level that are not characters, such as doors and the goal.
    /// </summary>
    public abstract class LevelComponents : DefaultObject
    {
    }
}
