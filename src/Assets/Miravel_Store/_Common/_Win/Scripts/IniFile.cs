/*
 * Parses INI-style text into an ordered list of named sections, each an ordered list of key/value
 * pairs, and writes it back out with Get_Text. Section and key names match without regard to case,
 * and a repeated name updates the existing entry in place, so order is that of first appearance.
 * LoadFromText is the one parser: Load only supplies a TextAsset's text, and SetKeyValue and the
 * getters work on the same section list.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;

//============================================================================
//	Ini File ( [Section] / Key=Value text ).
//============================================================================
public class	IniFile
{
	// ============================================================================
	//	Section.
	// ============================================================================
	public class	IniSection
	{
		// ============================================================================
		//	Key.
		// ============================================================================
		public class	IniKey
		{
			public string		Name						= null;
			public string		Value						= null;

			public	IniKey( string _name, string _value )
			{
				Name		= _name;
				Value		= _value;
			}
		}

		public string			Name						= null;
		List< IniKey >			FKeys						= new List< IniKey >();

		public	IniSection( string _name )
		{
			Name		= _name;
		}
		public List< IniKey >	Keys
		{
			get {
				return	FKeys;
			}
		}
		internal IniKey	GetKey( string _name )
		{
			foreach( IniKey _key in FKeys ) {
				if( string.Equals( _key.Name, _name, StringComparison.OrdinalIgnoreCase ) ) {
					return	_key;
				}
			}
			return	null;
		}
		/// <summary>
		/// A new name is appended; an existing one (case-insensitive) keeps its place and spelling
		/// and only takes the new value.
		/// </summary>
		internal void	SetKeyValue( string _name, string _value )
		{
			IniKey	_key	= GetKey( _name );
			if( _key == null ) {
				FKeys.Add( new IniKey( _name, _value ) );
			} else {
				_key.Value	= _value;
			}
		}
	}

	// ============================================================================
	//	Value.
	// ============================================================================
	List< IniSection >			FSections						= new List< IniSection >();

	// ============================================================================
	//	Load.
	// ============================================================================
	public void	Load( TextAsset _asset, bool _merge )
	{
		// A null asset counts as empty text, so without merging it still clears what was loaded.
		LoadFromText( _asset == null ? string.Empty : _asset.text, _merge );
	}
	// _merge: false replaces what is loaded, true adds to it (same keys overwritten).
	public void	LoadFromText( string _text, bool _merge )
	{
		if( !_merge ) {
			FSections.Clear();
		}
		if( string.IsNullOrEmpty( _text ) ) {
			return;
		}
		IniSection	_section	= null;
		// Leading byte-order marks are dropped; splitting on '\n' and trimming each line also
		// removes a trailing '\r', so CRLF text parses the same.
		foreach( string _raw in _text.TrimStart( '\uFEFF' ).Split( '\n' ) ) {
			string	_line	= _raw.Trim();
			if( _line.Length == 0 || _line[0] == ';' || _line[0] == '#' ) {
				continue;
			}
			// A line such as "[ Main ]" opens section "Main"; "[]" opens the section with the
			// empty name.
			if( _line[0] == '[' && _line[_line.Length - 1] == ']' ) {
				_section	= Get_Or_Add_Section( _line.Substring( 1, _line.Length - 2 ).Trim() );
				continue;
			}
			// Only the first '=' splits, so "a=b=c" gives key "a" with value "b=c"; lines with no
			// '=' or starting with it have no key and are skipped.
			int	_pos	= _line.IndexOf( '=' );
			if( _pos <= 0 ) {
				continue;
			}
			// Keys before any header go into the empty-named section, which Get_Text writes back
			// without a header.
			if( _section == null ) {
				_section	= Get_Or_Add_Section( string.Empty );
			}
			_section.SetKeyValue( _line.Substring( 0, _pos ).Trim(), _line.Substring( _pos + 1 ).Trim() );
		}
	}

	// ============================================================================
	//	Get / Set.
	// ============================================================================
	public IniSection	GetSection( string _name )
	{
		IniSection	_section	= Find_Section( _name );
		// A missing section comes back as a new empty one that is not added to this file, so
		// editing it changes nothing here.
		return	_section ?? new IniSection( _name );
	}
	public string	GetValue_AsString( string _section, string _key, string _default )
	{
		IniSection	_sec	= Find_Section( _section );
		IniSection.IniKey	_k	= _sec == null ? null : _sec.GetKey( _key );
		return	_k == null ? _default : _k.Value;
	}
	public int	GetValue_AsInt( string _section, string _key, int _default )
	{
		int	_value;
		// A missing key passes null, which fails to parse; invariant culture with
		// NumberStyles.Integer takes "-12" but not "1,000", which returns the default.
		if( int.TryParse( GetValue_AsString( _section, _key, null ), NumberStyles.Integer, CultureInfo.InvariantCulture, out _value ) ) {
			return	_value;
		}
		return	_default;
	}
	public void	SetKeyValue( string _section, string _key, string _value )
	{
		Get_Or_Add_Section( _section ).SetKeyValue( _key, _value );
	}
	public string	Get_Text()
	{
		StringBuilder	_sb		= new StringBuilder();
		foreach( IniSection _section in FSections ) {
			// A header is skipped only for the empty-named section when it comes first; placed
			// later it is written as "[]", which reloads into that same section.
			if( _section.Name.Length > 0 || _sb.Length > 0 ) {
				_sb.Append( '[' ).Append( _section.Name ).Append( "]\n" );
			}
			foreach( IniSection.IniKey _key in _section.Keys ) {
				_sb.Append( _key.Name ).Append( '=' ).Append( _key.Value ).Append( '\n' );
			}
		}
		return	_sb.ToString();
	}
	IniSection	Find_Section( string _name )
	{
		foreach( IniSection _section in FSections ) {
			if( string.Equals( _section.Name, _name, StringComparison.OrdinalIgnoreCase ) ) {
				return	_section;
			}
		}
		return	null;
	}
	IniSection	Get_Or_Add_Section( string _name )
	{
		IniSection	_section	= Find_Section( _name );
		if( _section == null ) {
			_section	= new IniSection( _name );
			FSections.Add( _section );
		}
		return	_section;
	}
}
