// The project's UNet channel indices for [Command]/[ClientRpc]: channel 0 of the network configuration is the
// reliable sequenced one (messages that must arrive), channel 1 the unreliable one (animation states that are
// resent continuously).
public static class NetworkChannels
{
    public const int Important = 0;
    public const int Animation = 1;
}
