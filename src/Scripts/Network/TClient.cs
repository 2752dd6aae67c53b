/*
 * Handles this device's sign-in with the server. Creating the single instance registers OnCmdEvent
 * with TSend_Cmd under "TClient", and TSend_Cmd reads Device_Id from this instance for every
 * command it sends, so any send also makes sure replies for this id have a handler. Req_Login
 * queues a TReq_Login; its reply, routed by job id, updates TUsers and marks TSend_Cmd as logged
 * in.
 */
using System;
using UnityEngine;

//============================================================================
//	Client ( this device's sign-in ).
//============================================================================
public class	TClient
{
	// ============================================================================
	//	Commnad Id.
	// ============================================================================
	public class	Job_Ids {
		public const string		TReq_Login						= "TReq_Login";
		public const string		TRet_Login						= "TRet_Login";
	}
	public const string			Cmd_Id							= "TClient";
	const string				Device_Id_Key					= "Device_Id";

	// ============================================================================
	//	Sungleton.
	// ============================================================================
	static	TClient				FInstance						= null;
	public static				TClient			Instance
	{
		get {
			if( FInstance == null ) {
				FInstance	= new TClient();
			}
			return FInstance;
		}
	}
	// ============================================================================
	//	Constuctor.
	// ============================================================================
	public	TClient()
	{
		// Add_OnCmdEvent overwrites by id, so a second TClient would take over the handler.
		TSend_Cmd.Add_OnCmdEvent( Cmd_Id, OnCmdEvent );
	}
	// ============================================================================
	//	Device Id ( made once, kept in PlayerPrefs ).
	// ============================================================================
	public string	Device_Id
	{
		get {
			// An empty stored id counts as missing, so a new GUID is made and saved at once; later
			// reads return that one.
			string	_id		= PlayerPrefs.GetString( Device_Id_Key, string.Empty );
			if( string.IsNullOrEmpty( _id ) ) {
				_id		= Guid.NewGuid().ToString();
				PlayerPrefs.SetString( Device_Id_Key, _id );
				PlayerPrefs.Save();
			}
			return	_id;
		}
	}
	// ============================================================================
	//	OnCmdEvent.
	// ============================================================================
	public TEventArgs	OnCmdEvent( string _job_id, string _str )
	{
		TEventArgs	_args	= null;
		// Job ids other than TRet_Login give null, and TSend_Cmd then raises no event.
		switch( _job_id ) {
		case Job_Ids.TRet_Login:
			_args	= OnRet_Login( _str );
			break;
		}
		return	_args;
	}
	// ============================================================================
	//	Commands.
	// ============================================================================
	public class	TCmd_User_Data:TUser {
	}
	public class	TReq_Login:TBase_Cmd {
		public TReq_Login() : base( Cmd_Id, Job_Ids.TReq_Login ) {}
	}
	public class	TRet_Login:TBase_Cmd {
		public int				Hints						= 0;
		public int				Admin_Flag					= 0;
		public TRet_Login() : base( Cmd_Id, Job_Ids.TRet_Login ) {}
	}
	public void	Req_Login()
	{
		TReq_Login	_cmd	= new TReq_Login();
		TSend_Cmd.Send_Cmd( _cmd );
	}
	public TEventArgs	OnRet_Login( string _str )
	{
		// A reply that does not deserialize ends here with no event.
		TRet_Login	_ret	= SimpleJson.SimpleJson.DeserializeObject< TRet_Login >( _str );
		if( _ret == null ) {
			return	null;
		}
		TUsers.Instance.Hints		= _ret.Hints;
		// Any non-zero flag counts as admin.
		TUsers.Instance.Admin_Flag	= _ret.Admin_Flag != 0;
		// Records the current server and device as logged in before listeners hear Ret_Login.
		TSend_Cmd.Set_Login();
		return	new TEventArgs( TEventArgs.IDs.Ret_Login );
	}
}
