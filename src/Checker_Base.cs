/*
 * Base for components that answer a yes-or-no permission query through CheckAllowed.
 */
using UnityEngine;

public abstract class Checker_Base : MonoBehaviour
{
    public abstract bool CheckAllowed();
}
