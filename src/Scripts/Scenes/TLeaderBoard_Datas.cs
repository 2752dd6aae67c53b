/*
 * Caches leaderboard entries by rank index in one shared instance. Total_CC is the size of the
 * current ranking, and setting it empties the cache. Decode_Data turns a TTitle_Client.TCmd_Rank
 * into a TLeaderBoard_Data and stores it. Get_Data is how the page and its cells read entries, and
 * it yields null for any rank not decoded since the last count.
 */
using System.Collections.Generic;

//============================================================================
//	LeaderBoard Datas ( the ranks that have arrived, by index ).
//============================================================================
public class	TLeaderBoard_Datas
{
	// ============================================================================
	//	Sungleton.
	// ============================================================================
	static	TLeaderBoard_Datas	FInstance						= null;
	public static				TLeaderBoard_Datas	Instance
	{
		get {
			if( FInstance == null ) {
				FInstance	= new TLeaderBoard_Datas();
			}
			return FInstance;
		}
	}
	// ============================================================================
	//	Value.
	// ============================================================================
	int							FTotal_CC						= 0;
	public TLeaderBoard_Data	Owner_LeaderBoard_User_Data		= null;
	Dictionary< int, TLeaderBoard_Data >	FDict				= new Dictionary< int, TLeaderBoard_Data >();

	// A new count comes with every new ranking (title data, leaderboard update):
	// the ranks kept before may have moved, so they are asked for again.
	public int	Total_CC
	{
		get {
			return	FTotal_CC;
		}
		set {
			FTotal_CC	= value;
			// Cleared even when the count is unchanged.
			FDict.Clear();
		}
	}

	// ============================================================================
	//	Get ( null until that rank has arrived ).
	// ============================================================================
	public TLeaderBoard_Data	Get_Data( int _idx )
	{
		TLeaderBoard_Data	_data	= null;
		FDict.TryGetValue( _idx, out _data );
		return	_data;
	}
	// ============================================================================
	//	Decode.
	// ============================================================================
	public TLeaderBoard_Data	Decode_Data( TTitle_Client.TCmd_Rank _rank )
	{
		if( _rank == null ) {
			return	null;
		}
		TLeaderBoard_Data	_data	= new TLeaderBoard_Data();
		_data.Idx				= _rank.Idx;
		// Flag 1 marks the entry as arrived; cells treat Flag 0 or less as still empty.
		_data.Flag				= 1;
		_data.Star				= _rank.Star;
		_data.Play_Time			= _rank.Play_Time;
		_data.Level				= _rank.Level;
		_data.Update_DateTime	= _rank.Update_DateTime;
		// Without user data the entry keeps a null User_Data, which cells show as a blank name.
		if( _rank.User_Data != null ) {
			TUser	_user		= new TUser();
			_user.Id			= _rank.User_Data.Id;
			_user.NickName		= _rank.User_Data.NickName;
			_user.Country		= _rank.User_Data.Country;
			_user.OS			= _rank.User_Data.OS;
			_user.Image_Url		= _rank.User_Data.Image_Url;
			_data.User_Data		= _user;
		}
		// Keyed by the rank's own Idx, so a later copy of the same rank replaces the earlier one.
		FDict[_data.Idx]		= _data;
		return	_data;
	}
}
