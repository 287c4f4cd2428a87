using UnityEngine;

public class PowerUpManagerVoxel : MonoBehaviour
{
    public GameObject healthPowerUp;

    /// <summary>
    /// Puts a live health pickup where at stands.
    /// </summary>
    public void DropHealth(Transform at)
    {
        GameObject drop = Instantiate(healthPowerUp, at.position, Quaternion.identity);
        drop.SetActive(true);
    }
}
