/*
 * Shows a user's profile picture on a UI Image, fetching it from a URL through a disk cache or
 * falling back to a default sprite. The Show and Empty methods only record the request and raise
 * FUpdate_Flag. Update then cancels any running download and either starts DownloadImage or
 * assigns the fallback sprite. DownloadImage resolves Facebook Graph URLs to the real image URL,
 * then reuses a cached file named by the URL's MD5 hash, or downloads the image, shrinks it to
 * 100x100 and caches it. Paths that assign a sprite also set FFader_Time, which Update uses to
 * fade the image in from black, and URLs that fail go into a static list shared by all instances
 * so they are not requested again.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

//-----------------------------------------------------------------------------
/// <summary>ユーザプロフィール画像処理</summary>
//-----------------------------------------------------------------------------
public class TProFile_Image : MonoBehaviour
{
	private Image		Self_Image;					//自分のImageコンポーネント
	/// <summary>
	/// Sprite the Image had in Awake, used as the fallback whenever no URL image can be shown.
	/// </summary>
	private Sprite		FProFile_Sprite;			//プロフィール画像
	private bool		FUpdate_Flag;				//変更フラグ
	/// <summary>
	/// Seconds left in the fade-in; setting it to 0.125 starts a fade and Update counts it down to
	/// 0.
	/// </summary>
	private float		FFader_Time;				//フェード用時間(秒）
	private Sprite		FEmpty_Sprite;				//空のスプライト
	/// <summary>
	/// Show(string) compares against this to skip reloading a URL that is already shown.
	/// </summary>
	private string		FImage_Url = "Default";		//プロフィール画像URL

	/// <summary>
	/// Static, so a URL that failed in any instance is skipped by all of them; the list is created
	/// on first use.
	/// </summary>
	private static List<string>	Error_Url_List = null;		//エラー中のURL一覧

	//-----------------------------------------------------------------------------
	/// <summary>プロフィール画像のバイナリ（JPG)</summary>
	//-----------------------------------------------------------------------------
	public byte[] Image_Bytes
	{
		get
		{
			// Re-encodes whatever sprite is currently shown, which may be the fallback sprite, as
			// JPG bytes.
			return Self_Image.sprite.texture.EncodeToJPG();
		}
	}

	//-----------------------------------------------------------------------------
	/// <summary>Awake関数</summary>
	//-----------------------------------------------------------------------------
	void Awake()
	{
		Self_Image = GetComponent<Image>();
		FProFile_Sprite = Self_Image.sprite;
	}

	//-----------------------------------------------------------------------------
	/// <summary>Start関数</summary>
	//-----------------------------------------------------------------------------
	void Start ()
    {
		
	}

	//-----------------------------------------------------------------------------
	/// <summary>Update関数</summary>
	//-----------------------------------------------------------------------------
	void Update () 
	{
		if ( FUpdate_Flag )
		{
			FUpdate_Flag = false;
			// Cancels an older DownloadImage so its late result cannot overwrite the image for the
			// new URL.
			StopAllCoroutines();	// 前のダウンロードは中止

			// URLのとき
			if ( THelper.IsUrl( FImage_Url ) )
			{
				StartCoroutine( DownloadImage( FImage_Url ) );
			}
			else
			{
				// FEmpty_Sprite comes from Show(Sprite); Empty clears it, so the sprite captured
				// in Awake is used instead.
				if ( FEmpty_Sprite != null ) Self_Image.sprite = FEmpty_Sprite;
				else Self_Image.sprite = FProFile_Sprite;
				FFader_Time = 0.125f;
			}
		}

		// フェード中のとき
		if ( FFader_Time > 0 )
		{
			FFader_Time -= Time.deltaTime;
			if ( FFader_Time < 0 ) FFader_Time = 0;
			// Lerps by the remaining fraction: with 0.125 s left the tint is black, at 0.0625 s
			// mid grey, and at 0 white, so the sprite shows untinted.
			Self_Image.color = Color.Lerp( Color.white, Color.black, FFader_Time/0.125f );
		}
	}

	//-----------------------------------------------------------------------------
	/// <summary>画像をリサイズしてテクスチャ作成</summary>
	//-----------------------------------------------------------------------------
	Texture2D ScaleTexture( Texture2D source, int targetWidth, int targetHeight )
    {
        Texture2D result = new Texture2D( targetWidth, targetHeight, TextureFormat.ARGB32, false );
        for( int i = 0; i < result.height; ++i )
        {
            for( int j = 0; j < result.width; ++j )
            {
                // Samples the source by normalized position, so any source size maps onto the
                // target; in a 100-wide result, column 50 reads u = 0.5.
                Color newColor = source.GetPixelBilinear( (float)j / (float)result.width, (float)i / (float)result.height );
				result.SetPixel( j, i, newColor );
            }
        }
        // Uploads the SetPixel changes to the GPU; without Apply the texture would not show them.
        result.Apply();
        return result;
    }

	//-----------------------------------------------------------------------------
	/// <summary>プロフィール画像ダウンロード処理</summary>
	//-----------------------------------------------------------------------------
	IEnumerator DownloadImage( string _url )
    {
		bool _error = false;

		// ■Facebook処理■
		if ( _url.IndexOf( "https://graph.facebook.com" ) == 0 )
		{
			// Makes the Graph API return JSON that holds the picture address instead of
			// redirecting to the image itself.
			_url += "&redirect=false";		// リダイレクトなし

			WWW www = new WWW( _url );
			yield return www;

            if ( www.error == null )
            {
				try
				{
	                Debug.Log( www.text );
    	            var dict = SimpleJson.SimpleJson.DeserializeObject<SimpleJson.JsonObject>( www.text );
        	        var data = dict[ "data" ] as SimpleJson.JsonObject;
					// The extracted address replaces _url, so the cache name and the request below
					// both use the real image URL.
					_url = data[ "url" ] as string;
				}
				catch
				{
					// A reply that cannot be parsed sets _error, which skips the cache and
					// download steps entirely.
					_error = true;
				}
			}
			else
			{
				// The failing Graph URL, including the appended parameter, is recorded, and
				// control still falls through to the cache step with that same URL.
				if ( Error_Url_List == null ) Error_Url_List = new List<string>();
				if ( !Error_Url_List.Contains( _url ) ) Error_Url_List.Add( _url );
				Self_Image.sprite = FProFile_Sprite;
			}
			www.Dispose();
		}
		if ( !_error )
		{
			// The cache key is the MD5 hash of the final URL, stored under the user folder of the
			// temporary cache path.
			string _filename = Application.temporaryCachePath + "/user/" + THelper.MD5Hash( _url );
			string _path = System.IO.Path.GetDirectoryName( _filename );
			if ( !System.IO.Directory.Exists( _path ) ) System.IO.Directory.CreateDirectory( _path );

			Texture2D _tex = null;
			if ( System.IO.File.Exists( _filename ) )
			{
				byte[]	bytes = System.IO.File.ReadAllBytes( _filename );
				_tex = new Texture2D( 2, 2, TextureFormat.ARGB32, false );
				// LoadImage replaces the 2x2 placeholder with the decoded file's own size.
				_tex.LoadImage( bytes );

				Self_Image.sprite = Sprite.Create( _tex, new Rect(0, 0, _tex.width, _tex.height), new Vector2(0.5f, 0.5f) );
				FFader_Time = 0.125f;
			}
			else
			{
				if ( Error_Url_List == null ) Error_Url_List = new List<string>();
				// A URL that failed before is not requested again while the static list holds it.
				if ( Error_Url_List.Contains( _url ) )
				{
					Self_Image.sprite = FProFile_Sprite;
				}
				else
				{
					WWW www = new WWW( _url );
					yield return www;

					if ( www.error == null )
					{
						// Every download is shrunk to 100x100 before caching, so later cache hits
						// load at that size.
						_tex = ScaleTexture( www.texture, 100, 100 );
						System.IO.File.WriteAllBytes( _filename, _tex.EncodeToPNG() );			// 画像ファイル保存
						Self_Image.sprite = Sprite.Create( _tex, new Rect(0, 0, _tex.width, _tex.height), new Vector2(0.5f, 0.5f) );
					}
					else
					{
						if ( !Error_Url_List.Contains( _url ) ) Error_Url_List.Add( _url );
						Self_Image.sprite = FProFile_Sprite;
					}
					www.Dispose();
				}
				// Set on both success and failure, so the fade also runs over the fallback sprite.
				FFader_Time = 0.125f;
			}
		}
    }

	//-----------------------------------------------------------------------------
	/// <summary>プロフィール画像表示</summary>
	/// <param name="_user">TUserクラス</param>
	//-----------------------------------------------------------------------------
	public void Show( TUser _user )
	{
		Show( _user.Image_Url );
	}

	//-----------------------------------------------------------------------------
	/// <summary>プロフィール画像表示</summary>
	/// <param name="_image_url">プロフィール画像URL</param>
	//-----------------------------------------------------------------------------
	public void Show( string _image_url )
	{
		// A repeated call for the same URL does nothing unless the object was hidden, because
		// deactivating it stops its coroutines.
		if ( FImage_Url != _image_url || !this.gameObject.activeSelf )
		{
			FImage_Url = _image_url;
			FUpdate_Flag = true;
			// Starts black so that the fade driven by Update reveals the new picture.
			Self_Image.color = Color.black;
			this.gameObject.SetActive( true );
		}
	}

	//-----------------------------------------------------------------------------
	/// <summary>プロフィール画像表示（空のスプライトで）</summary>
	//-----------------------------------------------------------------------------
	public void Empty()
	{
		FUpdate_Flag = true;
		FEmpty_Sprite = null;
		FImage_Url = string.Empty;
		Self_Image.color = Color.black;
		this.gameObject.SetActive( true );
	}
	
	//-----------------------------------------------------------------------------
	/// <summary>プロフィール画像表示</summary>
	/// <param name="_empty_sprite">空のスプライト</param>
	//-----------------------------------------------------------------------------
	public void Show( Sprite _empty_sprite )
	{
		FUpdate_Flag = true;
		FEmpty_Sprite = _empty_sprite;
		FImage_Url = string.Empty;
		Self_Image.color = Color.black;
		this.gameObject.SetActive( true );
	}

	//-----------------------------------------------------------------------------
	/// <summary>プロフィール画像非表示</summary>
	//-----------------------------------------------------------------------------
	public void Hiden()
	{
		this.gameObject.SetActive( false );
	}
}
