/*
 * An AutoCompleteBox that lets Return and Backspace keep routing to outer handlers while its
 * drop-down is closed, and raises BackspaceDown on each such Backspace.
 */
using System;
using System.Windows.Controls;
using System.Windows.Input;

namespace MovieBuddy.Controls.MSTB
{
    class AutoCompleteBoxEventFixer : AutoCompleteBox
    {
        public event Action<object> BackspaceDown;

        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (!IsDropDownOpen && (e.Key == Key.Return || e.Key == Key.Back))
            {
                base.OnKeyDown(e);
                // Reset after the base handling so parent elements still receive the key, even if
                // the base class marked it handled.
                e.Handled = false;
                if (e.Key == Key.Back)
                {
                    if (BackspaceDown != null)
                        BackspaceDown(this);
                }
            }
            else
            {
                base.OnKeyDown(e);
            }
        }
    }
}
