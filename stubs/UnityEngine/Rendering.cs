// Stand-in for Unity's engine (renderers, mesh filters, particle emitters: they keep what is set), written for this project's scripts; not the real engine.
using System;

namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled = true;
		public bool castShadows = true;
		public bool receiveShadows = true;

		Material[] slots = new Material[0];

		public Material material
		{
			get { return slots.Length > 0 ? slots[0] : null; }
			set
			{
				if (slots.Length == 0) slots = new Material[1];
				slots[0] = value;
			}
		}

		// The renderer's own array, so materials[1].mainTexture = ... changes its second material.
		public Material[] materials
		{
			get { return slots; }
			set { slots = value ?? new Material[0]; }
		}
	}

	public sealed class MeshRenderer : Renderer
	{
	}

	public sealed class MeshFilter : Component
	{
		public Mesh sharedMesh;

		// Creates an empty mesh when there is none.
		public Mesh mesh
		{
			get
			{
				if (sharedMesh == null) sharedMesh = new Mesh();
				return sharedMesh;
			}
			set { sharedMesh = value; }
		}
	}

	public class ParticleEmitter : Component
	{
		public bool emit = true;
		public bool enabled = true;
		public Vector3 localVelocity;
	}
}
