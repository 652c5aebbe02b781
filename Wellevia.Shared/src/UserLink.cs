/*
 * EntityLink specialised with string as its type argument, adding no members.
 */
namespace Wellevia.Shared
{
    public class UserLink : EntityLink<string>
    {
    }
}
