// Stand-in for the GJCNativeShare plug-in (Android share sheet). Only what src/ calls. Plain: it records what
// was shared (the text and the picture's size, as the caller destroys the texture right after) and logs it.
// EngineLoop.Reset() clears the record.
using System.Collections.Generic;
using UnityEngine;

public class GJCNativeShare
{
	public class TestShare
	{
		public string text;
		public int width, height;
	}

	static GJCNativeShare s_Instance;

	public static GJCNativeShare Instance
	{
		get
		{
			if (s_Instance == null)
			{
				s_Instance = new GJCNativeShare();
				EngineLoop.OnReset += s_Instance.TestShares.Clear;
			}
			return s_Instance;
		}
	}

	// Stand-in only: what was shared, for tests to read.
	public readonly List<TestShare> TestShares = new List<TestShare>();

	public void NativeShare(string text, Texture2D texture)
	{
		var share = new TestShare { text = text };
		if (texture != null) { share.width = texture.width; share.height = texture.height; }
		TestShares.Add(share);
		Debug.Log("GJCNativeShare.NativeShare: " + text + (texture != null ? " [" + share.width + "x" + share.height + " picture]" : ""));
	}
}
