/*
 * Holds the player's current boost and the object used for boost particles.
 */
using UnityEngine;

public class PlayerHandler : MonoBehaviour
{
    public float currentBoost;
    public GameObject boostParticles;
}
