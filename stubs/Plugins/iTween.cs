// Stand-in for iTween: the tweens the scripts start (MoveTo, MoveBy, RotateTo, LookTo, ColorTo, ValueTo, Stop). Each is
// a component on the target that waits "delay", then runs "time" seconds with the frame loop along "easetype",
// sending "onupdate" each frame and "oncomplete" at the end by SendMessage, as iTween does.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour {
	/// <summary>
	/// Only six ease types exist here. A string "easetype" naming another iTween curve, such as
	/// linear, fails to parse in launch and the tween keeps easeOutExpo, where iTween would use
	/// that curve.
	/// </summary>
	public enum EaseType { easeInQuad, easeOutQuad, easeInOutQuad, easeOutQuart, easeInOutSine, easeOutExpo }

	string type, method;
	Hashtable args;
	float delay, time, waited, elapsed;
	EaseType ease = EaseType.easeOutExpo;
	bool running, stopped;
	Vector3 fromV, toV;
	float fromF, toF;
	Color fromC, toC;
	Renderer targetRenderer;
	Light targetLight;

	public static Hashtable Hash(params object[] args) {
		var h = new Hashtable(args.Length / 2);
		for (int i = 0; i + 1 < args.Length; i += 2) { h[args[i]] = args[i + 1]; }
		return h;
	}

	public static void MoveTo(GameObject target, Vector3 position, float time) { MoveTo(target, Hash("position", position, "time", time)); }
	public static void MoveTo(GameObject target, Hashtable args) { launch(target, args, "move", "to"); }
	public static void MoveBy(GameObject target, Hashtable args) { launch(target, args, "move", "by"); }
	public static void RotateTo(GameObject target, Hashtable args) { launch(target, args, "rotate", "to"); }
	public static void LookTo(GameObject target, Vector3 looktarget, float time) { launch(target, Hash("looktarget", looktarget, "time", time), "look", "to"); }
	public static void ValueTo(GameObject target, Hashtable args) { launch(target, args, "value", "to"); }

	/// <summary>Tweens the colour of the target's renderer or light, and (unless "includechildren" is false) of its
	/// children's.</summary>
	public static void ColorTo(GameObject target, Hashtable args) {
		if (!args.ContainsKey("includechildren") || (bool)args["includechildren"]) {
			foreach (Transform child in target.transform) { ColorTo(child.gameObject, args); }
		}
		launch(target, args, "color", "to");
	}

	/// <summary>Stops the target's tweens whose kind ("move", "rotate", "color"...) starts with type.</summary>
	public static void Stop(GameObject target, string type) {
		foreach (iTween t in target.GetComponents<iTween>()) {
			if ((t.type + t.method).StartsWith(type, StringComparison.OrdinalIgnoreCase)) { t.stop(); }
		}
	}

	/// <summary>
	/// Only "time", "delay" and "easetype" are read here. Unlike iTween, "speed", "islocal",
	/// "looptype" and "ignoretimescale" are ignored, so a tween always runs once, in world space,
	/// on scaled time.
	/// </summary>
	static void launch(GameObject target, Hashtable args, string type, string method) {
		iTween t = target.AddComponent<iTween>();
		t.type = type;
		t.method = method;
		t.args = args;
		t.time = args.ContainsKey("time") ? Convert.ToSingle(args["time"]) : 1f;
		t.delay = args.ContainsKey("delay") ? Convert.ToSingle(args["delay"]) : 0f;
		object e = args["easetype"];
		if (e is EaseType et) { t.ease = et; }
		else if (e is string s && Enum.TryParse(s, true, out EaseType parsed)) { t.ease = parsed; }
	}

	void stop() {
		stopped = true;
		Destroy(this);
	}

	void Update() {
		if (stopped) { return; }
		if (!running) {
			waited += Time.deltaTime;
			if (waited < delay) { return; }
			begin();
		} else {
			elapsed += Time.deltaTime;
		}
		float p = time > 0f ? Mathf.Clamp01(elapsed / time) : 1f;
		apply(p >= 1f ? 1f : eased(p));
		if (args.ContainsKey("onupdate")) {
			send("onupdatetarget", (string)args["onupdate"], type == "value" ? fromF + (toF - fromF) * (p >= 1f ? 1f : eased(p)) : args["onupdateparams"]);
		}
		if (p >= 1f) {
			stop();
			if (args.ContainsKey("oncomplete")) { send("oncompletetarget", (string)args["oncomplete"], args["oncompleteparams"]); }
		}
	}

	void send(string targetKey, string message, object value) {
		GameObject receiver = args[targetKey] as GameObject ?? gameObject;
		receiver.SendMessage(message, value, SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>Takes the start values when the delay is over; a newer tween of the same kind replaces an older one.</summary>
	void begin() {
		running = true;
		if (type != "value") {
			foreach (iTween other in GetComponents<iTween>()) {
				if (other != this && other.running && !other.stopped && other.type == type) { other.stop(); }
			}
		}
		Transform tr = transform;
		switch (type) {
		case "move":
			fromV = tr.position;
			if (method == "by") {
				toV = fromV + tr.rotation * axes(Vector3.zero);
			} else {
				toV = args["position"] is Transform pt ? pt.position : args["position"] is Vector3 pv ? pv : axes(fromV);
			}
			break;
		case "rotate":
		case "look":
			fromV = tr.eulerAngles;
			Vector3 end;
			if (type == "look") {
				Quaternion keep = tr.rotation;
				tr.LookAt((Vector3)args["looktarget"]);
				end = tr.eulerAngles;
				tr.rotation = keep;
			} else {
				end = args["rotation"] is Vector3 rv ? rv : axes(fromV);
			}
			toV = new Vector3(fromV.x + deltaAngle(fromV.x, end.x), fromV.y + deltaAngle(fromV.y, end.y), fromV.z + deltaAngle(fromV.z, end.z));
			break;
		case "color":
			targetRenderer = GetComponent<Renderer>();
			targetLight = GetComponent<Light>();
			fromC = targetRenderer != null ? targetRenderer.material.color : targetLight != null ? targetLight.color : Color.white;
			toC = args["color"] is Color c ? c : fromC;
			if (args.ContainsKey("r")) { toC.r = Convert.ToSingle(args["r"]); }
			if (args.ContainsKey("g")) { toC.g = Convert.ToSingle(args["g"]); }
			if (args.ContainsKey("b")) { toC.b = Convert.ToSingle(args["b"]); }
			if (args.ContainsKey("a")) { toC.a = Convert.ToSingle(args["a"]); }
			break;
		case "value":
			fromF = Convert.ToSingle(args["from"]);
			toF = Convert.ToSingle(args["to"]);
			break;
		}
	}

	/// <summary>v with the "x", "y", "z" arguments put in.</summary>
	Vector3 axes(Vector3 v) {
		if (args.ContainsKey("x")) { v.x = Convert.ToSingle(args["x"]); }
		if (args.ContainsKey("y")) { v.y = Convert.ToSingle(args["y"]); }
		if (args.ContainsKey("z")) { v.z = Convert.ToSingle(args["z"]); }
		return v;
	}

	static float deltaAngle(float from, float to) {
		float d = (to - from) % 360f;
		if (d > 180f) { d -= 360f; } else if (d < -180f) { d += 360f; }
		return d;
	}

	void apply(float f) {
		switch (type) {
		case "move": transform.position = fromV + (toV - fromV) * f; break;
		case "rotate":
		case "look": transform.eulerAngles = fromV + (toV - fromV) * f; break;
		case "color":
			Color c = fromC + (toC - fromC) * f;
			if (targetRenderer != null) { targetRenderer.material.color = c; }
			else if (targetLight != null) { targetLight.color = c; }
			break;
		}
	}

	float eased(float t) {
		switch (ease) {
		case EaseType.easeInQuad: return t * t;
		case EaseType.easeOutQuad: return t * (2f - t);
		case EaseType.easeInOutQuad: return t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
		case EaseType.easeOutQuart: return 1f - (1f - t) * (1f - t) * (1f - t) * (1f - t);
		case EaseType.easeInOutSine: return (1f - Mathf.Cos(Mathf.PI * t)) * 0.5f;
		default: return 1f - Mathf.Pow(2f, -10f * t);
		}
	}
}
