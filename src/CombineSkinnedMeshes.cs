/*
 * Merges the skinned meshes of all direct children into the first child's renderer when the game
 * starts. Start gathers one renderer and mesh per child, then folds each later child into a new
 * mesh built from the running result. ConcatenateSkinnedMeshes appends the vertex data, bones and
 * bind poses, gives the first renderer the merged mesh and destroys the merged child's object.
 * Each direct child must contain a SkinnedMeshRenderer, and there must be at least one child.
 */
using System;
using UnityEngine;

[Serializable]
public class CombineSkinnedMeshes : MonoBehaviour
{
    public SkinQuality quality = SkinQuality.Bone4;

    private Mesh[] skinnedMeshes;

    private SkinnedMeshRenderer[] skinnedMeshRenderers;

    public void ConcatenateSkinnedMeshes(Mesh newMesh, Mesh baseMesh, SkinnedMeshRenderer baseSMR, Mesh addMesh,
        SkinnedMeshRenderer addSMR)
    {
        // Each vertex array of the added mesh follows the base mesh's, so the added entries start
        // right after the base entries.
        newMesh.vertices = ArrayHelpers.Concat(baseMesh.vertices, addMesh.vertices);
        newMesh.normals = ArrayHelpers.Concat(baseMesh.normals, addMesh.normals);
        newMesh.tangents = ArrayHelpers.Concat(baseMesh.tangents, addMesh.tangents);
        newMesh.uv = ArrayHelpers.Concat(baseMesh.uv, addMesh.uv);
        newMesh.uv2 = ArrayHelpers.Concat(baseMesh.uv2, addMesh.uv2);
        // Triangles get the base vertex count and bone weights get the base bone count, because
        // the added mesh's entries come after those in the merged arrays.
        newMesh.triangles = ArrayHelpers.ConcatTriangles(baseMesh.triangles, baseMesh.vertices.Length, addMesh.triangles);
        newMesh.boneWeights = ArrayHelpers.ConcatBoneWeights(baseMesh.boneWeights, baseSMR.bones.Length, addMesh.boneWeights);
        newMesh.bindposes = ArrayHelpers.Concat(baseMesh.bindposes, addMesh.bindposes);
        Matrix4x4[] bindposes = newMesh.bindposes;
        // Only the added bind poses are changed: indices from the base count onward are multiplied
        // by the root's local-to-world matrix.
        for (int i = 0; i < addMesh.bindposes.Length; i++)
        {
            bindposes[i + baseMesh.bindposes.Length] =
                bindposes[i + baseMesh.bindposes.Length] * transform.root.localToWorldMatrix;
        }

        newMesh.bindposes = bindposes;

        // Bones are appended in the same order as the bind poses, so each bind pose stays at the
        // same index as its bone.
        baseSMR.bones = ArrayHelpers.Concat(baseSMR.bones, addSMR.bones);
        baseSMR.sharedMesh = newMesh;
        Destroy(addSMR.gameObject);
    }

    public void Start()
    {
        skinnedMeshRenderers = new SkinnedMeshRenderer[transform.childCount];
        skinnedMeshes = new Mesh[transform.childCount];
        int i = 0;
        foreach (Transform currentTransform in transform)
        {
            skinnedMeshRenderers[i] =
                (SkinnedMeshRenderer) currentTransform.GetComponentInChildren(typeof(SkinnedMeshRenderer));
            skinnedMeshes[i] = skinnedMeshRenderers[i].sharedMesh;
            i = i + 1;
        }

        // The first child is the base. With three children there are two merges, and the second
        // builds on the mesh made by the first.
        var baseMesh = skinnedMeshes[0];
        SkinnedMeshRenderer baseSMR = skinnedMeshRenderers[0];
        Mesh addMesh = null;
        SkinnedMeshRenderer addSMR = null;
        for (i = 1; i < skinnedMeshes.Length; i++)
        {
            Mesh newMesh = new Mesh();
            addMesh = skinnedMeshes[i];
            addSMR = skinnedMeshRenderers[i];
            ConcatenateSkinnedMeshes(newMesh, baseMesh, baseSMR, addMesh, addSMR);
            baseMesh = newMesh;
        }

        // Rendering is set once, after all merges, on the single renderer that remains.
        baseSMR.updateWhenOffscreen = true;
        baseSMR.quality = quality;
    }

    public void Main()
    {
    }
}
