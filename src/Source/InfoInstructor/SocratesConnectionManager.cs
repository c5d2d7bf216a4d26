/*
 * Creates the socratesSOAP client on the first Call but sends nothing and returns an empty string;
 * its group error code is 2.
 */
using SMKsocratesCOMDLL;
public class SocratesConnectionManager: IConnectionManager 
{
	private SMKsocratesCOMDLL.socratesSOAP socrates = null;
	public string Call(string request)
	{
		if (socrates == null)
        {
            socrates = new SMKsocratesCOMDLL.socratesSOAP();
        }
		return string.Empty;
		
	}

	public string GetGroupErrorCode()
	{
		return 2.ToString();
	}
}
