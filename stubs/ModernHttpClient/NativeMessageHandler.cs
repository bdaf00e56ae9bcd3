// Stand-in for the ModernHttpClient package (not served): the native handler is a plain
// HttpClientHandler.
using System.Net.Http;

namespace ModernHttpClient
{
    public class NativeMessageHandler : HttpClientHandler
    {
    }
}
