namespace BelvaRo.Helpers
{
    public static class ByteFormatter
    {
        static readonly string[] Units = { "B", "KB", "MB", "GB", "TB" };

        /// <summary>
        /// A size in bytes as text in the largest unit that keeps it at 1 or more, e.g. "1.5 MB".
        /// </summary>
        public static string FormatBytes(double bytes)
        {
            int unit = 0;
            while (bytes >= 1024 && unit < Units.Length - 1)
            {
                bytes /= 1024;
                unit++;
            }
            return string.Format("{0:0.##} {1}", bytes, Units[unit]);
        }
    }
}
