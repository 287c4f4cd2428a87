using UnityEngine;

/// <summary>
/// Holds the opponent car prefabs the arena pools and the prefix put in front of every saved key.
/// </summary>
public class VehicleList : MonoBehaviour
{
    private static VehicleList _Instance;

    public string prefsPrefix;
    public GameObject[] opponentCars;
    public GameObject aiTankEnemy;

    public static VehicleList Instance
    {
        get
        {
            if (_Instance == null)
            {
                _Instance = FindObjectOfType<VehicleList>();
            }

            return _Instance;
        }
    }

    public string getPrefsPrefix()
    {
        return prefsPrefix;
    }
}
