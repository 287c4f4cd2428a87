using UnityEngine;

/// <summary>
/// Marks a cross promo object; AdManager shows and hides it.
/// </summary>
public class JSON_CrossPromo : MonoBehaviour
{
}
