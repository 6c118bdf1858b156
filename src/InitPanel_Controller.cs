/*
 * Runs the title panel. FadeIn shows it, restarts its child DOTween animations and enables tap
 * input after one second. The first key or tap then plays those animations backwards, hides the
 * panel after 0.7 s and asks Game_Manager to begin the fight. _isBegun blocks input until the
 * panel is ready, and blocks it again once a tap has been accepted.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using UnityEngine.UI;

public class InitPanel_Controller : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so the last instance to wake is the one stored here.
    /// </summary>
    public static InitPanel_Controller instance;

    private CanvasGroup _canvasGrp;
    private Image _tapText;
    /// <summary>
    /// Starts true, so input is ignored until EnableTapText runs after FadeIn.
    /// </summary>
    private bool _isBegun = true;

    private void Awake()
    {
        instance = this;
        _canvasGrp = transform.FindChild("InitPanel").GetComponent<CanvasGroup>();
        _tapText = transform.FindChild("InitPanel/TapText").GetComponent<Image>();
    }

	// Update is called once per frame
	void Update () {
        if (!_isBegun && Input.anyKeyDown)
        {
            // Setting the flag before starting the coroutine makes further key presses ignored, so
            // the start sequence runs only once per FadeIn.
            _isBegun = true;
            StartCoroutine(BeginCoroutine());
        }
	}

    private IEnumerator BeginCoroutine()
    {
        AwayAni();
        yield return new WaitForSeconds(0.7f);
	Hide();
        Game_Manager.instance.BeginFightFromInit();
        yield return null;
    }

    public void Show()
    {
        _tapText.enabled = false;
        _canvasGrp.alpha = 1.0f;
        _canvasGrp.blocksRaycasts = true;
    }

    public void Hide()
    {
        _canvasGrp.alpha = 0.0f;
        _canvasGrp.blocksRaycasts = false;
    }

    public void FadeIn()
    {
        Show();

        DOTweenAnimation[] anis = GetComponentsInChildren<DOTweenAnimation>();
        foreach (DOTweenAnimation ani in anis)
        {
                   ani.DORestart(false);
        }

        Invoke("EnableTapText", 1.0f);
    }

    void EnableTapText()
    {
        _isBegun = false;
        _tapText.enabled = true;
    }

    public void AwayAni()
    {
        DOTweenAnimation[] anis = GetComponentsInChildren<DOTweenAnimation>();
        foreach (DOTweenAnimation ani in anis)
        {
            ani.DOPlayBackwards();
        }
        _tapText.enabled = false;
        // This delayed Hide and the one in BeginCoroutine both set the same state, so running both
        // changes nothing.
        Invoke("Hide", 1.0f);
    }
}
