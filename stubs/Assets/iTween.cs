// Replacement for the iTween asset: FadeTo, ValueTo and MoveAdd tweens that run frame by frame on their object.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType { linear, easeInExpo }

	string kind;
	Hashtable args;
	float delay, time, elapsed;
	bool ignoreTimeScale, begun;
	List<Material> materials;
	List<float> startAlphas;
	Vector3 moved;

	public static Hashtable Hash(params object[] args)
	{
		var table = new Hashtable(StringComparer.OrdinalIgnoreCase);
		for (int i = 0; i + 1 < args.Length; i += 2) table[args[i]] = args[i + 1];
		return table;
	}

	public static void FadeTo(GameObject target, Hashtable args) { Launch(target, "fade", args); }
	public static void ValueTo(GameObject target, Hashtable args) { Launch(target, "value", args); }
	public static void MoveAdd(GameObject target, Hashtable args) { Launch(target, "move", args); }

	static void Launch(GameObject target, string kind, Hashtable args)
	{
		var tween = target.AddComponent<iTween>();
		tween.kind = kind;
		tween.args = new Hashtable(args, StringComparer.OrdinalIgnoreCase);
		tween.delay = tween.Float("delay", 0);
		tween.time = tween.Float("time", 1);
		tween.ignoreTimeScale = tween.args["ignoretimescale"] is bool b && b;
	}

	float Float(string key, float fallback) { return args.Contains(key) ? Convert.ToSingle(args[key]) : fallback; }

	void Update()
	{
		float dt = ignoreTimeScale ? Engine.FrameTime : Time.deltaTime;
		if (delay > 0)
		{
			delay -= dt;
			return;
		}
		if (!begun) Begin();
		elapsed += dt;
		float t = time > 0 ? Mathf.Clamp01(elapsed / time) : 1;
		Apply(t);
		if (t >= 1) Complete();
	}

	void Begin()
	{
		begun = true;
		if (kind != "fade") return;
		materials = new List<Material>();
		startAlphas = new List<float>();
		foreach (Renderer r in GetComponentsInChildren<Renderer>())
		{
			materials.Add(r.material);
			startAlphas.Add(r.material.color.a);
		}
	}

	void Apply(float t)
	{
		if (kind == "fade")
		{
			float alpha = Float("alpha", 0);
			for (int i = 0; i < materials.Count; i++)
			{
				Color c = materials[i].color;
				c.a = Mathf.Lerp(startAlphas[i], alpha, t);
				materials[i].color = c;
			}
		}
		else if (kind == "value")
		{
			// Only ValueTo eases here, and only with easeInExpo, so everything else runs linearly;
			// iTween's own default ease is easeOutExpo.
			if (args["easetype"] is EaseType ease && ease == EaseType.easeInExpo) t = t == 0 ? 0 : Mathf.Pow(2, 10 * (t - 1));
			// from and to are read only as floats here; iTween's ValueTo also tweens vectors,
			// colours and rects.
			float from = Float("from", 0), to = Float("to", 0);
			if (args.Contains("onupdate")) gameObject.SendMessage((string)args["onupdate"], from + (to - from) * t, SendMessageOptions.DontRequireReceiver);
		}
		else
		{
			Vector3 total = new Vector3(Float("x", 0), Float("y", 0), Float("z", 0));
			transform.position += total * t - moved;
			moved = total * t;
		}
	}

	void Complete()
	{
		Destroy(this);
		if (!args.Contains("oncomplete")) return;
		GameObject target = args["oncompletetarget"] as GameObject ?? gameObject;
		target.SendMessage((string)args["oncomplete"], args["oncompleteparams"], SendMessageOptions.DontRequireReceiver);
	}
}
