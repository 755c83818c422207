// Stand-in for Unity's UnityEngine.LayerMask: a bit mask of layers; names beyond the built-in ones take the next free user layer (8-31) when first asked for.

namespace UnityEngine
{
	public struct LayerMask
	{
		int m_Mask;

		static readonly string[] s_Names = new string[32];

		static LayerMask()
		{
			s_Names[0] = "Default";
			s_Names[1] = "TransparentFX";
			s_Names[2] = "Ignore Raycast";
			s_Names[4] = "Water";
			s_Names[5] = "UI";
		}

		public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
		public static implicit operator LayerMask(int intVal) { LayerMask mask; mask.m_Mask = intVal; return mask; }

		public static int NameToLayer(string layerName)
		{
			if (string.IsNullOrEmpty(layerName))
				return -1;
			for (int i = 0; i < 32; i++)
				if (s_Names[i] == layerName)
					return i;
			for (int i = 8; i < 32; i++)
			{
				if (s_Names[i] == null)
				{
					s_Names[i] = layerName;
					return i;
				}
			}
			return -1;
		}
	}
}
