using UnityEngine;
using Spine.Unity;

public class ShadowMain : MonoBehaviour {

	// Use this for initialization
	void Start ()
	{
	    // Tints the whole skeleton black so it draws as a shadow.
	    GetComponent<SkeletonAnimation>().skeleton.SetColor(Color.black);
	}
}
