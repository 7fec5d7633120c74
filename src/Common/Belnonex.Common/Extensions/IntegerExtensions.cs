/*
 * Pads an int to two digits, so 7 gives "07".
 */
namespace Belnonex.Common.Extensions
{
    public static class IntegerExtensions
    {
        public static string CompleteTwoDigits(this int value)
        {
            return value.ToString("00");
        }
    }
}
