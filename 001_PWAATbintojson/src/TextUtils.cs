namespace PWAAT_bin_to_json;

public static class TextUtils
{
	public class TextEntry
	{
		public int Index { get; set; }
		public string Original { get; set; } = string.Empty;
		public string Translation { get; set; } = string.Empty;
	}

	/// <summary>
	/// Maps the full-width forms U+FF01..U+FF5E to U+0021..U+007E and the ideographic space to a
	/// space; every other character is left alone.
	/// </summary>
	public static string ToHalfWidthChars(string text)
	{
		return string.Create(text.Length, text, (chars, source) =>
		{
			for (int i = 0; i < source.Length; i++)
			{
				char c = source[i];
				chars[i] = c switch
				{
					>= '\uFF01' and <= '\uFF5E' => (char)(c - 0xFEE0),
					'\u3000' => ' ',
					_ => c
				};
			}
		});
	}

	/// <summary>
	/// The reverse of <see cref="ToHalfWidthChars"/>.
	/// </summary>
	public static string ToFullWidthChars(string text)
	{
		return string.Create(text.Length, text, (chars, source) =>
		{
			for (int i = 0; i < source.Length; i++)
			{
				char c = source[i];
				chars[i] = c switch
				{
					>= '\u0021' and <= '\u007E' => (char)(c + 0xFEE0),
					' ' => '\u3000',
					_ => c
				};
			}
		});
	}
}
