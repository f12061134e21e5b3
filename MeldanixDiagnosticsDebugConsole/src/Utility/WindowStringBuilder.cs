/*
 * Builds text that wraps onto a new, tab-indented line once a write would pass the line length,
 * which is 205 columns by default. Increment and Decrement set the indent level applied at each
 * new line.
 */
using System.Text;

namespace Meldanix.Diagnostics.DebugConsole.Utility {
    internal class WindowStringBuilder {
        private const char Tab = '\t';
        private const char Space = ' ';

        private StringBuilder _text = new StringBuilder();
        private int _currentLength;
        private int _lineLength;
        private int _indents;

        public WindowStringBuilder(int maxLength = 205) {
            _lineLength = maxLength;
        }

        public void Decrement() {
            _indents--;
        }

        public void Increment() {
            _indents++;
        }

        public void NewLine() {
            _text.AppendLine();
            _indents = _indents < 0 ? 0 : _indents;
            _text.Append(Tab, _indents);
            // Each tab counts as four columns toward the line length, and a negative indent level
            // is treated as zero.
            _currentLength = _indents * 4;
        }

        public void Reset() {
            _indents = 0;
        }

        public override string ToString() {
            return _text.ToString();
        }

        public void Write(char character) {
            if ((_currentLength + 1) > _lineLength) {
                NewLine();
            }
            _text.Append(character);
            _currentLength += 1;
        }

        public void Write(string addition, bool disable=false) {
            // A string is never split: the line wraps before it only if the line is already full.
            // Passing disable skips both the wrap check and the trailing space.
            if (disable == false && (_currentLength + 1) > _lineLength) {
                NewLine();
            }
            _text.Append(addition);
            if (disable == false) {
                _text.Append(Space);
            }
            _currentLength += addition.Length + 1;
        }
    }
}
