// Part of the example, a stand-in for the host (Unity's scenes, prefabs and player loop): it builds the scenes in code and runs the game.
using UnityEngine;

namespace Example
{
	// Small builders the world's prefabs and scene objects are made of: nodes, blank renderers, sounds, curves.
	public static partial class MapWorld
	{
		// A GameObject under the parent (or at the root) at that local position.
		private static GameObject Node(string name, Transform parent = null, Vector3 localPosition = default(Vector3))
		{
			GameObject node = new GameObject(name);
			if (parent != null) {
				node.transform.SetParent(parent, false);
			}
			node.transform.localPosition = localPosition;
			return node;
		}

		// A GameObject with one component, under the parent.
		private static T Part<T>(string name, Transform parent = null, Vector3 localPosition = default(Vector3)) where T : Component
		{
			return Node(name, parent, localPosition).AddComponent<T>();
		}

		// A blank mesh renderer with a material of its own.
		private static Renderer Mesh(string name, Transform parent, Vector3 localPosition = default(Vector3))
		{
			MeshRenderer renderer = Part<MeshRenderer>(name, parent, localPosition);
			renderer.material = new Material();
			return renderer;
		}

		private static Renderer[] Meshes(Transform parent, params string[] names)
		{
			Renderer[] renderers = new Renderer[names.Length];
			for (int i = 0; i < names.Length; i++) {
				renderers[i] = Mesh(names[i], parent);
			}
			return renderers;
		}

		private static AudioClip[] Clips(params string[] names)
		{
			AudioClip[] result = new AudioClip[names.Length];
			for (int i = 0; i < names.Length; i++) {
				result[i] = UiKit.Clip(names[i]);
			}
			return result;
		}

		// An audio source on its own node that plays its clip whenever it is enabled (Play On Awake):
		// for the sounds that the game only switches on, fades or pitches, never plays itself.
		private static AudioSource Sound(string name, Transform parent, AudioClip clip)
		{
			AudioSource source = Part<AudioSource>(name, parent);
			source.clip = clip;
			return source;
		}

		// Up and back down: 0 at the ends, 1 in the middle.
		private static AnimationCurve Bump()
		{
			return new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.5f, 1f), new Keyframe(1f, 0f));
		}

		// An AObject marker on its own node (fire and launch points).
		private static AObject Point(string name, Transform parent, Vector3 localPosition)
		{
			return Part<AObject>(name, parent, localPosition);
		}
	}
}
