//============================================================================
//	Base Command ( what goes over the wire ).
//============================================================================
public class	TBase_Cmd
{
	// The command id is kept private: the commands nested in TTitle_Client / TClient
	// pass their owner's Cmd_Id constant to this constructor by that same name.
	string						FCmd_Id							= null;
	public string				Job_Id							= null;
	public string				Device_Id						= null;

	public	TBase_Cmd( string _cmd_id, string _job_id )
	{
		FCmd_Id		= _cmd_id;
		Job_Id		= _job_id;
	}
	// ============================================================================
	//	Json: Cmd_Id, Job_Id, Device_Id, then the command's own fields.
	// ============================================================================
	public string	To_Json()
	{
		SimpleJson.JsonObject	_fields	= SimpleJson.SimpleJson.DeserializeObject< SimpleJson.JsonObject >( SimpleJson.SimpleJson.SerializeObject( this ) );
		SimpleJson.JsonObject	_obj	= new SimpleJson.JsonObject();
		_obj["Cmd_Id"]		= FCmd_Id;
		_obj["Job_Id"]		= Job_Id;
		_obj["Device_Id"]	= Device_Id;
		foreach( string _key in _fields.Keys ) {
			if( !_obj.ContainsKey( _key ) ) {
				_obj[_key]	= _fields[_key];
			}
		}
		return	SimpleJson.SimpleJson.SerializeObject( _obj );
	}
}
