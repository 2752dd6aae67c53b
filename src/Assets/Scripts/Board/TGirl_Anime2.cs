using UnityEngine;

public class TGirl_Anime2 : MonoBehaviour {
	// Use this for initialization
	void	Start()
	{
	}
	
	// Update is called once per frame
	void	Update()
	{
	}
	
	public void	Play_Voice()
	{
		THelper.PlaySound(TPlay_Game_Window.Instance.Show_Female_Wow_AudioClip);
	}
}
