/*
 * Fades and removes a tire mark: once done is set, timer counts down from the value Main sets,
 * then the mesh's vertex alphas drop each Update until none is above 0 and the object is
 * destroyed.
 */
using UnityEngine;

// Tire mark script

[System.Serializable]
public class TireMarkScript : MonoBehaviour
{
    [System.NonSerialized]
    public bool done;
    float timer;
    float alph;
    Color[] col;
    float delta;
    public bool isSmooth;
    public Texture2D smoothTexture;
    public Material rimMaterial;
    MeshFilter meshFil;
    void Start()
    {
        meshFil = (MeshFilter)GetComponent(typeof(MeshFilter));
        if (isSmooth)
            this.renderer.material.mainTexture = smoothTexture;
    }
    void Update()
    {
        delta = ControlScript.delta;
        if (done) timer -= delta;
        if (timer <= 0) // Timer has expired, fade the mark out
        {
            alph = 0;
            col = new Color[meshFil.mesh.colors.Length];
            col = meshFil.mesh.colors;
            for (int i = 0; i < col.Length; ++i)
            {
                // Each vertex loses at least 0.002 alpha per frame; alph keeps the largest
                // remaining value for the destroy check.
                col[i].a -= Mathf.Max(0.002f, 0.001f * delta);
                if (col[i].a > alph)
                    alph = col[i].a;
            }
            meshFil.mesh.colors = col;
        }
        if (alph <= 0 && done) Destroy(this.gameObject);
    }

    void Main()
    {
        timer = ControlScript.tireMarkTime;
        alph = 1;
    }
}
