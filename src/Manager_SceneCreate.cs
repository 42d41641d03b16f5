/*
 * Builds a stage from Tiled map tables for the selected scene id. LoadMap creates five layers in a
 * fixed order, then spawns the background and light prefabs and, for the night skybox, swaps the
 * skybox and fog. Floor, collision and object entries become one prefab per cell. Enemy and moving
 * stone entries are put in a grid and merged into straight runs whose ends become patrol or travel
 * points. Cells map to world positions on a 1.5 unit grid sized by values that CreateLayer writes
 * into MainSystem, and _isKey lets a stage without a key still be passed.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class Manager_SceneCreate : MonoBehaviour
{
    /// <summary>
    /// Tile ids from the map data that get special handling; other ids are looked up only in
    /// StageCreate_Table.
    /// </summary>
    private enum MapID
    {
        Object_Door = 2,
        Enemy_normal = 3,
        Enemy_Boss = 4,
        Bg_Floor = 8,
        Object_Key = 11,
        Object_Player = 13
    }


    private const string _sFloor = "MapModels/Floor/floor_";
    private const string _sFloorDeco = "MapModels/Object/BG_FloorDeco_";

    /// <summary>
    /// World units per map cell, used on both axes and to lift the player one cell above its spawn
    /// tile.
    /// </summary>
    public const float GridSize = 1.5f;


    static Manager_SceneCreate instance;

    private Manager_Waypoint _waypoint;

    private PlayerDecision _player;
    /// <summary>
    /// Reset by LoadMap and set by CreateObj when a key prefab is requested; read after the object
    /// layer is placed.
    /// </summary>
    private bool _isKey = false;
    
    /// <summary>
    /// Step vectors stored as {dx, dy}: after Init, index 0 is {0,1} (one row down in map order)
    /// and index 1 is {1,0} (one column right). Both are non-negative, so only upper bounds need
    /// checking.
    /// </summary>
    private static int[][] MoveDir;

    /// <summary>
    /// First access creates the persistent object with a UserData component alongside, and fills
    /// MoveDir through Init.
    /// </summary>
    public static Manager_SceneCreate getInstance
    {
        get
        {
            if (instance == null)
            {
                GameObject obj = new GameObject();
                obj.name = "SceneCreateManager";
                DontDestroyOnLoad(obj);
                obj.AddComponent<UserData>();
                instance = obj.AddComponent<Manager_SceneCreate>();
                instance.Init();
            }
            return instance;
        }
    }


    public void Init()
    {
        MoveDir = new int[2][];
        for (int x = 0; x < 2; x++)
        {
            MoveDir[x] = new int[2];
            for (int y = 0; y < 2; y++)        
            {
                // (y + x) % 2 gives 0 on the diagonal and 1 off it, so x=0 yields {0,1} and x=1
                // yields {1,0}.
                MoveDir[x][y] = (y + x) % 2;
            }
        }
    }

    public void LoadMap(string dataName)
    {
        if(_player == null)
        {
            // Cached after the first lookup; the player object must be named Player and have a
            // PlayerDecision in its children.
            _player = GameObject.Find("Player").GetComponentInChildren<PlayerDecision>();
        }

        _isKey = false;

        _waypoint = GameObject.Find("Manager").GetComponent<Manager_Waypoint>();

        // Order matters for the key: the check in CreateLayer runs when the object layer finishes,
        // so only keys placed by the floor, collision or object layers count.
        CreateLayer(eTiled_Layer.Layer_Floor);
        CreateLayer(eTiled_Layer.Layer_Collision);
        CreateLayer(eTiled_Layer.Layer_Object);
        CreateLayer(eTiled_Layer.Layer_Enemy);
        CreateLayer(eTiled_Layer.Layer_MoveStone);

        GameObject _objDeco = Resources.Load(Stage_Table.Getins.pDic[MainSystem.m_iSelectSceneID].BGAPrefab) as GameObject;
        Instantiate(_objDeco);
        
        if(Stage_Table.Getins.pDic[MainSystem.m_iSelectSceneID].BGAPrefab_forward != string.Empty)
        {
            _objDeco = Resources.Load(Stage_Table.Getins.pDic[MainSystem.m_iSelectSceneID].BGAPrefab_forward) as GameObject;
            Instantiate(_objDeco);
        }

        GameObject _objLight = Resources.Load(Stage_Table.Getins.pDic[MainSystem.m_iSelectSceneID].lightPrefab) as GameObject;
        Instantiate(_objLight);

        // Only this exact skybox path switches the skybox material and fog colour; other stages
        // keep the render settings already in place.
        if(Stage_Table.Getins.pDic[MainSystem.m_iSelectSceneID].skyBoxMat == "Light/skybox_night")
        {
            Debug.Log("Fog Change");

            RenderSettings.skybox = Resources.Load(Stage_Table.Getins.pDic[MainSystem.m_iSelectSceneID].skyBoxMat) as Material;
            RenderSettings.fogColor = new Color(0.91f, 0.89f, 0.5f);
        }
    }
    
    private void CreateLayer(eTiled_Layer layer)
    {
        // An empty layer creates nothing, not even its child object, and skips the size update
        // below.
        if (Tiled_Table.Getins.pDic[MainSystem.m_iSelectSceneID].data[layer].Count <= 0)
        {
            return;
        }

        GameObject mapobj = null;

        // All layers share one root named after the scene id. It is found if an earlier layer made
        // it and is created otherwise.
        if (GameObject.Find("CreateScene_" + MainSystem.m_iSelectSceneID.ToString()))
        {
            mapobj = GameObject.Find("CreateScene_" + MainSystem.m_iSelectSceneID.ToString());
        }
        else
        {
            mapobj = new GameObject();
            mapobj.name = "CreateScene_" + MainSystem.m_iSelectSceneID.ToString();
        }
        List<CTiledObject> pLayer = Tiled_Table.Getins.pDic[MainSystem.m_iSelectSceneID].data[layer];

        GameObject layerObj = new GameObject();
        layerObj.name = layer.ToString();
        layerObj.transform.parent = mapobj.transform;

        // The map size is written before any placement because IndexToPosition and setMultiObject
        // read it from MainSystem.
        MainSystem._widthNum   = Tiled_Table.Getins.pDic[MainSystem.m_iSelectSceneID].width;
        MainSystem._heightNum  = Tiled_Table.Getins.pDic[MainSystem.m_iSelectSceneID].height;


        switch (layer)
        {
            case eTiled_Layer.Layer_Floor:
            case eTiled_Layer.Layer_Collision:
            case eTiled_Layer.Layer_Object:
                for (int i = 0; i < Tiled_Table.Getins.pDic[MainSystem.m_iSelectSceneID].data[layer].Count; i++)
                {
                    setObject(Tiled_Table.Getins.pDic[MainSystem.m_iSelectSceneID].data[layer][i].ID, Tiled_Table.Getins.pDic[MainSystem.m_iSelectSceneID].data[layer][i].pos, layerObj);
                }

                if (layer == eTiled_Layer.Layer_Object)
                {
                    // If the object layer placed no key, the stage is marked passable. When the
                    // object layer is empty, the early return skips this and the flag keeps its
                    // earlier value.
                    if (!_isKey)
                    {
                        MainSystem.m_pAcount.m_bStagePassKey = true;
                        Debug.Log("key is noexist");
                    }
                    layerObj.transform.position = layerObj.transform.position + new Vector3(0, 0, 0.5f);
                }
                break;
            case eTiled_Layer.Layer_Enemy:
            case eTiled_Layer.Layer_MoveStone:
                // Builds a dense height by width grid indexed [y][x], where 0 means empty, so that
                // runs of equal ids can be traced; a duplicate position keeps the last id.
                int[][] tmpData = new int[MainSystem._heightNum][];
                for (int y = 0; y < MainSystem._heightNum; y++)
                {
                    tmpData[y] = new int[MainSystem._widthNum];
                }
                for (int i = 0; i < Tiled_Table.Getins.pDic[MainSystem.m_iSelectSceneID].data[layer].Count; i++)
                {
                    CTiledObject Data = Tiled_Table.Getins.pDic[MainSystem.m_iSelectSceneID].data[layer][i];

                    Debug.Log("ID : " + Data.ID);
                    Debug.Log("X : " + Data.pos.x);
                    Debug.Log("Y : " + Data.pos.y);
                    Debug.Log("tmpData : " + tmpData[(int)Data.pos.y].Length + " | " + tmpData.Length);

                    tmpData[(int)Data.pos.y][(int)Data.pos.x] = Data.ID;
                }
                setMultiObject(tmpData, layer,layerObj);
                break;
        }
    }

    private void setObject(int ID, Vector2 pos, GameObject parent)
    {
        string prefab = StageCreate_Table.Getins.pDic[ID].Prefab;

        Vector3 objPos = IndexToPosition(pos);

        // Player tiles spawn nothing: the existing player is stopped, moved one cell above the
        // tile and turned to face +x.
        if (ID == (int)MapID.Object_Player)//13
        {
            _player.Stop();
            Player_Crawl.getInstance.CrawlEnd(_player.transform);
            Player_Anim.getIns.AnimUpdate(0);
            Player_Jump.getInstance.JumpStop();

            _player.transform.position = objPos + new Vector3(0, GridSize, 0);
            Quaternion rot = Quaternion.LookRotation(Vector3.right, Vector3.up);
            rot.x = 0;
            rot.z = 0;
            _player.transform.rotation = rot;
        }
        else
        {
            if(prefab == _sFloor)
            {
                // Only randval 0 passes, so about one floor tile in four also gets BG_FloorDeco_0.
                int randval = UnityEngine.Random.Range(0, 4);
                if(randval < 1)
                {
                    GameObject _decoationGround = CreateObj(_sFloorDeco + randval, objPos);

                    if (_decoationGround != null)
                    {
                        _decoationGround.transform.parent = parent.transform;
                    }
                }
            }

            GameObject obj = CreateObj(ID, objPos);

            if (obj != null)
            {
                obj.transform.parent = parent.transform;
                // Stones named RemoveStone in the table are registered with the waypoint manager.
                if(StageCreate_Table.Getins.pDic[ID].Name == "RemoveStone")
                {
                    _waypoint.InStone(obj);
                }
            }
        }
    }

    private void setMultiObject(int[][] mapdata, eTiled_Layer layer, GameObject parent)
    {
        for (int y = 0; y < mapdata.Length; y++)
        {
            for (int x = 0; x < mapdata[y].Length; x++)
            {
                if (mapdata[y][x] == 0)
                {
                    continue;
                }
               
                Debug.Log("firstPos y : " + y);
                Vector3 firstPos = IndexToPosition(new Vector2(x, y));
               
                int ID = mapdata[y][x];

                int dirIndex = 0;

                // Cells are zeroed as they are consumed, so each cell belongs to exactly one run
                // and is never spawned twice.
                mapdata[y][x] = 0;

                // Finds the first direction (down before right) where the next cell has the same
                // id. If none does, dirIndex stays 0 (down), whose first step ends the run at once.
                for (int i = 0; i < MoveDir.Length; i++) //찾기 먼저
                {
                    if (y + MoveDir[i][1] >= MainSystem._heightNum || x + MoveDir[i][0] >= MainSystem._widthNum)
                    {
                        continue;
                    }
                    if (mapdata[y + MoveDir[i][1]][x + MoveDir[i][0]] == ID)
                    {
                        dirIndex = i;
                        break;
                    }
                }

                bool isEnd = false;

                Debug.Log("dir : " + dirIndex);
                int curX = x;
                int curY = y;
                Vector3 endPos;

                // Walks in the chosen direction while the next cell holds the same id. Example: id
                // 3 at (1,2), (2,2) and (3,2), with (1,3) different, picks right, clears (2,2) and
                // (3,2) and ends at (3,2). A lone cell ends at once with start equal to end.
                while (!isEnd)
                {
                    int nextX = curX + MoveDir[dirIndex][0];
                    int nextY = curY+ MoveDir[dirIndex][1];

                    // The bounds tests come first, so the array is indexed only when the next cell
                    // lies inside the map.
                    if (nextX >= MainSystem._widthNum || nextY >= MainSystem._heightNum || mapdata[nextY][nextX] != ID)
                    {
                        Debug.Log("endPos y : " + curY);
                        endPos = IndexToPosition( new Vector2(curX, curY));

                        // Enemies sit 0.5 lower and moving stones 0.45 higher than the cell
                        // position, applied to both ends.
                        if (layer == eTiled_Layer.Layer_Enemy)
                        {
                            firstPos.y = firstPos.y - 0.5f;
                            endPos.y = endPos.y - 0.5f;
                        }
                        if(layer == eTiled_Layer.Layer_MoveStone)
                        {
                            firstPos.y = firstPos.y + 0.45f;
                            endPos.y = endPos.y + 0.45f;
                        }

                        CreateMultipleObj(firstPos, endPos, ID, layer, parent);
                        isEnd = true;
                        Debug.Log("Is End");
                        break;
                    }
                    curX = nextX;
                    curY = nextY;
                    mapdata[curY][curX] = 0;
                }
            }
        }
    }

    /// <summary>
    /// Spawns one object at the run's start and hands it both ends: enemies get them as their two
    /// move points, and moving stones get them as a two-point path passed to Init.
    /// </summary>
    private void CreateMultipleObj(Vector3 firstPos, Vector3 endPos, int ID ,eTiled_Layer layer, GameObject parent)
    {
        GameObject obj = null;
        if (layer == eTiled_Layer.Layer_Enemy)
        {
             obj = CreateObj(ID, firstPos);
            Enemy_Field pControl = obj.GetComponentInChildren<Enemy_Field>();
            Transform[] pTr = pControl._movePoints;

            if(ID == (int)MapID.Enemy_Boss)
            {
                pControl._isBoss = true;
            }

            pTr[0].position = obj.transform.position;
            pTr[1].position = endPos;
        }
        else if (layer == eTiled_Layer.Layer_MoveStone)
        {
            obj = CreateObj(ID, firstPos);
            if(obj ==null)
            {
                return;
            }

            Vector3[] poslist = new Vector3[2];
            poslist[0] = obj.transform.position;
            poslist[1] = endPos;

            obj.GetComponent<Obstacle_MoveStone>().Init(poslist, true);
        }

        if (obj != null)
        {
            obj.transform.parent = parent.transform;
        }
    }

    /// <summary>
    /// Resolves a tile id to a prefab path, replacing the table path for enemy, boss, key and door
    /// with ids from the current stage, then loads it.
    /// </summary>
    private GameObject CreateObj(int ID, Vector3 pos)
    {
        string prefabPath = null;
        int stageId = MainSystem.m_iSelectSceneID;

        prefabPath = StageCreate_Table.Getins.pDic[ID].Prefab;
        int characterId = -1;
        if (ID == (int)MapID.Enemy_normal)//3
        {

            characterId = Stage_Table.Getins.pDic[stageId].EnemyID;
            Debug.Log("enemyID : " + characterId);
            prefabPath = Character_Table.Getins.pDic[characterId].FieldPrefab;
        }
        else if (ID == (int)MapID.Enemy_Boss)//4
        {
            characterId = Stage_Table.Getins.pDic[stageId].BossID;
            Debug.Log("enemyID : " + characterId);
            prefabPath = Character_Table.Getins.pDic[characterId].FieldPrefab;
        }

        if (ID == (int)MapID.Object_Key)//11
        {
            prefabPath = Item_Table.Getins.pDic[Stage_Table.Getins.pDic[MainSystem.m_iSelectSceneID].KeyItemID].prefab;
            // Asking for the key prefab counts as placing a key, even if loading it fails
            // afterwards.
            _isKey = true;
        } else if( ID == (int)MapID.Object_Door)//2
        {
            prefabPath = StageCreate_Table.Getins.pDic[Stage_Table.Getins.pDic[MainSystem.m_iSelectSceneID].DoorID].Prefab;
        }

        if(ID == (int)MapID.Bg_Floor)//8
        {
            // Floor tiles append a variant: Range(0,10) below 3 gives suffix 0, 1 or 2 (30%
            // together), and anything else gives x.
            int variant = UnityEngine.Random.Range(0, 10);
            if (variant < 3)
            {
                prefabPath += variant;
            }
            else
            {
                prefabPath += "x";
            }
        }
        return CreateObj(prefabPath, pos);
    }

    private GameObject CreateObj(string prefabPath, Vector3 pos)
    {
        GameObject prefab = Resources.Load(prefabPath) as GameObject;
        GameObject clone = null;
        if (prefab == null)
        {
            Debug.Log(prefabPath);
            return null;
        }

        clone = Instantiate(prefab, pos, prefab.transform.rotation);
        // Scale is copied from the prefab, and the clone takes the prefab's name without Unity's
        // (Clone) suffix.
        clone.transform.localScale = prefab.transform.localScale;

        clone.name = prefab.name;
        return clone;
    }


    /// <summary>
    /// Flips map rows so that row 0 is highest in the world. Example: with height 10, cell (2,0)
    /// gives row 9 and position (3, 13.5), then 0.55 lower in y, i.e. (3, 12.95, 1).
    /// </summary>
    private Vector3 IndexToPosition(Vector2 cell)
    {
        int row = MainSystem._heightNum - (int)cell.y - 1;

        Vector3 pos = GridSize * new Vector3((int)cell.x, row);
        pos.y = pos.y -0.55f;
        pos.z = 1;
        return pos;
    }
}
