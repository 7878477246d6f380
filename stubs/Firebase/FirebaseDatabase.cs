// Stand-in for the Firebase Realtime Database (Firebase.Database): a small working replacement,
// a JSON tree kept in a file whose path the setting GAME_DB_PATH gives (default game-db.json in
// the working folder). Reads reload the file; writes change it at once. Tasks are complete when
// returned. Values come back as Firebase gives them: string, long, double, bool,
// Dictionary<string, object> or List<object>.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;

namespace Firebase.Database
{
	public class FirebaseDatabase
	{
		static readonly FirebaseDatabase defaultInstance = new FirebaseDatabase();

		public static FirebaseDatabase DefaultInstance
		{
			get { return defaultInstance; }
		}

		public DatabaseReference RootReference
		{
			get { return new DatabaseReference(new string[0]); }
		}

		public DatabaseReference GetReference(string path)
		{
			return RootReference.Child(path);
		}
	}

	public class DatabaseReference
	{
		readonly string[] path;

		internal DatabaseReference(string[] path)
		{
			this.path = path;
		}

		public string Key
		{
			get { return path.Length == 0 ? null : path[path.Length - 1]; }
		}

		public DatabaseReference Child(string pathString)
		{
			return new DatabaseReference(path.Concat(DbFile.Split(pathString)).ToArray());
		}

		public DatabaseReference Push()
		{
			return new DatabaseReference(path.Append(DbFile.NextPushId()).ToArray());
		}

		public Task<DataSnapshot> GetValueAsync()
		{
			try
			{
				return Task.FromResult(new DataSnapshot(Key, DbFile.Read(path)));
			}
			catch (Exception e)
			{
				return Task.FromException<DataSnapshot>(e);
			}
		}

		public Task SetRawJsonValueAsync(string jsonValue)
		{
			return Write(() => jsonValue == null ? null : JsonNode.Parse(jsonValue));
		}

		public Task SetValueAsync(object value)
		{
			return Write(() => ToNode(value));
		}

		public Task RemoveValueAsync()
		{
			return Write(() => null);
		}

		Task Write(Func<JsonNode> value)
		{
			try
			{
				DbFile.Write(path, value());
				return Task.CompletedTask;
			}
			catch (Exception e)
			{
				return Task.FromException(e);
			}
		}

		static JsonNode ToNode(object value)
		{
			switch (value)
			{
				case null: return null;
				case string s: return JsonValue.Create(s);
				case bool b: return JsonValue.Create(b);
				case float or double or decimal: return JsonValue.Create(Convert.ToDouble(value));
				case sbyte or byte or short or ushort or int or uint or long: return JsonValue.Create(Convert.ToInt64(value));
				case IDictionary map:
					var node = new JsonObject();
					foreach (DictionaryEntry entry in map)
						node[Convert.ToString(entry.Key)] = ToNode(entry.Value);
					return node;
				case IList list:
					var array = new JsonArray();
					foreach (object item in list)
						array.Add(ToNode(item));
					return array;
			}
			throw new ArgumentException("Firebase Database stand-in: cannot store a " + value.GetType().Name);
		}
	}

	public class DataSnapshot
	{
		readonly JsonNode node;

		internal DataSnapshot(string key, JsonNode node)
		{
			Key = key;
			this.node = node;
		}

		public string Key { get; private set; }

		public bool Exists
		{
			get { return node != null; }
		}

		public object Value
		{
			get { return ToValue(node); }
		}

		public long ChildrenCount
		{
			get { return node is JsonObject obj ? obj.Count : 0; }
		}

		public IEnumerable<DataSnapshot> Children
		{
			get
			{
				var obj = node as JsonObject;
				if (obj == null)
					return Enumerable.Empty<DataSnapshot>();
				return obj.Select(p => p.Key).OrderBy(k => k, DbFile.KeyOrder)
					.Select(k => new DataSnapshot(k, obj[k])).ToList();
			}
		}

		public DataSnapshot Child(string pathString)
		{
			string[] parts = DbFile.Split(pathString);
			JsonNode at = node;
			foreach (string part in parts)
				at = at is JsonObject obj ? obj[part] : null;
			return new DataSnapshot(parts.Length == 0 ? Key : parts[parts.Length - 1], at);
		}

		public bool HasChild(string pathString)
		{
			return Child(pathString).Exists;
		}

		public string GetRawJsonValue()
		{
			return node == null ? null : node.ToJsonString();
		}

		static object ToValue(JsonNode node)
		{
			if (node is JsonObject obj)
			{
				var list = AsList(obj);
				if (list != null)
					return list;
				var map = new Dictionary<string, object>();
				foreach (var pair in obj)
					map[pair.Key] = ToValue(pair.Value);
				return map;
			}
			if (node == null)
				return null;
			switch (node.GetValueKind())
			{
				case JsonValueKind.String: return node.GetValue<string>();
				case JsonValueKind.True: return true;
				case JsonValueKind.False: return false;
				case JsonValueKind.Number:
					long whole;
					if (node.AsValue().TryGetValue(out whole))
						return whole;
					double number = node.GetValue<double>();
					if (number == Math.Floor(number) && Math.Abs(number) < 9.2e18)
						return (long)number;
					return number;
			}
			return null;
		}

		// Firebase gives a node whose keys are all indexes, more than half of them used, as a list.
		static List<object> AsList(JsonObject obj)
		{
			int max = -1;
			foreach (var pair in obj)
			{
				int index;
				if (!DbFile.IsIndex(pair.Key, out index))
					return null;
				max = Math.Max(max, index);
			}
			if (obj.Count * 2 <= max + 1)
				return null;
			var list = new List<object>(new object[max + 1]);
			foreach (var pair in obj)
				list[int.Parse(pair.Key)] = ToValue(pair.Value);
			return list;
		}
	}

	/// <summary>The file the tree lives in, and the tree's rules (no empty nodes, lists kept as indexed children).</summary>
	internal static class DbFile
	{
		const string PushChars = "-0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ_abcdefghijklmnopqrstuvwxyz";
		static readonly object gate = new object();
		static readonly Random random = new Random();
		static long lastPushTime;
		static readonly int[] lastRandom = new int[12];

		public static readonly IComparer<string> KeyOrder = Comparer<string>.Create(CompareKeys);

		static string FilePath
		{
			get { return UnityEngine.EngineHost.Setting("GAME_DB_PATH", "game-db.json"); }
		}

		public static string[] Split(string pathString)
		{
			string[] parts = (pathString ?? "").Split('/', StringSplitOptions.RemoveEmptyEntries);
			foreach (string part in parts)
				if (part.IndexOfAny(new[] { '.', '#', '$', '[', ']' }) >= 0)
					throw new ArgumentException("Firebase Database stand-in: invalid key \"" + part + "\" in path " + pathString);
			return parts;
		}

		public static JsonNode Read(string[] path)
		{
			lock (gate)
			{
				JsonNode at = Load();
				foreach (string part in path)
					at = at is JsonObject obj ? obj[part] : null;
				return at == null ? null : at.DeepClone();
			}
		}

		public static void Write(string[] path, JsonNode value)
		{
			lock (gate)
			{
				JsonNode root = SetAt(Load(), path, 0, Clean(value));
				string file = FilePath;
				string temp = file + ".tmp";
				File.WriteAllText(temp, root == null ? "{}" : root.ToJsonString(new JsonSerializerOptions { WriteIndented = true }));
				File.Move(temp, file, true);
			}
		}

		static JsonNode Load()
		{
			string file = FilePath;
			if (!File.Exists(file))
				return null;
			string text = File.ReadAllText(file);
			return string.IsNullOrWhiteSpace(text) ? null : Clean(JsonNode.Parse(text));
		}

		static JsonNode SetAt(JsonNode node, string[] path, int i, JsonNode value)
		{
			if (i == path.Length)
				return value;
			var obj = node as JsonObject ?? new JsonObject();
			JsonNode child = obj[path[i]];
			obj.Remove(path[i]);
			child = SetAt(child, path, i + 1, value);
			if (child != null)
				obj[path[i]] = child;
			return obj.Count == 0 ? null : obj;
		}

		// A fresh copy as Firebase keeps it: no nulls, no empty objects, arrays as children "0", "1", ...
		static JsonNode Clean(JsonNode node)
		{
			if (node is JsonObject obj)
			{
				var copy = new JsonObject();
				foreach (var pair in obj)
				{
					Split(pair.Key);
					JsonNode child = Clean(pair.Value);
					if (child != null)
						copy[pair.Key] = child;
				}
				return copy.Count == 0 ? null : copy;
			}
			if (node is JsonArray array)
			{
				var copy = new JsonObject();
				for (int i = 0; i < array.Count; i++)
				{
					JsonNode child = Clean(array[i]);
					if (child != null)
						copy[i.ToString()] = child;
				}
				return copy.Count == 0 ? null : copy;
			}
			return node == null || node.GetValueKind() == JsonValueKind.Null ? null : node.DeepClone();
		}

		public static bool IsIndex(string key, out int index)
		{
			return int.TryParse(key, out index) && index >= 0 && index.ToString() == key;
		}

		// Firebase's key order: keys that are 32-bit integers first, by value, then the rest as strings.
		static int CompareKeys(string a, string b)
		{
			int x, y;
			bool aNumber = int.TryParse(a, out x) && x.ToString() == a;
			bool bNumber = int.TryParse(b, out y) && y.ToString() == b;
			if (aNumber && bNumber)
				return x.CompareTo(y);
			if (aNumber != bNumber)
				return aNumber ? -1 : 1;
			return string.CompareOrdinal(a, b);
		}

		// A 20-character key, 8 from the time and 12 random, that sorts in the order keys were made.
		public static string NextPushId()
		{
			lock (gate)
			{
				long now = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
				if (now == lastPushTime)
				{
					int i = 11;
					while (i >= 0 && lastRandom[i] == 63)
						lastRandom[i--] = 0;
					if (i >= 0)
						lastRandom[i]++;
				}
				else
				{
					for (int i = 0; i < 12; i++)
						lastRandom[i] = random.Next(64);
				}
				lastPushTime = now;
				var id = new char[20];
				for (int i = 7; i >= 0; i--, now /= 64)
					id[i] = PushChars[(int)(now % 64)];
				for (int i = 0; i < 12; i++)
					id[8 + i] = PushChars[lastRandom[i]];
				return new string(id);
			}
		}
	}
}
