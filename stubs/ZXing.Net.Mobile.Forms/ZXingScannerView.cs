// Stands for ZXing.Net.Mobile's ZXingScannerView and its scanning options: a camera that sees only the
// barcodes the host hands it through RaiseScanResult.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Input;
using Xamarin.Forms;
using ZXing.Mobile;

namespace ZXing.Mobile
{
    public class MobileBarcodeScanningOptions
    {
        /// <summary>The formats to read; empty reads every format.</summary>
        public List<BarcodeFormat> PossibleFormats { get; set; } = new List<BarcodeFormat>();

        public bool? UseFrontCameraIfAvailable { get; set; }
    }
}

namespace ZXing.Net.Mobile.Forms
{
    /// <summary>
    /// Opens no camera, unlike the ZXing.Net.Mobile view: a barcode arrives only when the host
    /// calls RaiseScanResult. IsTorchOn and the options' UseFrontCameraIfAvailable are stored but
    /// change nothing, and ScanningViews, which the library lacks, lists the live views through
    /// weak references.
    /// </summary>
    public class ZXingScannerView : View
    {
        private static readonly List<WeakReference<ZXingScannerView>> Views = new List<WeakReference<ZXingScannerView>>();

        public static readonly BindableProperty IsScanningProperty = BindableProperty.Create(nameof(IsScanning),
            typeof(bool), typeof(ZXingScannerView), false);

        public static readonly BindableProperty IsTorchOnProperty = BindableProperty.Create(nameof(IsTorchOn),
            typeof(bool), typeof(ZXingScannerView), false);

        public static readonly BindableProperty OptionsProperty = BindableProperty.Create(nameof(Options),
            typeof(MobileBarcodeScanningOptions), typeof(ZXingScannerView), null, BindingMode.TwoWay);

        public static readonly BindableProperty ResultProperty = BindableProperty.Create(nameof(Result),
            typeof(Result), typeof(ZXingScannerView), null, BindingMode.TwoWay);

        public static readonly BindableProperty ScanResultCommandProperty = BindableProperty.Create(nameof(ScanResultCommand),
            typeof(ICommand), typeof(ZXingScannerView), null);

        public ZXingScannerView()
        {
            lock (Views)
            {
                Views.RemoveAll(w => !w.TryGetTarget(out _));
                Views.Add(new WeakReference<ZXingScannerView>(this));
            }
        }

        /// <summary>The scanner views whose camera is scanning now, oldest first.</summary>
        public static IReadOnlyList<ZXingScannerView> ScanningViews
        {
            get
            {
                lock (Views)
                    return Views.Select(w => w.TryGetTarget(out var v) ? v : null).Where(v => v != null && v.IsScanning).ToList();
            }
        }

        public bool IsScanning
        {
            get => (bool)GetValue(IsScanningProperty);
            set => SetValue(IsScanningProperty, value);
        }

        public bool IsTorchOn
        {
            get => (bool)GetValue(IsTorchOnProperty);
            set => SetValue(IsTorchOnProperty, value);
        }

        public MobileBarcodeScanningOptions Options
        {
            get => (MobileBarcodeScanningOptions)GetValue(OptionsProperty);
            set => SetValue(OptionsProperty, value);
        }

        public Result Result
        {
            get => (Result)GetValue(ResultProperty);
            set => SetValue(ResultProperty, value);
        }

        public ICommand ScanResultCommand
        {
            get => (ICommand)GetValue(ScanResultCommandProperty);
            set => SetValue(ScanResultCommandProperty, value);
        }

        /// <summary>
        /// The camera reads a barcode: while scanning, and if the options allow the format, sets Result and runs
        /// ScanResultCommand with it. Returns whether it was read.
        /// </summary>
        public bool RaiseScanResult(string text, BarcodeFormat format = BarcodeFormat.QR_CODE)
        {
            var formats = Options?.PossibleFormats;
            if (!IsScanning || formats is { Count: > 0 } && !formats.Contains(format))
                return false;

            var result = new Result(text, Encoding.UTF8.GetBytes(text), null, format);
            Result = result;
            if (ScanResultCommand?.CanExecute(result) == true)
                ScanResultCommand.Execute(result);
            return true;
        }
    }
}
