// Stand-in for Unity's WWW / WWWForm web requests (UnityEngine): a coroutine can yield it and
// waits until it is done. It makes a real HTTP POST only to this machine (a localhost address, or
// any address once the setting GAME_WWW_HOST gives the scheme, host and port to use instead);
// otherwise it ends at once with an error, as a phone without network does.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

		public void AddField(string fieldName, string value)
		{
			fields.Add(new KeyValuePair<string, string>(fieldName, value ?? ""));
		}
	}

	public class WWW : CustomYieldInstruction
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

		volatile bool done;
		string resultText = "";
		string resultError;

		public WWW(string url, WWWForm form)
		{
			Uri target = Target(url);
			if (target == null)
			{
				Finish("", "offline: no network");
				return;
			}
			var content = new FormUrlEncodedContent(form != null ? form.fields : new List<KeyValuePair<string, string>>());
			Task.Run(() => Post(target, content));
		}

		public string text
		{
			get { return done ? resultText : ""; }
		}

		public string error
		{
			get { return done ? resultError : null; }
		}

		public override bool keepWaiting
		{
			get { return !done; }
		}

		// Where the request really goes, or null when it cannot leave the phone.
		static Uri Target(string url)
		{
			Uri uri;
			if (!Uri.TryCreate(url, UriKind.Absolute, out uri))
				return null;
			string host = EngineHost.Setting("GAME_WWW_HOST", "");
			if (!string.IsNullOrEmpty(host))
			{
				Uri baseUri;
				if (!Uri.TryCreate(host, UriKind.Absolute, out baseUri))
					return null;
				return new Uri(baseUri, uri.PathAndQuery);
			}
			return uri.IsLoopback ? uri : null;
		}

		async Task Post(Uri target, HttpContent content)
		{
			try
			{
				using (HttpResponseMessage response = await client.PostAsync(target, content))
				{
					string body = await response.Content.ReadAsStringAsync();
					if (response.IsSuccessStatusCode)
						Finish(body, null);
					else
						Finish(body, (int)response.StatusCode + " " + response.ReasonPhrase);
				}
			}
			catch (Exception e)
			{
				Finish("", e is TaskCanceledException ? "Request timeout" : e.Message);
			}
		}

		void Finish(string body, string failure)
		{
			resultText = body;
			resultError = failure;
			done = true;
		}
	}
}
