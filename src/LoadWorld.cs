using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

/// <summary>
/// Loads, keeps and saves the chunks of one world, plus the player file (builder position, start
/// block, best time, double jump, toolbar). A world is a flat folder: one "x,y,z.chunk" file per
/// chunk, named by its chunk id, and one "player.dat". The Player root is found by name: child 0
/// is the builder, and the toolbar Slots sit under child 3 (the UI).
/// </summary>
public class LoadWorld : MonoBehaviour
{
    public BlockType[] blocktypes;
    // The block atlas, cut into the toolbar and inventory pictures.
    public Texture2D ToolTex;

    // 0 build mode, 1 testing a world from its start, 2 playing a level (read only).
    public int playmode;
    public string worldname;

    public List<Vector3> ChunksCoords = new List<Vector3>();
    Dictionary<string, Chunk> chunks = new Dictionary<string, Chunk>();

    public bool startblock;
    public Vector3 startblockpos = new Vector3(4f, 9.1f, 4f);
    // -1 means no best time yet.
    public float besttime = -1;
    public bool doublejumpON = true;
    public float timer;
    public bool targetmode;

    const string ChunkExtension = ".chunk";
    const string PlayerFile = "player.dat";

    /// <summary>
    /// Loads before any Start, so the blocks, the start position and the toolbar are there when
    /// MenuFunctions, Raycast and the Slots start.
    /// </summary>
    void Awake()
    {
        playmode = PlayerPrefs.GetInt("mode");
        worldname = PlayerPrefs.GetString("worldname");
        Load();
    }

    // Scaled time, so the timer stands still while the game is paused or a menu is open.
    void Update()
    {
        timer += Time.deltaTime;
    }

    string WorldPath()
    {
        if (playmode == 2)
        {
            return Application.streamingAssetsPath + "/Levels/" + worldname + "/";
        }
        return Application.persistentDataPath + "/Saves/" + worldname + "/";
    }

    // "0,-1,0" for the chunk id (0, -1, 0); also the name of its file.
    static string ChunkName(Vector3 id)
    {
        return Mathf.RoundToInt(id.x).ToString(CultureInfo.InvariantCulture) + ","
            + Mathf.RoundToInt(id.y).ToString(CultureInfo.InvariantCulture) + ","
            + Mathf.RoundToInt(id.z).ToString(CultureInfo.InvariantCulture);
    }

    static bool TryParseChunkName(string name, out Vector3 id)
    {
        id = Vector3.zero;
        string[] parts = name.Split(',');
        int x, y, z;
        if (parts.Length != 3
            || !int.TryParse(parts[0], NumberStyles.Integer, CultureInfo.InvariantCulture, out x)
            || !int.TryParse(parts[1], NumberStyles.Integer, CultureInfo.InvariantCulture, out y)
            || !int.TryParse(parts[2], NumberStyles.Integer, CultureInfo.InvariantCulture, out z))
        {
            return false;
        }
        id = new Vector3(x, y, z);
        return true;
    }

    Transform FindPlayer()
    {
        GameObject player = GameObject.Find("Player");
        if (player == null)
        {
            Debug.Log("LoadWorld: no Player found");
            return null;
        }
        return player.transform;
    }

    public Chunk getChunk(Vector3 id)
    {
        Chunk chunk;
        if (chunks.TryGetValue(ChunkName(id), out chunk))
        {
            return chunk;
        }
        return null;
    }

    /// <summary>
    /// Makes an empty chunk (every cell air) at id * ChunkSize on the blocks' layer 8. Its mesh is
    /// built by the caller.
    /// </summary>
    public Chunk AddChunk(Vector3 id)
    {
        GameObject chunkObject = new GameObject("Chunk " + ChunkName(id));
        chunkObject.layer = 8;
        chunkObject.transform.SetParent(transform);
        chunkObject.transform.position = id * VoxelData.ChunkSize;

        Chunk chunk = chunkObject.AddComponent<Chunk>();
        chunk.world = this;
        chunk.ChunkID = id;
        chunk.position = chunkObject.transform.position;
        chunk.meshFilter = chunkObject.AddComponent<MeshFilter>();
        chunk.meshRenderer = chunkObject.AddComponent<MeshRenderer>();
        chunk.meshCollider = chunkObject.AddComponent<MeshCollider>();
        for (int x = 0; x < VoxelData.ChunkSize; x++)
        {
            for (int y = 0; y < VoxelData.ChunkSize; y++)
            {
                for (int z = 0; z < VoxelData.ChunkSize; z++)
                {
                    chunk.voxelMap[x, y, z] = new VoxelState();
                }
            }
        }

        ChunksCoords.Add(id);
        chunks[ChunkName(id)] = chunk;
        return chunk;
    }

    /// <summary>
    /// Writes every chunk and the player file into the world's folder. A level (mode 2) is read
    /// only, so nothing is written then.
    /// </summary>
    public void Save()
    {
        if (playmode == 2)
        {
            return;
        }
        string path = WorldPath();
        Directory.CreateDirectory(path);
        BinaryFormatter formatter = new BinaryFormatter();

        for (int i = 0; i < ChunksCoords.Count; i++)
        {
            using (FileStream stream = new FileStream(path + ChunkName(ChunksCoords[i]) + ChunkExtension, FileMode.Create))
            {
                formatter.Serialize(stream, new ChunkData(getChunk(ChunksCoords[i])));
            }
        }

        Transform player = FindPlayer();
        if (player == null)
        {
            return;
        }
        MenuFunctions mf = player.GetComponent<MenuFunctions>();
        ChunkData playerData = new ChunkData(player.GetChild(0).position, startblockpos, besttime, doublejumpON, mf.slots);
        using (FileStream stream = new FileStream(path + PlayerFile, FileMode.Create))
        {
            formatter.Serialize(stream, playerData);
        }
        Debug.Log("Saved " + worldname + " to " + path);
    }

    /// <summary>
    /// Drops the chunks it has and reads the world's folder again. A folder without chunks (a new
    /// Standard world) gets one full chunk under the default start position.
    /// </summary>
    public void Load()
    {
        foreach (Chunk old in chunks.Values)
        {
            if (old != null)
            {
                Destroy(old.gameObject);
            }
        }
        chunks.Clear();
        ChunksCoords.Clear();
        startblock = false;

        string path = WorldPath();
        BinaryFormatter formatter = new BinaryFormatter();

        if (Directory.Exists(path))
        {
            string[] files = Directory.GetFiles(path, "*" + ChunkExtension);
            System.Array.Sort(files, System.StringComparer.Ordinal);
            foreach (string file in files)
            {
                Vector3 id;
                if (!TryParseChunkName(Path.GetFileNameWithoutExtension(file), out id) || getChunk(id) != null)
                {
                    continue;
                }
                ChunkData data;
                using (FileStream stream = File.OpenRead(file))
                {
                    data = (ChunkData)formatter.Deserialize(stream);
                }
                Chunk chunk = AddChunk(id);
                chunk.voxelMap = data.Blocks;
            }
        }

        if (ChunksCoords.Count == 0)
        {
            // Chunk (0, -1, 0) spans y = -16 to 0, so its top lies under (4, 9.1, 4).
            AddChunk(new Vector3(0, -1, 0)).PopulateVoxelMap();
        }

        // Faces at chunk borders depend on the neighbours, so the meshes wait for every chunk.
        for (int i = 0; i < ChunksCoords.Count; i++)
        {
            Chunk chunk = getChunk(ChunksCoords[i]);
            if (!startblock && HasStartBlock(chunk))
            {
                startblock = true;
            }
            chunk.CreateMeshData();
        }

        Vector3 builderpos = new Vector3(4f, 9.1f, 4f);
        int[] toolbar = new int[9];
        if (File.Exists(path + PlayerFile))
        {
            ChunkData data;
            using (FileStream stream = File.OpenRead(path + PlayerFile))
            {
                data = (ChunkData)formatter.Deserialize(stream);
            }
            builderpos = new Vector3(data.PlayerPosition[0], data.PlayerPosition[1], data.PlayerPosition[2]);
            startblockpos = new Vector3(data.StartBlock[0], data.StartBlock[1], data.StartBlock[2]);
            besttime = data.Highscore;
            doublejumpON = data.doubleJump;
            if (data.toolBar != null)
            {
                System.Array.Copy(data.toolBar, toolbar, System.Math.Min(data.toolBar.Length, toolbar.Length));
            }
        }
        else
        {
            startblockpos = new Vector3(4f, 9.1f, 4f);
            besttime = -1;
            doublejumpON = true;
        }
        // Testing and levels start at the start block (MenuFunctions then puts the player there).
        if (playmode != 0)
        {
            builderpos = startblockpos;
        }

        Transform player = FindPlayer();
        if (player == null)
        {
            return;
        }
        player.GetChild(0).position = builderpos;
        MenuFunctions mf = player.GetComponent<MenuFunctions>();
        Transform toolbarSlots = player.GetChild(3).GetChild(1).GetChild(3).GetChild(1).GetChild(0);
        for (int i = 0; i < toolbar.Length; i++)
        {
            mf.slots[i] = toolbar[i];
            toolbarSlots.GetChild(i).GetComponent<Slot>().ChangeItem(toolbar[i], true);
        }
    }

    bool HasStartBlock(Chunk chunk)
    {
        for (int x = 0; x < VoxelData.ChunkSize; x++)
        {
            for (int y = 0; y < VoxelData.ChunkSize; y++)
            {
                for (int z = 0; z < VoxelData.ChunkSize; z++)
                {
                    if (chunk.voxelMap[x, y, z].BlockID == 7)
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// A shot target: every chunk switches its on/off blocks by the current targetmode, which then
    /// flips, so the next shot switches them back.
    /// </summary>
    public void HitTarget()
    {
        for (int i = 0; i < ChunksCoords.Count; i++)
        {
            getChunk(ChunksCoords[i]).SwitchTargets(false);
        }
        targetmode = !targetmode;
    }

    /// <summary>
    /// Puts every on/off block back in its build state (14 and 15).
    /// </summary>
    public void Alltargets()
    {
        for (int i = 0; i < ChunksCoords.Count; i++)
        {
            getChunk(ChunksCoords[i]).SwitchTargets(true);
        }
    }
}
