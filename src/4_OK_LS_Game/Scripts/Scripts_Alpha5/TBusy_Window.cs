/*
 * A full-screen busy overlay reached through a static instance, animated with the same
 * twelve-image rotating gradient as the small busy image. Awake and OnDestroy keep the static
 * reference matched to the live object. When Awake has not run, the getters fall back to finding
 * an inactive "Busy_Window" child under "Canvas".
 */
using UnityEngine;
using UnityEngine.UI;

public class TBusy_Window : MonoBehaviour
{
 private static TBusy_Window FInstance;
 private Image[] Loading_Image_ary = new Image[12];

 public static TBusy_Window Instance {
  get {
   // Awake does not run on an object that has never been active, so the lookup under Canvas is
   // what finds the window the first time.
   if (FInstance == null) {
    GameObject go = THelper.Get_GameObject("Canvas");
    FInstance = THelper.GetChild_Component<TBusy_Window>(go, "Busy_Window", false);
   }

   return FInstance;
  }
 }

 public static bool Is_Active {
  // Does no lookup, so this reports false until something has cached the instance.
  get { return FInstance != null && FInstance.gameObject.activeSelf; }
 }

 public static void Off() {
  if (FInstance == null) {
   GameObject go = THelper.Get_GameObject("Canvas");
   FInstance = THelper.GetChild_Component<TBusy_Window>(go, "Busy_Window", false);
   // Returns quietly when the window cannot be found, so callers need not check for it first.
   if (FInstance == null) {
    return;
   }
  }

  FInstance.gameObject.SetActive(false);
 }

 private void Awake() {
  FInstance = this;
  for (int i1 = 0; i1 < 12; i1++) {
   Loading_Image_ary[i1] = THelper.GetChild_Component<Image>(gameObject, string.Format("Loading_Image{0}", i1));
  }
 }

 private void OnDestroy() {
  FInstance = null;
 }

 private void Start() {}

 private void Update() {
  int idx = (int) (Time.time * 12);
  for (int i1 = 0; i1 < 12; i1++) {
   Loading_Image_ary[(idx + i1) % 12].color = Color.Lerp(Color.black, Color.white, i1 / 12.0f);
  }
 }

 public void Show() {
  // Returning early when already visible leaves the layout and sibling order as they are.
  if (gameObject.activeSelf) {
   return;
  }

  // Stretches the rect to fill its parent with zero margins before it is activated.
  RectTransform rt = gameObject.GetComponent<RectTransform>();
  rt.anchorMax = new Vector2(1, 1);
  rt.anchorMin = new Vector2(0, 0);
  rt.offsetMax = new Vector2(0, 0);
  rt.offsetMin = new Vector2(0, 0);
  rt.anchoredPosition = Vector2.zero;
  gameObject.SetActive(true);
  // Becoming the last sibling makes it draw above the other children of its parent, so it covers
  // open windows.
  gameObject.transform.SetAsLastSibling();
 }

 public void Hide() {
  gameObject.SetActive(false);
 }
}
