// Stand-in for 2D Toolkit's tk2dTextMesh: holds the text and how it is drawn (colour, scale, anchor, formatting,
// word wrap); GetEstimatedMeshBoundsForString measures a string with a fixed glyph advance and line height.
using System.Collections.Generic;
using UnityEngine;

public class tk2dTextMesh : MonoBehaviour
{
	const float GlyphAdvance = 16f, LineHeight = 32f;

	public string text = "";
	public Color color = Color.white;
	public Vector3 scale = Vector3.one;
	public TextAnchor anchor = TextAnchor.LowerLeft;
	public bool formatting;
	public int wordWrapWidth;

	public Bounds GetEstimatedMeshBoundsForString(string str)
	{
		List<int> lines = LineLengths(str ?? "");
		int longest = 0;
		foreach (int n in lines) longest = System.Math.Max(longest, n);
		float w = longest * GlyphAdvance * Mathf.Abs(scale.x);
		float h = (longest == 0 && lines.Count == 1 ? 0 : lines.Count) * LineHeight * Mathf.Abs(scale.y);
		int a = (int)anchor; // Upper/Middle/Lower by a / 3, Left/Center/Right by a % 3
		Vector3 center = new Vector3((1 - a % 3) * w / 2f, (a / 3 - 1) * h / 2f, 0f);
		return new Bounds(center, new Vector3(w, h, 0f));
	}

	// visible characters per line: colour codes (^C and eight hex digits) take no room when formatting is on,
	// and then words wrap at wordWrapWidth
	List<int> LineLengths(string str)
	{
		var lines = new List<int>();
		int perLine = formatting && wordWrapWidth > 0 ? System.Math.Max(1, (int)(wordWrapWidth / GlyphAdvance)) : int.MaxValue;
		foreach (string paragraph in str.Split('\n'))
		{
			int length = 0;
			bool started = false;
			foreach (string word in paragraph.Split(' '))
			{
				int n = formatting ? Visible(word) : word.Length;
				if (started && length + 1 + n > perLine)
				{
					lines.Add(length);
					length = n;
				}
				else length += (started ? 1 : 0) + n;
				started = true;
			}
			lines.Add(length);
		}
		return lines;
	}

	static int Visible(string word)
	{
		int n = 0;
		for (int i = 0; i < word.Length; i++)
		{
			if (word[i] == '^' && i + 1 < word.Length && word[i + 1] == 'C') i += 9;
			else n++;
		}
		return n;
	}
}
