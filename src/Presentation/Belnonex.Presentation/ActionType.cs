/*
 * The kinds of action ApplicationViewModel records as under way.
 */
namespace Belnonex.Presentation
{
    public enum ActionType
    {
        Silent
    }
}
