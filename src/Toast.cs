/*
 * Shows text on a label and destroys its game object on AnimationOnFinish.
 */
using UnityEngine;

public class Toast:MonoBehaviour
{
    public UILabel u;
    public void ShowText(string text)
    {
        u.text = text;
    }

    public void AnimationOnFinish()
    {
        Destroy(gameObject);
    }
}
