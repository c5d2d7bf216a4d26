using ProSimuladorDLL;

// The project's IConnectionManager: the public surface of ProsimuladorConnectionManager, which implements it.
public interface IConnectionManager
{
    string Call(string request);
    string GetGroupErrorCode();
}
