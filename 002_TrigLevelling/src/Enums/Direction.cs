/*
 * A two-valued direction. Backwards has the underlying value 0 and Forwards has 1.
 */
namespace TrigLevelling.Enums
{
    public enum Direction
    {
        Backwards,
        Forwards
    }
}
