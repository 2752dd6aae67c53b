/*
 * Shared static helpers for finding scene objects by name, playing sound and music, tracking ad
 * state, and formatting text. Lookups walk the active scene's root objects and their children
 * depth first and take the first name match. Sound effects and music each play from an object
 * created on first use and kept across scene loads; music runs through TMusic_Player, which fades
 * per frame in Update. Ad height is zero while ads are removed, either by flag or until a stored
 * Unix time.
 */
using System;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Advertisements;

//============================================================================
//	Helper.
//============================================================================
public static class	THelper
{
	// ============================================================================
	//	Find.
	// ============================================================================
	public static GameObject	Get_GameObject( string _name, bool _flag = false )
	{
		// Roots are checked in order, each root before its children, and a child's whole subtree
		// is searched before the next sibling; with _flag a miss is logged.
		foreach( GameObject _root in SceneManager.GetActiveScene().GetRootGameObjects() ) {
			if( _root.name == _name ) {
				return	_root;
			}
			GameObject	_go		= Find_Child( _root.transform, _name );
			if( _go != null ) {
				return	_go;
			}
		}
		if( _flag ) {
			Debug.Log( "THelper.Get_GameObject: \"" + _name + "\" not found." );
		}
		return	null;
	}
	public static T		Get_Component< T >( string _name, bool _flag = false ) where T : Component
	{
		foreach( GameObject _root in SceneManager.GetActiveScene().GetRootGameObjects() ) {
			// A matching name without a T does not end the search, so a later object of that name
			// that has one can still be returned.
			if( _root.name == _name ) {
				T	_t		= _root.GetComponent< T >();
				if( _t != null ) {
					return	_t;
				}
			}
			T	_child	= Find_Child_Component< T >( _root.transform, _name );
			if( _child != null ) {
				return	_child;
			}
		}
		if( _flag ) {
			Debug.Log( "THelper.Get_Component: " + typeof( T ).Name + " \"" + _name + "\" not found." );
		}
		return	null;
	}
	public static GameObject	GetChild_GameObject( GameObject _parent, string _name, bool _flag = false )
	{
		// Only descendants are searched, never the parent itself; a null parent gives null, logged
		// when _flag is set.
		GameObject	_go		= _parent == null ? null : Find_Child( _parent.transform, _name );
		if( _go == null && _flag ) {
			Debug.Log( "THelper.GetChild_GameObject: \"" + _name + "\" not found under \"" + ( _parent == null ? "null" : _parent.name ) + "\"." );
		}
		return	_go;
	}
	public static T		GetChild_Component< T >( GameObject _parent, string _name, bool _flag = false ) where T : Component
	{
		T	_t	= _parent == null ? null : Find_Child_Component< T >( _parent.transform, _name );
		if( _t == null && _flag ) {
			Debug.Log( "THelper.GetChild_Component: " + typeof( T ).Name + " \"" + _name + "\" not found under \"" + ( _parent == null ? "null" : _parent.name ) + "\"." );
		}
		return	_t;
	}
	static GameObject	Find_Child( Transform _parent, string _name )
	{
		for( int i = 0; i < _parent.childCount; i++ ) {
			Transform	_child	= _parent.GetChild( i );
			if( _child.gameObject.name == _name ) {
				return	_child.gameObject;
			}
			GameObject	_go		= Find_Child( _child, _name );
			if( _go != null ) {
				return	_go;
			}
		}
		return	null;
	}
	static T	Find_Child_Component< T >( Transform _parent, string _name ) where T : Component
	{
		for( int i = 0; i < _parent.childCount; i++ ) {
			Transform	_child	= _parent.GetChild( i );
			if( _child.gameObject.name == _name ) {
				T	_t		= _child.gameObject.GetComponent< T >();
				if( _t != null ) {
					return	_t;
				}
			}
			T	_found	= Find_Child_Component< T >( _child, _name );
			if( _found != null ) {
				return	_found;
			}
		}
		return	null;
	}

	// ============================================================================
	//	Sound.
	// ============================================================================
	static float			FSound_Volume					= 1.0f;
	static AudioSource		FSound_Source					= null;
	static TMusic_Player	FMusic_Player					= null;

	public static float		Sound_Volume
	{
		get {
			return	FSound_Volume;
		}
	}
	static AudioSource	Sound_Source
	{
		get {
			if( FSound_Source == null ) {
				GameObject	_go		= new GameObject( "Sound_Source" );
				GameObject.DontDestroyOnLoad( _go );
				FSound_Source		= _go.AddComponent< AudioSource >();
			}
			return	FSound_Source;
		}
	}
	static TMusic_Player	Music_Player
	{
		get {
			if( FMusic_Player == null ) {
				GameObject	_go		= new GameObject( "Music_Source" );
				GameObject.DontDestroyOnLoad( _go );
				// The AudioSource is added first so TMusic_Player's Source finds it with
				// GetComponent.
				_go.AddComponent< AudioSource >();
				FMusic_Player		= _go.AddComponent< TMusic_Player >();
			}
			return	FMusic_Player;
		}
	}
	public static void	PlaySound( AudioClip _clip )
	{
		if( _clip == null ) {
			return;
		}
		AudioSource	_source	= Sound_Source;
		// Volume is set on every call; PlayOneShot lets overlapping effects share the one source.
		_source.volume		= Sound_Volume;
		_source.PlayOneShot( _clip );
	}
	public static void	PlayMusic( string _path )
	{
		// Plays at once with no fading and loops.
		PlayMusic( _path, 0.0f, 0.0f, true );
	}
	public static void	PlayMusic( string _path, float _fade_in, float _fade_out, bool _loop )
	{
		Music_Player.Play( _path, _fade_in, _fade_out, _loop );
	}
	public static void	StopMusic( float _fade_out )
	{
		Music_Player.Stop( _fade_out );
	}
	public static void	PauseMusic()
	{
		// Pause and unpause act on the source directly and leave any fade state as it is.
		Music_Player.Source.Pause();
	}
	public static void	UnpauseMusic()
	{
		Music_Player.Source.UnPause();
	}

	// ============================================================================
	//	Music Player (on the "Music_Source" object).
	// ============================================================================
	public class	TMusic_Player : MonoBehaviour
	{
		AudioSource		FSource							= null;
		string			FPath							= null;
		string			FNext_Path						= null;
		bool			FNext_Loop						= true;
		float			FFade_In						= 0.0f;
		float			FFade_Out						= 0.0f;
		/// <summary>
		/// Fade state: -1 fades out and then starts FNext_Path or stops, +1 fades in up to
		/// Sound_Volume, 0 holds.
		/// </summary>
		int				FFade_Dir						= 0;	// -1:Out	+1:In

		public AudioSource	Source
		{
			get {
				if( FSource == null ) {
					FSource		= GetComponent< AudioSource >();
				}
				return	FSource;
			}
		}
		public void	Play( string _path, float _fade_in, float _fade_out, bool _loop )
		{
			// A request for the track already playing, not fading out and with nothing pending,
			// only updates looping instead of restarting it.
			if( _path == FPath && FNext_Path == null && FFade_Dir >= 0 && Source.isPlaying ) {
				Source.loop		= _loop;
				return;
			}
			FNext_Path		= _path;
			FNext_Loop		= _loop;
			FFade_In		= _fade_in;
			FFade_Out		= _fade_out;
			// With a fade-out, the switch waits for Update to bring the volume to zero; otherwise
			// the new track starts now.
			if( Source.isPlaying && _fade_out > 0.0f ) {
				FFade_Dir	= -1;
			} else {
				Start_Next();
			}
		}
		public void	Stop( float _fade_out )
		{
			// Clearing the pending path makes a fade-out end in silence rather than start a queued
			// track.
			FNext_Path		= null;
			FFade_Out		= _fade_out;
			if( Source.isPlaying && _fade_out > 0.0f ) {
				FFade_Dir	= -1;
			} else {
				FFade_Dir	= 0;
				FPath		= null;
				Source.Stop();
			}
		}
		void	Start_Next()
		{
			Source.Stop();
			FPath			= FNext_Path;
			FNext_Path		= null;
			// FPath is a path under Resources; the old track was already stopped above.
			Source.clip		= Resources.Load< AudioClip >( FPath );
			Source.loop		= FNext_Loop;
			// A fade-in begins at volume zero; otherwise the track starts at full Sound_Volume.
			if( FFade_In > 0.0f ) {
				Source.volume	= 0.0f;
				FFade_Dir		= 1;
			} else {
				Source.volume	= Sound_Volume;
				FFade_Dir		= 0;
			}
			Source.Play();
		}
		void	Update()
		{
			if( FFade_Dir < 0 ) {
				// Volume drops by Sound_Volume * deltaTime / FFade_Out each frame: with volume 1,
				// a 0.5 second fade and 0.02 second frames, it loses 0.04 a frame and reaches zero
				// after 25 frames.
				Source.volume	= Math.Max( 0.0f, Source.volume - Sound_Volume * Time.deltaTime / FFade_Out );
				if( Source.volume <= 0.0f ) {
					FFade_Dir	= 0;
					if( FNext_Path != null ) {
						Start_Next();
					} else {
						FPath		= null;
						Source.Stop();
					}
				}
			} else if( FFade_Dir > 0 ) {
				// Fade-in mirrors this, rising by Sound_Volume * deltaTime / FFade_In and capped
				// at Sound_Volume.
				Source.volume	= Math.Min( Sound_Volume, Source.volume + Sound_Volume * Time.deltaTime / FFade_In );
				if( Source.volume >= Sound_Volume ) {
					FFade_Dir	= 0;
				}
			}
		}
	}

	// ============================================================================
	//	Screen.
	// ============================================================================
	public static int	Screen_FrameRate
	{
		set {
			Application.targetFrameRate	= value;
		}
	}
	public static void	Exit()
	{
		Application.Quit();
	}

	// ============================================================================
	//	AD.
	// ============================================================================
	const string		Banner_Placement				= "banner";
	const string		Interstitial_Placement			= "video";
	const float			Banner_Height					= 100.0f;
	const string		AdMob_App_Id					= "ADMOB_APP_ID";

	static float		FAD_Height						= 0.0f;
	static bool			FRemove_AD_Flag0				= false;
	static long			FRemove_AD_Time					= 0;

	public static float	AD_Height
	{
		get {
			// While ads are removed the layout reserves no height, whatever the last banner check
			// stored.
			return	Is_Remove_AD() ? 0.0f : FAD_Height;
		}
	}
	public static bool	Remove_AD_Flag0
	{
		set {
			FRemove_AD_Flag0	= value;
		}
	}
	// Unix time (seconds) until which ads stay removed.
	public static long	Remove_AD_Time
	{
		set {
			FRemove_AD_Time		= value;
		}
	}
	static bool	Is_Remove_AD()
	{
		// The time is compared in UTC seconds: setting Remove_AD_Time to now plus 86400 removes
		// ads for a day, and the default 0 leaves only the flag.
		return	FRemove_AD_Flag0 || DateTimeOffset.UtcNow.ToUnixTimeSeconds() < FRemove_AD_Time;
	}
	public static void	Init_Admob_InterstitialAd()
	{
		if( Advertisement.isSupported && !Advertisement.isInitialized ) {
			Advertisement.Initialize( AdMob_App_Id, false );
		}
	}
	public static void	Show_AdMob_Banner()
	{
		// This only records the height the layout should reserve: 100 when the banner placement is
		// ready and ads are on, 0 otherwise.
		if( Is_Remove_AD() || !Advertisement.IsReady( Banner_Placement ) ) {
			FAD_Height	= 0.0f;
			return;
		}
		FAD_Height	= Banner_Height;
	}
	public static void	Show_Admob_InterstitialAd( Action _on_closed = null )
	{
		// When ads are removed or the placement is not ready, this returns without calling
		// _on_closed.
		if( Is_Remove_AD() || !Advertisement.IsReady( Interstitial_Placement ) ) {
			return;
		}
		ShowOptions	_options	= new ShowOptions();
		// The callback runs for any result, whether finished, skipped or failed.
		_options.resultCallback	= ( ShowResult _result ) => {
			if( _on_closed != null ) {
				_on_closed();
			}
		};
		Advertisement.Show( Interstitial_Placement, _options );
	}

	// ============================================================================
	//	Print.
	// ============================================================================
	// _short: the number alone (for a format string); otherwise "No.N".
	public static string	Print_Rank( int _idx, bool _short )
	{
		// Turns the index into a 1-based number with invariant grouping: index 1233 gives "1,234",
		// or "No.1,234" when not short.
		string	_no		= ( _idx + 1 ).ToString( "N0", CultureInfo.InvariantCulture );
		return	_short ? _no : "No." + _no;
	}
	public static string	Print_Timer( float _seconds )
	{
		// Fractions are dropped and negatives become 0: 3725.9 gives "1:02:05", 75 gives "01:15",
		// and hours appear only from 3600 seconds up.
		int	_total	= Math.Max( 0, (int)_seconds );
		int	_hour	= _total / 3600;
		int	_min	= _total / 60 % 60;
		int	_sec	= _total % 60;
		if( _hour > 0 ) {
			return	string.Format( "{0}:{1:00}:{2:00}", _hour, _min, _sec );
		}
		return	string.Format( "{0:00}:{1:00}", _min, _sec );
	}
	public static string	Print_DateTime( string _date_time )
	{
		DateTime	_dt;
		// Only the exact "yyyy-MM-dd HH:mm:ss" form is reformatted, to slashes without seconds;
		// anything else comes back unchanged, and null comes back empty.
		if( DateTime.TryParseExact( _date_time, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out _dt ) ) {
			return	_dt.ToString( "yyyy/MM/dd HH:mm", CultureInfo.InvariantCulture );
		}
		return	_date_time ?? string.Empty;
	}

	// ============================================================================
	//	String.
	// ============================================================================
	public static bool	IsUrl( string _str )
	{
		Uri	_uri;
		if( string.IsNullOrEmpty( _str ) || !Uri.TryCreate( _str, UriKind.Absolute, out _uri ) ) {
			return	false;
		}
		// Only absolute http or https addresses count; relative paths and other schemes give
		// false.
		return	_uri.Scheme == Uri.UriSchemeHttp || _uri.Scheme == Uri.UriSchemeHttps;
	}
	public static string	MD5Hash( string _str )
	{
		// Null hashes like the empty string, and the 16-byte digest is written as 32 lowercase hex
		// digits.
		byte[]	_hash	= MD5.HashData( Encoding.UTF8.GetBytes( _str ?? string.Empty ) );
		StringBuilder	_sb	= new StringBuilder( _hash.Length * 2 );
		foreach( byte _b in _hash ) {
			_sb.Append( _b.ToString( "x2" ) );
		}
		return	_sb.ToString();
	}
}
