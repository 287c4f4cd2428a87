using UnityEngine;

/// <summary>
/// The game mode chosen in the showroom.
/// </summary>
public class Showroom : MonoBehaviour
{
    private static Showroom _Instance;

    public bool tankMode;
    public bool warMode;
    public bool tankRunMode;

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
