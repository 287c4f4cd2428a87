using System.Collections.Generic;
using UnityEngine;

public class MiniMap : MonoBehaviour
{
    public List<GameObject> blips = new List<GameObject>();

    /// <summary>
    /// Each target is kept once.
    /// </summary>
    public void RegisterNewMiniMapBlip(GameObject target)
    {
        if (!blips.Contains(target))
        {
            blips.Add(target);
        }
    }
}
