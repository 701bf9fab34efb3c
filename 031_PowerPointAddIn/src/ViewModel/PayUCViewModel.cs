/*
 * Holds the state a scan-to-pay view binds to: order number, price, resource name, the payment QR
 * code, and four visibility flags for the shade and the payment, success and failure states.
 * Setting QrCodeText renders the text as a PNG QR code through QRCoder and publishes it via
 * QrCodeImageSource. GetPaymentStatus passes an order number and question flag straight to
 * PayApiHelper.
 */
using System.IO;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using PowerPointAddIn.Core.Helper;
using PowerPointAddIn.Model;
using QRCoder;

namespace PowerPointAddIn.ViewModel
{
    /// <summary>
    /// 扫码支付：订单、支付二维码和支付状态
    /// </summary>
    public class PayUCViewModel : BaseViewModel
    {
        private double price;
        private string qrCodeText;
        private ImageSource qrCodeImageSource;
        private string resourcesName;
        /// <summary>
        /// All four visibility flags start collapsed, so none of these panels shows until a caller
        /// sets them.
        /// </summary>
        private Visibility shadeVisibility = Visibility.Collapsed;
        private Visibility paymentVisibility = Visibility.Collapsed;
        private Visibility paySuccessVisibility = Visibility.Collapsed;
        private Visibility paymentFailureVisibility = Visibility.Collapsed;

        /// <summary>
        /// Unlike the other properties, OrderNo raises no change notification, so a bound view does
        /// not see later changes.
        /// </summary>
        public string OrderNo { get; set; }

        /// <summary>
        /// 金额，单位元
        /// </summary>
        public double Price
        {
            get => price;
            set { price = value; OnPropertyChanged(nameof(Price)); }
        }

        /// <summary>
        /// 支付二维码的内容；设置时生成二维码图片
        /// </summary>
        public string QrCodeText
        {
            get => qrCodeText;
            // QrCodeText raises no notification itself; bindings see the change through
            // QrCodeImageSource. Null or empty text clears the image instead of encoding an empty
            // code.
            set
            {
                qrCodeText = value;
                QrCodeImageSource = string.IsNullOrEmpty(value) ? null : CreateQrCode(value);
            }
        }

        public ImageSource QrCodeImageSource
        {
            get => qrCodeImageSource;
            set { qrCodeImageSource = value; OnPropertyChanged(nameof(QrCodeImageSource)); }
        }

        public string ResourcesName
        {
            get => resourcesName;
            set { resourcesName = value; OnPropertyChanged(nameof(ResourcesName)); }
        }

        /// <summary>
        /// 二维码上的遮罩（已扫码、支付成功、已失效时显示）
        /// </summary>
        public Visibility ShadeVisibility
        {
            get => shadeVisibility;
            set { shadeVisibility = value; OnPropertyChanged(nameof(ShadeVisibility)); }
        }

        public Visibility PaymentVisibility
        {
            get => paymentVisibility;
            set { paymentVisibility = value; OnPropertyChanged(nameof(PaymentVisibility)); }
        }

        public Visibility PaySuccessVisibility
        {
            get => paySuccessVisibility;
            set { paySuccessVisibility = value; OnPropertyChanged(nameof(PaySuccessVisibility)); }
        }

        public Visibility PaymentFailureVisibility
        {
            get => paymentFailureVisibility;
            set { paymentFailureVisibility = value; OnPropertyChanged(nameof(PaymentFailureVisibility)); }
        }

        /// <summary>
        /// 查询订单的支付状态
        /// </summary>
        public ResultWrapper<PaymentStatusResponseDto> GetPaymentStatus(string orderNo, bool isQuestion)
        {
            return PayApiHelper.GetPaymentStatus(orderNo, isQuestion);
        }

        /// <summary>
        /// The code is encoded at error correction level M, and each module is drawn 10 pixels
        /// wide, so a matrix of 29 modules comes out as a 290-pixel square.
        /// </summary>
        private static ImageSource CreateQrCode(string text)
        {
            using (var generator = new QRCodeGenerator())
            using (var data = generator.CreateQrCode(text, QRCodeGenerator.ECCLevel.M))
            {
                var png = new PngByteQRCode(data).GetGraphic(10);
                var image = new BitmapImage();
                image.BeginInit();
                // OnLoad reads the whole stream during EndInit, so the image no longer depends on
                // the MemoryStream afterwards.
                image.CacheOption = BitmapCacheOption.OnLoad;
                image.StreamSource = new MemoryStream(png);
                image.EndInit();
                return image;
            }
        }
    }
}
