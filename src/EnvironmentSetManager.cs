/*
 * Holds the current environment set, and Awake stores the component in the static SharedInstance
 * for later readers.
 */
using UnityEngine;

public class EnvironmentSet
{
    public int SetId;
}

public class EnvironmentSetManager : MonoBehaviour
{
    public static EnvironmentSetManager SharedInstance;
    public EnvironmentSet CurrentEnvironmentSet = new EnvironmentSet();

    void Awake()
    {
        SharedInstance = this;
    }
}
