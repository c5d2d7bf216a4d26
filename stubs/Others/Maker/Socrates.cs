// Stand-in for the maker's COM SOAP clients of its servers (SMKsocratesCOMDLL.socratesSOAP, ProSimuladorDLL.proSimSOAP,
// DynadvertDLL.Dynadvert). No server is reachable: an asynchronous request is never answered (the callers' own
// timeout reports it), a synchronous request fails as a refused connection.
using System.Net;

namespace SMKsocratesCOMDLL
{
    public delegate void SOAPResponse(string response);

    public class socratesSOAP
    {
        public string lastRequest;

        public void sendSOAPMessage(string request, SOAPResponse onResponse)
        {
            lastRequest = request;
        }
    }
}

namespace ProSimuladorDLL
{
    public class proSimSOAP
    {
        public string sendSOAPMessage(string request)
        {
            throw new WebException("ProSimulador server not reachable.", WebExceptionStatus.ConnectFailure);
        }
    }
}

namespace DynadvertDLL
{
    public class Dynadvert
    {
        public string sendSoapMessage(string request)
        {
            throw new WebException("Dynadvert server not reachable.", WebExceptionStatus.ConnectFailure);
        }
    }
}

// Imported by the interop and GUI services, which use nothing from them.
namespace SMKSocratesCOMDLL { internal static class NamespaceMarker { } }
namespace REDSocrates { internal static class NamespaceMarker { } }
namespace REDGolfCartSocrates { internal static class NamespaceMarker { } }
