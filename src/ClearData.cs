/*
 * Erases every PlayerPrefs key, including achievement progress, ownership and the NoAds key.
 */
using UnityEngine;

public class ClearData : MonoBehaviour
{
    public void Clear()
    {
        PlayerPrefs.DeleteAll();
    }
}
