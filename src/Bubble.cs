using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One egg on the board or in the shooter. Color17 is the hidden fossil cell of fossil levels.
/// </summary>
public class Bubble : MonoBehaviour {
	// BubbleManager casts number + 1 to a type, so the colours must stay in this order.
	public enum Type { None, Color1, Color2, Color3, Color4, Color5, Color6, Color7, Color8, Color9,
		Color10, Color11, Color12, Color13, Color14, Color15, Color16, Color17 }

	public Type type = Type.None;

	/// <summary>
	/// A level cell: "1" to "9" give Color1 to Color9, "a" to "h" Color10 to Color17; anything else
	/// is None.
	/// </summary>
	public static Type CharToType(string content) {
		if(content.Length != 1) return Type.None;
		char c = content[0];
		if(c >= '1' && c <= '9') return (Type)(c - '0');
		if(c >= 'a' && c <= 'h') return (Type)(c - 'a' + 10);
		return Type.None;
	}

	/// <summary>
	/// Any colour of the list, or Color1 when it is empty.
	/// </summary>
	public static Type GetRandomColorFromList(List<Type> types) {
		if(types == null || types.Count == 0) return Type.Color1;
		return types[Random.Range(0, types.Count)];
	}
}
