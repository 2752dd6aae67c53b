/*
 * Scales this object uniformly by the given factor on every axis.
 */
using UnityEngine;

//按格子大小缩放特效
public class TScaleParticles : MonoBehaviour {
	public void Init(float _scale)
	{
		transform.localScale = Vector3.one * _scale;
	}
}
