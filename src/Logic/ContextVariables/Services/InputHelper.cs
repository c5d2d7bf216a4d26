// The project's input helper, bound once in the project context by GlobalInputInstaller for whoever injects it.
namespace TellaDor.Services
{
    public class InputHelper
    {
    }
}
