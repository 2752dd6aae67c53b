/*
 * Carries a server answer as an id plus named values, and Send hands it to every handler
 * subscribed to the static OnEventArgs event. Since the event is static, subscribers must remove
 * themselves, as the leaderboard page does in OnDestroy.
 */
using System.Collections.Generic;

//============================================================================
//	Event Args ( answers from the server, raised to every listener ).
//============================================================================
public class	TEventArgs
{
	public enum	IDs {
		Ret_Login,
		Ret_Disconnect,
		Ret_Title_Data,
		Ret_Level_Page_Data,
		Ret_LeaderBoard_Data,
		Ret_Update_LeaderBoard,
		Ret_Buy_Item,
		Ret_Use_Hint,
		Ret_Play_Game,
		Ret_Game_Level,
		Ret_Update_Level,
		Ret_Get_ExChangeCode,
		Ret_Set_ExChangeCode,
	}
	public delegate void		OnEventArgsHandler( TEventArgs e );
	public static event			OnEventArgsHandler	OnEventArgs;

	// ============================================================================
	//	Value.
	// ============================================================================
	IDs							FID;
	Dictionary< string, object >	FValues						= new Dictionary< string, object >();

	public IDs					ID
	{
		get {
			return	FID;
		}
	}
	// ============================================================================
	//	Constuctor.
	// ============================================================================
	public	TEventArgs( IDs _id )
	{
		FID		= _id;
	}
	public void	Add( string _key, object _value )
	{
		// A repeated key replaces the earlier value.
		FValues[_key]	= _value;
	}
	public T	Get< T >( string _key )
	{
		object	_value;
		// Missing keys and wrong types both give default(T): a boxed long read with Get<int>
		// returns 0, not a converted value.
		if( FValues.TryGetValue( _key, out _value ) && _value is T ) {
			return	(T)_value;
		}
		return	default( T );
	}
	// ============================================================================
	//	Send ( to every listener ).
	// ============================================================================
	public static void	Send( TEventArgs e )
	{
		// With no subscribers the event is null and nothing happens.
		if( OnEventArgs != null ) {
			OnEventArgs( e );
		}
	}
}
