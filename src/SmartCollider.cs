/*
 * One second after start, picks the second child of chunkContainer when isFront is set, otherwise
 * the first child. It then recalculates that child's mesh bounds and gives the mesh to this
 * object's MeshCollider.
 */
using UnityEngine;
using System.Collections;

public class SmartCollider : MonoBehaviour {

	public GameObject chunkContainer;
	public GameObject activeChunk;

	MeshCollider mCollider;
	public bool isFront;

	// Use this for initialization
	void Start () {
		mCollider = this.gameObject.GetComponent<MeshCollider> ();
		StartCoroutine (SetUpMeshData ());
	}

	IEnumerator SetUpMeshData()
	{
		yield return new WaitForSeconds (1.0f);
		int i = 1;
		foreach (Transform carPart in chunkContainer.transform) {
			if (isFront) {
				if (i == 2) {
					activeChunk = carPart.gameObject;
				}
			} else {
				if (i == 1) {
					activeChunk = carPart.gameObject;
				}
			}

			i++;
		}

		MeshFilter mf = activeChunk.GetComponent<MeshFilter>();
		// Clearing sharedMesh before reassigning it makes the collider rebuild from the mesh even
		// when that same mesh was already assigned.
		mCollider.sharedMesh = null;
		mf.sharedMesh.RecalculateBounds();
		mCollider.sharedMesh = mf.sharedMesh;
	}

}
