/*
 * Declares QuackAction with three values, LIKE, DISLIKE and REPORT, numbered 0 to 2.
 */
namespace Quacker
{
    public enum QuackAction
    {
        LIKE,
        DISLIKE,
        REPORT
    }
}
