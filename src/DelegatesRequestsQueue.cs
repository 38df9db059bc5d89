/*
 * Bundles a main action and a sub action into a value struct, and exposes one shared component
 * that accepts such pairs or bare actions through its AddDelegate overloads.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// As a struct, each element is copied when it is passed or stored.
/// </summary>
public struct DelegateQueueElement
{
    public System.Action MainAction;
    public System.Action SubAction;

    public DelegateQueueElement(
        System.Action mainAction, 
        System.Action subAction)
    {
        this.MainAction = mainAction;
        this.SubAction = subAction;
    }
}

public class DelegatesRequestsQueue : MonoBehaviour
{
    private static DelegatesRequestsQueue instance;

    private List<DelegateQueueElement> delegatesQueue;

    /// <summary>
    /// Creates a new GameObject with this component on first access. It does the same after the
    /// stored instance is destroyed, because Unity's overloaded comparison then reports it as null.
    /// </summary>
    public static DelegatesRequestsQueue Instance
    {
        get
        {
            if (instance != null)
            {
                return instance;
            }

            GameObject go = new GameObject("Delegates Queue Controller");
            instance = go.AddComponent<DelegatesRequestsQueue>();
            return instance;
        }
    }

    public void AddDelegate(DelegateQueueElement newDelegate)
    {
    }

    public void AddDelegate(System.Action mainAction)
    {
    }

    public void AddDelegate(System.Action mainAction, System.Action subAction)
    {
    }
}
