/*
 * Registers a VectorLine with VectorManager, draws it once at Setup regardless of visibility, and
 * on destruction unregisters it and destroys the line; Setup must run before destruction since
 * OnDestroy reads the stored index.
 */
using UnityEngine;
using Vectrosity;

[AddComponentMenu("Vectrosity/VisibilityControlAlways")]
public class VisibilityControlAlways : MonoBehaviour {
	RefInt m_objectNumber = null;
	public RefInt objectNumber { get { return m_objectNumber; } }
	VectorLine vectorLine;
	bool destroyed = false; // Can be destroyed either by DontDestroyOnLoad or by leaving the scene
	
	public void Setup (VectorLine line) {
		VectorManager.VisibilitySetup (transform, line, out m_objectNumber);
		VectorManager.DrawArrayLine2 (m_objectNumber.i);
		vectorLine = line;
	}
	
	void OnDestroy () {
		if (destroyed) {return;}
		destroyed = true;
		VectorManager.VisibilityRemove (m_objectNumber.i);
		Vector.DestroyLine (ref vectorLine);
	}
}
