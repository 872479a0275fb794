// Part of the stand-in for the Unity engine: NavMesh and NavMeshAgent, moving straight toward the destination (no mesh).
namespace UnityEngine.AI {
	public struct NavMeshHit {
		public Vector3 position { get; internal set; }
	}

	/// <summary>No mesh is baked here: every point is on the walkable ground.</summary>
	public static class NavMesh {
		public const int AllAreas = -1;
		public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask) {
			hit = new NavMeshHit { position = sourcePosition };
			return true;
		}
	}

	public sealed class NavMeshAgent : Behaviour {
		Vector3 target;
		bool pathSet;

		public float speed { get; set; } = 3.5f;
		public float stoppingDistance { get; set; }
		public bool isStopped { get; set; }
		public Vector3 velocity { get; set; }
		public Vector3 destination { get { return pathSet ? target : transform.position; } set { SetDestination(value); } }
		public bool hasPath { get { return pathSet; } }
		public bool pathPending { get { return false; } }
		public float remainingDistance { get { return pathSet ? Vector3.Distance(transform.position, target) : 0f; } }

		public bool SetDestination(Vector3 target) {
			this.target = target;
			pathSet = true;
			return true;
		}
		public void ResetPath() {
			pathSet = false;
			velocity = Vector3.zero;
		}
		/// <summary>Moves the agent there at once; its path is dropped.</summary>
		public bool Warp(Vector3 newPosition) {
			transform.position = newPosition;
			ResetPath();
			return true;
		}

		/// <summary>Once a frame: each enabled agent on an active object steps toward its destination at its speed.</summary>
		internal static void StepAgents() {
			foreach (GameObject o in FrameLoop.objects.ToArray()) {
				if (o.destroyed || !o.activeInHierarchy) { continue; }
				foreach (Component c in o.components) {
					if (c is NavMeshAgent a && a.enabled) { a.step(Time.deltaTime); }
				}
			}
		}

		void step(float dt) {
			if (!pathSet || isStopped || remainingDistance <= stoppingDistance) {
				velocity = Vector3.zero;
				return;
			}
			Vector3 from = transform.position;
			Vector3 dir = (target - from).normalized;
			float move = Mathf.Min(speed * dt, remainingDistance - stoppingDistance);
			transform.position = from + dir * move;
			velocity = dir * speed;
			var flat = new Vector3(dir.x, 0f, dir.z);
			if (flat.sqrMagnitude > 0f) { transform.rotation = Quaternion.LookRotation(flat); }
		}
	}
}
