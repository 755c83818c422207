/*
 * Holds one sprite animation clip as an asset and gives it value equality over its contents.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AnimationDBclip : ScriptableObject, IEquatable< AnimationDBclip >
{
		public List<Sprite> spriteList;
		public GameObject effectPref;
		public float frameTime = 15.0f;

		public bool looping = true;

		public string[] trigger = new string[0];

		public override bool Equals (System.Object obj)
		{
		    AnimationDBclip clip = obj as AnimationDBclip;

		    if (clip == null)
		    {
		        return false;
		    }

		    return Equals (clip);
		}

		/// <summary>
		/// Two clips are equal when their sprite lists match element by element in order, and their
		/// frame time, looping flag, effect prefab and trigger strings all match. Comparing a clip
		/// with the same instance returns true at once.
		/// </summary>
		public bool Equals (AnimationDBclip other)
		{
			if (other == null)
			{
				return false;
			}

			if (object.ReferenceEquals (this, other))
			{
				return true;
			}

			// compare individual values
			if (!System.Linq.Enumerable.SequenceEqual (spriteList, other.spriteList))
			{
				return false;
			}

			if (frameTime != other.frameTime)
			{
				return false;
			}

			if (looping != other.looping)
			{
				return false;
			}

			if (effectPref != other.effectPref)
			{
				return false;
			}

			if (trigger.Length != other.trigger.Length)
			{
				return false;
			}

			var comparer = EqualityComparer< string >.Default;
			for (int i = 0; i < trigger.Length; ++i)
			{
				if (!comparer.Equals (trigger[i], other.trigger[i]))
				{
					return false;
				}
			}

			// everything is equal to this point
			return true;
		}

		public override int GetHashCode ()
		{
		    // A constant hash stays consistent with the content-based Equals, since clips that
		    // compare equal always hash alike.
		    return 0;
		}
}
