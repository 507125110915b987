using System.ComponentModel;
using SelfServiceMonitor.Converters;
using SelfServiceMonitor.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SelfServiceMonitor.Views
{
    /// <summary>
    /// A lane's tile: number and name, items, total, and its status (the open request or the sale's
    /// state), coloured by status.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PosUnitRowView : ContentView
    {
        public static readonly BindableProperty IsTabletHorizontalProperty =
            BindableProperty.Create(nameof(IsTabletHorizontal), typeof(bool), typeof(PosUnitRowView), false);

        private readonly RequestStatusConverter _statusConverter = new RequestStatusConverter();
        private PosUnitRow _row;

        public PosUnitRowView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// True on a tablet held horizontally, where a lane opens in the side tab.
        /// </summary>
        public bool IsTabletHorizontal
        {
            get => (bool)GetValue(IsTabletHorizontalProperty);
            set => SetValue(IsTabletHorizontalProperty, value);
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            if (_row != null)
            {
                _row.PropertyChanged -= OnRowChanged;
            }

            _row = BindingContext as PosUnitRow;
            if (_row != null)
            {
                _row.PropertyChanged += OnRowChanged;
            }

            UpdateStatusText();
        }

        /// <summary>
        /// The status text reads the whole lane, so it is worked out again when the lane's status or
        /// its open requests change.
        /// </summary>
        private void OnRowChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName is nameof(PosUnitRow.Status) or nameof(PosUnitRow.NumberOfActiveControls))
            {
                UpdateStatusText();
            }
        }

        private void UpdateStatusText()
            => StatusLabel.Text = (string)_statusConverter.Convert(_row, typeof(string), null, null);
    }
}
