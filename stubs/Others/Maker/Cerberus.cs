// Stand-in for the maker's licence server client (SMKCerberusSRA.Net.Cerberus). There is no licence server: every request is
// refused (RETURN_CODE -1, ACTIVE false), whatever the request, the machine or the settings.
namespace SMKCerberusSRA.Net
{
    public class Cerberus
    {
        const string Refusal = "<RETURN_CODE>-1</RETURN_CODE><RETURN_MESSAGE>No licence: the licence server refuses this simulator.</RETURN_MESSAGE>";

        public string checkSim(string request) =>
            "<CHECK_SIM_RESPONSE><ACTIVE>false</ACTIVE><UPDATE>false</UPDATE><DOWNLOAD>false</DOWNLOAD>" + Refusal + "</CHECK_SIM_RESPONSE>";

        public string getHWID() => "<GET_HWID_RESPONSE>" + Refusal + "</GET_HWID_RESPONSE>";

        public string getSerialNumber() => "<GET_SERIAL_NUMBER_RESPONSE>" + Refusal + "</GET_SERIAL_NUMBER_RESPONSE>";
    }
}

// Imported (with this spelling) by a perception debug script that uses nothing from it.
namespace SMKcerberusSRA { internal static class NamespaceMarker { } }
