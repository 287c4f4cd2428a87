// Stand-in for the SAIC AI driver package: the car's centre of mass and a navigator that can be
// stopped and resumed; nothing drives.
using UnityEngine;

public class SAICSmartAICar : MonoBehaviour
{
    public Transform COM;
    public SAICNavigator navigator = new SAICNavigator();
}

public class SAICNavigator
{
    public void Stop()
    {
    }

    public void Resume()
    {
    }
}
