/*
 * Merges every MeshFilter under a given object into one mesh on this object. Each part becomes its
 * own sub-mesh, and each part's materials are collected in the same order. The merged mesh is then
 * used for rendering and for the collider, and the source object is destroyed.
 */
using UnityEngine;
using System.Collections.Generic;

public class CombineMesh : HLSingleton<CombineMesh> {

	public void Combine (GameObject ToCombine) {
		MeshFilter[] meshFilters = ToCombine.GetComponentsInChildren<MeshFilter>();
		CombineInstance[] combine = new CombineInstance[meshFilters.Length];
		List<Material> NewMaterials = new List<Material>();

		for (int i = 0; i < meshFilters.Length; i++) {
			combine[i].mesh = meshFilters[i].sharedMesh;
			// The part's world matrix is baked into its vertices, so the merged vertices are in
			// world space and are then drawn under this object's own transform.
			combine[i].transform = meshFilters[i].transform.localToWorldMatrix;
			// Materials are appended in the same order as the combine entries, so material k
			// matches sub-mesh k when each part has one material.
			NewMaterials.AddRange(meshFilters[i].GetComponent<Renderer>().materials);
		}
		
		Mesh mesh = new Mesh();
		// One sub-mesh per part, each with the part's materials.
		mesh.CombineMeshes(combine, false);
		
		//MeshFilters
		GetComponent<MeshFilter>().mesh = mesh;
		GetComponent<Renderer>().materials = NewMaterials.ToArray();
		//Mesh collider
		GetComponent<MeshCollider>().sharedMesh = mesh;
		
		print(mesh.subMeshCount);
		
		//Destroy
		Destroy(ToCombine);
	}	
}
