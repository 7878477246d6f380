// Stand-in for the Firebase Realtime Database (Firebase.Database): a small working replacement,
// a JSON tree kept in a file whose path the setting GAME_DB_PATH gives (default game-db.json in
// the working folder). Reads reload the file; writes change it at once. Tasks are complete when
// returned. Values come back as Firebase gives them: string, long, double, bool,
// or Dictionary<string, object>.
using System;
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
	}

	public class DatabaseReference
	{
		readonly string[] path;

		internal DatabaseReference(string[] path)
		{
			this.path = path;
		}

		string Key
		{
			get { return path.Length == 0 ? null : path[path.Length - 1]; }
		}

		public DatabaseReference Child(string pathString)
		{
			return new DatabaseReference(path.Concat(DbFile.Split(pathString)).ToArray());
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

		public string GetRawJsonValue()
		{
			return node == null ? null : node.ToJsonString();
		}

		static object ToValue(JsonNode node)
		{
			if (node == null)
				return null;
			// Objects always come back as a Dictionary here, even when their keys are 0, 1, 2 and
			// so on. Firebase instead gives a List<object> when the keys are integers that fill
			// more than half of the range up to the largest one.
			if (node is JsonObject obj)
			{
				var map = new Dictionary<string, object>();
				foreach (var pair in obj)
					map[pair.Key] = ToValue(pair.Value);
				return map;
			}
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
	}

	/// <summary>The file the tree lives in, and the tree's rules (no empty nodes, lists kept as indexed children).</summary>
	internal static class DbFile
	{
		static readonly object gate = new object();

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

	}
}
