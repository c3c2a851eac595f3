/*
 * Generates a random cave map on a grid of cells and hands it to HLMapController.ShowMap for
 * display. GenerateMap fills cells randomly with walls and runs cellular-automaton passes that
 * grow or erode walls from neighbour counts. It then keeps only the open region connected to one
 * seed cell, turns small wall pockets into ground or water, and retries until enough of the map is
 * open. Next it places a start and a finish on ground near the edge and scatters weighted places
 * over a 10 by 10 grid of areas. All steps share mapElementArray, indexed [x, y], and the flood
 * fills share each cell's FloodFillChecked mark; DebugGenerateMap instead advances one cell at a
 * time from Update.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using Random = UnityEngine.Random;

[Serializable]
public class HLMapGenerator : HLSingleton<HLMapGenerator>
{
    /// <summary>
    /// The automaton in JudgeBlock only turns Ground and Wall into each other; every other type,
    /// set after the passes, is returned unchanged.
    /// </summary>
    public enum HLMapElementType
    {
        None,
        Ground,
        Wall,
        Water,
        StartPoint,
        FinishPoint,
        Village,
        City,
        Fortress,
        Cave,
        Wonder
    };
    
    /// <summary>
    /// A value type: reading it from mapElementArray yields a copy, so a change must either be
    /// stored back into the array or made through the array element directly.
    /// </summary>
    public struct HLMapElement
    {
        public int X;
        public int Y;
        public HLMapElementType Type;
        public bool HighLighted;
        public bool FloodFillChecked;

        public HLMapElement(HLMapElement element)
        {
            X = element.X;
            Y = element.Y;
            Type = element.Type;
            HighLighted = element.HighLighted;
            FloodFillChecked = element.FloodFillChecked;
        }
    }

    /// <summary>
    /// Cell bounds of one of the 100 areas that GetMapRangeByArea cuts the map into.
    /// </summary>
    public struct HLMapRange
    {
        public int MinX;
        public int MaxX;
        public int MinY;
        public int MaxY;
    }

    public float CamSpeed;
    private HLMapElement[,] mapElementArray;

    //生成参数
    public int MapWidth;
    public int MapHeight;
    /// <summary>
    /// InitMap compares this against HLUtil.Random(0, 100) and makes a cell Wall when the draw is
    /// below it, so larger values give denser starting walls.
    /// </summary>
    public int FillProbability;

    /// <summary>
    /// IterationA passes use ExpandCountA and BornCountA, then IterationB passes use the B counts.
    /// </summary>
    public int IterationA;
    public int IterationB;
    /// <summary>
    /// Completed passes across both phases; InitMap resets it, and comparing it with IterationA and
    /// IterationA + IterationB selects the phase.
    /// </summary>
    public int CurIteration;

    /// <summary>
    /// Half-width of the square neighbourhood counted by JudgeBlock, as is BornRange: 1 covers the
    /// 8 surrounding cells, 2 covers 24.
    /// </summary>
    public int ExpandRange;
    public int BornRange;

    public int ExpandCountA;
    public int BornCountA;

    public int ExpandCountB;
    public int BornCountB;

    /// <summary>
    /// Each type appears in SpawnPlaces' pick table as many times as its weight.
    /// </summary>
    public int VillageSpawnWeight;
    public int CitySpawnWeight;
    public int FortressSpawnWeight;
    public int CaveSpawnWeight;
    public int WonderSpawnWeight;

    /// <summary>
    /// Bounds for how many places SpawnPlaces tries to put in each area.
    /// </summary>
    public int MinPlacePerBlock;
    public int MaxPlacePerBlock;

    /// <summary>
    /// Counts cells made Wall by InitMap's random fill, before the border cells are forced to Wall.
    /// </summary>
    private int FillCnt;

    public Material HighlightMat;
    public Material FloodFillMat;

    //调试用参数
    public float StepJudgeInteval;
    /// <summary>
    /// With StepJudgeInteval, paces StepJudge from Update while IsStepJudge is set.
    /// </summary>
    private float LastStepJudgeTime;
    private bool IsStepJudge = false;
    private bool IsStepIteration = false;
    /// <summary>
    /// Cell cursor for StepJudge; DoIteration loops with these same fields, so after a full pass
    /// they sit one past the inner area.
    /// </summary>
    int curJudgeX = 1;
    int curJudgeY = 1;
    /// <summary>
    /// When set, the block operations and spawners redraw the map after their step.
    /// </summary>
    private bool DebugMode;

    public int TinyAreaCutSize;
    /// <summary>
    /// isMapValid needs the non-wall share to exceed this percentage, e.g. 45 means more than 45
    /// percent.
    /// </summary>
    public float ValidMiniumFillPercent;

    /// <summary>
    /// Copies of the placed start and finish cells, kept so GenerateMap can check their distance.
    /// </summary>
    private HLMapElement ElementStart;
    private HLMapElement ElementFinish;
    

    /// <summary>
    /// Builds a fresh array, so FloodFillChecked marks and place marks from an earlier attempt are
    /// gone; the border passes run after the random fill and override it.
    /// </summary>
    private void InitMap()
    {
        FillCnt = 0;
        CurIteration = 0;
        mapElementArray = new HLMapElement[MapWidth, MapHeight];
        for (int i = 0; i < MapWidth; i++)
        {
            for (int j = 0; j < MapHeight; j++)
            {
                HLMapElement element = new HLMapElement();
                element.X = i;
                element.Y = j;
                int random = HLUtil.Random(0, 100);
                if (random < FillProbability)
                {
                    element.Type = HLMapElementType.Wall;
                    FillCnt++;
                }
                else
                {
                    element.Type = HLMapElementType.Ground;
                }
                
                mapElementArray[i, j] = element;
            }
        }

        //四面都是墙，确保不会出界
        for (int i = 0; i < MapWidth; i++)
        {
            // The element is a struct copy: read it, change Type, then store it back.
            HLMapElement element = mapElementArray[i, 0];
            element.Type = HLMapElementType.Wall;
            mapElementArray[i, 0] = element;

            element = mapElementArray[i, MapHeight - 1];
            element.Type = HLMapElementType.Wall;
            mapElementArray[i, MapHeight - 1] = element;
        }

        // With the row pass this makes the outer ring Wall, which is why DoIteration and StepJudge
        // judge only columns 1..MapWidth-2 and rows 1..MapHeight-2.
        for (int i = 0; i < MapHeight; i++)
        {
            HLMapElement element = mapElementArray[0, i];
            element.Type = HLMapElementType.Wall;
            mapElementArray[0, i] = element;

            element = mapElementArray[MapWidth - 1, i];
            element.Type = HLMapElementType.Wall;
            mapElementArray[MapWidth - 1, i] = element;
        }
    }

    /// <summary>
    /// The order matters: the automaton precedes the flood fill, whose connected region shapes what
    /// ReplaceTinyArea and isMapValid see, and start and finish are placed before SpawnPlaces so
    /// places land only on remaining Ground.
    /// </summary>
    public void GenerateMap()
    {
        // Clearing the step flags makes JudgeIteration run its passes in a loop within one call.
        DebugMode = false;
        IsStepJudge = false;
        IsStepIteration = false;

        // Drops once per attempt; at zero an invalid map is no longer rejected.
        int retryCount = 10;
        // Up to 100 attempts may put start and finish too close, as a narrow map always does.
        int distanceRetryCount = 100;
        // The longer side is the distance start and finish must exceed; on a 60 by 40 map it is
        // 60.
        int maxLength = MapWidth;
        if (MapHeight > maxLength) maxLength = MapHeight;

        // The loop exits once start and finish are farther apart than the longer map side, or once
        // the retries run out: then the last map is kept, invalid or with its ends too close.
        while (true)
        {
            InitMap();

            JudgeIteration();


            FloodFillTest();

            ReplaceTinyArea();

            retryCount--;
            if (!isMapValid() && retryCount > 0)
            {
                continue;
            }

            // A rejected pair leaves StartPoint and FinishPoint in the array, but the next InitMap
            // rebuilds the whole map.
            SpawnStartAndFinishPoint();
            // The prefix decrement runs only when the pair is too close, so distanceRetryCount
            // counts failed distance checks alone.
            if (!isElementTooClose(ElementStart, ElementFinish, maxLength) || --distanceRetryCount <= 0) break;
        }

        SpawnPlaces();

        HLSingleton<HLMapController>.Instance.ShowMap(mapElementArray, MapWidth, MapHeight);
    }

    /// <summary>
    /// Builds and shows only the random fill; Update then drives StepJudge. curJudgeX starts at 0
    /// because StepJudge increments before judging, so the first judged cell is (1, 1).
    /// </summary>
    public void DebugGenerateMap()
    {
        DebugMode = true;
        InitMap();
        IsStepJudge = true;
        IsStepIteration = true;
        curJudgeX = 0;
        curJudgeY = 1;

        HLSingleton<HLMapController>.Instance.ShowMap(mapElementArray, MapWidth, MapHeight);
    }

    /// <summary>
    /// Each call handles only the phase CurIteration is in: with IsStepIteration off it loops until
    /// that phase's pass count is reached, otherwise it runs a single pass and redraws.
    /// </summary>
    public void JudgeIteration()
    {
        if (CurIteration < IterationA)
        {
            if (!IsStepIteration)
            {
                while (CurIteration < IterationA)
                {
                    DoIteration(ExpandRange, ExpandCountA, BornRange, BornCountA);
                }
            }
            else
            {
                DoIteration(ExpandRange, ExpandCountA, BornRange, BornCountA);
                HLSingleton<HLMapController>.Instance.ShowMap(mapElementArray, MapWidth, MapHeight);
            }
        }
        else if (CurIteration < IterationA + IterationB)
        {
            if (!IsStepIteration)
            {
                while (CurIteration < IterationA + IterationB)
                {
                    DoIteration(ExpandRange, ExpandCountB, BornRange, BornCountB);
                }
            }
            else
            {
                DoIteration(ExpandRange, ExpandCountB, BornRange, BornCountB);
                HLSingleton<HLMapController>.Instance.ShowMap(mapElementArray, MapWidth, MapHeight);
            }
        }
    }

    /// <summary>
    /// Double-buffered: JudgeBlock reads the previous generation in mapElementArray while results
    /// go to tempArray, so a cell's new type never sways its neighbours within the same pass;
    /// border cells are copied unchanged.
    /// </summary>
    private void DoIteration(int expandRange, int expandCount, int bornRange, int bornCount)
    {
        if (CurIteration >= IterationA + IterationB) return;

        HLMapElement[,] tempArray = new HLMapElement[MapWidth, MapHeight];

        //深度对拷
        for (int i = 0; i < MapWidth; i++)
        {
            for (int j = 0; j < MapHeight; j++)
            {
                tempArray[i, j] = mapElementArray[i, j];
            }
        }

        for (curJudgeX = 1; curJudgeX < MapWidth - 1; curJudgeX++)
        {
            for (curJudgeY = 1; curJudgeY < MapHeight - 1; curJudgeY++)
            {
                HLMapElementType resultType = JudgeBlock(curJudgeX, curJudgeY, expandRange, expandCount, bornRange, bornCount);

                // The copy keeps X, Y and the flags; only Type comes from the rule.
                HLMapElement element = new HLMapElement(mapElementArray[curJudgeX, curJudgeY]);
                element.Type = resultType;
                tempArray[curJudgeX, curJudgeY] = element;
            }
        }

        mapElementArray = tempArray;
        CurIteration++;
    }

    /// <summary>
    /// Judges the next inner cell in place with the current pass's counts and redraws; after the
    /// last inner cell a new pass starts, and after the last pass step judging stops.
    /// </summary>
    public void StepJudge()
    {
        LastStepJudgeTime = Time.time;

        curJudgeX++;
        // On a 10-wide map the inner columns are 1 to 8, so after x = 8 the cursor wraps to x = 1
        // on the next row.
        if (curJudgeX > MapWidth - 2)
        {
            curJudgeX = 1;
            curJudgeY++;
        }
        if (curJudgeY > MapHeight - 2)
        {
            curJudgeY = 1;
            CurIteration++;
        }
        if (CurIteration >= IterationA + IterationB)
        {
            IsStepJudge = false;
            return;
        }

        if (CurIteration < IterationA)
        {
            // Writing through the array element changes the stored struct itself, so cells judged
            // later in this pass already see the new type, unlike in DoIteration.
            mapElementArray[curJudgeX, curJudgeY].Type = JudgeBlock(curJudgeX, curJudgeY, ExpandRange, ExpandCountA, BornRange, BornCountA);
        }
        else
        {
            mapElementArray[curJudgeX, curJudgeY].Type = JudgeBlock(curJudgeX, curJudgeY, ExpandRange, ExpandCountB, BornRange, BornCountB);
        }

        HLSingleton<HLMapController>.Instance.ShowMap(mapElementArray, MapWidth, MapHeight);
    }

    /// <summary>
    /// Wall becomes Ground when fewer than expandCount - 1 walls surround it; Ground becomes Wall
    /// when at least expandCount walls surround it or the born neighbourhood holds bornCount walls
    /// or fewer. Example with ranges 1 and 2, expandCount 5, bornCount 2: a wall with 3 wall
    /// neighbours turns Ground (3 &lt; 4), a ground cell with 5 turns Wall, and so does a ground
    /// cell with only 2 walls among its 24 outer neighbours.
    /// </summary>
    private HLMapElementType JudgeBlock(int x, int y, int expandRange, int expandCount, int bornRange, int bornCount)
    {
        HLMapElement curElement = mapElementArray[x, y];
        //获取生长指数和繁殖指数
        int expandIndex = GetFillCountAroundBlock(x, y, expandRange);
        int bornIndex = GetFillCountAroundBlock(x, y, bornRange);

        HLMapElementType resultType = curElement.Type;

        if (curElement.Type == HLMapElementType.Wall)
        {
            if (expandIndex < (expandCount - 1))
            {
                resultType = HLMapElementType.Ground;
            }
        }
        else if (curElement.Type == HLMapElementType.Ground)
        {
            if (expandIndex >= expandCount || bornIndex <= bornCount)
            {
                resultType = HLMapElementType.Wall;
            }
            else
            {
                resultType = HLMapElementType.Ground;
            }
        }

        return resultType;
    }

    /// <summary>
    /// Counts Wall cells in the (2 * steps + 1) square around (x, y), skipping the centre and cells
    /// off the map; steps 0 gives 0, steps 1 at most 8.
    /// </summary>
    private int GetFillCountAroundBlock(int x, int y, int steps)
    {
        int result = 0;
        for (int i = x - steps; i < x + steps + 1; i++)
        {
            if (i < 0 || i >= MapWidth) continue;
            for (int j = y - steps; j < y + steps + 1; j++)
            {
                if (j < 0 || j >= MapHeight) continue;
                if (i == x && y == j) continue;

                if (mapElementArray[i, j].Type == HLMapElementType.Wall)
                {
                    result++;
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Advances step judging at most once per frame, and only after StepJudgeInteval seconds since
    /// the last step.
    /// </summary>
    private void Update()
    {
        if (IsStepJudge)
        {
            if (Time.time - LastStepJudgeTime > StepJudgeInteval)
            {
                StepJudge();
            }
        }
    }


    #region 区块操作

    /// <summary>
    /// Marks the ground region reachable from the first Ground cell found, then walls off every
    /// other non-wall cell, leaving one connected open area.
    /// </summary>
    public void FloodFillTest()
    {
        // None as the replacement leaves types untouched, so this call only sets FloodFillChecked.
        DoFloodFill(HLMapElementType.Ground, HLMapElementType.None);

        FillSeperateBlock();

        if (DebugMode)
        {
            HLSingleton<HLMapController>.Instance.ShowMap(mapElementArray, MapWidth, MapHeight);
        }
    }

    /// <summary>
    /// Seeds at the first target-type cell in array order, which runs y fastest for each x from (0,
    /// 0); with no such cell the seed stays (0, 0). From each dequeued cell it queues the cells
    /// above and below, then walks left and right along the row queueing each fillable cell and its
    /// vertical neighbours. CanFill marks a cell as it accepts it, so each cell is queued at most
    /// once and connectivity is four-way.
    /// </summary>
    private void DoFloodFill(HLMapElementType targetType, HLMapElementType replaceType)
    {
        int cX = 0;
        int cY = 0;

        foreach (var element in mapElementArray)
        {
            if (element.Type == targetType)
            {
                cX = element.X;
                cY = element.Y;
                break;
            }
        }

        Queue<HLMapElement> floodFillQueue = new Queue<HLMapElement>();
        floodFillQueue.Enqueue(mapElementArray[cX, cY]);
        
        while (floodFillQueue.Count > 0)
        {
            HLMapElement element = floodFillQueue.Dequeue();
            
            if (replaceType != HLMapElementType.None)
            {
                mapElementArray[element.X, element.Y].Type = replaceType;
            }
            mapElementArray[element.X, element.Y].FloodFillChecked = true;
            
            if (CanFill(element.X, element.Y + 1, ref mapElementArray, targetType))
            {
                floodFillQueue.Enqueue(mapElementArray[element.X, element.Y + 1]);
            }
            if (CanFill(element.X, element.Y - 1, ref mapElementArray, targetType))
            {
                floodFillQueue.Enqueue(mapElementArray[element.X, element.Y - 1]);
            }

            int tempX = element.X - 1;
            int tempY = element.Y;

            while (CanFill(tempX, tempY, ref mapElementArray, targetType))
            {
                floodFillQueue.Enqueue(mapElementArray[tempX, tempY]);
                if (CanFill(tempX, tempY + 1, ref mapElementArray, targetType))
                {
                    floodFillQueue.Enqueue(mapElementArray[tempX, tempY + 1]);
                }
                if (CanFill(tempX, tempY - 1, ref mapElementArray, targetType))
                {
                    floodFillQueue.Enqueue(mapElementArray[tempX, tempY - 1]);
                }

                tempX--;
            }
            tempX = element.X + 1;
            while (CanFill(tempX, tempY, ref mapElementArray, targetType))
            {
                floodFillQueue.Enqueue(mapElementArray[tempX, tempY]);
                if (CanFill(tempX, tempY + 1, ref mapElementArray, targetType))
                {
                    floodFillQueue.Enqueue(mapElementArray[tempX, tempY + 1]);
                }
                if (CanFill(tempX, tempY - 1, ref mapElementArray, targetType))
                {
                    floodFillQueue.Enqueue(mapElementArray[tempX, tempY - 1]);
                }

                tempX++;
            }
        }
    }

    /// <summary>
    /// Accepts an in-bounds, unmarked cell of the target type and marks it at once; marking at test
    /// time rather than at dequeue is what keeps duplicates out of the queue, and the marks land in
    /// whichever array is passed.
    /// </summary>
    private bool CanFill(int x, int y, ref HLMapElement[,] chkArray, HLMapElementType targetType)
    {
        if (x < 0 || x > (MapWidth - 1) || y < 0 || y > MapHeight - 1) return false;
        if (chkArray[x, y].FloodFillChecked || chkArray[x, y].Type != targetType) return false;
        chkArray[x, y].FloodFillChecked = true;
        return true;
    }

    /// <summary>
    /// Turns every non-wall cell the preceding DoFloodFill did not reach into Wall; it relies on
    /// the marks that fill left on this same array, and it gathers changes first and applies them
    /// after the scan.
    /// </summary>
    private void FillSeperateBlock()
    {
        List<HLMapElement> removeElementList = new List<HLMapElement>();
        foreach (HLMapElement element in mapElementArray)
        {
            if (element.Type != HLMapElementType.Wall && !element.FloodFillChecked)
            {
                HLMapElement element1 = new HLMapElement(element);
                element1.Type = HLMapElementType.Wall;
                removeElementList.Add(element1);
            }
        }

        foreach (var VARIABLE in removeElementList)
        {
            mapElementArray[VARIABLE.X, VARIABLE.Y] = VARIABLE;
        }
    }

    ///<summary>
    ///该函数用于在生成洞穴后，替换地图中的小块
    ///不超过5格的墙体区域直接替换成陆地
    ///不超过TinyAreaCutSize格的墙体区域
    ///替换成水域
    ///</summary>
    public void ReplaceTinyArea()
    {
        // Runs before the water pass, so with TinyAreaCutSize 20 a 4-cell wall pocket becomes
        // Ground, a 12-cell one Water, and a 30-cell one stays Wall.
        DoReplaceTinyArea(5, HLMapElementType.Wall, HLMapElementType.Ground);

        DoReplaceTinyArea(TinyAreaCutSize, HLMapElementType.Wall, HLMapElementType.Water);
    }

    /// <summary>
    /// Works on a copy with every FloodFillChecked cleared, so marks from FloodFillTest hide
    /// nothing. Each unmarked target-type cell starts a flood fill over the copy that collects its
    /// connected region, small regions get the replacement type, and the copy then becomes the map.
    /// The outer wall ring joins every wall touching it, so on a 50 by 50 map that region has at
    /// least 196 cells and survives unless the limit reaches that size.
    /// </summary>
    private void DoReplaceTinyArea(int tinyAreaSize, HLMapElementType targetAreaType, HLMapElementType replaceAreaType)
    {
        int cX = 0;
        int cY = 0;

        HLMapElement[,] cpyArray = new HLMapElement[MapWidth,MapHeight];

        foreach (var element in mapElementArray)
        {
            HLMapElement newElement = new HLMapElement(element);
            newElement.FloodFillChecked = false;
            cpyArray[element.X,element.Y] = newElement;
        }

        foreach (var element in cpyArray)
        {
            // Cells absorbed into an earlier region were marked during its fill and are skipped.
            if (element.FloodFillChecked) continue;

            if (element.Type == targetAreaType)
            {
                cX = element.X;
                cY = element.Y;

                List<HLMapElement> table = new List<HLMapElement>();

                Queue<HLMapElement> floodFillQueue = new Queue<HLMapElement>();
                floodFillQueue.Enqueue(cpyArray[cX, cY]);

                while (floodFillQueue.Count > 0)
                {
                    HLMapElement h_element = floodFillQueue.Dequeue();
                    table.Add(h_element);
                    cpyArray[h_element.X, h_element.Y].FloodFillChecked = true;

                    if (CanFill(h_element.X, h_element.Y + 1, ref cpyArray, targetAreaType))
                    {
                        // The queued element comes from mapElementArray, but only its X and Y are
                        // used afterwards, and those match the copy.
                        floodFillQueue.Enqueue(mapElementArray[h_element.X, h_element.Y + 1]);
                    }
                    if (CanFill(h_element.X, h_element.Y - 1, ref cpyArray, targetAreaType))
                    {
                        floodFillQueue.Enqueue(mapElementArray[h_element.X, h_element.Y - 1]);
                    }

                    int tempX = h_element.X - 1;
                    int tempY = h_element.Y;

                    while (CanFill(tempX, tempY, ref cpyArray, targetAreaType))
                    {
                        floodFillQueue.Enqueue(mapElementArray[tempX, tempY]);
                        if (CanFill(tempX, tempY + 1, ref cpyArray, targetAreaType))
                        {
                            floodFillQueue.Enqueue(mapElementArray[tempX, tempY + 1]);
                        }
                        if (CanFill(tempX, tempY - 1, ref cpyArray, targetAreaType))
                        {
                            floodFillQueue.Enqueue(mapElementArray[tempX, tempY - 1]);
                        }

                        tempX--;
                    }
                    tempX = h_element.X + 1;
                    while (CanFill(tempX, tempY, ref cpyArray, targetAreaType))
                    {
                        floodFillQueue.Enqueue(mapElementArray[tempX, tempY]);
                        if (CanFill(tempX, tempY + 1, ref cpyArray, targetAreaType))
                        {
                            floodFillQueue.Enqueue(mapElementArray[tempX, tempY + 1]);
                        }
                        if (CanFill(tempX, tempY - 1, ref cpyArray, targetAreaType))
                        {
                            floodFillQueue.Enqueue(mapElementArray[tempX, tempY - 1]);
                        }

                        tempX++;
                    }
                }
                
                // The test is <=, so a region of exactly tinyAreaSize cells is replaced.
                if (table.Count <= tinyAreaSize)
                {
                    foreach (HLMapElement h_element in table)
                    {
                        cpyArray[h_element.X,h_element.Y].Type = replaceAreaType;
                    }
                }
            }
        }

        mapElementArray = cpyArray;

        if (DebugMode)
        {
            HLSingleton<HLMapController>.Instance.ShowMap(mapElementArray, MapWidth, MapHeight);
        }
    }
    #endregion

    //这个函数用于检查当前地图是否满足生成要求，要求洞穴面积大于一定比例
    private bool isMapValid()
    {
        // Water counts as open. On a 100 by 100 map with 4500 non-wall cells percent is 45, which
        // passes only if ValidMiniumFillPercent is below 45.
        int tableSize = 0;
        foreach (HLMapElement element in mapElementArray)
        {
            if (element.Type != HLMapElementType.Wall) tableSize++;
        }


        float percent = (float)tableSize / (float)(MapWidth * MapHeight) * 100;
        Debug.Log("Fill percent:" + percent);

        if (percent > ValidMiniumFillPercent) return true;

        return false;
    }

    #region 地图分区演算
    /*
     * 将地图按照10*10分区，返回分区区域
     * 
     * 主要用于放置地点和随机开始点
     */
    private HLMapRange GetMapRangeByArea(int areaID)
    {
        // Column is areaID % 10 and row areaID / 10, each area gridWidth by gridHeight cells by
        // integer division. On a 105 by 100 map gridWidth is 10, so area 37 spans x 70..79 and y
        // 30..39, and columns 100 to 104 fall in no area. IDs are clamped to 0..99; a side under
        // 10 gives size 0 and an empty range.
        HLMapRange range = new HLMapRange();

        int gridWidth = MapWidth / 10;
        int gridHeight = MapHeight / 10;

        if (areaID > 99)
        {
            areaID = 99;
        }
        else if (areaID < 0)
        {
            areaID = 0;
        }

        range.MinX = (areaID % 10) * gridWidth;
        range.MaxX = range.MinX + gridWidth - 1;
        range.MinY = (areaID / 10) * gridHeight;
        range.MaxY = range.MinY + gridHeight - 1;

        return range;
    }

    /// <summary>
    /// Collects every cell of the requested type in the area and returns a copy of a random one;
    /// with no match it returns Type None at (0, 0), which callers test for.
    /// </summary>
    private HLMapElement GetRandomElementInArea(int areaID, HLMapElementType type)
    {
        HLMapRange area = GetMapRangeByArea(areaID);

        List<HLMapElement> elementList = new List<HLMapElement>();

        // MaxX and MaxY are the area's last cells, so the bounds are inclusive.
        for (int i = area.MinX; i <= area.MaxX; i++)
        {
            for (int j = area.MinY; j <= area.MaxY; j++)
            {
                if (mapElementArray[i, j].Type == type)
                {
                    elementList.Add(mapElementArray[i, j]);
                }
            }
        }

        if (elementList.Count < 1)
        {
            return new HLMapElement() {Type = HLMapElementType.None};

        }

        int rndNum = HLUtil.Random(0, elementList.Count);
        HLMapElement result = elementList[rndNum];

        return new HLMapElement(elementList[rndNum]);
    }

    /// <summary>
    /// Candidates are areas within borderWidth rows or columns of the grid's edge; borderWidth 2
    /// leaves out the inner 6 by 6, giving 64 areas. Each try draws a random candidate area,
    /// stopping at the first hit or after 100 tries with the last None result.
    /// </summary>
    private HLMapElement GetRandomElementInMapBorder(int borderWidth, HLMapElementType type)
    {
        List<int> areaTable = new List<int>();
        // All hundred areas are candidates.
        for (int i = 0; i < 100; i++)
        {
            if ((i % 10) < borderWidth || (i%10) > (9 - borderWidth) || (i/10) < borderWidth || (i/10) > (9 - borderWidth))
            {
                areaTable.Add(i);
            }
        }

        HLMapElement element;

        int random = 100;
        do
        {
            int areaID = areaTable[HLUtil.Random(0, areaTable.Count)];
            element = GetRandomElementInArea(areaID, type);
            random--;

        } while (random > 0 && element.Type == HLMapElementType.None);

        if (random == 0)
        {
            Debug.LogWarning("Warning: max random retry exceed.");
        }
        
        return element;
    }

    /// <summary>
    /// Euclidean distance; the pair is too close when it is at most miniumRange. (2, 3) and (55,
    /// 38) are about 63.5 apart, so with 60 they are not too close.
    /// </summary>
    private bool isElementTooClose(HLMapElement elementA, HLMapElement elementB, float miniumRange)
    {
        float distance = Mathf.Sqrt(Mathf.Pow((elementA.X - elementB.X),2) + Mathf.Pow((elementA.Y - elementB.Y), 2));
        
        if ((float)distance > miniumRange) return false;

        return true;
    }
    #endregion

    #region 挑选及更新可放置的场景

    /// <summary>
    /// 该函数用于生成起始点和终点
    /// </summary>
    public void SpawnStartAndFinishPoint()
    {
        int random = 0;
        // The start is stored as StartPoint before the finish is drawn, so it is no longer Ground
        // and cannot be drawn again as the finish.
        ElementStart = GetRandomElementInMapBorder(2, HLMapElementType.Ground);
        ElementStart.Type = HLMapElementType.StartPoint;
        mapElementArray[ElementStart.X,ElementStart.Y] = ElementStart;

        int maxLength = MapWidth;
        if (MapHeight > maxLength) maxLength = MapHeight;

        // Up to 50 finish draws; the last is kept even if still too close, and GenerateMap then
        // decides whether to rebuild the map.
        random = 50;
        do
        {
            ElementFinish = GetRandomElementInMapBorder(2, HLMapElementType.Ground);
            random--;
        } while (random > 0 && isElementTooClose(ElementStart, ElementFinish, maxLength));

        if (random == 0)
        {
            Debug.LogWarning("Warning: max random retry exceed.");
        }

        ElementFinish.Type = HLMapElementType.FinishPoint;
        mapElementArray[ElementFinish.X, ElementFinish.Y] = ElementFinish;

        if (DebugMode)
        {
            HLSingleton<HLMapController>.Instance.ShowMap(mapElementArray, MapWidth, MapHeight);
        }
    }

    /// <summary>
    /// Each area gets a place count from HLUtil.Random(MinPlacePerBlock, MaxPlacePerBlock + 1), and
    /// each place's type comes from the weight table. With weights 5, 3, 1, 1, 0 the table holds 10
    /// entries, so Village is drawn half the time and Wonder never.
    /// </summary>
    public void SpawnPlaces()
    {
        Dictionary<HLMapElementType, int> debugTable = new Dictionary<HLMapElementType, int>();

        int weightTotle = VillageSpawnWeight + CitySpawnWeight + FortressSpawnWeight + CaveSpawnWeight + WonderSpawnWeight;
        List<HLMapElementType> spawnWeightTable = new List<HLMapElementType>();

        spawnWeightTable = InitSpawnWeight(HLMapElementType.Village, VillageSpawnWeight, spawnWeightTable);
        spawnWeightTable = InitSpawnWeight(HLMapElementType.City, CitySpawnWeight, spawnWeightTable);
        spawnWeightTable = InitSpawnWeight(HLMapElementType.Fortress, FortressSpawnWeight, spawnWeightTable);
        spawnWeightTable = InitSpawnWeight(HLMapElementType.Cave, CaveSpawnWeight, spawnWeightTable);
        spawnWeightTable = InitSpawnWeight(HLMapElementType.Wonder, WonderSpawnWeight, spawnWeightTable);

        for (int areaID = 0; areaID < 100; areaID++)
        {
            int placeCnt = HLUtil.Random(MinPlacePerBlock, MaxPlacePerBlock + 1);
            for (int j=0;j < placeCnt;j++)
            {
                HLMapElementType spawnType = spawnWeightTable[HLUtil.Random(0, spawnWeightTable.Count)];
                DoSpawnPlaces(areaID, spawnType);

                // The log counts draws, including those whose area had no Ground left.
                if (debugTable.ContainsKey(spawnType))
                {
                    int count = debugTable[spawnType];
                    count++;
                    debugTable[spawnType] = count;
                }
                else
                {
                    debugTable[spawnType] = 1;
                }
            }
        }

        string DebugStr = "Spawn: ";
        foreach (KeyValuePair<HLMapElementType, int> kv in debugTable)
        {
            DebugStr += kv.Key;
            DebugStr += " " + kv.Value + ";";
        }

        Debug.Log(DebugStr);

        if (DebugMode)
        {
            HLSingleton<HLMapController>.Instance.ShowMap(mapElementArray, MapWidth, MapHeight);
        }
    }

    /// <summary>
    /// Returns a new list holding the input's entries followed by weight copies of type; a weight
    /// of zero or less adds nothing.
    /// </summary>
    private List<HLMapElementType> InitSpawnWeight(HLMapElementType type, int weight, List<HLMapElementType> list)
    {
        List<HLMapElementType> result = new List<HLMapElementType>(list);

        for (int i = 0; i < weight; i++)
        {
            result.Add(type);
        }

        return result;
    }

    /// <summary>
    /// A placed cell stops being Ground, so later draws in the same area pick other cells; with no
    /// Ground left the draw is dropped.
    /// </summary>
    private void DoSpawnPlaces(int areaID, HLMapElementType type)
    {
        HLMapElement element = GetRandomElementInArea(areaID, HLMapElementType.Ground);
        if (element.Type == HLMapElementType.None) return;
        element.Type = type;
        mapElementArray[element.X, element.Y] = element;
    }


    #endregion
}
