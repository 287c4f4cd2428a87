/*
 * Gives other code the scene's MenuHandlerGameplay through a cached static lookup.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Arena UI data: the cross promos and the pickup sounds.
/// </summary>
public class MenuHandlerGameplay : MonoBehaviour
{
    private static MenuHandlerGameplay _Instance;

    public List<JSON_CrossPromo> CrossPromos = new List<JSON_CrossPromo>();

    public AudioClip blastSFX;
    public AudioClip coinsSFX;
    public AudioClip batterySFX;

    public static MenuHandlerGameplay Instance
    {
        get
        {
            // Unity's null test also matches a destroyed object, so the search runs again after
            // one is destroyed.
            if (_Instance == null)
            {
                _Instance = FindObjectOfType<MenuHandlerGameplay>();
            }

            return _Instance;
        }
    }
}
