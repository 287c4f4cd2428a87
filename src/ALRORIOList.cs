/*
 * Keeps static registries of instances: Units gains each instance in Awake and loses it in
 * OnDestroy, while ActiveUnits follows OnEnable and OnDisable. Each closed type T gets its own
 * pair of lists, because static members are separate per generic instantiation.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class ALRORIOList<T> : ALRORIO where T : ALRORIOList<T>
{
    public static List<T> Units { get; private set; }
    public static List<T> ActiveUnits { get; private set; }

    /// <summary>
    /// Throws a NullReferenceException if read before any T has run Awake, since Units is still
    /// null then.
    /// </summary>
    public static int Cnt { get { return Units.Count; } }

    protected override void Awake()
    {
        // wrapper init
        base.Awake();

        // The first T to wake creates both lists, and every later instance shares them.
        if (Units == null)
        {
            Units = new List<T>();
            ActiveUnits = new List<T>();
        }

        Units.Add((T)this);
    }

    protected virtual void OnEnable()
    {
        ActiveUnits.Add((T)this);
    }

    protected virtual void OnDisable()
    {
        ActiveUnits.Remove((T)this);
    }

    /// <summary>
    /// A destroyed instance leaves Units, so Cnt counts live ones only.
    /// </summary>
    protected virtual void OnDestroy()
    {
        Units.Remove((T)this);
    }
}
