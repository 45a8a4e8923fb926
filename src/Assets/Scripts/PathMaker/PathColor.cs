/*
 * Cycles the color of the Lit material forever by stepping one RGB channel by 1 each tick. Exactly
 * one flag is true at a time and selects the phase; when the channel reaches its limit, the flag
 * hands over to the next phase. From the start state the order is red 90→0, green 0→170, blue
 * 170→0, red 0→170, green 170→0, blue 0→170, then red 170→0 and onward, so channels stay within
 * 0..170, at most 170/255 ≈ 0.67.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PathColor : MonoBehaviour
{
    float red, blue, green;
    Color hdrColor;
    /// <summary>
    /// Changing a referenced material asset changes every renderer that shares it.
    /// </summary>
    public Material Lit;
    bool startRed, startBlue, startGreen, endRed, endBlue, endGreen;
    Color temp;
    void Start()
    {
        startRed = false;
        startBlue = false;
        startGreen = false;
        endRed = true;
        endBlue = false;
        endGreen = false;
        red = 90;
        blue = 170;
        green = 0;
        Lit.EnableKeyword("_EmissionColor");
        StartCoroutine("ChangeColor");
    }
    IEnumerator ChangeColor()
    {
        for (; ; )
        {
            // Waits a fifth of the last frame time, so the loop steps about once per frame and a
            // 170-step phase lasts about 170 frames.
            yield return new WaitForSeconds(Time.deltaTime / 5);
            if (startBlue)
            {
                blue += 1;
                temp = new Color(red / 255, green / 255, blue / 255);
                Lit.color = temp;
                // Channels move in whole steps from whole starting values, so exact float equality
                // is reached.
                if (blue == 170)
                {
                    startBlue = false;
                    endRed = true;
                }
            }
            else if (endRed)
            {
                red -= 1;
                temp = new Color(red / 255, green / 255, blue / 255);
                Lit.color = temp;
                if (red == 0)
                {
                    endRed = false;
                    startGreen = true;
                }
            }
            else if (startGreen)
            {
                green += 1;
                temp = new Color(red / 255, green / 255, blue / 255);
                Lit.color = temp;
                if (green == 170)
                {
                    startGreen = false;
                    endBlue = true;
                }
            }
            else if (endBlue)
            {
                blue -= 1;
                temp = new Color(red / 255, green / 255, blue / 255);
                Lit.color = temp;
                if (blue == 0)
                {
                    endBlue = false;
                    startRed = true;
                }
            }
            else if (startRed)
            {
                red += 1;
                temp = new Color(red / 255, green / 255, blue / 255);
                Lit.color = temp;
                if (red == 170)
                {
                    startRed = false;
                    endGreen = true;
                }
            }

            else if (endGreen)
            {
                green -= 1;
                temp = new Color(red / 255, green / 255, blue / 255);
                Lit.color = temp;
                if (green == 0)
                {
                    endGreen = false;
                    startBlue = true;
                }
            }
        }
    }
}
