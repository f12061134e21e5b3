namespace Meldanix.Diagnostics.DebugConsole
{
    /// <summary>
    /// The values given with -filter; a value left null filters nothing.
    /// </summary>
    public class FilterProperties
    {
        public string Datasource { get; set; }
        public string AppPoolName { get; set; }
    }
}
