using UnityEngine;

using UnityEngine.UI;
using LitJson;

public class StaticManager : MonoBehaviour
{
    public GameObject adManager;
    AdManager adm;

    // Use this for initialization
    void Start()
    {

        // The prefab is instantiated only when no AdManager is in the scene, which avoids a
        // duplicate.
        AdManager ad = FindObjectOfType<AdManager>();
        if (ad == null)
        {
            GameObject go = Instantiate(adManager, Vector3.zero, Quaternion.identity);
            // This is forced active in case the prefab is stored inactive.
            go.SetActive(true);

        }
    }

    // Update is called once per frame
    void Update()
    {

    }


}
