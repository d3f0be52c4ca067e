/*
 * Declares an object that exposes its mesh and filter and can rebuild them, fully or partly.
 */
using UnityEngine;

namespace Ferr
{
	public interface IProceduralMesh
	{
		Mesh MeshData { get; }
		MeshFilter MeshFilter { get; }

		void Build(bool aFullBuild);
	}
}
