// Stand-in for the JSONObject plug-in: parses JSON text into a tree of objects, arrays and values.
// As in the plug-in, `str` keeps a string's text as written (escapes such as \u30c6 are not decoded);
// numbers and bools keep their text too, so `.str`, `.i`, `.f` and `.b` read a value either way.
using System.Collections.Generic;
using System.Globalization;

public class JSONObject
{
	List<JSONObject> list;		// array items, or object values in key order
	List<string> keys;			// object keys
	public string str;			// text of a string, number or bool

	public JSONObject(string text) : this(text, -2, false, false) { }

	public JSONObject(string text, int maxDepth, bool storeExcessLevels, bool strict)
	{
		int pos = 0;
		Parse(text ?? "", ref pos);
	}

	JSONObject() { }

	public JSONObject this[string key]
	{
		get
		{
			int at = keys == null ? -1 : keys.IndexOf(key);
			return at < 0 ? null : list[at];
		}
	}

	public JSONObject this[int index]
	{
		get { return list != null && index >= 0 && index < list.Count ? list[index] : null; }
	}

	public int Count { get { return list == null ? -1 : list.Count; } }

	public int i { get { return (int)Number; } }

	public float f { get { return (float)Number; } }

	public bool b { get { return str == "true" || Number != 0; } }

	public static implicit operator bool(JSONObject o) { return (object)o != null; }

	double Number
	{
		get
		{
			double v;
			return str != null && double.TryParse(str, NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : 0;
		}
	}

	static void SkipSpace(string t, ref int p)
	{
		while (p < t.Length && char.IsWhiteSpace(t[p])) p++;
	}

	void Parse(string t, ref int p)
	{
		SkipSpace(t, ref p);
		if (p >= t.Length) return;
		char c = t[p];
		if (c == '{' || c == '[')
		{
			list = new List<JSONObject>();
			if (c == '{') keys = new List<string>();
			char close = c == '{' ? '}' : ']';
			p++;
			while (true)
			{
				SkipSpace(t, ref p);
				if (p >= t.Length) return;
				if (t[p] == close) { p++; return; }
				if (t[p] == ',') { p++; continue; }
				if (keys != null)
				{
					JSONObject key = new JSONObject();
					key.Parse(t, ref p);
					keys.Add(key.str);
					SkipSpace(t, ref p);
					if (p < t.Length && t[p] == ':') p++;
				}
				JSONObject item = new JSONObject();
				item.Parse(t, ref p);
				list.Add(item);
			}
		}
		if (c == '"')
		{
			int start = ++p;
			while (p < t.Length && t[p] != '"') p += t[p] == '\\' ? 2 : 1;
			str = t.Substring(start, System.Math.Min(p, t.Length) - start);
			p++;
			return;
		}
		int from = p;
		while (p < t.Length && ",:]}".IndexOf(t[p]) < 0 && !char.IsWhiteSpace(t[p])) p++;
		if (p == from) p++;			// a stray delimiter is skipped
		str = t.Substring(from, p - from);
		if (str == "null") str = null;
	}
}
