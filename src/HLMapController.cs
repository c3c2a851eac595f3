/*
 * Builds a grid of block objects from map generator data, parents them all under one "Map" object
 * and stores them in blockArray indexed by grid X and Y, so later calls can find a block by
 * coordinate. ShowMap must run before ShowBorder, Reveal or SwitchRevealAll, because they read
 * blockArray and MapWidth/MapHeight, and CleanMap sets blockArray to null. ShowBorder floods over
 * the grid and swaps blocks of one type that touch a different type for border blocks. SwitchView
 * toggles the main camera between a top-down view sized from the map and its saved pose, handing
 * camera following off and back.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HLMapController : HLSingleton<HLMapController>
{
    /// <summary>
    /// Parent of every spawned block; CleanMap destroys it and makes a new one, which removes the
    /// whole previous map in one call.
    /// </summary>
    private GameObject MapLayer;

    public GameObject GroundPrefab;
    public GameObject WallPrefab;
    public GameObject WaterPrefab;
    public GameObject StartPrefab;
    public GameObject FinishPrefab;
    public GameObject VillagePrefab;
    public GameObject CityPrefab;
    public GameObject FortressPrefab;
    public GameObject CavePrefab;
    public GameObject WonderPrefab;
    public GameObject BorderPrefab;

    /// <summary>
    /// World width of one ground tile; grid coordinates are multiplied by it, so with a tile 2
    /// units wide, X = 3 lands at x = 6.
    /// </summary>
    private float scaleRate;

    private int MapWidth;
    private int MapHeight;

    private bool IsWorldView = false;
    private Vector3 camInitialPos;
    private Vector3 camInitialEulerAngle;

    /// <summary>
    /// Indexed [X, Y] with the same coordinates stored on each HLBlock; ShowBorder replaces entries
    /// in place.
    /// </summary>
    private GameObject[,] blockArray;

    public GameObject StartBlock;
    public GameObject FinishBlock;


    private void Awake()
    {
        // Needs GroundPrefab to carry a Renderer, and runs in Awake so scaleRate is set before any
        // map is shown.
        scaleRate = GroundPrefab.GetComponent<Renderer>().bounds.size.x;
        camInitialPos = Camera.main.transform.position;
    }
    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    { }

    public void ShowMap(HLMapGenerator.HLMapElement[,] mapData, int mapWidth, int mapHeight)
    {
        // Runs first so the fresh MapLayer exists before any new block is parented to it.
        CleanMap();

        MapWidth = mapWidth;
        MapHeight = mapHeight;

        blockArray = new GameObject[mapWidth, mapHeight];

        // Instantiate new map
        for ( int i = 0; i < MapWidth; i++ )
        {
            for (int j = 0; j < MapHeight; j++)
            {
                // Placement and storage use the element's own X and Y, not the loop indices i and
                // j.
                HLMapGenerator.HLMapElement currentMapElement = mapData[i, j];
                GameObject currentBlock = null;

                if ( currentMapElement.Type == HLMapGenerator.HLMapElementType.Ground )
                {
                    currentBlock = Instantiate(GroundPrefab);
                }
                else if ( currentMapElement.Type == HLMapGenerator.HLMapElementType.Wall )
                {
                    currentBlock = Instantiate(WallPrefab);
                }
                else if (currentMapElement.Type == HLMapGenerator.HLMapElementType.Water)
                {
                    currentBlock = Instantiate(WaterPrefab);
                }
                else if (currentMapElement.Type == HLMapGenerator.HLMapElementType.StartPoint)
                {
                    currentBlock = Instantiate(StartPrefab);
                    // If the data holds several start points, the one visited last is kept here.
                    StartBlock = currentBlock;
                }
                else if (currentMapElement.Type == HLMapGenerator.HLMapElementType.FinishPoint)
                {
                    currentBlock = Instantiate(FinishPrefab);
                    FinishBlock = currentBlock;
                }
                else if (currentMapElement.Type == HLMapGenerator.HLMapElementType.Village)
                {
                    currentBlock = Instantiate(VillagePrefab);
                }
                else if (currentMapElement.Type == HLMapGenerator.HLMapElementType.City)
                {
                    currentBlock = Instantiate(CityPrefab);
                }
                else if (currentMapElement.Type == HLMapGenerator.HLMapElementType.Fortress)
                {
                    currentBlock = Instantiate(FortressPrefab);
                }
                else if (currentMapElement.Type == HLMapGenerator.HLMapElementType.Cave)
                {
                    currentBlock = Instantiate(CavePrefab);
                }
                else if (currentMapElement.Type == HLMapGenerator.HLMapElementType.Wonder)
                {
                    currentBlock = Instantiate(WonderPrefab);
                }

                // Y stays 0, so every block sits on one horizontal plane.
                Vector3 spawnPosition = Vector3.zero;
                spawnPosition.x = currentMapElement.X * scaleRate;
                spawnPosition.z = currentMapElement.Y * scaleRate;

                // Parenting here is what lets CleanMap remove the block later.
                currentBlock.transform.parent = MapLayer.transform;
                currentBlock.transform.position = spawnPosition;
                currentBlock.GetComponent<HLBlock>().X = currentMapElement.X;
                currentBlock.GetComponent<HLBlock>().Y = currentMapElement.Y;
                currentBlock.GetComponent<HLBlock>().Type = currentMapElement.Type;

                blockArray[currentMapElement.X, currentMapElement.Y] = currentBlock;
            }
        }
    }

    /// <summary>
    /// Runs the border pass for Wall and then for Water; the second pass sees the border blocks
    /// placed by the first.
    /// </summary>
    public void DebugShowBorder()
    {
        ShowBorder(HLMapGenerator.HLMapElementType.Wall);
        ShowBorder(HLMapGenerator.HLMapElementType.Water);
    }

    public void ShowBorder( HLMapGenerator.HLMapElementType targetType)
    {
        List<GameObject> borders = new List<GameObject>();
        // Marks cells already classified so each is handled once even when queued several times.
        bool[,] isChkArray = new bool[MapWidth, MapHeight];
        Queue<GameObject> chkQueue = new Queue<GameObject>();

        for (int i = 0; i < MapWidth; i++)
        {
            for (int j = 0; j < MapHeight; j++)
            {
                if (isChkArray[i, j])
                    continue;

                // enqueue first value
                chkQueue.Enqueue(blockArray[i, j]);

                // Breadth-first flood: border cells stop the spread, while every other cell, of
                // any type, queues its unchecked neighbours. A cell may be queued twice before it
                // is reached, so the check below skips repeats.
                while (chkQueue.Count > 0)
                {
                    GameObject chkGameObject = chkQueue.Dequeue();
                    int X = chkGameObject.GetComponent<HLBlock>().X;
                    int Y = chkGameObject.GetComponent<HLBlock>().Y;

                    if (isChkArray[X, Y])
                        continue;

                    bool isBorder = IsBorder(X, Y, blockArray, targetType);
                    isChkArray[X, Y] = true;

                    if (isBorder)
                    {
                        borders.Add(chkGameObject);
                    }
                    else
                    {
                        EnqueueSurroundBlock(X, Y, blockArray, isChkArray, ref chkQueue);
                    }
                }
            }
        }


        // Swapping happens only after the whole scan, so IsBorder keeps reading the blocks ShowMap
        // made rather than new border blocks.
        foreach (GameObject tmpGameObject in borders)
        {
            int tmpX = tmpGameObject.GetComponent<HLBlock>().X;
            int tmpY = tmpGameObject.GetComponent<HLBlock>().Y;

            GameObject borderGameObject = Instantiate(BorderPrefab);
            borderGameObject.GetComponent<HLBlock>().X = tmpX;
            borderGameObject.GetComponent<HLBlock>().Y = tmpY;
            borderGameObject.transform.parent = MapLayer.transform;
            // Copying position, rotation and scale puts the border block exactly where the old
            // block stood.
            borderGameObject.transform.position = tmpGameObject.transform.position;
            borderGameObject.transform.rotation = tmpGameObject.transform.rotation;
            borderGameObject.transform.localScale = tmpGameObject.transform.localScale;

            // Updating the grid lets Reveal and SwitchRevealAll reach the new border block instead
            // of the destroyed one.
            blockArray[tmpX, tmpY] = borderGameObject;

            Destroy(tmpGameObject);
        }
    }

    /// <summary>
    /// True only when the cell is of targetType and at least one of its four in-bounds neighbours
    /// has another type; the map edge does not count. A wall at (0,0) with ground at (0,1) is a
    /// border, while a wall ringed by walls and the edge is not.
    /// </summary>
    private bool IsBorder( int X, int Y, GameObject[,] blockArray, HLMapGenerator.HLMapElementType targetType)
    {
        bool isBorder = false;
        HLMapGenerator.HLMapElementType Type = blockArray[X, Y].GetComponent<HLBlock>().Type;

        if (Type != targetType)
            return false;

        if (X - 1 >= 0 && blockArray[X - 1, Y].GetComponent<HLBlock>().Type != targetType)
            return true;
        if (X + 1 < MapWidth && blockArray[X + 1, Y].GetComponent<HLBlock>().Type != targetType)
            return true;
        if (Y - 1 >= 0 && blockArray[X, Y - 1].GetComponent<HLBlock>().Type != targetType)
            return true;
        if (Y + 1 < MapHeight && blockArray[X, Y + 1].GetComponent<HLBlock>().Type != targetType)
            return true;

        return isBorder;
    }

    /// <summary>
    /// Queues each in-bounds neighbour above, below, left and right that is not yet marked checked.
    /// </summary>
    private void EnqueueSurroundBlock( int X, int Y, GameObject[,] blockArray, bool[,] isCheckedArray, ref Queue<GameObject> chkQueue)
    {
        if (X - 1 >= 0 && isCheckedArray[X - 1, Y] == false)
            chkQueue.Enqueue(blockArray[X - 1, Y]);
        if (X + 1 < MapWidth && isCheckedArray[X + 1, Y] == false)
            chkQueue.Enqueue(blockArray[X + 1, Y]);
        if (Y - 1 >= 0 && isCheckedArray[X, Y - 1] == false)
            chkQueue.Enqueue(blockArray[X, Y - 1]);
        if (Y + 1 < MapHeight && isCheckedArray[X, Y + 1] == false)
            chkQueue.Enqueue(blockArray[X, Y + 1]);
    }

    public void CleanMap()
    {
        Destroy(MapLayer);

        MapLayer = new GameObject();
        MapLayer.name = "Map";

        // Left null until the next ShowMap, so grid-based calls need a map shown first.
        blockArray = null;
    }

    public void SwitchView()
    {
        if (!IsWorldView)
        {
            // Following stops before the move so the controller does not pull the camera back, and
            // the current pose is saved for restoring.
            HLSingleton<HLCameraController>.Instance.Follow(null);
            camInitialPos = Camera.main.transform.position;
            camInitialEulerAngle = Camera.main.transform.eulerAngles;
            IsWorldView = true;

            Vector3 temp = Vector3.zero;

            // camera view
            if (MapWidth >= MapHeight)
                temp.y = MapWidth;
            else
                temp.y = MapHeight;
            // Height is the larger map side times 4 times scaleRate; a 20 by 10 map with scaleRate
            // 1 puts the camera at y = 80.
            temp.y *= Mathf.Pow(2, 2) * scaleRate;
            // Integer division happens before scaling, so a width of 21 gives 10 * scaleRate, not
            // 10.5.
            temp.x = MapWidth / 2 * scaleRate;
            temp.z = MapHeight / 2 * scaleRate;

            Camera.main.transform.position = temp;

            temp = Vector3.zero;
            // A pitch of 90 degrees points the camera straight down at the map centre.
            temp.x = 90;
            Camera.main.transform.eulerAngles = temp;
        }
        else
        {
            Camera.main.transform.position = camInitialPos;
            Camera.main.transform.eulerAngles = camInitialEulerAngle;
            IsWorldView = false;
            // Restores the saved pose and then resumes following the party.
            HLSingleton<HLCameraController>.Instance.Follow(HLSingleton<HLGameController>.Instance.Party);
        }
    }

    /// <summary>
    /// Reveals a square of side 2 * range + 1 around the centre, clipped to the map; centre (0,0)
    /// with range 1 reveals only the four cells (0..1, 0..1).
    /// </summary>
    public void Reveal(int centerX, int centerY, int range)
    {
        for (int i = centerX - range; i < centerX + range + 1; i++)
        {
            if (i < 0 || i > MapWidth - 1)
                continue;

            for (int j = centerY - range; j < centerY + range + 1; j++)
            {
                if (j < 0 || j > MapHeight - 1)
                    continue;
                blockArray[i, j].GetComponent<HLBlock>().Reveal(true);
            }
        }
    }

    /// <summary>
    /// Calls DebugReveal on every block in the grid, including border blocks ShowBorder put in.
    /// </summary>
    public void SwitchRevealAll()
    {
        foreach (GameObject tmpObject in blockArray)
        {
            tmpObject.GetComponent<HLBlock>().DebugReveal();
        }
    }
}
