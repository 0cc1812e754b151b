/*
 * Holds one cube of voxels, turns it into a rendered and collidable mesh, and edits blocks in
 * place. Edits arrive as world positions and are converted into this chunk's local grid. When a
 * position falls outside this chunk, the edit is forwarded to a neighbour chunk from LoadWorld,
 * which is created first if needed. After any voxel change, ChunksToUpdate names this chunk and
 * each loaded neighbour sharing the touched edge, and each of them runs CreateMeshData. That walks
 * the grid, fills the vertex, triangle and uv lists, and hands them to CreateMesh; face culling
 * reads neighbour voxels, so neighbours are rebuilt along with this chunk.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

[System.Serializable]
public class Chunk : MonoBehaviour
{
    /// <summary>
    /// Source of blocktypes, the chunk registry (ChunksCoords, getChunk, AddChunk) and the
    /// start-block state; it must be set before any method here runs.
    /// </summary>
    public LoadWorld world;
    /// <summary>
    /// Grid coordinate of this chunk; Inchunk results are compared with it, and a change of one on
    /// a single axis gives the neighbour keys looked up in world.ChunksCoords.
    /// </summary>
    public Vector3 ChunkID;
    public Vector3 position;
    /// <summary>
    /// Indexed [x, y, z] in local block units from 0 to ChunkSize-1. Allocating the array creates
    /// no VoxelState objects, so each entry is null until one is assigned.
    /// </summary>
    public VoxelState[,,] voxelMap = new VoxelState[VoxelData.ChunkSize, VoxelData.ChunkSize, VoxelData.ChunkSize];
    public MeshRenderer meshRenderer;
    public MeshFilter meshFilter;
    public MeshCollider meshCollider;
    /// <summary>
    /// Index the next added vertex will get; it stays equal to vertices.Count so that triangle
    /// indices point at the right vertices.
    /// </summary>
    int vertexIndex = 0;
    List<Vector3> vertices = new List<Vector3>();
    List<int> triangles = new List<int>();
    /// <summary>
    /// uvs must end with the same count as vertices: four per cube face and three per slope
    /// triangle.
    /// </summary>
    List<Vector2> uvs = new List<Vector2>();




    /// <summary>
    /// Swaps target block IDs across the whole chunk in one of three modes: alltargets turns 16
    /// into 14 and 17 into 15; world.targetmode turns 17 into 15 and 14 into 16; otherwise 16
    /// becomes 14 and 15 becomes 17. Within one voxel the second test never matches the ID the
    /// first one wrote, so each voxel changes at most once.
    /// </summary>
    public void SwitchTargets(bool alltargets)
    {
        if (alltargets)
        {
            for (int x = 0; x < VoxelData.ChunkSize; x++)
            {
                for (int y = 0; y < VoxelData.ChunkSize; y++)
                {
                    for (int z = 0; z < VoxelData.ChunkSize; z++)
                    {
                        // Indexes are written [y, x, z] with the loop names swapped; because all
                        // three dimensions equal ChunkSize, the loops still visit every voxel
                        // exactly once.
                        if (voxelMap[y, x, z].BlockID == 16)
                        {
                            voxelMap[y, x, z].BlockID = 14;
                            // ChunksToUpdate is called again for the count and for each element,
                            // and it returns the same chunks in the same order each time, so index
                            // h stays consistent. Every changed voxel triggers a full rebuild of
                            // this chunk plus any edge neighbours.
                            for (int h = 0; h != ChunksToUpdate(new Vector3(y, x, z)).Count; h++)
                            {
                                ChunksToUpdate( new Vector3(y, x, z))[h].CreateMeshData();
                            }
                        }
                        if(voxelMap[y, x, z].BlockID == 17)
                        {
                            voxelMap[y, x, z].BlockID = 15;
                            for (int h = 0; h != ChunksToUpdate(new Vector3(y, x, z)).Count; h++)
                            {
                                ChunksToUpdate(new Vector3(y, x, z))[h].CreateMeshData();
                            }
                        }
                    }
                }
            }
            
        }
        else if (world.targetmode)
        {
            for (int x = 0; x < VoxelData.ChunkSize; x++)
            {
                for (int y = 0; y < VoxelData.ChunkSize; y++)
                {
                    for (int z = 0; z < VoxelData.ChunkSize; z++)
                    {
                        if (voxelMap[y, x, z].BlockID == 17)
                        {
                            voxelMap[y, x, z].BlockID = 15;

                            for (int h = 0; h != ChunksToUpdate(new Vector3(y, x, z)).Count; h++)
                            {
                                ChunksToUpdate(new Vector3(y, x, z))[h].CreateMeshData();
                            }
                        }
                        if (voxelMap[y, x, z].BlockID == 14)
                        {
                            voxelMap[y, x, z].BlockID = 16;
                            for (int h = 0; h != ChunksToUpdate(new Vector3(y, x, z)).Count; h++)
                            {
                                ChunksToUpdate(new Vector3(y, x, z))[h].CreateMeshData();
                            }
                        }
                    }
                }
            }

        }
        else
        {
            for (int x = 0; x < VoxelData.ChunkSize; x++)
            {
                for (int y = 0; y < VoxelData.ChunkSize; y++)
                {
                    for (int z = 0; z < VoxelData.ChunkSize; z++)
                    {
                        if (voxelMap[y, x, z].BlockID == 16)
                        {
                            voxelMap[y, x, z].BlockID = 14;
                            for (int h = 0; h != ChunksToUpdate(new Vector3(y, x, z)).Count; h++)
                            {
                                ChunksToUpdate(new Vector3(y, x, z))[h].CreateMeshData();
                            }
                        }
                        if (voxelMap[y, x, z].BlockID == 15)
                        {
                            voxelMap[y, x, z].BlockID = 17;

                            for (int h = 0; h != ChunksToUpdate(new Vector3(y, x, z)).Count; h++)
                            {
                                ChunksToUpdate(new Vector3(y, x, z))[h].CreateMeshData();
                            }
                        }
                    }
                }
            }
        }
        // Rebuilds this chunk once more after the sweep, even when no voxel changed.
        CreateMeshData();
        
    }
    /// <summary>
    /// Sets the voxel at a world position to ID 0. The position must map inside this chunk, because
    /// nothing forwards it to a neighbour and an outside index throws. The float-to-int casts
    /// truncate, so a local 2.7 selects cell 2.
    /// </summary>
    public void removeblock(Vector3 WorldBlockpos)
    {
        Vector3 blockpos = transform.InverseTransformPoint(WorldBlockpos);
        // Removing the start block resets the world's start-block position to a fixed value and
        // clears the flag, so a new start block can be placed.
        if (voxelMap[(int)blockpos.x, (int)blockpos.y, (int)blockpos.z].BlockID == 7) //startblock
        {
            world.startblockpos = new Vector3(4f , 9.1f , 4f);
            world.startblock = false;
        }
        voxelMap[(int)blockpos.x, (int)blockpos.y, (int)blockpos.z].BlockID = 0;
        // Rebuilds the edge neighbours first and then this chunk, which ChunksToUpdate appends
        // last.
        for(int h = 0; h!= ChunksToUpdate(blockpos).Count; h++)
        {
            ChunksToUpdate(blockpos)[h].CreateMeshData();
        }
    }
    /// <summary>
    /// Places a block with a rotation at a world position. If the local position lies inside this
    /// chunk it is written here; otherwise the call goes to the neighbour chunk that Inchunk picks,
    /// which is created if absent. Only one start block (ID 7) may exist, so a second one is
    /// ignored.
    /// </summary>
    public void addblock(Vector3 WorldBlockpos, byte BlockID , byte rot)
    {
        Vector3 blockpos = transform.InverseTransformPoint(WorldBlockpos);
        Vector3 chunkpos = Inchunk(blockpos);

        if (chunkpos == ChunkID) //blockpos in chunk
        {
            if (BlockID == 7) // startblock
            {
                if (!world.startblock)
                {
                    // The stored start position is offset from the block's corner by half a block
                    // on x and z and by two blocks up; a block at (3, 5, 8) gives (3.5, 7, 8.5).
                    world.startblockpos = WorldBlockpos + new Vector3(0.5f , 2f , 0.5f);
                    world.startblock = true;
                    voxelMap[(int)blockpos.x, (int)blockpos.y, (int)blockpos.z].BlockID = BlockID;
                    voxelMap[(int)blockpos.x, (int)blockpos.y, (int)blockpos.z].rot = rot;
                    for (int h = 0; h != ChunksToUpdate(blockpos).Count; h++)
                    {
                        ChunksToUpdate(blockpos)[h].CreateMeshData();
                    }
                    return;
                } // else: startblock already exists, so do nothing
            }
            else
            {
                voxelMap[(int)blockpos.x, (int)blockpos.y, (int)blockpos.z].BlockID = BlockID;
                voxelMap[(int)blockpos.x, (int)blockpos.y, (int)blockpos.z].rot = rot;
                for (int h = 0; h != ChunksToUpdate(blockpos).Count; h++)
                {
                    ChunksToUpdate(blockpos)[h].CreateMeshData();
                }
                return;
            }
        }
        else
        {
            // Inchunk steps only one chunk on one axis, so the target must lie within that
            // adjacent chunk; CheckedAddBlock does not forward the call again.
            if (!world.ChunksCoords.Contains(chunkpos)) world.AddChunk(chunkpos);
            Chunk chunkScript = world.getChunk(chunkpos);
            // Converting back to world space gives the original position, which the neighbour then
            // maps into its own local grid.
            Vector3 worldpos = transform.TransformPoint(blockpos);
            chunkScript.CheckedAddBlock(worldpos, BlockID , rot);
        }

    }

    /// <summary>
    /// Makes the same writes as addblock but skips the Inchunk test, for callers that have already
    /// chosen this chunk as the owner of the position.
    /// </summary>
    public void CheckedAddBlock(Vector3 WorldBlockpos, byte BlockID , byte rot)
    {
        Vector3 blockpos = transform.InverseTransformPoint(WorldBlockpos);
        if (BlockID == 7) // startblock
        {
            if (!world.startblock)
            {
                world.startblock = true;
                world.startblockpos = WorldBlockpos + new Vector3(0.5f, 2f, 0.5f);
                voxelMap[(int)blockpos.x, (int)blockpos.y, (int)blockpos.z].BlockID = BlockID;
                voxelMap[(int)blockpos.x, (int)blockpos.y, (int)blockpos.z].rot = rot;
                for (int h = 0; h != ChunksToUpdate(blockpos).Count; h++)
                {
                    ChunksToUpdate(blockpos)[h].CreateMeshData();
                }
                return;
            } // else: startblock already exists, so do nothing
        }
        else
        {
            voxelMap[(int)blockpos.x, (int)blockpos.y, (int)blockpos.z].BlockID = BlockID;
            voxelMap[(int)blockpos.x, (int)blockpos.y, (int)blockpos.z].rot = rot;
            for (int h = 0; h != ChunksToUpdate(blockpos).Count; h++)
            {
                ChunksToUpdate(blockpos)[h].CreateMeshData();
            }
        }
        
    }

    /// <summary>
    /// Returns the grid coordinate of the chunk that owns a local position, stepping at most one
    /// chunk on one axis. Upper bounds are tested before lower ones, and x before y before z, so
    /// (-1, ChunkSize, 0) yields the chunk above rather than the one to the left. Positions inside
    /// the chunk return ChunkID.
    /// </summary>
    Vector3 Inchunk(Vector3 Blockpos)
    {
        if (Blockpos.x > VoxelData.ChunkSize - 1) return new Vector3(ChunkID.x + 1, ChunkID.y, ChunkID.z);
        if (Blockpos.y > VoxelData.ChunkSize - 1) return new Vector3(ChunkID.x, ChunkID.y + 1, ChunkID.z);
        if (Blockpos.z > VoxelData.ChunkSize - 1) return new Vector3(ChunkID.x, ChunkID.y, ChunkID.z + 1);
        if (Blockpos.x < 0) return new Vector3(ChunkID.x - 1, ChunkID.y, ChunkID.z);
        if (Blockpos.y < 0) return new Vector3(ChunkID.x, ChunkID.y - 1, ChunkID.z);
        if (Blockpos.z < 0) return new Vector3(ChunkID.x, ChunkID.y, ChunkID.z - 1);
        return ChunkID;
    }
    /// <summary>
    /// Lists the chunks whose meshes depend on a voxel at this local position: each loaded
    /// neighbour across a face the voxel touches, then this chunk. A corner voxel such as (0, 0, 0)
    /// can add up to three neighbours, and neighbours that are not loaded are skipped.
    /// </summary>
    List<Chunk> ChunksToUpdate(Vector3 Blockpos)
    {
        List<Chunk> chunklist = new List<Chunk>();
        //When the block is at the edge of the chunk and there is another chunk then it will put the chunk on the list
        //the list returns
        // Block on the right edge
        if (Blockpos.x == (VoxelData.ChunkSize - 1))
        {
            if (world.ChunksCoords.Contains(new Vector3(ChunkID.x + 1, ChunkID.y, ChunkID.z)))
            {
                chunklist.Add(world.getChunk(new Vector3(ChunkID.x + 1, ChunkID.y, ChunkID.z)));
            }
        }
        //block on the upper edge
        if (Blockpos.y == (VoxelData.ChunkSize - 1))
        {
            if (world.ChunksCoords.Contains(new Vector3(ChunkID.x, ChunkID.y + 1, ChunkID.z)))
            {
                chunklist.Add(world.getChunk(new Vector3(ChunkID.x, ChunkID.y + 1, ChunkID.z)));
            }
        }
        //block on the front edge
        if (Blockpos.z == (VoxelData.ChunkSize - 1))//front
        {
            if (world.ChunksCoords.Contains(new Vector3(ChunkID.x, ChunkID.y, ChunkID.z + 1)))
            {
                chunklist.Add(world.getChunk(new Vector3(ChunkID.x, ChunkID.y, ChunkID.z + 1)));
            }
        }
        //block on the left edge
        if (Blockpos.x == 0)// left
        {
            if (world.ChunksCoords.Contains(new Vector3(ChunkID.x - 1, ChunkID.y, ChunkID.z)))
            {
                chunklist.Add(world.getChunk(new Vector3(ChunkID.x - 1, ChunkID.y, ChunkID.z)));
            }
        }
        if (Blockpos.y == 0)// bottom
        {
            if (world.ChunksCoords.Contains(new Vector3(ChunkID.x, ChunkID.y - 1, ChunkID.z)))
            {
                chunklist.Add(world.getChunk(new Vector3(ChunkID.x, ChunkID.y - 1, ChunkID.z)));
            }
        }
        if (Blockpos.z == 0)// back
        {
            if (world.ChunksCoords.Contains(new Vector3(ChunkID.x, ChunkID.y, ChunkID.z - 1)))
            {
                chunklist.Add(world.getChunk(new Vector3(ChunkID.x, ChunkID.y, ChunkID.z - 1)));
            }
        }
        // Appended last so the caller rebuilds the neighbours before this chunk.
        chunklist.Add(this);
        return chunklist;
    }

    /// <summary>
    /// Returns the VoxelState at a world position, flooring the local coordinates first so that any
    /// point inside a block selects it. An outside position hops to the neighbour chunk, creating
    /// it if missing, and the lookup repeats there, so a distant position walks chunk by chunk.
    /// </summary>
    public VoxelState Checkvoxel(Vector3 pos)
    {
        pos = transform.InverseTransformPoint(pos);
        pos.x = Mathf.FloorToInt(pos.x);
        pos.y = Mathf.FloorToInt(pos.y);
        pos.z = Mathf.FloorToInt(pos.z);

        Vector3 chunkpos = Inchunk(pos);

        if (chunkpos == ChunkID)
        {
            return voxelMap[(int)pos.x, (int)pos.y, (int)pos.z];
        }
        else
        {
            if (!world.ChunksCoords.Contains(chunkpos))
                world.AddChunk(chunkpos);
            Chunk chunkScript = world.getChunk(chunkpos);
            // Transforms the floored local point back to world space for the neighbour's own
            // conversion.
            pos = transform.TransformPoint(pos);
            return chunkScript.Checkvoxel(pos);
        }
    }
    /// <summary>
    /// Writes BlockID 1 into every entry; each entry must already hold a VoxelState object.
    /// </summary>
    public void PopulateVoxelMap()
    {
        for (int y = 0; y < VoxelData.ChunkSize; y++)
        {
            for (int x = 0; x < VoxelData.ChunkSize; x++)
            {
                for (int z = 0; z < VoxelData.ChunkSize; z++)
                {
                    voxelMap[y, x, z].BlockID = 1;
                }
            }
        }

    }
    /// <summary>
    /// Rebuilds the mesh from scratch: it resets the vertex counter and the lists, adds geometry
    /// for every voxel whose block type has rendered set, then uploads the result through
    /// CreateMesh. An exception while handling one voxel is caught and that voxel is skipped, so
    /// the rest of the chunk still builds.
    /// </summary>
    public void CreateMeshData()
    {
        vertexIndex = 0;
        vertices = new List<Vector3>();
        triangles = new List<int>();
        uvs = new List<Vector2>();

        for (int x = 0; x < VoxelData.ChunkSize; x++)
        {
            for (int y = 0; y < VoxelData.ChunkSize; y++)
            {
                for (int z = 0; z < VoxelData.ChunkSize; z++)
                {
                    try
                    {
                        // An ID outside world.blocktypes throws here and is caught, which leaves
                        // that voxel out of the mesh.
                        if (world.blocktypes[voxelMap[y, x, z].BlockID].rendered)
                            AddVoxelDataToChunk(new Vector3(y, x, z));
                    }
                    catch { }
                }
            }
        }
        CreateMesh();

    }
    /// <summary>
    /// Tells whether the voxel at a local position is solid, for face culling. Inside positions
    /// read voxelMap, and positions in a loaded neighbour are converted through world space into
    /// that chunk's grid. Positions in a chunk that is not loaded count as not solid, so faces
    /// toward it are drawn, and unlike Checkvoxel this method never creates chunks.
    /// </summary>
    bool CheckVoxel(Vector3 pos)
    {

        int x = Mathf.FloorToInt(pos.x);
        int y = Mathf.FloorToInt(pos.y);
        int z = Mathf.FloorToInt(pos.z);
        if (Inchunk(pos) == ChunkID)
        {
            return world.blocktypes[voxelMap[x, y, z].BlockID].isSolid;
        }
        else if (world.ChunksCoords.Contains(Inchunk(pos)))
        {
            Chunk TestChunk = world.getChunk(Inchunk(pos));
            Vector3 translation = transform.TransformPoint(pos);
            Vector3 chunkpos = TestChunk.transform.InverseTransformPoint(translation);
            return world.blocktypes[TestChunk.voxelMap[(int)chunkpos.x, (int)chunkpos.y, (int)chunkpos.z].BlockID].isSolid;
        }
        return false;
    }

    // Nur wenn Voxel auf der seite freie fäche hat (air)
    void AddVoxelDataToChunk(Vector3 pos)
    {
        // ID 6 is built from a rotated triangle table instead of culled cube faces, so all its
        // triangles are emitted whatever its neighbours are.
        byte blockID = voxelMap[(int)pos.x, (int)pos.y, (int)pos.z].BlockID;
        if (blockID == 6)
        {
            //slope
            for (int i = 0; i < 8; i++)
            {
                for (int j = 0; j < 3; j++)
                {
                    // rot selects a row of VoxelData.voxelSlopeTris. Each of the 8 triangles gets
                    // three unshared vertices numbered in order, so vertexIndex grows by 24 per
                    // slope block.
                    int triangleIndex = VoxelData.voxelSlopeTris[voxelMap[(int)pos.x, (int)pos.y, (int)pos.z].rot, i, j];
                    vertices.Add(pos + VoxelData.voxelVerts[triangleIndex]);
                    triangles.Add(vertexIndex);
                    vertexIndex++;
                }
                // Adds three uvs per triangle, which keeps uvs aligned with vertices.
                AddSlopeTexture(i);
            }
        }
        else
        {
            //normal blocks
            for (int i = 0; i < 6; i++)
            {
                // A face is emitted only when the voxel across it is not solid; faceChecks[i] is
                // the offset to that neighbour.
                if (!CheckVoxel(pos + VoxelData.faceChecks[i]))
                {
                    vertices.Add(pos + VoxelData.voxelVerts[VoxelData.voxelTris[i, 0]]);
                    vertices.Add(pos + VoxelData.voxelVerts[VoxelData.voxelTris[i, 1]]);
                    vertices.Add(pos + VoxelData.voxelVerts[VoxelData.voxelTris[i, 2]]);
                    vertices.Add(pos + VoxelData.voxelVerts[VoxelData.voxelTris[i, 3]]);

                    AddTexture(world.blocktypes[blockID].GetTextureID(i));

                    // The quad's four vertices form two triangles, (0,1,2) and (2,1,3), counted
                    // from vertexIndex; with vertexIndex 8 the indices are 8,9,10,10,9,11 and the
                    // counter moves to 12.
                    triangles.Add(vertexIndex);
                    triangles.Add(vertexIndex + 1);
                    triangles.Add(vertexIndex + 2);
                    triangles.Add(vertexIndex + 2);
                    triangles.Add(vertexIndex + 1);
                    triangles.Add(vertexIndex + 3);
                    vertexIndex += 4;
                }
            }
        }

    }

    /// <summary>
    /// Builds a new Mesh from the lists and gives it to both the collider and the filter. Vertices
    /// are set before triangles because Unity rejects triangle indices beyond the current vertex
    /// count, and normals are computed because none are supplied.
    /// </summary>
    void CreateMesh()
    {
        // The previous build's mesh is freed; the collider and the filter both held it.
        Destroy(meshCollider.sharedMesh);
        Mesh mesh = new Mesh();
        mesh.vertices = vertices.ToArray();
        mesh.triangles = triangles.ToArray();
        meshCollider.sharedMesh = mesh;
        mesh.uv = uvs.ToArray();
        mesh.RecalculateNormals();
        meshFilter.mesh = mesh;
    }
    /// <summary>
    /// Adds the four uvs of one atlas tile, splitting the ID into a row and column of an atlas
    /// TextureAtlasSizeInBlocks tiles wide. If that size is an integer the division truncates, so
    /// width 4 and ID 6 give row 1, column 2. Both are scaled to uv units and the row is flipped so
    /// that row 0 sits at the top; with tile size 0.25 that gives x 0.5 and y 1 - 0.25 - 0.25 =
    /// 0.5.
    /// </summary>
    void AddTexture(int textureID)
    {
        float y = textureID / VoxelData.TextureAtlasSizeInBlocks;
        float x = textureID - (y * VoxelData.TextureAtlasSizeInBlocks);

        x *= VoxelData.NormalizedBlockTextureSize;
        y *= VoxelData.NormalizedBlockTextureSize;

        y = 1f - y - VoxelData.NormalizedBlockTextureSize;
        // Four uvs per face, matching the four vertices just added for it.
        uvs.Add(new Vector2(x, y));
        uvs.Add(new Vector2(x, y + VoxelData.NormalizedBlockTextureSize ));
        uvs.Add(new Vector2(x + VoxelData.NormalizedBlockTextureSize , y));
        uvs.Add(new Vector2(x + VoxelData.NormalizedBlockTextureSize , y + VoxelData.NormalizedBlockTextureSize ));
    }
    /// <summary>
    /// Adds three uvs for slope triangle number side, all within the top-left tile of the atlas (u
    /// 0 to NormalizedBlockTextureSize, v 1 - NormalizedBlockTextureSize to 1). A side outside 0 to
    /// 7 gets three zero uvs, so the counts still match.
    /// </summary>
    void AddSlopeTexture(int side)
    {                                                                            
        switch (side)
        {
            case 0:
                uvs.Add(new Vector2(VoxelData.NormalizedBlockTextureSize, 1 - VoxelData.NormalizedBlockTextureSize));
                uvs.Add(new Vector2(VoxelData.NormalizedBlockTextureSize, 1));
                uvs.Add(new Vector2(0, 1 - VoxelData.NormalizedBlockTextureSize));
                break;
            case 1:
                uvs.Add(new Vector2(0, 1 - VoxelData.NormalizedBlockTextureSize));
                uvs.Add(new Vector2(VoxelData.NormalizedBlockTextureSize, 1));
                uvs.Add(new Vector2(VoxelData.NormalizedBlockTextureSize, 1 - VoxelData.NormalizedBlockTextureSize));
                break;
            case 2:
                uvs.Add(new Vector2(VoxelData.NormalizedBlockTextureSize, 1 - VoxelData.NormalizedBlockTextureSize));
                uvs.Add(new Vector2(0, 1));
                uvs.Add(new Vector2(VoxelData.NormalizedBlockTextureSize, 1));
                break;
            case 3:
                uvs.Add(new Vector2(VoxelData.NormalizedBlockTextureSize, 1));
                uvs.Add(new Vector2(0, 1));
                uvs.Add(new Vector2(VoxelData.NormalizedBlockTextureSize, 1 - VoxelData.NormalizedBlockTextureSize));
                break;
            case 4:
                uvs.Add(new Vector2(VoxelData.NormalizedBlockTextureSize, 1 - VoxelData.NormalizedBlockTextureSize));
                uvs.Add(new Vector2(VoxelData.NormalizedBlockTextureSize, 1));
                uvs.Add(new Vector2(0, 1));
                break;
            case 5:
                uvs.Add(new Vector2(VoxelData.NormalizedBlockTextureSize, 1 - VoxelData.NormalizedBlockTextureSize));
                uvs.Add(new Vector2(0, 1));
                uvs.Add(new Vector2(0, 1 - VoxelData.NormalizedBlockTextureSize));
                break;
            case 6:
                uvs.Add(new Vector2(VoxelData.NormalizedBlockTextureSize, 1f));
                uvs.Add(new Vector2(0f, 1f));
                uvs.Add(new Vector2(0f, 1 - VoxelData.NormalizedBlockTextureSize));
                break;
            case 7:
                uvs.Add(new Vector2(VoxelData.NormalizedBlockTextureSize, 1f));
                uvs.Add(new Vector2(0f, 1 - VoxelData.NormalizedBlockTextureSize));
                uvs.Add(new Vector2(VoxelData.NormalizedBlockTextureSize, 1 - VoxelData.NormalizedBlockTextureSize));
                break;
            default:
                uvs.Add(new Vector2(0f, 0f));
                uvs.Add(new Vector2(0f, 0f));
                uvs.Add(new Vector2(0f, 0f));
                break;
        }
    }



    /// <summary>
    /// Coroutine that removes the block at world position pos after cloudRemoveTime seconds. It
    /// does nothing until it is started with StartCoroutine, and it stops if the object is
    /// deactivated or destroyed before the wait ends.
    /// </summary>
    public IEnumerator RemoveCloud(Vector3 pos, float cloudRemoveTime)
    {
        
        yield return new WaitForSeconds(cloudRemoveTime);
        removeblock(pos);
    }
}
