/*
 * Builds the ship's corridor layout at startup and then keeps respawning one chasing NPC.
 * GenerateMaze fills an int grid with 1s, and CreateMaze carves a depth-first backtracking maze
 * that sets visited cells to 0; a hallway piece is then placed on every cell still at 1. Later
 * passes over the same grid swap corners, T-splits, crosses and dead ends for dedicated prefabs,
 * writing each prefab's mapID back into the grid and clearing adjacent pieces. They also enlarge
 * some pieces, wire thrusters on the edges, add inner corners, computers and vendors, recenter the
 * layout and place the player. Maze, hallwayParts and hallwayScripts share indices and are kept in
 * step; a cleared cell is 0 or null in all three.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class mapgeneration : MonoBehaviour
{
    #region Properties

    public AStar.AStarGrid mapGrid;
    public int width = 15;
    public int height = 15;
    Transform parts;
    public GameObject deadalus;
    public GameObject hallwayPart, hallwayT, hallwayCross, hallwayCorner, hallwayEnd;
    public GameObject[] hallwayInnerCorners;
    public GameObject hallwayComputer, weaponVendor;
    public int maxPCsOnMap = 3;
    public int maxVendorsOnMap = 3;
    int amountPCs;
    int amountVendors;
    public GameObject npcPrefab;
    GameObject currentNPC;
    public bool spawnNPC = false;
    /// <summary>
    /// Seconds that pass with no NPC before the next one spawns; SpawnNPC rerolls it each time.
    /// </summary>
    float npcSpawnDelay = 3;
    float npcTick;
    public bool enableDoubleScale = true;
    public bool enableOffsets = true;
    public bool enableTrimPass = true;
    public GameObject player;
    Vector3 hallOffset;
    public bool generate = true;
    bool doneGenerating;

    int[,] Maze;
    GameObject[,] hallwayParts;
    hallway[,] hallwayScripts;
    /// <summary>
    /// Pieces whose light roll succeeded, in spawn order. TurnOnLights walks this list, so cleared
    /// and replaced pieces are taken out of it.
    /// </summary>
    List<hallway> litHallways = new List<hallway>();
    spaceship SpaceShip;
    [HideInInspector] public List<thruster> thrusters = new List<thruster>();

    /// <summary>
    /// The setter keeps carving on interior cells that have at least one odd coordinate. With width
    /// 15, x may be 1 to 13; (2,4) throws, but (2,3) is accepted.
    /// </summary>
    public Vector2 CurrentTile
    {
        private set
        {
            if (value.x < 1 || value.x >= width - 1 || value.y < 1 || value.y >= height - 1)
                throw new ArgumentException("CurrentTile must be within the one tile border all around the maze");

            if (value.x % 2 == 1 || value.y % 2 == 1)
                _currentTile = value;
            else
                throw new ArgumentException("The current square must not be both on an even X-axis and an even Y-axis, to ensure we can get walls around all tunnels");
        }
        get { return _currentTile; }
    }

    /// <summary>
    /// Backtracking stack for CreateMaze; GenerateMaze seeds it with the start tile.
    /// </summary>
    Stack<Vector2> _tiletoTry = new Stack<Vector2>();
    /// <summary>
    /// The four unit steps; both the neighbor search and the wall count move exactly one cell.
    /// </summary>
    List<Vector2> offsets = new List<Vector2>()
    {
        new Vector2(0, 1),
        new Vector2(0, -1),
        new Vector2(1, 0),
        new Vector2(-1, 0)
    };
    System.Random rnd = new System.Random();

    #endregion

    int _width;
    int _height;
    Vector2 _currentTile;

    /// <summary>
    /// Set in Awake; if there are several generators, the last one to wake wins.
    /// </summary>
    static mapgeneration instance;
    public static mapgeneration Instance { get { return instance; } }

    /// <summary>
    /// Vector3.zero marks both points as not chosen yet.
    /// </summary>
    Vector3 spawnPoint = Vector3.zero, NPCspawn = Vector3.zero;

    private void Awake()
    {
        instance = this;
        // Must be set before generation, because every thruster gets this ship and SpawnNPC reads
        // its player.
        SpaceShip = GetComponent<spaceship>();
    }

    // Start is called before the first frame update
    void Start()
    {
        if (generate)
            GenerateMaze();

        // Runs whether or not a maze was generated.
        mapGrid.GenNodes();
    }

    private void Update()
    {
        // The timer only runs while no NPC exists. A destroyed NPC compares equal to null in
        // Unity, which restarts the count.
        if (currentNPC == null && spawnNPC)
        {
            npcTick += Time.deltaTime;

            if (npcTick > npcSpawnDelay)
            {
                SpawnNPC();
            }
        }
    }

    #region AutoGen Helper Methods
    int GetMaze(int x, int y)
    {
        // These are upper bounds, not lengths, so the test is inclusive. Any cell outside the grid
        // returns 0, so the area past the edge counts as empty rather than as a piece.
        int width = Maze.GetUpperBound(0);
        int height = Maze.GetUpperBound(1);
        if (x < 0 || y < 0 || x > width || y > height)
            return 0;
        else
            return Maze[x, y];
    }

    #region Orientation Methods

    /// <summary>
    /// Chooses a yaw for end, corner and T pieces from the neighbor list, whose order GenerateMaze
    /// fixes as -x, +x, -y, +y. A corner therefore lists its x step first; for example,
    /// [(1,0),(0,-1)] gives 180. For a T, the missing side decides: no +x gives 0, no -y gives 90,
    /// no +y gives -90 and no -x gives 180. A cross keeps 0.
    /// </summary>
    float GetAngleByNeighbors(int i, int j)
    {
        List<Vector2Int> neighbors = hallwayScripts[i, j].neighbors;
        Vector2Int first = neighbors[0];
        float angle = 0;

        if (neighbors.Count == 1)
        {
            // End rotations
            if (first.x == 0 && first.y == -1)
                angle = -90;
            else if (first.x == 0 && first.y == 1)
                angle = 90;
            else if (first.x == 1 && first.y == 0)
                angle = 180;
            else if (first.x == -1 && first.y == 0)
                angle = 0;
        }
        else if (neighbors.Count == 2)
        {
            Vector2Int second = neighbors[1];

            // Corner rotations
            if (first.x == 1 && first.y == 0 && second.x == 0 && second.y == 1)
                angle = 90;
            else if (first.x == 1 && first.y == 0 && second.x == 0 && second.y == -1)
                angle = 180;
            else if (first.x == -1 && first.y == 0 && second.x == 0 && second.y == 1)
                angle = 0;
            else if (first.x == -1 && first.y == 0 && second.x == 0 && second.y == -1)
                angle = -90;
        }
        else if (neighbors.Count == 3)
        {
            Vector2Int second = neighbors[1];
            Vector2Int third = neighbors[2];

            // T rotations
            if (first.x == -1 && first.y == 0 && second.x == 0 && second.y == 1)
                angle = 0;
            else if (first.x == -1 && first.y == 0 && second.x == 0 && second.y == -1)
                angle = 0;
            else if (first.x == -1 && first.y == 0 && second.x == 1 && second.y == 0 && third.x == 0 && third.y == 1)
                angle = 90;
            else if (first.x == -1 && first.y == 0 && second.x == 1 && second.y == 0 && third.x == 0 && third.y == -1)
                angle = -90;

            else
                angle = 180;
            
        }
        return angle;
    }
    /// <summary>
    /// Shifts corner, T and cross pieces by 5 units along one axis, using the same neighbor-order
    /// cases as GetAngleByNeighbors. Straight and end pieces, or any piece when offsets are
    /// disabled, get zero.
    /// </summary>
    Vector3 GetOffsetByNeighbors(int i, int j)
    {
        Vector3 offset = Vector3.zero;
        if (!enableOffsets)
            return offset;
        List<Vector2Int> neighbors = hallwayScripts[i, j].neighbors;
        Vector2Int first = neighbors[0];

        if(neighbors.Count == 2)
        {
            Vector2Int second = neighbors[1];

            // Corner rotations
            if (first.x == 1 && first.y == 0 && second.x == 0 && second.y == 1)
                offset.z = 5;
            else if (first.x == 1 && first.y == 0 && second.x == 0 && second.y == -1)
                offset.x = 5;
            else if (first.x == -1 && first.y == 0 && second.x == 0 && second.y == 1)
                offset.x = -5;
            else if (first.x == -1 && first.y == 0 && second.x == 0 && second.y == -1)
                offset.z = -5;
        }
        else if(neighbors.Count == 3)
        {
            Vector2Int second = neighbors[1];
            Vector2Int third = neighbors[2];

            // T rotations
            if (first.x == -1 && first.y == 0 && second.x == 0 && second.y == 1)
                offset.x = -5;
            else if (first.x == -1 && first.y == 0 && second.x == 0 && second.y == -1)
                offset.x = -5;
            else if (first.x == -1 && first.y == 0 && second.x == 1 && second.y == 0 && third.x == 0 && third.y == 1)
                offset.z = 5;
            else if (first.x == -1 && first.y == 0 && second.x == 1 && second.y == 0 && third.x == 0 && third.y == -1)
                offset.z = -5;

            else
                offset.x = 5;
        }
        else if(neighbors.Count == 4)
        {
            offset.x = -5;
        }
        return offset;
    }
    #endregion

    #region Map Part Identification

    /// <summary>
    /// A corner has two neighbors that differ on both axes. Two opposite neighbors, such as (-1,0)
    /// and (1,0), make a straight piece instead.
    /// </summary>
    bool isCorner(int i, int j)
    {
        List<Vector2Int> neighbors = hallwayScripts[i, j].neighbors;
        if (neighbors.Count == 2)
            if (neighbors[0].x != neighbors[1].x)
                if (neighbors[0].y != neighbors[1].y)
                    return true;
        return false;
    }

    bool isTSplit(int i, int j)
    {
        if (hallwayScripts[i, j].neighbors.Count == 3)
            return true;
        return false;
    }

    bool isCross(int i, int j)
    {
        if (hallwayScripts[i, j].neighbors.Count == 4)
            return true;
        return false;
    }

    bool isDeadEnd(int i, int j)
    {
        if (hallwayScripts[i, j].neighbors.Count == 1)
            return true;
        return false;
    }
    /// <summary>
    /// Removes the piece from all three grids and from the light list, and a Maze value of 0 makes
    /// later passes skip the cell. With the trim pass off it does nothing, so neighboring pieces
    /// stay.
    /// </summary>
    public void ClearPart(int i, int j)
    {
        if (!enableTrimPass)
            return;
        litHallways.Remove(hallwayScripts[i, j]);
        DestroyImmediate(hallwayParts[i, j]);
        hallwayScripts[i, j] = null;
        hallwayParts[i, j] = null;
        Maze[i, j] = 0;
    }
    #endregion
    #endregion

    #region MapGen

    void GenerateMaze()
    {
        // Container for all pieces; the final step recenters it.
        parts = (new GameObject("Parts")).transform;
        parts.SetParent(transform);

        Maze = new int[width, height];
        hallwayParts = new GameObject[width, height];
        hallwayScripts = new hallway[width, height];

        // Every cell starts at 1. Carving turns visited cells to 0, so hallways are laid along the
        // cells that stay 1.
        for (int i = 0; i < width; i++)
        {
            for (int j = 0; j < height; j++)
            {
                Maze[i, j] = 1;
            }
        }

        // (1,1) passes the setter's border and odd-coordinate checks.
        CurrentTile = Vector2.one;
        _tiletoTry.Push(CurrentTile);
        Maze = CreateMaze();

        #region Spawning Hallways

        GameObject part = null;
        // Random.Range with ints excludes the max, so the index runs from 0 to upper bound minus
        // 1.
        int randomSpawnIndex = UnityEngine.Random.Range(0, Maze.GetUpperBound(0));
        
        for (int i = 0; i <= Maze.GetUpperBound(0); i++)
        {
            for (int j = 0; j <= Maze.GetUpperBound(1); j++)
            {
                if (Maze[i, j] == 1)
                {
                    part = Instantiate(hallwayPart);
                    hallway p = part.GetComponent<hallway>();
                    p.pos = new Vector2Int(i, j);

                    // The first piece's size becomes the cell footprint, which is used later to
                    // place deadalus.
                    if (hallOffset == Vector3.zero)
                    {
                        hallOffset = new Vector3(p.size.x, 0, p.size.y);
                    }

                    // Each true check overwrites the previous one. So any y neighbor gives
                    // (-90,90,0); otherwise a +x neighbor gives (-90,0,0), and a lone -x neighbor
                    // gives (-90,90,0).
                    if (GetMaze(i - 1, j) == 1)
                        part.transform.localRotation = Quaternion.Euler(-90, 90, 0);
                    if (GetMaze(i + 1, j) == 1)
                        part.transform.localRotation = Quaternion.Euler(-90, 0, 0);

                    if (GetMaze(i, j - 1) == 1)
                        part.transform.localRotation = Quaternion.Euler(-90, 90, 0);
                    if (GetMaze(i, j + 1) == 1)
                        part.transform.localRotation = Quaternion.Euler(-90, 90, 0);

                    // Cells sit one size apart, shifted back by 2 × (width, height). For example,
                    // with size 10, width and height 15 and cell (3,4): (30, 0, 40) − (30, 0, 30)
                    // = (0, 0, 10) from the generator.
                    part.transform.position = transform.position + (new Vector3(i * p.size.x, 0, j * p.size.y) - new Vector3(width, 0, height) * 2);
                    part.transform.SetParent(parts);

                    // The player spawn is the first piece in column randomSpawnIndex. The index is
                    // then rerolled, and the NPC point becomes the first piece from then on whose
                    // j equals it.
                    if (spawnPoint == Vector3.zero && randomSpawnIndex == i)
                    {
                        spawnPoint = part.transform.position;
                        randomSpawnIndex = UnityEngine.Random.Range(0, Maze.GetUpperBound(0));
                    }

                    if (NPCspawn == Vector3.zero && randomSpawnIndex == j)
                    {
                        NPCspawn = part.transform.position;
                    }

                    // Initializing the neighbors
                    if (GetMaze(i - 1, j) == 1)
                        p.neighbors.Add(new Vector2Int(-1, 0));
                    // Together with the -x check above, this builds the list in the fixed order
                    // -x, +x, -y, +y, which the orientation helpers rely on.
                    if (GetMaze(i + 1, j) == 1)
                        p.neighbors.Add(new Vector2Int(1, 0));

                    if (GetMaze(i, j - 1) == 1)
                        p.neighbors.Add(new Vector2Int(0, -1));
                    if (GetMaze(i, j + 1) == 1)
                        p.neighbors.Add(new Vector2Int(0, 1));

                    // Turn on and off light
                    if (p.InitLight())
                    {
                        // and set it so it can be turned on during the boot sequence
                        litHallways.Add(p);
                    }

                    // Pop into collection
                    hallwayParts[i, j] = part;
                    hallwayScripts[i, j] = p;

                }
            }
        }
        #endregion

        #region Cleanup

        GameObject newObj = null;
        for (int i = 0; i <= Maze.GetUpperBound(0); i++)
        {
            for (int j = 0; j <= Maze.GetUpperBound(1); j++)
            {
                float angle = 0;
                newObj = null;
                // Cells already cleared as the neighbor of an earlier junction are 0 and null
                // here, so they are skipped.
                if (Maze[i, j] == 1 && hallwayParts[i, j] != null)
                {
                    // Every replacement piece gets a random lift of up to 0.1 units.
                    Vector3 offset = new Vector3(0, UnityEngine.Random.Range(0, 0.1f), 0);
                    if (isCorner(i, j))
                    {
                        angle = GetAngleByNeighbors(i, j);
                        newObj = hallwayCorner;
                        offset += GetOffsetByNeighbors(i, j);
                        // Adjacent pieces are removed so the larger corner prefab stands alone;
                        // with the trim pass off, they remain.
                        foreach (Vector2Int neighbor in hallwayScripts[i, j].neighbors)
                        {
                            ClearPart(i + neighbor.x, j + neighbor.y);
                        }
                    }
                    else if (isTSplit(i, j))
                    {
                        newObj = hallwayT;
                        offset += GetOffsetByNeighbors(i, j);
                        angle = GetAngleByNeighbors(i, j);
                        foreach (Vector2Int neighbor in hallwayScripts[i, j].neighbors)
                        {
                            ClearPart(i + neighbor.x, j + neighbor.y);
                        }

                    }
                    else if (isCross(i, j))
                    {
                        newObj = hallwayCross;
                        offset += GetOffsetByNeighbors(i, j);
                        foreach (Vector2Int neighbor in hallwayScripts[i, j].neighbors)
                        {
                            // Only neighbors still at 1 are cleared here, so a neighbor that was
                            // already replaced keeps its prefab.
                            if (GetMaze(i + neighbor.x, j + neighbor.y) == 1)
                            {
                                ClearPart(i + neighbor.x, j + neighbor.y);
                            }
                        }
                    }
                    else if (isDeadEnd(i, j))
                    {
                        newObj = hallwayEnd;
                        angle = GetAngleByNeighbors(i, j);
                    }

                    if (newObj != null)
                    {
                        part = Instantiate(newObj);
                        hallway newPart = part.GetComponent<hallway>();
                        // The new part shares the old neighbor list object, which still lists any
                        // cleared cells.
                        newPart.neighbors = hallwayScripts[i, j].neighbors;
                        newPart.pos = new Vector2Int(i, j);
                        // The grid now holds the prefab's mapID, and later passes tell piece types
                        // apart by testing for 1, 2 and 3.
                        Maze[i, j] = newPart.mapID;
                        if (newPart.InitLight())
                        {
                            litHallways.Add(newPart);
                        }
                        part.transform.localRotation = Quaternion.Euler(-90, angle, 0);
                        part.transform.position = transform.position + ((new Vector3(i * newPart.size.x, 0, j * newPart.size.y)) - new Vector3(width, 0, height) * 2) + offset;
                        part.transform.SetParent(parts);
                        

                        // The placeholder leaves the light list before being destroyed
                        // immediately, so no stale entry gets lit later.
                        litHallways.Remove(hallwayScripts[i, j]);
                        DestroyImmediate(hallwayParts[i, j]);

                        hallwayParts[i, j] = part;
                        hallwayScripts[i, j] = newPart;
                    }
                }
            }
        }
        #endregion
        #region Spawn Big Doors

        // After having cleaned up extra hallways which are unnecessary..
        if (enableDoubleScale)
        {
            for (int i = 0; i <= Maze.GetUpperBound(0); i++)
            {
                for (int j = 0; j <= Maze.GetUpperBound(1); j++)
                {
                    if (Maze[i, j] == 1 && hallwayParts[i, j] != null)
                    {
                        // A plain piece with at most two neighbors, none of them still at 1 (all
                        // cleared or replaced), is stretched to 500 on local x.
                        if (hallwayScripts[i, j].neighbors.Count < 3)
                        {
                            bool isDeadEnd = true;
                            foreach (Vector2Int neighbor in hallwayScripts[i, j].neighbors)
                            {
                                if (GetMaze(i + neighbor.x, j + neighbor.y) == 1)
                                    isDeadEnd = false;
                            }
                            if (isDeadEnd)
                            {
                                hallwayParts[i, j].transform.localScale = new Vector3(500, hallwayParts[i, j].transform.localScale.y, hallwayParts[i, j].transform.localScale.z);
                            }
                            
                        }

                        // A 25% roll doubles a piece with at most two neighbors, unless any listed
                        // neighbor was doubled before it in the scan.
                        bool random = UnityEngine.Random.Range(0f, 1f) <= 0.25f;
                        bool neighborDoubled = false;
                        if (random && hallwayScripts[i, j].neighbors.Count <= 2)
                        {
                            foreach (Vector2Int neighbor in hallwayScripts[i, j].neighbors)
                            {
                                if (hallwayScripts[i + neighbor.x, j + neighbor.y] != null && hallwayScripts[i + neighbor.x, j + neighbor.y].doubleScale)
                                    neighborDoubled = true;
                            }
                            if (!neighborDoubled)
                                hallwayScripts[i, j].MakeBigger();
                        }
                    }
                }
            }
        }

        #endregion
        #region Replacing Corners with Big Doors

        for (int i = 0; i <= Maze.GetUpperBound(0); i++)
        {
            for (int j = 0; j <= Maze.GetUpperBound(1); j++)
            {
                if (Maze[i, j] != 0 && hallwayParts[i, j] != null)
                {
                    hallwayScripts[i, j].SetSpaceship(SpaceShip);
                    // Points toward the grid center. For example, with width and height 15, cell
                    // (0,0) gives (7.5, 7.5), which SetDirection rounds to (1, 0, 1).
                    hallwayScripts[i, j].SetDirection(new Vector2(width, height) / 2 - new Vector2(i, j));
                    if (Maze[i, j] == 1)
                    {
                        // Plain pieces on a low edge (i or j = 0) fire thruster 1, and on a high
                        // edge they fire thruster 0. A cell such as (0, upper bound) gets both.
                        if (i == 0 || j == 0)
                        {
                            // Back thrusters
                            hallwayScripts[i, j].EnableThruster(1, true);
                        }
                        if (i == Maze.GetUpperBound(0) || j == Maze.GetUpperBound(1))
                        {
                            // Front thrusters
                            hallwayScripts[i, j].EnableThruster(0, true);

                        }
                    }
                    else
                    {
                        // Any other piece type on any edge fires both thrusters.
                        if (i == 0 || j == 0 || i == Maze.GetUpperBound(0) || j == Maze.GetUpperBound(1))
                        {
                            // Phat thrusters
                            hallwayScripts[i, j].EnableThruster(0, true);
                            hallwayScripts[i, j].EnableThruster(1, true);
                        }
                    }

                    // Every piece's thrusters are collected, whether enabled or not.
                    foreach (thruster t in hallwayScripts[i, j].thrusters)
                    {
                        // Pop into collection
                        thrusters.Add(t);
                    }

                }
            }
        }

        List<GameObject> replaceCorners = new List<GameObject>();

        for (int i = 0; i <= Maze.GetUpperBound(0); i++)
        {
            for (int j = 0; j <= Maze.GetUpperBound(1); j++)
            {
                // mapID 3 cells look two cells away along each axis for a mapID 2 piece. The
                // checks run -x, +x, -y, +y, so the last match wins. GetMaze returns 0 off the
                // grid, so the index stays in range.
                if(GetMaze(i,j) == 3)
                {
                    int randomPrefab = UnityEngine.Random.Range(0, hallwayInnerCorners.Length);
                    hallway partToReplace = null;

                    if (GetMaze(i - 2, j) == 2)
                        partToReplace = hallwayScripts[i - 2, j];
                    if (GetMaze(i + 2, j) == 2)
                        partToReplace = hallwayScripts[i + 2, j];

                    if(GetMaze(i, j - 2) == 2)
                        partToReplace = hallwayScripts[i, j - 2];
                    if (GetMaze(i, j + 2) == 2)
                        partToReplace = hallwayScripts[i, j + 2];

                    
                    // hasCornerBeenReplaced, which SpawnInMap sets, stops a second 3-cell from
                    // placing another inner corner on the same piece.
                    if (partToReplace != null && !partToReplace.hasCornerBeenReplaced)
                    {
                        replaceCorners.Add(SpawnInMap(hallwayInnerCorners[randomPrefab], partToReplace, new Vector3(0, 0, -2)));
                    }
                }
            }
        }

        // Steps through the list by a random 1 to 3 entries and turns each picked inner corner
        // into a computer, up to maxPCsOnMap. For example, steps 2, 1, 3 pick entries 0, 2, 3 and
        // 6.
        for (int i = 0; i < replaceCorners.Count; i += UnityEngine.Random.Range(1, 4))
        {
            if (amountPCs >= maxPCsOnMap)
                break;

            ReplaceInMap(hallwayComputer, replaceCorners[i]);
            amountPCs++;
        }

        #endregion
        #region Spawn in walls
        // Makes one try per column i from 1 to upper bound minus 2, using a random row in the same
        // range; for example, upper bound 14 gives i and j from 1 to 12. Empty cells are skipped,
        // and every other try counts toward maxVendorsOnMap even if the piece has no walls.
        for(int i = 1; i < Maze.GetUpperBound(0) - 1; i++)
        {
            int randomJ = UnityEngine.Random.Range(1, Maze.GetUpperBound(1) - 1);
            
            if(amountVendors >= maxVendorsOnMap)
                break;
            
            if(hallwayScripts[i, randomJ] == null)
                continue;
            
            SpawnInWall(weaponVendor, hallwayScripts[i, randomJ], new Vector3(0, 0, -3));
            amountVendors++;
        }
        #endregion
        #region Final Cleanup
        // Set the child local transform to reverse center on parent position.. so that it is effectively at 0,0,0 relatively.
        parts.localPosition = -this.transform.localPosition;
        // hallOffset is one cell, such as (10,0,10), so deadalus moves to (-5, 0, -5).
        deadalus.transform.localPosition = -hallOffset/2;

        // Runs after all passes, when spawnPoint has been chosen. If no piece matched, it is still
        // Vector3.zero.
        SpawnPlayer();
        doneGenerating = true;
        #endregion
    }

    #endregion

    #region Map Gens Public Methods

    /// <summary>
    /// Coroutine that lights pieces in list order, 0.06 s apart; for example, 50 lit pieces take
    /// about 3 s. It only advances when started with StartCoroutine.
    /// </summary>
    public IEnumerator TurnOnLights()
    {
        foreach (hallway p in litHallways)
        {
            p.TurnOnLight();
            yield return new WaitForSeconds(0.06f);
        }
    }

    /// <summary>
    /// Places pref at the piece's bigCorner local position plus offs, under the same parent, and
    /// flags the piece so it is used only once. bigCorner itself stays.
    /// </summary>
    public GameObject SpawnInMap(GameObject pref, hallway part, Vector3 offs)
    {
        GameObject spawned = Instantiate(pref);

        part.hasCornerBeenReplaced = true;
        spawned.transform.SetParent(part.bigCorner.transform.parent);
        spawned.transform.localPosition = part.bigCorner.transform.localPosition + offs;
        return spawned;
    }

    /// <summary>
    /// Parents the new object to a random wall of the piece, turns it 180° about y and sets offs as
    /// its local position. A piece with no walls gets nothing.
    /// </summary>
    public void SpawnInWall(GameObject pref, hallway wallpart, Vector3 offs)
    {
        if (wallpart.walls.Length == 0)
        {
            return;
        }
        GameObject spawned = Instantiate(pref);

        GameObject parent = wallpart.walls[UnityEngine.Random.Range(0, wallpart.walls.Length)];
        spawned.transform.SetParent(parent.transform);
        spawned.transform.localRotation = Quaternion.Euler(0, 180, 0);

        spawned.transform.localPosition = offs;
    }

    /// <summary>
    /// Puts pref in place of replace, under the same parent and at the same local position. Destroy
    /// is deferred to the end of the frame.
    /// </summary>
    public GameObject ReplaceInMap(GameObject pref, GameObject replace)
    {
        GameObject spawned = Instantiate(pref);
        spawned.transform.SetParent(replace.transform.parent);
        spawned.transform.localPosition = replace.transform.localPosition;
        Destroy(replace);
        return spawned;
    }

    public void SpawnPlayer()
    {
        player.transform.position = spawnPoint;
        // worldPositionStays set to true keeps the spawn point in world space while the player is
        // reparented under the generator.
        player.transform.SetParent(transform, true);
    }

    protected void SpawnNPC()
    {
        // Resetting the tick and rerolling the delay sets the wait for the next NPC; the int Range
        // gives 3, 4 or 5 s.
        npcTick = 0;
        currentNPC = Instantiate(npcPrefab);
        currentNPC.transform.SetParent(transform, true);

        npc n = currentNPC.GetComponent<npc>();
        n.TargetPos = SpaceShip.player.transform;
        n.mapgen = this;
        n.GetComponent<AStar.AStarPath>().grid = mapGrid;

        Vector3 spawnPos = Vector3.zero;
        // The search starts from a random cell. Each row restarts at startJ, so cells with j below
        // it are never tried, and if no plain piece is found the NPC appears at (0,2,0).
        int startI = UnityEngine.Random.Range(0, Maze.GetUpperBound(0) - 4);
        int startJ = UnityEngine.Random.Range(0, Maze.GetUpperBound(1) - 4);
        // Vector3.zero doubles as the not-yet-found marker, so the first plain piece found is kept.
        for (int i = startI; i <= Maze.GetUpperBound(0) && spawnPos == Vector3.zero; i++)
        {
            for (int j = startJ; j <= Maze.GetUpperBound(1); j++)
            {
                if (Maze[i, j] == 1)
                {
                    spawnPos = hallwayParts[i, j].transform.position;
                    break;
                }
            }
        }
        currentNPC.transform.position = spawnPos + Vector3.up * 2;
        npcSpawnDelay = UnityEngine.Random.Range(3, 6);
    }

    #endregion

    /// <summary>
    /// Iterative depth-first carving. Each loop marks CurrentTile as 0, then either pushes it and
    /// steps to a random valid neighbor or pops back. It ends when the stack empties, and the last
    /// pop returns to the start tile that GenerateMaze pushed first.
    /// </summary>
    public int[,] CreateMaze()
    {
        while (_tiletoTry.Count > 0)
        {
            Maze[(int)CurrentTile.x, (int)CurrentTile.y] = 0;

            List<Vector2> validNeighbors = GetValidNeighbors(CurrentTile);
            if (validNeighbors.Count > 0)
            {
                _tiletoTry.Push(CurrentTile);
                CurrentTile = validNeighbors[rnd.Next(validNeighbors.Count)];
            }
            else
            {
                CurrentTile = _tiletoTry.Pop();
            }
        }
        return (Maze);
    }

    /// <summary>
    /// A candidate is one step away, has at least one odd coordinate, is still 1 and passes
    /// HasThreeWallsIntact. It stays in bounds because CurrentTile is never on the border.
    /// </summary>
    private List<Vector2> GetValidNeighbors(Vector2 centerTile)
    {
        List<Vector2> validNeighbors = new List<Vector2>();
        foreach (Vector2 offset in offsets)
        {
            Vector2 toCheck = new Vector2(centerTile.x + offset.x, centerTile.y + offset.y);
            if (toCheck.x % 2 == 1 || toCheck.y % 2 == 1)
            {
                if (Maze[(int)toCheck.x, (int)toCheck.y] == 1 && HasThreeWallsIntact(toCheck))
                    validNeighbors.Add(toCheck);
            }
        }
        return (validNeighbors);
    }

    /// <summary>
    /// Counts in-bounds neighbors that are still 1. The tile carved from is already 0, so exactly
    /// three means no other passage touches the candidate. A border cell has only three in-bounds
    /// neighbors, one of them that 0 tile, so it never qualifies and the CurrentTile setter never
    /// throws during carving.
    /// </summary>
    private bool HasThreeWallsIntact(Vector2 tileToCheck)
    {
        int intactWallCounter = 0;
        foreach (Vector2 offset in offsets)
        {
            Vector2 toCheck = new Vector2(tileToCheck.x + offset.x, tileToCheck.y + offset.y);
            if (IsInside(toCheck) && Maze[(int)toCheck.x, (int)toCheck.y] == 1)
                intactWallCounter++;
        }
        return intactWallCounter == 3;
    }
    private bool IsInside(Vector2 p)
    {
        return (p.x >= 0 && p.y >= 0 && p.x < width && p.y < height);
    }
}
