/*
 * Checks the world rules directly on LoadWorld, its chunks and the player scripts, after opening a
 * world with Open. Rules gives every fixture the two chunk ids and helpers that read a chunk's
 * triangles and place blocks. Meshes are checked by counting triangle indices: each visible square
 * face adds 6. Later fixtures cover the single start block, target switching, the block wheel,
 * finishing runs, and saving and loading a world.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>The rules that building, testing and the menus rest on.</summary>
public abstract class Rules : Play
{
    /// <summary>
    /// Chunks are 16 blocks on a side. Ground's id (0,-1,0) covers y from -16 to -1, and Above's id
    /// (0,0,0) starts at y 0.
    /// </summary>
    protected static readonly Vector3 Ground = new Vector3(0, -1, 0), Above = Vector3.zero;
    protected static Chunk C(Vector3 id) => Get<LoadWorld>().getChunk(id);
    protected static int[] Tris(Vector3 id) => C(id).meshFilter.mesh.triangles;
    /// <summary>
    /// Put always goes through the Ground chunk but takes world coordinates. The tests show the
    /// block landing in whichever chunk holds it, which is created if needed.
    /// </summary>
    protected static void Put(int x, int y, int z, int id, int rot = 0) => C(Ground).addblock(new Vector3(x, y, z), (byte)id, (byte)rot);
}

public class MeshRules : Rules
{
    [Fact]
    public void BlocksAtAChunkBorderHideTheSharedFaceOnBothSidesAndMissingChunksAreMade()
    {
        LoadWorld w = Open("w");
        Assert.Equal(new[] { Ground }, w.ChunksCoords);
        // The fresh ground mesh has 6·256·2·3 = 9216 indices.
        Assert.Equal(6 * 256 * 2 * 3, Tris(Ground).Length);
        Put(16, -1, 0, 1);
        Vector3 east = new Vector3(1, -1, 0);
        Assert.Contains(east, w.ChunksCoords);
        // World x 16 is the first column of chunk (1,-1,0). So the block sits at local (0,15,0),
        // and the chunk's origin is (16,-16,0).
        Assert.Equal(new Vector3(16, -16, 0), C(east).transform.position);
        Assert.Equal(1, C(east).voxelMap[0, 15, 0].BlockID);
        // The shared face is hidden on both sides. Ground loses one face (6 indices), and the new
        // block shows 5 faces, or 30 indices.
        Assert.Equal(6 * 256 * 6 - 6, Tris(Ground).Length);
        Assert.Equal(5 * 6, Tris(east).Length);
        // World (-1,-16,15) falls in chunk (-1,-1,0) at local (15,0,15). That makes a third chunk
        // and hides one more ground face, 12 indices fewer in all.
        Put(-1, -16, 15, 1);
        Assert.Equal(1, C(new Vector3(-1, -1, 0)).voxelMap[15, 0, 15].BlockID);
        Assert.Equal(3, w.ChunksCoords.Count);
        Assert.Equal(6 * 256 * 6 - 12, Tris(Ground).Length);
        C(Ground).removeblock(new Vector3(15, -1, 0));
        // Removing the neighbour at x 15 exposes the east block's sixth face: 36 indices.
        Assert.Equal(6 * 6, Tris(east).Length);
    }

    [Fact]
    public void ASlopeInEachRotationFacesOutwardWithItsLowEdgeTowardThePlayer()
    {
        Open("w");
        Vector3 centre = new Vector3(4.5f, .5f, 4.5f);
        Vector3[] low = { Vector3.back, Vector3.forward, Vector3.left, Vector3.right };
        for (int rot = 0; rot < 4; rot++)
        {
            Put(4, 0, 4, 6, rot);
            Mesh m = C(Above).meshFilter.mesh;
            // This point is moved from the cell centre away from the low side and downward, so it
            // stays inside the slope's solid part. Every triangle's normal must point away from
            // it.
            Vector3 inside = centre - (low[rot] + Vector3.up) / 6;
            Assert.Equal(8 * 3, m.triangles.Length);
            int ramp = 0;
            for (int i = 0; i < m.triangles.Length; i += 3)
            {
                Vector3 a = m.vertices[m.triangles[i]], b = m.vertices[m.triangles[i + 1]], c = m.vertices[m.triangles[i + 2]];
                Vector3 n = Vector3.Cross(b - a, c - a);
                Assert.True(Vector3.Dot(n, (a + b + c) / 3 - inside) > 0, $"rotation {rot}, triangle {i / 3} faces inward");
                // Exactly 2 triangles, the ramp, face both up and toward the low side.
                if (n.y > 0 && Vector3.Dot(n, low[rot]) > 0) ramp++;
            }
            Assert.Equal(2, ramp);
            // A ray is fired from 5 units out on the low side, a quarter below centre height. It
            // must hit this chunk a quarter of a block in from the centre toward the low side.
            Vector3 from = centre + low[rot] * 5 + Vector3.down * .25f;
            Assert.True(Physics.Raycast(from, -low[rot], out RaycastHit hit, 10));
            Assert.Equal(C(Above).transform, hit.transform);
            Assert.True(Vector3.Distance(centre + low[rot] * .25f + Vector3.down * .25f, hit.point) < .01f, $"rotation {rot} hit at {hit.point}");
        }
    }
}

public class BlockRules : Rules
{
    [Fact]
    public void OnlyOneStartBlockAndRemovingItAllowsAnother()
    {
        LoadWorld w = Open("w");
        Put(2, -1, 3, 7);
        Put(5, 0, 5, 7);
        Put(6, -1, 6, 7);
        // Start blocks are id 7. Only the first one placed is kept: the second cell reads 0, and
        // the third reads 1.
        Assert.Equal((7, 0, 1), (Block(2, -1, 3), Block(5, 0, 5), Block(6, -1, 6)));
        // The start position is the block's x and z plus 0.5 and its y plus 2. So (2,-1,3) gives
        // (2.5,1,3.5), and (5,1,5) later gives (5.5,3,5.5).
        Assert.Equal((true, new Vector3(2.5f, 1, 3.5f)), (w.startblock, w.startblockpos));
        C(Ground).removeblock(new Vector3(2, -1, 3));
        Assert.Equal((false, new Vector3(4, 9.1f, 4)), (w.startblock, w.startblockpos));
        Put(5, 1, 5, 7);
        Put(6, -1, 6, 7);
        Assert.Equal((7, 1), (Block(5, 1, 5), Block(6, -1, 6)));
        Assert.Equal((true, new Vector3(5.5f, 3, 5.5f)), (w.startblock, w.startblockpos));
    }

    [Fact]
    public void TargetsSwitchInThreeWays()
    {
        LoadWorld w = Open("w");
        int[] Cells() => Enumerable.Range(0, 4).Select(i => Block(2 * i, 0, 1)).ToArray();
        // Ids 17, 16, 15 and 14 go in cells x 0, 2, 4 and 6 on y 0.
        for (int i = 0; i < 4; i++) Put(2 * i, 0, 1, 17 - i);
        void Check(params int[] ids)
        {
            Assert.Equal(ids, Cells());
            int solid = ids.Count(id => id < 16);
            // Only ids under 16 get a mesh. Each one shows 5 faces (30 indices) in Above and hides
            // one ground face (6 indices).
            Assert.Equal((30 * solid, 9216 - 6 * solid), (Tris(Above).Length, Tris(Ground).Length));
        }
        w.Alltargets();
        Check(15, 14, 15, 14);
        for (int i = 0; i < 4; i++) Put(2 * i, 0, 1, 17 - i);
        w.targetmode = true;
        // Each HitTarget flips targetmode and swaps which pairs of cells are solid.
        w.HitTarget();
        Check(15, 16, 15, 16);
        Assert.False(w.targetmode);
        w.HitTarget();
        Check(17, 14, 17, 14);
        Assert.True(w.targetmode);
    }

    [Fact]
    public void WheelSkipsTheStartBlockOnlyWhileOneIsPlacedAndWraps()
    {
        Open("w");
        int[] ids = { 1, 7, 2 };
        for (int i = 0; i < 3; i++) Obj("Slot" + (i + 1)).GetComponent<Slot>().ChangeItem(ids[i], false);
        // selectedblock is private, so it is read by reflection after each scroll.
        var field = typeof(Raycast).GetField("selectedblock", BindingFlags.NonPublic | BindingFlags.Instance);
        int Wheel(int d)
        {
            Do("axis Mouse ScrollWheel " + d);
            return (int)field.GetValue(Get<Raycast>());
        }
        Assert.Equal(2, Wheel(1));
        Assert.Equal("Start", Text("BlockText"));
        Assert.Equal(1, Wheel(-1));
        Put(3, -1, 3, 7);
        // Once a start block is placed, the wheel skips the Start slot, going from slot 1 to slot
        // 3.
        Assert.Equal(3, Wheel(1));
        Assert.Equal("Kill floor", Text("BlockText"));
        Assert.Equal(1, Wheel(-1));
        Assert.Equal("Block", Text("BlockText"));
        // The slots wrap around: down from slot 1 goes to 9, and up from 9 goes back to 1.
        Assert.Equal(9, Wheel(-1));
        Assert.Equal(1, Wheel(1));
    }
}

public class RunRules : Rules
{
    static void Finish(float time)
    {
        Get<LoadWorld>().timer = time;
        Get<PlayerMovement>().Finish();
    }

    [Fact]
    public void FinishReturnsATestRunToBuildMode()
    {
        LoadWorld w = Open("w");
        Press("P");
        Assert.True(Active("Body"));
        Finish(4);
        Assert.True(Active("Builder"));
        Assert.False(Active("Body"));
        Assert.False(Active("FinishMenu"));
        // A test run started with P leaves besttime at -1 and time running, and shows no finish
        // menu.
        Assert.Equal((0, -1f, 1f), (w.playmode, w.besttime, Time.timeScale));
    }

    [Fact]
    public void FinishFromStartShowsTheTimeAndKeepsTheLowerBest()
    {
        LoadWorld w = Open("w", 1);
        // Each run after the first restarts from the finish menu. The best is the lowest time so
        // far: 5, 5, then 3.
        foreach (var (time, best) in new[] { (5f, 5f), (7f, 5f), (3f, 3f) })
        {
            if (time != 5) Do("click FinishRestart");
            Assert.Equal(1, w.playmode);
            Finish(time);
            Assert.True(Active("FinishMenu"));
            Assert.Equal((0f, 0, best), (Time.timeScale, w.playmode, w.besttime));
            // Child 3 of the finish menu shows this run's time and the best, separated by a slash.
            Assert.Equal(time + "/" + best, Obj("FinishMenu").transform.GetChild(3).GetComponent<TMPro.TMP_Text>().text);
        }
    }

    [Fact]
    public void FinishInALevelKeepsTheLowerHighScore()
    {
        Directory.CreateDirectory(Application.streamingAssetsPath + "/Levels/Hill");
        LoadWorld w = Open("Hill", 2, "PlayALevel");
        foreach (var (time, best) in new[] { (5f, 5f), (7f, 5f), (3f, 3f) })
        {
            if (time != 5) Do("click FinishRestart");
            Finish(time);
            Assert.True(Active("FinishMenu"));
            // A level keeps its best in PlayerPrefs under the level name plus "HighScore", not in
            // besttime.
            Assert.Equal((0f, 2, best), (Time.timeScale, w.playmode, PlayerPrefs.GetFloat("HillHighScore")));
        }
        Do("click Quit to menu", "wait 1");
        Assert.NotNull(Get<MainMenu>());
        // Quitting a level restores normal time and does not copy the level into Saves.
        Assert.False(Directory.Exists(Saves + "Hill"));
        Assert.Equal((1f, 3f), (Time.timeScale, PlayerPrefs.GetFloat("HillHighScore")));
    }
}

public class SaveRules : Rules
{
    [Fact]
    public void SaveAndLoadBringBackEverySavedField()
    {
        LoadWorld w = Open("w");
        var mf = Get<MenuFunctions>();
        Slot[] slots = Enumerable.Range(1, 9).Select(i => Obj("Slot" + i).GetComponent<Slot>()).ToArray();
        Put(3, 0, 4, 6, 2);
        Put(5, -1, 5, 7, 3);
        // Id 0 clears the cell at 2 -1 2 before the save, so that cell must read 0 again after
        // loading.
        Put(2, -1, 2, 0);
        slots[0].ChangeItem(8, false);
        slots[8].ChangeItem(9, false);
        w.besttime = 12.5f;
        w.doublejumpON = false;
        Do("pos Builder 10 5 7");
        mf.Save();

        C(Above).removeblock(new Vector3(3, 0, 4));
        C(Ground).removeblock(new Vector3(5, -1, 5));
        Put(2, -1, 2, 1);
        // This block creates chunk (0,-1,-1) after the save. The load must drop it, leaving only
        // Ground and Above.
        Put(0, -1, -1, 1);
        slots[0].ChangeItem(0, false);
        slots[8].ChangeItem(0, false);
        w.besttime = -1;
        w.doublejumpON = true;
        Do("pos Builder 1 1 1");
        mf.Load();

        Assert.Equal(new[] { Ground, Above }, w.ChunksCoords.OrderBy(v => v.y));
        Assert.Equal((6, 2), (Block(3, 0, 4), (int)C(Above).voxelMap[3, 0, 4].rot));
        // World y -1 is local y 15 in the Ground chunk. The rotation is saved along with the id.
        Assert.Equal((7, 3), (Block(5, -1, 5), (int)C(Ground).voxelMap[5, 15, 5].rot));
        Assert.Equal((0, 0), (Block(2, -1, 2), Block(0, -1, -1)));
        // The start position is rebuilt from the loaded start block at (5,-1,5).
        Assert.Equal((true, new Vector3(5.5f, 1, 5.5f)), (w.startblock, w.startblockpos));
        Assert.Equal((12.5f, false), (w.besttime, w.doublejumpON));
        Assert.Equal(new[] { 8, 0, 0, 0, 0, 0, 0, 0, 9 }, mf.slots);
        Assert.Equal(mf.slots, slots.Select(s => s.item));
        Assert.Equal(new Vector3(10, 5, 7), Obj("Builder").transform.position);

        Open("w", 1);
        Assert.True(Active("Body"));
        // Mode 1 puts the Body on the loaded start position.
        Assert.Equal(new Vector3(5.5f, 1, 5.5f), Obj("Body").transform.position);

        string level = Application.streamingAssetsPath + "/Levels/Hill";
        Directory.CreateDirectory(level);
        Open("Hill", 2, "PlayALevel").Save();
        // Saving while playing a level writes nothing into its folder.
        Assert.Empty(Directory.GetFileSystemEntries(level));
    }
}
