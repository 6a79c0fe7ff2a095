/*
 * Each type T gets its own static instance, set only through InitSingletone; Init and LoadData are
 * empty hooks for subclasses.
 */
using UnityEngine;

public class SingletoneBase<T> : MonoBehaviour
{
    public static T instance;

    public void InitSingletone(T newInstance)
    {
        instance = newInstance;
    }
    public virtual void Init()
    {

    }
    public virtual void LoadData()
    {

    }
}
