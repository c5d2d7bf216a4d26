// The project's press-length reader for one button: fed each frame with how long the button has been held
// (0 when released), it tells a short press (released before the long time), the moment the long time is
// reached, and the whole time the press stays long.
public class SignalTime
{
    private readonly float longTime;
    private float previousTime;
    private float currentTime;

    public SignalTime(float longTime)
    {
        this.longTime = longTime;
    }

    public void SetSignalTime(float timePressed)
    {
        previousTime = currentTime;
        currentTime = timePressed;
    }

    public bool IsShortTimePulse
    {
        get { return currentTime <= 0f && previousTime > 0f && previousTime < longTime; }
    }

    public bool IsLongTimePulse
    {
        get { return currentTime >= longTime && previousTime < longTime; }
    }

    public bool IsLongTime
    {
        get { return currentTime >= longTime; }
    }
}
