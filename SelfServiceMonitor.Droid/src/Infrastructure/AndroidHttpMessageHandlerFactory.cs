/*
 * Supplies an Android-native HTTP message handler whose subclass changes how a request body is
 * sent: the content is read as a stream, copied to the connection's output stream in 4096-byte
 * chunks, and rewound afterwards when the stream can seek.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Java.Net;
using Javax.Net.Ssl;
using SelfServiceMonitor.Infrastructure;
using Xamarin.Android.Net;

namespace SelfServiceMonitor.Droid.Infrastructure
{
    public class AndroidHttpMessageHandlerFactory : IHttpMessageHandlerFactory
    {
        public HttpMessageHandler GetNativeHttpMessageHandler()
        {
            var handler = new CustomAndroidMessageHandler();
            return handler;
        }
    }
    internal class CustomAndroidMessageHandler : AndroidMessageHandler
    {
        protected override async Task WriteRequestContentToOutput(HttpRequestMessage request, HttpURLConnection httpConnection, System.Threading.CancellationToken cancellationToken)
        {
            var output = await request.Content.ReadAsStreamAsync().ConfigureAwait(continueOnCapturedContext: false);
                await output.CopyToAsync(httpConnection.OutputStream, 4096, cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
                // Rewinding leaves a seekable content stream at position zero, so a later read of
                // the same content starts from the beginning rather than its end.
                if (output.CanSeek)
                {
                    output.Seek(0, System.IO.SeekOrigin.Begin);
                }
        }
    }
}
