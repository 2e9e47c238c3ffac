// Stand-in for the Unity engine's physics: axis-aligned boxes (no rotation or scale),
// CharacterController.Move with collision and trigger messages, and Physics.Raycast.
using System;
using System.Collections.Generic;

namespace UnityEngine {

	public class Collider : Component {
		public bool isTrigger;

		internal virtual Vector3 Size { get { return Vector3.zero; } }
		internal virtual Vector3 Center { get { return Vector3.zero; } }

		internal Vector3 Min { get { return transform.position + Center - Size * 0.5f; } }
		internal Vector3 Max { get { return transform.position + Center + Size * 0.5f; } }

		internal bool Overlaps (Collider other) {
			for (int k = 0; k < 3; k++) {
				if (!Overlaps(other, k)) return false;
			}
			return true;
		}

		internal bool Overlaps (Collider other, int axis) {
			return Min[axis] < other.Max[axis] - Physics.Epsilon && Max[axis] > other.Min[axis] + Physics.Epsilon;
		}

		internal static List<Collider> All () {
			var list = new List<Collider>();
			foreach (var go in EngineHost.objects) {
				if (!go.activeInHierarchy) continue;
				foreach (var c in go.components) {
					if (c is Collider col) list.Add(col);
				}
			}
			return list;
		}
	}

	public class BoxCollider : Collider {
		public Vector3 center;
		public Vector3 size = new Vector3(1, 1, 1);

		internal override Vector3 Size { get { return size; } }
		internal override Vector3 Center { get { return center; } }
	}

	/// <summary>
	/// ControllerColliderHit here carries only the collider and its game object, while Unity's also
	/// reports point, normal, moveDirection and moveLength.
	/// </summary>
	public class ControllerColliderHit {
		public Collider collider { get; internal set; }
		public GameObject gameObject { get { return collider.gameObject; } }
	}

	public class CharacterController : Collider {
		public Vector3 center;
		public float radius = 0.5f;
		public float height = 2f;
		public float stepOffset = 0.3f;
		public bool isGrounded { get; private set; }

		readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		/// <summary>
		/// Unity's CharacterController is a capsule, but this stub treats it as a box that is
		/// radius * 2 wide and deep and height tall.
		/// </summary>
		internal override Vector3 Size { get { return new Vector3(radius * 2, height, radius * 2); } }
		internal override Vector3 Center { get { return center; } }

		// y、z、xの順に動く。ほかの固い箱に入る手前で止まり、その箱を知らせる
		public void Move (Vector3 motion) {
			// Move returns nothing here, whereas Unity's Move returns the CollisionFlags of the
			// move.
			isGrounded = false;
			var mine = new HashSet<GameObject>(transform.Hierarchy());
			var solids = new List<Collider>();
			var triggers = new List<Collider>();
			foreach (var c in All()) {
				if (mine.Contains(c.gameObject)) continue;
				(c.isTrigger ? triggers : solids).Add(c);
			}
			// 足元が箱に少しめり込んでいたら上に押し出す
			foreach (var c in solids) {
				if (Overlaps(c) && c.Max.y - Min.y < height / 2) transform.position += new Vector3(0, c.Max.y - Min.y, 0);
			}
			var hits = new List<Collider>();
			foreach (int axis in new[] { 1, 2, 0 }) {
				float d = motion[axis];
				if (d != 0f) MoveAxis(axis, d, solids, hits);
			}
			foreach (var c in hits) {
				foreach (var b in gameObject.components) EngineHost.Send(b, "OnControllerColliderHit", new ControllerColliderHit { collider = c });
			}
			CheckTriggers(mine, triggers);
		}

		void MoveAxis (int axis, float d, List<Collider> solids, List<Collider> hits) {
			var blockers = new List<(Collider col, float gap)>();
			foreach (var c in solids) {
				bool across = true;
				for (int k = 0; k < 3; k++) {
					if (k != axis && !Overlaps(c, k)) across = false;
				}
				if (!across) continue;
				float gap = d > 0 ? c.Min[axis] - Max[axis] : Min[axis] - c.Max[axis];
				if (gap >= -Physics.Epsilon && gap < Math.Abs(d)) blockers.Add((c, gap));
			}
			float bottom = Min.y;
			var position = transform.position;
			float stop = float.MaxValue;
			float lift = 0f;
			foreach (var (c, gap) in blockers) {
				// 低い段差(stepOffset以下)は乗り越える
				if (axis != 1 && c.Max.y - bottom <= stepOffset) lift = Math.Max(lift, c.Max.y - bottom);
				else stop = Math.Min(stop, gap);
			}
			if (stop == float.MaxValue) {
				position.y += lift;
				position[axis] += d;
				foreach (var b in blockers) Touch(hits, b.col);
			} else {
				position[axis] += Math.Sign(d) * Math.Max(stop, 0f);
				foreach (var b in blockers) {
					if (b.gap <= stop + Physics.Epsilon) Touch(hits, b.col);
				}
				if (axis == 1 && d < 0) isGrounded = true;
			}
			transform.position = position;
		}

		static void Touch (List<Collider> hits, Collider c) {
			if (!hits.Contains(c)) hits.Add(c);
		}

		// 新たに重なったトリガーを両側に知らせる
		void CheckTriggers (HashSet<GameObject> mine, List<Collider> triggers) {
			var now = new HashSet<(Collider, Collider)>();
			foreach (var go in mine) {
				if (!go.activeInHierarchy) continue;
				foreach (var own in go.components) {
					if (!(own is Collider col)) continue;
					foreach (var trigger in triggers) {
						if (col.Overlaps(trigger)) now.Add((col, trigger));
					}
				}
			}
			foreach (var pair in now) {
				if (touching.Contains(pair)) continue;
				var (col, trigger) = pair;
				foreach (var b in col.gameObject.components) EngineHost.Send(b, "OnTriggerEnter", trigger);
				foreach (var b in trigger.gameObject.components) EngineHost.Send(b, "OnTriggerEnter", col);
			}
			touching.Clear();
			touching.UnionWith(now);
		}
	}

	/// <summary>
	/// Unity's RaycastHit also has distance, normal and more, but this stub fills only point and
	/// collider.
	/// </summary>
	public struct RaycastHit {
		public Vector3 point;
		public Collider collider;
		public Transform transform { get { return collider.transform; } }
	}

	public static class Physics {
		internal const float Epsilon = 0.0001f;

		// 光線が入る一番近い箱(トリガーも含む)。始点を含む箱は入らない
		public static bool Raycast (Vector3 origin, Vector3 direction, out RaycastHit hit) {
			hit = new RaycastHit();
			float nearest = float.MaxValue;
			foreach (var c in Collider.All()) {
				float enter = float.MinValue, exit = float.MaxValue;
				for (int k = 0; k < 3; k++) {
					if (direction[k] == 0f) {
						if (origin[k] <= c.Min[k] || origin[k] >= c.Max[k]) exit = float.MinValue;
						continue;
					}
					float t1 = (c.Min[k] - origin[k]) / direction[k];
					float t2 = (c.Max[k] - origin[k]) / direction[k];
					enter = Math.Max(enter, Math.Min(t1, t2));
					exit = Math.Min(exit, Math.Max(t1, t2));
				}
				if (enter > 0f && enter <= exit && enter < nearest) {
					nearest = enter;
					hit = new RaycastHit { point = origin + direction * enter, collider = c };
				}
			}
			return nearest != float.MaxValue;
		}
	}
}
