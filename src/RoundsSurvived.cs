/*
 * Each time the object is enabled, shows the current wave number from WaveHandler; the text is set
 * before the coroutine's wait.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class RoundsSurvived : MonoBehaviour
{
    public Text roundsText;

    void OnEnable() {
        StartCoroutine(AnimateText());
    }
    IEnumerator AnimateText() {
        roundsText.text = WaveHandler.CurrentWave.ToString();
        yield return new WaitForSeconds(0.7f);
    }
}
