using System;
using System.Globalization;
using System.Threading.Tasks;
using System.Windows.Input;
using AsyncAwaitBestPractices;
using Mobile.Xamarin.Controls.BottomSheet;
using Mobile.Xamarin.Infrastructure;
using Mobile.Xamarin.Interfaces;
using SelfServiceMonitor.Resources;
using SurveillanceService.Contract.Surveillance;
using Xamarin.Forms;

namespace SelfServiceMonitor.PageModels
{
    /// <summary>
    /// Age check by date of birth: the cashier types the customer's date (day/month/year, as the
    /// mask shows). Approve answers the request only with a real, past date that makes the customer
    /// old enough; otherwise the sheet says what is wrong and stays open.
    /// </summary>
    public class BottomSheetInputDatePageModel : BottomSheetBasePageModel
    {
        public const string DateFormat = "dd/MM/yyyy";
        private AgeVerificationRequest _ageControl;
        private Func<int, Task> _approve;
        private string _cashierInputValue;

        public BottomSheetInputDatePageModel(ICurrentAppService appService, IDeviceService deviceService) : base(appService, deviceService)
        {
            Command = new Command(() => Approve().SafeFireAndForget());
            PrimaryButton = new BottomSheetButtonModel(Command) { Text = AppResources.Approve };
            SecondaryButton = new BottomSheetButtonModel(new Command(() => CoreMethods.PopBottomSheetPageModel().SafeFireAndForget())) { Text = AppResources.Cancel };
        }

        public string Header { get; private set; }
        public string Mask => "XX/XX/XXXX";
        public string Placeholder => AppResources.BirthdayMask;
        public decimal? SalesTotal { get; set; }
        public decimal? BonusBalance { get; set; }
        public bool IsFooterVisible => true;
        public ICommand Command { get; }
        public BottomSheetButtonModel PrimaryButton { get; }
        public BottomSheetButtonModel SecondaryButton { get; }

        public string CashierInputValue
        {
            get => _cashierInputValue;
            set => SetProperty(ref _cashierInputValue, value);
        }

        /// <param name="approve">Sends the answer with the verified age.</param>
        public void SetAgeControl(AgeVerificationRequest ageControl, Func<int, Task> approve)
        {
            _ageControl = ageControl;
            _approve = approve;
            Header = AppResources.EnterDate;
            MessageText = ageControl.Message;
        }

        /// <summary>
        /// The customer's age on the given day, or null with the reason when the text is not a
        /// date of birth.
        /// </summary>
        public static int? AgeOn(string dateOfBirth, DateTime today, out string error)
        {
            error = null;
            if (string.IsNullOrWhiteSpace(dateOfBirth))
            {
                error = AppResources.FieldRequired;
                return null;
            }

            if (!DateTime.TryParseExact(dateOfBirth.Trim(), DateFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out var born) || born > today)
            {
                error = AppResources.InvalidDate;
                return null;
            }

            var age = today.Year - born.Year;
            return born > today.AddYears(-age) ? age - 1 : age;
        }

        private async Task Approve()
        {
            var age = AgeOn(CashierInputValue, DateTime.Today, out var error);
            if (age == null)
            {
                ErrorText = error;
                return;
            }

            if (age < _ageControl.RequiredAge)
            {
                ErrorText = $"{AppResources.AgeControlNotApproved}: {_ageControl.Message}";
                return;
            }

            ErrorText = null;
            await _approve(age.Value);
        }
    }
}
