/*
 * FadeOut resets alpha to 1, and Update then lowers the sprite's alpha by 0.3 per second, reaching
 * zero in about 3.3 seconds.
 */
using UnityEngine;

public class Fader : MonoBehaviour 
{
    float alpha = 1f;

    bool isFading = false;

    public void FadeOut()
    {
        alpha = 1f;
        isFading = true;
    }

    void Update()
    {
        if (isFading)
        {
            if (alpha > 0f)
            {
                alpha -= 0.3f * Time.deltaTime;
                this.gameObject.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, alpha);
            }
            else
            {
                isFading = false;
            }
        }
    }
}
