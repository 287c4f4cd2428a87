/*
 * Holds a loading background and a static Instance that FindObjectOfType finds on first use and
 * then caches.
 */
using UnityEngine;

public class VoxelEditorManager : MonoBehaviour
{
    private static VoxelEditorManager _Instance;

    public GameObject loadBg;

    public static VoxelEditorManager Instance
    {
        get
        {
            if (_Instance == null)
            {
                _Instance = FindObjectOfType<VoxelEditorManager>();
            }

            return _Instance;
        }
    }
}
