using UnityEngine;
using UnityEngine.UI;

public class TMd_Button : MonoBehaviour {
	//这个地方的XY，起作用的时候，是偏移量，也就是说，起初判断在板上的位置，需要减去原点(-3/2（907的时候）)，主要为了调整美观和计算，因为板上的格子不从0开始
	public int X;
	public int Y;
	//3种资源变化
	public Sprite[] Sprite_ary0;
	public Sprite[] Sprite_ary1;
	public Sprite[] Sprite_ary2;

	//声明函数的入口
	void Awake()
	{
    }
	
	// Use this for initialization
	void Start()
	{

    }
	
	// Update is called once per frame
	void	Update()
	{
		
	}

}
