/*
 * Initialized always returns false.
 */
using UnityEngine;

//
// TEMP STUB
//

class SteamManager : MonoBehaviour
{
    public static bool Initialized
    {
        get
        {
            return false;
        }
    }
}
