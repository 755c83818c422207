/*
 * Keeps the object active only while the given season matches the one it belongs to.
 */
using UnityEngine;

public class EnvironmentSeasonSys : MonoBehaviour
{

    public enum Season{
        Normal,
        Winter,
        Hell
    }
    public Season objectSeason;

    public void SetSeason(Season s){
        gameObject.SetActive(s == objectSeason);
    }
}
