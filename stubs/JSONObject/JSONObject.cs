// Stand-in for JSONObject, the JSON library for Unity that the game names (global namespace): a JSON value (object,
// array, string, number, bool or null) that is built field by field, printed as compact JSON and parsed from text.
// Written from the game's calls; numbers are held as float, as its callers read them (`.n`).
using System.Collections.Generic;
using System.Globalization;
using System.Text;

/// <summary>
/// Holds one JSON value as a tagged record: type picks which of list, keys, str, n or b has
/// meaning. Objects keep field names in keys, in step with their values in list, so a repeated name
/// is stored twice and the indexer returns the first. Parsing walks the text with one shared
/// position through Parse and its helpers, and throws FormatException on malformed or trailing
/// text. ToString prints compact JSON back through Print and Quote.
/// </summary>
public class JSONObject
{
	public enum Type { NULL, STRING, NUMBER, OBJECT, ARRAY, BOOL }

	public Type type = Type.NULL;
	public List<JSONObject> list;
	public List<string> keys;
	public string str;
	public float n;
	public bool b;

	public JSONObject()
	{
	}

	public JSONObject(Type t)
	{
		type = t;
		if (t == Type.OBJECT || t == Type.ARRAY)
		{
			list = new List<JSONObject>();
			keys = t == Type.OBJECT ? new List<string>() : null;
		}
	}

	public JSONObject(float f)
	{
		type = Type.NUMBER;
		n = f;
	}

	// Parses JSON text. The callers pass no depth limit (a negative maxDepth) and a lenient parse; the whole text is read.
	public JSONObject(string json, int maxDepth = -2, bool storeExcessLevels = false, bool strict = false)
	{
		string s = json ?? string.Empty;
		int pos = 0;
		JSONObject parsed = Parse(s, ref pos);
		SkipSpace(s, ref pos);
		if (pos < s.Length) throw new System.FormatException("JSONObject: unexpected text at " + pos);
		type = parsed.type; list = parsed.list; keys = parsed.keys; str = parsed.str; n = parsed.n; b = parsed.b;
	}

	private static JSONObject Text(string s) => new JSONObject { type = Type.STRING, str = s };

	private static JSONObject Bool(bool v) => new JSONObject { type = Type.BOOL, b = v };

	public JSONObject this[string key]
	{
		get
		{
			if (type != Type.OBJECT) return null;
			int i = keys.IndexOf(key);
			return i < 0 ? null : list[i];
		}
	}

	// Adding to a null value makes it an array.
	public void Add(JSONObject value)
	{
		if (type == Type.NULL) { type = Type.ARRAY; list = new List<JSONObject>(); }
		list.Add(value ?? new JSONObject());
	}

	// Adding a field to a null value makes it an object.
	public void AddField(string name, JSONObject value)
	{
		if (type == Type.NULL) { type = Type.OBJECT; list = new List<JSONObject>(); keys = new List<string>(); }
		keys.Add(name);
		list.Add(value ?? new JSONObject());
	}

	public void AddField(string name, string value) => AddField(name, value == null ? new JSONObject() : Text(value));

	public void AddField(string name, float value) => AddField(name, new JSONObject(value));

	public void AddField(string name, bool value) => AddField(name, Bool(value));

	public override string ToString()
	{
		var sb = new StringBuilder();
		Print(sb);
		return sb.ToString();
	}

	private void Print(StringBuilder sb)
	{
		switch (type)
		{
			case Type.STRING: Quote(sb, str); break;
			case Type.NUMBER: sb.Append(n.ToString("R", CultureInfo.InvariantCulture)); break;
			case Type.BOOL: sb.Append(b ? "true" : "false"); break;
			case Type.OBJECT:
				sb.Append('{');
				for (int i = 0; i < list.Count; i++)
				{
					if (i > 0) sb.Append(',');
					Quote(sb, keys[i]);
					sb.Append(':');
					list[i].Print(sb);
				}
				sb.Append('}');
				break;
			case Type.ARRAY:
				sb.Append('[');
				for (int i = 0; i < list.Count; i++)
				{
					if (i > 0) sb.Append(',');
					list[i].Print(sb);
				}
				sb.Append(']');
				break;
			default: sb.Append("null"); break;
		}
	}

	private static void Quote(StringBuilder sb, string s)
	{
		sb.Append('"');
		foreach (char c in s)
		{
			switch (c)
			{
				case '"': sb.Append("\\\""); break;
				case '\\': sb.Append("\\\\"); break;
				case '\n': sb.Append("\\n"); break;
				case '\r': sb.Append("\\r"); break;
				case '\t': sb.Append("\\t"); break;
				default:
					if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4"));
					else sb.Append(c);
					break;
			}
		}
		sb.Append('"');
	}

	private static void SkipSpace(string s, ref int pos)
	{
		while (pos < s.Length && char.IsWhiteSpace(s[pos])) pos++;
	}

	private static JSONObject Parse(string s, ref int pos)
	{
		SkipSpace(s, ref pos);
		if (pos >= s.Length) throw new System.FormatException("JSONObject: unexpected end of text");
		char c = s[pos];
		if (c == '{')
		{
			var obj = new JSONObject(Type.OBJECT);
			pos++;
			SkipSpace(s, ref pos);
			if (pos < s.Length && s[pos] == '}') { pos++; return obj; }
			while (true)
			{
				SkipSpace(s, ref pos);
				if (pos >= s.Length || s[pos] != '"') throw new System.FormatException("JSONObject: a field name expected at " + pos);
				string key = ParseString(s, ref pos);
				SkipSpace(s, ref pos);
				Expect(s, ref pos, ':');
				obj.AddField(key, Parse(s, ref pos));
				SkipSpace(s, ref pos);
				if (pos < s.Length && s[pos] == ',') { pos++; continue; }
				Expect(s, ref pos, '}');
				return obj;
			}
		}
		if (c == '[')
		{
			var arr = new JSONObject(Type.ARRAY);
			pos++;
			SkipSpace(s, ref pos);
			if (pos < s.Length && s[pos] == ']') { pos++; return arr; }
			while (true)
			{
				arr.Add(Parse(s, ref pos));
				SkipSpace(s, ref pos);
				if (pos < s.Length && s[pos] == ',') { pos++; continue; }
				Expect(s, ref pos, ']');
				return arr;
			}
		}
		if (c == '"') return Text(ParseString(s, ref pos));
		if (Word(s, ref pos, "true")) return Bool(true);
		if (Word(s, ref pos, "false")) return Bool(false);
		if (Word(s, ref pos, "null")) return new JSONObject();
		int start = pos;
		while (pos < s.Length && "+-0123456789.eE".IndexOf(s[pos]) >= 0) pos++;
		if (pos == start || !float.TryParse(s.Substring(start, pos - start), NumberStyles.Float, CultureInfo.InvariantCulture, out float f))
			throw new System.FormatException("JSONObject: a value expected at " + start);
		return new JSONObject(f);
	}

	private static void Expect(string s, ref int pos, char c)
	{
		if (pos >= s.Length || s[pos] != c) throw new System.FormatException("JSONObject: '" + c + "' expected at " + pos);
		pos++;
	}

	private static bool Word(string s, ref int pos, string word)
	{
		if (string.CompareOrdinal(s, pos, word, 0, word.Length) != 0) return false;
		pos += word.Length;
		return true;
	}

	private static string ParseString(string s, ref int pos)
	{
		var sb = new StringBuilder();
		pos++;
		while (pos < s.Length && s[pos] != '"')
		{
			char c = s[pos++];
			if (c != '\\') { sb.Append(c); continue; }
			if (pos >= s.Length) break;
			char e = s[pos++];
			switch (e)
			{
				case 'n': sb.Append('\n'); break;
				case 'r': sb.Append('\r'); break;
				case 't': sb.Append('\t'); break;
				case 'b': sb.Append('\b'); break;
				case 'f': sb.Append('\f'); break;
				case 'u':
					sb.Append((char)int.Parse(s.Substring(pos, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture));
					pos += 4;
					break;
				default: sb.Append(e); break;
			}
		}
		Expect(s, ref pos, '"');
		return sb.ToString();
	}
}
