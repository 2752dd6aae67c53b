/*
 * Holds the player's chosen language folder in one shared data instance. The value lives only in
 * PlayerPrefs: each read falls back to "zh_TW" when nothing is stored, and each write saves at
 * once so the choice survives a restart.
 */
using UnityEngine;

//============================================================================
//	Game Data.
//============================================================================
public class	TGameData
{
	// ============================================================================
	//	Sungleton.
	// ============================================================================
	static	TGameData			FInstance						= null;
	public static				TGameData		Instance
	{
		get {
			if( FInstance == null ) {
				FInstance	= new TGameData();
			}
			return FInstance;
		}
	}
	// ============================================================================
	//	Language ("zh_TW" or "en"), kept in PlayerPrefs.
	// ============================================================================
	const string				LanguageFolder_Key				= "LanguageFolder";
	const string				Default_LanguageFolder			= "zh_TW";

	public string				LanguageFolder
	{
		get {
			// Read on every access, so no copy kept in this object can go stale.
			return	PlayerPrefs.GetString( LanguageFolder_Key, Default_LanguageFolder );
		}
		set {
			PlayerPrefs.SetString( LanguageFolder_Key, value );
			PlayerPrefs.Save();
		}
	}
}
