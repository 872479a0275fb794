// Part of the stand-in for the Unity engine: colliders and their trigger messages (bounds overlap, no physics).
using System.Collections.Generic;

namespace UnityEngine {
	public abstract class Collider : Component {
		internal static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
		static readonly string[] messages = { "OnTriggerEnter", "OnTriggerStay", "OnTriggerExit" };

		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }
		/// <summary>The world-space box around the collider.</summary>
		public Bounds bounds {
			get {
				Bounds local = localBounds;
				Vector3 lo = local.min, hi = local.max;
				var b = new Bounds(transform.TransformPoint(lo), Vector3.zero);
				for (int i = 1; i < 8; i++) {
					b.Encapsulate(transform.TransformPoint(new Vector3((i & 1) != 0 ? hi.x : lo.x, (i & 2) != 0 ? hi.y : lo.y, (i & 4) != 0 ? hi.z : lo.z)));
				}
				return b;
			}
		}
		internal abstract Bounds localBounds { get; }

		bool live { get { return !destroyed && enabled && go.activeInHierarchy && !go.isAsset; } }

		/// <summary>
		/// Once a frame: pairs of live colliders (one of them a trigger) whose boxes overlap get OnTriggerEnter, then
		/// OnTriggerStay while they do, and OnTriggerExit when they part, on the scripts of both objects. Only pairs with
		/// a script that has one of those messages are looked at.
		/// </summary>
		internal static void StepTriggers() {
			var all = new List<(Collider c, Bounds b, bool listens)>();
			foreach (GameObject o in FrameLoop.objects) {
				if (o.destroyed || !o.activeInHierarchy) { continue; }
				foreach (Component c in o.components) {
					if (c is Collider col && col.enabled) { all.Add((col, col.bounds, listens(o))); }
				}
			}
			var now = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < all.Count; i++) {
				for (int j = i + 1; j < all.Count; j++) {
					var a = all[i];
					var b = all[j];
					if ((a.listens || b.listens) && (a.c.isTrigger || b.c.isTrigger) && a.c.go != b.c.go && a.b.Intersects(b.b)) {
						now.Add((a.c, b.c));
					}
				}
			}
			var before = touching;
			touching = now;
			foreach (var p in now) { send(p, before.Contains(p) ? 1 : 0); }
			foreach (var p in before) {
				if (!now.Contains(p) && p.Item1.live && p.Item2.live) { send(p, 2); }
			}
		}

		static bool listens(GameObject o) {
			foreach (Component c in o.components) {
				if (c is MonoBehaviour mb && FrameLoop.Has(mb, messages)) { return true; }
			}
			return false;
		}

		static void send((Collider a, Collider b) p, int kind) {
			message(p.a, p.b, messages[kind]);
			message(p.b, p.a, messages[kind]);
		}
		static void message(Collider to, Collider other, string name) {
			if (!to.live) { return; }
			foreach (Component c in to.go.components.ToArray()) {
				if (c is MonoBehaviour mb && !mb.destroyed && mb.isActiveAndEnabled) { FrameLoop.Call(mb, name, other, true); }
			}
		}
	}

	public class BoxCollider : Collider {
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;
		internal override Bounds localBounds { get { return new Bounds(center, size); } }
	}

	public class SphereCollider : Collider {
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;
		internal override Bounds localBounds { get { return new Bounds(center, Vector3.one * (radius * 2f)); } }
	}

	public class CapsuleCollider : Collider {
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;
		public float height { get; set; } = 2f;
		internal override Bounds localBounds {
			get { float d = radius * 2f, h = Mathf.Max(height, d); return new Bounds(center, new Vector3(d, h, d)); }
		}
	}

	public class MeshCollider : Collider {
		public Mesh sharedMesh { get; set; }
		internal override Bounds localBounds { get { return sharedMesh != null ? sharedMesh.bounds : new Bounds(Vector3.zero, Vector3.zero); } }
	}
}
