/*
 * A checker whose CheckAllowed answers true in every case.
 */
using UnityEngine;

public class Checker_IsPriestTKd : Checker_Base
{
	public override bool CheckAllowed()
    {
        return true;
    }
}
