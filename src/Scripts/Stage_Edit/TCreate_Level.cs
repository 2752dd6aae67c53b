using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
/* ////////////////////////////////////////////////////////////////////////////
**	class.
*/
public class TCreate_Level : MonoBehaviour
{
	void Start()
	{
	}
	
	// Update is called once per frame
	void Update()
	{
	}
}
