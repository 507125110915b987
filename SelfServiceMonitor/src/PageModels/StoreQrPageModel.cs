/*
 * A page model that shows a store's QR code. Init turns the passed StoreQrCode into JSON after
 * clearing several store fields, and the view renders that text as a square code sized from the
 * screen. OnPrimaryAction closes the modal page.
 */
using System;
using System.Threading.Tasks;
using SelfServiceMonitor.Infrastructure.AppService;
using SelfServiceMonitor.Infrastructure.AppState;
using SelfServiceMonitor.Infrastructure.DeviceService;
using SelfServiceMonitor.Infrastructure.NotificationService;
using SelfServiceMonitor.Models.Authentication;
using SelfServiceMonitor.Resources;
using Newtonsoft.Json;
using ZXing.Common;
using Xamarin.Forms;

namespace SelfServiceMonitor.PageModels
{
    public class StoreQrPageModel : PosPageModel
    {
        public string QrCode { get; private set; }
        public string QrCodeText { get; private set; }
        public double QrCodeSize { get; }
        public EncodingOptions QrCodeOptions { get; }
        
        public StoreQrPageModel(IAppService appService, IScannerDeviceService deviceService, INotificationService notificationService,
            IAppState appState) : base(appService, deviceService, notificationService, appState)
        {
            // The side is the smaller of width minus 60 and height minus 280, but never below 100:
            // width 400 and height 800 give min(340, 520) = 340, while width 150 gives 90, raised
            // to 100.
            QrCodeSize = Math.Max(Math.Min(_appService.Width - 60, _appService.Height - 280), 100);
            // The int cast truncates any fraction, and PureBarcode with zero margin draws only the
            // code itself.
            QrCodeOptions = new EncodingOptions
            {
                PureBarcode = true,
                Height = (int)QrCodeSize,
                Width = (int)QrCodeSize,
                Margin = 0
            };
        }

        public override void Init(object initData)
        {
            base.Init(initData);
            
            // Init data of any other type leaves QrCode and QrCodeText null.
            if (initData is StoreQrCode storeQrCode)
            {
                // The cleared fields become null, and NullValueHandling.Ignore then leaves them
                // out of the JSON entirely, so the code carries fewer fields.
                var serializerSettings = new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore };
                storeQrCode.StoreInfo.Id = null;
                storeQrCode.StoreInfo.IsWebShop = null;
                storeQrCode.StoreInfo.LocalStoreNo = null;
                storeQrCode.StoreInfo.ExternalName = null;

                QrCode = JsonConvert.SerializeObject(storeQrCode, serializerSettings);
                QrCodeText = AppResources.QrCodeForSettingUpSSM + " " + storeQrCode.StoreInfo.Name;
            }
        }
        
        /// <summary>
        /// Each read returns a new delegate, which pops the top modal page and then reports true.
        /// </summary>
        public Func<Task<bool>> OnPrimaryAction => async () => {
            await _appService.PageOnTop.Navigation.PopModalAsync();
            return true;
        };
    }
}
