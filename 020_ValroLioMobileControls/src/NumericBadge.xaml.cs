/*
 * Declares three bindable properties for a badge control: a number, a digit limit and a colour.
 * Each is wrapped by a CLR property that reads and writes through GetValue and SetValue, so XAML
 * bindings and code share one stored value.
 */
using ValroLio.Mobile.Controls.Labels.Converters;

namespace ValroLio.Mobile.Controls
{
    public partial class NumericBadge
    {
        /// <summary>
        /// Defaults to zero and binds two-way by default, so a binding with no explicit mode also
        /// pushes changes made on the control back to its source.
        /// </summary>
        public static readonly BindableProperty BadgeNumberProperty =
            BindableProperty.Create(
                nameof(BadgeNumber),
                typeof(int),
                typeof(NumericBadge),
                defaultValue: 0,
                defaultBindingMode: BindingMode.TwoWay);

        public static readonly BindableProperty BadgeColourProperty =
            BindableProperty.Create(
                nameof(BadgeColour),
                typeof(Color),
                typeof(NumericBadge),
                defaultValue: Colors.Black,
                defaultBindingMode: BindingMode.TwoWay);

        /// <summary>
        /// Starts at one, and nothing in this class checks its range, so any int, including zero or
        /// a negative, is stored as given.
        /// </summary>
        public static readonly BindableProperty DigitLimitProperty =
            BindableProperty.Create(
                nameof(DigitLimit),
                typeof(int),
                typeof(NumericBadge),
                defaultValue: 1,
                defaultBindingMode: BindingMode.TwoWay);

        public NumericBadge()
        {
            InitializeComponent();
        }

        public int BadgeNumber
        {
            // The cast holds because the property was created with type int, and BindableProperty
            // only stores values of its declared type.
            get => (int)GetValue(BadgeNumberProperty);
            set => SetValue(BadgeNumberProperty, value);
        }

        public int DigitLimit
        {
            get => (int)GetValue(DigitLimitProperty);
            set => SetValue(DigitLimitProperty, value);
        }

        public Color BadgeColour
        {
            get => (Color)GetValue(BadgeColourProperty);
            set => SetValue(BadgeColourProperty, value);
        }
    }
}
