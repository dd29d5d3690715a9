// Stand-in for the JSONObject plug-in (global namespace): the small JSON tree the code builds and reads.
// Only what src/ calls. Parsing and writing are handed on to LitJson (JsonReader / JsonWriter).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using LitJson;

public class JSONObject
{
	public enum Type { NULL, STRING, NUMBER, OBJECT, ARRAY, BOOL }

	public Type type = Type.NULL;
	// Values of an object (parallel to keys) or items of an array; null for any other type.
	public List<JSONObject> list;
	// Field names of an object; empty for any other type, so keys.Contains never throws.
	public List<string> keys = new List<string>();
	public string str;
	public long i;
	double n;
	bool isInteger;
	bool b;

	// An empty object.
	public JSONObject()
	{
		MakeObject();
	}

	public JSONObject(int value)
	{
		SetNumber(value);
	}

	// maxDepth, storeExcessLevels and strict are accepted as callers pass them; LitJson reads the whole text.
	public JSONObject(string json, int maxDepth = -2, bool storeExcessLevels = false, bool strict = false)
	{
		Parse(json);
	}

	// An object whose fields are the dictionary's strings (WWWEX and DataFromServer post these).
	public JSONObject(Dictionary<string, string> dic)
	{
		MakeObject();
		if (dic == null) return;
		foreach (KeyValuePair<string, string> kv in dic)
		{
			keys.Add(kv.Key);
			list.Add(StringNode(kv.Value));
		}
	}

	public static JSONObject Create(string json)
	{
		return new JSONObject(json);
	}

	// True for any instance; a missing object (null) is false.
	public static implicit operator bool(JSONObject o)
	{
		return !ReferenceEquals(o, null);
	}

	public bool IsNull { get { return type == Type.NULL; } }

	public int Count { get { return list == null ? 0 : list.Count; } }

	public JSONObject this[string key]
	{
		get { return GetField(key); }
	}

	public JSONObject this[int index]
	{
		get { return list != null && index >= 0 && index < list.Count ? list[index] : null; }
	}

	public JSONObject GetField(string key)
	{
		if (type != Type.OBJECT) return null;
		int at = keys.IndexOf(key);
		return at < 0 ? null : list[at];
	}

	// Adds the field, or replaces its value when present; a node that isn't an object becomes an empty one first.
	public void SetField(string key, int value)
	{
		if (type != Type.OBJECT) MakeObject();
		int at = keys.IndexOf(key);
		if (at < 0) { keys.Add(key); list.Add(new JSONObject(value)); }
		else list[at] = new JSONObject(value);
	}

	// An object's fields as text: strings as they are, numbers and booleans as JSON writes them,
	// nested objects and arrays as their JSON text, null as "null". Anything but an object gives an empty dictionary.
	public Dictionary<string, string> ToDictionary()
	{
		var result = new Dictionary<string, string>();
		if (type != Type.OBJECT) return result;
		for (int k = 0; k < keys.Count; k++)
		{
			JSONObject v = list[k];
			result[keys[k]] = v == null ? "null" : v.type == Type.STRING ? v.str : v.Print(false);
		}
		return result;
	}

	public string Print(bool pretty = false)
	{
		var w = new JsonWriter();
		w.Validate = false;
		w.PrettyPrint = pretty;
		Write(w);
		string text = pretty ? w.ToString().TrimStart('\r', '\n') : w.ToString();
		return KeepNonAscii(text);
	}

	// LitJson writes every non-ASCII character as \uXXXX; callers (ParameInfo) take a value's text from
	// between its quotes, so those characters are put back as they are. Escaped backslashes are skipped as pairs.
	static string KeepNonAscii(string text)
	{
		if (text.IndexOf("\\u", StringComparison.Ordinal) < 0) return text;
		return Regex.Replace(text, @"\\(\\|u([0-9A-Fa-f]{4}))", m =>
		{
			if (!m.Groups[2].Success) return m.Value;
			int code = int.Parse(m.Groups[2].Value, NumberStyles.HexNumber);
			return code >= 0x80 ? ((char)code).ToString() : m.Value;
		});
	}

	public override string ToString()
	{
		return Print(false);
	}

	// ---- internals -------------------------------------------------------------------------------

	void MakeObject()
	{
		type = Type.OBJECT;
		list = new List<JSONObject>();
		keys = new List<string>();
	}

	void SetNumber(long value)
	{
		type = Type.NUMBER;
		i = value;
		n = value;
		isInteger = true;
	}

	static JSONObject StringNode(string s)
	{
		var node = new JSONObject((string)null);
		if (s != null) { node.type = Type.STRING; node.str = s; }
		return node;
	}

	// Bad or empty text leaves a NULL node. The text is read inside brackets so that a bare value
	// ("abc", 5, true) parses as well as an object or array.
	void Parse(string json)
	{
		type = Type.NULL;
		if (string.IsNullOrEmpty(json)) return;
		try
		{
			var reader = new JsonReader("[" + json + "]");
			if (!reader.Read() || reader.Token != JsonToken.ArrayStart) return;
			if (!reader.Read() || reader.Token == JsonToken.ArrayEnd) return;
			CopyFrom(ReadValue(reader));
		}
		catch (JsonException)
		{
			type = Type.NULL; list = null; keys = new List<string>(); str = null;
		}
	}

	void CopyFrom(JSONObject o)
	{
		type = o.type; list = o.list; keys = o.keys; str = o.str; i = o.i; n = o.n; isInteger = o.isInteger; b = o.b;
	}

	static JSONObject ReadValue(JsonReader r)
	{
		var node = new JSONObject((string)null);
		switch (r.Token)
		{
			case JsonToken.ObjectStart:
				node.MakeObject();
				while (r.Read() && r.Token != JsonToken.ObjectEnd)
				{
					string key = (string)r.Value;
					r.Read();
					node.keys.Add(key);
					node.list.Add(ReadValue(r));
				}
				break;
			case JsonToken.ArrayStart:
				node.type = Type.ARRAY;
				node.list = new List<JSONObject>();
				while (r.Read() && r.Token != JsonToken.ArrayEnd)
					node.list.Add(ReadValue(r));
				break;
			case JsonToken.Int:
			case JsonToken.Long:
				if (r.Value is ulong) node.SetNumber(unchecked((long)(ulong)r.Value));
				else node.SetNumber(Convert.ToInt64(r.Value, CultureInfo.InvariantCulture));
				break;
			case JsonToken.Double:
				node.type = Type.NUMBER;
				node.n = Convert.ToDouble(r.Value, CultureInfo.InvariantCulture);
				node.i = (long)node.n;
				node.isInteger = false;
				break;
			case JsonToken.String:
				node.type = Type.STRING;
				node.str = (string)r.Value;
				break;
			case JsonToken.Boolean:
				node.type = Type.BOOL;
				node.b = (bool)r.Value;
				break;
		}
		return node;
	}

	void Write(JsonWriter w)
	{
		switch (type)
		{
			case Type.OBJECT:
				w.WriteObjectStart();
				for (int k = 0; k < keys.Count; k++)
				{
					w.WritePropertyName(keys[k]);
					if (list[k] == null) w.Write((string)null); else list[k].Write(w);
				}
				w.WriteObjectEnd();
				break;
			case Type.ARRAY:
				w.WriteArrayStart();
				foreach (JSONObject item in list)
				{
					if (item == null) w.Write((string)null); else item.Write(w);
				}
				w.WriteArrayEnd();
				break;
			case Type.STRING: w.Write(str); break;
			case Type.NUMBER:
				if (isInteger) w.Write(i); else w.Write(n);
				break;
			case Type.BOOL: w.Write(b); break;
			default: w.Write((string)null); break;
		}
	}
}
