/*
 * Runs callbacks after a delay from static code by starting coroutines on one host object, created
 * on first use and kept across scene loads. A null callback is skipped once the wait ends.
 */
using UnityEngine;
using System.Collections;

public class DelayManager : MonoBehaviour
{
    private static DelayManager _instance;

    public static DelayManager Instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject obj = new GameObject("DelayManager");
                _instance = obj.AddComponent<DelayManager>();
                // Keeping the host through scene loads lets delays that are already pending still
                // fire after a load.
                DontDestroyOnLoad(obj);
            }
            return _instance;
        }
    }

    public static void StartDelayedAction(float delay, System.Action action)
    {
        Instance.StartCoroutine(Instance.DelayedActionCoroutine(delay, action));
    }

    private IEnumerator DelayedActionCoroutine(float delay, System.Action action)
    {
        yield return new WaitForSeconds(delay);
        action?.Invoke();
    }
}
