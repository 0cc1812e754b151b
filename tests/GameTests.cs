/*
 * Plays the game from start to finish without a window. Each test opens a world, drives it with
 * scripted input steps, and then checks block ids, positions, velocities, active objects,
 * Time.timeScale, Physics.gravity and save files. Open takes a world name and, in some tests, a
 * number and a further name. Blocks are written by Put into a single chunk, and the player's
 * Rigidbody is read through Body. Each expected value is written as the product it comes from, so
 * the arithmetic behind every assertion stays visible.
 */
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>Building, testing and running a world.</summary>
public class GameTests : Play
{
    /// <summary>
    /// Writes the id into the chunk got for (0, -1, 0) at cell (x, y, z), with 0 as the last
    /// addblock argument. The save test later puts id 0 over a saved 9, so that only a load can
    /// bring the 9 back.
    /// </summary>
    static void Put(int x, int y, int z, byte id) =>
        Get<LoadWorld>().getChunk(new Vector3(0, -1, 0)).addblock(new Vector3(x, y, z), id, 0);
    /// <summary>
    /// Looks the Rigidbody up on every use rather than once, so it reads the Body object that is
    /// present at that moment.
    /// </summary>
    static Rigidbody Body => Obj("Body").GetComponent<Rigidbody>();

    [Fact]
    public void BuilderFliesSprintsAndLooksAndTheCameraFollows()
    {
        Open("w");
        Transform builder = Obj("Builder").transform;
        Do("axis Vertical 1", "wait 9");
        // 10 * 7 * 0.02 is 1.4 beyond the starting z of 4, so 5.4 in all.
        Assert.Equal(4f + 10 * 7 * 0.02f, builder.position.z, 3);
        Do("press LeftShift");
        // One more step with LeftShift held adds 15 * 0.02 = 0.3, so the expected z is 5.7; the
        // speed appears as 15 here in place of 7.
        Assert.Equal(4f + 1.4f + 15 * 0.02f, builder.position.z, 3);
        // Mouse X turns the view: 10 * sensitivity 150 * 0.016 = 24 degrees.
        Do("release LeftShift", "axis Vertical 0", "axis Mouse X 10");
        // sin 24° is about 0.407, the x of the forward of the builder's second child after the
        // turn. The camera holder must sit exactly at the first child's position.
        Assert.Equal(System.MathF.Sin(24 * Mathf.Deg2Rad), builder.GetChild(1).forward.x, 3);
        Assert.Equal(builder.GetChild(0).position, Obj("CameraHolder").transform.position);
    }

    [Fact]
    public void BlocksArePlacedRemovedPickedAndSelected()
    {
        Open("w");
        Fill(1, 1);
        Fill(2, 6);
        Aim(4.5f, 3f, 4.5f, 90);
        // The preview cube sits at the centre of cell (4, 4) in x and z, with y -0.5.
        Assert.Equal(new Vector3(4.5f, -0.5f, 4.5f), Obj("PreviewCube").transform.position);
        Assert.Equal("Block", Text("BlockText"));
        Press("Mouse1");
        Assert.Equal(1, Block(4, 0, 4));
        Press("Mouse0");
        Assert.Equal(0, Block(4, 0, 4));
        // Held, the button repeats after resettime (0.2 s).
        Do("press Mouse0", "wait 15", "release Mouse0");
        // The three cells straight below (4, 0, 4): the held button cleared two of them within 15
        // waits, and the third still reads 1.
        Assert.Equal((0, 0, 1), (Block(4, -1, 4), Block(4, -2, 4), Block(4, -3, 4)));
        Press("Alpha2");
        Assert.Equal("Slope", Text("BlockText"));
        Press("Mouse2");
        Assert.Equal("Block", Text("BlockText"));
        // A scroll of 1 steps the selection from Block to Slope.
        Do("axis Mouse ScrollWheel 1");
        Assert.Equal("Slope", Text("BlockText"));
        Press("Alpha0");
        Assert.Equal("Air", Text("BlockText"));
        // A slope placed from the -z side faces the builder: rotation 0.
        Press("Alpha2");
        Aim(4.5f, 2.5f, 0.5f, -45);
        Press("Mouse1");
        VoxelState placed = Get<LoadWorld>().getChunk(new Vector3(0, 0, 0)).voxelMap[4, 0, 3];
        // Aimed at -45 from z 0.5, the slope lands in chunk (0, 0, 0) at cell [4, 0, 3], with id 6
        // and rotation 0.
        Assert.Equal((6, 0), (placed.BlockID, placed.rot));
    }

    [Fact]
    public void InventoryStopsTimeAndADraggedBlockFillsASlot()
    {
        Open("w");
        Press("E");
        Assert.True(Active("InventoryPanel"));
        Assert.Equal(0f, Time.timeScale);
        Do("point Source5", "press Mouse0", "point Slot3", "release Mouse0");
        // Slot3 maps to index 2 of MenuFunctions.slots, and its Slot component holds the same id 5
        // dragged from Source5.
        Assert.Equal(5, Get<MenuFunctions>().slots[2]);
        Assert.Equal(5, Obj("Slot3").GetComponent<Slot>().item);
        Press("E");
        Assert.False(Active("InventoryPanel"));
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void SaveOnlyInBuildModeAndLoadBringsTheWorldBack()
    {
        Open("w");
        Put(3, 0, 3, 9);
        Press("Z");
        Assert.True(File.Exists(Saves + "w/player.dat"));
        Put(3, 0, 3, 0);
        Press("P");
        Press("Z");
        // After P switches to play mode, Z shows WarningText, which is gone again after 100 waits.
        Assert.True(Active("WarningText"));
        Do("wait 100");
        Assert.False(Active("WarningText"));
        Press("P");
        Press("Escape");
        Do("click Load", "wait 1");
        // Load brings back the 9 that was saved, even though Put had set the cell to 0 afterwards.
        Assert.Equal(9, Block(3, 0, 3));
    }

    [Fact]
    public void PSwitchesBuilderAndPlayerAndResetsTargets()
    {
        Open("w");
        Put(2, 0, 2, 14);
        Do("pos Builder 6 5 6");
        Press("P");
        Assert.True(Active("Body") && !Active("Builder"));
        // The body takes the builder's position (6, 5, 6) set just before P, and block 14 reads as
        // 16 in play mode.
        Assert.Equal(new Vector3(6, 5, 6), Obj("Body").transform.position);
        Assert.Equal(16, Block(2, 0, 2));
        Press("Escape");
        Press("P");
        // With the pause screen open, P leaves the body active. Only after the second Escape does
        // P switch back to the builder, and then the 14 returns.
        Assert.True(Active("Body"));
        Press("Escape");
        Press("P");
        Assert.True(Active("Builder") && !Active("Body"));
        Assert.Equal(14, Block(2, 0, 2));
        // When the world is opened with 2 and PlayALevel, P keeps the body active.
        Open("w", 2, "PlayALevel");
        Assert.True(Active("Body"));
        Press("P");
        Assert.True(Active("Body"));
    }

    [Fact]
    public void PlayFromTheWorldListStartsInTestMode()
    {
        Directory.CreateDirectory(Saves + "B");
        Host.Start();
        PastExpiry();
        Do("click Worlds", "click B", "click Play", "wait 2");
        Assert.Equal(1, Get<LoadWorld>().playmode);
        Assert.True(Active("Body") && !Active("Builder"));
    }

    [Fact]
    public void PlayerWalksSprintsSlidesAndJumpsTwiceWhenAllowed()
    {
        Open("w", 1);
        Do("touch 4 -1 4", "axis Vertical 1", "wait 1");
        // One step gives 6 * 0.02 = 0.12 forward, with drag 6 while the body touches the ground
        // cell.
        Assert.Equal(6f * 0.02f, Body.velocity.z, 3);
        Assert.Equal(6f, Body.drag);
        Do("press LeftShift", "wait 20");
        Assert.True(Get<PlayerMovement>().moveSpeed > 11);
        Do("release LeftShift", "press LeftControl");
        Assert.Equal((0.5f, 0.35f), (Body.drag, Obj("Body").transform.localScale.y));
        Do("release LeftControl", "axis Vertical 0");
        Press("Space");
        Assert.Equal(5f, Body.velocity.y);
        // Out of contact and placed at y 5, the drag drops to 2. The first Space in the air still
        // gives 5 upward and the second gives 0, so one extra jump is allowed.
        Do("untouch", "pos Body 4.5 5 4.5", "wait 6");
        Assert.Equal(2f, Body.drag);
        Body.velocity = Vector3.zero;
        Press("Space");
        Assert.Equal(5f, Body.velocity.y);
        Body.velocity = Vector3.zero;
        Press("Space");
        Assert.Equal(0f, Body.velocity.y);
        // Single jump, toggled in the pause screen: no jump in the air.
        Do("touch 4 -1 4", "wait 6");
        Press("Escape");
        Do("click Double jump");
        Assert.Equal("Single jump", Text("DoubleJump"));
        Press("Escape");
        Press("Space");
        Do("untouch", "pos Body 4.5 5 4.5", "wait 6");
        Body.velocity = Vector3.zero;
        Press("Space");
        Assert.Equal(0f, Body.velocity.y);
    }

    [Fact]
    public void BlocksUnderThePlayerChangeItsMovement()
    {
        Open("w", 1);
        // Ids placed along z 8: 18 at x 1, 12 at x 2, 9 at x 3, 10 at x 5 and 6 at x 6; each one
        // is checked by touching its cell.
        foreach (var (x, id) in new[] { (1, 18), (2, 12), (3, 9), (5, 10), (6, 6) }) Put(x, 0, 8, (byte)id);
        Do("touch 1 0 8", "wait 1");
        Assert.Equal(1f, Body.drag);
        Do("touch 2 0 8", "press Space", "wait 5");
        Assert.Equal(Vector3.zero, Physics.gravity);
        // On 12 the gravity is zero, and five steps of holding Space give 6 * 5 * 0.02 = 0.6
        // upward.
        Assert.Equal(6 * 5 * 0.02f, Body.velocity.y, 3);
        Do("release Space", "touch 3 0 8", "wait 60");
        // After sixty waits on 9, moveSpeed equals 9 when rounded to one decimal place.
        Assert.Equal(9f, Get<PlayerMovement>().moveSpeed, 1);
        Body.velocity = Vector3.zero;
        Do("touch 5 0 8");
        // From rest, touching 10 sets velocity.y to 20.
        Assert.Equal(20f, Body.velocity.y);
        // On a slope rising along +z, walking forward climbs.
        Do("untouch", "pos Body 6.5 1.4 8.5", "axis Vertical 1", "wait 2");
        Body.velocity = Vector3.zero;
        Do("wait 1");
        Assert.True(Body.velocity.y > 0 && Body.velocity.z > 0);
    }

    [Fact]
    public void KillsRespawnsCloudsAndFinish()
    {
        LoadWorld world = Open("w", 1);
        // Ids placed along z 2: 2 at x 2, 4 at x 4, 3 at x 6, 11 at x 8 and 5 at x 10.
        foreach (var (x, id) in new[] { (2, 2), (4, 4), (6, 3), (8, 11), (10, 5) }) Put(x, 0, 2, (byte)id);
        Do("touch 4 0 2", "untouch", "touch 2 0 2");
        Assert.True(Active("DeathMenu"));
        Assert.Equal(0f, Time.timeScale);
        Do("untouch", "click Respawn");
        // Touching 4 set the respawn point. The body comes back at (4.5, 2, 2.5), half a cell in
        // from (4, 0, 2) in x and z and 2 above it.
        Assert.Equal(new Vector3(4.5f, 2, 2.5f), Obj("Body").transform.position);
        // Falling to y -40 opens DeathMenu too, and so does touching 3 at x 6.
        Do("pos Body 4 -40 4");
        Assert.True(Active("DeathMenu"));
        Do("click Respawn", "touch 6 0 2");
        Assert.True(Active("DeathMenu"));
        Do("untouch", "click Respawn", "touch 8 0 2", "untouch", "wait 151");
        // 151 waits after 11 is touched the cell reads 0, and the next death brings the 11 back.
        Assert.Equal(0, Block(8, 0, 2));
        Do("pos Body 4 -40 4");
        Assert.Equal(11, Block(8, 0, 2));
        Do("click Restart");
        Assert.Equal(world.startblockpos, Obj("Body").transform.position);
        Do("wait 10", "touch 10 0 2");
        Assert.True(Active("FinishMenu"));
        Assert.Equal("0.2/0.2", Text("Time"));
        Do("untouch", "click Build");
        Assert.True(Active("Builder"));
        Press("Escape");
        Do("click Reset record");
        Assert.Equal(-1f, world.besttime);
    }

    [Fact]
    public void GrappleSwingsAndTargetsSwitchTheOnOffBlocks()
    {
        Open("w");
        // Block 8 at (4, 9, 10) and block 13 at (5, 9, 10) lie ahead of the body's two positions
        // at x 4.5 and x 5.5. The 14 at (2, 0, 2) reads as 16 in play mode.
        Put(4, 9, 10, 8);
        Put(5, 9, 10, 13);
        Put(2, 0, 2, 14);
        Press("P");
        Assert.Equal(16, Block(2, 0, 2));
        Do("pos Body 4.5 9.1 4.5", "press Mouse0");
        Assert.True(Get<Grapple>().IsGrappling());
        Do("release Mouse0");
        Assert.False(Get<Grapple>().IsGrappling());
        // Jumping while the button is still held ends the grapple.
        Do("press Mouse0", "press Space");
        Assert.False(Get<Grapple>().IsGrappling());
        Do("release Mouse0", "release Space");
        // A click within one frame skips its release, so the next click grapples again: one joint.
        for (int i = 0; i < 2; i++)
        {
            Input.SetKey(KeyCode.Mouse0, true);
            Input.SetKey(KeyCode.Mouse0, false);
            Engine.Frame();
        }
        Press("Space");
        Assert.Null(Obj("Body").GetComponent<SpringJoint>());
        Do("pos Body 5.5 9.1 4.5");
        Press("Mouse0");
        // Hitting 13 from x 5.5 switches the 16 back to 14, and a second hit switches it to 16
        // again.
        Assert.Equal(14, Block(2, 0, 2));
        Press("Mouse0");
        Assert.Equal(16, Block(2, 0, 2));
    }

    [Fact]
    public void WallRunLeansTheCameraAndJumpsOffTheWall()
    {
        Open("w", 1);
        // Builds a wall of block 1 at x 5 and height 9 from z 3 to 6, beside the body, which is
        // placed at x 4.5.
        for (int z = 3; z < 7; z++) Put(5, 9, z, 1);
        Do("pos Body 4.5 9.1 4.5", "axis Vertical 1", "wait 10");
        WallRun run = Get<WallRun>();
        Assert.True(run.isWallRunning && run.wallRight);
        Assert.True(run.tilt < -10 && Obj("Camera").GetComponent<Camera>().fieldOfView > 100);
        // While running along the wall, gravity is set to -3.
        Assert.Equal(-3f, Physics.gravity.y);
        Body.velocity = Vector3.zero;
        Press("Space");
        // The wall is on the +x side, so the jump off it pushes toward -x as well as up.
        Assert.True(Body.velocity.y > 0 && Body.velocity.x < 0);
    }

    [Fact]
    public void EscapePausesAndQuitSavesAndReturnsToTheMenu()
    {
        Open("w");
        Press("Escape");
        Assert.True(Active("PauseScreen"));
        Assert.Equal(0f, Time.timeScale);
        Press("Escape");
        Assert.False(Active("PauseScreen"));
        Assert.Equal(1f, Time.timeScale);
        Press("Escape");
        Do("click Quit to menu", "wait 1");
        Assert.True(File.Exists(Saves + "w/player.dat"));
        Assert.True(Active("MainMenuUI"));
    }
}
