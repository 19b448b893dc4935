// Stand-in for the Parse client SDK: queries read the backend's class rows from <folder>/<ClassName>.json, filter and order them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using UnityEngine;

namespace Parse
{
	// Host side: where the backend's rows live. Until Initialize, the rows shipped with the stand-in.
	public static class ParseClient
	{
		static readonly string defaultFolder = Path.Combine(AppContext.BaseDirectory, "Parse");

		internal static string Folder = defaultFolder;

		static ParseClient()
		{
			Engine.Resetting += () => Folder = defaultFolder;
		}

		public static void Initialize(string folder)
		{
			// Takes a folder of JSON class files here, while the real Parse Initialize takes the
			// application id and client key, and queries then go to the Parse server.
			Folder = folder;
		}
	}

	public class ParseFile
	{
		public Uri Url { get; private set; }

		internal ParseFile(Uri url)
		{
			Url = url;
		}
	}

	public class ParseObject
	{
		readonly string folder;
		readonly Dictionary<string, JsonElement> values;

		internal ParseObject(string folder, Dictionary<string, JsonElement> values)
		{
			this.folder = folder;
			this.values = values;
		}

		public static ParseQuery<ParseObject> GetQuery(string className)
		{
			return new ParseQuery<ParseObject>(className, new KeyValuePair<string, object>[0], null);
		}

		public T Get<T>(string key)
		{
			JsonElement value;
			if (!values.TryGetValue(key, out value))
				throw new KeyNotFoundException("no key '" + key + "' in this ParseObject");
			Type type = typeof(T);
			if (type == typeof(string))
				return (T)(object)(value.ValueKind == JsonValueKind.String ? value.GetString() : value.GetRawText());
			if (type == typeof(ParseFile) && value.ValueKind == JsonValueKind.String)
				return (T)(object)new ParseFile(new Uri(Path.GetFullPath(Path.Combine(folder, value.GetString()))));
			if (type == typeof(float) || type == typeof(double) || type == typeof(int) || type == typeof(long))
			{
				double number;
				if (ParseQuery<ParseObject>.TryNumber(value, out number))
					return (T)Convert.ChangeType(number, type, CultureInfo.InvariantCulture);
			}
			throw new InvalidCastException("can't read '" + key + "' (" + value.GetRawText() + ") as " + type.Name);
		}
	}

	public class ParseQuery<T> where T : ParseObject
	{
		readonly string className;
		readonly KeyValuePair<string, object>[] conditions;
		readonly string orderKey;

		internal ParseQuery(string className, KeyValuePair<string, object>[] conditions, string orderKey)
		{
			this.className = className;
			this.conditions = conditions;
			this.orderKey = orderKey;
		}

		public ParseQuery<T> WhereEqualTo(string key, object value)
		{
			var more = conditions.Concat(new[] { new KeyValuePair<string, object>(key, value) }).ToArray();
			return new ParseQuery<T>(className, more, orderKey);
		}

		public ParseQuery<T> OrderBy(string key)
		{
			return new ParseQuery<T>(className, conditions, key);
		}

		// Done at once; a faulted task (still completed) when the class's file can't be read.
		public Task<IEnumerable<T>> FindAsync()
		{
			try
			{
				return Task.FromResult(Find());
			}
			catch (Exception e)
			{
				return Task.FromException<IEnumerable<T>>(e);
			}
		}

		IEnumerable<T> Find()
		{
			string folder = ParseClient.Folder;
			var rows = new List<Dictionary<string, JsonElement>>();
			using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(Path.Combine(folder, className + ".json"))))
			{
				foreach (JsonElement row in doc.RootElement.EnumerateArray())
				{
					var values = new Dictionary<string, JsonElement>();
					foreach (JsonProperty p in row.EnumerateObject())
						values[p.Name] = p.Value.Clone();
					rows.Add(values);
				}
			}
			IEnumerable<Dictionary<string, JsonElement>> kept = rows.Where(r => conditions.All(c => Matches(r, c.Key, c.Value)));
			if (orderKey != null)
				kept = kept.OrderBy(r => r, Comparer<Dictionary<string, JsonElement>>.Create(CompareRows));
			// Every matching row is returned, whereas a real Parse query returns at most 100 rows
			// when no limit is set.
			return kept.Select(r => (T)new ParseObject(folder, r)).ToList();
		}

		static bool Matches(Dictionary<string, JsonElement> row, string key, object wanted)
		{
			JsonElement value;
			if (!row.TryGetValue(key, out value) || value.ValueKind == JsonValueKind.Null)
				return wanted == null;
			if (wanted == null)
				return false;
			if (wanted is bool)
				return (value.ValueKind == JsonValueKind.True || value.ValueKind == JsonValueKind.False) && value.GetBoolean() == (bool)wanted;
			if (wanted is string)
			{
				double n;
				if (value.ValueKind == JsonValueKind.String)
					return value.GetString() == (string)wanted;
				// A string also matches a number it parses to, so "5" finds 5, while the real
				// server compares values by type.
				return value.ValueKind == JsonValueKind.Number && TryNumber((string)wanted, out n) && n == value.GetDouble();
			}
			if (wanted is int || wanted is long || wanted is float || wanted is double || wanted is decimal)
			{
				double n;
				return TryNumber(value, out n) && n == Convert.ToDouble(wanted, CultureInfo.InvariantCulture);
			}
			return value.ValueKind == JsonValueKind.String && value.GetString() == wanted.ToString();
		}

		// Ascending: rows without the key first, then numbers numerically, then strings ordinally.
		int CompareRows(Dictionary<string, JsonElement> a, Dictionary<string, JsonElement> b)
		{
			JsonElement va, vb;
			bool ha = a.TryGetValue(orderKey, out va), hb = b.TryGetValue(orderKey, out vb);
			int ra = Rank(ha, va), rb = Rank(hb, vb);
			if (ra != rb)
				return ra.CompareTo(rb);
			if (ra == 1)
				return va.GetDouble().CompareTo(vb.GetDouble());
			if (ra == 2)
				return string.CompareOrdinal(va.GetString(), vb.GetString());
			return 0;
		}

		static int Rank(bool has, JsonElement v)
		{
			if (!has || v.ValueKind == JsonValueKind.Null)
				return 0;
			if (v.ValueKind == JsonValueKind.Number)
				return 1;
			if (v.ValueKind == JsonValueKind.String)
				return 2;
			return 3;
		}

		internal static bool TryNumber(JsonElement value, out double number)
		{
			if (value.ValueKind == JsonValueKind.Number)
			{
				number = value.GetDouble();
				return true;
			}
			if (value.ValueKind == JsonValueKind.String)
				return TryNumber(value.GetString(), out number);
			number = 0;
			return false;
		}

		static bool TryNumber(string s, out double number)
		{
			return double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out number);
		}
	}
}
