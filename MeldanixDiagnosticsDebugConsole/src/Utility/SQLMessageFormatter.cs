/*
 * Reformats a SQL string as multi-line text by walking its whitespace-separated words and driving
 * a WindowStringBuilder through Write, NewLine, Increment, Decrement and Reset. Section keywords
 * start a block, multi-word keywords and LEFT OUTER JOIN get their own line, parentheses and
 * braces change nesting, and AND or OR after a word ending in ")" breaks the line. IsSQL is a
 * prefix test on the trimmed, upper-cased text. TryParseSQL logs any exception to the event log,
 * returns false and hands the input back unchanged.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;


namespace Meldanix.Diagnostics.DebugConsole.Utility
{
    public static class SQLMessageFormatter
    {
        #region Strings
        private const string SpaceString = " ";
        #endregion

        #region Chars
        private const char Space = ' ';
        private const char OpenParen = '(';
        private const char CloseParen = ')';
        private const char OpenBracket = '{';
        private const char CloseBracket = '}';
        #endregion

        #region Special Words
        private const string TSNoSpace = "{ts";
        private const string TSSpace = "ts";
        private const string And = "AND";
        private const string Or = "OR";
        private const string LeftOuterJoin = "LEFT OUTER JOIN";
        #endregion

        #region Word Lists
        /// <summary>
        /// Uses the default case-sensitive comparer, so the Contains check in TryParseSQL matches
        /// only upper-case words, while IsSQL upper-cases its input first.
        /// </summary>
        static HashSet<string> SectionList = new HashSet<string>() { "SELECT", "DELETE", "UPDATE", "INSERT", "FROM", "WHERE", "HAVING" };

        /// <summary>
        /// Order matters: Find returns the first listed character the word contains. So "f(x)"
        /// takes the "(" branch, and its ")" is written as plain text.
        /// </summary>
        static List<char> CharList = new List<char>() { OpenBracket, OpenParen, CloseBracket, CloseParen };

        static List<string> MultiWordNewLine = new List<string>() { "SELECT DISTINCT", "ORDER BY", "GROUP BY", "UNION ALL" };

        #endregion

        #region Methods

        public static bool IsSQL(string data)
        {
            if(data == null)
            {
                return false;
            }

            data = data.Trim().ToUpperInvariant();

            return SectionList.Any(x => data.StartsWith(x));
        }

        public static bool TryParseSQL(string data, out string parsedSql, int maxSize = 0)
        {
            // A maxSize of 0 selects 205.
            WindowStringBuilder statement = maxSize == 0 ? new WindowStringBuilder(205) : new WindowStringBuilder(maxSize);

            try
            {
                // An empty separator array splits on whitespace, and RemoveEmptyEntries drops the
                // empty pieces, so no word is empty. Null data throws here, and the catch returns
                // false with parsedSql null.
                string[] words = data.Split(new char[0], StringSplitOptions.RemoveEmptyEntries);

                int count = words.Length;

                // Set by a "{ts" or "ts" word and cleared by the next word containing "}", which
                // then stays inline.
                bool tsWasFound = false;
                for (int i = 0; i < count; i++)
                {
                    string word = words[i];

                    char containCharacter;
                    string multiWordStatement = null;
                    if ((containCharacter = CharList.Find(x => word.Contains(x))) != default(char))
                    {
                        #region Character Containing Section
                        if (containCharacter == OpenParen)
                        {
                            // The next word is passed so that a matching character at its start
                            // can also change nesting.
                            SearchCharForward(statement, OpenParen, word, i + 1 >= count ? null : words[i + 1], true);
                        }
                        else if (containCharacter == CloseParen)
                        {
                            SearchCharForward(statement, CloseParen, word, i + 1 >= count ? null : words[i + 1], false);
                        }
                        else if (containCharacter == OpenBracket)
                        {
                            // The whole word is written, so "{ts" keeps its keyword and opens a
                            // timestamp escape.
                            tsWasFound = string.Equals(TSNoSpace, word, StringComparison.OrdinalIgnoreCase);
                            statement.Write(word, false);
                            statement.Increment();
                        }
                        else if (containCharacter == CloseBracket)
                        {
                            // After a ts word, the closing brace stays inline instead of ending a
                            // block. Either way the whole word is written and the indent that
                            // the opening brace began ends.
                            if(tsWasFound)
                            {
                                tsWasFound = false;
                                statement.Decrement();
                                statement.Write(word, false);
                            }
                            else
                            {
                                statement.Decrement();
                                statement.NewLine(); 
                                statement.Write(word, false);
                                statement.NewLine();
                            }
                        }
                        #endregion
                    }
                    else if (SectionList.Contains(word))
                    {
                        // The match is exact and case-sensitive. NewLine is skipped for the first
                        // word, so a leading SELECT starts the output directly.
                        statement.Reset();

                        if(i > 0)
                        {
                            statement.NewLine();
                        }

                        statement.Write(word, false);
                        statement.Increment();
                        statement.NewLine();
                    }
                    else if((multiWordStatement = MultiWordNewLine.Find(x => x.Contains(word))) != null)
                    {
                        if(SearchForward(words, multiWordStatement, i))
                        {
                            statement.NewLine();
                            statement.Write(multiWordStatement, false);
                            statement.NewLine();
                            // Skips the words written with the first.
                            i += multiWordStatement.Split(Space).Length - 1;
                        }
                        else
                        {
                            statement.Write(word, false);
                        }
                    }
                    else
                    {
                        if (string.Equals(TSNoSpace, word, StringComparison.OrdinalIgnoreCase) || string.Equals(TSSpace, word, StringComparison.OrdinalIgnoreCase))
                        {
                            tsWasFound = true;
                        }
                        else if(LeftOuterJoin.Contains(word) && SearchForward(words, LeftOuterJoin, i))
                        {
                            statement.NewLine();
                            statement.Write(LeftOuterJoin, false);
                            i += 2;
                            continue;
                        }

                        statement.Write(word, false);

                        if (string.Equals(And, word, StringComparison.OrdinalIgnoreCase) || string.Equals(Or, word, StringComparison.OrdinalIgnoreCase))
                        {
                            // The previous word is passed only when i is at least 2. Example:
                            // "(a=1) AND b=2" passes "a=1)", so a NewLine follows AND.
                            NextClause(statement, i - 1 > 0 ? words[i - 1] : null);
                        }
                    }
                }

                parsedSql = statement.ToString();

                return true;
            }
            catch(Exception ex)
            {
                // The catch covers every step above, so any failure leaves parsedSql equal to the
                // raw input and the return value false.
                EventLog.WriteEntry("Application", "Diagnostics Console failed to parse SQL. Exception: \n" + ex.ToString(), EventLogEntryType.Error);
                parsedSql = data;

                return false;
            }
        }

        /// <summary>
        /// Appends words from index, each followed by a space, until the text is at least as long
        /// as compare or the words run out. It then trims the end and compares ignoring case.
        /// Example: compare "ORDER BY" with words "ORDER", "BY", "x" gives "ORDER " (6 characters),
        /// then "ORDER BY " (9), which stops the loop and trims to a match.
        /// </summary>
        private static bool SearchForward(string[] words, string compare, int index)
        {
            StringBuilder sb = new StringBuilder();

            while(index < words.Length && sb.Length < compare.Length)
            {
                sb.Append(words[index]).Append(Space);
                ++index;
            }
        
            return string.Equals(compare, sb.ToString().TrimEnd(), StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Recurses along the word one compare character at a time. Example with "((a" and "(": it
        /// writes "(", sees another "(" next so it increments and starts a new line, then writes
        /// "(" again and finally "a" with no further nesting.
        /// </summary>
        private static void SearchCharForward(WindowStringBuilder statement, char compare, string word, string next, bool increase)
        {
            int index = word.IndexOf(compare);
            if (index != -1)
            {
                if (index + 1 < word.Length)
                {
                    string remaining = word.Substring(index + 1);

                    statement.Write(word.Substring(0, index+1), true);

                    // Consecutive pair of symbols found, add symbol and prepare to continue.
                    if(remaining[0] == compare)
                    {
                        IncDec(increase, statement);
                        statement.NewLine();
                    }

                    SearchCharForward(statement, compare, remaining, next, increase);
                }
                else
                {
                    statement.Write(word ?? string.Empty, false);

                    // A word that ends in the character nests again only if the next word begins
                    // with it; next is null for the last word.
                    if(next != null && compare == next[0])
                    {
                        IncDec(increase, statement);
                        statement.NewLine(); 
                    }
                }
            }
            else
            {
                statement.Write(word, false);
            }
        }

        private static void NextClause(WindowStringBuilder builder, string previous)
        {
            // Only a previous word ending in ")" forces the break; split words are never empty, so
            // the index is valid.
            if (previous != null && CloseParen == previous[previous.Length - 1])
            {
                builder.NewLine();
            }
        }

        /// <summary>
        /// True (used for "(") calls Increment and false (used for ")") calls Decrement, so each
        /// paren pair is meant to balance.
        /// </summary>
        private static void IncDec(bool direction, WindowStringBuilder builder)
        {
            if (direction)
            {
                builder.Increment();
            }
            else
            {
                builder.Decrement();
            }
        }
    #endregion
    }
}
