namespace Meldanix.Diagnostics.DebugConsole.Logic
{
    /// <summary>
    /// Cuts text down to a maximum number of characters; shorter text is returned as it is.
    /// </summary>
    internal class StringTruncator
    {
        private readonly int _maxLength;

        public StringTruncator(int maxLength)
        {
            _maxLength = maxLength;
        }

        public string Truncate(string text)
        {
            if (text == null || text.Length <= _maxLength)
            {
                return text;
            }

            return text.Substring(0, _maxLength);
        }
    }
}
