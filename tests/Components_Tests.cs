using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Parts with no caller in the game's scenes: each test builds the object as a scene would and lets the engine drive it.
public class Components_Tests
{
	// Size 1 gives 5x7 cells plus the border; the maze is carved from S at (1,1) and reaches every odd
	// cell along a tree (cells + cells-1 open squares).
	[Fact]
	public void Builder_Level_logs_a_maze_of_the_size()
	{
		int size = 1, w = 5, h = 7;
		Scene.Title();
		string log = "";
		Engine.Log = s => log += s;
		TGame_Manger.Instance.Builder_Level(size);
		Engine.Log = System.Console.WriteLine;
		string[] rows = log.TrimEnd('\n').Split('\n');
		Assert.Equal(h + 2, rows.Length);
		Assert.All(rows, r => Assert.Equal(w + 2, r.Length));
		Assert.Equal('S', rows[1][1]);
		Assert.All(rows, r => Assert.True(r[0] == '#' && r[w + 1] == '#'));
		Assert.Matches("^#+$", rows[0] + rows[h + 1]);
		int cells = (w + 1) / 2 * ((h + 1) / 2);
		for (int y = 1; y <= h; y += 2)
			for (int x = 1; x <= w; x += 2)
				Assert.NotEqual('#', rows[y][x]);
		Assert.Equal(2 * cells - 1, string.Concat(rows).Count(c => c != '#'));
	}

	// A PNG on an Image and a JPEG on a SpriteRenderer load at their size and fade in from black over half a second;
	// Set_FileName loads another picture and frees the one before; a missing one leaves no sprite.
	[Fact]
	public void StreamingAssets_Image_loads_the_picture_and_fades_it_in()
	{
		Engine.Reset(Game.New_Device());
		Write("pic.png", 4, 3, false);
		Write("Photos/pic.jpg", 6, 5, true);
		var image = Picture("pic.png", typeof(Image)).GetComponent<Image>();
		var sprite = Picture("Photos\\pic.jpg", typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
		var a = image.GetComponent<TStreamingAssets_Image>();
		var b = sprite.GetComponent<TStreamingAssets_Image>();
		Engine.Run(0.25f);
		Assert.Equal((4f, 3f), (image.sprite.rect.width, image.sprite.rect.height));
		Assert.Equal((6f, 5f), (sprite.sprite.texture.width, sprite.sprite.texture.height));
		Assert.InRange(image.color.r, 0.1f, 0.9f);
		Assert.InRange(sprite.color.g, 0.1f, 0.9f);
		Assert.False(a.Is_ReadOK || b.Is_ReadOK);
		Engine.Run(0.5f);
		Assert.True(a.Is_ReadOK && b.Is_ReadOK);
		Assert.Equal(Color.white, image.color);
		Assert.Equal(Color.white, sprite.color);

		Sprite first = image.sprite;
		Texture2D first_texture = first.texture;
		a.Set_FileName("Photos/pic.jpg");
		Assert.False(a.Is_ReadOK);
		Assert.Equal(Color.black, image.color);
		Engine.Run(1);
		Assert.True(a.Is_ReadOK);
		Assert.Equal(6, image.sprite.texture.width);
		Assert.True(first == null && first_texture == null);

		a.Set_FileName("none.png");
		Engine.Run(1);
		Assert.Null(image.sprite);
		Assert.False(a.Is_ReadOK);
	}

	static void Write(string name, int w, int h, bool jpg)
	{
		var t = new Texture2D(w, h);
		for (int y = 0; y < h; y++)
			for (int x = 0; x < w; x++) t.SetPixel(x, y, Color.red);
		string path = Path.Combine(Application.streamingAssetsPath, name);
		Directory.CreateDirectory(Path.GetDirectoryName(path));
		File.WriteAllBytes(path, jpg ? t.EncodeToJPG() : t.EncodeToPNG());
	}

	static GameObject Picture(string file, System.Type type)
	{
		var go = new GameObject("Picture");
		go.AddComponent(type);
		go.AddComponent<TStreamingAssets_Image>().FileName = file;
		return go;
	}

	// ShowIn grows the heart after the delay with the pick effect; ShowOut turns and fades the two halves out;
	// ShowHide clears it, Hide turns it off.
	[Fact]
	public void Life_Image_shows_in_breaks_out_and_hides()
	{
		Scene.Title();
		var go = new GameObject("Life");
		go.SetActive(false);
		go.AddComponent<RectTransform>().sizeDelta = new Vector2(100, 80);
		var parts = new Image[4];
		for (int i = 0; i < 4; i++)
		{
			parts[i] = new GameObject("Life_Image" + i).AddComponent<Image>();
			parts[i].transform.SetParent(go.transform, false);
		}
		var life = go.AddComponent<TLife_Image>();
		go.SetActive(true);
		Engine.Step();
		TFX_Camera.Instance.Show();	// as the play window does
		Assert.Equal(new Vector2(80, 80), parts[2].rectTransform.sizeDelta);
		Assert.Equal(new Vector2(0, -40), parts[3].rectTransform.anchoredPosition);

		life.ShowIn(0.2f);
		Assert.True(life.Display_Flag && life.Busy_Flag);
		Engine.Run(0.1f);
		Assert.Equal(Vector3.zero, parts[1].transform.localScale);
		Assert.DoesNotContain(Object.FindObjectsOfType<TFX_Object>(), fx => fx.name.StartsWith("FX_PickItem"));
		Engine.Run(0.2f);
		Assert.Contains(Object.FindObjectsOfType<TFX_Object>(), fx => fx.name.StartsWith("FX_PickItem"));
		Engine.Run(0.6f);
		Assert.Equal(Vector3.one, parts[1].transform.localScale);
		Assert.True(life.Display_Flag);
		Assert.False(life.Busy_Flag);

		life.ShowOut(0);
		Assert.False(life.Display_Flag || parts[1].gameObject.activeSelf);
		Assert.True(life.Busy_Flag && parts[2].gameObject.activeSelf && parts[3].gameObject.activeSelf);
		Engine.Run(0.25f);
		Assert.InRange(parts[2].color.a, 0.3f, 0.7f);
		Assert.True(parts[2].transform.localRotation.z > 0 && parts[3].transform.localRotation.z < 0);
		Engine.Run(0.5f);
		Assert.False(life.Busy_Flag || parts[2].gameObject.activeSelf || parts[3].gameObject.activeSelf);

		life.ShowIn(0);
		life.ShowHide();
		Assert.False(life.Display_Flag || life.Busy_Flag || parts[1].gameObject.activeSelf);
		life.ShowIn(0);
		life.Hide();
		Assert.False(life.Display_Flag || life.Busy_Flag || go.activeSelf);
	}

	// Play_Voice plays the play window's "wow" clip through THelper's Sound_Source; without that clip nothing plays.
	[Fact]
	public void Girl_Play_Voice_plays_the_wow_clip()
	{
		Scene.Title();
		var girl = new GameObject("Girl_Image2").AddComponent<TGirl_Anime2>();
		girl.Play_Voice();
		AudioSource source = Object.FindObjectsOfType<AudioSource>().Single(s => s.name == "Sound_Source");
		Assert.True(source.isPlaying);
		source.Stop();
		TPlay_Game_Window.Instance.Show_Female_Wow_AudioClip = null;
		girl.Play_Voice();
		Assert.False(source.isPlaying);
	}
}
