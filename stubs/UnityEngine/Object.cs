// Stand-in for Unity's object model: Object, GameObject, Component, Transform, RectTransform, Behaviour, MonoBehaviour, coroutines.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		string FName = "";
		internal bool FDestroyed;

		public virtual string name { get => FName; set => FName = value ?? ""; }

		// A destroyed object compares equal to null, as in Unity.
		public static bool operator ==(Object a, Object b)
		{
			bool an = a is null || a.FDestroyed, bn = b is null || b.FDestroyed;
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => !(o is null) && !o.FDestroyed;
		public override bool Equals(object o) => o is Object ob ? this == ob : (o is null && FDestroyed);
		public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);

		public static T Instantiate<T>(T original) where T : Object => (T)Engine.Clone(original);
		// The scripts destroy only what they made themselves outside the scene (textures, sprites): gone at once.
		public static void Destroy(Object obj) { if (!(obj is null)) obj.FDestroyed = true; }
		public static void DontDestroyOnLoad(Object target) => Engine.KeepOnLoad(target);
		public static T FindObjectOfType<T>() where T : Object { var l = Engine.FindAll<T>(true); return l.Count > 0 ? l[0] : null; }
		public static T[] FindObjectsOfType<T>() where T : Object => Engine.FindAll<T>(false).ToArray();
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> FComponents = new List<Component>();
		internal Transform FTransform;
		internal bool FActiveSelf = true;
		internal Engine.RootKind FKind;   // where a root object lives (scene, DontDestroyOnLoad, asset)

		public GameObject(string name)
		{
			this.name = name;
			FTransform = new Transform { FGameObject = this };
			FComponents.Add(FTransform);
			Engine.AddRoot(this, Engine.RootKind.Scene);
		}
		internal GameObject(string name, Engine.RootKind kind) { this.name = name; FKind = kind; }

		public Transform transform => FTransform;
		public GameObject gameObject => this;
		public bool activeSelf => FActiveSelf;
		public bool activeInHierarchy
		{
			get
			{
				for (var t = FTransform; ; t = t.FParent)
				{
					var go = t.FGameObject;
					if (!go.FActiveSelf) return false;
					if (t.FParent == null) return go.FKind != Engine.RootKind.Asset;
				}
			}
		}
		// Active flags up the tree, ignoring whether the root is an asset (prefab lookups).
		internal bool ActiveChain
		{
			get
			{
				for (var t = FTransform; t != null; t = t.FParent) if (!t.FGameObject.FActiveSelf) return false;
				return true;
			}
		}

		public void SetActive(bool value) => Engine.SetActive(this, value);
		public T AddComponent<T>() where T : Component => (T)Engine.AddComponent(this, typeof(T));
		public Component AddComponent(Type componentType) => Engine.AddComponent(this, componentType);

		public T GetComponent<T>()
		{
			for (int i = 0; i < FComponents.Count; i++) if (FComponents[i] is T t && !FComponents[i].FDestroyed) return t;
			return default;
		}
		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			var l = new List<T>();
			if (includeInactive || ActiveChain) Collect(this, l, includeInactive);
			return l.ToArray();
		}
		static void Collect<T>(GameObject go, List<T> l, bool includeInactive)
		{
			foreach (var c in go.FComponents) if (c is T t && !c.FDestroyed) l.Add(t);
			foreach (var ch in go.FTransform.FChildren)
				if (includeInactive || ch.FGameObject.FActiveSelf) Collect(ch.FGameObject, l, includeInactive);
		}
	}

	public class Component : Object
	{
		internal GameObject FGameObject;

		public GameObject gameObject => FGameObject;
		public Transform transform => FGameObject?.FTransform;
		public override string name { get => FGameObject?.name; set { if (FGameObject != null) FGameObject.name = value; } }

		public T GetComponent<T>() => FGameObject.GetComponent<T>();
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => FGameObject.GetComponentsInChildren<T>(includeInactive);

		internal virtual bool NeedsRectTransform => false;
		// Engine components are copied field by field by Instantiate; this resets what must not be shared.
		internal virtual Component CloneComponent() => (Component)MemberwiseClone();
	}

	public class Transform : Component
	{
		internal Transform FParent;
		internal List<Transform> FChildren = new List<Transform>();
		internal Vector3 FLocalPosition;
		internal Vector3 FLocalScale = Vector3.one;
		internal Quaternion FLocalRotation = Quaternion.identity;

		public Transform parent { get => FParent; set => SetParent(value, true); }
		public virtual Vector3 localPosition { get => FLocalPosition; set => FLocalPosition = value; }
		public Vector3 localScale { get => FLocalScale; set => FLocalScale = value; }
		public Quaternion localRotation { get => FLocalRotation; set => FLocalRotation = value; }

		// World position: the sum of local positions up the tree (scale and rotation do not move children here).
		public Vector3 position
		{
			get { var p = localPosition; for (var t = FParent; t != null; t = t.FParent) p += t.localPosition; return p; }
			set => localPosition = FParent == null ? value : value - FParent.position;
		}

		public int childCount => FChildren.Count;
		public Transform GetChild(int index) => FChildren[index];
		public void SetParent(Transform parent) => Engine.SetParent(this, parent, true);
		public void SetParent(Transform parent, bool worldPositionStays) => Engine.SetParent(this, parent, worldPositionStays);

		IList Siblings => FParent != null ? FParent.FChildren : Engine.RootList(FGameObject);
		public void SetAsLastSibling()
		{
			var s = Siblings;
			if (s == null) return;
			object me = FParent != null ? this : FGameObject;
			s.Remove(me);
			s.Add(me);
		}

		internal override Component CloneComponent()
		{
			var t = (Transform)base.CloneComponent();
			t.FParent = null;
			t.FChildren = new List<Transform>();
			return t;
		}
	}

	public sealed class RectTransform : Transform
	{
		Vector2 FAnchorMin = new Vector2(0.5f, 0.5f), FAnchorMax = new Vector2(0.5f, 0.5f);
		Vector2 FAnchoredPosition, FSizeDelta = new Vector2(100, 100), FPivot = new Vector2(0.5f, 0.5f);
		float FZ;

		public Vector2 anchorMin { get => FAnchorMin; set => FAnchorMin = value; }
		public Vector2 anchorMax { get => FAnchorMax; set => FAnchorMax = value; }
		public Vector2 anchoredPosition { get => FAnchoredPosition; set => FAnchoredPosition = value; }
		public Vector2 sizeDelta { get => FSizeDelta; set => FSizeDelta = value; }

		public Vector2 offsetMin
		{
			get => FAnchoredPosition - Vector2.Scale(FSizeDelta, FPivot);
			set
			{
				Vector2 d = value - offsetMin;
				FSizeDelta -= d;
				FAnchoredPosition += Vector2.Scale(d, Vector2.one - FPivot);
			}
		}
		public Vector2 offsetMax
		{
			get => FAnchoredPosition + Vector2.Scale(FSizeDelta, Vector2.one - FPivot);
			set
			{
				Vector2 d = value - offsetMax;
				FSizeDelta += d;
				FAnchoredPosition += Vector2.Scale(d, FPivot);
			}
		}

		// The rect relative to the pivot; a RectTransform without a RectTransform parent (the Canvas) is the screen.
		public Rect rect
		{
			get
			{
				Vector2 size;
				// A parentless RectTransform here always takes the screen size and ignores its own
				// sizeDelta and anchors; in Unity such a rect is its sizeDelta, which a
				// screen-space Canvas keeps in step with the screen.
				if (FParent is RectTransform p)
				{
					Rect pr = p.rect;
					size = new Vector2(pr.width * (FAnchorMax.x - FAnchorMin.x) + FSizeDelta.x, pr.height * (FAnchorMax.y - FAnchorMin.y) + FSizeDelta.y);
				}
				else size = new Vector2(Screen.width, Screen.height);
				return new Rect(-FPivot.x * size.x, -FPivot.y * size.y, size.x, size.y);
			}
		}

		// The anchor reference point in the parent's local space.
		Vector2 AnchorReference()
		{
			if (!(FParent is RectTransform p)) return Vector2.zero;
			Rect pr = p.rect;
			float ax = FAnchorMin.x + (FAnchorMax.x - FAnchorMin.x) * FPivot.x;
			float ay = FAnchorMin.y + (FAnchorMax.y - FAnchorMin.y) * FPivot.y;
			return new Vector2(pr.x + pr.width * ax, pr.y + pr.height * ay);
		}

		public override Vector3 localPosition
		{
			get { Vector2 p = AnchorReference() + FAnchoredPosition; return new Vector3(p.x, p.y, FZ); }
			set { FAnchoredPosition = new Vector2(value.x, value.y) - AnchorReference(); FZ = value.z; }
		}

		// Bottom-left, top-left, top-right, bottom-right.
		public void GetWorldCorners(Vector3[] fourCornersArray)
		{
			// Each corner is position plus the pivot-relative rect, with no scale or rotation
			// applied, whereas Unity carries the corners through the full local-to-world
			// transform.
			Rect r = rect;
			Vector3 p = position;
			fourCornersArray[0] = p + new Vector3(r.x, r.y, 0);
			fourCornersArray[1] = p + new Vector3(r.x, r.yMax, 0);
			fourCornersArray[2] = p + new Vector3(r.xMax, r.yMax, 0);
			fourCornersArray[3] = p + new Vector3(r.xMax, r.y, 0);
		}
	}

	public class Behaviour : Component
	{
		internal bool FEnabled = true;
		public bool enabled { get => FEnabled; set => Engine.SetEnabled(this, value); }
		public bool isActiveAndEnabled => FEnabled && FGameObject != null && FGameObject.activeInHierarchy;
	}

	public class MonoBehaviour : Behaviour
	{
		internal Engine.Messages FMessages;
		internal bool FAwoken, FEnableCalled, FStarted, FStartQueued;
		internal int FEnabledFrame = -1;

		public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
		public void StopAllCoroutines() => Engine.StopCoroutines(this);
	}

	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour FOwner;
		internal readonly Stack<IEnumerator> FStack = new Stack<IEnumerator>();
		internal object FWait;
		internal bool FDone;
		internal int FFrame;
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute { }
}
