/*
 * Binds a native checkParameters function and parses its XML reply. ReadCheckParametersResponse
 * walks the XML once, tracking the latest element name and NAME and STATE values. On each closing
 * PARAMETER tag it hands those values to SetParameter, which maps CONNECTION onto
 * DiagnosticParameters.SetIsInternetOK, and isOK decides which return codes mean success.
 */
using System.Runtime.InteropServices;

public static class SMKDiagnosticTool
{
	#region Synchronizer
	/// <summary>
	/// Cdecl entry point in the WebServices/SMK_Diagnostic_Tool native library; it returns an
	/// unmanaged pointer, not a managed string.
	/// </summary>
	[DllImport("WebServices/SMK_Diagnostic_Tool", CallingConvention = CallingConvention.Cdecl)]
	public static extern System.IntPtr checkParameters();
	#endregion

	#region Synchronizer
    	public static int ReadCheckParametersResponse(string response)
    	{
        	// Stays -777 when the reply has no RETURN_CODE text.
        	int returnCode = -777;

        	string nodeName = "";
        	string parameterName = "";
        	int parameterState = 0;
        	System.Xml.XmlReader reader = System.Xml.XmlReader.Create(new System.IO.StringReader(response));

        	while (reader.Read())
        	{
            		switch (reader.NodeType)
            		{
                	case (System.Xml.XmlNodeType.Element): // The node is an element.
                    		nodeName = reader.Name;
                    		break;

                	case (System.Xml.XmlNodeType.EndElement):
                    		switch (reader.Name)
                    		{
                    			case "PARAMETER":
                        			// Name and state are not reset between parameters, so a
                        			// PARAMETER without its own NAME or STATE reuses the previous
                        			// one's values.
                        			SetParameter(parameterName, parameterState);
                        		break;
                    		}
                    		break;

                	case (System.Xml.XmlNodeType.Text): //Display the text in each element.
                    		switch(nodeName)
                    		{
                    			case "RETURN_CODE":
                        		{
                            			// int.Parse throws on non-numeric text, which ends the
                            			// whole read.
                            			returnCode = int.Parse(reader.Value);
                        		}
                        		break;

                    			case "NAME":
                        		{
                            			parameterName = reader.Value;
                        		}
                        		break;

                    			case "STATE":
                        		{
                            			parameterState = int.Parse(reader.Value);
                        		}
                        		break;

                    			case "DESCRIPTION":
                        		{}
                        		break;
                    		}
                    		// Clearing nodeName means only the first text right after a start tag
                    		// is matched; text after a child's end tag is ignored.
                    		nodeName = "";
                    		break;
            		}
        	}
        	AuthenticationWebServices.SetReturnMessage("");
        	reader.Close();
        	return returnCode;
	}

    	private static void SetParameter(string name, int state)
    	{
        	// Only CONNECTION is acted on, and other names are ignored. For example, NAME
        	// CONNECTION with STATE 1 sets internet OK to true.
        	switch (name)
        	{
	            case "CONNECTION":
        	        {
                	switch (state)
                	{
                		case 0: // OFF
                			DiagnosticParameters.SetIsInternetOK(false);
                			break;
                        case 1: //ON
                			DiagnosticParameters.SetIsInternetOK(true);
                			break;
                        default:
                			// Nothing in ReadCheckParametersResponse catches this, so an unknown
                			// state ends the parse.
                			throw new System.Exception("Invalid state " + state + " in parameter " + name);
                	}
                	break;
            	}
        	}
     	}
   	#endregion

    	private static readonly int[] okErrorCodes = {0};

    	public static bool isOK(int errorCode)
    	{
        	// Linear scan of the success list. With only 0 listed, every other code, negatives
        	// included, returns false.
        	for (int i = 0; i < okErrorCodes.Length; ++i)
        		if (okErrorCodes[i] == errorCode) return true;

        	return false;
    	}
}
