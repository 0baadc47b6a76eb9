/*
 * Plays a slideshow of textures before the menu. Each texture fades in, holds and fades out on the
 * RawImage, and then the menu scene loads. With no textures, the menu loads at once.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class IntroController : MonoBehaviour
{
    [Header("Настройки")]
    public RawImage displayImage;
    public List<Texture> introTextures;
    public float fadeDuration = 1.0f;
    public float waitDuration = 2.0f;

    void Start()
    {
        if (introTextures.Count > 0) StartCoroutine(PlaySequence());
        else EndIntro();
    }

    IEnumerator PlaySequence()
    {
        foreach (Texture tex in introTextures)
        {
            displayImage.texture = tex;
            // Nested coroutines are yielded, so each phase finishes before the next starts; one
            // slide takes 2 × fadeDuration + waitDuration, 4 seconds by default.
            yield return StartCoroutine(Fade(0f, 1f));
            yield return new WaitForSeconds(waitDuration);
            yield return StartCoroutine(Fade(1f, 0f));
        }
        EndIntro();
    }

    IEnumerator Fade(float startAlpha, float endAlpha)
    {
        float elapsed = 0f;
        Color tempColor = displayImage.color;

        while (elapsed < fadeDuration)
        {
            elapsed += Time.deltaTime;
            // Only alpha changes. Lerp clamps its fraction, so the last frame lands exactly on
            // endAlpha. A fadeDuration of zero skips the loop and leaves alpha unchanged.
            tempColor.a = Mathf.Lerp(startAlpha, endAlpha, elapsed / fadeDuration);
            displayImage.color = tempColor;
            yield return null;
        }
    }

    void EndIntro()
    {
        SceneManager.LoadScene("menu");
    }
}
