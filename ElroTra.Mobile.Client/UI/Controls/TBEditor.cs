/*
 * An Editor that can cap its measured height through MaxHeight and carries a bindable EnableFocus
 * flag whose CLR setter also focuses the editor.
 */
using Xamarin.Forms;

namespace ElroTra.Mobile.Client.UI.Controls
{
    public class TBEditor : Editor
    {
        #region Bindable Properties

        public static readonly BindableProperty EnableFocusProperty = BindableProperty.Create(nameof(EnableFocus), typeof(bool), typeof(TBEditor), true);

        #endregion

        #region Constructors

        public TBEditor()
        {
        }

        #endregion

        #region Events
        /// <summary>
        /// Zero disables the cap; any other value limits measurement once the rendered height
        /// exceeds it.
        /// </summary>
        public int MaxHeight = 0;
        protected override SizeRequest OnMeasure(double widthConstraint, double heightConstraint)
        {
            if(MaxHeight != 0)
            {
                // This compares the current rendered Height, not the request. For example, with
                // MaxHeight 120 and Height 150, measurement uses 120 as the height constraint,
                // while at Height 100 the caller's constraint passes through unchanged.
                if(Height > MaxHeight)
                {
                    heightConstraint = MaxHeight;
                }
            }
            return base.OnMeasure(widthConstraint, heightConstraint);
        }
        #endregion

        #region Public properties

        public bool EnableFocus {
            get { return (bool)GetValue(EnableFocusProperty); }
            // Focus is called on every assignment through this setter, whether the value is true
            // or false; bindings that set the value through SetValue skip this call.
            set { this.Focus(); SetValue(EnableFocusProperty, value); }
        }

        #endregion
    }
}
