using UnityEngine;

/// <summary>
/// Marks a coin trigger.
/// </summary>
public class Coin : MonoBehaviour
{
}
