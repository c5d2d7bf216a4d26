/*
 * Sends a request string through an external SOAP client and parses two kinds of XML response into
 * an integer return code. Each reader walks the XML with a forward-only reader and remembers the
 * name of the last opening tag, so that the text node after it can be stored as that field's
 * value. The advertiser reader also stores the session id in static state and rebuilds a static
 * list with one ad space id per configuration block. Both readers clear the shared return message
 * in AuthenticationWebServices before returning. isOK checks a returned code against a fixed
 * table.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;

public class DynAdvert
{
    /// <summary>
    /// Replaced by a new list on every call to ReadGetAdvertisersResponse. It gets one entry per
    /// closed AD_SPACE_CONFIGURATION element, in document order.
    /// </summary>
    static private List<int> adSpaces;
    /// <summary>
    /// Overwritten only when a SESSION_ID text node is read, so a response without one keeps the
    /// previous session.
    /// </summary>
    private static string sessionID = "";
    /// <summary>
    /// A new int[1] holds a single 0, so isOK is true only for 0.
    /// </summary>
    private static readonly int[] okErrorCodes = new int[1];

    public static string WriteGetAdvertisersRequest()
    {       
        StringBuilder jsonStringBuilder = new StringBuilder();

        return jsonStringBuilder.ToString();
    }

    public static string WriteNotifyViewingsRequest()
    {
        StringBuilder jsonStringBuilder = new StringBuilder();

        return jsonStringBuilder.ToString();
    }

    public static string SendMessage(string request)
    {
        DynadvertDLL.Dynadvert dyn = new DynadvertDLL.Dynadvert();
        return dyn.sendSoapMessage(request);

    }

    public static int ReadGetAdvertisersResponse(string response)
    {
        // Starts as -777, so a response with no RETURN_CODE element returns that value.
        int returnCode = AuthenticationWebServices.internalErrorCode;
        string element = "";
        int advertiserId = 0;
        int adSpacebyAdvertiserId = 0;
        adSpaces = new List<int>();

        XmlReader reader = XmlReader.Create(new StringReader(response));

        while (reader.Read())
        {
            switch (reader.NodeType)
            {
                case XmlNodeType.Element: // The node is an element.
                    // Only the name is kept; attributes are ignored, and values come from the text
                    // node that follows.
                    element = reader.Name;
                    break;
                case XmlNodeType.EndElement:
                    if (reader.Name == "AD_SPACE_CONFIGURATION")
                    {
                        // Adds the last AD_SPACE_ID seen inside the block, or 0 if the block had
                        // none, then resets both values for the next block.
                        adSpaces.Add(adSpacebyAdvertiserId);
                        advertiserId = 0;
                        adSpacebyAdvertiserId = 0;
                    }
                    break;
                case XmlNodeType.Text:
                    switch (element) {
                        case "SESSION_ID":
                            {
                                sessionID = reader.Value;
                                break;
                            }
                        case "RETURN_CODE":
                            {
                                // int.Parse throws on non-numeric text, and the method then ends
                                // without returning a code.
                                returnCode = int.Parse(reader.Value);
                                break;
                            }
                        case "ADVERTISER_ID":
                            {
                                advertiserId = int.Parse(reader.Value);
                                break;
                            }
                        case "AD_SPACE_ID":
                            {
                                adSpacebyAdvertiserId = int.Parse(reader.Value);
                                break;
                            }
                     }
                     // Cleared so that only the first text node after an opening tag counts as
                     // that element's value.
                     element = "";
                     break;
            }
        }

        AuthenticationWebServices.SetReturnMessage("");
        reader.Close();
        return returnCode;
    }

    public static int ReadNotifyViewingsResponse(string response)
    {
        int returnCode = AuthenticationWebServices.internalErrorCode;
        string element = "";

        XmlReader reader = XmlReader.Create(new StringReader(response));
        while (reader.Read())
        {
            switch (reader.NodeType)
            {
                case XmlNodeType.Element: // The node is an element.
                    element = reader.Name;
                    break;
                case XmlNodeType.Text:
                    switch (element)
                    {
                        case "RETURN_CODE":
                            {
                                returnCode = int.Parse(reader.Value);
                                break;
                            }
                    }
                    element = "";
                    break;
            }
        }

        AuthenticationWebServices.SetReturnMessage("");
        reader.Close();
        return returnCode;
    }

    public static bool isOK(int errorCode)
    {
        // Linear scan; with the single-zero table, isOK(0) is true and isOK(-777) is false.
        for (int i = 0; i < okErrorCodes.Length; i++)
        {
            if (okErrorCodes[i] == errorCode)
                return true;
        }
        return false;
    }
}
