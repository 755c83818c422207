/*
 * Inspector attributes. BitMaskAttribute keeps the type given to its constructor as propType.
 */
using UnityEngine;

public class BitMaskAttribute : PropertyAttribute
{
    public System.Type propType;
    public BitMaskAttribute(System.Type aType)
    {
        propType = aType;
    }
}

public class ItemTypeFieldAttribute : PropertyAttribute
{
	public ItemTypeFieldAttribute(){
		
	}
}
