// The project's list of outside programs that must not run beside the simulator (GlobalInstaller's single-instance
// check and InstanceControllerAction). No such program is named anywhere in this copy, so the list is empty:
// InstanceControllerAction warns whenever the list is not empty.
public static class ConfigurationExternalExecutables
{
    public static readonly string[] EXECUTABLE_NAMES = new string[0];
}
