/*
 * One leaderboard row: it shows the rank number from its row data and, once that rank is in
 * TLeaderBoard_Datas, the player's name and stars. The page hands each row its data through
 * SetData, and the scroller's RefreshCellView redraws it in place when ranks arrive. Clicking
 * opens the user image window for that rank only when its entry exists.
 */
using UnityEngine;
using UnityEngine.UI;
public class TLeaderBoard_User_CellView_Data
{
	public int				Idx								= 0;
	public bool				Req_Flag						= false;
}
public class TLeaderBoard_User_CellView : EnhancedUI.EnhancedScroller.EnhancedScrollerCellView
{
	public static float		CellViewSize					= 128.0f;

	Button					User_Button						= null;
	Text					Rank_Text						= null;
	Text					NickName_Text					= null;
	Text					Star_Text						= null;
	TLeaderBoard_User_CellView_Data	FData					= null;

	// ============================================================================
	//	Function.
	// ============================================================================
	void	Awake() {
		// The identifier under which the scroller keeps and reuses these views.
		cellIdentifier					= "TLeaderBoard_User_CellView";
		User_Button						= THelper.GetChild_Component< Button >( this.gameObject, "User_Button", true );
		User_Button.onClick.AddListener( () => {
			// Looked up at click time, so the row uses whatever entry is cached now.
			TLeaderBoard_Data	_data	= TLeaderBoard_Datas.Instance.Get_Data( FData.Idx );
			if( _data == null ) {
				return;
			}
			THelper.PlaySound( TTitle_Manger.Instance.Click_AudioClip );
			TLeaderBoard_Window.Instance.Show_LeaderBorad_User_Image( _data );
		} );
		Rank_Text						= THelper.GetChild_Component< Text >( User_Button.gameObject, "Rank_Text", true );
		NickName_Text					= THelper.GetChild_Component< Text >( User_Button.gameObject, "NickName_Text", true );
		Star_Text						= THelper.GetChild_Component< Text >( User_Button.gameObject, "Star_Text", true );
	}
	public void	Update_Data() {
		TLeaderBoard_Data	_data		= TLeaderBoard_Datas.Instance.Get_Data( FData.Idx );
		// The rank number shows even before data arrives: index 0 reads "No.1", index 1233
		// "No.1,234".
		Rank_Text.text					= THelper.Print_Rank( FData.Idx, false );
		if( _data == null || _data.Flag <= 0 ) {
			NickName_Text.text			= string.Empty;
			Star_Text.text				= string.Empty;
			User_Button.interactable	= false;
			return;
		}
		NickName_Text.text				= _data.User_Data != null ? _data.User_Data.NickName : string.Empty;
		Star_Text.text					= string.Format( "★ x {0}", _data.Star );
		User_Button.interactable		= true;
	}
	public void	SetData( TLeaderBoard_User_CellView_Data _data ) {
		FData							= _data;
		Update_Data();
	}
	public override void	RefreshCellView() {
		Update_Data();
	}
}
