// Stands for the Java interop types of Mono.Android (Java.Lang, Java.Net, Javax.Net.Ssl) as 009 uses them:
// Java objects are plain .NET objects here, and Java exceptions are .NET exceptions.
using System.IO;

namespace Java.Lang
{
    /// <summary>Base of every bound Java class and of the listeners the app implements.</summary>
    public class Object
    {
    }

    /// <summary>Java's Throwable; a .NET exception so it can be thrown and caught.</summary>
    public class Throwable : System.Exception
    {
        public Throwable() { }

        public Throwable(string message, System.Exception inner = null) : base(message, inner) { }

        /// <summary>Wraps a .NET exception; a Throwable is returned as it is.</summary>
        public static Throwable FromException(System.Exception e) => e as Throwable ?? new Throwable(e?.Message, e);
    }

    public class Exception : Throwable
    {
        public Exception() { }

        public Exception(string message) : base(message) { }
    }

    public class IllegalArgumentException : Exception
    {
        public IllegalArgumentException(string message) : base(message) { }
    }
}

namespace Java.Net
{
    /// <summary>The connection a request body is written to; here a buffer the message handler sends.</summary>
    public class HttpURLConnection : Java.Lang.Object
    {
        public Stream OutputStream { get; } = new MemoryStream();
    }
}

namespace Javax.Net.Ssl
{
    /// <summary>Present so the namespace 009 imports exists; nothing in 009 uses it.</summary>
    public abstract class SSLSocketFactory : Java.Lang.Object
    {
    }
}
