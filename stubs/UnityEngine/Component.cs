// Part of the stand-in for the Unity engine: Component, Behaviour and MonoBehaviour, what sits on a GameObject.
using System;
using System.Collections;

namespace UnityEngine {
	public class Component : Object {
		internal GameObject go;

		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go?.tr; } }
		public string tag { get { return go.tag; } set { go.tag = value; } }
		internal override string GetName() { return go?.name; }
		internal override void SetName(string value) { go.name = value; }

		/// <summary>Unity 4's shortcut, as the API updater rewrites it: GetComponent&lt;ParticleSystem&gt;().</summary>
		public ParticleSystem particleSystem { get { return go.GetComponent<ParticleSystem>(); } }

		public T GetComponent<T>() { return go.GetComponent<T>(); }
		public Component GetComponent(Type type) { return go.GetComponent(type); }
		public T[] GetComponents<T>() { return go.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(false); }
		public T GetComponentInChildren<T>(bool includeInactive) { return go.GetComponentInChildren<T>(includeInactive); }
		public T[] GetComponentsInChildren<T>() { return go.GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return go.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>() { return go.GetComponentInParent<T>(); }

		public void SendMessage(string methodName) { go.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { go.SendMessage(methodName, value); }
	}

	public class Behaviour : Component {
		internal bool enabledFlag = true;
		public bool enabled {
			get { return enabledFlag; }
			set {
				if (enabledFlag == value) { return; }
				enabledFlag = value;
				if (!destroyed && go != null && !go.isAsset && go.activeInHierarchy) { FrameLoop.EnabledChanged(this); }
			}
		}
		public bool isActiveAndEnabled { get { return enabledFlag && go != null && go.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour {
		internal bool awoken, started;

		public Coroutine StartCoroutine(IEnumerator routine) { return Coroutine.Start(this, routine); }
		public void StopCoroutine(IEnumerator routine) { Coroutine.Stop(this, c => c.routine == routine); }
		public void StopCoroutine(Coroutine routine) { Coroutine.Stop(this, c => c == routine); }

		/// <summary>Calls the method by name after time seconds of scaled time.</summary>
		public void Invoke(string methodName, float time) { FrameLoop.QueueInvoke(this, methodName, time); }
	}
}
