using UnityEngine;

/// <summary>
/// Showroom settings: how vehicles unlock, their prices and which are unlocked.
/// </summary>
public class ShowroomHandler : MonoBehaviour
{
    public bool unlockByTime;
    public bool unlockByLevel;
    public bool unlockByStars;
    public bool unlockByCash;

    public int[] vehiclePrices;
    public bool[] isUnlocked;
}
