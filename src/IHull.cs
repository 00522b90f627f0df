/*
 * Declares a hull contract with an emptiness flag, mesh access, and a plane split into two hulls.
 */
using UnityEngine;

public interface IHull
{
	bool IsEmpty{ get; }
	Mesh GetMesh();
	void Split(Vector3 localPointOnPlane, Vector3 localPlaneNormal, bool fillCut, UvMapper uvMapper, out IHull resultA, out IHull resultB);
}
