/*
 * HUD icon showing the state of one player power. Start finds the player by tag and fetches the
 * power component by its type name, disabling this script if either is missing. Update then picks
 * a sprite every frame, with separate rules for Combustion because it also reports whether
 * combustion is currently available.
 */
using UnityEngine;
using UnityEngine.UI;

public class PowerIndicatorIcon : MonoBehaviour
{
	public string powerComponent;
	public Sprite power_normal;
	public Sprite power_active;
	public Sprite power_disabled;
	public Sprite power_empty;
	public string playerTag = "Player";
	public GameObject textObj;

	Power_Base power;
	Image img;
	Combustion comb;
	float timeForFlickerChange;
	bool flickerMode;
	float flickerDurA = 0.1f;
	float flickerDurB = 1.0f;

	void Start()
	{
		GameObject pl = GameObject.FindGameObjectWithTag( playerTag );
		if( !pl )
		{
			enabled = false;
			Debug.LogWarning( "Player object with a tag: [" + playerTag + "] was not found." );
			return;
		}

		// GetComponent with a string looks the component up by type name. The cast gives null if
		// the component is not a Power_Base.
		power = pl.GetComponent( powerComponent ) as Power_Base;
		if( !power )
		{
			enabled = false;
			Debug.LogWarning( "Power component [" + powerComponent + "] was not found on [" + pl + "]" );
		}

		// This is an exact type comparison, so a subclass of Combustion falls into the
		// ordinary-power branch.
		if( power && power.GetType() == typeof( Combustion ) )
		{
			comb = (Combustion)power;
		}

		img = GetComponent<Image>();
	}

	void Update()
	{
		if( power == null )
		{
			return;
		}


		// Combustion shows empty if not available in the chapter, disabled if combustion is
		// unavailable, and otherwise active or normal depending on powerActive.
		if( comb )
		{
			if( !power.IsAvailableInChapter() )
			{
				img.sprite = power_empty;
			}
			else
			{
				if( comb.CombustionAvailable )
				{
					if( power.powerActive )
					{
						img.sprite = power_active;
					}
					else
					{
						img.sprite = power_normal;
					}
				}
				else
				{
					img.sprite = power_disabled;
				}
			}
		}
		else
		{
			if( !power.IsAvailableInChapter() )
			{
				img.sprite = power_empty;
			}
			else
			{
				// Other powers show normal while active and disabled while inactive; power_active
				// appears only for combustion.
				if( power.powerActive )
				{
					img.sprite = power_normal;
				}
				else
				{
					img.sprite = power_disabled;
				}
			}
		}
	}
}
