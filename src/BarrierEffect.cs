/*
 * Shows or hides this object's sprite and, once EnableEffect has been called, pulses its alpha
 * every frame between the colour read in Start and a transparent copy of it.
 */
using UnityEngine;

public class BarrierEffect : MonoBehaviour
{
    public bool IsEnableEffect = false;
    public Color barrierColor;
    private Color opaqColor;
    public void EnableEffect(bool enable)
    {
        // The flag is set on both branches, so hiding the sprite does not stop the pulse.
        IsEnableEffect = true;
        if(enable)
        {
            GetComponent<SpriteRenderer>().enabled = true;
        }
        else
        {
            GetComponent<SpriteRenderer>().enabled = false;
        }
    }


    // Start is called before the first frame update
    void Start()
    {
        barrierColor = GetComponent<SpriteRenderer>().color;
        opaqColor = new Color(barrierColor.r, barrierColor.g, barrierColor.b, 0f);
    }

    // Update is called once per frame
    void Update()
    {
        if(IsEnableEffect)
        {
            // PingPong(Time.time, 0.5) runs 0 to 0.5 and back, so the sprite fades at most halfway
            // to transparent.
            GetComponent<SpriteRenderer>().color = Color.Lerp(barrierColor, opaqColor, Mathf.PingPong(Time.time, 0.5f));
        }

    }
}
