// Stand-ins for two plugins: Joystick Pack's Joystick (the on-screen stick, only a field's type
// here) and the Vibration plugin, which logs instead of vibrating a device.
using UnityEngine;

public class Joystick : MonoBehaviour
{
}

public static class Vibration
{
    public static void Vibrate(long milliseconds) => Debug.Log("Vibration: " + milliseconds + " ms");
}
