// Stand-in for the Jump subscription plug-in's JumpPlugin (Runtime.CloudNative.Jump): on Start it signs
// in the local user named by the setting GAME_LOCAL_USER (default "player") and raises Initialized;
// with the setting empty or blank the sign-in fails and Initialized is never raised. Nothing is reached.
using System;
using UnityEngine;

namespace Runtime.CloudNative.Jump
{
	public class JumpPlugin : MonoBehaviour
	{
		public string userId;

		public event EventHandler Initialized;

		void Start()
		{
			string user = Environment.GetEnvironmentVariable("GAME_LOCAL_USER") ?? "player";
			if (user.Trim() == "")
			{
				Debug.Log("Jump: no local user, sign-in failed");
				return;
			}
			userId = user;
			Debug.Log("Jump: signed in as " + userId);
			if (Initialized != null) { Initialized(this, EventArgs.Empty); }
		}
	}
}
