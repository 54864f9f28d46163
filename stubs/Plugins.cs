// Stand-in for the ad plugin behind AndroidJavaObject (class com.example.googleplayplugin.playads)
// and for UnityScript's Array. The ad plugin only writes log lines; no ad is fetched or shown.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class AndroidJavaObject
	{
		bool requested;

		/// <summary>
		/// Only this one plugin class name is accepted; unlike Unity, which would look up any Java
		/// class, every other name throws.
		/// </summary>
		public AndroidJavaObject(string className, params object[] args)
		{
			if (className != "com.example.googleplayplugin.playads") throw new Exception("Java class not found: " + className);
		}

		public void Call(string method, params object[] args)
		{
			if (method == "playintads") { requested = true; Engine.Log("Ad: interstitial requested for " + args[0]); }
			else if (method == "displayInterstitial") Engine.Log("Ad: interstitial shown");
			else throw new Exception("No Java method " + method);
		}

		public T Call<T>(string method, params object[] args)
		{
			if (method == "isInterstitialLoaded") return (T)(object)requested;
			throw new Exception("No Java method " + method);
		}
	}
}

namespace UnityScript.Lang
{
	public class Array
	{
		readonly List<object> items = new List<object>();
		public Array() { }
		public Array(IEnumerable values) { foreach (object v in values) items.Add(v); }
		public int length { get { return items.Count; } }
		public object this[int i] { get { return items[i]; } set { items[i] = value; } }
		public void Add(object value) { items.Add(value); }
		public object Shift() { object v = items[0]; items.RemoveAt(0); return v; }
		public void Clear() { items.Clear(); }
		public System.Array ToBuiltin(Type type)
		{
			var a = System.Array.CreateInstance(type, items.Count);
			for (int i = 0; i < items.Count; i++) a.SetValue(items[i], i);
			return a;
		}
	}
}
