//============================================================================
//	LeaderBoard Data ( one rank ).
//============================================================================
public class	TLeaderBoard_Data
{
	public int					Idx								= 0;	// 0-based rank index
	public int					Flag							= 0;	// 0:Not arrived	1:Arrived
	public int					Star							= 0;
	public float				Play_Time						= 0.0f;
	public int					Level							= 0;
	public TUser				User_Data						= null;
	public string				Update_DateTime					= null;
}
