// Stand-in for the protector's hidden-string runtime, which is not part of this project.
// The real strings stay hidden: GetString hands back a placeholder made from the id alone, so
// equal ids give equal text and different ids differ. Anything that needs the real text (the
// built-in AES keys and IVs, WMI class names, format strings) cannot give its real result here.
// The flags are not strings: each guards a block that is either the real work or a skip, and
// they are true for the ids read from the code (84, 256, 272, 280) and false for every other.
namespace RsaPaddingSuite.ResourceStrings
{
    internal static class StringLookup
    {
        internal static string GetString(int id)
        {
            return id.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }

        internal static bool IsFlagSet(int id)
        {
            return id == 84 || id == 256 || id == 272 || id == 280;
        }
    }
}
