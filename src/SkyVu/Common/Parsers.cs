namespace SkyVu.Common
{
    public static class Parsers
    {
        /// <summary>
        /// The integer that value holds, or null when it holds none.
        /// </summary>
        public static int? ParseInt(string value)
        {
            int result;
            return int.TryParse(value, out result) ? result : (int?)null;
        }

        public static int? ParseInt(int value)
        {
            return value;
        }
    }
}
