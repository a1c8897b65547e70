using UnityEngine;

namespace SoftMasking {
	/// <summary>
	/// Colour masks that pick one mask channel, where gray weights red, green and blue by a third
	/// each.
	/// </summary>
	public static class MaskChannel {
		public static Color alpha	= new Color(0,0,0,1);
		public static Color red		= new Color(1,0,0,0);
		public static Color green	= new Color(0,1,0,0);
		public static Color blue	= new Color(0,0,1,0);
		public static Color gray	= new Color(1,1,1,0)/3.0f;
	}
}
