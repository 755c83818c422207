/*
 * Logs a line each time its setup is activated.
 */
using UnityEngine;

public class SetupActivation_test : MonoBehaviour
{
    //Public methods

    public void OnSetupActivated()
    {
        Debug.Log("Setup was activated.");
    }
}
