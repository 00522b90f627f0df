/*
 * Responds to a "ReceivedMemoryWarning" message by logging every loaded audio clip, game object,
 * texture, mesh and material, then asking Unity to unload unused assets and running a garbage
 * collection. Each list method builds one string and writes it in a single Debug.Log call.
 */
using UnityEngine;

#region

using System;

#endregion

public class MemoryManager : MonoBehaviour
{
	//Receives low memory warnings via the message "ReceivedMemoryWarning".
	//It lists the loaded objects and unloads unused assets.
	public void ReceivedMemoryWarning(string message)
	{
		Debug.Log("Memory Manager RECEIVED LOW MEMORY WARNING!");
		DumpAll();
		// Listing runs before unloading, so the log shows what was loaded at the moment of the
		// warning.
		Resources.UnloadUnusedAssets();
		GC.Collect();
	}

	public void DumpAll()
	{
		ListLoadedAudio();
		ListLoadedGameObjects();
		ListLoadedTextures();
		ListLoadedMesh();
		ListLoadedMaterial();
	}

	public void ListLoadedTextures()
	{
		Debug.Log("====================");
		// FindObjectsOfTypeAll also returns inactive objects and loaded assets, not only objects
		// in the scene.
		UnityEngine.Object[] t = Resources.FindObjectsOfTypeAll(typeof(Texture));
		var result = string.Empty;
		// No newline follows the header, so the first entry shares its line with the separator.
		result += "Textures";
		result += "============";
		for (var i = 0; (i < t.Length); i++)
		{
			// Unnamed objects are skipped, but i still indexes the full array, so the printed
			// numbers can have gaps.
			if (t[i].name == string.Empty)
			{
				continue;
			}

			result += string.Concat(i.ToString(), ". ", t[i].name, "\n");
		}

		Debug.Log(result);
	}

	public void ListLoadedMesh()
	{
		UnityEngine.Object[] t = Resources.FindObjectsOfTypeAll(typeof(Mesh));
		var result = string.Empty;
		result += "Mesh";
		result += "============";
		for (var i = 0; (i < t.Length); i++)
		{
			if (t[i].name == string.Empty)
			{
				continue;
			}

			result += string.Concat(i.ToString(), ". ", t[i].name, "\n");
		}

		Debug.Log(result);
	}

	public void ListLoadedMaterial()
	{
		UnityEngine.Object[] t = Resources.FindObjectsOfTypeAll(typeof(Material));
		var result = string.Empty;
		result += "Material";
		result += "============";
		for (var i = 0; (i < t.Length); i++)
		{
			if (t[i].name == string.Empty)
			{
				continue;
			}

			result += string.Concat(i.ToString(), ". ", t[i].name, "\n");
		}

		Debug.Log(result);
	}

	public void ListLoadedAudio()
	{
		UnityEngine.Object[] t = Resources.FindObjectsOfTypeAll(typeof(AudioClip));
		var result = string.Empty;
		result += "Audio";
		result += "============";
		for (var i = 0; (i < t.Length); i++)
		{
			if (t[i].name == string.Empty)
			{
				continue;
			}

			result += string.Concat(i.ToString(), ". ", t[i].name, "\n");
		}

		Debug.Log(result);
	}

	public void ListLoadedGameObjects()
	{
		UnityEngine.Object[] t = Resources.FindObjectsOfTypeAll(typeof(GameObject));
		var result = string.Empty;
		result += "Game Objects";
		result += "============";
		for (var i = 0; (i < t.Length); i++)
		{
			if (t[i].name == string.Empty)
			{
				continue;
			}

			result += string.Concat(i.ToString(), ". ", t[i].name, "\n");
		}

		Debug.Log(result);
	}
}
