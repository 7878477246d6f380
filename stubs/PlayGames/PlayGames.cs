// Stand-in for the Google Play Games plugin (GooglePlayGames, GooglePlayGames.BasicApi): Activate
// makes Social.localUser a PlayGamesLocalUser that signs in a local player and gives an id token.
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames.BasicApi
{
	public class PlayGamesClientConfiguration
	{
		public bool EnableSavedGames { get; private set; }
		public bool IsRequestingIdToken { get; private set; }

		public class Builder
		{
			readonly PlayGamesClientConfiguration config = new PlayGamesClientConfiguration();

			public Builder EnableSavedGames()
			{
				config.EnableSavedGames = true;
				return this;
			}

			public Builder RequestIdToken()
			{
				config.IsRequestingIdToken = true;
				return this;
			}

			public PlayGamesClientConfiguration Build()
			{
				return config;
			}
		}
	}
}

namespace GooglePlayGames
{
	using GooglePlayGames.BasicApi;

	public class PlayGamesPlatform
	{
		static PlayGamesPlatform instance;
		static PlayGamesClientConfiguration configuration = new PlayGamesClientConfiguration.Builder().Build();

		public static bool DebugLogEnabled { get; set; }

		readonly PlayGamesLocalUser localUser = new PlayGamesLocalUser();

		public static void InitializeInstance(PlayGamesClientConfiguration config)
		{
			configuration = config;
		}

		public static PlayGamesPlatform Activate()
		{
			if (instance == null)
				instance = new PlayGamesPlatform();
			instance.localUser.requestIdToken = configuration.IsRequestingIdToken;
			Social.localUser = instance.localUser;
			return instance;
		}
	}

	public class PlayGamesLocalUser : ILocalUser
	{
		internal bool requestIdToken;

		public bool authenticated { get; private set; }

		internal PlayGamesLocalUser()
		{
		}

		public void Authenticate(Action<bool> callback)
		{
			// Sign-in always succeeds at once, with no UI, and the callback runs before
			// Authenticate returns. The real plugin signs in through Google and can report false.
			authenticated = true;
			Debug.Log("Play Games stand-in: signed in local player " + PlayerId);
			if (callback != null)
				callback(true);
		}

		// The token is only given to a signed-in user whose configuration asked for one.
		public string GetIdToken()
		{
			if (!authenticated || !requestIdToken)
				return null;
			return "local-id-token:" + PlayerId;
		}

		static string PlayerId
		{
			get { return EngineHost.Setting("GAME_PLAYER_ID", "local-player"); }
		}
	}
}
