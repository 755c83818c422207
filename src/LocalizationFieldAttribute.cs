/*
 * A marker PropertyAttribute with no members, used only to tag fields.
 */
using UnityEngine;

public class LocalizationFieldAttribute : PropertyAttribute
{

}
