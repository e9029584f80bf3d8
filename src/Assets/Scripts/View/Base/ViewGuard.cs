/*
 * Declares ViewGuard, a class with no members.
 */
namespace DORLABEX.View
{
    public class ViewGuard
    {
    }
}
