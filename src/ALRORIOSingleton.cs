using UnityEngine;

// A template monobehaviour singleton wrapper class
public abstract class ALRORIOSingleton<T> : ALRORIO where T : MonoBehaviour
{
    /// <summary>
    /// Static per closed generic type, so each T keeps its own instance.
    /// </summary>
    public static T I { get; private set; }

    protected override void Awake()
    {
        // wrapper init
        base.Awake();

        // test whether singleton reference already has a value,  
        // if it does, fire an exception
        if (I != null)
        {
            throw new System.Exception(this + " is instantiating a singleton that has already been declared, of type " + typeof(T));
        }

        I = this as T;

        // test whether this class has been setup correctly, 
        // this test is not exhaustive, but can help find bad class setups
        if (I == null)
        {
            // I is not the correct type, throw the exception and correct it!
            throw new System.ArgumentException(GetType() + " generic definition is incorrect! Check " + GetType() + ".cs!");
        }
    }
}
