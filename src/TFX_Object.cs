/*
 * Places a single effect, enables it and hides it again after a timed countdown, setting its audio
 * volume from THelper.Sound_Volume whenever it is shown or enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class TFX_Object : MonoBehaviour
{
    private AudioSource FSelf_AudioSource;
    private float FAction_Time;


    void Awake()
    {
        FSelf_AudioSource = GetComponent<AudioSource>();
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // A zero duration from Show skips this block, so the effect stays visible until Hide is
        // called.
        if (FAction_Time > 0f)
        {
            FAction_Time -= Time.deltaTime;

            if (FAction_Time < 0f)
                FAction_Time = 0;

            if (FAction_Time == 0f)
                Hide();
        }
    }


    public void Show(Vector3 _vec, float _t)
    {
        // Looked up again here because Awake does not run until the object is first activated.
        if (FSelf_AudioSource == null)
            FSelf_AudioSource = this.GetComponent<AudioSource>();

        if (FSelf_AudioSource != null)
            FSelf_AudioSource.volume = THelper.Sound_Volume;

        transform.position = _vec;
        FAction_Time = _t;
        gameObject.SetActive(true);

    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    void OnEnable()
    {
        if (FSelf_AudioSource == null)
            FSelf_AudioSource = this.GetComponent<AudioSource>();

        if (FSelf_AudioSource != null)
            FSelf_AudioSource.volume = THelper.Sound_Volume;
    }
}
