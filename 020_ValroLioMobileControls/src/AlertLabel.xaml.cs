/*
 * Exposes alert text and an alert kind as bindable properties on a content view, so pages can bind
 * them; each CLR property only wraps GetValue and SetValue, so bindings and direct sets share one
 * stored value.
 */
namespace ValroLio.Mobile.Controls
{
    public partial class AlertLabel : ContentView
    {
        public AlertLabel()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Defaults to the empty string rather than null; TwoWay makes bindings that give no mode
        /// write changes back to their source.
        /// </summary>
        public static readonly BindableProperty AlertTextProperty = BindableProperty.Create(nameof(AlertText),
            typeof(string),
            typeof(AlertLabel),
                                    string.Empty,
                                    BindingMode.TwoWay);

        public string AlertText
        {
            get => (string)GetValue(AlertTextProperty);
            set => SetValue(AlertTextProperty, value);
        }

        /// <summary>
        /// When never set, the alert kind reads as Pending.
        /// </summary>
        public static readonly BindableProperty AlertTypeEnumProperty = BindableProperty.Create(nameof(AlertTypeEnum),
                                    typeof(ValroLio.Mobile.Controls.Labels.Enums.AlertType),
                                    typeof(AlertLabel),
                                    ValroLio.Mobile.Controls.Labels.Enums.AlertType.Pending,
                                    BindingMode.TwoWay);

        public ValroLio.Mobile.Controls.Labels.Enums.AlertType AlertTypeEnum
        {
            get => (ValroLio.Mobile.Controls.Labels.Enums.AlertType)GetValue(AlertTypeEnumProperty);
            set => SetValue(AlertTypeEnumProperty, value);
        }
    }
}
