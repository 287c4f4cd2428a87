using UnityEngine;

/// <summary>
/// The game mode, taken at Start from the saved values that the arena reads.
/// </summary>
public class Showroom : MonoBehaviour
{
    private static Showroom _Instance;

    public bool tankMode;
    public bool warMode;
    public bool tankRunMode;

    void Start()
    {
        string prefix = VehicleList.Instance.getPrefsPrefix();
        tankMode = PlayerPrefs.GetString(prefix + "isSpecial") == "Yes";
        warMode = PlayerPrefs.GetInt(prefix + "WarMode") == 1;
        tankRunMode = PlayerPrefs.HasKey(prefix + "TankRunMode");
    }

    public static Showroom Instance
    {
        get
        {
            if (_Instance == null)
            {
                _Instance = FindObjectOfType<Showroom>();
            }

            return _Instance;
        }
    }
}
