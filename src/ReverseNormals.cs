using UnityEngine;
 
[RequireComponent(typeof(MeshFilter))]
public class ReverseNormals : MonoBehaviour 
{
    void Start() 
    {
        MeshFilter filter = GetComponent(typeof(MeshFilter)) as MeshFilter;
        if (filter != null)
        {
            // filter.mesh gives this object its own mesh instance, so the shared asset is left
            // unchanged.
            Mesh mesh = filter.mesh;
             
            // Reverse the normals
            Vector3[] normals = mesh.normals;
            for (int i=0;i<normals.Length;i++)
                normals[i] = -normals[i];
            mesh.normals = normals;
             
            // Fix the triangles by switching 
            // 1st and 2nd vertices order
            for (int m=0;m<mesh.subMeshCount;m++)
            {
                int[] triangles = mesh.GetTriangles(m);
                for (int i=0;i<triangles.Length;i+=3)
                {
                    int temp = triangles[i + 0];
                    triangles[i + 0] = triangles[i + 1];
                    triangles[i + 1] = temp;
                }
                mesh.SetTriangles(triangles,m);
            }
        }

        // A MeshCollider, where there is one, takes the flipped mesh so hits line up with the inner
        // faces.
        if (GetComponent<MeshCollider>() != null)
            GetComponent<MeshCollider>().sharedMesh = filter.mesh;
    }
}
