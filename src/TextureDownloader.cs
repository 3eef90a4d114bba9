/*
 * Downloads an image from a URL on a host object that is made on first use and survives scene
 * loads. It passes the texture, renamed to its URL, to the callback. A failed download is logged,
 * and the callback is not called.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Downloads images and hands each on, named by its URL.
/// </summary>
public class TextureDownloader : MonoBehaviour
{
	private static TextureDownloader Local;

	public static void GetTexture(string url, Action<Texture> onDone)
	{
		if (Local == null)
		{
			Local = new GameObject("TextureDownloader").AddComponent<TextureDownloader>();
			DontDestroyOnLoad(Local.gameObject);
		}
		Local.StartCoroutine(Local.Download(url, onDone));
	}

	private IEnumerator Download(string url, Action<Texture> onDone)
	{
		WWW www = new WWW(url);
		yield return www;
		if (!string.IsNullOrEmpty(www.error))
		{
			Debug.LogError("Could not download " + url + ": " + www.error);
			yield break;
		}
		Texture texture = www.texture;
		texture.name = url;
		onDone(texture);
	}
}
