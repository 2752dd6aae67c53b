/*
 * Loads the current language's menu strings once, when Instance is first read, from the
 * Text/<LanguageFolder>/Menu resource into an ini table, then looks each one up by number under
 * the Menu section.
 */
using UnityEngine;

//============================================================================
//	Text Datas (menu texts of the chosen language).
//============================================================================
public class	TText_Datas
{
	// ============================================================================
	//	Sungleton.
	// ============================================================================
	static	TText_Datas			FInstance						= null;
	public static				TText_Datas		Instance
	{
		get {
			if( FInstance == null ) {
				FInstance	= new TText_Datas();
				FInstance.Init();
			}
			return FInstance;
		}
	}
	// ============================================================================
	//	Value.
	// ============================================================================
	const string				Menu_Section					= "Menu";
	IniFile						FMenu_IniFile					= new IniFile();

	// ============================================================================
	//	Init.
	// ============================================================================
	public void	Init()
	{
		TextAsset	_ta		= Resources.Load< TextAsset >( "Text/" + TGameData.Instance.LanguageFolder + "/Menu" );
		if( _ta == null ) {
			Debug.Log( "TText_Datas: Text/" + TGameData.Instance.LanguageFolder + "/Menu not found." );
		}
		// A missing resource is logged and loaded as empty text instead of stopping Init.
		FMenu_IniFile.LoadFromText( _ta == null ? string.Empty : _ta.text, false );
	}
	public string	Get_Menu_Text( int _id )
	{
		string	_text	= FMenu_IniFile.GetValue_AsString( Menu_Section, _id.ToString(), null );
		if( _text == null ) {
			// A missing id comes back as a hash and its number, e.g. 12 gives "#12".
			return	string.Format( "#{0}", _id );
		}
		// Escaped backslash-n pairs in the ini text become real line breaks.
		return	_text.Replace( "\\n", "\n" );
	}
}
