/*
 * Lists the leaderboard one row per rank through EnhancedScroller, with this object as the
 * scroller's data source. Show builds Total_CC row records. As the scroller asks for each row, a
 * rank not yet cached is requested once from TTitle_Client, and a Ret_LeaderBoard_Data event
 * redraws the visible rows. A new ranking arriving while the page is active rebuilds the rows,
 * which also resets the request flags.
 */
using UnityEngine;
using EnhancedUI;
using EnhancedUI.EnhancedScroller;
public class TLeaderBoard_User_Page : MonoBehaviour, IEnhancedScrollerDelegate
{
	// ============================================================================
	//	Datas.
	// ============================================================================
	SmallList< TLeaderBoard_User_CellView_Data >	FDatas		= new SmallList< TLeaderBoard_User_CellView_Data >();
	public SmallList< TLeaderBoard_User_CellView_Data >	Datas	{ get { return FDatas; } }

	EnhancedScroller				Scroller						= null;
	TLeaderBoard_User_CellView		FLeaderBoard_User_CellView_Prefab	= null;

	// ============================================================================
	//	Function.
	// ============================================================================
	void	Awake() {
		Scroller						= THelper.GetChild_Component< EnhancedScroller >( this.gameObject, "Scroller", true );
		Scroller.Delegate				= this;
		FLeaderBoard_User_CellView_Prefab	= Resources.Load< TLeaderBoard_User_CellView >( "Window/LeaderBoard_User_CellView" );
		// The event is static, so the matching removal in OnDestroy stops calls to a destroyed
		// page.
		TEventArgs.OnEventArgs			+= OnEventArgs;
	}
	void	OnDestroy() {
		TEventArgs.OnEventArgs			-= OnEventArgs;
	}
	void	OnEventArgs( TEventArgs e ) {
		switch( e.ID ) {
		case TEventArgs.IDs.Ret_LeaderBoard_Data:
			Scroller.RefreshActiveCellViews();
			break;
		// 新的排名：名次重新列出，再向伺服器要一次。
		case TEventArgs.IDs.Ret_Title_Data:
		case TEventArgs.IDs.Ret_Update_LeaderBoard:
			if( this.gameObject.activeInHierarchy ) {
				Show();
			}
			break;
		}
	}
	// 一個名次一行。
	public void	Show() {
		// New row objects start with Req_Flag false, so every rank may be asked for again after a
		// rebuild.
		FDatas.Clear();
		for( int i = 0; i < TLeaderBoard_Datas.Instance.Total_CC; i++ ) {
			FDatas.Add( new TLeaderBoard_User_CellView_Data() { Idx = i } );
		}
		Scroller.ReloadData();
	}

	// ============================================================================
	//	EnhancedScroller Handlers.
	// ============================================================================
	public int	GetNumberOfCells( EnhancedScroller scroller ) {
		return	FDatas.Count;
	}
	public float	GetCellViewSize( EnhancedScroller scroller, int dataIndex ) {
		return	TLeaderBoard_User_CellView.CellViewSize;
	}
	public EnhancedScrollerCellView	GetCellView( EnhancedScroller scroller, int dataIndex, int cellIndex ) {
		TLeaderBoard_User_CellView_Data	_data	= FDatas[ dataIndex ];
		// 還沒有資料的名次，向伺服器要一次。
		if( _data.Req_Flag == false ) {
			TLeaderBoard_Data	_rank	= TLeaderBoard_Datas.Instance.Get_Data( _data.Idx );
			if( _rank == null || _rank.Flag <= 0 ) {
				_data.Req_Flag	= true;
				TTitle_Client.Instance.Req_LeaderBoard_Data( _data.Idx );
			}
		}
		TLeaderBoard_User_CellView	_cell	= scroller.GetCellView( FLeaderBoard_User_CellView_Prefab ) as TLeaderBoard_User_CellView;
		_cell.SetData( _data );
		return	_cell;
	}
}
