/*
 * Telekinesis target that sets trg active or inactive by dst_state; it does nothing when trg is
 * unset.
 */
using UnityEngine;

public class Tel_Target_DisableObject : Tel_Target_Base
{
	public GameObject trg;
	public bool dst_state;



	public override void Interact( Telekinesis m )
	{
		if( trg )
		{
			trg.SetActive( dst_state );
		}
	}
}
