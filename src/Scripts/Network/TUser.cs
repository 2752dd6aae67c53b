//============================================================================
//	User ( profile ).
//============================================================================
public class	TUser
{
	/// <summary>
	/// Filled field by field from rank data in TLeaderBoard_Datas.Decode_Data, which copies each of
	/// these five values.
	/// </summary>
	public int					Id								= 0;
	public string				NickName						= null;
	public string				Country							= null;
	public string				OS								= null;	// "iOS" / "Android"
	public string				Image_Url						= null;
}
