/*
 * Morphs a clothing mesh to follow changes in a base body mesh. Each clothing vertex is mapped to
 * a body triangle with barycentric weights, and Apply moves it by the weighted sum of that
 * triangle's body vertex displacements. AddAndInitialise attaches one component per renderer.
 * Initialise reads the vertex maps from the clothing item settings, records the unmorphed
 * vertices, swaps in the mesh returned by ObjectSpawner.InstantiateMesh and snapshots any Cloth
 * settings. Apply does nothing until Initialise has stored the vertices; when a Cloth exists,
 * Apply rebuilds it from that snapshot with colliders scaled by the total displacement.
 */
using UnityEngine;
using System.Linq;
using System;
using App;

internal class BodySliderDeformation : MonoBehaviour
{
    public ClothingLOD LevelOfDetail;
    public SkinnedMeshRenderer Renderer;
    /// <summary>
    /// One lookup entry per clothing vertex; Apply indexes it by vertex, so it must be at least as
    /// long as OriginalVertices.
    /// </summary>
    MeshLookupResult[] MeshLookupData;
    /// <summary>
    /// Unmorphed positions; every Apply starts from these, so repeated calls do not accumulate.
    /// Null means initialisation never reached this point.
    /// </summary>
    Vector3[] OriginalVertices;

    // 'backup' of original caculations 
    Cloth OriginalCloth;
    /// <summary>
    /// Cloth settings captured by InitialiseCloth and copied onto the replacement Cloth that Apply
    /// creates.
    /// </summary>
    CapsuleCollider[] backupCC;
    ClothSphereColliderPair[] backupSC;
    ClothSkinningCoefficient[] backupCoefficients;
    float backupStretchStiff;
    float backupBendStiff;
    float backupDamping;
    Vector3 backupEA;
    Vector3 backupRA;
    float backupVelocity;
    float backupAccell;
    bool backupGravity;
    float backupFriction;

    /// <summary>
    /// Collider sizes at initialisation, index-aligned with backupCC and backupSC. Apply scales the
    /// collider objects in place, so it needs these base values to avoid compounding the scale on
    /// each call.
    /// </summary>
    float[] capsuleRadius;
    float[] capsuleHeight;

    float[] sphereRadius;

    /// <summary>
    /// A component that already exists is returned unchanged: its LevelOfDetail is not updated and
    /// it is not re-initialised. A null renderer yields null. LevelOfDetail is set before
    /// Initialise because Initialise uses it to find the vertex maps.
    /// </summary>
    public static BodySliderDeformation AddAndInitialise(SkinnedMeshRenderer rend, ClothingLOD lod)
    {
        if (rend != null)
        {
            var preexisting = rend.gameObject.GetComponent<BodySliderDeformation>();
            if (preexisting != null) { return preexisting; }
            else
            {
                var c = rend.gameObject.AddComponent<BodySliderDeformation>();
                c.LevelOfDetail = lod;
                c.Initialise();
                return c;
            }
        }
        return null;
    }

    /// <summary>
    /// Init the cloth system to record original values (gross)
    /// </summary>
    public void InitialiseCloth()
    {
        // OriginalCloth is stored even when null; Apply rebuilds cloth only if it is non-null.
        var cloth = OriginalCloth = this.GetComponent<Cloth>();
        if (cloth != null)
        {
            backupCC = cloth.capsuleColliders;
            backupSC = cloth.sphereColliders;
            backupCoefficients = cloth.coefficients;
            backupStretchStiff = cloth.stretchingStiffness;
            backupBendStiff = cloth.bendingStiffness;
            backupDamping = cloth.damping;
            backupEA = cloth.externalAcceleration;
            backupRA = cloth.randomAcceleration;
            backupVelocity = cloth.worldVelocityScale;
            backupAccell = cloth.worldAccelerationScale;
            backupGravity = cloth.useGravity;
            backupFriction = cloth.friction;

            capsuleRadius = cloth.capsuleColliders.Select(a => a.radius).ToArray();
            capsuleHeight = cloth.capsuleColliders.Select(a => a.height).ToArray();
            sphereRadius = cloth.sphereColliders.Select(a => a.first.radius).ToArray();
        }
        

    }

    public void Initialise()
    {
        var settingsInternal = this.GetComponent<ClothingItemSettingsBaseInternal>();
        if (settingsInternal == null)
        {
            settingsInternal = this.GetComponentInParent<ClothingItemSettingsBaseInternal>();
        }
        // Settings are searched on this object first, then on its parents.
        if (settingsInternal == null) throw new ArgumentException("Missing Clothing Item Settings");
        var data = settingsInternal.InternalSettings.FindOrCreate(LevelOfDetail, settingsInternal);
        var lookups = data.VertexMaps;
        // With no vertex maps, OriginalVertices stays null, so a later Apply only logs a warning.
        if (lookups == null || lookups.Length == 0) return;
    

        MeshLookupData = lookups;
        var rend = Renderer = this.GetComponent<SkinnedMeshRenderer>();
        // get original
        OriginalVertices = rend.sharedMesh.vertices;
            
        // When cloth morphing is skipped and a Cloth is present, the mesh swap and cloth snapshot
        // are skipped. Apply returns early under the same condition.
        if (AvatarFeatures.SkipClothMorphing())
        {
            if (this.GetComponent<Cloth>() != null) return;
        }

        // Apply writes morphed vertices into whatever mesh is assigned here.
        rend.sharedMesh = ObjectSpawner.InstantiateMesh(rend.sharedMesh, true);

        InitialiseCloth();
    }

    /// <summary>
    /// baseSkeletonDiffs holds one displacement per body vertex. baseSkeletonTriangles is a flat
    /// index list, and a lookup's Triangle is the offset of the first of its three entries.
    /// </summary>
    public void Apply(Vector3[] baseSkeletonDiffs, int[] baseSkeletonTriangles)
    {
        if (OriginalVertices == null) { Debug.LogWarning("WARNING: Trying to apply mesh modifications before Initialisation has been called?"); return; }
        if (AvatarFeatures.SkipClothMorphing())
        {
            if (this.GetComponent<Cloth>() != null) return;
        }   
        Vector3[] result = new Vector3[OriginalVertices.Length];
        float totalDisplacements = 0;
        int numberOfBadOnes = 0;
        for (int i = 0; i < result.Length; i++)
		{
        	var set = MeshLookupData[i];
            var triangleIdx = set.Triangle;
            var barycentric = set.Barycentric;

            // -1 marks an unmapped vertex. It keeps its original position and is counted in the
            // warning.
            if (triangleIdx == -1)
            {
                result[i] = OriginalVertices[i];
                numberOfBadOnes++;
            }
            else
            {
                // The offset must leave room for +1 and +2. For example, with 9 entries the
                // largest valid offset is 6.
                if (triangleIdx > baseSkeletonTriangles.Length - 3 || triangleIdx < 0)
                {
                    Debug.LogError("Base Skeleton has " + baseSkeletonTriangles.Length + " trisverts, but trying to access idx range " + triangleIdx + "-" + (triangleIdx + 3));
                    result[i] = OriginalVertices[i];
                    numberOfBadOnes++;
                    continue;
                }
                var a_ = baseSkeletonTriangles[triangleIdx];
                var b_ = baseSkeletonTriangles[triangleIdx + 1];
                var c_ = baseSkeletonTriangles[triangleIdx + 2];
                
                // Example: barycentric (0.5, 0.5, 0) with diffs a=(0,0,0.2) and b=(0,0,0) gives a
                // change of (0,0,0.1).
                var change = baseSkeletonDiffs[a_] * barycentric.x
                         + baseSkeletonDiffs[b_] * barycentric.y
                         + baseSkeletonDiffs[c_] * barycentric.z;
            
                // Sums the absolute x, y and z of every mapped vertex's change. The example change
                // above adds 0.1.
                totalDisplacements += Mathf.Abs(change.x) + Mathf.Abs(change.y) + Mathf.Abs(change.z);
                result[i] = OriginalVertices[i] + change;
                
            }

        }
        if (numberOfBadOnes > 0) Debug.LogWarning("Warning: a clothing item had invalid mesh morph target data inside. " + numberOfBadOnes + " vertices had bad data.");
        // Assigns the whole array back to the mesh in one step.
        Renderer.sharedMesh.vertices = result;


        // Result CLOTH FIXES
        if (OriginalCloth != null)
        {
            var gameObject = OriginalCloth.gameObject;
            // copy before destroy
            UnityEngine.Object.DestroyImmediate(OriginalCloth);

            // The scale factor is 1 + total/1500, or 1 + total/1000 when the collider's parent
            // name contains "Reference". For example, a total of 300 gives 1.2 or 1.3, applied to
            // the radius stored at initialisation.
            for (int i = 0; i < backupSC.Length; i++)
            {
                float lowerScaleAmount = 1500f;
                if (backupSC[i].first.transform.parent.name.Contains("Reference"))
                {
                    lowerScaleAmount = 1000f;
                }
                backupSC[i].first.radius = sphereRadius[i] * (1f + (totalDisplacements) / (lowerScaleAmount));
            }

            for (int i = 0; i < backupCC.Length; i++)
            {
                float lowerScaleAmount = 1500f;
                if (backupCC[i].transform.parent.name.Contains("Reference"))
                {
                    lowerScaleAmount = 1000f;
                }
                // Capsule height and radius both use the same factor.
                backupCC[i].height = capsuleHeight[i] * (1f + (totalDisplacements) / (lowerScaleAmount));
                backupCC[i].radius = capsuleRadius[i] * (1f + (totalDisplacements) / (lowerScaleAmount));
            }

                

            // The new Cloth receives every snapshot value, including the coefficients recorded at
            // initialisation.
            var cloth = gameObject.AddComponent<Cloth>();
            cloth.capsuleColliders = backupCC;
            cloth.sphereColliders = backupSC;
            cloth.coefficients = backupCoefficients;
            cloth.stretchingStiffness = backupStretchStiff;
            cloth.bendingStiffness = backupBendStiff;
            cloth.damping = backupDamping;
            cloth.externalAcceleration = backupEA;
            cloth.randomAcceleration = backupRA;
            cloth.worldVelocityScale = backupVelocity;
            cloth.worldAccelerationScale = backupAccell;
            cloth.useGravity = backupGravity;
            cloth.friction = backupFriction;

            // Points at the new Cloth so the next Apply replaces it in turn.
            OriginalCloth = cloth;
        }
    }
}
