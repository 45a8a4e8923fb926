/*
 * Fades a CanvasGroup's alpha over time and switches whether it takes input, through a static
 * Fading reference set in Start. DoFadeIn and DoFadeOut act on this object's own CanvasGroup,
 * while FadingIn and FadingOut take any CanvasGroup; ShowLoadingScreen and Hide set alpha at once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FadingScript : MonoBehaviour {

    public static FadingScript Fading;

    void Start ()
    {
        Fading = this;
    }

    public void DoFadeIn()
    {
        CanvasGroup CG = GetComponent<CanvasGroup>();
        StartCoroutine(FadeIn(CG));
    }

    IEnumerator FadeIn(CanvasGroup CG)
    {
        // Alpha drops by Time.deltaTime each frame, so a full fade from 1 to 0 takes about one
        // second of scaled game time; input is turned off only once the group is fully
        // transparent.
        while (CG.alpha > 0)
        {
            CG.alpha -= Time.deltaTime;
            yield return null;
        }
        CG.interactable = false;
        CG.blocksRaycasts = false;
        yield return null;
    }

    public void DoFadeOut()
    {
        CanvasGroup CG = GetComponent<CanvasGroup>();
        StartCoroutine(FadeOut(CG));
    }

    IEnumerator FadeOut(CanvasGroup CG)
    {
        while (CG.alpha < 1)
        {
            CG.alpha += Time.deltaTime;
            yield return null;
        }
        CG.interactable = true;
        CG.blocksRaycasts = true;
        yield return null;
    }

    public void FadingIn(CanvasGroup Canvas)
    {
        StartCoroutine(FadeIn(Canvas));
    }

    public void FadingOut(CanvasGroup Canvas)
    {
        StartCoroutine(FadeOut(Canvas));
    }

    public void ShowLoadingScreen()
    {
        CanvasGroup CG = GetComponent<CanvasGroup>();
        CG.alpha = 1 ;
    }

    public void Hide()
    {
        CanvasGroup CG = GetComponent<CanvasGroup>();
        CG.alpha = 0 ;
    }
}
