/*
 * Adds a bindable ImageSource property to an Image subclass, defaulting to null and two-way, with
 * the CLR property wrapping GetValue and SetValue.
 */
namespace ValroLio.Mobile.Controls
{
    public partial class RoundImage : Image
    {
        public RoundImage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Registered separately from the inherited Source property, so the two hold independent
        /// values.
        /// </summary>
        public static readonly BindableProperty ImageSourceProperty =
            BindableProperty.Create(nameof(ImageSource),
                typeof(ImageSource),
                typeof(RoundImage),
                defaultValue: null,
                defaultBindingMode: BindingMode.TwoWay);

        public ImageSource ImageSource
        {
            get => (ImageSource)GetValue(ImageSourceProperty);
            set => SetValue(ImageSourceProperty, value);
        }
    }
}
