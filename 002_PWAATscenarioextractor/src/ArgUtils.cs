namespace PWAAT_scenario_extractor
{
    public static class ArgUtils
    {
        /// <summary>
        /// The i-th argument, or an empty string when there is none.
        /// </summary>
        public static string GetArgString(string[] args, int i)
        {
            return i < args.Length ? args[i] : string.Empty;
        }
    }
}
