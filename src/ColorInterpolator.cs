/*
 * Makes a renderer's material color drift back and forth on one channel. Start records the
 * starting color as the center, and picks a random step interval and a random red, green or blue
 * channel. Each time the interval passes, Update moves that channel by delta in the direction of
 * up and writes it back. It then reverses up once the channel has passed deltaMax from the center.
 */
using UnityEngine;

public class ColorInterpolator : MonoBehaviour {

    /// <summary>
    /// Seconds between steps; Start overwrites it with a random value from 0.05 to 0.15.
    /// </summary>
    private float DELAY_CHANGE = 0.01f;
    private float timeLastChange;
    /// <summary>
    /// With delta 0.01, a red channel starting at 0.5 falls one step at a time until it reads below
    /// 0.37, about fourteen steps, then climbs until it reads above 0.63.
    /// </summary>
    private float deltaMax = 0.13f;
    private float delta = 0.01f;
    /// <summary>
    /// Direction of the next step, +1 or -1; starting at -1 makes the first steps lower the
    /// channel.
    /// </summary>
    private int up = -1;
    private Color baseColor;
    /// <summary>
    /// 0, 1 or 2 selects red, green or blue in both switches of Update.
    /// </summary>
    private int rgb;

    // Use this for initialization
    void Start () {
        baseColor = GetComponent<Renderer>().material.color;
        DELAY_CHANGE = 0.05f + Random.value * 0.1f;
        float r = Random.value;
        // Splits Random.value into three roughly equal bands, one per channel.
        if (r < 0.33f) {
            rgb = 0;
        } else if (r < 0.66f) {
            rgb = 1;
        } else {
            rgb = 2;
        }
    }
	
	// Update is called once per frame
	void Update () {
        // timeLastChange starts at zero, so the first step waits until the game clock passes
        // DELAY_CHANGE.
        if (Time.time - timeLastChange > DELAY_CHANGE) {
            timeLastChange = Time.time;
            Color col = GetComponent<Renderer>().material.color;
            switch (rgb)
            {
                case 0:
                    // The three-argument Color constructor sets alpha to 1, so any alpha the
                    // material had is replaced on the first step.
                    col = new Color(col.r + delta * up, col.g, col.b);
                    break;

                case 1:
                    col = new Color(col.r, col.g + delta * up, col.b);
                    break;

                case 2:
                    col = new Color(col.r, col.g, col.b + delta * up);
                    break;
            }

            GetComponent<Renderer>().material.color = col;

            switch (rgb)
            {
                case 0:
                    // The direction flips only after the channel has crossed the bound, so it can
                    // overshoot base plus or minus deltaMax by up to one step before turning.
                    if (up == 1)
                    {
                        if (GetComponent<Renderer>().material.color.r > baseColor.r + deltaMax)
                        {
                            up *= -1;
                        }
                    }

                    if (up == -1)
                    {
                        if (GetComponent<Renderer>().material.color.r < baseColor.r - deltaMax)
                        {
                            up *= -1;
                        }
                    }

                    break;

                case 1:
                    if (up == 1)
                    {
                        if (GetComponent<Renderer>().material.color.g > baseColor.g + deltaMax)
                        {
                            up *= -1;
                        }
                    }

                    if (up == -1)
                    {
                        if (GetComponent<Renderer>().material.color.g < baseColor.g - deltaMax)
                        {
                            up *= -1;
                        }
                    }

                    break;

                case 2:
                    if (up == 1)
                    {
                        if (GetComponent<Renderer>().material.color.b > baseColor.b + deltaMax)
                        {
                            up *= -1;
                        }
                    }

                    if (up == -1)
                    {
                        if (GetComponent<Renderer>().material.color.b < baseColor.b - deltaMax)
                        {
                            up *= -1;
                        }
                    }

                    break;
            }
        }
	}
}
