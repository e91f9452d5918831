/*
 * Plays the click sound effect whenever the Button on this object is clicked.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent (typeof(Button))]
public class CustomButton : MonoBehaviour {
    
    /// <summary>
    /// Looked up on each access; RequireComponent keeps a Button present.
    /// </summary>
    private Button button
    {
        get
        {
            return GetComponent<Button>();
        }
    }

    void Start()
    {
        button.onClick.AddListener(
            () => {
                PlaySound();
            }
        );
    }

    private void PlaySound()
    {
        SoundMng.instance.PlayEfx(SoundType.Efx_Click);
    }
}
