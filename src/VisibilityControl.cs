/*
 * Ties a VectorLine's active state to the renderer's camera visibility: Setup registers the
 * transform with VectorManager and keeps the returned index, becoming visible reactivates and
 * redraws the line, and destruction unregisters it and destroys the line.
 */
using UnityEngine;
using Vectrosity;

[AddComponentMenu("Vectrosity/VisibilityControl")]
public class VisibilityControl : MonoBehaviour {
	RefInt m_objectNumber = null;
	public RefInt objectNumber { get { return m_objectNumber; } }
	VectorLine vectorLine;
	bool destroyed = false; // Can be destroyed either by DontDestroyOnLoad or by leaving the scene
	
	public void Setup (VectorLine line, bool makeBounds) {
		if (makeBounds) {VectorManager.SetupBoundsMesh (gameObject, line);}
		VectorManager.VisibilitySetup (transform, line, out m_objectNumber);
		vectorLine = line;
	}
	
	void OnBecameVisible () {
		vectorLine.active = true;
		VectorManager.DrawArrayLine2 (m_objectNumber.i);
	}
	
	void OnBecameInvisible () {
		vectorLine.active = false;
	}
	
	void OnDestroy () {
		// Guards against running the teardown a second time.
		if (destroyed) {return;}
		destroyed = true;
		VectorManager.VisibilityRemove (m_objectNumber.i);
		Vector.DestroyLine (ref vectorLine);
	}
}
