/*
 * Serializes each command to JSON and posts it to the server URL kept in PlayerPrefs, one request
 * at a time through a queue on a runner object kept across scene loads. Each reply's Cmd_Id
 * selects the handler registered with Add_OnCmdEvent, which turns the raw JSON into a TEventArgs
 * that is then broadcast; a failed or empty reply instead broadcasts Ret_Disconnect. Login state
 * is the pair of server URL and device id at the last Set_Login.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

//============================================================================
//	Send Command ( posts each command to the server, one at a time ).
//============================================================================
public static class	TSend_Cmd
{
	public delegate TEventArgs	OnCmdEventHandler( string _job_id, string _str );

	const string				Server_Url_Key					= "Server_Url";
	const string				Default_Server_Url				= "http://127.0.0.1:5180/";

	static Dictionary< string, OnCmdEventHandler >	FHandlers	= new Dictionary< string, OnCmdEventHandler >();
	static string				FLogin_Key						= null;
	static TSend_Cmd_Runner		FRunner							= null;

	// ============================================================================
	//	Handler.
	// ============================================================================
	public static void	Add_OnCmdEvent( string _cmd_id, OnCmdEventHandler _handler )
	{
		// One handler per command id; registering again replaces it.
		FHandlers[_cmd_id]	= _handler;
	}
	// ============================================================================
	//	Login ( to this server, as this device ).
	// ============================================================================
	static string	Login_Key()
	{
		return	Server_Url + "|" + TClient.Instance.Device_Id;
	}
	public static bool	Is_Login()
	{
		// Changing the server URL after login makes this false again, since the key no longer
		// matches.
		return	FLogin_Key != null && FLogin_Key == Login_Key();
	}
	public static void	Set_Login()
	{
		FLogin_Key	= Login_Key();
	}
	static string	Server_Url
	{
		get {
			return	PlayerPrefs.GetString( Server_Url_Key, Default_Server_Url );
		}
	}
	// ============================================================================
	//	Send.
	// ============================================================================
	public static void	Send_Cmd( TBase_Cmd _cmd )
	{
		// Stamped just before serializing, so To_Json carries this device's id.
		_cmd.Device_Id	= TClient.Instance.Device_Id;
		if( FRunner == null ) {
			GameObject	_go		= new GameObject( "TSend_Cmd" );
			GameObject.DontDestroyOnLoad( _go );
			FRunner			= _go.AddComponent< TSend_Cmd_Runner >();
		}
		FRunner.Add( _cmd.To_Json() );
	}
	static void	On_Reply( WWW _www )
	{
		SimpleJson.JsonObject	_obj	= null;
		if( string.IsNullOrEmpty( _www.error ) && !string.IsNullOrEmpty( _www.text ) ) {
			_obj	= SimpleJson.SimpleJson.DeserializeObject< SimpleJson.JsonObject >( _www.text );
		}
		// A network error or an empty body ends here with Ret_Disconnect instead of a handler
		// call.
		if( _obj == null ) {
			Debug.Log( "TSend_Cmd: no answer from " + Server_Url + ( string.IsNullOrEmpty( _www.error ) ? "" : " (" + _www.error + ")" ) );
			TEventArgs.Send( new TEventArgs( TEventArgs.IDs.Ret_Disconnect ) );
			return;
		}
		object	_cmd_id;
		object	_job_id;
		_obj.TryGetValue( "Cmd_Id", out _cmd_id );
		_obj.TryGetValue( "Job_Id", out _job_id );
		OnCmdEventHandler	_handler;
		// A reply without a string Cmd_Id, or with one that has no registered handler, is dropped
		// without any event.
		if( !( _cmd_id is string ) || !FHandlers.TryGetValue( (string)_cmd_id, out _handler ) ) {
			return;
		}
		TEventArgs	_args	= _handler( _job_id as string, _www.text );
		if( _args != null ) {
			TEventArgs.Send( _args );
		}
	}

	// ============================================================================
	//	Runner ( hidden, kept over scene loads ).
	// ============================================================================
	public class	TSend_Cmd_Runner : MonoBehaviour
	{
		Queue< string >			FQueue							= new Queue< string >();
		bool					FBusy_Flag						= false;

		public void	Add( string _json )
		{
			FQueue.Enqueue( _json );
			Send_Next();
		}
		void	Send_Next()
		{
			// While a request is in flight, new commands only wait in the queue, so they go out in
			// the order added.
			if( FBusy_Flag || FQueue.Count == 0 ) {
				return;
			}
			FBusy_Flag	= true;
			StartCoroutine( OnCoroutine_Send( FQueue.Dequeue() ) );
		}
		IEnumerator	OnCoroutine_Send( string _json )
		{
			WWW		_www	= new WWW( Server_Url, Encoding.UTF8.GetBytes( _json ) );
			yield return	_www;
			// The next queued request starts before this reply is handled, so replies are
			// processed while the following request is already in flight.
			FBusy_Flag	= false;
			Send_Next();
			On_Reply( _www );
			_www.Dispose();
		}
	}
}
