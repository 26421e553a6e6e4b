/*
 * An extension returns true for null, empty or whitespace-only strings, so "  " counts as empty.
 */
namespace Manager.Model {
    public static class StringExtention {
        public static bool IsNullOrEmpty(this string str) {
            if (str == null)
                return true;
            return str.Trim() == string.Empty;
        }
    }
}
