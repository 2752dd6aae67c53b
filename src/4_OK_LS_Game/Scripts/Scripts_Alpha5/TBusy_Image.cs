/*
 * Drives a spinner made of twelve child images named Loading_Image0 to Loading_Image11. Each frame
 * they get a black-to-white gradient whose starting slot advances twelve times a second, so the
 * shading rotates. Show and Hide toggle the object.
 */
using UnityEngine;
using UnityEngine.UI;

public class TBusy_Image : MonoBehaviour {
 private Image[] Loading_Image_ary = new Image[12];

 private void Awake() {
  for (int i1 = 0; i1 < 12; i1++) {
   Loading_Image_ary[i1] = THelper.GetChild_Component<Image>(gameObject, string.Format("Loading_Image{0}", i1));
  }
 }

 private void Start() {}

 private void Update() {
  // The start slot moves one step every 1/12 s. At time 2.5 s idx is 30, so image 30 % 12 = 6 gets
  // pure black and image 5 gets the lightest shade, 11/12.
  int idx = (int) (Time.time * 12);
  for (int i1 = 0; i1 < 12; i1++) {
   Loading_Image_ary[(idx + i1) % 12].color = Color.Lerp(Color.black, Color.white, i1 / 12.0f);
  }
 }

 public void Show() {
  gameObject.SetActive(true);
 }

 public void Hide() {
  gameObject.SetActive(false);
 }
}
