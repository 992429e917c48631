using System.IO;

/// <summary>
/// Reads a text line by line.
/// </summary>
public class FastStringReader : StringReader {
	public FastStringReader(string text) : base(text) {
	}
}
