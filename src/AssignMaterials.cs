/*
 * Re-skins the road pieces in the open scene with one of four terrain material sets. Each pass
 * runs inside Update: it finds the roads RoadTar1, RoadBelowBridge1 and RoadDirtTrack1 by name and
 * marks their child hierarchies static through SetStatic. It then looks up the named children
 * under each road's "Side Objects" and chooses one material per role from the terrain flags. When
 * RandomizeMeshes is set, RandomiseMesh raises the dirt road's meshes. Finally the chosen
 * materials are written to every child renderer it found. The tar and bridge roads may be absent,
 * but the dirt road is used without a presence check.
 */
using UnityEngine;

/// <summary>
/// Runs in the editor too. Ticking ShouldAssign runs the work below once, then clears it.
/// </summary>
[ExecuteInEditMode]
public class AssignMaterials : MonoBehaviour {

/// <summary>
/// Read only during an assign pass; it raises the dirt road's two side strips and its track and
/// gives the track a collider.
/// </summary>
public bool RandomizeMeshes;
public bool ShouldAssign;

/// <summary>
/// Terrain flags; more than one may be ticked, and the last true one in the order Snow, Grass,
/// Dirt, Dessert decides the set.
/// </summary>
public bool Snow;
public bool Grass;
public bool Dirt;
public bool Dessert;

/// <summary>
/// Four materials per terrain. RoadSide goes to the side strips of all three roads, DirtRoad only
/// to the dirt track, Trees to every bush and tree group, and Rocks to the three rock objects.
/// </summary>
public Material RoadSideSnow;
public Material RoadSideGrass;
public Material RoadSideDirt;
public Material RoadSideDessert;
public Material DirtRoadSnow;
public Material DirtRoadGrass;
public Material DirtRoadDirt;
public Material DirtRoadDessert;
public Material TreesSnow;
public Material TreesGrass;
public Material TreesDirt;
public Material TreesDessert;
public Material RocksSnow;
public Material RocksGrass;
public Material RocksDirt;
public Material RocksDessert;

    void Update () {

        if (ShouldAssign)
        {
            // The flag is cleared before any work, so the next Update skips this block even if a
            // lookup below throws partway.
            ShouldAssign = false;
            //Get references to objects
            GameObject TarRoad = GameObject.Find("RoadTar1");
            // These start as null so the later blocks can read them; they are only filled and used
            // inside the if (TarRoad) guards.
            Transform RoadSideRigt_Tar = null;
            Transform RoadSideLeft_Tar = null;
            Transform SideObj_Left_1_Tar = null;
            Transform SideObj_Left_2_Tar = null;
            Transform SideObj_Left_3_Tar = null;
            Transform SideObj_Left_4_Tar = null;
            Transform SideObj_Left_5_Tar = null;
            Transform SideObj_Left_6_Tar = null;
            Transform SideObj_Right_1_Tar = null;
            Transform SideObj_Right_2_Tar = null;
            Transform SideObj_Right_3_Tar = null;
            Transform SideObj_Right_4_Tar = null;
            Transform SideObj_Right_5_Tar = null;
            Transform SideObj_Right_6_Tar = null;
            Transform SideObj_Rocks_Tar = null;
            Transform SideObj_RocksRigt_Tar = null;
            Transform SideObj_RocksRigt_Big_Tar = null;
            Transform SideObj_Left_1_Tree_Tar = null;
            Transform SideObj_Left_2_Tree_Tar = null;
            Transform SideObj_Left_3_Tree_Tar = null;
            Transform SideObj_Left_4_Tree_Tar = null;
            Transform SideObj_Left_5_Tree_Tar = null;

            // GameObject converts to false when Find returned null, so a scene without the tar
            // road skips both its lookups here and its material block later.
            if (TarRoad)
            {
                // SetStatic marks the descendants of the road but not the road object itself.
                SetStatic(TarRoad.transform);

                // A slash path makes Transform.Find descend into the "Side Objects" child and then
                // look for the named child. A name that does not match exactly, spelling included,
                // gives null.
                RoadSideRigt_Tar = TarRoad.transform.Find("Side Objects/RoadSideRigt1");
                RoadSideLeft_Tar= TarRoad.transform.Find("Side Objects/RoadSideLeft1");
                SideObj_Left_1_Tar = TarRoad.transform.Find("Side Objects/BushLeft1");
                SideObj_Left_2_Tar = TarRoad.transform.Find("Side Objects/BushLeft2");
                SideObj_Left_3_Tar = TarRoad.transform.Find("Side Objects/BushLeft3");
                SideObj_Left_4_Tar = TarRoad.transform.Find("Side Objects/BushLeft4");
                SideObj_Left_5_Tar = TarRoad.transform.Find("Side Objects/BushLeft5");
                SideObj_Left_6_Tar = TarRoad.transform.Find("Side Objects/BushLeft6");
                SideObj_Right_1_Tar = TarRoad.transform.Find("Side Objects/BushRight1");
                SideObj_Right_2_Tar = TarRoad.transform.Find("Side Objects/BushRight2");
                SideObj_Right_3_Tar = TarRoad.transform.Find("Side Objects/BushRight3");
                SideObj_Right_4_Tar = TarRoad.transform.Find("Side Objects/BushRight4");
                SideObj_Right_5_Tar = TarRoad.transform.Find("Side Objects/BushRight5");
                SideObj_Right_6_Tar = TarRoad.transform.Find("Side Objects/BushRight6");
                SideObj_Rocks_Tar= TarRoad.transform.Find("Side Objects/rocks");
                SideObj_RocksRigt_Tar= TarRoad.transform.Find("Side Objects/rocksRight");
                SideObj_RocksRigt_Big_Tar= TarRoad.transform.Find("Side Objects/rocksRightBig");
                SideObj_Left_1_Tree_Tar= TarRoad.transform.Find("Side Objects/TreesLeft1");
                SideObj_Left_2_Tree_Tar= TarRoad.transform.Find("Side Objects/TreesLeft2");
                SideObj_Left_3_Tree_Tar= TarRoad.transform.Find("Side Objects/TreesLeft3");
                SideObj_Left_4_Tree_Tar= TarRoad.transform.Find("Side Objects/TreesLeft4");
                SideObj_Left_5_Tree_Tar= TarRoad.transform.Find("Side Objects/TreesLeft5");
            }

            // The bridge road adds only its two side strips to the pass.
            GameObject BridgeRoad = GameObject.Find("RoadBelowBridge1");
            Transform RoadSideRigt_Brid = null;
            Transform RoadSideLeft_Brid = null;

            if (BridgeRoad)
            {
                SetStatic(BridgeRoad.transform);

                RoadSideRigt_Brid = BridgeRoad.transform.Find("Side Objects/RoadSideRigt1");
                RoadSideLeft_Brid = BridgeRoad.transform.Find("Side Objects/RoadSideLeft1");
            }

            // This road is read directly, so RoadDirtTrack1 has to exist in the scene for the pass
            // to get past this point.
            GameObject DirtRoad = GameObject.Find("RoadDirtTrack1");
            SetStatic(DirtRoad.transform);

            Transform RoadSideRigt_Dir = DirtRoad.transform.Find("Side Objects/RoadSideRigt1");
            Transform RoadSideLeft_Dir = DirtRoad.transform.Find("Side Objects/RoadSideLeft1");
            // RoadDirt is the only child that takes the DirtRoad material, and the only one that
            // is randomised with a collider.
            Transform RoadDirt = DirtRoad.transform.Find("Side Objects/RoadDirt1");
            Transform SideObj_Left_1 = DirtRoad.transform.Find("Side Objects/BushLeft1");
            Transform SideObj_Left_2 = DirtRoad.transform.Find("Side Objects/BushLeft2");
            Transform SideObj_Left_3 = DirtRoad.transform.Find("Side Objects/BushLeft3");
            Transform SideObj_Left_4 = DirtRoad.transform.Find("Side Objects/BushLeft4");
            Transform SideObj_Left_5 = DirtRoad.transform.Find("Side Objects/BushLeft5");
            Transform SideObj_Left_6 = DirtRoad.transform.Find("Side Objects/BushLeft6");
            Transform SideObj_Right_1 = DirtRoad.transform.Find("Side Objects/BushRight1");
            Transform SideObj_Right_2 = DirtRoad.transform.Find("Side Objects/BushRight2");
            Transform SideObj_Right_3 = DirtRoad.transform.Find("Side Objects/BushRight3");
            Transform SideObj_Right_4 = DirtRoad.transform.Find("Side Objects/BushRight4");
            Transform SideObj_Right_5 = DirtRoad.transform.Find("Side Objects/BushRight5");
            Transform SideObj_Right_6 = DirtRoad.transform.Find("Side Objects/BushRight6");
            Transform SideObj_Rocks = DirtRoad.transform.Find("Side Objects/rocks");
            Transform SideObj_RocksRigt = DirtRoad.transform.Find("Side Objects/rocksRight");
            Transform SideObj_RocksRigt_Big = DirtRoad.transform.Find("Side Objects/rocksRightBig");
            Transform SideObj_Left_1_Tree = DirtRoad.transform.Find("Side Objects/TreesLeft1");
            Transform SideObj_Left_2_Tree = DirtRoad.transform.Find("Side Objects/TreesLeft2");
            Transform SideObj_Left_3_Tree = DirtRoad.transform.Find("Side Objects/TreesLeft3");
            Transform SideObj_Left_4_Tree = DirtRoad.transform.Find("Side Objects/TreesLeft4");
            Transform SideObj_Left_5_Tree = DirtRoad.transform.Find("Side Objects/TreesLeft5");
                
            // If no terrain flag is ticked, all four stay null and null is assigned to every
            // renderer below.
            Material CurrentRdSide = null;
            Material CurrentDirtRoad = null;
            Material CurrentTrees = null;
            Material CurrentRocks = null;

            // The four ifs are not exclusive. With Grass and Dessert both ticked, the Grass set is
            // chosen first and then overwritten by the Dessert set.
            if (Snow)
            {
                CurrentRdSide = RoadSideSnow;
                CurrentDirtRoad = DirtRoadSnow;
                CurrentTrees = TreesSnow;
                CurrentRocks = RocksSnow;
            }

            if (Grass)
            {
                CurrentRdSide = RoadSideGrass;
                CurrentDirtRoad = DirtRoadGrass;
                CurrentTrees = TreesGrass;
                CurrentRocks = RocksGrass;
            }

            if (Dirt)
            {
                CurrentRdSide = RoadSideDirt;
                CurrentDirtRoad = DirtRoadDirt;
                CurrentTrees = TreesDirt;
                CurrentRocks = RocksDirt;
            }

            if (Dessert)
            {
                CurrentRdSide = RoadSideDessert;
                CurrentDirtRoad = DirtRoadDessert;
                CurrentTrees = TreesDessert;
                CurrentRocks = RocksDessert;
            }

            // Randomising edits the shared mesh in place and adds on top of the current heights.
            if (RandomizeMeshes)
            {
                // Multipliers scale the height ramp in RandomiseMesh: the right strip 0.5, the
                // left strip 1 and the track 0.2. Only the track receives a collider.
                RandomiseMesh(RoadSideRigt_Dir.gameObject, 0.5f, false);
                RandomiseMesh(RoadSideLeft_Dir.gameObject, 1, false);
                RandomiseMesh(RoadDirt.gameObject, 0.2f, true);
            }

            // Adds a new MeshCollider with no check for an existing one.
            if (TarRoad)
            {
                // RoadTarDual1 is looked up only here and gets no material; its only change is the
                // collider.
                Transform RoadTarDual_1 = TarRoad.transform.Find("Side Objects/RoadTarDual1");
                RoadTarDual_1.gameObject.AddComponent<MeshCollider>();
            }
           
            if (TarRoad)
            {
                // On the tar road, bushes and tree groups share the Trees material, and only the
                // side strips take RoadSide.
                RoadSideRigt_Tar.renderer.material = CurrentRdSide;
                RoadSideLeft_Tar.renderer.material = CurrentRdSide;
                SideObj_Left_1_Tar.renderer.material = CurrentTrees;
                SideObj_Left_2_Tar.renderer.material = CurrentTrees;
                SideObj_Left_3_Tar.renderer.material = CurrentTrees;
                SideObj_Left_4_Tar.renderer.material = CurrentTrees;
                SideObj_Left_5_Tar.renderer.material = CurrentTrees;
                SideObj_Left_6_Tar.renderer.material = CurrentTrees;
                SideObj_Right_1_Tar.renderer.material = CurrentTrees;
                SideObj_Right_2_Tar.renderer.material = CurrentTrees;
                SideObj_Right_3_Tar.renderer.material = CurrentTrees;
                SideObj_Right_4_Tar.renderer.material = CurrentTrees;
                SideObj_Right_5_Tar.renderer.material = CurrentTrees;
                SideObj_Right_6_Tar.renderer.material = CurrentTrees;
                SideObj_Rocks_Tar.renderer.material = CurrentRocks;
                SideObj_RocksRigt_Tar.renderer.material = CurrentRocks;
                SideObj_RocksRigt_Big_Tar.renderer.material = CurrentRocks; 
                SideObj_Left_1_Tree_Tar.renderer.material = CurrentTrees;
                SideObj_Left_2_Tree_Tar.renderer.material = CurrentTrees;
                SideObj_Left_3_Tree_Tar.renderer.material = CurrentTrees;
                SideObj_Left_4_Tree_Tar.renderer.material = CurrentTrees;
                SideObj_Left_5_Tree_Tar.renderer.material = CurrentTrees;
            }

            if (BridgeRoad)
            {
                // The bridge road's side strips match the other roads' strips.
                RoadSideRigt_Brid.renderer.material = CurrentRdSide;
                RoadSideLeft_Brid.renderer.material = CurrentRdSide;
            }

            // The dirt road repeats the tar road's set of children, plus the track itself with its
            // own DirtRoad material.
            RoadSideRigt_Dir.renderer.material = CurrentRdSide;
            RoadSideLeft_Dir.renderer.material = CurrentRdSide;
            RoadDirt.renderer.material = CurrentDirtRoad;

            SideObj_Left_1.renderer.material = CurrentTrees;
            SideObj_Left_2.renderer.material = CurrentTrees;
            SideObj_Left_3.renderer.material = CurrentTrees;
            SideObj_Left_4.renderer.material = CurrentTrees;
            SideObj_Left_5.renderer.material = CurrentTrees;
            SideObj_Left_6.renderer.material = CurrentTrees;
            SideObj_Right_1.renderer.material = CurrentTrees;
            SideObj_Right_2.renderer.material = CurrentTrees;
            SideObj_Right_3.renderer.material = CurrentTrees;
            SideObj_Right_4.renderer.material = CurrentTrees;
            SideObj_Right_5.renderer.material = CurrentTrees;
            SideObj_Right_6.renderer.material = CurrentTrees;
            SideObj_Rocks.renderer.material = CurrentRocks;
            SideObj_RocksRigt.renderer.material = CurrentRocks;
            SideObj_RocksRigt_Big.renderer.material = CurrentRocks;
            SideObj_Left_1_Tree.renderer.material = CurrentTrees;
            SideObj_Left_2_Tree.renderer.material = CurrentTrees;
            SideObj_Left_3_Tree.renderer.material = CurrentTrees;
            SideObj_Left_4_Tree.renderer.material = CurrentTrees;
            SideObj_Left_5_Tree.renderer.material = CurrentTrees;

        }
    }

    /// <summary>
    /// Recursive depth-first walk. Every descendant at any depth is marked static, but the
    /// Transform passed in is not.
    /// </summary>
    void SetStatic(Transform Parent)
    {
        foreach (Transform child in Parent)
        {
            child.gameObject.isStatic = true;
            SetStatic(child);
        }
    }

    /// <summary>
    /// Reads the vertex array, adds a random rise to each vertex's y based on its distance from the
    /// mesh's x axis, and writes the array back. Because it works on sharedMesh, every object using
    /// that mesh asset changes, and each run adds to the last one.
    /// </summary>
    void RandomiseMesh(GameObject SourceMesh, float Multiplier, bool AddCollider)
    {
        Mesh SharedMesh = SourceMesh.GetComponent<MeshFilter>().sharedMesh;
        // Mesh.vertices hands back a copy, so edits here stay local until the assignment after the
        // loop.
        Vector3[] vertices = SharedMesh.vertices;

        for (int i = 0; i < vertices.Length; i++)
        {
            // The rise ceiling grows with |x|. For example, x = 12 with Multiplier 0.5 gives (12 -
            // 4) / 4 * 0.5 = 1, so y rises by between 0 and 1. For |x| under 4 the ceiling is
            // negative; x = 0 with Multiplier 1 gives -1, so that vertex drops by between 0 and 1.
            float y = Mathf.Abs( vertices[i].x);
            y -= 4;
            y /= 4;

            y *= Multiplier;
            // The cap applies once |x| reaches 4 + 40 / Multiplier, which is 84 at Multiplier 0.5
            // and 204 at 0.2.
            if (y > 10)
            {
                y = 10;
            }

            vertices[i].y += Random.Range(0, y);
        }

        // Without this write-back the mesh keeps its old vertices.
        SharedMesh.vertices = vertices;

        if (AddCollider)
        {
            // A collider is added only if none is present yet. Adding it after the write-back
            // builds it from the raised vertices.
            if (!SourceMesh.GetComponent<MeshCollider>())
            {
                SourceMesh.AddComponent<MeshCollider>();
            }
        }
    }

}
