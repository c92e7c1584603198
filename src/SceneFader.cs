/*
 * Fades a black overlay by running time through a curve to get its alpha. On start, t falls from 1
 * to 0 to fade in; FadeTo raises t from 0 to 1 and then loads the scene.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SceneFader : MonoBehaviour {
    public Image img;
    public AnimationCurve curve;

    void Start() {
        StartCoroutine(FadeIn());
    }

    public void FadeTo(string scene) {
        StartCoroutine(FadeOut(scene));
    }

    IEnumerator FadeIn() {
        float t = 1f;
        while (t > 0) {
            t -= Time.deltaTime;
            float a = curve.Evaluate(t);
            img.color = new Color(0f,0f,0f, a);
            yield return 0;
        }
    }

    IEnumerator FadeOut(string scene) {
        float t = 0f;
        while (t < 1f) {
            t += Time.deltaTime;
            float a = curve.Evaluate(t);
            img.color = new Color(0f,0f,0f, a);
            yield return 0;
        }
        // The load happens only after the loop ends, once t reaches 1, so the fade-out lasts about
        // one second.
        SceneManager.LoadScene(scene);
    }
 }
