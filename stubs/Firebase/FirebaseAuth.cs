// Stand-in for Firebase Auth (Firebase, Firebase.Auth): signs in with the Google id token the
// Play Games stand-in gives and makes a user whose id follows from that token, always the same
// for the same player. Its tasks are complete when returned.
using System;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;

namespace Firebase
{
	public class FirebaseException : Exception
	{
		public int ErrorCode { get; private set; }

		public FirebaseException(int errorCode, string message) : base(message)
		{
			ErrorCode = errorCode;
		}
	}
}

namespace Firebase.Auth
{
	public class Credential
	{
		internal readonly string idToken;

		internal Credential(string idToken)
		{
			this.idToken = idToken;
		}
	}

	public static class GoogleAuthProvider
	{
		/// <summary>
		/// accessToken is ignored; only the id token goes into the credential.
		/// </summary>
		public static Credential GetCredential(string idToken, string accessToken)
		{
			return new Credential(idToken);
		}
	}

	public class FirebaseUser
	{
		public string UserId { get; private set; }
		public string DisplayName { get; private set; }
		public string Email { get; private set; }

		internal FirebaseUser(string userId, string displayName, string email)
		{
			UserId = userId;
			DisplayName = displayName;
			Email = email;
		}
	}

	public class FirebaseAuth
	{
		const string LocalTokenPrefix = "local-id-token:";
		static readonly FirebaseAuth defaultInstance = new FirebaseAuth();

		public static FirebaseAuth DefaultInstance
		{
			get { return defaultInstance; }
		}

		public FirebaseUser CurrentUser { get; private set; }

		public Task<FirebaseUser> SignInWithCredentialAsync(Credential credential)
		{
			if (credential == null || string.IsNullOrEmpty(credential.idToken))
				return Task.FromException<FirebaseUser>(new FirebaseException(17004, "The supplied auth credential is malformed or has expired."));

			string token = credential.idToken;
			// Firebase checks the token on its server and issues the uid there, while this stub
			// derives the uid locally from a SHA-256 hash of the token.
			byte[] hash = SHA256.HashData(Encoding.UTF8.GetBytes(token));
			string uid = "uid-" + Convert.ToHexString(hash, 0, 12).ToLowerInvariant();
			string name = token.StartsWith(LocalTokenPrefix) ? token.Substring(LocalTokenPrefix.Length) : "Player";
			CurrentUser = new FirebaseUser(uid, name, name + "@players.local");
			UnityEngine.Debug.Log("Firebase Auth stand-in: signed in " + name + " as " + uid);
			return Task.FromResult(CurrentUser);
		}
	}
}
