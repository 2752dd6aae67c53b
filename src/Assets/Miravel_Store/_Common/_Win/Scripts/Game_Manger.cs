/*
 * Runs a grid pipe puzzle on Unity UI. Load_Level_Data lays out pooled buttons and pipe images
 * from level text, and the click handlers wired in Awake either edit the grid or let the player
 * pick two cells to swap. Update drives a deferred state machine: Next queues a state and an
 * optional delay, and Update applies that state once, runs its entry action, then does per-frame
 * work for swaps and the hint countdown. After each swap, Process_Color_Map floods from the bottom
 * row through matching openings to mark connected pieces, and the check for a set-off piece 12
 * runs before the completion check. Four parallel int grids hold the editor layout, the solution,
 * the scrambled start and the locks; Quiz_Map builds the puzzle, Check_Quiz_Map_OK validates it
 * and Get_Level_Data writes it back as text.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// Holds one grid session; most public methods assume Load_Level_Data has already allocated the
/// grids for the current width and height.
/// </summary>
public class TGame_Manger : MonoBehaviour {

    /// <summary>
    /// Resolved lazily from the scene by Instance and Off.
    /// </summary>
    private static TGame_Manger FInstance;
    /// <summary>
    /// Pool of grid buttons found by the child names "Md_Button (0)" to "Md_Button (98)"; 99 slots
    /// exactly cover the largest laid-out grid, 9 by 11. Load_Level_Data hands them out row by row
    /// and deactivates the rest.
    /// </summary>
    private TMd_Button[] Md_Button_ary = new TMd_Button[99];
    /// <summary>
    /// Pool of pipe images; a slot counts as free while its GameObject is inactive (see
    /// Get_Free_Pipes_Image).
    /// </summary>
    private TPipes_Image[] Pipes_Image_ary = new TPipes_Image[99];
    /// <summary>
    /// First and second cells picked by the player; A must hold a piece, B may be an empty cell.
    /// </summary>
    private TMd_Button FSelect_A;
    private TMd_Button FSelect_B;
    /// <summary>
    /// Pointer markers shown on the selected cells; their anchored positions become the start and
    /// end points of the swap animation.
    /// </summary>
    private TPtr_Image Ptr_Image0;
    private TPtr_Image Ptr_Image1;
    private RectTransform Button_Group;
    private RectTransform Ptr_Group;
    private RectTransform Pipes_Group;
    /// <summary>
    /// Last whole-second value of the hint countdown, kept so the clock sound plays once per
    /// change.
    /// </summary>
    private int FHint_Time;
    /// <summary>
    /// Total and remaining seconds of the hint countdown.
    /// </summary>
    private float FHints_Time0;
    private float FHints_Time1;
    private Text Hints_Time_Text;
    private Image Hints_Time_Image0;
    private Image Hints_Time_Image1;
    /// <summary>
    /// Queued state and the delay before Update applies it; None means nothing is queued.
    /// </summary>
    private TGameState FNext_GameState;
    private TGameState FGameState;
    private float FNext_Delay;
    /// <summary>
    /// Row cursor used while the hint reveals the solution and later restores the grid, one row at
    /// a time.
    /// </summary>
    private int FHint_Idx;
    /// <summary>
    /// Images being swapped, their animation lengths in seconds (Time0 total, Time1 remaining) and
    /// their starting anchored positions.
    /// </summary>
    private TPipes_Image FExgchangeA_Image;
    private TPipes_Image FExgchangeB_Image;
    private float FExgchangeA_Time0;
    private float FExgchangeA_Time1;
    private Vector2 FExgchangeA_Pos;
    private float FExgchangeB_Time0;
    private float FExgchangeB_Time1;
    private Vector2 FExgchangeB_Pos;
    private IniFile FIniFile;
    /// <summary>
    /// Cell-indexed views of the pools: the button laid out at each cell and the image currently on
    /// it, null for an empty cell.
    /// </summary>
    private TMd_Button[,] OilPipes_Button_XY_ary;
    private TPipes_Image[,] OilPipes_Image_XY_ary;
    /// <summary>
    /// One fire effect per column, for top-row pieces that the flood reaches; null when none is
    /// shown.
    /// </summary>
    private TFX_Object[] Fire_FX_XY_ary;
    /// <summary>
    /// Sprite-number grids indexed [x, y]: ary0 is the auto-tiled editor layout, ary1 the solution
    /// that hints and validation read, and ary2 the layout the player starts from, written by
    /// Quiz_Map and shown by Load_Level_Data. 0 means an empty cell.
    /// </summary>
    private int[,] OilPipes_ary0;
    private int[,] OilPipes_ary1;
    private int[,] OilPipes_ary2;
    /// <summary>
    /// Lock flag per cell; locked pieces cannot be picked in play, and Quiz_Map leaves them in
    /// place.
    /// </summary>
    private int[,] Locked_ary;
    /// <summary>
    /// Snapshot of the player's Spr_No and Spr_Type per cell, taken when a hint starts and restored
    /// when it ends.
    /// </summary>
    private int[,] Save_Spr_No_ary;
    private int[,] Save_Spr_Type_ary;
    private int FOilPipes_Width;
    private int FOilPipes_Height;
    /// <summary>
    /// Map size in canvas units: tile size times column count wide, and tile rows plus 256 extra
    /// units tall.
    /// </summary>
    private int FMap_W;
    private int FMap_H;
    /// <summary>
    /// Set when Process_OilPipes_Map or Change_Map_Size changes the editor grid; Quiz_Map runs only
    /// while it is true and clears it.
    /// </summary>
    [HideInInspector]
    public bool Update_Map_Flag;
    /// <summary>
    /// Last scale applied by Update_Rect, so the layers are only rescaled when the fit changes.
    /// </summary>
    private float FRate;

    /// <summary>
    /// Finds the component on the object named "Game_Manger" on first use and caches it.
    /// </summary>
    public static TGame_Manger Instance {
        get {
            if (FInstance == null)
                FInstance = THelper.Get_Component<TGame_Manger>("Game_Manger", false);
            return FInstance;
        }
    }

    /// <summary>
    /// Reports false until Instance or Off has found the object; this property does not search for
    /// it.
    /// </summary>
    public static bool Is_Active {
        get {
            if (FInstance == null)
                return false;
            return FInstance.gameObject.activeSelf;
        }
    }

    /// <summary>
    /// Resolves the instance if needed and hides it; does nothing when no such object is found.
    /// </summary>
    public static void Off() {
        if (FInstance == null) {
            FInstance = THelper.Get_Component<TGame_Manger>("Game_Manger", false);
            if (FInstance == null)
                return;
        }
        FInstance.Hide();
    }

    /// <summary>
    /// Maps size 1, 2 and 3 to 5x7, 7x9 and 9x11, and any other value to 3x5, then builds a maze
    /// two cells larger each way starting at cell (1,1) and logs its text form.
    /// </summary>
    public void Builder_Level(int size) {
        int w = 0, h = 0;
        switch (size) {
            case 1: w = 5; h = 7; break;
            case 2: w = 7; h = 9; break;
            case 3: w = 9; h = 11; break;
            default: w = 3; h = 5; break;
        }
        MazeCreator mc = new MazeCreator(w + 2, h + 2, new Point(1, 1));
        byte[,] ary = mc.CreateMaze();
        Debug.Log(mc.ToString());
    }

    /// <summary>
    /// Wires each pooled button to one click handler and looks up the pointers, layer groups and
    /// countdown widgets. Load_Level_Data must run before any click, because the handler reads the
    /// cell grids it allocates.
    /// </summary>
    private void Awake()
    {
        FIniFile = new IniFile();
        for (int i = 0; i < Md_Button_ary.Length; i++) {
            // Buttons and images are fetched by exact child names, so the hierarchy must contain
            // every numbered child.
            Md_Button_ary[i] = THelper.GetChild_Component<TMd_Button>(gameObject, string.Format("Md_Button ({0})", i), true);
            // Copied into a variable declared inside the loop, so each listener captures its own
            // button rather than the shared loop index.
            TMd_Button _btn = Md_Button_ary[i];
            Md_Button_ary[i].GetComponent<Button>().onClick.AddListener(() => {
                // Editor mode: clicks edit the layout instead of playing, unless
                // Check_Edit_Mode(false) returns true.
                if (TEditor_Window.Mode_Flag == 1) {
                    if(!TPlay_Game_Window.Instance.Check_Edit_Mode(false))
                    {
                        TPipes_Image _image = OilPipes_Image_XY_ary[_btn.X, _btn.Y];
                        // Item_Flag 0 or 1 toggles a piece on the cell: 0 places a plain piece
                        // (sprite 1, re-tiled right after), 1 places piece 12, and clicking an
                        // occupied cell removes its piece. Any other Item_Flag toggles the lock of
                        // an existing piece.
                        if (TEditor_Window.Item_Flag == 0 || TEditor_Window.Item_Flag == 1)
                        {
                            if (_image == null)
                            {
                                _image = Get_Free_Pipes_Image();
                                OilPipes_Image_XY_ary[_btn.X, _btn.Y] = _image;
                                _image.Show(OilPipes_Button_XY_ary[_btn.X, _btn.Y], TEditor_Window.Item_Flag == 1 ? 12 : 1, 0, 0);
                            }
                            else
                            {
                                OilPipes_Image_XY_ary[_btn.X, _btn.Y] = null;
                                _image.Hide();
                            }
                            // Re-tiles all pieces and refreshes the stored layout after every
                            // edit.
                            Process_OilPipes_Map();
                        }
                        else
                        {
                            if (_image != null)
                            {
                                _image.Locked_Flag = _image.Locked_Flag == 0 ? 1 : 0;
                                Process_OilPipes_Map();
                            }
                        }
                    }
                }
                else
                {
                    // Play mode: any click dismisses the hand pointer, and input is only taken in
                    // Wait_Input with nothing queued.
                    if (TPlay_Game_Window.Instance.Hand_Image.gameObject.activeSelf)
                        TPlay_Game_Window.Instance.Hand_Image.gameObject.SetActive(false);
                    if (IsNext(TGameState.Wait_Input))
                    {
                        // Top and bottom rows and locked pieces cannot be picked: the piece
                        // shakes, an error sound plays and any selection is dropped.
                        if (_btn.Y == 0 || _btn.Y == FOilPipes_Height - 1 || (OilPipes_Image_XY_ary[_btn.X, _btn.Y] != null && OilPipes_Image_XY_ary[_btn.X, _btn.Y].Locked_Flag == 1) || !IsNext(TGameState.Wait_Input))
                        {
                            if (OilPipes_Image_XY_ary[_btn.X, _btn.Y] != null)
                                OilPipes_Image_XY_ary[_btn.X, _btn.Y].Shake_Up(0.0f);
                            THelper.PlaySound(TPlay_Game_Window.Instance.Error_AudioClip);
                            FSelect_A = null;
                            FSelect_B = null;
                            Ptr_Image0.Hide();
                            Ptr_Image1.Hide();
                        }
                        else if (OilPipes_Image_XY_ary[_btn.X, _btn.Y] != null && OilPipes_Image_XY_ary[_btn.X, _btn.Y].Spr_No == 12)
                        {
                            // Clicking piece 12 sets it off directly and ends the round.
                            OilPipes_Image_XY_ary[_btn.X, _btn.Y].Display_Bomber(0.0f);
                            OilPipes_Image_XY_ary[_btn.X, _btn.Y] = null;
                            Next(TGameState.Mission_Fault);
                        }
                        else if (FSelect_A == null)
                        {
                            // First pick: an empty cell only plays feedback and leaves nothing
                            // selected, while a piece becomes A.
                            if (OilPipes_Image_XY_ary[_btn.X, _btn.Y] == null)
                            {
                                THelper.PlaySound(TPlay_Game_Window.Instance.Click_AudioClip);
                                TFX_Camera.Instance.Display_UI_Press_FX(_btn.transform.position);
                                FSelect_A = null;
                                FSelect_B = null;
                                Ptr_Image0.Hide();
                                Ptr_Image1.Hide();
                            }
                            else
                            {
                                THelper.PlaySound(TPlay_Game_Window.Instance.Click_AudioClip);
                                FSelect_A = _btn;
                                Ptr_Image0.Show(_btn);
                            }
                        }
                        else
                        {
                            // Second pick: any pickable cell, empty or not, becomes B, and the
                            // swap starts on the next Update.
                            THelper.PlaySound(TPlay_Game_Window.Instance.Click_AudioClip);
                            FSelect_B = _btn;
                            Ptr_Image1.Show(_btn);
                            Next(TGameState.Exgchange);
                        }
                    }
                }
            });
        }
        for (int i = 0; i < Pipes_Image_ary.Length; i++)
        {
            Pipes_Image_ary[i] = THelper.GetChild_Component<TPipes_Image>(gameObject, string.Format("Pipes_Image ({0})", i), true);
        }
        Ptr_Image0 = THelper.GetChild_Component<TPtr_Image>(gameObject, "Ptr_Image0", true);
        Ptr_Image1 = THelper.GetChild_Component<TPtr_Image>(gameObject, "Ptr_Image1", true);
        // The button, image and pointer layers get the same size in Load_Level_Data and the same
        // scale in Update_Rect, so they stay aligned.
        Button_Group = THelper.GetChild_Component<RectTransform>(gameObject, "Button_Group", true);
        Ptr_Group = THelper.GetChild_Component<RectTransform>(gameObject, "Ptr_Group", true);
        Pipes_Group = THelper.GetChild_Component<RectTransform>(gameObject, "Pipes_Group", true);

        // The countdown widgets are searched under the parent object, not under this one.
        Hints_Time_Text = THelper.GetChild_Component<Text>(gameObject.transform.parent.gameObject, "Hints_Time_Text", true);
        Hints_Time_Image0 = THelper.GetChild_Component<Image>(gameObject.transform.parent.gameObject, "Hints_Time_Image0", true);
        Hints_Time_Image1 = THelper.GetChild_Component<Image>(gameObject.transform.parent.gameObject, "Hints_Time_Image1", true);
    }

    /// <summary>
    /// Editor auto-tiling: picks each piece's sprite from which of its four neighbours hold a piece
    /// other than 12, then records sprites and locks and reports whether anything changed.
    /// </summary>
    private void Process_OilPipes_Map() {
        // Copies of the previous layout and locks, compared at the end to set Update_Map_Flag.
        int[,] ary0 = new int[FOilPipes_Width, FOilPipes_Height];
        int[,] ary1 = new int[FOilPipes_Width, FOilPipes_Height];
        for (int y = 0; y < FOilPipes_Height; y++) {
            for (int x = 0; x < FOilPipes_Width; x++) {
                ary0[x, y] = OilPipes_ary0[x, y];
                ary1[x, y] = Locked_ary[x, y];
            }
        }
        TPipes_Image _image;
        for (int y = 0; y < FOilPipes_Height; y++) {
            for (int x = 0; x < FOilPipes_Width; x++) {
                // Every cell is reset first, so empty cells end up 0 in both grids.
                OilPipes_ary0[x, y] = 0;
                Locked_ary[x, y] = 0;
                if (OilPipes_Image_XY_ary[x, y] == null)
                    continue;
                // Piece 12 keeps its sprite and is never re-tiled.
                if (OilPipes_Image_XY_ary[x, y].Spr_No == 12) {
                    OilPipes_ary0[x, y] = 12;
                    continue;
                }
                // Top and bottom row pieces are always the vertical sprite 1.
                if (y == 0 || y == FOilPipes_Height - 1) {
                    _image = OilPipes_Image_XY_ary[x, y];
                    _image.Spr_No = 1;
                    OilPipes_ary0[x, y] = 1;
                    continue;
                }
                // flag0 to flag3 stand for the neighbours up (y-1), right (x+1), down (y+1) and
                // left (x-1), in the same order as the columns of Pipes_Flag_ary.
                bool flag0 = false;
                bool flag1 = false;
                bool flag2 = false;
                bool flag3 = false;
                int _x = x;
                int _y = y;
                _y--;
                if (_y >= 0 && _y <= FOilPipes_Height - 1) {
                    _image = OilPipes_Image_XY_ary[_x, _y];
                    flag0 = (_image != null) && (_image.Spr_No != 12);
                }
                _x = x;
                _y = y;
                _x++;
                if (_x >= 0 && _x <= FOilPipes_Width - 1) {
                    _image = OilPipes_Image_XY_ary[_x, _y];
                    flag1 = (_image != null) && (_image.Spr_No != 12);
                }
                _x = x;
                _y = y;
                _y++;
                if (_y >= 0 && _y <= FOilPipes_Height - 1) {
                    _image = OilPipes_Image_XY_ary[_x, _y];
                    flag2 = (_image != null) && (_image.Spr_No != 12);
                }
                _x = x;
                _y = y;
                _x--;
                if (_x >= 0 && _x <= FOilPipes_Width - 1) {
                    _image = OilPipes_Image_XY_ary[_x, _y];
                    flag3 = (_image != null) && (_image.Spr_No != 12);
                }
                _image = OilPipes_Image_XY_ary[x, y];
                // The chosen sprite opens exactly toward the flagged neighbours, matching its
                // Pipes_Flag_ary row, and a single neighbour gets a straight piece on that axis.
                // Example: pieces only above and to the right give sprite 3, whose row is
                // {1,1,0,0}. No neighbours at all falls through to sprite 1.
                if ((flag0 && !flag1 && flag2 && !flag3) || (flag0 && !flag1 && !flag2 && !flag3) || (!flag0 && !flag1 && flag2 && !flag3)) {
                    _image.Spr_No = 1;
                } else if ((!flag0 && flag1 && !flag2 && flag3) || (!flag0 && flag1 && !flag2 && !flag3) || (!flag0 && !flag1 && !flag2 && flag3)) {
                    _image.Spr_No = 2;
                } else if (flag0 && flag1 && !flag2 && !flag3) {
                    _image.Spr_No = 3;
                } else if (!flag0 && flag1 && flag2 && !flag3) {
                    _image.Spr_No = 4;
                } else if (!flag0 && !flag1 && flag2 && flag3) {
                    _image.Spr_No = 5;
                } else if (flag0 && !flag1 && !flag2 && flag3) {
                    _image.Spr_No = 6;
                } else if (flag0 && flag1 && flag2 && !flag3) {
                    _image.Spr_No = 7;
                } else if (!flag0 && flag1 && flag2 && flag3) {
                    _image.Spr_No = 8;
                } else if (flag0 && !flag1 && flag2 && flag3) {
                    _image.Spr_No = 9;
                } else if (flag0 && flag1 && !flag2 && flag3) {
                    _image.Spr_No = 10;
                } else if (flag0 && flag1 && flag2 && flag3) {
                    _image.Spr_No = 11;
                } else {
                    _image.Spr_No = 1;
                }
                OilPipes_ary0[x, y] = _image.Spr_No;
                // Locks are read from the image, so a lock toggled by a click reaches Locked_ary
                // here.
                Locked_ary[x, y] = _image.Locked_Flag;
                Debug.Log(_image.Locked_Flag);
            }
        }
        // Any differing cell marks the layout as changed for Quiz_Map.
        Update_Map_Flag = false;
        for (int y = 0; y < FOilPipes_Height; y++) {
            for (int x = 0; x < FOilPipes_Width; x++) {
                if (ary0[x, y] != OilPipes_ary0[x, y] || ary1[x, y] != Locked_ary[x, y]) {
                    Update_Map_Flag = true;
                    break;
                }
            }
        }
    }

    private void Start() {
    }

    /// <summary>
    /// Queues a state change that Update applies after delay seconds. Queuing None also clears the
    /// current state at once, which stops input and per-frame work right away.
    /// </summary>
    private void Next(TGameState _state, float delay = 0.0f) {
        FNext_Delay = delay;
        FNext_GameState = _state;
        if (_state == TGameState.None)
            FGameState = TGameState.None;
    }
    /// <summary>
    /// True only when already in that state with nothing queued, so clicks are ignored while a
    /// transition is pending.
    /// </summary>
    private bool IsNext(TGameState _state) {
        return (FGameState == _state && FNext_GameState == TGameState.None);
    }

    private void Update() {
        // While a delay runs, the whole Update returns early: no transition, no per-frame
        // animation and no Update_Rect. Example: Next(Use_Hint2, 0.25f) skips about 0.25 seconds
        // of frames; the delay is clamped to 0 and the state is applied on the following frame.
        if (FNext_Delay > 0.0f) {
            FNext_Delay -= Time.deltaTime;
            if (FNext_Delay < 0.0f)
                FNext_Delay = 0.0f;
            return;
        }
        // Applies the queued state once and runs its entry action.
        if (FNext_Delay == 0 && FNext_GameState != TGameState.None) {
            FGameState = FNext_GameState;
            FNext_GameState = TGameState.None;
            switch (FGameState) {
                // Entering Wait_Input always clears the selection and the pointers.
                case TGameState.Wait_Input:
                    FSelect_A = null;
                    FSelect_B = null;
                    Ptr_Image0.Hide();
                    Ptr_Image1.Hide();
                    break;
                case TGameState.Exgchange:
                    // Captures both pointer positions, then swaps the two cells' grid entries at
                    // once, so only the images' on-screen positions are animated afterward. A is
                    // moved to the end of its siblings so it draws over the other pieces.
                    FExgchangeA_Pos = Ptr_Image0.GetComponent<RectTransform>().anchoredPosition;
                    FExgchangeB_Pos = Ptr_Image1.GetComponent<RectTransform>().anchoredPosition;
                    FExgchangeA_Image = OilPipes_Image_XY_ary[FSelect_A.X, FSelect_A.Y];
                    FExgchangeA_Image.GetComponent<RectTransform>().SetAsLastSibling();
                    FExgchangeB_Image = OilPipes_Image_XY_ary[FSelect_B.X, FSelect_B.Y];
                    OilPipes_Image_XY_ary[FSelect_A.X, FSelect_A.Y] = FExgchangeB_Image;
                    OilPipes_Image_XY_ary[FSelect_B.X, FSelect_B.Y] = FExgchangeA_Image;
                    // The duration is 0.001 seconds per canvas unit between the cells. Example:
                    // neighbouring 112-unit cells give 0.112 s, and picking the same cell twice
                    // gives 0, which finishes on the next frame.
                    FExgchangeA_Time0 = FExgchangeA_Time1 = Vector2.Distance(FExgchangeA_Pos, FExgchangeB_Pos) * 0.001f; 
                    if (FExgchangeB_Image != null) {
                        FExgchangeB_Time0 = FExgchangeB_Time1 = Vector2.Distance(FExgchangeA_Pos, FExgchangeB_Pos) * 0.001f;
                        FExgchangeB_Image.GetComponent<RectTransform>().SetAsLastSibling();
                    } else {
                        // An empty B has nothing to animate, so its timer starts already finished.
                        FExgchangeB_Time0 = FExgchangeB_Time1 = 0.0f;
                    }
                    break;
                case TGameState.Mission_Complete:
                    TPlay_Game_Window.Instance.Next_Mission_Complete();
                    break;
                case TGameState.Mission_Fault:
                    // Every piece except those in the bottom row drops with Shake_Down, fire is
                    // cleared and the window moves on to game over.
                    for (int y = 0; y < FOilPipes_Height; y++) {
                        if (y == FOilPipes_Height - 1)
                            continue;
                        for (int x = 0; x < FOilPipes_Width; x++) {
                            TPipes_Image _image = OilPipes_Image_XY_ary[x, y];
                            if (_image == null)
                                continue;
                            _image.Shake_Down(0.25f);
                        }
                    }
                    TFX_Camera.Instance.Clear_Fire();
                    Ptr_Image0.Hide();
                    Ptr_Image1.Hide();
                    THelper.PlaySound(TPlay_Game_Window.Instance.Fall_Down_AudioClip);
                    TPlay_Game_Window.Instance.Next_GameOver();
                    break;
                case TGameState.Use_Hint0:
                    // Hint step 0 shows message 55 and snapshots the player's layout, so Use_Hint6
                    // can restore it after the reveal.
                    TInfo_Window.Instance.Show(TText_Datas.Instance.Get_Menu_Text(55));
                    THelper.PlaySound(TPlay_Game_Window.Instance.Fight_AudioClip);
                    TPipes_Image _image0;
                    for (int y = 0; y < FOilPipes_Height; y++) {
                        for (int x = 0; x < FOilPipes_Width; x++) {
                            _image0 = OilPipes_Image_XY_ary[x, y];
                            if (_image0 == null) {
                                Save_Spr_No_ary[x, y] = 0;
                                Save_Spr_Type_ary[x, y] = 0;
                            } else {
                                Save_Spr_No_ary[x, y] = _image0.Spr_No;
                                Save_Spr_Type_ary[x, y] = _image0.Spr_Type;
                            }
                        }
                    }
                    FHint_Idx = 0;
                    // The message stays up for 1 second before Use_Hint1 hides it.
                    Next(TGameState.Use_Hint1, 1.0f);
                    break;
                case TGameState.Use_Hint1:
                    TInfo_Window.Instance.Hide();
                    Next(TGameState.Use_Hint2);
                    break;
                case TGameState.Use_Hint2:
                    // Reveals the solution one row per step, 0.25 s apart: cells with a solution
                    // piece get an image showing it with Spr_Type 1, and cells without one lose
                    // theirs. Example: a 9-row map takes 9 steps, about 2.25 s, before the
                    // countdown starts.
                    for (int x = 0; x < FOilPipes_Width; x++) {
                        _image0 = OilPipes_Image_XY_ary[x, FHint_Idx];
                        if (OilPipes_ary1[x, FHint_Idx] > 0) {
                            if (_image0 == null)
                                _image0 = Get_Free_Pipes_Image();
                            _image0.Show(OilPipes_Button_XY_ary[x, FHint_Idx], OilPipes_ary1[x, FHint_Idx], Locked_ary[x, FHint_Idx], 1);
                            OilPipes_Image_XY_ary[x, FHint_Idx] = _image0;
                            TFX_Camera.Instance.Display_PickItem(OilPipes_Button_XY_ary[x, FHint_Idx].transform.position);
                        } else {
                            if (_image0 != null) {
                                _image0.Hide();
                                OilPipes_Image_XY_ary[x, FHint_Idx] = null;
                                TFX_Camera.Instance.Display_PickItem(OilPipes_Button_XY_ary[x, FHint_Idx].transform.position);
                            }
                        }
                    }
                    if (++FHint_Idx >= FOilPipes_Height)
                        Next(TGameState.Use_Hint3);
                    else
                        Next(TGameState.Use_Hint2, 0.25f);
                    break;
                case TGameState.Use_Hint3:
                    // The solution stays visible for a 10-second countdown, starting with full
                    // bars and message 53.
                    FHints_Time0 = FHints_Time1 = 10.0f;
                    Hints_Time_Text.text = TText_Datas.Instance.Get_Menu_Text(53);
                    Hints_Time_Text.gameObject.SetActive(true);
                    Hints_Time_Image0.gameObject.SetActive(true);
                    Hints_Time_Image1.gameObject.SetActive(true);
                    Hints_Time_Image0.fillAmount = 1.0f;
                    Hints_Time_Image1.fillAmount = 1.0f;
                    break;
                case TGameState.Use_Hint4:
                    // Time is up: shows message 54, hides the countdown and waits 3 seconds before
                    // restoring.
                    TInfo_Window.Instance.Show(TText_Datas.Instance.Get_Menu_Text(54));
                    Hints_Time_Text.gameObject.SetActive(false);
                    Hints_Time_Image0.gameObject.SetActive(false);
                    Hints_Time_Image1.gameObject.SetActive(false);
                    THelper.PlaySound(TPlay_Game_Window.Instance.Fall_Down_AudioClip);
                    Next(TGameState.Use_Hint5, 3.0f);
                    break;
                case TGameState.Use_Hint5:
                    // Hides message 54 and resets the row cursor for the restore.
                    TInfo_Window.Instance.Hide();
                    FHint_Idx = 0;
                    Next(TGameState.Use_Hint6);
                    break;
                case TGameState.Use_Hint6:
                    // Restores the snapshot row by row, including each piece's Spr_Type, while
                    // Locked_ary supplies the lock.
                    for (int x = 0; x < FOilPipes_Width; x++) {
                        _image0 = OilPipes_Image_XY_ary[x, FHint_Idx];
                        if (Save_Spr_No_ary[x, FHint_Idx] > 0) {
                            if (_image0 == null)
                                _image0 = Get_Free_Pipes_Image();
                            _image0.Show(OilPipes_Button_XY_ary[x, FHint_Idx], Save_Spr_No_ary[x, FHint_Idx], Locked_ary[x, FHint_Idx], Save_Spr_Type_ary[x, FHint_Idx]);
                            OilPipes_Image_XY_ary[x, FHint_Idx] = _image0;
                            TFX_Camera.Instance.Display_PickItem(OilPipes_Button_XY_ary[x, FHint_Idx].transform.position);
                        } else {
                            if (_image0 != null) {
                                _image0.Hide();
                                OilPipes_Image_XY_ary[x, FHint_Idx] = null;
                                TFX_Camera.Instance.Display_PickItem(OilPipes_Button_XY_ary[x, FHint_Idx].transform.position);
                            }
                        }
                    }
                    // After the last row, the flood is recomputed for the restored layout and
                    // input resumes with nothing selected.
                    if (++FHint_Idx >= FOilPipes_Height) {
                        Process_Color_Map();
                        FSelect_A = null;
                        FSelect_B = null;
                        Next(TGameState.Wait_Input);
                    } else {
                        Next(TGameState.Use_Hint6, 0.25f);
                    }
                    break;
            }
        }
        float _r;
        // Per-frame work for the current state, run after any transition applied this frame.
        switch (FGameState) {
            case TGameState.Exgchange:
                // Progress _r runs from 0 to 1 as the remaining time falls, and a zero duration
                // counts as done. A's scale eases from 1 up to 1.5 over the first half and back to
                // 1 over the second half; B peaks at 1.25.
                FExgchangeA_Time1 -= Time.deltaTime;
                if (FExgchangeA_Time1 < 0.0f)
                    FExgchangeA_Time1 = 0.0f;
                _r = FExgchangeA_Time0 > 0.0f ? 1.0f - (FExgchangeA_Time1 / FExgchangeA_Time0) : 1.0f;
                FExgchangeA_Image.GetComponent<RectTransform>().anchoredPosition = Vector2.Lerp(FExgchangeA_Pos, FExgchangeB_Pos, _r);
                if (_r < 0.5f) {
                    FExgchangeA_Image.transform.localScale = Vector3.one * Mathfx.easeOutBack(1.0f, 1.5f, _r * 2.0f);
                } else {
                    FExgchangeA_Image.transform.localScale = Vector3.one * Mathfx.easeInBack(1.5f, 1.0f, (_r - 0.5f) * 2.0f);
                }
                FExgchangeB_Time1 -= Time.deltaTime;
                if (FExgchangeB_Time1 < 0.0f)
                    FExgchangeB_Time1 = 0.0f;
                _r = FExgchangeB_Time0 > 0.0f ? 1.0f - (FExgchangeB_Time1 / FExgchangeB_Time0) : 1.0f;
                if (FExgchangeB_Image != null) {
                    FExgchangeB_Image.GetComponent<RectTransform>().anchoredPosition = Vector2.Lerp(FExgchangeB_Pos, FExgchangeA_Pos, _r);
                    if (_r < 0.5f) {
                        FExgchangeB_Image.transform.localScale = Vector3.one * Mathfx.easeOutBack(1.0f, 1.25f, _r * 2.0f);
                    } else {
                        FExgchangeB_Image.transform.localScale = Vector3.one * Mathfx.easeInBack(1.25f, 1.0f, (_r - 0.5f) * 2.0f);
                    }
                }
                // Both moves are done: the flood is recomputed for the new grid, and piece 12
                // being set off is checked before completion, so a set-off piece ends the round
                // even when everything else connects.
                if (FExgchangeA_Time1 == 0.0f && FExgchangeB_Time1 == 0.0f) {
                    Process_Color_Map();
                    Ptr_Image0.Hide();
                    Ptr_Image1.Hide();
                    TFX_Camera.Instance.Display_PickItem(FExgchangeA_Image.transform.position);
                    if (FExgchangeB_Image != null)
                        TFX_Camera.Instance.Display_PickItem(FExgchangeB_Image.transform.position);
                    if (Check_Mission_Bomber()) {
                        THelper.PlaySound(TPlay_Game_Window.Instance.Bomer_Warn_AudioClip);
                        Next(TGameState.Mission_Fault, 0.5f);
                    } else if (Check_Mission_Complete()) {
                        Next(TGameState.Mission_Complete);
                    } else {
                        Next(TGameState.Wait_Input);
                    }
                }
                break;
            case TGameState.Use_Hint3:
                // Fill falls from 1 to 0 and the colour moves from yellow to red as the 10 s run
                // out. Example: with 4 s left, _r = 0.6 and the fill is 0.4.
                FHints_Time1 -= Time.deltaTime;
                if (FHints_Time1 < 0.0f)
                    FHints_Time1 = 0.0f;
                _r = 1.0f - (FHints_Time1 / FHints_Time0);
                Hints_Time_Image0.fillAmount = 1.0f - _r;
                Hints_Time_Image1.fillAmount = 1.0f - _r;
                Hints_Time_Image1.color = Hints_Time_Text.color = Hints_Time_Image0.color = Color.Lerp(Color.yellow, Color.red, _r);
                // A sound plays each time the rounded seconds change; reaching 0 plays the tick
                // clip instead of the clock clip.
                int _t = Mathf.RoundToInt(FHints_Time1);
                if (_t != FHint_Time) {
                    FHint_Time = _t;
                    if (FHint_Time == 0) {
                        THelper.PlaySound(TPlay_Game_Window.Instance.Clock_Tick_AudioClip);
                    } else {
                       THelper.PlaySound(TPlay_Game_Window.Instance.Clock_AudioClip);
                    }
                }
                if (FHints_Time1 == 0.0f) {
                    Next(TGameState.Use_Hint4);
                }
                break;
        }
        // Re-fits the map to the panel on every frame that is not held by a delay.
        Update_Rect();
    }

    public int OilPipes_Width {
        get { return FOilPipes_Width; }
    }
    public int OilPipes_Height {
        get { return FOilPipes_Height; }
    }

    /// <summary>
    /// Builds the grid from TPlay_Game_Window.Level_Data. Without data it makes an empty 7x9 grid;
    /// otherwise it reads CX and CY (defaults 3 and 5) from section Data, then rows D00, D01, and
    /// so on from sections Data0, Data1, Data2 and Locked, each a comma list of exactly width
    /// integers.
    /// </summary>
    public void Load_Level_Data() {
        if (string.IsNullOrEmpty(TPlay_Game_Window.Instance.Level_Data)) {
            FOilPipes_Width = 7;
            FOilPipes_Height = 9;
            OilPipes_ary0 = new int[FOilPipes_Width, FOilPipes_Height];
            OilPipes_ary1 = new int[FOilPipes_Width, FOilPipes_Height];
            OilPipes_ary2 = new int[FOilPipes_Width, FOilPipes_Height];
            Save_Spr_No_ary = new int[FOilPipes_Width, FOilPipes_Height];
            Save_Spr_Type_ary = new int[FOilPipes_Width, FOilPipes_Height];
            Locked_ary = new int[FOilPipes_Width, FOilPipes_Height];
        } else {
            FIniFile.LoadFromText(TPlay_Game_Window.Instance.Level_Data, false);
            FOilPipes_Width = FIniFile.GetValue_AsInt("Data", "CX", 3);
            FOilPipes_Height = FIniFile.GetValue_AsInt("Data", "CY", 5);
            string _ary = FIniFile.GetValue_AsString("Data", "Ary", string.Empty);
            OilPipes_ary0 = new int[FOilPipes_Width, FOilPipes_Height];
            OilPipes_ary1 = new int[FOilPipes_Width, FOilPipes_Height];
            OilPipes_ary2 = new int[FOilPipes_Width, FOilPipes_Height];
            Save_Spr_No_ary = new int[FOilPipes_Width, FOilPipes_Height];
            Save_Spr_Type_ary = new int[FOilPipes_Width, FOilPipes_Height];
            Locked_ary = new int[FOilPipes_Width, FOilPipes_Height];
            string[] _array;
            for (int y = 0; y < FOilPipes_Height; y++) {
                _ary = FIniFile.GetValue_AsString("Data0", string.Format("D{0:00}", y), string.Empty);
                _array = _ary.Split(new char[] { ',' });
                // A row with the wrong count of values is logged and left as zeros; int.Parse
                // throws on a value that is not a number.
                if (_array.Length == FOilPipes_Width) {
                    for (int x = 0; x < FOilPipes_Width; x++) {
                        OilPipes_ary0[x, y] = int.Parse(_array[x]);
                    }
                } else {
                    Debug.Log("Error!!!");
                }
            }
            for (int y = 0; y < FOilPipes_Height; y++) {
                _ary = FIniFile.GetValue_AsString("Data1", string.Format("D{0:00}", y), string.Empty);
                _array = _ary.Split(new char[] { ',' });
                if (_array.Length == FOilPipes_Width) {
                    for (int x = 0; x < FOilPipes_Width; x++) {
                        OilPipes_ary1[x, y] = int.Parse(_array[x]);
                    }
                } else {
                    Debug.Log("Error!!!");
                }
            }
            for (int y = 0; y < FOilPipes_Height; y++) {
                _ary = FIniFile.GetValue_AsString("Data2", string.Format("D{0:00}", y), string.Empty);
                _array = _ary.Split(new char[] { ',' });
                if (_array.Length == FOilPipes_Width) {
                    for (int x = 0; x < FOilPipes_Width; x++) {
                        OilPipes_ary2[x, y] = int.Parse(_array[x]);
                    }
                } else {
                    Debug.Log("Error!!!");
                }
            }
            for (int y = 0; y < FOilPipes_Height; y++) {
                _ary = FIniFile.GetValue_AsString("Locked", string.Format("D{0:00}", y), string.Empty);
                _array = _ary.Split(new char[] { ',' });
                if (_array.Length == FOilPipes_Width) {
                    for (int x = 0; x < FOilPipes_Width; x++) {
                        Locked_ary[x, y] = int.Parse(_array[x]);
                    }
                } else {
                    Debug.Log("Error!!!");
                }
            }
        }
        OilPipes_Button_XY_ary = new TMd_Button[FOilPipes_Width, FOilPipes_Height];
        OilPipes_Image_XY_ary = new TPipes_Image[FOilPipes_Width, FOilPipes_Height];
        Fire_FX_XY_ary = new TFX_Object[FOilPipes_Width];
        // All pooled images are hidden before the grid is rebuilt, so every slot starts free.
        for (int i = 0; i < Pipes_Image_ary.Length; i++) {
            Pipes_Image_ary[i].Hide();
        }
        int _w = 0;
        int _h = 0;
        int _x = 0;
        int _y = 0;
        // Tile size and left column centre for the four supported sizes; any other size leaves
        // both at 0. Each _x is minus half the row width plus half a tile, which centres the
        // columns on 0.
        if (FOilPipes_Width == 3 && FOilPipes_Height == 5) {
            _w = 192;
            _h = 192;
            _x = -192;
            _y = 384;
        }
        if (FOilPipes_Width == 5 && FOilPipes_Height == 7) {
            _w = 144;
            _h = 144;
            _x = -288;
            _y = 432;
        }
        if (FOilPipes_Width == 7 && FOilPipes_Height == 9) {
            _w = 112;
            _h = 112;
            _x = -336;
            _y = 448;
        }
        if (FOilPipes_Width == 9 && FOilPipes_Height == 11) {
            _w = 88;
            _h = 88;
            _x = -352;
            _y = 440;
        }
        // The _y preset above is replaced here. Example for 7x9: FMap_W = 784, FMap_H = 112*9+256
        // = 1264 and _y = 632-256-56 = 320, so row centres run from 320 down to -576, the bottom
        // tile edge lands at -632, and the 256 extra units sit above the top row.
        FMap_W = _w * FOilPipes_Width;
        FMap_H = _h * FOilPipes_Height + 256;
        _y = FMap_H / 2 - 256 - _h / 2;
        Button_Group.sizeDelta = new Vector2(FMap_W, FMap_H);
        Ptr_Group.sizeDelta = new Vector2(FMap_W, FMap_H);
        Pipes_Group.sizeDelta = new Vector2(FMap_W, FMap_H);
        TMd_Button _btn;
        RectTransform _rt;
        int idx = 0;
        for (int y = 0; y < FOilPipes_Height; y++) {
            for (int x = 0; x < FOilPipes_Width; x++) {
                // Buttons are assigned row by row, so the button index is x + y * width, and each
                // button records its own cell.
                _btn = Md_Button_ary[idx++];
                _rt = _btn.GetComponent<RectTransform>();
                _rt.sizeDelta = new Vector2(_w, _h);
                _rt.anchoredPosition = new Vector2(_x + _w * x, _y - _h * y);
                _btn.X = x;
                _btn.Y = y;
                // Top, bottom and middle rows draw their background at random from Sprite_ary0,
                // Sprite_ary2 and Sprite_ary1.
                if (y == 0) {
                    _btn.GetComponent<Image>().sprite = _btn.Sprite_ary0[Random.Range(0, _btn.Sprite_ary0.Length)];
                } else if (y == FOilPipes_Height - 1) {
                    _btn.GetComponent<Image>().sprite = _btn.Sprite_ary2[Random.Range(0, _btn.Sprite_ary2.Length)];
                } else {
                    _btn.GetComponent<Image>().sprite = _btn.Sprite_ary1[Random.Range(0, _btn.Sprite_ary1.Length)];
                }
                _btn.gameObject.SetActive(true);
                OilPipes_Button_XY_ary[x, y] = _btn;
            }
        }
        // Buttons past the grid are hidden; idx and i advance together here.
        for (int i = idx; i < Md_Button_ary.Length; i++) {
            _btn = Md_Button_ary[idx++];
            _btn.gameObject.SetActive(false);
        }
        idx = 0;
        TPipes_Image _image;
        // Images are placed from the start layout OilPipes_ary2 with Spr_Type 0, and the flood
        // then marks which of them are connected.
        for (int y = 0; y < FOilPipes_Height; y++) {
            for (int x = 0; x < FOilPipes_Width; x++) {
                if (OilPipes_ary2[x, y] == 0)
                    continue;
                _image = Pipes_Image_ary[idx++];
                _image.Show(OilPipes_Button_XY_ary[x, y], OilPipes_ary2[x, y], Locked_ary[x, y], 0);
                OilPipes_Image_XY_ary[x, y] = _image;
            }
        }
        Process_Color_Map();
    }

    /// <summary>
    /// Resets the countdown widgets and pointers, reloads the level and clears the state, so input
    /// is ignored until Next_Wiat_Input queues Wait_Input.
    /// </summary>
    public void Show()
    {
        Hints_Time_Text.gameObject.SetActive(false);
        Hints_Time_Image0.gameObject.SetActive(false);
        Hints_Time_Image1.gameObject.SetActive(false);
        Ptr_Image0.Hide();
        Ptr_Image1.Hide();
        Load_Level_Data();
        Next(TGameState.None);
    }

    public void Next_Wiat_Input()
    {
        Next(TGameState.Wait_Input);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Returns the first pooled image whose GameObject is inactive, or null when all 99 are in use.
    /// </summary>
    private TPipes_Image Get_Free_Pipes_Image() {
        TPipes_Image _image = null;
        for (int i = 0; i < Pipes_Image_ary.Length; i++) {
            _image = Pipes_Image_ary[i];
            if (!_image.gameObject.activeSelf)
                break;
            _image = null;
        }
        return _image;
    }

    /// <summary>
    /// Writes the four grids under the same sections and keys that Load_Level_Data reads, so its
    /// output loads back into the same grid. Example: a row holding 0, 3 and 12 becomes "0,3,12".
    /// </summary>
    public string Get_Level_Data() {
        IniFile _file = new IniFile();
        _file.SetKeyValue("Data", "CX", FOilPipes_Width.ToString());
        _file.SetKeyValue("Data", "CY", FOilPipes_Height.ToString());
        string _ary = string.Empty;
        for (int y = 0; y < FOilPipes_Height; y++) {
            _ary = string.Empty;
            for (int x = 0; x < FOilPipes_Width; x++) {
                if (x > 0)
                    _ary += ",";
                _ary += OilPipes_ary0[x, y].ToString();
            }
            _file.SetKeyValue("Data0", string.Format("D{0:00}", y), _ary);
        }
        for (int y = 0; y < FOilPipes_Height; y++) {
            _ary = string.Empty;
            for (int x = 0; x < FOilPipes_Width; x++) {
                if (x > 0)
                    _ary += ",";
                _ary += OilPipes_ary1[x, y].ToString();
            }
            _file.SetKeyValue("Data1", string.Format("D{0:00}", y), _ary);
        }
        for (int y = 0; y < FOilPipes_Height; y++) {
            _ary = string.Empty;
            for (int x = 0; x < FOilPipes_Width; x++) {
                if (x > 0)
                    _ary += ",";
                _ary += OilPipes_ary2[x, y].ToString();
            }
            _file.SetKeyValue("Data2", string.Format("D{0:00}", y), _ary);
        }
        for (int y = 0; y < FOilPipes_Height; y++) {
            _ary = string.Empty;
            for (int x = 0; x < FOilPipes_Width; x++) {
                if (x > 0)
                    _ary += ",";
                _ary += Locked_ary[x, y].ToString();
            }
            _file.SetKeyValue("Locked", string.Format("D{0:00}", y), _ary);
        }
        _ary = _file.Get_Text();
        return _ary;
    }
    
    /// <summary>
    /// Reallocates the four editor grids as empty at the new size and stores the result as level
    /// text; buttons, images and the snapshot grids are reallocated in Load_Level_Data.
    /// </summary>
    public void Change_Map_Size(int _cx, int _cy) {
        FOilPipes_Width = _cx;
        FOilPipes_Height = _cy;
        OilPipes_ary0 = new int[FOilPipes_Width, FOilPipes_Height];
        OilPipes_ary1 = new int[FOilPipes_Width, FOilPipes_Height];
        OilPipes_ary2 = new int[FOilPipes_Width, FOilPipes_Height];
        Locked_ary = new int[FOilPipes_Width, FOilPipes_Height];
        for (int y = 0; y < FOilPipes_Height; y++) {
            for (int x = 0; x < FOilPipes_Width; x++) {
                OilPipes_ary0[x, y] = 0;
            }
        }
        Update_Map_Flag = true;
        TPlay_Game_Window.Instance.Level_Data = Get_Level_Data();
    }

    /// <summary>
    /// Builds the puzzle from the editor layout in three passes: widen pieces with extra openings,
    /// record the result as both solution and start, then scatter unlocked pieces over empty middle
    /// cells of the start layout. Runs only once per change flagged by Update_Map_Flag.
    /// </summary>
    public void Quiz_Map() {
        if (!Update_Map_Flag)
            return;
        Update_Map_Flag = false;
        int _x, _y;
        TPipes_Image _image;
        List<int> list_idx = new List<int>();
        for (int y = 0; y < FOilPipes_Height; y++) {
            if (y == 0 || y == FOilPipes_Height - 1)
                continue;
            for (int x = 0; x < FOilPipes_Width; x++) {
                _image = OilPipes_Image_XY_ary[x, y];
                if (_image == null || _image.Spr_No == 12)
                    continue;
                // These flags mark neighbours holding piece 12, which the new sprite must not open
                // toward.
                bool flag0 = false;
                bool flag1 = false;
                bool flag2 = false;
                bool flag3 = false;
                _x = x;
                _y = y;
                _y--;
                if (_y >= 0 && _y <= FOilPipes_Height - 1) {
                    _image = OilPipes_Image_XY_ary[_x, _y];
                    flag0 = (_image != null) && (_image.Spr_No == 12);
                }
                _x = x;
                _y = y;
                _x++;
                if (_x >= 0 && _x <= FOilPipes_Width - 1) {
                    _image = OilPipes_Image_XY_ary[_x, _y];
                    flag1 = (_image != null) && (_image.Spr_No == 12);
                }
                _x = x;
                _y = y;
                _y++;
                if (_y >= 0 && _y <= FOilPipes_Height - 1) {
                    _image = OilPipes_Image_XY_ary[_x, _y];
                    flag2 = (_image != null) && (_image.Spr_No == 12);
                }
                _x = x;
                _y = y;
                _x--;
                if (_x >= 0 && _x <= FOilPipes_Width - 1) {
                    _image = OilPipes_Image_XY_ary[_x, _y];
                    flag3 = (_image != null) && (_image.Spr_No == 12);
                }
                // Candidates are sprites 1 to 11 whose openings include every opening of the
                // current sprite. Example: sprite 1 (up, down) allows 1, 7, 9 and 11; with piece
                // 12 to the right, 7 and 11 are dropped, leaving 1 or 9.
                int _spr_no = OilPipes_ary0[x, y];
                list_idx.Clear();
                for (int i = 1; i < Pipes_Flag_ary.GetLength(0) - 1; i++) {
                    if ((Pipes_Flag_ary[_spr_no, 0] == 1 && Pipes_Flag_ary[i, 0] == 0) ||
                        (Pipes_Flag_ary[_spr_no, 1] == 1 && Pipes_Flag_ary[i, 1] == 0) ||
                        (Pipes_Flag_ary[_spr_no, 2] == 1 && Pipes_Flag_ary[i, 2] == 0) ||
                        (Pipes_Flag_ary[_spr_no, 3] == 1 && Pipes_Flag_ary[i, 3] == 0))
                        continue;
                    list_idx.Add(i);
                }
                for (int i = list_idx.Count - 1; i >= 0; i--) {
                    _spr_no = list_idx[i];
                    if ((flag0 && Pipes_Flag_ary[_spr_no, 0] == 1) ||
                        (flag1 && Pipes_Flag_ary[_spr_no, 1] == 1) ||
                        (flag2 && Pipes_Flag_ary[_spr_no, 2] == 1) ||
                        (flag3 && Pipes_Flag_ary[_spr_no, 3] == 1))
                        list_idx.RemoveAt(i);
                }
                // When nothing qualifies, the sprite stays as it was.
                if (list_idx.Count > 0) {
                    _image = OilPipes_Image_XY_ary[x, y];
                    _image.Spr_No = list_idx[Random.Range(0, list_idx.Count)];
                }
            }
        }
        // The widened layout becomes both the solution and, before scattering, the start layout.
        for (int y = 0; y < FOilPipes_Height; y++) {
            for (int x = 0; x < FOilPipes_Width; x++) {
                _image = OilPipes_Image_XY_ary[x, y];
                if (_image == null) {
                    OilPipes_ary1[x, y] = 0;
                    OilPipes_ary2[x, y] = 0;
                } else {
                    OilPipes_ary2[x, y] = OilPipes_ary1[x, y] = _image.Spr_No;
                }
            }
        }
        for (int y = 0; y < FOilPipes_Height; y++) {
            for (int x = 0; x < FOilPipes_Width; x++) {
                // Only unlocked middle-row pieces other than 12 move; every other piece keeps its
                // place in the start layout.
                if (y == 0 || y == FOilPipes_Height - 1 || OilPipes_ary1[x, y] == 0 || OilPipes_ary1[x, y] == 12) {
                    continue;
                }
                if (Locked_ary[x, y] == 0) {
                    int _spr_no = OilPipes_ary1[x, y];
                    // The piece's own cell is cleared first, so it stays a candidate.
                    OilPipes_ary2[x, y] = 0;
                    list_idx.Clear();
                    // Candidates are empty middle cells in the start layout whose piece-12
                    // neighbours the piece does not open toward. The piece goes to a random one,
                    // or back to where it was if there are none.
                    for (int y1 = 1; y1 < FOilPipes_Height - 1; y1++) {
                        for (int x1 = 0; x1 < FOilPipes_Width; x1++) {
                            if (OilPipes_ary2[x1, y1] != 0)
                                continue;
                            bool flag0 = false;
                            bool flag1 = false;
                            bool flag2 = false;
                            bool flag3 = false;
                            _x = x1;
                            _y = y1;
                            _y--;
                            if (_y >= 0 && _y <= FOilPipes_Height - 1) {
                                flag0 = OilPipes_ary2[_x, _y] == 12;
                            }
                            _x = x1;
                            _y = y1;
                            _x++;
                            if (_x >= 0 && _x <= FOilPipes_Width - 1) {
                                flag1 = OilPipes_ary2[_x, _y] == 12;
                            }
                            _x = x1;
                            _y = y1;
                            _y++;
                            if (_y >= 0 && _y <= FOilPipes_Height - 1) {
                                flag2 = OilPipes_ary2[_x, _y] == 12;
                            }
                            _x = x1;
                            _y = y1;
                            _x--;
                            if (_x >= 0 && _x <= FOilPipes_Width - 1) {
                                flag3 = OilPipes_ary2[_x, _y] == 12;
                            }
                            if ((flag0 && Pipes_Flag_ary[_spr_no, 0] == 1) ||
                                (flag1 && Pipes_Flag_ary[_spr_no, 1] == 1) ||
                                (flag2 && Pipes_Flag_ary[_spr_no, 2] == 1) ||
                                (flag3 && Pipes_Flag_ary[_spr_no, 3] == 1))
                                continue;
                            // Cells are packed as x + y * 100 and unpacked with % and /. Example:
                            // (3, 5) becomes 503. This holds only while the width stays under 100.
                            list_idx.Add(x1 + y1 * 100);
                        }
                    }
                    if (list_idx.Count > 0) {
                        int _idx = list_idx[Random.Range(0, list_idx.Count)];
                        _x = _idx % 100;
                        _y = _idx / 100;
                        OilPipes_ary2[_x, _y] = _spr_no;
                    } else {
                        OilPipes_ary2[x, y] = _spr_no;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Zeroes the three sprite grids; locks and on-screen images are left as they are.
    /// </summary>
    public void Clr_Map() {
        for (int y = 0; y < FOilPipes_Height; y++) {
            for (int x = 0; x < FOilPipes_Width; x++) {
                OilPipes_ary2[x, y] = OilPipes_ary1[x, y] = OilPipes_ary0[x, y] = 0;
            }
        }
    }

    /// <summary>
    /// Redraws the grid from one sprite grid: 0 for the editor layout, 1 for the solution and any
    /// other value for the start layout. Every image is shown with Spr_Type 0, and the grids are
    /// stored back as level text.
    /// </summary>
    public void Disp_Map(int _aryNo) {
        TPipes_Image _image;
        for (int i = 0; i < Pipes_Image_ary.Length; i++) {
            Pipes_Image_ary[i].Hide();
        }
        int _spr_no;
        TMd_Button _mdBtn;
        for (int y = 0; y < FOilPipes_Height; y++) {
            for (int x = 0; x < FOilPipes_Width; x++) {
                _mdBtn = OilPipes_Button_XY_ary[x, y];
                OilPipes_Image_XY_ary[x, y] = null;
                if (_aryNo == 0) {
                    _spr_no = OilPipes_ary0[x, y];
                    if (_spr_no == 0)
                        continue;
                    
                } else if (_aryNo == 1) {
                    _spr_no = OilPipes_ary1[x, y];
                    if (_spr_no == 0)
                        continue;
                } else {
                    _spr_no = OilPipes_ary2[x, y];
                    if (_spr_no == 0)
                        continue;
                }
                _image = Get_Free_Pipes_Image();
                OilPipes_Image_XY_ary[_mdBtn.X, _mdBtn.Y] = _image;
                if (_aryNo == 0)
                    _image.Show(OilPipes_Button_XY_ary[_mdBtn.X, _mdBtn.Y], OilPipes_ary0[x, y], Locked_ary[x, y], 0);
                else if (_aryNo == 1)
                    _image.Show(OilPipes_Button_XY_ary[_mdBtn.X, _mdBtn.Y], OilPipes_ary1[x, y], Locked_ary[x, y], 0);
                else
                    _image.Show(OilPipes_Button_XY_ary[_mdBtn.X, _mdBtn.Y], OilPipes_ary2[x, y], Locked_ary[x, y], 0);
                OilPipes_Image_XY_ary[x, y] = _image;
            }
        }
        TPlay_Game_Window.Instance.Level_Data = Get_Level_Data();
        // For the editor and solution views, the end markers and fire effects are cleared.
        if (_aryNo == 0 || _aryNo == 1) {
            for (int y = 0; y < FOilPipes_Height; y++) {
                for (int x = 0; x < FOilPipes_Width; x++) {
                    _image = OilPipes_Image_XY_ary[x, y];
                    if (_image != null) {
                        _image.DashPuff_Flag0 = false;
                        _image.DashPuff_Flag1 = false;
                        _image.DashPuff_Flag2 = false;
                        _image.DashPuff_Flag3 = false;
                    }
                }
            }
            TFX_Camera.Instance.Clear_Fire();
            for (int i = 0; i < FOilPipes_Width; i++) {
                Fire_FX_XY_ary[i] = null;
            }
        }
    }

    /// <summary>
    /// Validates the solution grid and returns 0 when it passes, or the code of the first check
    /// that fails: -1 no sprite 1 in the top row, -2 none in the bottom row, -3 a piece not linked
    /// to the bottom row, -4 a piece with too few links, -5 a piece opening toward piece 12.
    /// </summary>
    private int Check_Quiz_Map_OK0() {
        int _x, _y;
        int cnt = 0;
        for (int x = 0; x < FOilPipes_Width; x++) {
            if (OilPipes_ary1[x, 0] == 1)
                cnt++;
        }
        if (cnt == 0) {
            return -1;
        }
        cnt = 0;
        for (int x = 0; x < FOilPipes_Width; x++) {
            if (OilPipes_ary1[x, FOilPipes_Height - 1] == 1)
                cnt++;
        }
        if (cnt == 0) {
            return -2;
        }
        // Reachability marks: 0 for empty cells and piece 12, -1 for pieces not yet reached, 1
        // once reached.
        int[,] ary_bfs = new int[FOilPipes_Width, FOilPipes_Height];
        for (int y = 0; y < FOilPipes_Height; y++) {
            for (int x = 0; x < FOilPipes_Width; x++) {
                if (OilPipes_ary1[x, y] <= 0 || OilPipes_ary1[x, y] >= 12)
                    ary_bfs[x, y] = 0;
                else
                    ary_bfs[x, y] = -1;
            }
        }
        Queue<int> qx = new Queue<int>();
        Queue<int> qy = new Queue<int>();
        // Seeded from every bottom-row piece; two neighbours are linked only when each opens
        // toward the other.
        for (int x = 0; x < FOilPipes_Width; x++) {
            if (ary_bfs[x, FOilPipes_Height - 1] == -1) {
                ary_bfs[x, FOilPipes_Height - 1] = 1;
                qx.Enqueue(x);
                qy.Enqueue(FOilPipes_Height - 1);
            }
        }
        int depth, spr_no, spr_no2;
        while (qx.Count > 0) {
            int x = qx.Dequeue();
            int y = qy.Dequeue();
            // The mark copied to neighbours is always 1, so the greater-than test never passes and
            // each cell is queued at most once.
            depth = ary_bfs[x, y];
            spr_no = OilPipes_ary1[x, y];
            if (Pipes_Flag_ary[spr_no, 0] == 1) {
                _x = x;
                _y = y - 1;
                if (_x >= 0 && _x < FOilPipes_Width && _y >= 0 && _y < FOilPipes_Height && ary_bfs[_x, _y] != 0) {
                    spr_no2 = OilPipes_ary1[_x, _y];
                    if (Pipes_Flag_ary[spr_no2, 2] == 1) {
                        if (ary_bfs[_x, _y] == -1 || ary_bfs[_x, _y] > depth) {
                            ary_bfs[_x, _y] = depth;
                            qx.Enqueue(_x);
                            qy.Enqueue(_y);
                        }
                    }
                }
            }
            if (Pipes_Flag_ary[spr_no, 1] == 1) {
                _x = x + 1;
                _y = y;
                if (_x >= 0 && _x < FOilPipes_Width && _y >= 0 && _y < FOilPipes_Height && ary_bfs[_x, _y] != 0) {
                    spr_no2 = OilPipes_ary1[_x, _y];
                    if (Pipes_Flag_ary[spr_no2, 3] == 1) {
                        if (ary_bfs[_x, _y] == -1 || ary_bfs[_x, _y] > depth) {
                            ary_bfs[_x, _y] = depth;
                            qx.Enqueue(_x);
                            qy.Enqueue(_y);
                        }
                    }
                }
            }
            if (Pipes_Flag_ary[spr_no, 2] == 1) {
                _x = x;
                _y = y + 1;
                if (_x >= 0 && _x < FOilPipes_Width && _y >= 0 && _y < FOilPipes_Height && ary_bfs[_x, _y] != 0) {
                    spr_no2 = OilPipes_ary1[_x, _y];
                    if (Pipes_Flag_ary[spr_no2, 0] == 1) {
                        if (ary_bfs[_x, _y] == -1 || ary_bfs[_x, _y] > depth) {
                            ary_bfs[_x, _y] = depth;
                            qx.Enqueue(_x);
                            qy.Enqueue(_y);
                        }
                    }
                }
            }
            if (Pipes_Flag_ary[spr_no, 3] == 1) {
                _x = x - 1;
                _y = y;
                if (_x >= 0 && _x < FOilPipes_Width && _y >= 0 && _y < FOilPipes_Height && ary_bfs[_x, _y] != 0) {
                    spr_no2 = OilPipes_ary1[_x, _y];
                    if (Pipes_Flag_ary[spr_no2, 1] == 1) {
                        if (ary_bfs[_x, _y] == -1 || ary_bfs[_x, _y] > depth) {
                            ary_bfs[_x, _y] = depth;
                            qx.Enqueue(_x);
                            qy.Enqueue(_y);
                        }
                    }
                }
            }
        }
        // Any piece still marked -1 cannot reach the bottom row.
        bool flag = false;
        for (int y = 0; y < FOilPipes_Height; y++) {
            for (int x = 0; x < FOilPipes_Width; x++) {
                if (ary_bfs[x, y] == -1) {
                    flag = true;
                    break;
                }
            }
            if (flag) break;
        }
        if (flag) {
            return -3;
        }
        flag = true;
        cnt = 0;
        for (int y = 0; y < FOilPipes_Height; y++) {
            for (int x = 0; x < FOilPipes_Width; x++) {
                spr_no = OilPipes_ary1[x, y];
                if (spr_no <= 0 || spr_no >= 12)
                    continue;
                // Top and bottom row pieces need a piece other than 12 directly below or above
                // them; a middle piece needs at least two mutual links.
                if (y == 0) {
                    _x = x;
                    _y = y + 1;
                    if (OilPipes_ary1[_x, _y] <= 0 || OilPipes_ary1[_x, _y] == 12) {
                        flag = false;
                        break;
                    }
                } else if (y == FOilPipes_Height - 1) {
                    _x = x;
                    _y = y - 1;
                    if (OilPipes_ary1[_x, _y] <= 0 || OilPipes_ary1[_x, _y] == 12) {
                        flag = false;
                        break;
                    }
                } else {
                    // Neighbours are counted by mutual openings. Piece 12 opens every way, so a
                    // link to it also counts here and is left for the -5 check.
                    cnt = 0;
                    if (Pipes_Flag_ary[spr_no, 0] == 1) {
                        _x = x;
                        _y = y - 1;
                        if (_x >= 0 && _x < FOilPipes_Width && _y >= 0 && _y < FOilPipes_Height && OilPipes_ary1[_x, _y] != 0) {
                            spr_no2 = OilPipes_ary1[_x, _y];
                            if (Pipes_Flag_ary[spr_no2, 2] == 1) {
                                cnt++;
                            }
                        }
                    }
                    if (Pipes_Flag_ary[spr_no, 1] == 1) {
                        _x = x + 1;
                        _y = y;
                        if (_x >= 0 && _x < FOilPipes_Width && _y >= 0 && _y < FOilPipes_Height && OilPipes_ary1[_x, _y] != 0) {
                            spr_no2 = OilPipes_ary1[_x, _y];
                            if (Pipes_Flag_ary[spr_no2, 3] == 1) {
                                cnt++;
                            }
                        }
                    }
                    if (Pipes_Flag_ary[spr_no, 2] == 1) {
                        _x = x;
                        _y = y + 1;
                        if (_x >= 0 && _x < FOilPipes_Width && _y >= 0 && _y < FOilPipes_Height && OilPipes_ary1[_x, _y] != 0) {
                            spr_no2 = OilPipes_ary1[_x, _y];
                            if (Pipes_Flag_ary[spr_no2, 0] == 1) {
                                cnt++;
                            }
                        }
                    }
                    if (Pipes_Flag_ary[spr_no, 3] == 1) {
                        _x = x - 1;
                        _y = y;
                        if (_x >= 0 && _x < FOilPipes_Width && _y >= 0 && _y < FOilPipes_Height && OilPipes_ary1[_x, _y] != 0) {
                            spr_no2 = OilPipes_ary1[_x, _y];
                            if (Pipes_Flag_ary[spr_no2, 1] == 1) {
                                cnt++;
                            }
                        }
                    }
                    if (cnt <= 1) {
                        flag = false;
                        break;
                    }
                }
            }
            if (!flag) break;
        }
        if (!flag) {
            return -4;
        }
        // Fails when any piece from 1 to 11 next to piece 12 opens toward it.
        flag = false;
        for (int y = 0; y < FOilPipes_Height; y++) {
            for (int x = 0; x < FOilPipes_Width; x++) {
                if (OilPipes_ary1[x, y] == 12) {
                    _x = x;
                    _y = y - 1;
                    if (_x >= 0 && _x < FOilPipes_Width && _y >= 0 && _y < FOilPipes_Height && OilPipes_ary1[_x, _y] > 0 && OilPipes_ary1[_x, _y] < 12) {
                        flag = Pipes_Flag_ary[OilPipes_ary1[_x, _y], 2] == 1;
                    }
                    if (flag) break;
                    _x = x + 1;
                    _y = y;
                    if (_x >= 0 && _x < FOilPipes_Width && _y >= 0 && _y < FOilPipes_Height && OilPipes_ary1[_x, _y] > 0 && OilPipes_ary1[_x, _y] < 12) {
                        flag = Pipes_Flag_ary[OilPipes_ary1[_x, _y], 3] == 1;
                    }
                    if (flag) break;
                    _x = x;
                    _y = y + 1;
                    if (_x >= 0 && _x < FOilPipes_Width && _y >= 0 && _y < FOilPipes_Height && OilPipes_ary1[_x, _y] > 0 && OilPipes_ary1[_x, _y] < 12) {
                        flag = Pipes_Flag_ary[OilPipes_ary1[_x, _y], 0] == 1;
                    }
                    if (flag) break;
                    _x = x - 1;
                    _y = y;
                    if (_x >= 0 && _x < FOilPipes_Width && _y >= 0 && _y < FOilPipes_Height && OilPipes_ary1[_x, _y] > 0 && OilPipes_ary1[_x, _y] < 12) {
                        flag = Pipes_Flag_ary[OilPipes_ary1[_x, _y], 1] == 1;
                    }
                    if (flag) break;
                }
            }
            if (flag) break;
        }
        if (flag) {
            return -5;
        }
        return 0;
    }

    /// <summary>
    /// Runs the checks on Instance and, on failure, shows the matching message in TMemo_Window with
    /// a single OK button that closes it.
    /// </summary>
    public bool Check_Quiz_Map_OK() {
        int iRet = Instance.Check_Quiz_Map_OK0();
        if (iRet == 0)
            return true;
        string _text = string.Empty;
        if (iRet == -1) {
            _text = "請設置上端油管。";
        } else if (iRet == -2) {
            _text = "請設置下端油管。";
        } else if (iRet == -3) {
            _text = "無法完全連接。";
        } else if (iRet == -4) {
            _text = "有多餘管線。";
        } else if (iRet == -5) {
            _text = "有觸發炸彈。";
        }
        TMemo_Window.Instance.Show(_text, "OK", () => {
            TMemo_Window.Off();
        }, string.Empty, null);
        return false;
    }

    /// <summary>
    /// Floods from the bottom row through mutual openings over the live image grid and sets each
    /// piece's Spr_Type: 0 not reached, 1 reached, and 2 for a reached bottom piece with nothing
    /// above or a reached middle piece with only one link. It also sets each piece's open-end flags
    /// and starts or removes the top-row fire.
    /// </summary>
    public void Process_Color_Map() {
        int[,] ary_bfs = new int[FOilPipes_Width, FOilPipes_Height];
        TPipes_Image _image;
        for (int y = 0; y < FOilPipes_Height; y++) {
            for (int x = 0; x < FOilPipes_Width; x++) {
                _image = OilPipes_Image_XY_ary[x, y];
                // Empty cells and piece 12 block the flood, and bottom-row pieces are its seeds.
                if (_image == null || _image.Spr_No == 12) {
                    ary_bfs[x, y] = 0;
                } else if (y == FOilPipes_Height - 1) {
                    ary_bfs[x, y] = 1;
                } else {
                    ary_bfs[x, y] = -1;
                }
            }
        }
        Queue<int> qx = new Queue<int>();
        Queue<int> qy = new Queue<int>();
        for (int y = 0; y < FOilPipes_Height; y++) {
            for (int x = 0; x < FOilPipes_Width; x++) {
                if (ary_bfs[x, y] == 1) {
                    qx.Enqueue(x);
                    qy.Enqueue(y);
                }
            }
        }
        int depth, spr_no, spr_no2;
        int _x, _y;
        while (qx.Count > 0) {
            int x = qx.Dequeue();
            int y = qy.Dequeue();
            // Same flood as in Check_Quiz_Map_OK0, but it reads Spr_No from the images; marks stay
            // 0, -1 or 1, and each cell is queued at most once.
            depth = ary_bfs[x, y];
            spr_no = OilPipes_Image_XY_ary[x, y].Spr_No;
            if (Pipes_Flag_ary[spr_no, 0] == 1) {
                _x = x;
                _y = y - 1;
                if (_x >= 0 && _x < FOilPipes_Width && _y >= 0 && _y < FOilPipes_Height && ary_bfs[_x, _y] != 0) {
                    spr_no2 = OilPipes_Image_XY_ary[_x, _y].Spr_No;
                    if (Pipes_Flag_ary[spr_no2, 2] == 1) {
                        if (ary_bfs[_x, _y] == -1 || ary_bfs[_x, _y] > depth) {
                            ary_bfs[_x, _y] = depth;
                            qx.Enqueue(_x);
                            qy.Enqueue(_y);
                        }
                    }
                }
            }
            if (Pipes_Flag_ary[spr_no, 1] == 1) {
                _x = x + 1;
                _y = y;
                if (_x >= 0 && _x < FOilPipes_Width && _y >= 0 && _y < FOilPipes_Height && ary_bfs[_x, _y] != 0) {
                    spr_no2 = OilPipes_Image_XY_ary[_x, _y].Spr_No;
                    if (Pipes_Flag_ary[spr_no2, 3] == 1) {
                        if (ary_bfs[_x, _y] == -1 || ary_bfs[_x, _y] > depth) {
                            ary_bfs[_x, _y] = depth;
                            qx.Enqueue(_x);
                            qy.Enqueue(_y);
                        }
                    }
                }
            }
            if (Pipes_Flag_ary[spr_no, 2] == 1) {
                _x = x;
                _y = y + 1;
                if (_x >= 0 && _x < FOilPipes_Width && _y >= 0 && _y < FOilPipes_Height && ary_bfs[_x, _y] != 0) {
                    spr_no2 = OilPipes_Image_XY_ary[_x, _y].Spr_No;
                    if (Pipes_Flag_ary[spr_no2, 0] == 1) {
                        if (ary_bfs[_x, _y] == -1 || ary_bfs[_x, _y] > depth) {
                            ary_bfs[_x, _y] = depth;
                            qx.Enqueue(_x);
                            qy.Enqueue(_y);
                        }
                    }
                }
            }
            if (Pipes_Flag_ary[spr_no, 3] == 1) {
                _x = x - 1;
                _y = y;
                if (_x >= 0 && _x < FOilPipes_Width && _y >= 0 && _y < FOilPipes_Height && ary_bfs[_x, _y] != 0) {
                    spr_no2 = OilPipes_Image_XY_ary[_x, _y].Spr_No;
                    if (Pipes_Flag_ary[spr_no2, 1] == 1) {
                        if (ary_bfs[_x, _y] == -1 || ary_bfs[_x, _y] > depth) {
                            ary_bfs[_x, _y] = depth;
                            qx.Enqueue(_x);
                            qy.Enqueue(_y);
                        }
                    }
                }
            }
        }
        for (int y = 0; y < FOilPipes_Height; y++) {
            for (int x = 0; x < FOilPipes_Width; x++) {
                if (ary_bfs[x, y] == 0)
                    continue;
                if (ary_bfs[x, y] < 0) {
                    OilPipes_Image_XY_ary[x, y].Spr_Type = 0;
                } else {
                    // A reached bottom piece gets 2 when the cell above is empty or holds piece
                    // 12.
                    if (y == FOilPipes_Height - 1) {
                        if (ary_bfs[x, y - 1] == 0)
                            OilPipes_Image_XY_ary[x, y].Spr_Type = 2;
                        else
                            OilPipes_Image_XY_ary[x, y].Spr_Type = 1;
                        
                    } else {
                        OilPipes_Image_XY_ary[x, y].Spr_Type = 1;
                    }
                }
            }
        }
        int cnt = 0;
        for (int y = 0; y < FOilPipes_Height; y++) {
            for (int x = 0; x < FOilPipes_Width; x++) {
                bool flag0 = false;
                bool flag1 = false;
                bool flag2 = false;
                bool flag3 = false;
                _image = OilPipes_Image_XY_ary[x, y];
                cnt = 0;
                // For reached pieces, each opening sets its DashPuff flag when it faces the edge,
                // an empty cell, piece 12 or a piece that does not open back, and cnt counts
                // openings that meet a mutual partner. Unreached pieces get all four flags false.
                if (_image != null) {
                    spr_no = _image.Spr_No;
                    if (_image.Spr_Type == 0) {

                    } else if (_image.Spr_Type == 1 || _image.Spr_Type == 2) {
                        _x = x;
                        _y = y - 1;
                        if (Pipes_Flag_ary[spr_no, 0] == 1) {
                            if (_x >= 0 && _x < FOilPipes_Width && _y >= 0 && _y < FOilPipes_Height && ary_bfs[_x, _y] != 0) {
                                spr_no2 = OilPipes_Image_XY_ary[_x, _y].Spr_No;
                                flag0 = Pipes_Flag_ary[spr_no2, 2] == 0;
                                if (!flag0)
                                    cnt++;
                            } else {
                                flag0 = true;
                            }
                        }
                        if (Pipes_Flag_ary[spr_no, 1] == 1) {
                            _x = x + 1;
                            _y = y;
                            if (_x >= 0 && _x < FOilPipes_Width && _y >= 0 && _y < FOilPipes_Height && ary_bfs[_x, _y] != 0) {
                                spr_no2 = OilPipes_Image_XY_ary[_x, _y].Spr_No;
                                flag1 = Pipes_Flag_ary[spr_no2, 3] == 0;
                                if (!flag1)
                                    cnt++;
                            } else {
                                flag1 = true;
                            }
                        }
                        if (Pipes_Flag_ary[spr_no, 2] == 1) {
                            _x = x;
                            _y = y + 1;
                            if (_x >= 0 && _x < FOilPipes_Width && _y >= 0 && _y < FOilPipes_Height && ary_bfs[_x, _y] != 0) {
                                spr_no2 = OilPipes_Image_XY_ary[_x, _y].Spr_No;
                                flag2 = Pipes_Flag_ary[spr_no2, 0] == 0;
                                if (!flag2)
                                    cnt++;
                            } else {
                                flag2 = true;
                            }
                        }
                        if (Pipes_Flag_ary[spr_no, 3] == 1) {
                            _x = x - 1;
                            _y = y;
                            if (_x >= 0 && _x < FOilPipes_Width && _y >= 0 && _y < FOilPipes_Height && ary_bfs[_x, _y] != 0) {
                                spr_no2 = OilPipes_Image_XY_ary[_x, _y].Spr_No;
                                flag3 = Pipes_Flag_ary[spr_no2, 1] == 0;
                                if (!flag3)
                                    cnt++;
                            } else {
                                flag3 = true;
                            }
                        }
                        // Bottom-row pieces keep only the upward flag.
                        if (y == FOilPipes_Height - 1) {
                            flag1 = false;
                            flag2 = false;
                            flag3 = false;
                        }
                    }
                    _image.DashPuff_Flag0 = flag0;
                    _image.DashPuff_Flag1 = flag1;
                    _image.DashPuff_Flag2 = flag2;
                    _image.DashPuff_Flag3 = flag3;
                    // A reached top-row piece starts one fire effect per column, and the connected
                    // sound plays only when that column had none; a top piece no longer reached
                    // removes it. The effect sits 1.44 * _z above the piece, with _z = tile height
                    // / 256: a 112-unit tile gives _z = 0.4375 and an offset of 0.63.
                    if (y == 0) {
                        if (_image.Spr_Type == 1) {
                            if (Fire_FX_XY_ary[x] == null) {
                                float _z = _image.GetComponent<RectTransform>().sizeDelta.y / 256.0f;
                                Vector3 _pos = _image.transform.position;
                                _pos.y += 1.44f * _z;
                                TFX_Object _fx = TFX_Camera.Instance.Display_Fire(_pos);
                                if (_fx != null)
                                    _fx.GetComponent<TScaleParticles>().Init(_z);
                                Fire_FX_XY_ary[x] = _fx;
                                THelper.PlaySound(TPlay_Game_Window.Instance.Connected_AudioClip);
                            }
                        } else {
                            if (Fire_FX_XY_ary[x] != null) {
                                Fire_FX_XY_ary[x].Hide();
                                Fire_FX_XY_ary[x] = null;
                            }
                        }
                    }
                    // A middle piece with exactly one link is marked 2, which also keeps
                    // Check_Mission_Complete from passing.
                    if (y > 0 && y < FOilPipes_Height - 1) {
                        if (cnt == 1)
                            OilPipes_Image_XY_ary[x, y].Spr_Type = 2;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Looks at each reached piece (Spr_Type 1 or 2), sets off any piece 12 that its openings face
    /// and removes it from the grid; returns true if at least one was set off.
    /// </summary>
    public bool Check_Mission_Bomber() {
        bool IsBomber = false;
        int spr_no;
        for (int y = 0; y < FOilPipes_Height; y++) {
            for (int x = 0; x < FOilPipes_Width; x++) {
                TPipes_Image _image = OilPipes_Image_XY_ary[x, y];
                if (_image == null)
                    continue;
                if (_image.Spr_Type != 1 && _image.Spr_Type != 2)
                    continue;
                int _x, _y;
                spr_no = _image.Spr_No;
                // Each direction is checked only where the piece opens and the neighbour cell
                // holds an image.
                _x = x;
                _y = y - 1;
                if (Pipes_Flag_ary[spr_no, 0] == 1 && _x >= 0 && _x < FOilPipes_Width && _y >= 0 && _y < FOilPipes_Height && OilPipes_Image_XY_ary[_x, _y] != null) {
                    if (OilPipes_Image_XY_ary[_x, _y].Spr_No == 12) {
                        OilPipes_Image_XY_ary[_x, _y].Display_Bomber(0.5f);
                        OilPipes_Image_XY_ary[_x, _y] = null;
                        IsBomber = true;
                    }
                }
                if (IsBomber) break;
                _x = x + 1;
                _y = y;
                if (Pipes_Flag_ary[spr_no, 1] == 1 && _x >= 0 && _x < FOilPipes_Width && _y >= 0 && _y < FOilPipes_Height && OilPipes_Image_XY_ary[_x, _y] != null) {
                    if (OilPipes_Image_XY_ary[_x, _y].Spr_No == 12) {
                        OilPipes_Image_XY_ary[_x, _y].Display_Bomber(0.5f);
                        OilPipes_Image_XY_ary[_x, _y] = null;
                        IsBomber = true;
                    }
                }
                _x = x;
                _y = y + 1;
                if (Pipes_Flag_ary[spr_no, 2] == 1 && _x >= 0 && _x < FOilPipes_Width && _y >= 0 && _y < FOilPipes_Height && OilPipes_Image_XY_ary[_x, _y] != null) {
                    if (OilPipes_Image_XY_ary[_x, _y].Spr_No == 12) {
                        OilPipes_Image_XY_ary[_x, _y].Display_Bomber(0.5f);
                        OilPipes_Image_XY_ary[_x, _y] = null;
                        IsBomber = true;
                    }
                }
                _x = x - 1;
                _y = y;
                if (Pipes_Flag_ary[spr_no, 3] == 1 && _x >= 0 && _x < FOilPipes_Width && _y >= 0 && _y < FOilPipes_Height && OilPipes_Image_XY_ary[_x, _y] != null) {
                    if (OilPipes_Image_XY_ary[_x, _y].Spr_No == 12) {
                        OilPipes_Image_XY_ary[_x, _y].Display_Bomber(0.5f);
                        OilPipes_Image_XY_ary[_x, _y] = null;
                        IsBomber = true;
                    }
                }
            }
        }
        return IsBomber;
    }

    /// <summary>
    /// True when every piece on the grid is piece 12 or has Spr_Type exactly 1; an unreached piece
    /// or one marked 2 fails. An empty grid passes.
    /// </summary>
    public bool Check_Mission_Complete() {
        bool iRet = true;
        for (int y = 0; y < FOilPipes_Height; y++) {
            for (int x = 0; x < FOilPipes_Width; x++) {
                TPipes_Image _image = OilPipes_Image_XY_ary[x, y];
                if (_image == null)
                    continue;
                if (_image.Spr_Type != 1 && _image.Spr_No != 12) {
                    iRet = false;
                    break;
                }
            }
            if (!iRet) break;
        }
        return iRet;
    }

    /// <summary>
    /// Scales the three layers by the smaller of the panel-to-map width and height ratios, so the
    /// whole map fits. Example: a 1080x1920 panel and a 784x1264 map give 1.378 and 1.519, so the
    /// scale is 1.378.
    /// </summary>
    public void Update_Rect() {
        RectTransform _rc = GetComponent<RectTransform>();
        float a, b;
        float _fa, _fb, _f;
        a = _rc.rect.width;
        b = _rc.rect.height;
        _fa = a / Button_Group.rect.width;
        _fb = b / Button_Group.rect.height;
        _f = _fa < _fb ? _fa : _fb;
        if (FRate == _f)
            return;
        FRate = _f;
        Button_Group.transform.localScale = Pipes_Group.transform.localScale = Ptr_Group.transform.localScale = Vector3.one * FRate;
    }

    /// <summary>
    /// Starts the hint sequence only from Wait_Input. The check reads the current state only, so a
    /// queued transition is replaced.
    /// </summary>
    public bool Next_Use_Hint() {
        if (FGameState == TGameState.Wait_Input) {
            Next(TGameState.Use_Hint0);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Picks a spot for the hand pointer. With nothing selected, it takes the first cell in row
    /// order that is empty in the solution but holds a piece now; failing that, with no second
    /// pick, the first cell that holds a solution piece but is empty now. Vector3.zero means no
    /// spot was found, and it is also returned when neither case applies.
    /// </summary>
    public Vector3 Get_Display_Hand_Image_Pos() {
        TPipes_Image _image;
        Vector3 _pos = Vector3.zero;
        if (FSelect_A == null) {
            for (int y = 0; y < OilPipes_Height; y++) {
                for (int x = 0; x < OilPipes_Width; x++) {
                    if (OilPipes_ary1[x, y] == 0) {
                        Debug.Log(x + ":" + y);
                        _image = OilPipes_Image_XY_ary[x, y];
                        if (_image != null) {
                            _pos = _image.transform.position;
                            break;
                        }
                    }
                }
                if (_pos != Vector3.zero) {
                    break;
                }
            }
            if (_pos != Vector3.zero)
                return _pos;
        }
        if (FSelect_B == null) {
            for (int y = 0; y < OilPipes_Height; y++) {
                for (int x = 0; x < OilPipes_Width; x++) {
                    if (OilPipes_ary1[x, y] != 0) {
                        _image = OilPipes_Image_XY_ary[x, y];
                        if (_image == null) {

                            _pos = OilPipes_Button_XY_ary[x, y].transform.position;
                            break;
                        }
                    }
                }
                if (_pos != Vector3.zero) {
                    break;
                }
            }
        }
        return _pos;
    }

    /// <summary>
    /// Reads the current state only, not whether a transition is queued.
    /// </summary>
    public bool IsWait_Input() {
        return FGameState == TGameState.Wait_Input;
    }

    /// <summary>
    /// States of a round: None stops input and per-frame work until Next_Wiat_Input is called, and
    /// Use_Hint0 to Use_Hint6 run in order as one hint.
    /// </summary>
    private enum TGameState : int {
        None = 0,
        Wait_Input,
        Exgchange,
        Mission_Fault,
        Mission_Complete,
        Use_Hint0,
        Use_Hint1,
        Use_Hint2,
        Use_Hint3,
        Use_Hint4,
        Use_Hint5,
        Use_Hint6,
    }

    /// <summary>
    /// Openings per sprite number, in the columns up, right, down, left (1 = open). Rows 1 and 2
    /// are straight pieces, 3 to 6 corners, 7 to 10 three-way pieces and 11 four-way; row 12, for
    /// piece 12, is open all round, so it faces every neighbour.
    /// </summary>
    private int[,] Pipes_Flag_ary = new int[,] {
        { 0, 0, 0, 0 },
        { 1, 0, 1, 0 },
        { 0, 1, 0, 1 },
        { 1, 1, 0, 0 },
        { 0, 1, 1, 0 },
        { 0, 0, 1, 1 },
        { 1, 0, 0, 1 },
        { 1, 1, 1, 0 },
        { 0, 1, 1, 1 },
        { 1, 0, 1, 1 },
        { 1, 1, 0, 1 },
        { 1, 1, 1, 1 },
        { 1, 1, 1, 1 },
    };
}
