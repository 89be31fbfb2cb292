/*
 * Cycles a material's colour through the hue wheel. Each frame one RGB channel moves by speed
 * toward 0 or 255, and the six phases run from magenta through red, yellow, green, cyan and blue
 * back to magenta. The result is written to the material's base and emission colours, and to the
 * light if one is set.
 */
using UnityEngine;

public class ColorChange : MonoBehaviour
{
    public Material matColor;
    public int speed = 5;
    /// <summary>
    /// Selects the phase, from 0 to 5; phase 5 wraps back to 0.
    /// </summary>
    private int state = 0;

    private int r, g, b;
    private Color glowColor;
    public Light pointLight;
    void Start()
    {
        r = 255;
        g = 0;
        b = 255;
        glowColor = new Color(r, g, b);
    }

    // Update is called once per frame
    void Update()
    {
        switch (state)
        {
            // Each case moves one channel and clamps it at its bound before advancing the phase,
            // so a speed that doesn't divide 255 can't overshoot. With speed 7, b goes 10, 3, -4
            // and is clamped to 0. With speed 5, each phase takes 51 frames, so the cycle speed
            // depends on frame rate.
            case 0:
                b -= speed;
                if (b <= 0)
                {
                    b = 0;
                    state++;
                }
                break;
            case 1:
                g += speed; 
                if (g >= 255)
                {
                    g = 255;
                    state++;
                }
                break;
            case 2:
                r -= speed; 
                if (r <= 0)
                {
                    r = 0; 
                    state++;
                }
                break;
            case 3:
                b += speed; 
                if (b >= 255)
                {
                    b = 255;
                    state++;
                }
                break;
            case 4:
                g -= speed; 
                if (g <= 0)
                {
                    g = 0;
                    state++;
                }
                break;
            case 5:
                r += speed; if (r >= 255)
                {
                    r = 255; 
                    state = 0;
                }
                break;
        }

        // Channels run 0 to 255 and are scaled to 0 to 1 at half strength, so each component here
        // ranges 0 to 0.5.
        glowColor = new Color(r*.5f/255, g*.5f/255, b*.5f/255);
        matColor.SetColor("_Color", glowColor);
        matColor.SetColor("_EmissionColor", glowColor);
        if(pointLight != null)
        {
            pointLight.color = glowColor;
        }
    }
}
