//============================================================================
//	Title Client.
//============================================================================
public class	TTitle_Client
{
	// ============================================================================
	//	Commnad Id.
	// ============================================================================
	public class	Job_Ids {
		/// <summary>
		/// Ids come in request/reply pairs, TReq_X sent by the Req_ methods and TRet_X switched on
		/// in OnCmdEvent; each value is the same text as its constant name.
		/// </summary>
		public const string		TReq_Title_Data					= "TReq_Title_Data";
		public const string		TRet_Title_Data					= "TRet_Title_Data";
		public const string		TReq_Level_Page_Data			= "TReq_Level_Page_Data";
		public const string		TRet_Level_Page_Data			= "TRet_Level_Page_Data";
		public const string		TReq_LeaderBoard_Data			= "TReq_LeaderBoard_Data";
		public const string		TRet_LeaderBoard_Data			= "TRet_LeaderBoard_Data";
		public const string		TReq_Update_LeaderBoard			= "TReq_Update_LeaderBoard";
		public const string		TRet_Update_LeaderBoard			= "TRet_Update_LeaderBoard";
		public const string		TReq_Buy_Item					= "TReq_Buy_Item";
		public const string		TRet_Buy_Item					= "TRet_Buy_Item";
		public const string		TReq_Use_Hint					= "TReq_Use_Hint";
		public const string		TRet_Use_Hint					= "TRet_Use_Hint";
		public const string		TReq_Play_Game					= "TReq_Play_Game";
		public const string		TRet_Play_Game					= "TRet_Play_Game";
		/// <summary>
		/// OnCmdEvent has no case for TRet_Play_Dict, so a reply with that job id falls through the
		/// switch and yields null.
		/// </summary>
		public const string		TReq_Play_Dict					= "TReq_Play_Dict";
		public const string		TRet_Play_Dict					= "TRet_Play_Dict";
		public const string		TReq_Game_Level					= "TReq_Game_Level";
		public const string		TRet_Game_Level					= "TRet_Game_Level";
		public const string		TReq_Update_Level				= "TReq_Update_Level";
		public const string		TRet_Update_Level				= "TRet_Update_Level";
		public const string		TReq_Get_ExChangeCode			= "TReq_Get_ExChangeCode";
		public const string		TRet_Get_ExChangeCode			= "TRet_Get_ExChangeCode";
		public const string		TReq_Set_ExChangeCode			= "TReq_Set_ExChangeCode";
		public const string		TRet_Set_ExChangeCode			= "TRet_Set_ExChangeCode";
	}
	// ============================================================================
	//	Value.
	// ============================================================================
	public string				Title_Memo						= null;
	/// <summary>
	/// Filled only by OnRet_Get_ExChangeCode and stays null until that reply has been decoded.
	/// </summary>
	public string				ExChangeCode					= null;
	/// <summary>
	/// Copied from the last TRet_Set_ExChangeCode reply; it keeps its previous value until the next
	/// such reply arrives, so read it after the Ret_Set_ExChangeCode event.
	/// </summary>
	public int					ErrorNo							= 0;

	// ============================================================================
	//	Sungleton.
	// ============================================================================
	static	TTitle_Client		FInstance						= null;
	/// <summary>
	/// Lazily builds the one shared client on first read; that first read also runs the
	/// constructor's registration, so Instance must be touched before any reply for Cmd_Id can be
	/// routed here.
	/// </summary>
	public static				TTitle_Client	Instance
	{
		get {
			if( FInstance == null ) {
				FInstance	= new TTitle_Client();
			}
			return FInstance;
		}
	}
	/// <summary>
	/// Channel name that every nested command passes to its TBase_Cmd base, and the key the
	/// constructor uses to hand OnCmdEvent to TSend_Cmd, so requests and replies of this client
	/// share one route.
	/// </summary>
	public const string			Cmd_Id							= "TTitle_Service";
	// ============================================================================
	//	Constuctor.
	// ============================================================================
	public	TTitle_Client()
	{
		// Hands OnCmdEvent to TSend_Cmd under Cmd_Id, so replies on this channel are passed here
		// as a job id plus the raw reply text.
		TSend_Cmd.Add_OnCmdEvent( Cmd_Id, OnCmdEvent );
	}
	// ============================================================================
	//	OnCmdEvent.
	// ============================================================================
	public TEventArgs	OnCmdEvent( string _job_id, string _str )
	{
		// Stays null for any job id without a case, and each OnRet_ handler also returns null when
		// the text does not deserialize, so callers must treat null as nothing to raise.
		TEventArgs	_args	= null;
		switch( _job_id ) {
		case Job_Ids.TRet_Title_Data:
			_args	= OnRet_Title_Data( _str );
			break;
		case Job_Ids.TRet_Level_Page_Data:
			_args	= OnRet_Level_Page_Data( _str );
			break;
		case Job_Ids.TRet_LeaderBoard_Data:
			_args	= OnRet_LeaderBoard_Data( _str );
			break;
		case Job_Ids.TRet_Update_LeaderBoard:
			_args	= OnRet_Update_LeaderBoard( _str );
			break;
		case Job_Ids.TRet_Use_Hint:
			_args	= OnRet_Use_Hint( _str );
			break;
		case Job_Ids.TRet_Buy_Item:
			_args	= OnRet_Buy_Item( _str );
			break;
		case Job_Ids.TRet_Play_Game:
			_args	= OnRet_Play_Game( _str );
			break;
		case Job_Ids.TRet_Game_Level:
			_args	= OnRet_Game_Level( _str );
			break;
		case Job_Ids.TRet_Update_Level:
			_args	= OnRet_Update_Level( _str );
			break;
		case Job_Ids.TRet_Get_ExChangeCode:
			_args	= OnRet_Get_ExChangeCode( _str );
			break;
		case Job_Ids.TRet_Set_ExChangeCode:
			_args	= OnRet_Set_ExChangeCode( _str );
			break;
		}
		return _args;
	}
	// ============================================================================
	//	Commands(Send).
	// ============================================================================
	public class	TReq_Title_Data:TBase_Cmd {
		/// <summary>
		/// Carries no fields; the job id alone asks for the title summary that OnRet_Title_Data
		/// decodes.
		/// </summary>
		public TReq_Title_Data() : base( Cmd_Id, Job_Ids.TReq_Title_Data ) {}
	}
	/// <summary>
	/// Plain data record rather than a command; SimpleJson fills it from the nested object inside
	/// title, leaderboard and update replies by matching these field names.
	/// </summary>
	public class	TCmd_Rank
	{
		public int 				Idx							= 0;
		public TClient.TCmd_User_Data	User_Data				= null;
		public int				Level						= 0;
		public int				Star						= 0;
		public float			Play_Time					= 0.0f;
		public string			Update_DateTime				= null;
	}
	/// <summary>
	/// One entry of Level_Page_Data_ary in the title reply, passed as a whole array to
	/// TLevel_Page_Datas.Decode.
	/// </summary>
	public class	TCmd_Level_Page_Data
	{
		public int				Page						= 0;
		public int				Level_Pass_CC				= 0;
	}
	public class	TRet_Title_Data:TBase_Cmd {
		public int				Total_LeaderBoard_User_Count	= 0;
		public TCmd_Rank		Owner_LeaderBoard_User_Data	= null;
		public TCmd_Level_Page_Data[]	Level_Page_Data_ary	= null;
		public int				Total_User_Star				= 0;
		public int				Total_Level_Count			= 0;
		public string			Title_Memo					= null;
		public TRet_Title_Data() : base( Cmd_Id, Job_Ids.TRet_Title_Data ) {}
	}
	public class	TReq_Level_Page_Data:TBase_Cmd {
		public int				Page						= 0;
		public TReq_Level_Page_Data() : base( Cmd_Id, Job_Ids.TReq_Level_Page_Data ) {}
	}
	public class	TRet_Level_Page_Data:TBase_Cmd {
		public int				Page						= 0;
		/// <summary>
		/// Unlocked_ary, Star_ary and Play_Time_ary are handed together with Page to
		/// TLevel_Datas.Decode, which reads them as per-level values for that page.
		/// </summary>
		public int[]			Unlocked_ary				= null;
		public int[]			Star_ary					= null;
		public float[]			Play_Time_ary				= null;
		public TRet_Level_Page_Data() : base( Cmd_Id, Job_Ids.TRet_Level_Page_Data ) {}
	}
	public class	TReq_LeaderBoard_Data:TBase_Cmd {
		public int				Idx							= 0;
		public TReq_LeaderBoard_Data() : base( Cmd_Id, Job_Ids.TReq_LeaderBoard_Data ) {}
	}
	public class	TRet_LeaderBoard_Data:TBase_Cmd {
		public int				Idx							= 0;
		/// <summary>
		/// OnRet_LeaderBoard_Data refuses the reply when this is null, because it reads Idx from
		/// the decoded result.
		/// </summary>
		public TCmd_Rank		Rank_Data					= null;
		public TRet_LeaderBoard_Data() : base( Cmd_Id, Job_Ids.TRet_LeaderBoard_Data ) {}
	}
	public class	TReq_Update_LeaderBoard:TBase_Cmd {
		public int				Level						= 0;
		public int				Star						= 0;
		public float			Play_Time					= 0.0f;
		public TReq_Update_LeaderBoard() : base( Cmd_Id, Job_Ids.TReq_Update_LeaderBoard ) {}
	}
	public class	TRet_Update_LeaderBoard:TBase_Cmd {
		public int				Total_LeaderBoard_User_Count	= 0;
		public TCmd_Rank		Owner_LeaderBoard_User_Data	= null;
		public TRet_Update_LeaderBoard() : base( Cmd_Id, Job_Ids.TRet_Update_LeaderBoard ) {}
	}
	public class	TReq_Buy_Item:TBase_Cmd {
		public string			Item_Type					= null;
		public int				Item_No						= 0;
		public TReq_Buy_Item() : base( Cmd_Id, Job_Ids.TReq_Buy_Item ) {}
	}
	public class	TRet_Buy_Item:TBase_Cmd {
		public string			Item_Type					= null;
		public int[]			Item_No_ary					= null;
		/// <summary>
		/// OnRet_Buy_Item turns any nonzero value into true, so 1 or 2 both switch the flag on and
		/// only 0 turns it off.
		/// </summary>
		public int				Remove_AD_Flag				= 0;	// 0:Off	1:On
		public long				Remove_AD_Time				= 0;
		public int				Hints						= 0;
		public int				Select_Item_No				= 0;
		public TRet_Buy_Item() : base( Cmd_Id, Job_Ids.TRet_Buy_Item ) {}
	}
	public class	TReq_Use_Hint:TBase_Cmd {
		public TReq_Use_Hint() : base( Cmd_Id, Job_Ids.TReq_Use_Hint ) {}
	}
	public class	TRet_Use_Hint:TBase_Cmd {
		public int				Hints						= 0;
		public TRet_Use_Hint() : base( Cmd_Id, Job_Ids.TRet_Use_Hint ) {}
	}
	public class	TReq_Play_Game:TBase_Cmd {
		public int				Level						= 0;
		public string			Language					= null;
		public TReq_Play_Game() : base( Cmd_Id, Job_Ids.TReq_Play_Game ) {}
	}
	public class	TRet_Play_Game:TBase_Cmd {
		public int				Level						= 0;
		public string			Data						= null;
		public TRet_Play_Game() : base( Cmd_Id, Job_Ids.TRet_Play_Game ) {}
	}
	public class	TReq_Game_Level:TBase_Cmd {
		public int				Level						= 0;
		public TReq_Game_Level() : base( Cmd_Id, Job_Ids.TReq_Game_Level ) {}
	}
	public class	TRet_Game_Level:TBase_Cmd {
		public int				Level						= 0;
		public string			Data						= null;
		public TRet_Game_Level() : base( Cmd_Id, Job_Ids.TRet_Game_Level ) {}
	}
	public class	TReq_Update_Level:TBase_Cmd {
		public int				Level						= 0;
		public string			Data						= null;
		public TReq_Update_Level() : base( Cmd_Id, Job_Ids.TReq_Update_Level ) {}
	}
	public class	TRet_Update_Level:TBase_Cmd {
		public int				Level						= 0;
		public string			Data						= null;
		public TRet_Update_Level() : base( Cmd_Id, Job_Ids.TRet_Update_Level ) {}
	}
	public class	TReq_Get_ExChangeCode:TBase_Cmd {
		public TReq_Get_ExChangeCode() : base( Cmd_Id, Job_Ids.TReq_Get_ExChangeCode ) {}
	}
	public class	TRet_Get_ExChangeCode:TBase_Cmd {
		public string			Code						= null;
		public TRet_Get_ExChangeCode() : base( Cmd_Id, Job_Ids.TRet_Get_ExChangeCode ) {}
	}
	public class	TReq_Set_ExChangeCode:TBase_Cmd {
		public string			Code						= null;
		public TReq_Set_ExChangeCode() : base( Cmd_Id, Job_Ids.TReq_Set_ExChangeCode ) {}
	}
	public class	TRet_Set_ExChangeCode:TBase_Cmd {
		/// <summary>
		/// Copied into the client's own ErrorNo field by OnRet_Set_ExChangeCode.
		/// </summary>
		public int				ErrorNo						= 0;
		public TRet_Set_ExChangeCode() : base( Cmd_Id, Job_Ids.TRet_Set_ExChangeCode ) {}
	}
	// ============================================================================
	//	Commnads.
	// ============================================================================
	public void	Req_Title_Data()
	{
		// Page data is cleared before the request goes out, so the Decode in OnRet_Title_Data
		// refills an emptied store rather than merging into pages left from an earlier title load.
		TLevel_Page_Datas.Instance.Clear();
		TReq_Title_Data	_cmd	= new TReq_Title_Data();
		TSend_Cmd.Send_Cmd( _cmd );
	}
	public TEventArgs	OnRet_Title_Data( string _str )
	{
		TRet_Title_Data	_ret	= SimpleJson.SimpleJson.DeserializeObject< TRet_Title_Data >( _str );
		if( _ret == null ) {
			return	null;
		}
		TLeaderBoard_Datas.Instance.Total_CC	= _ret.Total_LeaderBoard_User_Count;
		// Rebuilds the page list from the server array; the per-level contents of each page come
		// later through Req_Level_Page_Data.
		TLevel_Page_Datas.Instance.Decode( _ret.Level_Page_Data_ary );
		TLevel_Datas.Instance.Total_User_Star			= _ret.Total_User_Star;
		TLevel_Datas.Instance.Total_CC					= _ret.Total_Level_Count;
		// Owner_LeaderBoard_User_Data is handed to Decode_Data without a null check here, unlike
		// OnRet_LeaderBoard_Data, so how a missing owner entry is handled rests on Decode_Data.
		TLeaderBoard_Datas.Instance.Owner_LeaderBoard_User_Data	= TLeaderBoard_Datas.Instance.Decode_Data( _ret.Owner_LeaderBoard_User_Data );
		// Stored on the client rather than in a data store, so readers take it from
		// TTitle_Client.Instance after the Ret_Title_Data event.
		Title_Memo					= _ret.Title_Memo;

		TEventArgs	_args	= new TEventArgs( TEventArgs.IDs.Ret_Title_Data );
		return	_args;
	}
	public bool	Req_Level_Page_Data( int _page )
	{
		// Get_Level_Page_Data's result is used unchecked, so the page must already exist in
		// TLevel_Page_Datas, for example from the title reply.
		TLevel_Page_Data	_level_page_data	= TLevel_Page_Datas.Instance.Get_Level_Page_Data( _page );
		// Returns true without sending when the page was already requested, so a caller gets true
		// once the data is cached or in flight and false only on the call that starts the request.
		if( _level_page_data.Update_Flag == true ) {
			return	true;
		}
		// The flag is raised before sending, so a second call made while the reply is still
		// pending returns true and sends no duplicate request; nothing in this client lowers it
		// again.
		_level_page_data.Update_Flag		= true;
		TReq_Level_Page_Data	_cmd	= new TReq_Level_Page_Data();
		_cmd.Page		= _page;
		TSend_Cmd.Send_Cmd( _cmd );
		return	false;
	}
	public TEventArgs	OnRet_Level_Page_Data( string _str )
	{
		TRet_Level_Page_Data	_ret	= SimpleJson.SimpleJson.DeserializeObject< TRet_Level_Page_Data >( _str );
		if( _ret == null ) {
			return	null;
		}
		// The page number comes from the reply rather than the request, so replies that arrive out
		// of order still land on the right page.
		TLevel_Datas.Instance.Decode( _ret.Page, _ret.Unlocked_ary, _ret.Star_ary, _ret.Play_Time_ary );
		TEventArgs	_args	= new TEventArgs( TEventArgs.IDs.Ret_Level_Page_Data );
		return	_args;
	}

	public void	Req_LeaderBoard_Data( int _idx )
	{
		TReq_LeaderBoard_Data	_cmd	= new TReq_LeaderBoard_Data();
		_cmd.Idx		= _idx;
		TSend_Cmd.Send_Cmd( _cmd );
	}
	public TEventArgs	OnRet_LeaderBoard_Data( string _str )
	{
		TRet_LeaderBoard_Data	_ret	= SimpleJson.SimpleJson.DeserializeObject< TRet_LeaderBoard_Data >( _str );
		if( _ret == null || _ret.Rank_Data == null ) {
			return	null;
		}
		TLeaderBoard_Data	_data	= TLeaderBoard_Datas.Instance.Decode_Data( _ret.Rank_Data );
		TEventArgs	_args	= new TEventArgs( TEventArgs.IDs.Ret_LeaderBoard_Data );
		// Idx is read from the decoded entry rather than from _ret.Idx, telling listeners which
		// leaderboard slot was just filled.
		_args.Add( "Idx", _data.Idx );
		return	_args;
	}

	public void	Req_Update_LeaderBoard( int _level, int _star, float _play_time )
	{
		TReq_Update_LeaderBoard	_cmd	= new TReq_Update_LeaderBoard();
		_cmd.Level						= _level;
		_cmd.Star						= _star;
		_cmd.Play_Time					= _play_time;
		TSend_Cmd.Send_Cmd( _cmd );
	}
	public TEventArgs	OnRet_Update_LeaderBoard( string _str )
	{
		TRet_Update_LeaderBoard	_ret	= SimpleJson.SimpleJson.DeserializeObject< TRet_Update_LeaderBoard >( _str );
		if( _ret == null ) {
			return	null;
		}
		// The update reply refreshes the same two leaderboard values as the title reply, the total
		// user count and the owner's own rank entry.
		TLeaderBoard_Datas.Instance.Total_CC	= _ret.Total_LeaderBoard_User_Count;
		TLeaderBoard_Datas.Instance.Owner_LeaderBoard_User_Data	= TLeaderBoard_Datas.Instance.Decode_Data( _ret.Owner_LeaderBoard_User_Data );
		TEventArgs	_args	= new TEventArgs( TEventArgs.IDs.Ret_Update_LeaderBoard );
		return	_args;
	}

	public void	Req_Buy_Item( string _item_type, int _item_no = 0 )
	{
		TReq_Buy_Item	_cmd	= new TReq_Buy_Item();
		// Only Item_Type is written, so the request carries Item_No at its default of 0.
		_cmd.Item_Type			= _item_type;
		TSend_Cmd.Send_Cmd( _cmd );
	}
	public TEventArgs	OnRet_Buy_Item( string _str )
	{
		TRet_Buy_Item	_ret	= SimpleJson.SimpleJson.DeserializeObject< TRet_Buy_Item >( _str );
		if( _ret == null ) {
			return	null;
		}
		// Example: Remove_AD_Flag 0 gives false, while 1 gives true.
		THelper.Remove_AD_Flag0	= !( _ret.Remove_AD_Flag == 0 );
		THelper.Remove_AD_Time	= _ret.Remove_AD_Time;
		// The hint count is overwritten with the server's total, not added to, so the server stays
		// the only source of the count.
		TUsers.Instance.Hints	= _ret.Hints;

		TEventArgs	_args	= new TEventArgs( TEventArgs.IDs.Ret_Buy_Item );
		_args.Add( "Item_Type", _ret.Item_Type );
		return	_args;
	}
	public void	Req_Use_Hint()
	{
		TReq_Use_Hint	_cmd	= new TReq_Use_Hint();
		TSend_Cmd.Send_Cmd( _cmd );
	}
	public TEventArgs	OnRet_Use_Hint( string _str )
	{
		TRet_Use_Hint	_cmd	= SimpleJson.SimpleJson.DeserializeObject< TRet_Use_Hint >( _str );
		if( _cmd == null ) {
			return	null;
		}
		// As in OnRet_Buy_Item, the server's hint total replaces the local one instead of being
		// decremented here.
		TUsers.Instance.Hints	= _cmd.Hints;
		TEventArgs	_args	= new TEventArgs( TEventArgs.IDs.Ret_Use_Hint );
		return	_args;
	}

	public void	Req_Play_Game( int _level )
	{
		TReq_Play_Game	_cmd	= new TReq_Play_Game();
		_cmd.Level				= _level;
		// The request also sends the player's current language folder, taken from TGameData at
		// send time.
		_cmd.Language			= TGameData.Instance.LanguageFolder;
		TSend_Cmd.Send_Cmd( _cmd );
	}
	public TEventArgs	OnRet_Play_Game( string _str )
	{
		TRet_Play_Game	_cmd	= SimpleJson.SimpleJson.DeserializeObject< TRet_Play_Game >( _str );
		if( _cmd == null ) {
			return	null;
		}
		// Level and raw Data go straight onto the play window before the event is returned, so the
		// window can read them when Ret_Play_Game is raised.
		TPlay_Game_Window.Instance.Level	= _cmd.Level;
		TPlay_Game_Window.Instance.Level_Data	= _cmd.Data;
		TEventArgs	_args	= new TEventArgs( TEventArgs.IDs.Ret_Play_Game );
		return	_args;
	}

	public void	Req_Game_Level( int _level )
	{
		TReq_Game_Level	_cmd	= new TReq_Game_Level();
		_cmd.Level				= _level;
		TSend_Cmd.Send_Cmd( _cmd );
	}
	public TEventArgs	OnRet_Game_Level( string _str )
	{
		TRet_Game_Level	_cmd	= SimpleJson.SimpleJson.DeserializeObject< TRet_Game_Level >( _str );
		if( _cmd == null ) {
			return	null;
		}
		TEventArgs	_args	= new TEventArgs( TEventArgs.IDs.Ret_Game_Level );
		// Listeners get the level number in the event args under "Level", while the level text
		// itself is stored on the TLevel_Data entry below.
		_args.Add( "Level", _cmd.Level );
		// Get_Level_Data's result is written without a null check, so the level must already exist
		// in TLevel_Datas, for example from a page reply.
		TLevel_Data	_level_data	= TLevel_Datas.Instance.Get_Level_Data( _cmd.Level );
		_level_data.Data		= _cmd.Data;
		return	_args;
	}

	public void	Req_Update_Level( int _level, string _data )
	{
		TReq_Update_Level	_cmd	= new TReq_Update_Level();
		_cmd.Level				= _level;
		// Data is sent as an opaque string; the reply's Data, not this value, is what
		// OnRet_Update_Level stores locally.
		_cmd.Data				= _data;
		TSend_Cmd.Send_Cmd( _cmd );
	}
	public TEventArgs	OnRet_Update_Level( string _str )
	{
		TRet_Update_Level	_cmd	= SimpleJson.SimpleJson.DeserializeObject< TRet_Update_Level >( _str );
		if( _cmd == null ) {
			return	null;
		}
		TEventArgs	_args	= new TEventArgs( TEventArgs.IDs.Ret_Update_Level );
		_args.Add( "Level", _cmd.Level );
		TLevel_Data	_level_data	= TLevel_Datas.Instance.Get_Level_Data( _cmd.Level );
		// Local level data is replaced with what the server echoed back, so the store follows the
		// server's copy after an update.
		_level_data.Data		= _cmd.Data;
		return	_args;
	}
	public void	Req_Get_ExChangeCode()
	{
		TReq_Get_ExChangeCode	_cmd	= new TReq_Get_ExChangeCode();
		TSend_Cmd.Send_Cmd( _cmd );
	}
	public TEventArgs	OnRet_Get_ExChangeCode( string _str )
	{
		TRet_Get_ExChangeCode	_cmd	= SimpleJson.SimpleJson.DeserializeObject< TRet_Get_ExChangeCode >( _str );
		if( _cmd == null ) {
			return	null;
		}
		// Overwrites any code kept from an earlier request, so ExChangeCode always holds the
		// latest one received.
		ExChangeCode	= _cmd.Code;
		TEventArgs	_args	= new TEventArgs( TEventArgs.IDs.Ret_Get_ExChangeCode );
		return	_args;
	}
	public void	Req_Set_ExChangeCode( string _code )
	{
		TReq_Set_ExChangeCode	_cmd	= new TReq_Set_ExChangeCode();
		_cmd.Code				= _code;
		TSend_Cmd.Send_Cmd( _cmd );
	}
	public TEventArgs	OnRet_Set_ExChangeCode( string _str )
	{
		TRet_Set_ExChangeCode	_cmd	= SimpleJson.SimpleJson.DeserializeObject< TRet_Set_ExChangeCode >( _str );
		if( _cmd == null ) {
			return	null;
		}
		// The error number is kept on the client instead of in the event args, so listeners of
		// Ret_Set_ExChangeCode read Instance.ErrorNo.
		ErrorNo	= _cmd.ErrorNo;
		TEventArgs	_args	= new TEventArgs( TEventArgs.IDs.Ret_Set_ExChangeCode );
		return	_args;
	}
}
