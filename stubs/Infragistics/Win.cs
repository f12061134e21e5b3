// Stand-in for the shared types (namespace Infragistics.Win) of the third-party WinForms control
// suite the console's grid comes from: only what the console uses, written from its calls.
using System;

namespace Infragistics.Win
{
    public enum DefaultableBoolean { Default, True, False }

    public enum TextTrimming { None, EllipsisCharacter }

    /// <summary>Display settings of a part of the grid, kept as values.</summary>
    public class Appearance
    {
        public TextTrimming TextTrimming { get; set; }
    }

    /// <summary>An element of the grid under the mouse; its context is the object it shows.</summary>
    public class UIElement
    {
        private readonly object _context;

        internal UIElement(object context) { _context = context; }

        /// <summary>The object shown by this element if it is of the given type, else null.</summary>
        public object GetContext(Type type) => type.IsInstanceOfType(_context) ? _context : null;
    }

    public class UIElementEventArgs : EventArgs
    {
        internal UIElementEventArgs(UIElement element) { Element = element; }

        public UIElement Element { get; }
    }

    public delegate void UIElementEventHandler(object sender, UIElementEventArgs e);
}
