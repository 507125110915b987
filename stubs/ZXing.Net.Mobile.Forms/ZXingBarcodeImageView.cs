// Stands for ZXing.Net.Mobile's ZXingBarcodeImageView: encodes its value with ZXing.Net and keeps the bit
// matrix (which the host can print as text) instead of drawing it.
using Xamarin.Forms;
using ZXing.Common;

namespace ZXing.Net.Mobile.Forms
{
    public class ZXingBarcodeImageView : Image
    {
        public static readonly BindableProperty BarcodeFormatProperty = BindableProperty.Create(nameof(BarcodeFormat),
            typeof(BarcodeFormat), typeof(ZXingBarcodeImageView), BarcodeFormat.QR_CODE, propertyChanged: Encode);

        public static readonly BindableProperty BarcodeOptionsProperty = BindableProperty.Create(nameof(BarcodeOptions),
            typeof(EncodingOptions), typeof(ZXingBarcodeImageView), null, propertyChanged: Encode);

        public static readonly BindableProperty BarcodeValueProperty = BindableProperty.Create(nameof(BarcodeValue),
            typeof(string), typeof(ZXingBarcodeImageView), null, propertyChanged: Encode);

        public BarcodeFormat BarcodeFormat
        {
            get => (BarcodeFormat)GetValue(BarcodeFormatProperty);
            set => SetValue(BarcodeFormatProperty, value);
        }

        public EncodingOptions BarcodeOptions
        {
            get => (EncodingOptions)GetValue(BarcodeOptionsProperty);
            set => SetValue(BarcodeOptionsProperty, value);
        }

        public string BarcodeValue
        {
            get => (string)GetValue(BarcodeValueProperty);
            set => SetValue(BarcodeValueProperty, value);
        }

        /// <summary>The encoded barcode; null while there is no value or it cannot be encoded in the format.</summary>
        public BitMatrix Matrix { get; private set; }

        /// <summary>
        /// Runs after each change of format, options or value and rebuilds Matrix, a property the
        /// library's view does not have; in the library a platform renderer draws the code.
        /// </summary>
        private static void Encode(BindableObject bindable, object oldValue, object newValue)
        {
            var view = (ZXingBarcodeImageView)bindable;
            view.Matrix = null;
            if (string.IsNullOrEmpty(view.BarcodeValue))
                return;
            try
            {
                var writer = new BarcodeWriterGeneric { Format = view.BarcodeFormat, Options = view.BarcodeOptions ?? new EncodingOptions() };
                view.Matrix = writer.Encode(view.BarcodeValue);
            }
            catch (System.ArgumentException)
            {
            }
            catch (WriterException)
            {
            }
        }
    }
}
