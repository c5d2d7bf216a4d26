/*
 * IConnectionManager that creates the proSimSOAP client lazily on the first Call, reuses it
 * afterwards, and reports group error code 3.
 */
using ProSimuladorDLL;
public class ProsimuladorConnectionManager : IConnectionManager
{
    private ProSimuladorDLL.proSimSOAP prosimulador = null;

    public string Call(string request)
    {
        if (prosimulador == null)
        {
            prosimulador = new ProSimuladorDLL.proSimSOAP();
        }
        return prosimulador.sendSOAPMessage(request);

    }

    public string GetGroupErrorCode()
    {
        return 3.ToString();
    }
}
