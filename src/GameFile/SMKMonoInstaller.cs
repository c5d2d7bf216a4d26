// The project's installer base under its SMK name: the same class as JALTALORMonoInstaller, so every installer
// shares the statics Configuration and SimMode that GlobalInstaller sets.
public abstract class SMKMonoInstaller : JALTALORMonoInstaller
{
}
