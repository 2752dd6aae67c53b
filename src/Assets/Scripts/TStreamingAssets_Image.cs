using UnityEngine;
using UnityEngine.UI;
using System.IO;
using System.Collections;

//-----------------------------------------------------------------------------
/// <summary>StreamingAssetからの画像ファイル読込表示クラス</summary>
//-----------------------------------------------------------------------------
public class TStreamingAssets_Image : MonoBehaviour
{
	public string FileName;

	private Image FSelf_Image;
	private SpriteRenderer FSelf_SpriteRenderer;
	private bool FIs_ReadOK;
	private Texture2D FTexture;

	//-----------------------------------------------------------------------------
	/// <summary>読込が終わったかどうか</summary>
	//-----------------------------------------------------------------------------
	public bool	Is_ReadOK
	{
		get { return this.FIs_ReadOK; }
	}

	//-----------------------------------------------------------------------------
	/// <summary>Awake関数</summary>
	//-----------------------------------------------------------------------------
	void Awake()
	{
		FSelf_Image = GetComponent<Image>();
		FSelf_SpriteRenderer = GetComponent<SpriteRenderer>();
	}

	//-----------------------------------------------------------------------------
	/// <summary>Start関数(Coroutineはスタートが良い...)</summary>
	//-----------------------------------------------------------------------------
	void Start()
	{
		this.FIs_ReadOK = false;
		if ( !string.IsNullOrEmpty( FileName ) )
		{
			if ( FSelf_Image != null ) FSelf_Image.color = Color.black;
			if ( FSelf_SpriteRenderer != null ) FSelf_SpriteRenderer.color = Color.black;
			StartCoroutine( OnCoroutine_ReadFromCatch() );
		}
	}

	//-----------------------------------------------------------------------------
	/// <summary>Update関数</summary>
	//-----------------------------------------------------------------------------
	void Update ()
	{
	
	}


	//-----------------------------------------------------------------------------
	/// <summary>ファイル名の設定</summary>
	/// <param name="_filename">ファイル名</param>
	//-----------------------------------------------------------------------------
	public void Set_FileName( string _filename )
	{
		this.FIs_ReadOK = false;
		if ( FSelf_Image != null ) FSelf_Image.color = Color.black;
		if ( FSelf_SpriteRenderer != null ) FSelf_SpriteRenderer.color = Color.black;

		// 同じファイル名だったら読み込まない
		if ( this.FileName == _filename )
		{
			StartCoroutine( OnCoroutine_FaderIn() );
			return;
		}

		this.FileName = _filename;
		StopAllCoroutines();
		if ( FSelf_Image != null ) FSelf_Image.color = Color.black;
		if ( FSelf_SpriteRenderer != null ) FSelf_SpriteRenderer.color = Color.black;
		StartCoroutine( OnCoroutine_ReadFromCatch() );
	} 

	//-----------------------------------------------------------------------------
	/// <summary>徐々にフェードインする処理(0.5秒?)</summary>
	//-----------------------------------------------------------------------------
	IEnumerator OnCoroutine_FaderIn()
	{
		float t0 = Time.unscaledTime;
		while( true )
		{
			float t = Time.unscaledTime - t0;
			if ( t > 0.5f ) t = 0.5f;

			if ( FSelf_Image != null ) FSelf_Image.color = Color.Lerp(  Color.black, Color.white, t*2 );
			if ( FSelf_SpriteRenderer != null ) FSelf_SpriteRenderer.color = Color.Lerp(  Color.black, Color.white, t*2 );
			
			yield return new WaitForEndOfFrame();
			if ( t >= 0.5f ) break;
		} 
		this.FIs_ReadOK = true;
	}

	//-----------------------------------------------------------------------------
	/// <summary>キャッチから読み込んで、徐々にフェードインさせる処理(0.5秒?)</summary>
	//-----------------------------------------------------------------------------
	IEnumerator OnCoroutine_ReadFromCatch()
	{ 
		string _filename = FileName.Replace( '\\', '/' );
		string _url;
		if ( Application.platform == RuntimePlatform.Android )
		{
			_url = Application.streamingAssetsPath + "/" + _filename;
		}
		else
		{
			_url = "file://" + Application.streamingAssetsPath + "/" + _filename;
		}
		Debug.Log( _url );
		
		// キャッシュ読み込み
		WWW www = new WWW( _url ) ;
		yield return www;

		if ( www.error == null )
		{
			// テクスチャ生成
			Texture2D _texture = www.texture;
			www.Dispose();
			// 前に読み込んだ画像を開放
			if ( FTexture != null )
			{
				if ( FSelf_Image != null ) Destroy( FSelf_Image.sprite );
				if ( FSelf_SpriteRenderer != null ) Destroy( FSelf_SpriteRenderer.sprite );
				Destroy( FTexture );
			}
			FTexture = _texture;
			if ( FSelf_Image != null ) FSelf_Image.sprite = Sprite.Create( _texture, new Rect(0, 0, _texture.width, _texture.height), new Vector2(0.5f, 0.5f) );
			if ( FSelf_SpriteRenderer != null ) FSelf_SpriteRenderer.sprite = Sprite.Create( _texture, new Rect(0, 0, _texture.width, _texture.height), new Vector2(0.5f, 0.5f) );
			if ( FSelf_Image != null ) FSelf_Image.color = Color.black;
			if ( FSelf_SpriteRenderer != null ) FSelf_SpriteRenderer.color = Color.black;

			#if UNITY_ANDROID || UNITY_EDITOR
				yield return new WaitForEndOfFrame();
				yield return new WaitForEndOfFrame();
				yield return new WaitForEndOfFrame();
			#endif

			// 徐々にフェードイン
			float t0 = Time.unscaledTime;
			while( true )
			{
				float t = Time.unscaledTime - t0;
				if ( t > 0.5f ) t = 0.5f;

				if ( FSelf_Image != null ) FSelf_Image.color = Color.Lerp(  Color.black, Color.white, t*2 );
				if ( FSelf_SpriteRenderer != null ) FSelf_SpriteRenderer.color = Color.Lerp(  Color.black, Color.white, t*2 );
				
				yield return new WaitForEndOfFrame();
				if ( t >= 0.5f ) break;
			} 

			// 読み込み完了
			this.FIs_ReadOK = true;
		}
		else
		{
			Debug.Log( www.error );
			www.Dispose();
			if ( FSelf_Image != null ) FSelf_Image.sprite = null;
			if ( FSelf_SpriteRenderer != null ) FSelf_SpriteRenderer.sprite = null;
		}

	} 
}
