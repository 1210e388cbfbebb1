/*
 * Builds the terrain data for the loaded level: a height grid, a boolean collision grid and a
 * 256×256 walkable matrix for pathing, plus an overlay texture that draws that matrix. On Start it
 * loads a text asset named after the level and parses it. If the asset is missing, it raycasts the
 * scene to sample heights, reads collision from the collision texture, writes the serialized text
 * file and parses that file back. Parsing ends by building the path grid and handing it to the
 * pathing manager, then IsInitialised fires queued callbacks. Placement code then queries and
 * edits the shared grids at runtime.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Security;
using System.Security.Cryptography;
using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

public class EnvironmentManager : MonoBehaviourSingleton<EnvironmentManager>
{
    /// <summary>
    /// Colour that marks a blocked pixel in the collision texture. Loading, painting and DrawCircle
    /// compare or write this exact value, so changing it makes existing collision textures read as
    /// fully open.
    /// </summary>
    public Color CollisionMapColor = new Color(1.0f, 0.0f, 0.0f, 0.49019608f);
    public Texture2D m_CollisionMap = null;
    public GameObject[] m_GroundPieces;
    public Camera m_Camera;
    /// <summary>
    /// Blocked flags indexed [x, y] in collision-map pixel space. CalculatePathGrid reads it in 4×4
    /// blocks, so it must be at least 1024 on each side.
    /// </summary>
    public bool[,] m_CollsionField = null;
    [SerializeField] private GameObject mapOverlay = null;
    public bool m_UseEdgedBrush = false;
    public bool m_CollisionFound = false;
    public bool m_UseCollisionChecker = false;
    /// <summary>
    /// Extra height per height-map sample, added on top of m_HeightMapData by GetHeightPosition.
    /// PaintTowerCollision sets it when a footprint is placed and resets it to 0 when the footprint
    /// is removed.
    /// </summary>
    public float[,] m_TowerHeightMapData;
    public float[,] m_HeightMapData;
    public Texture2D m_HeightMap;
    public Mesh m_CollisionTerrainMap;
    private int m_CameraCullingMask;
    public Texture2D m_PathGrid;
    public PathingManager m_PathManager = null;
    public GameObject m_TouchPositioning;
    public Material m_SkyboxMaterial;
    public GameObject m_LightingParent;

    private bool m_IsInitialised;
    private bool m_CollisionMapping = false;
    private bool m_Mouse1Down;
    private bool m_Mouse2Down;

    public float m_ScaleMod = 1.0f;
    public Vector3 m_ScaleModV3 = Vector3.one;
    /// <summary>
    /// When this is -1, BuildMapData mirrors the x index as 1023 - x while serializing. Any other
    /// value writes pixels in their own order.
    /// </summary>
    public int m_XInversion = 1;
    public int m_YInversion = 1;

    /// <summary>
    /// Neighbour offsets as {dx, dy}: the four orthogonal steps first, then the four diagonals.
    /// PaintTowerCollision reads all eight of them.
    /// </summary>
    private sbyte[,] mDirection = new sbyte[,] { { 0, -1 }, { 1, 0 }, { 0, 1 }, { -1, 0 }, { 1, -1 }, { 1, 1 }, { -1, 1 }, { -1, -1 } };

    public static float CurrentGravity = -36f;

    /// <summary>
    /// Holds callbacks queued before initialisation. The IsInitialised setter invokes them once and
    /// clears the list.
    /// </summary>
    private event System.Action OnInitialised_Private;

    public bool IsInitialised
    {
        get
        {
            return m_IsInitialised;
        }
        private set
        {
            m_IsInitialised = value;

            // Only a true value fires the queue. Setting the property to false leaves queued
            // callbacks in place.
            if (m_IsInitialised && OnInitialised_Private != null)
            {
                OnInitialised_Private();
                // Clearing the queue after the invoke means each callback runs once, even if the
                // property is set to true again.
                OnInitialised_Private = null;
            }
        }
    }

    /// <summary>
    /// Runs a_Action right away if loading has finished, and otherwise queues it until Start sets
    /// IsInitialised. A null action is ignored.
    /// </summary>
    public void FireOnInitialisedOrNow(System.Action a_Action)
    {
        if (a_Action != null)
        {
            if (IsInitialised)
            {
                a_Action();
            }
            else
            {
                OnInitialised_Private += a_Action;
            }
        }
    }
    /// <summary>
    /// Shared RaycastHit buffer that the height-map and collision-map raycasts both overwrite.
    /// </summary>
    RaycastHit hit = new RaycastHit();

    IEnumerator Start()
    {
        // The full culling mask is saved here so that ToggleSceneAssets can restore it later.
        m_CameraCullingMask = m_Camera.cullingMask;
        bool initialized = false;
        float x = 0;
        float y = 0;
        float x2 = 0;
        float y2 = 0;
        // Builds one rectangle over all ground pieces from mesh bounds, with the x and z extents
        // scaled by lossy scale. The first piece seeds the four edges, and each later piece
        // replaces an edge only when its comparison below holds.
        foreach (GameObject groundPiece in m_GroundPieces)
        {
            Bounds bounds = (groundPiece.GetComponent<MeshFilter>().mesh).bounds;
            float xScale = groundPiece.transform.lossyScale.x;
            float zScale = groundPiece.transform.lossyScale.z;

            if (!initialized)
            {
                x = (groundPiece.transform.position.x - (bounds.center.x) - (bounds.extents.x) * xScale);
                y = groundPiece.transform.position.z + (bounds.extents.z * zScale) + bounds.center.z;
                x2 = groundPiece.transform.position.x + (bounds.extents.x * xScale) + bounds.center.x;
                y2 = (bounds.extents.z * zScale) - (groundPiece.transform.position.z) - bounds.center.z;
                initialized = true;
            }
            else
            {
                // x is lowered to the smallest left edge, and y is raised to the largest far-z
                // edge. x2 is replaced when a piece's right edge is smaller, and y2 when its
                // mirrored z edge is larger.
                if (x > groundPiece.transform.position.x - (bounds.extents.x * xScale) - bounds.center.x)
                {
                    x = (groundPiece.transform.position.x - (bounds.extents.x * xScale) - bounds.center.x);
                }
                if (y < (groundPiece.transform.position.z + (bounds.extents.z * zScale) + bounds.center.z))
                {
                    y = (groundPiece.transform.position.z + (bounds.extents.z * zScale) + bounds.center.z);
                }
                if (x2 > (groundPiece.transform.position.x + (bounds.extents.x * xScale) + bounds.center.x))
                {
                    x2 = ((bounds.extents.x * xScale) + groundPiece.transform.position.x + bounds.center.x);
                }
                if (y2 < (((bounds.extents.z * zScale) - groundPiece.transform.position.z) - (bounds.center.z)))
                {
                    y2 = ((bounds.extents.z * zScale) - groundPiece.transform.position.z - bounds.center.z);
                }
            }
        }
        float m_XPos = x;
        float m_YPos = y;
        // Width and height add the absolute edges. For example, x = -50 and x2 = 50 give 100.
        float m_Widthy = Mathf.Abs(x2) + Mathf.Abs(x);
        float m_Heighty = Mathf.Abs(y2) + Mathf.Abs(y);
        // These level names replace the measured rectangle with fixed values. The MP_ test uses
        // Contains, so it matches any name that has that text anywhere in it.
        if(JALVIBEXApplication.loadedLevelName == "SP_1-1")
        {
            m_Widthy = 256.0f;
            m_Heighty = 256.0f;
            m_XPos = -128.3426f;
            m_YPos = -128.3426f;
        }
        else if(JALVIBEXApplication.loadedLevelName == "CP01")
        {
            m_Widthy = 120.0f;
            m_Heighty = 120.0f;
            m_XPos = -60.0f;
            m_YPos = 60.0f;
        }
        else if (JALVIBEXApplication.loadedLevelName.Contains("MP_"))
        {
            m_XPos = -87.5f;
            m_YPos = 87.5f;
            m_Widthy = 175f;
            m_Heighty = 175f;
        }
        else if (JALVIBEXApplication.loadedLevelName == "SP_Human_1_2")
        {
            m_Widthy = 150.0f;
            m_Heighty = 150.0f;
            m_XPos = -75.0f;
            m_YPos = -75.0f;
        }

        // Looks for a prebuilt data file under Resources/CollisionMaps, named exactly after the
        // level. LoadAsync is awaited so the load does not stall the frame.
        TextAsset _MapData = null;
        string _FileName = "CollisionMaps/" + JALVIBEXApplication.loadedLevelName;
        ResourceRequest _ResourceRequest = Resources.LoadAsync<TextAsset>(_FileName);
        yield return _ResourceRequest;
        _MapData = _ResourceRequest.asset as TextAsset;
        // With no asset, the order matters. The height map must exist before BuildMapData reads
        // its pixels, and LoadUpCollisionField sizes m_CollsionField before BuildMapData writes
        // into it.
        if (_MapData == null)
        {
            Debug.LogError("Map data doesnt exist for [" + JALVIBEXApplication.loadedLevelName + "]!!!");
            yield return StartCoroutine(GenerateHeightMap(1024, 1024));
            yield return StartCoroutine(LoadUpCollisionField());
            yield return StartCoroutine(BuildMapData());
        }
        else
        {
            Debug.Log("Found successfully");
            string _MapDataText = _MapData.text;
            yield return null;
            // TranslateMapData also builds the path grid, so pathing is ready when this coroutine
            // resumes.
            yield return StartCoroutine(TranslateMapData(_MapDataText));
        }
        // Set last, so that queued callbacks see complete height, collision and pathing data.
        IsInitialised = true;
    }

    /// <summary>
    /// Serializes the level into a delimiter-separated text file: the world bounds (four
    /// invariant-culture floats), the height-map size, one character per height pixel, the
    /// collision size, one '0' or '1' character per collision pixel, and then counted records for
    /// resource fields, rocks and cows. It then parses the file it just wrote with
    /// TranslateMapData.
    /// </summary>
    private IEnumerator BuildMapData()
    {
        Debug.LogError("Starting Writing");
        string _MapData = m_HeightMap.width.ToString() + NetworkCodes.MESSAGE_DELIMITER + m_HeightMap.height.ToString() + NetworkCodes.MESSAGE_DELIMITER;
        // The path is relative, so the file lands in the process working directory and not in
        // Resources. Copying it into Resources/CollisionMaps is what makes Start find it next
        // time.
        StreamWriter _FileOutput = new StreamWriter(JALVIBEXApplication.loadedLevelName + ".txt", false);
        _FileOutput.Write(EnvironmentHelper.m_WorldBounds.x.ToString(CultureInfo.InvariantCulture) + NetworkCodes.MESSAGE_DELIMITER + EnvironmentHelper.m_WorldBounds.y.ToString(CultureInfo.InvariantCulture) + NetworkCodes.MESSAGE_DELIMITER + EnvironmentHelper.m_WorldBounds.width.ToString(CultureInfo.InvariantCulture) + NetworkCodes.MESSAGE_DELIMITER + EnvironmentHelper.m_WorldBounds.height.ToString(CultureInfo.InvariantCulture) + NetworkCodes.MESSAGE_DELIMITER);
        _FileOutput.Write(_MapData);
        _MapData = string.Empty;
        for (int x = 0; x < m_HeightMap.width; x++)
        {
            for (int y = 0; y < m_HeightMap.height; y++)
            {
               
                // The hard-coded 1023 is only correct for 1024-wide maps. With inversion, x = 0
                // reads pixel 1023.
                int _xPos = m_XInversion == -1 ?  1023 - x : x;
                int _yPos = m_YInversion == -1 ?  1023 - y : y;

                // Each height pixel becomes one character with code 0–255. For example, red 0.5
                // gives 127. Columns are written x-major so that TranslateMapData can read them
                // back with one running counter.
                _MapData += (char)(int)(255 * m_HeightMap.GetPixel(_xPos, _yPos).r);
            }
            _FileOutput.Write(_MapData);
            _MapData = string.Empty;
        }
        _FileOutput.Write(NetworkCodes.MESSAGE_DELIMITER);
        string _CollisionData = m_CollsionField.GetLongLength(0).ToString() + NetworkCodes.MESSAGE_DELIMITER + m_CollsionField.GetLongLength(1) + NetworkCodes.MESSAGE_DELIMITER;
        _FileOutput.Write(_CollisionData);
        _CollisionData = string.Empty;
        // Refreshes the collision field from the texture before writing, so texture edits made
        // since loading are included. The texture must match the field's dimensions.
        for (int x = 0; x < m_CollisionMap.width; x++)
        {
            for (int y = 0; y < m_CollisionMap.height; y++)
            {
                m_CollsionField[x, y] = m_CollisionMap.GetPixel(x, y) == CollisionMapColor;
            }
        }

        for (int x = 0; x < m_HeightMap.width; x++)
        {
            for (int y = 0; y < m_HeightMap.height; y++)
            {
                int _xPos = m_XInversion == -1 ?  1023 - x : x;
                int _yPos = m_YInversion == -1 ?  1023 - y : y;

                // Blocked pixels are written as '1' and open pixels as '0', in the same x-major
                // order as the heights.
                _CollisionData += m_CollsionField[_xPos, _yPos] ? "1" : "0";
            }
            _FileOutput.Write(_CollisionData);
            _CollisionData = string.Empty;
        }
        // Each resource field becomes x,y,z,flag, where the flag is 1 for a gem field and 0
        // otherwise. No delimiter follows the last record.
        ResourceFieldSpawner[] _ResourceNodes = FindObjectsOfType(typeof(ResourceFieldSpawner)) as ResourceFieldSpawner[];
        Debug.LogError(_ResourceNodes.Length);
        _FileOutput.Write(NetworkCodes.MESSAGE_DELIMITER);
        _FileOutput.Write(_ResourceNodes.Length.ToString());
        _FileOutput.Write(NetworkCodes.MESSAGE_DELIMITER);
        for (int i = 0; i < _ResourceNodes.Length; i++)
        {
            // These coordinates use default ToString, not the invariant culture used for the
            // bounds. TranslateMapData does not read this section.
            _FileOutput.Write(_ResourceNodes[i].gameObject.transform.position.x + "," + _ResourceNodes[i].gameObject.transform.position.y + "," + _ResourceNodes[i].gameObject.transform.position.z + "," + Convert.ToInt16(_ResourceNodes[i].m_isGemField));
            if (i != _ResourceNodes.Length - 1)
            {
                _FileOutput.Write(NetworkCodes.MESSAGE_DELIMITER);
            }
        }

        // Rocks are written as x,y,z plus the collide radius from their TowerNode_Building
        // component. The separator after the count is written only when at least one rock exists.
        RockFlag[] _Rocks = FindObjectsOfType(typeof(RockFlag)) as RockFlag[];
        _FileOutput.Write(NetworkCodes.MESSAGE_DELIMITER);
        _FileOutput.Write(_Rocks.Length.ToString());
        if (_Rocks.Length > 0)
        {
            _FileOutput.Write(NetworkCodes.MESSAGE_DELIMITER);
        }
        for (int i = 0; i < _Rocks.Length; i++)
        {
            // Every object with RockFlag needs a TowerNode_Building, or GetComponent returns null
            // here.
            _FileOutput.Write(_Rocks[i].gameObject.transform.position.x + "," + _Rocks[i].gameObject.transform.position.y + "," + _Rocks[i].gameObject.transform.position.z + "," + _Rocks[i].gameObject.GetComponent<TowerNode_Building>().m_CollideRadius);
            if (i != _Rocks.Length - 1)
            {
                _FileOutput.Write(NetworkCodes.MESSAGE_DELIMITER);
            }
        }

        // Cows are written as position only. Unlike the rock section, the separator after the
        // count is always written.
        CowFlag[] _Cows = FindObjectsOfType(typeof(CowFlag)) as CowFlag[];
        _FileOutput.Write(NetworkCodes.MESSAGE_DELIMITER);
        _FileOutput.Write(_Cows.Length.ToString());
        _FileOutput.Write(NetworkCodes.MESSAGE_DELIMITER);
        for (int i = 0; i < _Cows.Length; i++)
        {
            _FileOutput.Write(_Cows[i].gameObject.transform.position.x + "," + _Cows[i].gameObject.transform.position.y + "," + _Cows[i].gameObject.transform.position.z);
            if (i != _Cows.Length - 1)
            {
                _FileOutput.Write(NetworkCodes.MESSAGE_DELIMITER);
            }
        }
        
        _FileOutput.Close();
        Debug.LogError("Finished Writing");
        // Reading the file back runs the same parse and path-grid build as the prebuilt-asset
        // path.
        yield return StartCoroutine(TranslateMapData(File.ReadAllText(JALVIBEXApplication.loadedLevelName + ".txt")));
        yield return null;
    }

    /// <summary>
    /// Parses the layout written by BuildMapData. Section 0–3 is the world bounds, 4–5 the height
    /// size, 6 the height characters, 7–8 the collision size and 9 the collision characters. Later
    /// sections are not read here. It replaces m_HeightMapData, m_TowerHeightMapData and
    /// m_CollsionField, and redraws the collision texture.
    /// </summary>
    private IEnumerator TranslateMapData(string a_MapData)
    {
        float _TimeLastTick = Time.realtimeSinceStartup;

        Debug.Log("Starting Reading.");

        string[] _DataContents = a_MapData.Split(NetworkCodes.MESSAGE_DELIMITER);
        if (_DataContents.Length > 2)
        {
            // The bounds are stored in EnvironmentHelper.m_WorldBounds. All world-to-grid
            // conversions in this class read from there.
            float _MapBoundsX = float.Parse(_DataContents[0], NumberStyles.Any, CultureInfo.InvariantCulture);
            float _MapBoundsY = float.Parse(_DataContents[1], NumberStyles.Any, CultureInfo.InvariantCulture);
            float _MapBoundsWidth = float.Parse(_DataContents[2], NumberStyles.Any, CultureInfo.InvariantCulture);
            float _MapBoundsHeight = float.Parse(_DataContents[3], NumberStyles.Any, CultureInfo.InvariantCulture);
            EnvironmentHelper.m_WorldBounds = new Rect(_MapBoundsX, _MapBoundsY, _MapBoundsWidth, _MapBoundsHeight);
            int _Width = Int32.Parse(_DataContents[4], NumberStyles.Any, CultureInfo.InvariantCulture);
            int _Height = Int32.Parse(_DataContents[5], NumberStyles.Any, CultureInfo.InvariantCulture);
            m_HeightMapData = new float[_Width, _Height];
            m_TowerHeightMapData = new float[_Width, _Height];
            int _Counter = 0;
            for (int x = 0; x < _Width; x++)
            {
                for (int y = 0; y < _Height; y++)
                {
                    // The character code over 255 gives a height in 0..1. For example, code 127
                    // gives about 0.498.
                    m_HeightMapData[x, y] = (int)_DataContents[6][_Counter] / 255f;
                    m_TowerHeightMapData[x, y] = 0;
                    _Counter += 1;

                    // Yields once about 1/60 s of real time has passed since the last yield, which
                    // spreads the parse over frames. The same check repeats in every loop that
                    // follows.
                    if (Time.realtimeSinceStartup - _TimeLastTick >= 1f / 60f)
                    {
                        yield return null;
                        _TimeLastTick = Time.realtimeSinceStartup;
                    }
                }
            }
            int _ColWidth = Int32.Parse(_DataContents[7], NumberStyles.Any, CultureInfo.InvariantCulture);
            int _ColHeight = Int32.Parse(_DataContents[8], NumberStyles.Any, CultureInfo.InvariantCulture);
            m_CollsionField = new bool[_ColWidth, _ColHeight];
            _Counter = 0;
            for (int x = 0; x < _ColWidth; x++)
            {
                for (int y = 0; y < _ColHeight; y++)
                {
                    // Any character other than '1' counts as open.
                    m_CollsionField[x, y] = _DataContents[9][_Counter] == '1';
                    _Counter += 1;
                    if (Time.realtimeSinceStartup - _TimeLastTick >= 1f / 60f)
                    {
                        yield return null;
                        _TimeLastTick = Time.realtimeSinceStartup;
                    }
                }
            }

            if (Time.realtimeSinceStartup - _TimeLastTick >= 1f / 60f)
            {
                yield return null;
                _TimeLastTick = Time.realtimeSinceStartup;
            }

            // An existing collision texture is reused, so it must already match the size in the
            // file or SetPixel writes fall outside it.
            if (m_CollisionMap == null)
            {
                m_CollisionMap = new Texture2D(_ColWidth, _ColHeight);
            }
            for (int x = 0; x < _ColWidth; x++)
            {
                for (int y = 0; y < _ColHeight; y++)
                {
                    m_CollisionMap.SetPixel(x, y, m_CollsionField[x, y] == true ? CollisionMapColor : new Color(0, 0, 0, 0));
                    if (Time.realtimeSinceStartup - _TimeLastTick >= 1f / 60f)
                    {
                        yield return null;
                        _TimeLastTick = Time.realtimeSinceStartup;
                    }
                }
            }
            // SetPixel changes only reach the GPU after Apply.
            m_CollisionMap.Apply();
        }        
        Debug.Log("Finished Reading");
        yield return null;
        // The path grid is built from the freshly parsed collision field.
        yield return StartCoroutine(CalculatePathGrid());
    }

    private void AddToFile(string a_MapData)
    {
    }

    /// <summary>
    /// Copies the red channel of every texture pixel into m_HeightMapData, and zeroes the tower
    /// heights at the texture's size. The work is done synchronously in one frame.
    /// </summary>
    private void TranslateHeightMap(Texture2D a_HeightMap)
    {
        m_HeightMapData = new float[a_HeightMap.width, a_HeightMap.height];
        m_TowerHeightMapData = new float[a_HeightMap.width, a_HeightMap.height];
        for (int x = 0; x < a_HeightMap.width; x++)
        {
            for (int y = 0; y < a_HeightMap.height; y++)
            {
                m_HeightMapData[x, y] = a_HeightMap.GetPixel(x, y).r;
                m_TowerHeightMapData[x, y] = 0;
            }
        }
    }

    /// <summary>
    /// Reduces the 1024×1024 collision field to a 256×256 byte matrix, and paints a 1024×1024
    /// texture that shows it.
    /// </summary>
    private IEnumerator CalculatePathGrid()
    {
        float _TimeLastTick = Time.realtimeSinceStartup;
        // A value of 1 means walkable and 0 means blocked. PaintTowerCollision relies on this
        // encoding when it flips cells.
        byte[,] m_PathingMatrix = new byte[256, 256];
        m_PathGrid = new Texture2D(1024, 1024);
        for (int x = 0; x < 256; x++)
        {
            for (int y = 0; y < 256; y++)
            {
                bool collisionFound = false;
                // Scans the 4×4 pixel block for the cell. Cell (2,3), for example, covers x 8–11
                // and y 12–15. The break leaves only the j loop, so the !collisionFound test skips
                // the remaining rows.
                for (int i = 0; i < 4; i++)
                {
                    int xPos = x * 4 + i;
                    if (!collisionFound)
                    {
                        for (int j = 0; j < 4; j++)
                        {
                            int yPos = y * 4 + j;
                            if (m_CollsionField[xPos, yPos])
                            {
                                collisionFound = true;
                                break;
                            }
                        }
                    }
                }

                // A single blocked pixel is enough to make the whole cell unwalkable.
                if (collisionFound)
                {
                    m_PathingMatrix[x, y] = 0;
                }
                else
                {
                    m_PathingMatrix[x, y] = 1;
                }

                // Redraws the same block in the path texture. Each cell's first row and column
                // become a dark line with alpha 180, which draws grid lines every 4 pixels. The
                // remaining 3×3 is the collision colour or clear.
                for (int i = 0; i < 4; i++)
                {
                    int xPos = x * 4 + i;
                    for (int j = 0; j < 4; j++)
                    {
                        int yPos = y * 4 + j;
                        if (i == 0 || j == 0)
                        {
                            m_PathGrid.SetPixel(xPos, yPos, new Color32(0x00, 0x00, 0x00, 0xB4));
                        }
                        else if (collisionFound)
                        {
                            m_PathGrid.SetPixel(xPos, yPos, CollisionMapColor);
                        }
                        else
                        {
                            m_PathGrid.SetPixel(xPos, yPos, new Color(0, 0, 0, 0));
                        }
                    }
                }
                if (Time.realtimeSinceStartup - _TimeLastTick >= 1f / 60f)
                {
                    yield return null;
                    _TimeLastTick = Time.realtimeSinceStartup;
                }
            }
        }
        yield return null;
        // Apply is not called here. The texture reaches the GPU only when ApplyStuffYo runs.
        if (m_PathManager != null)
        {
            m_PathManager.Initialize(m_PathingMatrix);
        }
        else
        {
            Debug.LogError("Pathing manager not found");
        }
    }

    /// <summary>
    /// Colours the 4×4 texture block of each pathing cell, keeping the dark grid line on the
    /// block's first row and column. Callers must run ApplyStuffYo to see the change.
    /// </summary>
    public void PaintPath(List<Point> a_PathPoints, Color32 m_PathColor)
    {
        for (int i = 0; i < a_PathPoints.Count; i++)
        {
            Point a_N = a_PathPoints[i];
            for (int X = 0; X < 4; X++)
            {
                int PX = a_N.X * 4 + X;
                for (int Y = 0; Y < 4; Y++)
                {
                    int PY = a_N.Y * 4 + Y;
                    // Keeps the grid-line pixels identical to the ones drawn by CalculatePathGrid.
                    if (X == 0 || Y == 0)
                    {
                        m_PathGrid.SetPixel(PX, PY, new Color32(0x00, 0x00, 0x00, 0xB4));
                    }
                    else
                    {
                        m_PathGrid.SetPixel(PX, PY, m_PathColor);
                    }
                }
            }
        }
    }
    /// <summary>
    /// Fills every pixel of each cell's 4×4 block, including the grid-line row and column. The
    /// outer loop repeats the same fill Count times, which leaves the same result as a single pass.
    /// </summary>
    public void PaintPathNormal(List<Point> a_PathPoints, Color32 m_PathColor)
    {
        for (int i = 0; i < a_PathPoints.Count; i++)
        {
            foreach (Point a_N in a_PathPoints)
            {
                for (int X = 0; X < 4; X++)
                {
                    int PX = a_N.X * 4 + X;
                    for (int Y = 0; Y < 4; Y++)
                    {
                        int PY = a_N.Y * 4 + Y;
                        m_PathGrid.SetPixel(PX, PY, m_PathColor);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Puts the path texture on the overlay's material and uploads pending SetPixel changes.
    /// Nothing happens when no overlay is assigned.
    /// </summary>
    public void ApplyStuffYo()
    {
        if (mapOverlay != null)
        {
            mapOverlay.GetComponent<Renderer>().material.mainTexture = m_PathGrid;
            m_PathGrid.Apply();
        }
    }

    /// <summary>
    /// Single-cell form of the fill above: the whole 4×4 block is painted, grid lines included.
    /// </summary>
    public void PaintPathNormal(Point a_Node, Color32 m_PathColor)
    {
        for (int X = 0; X < 4; X++)
        {
            int PX = a_Node.X * 4 + X;
            for (int Y = 0; Y < 4; Y++)
            {
                int PY = a_Node.Y * 4 + Y;
                m_PathGrid.SetPixel(PX, PY, m_PathColor);
            }
        }
    }

    /// <summary>
    /// Marks or clears a footprint of collision-field pixels. Each pixel maps to pathing cell (X/4,
    /// Y/4). For example, pixel (13,6) maps to cell (3,1), whose 1D index is 3 + 1 × m_GridX. The
    /// method returns neighbour cells of newly blocked cells only when a_FindVacancies is set, and
    /// an empty list otherwise.
    /// </summary>
    public List<Point> PaintTowerCollision(List<Point> a_CollisionPointMap, bool a_Enabled, bool a_FindVacancies = false, float a_Height = 0f)
    {
        List<Point> _SpawnedPath = new List<Point>();
        List<Point> _Vacancies = new List<Point>();
        if (a_CollisionPointMap != null)
        {
            foreach (Point _Point in a_CollisionPointMap)
            {
                // Every pixel is written, even when its cell was already in the requested state.
                m_CollsionField[_Point.X, _Point.Y] = a_Enabled;
                // Tower height is stored only while enabled, and clearing resets it to 0.
                m_TowerHeightMapData[_Point.X, _Point.Y] = a_Enabled ? a_Height : 0;
                // Convert.ToByte(true) is 1, so when enabling, this matches cells that are still
                // walkable. Each cell therefore flips only once per call, even though up to 16
                // pixels share it.
                if (m_PathManager.m_PathingMatrixGround[_Point.X / 4, _Point.Y / 4] == Convert.ToByte(a_Enabled))
                {
                    m_PathManager.m_PathingMatrixGround[_Point.X / 4, _Point.Y / 4] = (byte)Convert.ToByte(!a_Enabled);
                    // The flat array must stay in step with the 2D matrix, using row length
                    // m_GridX.
                    m_PathManager.m_PathingMatrixGround1D[_Point.X / 4 + (_Point.Y / 4) * m_PathManager.m_GridX] = (byte)Convert.ToByte(!a_Enabled);

                    // Only cells blocked by this call are collected, and they become the base for
                    // the vacancy search.
                    if (a_Enabled)
                    {
                        _SpawnedPath.Add(new Point(_Point.X / 4, _Point.Y / 4));
                    }
                    else
                    {
                        _SpawnedPath.Remove(new Point(_Point.X / 4, _Point.Y / 4));
                    }

                    m_PathManager.m_PathingMatrixGround[_Point.X / 4, _Point.Y / 4] = (byte)Convert.ToByte(!a_Enabled);
                    m_PathManager.m_PathingMatrixGround1D[_Point.X / 4 + (_Point.Y / 4) * m_PathManager.m_GridX] = (byte)Convert.ToByte(!a_Enabled);
                }
                // Every touched cell's region is marked dirty, whether or not its walkable byte
                // changed.
                PathingManager.m_Instance.m_Regions.MarkAsDirty(new Point(_Point.X / 4, _Point.Y / 4));
            }
        }
        // Collects the eight neighbours of every cell blocked by this call that are not themselves
        // in that set. Neighbours shared by two blocked cells appear twice, and the result may
        // include cells off the grid or cells blocked by other objects.
        if (a_FindVacancies)
        {
            for (int i = 0; i < _SpawnedPath.Count; i++)
            {
                for (int j = 0; j < 8; j++)
                {
                    Point _InPoint = new Point(_SpawnedPath[i].X + mDirection[j, 0], _SpawnedPath[i].Y + mDirection[j, 1]);
                    if (!_SpawnedPath.Contains(_InPoint))
                    {
                        _Vacancies.Add(_InPoint);
                    }
                }
            }
        }
        return _Vacancies;
    }
    /// <summary>
    /// Raises or lowers height samples by a_Height, with no clamping. Lowering a sample of 0.1 by
    /// 0.3 leaves -0.2.
    /// </summary>
    public void PaintHeight(List<Point> a_HeightPointMap, float a_Height, bool a_Add)
    {
        if (a_HeightPointMap != null)
        {
            foreach (Point _Point in a_HeightPointMap)
            {
                m_HeightMapData[_Point.X, _Point.Y] += a_Add ? a_Height : -a_Height;
            }
        }
    }
    /// <summary>
    /// Sizes the collision field to the collision texture and marks each pixel whose colour equals
    /// CollisionMapColor.
    /// </summary>
    private IEnumerator LoadUpCollisionField()
    {
        float _TimeLastTick = Time.realtimeSinceStartup;
        m_CollsionField = new bool[m_CollisionMap.width, m_CollisionMap.height];
        for (int x = 0; x < m_CollisionMap.width; x++)
        {
            for (int y = 0; y < m_CollisionMap.height; y++)
            {
                m_CollsionField[x, y] = m_CollisionMap.GetPixel(x, y) == CollisionMapColor;
                if (Time.realtimeSinceStartup - _TimeLastTick >= 1f / 60f)
                {
                    yield return null;
                    _TimeLastTick = Time.realtimeSinceStartup;
                }
            }
        }
    }

    /// <summary>
    /// Rebuilds the collision texture and field by raycasting downward over the world bounds.
    /// Pixels whose ray hits the illegal-placement layer are marked blocked.
    /// </summary>
    public IEnumerator GenerateCollisionMap(int a_Width, int a_Height)
    {
        float _TimeLastTick = Time.realtimeSinceStartup;
        m_CollisionMap = new Texture2D(a_Width, a_Height);
        m_CollsionField = new bool[a_Width, a_Height];
        for (int x = 0; x < a_Width; x++)
        {
            for (int y = 0; y < a_Height; y++)
            {
                // Pixel to world mapping uses x + bounds.x and y - bounds.y. With bounds (-87.5,
                // 87.5, 175, 175) and a size of 1024, pixel (512,512) maps to world (0, 0).
                float xPoint = ((float)x / (float)a_Width) * EnvironmentHelper.m_WorldBounds.width + (EnvironmentHelper.m_WorldBounds.x);
                float yPoint = ((float)y / (float)a_Height) * EnvironmentHelper.m_WorldBounds.height - (EnvironmentHelper.m_WorldBounds.y);

                // Rays start at height 20 and travel 35 units down, so only geometry between y =
                // 20 and y = -15 is detected.
                if (Physics.Raycast(new Vector3(xPoint, 20f, yPoint), Vector3.down, out hit, 35f, 1 << LayerMask.NameToLayer("SIEGECOM_IllegalBuildPlacement")))
                {
                    m_CollisionMap.SetPixel(x, y, CollisionMapColor);
                    m_CollsionField[x, y] = true;
                }
                else
                {
                    m_CollisionMap.SetPixel(x, y, new Color32(0x00, 0x00, 0x00, 0x00));
                    m_CollsionField[x, y] = false;
                }
                if (Time.realtimeSinceStartup - _TimeLastTick >= 1f / 60f)
                {
                    yield return null;
                    _TimeLastTick = Time.realtimeSinceStartup;
                }
            }
        }
        m_CollisionMap.Apply();
    }
    /// <summary>
    /// Samples ground height over the world bounds, centred on the origin, into a greyscale
    /// texture. It then saves a PNG named after the level into the working directory.
    /// </summary>
    public IEnumerator GenerateHeightMap(int a_Width, int a_Height)
    {
        float _TimeLastTick = Time.realtimeSinceStartup;
        m_HeightMap = new Texture2D(a_Width, a_Height);
        float[,] m_heightmapFloat = new float[a_Width, a_Height];
        for (int x = 0; x < a_Width; x++)
        {
            for (int y = 0; y < a_Height; y++)
            {
                float xPoint = ((float)x / (float)a_Width) * EnvironmentHelper.m_WorldBounds.width - EnvironmentHelper.m_WorldBounds.width / 2f;
                float yPoint = ((float)y / (float)a_Height) * EnvironmentHelper.m_WorldBounds.height - EnvironmentHelper.m_WorldBounds.height / 2f;
                if (Physics.Raycast(new Vector3(xPoint, 20f, yPoint), Vector3.down, out hit, 35f, 1 << LayerMask.NameToLayer("Ground")))
                {
                    // Maps the hit depth to 0..1. A hit at world y = 0 is 20 units down, giving
                    // 15/35 ≈ 0.43. Missed pixels keep the texture's default colour.
                    float distance = (35 - hit.distance) / 35f;
                    m_HeightMap.SetPixel(x, y, new Color(distance, distance, distance, 1f));
                    m_heightmapFloat[x, y] = distance;
                }
                if (Time.realtimeSinceStartup - _TimeLastTick >= 1f / 60f)
                {
                    yield return null;
                    _TimeLastTick = Time.realtimeSinceStartup;
                }

            }
        }
        m_HeightMap.Apply();
        File.WriteAllBytes(String.Format("HeightMap{0}.png", JALVIBEXApplication.loadedLevelName), m_HeightMap.EncodeToPNG());
    }
    /// <summary>
    /// Returns world height at world x/z as the stored sample, optionally with tower height added.
    /// A position outside the grid returns 6.
    /// </summary>
    public float GetHeightPosition(float xPos, float yPos, bool a_UseTowerHeight = true)
    {
        // The index is mirrored: x = +width/2 gives 0 and x = -width/2 gives the full width, which
        // falls out of range. With a 175 world width and a 1024 map, x = 0 gives 512. The size
        // comes from the collision map, so it assumes both maps share dimensions.
        int _xPoint = Mathf.RoundToInt(m_CollisionMap.width - ((xPos + (EnvironmentHelper.m_WorldBounds.width / 2f)) / EnvironmentHelper.m_WorldBounds.width) * m_CollisionMap.width);
        int _yPoint = Mathf.RoundToInt(m_CollisionMap.height - ((yPos + (EnvironmentHelper.m_WorldBounds.height / 2f)) / EnvironmentHelper.m_WorldBounds.height) * m_CollisionMap.height);
        if (_xPoint >= m_HeightMapData.GetLength(0) || _xPoint < 0 || _yPoint >= m_HeightMapData.GetLength(1) || _yPoint < 0)
        {
            return 6f;
        }
        // Inverts GenerateHeightMap's encoding. With h = (35 - d)/35, h × 35 - 15 equals 20 - d,
        // the world y of the hit.
        return m_HeightMapData[_xPoint, _yPoint] * 35f - 15f + (a_UseTowerHeight ? m_TowerHeightMapData[_xPoint, _yPoint] : 0);
    }
    void Update()
    {
    }

    /// <summary>
    /// The m_CollisionMapping flag makes repeated enable or disable calls do nothing.
    /// </summary>
    public void EnableCollisionPainter()
    {
        if (!m_CollisionMapping)
        {
            mapOverlay.SetActive(true);
            m_CollisionMapping = true;
        }
    }

    public void DisableCollisionPainter()
    {
        if (m_CollisionMapping)
        {
            mapOverlay.SetActive(false);
            m_Mouse1Down = false;
            m_CollisionMapping = false;
        }
    }

    /// <summary>
    /// Clears the flag that CheckCollision sets on a failed check, so callers reset it before a
    /// batch of checks.
    /// </summary>
    public void StartCollisionDetection()
    {
        m_CollisionFound = false;
    }
    /// <summary>
    /// Writes a_CollisionState into a rotated square of collision pixels around the transform's
    /// x/z. Its side is the pixels-per-world-unit ratio, not a_radius. The texture is not updated.
    /// </summary>
    public void PaintToCollisionField(Transform a_Position, Vector2 a_radius, float rotation_, bool a_CollisionState)
    {
        // Reverses the angle so it matches the flipped pixel axes produced by the mirrored
        // world-to-pixel mapping.
        rotation_ = 360f - rotation_;

        // Pixels per world unit on each axis. A 1024 map over 175 units gives about 5.85.
        Vector2 _CalculatedRadius = new Vector2(m_CollisionMap.width / EnvironmentHelper.m_WorldBounds.width, m_CollisionMap.height / EnvironmentHelper.m_WorldBounds.height);
        float xPoint = m_CollisionMap.width - ((a_Position.position.x + (EnvironmentHelper.m_WorldBounds.width / 2f)) / EnvironmentHelper.m_WorldBounds.width) * m_CollisionMap.width;
        float yPoint = m_CollisionMap.height - ((a_Position.position.z + (EnvironmentHelper.m_WorldBounds.height / 2f)) / EnvironmentHelper.m_WorldBounds.height) * m_CollisionMap.height;
        float cosA = Mathf.Cos(rotation_ * Mathf.Deg2Rad);
        float sinA = Mathf.Sin(rotation_ * Mathf.Deg2Rad);

        for (int x = 0; x < Mathf.CeilToInt(_CalculatedRadius.x); x++)
        {
            for (int y = 0; y < Mathf.CeilToInt(_CalculatedRadius.y); y++)
            {
                // Both axes are centred with the x ratio.
                float newXPos = xPoint + x - _CalculatedRadius.x / 2;
                float newYPos = yPoint + y - _CalculatedRadius.x / 2;
                // apply transformations
                float transformedX = cosA * (xPoint - newXPos) - sinA * (yPoint - newYPos) + xPoint;
                float transformedY = sinA * (xPoint - newXPos) + cosA * (yPoint - newYPos) + yPoint;
                // Rotated positions are rounded to the nearest pixel, so some pixels may be
                // written twice and others skipped.
                int _PaintX = Mathf.RoundToInt(transformedX);
                int _PaintY = Mathf.RoundToInt(transformedY);
                // Samples that fall outside the field are skipped rather than clamped.
                if (_PaintX < 0 || _PaintX >= m_CollsionField.GetLength(0) || _PaintY < 0 || _PaintY >= m_CollsionField.GetLength(1))
                {
                    continue;
                }
                m_CollsionField[_PaintX, _PaintY] = a_CollisionState;
            }
        }
    }
    /// <summary>
    /// Retrieve the positions that still overlap after the parent has moved
    /// </summary>
    /// <param name="xOrigin">World X Position</param>
    /// <param name="zOrigin">World Y Position</param>
    /// <param name="a_Radius">Unit Size</param>
    /// <param name="a_Rotation">Yaw</param>
    /// <param name="a_ParentCollider">Parent Collisions</param>
    /// <param name="a_IgnoreOtherCollisions">If other collisions on the same parent should be ignored</param>
    /// <returns></returns>
    public List<Point> CheckCollision(float xOrigin, float zOrigin, Vector2 a_Radius, float a_Rotation, List<Point> a_ParentCollider, bool a_IgnoreOtherCollisions = false)
    {
        // Tests a rotated rectangle of collision pixels, a_Radius world units in size. Pixels
        // already owned by a_ParentCollider are not tested.
        List<Point> _NewCollisionPoints = new List<Point>();
        // Pixels per world unit. A 1024 map over 175 units gives about 5.85, so an a_Radius of
        // (2,2) covers ceil(11.7) = 12 × 12 samples.
        Vector2 _CalculatedRadius = new Vector2(m_CollisionMap.width / EnvironmentHelper.m_WorldBounds.width, m_CollisionMap.height / EnvironmentHelper.m_WorldBounds.height);
        float xPoint = m_CollisionMap.width - ((xOrigin + (EnvironmentHelper.m_WorldBounds.width / 2f)) / EnvironmentHelper.m_WorldBounds.width) * m_CollisionMap.width;
        float yPoint = m_CollisionMap.height - ((zOrigin + (EnvironmentHelper.m_WorldBounds.height / 2f)) / EnvironmentHelper.m_WorldBounds.height) * m_CollisionMap.height;
        // The negated cosine mirrors the rotation to match the flipped pixel axes.
        float cosA = Mathf.Cos(a_Rotation * Mathf.PI / 180) * -1;
        float sinA = Mathf.Sin(a_Rotation * Mathf.PI / 180);

        // The y loop runs over the y ratio, but the offset on the next lines centres with the x
        // ratio.
        for (int x = 0; x < Mathf.CeilToInt(a_Radius.x * _CalculatedRadius.x); x++)
        {
            for (int y = 0; y < Mathf.CeilToInt(a_Radius.y * _CalculatedRadius.y); y++)
            {
                //Multiply the a_Radius by the array scalar provider
                //_CalculatedRadius.x/Y represents the amount of pixels per metre of the Collision Map
                float newXPos = xPoint + x - (a_Radius.x * _CalculatedRadius.x) / 2;
                float newYPos = yPoint + y - (a_Radius.y * _CalculatedRadius.x) / 2;
                // apply transformations
                int transformedX = Mathf.RoundToInt(cosA * (xPoint - newXPos) - sinA * (yPoint - newYPos) + xPoint);
                int transformedY = Mathf.RoundToInt(sinA * (xPoint - newXPos) + cosA * (yPoint - newYPos) + yPoint);
                Point _Node = new Point(transformedX, transformedY);
                // Pixels the parent already occupies are accepted without a test, so a moving
                // object never collides with its own old footprint.
                if (a_ParentCollider == null || (a_ParentCollider != null && !a_ParentCollider.Contains(_Node)))
                {
                    // Positions off the grid count as collisions, as do blocked pixels.
                    if (transformedX >= m_CollsionField.GetLength(0) || transformedX < 0 || transformedY >= m_CollsionField.GetLength(1) || transformedY < 0 || m_CollsionField[transformedX, transformedY])
                    {
                        // In ignore mode a colliding pixel is dropped from the result instead of
                        // failing the whole check.
                        if (a_IgnoreOtherCollisions)
                        {
                            continue;
                        }
                        m_CollisionFound = true;
                        return null;
                    }
                }
                // Rounding can produce the same point more than once, so the list may hold
                // duplicates.
                _NewCollisionPoints.Add(_Node);
            }
        }
        // Returns every pixel covered by the footprint, or null when any unowned pixel collided,
        // in which case m_CollisionFound is set.
        return _NewCollisionPoints;
    }

    /// <summary>
    /// Returns a list of the points that are currently being occupied by the object being spawned.
    /// </summary>
    /// <param name="a_Position">Transform of the object</param>
    /// <param name="a_radius">Footreach of the combined GO's</param>
    /// <param name="rotation_">Rotation angle of the object</param>
    /// <param name="a_ParentCollider">All Points your object is currently occupying</param>
    /// <returns></returns>
    public List<Point> CheckCollision(Transform a_Position, Vector2 a_radius, float rotation_, List<Point> a_ParentCollider)
    {
        // Same test as the overload above, but it takes x/z from a transform and has no ignore
        // mode.
        List<Point> _NewCollisionPoints = new List<Point>();
        // The angle is reversed before the negated cosine is applied, unlike the float overload,
        // so the same yaw rotates the other way here.
        rotation_ = 360f - rotation_;
        Vector2 _CalculatedRadius = new Vector2(m_CollisionMap.width / EnvironmentHelper.m_WorldBounds.width, m_CollisionMap.height / EnvironmentHelper.m_WorldBounds.height);
        float xPoint = m_CollisionMap.width - ((a_Position.position.x + (EnvironmentHelper.m_WorldBounds.width / 2f)) / EnvironmentHelper.m_WorldBounds.width) * m_CollisionMap.width;
        float yPoint = m_CollisionMap.height - ((a_Position.position.z + (EnvironmentHelper.m_WorldBounds.height / 2f)) / EnvironmentHelper.m_WorldBounds.height) * m_CollisionMap.height;
        // Uses System.Math double trig, then narrows to float.
        float cosA = (float)System.Math.Cos(rotation_ * System.Math.PI / 180) * -1;
        float sinA = (float)System.Math.Sin(rotation_ * System.Math.PI / 180);
        for (int x = 0; x < Mathf.CeilToInt(a_radius.x * _CalculatedRadius.x); x++)
        {
            for (int y = 0; y < Mathf.CeilToInt(a_radius.y * _CalculatedRadius.y); y++)
            {
                //Multiply the a_Radius by the array scalar provider
                //_CalculatedRadius.x/Y represents the amount of pixels per metre of the Collision Map
                float newXPos = xPoint + x - (a_radius.x * _CalculatedRadius.x) / 2;
                float newYPos = yPoint + y - (a_radius.y * _CalculatedRadius.x) / 2;
                // apply transformations
                int transformedX = Mathf.RoundToInt(cosA * (xPoint - newXPos) - sinA * (yPoint - newYPos) + xPoint);
                int transformedY = Mathf.RoundToInt(sinA * (xPoint - newXPos) + cosA * (yPoint - newYPos) + yPoint);
                Point _Node = new Point(transformedX, transformedY);
                // Own footprint pixels skip the test, exactly as in the other overload.
                if (a_ParentCollider == null || (a_ParentCollider != null && !a_ParentCollider.Contains(_Node)))
                {
                    // The first colliding pixel sets m_CollisionFound and ends the check with
                    // null.
                    if (transformedX >= m_CollsionField.GetLength(0) || transformedX < 0 || transformedY >= m_CollsionField.GetLength(1) || transformedY < 0 || m_CollsionField[transformedX, transformedY])
                    {
                        m_CollisionFound = true;
                        return null;
                    }
                }
                _NewCollisionPoints.Add(_Node);
            }
        }
        return _NewCollisionPoints;
    }
    /// <summary>
    /// Paints a filled disc into the collision texture and sets the matching field entries. The
    /// texture is not applied.
    /// </summary>
    public void DrawCircle(int x_, int y_, int radius_, Color a_PaintColor)
    {
        for (int x = -radius_; x < radius_; x++)
        {
            // Half-height of the column at offset x. With a radius of 3, x = 0 gives rows -3..2,
            // while x = -3 gives 0 rows.
            int height = (int)Mathf.Sqrt(radius_ * radius_ - x * x);

            for (int y = -height; y < height; y++)
            {
                // Pixels outside the texture are clipped, and the texture bounds are assumed to
                // equal the field bounds.
                if (x + x_ >= 0 && x + x_ <= m_CollisionMap.width - 1 && y + y_ >= 0 && y + y_ <= m_CollisionMap.height - 1)
                {
                    m_CollisionMap.SetPixel(x + x_, y + y_, a_PaintColor);
                    // Only the exact collision colour blocks pixels, and any other colour clears
                    // them.
                    if (a_PaintColor == CollisionMapColor)
                    {
                        m_CollsionField[x + x_, y + y_] = true;
                    }
                    else
                    {
                        m_CollsionField[x + x_, y + y_] = false;
                    }
                }
            }
        }
    }
    /// <summary>
    /// Switches the camera between its full mask, saved in Start, and a view showing only the
    /// Ground and Water layers.
    /// </summary>
    public void ToggleSceneAssets(bool a_ToggleState)
    {
        if (a_ToggleState)
        {
            m_Camera.cullingMask = m_CameraCullingMask;
        }
        else
        {
            // The two layer bits are ORed, so the camera renders both layers together.
            m_Camera.cullingMask = 1 << LayerMask.NameToLayer("Ground") | 1 << LayerMask.NameToLayer("Water");
        }
    }
}
