/// <summary>
/// Installs no bindings, because its InstallBindings override is left empty.
/// </summary>
public class GlobalPriorityInstaller : SMKMonoInstaller
{
    public override void InstallBindings()
    {
    }
}
