// Stand-in for the maker's native 3DOF motion platform library (SMK3DOFHandler). No platform is connected: starting
// answers an error (0), the status reads 0 (not active), and motion, rumble and commands go nowhere.
public static class SMK3DOFHandler
{
    public static int Start3DOF() => 0;

    public static void Close3DOF() { }

    public static int GetStatus3DOF(int index) => 0;

    public static void SendCommand3DOF(int command, int value) { }

    public static void UpdateMotion3DOF(float roll, float pitch, float accelerationX, float accelerationY, float accelerationZ) { }

    public static void PlayRumble3DOF(int type, float intensity) { }

    public static void StopRumble3DOF() { }
}
