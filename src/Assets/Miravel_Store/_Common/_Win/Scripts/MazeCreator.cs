/*
 * Carves a random maze into a width-by-height byte grid indexed [x, y] with a depth-first
 * backtracker. Cells sit two apart, and moving to an unvisited cell also clears the wall between
 * them. The grid starts as all walls and is kept in FMaze, which ToString draws, so ToString
 * returns an empty string until CreateMaze has run.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

//============================================================================
//	Maze Creator ( recursive backtracker on the odd cells ).
//============================================================================
public class	MazeCreator
{
	const byte					Wall							= 1;
	const byte					Path							= 0;

	int							FWidth							= 0;
	int							FHeight							= 0;
	Point						FStart							= null;
	byte[,]						FMaze							= null;

	/// <summary>
	/// Steps of two, so from an odd start every cell reached stays odd, and half a step lands on
	/// the wall in between.
	/// </summary>
	static readonly int[]		FDir_X							= { 0, 2, 0, -2 };
	static readonly int[]		FDir_Y							= { -2, 0, 2, 0 };

	public	MazeCreator( int _width, int _height, Point _start )
	{
		FWidth		= _width;
		FHeight		= _height;
		FStart		= _start;
	}
	// ============================================================================
	//	Create: 1 = wall, 0 = path, carved from the start cell.
	// ============================================================================
	public byte[,]	CreateMaze()
	{
		FMaze	= new byte[FWidth, FHeight];
		for( int y = 0; y < FHeight; y++ ) {
			for( int x = 0; x < FWidth; x++ ) {
				FMaze[x, y]	= Wall;
			}
		}
		// A start on the border or outside it yields the grid left all walls.
		if( !Is_Cell( FStart.X, FStart.Y ) ) {
			return	FMaze;
		}
		Stack< Point >	_stack	= new Stack< Point >();
		FMaze[FStart.X, FStart.Y]	= Path;
		_stack.Push( FStart );
		List< int >		_dirs	= new List< int >( 4 );
		while( _stack.Count > 0 ) {
			Point	_cur	= _stack.Peek();
			_dirs.Clear();
			for( int d = 0; d < 4; d++ ) {
				int	_nx	= _cur.X + FDir_X[d];
				int	_ny	= _cur.Y + FDir_Y[d];
				// A neighbour still marked Wall is unvisited: cells reached by steps of two never
				// share a position with the in-between walls.
				if( Is_Cell( _nx, _ny ) && FMaze[_nx, _ny] == Wall ) {
					_dirs.Add( d );
				}
			}
			if( _dirs.Count == 0 ) {
				_stack.Pop();
				continue;
			}
			int	_dir	= _dirs[Random.Range( 0, _dirs.Count )];
			Point	_next	= new Point( _cur.X + FDir_X[_dir], _cur.Y + FDir_Y[_dir] );
			// Halving the step finds the wall between: moving right from (1, 1) to (3, 1) clears
			// (2, 1).
			FMaze[_cur.X + FDir_X[_dir] / 2, _cur.Y + FDir_Y[_dir] / 2]	= Path;
			FMaze[_next.X, _next.Y]	= Path;
			_stack.Push( _next );
		}
		return	FMaze;
	}
	bool	Is_Cell( int _x, int _y )
	{
		// Only the interior counts: with width 7 and height 5, x runs 1..5 and y 1..3, so from (1,
		// 1) the cells are x in {1, 3, 5} and y in {1, 3}.
		return	_x > 0 && _y > 0 && _x < FWidth - 1 && _y < FHeight - 1;
	}
	// ============================================================================
	//	Draw: '#' wall, ' ' path, 'S' start.
	// ============================================================================
	public override string	ToString()
	{
		if( FMaze == null ) {
			return	string.Empty;
		}
		StringBuilder	_sb		= new StringBuilder();
		for( int y = 0; y < FHeight; y++ ) {
			for( int x = 0; x < FWidth; x++ ) {
				if( x == FStart.X && y == FStart.Y ) {
					_sb.Append( 'S' );
				} else {
					_sb.Append( FMaze[x, y] == Wall ? '#' : ' ' );
				}
			}
			_sb.Append( '\n' );
		}
		return	_sb.ToString();
	}
}
