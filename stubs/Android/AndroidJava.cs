// Stand-in for Unity's Java bridge on Android (UnityEngine.AndroidJavaClass / AndroidJavaObject):
// not a JVM, a small table answering exactly what the game asks of the phone — the Play Games
// package version, SystemClock.elapsedRealtime and the share intent (whose start is logged).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class AndroidJavaObject
	{
		const string PlayGamesPackage = "com.google.android.play.games";
		const string OwnPackage = "com.norrino.computer";

		// Test-facing record: (subject, text) of every share started.
		public static readonly List<(string subject, string text)> Shares = new List<(string, string)>();

		readonly string className;
		readonly Dictionary<string, object> fields = new Dictionary<string, object>();

		/// <summary>
		/// The constructor arguments are ignored here, whereas Unity passes them to the Java
		/// constructor; the object holds only a class name and a table of fields.
		/// </summary>
		public AndroidJavaObject(string className, params object[] args)
		{
			this.className = className;
		}

		public T Call<T>(string methodName, params object[] args)
		{
			return (T)Answer(methodName, args);
		}

		public void Call(string methodName, params object[] args)
		{
			Answer(methodName, args);
		}

		/// <summary>
		/// Only the fields that the answers below have filled in can be read, whereas Unity reads
		/// the field of the real Java object.
		/// </summary>
		public T Get<T>(string fieldName)
		{
			object value;
			if (!fields.TryGetValue(fieldName, out value))
				throw NoAnswer("field " + fieldName);
			return (T)value;
		}

		public T CallStatic<T>(string methodName, params object[] args)
		{
			return (T)AnswerStatic(methodName, args);
		}

		public T GetStatic<T>(string fieldName)
		{
			return (T)AnswerStatic(fieldName, null);
		}

		/// <summary>
		/// Any method missing from this table throws InvalidOperationException, where Unity would
		/// make a real call on the Java object.
		/// </summary>
		object Answer(string method, object[] args)
		{
			switch (className + "." + method)
			{
				case "android.app.Activity.getPackageManager":
					return new AndroidJavaObject("android.content.pm.PackageManager");
				case "android.app.Activity.getPackageName":
					return OwnPackage;
				case "android.app.Activity.startActivity":
					StartActivity((AndroidJavaObject)args[0]);
					return null;
				case "android.content.pm.PackageManager.getPackageInfo":
					return PackageInfo((string)args[0]);
				case "android.content.Intent.setAction":
					fields["action"] = args[0];
					return this;
				case "android.content.Intent.setType":
					fields["type"] = args[0];
					return this;
				case "android.content.Intent.putExtra":
					fields["extra:" + args[0]] = args[1];
					return this;
			}
			throw NoAnswer(method);
		}

		object AnswerStatic(string member, object[] args)
		{
			switch (className + "." + member)
			{
				case "com.unity3d.player.UnityPlayer.currentActivity":
					return new AndroidJavaObject("android.app.Activity");
				case "android.os.SystemClock.elapsedRealtime":
					return Environment.TickCount64;   // ms since the machine started, as since boot
				case "android.content.Intent.ACTION_SEND":
					return "android.intent.action.SEND";
				case "android.content.Intent.EXTRA_SUBJECT":
					return "android.intent.extra.SUBJECT";
				case "android.content.Intent.EXTRA_TEXT":
					return "android.intent.extra.TEXT";
				case "android.content.Intent.createChooser":
					var chooser = new AndroidJavaObject("android.content.Intent");
					chooser.fields["action"] = "android.intent.action.CHOOSER";
					chooser.fields["extra:android.intent.extra.INTENT"] = args[0];
					chooser.fields["extra:android.intent.extra.TITLE"] = args[1];
					return chooser;
			}
			throw NoAnswer(member);
		}

		static AndroidJavaObject PackageInfo(string packageName)
		{
			int versionCode;
			if (packageName == PlayGamesPackage)
				versionCode = int.Parse(EngineHost.Setting("GAME_PLAYGAMES_VERSION", "54390000"));
			else
				throw new InvalidOperationException("android.content.pm.PackageManager$NameNotFoundException: " + packageName);
			var info = new AndroidJavaObject("android.content.pm.PackageInfo");
			info.fields["packageName"] = packageName;
			info.fields["versionCode"] = versionCode;
			return info;
		}

		static void StartActivity(AndroidJavaObject intent)
		{
			var shared = intent.Extra("android.intent.extra.INTENT") as AndroidJavaObject;
			if (shared == null)
				throw new InvalidOperationException("Android stand-in: only the share chooser can be started");
			string subject = (string)shared.Extra("android.intent.extra.SUBJECT");
			string text = (string)shared.Extra("android.intent.extra.TEXT");
			Shares.Add((subject, text));
			Debug.Log("Android stand-in: share chooser \"" + intent.Extra("android.intent.extra.TITLE") + "\": " + subject + " / " + text);
		}

		object Extra(string name)
		{
			object value;
			fields.TryGetValue("extra:" + name, out value);
			return value;
		}

		Exception NoAnswer(string member)
		{
			return new InvalidOperationException("Android stand-in has no answer for " + className + "." + member);
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className)
		{
		}
	}
}
