/*
 * Shows the current wave number in a text field, refreshing it on each wave update event and again
 * every frame through Update.
 */
using TMPro;
using UnityEngine;

public class WaveText : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI waveTXT;

    private void Awake()
    {
        WaveHandler.updateWave += UpdateWave;




    }

    // Update is called once per frame
    private void Update()
    {
        UpdateWave();
    }

    void OnDestroy()
    {
        WaveHandler.updateWave -= UpdateWave;
    }
    public void UpdateWave()
    {
        waveTXT.text = WaveHandler.CurrentWave.ToString();
    }
}
