/*
 * Keeps the ground pathing grid as a 2D array and a flat 1D copy, in which 0 is closed, 1 is open
 * and 2 is occupied. It also queues path requests and passes them one at a time to a
 * JALVIBEXPathfinder. Awake publishes m_Instance and starts the request loop, and Initialize then
 * takes the grid and builds the flat copy, the region manager and the pathfinder. MoveToPosition
 * and TogglePositionState write to both grids. Paths can also be encoded into a compact direction
 * string and decoded back.
 */
using UnityEngine;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Text;

public class PathingManager : MonoBehaviour
{
	public JALVIBEXPathfinder m_TestPathfinder;
	public RegionManager m_Regions;
	public byte[,] m_PathingMatrixGround;
	public byte[] m_PathingMatrixGround1D;
	public byte[,] m_RegionMatrix;
	public int m_GridX;
	public int m_GridY;
	public int m_GridLogY2;

	private bool m_GettingPath;
	public static bool m_ShowLocalPaths;

	/// <summary>
	/// Map a cell-array object to its building, unit or resource. byte[,] keys compare by
	/// reference, so a lookup needs the exact array instance.
	/// </summary>
	public Dictionary<byte[,], TowerNode_Building> m_BuildingReferences = new Dictionary<byte[,], TowerNode_Building>();
	public Dictionary<byte[,], UnitAI> m_UnitReferences = new Dictionary<byte[,], UnitAI>();
    public Dictionary<byte[,], EnvironmentResources> m_ResourceReferences = new Dictionary<byte[,], EnvironmentResources>();

	private Queue<PathRequest> m_PathRequestQue = new Queue<PathRequest>();
	/// <summary>
	/// The eight neighbour offsets. An entry's index is the single digit used for that direction in
	/// path strings.
	/// </summary>
	private sbyte[,] DIRECTIONS = new sbyte[,] { { 0, 1 }, { 1, 0 }, { 0, -1 }, { -1, 0 }, { 1, 1 }, { 1, -1 }, { -1, 1 }, { -1, -1 } };


    private Queue<PathRequest> m_AbstractPathRequestQue = new Queue<PathRequest>();

    /// <summary>
    /// Set by Awake or by the editor menu item; other scripts reach the manager through it.
    /// </summary>
    public static PathingManager m_Instance = null;

    [ContextMenu("SetupInstance")]
    public void InitializeInEditor()
    {
        m_Instance = this;
    }

	public void Initialize(byte[,] a_PathingMatrixGround)
	{
		m_PathingMatrixGround = a_PathingMatrixGround;
        // Holds a region id per cell and is fixed at 256 by 256 whatever the grid size.
        // CheckRegion reads it.
        m_RegionMatrix = new byte[256, 256];

        m_GridX = m_PathingMatrixGround.GetUpperBound(0) + 1;
		m_GridY = m_PathingMatrixGround.GetUpperBound(1) + 1;
		// Integer log2 of the Y size, used as a bit shift by PointToGridValue.
		m_GridLogY2 = (int)Mathf.Log(m_GridY, 2);

		m_PathingMatrixGround1D = new byte[ m_GridX * m_GridY ];

		for( int _X = 0; _X < a_PathingMatrixGround.GetLength(0); _X++ )
		{
			for( int _Y = 0; _Y < a_PathingMatrixGround.GetLength(1); _Y++ )
			{
				// In the flat copy, cell (x,y) sits at x + y * m_GridX. On a 4-wide grid, (1,2) is
				// index 9.
				m_PathingMatrixGround1D[ _X + _Y * m_GridX ] = m_PathingMatrixGround[ _X, _Y ];
			}
		}

		m_Regions = new RegionManager( m_PathingMatrixGround1D, 16 );

		m_TestPathfinder = new JALVIBEXPathfinder( m_PathingMatrixGround1D, m_GridX, m_GridY );
		// Starts the pathfinder's own coroutine on this MonoBehaviour.
		StartCoroutine( m_TestPathfinder.FindPathSlow() );
	}

	public bool CheckRegion(Point a_From, Point a_To)
	{
		if (m_RegionMatrix[a_From.X, a_From.Y] == m_RegionMatrix[a_To.X, a_To.Y])
		{
			return true;
		}
		else
		{
			return false;
		}
	}

	public bool VerifyPathableState(Point a_Target)
	{
		// True only for 1, which means open; 0 is closed and 2 is occupied.
		return m_PathingMatrixGround[a_Target.X, a_Target.Y] == 1;
	}

	public bool CheckClosedState(Point a_Target)
	{
        // Logs any out-of-range coordinate before the lookup.
        if( m_PathingMatrixGround.GetLength(0) <= a_Target.X )
        {
            Debug.LogError( a_Target.X );
        }

        if( m_PathingMatrixGround.GetLength(1) <= a_Target.Y )
        {
            Debug.LogError( a_Target.Y );
        }

		return m_PathingMatrixGround[a_Target.X, a_Target.Y] == 0;
	}



	void Awake()
	{
		m_Instance = this;
		StartCoroutine( PathUpdater() );

	}

	public void RequestPath( Point a_Start, Point a_End, Action<System.Collections.Generic.List<Point>> a_CallBack)
	{
        m_PathRequestQue.Enqueue(new PathRequest (a_Start, a_End, a_CallBack ) );
    }

	private IEnumerator PathUpdater()
	{
		while(true)
		{
			yield return null;

			// Hands over at most one request per frame, in first-in-first-out order, and only
			// while the pathfinder is not searching. The queue count is checked first, so
			// m_TestPathfinder is read only once something is queued.
			if( m_PathRequestQue.Count > 0 && m_GettingPath == false && m_TestPathfinder.m_Searching == false )	
			{
				m_GettingPath = false;
				PathRequest _Request = m_PathRequestQue.Dequeue();
				
				m_TestPathfinder.AddRequest( _Request );
			}
		}
	}
		
	public List<Point> GetPath(Point a_Start, Point a_End, bool a_Ground, bool a_Hostile)
	{
		// Searches synchronously. An empty result is returned as null, so callers only need to
		// test for null.
		List<Point> _ShortestPath = m_TestPathfinder.FindPath( a_Start, a_End );
		
		if( _ShortestPath == null || _ShortestPath.Count == 0)
		{
			return null;
		}

		return _ShortestPath;
	}

	public void GetPathSlow(Point a_Start, Point a_End, bool a_Ground, Action<List<Point>> a_Callback)
	{
	}

	public List<Point> MoveToPosition(int a_NewXPos, int a_NewYPos, int a_OldXPos, int a_OldYPos)
	{
		List<Point> _RegionSurroundingPoints = new List<Point>();
		
		// The move happens only if the new cell is open: the old cell becomes 1 and the new one 2,
		// in both grids. The in-bounds neighbours of the new cell are returned either way, eight
		// in the interior and three at a corner.
		if ( m_PathingMatrixGround[a_NewXPos, a_NewYPos] == (byte)1)
		{
			m_PathingMatrixGround[a_OldXPos, a_OldYPos] = 1;
			m_PathingMatrixGround[a_NewXPos, a_NewYPos] = 2;

            m_PathingMatrixGround1D[ a_OldXPos + a_OldYPos * m_GridX ] = 1;
            m_PathingMatrixGround1D[ a_NewXPos + a_NewYPos * m_GridX ] = 2;
		}
		
		for (int _X = -1; _X <= 1; _X++)
		{
			for (int _Y = -1; _Y <= 1; _Y++)
			{
				if (_X == 0 && _Y == 0)
				{
					continue;
				}

				int _NewX = a_NewXPos + _X;
				int _NewY = a_NewYPos + _Y;

				if ( (_NewX) < m_PathingMatrixGround.GetLength(0) 
					&& 
					(_NewX) >= 0 
					&& 
					(_NewY) < m_PathingMatrixGround.GetLength(1) 
					&& 
					(_NewY) >= 0
					)
				{
					_RegionSurroundingPoints.Add( new Point ( _NewX, _NewY) );
				}
			}
		}
		
		return _RegionSurroundingPoints;
	}

	public bool CheckCollisionBetweenPoints(Point a_PointA, Point a_PointB, System.Collections.Generic.List<Point> a_IgnorePoints)
	{
		int _DistX = Mathf.Abs(a_PointB.X - a_PointA.X);
		int _DistY = Mathf.Abs(a_PointB.Y - a_PointA.Y);
		int _PointX = a_PointA.X;
		int _PointY = a_PointA.Y;
		// Walks an integer line, stepping in X or Y on each iteration (never diagonally) over 1 +
		// dx + dy cells. The first five cells are never tested, so a walk from (0,0) to (3,1)
		// visits five cells with _Count 0 to 4 and never reports a block.
		int _DirOne = 1 + _DistX + _DistY;
		int _DirTwo = a_PointB.X > a_PointA.X ? 1 : -1;
		int _DirThree = a_PointB.Y > a_PointA.Y ? 1 : -1;
		int _Error = _DistX - _DistY;
		int _Count = 0;
		
		_DistX *= 2;
		_DistY *= 2;

		for(; _DirOne > 0; _DirOne--)
		{	
			if( m_PathingMatrixGround1D[ _PointX + _PointY * m_GridX ] == 0 && _Count > 4 )
			{	
				Debug.LogWarning("Path Blocked");
				return true;
			}
			
			if(_Error > 0)
			{
				_PointX = _PointX + _DirTwo;
				_Error = _Error - _DistY;
			}
			else
			{
				_PointY = _PointY + _DirThree;
				_Error = _Error + _DistX;
			}

			_Count++;
		}

		return false;
	}

	public string ConvertPathToPathString( List<Point> a_Path )
	{
		// The first cell is written as "x+y=", then each straight run as a direction index
		// followed by its step count, with runs joined by "-". For (3,4),(3,5),(3,6),(4,6) the
		// result is 3+4= then the index for (0,1) with 2, then the index for (1,0) with 1. Cyan
		// debug lines mark each turn and the end.
		StringBuilder _Path = new StringBuilder();
		string _SegmentChar = "-";
		string _Origin = "=";

		int _SegmentCount = 0;
		Point _OldPoint = null;
		Point _NewPoint = null;


		for(int i = 0; i < a_Path.Count; i++ )
		{			
			if(i != 0)
			{
				_SegmentCount++;
			}

			// The last run is written here, with no trailing separator.
			if( i == a_Path.Count-1 )
			{
				Vector3 sad = EnvironmentHelper.ConvertMatrixPointToWorldPoint( a_Path[i] );
				Debug.DrawLine( sad, sad + Vector3.up * 100f, Color.cyan, 10f );
				
				_Path.Append( GetDirectionString( _OldPoint ) + _SegmentCount );
				break;
			}

			if( _OldPoint == null )
			{
				_OldPoint = new Point(a_Path[i+1].X - a_Path[i].X, a_Path[i+1].Y - a_Path[i].Y);
				_NewPoint = new Point(a_Path[i+1].X - a_Path[i].X, a_Path[i+1].Y - a_Path[i].Y);
				
				_Path.Append( a_Path[i].X );
				_Path.Append("+");
				_Path.Append( a_Path[i].Y );
				_Path.Append( _Origin );
			}
			else
			{
				
				_NewPoint.X = a_Path[i+1].X - a_Path[i].X;
				_NewPoint.Y = a_Path[i+1].Y - a_Path[i].Y;
				
				if( _NewPoint.X != _OldPoint.X || _NewPoint.Y != _OldPoint.Y )
				{

					Vector3 sad = EnvironmentHelper.ConvertMatrixPointToWorldPoint( a_Path[i] );
					Debug.DrawLine( sad, sad + Vector3.up * 100f, Color.cyan, 10f );

					_Path.Append( GetDirectionString( _OldPoint ) + _SegmentCount + _SegmentChar );
					_OldPoint.X = _NewPoint.X;
					_OldPoint.Y = _NewPoint.Y;
					_SegmentCount = 0;
				}					
			}
		}
		
		return _Path.ToString();
	}

	private string GetDirectionString( Point a_Direction )
	{
		// Returns the offset's index in DIRECTIONS, or "NULL" if the step is not one of the eight
		// neighbour offsets.
		for( int i = 0; i < DIRECTIONS.GetLength(0); i++ )
		{
			if( DIRECTIONS[i,0] == a_Direction.X && DIRECTIONS[i,1] == a_Direction.Y )
			{
				return i.ToString();
			}
		}

		return "NULL";
	}

	public List<Point> ConvertDirectionString( string a_DirectionString )
	{
		List<Point> _Path = new List<Point>();
		string _SegmentChar = "-";
		string _Origin = "=";
		
		// Reverses ConvertPathToPathString. The part before "=" becomes the first point, or (0,0)
		// if it has no "+". In each segment, the first character is a direction index and the rest
		// a step count, and the steps are added one cell at a time.
		string[] _PostOrigin = a_DirectionString.Split(_Origin[0]);
		
		string[] _Segments = _PostOrigin[1].Split(_SegmentChar[0]);
		
		string[] _OriginPoint = _PostOrigin[0].Split("+"[0]);
		
		Point _StartPos = new Point(0, 0);
		
		if(_OriginPoint.Length > 1)
		{		
			_StartPos.X = int.Parse( _OriginPoint[0] );
			_StartPos.Y = int.Parse( _OriginPoint[1] );
		}
		
		_Path.Add(_StartPos);

		int _Mag = 0;
		
		Point _Segment = new Point(0, 0);
		
		for(int j = 0; j < _Segments.Length; j++ )
		{				
			int _Dir = int.Parse( _Segments[j].Remove(1, _Segments[j].Length - 1) );
			_Mag = int.Parse( _Segments[j].Remove(0,1) );

			_Segment.X = DIRECTIONS[_Dir,0];
			_Segment.Y = DIRECTIONS[_Dir,1];
			
			for( int k = 0; k < _Mag; k++ )
			{
				_Path.Add( new Point( _Path[ _Path.Count - 1 ].X + _Segment.X, _Path[ _Path.Count - 1 ].Y + _Segment.Y  ) );
			}
		}

		return _Path;
	}

    public void TogglePositionState( int a_PosX, int a_PosY, bool a_Open )
    {
        // Closing writes 2, occupied, not 0; both grids change.
        m_PathingMatrixGround[ a_PosX, a_PosY ] = ( a_Open == true )? ((byte)1) : ((byte)2) ;
        // Copies the new value into the flat grid so it matches the 2D grid.
        m_PathingMatrixGround1D[ a_PosX + a_PosY * m_GridX ] = m_PathingMatrixGround[ a_PosX, a_PosY ];
    }

	public int PointToGridValue( Point a_Point )
	{
		// This equals the flat index only when the X and Y sizes are the same power of two. On a
		// 256 by 256 grid the shift is 8, so (3,2) gives 2*256+3 = 515.
		return ( a_Point.Y << m_GridLogY2 ) + a_Point.X;
	}
	public int XYToGridValue( int a_X, int a_Y )
	{
		return ( a_Y << m_GridLogY2 ) + a_X;
	}
}
/// <summary>
/// One queued request: the start and end points plus the callback that receives the path.
/// </summary>
public struct PathRequest
{
	public Point m_StartPoint;
	public Point m_EndPoint;
	public Action<List<Point>> m_CallBack;

	public PathRequest( Point a_Start, Point a_End, Action<List<Point>> a_Callback )
	{
		m_StartPoint = a_Start;
		m_EndPoint = a_End;
		m_CallBack = a_Callback;
	}
}
